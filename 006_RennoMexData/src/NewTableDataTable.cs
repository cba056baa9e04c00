using System.Data;

namespace RennoMex.Data
{
    /// <summary>
    /// Defines a delegate function to create new table
    /// </summary>
    /// <param name="tableinfo">The table informtions</param>
    /// <returns>A new datatable</returns>
    public delegate DataTable NewDeviceDataTable(TableInfo tableinfo);
}
