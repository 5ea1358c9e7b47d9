/*
 * Workflow handler for the seal-use application, whose one business member, GetUserdDetail, reads
 * the used-seal detail rows for the handler's TaskID.
 */
using System.Linq;
using Obtelix.Model.Interface;
using Obtelix.Interface;
using COSystemLib;
using COSystemLib.BPMWorkFlow;
using System.Data;
using COSystemLib.Base;
using System.Data.SqlClient;

namespace PrideNex.Process
{
    /// <summary>
    /// 印章使用申请流程
    /// </summary>
    public class StampUserApply : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {

        #region 构造函数
        public StampUserApply()
        {
            this.processName = "印章使用申请流程";
        }
        public StampUserApply(int taskid)
            : base(taskid)
        {
            this.processName = "印章使用申请流程";
        }

        public StampUserApply(int taskid, string processName)
            : base(taskid, processName)
        {
        }
        #endregion

        /// <summary>
        /// 获取使用印章详情
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserdDetail()
        {
            string Sql = "select * from BPM_StampUserApply_UserdDetail where TaskID=@TaskID";
            ParameterList ph = new ParameterList();
            ph.addParameter("@TaskID", SqlDbType.Int, 0, base.TaskID);
            DataTable dt = new DataTable();
            // The query uses a new connection from the BPM connection string, with TaskID bound as
            // an int parameter, instead of the database-name lookup used by StampLend and
            // StampSeal.
            SqlConnection pcon = new SqlConnection(HandleMinoFenOA.BPMConnectionString);
            DataSource.Query(pcon, Sql, ph, dt);
            return dt;
        }
    }
}
