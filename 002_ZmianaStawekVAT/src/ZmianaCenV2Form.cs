/*
 * Builds one batch of SQL UPDATE statements that changes the sale prices of the goods in
 * m_strListaIdow for the discount m_nIdPrzeceny in twsf_PrzecenaTowar. Load fills the price-slot
 * lists from the price names in tw_Parametr. The OK handler checks the entered value, then walks
 * price slots 1 to 10 and appends statements through DodajPolecenie to the shared m_strSQL.
 * ZmienCene adds the statements that recompute the paired net or gross price and the profit
 * figures. The batch runs as a single command; if it fails, it is logged and the dialog stays
 * open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telvotia.DBUtils;

namespace ZmianaStawekVAT
{
    public class ZmianaCenV2Form : Telvotia.Forms.TworForm
    {
        /// <summary>
        /// Limits every generated UPDATE to the rows of one discount; it must be set before OK is
        /// pressed.
        /// </summary>
        public int m_nIdPrzeceny;
        /// <summary>
        /// Inserted verbatim after IN, so it must already carry parentheses, for example "(3,7)"; a
        /// null value concatenates as empty text.
        /// </summary>
        public String m_strListaIdow;

        public ZmianaCenV2Form()
        {
            InitializeComponent();
        }

        private void ZmianaCenV2Form_Load(object sender, EventArgs e)
        {
            // One UNION ALL query returns a (Nr, Cena) row for each of the ten price names that is
            // not empty, so unnamed slots never appear; if only names 1 and 3 are set, the rows
            // are Nr 1 and Nr 3.
            String strSql = "";
            for (int i = 1; i <= 10; i++)
            {
                strSql += (i > 1 ? " UNION ALL " : "") + "select " + i.ToString() + " As Nr,twp_NazwaCeny" + i.ToString() + " As Cena FROM tw_Parametr WHERE twp_NazwaCeny" + i.ToString() + " <> ''";
            }
            DataTable dt = Sql.TableFromQuery(strSql, _sqlConn);

            // Value 0 makes the "licząc od" branch read tcf_CenaNetto0, the base price.
            tworDBComboBox3.AddItem("kartotekowa", 0);
            foreach (DataRow dr in dt.Rows)
            {
                chCenyDoPrzeliczenia.AddItem(dr["Cena"].ToString(), Convert.ToInt32(dr["Nr"]));
                tworDBComboBox3.AddItem(dr["Cena"].ToString(), Convert.ToInt32(dr["Nr"]));
            }
            tworDBComboBox3.SelectedIndex = 0;

            // The handler compares these values with 1, so 1 selects markup and 0 selects margin.
            cbNarzut.AddItem("wg narzutów", 1);
            cbNarzut.AddItem("wg marż", 0);
            cbNarzut.SelectedIndex = 0;

            cbNettoBrutto_Stala.AddItem("netto", 1);
            cbNettoBrutto_Stala.AddItem("brutto", 0);
            cbNettoBrutto_Stala.SelectedIndex = 0;

            cbNettoBrutto_Procent.AddItem("netto", 1);
            cbNettoBrutto_Procent.AddItem("brutto", 0);
            cbNettoBrutto_Procent.SelectedIndex = 0;

            cbRodzajPrzycinaniaKoncowki.AddItem("w górę", 1);
            cbRodzajPrzycinaniaKoncowki.AddItem("w dół", 0);
            cbRodzajPrzycinaniaKoncowki.SelectedIndex = 0;

            chCenaKartotekowa.Checked = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Commas are wrapped around the list so that the later lookup for ",1," cannot match
            // inside ",10,"; an empty selection gives ",,".
            String strCeny = "," + chCenyDoPrzeliczenia.GetCurrentVal().ToString() + ",";
            // Selecting no price is allowed only when the base price is set without recomputing
            // the other prices.
            if ((strCeny == ",,") && !(chCenaKartotekowa.Checked && !chPrzeliczajPozostaleCeny.Checked))
            {
                Telvotia.Utlis.ShowWarning("Należy zaznaczyć CENY do przeliczenia");
                return;
            }

            // Picks the text box that belongs to the checked mode; ending alignment is the
            // fallback when none of the other five modes is checked.
            Telvotia.Controls.TworTextBox txtWartosc = chCenaKartotekowa.Checked ? txtNowaKartotekowa : chUstawStalaWartosc.Checked ? txtNowaStalaWartosc : cbZmienOProcent.Checked ? txtZmianaWartoscProcent : chZmianaMarzy.Checked ? txtWartoscMarzy : cbZmienWgWybranej.Checked ? tworTextBox4 : txtKoncowkaCeny;
            decimal cyWartosc;
            // A comma is turned into a dot before the invariant parse, so either separator is
            // accepted. A margin of 100 or more is refused because the margin formula divides by
            // (1 - m/100), which is zero at 100.
            if (!decimal.TryParse(txtWartosc.Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out cyWartosc) || (chZmianaMarzy.Checked && (cyWartosc >= 100)))
            {
                Telvotia.Utlis.ShowWarning(chZmianaMarzy.Checked ? "Należy podać prawidłową wartość marży (mniejszą niż 100)" : "Należy podać prawidłową wartość liczbową");
                return;
            }
            // The invariant format keeps a dot decimal so the value can be placed straight into
            // the SQL text.
            String strWartosc = cyWartosc.ToString(CultureInfo.InvariantCulture);

            // Finds the smallest power of ten above the value, used as the rounding step: 0.99
            // gives 1, 9 gives 10, 49 gives 100. A zero or negative value leaves it at 1.
            decimal cyOkres = 1;
            while (cyOkres <= cyWartosc)
            {
                cyOkres *= 10;
            }

            // Resets the batch so that pressing OK again after a failure does not repeat earlier
            // statements.
            m_strSQL = "";
            if (chCenaKartotekowa.Checked)
            {
                // Added first because the statements run in order, so the later formulas read the
                // new base price.
                DodajPolecenie("tcf_CenaNetto0 = " + strWartosc);
            }

            for (int i = 1; i <= 10; i++)
            {
                String strNetto = "tcf_CenaNetto" + i.ToString();
                String strBrutto = "tcf_CenaBrutto" + i.ToString();
                bool bZaznaczona = strCeny.IndexOf("," + i.ToString() + ",") >= 0;
                bool bZmienionoNetto = true;
                String strSet = null;

                // In base-price mode every slot reaches ZmienCene. Slots that are not recomputed
                // keep their gross price and get their net price and profit figures derived again
                // against the new base.
                if (chCenaKartotekowa.Checked)
                {
                    bZmienionoNetto = bZaznaczona && chPrzeliczajPozostaleCeny.Checked;
                    if (bZmienionoNetto)
                    {
                        // For a base of 10, a markup of 25 gives 12.50, and a margin of 20 also
                        // gives 10 / 0.8 = 12.50.
                        if ((int)cbNarzut.GetCurrentVal() == 1)
                            strSet = strNetto + " = ROUND(tcf_CenaNetto0 * (100 + tcf_Narzut" + i.ToString() + ") / 100.00,2)";
                        else
                            strSet = strNetto + " = ROUND(tcf_CenaNetto0 / (1 - tcf_Marza" + i.ToString() + " / 100.00),2)";
                    }
                }
                else if (!bZaznaczona)
                {
                    // Apart from base-price mode, only the checked slots are touched.
                    continue;
                }
                else if (chUstawStalaWartosc.Checked)
                {
                    // Only the chosen side is set; ZmienCene derives the other side from the VAT
                    // rate.
                    bZmienionoNetto = (int)cbNettoBrutto_Stala.GetCurrentVal() == 1;
                    strSet = (bZmienionoNetto ? strNetto : strBrutto) + " = " + strWartosc;
                }
                else if (cbZmienOProcent.Checked)
                {
                    bZmienionoNetto = (int)cbNettoBrutto_Procent.GetCurrentVal() == 1;
                    String strKolumna = bZmienionoNetto ? strNetto : strBrutto;
                    // A value of 10 turns 20.00 into 22.00; a negative value lowers the price.
                    strSet = strKolumna + " = ROUND(" + strKolumna + " * (100 + " + strWartosc + ") / 100.00,2)";
                }
                else if (chZmianaMarzy.Checked)
                {
                    strSet = strNetto + " = ROUND(tcf_CenaNetto0 / (1 - " + strWartosc + " / 100.00),2)";
                }
                else if (cbZmienWgWybranej.Checked)
                {
                    strSet = strNetto + " = ROUND(tcf_CenaNetto" + tworDBComboBox3.GetCurrentVal().ToString() + " * (100 + " + strWartosc + ") / 100.00,2)";
                }
                else
                {
                    bZmienionoNetto = false;
                    // Ending alignment with 0.99, a step of 1 and a gross price of 12.30: rounding
                    // up gives CEILING(11.31) + 0.99 = 12.99, and rounding down gives 11.99.
                    strSet = strBrutto + " = " + ((int)cbRodzajPrzycinaniaKoncowki.GetCurrentVal() == 1 ? "CEILING" : "FLOOR") + "((" + strBrutto + " - " + strWartosc + ") / " + cyOkres.ToString() + ") * " + cyOkres.ToString() + " + " + strWartosc;
                }

                if (strSet != null)
                {
                    DodajPolecenie(strSet);
                }
                // Runs after the price statement so that the derived columns use the new price.
                ZmienCene(i, bZmienionoNetto);
                if (chZmianaMarzy.Checked)
                {
                    // Comes after ZmienCene so the stored margin is the entered value and not the
                    // recomputed, rounded one.
                    DodajPolecenie("tcf_Marza" + i.ToString() + " = " + strWartosc);
                }
            }

            if (!Sql.ExecuteCommand(m_strSQL, _sqlConn))
            {
                Telvotia.TworLog.getInstance().SimpleWriteToLogAppend("Błąd SQL: " + m_strSQL, "ZmianaCen.txt", Telvotia.TworLog.LOG_ERROR, true);
                Telvotia.Utlis.ShowWarning("Przy aktualizacji wystąpił błąd, szczegóły w pliku ZmianaCen.txt");
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        // polecenia zmiany cen zbierane w jedno wywołanie, wykonywane po kolei
        private String m_strSQL;

        /// <summary>
        /// Each call appends one UPDATE, ended by ";\n" and scoped to the discount and the goods
        /// list.
        /// </summary>
        private void DodajPolecenie(String strSet)
        {
            m_strSQL += "UPDATE twsf_PrzecenaTowar SET " + strSet + " WHERE tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString() + " AND tcf_IdTowar IN " + m_strListaIdow + ";\n";
        }

        // jak MainForm.ZmienCene, dla wszystkich towarów z listy
        private void ZmienCene(int nNrCeny, bool bZmienionoNetto)
        {
            // The VAT rate is looked up per row through tcf_VatIdSprzedazy: a net price of 100 at
            // a rate of 23 gives a gross price of 123, and a gross price of 123 turned back gives
            // 100.
            String strNr = nNrCeny.ToString();
            if (bZmienionoNetto)
            {
                DodajPolecenie("tcf_CenaBrutto" + strNr + " = ROUND(tcf_CenaNetto" + strNr + " + (SELECT (tcf_CenaNetto" + strNr + " * vat_Stawka)/100.00 FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy),2)");
            }
            else
            {
                DodajPolecenie("tcf_CenaNetto" + strNr + " = ROUND(100 * tcf_CenaBrutto" + strNr + " / (100 + (SELECT vat_Stawka FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy)),2)");
            }
            // Profit is net minus base; margin is relative to the net price and markup to the base
            // price. NULLIF/ISNULL replace a zero divisor with 1 instead of raising a divide
            // error. A net price of 12.50 on a base of 10 gives a profit of 2.50, a margin of 20
            // and a markup of 25.
            DodajPolecenie("tcf_Zysk" + strNr + " = ROUND(tcf_CenaNetto" + strNr + " - tcf_CenaNetto0,2), " +
                "tcf_Marza" + strNr + " = ROUND((100 * (tcf_CenaNetto" + strNr + " - tcf_CenaNetto0)) / ISNULL(NULLIF(tcf_CenaNetto" + strNr + ",0),1),2), " +
                "tcf_Narzut" + strNr + " = ROUND((100 * (tcf_CenaNetto" + strNr + " - tcf_CenaNetto0)) / ISNULL(NULLIF(tcf_CenaNetto0,0),1),2)");
        }

		private System.ComponentModel.IContainer components;
		private Telvotia.Controls.TworCheckListBox chCenyDoPrzeliczenia;
		private Telvotia.Controls.TworLabel tworLabel1;
		private Telvotia.Controls.TworCombobox cbNarzut;
		/// <summary>
		/// The six mode radio buttons are added directly to the form, so only one can be checked at
		/// a time; the OK handler tests them in a fixed order.
		/// </summary>
		private System.Windows.Forms.RadioButton chCenaKartotekowa;
		private Telvotia.Controls.TworCheckBox chPrzeliczajPozostaleCeny;
		private Telvotia.Controls.TworTextBox txtNowaKartotekowa;
		private System.Windows.Forms.RadioButton chUstawStalaWartosc;
		private Telvotia.Controls.TworDBComboBox cbNettoBrutto_Stala;
		private Telvotia.Controls.TworLabel tworLabel2;
		private Telvotia.Controls.TworTextBox txtNowaStalaWartosc;
		private System.Windows.Forms.RadioButton cbZmienOProcent;
		private Telvotia.Controls.TworDBComboBox cbNettoBrutto_Procent;
		private Telvotia.Controls.TworLabel tworLabel3;
		private Telvotia.Controls.TworTextBox txtZmianaWartoscProcent;
		private System.Windows.Forms.RadioButton chZmianaMarzy;
		private Telvotia.Controls.TworTextBox txtWartoscMarzy;
		private System.Windows.Forms.RadioButton cbZmienWgWybranej;
		private Telvotia.Controls.TworDBComboBox tworDBComboBox3;
		private Telvotia.Controls.TworLabel tworLabel4;
		private Telvotia.Controls.TworTextBox tworTextBox4;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private Telvotia.Controls.TworCombobox cbRodzajPrzycinaniaKoncowki;
		private Telvotia.Controls.TworTextBox txtKoncowkaCeny;
		private System.Windows.Forms.RadioButton chCenaZKoncowka;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components can be null when no designer component needed a container.
			if ( disposing && ( components != null ) ) {
				components.Dispose();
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
			this.chCenyDoPrzeliczenia = new Telvotia.Controls.TworCheckListBox();
			this.tworLabel1 = new Telvotia.Controls.TworLabel();
			this.cbNarzut = new Telvotia.Controls.TworCombobox();
			this.chCenaKartotekowa = new System.Windows.Forms.RadioButton();
			this.chPrzeliczajPozostaleCeny = new Telvotia.Controls.TworCheckBox();
			this.txtNowaKartotekowa = new Telvotia.Controls.TworTextBox();
			this.chUstawStalaWartosc = new System.Windows.Forms.RadioButton();
			this.cbNettoBrutto_Stala = new Telvotia.Controls.TworDBComboBox();
			this.tworLabel2 = new Telvotia.Controls.TworLabel();
			this.txtNowaStalaWartosc = new Telvotia.Controls.TworTextBox();
			this.cbZmienOProcent = new System.Windows.Forms.RadioButton();
			this.cbNettoBrutto_Procent = new Telvotia.Controls.TworDBComboBox();
			this.tworLabel3 = new Telvotia.Controls.TworLabel();
			this.txtZmianaWartoscProcent = new Telvotia.Controls.TworTextBox();
			this.chZmianaMarzy = new System.Windows.Forms.RadioButton();
			this.txtWartoscMarzy = new Telvotia.Controls.TworTextBox();
			this.cbZmienWgWybranej = new System.Windows.Forms.RadioButton();
			this.tworDBComboBox3 = new Telvotia.Controls.TworDBComboBox();
			this.tworLabel4 = new Telvotia.Controls.TworLabel();
			this.tworTextBox4 = new Telvotia.Controls.TworTextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.cbRodzajPrzycinaniaKoncowki = new Telvotia.Controls.TworCombobox();
			this.txtKoncowkaCeny = new Telvotia.Controls.TworTextBox();
			this.chCenaZKoncowka = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// chCenyDoPrzeliczenia
			// 
			this.chCenyDoPrzeliczenia.DisplayMember = "Caption";
			this.chCenyDoPrzeliczenia.FormattingEnabled = true;
			this.chCenyDoPrzeliczenia.Location = new System.Drawing.Point(12, 27);
			this.chCenyDoPrzeliczenia.Name = "chCenyDoPrzeliczenia";
			this.chCenyDoPrzeliczenia.Size = new System.Drawing.Size(308, 79);
			this.chCenyDoPrzeliczenia.TabIndex = 0;
			// 
			// tworLabel1
			// 
			this.tworLabel1.AutoSize = true;
			this.tworLabel1.Location = new System.Drawing.Point(9, 9);
			this.tworLabel1.Name = "tworLabel1";
			this.tworLabel1.Size = new System.Drawing.Size(112, 13);
			this.tworLabel1.TabIndex = 1;
			this.tworLabel1.Text = "CENY do przeliczenia:";
			// 
			// cbNarzut
			// 
			this.cbNarzut.DisplayMember = "Caption";
			this.cbNarzut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNarzut.FormattingEnabled = true;
			this.cbNarzut.Location = new System.Drawing.Point(496, 110);
			this.cbNarzut.Name = "cbNarzut";
			this.cbNarzut.Size = new System.Drawing.Size(179, 21);
			this.cbNarzut.TabIndex = 7;
			// 
			// chCenaKartotekowa
			// 
			this.chCenaKartotekowa.AutoSize = true;
			this.chCenaKartotekowa.Location = new System.Drawing.Point(12, 110);
			this.chCenaKartotekowa.Name = "chCenaKartotekowa";
			this.chCenaKartotekowa.Size = new System.Drawing.Size(115, 17);
			this.chCenaKartotekowa.TabIndex = 4;
			this.chCenaKartotekowa.TabStop = true;
			this.chCenaKartotekowa.Text = "Cena kartotekowa:";
			this.chCenaKartotekowa.UseVisualStyleBackColor = true;
			// 
			// chPrzeliczajPozostaleCeny
			// 
			this.chPrzeliczajPozostaleCeny.AutoSize = true;
			this.chPrzeliczajPozostaleCeny.Location = new System.Drawing.Point(232, 112);
			this.chPrzeliczajPozostaleCeny.Name = "chPrzeliczajPozostaleCeny";
			this.chPrzeliczajPozostaleCeny.Size = new System.Drawing.Size(264, 17);
			this.chPrzeliczajPozostaleCeny.TabIndex = 6;
			this.chPrzeliczajPozostaleCeny.Text = "Przeliczaj pozostałe CENY na podstawie narzutów";
			this.chPrzeliczajPozostaleCeny.UseVisualStyleBackColor = true;
			// 
			// txtNowaKartotekowa
			// 
			this.txtNowaKartotekowa.Location = new System.Drawing.Point(134, 110);
			this.txtNowaKartotekowa.Name = "txtNowaKartotekowa";
			this.txtNowaKartotekowa.Size = new System.Drawing.Size(92, 20);
			this.txtNowaKartotekowa.TabIndex = 5;
			// 
			// chUstawStalaWartosc
			// 
			this.chUstawStalaWartosc.AutoSize = true;
			this.chUstawStalaWartosc.Location = new System.Drawing.Point(12, 133);
			this.chUstawStalaWartosc.Name = "chUstawStalaWartosc";
			this.chUstawStalaWartosc.Size = new System.Drawing.Size(137, 17);
			this.chUstawStalaWartosc.TabIndex = 8;
			this.chUstawStalaWartosc.TabStop = true;
			this.chUstawStalaWartosc.Text = "Ustaw CENY sprzedaży";
			this.chUstawStalaWartosc.UseVisualStyleBackColor = true;
			// 
			// cbNettoBrutto_Stala
			// 
			this.cbNettoBrutto_Stala.DisplayMember = "Caption";
			this.cbNettoBrutto_Stala.FormattingEnabled = true;
			this.cbNettoBrutto_Stala.Location = new System.Drawing.Point(155, 132);
			this.cbNettoBrutto_Stala.Name = "cbNettoBrutto_Stala";
			this.cbNettoBrutto_Stala.Size = new System.Drawing.Size(121, 21);
			this.cbNettoBrutto_Stala.TabIndex = 9;
			// 
			// tworLabel2
			// 
			this.tworLabel2.AutoSize = true;
			this.tworLabel2.Location = new System.Drawing.Point(282, 135);
			this.tworLabel2.Name = "tworLabel2";
			this.tworLabel2.Size = new System.Drawing.Size(62, 13);
			this.tworLabel2.TabIndex = 10;
			this.tworLabel2.Text = "na wartość:";
			// 
			// txtNowaStalaWartosc
			// 
			this.txtNowaStalaWartosc.Location = new System.Drawing.Point(350, 133);
			this.txtNowaStalaWartosc.Name = "txtNowaStalaWartosc";
			this.txtNowaStalaWartosc.Size = new System.Drawing.Size(100, 20);
			this.txtNowaStalaWartosc.TabIndex = 11;
			// 
			// cbZmienOProcent
			// 
			this.cbZmienOProcent.AutoSize = true;
			this.cbZmienOProcent.Location = new System.Drawing.Point(13, 159);
			this.cbZmienOProcent.Name = "cbZmienOProcent";
			this.cbZmienOProcent.Size = new System.Drawing.Size(136, 17);
			this.cbZmienOProcent.TabIndex = 12;
			this.cbZmienOProcent.TabStop = true;
			this.cbZmienOProcent.Text = "Zmień CENY sprzedaży";
			this.cbZmienOProcent.UseVisualStyleBackColor = true;
			// 
			// cbNettoBrutto_Procent
			// 
			this.cbNettoBrutto_Procent.DisplayMember = "Caption";
			this.cbNettoBrutto_Procent.FormattingEnabled = true;
			this.cbNettoBrutto_Procent.Location = new System.Drawing.Point(155, 158);
			this.cbNettoBrutto_Procent.Name = "cbNettoBrutto_Procent";
			this.cbNettoBrutto_Procent.Size = new System.Drawing.Size(121, 21);
			this.cbNettoBrutto_Procent.TabIndex = 13;
			// 
			// tworLabel3
			// 
			this.tworLabel3.AutoSize = true;
			this.tworLabel3.Location = new System.Drawing.Point(282, 161);
			this.tworLabel3.Name = "tworLabel3";
			this.tworLabel3.Size = new System.Drawing.Size(55, 13);
			this.tworLabel3.TabIndex = 14;
			this.tworLabel3.Text = "o procent:";
			// 
			// txtZmianaWartoscProcent
			// 
			this.txtZmianaWartoscProcent.Location = new System.Drawing.Point(351, 158);
			this.txtZmianaWartoscProcent.Name = "txtZmianaWartoscProcent";
			this.txtZmianaWartoscProcent.Size = new System.Drawing.Size(100, 20);
			this.txtZmianaWartoscProcent.TabIndex = 15;
			// 
			// chZmianaMarzy
			// 
			this.chZmianaMarzy.AutoSize = true;
			this.chZmianaMarzy.Location = new System.Drawing.Point(12, 182);
			this.chZmianaMarzy.Name = "chZmianaMarzy";
			this.chZmianaMarzy.Size = new System.Drawing.Size(265, 17);
			this.chZmianaMarzy.TabIndex = 16;
			this.chZmianaMarzy.TabStop = true;
			this.chZmianaMarzy.Text = "Zmień marżę i przelicz CENY, nowa wartość marży:";
			this.chZmianaMarzy.UseVisualStyleBackColor = true;
			// 
			// txtWartoscMarzy
			// 
			this.txtWartoscMarzy.Location = new System.Drawing.Point(283, 181);
			this.txtWartoscMarzy.Name = "txtWartoscMarzy";
			this.txtWartoscMarzy.Size = new System.Drawing.Size(100, 20);
			this.txtWartoscMarzy.TabIndex = 17;
			// 
			// cbZmienWgWybranej
			// 
			this.cbZmienWgWybranej.AutoSize = true;
			this.cbZmienWgWybranej.Location = new System.Drawing.Point(12, 205);
			this.cbZmienWgWybranej.Name = "cbZmienWgWybranej";
			this.cbZmienWgWybranej.Size = new System.Drawing.Size(134, 17);
			this.cbZmienWgWybranej.TabIndex = 18;
			this.cbZmienWgWybranej.TabStop = true;
			this.cbZmienWgWybranej.Text = "Zmień CENY licząc od:";
			this.cbZmienWgWybranej.UseVisualStyleBackColor = true;
			// 
			// tworDBComboBox3
			// 
			this.tworDBComboBox3.DisplayMember = "Caption";
			this.tworDBComboBox3.FormattingEnabled = true;
			this.tworDBComboBox3.Location = new System.Drawing.Point(152, 204);
			this.tworDBComboBox3.Name = "tworDBComboBox3";
			this.tworDBComboBox3.Size = new System.Drawing.Size(121, 21);
			this.tworDBComboBox3.TabIndex = 19;
			// 
			// tworLabel4
			// 
			this.tworLabel4.AutoSize = true;
			this.tworLabel4.Location = new System.Drawing.Point(282, 209);
			this.tworLabel4.Name = "tworLabel4";
			this.tworLabel4.Size = new System.Drawing.Size(55, 13);
			this.tworLabel4.TabIndex = 20;
			this.tworLabel4.Text = "o procent:";
			// 
			// tworTextBox4
			// 
			this.tworTextBox4.Location = new System.Drawing.Point(350, 204);
			this.tworTextBox4.Name = "tworTextBox4";
			this.tworTextBox4.Size = new System.Drawing.Size(100, 20);
			this.tworTextBox4.TabIndex = 21;
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.Location = new System.Drawing.Point(533, 264);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 22;
			this.button2.Text = "OK";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(614, 264);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 23;
			this.button1.Text = "Anuluj";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// cbRodzajPrzycinaniaKoncowki
			// 
			this.cbRodzajPrzycinaniaKoncowki.DisplayMember = "Caption";
			this.cbRodzajPrzycinaniaKoncowki.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRodzajPrzycinaniaKoncowki.FormattingEnabled = true;
			this.cbRodzajPrzycinaniaKoncowki.Location = new System.Drawing.Point(285, 227);
			this.cbRodzajPrzycinaniaKoncowki.Name = "cbRodzajPrzycinaniaKoncowki";
			this.cbRodzajPrzycinaniaKoncowki.Size = new System.Drawing.Size(197, 21);
			this.cbRodzajPrzycinaniaKoncowki.TabIndex = 27;
			// 
			// txtKoncowkaCeny
			// 
			this.txtKoncowkaCeny.Location = new System.Drawing.Point(186, 228);
			this.txtKoncowkaCeny.Name = "txtKoncowkaCeny";
			this.txtKoncowkaCeny.Size = new System.Drawing.Size(92, 20);
			this.txtKoncowkaCeny.TabIndex = 26;
			// 
			// chCenaZKoncowka
			// 
			this.chCenaZKoncowka.AutoSize = true;
			this.chCenaZKoncowka.Location = new System.Drawing.Point(12, 228);
			this.chCenaZKoncowka.Name = "chCenaZKoncowka";
			this.chCenaZKoncowka.Size = new System.Drawing.Size(168, 17);
			this.chCenaZKoncowka.TabIndex = 24;
			this.chCenaZKoncowka.TabStop = true;
			this.chCenaZKoncowka.Text = "Wyrównaj CENY do końcówki";
			this.chCenaZKoncowka.UseVisualStyleBackColor = true;
			// 
			// ZmianaCenV2Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(701, 299);
			this.Controls.Add(this.cbRodzajPrzycinaniaKoncowki);
			this.Controls.Add(this.txtKoncowkaCeny);
			this.Controls.Add(this.chCenaZKoncowka);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tworTextBox4);
			this.Controls.Add(this.tworLabel4);
			this.Controls.Add(this.tworDBComboBox3);
			this.Controls.Add(this.cbZmienWgWybranej);
			this.Controls.Add(this.txtWartoscMarzy);
			this.Controls.Add(this.chZmianaMarzy);
			this.Controls.Add(this.txtZmianaWartoscProcent);
			this.Controls.Add(this.tworLabel3);
			this.Controls.Add(this.cbNettoBrutto_Procent);
			this.Controls.Add(this.cbZmienOProcent);
			this.Controls.Add(this.txtNowaStalaWartosc);
			this.Controls.Add(this.tworLabel2);
			this.Controls.Add(this.cbNettoBrutto_Stala);
			this.Controls.Add(this.chUstawStalaWartosc);
			this.Controls.Add(this.cbNarzut);
			this.Controls.Add(this.chCenaKartotekowa);
			this.Controls.Add(this.chPrzeliczajPozostaleCeny);
			this.Controls.Add(this.txtNowaKartotekowa);
			this.Controls.Add(this.tworLabel1);
			this.Controls.Add(this.chCenyDoPrzeliczenia);
			this.Name = "ZmianaCenV2Form";
			this.Text = "Zbiorcza zmiana cen";
			this.Load += new System.EventHandler(this.ZmianaCenV2Form_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
