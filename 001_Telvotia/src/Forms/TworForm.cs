/*
 * Base form that keeps per-user state in the registry under Software\Telvotia\<application
 * name>\<form name>. Derived forms register controls, database combos and grids by name.
 * Registered control values are read in OnLoad and written in OnFormClosed, and grid settings and
 * widths are saved on close. For grids, the form listens to DataBindingComplete and ColumnRemoved
 * to reapply settings after each new DataSource. The first binding takes settings from the
 * registry, and later bindings take them from the columns that were just removed. _strFormName
 * must be final before AddToGridsHashtable, because the grid key is built from it at that call.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
using Telvotia.Controls;
using Telvotia.Grid;

namespace Telvotia.Forms
{
    /// <summary>
    /// Bazowe okno programów Telvotia: połączenie z bazą, kontrolki i gridy,
    /// których ustawienia są pamiętane w rejestrze (Software\Telvotia\nazwa programu\_strFormName)
    /// </summary>
    public class TworForm : Form
    {
        public SqlConnection _sqlConn;
        protected string _strFormName;
        protected bool _bDataInitialized = false;
        /// <summary>
        /// The name given at registration is also the registry value name used for the control.
        /// </summary>
        protected Hashtable _tworControls = new Hashtable();
        protected Hashtable _tworDynCombos = new Hashtable();
        protected Hashtable _tworGrids = new Hashtable();
        /// <summary>
        /// This and the next two tables hold per-grid state keyed by the grid object. They store
        /// the grid's key path below Software, the columns removed since settings were last
        /// applied, and the last DataSource they were applied for.
        /// </summary>
        private Hashtable m_KluczeGridow = new Hashtable();
        private Hashtable m_UsunieteKolumny = new Hashtable();
        private Hashtable m_ZrodlaGridow = new Hashtable();

        public TworForm()
        {
            _strFormName = this.GetType().Name;
        }

        public void SetConnection(SqlConnection sqlConn)
        {
            _sqlConn = sqlConn;
        }

        public void AddToControlsHashtable(TworControl control, string strName)
        {
            _tworControls[strName] = control;
        }

        public void AddToDynCombosHashtable(TworDBComboBox combo, string strName)
        {
            _tworDynCombos[strName] = combo;
        }

        public void AddToGridsHashtable(TworGrid grid, string strName)
        {
            _tworGrids[strName] = grid;
            // For form F and name L the path is Telvotia\<application name>\F\L, which
            // UstawKolejnoscZRejestru later opens under Software.
            m_KluczeGridow[grid] = "Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + _strFormName + "\\" + strName;
            grid.setKeyName(m_KluczeGridow[grid].ToString());
            // pod Mono każde nowe DataSource tworzy kolumny od nowa - ustawienia nakładamy po każdym wiązaniu danych
            grid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.grid_DataBindingComplete);
            m_UsunieteKolumny[grid] = new Hashtable();
            grid.ColumnRemoved += new DataGridViewColumnEventHandler(this.grid_ColumnRemoved);
        }

        // .NET przy nowym DataSource zachowuje pasujące kolumny, Mono tworzy je od nowa - zapamiętujemy usunięte
        private void grid_ColumnRemoved(object sender, DataGridViewColumnEventArgs e)
        {
            ((Hashtable)m_UsunieteKolumny[sender])[e.Column.Name] = e.Column;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so a form that never saved anything reads no
        /// values instead of failing.
        /// </summary>
        private RegistryKey KluczFormy()
        {
            return Registry.CurrentUser.CreateSubKey("Software\\Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + _strFormName);
        }

        protected virtual void LoadData()
        {
            WczytajKontrolki();
        }

        private void WczytajKontrolki()
        {
            try
            {
                RegistryKey rkObj = KluczFormy();
                foreach (DictionaryEntry de in _tworControls)
                {
                    object oValue = rkObj.GetValue(de.Key.ToString());
                    if (oValue != null)
                        ((TworControl)de.Value).SetCurrentVal(oValue);
                }
                rkObj.Close();
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd odczytu ustawień okna " + _strFormName + ": " + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

        protected virtual void LateLoadData()
        {
        }

        private void SaveData()
        {
            try
            {
                RegistryKey rkObj = KluczFormy();
                foreach (DictionaryEntry de in _tworControls)
                {
                    object oValue = ((TworControl)de.Value).GetCurrentVal();
                    // Integers are stored as DWORD values and any other non-null value as its
                    // string. Null values are skipped and leave the old entry in place.
                    if (oValue is int)
                        rkObj.SetValue(de.Key.ToString(), oValue);
                    else if (oValue != null)
                        rkObj.SetValue(de.Key.ToString(), oValue.ToString());
                }
                rkObj.Close();
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd zapisu ustawień okna " + _strFormName + ": " + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }

            // Each grid saves inside its own try, so one failing grid does not stop the others
            // from saving.
            foreach (TworGrid grid in _tworGrids.Values)
            {
                try
                {
                    grid.SaveColumnSettings();
                    grid.SaveColumnsWidth();
                }
                catch (Exception e)
                {
                    TworLog.getInstance().SimpleWriteToLogAppend("Błąd zapisu ustawień listy " + grid.Name + ": " + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                }
            }
        }

        private void grid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            TworGrid grid = (TworGrid)sender;
            // sortowanie i filtr wiążą ponownie to samo źródło - ustawienia nakładamy tylko po nowym DataSource
            if (grid.DataSource == m_ZrodlaGridow[grid])
                return;
            bool bPierwsze = m_ZrodlaGridow[grid] == null;
            m_ZrodlaGridow[grid] = grid.DataSource;
            try
            {
                Hashtable usuniete = (Hashtable)m_UsunieteKolumny[grid];
                // Defaults are reloaded on the first binding, or when the rebinding removed
                // columns and therefore recreated them.
                if (bPierwsze || usuniete.Count > 0)
                    grid.LoadDefaultSettings();
                if (bPierwsze)
                {
                    // pierwsze wiązanie: ustawienia zapisane w rejestrze
                    grid.LoadColumnSettings();
                    UstawKolejnoscZRejestru(grid);
                    grid.LoadColumnsWidth();
                }
                else
                {
                    // odświeżenie: kolumny i filtr takie, jakie były przed nim
                    foreach (DataGridViewColumn c in grid.Columns)
                    {
                        // Columns that were kept rather than recreated are absent from the table
                        // and keep their current state.
                        DataGridViewColumn stara = (DataGridViewColumn)usuniete[c.Name];
                        if (stara == null)
                            continue;
                        c.Visible = stara.Visible;
                        c.ReadOnly = stara.ReadOnly;
                        c.Width = stara.Width;
                        c.HeaderText = stara.HeaderText;
                        c.DefaultCellStyle = stara.DefaultCellStyle;
                    }
                    if (usuniete.Count > 0)
                        UstawKolejnoscZRejestru(grid);
                    // The filter phrase is reapplied to the default view of the new source, which
                    // is cast to a DataTable.
                    if (grid.m_bFilterOn)
                        ((System.Data.DataTable)grid.DataSource).DefaultView.RowFilter = grid.m_strFilterPhrase;
                }
                // The table is cleared so that the next binding sees only the columns removed by
                // that binding.
                usuniete.Clear();
            }
            catch (Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd ustawień listy " + grid.Name + ": " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
            finally
            {
                // Running in finally keeps totally hidden columns hidden even when applying
                // settings failed.
                grid.HideTotallyHidden();
            }
        }

        private void UstawKolejnoscZRejestru(TworGrid grid)
        {
            RegistryKey rkGrid = Registry.CurrentUser.CreateSubKey("Software\\" + m_KluczeGridow[grid]);
            DataGridViewColumn[] aKolumny = new DataGridViewColumn[grid.Columns.Count];
            int[] aNumery = new int[aKolumny.Length];
            grid.Columns.CopyTo(aKolumny, 0);
            for (int i = 0; i < aKolumny.Length; i++)
                using (RegistryKey rkKolumna = rkGrid.CreateSubKey(aKolumny[i].Name))
                    aNumery[i] = (int)rkKolumna.GetValue("DisplayIndex", aKolumny[i].DisplayIndex);
            rkGrid.Close();
            // The stored numbers act as keys for sorting the columns. The sort is not stable, so
            // columns with equal numbers may come out in any order.
            Array.Sort(aNumery, aKolumny);
            UstawKolejnoscKolumn(aKolumny);
        }

        // Mono nie przesuwa pozostałych kolumn przy zmianie DisplayIndex (przy równych numerach wygrywa kolejność dodania kolumny),
        // dlatego kolumny w żądanej kolejności przenosimy po kolei na koniec
        protected static void UstawKolejnoscKolumn(DataGridViewColumn[] aKolumny)
        {
            foreach (DataGridViewColumn c in aKolumny)
            {
                // Example with four columns: each column in turn is set to index 3. Earlier ones
                // shift left, so the array order becomes the display order from 0 to 3.
                int nOstatni = c.DataGridView.Columns.Count - 1;
                c.DisplayIndex = nOstatni;
                if (c.DisplayIndex != nOstatni)
                    c.DisplayIndex = nOstatni + 1;
            }
        }

        /// <summary>
        /// F1 opens the about dialog modally with this form's connection and the application
        /// version, then disposes it. Other keys do nothing here.
        /// </summary>
        public virtual void ProcessKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                OProgramieForm oProgramF = new OProgramieForm();
                oProgramF.Text = TworApplication.getInstance().GetName() + " - informacje";
                oProgramF.SetConnection(_sqlConn);
                oProgramF.lblWersja.Text = TworApplication.getInstance().GetVersion();
                oProgramF.ShowDialog();
                oProgramF.Dispose();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Values are applied after base.OnLoad, which raises Load, so the Load handlers of
            // derived forms run before the registry values land. _bDataInitialized turns true only
            // after that.
            WczytajKontrolki();
            _bDataInitialized = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SaveData();
            base.OnFormClosed(e);
        }
    }
}
