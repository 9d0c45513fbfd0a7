/*
 * A DataGridView that loads its rows from a SQL query and adds search, filtering, clipboard copy,
 * printing, refresh and an optional context menu, with column layout and filter state kept under
 * HKCU\Software in the registry. SetQuery stores query text with placeholder keys, and
 * AddToControlsHashtable maps each key to a TworControl. RefreshGrid turns each key into an @pN
 * parameter, fills a DataTable, binds it, and restores the previous sort and the selected rows by
 * the integer id column named in m_strColId. The m_bEnable* flags must be set before Initialize,
 * which builds the print objects and menu items only for the flags on at that moment. setKeyName
 * must run before any registry method, and the filter and column loaders need a DataTable already
 * bound.
 */
namespace Telvotia.Grid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Collections;
    using Printing.DataGridViewPrint.DotNet2.Tools;
    using Microsoft.Win32;
    using Telvotia.Controls;
    using Telvotia.Forms;

    public partial class TworGrid : DataGridView
    {
        /// <summary>
        /// Name of the subkey under HKCU\Software that holds widths, sort, filter and per-column
        /// settings; every Save/Load method builds its registry path from it.
        /// </summary>
        private string _keyName;

        /// <summary>
        /// Query text with the placeholder keys still in it; refreshes substitute into a local
        /// copy, so every refresh starts again from these placeholders.
        /// </summary>
        private string _strQuery;

        /// <summary>
        /// Phrase for F3 and Ctrl+Shift+F3; an empty string makes both searches return at once, and
        /// a null one makes IndexOf throw, which their catch blocks swallow.
        /// </summary>
        public string m_strSearchPhrase;

        /// <summary>
        /// Title passed to the print provider as the printed title block.
        /// </summary>
        public string m_strTytul;

        /// <summary>
        /// Name of the column holding each row's integer id, used by GetSelectedId and the
        /// selection save/restore; with the default empty name the cell lookup throws, so those
        /// methods fall back to -1 or do nothing.
        /// </summary>
        public string m_strColId;

        /// <summary>
        /// Connection used by F5, the refresh menu item and the info form; SetConnection assigns
        /// it.
        /// </summary>
        private SqlConnection _sqlConn;

        /// <summary>
        /// Column names that LoadDefaultSettings hides.
        /// </summary>
        public ArrayList _hiddenColumns;

        /// <summary>
        /// Column names that HideTotallyHidden hides, kept apart so they can be hidden again after
        /// saved settings are applied.
        /// </summary>
        public ArrayList _totallyHiddenColumns;

        /// <summary>
        /// Saved as FilterOn; when true, LoadFilterSettings applies m_strFilterPhrase as the row
        /// filter.
        /// </summary>
        public bool m_bFilterOn;

        /// <summary>
        /// These four round-trip through the registry as FilteredField, FilterOperator, FilterValue
        /// and FilterPhrase; m_strFilterPhrase is the only one this class applies to the data, as a
        /// DataView RowFilter expression.
        /// </summary>
        public string m_strFilteredField;
        public int m_nFilterOperator;
        public string m_strFilterValue;
        public string m_strFilterPhrase;

        /// <summary>
        /// Search, print, refresh and filter flags gate their shortcuts on every key press;
        /// Initialize reads all of them once to build menu items. Ctrl+X and Ctrl+F10 work
        /// regardless of m_bEnableCopy and m_bEnableParametry.
        /// </summary>
        public bool m_bEnableParametry;
        public bool m_bEnableSearch;
        public bool m_bEnableMenu;
        public bool m_bEnableCopy;
        public bool m_bEnablePrint;
        public bool m_bEnableRefresh;
        public bool m_bEnableInfo;
        public bool m_bEnableFilter;

        /// <summary>
        /// Ids of the rows selected before a rebind or filter change, restored afterwards.
        /// </summary>
        public ArrayList _selekcja = new ArrayList();

        public TworGrid()
        {
            _hiddenColumns = new ArrayList();
            _totallyHiddenColumns = new ArrayList();
            this.m_strColId = "";
            // With no new-row placeholder, every row has a real id value, which the int casts in
            // PrzywrocSelekcje and GetSelectedId rely on.
            this.AllowUserToAddRows = false;
            this.m_bEnableParametry = false;
            this.m_bEnableMenu = false;
            this.m_bEnableSearch = false;
            this.m_bEnableCopy = false;
            this.m_bEnablePrint = false;
            this.m_bEnableRefresh = false;
            this.m_bEnableInfo = false;
            this.m_bEnableFilter = false;
            this.m_bFilterOn = false;
            this.m_strFilteredField = "";
            this.m_nFilterOperator = 0;
            this.m_strFilterValue = "";
            this.m_strFilterPhrase = "";
            _tworControls = new Hashtable();
            // Subscribed here so the shortcuts work even when Initialize is never called.
            this.KeyDown += new KeyEventHandler(this.TworGrid_KeyDown);
        }

        /// <summary>
        /// With exactly one selected row, its cell is returned; otherwise the row of the first
        /// selected cell is used, which covers cell selection and several selected rows. An unknown
        /// column or an empty selection throws and yields null.
        /// </summary>
        public object GetSelectedValue(string strColumnName)
        {
            try
            {
                if (this.SelectedRows.Count == 1)
                {
                    return this.SelectedRows[0].Cells[strColumnName].Value;
                }
                else
                {
                    return this.Rows[this.SelectedCells[0].RowIndex].Cells[strColumnName].Value;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only a single selected row gives an id; zero or several rows give -1, and a value that
        /// is not a boxed int (DBNull, long) fails the cast and also gives -1.
        /// </summary>
        public int GetSelectedId()
        {
            try
            {
                if (this.SelectedRows.Count == 1)
                {
                    return (int)this.SelectedRows[0].Cells[m_strColId].Value;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        public void TworGrid_KeyDown(Object sender, KeyEventArgs e)
        {
            if (this.m_bEnableSearch)
            {
                // Ctrl+F opens a new non-modal search form on each press and hands it this grid.
                if (e.Control && e.KeyCode == Keys.F)
                {
                    WyszukiwanieGridForm f = new WyszukiwanieGridForm();
                    f.grid = this;
                    f.Show();
                }

                // Checked before plain F3 and returns, because the plain F3 test below would also
                // match with Ctrl and Shift held and search downwards a second time.
                if (e.KeyCode == Keys.F3 && e.Control && e.Shift)
                {
                    this.WyszukajWGridzieUp();
                    return;
                }

                if (e.KeyCode == Keys.F3)
                {
                    this.WyszukajWGridzie();
                }
            }

            // Sets the flag before opening the dialog, so Ctrl+F10 opens the parameters dialog
            // even when the feature was off.
            if (e.KeyCode == Keys.F10 && e.Control)
            {
                m_bEnableParametry = true;
                Parametry();
            }

            if (e.KeyCode == Keys.X && e.Control)
            {
                this.copyToClipboard();
            }

            // Requires m_bEnablePrint, which is also what made Initialize create the print dialog
            // that DrukujListe uses.
            if (m_bEnablePrint && e.KeyCode == Keys.P && e.Control)
            {
                this.DrukujListe();
            }

            // No modifier check, so Ctrl+F5 and Shift+F5 also reload; a null _sqlConn makes
            // RefreshGrid return without loading.
            if (e.KeyCode == Keys.F5 && m_bEnableRefresh)
            {
                this.RefreshGrid(_sqlConn);
            }

            if(m_bEnableFilter && e.KeyCode == Keys.F8 && e.Control)
            {
                Filtruj();
            }
        }

        /// <summary>
        /// Returns an index in Columns order, not DisplayIndex order, or -1 when every column is
        /// hidden; with column 0 hidden and column 1 visible it returns 1.
        /// </summary>
        private int GetFirstVisibleColumn()
        {
            int nCol = -1;
            bool bFound = false;
            for (int nColumn = 0; !bFound && nColumn < this.Columns.Count; nColumn++)
            {
                if (this.Columns[nColumn].Visible)
                {
                    bFound = true;
                    nCol = nColumn;
                }
            }

            return nCol;
        }

        /// <summary>
        /// Searches forward from the row after the current cell without wrapping; a hit moves the
        /// current cell to the first visible column of that row and selects it. A null CurrentCell
        /// throws inside the try, so nothing happens.
        /// </summary>
        public void WyszukajWGridzie()
        {
            try
            {
                if (m_strSearchPhrase == "")
                    return;

                int rowFound = this.Search(this.CurrentCell.RowIndex, m_strSearchPhrase);
                int col = this.GetFirstVisibleColumn();
                if (rowFound >= 0)
                {
                    if (col >= 0) this.CurrentCell = this.Rows[rowFound].Cells[col];
                    this.Rows[rowFound].Selected = true;
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Same as WyszukajWGridzie, searching upwards from the row above the current cell; from
        /// row 0 nothing is found.
        /// </summary>
        public void WyszukajWGridzieUp()
        {
            try
            {
                if (m_strSearchPhrase == "")
                    return;

                int rowFound = this.SearchUp(this.CurrentCell.RowIndex, m_strSearchPhrase);
                int col = this.GetFirstVisibleColumn();
                if (rowFound >= 0)
                {
                    if (col >= 0) this.CurrentCell = this.Rows[rowFound].Cells[col];
                    this.Rows[rowFound].Selected = true;
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// The current row is skipped by starting at nRowStart + 1. Only visible, non-null cells
        /// count, matched as case-insensitive substrings under the current culture. With rows
        /// "Anna", "Jan", "Janek" and phrase "jan", starting at row 0 gives 1, starting at row 1
        /// gives 2, and starting at row 2 gives -1.
        /// </summary>
        public int Search(int nRowStart, string strSearch)
        {
            for (int nRow = nRowStart + 1; nRow < this.Rows.Count; nRow++)
            {
                for (int nColumn = 0; nColumn < Columns.Count; nColumn++)
                {
                    if (this.Columns[nColumn].Visible && this.Rows[nRow].Cells[nColumn].Value != null && this.Rows[nRow].Cells[nColumn].Value.ToString().IndexOf(strSearch, System.StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return nRow;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Mirror of Search scanning upwards; row nRowStart - 1 is checked first, and a start of 0
        /// returns -1 without scanning.
        /// </summary>
        public int SearchUp(int nRowStart, string strSearch)
        {
            for (int nRow = nRowStart - 1; nRow >= 0; nRow--)
            {
                for (int nColumn = 0; nColumn < Columns.Count; nColumn++)
                {
                    if (this.Columns[nColumn].Visible && this.Rows[nRow].Cells[nColumn].Value != null && this.Rows[nRow].Cells[nColumn].Value.ToString().IndexOf(strSearch, System.StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return nRow;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Only stores the text; the grid reloads on the next RefreshGrid.
        /// </summary>
        public void SetQuery(string strQuery)
        {
            _strQuery = strQuery;
        }

        /// <summary>
        /// Opens the parameters dialog modally with this grid as its m_grid.
        /// </summary>
        public void Parametry()
        {
            ParametryListy parametryF = new ParametryListy();
            parametryF.m_grid = this;

            parametryF.ShowDialog();
        }

        /// <summary>
        /// Builds a display copy of the query by plain text replacement of each key with its
        /// control's current value, without SQL parameters. If anything throws, the exception
        /// message is returned in place of the query text.
        /// </summary>
        public String GetGridSql()
        {
            String query = _strQuery;
            try
            {
                foreach (Object key in _tworControls.Keys)
                {
                    TworControl control = (TworControl)_tworControls[key];
                    query = query.Replace(key.ToString(), control.GetCurrentVal().ToString());
                }

                return query;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public void RefreshGrid(SqlConnection sqlConn)
        {
            string query = _strQuery;
            // A missing connection leaves the current data untouched and logs nothing.
            if (sqlConn == null)
                return;
            try
            {
                // Each placeholder key becomes @p0, @p1 and so on in this command's parameter
                // collection; Hashtable order decides which key gets which number.
                SqlCommand guCommand = new SqlCommand();
                foreach (Object key in _tworControls.Keys)
                {
                    TworControl control = (TworControl)_tworControls[key];
                    query = WstawParametr(query, key.ToString(), control.GetCurrentVal(), guCommand.Parameters);
                }

                DataTable guTable = new DataTable();
                guCommand.CommandText = query;
                guCommand.Connection = sqlConn;
                SqlDataAdapter guAdapter = new SqlDataAdapter(guCommand);
                // SqlDataAdapter.Fill opens a closed connection for the call and closes it again,
                // so the connection does not need to be open beforehand.
                guAdapter.Fill(guTable);
                        DataGridViewColumn oCol = null;
                        System.Windows.Forms.SortOrder oSort = System.Windows.Forms.SortOrder.None;
                        // The sort is captured before binding because the new DataSource rebuilds
                        // the columns and the old sort is not kept.
                        if (this.SortedColumn != null)
                        {
                            oCol = this.SortedColumn;
                            oSort = this.SortOrder;
                        }

                        // Saved while the old rows still exist; ids from m_strColId carry the
                        // selection across the rebind.
                        this.ZachowajSelekcje();
                        this.DataSource = guTable;

                        if (oCol != null)
                        {
                            string strSort = oSort.ToString();
                            // The old column is looked up by name in the rebuilt set; if the new
                            // result lacks it, Sort receives null, throws, and the exception is
                            // logged with selection left unrestored.
                            DataGridViewColumn oNewSortCol = this.Columns[oCol.Name];
                            // Any order text other than "Ascending" sorts descending.
                            if (strSort == "Ascending")
                            {
                                this.Sort(oNewSortCol, System.ComponentModel.ListSortDirection.Ascending);
                            }
                            else
                            {
                                this.Sort(oNewSortCol, System.ComponentModel.ListSortDirection.Descending);
                            }
                        }
                            // Selection is matched by id, so it lands on the same records after
                            // re-sorting.
                            this.PrzywrocSelekcje();
            }
            catch (Exception e)
            {
                // The logged query has placeholders already replaced by @pN names, not by their
                // values; the grid keeps its previous data.
                TworLog.getInstance().SimpleWriteToLogAppend(e.Message + " BŁĄD przy odświeżaniu grida: \n" + query, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

        /// <summary>
        /// Same parameter substitution as RefreshGrid, but with no null-connection check (Fill
        /// throws and the error is logged), no sort or selection restore, and a log line without
        /// the exception message.
        /// </summary>
        public void RefreshGridNoTimeout(SqlConnection sqlConn)
        {
            string query = _strQuery;
            try
            {
                SqlCommand guCommand = new SqlCommand();
                foreach (Object key in _tworControls.Keys)
                {
                    TworControl control = (TworControl)_tworControls[key];
                    query = WstawParametr(query, key.ToString(), control.GetCurrentVal(), guCommand.Parameters);
                }

                DataTable guTable = new DataTable();
                guCommand.CommandText = query;
                guCommand.Connection = sqlConn;
                SqlDataAdapter guAdapter = new SqlDataAdapter(guCommand);
                // CommandTimeout is in seconds, so 999999 allows about eleven and a half days.
                guAdapter.SelectCommand.CommandTimeout = 999999;
                guAdapter.Fill(guTable);
                this.DataSource = guTable;
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("BŁĄD przy odświeżaniu grida: " + query, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

        // wartość kontrolki trafia do zapytania jako parametr; w nazwie kolumny [...] jako tekst z podwojonym ']'
        private static string WstawParametr(string query, string strKlucz, object oWartosc, SqlParameterCollection parametry)
        {
            // The name comes from the collection size, so keys get unique names in order: the
            // first call yields @p0, the second @p1.
            string strParametr = "@p" + parametry.Count;
            // AddWithValue infers the SQL type from the runtime type of the value.
            parametry.AddWithValue(strParametr, oWartosc);
            // At each position the bracketed-identifier branch is tried first, so a key inside
            // [...] is swallowed into that match and replaced as text with ] doubled. A key
            // outside brackets becomes the parameter name. With key #D and value 5, "SELECT [#D]
            // WHERE d = #D" becomes "SELECT [5] WHERE d = @p0".
            return System.Text.RegularExpressions.Regex.Replace(query, @"\[(?:[^\]]|\]\])*\]|" + System.Text.RegularExpressions.Regex.Escape(strKlucz),
                m => m.Value == strKlucz ? strParametr : m.Value.Replace(strKlucz, Convert.ToString(oWartosc).Replace("]", "]]")));
        }

        /// <summary>
        /// Rebuilds the print document, dialogs and provider, for example after the title or
        /// columns change; it runs whatever m_bEnablePrint holds, so it also makes DrukujListe
        /// usable, and it prints the title in Arial 12.
        /// </summary>
        public void ReInitializePrint()
        {
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.printDialog.Document = this.printDocument;
            this.printDialog.UseEXDialog = true;
            this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
            this.printPreviewDialog.Document = this.printDocument;
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Name = "printPreviewDialog1";
            this.printPreviewDialog.Visible = false;
            PrintingDataGridViewProvider.Create(printDocument, this, true, true, true, new TitlePrintBlock(m_strTytul, Color.Black, new Font("Arial", 12)), null, null);
        }

        /// <summary>
        /// Call once after setting the flags and m_strTytul; each call creates new print objects
        /// and appends a new set of menu items.
        /// </summary>
        public void Initialize()
        {
            if (m_bEnablePrint)
            {
                this.printDocument = new System.Drawing.Printing.PrintDocument();
                this.printDialog = new System.Windows.Forms.PrintDialog();
                this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
                this.printDialog.Document = this.printDocument;
                this.printDialog.UseEXDialog = true;
                this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
                this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
                this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
                this.printPreviewDialog.Document = this.printDocument;
                this.printPreviewDialog.Enabled = true;
                this.printPreviewDialog.Name = "printPreviewDialog1";
                this.printPreviewDialog.Visible = false;
                // Registers the grid with the print provider on printDocument, using the default
                // title font.
                PrintingDataGridViewProvider.Create(printDocument, this, true, true, true, new TitlePrintBlock(m_strTytul, Color.Black), null, null);
            }
            if (this.m_bEnableMenu)
            {
                // The new container owns the menu created below.
                this.components = new System.ComponentModel.Container();
                // A context menu the caller already attached is kept and extended after a
                // separator item, not replaced.
                if (this.ContextMenuStrip == null)
                {
                    this.gridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
                    this.gridMenu.SuspendLayout();
                    this.gridMenu.Name = "gridMenu";
                    this.gridMenu.Size = new System.Drawing.Size(215, 92);
                    this.gridMenu.ResumeLayout(false);
                    this.ContextMenuStrip = gridMenu;
                }
                else
                {
                    AddSeparatorMenuItem();
                }


                // Items are appended in this fixed order: parameters, search, filter, copy, print,
                // refresh, info.
                if (this.m_bEnableParametry)
                {
                    AddParametryMenuItem();
                }

                if (m_bEnableSearch)
                {
                    AddSearchMenuItem();
                }

                if (m_bEnableFilter)
                {
                    AddFilterMenuItem();
                }

                if (m_bEnableCopy)
                {
                    AddCopyMenuItem();
                }

                if (this.m_bEnablePrint)
                {
                    AddDrukujMenuItem();
                }

                if (m_bEnableRefresh)
                {
                    AddOdswiezMenuItem();
                }

                if (m_bEnableInfo)
                {
                    AddOProgramieMenuItem();
                }
            }
        }

        /// <summary>
        /// The separator is a disabled menu item with dash text, not a ToolStripSeparator. Like
        /// every Add*MenuItem method, it needs ContextMenuStrip to be non-null already.
        /// </summary>
        public void AddSeparatorMenuItem()
        {
            this.separatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.separatorMenuItem});
            this.separatorMenuItem.Name = "Separator";
            this.separatorMenuItem.Size = new System.Drawing.Size(214, 22);
            this.separatorMenuItem.Text = "----------------";
            this.separatorMenuItem.Enabled = false;
        }

        public void AddSearchMenuItem()
        {
            this.szukajCTRLFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.szukajCTRLFToolStripMenuItem});
            this.szukajCTRLFToolStripMenuItem.Name = "szukajCTRLFToolStripMenuItem";
            this.szukajCTRLFToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            // The shortcut in the label is only text; the key itself is handled in
            // TworGrid_KeyDown.
            this.szukajCTRLFToolStripMenuItem.Text = "Szukaj (CTRL F)";
            this.szukajCTRLFToolStripMenuItem.Click += new System.EventHandler(this.szukajCTRLFToolStripMenuItem_Click);
        }

        public void AddFilterMenuItem()
        {
            this.filterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterToolStripMenuItem});
            this.filterToolStripMenuItem.Name = "filterCTRLFToolStripMenuItem";
            this.filterToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.filterToolStripMenuItem.Text = "Filtruj (CTRL F8)";
            // The click opens the same filter dialog as Ctrl+F8.
            this.filterToolStripMenuItem.Click += new System.EventHandler(this.filterToolStripMenuItem_Click);
        }

        public void AddCopyMenuItem()
        {
            this.kopiujListęCTRLXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kopiujListęCTRLXToolStripMenuItem});
            this.kopiujListęCTRLXToolStripMenuItem.Name = "kopiujListęCTRLXToolStripMenuItem";
            this.kopiujListęCTRLXToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.kopiujListęCTRLXToolStripMenuItem.Text = "Kopiuj listę (CTRL X)";
            // The click copies every row, the same as Ctrl+X.
            this.kopiujListęCTRLXToolStripMenuItem.Click += new System.EventHandler(this.kopiujListęCTRLXToolStripMenuItem_Click);
        }

        public void AddParametryMenuItem()
        {
            this.parametryListyCTRLF10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.parametryListyCTRLF10ToolStripMenuItem});
            this.parametryListyCTRLF10ToolStripMenuItem.Name = "parametryListyCTRLF10ToolStripMenuItem";
            this.parametryListyCTRLF10ToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.parametryListyCTRLF10ToolStripMenuItem.Text = "Parametry listy (CTRL F10)";
            this.parametryListyCTRLF10ToolStripMenuItem.Click += new System.EventHandler(this.parametryListyCTRLF10ToolStripMenuItem_Click);
        }

        public void AddDrukujMenuItem()
        {
            this.drukujListeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.drukujListeMenuItem});
            this.drukujListeMenuItem.Name = "drukujListeMenuItem";
            this.drukujListeMenuItem.Size = new System.Drawing.Size(214, 22);
            this.drukujListeMenuItem.Text = "Drukuj listę (CTRL P)";
            // The click needs the print objects that Initialize or ReInitializePrint created.
            this.drukujListeMenuItem.Click += new System.EventHandler(this.drukujListeMenuItem_Click);
        }

        public void AddOdswiezMenuItem()
        {
            this.OdswiezListeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OdswiezListeMenuItem});
            this.OdswiezListeMenuItem.Name = "OdswiezListeMenuItem";
            this.OdswiezListeMenuItem.Size = new System.Drawing.Size(214, 22);
            this.OdswiezListeMenuItem.Text = "Odśwież listę (F5)";
            // The click refreshes with the stored connection, so it does nothing until
            // SetConnection has been called.
            this.OdswiezListeMenuItem.Click += new System.EventHandler(this.OdswiezListeMenuItem_Click);
        }

        public void AddOProgramieMenuItem()
        {
            this.OProgramieMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OProgramieMenuItem});
            this.OProgramieMenuItem.Name = "OProgramieMenuItem";
            this.OProgramieMenuItem.Size = new System.Drawing.Size(214, 22);
            // Only the click opens this form; TworGrid_KeyDown has no F1 branch.
            this.OProgramieMenuItem.Text = "Informacje (F1)";
            this.OProgramieMenuItem.Click += new System.EventHandler(this.OProgramieMenuItem_Click);
        }

        private void kopiujListęCTRLXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.copyToClipboard();
        }

        private void parametryListyCTRLF10ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Parametry();
        }

        private void drukujListeMenuItem_Click(object sender, EventArgs e)
        {
            DrukujListe();
        }

        private void OdswiezListeMenuItem_Click(object sender, EventArgs e)
        {
            RefreshGrid(_sqlConn);
        }

        private void OProgramieMenuItem_Click(object sender, EventArgs e)
        {
            // The modal info form gets the application name and version from the TworApplication
            // singleton and is disposed after it closes.
            OProgramieForm oProgramF = new OProgramieForm();
            oProgramF.Text = TworApplication.getInstance().GetName() + " - informacje";
            oProgramF.SetConnection(_sqlConn);
            oProgramF.lblWersja.Text = TworApplication.getInstance().GetVersion();
            oProgramF.ShowDialog();
            oProgramF.Dispose();
        }

        /// <summary>
        /// Shows the print dialog first; on OK the preview opens modally, owned by the grid. Both
        /// share printDocument, so the printer chosen in the dialog applies. If the print objects
        /// were never created, the null dialog throws and the error is shown as a warning.
        /// </summary>
        private void DrukujListe()
        {
            try
            {
                if (this.printDialog.ShowDialog() == DialogResult.OK)
                {
                    this.printPreviewDialog.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                Utlis.ShowWarning("Błąd drukowania: " + ex.Message);
            }
        }

        private void szukajCTRLFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same non-modal search form as Ctrl+F.
            WyszukiwanieGridForm f = new WyszukiwanieGridForm();
            f.grid = this;
            f.Show();
        }

        private void filterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Filtruj();
        }

        private void Filtruj()
        {
            try
            {
                FilterForm f = new FilterForm();
                // Visible columns are counted first to size the array, then collected in Columns
                // order; with A visible, B hidden and C visible this gives {"A", "C"}.
                int iVis = 0;
                foreach (DataGridViewColumn c in Columns)
                {
                    if (c.Visible)
                    {
                        iVis++;
                    }
                }
                string[] strNames = new string[iVis];

                int i = 0;
                foreach (DataGridViewColumn c in Columns)
                {
                    if (c.Visible)
                    {
                        strNames[i] = c.Name;
                        i++;
                    }
                }

                f.m_ListaPol = strNames;
                f.m_Owner = this;
                // On OK the form's phrase becomes the bound DataTable's RowFilter. A DataSource
                // that is not a DataTable, or an invalid expression, throws and is shown as a
                // filtering warning.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // Selection is saved and restored around the filter because the visible row
                    // set changes.
                    this.ZachowajSelekcje();
                    ((DataTable)(this.DataSource)).DefaultView.RowFilter = f.m_strFilterPhrase;
                    this.PrzywrocSelekcje();
                }
            }
            catch (Exception e2)
            {
                Utlis.ShowWarning("Błąd filtrowania: " + e2.Message);
            }

        }

        /// <summary>
        /// The name is the placeholder text searched for in the query; Hashtable.Add throws on a
        /// name already registered.
        /// </summary>
        public void AddToControlsHashtable(TworControl control, string strName)
        {
            _tworControls.Add(strName, control);
        }

        public void setKeyName(string strKeyName)
        {
            _keyName = strKeyName;
        }

        /// <summary>
        /// Writes each column width under HKCU\Software\&lt;_keyName&gt;, with spaces in names
        /// turned into underscores ("Data wpisu" becomes "Data_wpisu"). Sort values are written
        /// only when a column is sorted, so older saved sort values stay otherwise. OpenSubKey
        /// returns null for a missing key, so the subkey must already exist, for example created by
        /// LoadColumnsWidth.
        /// </summary>
        public void SaveColumnsWidth()
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);

            hkcuSoftware = hkcuSoftware.OpenSubKey(_keyName, true);
            foreach (DataGridViewColumn c in Columns)
            {
                hkcuSoftware.SetValue(c.Name.Replace(" ", "_"), c.Width);
            }

            if (this.SortedColumn != null)
            {
                hkcuSoftware.SetValue("SortColumn", this.SortedColumn.Name);
                hkcuSoftware.SetValue("SortOrder", this.SortOrder.ToString());
            }
        }

        /// <summary>
        /// CreateSubKey opens the grid key or creates it. Widths are read back as DWORDs, matching
        /// the int values SaveColumnsWidth writes.
        /// </summary>
        public void LoadColumnsWidth()
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);

            hkcuSoftware = hkcuSoftware.CreateSubKey(_keyName);
            string sortColumn = hkcuSoftware.GetValue("SortColumn", "NONE").ToString();

            foreach (DataGridViewColumn c in Columns)
            {
                // A missing width yields the default -1, so the column keeps its current width.
                int iWidth = (int)hkcuSoftware.GetValue(c.Name.Replace(" ", "_"), -1);
                if (c != null && iWidth != -1)
                {
                    try
                    {
                        // A width the column refuses is ignored and the old width stays.
                        c.Width = iWidth;
                    }
                    catch (Exception e)
                    {

                    }
                }

                // The default "NONE" matches no column unless one is literally named so, and then
                // no sort is applied; the sort column name is compared without the underscore
                // mapping used for widths.
                if (c.Name == sortColumn)
                {
                    String strSortOrder = hkcuSoftware.GetValue("SortOrder", "Ascending").ToString();
                    if (strSortOrder == "Ascending")
                    {
                        this.Sort(c, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        this.Sort(c, System.ComponentModel.ListSortDirection.Descending);
                    }
                }

            }
        }

        /// <summary>
        /// Right-aligns the column and formats it as "n0": group separators, no decimals, so
        /// 12345.6 shows as 12,346 under an English culture. An unknown column name throws and is
        /// logged.
        /// </summary>
        public void SetIloscCalk(string strColumName)
        {
            try
            {
                this.Columns[strColumName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                this.Columns[strColumName].DefaultCellStyle.Format = "n0";
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd ustawiania kolumny " + strColumName + ":" + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

        /// <summary>
        /// Same as SetIloscCalk with "n2", so 1234.5 shows as 1,234.50 under an English culture.
        /// </summary>
        public void SetCurrencyColumn(string strColumName)
        {
            try
            {
                this.Columns[strColumName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                this.Columns[strColumName].DefaultCellStyle.Format = "n2";
            }
            catch (Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd ustawiania kolumny " + strColumName + ":" + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
        }

        /// <summary>
        /// No duplicate check; nothing changes on screen until LoadDefaultSettings runs.
        /// </summary>
        public void AddToHiddenColumns(string strColumnName)
        {
            _hiddenColumns.Add(strColumnName);
        }

        public void AddToTotallyHiddenColumns(string strColumnName)
        {
            _totallyHiddenColumns.Add(strColumnName);
        }

        /// <summary>
        /// Hides each listed column that exists; names missing from Columns are skipped, and no
        /// column is made visible here.
        /// </summary>
        public virtual void LoadDefaultSettings()
        {
            for (int i = 0; i < _hiddenColumns.Count; i++)
            {
                string strColumName = _hiddenColumns[i].ToString();

                DataGridViewColumn c = Columns[strColumName];
                if (c != null)
                {
                    c.Visible = false;
                }
            }
        }

        /// <summary>
        /// LoadColumnSettings sets Visible from saved values, so columns hidden before it can
        /// reappear; calling this afterwards keeps these hidden whatever was saved.
        /// </summary>
        public void HideTotallyHidden()
        {
            for (int i = 0; i < _totallyHiddenColumns.Count; i++)
            {
                string strColumName = _totallyHiddenColumns[i].ToString();

                DataGridViewColumn c = Columns[strColumName];
                if (c != null)
                {
                    c.Visible = false;
                }
            }
        }

        /// <summary>
        /// Reads the filter state from HKCU\Software\&lt;_keyName&gt;, creating the key when
        /// absent.
        /// </summary>
        private void LoadFilterSettings()
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);

            RegistryKey rkGridSettings = hkcuSoftware.CreateSubKey(_keyName);

            object oFilterOn = rkGridSettings.GetValue("FilterOn", "0");
            m_strFilteredField = rkGridSettings.GetValue("FilteredField", "").ToString();
            object oFilterOperator = rkGridSettings.GetValue("FilterOperator", "");
            m_strFilterValue = rkGridSettings.GetValue("FilterValue", "").ToString();
            
            // SaveFilterSettings writes 1 or 0, so any stored value other than 0 turns the filter
            // on.
            if (oFilterOn.ToString() != "0")
            {
                m_bFilterOn = true;
            }
            else
            {
                m_bFilterOn = false;
            }

            // The stored operator is a DWORD and unboxes to int; when it is missing, the ""
            // default leaves m_nFilterOperator unchanged.
            if (oFilterOperator.ToString() != "")
            {
                m_nFilterOperator = (int)oFilterOperator;
            }

            m_strFilterPhrase = rkGridSettings.GetValue("FilterPhrase", "").ToString();

            // The cast needs a bound DataTable, so this must run after data is loaded; an empty
            // phrase applied here removes any filter.
            if (m_bFilterOn)
            {
                ((DataTable)this.DataSource).DefaultView.RowFilter = m_strFilterPhrase;
            }
        }

        /// <summary>
        /// Applies the saved filter first, then per-column settings from
        /// HKCU\Software\&lt;_keyName&gt;\&lt;column name&gt;, using the raw column name, unlike
        /// the width values. Each setting is applied only when a value is stored.
        /// </summary>
        public void LoadColumnSettings()
        {
            this.LoadFilterSettings();
            
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);
            RegistryKey rkColumnSettings;

            Hashtable columnsSettings = new Hashtable();

            foreach (DataGridViewColumn c in Columns)
            {
                rkColumnSettings = hkcuSoftware.CreateSubKey(_keyName + "\\" + c.Name);
                
                string strFont = rkColumnSettings.GetValue("Font", "").ToString();
                if (strFont != "")
                {
                    // The size is parsed with the current culture, matching how SaveColumnSettings
                    // stores a float as text; 10 is used when only the font name exists.
                    float fFontSize = float.Parse(rkColumnSettings.GetValue("FontSize", "10").ToString());
                    Font f = new Font(strFont, fFontSize);
                    c.DefaultCellStyle.Font = f;
                }

                string strHeaderText = rkColumnSettings.GetValue("HeaderText", "").ToString();
                if (strHeaderText != "")
                {
                    c.HeaderText = strHeaderText;
                }
                
                string strHeaderFont = rkColumnSettings.GetValue("HeaderFont", "").ToString();
                if (strHeaderFont != "")
                {
                    float fFontSize = float.Parse(rkColumnSettings.GetValue("HeaderFontSize", "10").ToString());
                    Font f = new Font(strHeaderFont, fFontSize);
                    c.HeaderCell.Style.Font = f;
                }

                string cellColor = rkColumnSettings.GetValue("CellColor", "").ToString();
                // A stored "0" counts as unset: Color.Empty converts to ARGB 0, so columns that
                // never had a color keep their default style.
                if (cellColor != "" && cellColor != "0")
                {
                    c.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(Int32.Parse(cellColor));
                }

                string cellBackColor = rkColumnSettings.GetValue("CellBackColor", "").ToString();
                if (cellBackColor != "" && cellBackColor != "0")
                {
                    c.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(
                        Int32.Parse(cellBackColor));
                }

                // Only MiddleLeft, MiddleCenter and MiddleRight are recognised; any other stored
                // name leaves the alignment unchanged.
                string strCellAlignment = rkColumnSettings.GetValue("Alignment", "NotSet").ToString();
                if (strCellAlignment != "NotSet")
                {
                    if (strCellAlignment == "MiddleLeft")
                    {
                        c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }

                    if (strCellAlignment == "MiddleCenter")
                    {
                        c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }

                    if (strCellAlignment == "MiddleRight")
                    {
                        c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }

                string strHeaderCellAlignment = rkColumnSettings.GetValue("HeaderAlignment", "NotSet").ToString();
                if (strHeaderCellAlignment != "NotSet")
                {
                    if (strHeaderCellAlignment == "MiddleLeft")
                    {
                        c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }

                    if (strHeaderCellAlignment == "MiddleCenter")
                    {
                        c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }

                    if (strHeaderCellAlignment == "MiddleRight")
                    {
                        c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }

                string strCellFormat = rkColumnSettings.GetValue("Format", "").ToString();
                if (strCellFormat != "")
                {
                    c.DefaultCellStyle.Format = strCellFormat;
                }

                // The default is the column's current visibility, so a column with no saved value
                // keeps its state; bool.Parse accepts the "True"/"False" text that
                // SaveColumnSettings writes.
                string strVisible = "";
                if (c.Visible)
                {
                    strVisible = rkColumnSettings.GetValue("Visible", "true").ToString();
                }
                else
                {
                    strVisible = rkColumnSettings.GetValue("Visible", "false").ToString();
                }
                c.Visible = bool.Parse(strVisible);

                // Indexes are keyed by saved DisplayIndex; when two columns share an index, the
                // first one in Columns order keeps it.
                int iDisplayIndex = (int)rkColumnSettings.GetValue("DisplayIndex", c.DisplayIndex);
                if (!columnsSettings.ContainsKey(iDisplayIndex))
                    columnsSettings.Add(iDisplayIndex, c);
                rkColumnSettings.Close();
            }
            hkcuSoftware.Close();

            // Positions 0 to Count-1 are assigned from the table, and a missing key is skipped.
            // With columns A, B, C saved at 2, 0, 1, this gives B first, then C, then A.
            for (int i = 0; i < columnsSettings.Count; i++)
            {
                object oCol = columnsSettings[i];
                if (oCol != null)
                {
                    DataGridViewColumn col = (DataGridViewColumn)oCol;
                    col.DisplayIndex = i;
                }
            }

        }

        /// <summary>
        /// Writes the flag as 1 or 0 plus the four filter fields, in the forms LoadFilterSettings
        /// expects; CreateSubKey makes the grid key exist.
        /// </summary>
        private void SaveFilterSettings()
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);

            RegistryKey rkGridSettings = hkcuSoftware.CreateSubKey(_keyName);

            if (this.m_bFilterOn)
            {
                rkGridSettings.SetValue("FilterOn", 1);
            }
            else
            {
                rkGridSettings.SetValue("FilterOn", 0);
            }

            rkGridSettings.SetValue("FilteredField", m_strFilteredField);
            rkGridSettings.SetValue("FilterOperator", m_nFilterOperator);
            rkGridSettings.SetValue("FilterValue", m_strFilterValue);
            rkGridSettings.SetValue("FilterPhrase", m_strFilterPhrase);

        }

        /// <summary>
        /// Saves the filter first, then one subkey per column under the grid key, in the forms
        /// LoadColumnSettings reads back.
        /// </summary>
        public void SaveColumnSettings()
        {
            SaveFilterSettings();
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey hkcuSoftware = HKCU.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);

            RegistryKey rkColumnSettings;

            foreach (DataGridViewColumn c in Columns)
            {                
                rkColumnSettings = hkcuSoftware.CreateSubKey(_keyName + "\\" + c.Name);
                // An enum is stored by its name text, as is Alignment on the next line, so both
                // load back through the name comparisons.
                rkColumnSettings.SetValue("HeaderAlignment", c.HeaderCell.Style.Alignment);
                rkColumnSettings.SetValue("Alignment", c.DefaultCellStyle.Alignment.ToString());
                rkColumnSettings.SetValue("HeaderText", c.HeaderText);
                rkColumnSettings.SetValue("Format", c.DefaultCellStyle.Format);
                rkColumnSettings.SetValue("Visible", c.Visible);
                rkColumnSettings.SetValue("DisplayIndex", c.DisplayIndex);

                // Fonts are written only when set, so unset fonts keep the defaults on load.
                if (c.HeaderCell.Style.Font != null)
                {
                    rkColumnSettings.SetValue("HeaderFont", c.HeaderCell.Style.Font.Name);
                    rkColumnSettings.SetValue("HeaderFontSize", c.HeaderCell.Style.Font.Size);
                }

                if (c.DefaultCellStyle.Font != null)
                {
                    rkColumnSettings.SetValue("Font", c.DefaultCellStyle.Font.Name);
                    rkColumnSettings.SetValue("FontSize", c.DefaultCellStyle.Font.Size);
                }

                // Colors are stored as decimal ARGB text; a default color stores "0", which the
                // loader skips.
                rkColumnSettings.SetValue("CellColor", c.DefaultCellStyle.ForeColor.ToArgb().ToString());
                rkColumnSettings.SetValue("CellBackColor", c.DefaultCellStyle.BackColor.ToArgb().ToString());
                rkColumnSettings.Close();
            }
            hkcuSoftware.Close();
        }

        public void copyToClipboard()
        {
            Cursor.Current = Cursors.WaitCursor;
            // Builds tab-separated text of raw values; passing true keeps the data on the
            // clipboard after the application exits.
            Clipboard.SetDataObject(lfGridToString(this), true);
            Cursor.Current = Cursors.Default;
        }

        public void copyToClipboardDisplayed()
        {
            Cursor.Current = Cursors.WaitCursor;
            Clipboard.SetDataObject(lfGridDisplayToString(this), true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Emits a header line of visible column headers, then one line per row, each cell followed
        /// by a tab and each line ended with CRLF. An empty grid yields an empty string.
        /// </summary>
        private string lfGridToString(DataGridView dgv)
        {
            StringBuilder sb = new StringBuilder();
            if (dgv.RowCount > 0)
            {
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    if (dgv.Columns[i].Visible)
                    {
                        sb.Append(dgv.Columns[i].HeaderText + "\t");
                    }
                }
                sb.Append("\r\n");
                foreach (DataGridViewRow dgvRow in dgv.Rows)
                {
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        if (dgv.Columns[i].Visible)
                        {
                            // Line breaks in text cells become spaces so each row stays on one
                            // line, for example "a\r\nb" becomes "a b". Every visible cell needs a
                            // non-null Value; DBNull prints as empty text.
                            if (dgvRow.Cells[i].ValueType == typeof(string))
                            {
                                if (dgvRow.Cells[i].Value.ToString().IndexOf("\n") >= 0)
                                {
                                    sb.Append(dgvRow.Cells[i].Value.ToString().Replace("\r\n", " ").Replace("\n", " ") + "\t");
                                }
                                else
                                {
                                    sb.Append(dgvRow.Cells[i].Value.ToString().Replace("\r\n", " ") + "\t");
                                }
                            }
                            else
                            {
                                sb.Append(dgvRow.Cells[i].Value.ToString() + "\t");
                            }


                        }
                    }
                    sb.Append("\r\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears the list, then stores the id of each selected row. If one cast fails, the ids
        /// collected before it stay in the list.
        /// </summary>
        public void ZachowajSelekcje()
        {
            try
            {
                _selekcja.Clear();
                foreach (DataGridViewRow r in this.SelectedRows)
                {
                    _selekcja.Add((int)r.Cells[m_strColId].Value);
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Selects each row whose id is in the saved list and deselects the rest; an empty list
        /// deselects every row. A failure partway leaves the earlier rows already set.
        /// </summary>
        public void PrzywrocSelekcje()
        {
            try
            {
                int id;
                foreach (DataGridViewRow r in this.Rows)
                {
                    id = (int)r.Cells[m_strColId].Value;
                    if (_selekcja.IndexOf(id) >= 0)
                    {
                        r.Selected = true;

                    }
                    else
                    {
                        r.Selected = false;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Like lfGridToString but uses FormattedValue, so column formats apply ("n2" turns 1234.5
        /// into 1,234.50 under an English culture); line breaks inside cells are not replaced.
        /// </summary>
        private string lfGridDisplayToString(DataGridView dgv)
        {
            StringBuilder sb = new StringBuilder();
            if (dgv.RowCount > 0)
            {
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    if (dgv.Columns[i].Visible)
                    {
                        sb.Append(dgv.Columns[i].HeaderText + "\t");
                    }
                }
                sb.Append("\r\n");
                foreach (DataGridViewRow dgvRow in dgv.Rows)
                {
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        if (dgv.Columns[i].Visible)
                        {
                            if (dgvRow.Cells[i].ValueType == typeof(string))
                            {
                                sb.Append(dgvRow.Cells[i].FormattedValue.ToString() + "\t");
                            }
                            else
                            {
                                sb.Append(dgvRow.Cells[i].FormattedValue.ToString() + "\t");
                            }


                        }
                    }
                    sb.Append("\r\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds every row's value, skipping DBNull; with 10.5, DBNull and 2 it returns 12.5. An
        /// unknown column or a non-numeric value throws and yields 0, the same as a real zero
        /// total.
        /// </summary>
        public decimal SumaKolumny(string strColName)
        {
            try
            {
                decimal wynik = new decimal(0);
                foreach (DataGridViewRow dgvRow in this.Rows)
                {
                    if (dgvRow.Cells[strColName].Value != DBNull.Value)
                    {
                        wynik += Convert.ToDecimal(dgvRow.Cells[strColName].Value);
                    }
                }

                return wynik;
            }
            catch (Exception e)
            {
                return new decimal(0);
            }
        }
    }
}
