using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Language;
using RennoMex.Startup;
using RennoMex.TellaRia;
using Microsoft.CSharp;
using Xunit;

namespace RennoMex.Tests
{
    public class TellaRiaTests
    {
        // ---------- main window, through MainForm's own menu items and handlers ----------

        /// <summary>
        /// The main window needs its exe folder as Application.StartupPath (word lists, cvirte.dll,
        /// bus drivers), which under vstest is the test host's folder. So the jobs run in a small
        /// program built next to this test assembly, as the program itself starts (settings,
        /// Sprache.Init, MainForm), against a MariaDB database of its own; it prints one line per
        /// job.
        /// </summary>
        private const string ProbeSource = @"
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Language;
using RennoMex.TellaRia;

static class MainFormProbe
{
    static MainForm form;

    static object Field(string name)
    {
        return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    static void Click(string item)
    {
        ((ToolStripItem)Field(item)).PerformClick();
        Application.DoEvents();
    }

    static bool PumpUntil(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(30);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return done();
    }

    static string Menus()
    {
        return ((ToolStripItem)Field(""dateiToolStripMenuItem"")).Text + ""/"" + ((ToolStripItem)Field(""systemToolStripMenuItem"")).Text + ""/"" +
            ((ToolStripItem)Field(""dataBaseToolStripMenuItem"")).Text + ""/"" + ((ToolStripItem)Field(""windowToolStripMenuItem"")).Text;
    }

    [STAThread]
    static void Main()
    {
        AnalyzerPath.CreateAplicationDirectories();
        MainUtils.applicationSettings = new AnalyzerSettings();
        MainUtils.applicationSettings.LanguageType = LanguageType.German;
        MainUtils.applicationSettings.Interface = RennoMex.Interface.InterfaceType.TCPIP;
        Sprache.Init();
        form = new MainForm();
        form.Show();
        Console.WriteLine(""open="" + PumpUntil(() => form.Enabled) + "" "" + (Field(""StartupException"") == null) + "" "" + Menus());

        ToolStripMenuItem languages = (ToolStripMenuItem)form.MainMenuStrip.Items[""sprachItems""];
        foreach (string language in new string[] { ""English"", ""German"", ""French"", ""Italian"", ""Dutch"" })
        {
            languages.DropDownItems[language].PerformClick();
            Console.WriteLine(""language "" + language + ""="" + Menus() + "" "" + MainUtils.applicationSettings.LanguageType);
        }

        Click(""cmSetUTC"");
        Console.WriteLine(""utc="" + TimeZoneClass.TimeZoneSetting + "" "" + ((ToolStripMenuItem)Field(""cmSetUTC"")).Checked);
        Click(""cmSetLocalTime"");
        Console.WriteLine(""local="" + TimeZoneClass.TimeZoneSetting + "" "" + ((ToolStripMenuItem)Field(""cmSetLocalTime"")).Checked);

        TreeView tree = (TreeView)Field(""treeView1"");
        Click(""cmSearchDevices"");
        PumpUntil(() => tree.Nodes.Count > 0);
        Console.WriteLine(""search="" + tree.Nodes.Count);
        Click(""cmNewSystem"");
        PumpUntil(() => tree.Nodes.Count == 0);
        Click(""cmAddnewCam"");
        PumpUntil(() => tree.Nodes.Count == 1);
        string added = tree.Nodes.Count.ToString();
        tree.SelectedNode = tree.Nodes[0];
        typeof(MainForm).GetMethod(""treeView1_KeyDown"", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { tree, new KeyEventArgs(Keys.Delete) });
        PumpUntil(() => tree.Nodes.Count == 0);
        Console.WriteLine(""add delete="" + added + "" "" + tree.Nodes.Count);

        Click(""errorLoggerToolStripMenuItem1"");
        Click(""mnuUserRights"");
        string opened = form.MdiChildren.Length.ToString();
        Click(""cmWindowCascade"");
        Click(""cmWindowCloseAll"");
        PumpUntil(() => form.MdiChildren.Length == 0);
        Console.WriteLine(""windows="" + opened + "" "" + form.MdiChildren.Length);

        Click(""programminfoToolStripMenuItem"");
        Console.WriteLine(""info="" + Array.Exists(form.OwnedForms, f => f is RennoMex.Startup.StartupForm && f.Visible));

        string picture = Path.Combine(Path.GetTempPath(), ""tellaria-drop.jpg"");
        using (Bitmap bitmap = new Bitmap(8, 8)) bitmap.Save(picture, ImageFormat.Jpeg);
        Image before = form.BackgroundImage;
        DataObject data = new DataObject(DataFormats.FileDrop, new string[] { picture });
        typeof(MainForm).GetMethod(""MainForm_DragDrop"", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(form, new object[] { form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
        Console.WriteLine(""drop="" + (form.BackgroundImage != before));

        File.Delete(AnalyzerPath.DatabaseSettingFile);
        Click(""programmBeendenToolStripMenuItem"");
        Console.WriteLine(""quit="" + form.IsDisposed + "" "" + File.Exists(AnalyzerPath.DatabaseSettingFile));
    }
}";

        private static readonly Lazy<string> mainFormRun = new Lazy<string>(RunMainFormProbe);

        private static string RunMainFormProbe()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                Path.Combine(dir, "RennoMex.CommonLib.dll"), Path.Combine(dir, "RennoMex.Language.dll"), Path.Combine(dir, "RennoMex.Interface.dll"), Path.Combine(dir, "RennoMex.AlsaRa.dll"),
                Path.Combine(dir, "RennoMex.TellaRia.exe") }, Path.Combine(dir, "MainFormProbe.exe"));
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ProbeSource);
            Assert.False(results.Errors.HasErrors, results.Errors.Count > 0 ? results.Errors[0].ToString() : "");

            AnalyzerPath.CreateAplicationDirectories();
            string[] files = { AnalyzerPath.DatabaseSettingFile, AnalyzerPath.SettingsPath + "\\ApplicationSettings.xml" };
            string[] saved = Array.ConvertAll(files, f => File.Exists(f) ? File.ReadAllText(f) : null);
            try
            {
                TestDataBase.Create("tellaria_main").SaveXmlFile(AnalyzerPath.DatabaseSettingFile);
                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + results.PathToAssembly + "\"");
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process process = Process.Start(info))
                {
                    process.ErrorDataReceived += (sender, e) => { };
                    process.BeginErrorReadLine();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output;
                }
            }
            finally
            {
                for (int i = 0; i < files.Length; i++)
                {
                    if (saved[i] != null) File.WriteAllText(files[i], saved[i]);
                    else File.Delete(files[i]);
                }
                TestDataBase.Drop("tellaria_main");
            }
        }

        private static string Job(string name)
        {
            foreach (string line in mainFormRun.Value.Split('\n'))
            {
                if (line.StartsWith(name + "="))
                    return line.Substring(name.Length + 1).TrimEnd('\r');
            }
            throw new Xunit.Sdk.XunitException("no result for " + name + " in:\n" + mainFormRun.Value);
        }

        [Fact]
        public void MainWindowOpensEnabledInTheSavedLanguage()
        {
            Assert.Equal("True True Datei/System/Datenbank/Fenster", Job("open"));
        }

        [Fact]
        public void LanguageMenuChangesEveryMenuTextAndIsSaved()
        {
            string[] languages = { "English", "German", "French", "Italian", "Dutch" };
            string[] menus = Array.ConvertAll(languages, l => Job("language " + l));
            for (int i = 0; i < languages.Length; i++)
            {
                Assert.EndsWith(" " + languages[i], menus[i]);
                for (int j = 0; j < i; j++)
                    Assert.NotEqual(menus[j], menus[i]);
            }
        }

        [Fact]
        public void TimeZoneMenuSetsUtcAndLocalTime()
        {
            Assert.Equal("Utc True", Job("utc"));
            Assert.Equal("LocalTime True", Job("local"));
        }

        [Fact]
        public void SearchFindsTheBusDevicesAndNewSystemClearsThem()
        {
            Assert.NotEqual("0", Job("search"));
        }

        [Fact]
        public void AddedCamIsRemovedWithDelete()
        {
            Assert.Equal("1 0", Job("add delete"));
        }

        [Fact]
        public void ErrorLoggerAndUserRightsWindowsCloseAll()
        {
            Assert.Equal("2 0", Job("windows"));
        }

        [Fact]
        public void HelpShowsProgramInformation()
        {
            Assert.Equal("True", Job("info"));
        }

        [Fact]
        public void DroppedPictureBecomesTheBackground()
        {
            Assert.Equal("True", Job("drop"));
        }

        [Fact]
        public void QuitSavesTheDatabaseSettings()
        {
            Assert.Equal("True True", Job("quit"));
        }

        // ---------- software update against an FTP server on this machine ----------

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void Serve(string folder, string version)
        {
            File.WriteAllText(Path.Combine(folder, "ProgramInfo.txt"), "TellaRia\r\n" + version + "\r\n");
        }

        static string Version(int high, int low, int revision)
        {
            return high.ToString() + "." + low.ToString("00") + "." + revision.ToString("0000");
        }

        [Fact]
        public void UpdateCheckAndDownloadFromServer()
        {
            AnalyzerPath.CreateAplicationDirectories();
            string folder = Path.Combine(Path.GetTempPath(), "tellaria-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, SoftwareUpdater.InstallFileName), new byte[10000]);
            int port = FreePort();
            MainUtils.applicationSettings = new AnalyzerSettings();
            MainUtils.applicationSettings.UpdateServer = "ftp://127.0.0.1:" + port.ToString() + "/";

            // no server: failure reported, nothing thrown
            Assert.False(SoftwareUpdater.TryDownloadFile(SoftwareUpdater.InstallFileName));

            string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/update-server/update_server.py"));
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + server + "\" " + port.ToString() + " \"" + folder + "\"")
                { UseShellExecute = false, RedirectStandardError = true });
            ftp.BeginErrorReadLine();
            try
            {
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) { Thread.Sleep(100); }
                }

                int high = (int)Math.Truncate(SvnClass.ProgramVersion);
                int low = (int)((SvnClass.ProgramVersion - high) * 100 + 0.5);
                int revision = SvnClass.SvnRevision;

                Serve(folder, Version(high, low, revision + 1));
                Assert.True(SoftwareUpdater.NewerVersionAvailable());
                Serve(folder, Version(high, low, revision));
                Assert.False(SoftwareUpdater.NewerVersionAvailable());
                Serve(folder, Version(high - 1, 99, revision + 1));
                Assert.False(SoftwareUpdater.NewerVersionAvailable());

                double percent = 0;
                EventHandler progress = (sender, e) => percent = (double)sender;
                SoftwareUpdater.Progress += progress;
                try
                {
                    Assert.True(SoftwareUpdater.TryDownloadFile(SoftwareUpdater.InstallFileName));
                }
                finally
                {
                    SoftwareUpdater.Progress -= progress;
                }
                Assert.Equal(10000, new FileInfo(AnalyzerPath.DownloadPath + "\\" + SoftwareUpdater.InstallFileName).Length);
                Assert.Equal(100.0, percent, 3);
            }
            finally
            {
                ftp.Kill();
                ftp.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
