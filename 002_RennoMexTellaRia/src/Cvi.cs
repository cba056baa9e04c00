using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Bridge to the LabWindows/CVI run-time engine (cvirte.dll) that the bus drivers' panels use.
    /// The program owns the Windows message loop, so the run-time engine is set up for use from a
    /// DLL, and the events of the active CVI panel are processed from the main window's timer.
    /// </summary>
    public static class Cvi
    {
        private const string CviRunTime = "cvirte.dll";

        [DllImport(CviRunTime, EntryPoint = "InitUIForDLL")]
        private static extern int NativeInitUIForDLL();

        [DllImport(CviRunTime, EntryPoint = "GetActivePanel")]
        private static extern int GetActivePanel();

        [DllImport(CviRunTime, EntryPoint = "ProcessSystemEvents")]
        private static extern int ProcessSystemEvents();

        /// <summary>
        /// True while the events of the active panel are being processed.
        /// </summary>
        public static bool IsRunning { get; private set; }

        /// <summary>
        /// Throws when the CVI run-time engine is not in the program folder.
        /// </summary>
        public static void CheckIfCviFilesAvailable()
        {
            ThrowIfFileNotExisting(CviRunTime);
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is not in the program folder.
        /// </summary>
        public static void ThrowIfFileNotExisting(string fileName)
        {
            string path = Path.Combine(Application.StartupPath, fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found: " + path, path);
            }
        }

        /// <summary>
        /// Initialises the CVI user interface library for the drivers' panels.
        /// </summary>
        public static void InitUIForDLL()
        {
            int result = NativeInitUIForDLL();
            if (result < 0)
            {
                throw new InvalidOperationException("CVI InitUIForDLL failed: " + result.ToString());
            }
        }

        /// <summary>
        /// Processes the pending events of the active CVI panel, if one is shown.
        /// </summary>
        public static void RunActivePanel()
        {
            if (IsRunning || GetActivePanel() <= 0)
            {
                return;
            }
            IsRunning = true;
            try
            {
                ProcessSystemEvents();
            }
            finally
            {
                IsRunning = false;
            }
        }
    }
}
