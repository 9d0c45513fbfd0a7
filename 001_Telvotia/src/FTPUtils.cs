using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;

namespace Telvotia
{
    public class FTPUtils
    {
        /// <summary>
        /// Sends the file to the server root under its bare file name, so the directory part is
        /// dropped and C:\out\a.xml arrives as a.xml right after the server address. Returns true
        /// once every byte is written and the request stream is closed, and false after logging if
        /// anything throws.
        /// </summary>
        public static bool UploadFileToFTP(string filename, string ftpServerIP, string ftpUserID, string ftpPassword)
        {
            try
            {
                FileInfo objFile = new FileInfo(filename);


                string strRemoteFile = "ftp://" + ftpServerIP + "/" + objFile.Name;

                FtpWebRequest objFTPRequest;
                objFTPRequest = (FtpWebRequest)System.Net.FtpWebRequest.Create(new Uri(strRemoteFile));
                objFTPRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                objFTPRequest.KeepAlive = false;
                objFTPRequest.Method = WebRequestMethods.Ftp.UploadFile;
                objFTPRequest.UseBinary = true;
                objFTPRequest.ContentLength = objFile.Length;
                
                const int nBufferSize = 2048;
                byte[] abuff = new byte[nBufferSize];
                int ndataRead;

                // Opened before the inner try so its catch can close it; a missing or locked file
                // throws here instead and lands in the outer catch.
                FileStream objFS = objFile.OpenRead();

                try
                {
                    Stream objstrm = objFTPRequest.GetRequestStream();

                    // Copies in chunks of at most 2048 bytes until Read returns 0 at end of file,
                    // so an empty file writes nothing and still returns true.
                    ndataRead = objFS.Read(abuff, 0, nBufferSize);
                    while (ndataRead != 0)
                    {
                        objstrm.Write(abuff, 0, ndataRead);
                        ndataRead = objFS.Read(abuff, 0, nBufferSize);
                    }

                    objstrm.Close();
                    objFS.Close();

                    return true;
                }
                catch (Exception err)
                {
                    // On a transfer failure only the local file stream is closed here before the
                    // message is logged.
                    objFS.Close();
                    TworLog.getInstance().SimpleWriteToLogAppend("Upload Error: " + err.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                    return false;
                }
            }
            catch (Exception err2)
            {

                // Handles failures that happen before the file is open, such as a malformed URI or
                // a missing local file. The Upload Error2 prefix separates these from transfer
                // errors in the log.
                TworLog.getInstance().SimpleWriteToLogAppend("Upload Error2: " + err2.Message, "Errors.txt", TworLog.LOG_ERROR, true);
                return false;
            }

        }


        public static bool DeleteFileOnServer(string ftpPath, string ftpUserID, string ftpPassword)
        {

            try
            {

                string strRemoteFile = "ftp://" + ftpPath;

                FtpWebRequest objFTPRequest = (FtpWebRequest)WebRequest.Create(new Uri(strRemoteFile));
                objFTPRequest.Method = WebRequestMethods.Ftp.DeleteFile;

                objFTPRequest.UseBinary = true;
                // Set the request credentials.
                objFTPRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);

                // Create the request response.
                FtpWebResponse responseFTPDeleteResponse = (FtpWebResponse)objFTPRequest.GetResponse();
                // Close the response.
                responseFTPDeleteResponse.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Ściąga plik z FTP
        /// </summary>
        /// <param name="ftpUserID">Użytkownik</param>
        /// <param name="ftpPassword">Hasło</param>
        /// <param name="ftpServer">adres serwera FTP</param>
        public static bool DownloadFileFromFTP(string ftpUserID, string ftpPassword, string ftpServer, string ftpPath, string local_filePath, string local_fileName)
        {
            // Both start as null so the catch closes only what was actually opened.
            FtpWebResponse response = null;
            FileStream localFileStream = null;
            try
            {

                string strRemoteFile = "ftp://" + ftpServer + "/" + ftpPath;

                // Create a Uri instance with the specified URI string.
                // If the URI is not correctly formed, the Uri constructor
                // will throw an exception.
      
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(new Uri(strRemoteFile));

                // Set the Request instance to Download
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                
                ftpRequest.UseBinary = true;

                // Set the credentials
                ftpRequest.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                response = (FtpWebResponse)ftpRequest.GetResponse();

                // The response stream from the server contains the requested FTP data
                Stream ftpStream = response.GetResponseStream();

                int bytes_read;
                const int buffer_size = 2048;
                byte[] buffer = new byte[buffer_size];

                // The target path is local_filePath, a backslash, then local_fileName.
                // FileMode.Create overwrites an existing file, and the file is created only after
                // the server has answered.
                localFileStream = new FileStream(local_filePath + "\\" + local_fileName, FileMode.Create);

                bytes_read = ftpStream.Read(buffer, 0, buffer_size);

                while (bytes_read > 0)
                {
                    localFileStream.Write(buffer, 0, bytes_read);
                    bytes_read = ftpStream.Read(buffer, 0, buffer_size);
                }


                // Clean up
                ftpStream.Close();
                localFileStream.Close();

                response.Close();

                return true;

            }
            catch (Exception errFTP)
            {
                // Either object can still be null when the failure came earlier, for example from
                // GetResponse, hence the checks.
                if (localFileStream != null)
                    localFileStream.Close();
                if (response != null)
                    response.Close();

                TworLog.getInstance().SimpleWriteToLogAppend("Download Error: " + errFTP.Message, "Errors.txt", TworLog.LOG_ERROR, true);

                return false;
            }

        }

        /// <summary>
        /// Returns the entry names from a directory listing of the server root, one per line. An
        /// empty listing gives an empty array, while any failure gives null, so the two outcomes
        /// differ.
        /// </summary>
        public static string[] GetFileList(string ftpServerIP, string ftpUserID, string ftpPassword)
        {
            string[] downloadFiles;
            StringBuilder result = new StringBuilder();
            WebResponse response = null;
            StreamReader reader = null;
            try
            {
                FtpWebRequest request;
                request = (FtpWebRequest)FtpWebRequest.Create(new Uri("ftp://" + ftpServerIP) + "/");
                request.UseBinary = true;
                request.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                // A null Proxy sends the request straight to the server, and UsePassive false
                // selects an active-mode data connection.
                request.Proxy = null;
                request.KeepAlive = false;
                request.UsePassive = false;

                response = request.GetResponse();


                reader = new StreamReader(response.GetResponseStream());

                string line = reader.ReadLine();
                while (line != null)
                {
                    result.Append(line);
                    result.Append("\n");
                    line = reader.ReadLine();
                }

                reader.Close();
                response.Close();
                if (result.Length == 0)
                    return new string[0];
                // Every line was appended with a trailing newline, so the last one is removed
                // before Split to avoid an empty final element: lines a and b build a\nb\n, which
                // becomes a\nb and splits into [a, b]. The length check above guarantees a newline
                // exists, so LastIndexOf never returns -1 here.
                result.Remove(result.ToString().LastIndexOf('\n'), 1);
                downloadFiles = result.ToString().Split('\n');
                return downloadFiles;

            }
            catch (Exception)
            {
                if (reader != null)
                    reader.Close();

                if (response != null)
                    response.Close();

                return null;
            }


        }

    }
}
