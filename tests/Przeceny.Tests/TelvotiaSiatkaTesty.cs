/*
 * Exercises TworGrid bound to a small DataTable inside a shown form, with search, filter, copy,
 * list settings and print switched on. Most tests call the grid's KeyDown handler with a shortcut
 * and answer the dialog it opens through Okna handlers. They then check rows, selection, clipboard
 * text, column settings or page counts. Tabela's five rows hold the edge cases: a lowercase name
 * starting like another, a null price, an empty name and two rows sharing a date.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telvotia.Controls;
using Telvotia.Forms;
using Telvotia.Grid;
using Xunit;

namespace Przeceny.Tests
{
    // TworGrid na związanej DataTable, z menu jak w MainForm (szukanie, filtr, kopiowanie, parametry, druk)
    public class TelvotiaSiatkaTesty
    {
        /// <summary>
        /// Extra rows get ids from 100 up, so they never clash with ids 1-5; they make a print run
        /// span several pages.
        /// </summary>
        internal static DataTable Tabela(int nDodatkowych = 0)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Id", typeof(int));
            t.Columns.Add("Nazwa", typeof(string));
            t.Columns.Add("Cena", typeof(decimal));
            t.Columns.Add("Data", typeof(DateTime));
            t.Rows.Add(1, "Alfa", 10.5m, new DateTime(2026, 1, 5));
            t.Rows.Add(2, "Beta", 20m, new DateTime(2026, 3, 1));
            t.Rows.Add(3, "Gamma", 5.25m, new DateTime(2026, 6, 15));
            t.Rows.Add(4, "alfa bis", DBNull.Value, new DateTime(2026, 12, 10));
            t.Rows.Add(5, "", 7m, new DateTime(2026, 3, 1));
            for (int i = 0; i < nDodatkowych; i++)
                t.Rows.Add(100 + i, "Towar " + i, 1m, new DateTime(2026, 1, 1));
            return t;
        }

        internal static void Przygotuj(TworGrid grid)
        {
            grid.Dock = DockStyle.Fill;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.m_strColId = "Id";
            grid.m_strTytul = "Towary";
            // m_strColId names the column whose values GetSelectedId returns and by which
            // selection is kept.
            grid.m_bEnableMenu = grid.m_bEnableSearch = grid.m_bEnableFilter = grid.m_bEnableCopy = grid.m_bEnablePrint = true;
            grid.Initialize();
        }

        private static Form Okno(out TworGrid grid, int nDodatkowych = 0)
        {
            Form f = new Form();
            grid = new TworGrid();
            Przygotuj(grid);
            f.Controls.Add(grid);
            f.Show();
            grid.DataSource = Tabela(nDodatkowych);
            return f;
        }

        private static void Klawisz(TworGrid grid, Keys klawisze)
        {
            // Calls the KeyDown handler directly instead of sending a key press, so the grid needs
            // no focus.
            grid.TworGrid_KeyDown(grid, new KeyEventArgs(klawisze));
        }

        private static int[] Zaznaczone(TworGrid grid)
        {
            // Ids of the selected rows, sorted, so the result doesn't depend on the order the grid
            // lists them.
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["Id"].Value).OrderBy(n => n).ToArray();
        }

        // Filtr przez FilterForm (CTRL F8): włącza, wybiera pole i operator, wpisuje wartość (data: rrrrmmdd), OK
        private static void Filtruj(TworGrid grid, string strPole, int nOperator, string strWartosc)
        {
            using (new Okna(f =>
            {
                Okna.Znajdz<CheckBox>(f).Checked = true;
                Okna.Znajdz<TworCombobox>(f, c => c.Name == "cbPole").SelectValue(strPole);
                Okna.Znajdz<TworCombobox>(f, c => c.Name == "cbOperator").SelectValue(nOperator);
                // A date field has its own picker, fed as eight-digit text; other fields use the
                // text box.
                if (strPole == "Data")
                    Okna.Znajdz<TworDateTimePicker>(f).SetCurrentVal(strWartosc);
                else
                    Okna.Znajdz<TworTextBox>(f).Text = strWartosc;
                Okna.Klik("OK")(f);
            }))
                Klawisz(grid, Keys.Control | Keys.F8);
        }

        /// <summary>
        /// Traced on Tabela: operator 1 with "Beta" keeps 1 row and with "" the empty name; 2 with
        /// "alfa" keeps Alfa and alfa bis, so case is ignored; 3 with "a" keeps all four non-empty
        /// names. For prices and dates, 4 to 8 keep equal, lower, higher, lower-or-equal and
        /// higher-or-equal values, e.g. prices at most 7 are 5.25 and 7. The null price never
        /// matches, and "10.5" works like "10,5".
        /// </summary>
        [Theory]
        [InlineData("Nazwa", 1, "Beta", 1)]
        [InlineData("Nazwa", 2, "alfa", 2)]
        [InlineData("Nazwa", 3, "a", 4)]
        [InlineData("Nazwa", 1, "", 1)] // puste pole tekstu: wiersze z pustą nazwą
        [InlineData("Cena", 4, "5,25", 1)]
        [InlineData("Cena", 5, "10,5", 2)]
        [InlineData("Cena", 6, "7", 2)]
        [InlineData("Cena", 7, "7", 2)]
        [InlineData("Cena", 8, "10.5", 2)]
        [InlineData("Cena", 4, "", 5)] // puste pole liczby: filtra nie da się zbudować, lista bez zmian
        [InlineData("Data", 4, "20260301", 2)]
        [InlineData("Data", 5, "20260301", 1)]
        [InlineData("Data", 6, "20260301", 2)]
        [InlineData("Data", 7, "20260301", 3)]
        [InlineData("Data", 8, "20260301", 4)]
        public void Filtr_KazdyOperator_ZostawiaPasujaceWiersze(string strPole, int nOperator, string strWartosc, int nWierszy)
        {
            using (Okno(out TworGrid grid))
            {
                Filtruj(grid, strPole, nOperator, strWartosc);
                Assert.Equal(nWierszy, grid.Rows.Count);
                // m_bFilterOn is true even when an empty number leaves the list unchanged.
                Assert.True(grid.m_bFilterOn);
            }
        }

        [Fact]
        public void Filtr_Data_ZostajePoPonownymOtwarciu()
        {
            using (Okno(out TworGrid grid))
            {
                Filtruj(grid, "Data", 6, "20260301");
                Assert.Equal(2, grid.Rows.Count);
                // okno filtra otwarte ponownie pokazuje datę filtra: OK bez zmian zostawia te same wiersze
                using (new Okna(Okna.Klik("OK")))
                    Klawisz(grid, Keys.Control | Keys.F8);
                Assert.Equal(2, grid.Rows.Count);
            }
        }

        [Fact]
        public void Szukanie_DalejIWstecz_PrzezOknoWyszukiwania()
        {
            using (Okno(out TworGrid grid))
            {
                grid.CurrentCell = grid.Rows[0].Cells[1];
                Klawisz(grid, Keys.Control | Keys.F);
                WyszukiwanieGridForm w = Application.OpenForms.OfType<WyszukiwanieGridForm>().Single();
                Okna.Znajdz<TworTextBox>(w).Text = "ALFA";
                // From row 0, "ALFA" searching forward finds "alfa bis" in row 3, ignoring case,
                // and searching backward from there finds "Alfa" in row 0.
                Okna.Klik("Szukaj dalej")(w);
                Assert.Equal(3, grid.CurrentCell.RowIndex);
                Okna.Klik("Szukaj wstecz")(w);
                Assert.Equal(0, grid.CurrentCell.RowIndex);
                w.Close();
                // ukrytej kolumny nie przeszukuje, F3 szuka dalej tą samą frazą
                grid.Columns["Id"].Visible = false;
                // With Id hidden, the only cell holding "4" is out of reach, so F3 leaves the
                // current cell on row 0.
                grid.m_strSearchPhrase = "4";
                Klawisz(grid, Keys.F3);
                Assert.Equal(0, grid.CurrentCell.RowIndex);
            }
        }

        [Fact]
        public void Selekcja_ZachowanaPoPonownymWiazaniuIFiltrze()
        {
            using (Okno(out TworGrid grid))
            {
                grid.ClearSelection();
                grid.Rows[1].Selected = true;
                grid.Rows[3].Selected = true;
                // Records the selected ids 2 and 4; after a new table sorted by Id descending is
                // bound, PrzywrocSelekcje selects them again by id although their positions moved.
                grid.ZachowajSelekcje();
                DataTable t = Tabela();
                t.DefaultView.Sort = "Id DESC";
                grid.DataSource = t;
                grid.PrzywrocSelekcje();
                Assert.Equal(new[] { 2, 4 }, Zaznaczone(grid));
                // With two rows selected, GetSelectedId returns -1.
                Assert.Equal(-1, grid.GetSelectedId());
                // Names containing "e" leave only Beta, so the selection shrinks to id 2 and
                // GetSelectedId returns it.
                Filtruj(grid, "Nazwa", 3, "e");
                Assert.Equal(new[] { 2 }, Zaznaczone(grid));
                Assert.Equal(2, grid.GetSelectedId());
            }
        }

        [Fact]
        public void Kopiowanie_WidoczneKolumnyDoSchowka()
        {
            using (Okno(out TworGrid grid))
            {
                grid.Columns["Id"].Visible = false;
                Klawisz(grid, Keys.Control | Keys.X);
                // The header lists the visible columns, each followed by a tab, then one line per
                // row, and the split leaves an empty part after the last line break: 1 + 5 + 1 =
                // 7. aLinie[2] is the second data row, Beta.
                string[] aLinie = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.Equal("Nazwa\tCena\tData\t", aLinie[0]);
                Assert.StartsWith("Beta\t20\t", aLinie[2]);
                Assert.Equal(7, aLinie.Length);
            }
        }

        [Fact]
        public void FormatyKolumnISumaKolumny()
        {
            using (Okno(out TworGrid grid))
            {
                grid.SetCurrencyColumn("Cena");
                // SetIloscCalk gives the column the integer format n0; SetCurrencyColumn formats
                // n2 and aligns right, and an unknown name such as "Brak" is ignored without
                // error.
                grid.SetIloscCalk("Id");
                Assert.Equal(10.5m.ToString("n2"), grid.Rows[0].Cells["Cena"].FormattedValue);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, grid.Columns["Cena"].DefaultCellStyle.Alignment);
                Assert.Equal("n0", grid.Columns["Id"].DefaultCellStyle.Format);
                grid.SetCurrencyColumn("Brak");
                // wiersz z NULL pominięty, nieznana kolumna daje 0
                Assert.Equal(42.75m, grid.SumaKolumny("Cena"));
                Assert.Equal(0m, grid.SumaKolumny("Brak"));
                Filtruj(grid, "Cena", 6, "7");
                Assert.Equal(30.5m, grid.SumaKolumny("Cena"));
            }
        }

        [Fact]
        public void ParametryListy_ZmieniajaKolumnyGrida()
        {
            using (Okno(out TworGrid grid))
            {
                using (new Okna(f =>
                {
                    DataGridView g = Okna.Znajdz<DataGridView>(f);
                    // The settings grid has one row per column: cell 0 is the name, 1 visibility,
                    // 2 header text, 3 alignment and 4 format.
                    DataGridViewRow r = g.Rows.Cast<DataGridViewRow>().First(x => (string)x.Cells[0].Value == "Cena");
                    r.Cells[1].Value = false;
                    r.Cells[2].Value = "Cena netto";
                    r.Cells[3].Value = "do prawej";
                    r.Cells[4].Value = "n3";
                    g.CurrentCell = g.Rows.Cast<DataGridViewRow>().First(x => (string)x.Cells[0].Value == "Data").Cells[0];
                    // Moving Data up twice turns Id, Nazwa, Cena, Data into Id, Data, Nazwa, Cena,
                    // checked through DisplayIndex.
                    Okna.Klik("W górę")(f);
                    Okna.Klik("W górę")(f);
                    Okna.Klik("OK")(f);
                }))
                    Klawisz(grid, Keys.Control | Keys.F10);
                DataGridViewColumn c = grid.Columns["Cena"];
                Assert.False(c.Visible);
                Assert.Equal("Cena netto", c.HeaderText);
                Assert.Equal("n3", c.DefaultCellStyle.Format);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, c.DefaultCellStyle.Alignment);
                Assert.Equal(new[] { "Id", "Data", "Nazwa", "Cena" },
                    grid.Columns.Cast<DataGridViewColumn>().OrderBy(x => x.DisplayIndex).Select(x => x.Name).ToArray());
            }
        }

        // Mono bez drukarki nie wykona PrintDocument.Print() (InvalidPrinterException), więc strony wywołujemy jak kontroler
        // wydruku: BeginPrint, potem PrintPage, dopóki HasMorePages, na arkuszu A4 (1/100 cala, marginesy 1 cal)
        private static int Strony(TworGrid grid)
        {
            // The grid's PrintDocument is private, so it is read by reflection, and its protected
            // OnBeginPrint and OnPrintPage are invoked directly.
            PrintDocument doc = (PrintDocument)typeof(TworGrid).GetField("printDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(PrintDocument).GetMethod("OnBeginPrint", bf).Invoke(doc, new object[] { new PrintEventArgs() });
            int nStron = 0;
            // 827 × 1169 at 100 units per inch is an A4 sheet; the margin rectangle leaves 100 on
            // each side.
            using (Bitmap b = new Bitmap(827, 1169))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.PageUnit = GraphicsUnit.Display;
                PrintPageEventArgs e;
                do
                {
                    // A fresh PrintPageEventArgs per page, since the handler sets HasMorePages on
                    // it; the 100-page cap stops a run whose handler never clears it.
                    e = new PrintPageEventArgs(g, new Rectangle(100, 100, 627, 969), new Rectangle(0, 0, 827, 1169), null);
                    typeof(PrintDocument).GetMethod("OnPrintPage", bf).Invoke(doc, new object[] { e });
                    nStron++;
                } while (e.HasMorePages && nStron < 100);
            }
            return nStron;
        }

        [Fact]
        public void Drukowanie_DlugaListaNaWieluStronach()
        {
            using (Okno(out TworGrid grid, 200))
            {
                int nStron = Strony(grid);
                // 205 rows must spread over several pages; the wide range keeps the test
                // independent of row height and font.
                Assert.InRange(nStron, 4, 20);
                grid.DataSource = Tabela();
                // A second run with five rows fits on one page, so nothing from the first run's
                // paging carries over.
                Assert.Equal(1, Strony(grid));
            }
        }
    }
}
