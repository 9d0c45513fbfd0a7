/*
 * Lets the user write up to eight custom text columns of tw__Towar on a batch of rows at once. On
 * load it reads the column captions from the first row of tw_Parametr and hides each
 * checkbox/textbox pair whose caption is null or empty. It then calls LoadData and EnableControls.
 * Each checkbox enables its textbox. OK builds one UPDATE that writes only the checked columns to
 * every row whose tw_Id is in m_strListaIdow, and closes with DialogResult.OK, while Anuluj closes
 * with DialogResult.Cancel and writes nothing.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Telvotia.Controls;
using Telvotia.DBUtils;

namespace ZmianaStawekVAT
{
	public class PolaWlasneForm : Telvotia.Forms.TworForm
    {
        private Button button1;
        private Button button2;
        private TworCheckBox chPole1;
        private TworCheckBox chPole2;
        private TworCheckBox chPole3;
        private TworCheckBox chPole4;
        private TworCheckBox chPole5;
        private TworCheckBox chPole6;
        private TworCheckBox chPole7;
        private TworCheckBox chPole8;
        private TworTextBox txtPole1;
        private TworTextBox txtPole2;
        private TworTextBox txtPole3;
        private TworTextBox txtPole4;
        private TworTextBox txtPole5;
        private TworTextBox txtPole6;
        private TworTextBox txtPole7;
        private TworTextBox txtPole8;
        /// <summary>
        /// Must be set by the caller before OK is pressed. It is appended verbatim after IN, so it
        /// has to be a complete parenthesised id list such as (5,7).
        /// </summary>
        public string m_strListaIdow;
        

        /// <summary>
        ///      Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		
			public PolaWlasneForm()
		{
			_strFormName = "PolaWlasneForm";
			InitializeComponent();
		}

		/// <summary>
		/// Anuluj button: closes without touching the database, and setting DialogResult first lets
		/// a ShowDialog caller see Cancel.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
		    DialogResult = DialogResult.Cancel;
            Close();
		}

		/// <summary>
		/// OK button: builds and runs a single UPDATE for all selected rows. Example: with fields 1
		/// and 3 checked holding ab'c and x, and m_strListaIdow = (5,7), the text reads, spaces
		/// aside, UPDATE tw__Towar SET tw_Pole1 ='ab''c', tw_Pole3 ='x', tw_Id = tw_Id WHERE tw_Id
		/// IN (5,7).
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
		    string strUpdate = "UPDATE tw__Towar SET ";

		        if (chPole1.Checked)
		        {
		            // Single quotes are doubled so the text stays inside the SQL string literal,
		            // and an empty textbox writes an empty string rather than NULL. Every fragment
		            // ends with a comma that the closing assignment absorbs.
		            strUpdate += " tw_Pole1 ='" + txtPole1.Text.Replace("'", "''") + "', ";
		        }
                if (chPole2.Checked)
                {
                    strUpdate += " tw_Pole2 ='" + txtPole2.Text.Replace("'", "''") + "', ";
                }
                if (chPole3.Checked)
                {
                    strUpdate += " tw_Pole3 ='" + txtPole3.Text.Replace("'", "''") + "', ";
                }
                if (chPole4.Checked)
                {
                    strUpdate += " tw_Pole4 ='" + txtPole4.Text.Replace("'", "''") + "', ";
                }
                if (chPole5.Checked)
                {
                    strUpdate += " tw_Pole5 ='" + txtPole5.Text.Replace("'", "''") + "', ";
                }
                if (chPole6.Checked)
                {
                    strUpdate += " tw_Pole6 ='" + txtPole6.Text.Replace("'", "''") + "', ";
                }
                if (chPole7.Checked)
                {
                    strUpdate += " tw_Pole7 ='" + txtPole7.Text.Replace("'", "''") + "', ";
                }
                if (chPole8.Checked)
                {
                    strUpdate += " tw_Pole8 ='" + txtPole8.Text.Replace("'", "''") + "', ";
                }

			// This no-op assignment ends the comma list left by the last checked field. It also
			// keeps SET non-empty when no box is checked, and in that case the statement changes
			// no column values.
			strUpdate += " tw_Id = tw_Id ";
		    strUpdate += " WHERE tw_Id IN " + m_strListaIdow;

		    // Runs on the inherited _sqlConn, and the form closes with OK only if this call
		    // returns normally.
		    Sql.ExecuteCommand(strUpdate, _sqlConn);
		    DialogResult = DialogResult.OK;
		    Close();
		}

		/// <summary>
		/// Order matters here: captions and visibility are set first, then LoadData runs, then
		/// EnableControls. The explicit EnableControls call makes each textbox's enabled state
		/// match its checkbox, since the CheckedChanged handlers do nothing until _bDataInitialized
		/// is true.
		/// </summary>
		private void PolaWlasneForm_Load(object sender, EventArgs e)
        {
            string strQuery = "select " +
                                  "twp_Nazwa1," +
                                  "twp_Nazwa2," +
                                  "twp_Nazwa3," +
                                  "twp_Nazwa4, " +
                                  "twp_Nazwa5," +
                                  "twp_Nazwa6," +
                                  "twp_Nazwa7," +
                                  "twp_Nazwa8 " +
                              "from tw_Parametr";

            // Only the first row of the result is read, so tw_Parametr must contain at least one
            // row.
            DataTable dt = Sql.TableFromQuery(strQuery, _sqlConn);

            // A null or empty caption marks the field as unused, so both its checkbox and textbox
            // are hidden. A hidden checkbox that is checked is still written by button2_Click.
            if (dt.Rows[0]["twp_Nazwa1"] != DBNull.Value && dt.Rows[0]["twp_Nazwa1"].ToString() != "")
            {
                chPole1.Text = dt.Rows[0]["twp_Nazwa1"].ToString();
            }
            else
            {
                chPole1.Visible = false;
                txtPole1.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa2"] != DBNull.Value && dt.Rows[0]["twp_Nazwa2"].ToString() != "")
            {
                chPole2.Text = dt.Rows[0]["twp_Nazwa2"].ToString();
            }
            else
            {
                chPole2.Visible = false;
                txtPole2.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa3"] != DBNull.Value && dt.Rows[0]["twp_Nazwa3"].ToString() != "")
            {
                chPole3.Text = dt.Rows[0]["twp_Nazwa3"].ToString();
            }
            else
            {
                chPole3.Visible = false;
                txtPole3.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa4"] != DBNull.Value && dt.Rows[0]["twp_Nazwa4"].ToString() != "")
            {
                chPole4.Text = dt.Rows[0]["twp_Nazwa4"].ToString();
            }
            else
            {
                chPole4.Visible = false;
                txtPole4.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa5"] != DBNull.Value && dt.Rows[0]["twp_Nazwa5"].ToString() != "")
            {
                chPole5.Text = dt.Rows[0]["twp_Nazwa5"].ToString();
            }
            else
            {
                chPole5.Visible = false;
                txtPole5.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa6"] != DBNull.Value && dt.Rows[0]["twp_Nazwa6"].ToString() != "")
            {
                chPole6.Text = dt.Rows[0]["twp_Nazwa6"].ToString();
            }
            else
            {
                chPole6.Visible = false;
                txtPole6.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa7"] != DBNull.Value && dt.Rows[0]["twp_Nazwa7"].ToString() != "")
            {
                chPole7.Text = dt.Rows[0]["twp_Nazwa7"].ToString();
            }
            else
            {
                chPole7.Visible = false;
                txtPole7.Visible = false;
            }

            if (dt.Rows[0]["twp_Nazwa8"] != DBNull.Value && dt.Rows[0]["twp_Nazwa8"].ToString() != "")
            {
                chPole8.Text = dt.Rows[0]["twp_Nazwa8"].ToString();
            }
            else
            {
                chPole8.Visible = false;
                txtPole8.Visible = false;
            }

		    LoadData();

            EnableControls();
        }

        private void tworTextBox3_TextChanged(object sender, EventArgs e)
        {

        }

        private void tworTextBox5_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps each textbox editable only while its checkbox is ticked, which mirrors exactly
        /// which columns button2_Click will write.
        /// </summary>
        private void EnableControls()
        {
            txtPole1.Enabled = chPole1.Checked;
            txtPole2.Enabled = chPole2.Checked;
            txtPole3.Enabled = chPole3.Checked;
            txtPole4.Enabled = chPole4.Checked;
            txtPole5.Enabled = chPole5.Checked;
            txtPole6.Enabled = chPole6.Checked;
            txtPole7.Enabled = chPole7.Checked;
            txtPole8.Enabled = chPole8.Checked;
        }

        /// <summary>
        /// All eight CheckedChanged handlers share this pattern and refresh enabled states only
        /// once _bDataInitialized is true. Checkbox changes made before then leave textbox states
        /// alone until PolaWlasneForm_Load calls EnableControls.
        /// </summary>
        private void chPole1_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole2_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole3_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole4_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole5_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole6_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole7_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

        private void chPole8_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDataInitialized)
            {
                EnableControls();
            }
        }

    /// <summary>
    /// Standard dispose: releases the designer components only when disposing is true, then lets
    /// the base form release its own resources.
    /// </summary>
    protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.chPole1 = new Telvotia.Controls.TworCheckBox();
            this.chPole2 = new Telvotia.Controls.TworCheckBox();
            this.chPole3 = new Telvotia.Controls.TworCheckBox();
            this.chPole4 = new Telvotia.Controls.TworCheckBox();
            this.chPole5 = new Telvotia.Controls.TworCheckBox();
            this.chPole6 = new Telvotia.Controls.TworCheckBox();
            this.chPole7 = new Telvotia.Controls.TworCheckBox();
            this.chPole8 = new Telvotia.Controls.TworCheckBox();
            this.txtPole1 = new Telvotia.Controls.TworTextBox();
            this.txtPole2 = new Telvotia.Controls.TworTextBox();
            this.txtPole3 = new Telvotia.Controls.TworTextBox();
            this.txtPole4 = new Telvotia.Controls.TworTextBox();
            this.txtPole5 = new Telvotia.Controls.TworTextBox();
            this.txtPole6 = new Telvotia.Controls.TworTextBox();
            this.txtPole7 = new Telvotia.Controls.TworTextBox();
            this.txtPole8 = new Telvotia.Controls.TworTextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(392, 253);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(311, 253);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // chPole1
            // 
            this.chPole1.AutoSize = true;
            this.chPole1.Location = new System.Drawing.Point(12, 12);
            this.chPole1.Name = "chPole1";
            this.chPole1.Size = new System.Drawing.Size(65, 17);
            this.chPole1.TabIndex = 2;
            this.chPole1.Text = "chPole1";
            this.chPole1.UseVisualStyleBackColor = true;
            this.chPole1.CheckedChanged += new System.EventHandler(this.chPole1_CheckedChanged);
            // 
            // chPole2
            // 
            this.chPole2.AutoSize = true;
            this.chPole2.Location = new System.Drawing.Point(12, 35);
            this.chPole2.Name = "chPole2";
            this.chPole2.Size = new System.Drawing.Size(65, 17);
            this.chPole2.TabIndex = 3;
            this.chPole2.Text = "chPole1";
            this.chPole2.UseVisualStyleBackColor = true;
            this.chPole2.CheckedChanged += new System.EventHandler(this.chPole2_CheckedChanged);
            // 
            // chPole3
            // 
            this.chPole3.AutoSize = true;
            this.chPole3.Location = new System.Drawing.Point(12, 58);
            this.chPole3.Name = "chPole3";
            this.chPole3.Size = new System.Drawing.Size(65, 17);
            this.chPole3.TabIndex = 4;
            this.chPole3.Text = "chPole1";
            this.chPole3.UseVisualStyleBackColor = true;
            this.chPole3.CheckedChanged += new System.EventHandler(this.chPole3_CheckedChanged);
            // 
            // chPole4
            // 
            this.chPole4.AutoSize = true;
            this.chPole4.Location = new System.Drawing.Point(12, 81);
            this.chPole4.Name = "chPole4";
            this.chPole4.Size = new System.Drawing.Size(65, 17);
            this.chPole4.TabIndex = 5;
            this.chPole4.Text = "chPole1";
            this.chPole4.UseVisualStyleBackColor = true;
            this.chPole4.CheckedChanged += new System.EventHandler(this.chPole4_CheckedChanged);
            // 
            // chPole5
            // 
            this.chPole5.AutoSize = true;
            this.chPole5.Location = new System.Drawing.Point(12, 104);
            this.chPole5.Name = "chPole5";
            this.chPole5.Size = new System.Drawing.Size(65, 17);
            this.chPole5.TabIndex = 6;
            this.chPole5.Text = "chPole1";
            this.chPole5.UseVisualStyleBackColor = true;
            this.chPole5.CheckedChanged += new System.EventHandler(this.chPole5_CheckedChanged);
            // 
            // chPole6
            // 
            this.chPole6.AutoSize = true;
            this.chPole6.Location = new System.Drawing.Point(12, 127);
            this.chPole6.Name = "chPole6";
            this.chPole6.Size = new System.Drawing.Size(65, 17);
            this.chPole6.TabIndex = 7;
            this.chPole6.Text = "chPole1";
            this.chPole6.UseVisualStyleBackColor = true;
            this.chPole6.CheckedChanged += new System.EventHandler(this.chPole6_CheckedChanged);
            // 
            // chPole7
            // 
            this.chPole7.AutoSize = true;
            this.chPole7.Location = new System.Drawing.Point(12, 150);
            this.chPole7.Name = "chPole7";
            this.chPole7.Size = new System.Drawing.Size(65, 17);
            this.chPole7.TabIndex = 8;
            this.chPole7.Text = "chPole1";
            this.chPole7.UseVisualStyleBackColor = true;
            this.chPole7.CheckedChanged += new System.EventHandler(this.chPole7_CheckedChanged);
            // 
            // chPole8
            // 
            this.chPole8.AutoSize = true;
            this.chPole8.Location = new System.Drawing.Point(12, 173);
            this.chPole8.Name = "chPole8";
            this.chPole8.Size = new System.Drawing.Size(65, 17);
            this.chPole8.TabIndex = 9;
            this.chPole8.Text = "chPole1";
            this.chPole8.UseVisualStyleBackColor = true;
            this.chPole8.CheckedChanged += new System.EventHandler(this.chPole8_CheckedChanged);
            // 
            // txtPole1
            // 
            this.txtPole1.Location = new System.Drawing.Point(233, 9);
            this.txtPole1.Name = "txtPole1";
            this.txtPole1.Size = new System.Drawing.Size(231, 20);
            this.txtPole1.TabIndex = 10;
            // 
            // txtPole2
            // 
            this.txtPole2.Location = new System.Drawing.Point(233, 32);
            this.txtPole2.Name = "txtPole2";
            this.txtPole2.Size = new System.Drawing.Size(231, 20);
            this.txtPole2.TabIndex = 11;
            // 
            // txtPole3
            // 
            this.txtPole3.Location = new System.Drawing.Point(233, 55);
            this.txtPole3.Name = "txtPole3";
            this.txtPole3.Size = new System.Drawing.Size(231, 20);
            this.txtPole3.TabIndex = 12;
            this.txtPole3.TextChanged += new System.EventHandler(this.tworTextBox3_TextChanged);
            // 
            // txtPole4
            // 
            this.txtPole4.Location = new System.Drawing.Point(233, 78);
            this.txtPole4.Name = "txtPole4";
            this.txtPole4.Size = new System.Drawing.Size(231, 20);
            this.txtPole4.TabIndex = 13;
            // 
            // txtPole5
            // 
            this.txtPole5.Location = new System.Drawing.Point(233, 101);
            this.txtPole5.Name = "txtPole5";
            this.txtPole5.Size = new System.Drawing.Size(231, 20);
            this.txtPole5.TabIndex = 14;
            this.txtPole5.TextChanged += new System.EventHandler(this.tworTextBox5_TextChanged);
            // 
            // txtPole6
            // 
            this.txtPole6.Location = new System.Drawing.Point(233, 124);
            this.txtPole6.Name = "txtPole6";
            this.txtPole6.Size = new System.Drawing.Size(231, 20);
            this.txtPole6.TabIndex = 15;
            // 
            // txtPole7
            // 
            this.txtPole7.Location = new System.Drawing.Point(233, 148);
            this.txtPole7.Name = "txtPole7";
            this.txtPole7.Size = new System.Drawing.Size(231, 20);
            this.txtPole7.TabIndex = 16;
            // 
            // txtPole8
            // 
            this.txtPole8.Location = new System.Drawing.Point(233, 171);
            this.txtPole8.Name = "txtPole8";
            this.txtPole8.Size = new System.Drawing.Size(231, 20);
            this.txtPole8.TabIndex = 17;
            // 
            // PolaWlasneForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 288);
            this.Controls.Add(this.txtPole8);
            this.Controls.Add(this.txtPole7);
            this.Controls.Add(this.txtPole6);
            this.Controls.Add(this.txtPole5);
            this.Controls.Add(this.txtPole4);
            this.Controls.Add(this.txtPole3);
            this.Controls.Add(this.txtPole2);
            this.Controls.Add(this.txtPole1);
            this.Controls.Add(this.chPole8);
            this.Controls.Add(this.chPole7);
            this.Controls.Add(this.chPole6);
            this.Controls.Add(this.chPole5);
            this.Controls.Add(this.chPole4);
            this.Controls.Add(this.chPole3);
            this.Controls.Add(this.chPole2);
            this.Controls.Add(this.chPole1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "PolaWlasneForm";
            this.Text = "Zbiorcza zmiana pól własnych";
            this.Load += new System.EventHandler(this.PolaWlasneForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
	}
}
