/*
 * Tests the ways the Telvotia programs get a SqlConnection to the local database. The sources are
 * registry settings, server and login arguments, an ADO connection, a report host's data object, a
 * Sfera object and the LogForm login dialog. UstawieniaBazy is the shared helper: Zapisz makes a
 * program name current and rewrites its registry key, which get_SqlConnection then reads. Firma
 * reads the company name, so comparing it with FIRMA proves the connection reached the expected
 * database. Komunikat and Bledy read message box text and the error log for the other test
 * classes. A wrong password is expected to give null, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Telvotia;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Telvotia.Forms;
using Xunit;

namespace Przeceny.Tests
{
    // Ustawienia połączenia w rejestrze (Software\Telvotia\nazwa programu), jak je zapisuje LogForm
    public static class UstawieniaBazy
    {
        /// <summary>
        /// SetName runs first so later reads by the singleton use this program's key. The key tree
        /// is deleted (false: no error when it is absent) and then recreated, so values from an
        /// earlier run, such as GTUser, cannot leak into a test. Autentykacja 0 means login by user
        /// and password. The password is stored only after Utlis.ScramblePass. The open key is
        /// returned so callers can add values.
        /// </summary>
        public static RegistryKey Zapisz(string strProgram, string strHaslo = "Subiekt123!")
        {
            TworApplication.getInstance().SetName(strProgram);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Telvotia\\" + strProgram, false);
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Telvotia\\" + strProgram);
            rk.SetValue("Serwer", "localhost");
            rk.SetValue("Baza", "subiekt");
            rk.SetValue("Autentykacja", 0);
            rk.SetValue("Uzytkownik", "subiekt");
            rk.SetValue("Haslo", Utlis.ScramblePass(strHaslo));
            return rk;
        }

        // treść MessageBoxa (Mono rysuje ją sam, bez etykiety)
        public static string Komunikat(Form f)
        {
            // Reads the private instance field msgbox_text of the form's runtime type. If the type
            // has no such field, the window caption is returned instead.
            System.Reflection.FieldInfo fi = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return fi == null ? f.Text : (string)fi.GetValue(f);
        }

        // Errors.txt w katalogu logów biblioteki, wyznaczonym jak w TworLog
        public static string[] Bledy()
        {
            // The error log only grows across runs, so callers search it with Contains instead of
            // checking the last line. A missing file gives an empty array, so those assertions
            // fail rather than throw.
            string strPlik = Utlis.getCurrentDir() + "\\Log\\Errors.txt";
            return System.IO.File.Exists(strPlik) ? System.IO.File.ReadAllLines(strPlik) : new string[0];
        }

        public static string Firma(SqlConnection sqlConn)
        {
            // The tests in BazaSqlTesty expect GetValueFromQuery to return null when no row
            // matches. In that case Firma returns null and the caller's equality check fails.
            return (string)Sql.GetValueFromQuery("select adr_Nazwa from adr__Ewid where adr_TypAdresu = 8", sqlConn);
        }
    }

    // Połączenie z bazą Subiekta na wszystkie sposoby, jakimi łączą się programy Telvotii
    public class BazaPolaczenieTesty
    {
        /// <summary>
        /// Every successful connection in this class is checked by comparing Firma with this value.
        /// </summary>
        private const string FIRMA = "Delikatesy Przykład Sp. z o.o.";

        // gospodarz zestawień (Subiekt) podaje wtyczce połączenie ADO
        private class DaneZestawienia : ZestManLib.IZestawienieComDane
        {
            /// <summary>
            /// This is the only member the test needs. An ADODB.Connection is stored here, as the
            /// report host would supply it.
            /// </summary>
            public object Connection { get; set; }
        }

        /// <summary>
        /// Builds the connection only; it is never opened here. The library calls in the tests must
        /// turn this unopened object into a working SqlConnection, or return null when the password
        /// is wrong.
        /// </summary>
        private static ADODB.Connection PolaczenieAdo(string strHaslo)
        {
            return new ADODB.Connection
            {
                ConnectionString = "Provider=SQLOLEDB.1;Password=" + strHaslo + ";Persist Security Info=True;User ID=subiekt;" +
                    "Initial Catalog=subiekt;Data Source=localhost;Workstation ID=KASA1"
            };
        }

        [Fact]
        public void GetSqlConnection_ZUstawienWRejestrze()
        {
            UstawieniaBazy.Zapisz("BazaPolaczenieTesty");
            // The using block disposes each connection right after the check, so the next call
            // starts from a new one.
            using (SqlConnection sqlConn = TworApplication.getInstance().get_SqlConnection())
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            // złe hasło w rejestrze: brak połączenia zamiast wyjątku
            UstawieniaBazy.Zapisz("BazaPolaczenieTesty", "zle");
            // The key is rewritten with a bad password under the same program name. The same call
            // must now return null instead of throwing.
            Assert.Null(TworApplication.getInstance().get_SqlConnection());
        }

        [Fact]
        public void PrepareConnection_PoSerwerzeBazieILoginie()
        {
            // Arguments in order: server, database, user, password, Windows authentication flag.
            using (SqlConnection sqlConn = Sql.PrepareConnection("localhost", "subiekt", "subiekt", "Subiekt123!", false))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            // An empty database name is expected to give null, not a connection to a default
            // database.
            Assert.Null(Sql.PrepareConnection("localhost", "", "subiekt", "Subiekt123!", false));
            Assert.Null(Sql.PrepareConnection("localhost", "subiekt", "subiekt", "zle", false));
            // autentykacja Windows jest odrzucana przez serwer
            Assert.Null(Sql.PrepareConnection("localhost", "subiekt", "", "", true));
        }

        [Fact]
        public void PrepareConnection_ZPolaczeniaAdoIZDanychZestawienia()
        {
            using (SqlConnection sqlConn = Sql.PrepareConnectionFromADO(PolaczenieAdo("Subiekt123!")))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            DaneZestawienia dane = new DaneZestawienia { Connection = PolaczenieAdo("Subiekt123!") };
            // The overload taking the data object reads its Connection property and goes the same
            // way as the direct ADO overload above.
            using (SqlConnection sqlConn = Sql.PrepareConnection(dane))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            // Replacing only the Connection property on the same object is enough to make the call
            // fail.
            dane.Connection = PolaczenieAdo("zle");
            Assert.Null(Sql.PrepareConnection(dane));
        }

        [Fact]
        public void PrepareConnection_PrzezSfere()
        {
            // objGT receives the Sfera object by ref. It is reset to null before each call, so
            // each type assertion checks what that call produced.
            object objGT = null;
            using (SqlConnection sqlConn = Sql.PrepareConnection("localhost", "subiekt", "subiekt", "Subiekt123!", false,
                InsERT.ProduktEnum.gtaProduktSubiekt, ref objGT))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            // The product enum passed in decides the runtime type of the returned object.
            Assert.IsType<InsERT.Subiekt>(objGT);
            // połączenie ADO z obiektem Sfery
            objGT = null;
            using (SqlConnection sqlConn = Sql.PrepareConnection(PolaczenieAdo("Subiekt123!"), true, InsERT.ProduktEnum.gtaProduktGratyfikant, ref objGT))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            Assert.IsType<InsERT.Gratyfikant>(objGT);
            // w tle, z operatorem programu
            objGT = null;
            using (SqlConnection sqlConn = Sql.PrepareConnectionWTle("localhost", "subiekt", "subiekt", "Subiekt123!", false,
                InsERT.ProduktEnum.gtaProduktRewizor, "Szef", "", ref objGT))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            // Sfera nie uruchomiła się (złe hasło): brak połączenia
            Assert.Null(Sql.PrepareConnection("localhost", "subiekt", "subiekt", "zle", false, InsERT.ProduktEnum.gtaProduktSubiekt, ref objGT));
        }

        [Fact]
        public void GetSqlConnectionWithSferaObj_ZUstawienWRejestrze()
        {
            // GTUser is added to the freshly written key before get_SqlConnectionWithSferaObj
            // reads the settings.
            UstawieniaBazy.Zapisz("BazaPolaczenieTesty").SetValue("GTUser", "Szef");
            object objGT = null;
            using (SqlConnection sqlConn = TworApplication.getInstance().get_SqlConnectionWithSferaObj(InsERT.ProduktEnum.gtaProduktSubiekt, ref objGT))
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
            Assert.IsType<InsERT.Subiekt>(objGT);
            // obiekt Sfery z ustawień połączenia
            SqlConnection sqlNowe = new SqlConnection("user id=subiekt;password=Subiekt123!;data source=localhost;initial catalog=subiekt;");
            Assert.IsType<InsERT.Subiekt>(Sql.GetSferaObjFromConnection(sqlNowe, InsERT.ProduktEnum.gtaProduktSubiekt));
        }

        /// <summary>
        /// The form is shown first so its controls exist and can be clicked. The database combobox
        /// is left for the caller: one test fills it by fetching databases, the other types into
        /// it.
        /// </summary>
        private static LogForm OknoLogowania(string strHaslo)
        {
            LogForm f = new LogForm();
            f.Show();
            Okna.Znajdz<TextBox>(f, t => t.Name == "txtSerwer").Text = "localhost";
            Okna.Znajdz<TextBox>(f, t => t.Name == "txtUzytkownik").Text = "subiekt";
            Okna.Znajdz<TextBox>(f, t => t.Name == "txtHaslo").Text = strHaslo;
            return f;
        }

        [Fact]
        public void LogForm_PobierzPodmiotyIPolacz_ZapisujeUstawienia()
        {
            // The key is deleted after SetName, so every value asserted below must have been
            // written by LogForm itself.
            TworApplication.getInstance().SetName("BazaLogForm");
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Telvotia\\BazaLogForm", false);
            LogForm f = OknoLogowania("Subiekt123!");
            TworCombobox txtBaza = Okna.Znajdz<TworCombobox>(f, c => c.Name == "txtBaza");
            // With no responses queued, Okna closes any modal window that appears. An empty Teksty
            // list therefore means the fetch raised no message.
            using (Okna o = new Okna())
            {
                Okna.Klik("Pobierz podmioty")(f);
                Assert.Empty(o.Teksty);
            }
            // tylko bazy Subiekta (sys.extended_properties inspdm), bez bazy serwera (master)
            string[] aBazy = txtBaza.Items.Cast<ControlItem>().Select(ci => ci.Caption).ToArray();
            Assert.Contains("subiekt", aBazy);
            Assert.DoesNotContain("master", aBazy);
            // After a successful fetch the combobox already shows the database, so Połącz can be
            // clicked without choosing one.
            Assert.Equal("subiekt", txtBaza.Text);
            // On success the form sets DialogResult.OK and keeps its open connection in _sqlConn.
            // The test closes that connection itself.
            Okna.Klik("Połącz")(f);
            Assert.Equal(DialogResult.OK, f.DialogResult);
            Assert.Equal(FIRMA, UstawieniaBazy.Firma(f._sqlConn));
            f._sqlConn.Close();
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Telvotia\\BazaLogForm");
            Assert.Equal("localhost", rk.GetValue("Serwer"));
            Assert.Equal("subiekt", rk.GetValue("Baza"));
            Assert.Equal("subiekt", rk.GetValue("Uzytkownik"));
            // The stored password must not be the plain text. Zapisz stores it the same way,
            // through Utlis.ScramblePass.
            Assert.NotEqual("Subiekt123!", rk.GetValue("Haslo"));
            // program łączy się później sam z zapisanych ustawień
            using (SqlConnection sqlConn = TworApplication.getInstance().get_SqlConnection())
                Assert.Equal(FIRMA, UstawieniaBazy.Firma(sqlConn));
        }

        [Fact]
        public void LogForm_ZleHaslo_OstrzezenieIBrakZapisu()
        {
            TworApplication.getInstance().SetName("BazaLogFormZle");
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Telvotia\\BazaLogFormZle", false);
            using (LogForm f = OknoLogowania("zle"))
            {
                Okna.Znajdz<TworCombobox>(f, c => c.Name == "txtBaza").Text = "subiekt";
                List<string> lKomunikaty = new List<string>();
                // The same handler is queued twice, once for each expected message box. It records
                // the text through Komunikat and closes the box with OK, so both clicks below
                // return.
                Action<Form> odpowiedz = m => { lKomunikaty.Add(UstawieniaBazy.Komunikat(m)); Okna.Klik("OK")(m); };
                using (new Okna(odpowiedz, odpowiedz))
                {
                    Okna.Klik("Pobierz podmioty")(f);
                    Okna.Klik("Połącz")(f);
                }
                // The order matters: the fetch fails first with a server message, then the connect
                // fails with a database message.
                Assert.Equal(new[] { "Brak połączenia z serwerem.\nSprawdź ponownie parametry połączenia.", "Błąd połączenia z bazą danych" }, lKomunikaty);
                Assert.Null(f._sqlConn);
                Assert.True(f.Visible);
                // OpenSubKey is expected to return a key here, since GetValue is called on it
                // directly. That key must hold no Serwer value, because a failed connect saves
                // nothing.
                Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\Telvotia\\BazaLogFormZle").GetValue("Serwer"));
            }
        }
    }
}
