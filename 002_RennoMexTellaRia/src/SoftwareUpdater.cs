/*
 * Checks an FTP update server for a newer release of the program and starts its installer.
 * NewerVersionAvailable downloads a two-line info file into AnalyzerPath.DownloadPath. It parses
 * the file's version into the static VersionHigh, VersionLow and RevisionSvn properties and
 * compares them with the running version taken from SvnClass. Downloads are streamed in 2048-byte
 * blocks, and Progress is raised with the percentage done as the sender. Install hands the
 * downloaded package to msiexec, and StartProcessAsAdmin starts RennoMex.TellaRia.exe elevated
 * with an "Install" argument. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RennoMex.CommonLib;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using RennoMex.Startup;
using RennoMex.AlsaRa;
using RennoMex.Interface;
using RennoMex.Language;
using System.Windows.Forms;
using System.Diagnostics;


namespace RennoMex.TellaRia
{
    public class SoftwareUpdater
    {
        /// <summary>
        /// Windows shell32 function that reports whether the current process runs with
        /// administrator rights.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "IsUserAnAdmin")]
        public static extern bool IsUserAnAdmin();



        //---------- Helper functions ------------
        private static int CurrentVersionHigh 
        {
            // Integer part of ProgramVersion, so 2.07 gives 2.
            get { return (int)Math.Truncate(SvnClass.ProgramVersion); }
        }
        private static int CurrentVersionLow
        {
            // Two decimal places, rounded: 2.07 gives (2.07 - 2) * 100 + 0.5 = 7.5, truncated to
            // 7. The added 0.5 keeps a floating-point result such as 6.9999 from truncating to 6.
            get { return (int)((SvnClass.ProgramVersion - CurrentVersionHigh) * 100 + 0.5); }
        }
        private static int CurrentRevisionSvn
        {
            get { return SvnClass.SvnRevision; }
        }

        //---- download -----------
        private static EventHandler progress;
        public static event EventHandler Progress
        {
            // Lock-free subscription: read the current delegate, build the combined one, and swap
            // it in only if no other thread replaced it meanwhile.
            add
            {
                EventHandler handler = progress;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler hdl = (EventHandler)Delegate.Combine(assumed, value);
                    // CompareExchange returns the value it found; if that differs from assumed,
                    // another thread won the race and the loop retries with that value.
                    handler = System.Threading.Interlocked.CompareExchange(ref progress, hdl, assumed);
                } while (handler != assumed);
            }
            remove
            {
                EventHandler handler = progress;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    // Same retry loop as add, but removing the handler; removing one that is not
                    // subscribed leaves the list unchanged.
                    EventHandler hdl = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref progress, hdl, assumed);
                } while (handler != assumed);
            }
        }
        //---------- downloaded Informationen -----
        public static int VersionHigh
        {
            get;
            set;
        }
        public static int VersionLow
        {
            get;
            set;
        }
        public static int RevisionSvn
        {
            get;
            set;
        }
        public static string InstallFileName
        {
            get { return "TellaRia.msi"; }
        }
        private static string InfoFileName
        {
            get { return "ProgramInfo.txt"; }
        }
 

        //-------------- functions -----------

        /// <summary>
        /// Determine if the new Version is newer
        /// </summary>
        public static bool IsVersionNewer()
        {
            // Compares fields in order of weight. Server 2.08.0100 against running 2.07.0500 is
            // newer because 8 > 7, and the revision is never looked at. Equal versions return
            // false.
            if (VersionHigh != CurrentVersionHigh) return VersionHigh > CurrentVersionHigh;
            if (VersionLow != CurrentVersionLow) return VersionLow > CurrentVersionLow;
            return RevisionSvn > CurrentRevisionSvn;
           
        }
        /// <summary>
        /// Download a file from analyzer path
        /// </summary>
        public static bool TryDownloadFile(string fileName)
        {
            try
            {
                // Any failure, whether network, login or local file, becomes false and the
                // exception is dropped.
                DownloadFile(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// check if a newer file is available
        /// </summary>
        public static bool NewerVersionAvailable()
        {
            // The steps must run in this order: parsing reads the file the download just wrote,
            // and the comparison uses the properties the parse just set.
            if (!TryDownloadFile(InfoFileName)) return false;
            if (!TryGetNewRevisionInfoFromFile()) return false;
            if (!IsVersionNewer()) return false;
            return true;
        }
        /// <summary>
        /// start a new Process as administrator
        /// </summary>
        public static bool StartProcessAsAdmin()
        {
            bool success = false;
            try
            {
                // Returns false both when the user is already an administrator (nothing is
                // started) and when starting throws, for example when the elevation prompt is
                // declined.
                if (!IsUserAnAdmin())
                {
                    string applicationPath = AppDomain.CurrentDomain.BaseDirectory + "RennoMex.TellaRia.exe";
                    ProcessStartInfo proc = new ProcessStartInfo(applicationPath, "Install");
                    proc.UseShellExecute = true;
                    // The "runas" verb asks Windows for elevation; it only takes effect with
                    // UseShellExecute set to true.
                    proc.Verb = "runas";
                    proc.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    Process.Start(proc);
                    success = true;                    
                }
            }
            catch
            {
            }
            return success;
        }
        public static void Install()
        {
            string InstallFile = AnalyzerPath.DownloadPath + "\\" + InstallFileName;
            Process proc = new Process();

            proc.StartInfo.FileName = "msiexec.exe";
            // The path is quoted so folders with spaces work; /i installs the package. The method
            // returns without waiting for msiexec.
            proc.StartInfo.Arguments ="/i \"" + InstallFile + "\"";
            proc.Start();
        }
        //--------------- helper functions --------------

        /// <summary>
        /// download a file from Analyzer FTP server
        /// </summary>
        private static void DownloadFile(string fileName)
        {
            // The server setting is joined to the name without a separator, so it must already end
            // with "/".
            string ur1 = MainUtils.applicationSettings.UpdateServer + fileName;

            string downloadPath = AnalyzerPath.DownloadPath + "\\" + fileName;
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(ur1));

            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.UseBinary = true;
            request.Credentials = new NetworkCredential(MainUtils.applicationSettings.UpdateUser, MainUtils.applicationSettings.UpdatePassword);

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            // FileMode.Create overwrites an existing file of the same name.
            FileStream file = new FileStream(downloadPath, FileMode.Create);
            Stream stream = response.GetResponseStream();


            // ContentLength is -1 when the response does not report a size.
            double filelength = response.ContentLength;
            // Mono's FtpWebResponse gives no length for a download: the server is asked for it
            if (filelength < 0)
            {
                filelength = GetFileSize(ur1);
            }

            int bytesize = 2048;
            int readbyte;

            byte[] buffer = new byte[bytesize];

            readbyte = stream.Read(buffer, 0, bytesize);
            int totalbyte = 0;
            // Read returns 0 only at end of stream, which ends the loop.
            while (readbyte > 0)
            {
                totalbyte += readbyte;
                if (progress != null)
                {
                    // The running total is turned into a percentage: 4096 of 10240 bytes gives 40.
                    // The value is boxed as the event sender, so handlers must cast it to double.
                    double percent = (double)totalbyte / filelength * 100;
                    progress(percent, new EventArgs());
                }
                file.Write(buffer, 0, readbyte);
                readbyte = stream.Read(buffer, 0, bytesize);
            }


            stream.Close();
            file.Close();
            response.Close();
        }


        /// <summary>
        /// size of a file on the Analyzer FTP server
        /// </summary>
        private static long GetFileSize(string url)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(url));
            request.Method = WebRequestMethods.Ftp.GetFileSize;
            request.UseBinary = true;
            request.Credentials = new NetworkCredential(MainUtils.applicationSettings.UpdateUser, MainUtils.applicationSettings.UpdatePassword);

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            // For a GetFileSize request, the size in bytes comes back in ContentLength.
            long length = response.ContentLength;
            response.Close();
            return length;
        }

        /// <summary>
        /// gt FullVersion Info as a string
        /// </summary>
        private static string GetFullVersionString()
        {
            // Builds the same format GetNewRevisionInfo reads. Version 2.07 with revision 345
            // gives "2.07.0345", which parses back to 2, 7 and 345 because leading zeros are
            // accepted.
            string txt = CurrentVersionHigh.ToString() + "." +
              CurrentVersionLow.ToString("00") + "." +
              CurrentRevisionSvn.ToString("0000");
            return txt;

        }
        /// <summary>
        /// Save the current Version Info in a file in the download path
        /// </summary>
        public static void SaveInfoToFile()
        {
            string fileName = AnalyzerPath.DownloadPath + "\\" + InfoFileName;
            // The first line is the marker that GetNewRevisionInfo checks before it reads the
            // version line.
            string Filecontent = "TellaRia" + "\r\n" +
               GetFullVersionString();
            StreamWriter writer = new StreamWriter(fileName);
            writer.WriteLine(Filecontent);
            writer.Close();
        }
        /// <summary>
        /// Read Version Information from File
        /// </summary>
        private static void GetNewRevisionInfo()
        {
            string fileName = AnalyzerPath.DownloadPath + "\\" + InfoFileName;
            
            // Throws if the file does not exist; TryGetNewRevisionInfoFromFile turns that into
            // false.
            StreamReader reader = new StreamReader(fileName);
            string line = reader.ReadLine();

            //---------- file format ------
            if (line != "TellaRia")
            {
                reader.Close();
                throw new ArgumentException("Wrong file Format");
            }

            //---------- version Info -----
            line = reader.ReadLine();
            // A file with only one line leaves line null, so the Split below throws.
            reader.Close();

            string[] strv = line.Split('.');

            if (strv.Length != 3)
                throw new ArgumentException("Wrong file Format");

            //---------- parse -----------

            int VersionHigh = 0;
            // These locals hide the static properties, which are written through the class name
            // below.
            int VersionLow = 0;
            int RevisionSvn = 0;


            if (!Int32.TryParse(strv[0], out VersionHigh) ||
                !Int32.TryParse(strv[1], out VersionLow) ||
                !Int32.TryParse(strv[2], out RevisionSvn)
                )
                throw new ArgumentException("Wrong number format");

            // The properties change only after all three parts have parsed, so a bad file leaves
            // the earlier values in place.
            SoftwareUpdater.VersionHigh = VersionHigh;
            SoftwareUpdater.VersionLow = VersionLow;
            SoftwareUpdater.RevisionSvn = RevisionSvn;
        }

        /// <summary>
        /// Try to read Versioninfo from file
        /// </summary>
        public static bool TryGetNewRevisionInfoFromFile()
        {
            try 
            {
                // Any format, parse or file error is reported as false with no detail.
                GetNewRevisionInfo();
                return true;
            }
            catch
            {
                return false;
            }

        }

    }
}
