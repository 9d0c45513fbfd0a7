/*
 * Process-wide logger reached through getInstance, with levels LOG_ERROR < LOG_WARNING < LOG_INFO
 * compared against m_LogLevel. One StreamWriter is opened lazily beside the assembly and reused
 * until CloseLog. The append methods instead open and close a file under a "Log" folder on every
 * call. LicManager in this file checks a license code character by character and reports failures
 * through this logger.
 */
using System;
using System.IO;
using System.Reflection;

namespace Telvotia
{
    public class TworLog
    {
        /// <summary>
        /// Levels are ordered: a higher m_LogLevel lets more messages through. A new instance
        /// starts at LOG_ERROR, which passes only errors.
        /// </summary>
        public const int LOG_ERROR = 0;
        public const int LOG_WARNING = 1;
        public const int LOG_INFO = 2;

        public static TworLog m_instance;
       /// <summary>
       /// Null until StartLog succeeds and reset to null by CloseLog, so the next write reopens the
       /// file.
       /// </summary>
       private System.IO.StreamWriter m_writer;
       public int m_LogLevel;
       

        public void SetLogLevel(int nLevel)
        {
            m_LogLevel = nLevel;
        }

       /// <summary>
       /// No level check, so errors are written at every level.
       /// </summary>
       public void LogError(string strText)
       {
           WriteToLog(strText);
       }
        public void LogWarning(string strText)
        {
            // With the default LOG_ERROR level, warnings are dropped; SetLogLevel(LOG_WARNING) or
            // higher enables them.
            if (m_LogLevel>=LOG_WARNING)
                WriteToLog(strText);
        }
        public void LogInfo(string strText)
        {
            if (m_LogLevel >= LOG_INFO)
                WriteToLog(strText);
        }

        /// <summary>
        /// Private, so instances are created only through getInstance.
        /// </summary>
        private TworLog()
	    {
            m_LogLevel = LOG_ERROR;
          m_writer = null;
	    }

        /// <summary>
        /// The first call creates the instance, and later calls return the same object.
        /// </summary>
        public static TworLog getInstance()
	    {
            if (m_instance == null)
	        {
	            m_instance = new TworLog();
	        }
            return m_instance;
	    }
		/// <summary>
		/// If a writer is already open, this returns true at once and ignores strFileName. CodeBase
		/// is a file URI, so GetDirectoryName yields "file:\" followed by the directory, and the
		/// Replace removes that prefix. The StreamWriter constructor used here overwrites an
		/// existing file. Any failure returns false and leaves m_writer null.
		/// </summary>
		public bool StartLog(string strFileName)
		{
			try
			{
				if (m_writer != null)
					return true;
				System.String cPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

                cPath = cPath.Replace("file:\\", "");
                m_writer = new StreamWriter(cPath + "\\" + strFileName);
                return  true;
			}
            catch (System.Exception)
			{
                return false;
			}
		}
		public bool WriteToLogNoLineEnd(string strText)
		{
			try
			{
				// If StartLog fails, m_writer stays null, Write throws, and the catch returns
				// false.
				if (m_writer == null)
				{
					StartLog("TelvotiaLog.txt");
				}
				m_writer.Write(strText);
                return true;
			}
            catch (System.Exception)
			{
                return false;
			}
		}
		public bool WriteToLog(string strText)
		{
			try
			{
				if (m_writer == null)
				{
                    StartLog("TelvotiaLog.txt");
				}
				// The writer is not flushed here, so text may sit in its buffer until CloseLog or
				// the finalizer closes it.
				m_writer.WriteLine(strText);
                return true;
			}
            catch (System.Exception)
			{
                return false;
			}
		}
        /// <summary>
        /// Error-level messages are written twice: once into an "Err" subfolder and once into a
        /// "Log" subfolder. Both file names are prefixed with today's date as yyMMdd. The method
        /// below places both subfolders inside its own "Log" directory.
        /// </summary>
        public void WriteToLogAppend(string str, string fileName, int nLevel, bool bTimeStamp)
        {
            if (nLevel == LOG_ERROR)
            {
                SimpleWriteToLogAppend(str, "Err\\" + DateTime.Today.ToString("yyMMdd") + "_" + fileName, nLevel, bTimeStamp);
            }
            SimpleWriteToLogAppend(str, "Log\\" + DateTime.Today.ToString("yyMMdd") + "_" + fileName, nLevel, bTimeStamp);
           
        }
		public void SimpleWriteToLogAppend(string str,string fileName, int nLevel, bool bTimeStamp)
		{
            // A message is written when its level is at or below m_LogLevel. For example, with
            // m_LogLevel = LOG_WARNING, errors and warnings are written and info is dropped.
            if (nLevel <= m_LogLevel)
            {
                String logDir;
                string cPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

                cPath = cPath.Replace("file:\\", "");
                cPath += "\\";
                // Appending a backslash and then cutting at the last backslash gives back the
                // assembly directory itself.
                logDir = cPath.Substring(0, cPath.LastIndexOf("\\"));
                logDir += "\\Log";
                cPath = logDir + "\\" + fileName;
                // Creates the directory of the final file, including the Err or Log subfolder from
                // the caller, so the StreamWriter can open it.
                CreateDir(cPath.Substring(0, cPath.LastIndexOf("\\")));
                // Opened in append mode and closed on every call, so each line reaches disk at
                // once.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(cPath, true);
                if (bTimeStamp)
                    str = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + str;
                sw.WriteLine(str);
                sw.Close();

            }
        }
        /// <summary>
        /// Same as above, but fileName is a full path and no directory is created. A missing folder
        /// makes the StreamWriter throw, and nothing here catches it.
        /// </summary>
        public void SimpleWriteToLogAppendFullPath(string str, string fileName, int nLevel, bool bTimeStamp)
        {
            if (nLevel <= m_LogLevel)
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, true);
                if (bTimeStamp)
                    str = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + str;
                sw.WriteLine(str);
                sw.Close();

            }
        }



		/// <summary>
		/// After this, the next WriteToLog reopens TelvotiaLog.txt through StartLog, which
		/// overwrites the earlier contents.
		/// </summary>
		public bool CloseLog()
		{
			try
			{
                if (m_writer != null)
                {
    				m_writer.Close();
    				m_writer = null;
                }
                return true;
			}
            catch (System.Exception)
			{
                return false;
			}
		}
        public static void CreateDir(string strPath)
        {
            if (System.IO.Directory.Exists(strPath))
                return;
            else
                System.IO.Directory.CreateDirectory(strPath);

        }
		/// <summary>
		/// Closes a writer that CloseLog never closed, which flushes any buffered text. Exceptions
		/// are ignored.
		/// </summary>
		~TworLog()

		{
			try
			{
                if (m_writer != null)
                {
                    m_writer.Close();
                }
			}
            catch (System.Exception)
			{
			}
		}
    }
    /// <summary>
    /// Checks a license code. Each character maps to a number from 0 to 32, the matching strNIP
    /// character's number is subtracted modulo 33, and the decoded string is compared with
    /// TworApplication's product check string.
    /// </summary>
    class LicManager
    {
        /// <summary>
        /// Letters and digits from the table map to 0–32. 'M' and any character not listed,
        /// lowercase included, give 0.
        /// </summary>
        private int NumberFromChar(char chZnak)
        {
            int nZwrot = 0;
            switch (chZnak)
            { 
                case 'A':
                    nZwrot = 1;
                    break;
                case 'B':
                    nZwrot = 2;
                    break;
                case 'C':
                    nZwrot = 3;
                    break;
                case 'D':
                    nZwrot = 4;
                    break;
                case 'E':
                    nZwrot = 5;
                    break;
                case 'F':
                    nZwrot = 6;
                    break;
                case 'G':
                    nZwrot = 7;
                    break;
                case 'H':
                    nZwrot = 8;
                    break;
                case 'I':
                    nZwrot = 9;
                    break;
                case 'J':
                    nZwrot = 10;
                    break;
                case 'K':
                    nZwrot = 11;
                    break;
                case 'L':
                    nZwrot = 12;
                    break;
                case 'M':
                    nZwrot = 0;
                    break;
                case 'N':
                    nZwrot = 13;
                    break;
                case 'O':
                    nZwrot = 14;
                    break;
                case 'P':
                    nZwrot = 15;
                    break;
                case 'R':
                    nZwrot = 16;
                    break;
                case 'S':
                    nZwrot = 17;
                    break;
                case 'T':
                    nZwrot = 18;
                    break;
                case 'U':
                    nZwrot = 19;
                    break;
                case 'V':
                    nZwrot = 20;
                    break;
                case 'W':
                    nZwrot = 21;
                    break;
                case 'Z':
                    nZwrot = 22;
                    break;
                case '1':
                    nZwrot = 23;
                    break;
                case '2':
                    nZwrot = 24;
                    break;
                case '3':
                    nZwrot = 25;
                    break;
                case '4':
                    nZwrot = 26;
                    break;
                case '5':
                    nZwrot = 27;
                    break;
                case '6':
                    nZwrot = 28;
                    break;
                case '7':
                    nZwrot = 29;
                    break;
                case '8':
                    nZwrot = 30;
                    break;
                case '9':
                    nZwrot = 31;
                    break;
                case '0':
                    nZwrot = 32;
                    break;
                default:
                    nZwrot = 0;
                    break;
            }

            return nZwrot;
        }
        /// <summary>
        /// Reduces the number to 0–32 and returns the table character for it. Sums from Lic can
        /// reach 64: 40 % 33 = 7, which gives 'G'. Differences from Sprawdz reach -32, and adding
        /// 33 lifts them to 1–32. For 0–32 this is the inverse of NumberFromChar.
        /// </summary>
        private char CharFromNumber(int nNr)
        {
            char chNr;
            if (nNr < 0)
                nNr += 33;
            nNr = nNr % 33;

            switch (nNr)
            { 
                case 1:
                    chNr = 'A';
                    break;
                case 2:
                    chNr = 'B';
                    break;
                case 3:
                    chNr = 'C';
                    break;
                case 4:
                    chNr = 'D';
                    break;
                case 5:
                    chNr = 'E';
                    break;
                case 6:
                    chNr = 'F';
                    break;
                case 7:
                    chNr = 'G';
                    break;
                case 8:
                    chNr = 'H';
                    break;
                case 9:
                    chNr = 'I';
                    break;
                case 10:
                    chNr = 'J';
                    break;
                case 11:
                    chNr = 'K';
                    break;
                case 12:
                    chNr = 'L';
                    break;
                case 0:
                    chNr = 'M';
                    break;
                case 13:
                    chNr = 'N';
                    break;
                case 14:
                    chNr = 'O';
                    break;
                case 15:
                    chNr = 'P';
                    break;
                case 16:
                    chNr = 'R';
                    break;
                case 17:
                    chNr = 'S';
                    break;
                case 18:
                    chNr = 'T';
                    break;
                case 19:
                    chNr = 'U';
                    break;
                case 20:
                    chNr = 'V';
                    break;
                case 21:
                    chNr = 'W';
                    break;
                case 22:
                    chNr = 'Z';
                    break;
                case 23:
                    chNr = '1';
                    break;
                case 24:
                    chNr = '2';
                    break;
                case 25:
                    chNr = '3';
                    break;
                case 26:
                    chNr = '4';
                    break;
                case 27:
                    chNr = '5';
                    break;
                case 28:
                    chNr = '6';
                    break;
                case 29:
                    chNr = '7';
                    break;
                case 30:
                    chNr = '8';
                    break;
                case 31:
                    chNr = '9';
                    break;
                case 32:
                    chNr = '0';
                    break;
                default:
                    chNr = '0';
                    break;
            }
  
            return chNr;
        }


        /// <summary>
        /// Encodes by adding the two numbers position by position. 'B' (2) plus 'C' (3) gives 5,
        /// which is 'E'. strCode must be at least as long as strNIP, or indexing throws.
        /// </summary>
        private String Lic(string strNIP,string strCode)
        {
            String strKod="";
                for (int i = 0; i < strNIP.Length; i++)
                {
                    strKod += CharFromNumber(NumberFromChar(strNIP[i]) + NumberFromChar(strCode[i]));
                }
            return strKod;
            
        }
        /// <summary>
        /// Decodes by subtracting: 'E' (5) minus 'B' (2) gives 3, which is 'C'. This undoes Lic for
        /// codes made of table characters. strNIP must be at least as long as strKodLic, or
        /// indexing throws.
        /// </summary>
        private String Sprawdz(string strNIP, string strKodLic)
        {
            String strKod = "";
            for (int i = 0; i < strKodLic.Length; i++)
            {
                strKod += CharFromNumber(NumberFromChar(strKodLic[i]) - NumberFromChar(strNIP[i]));
            }
            return strKod;
        }

        /// <summary>
        /// Any exception, such as a too-short strNIP, is logged with a time stamp to
        /// Log\Errors.txt. LOG_ERROR passes the level check whenever m_LogLevel is 0 or more. The
        /// method then returns false.
        /// </summary>
        public Boolean SprawdzKodLicencji(string strNIP, string strKodLic)
        {
            try
            {
                String strSprawdzony = Sprawdz(strNIP, strKodLic);
                if (strSprawdzony == TworApplication.getInstance().GetProductCheck())
                    return true;
                else
                    return false;
            }

            catch (Exception er)
            {
                TworLog.getInstance().SimpleWriteToLogAppend("Błąd przy sprawdzaniu licencji: " + er.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return false;
            }
        }
    }
}
