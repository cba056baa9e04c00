namespace RennoMex.Data.MySql
{
    using System.Data;
    using System.Data.Common;
    using global::MySql.Data.MySqlClient;

    /// <summary>
    /// The connection of the MySql provider. DataBaseFactory creates it by type name through
    /// MySqlAssemblyFactory, so RennoMex.Data needs no reference to MySql.Data. Every call goes to
    /// the MySqlConnection it holds; its commands are MySqlCommands on that connection.
    /// </summary>
    public class OurSqlConnection : DbConnection
    {
        /// <summary>
        /// Each wrapper owns exactly one MySqlConnection, created with it; the connection string is
        /// set later through ConnectionString.
        /// </summary>
        private MySqlConnection connection = new MySqlConnection();

        public override string ConnectionString
        {
            get { return this.connection.ConnectionString; }
            set { this.connection.ConnectionString = value; }
        }

        public override string Database
        {
            get { return this.connection.Database; }
        }

        public override string DataSource
        {
            get { return this.connection.DataSource; }
        }

        public override string ServerVersion
        {
            get { return this.connection.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return this.connection.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            this.connection.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            this.connection.Open();
        }

        public override void Close()
        {
            this.connection.Close();
        }

        public override DataTable GetSchema()
        {
            return this.connection.GetSchema();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return this.connection.GetSchema(collectionName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The transaction returned is the inner connection's own and is not wrapped.
            return this.connection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            // The command's Connection is the inner MySqlConnection, not this wrapper. Code that
            // compares a command's connection with this object will see two different objects.
            return this.connection.CreateCommand();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the wrapper disposes the inner connection, so it cannot be reused
                // afterwards.
                this.connection.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
