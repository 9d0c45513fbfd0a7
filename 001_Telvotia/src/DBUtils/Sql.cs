/*
 * Static helpers for a SQL Server database: they open connections, run queries and commands, read
 * and write a few tables, and convert between ADODB recordsets and DataTables. Connections are
 * built either from server, database and login values, or by parsing an ADODB connection string.
 * Some overloads also start the GT COM object with the same settings and hand back the object it
 * yields through objGT. Most helpers take a SqlConnection from the caller, catch every exception,
 * log it through the TworLog singleton and return -1, false or null instead of throwing, so
 * callers must check results. SetExtendedFieldValue and the object-in-DB helpers are built on
 * GetValueFromQuery, GetIdentyfikator, ExistsInDB and ExecuteCommand.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using ADODB;
using InsERT;
using System.IO;


namespace Telvotia.DBUtils
{
	/// <summary>
	/// Stateless collection of static methods; no field is shared between calls, so the only shared
	/// state is the connection the caller passes in.
	/// </summary>
	public class Sql
	{
		

		/// <summary>
		/// Finds uz_Id of the user whose surname, a single space and first name, concatenated in
		/// that order, equal strOperator. If several users match, the first returned row wins; no
		/// match or any error gives -1. A null strOperator is sent as an empty string so the
		/// parameter always has a value. SqlDataAdapter.Fill opens a closed connection for the call
		/// and closes it again, so sqlCon need not be open.
		/// </summary>
		public static int IdPersoneluFromOperator(SqlConnection sqlCon,string strOperator)
		{
			try
			{
				int nReturn = -1;
				string strSql = "SELECT uz_Id from pd_Uzytkownik WHERE uz_Nazwisko+' '+uz_Imie = @operator";
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strSql, sqlCon);
				da.SelectCommand.Parameters.AddWithValue("@operator", strOperator ?? "");
				da.Fill(dt);
				if (dt.Rows.Count > 0)
				{
					// The cast expects a non-null int column; a NULL uz_Id throws here, is caught
					// below and turns into -1.
					nReturn = (int)dt.Rows[0]["uz_Id"];
				}
				return nReturn;
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd pobrania identyfikatora użytkownika " + strOperator + " " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return -1;

			}
		}

		/// <summary>
		/// Same lookup as IdPersoneluFromOperator but matched on uz_Identyfikator; null input
		/// becomes an empty string, and no match or an error gives -1.
		/// </summary>
		public static int IdPersoneluFromIdentyfikator(SqlConnection sqlCon,string strIdentyfikator)
		{
			try
			{
				int nReturn = -1;
				string strSql = "SELECT uz_Id from pd_Uzytkownik WHERE uz_Identyfikator = @identyfikator";
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strSql, sqlCon);
				da.SelectCommand.Parameters.AddWithValue("@identyfikator", strIdentyfikator ?? "");
				da.Fill(dt);
				if (dt.Rows.Count > 0)
				{
					nReturn = (int)dt.Rows[0]["uz_Id"];
				}
				return nReturn;
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd pobrania identyfikatora użytkownika " + strIdentyfikator + " " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return -1;
			}
		}

		/// <summary>
		/// Decides whether the subject identified by strNip may be used. It reads adr_NIP from the
		/// first row with adr_TypAdresu 8 and strips dashes from both values before comparing. It
		/// returns true if the stored value equals the fixed literal in the condition, equals
		/// strNip, or today is still before dataSpr. Example: stored "123-456-78-90" and strNip
		/// "1234567890" both become "1234567890", so the result is true. No such row, a NULL
		/// adr_NIP or a null strNip throws and yields false.
		/// </summary>
		public static bool SprawdzPoprawnoscPodmiotu(SqlConnection sqlCon,string strNip,DateTime dataSpr)
		{
			try
			{
				string strSql = "select adr_NIP from adr__Ewid where adr_TypAdresu = 8";
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strSql, sqlCon);
				da.Fill(dt);
				string strDB = (string)dt.Rows[0].ItemArray.GetValue(0);
				strDB = strDB.Replace("-","");
				strNip = strNip.Replace("-","");
				// DateTime.Today has no time part, so a dataSpr later on the current day still
				// counts as in the future; any dataSpr from tomorrow on passes whatever the NIP.
				if ((strDB.CompareTo("1111111111") == 0) || strDB.CompareTo(strNip) == 0 || DateTime.Today < dataSpr)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception ex)
			{
                // strNip may already have its dashes removed at this point, so the logged value
                // can differ from the caller's.
                TworLog.getInstance().SimpleWriteToLogAppend("błąd sprawdzania poprawności podmiotu, nip:" + strNip + " " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return false;
			}
		}

		/// <summary>
		/// Opens a plain SqlConnection matching the connection held by pZestawienieComDane, without
		/// starting GT; the product value is passed only because the full overload needs one, and
		/// objGT is discarded.
		/// </summary>
		public static SqlConnection PrepareConnection(ZestManLib.IZestawienieComDane pZestawienieComDane)
		{
			object objGT = null;
			return PrepareConnection(pZestawienieComDane,false,ProduktEnum.gtaProduktSubiekt, ref objGT);
		}

		/// <summary>
		/// Same as the overload above, but starts from an ADODB.Connection directly; GT is not
		/// started.
		/// </summary>
		public static SqlConnection PrepareConnectionFromADO(ADODB.Connection cnn)
		{
			object objGT = null;
			return PrepareConnection(cnn,false,ProduktEnum.gtaProduktSubiekt, ref objGT);
		}

        /// <summary>
        /// Parses conn's connection string the same way as PrepareConnection(ADODB.Connection,
        /// ...), configures GT for eSfera and starts it. It then opens and closes a fresh
        /// SqlConnection built from the parsed parts as a connectivity check. It returns the object
        /// from gt.Uruchom, or null on any failure, including a failed check after GT has already
        /// started.
        /// </summary>
        public static object GetSferaObjFromConnection(SqlConnection conn, ProduktEnum eSfera)
        {
            try
            {
                object objTmp = null;
                // Keys are searched in this lowercase copy so their case does not matter, while
                // values are cut from the original string and keep their case.
                string strConn = conn.ConnectionString.ToLower();
                bool bAutentyf = false;
                // A "user id=" key selects the SQL-login branch; without it the integrated Windows
                // login branch is used.
                if (strConn.IndexOf("user id=") > -1)
                {
                    bAutentyf = true;
                }
                string strNewConn = "";
                GT gt = new GTClass();
                if (bAutentyf)
                {
                    string strSeachElement1, strSeachElement2, strSeachElement3, strSerwer, strBaza, strUzytkownik, strHaslo;
                    // element 1 - data source
                    strSeachElement1 = "data source=";
                    int nPos, nLen;
                    nPos = strConn.IndexOf(strSeachElement1);
                    // nLen holds the index of the ';' ending the value, not a length. Example: in
                    // "data source=SRV;initial catalog=DB;" nPos is 0 and ';' is at 15, so
                    // Substring(12, 15-0-12) gives "SRV". A missing key (nPos -1) or a value with
                    // no trailing ';' throws and the method returns null.
                    nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                    strSerwer = conn.ConnectionString.Substring(nPos + strSeachElement1.Length, nLen - nPos - strSeachElement1.Length);

                    // element 2 - initial catalog
                    strSeachElement2 = "initial catalog=";
                    nPos = strConn.IndexOf(strSeachElement2);
                    nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                    strBaza = conn.ConnectionString.Substring(nPos + strSeachElement2.Length, nLen - nPos - strSeachElement2.Length);

                    // element 3 - user id
                    strSeachElement3 = "user id=";
                    nPos = strConn.IndexOf(strSeachElement3);
                    nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                    strUzytkownik = conn.ConnectionString.Substring(nPos + strSeachElement3.Length, nLen - nPos - strSeachElement3.Length);

                    strHaslo = "";
                    string strSeachElement4 = "password=";
                    nPos = strConn.IndexOf(strSeachElement4);
                    // A password is optional; without one, strHaslo stays empty and the rebuilt
                    // string has no password key.
                    if (nPos > -1)
                    {
                        nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                        strHaslo = conn.ConnectionString.Substring(nPos + strSeachElement4.Length, nLen - nPos - strSeachElement4.Length);
                    }
                    // An empty password is left out of the SqlClient string rather than written as
                    // an empty value.
                    if (strHaslo == "")
                    {
                        strNewConn = "user id=" + strUzytkownik + ";data source=" + strSerwer + ";initial catalog=" + strBaza + ";";
                    }
                    else
                    {
                        strNewConn = "user id=" + strUzytkownik + ";password=" + strHaslo + ";data source=" + strSerwer + ";initial catalog=" + strBaza + ";";
                    }


                    gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaSubiekt;
                    gt.Baza = strBaza;
                    gt.Produkt = eSfera;
                    gt.Serwer = strSerwer;
                    gt.Uzytkownik = strUzytkownik;
                    gt.UzytkownikHaslo = strHaslo;
                }
                else
                {
                    string strSeachElement1,strSeachElement2, strSerwer, strBaza;
                    // element 1 - data source
                    strSeachElement1 = "data source=";
                    int nPos, nLen;
                    nPos = strConn.IndexOf(strSeachElement1);
                    nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                    strSerwer = conn.ConnectionString.Substring(nPos + strSeachElement1.Length, nLen - nPos - strSeachElement1.Length);

                    // element 2 - initial catalog
                    strSeachElement2 = "initial catalog=";
                    nPos = strConn.IndexOf(strSeachElement2);
                    nLen = strConn.IndexOf(";", nPos, strConn.Length - nPos);
                    strBaza = conn.ConnectionString.Substring(nPos + strSeachElement2.Length, nLen - nPos - strSeachElement2.Length);

                    // Windows-authenticated variant; GT is told to use NT authentication and gets
                    // no user or password.
                    strNewConn = "integrated security=SSPI;data source=" + strSerwer + ";persist security info=False;initial catalog=" + strBaza + ";";

                    gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaNT;
                    gt.Baza = strBaza;
                    gt.Serwer = strSerwer;
                    gt.Produkt = eSfera;
                }
                objTmp = gt.Uruchom(0, 0);
                SqlConnection sqlConn = new SqlConnection(strNewConn);
                sqlConn.Open();
                sqlConn.Close();
                return objTmp;
            }
            catch (System.Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd pobierania obiektu Sfery " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return null;
            }
        }

        public static int GetIdentyfikator(string strTabela, SqlConnection sqlCon)
        {
            try
            {
                SqlCommand cmd = sqlCon.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                SqlParameter p1 = cmd.Parameters.Add("@nazwa", System.Data.SqlDbType.VarChar, 50);
                p1.Direction = System.Data.ParameterDirection.Input;
                p1.Value = strTabela;
                SqlParameter p2 = cmd.Parameters.Add("@liczba", System.Data.SqlDbType.Int);
                p2.Direction = System.Data.ParameterDirection.Input;
                p2.Value = 1;
                SqlParameter p3 = cmd.Parameters.Add("@wynik", System.Data.SqlDbType.Int);
                p3.Direction = System.Data.ParameterDirection.Output;
                cmd.CommandText = "spIdentyfikator";
                cmd.ExecuteNonQuery();
                object objReturn = p3.Value;
                if (objReturn != null)
                {
                    return (int)objReturn;
                }
                return -1;
            }
            catch (System.Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd pobrania identyfikatora do tabeli " + strTabela + " "+  ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return -1;
            }
        }

		/// <summary>
		/// Writes strValue into column strNazwaPola of the pw_Dane row for the given object type
		/// and id. It inserts a new row with a fresh pwd_Id when none exists and updates the
		/// existing row otherwise. strValue is pasted into the SQL text as is, so it must already
		/// be a SQL literal, such as 12 or 'text'. Any exception gives false without logging;
		/// failures inside the called helpers are logged by them.
		/// </summary>
		public static bool SetExtendedFieldValue(int nObiektTyp, string strNazwaPola, int nIdObiektu,string strValue ,SqlConnection sqlConn)
		{
			bool bReturn = false;
			try
			{
				string strCommand = "SELECT pwd_Id from pw_Dane where pwd_TypObiektu = #TYP# AND pwd_IdObiektu = #ID# ";
				strCommand = strCommand.Replace("#TYP#",nObiektTyp.ToString());
				strCommand = strCommand.Replace("#ID#",nIdObiektu.ToString());

				// GetValueFromQuery returns null when the SELECT finds no row, which selects the
				// insert branch; it also logs that case to Log.txt at info level.
				object objValue = Sql.GetValueFromQuery(strCommand,sqlConn);
				if (objValue == null)
				{
					int nIdDane = Sql.GetIdentyfikator("pw_Dane",sqlConn);
					strCommand = "INSERT INTO pw_Dane (pwd_Id,pwd_TypObiektu,pwd_IdObiektu,#POLE#) VALUES (#ID#,#TYP#,#ID_OBIEKTU#,#WARTOSC#)";
					strCommand = strCommand.Replace("#POLE#",strNazwaPola);
					// Replacing #ID# first leaves #ID_OBIEKTU# intact, because after "ID" that
					// token continues with "_" and not "#".
					strCommand = strCommand.Replace("#ID#",nIdDane.ToString());
					strCommand = strCommand.Replace("#TYP#",nObiektTyp.ToString());
					strCommand = strCommand.Replace("#ID_OBIEKTU#",nIdObiektu.ToString());
					strCommand = strCommand.Replace("#WARTOSC#",strValue);
					bReturn = Sql.ExecuteCommand(strCommand,sqlConn);
				}
				else
				{
					int nIdDane = (int)objValue;
					strCommand = "UPDATE pw_Dane SET #POLE# = #WARTOSC# WHERE pwd_Id = #ID# ";
					strCommand = strCommand.Replace("#POLE#",strNazwaPola);
					strCommand = strCommand.Replace("#ID#",nIdDane.ToString());
					strCommand = strCommand.Replace("#WARTOSC#",strValue);
					bReturn = Sql.ExecuteCommand(strCommand,sqlConn);
				}
				return bReturn;
			}
			catch (System.Exception )
			{
				return false;
			}

		}

		/// <summary>
		/// Rebuilds a SqlClient connection string from an ADODB connection string. It takes data
		/// source, initial catalog, and optionally user id and password, or uses integrated
		/// security when no user id is present. It configures GT the same way and starts it into
		/// objGT only when bUzyjSfery is true; otherwise objGT is left untouched. It returns the
		/// opened connection, which the caller must close, or null after logging any failure.
		/// </summary>
		public static SqlConnection PrepareConnection(ADODB.Connection cnn,bool bUzyjSfery,ProduktEnum eSfera, ref object objGT)
		{
			try
			{
				string strConn = cnn.ConnectionString.ToLower();
				bool bAutentyf = false;
				if (strConn.IndexOf("user id=") > -1)
				{
					bAutentyf = true;
				}
				string strNewConn = "";
				GT gt = new GTClass();
				if (bAutentyf)
				{
					string strSeachElement1,strSeachElement2,strSeachElement3,strSerwer,strBaza,strUzytkownik,strHaslo;
					// element 1 - data source
					strSeachElement1 = "data source=";
					int nPos,nLen;
					nPos = strConn.IndexOf(strSeachElement1);
					// Same index arithmetic as in GetSferaObjFromConnection: the value runs from
					// just after the key to the next ';', and a missing key or final ';' ends in
					// the catch block.
					nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
					strSerwer = cnn.ConnectionString.Substring(nPos + strSeachElement1.Length,nLen -nPos - strSeachElement1.Length);

					// element 2 - initial catalog
					strSeachElement2 = "initial catalog=";
					nPos = strConn.IndexOf(strSeachElement2);
					nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
					strBaza = cnn.ConnectionString.Substring(nPos + strSeachElement2.Length,nLen -nPos - strSeachElement2.Length);

					// element 3 - user id
					strSeachElement3 = "user id=";
					nPos = strConn.IndexOf(strSeachElement3);
					nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
					strUzytkownik = cnn.ConnectionString.Substring(nPos + strSeachElement3.Length,nLen -nPos - strSeachElement3.Length);

					strHaslo = "";
					string strSeachElement4 = "password=";
					nPos = strConn.IndexOf(strSeachElement4);
					if (nPos > -1)
					{
						nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
						strHaslo = cnn.ConnectionString.Substring(nPos + strSeachElement4.Length,nLen -nPos - strSeachElement4.Length);
					}
					if (strHaslo == "")
					{
						strNewConn = "user id=" + strUzytkownik + ";data source=" + strSerwer + ";initial catalog=" + strBaza + ";";
					}
					else
					{
						strNewConn = "user id=" + strUzytkownik + ";password=" + strHaslo + ";data source=" + strSerwer + ";initial catalog=" + strBaza + ";";
					}


					gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaSubiekt;
					gt.Baza		= strBaza;
					gt.Produkt	= eSfera;
					gt.Serwer	= strSerwer;
					gt.Uzytkownik = strUzytkownik;
					gt.UzytkownikHaslo = strHaslo;
				}
				else
				{
					string strSeachElement1,strSeachElement2,strSerwer,strBaza;
					// element 1 - data source
					strSeachElement1 = "data source=";
					int nPos,nLen;
					nPos = strConn.IndexOf(strSeachElement1);
					nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
					strSerwer = cnn.ConnectionString.Substring(nPos + strSeachElement1.Length,nLen -nPos - strSeachElement1.Length);

					// element 2 - initial catalog
					strSeachElement2 = "initial catalog=";
					nPos = strConn.IndexOf(strSeachElement2);
					nLen = strConn.IndexOf(";",nPos,strConn.Length - nPos);
					strBaza = cnn.ConnectionString.Substring(nPos + strSeachElement2.Length,nLen -nPos - strSeachElement2.Length);

					strNewConn = "integrated security=SSPI;data source=" + strSerwer + ";persist security info=False;initial catalog=" + strBaza + ";";
					
					gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaNT;
					gt.Baza = strBaza;
					gt.Serwer = strSerwer;
					gt.Produkt	= eSfera;
				}
				if (bUzyjSfery)
				{
					objGT = gt.Uruchom(0,0);
				}
				// The connection is opened before it is returned, so callers get it ready for
				// ExecuteCommand-style helpers that need an open connection.
				SqlConnection sqlConn = new SqlConnection(strNewConn);
				sqlConn.Open();
				return sqlConn;
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd przy tworzeniu połączenia do bazy " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return null;
			}
		}

		/// <summary>
		/// Takes the ADODB connection exposed by pZestawienieComDane and delegates. The cast sits
		/// outside any try block, so an object of another type throws to the caller instead of
		/// returning null.
		/// </summary>
		public static SqlConnection PrepareConnection(ZestManLib.IZestawienieComDane pZestawienieComDane,bool bUzyjSfery,ProduktEnum eSfera, ref object objGT)
		{
			ADODB.Connection cnn = (ADODB.Connection)pZestawienieComDane.Connection;
			return PrepareConnection(cnn,bUzyjSfery,eSfera, ref objGT);
		}
		
		/// <summary>
		/// Delegates with empty GT operator name and password, so the operator fields of GT are not
		/// set.
		/// </summary>
		public static SqlConnection PrepareConnection(string strSerwer,string strBaza,string strUzytkownik,string strHaslo,bool bAutentykacja,ProduktEnum eSfera, ref object objGT)
		{
			return PrepareConnection(strSerwer, strBaza, strUzytkownik, strHaslo, bAutentykacja, eSfera, "","", ref objGT);
		}
		/// <summary>
		/// Starts GT for eSfera with the given login and returns the ADO.NET connection owned by
		/// the started product object. bAutentykacja false means SQL login with user and password;
		/// true means Windows authentication. The operator login is applied only when strGTUser is
		/// non-empty. Uruchom is called with the arguments (0, 4), unlike (0, 0) in
		/// PrepareConnection. Three product values are handled; any other value, the Gestor value
		/// included, returns null with objGT still set.
		/// </summary>
		public static SqlConnection PrepareConnectionWTle(string strSerwer,string strBaza,string strUzytkownik,string strHaslo,bool bAutentykacja,ProduktEnum eSfera,string strGTUser,string strGTPass, ref object objGT)
		{
            try
            {
                InsERT.GT gt = new InsERT.GTClass();
                if (bAutentykacja == false)
                {
                    gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaSubiekt;
                    gt.Baza = strBaza;
                    gt.Produkt = eSfera;
                    gt.Serwer = strSerwer;
                    gt.Uzytkownik = strUzytkownik;
                    gt.UzytkownikHaslo = strHaslo;
                }
                else
                {
                    gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaNT;
                    gt.Baza = strBaza;
                    gt.Serwer = strSerwer;
                    gt.Produkt = eSfera;
                }

                if (strGTUser != "")
                {
                    gt.Operator = strGTUser;
                    gt.OperatorHaslo = strGTPass;
                }
                objGT = gt.Uruchom(0, 4);
                // The product object in objGT must be cast to the type matching eSfera before its
                // Baza.PolaczenieAdoNet can be read; a mismatch throws and is logged.
                switch (eSfera)
                {
                    case InsERT.ProduktEnum.gtaProduktGratyfikant:
                        InsERT.Gratyfikant grat = ((InsERT.Gratyfikant)objGT);
                        return (SqlConnection)grat.Baza.PolaczenieAdoNet;
                    case InsERT.ProduktEnum.gtaProduktSubiekt:
                        InsERT.Subiekt sub = ((InsERT.Subiekt)objGT);
                        return (SqlConnection)sub.Baza.PolaczenieAdoNet;
                    case InsERT.ProduktEnum.gtaProduktRewizor:
                        InsERT.Rewizor rew = ((InsERT.Rewizor)objGT);
                        return (SqlConnection)rew.Baza.PolaczenieAdoNet;
                    default:
                        return null;
                }
            }
            catch(System.Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd przy tworzeniu połączenia: " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return null;
            }
		}

		/// <summary>
		/// Same as PrepareConnectionWTle, but it starts GT with Uruchom(0, 0) and also handles the
		/// Gestor product value. Any product value not listed returns null while objGT still holds
		/// the started object. Failures are logged and give null, with objGT possibly already
		/// assigned.
		/// </summary>
		public static SqlConnection PrepareConnection(string strSerwer,string strBaza,string strUzytkownik,string strHaslo,bool bAutentykacja,ProduktEnum eSfera,string strGTUser,string strGTPass, ref object objGT)
		{
			try
			{

				InsERT.GT gt = new InsERT.GTClass();
				if (bAutentykacja == false)
				{
					gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaSubiekt;
					gt.Baza = strBaza;
					gt.Produkt = eSfera;
					gt.Serwer = strSerwer;
					gt.Uzytkownik = strUzytkownik;
					gt.UzytkownikHaslo = strHaslo;
				}
				else
				{
					gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaNT;
					gt.Baza = strBaza;
					gt.Serwer = strSerwer;
					gt.Produkt = eSfera;
				}

				if (strGTUser != "")
				{
					gt.Operator = strGTUser;
					gt.OperatorHaslo = strGTPass;
				}
				objGT = gt.Uruchom(0,0);
				switch (eSfera)
				{
					case InsERT.ProduktEnum.gtaProduktGratyfikant:
						InsERT.Gratyfikant grat = ((InsERT.Gratyfikant)objGT);
						return (SqlConnection)grat.Baza.PolaczenieAdoNet;
					case InsERT.ProduktEnum.gtaProduktSubiekt:
						InsERT.Subiekt sub = ((InsERT.Subiekt)objGT);
						return (SqlConnection)sub.Baza.PolaczenieAdoNet;
					case InsERT.ProduktEnum.gtaProduktRewizor:
						InsERT.Rewizor rew = ((InsERT.Rewizor)objGT);
						return (SqlConnection)rew.Baza.PolaczenieAdoNet;
				    case InsERT.ProduktEnum.gtaProduktGestor:
				        InsERT.Gestor ges = ((InsERT.Gestor)objGT);
				        return (SqlConnection)ges.Baza.PolaczenieAdoNet;
					default:
						return null;
				}
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd przy tworzeniu połączenia: " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return null;
			}
		}

		/// <summary>
		/// Builds and opens a SqlConnection without GT. An empty server or database returns null
		/// without logging. bAutentykacja true uses integrated security; otherwise user id is used,
		/// with the password added only when it is non-empty. Example: server SRV, database DB,
		/// user u and no password give "user id=u;data source=SRV;initial catalog=DB;". The caller
		/// owns the returned open connection.
		/// </summary>
		public static SqlConnection PrepareConnection(string strSerwer,string strBaza,string strUzytkownik,string strHaslo,bool bAutentykacja)
		{
			SqlConnection sqlConn;
			string strConnection = "";
			if (strSerwer == "" || strBaza == "")
			{
				return null;
			}
			if (bAutentykacja)
			{
				strConnection = "integrated security=SSPI;data source=" + strSerwer + ";persist security info=False;initial catalog=" + strBaza +";";
			}
			else
			{
				if (strHaslo == "")
				{
					strConnection = "user id=" + strUzytkownik + ";data source=" + strSerwer + ";initial catalog=" + strBaza +";";
				}
				else
				{
					strConnection = "user id=" + strUzytkownik + ";password=" + strHaslo + ";data source=" + strSerwer + ";initial catalog=" + strBaza +";";
				}
			}
			try
			{
				sqlConn = new SqlConnection(strConnection);
				sqlConn.Open();
				return sqlConn;
            
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd połączenia  "  + ex.Message+ strSerwer + " " + strBaza, "Errors.txt", TworLog.LOG_ERROR, true);
				sqlConn =	null;
				return null;
			}
		}

		/// <summary>
		/// Runs strSql and returns the first column of the first row. If there is no row, Rows[0]
		/// throws and the method returns null, which is why this case is logged only as info to
		/// Log.txt. A NULL cell comes back as DBNull.Value, not null.
		/// </summary>
		public static object GetValueFromQuery(string strSql,SqlConnection conn)
		{
			try
			{
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strSql,conn);
				
				da.Fill(dt);
				return dt.Rows[0][0];
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("get value from query , brak rekordów " + strSql + " " + ex.Message,"Log.txt",TworLog.LOG_INFO,true);
				return null;
			}
		}

		/// <summary>
		/// Same as ExecuteCommand, including the need for an open connection, but failures go to
		/// Warnings.txt at warning level, for commands whose failure the caller tolerates.
		/// </summary>
		public static bool ExecuteCommandSoft(string sqlCommand,SqlConnection conn)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;
				cmd.CommandText = sqlCommand;
				cmd.ExecuteNonQuery();
				return true;
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd wykonywania komendy Sql " + sqlCommand + " " + ex.Message,"Warnings.txt",TworLog.LOG_WARNING,true);
				return false;
			}
		}

		public static bool ExecuteCommandNoTimeout(string sqlCommand,SqlConnection conn)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;
				// CommandTimeout is in seconds; 99,999,999 s is over 1,150 days, so long scripts
				// are not cut off.
				cmd.CommandTimeout = 99999999;
                cmd.CommandText = sqlCommand;
				cmd.ExecuteNonQuery();
				return true;
			}
			catch (System.Exception ex)
			{
                TworLog.getInstance().SimpleWriteToLogAppend("błąd wykonywania komendy Sql " + sqlCommand + " " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return false;
			}
		}

		/// <summary>
		/// Runs a non-query command with the default 30-second timeout and returns true on success.
		/// ExecuteNonQuery does not open the connection, so conn must already be open or the call
		/// fails and returns false.
		/// </summary>
		public static bool ExecuteCommand(string sqlCommand,SqlConnection conn)
		{
			SqlCommand cmd;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = conn;
				cmd.CommandText = sqlCommand;
				cmd.ExecuteNonQuery();
				return true;
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd wykonywania komendy Sql " + sqlCommand + " " + ex.Message,"Errors.txt",TworLog.LOG_ERROR,true);
				return false;
			}
		}

		/// <summary>
		/// Returns true when any row in sysobjects has this name, whatever the object type (table,
		/// view, procedure and so on). Errors give false, which callers cannot tell apart from "not
		/// found".
		/// </summary>
		public static bool ExistsInDB(string strName,SqlConnection sqlCon)
		{
			try
			{
				string strSql = "select * from sysobjects where name = @name";
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strSql,sqlCon);
				da.SelectCommand.Parameters.AddWithValue("@name", strName ?? "");
				da.Fill(dt);
				if (dt.Rows.Count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd sprawdzania  " + strName + " " + ex.Message,"Errors.txt",TworLog.LOG_ERROR,true);
				return false;
			}
		}

		
		/// <summary>
		/// Runs a SELECT inside a READ UNCOMMITTED transaction, so reads do not wait on other
		/// sessions' locks and may see uncommitted rows. It allows up to 999,999 seconds and
		/// commits after the fill. The connection must be open and have no active transaction,
		/// because BeginTransaction throws otherwise.
		/// </summary>
		public static DataTable DataTableFromQueryNoLock(string strSql,System.Data.SqlClient.SqlConnection conn)
		{
			SqlTransaction transaction = null;
			try
			{
				transaction = conn.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted,"Zapytanie");
				SqlCommand command = new SqlCommand(strSql,conn,transaction);
				SqlDataAdapter da = new SqlDataAdapter (command);
				da.SelectCommand.CommandTimeout = 999999;
				DataTable dt = new DataTable();
				da.Fill(dt);
				transaction.Commit();
				return dt;
			}
			catch(System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd SQL  " + strSql + " " + ex.Message,"Errors.txt",TworLog.LOG_ERROR,true);
				// transaction is still null when BeginTransaction itself failed, so there is
				// nothing to roll back in that case.
				if (transaction != null)
					transaction.Rollback();
				return null;
			}
		}


		/// <summary>
		/// Like TableFromQuery but with a 999,999-second command timeout; Fill opens and closes a
		/// closed connection itself, and errors give null.
		/// </summary>
		public static DataTable TableFromQueryNoTimeout(string strQuery,SqlConnection sqlCon)
		{
			try
			{
				
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strQuery,sqlCon);
				da.SelectCommand.CommandTimeout = 999999;
				da.Fill(dt);

				
				return dt;
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd SQL  " + strQuery + " " + ex.Message,"Errors.txt",TworLog.LOG_ERROR,true);
				return null;
			}
		}

		/// <summary>
		/// Fills a DataTable with the default command timeout. On error it logs the query and
		/// returns null, so callers that index the result must handle null.
		/// </summary>
		public static DataTable TableFromQuery(string strQuery,SqlConnection sqlCon)
		{
			try
			{
				
				DataTable dt = new DataTable();
				SqlDataAdapter da = new SqlDataAdapter(strQuery,sqlCon);
				da.Fill(dt);
				
				return dt;
			}
			catch (System.Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd SQL  " + strQuery + " " + ex.Message,"Errors.txt",TworLog.LOG_ERROR,true);
				return null;
			}
		}

		/// <summary>
		/// Runs strSql, usually a DROP, only when an object named strName exists; the command's
		/// success is not reported back.
		/// </summary>
		public static void DeleteObjectInDB(string strName,string strSql,SqlConnection sqlCon)
		{
			if (ExistsInDB(strName,sqlCon) == true)
			{
				ExecuteCommand(strSql,sqlCon);
			}
		}

		/// <summary>
		/// Runs a CREATE script, turning it into ALTER when the object already exists so that its
		/// definition is replaced without a drop.
		/// </summary>
		public static void UpdateObjectInDB(string strName,string strSql,SqlConnection sqlCon)
		{
			if (ExistsInDB(strName,sqlCon) == true)
			{
				// Only the first case-insensitive match of "CREATE" anywhere in the text is
				// replaced (count 1); for example, "create procedure p" becomes "ALTER procedure
				// p".
				strSql = new System.Text.RegularExpressions.Regex("CREATE", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Replace(strSql, "ALTER", 1);
			}
			ExecuteCommand(strSql,sqlCon);
		}

		/// <summary>
		/// Creates an object only if strName is not found: it returns false without running strSql
		/// when the object exists, otherwise it returns the result of ExecuteCommand.
		/// </summary>
		public static bool AddObjectToDB(string strName,string strSql,SqlConnection sqlCon)
		{
			if (ExistsInDB(strName,sqlCon) == true)
			{
				return false;
			}
			else
			{
				return ExecuteCommand(strSql,sqlCon);
			}
		}

		/// <summary>
		/// Reads the binary column strPolePlik from strTabela for the row where strPoleId equals
		/// nId and writes its bytes to strPath. FileMode.Create makes a new file or overwrites an
		/// existing one. It returns false for an empty value, no row, a NULL value, a failed query
		/// or a write error. Nothing is logged here apart from TableFromQuery's own log.
		/// </summary>
		public static bool ZapiszPlikZBazy(string strPath,string strPoleId,string strPolePlik,string strTabela,int nId,SqlConnection conn)
		{
			try
			{
				string strSql = "SELECT #POLE_PLIK# FROM #TABELA# WHERE #POLE_ID# = " + nId.ToString();
				strSql = strSql.Replace("#POLE_PLIK#",strPolePlik);
				strSql = strSql.Replace("#TABELA#",strTabela);
				strSql = strSql.Replace("#POLE_ID#", strPoleId);

				
				DataTable dt = TableFromQuery(strSql,conn);
				byte[] bImg = null;
				bImg =(byte[])dt.Rows[0][strPolePlik];

				if(bImg != null && bImg.Length > 0)
				{
					using (System.IO.FileStream Fs=new FileStream(strPath, FileMode.Create, FileAccess.Write))
						Fs.Write(bImg, 0, bImg.Length);
					return true;
				}
				else
				{
					return false;
				}
                


			}
			catch (System.Exception )
			{

				return false;
			}
		}


        /// <summary>
        /// Stores the whole file at strPath as a new row of strTabela with id nIdDokumentu. The
        /// SELECT filtered on id 0 gives the DataSet the two columns and their key schema
        /// (AddWithKey). The new row added to that table is then sent by adapter.Update, which runs
        /// InsertCommand only for added rows. It returns true on success and false with a log entry
        /// on any failure.
        /// </summary>
        public static bool DodajPlikDoBazy(string strPath, int nIdDokumentu, string strPoleId, string strPolePlik, string strTabela, SqlConnection conn)
        {
            try
            {
                string strSql = "Select #POLE_ID#,#POLE_PLIK# From #TABELA# WHERE #POLE_ID#  = 0";
                strSql = strSql.Replace("#POLE_ID#", strPoleId);
                strSql = strSql.Replace("#POLE_PLIK#", strPolePlik);
                strSql = strSql.Replace("#TABELA#", strTabela);

                

                SqlDataAdapter adapter = new SqlDataAdapter(strSql, conn);
                DataSet dataset = new DataSet("MyImages");           
                adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                  
                byte[] y;
                using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read))
                {
                    //Read the image file into a byte array.
                    y = new byte[fs.Length];
                    // The file is read in a single call whose length is fs.Length converted to
                    // int, so the array is sized for the entire file before the stream closes.
                    fs.Read(y, 0, System.Convert.ToInt32(fs.Length));
                }
                  
                //Fill the dataset.         
                adapter.Fill(dataset, "MyImages");
                  //create a new row and save the image in the image field         
                DataRow NewRow;         
                NewRow = dataset.Tables["MyImages"].NewRow();
                NewRow[strPoleId] = nIdDokumentu;
                  NewRow[strPolePlik] = y;
                  dataset.Tables["MyImages"].Rows.Add(NewRow);
                //Create an SQL statement to insert the data back into the database.
                string strCommand = "INSERT INTO #TABELA# (#POLE_ID#, #POLE_PLIK#) VALUES (@Id, @Plik)";
                strCommand = strCommand.Replace("#POLE_ID#", strPoleId);
                strCommand = strCommand.Replace("#POLE_PLIK#", strPolePlik);
                strCommand = strCommand.Replace("#TABELA#", strTabela);
                SqlCommand comm = new SqlCommand(strCommand, conn);
                // The last argument names the source column, so at Update time @Id and @Plik take
                // their values from the new row's strPoleId and strPolePlik columns.
                comm.Parameters.Add("@Id", SqlDbType.Int, 5, strPoleId);
                comm.Parameters.Add("@Plik", SqlDbType.Image,0, strPolePlik);
                adapter.InsertCommand = comm;
                adapter.Update(dataset, "MyImages");
                  
                return true;
                   
                   
                   
            }
            catch (System.Exception ex)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("błąd dodawania pliku " + strPath + " " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return false;
            }   
        }

		/// <summary>
		/// Maps a DataColumn's .NET type to the ADODB field type used by ConvertToRecordset.
		/// Decimal maps to adCurrency and byte[] to adBinary. String and every type not listed fall
		/// through to adVarWChar.
		/// </summary>
		private static ADODB.DataTypeEnum TranslateType(System.Type columnType)
        {
            switch (columnType.UnderlyingSystemType.ToString())
            {
                case "System.Boolean":
                    return ADODB.DataTypeEnum.adBoolean;

                case "System.Byte":
                    return ADODB.DataTypeEnum.adUnsignedTinyInt;

                case "System.Char":
                    return ADODB.DataTypeEnum.adChar;

                case "System.DateTime":
                    return ADODB.DataTypeEnum.adDBTimeStamp;

                case "System.Decimal":
                    return ADODB.DataTypeEnum.adCurrency;

                case "System.Double":
                    return ADODB.DataTypeEnum.adDouble;

                case "System.Int16":
                    return ADODB.DataTypeEnum.adSmallInt;

                case "System.Int32":
                    return ADODB.DataTypeEnum.adInteger;

                case "System.Int64":
                    return ADODB.DataTypeEnum.adBigInt;

                case "System.SByte":
                    return ADODB.DataTypeEnum.adTinyInt;

                case "System.Single":
                    return ADODB.DataTypeEnum.adSingle;

                case "System.UInt16":
                    return ADODB.DataTypeEnum.adUnsignedSmallInt;

                case "System.UInt32":
                    return ADODB.DataTypeEnum.adUnsignedInt;

                case "System.UInt64":
                    return ADODB.DataTypeEnum.adUnsignedBigInt;

                case "System.Byte[]":
                    return ADODB.DataTypeEnum.adBinary;

                case "System.String":
                default:
                    return ADODB.DataTypeEnum.adVarWChar;
            }
        }

		/// <summary>
		/// Copies an ADODB recordset into a new DataTable. Columns come first: the listed ADO types
		/// get a matching .NET type, and any other field type keeps the DataColumn default,
		/// System.String. Rows are then read from the recordset's current position to EOF, so the
		/// recordset is left at EOF. Any failure, such as a value that does not fit its column type
		/// or duplicate field names, is logged and returns null.
		/// </summary>
		public static DataTable RStoDT(ADODB.Recordset rs)
		{
			DataTable dt =new DataTable("Test");
			int i=0;
			try
			{
				foreach(ADODB.Field f in rs.Fields)
				{
					Type et=f.GetType();
					DataColumn dc=new DataColumn("column");
		 
					// adNumeric becomes Double and adCurrency becomes Decimal; the three character
					// types become String and both date types become DateTime.
					switch(f.Type)
					{
						case DataTypeEnum.adNumeric:
							dc.DataType=Type.GetType("System.Double");
							break;
						case DataTypeEnum.adCurrency:
							dc.DataType=Type.GetType("System.Decimal");
							break;
						case DataTypeEnum.adChar:
							dc.DataType=Type.GetType("System.String");
							break;
						case DataTypeEnum.adWChar:
							dc.DataType=Type.GetType("System.String");
							break;
						case DataTypeEnum.adVarChar:
							dc.DataType=Type.GetType("System.String");
							break;
						case DataTypeEnum.adInteger:
							dc.DataType=Type.GetType("System.Int32");
							break;
						case DataTypeEnum.adDBTimeStamp:
							dc.DataType=Type.GetType("System.DateTime");
							break;
						case DataTypeEnum.adDBDate:
							dc.DataType=Type.GetType("System.DateTime");
							break;
					}
					
					dt.Columns.Add(new DataColumn(f.Name,dc.DataType));
				}
				
				// One value array is reused for every record; Rows.Add copies the values into the
				// new row, so overwriting the array next time does not change earlier rows.
				object[] data1 = new object[rs.Fields.Count];
				while(!rs.EOF)
				{
					i=0;
					foreach(ADODB.Field f in rs.Fields)
					{
						data1[i] = f.Value;
						i++;
					}
					dt.Rows.Add(data1);
					rs.MoveNext();
				}
			}
			catch(Exception ex)
			{
				TworLog.getInstance().SimpleWriteToLogAppend("błąd konwersji Recordset " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true);
				return null;
			}
			return dt;
		} 

		/// <summary>
		/// Builds a disconnected, client-side ADODB recordset with the same columns and rows as
		/// inTable. Fields must be appended while the recordset is still closed, so all columns are
		/// added before Open. Open with Missing source arguments creates an empty in-memory
		/// recordset that rows can be added to. There is no exception handling here: errors reach
		/// the caller.
		/// </summary>
		public static ADODB.Recordset ConvertToRecordset( DataTable inTable )
		{

			ADODB.Recordset result = new ADODB.Recordset();
			result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
			ADODB.Fields resultFields = result.Fields;
			DataColumnCollection inColumns = inTable.Columns;

			foreach (DataColumn inColumn in inColumns)
			{       
				// Column types come from TranslateType; MaxLength is used as the defined size, and
				// AllowDBNull decides whether the field is marked nullable.
				resultFields.Append(inColumn.ColumnName, TranslateType(inColumn.DataType),inColumn.MaxLength, inColumn.AllowDBNull ? ADODB.FieldAttributeEnum.adFldIsNullable : ADODB.FieldAttributeEnum.adFldUnspecified, null);
			}

			result.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);

			foreach (DataRow dr in inTable.Rows)
			{
				// Each AddNew starts a new record, whose fields are then filled by column index,
				// so the DataTable and recordset columns must stay in the same order.
				result.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);

				for (int columnIndex = 0; columnIndex < inColumns.Count; columnIndex++)
				{
					resultFields[columnIndex].Value = dr[columnIndex];
				}
			}
			return result;
		}
	}
}
