// Stand-in for the BelveNex platform SDK (namespace BelveNex.Plugins.Types): a host dataset.
using System.Data;

namespace BelveNex.Plugins.Types
{
    /// <summary>A dataset as the host keeps it: named columns and rows of values.</summary>
    public class DataSet
    {
        public DataSet() : this(new string[0])
        {
        }

        public DataSet(string[] columns)
        {
            Table = new DataTable();
            foreach (var column in columns)
            {
                Table.Columns.Add(column);
            }
        }

        public DataTable Table { get; }

        public DataColumnCollection Columns => Table.Columns;

        public DataRowCollection Rows => Table.Rows;

        public DataRow CreateRow(string[] values)
        {
            var row = Table.NewRow();
            row.ItemArray = values;
            return row;
        }
    }
}
