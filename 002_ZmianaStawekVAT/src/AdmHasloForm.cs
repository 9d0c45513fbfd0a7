/*
 * Settings dialog for the password stored in twsf_PrzecenaHaslo and for one checkbox. The checkbox
 * is registered with the base form, so it is restored from the registry on load and saved on
 * close. OK changes the password only when either new-password field is filled, after checking the
 * old password and that both new entries match.
 */
using System;
using System.Windows.Forms;
using Telvotia;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public class AdmHasloForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private Telvotia.Controls.TworTextBox txtStareHaslo;
        private System.Windows.Forms.Label label2;
        private Telvotia.Controls.TworTextBox txtNoweHaslo;
        private System.Windows.Forms.Label label3;
        private Telvotia.Controls.TworTextBox txtNoweHaslo2;
        private Telvotia.Controls.TworCheckBox chBlokujCeneMaxIstnDost;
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtStareHaslo = new Telvotia.Controls.TworTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNoweHaslo = new Telvotia.Controls.TworTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtNoweHaslo2 = new Telvotia.Controls.TworTextBox();
            this.chBlokujCeneMaxIstnDost = new Telvotia.Controls.TworCheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtStareHaslo);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtNoweHaslo);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtNoweHaslo2);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(400, 103);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Zmiana hasła do zatwierdzenia przecen";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Stare hasło:";
            // 
            // txtStareHaslo
            // 
            this.txtStareHaslo.Location = new System.Drawing.Point(140, 19);
            this.txtStareHaslo.Name = "txtStareHaslo";
            this.txtStareHaslo.PasswordChar = '*';
            this.txtStareHaslo.Size = new System.Drawing.Size(245, 20);
            this.txtStareHaslo.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Nowe hasło:";
            // 
            // txtNoweHaslo
            // 
            this.txtNoweHaslo.Location = new System.Drawing.Point(140, 45);
            this.txtNoweHaslo.MaxLength = 50;
            this.txtNoweHaslo.Name = "txtNoweHaslo";
            this.txtNoweHaslo.PasswordChar = '*';
            this.txtNoweHaslo.Size = new System.Drawing.Size(245, 20);
            this.txtNoweHaslo.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Powtórz nowe hasło:";
            // 
            // txtNoweHaslo2
            // 
            this.txtNoweHaslo2.Location = new System.Drawing.Point(140, 71);
            this.txtNoweHaslo2.MaxLength = 50;
            this.txtNoweHaslo2.Name = "txtNoweHaslo2";
            this.txtNoweHaslo2.PasswordChar = '*';
            this.txtNoweHaslo2.Size = new System.Drawing.Size(245, 20);
            this.txtNoweHaslo2.TabIndex = 5;
            // 
            // chBlokujCeneMaxIstnDost
            // 
            this.chBlokujCeneMaxIstnDost.AutoSize = true;
            this.chBlokujCeneMaxIstnDost.Location = new System.Drawing.Point(15, 125);
            this.chBlokujCeneMaxIstnDost.Name = "chBlokujCeneMaxIstnDost";
            this.chBlokujCeneMaxIstnDost.Size = new System.Drawing.Size(380, 17);
            this.chBlokujCeneMaxIstnDost.TabIndex = 1;
            this.chBlokujCeneMaxIstnDost.Text = "Nie pozwalaj na ceny niższe niż maksymalna cena z istniejących dostaw";
            this.chBlokujCeneMaxIstnDost.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(256, 156);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(337, 156);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // AdmHasloForm
            // 
            this.AcceptButton = this.button2;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 191);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.chBlokujCeneMaxIstnDost);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdmHasloForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ustawienia - hasło do zatwierdzenia przecen";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public AdmHasloForm()
        {
            _strFormName = "AdmHasloForm";
            InitializeComponent();
            AddToControlsHashtable(this.chBlokujCeneMaxIstnDost, "chBlokujCeneMaxIstnDost");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // When both new fields are empty, no password check runs and OK only closes; the
            // checkbox is still saved on close.
            if (txtNoweHaslo.Text != "" || txtNoweHaslo2.Text != "")
            {
                object obj = Sql.GetValueFromQuery("SELECT th_Haslo FROM twsf_PrzecenaHaslo", _sqlConn);
                if (obj == null || obj.ToString() != txtStareHaslo.Text)
                {
                    Utlis.ShowWarning("Nieprawidłowe stare hasło");
                    return;
                }
                if (txtNoweHaslo.Text != txtNoweHaslo2.Text)
                {
                    Utlis.ShowWarning("Nowe hasło i jego powtórzenie różnią się");
                    return;
                }
                // Single quotes are doubled inside the SQL literal. The UPDATE has no WHERE
                // clause, so every row of the table receives the new password.
                Sql.ExecuteCommand("UPDATE twsf_PrzecenaHaslo SET th_Haslo = '" + txtNoweHaslo.Text.Replace("'", "''") + "'", _sqlConn);
                Utlis.ShowInfo("Hasło zostało zmienione");
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Cancel restores the value ReadIntFromRegistry returns for this control and form,
            // default 0. As a result, the save on close writes that value instead of the edited
            // one.
            chBlokujCeneMaxIstnDost.SetCurrentVal(TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0));
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
