-- Obiekty systemowe SQL Servera, których używa program, w bazie PostgreSQL zastępczego serwera (stubs/SqlServer).
-- Ładowane do każdej bazy przed schematem Subiekta (subiekt.sql); wymaga prawa CREATE w bazie (rozszerzenie citext jest "trusted").
CREATE EXTENSION IF NOT EXISTS citext;
CREATE SCHEMA IF NOT EXISTS sys;

-- sys.extended_properties: wiersz name = 'inspdm', value = 'true' oznacza bazę Subiekta (LogForm "Pobierz podmioty").
CREATE TABLE IF NOT EXISTS sys.extended_properties (name varchar(128) NOT NULL, value varchar(7500));

-- sysobjects: tabele, widoki, funkcje i procedury schematu public; name porównywane bez względu na wielkość liter (Sql.ExistsInDB).
CREATE OR REPLACE VIEW sysobjects AS
SELECT c.relname::citext AS name, c.oid::bigint::int AS id,
       (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::varchar(2) AS xtype
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE n.nspname = 'public' AND c.relkind IN ('r', 'v', 'm', 'p')
UNION ALL
SELECT p.proname::citext, p.oid::bigint::int, (CASE p.prokind WHEN 'p' THEN 'P' ELSE 'FN' END)::varchar(2)
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE n.nspname = 'public'
  AND NOT EXISTS (SELECT 1 FROM pg_depend d WHERE d.classid = 'pg_proc'::regclass AND d.objid = p.oid AND d.deptype = 'e');

-- '+' między napisami (T-SQL: uz_Nazwisko+' '+uz_Imie): operator text + text; NULL daje NULL jak w SQL Serverze.
CREATE OR REPLACE FUNCTION sys.tekst_plus(text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 || $2';
DO $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = sys.tekst_plus);
  END IF;
END $$;

-- spIdentyfikator @nazwa, @liczba, @wynik OUTPUT: rezerwuje @liczba kolejnych identyfikatorów tabeli @nazwa
-- w ins_Ident (ido_Wartosc = ostatni wydany) i zwraca pierwszy z nich. Nieznana nazwa -> błąd.
CREATE OR REPLACE PROCEDURE spIdentyfikator(nazwa varchar, liczba int, INOUT wynik int DEFAULT NULL)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE ins_Ident SET ido_Wartosc = ido_Wartosc + liczba WHERE ido_Nazwa = nazwa RETURNING ido_Wartosc - liczba + 1 INTO wynik;
  IF NOT FOUND THEN
    RAISE EXCEPTION 'spIdentyfikator: brak identyfikatora % w ins_Ident', nazwa;
  END IF;
END $$;
