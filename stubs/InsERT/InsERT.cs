// Zastępnik (stand-in) biblioteki InsERT Sfera dla Subiekta GT (obiekt COM programu gospodarza, którego tu nie ma).
// Zawiera tylko to, czego używa Telvotia: GT/GTClass z ustawieniami połączenia i Uruchom(), obiekty produktów
// (Subiekt, Gratyfikant, Rewizor, Gestor) z Baza.PolaczenieAdoNet oraz używane wartości wyliczeń.
// Uruchom() nie uruchamia programu InsERT: otwiera SqlConnection z ustawień GT i zwraca obiekt produktu.
using System.Data.SqlClient;

namespace InsERT
{
    public enum ProduktEnum { gtaProduktSubiekt, gtaProduktGratyfikant, gtaProduktRewizor, gtaProduktGestor }

    public enum AutentykacjaEnum { gtaAutentykacjaSubiekt, gtaAutentykacjaMieszana, gtaAutentykacjaNT, gtaAutentykacjaWindows }

    public enum UruchomEnum { gtaUruchomNowy = 1, gtaUruchomWTle = 4 }

    public class Baza
    {
        public object PolaczenieAdoNet { get; internal set; }
    }

    public class Produkt
    {
        public Baza Baza { get; } = new Baza();
    }

    public class Subiekt : Produkt { }
    public class Gratyfikant : Produkt { }
    public class Rewizor : Produkt { }
    public class Gestor : Produkt { }

    public class GT
    {
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Serwer { get; set; } = "";
        public string Baza { get; set; } = "";
        public ProduktEnum Produkt { get; set; }
        public string Uzytkownik { get; set; } = "";
        public string UzytkownikHaslo { get; set; } = "";
        public string Operator { get; set; } = "";
        public string OperatorHaslo { get; set; } = "";

        // Otwiera połączenie z bazą podmiotu; błąd połączenia przechodzi do wywołującego, jak w Sferze.
        public object Uruchom(int nTryb, int nOpcje)
        {
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
            csb.DataSource = Serwer;
            csb.InitialCatalog = Baza;
            if (Autentykacja == AutentykacjaEnum.gtaAutentykacjaNT || Autentykacja == AutentykacjaEnum.gtaAutentykacjaWindows)
                csb.IntegratedSecurity = true;
            else
            {
                csb.UserID = Uzytkownik;
                csb.Password = UzytkownikHaslo;
            }
            SqlConnection sqlConn = new SqlConnection(csb.ConnectionString);
            sqlConn.Open();

            Produkt oProdukt;
            switch (Produkt)
            {
                case ProduktEnum.gtaProduktGratyfikant: oProdukt = new Gratyfikant(); break;
                case ProduktEnum.gtaProduktRewizor: oProdukt = new Rewizor(); break;
                case ProduktEnum.gtaProduktGestor: oProdukt = new Gestor(); break;
                default: oProdukt = new Subiekt(); break;
            }
            oProdukt.Baza.PolaczenieAdoNet = sqlConn;
            return oProdukt;
        }
    }

    public class GTClass : GT { }
}
