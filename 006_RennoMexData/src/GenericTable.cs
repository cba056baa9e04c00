/*
 * Holds a table name and a list of value columns with differing element types. The list starts
 * empty, and nothing here exposes or fills it.
 */
namespace RennoMex.Data
{
   using System.Collections.Generic;

    public class GenericTable
    {
        private string tablename;
        private List<IValueList> columns;

        public string TableName
        {
            get
            {
                return tablename;
            }
            set
            {
                tablename = value;
            }
        }

        public GenericTable()
        {
            columns = new List<IValueList>();
        }
    }
}
