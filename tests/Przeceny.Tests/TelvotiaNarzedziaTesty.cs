/*
 * Covers Telvotia utilities on their own: log writers that put files in the library folder, the
 * static Utlis helpers, modal information and licence dialogs, and FTP transfer against a local
 * server. Files written here get unique names from NowaNazwa and are deleted once checked, so runs
 * don't see each other's output. Dialogs are answered through Okna handlers, and message box text
 * is read with Komunikat because the box may have no label.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.Forms;
using Telvotia.Grid;
using Xunit;

namespace Przeceny.Tests
{
    // Pliki logów, pomocnicy Utlis, okna informacji, sprawdzanie numeru licencji, FTPUtils
    public class TelvotiaNarzedziaTesty
    {
        // pliki logów leżą w katalogu biblioteki wyznaczonym jak w kodzie (pod Mono ścieżka z "\" jest względna wobec bieżącego katalogu)
        private static string Plik(string strNazwa)
        {
            // A backslash joins the name to the library folder; the Log subfolder is reached the
            // same way, e.g. Plik("Log\\" + name).
            return Utlis.getCurrentDir() + "\\" + strNazwa;
        }

        private static string NowaNazwa()
        {
            return "Test_" + Guid.NewGuid().ToString("N") + ".txt";
        }

        // treść MessageBoxa (Mono rysuje ją sam, bez etykiety)
        private static string Komunikat(Form f)
        {
            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reads the private msgbox_text field when the form has one, else the window title.
            return fi == null ? f.Text : (string)fi.GetValue(f);
        }

        [Fact]
        public void TworLog_PoziomyIZnacznikCzasu()
        {
            TworLog log = TworLog.getInstance();
            string strNazwa = NowaNazwa();
            // At level WARNING, the error and the warning are written and the info line is
            // dropped, giving two lines.
            log.SetLogLevel(TworLog.LOG_WARNING);
            // Only this call asks for a timestamp, so only the first line carries the "yyyy-mm-dd
            // hh:mm:ss " prefix.
            log.SimpleWriteToLogAppend("błąd", strNazwa, TworLog.LOG_ERROR, true);
            log.SimpleWriteToLogAppend("informacja", strNazwa, TworLog.LOG_INFO, false);
            log.SimpleWriteToLogAppend("ostrzeżenie", strNazwa, TworLog.LOG_WARNING, false);
            // Level ERROR stays in force for the continuous log below, which is why LogInfo is
            // skipped there.
            log.SetLogLevel(TworLog.LOG_ERROR);
            string[] aLinie = File.ReadAllLines(Plik("Log\\" + strNazwa));
            Assert.Equal(2, aLinie.Length);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d błąd$", aLinie[0]);
            Assert.Equal("ostrzeżenie", aLinie[1]);
            File.Delete(Plik("Log\\" + strNazwa));

            // log ciągły: LogInfo pominięty przy poziomie błędów, zapis widoczny po zamknięciu
            strNazwa = NowaNazwa();
            // Closed first in case a log is still open from earlier use of the shared instance.
            log.CloseLog();
            Assert.True(log.StartLog(strNazwa));
            log.LogError("start");
            log.LogInfo("szczegóły");
            // The write without a line end and the next write share one line, giving "ab".
            log.WriteToLogNoLineEnd("a");
            log.WriteToLog("b");
            log.CloseLog();
            Assert.Equal(new[] { "start", "ab" }, File.ReadAllLines(Plik(strNazwa)));
            File.Delete(Plik(strNazwa));
        }

        [Fact]
        public void Utlis_PlikiLogow()
        {
            string strNazwa = NowaNazwa();
            // SimpleWriteToLog overwrites the file and adds no line end, so "drugi" replaces
            // "pierwszy". The append variant then adds "trzeci" with a line end, giving
            // "drugitrzeci" and a newline.
            Utlis.SimpleWriteToLog("pierwszy", strNazwa);
            Utlis.SimpleWriteToLog("drugi", strNazwa);
            Utlis.SimpleWriteToLogAppend("trzeci", strNazwa);
            Assert.Equal("drugitrzeci" + Environment.NewLine, File.ReadAllText(Plik(strNazwa)));
            // StartLog also starts the file anew, leaving only "wiersz".
            StreamWriter w = Utlis.StartLog(strNazwa);
            Utlis.WriteToLog(w, "wiersz");
            Utlis.EndLog(w);
            Assert.Equal("wiersz" + Environment.NewLine, File.ReadAllText(Plik(strNazwa)));
            File.Delete(Plik(strNazwa));
            string strPelna = Path.Combine(Path.GetTempPath(), strNazwa);
            // The FullPath variant uses the path as given, outside the library folder, and appends
            // one line per call.
            Utlis.SimpleWriteToLogAppendFullPath("x", strPelna);
            Utlis.SimpleWriteToLogAppendFullPath("y", strPelna);
            Assert.Equal(new[] { "x", "y" }, File.ReadAllLines(strPelna));
            File.Delete(strPelna);
        }

        [Fact]
        public void Utlis_HasloMiesiaceKoloryFlag()
        {
            // Worked: "abc" comes out as "ace", that is a, b+1, c+2; the round trip must give back
            // the original text.
            Assert.Equal("ace", Utlis.ScramblePass("abc"));
            Assert.Equal("Subiekt123!", Utlis.UnScramblePass(Utlis.ScramblePass("Subiekt123!")));
            Assert.Equal("styczeń", Utlis.MonthName(1));
            Assert.Equal("grudzień", Utlis.MonthName(12));
            // Months run from 1 to 12; 13 gives an empty string rather than an error.
            Assert.Equal("", Utlis.MonthName(13));
            Assert.Equal(Color.Red, Utlis.ColorFromNrFlagi(3));
            Assert.Equal(Color.Orange, Utlis.ColorFromNrFlagi(10));
            Assert.Equal(Color.Black, Utlis.ColorFromNrFlagi(0));
        }

        [Fact]
        public void Utlis_GetSingleEntry_OKZwracaWpisAnulujNie()
        {
            string strWartosc = "stara", strPodpis = null;
            using (new Okna(f =>
            {
                TworTextBox txt = Okna.Znajdz<TworTextBox>(f);
                // Captured on the first call: the dialog shows the default text, not the current
                // value "stara" in the ref argument.
                strPodpis = f.Text + "|" + Okna.Znajdz<Label>(f).Text + "|" + txt.Text;
                txt.Text = "nowa";
                Okna.Klik("OK")(f);
            }, Okna.Klik("Anuluj")))
            {
                Assert.True(Utlis.GetSingleEntry("Przecena", "Nazwa:", "domyślna", ref strWartosc));
                Assert.Equal("nowa", strWartosc);
                // The second dialog is cancelled, so the call returns false and leaves the ref
                // value at "nowa".
                Assert.False(Utlis.GetSingleEntry("Przecena", "Nazwa:", "domyślna", ref strWartosc));
            }
            Assert.Equal("Przecena|Nazwa:|domyślna", strPodpis);
            Assert.Equal("nowa", strWartosc);
        }

        [Fact]
        public void Utlis_ReadFully_CzytaCalyStrumien()
        {
            byte[] aDane = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            // 100000 bytes cycling through 0-255 must come back byte for byte.
            Assert.Equal(aDane, Utlis.ReadFully(new MemoryStream(aDane)));
        }

        [Fact]
        public void OknaInformacji_F1MenuGridaIShowCredits()
        {
            TworApplication app = TworApplication.getInstance();
            app.SetName("Przeceny");
            app.SetVersion("2.1");
            app.SetWebsite("www.telvotia.pl");
            app.SetDemo(true);
            TworGrid grid = new TworGrid { m_bEnableMenu = true, m_bEnableInfo = true };
            grid.Initialize();
            // Three information boxes open inside this block; Teksty collects their texts in the
            // order they appear.
            using (Okna o = new Okna(Okna.Klik("OK"), Okna.Klik("OK")))
            using (TworForm f = new TworForm())
            {
                // First box: F1 on a TworForm; second: the grid's context menu item; third:
                // ShowCreditsSoftService after demo mode is switched off.
                f.ProcessKeyDown(new KeyEventArgs(Keys.F1));
                grid.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Informacje (F1)").PerformClick();
                app.SetDemo(false);
                Utlis.ShowCreditsSoftService();
                Assert.Equal(3, o.Teksty.Count);
                foreach (string s in o.Teksty)
                {
                    Assert.StartsWith("Przeceny - informacje:", s);
                    Assert.Contains("2.1", s);
                    Assert.Contains("www.telvotia.pl", s);
                }
                // Only the first box, shown in demo mode, mentions the demonstration version; the
                // last, after SetDemo(false), says the program is registered.
                Assert.Contains("demonstracyjna", o.Teksty[0]);
                Assert.Contains("Program zarejestrowany", o.Teksty[2]);
            }
        }

        // okno licencji bez bazy: NIP, który Load czyta z bazy, podajemy wprost
        private class LicencjaBezBazy : WprowadzLicencjeForm
        {
            public LicencjaBezBazy(string strNIP)
            {
                // m_strNIP is private to the base form, so reflection sets the value Load would
                // have read from the database.
                typeof(WprowadzLicencjeForm).GetField("m_strNIP", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, strNIP);
            }

            /// <summary>
            /// The empty override skips the base Load, so the form opens without a database
            /// connection.
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {
            }
        }

        [Fact]
        public void Licencja_OdrzucaZlaDlugoscINiepasujacyNumer()
        {
            // The product check is saved here and put back, together with demo mode, at the end,
            // because TworApplication is one shared instance.
            string strKontrolny = TworApplication.getInstance().GetProductCheck();
            TworApplication.getInstance().SetProductCheck("PRZECENYVA");
            TworApplication.getInstance().SetDemo(true);
            string strTekst = "";
            // odpowiedzi dostaje też samo okno licencji (modalne): zamykamy tylko komunikat, okno zamyka się samo
            Action<Form> komunikat = f => { if (!(f is WprowadzLicencjeForm)) { strTekst = Komunikat(f); f.Close(); } };
            using (new Okna(komunikat, komunikat))
            using (WprowadzLicencjeForm f = new WprowadzLicencjeForm())
                f.ShowDialog();
            // Without a database, the real form's Load shows this message.
            Assert.Equal("Brak połączenia z GT", strTekst);

            using (LicencjaBezBazy f = new LicencjaBezBazy("5260001246"))
            {
                f.Show();
                TworTextBox txtNr = Okna.Znajdz<TworTextBox>(f, t => t.Name == "txtNrLicencji");
                // Six and eleven characters fail the length check; ten characters pass it and fail
                // the code check instead.
                foreach (string strNr in new[] { "ABC123", "ABCDE12345X", "ABCDE12345" })
                {
                    txtNr.Text = strNr;
                    strTekst = "";
                    using (new Okna(o => { strTekst = Komunikat(o); o.Close(); }))
                    {
                        Okna.Klik("Rejestruj")(f);
                        // Processes pending window messages before the Okna scope ends.
                        Application.DoEvents();
                    }
                    Assert.Equal(strNr.Length == 10 ? "Nieprawidłowy kod licencji" : "Numer licencji powinien składać się z 10 znaków", strTekst);
                }
                // A rejected number leaves demo mode on and the form open.
                Assert.True(TworApplication.getInstance().IsDemo());
                Assert.True(f.Visible);
            }
            TworApplication.getInstance().SetDemo(false);
            TworApplication.getInstance().SetProductCheck(strKontrolny);
        }

        [Fact]
        public void FTPUtils_WysylanieListaPobieranieUsuwanie()
        {
            string strKatalog = Environment.GetEnvironmentVariable("FTP_KATALOG");
            string strNazwa = NowaNazwa(), strLokalny = Path.Combine(Path.GetTempPath(), strNazwa);
            File.WriteAllText(strLokalny, "cennik;1,23");
            Assert.True(FTPUtils.UploadFileToFTP(strLokalny, "127.0.0.1:2121", "test", "test"));
            Assert.Equal("cennik;1,23", File.ReadAllText(Path.Combine(strKatalog, strNazwa)));
            Assert.Contains(strNazwa, FTPUtils.GetFileList("127.0.0.1:2121", "test", "test"));
            string strPobrane = Path.Combine(Path.GetTempPath(), "pobrane");
            // Downloads into the folder strPobrane, so the file lands at strPobrane\\name.
            Assert.True(FTPUtils.DownloadFileFromFTP("test", "test", "127.0.0.1:2121", strNazwa, strPobrane, strNazwa));
            Assert.Equal("cennik;1,23", File.ReadAllText(strPobrane + "\\" + strNazwa));
            // The delete path is server plus name; afterwards the file is gone from the server
            // folder.
            Assert.True(FTPUtils.DeleteFileOnServer("127.0.0.1:2121/" + strNazwa, "test", "test"));
            Assert.False(File.Exists(Path.Combine(strKatalog, strNazwa)));
            // złe hasło, brak pliku
            Assert.False(FTPUtils.UploadFileToFTP(strLokalny, "127.0.0.1:2121", "test", "zle"));
            Assert.False(FTPUtils.DownloadFileFromFTP("test", "test", "127.0.0.1:2121", strNazwa, strPobrane, strNazwa));
            Assert.False(FTPUtils.DeleteFileOnServer("127.0.0.1:2121/" + strNazwa, "test", "test"));
            Assert.Null(FTPUtils.GetFileList("127.0.0.1:2121", "test", "zle"));
            File.Delete(strLokalny);
            File.Delete(strPobrane + "\\" + strNazwa);
        }
    }
}
