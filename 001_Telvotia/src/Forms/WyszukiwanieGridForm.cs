/*
 * Search box for a TworGrid, kept on top of other windows. grid must be set before the form loads,
 * because Load copies the grid's stored phrase into the text box. Each search button first writes
 * the current text back to grid.m_strSearchPhrase, then asks the grid to search forward
 * (WyszukajWGridzie) or backward (WyszukajWGridzieUp), so the phrase stays on the grid after the
 * form closes. Enter runs the forward search through AcceptButton, and Escape closes the form
 * through CancelButton.
 */
using System;
using System.Windows.Forms;
using Telvotia.Grid;

namespace Telvotia.Forms
{
    /// <summary>
    /// Wyszukiwanie frazy w gridzie (CTRL F): szukaj dalej (F3) i wstecz (CTRL SHIFT F3)
    /// </summary>
    public class WyszukiwanieGridForm : TworForm
    {
        public TworGrid grid;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private Telvotia.Controls.TworTextBox txtFraza;
        private System.Windows.Forms.Button btnDalej;
        private System.Windows.Forms.Button btnWstecz;
        private System.Windows.Forms.Button btnZamknij;

        public WyszukiwanieGridForm()
        {
            _strFormName = "WyszukiwanieGridForm";
            InitializeComponent();
        }

        private void WyszukiwanieGridForm_Load(object sender, EventArgs e)
        {
            txtFraza.Text = grid.m_strSearchPhrase;
        }

        private void btnDalej_Click(object sender, EventArgs e)
        {
            grid.m_strSearchPhrase = txtFraza.Text;
            grid.WyszukajWGridzie();
        }

        private void btnWstecz_Click(object sender, EventArgs e)
        {
            grid.m_strSearchPhrase = txtFraza.Text;
            grid.WyszukajWGridzieUp();
        }

        private void btnZamknij_Click(object sender, EventArgs e)
        {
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtFraza = new Telvotia.Controls.TworTextBox();
            this.btnDalej = new System.Windows.Forms.Button();
            this.btnWstecz = new System.Windows.Forms.Button();
            this.btnZamknij = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Szukaj:";
            // 
            // txtFraza
            // 
            this.txtFraza.Location = new System.Drawing.Point(60, 12);
            this.txtFraza.Name = "txtFraza";
            this.txtFraza.Size = new System.Drawing.Size(262, 20);
            this.txtFraza.TabIndex = 0;
            // 
            // btnDalej
            // 
            this.btnDalej.Location = new System.Drawing.Point(60, 42);
            this.btnDalej.Name = "btnDalej";
            this.btnDalej.Size = new System.Drawing.Size(85, 23);
            this.btnDalej.TabIndex = 1;
            this.btnDalej.Text = "Szukaj dalej";
            this.btnDalej.UseVisualStyleBackColor = true;
            this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
            // 
            // btnWstecz
            // 
            this.btnWstecz.Location = new System.Drawing.Point(151, 42);
            this.btnWstecz.Name = "btnWstecz";
            this.btnWstecz.Size = new System.Drawing.Size(85, 23);
            this.btnWstecz.TabIndex = 2;
            this.btnWstecz.Text = "Szukaj wstecz";
            this.btnWstecz.UseVisualStyleBackColor = true;
            this.btnWstecz.Click += new System.EventHandler(this.btnWstecz_Click);
            // 
            // btnZamknij
            // 
            this.btnZamknij.Location = new System.Drawing.Point(247, 42);
            this.btnZamknij.Name = "btnZamknij";
            this.btnZamknij.Size = new System.Drawing.Size(75, 23);
            this.btnZamknij.TabIndex = 3;
            this.btnZamknij.Text = "Zamknij";
            this.btnZamknij.UseVisualStyleBackColor = true;
            this.btnZamknij.Click += new System.EventHandler(this.btnZamknij_Click);
            // 
            // WyszukiwanieGridForm
            // 
            this.AcceptButton = this.btnDalej;
            this.CancelButton = this.btnZamknij;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 77);
            this.Controls.Add(this.btnZamknij);
            this.Controls.Add(this.btnWstecz);
            this.Controls.Add(this.btnDalej);
            this.Controls.Add(this.txtFraza);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "WyszukiwanieGridForm";
            this.Text = "Wyszukiwanie";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.WyszukiwanieGridForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
