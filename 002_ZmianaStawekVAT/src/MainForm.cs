/*
 * Edits one price-change batch for the goods in a Subiekt-style database and, when asked, writes
 * the batch into the live goods and price tables. UpdateObjectsInDB creates the twsf_ tables and
 * helper functions it relies on. _idPrzeceny picks the batch, and its value fills the
 * #ID_PRZECENY# token in the grid query, so the grid lists only goods linked to that batch. Edits
 * in the "po przecenie" columns are saved at once to twsf_PrzecenaTowar, and SQL then recomputes
 * the linked netto, brutto, profit, markup and margin. ColorRows marks rows priced below the
 * highest open delivery price, and approval copies the batch into tw__Towar and tw_Cena after
 * keeping a snapshot of the old values. Two pieces of shared state steer the event handlers:
 * _bDataInitialized stops them from writing while the form fills cells itself, and the text
 * "Zrealizowana" in lblStanRealizacji marks a realised batch that can no longer be edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Telvotia.Forms;
using Telvotia.DBUtils;
using Telvotia;
using System.Data.OleDb;
using ZmianaStawekVAT.Properties;
using System.Collections;

namespace ZmianaStawekVAT
{
    /// <summary>
    /// Main window, built on TworMainForm. The base class supplies _sqlConn, the _bDataInitialized
    /// flag, the refresh hooks overridden below and the hashtables that link controls to query
    /// tokens.
    /// </summary>
    public class MainForm : Telvotia.Forms.TworMainForm
    {
        /// <summary>
        /// Designer container that owns the context menu. Dispose releases it together with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel lnkConnGT;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel lnkDeselectAll;
        private System.Windows.Forms.LinkLabel lnkSelectAll;
        /// <summary>
        /// Goods grid of the nested PrzecenyGrid type. Its column names come from the SQL aliases,
        /// after the tokens are replaced, and all lookups by name in this class depend on them.
        /// </summary>
        private MainForm.PrzecenyGrid towaryGrid;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Cleared by ColorRows as soon as one row fails the delivery-price check, and reset to
        /// true at the start of each ColorRows pass. The approval handler refuses to approve only
        /// when this flag is false and the registry setting chBlokujCeneMaxIstnDost is above zero.
        /// </summary>
        public bool m_bMoznaZatwierdzic;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zmieńDanePodstawoweToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zmieńCenyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zmieńPolaWłasneToolStripMenuItem;
        /// <summary>
        /// Handed to the base class as m_DBLabel in InitControls.
        /// </summary>
        private Telvotia.Controls.TworLabel lblBaza;
        private System.Windows.Forms.ToolStripMenuItem zmieńStawkiVATToolStripMenuItem;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private Telvotia.Controls.TworLabel lblNazwaPrzeceny;
        private System.Windows.Forms.Label label2;
        private Telvotia.Controls.TworLabel ldlDataPrzeceny;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Its text doubles as the batch state. RefreshDanePrzeceny sets it to "Zrealizowana" or
        /// "Niezrealizowana", and each editing handler compares against the exact string
        /// "Zrealizowana".
        /// </summary>
        private Telvotia.Controls.TworLabel lblStanRealizacji;
        private System.Windows.Forms.Label label4;
        private Telvotia.Controls.TworLabel lblDataRealizacji;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.ToolStripMenuItem zatwierdźPrzecenęToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem;

        /// <summary>
        /// Id of the open batch. It is registered as the #ID_PRZECENY# token and set to -1 in
        /// LoadData, so the inner join to twsf_PrzecenaTowar returns no rows until a batch is
        /// created or loaded. The handlers read it back through GetCurrentVal().ToString() and
        /// int.Parse.
        /// </summary>
        SimpleTworControl _idPrzeceny = new SimpleTworControl();
        private System.Windows.Forms.LinkLabel linkLabel2;
        private Telvotia.Controls.MagazynComboBox cbMagazyn;
        private Telvotia.Controls.TworLabel tworLabel1;

        /// <summary>
        /// These eight controls hold the display names of the custom fields, which become the
        /// column headers through the #POLE1# to #POLE8# tokens. When a name is empty in
        /// tw_Parametr, LoadData uses the default "Pole własne n".
        /// </summary>
        SimpleTworControl _pole1 = new SimpleTworControl();
        SimpleTworControl _pole2 = new SimpleTworControl();
        SimpleTworControl _pole3 = new SimpleTworControl();
        SimpleTworControl _pole4 = new SimpleTworControl();
        SimpleTworControl _pole5 = new SimpleTworControl();
        SimpleTworControl _pole6 = new SimpleTworControl();
        SimpleTworControl _pole7 = new SimpleTworControl();
        SimpleTworControl _pole8 = new SimpleTworControl();
        /// <summary>
        /// Last decimal value of a cell, stored by towaryGrid_CellBeginEdit.
        /// towaryGrid_CellValueChanged writes it back when an edit breaks the
        /// maximum-delivery-price rule.
        /// </summary>
        private decimal m_cyOldValue;

        /// <summary>
        /// Maps each editable "po przecenie" column header to a price-level number. Cena
        /// kartotekowa maps to 0 and the named levels to 1 to 10; netto, brutto and margin columns
        /// of the same level share one number. CellValueChanged uses the number to build tcf_
        /// column names such as tcf_CenaNetto3.
        /// </summary>
        System.Collections.Hashtable _KolumnaNrCeny = new Hashtable();

        /// <summary>
        /// tw_Id values of the rows that were fully selected before a refresh, filled by
        /// ZachowajSelekcje and matched again by PrzywrocSelekcje.
        /// </summary>
        System.Collections.ArrayList _selekcja = new ArrayList();

        /// <summary>
        /// These ten controls hold the names of price levels 1 to 10 from tw_Parametr, and the
        /// #CENA1# to #CENA10# tokens put them into the column headers. Every header built in code
        /// as "Cena " + name + " netto" and the like must match those aliases character for
        /// character.
        /// </summary>
        SimpleTworControl _cena1 = new SimpleTworControl();
        SimpleTworControl _cena2 = new SimpleTworControl();
        SimpleTworControl _cena3 = new SimpleTworControl();
        SimpleTworControl _cena4 = new SimpleTworControl();
        SimpleTworControl _cena5 = new SimpleTworControl();
        SimpleTworControl _cena6 = new SimpleTworControl();
        SimpleTworControl _cena7 = new SimpleTworControl();
        SimpleTworControl _cena8 = new SimpleTworControl();
        SimpleTworControl _cena9 = new SimpleTworControl();
        SimpleTworControl _cena10 = new SimpleTworControl();

        /// <summary>
        /// Standard Windows Forms disposal. The designer components go only on an explicit Dispose,
        /// then the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. The context menu items "Zmień dane podstawowe" and
        /// "Zmień pola własne" are created with Visible = false, and the grid is set to
        /// FullRowSelect here, which InitControls then overrides.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZmianaStawekVAT.MainForm));
            this.lnkConnGT = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.lnkDeselectAll = new System.Windows.Forms.LinkLabel();
            this.lnkSelectAll = new System.Windows.Forms.LinkLabel();
            this.towaryGrid = new ZmianaStawekVAT.MainForm.PrzecenyGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zmieńDanePodstawoweToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zmieńCenyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zmieńPolaWłasneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zmieńStawkiVATToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zatwierdźPrzecenęToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblBaza = new Telvotia.Controls.TworLabel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblNazwaPrzeceny = new Telvotia.Controls.TworLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.ldlDataPrzeceny = new Telvotia.Controls.TworLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.lblStanRealizacji = new Telvotia.Controls.TworLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.lblDataRealizacji = new Telvotia.Controls.TworLabel();
            this.cbMagazyn = new Telvotia.Controls.MagazynComboBox();
            this.tworLabel1 = new Telvotia.Controls.TworLabel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.towaryGrid)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lnkConnGT
            // 
            this.lnkConnGT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkConnGT.AutoSize = true;
            this.lnkConnGT.Location = new System.Drawing.Point(12, 443);
            this.lnkConnGT.Name = "lnkConnGT";
            this.lnkConnGT.Size = new System.Drawing.Size(64, 13);
            this.lnkConnGT.TabIndex = 8;
            this.lnkConnGT.TabStop = true;
            this.lnkConnGT.Text = "Połączenie:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.linkLabel2);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.lnkDeselectAll);
            this.groupBox1.Controls.Add(this.lnkSelectAll);
            this.groupBox1.Controls.Add(this.towaryGrid);
            this.groupBox1.Location = new System.Drawing.Point(13, 75);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(948, 355);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Towary do przeceny";
            // 
            // linkLabel2
            // 
            this.linkLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new System.Drawing.Point(521, 339);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(126, 13);
            this.linkLabel2.TabIndex = 22;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Usuń zaznaczone towary";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(424, 339);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(69, 13);
            this.linkLabel1.TabIndex = 21;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Dodaj towary";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // lnkDeselectAll
            // 
            this.lnkDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkDeselectAll.AutoSize = true;
            this.lnkDeselectAll.Location = new System.Drawing.Point(146, 339);
            this.lnkDeselectAll.Name = "lnkDeselectAll";
            this.lnkDeselectAll.Size = new System.Drawing.Size(97, 13);
            this.lnkDeselectAll.TabIndex = 20;
            this.lnkDeselectAll.TabStop = true;
            this.lnkDeselectAll.Text = "Odznacz wszystkie";
            this.lnkDeselectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDeselectAll_LinkClicked);
            // 
            // lnkSelectAll
            // 
            this.lnkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkSelectAll.AutoSize = true;
            this.lnkSelectAll.Location = new System.Drawing.Point(6, 339);
            this.lnkSelectAll.Name = "lnkSelectAll";
            this.lnkSelectAll.Size = new System.Drawing.Size(96, 13);
            this.lnkSelectAll.TabIndex = 19;
            this.lnkSelectAll.TabStop = true;
            this.lnkSelectAll.Text = "Zaznacz wszystkie";
            this.lnkSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectAll_LinkClicked);
            // 
            // towaryGrid
            // 
            this.towaryGrid.AllowUserToAddRows = false;
            this.towaryGrid.AllowUserToDeleteRows = false;
            this.towaryGrid.AllowUserToOrderColumns = true;
            this.towaryGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.towaryGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.towaryGrid.ContextMenuStrip = this.contextMenuStrip1;
            this.towaryGrid.Location = new System.Drawing.Point(11, 19);
            this.towaryGrid.Name = "towaryGrid";
            this.towaryGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.towaryGrid.Size = new System.Drawing.Size(931, 308);
            this.towaryGrid.TabIndex = 18;
            this.towaryGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.towaryGrid_CellValueChanged);
            this.towaryGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.towaryGrid_CellBeginEdit);
            this.towaryGrid.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.towaryGrid_SortCompare);
            this.towaryGrid.Sorted += new System.EventHandler(this.towaryGrid_Sorted);
            this.towaryGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.towaryGrid_ColumnHeaderMouseClick);
            this.towaryGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.towaryGrid_CellMouseDown);
            this.towaryGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.towaryGrid_CellValidating);
            this.towaryGrid.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.towaryGrid_RowHeaderMouseClick);
            this.towaryGrid.SelectionChanged += new System.EventHandler(this.towaryGrid_SelectionChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zmieńDanePodstawoweToolStripMenuItem,
            this.zmieńCenyToolStripMenuItem,
            this.zmieńPolaWłasneToolStripMenuItem,
            this.zmieńStawkiVATToolStripMenuItem,
            this.zatwierdźPrzecenęToolStripMenuItem,
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(299, 136);
            // 
            // zmieńDanePodstawoweToolStripMenuItem
            // 
            this.zmieńDanePodstawoweToolStripMenuItem.Name = "zmieńDanePodstawoweToolStripMenuItem";
            this.zmieńDanePodstawoweToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.zmieńDanePodstawoweToolStripMenuItem.Text = "Zmień dane podstawowe";
            this.zmieńDanePodstawoweToolStripMenuItem.Visible = false;
            this.zmieńDanePodstawoweToolStripMenuItem.Click += new System.EventHandler(this.zmieńDanePodstawoweToolStripMenuItem_Click);
            // 
            // zmieńCenyToolStripMenuItem
            // 
            this.zmieńCenyToolStripMenuItem.Name = "zmieńCenyToolStripMenuItem";
            this.zmieńCenyToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.zmieńCenyToolStripMenuItem.Text = "Zmień ceny";
            this.zmieńCenyToolStripMenuItem.Click += new System.EventHandler(this.zmieńCenyToolStripMenuItem_Click);
            // 
            // zmieńPolaWłasneToolStripMenuItem
            // 
            this.zmieńPolaWłasneToolStripMenuItem.Name = "zmieńPolaWłasneToolStripMenuItem";
            this.zmieńPolaWłasneToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.zmieńPolaWłasneToolStripMenuItem.Text = "Zmień pola własne";
            this.zmieńPolaWłasneToolStripMenuItem.Visible = false;
            this.zmieńPolaWłasneToolStripMenuItem.Click += new System.EventHandler(this.zmieńPolaWłasneToolStripMenuItem_Click);
            // 
            // zmieńStawkiVATToolStripMenuItem
            // 
            this.zmieńStawkiVATToolStripMenuItem.Name = "zmieńStawkiVATToolStripMenuItem";
            this.zmieńStawkiVATToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.zmieńStawkiVATToolStripMenuItem.Text = "Zmień stawki VAT";
            this.zmieńStawkiVATToolStripMenuItem.Click += new System.EventHandler(this.zmieńStawkiVATToolStripMenuItem_Click);
            // 
            // zatwierdźPrzecenęToolStripMenuItem
            // 
            this.zatwierdźPrzecenęToolStripMenuItem.Name = "zatwierdźPrzecenęToolStripMenuItem";
            this.zatwierdźPrzecenęToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.zatwierdźPrzecenęToolStripMenuItem.Text = "Zatwierdź przecenę";
            this.zatwierdźPrzecenęToolStripMenuItem.Click += new System.EventHandler(this.zatwierdźPrzecenęToolStripMenuItem_Click);
            // 
            // ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem
            // 
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem.Name = "ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem";
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem.Text = "Ustawienia - hasło do zatwierdzenia przecen";
            this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem.Click += new System.EventHandler(this.ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(880, 436);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "Zakończ";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblBaza
            // 
            this.lblBaza.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBaza.AutoSize = true;
            this.lblBaza.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblBaza.Location = new System.Drawing.Point(82, 443);
            this.lblBaza.Name = "lblBaza";
            this.lblBaza.Size = new System.Drawing.Size(40, 13);
            this.lblBaza.TabIndex = 9;
            this.lblBaza.Text = "(brak)";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(15, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(129, 40);
            this.button1.TabIndex = 11;
            this.button1.Text = "Nowa przecena";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(150, 2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(129, 40);
            this.button2.TabIndex = 12;
            this.button2.Text = "Wczytaj zapisaną przecenę";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(285, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Przecena:";
            // 
            // lblNazwaPrzeceny
            // 
            this.lblNazwaPrzeceny.AutoSize = true;
            this.lblNazwaPrzeceny.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblNazwaPrzeceny.Location = new System.Drawing.Point(401, 9);
            this.lblNazwaPrzeceny.Name = "lblNazwaPrzeceny";
            this.lblNazwaPrzeceny.Size = new System.Drawing.Size(40, 13);
            this.lblNazwaPrzeceny.TabIndex = 14;
            this.lblNazwaPrzeceny.Text = "(brak)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(285, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Data wygenerowania:";
            // 
            // ldlDataPrzeceny
            // 
            this.ldlDataPrzeceny.AutoSize = true;
            this.ldlDataPrzeceny.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ldlDataPrzeceny.Location = new System.Drawing.Point(401, 32);
            this.ldlDataPrzeceny.Name = "ldlDataPrzeceny";
            this.ldlDataPrzeceny.Size = new System.Drawing.Size(40, 13);
            this.ldlDataPrzeceny.TabIndex = 16;
            this.ldlDataPrzeceny.Text = "(brak)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(623, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Stan realizacji:";
            // 
            // lblStanRealizacji
            // 
            this.lblStanRealizacji.AutoSize = true;
            this.lblStanRealizacji.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblStanRealizacji.Location = new System.Drawing.Point(704, 9);
            this.lblStanRealizacji.Name = "lblStanRealizacji";
            this.lblStanRealizacji.Size = new System.Drawing.Size(40, 13);
            this.lblStanRealizacji.TabIndex = 18;
            this.lblStanRealizacji.Text = "(brak)";
            this.lblStanRealizacji.Click += new System.EventHandler(this.tworLabel2_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(623, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Data realizacji:";
            // 
            // lblDataRealizacji
            // 
            this.lblDataRealizacji.AutoSize = true;
            this.lblDataRealizacji.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDataRealizacji.Location = new System.Drawing.Point(705, 32);
            this.lblDataRealizacji.Name = "lblDataRealizacji";
            this.lblDataRealizacji.Size = new System.Drawing.Size(40, 13);
            this.lblDataRealizacji.TabIndex = 20;
            this.lblDataRealizacji.Text = "(brak)";
            // 
            // cbMagazyn
            // 
            this.cbMagazyn.DisplayMember = "Caption";
            this.cbMagazyn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMagazyn.FormattingEnabled = true;
            this.cbMagazyn.Location = new System.Drawing.Point(404, 53);
            this.cbMagazyn.Name = "cbMagazyn";
            this.cbMagazyn.Size = new System.Drawing.Size(197, 21);
            this.cbMagazyn.TabIndex = 21;
            this.cbMagazyn.SelectedIndexChanged += new System.EventHandler(this.cbMagazyn_SelectedIndexChanged);
            // 
            // tworLabel1
            // 
            this.tworLabel1.AutoSize = true;
            this.tworLabel1.Location = new System.Drawing.Point(287, 56);
            this.tworLabel1.Name = "tworLabel1";
            this.tworLabel1.Size = new System.Drawing.Size(53, 13);
            this.tworLabel1.TabIndex = 22;
            this.tworLabel1.Text = "Magazyn:";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(973, 465);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tworLabel1);
            this.Controls.Add(this.cbMagazyn);
            this.Controls.Add(this.lblDataRealizacji);
            this.Controls.Add(this.ldlDataPrzeceny);
            this.Controls.Add(this.lblStanRealizacji);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblNazwaPrzeceny);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.lblBaza);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lnkConnGT);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(916, 499);
            this.Name = "MainForm";
            this.Text = "Przeceny";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.towaryGrid)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Registers the product data and licence mode with the application singleton before the
        /// controls are built.
        /// </summary>
        public MainForm()
        {
            // Approval starts allowed. The first ColorRows pass after a grid refresh decides the
            // real value.
            m_bMoznaZatwierdzic = true;

            // Opaque product identifiers, passed to the application singleton unchanged.
            TworApplication.getInstance().SetProductCheck("BUZPOSKAGF" );
            TworApplication.getInstance().SetProductCode("0011000019");

            TworApplication.getInstance().SetName("Zbiorcza zmiana towarów - przeceny");
            TworApplication.getInstance().SetVersion("1.01e");
            TworApplication.getInstance().SetWebsite("www.przyklad.example");

            // Turns on licence checking. m_strDemoTekst holds the message text for the
            // unregistered mode, and in that mode RefreshDBInfo also limits the grid to single
            // selection.
            TworApplication.getInstance().SetSprawdzajLicencje(true);
            m_strDemoTekst = "Program niezarejestrowany. Znaczna część jego funkcjonalności będzie zablokowana.\nZaznaczanie wielu towarów na liście dostępne jest tylko w wersji pełnej.\nW celu zapoznania się z programem zalecamy pracę na podmiocie przykładowym Subiekta (o NIPie 111-111-11-11)\nW celu uzyskaniu numeru licencji należy skontaktować się z firmą Przykład.\nwww.przyklad.example\nbiuro@przyklad.example\nCzy chcesz wprowadzić numer licencji?";

            _strFormName = "MainForm";
            InitializeComponent();
        }


        /// <summary>
        /// Creates the database objects this form needs. Each one is created only when ExistsInDB
        /// reports it missing, so existing tables are never changed, and adding a column to a
        /// script here does not reach a database where the table already exists.
        /// </summary>
        protected override void UpdateObjectsInDB()
        {
            base.UpdateObjectsInDB();

            String strSql;
            // Working copy of a batch, with one row per batch and good. It holds the post-change
            // prices 0 to 10 (netto, brutto, profit, markup, margin), the sales and purchase VAT
            // ids and tcf_JakPrzySp, and the approval handler copies these into tw__Towar and
            // tw_Cena.
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsf_PrzecenaTowar", _sqlConn))
            {
                strSql = @"CREATE TABLE [dbo].[twsf_PrzecenaTowar]( 
	[tcf_IdPrzeceny] [int] NOT NULL, 
	[tcf_IdTowar] [int] NOT NULL, 
	[tcf_CenaNetto0] [money] NULL, 
	[tcf_CenaBrutto0] [money] NULL, 
	[tcf_CenaNetto1] [money] NULL, 
	[tcf_CenaNetto2] [money] NULL, 
	[tcf_CenaNetto3] [money] NULL, 
	[tcf_CenaNetto4] [money] NULL, 
	[tcf_CenaNetto5] [money] NULL, 
	[tcf_CenaNetto6] [money] NULL, 
	[tcf_CenaNetto7] [money] NULL, 
	[tcf_CenaNetto8] [money] NULL, 
	[tcf_CenaNetto9] [money] NULL, 
	[tcf_CenaNetto10] [money] NULL, 
	[tcf_CenaBrutto1] [money] NULL, 
	[tcf_CenaBrutto2] [money] NULL, 
	[tcf_CenaBrutto3] [money] NULL, 
	[tcf_CenaBrutto4] [money] NULL, 
	[tcf_CenaBrutto5] [money] NULL, 
	[tcf_CenaBrutto6] [money] NULL, 
	[tcf_CenaBrutto7] [money] NULL, 
	[tcf_CenaBrutto8] [money] NULL, 
	[tcf_CenaBrutto9] [money] NULL, 
	[tcf_CenaBrutto10] [money] NULL, 
	[tcf_Zysk1] [money] NULL, 
	[tcf_Zysk2] [money] NULL, 
	[tcf_Zysk3] [money] NULL, 
	[tcf_Zysk4] [money] NULL, 
	[tcf_Zysk5] [money] NULL, 
	[tcf_Zysk6] [money] NULL, 
	[tcf_Zysk7] [money] NULL, 
	[tcf_Zysk8] [money] NULL, 
	[tcf_Zysk9] [money] NULL, 
	[tcf_Zysk10] [money] NULL, 
	[tcf_Narzut1] [money] NULL, 
	[tcf_Narzut2] [money] NULL, 
	[tcf_Narzut3] [money] NULL, 
	[tcf_Narzut4] [money] NULL, 
	[tcf_Narzut5] [money] NULL, 
	[tcf_Narzut6] [money] NULL, 
	[tcf_Narzut7] [money] NULL, 
	[tcf_Narzut8] [money] NULL, 
	[tcf_Narzut9] [money] NULL, 
	[tcf_Narzut10] [money] NULL, 
	[tcf_Marza1] [money] NULL, 
	[tcf_Marza2] [money] NULL, 
	[tcf_Marza3] [money] NULL, 
	[tcf_Marza4] [money] NULL, 
	[tcf_Marza5] [money] NULL, 
	[tcf_Marza6] [money] NULL, 
	[tcf_Marza7] [money] NULL, 
	[tcf_Marza8] [money] NULL, 
	[tcf_Marza9] [money] NULL, 
	[tcf_Marza10] [money] NULL, 
	[tcf_VatIdSprzedazy] [int] NOT NULL, 
	[tcf_VatIdZakupu] [int] NOT NULL, 
   [tcf_JakPrzySp] [bit] NOT NULL 
 ) ";
                Sql.UpdateObjectInDB("twsf_PrzecenaTowar", strSql, _sqlConn);
            }

            // Snapshot filled at approval with the stock, delivery prices and old netto, brutto
            // and margin of each good. The grid query prefers these tsd_ columns over the live
            // ones through IsNull, so a realised batch keeps showing its values from before
            // approval.
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsf_PrzecenaZatwierdzona_StareDane", _sqlConn))
            {
                strSql = @"CREATE TABLE [dbo].[twsf_PrzecenaZatwierdzona_StareDane]( 
	[tsd_IdPrzeceny] [int] NOT NULL, 
	[tsd_IdTowaru] [int] NOT NULL, 
	[tsd_IdMagazynu] [int] NOT NULL, 
	[tsd_Stan] [money] NOT NULL, 
	[tsd_Dostepne] [money] NOT NULL, 
	[tsd_CenaOstDost] [money] NOT NULL, 
	[tsd_MaxCenaDost] [money] NOT NULL, 
	[tsd_CenaNetto0] [money] NULL, 
	[tsd_CenaBrutto0] [money] NULL, 
	[tsd_CenaNetto1] [money] NULL, 
	[tsd_CenaNetto2] [money] NULL, 
	[tsd_CenaNetto3] [money] NULL, 
	[tsd_CenaNetto4] [money] NULL, 
	[tsd_CenaNetto5] [money] NULL, 
	[tsd_CenaNetto6] [money] NULL, 
	[tsd_CenaNetto7] [money] NULL, 
	[tsd_CenaNetto8] [money] NULL, 
	[tsd_CenaNetto9] [money] NULL, 
	[tsd_CenaNetto10] [money] NULL, 
	[tsd_CenaBrutto1] [money] NULL, 
	[tsd_CenaBrutto2] [money] NULL, 
	[tsd_CenaBrutto3] [money] NULL, 
	[tsd_CenaBrutto4] [money] NULL, 
	[tsd_CenaBrutto5] [money] NULL, 
	[tsd_CenaBrutto6] [money] NULL, 
	[tsd_CenaBrutto7] [money] NULL, 
	[tsd_CenaBrutto8] [money] NULL, 
	[tsd_CenaBrutto9] [money] NULL, 
	[tsd_CenaBrutto10] [money] NULL, 
	[tsd_Marza1] [money] NULL, 
	[tsd_Marza2] [money] NULL, 
	[tsd_Marza3] [money] NULL, 
	[tsd_Marza4] [money] NULL, 
	[tsd_Marza5] [money] NULL, 
	[tsd_Marza6] [money] NULL, 
	[tsd_Marza7] [money] NULL, 
	[tsd_Marza8] [money] NULL, 
	[tsd_Marza9] [money] NULL, 
	[tsd_Marza10] [money] NULL 
 ) ";
                Sql.UpdateObjectInDB("twsf_PrzecenaZatwierdzona_StareDane", strSql, _sqlConn);
            }

            // Batch header. RefreshDanePrzeceny treats a non-null tprz_DataRealizacji as realised,
            // and approval sets that date with GetDate().
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsf_Przecena", _sqlConn))
            {
                strSql = @"CREATE TABLE [dbo].[twsf_Przecena]( 
	[tprz_Id] [int] NOT NULL, 
	[tprz_IdMagazynu] [int] NOT NULL, 
	[tprz_Nazwa] [varchar](255) COLLATE Polish_CI_AS NULL, 
	[tprz_Data] [datetime] NULL, 
	[tprz_Wykonana] [int] NULL, 
	[tprz_Wykonal] [int] NULL, 
	[tprz_DataRealizacji] [datetime] NULL 
) ON [PRIMARY] ";
                Sql.UpdateObjectInDB("twsf_Przecena", strSql, _sqlConn);
            }

            // Scalar function returning the price of a good's most recent delivery series, ordered
            // by movement date, then id, then value date, all descending. With no matching
            // movement the variable stays NULL, which the grid query turns into 0 through IsNull.
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsfCenaOstDostawy", _sqlConn))
            {
                strSql = @"CREATE FUNCTION twsfCenaOstDostawy (@TowId INT) RETURNS MONEY BEGIN DECLARE @CENA MONEY  SELECT TOP 1 @Cena = ISNULL(b.mw_Cena,0) FROM dok_magruch a WITH (NOLOCK) JOIN dok_magwart b WITH (NOLOCK) ON a.mr_SeriaId = b.mw_SeriaId  WHERE a.mr_Id = a.mr_seriaId AND a.mr_TowId = @TowId ORDER BY mr_data DESC, mr_id DESC, mw_data DESC RETURN @Cena END ";
                Sql.UpdateObjectInDB("twsfCenaOstDostawy", strSql, _sqlConn);
            }

            // Scalar function returning the highest last-series price among deliveries that still
            // have quantity left (mr_Pozostalo > 0) and a warehouse set, or 0 when none qualify.
            // It calls dbo.fnSub_CenaSeriiOstatnia, so that function must already exist in the
            // database.
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsfMaksCenaIsntDostaw", _sqlConn))
            {
                strSql = @"CREATE FUNCTION  twsfMaksCenaIsntDostaw(@TowId INT) RETURNS MONEY BEGIN     DECLARE @CENA AS MONEY     SELECT @Cena = ISNULL(MAX( dbo.fnSub_CenaSeriiOstatnia( a.mr_SeriaId ) ),0)     FROM dok_magruch a WITH (NOLOCK)     WHERE a.mr_TowId = @TowId AND a.mr_Pozostalo>0 and a.mr_MagId is not null     RETURN @CENA END ";
                Sql.UpdateObjectInDB("twsfMaksCenaIsntDostaw", strSql, _sqlConn);
            }


            // Password table for batch approval. The single initial row is inserted only in the
            // same step that creates the table, so later starts never overwrite a changed value.
            if (!Telvotia.DBUtils.Sql.ExistsInDB("twsf_PrzecenaHaslo", _sqlConn))
            {
                strSql = @"CREATE TABLE [dbo].[twsf_PrzecenaHaslo] ( [th_Haslo] [varchar] (50) )";
                Sql.UpdateObjectInDB("twsf_PrzecenaHaslo", strSql, _sqlConn);

                Sql.ExecuteCommand("INSERT INTO twsf_PrzecenaHaslo VALUES ('abcd')",_sqlConn);
            }


            // Adds an ins_Ident counter row named 'twsf_Przecena', starting at 0, when none
            // exists. The INSERT passes three values by position, so it depends on the column
            // order of ins_Ident.
            object obj = null;
            obj = Sql.GetValueFromQuery("SELECT ido_Wartosc from ins_Ident where ido_Nazwa = 'twsf_Przecena'", _sqlConn);
            if (obj == null)
            {
                Sql.ExecuteCommand("INSERT INTO ins_Ident VALUES (1,'twsf_Przecena',0)", _sqlConn);
            }
        }

        /// <summary>
        /// Sets up the grid: links controls to query tokens, sets the query and turns on grid
        /// features. Initialize is called last, after every token and option is registered.
        /// </summary>
        protected override void InitControls()
        {
            base.InitControls();
            m_PolaczenieLink = this.lnkConnGT;
            m_DBLabel = this.lblBaza;

            this.Text = "Zbiorcze zmiany towarów - przeceny";

            // Replaces the designer's FullRowSelect with RowHeaderSelect, so clicking a cell
            // selects only that cell. This is why the handlers collect tw_Id from SelectedCells
            // and remove duplicates, and why ZachowajSelekcje, which reads SelectedRows, keeps
            // only rows selected through their header.
            this.towaryGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.RowHeaderSelect;

            AddToGridsHashtable(this.towaryGrid, "towaryGrid");

            this.AddToControlsHashtable(this.cbMagazyn, "cbMagazyn");
            this.AddToDynCombosHashtable(this.cbMagazyn, "cbMagazyn");

            // #MAGAZYN# takes the warehouse id from the combo. In the stock join, -1 matches every
            // warehouse, so Stan and Dostępne become sums over all of them.
            this.towaryGrid.AddToControlsHashtable(this.cbMagazyn, "#MAGAZYN#");
            // Only goods linked to the batch appear, because of the INNER JOIN to
            // twsf_PrzecenaTowar on #ID_PRZECENY#. Current-value columns read the tsd_ snapshot
            // first and the live tc_ or stock value second; "po przecenie" columns read tcf_ first
            // and the live tc_ value second. Since Stan and Dostępne use SUM, every other selected
            // expression is repeated in GROUP BY, so a new column must be added there as well. The
            // aliases are the column names used by ColorRows, SetCurrencyColumn, the read-only
            // rules and approval.
            towaryGrid.SetQuery(@"select  
tw_Symbol As [Symbol], 
tw_Nazwa As [Nazwa], 
tw_Id, 
case when tw_Rodzaj = 1 then 'T' when tw_Rodzaj = 2 then 'U'  
when tw_Rodzaj = 4 then 'O' when tw_Rodzaj = 8 then 'K' end as [Rodzaj], 
tw_Opis As [Opis], 
VatSprz.vat_Symbol As [Vat sprzedaży], 
VatZak.vat_Symbol As [Vat zakupu], 
VatSprzPoP.vat_Symbol As [Vat sprzedaży - po przecenie], 
VatZakPoP.vat_Symbol As [Vat zakupu - po przecenie], 
IsNull(tsd_Stan,sum(st_Stan)) As [Stan], 
IsNull(tsd_Dostepne,sum(st_Stan - st_StanRez)) As [Dostępne], 
tw_JednMiary As [JM], 
IsNull(IsNull(tsd_CenaOstDost,dbo.twsfCenaOstDostawy(tw_Id)),0) As [Cena z ostatniej dostawy], 
IsNull(IsNull(tsd_MaxCenaDost, dbo.twsfMaksCenaIsntDostaw(tw_Id)),0) As [Max. cena z istn. dostaw], 
IsNull( tsd_CenaNetto0,tc_CenaNetto0) As [Cena kartotekowa], 
IsNull( tsd_CenaNetto1,tc_CenaNetto1 ) As [Cena #CENA1# netto], 
IsNull( tsd_CenaBrutto1,tc_CenaBrutto1 ) As [Cena #CENA1# brutto], 
IsNull( tsd_Marza1,tc_Marza1 ) As [Marża - cena #CENA1#], 
IsNull(tcf_CenaNetto0,tc_CenaNetto0) As [Cena kartotekowa - po przecenie], 
IsNull(tcf_CenaNetto1,tc_CenaNetto1) As [Cena #CENA1# netto - po przecenie], 
IsNull(tcf_CenaBrutto1,tc_CenaBrutto1) As [Cena #CENA1# brutto - po przecenie], 
IsNull(tcf_Marza1,tc_Marza1) As [Marża cena #CENA1# - po przecenie], 
case when tw_Zablokowany = 1 then 'N' else 'T' END AS [Aktywny], 
tw_Pkwiu As [PKWIU], 
DOST.adr_Nazwa As [Pdst. dostawca], 
tw_DostSymbol As [Symbol u dostawcy], 
IsNull(tw_PLU,'') As [PLU], 
IsNull(tw_PodstKodKresk,'') As [Kod kreskowy], 
tw_StanMin As [Stan minimalny], 
tw_UrzNazwa As [Nazwa dla UZ], 
case when tw_SklepInternet = 1 then 'T' else 'N' END AS [Sklep internetowy], 
case when tw_SerwisAukcyjny = 1 then 'T' else 'N' END AS [Serwis aukcyjny], 
case when tw_SprzedazMobilna = 1 then 'T' else 'N' END AS [Sprzedaż mobilna], 
PRODUC.adr_Nazwa As [Producent], 
grt_Nazwa As [Grupa], 
tw_Pole1 As [#POLE1#], tw_Pole2 As [#POLE2#], tw_Pole3 As [#POLE3#], tw_Pole4 As [#POLE4#], tw_Pole5 As [#POLE5#], tw_Pole6 As [#POLE6#], tw_Pole7 As [#POLE7#], tw_Pole8 As [#POLE8#], IsNull( tsd_CenaNetto2,tc_CenaNetto2 ) As [Cena #CENA2# netto], 
IsNull( tsd_CenaBrutto2,tc_CenaBrutto2 ) As [Cena #CENA2# brutto], 
IsNull( tsd_Marza2,tc_Marza2 ) As [Marża - cena #CENA2#], 
IsNull(tcf_CenaNetto2,tc_CenaNetto2) As [Cena #CENA2# netto - po przecenie], 
IsNull(tcf_CenaBrutto2,tc_CenaBrutto2) As [Cena #CENA2# brutto - po przecenie], 
IsNull(tcf_Marza2,tc_Marza2) As [Marża cena #CENA2# - po przecenie], 
IsNull( tsd_CenaNetto3,tc_CenaNetto3 ) As [Cena #CENA3# netto], 
IsNull( tsd_CenaBrutto3,tc_CenaBrutto3 ) As [Cena #CENA3# brutto], 
IsNull( tsd_Marza3,tc_Marza3 ) As [Marża - cena #CENA3#], 
IsNull(tcf_CenaNetto3,tc_CenaNetto3) As [Cena #CENA3# netto - po przecenie], 
IsNull(tcf_CenaBrutto3,tc_CenaBrutto3) As [Cena #CENA3# brutto - po przecenie], 
IsNull(tcf_Marza3,tc_Marza3) As [Marża cena #CENA3# - po przecenie], 
IsNull( tsd_CenaNetto4,tc_CenaNetto4 ) As [Cena #CENA4# netto], 
IsNull( tsd_CenaBrutto4,tc_CenaBrutto4 ) As [Cena #CENA4# brutto], 
IsNull( tsd_Marza4,tc_Marza4 ) As [Marża - cena #CENA4#], 
IsNull(tcf_CenaNetto4,tc_CenaNetto4) As [Cena #CENA4# netto - po przecenie], 
IsNull(tcf_CenaBrutto4,tc_CenaBrutto4) As [Cena #CENA4# brutto - po przecenie], 
IsNull(tcf_Marza4,tc_Marza4) As [Marża cena #CENA4# - po przecenie], 
IsNull( tsd_CenaNetto5,tc_CenaNetto5 ) As [Cena #CENA5# netto], 
IsNull( tsd_CenaBrutto5,tc_CenaBrutto5 ) As [Cena #CENA5# brutto], 
IsNull( tsd_Marza5,tc_Marza5 ) As [Marża - cena #CENA5#], 
IsNull(tcf_CenaNetto5,tc_CenaNetto5) As [Cena #CENA5# netto - po przecenie], 
IsNull(tcf_CenaBrutto5,tc_CenaBrutto5) As [Cena #CENA5# brutto - po przecenie], 
IsNull(tcf_Marza5,tc_Marza5) As [Marża cena #CENA5# - po przecenie], 
IsNull( tsd_CenaNetto6,tc_CenaNetto6 ) As [Cena #CENA6# netto], 
IsNull( tsd_CenaBrutto6,tc_CenaBrutto6 ) As [Cena #CENA6# brutto], 
IsNull( tsd_Marza6,tc_Marza6 ) As [Marża - cena #CENA6#], 
IsNull(tcf_CenaNetto6,tc_CenaNetto6) As [Cena #CENA6# netto - po przecenie], 
IsNull(tcf_CenaBrutto6,tc_CenaBrutto6) As [Cena #CENA6# brutto - po przecenie], 
IsNull(tcf_Marza6,tc_Marza6) As [Marża cena #CENA6# - po przecenie], 
IsNull( tsd_CenaNetto7,tc_CenaNetto7 ) As [Cena #CENA7# netto], 
IsNull( tsd_CenaBrutto7,tc_CenaBrutto7 ) As [Cena #CENA7# brutto], 
IsNull( tsd_Marza7,tc_Marza7 ) As [Marża - cena #CENA7#], 
IsNull(tcf_CenaNetto7,tc_CenaNetto7) As [Cena #CENA7# netto - po przecenie], 
IsNull(tcf_CenaBrutto7,tc_CenaBrutto7) As [Cena #CENA7# brutto - po przecenie], 
IsNull(tcf_Marza7,tc_Marza7) As [Marża cena #CENA7# - po przecenie], 
IsNull( tsd_CenaNetto8,tc_CenaNetto8 ) As [Cena #CENA8# netto], 
IsNull( tsd_CenaBrutto8,tc_CenaBrutto8 ) As [Cena #CENA8# brutto], 
IsNull( tsd_Marza8,tc_Marza8 ) As [Marża - cena #CENA8#], 
IsNull(tcf_CenaNetto8,tc_CenaNetto8) As [Cena #CENA8# netto - po przecenie], 
IsNull(tcf_CenaBrutto8,tc_CenaBrutto8) As [Cena #CENA8# brutto - po przecenie], 
IsNull(tcf_Marza8,tc_Marza8) As [Marża cena #CENA8# - po przecenie], 
IsNull( tsd_CenaNetto9,tc_CenaNetto9 ) As [Cena #CENA9# netto], 
IsNull( tsd_CenaBrutto9,tc_CenaBrutto9 ) As [Cena #CENA9# brutto], 
IsNull( tsd_Marza9,tc_Marza9 ) As [Marża - cena #CENA9#], 
IsNull(tcf_CenaNetto9,tc_CenaNetto9) As [Cena #CENA9# netto - po przecenie], 
IsNull(tcf_CenaBrutto9,tc_CenaBrutto9) As [Cena #CENA9# brutto - po przecenie], 
IsNull(tcf_Marza9,tc_Marza9) As [Marża cena #CENA9# - po przecenie], 
IsNull( tsd_CenaNetto10,tc_CenaNetto10 ) As [Cena #CENA10# netto], 
IsNull( tsd_CenaBrutto10,tc_CenaBrutto10 ) As [Cena #CENA10# brutto], 
IsNull( tsd_Marza10,tc_Marza10 ) As [Marża - cena #CENA10#], 
IsNull(tcf_CenaNetto10,tc_CenaNetto10) As [Cena #CENA10# netto - po przecenie], 
IsNull(tcf_CenaBrutto10,tc_CenaBrutto10) As [Cena #CENA10# brutto - po przecenie], 
IsNull(tcf_Marza10,tc_Marza10) As [Marża cena #CENA10# - po przecenie] 
from tw__Towar 
inner join tw_Stan on st_TowId = tw_Id AND (st_MagId = #MAGAZYN# OR #MAGAZYN# = -1 )
inner join tw_Cena ON tc_IdTowar = tw_Id 
Left join sl_StawkaVAT VatSprz ON VatSprz.vat_Id = tw_IdVatSp 
Left join sl_StawkaVAT VatZak ON VatZak.vat_Id = tw_IdVatZak 
left join adr__Ewid DOST on DOST.adr_IdObiektu = tw_IdPodstDostawca AND DOST.adr_TypAdresu = 1 
left join adr__Ewid PRODUC on PRODUC.adr_IdObiektu = tw_IdProducenta AND PRODUC.adr_TypAdresu = 1 
left join sl_GrupaTw On grt_Id = tw_IdGrupa 
INNER join twsf_PrzecenaTowar ON tcf_IdTowar = tw_Id AND tcf_IdPrzeceny = #ID_PRZECENY# 
Left join sl_StawkaVAT VatSprzPoP ON VatSprzPoP.vat_Id = tcf_VatIdSprzedazy 
Left join sl_StawkaVAT VatZakPoP ON VatZakPoP.vat_Id = tcf_VatIdZakupu 
Left join twsf_PrzecenaZatwierdzona_StareDane ON tsd_IdPrzeceny = tcf_IdPrzeceny and tsd_IdTowaru = tcf_IdTowar 
group by tw_Id,tw_Rodzaj,tw_Symbol,tw_Nazwa,tw_JednMiary,tw_Opis,VatSprz.vat_Symbol,VatZak.vat_Symbol,tc_CenaNetto1,tc_CenaBrutto1,tc_Marza1, 
tw_Pole1,tw_Pole2,tw_Pole3,tw_Pole4,tw_Pole5,tw_Pole6,tw_Pole7,tw_Pole8,tc_CenaNetto2,tc_CenaBrutto2,tc_CenaNetto3,tc_CenaBrutto3,tc_CenaNetto4,tc_CenaBrutto4, tc_CenaNetto5,tc_CenaBrutto5,tc_CenaNetto6,tc_CenaBrutto6,tc_CenaNetto7,tc_CenaBrutto7,tc_CenaNetto8,tc_CenaBrutto8,tc_CenaNetto9,tc_CenaBrutto9,tc_CenaNetto10,tc_CenaBrutto10,tc_CenaNetto0,grt_Nazwa, tw_Zablokowany,tw_Pkwiu,DOST.adr_Nazwa,tw_DostSymbol,tw_UrzNazwa,IsNull(tw_PLU,''),IsNull(tw_PodstKodKresk,''),tw_StanMin, tc_Marza2,tc_Marza3,tc_Marza4,tc_Marza5,tc_Marza6,tc_Marza7,tc_Marza8,tc_Marza9,tc_Marza10, tsd_Marza1,tsd_Marza2,tsd_Marza3,tsd_Marza4,tsd_Marza5,tsd_Marza6,tsd_Marza7,tsd_Marza8,tsd_Marza9,tsd_Marza10, tsd_CenaNetto0,tsd_CenaNetto1,tsd_CenaNetto2,tsd_CenaNetto3,tsd_CenaNetto4,tsd_CenaNetto5,tsd_CenaNetto6,tsd_CenaNetto7,tsd_CenaNetto8,tsd_CenaNetto9,tsd_CenaNetto10, tsd_CenaBrutto1,tsd_CenaBrutto2,tsd_CenaBrutto3,tsd_CenaBrutto4,tsd_CenaBrutto5,tsd_CenaBrutto6,tsd_CenaBrutto7,tsd_CenaBrutto8,tsd_CenaBrutto9,tsd_CenaBrutto10, tsd_Stan,tsd_Dostepne,tsd_CenaOstDost,tsd_MaxCenaDost ,tw_SklepInternet, tw_SerwisAukcyjny,tw_SprzedazMobilna,PRODUC.adr_Nazwa ,IsNull(tcf_CenaNetto0,tc_CenaNetto0), 
IsNull(tcf_CenaNetto1,tc_CenaNetto1), 
IsNull(tcf_CenaBrutto1,tc_CenaBrutto1), 
IsNull(tcf_Marza1,tc_Marza1), 
IsNull(tcf_CenaNetto2,tc_CenaNetto2), 
IsNull(tcf_CenaBrutto2,tc_CenaBrutto2), 
IsNull(tcf_Marza2,tc_Marza2), 
IsNull(tcf_CenaNetto3,tc_CenaNetto3), 
IsNull(tcf_CenaBrutto3,tc_CenaBrutto3), 
IsNull(tcf_Marza3,tc_Marza3), 
IsNull(tcf_CenaNetto4,tc_CenaNetto4), 
IsNull(tcf_CenaBrutto4,tc_CenaBrutto4), 
IsNull(tcf_Marza4,tc_Marza4), 
IsNull(tcf_CenaNetto5,tc_CenaNetto5), 
IsNull(tcf_CenaBrutto5,tc_CenaBrutto5), 
IsNull(tcf_Marza5,tc_Marza5), 
IsNull(tcf_CenaNetto6,tc_CenaNetto6), 
IsNull(tcf_CenaBrutto6,tc_CenaBrutto6), 
IsNull(tcf_Marza6,tc_Marza6), 
IsNull(tcf_CenaNetto7,tc_CenaNetto7), 
IsNull(tcf_CenaBrutto7,tc_CenaBrutto7), 
IsNull(tcf_Marza7,tc_Marza7), 
IsNull(tcf_CenaNetto8,tc_CenaNetto8), 
IsNull(tcf_CenaBrutto8,tc_CenaBrutto8), 
IsNull(tcf_Marza8,tc_Marza8), 
IsNull(tcf_CenaNetto9,tc_CenaNetto9), 
IsNull(tcf_CenaBrutto9,tc_CenaBrutto9), 
IsNull(tcf_Marza9,tc_Marza9), 
IsNull(tcf_CenaNetto10,tc_CenaNetto10), 
IsNull(tcf_CenaBrutto10,tc_CenaBrutto10), 
IsNull(tcf_Marza10,tc_Marza10), 
VatSprzPoP.vat_Symbol , VatZakPoP.vat_Symbol         ");

            // Binds the custom-field names to the #POLEn# aliases in the query.
            towaryGrid.AddToControlsHashtable( _pole1, "#POLE1#");
            towaryGrid.AddToControlsHashtable( _pole2, "#POLE2#");
            towaryGrid.AddToControlsHashtable( _pole3, "#POLE3#");
            towaryGrid.AddToControlsHashtable( _pole4, "#POLE4#");
            towaryGrid.AddToControlsHashtable( _pole5, "#POLE5#");
            towaryGrid.AddToControlsHashtable( _pole6, "#POLE6#");
            towaryGrid.AddToControlsHashtable( _pole7, "#POLE7#");
            towaryGrid.AddToControlsHashtable( _pole8, "#POLE8#");

            // Binds the price-level names to the #CENAn# aliases. With name "Detal", for example,
            // the alias becomes "Cena Detal netto - po przecenie".
            towaryGrid.AddToControlsHashtable( _cena1, "#CENA1#");
            towaryGrid.AddToControlsHashtable( _cena2, "#CENA2#");
            towaryGrid.AddToControlsHashtable( _cena3, "#CENA3#");
            towaryGrid.AddToControlsHashtable( _cena4, "#CENA4#");
            towaryGrid.AddToControlsHashtable( _cena5, "#CENA5#");
            towaryGrid.AddToControlsHashtable( _cena6, "#CENA6#");
            towaryGrid.AddToControlsHashtable( _cena7, "#CENA7#");
            towaryGrid.AddToControlsHashtable( _cena8, "#CENA8#");
            towaryGrid.AddToControlsHashtable( _cena9, "#CENA9#");
            towaryGrid.AddToControlsHashtable( _cena10, "#CENA10#");

            // With the id still at -1 from LoadData, the query matches no batch and the grid stays
            // empty.
            this.towaryGrid.AddToControlsHashtable(_idPrzeceny, "#ID_PRZECENY#");

            // Turns on the built-in grid features and names tw_Id as the key column. All of this
            // must be set before Initialize.
            towaryGrid.m_bEnableCopy = true;
            towaryGrid.m_bEnableRefresh = true;
            towaryGrid.m_bEnableParametry = true;
            towaryGrid.m_bEnablePrint = true;
            towaryGrid.m_bEnableFilter = true;
            towaryGrid.m_bEnableSearch = true;
            towaryGrid.m_bEnableMenu = true;
            towaryGrid.m_strColId = "tw_Id"; 
            towaryGrid.Initialize();

        }

        /// <summary>
        /// Adds nothing to the base implementation.
        /// </summary>
        protected override void LoadStaticControls()
        {
            base.LoadStaticControls();
        }

        /// <summary>
        /// Fills the warehouse combo before the grid gets its connection, since the grid reads the
        /// combo value for #MAGAZYN#.
        /// </summary>
        protected override void LoadDynamicConrolsWithSqlConn()
        {
            cbMagazyn.Fill();
            this.towaryGrid.SetConnection(_sqlConn);
        }


        /// <summary>
        /// Returns false only when the named cell holds a positive price that is lower than
        /// cyMaksDostaw. A price of zero or less always passes. For example, with a maximum of
        /// 10.00, a price of 9.50 fails, and 0 or 12.00 pass. The cell must hold a decimal,
        /// otherwise the cast throws.
        /// </summary>
        private bool PorownajCene(decimal cyMaksDostaw, String strNazwaKolumny, DataGridViewRow rw)
        {
            decimal cyOceniana = (decimal)rw.Cells[strNazwaKolumny].Value;
            if (cyOceniana > 0)
            {
                if (cyOceniana < cyMaksDostaw)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Turns price-level number 1 to 10 into its display name, or returns "" for any other
        /// number. The approval handler uses it to find the current-price columns of each level.
        /// </summary>
        private string NazwaCenyFromNumer(int nNr)
        {
            String strNazwa = "";
            switch (nNr)
            {
                case 1:
                    strNazwa = this._cena1.GetCurrentVal().ToString();
                    break;
                case 2:
                    strNazwa = this._cena2.GetCurrentVal().ToString();
                    break;
                case 3:
                    strNazwa = this._cena3.GetCurrentVal().ToString();
                    break;
                case 4:
                    strNazwa = this._cena4.GetCurrentVal().ToString();
                    break;
                case 5:
                    strNazwa = this._cena5.GetCurrentVal().ToString();
                    break;
                case 6:
                    strNazwa = this._cena6.GetCurrentVal().ToString();
                    break;
                case 7:
                    strNazwa = this._cena7.GetCurrentVal().ToString();
                    break;
                case 8:
                    strNazwa = this._cena8.GetCurrentVal().ToString();
                    break;
                case 9:
                    strNazwa = this._cena9.GetCurrentVal().ToString();
                    break;
                case 10:
                    strNazwa = this._cena10.GetCurrentVal().ToString();
                    break;
            }
            return strNazwa;
        }


        /// <summary>
        /// Checks every row against the highest price among open deliveries and colours it. The row
        /// turns red and m_bMoznaZatwierdzic becomes false if the post-change Cena kartotekowa, or
        /// the post-change netto or brutto of any named level, is positive and below that maximum.
        /// Otherwise the row turns black. Margin columns are not checked.
        /// </summary>
        private void ColorRows()
        {
            this.m_bMoznaZatwierdzic = true;
            // Returns one row (Nr, Cena) per price level whose name in tw_Parametr is not empty.
            // Unnamed levels are left out of the check, since their columns are hidden. Nr is an
            // integer literal, which makes the (int) cast below valid.
            string strSql = @"select 1 As Nr,twp_NazwaCeny1 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny1 <> '' UNION ALL select 2 As Nr,twp_NazwaCeny2  As Cena FROM  tw_Parametr WHERE twp_NazwaCeny2 <> '' UNION ALL select 3 As Nr,twp_NazwaCeny3 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny3 <> '' UNION ALL select 4 As Nr,twp_NazwaCeny4 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny4 <> '' UNION ALL select 5 As Nr,twp_NazwaCeny5 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny5 <> '' UNION ALL select 6 As Nr,twp_NazwaCeny6 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny6 <> '' UNION ALL select 7 As Nr,twp_NazwaCeny7 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny7 <> '' UNION ALL select 8 As Nr,twp_NazwaCeny8 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny8 <> '' UNION ALL select 9 As Nr,twp_NazwaCeny9 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny9 <> '' UNION ALL select 10 As Nr,twp_NazwaCeny10 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny10 <> '' ";
            
            DataTable dt = Sql.TableFromQuery(strSql, this._sqlConn);

            foreach (DataGridViewRow rw in this.towaryGrid.Rows)
            {
                bool bWszystkieDobre = true;

                // For a realised batch this value comes from the tsd_MaxCenaDost snapshot. For an
                // open batch it comes from twsfMaksCenaIsntDostaw, with IsNull turning a missing
                // value into 0.
                decimal cyMaksDostaw = (decimal)rw.Cells["Max. cena z istn. dostaw"].Value;
               

                if (!PorownajCene(cyMaksDostaw, "Cena kartotekowa - po przecenie", rw))
                {
                    bWszystkieDobre = false;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    // The column name is built from the level name exactly as the query alias is,
                    // for example "Cena Hurt netto - po przecenie".
                    if (!PorownajCene(cyMaksDostaw, "Cena " + NazwaCenyFromNr((int)dr["Nr"]) + " netto - po przecenie" , rw))
                    {
                        bWszystkieDobre = false;
                    }
                    if (!PorownajCene(cyMaksDostaw, "Cena " + NazwaCenyFromNr((int)dr["Nr"]) + " brutto - po przecenie", rw))
                    {
                        bWszystkieDobre = false;
                    }
                }

                if (!bWszystkieDobre)
                {
                    m_bMoznaZatwierdzic = false;
                    foreach (DataGridViewCell cell in rw.Cells)
                    {
                        cell.Style.ForeColor = Color.Red;
                    }
                }
                else
                {
                    foreach (DataGridViewCell cell in rw.Cells)
                    {
                        cell.Style.ForeColor = Color.Black;
                    }
                }
            }
            // Rebuilds the grid's print setup after the styles change.
            towaryGrid.ReInitializePrint();
        }

        /// <summary>
        /// After the base class refreshes the connection info, multi-selection is allowed only in
        /// the full version, and the grid is reloaded.
        /// </summary>
        protected override void RefreshDBInfo()
        {
            base.RefreshDBInfo();

            if (TworApplication.getInstance().IsDemo())
            {
                this.towaryGrid.MultiSelect = false;
            }
            else
            {
                this.towaryGrid.MultiSelect = true;
            }

            RefreshGrid();
        }

        /// <summary>
        /// Closes the form with DialogResult.OK.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
        }


        /// <summary>
        /// Reloads the grid from the database, then applies the formatting, read-only rules, print
        /// title and row colours. _bDataInitialized is false while this runs, so cell changes made
        /// by the reload do not reach the write-back in CellValueChanged. The flag is set true
        /// again on success and in the catch.
        /// </summary>
        protected override void RefreshGrid()
        {
            try
            {
                if (_bDataInitialized)
                {
                    _bDataInitialized = false;

                    if (_sqlConn != null)
                    {
                        int nIndexRowZaznac = -1;
                        if (this.towaryGrid.CurrentRow != null)
                            nIndexRowZaznac = this.towaryGrid.CurrentRow.Index;

                        // Runs the query with the current token values. The columns below exist
                        // only after this, so all formatting and rules come after it.
                        towaryGrid.RefreshGrid(_sqlConn);

                        // Marks these columns for money formatting. Names built from the price
                        // levels must match the aliases that the #CENAn# tokens produce.
                        towaryGrid.SetCurrencyColumn("Stan");
                        towaryGrid.SetCurrencyColumn("Dostępne");
                        towaryGrid.SetCurrencyColumn("Vat sprzedaży");
                        towaryGrid.SetCurrencyColumn("Vat zakupu");
                        towaryGrid.SetCurrencyColumn("Cena kartotekowa");
                        towaryGrid.SetCurrencyColumn("Cena z ostatniej dostawy");
                        towaryGrid.SetCurrencyColumn("Max. cena z istn. dostaw");

                        towaryGrid.SetCurrencyColumn("Cena " + this._cena1.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena1.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena2.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena3.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena4.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena5.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena6.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena7.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena8.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena9.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena10.GetCurrentVal().ToString() + " netto");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto");


                        towaryGrid.SetCurrencyColumn("Cena kartotekowa - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena1.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena1.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena2.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena3.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena4.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena5.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena6.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena7.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena8.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena9.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena10.GetCurrentVal().ToString() + " netto - po przecenie");
                        towaryGrid.SetCurrencyColumn("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto - po przecenie");
                        
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena1.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena2.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena3.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena4.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena5.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena6.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena7.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena8.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena9.GetCurrentVal().ToString());
                        towaryGrid.SetCurrencyColumn("Marża - cena " + this._cena10.GetCurrentVal().ToString());

                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena1.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena2.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena3.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena4.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena5.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena6.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena7.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena8.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena9.GetCurrentVal().ToString() + " - po przecenie");
                        towaryGrid.SetCurrencyColumn("Marża cena " + this._cena10.GetCurrentVal().ToString() + " - po przecenie");

                        // tw_Id is kept in the grid but hidden, since every handler uses it as the
                        // row's key.
                        towaryGrid.Columns["tw_Id"].Visible = false;
                        // Only "po przecenie" columns can be edited, and of those the Vat columns
                        // stay read-only. Once the batch reads "Zrealizowana", every column is
                        // read-only. Because the test is IndexOf > 0, the phrase must not begin
                        // the name. For example, "Cena kartotekowa - po przecenie" is editable
                        // while the batch is open, and "Vat sprzedaży - po przecenie" never is.
                        foreach(DataGridViewColumn c in towaryGrid.Columns)
                        {
                            if ((c.Name.IndexOf("po przecenie") > 0))
                                if (this.lblStanRealizacji.Text != "Zrealizowana")
                                    if (c.Name.IndexOf("Vat") < 0)
                                        c.ReadOnly = false;
                                    else
                                        c.ReadOnly = true;
                                else
                                    c.ReadOnly = true;
                            else
                                c.ReadOnly = true;
                        }
                        // Print title built from the batch name label. RefreshDanePrzeceny has
                        // already set that label for loaded batches.
                        towaryGrid.m_strTytul = "Przecena: " + lblNazwaPrzeceny.Text ;
                        towaryGrid.ReInitializePrint();
                        // Colours rows and resets the approval flag to match the freshly loaded
                        // values.
                        ColorRows();
                    }
                    _bDataInitialized = true;
                }
            }
            catch (Exception ex)
            {
                // On failure the guard flag is restored first, so editing keeps working. The error
                // is then shown and appended to Errors.txt.
                _bDataInitialized = true;
                Utlis.ShowError("Wystąpił błąd: " + ex.Message);
                TworLog.getInstance().SimpleWriteToLogAppend(ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

       

        private void MainForm_Load(object sender, EventArgs e)
        {

        }

       

        #region eventy filtrów

        private void cbStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbRodzaj_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbStan_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbVatSprzedazy_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbVatZakupu_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbGrupa_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }

        private void cbCecha_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }



        #endregion

        #region Zaznaczanie wszystkich i odznaczanie wszystkich

        /// <summary>
        /// Select-all works only when MultiSelect is on, which RefreshDBInfo turns off in demo
        /// mode.
        /// </summary>
        private void lnkSelectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.towaryGrid.MultiSelect) this.towaryGrid.SelectAll();
        }

        /// <summary>
        /// Clears row selection row by row.
        /// </summary>
        private void lnkDeselectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (DataGridViewRow rw in this.towaryGrid.Rows)
            {
                rw.Selected = false;
            }
        }

        #endregion


        #region Obsługa menu

        private bool AktualizujStawkiVAT(int nStawkaZakupu, int nStawkaSprzedazy, bool bNetto,string  strListaIdow)
        {

            string strSql = "";
            string strSql3;
            try
            {

                if (nStawkaZakupu > 0)
                {
                    strSql = "UPDATE tw__Towar SET tw_JakPrzySp = 1, tw_IdVatZak = " + nStawkaZakupu.ToString() + " , tw_IdVatSp = " + nStawkaSprzedazy.ToString() + " WHERE tw_Id IN " + strListaIdow;
                }
                else
                {
                    strSql = "UPDATE tw__Towar SET tw_JakPrzySp = 0, tw_IdVatZak = " + nStawkaSprzedazy.ToString() + " , tw_IdVatSp = " + nStawkaSprzedazy.ToString() + " WHERE tw_Id IN " + strListaIdow;
                }

                if (!Sql.ExecuteCommand(strSql, _sqlConn))
                {
                    return false;
                }

                strSql = "";
                strSql3 = "UPDATE tw_Cena SET ";
                strSql = "UPDATE tw_Cena SET ";
                for (int i = 1; i <= 10; i++)
                {
                    if (bNetto)
                    {
                        strSql = strSql + "tc_CenaBrutto" + i.ToString() + " =  ROUND(tc_CenaNetto" + i.ToString() + " +  (SELECT (tc_CenaNetto" + i.ToString() + "  *vat_Stawka)/100.00       " +
                                          "FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  WHERE tw_Id = tc_IdTowar),2), \n";
                    }
                    else
                    {
                        strSql = strSql + "tc_CenaNetto" + i.ToString() + " =  ROUND(100* tc_CenaBrutto" + i.ToString() + " /  (100 + " +
                                          "(SELECT vat_Stawka       FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  WHERE tw_Id = tc_IdTowar)),2), \n";
                        strSql3 = strSql3 + "tc_Zysk" + i.ToString() + " 		= ROUND(tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0,2),  \n" +
                           "tc_Marza" + i.ToString() + "		= ROUND((100*(tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0))/ISNULL(NULLIF(tc_CenaNetto" + i.ToString() + ",0),1),2), \n" +
                           "tc_Narzut" + i.ToString() + "		= ROUND((100*(tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0))/ISNULL(NULLIF(tc_CenaNetto0,0),1),2),  ";

                    }
                }
                strSql = strSql.Substring(0, strSql.Length - 3);
                strSql = strSql + " WHERE tc_IdTowar IN " + strListaIdow;
                strSql3 = strSql3.Substring(0, strSql3.Length - 3);
                strSql3 = strSql3 + " WHERE tc_IdTowar IN " + strListaIdow;
                Sql.ExecuteCommand(strSql, _sqlConn);
                Sql.ExecuteCommand(strSql3, _sqlConn);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        private void btnAktualizuj_Click(object sender, EventArgs e)
        {

        }

        private bool AktualizujTowar(int nIdTowaru , int nStawkaZakupu, int nStawkaSprzedazy, bool bNetto)
        {

            string strSql = "";
            string strSql2 = "";
            string strSql3 = "";
            try
            {

                if (nStawkaZakupu > 0)
                {
                    strSql = "UPDATE tw__Towar SET tw_JakPrzySp = 1, tw_IdVatZak = " + nStawkaZakupu.ToString() + " , tw_IdVatSp = " + nStawkaSprzedazy.ToString() + " WHERE tw_Id = " + nIdTowaru.ToString();
                }
                else
                {
                    strSql = "UPDATE tw__Towar SET tw_JakPrzySp = 0, tw_IdVatZak = " + nStawkaSprzedazy.ToString() + " , tw_IdVatSp = " + nStawkaSprzedazy.ToString() + " WHERE tw_Id = " + nIdTowaru.ToString();
                }

                if (!Sql.ExecuteCommand(strSql,_sqlConn))
                {
                    return false;
                }




                if (bNetto)
                {
                    strSql2 = "UPDATE tw_Cena SET ";
                    for (int i = 1; i <= 10; i++)
                    {
                        strSql2 = strSql2 + "tc_CenaBrutto" + i.ToString() + " =  tc_CenaNetto" + i.ToString() + " +  (SELECT (tc_CenaNetto" + i.ToString() + "  *vat_Stawka)/100.00       " +
                                        "FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  WHERE tw_Id = tc_IdTowar), \n";
                    }

                    strSql2 = strSql2.Substring(0, strSql2.Length - 3);

                    strSql2 = strSql2 + " WHERE tc_IdTowar = " + nIdTowaru.ToString();
                }
                else
                {
                    strSql2 = "UPDATE tw_Cena SET ";
                    strSql3 = "UPDATE tw_Cena SET ";

                    for (int i = 1; i <= 10; i++)
                    {
                        strSql2 = strSql2 + "tc_CenaNetto" + i.ToString() + " =  100* tc_CenaBrutto" + i.ToString() + " /  (100 + " +
                                         "(SELECT vat_Stawka       FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  WHERE tw_Id = tc_IdTowar)), \n";
                        strSql3 = strSql3 + "tc_Zysk" + i.ToString() + " 		= tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0,  \n" +
                           "tc_Marza" + i.ToString() + "		= (100*(tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0))/ISNULL(NULLIF(tc_CenaNetto" + i.ToString() + ",0),1), \n" +
                           "tc_Narzut" + i.ToString() + "		= (100*(tc_CenaNetto" + i.ToString() + "-tc_CenaNetto0))/ISNULL(NULLIF(tc_CenaNetto0,0),1), \n" +
                           "tc_CenaBrutto" + i.ToString() + "	= tc_CenaNetto" + i.ToString() + " +  \n" +
                                                "    (SELECT (tc_CenaNetto" + i.ToString() + "*vat_Stawka)/100.00  \n" +
                                                "        FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  \n" +
                                                "        WHERE tw_Id = tc_IdTowar) ";

                    }
                    strSql2 = strSql2.Substring(0, strSql2.Length - 3);
                    strSql2 = strSql2 + " WHERE tc_IdTowar = " + nIdTowaru.ToString();
                    strSql3 = strSql3 + " WHERE tc_IdTowar = " + nIdTowaru.ToString();
                }

                Sql.ExecuteCommand(strSql2, _sqlConn);
                if (!bNetto)
                {
                    Sql.ExecuteCommand(strSql3, _sqlConn);
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }



        /// <summary>
        /// Collects the distinct tw_Id values of the selected cells into an SQL list and opens the
        /// bulk-edit dialog. The trailing -1 closes the list after the last comma and keeps it
        /// valid when nothing is selected: ids 5 and 7 give "(5,7,-1)", and no selection gives
        /// "(-1)". After OK the selection is saved, the grid reloaded and the selection restored by
        /// tw_Id.
        /// </summary>
        private void zmieńDanePodstawoweToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String strListaIdow = "(";

            ArrayList aRows = new ArrayList();

            foreach (DataGridViewCell cell in this.towaryGrid.SelectedCells)
            {
                // The ArrayList is used only to skip ids already added, since with cell selection
                // a row usually contributes several cells.
                if (aRows.IndexOf(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value) < 0)
                {
                    strListaIdow = strListaIdow + (this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value).ToString() +  ",";
                    aRows.Add(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value);
                }
            }

            aRows.Clear();

            strListaIdow = strListaIdow + "-1)";


            ZbiorczaZmianaForm zzf = new ZbiorczaZmianaForm();
            zzf.SetConnection(this._sqlConn);
            zzf.m_strListaIdow = strListaIdow;
            if (zzf.ShowDialog() == DialogResult.OK)
            {
                ZachowajSelekcje();
                RefreshGrid();
                PrzywrocSelekcje();
            }
        }


        /// <summary>
        /// Opens the price-change dialog for the selected goods of this batch, passing the batch id
        /// and an id list built like "(5,7,-1)". Realised batches are refused first. Any exception,
        /// for example from parsing the id, is shown as an info message.
        /// </summary>
        private void zmieńCenyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.lblStanRealizacji.Text == "Zrealizowana")
                {
                    Utlis.ShowInfo("Nie można modyfikować zrealizowanej przeceny");
                    return;
                }

                ZmianaCenV2Form cf = new ZmianaCenV2Form();
                cf.SetConnection(this._sqlConn);

                // The batch id is still -1 when no batch has been chosen, and it parses without
                // error.
                cf.m_nIdPrzeceny = int.Parse(this._idPrzeceny.GetCurrentVal().ToString());


                String strListaIdow = "(";

                ArrayList aRows = new ArrayList();

                foreach (DataGridViewCell cell in this.towaryGrid.SelectedCells)
                {
                    if (aRows.IndexOf(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value) < 0)
                    {
                        strListaIdow = strListaIdow + (this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value).ToString() + ",";
                        aRows.Add(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value);
                    }
                }

                aRows.Clear();

                strListaIdow = strListaIdow + "-1)";

                cf.m_strListaIdow = strListaIdow;
                if (cf.ShowDialog() == DialogResult.OK)
                {
                    ZachowajSelekcje();
                    RefreshGrid();
                    PrzywrocSelekcje();
                }


            }
            catch (System.Exception ex)

            {
                Utlis.ShowInfo("Wystąpił błąd: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the VAT-rate dialog. It receives the distinct tw_Id values as an ArrayList and the
        /// batch id, not a SQL list string. Realised batches are refused.
        /// </summary>
        private void zmieńStawkiVATToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.lblStanRealizacji.Text == "Zrealizowana")
            {
                Utlis.ShowInfo("Nie można modyfikować zrealizowanej przeceny");
                return;
            }

            ZbiorczaZmianastawkaVATForm zzf = new ZbiorczaZmianastawkaVATForm();


            ArrayList aRows = new ArrayList();

            foreach (DataGridViewCell cell in this.towaryGrid.SelectedCells)
            {
                if (aRows.IndexOf(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value) < 0)
                {
                    aRows.Add(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value);
                }
            }
            zzf.m_ListaIdow = aRows;
            zzf.m_nIdPrzeceny = int.Parse(this._idPrzeceny.GetCurrentVal().ToString());
            zzf.SetConnection(this._sqlConn);
            if (zzf.ShowDialog() == DialogResult.OK)
            {
                ZachowajSelekcje();
                RefreshGrid();
                PrzywrocSelekcje();
            }

            // The list is cleared only after ShowDialog returns, so the dialog sees every id while
            // it is open.
            aRows.Clear();


        }



        /// <summary>
        /// Saves the tw_Id of each fully selected row. Rows whose cells are merely selected under
        /// RowHeaderSelect are not in SelectedRows and are not saved. The cast requires tw_Id to be
        /// an int.
        /// </summary>
        private void ZachowajSelekcje()
        {
            _selekcja.Clear();

            foreach (DataGridViewRow cell in this.towaryGrid.SelectedRows)
            {

                _selekcja.Add(((int)cell.Cells["tw_Id"].Value));
                
            }
        }

        /// <summary>
        /// Selects exactly the rows whose tw_Id was saved and clears all others. Matching by id
        /// keeps this correct after a reload changes row order, and saved ids missing from the new
        /// data are ignored. ArrayList.IndexOf compares the boxed ints by value.
        /// </summary>
        private void PrzywrocSelekcje()
        {
            int nId;
            foreach (DataGridViewRow row in this.towaryGrid.Rows)
            {
                nId = ((int)row.Cells["tw_Id"].Value);
                if (_selekcja.IndexOf(nId) >= 0)
                {
                    row.Selected = true;
                }
                else
                {
                    row.Selected = false;
                }
            }

        }

        /// <summary>
        /// Opens the custom-fields dialog for the distinct selected ids, passed as a "(…,-1)" list.
        /// Realised batches are refused.
        /// </summary>
        private void zmieńPolaWłasneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.lblStanRealizacji.Text == "Zrealizowana")
            {
                Utlis.ShowInfo("Nie można modyfikować zrealizowanej przeceny");
                return;
            }

            PolaWlasneForm pf = new PolaWlasneForm();

            String strListaIdow = "(";

            ArrayList aRows = new ArrayList();

            foreach (DataGridViewCell cell in this.towaryGrid.SelectedCells)
            {
                if (aRows.IndexOf(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value) < 0)
                {
                    strListaIdow = strListaIdow + (this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value).ToString() + ",";
                    aRows.Add(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value);
                }
            }

            aRows.Clear();

            strListaIdow = strListaIdow + "-1)";


            pf.m_strListaIdow = strListaIdow;
            pf.SetConnection(this._sqlConn);
            if (pf.ShowDialog() == DialogResult.OK)
            {
                ZachowajSelekcje();
                RefreshGrid();
                PrzywrocSelekcje();
            }
        }

        #endregion

        /// <summary>
        /// After the base load, reads the custom-field and price-level names from the first row of
        /// tw_Parametr, which must have at least one row. A name that is empty gets a default such
        /// as "Cena 2", and all columns built from it go on the totally-hidden list. Price level 1
        /// stays visible by default, while levels 2 to 10, the custom fields and most descriptive
        /// columns go on the hidden list. The column-to-level table is built last, because its keys
        /// depend on these names.
        /// </summary>
        protected override void LoadData()
        {
            base.LoadData();

            if (_sqlConn != null)
            {
                String strSql = "select twp_Nazwa1,twp_Nazwa2,twp_Nazwa3,twp_Nazwa4, twp_Nazwa5,twp_Nazwa6,twp_Nazwa7,twp_Nazwa8 from tw_Parametr";

                
                // -1 selects no batch, so the first grid load is empty.
                _idPrzeceny.SetCurrentVal(-1);

                DataTable dt = Telvotia.DBUtils.Sql.TableFromQuery(strSql, _sqlConn);

                if (dt.Rows[0]["twp_Nazwa1"].ToString() != "")
                {
                    this._pole1.SetCurrentVal(dt.Rows[0]["twp_Nazwa1"].ToString());
                }
                else
                {
                    this._pole1.SetCurrentVal("Pole własne 1");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 1");
                }
                if (dt.Rows[0]["twp_Nazwa2"].ToString() != "")
                {
                    this._pole2.SetCurrentVal(dt.Rows[0]["twp_Nazwa2"].ToString());
                }
                else
                {
                    this._pole2.SetCurrentVal("Pole własne 2");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 2");
                }
                if (dt.Rows[0]["twp_Nazwa3"].ToString() != "")
                {
                    this._pole3.SetCurrentVal(dt.Rows[0]["twp_Nazwa3"].ToString());
                }
                else
                {
                    this._pole3.SetCurrentVal("Pole własne 3");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 3");
                }
                if (dt.Rows[0]["twp_Nazwa4"].ToString() != "")
                {
                    this._pole4.SetCurrentVal(dt.Rows[0]["twp_Nazwa4"].ToString());
                }
                else
                {
                    this._pole4.SetCurrentVal("Pole własne 4");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 4");
                }
                if (dt.Rows[0]["twp_Nazwa5"].ToString() != "")
                {
                    this._pole5.SetCurrentVal(dt.Rows[0]["twp_Nazwa5"].ToString());
                }
                else
                {
                    this._pole5.SetCurrentVal("Pole własne 5");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 5");
                }
                if (dt.Rows[0]["twp_Nazwa6"].ToString() != "")
                {
                    this._pole6.SetCurrentVal(dt.Rows[0]["twp_Nazwa6"].ToString());
                }
                else
                {
                    this._pole6.SetCurrentVal("Pole własne 6");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 6");
                }
                if (dt.Rows[0]["twp_Nazwa7"].ToString() != "")
                {
                    this._pole7.SetCurrentVal(dt.Rows[0]["twp_Nazwa7"].ToString());
                }
                else
                {
                    this._pole7.SetCurrentVal("Pole własne 7");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 7");
                }
                if (dt.Rows[0]["twp_Nazwa8"].ToString() != "")
                {
                    this._pole8.SetCurrentVal(dt.Rows[0]["twp_Nazwa8"].ToString());
                }
                else
                {
                    this._pole8.SetCurrentVal("Pole własne 8");
                    this.towaryGrid.AddToTotallyHiddenColumns("Pole własne 8");
                }

                String strSqlCenyPodst = "select twp_NazwaCeny1,twp_NazwaCeny2,twp_NazwaCeny3,twp_NazwaCeny4, twp_NazwaCeny5,twp_NazwaCeny6,twp_NazwaCeny7,twp_NazwaCeny8,twp_NazwaCeny9,twp_NazwaCeny10 from tw_Parametr";

                DataTable dtCenyPodst = Telvotia.DBUtils.Sql.TableFromQuery(strSqlCenyPodst, _sqlConn);

                // Worked example: if twp_NazwaCeny1 is empty, _cena1 becomes "Cena 1" and the
                // hidden headers become "Cena Cena 1 netto", "Marża - cena Cena 1" and so on,
                // which match the aliases the query produces with that token value.
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny1"].ToString() != "")
                {
                    this._cena1.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny1"].ToString());
                }
                else
                {
                    this._cena1.SetCurrentVal("Cena 1");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena1.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena1.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena1.GetCurrentVal().ToString());                   
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena1.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena1.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena1.GetCurrentVal().ToString() + " - po przecenie");

                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny2"].ToString() != "")
                {
                    this._cena2.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny2"].ToString());
                }
                else
                {
                    this._cena2.SetCurrentVal("Cena 2");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena2.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena2.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny3"].ToString() != "")
                {
                    this._cena3.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny3"].ToString());
                }
                else
                {
                    this._cena3.SetCurrentVal("Cena 3");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena3.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena3.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny4"].ToString() != "")
                {
                    this._cena4.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny4"].ToString());
                }
                else
                {
                    this._cena4.SetCurrentVal("Cena 4");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena4.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena4.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny5"].ToString() != "")
                {
                    this._cena5.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny5"].ToString());
                }
                else
                {
                    this._cena5.SetCurrentVal("Cena 5");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena5.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena5.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny6"].ToString() != "")
                {
                    this._cena6.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny6"].ToString());
                }
                else
                {
                    this._cena6.SetCurrentVal("Cena 6");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena6.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena6.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny7"].ToString() != "")
                {
                    this._cena7.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny7"].ToString());
                }
                else
                {
                    this._cena7.SetCurrentVal("Cena 7");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena7.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena7.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny8"].ToString() != "")
                {
                    this._cena8.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny8"].ToString());
                }
                else
                {
                    this._cena8.SetCurrentVal("Cena 8");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena8.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena8.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny9"].ToString() != "")
                {
                    this._cena9.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny9"].ToString());
                }
                else
                {
                    this._cena9.SetCurrentVal("Cena 9");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena9.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena9.GetCurrentVal().ToString() + " - po przecenie");
                }
                if (dtCenyPodst.Rows[0]["twp_NazwaCeny10"].ToString() != "")
                {
                    this._cena10.SetCurrentVal(dtCenyPodst.Rows[0]["twp_NazwaCeny10"].ToString());
                }
                else
                {
                    this._cena10.SetCurrentVal("Cena 10");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " netto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża - cena " + this._cena10.GetCurrentVal().ToString());
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " netto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto - po przecenie");
                    this.towaryGrid.AddToTotallyHiddenColumns("Marża cena " + this._cena10.GetCurrentVal().ToString() + " - po przecenie");
                }


                // Default-hidden columns, a separate list from the totally hidden ones above.
                // Level 1 is missing here, so its netto, brutto and margin stay visible by
                // default.
                this.towaryGrid.AddToHiddenColumns(this._pole1.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole2.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole3.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole4.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole5.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole6.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole7.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns(this._pole8.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " netto");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto");

                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " netto - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto - po przecenie");

                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena2.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena3.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena4.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena5.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena6.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena7.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena8.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena9.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża - cena " + this._cena10.GetCurrentVal().ToString());
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena2.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena3.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena4.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena5.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena6.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena7.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena8.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena9.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Marża cena " + this._cena10.GetCurrentVal().ToString() + " - po przecenie");
                this.towaryGrid.AddToHiddenColumns("Vat sprzedaży");
                this.towaryGrid.AddToHiddenColumns("Vat zakupu");
                this.towaryGrid.AddToHiddenColumns("Stan");
                this.towaryGrid.AddToHiddenColumns("Dostępne");
                this.towaryGrid.AddToHiddenColumns("Aktywny");
                this.towaryGrid.AddToHiddenColumns("PKWIU");
                this.towaryGrid.AddToHiddenColumns("Pdst. dostawca");
                this.towaryGrid.AddToHiddenColumns("Symbol u dostawcy");
                this.towaryGrid.AddToHiddenColumns("Nazwa dla UZ");
                this.towaryGrid.AddToHiddenColumns("PLU");
                this.towaryGrid.AddToHiddenColumns("Kod kreskowy");
                this.towaryGrid.AddToHiddenColumns("Stan minimalny");
                this.towaryGrid.AddToHiddenColumns("Sklep internetowy");
                this.towaryGrid.AddToHiddenColumns("Serwis aukcyjny");
                this.towaryGrid.AddToHiddenColumns("Sprzedaż mobilna");
                this.towaryGrid.AddToHiddenColumns("Producent");
                this.towaryGrid.AddToHiddenColumns("Grupa");

                
                // Must run after the ten names are set, since the keys are built from them.
                this.InitHashTable();
                
            }
        }


        /// <summary>
        /// Returns the display name of price level 1 to 10, or "" otherwise. ColorRows and
        /// ZaktualizujKomorki use it to build column names.
        /// </summary>
        private string NazwaCenyFromNr(int nNr)
        {
            switch(nNr)
            {
                case 1:
                    return this._cena1.GetCurrentVal().ToString();
                case 2:
                    return this._cena2.GetCurrentVal().ToString();
                case 3:
                    return this._cena3.GetCurrentVal().ToString();
                case 4:
                    return this._cena4.GetCurrentVal().ToString();
                case 5:
                    return this._cena5.GetCurrentVal().ToString();
                case 6:
                    return this._cena6.GetCurrentVal().ToString();
                case 7:
                    return this._cena7.GetCurrentVal().ToString();
                case 8:
                    return this._cena8.GetCurrentVal().ToString();
                case 9:
                    return this._cena9.GetCurrentVal().ToString();
                case 10:
                    return this._cena10.GetCurrentVal().ToString();
                default: return "";
            }
        }

        /// <summary>
        /// Rebuilds the header-to-level table used by CellValueChanged. Hashtable.Add throws on a
        /// duplicate key, so if two levels share a name the catch swallows the error and every
        /// entry after the clash is missing. An edit in such a column then finds no number.
        /// </summary>
        private void InitHashTable()
        {
            try
            {
                _KolumnaNrCeny.Clear();
                // Level 0 is the base price. CellValueChanged handles its column separately,
                // writing tcf_CenaNetto0 directly.
                this._KolumnaNrCeny.Add("Cena kartotekowa - po przecenie", 0);

                _KolumnaNrCeny.Add("Cena " + this._cena1.GetCurrentVal().ToString() + " netto - po przecenie", 1);
                _KolumnaNrCeny.Add("Cena " + this._cena1.GetCurrentVal().ToString() + " brutto - po przecenie", 1);

                _KolumnaNrCeny.Add("Cena " + this._cena2.GetCurrentVal().ToString() + " netto - po przecenie", 2);
                _KolumnaNrCeny.Add("Cena " + this._cena2.GetCurrentVal().ToString() + " brutto - po przecenie", 2);

                _KolumnaNrCeny.Add("Cena " + this._cena3.GetCurrentVal().ToString() + " netto - po przecenie", 3);
                _KolumnaNrCeny.Add("Cena " + this._cena3.GetCurrentVal().ToString() + " brutto - po przecenie", 3);

                _KolumnaNrCeny.Add("Cena " + this._cena4.GetCurrentVal().ToString() + " netto - po przecenie", 4);
                _KolumnaNrCeny.Add("Cena " + this._cena4.GetCurrentVal().ToString() + " brutto - po przecenie", 4);

                _KolumnaNrCeny.Add("Cena " + this._cena5.GetCurrentVal().ToString() + " netto - po przecenie", 5);
                _KolumnaNrCeny.Add("Cena " + this._cena5.GetCurrentVal().ToString() + " brutto - po przecenie", 5);

                _KolumnaNrCeny.Add("Cena " + this._cena6.GetCurrentVal().ToString() + " netto - po przecenie", 6);
                _KolumnaNrCeny.Add("Cena " + this._cena6.GetCurrentVal().ToString() + " brutto - po przecenie", 6);

                _KolumnaNrCeny.Add("Cena " + this._cena7.GetCurrentVal().ToString() + " netto - po przecenie", 7);
                _KolumnaNrCeny.Add("Cena " + this._cena7.GetCurrentVal().ToString() + " brutto - po przecenie", 7);

                _KolumnaNrCeny.Add("Cena " + this._cena8.GetCurrentVal().ToString() + " netto - po przecenie", 8);
                _KolumnaNrCeny.Add("Cena " + this._cena8.GetCurrentVal().ToString() + " brutto - po przecenie", 8);

                _KolumnaNrCeny.Add("Cena " + this._cena9.GetCurrentVal().ToString() + " netto - po przecenie", 9);
                _KolumnaNrCeny.Add("Cena " + this._cena9.GetCurrentVal().ToString() + " brutto - po przecenie", 9);

                _KolumnaNrCeny.Add("Cena " + this._cena10.GetCurrentVal().ToString() + " netto - po przecenie", 10);
                _KolumnaNrCeny.Add("Cena " + this._cena10.GetCurrentVal().ToString() + " brutto - po przecenie", 10);

                // Margin columns map to the same number as their level, and
                // ZmieniajNaPodstawieMarzy writes tcf_MarzaN with it.
                _KolumnaNrCeny.Add("Marża cena " + this._cena1.GetCurrentVal().ToString() + " - po przecenie", 1);
                _KolumnaNrCeny.Add("Marża cena " + this._cena2.GetCurrentVal().ToString() + " - po przecenie", 2);
                _KolumnaNrCeny.Add("Marża cena " + this._cena3.GetCurrentVal().ToString() + " - po przecenie", 3);
                _KolumnaNrCeny.Add("Marża cena " + this._cena4.GetCurrentVal().ToString() + " - po przecenie", 4);
                _KolumnaNrCeny.Add("Marża cena " + this._cena5.GetCurrentVal().ToString() + " - po przecenie", 5);
                _KolumnaNrCeny.Add("Marża cena " + this._cena6.GetCurrentVal().ToString() + " - po przecenie", 6);
                _KolumnaNrCeny.Add("Marża cena " + this._cena7.GetCurrentVal().ToString() + " - po przecenie", 7);
                _KolumnaNrCeny.Add("Marża cena " + this._cena8.GetCurrentVal().ToString() + " - po przecenie", 8);
                _KolumnaNrCeny.Add("Marża cena " + this._cena9.GetCurrentVal().ToString() + " - po przecenie", 9);
                _KolumnaNrCeny.Add("Marża cena " + this._cena10.GetCurrentVal().ToString() + " - po przecenie", 10);
            }
            catch (System.Exception  )
            {
                

            }
        }

      private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }



      private void linkLabel5_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {

      }

      /// <summary>
      /// After a sort, restores the selection the grid saved itself when the column header was
      /// pressed in towaryGrid_CellMouseDown.
      /// </summary>
      private void towaryGrid_Sorted(object sender, EventArgs e)
      {
          this.towaryGrid.PrzywrocSelekcje();
      }

      private void towaryGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
      {
          
      }

      private void towaryGrid_SelectionChanged(object sender, EventArgs e)
      {
          
      }

      private void towaryGrid_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
      {
         
      }

      private void towaryGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
      {
         
      }

      /// <summary>
      /// RowIndex -1 is the column-header row. The grid's own ZachowajSelekcje runs on mouse-down
      /// there, before the sort, so towaryGrid_Sorted can restore the selection.
      /// </summary>
      private void towaryGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      {
          if (e.RowIndex == -1)
          {
              this.towaryGrid.ZachowajSelekcje();
          }
      }

        /// <summary>
        /// Opens the new-batch dialog. After OK the returned id becomes the current batch, the
        /// header labels are loaded and the grid is reloaded. Loading the header first sets the
        /// realised flag and the warehouse before the query runs.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            NowaPrzecenaForm npf = new NowaPrzecenaForm();
            npf.SetConnection(this._sqlConn);
            if (npf.ShowDialog() == DialogResult.OK)
            {
                _idPrzeceny.SetCurrentVal(npf.m_nIdPrzeceny);
                RefreshDanePrzeceny();
                this.RefreshGrid();
            }
        }

        /// <summary>
        /// Same as button1_Click, but for a batch chosen from the saved list.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            WyborPrzecenyForm wpf = new WyborPrzecenyForm();
            wpf.SetConnection(this._sqlConn);
            if (wpf.ShowDialog() == DialogResult.OK)
            {
                _idPrzeceny.SetCurrentVal(wpf.m_nIdPrzeceny);
                RefreshDanePrzeceny();
                RefreshGrid();
            }

        }

        /// <summary>
        /// Loads the batch header: name, creation date, warehouse and realisation date. A non-null
        /// realisation date marks the batch "Zrealizowana" and locks the warehouse combo.
        /// _bDataInitialized stays false while the combo is set, so cbMagazyn_SelectedIndexChanged
        /// neither writes the warehouse back nor reloads the grid. Any error, including a missing
        /// row, leaves the labels as they were, and the flag is restored.
        /// </summary>
        private void RefreshDanePrzeceny()
        {
            try
            {
                _bDataInitialized = false;
                DataTable dt = Telvotia.DBUtils.Sql.TableFromQuery("SELECT tprz_IdMagazynu,tprz_Nazwa,tprz_Data,tprz_DataRealizacji from twsf_Przecena where tprz_Id = " + _idPrzeceny.GetCurrentVal().ToString(), _sqlConn);

                this.lblNazwaPrzeceny.Text = dt.Rows[0]["tprz_Nazwa"].ToString();
                object objDataRealizacji = dt.Rows[0]["tprz_DataRealizacji"];



                object objDataPrzeceny = dt.Rows[0]["tprz_Data"];

                this.cbMagazyn.SetCurrentVal(dt.Rows[0]["tprz_IdMagazynu"]);

                if (objDataRealizacji != DBNull.Value)
                {
                    this.lblStanRealizacji.Text = "Zrealizowana";
                    this.lblDataRealizacji.Text = objDataRealizacji.ToString();
                    this.cbMagazyn.Enabled = false;
                }
                else
                {
                    this.cbMagazyn.Enabled = true;
                    this.lblStanRealizacji.Text = "Niezrealizowana";
                    this.lblDataRealizacji.Text = " ---- ";
                }
                if (objDataPrzeceny != DBNull.Value)
                {
                    this.ldlDataPrzeceny.Text = objDataPrzeceny.ToString();
                }
                _bDataInitialized = true;
            }
            catch (System.Exception )
            {
                _bDataInitialized = true;
            }

        }

      private void tworLabel2_Click(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Opens the add-goods dialog for the current batch and warehouse. It is refused when no
      /// batch is chosen (id ≤ 0) or the batch is realised, and the grid is reloaded after OK.
      /// </summary>
      private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
          _idPrzeceny.GetCurrentVal();
          if (int.Parse(_idPrzeceny.GetCurrentVal().ToString()) <= 0)
          {
              Utlis.ShowInfo("Nie wybrano przeceny.\nNależy wybrać przecenę z listy lub utworzyć nową");
              return;
          }

          if (this.lblStanRealizacji.Text == "Zrealizowana")
          {
              Utlis.ShowInfo("Nie można modyfikować zrealizowanej przeceny");
              return;
          }

          ListaTowarowForm ltf = new ListaTowarowForm();
          ltf.SetConnection(this._sqlConn);
          // The combo's value must be an int, since it is cast directly.
          ltf.m_nMagazynId = (int)((this.cbMagazyn.GetCurrentVal()));
          ltf.m_nIdPrzeceny = int.Parse(_idPrzeceny.GetCurrentVal().ToString());
          if (ltf.ShowDialog() == DialogResult.OK)
          {
              this.RefreshGrid();
          }
      }

      /// <summary>
      /// Approves the batch. The steps run in this order: refuse a realised batch, apply the
      /// delivery-price block, count the goods, ask for the password, then confirm. After that it
      /// updates VAT in tw__Towar and prices in tw_Cena from twsf_PrzecenaTowar, marks the batch
      /// realised and writes one snapshot row per grid row. The snapshot is taken from grid cells
      /// that still hold the values from before approval, because the grid is reloaded only at the
      /// end.
      /// </summary>
      private void zatwierdźPrzecenęToolStripMenuItem_Click(object sender, EventArgs e)
      {
          try
          {
              if (this.lblStanRealizacji.Text == "Zrealizowana")
              {
                  Utlis.ShowWarning("Ta przecena została już zrealizowana");
                  return;
              }

              // Setting read from the registry on every approval. A value above zero turns the
              // maximum-delivery-price rule into a hard block.
              int nBlokujCeneMaxIstnDost = TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0);

              if (!(this.m_bMoznaZatwierdzic) && (nBlokujCeneMaxIstnDost > 0))
              {
                  Utlis.ShowWarning("Nie można zatwierdzić przeceny zawierającej towary \no ceny niżsych niż maksymalna cena dostawy");
                  return;
              }

              // The count serves only the confirmation message.
              object obj = Telvotia.DBUtils.Sql.GetValueFromQuery("select count (tcf_IdPrzeceny) from twsf_PrzecenaTowar where tcf_IdPrzeceny = " + _idPrzeceny.GetCurrentVal().ToString(), _sqlConn);
              
              HasloForm hf = new HasloForm();
              hf.SetConnection(this._sqlConn);
              if (hf.ShowDialog() != DialogResult.OK)
              {
                  return;
              }

              

              String strMsg = "Zostaną zaktualizowane ceny " + obj.ToString() + " towarów ";
              strMsg += "\nJest to operacja nieodwracalna.\nCzy na pewno kontynuować?";
              if (System.Windows.Forms.MessageBox.Show(strMsg, "Aktualizacja cen", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
              {
                  // UPDATE…FROM joins tw__Towar to this batch's rows, so only goods in the batch
                  // get the new sales and purchase VAT ids and tw_JakPrzySp.
                  String strSql = "update tw__Towar set tw_IdVatSp = tcf_VatIdSprzedazy,tw_IdVatZak = tcf_VatIdZakupu,tw_JakPrzySp = tcf_JakPrzySp FROM twsf_PrzecenaTowar WHERE tcf_IdTowar = tw_Id and tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();
                  String strSqlCeny = "update tw_Cena  SET tc_CenaNetto0 = tcf_CenaNetto0, tc_CenaBrutto0 = tcf_CenaBrutto0, ";
                  for (int i = 1; i <= 10; i++)
                  {
                      strSqlCeny = strSqlCeny + "tc_CenaNetto" + i.ToString() + " = tcf_CenaNetto" + i.ToString() + " , tc_CenaBrutto" + i.ToString() + " = tcf_CenaBrutto" + i.ToString() + " , tc_Zysk" + i.ToString() + " = tcf_Zysk" + i.ToString() + " , tc_Marza" + i.ToString() + " = tcf_Marza" + i.ToString() + " , tc_Narzut" + i.ToString() + " = tcf_Narzut" + i.ToString() + " , ";
                  }
                  // Every assignment in the loop ends with ", ", and the no-op "tc_IdTowar =
                  // tc_IdTowar" closes the SET list so the statement is valid.
                  strSqlCeny = strSqlCeny + " tc_IdTowar = tc_IdTowar  FROM twsf_PrzecenaTowar WHERE tcf_IdTowar = tc_IdTowar and tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();

                  // && short-circuits, so prices are not copied if the VAT update failed, and the
                  // batch is not marked realised unless both updates succeeded.
                  bool bWykonane = Sql.ExecuteCommand(strSql, _sqlConn) && Sql.ExecuteCommand(strSqlCeny, _sqlConn);


                  String strSql3 = "UPDATE twsf_Przecena SET tprz_Wykonana = 1, tprz_Wykonal = 1, tprz_DataRealizacji = GetDate() WHERE tprz_Id = " + this._idPrzeceny.GetCurrentVal().ToString();
                  bWykonane = bWykonane && Sql.ExecuteCommand(strSql3, _sqlConn);
                  // Records whether the batch was marked realised. Snapshot rows are inserted only
                  // in that case, and one failed insert clears bWykonane for the final message.
                  bool bZrealizowana = bWykonane;

                  foreach (DataGridViewRow dr in towaryGrid.Rows)
                  {
                      String strSql2 = "INSERT INTO twsf_PrzecenaZatwierdzona_StareDane (tsd_IdPrzeceny,tsd_IdTowaru,tsd_IdMagazynu,tsd_Stan,tsd_Dostepne,tsd_CenaOstDost,tsd_MaxCenaDost,tsd_CenaNetto0,";
                      for (int i = 1; i <= 10; i++)
                      {
                          strSql2 += "tsd_CenaNetto" + i.ToString() + ",tsd_CenaBrutto" + i.ToString() + ",tsd_Marza" + i.ToString() ;
                          if (i < 10)
                              strSql2 += ",";

                      }
                      // Values are built into the SQL text. Replace(",", ".") turns a decimal
                      // comma into a point, so "12,50" becomes the literal 12.50.
                      strSql2 += " ) Values ( " + this._idPrzeceny.GetCurrentVal().ToString() + "," + dr.Cells["tw_Id"].Value.ToString() + "," + ((int)((this.cbMagazyn.GetCurrentVal()))).ToString() + ",";
                      strSql2 += dr.Cells["Stan"].Value.ToString().Replace(",", ".") + "," + dr.Cells["Dostępne"].Value.ToString().Replace(",", ".") + ",";
                      strSql2 += dr.Cells["Cena z ostatniej dostawy"].Value.ToString().Replace(",", ".") + "," + dr.Cells["Max. cena z istn. dostaw"].Value.ToString().Replace(",", ".") + ",";
                      strSql2 += dr.Cells["Cena kartotekowa"].Value.ToString().Replace(",", ".") + ",";

                      // The level names are taken again for each row. Columns of unnamed levels
                      // still exist under their default names, so every level 1 to 10 has a value.
                      for (int i = 1; i <= 10; i++)
                      {
                          string strNazwa = NazwaCenyFromNumer(i);
                          strSql2 = strSql2 + dr.Cells["Cena " + strNazwa + " netto"].Value.ToString().Replace(",", ".") + ",";
                          strSql2 = strSql2 + dr.Cells["Cena " + strNazwa + " brutto"].Value.ToString().Replace(",", ".") + ",";
                          strSql2 += dr.Cells["Marża - cena " + strNazwa].Value.ToString().Replace(",", ".");
                          if (i < 10)
                              strSql2 += ",";
                      }
                      strSql2 += " )  ";
                      if (bZrealizowana && !Sql.ExecuteCommand(strSql2, _sqlConn))
                          bWykonane = false;
                  }

                  if (bWykonane)
                      Utlis.ShowInfo("Aktualizacja zakończona");
                  else
                      Utlis.ShowWarning("Przy aktualizacji wystąpił błąd, szczegóły w pliku Errors.txt");

                  // The header is reloaded before the grid, so lblStanRealizacji already reads
                  // "Zrealizowana" when the grid reload makes every column read-only.
                  RefreshDanePrzeceny();

                  RefreshGrid();
              }
              
          }
          catch (System.Exception ex)
          {
              Utlis.ShowWarning("Wystąpił błąd: " + ex.Message);
          }

      }

      /// <summary>
      /// Reads the recomputed netto, brutto and margin of one level from twsf_PrzecenaTowar and
      /// writes them into the row's three "po przecenie" cells. _bDataInitialized is false
      /// meanwhile, so these writes do not start another save in CellValueChanged. Errors, such as
      /// a missing row, are swallowed and the flag is restored.
      /// </summary>
      private void ZaktualizujKomorki(int nNrCeny, int nRow)
      {
          try
          {
              this._bDataInitialized = false;

              int nIdTowaru = ((int)this.towaryGrid.Rows[nRow].Cells["tw_Id"].Value);

              DataTable dt = Telvotia.DBUtils.Sql.TableFromQuery("SELECT tcf_CenaNetto"+nNrCeny.ToString() +" As Netto,tcf_CenaBrutto"+nNrCeny.ToString() +" As Brutto,tcf_Marza"+nNrCeny.ToString() +" As Marza FROM twsf_PrzecenaTowar WHERE tcf_IdTowar = " + nIdTowaru.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString(), _sqlConn);

              string strNazwaCeny = NazwaCenyFromNr(nNrCeny);

              this.towaryGrid.Rows[nRow].Cells["Cena " + strNazwaCeny + " netto - po przecenie"].Value = dt.Rows[0]["Netto"];
              this.towaryGrid.Rows[nRow].Cells["Cena " + strNazwaCeny + " brutto - po przecenie"].Value = dt.Rows[0]["Brutto"];
              this.towaryGrid.Rows[nRow].Cells["Marża cena " + strNazwaCeny + " - po przecenie"].Value = dt.Rows[0]["Marza"];

              this._bDataInitialized = true;
          }
          catch (System.Exception)
          {
              this._bDataInitialized = true;
          }
      }

      /// <summary>
      /// Saves an edited "po przecenie" cell. Header rows and changes made while _bDataInitialized
      /// is false are ignored. When blocking is on, a decimal value below the highest delivery
      /// price is replaced by m_cyOldValue and not saved. Otherwise the column name picks the
      /// action: netto, brutto, margin or base price. ColorRows then updates the colours and the
      /// approval flag.
      /// </summary>
      private void towaryGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
      {
          if (e.RowIndex < 0)
              return;

          int nBlokujCeneMaxIstnDost = TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0);


          if (_bDataInitialized)
          {
              if ((this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.GetType() == System.Type.GetType("System.Decimal")) && (nBlokujCeneMaxIstnDost > 0))
              {
                  decimal cyMaksDostaw = (decimal)(this.towaryGrid.Rows[e.RowIndex].Cells["Max. cena z istn. dostaw"].Value);
                  decimal cyEdit = (decimal)(this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                  // Every column except a post-change margin column is compared with the maximum
                  // directly. A post-change margin is first turned into a netto price in SQL.
                  if ((this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("Marża") < 0) || (this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("po przecenie") <= 0))
                  {

                      if (cyMaksDostaw > cyEdit)
                      {
                          this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = m_cyOldValue;
                          return;
                      }
                  }
                  else
                  {
                      // Netto implied by a margin on selling price: netto0 / (1 - margin/100).
                      // With netto0 80.00 and margin 20, this gives 80 / 0.8 = 100.00, which is
                      // rejected if the maximum is 105.00.
                      Object obj = Telvotia.DBUtils.Sql.GetValueFromQuery("SELECT ROUND(tcf_CenaNetto0 / (1- " + cyEdit.ToString().Replace(",", ".") + " / 100.00),2) from twsf_PrzecenaTowar WHERE tcf_IdTowar = " + this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString(), _sqlConn);
                      if (obj != null)
                      {
                          decimal cyWyliczona = (decimal)obj;

                          if (cyMaksDostaw > cyWyliczona)
                          {
                              this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = m_cyOldValue;
                              return;
                          }
                      }
                  }
              }

              // Netto edit: stores tcf_CenaNettoN, recomputes brutto and the derived fields from
              // netto, then copies the results back to the row.
              if (this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("netto - po przecenie") > 0)
              {
                  int nNrCeny = (int)_KolumnaNrCeny[this.towaryGrid.Columns[e.ColumnIndex].Name];
                  String strSql = "UPDATE twsf_PrzecenaTowar SET tcf_CenaNetto" + nNrCeny.ToString() + " = " + this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Replace(",", ".") + " WHERE tcf_IdTowar = " + this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();
                  Sql.ExecuteCommand(strSql, _sqlConn);
                  ZmienCene(nNrCeny, true, ((int)this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value), int.Parse(this._idPrzeceny.GetCurrentVal().ToString()));
                  ZaktualizujKomorki(nNrCeny, e.RowIndex);
              }
              // Brutto edit: stores tcf_CenaBruttoN, recomputes netto from brutto and then the
              // derived fields, with brutto itself unchanged.
              if (this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("brutto - po przecenie") > 0)
              {
                  int nNrCeny = (int)_KolumnaNrCeny[this.towaryGrid.Columns[e.ColumnIndex].Name];
                  String strSql = "UPDATE twsf_PrzecenaTowar SET tcf_CenaBrutto" + nNrCeny.ToString() + " = " + this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Replace(",", ".") + " WHERE tcf_IdTowar = " + this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();
                  Sql.ExecuteCommand(strSql, _sqlConn);
                  ZmienCene(nNrCeny, false, ((int)this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value), int.Parse(this._idPrzeceny.GetCurrentVal().ToString()));
                  ZaktualizujKomorki(nNrCeny, e.RowIndex);

              }
              // Margin edit: ZmieniajNaPodstawieMarzy checks the value, saves it and recomputes
              // netto, brutto, profit and markup.
              if ((this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("Marża") >= 0) && (this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("po przecenie") > 0))
              {
                  int nNrCeny = (int)_KolumnaNrCeny[this.towaryGrid.Columns[e.ColumnIndex].Name];
                  this.ZmieniajNaPodstawieMarzy(this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), e.RowIndex, nNrCeny);
              }

              // Base-price edit: stores tcf_CenaNetto0, then for each of the ten levels recomputes
              // netto from the unchanged brutto, along with profit, margin and markup against the
              // new base. Gross prices stay fixed and only the derived fields move.
              if ((this.towaryGrid.Columns[e.ColumnIndex].Name.IndexOf("Cena kartotekowa - po przecenie") >= 0))
              {
                  String strSql = "UPDATE twsf_PrzecenaTowar SET tcf_CenaNetto0 = " + this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Replace(",", ".") + " WHERE tcf_IdTowar = " + this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();
                  Sql.ExecuteCommand(strSql, _sqlConn);

                  for (int i = 1; i <= 10; i++)
                  {
                      ZmienCene(i, false, ((int)this.towaryGrid.Rows[e.RowIndex].Cells["tw_Id"].Value), int.Parse(this._idPrzeceny.GetCurrentVal().ToString()));
                      ZaktualizujKomorki(i, e.RowIndex);
                  }
                  
              }
              this.ColorRows();
          }
      }
      

      /// <summary>
      /// Sets a level's price from a margin on selling price. The text is parsed with the current
      /// culture, and the method refuses it with a warning and returns false when it is not a
      /// number or is 100 or more, since 100 would divide by zero in 1 - margin/100. For example,
      /// with base 60.00 and margin 25, netto = 60/0.75 = 80.00, profit = 20.00 and markup =
      /// 100*20/60 = 33.33. Brutto adds VAT at the rate found through the good's tw_IdVatSp, and
      /// the cells are then refreshed.
      /// </summary>
      private bool ZmieniajNaPodstawieMarzy(String strMarza, int nRow, int nNrCeny)
      {
          int nIdTowaru = ((int)this.towaryGrid.Rows[nRow].Cells["tw_Id"].Value);
          decimal cyNowaMarza;
          try
          {
              cyNowaMarza = decimal.Parse(strMarza);
              if (cyNowaMarza >= 100)
              {
                  Utlis.ShowWarning("Należy podać prawidłową wartość marży (mniejszą niż 100)");
                  return false;
              }
          }
          catch (System.Exception)
          {
              Utlis.ShowWarning("Należy podać prawidłową wartość marży");
              return false;
          }

          String strSql = "UPDATE twsf_PrzecenaTowar SET tcf_Marza" + nNrCeny.ToString() + " = " + strMarza.Replace(",", ".") + "  WHERE tcf_IdTOwar = " + nIdTowaru.ToString() + " AND tcf_IdPrzeceny = "+ this._idPrzeceny.GetCurrentVal().ToString(); 
          Sql.ExecuteCommand(strSql, _sqlConn);

          // Must run after the margin is stored, since it reads tcf_MarzaN from the row.
          strSql = "UPDATE twsf_PrzecenaTowar SET tcf_CenaNetto" + nNrCeny.ToString() + " = ROUND(tcf_CenaNetto0 / (1 - tcf_Marza" + nNrCeny.ToString() + "/100.00 ),2)  WHERE tcf_IdTowar = " + nIdTowaru.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString();
          Sql.ExecuteCommand(strSql, _sqlConn);

          // Profit, markup and brutto are all based on the netto written by the statement before,
          // so this statement must come after it.
          strSql = "UPDATE twsf_PrzecenaTowar SET tcf_Zysk" + nNrCeny.ToString() + " 		= ROUND(tcf_CenaNetto" + nNrCeny.ToString() + "-tcf_CenaNetto0,2),  \n" +
            "tcf_Narzut" + nNrCeny.ToString() + "		= ROUND((100*(tcf_CenaNetto" + nNrCeny.ToString() + "-tcf_CenaNetto0))/ISNULL(NULLIF(tcf_CenaNetto0,0),1),2), \n" +
            "tcf_CenaBrutto" + nNrCeny.ToString() + "	= ROUND(tcf_CenaNetto" + nNrCeny.ToString() + " +  \n" +
                                 "    (SELECT (tcf_CenaNetto" + nNrCeny.ToString() + "*vat_Stawka)/100.00  \n" +
                                 "        FROM tw__towar JOIN sl_StawkaVat ON tw_IdVatSp = vat_Id  \n" +
                                 "        WHERE tw_Id = tcf_IdTowar),2) WHERE tcf_IdTowar = " + nIdTowaru.ToString() + " AND tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString(); ;
          Sql.ExecuteCommand(strSql, _sqlConn);


          ZaktualizujKomorki(nNrCeny, nRow);
          return true;
      }





        /// <summary>
        /// Recomputes one level of one batch row at the batch's own sales VAT rate
        /// (tcf_VatIdSprzedazy). The first statement derives the other price: netto 100.00 at 23
        /// gives brutto 123.00, and brutto 123.00 at 23 gives netto 100.00. The second statement,
        /// which must run after it, sets profit = netto - netto0, margin = 100·profit/netto and
        /// markup = 100·profit/netto0. NULLIF and ISNULL divide by 1 instead of 0, so a zero price
        /// raises no error. With netto0 60 and netto 80, the results are 20.00, 25.00 and 33.33.
        /// </summary>
        private void ZmienCene(int nNrCeny , bool bZmienionoNetto, int nIdTowaru, int nIdPrzeceny)
        {

            String strSql = "UPDATE twsf_PrzecenaTowar SET ";
            String strSql2 = "UPDATE twsf_PrzecenaTowar SET ";

            if (bZmienionoNetto)
            {
                strSql = strSql + "tcf_CenaBrutto" + nNrCeny.ToString() + " =  ROUND(tcf_CenaNetto" + nNrCeny.ToString() + " +  (SELECT (tcf_CenaNetto" + nNrCeny.ToString() + "  *vat_Stawka)/100.00        " +
                            "FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy),2) ";
            }
            else
            {
                strSql = strSql + "tcf_CenaNetto" + nNrCeny.ToString() + " =  Round(100* tcf_CenaBrutto" + nNrCeny.ToString() + " /  (100 + " +
                             "(SELECT vat_Stawka       FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy )),2) \n";
            }
            strSql = strSql + " WHERE tcf_IdTowar = " + nIdTowaru.ToString() + "  AND tcf_IdPrzeceny = " + nIdPrzeceny.ToString();
            Sql.ExecuteCommand(strSql, _sqlConn);

            strSql2 = strSql2 + "tcf_Zysk" + nNrCeny.ToString() + " 		= ROUND(tcf_CenaNetto" + nNrCeny.ToString() + "-tcf_CenaNetto0,2),  \n" +
           "tcf_Marza" + nNrCeny.ToString() + "		= ROUND((100*(tcf_CenaNetto" + nNrCeny.ToString() + "-tcf_CenaNetto0))/ISNULL(NULLIF(tcf_CenaNetto" + nNrCeny.ToString() + ",0),1),2), \n" +
           "tcf_Narzut" + nNrCeny.ToString() + "		= ROUND((100*(tcf_CenaNetto" + nNrCeny.ToString() + "-tcf_CenaNetto0))/ISNULL(NULLIF(tcf_CenaNetto0,0),1),2), \n";

            if (bZmienionoNetto)
            {
                strSql2 = strSql2 + "tcf_CenaBrutto" + nNrCeny.ToString() + "	= ROUND(tcf_CenaNetto" + nNrCeny.ToString() + " +  \n" +
                                     "    (SELECT (tcf_CenaNetto" + nNrCeny.ToString() + "*vat_Stawka)/100.00  \n" +
                                     "        FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy),2)  \n";
            }
            else
            {
                // Brutto assigns itself here, which closes the SET list after the trailing comma
                // of the markup line.
                strSql2 = strSql2 + "tcf_CenaBrutto" + nNrCeny.ToString() + "  = tcf_CenaBrutto" + nNrCeny.ToString() + "";
            }
            strSql2 = strSql2 + " WHERE tcf_IdTowar = " + nIdTowaru.ToString() + "  AND tcf_IdPrzeceny = " + nIdPrzeceny.ToString(); ;
            Sql.ExecuteCommand(strSql2, _sqlConn);

           
          
        }

      /// <summary>
      /// Opens the dialog for the approval-password settings. Its result is not used.
      /// </summary>
      private void ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem_Click(object sender, EventArgs e)
      {
          AdmHasloForm ahf = new AdmHasloForm();
          ahf.SetConnection(this._sqlConn);
          ahf.ShowDialog();
      }

      /// <summary>
      /// Removes the distinct selected goods from the current batch and reloads the grid. Realised
      /// batches are refused. The id list ends in -1, so ids 5 and 7 give "(5,7,-1)".
      /// </summary>
      private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
          if (this.lblStanRealizacji.Text == "Zrealizowana")
          {
              Utlis.ShowInfo("Nie można modyfikować zrealizowanej przeceny");
              return;
          }

          ArrayList aRows = new ArrayList();

          foreach (DataGridViewCell cell in this.towaryGrid.SelectedCells)
          {
              if (aRows.IndexOf(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value) < 0)
              {
                  aRows.Add(this.towaryGrid.Rows[cell.RowIndex].Cells["tw_Id"].Value);
              }
          }
          String strIdsTowarow = "(";
          foreach (object o in aRows)
          {
              strIdsTowarow = strIdsTowarow + o.ToString() + ",";
          }
          strIdsTowarow += "-1)";
          Sql.ExecuteCommand("DELETE FROM twsf_PrzecenaTowar WHERE tcf_IdPrzeceny = " + this._idPrzeceny.GetCurrentVal().ToString() +  " AND tcf_IdTowar in " + strIdsTowarow, this._sqlConn);
          RefreshGrid();
      }

      private void towaryGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
      {
         
      }

      /// <summary>
      /// Saves a decimal cell's value before editing, so CellValueChanged can write it back.
      /// Nothing is saved while _bDataInitialized is false or when the cell holds another type.
      /// </summary>
      private void towaryGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
      {
          if (_bDataInitialized)
          {
              if (this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.GetType() == Type.GetType("System.Decimal"))
              {
                  m_cyOldValue = (decimal)this.towaryGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
              }
          }
      }

      /// <summary>
      /// When the user changes the warehouse, writes the new id into the batch header and reloads
      /// the grid with the new #MAGAZYN#. Changes made while _bDataInitialized is false, as in
      /// RefreshDanePrzeceny, are ignored. Before a batch is chosen the id is -1 and the UPDATE
      /// matches no row.
      /// </summary>
      private void cbMagazyn_SelectedIndexChanged(object sender, EventArgs e)
      {
          if (_bDataInitialized)
          {
              if (this._idPrzeceny.GetCurrentVal() != null)
              {
                  int nIdPrzeceny = int.Parse(this._idPrzeceny.GetCurrentVal().ToString());
                  Sql.ExecuteCommand("Update twsf_Przecena set tprz_IdMagazynu = " + ((int)(this.cbMagazyn.GetCurrentVal())).ToString() + " WHERE tprz_Id = " + nIdPrzeceny.ToString(), _sqlConn);
              }
              RefreshGrid();
          }
      }

        /// <summary>
        /// Grid used for the goods list. After the base defaults load, every column whose name
        /// contains "po przecenie" gets a fixed background colour, which sets the post-change
        /// columns apart from the current ones.
        /// </summary>
        public class PrzecenyGrid : Telvotia.Grid.TworGrid
        {
            public override void LoadDefaultSettings()
            {
                base.LoadDefaultSettings();

                foreach (DataGridViewColumn dc in this.Columns)
                {
                    if (dc.Name.IndexOf("po przecenie") >= 0)
                    {
                        dc.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(-4144960);
                    }
                }
            }
        }


    }
}
