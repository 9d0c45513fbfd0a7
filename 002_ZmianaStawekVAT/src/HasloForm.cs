/*
 * Password prompt that compares the typed text with th_Haslo from twsf_PrzecenaHaslo. It closes
 * with DialogResult.OK only on an exact match, and Cancel closes with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using Telvotia;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public class HasloForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private Telvotia.Controls.TworTextBox txtHaslo;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;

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
            this.txtHaslo = new Telvotia.Controls.TworTextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(181, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Hasło do zatwierdzenia przeceny:";
            // 
            // txtHaslo
            // 
            this.txtHaslo.Location = new System.Drawing.Point(15, 31);
            this.txtHaslo.Name = "txtHaslo";
            this.txtHaslo.PasswordChar = '*';
            this.txtHaslo.Size = new System.Drawing.Size(257, 20);
            this.txtHaslo.TabIndex = 1;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(116, 64);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(197, 64);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // HasloForm
            // 
            this.AcceptButton = this.button2;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(284, 99);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.txtHaslo);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HasloForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zatwierdzenie przeceny";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public HasloForm()
        {
            _strFormName = "HasloForm";
            InitializeComponent();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            object obj = Sql.GetValueFromQuery("SELECT th_Haslo FROM twsf_PrzecenaHaslo", _sqlConn);
            // A null result counts as a wrong password. The field is then cleared and refocused,
            // and the dialog stays open for another try.
            if (obj == null || obj.ToString() != txtHaslo.Text)
            {
                Utlis.ShowWarning("Nieprawidłowe hasło");
                txtHaslo.Text = "";
                txtHaslo.Focus();
                return;
            }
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
