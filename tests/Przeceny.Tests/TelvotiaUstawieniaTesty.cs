/*
 * Tests that program settings survive in the current user's registry under a key named after the
 * program. Each test first calls NowyProgram, which sets the application name and wipes that key,
 * so earlier runs leave no values behind. The form tests register controls and grids by name, then
 * show, change and close a form. A fresh instance is then opened to check that the values come
 * back. Modal dialogs are driven through Okna callbacks, which fill in fields and click buttons
 * while the dialog is open.
 */
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.Forms;
using Telvotia.Grid;
using Xunit;

namespace Przeceny.Tests
{
    // Ustawienia w rejestrze (HKCU\Software\Telvotia\<program>): pomocnicy TworApplication, kontrolki i gridy TworForm
    public class TelvotiaUstawieniaTesty
    {
        /// <summary>
        /// Test form whose three controls are registered under names; the test later reads the
        /// checkbox back by that name under the subkey "AdmHasloForm", so the registered name
        /// serves as the registry value name.
        /// </summary>
        private class AdmHasloForm : TworForm
        {
            public TworCheckBox ch = new TworCheckBox();
            public TworTextBox txt = new TworTextBox();
            public TworDateTimePicker dt = new TworDateTimePicker();

            public AdmHasloForm()
            {
                Controls.AddRange(new Control[] { ch, txt, dt });
                AddToControlsHashtable(ch, "chBlokujCeneMaxIstnDost");
                AddToControlsHashtable(txt, "txtOpis");
                AddToControlsHashtable(dt, "dtData");
            }
        }

        /// <summary>
        /// Data is hidden by default and Id totally hidden, so the first check of visible columns
        /// sees only Nazwa and Cena; the grid is registered as "grid" and bound only after Show.
        /// </summary>
        private class ListaForm : TworForm
        {
            public TworGrid grid = new TworGrid();

            public ListaForm()
            {
                TelvotiaSiatkaTesty.Przygotuj(grid);
                grid.AddToHiddenColumns("Data");
                grid.AddToTotallyHiddenColumns("Id");
                Controls.Add(grid);
                AddToGridsHashtable(grid, "grid");
                Show();
                grid.DataSource = TelvotiaSiatkaTesty.Tabela();
            }
        }

        // rejestr HKCU pod Mono leży w ~/.mono/registry i zostaje między uruchomieniami: każdy test zaczyna od czystego klucza
        private static void NowyProgram(string strNazwa)
        {
            // The name is set before deleting so that every later read and write goes to this
            // program's key; passing false to DeleteSubKeyTree makes a missing key no error.
            TworApplication.getInstance().SetName(strNazwa);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Telvotia\" + strNazwa, false);
        }

        [Fact]
        public void TworApplication_ZapisIOdczytWRejestrze()
        {
            TworApplication app = TworApplication.getInstance();
            // zapis przed pierwszym odczytem: klucz programu jeszcze nie istnieje
            NowyProgram("TestPomocnikow");
            app.WriteIntToRegistry("nLimit", 7);
            Assert.Equal(7, app.ReadIntFromRegistry("nLimit", 5));
            // Resetting the key drops the earlier nLimit of 7, so the read below must fall back to
            // the default 5.
            NowyProgram("TestPomocnikow");
            app.WriteStringToRegistry("Baza", "subiekt");
            Assert.Equal("subiekt", app.getBaza());
            Assert.Equal(5, app.ReadIntFromRegistry("nLimit", 5));
            app.WriteIntToRegistry("nLimit", 12);
            app.WriteStringToRegistry("Serwer", "SERWER\\GT");
            // The password is stored scrambled, and getHaslo is expected to return the plain text.
            app.WriteStringToRegistry("Haslo", Utlis.ScramblePass("tajne"));
            Assert.Equal(12, app.ReadIntFromRegistry("nLimit", 5));
            Assert.Equal("SERWER\\GT", app.ReadStringFromRegistry("Serwer", ""));
            Assert.Equal("SERWER\\GT", app.getSerwer());
            Assert.Equal("tajne", app.getHaslo());
            // wartość innego typu daje wartość domyślną
            Assert.Equal(5, app.ReadIntFromRegistry("Serwer", 5));
            // The overload with a window name looks in another subkey, where nothing was written,
            // so the default comes back.
            Assert.Equal("brak", app.ReadStringFromRegistry("txtOpis", "InneOkno", "brak"));
        }

        [Fact]
        public void TworForm_WartosciKontrolekPrzetrwajaZamkniecie()
        {
            NowyProgram("TestOkna");
            using (AdmHasloForm f = new AdmHasloForm())
            {
                f.Show();
                f.ch.Checked = true;
                f.txt.Text = "opis";
                f.dt.SetCurrentVal("20261210");
                // Closing the form is what stores the control values; the read below depends on
                // it.
                f.Close();
            }
            // tak MainForm czyta zaznaczenie z okna AdmHasloForm
            Assert.Equal(1, TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0));
            using (AdmHasloForm f = new AdmHasloForm())
            {
                f.Show();
                Assert.True(f.ch.Checked);
                Assert.Equal("opis", f.txt.Text);
                Assert.Equal("20261210", f.dt.GetCurrentVal());
                f.ch.Checked = false;
                f.Close();
            }
            // Unchecking and closing again overwrites the stored 1 with 0.
            Assert.Equal(0, TworApplication.getInstance().ReadIntFromRegistry("chBlokujCeneMaxIstnDost", "AdmHasloForm", 0));
        }

        /// <summary>
        /// Returns the headers of visible columns in display order, so the assertions see both
        /// hiding and reordering.
        /// </summary>
        private static string[] Kolumny(TworGrid grid)
        {
            return grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.HeaderText).ToArray();
        }

        [Fact]
        public void TworForm_UstawieniaGridaPrzetrwajaOdswiezenieIPonowneOtwarcie()
        {
            NowyProgram("TestGrida");
            using (ListaForm f = new ListaForm())
            {
                Assert.Equal(new[] { "Nazwa", "Cena" }, Kolumny(f.grid));
                // Parametry listy: Data pokazana mimo domyślnego ukrycia i przesunięta na początek, Cena ukryta
                using (new Okna(o =>
                {
                    // Judging by the expected result, dialog rows 0 to 2 stand for Nazwa, Cena and
                    // Data; cell 1 is the visibility flag and cell 2 the header text.
                    DataGridView g = Okna.Znajdz<DataGridView>(o);
                    g.Rows[2].Cells[1].Value = true;
                    g.Rows[1].Cells[1].Value = false;
                    g.Rows[0].Cells[2].Value = "Towar";
                    g.CurrentCell = g.Rows[2].Cells[0];
                    // Two moves up take Data from row 2 to row 0, which puts it first in display
                    // order.
                    Okna.Klik("W górę")(o);
                    Okna.Klik("W górę")(o);
                    Okna.Klik("OK")(o);
                }))
                    f.grid.TworGrid_KeyDown(f.grid, new KeyEventArgs(Keys.Control | Keys.F10));
                Assert.Equal(new[] { "Data", "Towar" }, Kolumny(f.grid));
                // Rebinding the same table must keep the user's column settings.
                f.grid.DataSource = TelvotiaSiatkaTesty.Tabela();
                Assert.Equal(new[] { "Data", "Towar" }, Kolumny(f.grid));
                f.grid.Columns["Nazwa"].Width = 222;
                // Width and descending sort are stored on close; the second form expects Gamma as
                // the first row.
                f.grid.Sort(f.grid.Columns["Nazwa"], System.ComponentModel.ListSortDirection.Descending);
                f.Close();
            }
            using (ListaForm f = new ListaForm())
            {
                Assert.Equal(new[] { "Data", "Towar" }, Kolumny(f.grid));
                Assert.Equal(222, f.grid.Columns["Nazwa"].Width);
                Assert.Equal("Gamma", f.grid.Rows[0].Cells["Nazwa"].Value);
                f.Close();
            }
        }

        [Fact]
        public void TworGrid_NowaKolumnaONumerzeZapisanejKolumny_UstawieniaWczytane()
        {
            NowyProgram("TestKolumn");
            using (Form f = new Form())
            {
                TworGrid grid = new TworGrid();
                // There is no TworForm here, so the grid is given its registry key directly.
                grid.setKeyName(@"Telvotia\TestKolumn\grid");
                f.Controls.Add(grid);
                f.Show();
                grid.DataSource = TelvotiaSiatkaTesty.Tabela();
                grid.Columns["Cena"].HeaderText = "Cena netto";
                grid.SaveColumnSettings();
                // nowa kolumna bez zapisanych ustawień na miejscu 1, które zapisała kolumna Nazwa
                System.Data.DataTable t = TelvotiaSiatkaTesty.Tabela();
                // SetOrdinal(1) puts the unsaved column where Nazwa used to be, so settings are
                // not tied to position.
                t.Columns.Add("Nowa").SetOrdinal(1);
                grid.DataSource = t;
                grid.LoadColumnSettings();
                // The rebinding resets the header, so this passes only if LoadColumnSettings
                // matched Cena despite the shifted ordinals.
                Assert.Equal("Cena netto", grid.Columns["Cena"].HeaderText);
            }
        }

        [Fact]
        public void TworForm_FiltrGridaPrzetrwaPonowneOtwarcie()
        {
            NowyProgram("TestFiltra");
            using (ListaForm f = new ListaForm())
            {
                using (new Okna(o =>
                {
                    // Enables the filter, picks field Cena, operator 6 and value 7; after Ctrl+F8
                    // the grid is expected to show two rows.
                    Okna.Znajdz<CheckBox>(o).Checked = true;
                    Okna.Znajdz<TworCombobox>(o, c => c.Name == "cbPole").SelectValue("Cena");
                    Okna.Znajdz<TworCombobox>(o, c => c.Name == "cbOperator").SelectValue(6);
                    Okna.Znajdz<TworTextBox>(o).Text = "7";
                    Okna.Klik("OK")(o);
                }))
                    f.grid.TworGrid_KeyDown(f.grid, new KeyEventArgs(Keys.Control | Keys.F8));
                Assert.Equal(2, f.grid.Rows.Count);
                f.Close();
            }
            // The second pass opens a form whose filter was loaded rather than set, checking that
            // closing saves it again.
            for (int i = 0; i < 2; i++) // filtr zapisany przy zamknięciu trzyma się także po kolejnym otwarciu
            using (ListaForm f = new ListaForm())
            {
                Assert.Equal(2, f.grid.Rows.Count);
                // Checks the grid's public fields directly, not just the row count.
                Assert.True(f.grid.m_bFilterOn);
                Assert.Equal("Cena", f.grid.m_strFilteredField);
                f.Close();
            }
        }
    }
}
