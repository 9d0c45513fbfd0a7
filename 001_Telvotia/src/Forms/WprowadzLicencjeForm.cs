/*
 * A dialog shows the program name and the NIP read from the database and lets the user store a
 * 10-character license number. On load, the NIP from the address row of type 8 has its dashes
 * removed and sets the status. The fixed all-ones NIP puts the dialog in demonstration mode with
 * entry disabled. Any other NIP has the stored license for the current product code checked by
 * LicManager and, when valid, shown read-only. Registering checks length and code, switches the
 * application out of demo mode, writes the number and closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telvotia.Forms
{
    public class WprowadzLicencjeForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lnkProgramLabel;
        private System.Windows.Forms.Label label2;
        private Telvotia.Controls.TworTextBox txtNIP;
        private System.Windows.Forms.Label label3;
        private Telvotia.Controls.TworTextBox txtNrLicencji;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnRejestruj;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lnkStatus;

        /// <summary>
        /// The NIP without dashes, set on load and reused by the registration check.
        /// </summary>
        string m_strNIP;

        public WprowadzLicencjeForm()
        {
            _strFormName = @"WprowadzLicencjeForm";
            InitializeComponent();
        }

        private void WprowadzLicencjeForm_Load(object sender, EventArgs e)
        {
            if (_sqlConn != null)
            {
                lnkProgramLabel.Text = TworApplication.getInstance().GetName();
                // The query result must not be null, because ToString is called on it.
                object oTemp = DBUtils.Sql.GetValueFromQuery("select adr_NIP from adr__Ewid where adr_TypAdresu = 8", _sqlConn);
                string strNIP = oTemp.ToString();
                txtNIP.Text = strNIP;
                m_strNIP = strNIP.Replace("-", "");
                if (m_strNIP.CompareTo("1111111111") == 0)
                {
                    lnkStatus.Text = "Wersja demonstracyjna";
                    txtNrLicencji.ReadOnly = true;
                    txtNrLicencji.Enabled = false;
                    btnRejestruj.Enabled = false;
                }
                else //sprawdzamy czy juz jest zarejestrowana
                {
                    string strProductCode = TworApplication.getInstance().GetProductCode();
                    // Single quotes are doubled so the product code fits inside the SQL string
                    // literal.
                    object oLic = DBUtils.Sql.GetValueFromQuery("SELECT lic_NrLicencji FROM twsf_Licencja" + 
                        " WHERE lic_KodProgramu = '" + strProductCode.Replace("'", "''") + "'", _sqlConn);
                    LicManager lm = new LicManager();
                    // The stored number is checked only when its length equals the dash-free NIP
                    // length; otherwise the program counts as not registered, and LicManager is
                    // not called.
                    if (m_strNIP.Length == oLic.ToString().Length)
                    {
                        if (lm.SprawdzKodLicencji(m_strNIP, oLic.ToString()))
                        {
                            txtNrLicencji.Text = oLic.ToString();
                            txtNrLicencji.ReadOnly = true;
                            txtNrLicencji.Enabled = false;
                            lnkStatus.Text = "Program zarejestrowany";
                            btnRejestruj.Enabled = false;

                        }
                        else
                            lnkStatus.Text = "Program niezarejestrowany";

                    }
                    else
                        lnkStatus.Text = "Program niezarejestrowany";
                }
            }
            else
            {
                // Without a connection the form only shows a message and closes.
                Utlis.ShowInfo("Brak połączenia z GT");
                this.Close();
            }
        }

        /// <summary>
        /// Wired to btnRejestruj. Demo mode is turned off only after both the length check and the
        /// LicManager check pass, and before the number is written.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            string nrLicencji = txtNrLicencji.Text;
            if (nrLicencji.Length != 10)
            {
                Utlis.ShowWarning("Numer licencji powinien składać się z 10 znaków");
                txtNrLicencji.Focus();
                return;
            }
            LicManager lm = new LicManager();
            if (!lm.SprawdzKodLicencji(m_strNIP, nrLicencji))
            {
                Utlis.ShowWarning("Nieprawidłowy kod licencji");
                return;
            }
            TworApplication.getInstance().SetDemo(false);
            string strProductCode = TworApplication.getInstance().GetProductCode();
            // Updates the existing row for this product code; quotes are doubled in both values so
            // each fits in its string literal.
            string strSql = "UPDATE twsf_Licencja SET lic_NrLicencji = '" + nrLicencji.Replace("'", "''") + "' WHERE lic_KodProgramu = '" + strProductCode.Replace("'", "''") + "'";
            DBUtils.Sql.ExecuteCommand(strSql, _sqlConn);
            Utlis.ShowInfo("Rejestracja zakończona powodzeniem");
            lnkStatus.Text = "Program zarejestrowany";
            btnRejestruj.Enabled = false;
            txtNrLicencji.Enabled = false;
            txtNrLicencji.ReadOnly = true;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WprowadzLicencjeForm));
            this.label1 = new System.Windows.Forms.Label();
            this.lnkProgramLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNIP = new Telvotia.Controls.TworTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtNrLicencji = new Telvotia.Controls.TworTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btnRejestruj = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.lnkStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Program:";
            // 
            // lnkProgramLabel
            // 
            this.lnkProgramLabel.AutoSize = true;
            this.lnkProgramLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkProgramLabel.Location = new System.Drawing.Point(79, 9);
            this.lnkProgramLabel.Name = "lnkProgramLabel";
            this.lnkProgramLabel.Size = new System.Drawing.Size(41, 13);
            this.lnkProgramLabel.TabIndex = 1;
            this.lnkProgramLabel.Text = "label2";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "NIP:";
            // 
            // txtNIP
            // 
            this.txtNIP.Enabled = false;
            this.txtNIP.Location = new System.Drawing.Point(82, 31);
            this.txtNIP.Name = "txtNIP";
            this.txtNIP.Size = new System.Drawing.Size(171, 20);
            this.txtNIP.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Nr licencji:";
            // 
            // txtNrLicencji
            // 
            this.txtNrLicencji.Location = new System.Drawing.Point(82, 62);
            this.txtNrLicencji.Name = "txtNrLicencji";
            this.txtNrLicencji.Size = new System.Drawing.Size(171, 20);
            this.txtNrLicencji.TabIndex = 5;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(268, 162);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Zamknij";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnRejestruj
            // 
            this.btnRejestruj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRejestruj.Location = new System.Drawing.Point(268, 60);
            this.btnRejestruj.Name = "btnRejestruj";
            this.btnRejestruj.Size = new System.Drawing.Size(75, 23);
            this.btnRejestruj.TabIndex = 7;
            this.btnRejestruj.Text = "Rejestruj";
            this.btnRejestruj.UseVisualStyleBackColor = true;
            this.btnRejestruj.Click += new System.EventHandler(this.button2_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 98);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Status programu:";
            // 
            // lnkStatus
            // 
            this.lnkStatus.AutoSize = true;
            this.lnkStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkStatus.Location = new System.Drawing.Point(105, 98);
            this.lnkStatus.Name = "lnkStatus";
            this.lnkStatus.Size = new System.Drawing.Size(41, 13);
            this.lnkStatus.TabIndex = 9;
            this.lnkStatus.Text = "label2";
            // 
            // WprowadzLicencjeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(355, 197);
            this.Controls.Add(this.lnkStatus);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnRejestruj);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.txtNrLicencji);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtNIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lnkProgramLabel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(365, 233);
            this.MinimumSize = new System.Drawing.Size(365, 233);
            this.Name = "WprowadzLicencjeForm";
            this.Text = "Wprowadź numer licencji";
            this.Load += new System.EventHandler(this.WprowadzLicencjeForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
