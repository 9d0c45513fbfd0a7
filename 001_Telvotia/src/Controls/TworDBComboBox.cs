/*
 * Fills a combo box from a SQL query run on the connection given to SetConnection, so that call
 * must come first. Optional leading items with values -1 and 0 come first. Then each row adds one
 * item, with the display column as caption and the id column as value. The first item is selected
 * afterward.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telvotia.DBUtils;

namespace Telvotia.Controls
{
    /// <summary>
    /// Combobox wypełniany z bazy: pozycja "dowolny" = -1, "brak" = 0, pozostałe wartości takie, jak zwraca baza
    /// </summary>
    public class TworDBComboBox : TworCombobox
    {
        protected SqlConnection _sqlConn;

        public void SetConnection(SqlConnection sqlConn)
        {
            _sqlConn = sqlConn;
        }

        public void FillWithQuery(string strSql, string strIdColumn, string strDisplayColumn, string strDowolny, string strBrak)
        {
            try
            {
                this.Items.Clear();
                if (strDowolny.Length > 0)
                    this.AddItem(strDowolny, -1);
                if (strBrak.Length > 0)
                    this.AddItem(strBrak, 0);

                DataTable dt = Sql.TableFromQuery(strSql, _sqlConn);
                foreach (DataRow myRow in dt.Rows)
                {
                    ControlItem ci = new ControlItem();
                    ci.Caption = myRow[strDisplayColumn].ToString();
                    ci.Value = myRow[strIdColumn];
                    this.AddItem(ci);
                }
            }
            catch (Exception e)
            {
                // If the query fails, only the -1 and 0 items, or the rows added before the
                // failure, remain in the list. The error is logged rather than thrown, and
                // selection still runs below.
                TworLog.getInstance().SimpleWriteToLogAppend("błąd w FillWithQuery " + e.Message, "Errors.txt", TworLog.LOG_ERROR, true);
            }
            if (this.Items.Count > 0)
                this.SelectedIndex = 0;
        }
    }
}
