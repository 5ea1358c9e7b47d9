/*
 * Describes the source of a paged list query: a table and its alias, an optional column list,
 * computed extra columns, join items and a raw condition. GetColumns and GetJoin render these as
 * SQL fragments that CommonDao.GetList inserts into its SELECT and FROM text. Every value here
 * ends up as literal SQL.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ObteLix.Project.Common
{
    public class CommonTable
    {
        public string TableName
        {
            get
            {
                return this.tableName;
            }
        }

        
        public string TableCondition
        {
            get
            {
                return this.tableCondition;
            }
        }
        
        public string[] Columns { get; set; }

        public string Prefix { get; set; }

        public Dictionary<string, string> OtherColumns { get; set; }

        public List<JoinItem> Join { get; set; }

        private string tableName = string.Empty;

        private string tableCondition = string.Empty;

        public CommonTable(string tableName, string tableCondition)
        {
            this.tableName = tableName;
            // The alias defaults to the table name, giving "FROM T as T" and columns written as
            // T.col.
            this.Prefix = tableName;
            this.tableCondition = tableCondition;
            this.OtherColumns = new Dictionary<string, string>();
            this.Join = new List<JoinItem>();
        }

        /// <summary>
        /// For example, Prefix "p", Columns {"ID","Name"} and OtherColumns {"City": "c.Name"} give
        /// "p.ID,p.Name,c.Name AS City". With null or empty Columns, "p.*" is used instead, so the
        /// list is never empty.
        /// </summary>
        public string GetColumns()
        {
            string columns = string.Empty;
            if (this.Columns != null)
            {
                foreach (string col in Columns)
                   columns += string.Format("{0}.{1},",Prefix, col);
            }

            if (columns.Length == 0)
                columns = Prefix + ".*,";

            foreach (string key in this.OtherColumns.Keys)
                columns += string.Format("{0} AS {1},", this.OtherColumns[key], key);

            columns = columns.TrimEnd(',');
            return columns;
        }

        /// <summary>
        /// Each item renders as "&lt;JoinType name&gt; JOIN table ON condition ", e.g. "Left JOIN
        /// T2 t ON t.ID=p.TID ". With no items, the result is empty.
        /// </summary>
        public string GetJoin()
        {
            string join = string.Empty;
            foreach (JoinItem item in Join)
            {
                join += string.Format("{0} JOIN {1} ON {2} ", item.JoinType.ToString(), item.TableName, item.Condition);
            }

            return join;
        }
    }

    public class JoinItem
    {
        public string TableName { get; set; }

        public string Condition { get; set; }

        public JoinType JoinType { get; set; }

        /// <summary>
        /// Defaults to a left join.
        /// </summary>
        public JoinItem(string tableName, string condition)
            : this(tableName, condition, JoinType.Left)
        { }

        public JoinItem(string tableName, string condition, JoinType joinType)
        {
            this.TableName = tableName;
            this.Condition = condition;
            this.JoinType = joinType;
        }
    }
}
