namespace COSystemLib.Base
{
    /// <summary>The base of the data-access classes: the table each one serves.</summary>
    public class NSDAOBase
    {
        public string TableName { get; set; }

        public NSDAOBase()
        {
        }

        public NSDAOBase(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>The rows the last find read.</summary>
        public System.Data.DataTable Datatable { get; set; }

        /// <summary>A column of the first row found; "" when nothing was found.</summary>
        public object fieldByName(string fieldName)
        {
            if (Datatable == null || Datatable.Rows.Count == 0 || !Datatable.Columns.Contains(fieldName))
            {
                return string.Empty;
            }
            return Datatable.Rows[0][fieldName];
        }

        /// <summary>Reads the rows of a query into Datatable.</summary>
        protected ReturnCode find(string sql, ParameterList pl)
        {
            Datatable = new System.Data.DataTable();
            return DataSource.Query(sql, pl, Datatable);
        }
    }
}
