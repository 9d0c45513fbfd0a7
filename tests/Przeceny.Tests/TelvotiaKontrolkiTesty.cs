/*
 * Checks the value contracts of Telvotia controls in isolation. Each control is created without a
 * form, filled through AddItem or Fill where it has items, given a value with SetCurrentVal or
 * Initialize, and read back with GetCurrentVal or GetValue. The expected strings pin the exact
 * formats: quoted text, eight-digit dates, 1 and 0 for check boxes, and comma lists of ids.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.Forms;
using Xunit;

namespace Przeceny.Tests
{
    // Kontrolki Telvotii przyjmują i oddają wartości (TworControl) tak, jak je zapisuje i odtwarza TworForm
    public class TelvotiaKontrolkiTesty
    {
        [Fact]
        public void TworTextBoxObj_GetValue_ZwracaWartoscWApostrofach()
        {
            TworTextBoxObj txt = new TworTextBoxObj();
            txt.Initialize("tw_Nazwa", "Młotek");
            // GetValue wraps the text in single quotes, and GetFieldName returns the name given to
            // Initialize.
            Assert.Equal("'Młotek'", txt.GetValue());
            Assert.Equal("tw_Nazwa", txt.GetFieldName());
            txt.SetValue("Gwóźdź");
            Assert.Equal("'Gwóźdź'", txt.GetValue());
        }

        [Fact]
        public void TworDateTimePicker_DataJakoTekstRrrrMmDd()
        {
            TworDateTimePicker dt = new TworDateTimePicker();
            // Dates are read and written as eight digits (year, month, day); a DateTime is
            // accepted as well.
            dt.SetCurrentVal("20261210");
            Assert.Equal(new DateTime(2026, 12, 10), dt.Value.Date);
            Assert.Equal("20261210", dt.GetCurrentVal());
            dt.SetCurrentVal(new DateTime(2025, 1, 31));
            Assert.Equal("20250131", dt.GetCurrentVal());
            // zły tekst tylko zapisuje błąd w logu, data zostaje
            dt.SetCurrentVal("2025");
            Assert.Equal("20250131", dt.GetCurrentVal());
            dt.SetCurrentVal(null);
            Assert.Equal("20250131", dt.GetCurrentVal());
        }

        [Fact]
        public void TworCheckBox_JedenIZero()
        {
            TworCheckBox ch = new TworCheckBox();
            ch.SetCurrentVal(1);
            Assert.True(ch.Checked);
            Assert.Equal(1, ch.GetCurrentVal());
            // The string "0" is accepted like the number and unticks the box.
            ch.SetCurrentVal("0");
            Assert.Equal(0, ch.GetCurrentVal());
        }

        [Fact]
        public void TworCheckListBox_ListaIdowPoPrzecinku()
        {
            TworCheckListBox lista = new TworCheckListBox();
            lista.AddItem("netto", 3);
            lista.AddItem("brutto", 5);
            lista.AddItem("zakup", 7);
            // Values are the ids given to AddItem, not positions: "3,7" ticks netto and zakup, so
            // index 1 (brutto, id 5) stays unticked.
            lista.SetCurrentVal("3,7");
            Assert.Equal("3,7", lista.GetCurrentVal());
            Assert.False(lista.GetItemChecked(1));
        }

        private static TworCheckBoxForm FormaGrup()
        {
            TworCheckBoxForm f = new TworCheckBoxForm("GrupyForm", "Grupy");
            // The -1 entry acts as "any"; the other three are ordinary group ids.
            f.AddItem("(dowolna)", "-1");
            f.AddItem("Narzędzia", "3");
            f.AddItem("Farby", "5");
            f.AddItem("Kleje", "7");
            return f;
        }

        [Fact]
        public void TworCheckBoxForm_SetCurrentVal_ListaIdowWNawiasie()
        {
            using (TworCheckBoxForm f = FormaGrup())
            {
                // The list sits in parentheses and ends with -999999, which GetCurrentVal keeps
                // but m_SelectedValues leaves out. The caption joins the chosen names, each
                // followed by a space.
                f.SetCurrentVal("(3,5,-999999)");
                Assert.Equal("(3,5,-999999)", f.GetCurrentVal());
                Assert.Equal(new[] { 3, 5 }, f.m_SelectedValues);
                Assert.Equal("Narzędzia Farby ", f.m_strWholeCaption);
                // "dowolny" (-1) wybiera wszystko
                using (TworCheckBoxForm f2 = FormaGrup())
                {
                    // -1 expands to every id in item order, and the caption becomes just the name
                    // of the "any" entry.
                    f2.SetCurrentVal("(-1,-999999)");
                    Assert.Equal("(-1,3,5,7,-999999)", f2.GetCurrentVal());
                    Assert.Equal("(dowolna)", f2.m_strWholeCaption);
                }
                // pusta lista (zapytanie bez wierszy, bez pozycji specjalnych)
                using (TworCheckBoxForm f3 = new TworCheckBoxForm("Pusta", "Pusta"))
                {
                    // With no items, -1 expands to nothing, so only the trailing -999999 is left.
                    f3.SetCurrentVal("(-1,-999999)");
                    Assert.Equal("(-999999)", f3.GetCurrentVal());
                }
            }
        }

        [Fact]
        public void TworCheckBoxForm_WyborWOknie_DowolnyWykluczaPozostale()
        {
            using (TworCheckBoxForm f = FormaGrup())
            {
                // Starts with "any" chosen, which the dialog must drop once a specific item is
                // ticked.
                f.SelectValue(-1);
                // zaznaczenie pozycji zdejmuje "dowolną"
                using (new Okna(o =>
                {
                    // Index 3 is Kleje (id 7), so the result holds 7 alone.
                    Okna.Znajdz<CheckedListBox>(o).SetItemChecked(3, true);
                    Okna.Klik("OK")(o);
                }))
                    Assert.Equal(DialogResult.OK, f.ShowDialog());
                Assert.Equal("(7,-999999)", f.GetCurrentVal());
                Assert.Equal("Grupy", f.Text);
                // zaznaczenie "dowolnej" zdejmuje pozostałe
                int nZaznaczonych = 0;
                using (new Okna(o =>
                {
                    CheckedListBox ch = Okna.Znajdz<CheckedListBox>(o);
                    ch.SetItemChecked(0, true);
                    // Counted inside the dialog: ticking "any" must leave a single ticked row, yet
                    // on OK it still stands for all three group ids.
                    nZaznaczonych = ch.CheckedItems.Count;
                    Okna.Klik("OK")(o);
                }))
                    f.ShowDialog();
                Assert.Equal(1, nZaznaczonych);
                Assert.Equal("(-1,3,5,7,-999999)", f.GetCurrentVal());
            }
        }

        [Fact]
        public void TworCombobox_WybieraWartoscLubPierwszaPozycje()
        {
            TworCombobox cb = new TworCombobox();
            cb.AddItem("magazyn główny", 1);
            cb.AddItem("sklep", 2);
            cb.SetCurrentVal(2);
            Assert.Equal(2, cb.GetCurrentVal());
            // An unknown value falls back to the first item (id 1) rather than keeping the last
            // selection; an empty combo returns null.
            cb.SetCurrentVal(9);
            Assert.Equal(1, cb.GetCurrentVal());
            Assert.Null(new TworCombobox().GetCurrentVal());
        }

        [Fact]
        public void TworSignCombobox_Fill_OperatoryPorownania()
        {
            TworSignCombobox cb = new TworSignCombobox();
            cb.Fill();
            cb.SetCurrentVal(">=");
            Assert.Equal("większy lub równy", ((ControlItem)cb.SelectedItem).Caption);
            // Fill loads seven operators; ">=" is found by value and shown by its Polish caption.
            Assert.Equal(7, cb.Items.Count);
        }

        [Fact]
        public void TworListComboBox_FillWithStr_ParyNazwaWartosc()
        {
            TworListComboBox cb = new TworListComboBox();
            // The string alternates caption and value, split on #, so "a#1#b#2" gives items a=1
            // and b=2, with the values kept as strings.
            cb.FillWithStr("a#1#b#2");
            Assert.Equal(new[] { "a", "b" }, cb.Items.Cast<ControlItem>().Select(ci => ci.Caption).ToArray());
            cb.SetCurrentVal("2");
            Assert.Equal("b", ((ControlItem)cb.SelectedItem).Caption);
            Assert.Equal("2", cb.GetCurrentVal());
        }
    }
}
