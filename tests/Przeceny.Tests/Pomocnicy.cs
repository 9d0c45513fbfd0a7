using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace Przeceny.Tests
{
    // Odpowiada na okna modalne (MessageBox, dialogi), które otworzy wywołany kod: każda kolejna odpowiedź dostaje
    // następne nowe okno modalne. Zapisuje teksty okien. Okno, na które nikt nie odpowiedział, zamyka po 10 s, by test nie wisiał.
    public class Okna : IDisposable
    {
        /// <summary>
        /// Responses are used in order, one for each newly found modal form.
        /// </summary>
        private readonly Queue<Action<Form>> m_odpowiedzi = new Queue<Action<Form>>();
        /// <summary>
        /// A form stays open across many ticks. Remembering it makes sure it is answered only once.
        /// </summary>
        private readonly HashSet<Form> m_obsluzone = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks only while a message loop runs, which includes the loop of a
        /// modal dialog. This is how answers reach forms opened by ShowDialog.
        /// </summary>
        private readonly Timer m_timer = new Timer { Interval = 50 };
        private readonly DateTime m_start = DateTime.Now;
        public readonly List<string> Teksty = new List<string>();

        public Okna(params Action<Form>[] odpowiedzi)
        {
            foreach (Action<Form> a in odpowiedzi) m_odpowiedzi.Enqueue(a);
            m_timer.Tick += Tick;
            m_timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            // The list is copied because answering or closing forms changes OpenForms during the
            // loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // Non-modal forms, such as the main window, are never answered.
                if (!f.Modal || !f.Visible || m_obsluzone.Contains(f)) continue;
                m_obsluzone.Add(f);
                Teksty.Add(f.Text + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                // BeginInvoke: odpowiedź, która otwiera kolejne okno, nie blokuje następnych taktów timera (Mono)
                if (m_odpowiedzi.Count > 0) { Action<Form> odp = m_odpowiedzi.Dequeue(); f.BeginInvoke((Action)(() => odp(f))); }
                else f.Close();
                // Only one form is handled per tick. A dialog opened by an answer is picked up on
                // a later tick.
                return;
            }
            // The 10 s are counted from construction, not from when a form appears.
            if ((DateTime.Now - m_start).TotalSeconds > 10)
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList()) f.Close();
        }

        // Klika przycisk o danym tekście (np. "OK", "Yes", "No") w oknie lub jego kontrolkach.
        public static Action<Form> Klik(string strTekst)
        {
            // The ampersand is removed so that mnemonic captions such as "&Yes" match. A missing
            // button ends in a NullReferenceException.
            return f => Znajdz<Button>(f, b => b.Text.Replace("&", "") == strTekst).PerformClick();
        }

        /// <summary>
        /// The search is depth first and returns the first match. A null condition matches any T.
        /// </summary>
        public static T Znajdz<T>(Control rodzic, Func<T, bool> warunek = null) where T : Control
        {
            foreach (Control c in rodzic.Controls)
            {
                if (c is T t && (warunek == null || warunek(t))) return t;
                T w = Znajdz(c, warunek);
                if (w != null) return w;
            }
            return null;
        }

        public void Dispose()
        {
            // Stopping the timer leaves any still-open forms unanswered.
            m_timer.Stop();
            m_timer.Dispose();
        }
    }

    public static class Baza
    {
        public const string Polaczenie = "data source=localhost;initial catalog=subiekt;user id=subiekt;password=Subiekt123!";

        /// <summary>
        /// The caller owns the open connection and must close it.
        /// </summary>
        public static SqlConnection Otworz()
        {
            SqlConnection sqlConn = new SqlConnection(Polaczenie);
            sqlConn.Open();
            return sqlConn;
        }
    }
}
