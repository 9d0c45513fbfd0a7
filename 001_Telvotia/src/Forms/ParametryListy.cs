/*
 * Dialog that edits the columns of the grid in m_grid, with one row per column showing its name,
 * visibility, header, alignment and format. On load the rows follow the grid's current display
 * order, and the up and down buttons reorder them. OK writes every row back to the column of the
 * same name, turns the row order into display order and saves through the grid. Cancel closes
 * without touching the grid. m_grid must be assigned before the form loads, because both Load and
 * OK read it.
 */
using System;
using System.Windows.Forms;
using Telvotia.Grid;

namespace Telvotia.Forms
{
    /// <summary>
    /// Parametry listy (CTRL F10): widoczność, nagłówek, kolejność, wyrównanie i format kolumn grida
    /// </summary>
    public class ParametryListy : TworForm
    {
        public TworGrid m_grid;

        /// <summary>
        /// These two arrays are parallel: label i stands for alignment i, so the first label maps
        /// to NotSet.
        /// </summary>
        private static readonly string[] m_NazwyWyrownan = { "domyślne", "do lewej", "do środka", "do prawej" };
        private static readonly DataGridViewContentAlignment[] m_Wyrownania = { DataGridViewContentAlignment.NotSet,
            DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight };

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView gridKolumny;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNazwa;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colWidoczna;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNaglowek;
        private System.Windows.Forms.DataGridViewComboBoxColumn colWyrownanie;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFormat;
        private System.Windows.Forms.Button btnWGore;
        private System.Windows.Forms.Button btnWDol;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnuluj;

        public ParametryListy()
        {
            _strFormName = "ParametryListy";
            InitializeComponent();
        }

        private void ParametryListy_Load(object sender, EventArgs e)
        {
            DataGridViewColumn[] aKolumny = new DataGridViewColumn[m_grid.Columns.Count];
            m_grid.Columns.CopyTo(aKolumny, 0);
            // Sorting a copy by DisplayIndex lists the rows in the order the user sees, not in
            // collection order.
            Array.Sort(aKolumny, delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
            foreach (DataGridViewColumn c in aKolumny)
            {
                // Columns listed in _totallyHiddenColumns get no row, so the dialog can neither
                // show them nor reorder them.
                if (m_grid._totallyHiddenColumns.IndexOf(c.Name) < 0)
                {
                    int nWyrownanie = Array.IndexOf(m_Wyrownania, c.DefaultCellStyle.Alignment);
                    // An alignment outside the four known values makes IndexOf return -1, and
                    // Math.Max turns that into the first label.
                    gridKolumny.Rows.Add(c.Name, c.Visible, c.HeaderText, m_NazwyWyrownan[Math.Max(nWyrownanie, 0)], c.DefaultCellStyle.Format);
                }
            }
        }

        private void PrzesunWiersz(int nPrzesuniecie)
        {
            if (gridKolumny.CurrentRow == null)
                return;
            int nRow = gridKolumny.CurrentRow.Index;
            // Moving row 0 by -1 gives -1, and moving the last row by +1 gives Count; both are
            // ignored, so moves stop at the ends.
            int nNowy = nRow + nPrzesuniecie;
            if (nNowy < 0 || nNowy >= gridKolumny.Rows.Count)
                return;
            gridKolumny.EndEdit();
            DataGridViewRow r = gridKolumny.Rows[nRow];
            gridKolumny.Rows.RemoveAt(nRow);
            gridKolumny.Rows.Insert(nNowy, r);
            // Putting the current cell on the moved row keeps it selected, so repeated clicks keep
            // moving the same row.
            gridKolumny.CurrentCell = gridKolumny.Rows[nNowy].Cells[0];
        }

        private void btnWGore_Click(object sender, EventArgs e)
        {
            PrzesunWiersz(-1);
        }

        private void btnWDol_Click(object sender, EventArgs e)
        {
            PrzesunWiersz(1);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            gridKolumny.EndEdit();
            DataGridViewColumn[] aKolumny = new DataGridViewColumn[gridKolumny.Rows.Count];
            for (int i = 0; i < gridKolumny.Rows.Count; i++)
            {
                DataGridViewRow r = gridKolumny.Rows[i];
                // The first cell holds the grid column's name. A label not found among the
                // alignment names maps back to NotSet.
                DataGridViewColumn c = m_grid.Columns[r.Cells[0].Value.ToString()];
                c.Visible = (bool)r.Cells[1].Value;
                c.HeaderText = Convert.ToString(r.Cells[2].Value);
                c.DefaultCellStyle.Alignment = m_Wyrownania[Math.Max(Array.IndexOf(m_NazwyWyrownan, r.Cells[3].Value), 0)];
                c.DefaultCellStyle.Format = Convert.ToString(r.Cells[4].Value);
                aKolumny[i] = c;
            }
            // Row order becomes display order, because aKolumny[i] is the column shown in row i.
            UstawKolejnoscKolumn(aKolumny);
            try
            {
                m_grid.SaveColumnSettings();
            }
            catch (Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd zapisu parametrów listy " + m_grid.Name + ": " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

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
            this.gridKolumny = new System.Windows.Forms.DataGridView();
            this.colNazwa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWidoczna = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colNaglowek = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWyrownanie = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnWGore = new System.Windows.Forms.Button();
            this.btnWDol = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridKolumny)).BeginInit();
            this.SuspendLayout();
            // 
            // gridKolumny
            // 
            this.gridKolumny.AllowUserToAddRows = false;
            this.gridKolumny.AllowUserToDeleteRows = false;
            this.gridKolumny.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridKolumny.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colNazwa,
            this.colWidoczna,
            this.colNaglowek,
            this.colWyrownanie,
            this.colFormat});
            this.gridKolumny.Location = new System.Drawing.Point(12, 12);
            this.gridKolumny.MultiSelect = false;
            this.gridKolumny.Name = "gridKolumny";
            this.gridKolumny.RowHeadersVisible = false;
            this.gridKolumny.Size = new System.Drawing.Size(560, 330);
            this.gridKolumny.TabIndex = 0;
            // 
            // colNazwa
            // 
            this.colNazwa.HeaderText = "Kolumna";
            this.colNazwa.Name = "colNazwa";
            this.colNazwa.ReadOnly = true;
            this.colNazwa.Width = 150;
            // 
            // colWidoczna
            // 
            this.colWidoczna.HeaderText = "Widoczna";
            this.colWidoczna.Name = "colWidoczna";
            this.colWidoczna.Width = 60;
            // 
            // colNaglowek
            // 
            this.colNaglowek.HeaderText = "Nagłówek";
            this.colNaglowek.Name = "colNaglowek";
            this.colNaglowek.Width = 150;
            // 
            // colWyrownanie
            // 
            this.colWyrownanie.HeaderText = "Wyrównanie";
            this.colWyrownanie.Items.AddRange(m_NazwyWyrownan);
            this.colWyrownanie.Name = "colWyrownanie";
            this.colWyrownanie.Width = 90;
            // 
            // colFormat
            // 
            this.colFormat.HeaderText = "Format";
            this.colFormat.Name = "colFormat";
            this.colFormat.Width = 80;
            // 
            // btnWGore
            // 
            this.btnWGore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnWGore.Location = new System.Drawing.Point(12, 351);
            this.btnWGore.Name = "btnWGore";
            this.btnWGore.Size = new System.Drawing.Size(75, 23);
            this.btnWGore.TabIndex = 1;
            this.btnWGore.Text = "W górę";
            this.btnWGore.UseVisualStyleBackColor = true;
            this.btnWGore.Click += new System.EventHandler(this.btnWGore_Click);
            // 
            // btnWDol
            // 
            this.btnWDol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnWDol.Location = new System.Drawing.Point(93, 351);
            this.btnWDol.Name = "btnWDol";
            this.btnWDol.Size = new System.Drawing.Size(75, 23);
            this.btnWDol.TabIndex = 2;
            this.btnWDol.Text = "W dół";
            this.btnWDol.UseVisualStyleBackColor = true;
            this.btnWDol.Click += new System.EventHandler(this.btnWDol_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(416, 351);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnuluj.Location = new System.Drawing.Point(497, 351);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(75, 23);
            this.btnAnuluj.TabIndex = 4;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // ParametryListy
            // 
            this.CancelButton = this.btnAnuluj;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 386);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnWDol);
            this.Controls.Add(this.btnWGore);
            this.Controls.Add(this.gridKolumny);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "ParametryListy";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parametry listy";
            this.Load += new System.EventHandler(this.ParametryListy_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridKolumny)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
