using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace SydeBex.BLL
{
    /// <summary>
    /// 把查询结果的行按列名填到实体的同名属性(或公共字段)上
    /// </summary>
    public static class ConvertHelper<T> where T : new()
    {
        /// <summary>
        /// 表转实体列表；表为空或null时得到空列表
        /// </summary>
        public static List<T> FillModel(DataTable dt)
        {
            List<T> list = new List<T>();
            if (dt == null)
            {
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                list.Add(FillModel(row));
            }
            return list;
        }

        /// <summary>
        /// 行数组(如 DataTable.Select 的结果)转实体列表
        /// </summary>
        public static List<T> FillModel(DataRow[] rows)
        {
            List<T> list = new List<T>();
            if (rows == null)
            {
                return list;
            }
            foreach (DataRow row in rows)
            {
                list.Add(FillModel(row));
            }
            return list;
        }

        /// <summary>
        /// 一行转一个实体：列名与属性名相同(不分大小写)且值不为DBNull时赋值
        /// </summary>
        public static T FillModel(DataRow row)
        {
            T model = new T();
            if (row == null)
            {
                return model;
            }
            Type type = typeof(T);
            foreach (DataColumn column in row.Table.Columns)
            {
                object value = row[column];
                if (value == null || value == DBNull.Value)
                {
                    continue;
                }
                PropertyInfo property = type.GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(model, ChangeType(value, property.PropertyType), null);
                    continue;
                }
                FieldInfo field = type.GetField(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field != null)
                {
                    field.SetValue(model, ChangeType(value, field.FieldType));
                }
            }
            return model;
        }

        private static object ChangeType(object value, Type targetType)
        {
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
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
            return Convert.ChangeType(value, type);
        }
    }
}
