/*
 * Handles mobile audit records: listing, creating, reading details and steps, and moving an audit
 * through delay, revise, approve, evaluate and delete. Nearly every method fills a ParameterList,
 * runs a stored procedure with the _PDA suffix, and either maps the result table to entities or
 * returns the procedure's ReturnCode. The acting user comes from the userID argument in the
 * procedure calls. The two inline-SQL methods at the end read SystemUsers.UserID instead. Both
 * inline queries filter on the same AuditStatus set, so the count and the list cover the same
 * audits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Web;
using SydeBex.Entity.Quality;

namespace SydeBex.BLL.Quality
{
    public class QualityMobileAudit
    {
        public List<MobileAuditPageViewE> GetMobileAuditPage(long userID)
        {
            ParameterList param = new ParameterList();
            // The size argument 8 matches the width of a BigInt.
            param.addParameter("@UserID", SqlDbType.BigInt, 8,userID);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_MobileAudit_GetMobileAuditPage_PDA", param, dtList);
            List<MobileAuditPageViewE> listItem = ConvertHelper<MobileAuditPageViewE>.FillModel(dtList);
            return listItem;
        }

        /// <summary>
        /// Returns one page of audits that match the filters in o; the page number, page size and
        /// filtering are all handled by the procedure.
        /// </summary>
        public List<MobileAuditListE> GetMobileAuditList(QualityMobileAudit_RequstE o)
        {
            ParameterList param = new ParameterList();
            // A year outside 1900–2099, such as the year 1 of an unset DateTime, is replaced by
            // 1900-01-01, which makes the begin bound open; this also keeps the value inside SQL
            // Server's datetime range.
            if (o.PlanDateBegin.Year > 2099 || o.PlanDateBegin.Year < 1900)
            {
                // This writes back into the caller's request object, so the caller sees the
                // replaced date afterwards.
                o.PlanDateBegin = new DateTime(1900, 1, 1);
            }
            if (o.PlanDateEnd.Year > 2099 || o.PlanDateEnd.Year < 1900 )
            {
                // An out-of-range end date becomes 2099-12-31, the widest end bound.
                o.PlanDateEnd = new DateTime(2099, 12, 31);
            }
            param.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            param.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            param.addParameter("@MenuKind", SqlDbType.Int, 4, o.MenuKind);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            param.addParameter("@AuditObjectDepartmentID", SqlDbType.NVarChar, 20, o.AuditObjectDepartmentID);
            param.addParameter("@AuditKind", SqlDbType.Int, 4, o.AuditKind);
            param.addParameter("@ProblemLevel", SqlDbType.Int, 4, o.ProblemLevel);
            param.addParameter("@AuditSuggestionType", SqlDbType.Int, 4, o.AuditSuggestionType);
            param.addParameter("@MeasureType", SqlDbType.Int, 4, o.MeasureType);
            param.addParameter("@PlanDateBegin", SqlDbType.DateTime, 8, o.PlanDateBegin);
            param.addParameter("@PlanDateEnd", SqlDbType.DateTime, 8, o.PlanDateEnd);
            param.addParameter("@KeyWord", SqlDbType.NVarChar, 200, o.KeyWord);

            DataSet dsList = new DataSet();
            // The procedure fills a DataSet, and only its first table is mapped; any further
            // tables are ignored.
            ReturnCode ret = DataSource.RunProc("Quality_MobileAudit_GetByQuery_PDA", param, dsList);
            List<MobileAuditListE> listItem = ConvertHelper<MobileAuditListE>.FillModel(dsList.Tables[0]);
            return listItem;
        }

        /// <summary>
        /// Creates audits from the list and reports the new ID through the out parameter; ID stays
        /// 0 when the procedure returns Code &lt;= 0.
        /// </summary>
        public ReturnCode MobileAuditAdd(List<MobileAuditAddE> lst, out long ID)
        {
            ID = 0;
            ReturnCode ret = new ReturnCode { Code = 1 };
            // The whole list is serialized into one XML document so that a single procedure call
            // saves every item.
            string xml = XmlHelper<MobileAuditAddE>.EntityToXmlNew(lst);

            ParameterList pList = new ParameterList();
            // Size -1 leaves the XML parameter's length unbounded.
            pList.addParameter("@Xml", SqlDbType.Xml, -1,xml);

            DataTable dt = new DataTable();
            ret = DataSource.RunProc("Quality_MobileAudit_Save_PDA", pList, dt);
            if (ret.Code > 0)
            {
                // On success, the new ID is taken from the first cell of the first returned row.
                ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return ret;
        }

        public List<MobileAuditDetailE> GetMobileAuditDetail(long ID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_MobileAudit_GetMobileAuditDetail_PDA", param, dtList);
            List<MobileAuditDetailE> listItem = ConvertHelper<MobileAuditDetailE>.FillModel(dtList);
            return listItem;
        }
        public List<MobileAuditStepE> GetMobileAuditStep(long ID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_MobileAudit_GetMobileAuditStep_PDA", param, dtList);
            List<MobileAuditStepE> listItem = ConvertHelper<MobileAuditStepE>.FillModel(dtList);
            return listItem;
        }

        public ReturnCode MobileAuditDelay(MobileAuditOpetation_RequestE o,long userID)
        {
            // This initial Code = 1 is always replaced by the procedure's result, as in the other
            // operation methods.
            ReturnCode ret = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID",SqlDbType.BigInt,8,o.ID);
            pList.addParameter("@DelayDays", SqlDbType.Int, 4, o.DelayDays);
            pList.addParameter("@DelayReason", SqlDbType.NVarChar, 4000, o.DelayReason);
            // IsTemp is passed on to the procedure along with the delay fields; the delay, revise
            // and evaluate procedures all receive it.
            pList.addParameter("@IsTemp", SqlDbType.Int, 4, o.IsTemp);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            ret = DataSource.RunProc("Quality_MobileAudit_Delay_PDA", pList);
            return ret;
        }

        public ReturnCode MobileAuditRevise(MobileAuditOpetation_RequestE o, long userID)
        {
            ReturnCode ret = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@AuditedBodyOpinion", SqlDbType.NVarChar, 4000, o.AuditedBodyOpinion);
            pList.addParameter("@CorrectionFinishDate", SqlDbType.DateTime, 8, o.CorrectionFinishDate);
            pList.addParameter("@IsTemp", SqlDbType.Int, 4, o.IsTemp);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            ret = DataSource.RunProc("Quality_MobileAudit_Revise_PDA", pList);
            return ret;
        }

        public ReturnCode MobileAuditApprove(MobileAuditOpetation_RequestE o, long userID)
        {
            ReturnCode ret = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            // @IDs carries several audit IDs in one string of up to 1000 characters, so one call
            // can act on many audits; OpType and the three remarks go with it.
            pList.addParameter("@IDs", SqlDbType.NVarChar,1000,o.IDs);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pList.addParameter("@OpType", SqlDbType.Int, 8, o.OpType);
            pList.addParameter("@CreateAuditRemark", SqlDbType.NVarChar, 4000, o.CreateAuditRemark);
            pList.addParameter("@Evaluate1ApprovalRemark", SqlDbType.NVarChar, 4000, o.Evaluate1ApprovalRemark);
            pList.addParameter("@Evaluate2ApprovalRemark", SqlDbType.NVarChar, 4000, o.Evaluate2ApprovalRemark);
            ret = DataSource.RunProc("Quality_MobileAudit_Approve_PDA", pList);
            return ret;
        }

        public ReturnCode MobileAuditEvaluate(MobileAuditOpetation_RequestE o, long userID)
        {
            ReturnCode ret = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@IsPass", SqlDbType.Int, 4, o.IsPass);
            pList.addParameter("@CorrectionFinishRemark", SqlDbType.NVarChar, 4000, o.CorrectionFinishRemark);
            pList.addParameter("@CorrectionFinishDelivery", SqlDbType.NVarChar, 4000, o.CorrectionFinishDelivery);
            pList.addParameter("@IsTemp", SqlDbType.Int, 4, o.IsTemp);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ret = DataSource.RunProc("Quality_MobileAudit_Evaluate_PDA", pList);
            return ret;
        }
        public ReturnCode MobileAuditDelete(MobileAuditOpetation_DelRequestE o, long userID)
        {
            ReturnCode ret = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ret = DataSource.RunProc("Quality_MobileAudit_Delete_PDA", pList);
            return ret;
        }

        /// <summary>
        /// Counts audits where the signed-in user is the correction user and AuditStatus is in the
        /// listed open states; it returns 0 unless the query gives exactly one row.
        /// </summary>
        public int MobileAuditCount()
        {
            // with (nolock) reads without taking shared locks, so rows that are not yet committed
            // can be counted.
            string strSql = @" select COUNT(1)   from Quality_MobileAudit a  with (nolock)   where a.CorrectionUserID=@UserID and a.AuditStatus in(0,1,2,10,11,12,20,21,22) ";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            int Count = 0;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);
            if (dt != null && dt.Rows.Count == 1)
            {
                Count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return Count;
        }

        /// <summary>
        /// For each open audit of the signed-in user, returns one row with the department name and
        /// a single step, newest audit ID first.
        /// </summary>
        public DataTable LastMobileAudit()
        {
            string strSql = "";
            // ROW_NUMBER partitions by audit and orders by ActionDate ascending, so num = 1 keeps
            // each audit's earliest step. The left joins keep audits that have no step, and their
            // step columns come back null.
            strSql = @" SELECT ID,AuditObjectDepartmentName,ActionRemark,ActionDate,UserName  FROM (  SELECT ROW_NUMBER() OVER(PARTITION BY a.ID ORDER BY s.ActionDate) num,  a.ID ,b.DepartmentName AuditObjectDepartmentName,s.ActionDate,u.UserName,s.ActionRemark  from Quality_MobileAudit a with(nolock)  left join System_Department b with(nolock) on a.AuditObjectDepartmentID=b.DepartmentID  LEFT JOIN Quality_MobileAuditStep s with(nolock) on a.ID=s.AuditID  LEFT JOIN dbo.System_Users u with(nolock) on u.UserID=s.ActionUserID  where a.CorrectionUserID=@UserID and a.AuditStatus in(0,1,2,10,11,12,20,21,22)  ) nn  WHERE nn.num=1  ORDER BY nn.ID DESC ";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);
            return dt;
        }

    }
}
