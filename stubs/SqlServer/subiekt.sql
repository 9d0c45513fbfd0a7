-- Baza Subiekta GT w najprostszej działającej postaci (PostgreSQL 15): tylko tabele, kolumny
-- i funkcje, które czyta lub zapisuje SQL projektu (001_Telvotia, 002_ZmianaStawekVAT), z danymi
-- przykładowymi. Nazwy bez cudzysłowów, pisownią Subiekta (w PostgreSQL bez rozróżniania wielkości liter).
-- Typy: money -> numeric(19,4), bit -> int (0/1), datetime -> timestamp.
-- Tabel programu (twsf_*) tu nie ma: program zakłada je sam przy pierwszym połączeniu.
-- Ładowane przez start.sh po sys.sql (sysobjects, sys.extended_properties, spIdentyfikator).

CREATE TABLE IF NOT EXISTS ins_Ident (ido_Id int NOT NULL, ido_Nazwa varchar(50) PRIMARY KEY, ido_Wartosc int NOT NULL);

CREATE TABLE sl_StawkaVAT (vat_Id int PRIMARY KEY, vat_Nazwa varchar(50) NOT NULL, vat_Symbol varchar(5) NOT NULL,
  vat_Stawka numeric(19,4) NOT NULL);
CREATE TABLE sl_GrupaTw (grt_Id int PRIMARY KEY, grt_Nazwa varchar(50) NOT NULL);
CREATE TABLE sl_CechaTw (ctw_Id int PRIMARY KEY, ctw_Nazwa varchar(50) NOT NULL);
CREATE TABLE sl_Magazyn (mag_Id int PRIMARY KEY, mag_Symbol varchar(3) NOT NULL, mag_Nazwa varchar(50) NOT NULL);

CREATE TABLE kh__Kontrahent (kh_Id int PRIMARY KEY, kh_Symbol varchar(20) NOT NULL, kh_Rodzaj int NOT NULL);
CREATE TABLE adr__Ewid (adr_Id int PRIMARY KEY, adr_IdObiektu int NOT NULL, adr_TypAdresu int NOT NULL,
  adr_Nazwa varchar(50) NOT NULL, adr_NIP varchar(20) NOT NULL DEFAULT '');
CREATE TABLE pd_Uzytkownik (uz_Id int PRIMARY KEY, uz_Nazwisko varchar(51) NOT NULL, uz_Imie varchar(20) NOT NULL,
  uz_Identyfikator varchar(20) NOT NULL);
CREATE TABLE pw_Dane (pwd_Id int PRIMARY KEY, pwd_TypObiektu int NOT NULL, pwd_IdObiektu int NOT NULL,
  pwd_Tekst01 varchar(255), pwd_Tekst02 varchar(255), pwd_Liczba01 int, pwd_Kwota01 numeric(19,4), pwd_Data01 timestamp);

-- tw_PLU tekstowo: siatka czyta IsNull(tw_PLU,'')
CREATE TABLE tw__Towar (tw_Id int PRIMARY KEY, tw_Symbol varchar(20) NOT NULL, tw_Nazwa varchar(50) NOT NULL,
  tw_Rodzaj int NOT NULL DEFAULT 1, tw_Opis varchar(255) NOT NULL DEFAULT '', tw_Charakterystyka varchar(2000),
  tw_JednMiary varchar(10) NOT NULL DEFAULT 'szt.', tw_IdVatSp int REFERENCES sl_StawkaVAT, tw_IdVatZak int REFERENCES sl_StawkaVAT,
  tw_JakPrzySp int NOT NULL DEFAULT 1, tw_IdGrupa int, tw_IdPodstDostawca int, tw_IdProducenta int,
  tw_DostSymbol varchar(20) NOT NULL DEFAULT '', tw_PKWiU varchar(20) NOT NULL DEFAULT '', tw_PLU varchar(20),
  tw_PodstKodKresk varchar(20), tw_StanMin numeric(19,4) NOT NULL DEFAULT 0, tw_CzasDostawy int NOT NULL DEFAULT 0,
  tw_UrzNazwa varchar(50) NOT NULL DEFAULT '', tw_Zablokowany int NOT NULL DEFAULT 0, tw_SklepInternet int NOT NULL DEFAULT 0,
  tw_SerwisAukcyjny int NOT NULL DEFAULT 0, tw_SprzedazMobilna int NOT NULL DEFAULT 0,
  tw_Pole1 varchar(50) NOT NULL DEFAULT '', tw_Pole2 varchar(50) NOT NULL DEFAULT '', tw_Pole3 varchar(50) NOT NULL DEFAULT '',
  tw_Pole4 varchar(50) NOT NULL DEFAULT '', tw_Pole5 varchar(50) NOT NULL DEFAULT '', tw_Pole6 varchar(50) NOT NULL DEFAULT '',
  tw_Pole7 varchar(50) NOT NULL DEFAULT '', tw_Pole8 varchar(50) NOT NULL DEFAULT '');

-- ceny: 0 = cena kartotekowa (zakupu), 1..10 = poziomy cen nazwane w tw_Parametr
CREATE TABLE tw_Cena (tc_Id int PRIMARY KEY, tc_IdTowar int NOT NULL UNIQUE REFERENCES tw__Towar,
  tc_CenaNetto0 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto0 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaNetto1 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto2 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto3 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaNetto4 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto5 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto6 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaNetto7 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto8 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaNetto9 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaNetto10 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaBrutto1 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto2 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto3 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaBrutto4 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto5 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto6 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaBrutto7 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto8 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto9 numeric(19,4) NOT NULL DEFAULT 0,
  tc_CenaBrutto10 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Zysk1 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk2 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk3 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Zysk4 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk5 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk6 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Zysk7 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk8 numeric(19,4) NOT NULL DEFAULT 0, tc_Zysk9 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Zysk10 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Narzut1 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut2 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut3 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Narzut4 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut5 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut6 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Narzut7 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut8 numeric(19,4) NOT NULL DEFAULT 0, tc_Narzut9 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Narzut10 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Marza1 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza2 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza3 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Marza4 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza5 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza6 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Marza7 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza8 numeric(19,4) NOT NULL DEFAULT 0, tc_Marza9 numeric(19,4) NOT NULL DEFAULT 0,
  tc_Marza10 numeric(19,4) NOT NULL DEFAULT 0);

CREATE TABLE tw_Stan (st_TowId int NOT NULL REFERENCES tw__Towar, st_MagId int NOT NULL REFERENCES sl_Magazyn,
  st_Stan numeric(19,4) NOT NULL DEFAULT 0, st_StanRez numeric(19,4) NOT NULL DEFAULT 0, PRIMARY KEY (st_TowId, st_MagId));
CREATE TABLE tw_CechaTw (cht_Id int GENERATED BY DEFAULT AS IDENTITY (START WITH 100) PRIMARY KEY, cht_IdTowar int NOT NULL REFERENCES tw__Towar, cht_IdCecha int NOT NULL REFERENCES sl_CechaTw);

-- nazwy poziomów cen (twp_NazwaCeny1..10) i pól własnych towaru (twp_Nazwa1..8); pusta nazwa = nieużywane
CREATE TABLE tw_Parametr (twp_Id int PRIMARY KEY,
  twp_NazwaCeny1 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny2 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny3 varchar(50) NOT NULL DEFAULT '',
  twp_NazwaCeny4 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny5 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny6 varchar(50) NOT NULL DEFAULT '',
  twp_NazwaCeny7 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny8 varchar(50) NOT NULL DEFAULT '', twp_NazwaCeny9 varchar(50) NOT NULL DEFAULT '',
  twp_NazwaCeny10 varchar(50) NOT NULL DEFAULT '',
  twp_Nazwa1 varchar(50) NOT NULL DEFAULT '', twp_Nazwa2 varchar(50) NOT NULL DEFAULT '', twp_Nazwa3 varchar(50) NOT NULL DEFAULT '',
  twp_Nazwa4 varchar(50) NOT NULL DEFAULT '', twp_Nazwa5 varchar(50) NOT NULL DEFAULT '', twp_Nazwa6 varchar(50) NOT NULL DEFAULT '',
  twp_Nazwa7 varchar(50) NOT NULL DEFAULT '', twp_Nazwa8 varchar(50) NOT NULL DEFAULT '');

-- ruch magazynowy: dostawa otwiera serię (mr_Id = mr_SeriaId), mr_Pozostalo = ilość jeszcze na stanie;
-- wartości serii w dok_MagWart (ostatni wpis serii = jej aktualna cena)
CREATE TABLE dok_MagRuch (mr_Id int PRIMARY KEY, mr_SeriaId int NOT NULL, mr_TowId int NOT NULL REFERENCES tw__Towar,
  mr_MagId int REFERENCES sl_Magazyn, mr_Data timestamp NOT NULL, mr_Pozostalo numeric(19,4) NOT NULL DEFAULT 0);
CREATE TABLE dok_MagWart (mw_Id int PRIMARY KEY, mw_SeriaId int NOT NULL, mw_Data timestamp NOT NULL, mw_Cena numeric(19,4) NOT NULL);

-- dbo.fnSub_CenaSeriiOstatnia(@SeriaId): ostatnia cena serii dostawy
CREATE FUNCTION fnSub_CenaSeriiOstatnia(int) RETURNS numeric LANGUAGE sql STABLE AS
  'SELECT mw_Cena FROM dok_MagWart WHERE mw_SeriaId = $1 ORDER BY mw_Data DESC, mw_Id DESC LIMIT 1';

-- dane przykładowe
INSERT INTO sys.extended_properties (name, value) VALUES ('inspdm', 'true');

INSERT INTO sl_StawkaVAT VALUES (1, '23%', '23', 23), (2, '8%', '8', 8), (3, '5%', '5', 5), (4, '0%', '0', 0);
INSERT INTO sl_GrupaTw VALUES (1, 'Podstawowa'), (2, 'Napoje'), (3, 'Artykuły spożywcze'), (4, 'Chemia gospodarcza');
INSERT INTO sl_CechaTw VALUES (1, 'Promocja'), (2, 'Nowość'), (3, 'Wyprzedaż');
INSERT INTO sl_Magazyn VALUES (1, 'MAG', 'Magazyn główny'), (2, 'SKL', 'Sklep');

-- kh_Rodzaj: 0 dostawca i odbiorca, 1 dostawca, 2 odbiorca; adr_TypAdresu 1 = adres kontrahenta, 8 = firma (podmiot)
INSERT INTO kh__Kontrahent VALUES (1, 'HURTPOL', 1), (2, 'CHEMEX', 1), (3, 'AROMA', 0), (4, 'ZRODLO', 0), (5, 'LIPY', 2);
INSERT INTO adr__Ewid VALUES
  (1, 1, 1, 'Hurtownia Spożywcza Hurtpol Sp. z o.o.', '813-275-41-96'),
  (2, 2, 1, 'Chemex S.A.', '634-201-58-70'),
  (3, 3, 1, 'Palarnia Kawy Aroma Sp. z o.o.', '951-338-70-26'),
  (4, 4, 1, 'Rozlewnia Wód Źródło Sp.j.', '779-102-36-45'),
  (5, 5, 1, 'Sklep Pod Lipami Anna Lipska', '571-440-12-83'),
  (6, 1, 8, 'Delikatesy Przykład Sp. z o.o.', '725-184-29-64');

INSERT INTO pd_Uzytkownik VALUES (1, 'Szef', '', 'Szef'), (2, 'Kowalski', 'Jan', 'jkowalski'), (3, 'Nowak', 'Anna', 'anowak');

INSERT INTO tw_Parametr (twp_Id, twp_NazwaCeny1, twp_NazwaCeny2, twp_NazwaCeny3, twp_Nazwa1, twp_Nazwa2, twp_Nazwa3)
  VALUES (1, 'Detaliczna', 'Hurtowa', 'Specjalna', 'Kolor', 'Kraj pochodzenia', 'Uwagi');

-- tw_Rodzaj: 1 towar, 2 usługa, 4 opakowanie, 8 komplet
INSERT INTO tw__Towar (tw_Id, tw_Symbol, tw_Nazwa, tw_Rodzaj, tw_Opis, tw_JednMiary, tw_IdVatSp, tw_IdVatZak, tw_IdGrupa,
    tw_IdPodstDostawca, tw_IdProducenta, tw_DostSymbol, tw_PKWiU, tw_PLU, tw_PodstKodKresk, tw_StanMin, tw_CzasDostawy,
    tw_Zablokowany, tw_SklepInternet, tw_SerwisAukcyjny, tw_SprzedazMobilna, tw_Pole1, tw_Pole2, tw_Pole3) VALUES
  (1, 'KAW-001', 'Kawa ziarnista Aroma 1 kg', 1, 'Kawa 100% arabica', 'szt.', 1, 1, 3, 1, 3, 'HP-7701', '10.83.11.0', '101', '5901234123457', 5, 3, 0, 1, 0, 1, 'brązowy', 'Brazylia', ''),
  (2, 'HER-002', 'Herbata czarna ekspresowa 100 szt.', 1, '', 'op.', 1, 1, 3, 1, NULL, 'HP-1203', '10.83.13.0', NULL, '5901234123464', 10, 3, 0, 1, 0, 0, '', 'Sri Lanka', ''),
  (3, 'SOK-003', 'Sok jabłkowy 1 l', 1, 'Sok 100%', 'szt.', 3, 3, 2, 1, 4, 'HP-3310', '10.32.11.0', NULL, '5901234123471', 24, 2, 0, 0, 0, 1, '', 'Polska', 'Nowa receptura'),
  (4, 'WOD-004', 'Woda mineralna niegazowana 1,5 l', 1, '', 'szt.', 3, 3, 2, 1, 4, 'HP-3402', '11.07.11.0', '104', '5901234123488', 60, 2, 0, 1, 1, 1, '', 'Polska', ''),
  (5, 'PLY-005', 'Płyn do naczyń cytrynowy 1 l', 1, '', 'szt.', 1, 1, 4, 2, NULL, 'CH-0051', '20.41.32.0', NULL, '5901234123495', 6, 5, 0, 1, 0, 0, 'żółty', '', ''),
  (6, 'PRO-006', 'Proszek do prania 3 kg', 1, 'Do tkanin kolorowych', 'szt.', 1, 1, 4, 2, NULL, 'CH-0310', '20.41.32.0', NULL, '5901234123501', 4, 5, 0, 0, 1, 0, '', 'Niemcy', ''),
  (7, 'CHL-007', 'Chleb żytni 500 g', 1, '', 'szt.', 3, 3, 3, 1, NULL, 'HP-0007', '10.71.11.0', '107', '5901234123518', 0, 1, 0, 0, 0, 0, '', 'Polska', 'Dostawa codzienna'),
  (8, 'TRN-008', 'Usługa transportowa', 2, 'Dowóz do klienta', 'usł.', 1, 1, 1, NULL, NULL, '', '49.41.19.0', NULL, NULL, 0, 0, 0, 0, 0, 0, '', '', ''),
  (9, 'SKR-009', 'Skrzynka na butelki', 4, 'Opakowanie zwrotne', 'szt.', 1, 1, 1, 1, NULL, 'HP-9009', '22.22.19.0', NULL, NULL, 0, 0, 1, 0, 0, 0, 'czerwony', '', 'Wycofana');

-- ceny netto (0 = kartotekowa, 1 detaliczna, 2 hurtowa, 3 specjalna); reszta wyliczana jak w programie
INSERT INTO tw_Cena (tc_Id, tc_IdTowar, tc_CenaNetto0, tc_CenaNetto1, tc_CenaNetto2, tc_CenaNetto3) VALUES
  (1, 1, 48.50, 69.90, 59.00, 55.00), (2, 2, 9.40, 14.50, 12.20, 11.50), (3, 3, 2.95, 4.60, 3.90, 3.60),
  (4, 4, 1.25, 2.10, 1.70, 1.55), (5, 5, 5.90, 8.90, 6.20, 6.00), (6, 6, 31.50, 44.90, 38.00, 36.00),
  (7, 7, 2.10, 3.50, 2.80, 2.60), (8, 8, 0, 50.00, 40.00, 0), (9, 9, 12.00, 15.00, 14.00, 0);
UPDATE tw_Cena SET
  tc_CenaBrutto0 = ROUND(tc_CenaNetto0 * (100 + vat_Stawka) / 100, 2), tc_CenaBrutto1 = ROUND(tc_CenaNetto1 * (100 + vat_Stawka) / 100, 2),
  tc_CenaBrutto2 = ROUND(tc_CenaNetto2 * (100 + vat_Stawka) / 100, 2), tc_CenaBrutto3 = ROUND(tc_CenaNetto3 * (100 + vat_Stawka) / 100, 2),
  tc_Zysk1 = tc_CenaNetto1 - tc_CenaNetto0, tc_Zysk2 = tc_CenaNetto2 - tc_CenaNetto0, tc_Zysk3 = tc_CenaNetto3 - tc_CenaNetto0,
  tc_Marza1 = ROUND(100 * (tc_CenaNetto1 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto1, 0), 1), 2),
  tc_Marza2 = ROUND(100 * (tc_CenaNetto2 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto2, 0), 1), 2),
  tc_Marza3 = ROUND(100 * (tc_CenaNetto3 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto3, 0), 1), 2),
  tc_Narzut1 = ROUND(100 * (tc_CenaNetto1 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto0, 0), 1), 2),
  tc_Narzut2 = ROUND(100 * (tc_CenaNetto2 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto0, 0), 1), 2),
  tc_Narzut3 = ROUND(100 * (tc_CenaNetto3 - tc_CenaNetto0) / COALESCE(NULLIF(tc_CenaNetto0, 0), 1), 2)
  FROM tw__Towar JOIN sl_StawkaVAT ON vat_Id = tw_IdVatSp WHERE tw_Id = tc_IdTowar;

INSERT INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES
  (1, 1, 26, 2), (1, 2, 5, 0), (2, 1, 15, 0), (2, 2, 30, 0), (3, 1, 40, 0), (3, 2, 0, 0), (4, 1, 100, 0), (4, 2, 48, 10),
  (5, 1, 12, 0), (5, 2, 8, 0), (6, 1, 10, 1), (6, 2, 0, 0), (7, 1, 0, 0), (7, 2, 25, 0), (8, 1, 0, 0), (8, 2, 0, 0),
  (9, 1, 30, 0), (9, 2, 0, 0);

INSERT INTO tw_CechaTw VALUES (1, 1, 1), (2, 5, 1), (3, 3, 2), (4, 7, 2), (5, 9, 3);

-- dostawy: ostatnia i najwyższa z istniejących różnią się dla towarów 2, 4, 5; cena hurtowa towaru 5 (6,20)
-- leży poniżej najwyższej ceny z istniejących dostaw (6,40); 15 i 16 to rozchody z serii 2 i 6
INSERT INTO dok_MagRuch VALUES
  (1, 1, 1, 1, '2026-09-15', 6), (2, 2, 1, 1, '2026-11-20', 20), (3, 3, 1, 2, '2026-10-10', 5),
  (4, 4, 2, 1, '2026-09-10', 15), (5, 5, 2, 2, '2026-11-02', 30),
  (6, 6, 3, 1, '2026-10-01', 0), (7, 7, 3, 1, '2026-11-15', 40),
  (8, 8, 4, 1, '2026-10-20', 100), (9, 9, 4, 2, '2026-11-05', 48),
  (10, 10, 5, 1, '2026-09-25', 12), (11, 11, 5, 2, '2026-11-12', 8),
  (12, 12, 6, 1, '2026-10-15', 10), (13, 13, 7, 2, '2026-12-08', 25), (14, 14, 9, 1, '2026-08-01', 30),
  (15, 2, 1, 1, '2026-11-25', 0), (16, 6, 3, 1, '2026-11-01', 0);
INSERT INTO dok_MagWart VALUES
  (1, 1, '2026-09-15', 46.00), (2, 2, '2026-11-20', 48.50), (3, 3, '2026-10-10', 47.20),
  (4, 4, '2026-09-10', 9.80), (5, 5, '2026-11-02', 8.90), (6, 6, '2026-10-01', 3.10), (7, 7, '2026-11-15', 2.95),
  (8, 8, '2026-10-20', 1.20), (9, 9, '2026-11-05', 1.18), (10, 10, '2026-09-25', 6.40), (11, 11, '2026-11-12', 5.90),
  (12, 12, '2026-10-15', 31.50), (13, 13, '2026-12-08', 2.10), (14, 14, '2026-08-01', 12.00),
  (15, 8, '2026-10-25', 1.25);

-- liczniki identyfikatorów (spIdentyfikator): ido_Wartosc = ostatni wydany numer
INSERT INTO ins_Ident VALUES
  (1, 'tw__Towar', 9), (1, 'tw_Cena', 9), (1, 'tw_CechaTw', 5), (1, 'sl_GrupaTw', 4), (1, 'sl_CechaTw', 3),
  (1, 'kh__Kontrahent', 5), (1, 'adr__Ewid', 6), (1, 'pw_Dane', 0), (1, 'dok_MagRuch', 16), (1, 'dok_MagWart', 15);
