using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RennoMex.CommonLib;
using RennoMex.Language;

namespace RennoMex.TellaRia
{
    static class Program
    {
        /// <summary>
        /// Start of the program. With the argument "Install" (SoftwareUpdater.StartProcessAsAdmin
        /// relaunches the program so) it installs the downloaded version instead.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            AnalyzerPath.CreateAplicationDirectories();

            if (args.Length > 0 && args[0] == "Install")
            {
                SoftwareUpdater.Install();
                return;
            }

            // MainForm reads the settings in its constructor
            MainUtils.applicationSettings = new AnalyzerSettings();
            MainUtils.applicationSettings.LoadFromFile();
            Sprache.Init();

            // MySqlAssemblyFactory looks for the MySql wrapper among the loaded assemblies
            try
            {
                Assembly.Load(new AssemblyName("DataBase, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
            }
            catch (FileNotFoundException)
            {
            }
            catch (FileLoadException)
            {
            }

            if (SoftwareUpdater.NewerVersionAvailable())
            {
                new InstallForm().ShowDialog();
            }

            Application.Run(new MainForm());
        }
    }
}
