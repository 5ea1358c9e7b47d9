/*
 * Writes and reads the workflow nodes attached to an expand clue, stored in
 * ProjectExpand_ExpandClue_NodeWork. BatchSave builds a single T-SQL batch inside one transaction.
 * If the clue already has nodes, it updates them; otherwise it inserts the whole list. Query,
 * GetNodeWorks and GetNeedDealNodeWorks share QueryByCondition's joined view. The current and next
 * node lookups go through the clue's CurrNodeWorkID. RemindSummary calls a stored procedure and
 * fills project and clue details from its extra columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.PrecinctExpand.Model;

namespace ObteLix.PrecinctExpand.Service
{
    public class ExpandClueNodeWorkService : COSystemLib.Base.NSDAOBase
    {
        public ExpandClueNodeWorkService()
        {
            this.TableName = "ProjectExpand_ExpandClue_NodeWork";
        }

        #region 获取数据

        /// <summary>
        /// The update-or-insert choice is made once for the whole clue, not per node. For example,
        /// if the clue has nodes for configs 1 and 2 and the list holds 1, 2 and 3, all three
        /// updates run, and the one for config 3 matches no row.
        /// </summary>
        public ReturnCode BatchSave(long ExpandClueID, long OpUserID, List<ExpandClueNodeWork> NodeWorkList)
        {
            if (NodeWorkList == null)
            {
                // Only Summary is set; Code keeps the ReturnCode default.
                return new ReturnCode() { Summary = "节点列表不能为空！" };
            }
            // ProjectID is used only by the insert branch.
            long ProjectID = new ExpandClueService().Query(ExpandClueID).ProjectInfo.ID;
            ReturnCode retCode = new ReturnCode();
            // This value is replaced by the return of the Query call below.
            retCode.Code = 100;
            StringBuilder sqlstr = new StringBuilder();
            // The "begin" at the end opens the update branch; the matching "end" is appended after
            // the update loop.
            sqlstr.AppendLine(@" 
begin TRANSACTION 
if exists(select 1 from ProjectExpand_ExpandClue_NodeWork where ExpandClueID= " + ExpandClueID + ")\r\nbegin");
            foreach (ExpandClueNodeWork nodeWork in NodeWorkList)
            {


                sqlstr.AppendFormat(@" 
update ProjectExpand_ExpandClue_NodeWork
set PreFinishDateTime='{2}',
    IsNeedCheck={3},
    IsNeedDeal={4},
    NextNodeWorkID={5},
    UpdateUserID={6},
    UpdateDateTime=GETDATE(),
    AuditUserID={7}
where ExpandClueID={0} and NodeWorkConfigID={1}
", ExpandClueID, nodeWork.NodeWorkConfigID, nodeWork.PreFinishDateTime.ToSqlDateString(), nodeWork.IsNeedCheck,
 nodeWork.IsNeedDeal, nodeWork.NextNodeWorkID, OpUserID, nodeWork.AuditUserID);
                // After each statement, an error rolls back and Return leaves the batch. The
                // closing "select 1" then never runs, dt gets no rows, and the row check below
                // reports failure.
                sqlstr.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");
            }
            sqlstr.Append("\r\nend\r\nelse\r\nbegin\r\n");
            foreach (ExpandClueNodeWork nodeWork in NodeWorkList)
            {
                
                sqlstr.AppendLine(@" insert into ProjectExpand_ExpandClue_NodeWork(
                        ProjectID,ExpandClueID,NodeWorkConfigID,NodeWorkName,PreFinishDateTime,
                        IsNeedCheck,IsNeedDeal,IsDealed,NextNodeWorkID,
                        Remark,CreateUserID,UpdateUserID,AuditUserID)");
                // Single quotes in text fields are doubled so they stay inside the SQL literal,
                // e.g. O'Neil becomes 'O''Neil'. Placeholder {10} is used twice, so OpUserID fills
                // both CreateUserID and UpdateUserID.
                sqlstr.AppendLine(string.Format(@" values({0},{1},{2},'{3}','{4}',{5},{6},{7},{8},'{9}',{10},{10},{11})", 
                      ProjectID     //0
                      , ExpandClueID//1
                      ,nodeWork.NodeWorkConfigID//2                
                      ,(nodeWork.NodeWorkName ?? string.Empty).Replace("'", "''")//3
                      ,nodeWork.PreFinishDateTime.ToSqlDateString()//4
                      ,nodeWork.IsNeedCheck//5
                      ,nodeWork.IsNeedDeal //6 
                      ,nodeWork.IsDealed//7
                      ,nodeWork.NextNodeWorkID//8
                      ,(nodeWork.Remark ?? string.Empty).Replace("'", "''")//9
                      ,OpUserID//10
                      , nodeWork.AuditUserID));//11
                sqlstr.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");
            }
            // "select 1" runs only when every statement succeeded, giving the one row that marks
            // success before the commit.
            sqlstr.AppendLine(" \r\nend\r\nselect 1  \r\ncommit TRANSACTION ");

            DataTable dt = new DataTable();
            retCode = COSystemLib.DataSource.Query(sqlstr.ToString(), null, dt);
            // No rows means the batch rolled back or the query failed. Otherwise the ReturnCode
            // from Query is returned unchanged.
            if (dt.HasErrors || dt.Rows.Count == 0)
            {
                retCode.Code = -1;
                retCode.Summary = "保存工作节点失败!";
            }
            return retCode;
        }

        public ExpandClueNodeWork Query(long id)
        {
            // Returns null unless exactly one row matches the ID.
            var list = QueryByCondition("AND a.ID=" + id);
            if (list.Count == 1)
                return list[0];
            else
                return null;
        }

        public NSList<ExpandClueNodeWork> GetNeedDealNodeWorks(long clueid)
        {
            return QueryByCondition("AND a.IsNeedDeal = 1 AND a.ExpandClueID = " + clueid);
        }

        /// <summary>
        /// 获取所有节点
        /// </summary>
        /// <param name="clueid"></param>
        /// <returns></returns>
        public NSList<ExpandClueNodeWork> GetNodeWorks(long clueid)
        {
            return QueryByCondition("AND a.ExpandClueID = " + clueid);
        }

        /// <summary>
        /// 查询并返回对应 工作流的对象
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private NSList<ExpandClueNodeWork> QueryByCondition(string condition)
        {
            // The inner joins to the config table and to System_ParamValue drop any node whose
            // config row or period name is missing, in every reader built on this method. The user
            // joins are left joins, so missing users only give NULL names. The condition must
            // begin with AND, since it is appended after "WHERE 1=1".
            string sqlstr = @"
SELECT a.*,b.ExpandPeriodID,b.IsProcess,c.ParamValueName ExpandPeriodName,d.UserName CheckUserName,e.UserName SubmitUserName,f.UserName AS AuditUserName 
FROM ProjectExpand_ExpandClue_NodeWork a
JOIN ProjectExpand_NodeWork_Config b ON a.NodeWorkConfigID=b.ID
JOIN System_ParamValue c ON b.ExpandPeriodID=c.ParamValue AND c.ParamTypeID=300504
LEFT JOIN System_Users d ON a.CheckUserID=d.UserID
LEFT JOIN System_Users e ON a.SubmitUserID=e.UserID
LEFT JOIN System_users f ON a.AuditUserID = f.UserID 
WHERE 1=1 " + condition;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlstr, null, dt);
            NSList<ExpandClueNodeWork> list = new NSList<ExpandClueNodeWork>(dt);
            return list;
        }

        /// <summary>
        /// 获取线索当前节点信息
        /// </summary>
        /// <param name="clueid"></param>
        /// <returns></returns>
        public ExpandClueNodeWork GetCurrentNodeWork(long clueid)
        {
            // The current node is the row whose ID equals the clue's CurrNodeWorkID. Null is
            // returned when the clue has no current node or it does not resolve.
            string sqlstr = @"
SELECT a.*,d.UserName SubmitUserName,c.IsProcess FROM ProjectExpand_ExpandClue_NodeWork a
JOIN ProjectExpand_ExpandClue b ON a.ID=b.CurrNodeWorkID
JOIN ProjectExpand_NodeWork_Config c ON a.NodeWorkConfigID=c.ID
LEFT JOIN System_Users d ON a.SubmitUserID=d.UserID
WHERE b.ID=" + clueid;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlstr, null, dt);
            NSList<ExpandClueNodeWork> list = new NSList<ExpandClueNodeWork>(dt);
            if (list.Count == 1)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// 获取指定线索的 下一个工作节点
        /// </summary>
        /// <param name="clueid"></param>
        public ExpandClueNodeWork GetNextNode(long clueid)
        {
            // The current node's NextNodeWorkID is matched against NodeWorkConfigID, not ID,
            // within the same clue. Because this is a left join, a current node with no matching
            // next node still yields one row with all c columns NULL, and that row passes the
            // Count check below.
            string sqlstr = @"
SELECT c.* FROM ProjectExpand_ExpandClue_NodeWork a
JOIN ProjectExpand_ExpandClue b ON a.ID=b.CurrNodeWorkID
LEFT JOIN ProjectExpand_ExpandClue_NodeWork c ON a.NextNodeWorkID=c.NodeWorkConfigID
AND c.ExpandClueID=b.ID
WHERE b.ID=" + clueid;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlstr, null, dt);
            NSList<ExpandClueNodeWork> list = new NSList<ExpandClueNodeWork>(dt);
            if (list.Count == 1)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// 获取当前用户需要处理的节点
        /// </summary>
        /// <returns></returns>
        public List<ExpandClueNodeWork> RemindSummary(long OpUserID)
        {
            ParameterList ps = new ParameterList();
            // The procedure receives the user as a BigInt parameter.
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("ProjectExpand_NodeWork_Remind", ps, dt);
            NSList<ExpandClueNodeWork> list = new NSList<ExpandClueNodeWork>(dt);
            // This loop assumes list[i] was built from dt.Rows[i], in the same order and number.
            // The project and clue columns returned by the procedure are read straight from the
            // table and wrapped into new ProjectEntity and ExpandClueEntity objects.
            for (int i = 0; i < list.Count; i++)
            {
                ProjectEntity ent = new ProjectEntity();
                ent.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ProjectID"]);
                ent.ProjectName = PublicFuction.CNullToStr(dt.Rows[i]["ProjectName"]);
                list[i].ProjectInfo = ent;

                ExpandClueEntity clueEnt = new ExpandClueEntity();
                clueEnt.ID= PublicFuction.CNullToInt64(dt.Rows[i]["ExpandClueID"]);
                clueEnt.ContractType = PublicFuction.CNullToInt(dt.Rows[i]["ContractType"]);
                clueEnt.ContractTypeName = PublicFuction.CNullToStr(dt.Rows[i]["ContractTypeName"]);
                list[i].ExpandClue = clueEnt;

            }
            return list;
        }

        #endregion
    }

}
