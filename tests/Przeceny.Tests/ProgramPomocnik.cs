using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telvotia.Grid;
using ZmianaStawekVAT;

namespace Przeceny.Tests
{
    // Program przecen uruchomiony jak przez użytkownika: ustawienia połączenia w rejestrze (jak je zapisuje LogForm),
    // okno główne pokazane, na pytanie "Brak licencji" odpowiedź "Nie" (tryb demo). Kontrolki okien są prywatne:
    // Klik i Pole sięgają do nich po nazwie pola, tak jak użytkownik klika w przycisk, link lub pozycję menu.
    public class ProgramPomocnik : IDisposable
    {
        /// <summary>
        /// The same name is used as the registry key under Software\Telvotia.
        /// </summary>
        public const string PROGRAM = "Zbiorcza zmiana towarów - przeceny";
        public readonly MainForm Okno;
        // teksty okien i komunikatów otwartych przy ostatnim Klik (MessageBox: tytuł i treść)
        public readonly List<string> Komunikaty = new List<string>();
        private readonly List<Form> m_dialogi = new List<Form>();
        private Exception m_blad;

        public ProgramPomocnik(bool bZapiszUstawienia = true, params Action<Form>[] odpowiedzi)
        {
            // The settings are flushed so that MainForm reads them from the registry at start.
            // With false, whatever is already stored is used.
            if (bZapiszUstawienia) UstawieniaBazy.Zapisz(PROGRAM).Flush();
            Okno = new MainForm();
            // The windows that open during Show, such as the licence question, are answered inside
            // this using. The default answer "No" selects demo mode.
            using (new Okna(odpowiedzi.Length > 0 ? Zapisujace(odpowiedzi) : new[] { Okna.Klik("No") })) Okno.Show();
            // This rethrows the first exception raised in an answer, so a failed Assert fails the
            // test.
            Zglos();
        }

        public TworGrid Siatka { get { return Pole<TworGrid>(Okno, "towaryGrid"); } }
        public string Tekst(string strPole) { return Pole<Control>(Okno, strPole).Text; }
        /// <summary>
        /// When no price reduction is selected the value is null, and ToString throws.
        /// </summary>
        public int IdPrzeceny { get { return int.Parse(Pole<SimpleTworControl>(Okno, "_idPrzeceny").GetCurrentVal().ToString()); } }

        public static T Pole<T>(object o, string strNazwa)
        {
            // GetField does not return private fields declared in base classes, so the type chain
            // is walked by hand.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(strNazwa, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (fi != null) return (T)fi.GetValue(o);
            }
            throw new ArgumentException("Brak pola " + strNazwa);
        }

        // kliknięcie w przycisk, link lub pozycję menu, bez odpowiadania na okna
        public static void Klik(object o, string strPole)
        {
            // LinkLabel has no PerformClick, so OnLinkClicked is invoked with its first link. Any
            // type other than LinkLabel, Button or ToolStripItem throws InvalidCastException.
            object k = Pole<object>(o, strPole);
            if (k is LinkLabel l)
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(l, new object[] { new LinkLabelLinkClickedEventArgs(l.Links.Count > 0 ? l.Links[0] : null) });
            else if (k is Button b) b.PerformClick();
            else ((ToolStripItem)k).PerformClick();
        }

        // klik w oknie głównym; kolejne otwarte okna dostają kolejne odpowiedzi, ich teksty trafiają do Komunikaty
        public List<string> Klik(string strPole, params Action<Form>[] odpowiedzi)
        {
            // The list is cleared, so test indices count from the first window opened by this
            // click.
            Komunikaty.Clear();
            using (new Okna(Zapisujace(odpowiedzi))) Klik(Okno, strPole);
            Zglos();
            return Komunikaty;
        }

        private Action<Form>[] Zapisujace(Action<Form>[] odpowiedzi)
        {
            return odpowiedzi.Select(odp => (Action<Form>)(f =>
            {
                Komunikaty.Add(f.Text + ": " + UstawieniaBazy.Komunikat(f));
                // Windows from the program's own namespaces are kept for disposal in Dispose;
                // MessageBox forms are not.
                if (!(f.GetType().Namespace ?? "").StartsWith("System")) m_dialogi.Add(f);
                // wyjątek (np. nieudane Assert) w odpowiedzi: okno zamknięte, wyjątek zgłasza test po kliknięciu
                try { odp(f); }
                catch (Exception ex) { m_blad = m_blad ?? ex; f.Close(); }
            })).ToArray();
        }

        private void Zglos()
        {
            // The stored exception is cleared before throwing, so the next call does not throw it
            // again.
            Exception ex = m_blad;
            m_blad = null;
            // ExceptionDispatchInfo keeps the original stack trace of the failed assertion.
            if (ex != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
        }

        // odpowiedź: wpisuje tekst w pole okna (po nazwie kontrolki) i klika przycisk
        public static Action<Form> Wpisz(string strPrzycisk, params string[] aPoleTekst)
        {
            return f =>
            {
                // Arguments come in pairs of control name and text. An odd count throws
                // IndexOutOfRangeException.
                for (int i = 0; i < aPoleTekst.Length; i += 2)
                    Okna.Znajdz<Control>(f, c => c.Name == aPoleTekst[i]).Text = aPoleTekst[i + 1];
                Okna.Klik(strPrzycisk)(f);
            };
        }

        // odpowiedź: zaznacza w siatce okna wiersz o danym id (kolumna strKolId) i klika OK
        public static Action<Form> Wybierz(string strKolId, int nId)
        {
            return f =>
            {
                DataGridView g = Okna.Znajdz<DataGridView>(f);
                DataGridViewRow rw = g.Rows.Cast<DataGridViewRow>().First(r => Convert.ToInt32(r.Cells[strKolId].Value) == nId);
                g.ClearSelection();
                // CurrentCell must be a visible cell; DataGridView throws for a hidden one.
                // Setting it also selects that cell, so the row is selected after it.
                g.CurrentCell = rw.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                rw.Selected = true;
                Okna.Klik("OK")(f);
            };
        }

        // nowa przecena przyciskiem "Nowa przecena" i towary dodane linkiem (w demo po jednym); zwraca id przeceny
        public int NowaPrzecena(string strNazwa, params int[] aTowary)
        {
            // In demo mode only one product can be added per click, so each product gets its own
            // link click.
            Klik("button1", Wpisz("OK", "txtNazwa", strNazwa));
            foreach (int nTowar in aTowary) Klik("linkLabel1", Wybierz("tw_Id", nTowar));
            return IdPrzeceny;
        }

        public DataGridViewRow Wiersz(int nIdTowaru)
        {
            return Siatka.Rows.Cast<DataGridViewRow>().First(r => (int)r.Cells["tw_Id"].Value == nIdTowaru);
        }

        // edycja komórki jak przez użytkownika: komórka bieżąca, edycja, wpisany tekst, zatwierdzenie
        public void Edytuj(int nIdTowaru, string strKolumna, decimal cyWartosc, params Action<Form>[] odpowiedzi)
        {
            TworGrid g = Siatka;
            g.CurrentCell = Wiersz(nIdTowaru).Cells[strKolumna];
            Komunikaty.Clear();
            using (new Okna(Zapisujace(odpowiedzi)))
            {
                // BeginEdit(true) selects the whole text, so the assigned text replaces it. The
                // value is formatted with the current culture, as a user would type it.
                g.BeginEdit(true);
                g.EditingControl.Text = cyWartosc.ToString();
                // EndEdit runs inside Okna so that validation messages are answered and recorded.
                g.EndEdit();
            }
            Zglos();
        }

        public void Dispose()
        {
            // The form is closed first so that its closing code runs; list settings are saved at
            // this point, as ProgramListaTesty checks.
            if (!Okno.IsDisposed) Okno.Close();
            // The connection belongs to the form and is closed here because the form does not
            // close it itself.
            if (Okno._sqlConn != null) Okno._sqlConn.Close();
            Okno.Dispose();
            foreach (Form f in m_dialogi) f.Dispose();
            // stan jak przed uruchomieniem programu dla innych testów
            Telvotia.TworApplication.getInstance().SetSprawdzajLicencje(false);
            Telvotia.TworApplication.getInstance().SetDemo(false);
        }
    }
}
