/*
 * Pages through the signed-in user's long-term drafts and deletes drafts from a comma-separated ID
 * list. GetTaskDraftList passes page number, page size and the current account to the
 * BPM_TaskDraftQuery procedure, then wraps the result in an NSList that carries the total row
 * count. DeleteTaskDraft removes rows from BPMInstDrafts that match both the IDs and that account.
 * The CurrentPage, PageSize and DraftID properties only hold values; both methods read their own
 * parameters instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using SydeBex.Entity.OA;
using COSystemLib.BPMWorkFlow;


namespace SydeBex.BLL.OA
{
    public class TaskDraft
    {
        private int currentPage;
        private int pageSize;
        private string draftID;

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return this.currentPage; }
            set { this.currentPage = value; }
        }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }

        /// <summary>
        /// 待发ID
        /// </summary>
        public string DraftID
        {
            get { return this.draftID; }
            set { this.draftID = value; }
        }

        /// <summary>
        /// 获取长期待发列表
        /// </summary>
        /// <param name="CurrentPage"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public List<NSBPMTaskDraftEntity> GetTaskDraftList(int PageSize, int CurrentPage)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";

            DataSet ds = new DataSet();
            ParameterList parms = new ParameterList();
            parms.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            // The account comes from the signed-in user, so the procedure only sees that user's
            // drafts.
            parms.addParameter("@Account", SqlDbType.VarChar, 0, COSystemLib.Ado.SystemUsers.Account);
            try
            {
                DataSource.RunProc("BPM_TaskDraftQuery", parms, ds); 
            }
            catch (Exception e)
            {
                resData.NWRespCode = "-999";
                resData.NWErrMsg = "处理失败！" + e.Message;
            }

            // Two tables are expected: table 0 holds the total count in row 0, column 0, and table
            // 1 holds the page rows. Any other shape returns null, including an empty DataSet left
            // behind when RunProc throws.
            if (ds.Tables.Count == 2)
            {
                return new NSList<NSBPMTaskDraftEntity>(ds.Tables[1])
                {
                    RecodeCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0])
                };
            }
            return null; 

        }
        /// <summary>
        /// 删除存在待发中的表单
        /// </summary>
        /// <param name="DraftID"></param>
        /// <returns></returns>
        public ReturnCode DeleteTaskDraft(string DraftID)
        {
            ParameterList parms = new ParameterList();

            parms.addParameter("@DraftID", SqlDbType.VarChar, 0, DraftID);
            parms.addParameter("@Account", SqlDbType.VarChar, 0, COSystemLib.Ado.SystemUsers.Account);

            // f_splitstr turns a value such as "12,15" into the rows 12 and 15, so one call can
            // delete several drafts. The Account condition keeps the delete to the current user's
            // rows, and BPMDBSetting.DBNameSql prefixes the table name.
            string sql = @"delete " + BPMDBSetting.DBNameSql + @"BPMInstDrafts where DraftID in(select F1 from f_splitstr(@DraftID,',')) and Account=@Account";

            return DataSource.Execute(sql, parms);
        }
    }
}
