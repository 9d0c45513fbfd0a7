/*
 * A modal dialog lets the user tick items in a checked list and reports the choice as int values,
 * captions and a parenthesised id list. Items come from AddItem or from FillWithQuery.
 * FillWithQuery can put an item with Value -1 first and one with Value 0 next, followed by one
 * item per query row. The -1 item is exclusive: ticking it unticks the rest, and ticking anything
 * else unticks it. UpdateValues runs on OK and at the end of SetCurrentVal and rebuilds all public
 * result fields from the check states. Callers should therefore read those fields only after one
 * of those two calls.
 */
using System;
using Telvotia.Controls;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Telvotia.Forms
{
    public class TworCheckBoxForm : TworForm, TworControl
    {
        /// <summary>
        /// Set while chBox_ItemCheck unticks the -1 item, so the nested ItemCheck that this raises
        /// does not start the same work again.
        /// </summary>
        bool m_bRekurencja = false;
        string m_strCaption;
        /// <summary>
        /// Filled by UpdateValues through int.Parse, so every item Value must have an integer
        /// string form.
        /// </summary>
        public int[] m_SelectedValues;
        public string[] m_SelectedStrings;
        public string m_strWholeCaption;
        /// <summary>
        /// Ids as "(a,b,...,-999999)"; the fixed last entry closes the list after the trailing
        /// comma.
        /// </summary>
        public string m_strListaIdow;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckedListBox chBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;

        public TworCheckBoxForm(string strFormName, string strCaption)
        {
            _strFormName = strFormName;
      		m_strCaption = strCaption;
            InitializeComponent();
        }

        public void AddItem(ControlItem ci)
        {
            chBox.Items.Add(ci);
        }

        public void AddItem(string display, string value)
        {
            ControlItem ci = new ControlItem();
            ci.Caption = display;
            ci.Value = value;
            chBox.Items.Add(ci);
        }

        /// <summary>
        /// Compares string forms and ticks every matching item, not just the first.
        /// </summary>
        public void SelectValue(int nVal)
        {
            for (int i = 0; i < chBox.Items.Count; i++)
            {
               ControlItem ci = (ControlItem)chBox.Items[i];
               if (ci.Value.ToString() == nVal.ToString())
                   chBox.SetItemChecked(i, true);
            }
        }

        public void UnSelectValue(int nVal)
        {
            for (int i = 0; i < chBox.Items.Count; i++)
            {
                ControlItem ci = (ControlItem)chBox.Items[i];
                if (ci.Value.ToString() == nVal.ToString())
                    chBox.SetItemChecked(i, false);
            }
        }

        /// <summary>
        /// Stops after -1, because ticking -1 clears the others through chBox_ItemCheck. Later
        /// values would re-tick items and untick -1 again.
        /// </summary>
        public void SelectValues(int[] values)
        {
            if (values == null)
                return;
            foreach (int val in values)
            {
                SelectValue(val);
                if (val == -1)
                   break;
            }
        }

        public void Clear()
        {
            chBox.Items.Clear();
        }
        /// <summary>
        /// strDowolny and strBrak must not be null, because their Length is read. The -1 item goes
        /// first, the 0 item next and the query rows after them, each row's id kept as the raw
        /// column object. If the query fails, the error is logged and the items added so far stay
        /// in the list.
        /// </summary>
        public void FillWithQuery(string strSql, string strIdColumn, string strDisplayColumn, string strDowolny, string strBrak)
        {
            try
            {
                chBox.Items.Clear();
                if (strDowolny.Length > 0)
                {
                    ControlItem ciDowolny = new ControlItem();
                    ciDowolny.Caption = strDowolny;
                    ciDowolny.Value = -1;
                    this.AddItem(ciDowolny);
                }
                if (strBrak.Length > 0)
                {
                    ControlItem ciBrak = new ControlItem();
                    ciBrak.Caption = strBrak;
                    ciBrak.Value = 0;
                    this.AddItem(ciBrak);
                }
                System.Data.DataTable dt = new System.Data.DataTable();
                SqlDataAdapter da = new SqlDataAdapter(strSql, _sqlConn);
                da.Fill(dt);

                foreach (System.Data.DataRow myRow in dt.Rows)
                {
                    string strDisplay = myRow[strDisplayColumn].ToString();
                    object oValue = myRow[strIdColumn];
                    ControlItem ci = new ControlItem();
                    ci.Caption = strDisplay;
                    ci.Value = oValue;
                    this.AddItem(ci);
                }
                // Ticking index 0 raises ItemCheck; because that item is the -1 one here, every
                // other item is unticked.
                if ((chBox.Items.Count > 0) && (strDowolny != ""))
                    chBox.SetItemChecked(0, true);
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd w FillWithQuery " + e.Message, "Errors.txt",TworLog.LOG_ERROR,true);
            }
        }

        /// <summary>
        /// The caption is applied on Load because the constructor stores it before the controls
        /// exist.
        /// </summary>
        private void TworCheckBoxForm_Load(object sender, EventArgs e)
        {
            this.Text = m_strCaption;
            this.chBox.DisplayMember = "Caption";
        }

        /// <summary>
        /// If the first item has Value -1 and is ticked, every item is reported, including the -1
        /// item, and the caption is only that item's caption. Otherwise only ticked items are
        /// reported. For example, ticking 3 "A" and 7 "B" gives values {3,7}, the list
        /// "(3,7,-999999)" and the caption "A B ".
        /// </summary>
        void UpdateValues()
        {
            int i = 0;
            m_strListaIdow = "(";
            m_strWholeCaption = "";
            ControlItem ci0 = chBox.Items.Count > 0 ? (ControlItem)chBox.Items[0] : null;
            // The first item's Value must parse as an int, or this throws and is not caught.
            if (ci0 != null && (int.Parse(ci0.Value.ToString()) == -1) && (chBox.GetItemCheckState(0) == CheckState.Checked))
            {
                m_SelectedValues = new int[chBox.Items.Count];
                m_SelectedStrings = new string[chBox.Items.Count];
                foreach (object o in chBox.Items)
                {
                    ControlItem ci = (ControlItem)o;
                    m_SelectedValues[i] = int.Parse(ci.Value.ToString());
                    m_SelectedStrings[i] = ci.Caption.ToString();
                    m_strListaIdow += int.Parse(ci.Value.ToString()) + ",";
                    i++;
                }
                m_strWholeCaption = ci0.Caption;
            }
            else
            {
                m_SelectedValues = new int[chBox.CheckedItems.Count];
                m_SelectedStrings = new string[chBox.CheckedItems.Count];

                foreach (object o in chBox.CheckedItems)
                {
                    ControlItem ci = (ControlItem)o;
                    m_SelectedValues[i] = int.Parse(ci.Value.ToString());
                    m_SelectedStrings[i] = ci.Caption.ToString();
                    m_strListaIdow += int.Parse(ci.Value.ToString()) + ",";
                    m_strWholeCaption += ci.Caption.ToString() + " ";
                    i++;
                }
            }
            m_strListaIdow += "-999999)";

        }
		/// <summary>
		/// Results are rebuilt before closing, so Cancel leaves the results from the previous
		/// UpdateValues in place.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			UpdateValues();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so e.NewValue is the state being applied.
        /// Clearing starts at index 1 on the assumption that -1 is at index 0, as FillWithQuery
        /// places it. Any other change, including unticking -1 itself, unticks the -1 item.
        /// </summary>
        private void chBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ControlItem ci = (ControlItem)chBox.Items[e.Index];
            if (int.Parse(ci.Value.ToString()) == -1)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    for (int j = 1; j < chBox.Items.Count; j++)
                        chBox.SetItemChecked(j, false);
                    return;
                }
            }
            if (!m_bRekurencja)
            {
                m_bRekurencja = true;
                this.UnSelectValue(-1);
                m_bRekurencja = false;
            }
        }
        

        #region TworControl Members

        public string GetSpecialTag()
        {
            return "";
        }

        #endregion

        #region TworControl Members

        /// <summary>
        /// Returns the list from the last UpdateValues or SetCurrentVal, which is null before
        /// either has run.
        /// </summary>
        public object GetCurrentVal()
        {
            return m_strListaIdow;
        }

        #endregion

        #region TworControl Members

        /// <summary>
        /// Strips the parentheses, then ticks each comma-separated integer without unticking any
        /// earlier ticks. Pieces that do not parse are skipped. Reaching -1 stops the loop.
        /// UpdateValues then rebuilds m_strListaIdow from the ticks, replacing the raw string
        /// stored first. For example, "(3,7,-999999)" ticks 3 and 7 and tries -999999. The value
        /// must not be null.
        /// </summary>
        public void SetCurrentVal(object value)
        {
            m_strListaIdow = value.ToString();
            string strTemp = value.ToString();
            strTemp = strTemp.Replace("(", "");
            strTemp = strTemp.Replace(")", "");
            while (strTemp != "")
            {
                string num = "";
                int nCzyPrzecinek = strTemp.IndexOf(",");
                if (nCzyPrzecinek >= 0)
                {
                   num = strTemp.Substring(0, nCzyPrzecinek);
                   try
                   {
                      SelectValue(int.Parse(num));
                      if (int.Parse(num) == -1)
                         {
                             UpdateValues();
                             return;
                         }

                   }
                   catch (Exception)
                   {
                   }
                   strTemp = strTemp.Substring(nCzyPrzecinek + 1);
                }
                else
                {
                    try
                    {
                        SelectValue(int.Parse(strTemp));
                        if (int.Parse(strTemp) == -1)
                        {
                            UpdateValues();
                            return;
                        }

                    }
                    catch (Exception)
                    {
                    }

                    strTemp = "";
                }
            }
            UpdateValues();
        }

        #endregion

        /// <summary>
        /// When -1 is at index 0, ticking it first clears the rest. Each later tick then unticks -1
        /// again, so the end state is every item ticked except -1.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int j = 0; j < chBox.Items.Count; j++)
                chBox.SetItemChecked(j, true);
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            for (int j = 0; j < chBox.Items.Count; j++)
                chBox.SetItemChecked(j, false);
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
            this.chBox = new System.Windows.Forms.CheckedListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // chBox
            // 
            this.chBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chBox.FormattingEnabled = true;
            this.chBox.Location = new System.Drawing.Point(3, 12);
            this.chBox.Name = "chBox";
            this.chBox.Size = new System.Drawing.Size(354, 184);
            this.chBox.TabIndex = 0;
            this.chBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chBox_ItemCheck);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(201, 232);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(282, 232);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "Anuluj";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(0, 199);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(94, 13);
            this.linkLabel1.TabIndex = 1;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Zaznacz wszystko";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // linkLabel2
            // 
            this.linkLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new System.Drawing.Point(100, 199);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(95, 13);
            this.linkLabel2.TabIndex = 2;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Odznacz wszystko";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // TworCheckBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(362, 266);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chBox);
            this.MinimumSize = new System.Drawing.Size(370, 300);
            this.Name = "TworCheckBoxForm";
            this.Text = "TworCheckBoxForm";
            this.Load += new System.EventHandler(this.TworCheckBoxForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
