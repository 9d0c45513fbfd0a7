/*
 * Static helpers shared by the forms: message boxes with fixed captions and icons, about dialogs
 * filled from TworApplication, and text logs written next to the running assembly. ScramblePass
 * and UnScramblePass form a reversible pair; LogForm stores passwords in the registry through one
 * and restores them through the other. The rest are lookups, a single-value input dialog, a stream
 * reader and a window activator. The activator runs on its own background thread, so the caller
 * never waits for the window to appear.
 */
namespace Telvotia
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    public class Utlis
    {
        public static void ShowWarning(string str)
        {
            MessageBox.Show(str, "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void ShowError(string str)
        {
            MessageBox.Show(str, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void ShowInfo(string str)
        {
            MessageBox.Show(str, "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// The object initializer sets the window caption and the version label before the dialog
        /// is shown modally.
        /// </summary>
        public static void ShowCredits()
        {
            Telvotia.Forms.OProgramieForm oProgramF = new Telvotia.Forms.OProgramieForm
            {
                Text = TworApplication.getInstance().GetName() + " - informacje",
                lblWersja = { Text = TworApplication.getInstance().GetVersion() }
            };
            oProgramF.ShowDialog();
        }

        public static void ShowCreditsSoftService()
        {
            Telvotia.Forms.External.OProgramieRenveRaForm oProgramF = new Telvotia.Forms.External.OProgramieRenveRaForm
            {
                Text = TworApplication.getInstance().GetName() + " - informacje",
                lblWersja = { Text = TworApplication.getInstance().GetVersion() }
            };
            oProgramF.ShowDialog();
        }

        /// <summary>
        /// Overwrites the file on each call; SimpleWriteToLogAppend adds a line instead.
        /// </summary>
        public static void SimpleWriteToLog(string str, string fileName)
        {
            // CodeBase is a file URI; after GetDirectoryName its prefix reads file:\, which the
            // Replace strips to leave a plain folder path for the log file.
            string strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            strPath = strPath.Replace(@"file:\", "");
            strPath = strPath + @"\";
            strPath = strPath + fileName;
            StreamWriter writer = new StreamWriter(strPath);
            writer.Write(str);
            writer.Close();
        }

        public static void SimpleWriteToLogAppend(string str, string fileName)
        {
            string strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            strPath = strPath.Replace(@"file:\", "");
            strPath = strPath + @"\";
            strPath = strPath + fileName;
            StreamWriter writer = new StreamWriter(strPath, true);
            writer.WriteLine(str);
            writer.Close();
        }

        /// <summary>
        /// Takes a complete path instead of a name relative to the assembly folder.
        /// </summary>
        public static void SimpleWriteToLogAppendFullPath(string str, string fileName)
        {
            StreamWriter writer = new StreamWriter(fileName, true);
            writer.WriteLine(str);
            writer.Close();
        }

        public static string getCurrentDir()
        {
            string str = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            str = str.Replace(@"file:\", "");
            return str;
        }

        /// <summary>
        /// Opens the file for overwrite and returns the writer; the caller owns it and must pass it
        /// to EndLog, writing lines through WriteToLog in between.
        /// </summary>
        public static StreamWriter StartLog(string fileName)
        {
            string strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            strPath = strPath.Replace(@"file:\", "");
            strPath = strPath + @"\";
            strPath = strPath + fileName;
            return new StreamWriter(strPath);
        }

        public static void WriteToLog(StreamWriter ws, string strVal)
        {
            ws.WriteLine(strVal);
        }

        public static void EndLog(StreamWriter ws)
        {
            ws.Close();
        }

        /// <summary>
        /// Adds each character's index to its code, so abc becomes ace (a+0, b+1, c+2); the length
        /// never changes.
        /// </summary>
        public static string ScramblePass(string strHaslo)
        {
            string str = "";
            for (int i = 0; i < strHaslo.Length; i++)
            {
                str = str + ((char) (strHaslo[i] + i));
            }
            return str;
        }

        /// <summary>
        /// Subtracts the index again, turning ace back into abc; applying it to text that was not
        /// scrambled gives a different string.
        /// </summary>
        public static string UnScramblePass(string strHaslo)
        {
            string str = "";
            for (int i = 0; i < strHaslo.Length; i++)
            {
                str = str + ((char) (strHaslo[i] - i));
            }
            return str;
        }

        /// <summary>
        /// Maps numbers 1 to 10 to fixed colours; any other number, like 9, yields Black.
        /// </summary>
        public static Color ColorFromNrFlagi(int nNrFlagi)
        {
            switch (nNrFlagi)
            {
                case 1:
                    return Color.White;

                case 2:
                    return Color.Silver;

                case 3:
                    return Color.Red;

                case 4:
                    return Color.Yellow;

                case 5:
                    return Color.Green;

                case 6:
                    return Color.SkyBlue;

                case 7:
                    return Color.Blue;

                case 8:
                    return Color.Pink;

                case 9:
                    return Color.Black;

                case 10:
                    return Color.Orange;
            }
            return Color.Black;
        }

        /// <summary>
        /// Returns the lowercase Polish name for 1 to 12 and an empty string for any other number.
        /// </summary>
        public static string MonthName(int nMonth)
        {
            string str = "";
            switch (nMonth)
            {
                case 1:
                    return "styczeń";

                case 2:
                    return "luty";

                case 3:
                    return "marzec";

                case 4:
                    return "kwiecień";

                case 5:
                    return "maj";

                case 6:
                    return "czerwiec";

                case 7:
                    return "lipiec";

                case 8:
                    return "sierpień";

                case 9:
                    return "wrzesień";

                case 10:
                    return "październik";

                case 11:
                    return "listopad";

                case 12:
                    return "grudzień";
            }
            return str;
        }

        /// <summary>
        /// strRetVal is changed only when the dialog ends with OK; on any other result it keeps its
        /// value and the method returns false.
        /// </summary>
        public static bool GetSingleEntry(string strTitleWnd, string strCaption, string strDefaultValue, ref string strRetVal)
        {
            Telvotia.Forms.SingleEntryForm singleEntryF = new Telvotia.Forms.SingleEntryForm();
            singleEntryF.Text = strTitleWnd;
            singleEntryF.m_strLabelValue = strCaption;
            singleEntryF.m_strValue = strDefaultValue;
            if (singleEntryF.ShowDialog() == DialogResult.OK)
            {
                strRetVal = singleEntryF.m_strValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies in 32768-byte chunks until Read returns 0; a 70000-byte stream takes reads of
        /// 32768, 32768 and 4464 bytes before the final 0.
        /// </summary>
        public static byte[] ReadFully(Stream stream)
        {
            byte[] buffer = new byte[0x8000];
            using (MemoryStream memoryStream = new MemoryStream())
            {
                while (true)
                {
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (count <= 0)
                    {
                        break;
                    }
                    memoryStream.Write(buffer, 0, count);
                }
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Returns at once; the search and activation run on the helper's own thread.
        /// </summary>
        public static void AktywujOkno(string strNazwaOkna)
        {
            ActivateInThread thread = new ActivateInThread();
            thread.AktywujOknoWWatku(strNazwaOkna);
        }

        private class ActivateInThread
        {
            public string m_strNazwaOkna = "";

            [DllImport("User32.dll")]
            private static extern int FindWindow(string ClassName, string WindowName);
            /// <summary>
            /// Tries up to 20 times 100 ms apart, about two seconds in all, and stops after the
            /// first match; a window that never appears is silently ignored.
            /// </summary>
            private void ActivateWindow()
            {
                int nProba = 0;
                bool bZnalezione = false;
                while (!bZnalezione && (nProba < 20))
                {
                    // A null class name makes FindWindow match any window whose title equals the
                    // given text exactly.
                    int hWnd = FindWindow(null, this.m_strNazwaOkna);
                    if (hWnd > 0)
                    {
                        SetForegroundWindow(hWnd);
                        bZnalezione = true;
                    }
                    nProba++;
                    Thread.Sleep(100);
                }
            }

            public void AktywujOknoWWatku(string strNazwaOkna)
            {
                this.m_strNazwaOkna = strNazwaOkna;
                ThreadStart start = new ThreadStart(this.ActivateWindow);
                Thread thread = new Thread(start);
                // A background thread does not keep the process alive if the application exits
                // during the search.
                thread.IsBackground = true;
                thread.Start();
            }

            [DllImport("User32.dll")]
            private static extern IntPtr SetForegroundWindow(int hWnd);
        }
    }
}
