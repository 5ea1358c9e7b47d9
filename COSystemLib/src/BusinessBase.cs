using System.Collections.Generic;
using System.Data.SqlClient;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>The base of the business classes.</summary>
    public class BusinessBase
    {
        public enum OperatorType
        {
            Add,
            ADD,
            Edit,
            Delete,
            Query,
            del,
            Update,
            Insert,
            insert,
            update,
            DELETE,
            UPDATE,
            delete
        }

        public enum LoggerType
        {
            NO,
            YES,
            None,
            Add,
            AddRoleInfo,
            Write,
            BillOperator,
            LOG
        }

        private string tableName;

        /// <summary>The table the business class writes.</summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        private readonly BusinessParameterList parameters = new BusinessParameterList();

        public BusinessBase()
        {
        }

        /// <summary>A business class over one table, which submit writes.</summary>
        public BusinessBase(string TableName)
        {
            tableName = TableName;
        }

        /// <summary>The columns (as @Column) and conditions of the next submit.</summary>
        public BusinessParameterList Parameters
        {
            get { return parameters; }
        }

        public int submit(OperatorType operatorType)
        {
            return submit(operatorType, LoggerType.NO);
        }

        /// <summary>
        /// Writes the table with Parameters: Add inserts the columns, Edit/Update sets the columns
        /// where the conditions hold, Delete/del deletes where they hold; each gives 100. A failure
        /// gives its negative code. The parameters and conditions are cleared afterwards; a logger
        /// type other than NO and None writes the statement to the operation log.
        /// </summary>
        public int submit(OperatorType operatorType, LoggerType loggerType)
        {
            return Submit(operatorType, loggerType, false, null);
        }

        /// <summary>As submit; with identity an Add gives the new row's ID in place of 100; the values of the conditions come in conditionParameters.</summary>
        private int Submit(OperatorType operatorType, LoggerType loggerType, bool identity, ParameterList conditionParameters)
        {
            List<string> columns = new List<string>();
            foreach (SqlParameter p in parameters.Items)
            {
                columns.Add(p.ParameterName.TrimStart('@'));
            }
            string where = " Where 1=1 " + string.Join(" ", parameters.Conditions.ToArray());
            string sql;
            switch (operatorType)
            {
                case OperatorType.Add:
                case OperatorType.ADD:
                case OperatorType.Insert:
                case OperatorType.insert:
                    sql = "Insert Into " + tableName + " ([" + string.Join("],[", columns.ToArray()) + "]) Values (@" + string.Join(",@", columns.ToArray()) + ")" + (identity ? " Select Convert(int, SCOPE_IDENTITY())" : "");
                    break;
                case OperatorType.Edit:
                case OperatorType.Update:
                case OperatorType.update:
                case OperatorType.UPDATE:
                    List<string> sets = columns.ConvertAll(c => "[" + c + "]=@" + c);
                    sql = "Update " + tableName + " Set " + string.Join(",", sets.ToArray()) + where;
                    break;
                case OperatorType.Delete:
                case OperatorType.del:
                case OperatorType.DELETE:
                case OperatorType.delete:
                    sql = "Delete " + tableName + where;
                    break;
                default:
                    parameters.Clear();
                    return 0;
            }
            ParameterList pl = new ParameterList();
            foreach (SqlParameter p in parameters.Items)
            {
                pl.addParameter(p.ParameterName, p.SqlDbType, p.Size, p.Value);
            }
            if (conditionParameters != null)
            {
                foreach (SqlParameter p in conditionParameters.Items)
                {
                    pl.addParameter(p.ParameterName, p.SqlDbType, p.Size, p.Value);
                }
            }
            parameters.Clear();
            int result;
            if (identity && sql.StartsWith("Insert"))
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                result = rc.Code < 0 ? rc.Code : (dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0);
            }
            else
            {
                result = DataSource.Execute(sql, pl).Code;
            }
            if (loggerType != LoggerType.NO && loggerType != LoggerType.None && result >= 0)
            {
                new SystemOperationLog().add(sql);
            }
            return result;
        }

        /// <summary>
        /// As submit, with the columns of a table (key: column, value: its value) and a condition (" And ...",
        /// none where empty) whose values come in conditionParameters; an Add gives the new row's ID.
        /// </summary>
        public int submit(OperatorType operatorType, System.Collections.Hashtable columns, string condition, ParameterList conditionParameters = null)
        {
            foreach (System.Collections.DictionaryEntry column in columns)
            {
                parameters.addParameter("@" + column.Key.ToString().TrimStart('@'), column.Value);
            }
            if (!string.IsNullOrEmpty(condition))
            {
                parameters.addConditions(string.Empty, condition);
            }
            return Submit(operatorType, LoggerType.NO, true, conditionParameters);
        }

    }

    /// <summary>The column values and the conditions that BusinessBase.submit writes with.</summary>
    public class BusinessParameterList
    {
        internal readonly List<SqlParameter> Items = new List<SqlParameter>();

        internal readonly List<string> Conditions = new List<string>();

        /// <summary>A column value, named @Column.</summary>
        public void addParameter(string name, object value)
        {
            Items.Add(new SqlParameter(name, value ?? System.DBNull.Value));
        }

        /// <summary>A column value of the given SQL type, named @Column.</summary>
        public void addParameter(string name, System.Data.SqlDbType type, int size, object value)
        {
            SqlParameter p = new SqlParameter(name, type);
            if (size > 0)
            {
                p.Size = size;
            }
            p.Value = value ?? System.DBNull.Value;
            Items.Add(p);
        }

        /// <summary>A condition, joined to the others by logic (AND, OR).</summary>
        public void addConditions(string logic, string condition)
        {
            Conditions.Add(logic + " " + condition);
        }

        internal void Clear()
        {
            Items.Clear();
            Conditions.Clear();
        }
    }
}
