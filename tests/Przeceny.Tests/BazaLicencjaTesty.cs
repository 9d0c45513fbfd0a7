using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Telvotia.Forms;
using Xunit;

namespace Przeceny.Tests
{
    // Licencja programu przy połączeniu z bazą podmiotu (TworMainForm, WprowadzLicencjeForm); NIP firmy w bazie
    // przykładowej nie ma numeru licencji, więc program zostaje w trybie demo
    public class BazaLicencjaTesty
    {
        private class OknoGlowne : TworMainForm
        {
        }

        /// <summary>
        /// Gives "number|row count" for BAZATEST. A null number concatenates as empty, so "|1"
        /// means one row with no licence number.
        /// </summary>
        private static string Licencja()
        {
            using (System.Data.SqlClient.SqlConnection sqlConn = Baza.Otworz())
                return (string)Sql.GetValueFromQuery("SELECT lic_NrLicencji FROM twsf_Licencja WHERE lic_KodProgramu = 'BAZATEST'", sqlConn) + "|" +
                    Sql.GetValueFromQuery("SELECT count(*) FROM twsf_Licencja WHERE lic_KodProgramu = 'BAZATEST'", sqlConn);
        }

        // pokazuje okno główne jak przy starcie programu; odpowiedzi dostają kolejne okna modalne
        private static void Uruchom(params Action<Form>[] odpowiedzi)
        {
            // Okna is disposed after the form, so it answers every dialog the form shows while
            // opening and closing.
            using (new Okna(odpowiedzi))
            using (OknoGlowne f = new OknoGlowne())
            {
                f.Show();
                Assert.NotNull(f._sqlConn);
                f.Close();
                f._sqlConn.Close();
            }
        }

        [Fact]
        public void PierwszePolaczenie_ZakladaTabeleLicencji_BezNumeruTrybDemo()
        {
            UstawieniaBazy.Zapisz("BazaLicencjaTesty");
            TworApplication app = TworApplication.getInstance();
            app.SetProductCode("BAZATEST");
            app.SetProductCheck("BUZPOSKAGF");
            app.SetSprawdzajLicencje(true);
            app.SetDemo(false);
            using (System.Data.SqlClient.SqlConnection sqlConn = Baza.Otworz())
                Sql.ExecuteCommand("DROP TABLE IF EXISTS twsf_Licencja", sqlConn);
            // These settings live on the getInstance object that other tests share, so finally
            // turns licence checks and demo back off.
            try
            {
                List<string> lOkna = new List<string>();
                Uruchom(m => { lOkna.Add(m.Text + ": " + UstawieniaBazy.Komunikat(m)); Okna.Klik("No")(m); });
                Assert.Single(lOkna);
                Assert.StartsWith("Brak licencji: Program niezarejestrowany.", lOkna[0]);
                Assert.True(app.IsDemo());
                Assert.Equal("|1", Licencja());

                // "Tak": okno licencji pokazuje NIP firmy i odrzuca zły numer; kolejne połączenie nie dubluje wiersza
                lOkna.Clear();
                Uruchom(Okna.Klik("Yes"), w =>
                {
                    lOkna.Add(Okna.Znajdz<TworTextBox>(w, t => t.Name == "txtNIP").Text);
                    lOkna.Add(Okna.Znajdz<Label>(w, l => l.Name == "lnkStatus").Text);
                    Okna.Znajdz<TworTextBox>(w, t => t.Name == "txtNrLicencji").Text = "ABCDEFGHIJ";
                    // klik po wyjściu z obsługi timera Okna: komunikat z Rejestruj dostanie wtedy następną odpowiedź
                    w.BeginInvoke((Action)(() => { Okna.Klik("Rejestruj")(w); Okna.Klik("Zamknij")(w); }));
                }, m => { lOkna.Add(UstawieniaBazy.Komunikat(m)); Okna.Klik("OK")(m); });
                Assert.Equal(new[] { "725-184-29-64", "Program niezarejestrowany", "Nieprawidłowy kod licencji" }, lOkna);
                Assert.True(app.IsDemo());
                // Still "|1": the rejected number was not stored, and the second startup added no
                // row.
                Assert.Equal("|1", Licencja());
            }
            finally
            {
                app.SetSprawdzajLicencje(false);
                app.SetDemo(false);
            }
        }
    }
}
