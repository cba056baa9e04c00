using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;
using Xunit;

namespace RennoMex.Tests
{
    /// <summary>
    /// Sprache.GetWord loads the word lists from Application.StartupPath, the folder of the
    /// process's exe, which under vstest is the test host's folder inside the SDK. So each test
    /// runs its steps in a small program built next to this test assembly, where the build copies
    /// the satellites (&lt;culture&gt;/RennoMex.Language.resources.dll), and reads what it prints.
    /// </summary>
    public class LanguageTests
    {
        private const string ProbeSource = @"
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Language;

static class LanguageProbe
{
    static void Main(string[] args)
    {
        Sprache.Init();
        switch (args[0])
        {
            case ""words"":
                Console.Write(Sprache.GetWord(LanguageIds.WORD_FILE) + ""|"" + Sprache.GetWord(LanguageIds.WORD_DATABASE) + ""|"");
                Sprache.LanguageType = LanguageType.German;
                Console.Write(Sprache.GetWord(LanguageIds.WORD_FILE) + ""|"" + Sprache.GetWord(LanguageIds.WORD_DATABASE));
                break;
            case ""noentry"":
                Console.Write(""["" + Sprache.GetWord((LanguageIds)900) + ""]"");
                break;
            case ""native"":
                IntPtr buffer = Marshal.AllocHGlobal(256);
                Sprache.GetLanguageString(436, buffer);
                Console.Write(Marshal.PtrToStringAnsi(buffer) + ""|"");
                Sprache.GetLanguageString((int)LanguageIds.IDLA_SPRACHE, buffer);
                Console.Write(Marshal.PtrToStringAnsi(buffer) + ""|"");
                try { Sprache.GetLanguageString(968, buffer); }
                catch (ArgumentOutOfRangeException) { Console.Write(""out of range""); }
                break;
            case ""errorlanguage"":
                foreach (LanguageType type in new[] { LanguageType.English, LanguageType.German, LanguageType.French, LanguageType.Italian, LanguageType.Dutch })
                {
                    Sprache.LanguageType = type;
                    Console.Write(Sprache.ErrorLanguageId + "" "");
                }
                break;
            case ""menu"":
                Form form = new Form();
                form.MainMenuStrip = new MenuStrip();
                form.Controls.Add(form.MainMenuStrip);
                Sprache sprache = new Sprache(form);
                sprache.InstallLanguageChangedCallback(delegate(LanguageType type) { Console.Write(""changed "" + type + ""|""); });
                ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items[""sprachItems""];
                Console.Write(menu.Text + ""|"" + menu.DropDownItems[""Dutch""].Text + ""|"");
                menu.DropDownItems[""Dutch""].PerformClick();
                Console.Write(menu.Text + ""|"" + menu.DropDownItems[""German""].Text + ""|"" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                break;
        }
    }
}";

        private static readonly object probeLock = new object();
        private static string probeExe;

        private static string RunProbe(string job)
        {
            lock (probeLock)
            {
                if (probeExe == null)
                {
                    string dir = AppDomain.CurrentDomain.BaseDirectory;
                    CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll",
                        Path.Combine(dir, "RennoMex.CommonLib.dll"), Path.Combine(dir, "RennoMex.Language.dll") },
                        Path.Combine(dir, "LanguageProbe.exe"));
                    parameters.GenerateExecutable = true;
                    CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ProbeSource);
                    Assert.False(results.Errors.HasErrors, results.Errors.Count > 0 ? results.Errors[0].ToString() : "");
                    probeExe = results.PathToAssembly;
                }
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + probeExe + "\" " + job);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
                return output;
            }
        }

        [Fact]
        public void GetWordGivesTheWordOfTheChosenLanguage()
        {
            Assert.Equal("File|Database|Datei|Datenbank", RunProbe("words"));
        }

        [Fact]
        public void GetWordOfAnIdWithoutEntryIsEmpty()
        {
            Assert.Equal("[]", RunProbe("noentry"));
        }

        [Fact]
        public void GetLanguageStringCopiesWordNIntoTheNativeBuffer()
        {
            // Driver word 436 is the quantity "temperature" (MeasUnits), word 1 the menu's title.
            Assert.Equal("Temperature|Language|out of range", RunProbe("native"));
        }

        [Fact]
        public void ErrorLanguageIdMapsEachMenuLanguage()
        {
            Assert.Equal("English German French English Dutch ", RunProbe("errorlanguage"));
        }

        [Fact]
        public void LanguageMenuSwitchesTheLanguage()
        {
            Assert.Equal("Language|Dutch|changed Dutch|Taal|Duits|nl-NL", RunProbe("menu"));
        }
    }
}
