/*
 * Routes workflow events for a task (submit, final approval, approval, rejection and deletion) to
 * the matching ExpandClueService call for the clue tied to that task. Every event goes through
 * ChangeClueFlow. It finds the clue ID from the handler's taskID, loads the clue and its current
 * node work, and passes the clue ID and node config to the given callback. An empty string comes
 * back when the callback reports code 100, or when no clue or node work is found. Otherwise the
 * callback's Summary is returned.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Data;
using System.Linq;

namespace ObteLix.PrecinctExpand.Service
{
    public class ExpandProcess : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // Method is compared in lower case, so "POST" and "Post" both count as a submit.
            string term = Method.ToLower();
            string result = "";
            if (term == "post")
            {
                result = ChangeClueFlow((clueid, nodeWork) => new ExpandClueService().NodeWorkFlowSubmited(clueid, this.taskID, nodeWork));
            }

            // This is checked after the submit branch, not instead of it. When both apply, the
            // approve result replaces the submit result.
            if (IsFinished == "1")
            {
                result = ChangeClueFlow((clueid, nodeWork) => new ExpandClueService().NodeWorkFlowApprove(clueid, this.taskID));
            }

            return result;
        }

        public override string Approved()
        {
            string result = ChangeClueFlow((clueid, nodeWork) => new ExpandClueService().NodeWorkFlowApprove(clueid, this.taskID));
            return result;
        }

        public override string Reject(bool fromBPM)
        {
            string result = ChangeClueFlow((clueid, nodeWork) => new ExpandClueService().NodeWorkFlowReject(clueid, this.taskID));
            return result;
        }

        public override string TaskDelete(bool fromBPM)
        {
            string result = ChangeClueFlow((clueid, nodeWork) => new ExpandClueService().NodeWorkFlowDelete(clueid, this.taskID, nodeWork));
            return result;
        }

        /// <summary>
        /// 更改拓展线索流程
        /// </summary>
        /// <param name="func">func.arg1=ClueID,func.arg2=ENodeWorkConfig</param>
        /// <returns></returns>
        private string ChangeClueFlow(Func<long, Common.Enums.ENodeWorkConfig, ReturnCode> func)
        {
            // A value of 0 means no row in any of the four workflow tables matched the task, and
            // no callback runs.
            var clueid = this.GetClueID();
            var result = "";
            if (clueid > 0)
            {
                var expandClue = new ExpandClueService().Query<Model.ExpandClueEntity>(clueid);
                if (expandClue != null)
                {
                    var nodeWork = new ExpandClueNodeWorkService().Query(expandClue.CurrNodeWorkID);
                    if (nodeWork != null)
                    {
                        // The stored NodeWorkConfigID is cast straight to the enum and is not
                        // range-checked here.
                        Common.Enums.ENodeWorkConfig config = (Common.Enums.ENodeWorkConfig)nodeWork.NodeWorkConfigID;
                        var temp = func(clueid, config);
                        // Code 100 counts as success and leaves result empty.
                        if (temp.Code != 100)
                        {
                            result = temp.Summary;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据TaskID查询ClueID
        /// </summary>
        /// <returns></returns>
        private long GetClueID()
        {
            long result = 0;
            string[] tables = new[] { "BPM_业务拓展", "BPM_业务拓展NB", "BPM_合同管理", "BPM_合同管理NB" };
            var dbName = COSystemLib.BPMWorkFlow.BPMDBSetting.DBName;
            // One SELECT is built per table and they are joined with UNION, for example "SELECT
            // ClueID FROM <db>..BPM_合同管理 WHERE TaskID=@TaskID". UNION removes duplicate ClueIDs.
            string temp = "SELECT ClueID FROM " + dbName + "..{0} WHERE TaskID=@TaskID";
            var sql = string.Join(" UNION ", tables.Select(tableName => string.Format(temp, tableName)).ToArray());
            ParameterList pList = new ParameterList();
            pList.addParameter("@TaskID", SqlDbType.VarChar, 0, taskID);
            var dataTable = new DataTable();
            DataSource.Query(sql, pList, dataTable);
            // Only the first row is read. The union has no ORDER BY, so if the task matched
            // different clue IDs, which one is picked is not fixed.
            if (dataTable.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
            }
            return result;
        }
    }
}
