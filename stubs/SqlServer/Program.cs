// Zastępnik Microsoft SQL Servera z bazą Subiekta GT: mały serwer TDS 7.4 (to, czego używa System.Data.SqlClient
// Mono z zarządzanym SNI), który każde polecenie przekazuje do PostgreSQL przez Npgsql. Nic nie jest udawane:
// każda odpowiedź pochodzi z PostgreSQL. Login i hasło SQL to rola PostgreSQL (sprawdzane przy otwarciu połączenia),
// Initial Catalog to baza PostgreSQL ("master" -> "postgres"). T-SQL tłumaczy Tlumacz.cs.
// Uruchomienie: dotnet SqlServer.dll [port]; bez argumentu port ze zmiennej SQLSERVER_PORT, domyślnie 1433;
// nasłuch na 127.0.0.1 i ::1. PostgreSQL: 127.0.0.1:5432.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerZastepnik;

public static class Program
{
    public static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
        foreach (var plik in Directory.GetFiles(AppContext.BaseDirectory, "*.sql")) Tlumacz.Poznaj(File.ReadAllText(plik));
        var sluchacze = new List<TcpListener>();
        foreach (var adres in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
        {
            try { var l = new TcpListener(adres, port); l.Start(); sluchacze.Add(l); }
            catch (SocketException ex) when (adres.Equals(IPAddress.IPv6Loopback)) { Console.Error.WriteLine("::1 niedostępne: " + ex.Message); }
        }
        Console.WriteLine($"Zastępczy SQL Server nasłuchuje na porcie {port}");
        var watki = sluchacze.Select(l => new Thread(() =>
        {
            while (true)
            {
                var klient = l.AcceptTcpClient(); klient.NoDelay = true;
                new Thread(() => new Sesja(klient).Obsluz()) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }).ToList();
        watki.ForEach(w => w.Start());
        watki.ForEach(w => w.Join());
        return 0;
    }
}

// Strumień tokenów odpowiedzi TDS (little-endian).
public class Tokeny
{
    public MemoryStream M = new();
    public void B(byte b) => M.WriteByte(b);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); M.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); M.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); M.Write(s); }
    public void Bajty(byte[] b) => M.Write(b);
    public void BVarchar(string s) { s ??= ""; B((byte)s.Length); Bajty(Encoding.Unicode.GetBytes(s)); }
    public void UsVarchar(string s) { U16(s.Length); Bajty(Encoding.Unicode.GetBytes(s)); }

    public void Done(int status, int cmd, long ile, byte token = 0xFD) { B(token); U16(status); U16(cmd); I64(ile); }

    public void Blad(int numer, string tekst, byte klasa = 16, byte stan = 1)
    {
        var t = new Tokeny(); t.I32(numer); t.B(stan); t.B(klasa); t.UsVarchar(tekst); t.BVarchar("PGTDS"); t.BVarchar(""); t.I32(1);
        B(0xAA); U16((int)t.M.Length); Bajty(t.M.ToArray());
    }

    public void Env(byte typ, byte[] nowa, byte[] stara)
    {
        B(0xE3); U16(1 + 1 + nowa.Length + 1 + stara.Length); B(typ);
        B((byte)(typ is 1 or 2 or 4 ? nowa.Length / 2 : nowa.Length)); Bajty(nowa);
        B((byte)(typ is 1 or 2 or 4 ? stara.Length / 2 : stara.Length)); Bajty(stara);
    }
}

// Kolumna wyniku: typ TDS dobrany do typu .NET zwróconego przez Npgsql.
public class Kolumna
{
    public string Nazwa; public Type Typ; public bool Plp; public byte Skala;
    static readonly byte[] Kolacja = { 0x15, 0x04, 0xD0, 0x00, 0x00 }; // Polish_CI_AS

    public void Metadane(Tokeny w)
    {
        w.I32(0); w.U16(0x0001 | 0x0008);
        // The TDS type follows the .NET value type, not the declared column type. Strings and
        // every unlisted type go out as nvarchar with one fixed collation, and dates as 8-byte
        // datetime. So char, varchar, date or datetime2 columns reach the client as other types
        // than SQL Server would send.
        if (Typ == typeof(int)) { w.B(0x26); w.B(4); }
        else if (Typ == typeof(short)) { w.B(0x26); w.B(2); }
        else if (Typ == typeof(long)) { w.B(0x26); w.B(8); }
        else if (Typ == typeof(bool)) { w.B(0x68); w.B(1); }
        else if (Typ == typeof(decimal)) { w.B(0x6A); w.B(17); w.B(38); w.B(Skala); }
        else if (Typ == typeof(double)) { w.B(0x6D); w.B(8); }
        else if (Typ == typeof(float)) { w.B(0x6D); w.B(4); }
        else if (Typ == typeof(DateTime)) { w.B(0x6F); w.B(8); }
        else if (Typ == typeof(byte[])) { w.B(0xA5); w.U16(Plp ? 0xFFFF : 8000); }
        else { w.B(0xE7); w.U16(Plp ? 0xFFFF : 8000); w.Bajty(Kolacja); }
        w.BVarchar(Nazwa);
    }

    public void Wartosc(Tokeny w, object v)
    {
        bool nul = v == null || v is DBNull;
        if (Typ == typeof(int) || Typ == typeof(short) || Typ == typeof(long))
        {
            int r = Typ == typeof(int) ? 4 : Typ == typeof(short) ? 2 : 8;
            if (nul) { w.B(0); return; }
            w.B((byte)r); if (r == 2) w.U16((short)v); else if (r == 4) w.I32((int)v); else w.I64((long)v);
        }
        else if (Typ == typeof(bool)) { if (nul) w.B(0); else { w.B(1); w.B((byte)((bool)v ? 1 : 0)); } }
        else if (Typ == typeof(decimal))
        {
            if (nul) { w.B(0); return; }
            decimal d = (decimal)v; int skala = (decimal.GetBits(d)[3] >> 16) & 0xFF;
            var bits = decimal.GetBits(d);
            var mant = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            if (Skala >= skala) mant *= BigInteger.Pow(10, Skala - skala); else mant /= BigInteger.Pow(10, skala - Skala);
            w.B(17); w.B((byte)(d < 0 ? 0 : 1));
            var b = mant.ToByteArray(isUnsigned: true, isBigEndian: false); var b16 = new byte[16]; Array.Copy(b, b16, Math.Min(16, b.Length)); w.Bajty(b16);
        }
        else if (Typ == typeof(double) || Typ == typeof(float))
        {
            if (nul) { w.B(0); return; }
            if (Typ == typeof(double)) { w.B(8); w.I64(BitConverter.DoubleToInt64Bits((double)v)); }
            else { w.B(4); w.I32(BitConverter.SingleToInt32Bits((float)v)); }
        }
        else if (Typ == typeof(DateTime))
        {
            if (nul) { w.B(0); return; }
            var d = (DateTime)v; var baza = new DateTime(1900, 1, 1);
            int dni = (int)Math.Floor((d - baza).TotalDays); long t300 = (long)Math.Round((d - baza.AddDays(dni)).Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (t300 >= 300L * 86400) { dni++; t300 = 0; }
            w.B(8); w.I32(dni); w.I32((int)t300);
        }
        else
        {
            byte[] dane = nul ? null : v is byte[] bb ? bb : Encoding.Unicode.GetBytes(Tekst(v));
            if (Plp)
            {
                if (dane == null) { w.I64(-1); return; }
                w.I64(dane.Length); if (dane.Length > 0) { w.I32(dane.Length); w.Bajty(dane); } w.I32(0);
            }
            else if (dane == null) w.U16(0xFFFF);
            else { w.U16(dane.Length); w.Bajty(dane); }
        }
    }

    public static string Tekst(object v) => v switch
    {
        string s => s, IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture), _ => v.ToString()
    };

    public static Type TypDla(Type t) =>
        t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(bool) || t == typeof(decimal) ||
        t == typeof(double) || t == typeof(float) || t == typeof(DateTime) || t == typeof(byte[]) ? t : t == typeof(DateOnly) ? typeof(DateTime) : typeof(string);
}

// Parametr RPC odczytany z żądania.
public class Param { public string Nazwa; public bool Wyjsciowy; public object Wartosc; public NpgsqlDbType Typ; public int Nr; }

public class Sesja
{
    readonly TcpClient m_Klient; readonly NetworkStream m_Strumien;
    readonly BlockingCollection<(byte typ, byte status, byte[] dane)> m_Kolejka = new();
    NpgsqlConnection m_Pg; volatile NpgsqlCommand m_Komenda; volatile bool m_Przerwij;
    int m_RozmiarPakietu = 4096; long m_IdTransakcji; bool m_WTransakcji; bool m_FmtOnly;

    public Sesja(TcpClient k) { m_Klient = k; m_Strumien = k.GetStream(); }

    void Czytaj()
    {
        try
        {
            var naglowek = new byte[8]; var wiad = new MemoryStream(); byte statusPierwszy = 0; bool pierwszy = true;
            while (true)
            {
                m_Strumien.ReadExactly(naglowek);
                int dl = BinaryPrimitives.ReadUInt16BigEndian(naglowek.AsSpan(2));
                var dane = new byte[dl - 8]; m_Strumien.ReadExactly(dane);
                if (naglowek[0] == 6)
                {   // attention: przerwij bieżące polecenie
                    m_Przerwij = true; try { m_Komenda?.Cancel(); } catch (Exception ex) { Console.Error.WriteLine("Cancel: " + ex.Message); }
                    m_Kolejka.Add((6, naglowek[1], dane)); continue;
                }
                if (pierwszy) { statusPierwszy = naglowek[1]; pierwszy = false; }
                wiad.Write(dane);
                if ((naglowek[1] & 1) != 0) { m_Kolejka.Add((naglowek[0], statusPierwszy, wiad.ToArray())); wiad = new MemoryStream(); pierwszy = true; }
            }
        }
        catch { m_Kolejka.CompleteAdding(); }
    }

    void Wyslij(Tokeny t, byte typ = 4)
    {
        var dane = t.M.ToArray(); int max = m_RozmiarPakietu - 8, poz = 0; byte nr = 1;
        do
        {
            int ile = Math.Min(max, dane.Length - poz);
            var p = new byte[ile + 8]; p[0] = typ; p[1] = (byte)(poz + ile >= dane.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(ile + 8)); p[6] = nr++;
            Array.Copy(dane, poz, p, 8, ile); m_Strumien.Write(p); poz += ile;
        } while (poz < dane.Length);
    }

    public void Obsluz()
    {
        new Thread(Czytaj) { IsBackground = true }.Start();
        try
        {
            foreach (var (typ, status, dane) in m_Kolejka.GetConsumingEnumerable())
            {
                var t = new Tokeny();
                switch (typ)
                {
                    case 0x12: Prelogin(t); break;
                    case 0x10: if (!Login(dane, t)) { Wyslij(t); return; } break;
                    case 6: m_Przerwij = false; t.Done(0x0020, 0, 0); break;
                    case 1: case 3: case 0x0E:
                        if ((status & 0x08) != 0) Resetuj(t);
                        var r = new Czytnik(dane); r.Pomin(r.I32() - 4); // ALL_HEADERS
                        if (typ == 1) Wsad(Encoding.Unicode.GetString(dane, r.Poz, dane.Length - r.Poz), null, t, false);
                        else if (typ == 3) Rpc(r, t);
                        else Transakcja(r, t);
                        break;
                    // Other packet types, such as bulk load, get error 50000 here; SQL Server
                    // accepts bulk load.
                    default: t.Blad(50000, "Nieobsługiwany pakiet TDS " + typ); t.Done(2, 0, 0); break;
                }
                if (m_Przerwij && typ != 6) continue; // odpowiedź zastąpi potwierdzenie attention
                Wyslij(t);
            }
        }
        catch (Exception ex) { Console.Error.WriteLine("Sesja zakończona: " + ex.Message); }
        finally { m_Pg?.Dispose(); m_Klient.Dispose(); }
    }

    /// <summary>
    /// Encryption is always answered as not supported, so a client that insists on encryption
    /// cannot connect, unlike a SQL Server with TLS set up.
    /// </summary>
    void Prelogin(Tokeny t)
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS, terminator
        byte[][] opcje = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int poz = opcje.Length * 5 + 1;
        for (int i = 0; i < opcje.Length; i++)
        {
            t.B((byte)i); t.B((byte)(poz >> 8)); t.B((byte)poz); t.B((byte)(opcje[i].Length >> 8)); t.B((byte)opcje[i].Length); poz += opcje[i].Length;
        }
        t.B(0xFF); foreach (var o in opcje) t.Bajty(o);
    }

    bool Login(byte[] d, Tokeny t)
    {
        string Pole(int off) { int ib = BitConverter.ToUInt16(d, off), cch = BitConverter.ToUInt16(d, off + 2); return Encoding.Unicode.GetString(d, ib, cch * 2); }
        m_RozmiarPakietu = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
        string uzytkownik = Pole(40), baza = Pole(68);
        int ibH = BitConverter.ToUInt16(d, 44), cchH = BitConverter.ToUInt16(d, 46);
        var h = new byte[cchH * 2];
        for (int i = 0; i < h.Length; i++) { byte b = (byte)(d[ibH + i] ^ 0xA5); h[i] = (byte)((b << 4) | (b >> 4)); }
        string haslo = Encoding.Unicode.GetString(h);
        // Windows (integrated) logins and empty user names are refused with error 18456, where SQL
        // Server can accept Windows authentication.
        if ((d[25] & 0x80) != 0 || uzytkownik == "")
        {
            t.Blad(18456, "Login failed for user ''. Windows authentication is not supported by this server.", 14); t.Done(2, 0, 0); return false;
        }
        if (baza == "") baza = "master";
        Console.WriteLine($"Login {uzytkownik} do {baza}, TDS 0x{BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4)):X8}");
        try
        {
            var csb = new NpgsqlConnectionStringBuilder
            {
                Host = "127.0.0.1", Port = 5432, Username = uzytkownik, Password = haslo, Pooling = false,
                Database = baza.Equals("master", StringComparison.OrdinalIgnoreCase) ? "postgres" : baza, Timeout = 15, CommandTimeout = 0,
            };
            m_Pg = new NpgsqlConnection(csb.ConnectionString); m_Pg.Open();
        }
        catch (PostgresException ex) when (ex.SqlState == "3D000")
        {
            t.Blad(4060, $"Cannot open database \"{baza}\" requested by the login. The login failed.", 11); t.Blad(18456, $"Login failed for user '{uzytkownik}'.", 14);
            t.Done(2, 0, 0); return false;
        }
        catch (Exception)
        {
            t.Blad(18456, $"Login failed for user '{uzytkownik}'.", 14); t.Done(2, 0, 0); return false;
        }
        t.Env(1, Encoding.Unicode.GetBytes(baza), Encoding.Unicode.GetBytes("master"));
        t.Env(7, new byte[] { 0x15, 0x04, 0xD0, 0x00, 0x00 }, Array.Empty<byte>());
        // The language is always reported as polski and the collation is always the same, whatever
        // the login asked for.
        t.Env(2, Encoding.Unicode.GetBytes("polski"), Array.Empty<byte>());
        t.Env(4, Encoding.Unicode.GetBytes(m_RozmiarPakietu.ToString()), Encoding.Unicode.GetBytes("4096"));
        var la = new Tokeny(); la.B(1); la.Bajty(new byte[] { 0x74, 0, 0, 4 }); la.BVarchar("Microsoft SQL Server"); la.Bajty(new byte[] { 16, 0, 0x03, 0xE8 });
        t.B(0xAD); t.U16((int)la.M.Length); t.Bajty(la.M.ToArray());
        t.Done(0, 0, 0);
        return true;
    }

    /// <summary>
    /// A connection reset only rolls back an open transaction and clears FMTONLY, while SQL
    /// Server's reset also drops temporary tables and restores session settings.
    /// </summary>
    void Resetuj(Tokeny t)
    {
        if (m_WTransakcji) { Wykonaj("ROLLBACK"); m_WTransakcji = false; }
        m_FmtOnly = false;
        t.Env(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    int Wykonaj(string sql) { using var c = new NpgsqlCommand(sql, m_Pg); return c.ExecuteNonQuery(); }

    void Transakcja(Czytnik r, Tokeny t)
    {
        // Only begin, commit and rollback requests are handled. Any other transaction-manager
        // request, such as a save point, is refused with error 3902.
        int rodzaj = r.U16();
        byte[] Id() => BitConverter.GetBytes(m_IdTransakcji);
        try
        {
            if (rodzaj == 5)
            {
                int poziom = r.B();
                if (m_WTransakcji) throw new InvalidOperationException("Transakcja jest już otwarta.");
                Wykonaj("BEGIN ISOLATION LEVEL " + (poziom == 3 || poziom == 5 ? "REPEATABLE READ" : poziom == 4 ? "SERIALIZABLE" : "READ COMMITTED"));
                m_WTransakcji = true; m_IdTransakcji++;
                t.Env(8, Id(), Array.Empty<byte>());
            }
            else if (rodzaj == 7 || rodzaj == 8)
            {
                if (m_WTransakcji) Wykonaj(rodzaj == 7 ? "COMMIT" : "ROLLBACK");
                m_WTransakcji = false;
                t.Env((byte)(rodzaj == 7 ? 9 : 10), Array.Empty<byte>(), Id());
            }
            else throw new NotSupportedException("Nieobsługiwane żądanie transakcji " + rodzaj);
            t.Done(0, 0, 0);
        }
        catch (Exception ex) { t.Blad(3902, ex.Message); t.Done(2, 0, 0); }
    }

    void Rpc(Czytnik r, Tokeny t)
    {
        // Of the procedures a client sends by number, only sp_executesql is recognised. Any other
        // number becomes a CALL that PostgreSQL rejects, where SQL Server would run it.
        int dl = r.U16(); string proc = dl == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#nieobsługiwana") : r.Tekst(dl);
        r.U16();
        var pars = new List<Param>();
        try
        {
            while (r.Poz < r.Dlugosc && r.Bajt(r.Poz) != 0x80 && r.Bajt(r.Poz) != 0xFF)
            {
                var p = new Param { Nazwa = r.Tekst(r.B()), Nr = pars.Count }; p.Wyjsciowy = (r.B() & 1) != 0;
                (p.Wartosc, p.Typ) = r.Wartosc(); pars.Add(p);
            }
        }
        catch (Exception ex) { t.Blad(8016, "Nieobsługiwany typ parametru RPC: " + ex.Message); t.Done(2, 0, 0, 0xFE); return; }
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var nazwane = pars.Skip(2).ToDictionary(p => p.Nazwa.TrimStart('@').ToLowerInvariant());
            Wsad(pars.Count > 0 ? pars[0].Wartosc as string ?? "" : "", nazwane, t, true);
            return;
        }
        if (proc.Equals("sp_databases", StringComparison.OrdinalIgnoreCase) || proc.EndsWith(".sp_databases", StringComparison.OrdinalIgnoreCase))
        {
            Wyniki("SELECT CASE WHEN datname = 'postgres' THEN 'master' ELSE datname END::varchar AS \"DATABASE_NAME\", " +
                   "CASE WHEN has_database_privilege(oid, 'CONNECT') THEN (pg_database_size(oid) / 1024)::int END AS \"DATABASE_SIZE\", " +
                   "NULL::varchar AS \"REMARKS\" FROM pg_database WHERE NOT datistemplate ORDER BY 1", new(), null, t, "SELECT");
            t.B(0x79); t.I32(0); t.Done(0, 0, 0, 0xFE); return;
        }
        // procedura z bazy: CALL nazwa(p => $1, ...) - parametry OUTPUT wracają z wiersza wyniku (INOUT)
        string nazwa = proc.Split('.').Last().Trim('[', ']');
        try
        {
            // Other procedures run as a PostgreSQL CALL with named arguments. OUTPUT values come
            // from the first returned row, matched by lowercase name. A missing one is sent as
            // NULL, typed from the input value (int when that is null too), and decimals are fixed
            // at scale 4.
            string sql = "CALL " + nazwa + "(" + string.Join(", ", pars.Select((p, i) => p.Nazwa.TrimStart('@') + " => $" + (i + 1))) + ")";
            using var c = new NpgsqlCommand(sql, m_Pg);
            foreach (var p in pars) c.Parameters.Add(new NpgsqlParameter { Value = p.Wartosc ?? DBNull.Value, NpgsqlDbType = p.Typ });
            var wiersz = new Dictionary<string, object>();
            Zabezpiecz(() => { m_Komenda = c; using var rd = c.ExecuteReader(); if (rd.Read()) for (int i = 0; i < rd.FieldCount; i++) wiersz[rd.GetName(i)] = rd.GetValue(i); });
            t.B(0x79); t.I32(0);
            foreach (var p in pars.Where(p => p.Wyjsciowy))
            {
                wiersz.TryGetValue(p.Nazwa.TrimStart('@').ToLowerInvariant(), out var v);
                var k = new Kolumna { Nazwa = p.Nazwa, Typ = v == null || v is DBNull ? (p.Wartosc?.GetType() ?? typeof(int)) : Kolumna.TypDla(v.GetType()), Skala = 4 };
                k.Typ = Kolumna.TypDla(k.Typ);
                t.B(0xAC); t.U16(p.Nr); t.BVarchar(p.Nazwa); t.B(1); t.I32(0); t.U16(1);
                var m = new Tokeny(); k.Metadane(m); var mb = m.M.ToArray();
                t.Bajty(mb.AsSpan(6, mb.Length - 6 - 1 - k.Nazwa.Length * 2).ToArray()); // TYPE_INFO bez UserType/Flags/nazwy
                k.Wartosc(t, v);
            }
            t.Done(0, 0, 0, 0xFE);
        }
        catch (Exception ex) { Blad(t, ex); t.B(0x79); t.I32(-6); t.Done(2, 0, 0, 0xFE); }
    }

    void Zabezpiecz(Action a)
    {   // w transakcji błąd polecenia nie psuje całej transakcji (jak w SQL Serverze): SAVEPOINT
        if (!m_WTransakcji) { a(); return; }
        Wykonaj("SAVEPOINT tds_polecenie");
        try { a(); Wykonaj("RELEASE SAVEPOINT tds_polecenie"); }
        catch { Wykonaj("ROLLBACK TO SAVEPOINT tds_polecenie"); throw; }
    }

    void Blad(Tokeny t, Exception ex)
    {
        if (ex is PostgresException pe)
        {
            // Only these SQLSTATEs map to SQL Server error numbers. Every other one becomes 50000,
            // with severity 16 like the mapped ones. So clients that branch on the error number
            // see other values than SQL Server would give.
            int nr = pe.SqlState switch { "42P01" => 208, "42703" => 207, "42P07" => 2714, "23505" => 2627, "42883" => 4121, "57014" => 3617, "22012" => 8134, _ => 50000 };
            t.Blad(nr, pe.MessageText);
        }
        else if (ex is TlumaczException) t.Blad(102, ex.Message, 15);
        else t.Blad(50000, (ex as NpgsqlException)?.InnerException?.Message ?? ex.Message);
    }

    void Wsad(string tsql, Dictionary<string, Param> pars, Tokeny t, bool rpc)
    {
        byte tokDone = rpc ? (byte)0xFF : (byte)0xFD;
        bool blad = false;
        try
        {
            var polecenia = Tlumacz.Przetlumacz(tsql, pars?.Keys);
            foreach (var p in polecenia)
            {
                if (m_Przerwij) break;
                if (p.Pomin) { if (p.Opcja == "FMTONLY") m_FmtOnly = p.Wlacz; continue; }
                // With FMTONLY on, statements other than SELECT are skipped, but a SELECT still
                // runs on PostgreSQL with only its rows left unread. SQL Server returns metadata
                // without executing anything.
                if (m_FmtOnly && p.Typ != "SELECT") continue;
                Wyniki(p.Sql, p.Parametry.Select(n => pars[n]).ToList(), p, t, p.Typ, tokDone);
            }
        }
        catch (Exception ex) { Blad(t, ex); blad = true; Console.Error.WriteLine("Błąd: " + ((ex as PostgresException)?.MessageText ?? ex.Message) + " <= " + tsql[..Math.Min(tsql.Length, 300)]); }
        if (rpc) { t.B(0x79); t.I32(blad ? -6 : 0); t.Done(blad ? 2 : 0, 0, 0, 0xFE); }
        else t.Done(blad ? 2 : 0, 0, 0);
    }

    // Wykonuje jedno polecenie PostgreSQL; wiersze -> COLMETADATA/ROW, potem DONE z liczbą wierszy.
    void Wyniki(string sql, List<Param> pars, Polecenie pol, Tokeny t, string typ, byte tokDone = 0xFF)
    {
        using var c = new NpgsqlCommand(sql, m_Pg);
        foreach (var p in pars) c.Parameters.Add(new NpgsqlParameter { Value = p.Wartosc ?? DBNull.Value, NpgsqlDbType = p.Typ });
        var kolumny = new List<Kolumna>(); var wiersze = new List<object[]>(); int ile = -1;
        Zabezpiecz(() =>
        {
            m_Komenda = c;
            using var rd = c.ExecuteReader();
            if (rd.FieldCount > 0)
            {
                for (int i = 0; i < rd.FieldCount; i++) kolumny.Add(new Kolumna { Nazwa = Nazwa(rd.GetName(i), pol), Typ = Kolumna.TypDla(rd.GetFieldType(i)) });
                while (!m_FmtOnly && rd.Read())
                {
                    var w = new object[rd.FieldCount];
                    for (int i = 0; i < w.Length; i++)
                    {
                        if (rd.IsDBNull(i)) { w[i] = null; continue; }
                        w[i] = rd.GetValue(i) switch
                        {
                            DateOnly d => d.ToDateTime(TimeOnly.MinValue), DateTime { Kind: DateTimeKind.Utc } u => u.ToLocalTime(), var v => v
                        };
                    }
                    wiersze.Add(w);
                }
            }
            rd.Close(); ile = rd.RecordsAffected;
        });
        m_Komenda = null;
        if (kolumny.Count > 0)
        {
            // Types are fixed from the returned values, not the column definition. Decimal scale
            // is the largest among non-null values, or 4 when there are none (1.5 and 2.25 give
            // 2). Strings over 4000 characters or binaries over 8000 bytes switch the column to a
            // MAX type.
            for (int i = 0; i < kolumny.Count; i++)
            {
                var k = kolumny[i];
                if (k.Typ == typeof(decimal))
                    k.Skala = wiersze.Count == 0 || wiersze.All(w => w[i] == null) ? (byte)4 : (byte)wiersze.Where(w => w[i] != null).Max(w => (decimal.GetBits((decimal)w[i])[3] >> 16) & 0xFF);
                else if (k.Typ == typeof(string)) k.Plp = wiersze.Any(w => w[i] != null && Kolumna.Tekst(w[i]).Length > 4000);
                else if (k.Typ == typeof(byte[])) k.Plp = wiersze.Any(w => w[i] != null && ((byte[])w[i]).Length > 8000);
            }
            t.B(0x81); t.U16(kolumny.Count); foreach (var k in kolumny) k.Metadane(t);
            foreach (var w in wiersze) { t.B(0xD1); for (int i = 0; i < w.Length; i++) kolumny[i].Wartosc(t, w[i]); }
            t.Done(0x10 | 0x01, 0xC1, wiersze.Count, tokDone);
        }
        else
        {
            int cmd = typ switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            t.Done(cmd != 0 && ile >= 0 ? 0x11 : 0x01, cmd, Math.Max(ile, 0), tokDone);
        }
    }

    // Pisownia nazwy kolumny: alias/nazwa z zapytania, potem znana z plików *.sql i wcześniejszych poleceń;
    // wyrażenie bez aliasu ma w SQL Serverze pustą nazwę.
    static string Nazwa(string pg, Polecenie p)
    {
        if (p == null || pg != pg.ToLowerInvariant()) return pg;
        if (p.Pisownia.TryGetValue(pg, out var s)) return s;
        if (pg == "?column?" || p.Funkcje.Contains(pg) || pg is "coalesce" or "localtimestamp") return "";
        if (Tlumacz.Znane.TryGetValue(pg, out s)) return s;
        return pg;
    }
}

// Odczyt danych żądania (RPC, transakcje) w formacie TDS.
public class Czytnik
{
    readonly byte[] m_D; public int Poz;
    public Czytnik(byte[] d) { m_D = d; }
    public int Dlugosc => m_D.Length;
    public byte Bajt(int i) => m_D[i];
    public void Pomin(int n) => Poz += n;
    public byte B() => m_D[Poz++];
    public int U16() { int v = BitConverter.ToUInt16(m_D, Poz); Poz += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(m_D, Poz); Poz += 4; return v; }
    public byte[] Bajty(int n) { var b = m_D.AsSpan(Poz, n).ToArray(); Poz += n; return b; }
    public string Tekst(int znaki) => Encoding.Unicode.GetString(Bajty(znaki * 2));

    static Encoding Kodowanie(byte[] kol)
    {
        int lcid = kol[0] | (kol[1] << 8) | ((kol[2] & 0x0F) << 16);
        // Only a few locale ids pick a code page other than 1252, and 1252 is also used whenever
        // the fifth collation byte is nonzero. SQL Server takes the code page from the full
        // collation.
        int cp = kol[4] != 0 ? 1252 : lcid switch { 0x0415 or 0x0405 or 0x040E or 0x041B or 0x0424 => 1250, 0x0419 => 1251, _ => 1252 };
        return Encoding.GetEncoding(cp);
    }

    byte[] Plp()
    {
        long dl = BitConverter.ToInt64(m_D, Poz); Poz += 8;
        if (dl == -1) return null;
        var ms = new MemoryStream();
        while (true) { int ch = I32(); if (ch == 0) break; ms.Write(Bajty(ch)); }
        return ms.ToArray();
    }

    // TYPE_INFO + wartość parametru RPC -> wartość .NET i typ Npgsql
    public (object, NpgsqlDbType) Wartosc()
    {
        byte typ = B();
        switch (typ)
        {
            case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
            {
                int n = typ == 0x26 ? (B() > 0 ? B() : 0) : typ == 0x30 ? 1 : typ == 0x34 ? 2 : typ == 0x38 ? 4 : 8;
                if (typ != 0x26) { } else if (n == 0) return (null, NpgsqlDbType.Integer);
                object v = n switch { 1 => (int)B(), 2 => (int)(short)U16(), 4 => I32(), _ => BitConverter.ToInt64(Bajty(8)) };
                return (v, n == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer);
            }
            case 0x68: B(); { int n = B(); return (n == 0 ? null : B() != 0, NpgsqlDbType.Boolean); }
            case 0x32: return (B() != 0, NpgsqlDbType.Boolean);
            case 0x6A: case 0x6C:
            {
                B(); B(); int skala = B(); int n = B(); if (n == 0) return (null, NpgsqlDbType.Numeric);
                bool plus = B() == 1; var mag = new BigInteger(Bajty(n - 1), isUnsigned: true);
                decimal d = (decimal)mag / (decimal)BigInteger.Pow(10, skala);
                return (plus ? d : -d, NpgsqlDbType.Numeric);
            }
            case 0x6E: case 0x3C: case 0x7A:
            {
                int n = typ == 0x6E ? (B() > 0 ? B() : 0) : typ == 0x3C ? 8 : 4; if (n == 0) return (null, NpgsqlDbType.Numeric);
                long v = n == 4 ? I32() : ((long)I32() << 32) | (uint)I32();
                return (v / 10000m, NpgsqlDbType.Numeric);
            }
            case 0x6D: case 0x3E: case 0x3B:
            {
                int n = typ == 0x6D ? (B() > 0 ? B() : 0) : typ == 0x3E ? 8 : 4; if (n == 0) return (null, NpgsqlDbType.Double);
                return (n == 4 ? (double)BitConverter.ToSingle(Bajty(4)) : BitConverter.ToDouble(Bajty(8)), NpgsqlDbType.Double);
            }
            case 0x6F: case 0x3D: case 0x3A:
            {
                int n = typ == 0x6F ? (B() > 0 ? B() : 0) : typ == 0x3D ? 8 : 4; if (n == 0) return (null, NpgsqlDbType.Timestamp);
                var baza = new DateTime(1900, 1, 1);
                if (n == 4) { int dni = U16(); int min = U16(); return (baza.AddDays(dni).AddMinutes(min), NpgsqlDbType.Timestamp); }
                int d = I32(); uint t300 = (uint)I32();
                return (baza.AddDays(d).AddTicks((long)Math.Round(t300 * (double)TimeSpan.TicksPerSecond / 300)), NpgsqlDbType.Timestamp);
            }
            case 0x28: case 0x2A:
            {
                int skala = typ == 0x2A ? B() : 0; int n = B(); if (n == 0) return (null, typ == 0x28 ? NpgsqlDbType.Date : NpgsqlDbType.Timestamp);
                long czas = 0; int tb = n - 3;
                for (int i = 0; i < tb; i++) czas |= (long)B() << (8 * i);
                int dni = B() | (B() << 8) | (B() << 16);
                var v = new DateTime(1, 1, 1).AddDays(dni).AddTicks(czas * (long)Math.Pow(10, 7 - skala));
                return (v, typ == 0x28 ? NpgsqlDbType.Date : NpgsqlDbType.Timestamp);
            }
            case 0x24: { B(); int n = B(); return (n == 0 ? null : new Guid(Bajty(16)), NpgsqlDbType.Uuid); }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int max = U16(); byte[] kol = typ is 0xA5 or 0xAD ? null : Bajty(5);
                byte[] b; if (max == 0xFFFF) b = Plp(); else { int n = U16(); b = n == 0xFFFF ? null : Bajty(n); }
                if (kol == null) return (b, NpgsqlDbType.Bytea);
                if (b == null) return (null, NpgsqlDbType.Unknown);
                return (typ is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : Kodowanie(kol).GetString(b), NpgsqlDbType.Unknown);
            }
            case 0x22: case 0x23: case 0x63:
            {
                I32(); byte[] kol = typ == 0x22 ? null : Bajty(5);
                int n = I32(); byte[] b = n == -1 ? null : Bajty(n);
                if (kol == null) return (b, NpgsqlDbType.Bytea);
                if (b == null) return (null, NpgsqlDbType.Unknown);
                return (typ == 0x63 ? Encoding.Unicode.GetString(b) : Kodowanie(kol).GetString(b), NpgsqlDbType.Unknown);
            }
            // Types not handled above, such as table-valued parameters or sql_variant, throw here,
            // and the call fails with error 8016, while SQL Server accepts them.
            default: throw new NotSupportedException("0x" + typ.ToString("X2"));
        }
    }
}
