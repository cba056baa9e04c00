using System;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using RennoMex.Data;

namespace RennoMex.Tests
{
    /// <summary>
    /// A MariaDB database of a test's own on the local server (user tellaria, started by .ci/setup),
    /// reached over the MySql_Odbc provider as the program reaches it. Name databases after the
    /// part (for example "data_write") so tests of different parts do not meet.
    /// </summary>
    public static class TestDataBase
    {
        public const string User = "tellaria";
        public const string PassWord = "tellaria";
        private const string ServerConnection = "DRIVER={MySQL ODBC 3.51 Driver};server=localhost;uid=" + User + ";password=" + PassWord + ";";

        /// <summary>
        /// Creates the database empty, dropping an earlier one of that name, and returns the
        /// DataBaseSettings that name it.
        /// </summary>
        public static DataBaseSettings Create(string name)
        {
            Drop(name);
            Execute("CREATE DATABASE `" + name + "`");
            DataBaseSettings settings = new DataBaseSettings();
            settings.ProviderType = ProviderTypeEnum.MySql_Odbc;
            settings.User = User;
            settings.PassWord = PassWord;
            settings.DataBaseName = name;
            return settings;
        }

        public static void Drop(string name)
        {
            // Only plain names are joined into the SQL.
            if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$"))
                throw new ArgumentException("database name", name);
            Execute("DROP DATABASE IF EXISTS `" + name + "`");
        }

        private static void Execute(string sql)
        {
            using (OdbcConnection connection = new OdbcConnection(ServerConnection))
            {
                connection.Open();
                using (OdbcCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

    }
}
