/*
 * Asks for one text value. The caller sets m_strLabelValue and m_strValue before showing the form,
 * and Load copies them into the label and text box. OK writes the edited text back to m_strValue
 * before closing with DialogResult.OK. Cancel, or Escape through CancelButton, closes with
 * DialogResult.Cancel and leaves m_strValue as the caller set it.
 */
using System;
using System.Windows.Forms;

namespace Telvotia.Forms
{
    /// <summary>
    /// Okno pobrania jednej wartości (Utlis.GetSingleEntry)
    /// </summary>
    public class SingleEntryForm : TworForm
    {
        public string m_strLabelValue;
        public string m_strValue;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblWartosc;
        private Telvotia.Controls.TworTextBox txtWartosc;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnuluj;

        public SingleEntryForm()
        {
            _strFormName = "SingleEntryForm";
            InitializeComponent();
        }

        private void SingleEntryForm_Load(object sender, EventArgs e)
        {
            // Always replaces the designer's default caption; a null m_strLabelValue leaves the
            // label blank.
            lblWartosc.Text = m_strLabelValue;
            txtWartosc.Text = m_strValue;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            m_strValue = txtWartosc.Text;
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
            this.lblWartosc = new System.Windows.Forms.Label();
            this.txtWartosc = new Telvotia.Controls.TworTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblWartosc
            // 
            this.lblWartosc.AutoSize = true;
            this.lblWartosc.Location = new System.Drawing.Point(12, 12);
            this.lblWartosc.Name = "lblWartosc";
            this.lblWartosc.Text = "Wartość:";
            // 
            // txtWartosc
            // 
            this.txtWartosc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtWartosc.Location = new System.Drawing.Point(12, 32);
            this.txtWartosc.Name = "txtWartosc";
            this.txtWartosc.Size = new System.Drawing.Size(310, 20);
            this.txtWartosc.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(166, 66);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnuluj.Location = new System.Drawing.Point(247, 66);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(75, 23);
            this.btnAnuluj.TabIndex = 2;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // SingleEntryForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnAnuluj;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 101);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtWartosc);
            this.Controls.Add(this.lblWartosc);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SingleEntryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.SingleEntryForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
