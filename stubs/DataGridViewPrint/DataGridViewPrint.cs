// Zastępnik (stand-in) biblioteki drukowania siatek Printing.DataGridViewPrint.DotNet2.Tools: PrintingDataGridViewProvider.Create
// podpina do PrintDocument obsługę stron, która rysuje blok tytułu oraz widoczne kolumny i wiersze siatki na tylu stronach, ile trzeba.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Printing.DataGridViewPrint.DotNet2.Tools
{
    public abstract class PrintBlock
    {
        public abstract float Draw(Graphics g, float fX, float fY, float fSzerokosc);
    }

    public class TitlePrintBlock : PrintBlock
    {
        private readonly string m_strTytul;
        private readonly Color m_kolor;
        private readonly Font m_font;

        public TitlePrintBlock(string strTytul, Color kolor) : this(strTytul, kolor, new Font("Arial", 14, FontStyle.Bold)) { }

        public TitlePrintBlock(string strTytul, Color kolor, Font font)
        {
            m_strTytul = strTytul ?? "";
            m_kolor = kolor;
            m_font = font;
        }

        // Rysuje tytuł wyśrodkowany; zwraca zajętą wysokość.
        public override float Draw(Graphics g, float fX, float fY, float fSzerokosc)
        {
            SizeF rozmiar = g.MeasureString(m_strTytul, m_font, (int)fSzerokosc);
            using (Brush pedzel = new SolidBrush(m_kolor))
                g.DrawString(m_strTytul, m_font, pedzel, new RectangleF(fX, fY, fSzerokosc, rozmiar.Height),
                    new StringFormat { Alignment = StringAlignment.Center });
            return rozmiar.Height + 10;
        }
    }

    public class PrintingDataGridViewProvider
    {
        private readonly DataGridView m_grid;
        private readonly bool m_bTylkoWidoczneWiersze;
        private readonly PrintBlock m_tytul, m_naglowek, m_stopka;
        private int m_nWiersz;

        public int NumerStrony { get; private set; }

        private PrintingDataGridViewProvider(DataGridView grid, bool bTylkoWidoczneWiersze, PrintBlock tytul, PrintBlock naglowek, PrintBlock stopka)
        {
            m_grid = grid;
            m_bTylkoWidoczneWiersze = bTylkoWidoczneWiersze;
            m_tytul = tytul;
            m_naglowek = naglowek;
            m_stopka = stopka;
        }

        public static PrintingDataGridViewProvider Create(PrintDocument printDocument, DataGridView grid, bool bTylkoWidoczneWiersze,
            bool bPowtarzajNaglowki, bool bRysujSiatke, PrintBlock tytul, PrintBlock naglowek, PrintBlock stopka)
        {
            PrintingDataGridViewProvider provider = new PrintingDataGridViewProvider(grid, bTylkoWidoczneWiersze, tytul, naglowek, stopka);
            printDocument.BeginPrint += (s, e) => { provider.m_nWiersz = 0; provider.NumerStrony = 0; };
            printDocument.PrintPage += provider.DrukujStrone;
            return provider;
        }

        private void DrukujStrone(object sender, PrintPageEventArgs e)
        {
            NumerStrony++;
            Graphics g = e.Graphics;
            Rectangle obszar = e.MarginBounds;
            float fY = obszar.Top;
            if (NumerStrony == 1 && m_tytul != null) fY += m_tytul.Draw(g, obszar.Left, fY, obszar.Width);
            if (m_naglowek != null) fY += m_naglowek.Draw(g, obszar.Left, fY, obszar.Width);
            float fDolStopki = m_stopka != null ? 30 : 0;

            List<DataGridViewColumn> kolumny = new List<DataGridViewColumn>();
            float fSumaSzer = 0;
            foreach (DataGridViewColumn kol in m_grid.Columns)
                if (kol.Visible) { kolumny.Add(kol); fSumaSzer += kol.Width; }
            kolumny.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            float fSkala = fSumaSzer > obszar.Width ? obszar.Width / fSumaSzer : 1;

            Font font = m_grid.Font;
            float fWys = font.GetHeight(g) + 4;
            RysujWiersz(g, kolumny, fSkala, obszar.Left, fY, fWys, k => k.HeaderText, new Font(font, FontStyle.Bold));
            fY += fWys;

            while (m_nWiersz < m_grid.Rows.Count)
            {
                DataGridViewRow wiersz = m_grid.Rows[m_nWiersz];
                if (wiersz.IsNewRow || (m_bTylkoWidoczneWiersze && !wiersz.Visible)) { m_nWiersz++; continue; }
                if (fY + fWys > obszar.Bottom - fDolStopki) break;
                RysujWiersz(g, kolumny, fSkala, obszar.Left, fY, fWys, k => wiersz.Cells[k.Index].FormattedValue?.ToString() ?? "", font);
                fY += fWys;
                m_nWiersz++;
            }
            if (m_stopka != null) m_stopka.Draw(g, obszar.Left, obszar.Bottom - fDolStopki, obszar.Width);
            e.HasMorePages = m_nWiersz < m_grid.Rows.Count;
        }

        private static void RysujWiersz(Graphics g, List<DataGridViewColumn> kolumny, float fSkala, float fX, float fY, float fWys,
            System.Func<DataGridViewColumn, string> tekst, Font font)
        {
            foreach (DataGridViewColumn kol in kolumny)
            {
                RectangleF komorka = new RectangleF(fX, fY, kol.Width * fSkala, fWys);
                g.DrawRectangle(Pens.Black, komorka.X, komorka.Y, komorka.Width, komorka.Height);
                g.DrawString(tekst(kol), font, Brushes.Black, komorka, new StringFormat { Trimming = StringTrimming.EllipsisCharacter });
                fX += komorka.Width;
            }
        }
    }
}
