/*
 * Shows a fixed-size dialog with the application's name, website and registration status. All
 * three are read from the TworApplication singleton when the form loads. The constructor sets the
 * TworForm form name before InitializeComponent builds the labels and wires Load and the OK click.
 * OK, or Enter through AcceptButton, closes the dialog with DialogResult.OK. The version label is
 * public and gets no text in this class.
 */
using System;
using System.Windows.Forms;

namespace Telvotia.Forms
{
    /// <summary>
    /// Informacje o programie: nazwa, wersja, strona WWW, stan rejestracji
    /// </summary>
    public class OProgramieForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblNazwa;
        public System.Windows.Forms.Label lblWersja;
        private System.Windows.Forms.Label lblStrona;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnOK;

        public OProgramieForm()
        {
            _strFormName = "OProgramieForm";
            InitializeComponent();
        }

        private void OProgramieForm_Load(object sender, EventArgs e)
        {
            lblNazwa.Text = TworApplication.getInstance().GetName();
            lblStrona.Text = TworApplication.getInstance().GetWebsite();
            // IsDemo picks the status line: true shows the unregistered demo message, false the
            // registered one.
            if (TworApplication.getInstance().IsDemo())
                lblStatus.Text = "Program niezarejestrowany (wersja demonstracyjna)";
            else
                lblStatus.Text = "Program zarejestrowany";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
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
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblNazwa = new System.Windows.Forms.Label();
            this.lblWersja = new System.Windows.Forms.Label();
            this.lblStrona = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Program:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 37);
            this.label2.Name = "label2";
            this.label2.Text = "Wersja:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 62);
            this.label3.Name = "label3";
            this.label3.Text = "Strona WWW:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 87);
            this.label4.Name = "label4";
            this.label4.Text = "Status:";
            // 
            // lblNazwa
            // 
            this.lblNazwa.AutoSize = true;
            this.lblNazwa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblNazwa.Location = new System.Drawing.Point(100, 12);
            this.lblNazwa.Name = "lblNazwa";
            // 
            // lblWersja
            // 
            this.lblWersja.AutoSize = true;
            this.lblWersja.Location = new System.Drawing.Point(100, 37);
            this.lblWersja.Name = "lblWersja";
            // 
            // lblStrona
            // 
            this.lblStrona.AutoSize = true;
            this.lblStrona.Location = new System.Drawing.Point(100, 62);
            this.lblStrona.Name = "lblStrona";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(100, 87);
            this.lblStatus.Name = "lblStatus";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(287, 117);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // OProgramieForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 152);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblStrona);
            this.Controls.Add(this.lblWersja);
            this.Controls.Add(this.lblNazwa);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OProgramieForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Informacje o programie";
            this.Load += new System.EventHandler(this.OProgramieForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
