/*
 * Dialog that collects SQL Server connection settings, opens the connection and hands it to the
 * caller through the public _sqlConn field. The caller sets the public flags and
 * _DodatkowePolaczenie before showing the form, because LogForm_Load reads them to prefill the
 * fields and to decide whether the operator fields show. Prefill comes from a per-user registry
 * key, or from an XML settings file when no server is stored. On connect, btnConnect_Click asks
 * DBUtils.Sql for a connection. On success it writes the fields back to the same key and closes
 * with DialogResult.OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Data.SqlClient;

using Microsoft.Win32;
using Telvotia.Controls;

namespace Telvotia.Forms
{
    public class LogForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Modes for _type, read only in LogForm_Load: LOG_AUTOMATICALLY and SHOW_FILLED_DIALOG
        /// both copy the stored settings into the fields, SHOW_EMPTY_DIALOG leaves them as
        /// designed; the constructor picks SHOW_FILLED_DIALOG.
        /// </summary>
        private const int LOG_AUTOMATICALLY = 0;
        private const int SHOW_EMPTY_DIALOG = 1;
        private const int SHOW_FILLED_DIALOG = 2;


        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblPolaczenie;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.TextBox txtHaslo;
        private System.Windows.Forms.TextBox txtUzytkownik;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chAutentykacjaWindows;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSerwer;
        private Telvotia.Controls.TworTextBox txtGTPass;
        private Telvotia.Controls.TworTextBox txtGTUser;
        private System.Windows.Forms.Label lblGTPass;
        private System.Windows.Forms.Label lblGTUser;
        private System.Windows.Forms.Button button1;
        private Telvotia.Controls.TworCombobox txtBaza;
        /// <summary>
        /// Holds the open connection after the dialog returns OK; it is null after a failed attempt
        /// or when a required operator connection was not obtained.
        /// </summary>
        public SqlConnection _sqlConn;
        public InsERT.ProduktEnum _eSfera;
        /// <summary>
        /// When true, connecting first tries the DBUtils.Sql overload that takes the operator login
        /// and _objGT, and the operator fields are shown and loaded from the registry.
        /// </summary>
        public bool _bUzyjSfery;
        /// <summary>
        /// Only makes the operator fields visible and loaded in LogForm_Load; btnConnect_Click
        /// ignores it.
        /// </summary>
        public bool _bFalszyweUzyjSfery;
        public bool _bSferaWTle;
        /// <summary>
        /// Filled by ref by the operator-aware connect and reset to null when the code falls back
        /// to a plain connection.
        /// </summary>
        public object _objGT;
        /// <summary>
        /// When true, a failed operator-aware attempt ends the click without saving, even if the
        /// plain fallback connection worked.
        /// </summary>
        public bool _bPolaczenieSferyKonieczne;
        /// <summary>
        /// Appended to the application name in the registry path, so each suffix keeps its own
        /// settings; name App with suffix _2 gives Software\Telvotia\App_2.
        /// </summary>
        public string _DodatkowePolaczenie;
        public int _type;
   
        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Kod generowany przez Projektanta formularzy Windows

        /// <summary>
        /// Metoda wymagana dla obsługi projektanta - nie należy modyfikować
        /// zawartość tej metody z edytorem kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPolaczenie = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.txtHaslo = new System.Windows.Forms.TextBox();
            this.txtUzytkownik = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.txtBaza = new Telvotia.Controls.TworCombobox();
            this.txtGTPass = new Telvotia.Controls.TworTextBox();
            this.txtGTUser = new Telvotia.Controls.TworTextBox();
            this.lblGTPass = new System.Windows.Forms.Label();
            this.lblGTUser = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chAutentykacjaWindows = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSerwer = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPolaczenie
            // 
            this.lblPolaczenie.AutoSize = true;
            this.lblPolaczenie.Location = new System.Drawing.Point(120, 241);
            this.lblPolaczenie.Name = "lblPolaczenie";
            this.lblPolaczenie.Size = new System.Drawing.Size(36, 13);
            this.lblPolaczenie.TabIndex = 15;
            this.lblPolaczenie.Text = "BRAK";
            this.lblPolaczenie.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(18, 241);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(96, 13);
            this.label11.TabIndex = 14;
            this.label11.Text = "Status połączenia:";
            this.label11.Visible = false;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(236, 236);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(75, 23);
            this.btnConnect.TabIndex = 16;
            this.btnConnect.Text = "Połącz";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // txtHaslo
            // 
            this.txtHaslo.Location = new System.Drawing.Point(89, 103);
            this.txtHaslo.Name = "txtHaslo";
            this.txtHaslo.PasswordChar = '*';
            this.txtHaslo.Size = new System.Drawing.Size(224, 20);
            this.txtHaslo.TabIndex = 6;
            // 
            // txtUzytkownik
            // 
            this.txtUzytkownik.Location = new System.Drawing.Point(89, 76);
            this.txtUzytkownik.Name = "txtUzytkownik";
            this.txtUzytkownik.Size = new System.Drawing.Size(224, 20);
            this.txtUzytkownik.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 106);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Hasło:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(18, 29);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Serwer:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.txtBaza);
            this.groupBox1.Controls.Add(this.txtGTPass);
            this.groupBox1.Controls.Add(this.txtGTUser);
            this.groupBox1.Controls.Add(this.lblGTPass);
            this.groupBox1.Controls.Add(this.lblGTUser);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.lblPolaczenie);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.btnConnect);
            this.groupBox1.Controls.Add(this.chAutentykacjaWindows);
            this.groupBox1.Controls.Add(this.txtHaslo);
            this.groupBox1.Controls.Add(this.txtUzytkownik);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtSerwer);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Location = new System.Drawing.Point(1, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(403, 265);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Logowanie";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(184, 126);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(129, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Pobierz podmioty";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtBaza
            // 
            this.txtBaza.DisplayMember = "Caption";
            this.txtBaza.FormattingEnabled = true;
            this.txtBaza.Location = new System.Drawing.Point(89, 155);
            this.txtBaza.Name = "txtBaza";
            this.txtBaza.Size = new System.Drawing.Size(222, 21);
            this.txtBaza.TabIndex = 9;
            // 
            // txtGTPass
            // 
            this.txtGTPass.Location = new System.Drawing.Point(184, 204);
            this.txtGTPass.Name = "txtGTPass";
            this.txtGTPass.PasswordChar = '*';
            this.txtGTPass.Size = new System.Drawing.Size(129, 20);
            this.txtGTPass.TabIndex = 13;
            // 
            // txtGTUser
            // 
            this.txtGTUser.Location = new System.Drawing.Point(184, 182);
            this.txtGTUser.Name = "txtGTUser";
            this.txtGTUser.Size = new System.Drawing.Size(129, 20);
            this.txtGTUser.TabIndex = 11;
            // 
            // lblGTPass
            // 
            this.lblGTPass.AutoSize = true;
            this.lblGTPass.Location = new System.Drawing.Point(18, 207);
            this.lblGTPass.Name = "lblGTPass";
            this.lblGTPass.Size = new System.Drawing.Size(87, 13);
            this.lblGTPass.TabIndex = 12;
            this.lblGTPass.Text = "Hasło operatora:";
            // 
            // lblGTUser
            // 
            this.lblGTUser.AutoSize = true;
            this.lblGTUser.Location = new System.Drawing.Point(18, 185);
            this.lblGTUser.Name = "lblGTUser";
            this.lblGTUser.Size = new System.Drawing.Size(160, 13);
            this.lblGTUser.TabIndex = 10;
            this.lblGTUser.Text = "Użytkownik programu (operator):";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 236);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Anuluj";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chAutentykacjaWindows
            // 
            this.chAutentykacjaWindows.AutoSize = true;
            this.chAutentykacjaWindows.Location = new System.Drawing.Point(21, 52);
            this.chAutentykacjaWindows.Name = "chAutentykacjaWindows";
            this.chAutentykacjaWindows.Size = new System.Drawing.Size(135, 17);
            this.chAutentykacjaWindows.TabIndex = 2;
            this.chAutentykacjaWindows.Text = "Autentykacja Windows";
            this.chAutentykacjaWindows.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(18, 79);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Użytkownik:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 158);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(34, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Baza:";
            // 
            // txtSerwer
            // 
            this.txtSerwer.Location = new System.Drawing.Point(89, 26);
            this.txtSerwer.Name = "txtSerwer";
            this.txtSerwer.Size = new System.Drawing.Size(224, 20);
            this.txtSerwer.TabIndex = 1;
            // 
            // LogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 269);
            this.Controls.Add(this.groupBox1);
            this.Name = "LogForm";
            this.Text = "Parametry serwera";
            this.Load += new System.EventHandler(this.LogForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public LogForm()
        {
            _bSferaWTle = false;
            _bPolaczenieSferyKonieczne = false;
            _DodatkowePolaczenie = "";
            _objGT = null;

            _bUzyjSfery = false;
            _bFalszyweUzyjSfery = false;
            _eSfera = InsERT.ProduktEnum.gtaProduktSubiekt;
            _type = SHOW_FILLED_DIALOG;
            //
            // Wymagane dla obsługi projektanta formularzy Windows
            //
            InitializeComponent();
        }

        private bool Polacz(string strSerwer, string strBaza, bool bAutentykacja,string strUzytkownik,
                                        string strHaslo)
        {
            string strConn = "";
            if(strSerwer == "" || strBaza == "")
                return false;

            if( bAutentykacja)
            {
                strConn = "integrated security=SSPI;data source=" + strSerwer + ";persist security info=False;initial catalog=" + strBaza + ";";
            }
            else
            {
                if(strHaslo == "")
                    strConn =        "user id=" + strUzytkownik + 
                                    ";data source=" + strSerwer + ";initial catalog=" + strBaza +";";
                else
                    strConn = "user id=" + strUzytkownik + ";password=" + strHaslo + 
                                                        ";data source=" + strSerwer + ";initial catalog=" + strBaza +";";
            }
                                    
            try
            {
                _sqlConn= new SqlConnection(strConn);
                _sqlConn.Open();
                return true;
            }
            catch(Exception e)
            {
                TworLog.getInstance().SimpleWriteToLogAppend(
                    "błąd połączenia data source=" + strSerwer + ";initial catalog=" + strBaza + "; " + e.Message, 
                    "Polaczenie.txt", TworLog.LOG_ERROR, true);
                _sqlConn = null;
                return false;
            }
        }
        /// <summary>
        /// Connects with the current field values; success saves them and closes with OK, failure
        /// shows a warning and leaves the dialog open for another try.
        /// </summary>
        private void btnConnect_Click(object sender, System.EventArgs e)
        {
            if( _bUzyjSfery)
            {
                // Both calls pass the same server, SQL login and operator login and fill _objGT by
                // ref; _bSferaWTle only picks which DBUtils.Sql method runs.
                if( _bSferaWTle)
                    _sqlConn = DBUtils.Sql.PrepareConnectionWTle( txtSerwer.Text,txtBaza.Text ,txtUzytkownik.Text,
                             txtHaslo.Text, chAutentykacjaWindows.Checked, _eSfera, txtGTUser.Text, txtGTPass.Text ,ref _objGT);
                else
                    _sqlConn = DBUtils.Sql.PrepareConnection( txtSerwer.Text,txtBaza.Text ,txtUzytkownik.Text,
                            txtHaslo.Text, chAutentykacjaWindows.Checked, _eSfera, txtGTUser.Text, txtGTPass.Text ,ref _objGT);
                // A null result means the operator-aware attempt failed, so a plain connection
                // with the same server, database and login is tried and the _objGT from the failed
                // attempt is dropped.
                if( _sqlConn == null)
                {
                    _sqlConn = DBUtils.Sql.PrepareConnection(txtSerwer.Text, txtBaza.Text, txtUzytkownik.Text,
                        txtHaslo.Text, chAutentykacjaWindows.Checked);
                    _objGT = null;
                    // A required operator connection makes the plain fallback unacceptable: it is
                    // closed, cleared and the method returns before SaveSettings, so the registry
                    // is left unchanged.
                    if (_bPolaczenieSferyKonieczne)
                    {
                        Telvotia.Utlis.ShowWarning("Brak licencji Sfery");
                        if (this._sqlConn != null)
                            this._sqlConn.Close();
                        this._sqlConn = null;
                        return;
                    }
                }
            }else
            {
                _sqlConn = DBUtils.Sql.PrepareConnection(txtSerwer.Text,txtBaza.Text ,txtUzytkownik.Text,
                    txtHaslo.Text, chAutentykacjaWindows.Checked);
            }
            // Settings are written only after a connection exists, so a wrong server or password
            // never replaces the stored values.
            if(_sqlConn != null)
            {
                SaveSettings();
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }else
            {
                Telvotia.Utlis.ShowWarning("Błąd połączenia z bazą danych");
                _sqlConn = null;
            }
        }

        /// <summary>
        /// Writes to the key LogForm_Load reads and creates; OpenSubKey here does not create it, so
        /// Load must have run first. Passwords pass through ScramblePass, matching UnScramblePass
        /// in Load.
        /// </summary>
        private void SaveSettings()
        {			
            Microsoft.Win32.RegistryKey key;
			key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                @"Software",RegistryKeyPermissionCheck.ReadWriteSubTree);
            key = key.OpenSubKey(@"Telvotia\" + TworApplication.getInstance().GetName() + this._DodatkowePolaczenie, true);
            key.SetValue("Serwer", txtSerwer.Text);
            key.SetValue("Baza", txtBaza.Text);
            // Stored as integer 1 or 0, the form LogForm_Load casts back with (int) and compares
            // to 1.
            key.SetValue("Autentykacja", this.chAutentykacjaWindows.Checked ? 1 : 0 );
            key.SetValue("Uzytkownik", this.txtUzytkownik.Text);
            key.SetValue("Haslo", Telvotia.Utlis.ScramblePass(txtHaslo.Text));

            key.SetValue("GTUser", this.txtGTUser.Text);
            key.SetValue("GTPass", Telvotia.Utlis.ScramblePass(txtGTPass.Text));

        }



        /// <summary>
        /// Setting DialogResult on a modally shown form closes it, so no Close call is needed.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        /// <summary>
        /// Fallback used when the registry holds no server: reads the first sql_server, auth_mode,
        /// sql_login and database elements. Each read has its own try, so a missing element leaves
        /// that argument unchanged without stopping the rest; if the file cannot be loaded, all
        /// four keep their incoming values. No password is read.
        /// </summary>
        private void FillDaneFromXML(ref string strSerwer, ref string strBaza,
                                        ref int nAutentykacja, ref string strUzytkownik)
        {
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                folder += "\\InsERT\\InsERT GT\\Subiekt.xml";
                XmlDocument doc = new XmlDocument();            
                doc.XmlResolver = null;
                doc.Load(folder);
                try
                {
                    XmlNodeList list = doc.GetElementsByTagName("sql_server");
                    XmlNode node = list[0];
                    strSerwer = node.FirstChild.Value.ToString();
                }catch(Exception)
                {							
                }
                try
                {
                    XmlNodeList list = doc.GetElementsByTagName("auth_mode");
                    XmlNode node = list[0];
                    string strTyp = node.FirstChild.Value.ToString();
                    // windows in any letter case selects integrated login (1); any other text
                    // selects SQL login (0).
                    if( StringComparer.CurrentCultureIgnoreCase.Equals(strTyp,"windows"))
                    {
                        nAutentykacja = 1;
                    }else
                    {
                        nAutentykacja = 0;
                    }
                }catch(Exception)
                {							
                }
                try
                {
                    XmlNodeList list = doc.GetElementsByTagName("sql_login");
                    XmlNode node = list[0];
                    strUzytkownik = node.FirstChild.Value.ToString();
                    // Keeps the text before the first backslash, so user\x becomes user; a
                    // backslash at index 0 fails the > 0 test and the value stays whole.
                    if( strUzytkownik.IndexOf("\\") > 0)
                    {
                        strUzytkownik = strUzytkownik.Substring(0,strUzytkownik.IndexOf("\\"));
                    }
                }catch(Exception)
                {							
                }
                try
                {
                    XmlNodeList list = doc.GetElementsByTagName("database");
                    XmlNode node = list[0];
                    strBaza = node.FirstChild.Value.ToString();
                }catch(Exception)
                {							
                }
            }catch(Exception)
            {	
                //plik nie istnieje
            }
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it, so on a first run every GetValue returns its
        /// default.
        /// </summary>
        private void LogForm_Load(object sender, System.EventArgs e)
        {
            Microsoft.Win32.RegistryKey key;
			key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                @"Software",RegistryKeyPermissionCheck.ReadWriteSubTree);

            key = key.CreateSubKey(@"Telvotia\" + TworApplication.getInstance().GetName()	+ this._DodatkowePolaczenie);

            string strSerwer = (string)key.GetValue("Serwer","");
            string strBaza= (string)key.GetValue("Baza","");
            int nAutentykacja= (int)key.GetValue("Autentykacja",0);
            string strUzytkownik = (string)key.GetValue("Uzytkownik","");
            string strHaslo = Telvotia.Utlis.UnScramblePass((string)key.GetValue("Haslo",""));
            // An empty server counts as no saved settings, so the XML file supplies server,
            // database, authentication and login while the password keeps its registry value.
            if( strSerwer == "") 
            {
                FillDaneFromXML(ref strSerwer, ref strBaza, ref nAutentykacja, ref strUzytkownik);
            }
            // With SHOW_EMPTY_DIALOG the values read above are discarded and the fields keep their
            // designer text.
            if( this._type == LOG_AUTOMATICALLY || this._type == SHOW_FILLED_DIALOG)
            {
                txtSerwer.Text = strSerwer;
                this.txtBaza.Text = strBaza;
                this.txtUzytkownik.Text = strUzytkownik;
                this.txtHaslo.Text = strHaslo;
                this.chAutentykacjaWindows.Checked = nAutentykacja == 1 ? true : false;

            }
            // Operator fields are hidden only when neither flag is set; otherwise they stay
            // visible and receive the stored operator login.
            if(!_bUzyjSfery && !_bFalszyweUzyjSfery)
            {
                lblGTPass.Visible = false;
                lblGTUser.Visible = false;
                txtGTPass.Visible = false;
                txtGTUser.Visible = false;
            }
            else
            {
                this.txtGTUser.Text = (string)key.GetValue("GTUser","");
                this.txtGTPass.Text = Telvotia.Utlis.UnScramblePass((string)key.GetValue("GTPass",""));
            }
        }

        /// <summary>
        /// Fills the database combo: connects to master with the current login, runs the
        /// sp_Databases stored procedure and, for each name in its first column, opens that
        /// database separately and lists it only if sys.extended_properties has inspdm set to true.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                SqlConnection sqlConn = Telvotia.DBUtils.Sql.PrepareConnection(txtSerwer.Text, 
                    "master", txtUzytkownik.Text, txtHaslo.Text, this.chAutentykacjaWindows.Checked);
                if (sqlConn == null)
                {
                    Telvotia.Utlis.ShowWarning("Brak połączenia z serwerem.\nSprawdź ponownie parametry połączenia.");
                    return;
                }
                SqlCommand cmd = sqlConn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "sp_Databases";
                SqlDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    string strBaza = reader.GetString(0);

                    //tworzenie połączenia z bazą
                    SqlConnection sqlConnBaza = Telvotia.DBUtils.Sql.PrepareConnection(txtSerwer.Text,
                        strBaza, txtUzytkownik.Text, txtHaslo.Text, this.chAutentykacjaWindows.Checked);

                    object objInspdm = Telvotia.DBUtils.Sql.GetValueFromQuery(
                        "select value from sys.extended_properties where name = 'inspdm' and value = 'true'", sqlConnBaza);
                    if (sqlConnBaza != null)
                        sqlConnBaza.Close();

                    //dodawannie bazy do listy
                    if (objInspdm != null)
                    {
                        txtBaza.AddItem(strBaza, strBaza);
                    }
                }
                reader.Close();
                sqlConn.Close();
                // The first entry is selected only when nothing is typed or chosen, so an existing
                // choice is kept.
                if (txtBaza.Text == "" && txtBaza.Items.Count > 0)
                {
                    txtBaza.SelectedIndex = 0;
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception ex)
            {
                // Any exception restores the cursor and shows its message instead of leaving the
                // handler.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Telvotia.Utlis.ShowWarning("Wystąpił błąd: " + ex.Message);
            }
        }


    }
}
