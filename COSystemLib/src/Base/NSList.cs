using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace COSystemLib.Base
{
    /// <summary>
    /// A list of entities filled from a table: each row becomes one T, each column goes to the
    /// public property or field of the same name (case ignored), converted to its type.
    /// </summary>
    [Serializable]
    public class NSList<T> : List<T> where T : new()
    {
        public NSList()
        {
        }

        public NSList(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                Add(RowMapper.ToEntity<T>(row));
            }
            RecodeCount = Count;
        }

        /// <summary>The rows given (as DataTable.Select finds them), one entity each.</summary>
        public NSList(DataRow[] rows)
        {
            if (rows == null)
            {
                return;
            }
            foreach (DataRow row in rows)
            {
                Add(RowMapper.ToEntity<T>(row));
            }
            RecodeCount = Count;
        }

        /// <summary>The number of records in all, which a paged query may set above Count.</summary>
        public int RecodeCount { get; set; }

        /// <summary>
        /// Only the rows from beginIndex to endIndex (1-based, both included) become entities;
        /// RecodeCount is the number of rows in all.
        /// </summary>
        public NSList(DataTable dt, int beginIndex, int endIndex)
        {
            if (dt == null)
            {
                return;
            }
            for (int i = Math.Max(beginIndex, 1); i <= endIndex && i <= dt.Rows.Count; i++)
            {
                Add(RowMapper.ToEntity<T>(dt.Rows[i - 1]));
            }
            RecodeCount = dt.Rows.Count;
        }
    }

    /// <summary>Fills an entity from a row: each non-null column onto the property (or public field) of that name.</summary>
    public static class RowMapper
    {
        public static T ToEntity<T>(DataRow row) where T : new()
        {
            T entity = new T();
            Type type = typeof(T);
            foreach (DataColumn column in row.Table.Columns)
            {
                object value = row[column];
                if (value == DBNull.Value)
                {
                    continue;
                }
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                PropertyInfo property = type.GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance) ?? type.GetProperty(column.ColumnName, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(entity, ChangeType(value, property.PropertyType), null);
                    continue;
                }
                FieldInfo field = type.GetField(column.ColumnName, flags);
                if (field != null)
                {
                    field.SetValue(entity, ChangeType(value, field.FieldType));
                }
            }
            return entity;
        }

        public static object ChangeType(object value, Type target)
        {
            Type type = Nullable.GetUnderlyingType(target) ?? target;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            }
            if (type == typeof(Guid))
            {
                return new Guid(value.ToString());
            }
            try
            {
                return Convert.ChangeType(value, type);
            }
            catch (Exception)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// The property of that name; where an entity declares one that a base class also has
        /// (ID, CreateDateTime of NSEntityBase), the one nearest the entity.
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name, BindingFlags flags)
        {
            try
            {
                return type.GetProperty(name, flags);
            }
            catch (AmbiguousMatchException)
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    PropertyInfo property = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                    if (property != null)
                    {
                        return property;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The public property of that name (case ignored); where a class hides a property of its
        /// base (an entity's own ID over NSEntityBase.ID), the most derived one.
        /// </summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
