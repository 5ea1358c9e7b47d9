namespace COSystemLib
{
    /// <summary>The base of the business classes.</summary>
    public class BusinessBase
    {
        public enum OperatorType
        {
            Add,
            Edit,
            Delete,
            Query,
            Insert,
            Update,
            insert,
            update,
            DELETE,
            UPDATE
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
    

        public BusinessBase(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>The table the business class writes.</summary>
        public string TableName { get; set; }

        private Base.ParameterList parameters = new Base.ParameterList();

        /// <summary>
        /// The columns of the next submit: each parameter "@Name" is the column Name; the
        /// conditions (addConditions) choose the rows an update or delete touches.
        /// </summary>
        public Base.ParameterList Parameters
        {
            get { return parameters; }
        }

        public int submit(OperatorType operatorType)
        {
            return submit(operatorType, LoggerType.NO);
        }

        /// <summary>
        /// Inserts, updates or deletes rows of TableName from Parameters, then clears them.
        /// Gives 100 when the statement ran, or the failure code of DataSource (an update or
        /// delete without conditions is refused with -1; a query writes nothing and gives 100).
        /// </summary>
        public int submit(OperatorType operatorType, LoggerType loggerType)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            string where = parameters.Conditions.Trim();
            if (where.StartsWith("AND ", System.StringComparison.OrdinalIgnoreCase))
            {
                where = where.Substring(4);
            }
            else if (where.StartsWith("OR ", System.StringComparison.OrdinalIgnoreCase))
            {
                where = where.Substring(3);
            }
            switch (operatorType)
            {
                case OperatorType.Add:
                case OperatorType.Insert:
                case OperatorType.insert:
                    {
                        System.Collections.Generic.List<string> columns = new System.Collections.Generic.List<string>();
                        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
                        foreach (System.Data.SqlClient.SqlParameter p in parameters.Items)
                        {
                            columns.Add("[" + p.ParameterName.TrimStart('@') + "]");
                            values.Add(p.ParameterName);
                        }
                        sql.Append("insert into " + TableName + " (" + string.Join(",", columns.ToArray()) + ") values (" + string.Join(",", values.ToArray()) + ")");
                        break;
                    }
                case OperatorType.Edit:
                case OperatorType.Update:
                case OperatorType.update:
                case OperatorType.UPDATE:
                    {
                        System.Collections.Generic.List<string> sets = new System.Collections.Generic.List<string>();
                        foreach (System.Data.SqlClient.SqlParameter p in parameters.Items)
                        {
                            sets.Add("[" + p.ParameterName.TrimStart('@') + "]=" + p.ParameterName);
                        }
                        if (where.Length == 0 || sets.Count == 0)
                        {
                            Reset();
                            return -1;
                        }
                        sql.Append("update " + TableName + " set " + string.Join(",", sets.ToArray()) + " where " + where);
                        break;
                    }
                case OperatorType.Delete:
                case OperatorType.DELETE:
                    if (where.Length == 0)
                    {
                        Reset();
                        return -1;
                    }
                    sql.Append("delete from " + TableName + " where " + where);
                    break;
                default:
                    Reset();
                    return 100;
            }
            Base.ReturnCode rc = DataSource.Execute(sql.ToString(), parameters);
            Reset();
            return rc.Code < 0 ? rc.Code : 100;
        }

        private void Reset()
        {
            parameters = new Base.ParameterList();
        }
    }
}
