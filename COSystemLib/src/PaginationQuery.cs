using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Web;

namespace COSystemLib
{
    /// <summary>
    /// Base of the paged list queries. A subclass defines the pieces of its SQL (key select, data
    /// select, from/join, where, order, and optionally a CTE and a temp table) and turns the bound
    /// condition of the page into where text in SetWhereSql.
    /// The bound condition is "key￡value§key￡value...". A key of the form alias_tField_op
    /// (t: s string, i integer, n number, d date; op: e equal, l like, more from, less to, ne not
    /// equal) becomes " and alias.Field op value"; every key, standard or not, is also handed back
    /// in the hashtable for the subclass's own conditions.
    /// </summary>
    public class PaginationQuery
    {
        protected string BusinessKey = string.Empty;
        protected string SelectKeySql = string.Empty;
        protected string SelectDataSql = string.Empty;
        protected string NewSelectDataSql = string.Empty;
        protected string NewSelectDataSql2 = string.Empty;
        protected string FromAndJoinSql = string.Empty;
        protected string FromAndJoinSql2 = string.Empty;
        protected string WhereSql = string.Empty;
        protected string OrderSql = string.Empty;
        protected string CteSql = string.Empty;
        protected string TempTableSql = string.Empty;
        protected string UserID = string.Empty;
        protected string ManageDepartmentsID = string.Empty;

        private static readonly Regex StandardKey = new Regex(@"^([A-Za-z][A-Za-z0-9]*)_([sindSIND])([A-Za-z0-9_]+?)_(e|ne|l|more|less)$");

        public void DefineBusinessKey(string businessKey)
        {
            BusinessKey = businessKey;
        }

        public void DefineSelectKeySql(string sql)
        {
            SelectKeySql = sql;
        }

        public void DefineSelectDataSql(string sql)
        {
            SelectDataSql = sql;
        }

        public void DefineNewSelectDataSql(string sql)
        {
            NewSelectDataSql = sql;
        }

        public void DefineNewSelectDataSql2(string sql)
        {
            NewSelectDataSql2 = sql;
        }

        public void DefineFromAndJoinSql(string sql)
        {
            FromAndJoinSql = sql;
        }

        public void DefineFromAndJoinSql2(string sql)
        {
            FromAndJoinSql2 = sql;
        }

        public void DefineWhereSql(string sql)
        {
            WhereSql = sql;
        }

        public void DefineOrderSql(string sql)
        {
            OrderSql = sql;
        }

        public void DefineCteSql(string sql)
        {
            CteSql = sql;
        }

        public void DefineTempTableSql(string sql)
        {
            TempTableSql = sql;
        }

        public void SetUserID(string userID)
        {
            UserID = userID;
        }

        /// <summary>Adds the bound condition to the where text.</summary>
        public virtual void SetWhereSql(string BindCondition)
        {
            Hashtable ht;
            DefineWhereSql(WhereSql + GetStandardWhereSql(BindCondition, out ht));
        }

        /// <summary>Adds the bound condition to the where text of the merged-bill query.</summary>
        public virtual void SetWhereSqlPJ(string BindCondition)
        {
            SetWhereSql(BindCondition);
        }

        /// <summary>
        /// Where text (each piece starting with " and") for the standard keys of the bound
        /// condition; all keys with their values go into ConditionValue.
        /// </summary>
        public static string GetStandardWhereSql(string BindCondition, out Hashtable ConditionValue)
        {
            ConditionValue = new Hashtable();
            StringBuilder sql = new StringBuilder();
            if (string.IsNullOrEmpty(BindCondition))
            {
                return string.Empty;
            }
            foreach (string item in BindCondition.Split('§'))
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                int pos = item.IndexOf('￡');
                if (pos <= 0)
                {
                    continue;
                }
                string key = item.Substring(0, pos).Trim();
                string value = item.Substring(pos + 1);
                ConditionValue[key] = value;
                if (value.Length == 0)
                {
                    continue;
                }
                Match m = StandardKey.Match(key);
                if (!m.Success)
                {
                    continue;
                }
                string column = m.Groups[1].Value + "." + m.Groups[3].Value;
                string type = m.Groups[2].Value.ToLower();
                string op = m.Groups[4].Value;
                string literal;
                if (type == "i" || type == "n")
                {
                    decimal number;
                    if (!decimal.TryParse(value.Trim(), out number))
                    {
                        continue;
                    }
                    literal = number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    literal = "'" + EscapeSql(op == "l" ? "%" + value + "%" : value) + "'";
                }
                switch (op)
                {
                    case "e":
                        sql.Append(" and " + column + " = " + literal + "\r\n");
                        break;
                    case "ne":
                        sql.Append(" and " + column + " <> " + literal + "\r\n");
                        break;
                    case "l":
                        sql.Append(" and " + column + " like " + literal + "\r\n");
                        break;
                    case "more":
                        sql.Append(" and " + column + " >= " + literal + "\r\n");
                        break;
                    case "less":
                        if (type == "d")
                        {
                            sql.Append(" and " + column + " < dateadd(day, 1, " + literal + ")\r\n");
                        }
                        else
                        {
                            sql.Append(" and " + column + " <= " + literal + "\r\n");
                        }
                        break;
                }
            }
            return sql.ToString();
        }

        /// <summary>Text made safe inside a quoted SQL string.</summary>
        protected static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>The first column's values of the rows of one page, quoted and joined for IN(...).</summary>
        protected string GetStringArray(DataTable dt, int CurrPage, int PageRows)
        {
            return GetStringArray(dt, CurrPage, PageRows, null);
        }

        /// <summary>The named column's values of the rows of one page, quoted and joined for IN(...).</summary>
        protected string GetStringArray(DataTable dt, int CurrPage, int PageRows, string ColumnName)
        {
            List<string> values = new List<string>();
            if (dt != null && dt.Columns.Count > 0)
            {
                int column = string.IsNullOrEmpty(ColumnName) ? 0 : dt.Columns.IndexOf(ColumnName);
                int begin = Math.Max(CurrPage - 1, 0) * PageRows;
                int end = Math.Min(begin + PageRows, dt.Rows.Count);
                for (int i = begin; i < end && column >= 0; i++)
                {
                    values.Add("'" + EscapeSql(Convert.ToString(dt.Rows[i][column])) + "'");
                }
            }
            return values.Count == 0 ? "NULL" : string.Join(",", values.ToArray());
        }
        private static readonly Regex StandardName = new Regex(@"^([A-Za-z][A-Za-z0-9]*)_([sind])([A-Za-z][A-Za-z0-9]*)_(e|ne|l|more|less)$");
    }
}
