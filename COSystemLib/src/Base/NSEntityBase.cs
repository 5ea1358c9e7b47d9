using System;

namespace COSystemLib.Base
{
    /// <summary>The base of the entities that NSList fills from rows.</summary>
    [Serializable]
    public class NSEntityBase
    {
        /// <summary>The ID column of the row.</summary>
        public long ID { get; set; }

        /// <summary>When the row was created.</summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>Sets each public property of entity that a column of the row names (case ignored), converted to its type.</summary>
        public void FillPropertyValueAuto<T>(System.Data.DataRow row, T entity)
        {
            System.Type type = entity.GetType();
            foreach (System.Data.DataColumn column in row.Table.Columns)
            {
                object value = row[column];
                if (value == System.DBNull.Value)
                {
                    continue;
                }
                System.Reflection.PropertyInfo property = RowMapper.FindProperty(type, column.ColumnName);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(entity, RowMapper.ChangeType(value, property.PropertyType), null);
                }
            }
        }

        public long CreateUserID { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateDateTime { get; set; }

        /// <summary>The remark (Remark column) of the row.</summary>
        public string Remark { get; set; }
    }
}
