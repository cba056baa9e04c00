using System;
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
using Xunit;

namespace RennoMex.Tests
{
    public class TellaRiaTests
    {
        // ---------- main window, through MainForm's own handlers ----------

        static object Get(object form, string field)
        {
            return form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Runs on its own STA thread, as the program's UI thread does.
        /// </summary>
        static void OnUiThread(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw new Exception(error.ToString());
        }

        [Fact]
        public void MainWindowJobs()
        {
            AnalyzerPath.CreateAplicationDirectories();
            string dbFile = AnalyzerPath.DatabaseSettingFile;
            string saved = File.Exists(dbFile) ? File.ReadAllText(dbFile) : null;
            try
            {
                DataBaseSettings db = new DataBaseSettings();
                db.ProviderType = ProviderTypeEnum.MySql_Odbc;
                db.DataBaseName = "tellaria_main";
                db.User = "tellaria";
                db.PassWord = "tellaria";
                db.SaveXmlFile(dbFile);

                OnUiThread(() =>
                {
                    MainUtils.applicationSettings = new AnalyzerSettings();
                    MainUtils.applicationSettings.Interface = RennoMex.Interface.InterfaceType.TCPIP;
                    MainUtils.applicationSettings.LanguageType = LanguageType.German;
                    Sprache.Init();
                    MainForm form = new MainForm();
                    try
                    {
                        form.Show();
                        // the window opens enabled, its menus in the saved language
                        PumpUntil(() => form.Enabled);
                        Assert.Null(Get(form, "StartupException"));
                        Assert.Equal(LanguageType.German, Sprache.LanguageType);
                        ToolStripMenuItem file = (ToolStripMenuItem)Get(form, "dateiToolStripMenuItem");
                        Assert.Equal(Sprache.GetWord(LanguageIds.WORD_FILE), file.Text);
                        string german = file.Text;

                        // switch language: menus change, the choice is saved
                        Sprache.LanguageType = LanguageType.French;
                        form.GetType().GetMethod("LanguageChangedCallBack", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form, new object[] { LanguageType.French });
                        Assert.NotEqual(german, file.Text);
                        Assert.Equal(LanguageType.French, MainUtils.applicationSettings.LanguageType);

                        // time zone UTC, then local
                        Click(form, "cmSetUTC_Click");
                        Assert.Equal(TimeZoneType.Utc, TimeZoneClass.TimeZoneSetting);
                        Assert.True(((ToolStripMenuItem)Get(form, "cmSetUTC")).Checked);
                        Click(form, "cmSetLocalTime_Click");
                        Assert.Equal(TimeZoneType.LocalTime, MainUtils.applicationSettings.TimeZone);

                        // add a CAM, remove it with Delete
                        TreeView tree = (TreeView)Get(form, "treeView1");
                        Click(form, "cmAddnewCam_Click");
                        PumpUntil(() => tree.Nodes.Count == 1);
                        tree.SelectedNode = tree.Nodes[0];
                        form.GetType().GetMethod("treeView1_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form, new object[] { tree, new KeyEventArgs(Keys.Delete) });
                        PumpUntil(() => tree.Nodes.Count == 0);

                        // error logger and user rights windows, then close all
                        Click(form, "cmErrorLogger_Click");
                        Click(form, "cmUserRights_Click");
                        Assert.Equal(2, form.MdiChildren.Length);
                        Click(form, "cmWindowCloseAll_Click");
                        PumpUntil(() => form.MdiChildren.Length == 0);

                        // drop a picture: it becomes the background
                        string picture = Path.Combine(Path.GetTempPath(), "tellaria-drop.jpg");
                        using (Bitmap bitmap = new Bitmap(8, 8)) bitmap.Save(picture, ImageFormat.Jpeg);
                        Image before = form.BackgroundImage;
                        DataObject data = new DataObject(DataFormats.FileDrop, new string[] { picture });
                        form.GetType().GetMethod("MainForm_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form, new object[] { form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                        Assert.NotSame(before, form.BackgroundImage);
                    }
                    finally
                    {
                        // quit: the database settings are saved
                        File.Delete(dbFile);
                        form.Close();
                        Assert.True(File.Exists(dbFile));
                    }
                });
            }
            finally
            {
                if (saved != null) File.WriteAllText(dbFile, saved);
                else File.Delete(dbFile);
            }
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
