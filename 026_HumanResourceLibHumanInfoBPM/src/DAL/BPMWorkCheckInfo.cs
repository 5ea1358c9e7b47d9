/*
 * Stores attendance requests that arrive from a BPM workflow in header and detail tables, and
 * afterwards asks stored procedures to recompute the attendance data they affect. The three Add
 * methods share one pattern. If a header with the same TaskCode exists, its header and detail rows
 * are deleted and the new header is stored with status -1 plus update columns. The new header's
 * identity is then read back and used as the key of every detail row, and the detail rows are
 * inserted in one concatenated batch that is logged through SystemEHRLog. WorkCheckReplay runs a
 * stored procedure and calls ResetKQ when the returned summary reports success; text values reach
 * the SQL through SqlValue, which doubles single quotes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Tools.ESBEntity;

namespace HumanResourceLib.HumanInfo.BPM.DAL
{
    /// <summary>
    /// Data-access class with no fields. Each method builds its own SQL and goes through
    /// COSystemLib.DataSource, so instances hold no state and can be created freely, as
    /// WorkCheckReplay does.
    /// </summary>
    public  class BPMWorkCheckInfo
    {
        /// <summary>
        /// Writes the summary to the BPM log with the given business ID, type name and task code.
        /// It then returns a ResponseData carrying only the response code and error message that
        /// were passed in. The code argument is placed in the response but is not written to the
        /// log.
        /// </summary>
        public ResponseData Addlog(string code, string Summary, string NWErrMsg,string BusinessID,string TypeName,string TaskCode)
        {
            ResponseData Acrd = new ResponseData();
            //存日志
            SystemEHRLog log = new SystemEHRLog();
            log.addByBPM(Summary, "10400510", BusinessID, TypeName, TaskCode);

            Acrd.NWRespCode = code;
            Acrd.NWErrMsg = NWErrMsg;
            return Acrd;
        }

        /// <summary>
        /// 添加流程考勤
        /// </summary>
        /// <param name="OpUserID"></param>
        /// <param name="WorkCheckE"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddBPMWorkCheck(long OpUserID, HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE WorkCheckE)
        {
            // IsReturn records whether this TaskCode was already stored. It decides both the
            // status written to the new header and whether the update columns are added.
            bool IsReturn = false;
            COSystemLib.Base.ReturnCode RC = new COSystemLib.Base.ReturnCode();

            // Looks only at headers that are not flagged as deleted, so a TaskCode whose rows are
            // all IsDel=1 counts as new.
            string strSql = "Select 1 From HR_BPM_WorkCheck(nolock) Where IsDel=0 And TaskCode = '" + SqlValue(WorkCheckE.TaskCode) + "'";
            System.Data.DataTable dtCheck = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dtCheck);
            if (dtCheck != null && dtCheck.Rows.Count > 0)
            {
                // A resubmitted task replaces its earlier header and details completely rather
                // than merging with them.
                IsReturn = true;

                strSql = "Delete From HR_BPM_WorkCheck Where TaskCode='" + SqlValue(WorkCheckE.TaskCode) + "';";
                strSql = strSql + "Delete From HR_BPM_WorkCheckDetail Where TaskCode='" + SqlValue(WorkCheckE.TaskCode) + "'";
                COSystemLib.DataSource.Query(strSql, null, dtCheck);

                SystemEHRLog log2 = new SystemEHRLog();
                log2.addByBPM(strSql, "10087003", WorkCheckE.UserID.ToString(), "Sql", "");
                COSystemLib.DataSource.Execute(strSql);
            }

            // On a resubmission TaskStatus becomes -1 instead of ActionCode, and UpdateUserID and
            // UpdateTime are filled with the operator and the current time. The trailing Select
            // @@identity makes the insert return the new header ID as a one-cell result. Remark is
            // escaped inline by doubling quotes, which gives the same result as SqlValue.
            strSql = "Insert Into HR_BPM_WorkCheck (TaskStatus,BPMBusinessCode,BPMType,Remark,TaskCode,InstanceID,InType,UserID,UserName,CreateUserID" + (IsReturn ? ",UpdateUserID,UpdateTime" : "") + ") values('" + (IsReturn ? -1 : WorkCheckE.ActionCode) + "','" + SqlValue(WorkCheckE.BPMBusinessCode) + "','" + SqlValue(WorkCheckE.BPMType) + "','" + (string.IsNullOrEmpty(WorkCheckE.Remark) ? "" : WorkCheckE.Remark.Replace("'", "''")) + "','" + SqlValue(WorkCheckE.TaskCode) + "','" + SqlValue(WorkCheckE.InstanceID) + "','" + SqlValue(WorkCheckE.InType) + "','" + SqlValue(WorkCheckE.UserID) + "','" + SqlValue(WorkCheckE.UserName) + "'," + OpUserID + (IsReturn ? ("," + OpUserID + ",'" + DateTime.Now + "'") : "") + ");Select @@identity";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            SystemEHRLog log = new SystemEHRLog();
            log.addByBPM(strSql, "10087003", WorkCheckE.UserID.ToString(), "Sql", "");
            // The identity read here becomes the WorkCheckID of every detail row below. This is
            // why the header must be inserted and queried before the detail batch is built.
            string WorkCheckID = dt.Rows[0][0].ToString();

            strSql = "";
            // strSql is reset above so that it collects only detail inserts. They are all executed
            // together after the loop.
            foreach (HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckDetailE dr in WorkCheckE.Detail)
            {
                // A detail whose LeaveTimeUnit converts to 1 is stored as a single row exactly as
                // given. Any other unit goes through the pay-period split below.
                if (PublicFuction.CNullToInt(dr.LeaveTimeUnit) == 1)
                {
                    #region
                    strSql += "Insert Into HR_BPM_WorkCheckDetail (WorkCheckID,UserID,UserName,TaskCode,LeaveType,LeaveTypeID,BeginDate,EndDate,LeaveTime,LeaveTimeUnit,Remark,CreateUserID,IsSkip,IsBack,IsChangeDay,IsLongLeave) values('" + WorkCheckID + "','" + SqlValue(dr.UserID) + "','" + (string.IsNullOrEmpty(dr.UserName) ? "" : SqlValue(dr.UserName)) + "','" + SqlValue(WorkCheckE.TaskCode) + "','" + (string.IsNullOrEmpty(dr.LeaveType) ? "" : SqlValue(dr.LeaveType)) + "','" + (string.IsNullOrEmpty(dr.LeaveTypeID) ? "" : SqlValue(dr.LeaveTypeID)) + "','" + (string.IsNullOrEmpty(dr.BeginDate) ? "" : SqlValue(dr.BeginDate)) + "','" + (string.IsNullOrEmpty(dr.EndDate) ? "" : SqlValue(dr.EndDate)) + "','" + (string.IsNullOrEmpty(dr.LeaveTime) ? "" : SqlValue(dr.LeaveTime)) + "','" + (string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : SqlValue(dr.LeaveTimeUnit)) + "','" + (string.IsNullOrEmpty(dr.Remark) ? "" : dr.Remark.Replace("'", "''")) + "'," + OpUserID + ",'" + SqlValue(dr.IsSkip) + "','" + SqlValue(dr.IsBack) + "','" + SqlValue(dr.IsChangeDay) + "','" + SqlValue(dr.IsLongLeave) + "');";
                    #endregion
                }
                else
                {
                    #region
                    //根据当前时间是否超出当前结薪月，超出分两条或多条保存
                    string strSqlPayRoll = "Select BeginDate,EndDate From HR_MonthClosing Where CloseMonth>=(Select CloseMonth From HR_MonthClosing Where BeginDate<=Convert(date,'" + SqlValue(dr.BeginDate) + "') And EndDate>=Convert(date,'" + SqlValue(dr.BeginDate) + "'))  And CloseMonth<=(Select CloseMonth From HR_MonthClosing Where BeginDate<=Convert(date,'" + SqlValue(dr.EndDate) + "') And EndDate>=Convert(date,'" + SqlValue(dr.EndDate) + "')) Order by CloseMonth Asc";
                    // The query lists every month-closing period from the one containing BeginDate
                    // through the one containing EndDate, in CloseMonth order. The row count is
                    // the number of pay periods the request spans.
                    System.Data.DataTable dtPayRoll = new System.Data.DataTable();
                    COSystemLib.DataSource.Query(strSqlPayRoll, null, dtPayRoll);
                    // One period means the request fits inside one pay month, so it is stored
                    // unchanged. If no period matches and the count is zero, neither branch runs
                    // and no detail row is added for this item.
                    if (dtPayRoll.Rows.Count == 1)
                    {
                        strSql += "Insert Into HR_BPM_WorkCheckDetail (WorkCheckID,UserID,UserName,TaskCode,LeaveType,LeaveTypeID,BeginDate,EndDate,LeaveTime,LeaveTimeUnit,Remark,CreateUserID,IsSkip,IsBack,IsChangeDay,IsLongLeave) values('" + WorkCheckID + "','" + SqlValue(dr.UserID) + "','" + (string.IsNullOrEmpty(dr.UserName) ? "" : SqlValue(dr.UserName)) + "','" + SqlValue(WorkCheckE.TaskCode) + "','" + (string.IsNullOrEmpty(dr.LeaveType) ? "" : SqlValue(dr.LeaveType)) + "','" + (string.IsNullOrEmpty(dr.LeaveTypeID) ? "" : SqlValue(dr.LeaveTypeID)) + "','" + (string.IsNullOrEmpty(dr.BeginDate) ? "" : SqlValue(dr.BeginDate)) + "','" + (string.IsNullOrEmpty(dr.EndDate) ? "" : SqlValue(dr.EndDate)) + "','" + (string.IsNullOrEmpty(dr.LeaveTime) ? "" : SqlValue(dr.LeaveTime)) + "','" + (string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : SqlValue(dr.LeaveTimeUnit)) + "','" + (string.IsNullOrEmpty(dr.Remark) ? "" : dr.Remark.Replace("'", "''")) + "'," + OpUserID + ",'" + SqlValue(dr.IsSkip) + "','" + SqlValue(dr.IsBack) + "','" + SqlValue(dr.IsChangeDay) + "','" + SqlValue(dr.IsLongLeave) + "');";
                    }
                    // The request crosses pay months, so one detail row is written per period,
                    // each with its own date range and its share of the leave time.
                    if (dtPayRoll.Rows.Count > 1)
                    {
                        // LeaveTime starts as the requested total. It is then reused as the amount
                        // assigned to the segment being built.
                        decimal LeaveTime = dr.LeaveTime == null ? new decimal(0) : PublicFuction.CStrToDec(dr.LeaveTime);
                        decimal Day = new decimal(0);
                        DateTime ET = PublicFuction.CNullToDate(dr.EndDate);
                        ET = PublicFuction.CNullToDate(ET.ToShortDateString());
                        // Both ends are cut to their date part before subtracting, so the count is
                        // inclusive calendar days. For example, 09:00 on day 1 to 18:00 on day 3
                        // gives 2 + 1 = 3.
                        int leaveDay = ET.Subtract(PublicFuction.CNullToDate(PublicFuction.CNullToDate(dr.BeginDate).ToShortDateString())).Days + 1;
                        decimal SingleTime = new decimal(0);

                        // SingleTime is the per-day share, rounded to two decimals. For example,
                        // 10 over 3 days gives 3.33.
                        SingleTime = LeaveTime / leaveDay;
                        SingleTime = Math.Round(SingleTime, 2);
                        int DayA = 0;
                        int DayB = 0;
                        int DayC = 0;
                        // Row 0 is the first segment, rows strictly between the first and last are
                        // full middle periods, and the last row is the final segment. With only
                        // two periods there is no middle segment.
                        for (int i = 0; i <= dtPayRoll.Rows.Count - 1; i++)//考虑请假日期隔了两个月以上的
                        {
                            string BD = string.Empty;
                            string ED = string.Empty;
                            if (i == 0)
                            {
                                // The first segment keeps the original begin and ends on the first
                                // period's closing date, carrying the clock time of the original
                                // end.
                                BD = dr.BeginDate;
                                ED = PublicFuction.CNullToDate(dtPayRoll.Rows[i]["EndDate"]).ToShortDateString() + " " + PublicFuction.CNullToDate(dr.EndDate).ToString("HH:mm");
                                ET = PublicFuction.CNullToDate(PublicFuction.CNullToDate(ED));
                                ET = PublicFuction.CNullToDate(ET.ToShortDateString());
                                DayA = ET.Subtract(PublicFuction.CNullToDate(PublicFuction.CNullToDate(BD).ToShortDateString())).Days + 1;
                                if ((string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : dr.LeaveTimeUnit) == "1")
                                {
                                    LeaveTime = SingleTime * DayA;
                                }
                                else
                                {
                                    // For units other than 1, the first segment gets at most one
                                    // unit per calendar day it covers. For example, 5 requested
                                    // over a 3-day first segment assigns 3.
                                    if (LeaveTime > DayA)
                                    {
                                        LeaveTime = DayA;
                                    }
                                    else
                                    {
                                        LeaveTime = LeaveTime;
                                    }
                                }
                                // Day holds what is still unassigned after the first segment.
                                // Continuing the example, 5 - 3 = 2 remain for later periods.
                                Day = dr.LeaveTime == null ? new decimal(0) : PublicFuction.CStrToDec(dr.LeaveTime) - LeaveTime;
                            }
                            else if (i > 0 && i < dtPayRoll.Rows.Count - 1)
                            {
                                // A middle segment covers its whole period, from its closing begin
                                // date to its closing end date, with the original begin and end
                                // clock times attached.
                                BD = PublicFuction.CNullToDate(dtPayRoll.Rows[i]["BeginDate"]).ToShortDateString() + " " + PublicFuction.CNullToDate(dr.BeginDate).ToString("HH:mm");
                                ED = PublicFuction.CNullToDate(dtPayRoll.Rows[i]["EndDate"]).ToShortDateString() + " " + PublicFuction.CNullToDate(dr.EndDate).ToString("HH:mm");
                                ET = PublicFuction.CNullToDate(PublicFuction.CNullToDate(ED));
                                ET = PublicFuction.CNullToDate(ET.ToShortDateString());
                                DayB = ET.Subtract(PublicFuction.CNullToDate(PublicFuction.CNullToDate(BD).ToShortDateString())).Days + 1;
                                if ((string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : dr.LeaveTimeUnit) == "1")
                                {
                                    LeaveTime = SingleTime * DayB;
                                }
                                else
                                {
                                    // A middle segment takes the smaller of the remainder and its
                                    // day count. For example, with 2 remaining and a 31-day
                                    // period, it takes 2.
                                    if (Day > DayB)
                                    {
                                        LeaveTime = DayB;
                                    }
                                    else
                                    {
                                        LeaveTime = Day;
                                    }
                                }
                                // The remainder shrinks by what this segment took, so later
                                // segments can only get what is left.
                                Day = Day - LeaveTime;
                            }
                            // This is a separate if, not else-if, so with exactly two periods row
                            // 1 is handled here as the last segment.
                            if (i == dtPayRoll.Rows.Count - 1)
                            {
                                // The last segment runs from its period's begin date, at the
                                // original begin time, up to the original EndDate.
                                BD = PublicFuction.CNullToDate(dtPayRoll.Rows[i]["BeginDate"]).ToShortDateString() + " " + PublicFuction.CNullToDate(dr.BeginDate).ToString("HH:mm");
                                ED = dr.EndDate;
                                ET = PublicFuction.CNullToDate(PublicFuction.CNullToDate(ED));
                                ET = PublicFuction.CNullToDate(ET.ToShortDateString());
                                DayC = ET.Subtract(PublicFuction.CNullToDate(PublicFuction.CNullToDate(BD).ToShortDateString())).Days + 1;
                                if ((string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : dr.LeaveTimeUnit) == "1")
                                {
                                    LeaveTime = Day;
                                }
                                else
                                {
                                    // For units other than 1, the last segment gets the remainder
                                    // capped at its day count. If earlier segments used everything
                                    // it gets 0. For example, 2 remaining over a 4-day tail
                                    // assigns 2.
                                    if (Day > 0)
                                    {
                                        LeaveTime = Day > DayC ? DayC : Day;
                                    }
                                    else
                                    {
                                        LeaveTime = 0;
                                    }
                                }
                            }
                            // Each segment is written with its own BD, ED and computed LeaveTime.
                            // All other columns are copied from the original detail.
                            strSql += "Insert Into HR_BPM_WorkCheckDetail (WorkCheckID,UserID,UserName,TaskCode,LeaveType,LeaveTypeID,BeginDate,EndDate,LeaveTime,LeaveTimeUnit,Remark,CreateUserID,IsSkip,IsBack,IsChangeDay,IsLongLeave) values('" + WorkCheckID + "','" + SqlValue(dr.UserID) + "','" + (string.IsNullOrEmpty(dr.UserName) ? "" : SqlValue(dr.UserName)) + "','" + SqlValue(WorkCheckE.TaskCode) + "','" + (string.IsNullOrEmpty(dr.LeaveType) ? "" : SqlValue(dr.LeaveType)) + "','" + (string.IsNullOrEmpty(dr.LeaveTypeID) ? "" : SqlValue(dr.LeaveTypeID)) + "','" + (string.IsNullOrEmpty(BD) ? "" : SqlValue(BD)) + "','" + (string.IsNullOrEmpty(ED) ? "" : SqlValue(ED)) + "','" + LeaveTime.ToString() + "','" + (string.IsNullOrEmpty(dr.LeaveTimeUnit) ? "0" : SqlValue(dr.LeaveTimeUnit)) + "','" + (string.IsNullOrEmpty(dr.Remark) ? "" : dr.Remark.Replace("'", "''")) + "'," + OpUserID + ",'" + SqlValue(dr.IsSkip) + "','" + SqlValue(dr.IsBack) + "','" + SqlValue(dr.IsChangeDay) + "','" + SqlValue(dr.IsLongLeave) + "');";
                        }
                    }
                    #endregion
                }
            }
            SystemEHRLog log1 = new SystemEHRLog();
            log1.addByBPM(strSql, "10087003", WorkCheckE.UserID.ToString(), "Sql", "");
            // All detail inserts run as one Execute call, and its ReturnCode is the method's
            // result. The header insert has already happened separately.
            RC = COSystemLib.DataSource.Execute(strSql);

            return RC;
        }

          /// <summary>
        /// 加班流程添加
        /// </summary>
        /// <param name="OpUserID"></param>
        /// <param name="ClockInE"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddBPMClockIn(long OpUserID, HumanResourceLib.HumanInfo.BPM.Entity.ClockInE ClockInE)
        {
            // Same resubmission flag as in AddBPMWorkCheck. This flow uses the same
            // HR_BPM_WorkCheck tables.
            bool IsReturn = false;
            COSystemLib.Base.ReturnCode RC = new COSystemLib.Base.ReturnCode();

            string strSql = "Select 1 From HR_BPM_WorkCheck(nolock) Where IsDel=0 And TaskCode = '" + SqlValue(ClockInE.TaskCode) + "'";
            System.Data.DataTable dtCheck = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dtCheck);
            if (dtCheck != null && dtCheck.Rows.Count > 0)
            {
                IsReturn = true;

                strSql = "Delete From HR_BPM_WorkCheck Where TaskCode='" + SqlValue(ClockInE.TaskCode) + "';";
                strSql = strSql + "Delete From HR_BPM_WorkCheckDetail Where TaskCode='" + SqlValue(ClockInE.TaskCode) + "'";
                COSystemLib.DataSource.Query(strSql, null, dtCheck);

                SystemEHRLog log2 = new SystemEHRLog();
                log2.addByBPM(strSql, "10087003", ClockInE.UserID.ToString(), "Sql", "");
                COSystemLib.DataSource.Execute(strSql);
            }

            // Same header insert as AddBPMWorkCheck: status -1 with update columns on a
            // resubmission, and the new identity returned by Select @@identity.
            strSql = "Insert Into HR_BPM_WorkCheck (TaskStatus,BPMBusinessCode,BPMType,Remark,TaskCode,InstanceID,InType,UserID,UserName,CreateUserID" + (IsReturn ? ",UpdateUserID,UpdateTime" : "") + ") values('" + (IsReturn ? -1 : ClockInE.ActionCode) + "','" + SqlValue(ClockInE.BPMBusinessCode) + "','" + SqlValue(ClockInE.BPMType) + "','" + (string.IsNullOrEmpty(ClockInE.Remark) ? "" : ClockInE.Remark.Replace("'", "''")) + "','" + SqlValue(ClockInE.TaskCode) + "','" + SqlValue(ClockInE.InstanceID) + "','" + SqlValue(ClockInE.InType) + "','" + SqlValue(ClockInE.UserID) + "','" + SqlValue(ClockInE.UserName) + "'," + OpUserID + (IsReturn ? ("," + OpUserID + ",'" + DateTime.Now + "'") : "") + ");Select @@identity";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            SystemEHRLog log = new SystemEHRLog();
            log.addByBPM(strSql, "10087003", ClockInE.UserID.ToString(), "Sql", "");
            // This header ID links each FillDate detail row back to this request. ResetBK later
            // finds those rows through it.
            string WorkCheckID = dt.Rows[0][0].ToString();

            strSql = "";
            foreach (HumanResourceLib.HumanInfo.BPM.Entity.ClockInDetailE dr in ClockInE.Detail)
            {
                // Each detail stores only a FillDate, with no leave fields. ResetBK reads these
                // rows through rows whose CheckMonth is 0.
                strSql += "Insert Into HR_BPM_WorkCheckDetail (WorkCheckID,UserID,UserName,TaskCode,FillDate,Remark,CreateUserID) values('" + WorkCheckID + "','" + SqlValue(dr.UserID) + "','" + (string.IsNullOrEmpty(dr.UserName) ? "" : SqlValue(dr.UserName)) + "','" + SqlValue(ClockInE.TaskCode) + "','" + (string.IsNullOrEmpty(dr.FillDate) ? "" : SqlValue(dr.FillDate)) + "','" + (string.IsNullOrEmpty(dr.Remark) ? "" : dr.Remark.Replace("'", "''")) + "'," + OpUserID + ");";
            }
            SystemEHRLog log1 = new SystemEHRLog();
            log1.addByBPM(strSql, "10087003", ClockInE.UserID.ToString(), "Sql", "");
            // Runs the whole detail batch at once and returns its ReturnCode.
            RC = COSystemLib.DataSource.Execute(strSql);

            return RC;
        }

        /// <summary>
        /// 获取考勤信息
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public System.Data.DataTable GetBPMWorkCheck(string con)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // con is appended directly after IsDel=0, so callers must pass a fragment that begins
            // with a connector such as " And ...". An empty string adds no filter, and so does
            // null, because concatenating null appends nothing.
            string strSql = "Select * From HR_BPM_WorkCheck(nolock) Where IsDel=0 ";
            if (con != "")
            {
                strSql += con;
            }

            COSystemLib.DataSource.Query(strSql, null, dt);

            return dt;
        }

        /// <summary>
        /// 更新考勤状态
        /// </summary>
        /// <param name="TaskCode"></param>
        public void UpdateBPMWorkCheckActionCode(string TaskCode,int ActionCode)
        {
            // ActionCode is written as the new TaskStatus of the live header for this TaskCode.
            string strSql = "update HR_BPM_WorkCheck Set ";
            strSql = strSql + " TaskStatus = '" + ActionCode + "' ";
            // The Not Exists guard only matters when ActionCode is 0. In that case a header for
            // this task already at -1 is left unchanged, so a resubmitted header keeps -1. For any
            // other ActionCode the 0 = ActionCode test fails, Not Exists is true and the update
            // proceeds.
            strSql = strSql + " Where IsDel=0 And TaskCode= '" + SqlValue(TaskCode) + "' And Not Exists (Select 1 From HR_BPM_WorkCheck(nolock) Where TaskCode= '" + SqlValue(TaskCode) + "' And TaskStatus =-1 And 0 = " + ActionCode + ") ";
            COSystemLib.DataSource.Execute(strSql);
        }

          /// <summary>
        /// 重置考勤考勤状态
        /// </summary>
        /// <param name="TaskCode"></param>
        public void ResetKQ(string TaskCode)
        {
            #region 重置月考勤打卡记录
            // Loads the reset requests linked to this task's header through TaskID = header ID.
            string Sql = " Select A.* \n" +
                         " FROM HR_WorkCheck_Reset A WITH(NOLOCK),HR_BPM_WorkCheck B WITH(nolock) \n" +
                         " WHERE A.TaskID=B.ID And B.TaskCode='" + SqlValue(TaskCode) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(Sql, null, dt);
            new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM("进入更新考勤记录之后考勤维护,SQl:" + Sql, "10087003", "", "Sql", TaskCode);

            System.Data.DataTable dtNum = new System.Data.DataTable();
            // Reads a configured year that is used as the upper bound of the yearly reset loop
            // below. Rows[0] is read without a check, so this parameter row must exist.
            COSystemLib.DataSource.Query("Select ParamValue From System_ParamValue(nolock) Where paramTypeID='10401505' And ParamValueID=3", null, dtNum);
            int BeginYear = PublicFuction.CNullToInt(dtNum.Rows[0][0]);

            // LYear keeps the configured year, while BeginYear is lowered to the earliest year
            // among the processed rows.
            int LYear = BeginYear;
            string Users = "";
            if (dt.Rows.Count > 0)
            {
                for (int i = 0, p = dt.Rows.Count; i < p; i++)
                {
                    System.Data.DataRow dr = dt.Rows[i];
                    // CheckMonth is stored as a yyyymm number. For example, 202403 becomes
                    // "2024-3", with no zero padding on the month.
                    string LMonth = PublicFuction.CNullToInt(dr["CheckMonth"]) / 100 + "-" + PublicFuction.CNullToInt(dr["CheckMonth"]) % 100;
                    DateTime BeginDate = PublicFuction.CNullToDate(dr["BeginDate"]);
                    DateTime EndDate = PublicFuction.CNullToDate(dr["EndDate"]);

                    // Periods that have already started are recomputed directly. Periods starting
                    // in the future only get the yearly reset in the else branch.
                    if (BeginDate <= DateTime.Now)
                    {
                        string LoadBegin = BeginDate.ToString("yyyy-MM-dd");
                        // The load range ends at today if the period has not finished yet.
                        string LoadEnd = EndDate <= DateTime.Now ? EndDate.ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd");

                        //调用记录处理
                        COSystemLib.Base.ParameterList pmCrd = new COSystemLib.Base.ParameterList();
                        pmCrd.addParameter(new SqlParameter("@UserID", SqlDbType.BigInt, 8) { Value = dr["UserID"].ToString() });
                        pmCrd.addParameter(new SqlParameter("@Month", SqlDbType.VarChar, 8) { Value = LMonth });
                        pmCrd.addParameter(new SqlParameter("@LoadBegin", SqlDbType.VarChar, 50) { Value = LoadBegin });
                        pmCrd.addParameter(new SqlParameter("@LoadEnd", SqlDbType.VarChar, 50) { Value = LoadEnd });
                        pmCrd.addParameter(new SqlParameter("@CreateUserID", SqlDbType.BigInt, 8) { Value = 0 });
                        // Recomputes this user's month for the clamped range through RunProcAsync.
                        // The row is still marked as synced afterwards, whatever the procedure
                        // does.
                        COSystemLib.DataSource.RunProcAsync("HR_WorkCheck_Express", pmCrd);

                        new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM(i + ":执行更新考勤记录之后考勤维护:路径1,SQl:HR_WorkCheck_Express " + dr["UserID"].ToString() + "," + LMonth + "," + LoadBegin + "," + LoadEnd + ",0", "10087003", "", "StoredProcedure", TaskCode);

                        // Parses "yyyy-m-01" to take the year of this row's month. For example,
                        // "2024-3-01" gives 2024.
                        int Lyear = PublicFuction.CNullToDate(LMonth + "-01").Year;
                        if (BeginYear > Lyear)
                        {
                            BeginYear = Lyear;
                        }

                        // Builds a comma-separated list of the users whose periods were
                        // recomputed, used for the combined yearly reset below.
                        if (Users == "")
                        {
                            Users = dr["UserID"].ToString();
                        }
                        else
                        {
                            Users += "," + dr["UserID"].ToString();
                        }
                    }
                    else
                    {
                        // For a future period only that user's year is reset, taking the year from
                        // the period's BeginDate.
                        string Year = BeginDate.Year.ToString();
                        COSystemLib.Base.ParameterList pmCrd = new COSystemLib.Base.ParameterList();
                        pmCrd.addParameter(new SqlParameter("@UserID", SqlDbType.BigInt, 8) { Value = dr["UserID"].ToString() });
                        pmCrd.addParameter(new SqlParameter("@Year", SqlDbType.VarChar, 100) { Value = Year });
                        COSystemLib.DataSource.RunProcAsync("HR_WorkCheck_Year_Reset", pmCrd);

                        new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM(i + ":执行更新考勤记录之后考勤维护:路径2,SQl:HR_WorkCheck_Year_Reset " + dr["UserID"].ToString() + ",0," + Year, "10087003", "", "StoredProcedure", TaskCode);
                    }

                    // Each processed reset row is flagged IsSync=1 with the sync time, using a
                    // parameterized ID.
                    Sql = " UPDATE HR_WorkCheck_Reset SET IsSync=1,SyncDate=GetDate() WHERE ID=@ID \n";
                    COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
                    pm.addParameter(new SqlParameter("@ID", SqlDbType.BigInt, 8) { Value = dr["ID"].ToString() });
                    COSystemLib.DataSource.Query(Sql, pm, new System.Data.DataTable());
                }

                // Runs only if at least one row took the recompute path. The combined call covers
                // every year from the earliest row year up to the configured year; for example,
                // with rows two years before the configured year Y, it runs for Y-2, Y-1 and Y.
                if (Users != "" && BeginYear != 0)
                {
                    if (LYear == 0)
                    {
                        LYear = BeginYear;
                    }

                    // Calls the yearly reset once per year, passing @UserID 0 and the user list in
                    // @Users.
                    while (BeginYear <= LYear)
                    {
                        COSystemLib.Base.ParameterList pmCrd2 = new COSystemLib.Base.ParameterList();
                        pmCrd2.addParameter(new SqlParameter("@UserID", SqlDbType.BigInt, 8) { Value = 0 });
                        pmCrd2.addParameter(new SqlParameter("@Users", SqlDbType.VarChar, 100) { Value = Users });
                        pmCrd2.addParameter(new SqlParameter("@Year", SqlDbType.VarChar, 100) { Value = BeginYear });
                        COSystemLib.DataSource.RunProcAsync("HR_WorkCheck_Year_Reset", pmCrd2);

                        new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM(BeginYear + ":执行更新考勤记录之后考勤维护:路径3,SQl:HR_WorkCheck_Year_Reset 0," + Users + "," + BeginYear, "10087003", "", "StoredProcedure", TaskCode);

                        BeginYear += 1;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 重置补卡考勤考勤状态
        /// </summary>
        /// <param name="TaskCode"></param>
        public void ResetBK(string TaskCode)
        {
            #region 补卡重置月考勤打卡记录
            // Same lookup as ResetKQ: the reset rows tied to this task's header.
            string Sql = " Select A.* \n" +
                         " FROM HR_WorkCheck_Reset A WITH(NOLOCK),HR_BPM_WorkCheck B WITH(nolock) \n" +
                         " WHERE A.TaskID=B.ID And B.TaskCode='" + SqlValue(TaskCode) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(Sql, null, dt);
            new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM("进入更新补卡之后考勤维护,SQl:" + Sql, "10087003", "", "Sql", TaskCode);

            if (dt.Rows.Count > 0)
            {
                for (int i = 0, p = dt.Rows.Count; i < p; i++)
                {
                    System.Data.DataRow dr = dt.Rows[i];

                    // A CheckMonth of 0 marks a punch-fill request, whose dates come from the
                    // detail FillDate values. Other rows carry their own month and dates.
                    if (PublicFuction.CNullToInt(dr["CheckMonth"]) == 0)
                    {
                        //补卡  
                        long ID = PublicFuction.CNullToInt64(dr["ID"]);
                        long UserID = PublicFuction.CNullToInt64(dr["UserID"]);
                        // TaskID is the header ID, so this fetches every non-empty FillDate stored
                        // by AddBPMClockIn for that request.
                        Sql = "Select FillDate From HR_BPM_WorkCheckDetail WITH(nolock) Where FillDate>'' and WorkCheckID=" + dr["TaskID"];
                        System.Data.DataTable dt1 = new System.Data.DataTable();
                        COSystemLib.DataSource.Query(Sql, null, dt1);
                        foreach (System.Data.DataRow dr1 in dt1.Rows)
                        {
                            // Each fill date is recomputed as a single-day range, with the month
                            // formatted as zero-padded "yyyy-MM".
                            string Month = PublicFuction.CNullToDate(dr1["FillDate"]).ToString("yyyy-MM");
                            DateTime BeginDate = PublicFuction.CNullToDate(dr1["FillDate"]);
                            DateTime EndDate = PublicFuction.CNullToDate(dr1["FillDate"]);
                            ExecProc(Month, BeginDate, EndDate, UserID, ID, TaskCode);
                        }
                    }
                    else
                    {
                        //请假、出差
                        string Month = (PublicFuction.CNullToInt(dr["CheckMonth"]) / 100) + "-" + (PublicFuction.CNullToInt(dr["CheckMonth"]) % 100);
                        // Leave and trip rows use their stored period, with the month built from
                        // CheckMonth, such as 202403 giving "2024-3".
                        DateTime BeginDate = PublicFuction.CNullToDate(dr["BeginDate"]);
                        DateTime EndDate = PublicFuction.CNullToDate(dr["EndDate"]);
                        long UserID = PublicFuction.CNullToInt64(dr["UserID"]);
                        long ID = PublicFuction.CNullToInt64(dr["ID"]);
                        ExecProc(Month, BeginDate, EndDate, UserID, ID, TaskCode);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 执行考勤重置操作
        /// </summary>
        private void ExecProc(string Month, DateTime BeginDate, DateTime EndDate, long UserID, long ID, string TaskCode)
        {
            // One batch runs the month recomputation and then marks the reset row as synced, all
            // through parameters. This means the reset row is marked only as part of the same
            // call.
            string Sql = "EXEC HR_WorkCheck_Express @UserID=@UserID,@Month=@Month,@LoadBegin=@LoadBegin, \n" +
                         " @LoadEnd=@LoadEnd,@CreateUserID=@CreateUserID \n" +
                         " UPDATE HR_WorkCheck_Reset SET IsSync=1,SyncDate=GetDate() WHERE ID=@ID \n";

            string LoadBegin = BeginDate.ToString("yyyy-MM-dd");
            // As in ResetKQ, an end date after today is clamped to today.
            string LoadEnd = EndDate <= DateTime.Now ? EndDate.ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd");

            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter(new SqlParameter("@UserID", SqlDbType.BigInt, 8) { Value = UserID });
            pm.addParameter(new SqlParameter("@Month", SqlDbType.VarChar, 10) { Value = Month });
            pm.addParameter(new SqlParameter("@LoadBegin", SqlDbType.VarChar, 50) { Value = LoadBegin });
            pm.addParameter(new SqlParameter("@LoadEnd", SqlDbType.VarChar, 50) { Value = LoadEnd });
            pm.addParameter(new SqlParameter("@CreateUserID", SqlDbType.BigInt, 8) { Value = 0 });
            pm.addParameter(new SqlParameter("@ID", SqlDbType.BigInt, 8) { Value = ID });
            // The batch is sent through Query with an empty table, and any result set is
            // discarded.
            COSystemLib.DataSource.Query(Sql, pm, new System.Data.DataTable());

            new HumanResourceLib.HumanInfo.BPM.DAL.SystemEHRLog().addByBPM(0 + ":执行更新补卡之后考勤维护,SQl:" + Sql, "10087003", "", "Sql", TaskCode);
        }

        /// <summary>
        /// 获取考勤详细信息
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public System.Data.DataTable GetBPMWorkCheckDetail(string con)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // "Where 1=1" lets a caller's con fragment always start with "And". Empty or null con
            // returns every detail row.
            string strSql = "Select * From HR_BPM_WorkCheckDetail(nolock) Where 1=1 ";
            if (con != "")
            {
                strSql += con;
            }

            COSystemLib.DataSource.Query(strSql, null, dt);

            return dt;
        }

        /// <summary>
        /// 获取请假时间跨月
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetBPMWorkCheckDetail(string LeaveTypeID, long UserID, string BeginDate, string EndDate, string LeaveTimeUnit)
        {
            // Passes the request's type, user, dates and unit to a procedure, which returns what
            // it finds about the period crossing as a table.
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pm.addParameter("@LeaveTypeID", SqlDbType.BigInt, 8, LeaveTypeID);
            pm.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate);
            pm.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
            pm.addParameter("@LeaveTimeUnit", SqlDbType.VarChar, 1, LeaveTimeUnit);
            System.Data.DataTable dtRetrun = new System.Data.DataTable();
            // The table is returned as filled by RunProc, and its ReturnCode is ignored.
            COSystemLib.DataSource.RunProc("HR_BPM_InterFaceWorkCheckDetailCheckCross", pm, dtRetrun);

            return dtRetrun;
        }
        
        /// <summary>
        /// 回复考勤
        /// </summary>
        /// <param name="TaskCode">BPM单据号</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode WorkCheckReplay(string TaskCode)
        {
            COSystemLib.Base.ReturnCode Rc;

            //存储过程返回datatable
            System.Data.DataSet dtP = new System.Data.DataSet();
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            // Passes the task code and the current system user to the procedure.
            pm.addParameter("@TaskCode", SqlDbType.NVarChar, 0, TaskCode);
            pm.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            // The procedure's ReturnCode is kept, and its result tables go into dtP.
            Rc = COSystemLib.DataSource.RunProc("HR_BPM_InterFaceWorkCheckReplay", pm, dtP);
            //添加note
            if (dtP != null)
            {
                // With one result table the message is its first cell. Otherwise it is taken from
                // the first cell of the second table.
                if (dtP.Tables.Count == 1)
                    Rc.Summary = dtP.Tables[0].Rows[0][0].ToString();
                else
                    Rc.Summary = dtP.Tables[1].Rows[0][0].ToString();
            }
            //重置考勤记录数据
            if (Rc.Summary.Contains("成功"))
            {
                // Attendance is recomputed only when the summary contains the word for success
                // ("成功"). Any other message returns the code without a reset.
                HumanResourceLib.HumanInfo.BPM.DAL.BPMWorkCheckInfo WorkCheckInfo = new HumanResourceLib.HumanInfo.BPM.DAL.BPMWorkCheckInfo();
                WorkCheckInfo.ResetKQ(TaskCode);
            }

            return Rc;

        }

        /// <summary>
        /// 添加换班流程
        /// </summary>
        /// <param name="OpUserID"></param>
        /// <param name="workShiftE"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddBPMChangeClass(long OpUserID, HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE workShiftE)
        {
            // Same resubmission pattern as AddBPMWorkCheck, but applied to the shift-change header
            // and detail tables.
            bool IsReturn = false;
            COSystemLib.Base.ReturnCode RC = new COSystemLib.Base.ReturnCode();

            // A live header with this TaskCode means the request is being resubmitted, and its
            // existing rows are replaced.
            string strSql = "Select 1 From HR_BPM_WorkClassChange(nolock) Where IsDel=0 And TaskCode = '" + SqlValue(workShiftE.TaskCode) + "'";
            System.Data.DataTable dtCheck = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dtCheck);
            if (dtCheck != null && dtCheck.Rows.Count > 0)
            {
                IsReturn = true;

                strSql = "Delete From HR_BPM_WorkClassChange Where TaskCode='" + SqlValue(workShiftE.TaskCode) + "';";
                strSql = strSql + "Delete From HR_BPM_WorkClassChangeDetail Where TaskCode='" + SqlValue(workShiftE.TaskCode) + "'";
                COSystemLib.DataSource.Query(strSql, null, dtCheck);

                SystemEHRLog log2 = new SystemEHRLog();
                log2.addByBPM(strSql, "10087003", OpUserID.ToString(), "Sql", "");
                COSystemLib.DataSource.Execute(strSql);
            }

            // This header has no user columns, so the logs in this method use OpUserID instead of
            // a request user. On resubmission the status is -1, and the new identity is returned.
            strSql = "Insert Into HR_BPM_WorkClassChange (TaskStatus,BPMBusinessCode,BPMType,Remark,TaskCode,InstanceID,CreateUserID" + (IsReturn ? ",UpdateUserID,UpdateTime" : "") + ") values('" + (IsReturn ? -1 : workShiftE.ActionCode) + "','" + SqlValue(workShiftE.BPMBusinessCode) + "','" + SqlValue(workShiftE.BPMType) + "','" + (string.IsNullOrEmpty(workShiftE.Remark) ? "" : workShiftE.Remark.Replace("'", "''")) + "','" + SqlValue(workShiftE.TaskCode) + "','" + SqlValue(workShiftE.InstanceID) + "'," + OpUserID + (IsReturn ? ("," + OpUserID + ",'" + DateTime.Now + "'") : "") + ");Select @@identity";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            SystemEHRLog log = new SystemEHRLog();
            log.addByBPM(strSql, "10087003", OpUserID.ToString(), "Sql", "");
            // ChangeID is the new header identity and is the foreign key of every shift detail
            // row.
            string ChangeID = dt.Rows[0][0].ToString();

            strSql = "";
            foreach (HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE dr in workShiftE.Detail)
            {
                // Each detail row records the change period, the count, and the class IDs before
                // and after the change. Missing text fields become empty strings.
                strSql += "Insert Into HR_BPM_WorkClassChangeDetail (ChangeID,UserID,UserName,TaskCode,ChangeBeginDate,ChangeEndDate,Number,BeforeClassID,LastClassID,Remark) values('" + ChangeID + "','" + SqlValue(dr.UserID) + "','" + (string.IsNullOrEmpty(dr.UserName) ? "" : SqlValue(dr.UserName)) + "','" + SqlValue(workShiftE.TaskCode) + "','" + (string.IsNullOrEmpty(dr.ChangeBeginDate) ? "" : SqlValue(dr.ChangeBeginDate)) + "','" + (string.IsNullOrEmpty(dr.ChangeEndDate) ? "" : SqlValue(dr.ChangeEndDate)) + "','" + (string.IsNullOrEmpty(dr.Number) ? "" : SqlValue(dr.Number)) + "','" + (string.IsNullOrEmpty(dr.BeforeClassID) ? "" : SqlValue(dr.BeforeClassID)) + "','" + (string.IsNullOrEmpty(dr.LastClassID) ? "" : SqlValue(dr.LastClassID)) + "','" + (string.IsNullOrEmpty(dr.Remark) ? "" : dr.Remark.Replace("'", "''")) + "');";
            }
            SystemEHRLog log1 = new SystemEHRLog();
            log1.addByBPM(strSql, "10087003", OpUserID.ToString(), "Sql", "");
            // Runs all shift detail inserts together and returns the result.
            RC = COSystemLib.DataSource.Execute(strSql);

            return RC;
        }
        /// <summary>
        /// 更新换班状态
        /// </summary>
        /// <param name="TaskCode"></param>
        public void UpdateBPMChangeClassActionCode(string TaskCode, int ActionCode)
        {
            // Same status update as UpdateBPMWorkCheckActionCode, applied to shift-change headers.
            string strSql = "update HR_BPM_WorkClassChange Set ";
            strSql = strSql + " TaskStatus = '" + ActionCode + "' ";
            // When ActionCode is 0, a header already at -1 is left unchanged. Any other code
            // updates the live header.
            strSql = strSql + " Where IsDel=0 And TaskCode= '" + SqlValue(TaskCode) + "' And Not Exists (Select 1 From HR_BPM_WorkClassChange(nolock) Where TaskCode= '" + SqlValue(TaskCode) + "' And TaskStatus =-1 And 0 = " + ActionCode + ") ";
            COSystemLib.DataSource.Execute(strSql);
        }
        /// <summary>
        /// 获取换班信息
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public System.Data.DataTable GetBPMChangeClass(string con)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // As in GetBPMWorkCheck, con must start with a connector such as " And", and an empty
            // or null con returns all live headers.
            string strSql = "Select * From HR_BPM_WorkClassChange(nolock) Where IsDel=0 ";
            if (con != "")
            {
                strSql += con;
            }

            COSystemLib.DataSource.Query(strSql, null, dt);

            return dt;
        }

        /// <summary>
        /// Turns any value into text for a quoted SQL literal. Null becomes an empty string and
        /// each single quote is doubled, so O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
