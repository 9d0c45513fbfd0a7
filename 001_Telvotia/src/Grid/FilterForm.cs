/*
 * Dialog that edits a TworGrid's single-column filter. On Load it lists the column names from
 * m_ListaPol and restores the enabled flag, column, operator and value from the owner grid.
 * Choosing a column rebuilds the operator list from that column's ValueType and swaps the text box
 * for the date picker on DateTime columns. OK turns the selection into a filter expression of the
 * form "[column] op literal" and writes it, with the raw choices, back into the owner. Cancel
 * leaves the owner untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telvotia.Forms;
using Telvotia.Controls;

namespace Telvotia.Grid
{
    public class FilterForm: TworForm
    {
        /// <summary>
        /// Operator codes stored as cbOperator item values and in the owner's m_nFilterOperator.
        /// Codes 1–3 are text matches and 4–8 are comparisons.
        /// </summary>
        const int FILTR_WARTOSC = 1;
        const int FILTR_ZACZYNASIE = 2;
        const int FILTR_ZAWIERA = 3;
        const int FILTR_ROWNY = 4;

        const int FILTR_MNIEJSZY = 5;
        const int FILTR_WIEKSZY = 6;
        const int FILTR_MNIEJSZY_ROWNY = 7;
        const int FILTR_WIEKSZY_ROWNY = 8;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chFiltrWlaczony;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private TworLabel tworLabel1;
        private TworCombobox cbPole;
        private TworCombobox cbOperator;
        private TworTextBox txtWartosc;
        private TworDateTimePicker dtData;
        /// <summary>
        /// Column names offered in cbPole. Load sets SelectedIndex = 0, so this must be non-null
        /// and non-empty before the form is shown.
        /// </summary>
        public String[] m_ListaPol;
        public String[] m_ListaOperatorowString;
        public String[] m_ListaOperatorowDecimal;
        /// <summary>
        /// Grid whose Columns supply the value types and whose filter fields are read on Load and
        /// written on OK. It must be set before the form is shown.
        /// </summary>
        public TworGrid m_Owner;
        /// <summary>
        /// Expression built by OK, or "" when the filter is switched off. It is also copied to the
        /// owner.
        /// </summary>
        public String m_strFilterPhrase;
     
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterForm));
            this.chFiltrWlaczony = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.tworLabel1 = new Telvotia.Controls.TworLabel();
            this.cbPole = new Telvotia.Controls.TworCombobox();
            this.cbOperator = new Telvotia.Controls.TworCombobox();
            this.txtWartosc = new Telvotia.Controls.TworTextBox();
            this.dtData = new Telvotia.Controls.TworDateTimePicker();
            this.SuspendLayout();
            // 
            // chFiltrWlaczony
            // 
            this.chFiltrWlaczony.AutoSize = true;
            this.chFiltrWlaczony.Location = new System.Drawing.Point(12, 12);
            this.chFiltrWlaczony.Name = "chFiltrWlaczony";
            this.chFiltrWlaczony.Size = new System.Drawing.Size(75, 17);
            this.chFiltrWlaczony.TabIndex = 0;
            this.chFiltrWlaczony.Text = "Włączony";
            this.chFiltrWlaczony.UseVisualStyleBackColor = true;
            this.chFiltrWlaczony.CheckedChanged += new System.EventHandler(this.chFiltrWlaczony_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(514, 94);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(433, 94);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // tworLabel1
            // 
            this.tworLabel1.AutoSize = true;
            this.tworLabel1.Location = new System.Drawing.Point(9, 44);
            this.tworLabel1.Name = "tworLabel1";
            this.tworLabel1.Size = new System.Drawing.Size(31, 13);
            this.tworLabel1.TabIndex = 3;
            this.tworLabel1.Text = "Pole:";
            // 
            // cbPole
            // 
            this.cbPole.DisplayMember = "Caption";
            this.cbPole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPole.FormattingEnabled = true;
            this.cbPole.Location = new System.Drawing.Point(46, 41);
            this.cbPole.Name = "cbPole";
            this.cbPole.Size = new System.Drawing.Size(177, 21);
            this.cbPole.TabIndex = 4;
            this.cbPole.SelectedIndexChanged += new System.EventHandler(this.cbPole_SelectedIndexChanged);
            // 
            // cbOperator
            // 
            this.cbOperator.DisplayMember = "Caption";
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.FormattingEnabled = true;
            this.cbOperator.Location = new System.Drawing.Point(229, 41);
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(82, 21);
            this.cbOperator.TabIndex = 5;
            // 
            // txtWartosc
            // 
            this.txtWartosc.Location = new System.Drawing.Point(317, 42);
            this.txtWartosc.Name = "txtWartosc";
            this.txtWartosc.Size = new System.Drawing.Size(272, 20);
            this.txtWartosc.TabIndex = 6;
            // 
            // dtData
            // 
            this.dtData.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtData.Location = new System.Drawing.Point(317, 41);
            this.dtData.Name = "dtData";
            this.dtData.Size = new System.Drawing.Size(96, 20);
            this.dtData.TabIndex = 7;
            this.dtData.Visible = false;
            // 
            // FilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 129);
            this.Controls.Add(this.dtData);
            this.Controls.Add(this.txtWartosc);
            this.Controls.Add(this.cbOperator);
            this.Controls.Add(this.cbPole);
            this.Controls.Add(this.tworLabel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chFiltrWlaczony);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FilterForm";
            this.Text = "Filtr";
            this.Load += new System.EventHandler(this.FilterForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public FilterForm()
        {
            _strFormName = "GridFilterForm";
            InitializeComponent();
        }

        /// <summary>
        /// Builds the filter expression from the current selection. The column name is wrapped in
        /// brackets, and the operator and literal syntax depend on the column type.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                if (chFiltrWlaczony.Checked)
                {
                    m_strFilterPhrase = "[" + cbPole.GetCurrentVal().ToString() + "]";
                    // The chosen column's ValueType decides between the date branch and the
                    // text/number branch. If no column has that name, the lookup gives null, which
                    // throws and ends in the warning below.
                    DataGridViewColumn column = m_Owner.Columns[cbPole.GetCurrentVal().ToString()];
                    Type typ = column.ValueType;
                    if (typ == Type.GetType("System.DateTime"))
                    {
                        // Copies the picker value into the text box so that the owner's
                        // m_strFilterValue, set further down, keeps the date for the next Load.
                        txtWartosc.Text = dtData.GetCurrentVal().ToString();
                        // The unboxing cast throws unless the selected item value is a boxed int,
                        // which ends in the warning.
                        switch ((int)cbOperator.GetCurrentVal())
                        {
                            case FILTR_ROWNY:
                                // The date is written between '#' as yyyy/MM/dd using the
                                // invariant culture, so the '/' is not replaced by the local date
                                // separator.
                                m_strFilterPhrase += "= " + dtData.Value.ToString("#yyyy/MM/dd#", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case FILTR_WIEKSZY:
                                m_strFilterPhrase += "> " + dtData.Value.ToString("#yyyy/MM/dd#", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case FILTR_MNIEJSZY :
                                m_strFilterPhrase += "< " + dtData.Value.ToString("#yyyy/MM/dd#", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case FILTR_WIEKSZY_ROWNY :
                                m_strFilterPhrase += ">= " + dtData.Value.ToString("#yyyy/MM/dd#", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case FILTR_MNIEJSZY_ROWNY:
                                m_strFilterPhrase += "<= " + dtData.Value.ToString("#yyyy/MM/dd#", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                    else
                    {
                        switch ((int)cbOperator.GetCurrentVal())
                        {
                            case FILTR_WARTOSC:
                                // Single quotes are doubled so the text stays one literal: it's
                                // becomes ='it''s'.
                                m_strFilterPhrase += "='" + txtWartosc.Text.Replace("'", "''") + "'";
                                break;
                            case FILTR_ZACZYNASIE:
                                // The prefix match appends '%' only at the end: "ab" becomes "
                                // LIKE 'ab%'". The contains-match below puts '%' on both sides.
                                m_strFilterPhrase += " LIKE '"+txtWartosc.Text.Replace("'", "''")+"%'";
                                break;
                            case FILTR_ZAWIERA :
                                m_strFilterPhrase += " LIKE '%" + txtWartosc.Text.Replace("'", "''") + "%'";
                                break;
                            case FILTR_ROWNY :
                                // Numbers are inserted unquoted, with a decimal comma turned into
                                // a dot: "12,5" becomes "= 12.5". No other change is made to the
                                // text.
                                m_strFilterPhrase += "= " + txtWartosc.Text.Replace(",", ".");
                                break;
                            case FILTR_WIEKSZY :
                                m_strFilterPhrase += "> " + txtWartosc.Text.Replace(",", ".");
                                break;
                            case FILTR_MNIEJSZY :
                                m_strFilterPhrase += "< " + txtWartosc.Text.Replace(",", ".");
                                break;
                            case FILTR_WIEKSZY_ROWNY:
                                m_strFilterPhrase += ">= " + txtWartosc.Text.Replace(",", ".");
                                break;
                            case FILTR_MNIEJSZY_ROWNY:
                                m_strFilterPhrase += "<= " + txtWartosc.Text.Replace(",", ".");
                                break;
                           
                        }
                    }
                }
                else
                    m_strFilterPhrase = "";
              
                // The owner's fields are written only after the whole expression is built, so an
                // exception above leaves the owner unchanged.
                m_Owner.m_bFilterOn = chFiltrWlaczony.Checked;
                m_Owner.m_strFilterValue = txtWartosc.Text;
                m_Owner.m_strFilteredField = cbPole.GetCurrentVal().ToString();
                m_Owner.m_nFilterOperator = (int)cbOperator.GetCurrentVal();
                m_Owner.m_strFilterPhrase = m_strFilterPhrase;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception)
            { 
                // Any failure shows this warning and keeps the dialog open without setting
                // DialogResult.
                Utlis.ShowWarning("Należy prawidłowo wypełnić pola dotyczące filtra");
            }
        }

        /// <summary>
        /// Setting cbPole.SelectedIndex fires SelectedIndexChanged, which builds the operator list
        /// for the first column. Only after that are the owner's saved column, operator and value
        /// restored.
        /// </summary>
        private void FilterForm_Load(object sender, EventArgs e)
        {
            for (int i=0;i<m_ListaPol.Length;i++)
            {
                cbPole.AddItem(m_ListaPol[i], m_ListaPol[i]);   
            }
            cbPole.SelectedIndex = 0;
            cbOperator.SelectedIndex = 0;
            
            chFiltrWlaczony.Checked = m_Owner.m_bFilterOn;
            cbPole.SelectValue(m_Owner.m_strFilteredField);
            cbOperator.SelectValue(m_Owner.m_nFilterOperator);
            txtWartosc.Text = m_Owner.m_strFilterValue;
            DateTime dtFiltr;
            // The picker takes the saved value only when it parses as yyyyMMdd; otherwise the
            // picker keeps its own value.
            if (DateTime.TryParseExact(m_Owner.m_strFilterValue, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dtFiltr))
                dtData.Value = dtFiltr;
            // Called explicitly because CheckedChanged does not fire when the restored flag equals
            // the current one.
            EnableControls();
        }
        /// <summary>
        /// The four editors are enabled exactly when the filter checkbox is checked. The OK and
        /// Cancel buttons stay enabled.
        /// </summary>
        void EnableControls()
        { 
            cbOperator.Enabled= chFiltrWlaczony.Checked;
            cbPole.Enabled = chFiltrWlaczony.Checked;
            txtWartosc.Enabled = chFiltrWlaczony.Checked;
            dtData.Enabled = chFiltrWlaczony.Checked;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void chFiltrWlaczony_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
        /// <summary>
        /// Int32, Decimal and DateTime columns get the five comparisons, String columns get the
        /// three text matches, and any other type gets a single "brak" item with value 0. Any
        /// exception, such as an unknown column name, is swallowed and leaves the list as far as it
        /// was built.
        /// </summary>
        void FillOperatorCombo()
        {
            try
            {
                cbOperator.Items.Clear();
                DataGridViewColumn column = m_Owner.Columns[cbPole.GetCurrentVal().ToString()];
                Type typ = column.ValueType;
                if ((typ == Type.GetType("System.Int32")) || (typ == Type.GetType("System.Decimal")) || (typ == Type.GetType("System.DateTime")))
                {
                    cbOperator.AddItem("=", FILTR_ROWNY);
                    cbOperator.AddItem(">", FILTR_WIEKSZY);
                    cbOperator.AddItem("<", FILTR_MNIEJSZY);
                    cbOperator.AddItem(">=", FILTR_WIEKSZY_ROWNY);
                    cbOperator.AddItem("<=", FILTR_MNIEJSZY_ROWNY);
                }
                if (typ == Type.GetType("System.String"))
                {
                    cbOperator.AddItem("ma wartość", FILTR_WARTOSC);
                    cbOperator.AddItem("zaczyna się od", FILTR_ZACZYNASIE);
                    cbOperator.AddItem("zawiera", FILTR_ZAWIERA);
                }
                if (typ == Type.GetType("System.DateTime"))
                {
                    // The text box and the date picker share a location, so only one of them is
                    // visible at a time.
                    txtWartosc.Visible = false;
                    dtData.Visible = true;
                }
                else
                {
                    txtWartosc.Visible = true;
                    dtData.Visible = false;
                }
                if (cbOperator.Items.Count == 0)
                    cbOperator.AddItem("brak", 0);

                // The first item is selected as a default before the owner's saved operator code
                // is applied.
                cbOperator.SelectedIndex = 0;
                cbOperator.SelectValue(m_Owner.m_nFilterOperator);

            }
            catch (Exception)
            {
            }
        }

        private void cbPole_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillOperatorCombo();
        }
    }
}
