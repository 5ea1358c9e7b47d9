/*
 * Backs the arrears-reminder screens by reading paged reminder lists and per-status household
 * counts through the Wygl_Charge_ChargeReminderList procedure, recording each follow-up action on
 * a reminder letter, and returning the bills and history behind one letter. Saving writes a detail
 * row and copies the same values onto the parent letter's Last* columns in one SQL batch, so the
 * letter and its history carry the same latest action. The detail view combines GetReminderInfo
 * for the letter header with GetReminderDetailInfo for its history. The report method runs
 * ChargeReminderPlanModel_Report either on the default connection or across sub-databases resolved
 * from precinct short names.
 */
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// Has no fields; each call works only from its arguments and the database reached through
    /// DataSource.
    /// </summary>
    class ChargeReminderBll
    {

        /// <summary>
        /// 获取催缴列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ChargeReminderListE> getChargeReminderList(ChargeReminderListRequestE o)
        {
            // The request's PrecinctID is sent as the procedure's @HouseID parameter, while the
            // other filters and the paging values keep their own names.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, o.PrecinctID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, o.UserID);
            paramList.addParameter("@ReminderStatus", SqlDbType.BigInt, 0, o.ReminderStatus);
            paramList.addParameter("@Keyword", SqlDbType.VarChar, 100, o.Keyword);
            paramList.addParameter("@ProgressStatus", SqlDbType.VarChar, 20, o.ProgressStatus);
            paramList.addParameter("@ReminderResult", SqlDbType.VarChar, 20, o.ReminderResult);
            paramList.addParameter("@LastOperatorDateStart", SqlDbType.VarChar, 30, o.LastOperatorDateStart);
            paramList.addParameter("@LastOperatorDateEnd", SqlDbType.VarChar, 30, o.LastOperatorDateEnd);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Charge_ChargeReminderList", paramList, ds);

            // Only the first result set is mapped here; GetRemindCount reads a single value from
            // the second result set of the same procedure.
            List<ChargeReminderListE> dt = ConvertHelper<ChargeReminderListE>.FillModel(ds.Tables[0]);

            return dt;
        }

        /// <summary>
        /// 保存催缴记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode SaveChargeReminder(ChargeReminderSaveE o)
        {
            // Code ends up holding the new detail row ID on success and -999 if any step throws;
            // if the batch returns no row, Code keeps the value ReturnCode starts with.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paramList = new ParameterList();
                // Text fields go through parameters with null replaced by an empty string, and the
                // same @DetailReason, @FollowDate and @Remark values feed both the INSERT and the
                // UPDATE; the object casts let ?? fall back to a string whatever the field's type.
                paramList.addParameter("@DetailReason", SqlDbType.NVarChar, 0, o.DetailReason ?? string.Empty);
                paramList.addParameter("@FollowDate", SqlDbType.VarChar, 30, (object)o.FollowDate ?? string.Empty);
                paramList.addParameter("@Remark", SqlDbType.NVarChar, 0, (object)o.Remark ?? string.Empty);

                // IDs and status codes are concatenated into the statement text and OperatorDate
                // is wrapped in quotes, so each value's ToString form becomes the SQL literal.
                string sql = "INSERT INTO Wygl_Charge_ChargeReminderLetterDetail([ChargeReminderLetterID],"
                    + "[OperatorDate],[ProgressStatus],[ReminderResult],[RejectReasonType],[DetailReason],"
                    + "[UserID],[FollowDate],[Remark],[FileID],[DealUserID])values(" + o.ChargeReminderLetterID + ",'"
                    + o.OperatorDate + "'," + o.ProgressStatus + "," + o.ReminderResult + "," + o.RejectReasonType
                    + ",@DetailReason," + o.UserID + ",@FollowDate,@Remark,"
                    + o.FileID + "," + o.DealUserID + ") \r\n";
                // SCOPE_IDENTITY gives the ID created by the INSERT in this batch, and since this
                // is the only SELECT, it is the single result set that Query loads into dt.
                sql += "SELECT SCOPE_IDENTITY() AS ChargeReminderLetterDetailID \r\n";

                // Copies the same values onto the parent letter, keyed by ChargeReminderLetterID;
                // if no letter has that ID, the UPDATE changes nothing but the detail row is still
                // inserted.
                sql += "UPDATE Wygl_Charge_ChargeReminderLetter SET LastOperatorDate='" + o.OperatorDate + "',"
                    + "LastProgressStatus=" + o.ProgressStatus + ",LastReminderResult=" + o.ReminderResult + ","
                    + "LastRejectReasonType=" + o.RejectReasonType + ",LastDetailReason=@DetailReason,"
                    + "LastUserID=" + o.UserID + ",FollowDate=@FollowDate,FileID=" + o.FileID + ","
                    + "DealUserID=" + o.DealUserID + ",Remark=@Remark "
                    + "WHERE ID=" + o.ChargeReminderLetterID + "";
                DataTable dt = new DataTable();
                DataSource.Query(sql, paramList, dt);
                // Example: if the INSERT creates detail row 5012, dt holds one row with
                // ChargeReminderLetterDetailID 5012 and rc.Code becomes 5012.
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Code = PublicFuction.CNullToInt(dt.Rows[0]["ChargeReminderLetterDetailID"]);
                }
            
            }
            catch (Exception ex)
            {
                // The exception text passes through GetReplacedMessage before it is stored, and
                // -999 signals the failure to callers that check Code.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;

            }

            return rc;
        }

        /// <summary>
        /// 获取催缴户数统计
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData GetChargeReminderInfo(ChargeReminderInfoE o)
        {
            // On success the reply holds exactly one ChargeReminderInfoE with three counts, each
            // from its own run of the list procedure.
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功!";

            // pl1 asks for ReminderStatus 0, pl2 for status 1, and pl3 for status 1 limited to
            // today's last-operation date.
            ParameterList pl1 = new ParameterList();
            pl1.addParameter("@HouseID", SqlDbType.BigInt, 0, o.PrecinctID);
            pl1.addParameter("@UserID", SqlDbType.BigInt, 0, o.UserID);
            pl1.addParameter("@ReminderStatus", SqlDbType.BigInt, 0, 0);

            ParameterList pl2 = new ParameterList();
            pl2.addParameter("@HouseID", SqlDbType.BigInt, 0, o.PrecinctID);
            pl2.addParameter("@UserID", SqlDbType.BigInt, 0, o.UserID);
            pl2.addParameter("@ReminderStatus", SqlDbType.BigInt, 0, 1);

            ParameterList pl3 = new ParameterList();
            pl3.addParameter("@HouseID", SqlDbType.BigInt, 0, o.PrecinctID);
            pl3.addParameter("@UserID", SqlDbType.BigInt, 0, o.UserID);
            pl3.addParameter("@ReminderStatus", SqlDbType.BigInt, 0, 1);
            // Start and end are both today's date as yyyy-MM-dd, giving a one-day window; how the
            // end bound is compared is decided inside the procedure.
            pl3.addParameter("@LastOperatorDateStart", SqlDbType.VarChar, 30, DateTime.Today.ToString("yyyy-MM-dd"));
            pl3.addParameter("@LastOperatorDateEnd", SqlDbType.VarChar, 30, DateTime.Today.ToString("yyyy-MM-dd"));
            ChargeReminderInfoE cr = new ChargeReminderInfoE();
            //应催欠户数
            cr.NeedReminderNum = GetRemindCount(pl1);
            //已催欠户数
            cr.HasReminderNum = GetRemindCount(pl2);
            //今日已催欠户数
            cr.HasReminderNumToday = GetRemindCount(pl3);
            rd.Record.Add(cr);
            rd.RecordCount = 1;

            return rd;
        }

        /// <summary>
        /// 得到欠费户数
        /// </summary>
        /// <param name="pl"></param>
        /// <returns></returns>
        public long GetRemindCount(ParameterList pl)
        {
            long rc = 0;
            DataSet ds = new DataSet();
            DataSource.RunProc("Wygl_Charge_ChargeReminderList", pl, ds);
            // With any table count other than two the result stays 0; with two, the first cell of
            // the second table's first row is used, which requires that table to have a row.
            if (ds.Tables.Count == 2)
            {
                rc = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return rc;
        }

        #region 催缴详细
        /// <summary>
        /// 查询催缴账单信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData GetReminderChargeInfo(ChargeReminderChargeInfoE o)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功!";
            try
            {
                string sql = "";
                // ViewMode 0 returns one row per linked bill, while any other value groups bills
                // by house, charge item and due date.
                if (o.ViewMode == 0)    //完整模式
                {
                    // CONVERT to VARCHAR(10) with style 121 keeps only the yyyy-mm-dd part; each
                    // bill's outstanding amount is ActualChargeSum minus PaidChargeSum, and the
                    // LEFT JOINs still yield a row, with nulls, when a linked bill, house or item
                    // is missing.
                    sql = "SELECT c.[ID] AS HouseID,c.[HouseName],d.[ChargeItemName], CONVERT(VARCHAR(10), b.[ShouldChargeDate],121) AS ShouldChargeDate,\r\n"
                    + "CONVERT(VARCHAR(10),b.[CalcStartDate],121) as CalcStartDate ,\r\n"
                    + "CONVERT(VARCHAR(10),b.[CalcEndDate],121) as CalcEndDate,\r\n"
                    + "b.[ActualChargeSum]-b.[PaidChargeSum] AS LackChargeSum \r\n"
                    + "FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) \r\n"
                    + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] \r\n"
                    + "LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] \r\n"
                    + "LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] \r\n"
                    + "WHERE a.[ReminderID]=" + o.ChargeReminderLetterID + " \r\n"
                    + "ORDER BY b.ID \r\n";
                }
                else    // 聚合模式
                {
                    // Grouped rows take the earliest start, latest end and summed outstanding
                    // amount; for example, bills of 100 charged/30 paid and 50 charged/0 paid for
                    // the same house, item and due date become one row with LackChargeSum 120.
                    sql = "SELECT c.[ID] AS HouseID,c.[HouseName],d.[ChargeItemName], CONVERT(VARCHAR(10),b.[ShouldChargeDate],121) AS ShouldChargeDate,\r\n"
                    + "CONVERT(VARCHAR(10),min(b.[CalcStartDate]),121) as CalcStartDate ,\r\n"
                    + "CONVERT(VARCHAR(10),max(b.[CalcEndDate]),121) as CalcEndDate,\r\n"
                    + "sum(b.[ActualChargeSum])-sum(b.[PaidChargeSum]) AS LackChargeSum \r\n"
                    + "FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) \r\n"
                    + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] \r\n"
                    + "LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] \r\n"
                    + "LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] \r\n"
                    + "WHERE a.[ReminderID]=" + o.ChargeReminderLetterID + " \r\n"
                    + "GROUP BY c.[ID],c.[HouseName],d.[ChargeItemName],b.[ShouldChargeDate] \r\n"
                    + "ORDER BY c.[HouseName],d.[ChargeItemName],b.[ShouldChargeDate] \r\n";
                }
            
                DataTable dt = new DataTable();
                // No parameters are passed because the letter ID is already written into the SQL
                // text.
                DataSource.Query(sql,null,dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ChargeReminderChargeInfoE crc = new ChargeReminderChargeInfoE();
                        crc.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                        crc.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        crc.ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                        // The dates arrive as yyyy-mm-dd text and are parsed and formatted again,
                        // so the output keeps that same format.
                        crc.CaleStartDate = PublicFuction.CNullToDate(dt.Rows[i]["CalcStartDate"]).ToString("yyyy-MM-dd");
                        crc.CaleEndDate = PublicFuction.CNullToDate(dt.Rows[i]["CalcEndDate"]).ToString("yyyy-MM-dd");
                        crc.ShouldChargeDate = PublicFuction.CNullToDate(dt.Rows[i]["ShouldChargeDate"]).ToString("yyyy-MM-dd");
                        crc.LackChargeSum = PublicFuction.CNullToDec(dt.Rows[i]["LackChargeSum"]);
                        rd.Record.Add(crc);
                    }
                }
                // In grouped mode this counts groups, not bills.
                rd.RecordCount = dt.Rows.Count;
            }
            catch (Exception e)
            {
                // The message and stack trace are logged and the reply switches to 4000; any rows
                // added before the failure remain in Record.
                Common cm = new Common();
                cm.AddLog(0, e.Message + " " + e.StackTrace, "", "", 0, e);
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + e.Message;
            }
            return rd;
        }

        /// <summary>
        /// 查询催缴单明细
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData GetchargeRemindDetail(ChargeReminderSaveE o)
        {
            // When the letter is not found, Record stays empty, RecordCount is left unset and the
            // reply still reports 0000.
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功!";
            // GetReminderInfo may return more than one row for a letter; only the first row
            // supplies the customer and house fields.
            DataTable dt = GetReminderInfo(o.ChargeReminderLetterID);
            if (dt != null && dt.Rows.Count > 0)
            {
                ChargeReminderListE cr = new ChargeReminderListE();
                cr.CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["CustomerID"]);
                cr.CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                cr.CustomerType = PublicFuction.CNullToStr(dt.Rows[0]["CustomerType"]);
                cr.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["Phone"]);
                cr.HouseName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                cr.LackChargeSum = PublicFuction.CNullToStr(dt.Rows[0]["LackChargeSum"]);
                // The follow-up history comes from a second query, ordered newest first.
                cr.ReminderRecord = GetReminderDetailInfo(o.ChargeReminderLetterID);
                rd.Record.Add(cr);
                rd.RecordCount = 1;
            }

            return rd;
        }

        /// <summary>
        /// 获取催缴信息
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <returns></returns>
        public DataTable GetReminderInfo(long ReminderID)
        {
            // DISTINCT collapses the duplicate rows that the joins through ReminderAndCharge and
            // the bill tables produce when a letter links several bills, while subquery i
            // aggregates once per ReminderID, so the period and outstanding total are not
            // multiplied by those joins. Style 102 renders CalcPeriod as yyyy.mm.dd~yyyy.mm.dd.
            // The CRM_OperatorHouse join matches '|'-delimited ancestor paths in either direction.
            string sql = "select distinct a.ID,a.HouseID, e.UserName as LastUserName,f.HouseName,b.CustomerName,b.CustomerType,\r\n"
                + "IsNull(b2.MobilePhone,'') as Phone,\r\n"
                + "convert(varchar(20),a.LastOperatorDate,120) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName,\r\n"
                + "p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,\r\n"
                + "a.LastDetailReason,CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,\r\n"
                + "I.LackChargeSum,a.IsBadDebt,a.CustomerID \r\n"
                + "FROM Wygl_Charge_ChargeReminderLetter a  with (nolock) \r\n"
                + "LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON a.CustomerID=b.ID \r\n"
                + "LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n"
                + "LEFT JOIN Wygl_Charge_ReminderAndCharge c  with (nolock) ON a.ID = c.ReminderID \r\n"
                + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] d  with (nolock) ON c.ChargeDetailID = d.ID \r\n"
                + "LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus \r\n"
                + "LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult \r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType \r\n"
                + "LEFT JOIN System_Users e  with (nolock) ON a.LastUserID = e.UserID \r\n"
                + "LEFT JOIN CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID \r\n"
                + "LEFT JOIN CRM_OperatorHouse x  with (nolock) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%' \r\n"
                + "LEFT JOIN Wygl_Charge_ReminderAndCharge g  with (nolock) ON a.ID = g.ReminderID \r\n"
                + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] h  with (nolock) ON g.ChargeDetailID = h.ID \r\n"
                + "LEFT JOIN \r\n"
                + "( \r\n"
                + "   SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,"
                + "SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum FROM Wygl_Charge_ReminderAndCharge a  with (nolock) \r\n"
                + "   LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.ChargeDetailID=b.id \r\n"
                + "   GROUP BY a.ReminderID  \r\n"
                + ") i ON i.ReminderID=a.id \r\n"
                + "where a.ID =" + ReminderID + "";


            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询催缴记录
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <returns></returns>
        public List<ChargeReminderSaveE> GetReminderDetailInfo(long ReminderID)
        {
            // Codes are resolved to names through the same System_ParamValue lookups as the letter
            // header, and FileCount is 0 whenever FileID is 0 or less because of the fileid > 0
            // test. Whether ORDER BY binds to the style-120 alias or to the column, the order is
            // the same, because that text format sorts chronologically.
            string sql = "SELECT a.ID,CONVERT(VARCHAR(20),a.[OperatorDate],120) AS OperatorDate,p1.[ParamValueName] AS ProgressStatusName,\r\n"
                + "p2.[ParamValueName] AS ReminderResultName,p3.[ParamValueName] AS RejectReasonTypeName,a.ProgressStatus,a.ReminderResult,a.RejectReasonType,b.[UserName],a.UserID,a.DetailReason, \r\n"
                //附件字段
                + " a.FileID, (select count(1) from system_file f where f.fileid=a.FileID and fileid >0) as FileCount,"
                //待办人名称
                + "b2.[UserName] as DealUserName  \r\n"
                // 再次跟单时间
                + ", CONVERT(VARCHAR(20),a.[FollowDate],120)  as FollowDate "
                + "FROM [Wygl_Charge_ChargeReminderLetterDetail] a  with (nolock) \r\n"
                + "LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.ProgressStatus \r\n"
                + "LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.ReminderResult \r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.RejectReasonType \r\n"
                + "LEFT JOIN [System_Users] b  with (nolock) ON a.[UserID]=b.[UserID] \r\n"
                + "LEFT JOIN [System_Users] b2  with (nolock) ON a.[DealUserID]=b2.[UserID] \r\n"
                + "WHERE ChargeReminderLetterID=" + ReminderID + " ORDER BY OperatorDate DESC ";


            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            // When the letter has no history, an empty list is returned rather than null.
            List<ChargeReminderSaveE> list = new List<ChargeReminderSaveE>();
            if (dt != null && dt.Rows.Count>0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ChargeReminderSaveE cm = new ChargeReminderSaveE();
                    cm.ProgressStatus = PublicFuction.CNullToInt(dt.Rows[i]["ProgressStatus"]);
                    cm.ProgressStatusName = PublicFuction.CNullToStr(dt.Rows[i]["ProgressStatusName"]);
                    cm.ReminderResult = PublicFuction.CNullToInt(dt.Rows[i]["ReminderResult"]);
                    cm.ReminderResultName = PublicFuction.CNullToStr(dt.Rows[i]["ReminderResultName"]);
                    cm.RejectReasonType = PublicFuction.CNullToInt(dt.Rows[i]["RejectReasonType"]);
                    cm.RejectReasonTypeName = PublicFuction.CNullToStr(dt.Rows[i]["RejectReasonTypeName"]);
                    cm.DetailReason = PublicFuction.CNullToStr(dt.Rows[i]["DetailReason"]);
                    cm.UserName = PublicFuction.CNullToStr(dt.Rows[i]["UserName"]);
                    cm.UserID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                    // OperatorDate is parsed back from the yyyy-mm-dd hh:mi:ss text produced by
                    // style 120.
                    cm.OperatorDate = PublicFuction.CNullToDate(dt.Rows[i]["OperatorDate"]);
                    //附件字段
                    cm.FileID = PublicFuction.CNullToInt64(dt.Rows[i]["FileID"]);
                    cm.FileCount = PublicFuction.CNullToInt(dt.Rows[i]["FileCount"]);
                    list.Add(cm); 
                }
            }

            return list;
        }
        #endregion

        #region 催缴报表

        /// <summary>
        /// 催缴通知报表打印
        /// </summary>
        /// <param name="CRP"></param>
        /// <param name="UserID"></param>
        /// <param name="IsUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData GetChargeReminderPlanModel(ChargeReminderPlanModel CRP, long UserID,int IsUsingDBAccess)
        {
            // The code starts at 0000, and only a missing precinct name or a negative ReturnCode
            // changes it.
            ResponseData rd = new ResponseData("0000", "");
            ParameterList pl = new ParameterList();

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, CRP.HouseID);//房产ID
            pl.addParameter("@PaidMonth", SqlDbType.VarChar, 7, CRP.PaidMonth);//缴费月份
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 7, CRP.BeginDate);//起始日期
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 7, CRP.EndDate);//结束日期
            pl.addParameter("@ChargeList", SqlDbType.VarChar, 0, CRP.ChargeList);//费项列表
            pl.addParameter("@FeeType", SqlDbType.Int, 0, CRP.FeeType);//费用类型
           
            // A value of 0 runs the report on the default connection, and any other value routes
            // it to the sub-databases of the named precincts.
            if (IsUsingDBAccess == 0)
            {
                //库兼容
                rc = DataSource.RunProc("ChargeReminderPlanModel_Report", pl, dt);
            }
            else
            {
                // With no short names the method returns -2 without querying.
                if (string.IsNullOrEmpty(CRP.PrecinctShortName))
                {
                    rd.NWRespCode = "-2";
                    rd.NWErrMsg = "有分区客户必传PrecinctShortName！";
                    return rd;
                }

                List<long> CleintDBIDList = new List<long>();
                long clientDBID = 0;

                // Each comma-separated name maps to a sub-database ID and duplicate IDs are
                // dropped; for example, names routing to 3, 7 and 3 give the list 3, 7, so each
                // database runs once.
                foreach (string s in CRP.PrecinctShortName.Split(','))
                {
                    clientDBID = new WyglClass.Charge.ChargeDao().SubDBIDRoute(s);
                    if (!CleintDBIDList.Any(d => d == clientDBID))
                    {
                        CleintDBIDList.Add(clientDBID);
                    }
                }

                rc = DataSource.RunProc("ChargeReminderPlanModel_Report", pl, dt, CleintDBIDList, 5000);
            }

            // Code -1 gets a fixed message about houses outside the allowed projects and groups,
            // while other negative codes are passed through with their summary and no rows are
            // mapped.
            if (rc.Code < 0)
            {
                if (rc.Code == -1)
                {
                    rd.NWRespCode = "-1";
                    rd.NWErrMsg = "不允许选择项目和组团之外的房产！";
                }
                else
                {
                    rd.NWRespCode = PublicFuction.CNullToStr(rc.Code);
                    rd.NWErrMsg = rc.Summary;
                }
                return rd;
            }

            // RecordCount is not set on this path; only Record is filled.
            List<ChargeReminderPlanModel> CRPL = ConvertHelper<ChargeReminderPlanModel>.FillModel(dt);
            rd.Record = new List<object>();
            rd.Record = CRPL.ToList<object>();
            return rd;
        }

      

      
        #endregion

    }
}
