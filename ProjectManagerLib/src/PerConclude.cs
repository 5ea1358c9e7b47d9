/*
 * Reads and writes Project_PerConclude rows, each either the completion record of a plan item
 * (PlanningID set) or an ad-hoc item (PlanningID 0). Both public add overloads go through the
 * private Add, which inserts a row and reads back its identity in one batch. Updates and deletes
 * go straight to DataSource. Reads use the Select text, which reports every row as ad-hoc, so a
 * row found by ID comes back with PlanningID 0 even when it belongs to a plan item.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ProjectManagerLib
{
    /// <summary>
    /// 周计划的完成事项(Project_PerConclude)：计划事项的完成情况(PlanningID 为其计划事项)，或没有计划的主动事项(PlanningID 为 0)
    /// </summary>
    public class PerConclude
    {
        /// <summary>完成事项作主动事项读(PlanningID 为 0，日期为计划日期或实际日期)</summary>
        private const string Select = "Select ID,0 As PlanningID,0 As CalenderID,Topic,Status,PercentRate,RealBeginDate,RealEndDate,"
            + "IsNull(BeginDate,RealBeginDate) As BeginDate,IsNull(EndDate,RealEndDate) As EndDate,Remark,UserID,CreateUserID,CreateDateTime"
            + " From Project_PerConclude C With(NoLock)";

        /// <summary>一条完成事项(作主动事项读)</summary>
        public DataTable Query(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            // The ReturnCode from DataSource.Query is dropped; only the table reaches the caller.
            DataSource.Query(Select + " Where C.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>一条完成事项</summary>
        public DataTable FindByConcludeID(long id)
        {
            // Same query as Query, so a plan item's completion row also shows PlanningID 0 and
            // CalenderID 0 here.
            return Query(id);
        }

        /// <summary>改计划事项 planningID 的完成情况：ht 的键为列(以 "Exp※" 开头的值为 SQL 表达式)</summary>
        public ReturnCode Update(Hashtable ht, long planningID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KeyID", SqlDbType.BigInt, 0, planningID);
            // Every row whose PlanningID equals planningID is changed, so all completion rows of
            // one plan item are rewritten together. A planningID of 0 matches the ad-hoc items,
            // and rows with a NULL PlanningID never match.
            return Calendar.Update("Project_PerConclude", ht, "PlanningID=@KeyID", pl);
        }

        /// <summary>改一条主动事项；受影响的行数，失败为负</summary>
        public int update(string status, string percentRate, string realBeginDate, string realEndDate, string remark, string topic, string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(status));
            // PercentRate becomes DBNull when null, while Remark and Topic are passed as given.
            pl.addParameter("@PercentRate", SqlDbType.NVarChar, 50, (object)percentRate ?? System.DBNull.Value);
            pl.addParameter("@RealBeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realBeginDate));
            pl.addParameter("@RealEndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realEndDate));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 250, remark);
            pl.addParameter("@Topic", SqlDbType.NVarChar, 250, topic);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // Only these six columns change; PlanningID, the planned dates, UserID and the
            // creation fields keep their values.
            return DataSource.Execute("Update Project_PerConclude Set Status=@Status,PercentRate=@PercentRate,RealBeginDate=@RealBeginDate,"
                + "RealEndDate=@RealEndDate,Remark=@Remark,Topic=@Topic Where ID=@ID", pl).Code;
        }

        /// <summary>计划事项 planningID 的完成情况；其 ID，失败为 0 或负</summary>
        public int add(string planningID, string topic, string status, string beginDate, string endDate, string userID, string isTo, long createUserID)
        {
            long id;
            // A plan item's completion row carries planned dates but no percent rate, real dates
            // or remark.
            int n = Add(PublicFuction.CNullToInt64(planningID), topic, status, null, beginDate, endDate, null, null, null, userID, isTo, createUserID, out id);
            // Turns Add's status into the new ID: Add returning 1 with id 1042 gives 1042, while 0
            // or a negative error code is returned unchanged.
            return n > 0 ? (int)id : n;
        }

        /// <summary>一条主动事项；受影响的行数(失败为负)，addID 为其 ID</summary>
        public int add(string topic, string status, string percentRate, string realBeginDate, string realEndDate, string remark,
            string userID, string isTo, long createUserID, out long addID)
        {
            // PlanningID 0 marks the row as ad-hoc; with no planned dates, reads fall back to the
            // real dates for BeginDate and EndDate.
            return Add(0, topic, status, percentRate, null, null, realBeginDate, realEndDate, remark, userID, isTo, createUserID, out addID);
        }

        /// <summary>
        /// The result is a status, not a row count: the negative error code, 1 when an identity
        /// came back, otherwise 0.
        /// </summary>
        private static int Add(long planningID, string topic, string status, string percentRate, string beginDate, string endDate,
            string realBeginDate, string realEndDate, string remark, string userID, string isTo, long createUserID, out long addID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanningID", SqlDbType.BigInt, 0, planningID);
            pl.addParameter("@Topic", SqlDbType.NVarChar, 250, topic);
            pl.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(status));
            pl.addParameter("@PercentRate", SqlDbType.NVarChar, 50, (object)percentRate ?? System.DBNull.Value);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(beginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(endDate));
            pl.addParameter("@RealBeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realBeginDate));
            pl.addParameter("@RealEndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realEndDate));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 250, (object)remark ?? System.DBNull.Value);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            pl.addParameter("@IsTo", SqlDbType.Int, 0, PublicFuction.CNullToInt(isTo));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, createUserID);
            DataTable dt = new DataTable();
            // Scope_Identity in the same batch returns the identity of this insert only;
            // CreateDateTime comes from the server clock.
            ReturnCode rc = DataSource.Query("Insert Into Project_PerConclude(PlanningID,Topic,Status,PercentRate,BeginDate,EndDate,RealBeginDate,RealEndDate,Remark,UserID,IsTo,CreateUserID,CreateDateTime)"
                + " Values(@PlanningID,@Topic,@Status,@PercentRate,@BeginDate,@EndDate,@RealBeginDate,@RealEndDate,@Remark,@UserID,@IsTo,@CreateUserID,GetDate());Select Scope_Identity()", pl, dt);
            // With no row read back, addID is 0, and the result is then 0 unless the query
            // reported an error.
            addID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc.Code < 0 ? rc.Code : (addID > 0 ? 1 : 0);
        }

        /// <summary>删一条；受影响的行数，失败为负</summary>
        public int delete(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            return DataSource.Execute("Delete From Project_PerConclude Where ID=@ID", pl).Code;
        }

        /// <summary>删计划事项的完成情况；受影响的行数，失败为负</summary>
        public int deleteByplanningId(string planningID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanningID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(planningID));
            // Removes every completion row of the plan item; a planningID that converts to 0
            // matches all ad-hoc items.
            return DataSource.Execute("Delete From Project_PerConclude Where PlanningID=@PlanningID", pl).Code;
        }
    }
}
