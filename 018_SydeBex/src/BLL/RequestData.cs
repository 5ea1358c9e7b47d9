/*
 * Runs a stored procedure by name and returns its rows as dictionaries in a ResponseData. Each
 * entry in Parameters becomes one procedure parameter with an "@" prefix. A negative ReturnCode is
 * passed straight back as the response code. Otherwise every row is copied column by column.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace SydeBex.BLL
{
    /// <summary>
    /// 工单管理系统的请求：把它转成一次存储过程调用（ProcName，参数名→值逐个作参数传入），取回其结果
    /// </summary>
    public class RequestData
    {
        /// <summary>
        /// 存储过程名
        /// </summary>
        public string ProcName { get; set; }

        /// <summary>
        /// 参数：名（可不带@）→值
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// 执行请求：结果集的每行以 列名→值 返回
        /// </summary>
        public ResponseData GetWork()
        {
            // A missing procedure name is rejected with -100 before any database call is made.
            if (string.IsNullOrEmpty(ProcName))
            {
                return new ResponseData("-100", "处理失败：ProcName不能为空");
            }
            ParameterList pl = new ParameterList();
            if (Parameters != null)
            {
                foreach (KeyValuePair<string, string> p in Parameters)
                {
                    // The leading "@" is stripped and then re-added, so "Id" and "@Id" both become
                    // "@Id".
                    pl.addParameter("@" + p.Key.TrimStart('@'), p.Value);
                }
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc(ProcName, pl, dt);
            // A negative code is sent back as the response code together with the data source's
            // message, and no rows are returned.
            if (rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Message);
            }
            ResponseData res = new ResponseData("0000", "处理成功");
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    row.Add(dc.ColumnName, dr[dc]);
                }
                res.Record.Add(row);
            }
            // RecordCount equals the number of rows copied. An empty result gives "0000" with zero
            // records.
            res.RecordCount = dt.Rows.Count;
            return res;
        }
    }
}
