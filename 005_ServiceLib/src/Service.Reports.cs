/*
 * Builds the service-record reports and lookups on the Service partial class. Most methods either
 * compose a SQL string and fill a DataTable through DataSource.Query, or copy every Hashtable
 * entry into a VarChar ParameterList and run a named stored procedure through DataSource.RunProc.
 * The BindWorkFlow and PrecinctSelect overloads fill an ASP.NET ListControl from a query result.
 * They add a placeholder item for drop-down lists and then preselect the value passed in General
 * when it exists. The add overloads chain into one another: one looks up ConsentDay from the
 * service level, and each fills in defaults before delegating to a fuller add signature. Besides
 * DataSource, the only state they share is the current user and company read from SystemUsers and
 * SystemCompany.
 */
using System;
using System.Data;
using System.Collections;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web.UI.WebControls;
using WorkFlowLib;
namespace ServiceLib
{
	public partial class Service : BusinessBase
	{
	    /// <summary>
		/// 查询客诉服务流程记录（）
		/// </summary>
		/// <returns>DataTable</returns>
		public DataTable ReportServicesList(string Condition, string Day)
		{
			// Years 1900, 9000 and 9999 mark empty dates and are turned into NULL.
			// BaseFinishIsDelay is 1 when the base finish came more than 24*60 = 1440 minutes
			// after ReceptionDate, or is still missing and 1440 minutes have passed since
			// reception. Example: reception 08:00, base finish at 10:00 the next day gives 1560
			// minutes and so 1. Convert style 121 cut to 16 or 10 characters gives "yyyy-mm-dd
			// hh:mi" or "yyyy-mm-dd", and style 108 cut to 5 gives "hh:mi". The inner join to
			// CRM_OperatorHouse keeps only precincts linked to the current SystemUsers.UserID, and
			// DISTINCT drops rows that the left joins duplicate exactly.
			string strSql="Select distinct S.ID, S.ServicesID, S.precinctID,S.CustomerID, S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, \n"
				+ " S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content], \n"
                + "  Case When Year(S.AppointDate) IN(1900,9000,9999) Then Null Else S.AppointDate End AppointDate,\n"
                + "  Case When Year(S.ExpectedDate) IN(1900,9000,9999) Then Null Else S.ExpectedDate End As ExpectedDate,\n"
                + " Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End As ReceptionDate ,\n"
                + "S.ReceptionUserID, S.Annex, \n"
				+ " S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, \n"
				+ " S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, \n"
                + " S.UpKeep, S.AllotIdea,\n"
                + "S.BaseFinishTime,\n"
                + "Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime) End as BaseFinishMinute, \n"
                + "Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n"
                + "    When  (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n"
                + " When  DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime)<=(24*60) Then 0\n"
                + " Else 1 End As BaseFinishIsDelay,\n"

                + " S.MendCompany,S.RepeatCount,P6.ParamValueName As ServiceStatusAddName,\n"
                + "S.OriginID,U1.UserName OriginUserName,S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, \n"
                + " S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark  ,\n"

                + "Case When Year(S.ReceptionDate) IN(1900,9999) Then Null Else Convert(varchar(16),S.ReceptionDate,121) End As ReceptionDateTime,\n"
                + "Case When Year(S.DistributeDate) IN(1900,9999) Then Null Else Convert(varchar(5),S.DistributeDate,108) End As DistributeDateTime,\n"
                + "Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(5),P.ActualStartDate,108) End As ActualStartDateTime,\n"

                + "Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(10),P.ActualStartDate,121) End As ActualStartDate,\n"
                + "Convert(varchar(16),F.BackDate,121) As BackDateTime,\n"
                + "Convert(varchar(10),F.BackDate,121) As BackDate,UB.UserName As BackUserName,\n"

                + "P.Remark ProcessRemark,P.ProgramName, \n"
                + "U.UserName As ChargeUserName,UR.UserName as ReceiveUserName, \n"
                + "P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,\n"
				+ "P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName,\n"
                + "Case When DateDiff(d,IsNull(S.AccomplishTime,'1900-01-01'),'" + (Day ?? "").Replace("'", "''") + "')<=0 Then '已完成' Else '未完成' End As StateName,\n"
				+ "P5.ParamValueName As SrStateName,PL.LevelName LevelName,CT.ServiceTypeName ,RU.UserName ReceptionUserName,CT.AncestorName From Sr_Services S  WITH(NOLOCK) \n"
                + "Inner Join CRM_OperatorHouse OP   WITH(NOLOCK) On OP.OperatorCode="+SystemUsers.UserID+" And S.PrecinctID=OP.HouseID \n"
				+ "Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID\n"
				+ "Left Join System_Users U  WITH(NOLOCK)  On P.ChargeUserID=U.UserID\n"
				+ "Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID\n"
				+ "Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue\n"
				+ "Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue\n"
				+ "Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue\n"
                + "Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue\n"
                + "Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue\n"
                + "Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID\n"
				+ " Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID \n"
				+" Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID \n"
				+" Left Join System_Users U1   WITH(NOLOCK) ON S.OriginID=U1.UserID \n"
								+"Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID \n"
								+"Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID \n"
								+"Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID \n"
				 + " Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog \n"
				 +"Left Join WF_SubProgress SP   WITH(NOLOCK) On MP.ProgressID=SP.ProgressID And F.SubProgressID=SP.SubProgressID \n"
				+ " Left Join System_Users UB   WITH(NOLOCK) On SP.UserID=UB.UserID \n"
                + " left join System_Users UR   WITH(NOLOCK) on S.ReceiveUserID=UR.UserID \n"
                + "Where 1=1 \n";

			// Condition is spliced in raw after "Where 1=1", so it must start with a connector
			// such as " And ...". It must not carry its own Order By, because ordering is appended
			// next. A null Condition means no extra filter.
			if(Condition!=null)
			{
				strSql=strSql + Condition;
			}
            // System parameter "60200018" selects the ordering: when it converts to 1, rows are
            // sorted by ServicesID, otherwise by ReceptionDate. In the date ordering, the sentinel
            // years become NULL and sort first.
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
                    strSql += " Order By S.ServicesID\n" ;
            else
                   strSql += " Order By  Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End \n";
			DataTable tblData=new DataTable();
			// No parameter list is passed; every value, including Day and the operator code, is
			// already embedded in strSql.
			DataSource.Query(strSql, null, tblData);
			return tblData;
		}

        /// <summary>
        /// Copies every Hashtable entry into a VarChar(2000) parameter named by its key, then runs
        /// Services_DelayYear. A null value makes ToString throw inside the try, which ends in the
        /// empty-table path.
        /// </summary>
        public DataTable DelayYear(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();
         
                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                // The ReturnCode from RunProc is not checked here, so a failed procedure shows up
                // only as an empty or partial table.
                DataSource.RunProc("Services_DelayYear", param, dt);

                // Clears the parameter list once the procedure has run; the list is local, so
                // nothing is shared between calls.
                param.clareParameters();

                return dt;
            }
            catch
            {
                // Any exception is swallowed and the table is returned as it stands. Callers
                // cannot tell a failure apart from a report with no rows.
                return dt;
            }
        }

        /// <summary>
        /// Sums ProcessingProgram.WorkLoad per ChargeUserID over the services that match Condition.
        /// Services with no program row, or no charge user, are folded into user 0.
        /// </summary>
        public DataTable WorkLoad(string Condition , string HouseID, string Between )
        {
            string strSql = "Declare @HouseName varchar(300)\n";
            // @HouseName is set only when HouseID is non-empty; otherwise the HouseName column
            // comes back NULL for every row.
            if (HouseID != null && !HouseID.Equals(""))
            {
                // CNullToInt64 turns HouseID into a number before it is concatenated, so only a
                // numeric value reaches the SQL.
                strSql = strSql + "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =" + PublicFuction.CNullToInt64(HouseID) + " \n";        
            }

            // Between is echoed back as a constant column, with its quotes doubled. Group 0 is
            // labelled with the fixed text in place of a user name. Example: charge user 5 with
            // loads 2 and 3, plus one service with no program, gives the rows (5, 5) and (0, 0).
            strSql = strSql + "Select A.*, \n@HouseName As HouseName,'" + (Between ?? "").Replace("'", "''") + "' As [Between],\nCase \nWhen A.ChargeUserID=0 Then '其他人'\nElse U.UserName \nEnd As UserName From (\nSelect IsNull(P.ChargeUserID,0) As ChargeUserID,Sum(IsNull(P.WorkLoad,0)) As WorkLoad\nFrom Sr_Services S  WITH(NOLOCK) \nLeft Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID\nLeft Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID  And S.FlowID=MP.FlowID\nLeft Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID \nLeft Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID \nWhere 1=1 \n";

            // Condition lands inside the derived table A, before the Group By, so it can filter on
            // S, P, MP, WF and SC but must not contain its own grouping.
            if (Condition != null)
            {
                strSql = strSql + Condition;
            }
            // Closes derived table A and joins System_Users only after aggregation. User names
            // therefore never split a group.
            strSql += " Group by IsNull(P.ChargeUserID,0) \n ) A  \n Left Join System_Users U   WITH(NOLOCK) On A.ChargeUserID=U.UserID \n";

            DataTable tblData = new DataTable();
            DataSource.Query(strSql, null, tblData);
            return tblData;
        }


        /// <summary>
        /// Follows the same parameter-copy pattern as DelayYear, but runs Services_RealDoWeek.
        /// </summary>
        public DataTable RealDoWeek(Hashtable  ht)
        {
                DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();


                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());
              
                DataSource.RunProc("Services_RealDoWeek", param, dt);

                param.clareParameters();

                return dt;
            }
            catch
            {
                // Failures return the table as filled so far, which is usually empty.
                return dt; 
            }
        }

        /// <summary>
        /// 月统计由于再报表上多处调用，这里增加一个参数，以前写死的方法不动，对于不同的地方统计的地方进行变动。
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable MonthBind(Hashtable ht, int type = 0)
        {
            // Parameters here are added with size 0 rather than 2000, unlike the other procedure
            // wrappers in this class.
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();

                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 0, de.Value.ToString());
                // Services_MonthBind_DL runs only when the current company ID is 117 and the
                // caller passes type 1. The default type 0 always goes through the
                // parameter-driven choice below.
                if (SystemCompany.Company.CompanyID == 117 && type==1)
                    DataSource.RunProc("Services_MonthBind_DL", param, dt);
                else
                {
                    // Compares parameter "60203006" to the string "1" as text, unlike the integer
                    // conversion used in ReportServicesList. A value such as "01" therefore
                    // selects Services_MonthBind.
                    if (new SystemParamValue().getParamValue("60203006", "38") == "1")
                        DataSource.RunProc("Services_MonthBindByUserId", param, dt);
                    else
                        DataSource.RunProc("Services_MonthBind", param, dt);
                }
                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }


        /// <summary>
        /// Runs Services_InsertMonth with the usual VarChar(2000) parameters. This is the only
        /// wrapper here that lets failures reach the caller.
        /// </summary>
        public DataTable InsertMonth(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();


                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                ReturnCode rc = DataSource.RunProc("Services_InsertMonth", param, dt);

                param.clareParameters();
                // A FailureCode result becomes an exception carrying rc.Summary. The parameters
                // are cleared before this check, so the list is reset either way.
                if (rc.Code == DataSource.FailureCode)
                    throw new Exception(rc.Summary);

                return dt;
            }
            catch
            {
                // Rethrows unchanged, so both procedure failures and parameter-building errors
                // propagate, instead of producing the empty table the other wrappers return.
                throw;
            }
        }


        /// <summary>
        /// Follows the same swallow-on-error pattern as RealDoWeek, for Services_RealDoMonth.
        /// </summary>
        public DataTable RealDoMonth(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();


                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                DataSource.RunProc("Services_RealDoMonth", param, dt);

                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }



        /// <summary>
        /// Fills a DataSet rather than a DataTable, so callers read the procedure's results through
        /// its Tables collection.
        /// </summary>
        public DataSet MonthDoup(Hashtable ht)
        {
            DataSet dt = new DataSet();
            try
            {
                ParameterList param = new ParameterList();


                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                DataSource.RunProc("Services_MonthDoup", param, dt);

                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }


        /// <summary>
        /// Runs Services_RepeatBind with every Hashtable entry as a VarChar(2000) parameter; errors
        /// yield the unfilled table.
        /// </summary>
        public DataTable RepeatBind(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();
        
                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                DataSource.RunProc("Services_RepeatBind", param, dt);

                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }


        /// <summary>
        /// 当日统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable TodayTotal(Hashtable ht)
        {
            // Runs Services_TodayTotal; like the other read wrappers, it returns an empty table on
            // any exception.
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();

                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(),SqlDbType.VarChar,2000,de.Value.ToString());

                DataSource.RunProc("Services_TodayTotal", param, dt);
               
                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// Runs Services_Day with the same parameter copying and error handling as TodayTotal.
        /// </summary>
        public DataTable dayTotal(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();

                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());
                DataSource.RunProc("Services_Day", param, dt);
              
                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// Returns a DataSet from Services_OtherComplaintReport; an exception yields a DataSet with
        /// whatever it held when the failure happened.
        /// </summary>
        public DataSet OtherComplaintReport(Hashtable ht)
        {
            DataSet dt = new DataSet();
            try
            {
                ParameterList param = new ParameterList();

                foreach (DictionaryEntry de in ht)
                    param.addParameter(de.Key.ToString(), SqlDbType.VarChar, 2000, de.Value.ToString());

                DataSource.RunProc("Services_OtherComplaintReport", param, dt);

                param.clareParameters();

                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// Lists the flows that WorkFlow.GetCanCreateFlow reports for this user and FlowType, using
        /// flowname as text and flowid as value. Int64.Parse throws if UserID is null or not
        /// numeric.
        /// </summary>
        public void BindWorkFlow(ListControl ddlTmp, string FlowType, string UserID,string General)
        {
          

            WorkFlow flow = new WorkFlow();

            // FlowType is wrapped in single quotes here, so the value arrives at GetCanCreateFlow
            // as a quoted SQL literal.
            DataTable dt_Flow = flow.GetCanCreateFlow(Int64.Parse(UserID), "'" + FlowType + "'");

            ddlTmp.Items.Clear();
            foreach (DataRow dr in dt_Flow.Rows)
            {
                string value = dr["flowid"].ToString();
                string name = dr["flowname"].ToString();

                ListItem li = new ListItem(name, value);

                ddlTmp.Items.Add(li);
            }

            // A DropDownList gets a placeholder with value "0" appended last and selected. A
            // RadioButtonList selects its first flow when there is one. Any other ListControl is
            // left with no default selection.
            if (ddlTmp is DropDownList)
            {
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
            }
            else
                if (ddlTmp is RadioButtonList)
                    if (ddlTmp.Items.Count > 0)
                    {
                        ddlTmp.SelectedIndex = 0;
                    }

            // A non-empty General that matches an item's value replaces the default selection. A
            // General with no match leaves the default in place.
            if ((General != null) && (General != ""))
            {
                ListItem item = ddlTmp.Items.FindByValue(General);

                if (item != null)
                {
                    ddlTmp.ClearSelection();

                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Behaves the same as the overload above, but also passes RecordID as a string to
        /// GetCanCreateFlow, so the flow list can depend on that record.
        /// </summary>
        public void BindWorkFlow(ListControl ddlTmp, string FlowType, string UserID, string General, long RecordID)
        {
            WorkFlow flow = new WorkFlow();

            DataTable dt_Flow = flow.GetCanCreateFlow(Int64.Parse(UserID), "'" + FlowType + "'", RecordID.ToString());

            ddlTmp.Items.Clear();
            foreach (DataRow dr in dt_Flow.Rows)
            {
                string value = dr["flowid"].ToString();
                string name = dr["flowname"].ToString();

                ListItem li = new ListItem(name, value);

                ddlTmp.Items.Add(li);
            }

            if (ddlTmp is DropDownList)
            {
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
            }
            else
                if (ddlTmp is RadioButtonList)
                    if (ddlTmp.Items.Count > 0)
                    {
                        ddlTmp.SelectedIndex = 0;
                    }

            if ((General != null) && (General != ""))
            {
                ListItem item = ddlTmp.Items.FindByValue(General);

                if (item != null)
                {
                    ddlTmp.ClearSelection();

                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Shows exactly the one flow named by FlowID. CNullToInt64 keeps the concatenated value
        /// numeric.
        /// </summary>
        public void BindWorkFlow(ListControl ddlTmp, string FlowID)
        {
            string strSql = "Select FlowID,FlowName from WF_Flow   WITH(NOLOCK) where FlowID=" + PublicFuction.CNullToInt64(FlowID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            ddlTmp.Items.Clear();
            if (dt != null)
                for (int i = 0; i < dt.Rows.Count; i++)
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["FlowName"].ToString(), dt.Rows[i]["FlowID"].ToString()));

            // Selects the last, and normally only, item. With no matching flow this sets
            // SelectedIndex to -1, which leaves nothing selected.
            ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
        }

        /// <summary>
        /// Lists houses with ResKind 1 as ResName and ID. The user name "admin" sees all of them;
        /// anyone else sees only houses tied to their operator code.
        /// </summary>
        public void PrecinctSelect(ListControl ddlTmp, string General,string UserID,string UserName)
        {
  
            string strSql=string.Empty;
            if(UserName=="admin")
            {
                strSql=" select ID,ResName,ResKind,AncestorID from CRM_HouseInfo   WITH(NOLOCK) where ResKind='1'";
            }
            else
            {
                // A house matches when its ID appears as "|id|" inside the operator row's
                // AncestorID path, or when that row is at root "|0|" and points at the house
                // directly. Example: path "|0|12|34|" matches houses 12 and 34. DISTINCT removes
                // repeats when several operator rows match one house.
                strSql=" select distinct a.ID,a.ResName,a.ResKind,a.AncestorID \n"
                    +" from CRM_HouseInfo a   WITH(NOLOCK) \n"
                    +" inner join CRM_OperatorHouse b   WITH(NOLOCK) on b.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' or (b.AncestorID='|0|' and a.ID=b.HouseID) \n"
                    +"  where a.ResKind=1 and b.OperatorCode= '"+ (UserID ?? "").Replace("'", "''")+"'"; //--组织下的人 
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            ddlTmp.Items.Clear();
            if (dt != null)
                for (int i = 0; i < dt.Rows.Count; i++)
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["ResName"].ToString(), dt.Rows[i]["ID"].ToString()));
            // Only a DropDownList gets the "0" placeholder, selected last. Unlike BindWorkFlow, a
            // RadioButtonList is given no default here.
            if (ddlTmp is DropDownList)
            {
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
            }

            // Preselects General when it matches an item's value; otherwise the placeholder, or no
            // selection, remains.
            if ((General != null) && (General != ""))
            {
                ListItem item = ddlTmp.Items.FindByValue(General);

                if (item != null)
                {
                    ddlTmp.ClearSelection();

                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Loads the single house whose ID is PrecinctID, converted through CNullToInt64, and
        /// selects it. With no row, SelectedIndex becomes -1.
        /// </summary>
        public void PrecinctSelect(ListControl ddlTmp, string PrecinctID)
        {

            string strSql = "select a.ID,a.ResName,a.ResKind,a.AncestorID \n"
                    + " from CRM_HouseInfo a   WITH(NOLOCK) \n"
                    + " where a.ID=" + PublicFuction.CNullToInt64(PrecinctID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            ddlTmp.Items.Clear();
            if (dt != null)
                for (int i = 0; i < dt.Rows.Count; i++)
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["ResName"].ToString(), dt.Rows[i]["ID"].ToString()));

            ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
        }

        /// <summary>
        /// Returns every column of the system_file row for this FileID; an unknown ID gives an
        /// empty table.
        /// </summary>
        public DataTable getfilename(long fileid)
        {
            string strsql = "select * from system_file   WITH(NOLOCK) where FileID=" + fileid;
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            return dt;
        }
        /// <summary>
        /// Deletes the system_file row for this FileID; the number of affected rows is not checked,
        /// so an unknown ID does nothing silently.
        /// </summary>
        public void deletefile(long fileid)
        {
            string strsql = "delete from system_file where FileID=" + fileid;
            DataSource.Execute(strsql, null);
        }

        /// <summary>
        /// Formats Time as "yyyy-MM-dd HH:mm:ss". When the formatter yields null or empty, it
        /// returns the far-future "9999-12-31 23:59:59", a year that ReportServicesList reads back
        /// as NULL.
        /// </summary>
        private string CNullToDate(DateTime Time)
        {
            string str = PublicFuction.CNullToDate(Time, "yyyy-MM-dd HH:mm:ss");

            return string.IsNullOrEmpty(str) ? "9999-12-31 23:59:59" : str;
        }

        public long add(long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName,string CustomerRoomID,string CustomerRoomName, string ContactName, string ContactPhone,string ContactAddress
			, string AgentName, string AgentPhoto, int ServiceTypeID,string ServiceLevel,string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate,DateTime ReceptionDate,int ReceptionUserID,int CustomerManager, string Annex,string RecordingAnnex,decimal Costs, string IsRepeat, string RelatedServicesID, DateTime CreateDate,int CreateUserID, string Remark, string HouseType,string ItemTypeID,string FlowID,string LeaderRemark,string MultiServiceTypeID)
		{
			
          // Delegates to the overload below with IsWarranty and IsTitle both set to 0.
          return add(PrecinctID, CustomerID, CustomerTypeID, CustomerName, CustomerRoomID, CustomerRoomName, ContactName, ContactPhone, ContactAddress, AgentName, AgentPhoto, ServiceTypeID, ServiceLevel, Sources, Title, Content, AppointDate, ExpectedDate, ReceptionDate, ReceptionUserID, CustomerManager, Annex, RecordingAnnex, Costs, IsRepeat, RelatedServicesID, CreateDate, CreateUserID, Remark, HouseType, ItemTypeID, FlowID, LeaderRemark, MultiServiceTypeID, 0, 0);
		}

        public long add(long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName, string CustomerRoomID, string CustomerRoomName, string ContactName, string ContactPhone, string ContactAddress
          , string AgentName, string AgentPhoto, int ServiceTypeID, string ServiceLevel, string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate, DateTime ReceptionDate, int ReceptionUserID, int CustomerManager, string Annex, string RecordingAnnex, decimal Costs, string IsRepeat, string RelatedServicesID, DateTime CreateDate, int CreateUserID, string Remark, string HouseType, string ItemTypeID, string FlowID, string LeaderRemark, string MultiServiceTypeID,int IsWarranty,int IsTitle)
        {
            // ConsentDay comes from the service-level configuration. dt stays an empty table when
            // ServiceTypeID is 0 or less, and ConsentDay then stays empty.
            DataTable dt=new DataTable();
            // A level above 0 together with a type above 0 narrows the lookup to that type and
            // level. A type alone looks up by type only.
            if (PublicFuction.CNullToInt64(ServiceLevel) > 0 && ServiceTypeID > 0)
            {
              dt=  new ServiceLib.ServiceLevel().query(" and st.ServiceTypeID=" + ServiceTypeID + "and a.LevelID=" + PublicFuction.CNullToInt64(ServiceLevel));
             
            }
            else if(ServiceTypeID>0)
            {
                dt =new ServiceLib.ServiceLevel().query(" and  st.ServiceTypeID="+ServiceTypeID);
              
            }
            string ConsentDay = "";
            if (dt != null && dt.Rows.Count > 0)
            {
               // Only the first returned row's ConsentDay is used, even if the query matches
               // several levels.
               ConsentDay= PublicFuction.CNullToStr (dt.Rows[0]["ConsentDay"]);
              
            }

			// Forwards with the resolved ConsentDay and an empty LastServicesID. IsWarranty and
			// IsTitle pass through unchanged.
			return add(PrecinctID, CustomerID, CustomerTypeID, CustomerName, CustomerRoomID, CustomerRoomName, ContactName, ContactPhone, ContactAddress, AgentName, AgentPhoto, ServiceTypeID, ServiceLevel, Sources, Title, Content, AppointDate, ExpectedDate, ReceptionDate, ReceptionUserID, CustomerManager, Annex, RecordingAnnex, Costs, IsRepeat, RelatedServicesID, CreateDate, CreateUserID, Remark, HouseType, ItemTypeID, FlowID, LeaderRemark, ConsentDay, "", MultiServiceTypeID, IsWarranty, IsTitle);
        }

        public long add(long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName, string CustomerRoomID, string CustomerRoomName, string ContactName, string ContactPhone, string ContactAddress
            , string AgentName, string AgentPhoto, int ServiceTypeID, string ServiceLevel, string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate, DateTime ReceptionDate, int ReceptionUserID, int CustomerManager, string Annex, string RecordingAnnex, decimal Costs, string IsRepeat, string RelatedServicesID, DateTime CreateDate, int CreateUserID, string Remark, string HouseType, string ItemTypeID, string FlowID, string LeaderRemark, string ConsentDay, string LastServicesID, string MultiServiceTypeID)
        {

            // Used when the caller already knows ConsentDay and LastServicesID; no level lookup is
            // done, and IsWarranty and IsTitle are fixed at 0.
            return add(PrecinctID, CustomerID, CustomerTypeID, CustomerName, CustomerRoomID, CustomerRoomName, ContactName, ContactPhone, ContactAddress, AgentName, AgentPhoto, ServiceTypeID, ServiceLevel, Sources, Title, Content, AppointDate, ExpectedDate, ReceptionDate, ReceptionUserID, CustomerManager, Annex, RecordingAnnex, Costs, IsRepeat, RelatedServicesID, CreateDate, CreateUserID, Remark, HouseType, ItemTypeID, FlowID, LeaderRemark, ConsentDay, LastServicesID,MultiServiceTypeID, 0, 0);
        }

	}
}
