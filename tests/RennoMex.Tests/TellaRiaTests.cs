/*
 * Tests TellaRia's main window and its software updater. All window tests share a single run. The
 * first call to Job compiles the embedded probe program into a copy of the test output folder,
 * runs it under mono against a fresh database, and collects its standard output. In that output
 * each job prints one "name=result" line, which Job picks out for its fact to compare. The update
 * test starts a Python FTP server on a free loopback port. It serves ProgramInfo.txt with several
 * versions to check NewerVersionAvailable, then downloads the install file while following the
 * progress event.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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
    /// <summary>
    /// The window facts need no order among themselves: whichever asks first starts the one probe
    /// run, and the others reuse its output.
    /// </summary>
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
        try
        {
            ((ToolStripItem)Field(item)).PerformClick();
            Application.DoEvents();
        }
        catch (Exception e)
        {
            Console.WriteLine(""error "" + item + "": "" + e);
        }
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

    /// <summary>
    /// Answers the next file dialog (Mono's) with the given path, as a user typing it and
    /// pressing Open or Save.
    /// </summary>
    static void AnswerFileDialog(string path)
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 200;
        timer.Tick += delegate
        {
            foreach (Form dialog in OpenForms())
            {
                ComboBox name = null;
                Button ok = null;
                foreach (Control c in dialog.Controls)
                {
                    if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) name = (ComboBox)c;
                    if (c is Button && (c.Text == ""Open"" || c.Text == ""Save"")) ok = (Button)c;
                }
                // A message box over the dialog (the data server's, for one) disables it until closed.
                if (dialog.GetType().Name != ""DialogForm"" || name == null || ok == null || !dialog.Enabled) continue;
                timer.Stop();
                name.Text = path;
                ok.PerformClick();
                return;
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Closes every message box, as a user pressing OK, and prints its text.
    /// </summary>
    static void CloseMessageBoxes()
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 200;
        timer.Tick += delegate
        {
            foreach (Form box in OpenForms())
            {
                if (box.GetType().Name != ""MessageBoxForm"" || !box.Visible) continue;
                FieldInfo text = box.GetType().GetField(""msgbox_text"", BindingFlags.NonPublic | BindingFlags.Instance);
                Console.WriteLine(""message="" + box.Text + "": "" + (text == null ? """" : text.GetValue(box)));
                box.Close();
            }
        };
        timer.Start();
    }

    static Form[] OpenForms()
    {
        System.Collections.Generic.List<Form> forms = new System.Collections.Generic.List<Form>();
        foreach (Form f in Application.OpenForms) forms.Add(f);
        return forms.ToArray();
    }

    static bool IsOpen(string typeName)
    {
        return Array.Exists(OpenForms(), f => f.GetType().Name == typeName && f.Visible);
    }

    static int LoggerTables(string name)
    {
        using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(
            ""DRIVER={MySQL ODBC 3.51 Driver};server=localhost;uid=tellaria;password=tellaria;database=tellaria_main""))
        {
            connection.Open();
            return Convert.ToInt32(new System.Data.Odbc.OdbcCommand(
                ""SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'tellaria_main' AND table_name LIKE '"" + name + ""'"", connection).ExecuteScalar());
        }
    }

    static int AplusMeanRows()
    {
        using (System.Data.Odbc.OdbcConnection connection = new System.Data.Odbc.OdbcConnection(
            ""DRIVER={MySQL ODBC 3.51 Driver};server=localhost;uid=tellaria;password=tellaria;database=tellaria_main""))
        {
            connection.Open();
            System.Data.Odbc.OdbcCommand tables = new System.Data.Odbc.OdbcCommand(""SHOW TABLES LIKE 'APLUS%MEAN1%'"", connection);
            object table = tables.ExecuteScalar();
            if (table == null) return 0;
            return Convert.ToInt32(new System.Data.Odbc.OdbcCommand(""SELECT COUNT(*) FROM `"" + table + ""`"", connection).ExecuteScalar());
        }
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
        CloseMessageBoxes();
        form = new MainForm();
        // the jobs run once the form is in its message loop, as the program runs it
        System.Windows.Forms.Timer jobs = new System.Windows.Forms.Timer();
        jobs.Tick += delegate { jobs.Stop(); Jobs(); };
        jobs.Start();
        Application.Run(form);
    }

    static void Jobs()
    {
        bool enabled = PumpUntil(() => form.Enabled);
        // a click through the X server, as a user's mouse, at the File menu opens its drop-down
        ToolStripMenuItem file = (ToolStripMenuItem)Field(""dateiToolStripMenuItem"");
        Point at = form.MainMenuStrip.PointToScreen(new Point(file.Bounds.X + file.Width / 2, file.Bounds.Y + file.Height / 2));
        System.Diagnostics.ProcessStartInfo xdotool = new System.Diagnostics.ProcessStartInfo(""xdotool"", ""mousemove "" + at.X + "" "" + at.Y + "" click 1"");
        xdotool.UseShellExecute = false;
        System.Diagnostics.Process.Start(xdotool).WaitForExit();
        bool mouse = PumpUntil(() => file.DropDown.Visible);
        file.DropDown.Close();
        Console.WriteLine(""open="" + enabled + "" "" + mouse + "" "" + (Field(""StartupException"") == null) + "" "" + Menus() + "" "" + ((RennoMex.Interface.InterfaceStatusToolStrip)Field(""interfaceStatus"")).OnStatus);

        // the database update at start, once its timer has run down
        System.Windows.Forms.Timer update = (System.Windows.Forms.Timer)Field(""timerUpdateDataBase"");
        RennoMex.CommonLib.ThreadToolStripProgressBar progress = (RennoMex.CommonLib.ThreadToolStripProgressBar)Field(""progress"");
        Console.WriteLine(""database update="" + PumpUntil(() => !update.Enabled) + "" "" + progress.Value + "" "" + progress.Running);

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

        Click(""cmSetRS232"");
        string rs232 = MainUtils.applicationSettings.Interface + "" "" + ((ToolStripMenuItem)Field(""cmSetRS232"")).Checked;
        Click(""cmSetUSB"");
        string usb = MainUtils.applicationSettings.Interface + "" "" + ((ToolStripMenuItem)Field(""cmSetUSB"")).Checked;
        Click(""cmSetTCP"");
        Click(""settingsToolStripMenuItem"");
        Console.WriteLine(""interface="" + rs232 + "" "" + usb + "" "" + MainUtils.applicationSettings.Interface + "" "" + ((ToolStripMenuItem)Field(""cmSetTCP"")).Checked);

        TreeView tree = (TreeView)Field(""treeView1"");
        Click(""cmSearchDevices"");
        PumpUntil(() => tree.Nodes.Count > 0);
        Console.WriteLine(""search="" + tree.Nodes.Count + "" "" + (tree.Nodes.Count > 0 ? tree.Nodes[0].Text : """"));
        Click(""cmNewSystem"");
        PumpUntil(() => tree.Nodes.Count == 0);
        Click(""cmAddnewCam"");
        PumpUntil(() => tree.Nodes.Count == 1);
        string added = tree.Nodes.Count.ToString();
        tree.SelectedNode = tree.Nodes[0];
        typeof(MainForm).GetMethod(""treeView1_KeyDown"", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { tree, new KeyEventArgs(Keys.Delete) });
        PumpUntil(() => tree.Nodes.Count == 0);
        Console.WriteLine(""add delete="" + added + "" "" + tree.Nodes.Count);

        // read all loggers of the searched system, the progress bar and the interface status following
        Click(""cmSearchDevices"");
        PumpUntil(() => tree.Nodes.Count > 0);
        RennoMex.Interface.InterfaceStatusToolStrip status = (RennoMex.Interface.InterfaceStatusToolStrip)Field(""interfaceStatus"");
        ToolStripMenuItem start = (ToolStripMenuItem)Field(""cmStartReadLogger"");
        progress.Value = 0;
        System.Collections.Generic.List<string> states = new System.Collections.Generic.List<string>();
        double maxProgress = 0;
        Click(""cmStartReadLogger"");
        bool startDisabled = !start.Enabled;
        RennoMex.Data.DataBase database = (RennoMex.Data.DataBase)Field(""database"");
        PumpUntil(() =>
        {
            if (!states.Contains(status.OnStatus.ToString())) states.Add(status.OnStatus.ToString());
            maxProgress = Math.Max(maxProgress, progress.Value);
            return maxProgress >= 100 && !database.IsEmpty();
        });
        Click(""cmStopreadLogger"");
        Console.WriteLine(""read loggers="" + startDisabled + "" "" + (maxProgress > 0) + "" "" + (states.Contains(""CONTINUE"") ? ""CONTINUE"" : string.Join(""/"", states.ToArray())) + "" "" + start.Enabled + "" "" + !database.IsEmpty() + "" "" + LoggerTables(""CAM\\_LOG\\_%\\_1001\\_LoggerData""));

        Click(""cmNewSystem"");
        PumpUntil(() => tree.Nodes.Count == 0);
        Click(""readSystemFromTheDatabaseToolStripMenuItem"");
        PumpUntil(() => tree.Nodes.Count > 0);
        Console.WriteLine(""read system="" + tree.Nodes.Count + "" "" + (tree.Nodes.Count > 0 ? tree.Nodes[0].Text : """"));

        string aplusFiles = Path.Combine(Path.GetTempPath(), ""tellaria-aplus"");
        Directory.CreateDirectory(aplusFiles);
        string meanFile = Path.Combine(aplusFiles, ""MEAN1_001.txt"");
        File.WriteAllLines(meanFile, new string[] {
            ""UTC;Microsec;U1N;I1;State;Event;Source"",
            ""2026-12-01 10:00:00;0;230.5;4.25;0;0;0"",
            ""2026-12-01 10:15:00;500;231;4.5;0;0;0"" });
        AnswerFileDialog(meanFile);
        Click(""menuImportAplusFiles"");
        PumpUntil(() => AplusMeanRows() > 0);
        Console.WriteLine(""aplus import="" + AplusMeanRows());
        Click(""cmAnalyzeSettings"");
        Console.WriteLine(""analysis="" + Array.Exists(form.MdiChildren, f => f.GetType().Name == ""EditMetersForm""));
        Click(""cmDeleteDataBase"");
        Form rootInfo = Array.Find(form.MdiChildren, f => f is RootInfoForm);
        TreeView selectTree = rootInfo == null ? null : (TreeView)rootInfo.Controls.Find(""selecttree"", true)[0];
        Console.WriteLine(""delete data="" + (selectTree != null && selectTree.Nodes.Count > 0));
        int tables = LoggerTables(""%\\_LOG\\_%"");
        foreach (TreeNode node in selectTree.Nodes) node.Checked = true;
        ((Button)rootInfo.Controls.Find(""cmDeleteTables"", true)[0]).PerformClick();
        Console.WriteLine(""delete tables="" + (tables > 0) + "" "" + LoggerTables(""%\\_LOG\\_%""));
        Click(""cmWindowCloseAll"");
        PumpUntil(() => form.MdiChildren.Length == 0);

        Click(""cmDataServerSettings"");
        Console.WriteLine(""data server="" + IsOpen(""ServerSettingsForm""));
        Click(""cmDbaseSettingsEdit"");
        Console.WriteLine(""database edit="" + IsOpen(""DataBaseSettingForm""));
        foreach (Form f in OpenForms())
            if (f.GetType().Name == ""ServerSettingsForm"" || f.GetType().Name == ""DataBaseSettingForm"") f.Close();
        PumpUntil(() => !IsOpen(""ServerSettingsForm"") && !IsOpen(""DataBaseSettingForm"") && form.MdiChildren.Length == 0);

        string settingsFile = Path.Combine(Path.GetTempPath(), ""tellaria-dbsettings.xml"");
        File.Delete(settingsFile);
        AnswerFileDialog(settingsFile);
        Click(""cmDbaseSettingsSave"");
        string saved = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : """";
        File.WriteAllText(settingsFile, saved.Replace(""tellaria_main"", ""tellaria_loaded""));
        AnswerFileDialog(settingsFile);
        Click(""cmDbaseSettingsLoad"");
        Console.WriteLine(""database file="" + saved.Contains(""tellaria_main"") + "" "" + ((RennoMex.Data.DataBaseSettings)Field(""databasesettings"")).DataBaseName);


        ErrorLogger.AppendErrorInfo(ErrorAction.Communication, new ErrorExeption { ErrorCode = ErrorCode.ErrIntTimeout }, DeviceTypeEnum.CAM, ""TellaRia probe"");
        Click(""errorLoggerToolStripMenuItem1"");
        Form errors = Array.Find(form.MdiChildren, f => f is ErrorsForm);
        ((Button)errors.Controls.Find(""cmReadErrors"", true)[0]).PerformClick();
        DataGridView errorGrid = (DataGridView)errors.Controls.Find(""dataGridView1"", true)[0];
        bool listed = false;
        foreach (DataGridViewRow row in errorGrid.Rows)
            foreach (DataGridViewCell cell in row.Cells)
                listed |= ""TellaRia probe"".Equals(cell.Value);
        Console.WriteLine(""error list="" + listed);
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
        // Mono's loop does not end on a main form closed inside its own timer's tick
        Environment.Exit(0);
    }
}";

        /// <summary>
        /// The Lazy runs the probe on the first Value and caches the output for every fact. Its
        /// default mode is thread-safe, so facts run in parallel still start only one run. It also
        /// caches an exception, so a failed build fails every window fact with the same error.
        /// </summary>
        private static readonly Lazy<string> mainFormRun = new Lazy<string>(RunMainFormProbe);

        /// <summary>
        /// Copies the test output folder into a new temp folder and writes a one-device bus file
        /// there. It compiles ProbeSource into an exe beside the copied assemblies and runs that
        /// exe under mono for at most five minutes, returning its standard output. The two settings
        /// files the run rewrites are kept as text and restored afterwards, or deleted if they did
        /// not exist. The test database and the temp folder are removed even when the run fails.
        /// </summary>
        private static string RunMainFormProbe()
        {
            // A folder of its own: the stand-in bus reads BusDevices.txt next to the drivers, and
            // other tests write theirs beside the test assembly.
            string dir = Path.Combine(Path.GetTempPath(), "tellaria-main-" + Guid.NewGuid().ToString("N"));
            CopyFolder(AppDomain.CurrentDomain.BaseDirectory, dir);
            // One device at address 1 with unique id 1001. The search, read-system and
            // read-loggers results expect 1001 in the node text and in the logger table names.
            File.WriteAllText(Path.Combine(dir, "BusDevices.txt"), "1 3 1001\n");
            // All references point into dir, including the program's exe, so the probe binds to
            // MainForm there. The probe is also written into dir, which then serves as its
            // Application.StartupPath.
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                Path.Combine(dir, "RennoMex.CommonLib.dll"), Path.Combine(dir, "RennoMex.Language.dll"), Path.Combine(dir, "RennoMex.Interface.dll"),
                Path.Combine(dir, "RennoMex.AlsaRa.dll"), Path.Combine(dir, "RennoMex.Data.dll"), Path.Combine(dir, "RennoMex.TellaRia.exe") },
                Path.Combine(dir, "MainFormProbe.exe"));
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ProbeSource);
            // On a build error, the first error's text becomes the assertion message.
            Assert.False(results.Errors.HasErrors, results.Errors.Count > 0 ? results.Errors[0].ToString() : "");

            AnalyzerPath.CreateAplicationDirectories();
            // The probe uses the same settings folder as this process, and its run writes both
            // files, for example when the language changes and on quit.
            string[] files = { AnalyzerPath.DatabaseSettingFile, AnalyzerPath.SettingsPath + "\\ApplicationSettings.xml" };
            // null stands for a file that did not exist, so finally deletes that file instead of
            // writing it back.
            string[] saved = Array.ConvertAll(files, f => File.Exists(f) ? File.ReadAllText(f) : null);
            try
            {
                // Creates the tellaria_main database and writes its settings where the program
                // reads them at start.
                TestDataBase.Create("tellaria_main").SaveXmlFile(AnalyzerPath.DatabaseSettingFile);
                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + results.PathToAssembly + "\"");
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                // MONO_IOMAP=all makes mono map backslash paths and differences in case onto the
                // Unix file system.
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                StringBuilder output = new StringBuilder();
                using (Process process = Process.Start(info))
                {
                    // Output lines arrive on a pool thread, hence the lock. The return below takes
                    // the same lock.
                    process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                    // Standard error is read and thrown away so the child never blocks on a full
                    // pipe.
                    process.ErrorDataReceived += (sender, e) => { };
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // After 300000 ms, five minutes, the probe is killed. Whatever it printed up
                    // to then is still returned, and facts whose lines are missing fail in Job.
                    if (!process.WaitForExit(300000))
                        process.Kill();
                    // The second WaitForExit, without a timeout, also waits for the asynchronous
                    // output to be fully read before the text is returned.
                    process.WaitForExit();
                }
                lock (output) return output.ToString();
            }
            finally
            {
                // Runs even after a failed run, so the settings folder ends as the tests found it.
                for (int i = 0; i < files.Length; i++)
                {
                    if (saved[i] != null) File.WriteAllText(files[i], saved[i]);
                    else File.Delete(files[i]);
                }
                TestDataBase.Drop("tellaria_main");
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Recursive copy. File.Copy without overwrite would throw on an existing file, which
        /// cannot happen in the new GUID-named folder.
        /// </summary>
        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        /// <summary>
        /// Returns the text after "name=" on the first line that starts with it, dropping a
        /// trailing '\r'. For example, the line "utc=Utc True" gives "Utc True" for Job("utc").
        /// </summary>
        private static string Job(string name)
        {
            foreach (string line in mainFormRun.Value.Split('\n'))
            {
                if (line.StartsWith(name + "="))
                    return line.Substring(name.Length + 1).TrimEnd('\r');
            }
            // If no line matches, the whole output is shown, including any "error item: ..." lines
            // from clicks that threw.
            throw new Xunit.Sdk.XunitException("no result for " + name + " in:\n" + mainFormRun.Value);
        }

        [Fact]
        public void MainWindowOpensEnabledInTheSavedLanguage()
        {
            // In order: the window is enabled, a real mouse click opened the File menu, no startup
            // exception, the four menu texts in German as the probe set, and the interface status
            // Stopped.
            Assert.Equal("True True True Datei/System/Datenbank/Fenster Stopped", Job("open"));
        }

        [Fact]
        public void DatabaseIsUpdatedOnceAtStart()
        {
            // True means the update timer ran down, 100 is the progress bar's value, and False
            // means it no longer runs.
            Assert.Equal("True 100 False", Job("database update"));
        }

        [Fact]
        public void LanguageMenuChangesEveryMenuTextAndIsSaved()
        {
            string[] languages = { "English", "German", "French", "Italian", "Dutch" };
            // Each line holds the four menu texts after a click on that language, followed by the
            // language setting then in force. The setting must match the clicked item.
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
            // Each click must set the zone and check its own menu item.
            Assert.Equal("Utc True", Job("utc"));
            Assert.Equal("LocalTime True", Job("local"));
        }

        [Fact]
        public void InterfaceMenuSwitchesTheBusAndItsCheckMark()
        {
            // The probe reads each setting and check mark right after its own click, so the three
            // pairs come from three separate states.
            Assert.Equal("RS232 True USB True TCPIP True", Job("interface"));
        }

        [Fact]
        public void SearchFindsTheDeviceOnTheBus()
        {
            // The node count, then the first node's text.
            Assert.Equal("1 CAM 1 (1001)", Job("search"));
        }

        [Fact]
        public void AddedCamIsRemovedWithDelete()
        {
            // Adding a CAM to a new, empty system gives one node, and Delete on it leaves none.
            Assert.Equal("1 0", Job("add delete"));
        }

        /// <summary>
        /// The last field counts tables named like CAM_LOG_..._1001_LoggerData, the logger tables
        /// of the one searched device; four are expected.
        /// </summary>
        [Fact]
        public void ReadingAllLoggersStoresDataAndStopEnablesStartAgain()
        {
            // Start disabled while reading, progress shown, interface status from the bus (CONTINUE
            // between calls; STOP while one runs may be seen too), Start enabled after Stop, data in
            // the database.
            Assert.Equal("True True CONTINUE True True 4", Job("read loggers"));
        }

        [Fact]
        public void SystemIsReadBackFromTheDatabase()
        {
            // The system read back from the database shows one node. It is named by the device and
            // unique id, without the address the search adds.
            Assert.Equal("1 CAM (1001)", Job("read system"));
        }

        [Fact]
        public void AplusFilesAreImported()
        {
            // Any row count in the APLUS MEAN1 table other than 0 passes. The imported file has
            // two data lines.
            Assert.NotEqual("0", Job("aplus import"));
        }

        [Fact]
        public void AnalysisAndDeleteDataWindowsOpenOnTheStoredData()
        {
            // True when the analysis opens its meter window, and when the delete-data window lists
            // stored tables to choose from.
            Assert.Equal("True", Job("analysis"));
            Assert.Equal("True", Job("delete data"));
        }

        [Fact]
        public void DeleteDataDropsTheCheckedLoggerTables()
        {
            // True means logger tables existed before the delete, and 0 is their count after all
            // checked nodes were deleted.
            Assert.Equal("True 0", Job("delete tables"));
        }

        [Fact]
        public void ErrorLoggerListsTheLoggedErrors()
        {
            Assert.Equal("True", Job("error list"));
        }

        [Fact]
        public void DataServerSettingsOpen()
        {
            Assert.Equal("True", Job("data server"));
        }

        [Fact]
        public void DatabaseSettingsAreEditedSavedAndLoaded()
        {
            Assert.Equal("True", Job("database edit"));
            // The saved file named tellaria_main. The probe changed that to tellaria_loaded, and
            // loading it set the program's database name to it.
            Assert.Equal("True tellaria_loaded", Job("database file"));
        }

        [Fact]
        public void ErrorLoggerAndUserRightsWindowsCloseAll()
        {
            // Two windows were open, the error list and user rights, and none remain after Close
            // All.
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
            // The drop handler replaced the background image with a new one.
            Assert.Equal("True", Job("drop"));
        }

        [Fact]
        public void QuitSavesTheDatabaseSettings()
        {
            // The form is disposed, and the database settings file, deleted just before quitting,
            // exists again.
            Assert.Equal("True True", Job("quit"));
        }

        // ---------- software update against an FTP server on this machine ----------

        static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. The number is read and the
            // listener is stopped, so the FTP server can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void Serve(string folder, string version)
        {
            // The served file holds a line naming the program, then a line with the version.
            File.WriteAllText(Path.Combine(folder, "ProgramInfo.txt"), "TellaRia\r\n" + version + "\r\n");
        }

        static string Version(int high, int low, int revision)
        {
            // For example, Version(2, 5, 123) gives "2.05.0123": low is padded to two digits and
            // revision to four.
            return high.ToString() + "." + low.ToString("00") + "." + revision.ToString("0000");
        }

        [Fact]
        public void UpdateCheckAndDownloadFromServer()
        {
            AnalyzerPath.CreateAplicationDirectories();
            string folder = Path.Combine(Path.GetTempPath(), "tellaria-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Exactly 10000 bytes, so the downloaded length can be checked exactly.
            File.WriteAllBytes(Path.Combine(folder, SoftwareUpdater.InstallFileName), new byte[10000]);
            int port = FreePort();
            MainUtils.applicationSettings = new AnalyzerSettings();
            // The server address is set before anything listens on the port, so the first download
            // below must fail.
            MainUtils.applicationSettings.UpdateServer = "ftp://127.0.0.1:" + port.ToString() + "/";

            // no server: failure reported, nothing thrown
            Assert.False(SoftwareUpdater.TryDownloadFile(SoftwareUpdater.InstallFileName));

            // update_server.py is found by walking four folders up from the test output folder.
            string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/update-server/update_server.py"));
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + server + "\" " + port.ToString() + " \"" + folder + "\"")
                { UseShellExecute = false, RedirectStandardError = true });
            ftp.BeginErrorReadLine();
            try
            {
                // Waits up to ten seconds until the server accepts a connection. The trial
                // connection is closed at once.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) { Thread.Sleep(100); }
                }

                int high = (int)Math.Truncate(SvnClass.ProgramVersion);
                // With ProgramVersion 2.05, high is 2, and (2.05 − 2) × 100 gives about 4.9999 in
                // floating point. Adding 0.5 before the cast makes low 5, not 4.
                int low = (int)((SvnClass.ProgramVersion - high) * 100 + 0.5);
                int revision = SvnClass.SvnRevision;

                // A higher revision at the same version counts as newer.
                Serve(folder, Version(high, low, revision + 1));
                Assert.True(SoftwareUpdater.NewerVersionAvailable());
                Serve(folder, Version(high, low, revision));
                // An equal version is not newer.
                Assert.False(SoftwareUpdater.NewerVersionAvailable());
                Serve(folder, Version(high - 1, 99, revision + 1));
                // A lower major version is not newer, even with minor 99 and a higher revision.
                Assert.False(SoftwareUpdater.NewerVersionAvailable());
                // a file of another format is refused, and does not keep the next check from
                // writing the info file again
                File.WriteAllText(Path.Combine(folder, "ProgramInfo.txt"), "Other\r\n");
                Assert.False(SoftwareUpdater.NewerVersionAvailable());
                Serve(folder, Version(high, low, revision + 1));
                Assert.True(SoftwareUpdater.NewerVersionAvailable());

                double percent = 0;
                // The progress event passes the percentage as its sender, boxed as a double. Only
                // the last value is kept.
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
                // The download lands in DownloadPath under the install file's name with all 10000
                // bytes. The last progress report must be 100 to within three decimal places.
                Assert.Equal(10000, new FileInfo(AnalyzerPath.DownloadPath + "\\" + SoftwareUpdater.InstallFileName).Length);
                Assert.Equal(100.0, percent, 3);
            }
            finally
            {
                // The server is killed and awaited before its folder is deleted.
                ftp.Kill();
                ftp.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
