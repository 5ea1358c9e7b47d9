using System;

namespace COSystemLib.Base
{
    /// <summary>The base of the entities that NSList fills from rows.</summary>
    [Serializable]
    public class NSEntityBase
    {
        public long ID { get; set; }

        /// <summary>The ID column of the row.</summary>
        public long ID { get; set; }

        /// <summary>When the row was created.</summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>The remark (Remark column) of the row.</summary>
        public string Remark { get; set; }
    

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

        public DateTime CreateDateTime { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateDateTime { get; set; }
        /// <summary>The ID column of the row.</summary>
        public long ID { get; set; }

        /// <summary>When the row was created.</summary>
        public DateTime CreateDateTime { get; set; }
                System.Reflection.PropertyInfo property = type.GetProperty(column.ColumnName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    System.Type target = System.Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(entity, target.IsInstanceOfType(value) ? value
                        : target.IsEnum ? System.Enum.ToObject(target, value)
                        : System.Convert.ChangeType(value, target), null);
                }
            }
        }
    }
}
