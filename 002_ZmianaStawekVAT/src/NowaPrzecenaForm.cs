/*
 * Creates one twsf_Przecena row from a name, a date and a warehouse, and returns its new id in
 * m_nIdPrzeceny. The Load handler fills the warehouse list through the form's connection. OK
 * validates the name, takes an id from Sql.GetIdentyfikator and inserts the row marked
 * tprz_Wykonana = 0. The id is published only after the insert succeeds.
 */
using System;
using System.Windows.Forms;
using Telvotia;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public class NowaPrzecenaForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private Telvotia.Controls.TworTextBox txtNazwa;
        private System.Windows.Forms.Label label2;
        private Telvotia.Controls.TworDateTimePicker dtData;
        private System.Windows.Forms.Label label3;
        private Telvotia.Controls.MagazynComboBox cbMagazyn;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Remains -1 when the user cancels or the save fails. Read it only after DialogResult.OK.
        /// </summary>
        public int m_nIdPrzeceny;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtNazwa = new Telvotia.Controls.TworTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dtData = new Telvotia.Controls.TworDateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.cbMagazyn = new Telvotia.Controls.MagazynComboBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Nazwa przeceny:";
            // 
            // txtNazwa
            // 
            this.txtNazwa.Location = new System.Drawing.Point(110, 12);
            this.txtNazwa.MaxLength = 255;
            this.txtNazwa.Name = "txtNazwa";
            this.txtNazwa.Size = new System.Drawing.Size(262, 20);
            this.txtNazwa.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data:";
            // 
            // dtData
            // 
            this.dtData.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtData.Location = new System.Drawing.Point(110, 38);
            this.dtData.Name = "dtData";
            this.dtData.Size = new System.Drawing.Size(96, 20);
            this.dtData.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Magazyn:";
            // 
            // cbMagazyn
            // 
            this.cbMagazyn.DisplayMember = "Caption";
            this.cbMagazyn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMagazyn.FormattingEnabled = true;
            this.cbMagazyn.Location = new System.Drawing.Point(110, 64);
            this.cbMagazyn.Name = "cbMagazyn";
            this.cbMagazyn.Size = new System.Drawing.Size(197, 21);
            this.cbMagazyn.TabIndex = 5;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(216, 100);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 6;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(297, 100);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // NowaPrzecenaForm
            // 
            this.AcceptButton = this.button2;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(384, 135);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.cbMagazyn);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dtData);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNazwa);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NowaPrzecenaForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nowa przecena";
            this.Load += new System.EventHandler(this.NowaPrzecenaForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public NowaPrzecenaForm()
        {
            _strFormName = "NowaPrzecenaForm";
            m_nIdPrzeceny = -1;
            InitializeComponent();
        }

        private void NowaPrzecenaForm_Load(object sender, EventArgs e)
        {
            cbMagazyn.SetConnection(_sqlConn);
            cbMagazyn.Fill();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // A name of spaces only counts as empty.
            if (txtNazwa.Text.Trim() == "")
            {
                Utlis.ShowWarning("Należy podać nazwę przeceny");
                return;
            }

            // The id is taken before the insert. A non-positive id is treated as failure in the
            // check below, and the short-circuit means the SQL is never run in that case.
            int nId = Sql.GetIdentyfikator("twsf_Przecena", _sqlConn);
            // Single quotes in the name are doubled for the SQL literal, so O'Brien is written as
            // 'O''Brien'. The warehouse value must unbox as int.
            String strSql = "INSERT INTO twsf_Przecena (tprz_Id,tprz_IdMagazynu,tprz_Nazwa,tprz_Data,tprz_Wykonana) VALUES (" + nId.ToString() + ","
                + ((int)cbMagazyn.GetCurrentVal()).ToString() + ",'" + txtNazwa.Text.Trim().Replace("'", "''") + "','" + dtData.GetCurrentVal().ToString() + "',0)";
            if (nId <= 0 || !Sql.ExecuteCommand(strSql, _sqlConn))
            {
                Utlis.ShowWarning("Nie udało się zapisać przeceny");
                return;
            }
            // Set only after the row exists, so the caller never sees an unsaved id.
            m_nIdPrzeceny = nId;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
