/*
 * Checks Sprache's language support: looking up words in the chosen language, copying numbered
 * words into a native buffer, mapping menu languages to error-message languages, and the menu that
 * switches the language. The chosen language is static state on Sprache. Each test therefore
 * starts from Init with English, and Dispose sets English back so a switched language does not
 * reach later tests.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Language;
using Xunit;

namespace RennoMex.Tests
{
    public class LanguageTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for every test, so this setup runs before each one.
        /// </summary>
        public LanguageTests()
        {
            Sprache.Init();
            Sprache.LanguageType = LanguageType.English;
        }

        public void Dispose()
        {
            Sprache.LanguageType = LanguageType.English;
        }

        [Fact]
        public void GetWordGivesTheWordOfTheChosenLanguage()
        {
            Assert.Equal("File", Sprache.GetWord(LanguageIds.WORD_FILE));
            Assert.Equal("Database", Sprache.GetWord(LanguageIds.WORD_DATABASE));
            Sprache.LanguageType = LanguageType.German;
            Assert.Equal("Datei", Sprache.GetWord(LanguageIds.WORD_FILE));
            Assert.Equal("Datenbank", Sprache.GetWord(LanguageIds.WORD_DATABASE));
            // An id with no word gives an empty string rather than an exception, unlike
            // GetLanguageString below.
            Assert.Equal("", Sprache.GetWord((LanguageIds)900));
        }

        [Fact]
        public void GetLanguageStringCopiesWordNIntoTheNativeBuffer()
        {
            // FreeHGlobal in the finally block releases the 256 bytes even when an assert fails.
            IntPtr buffer = Marshal.AllocHGlobal(256);
            try
            {
                // Driver word 436 is the quantity "temperature" (MeasUnits), word 1 the menu's title.
                Sprache.GetLanguageString(436, buffer);
                Assert.Equal("Temperature", Marshal.PtrToStringAnsi(buffer));
                Sprache.GetLanguageString((int)LanguageIds.IDLA_SPRACHE, buffer);
                Assert.Equal("Language", Marshal.PtrToStringAnsi(buffer));
                Assert.Throws<ArgumentOutOfRangeException>(() => Sprache.GetLanguageString(968, buffer));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [Fact]
        public void ErrorLanguageIdMapsEachMenuLanguage()
        {
            string mapped = "";
            foreach (LanguageType type in new[] { LanguageType.English, LanguageType.German, LanguageType.French, LanguageType.Italian, LanguageType.Dutch })
            {
                Sprache.LanguageType = type;
                // Joining the names lets one assert check the whole mapping; Italian is expected
                // to map to English.
                mapped += Sprache.ErrorLanguageId + " ";
            }
            Assert.Equal("English German French English Dutch ", mapped);
        }

        [Fact]
        public void LanguageMenuSwitchesTheLanguage()
        {
            using (Form form = new Form())
            {
                // The form gets a main menu strip placed on it, and the test then reads the
                // "sprachItems" item from that strip.
                form.MainMenuStrip = new MenuStrip();
                form.Controls.Add(form.MainMenuStrip);
                Sprache sprache = new Sprache(form);
                LanguageType changed = LanguageType.None;
                sprache.InstallLanguageChangedCallback(delegate(LanguageType type) { changed = type; });
                ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items["sprachItems"];
                Assert.Equal("Language", menu.Text);
                // PerformClick runs the item's click handling as a user click would, so the
                // callback, the retitled menu items and the thread's UI culture can all be checked
                // afterwards.
                menu.DropDownItems["Dutch"].PerformClick();
                Assert.Equal(LanguageType.Dutch, changed);
                Assert.Equal("Taal", menu.Text);
                Assert.Equal("Duits", menu.DropDownItems["German"].Text);
                Assert.Equal("nl-NL", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            }
        }
    }
}
