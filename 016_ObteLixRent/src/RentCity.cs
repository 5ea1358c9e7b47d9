/*
 * Reads city records from the Sales_ProjectCity table into DataTable objects through
 * DataSource.Query. One method returns every row whose CityKind is 2, and the other returns the
 * rows whose ParentID appears in a comma-separated list of IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Rent
{
    public class RentCity
    {
        /// <summary>
        /// 获取商圈数据。
        /// </summary>
        public DataTable GetDistrict()
        {
            string strSql = "select * from Sales_ProjectCity where CityKind = 2";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取板块数据。
        /// </summary>
        /// <param name="ids">父类ID集</param>
        public DataTable GetArea(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string id in (ids ?? string.Empty).Split(','))
            {
                long value;
                // Spaces and single quotes are trimmed from both ends, and only tokens that parse
                // as long are kept and rewritten from the parsed value, so "'12', 007,x" yields 12
                // and 7.
                if (long.TryParse(id.Trim(' ', '\''), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            string strSql = string.Format("select * from Sales_ProjectCity where ParentID in({0})", string.Join(",", idList));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
