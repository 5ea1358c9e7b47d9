using System;
using System.Data;
using System.Reflection;
using COSystemLib.Base;

namespace COSystemLib.Business
{
    /// <summary>Reads workflow entities from their table (the entity's TableName) by the caller's condition and order.</summary>
    public class ObjectFactory
    {
        /// <summary>The first row of the entity's table that the condition (its values in pl) finds in that order, as the entity; null where none.</summary>
        public object GetObject(Type type, string where, string order, ParameterList pl = null)
        {
            FieldInfo table = type.GetField("TableName", BindingFlags.Public | BindingFlags.Static);
            string sql = "Select Top 1 * From " + table.GetValue(null) + " WITH(NOLOCK) Where " + where
                + (string.IsNullOrEmpty(order) ? "" : " Order By " + order);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            object entity = Activator.CreateInstance(type);
            foreach (DataColumn column in dt.Columns)
            {
                PropertyInfo property = RowMapper.FindProperty(type, column.ColumnName);
                if (property != null && property.CanWrite && dt.Rows[0][column] != DBNull.Value)
                {
                    property.SetValue(entity, RowMapper.ChangeType(dt.Rows[0][column], property.PropertyType), null);
                }
            }
            return entity;
        }
    }
}
