// Used by start.sh: writes the program's own database settings file (AnalyzerPath's
// DatabaseSetting.Xml, through the program's DataBaseSettings class) so that the program uses the
// local MariaDB through the MySql_Odbc provider. An existing settings file is left as it is.
// Build: mcs -r:RennoMex.CommonLib.dll -r:RennoMex.Data.dll -r:System.Windows.Forms dbsettings.cs
using System.IO;
using RennoMex.CommonLib;
using RennoMex.Data;

static class DbSettings
{
    static void Main()
    {
        AnalyzerPath.CreateAplicationDirectories();
        if (File.Exists(AnalyzerPath.DatabaseSettingFile))
            return;
        DataBaseSettings settings = new DataBaseSettings();
        settings.ProviderType = ProviderTypeEnum.MySql_Odbc;
        settings.DataSource = "localhost";
        settings.DataBaseName = "tellaria";
        settings.User = "tellaria";
        settings.PassWord = "tellaria";
        settings.SaveXmlFile(AnalyzerPath.DatabaseSettingFile);
    }
}
