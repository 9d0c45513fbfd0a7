/*
 * Drives the price-reduction program the way a user would, through ProgramPomocnik.
 * ProgramPomocnik opens the main window and answers each dialog that appears with the Action<Form>
 * handlers passed to it, in order. The tests then check both the window's controls and the sample
 * database. Wartosc, Wykonaj and Cena open a fresh connection for each statement, so checks read
 * the database apart from the program's own connection. Tests that change shared rows (the
 * approval password, card prices and tax rate of item 9, the company tax number) restore them in
 * finally blocks, because the other tests expect the sample values.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Telvotia;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Xunit;

namespace Przeceny.Tests
{
    // Zadania programu przecen wykonane jak przez użytkownika: okno główne (MainForm) i jego okna na bazie przykładowej.
    // Towar 5 (PLY-005): cena Hurtowa 6,20 i kartotekowa 5,90 poniżej najwyższej ceny istniejących dostaw 6,40.
    public class ProgramPrzebiegTesty
    {
        /// <summary>
        /// Header of the retail net column after the reduction; the list tests expect it to be the
        /// one editable price column of a not yet realised reduction.
        /// </summary>
        private const string DETAL = "Cena Detaliczna netto - po przecenie";

        /// <summary>
        /// Returns the first value of the query, read on its own short-lived connection rather than
        /// the program's.
        /// </summary>
        private static object Wartosc(string strSql)
        {
            using (SqlConnection sqlConn = Baza.Otworz()) return Sql.GetValueFromQuery(strSql, sqlConn);
        }

        /// <summary>
        /// Fails the test at once if the statement does not succeed, so later asserts never run on
        /// a half-prepared database.
        /// </summary>
        private static void Wykonaj(string strSql)
        {
            using (SqlConnection sqlConn = Baza.Otworz()) Assert.True(Sql.ExecuteCommand(strSql, sqlConn));
        }

        /// <summary>
        /// Reads one column of the row that links a reduction to an item; the removal test expects
        /// null here once that row is deleted.
        /// </summary>
        private static object Cena(int nIdPrzeceny, int nTowar, string strKolumna)
        {
            return Wartosc("SELECT " + strKolumna + " FROM twsf_PrzecenaTowar WHERE tcf_IdPrzeceny = " + nIdPrzeceny + " AND tcf_IdTowar = " + nTowar);
        }

        /// <summary>
        /// Builds the handler for the connection dialog. With bPobierz it fills server, user and
        /// password, fetches the list of entities and picks the database before connecting. Without
        /// it the dialog is expected to be pre-filled from saved settings, and only Connect is
        /// pressed.
        /// </summary>
        private static Action<Form> Logowanie(bool bPobierz)
        {
            return f =>
            {
                if (bPobierz)
                {
                    ProgramPomocnik.Wpisz("Pobierz podmioty", "txtSerwer", "localhost", "txtUzytkownik", "subiekt", "txtHaslo", "Subiekt123!")(f);
                    // The database list is only filled after the fetch button, so the item is
                    // looked up after Wpisz has pressed it.
                    TworCombobox cb = Okna.Znajdz<TworCombobox>(f, c => c.Name == "txtBaza");
                    cb.SelectedItem = cb.Items.Cast<ControlItem>().First(ci => ci.Caption == "subiekt");
                }
                Okna.Klik("Połącz")(f);
            };
        }

        [Fact]
        public void Start_BezUstawienParametrySerwera_PolaczenieILinkPolaczenia()
        {
            // The registry key is deleted so the start below finds no saved server parameters;
            // passing false keeps the delete from throwing when the key is absent.
            TworApplication.getInstance().SetName(ProgramPomocnik.PROGRAM);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Telvotia\\" + ProgramPomocnik.PROGRAM, false);
            // przed połączeniem przecena nie jest wybrana
            using (ZmianaStawekVAT.MainForm f = new ZmianaStawekVAT.MainForm())
                Assert.Null(ProgramPomocnik.Pole<ZmianaStawekVAT.SimpleTworControl>(f, "_idPrzeceny").GetCurrentVal());
            // Handlers answer in order: the connection dialog, then the licence question with No,
            // which keeps the program in demo mode.
            using (ProgramPomocnik p = new ProgramPomocnik(false, Logowanie(true), Okna.Klik("No")))
            {
                Assert.StartsWith("Parametry serwera", p.Komunikaty[0]);
                Assert.StartsWith("Brak licencji", p.Komunikaty[1]);
                // A successful connection saves the chosen database name under the program's
                // registry key.
                Assert.Equal("subiekt", Registry.CurrentUser.OpenSubKey("Software\\Telvotia\\" + ProgramPomocnik.PROGRAM).GetValue("Baza"));
                // Kept to prove that the link below opens a new connection object instead of
                // reusing this one.
                SqlConnection sqlPierwsze = p.Okno._sqlConn;
                // link połączenia: okno parametrów z zapisanymi ustawieniami, nowe połączenie
                p.Klik("lnkConnGT", Logowanie(false), Okna.Klik("No"));
                // Only two windows appear this time: the connection dialog, reusing saved
                // settings, and the licence question.
                Assert.Equal(2, p.Komunikaty.Count);
                Assert.NotSame(sqlPierwsze, p.Okno._sqlConn);
                Assert.Equal("Delikatesy Przykład Sp. z o.o.", UstawieniaBazy.Firma(p.Okno._sqlConn));
                // The program has switched to the new connection, so the old one is closed here.
                sqlPierwsze.Close();
                // zamknięcie przyciskiem "Zakończ"
                ProgramPomocnik.Klik(p.Okno, "btnClose");
                // The close button ends the main window with OK and hides it.
                Assert.Equal(DialogResult.OK, p.Okno.DialogResult);
                Assert.False(p.Okno.Visible);
            }
        }

        [Fact]
        public void Start_BrakLicencji_NieDemoTakOknoLicencji()
        {
            // Started with saved settings; answering No to the licence question leaves the program
            // in demo mode, which also turns off multi-row selection.
            using (ProgramPomocnik p = new ProgramPomocnik(true, Okna.Klik("No")))
            {
                Assert.Contains("W celu uzyskaniu numeru licencji należy skontaktować się z firmą Przykład.", p.Komunikaty[0]);
                Assert.True(TworApplication.getInstance().IsDemo());
                Assert.False(p.Siatka.MultiSelect);
                // The label shows the server and database joined by three spaces.
                Assert.Equal("localhost   subiekt", p.Tekst("lblBaza"));
                // Yes on the licence question opens the licence window, closed with Zamknij
                // without entering a number, so demo mode stays on.
                p.Klik("lnkConnGT", Logowanie(false), Okna.Klik("Yes"), Okna.Klik("Zamknij"));
                Assert.StartsWith("Wprowadź numer licencji", p.Komunikaty[2]);
                Assert.True(TworApplication.getInstance().IsDemo());
            }
        }

        [Fact]
        public void PierwszePolaczenie_ZakladaTabeleFunkcjeHasloIIdentyfikator()
        {
            // Drops every object the program creates, and its identifier entry, so the next start
            // has to build them from scratch.
            Wykonaj("DROP TABLE IF EXISTS twsf_Przecena; DROP TABLE IF EXISTS twsf_PrzecenaTowar; DROP TABLE IF EXISTS twsf_PrzecenaHaslo; " +
                "DROP TABLE IF EXISTS twsf_PrzecenaZatwierdzona_StareDane; DROP FUNCTION IF EXISTS twsfCenaOstDostawy; " +
                "DROP FUNCTION IF EXISTS twsfMaksCenaIsntDostaw; DELETE FROM ins_Ident WHERE ido_Nazwa = 'twsf_Przecena'");
            // A second start, with the objects already in place, must not fail or create
            // duplicates; the counts below check one password row and one identifier.
            for (int i = 0; i < 2; i++)
                using (new ProgramPomocnik()) { }
            using (SqlConnection sqlConn = Baza.Otworz())
                foreach (string strObiekt in new[] { "twsf_Przecena", "twsf_PrzecenaTowar", "twsf_PrzecenaHaslo", "twsf_PrzecenaZatwierdzona_StareDane" })
                    Assert.True(Sql.ExistsInDB(strObiekt, sqlConn), strObiekt);
            // Concatenates the password and the row count, so a single value checks both the
            // default password and that only one row exists.
            Assert.Equal("abcd|1", Wartosc("SELECT max(th_Haslo) + '|' + cast(count(*) as varchar(5)) FROM twsf_PrzecenaHaslo"));
            Assert.Equal(1, Convert.ToInt32(Wartosc("SELECT count(*) FROM ins_Ident WHERE ido_Nazwa = 'twsf_Przecena'")));
            // For item 5 the highest price of current deliveries is 6.40, and the last delivery
            // price is 5.90.
            Assert.Equal(6.40m, Wartosc("SELECT dbo.twsfMaksCenaIsntDostaw(5)"));
            Assert.Equal(5.90m, Wartosc("SELECT dbo.twsfCenaOstDostawy(5)"));
        }

        [Fact]
        public void NowaPrzecena_PustaNazwaOdrzucona_ZapisINazwaWOknie()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                // The first OK with an empty name is refused and the dialog stays open; the name
                // is then typed and OK pressed again, and the warning is closed with the second
                // handler.
                p.Klik("button1", f =>
                {
                    Okna.Klik("OK")(f);
                    Assert.True(f.Visible);
                    ProgramPomocnik.Wpisz("OK", "txtNazwa", "Przecena zimowa")(f);
                }, Okna.Klik("OK"));
                // Index 1, because the windows of this click are recorded in order and the
                // new-reduction dialog comes first.
                Assert.Equal("Uwaga: Należy podać nazwę przeceny", p.Komunikaty[1]);
                Assert.Equal("Przecena zimowa", p.Tekst("lblNazwaPrzeceny"));
                Assert.Equal("Niezrealizowana", p.Tekst("lblStanRealizacji"));
                // A new reduction is saved unrealised (flag 0, no realisation date), with
                // warehouse id -1.
                Assert.Equal("Przecena zimowa|0|-1", Wartosc("SELECT tprz_Nazwa + '|' + cast(tprz_Wykonana as varchar(2)) + '|' + " +
                    "cast(tprz_IdMagazynu as varchar(5)) FROM twsf_Przecena WHERE tprz_DataRealizacji IS NULL AND tprz_Id = " + p.IdPrzeceny));
                Assert.Equal(0, p.Siatka.Rows.Count);
            }
        }

        [Fact]
        public void WyborPrzeceny_EtykietyITowaryWybranej()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nPierwsza = p.NowaPrzecena("Wybór A", 3);
                p.NowaPrzecena("Wybór B", 4);
                // The first reduction's date is set directly, so the date label can be compared
                // with a known value after it is selected.
                Wykonaj("UPDATE twsf_Przecena SET tprz_Data = '2026-03-15' WHERE tprz_Id = " + nPierwsza);
                p.Klik("button2", f =>
                {
                    DataGridView g = Okna.Znajdz<DataGridView>(f);
                    // The selection dialog shows the realisation state as text in its own column.
                    Assert.Equal("Niezrealizowana", g.Rows.Cast<DataGridViewRow>().First(r => (int)r.Cells["tprz_Id"].Value == nPierwsza).Cells["Stan realizacji"].Value);
                    // Selects the row whose tprz_Id matches and confirms, which makes it the
                    // current reduction.
                    ProgramPomocnik.Wybierz("tprz_Id", nPierwsza)(f);
                });
                Assert.Equal(nPierwsza, p.IdPrzeceny);
                Assert.Equal("Wybór A", p.Tekst("lblNazwaPrzeceny"));
                Assert.Equal(new DateTime(2026, 3, 15).ToString(), p.Tekst("ldlDataPrzeceny"));
                Assert.Equal("Niezrealizowana", p.Tekst("lblStanRealizacji"));
                // Only item 3 was added to the first reduction, so its list has exactly one row.
                Assert.Equal(3, (int)p.Siatka.Rows.Cast<DataGridViewRow>().Single().Cells["tw_Id"].Value);
            }
        }

        [Fact]
        public void DodanieTowarow_BezPrzecenyOdmowa_DodaneZCenamiIStawkami()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                // With no reduction chosen, adding items is refused and only the information box
                // appears.
                p.Klik("linkLabel1", Okna.Klik("OK"));
                Assert.Equal("Informacja: Nie wybrano przeceny.\nNależy wybrać przecenę z listy lub utworzyć nową", p.Komunikaty.Single());
                int nId = p.NowaPrzecena("Dodawanie", 5);
                // Retail net 8.90 is copied from the card; wholesale gross 7.63 is 6.20 × 1.23 =
                // 7.626 rounded; column 0 holds the card price 5.90.
                Assert.Equal(8.90m, Cena(nId, 5, "tcf_CenaNetto1"));
                Assert.Equal(7.63m, Cena(nId, 5, "tcf_CenaBrutto2"));
                Assert.Equal(5.90m, Cena(nId, 5, "tcf_CenaNetto0"));
                Assert.Equal(1, Cena(nId, 5, "tcf_VatIdSprzedazy"));
                // towar już w przecenie nie jest ponownie proponowany; w wersji demo po jednym towarze
                p.Klik("linkLabel1", f =>
                {
                    // Demo mode: the item picker allows one row at a time.
                    Assert.False(Okna.Znajdz<DataGridView>(f).MultiSelect);
                    Assert.DoesNotContain(Okna.Znajdz<DataGridView>(f).Rows.Cast<DataGridViewRow>(), r => (int)r.Cells["tw_Id"].Value == 5);
                    // Cancel adds nothing, so the main list still has only item 5.
                    Okna.Klik("Anuluj")(f);
                });
                Assert.Single(p.Siatka.Rows);
            }
        }

        [Fact]
        public void Lista_KolumnyUkryteNazwyCenICzerwoneWierszePonizejDostawy()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                // Item 5's wholesale 6.20 is below its highest delivery price 6.40, while item 9
                // is not; the colours below follow from this.
                p.NowaPrzecena("Lista", 5, 9);
                DataGridViewColumnCollection k = p.Siatka.Columns;
                Assert.False(k["tw_Id"].Visible);
                // Price level 4 exists in the data but its column is hidden.
                Assert.False(k["Cena Cena 4 netto - po przecenie"].Visible);
                Assert.False(k["Kolor"].Visible);
                Assert.True(k[DETAL].Visible);
                Assert.False(k[DETAL].ReadOnly);
                // Prices before the reduction and the tax rate are read-only; only the
                // after-reduction prices can be edited.
                Assert.True(k["Cena Detaliczna netto"].ReadOnly);
                Assert.True(k["Vat sprzedaży - po przecenie"].ReadOnly);
                Assert.Equal(6.20m, p.Wiersz(5).Cells["Cena Hurtowa netto - po przecenie"].Value);
                Assert.Equal(Color.Red, p.Wiersz(5).Cells["Symbol"].Style.ForeColor);
                Assert.Equal(Color.Black, p.Wiersz(9).Cells["Symbol"].Style.ForeColor);
                // An item priced below delivery leaves approval disabled.
                Assert.False(p.Okno.m_bMoznaZatwierdzic);
            }
        }

        [Fact]
        public void EdycjaWLiscie_NettoBruttoMarzaKartotekowa_KomorkiWierszaNadazaja()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nId = p.NowaPrzecena("Edycja", 1, 3);
                DataGridViewRow rw = p.Wiersz(1);
                // Net 70.00 with 23% VAT gives 70 × 1.23 = 86.10 gross; margin on card price 48.50
                // is (70 − 48.50) / 70 = 30.71%. The gross price is saved at once.
                p.Edytuj(1, DETAL, 70.00m);
                Assert.Equal(86.10m, rw.Cells["Cena Detaliczna brutto - po przecenie"].Value);
                Assert.Equal(30.71m, rw.Cells["Marża cena Detaliczna - po przecenie"].Value);
                Assert.Equal(86.10m, Cena(nId, 1, "tcf_CenaBrutto1"));
                // Gross 98.40 / 1.23 = 80.00 net; margin (80 − 48.50) / 80 = 39.375, saved as
                // 39.38.
                p.Edytuj(1, "Cena Detaliczna brutto - po przecenie", 98.40m);
                Assert.Equal(80.00m, rw.Cells[DETAL].Value);
                Assert.Equal(39.38m, Cena(nId, 1, "tcf_Marza1"));
                // Margin 50% gives net 48.50 / (1 − 0.5) = 97.00, gross 97 × 1.23 = 119.31, profit
                // 97 − 48.50 = 48.50.
                p.Edytuj(1, "Marża cena Detaliczna - po przecenie", 50m);
                Assert.Equal(97.00m, rw.Cells[DETAL].Value);
                Assert.Equal(119.31m, rw.Cells["Cena Detaliczna brutto - po przecenie"].Value);
                Assert.Equal(48.50m, Cena(nId, 1, "tcf_Zysk1"));
                // marża 100 lub więcej odrzucona
                p.Edytuj(1, "Marża cena Detaliczna - po przecenie", 100m, Okna.Klik("OK"));
                Assert.Equal("Uwaga: Należy podać prawidłową wartość marży (mniejszą niż 100)", p.Komunikaty.Single());
                Assert.Equal(50m, Cena(nId, 1, "tcf_Marza1"));
                // nowa cena kartotekowa: brutto zostają, marże liczone od nowa (także poziomów ukrytych)
                p.Edytuj(1, "Cena kartotekowa - po przecenie", 50m);
                Assert.Equal(48.45m, rw.Cells["Marża cena Detaliczna - po przecenie"].Value);
                Assert.Equal(119.31m, Cena(nId, 1, "tcf_CenaBrutto1"));
                Assert.Equal(15.25m, Cena(nId, 1, "tcf_Marza2"));
                // towar usunięty z przeceny w innym oknie: błąd przy jego wierszu nie wyłącza zapisu zmian innych towarów
                Wykonaj("DELETE FROM twsf_PrzecenaTowar WHERE tcf_IdTowar = 1 AND tcf_IdPrzeceny = " + nId);
                p.Edytuj(1, DETAL, 71.00m);
                // Item 3 is still saved after that failure.
                p.Edytuj(3, DETAL, 6.00m);
                Assert.Equal(6.00m, Cena(nId, 3, "tcf_CenaNetto1"));
            }
        }

        [Fact]
        public void UsuniecieTowarow_ZaznaczonyWierszZnika()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nId = p.NowaPrzecena("Usuwanie", 3, 4);
                // w wersji demo "zaznacz wszystkie" nie zaznacza kilku towarów (jak DataGridView.SelectAll w .NET bez MultiSelect)
                ProgramPomocnik.Klik(p.Okno, "lnkSelectAll");
                Assert.True(p.Siatka.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Union(
                    p.Siatka.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index)).Distinct().Count() <= 1);
                // Selection is cleared so that only the current cell on item 3 decides which row
                // linkLabel2 removes.
                p.Siatka.ClearSelection();
                p.Siatka.CurrentCell = p.Wiersz(3).Cells["Symbol"];
                p.Klik("linkLabel2");
                // Item 4 is left in the grid, and item 3's link row is gone from the database.
                Assert.Equal(4, (int)p.Siatka.Rows.Cast<DataGridViewRow>().Single().Cells["tw_Id"].Value);
                Assert.Null(Cena(nId, 3, "tcf_IdTowar"));
            }
        }

        [Fact]
        public void ZmianaMagazynu_ZapisWPrzecenieIStanyZMagazynu()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                int nId = p.NowaPrzecena("Magazyn", 5);
                // Stock 20 is the quantity shown before a warehouse is chosen.
                Assert.Equal(20m, p.Wiersz(5).Cells["Stan"].Value);
                MagazynComboBox cb = ProgramPomocnik.Pole<MagazynComboBox>(p.Okno, "cbMagazyn");
                // Choosing the warehouse saves its id 2 in the reduction and reloads stock from
                // it: 8.
                cb.SelectedItem = cb.Items.Cast<ControlItem>().First(ci => ci.Caption == "Sklep");
                Assert.Equal(2, Wartosc("SELECT tprz_IdMagazynu FROM twsf_Przecena WHERE tprz_Id = " + nId));
                Assert.Equal(8m, p.Wiersz(5).Cells["Stan"].Value);
                // lista towarów do dodania z tego magazynu
                p.Klik("linkLabel1", f =>
                {
                    // The item picker also shows stock of the chosen warehouse, 48 for item 4.
                    Assert.Equal(48m, Okna.Znajdz<DataGridView>(f).Rows.Cast<DataGridViewRow>().First(r => (int)r.Cells["tw_Id"].Value == 4).Cells["Stan"].Value);
                    Okna.Klik("Anuluj")(f);
                });
            }
        }
            /// <summary>
            /// Name of the menu item that opens the password and delivery-price block settings.
            /// </summary>
            private const string MENU_HASLO = "ustawieniaHasłoDoZatwierdzeniaPrzecenToolStripMenuItem";

        /// <summary>
        /// Handler for the password window that only sets the block checkbox and closes with the
        /// given button, without changing the password.
        /// </summary>
        private static Action<Form> Blokada(bool bWlaczona, string strPrzycisk = "OK")
        {
            return f =>
            {
                Okna.Znajdz<CheckBox>(f, c => c.Name == "chBlokujCeneMaxIstnDost").Checked = bWlaczona;
                Okna.Klik(strPrzycisk)(f);
            };
        }

        [Fact]
        public void UstawieniaHasla_ZleStareIRozneNoweOdrzucone_ZmianaIBlokadaZapamietana()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                try
                {
                    p.Klik(MENU_HASLO, f =>
                    {
                        // Wrong old password: refused. The new fields keep their text for the next
                        // attempt.
                        ProgramPomocnik.Wpisz("OK", "txtStareHaslo", "zle", "txtNoweHaslo", "nowe", "txtNoweHaslo2", "nowe")(f);
                        // Correct old password, but the repeat now differs from the new one still
                        // in txtNoweHaslo, so the window stays open.
                        ProgramPomocnik.Wpisz("OK", "txtStareHaslo", "abcd", "txtNoweHaslo2", "inne")(f);
                        Assert.True(f.Visible);
                        Okna.Znajdz<CheckBox>(f, c => c.Name == "chBlokujCeneMaxIstnDost").Checked = true;
                        // Matching repeat: the password changes, and the checked block is saved
                        // with it.
                        ProgramPomocnik.Wpisz("OK", "txtNoweHaslo2", "nowe")(f);
                    }, Okna.Klik("OK"), Okna.Klik("OK"), Okna.Klik("OK"));
                    Assert.Equal(new[] { "Uwaga: Nieprawidłowe stare hasło", "Uwaga: Nowe hasło i jego powtórzenie różnią się", "Informacja: Hasło zostało zmienione" },
                        p.Komunikaty.Skip(1));
                    Assert.Equal("nowe", Wartosc("SELECT th_Haslo FROM twsf_PrzecenaHaslo"));
                    // Anuluj nie zmienia zapamiętanej blokady; okno pokazuje ją przy następnym otwarciu
                    p.Klik(MENU_HASLO, Blokada(false, "Anuluj"));
                    // After Cancel the registry still holds 1 from the earlier save.
                    Assert.Equal(1, TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0));
                    p.Klik(MENU_HASLO, f =>
                    {
                        Assert.True(Okna.Znajdz<CheckBox>(f, c => c.Name == "chBlokujCeneMaxIstnDost").Checked);
                        Okna.Klik("Anuluj")(f);
                    });
                }
                finally
                {
                    // The default password is restored for the other tests, even if an assert
                    // failed.
                    Wykonaj("UPDATE twsf_PrzecenaHaslo SET th_Haslo = 'abcd'");
                }
            }
        }

        [Fact]
        public void Zatwierdzenie_BlokadaPonizejDostawy_HasloCenyIVatWKartotece_StareDaneIKoniecZmian()
        {
            string strStare;
            // Saves item 9's card prices and tax rate as one comma-joined string. Invariant
            // culture writes decimals with a dot, so the values can go straight into the restoring
            // SQL in finally.
            using (SqlConnection sqlConn = Baza.Otworz())
                strStare = Sql.TableFromQuery("SELECT tc_CenaNetto1, tc_CenaBrutto1, tc_Zysk1, tc_Narzut1, tc_Marza1, tw_IdVatSp FROM tw_Cena " +
                    "JOIN tw__Towar ON tw_Id = tc_IdTowar WHERE tc_IdTowar = 9", sqlConn).Rows[0].ItemArray
                    .Select(o => Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture)).Aggregate((a, b) => a + "," + b);
            string[] a = strStare.Split(',');
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                try
                {
                    // Turns on the block on prices below delivery before anything else in the
                    // test.
                    p.Klik(MENU_HASLO, Blokada(true));
                    int nId = p.NowaPrzecena("Zatwierdzenie", 5, 9);
                    // blokada: przecena z towarem poniżej ceny dostawy nie do zatwierdzenia, edycja poniżej ceny dostawy cofnięta
                    p.Klik("zatwierdźPrzecenęToolStripMenuItem", Okna.Klik("OK"));
                    Assert.StartsWith("Uwaga: Nie można zatwierdzić przeceny zawierającej towary", p.Komunikaty.Single());
                    // Under the block, 11.00 is rejected and the price goes back to 15.00 in the
                    // grid and in the database.
                    p.Edytuj(9, DETAL, 11.00m);
                    Assert.Equal(15.00m, p.Wiersz(9).Cells[DETAL].Value);
                    Assert.Equal(15.00m, Cena(nId, 9, "tcf_CenaNetto1"));
                    // A negative margin is rolled back to 20.00.
                    p.Edytuj(9, "Marża cena Detaliczna - po przecenie", -10m);
                    Assert.Equal(20.00m, p.Wiersz(9).Cells["Marża cena Detaliczna - po przecenie"].Value);
                    p.Siatka.CurrentCell = p.Wiersz(5).Cells["Symbol"];
                    // Removing item 5 removes the only item below delivery.
                    p.Klik("linkLabel2");
                    // The tax rate id is changed directly in the reduction rows, to check that
                    // approval copies it to the item card.
                    Wykonaj("UPDATE twsf_PrzecenaTowar SET tcf_VatIdSprzedazy = 2 WHERE tcf_IdPrzeceny = " + nId);
                    p.Edytuj(9, DETAL, 16.00m);
                    // bez potwierdzenia nic się nie zmienia
                    p.Klik("zatwierdźPrzecenęToolStripMenuItem", ProgramPomocnik.Wpisz("OK", "txtHaslo", "abcd"), Okna.Klik("No"));
                    Assert.Equal("Niezrealizowana", p.Tekst("lblStanRealizacji"));
                    Assert.Equal(15.00m, Wartosc("SELECT tc_CenaNetto1 FROM tw_Cena WHERE tc_IdTowar = 9"));
                    // błąd bazy w trakcie zatwierdzania: ostrzeżenie zamiast "Aktualizacja zakończona"
                    p.Klik("zatwierdźPrzecenęToolStripMenuItem", ProgramPomocnik.Wpisz("OK", "txtHaslo", "abcd"),
                        f => { p.Okno._sqlConn.Close(); Okna.Klik("Yes")(f); }, Okna.Klik("OK"));
                    p.Okno._sqlConn.Open();
                    Assert.Equal("Uwaga: Przy aktualizacji wystąpił błąd, szczegóły w pliku Errors.txt", p.Komunikaty[2]);
                    Assert.Equal(15.00m, Wartosc("SELECT tc_CenaNetto1 FROM tw_Cena WHERE tc_IdTowar = 9"));
                    // złe hasło odrzucone, okno hasła zostaje; "abcd" i potwierdzenie
                    p.Klik("zatwierdźPrzecenęToolStripMenuItem", f =>
                    {
                        ProgramPomocnik.Wpisz("OK", "txtHaslo", "zle")(f);
                        Assert.True(f.Visible);
                        ProgramPomocnik.Wpisz("OK", "txtHaslo", "abcd")(f);
                    }, Okna.Klik("OK"), Okna.Klik("Yes"), Okna.Klik("OK"));
                    Assert.Equal("Uwaga: Nieprawidłowe hasło", p.Komunikaty[1]);
                    Assert.StartsWith("Aktualizacja cen: Zostaną zaktualizowane ceny 1 towarów", p.Komunikaty[2]);
                    Assert.Equal("Informacja: Aktualizacja zakończona", p.Komunikaty[3]);
                    // Card gets net 16.0000, gross 17.2800 (16 × 1.08) and tax rate id 2.
                    Assert.Equal("16.0000|17.2800|2", Wartosc("SELECT cast(tc_CenaNetto1 as varchar(20)) + '|' + cast(tc_CenaBrutto1 as varchar(20)) + '|' + " +
                        "cast(tw_IdVatSp as varchar(5)) FROM tw_Cena JOIN tw__Towar ON tw_Id = tc_IdTowar WHERE tc_IdTowar = 9"));
                    // The previous card price 15.00 is kept in the old-data table for this
                    // reduction.
                    Assert.Equal(15.00m, Wartosc("SELECT tsd_CenaNetto1 FROM twsf_PrzecenaZatwierdzona_StareDane WHERE tsd_IdTowaru = 9 AND tsd_IdPrzeceny = " + nId));
                    Assert.Equal(1, Wartosc("SELECT tprz_Wykonana FROM twsf_Przecena WHERE tprz_DataRealizacji IS NOT NULL AND tprz_Id = " + nId));
                    Assert.Equal("Zrealizowana", p.Tekst("lblStanRealizacji"));
                    Assert.Equal(15.00m, p.Wiersz(9).Cells["Cena Detaliczna netto"].Value);
                    // A realised reduction becomes read-only, and its warehouse can no longer be
                    // changed.
                    Assert.True(p.Siatka.Columns[DETAL].ReadOnly);
                    Assert.False(ProgramPomocnik.Pole<Control>(p.Okno, "cbMagazyn").Enabled);
                    // zrealizowanej nie można zmieniać ani zatwierdzić ponownie
                    p.Klik("linkLabel1", Okna.Klik("OK"));
                    // Messages from the second refused click are appended, so Distinct proves that
                    // both links gave the same single message.
                    p.Komunikaty.AddRange(p.Klik("linkLabel2", Okna.Klik("OK")).ToList());
                    Assert.Equal(new[] { "Informacja: Nie można modyfikować zrealizowanej przeceny" }, p.Komunikaty.Distinct());
                    p.Klik("zatwierdźPrzecenęToolStripMenuItem", Okna.Klik("OK"));
                    Assert.Equal("Uwaga: Ta przecena została już zrealizowana", p.Komunikaty.Single());
                }
                finally
                {
                    // Restores item 9's card values and tax rate from the saved string, whatever
                    // the outcome of the test.
                    Wykonaj(string.Format("UPDATE tw_Cena SET tc_CenaNetto1 = {0}, tc_CenaBrutto1 = {1}, tc_Zysk1 = {2}, tc_Narzut1 = {3}, tc_Marza1 = {4} " +
                        "WHERE tc_IdTowar = 9; UPDATE tw__Towar SET tw_IdVatSp = {5} WHERE tw_Id = 9", a));
                }
            }
        }

        [Fact]
        public void ZaznaczWszystkieIOdznacz_WersjaPelnaNaPodmiociePrzykladowym()
        {
            // With this tax number on the company address the program runs as full version, as the
            // asserts below confirm; the sample value is restored in finally.
            Wykonaj("UPDATE adr__Ewid SET adr_NIP = '111-111-11-11' WHERE adr_TypAdresu = 8");
            try
            {
                using (ProgramPomocnik p = new ProgramPomocnik(true, Okna.Klik("No")))
                {
                    Assert.Empty(p.Komunikaty);
                    Assert.False(TworApplication.getInstance().IsDemo());
                    p.NowaPrzecena("Zaznaczanie");
                    // w wersji pełnej kilka towarów naraz
                    p.Klik("linkLabel1", f =>
                    {
                        DataGridView g = Okna.Znajdz<DataGridView>(f);
                        // The full version's picker allows several rows; items 3, 4 and 7 are
                        // selected.
                        foreach (DataGridViewRow r in g.Rows) r.Selected = new[] { 3, 4, 7 }.Contains((int)r.Cells["tw_Id"].Value);
                        Okna.Klik("OK")(f);
                    });
                    Assert.Equal(3, p.Siatka.Rows.Count);
                    ProgramPomocnik.Klik(p.Okno, "lnkSelectAll");
                    Assert.Equal(3, p.Siatka.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Union(
                        p.Siatka.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index)).Distinct().Count());
                    // wiersze zaznaczone nagłówkami odznacza "odznacz wszystkie"
                    p.Siatka.ClearSelection();
                    // Rows are selected through the rows themselves rather than cells, to check
                    // that deselect-all clears row selection too.
                    p.Siatka.Rows[0].Selected = p.Siatka.Rows[2].Selected = true;
                    ProgramPomocnik.Klik(p.Okno, "lnkDeselectAll");
                    Assert.Empty(p.Siatka.SelectedRows);
                }
            }
            finally
            {
                Wykonaj("UPDATE adr__Ewid SET adr_NIP = '725-184-29-64' WHERE adr_TypAdresu = 8");
            }
        }
    }
}
