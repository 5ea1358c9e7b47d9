/*
 * Turns caller input into coupon database work: each public method builds either a
 * stored-procedure call through DataSource.RunProc or a SQL text run through DataSource.Query or
 * Execute, then returns the filled DataTable, the ReturnCode, or a status string made from them.
 * Input comes as '|'-separated fields at fixed positions, as '§'/'∝' key-value strings decoded by
 * ConditionToDict, or as typed arguments. Methods that change data also send the signed-in
 * operator from SystemUsers.UserID, and GetSettlement reads the department list from the HTTP
 * session. No method keeps state between calls. The private helpers ConditionToDict and ToIdList
 * at the end are also used by the other part of the class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data.Sql;
using System.Web;

namespace ObteLix.UserPoint
{
    public partial  class UserPointBll
    {
        #region 使用确认单
        
        /// <summary>
        /// 批量添加优惠券
        /// </summary>
        /// <param name="saveStr"></param>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public ReturnCode BacthAdd(string saveStr, out DataTable dataTable)
        {
     
            // saveStr must hold at least eight '|'-separated fields in this order: name, card ID,
            // mobile, amount, company, remark, send type, send year. If a field is missing, the
            // first read past the end throws IndexOutOfRangeException, and any extra fields are
            // ignored.
            string[] arr = saveStr.Split('|');
              ParameterList parameter = new ParameterList();
              // The operator is the signed-in user from SystemUsers.UserID, never a value taken
              // from saveStr.
              parameter.addParameter("@OperUserID", SqlDbType.BigInt, 1, SystemUsers.UserID);
                parameter.addParameter("@UserName", SqlDbType.VarChar,20, arr[0]);
                parameter.addParameter("@CardID", SqlDbType.VarChar,50, arr[1]);
                parameter.addParameter("@MobilePhone", SqlDbType.VarChar,20, arr[2]);
                // An empty amount field is sent as 0. Any other text must parse as a decimal in
                // the current culture, or decimal.Parse throws before the procedure runs; for
                // example, a fourth field of "120.5" sends 120.5.
                parameter.addParameter("@SendAmount", SqlDbType.Decimal,20, arr[3] == "" ? 0 : decimal.Parse(arr[3]));
                parameter.addParameter("@SendCompany", SqlDbType.VarChar,500, arr[4]);
                parameter.addParameter("@Remark", SqlDbType.VarChar,1000, arr[5]);    
                parameter.addParameter("@SendType", SqlDbType.VarChar,2, arr[6]);
                parameter.addParameter("@SendYear", SqlDbType.VarChar, 10, arr[7]);
                // The pipe-string path has no company ID field, so it sends an empty one with
                // AddType 0. SingleAdd calls the same procedure with AddType 1, a real company ID
                // and a FileId, and this path sends no FileId.
                parameter.addParameter("@SendCompanyID", SqlDbType.VarChar, 20, "");
                parameter.addParameter("@AddType", SqlDbType.Int, 0,0);
             

           DataTable dt = new DataTable();
           // The caller gets both the ReturnCode and whatever rows the procedure produced through
           // dataTable.
           ReturnCode rc = DataSource.RunProc("Sales_UserPoint_BacthAdd",parameter,dt);
           dataTable = dt;
           return rc;

        }


        /// <summary>
        /// 添加优惠劵
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public ReturnCode SingleAdd(string data, long fileId, out DataTable dataTable)
        {

            // data is a '§'/'∝' key-value string. Every key read below must be present, or the
            // dictionary indexer throws KeyNotFoundException. An empty data string gives a null
            // dictionary, so the first lookup throws NullReferenceException.
            Dictionary<string,string> dic = ConditionToDict(data);

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@OperUserID", SqlDbType.BigInt, 1, SystemUsers.UserID);
            parameter.addParameter("@UserName", SqlDbType.VarChar, 20, dic["UserName"]);
            parameter.addParameter("@CardID", SqlDbType.VarChar, 50, dic["CardID"]);
            parameter.addParameter("@MobilePhone", SqlDbType.VarChar, 20, dic["MobilePhone"]);
            // SendAmount follows the same empty-to-zero rule as in BacthAdd.
            parameter.addParameter("@SendAmount", SqlDbType.Decimal, 20, dic["SendAmount"] == "" ? 0 : decimal.Parse(dic["SendAmount"]));
            parameter.addParameter("@SendCompany", SqlDbType.VarChar, 500, dic["SendCompany"]);
            parameter.addParameter("@Remark", SqlDbType.VarChar, 1000, dic["Remark"]);
            parameter.addParameter("@SendType", SqlDbType.VarChar, 2, dic["SendType"]);
            parameter.addParameter("@SendYear", SqlDbType.VarChar, 10, dic["SendYear"]);
            parameter.addParameter("@SendCompanyID", SqlDbType.VarChar, 20, dic["SendCompanyID"]);
            // AddType 1 and @FileId are what separate this call from BacthAdd; both methods run
            // the same procedure.
            parameter.addParameter("@AddType", SqlDbType.Int, 0, 1);
            parameter.addParameter("@FileId", SqlDbType.BigInt, 0, fileId);


            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_BacthAdd", parameter, dt);
            dataTable = dt;
            return rc;

        }

        /// <summary>
        /// 获取优惠劵详情
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCouponsDetail(string condition) {
            // condition is "couponId|userId", for example "12|34". Both parts are parsed as int
            // before they are formatted into the SQL, so non-numeric text throws FormatException
            // and a missing second part throws IndexOutOfRangeException.
            string[] param = condition.Split('|');
            string id = param[0];
            string userId = param[1];
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.*,b.UserName as OperatorName,c.CouponsNo,\r\n");
            // The CASE gives TradeType codes 0 to 6 a display label; any other code gets an empty
            // TradeTypeName.
            sb.Append("case TradeType\r\n");
            sb.Append("when 0 then '发放'\r\n");
            sb.Append("when 1 then '转让'\r\n");
            sb.Append("when 2 then '冻结'\r\n");
            sb.Append("when 3 then '解冻'\r\n");
            sb.Append("when 4 then '使用'\r\n");
            sb.Append("when 5 then '退房通过'\r\n");
            sb.Append("when 6 then '退房删除'\r\n");
            sb.Append("else '' end as TradeTypeName\r\n");
            sb.Append(",a.UseTaskID,a.TransferTaskID\r\n");
            sb.Append("from Sales_CouponsDetail a\r\n");
            sb.Append("left join System_Users b on a.OperatorUserID = b.UserID\r\n");
            sb.Append("left join Sales_Coupons c on a.CouponsID = c.ID\r\n");
            // Rows are limited to one coupon held by one owner and come back newest first by
            // OperatorDate.
            sb.AppendFormat("where a.CouponsID = '{0}' and a.UserID = {1}\r\n",int.Parse(id), int.Parse(userId));
            sb.Append("order by OperatorDate desc");
            DataTable dt = new DataTable();
            // The return value of Query is ignored; only the table it filled is returned.
            DataSource.Query(sb.ToString(),null,dt);
            return dt;


        }


        /// <summary>
        /// 获取优惠劵历史记录
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCoupinsHistory(string condition) { 
            // Returns the same history listing as GetCouponsDetail, but for every owner of the
            // coupon and with two computed task columns.
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.*,b.UserName as OperatorName,c.CouponsNo,\r\n");
            sb.Append("case TradeType\r\n");
            sb.Append("when 0 then '发放'\r\n");
            sb.Append("when 1 then '转让'\r\n");
            sb.Append("when 2 then '冻结'\r\n");
            sb.Append("when 3 then '解冻'\r\n");
            sb.Append("when 4 then '使用'\r\n");
            sb.Append("when 5 then '退房通过'\r\n");
            sb.Append("when 6 then '退房删除'\r\n");
            sb.Append("else '' end as TradeTypeName\r\n");
            // For TradeType 2 rows, TaskID is the highest TaskID in the use-detail table for the
            // same coupon whose UsedAmount equals this row's OccurAmount, or 0 when nothing
            // matches. Every other trade type gets 0. Because the match is on amount, two
            // TradeType 2 rows on one coupon with equal amounts resolve to the same task.
            sb.Append(",case a.TradeType\r\n");
            sb.Append("when 2 then isnull(\r\n");
            sb.Append("(select top 1 TaskID from Sales_BPM_CouponsUseDetail where CouponsID = a.CouponsID and UsedAmount = a.OccurAmount order by TaskID desc),0)\r\n");
            sb.Append("else 0 end  as TaskID,\r\n");
            // TransferTaskID is found the same way in the transfer-detail table, comparing
            // TransferAmount with OccurAmount.
            sb.Append("case a.TradeType\r\n");
            sb.Append("when 2 then isnull(\r\n");
            sb.Append("(select top 1 TaskID from Sales_BPM_CouponsTransferDetail where CouponsID = a.CouponsID and TransferAmount = a.OccurAmount order by TaskID desc),0)\r\n");
            sb.Append("else 0 end as TransferTaskID\r\n");
            sb.Append("from Sales_CouponsDetail a\r\n");
            sb.Append("left join System_Users b on a.OperatorUserID = b.UserID\r\n");
            sb.Append("left join Sales_Coupons c on a.CouponsID = c.ID\r\n");
            // condition must be the coupon ID alone. int.Parse throws on anything else, including
            // an empty string or a "|"-joined value.
            sb.AppendFormat("where a.CouponsID = '{0}'\r\n", int.Parse(condition));
            sb.Append("order by OperatorDate desc");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        
        }

        /// <summary>
        /// 冻结金额
        /// </summary>
        /// <param name="id"></param>
        /// <param name="freezeMoney"></param>
        /// <returns></returns>
        public ReturnCode FreezeAmount(long id, string freezeMoney)
        {
            string message = string.Empty;
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@Id", SqlDbType.BigInt, 0, id);
            // freezeMoney goes through decimal.Parse, so an empty or non-numeric string throws
            // before the database is reached.
            parameters.addParameter("@FreezeMoney", SqlDbType.Decimal, 20, decimal.Parse(freezeMoney));
            parameters.addParameter("@OperatorUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_Freeze", parameters, dt);
            // message stays empty unless the procedure returns at least one row; when it does, the
            // first cell of the first row becomes the message, with null turned into text by
            // CNullToStr.
            if (dt != null && dt.Rows.Count > 0)
            {
                message = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            // Only result code -101 replaces the ReturnCode summary with that message. Every other
            // code keeps the summary set by DataSource, even when a row came back.
            if (rc.Code == -101)
            {
                rc.Summary = message;
            }
            return rc;

        }

        /// <summary>
        /// 解冻金额
        /// </summary>
        /// <param name="id"></param>
        /// <param name="thawMoney"></param>
        /// <returns></returns>
        public ReturnCode ThawAmount(long id, string thawMoney)
        {
            // Works like FreezeAmount but runs the thaw procedure: the amount is parsed the same
            // way and the message replaces the summary only on code -101.
            string message = string.Empty;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Id", SqlDbType.BigInt,20, id);
            parameters.addParameter("@ThawMoney", SqlDbType.Decimal, 20, decimal.Parse(thawMoney));
            parameters.addParameter("@OperatorUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_Thaw", parameters, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                message = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            if (rc.Code == -101)
            {
                rc.Summary = message;

            }
            return rc;

        }


        /// <summary>
        /// 审核，反审核
        /// </summary>
        /// <param name="id"></param>
        /// <param name="checkIdea">审核意见</param>
        /// <param name="checkStep">0：反审核 1:审核</param>
        /// <returns></returns>
        public string CouponsCheck(string id, string couponsNo, string checkIdea, string checkStep)
        {
            string result = string.Empty;
            ParameterList parameters = new ParameterList();
            // id must parse as long and checkStep as byte (0 to 255), otherwise Parse throws
            // FormatException or OverflowException before the call.
            parameters.addParameter("@ID", SqlDbType.BigInt, 0, long.Parse(id));
            parameters.addParameter("@CouponsNo", SqlDbType.VarChar, 20, couponsNo);
            parameters.addParameter("@CheckIdea", SqlDbType.VarChar, 100, checkIdea);
            parameters.addParameter("@OperUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parameters.addParameter("@CheckStep", SqlDbType.TinyInt, 0, byte.Parse(checkStep)); 
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_Check", parameters, dt);
            // Returns "code|message", built from the numeric ReturnCode and the first cell of the
            // first result row; for code 1 and a cell holding X the result is "1|X". The procedure
            // must return at least one row, or Rows[0] throws IndexOutOfRangeException.
            result = rc.Code + "|" + dt.Rows[0][0].ToString();
            return result;
        }


        /// <summary>
        /// 批量审核，反审核
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="checkIdea"></param>
        /// <param name="checkStep"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        public string CouponsBacthCheck(string ids, string checkIdea, byte checkStep, byte checkType)
        {
            string result = string.Empty;
            ParameterList parameters = new ParameterList();
            // ids is expected to end with one trailing separator, which Substring removes: "3,5,"
            // becomes "3,5". An empty string is sent as empty, and a null ids throws
            // NullReferenceException on Length.
            parameters.addParameter("@IDS", SqlDbType.VarChar, 1000, ids == "" ? "" : ids.Substring(0, ids.Length - 1));
            parameters.addParameter("@OperUserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            parameters.addParameter("@CheckIdea", SqlDbType.VarChar,100, checkIdea);
            parameters.addParameter("@CheckStep", SqlDbType.TinyInt, 0, checkStep);
            parameters.addParameter("@CheckType", SqlDbType.TinyInt, 0, checkType);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Sales_UserPoint_BacthCheck", parameters, dt);

            // Non-negative codes come back as their number in text form, and -101 and -102 each
            // have a fixed message here. Any other negative code takes the first cell of the
            // returned table, so the procedure must supply a row in that case.
            if (code.Code >= 0)
            {
                result = code.Code.ToString();
            }
            else if (code.Code == -101)
            {
                result = "在使用中的优惠券不能反审核！";
            }
            else if (code.Code == -102)
            {
                result = "您没有管理单元权限！";
            }
            else
            {
                result = dt.Rows[0][0].ToString();
            }

            return result;
        }


        /// <summary>
        /// 批量发送短信
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="sendContent"></param>
        /// <returns></returns>
        public int BacthSendMsg(string ids, string sendContent)
        {

             ParameterList parameters = new ParameterList();
             // Uses the same trailing-separator convention as CouponsBacthCheck: the last
             // character of a non-empty ids is cut off.
             parameters.addParameter("@IDS", SqlDbType.VarChar,1000, ids == "" ? "" : ids.Substring(0, ids.Length - 1));
             parameters.addParameter("@SendContent", SqlDbType.VarChar,500, sendContent);
            DataTable dt = new DataTable();
            // Only the numeric code is returned; any rows the procedure produces are discarded.
            ReturnCode code = DataSource.RunProc("Sales_UserPoint_BacthSend", parameters, dt);
            return  code.Code;
        
        }
        /// <summary>
        /// This overload sends the whole batch to the same procedure as one NVarChar XML text,
        /// instead of an ID list with a single message, and likewise returns only the code.
        /// </summary>
        public int BacthSendMsg(string xml)
        {

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@xmlText", SqlDbType.NVarChar, 0, xml);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Sales_UserPoint_BacthSend", parameters, dt);
            return code.Code;

        }


        /// <summary>
        /// 获取优惠劵发送信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable GetSendMsg(string ids) {

            StringBuilder sb = new StringBuilder();
            sb.Append("select a.CouponsNo,b.UserName,\r\n");
            // MobilePhone is not this coupon's own number but the phone on the owner's most
            // recently sent coupon that is not canceled, ordered by SendDate. All coupons of one
            // owner therefore show the same number.
            sb.Append("(select top 1 MobilePhone from Sales_Coupons where IsCanceled = 0 \r\n");
            sb.Append("and UserID = (select UserID from Sales_Coupons where ID = a.ID) order by SendDate desc ) as MobilePhone\r\n");
            sb.Append("from Sales_Coupons a\r\n");
            sb.Append("left join System_Users b on a.UserID = b.UserID\r\n");
            // ToIdList keeps only numeric entries, so " 4,9,x" gives IN(4,9), and input with no
            // numbers at all gives IN(-1).
            sb.AppendFormat("where a.ID in({0})",ToIdList(ids));
            sb.Append(" order by a.CouponsNo");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null,dt);
            return dt;
        }


        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="typeId">字段类型ID</param>
        /// <returns></returns>
        public DataTable GetParamValue(int typeId) {

            // Returns every column of the parameter-value rows for one type, in OrderId order;
            // typeId is an int formatted into the SQL.
            string sql = string.Format("select * from System_ParamValue where ParamTypeID = {0} order by OrderId",typeId);
            DataTable dt = new DataTable();
            DataSource.Query(sql,null,dt);
            return dt;

        }

        /// <summary>
        /// 获取优惠券编号
        /// </summary>
        /// <returns></returns>
        public DataTable GetCouponsNo(string deptId, string sendType)
        {
            // The number comes from the scalar database function Get_CouponsCode, read back as a
            // single-row, single-column table; null arguments are sent as empty strings.
            string sql = "select dbo.Get_CouponsCode(@DeptId,@SendType)";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@DeptId", SqlDbType.VarChar, 50, deptId ?? string.Empty);
            parameters.addParameter("@SendType", SqlDbType.VarChar, 50, sendType ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(),parameters,dt);
            return dt;
        }


        /// <summary>
        /// 抵消确认单
        /// </summary>
        /// <param name="couponsNo">优惠劵编号</param>
        /// <param name="userName">姓名</param>
        /// <param name="sendCompany">发放公司</param>
        /// <param name="isCanceled">是否作废</param>
        /// <param name="beginUseDate">开始使用日期</param>
        /// <param name="endUseDate">结束使用日期</param>
        /// <param name="type">任务类型</param>
        /// <param name="isSubmitCheck">审核状态</param>
        /// <param name="houseName">房间号</param>
        /// <param name="settledCompany">结算公司</param>
        /// <param name="flag">确认,查询</param>
        /// <returns></returns>
        public DataTable GetDiscountUse(string couponsNo, string userName, string sendCompany, string isCanceled, string beginUseDate, string endUseDate,byte type,string isSubmitCheck,
            string houseName,string settledCompany,int flag,string usedCompany,string sendType)
        {
            // Each filter is passed to the search procedure unchanged, empty strings included. The
            // procedure's return code is not inspected, and only its rows are returned.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CouponsNo", SqlDbType.VarChar, 20, couponsNo);
            parameters.addParameter("@UserName", SqlDbType.VarChar, 20, userName);
            parameters.addParameter("@SendCompany", SqlDbType.VarChar, 100, sendCompany);
            parameters.addParameter("@UsedCompany", SqlDbType.VarChar, 100, usedCompany);
            parameters.addParameter("@IsCanceled", SqlDbType.VarChar, 50, isCanceled);
            parameters.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, isSubmitCheck);
            parameters.addParameter("@BeginUseDate", SqlDbType.VarChar, 10, beginUseDate);
            parameters.addParameter("@EndUseDate", SqlDbType.VarChar, 10, endUseDate);
            parameters.addParameter("@Type", SqlDbType.TinyInt, 0, type);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 200, houseName);
            parameters.addParameter("@SettledCompany", SqlDbType.VarChar, 200, settledCompany);
            parameters.addParameter("@Flag",SqlDbType.Int,0,flag);
            parameters.addParameter("@SendType", SqlDbType.Int, 0, sendType);
            DataTable dt = new DataTable();
             DataSource.RunProc("UserPoint_DiscountUseConfirm_BPM_Search",parameters,dt);
             return dt;


        }

        /// <summary>
        /// 抵消确认单
        /// </summary>
        /// <param name="condition">以|分隔的查询条件</param>
        /// <returns></returns>
        public DataTable GetDiscountUse( string condition)
        {
            // A null or empty condition is replaced by eight separators, which split into nine
            // empty fields, so the reads up to param[8] stay in range. A non-empty condition must
            // carry at least nine fields itself.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "||||||||";
            }
            // Field positions are 0 coupon no, 1 user name, 2 send company, 3 and 4 begin and end
            // date, 5 submit-check status, 6 canceled flag, 7 house name and 8 used company. Note
            // that 5 and 6 are read in the opposite order to how they are added.
            string[] param = condition.Split('|');
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CouponsNo", SqlDbType.VarChar, 20, param[0]);
            parameters.addParameter("@UserName", SqlDbType.VarChar, 20, param[1]);
            parameters.addParameter("@SendCompany", SqlDbType.VarChar, 100, param[2]);
            parameters.addParameter("@IsCanceled", SqlDbType.VarChar, 50, param[6]);
            parameters.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, param[5]);
            parameters.addParameter("@BeginUseDate", SqlDbType.VarChar, 10, param[3]);
            parameters.addParameter("@EndUseDate", SqlDbType.VarChar, 10, param[4]);
            // This overload always searches with @Type 0 and sends no @SettledCompany, @Flag or
            // @SendType, unlike the typed overload above.
            parameters.addParameter("@Type", SqlDbType.TinyInt, 0, 0);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 200, param[7]);
            parameters.addParameter("@UsedCompany", SqlDbType.VarChar, 100, param[8]);
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_DiscountUseConfirm_BPM_Search", parameters, dt);
            return dt;

        }

        /// <summary>
        /// 使用汇总表
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetUseSummary(string condition)
        {
            // condition must hold the keys SendCompany, BeginUseDate and EndUseDate. SendCompany
            // is sent as NVarChar and the two dates as short text.
            Dictionary<string, string> dic = ConditionToDict(condition);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SendCompany", SqlDbType.NVarChar,200,dic["SendCompany"]);
            parameters.addParameter("@BeginUseDate", SqlDbType.VarChar,10,dic["BeginUseDate"]);
            parameters.addParameter("@EndUseDate", SqlDbType.VarChar,10,dic["EndUseDate"]);
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_Use_SummaryReport",parameters,dt);
            return dt;

        }


        /// <summary>
        /// 获取优惠劵转让单
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataTable GetDiscountTransfer(string condition,string type)
        {
            // The coupon number and the three name and company filters are trimmed. The dates,
            // status flags and Number are sent as given, and any missing key throws
            // KeyNotFoundException.
            Dictionary<string, string> dic = ConditionToDict(condition);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CouponsNo", SqlDbType.VarChar, 20, dic["CouponsNo"].Trim());
            parameters.addParameter("@TransferUserName", SqlDbType.VarChar, 100, dic["TransferUserName"].Trim());
            parameters.addParameter("@AssigneeUserName", SqlDbType.VarChar, 100, dic["AssigneeUserName"].Trim());
            parameters.addParameter("@SendCompany", SqlDbType.VarChar, 100, dic["SendCompany"].Trim());
            parameters.addParameter("@BeginApplyDate", SqlDbType.VarChar, 10, dic["BeginApplyDate"]);
            parameters.addParameter("@EndApplyDate", SqlDbType.VarChar, 10, dic["EndApplyDate"]);
            parameters.addParameter("@IsCanceled", SqlDbType.VarChar, 50, dic["IsCanceled"]);
            parameters.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dic["IsSubmitCheck"]);
            parameters.addParameter("@Number", SqlDbType.VarChar, 100, dic["Number"]);
            parameters.addParameter("@Type", SqlDbType.TinyInt, 0, type);
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_DiscountTransfer_BPM_Search",parameters,dt);
            return dt;

        }


        /// <summary>
        /// 获取已转让成功的优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetTransferedCoupons(string userId) {
            // Lists the coupon lines of transfers made by the given user as transferor, keeping
            // only transfers that are not canceled and have IsSubmitCheck 2. Each line carries the
            // send type, year, face value and the transferor's name and post title.
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.TaskID,a.TransferUserID,a.TransferPerson,a.AssigneeUserID,a.AssigneePerson,\r\n");
            sb.Append("b.CouponsID,b.CouponsNo,b.SendCompany,c.FaceValue, d.SendType,d.SendYear,p1.ParamValueName as SendTypeName,\r\n");
            sb.Append("u1.UserName as OwnerName,u1.PostTitle\r\n");
            sb.Append("from Sales_BPM_DiscountTransfer a\r\n");
            sb.Append("left join Sales_BPM_CouponsTransferDetail b on a.TaskID = b.TaskID\r\n");
            sb.Append("left join Sales_Coupons c on c.ID = b.CouponsID\r\n");
            sb.Append("left join Sales_SendDetail d on d.CouponsID = c.ID\r\n");
            // The send-type name is found by matching SendType, converted to text, against the
            // parameter values of one fixed parameter type.
            sb.Append("left join System_ParamValue p1 on p1.ParamValue = convert(varchar(10),d.SendType) and p1.ParamTypeID = 25081510\r\n");
            sb.Append("left join System_Users u1 on u1.UserID = a.TransferUserID\r\n");
            sb.Append("where a.IsCanceled = 0 and a.IsSubmitCheck = 2 and a.TransferUserID = @UserId\r\n");
            ParameterList parameters = new ParameterList();
            // userId is bound as a VarChar parameter, and a null userId is sent as an empty
            // string.
            parameters.addParameter("@UserId", SqlDbType.VarChar, 20, userId ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),parameters,dt);
            return dt;
        
        }

        /// <summary>
        /// 根据部门ID获取部门信息
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        public DataTable GetDeptById(string deptId) {
            // Returns every column of the department row with the given ID; a null deptId is sent
            // as empty.
            string sql = "select * from System_Department where DepartmentID = @DeptId";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@DeptId", SqlDbType.VarChar, 50, deptId ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql,parameters,dt);
            return dt;
        }


        /// <summary>
        /// 根据用户ID获取用户信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetUserById(int userId)
        {
            StringBuilder sb = new StringBuilder();
            // CardID is taken from the user's PostTitle column.
            sb.Append("select PostTitle as CardID,\r\n");
            // MobilePhone prefers the phone on the user's latest coupon that is not canceled, by
            // SendDate, and falls back to the user record's own phone, or empty when that is null.
            // userId is an int, formatted into the SQL three times.
            sb.AppendFormat("case when exists(select top 1 MobilePhone from Sales_Coupons where UserID = {0} and IsCanceled = 0 order by SendDate desc)\r\n",userId);
            sb.AppendFormat("then isnull((select top 1 MobilePhone from Sales_Coupons where UserID = {0} and IsCanceled = 0 order by SendDate desc),'')\r\n",userId);
            sb.Append("else ISNULL(MobilePhone,'')\r\n");
            sb.Append("end as MobilePhone\r\n");
            sb.AppendFormat("from System_Users where UserID = {0}\r\n", userId);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null,dt);
            return dt;

        }


        /// <summary>
        /// 添加发发放类型权限
        /// </summary>
        /// <param name="values"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddSendTypePermission(string values, long roleId)
        {
            StringBuilder sb = new StringBuilder();
            // Upserts the role's single row for special-value type 25: it is inserted on the first
            // call and overwritten afterwards. A call therefore replaces the role's whole
            // send-type list rather than adding to it.
            sb.Append("if not exists(select 1 from System_RoleSpecialValue where RoleID = @RoleID and TypeID = 25)\r\n");
            sb.Append("begin\r\n");
            sb.Append("insert into System_RoleSpecialValue(RoleID,TypeID,TypeValue)\r\n");
            sb.Append(" values(@RoleID,25,@Values)\r\n");
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("update System_RoleSpecialValue set TypeValue = @Values\r\n");
            sb.Append("where RoleID = @RoleID and TypeID = 25\r\n");
            sb.Append("end");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RoleID",SqlDbType.BigInt,1,roleId);
            parameters.addParameter("@Values", SqlDbType.VarChar, 20, values);
            // Both branches run as one batch through Execute, and its ReturnCode is returned
            // unchanged.
            ReturnCode code = DataSource.Execute(sb.ToString(),parameters);
            return code;
        
        }

        /// <summary>
        /// 根据系统角色ID查询关联发放类型
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public DataTable GetSendTypePermission(long roleId)
        {
            // Reads back the row written by AddSendTypePermission for one role; roleId is a long
            // formatted into the SQL.
            string sql = string.Format("select * from System_RoleSpecialValue where TypeID = 25 and RoleID = {0}",roleId);
            DataTable dt = new DataTable();
            DataSource.Query(sql,null,dt);
            return dt;
        
        }


        /// <summary>
        /// 根据用户ID获取关联发放类型
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetSendTypePermissionByUserId(long userId)
        {
            string values = string.Empty;
            string newValues = string.Empty;
            // Reads the type-25 rows of every role the user belongs to, so a user in several roles
            // gets the union of their send types.
            string sql = string.Format("select * from System_RoleSpecialValue where TypeID = 25 and RoleID in (select RoleID from System_RoleUser where UserID = {0})", userId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Non-empty TypeValue strings are appended one after another, each followed by
                    // a comma.
                    string typeValue = dt.Rows[i]["TypeValue"].ToString();
                    if (!string.IsNullOrEmpty(typeValue))
                    {
                        values += typeValue + ",";
                    }
                   
                }
                if (!string.IsNullOrEmpty(values))
                {
                    // Splitting, skipping empty items and keeping only the first occurrence
                    // removes duplicates across roles while keeping order. For example, rows "1,2"
                    // and "2,3" give "1,2,2,3," and end as "1,2,3".
                    string[] strs = values.Split(',');
                    List<string> li= new List<string>();
                    foreach (var item in strs)
                    {
                        if (!li.Contains(item) && !string.IsNullOrEmpty(item))
                        li.Add(item);
                    }
                    for (int j = 0; j < li.Count; j++)
                    {
                        newValues += li[j] + ",";
                    }
                    // The trailing comma is cut off. A user with no roles, or with only empty
                    // values, gets an empty string.
                    newValues = newValues.Substring(0,newValues.Length - 1);
                }
            }
          
            return newValues;

        }

    
        /// <summary>
        /// 获取客户端生成报表权限
        /// </summary>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public DataTable GetDefineReport(string menuId) {
            // Returns the report definitions for one menu, ordered by ID; a null menuId is sent as
            // empty.
            string sql = "select * from System_ReportDefinition where MenuID = @MenuId order by ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MenuId", SqlDbType.VarChar, 50, menuId ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql,parameters,dt);
            return dt;
        }

        #endregion

        #region 优惠劵结算

        /// <summary>
        /// 获取可结算信息
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="type">结算类型</param>
        /// <returns></returns>
        public DataTable GetCanSettled(string ids,int type)
        {
            ParameterList parameters = new ParameterList();
            // ids is sent exactly as given, without the trailing-character removal used by the
            // batch check. The ReturnCode is not inspected, and only the rows are returned.
            parameters.addParameter("@IDS", SqlDbType.VarChar,0, ids);
            parameters.addParameter("@Type", SqlDbType.Int, 0, type);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UserPoint_Settlement_GetCanSettled",parameters,dt);
            return dt;

        }

        /// <summary>
        /// 获取可结算信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetSettleUse(string couponsNo, string userName, string sendCompany, string isCanceled, string beginUseDate, string endUseDate, 
            byte type, string isSubmitCheck, string houseName, string settledCompany, int flag,int settleType,string usedCompany)
        {
            // Sends the settlement-candidate search the same filters as the typed GetDiscountUse,
            // plus the current operator's user ID; only the filled table is returned.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CouponsNo", SqlDbType.VarChar, 20, couponsNo);
            parameters.addParameter("@UserName", SqlDbType.VarChar, 20, userName);
            parameters.addParameter("@SendCompany", SqlDbType.VarChar, 100, sendCompany);
            parameters.addParameter("@UsedCompany", SqlDbType.VarChar, 100, usedCompany);
            parameters.addParameter("@IsCanceled", SqlDbType.VarChar, 50, isCanceled);
            parameters.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, isSubmitCheck);
            parameters.addParameter("@BeginUseDate", SqlDbType.VarChar, 10, beginUseDate);
            parameters.addParameter("@EndUseDate", SqlDbType.VarChar, 10, endUseDate);
            parameters.addParameter("@Type", SqlDbType.TinyInt, 0, type);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 200, houseName);
            parameters.addParameter("@SettledCompany", SqlDbType.VarChar, 200, settledCompany);
            parameters.addParameter("@Flag", SqlDbType.Int, 0, flag);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_Settlement_CanSettled",parameters,dt);
            return dt;
        }

        /// <summary>
        /// 添加优惠劵结算
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public int AddSettlement(string data, string xml)
        {
            // data must carry Title, SettlementUserID, SettlementDate, Remark and SettleType. The
            // two numeric keys are parsed as int, so an empty value throws FormatException before
            // the call.
            Dictionary<string,string> dic = ConditionToDict(data); 
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Title", SqlDbType.VarChar,200, dic["Title"]);
            parameters.addParameter("@SettlementUserID", SqlDbType.BigInt, 0, int.Parse(dic["SettlementUserID"]));
            parameters.addParameter("@SettlementDate", SqlDbType.VarChar,10, dic["SettlementDate"]);
            parameters.addParameter("@Remark", SqlDbType.VarChar,1000, dic["Remark"]);
            parameters.addParameter("@UserId", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parameters.addParameter("@SettleType", SqlDbType.Int ,0,int.Parse(dic["SettleType"]));
            // Before sending, every {Opdate} in xml is replaced by today's date as yyyy-MM-dd and
            // every {OpUserId} by the current user's ID. This lets callers build the detail XML
            // with placeholders, but a null xml throws NullReferenceException.
            parameters.addParameter("@Xml", SqlDbType.VarChar, 0, xml.Replace("{Opdate}", DateTime.Now.ToString("yyyy-MM-dd")).Replace("{OpUserId}", SystemUsers.UserID.ToString()));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UserPoint_Settlement_Add",parameters,dt);
            // Only the procedure's numeric code is returned; its rows are discarded.
            return rc.Code;
        }


        /// <summary>
        /// 编辑优惠劵结算
        /// </summary>
        /// <param name="id"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public int EditSettlement(int id,string data,string xml)
        {
            // Same as AddSettlement except for the @ID of the settlement to change and the edit
            // procedure; the same keys are required and the same placeholders are filled.
            Dictionary<string,string> dic = ConditionToDict(data); 
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.Int,0, id);
            parameters.addParameter("@Title", SqlDbType.VarChar,200, dic["Title"]);
            parameters.addParameter("@SettlementUserID", SqlDbType.BigInt, 0, int.Parse(dic["SettlementUserID"]));
            parameters.addParameter("@SettlementDate", SqlDbType.VarChar,10, dic["SettlementDate"]);
            parameters.addParameter("@Remark", SqlDbType.VarChar,1000, dic["Remark"]);
            parameters.addParameter("@UserId", SqlDbType.BigInt, 0, SystemUsers.UserID); 
            parameters.addParameter("@SettleType", SqlDbType.Int, 0, int.Parse(dic["SettleType"]));
            parameters.addParameter("@Xml", SqlDbType.VarChar, 0,xml.Replace("{Opdate}",DateTime.Now.ToString("yyyy-MM-dd")).Replace("{OpUserId}",SystemUsers.UserID.ToString()));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UserPoint_Settlement_Edit",parameters,dt);
            return rc.Code;
        
        }

        /// <summary>
        /// 获取优惠劵结算
        /// </summary>
        /// <param name="id"></param>
        /// <param name="settleStatus">0:未提交 1：已提交</param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetSettlement(int id,int settleStatus,string condition)
        {
            // Builds the SQL in a fixed order: select list, joins, the required department
            // restriction, one status-or-ID clause, and then optional filters from condition.
            // Every user-typed filter value is bound as a parameter.
            StringBuilder sb = new StringBuilder();
            ParameterList parameters = new ParameterList();
            sb.Append("select distinct a.*,u1.UserName as SettlementUserName,u2.UserName as OperUserName,\r\n");
            sb.Append("case a.IsSubmitCheck\r\n");
            sb.Append("when 0 then '待提交'\r\n");
            sb.Append("when 1 then '已提交'\r\n");
            sb.Append("when 2 then '已审核'\r\n");
            sb.Append("when 3 then '已退回'\r\n");
            sb.Append("when 4 then '已拒绝'\r\n");
            // IsSubmitCheck 0 to 4 get a display label, any other value an empty SubmitCheckName,
            // and the settlement date is cut to yyyy-mm-dd with style 120.
            sb.Append("else '' end as SubmitCheckName,u3.UserName as CheckUserName,convert(varchar(10),a.SettlementDate,120) as SettlementDateF\r\n");
            sb.Append("from Sales_CouponsSettlement a\r\n");
            // The detail join, needed for the department filter, repeats a settlement once per
            // detail line, and the DISTINCT above folds those repeats back into one row.
            sb.Append("left join Sales_CouponsSettlementDetail b on a.ID = b.SettlementID \r\n");
            sb.Append("left join System_Users u1 on a.SettlementUserID = u1.UserID\r\n");
            sb.Append("left join System_Users u2 on a.OpUserId = u2.UserID\r\n");
            sb.Append("left join System_Users u3 on a.CheckUserID = u3.UserID\r\n");
            sb.Append("left join System_Department d1 on d1.DepartmentID = b.UsedCompanyID\r\n");
            sb.Append("where\r\n");
            // Keeps only settlements with a detail whose used company is in the session's
            // ManageDepartmentsID text, inserted as is. The session entry must exist, or ToString
            // throws NullReferenceException, and it must be a comma list for IN(...) to parse.
            sb.AppendFormat("b.UsedCompanyID in({0}) and \r\n",HttpContext.Current.Session["ManageDepartmentsID"].ToString());
            // With a specific ID, status 2 skips the IsCanceled check, so a canceled settlement is
            // still returned; any other status also requires IsCanceled = 0.
            if (id != 0)
            {
                if (settleStatus == 2)
                {
                    sb.AppendFormat(" a.ID = {0}", id);
                }
                else
                {
                    sb.AppendFormat(" a.IsCanceled = 0 and a.ID = {0}",id);
                }
                
                
            }
            else
            {
                // Without an ID, status 0 lists IsSubmitCheck 0, 1 or 3 and status 1 lists
                // IsSubmitCheck 2, both only for settlements that are not canceled. Any other
                // value lists IsSubmitCheck 4 whether canceled or not.
                if (settleStatus == 0)
                {
                    sb.Append(" a.IsCanceled = 0 and a.IsSubmitCheck in(0,1,3)");
                }
                else if (settleStatus ==1)
                {
                    sb.Append(" a.IsCanceled = 0 and a.IsSubmitCheck in(2)");
                }
                else
                {
                    sb.Append(" a.IsSubmitCheck in(4)");
                }
            }

            if (!string.IsNullOrEmpty(condition))
            {
                // When condition is given, all five keys must be present even if empty, or
                // KeyNotFoundException is thrown. Each non-empty key adds one clause with its own
                // parameter; Title and user name are trimmed, and the company name is matched
                // against the full ancestor path without trimming.
                Dictionary<string,string> dic = ConditionToDict(condition);
                if (!string.IsNullOrEmpty(dic["Title"]))
                {
                    sb.Append("and a.Title like '%' + @Title + '%' \r\n");
                    parameters.addParameter("@Title", SqlDbType.VarChar, 200, dic["Title"].Trim());
                }
                if (!string.IsNullOrEmpty(dic["SettledUserName"]))
                {
                    sb.Append("and u1.UserName like '%' + @SettledUserName + '%' \r\n");
                    parameters.addParameter("@SettledUserName", SqlDbType.VarChar, 200, dic["SettledUserName"].Trim());
                }
                if (!string.IsNullOrEmpty(dic["BeginSettlementDate"]))
                {
                    sb.Append("and a.SettlementDate >= @BeginSettlementDate \r\n");
                    parameters.addParameter("@BeginSettlementDate", SqlDbType.VarChar, 50, dic["BeginSettlementDate"].Trim());
                }
                if (!string.IsNullOrEmpty(dic["EndSettlementDate"]))
                {
                    sb.Append("and a.SettlementDate <= @EndSettlementDate \r\n");
                    parameters.addParameter("@EndSettlementDate", SqlDbType.VarChar, 50, dic["EndSettlementDate"].Trim());
                }
                if (!string.IsNullOrEmpty(dic["UsedCompanyName"]))
                {
                    sb.Append("and d1.AncestorName like '%' + @UsedCompanyName + '%'");
                    parameters.addParameter("@UsedCompanyName", SqlDbType.VarChar, 500, dic["UsedCompanyName"]);
               
                }
               
            }
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),parameters,dt);
            return dt;

        }

        /// <summary>
        /// 获取优惠劵结算
        /// </summary>
        /// <param name="settleStatus">0:未提交 1：已提交 2已拒绝</param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetSettlement(int settleStatus, string condition)
        {
            // Passes ID 0 so that the status branch of the main overload alone picks the rows.
            return GetSettlement(0,settleStatus, condition); 
        }



        /// <summary>
        /// 获取详细情况
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetSettlementDetail(int id)
        {
            // Returns one row per detail line of a settlement that is not canceled, with the
            // coupon number and the coupon's sending department. Because of the left join, a
            // settlement with no detail lines still yields one row of nulls, and a canceled or
            // unknown ID yields none.
            StringBuilder sb = new StringBuilder();
            sb.Append("select b.*,c.CouponsNo,d.DepartmentID as SendDeptId \r\n");
            sb.Append("from Sales_CouponsSettlement a\r\n");
            sb.Append("left join Sales_CouponsSettlementDetail b on a.ID = b.SettlementID\r\n");
            sb.Append("left join Sales_Coupons c on b.CouponsID = c.ID\r\n");
            sb.Append("left join System_Department d on d.DepartmentID = c.DepartmentId\r\n");
            sb.AppendFormat("where a.IsCanceled = 0 and a.ID = {0}",id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null,dt);
            return dt;

        }

        /// <summary>
        /// 审核，反审核
        /// </summary>
        /// <param name="id"></param>
        /// <param name="checkIdea">审核意见</param>
        /// <param name="checkStep">0：反审核 1:审核</param>
        /// <returns></returns>
        public string SettlementCheck(string id, string checkIdea, string checkStep)
        {
            string result = string.Empty;
            ParameterList parameters = new ParameterList();
            // Follows the same parse rules and "code|message" result as CouponsCheck, but runs the
            // settlement check procedure, which must also return at least one row.
            parameters.addParameter("@ID", SqlDbType.BigInt, 0, long.Parse(id));
            parameters.addParameter("@CheckIdea", SqlDbType.VarChar, 100, checkIdea);
            parameters.addParameter("@OperUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parameters.addParameter("@CheckStep", SqlDbType.TinyInt, 0, byte.Parse(checkStep));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UserPoint_Settlement_Check", parameters, dt);
            result = rc.Code + "|" + dt.Rows[0][0].ToString();
            return result;
        }

        /// <summary>
        /// 根据用户姓名获取用户已结算金额
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public DataTable GetPersonalSettled(string userName)
        {
            ParameterList parameters  = new ParameterList();
            // userName is trimmed before sending, so a null userName throws
            // NullReferenceException.
            parameters.addParameter("@UserName",SqlDbType.VarChar,20,userName.Trim());
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_Settlement_PersonalSettled",parameters,dt);
            return dt;

        }

        /// <summary>
        /// 获取公司结算详情
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCompanySettled(string condition) {
            // condition is "companyName|settlementDate": both parts are required, and only the
            // company name is trimmed.
            string[] arr = condition.Split('|');
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CompanyName", SqlDbType.VarChar,20, arr[0].Trim());
            parameters.addParameter("@SettlementDate", SqlDbType.VarChar,10, arr[1]);
            DataTable dt = new DataTable();
            DataSource.RunProc("UserPoint_Settlement_CompanySettled",parameters,dt);
            return dt;
        }

        /// <summary>
        /// 获取小组结算情况
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetGroupSettled(string condition) {
            string start = string.Empty;
            string end = string.Empty;
            if (!string.IsNullOrEmpty(condition))
            {
                // condition is a range joined by the character 至, so "A至B" sends A and B. An empty
                // condition, or one with no separator or more than one, sends two empty strings.
                string[] arr = condition.Split(new string[] { "至" }, StringSplitOptions.None);
                if (arr.Length == 2)
                {
                    start = arr[0];
                    end = arr[1];
               }   
            }
           
            ParameterList parameters = new ParameterList();
            DataTable dt = new DataTable();
            parameters.addParameter("@SettlementStartDate", SqlDbType.VarChar,10, start);
            parameters.addParameter("@SettlementEndDate", SqlDbType.VarChar,10, end);
            DataSource.RunProc("UserPoint_Settlement_GroupSettled",parameters,dt);
            return dt;
        }





        #endregion

        #region 其它带使用优惠劵

        /// <summary>
        /// 保存其它带使用优惠券
        /// </summary>
        /// <param name="data"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public ReturnCode SaveOtherUse(string data,out DataTable table)
        {
            ParameterList parameters = new ParameterList();
            // The whole record is sent as one NVarChar text in @data for the procedure to
            // interpret, and both the rows and the code come back to the caller.
            parameters.addParameter("@data", SqlDbType.NVarChar,0, data);
            parameters.addParameter("@userId", SqlDbType.BigInt,0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_SaveOtherUse",parameters,dt);
            table = dt;
            return rc;
        }


        /// <summary>
        /// 删除其它带使用优惠券
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public ReturnCode DelOtherUse(long taskId, out DataTable table)
        {
            ParameterList parameters = new ParameterList();
            // Deletes by task ID, together with the current operator; any rows the procedure
            // returns go back through table.
            parameters.addParameter("@taskId", SqlDbType.BigInt,0, taskId);
            parameters.addParameter("@userId", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_DelOtherUse", parameters, dt);
            table = dt;
            return rc;
        }


        /// <summary>
        /// 修改其它带使用优惠券
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="fileId"></param>
        /// <param name="UseType">退房,续房</param>
        /// <param name="HouseName"></param>
        /// <param name="CarType"></param>
        /// <param name="Other"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public ReturnCode ModifyOtherUse(long taskId, long fileId, int UseType, string HouseName, string CarType, string Other, string Remark)
        {
            // Every field is sent as given, together with the current user, and the procedure's
            // ReturnCode is returned directly without looking at its rows.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@taskId", SqlDbType.BigInt,0, taskId);
            parameters.addParameter("@fileId", SqlDbType.BigInt,0, fileId);
            parameters.addParameter("@userId", SqlDbType.BigInt,0, SystemUsers.UserID);
            parameters.addParameter("@UseType", SqlDbType.Int,0, UseType);
            parameters.addParameter("@HouseName", SqlDbType.VarChar,100, HouseName);
            parameters.addParameter("@CarType", SqlDbType.NVarChar,100, CarType);
            parameters.addParameter("@Other", SqlDbType.NVarChar,100, Other);
            parameters.addParameter("@Remark", SqlDbType.NVarChar,500, Remark);
            DataTable dt = new DataTable();
            return DataSource.RunProc("Sales_UserPoint_ModifyOtherUse",parameters,dt);

        }

        /// <summary>
        /// 是否存在其它使用优惠券
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="isCanceled"></param>
        /// <returns></returns>
        public bool IsExistsOtherUse(long taskId, int isCanceled)
        { 
            bool isExsit = false;
            // Checks whether a use-confirm task with the given canceled flag exists, returning
            // true when at least one row comes back. Both values are numeric and formatted into
            // the SQL.
            string sql = string.Format("SELECT 1 FROM Sales_BPM_DiscountUseConfirm WHERE TaskID = {0} and IsCanceled = {1}",taskId,isCanceled);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                isExsit = true;
            }
            return isExsit;
        }

        /// <summary>
        /// 获取其它使用优惠券详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public DataTable OtherUseDetail(long taskId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT a.UseType,b.TotalUsedAmount,b.HouseName,a.CarType,b.FileID,\r\n");
            sb.Append("a.CouponsNo,a.SendCompany,u1.UserName,c.CanUseAmount,a.Other,a.Remark,\r\n");
            sb.Append("p1.ParamValueName AS UseTypeName,\r\n");
            // Each STUFF(... FOR XML PATH('')) subquery joins the attachment rows of the task's
            // FileID into one '|'-separated string, and STUFF removes the leading '|'. For
            // example, URLs x\y and z give "x/y|z", with backslashes turned into forward slashes;
            // a FileID with no rows gives NULL.
            sb.Append("(SELECT STUFF(\r\n");
            sb.Append("(SELECT '|' + REPLACE(URL,'\\','/') FROM dbo.System_File WHERE FileID = b.FileID FOR XML PATH('')),1,1,''\r\n");
            sb.Append(")) AS Files,\r\n");
            sb.Append("(SELECT STUFF(\r\n");
            sb.Append("(SELECT '|' + [FileName] FROM dbo.System_File WHERE FileID = b.FileID FOR XML PATH('')),1,1,''\r\n");
            sb.Append(")) AS FileNames,\r\n");
            sb.Append("(SELECT STUFF(\r\n");
            // FileIDS lists System_File.ID values, which is the ID that DelOtherUseFile takes to
            // remove one attachment.
            sb.Append("(SELECT '|' + CONVERT(VARCHAR(10),ID) FROM dbo.System_File WHERE FileID = b.FileID FOR XML PATH('')),1,1,''\r\n");
            sb.Append(")) AS FileIDS,\r\n");
            sb.Append("(SELECT AncestorName FROM dbo.System_Department WHERE DepartmentID = a.UseCompanyID) as UsedCompanyFullName\r\n");
            sb.Append("FROM Sales_BPM_CouponsUseDetail a\r\n");
            sb.Append("LEFT JOIN  Sales_BPM_DiscountUseConfirm b ON a.TaskID = b.TaskID\r\n");
            sb.Append("LEFT JOIN dbo.System_ParamValue p1 ON p1.ParamTypeID = 25082505 AND p1.ParamValue = a.UseType\r\n");
            // Because IsCanceled = 0 is in the ON clause, a canceled coupon leaves CanUseAmount
            // null instead of removing the use line.
            sb.Append("LEFT JOIN dbo.Sales_Coupons c ON c.Id = a.CouponsID AND c.IsCanceled = 0\r\n");
            sb.Append("LEFT JOIN system_Users u1 ON u1.UserID = a.CurUserID\r\n");
            // Testing b.IsCanceled in the WHERE clause turns the left join to the confirm table
            // into a required match, so use lines without a live confirm row are left out.
            sb.Append("WHERE b.IsCanceled = 0\r\n");
            sb.AppendFormat("and a.TaskID = {0}\r\n",taskId);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null,dt);
            return dt;
        
        }

        /// <summary>
        /// 删除其它使用优惠券附件
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public ReturnCode DelOtherUseFile(long fileId)
        {
            // Deletes one attachment row by its own ID, not the whole FileID group it belongs to.
            string sql = string.Format("DELETE FROM System_File WHERE ID = {0}",fileId);
            return DataSource.Execute(sql,null);
        }


        #endregion

        #region 公用方法

        /// <summary>
        /// 搜索条件转换为集合
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private Dictionary<string, string> ConditionToDict(string condition) {
          
            // Returns null, not an empty dictionary, for null or empty input, so callers that
            // index the result then throw NullReferenceException.
            Dictionary<string, string> dic = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dic = new Dictionary<string, string>();
               
                // Pairs are separated by '§' and each key from its value by '∝', so
                // "Title∝abc§Remark∝" gives Title = "abc" and Remark = "". A pair without '∝'
                // throws IndexOutOfRangeException, text after a second '∝' is dropped, and a
                // repeated key keeps its last value.
                string[] conditionArr = condition.Split('§');
                for (int i = 0; i < conditionArr.Length; i++)
                {
                    string[] item = conditionArr[i].Split('∝');
                    dic[item[0]] = item[1];
                 
                }
               
            }
            return dic;
        }

        /// <summary>
        /// ID列表只保留数字项
        /// </summary>
        /// <param name="ids">以逗号分隔的ID</param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Keeps only entries that parse as long after trimming, written back in plain form: "
            // 007, x,12" becomes "7,12".
            List<string> li = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim(), out value))
                    {
                        li.Add(value.ToString());
                    }
                }
            }
            // When nothing is valid it returns "-1", so the IN(...) clause built from the result
            // always has at least one value.
            return li.Count > 0 ? string.Join(",", li) : "-1";
        }

        #endregion

    }
}
