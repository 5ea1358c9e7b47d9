/*
 * Reads and writes call records in the CRM_CallInOut table through the DataSource that
 * BusinessBase provides. Start, PickUp and End all run the stored procedure CallCenter_Call for
 * the same LogID with Flag 1, 2 and 3, so a call is recorded by those three calls in that order.
 * Add and the two Edit overloads build SQL text from a Hashtable that maps column names to values.
 * The other methods pass typed parameters to inline SQL or to stored procedures. The current user
 * comes either from COSystemLib.Ado.SystemUsers.UserID or from Session["UserID"], so several
 * methods need a logged-in user or a live HTTP session.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using System.Web;
using ServiceLib.Entity;
using ServiceLib.Logic;

namespace ServiceLib.CallCenter
{
    /// <summary>             
    /// CallInOut<br />
    /// 类名称：CallInOut<br />
    /// 所在工程：ServiceLib<br />
    /// </summary>
    public class CallInOut : BusinessBase
    {
        #region 构造函数
        #region 构造函数：public CallInOut()
        /// <summary>
        /// 构造函数
        /// </summary>
        public CallInOut()
            : base("CRM_CallInOut")
        { }
        #endregion
        #endregion

        #region 方法
        #region 设置回播：public ReturnCode SetBackCall(long LogID, string CallID)
        /// <summary>
        /// 设置回播
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="CallID"></param>
        /// <returns></returns>
        public ReturnCode SetBackCall(long LogID, string CallID)
        {
            // Invalid input returns -100 with a Summary and never reaches the database. Otherwise
            // the ReturnCode is whatever DataSource.Execute reports.
            ReturnCode rc = new ReturnCode();
            if (LogID <= 0)
            {
                rc.Code = -100;
                rc.Summary = string.Format("没有指定回拨记录LogID({0})", LogID);
                return rc;
            }
            if (string.IsNullOrEmpty(CallID))
            {
                rc.Code = -100;
                rc.Summary = string.Format("新的回拨记录没有产生CallID({0})", CallID);
                return rc;
            }
            // Finds the LogID of the row whose CallsheetId equals CallID and stores it as
            // LastBackID on the row identified by LogID. If no row matches, @LastBackID stays NULL
            // and LastBackID is overwritten with NULL. If several rows match, the variable keeps
            // only one of them.
            string strSql = @"
Declare @LastBackID bigint
Select @LastBackID=LogID From CRM_CallInOut Where CallsheetId=@CallID
Update CRM_CallInOut 
Set LastBackID=@LastBackID
Where LogID=@LogID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LogID", System.Data.SqlDbType.BigInt, 0, LogID);
            pl.addParameter("@CallID",System.Data.SqlDbType.VarChar,0,CallID);
            
            return DataSource.Execute(strSql, pl);
        }

        #endregion
        #region 开始通话 public long Start(string LogID, string AgentID, string CallerNum, string StartTime, string CallsheetId, int CallerType,string RecordFileName,string PhoneNum)
        /// <summary>
        /// 开始通话
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="AgentID"></param>
        /// <param name="CallerNum"></param>
        /// <param name="StartTime"></param>
        /// <param name="CallsheetId"></param>
        /// <param name="CallerType"></param>
        /// <param name="RecordFileName"></param>
        /// <param name="PhoneNum"></param>
        /// <returns></returns>
        public long Start(string LogID, string AgentID, string CallerNum, string StartTime, string CallsheetId, int CallerType, string RecordFileName,string PhoneNum)
        {
            ParameterList pl = new ParameterList();
            // Unlike PickUp and End, the user id here comes from SystemUsers.UserID rather than
            // the session, so this works without Session["UserID"] being set.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@LogID", System.Data.SqlDbType.VarChar, 500, LogID);
            // Start sends Flag 1, PickUp sends 2 and End sends 3 to the same procedure, so Flag is
            // what tells the three calls apart. It is passed as the string "1" into a BigInt
            // parameter.
            pl.addParameter("@Flag", System.Data.SqlDbType.BigInt, 0, "1");
            pl.addParameter("@AgentID", System.Data.SqlDbType.VarChar, 200, AgentID);
            pl.addParameter("@CallerNum", System.Data.SqlDbType.VarChar, 200, CallerNum);
            pl.addParameter("@StartTime", System.Data.SqlDbType.VarChar, 200, StartTime);
            pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 200, CallsheetId);
            pl.addParameter("@CallerType", System.Data.SqlDbType.Int, 0, CallerType);
            pl.addParameter("@RecordFileName", System.Data.SqlDbType.VarChar, 500, RecordFileName);
            pl.addParameter("@PhoneNum", System.Data.SqlDbType.VarChar, 100, PhoneNum);
            DataTable dt = new DataTable();
            DataSource.RunProc("CallCenter_Call", pl, dt);
            // Returns the first column of the first row, converted by CNullToInt64. It returns 0
            // when the procedure yields no rows, so callers can treat 0 as "no id".
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else { return 0; }
        }
        #endregion
        #region 拾起通话：public ReturnCode PickUp(string LogID, string CallsheetId, string RecordFileName)
        /// <summary>
        /// 拾起通话
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="CallsheetId"></param>
        /// <param name="RecordFileName"></param>
        /// <returns></returns>
        public ReturnCode PickUp(string LogID, string CallsheetId, string RecordFileName)
        {
            // Any exception is swallowed and a new ReturnCode is returned, so a failure shows up
            // only as that type's default state. This includes a missing HttpContext or a missing
            // Session["UserID"], which throws on ToString.
            try
            {
                ParameterList pl = new ParameterList();
                // The user id is read from the session as a string and passed into a BigInt
                // parameter.
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                pl.addParameter("@LogID", System.Data.SqlDbType.VarChar, 500, LogID);
                pl.addParameter("@Flag", System.Data.SqlDbType.BigInt, 0, "2");
                pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 200, CallsheetId);
                pl.addParameter("@RecordFileName", System.Data.SqlDbType.VarChar, 500, RecordFileName);
                return DataSource.RunProc("CallCenter_Call", pl);
            }
            catch
            {
                return new ReturnCode();
            }
        }
        /// <summary>
        /// Overload for callers with no CallsheetId; it forwards an empty string, not null.
        /// </summary>
        public ReturnCode PickUp(string LogID, string RecordFileName)
        {
            return this.PickUp(LogID, string.Empty, RecordFileName);
        }
        #endregion
        #region 结束通话：public ReturnCode End(string LogID, string EndTime, string RecordFileName, string CallsheetId, string PickUpTime, long FileID)
        /// <summary>
        /// 结束通话
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="EndTime"></param>
        /// <param name="RecordFileName"></param>
        /// <param name="CallsheetId"></param>
        /// <param name="PickUpTime"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ReturnCode End(string LogID, string EndTime, string RecordFileName,string CallsheetId,string PickUpTime,long FileID)
        {
            // Errors are handled as in PickUp: an exception, including a missing session user,
            // becomes a new ReturnCode instead of propagating.
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                pl.addParameter("@LogID", System.Data.SqlDbType.VarChar, 500, LogID);
                pl.addParameter("@Flag", System.Data.SqlDbType.BigInt, 0, "3");
                pl.addParameter("@EndTime", System.Data.SqlDbType.VarChar, 500, EndTime);
                pl.addParameter("@RecordFileName", System.Data.SqlDbType.VarChar, 500, RecordFileName);
                pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 500, CallsheetId);
                pl.addParameter("@PickUpTime", System.Data.SqlDbType.VarChar, 500, PickUpTime);
                // FileID is the only value typed as a number here. EndTime, PickUpTime and the
                // other fields travel as VarChar(500) strings.
                pl.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, FileID);
                return DataSource.RunProc("CallCenter_Call", pl);
            }
            catch
            {
                return new ReturnCode();
            }
        }
        #endregion
        #region 按hashtable添加记录
        /// <summary>
        /// 按hashtable添加记录
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            // The caller's Hashtable is changed: UserID is added and LogID is removed. ht must
            // contain LogID, because ToString is called on it before anything else.
            ReturnCode rc = new ReturnCode();
            StringBuilder strKeys = new StringBuilder();
            StringBuilder strValues = new StringBuilder();

            string strSql = @"Begin Transaction 
";

            // @MaxID becomes the new row's LogID. It is Max(LogID)+1 under UPDLOCK, HOLDLOCK when
            // LogID is "HollyCRM" or "JMVBCTI", or when CallsheetId is present and non-empty and
            // LogID converts to 0; && binds tighter than ||. Otherwise the numeric LogID is used
            // as given. Example: LogID "0", CallsheetId "abc" and a current maximum of 41 give 42,
            // while LogID "57" gives 57.
            strSql += "DECLARE @MaxID bigint \n";
            // --获取流水号
            if (ht["LogID"].ToString() == "HollyCRM" || ht["LogID"].ToString() == "JMVBCTI" || ht["CallsheetId"] != null && (PublicFuction.CNullToInt64(ht["LogID"]) == 0 && !string.IsNullOrEmpty(ht["CallsheetId"].ToString())))  strSql +=" SELECT @MaxID=ISNULL(Max(LogID),0)+1 FROM CRM_CallInOut WITH (UPDLOCK, HOLDLOCK) \n";
                else strSql += " SELECT @MaxID=" + PublicFuction.CNullToInt64(ht["LogID"]).ToString() + " \n";
            strSql += "Insert Into CRM_CallInOut\n(";
            // Hashtable.Add throws ArgumentException if the caller already put a UserID key in ht.
            // The value comes from the session, so a missing session user throws here.
            ht.Add("UserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            // LogID is removed so it does not appear among the copied columns. It is appended
            // explicitly as the last column with @MaxID as its value.
            ht.Remove("LogID");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                // Keys and values are appended in the same pass, so they line up even though
                // Hashtable order is arbitrary. Keys are wrapped in brackets with ] doubled. An
                // empty string value becomes NULL, a null value throws on ToString, and any other
                // value goes through CStrToSqlStr and is quoted.
                strKeys.Append("[" + PublicFuction.CStrToSqlStr(it.Key.ToString()).Replace("]", "]]") + "],");
                if (!it.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("NULL,");
                }
            }
            // This branch always runs, because UserID was just added and strKeys is never empty.
            // Substring drops the trailing comma from both lists.
            if (!strKeys.ToString().Equals(""))
            {
                strSql = strSql + strKeys.ToString().Substring(0, strKeys.ToString().Length - 1) + ",LogID \n)Values(\n" +
                    strValues.ToString().Substring(0, strValues.ToString().Length - 1) + ",@MaxID)\n";
            }
            // The MAX lookup and the INSERT sit in one transaction, so the locks taken by UPDLOCK,
            // HOLDLOCK are held until the commit. Two concurrent Adds therefore cannot compute the
            // same @MaxID.
            strSql += " Commit Transaction";
            rc = DataSource.Execute(strSql, null);
            return rc;
        }
        
        /// <summary>
        /// Returns the LogID of the first row whose CallsheetId matches, or 0 if none match. If
        /// several rows share the CallsheetId, which one comes first is not defined, since there is
        /// no ORDER BY.
        /// </summary>
        public long GetLogID(string CallsheetId)
        {
            string strSql = @"Select LogID From CRM_CallInout Where CallsheetId=@CallsheetId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 200, CallsheetId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
                return 0;
        }
        #endregion
        #region 按hashtable 编辑记录
        /// <summary>
        /// 按hashtable 编辑记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, string Condition)
        {
            // 替换语句
            StringBuilder strValues = new StringBuilder();
            string strSql = @"Begin Transaction 
Update CRM_CallInOut Set ";
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                // Builds one [column]=value pair per entry, doubling ] in the key. A value that is
                // blank after Trim becomes Null. Any other value is quoted with single quotes
                // doubled, untrimmed. Add, by contrast, checks the untrimmed value and uses
                // CStrToSqlStr.
                strValues.Append("\n [" + it.Key.ToString().Replace("]", "]]") + "]=");
                if (!it.Value.ToString().Trim().Equals(""))
                {
                    strValues.Append("'" + it.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            if (!strValues.ToString().Equals(""))
            {
                // Condition is appended after "Where 1=1", so it is expected to start with a
                // keyword such as "And". An empty Condition updates every row in the table.
                strSql = strSql + strValues.ToString().Substring(0, strValues.ToString().Length - 1) +
                     " \n Where 1=1 \n" + Condition;
            }
            strSql += " Commit Transaction";
            ReturnCode rc = DataSource.Execute(strSql, null);

            return rc;
        }
        #endregion

        #region 查询电话历史记录：public DataTable QueryPhoneHisty(string Phone)
        /// <summary>
        /// 查询电话历史记录
        /// </summary>
        /// <param name="Phone"></param>
        /// <returns></returns>
        public DataTable QueryPhoneHisty(string Phone)
        {
            // SECOND is the number of seconds from PickUpTime to EndTime, and NULL when either is
            // NULL. CallerType 1 is labelled outgoing, 0 incoming, and anything else as other. The
            // left join to CRM_Record repeats a call once per matching record. Rows are ordered
            // newest ID first and read with NOLOCK.
            string strSql = @"Select 
    A.*,
    DATEDIFF(SECOND,A.PickUpTime,A.EndTime) As SECOND,
    Case When A.CallerType=1 Then '呼出' when A.CallerType=0 then '呼入' Else '其他' End As CallerTypeName,
    U.UserName
    From CRM_CallInout A  with (nolock) 
    Left Join System_Users U  with (nolock)  On A.UserID=U.UserID 
    Left Join CRM_Record R  with (nolock)  On A.LogID=R.LogID
    Where A.CallerNum=@Phone
    Order By A.ID Desc 
    ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Phone", System.Data.SqlDbType.VarChar, 0, Phone);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);

            return dt;
        }
        #endregion
        #region 查询客户历史记录：public DataTable QueryCustomerHisty(long CustomerID)
        /// <summary>
        /// 查询客户历史记录
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable QueryCustomerHisty(long CustomerID)
        {
            // Same columns as QueryPhoneHisty. Filtering on R.CustomerID makes the left join act
            // like an inner join, so calls without a CRM_Record row never appear.
            string strSql = @"Select 
    A.*,
    DATEDIFF(SECOND,A.PickUpTime,A.EndTime) As SECOND,
    Case When A.CallerType=1 Then '呼出' when A.CallerType=0 then '呼入' Else '其他' End As CallerTypeName,
    U.UserName
    From CRM_CallInout A   with (nolock) 
    Left Join System_Users U   with (nolock)  On A.UserID=U.UserID 
    Left Join CRM_Record R  with (nolock)  On A.LogID=R.LogID
    Where R.CustomerID=@CustomerID
    Order By A.ID Desc 
    ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);

            return dt;
        }
        #endregion

        #region 通话记录查询Nslist:public NSList<Entity.CallInoutEntity> Search(Hashtable ht)
        public NSList<Entity.CallInoutEntity> Search(Hashtable ht)
        {
            //设定当前用户为Session中用户
            if (ht["@UserID"] == null) ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);

            ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2Pl(ht);
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_CallInout_Search", pl, ds);

            // Expects two result tables: the rows, and a single total count in
            // Tables[1].Rows[0][0]. Unlike Query, nothing is checked, so a missing table throws.
            DataTable dt = ds.Tables[0];
            int iCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<CallInoutEntity>(dt) { RecodeCount = iCount };
        }

        public DataTable Query(int pageSize, int currentPage, Hashtable ht, out int totalCount)
        {
            totalCount = 0;

            //设定当前用户为Session中用户
            if (ht["@UserID"] == null) ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);

            ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize); 
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_CallInout_Search", pl, ds);
            if (ds.Tables.Count > 1)
            {
                totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
          
            return ds.Tables[0];
        }
        #endregion
      
        #region 按hashtable 编辑记录
        /// <summary>
        /// 按hashtable 编辑记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            // 替换语句
            StringBuilder strValues = new StringBuilder();
            // Builds the Set clause exactly as Edit(Hashtable, string) does. The row is chosen by
            // ID; being a long, ID can only add digits and a sign to the text.
            string strSql = @"Begin Transaction 
Update CRM_CallInOut Set ";
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                strValues.Append("\n [" + it.Key.ToString().Replace("]", "]]") + "]=");
                if (!it.Value.ToString().Trim().Equals(""))
                {
                    strValues.Append("'" + it.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            if (!strValues.ToString().Equals(""))
            {
                strSql = strSql + strValues.ToString().Substring(0, strValues.ToString().Length - 1) +
                     " \n Where ID=" + ID + " \n";
            }
            strSql += " Commit Transaction";
            ReturnCode rc = DataSource.Execute(strSql, null);

            return rc;
        }
        #endregion


        #region 根据Condition删除记录
        /// <summary>
        /// 根据Condition删除记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode Del(string Condition)
        {
            // Condition follows "Where 1=1" and should begin with "And". An empty Condition
            // deletes every row. There is no transaction wrapper, unlike Add and Edit.
            string strSql = " Delete CRM_CallInOut Where 1=1 \n" + Condition;
            return DataSource.Execute(strSql, null);
        }
        #endregion

        

        #region 获取来电次数:public long GetCallInCount(string Phone)
        /// <summary>
        /// 获取来电次数
        /// </summary>
        /// <param name="Phone"></param>
        /// <returns></returns>
        public long GetCallInCount(string Phone)
        {
            // Counts only CallerType 0 rows for the number. COUNT(*) always returns one row, so
            // reading Rows[0] does not fail on an unknown number; it yields 0.
            string strSql = " Select Count(*) As Count From CRM_CallInOut A WITH(NOLOCK) Where A.CallerNum=@Phone And A.CallerType=0";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Phone", System.Data.SqlDbType.VarChar, 0, Phone);
            DataSource.Query(strSql, pl, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            
        }
        #endregion

        #region 获取电话号码归属地--(3)根据查询结果判断（1 手机 2 固话 3 400）:public string GetPhoneCity(string phone)
        /// <summary>
        /// 获取电话号码归属地--(3)根据查询结果判断（1 手机 2 固话 3 400）
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public string GetPhoneCity(string phone)
        {
            // Returns an empty string when nothing matches. When the DISTINCT query returns
            // several cities, only the first is used. A null phone throws at StartsWith.
            string CityName = "";
            // 通过页面传过来的电话号码查询归属地
            string strSql = string.Empty;
            // Numbers not starting with 0 are matched on their first 7 characters against
            // PhoneNum. For example, 13912345678 becomes 1391234. Shorter input, including an
            // empty string, is used whole.
            if (!phone.StartsWith("0")) //3.400
            {
                if (phone.Length >= 7) phone = phone.Substring(0, 7);
                strSql = @"select DISTINCT CityName from CRM_Phone2City where PhoneNum =@PhoneNum";

            }
            else
            {
                // Numbers starting with 01 or 02 keep 3 characters and all others keep 4, then are
                // matched against AreaCode. For example, 02112345678 becomes 021 and 07551234567
                // becomes 0755. A 3-character value such as 075 makes Substring(0, 4) throw
                // ArgumentOutOfRangeException.
                if (phone.Length >= 3)
                {
                    if (phone.StartsWith("02") || phone.StartsWith("01"))
                    {
                    phone = phone.Substring(0, 3);
                    }
                    else
                    {
                        phone = phone.Substring(0, 4);
                    }
                }
                strSql = @"select DISTINCT CityName from CRM_Phone2City where AreaCode=@PhoneNum";
            }
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The parameter size is the length of the trimmed number, which is 0 for an empty
            // input.
            pl.addParameter("@PhoneNum", System.Data.SqlDbType.VarChar, phone.Length, phone);
            DataSource.Query(strSql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CityName = dt.Rows[0]["CityName"].ToString();
            }
            return CityName;
        }
        #endregion

        #region 获取通话列表
        public DataTable GetNewRecord(int count, string rowName)
        {
            // The derived table picks the highest ID for each non-null CallerNum, so the result
            // has one row per number: its latest call. It keeps the top count rows, newest first.
            // count and rowName are inserted into the text as is; rowName is the select list, for
            // example "a.CallerNum, a.StartTime".
            string strSql = @"select top " + count + " " + rowName + " from CRM_CallInOut a Right Join(select max(ID) ID from CRM_CallInOut where CallerNum is not null  group by CallerNum) b on a.ID = b.ID	order by a.ID desc";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, null, dt);
            // Only a Query result code of 100 returns the table. Any other code returns null,
            // which callers must check for.
            if (rc.Code == 100) {
                return dt;
            }
            else { return null; }
        }
       #endregion
  
        #region 获取通话记录列表
        public DataSet GetCallInoutList(int pageSize, int pageIndex, long UserID, string StaCreateTime, string endCreateTime, string phone, long CallType, long CallTypeLable, long CrmRoomID, long ServiceTypeID, string ParamTypeID, string ServicesID, string takeUser,string ContactName,string PrecinctID)
        {
            // pageIndex is zero-based and the bounds are inclusive row numbers. For example,
            // pageSize 20 with pageIndex 2 gives rows 41 to 60, and pageIndex 0 gives rows 1 to
            // 20.
            int pageBegin = pageSize * pageIndex + 1;
            int pageEnd = pageSize * (pageIndex + 1);
            DataSet ds = new DataSet();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginIndex", System.Data.SqlDbType.Int, 8, pageBegin);
            pl.addParameter("@EndIndex", System.Data.SqlDbType.Int, 8, pageEnd);
            // UserID is a long but is passed as VarChar, and @PrecinctID is given size -1. The
            // DataSet is returned exactly as the procedure fills it, with no table naming or count
            // extraction.
            pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 200, UserID);
            pl.addParameter("@StaCreateTime", System.Data.SqlDbType.VarChar, 200, StaCreateTime);
            pl.addParameter("@endCreateTime", System.Data.SqlDbType.NVarChar, 200, endCreateTime);
            pl.addParameter("@phone", System.Data.SqlDbType.NVarChar, 200, phone);
            pl.addParameter("@CallType", System.Data.SqlDbType.BigInt, 8, CallType);
            pl.addParameter("@CallTypeLable", System.Data.SqlDbType.BigInt, 8, CallTypeLable);
            pl.addParameter("@CrmRoomID", System.Data.SqlDbType.BigInt, 8, CrmRoomID);
            pl.addParameter("@ServiceTypeID", System.Data.SqlDbType.BigInt, 8, ServiceTypeID);
            pl.addParameter("@ParamTypeID", System.Data.SqlDbType.NVarChar, 200, ParamTypeID);
            pl.addParameter("@ServicesID", System.Data.SqlDbType.NVarChar, 200, ServicesID);
            pl.addParameter("@TakeUser", System.Data.SqlDbType.VarChar, 200, takeUser);
            pl.addParameter("@ContactName", System.Data.SqlDbType.VarChar, 200, ContactName);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar, -1, PrecinctID);
            DataSource.RunProc("SR_CallInOutListService", pl, ds);
            return ds;
        }
        #endregion

        /// <summary>  
        /// 得到一个电话号码所有归属城市的来电、去电、未接次数
        /// </summary>
        public DataSet GetLogIdCityCallCount(string Phone, string CallsheetId, string PhoneNum)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Phone", System.Data.SqlDbType.VarChar, 20, Phone);
            pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 100, CallsheetId);
            pl.addParameter("@PhoneNum", System.Data.SqlDbType.VarChar, 100, PhoneNum);
            pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Sr_GetLogIdCityCallCount", pl, ds);
            // With at least three result tables, they are renamed LogID, CityName and Count so
            // callers can index by name. Otherwise the procedure's default table names remain. ds
            // itself is never null here, since it is created above.
            if (ds != null && ds.Tables.Count >= 3)
            {
                ds.Tables[0].TableName = "LogID";
                ds.Tables[1].TableName = "CityName";
                ds.Tables[2].TableName = "Count";
            }
            return ds;
        }

        #region 关联表
        /// <summary>
        /// 关联表
        /// </summary>
        /// <param name="ServicesID">表ID</param>
        /// <param name="CallsheetId">来电记录ID</param>
        /// <returns></returns>
        public ReturnCode RelevanceSrId(string ServicesID, string CallsheetId)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first so that getParameter(0), read after the procedure runs,
            // returns its value, which is copied into Summary. The same pattern is used in
            // EditCallInOut and RelieveSrId.
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            pl.addParameter("@ServicesID", System.Data.SqlDbType.VarChar, 500, ServicesID);
            pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 200, CallsheetId);
            pl.addParameter("@UserId", System.Data.SqlDbType.VarChar, 200, COSystemLib.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SR_CallRelevanceService", pl);
            rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion

        #region 修改通话记录的录音种类标签
        /// <summary>
        /// 修改通话记录的录音种类标签
        /// </summary>
        /// <param name="CallId"></param>
        /// <param name="CallerType"></param>
        /// <param name="CallerTypeLable"></param>
        /// <returns></returns>
        public ReturnCode EditCallInOut(string CallId, string CallerType, string CallerTypeLable)
        {
            ParameterList pl = new ParameterList();
            // CallerType and CallerTypeLable are passed as strings; any conversion is left to
            // SR_EditCallInOut. The procedure's message comes back through the first parameter.
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            pl.addParameter("@CallId", System.Data.SqlDbType.VarChar, 500, CallId);
            pl.addParameter("@CallerType", System.Data.SqlDbType.VarChar, 200, CallerType);
            pl.addParameter("@CallerTypeLable", System.Data.SqlDbType.VarChar, 200, CallerTypeLable);
            ReturnCode rc = DataSource.RunProc("SR_EditCallInOut", pl);
            rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion

        #region 解除关联服务ID
        /// <summary>
        /// 解除关联服务ID
        /// </summary>
        /// <param name="CallId"></param>
        /// <param name="ServiceID"></param>
        /// <returns></returns>
        public ReturnCode RelieveSrId(string CallId, string ServiceID)
        {
            ParameterList pl = new ParameterList();
            // Along with the ids, it sends both the current user's id and name from SystemUsers.
            // Summary is replaced by the @ErrMsg value read back after the call.
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            pl.addParameter("@CallId", System.Data.SqlDbType.NVarChar, 200, CallId);
            pl.addParameter("@ServiceID", System.Data.SqlDbType.NVarChar, 200, ServiceID);
            pl.addParameter("@UserId", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@UserName", System.Data.SqlDbType.NVarChar, 100, COSystemLib.Ado.SystemUsers.UserName);
            ReturnCode rc = DataSource.RunProc("SR_CallRelieveSr", pl);
            rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }

        #endregion

        #region 同步添加来电记录
        /// <summary>
        /// 同步添加来电记录
        /// </summary>
        /// <param name="AgentID"></param>
        /// <param name="CallerNum"></param>
        /// <param name="StartTime"></param>
        /// <param name="CallsheetId"></param>
        /// <param name="CallerType"></param>
        /// <param name="RecordFileName"></param>
        /// <param name="Guid"></param>
        /// <param name="PhoneNum"></param>
        /// <returns></returns>
        public ReturnCode CallSynAdd(string AgentID, string CallerNum, string StartTime, string CallsheetId,int CallerType, string RecordFileName, string Guid,string PhoneNum)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@AgentID", System.Data.SqlDbType.VarChar, 200, AgentID);
            pl.addParameter("@CallerNum", System.Data.SqlDbType.VarChar, 200, CallerNum);
            pl.addParameter("@StartTime", System.Data.SqlDbType.VarChar, 200, StartTime);
            pl.addParameter("@CallsheetId", System.Data.SqlDbType.VarChar, 200, CallsheetId);
            pl.addParameter("@CallerType", System.Data.SqlDbType.Int, 8,CallerType);
            pl.addParameter("@RecordFileName", System.Data.SqlDbType.VarChar, 500, RecordFileName);
            pl.addParameter("@Guid", System.Data.SqlDbType.VarChar, 200, Guid);
            pl.addParameter("@PhoneNum", System.Data.SqlDbType.VarChar, 200, PhoneNum);
            ReturnCode rc = DataSource.RunProc("CallInOut_SynAdd", pl);
            // A result code of -100 is reported in Message as the recording number already
            // existing. Summary and other codes are left as the procedure returned them.
            if (rc.Code == -100) rc.Message = "失败原因:录音编号存在";
            return rc;
        }
        #endregion

        #region 根据录音Callid修改录音时间
        /// <summary>
        /// 根据录音Callid修改录音时间
        /// </summary>
        /// <param name="CallId"></param>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime"></param>
        /// <returns></returns>
        public ReturnCode EditRecordTimeByCallId(string CallId, string BeginTime, string EndTime)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CallId", System.Data.SqlDbType.VarChar, 100, CallId);
            pl.addParameter("@BeginTime", System.Data.SqlDbType.VarChar, 100, BeginTime);
            pl.addParameter("@EndTime", System.Data.SqlDbType.VarChar, 100, EndTime);
            ReturnCode rc = DataSource.RunProc("SR_EditCallInOutRecordTime", pl);
            // A result code of -100 sets Summary to say the recording id is empty. The begin and
            // end times travel as VarChar strings.
            if (rc.Code == -100)
                rc.Summary = "录音id为空";
            return rc;

        }
        #endregion
      
         #region 根据CallsheetId修改录音文件路径
        /// <summary>
        /// 根据CallsheetId修改录音文件路径
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="recordfilepath"></param>
        /// <returns></returns>
        public ReturnCode UpdateRecordfilepath(string guid, string recordfilepath)
        {
            // Updates SoundPath on every row whose CallsheetId equals guid. When no row matches,
            // the UPDATE still runs without error.
            string strSql = @"Update CRM_CallInOut Set SoundPath=@recordfilepath where CallsheetId=@guid ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@recordfilepath", System.Data.SqlDbType.VarChar, 0, recordfilepath);
            pl.addParameter("@guid", System.Data.SqlDbType.VarChar, 0, guid);
            ReturnCode rc = DataSource.Execute(strSql, pl);

            return rc;
        }
        #endregion
      
        #region 来电弹屏
        /// <summary>
        /// 来电弹屏
        /// </summary>
        /// <returns></returns>
        public DataTable CallSearchPhone(int pageSize, int currentPage, Hashtable ht, out int totalCount)
        {
            // Uses the same zero-based, inclusive row bounds as GetCallInoutList. For example,
            // pageSize 10 with currentPage 0 gives rows 1 to 10. Other criteria come from ht,
            // whose keys must be parameter names including @.
            int pageBegin = pageSize * currentPage + 1;
            int pageEnd = pageSize * (currentPage + 1);
            totalCount = 0;
            ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@BeginIndex", System.Data.SqlDbType.Int, 4, pageBegin);
            pl.addParameter("@EndIndex", System.Data.SqlDbType.Int, 4, pageEnd);
            DataSet ds = new DataSet();
            DataSource.RunProc("Call_SearchPhone", pl, ds);
            // totalCount is taken from the second result table when one is present and otherwise
            // stays 0. Tables[0] is returned unchecked.
            if (ds.Tables.Count > 1)
            {
                totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return ds.Tables[0];
        }
        #endregion
      
        #endregion
    }
}
