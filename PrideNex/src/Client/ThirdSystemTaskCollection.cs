using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// To-dos that other systems push in (table ThirdSystemTasks, keyed by MessageID).
    /// </summary>
    public class ThirdSystemTaskCollection
    {
        /// <summary>
        /// Inserts one row into ThirdSystemTasks; each key of the table is a column, its value the
        /// column's value (a null value is stored as NULL).
        /// </summary>
        public ReturnCode AddTask(Hashtable task)
        {
            if (task == null || task.Count == 0)
            {
                return new ReturnCode(-101, "没有待办数据");
            }
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            ParameterList pl = new ParameterList();
            int i = 0;
            foreach (DictionaryEntry entry in task)
            {
                string name = PublicFuction.CNullToStr(entry.Key);
                columns.Add("[" + name.Replace("]", "]]") + "]");
                values.Add("@p" + i);
                pl.addParameter("@p" + i, entry.Value ?? System.DBNull.Value);
                i++;
            }
            string sql = "INSERT INTO ThirdSystemTasks (" + string.Join(",", columns.ToArray()) + ") VALUES (" + string.Join(",", values.ToArray()) + ")";
            return DataSource.Execute(sql, pl);
        }
    }
}
