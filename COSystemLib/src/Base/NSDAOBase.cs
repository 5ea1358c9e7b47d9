using System.Data;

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

        /// <summary>Whether the user may delete the row; Code 100 lets the delete go ahead, a negative code refuses it.</summary>
        public virtual ReturnCode BeforeDeleteVerify(long id, long opUserID)
        {
            return new ReturnCode(100, string.Empty);
        }

        /// <summary>The row of TableName with that ID; null where there is none.</summary>
        public T Query<T>(long id) where T : new()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            DataSource.Query("select * from " + TableName + " where ID = @ID", pl, dt);
            return dt.Rows.Count > 0 ? RowMapper.ToEntity<T>(dt.Rows[0]) : default(T);
        }

        /// <summary>The rows of TableName that the condition (" and ...") keeps.</summary>
        public NSList<T> QueryByCondition<T>(string condition) where T : new()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from " + TableName + " where 1=1 " + condition, null, dt);
            return new NSList<T>(dt);
        }

        /// <summary>Deletes the rows of TableName where the condition holds.</summary>
        public ReturnCode Delete(string condition)
        {
            return DataSource.Execute("delete from " + TableName + " where " + condition, null);
        }

        /// <summary>Deletes the row with that ID once BeforeDeleteVerify lets it; a refusal comes back as it is.</summary>
        public ReturnCode Delete(long id, long opUserID)
        {
            ReturnCode verify = BeforeDeleteVerify(id, opUserID);
            if (verify.Code < 0)
            {
                return verify;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("delete from " + TableName + " where ID = @ID", pl);
        }
    }
}
