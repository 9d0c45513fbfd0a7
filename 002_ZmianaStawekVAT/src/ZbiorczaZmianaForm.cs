/*
 * Applies one bulk edit to a set of products. The caller sets m_strListaIdow and shows the form.
 * The user ticks the fields to change, and each checkbox enables its matching input. On OK, one
 * SQL batch is built from the ticked fields and run on the inherited connection. DialogResult
 * tells the caller whether the batch succeeded.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public partial class ZbiorczaZmianaForm : TworForm
    {
        /// <summary>
        /// Product ids are pasted directly after "IN" in every statement, so this must already be a
        /// parenthesised list such as "(12,15,40)".
        /// </summary>
        public String m_strListaIdow;
        public ZbiorczaZmianaForm()
        {
            // Sets the inherited form name before the designer builds the controls.
            _strFormName = "ZbiorczaZmianaPodst";
            InitializeComponent();
        }

        /// <summary>
        /// Doubles single quotes so typed text can sit inside a quoted SQL string literal, e.g.
        /// O'Neil becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static String SqlTekst(String s)
        {
            return s == null ? "" : s.Replace("'", "''");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Cancel tells the caller that nothing was written.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // The self-assignment of tw_Id gives SET a first item, so every optional clause below
            // can start with a comma. With no field ticked, the UPDATE still runs but changes
            // nothing.
            String strSQL = "UPDATE tw__Towar SET tw_id = tw_Id ";

            // Each ticked text field adds a quoted literal. For example, ticking JM with "szt" and
            // Nazwa with "A" gives SET tw_id = tw_Id ,tw_JednMiary = 'szt' ,tw_Nazwa = 'A'.
            if (chJM.Checked)
            {
                strSQL += " ,tw_JednMiary = '" + SqlTekst(txtJM.Text) + "' ";
            }

            if (chKodKreskowy.Checked)
            {
                strSQL += " ,tw_PodstKodKresk = '" + SqlTekst(txtKodKreskowy.Text) + "' ";
            }


            if (chNazwa.Checked)
            {
                strSQL += " ,tw_Nazwa = '" + SqlTekst(txtNazwa.Text) + "' ";
            }

            if (chOpis.Checked)
            {
                strSQL += " ,tw_Opis = '" + SqlTekst(txtOpis.Text) + "' ";
            }

            if (chPKWIU.Checked)
            {
                strSQL += " ,tw_PKWIU = '" + SqlTekst(txtPKWIU.Text) + "' ";
            }

            // Combo values are inserted without quotes, unlike the text fields above.
            if (chPodstawowyDostawca.Checked)
            {
                strSQL += " ,tw_IdPodstDostawca = " + cbPodstawowyDostawca.GetCurrentVal();
            }

            if (chSredniCzasDostawy.Checked)
            {
                strSQL += " ,tw_CzasDostawy = '" + SqlTekst(txtSredniCzasDostawy.Text) + "' ";
            }

            if (chStanMinimalny.Checked)
            {
                strSQL += " ,tw_StanMin = '" + SqlTekst(txtStanMinimalny.Text) + "' ";
            }

            if (chSymbolDostawcy.Checked)
            {
                strSQL += " ,tw_DostSymbol = '" + SqlTekst(txtSymbolDostawcy.Text) + "' ";
            }

            if (chGrupa.Checked)
            {
                strSQL += " ,tw_IdGrupa = " + cbGrupa.GetCurrentVal();
            }

            if (chProducent.Checked)
            {
                strSQL += " ,tw_IdProducenta = " + cbProducent.GetCurrentVal();
            }

            // The three yes/no combos hold 1 or 0, as filled in the Load handler.
            if (chSerwisAukcyjny.Checked)
            {
                strSQL += " ,tw_SerwisAukcyjny = " + cbSerwisAukcyjny.GetCurrentVal();
            }

            if (chSklepInternetowy.Checked)
            {
                strSQL += " ,tw_SklepInternet = " + cbSklepInternetowy.GetCurrentVal();
            }

            if (chSprzedazMobilna.Checked)
            {
                strSQL += " ,tw_SprzedazMobilna = " + cbSprzedazMobilna.GetCurrentVal();
            }

            // The WHERE clause must come before any ";" so it closes the UPDATE and not a later
            // statement.
            strSQL += " WHERE tw_Id in " + m_strListaIdow;

            // Links the chosen feature only to listed products that do not have it yet, so ticking
            // this twice creates no duplicate links.
            if (chCechaDodaj.Checked)
            {
                strSQL += ";\nINSERT INTO tw_CechaTw (cht_IdTowar, cht_IdCecha) SELECT tw_Id, " + cbCechaDodaj.GetCurrentVal() + " FROM tw__Towar WHERE tw_Id in " + m_strListaIdow + " AND tw_Id NOT IN (SELECT cht_IdTowar FROM tw_CechaTw WHERE cht_IdCecha = " + cbCechaDodaj.GetCurrentVal() + ") ";
            }

            // Runs after the insert in the same batch. If the same feature is picked in both
            // combos, the product first gains the link and then loses it, so the net result is
            // removal.
            if (chUsunCeche.Checked)
            {
                strSQL += ";\nDELETE FROM tw_CechaTw WHERE cht_IdCecha = " + cbCechaUsun.GetCurrentVal() + " AND cht_IdTowar in " + m_strListaIdow;
            }

            // The whole batch goes through one ExecuteCommand call. On failure the full SQL text
            // is written to ZbiorczaZmiana.txt, a warning is shown, and the form stays open so the
            // user can adjust and retry.
            if (!Sql.ExecuteCommand(strSQL, _sqlConn))
            {
                Telvotia.TworLog.getInstance().SimpleWriteToLogAppend("Błąd SQL: " + strSQL, "ZbiorczaZmiana.txt", Telvotia.TworLog.LOG_ERROR, true);
                Telvotia.Utlis.ShowWarning("Przy aktualizacji wystąpił błąd, szczegóły w pliku ZbiorczaZmiana.txt");
                return;
            }


            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Keeps each input editable only while its checkbox is ticked. The SQL in button2_Click
        /// reads only ticked fields, so a disabled input is never used.
        /// </summary>
        private void EnableControls()
        {
            txtJM.Enabled = chJM.Checked;
            txtKodKreskowy.Enabled = chKodKreskowy.Checked;
            txtNazwa.Enabled = chNazwa.Checked;
            txtOpis.Enabled = chOpis.Checked;
            txtPKWIU.Enabled = chPKWIU.Checked;
            cbPodstawowyDostawca.Enabled = chPodstawowyDostawca.Checked;
            txtSredniCzasDostawy.Enabled = chSredniCzasDostawy.Checked;
            txtStanMinimalny.Enabled = chStanMinimalny.Checked;
            txtSymbolDostawcy.Enabled = chSymbolDostawcy.Checked;
            cbCechaDodaj.Enabled = chCechaDodaj.Checked;
            cbCechaUsun.Enabled = chUsunCeche.Checked;
            cbGrupa.Enabled = chGrupa.Checked;
            cbProducent.Enabled = chProducent.Checked;
            cbSerwisAukcyjny.Enabled = chSerwisAukcyjny.Checked;
            cbSklepInternetowy.Enabled = chSklepInternetowy.Checked;
            cbSprzedazMobilna.Enabled = chSprzedazMobilna.Checked;
        }

        private void ZbiorczaZmianaForm_Load(object sender, EventArgs e)
        {
            // Runs first, so every input starts disabled because all checkboxes start unticked.
            EnableControls();

            // Index 0 selects "TAK", so the default value written is 1.
            cbSerwisAukcyjny.AddItem("TAK", 1);
            cbSerwisAukcyjny.AddItem("NIE", 0);
            cbSerwisAukcyjny.SelectedIndex = 0;

            cbSklepInternetowy.AddItem("TAK", 1);
            cbSklepInternetowy.AddItem("NIE", 0);
            cbSklepInternetowy.SelectedIndex = 0;

            cbSprzedazMobilna.AddItem("TAK", 1);
            cbSprzedazMobilna.AddItem("NIE", 0);
            cbSprzedazMobilna.SelectedIndex = 0;

            // Each database combo needs the connection set before it is filled.
            cbGrupa.SetConnection(_sqlConn);
            cbGrupa.FillBezDowolnego();

            cbCechaDodaj.SetConnection(_sqlConn);
            cbCechaDodaj.FillBezDowolnego();

            cbCechaUsun.SetConnection(_sqlConn);
            cbCechaUsun.FillBezDowolnego();

            cbPodstawowyDostawca.SetConnection(_sqlConn);
            // Lists counterparties of kind 0 or 1 that have an address of type 1, sorted by name.
            // kh_Id is stored as the value and adr_Nazwa is shown as the caption.
            cbPodstawowyDostawca.FillWithQuery("SELECT kh_Id,adr_Nazwa from kh__Kontrahent inner join adr__Ewid on adr_IdObiektu = kh_Id and adr_TYpAdresu = 1 and kh_Rodzaj in (0,1) order by adr_Nazwa", "kh_Id", "adr_Nazwa", "", "");

            cbProducent.SetConnection(_sqlConn);
            // Uses the same query as the supplier list, so both combos offer the same entries.
            cbProducent.FillWithQuery("SELECT kh_Id,adr_Nazwa from kh__Kontrahent inner join adr__Ewid on adr_IdObiektu = kh_Id and adr_TYpAdresu = 1 and kh_Rodzaj in (0,1) order by adr_Nazwa", "kh_Id", "adr_Nazwa", "", "");

        }

        /// <summary>
        /// This and every checkbox handler below only re-run EnableControls, so the enabled state
        /// is always recomputed from all checkboxes at once.
        /// </summary>
        private void chNazwa_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chSymbolDostawcy_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chOpis_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chJM_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chKodKreskowy_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chStanMinimalny_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chPodstawowyDostawca_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chSredniCzasDostawy_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chSklepInternetowy_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chSerwisAukcyjny_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chSprzedazMobilna_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chProducent_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chPKWIU_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chGrupa_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        /// <summary>
        /// The add and remove checkboxes are independent, so both can be ticked in the same run.
        /// </summary>
        private void chCechaDodaj_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void chUsunCeche_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
    }
}
