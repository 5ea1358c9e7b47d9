using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;

namespace COSystemLib
{
    /// <summary>
    /// The base of the paged list queries: a subclass defines the parts of its SQL (the key select,
    /// the data select, from and joins, where, order) and turns the search condition of its page into
    /// the where part.
    /// </summary>
    public abstract class PaginationQuery
    {
        private static readonly Regex StandardName = new Regex(@"^([A-Za-z][A-Za-z0-9]*)_([sind])([A-Za-z][A-Za-z0-9]*)_(e|ne|l|more|less)$");

        protected string BusinessKey = string.Empty;
        protected string SelectKeySql = string.Empty;
        protected string SelectDataSql = string.Empty;
        protected string FromAndJoinSql = string.Empty;
        protected string WhereSql = string.Empty;
        protected string OrderSql = string.Empty;

        public void DefineBusinessKey(string businessKey)
        {
            BusinessKey = businessKey;
        }

        public void DefineSelectKeySql(string selectKeySql)
        {
            SelectKeySql = selectKeySql;
        }

        public void DefineSelectDataSql(string selectDataSql)
        {
            SelectDataSql = selectDataSql;
        }

        public void DefineFromAndJoinSql(string fromAndJoinSql)
        {
            FromAndJoinSql = fromAndJoinSql;
        }

        public void DefineWhereSql(string whereSql)
        {
            WhereSql = whereSql;
        }

        public void DefineOrderSql(string orderSql)
        {
            OrderSql = orderSql;
        }

        /// <summary>Adds the page's search condition to the where part.</summary>
        public virtual void SetWhereSql(string BindCondition)
        {
            Hashtable values;
            WhereSql += GetStandardWhereSql(BindCondition, out values);
        }

        /// <summary>
        /// Reads a search condition "Name=Value&amp;Name=Value" (values URL-encoded) into ConditionValues
        /// (every name with a non-empty value) and gives the SQL of the standard names: a name
        /// alias_tColumn_op, t the type (s text, i integer, n number, d date) and op the comparison
        /// (e =, ne &lt;&gt;, l like, more &gt;=, less &lt;=), gives " and alias.Column op value". Other
        /// names are left to the subclass.
        /// </summary>
        protected string GetStandardWhereSql(string BindCondition, out Hashtable ConditionValues)
        {
            ConditionValues = new Hashtable();
            string sql = string.Empty;
            foreach (string pair in (BindCondition ?? string.Empty).Split('&'))
            {
                int at = pair.IndexOf('=');
                if (at <= 0)
                {
                    continue;
                }
                string name = pair.Substring(0, at).Trim();
                string value = HttpUtility.UrlDecode(pair.Substring(at + 1)).Trim();
                if (value.Length == 0)
                {
                    continue;
                }
                ConditionValues[name] = value;
                Match m = StandardName.Match(name);
                if (!m.Success)
                {
                    continue;
                }
                string literal;
                switch (m.Groups[2].Value)
                {
                    case "i":
                        long l;
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                        {
                            continue;
                        }
                        literal = l.ToString(CultureInfo.InvariantCulture);
                        break;
                    case "n":
                        decimal d;
                        if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out d))
                        {
                            continue;
                        }
                        literal = d.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        literal = m.Groups[4].Value == "l" ? "'%" + value.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%'" : "'" + value.Replace("'", "''") + "'";
                        break;
                }
                string column = m.Groups[1].Value + "." + m.Groups[3].Value;
                switch (m.Groups[4].Value)
                {
                    case "e":
                        sql += " and " + column + " = " + literal + "\r\n";
                        break;
                    case "ne":
                        sql += " and " + column + " <> " + literal + "\r\n";
                        break;
                    case "l":
                        sql += " and " + column + " like " + literal + "\r\n";
                        break;
                    case "more":
                        sql += " and " + column + " >= " + literal + "\r\n";
                        break;
                    case "less":
                        sql += " and " + column + " <= " + literal + "\r\n";
                        break;
                }
            }
            return sql;
        }
    }
}
