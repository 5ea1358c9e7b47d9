/*
 * Adds to each seal's use count when a contract or seal approval workflow finishes:
 * DoCustomBusiness acts only when IsFinished is "1", gathers seal IDs from two form sub-tables for
 * the task and passes them to StampManage.AddSealCount. Form rows are read from the BPM database
 * named in System_ParamValue.
 */
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Obtelix.Interface;
using Obtelix.Model.Interface;
using COSystemLib.BPMWorkFlow;
using AdministrationLib.Stamp;
using System.Xml;
using System.Collections;

namespace PrideNex.Process
{
    public class StampSeal : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {
        #region 构造函数
        public StampSeal()
        {
            this.processName = "";
        }

        public StampSeal(int taskid)
            : base(taskid)
        {
            base.TaskID = taskid;
            this.processName = "";
        }

        public StampSeal(int taskid, string processName)
            : base(taskid, processName)
        {
        }
        #endregion

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            if (COSystemLib.Ado.SystemUsers.UserID <= 0)
                throw (new NSBPMException("读取不到当前操作员信息，可能登录时间过长，请刷新后重试！"));
            // Only a finished task counts seal uses; any other value returns "" without reading
            // data.
            if (IsFinished == "1")
                return Process(TaskID);
            else return "";
        }

        private string Process(string TaskID)
        {
            DataTable ds = GetBPMTable("BPM_合同协议审批及盖章流程_子表", int.Parse(TaskID));
            ArrayList arr = new ArrayList();
            if (ds != null)
            {
                foreach (DataRow dr in ds.Rows)
                {
                    arr.Add(dr["印章ID"]);
                }
            }
            // IDs from the second sub-table are appended after the first, so a seal listed in both
            // appears twice, e.g. [5] and [5, 9] give "5,5,9".
            DataTable ds1 = GetBPMTable("BPM_公章合同章审批流程_子表", int.Parse(TaskID));
            if (ds1 != null)
            {
                foreach (DataRow dr in ds1.Rows)
                {
                    arr.Add(dr["印章ID"]);
                }
            }
            // If neither table has rows, an empty string is still passed to AddSealCount.
            string stampids = string.Join(",", arr.ToArray());
            //更新盖章累计次数 
            new StampManage().AddSealCount(stampids);
            return "";
        }

        //取业务数据
        private DataTable GetBPMTable(string TableName, int TaskID)
        {
            DataTable dt = new DataTable();
            // Builds dynamic SQL against the BPM database whose name comes from System_ParamValue,
            // joining the form table to BPMInstTasks with the task ID as a quoted literal.
            string SQL = " DECLARE @BPMDB VARCHAR(20)   \n"
                       + " DECLARE @SQL  VARCHAR(4000)  \n"
                       + " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n"
                       + " SELECT @SQL=' SELECT * FROM ' "
                       + "    +@BPMDB+'.." + TableName + " A with(nolock) Inner Join '"
                       + "    +@BPMDB+'..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID "
                       + " Where A.TaskID=''" + TaskID + "''' "
                       + " exec(@SQL) ";
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        //取流程实例
        private DataTable GetBPMInstTasks(int TaskID)
        {
            DataTable dt = new DataTable();
            string SQL = " DECLARE @BPMDB  VARCHAR(20)  \n"
                       + " DECLARE @SQL  VARCHAR(4000)  \n"
                       + " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n"
                       + " SELECT @SQL=' SELECT * FROM ' "
                       + "    +@BPMDB+'..BPMInstTasks with(nolock) "
                       + " Where TaskID=''" + TaskID + "''' "
                       + " exec(@SQL) ";
            DataSource.Query(SQL, null, dt);
            return dt;
        }
    }
}
