/*
 * Checks the context menu and shortcut keys of the goods grid in the main price-reduction window,
 * driving it through ProgramPomocnik. Key presses go through the form's protected OnKeyDown,
 * called by reflection. Menu items are clicked with PerformClick. ZOknami answers the dialogs
 * these actions open through an Okna queue, in the order they appear. The second test checks that
 * filter and column settings survive a refresh, and also a close and a new instance that selects
 * the same reduction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Telvotia.Forms;
using Telvotia.Grid;
using Xunit;

namespace Przeceny.Tests
{
    // Menu i klawisze siatki na liście towarów przeceny w oknie głównym (ogólne działanie siatki: TelvotiaSiatkaTesty)
    public class ProgramListaTesty
    {
        // klawisz wciśnięty w oknie głównym (KeyPreview: okno przekazuje go siatce)
        private static void Klawisz(ProgramPomocnik p, Keys klawisze)
        {
            // OnKeyDown is protected, so reflection calls it on the main window. The key then runs
            // through the window's own handling as a real key press would, without needing focus.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p.Okno, new object[] { new KeyEventArgs(klawisze) });
        }

        // akcja z odpowiedziami na otwarte przez nią okna; okna zwalniane po zamknięciu
        private static void ZOknami(Action akcja, params Action<Form>[] odpowiedzi)
        {
            List<Form> lOkna = new List<Form>();
            // Each response is wrapped to record the form it answered. When the using block ends,
            // the Okna timer stops, and only those recorded forms are disposed.
            using (new Okna(odpowiedzi.Select(o => (Action<Form>)(f => { lOkna.Add(f); o(f); })).ToArray())) akcja();
            lOkna.ForEach(f => f.Dispose());
        }

        private static void Menu(ProgramPomocnik p, string strTekst)
        {
            // First throws if no item has exactly this text, and the text includes the shortcut in
            // parentheses.
            p.Siatka.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == strTekst).PerformClick();
        }

        [Fact]
        public void Lista_MenuSiatkiZaMenuProgramu_OdswiezanieKopiowanieSzukanie()
        {
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                // Creates the reduction under this name with goods 1, 3 and 5, and returns its id
                // for the direct SQL update below.
                int nId = p.NowaPrzecena("Lista", 1, 3, 5);
                Assert.Equal(new[] { "Zmień dane podstawowe", "Zmień ceny", "Zmień pola własne", "Zmień stawki VAT", "Zatwierdź przecenę",
                    "Ustawienia - hasło do zatwierdzenia przecen", "----------------", "Parametry listy (CTRL F10)", "Szukaj (CTRL F)",
                    "Filtruj (CTRL F8)", "Kopiuj listę (CTRL X)", "Drukuj listę (CTRL P)", "Odśwież listę (F5)" },
                    p.Siatka.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // kopiowanie: widoczne kolumny z nazwami cen, bez tw_Id i cen bez nazwy
                Menu(p, "Kopiuj listę (CTRL X)");
                string[] aLinie = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.StartsWith("Symbol\tNazwa\tRodzaj\t", aLinie[0]);
                Assert.Contains("\tCena Detaliczna netto - po przecenie\t", aLinie[0]);
                Assert.DoesNotContain("tw_Id", aLinie[0]);
                Assert.DoesNotContain("Cena 4", aLinie[0]);
                Assert.Equal(5, aLinie.Length);
                // odświeżenie (F5) czyta przecenę z bazy połączeniem programu
                Sql.ExecuteCommand("update twsf_PrzecenaTowar set tcf_CenaNetto1 = 70 where tcf_IdTowar = 1 and tcf_IdPrzeceny = " + nId, p.Okno._sqlConn);
                Klawisz(p, Keys.F5);
                Assert.Equal(70m, p.Wiersz(1).Cells["Cena Detaliczna netto - po przecenie"].Value);
                Assert.False(p.Siatka.Columns["tw_Id"].Visible); // kolumny jak przed odświeżeniem
                Assert.True(p.Siatka.Columns["Symbol"].ReadOnly);
                // szukanie (CTRL F) od bieżącego wiersza
                p.Siatka.CurrentCell = p.Wiersz(1).Cells["Symbol"];
                Klawisz(p, Keys.Control | Keys.F);
                // Single requires exactly one search window to be open. The using block disposes
                // it after it is closed.
                using (WyszukiwanieGridForm w = Application.OpenForms.OfType<WyszukiwanieGridForm>().Single())
                {
                    Okna.Znajdz<TworTextBox>(w).Text = "płyn";
                    Okna.Klik("Szukaj dalej")(w);
                    w.Close();
                }
                Assert.Equal(5, (int)p.Siatka.CurrentRow.Cells["tw_Id"].Value);
                // druk (CTRL P): okno drukowania, po OK podgląd bieżącej listy z tytułem przeceny (Mono bez drukarek zgłasza ich brak)
                object oDokument = null;
                Form podglad = null;
                // The responses go in order: OK in the print dialog, then capture the preview form
                // and its document, then OK on the missing-printer message, after which the
                // preview is closed asynchronously.
                ZOknami(() => Klawisz(p, Keys.Control | Keys.P), Okna.Klik("OK"), f => { podglad = f; oDokument = ((PrintPreviewDialog)f).Document; },
                    f => { Okna.Klik("OK")(f); podglad.BeginInvoke((Action)podglad.Close); });
                // The preview must show the grid's own private printDocument, not a copy.
                Assert.Same(typeof(TworGrid).GetField("printDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p.Siatka), oDokument);
                // The title is built as a fixed prefix plus the reduction name.
                Assert.Equal("Przecena: Lista", p.Siatka.m_strTytul);
            }
        }

        [Fact]
        public void Lista_FiltrIParametryListy_ZostajaPoOdswiezeniuIPonownymUruchomieniu()
        {
            // Declared outside the first using block so the second program instance can select the
            // same reduction.
            int nId;
            using (ProgramPomocnik p = new ProgramPomocnik())
            {
                nId = p.NowaPrzecena("Lista - ustawienia", 1, 3, 5);
                // The filter dialog answer: enable the condition, choose the Nazwa field, set
                // operator value 3, enter the text and confirm. After F5, two of the three goods
                // remain.
                ZOknami(() => Klawisz(p, Keys.Control | Keys.F8), f =>
                {
                    Okna.Znajdz<CheckBox>(f).Checked = true;
                    Okna.Znajdz<TworCombobox>(f, c => c.Name == "cbPole").SelectValue("Nazwa");
                    Okna.Znajdz<TworCombobox>(f, c => c.Name == "cbOperator").SelectValue(3);
                    Okna.Znajdz<TworTextBox>(f).Text = "1 l";
                    Okna.Klik("OK")(f);
                });
                Klawisz(p, Keys.F5);
                Assert.Equal(2, p.Siatka.Rows.Count);
                ZOknami(() => Menu(p, "Parametry listy (CTRL F10)"), f =>
                {
                    DataGridView g = Okna.Znajdz<DataGridView>(f);
                    // In the parameters grid, column 0 holds the column name, column 1 its
                    // visibility and column 2 its header text, as Sprawdz checks afterwards.
                    g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Opis").Cells[1].Value = false;
                    g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Nazwa").Cells[2].Value = "Towar";
                    Okna.Klik("OK")(f);
                });
                Klawisz(p, Keys.F5);
                Sprawdz(p);
            }
            // ustawienia listy zapisane przy zamknięciu okna, odczytane po wybraniu przeceny w nowym uruchomieniu
            using (ProgramPomocnik p = new ProgramPomocnik(false))
            {
                // False keeps the registry settings from the first run. button2 opens the
                // reduction chooser, and Wybierz selects the row with the saved id.
                p.Klik("button2", ProgramPomocnik.Wybierz("tprz_Id", nId));
                Sprawdz(p);
            }
        }

        private static void Sprawdz(ProgramPomocnik p)
        {
            // Row order is not part of the check, so ids are sorted before comparing.
            Assert.Equal(new[] { 3, 5 }, p.Siatka.Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["tw_Id"].Value).OrderBy(n => n).ToArray());
            Assert.False(p.Siatka.Columns["Opis"].Visible);
            Assert.Equal("Towar", p.Siatka.Columns["Nazwa"].HeaderText);
        }
    }
}
