/*
 * Provides the base main window. On load it gets an SQL connection, checks the stored license, and
 * then fills controls and grids through virtual hooks that subclasses override. The connection
 * comes from the application in one of three modes chosen by m_bUzyjSfery and m_bSferaWTle, or
 * else from a connection dialog. Every successful connection goes through RefreshDBInfo. That
 * method updates the database label, creates the license table if needed, switches demo mode on or
 * off, and then reloads the dynamic combos and the data while _bDataInitialized is false.
 */
namespace Telvotia.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Telvotia;
    using Telvotia.Controls;
    using Telvotia.DBUtils;
    using Telvotia.Grid;

    public class TworMainForm : TworForm
    {
        /// <summary>
        /// Shown by RefreshDBInfo when the license check fails; answering Yes opens the license
        /// entry form.
        /// </summary>
        protected string m_strDemoTekst = "Program niezarejestrowany. Znaczna część jego funkcjonalności będzie zablokowana.\nW celu zapoznania się z programem zalecamy pracę na podmiocie przykładowym Subiekta (o NIPie 111-111-11-11)\nW celu uzyskaniu numeru licencji należy skontaktować się z firmą Telvotia.\nwww.producent.example\nbiuro@producent.example\nCzy chcesz wprowadzić numer licencji?";
        public bool m_bConnectionVisible = true;
        protected string m_strNIP = "";
        protected TworLabel m_DBLabel;
        protected LinkLabel m_PolaczenieLink;
        protected bool m_bUzyjSfery = false;
        protected bool m_bSferaWTle = false;
        public InsERT.ProduktEnum _eSfera;
        protected object m_oSferaObject;
        protected bool _bPolaczenieSferyKonieczne = false;

        public TworMainForm()
        {
            this.KeyPreview = true;
            // Starts as an empty string rather than null because it is passed by ref to the
            // application calls in OnLoad.
            this.m_oSferaObject = "";
        }

        /// <summary>
        /// Returns true only when the NIP stored in the address record of type 8 matches the
        /// license number saved for this product code. Dashes are removed first, and a NIP of ten
        /// ones is accepted without a license. The license must have the same length as the NIP, so
        /// the empty row that UpdateLicTableInfo inserts never passes for a ten-digit NIP. Any
        /// failure returns false; for example, a missing address row makes ToString throw inside
        /// the try block.
        /// </summary>
        private bool SprawdzPoprawnoscKoduLic()
        {
            try
            {
                if (_sqlConn == null)
                {
                    return false;
                }
                object oNIP = Sql.GetValueFromQuery("select adr_NIP from adr__Ewid where adr_TypAdresu = 8", _sqlConn);
                string strNIP = oNIP.ToString().Replace("-", "");
                if (strNIP == "1111111111")
                {
                    return true;
                }
                string strCodeProgramu = TworApplication.getInstance().GetProductCode();
                object oLicNumber = Sql.GetValueFromQuery("SELECT lic_NrLicencji FROM twsf_Licencja WHERE lic_KodProgramu = '" +
                    strCodeProgramu.Replace("'", "''") + "'", _sqlConn);
                LicManager licManager = new LicManager();
                if (strNIP.Length != oLicNumber.ToString().Length)
                {
                    return false;
                }
                return licManager.SprawdzKodLicencji(strNIP, oLicNumber.ToString());
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected virtual void InitControls()
        {
        }

        protected virtual void UpdateObjectsInDB()
        {
        }

        /// <summary>
        /// Uses the dialog's connection only when it returns OK, so Cancel keeps the current
        /// connection. The mode flags are copied in first so the dialog connects the same way
        /// OnLoad would.
        /// </summary>
        protected virtual void Polacz()
        {
            LogForm polWithSfera = new LogForm();
            if (m_bUzyjSfery)
            {
                polWithSfera._bUzyjSfery = m_bUzyjSfery;
                polWithSfera._eSfera = _eSfera;
                polWithSfera._bPolaczenieSferyKonieczne = _bPolaczenieSferyKonieczne;
                if (m_bSferaWTle)
                {
                    polWithSfera._bSferaWTle = true;
                }
            }
            if (polWithSfera.ShowDialog() == DialogResult.OK)
            {
                _sqlConn = polWithSfera._sqlConn;
                if (_sqlConn != null && m_bUzyjSfery)
                {
                    m_oSferaObject = polWithSfera._objGT;
                }
                RefreshDBInfo();
            }
            polWithSfera.Dispose();
        }

        protected void SetDBLabelText(string strText)
        {
            // The label may never be assigned by InitControls, or may be hidden, so a null label
            // is skipped.
            if (m_DBLabel != null)
            {
                m_DBLabel.Text = strText;
            }
        }

        /// <summary>
        /// Makes sure the license table exists and holds a row for this product code. If no row
        /// exists, it inserts one with an empty license number, which SprawdzPoprawnoscKoduLic then
        /// rejects. Errors are only logged, so a failure here leaves the later check to return
        /// false.
        /// </summary>
        private void UpdateLicTableInfo()
        {
            try
            {
                string insertSqlWsp = @"CREATE TABLE [dbo].[twsf_Licencja]( " + '\n' +
                @"[lic_NrLicencji] [nvarchar](12) COLLATE Polish_CI_AS NOT NULL, " + '\n' +
                @"[lic_KodProgramu] [nvarchar](12) COLLATE Polish_CI_AS NOT NULL " + '\n' +
                @") ON [PRIMARY]";
                if(!Sql.ExistsInDB("twsf_Licencja", _sqlConn))
                {
                    Sql.UpdateObjectInDB("twsf_Licencja", insertSqlWsp, _sqlConn);
                }

                string strCodeProgramu = TworApplication.getInstance().GetProductCode();
                string strKodSql = strCodeProgramu.Replace("'", "''");
                object oLicNumber = Sql.GetValueFromQuery("SELECT lic_NrLicencji FROM twsf_Licencja WHERE lic_KodProgramu = '" +
                    strKodSql + "'", _sqlConn);
                if (oLicNumber == null || oLicNumber == DBNull.Value)
                {
                    string stInsert = @"INSERT INTO twsf_Licencja VALUES ('','" + strKodSql + "')";
                    Sql.ExecuteCommand(stInsert, _sqlConn);
                }
            }
            catch (Exception t)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Sprawdzanie licencji, błąd: " + t.Message, "Errors.txt", 0, true);
            }
        }

        /// <summary>
        /// Runs the license steps only when the application enables license checking.
        /// UpdateLicTableInfo must run first so the check query finds the table.
        /// </summary>
        protected virtual void RefreshDBInfo()
        {
            if (_sqlConn != null)
            {
                string strDBServer = TworApplication.getInstance().ReadStringFromRegistry("Serwer", "", "");
                string strDB = TworApplication.getInstance().ReadStringFromRegistry("Baza", "", "");
                // The label joins the registry server and database names with three spaces; with
                // no connection it shows "(brak)".
                SetDBLabelText(strDBServer + "   " + strDB);

                if (TworApplication.getInstance().SprawdzajLicencje())
                {
                    UpdateLicTableInfo();
                    if (!SprawdzPoprawnoscKoduLic())
                    {
                        TworApplication.getInstance().SetDemo(true);
                        if (MessageBox.Show(this.m_strDemoTekst, "Brak licencji", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            WprowadzLicencjeForm f = new WprowadzLicencjeForm();
                            f.SetConnection(_sqlConn);
                            f.ShowDialog();
                        }
                    }
                    else
                    {
                        TworApplication.getInstance().SetDemo(false);
                    }
                }
                UpdateObjectsInDB();
            }
            else
            {
                SetDBLabelText("(brak)");
            }
            // The flag stays false while combos and data reload, so code that checks it can tell a
            // reload apart from user edits.
            _bDataInitialized = false;
            LoadDynamicConrols();
            LoadData();
            _bDataInitialized = true;
        }

        protected virtual void LoadStaticControls()
        {
        }

        /// <summary>
        /// Every dynamic combo is cleared. Without a connection, each combo gets a single "(brak)"
        /// item with value 0 and selects it. With a connection, each combo receives it before the
        /// subclass hook fills them.
        /// </summary>
        protected virtual void LoadDynamicConrols()
        {
            foreach (TworCombobox box in _tworDynCombos.Values)
            {
                box.Items.Clear();
                if (_sqlConn == null)
                {
                    box.AddItem("(brak)", 0);
                    box.SelectedIndex = 0;
                }
            }
            if (_sqlConn != null)
            {
                foreach (TworDBComboBox tworDynSqlCombo in _tworDynCombos.Values)
                {
                    tworDynSqlCombo.SetConnection(_sqlConn);
                }
                LoadDynamicConrolsWithSqlConn();
            }
        }

        protected virtual void LoadDynamicConrolsWithSqlConn()
        {
        }
        
        protected virtual void RefreshGrid()
        {
        }

        private void m_PolaczenieLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Polacz();
        }

        /// <summary>
        /// InitControls runs first because the link and label it may create are hidden and wired
        /// just below.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.InitControls();
            if (!m_bConnectionVisible)
            {
                if (this.m_PolaczenieLink != null)
                {
                    this.m_PolaczenieLink.Visible = false;
                }
                if (this.m_DBLabel != null)
                {
                    this.m_DBLabel.Visible = false;
                }
            }
            this.KeyDown += new KeyEventHandler(this.TworMainForm_KeyDown);
            if (this.m_PolaczenieLink != null)
            {
                this.m_PolaczenieLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_PolaczenieLink_LinkClicked);
            }

            base.OnLoad(e);
            // Without m_bUzyjSfery, only the plain connection is taken. With m_bSferaWTle, the
            // plain connection is taken and the object is fetched separately. Otherwise, one call
            // returns the connection and fills m_oSferaObject through ref.
            if (!m_bUzyjSfery)
            {
                _sqlConn = TworApplication.getInstance().get_SqlConnection();
            }
            else if (m_bSferaWTle)
            {
                _sqlConn = TworApplication.getInstance().get_SqlConnection();
                TworApplication.getInstance().getGTObjectWTle(InsERT.ProduktEnum.gtaProduktSubiekt, ref m_oSferaObject);
            }
            else
            {
                _sqlConn = TworApplication.getInstance().get_SqlConnectionWithSferaObj(_eSfera, ref m_oSferaObject);
            }
            LoadStaticControls();
            // With no connection the dialog is shown, and it calls RefreshDBInfo only on OK.
            // RefreshGrid and LateLoadData run afterwards either way.
            if (_sqlConn == null)
            {
                this.Polacz();
            }
            else
            {
                RefreshDBInfo();
            }
            RefreshGrid();
            _bDataInitialized = false;
            LateLoadData();
            _bDataInitialized = true;
        }

        /// <summary>
        /// KeyPreview lets the form see keys first. Each grid that does not have focus gets the
        /// key, since a focused grid handles its own, and then ProcessKeyDown runs.
        /// </summary>
        protected void TworMainForm_KeyDown(object sender, KeyEventArgs e)
        {
            foreach (TworGrid grid in _tworGrids.Values)
                if (!grid.Focused)
                    grid.TworGrid_KeyDown(sender, e);
            this.ProcessKeyDown(e);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new Size(725, 338);
            this.KeyPreview = true;
            this.Name = "TworMainForm";
            this.ResumeLayout(false);
        }
    }
}
