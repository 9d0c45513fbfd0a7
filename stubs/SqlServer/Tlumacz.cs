// Tłumacz T-SQL -> PostgreSQL dla zastępczego SQL Servera. Tłumaczy tylko to, czego używa SQL projektu;
// czego nie umie przetłumaczyć, zgłasza błędem (TlumaczException -> SqlException u klienta), nigdy po cichu.
// Reguły:
//  1. [nazwa] -> nazwa (bez cudzysłowu, więc wielkość liter nie ma znaczenia, jak w bazie Subiekta);
//     [nazwa ze spacjami/polskimi znakami] -> "nazwa ..." (identyfikator w cudzysłowie, pisownia zachowana).
//  2. Przedrostek schematu dbo. / [dbo]. jest usuwany (tabele i funkcje leżą w schemacie public).
//  3. ISNULL( -> COALESCE(.   4. GETDATE() -> LOCALTIMESTAMP.
//  5. WITH (NOLOCK) i (NOLOCK) są usuwane.
//  6. SELECT TOP n / TOP (n) -> SELECT ... LIMIT n (LIMIT na końcu tego samego SELECT-a: końcu polecenia albo
//     przed nawiasem zamykającym podzapytanie).
//  7. '+' łączące napisy: bez zmian w tekście; w każdej bazie sys.sql definiuje operator text + text
//     (textcat), więc PostgreSQL sam wybiera łączenie napisów, gdy oba argumenty są tekstowe.
//  8. @nazwa (parametry sp_executesql / RPC) -> $k; niezadeklarowana zmienna -> błąd jak w SQL Serverze.
//  9. Polecenia rozdziela ';' (poza nawiasami). "SET opcja ON|OFF" (NOCOUNT, NO_BROWSETABLE, FMTONLY, ...)
//     jest pomijane; po SET FMTONLY ON zwracane są tylko metadane wyników.
// 10. CREATE/ALTER TABLE: typy money -> numeric(19,4) (wraca jako decimal), smallmoney -> numeric(10,4),
//     bit -> integer (kod porównuje i zapisuje bity jako 0/1; subiekt.sql też trzyma bit jako int),
//     datetime -> timestamp(3), smalldatetime -> timestamp(0), nvarchar -> varchar, nchar -> char, ntext -> text,
//     image/varbinary -> bytea, nvarchar(max) -> text, tinyint -> smallint, uniqueidentifier -> uuid,
//     float -> float8. COLLATE x i ON [PRIMARY] są usuwane (w każdym poleceniu).
// 11. CREATE/ALTER FUNCTION f (@p typ, ...) RETURNS typ [AS] BEGIN DECLARE @v [AS] typ
//     SELECT [TOP n] @v = wyrażenie ... RETURN @v END -> CREATE OR REPLACE FUNCTION f(typ, ...) RETURNS typ
//     LANGUAGE sql STABLE AS $$ SELECT wyrażenie ... [LIMIT n] $$ (@p -> $k). Inna postać -> błąd.
// 12. COUNT(...) -> COUNT(...)::int (w SQL Serverze COUNT zwraca int, w PostgreSQL bigint).
//     N'...' i select count (x) PostgreSQL przyjmuje bez zmian; UPDATE ... SET ... FROM ... także.
// 13. Polecenia zaczynające się od DECLARE, EXEC, EXECUTE, IF, WHILE, PRINT, BEGIN, GOTO, RAISERROR, USE,
//     oraz zmienne @@... -> błąd (projekt ich nie wysyła).
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerZastepnik;

public class TlumaczException : Exception { public TlumaczException(string s) : base(s) { } }

public enum Rodzaj { Bialy, Napis, Nazwa, Cytowana, Liczba, Znak }

public class Token
{
    public Rodzaj R; public string T; public string Oryg;
    public Token(Rodzaj r, string t, string o = null) { R = r; T = t; Oryg = o ?? t; }
    public bool Jest(string s) => R == Rodzaj.Nazwa && string.Equals(T, s, StringComparison.OrdinalIgnoreCase);
    public bool Znak(string s) => R == Rodzaj.Znak && T == s;
    public override string ToString() => T;
}

public class Polecenie
{
    public string Sql;                 // tekst dla PostgreSQL
    public string Typ;                 // SELECT/INSERT/UPDATE/DELETE/... (pierwsze słowo)
    public bool Pomin;                 // SET opcja ON/OFF
    public string Opcja; public bool Wlacz;
    public List<string> Parametry = new();                       // nazwy (bez @) w kolejności $1..$n
    public Dictionary<string, string> Pisownia = new();          // nazwa małymi literami -> pisownia z zapytania
    public HashSet<string> Funkcje = new();                      // nazwy użyte jako wywołania funkcji
}

public static class Tlumacz
{
    static readonly Regex Zwykla = new(@"^[A-Za-z_][A-Za-z0-9_]*$");
    static readonly string[] Zakazane = { "DECLARE", "EXEC", "EXECUTE", "IF", "WHILE", "PRINT", "BEGIN", "GOTO", "RAISERROR", "USE" };
    static readonly Dictionary<string, string> TypyDdl = new(StringComparer.OrdinalIgnoreCase)
    {
        ["money"] = "numeric(19,4)", ["smallmoney"] = "numeric(10,4)", ["bit"] = "integer", ["datetime"] = "timestamp(3)",
        ["smalldatetime"] = "timestamp(0)", ["nvarchar"] = "varchar", ["nchar"] = "char", ["ntext"] = "text", ["image"] = "bytea",
        ["varbinary"] = "bytea", ["tinyint"] = "smallint", ["uniqueidentifier"] = "uuid", ["float"] = "float8", ["int"] = "integer",
    };

    // Pisownia nazw poznana z plików *.sql obok programu i z dotychczasowych zapytań (pierwsza z wielką literą wygrywa).
    public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Znane = new();

    public static void Poznaj(string tekst)
    {
        foreach (var t in Tokeny(tekst))
            if (t.R == Rodzaj.Nazwa && !t.T.StartsWith("@") && t.T.Any(char.IsUpper)) Znane.TryAdd(t.T.ToLowerInvariant(), t.T);
    }

    public static List<Token> Tokeny(string s)
    {
        var w = new List<Token>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int p = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; w.Add(new Token(Rodzaj.Bialy, s[p..i])); }
            else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; w.Add(new Token(Rodzaj.Bialy, " ")); }
            else if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int k = s.IndexOf("*/", i + 2); i = k < 0 ? n : k + 2; w.Add(new Token(Rodzaj.Bialy, " "));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                i = c == '\'' ? i + 1 : i + 2;
                while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') i += 2; else break; } else i++; }
                if (i >= n) throw new TlumaczException("Unclosed quotation mark after the character string '" + s[p..] + "'.");
                i++; w.Add(new Token(Rodzaj.Napis, s[p..i]));
            }
            else if (c == '[' || c == '"')
            {
                char z = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new TlumaczException("Unclosed quotation mark before the character string '" + s[p..] + "'.");
                    if (s[i] == z) { if (i + 1 < n && s[i + 1] == z) { sb.Append(z); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                string nm = sb.ToString();
                w.Add(Zwykla.IsMatch(nm) ? new Token(Rodzaj.Nazwa, nm) : new Token(Rodzaj.Cytowana, "\"" + nm.Replace("\"", "\"\"") + "\"", nm));
            }
            else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                i++; while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                w.Add(new Token(Rodzaj.Nazwa, s[p..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E')) { i++; if (i < n && (s[i] == '+' || s[i] == '-')) i++; while (i < n && char.IsDigit(s[i])) i++; }
                w.Add(new Token(Rodzaj.Liczba, s[p..i]));
            }
            else if (c == '$' && i + 1 < n && (s[i + 1] == '$' || char.IsLetter(s[i + 1])))
            {   // ciało w dolarach (tylko w plikach *.sql PostgreSQL) - pomijane jako napis
                int k = s.IndexOf('$', i + 1); string tag = k < 0 ? "$$" : s[i..(k + 1)];
                int e = s.IndexOf(tag, i + tag.Length); i = e < 0 ? n : e + tag.Length; w.Add(new Token(Rodzaj.Napis, s[p..i]));
            }
            else
            {
                string dwa = i + 1 < n ? s.Substring(i, 2) : "";
                if (dwa is "<>" or ">=" or "<=" or "!=" or "||" or "::") { i += 2; w.Add(new Token(Rodzaj.Znak, dwa)); }
                else { i++; w.Add(new Token(Rodzaj.Znak, c.ToString())); }
            }
        }
        return w;
    }

    // Tłumaczy wsad T-SQL; znaneParametry: nazwy parametrów (bez @, małymi literami) lub null.
    public static List<Polecenie> Przetlumacz(string tsql, ICollection<string> znaneParametry)
    {
        var wszystkie = Tokeny(tsql);
        var wynik = new List<Polecenie>();
        int pierwsza = wszystkie.FindIndex(t => t.R != Rodzaj.Bialy);
        if (pierwsza >= 0 && (wszystkie[pierwsza].Jest("CREATE") || wszystkie[pierwsza].Jest("ALTER")))
        {
            var dr = wszystkie.Skip(pierwsza + 1).FirstOrDefault(t => t.R != Rodzaj.Bialy);
            if (dr != null && (dr.Jest("FUNCTION") || dr.Jest("PROCEDURE") || dr.Jest("PROC") || dr.Jest("VIEW") || dr.Jest("TRIGGER")))
            {
                wynik.Add(Funkcja(wszystkie, znaneParametry)); return wynik;
            }
        }
        // podział na polecenia
        var biezace = new List<Token>(); int gl = 0;
        void Zamknij() { if (biezace.Any(t => t.R != Rodzaj.Bialy)) wynik.Add(Jedno(biezace, znaneParametry)); biezace = new List<Token>(); }
        for (int i = 0; i < wszystkie.Count; i++)
        {
            var t = wszystkie[i];
            if (t.Znak("(")) gl++; else if (t.Znak(")")) gl--;
            if (gl == 0 && t.Znak(";")) { Zamknij(); continue; }
            if (gl == 0 && t.Jest("SET"))
            {   // SET opcja ON|OFF jako osobne polecenie (SqlClient dokleja np. " SET NO_BROWSETABLE OFF;")
                var zn = Znaczace(wszystkie, i + 1, 2);
                if (zn.Count == 2 && zn[0].R == Rodzaj.Nazwa && (zn[1].Jest("ON") || zn[1].Jest("OFF")))
                {
                    Zamknij();
                    wynik.Add(new Polecenie { Pomin = true, Typ = "SET", Opcja = zn[0].T.ToUpperInvariant(), Wlacz = zn[1].Jest("ON") });
                    i = wszystkie.IndexOf(zn[1]); continue;
                }
            }
            biezace.Add(t);
        }
        Zamknij();
        return wynik;
    }

    static List<Token> Znaczace(List<Token> l, int od, int ile)
    {
        var w = new List<Token>();
        for (int i = od; i < l.Count && w.Count < ile; i++) if (l[i].R != Rodzaj.Bialy) w.Add(l[i]);
        return w;
    }

    static void ZbierzPisownie(List<Token> l, Polecenie p)
    {
        for (int i = 0; i < l.Count; i++)
        {
            var t = l[i];
            if (t.R != Rodzaj.Nazwa || t.T.StartsWith("@")) continue;
            var nast = Znaczace(l, i + 1, 1); var pop = i > 0 ? l.Take(i).LastOrDefault(x => x.R != Rodzaj.Bialy) : null;
            string k = t.T.ToLowerInvariant();
            if (nast.Count == 1 && nast[0].Znak("(")) { p.Funkcje.Add(k); continue; }
            if (pop != null && pop.Jest("AS")) p.Pisownia[k] = t.T; else p.Pisownia.TryAdd(k, t.T);
            if (t.T.Any(char.IsUpper)) Znane.TryAdd(k, t.T);
        }
    }

    static Polecenie Jedno(List<Token> l, ICollection<string> znane)
    {
        var p = new Polecenie();
        ZbierzPisownie(l, p);
        var pierwszy = l.First(t => t.R != Rodzaj.Bialy);
        p.Typ = pierwszy.T.ToUpperInvariant();
        if (Zakazane.Contains(p.Typ) || p.Typ == "COMMIT" || p.Typ == "ROLLBACK" || p.Typ == "SAVE")
            throw new TlumaczException("Nieobsługiwana konstrukcja T-SQL w zastępczym serwerze: " + pierwszy.T);
        var t2 = Znaczace(l, l.IndexOf(pierwszy) + 1, 1);
        bool ddl = (p.Typ == "CREATE" || p.Typ == "ALTER") && t2.Count == 1 && t2[0].Jest("TABLE");
        l = Przeksztalc(l, ddl, p, znane);
        p.Sql = string.Concat(l.Select(t => t.T)).Trim();
        return p;
    }

    // Reguły 2-8 i 10 na liście tokenów jednego polecenia.
    static List<Token> Przeksztalc(List<Token> l, bool ddl, Polecenie p, ICollection<string> znane, List<string> funkcjaParam = null)
    {
        var w = new List<Token>();
        var limity = new Stack<(int gl, string n)>(); var rzutowania = new Stack<int>(); int gl = 0;
        for (int i = 0; i < l.Count; i++)
        {
            var t = l[i];
            var nast = Znaczace(l, i + 1, 3);
            if (t.Znak("(")) { if (nast.Count >= 2 && nast[0].Jest("NOLOCK") && nast[1].Znak(")")) { i = l.IndexOf(nast[1], i); continue; } gl++; }
            else if (t.Znak(")"))
            {
                if (limity.Count > 0 && limity.Peek().gl == gl) w.Add(new Token(Rodzaj.Bialy, " LIMIT " + limity.Pop().n + " "));
                if (rzutowania.Count > 0 && rzutowania.Peek() == gl) { rzutowania.Pop(); w.Add(t); w.Add(new Token(Rodzaj.Znak, "::int")); gl--; continue; }
                gl--;
            }
            else if (t.R == Rodzaj.Nazwa)
            {
                if (t.T.StartsWith("@@")) throw new TlumaczException("Nieobsługiwana zmienna systemowa w zastępczym serwerze: " + t.T);
                if (t.T.StartsWith("@"))
                {
                    string nm = t.T[1..].ToLowerInvariant();
                    int k;
                    if (funkcjaParam != null) k = funkcjaParam.IndexOf(nm);
                    else
                    {
                        if (znane == null || !znane.Contains(nm)) throw new TlumaczException("Must declare the scalar variable \"" + t.T + "\".");
                        k = p.Parametry.IndexOf(nm); if (k < 0) { p.Parametry.Add(nm); k = p.Parametry.Count - 1; }
                    }
                    if (k < 0) throw new TlumaczException("Must declare the scalar variable \"" + t.T + "\".");
                    w.Add(new Token(Rodzaj.Nazwa, "$" + (k + 1))); continue;
                }
                if (t.Jest("dbo") && nast.Count >= 1 && nast[0].Znak(".")) { i = l.IndexOf(nast[0], i); continue; }
                if (t.Jest("COUNT") && nast.Count >= 1 && nast[0].Znak("(")) rzutowania.Push(gl + 1);
                if (t.Jest("ISNULL") && nast.Count >= 1 && nast[0].Znak("(")) { w.Add(new Token(Rodzaj.Nazwa, "COALESCE")); continue; }
                if (t.Jest("GETDATE") && nast.Count >= 2 && nast[0].Znak("(") && nast[1].Znak(")"))
                {
                    w.Add(new Token(Rodzaj.Nazwa, "LOCALTIMESTAMP")); i = l.IndexOf(nast[1], i); continue;
                }
                if (t.Jest("WITH") && nast.Count >= 3 && nast[0].Znak("(") && nast[1].Jest("NOLOCK") && nast[2].Znak(")"))
                {
                    i = l.IndexOf(nast[2], i); continue;
                }
                if (t.Jest("TOP") && nast.Count >= 1)
                {
                    if (nast[0].R == Rodzaj.Liczba) { limity.Push((gl, nast[0].T)); i = l.IndexOf(nast[0], i); continue; }
                    if (nast.Count >= 3 && nast[0].Znak("(") && nast[1].R == Rodzaj.Liczba && nast[2].Znak(")"))
                    {
                        limity.Push((gl, nast[1].T)); i = l.IndexOf(nast[2], i); continue;
                    }
                    throw new TlumaczException("Nieobsługiwana postać TOP w zastępczym serwerze.");
                }
                if (t.Jest("COLLATE") && nast.Count >= 1) { i = l.IndexOf(nast[0], i); continue; }
                if (t.Jest("ON") && nast.Count >= 1 && nast[0].Jest("PRIMARY") && !(nast.Count >= 2 && nast[1].Jest("KEY")))
                {
                    i = l.IndexOf(nast[0], i); continue;
                }
                if (ddl && TypyDdl.TryGetValue(t.T, out var typ))
                {
                    var pop = w.LastOrDefault(x => x.R != Rodzaj.Bialy);
                    if (pop != null && (pop.R == Rodzaj.Nazwa || pop.R == Rodzaj.Cytowana || pop.Jest("AS")) && !pop.Jest("TABLE"))
                    {
                        w.Add(new Token(Rodzaj.Nazwa, typ));
                        // varbinary(n|max) / image -> bytea bez rozmiaru; nvarchar(max) -> text
                        if (nast.Count >= 3 && nast[0].Znak("(") && nast[2].Znak(")") && (typ == "bytea" || nast[1].Jest("max")))
                        {
                            if (typ != "bytea") w[^1] = new Token(Rodzaj.Nazwa, "text");
                            i = l.IndexOf(nast[2], i);
                        }
                        continue;
                    }
                }
            }
            w.Add(t);
        }
        while (limity.Count > 0) w.Add(new Token(Rodzaj.Bialy, " LIMIT " + limity.Pop().n));
        return w;
    }

    // Reguła 11: skalarna funkcja T-SQL -> funkcja SQL PostgreSQL.
    static Polecenie Funkcja(List<Token> l, ICollection<string> znane)
    {
        var z = l.Where(t => t.R != Rodzaj.Bialy).ToList();
        string Blad() => throw new TlumaczException("Nieobsługiwana postać CREATE FUNCTION w zastępczym serwerze.");
        if (!z[1].Jest("FUNCTION")) Blad();
        int i = 2;
        string nazwa = z[i].T; i++;
        if (nazwa.Equals("dbo", StringComparison.OrdinalIgnoreCase) && z[i].Znak(".")) { nazwa = z[i + 1].T; i += 2; }
        var parametry = new List<string>(); var typy = new List<string>();
        string Typ(ref int j)
        {   // nazwa typu z ewentualnym (n[,m])
            var sb = new StringBuilder(TypyDdl.TryGetValue(z[j].T, out var m) ? m : z[j].T); j++;
            if (j < z.Count && z[j].Znak("(") && !sb.ToString().Contains('('))
            {
                sb.Append('('); j++; while (!z[j].Znak(")")) sb.Append(z[j++].T); sb.Append(')'); j++;
            }
            return sb.ToString();
        }
        if (!z[i].Znak("(")) Blad();
        i++;
        while (!z[i].Znak(")"))
        {
            if (!z[i].T.StartsWith("@")) Blad();
            parametry.Add(z[i].T[1..].ToLowerInvariant()); i++;
            if (z[i].Jest("AS")) i++;
            typy.Add(Typ(ref i));
            if (z[i].Znak(",")) i++;
        }
        i++;
        if (!z[i].Jest("RETURNS")) Blad();
        i++;
        string zwraca = Typ(ref i);
        if (z[i].Jest("AS")) i++;
        if (!z[i].Jest("BEGIN") || !z[i + 1].Jest("DECLARE")) Blad();
        i += 2;
        string zmienna = z[i].T; i++;
        if (z[i].Jest("AS")) i++;
        Typ(ref i);
        if (!z[i].Jest("SELECT")) Blad();
        int odSelect = l.IndexOf(z[i]);
        int ret = z.FindIndex(i, t => t.Jest("RETURN"));
        if (ret < 0 || !z[ret + 1].Jest(zmienna) || !z[ret + 2].Jest("END") || ret + 3 != z.Count) Blad();
        var cialo = l.GetRange(odSelect, l.IndexOf(z[ret]) - odSelect);
        // usuń "@zmienna =" z listy SELECT
        int pz = cialo.FindIndex(t => t.Jest(zmienna));
        var poZm = Znaczace(cialo, pz + 1, 1);
        if (pz < 0 || poZm.Count == 0 || !poZm[0].Znak("=")) Blad();
        cialo.RemoveRange(pz, cialo.IndexOf(poZm[0]) - pz + 1);
        if (cialo.Any(t => t.Jest(zmienna))) Blad();
        var p = new Polecenie { Typ = "CREATE" };
        ZbierzPisownie(l, p);
        var przek = Przeksztalc(cialo, false, p, znane, parametry);
        string sql = string.Concat(przek.Select(t => t.T)).Trim();
        p.Sql = "CREATE OR REPLACE FUNCTION " + nazwa + "(" + string.Join(", ", typy) + ") RETURNS " + zwraca +
                " LANGUAGE sql STABLE AS $tsql$ " + sql + " $tsql$";
        return p;
    }
}
