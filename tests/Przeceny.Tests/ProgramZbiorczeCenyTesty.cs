/*
 * Checks the bulk price-change window opened from the list menu, with only item 1 of a two-item
 * reduction selected. Ceny builds a handler that fills one option of the window and presses OK; if
 * the window stays open it presses Cancel. ZmienCeny_OpcjeOkna compares the after-reduction prices
 * of item 1 with precomputed values, and checks that item 3 is untouched. ZmienCeny_Odmowy checks
 * that invalid input keeps the window open and leaves prices as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telvotia.Controls;
using Xunit;

namespace Przeceny.Tests
{
    // "zmień ceny" z menu listy przeceny (ZmianaCenV2Form) na towarze 1: kartotekowa 48,50, VAT 23%,
    // Detaliczna 69,90 / 85,98 (marża 30,62, narzut 44,12), Hurtowa netto 59,00 / brutto 72,57
    public class ProgramZbiorczeCenyTesty
    {
        // odpowiedź okna cen: opcja (przycisk radiowy), wartość, ceny do przeliczenia, lista wyboru opcji; OK,
        // a gdy okno odmówi i zostanie otwarte - Anuluj
        private static Action<Form> Ceny(string strOpcja, string strPole, string strWartosc, string strCeny,
            string strCombo = null, int nCombo = 0, bool bPrzeliczaj = false, List<DialogResult> lWyniki = null)
        {
            // OK leaves DialogResult at None when the window refuses the input; the result is
            // recorded first, and then Cancel closes the window.
            return f =>
            {
                ProgramPomocnik.Pole<RadioButton>(f, strOpcja).Checked = true;
                ProgramPomocnik.Pole<TextBox>(f, strPole).Text = strWartosc;
                if (strCombo != null) ProgramPomocnik.Pole<TworCombobox>(f, strCombo).SelectValue(nCombo);
                ProgramPomocnik.Pole<CheckBox>(f, "chPrzeliczajPozostaleCeny").Checked = bPrzeliczaj;
                // The price list is given as a value string; an empty string means no price is
                // checked.
                ProgramPomocnik.Pole<TworCheckListBox>(f, "chCenyDoPrzeliczenia").SetCurrentVal(strCeny);
                Okna.Klik("OK")(f);
                if (lWyniki != null) lWyniki.Add(f.DialogResult);
                if (f.DialogResult == DialogResult.None) Okna.Klik("Anuluj")(f);
            };
        }

        /// <summary>
        /// Each test gets its own reduction with items 1 and 3, and only item 1 is marked for the
        /// change.
        /// </summary>
        private static ProgramPomocnik Program()
        {
            ProgramPomocnik p = new ProgramPomocnik();
            p.NowaPrzecena("Ceny", 1, 3);
            ProgramZbiorczeTesty.Zaznacz(p, 1);
            return p;
        }

        /// <summary>
        /// Traced on retail 69.90 / 85.98 and card 48.50. A fixed 50 with combo 1 sets net: 50 ×
        /// 1.23 = 61.50, margin (50 − 48.50) / 50 = 3.00. −10% with combo 1 gives 69.90 × 0.9 =
        /// 62.91. +10% with combo 0 is applied to gross: 85.98 × 1.1 = 94.58, net 94.58 / 1.23 =
        /// 76.89. Margin 40.123 gives 48.50 / 0.59877 = 81.00. 10% of wholesale 59.00 gives 64.90.
        /// </summary>
        [Theory]
        [InlineData("chUstawStalaWartosc", "txtNowaStalaWartosc", "50", "1", "cbNettoBrutto_Stala", 1, false, 50, 61.50, 3.00, 59.00)]
        [InlineData("cbZmienOProcent", "txtZmianaWartoscProcent", "-10", "1", "cbNettoBrutto_Procent", 1, false, 62.91, 77.38, 22.91, 59.00)]
        [InlineData("cbZmienOProcent", "txtZmianaWartoscProcent", "10", "1", "cbNettoBrutto_Procent", 0, false, 76.89, 94.58, 36.92, 59.00)]
        [InlineData("chZmianaMarzy", "txtWartoscMarzy", "40,123", "1", null, 0, false, 81.00, 99.63, 40.123, 59.00)]
        // procent od wybranej ceny (Hurtowa netto 59,00)
        [InlineData("cbZmienWgWybranej", "tworTextBox4", "10", "1", "tworDBComboBox3", 2, false, 64.90, 79.83, 25.27, 59.00)]
        // końcówka ,99 w górę i w dół
        [InlineData("chCenaZKoncowka", "txtKoncowkaCeny", "0,99", "1", "cbRodzajPrzycinaniaKoncowki", 1, false, 69.91, 85.99, 30.63, 59.00)]
        [InlineData("chCenaZKoncowka", "txtKoncowkaCeny", ",99", "1", "cbRodzajPrzycinaniaKoncowki", 0, false, 69.10, 84.99, 29.81, 59.00)]
        // nowa cena kartotekowa 50: ceny bez zmian (bez zaznaczonych cen), przeliczone wg narzutów lub wg marż
        [InlineData("chCenaKartotekowa", "txtNowaKartotekowa", "50", "", "cbNarzut", 1, false, 69.90, 85.98, 28.47, 59.00)]
        [InlineData("chCenaKartotekowa", "txtNowaKartotekowa", "50", "1", "cbNarzut", 1, true, 72.06, 88.63, 30.61, 59.00)]
        [InlineData("chCenaKartotekowa", "txtNowaKartotekowa", "50", "1", "cbNarzut", 0, true, 72.07, 88.65, 30.62, 59.00)]
        public void ZmienCeny_OpcjeOkna(string strOpcja, string strPole, string strWartosc, string strCeny, string strCombo, int nCombo,
            bool bPrzeliczaj, double fNetto, double fBrutto, double fMarza, double fNettoHurt)
        {
            using (ProgramPomocnik p = Program())
            {
                p.Klik("zmieńCenyToolStripMenuItem", Ceny(strOpcja, strPole, strWartosc, strCeny, strCombo, nCombo, bPrzeliczaj));
                DataGridViewRow w = p.Wiersz(1);
                // Only the card-price option changes the card price.
                Assert.Equal(strOpcja == "chCenaKartotekowa" ? 50m : 48.50m, w.Cells["Cena kartotekowa - po przecenie"].Value);
                Assert.Equal((decimal)fNetto, w.Cells["Cena Detaliczna netto - po przecenie"].Value);
                Assert.Equal((decimal)fBrutto, w.Cells["Cena Detaliczna brutto - po przecenie"].Value);
                Assert.Equal((decimal)fMarza, w.Cells["Marża cena Detaliczna - po przecenie"].Value);
                Assert.Equal((decimal)fNettoHurt, w.Cells["Cena Hurtowa netto - po przecenie"].Value);
                // Wholesale gross 72.57 is never changed, since only retail is checked.
                Assert.Equal(72.57m, w.Cells["Cena Hurtowa brutto - po przecenie"].Value);
                // niezaznaczony towar bez zmian
                Assert.Equal(4.60m, p.Wiersz(3).Cells["Cena Detaliczna netto - po przecenie"].Value);
            }
        }

        [Fact]
        public void ZmienCeny_Odmowy_OknoZostajeCenyBezZmian()
        {
            using (ProgramPomocnik p = Program())
            {
                List<DialogResult> lWyniki = new List<DialogResult>();
                List<string> lTeksty = new List<string>();
                // The three refusals: no price checked, a non-numeric value, and margin 100. Each
                // click's last recorded text is the warning box, closed by the extra OK handler.
                foreach (Action<Form> odp in new[] {
                    Ceny("chUstawStalaWartosc", "txtNowaStalaWartosc", "50", "", lWyniki: lWyniki),
                    Ceny("cbZmienOProcent", "txtZmianaWartoscProcent", "dziesięć", "1", lWyniki: lWyniki),
                    Ceny("chZmianaMarzy", "txtWartoscMarzy", "100", "1", lWyniki: lWyniki) })
                    lTeksty.Add(p.Klik("zmieńCenyToolStripMenuItem", odp, Okna.Klik("OK")).Last());
                Assert.Equal(new[] { "Uwaga: Należy zaznaczyć CENY do przeliczenia", "Uwaga: Należy podać prawidłową wartość liczbową",
                    "Uwaga: Należy podać prawidłową wartość marży (mniejszą niż 100)" }, lTeksty);
                Assert.Equal(new[] { DialogResult.None, DialogResult.None, DialogResult.None }, lWyniki.ToArray());
                // After the refusals, retail net and margin are still the starting 69.90 and
                // 30.62.
                Assert.Equal(69.90m, p.Wiersz(1).Cells["Cena Detaliczna netto - po przecenie"].Value);
                Assert.Equal(30.62m, p.Wiersz(1).Cells["Marża cena Detaliczna - po przecenie"].Value);
            }
        }
    }
}
