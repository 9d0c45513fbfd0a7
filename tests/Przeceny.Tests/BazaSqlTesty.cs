/*
 * Tests the static Telvotia.DBUtils.Sql helpers against the local database. They cover scalar and
 * table queries, command variants, creating and changing database objects, identifier allocation,
 * pw_Dane extended fields, staff lookups, the entity check, files in an image column, no-lock
 * reads and the recordset round trip. xUnit creates a new instance for each fact, so each test
 * opens its own connection in the field initializer and closes it in Dispose. Failures are
 * expected as null, false or -1 rather than exceptions, usually with a line in the error log read
 * through UstawieniaBazy.Bledy.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Telvotia.DBUtils;
using Xunit;

namespace Przeceny.Tests
{
    // Pomocnicy Telvotia.DBUtils.Sql na bazie Subiekta; tabele testów: twsf_BazaTest, twsf_BazaPlik, pw_Dane typu 99
    public class BazaSqlTesty : IDisposable
    {
        /// <summary>
        /// Opened when the instance is created. Because of that, each fact works on a connection
        /// nobody else has used.
        /// </summary>
        private readonly SqlConnection _sqlConn = Baza.Otworz();

        public void Dispose()
        {
            _sqlConn.Close();
        }

        private void Usun(string strTabela)
        {
            // IF EXISTS lets the drop succeed when the table is absent, for example on a clean
            // database.
            Sql.ExecuteCommand("DROP TABLE IF EXISTS " + strTabela, _sqlConn);
        }

        [Fact]
        public void Zapytania_ZwracajaWartosciIWiersze_BladDajeNullIWpisWLogu()
        {
            Assert.Equal(9, Sql.GetValueFromQuery("select count(*) from tw__Towar", _sqlConn));
            // A query matching no row gives null, not an exception or DBNull.
            Assert.Null(Sql.GetValueFromQuery("select tw_Nazwa from tw__Towar where tw_Id = -5", _sqlConn));
            string strSql = "SELECT tw_Id, tw_Symbol, tc_CenaNetto1 FROM tw__Towar WITH (NOLOCK) JOIN tw_Cena ON tc_IdTowar = tw_Id " +
                "WHERE tw_IdGrupa = 2 ORDER BY tw_Id";
            // Both variants must return the same rows, so one loop checks them together.
            foreach (DataTable dt in new[] { Sql.TableFromQuery(strSql, _sqlConn), Sql.TableFromQueryNoTimeout(strSql, _sqlConn) })
            {
                // ItemArray keeps the database types: int, string, and decimal for the price
                // column.
                Assert.Equal(new object[] { 3, "SOK-003", 4.60m }, dt.Rows[0].ItemArray);
                Assert.Equal(2, dt.Rows.Count);
            }
            // A query on a missing table gives null instead of throwing. The failure is logged and
            // checked below.
            Assert.Null(Sql.TableFromQuery("SELECT tw_Id FROM tw_BrakTabeli1", _sqlConn));
            Assert.Null(Sql.TableFromQueryNoTimeout("SELECT tw_Id FROM tw_BrakTabeli2", _sqlConn));
            string[] aBledy = UstawieniaBazy.Bledy();
            // The log line must contain this exact prefix followed by the query text.
            Assert.Contains(aBledy, s => s.Contains("błąd SQL  SELECT tw_Id FROM tw_BrakTabeli1"));
            Assert.Contains(aBledy, s => s.Contains("tw_BrakTabeli2"));
        }

        [Fact]
        public void Obiekty_DodajZmienUsun()
        {
            // Dropped first so a run that failed halfway cannot leave a table behind.
            Usun("twsf_BazaTest");
            string strTabela = "CREATE TABLE [dbo].[twsf_BazaTest]( [bt_Id] [int] NOT NULL, [bt_Nazwa] [nvarchar](50) COLLATE Polish_CI_AS NULL, " +
                "[bt_Kwota] [money] NULL) ON [PRIMARY]";
            Assert.True(Sql.AddObjectToDB("twsf_BazaTest", strTabela, _sqlConn));
            // The name is given in upper case, so the test expects the existence check not to
            // depend on letter case.
            Assert.True(Sql.ExistsInDB("TWSF_BAZATEST", _sqlConn));
            // A second add with the same name returns false because the object already exists.
            Assert.False(Sql.AddObjectToDB("twsf_BazaTest", strTabela, _sqlConn));
            Assert.True(Sql.ExecuteCommand("INSERT INTO twsf_BazaTest VALUES (1, 'pierwszy', 12.5)", _sqlConn));
            // Doubles the amount of row 1 from 12.5 to 25. The function below reads that value.
            Assert.True(Sql.ExecuteCommandSoft("UPDATE twsf_BazaTest SET bt_Kwota = bt_Kwota * 2", _sqlConn));
            Assert.True(Sql.ExecuteCommandNoTimeout("INSERT INTO twsf_BazaTest VALUES (2, 'drugi', 1)", _sqlConn));
            // funkcja: za pierwszym razem CREATE, potem ALTER
            string strFunkcja = "CREATE FUNCTION dbo.fnTwsf_BazaTest (@nId INT) RETURNS MONEY BEGIN DECLARE @cyKwota MONEY " +
                "SELECT @cyKwota = bt_Kwota#ZMIANA# FROM twsf_BazaTest WHERE bt_Id = @nId RETURN @cyKwota END";
            // The first call creates the function. Trace: row 1 holds 25, so the function returns
            // 25.
            Sql.UpdateObjectInDB("fnTwsf_BazaTest", strFunkcja.Replace("#ZMIANA#", ""), _sqlConn);
            Assert.Equal(25m, Sql.GetValueFromQuery("SELECT dbo.fnTwsf_BazaTest(1)", _sqlConn));
            // The same name is changed in place, and the function now adds 100. Trace: 25 + 100 =
            // 125.
            Sql.UpdateObjectInDB("fnTwsf_BazaTest", strFunkcja.Replace("#ZMIANA#", " + 100"), _sqlConn);
            Assert.Equal(125m, Sql.GetValueFromQuery("SELECT dbo.fnTwsf_BazaTest(1)", _sqlConn));
            Sql.DeleteObjectInDB("fnTwsf_BazaTest", "DROP FUNCTION fnTwsf_BazaTest", _sqlConn);
            // The function is deleted before the table it reads. After both deletes, neither name
            // is found.
            Sql.DeleteObjectInDB("twsf_BazaTest", "DROP TABLE twsf_BazaTest", _sqlConn);
            Assert.False(Sql.ExistsInDB("fnTwsf_BazaTest", _sqlConn));
            Assert.False(Sql.ExistsInDB("twsf_BazaTest", _sqlConn));
            // polecenia z błędem zwracają false, ExecuteCommand i NoTimeout zapisują błąd
            Assert.False(Sql.ExecuteCommand("UPDATE twsf_BazaTest SET bt_Kwota = 1", _sqlConn));
            Assert.False(Sql.ExecuteCommandSoft("UPDATE twsf_BazaTest SET bt_Kwota = 2", _sqlConn));
            Assert.False(Sql.ExecuteCommandNoTimeout("UPDATE twsf_BazaTest SET bt_Kwota = 3", _sqlConn));
            string[] aBledy = UstawieniaBazy.Bledy();
            // The logged line repeats the failing command text after a fixed prefix.
            Assert.Contains(aBledy, s => s.Contains("błąd wykonywania komendy Sql UPDATE twsf_BazaTest SET bt_Kwota = 1"));
            Assert.Contains(aBledy, s => s.Contains("UPDATE twsf_BazaTest SET bt_Kwota = 3"));
        }

        [Fact]
        public void GetIdentyfikator_KolejneNumery_NieznanaTabelaMinusJeden()
        {
            // Each call reserves the next number for the table, so two calls in a row differ by
            // exactly 1. The lower bound depends on rows already in the test data.
            int nId = Sql.GetIdentyfikator("dok_MagRuch", _sqlConn);
            Assert.True(nId > 16);
            Assert.Equal(nId + 1, Sql.GetIdentyfikator("dok_MagRuch", _sqlConn));
            // An unknown table gives -1 and a log entry naming that table.
            Assert.Equal(-1, Sql.GetIdentyfikator("twsf_Nieznana", _sqlConn));
            Assert.Contains(UstawieniaBazy.Bledy(), s => s.Contains("błąd pobrania identyfikatora do tabeli twsf_Nieznana"));
        }

        [Fact]
        public void SetExtendedFieldValue_NajpierwDopisujePotemZmienia()
        {
            // All type-99 rows are cleared first, so Single below sees only this test's row.
            Sql.ExecuteCommand("DELETE FROM pw_Dane WHERE pwd_TypObiektu = 99", _sqlConn);
            // The value is passed as SQL literal text, so strings carry their own quotes. The
            // first call adds the row for object 5, and the second only updates that same row.
            Assert.True(Sql.SetExtendedFieldValue(99, "pwd_Tekst01", 5, "'czerwony'", _sqlConn));
            Assert.True(Sql.SetExtendedFieldValue(99, "pwd_Kwota01", 5, "12.50", _sqlConn));
            DataTable dt = Sql.TableFromQuery("SELECT pwd_Tekst01, pwd_Kwota01 FROM pw_Dane WHERE pwd_TypObiektu = 99", _sqlConn);
            Assert.Equal(new object[] { "czerwony", 12.5m }, dt.Rows.Cast<DataRow>().Single().ItemArray);
            // A column that does not exist makes the call return false instead of throwing.
            Assert.False(Sql.SetExtendedFieldValue(99, "pwd_BrakPola", 5, "1", _sqlConn));
        }

        [Fact]
        public void IdPersonelu_ZOperatoraIIdentyfikatora()
        {
            // Lookups need an exact match: the same name with its words reversed gives -1, and so
            // does a null identifier.
            Assert.Equal(2, Sql.IdPersoneluFromOperator(_sqlConn, "Kowalski Jan"));
            Assert.Equal(3, Sql.IdPersoneluFromIdentyfikator(_sqlConn, "anowak"));
            Assert.Equal(-1, Sql.IdPersoneluFromOperator(_sqlConn, "Jan Kowalski"));
            Assert.Equal(-1, Sql.IdPersoneluFromIdentyfikator(_sqlConn, null));
        }

        [Fact]
        public void SprawdzPoprawnoscPodmiotu_NipFirmyLubDataPrzyszla()
        {
            DateTime dataMinela = DateTime.Today.AddDays(-1);
            // With a past date, only the tax number of the database's own company passes. With a
            // future date, another number also passes.
            Assert.True(Sql.SprawdzPoprawnoscPodmiotu(_sqlConn, "725-184-29-64", dataMinela));
            Assert.False(Sql.SprawdzPoprawnoscPodmiotu(_sqlConn, "813-275-41-96", dataMinela));
            Assert.True(Sql.SprawdzPoprawnoscPodmiotu(_sqlConn, "813-275-41-96", DateTime.Today.AddDays(1)));
        }

        [Fact]
        public void Plik_DodanyDoBazy_WracaTymiSamymiBajtami()
        {
            Usun("twsf_BazaPlik");
            Assert.True(Sql.ExecuteCommand("CREATE TABLE twsf_BazaPlik (plk_Id int NOT NULL PRIMARY KEY, plk_Plik image NULL)", _sqlConn));
            // The fixed seed 7 makes the 20000 bytes the same on every run. The two temporary
            // files are deleted at the end.
            byte[] aDane = new byte[20000];
            new Random(7).NextBytes(aDane);
            string strPlik = Path.GetTempFileName(), strKopia = Path.GetTempFileName();
            File.WriteAllBytes(strPlik, aDane);
            // Arguments: file path, id, id column, data column, table.
            Assert.True(Sql.DodajPlikDoBazy(strPlik, 7, "plk_Id", "plk_Plik", "twsf_BazaPlik", _sqlConn));
            // The order differs here: path, columns and table come first, and the id comes last.
            Assert.True(Sql.ZapiszPlikZBazy(strKopia, "plk_Id", "plk_Plik", "twsf_BazaPlik", 7, _sqlConn));
            Assert.Equal(aDane, File.ReadAllBytes(strKopia));
            // Id 8 has no row, so nothing is written and the call returns false.
            Assert.False(Sql.ZapiszPlikZBazy(strKopia, "plk_Id", "plk_Plik", "twsf_BazaPlik", 8, _sqlConn));
            File.Delete(strPlik);
            File.Delete(strKopia);
            Usun("twsf_BazaPlik");
        }

        [Fact]
        public void DataTableFromQueryNoLock_WierszeWTransakcji_BladDajeNull()
        {
            // The rows come back in ORDER BY order.
            DataTable dt = Sql.DataTableFromQueryNoLock("SELECT mag_Symbol FROM sl_Magazyn ORDER BY mag_Id", _sqlConn);
            Assert.Equal(new[] { "MAG", "SKL" }, dt.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());
            // po zatwierdzeniu połączenie działa dalej bez transakcji
            Assert.Equal(2, Sql.GetValueFromQuery("select count(*) from sl_Magazyn", _sqlConn));
            // The failing case uses a separate connection. The test then shows that the same
            // connection still works for the next call.
            using (SqlConnection sqlConn = Baza.Otworz())
            {
                Assert.Null(Sql.DataTableFromQueryNoLock("SELECT mag_Symbol FROM sl_BrakTabeli", sqlConn));
                // transakcja po błędzie wycofana: połączenie działa dalej
                Assert.Equal(2, Sql.DataTableFromQueryNoLock("SELECT mag_Symbol FROM sl_Magazyn", sqlConn).Rows.Count);
            }
        }

        [Fact]
        public void Recordset_ZTabeliZapytaniaIZPowrotem()
        {
            DataTable dt = Sql.TableFromQuery("SELECT tw_Id, tw_Symbol, tc_CenaNetto0, mr_Data FROM tw__Towar JOIN tw_Cena ON tc_IdTowar = tw_Id " +
                "JOIN dok_MagRuch ON mr_TowId = tw_Id WHERE mr_Id = 4", _sqlConn);
            // po AddNew recordset stoi na dopisanym (jedynym) wierszu
            DataTable dtZRs = Sql.RStoDT(Sql.ConvertToRecordset(dt));
            Assert.Equal(new[] { "tw_Id", "tw_Symbol", "tc_CenaNetto0", "mr_Data" }, dtZRs.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(decimal), typeof(DateTime) }, dtZRs.Columns.Cast<DataColumn>().Select(c => c.DataType).ToArray());
            Assert.Equal(new object[] { 2, "HER-002", 9.40m, new DateTime(2026, 9, 10) }, dtZRs.Rows.Cast<DataRow>().Single().ItemArray);
        }
    }
}
