/*
 * Holds the logger file paths of one device: either paths added by ImportFiles or local copies
 * made by DownloadFiles. DownloadFiles lists the FTP server's root, downloads each file into a
 * per-device folder under the temp path, and appends paths not yet held. The list only grows.
 * DownloadFiles returns the list itself, so a caller that sorts it sorts Files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using RennoMex.CommonLib;
using RennoMex.Device;

namespace RennoMex.Aplus.Logger
{
    /// <summary>
    /// The logger files of one APLUS: fetched from the device's FTP server into a local folder,
    /// or the files the user imported.
    /// </summary>
    public class FtpLoggerFiles
    {
        private List<String> files = new List<String>();

        public String DeviceDescription { get; set; }

        public List<String> Files
        {
            get { return files; }
        }

        public void ImportFiles(String[] FileNames)
        {
            files.AddRange(FileNames);
        }

        /// <summary>
        /// Downloads every file the FTP server on HostName ("host" or "host:port") lists into a
        /// folder of the device under the temp folder, and adds those not yet listed to Files.
        /// </summary>
        public List<String> DownloadFiles(String HostName, ExceptionInfo exceptionInfo)
        {
            if (String.IsNullOrEmpty(HostName))
            {
                // Without a host name nothing can be listed, so reading stops with a logger error.
                throw new LoggerException(ErrorCode.ErrNoFtpServer, exceptionInfo.Info, null);
            }
            String folder = Path.Combine(Path.GetTempPath(), "TellaRia");
            // Characters invalid in file names split the description and are rejoined with "_":
            // "Hall 3/Feed" becomes "Hall 3_Feed". An empty description gives "APLUS".
            folder = Path.Combine(folder, String.IsNullOrEmpty(DeviceDescription) ? "APLUS" : String.Join("_", DeviceDescription.Split(Path.GetInvalidFileNameChars())));
            Directory.CreateDirectory(folder);
            String uri = "ftp://" + HostName + "/";
            List<String> names = new List<String>();
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    String line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length > 0)
                        {
                            // GetFileName keeps only the name when the server lists paths.
                            names.Add(Path.GetFileName(line.Trim()));
                        }
                    }
                }
                names.Sort(StringComparer.Ordinal);
                foreach (String name in names)
                {
                    String localFile = Path.Combine(folder, name);
                    // Escaping keeps names with spaces or other reserved characters a valid URI.
                    FtpWebRequest download = (FtpWebRequest)WebRequest.Create(uri + Uri.EscapeDataString(name));
                    download.Method = WebRequestMethods.Ftp.DownloadFile;
                    using (WebResponse response = download.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (FileStream file = File.Create(localFile))
                    {
                        stream.CopyTo(file);
                    }
                    // The same name always maps to the same local path, so repeated passes add no
                    // duplicates.
                    if (!files.Contains(localFile))
                    {
                        files.Add(localFile);
                    }
                }
            }
            catch (WebException webEx)
            {
                // A failed listing or download ends the pass with a logger error. Files copied
                // before the failure stay in the list.
                LoggerException.ThrowLoggerDataError(webEx, exceptionInfo);
            }
            return files;
        }
    }
}
