/*
 * Checks, against a connection to the sample Subiekt database, that controls fill themselves from
 * SQL. These are a grid whose query placeholders take values from registered controls, combo boxes
 * and a checked-list form filled by query, and the importer that builds field captions. xUnit
 * creates a new class instance for each test, so every test gets its own connection from the field
 * initializer, and Dispose closes it. A query that fails is expected to leave the fixed items or
 * the previous rows in place and to add an entry to UstawieniaBazy.Bledy().
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.Forms;
using Telvotia.Grid;
using Xunit;

namespace Przeceny.Tests
{
    // Kontrolki wypełniane z bazy Subiekta: lista (TworGrid), comboboksy, lista wyboru, nazwy pól importu
    public class BazaKontrolkiTesty : IDisposable
    {
        private readonly SqlConnection _sqlConn = Baza.Otworz();

        public void Dispose()
        {
            _sqlConn.Close();
        }

        private static string[] Symbole(TworGrid grid)
        {
            // Reads the symbol column in current display order, so the result reflects sorting;
            // the cast assumes tw_Symbol values are strings.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["tw_Symbol"].Value).ToArray();
        }

        [Fact]
        public void TworGrid_RefreshGrid_PodstawiaKontrolkiZachowujeSortowanieISelekcje()
        {
            using (Form f = new Form())
            {
                // m_strColId names the id column that GetSelectedId reads and by which the
                // selection is matched after a refresh.
                TworGrid grid = new TworGrid { Dock = DockStyle.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect, m_strColId = "tw_Id" };
                TworCombobox cbGrupa = new TworCombobox();
                f.Controls.Add(grid);
                f.Controls.Add(cbGrupa);
                cbGrupa.AddItem("(dowolna)", -1);
                cbGrupa.AddItem("Artykuły spożywcze", 3);
                cbGrupa.SelectValue(3);
                // Registers the combo under #GRUPA#; the query uses it twice, so value -1 makes
                // the second condition true and returns every product.
                grid.AddToControlsHashtable(cbGrupa, "#GRUPA#");
                grid.SetQuery("SELECT tw_Id, tw_Symbol, tw_Nazwa FROM tw__Towar WHERE tw_IdGrupa = #GRUPA# OR #GRUPA# = -1 ORDER BY tw_Id");
                f.Show();
                grid.RefreshGrid(_sqlConn);
                Assert.Equal(new[] { "KAW-001", "HER-002", "CHL-007" }, Symbole(grid));
                // Descending by symbol, group 3 shows KAW-001, HER-002, CHL-007, so row 1 is
                // HER-002, whose id is 2.
                grid.Sort(grid.Columns["tw_Symbol"], System.ComponentModel.ListSortDirection.Descending);
                grid.ClearSelection();
                grid.Rows[1].Selected = true;
                Assert.Equal(2, grid.GetSelectedId());

                // Switching to -1 and refreshing must keep the descending sort on tw_Symbol and
                // reselect the row with id 2, even though it now sits at a different position
                // among nine rows.
                cbGrupa.SelectValue(-1);
                grid.RefreshGrid(_sqlConn);
                Assert.Equal(new[] { "WOD-004", "TRN-008", "SOK-003", "SKR-009", "PRO-006", "PLY-005", "KAW-001", "HER-002", "CHL-007" }, Symbole(grid));
                Assert.Equal(System.Windows.Forms.SortOrder.Descending, grid.SortOrder);
                Assert.Equal(new[] { 2 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["tw_Id"].Value).ToArray());

                // bez limitu czasu: dane bez sortowania; błędne zapytanie zostawia listę i trafia do logu
                cbGrupa.SelectValue(3);
                grid.RefreshGridNoTimeout(_sqlConn);
                Assert.Equal(new[] { "KAW-001", "HER-002", "CHL-007" }, Symbole(grid));
                grid.SetQuery("SELECT tw_Id FROM tw_BrakTabeli WHERE tw_IdGrupa = #GRUPA#");
                grid.RefreshGrid(_sqlConn);
                Assert.Equal(3, grid.Rows.Count);
                // The logged text ends with @p0 in place of #GRUPA#, showing that the control
                // value is sent as a parameter and not spliced into the SQL.
                Assert.Contains(UstawieniaBazy.Bledy(), s => s.EndsWith("SELECT tw_Id FROM tw_BrakTabeli WHERE tw_IdGrupa = @p0"));

                // wpisany tekst trafia do zapytania jako wartość, w nazwie kolumny jako tekst
                TworTextBox txtSymbol = new TworTextBox { Text = "HER-002" };
                grid.AddToControlsHashtable(txtSymbol, "#SYMBOL#");
                grid.SetQuery("SELECT tw_Id, tw_Symbol, tw_Nazwa AS [Nazwa #SYMBOL#] FROM tw__Towar WHERE tw_Symbol = #SYMBOL#");
                grid.RefreshGrid(_sqlConn);
                Assert.Equal(new[] { "HER-002" }, Symbole(grid));
                // Inside a bracketed alias the placeholder becomes literal text, so the column is
                // named after the current text box value.
                Assert.NotNull(grid.Columns["Nazwa HER-002"]);
                txtSymbol.Text = "KAW-001";
                grid.RefreshGridNoTimeout(_sqlConn);
                Assert.Equal(new[] { "KAW-001" }, Symbole(grid));
            }
        }

        private static string[] Pozycje(ComboBox cb)
        {
            // Caption and value are joined so that one array assertion checks both.
            return cb.Items.Cast<ControlItem>().Select(ci => ci.Caption + "=" + ci.Value).ToArray();
        }

        [Fact]
        public void Comboboksy_WypelnianeZBazy()
        {
            TworDBComboBox cbVat = new TworDBComboBox();
            cbVat.SetConnection(_sqlConn);
            cbVat.FillWithQuery("SELECT vat_Id, vat_Nazwa FROM sl_StawkaVAT ORDER BY vat_Id", "vat_Id", "vat_Nazwa", "(dowolna)", "(brak)");
            // The two extra captions come first with values -1 and 0, ahead of the query rows; the
            // current value starts at the first one, -1.
            Assert.Equal(new[] { "(dowolna)=-1", "(brak)=0", "23%=1", "8%=2", "5%=3", "0%=4" }, Pozycje(cbVat));
            Assert.Equal(-1, cbVat.GetCurrentVal());
            cbVat.SelectValue(3);
            Assert.Equal("5%", cbVat.Text);

            MagazynComboBox cbMagazyn = new MagazynComboBox();
            cbMagazyn.SetConnection(_sqlConn);
            cbMagazyn.Fill();
            Assert.Equal(new[] { "(wszystkie)=-1", "Magazyn główny=1", "Sklep=2" }, Pozycje(cbMagazyn));
            GrupaTwComboBox cbGrupa = new GrupaTwComboBox();
            cbGrupa.SetConnection(_sqlConn);
            cbGrupa.FillBezDowolnego();
            // FillBezDowolnego adds no -1 entry; items come ordered by name, and the first, id 3,
            // becomes the current value.
            Assert.Equal(new[] { "Artykuły spożywcze=3", "Chemia gospodarcza=4", "Napoje=2", "Podstawowa=1" }, Pozycje(cbGrupa));
            Assert.Equal(3, cbGrupa.GetCurrentVal());
            CechaTwComboBox cbCecha = new CechaTwComboBox();
            cbCecha.SetConnection(_sqlConn);
            cbCecha.FillBezDowolnego();
            Assert.Equal(new[] { "Nowość=2", "Promocja=1", "Wyprzedaż=3" }, Pozycje(cbCecha));

            // błąd zapytania: zostają pozycje stałe, błąd w logu
            cbVat.FillWithQuery("SELECT vat_Id, vat_Nazwa FROM sl_BrakStawek", "vat_Id", "vat_Nazwa", "(dowolna)", "");
            Assert.Equal(new[] { "(dowolna)=-1" }, Pozycje(cbVat));
            Assert.Contains(UstawieniaBazy.Bledy(), s => s.Contains("sl_BrakStawek"));
        }

        [Fact]
        public void TworCheckBoxForm_FillWithQuery_ListaGrup()
        {
            using (TworCheckBoxForm f = new TworCheckBoxForm("GrupyForm", "Grupy"))
            {
                f.SetConnection(_sqlConn);
                f.FillWithQuery("SELECT grt_Id, grt_Nazwa FROM sl_GrupaTw ORDER BY grt_Id", "grt_Id", "grt_Nazwa", "(dowolna)", "(brak)");
                CheckedListBox chBox = Okna.Znajdz<CheckedListBox>(f);
                Assert.Equal(new[] { "(dowolna)", "(brak)", "Podstawowa", "Napoje", "Artykuły spożywcze", "Chemia gospodarcza" },
                    chBox.Items.Cast<ControlItem>().Select(ci => ci.Caption).ToArray());
                // After filling, only the first entry, "(dowolna)", is checked.
                Assert.Equal(new[] { 0 }, chBox.CheckedIndices.Cast<int>().ToArray());
                // The current value is a parenthesised id list; ids 2 and 4 check Napoje and
                // Chemia gospodarcza, -999999 matches no row, and the string still comes back
                // unchanged from GetCurrentVal.
                f.SetCurrentVal("(2,4,-999999)");
                Assert.Equal("(2,4,-999999)", f.GetCurrentVal());
                Assert.Equal(new[] { "Napoje", "Chemia gospodarcza" }, f.m_SelectedStrings);
            }
        }

        [Fact]
        public void ImporterClass_InitTowary_NazwyPolWlasnychICenZParametrow()
        {
            ImporterClass imp = new ImporterClass();
            imp.InitTowary(_sqlConn);
            // _Towary maps column names to captions; only custom fields and price levels defined
            // in the database appear, for 18 entries in all.
            Assert.Equal("Pole własne Kolor", imp._Towary["tw_Pole1"]);
            Assert.Equal("Pole własne Kraj pochodzenia", imp._Towary["tw_Pole2"]);
            Assert.Equal("Pole własne Uwagi", imp._Towary["tw_Pole3"]);
            Assert.False(imp._Towary.ContainsKey("tw_Pole4"));
            Assert.Equal("Cena Detaliczna netto", imp._Towary["tc_CenaNetto1"]);
            Assert.Equal("Cena Hurtowa brutto", imp._Towary["tc_CenaBrutto2"]);
            Assert.Equal("Cena Specjalna netto", imp._Towary["tc_CenaNetto3"]);
            Assert.False(imp._Towary.ContainsKey("tc_CenaNetto4"));
            Assert.Equal(18, imp._Towary.Count);
        }
    }
}
