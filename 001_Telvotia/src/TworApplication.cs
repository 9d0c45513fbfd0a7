/*
 * Keeps one process-wide object holding the application name and version plus several flags and
 * strings set through paired Set and Get methods, along with helpers that read and write registry
 * values. The name given to SetName selects the subkey Software\Telvotia\ plus that name. Most
 * methods use that subkey under HKEY_CURRENT_USER and the LOCAL methods use it under
 * HKEY_LOCAL_MACHINE, so the name has to be set before any registry access. The connection methods
 * read Serwer, Baza, Autentykacja, Uzytkownik, Haslo, GTUser and GTPass from that key. They then
 * either build a SqlConnection through DBUtils.Sql.PrepareConnection or start an InsERT.GT object
 * through Uruchom.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Telvotia
{
    public class TworApplication
    {
        string m_strAppName;
        string m_strVersion;
        bool m_bWersjaDemo;
        string m_strNIPNabywcy;
        string m_strWebsite;

        /// <summary>
        /// The constructor does not set these two, so they stay null until SetProductCode and
        /// SetProductCheck are called.
        /// </summary>
        string m_strProductCode;
        string m_strProductCheck;

        bool m_bSprawdzajLicencje;


        private static TworApplication m_Instance = null;

        /// <summary>
        /// Private, so the only instance comes from getInstance. The default name nieznana is the
        /// one the registry paths use until SetName replaces it.
        /// </summary>
        private TworApplication()
        {
            m_strAppName = "nieznana";
            m_strVersion = "0.00";
            m_bWersjaDemo = false;
            m_strNIPNabywcy = "";
            m_strWebsite = "";
            m_bSprawdzajLicencje = false;
 
        }

        public void SetProductCode(string strCode)
        {
            m_strProductCode = strCode;
        }

        public string GetProductCode()
        {
            return m_strProductCode;
        }


        public bool SprawdzajLicencje()
        {
            return m_bSprawdzajLicencje;
        }

        public void SetSprawdzajLicencje(bool bSprawdzaj)
        {
            m_bSprawdzajLicencje = bSprawdzaj;
        }

        public void SetProductCheck(string strCode)
        {
            m_strProductCheck = strCode;
        }

        public string GetProductCheck()
        {
            return m_strProductCheck;
        }


        /// <summary>
        /// Both flags are false, so the options hold gtaUruchomWTle alone.
        /// </summary>
        public void getGTObjectWTle(InsERT.ProduktEnum eSfera, ref object objGT)
        {
            getGTObjectWTleEx(eSfera, ref objGT, false, false);

        }

        /// <summary>
        /// Adds the new-instance flag to the background start.
        /// </summary>
        public void getGTObjectWTleNowy(InsERT.ProduktEnum eSfera, ref object objGT)
        {
            getGTObjectWTleEx(eSfera, ref objGT, true, false);

        }

        /// <summary>
        /// With both flags true, the options are replaced by gtaUruchomNowy alone.
        /// </summary>
        public void getGTObjectNowy(InsERT.ProduktEnum eSfera, ref object objGT)
        {
            getGTObjectWTleEx(eSfera, ref objGT, true, true);

        }

        /// <summary>
        /// CreateSubKey creates the application key if it is missing, and then every setting falls
        /// back to its empty or zero default. The settings configure a fresh InsERT.GT, and the
        /// result of Uruchom comes back through objGT. Any exception leaves objGT null, which is
        /// the only sign of failure.
        /// </summary>
        public void getGTObjectWTleEx(InsERT.ProduktEnum eSfera, ref object objGT, bool bNowy, bool bVisible)
        {
            try
            {

                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Telvotia\\" + TworApplication.getInstance().GetName());

                string strSerwer = (string)rkObj.GetValue("Serwer", "");
                string strBaza = (string)rkObj.GetValue("Baza", "");
                // The (int) cast needs Autentykacja to be stored as a DWORD; a value of any other
                // type throws, and here that ends with objGT null.
                int nAuth = (int)rkObj.GetValue("Autentykacja", 0);
                string strUzytkownik = (string)rkObj.GetValue("Uzytkownik", "");
                string strHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("Haslo", ""));
                string strOperator = (string)rkObj.GetValue("GTUser", "");
                string strOperatorHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("GTPass", ""));
                rkObj.Close();

                bool bAuth;
                // Autentykacja 0 selects mixed authentication with the stored user and password.
                // Any other number, for example 1 or 2, selects Windows authentication.
                if (nAuth == 0) bAuth = false;
                else bAuth = true;

                InsERT.GT oGT;
                oGT = new InsERT.GT();

                if (bAuth)
                    oGT.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaWindows;
                else
                    oGT.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaMieszana;

                oGT.Baza = strBaza;
                oGT.Serwer = strSerwer;
                oGT.Produkt = eSfera;
                oGT.Uzytkownik = strUzytkownik;
                oGT.UzytkownikHaslo = strHaslo;
                oGT.Operator = strOperator;
                oGT.OperatorHaslo = strOperatorHaslo;

                int nOptions = (int)InsERT.UruchomEnum.gtaUruchomWTle;

                // The resulting options by case are as follows. With bNowy false, the value is
                // gtaUruchomWTle alone whatever bVisible is. With bNowy true and bVisible false,
                // it is gtaUruchomWTle | gtaUruchomNowy. With both true, it is replaced by
                // gtaUruchomNowy alone, which drops the background flag.
                if ((bNowy) && (!bVisible)) nOptions = nOptions | (int)InsERT.UruchomEnum.gtaUruchomNowy;
                if (bNowy) if (bVisible) nOptions = (int)InsERT.UruchomEnum.gtaUruchomNowy;


                objGT = oGT.Uruchom(0, nOptions);

            }
            catch (Exception)
            {
                objGT = null;
            }

        }

        /// <summary>
        /// A first PrepareConnection call without the sphere data serves as a gate: null there
        /// returns null at once. Otherwise that connection is closed, and the second call, which
        /// also receives the sphere, the operator credentials and objGT by reference, supplies the
        /// result. There is no try here, so registry and cast errors reach the caller.
        /// </summary>
        public SqlConnection get_SqlConnectionWithSferaObj(InsERT.ProduktEnum eSfera, ref object objGT)
        {

                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Telvotia\\" + TworApplication.getInstance().GetName());

                string strSerwer = (string)rkObj.GetValue("Serwer", "");
                string strBaza = (string)rkObj.GetValue("Baza", "");
                int nAuth = (int)rkObj.GetValue("Autentykacja", 0);
                string strUzytkownik = (string)rkObj.GetValue("Uzytkownik", "");
                string strHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("Haslo", ""));
                string strOperator = (string)rkObj.GetValue("GTUser", "");
                string strOperatorHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("GTPass", ""));
                rkObj.Close();


            bool bAuth;
            if (nAuth == 0) bAuth = false;
            else bAuth = true;

            SqlConnection oConnsql;
            oConnsql = Telvotia.DBUtils.Sql.PrepareConnection(strSerwer, strBaza, strUzytkownik, strHaslo, bAuth);

            if (oConnsql == null)
                return null;

            oConnsql.Close();

            return Telvotia.DBUtils.Sql.PrepareConnection(strSerwer, strBaza, strUzytkownik, strHaslo, bAuth, eSfera, strOperator, strOperatorHaslo, ref objGT);

        }



        /// <summary>
        /// Opens Software with write access and creates the application subkey when it is absent.
        /// Returns an empty string when no Serwer value is stored.
        /// </summary>
        public string getSerwer()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                string strSerwer = (string)rkObj.GetValue("Serwer", "");

                return strSerwer;
        }


        /// <summary>
        /// Unlike the other registry readers in this class, this overload catches every exception.
        /// A missing Software key, a non-int value or any other failure all return nDefaultValue.
        /// </summary>
        public int ReadIntFromRegistry(string strKeyName, int nDefaultValue)
        {
            try
            {
                int nResult = 0;

                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                nResult = (int)rkObj.GetValue(strKeyName, nDefaultValue);

                return nResult;
            }
            catch (Exception)
            {
                return nDefaultValue;
            }

        }

        /// <summary>
        /// Converts the stored value with ToString, so a DWORD 5 comes back as the text 5. The
        /// overload that takes a subkey casts instead and throws for values that are not strings.
        /// </summary>
        public string ReadStringFromRegistry(string strKeyName, string strDefaultValue)
        {

            string strResult = "";

            Microsoft.Win32.RegistryKey rkObj;
            rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

            strResult = rkObj.GetValue(strKeyName, strDefaultValue).ToString();

            return strResult;
        }


        /// <summary>
        /// Reads from one extra level below the application key, for example strSubKey X gives
        /// Software\Telvotia\ plus the name plus \X. That subkey is created when absent.
        /// </summary>
        public int ReadIntFromRegistry(string strKeyName, string strSubKey, int nDefaultValue)
        {

            int nResult = 0;

            Microsoft.Win32.RegistryKey rkObj;
            rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + strSubKey);

            nResult = (int)rkObj.GetValue(strKeyName, nDefaultValue);

            return nResult;

        }

        public string ReadStringFromRegistry(string strKeyName, string strSubKey, string strDefaultValue)
        {

            string strResult = "";

            Microsoft.Win32.RegistryKey rkObj;
            rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + strSubKey);

            strResult = (string)rkObj.GetValue(strKeyName, strDefaultValue);

            return strResult;
        }

        /// <summary>
        /// Uses HKEY_LOCAL_MACHINE with read-only access and OpenSubKey instead of CreateSubKey, so
        /// nothing is created and a missing subkey returns nDefaultValue.
        /// </summary>
        public int ReadIntFromRegistryLOCAL(string strKeyName, string strSubKey, int nDefaultValue)
        {

            int nResult = 0;

            Microsoft.Win32.RegistryKey rkObj;
            rkObj = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
            rkObj = rkObj.OpenSubKey("Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + strSubKey);

            if (rkObj == null)
                return nDefaultValue;

            nResult = (int)rkObj.GetValue(strKeyName, nDefaultValue);

            return nResult;

        }

        /// <summary>
        /// Same lookup for strings; the cast throws InvalidCastException when the stored value is
        /// not a string.
        /// </summary>
        public string ReadStringFromRegistryLOCAL(string strKeyName, string strSubKey, string strDefaultValue)
        {

            string strResult = "";

            Microsoft.Win32.RegistryKey rkObj;
            rkObj = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
            rkObj = rkObj.OpenSubKey("Telvotia\\" + TworApplication.getInstance().GetName() + "\\" + strSubKey);

            if (rkObj == null)
                return strDefaultValue;

            strResult = (string)rkObj.GetValue(strKeyName, strDefaultValue);

            return strResult;
        }


        /// <summary>
        /// Writes directly under the application key in HKEY_LOCAL_MACHINE with no subkey
        /// parameter. It opens that key writable, creates it only when absent and closes both keys
        /// afterwards.
        /// </summary>
        public void WriteIntToRegistryLOCAL(string strKeyName, int nValue)
        {
            Microsoft.Win32.RegistryKey rkObjMain;
            Microsoft.Win32.RegistryKey rkObjSub;

            rkObjMain = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObjSub = rkObjMain.OpenSubKey("Telvotia\\" + TworApplication.getInstance().GetName(), true);

            if (rkObjSub == null)
                rkObjSub = rkObjMain.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

            rkObjSub.SetValue(strKeyName, nValue);
            rkObjSub.Close();
            rkObjMain.Close();

        }


        /// <summary>
        /// String counterpart of the method above; SetValue stores the value as a string.
        /// </summary>
        public void WriteStringToRegistryLOCAL(string strKeyName, string strValue)
        {
            Microsoft.Win32.RegistryKey rkObjMain;
            Microsoft.Win32.RegistryKey rkObjSub;

            rkObjMain = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObjSub = rkObjMain.OpenSubKey("Telvotia\\" + TworApplication.getInstance().GetName(), true);

            if (rkObjSub == null)
                rkObjSub = rkObjMain.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

            rkObjSub.SetValue(strKeyName, strValue);
            rkObjSub.Close();
            rkObjMain.Close();

        }

        /// <summary>
        /// SetValue with an int stores a DWORD, which is the type the (int) casts in the
        /// HKEY_CURRENT_USER readers expect.
        /// </summary>
        public void WriteIntToRegistry(string strKeyName, int nValue)
        {
            Microsoft.Win32.RegistryKey rkObj;

            rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());
            rkObj.SetValue(strKeyName, nValue);

        }


        /// <summary>
        /// Stores a string under the HKEY_CURRENT_USER application key, where
        /// ReadStringFromRegistry finds it by the same name.
        /// </summary>
        public void WriteStringToRegistry(string strKeyName, string strValue)
        {
            Microsoft.Win32.RegistryKey rkObj;

            rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
            rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());
            rkObj.SetValue(strKeyName, strValue);
        }

        public string getBaza()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                string strBaza = (string)rkObj.GetValue("Baza", "");

                return strBaza;
        }

        /// <summary>
        /// Returns the raw number; the connection methods read 0 as mixed authentication and
        /// anything else as Windows authentication.
        /// </summary>
        public int getAutentykacja()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                int nAuth = (int)rkObj.GetValue("Autentykacja", 0);

                return nAuth;
        }

        public string getUzytkownik()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                string strUzytkownik = (string)rkObj.GetValue("Uzytkownik", "");

                return strUzytkownik;
        }

        /// <summary>
        /// Applies the same Utlis.UnScramblePass step that the connection methods use on Haslo.
        /// </summary>
        public string getHaslo()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkObj = rkObj.CreateSubKey("Telvotia\\" + TworApplication.getInstance().GetName());

                string strHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("Haslo", ""));

                return strHaslo;
        }

        /// <summary>
        /// Builds the connection from the HKEY_CURRENT_USER settings without the sphere or the
        /// operator values. A null from PrepareConnection is returned unchanged.
        /// </summary>
        public SqlConnection get_SqlConnection()
        {
                Microsoft.Win32.RegistryKey rkObj;
                rkObj = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Telvotia\\" + TworApplication.getInstance().GetName());

                string strSerwer = (string)rkObj.GetValue("Serwer", "");
                string strBaza = (string)rkObj.GetValue("Baza", "");
                int nAuth = (int)rkObj.GetValue("Autentykacja", 0);
                string strUzytkownik = (string)rkObj.GetValue("Uzytkownik", "");
                string strHaslo = Telvotia.Utlis.UnScramblePass((string)rkObj.GetValue("Haslo", ""));
                rkObj.Close();

            bool bAuth;
            if (nAuth == 0) bAuth = false;
            else bAuth = true;

            SqlConnection oConnsql;
            oConnsql = Telvotia.DBUtils.Sql.PrepareConnection(strSerwer, strBaza, strUzytkownik, strHaslo, bAuth);

            return oConnsql;

        }

        public InsERT.GT get_GTObj;


        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards; every
        /// registry method calls this to get the application name.
        /// </summary>
        public static TworApplication getInstance()
        {
            if (m_Instance == null)
                m_Instance = new TworApplication();

            return m_Instance;
        }



        /// <summary>
        /// Sets the name used in every registry path; calls made before this read and write under
        /// the default nieznana subkey.
        /// </summary>
        public void SetName(string strName)
        {
            m_strAppName = strName;
        }

        public void SetDemo(bool bDemo)
        {
            m_bWersjaDemo = bDemo;
        }


        public bool IsDemo()
        {
            return m_bWersjaDemo;
        }
        public string GetName()
        {
            return m_strAppName;
        }

        public void SetVersion(string strVersion)
        {
            m_strVersion = strVersion;
        }

        public string GetVersion()
        {
            return m_strVersion;
        }

        public void SetPdm(string strPdm)
        {
            m_strNIPNabywcy = strPdm;
        }

        public string GetPdm()
        {
            return m_strNIPNabywcy;
        }

        public void SetWebsite(string strWeb)
        {
            m_strWebsite = strWeb;
        }

        public string GetWebsite()
        {
            return m_strWebsite;
        }

    }

}
