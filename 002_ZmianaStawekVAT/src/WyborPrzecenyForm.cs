/*
 * Lists every twsf_Przecena row, newest date first, with its warehouse name and a realization
 * status, and returns the chosen tprz_Id in m_nIdPrzeceny. The OK button and a double-click on a
 * data row both go through Wybierz, which stores the id and closes with DialogResult.OK. Cancel
 * leaves m_nIdPrzeceny at -1.
 */
using System;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public class WyborPrzecenyForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private Telvotia.Grid.TworGrid gridPrzeceny;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Remains -1 unless Wybierz runs with a current row.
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
            this.gridPrzeceny = new Telvotia.Grid.TworGrid();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridPrzeceny)).BeginInit();
            this.SuspendLayout();
            // 
            // gridPrzeceny
            // 
            this.gridPrzeceny.AllowUserToAddRows = false;
            this.gridPrzeceny.AllowUserToDeleteRows = false;
            this.gridPrzeceny.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPrzeceny.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPrzeceny.Location = new System.Drawing.Point(12, 12);
            this.gridPrzeceny.MultiSelect = false;
            this.gridPrzeceny.Name = "gridPrzeceny";
            this.gridPrzeceny.ReadOnly = true;
            this.gridPrzeceny.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridPrzeceny.Size = new System.Drawing.Size(600, 278);
            this.gridPrzeceny.TabIndex = 0;
            this.gridPrzeceny.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridPrzeceny_CellDoubleClick);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(456, 300);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(537, 300);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // WyborPrzecenyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(624, 335);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.gridPrzeceny);
            this.MinimizeBox = false;
            this.Name = "WyborPrzecenyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wybierz przecenę";
            this.Load += new System.EventHandler(this.WyborPrzecenyForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridPrzeceny)).EndInit();
            this.ResumeLayout(false);

        }

        public WyborPrzecenyForm()
        {
            _strFormName = "WyborPrzecenyForm";
            m_nIdPrzeceny = -1;
            InitializeComponent();
        }

        private void WyborPrzecenyForm_Load(object sender, EventArgs e)
        {
            // The left join keeps rows whose tprz_IdMagazynu matches no sl_Magazyn entry, and for
            // those the warehouse shows as '(wszystkie)'. The status is derived only from whether
            // tprz_DataRealizacji is null. Rows sharing a date are ordered by descending id.
            gridPrzeceny.SetQuery(@"select tprz_Id, 
tprz_Nazwa As [Nazwa], 
tprz_Data As [Data], 
IsNull(mag_Nazwa,'(wszystkie)') As [Magazyn], 
case when tprz_DataRealizacji is null then 'Niezrealizowana' else 'Zrealizowana' end As [Stan realizacji], 
tprz_DataRealizacji As [Data realizacji] 
from twsf_Przecena 
left join sl_Magazyn on mag_Id = tprz_IdMagazynu 
order by tprz_Data desc, tprz_Id desc");
            gridPrzeceny.m_strColId = "tprz_Id";
            gridPrzeceny.RefreshGrid(_sqlConn);
            // The column is hidden but kept, because Wybierz reads the id from it.
            gridPrzeceny.Columns["tprz_Id"].Visible = false;
            gridPrzeceny.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// Shared by the OK button and the double-click handler. CurrentRow is null when the grid
        /// has no rows, and then only a warning appears. The cast needs the cell to hold a boxed
        /// int.
        /// </summary>
        private void Wybierz()
        {
            if (gridPrzeceny.CurrentRow == null)
            {
                Utlis.ShowWarning("Należy wybrać przecenę z listy");
                return;
            }
            m_nIdPrzeceny = (int)gridPrzeceny.CurrentRow.Cells["tprz_Id"].Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Wybierz();
        }

        private void gridPrzeceny_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 means the header was double-clicked, so no row is chosen.
            if (e.RowIndex >= 0)
            {
                Wybierz();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
