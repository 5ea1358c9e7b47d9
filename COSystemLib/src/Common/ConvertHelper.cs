/*
 * Turns query results into lists of T. The table, data-set and row-array overloads each start an
 * empty list and pass every row to the single-row overload, which hands it to RowMapper.ToEntity.
 * A null input gives an empty list, not null.
 */
using System.Collections.Generic;
using System.Data;

namespace COSystemLib.Common
{
    /// <summary>
    /// 把查询结果的行按列名填到实体的同名属性(或公共字段)上
    /// </summary>
    public class ConvertHelper<T> where T : new()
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
        /// 数据集的第一个表转实体列表；没有表时得到空列表
        /// </summary>
        public static List<T> FillModel(DataSet ds)
        {
            // Only Tables[0] is read; a null set or one with no tables reaches the table
            // overload's null check and gives an empty list.
            return FillModel(ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0]);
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
            // A null row, such as a null element of the array, still yields an entity, one holding
            // T's defaults.
            return row == null ? new T() : COSystemLib.Base.RowMapper.ToEntity<T>(row);
        }
    }
}
