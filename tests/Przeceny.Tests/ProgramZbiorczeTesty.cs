/*
 * Drives the price-change window through ProgramPomocnik: each test creates a price change with
 * chosen items, selects one row of its item grid, opens a bulk-edit dialog from the list menu and
 * fills it inside the handler passed to Klik. It then checks the refreshed grid cells and the
 * database. Grid cells are looked up by column caption, so renaming a caption breaks these
 * assertions. Tests that change shared seed rows restore them in finally blocks, so later tests
 * start from the same names and features.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Xunit;

namespace Przeceny.Tests
{
    // Zbiorcze zmiany z menu listy towarów przeceny: dane podstawowe, pola własne, stawki VAT i ceny
    public class ProgramZbiorczeTesty
    {
        // zaznaczenie towaru na liście jak kliknięciem (w demo tylko jeden wiersz naraz)
        internal static void Zaznacz(ProgramPomocnik p, int nIdTowaru)
        {
            // Clearing first leaves exactly one selected row, so the bulk command sees only the
            // item chosen here.
            p.Siatka.ClearSelection();
            p.Siatka.CurrentCell = p.Wiersz(nIdTowaru).Cells["Symbol"];
            p.Wiersz(nIdTowaru).Selected = true;
        }

        private static T Pole<T>(Form f, string strNazwa) { return ProgramPomocnik.Pole<T>(f, strNazwa); }

        private static object Wartosc(ProgramPomocnik p, string strSql) { return Sql.GetValueFromQuery(strSql, p.Okno._sqlConn); }

        private static string Cechy(ProgramPomocnik p, int nIdTowaru)
        {
            // Returns the item's feature ids sorted and comma-joined, e.g. "1,2" for features 1
            // and 2 or "" for none, so one string compare checks both additions and duplicates.
            return string.Join(",", Sql.TableFromQuery("select cht_IdCecha from tw_CechaTw where cht_IdTowar = " + nIdTowaru + " order by 1", p.Okno._sqlConn)
                .Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void DanePodstawowe_ZmieniajaZaznaczonyTowarIDodajaUsuwajaCeche()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                try
                {
                    p.NowaPrzecena("Dane podstawowe", 2, 3);
                    Zaznacz(p, 2);
                    p.Klik("zmieńDanePodstawoweToolStripMenuItem", f =>
                    {
                        // Only fields whose check box is ticked are applied; the apostrophes in
                        // the name check that quoted text reaches the list intact.
                        Pole<CheckBox>(f, "chNazwa").Checked = Pole<CheckBox>(f, "chJM").Checked = Pole<CheckBox>(f, "chCechaDodaj").Checked = true;
                        Pole<TextBox>(f, "txtNazwa").Text = "Herbata 'zielona'";
                        Pole<TextBox>(f, "txtJM").Text = "kg";
                        Pole<TworCombobox>(f, "cbCechaDodaj").SelectValue(1);
                        Okna.Klik("OK")(f);
                    });
                    // lista odświeżona, drugi towar bez zmian
                    Assert.Equal("Herbata 'zielona'", p.Wiersz(2).Cells["Nazwa"].Value);
                    Assert.Equal("kg", p.Wiersz(2).Cells["JM"].Value);
                    Assert.Equal("Sok jabłkowy 1 l", p.Wiersz(3).Cells["Nazwa"].Value);
                    Assert.Equal("1", Cechy(p, 2));
                    // w jednym OK: dodanie cechy i usunięcie innej; cecha, którą towar już ma, nie jest dublowana
                    foreach (int nTowar in new[] { 3, 2 })
                    {
                        // Item 3 starts with feature 2, the seed row restored in finally, so it
                        // ends with 1 alone. Item 2 already has 1, so adding it again must not add
                        // a second row, and removing 2, which it lacks, changes nothing; both end
                        // as "1".
                        Zaznacz(p, nTowar);
                        p.Klik("zmieńDanePodstawoweToolStripMenuItem", f =>
                        {
                            Pole<CheckBox>(f, "chCechaDodaj").Checked = Pole<CheckBox>(f, "chUsunCeche").Checked = true;
                            Pole<TworCombobox>(f, "cbCechaDodaj").SelectValue(1);
                            Pole<TworCombobox>(f, "cbCechaUsun").SelectValue(2);
                            Okna.Klik("OK")(f);
                        });
                    }
                    Assert.Equal("1", Cechy(p, 3));
                    Assert.Equal("1", Cechy(p, 2));
                }
                finally
                {
                    // Puts back the seed name, unit and features of items 2 and 3, with item 3
                    // keeping feature 2, even after a failed assertion.
                    Sql.ExecuteCommand("update tw__Towar set tw_Nazwa = 'Herbata czarna ekspresowa 100 szt.', tw_JednMiary = 'op.' where tw_Id = 2;" +
                        "delete from tw_CechaTw where cht_IdTowar in (2,3); insert into tw_CechaTw (cht_Id, cht_IdTowar, cht_IdCecha) values (3,3,2)", p.Okno._sqlConn);
                }
            }
        }

        [Fact]
        public void PolaWlasne_NazwyZParametrowIZmianaZaznaczonegoTowaru()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                try
                {
                    p.NowaPrzecena("Pola własne", 5, 6);
                    Zaznacz(p, 5);
                    string strPole1 = null;
                    bool bPole4Widoczne = true;
                    // Caption and visibility are copied out inside the handler so they can be
                    // asserted after Klik returns.
                    p.Klik("zmieńPolaWłasneToolStripMenuItem", f =>
                    {
                        strPole1 = Pole<CheckBox>(f, "chPole1").Text;
                        bPole4Widoczne = Pole<CheckBox>(f, "chPole4").Visible;
                        Pole<CheckBox>(f, "chPole1").Checked = Pole<CheckBox>(f, "chPole3").Checked = true;
                        Pole<TextBox>(f, "txtPole1").Text = "zielony";
                        Pole<TextBox>(f, "txtPole3").Text = "z'uwagą";
                        // Pole 2 gets text but is not ticked, so its column must stay empty.
                        Pole<TextBox>(f, "txtPole2").Text = "niezaznaczone";
                        Okna.Klik("OK")(f);
                    });
                    // nazwy pól z parametrów towarów, pole bez nazwy ukryte
                    Assert.Equal("Kolor", strPole1);
                    Assert.False(bPole4Widoczne);
                    Assert.Equal("zielony", p.Wiersz(5).Cells["Kolor"].Value);
                    Assert.Equal("z'uwagą", p.Wiersz(5).Cells["Uwagi"].Value);
                    Assert.Equal("", p.Wiersz(5).Cells["Kraj pochodzenia"].Value);
                    Assert.Equal("", p.Wiersz(6).Cells["Kolor"].Value);
                }
                finally
                {
                    Sql.ExecuteCommand("update tw__Towar set tw_Pole1 = 'żółty', tw_Pole2 = '', tw_Pole3 = '' where tw_Id = 5", p.Okno._sqlConn);
                }
            }
        }

        [Fact]
        public void StawkiVAT_NettoLubBruttoBezZmian()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nId = p.NowaPrzecena("Stawki VAT", 1, 3);
                Zaznacz(p, 1);
                // The ids chosen here appear in the list as sales VAT 8 and purchase VAT 5.
                // Przeliczanie = 1 on the Hurtowa row keeps that row's gross price and
                // recalculates net, while the other price rows keep net.
                p.Klik("zmieńStawkiVATToolStripMenuItem", f =>
                {
                    Pole<TworCombobox>(f, "cbVatSprzDst").SelectValue(2);
                    Pole<TworCombobox>(f, "cbVatZakDst").SelectValue(3);
                    DataGridView g = Pole<DataGridView>(f, "gridCen");
                    g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Cena"].Value == "Hurtowa").Cells["Przeliczanie"].Value = 1;
                    Okna.Klik("OK")(f);
                });
                DataGridViewRow w = p.Wiersz(1);
                Assert.Equal("8", w.Cells["Vat sprzedaży - po przecenie"].Value);
                Assert.Equal("5", w.Cells["Vat zakupu - po przecenie"].Value);
                Assert.Equal("23", w.Cells["Vat sprzedaży"].Value);
                // Detaliczna i Specjalna: netto bez zmian, brutto z nowej stawki
                Assert.Equal(69.90m, w.Cells["Cena Detaliczna netto - po przecenie"].Value);
                // Worked: 69.90 net at the new 8 percent gives 69.90 × 1.08 = 75.492, rounded to
                // 75.49.
                Assert.Equal(75.49m, w.Cells["Cena Detaliczna brutto - po przecenie"].Value);
                Assert.Equal(59.40m, w.Cells["Cena Specjalna brutto - po przecenie"].Value);
                // Hurtowa: brutto bez zmian, netto i marża przeliczone
                Assert.Equal(72.57m, w.Cells["Cena Hurtowa brutto - po przecenie"].Value);
                // Worked the other way: 72.57 gross / 1.08 = 67.194, rounded to 67.19; the margin
                // follows from the new net.
                Assert.Equal(67.19m, w.Cells["Cena Hurtowa netto - po przecenie"].Value);
                Assert.Equal(27.82m, w.Cells["Marża cena Hurtowa - po przecenie"].Value);
                // osobna stawka zakupu: nie "jak przy sprzedaży"
                Assert.Equal(0, Convert.ToInt32(Wartosc(p, "select tcf_JakPrzySp from twsf_PrzecenaTowar where tcf_IdTowar = 1 and tcf_IdPrzeceny = " + nId)));
                Assert.Equal("5", p.Wiersz(3).Cells["Vat sprzedaży - po przecenie"].Value);
                Assert.Equal(4.83m, p.Wiersz(3).Cells["Cena Detaliczna brutto - po przecenie"].Value);
                // błąd bazy przy zapisie: ostrzeżenie, okno zostaje otwarte
                bool bOtwarte = false;
                p.Klik("zmieńStawkiVATToolStripMenuItem", f =>
                {
                    // Closing the shared connection inside the open dialog makes the save on OK
                    // fail. The extra OK handler passed to Klik answers the warning box that
                    // follows.
                    p.Okno._sqlConn.Close();
                    Okna.Klik("OK")(f);
                    // Read after OK: a failed save must leave the dialog visible, and Anuluj then
                    // closes it.
                    bOtwarte = f.Visible;
                    Okna.Klik("Anuluj")(f);
                }, Okna.Klik("OK"));
                p.Okno._sqlConn.Open();
                Assert.True(bOtwarte);
                Assert.Equal("Uwaga: Przy aktualizacji wystąpił błąd, szczegóły w pliku Errors.txt", p.Komunikaty[1]);
            }
        }

        [Fact]
        public void ZmianyZbiorcze_ZrealizowanaPrzecena_OdmowaBezOkna()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nId = p.NowaPrzecena("Zrealizowana", 1);
                // Marks the price change as realized straight in the database; button2 with
                // Wybierz then picks that record by tprz_Id.
                Sql.ExecuteCommand("update twsf_Przecena set tprz_Wykonana = 1, tprz_DataRealizacji = GetDate() where tprz_Id = " + nId, p.Okno._sqlConn);
                p.Klik("button2", ProgramPomocnik.Wybierz("tprz_Id", nId));
                Zaznacz(p, 1);
                // Each of the three menus must yield exactly one information message and nothing
                // more. The OK handler closes that message, and the Anuluj handler would only come
                // into play if an edit dialog opened.
                foreach (string strMenu in new[] { "zmieńCenyToolStripMenuItem", "zmieńPolaWłasneToolStripMenuItem", "zmieńStawkiVATToolStripMenuItem" })
                    Assert.Equal(new[] { "Informacja: Nie można modyfikować zrealizowanej przeceny" }, p.Klik(strMenu, Okna.Klik("OK"), Okna.Klik("Anuluj")).ToArray());
            }
        }
    }
}
