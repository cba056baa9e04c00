/*
 * Supplies localized UI strings and a language-selection menu for a WinForms form. Static state
 * shared by all instances holds a table from language names to cultures, the current language, and
 * a cached word list read from per-culture satellite resource assemblies. Init must fill the
 * culture table before any word lookup returns text. Each Sprache instance adds its language
 * drop-down to the parent form's main menu, relabels its items and forwards a selection to an
 * optional callback. GetLanguageString copies cached words into unmanaged buffers as
 * zero-terminated single-byte strings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;
using RennoMex.CommonLib;

namespace RennoMex.Language
{
    /// <summary>
    /// Receives the newly chosen language after a menu click; each instance holds at most one, set
    /// by InstallLanguageChangedCallback.
    /// </summary>
    public delegate void LanguageChangedDelegate( LanguageType languageType );

    public class Sprache : MenuStrip
    {
        /// <summary>
        /// Keys must equal both the LanguageType member names, used by GetWord, and the menu item
        /// Names, used by SprachItemClicked; the culture names pick the satellite folder.
        /// </summary>
        private static Hashtable LangHash = new Hashtable();
        
        private static LanguageType languagetype = LanguageType.English;

        public static LanguageType LanguageType
        {
            get { return languagetype; }
            set 
            { 
                // Every assignment reloads all cached words, even when the value is unchanged.
                languagetype = value;
                InitWordList();
            }
        }

        /// <summary>
        /// Holds one StringBuilder per LanguageIds value from IDLA_SPRACHE to 967, in enum order;
        /// GetLanguageString reads it with a 1-based index.
        /// </summary>
        private static ArrayList wordlist = new ArrayList();

        private Form parentform;
        private LanguageChangedDelegate languagechangeddelegate = null;

        public static bool IsValid
        {
            // Becomes true once InitHashTable has run; until then GetWord returns empty strings.
            get { return !(LangHash.Count == 0); }
        }

        public static ErrorLanguage ErrorLanguageId
        {
            get
            {
                // Only German, French and Dutch have their own error language; Italian, Spanish,
                // Chinese and any other value fall back to English.
                switch (LanguageType)
                {
                    case LanguageType.German: return ErrorLanguage.German;
                    case LanguageType.French: return ErrorLanguage.French;
                    case LanguageType.Dutch: return ErrorLanguage.Dutch;
                    default: return ErrorLanguage.English;
                }                
            }
        }

        public Sprache(Form parentForm)
        	{
            InitializeComponent();
            parentform = parentForm;

            // The Tag carries the LanguageType that SprachItemClicked casts back on a click.
            English.Tag = LanguageType.English;
            German.Tag = LanguageType.German;
            Spanish.Tag = LanguageType.Spanish;
            French.Tag = LanguageType.French;
            Italian.Tag = LanguageType.Italian;
            Chinese.Tag = LanguageType.Chinese;
            Dutch.Tag = LanguageType.Dutch;

            // Spanish and Chinese stay hidden, though they are still wired and labelled.
            French.Visible = true;
            Spanish.Visible = false;
            Italian.Visible = true;
            Chinese.Visible = false;

            English.Click += new EventHandler(this.SprachItemClicked);
            German.Click += new EventHandler(this.SprachItemClicked);
            French.Click += new EventHandler(this.SprachItemClicked);
            Spanish.Click += new EventHandler(this.SprachItemClicked);
            Italian.Click += new EventHandler(this.SprachItemClicked);
            Chinese.Click += new EventHandler(this.SprachItemClicked);
            Dutch.Click += new EventHandler(this.SprachItemClicked);

            // If Init has not filled the culture table yet, every cached word and every menu label
            // set by UpdateLanguage is empty.
            InitWordList();
            // The parent form must already have a MainMenuStrip, or this line throws a
            // NullReferenceException.
            parentform.MainMenuStrip.Items.AddRange(new ToolStripItem[] { sprachItems });
            UpdateLanguage();
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so this may run only while the table is empty,
        /// as Init checks.
        /// </summary>
        private static void InitHashTable()
        {
            LangHash.Add("English", new System.Globalization.CultureInfo("en"));
            LangHash.Add("German", new System.Globalization.CultureInfo("de"));
            LangHash.Add("Spanish", new System.Globalization.CultureInfo("es"));
            LangHash.Add("French", new System.Globalization.CultureInfo("fr"));
            LangHash.Add("Italian", new System.Globalization.CultureInfo("it"));
            LangHash.Add("Portuguese", new System.Globalization.CultureInfo("pt"));
            LangHash.Add("Arabian", new System.Globalization.CultureInfo("ar"));
            LangHash.Add("Chinese", new System.Globalization.CultureInfo("zh-CN"));
            LangHash.Add("Dutch", new System.Globalization.CultureInfo("nl-NL"));
            LangHash.Add("Czech", new System.Globalization.CultureInfo("cs"));
            LangHash.Add("Danish", new System.Globalization.CultureInfo("da"));
            LangHash.Add("Estonian", new System.Globalization.CultureInfo("et"));
            LangHash.Add("Finnish", new System.Globalization.CultureInfo("fi"));
            LangHash.Add("Hungarian", new System.Globalization.CultureInfo("hu"));
            LangHash.Add("Indonesian", new System.Globalization.CultureInfo("id"));
            LangHash.Add("Norwegian", new System.Globalization.CultureInfo("no"));            
        }

        /// <summary>
        /// The culture table is filled before the word list because InitWordList reads through
        /// GetWord, which returns empty without it.
        /// </summary>
        public static void Init()
        {
            if (0 == LangHash.Count)
            {
                InitHashTable();
            }

            if( 0 == wordlist.Count )
            {
                InitWordList();
            }
        }

        private static void InitWordList()
        {
            wordlist.Clear();
            // The int cast lets the loop stop after enum value 967 inclusive; an id missing from
            // the resource still gets an entry, holding an empty string.
            for (LanguageIds id = LanguageIds.IDLA_SPRACHE; (int)id <= 967; id++)
            {
                StringBuilder currentLanguageString = new StringBuilder( GetWord(id) ); 
                wordlist.Add(currentLanguageString);
            }
        }

        public void InstallLanguageChangedCallback( LanguageChangedDelegate languageDelegate )
        {
            languagechangeddelegate = languageDelegate;
        }

        void SprachItemClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            // Setting the property first rebuilds the cached list and makes GetWord in
            // UpdateLanguage read the new language.
            LanguageType = (LanguageType)menuItem.Tag;
            Thread.CurrentThread.CurrentUICulture = (CultureInfo)LangHash[menuItem.Name.ToString()];

            // Without an installed callback the labels are not refreshed, although the language
            // and UI culture have already changed.
            if (null != languagechangeddelegate)
            {
                UpdateLanguage();
                languagechangeddelegate(LanguageType);
            }
        }

        public static string GetWord(LanguageIds languageId)
        {
            if (0 == LangHash.Count)
            {
                return string.Empty;
            }

            // Example: with German selected and IDLA_SPRACHE, culture name de gives
            // StartupPath\de\RennoMex.Language.resources.dll and resource
            // RennoMex.Language.WortListe.de.resources, and the entry keyed IDLA_SPRACHE is
            // returned.
            string languageIdString = languageId.ToString();
            string languageTypeString = LanguageType.ToString();
            string languageString = LangHash[languageTypeString].ToString();

            string dllName = Application.StartupPath + @"\" + languageString + @"\RennoMex.Language.resources.dll";
            // The assembly and resource are opened on every call and the entries are scanned
            // linearly, so InitWordList repeats this work for each id.
            Assembly asm = Assembly.LoadFrom( dllName );
            Stream stream = asm.GetManifestResourceStream("RennoMex.Language.WortListe." + languageString + ".resources");

            ResourceReader reader = new ResourceReader(stream);
            
            foreach (DictionaryEntry entry in reader)
            {
                if (entry.Key.ToString() == languageIdString)
                {
                    return entry.Value.ToString();
                }
            }

            // A missing key yields an empty string rather than an error.
            return string.Empty;
        }

        public static Byte[] StrToByteArray(string str)
        {
            // ASCIIEncoding replaces characters outside 0 to 127 with a question mark.
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        public static void GetLanguageString( int languageId, IntPtr expressionBuffer )
        {
            // languageId is 1-based: 1 reads wordlist[0], and values up to Count pass this check.
            if (wordlist.Count < languageId)
            {
                throw new System.ArgumentOutOfRangeException("languageId", "Index exceeds Language WordList Size");
            }

            StringBuilder word = (StringBuilder)wordlist[languageId - 1];

            // create array big enough to hold string and Terminating 0 (like c-Strings)
            byte[] charBuffer = new byte[word.Length + 1];

            for (int index = 0; index < word.Length; index++ )
            {   // string is build from UTF16 char not from byte -> "hard-type-cast" to byte (ASCII) 
                // Only the low byte survives, so U+00E4 becomes 0xE4, while characters above
                // U+00FF lose their high byte.
                charBuffer[index] = (byte)word[index];
            }
            charBuffer[word.Length] = 0;  // add terminating 0

            // copy array (e.g.: Marshal.Copy can't copy strings correct!
            Marshal.Copy(charBuffer, 0, expressionBuffer, charBuffer.Length);
        }

        public void UpdateLanguage()
        {
            // Labels are fetched in the current language, so the language names appear translated
            // into it.
            English.Text = GetWord(LanguageIds.IDLA_ENGLISCH);
            German.Text = GetWord(LanguageIds.IDLA_DEUTSCH);
            French.Text = GetWord(LanguageIds.IDLA_FRANZOESISCH);
            Italian.Text = GetWord(LanguageIds.IDLA_ITALIENISCH);
            Spanish.Text = GetWord(LanguageIds.IDLA_SPANISCH);
            Dutch.Text = GetWord(LanguageIds.IDLA_HOLLAENDISCH);
            Chinese.Text = GetWord(LanguageIds.IDLA_CHINESISCH);

            this.sprachItems.Text = GetWord(LanguageIds.IDLA_SPRACHE);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(Sprache));
            this.sprachMenu = new System.Windows.Forms.MenuStrip();
            this.sprachItems = new System.Windows.Forms.ToolStripMenuItem();
            this.English = new System.Windows.Forms.ToolStripMenuItem();
            this.German = new System.Windows.Forms.ToolStripMenuItem();
            this.Spanish = new System.Windows.Forms.ToolStripMenuItem();
            this.French = new System.Windows.Forms.ToolStripMenuItem();
            this.Italian = new System.Windows.Forms.ToolStripMenuItem();
            this.Dutch = new System.Windows.Forms.ToolStripMenuItem();
            this.Chinese = new System.Windows.Forms.ToolStripMenuItem();
            this.Resouces = new System.Windows.Forms.ToolStripMenuItem();
            this.sprachMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // sprachMenu
            // 
            this.sprachMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sprachItems});
            resources.ApplyResources(this.sprachMenu, "sprachMenu");
            this.sprachMenu.Name = "sprachMenu";
            this.sprachMenu.Tag = "NoLanguage";
            // 
            // sprachItems
            // 
            this.sprachItems.CheckOnClick = true;
            this.sprachItems.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.English,
            this.German,
            this.Spanish,
            this.French,
            this.Italian,
            this.Dutch,
            this.Chinese});
            this.sprachItems.Name = "sprachItems";
            resources.ApplyResources(this.sprachItems, "sprachItems");
            // 
            // English
            // 
            this.English.Name = "English";
            resources.ApplyResources(this.English, "English");
            // 
            // German
            // 
            this.German.Name = "German";
            resources.ApplyResources(this.German, "German");
            // 
            // Spanish
            // 
            this.Spanish.Name = "Spanish";
            resources.ApplyResources(this.Spanish, "Spanish");
            // 
            // French
            // 
            this.French.Name = "French";
            resources.ApplyResources(this.French, "French");
            // 
            // Italian
            // 
            this.Italian.Name = "Italian";
            resources.ApplyResources(this.Italian, "Italian");
            // 
            // Dutch
            // 
            this.Dutch.Name = "Dutch";
            resources.ApplyResources(this.Dutch, "Dutch");
            // 
            // Chinese
            // 
            this.Chinese.Name = "Chinese";
            resources.ApplyResources(this.Chinese, "Chinese");
            // 
            // Resouces
            // 
            this.Resouces.Name = "Resouces";
            resources.ApplyResources(this.Resouces, "Resouces");

        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem Dutch;
        private System.Windows.Forms.ToolStripMenuItem Italian;
        private System.Windows.Forms.ToolStripMenuItem French;
        private System.Windows.Forms.ToolStripMenuItem Spanish;
        private System.Windows.Forms.ToolStripMenuItem German;
        private System.Windows.Forms.ToolStripMenuItem English;
        /// <summary>
        /// This drop-down holds the language items and is the one the constructor adds to the
        /// parent form's main menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem sprachItems;
        private System.Windows.Forms.MenuStrip sprachMenu;
        private IContainer components;
        private ToolStripMenuItem Chinese;
        private ToolStripMenuItem Resouces;
	}
}
