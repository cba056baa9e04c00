/*
 * A mutable holder that bundles a database connection, a command, its command text and the factory
 * object, so they can be passed to data routines as one object. DataCsv and UpdateDataBase read
 * its Connection and Factory.
 */
namespace RennoMex.Data
{
    using System.Data.Common;

    public class FactoryInterface
    {
        private DbConnection connection;
        private DbCommand command;
        private DataBaseFactory factory;
        private string commandtext;
        /// <summary>
        /// DataCsv treats this connection's DataSource as the folder that holds the CSV files, and
        /// UpdateDataBase opens and closes it.
        /// </summary>
        public DbConnection Connection
        {
            get
            {
                return this.connection;
            }
            set
            {
                this.connection = value;
            }
        }
        public DbCommand Command
        {
            get
            {
                return this.command;
            }
            set
            {
                this.command = value;
            }
        }
        public DataBaseFactory Factory
        {
            get
            {
                return this.factory;
            }
            set
            {
                this.factory = value;
            }
        }
        public string CommandText
        {
            get
            {
                return this.commandtext;
            }
            set
            {
                this.commandtext = value;
            }
        }
    }
}
