/*
 * Exposes attendance service operations, each returning a ResponseData envelope with a response
 * code, a message and usually a record list. Receive stores one clock punch through a single SQL
 * batch and, depending on a system parameter, runs a stored procedure on the new row. The query
 * methods get DataTables from library classes and map their rows into entity objects. Exceptions
 * inside the try blocks become code "4000" with a fixed failure message, and validation failures
 * become "-100" or "-1000". The class keeps no state, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SydeBex.Entity.HR.WorkCheck;
using System.Data;
using HumanResourceLib.Assess;
using COSystemLib.Base;
using SydeBex.Entity.System;
using COSystemLib.Ado;
using HumanResourceLib.WorkClass;
using System.Web;

namespace SydeBex.HR.WorkCheck
{
    public class WorkCheck
    {
        /// <summary>
        /// Health check that returns code "100" with an empty record list and does no database
        /// work.
        /// </summary>
        public ResponseData SystemStatus()
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<Object>();
            responseData.NWRespCode = "100";
            responseData.NWErrMsg = "系统正常";
            return responseData;
        }

        public ResponseData Receive(WorkCheckEntity Record)
        {
            StringBuilder SqlText = new StringBuilder(@"Declare @UserID bigint,@ID bigint 
Select @UserID=U.UserID from System_Users U Where U.CertificateName=@UserCode
Update HR_WorkCheckInstallation Set LastConnTime=GetDate() Where ID=@AppID 
IF Not Exists(Select Top 1 1 From HR_WorkCheckRecord Where UserCode=@UserCode And CheckTime=@CheckTime)Insert Into HR_WorkCheckRecord(AppID,UserID,UserCode,CheckTime,IP,CreateUserID)
");

            SqlText.Append(@"Select @AppID,@UserID,@UserCode,@CheckTime,@IP,@CreateUserID
");
            // SCOPE_IDENTITY() gives the identity of the row just inserted. When the insert was
            // skipped as a duplicate, no identity was produced in this batch, so @ID stays NULL
            // and is still passed to the procedure whenever the parameter row matches.
            SqlText.Append(@"Select @ID=SCOPE_IDENTITY() 
IF Exists(Select 1 From System_ParamValue Where ParamTypeID='10401508' And ParamValueID=1 And ParamValue='1')
Begin 
     Exec HR_WorkCheck_LoadRecord @DealID=@ID ,@UserID=@CreateUserID 
End
");
            DataTable dtResult = new DataTable();
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<Object>();
            try
            {
                ParameterList parm = new ParameterList();
                parm.addParameter("@AppID", System.Data.SqlDbType.BigInt, 0, Record.AppID);
                parm.addParameter("@UserCode", System.Data.SqlDbType.VarChar, 0, Record.UserCode);
                parm.addParameter("@CheckTime", System.Data.SqlDbType.DateTime, 0, Record.CheckTime);
                // When the caller supplies no IP, the client address of the current HTTP request
                // is used, or an empty string if the request or its address is null.
                parm.addParameter("@IP", System.Data.SqlDbType.VarChar, 0,  string.IsNullOrEmpty(Record.IP) ? (HttpContext.Current.Request != null && HttpContext.Current.Request.UserHostAddress != null ? HttpContext.Current.Request.UserHostAddress : "") : Record.IP);
                // A positive CreateUserID from the record is used; zero or a negative value falls
                // back to SystemUsers.UserID.
                parm.addParameter("@CreateUserID", System.Data.SqlDbType.VarChar, 0, Record.CreateUserID > 0 ? Record.CreateUserID : SystemUsers.UserID);
                COSystemLib.Base.ReturnCode rCode=COSystemLib.DataSource.Query(SqlText.ToString(), parm, dtResult); 
                // The response carries the data source's own code and summary, so success here is
                // whatever code Query reports rather than a fixed "100".
                responseData.NWRespCode = rCode.Code.ToString();
                responseData.NWErrMsg = rCode.Summary;
            }
            catch (Exception ex)
            {
                // Any exception, including one raised while reading the HTTP context, yields code
                // "4000"; the exception detail is not returned.
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }

        /// <summary>
        /// 获取权限考勤机列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData GetAppList(Int64 UserID)
        {
           // The list is loaded before the try block, so a failure in GetAppList reaches the
           // caller instead of becoming code "4000"; only the mapping and packaging are guarded.
           DataTable dt = new HumanResourceLib.Assess.WorkCheck.App().GetAppList(UserID);
            try
            {
                // The table is handed to NSList<AppE>, and Package.GetResponseData turns that list
                // into the returned envelope.
                NSList<AppE> e = new NSList<AppE>(dt);
                return Package.GetResponseData<AppE>(e);
            }
            catch (Exception ex)
            {
                ResponseData responseData = new ResponseData();
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
                return responseData;
            }
        }

        public ResponseData GetHR_WorkChecKYearList(Int64 UserID,int CheckYear) 
        {
            // The filter always restricts to the given UserID and adds a CheckYear condition only
            // when CheckYear is positive. For example, UserID 12 with CheckYear 0 gives " And
            // A.UserID = 12 ", which returns every year for that user.
            DataTable dt = new HumanResourceLib.Assess.WorkCheck.WorkCheck().GetHR_WorkChecKYearList(string.Format(@" And A.UserID = {0} {1}", UserID, CheckYear>0?" And CheckYear = " + CheckYear + " ":""));
            try
            {
                NSList<HR_WorkChecKYear> e = new NSList<HR_WorkChecKYear>(dt);
                return Package.GetResponseData<HR_WorkChecKYear>(e);
            }
            catch (Exception ex)
            {
                ResponseData responseData = new ResponseData();
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
                return responseData;
            }
        }

        public ResponseData GetBrands()
        {
            // Brands are the system parameter values of type 10401512, mapped to ParamValueE
            // entities.
            DataTable dt = new SystemParamValue().queryParam(10401512);
            try
            {
                NSList<ParamValueE> e = new NSList<ParamValueE>(dt);
                return Package.GetResponseData<ParamValueE>(e);
            }
            catch (Exception ex)
            {
                ResponseData responseData = new ResponseData();
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
                return responseData;
            }
        }

        public ResponseData GetWorkCheckInfoByMonth(HR_WorkCheckInForByMonth obj)
        {
            try
            {
                String sqlWhere = string.Empty;
                ResponseData obj_ReData = new ResponseData();

                HR_WorkCheckInForByMonthForReponse v_Entity = new HR_WorkCheckInForByMonthForReponse();
                // Validation runs in this order: account present, month present, month parseable,
                // account exists. The first failure returns "-100" without setting Record.
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(obj.Account)))
                {
                    obj_ReData.NWErrMsg = "员工账号不能为空！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;
                }

                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(obj.CheckMonth)))
                {
                    obj_ReData.NWErrMsg = "考勤月份不能为空！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;
                }

                DateTime v_CheckMonth;
                // CheckMonth is expected in a yyyy-MM form so that appending "-01" gives the first
                // day of the month; v_CheckMonth only serves this parse test.
                if (!DateTime.TryParse(obj.CheckMonth +"-01", out v_CheckMonth))
                {
                    obj_ReData.NWErrMsg = "考勤月份格式不正确！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;
                }

                // Single quotes in the account are doubled because the value is concatenated into
                // SQL text.
                string v_Account = obj.Account.Replace("'", "''");
                sqlWhere = " And A.Account='" + v_Account + "'";
                DataTable td_SystemUsers = new SystemUsers().Query(sqlWhere);

                if (td_SystemUsers.Rows.Count == 0)
                {
                    obj_ReData.NWErrMsg = "员工账号不存在！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;
                }
              

                // The range is half-open, from the first of the month inclusive to the first of
                // the next month exclusive, so every checkdate in the month matches whatever its
                // time. The upper bound is the first day plus one month, written into the SQL by
                // DateTime's default ToString.
                sqlWhere = @"And U.Account='"+ v_Account +"' and A.checkdate >='"+ obj.CheckMonth.Replace("'", "''") + "-01' and  A.checkdate <'" + (PublicFuction.CStrToDate(obj.CheckMonth+"-01").AddMonths(1)) + "'";
                DataTable dt = new UserWorkClass().QueryWorkCheckInfoByMonth(sqlWhere);

                obj_ReData.NWErrMsg = "成功";
                obj_ReData.NWRespCode = "100";
                obj_ReData.Record = new List<Object>();
                WorkCheckRecord v_Entity_Item;
                // Each row becomes one WorkCheckRecord. The user fields are taken from the first
                // row only, relying on all rows belonging to the one account in the filter. With
                // no rows, the entity keeps its default user fields.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        v_Entity.UserID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                        v_Entity.UserName = PublicFuction.CNullToStr(dt.Rows[i]["UserName"]);
                        v_Entity.Account = PublicFuction.CNullToStr(dt.Rows[i]["Account"]);
                    }
                    v_Entity_Item = new WorkCheckRecord();
                    v_Entity_Item.CheckDate = PublicFuction.CNullToDate(dt.Rows[i]["CheckDate"]).ToString("yyyy-MM-dd");
                    v_Entity_Item.Number = PublicFuction.CNullToDec(dt.Rows[i]["Number"]);
                    v_Entity_Item.TypeID = PublicFuction.CNullToInt(dt.Rows[i]["TypeID"]);
                    v_Entity_Item.WorkCheckName = PublicFuction.CNullToStr(dt.Rows[i]["WorkCheckName"]);
                    
                    v_Entity.WorkCheck.Add(v_Entity_Item);
                }

                obj_ReData.Record.Add(v_Entity);
                // RecordCount is the number of daily rows, not the single entity placed in Record.
                obj_ReData.RecordCount = dt.Rows.Count;

                return obj_ReData;
            }
            catch (Exception ex)
            {
                ResponseData responseData = new ResponseData();
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
                return responseData;
            }
        }
        public ResponseData GetWorkCheckYearByAccount(HR_WorkCheckYearByAccount obj)
        {
            try
            {
                String sqlWhere = string.Empty;
                ResponseData obj_ReData = new ResponseData();
                HR_WorkCheckYearByAccountForReponse v_Entity = new HR_WorkCheckYearByAccountForReponse();
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(obj.Account)))
                {
                    obj_ReData.NWErrMsg = "员工账号不能为空！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;

                }
                sqlWhere = " And A.Account='" + obj.Account.Replace("'", "''") + "'";
                DataTable td_SystemUsers = new SystemUsers().Query(sqlWhere);

                if (td_SystemUsers.Rows.Count == 0)
                {
                    obj_ReData.NWErrMsg = "员工账号不存在！";
                    obj_ReData.NWRespCode = "-100";
                    return obj_ReData;
                }

                DataTable dt = new UserWorkClass().QueryWorkCheckYearByAccount(obj.Account);
                obj_ReData.NWErrMsg = "成功";
                obj_ReData.NWRespCode = "100";
                obj_ReData.Record = new List<Object>();
                if (dt.Rows.Count > 0)
                {
                    v_Entity.UserID = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
                    v_Entity.UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                    v_Entity.Account = PublicFuction.CNullToStr(dt.Rows[0]["Account"]);
                    // The four summary figures start null and are filled only when the matching
                    // value (1 to 4) of parameter type 1040051558 equals "0", so each figure can
                    // be hidden separately. For example, value 2 set to "1" leaves LeftHoliday
                    // null while the others are shown.
                    v_Entity.LastSum = null;
                    v_Entity.LeftHoliday = null;
                    v_Entity.AbsentDays = null;
                    v_Entity.LaterDays = null;
                    if (new SystemParamValue().getParamValue("1040051558","1").Equals("0"))
                    {
                        v_Entity.LastSum = PublicFuction.CNullToDec(dt.Rows[0]["LastSum"]);
                    }
                    if (new SystemParamValue().getParamValue("1040051558", "2").Equals("0"))
                    {
                        v_Entity.LeftHoliday = PublicFuction.CNullToDec(dt.Rows[0]["LeftHoliday"]);
                    }
                    if (new SystemParamValue().getParamValue("1040051558", "3").Equals("0"))
                    {
                        v_Entity.AbsentDays = PublicFuction.CNullToDec(dt.Rows[0]["AbsentDays"]);
                    }
                    if (new SystemParamValue().getParamValue("1040051558", "4").Equals("0"))
                    {
                        v_Entity.LaterDays = PublicFuction.CNullToDec(dt.Rows[0]["LaterDays"]);
                    }
                }

                // The entity is added even when no rows came back, so callers get one record
                // either way, and RecordCount tells whether data was found.
                obj_ReData.Record.Add(v_Entity);
                obj_ReData.RecordCount = dt.Rows.Count;
                return obj_ReData;

            }
            catch (Exception ex)
            {
                ResponseData responseData = new ResponseData();
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
                return responseData;
            }
        }

        /// <summary>
        /// 查询指定用户指定月打卡天数
        /// </summary>
        /// <param name="Req"></param>
        /// <returns></returns>
        public ResponseData GetMonthClockInCount(ClockInMonthReq Req)
        {
            // Record is created up front so every return path carries a list, which is empty on
            // errors.
            ResponseData res = new ResponseData() { Record = new List<object>() };
            if (Req.UserID == 0)
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = "员工UserID错误！";
                return res;
            }
            // Month must be six characters in yyyyMM form and is rebuilt as yyyy-MM-1 for parsing.
            if (Req.Month.Length != 6)
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = "月份格式错误！";
                return res;
            }

            string monthAfter = Req.Month.Substring(0, 4) + "-" + Req.Month.Substring(4, 2) + "-1";
            DateTime Dt;
            if (!DateTime.TryParse(monthAfter, out Dt))
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = "月份格式错误！";
            }
            else
            {
                // The filter keeps the user's rows aliased MC whose BeginDate is before and
                // EndDate after the first of the month; both comparisons are strict. Dt is written
                // inside the quotes with its default ToString.
                int count = new HumanResourceLib.Assess.WorkCheck.WorkCheck().GetMonthClockInCount(string.Format(" And B.UserID = {0} And MC.BeginDate <'{1}' And MC.EndDate > '{1}'", Req.UserID, Dt));
                res.NWErrMsg = "成功";
                res.NWRespCode = "100";
                // The count is returned inside Record as a dictionary with the single key
                // ClockCount.
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("ClockCount", count);
                res.Record.Add(dic);
            }
            return res;

        }
    }
}
