/*
 * Provides data access for service records built on BusinessBase: system parameter lookups,
 * mappings between service areas and service types, a paged timeout detail list and two service
 * detail reports. Most methods build SQL text, append a caller-supplied condition fragment where
 * one is accepted, and run it through DataSource.Query, Execute or RunProc. Several static
 * properties read a system parameter once and keep it in a static field for the rest of the
 * process. IsConsent is read again on every access, and its value decides which source
 * getEndPlanDate uses for the deadline. Both report queries inner-join CRM_OperatorHouse on the
 * current user's ID, so they only return services in houses linked to that user.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using WorkFlowLib;
using ServiceLib.Entity;
namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// These static predicates are shared by every Service instance. Their own notes say they
        /// split workload items into on-time, overdue, in-progress and timeout groups.
        /// </summary>
        static Predicate<ServiceWorkLoadChartByStyleID> processPointServicesWC;//按规定时间完成的事务统计
        static Predicate<ServiceWorkLoadChartByStyleID> processPointServicesDC;//不能按期完成事务统计
        static Predicate<ServiceWorkLoadChartByStyleID> processPointServicesQC;//正在执行的
        static Predicate<ServiceWorkLoadChartByStyleID> processPointServicesME;//超时事件
        /// <summary>
        /// Hands BusinessBase the string "SR_Services", which is the same name the queries here use
        /// for the service table.
        /// </summary>
        public Service()
            : base("SR_Services")
        {
        }
        /// <summary>
        /// Read-only: there is no setter here, so only code inside the class can change the backing
        /// value.
        /// </summary>
        public string StyleID
        {
            get { return _StyleID; }
        }


        /// <summary>
        /// 已完工时间在结案之前录入系统参数
        /// </summary>
        public static  bool IsShowAccomplishDate
        {
            get
            {
                // A separate loaded flag is needed because false is a valid cached result and
                // cannot mark the cache as empty. The result is true only when the parameter text
                // is exactly "1"; the default is "1" when the parameter is absent. Once loaded,
                // the value is shared by all instances and is not read again.
                if (!_IsShowAccomplishDate_Load)
                {
                    _IsShowAccomplishDate = new SystemParamValue().getParamValue("60200008", "1").Equals("1");
                    _IsShowAccomplishDate_Load = true;
                }
                return _IsShowAccomplishDate;
            }
        }

        /// <summary>
        /// 事务明细导出格式:1:新格式;默认旧格式
        /// </summary>
        public static int ShowMode
        {
            get
            {
                // A negative cached value means "not loaded yet", so the parameter is read here
                // and converted with CNullToInt. Its default is "1", which selects the new export
                // format.
                if (_ShowMode < 0)
                {
                    _ShowMode = COSystemLib.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("602006", "1"));
                }
                return _ShowMode;
            }
        }

        /// <summary>
        /// 查询事务区域多种事务类型
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryPrecinctServiceType(string Condition)
        {
            // The caller's Condition is pasted directly after "WHERE 1=1". It must therefore begin
            // with AND or OR and may use the aliases A, B, C and D.
            DataTable DT = new DataTable();
            // The left joins keep a mapping row even when its area, type or creating user has no
            // match; the joined name columns are then null.
            string Sql = @" 
 SELECT A.*,B.ResName,D.ServiceTypeName,C.UserName FROM SR_ServiceType_Precinct A   WITH(NOLOCK) 
 Left join CRM_HouseInfo B   WITH(NOLOCK) on A.PrecinctID =B.ID 
 Left join SR_ServiceType D   WITH(NOLOCK) on A.ServiceTypeID =D.ServiceTypeID 
 Left join System_Users C   WITH(NOLOCK) ON A.CreateUserID = C.UserID 
 WHERE 1=1 ";

            if (!string.IsNullOrEmpty(Condition))
            {
                Sql += Condition + "\n";
            }

            // Rows are sorted by area ID ascending and, within each area, by service type ID
            // descending.
            Sql += " ORDER BY A.PrecinctID,A.ServiceTypeID desc ";
            DataSource.Query(Sql, null, DT);
            return DT;
        }

        /// <summary>
        /// 添加事务区域多种事务类型
        /// </summary>
        /// <param name="PrecinctIDs">服务区域ID合集，以,分开</param>
        /// <param name="ServiceTypes">事件类型合集，以,分开</param>
        /// <param name="CreateUserID">创建人ID</param>
        public void InsertPrecinctServiceType(string PrecinctIDs, string ServiceTypes, Int64 CreateUserID)
        {
            // The time is taken once, so every row inserted by one call gets the same
            // CreateDateTime. The text uses the current culture's format and is placed into the
            // SQL as a literal, so SQL Server must be able to parse that format.
            string Time = DateTime.Now.ToString();//获取当前时间
            DataTable DT = new DataTable();
            string Sql = "";
            // Split does not trim entries. An empty PrecinctIDs gives one empty entry, and a null
            // argument throws.
            string[] Precincts = (PrecinctIDs.Split(','));
            string[] ServiceTypesArr = (ServiceTypes.Split(','));
            // Every area is paired with every type. For example, "1,2" and "5,6,7" give 2 × 3 = 6
            // pairs, and each pair is checked and inserted on its own.
            for (int i = 0; i < Precincts.Length; i++)
            {
                for (int j = 0; j < ServiceTypesArr.Length; j++)
                {
                    DT = new DataTable();
                    ParameterList parList = new ParameterList();
                    parList.addParameter("@PrecinctID", SqlDbType.VarChar, 50, Precincts[i]);
                    parList.addParameter("@ServiceTypeID", SqlDbType.VarChar, 50, ServiceTypesArr[j]);
                    // This existence check makes repeat calls skip pairs that are already stored
                    // instead of duplicating them. The check and the insert are separate
                    // statements.
                    Sql = "select  * from SR_ServiceType_Precinct   WITH(NOLOCK) where PrecinctID=@PrecinctID and ServiceTypeID=@ServiceTypeID";
                    DataSource.Query(Sql, parList, DT);
                    if (DT.Rows.Count == 0)
                    {
                        ParameterList insertList = new ParameterList();
                        insertList.addParameter("@PrecinctID", SqlDbType.VarChar, 50, Precincts[i]);
                        insertList.addParameter("@ServiceTypeID", SqlDbType.VarChar, 50, ServiceTypesArr[j]);
                        // The area and type IDs are bound as parameters, while CreateUserID and
                        // Time are written into the statement as quoted literals.
                        Sql = " begin " + @"
 insert into SR_ServiceType_Precinct(PrecinctID,ServiceTypeID,CreateUserID,CreateDateTime) 
 values (@PrecinctID,@ServiceTypeID,'" + CreateUserID + "','" + Time + "' ) " + @"  
 end 
";
                        DataSource.Execute(Sql, insertList);
                    }
                }
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="ID"></param>
        public void DeletePrecinctServiceType(string ID)
        {
            // With a null or empty ID nothing is executed.
            if (string.IsNullOrEmpty(ID))
                return;
            ParameterList parList = new ParameterList();
            // Each ID gets its own numbered parameter, trimmed. For example, "5, 7" produces
            // "@ID0,@ID1", giving "delete … where ID in (@ID0,@ID1)". An empty entry such as the
            // middle one in "5,,7" becomes an empty-string parameter.
            string[] IDs = ID.Split(',');
            string[] Names = new string[IDs.Length];
            for (int i = 0; i < IDs.Length; i++)
            {
                Names[i] = "@ID" + i;
                parList.addParameter(Names[i], SqlDbType.VarChar, 50, IDs[i].Trim());
            }
            string Sql = "delete from SR_ServiceType_Precinct where ID in (" + string.Join(",", Names) + ")";

            DataSource.Execute(Sql, parList);
        }

        /// <summary>
        /// 超时事务详情表
        /// </summary>
        /// <param name="PrecinctIDs">服务区域ID合集，以,分开</param>
        /// <param name="CreateBeginDateTime">超时事务开始范围时间</param>
        /// <param name="CreateEndDateTime">超时事务结束范围时间</param>
        /// <param name="ServiceTypeIDs">事件类型ID合集，以,分开</param>
        /// <param name="PageIndex">查询分页索引值从第一页开始PageIndex=0</param>
        /// <param name="PageSize">每页大小</param>
        /// <param name="OrderBy">排序字段</param>
        /// <returns></returns>
        public NSList<ServiceTimeOutDetailE> TimeOutDetail(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs, int PageIndex, int PageSize, string OrderBy)
        {
            // PageIndex is zero-based and becomes a 1-based inclusive row range. For example,
            // PageSize 20 and PageIndex 2 give BeginIndex 41 and EndIndex 60.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList parList = new ParameterList();
            // Both dates are passed as strings of at most 20 characters instead of as datetime
            // parameters.
            parList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            parList.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            // The current user's ID is sent along with the filters, taken from SystemUsers rather
            // than from an argument.
            parList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parList.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            // Single quotes are removed from the type list before binding. A null ServiceTypeIDs
            // throws at Replace, before the procedure runs.
            parList.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            parList.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            parList.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            // The sort text is passed to the procedure unchanged, as a string of up to 1000
            // characters.
            parList.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);

            DataTable DT = new DataTable();
            DataSource.RunProc("Services_TimeOutDetail", parList, DT);

            // The procedure's result table is wrapped into a typed list of ServiceTimeOutDetailE.
            NSList<ServiceTimeOutDetailE> nsList = new NSList<ServiceTimeOutDetailE>(DT);
            return nsList;
        }

        /// <summary>
        /// Returns true only when the house row exists and its ResKind converts to 1. HouseID is a
        /// long, so the formatted SQL can only contain digits.
        /// </summary>
        public static bool IsPrecinctID(long HouseID, out string AncestorID)
        {
            string strSql = string.Format("Select A.ParentID,A.ResKind,A.AncestorID From CRM_HouseInfo A   WITH(NOLOCK) Where A.ID={0}", HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // The out value is set before the row check, so every return path assigns it. It stays
            // empty when no house row is found.
            AncestorID = string.Empty;
            if (dt.Rows.Count > 0)
            {
                AncestorID = dt.Rows[0]["AncestorID"].ToString();
                return COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["ResKind"]) == 1;
            }
            return false;
        }

        /// <summary>
        /// 获得流程标题
        /// </summary>
        /// <param name="StyleCatalog"></param>
        /// <returns></returns>
        public static string getflowTitle(string StyleCatalog)
        {
            string strStyleCatalogName = string.Empty;
            // This flag is true only when the current company's ID equals 229. It changes the
            // titles for catalogs "J" and "W".
            bool IsShenCha = SystemCompany.Company.CompanyID == 229;
            // ToUpper makes "j" match "J". A catalog not listed below returns an empty string, and
            // a null argument throws.
            switch (StyleCatalog.ToUpper())
            {
                case "8":
                    strStyleCatalogName = "投诉";
                    break;
                case "J":
                    strStyleCatalogName = IsShenCha ? "表扬" : "服务";
                    break;
                case "K":
                    strStyleCatalogName = "咨询";
                    break;
                case "W":
                    strStyleCatalogName = IsShenCha ? "报修" : "维修";
                    break;
            }
            return strStyleCatalogName;
        }

        /// <summary>
        /// 事务类型6.1：自定义、6.2：HK系统
        /// </summary>
        public static string ServiceType
        {
            get
            {
                // An empty string means the value has not been loaded. It then comes from the
                // first ParamValue row for type '60200001', or is "0" when no row exists.
                if (_ServiceType.Equals(string.Empty))
                {
                    string sql = "select * from System_ParamValue   WITH(NOLOCK) where ParamTypeID='60200001'";
                    DataTable dt = new DataTable();
                    DataSource.Query(sql, null, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        _ServiceType = dt.Rows[0]["ParamValue"].ToString();
                    }
                    else
                        _ServiceType = "0";
                }

                return _ServiceType;
            }
            set
            {
                // The setter replaces the cached value directly. Assigning an empty string makes
                // the next get read the database again.
                _ServiceType = value;
            }
        }
        /// <summary>
        /// 根据事务类别获取菜单ID
        /// </summary>
        /// <param name="StyleCatalog"></param>
        /// <returns></returns>
        public string getMenuID(string StyleCatalog)
        {
            // The upper-cased catalog code picks the menu ID. Any other code, including lowercase
            // input after upper-casing to an unlisted value, falls back to the same ID as "W".
            switch (StyleCatalog.ToUpper())
            {
                case "8":
                    return "602012";
                case "J":
                    return "602013";
                case "K":
                    return "602014";
                case "W":
                    return "602010";
            }
            return "602010";
        }

        /// <summary>
        /// 是否启用事件类型的处理时限，0:启用事件级别的处理时限；1:启用事件类型的处理时限
        /// </summary>
        public static string IsConsent
        {
            get
            {
                // Unlike the other parameter properties this one is not cached, so each access
                // reads the parameter again, with default "1".
                return new SystemParamValue().getParamValue("602005", "1");
            }
        }

        /// <summary>
        /// 按事件级别或事务类型获得处理时限ConsentDay
        /// </summary>
        /// <param name="BeginPlanDate">开始时间</param>
        /// <param name="BusinessID">事务ID</param>
        /// <param name="ClassID">类别（事务类型ID）</param>
        /// <param name="LevelID">事务级别ID，事件级别ID</param>
        /// <returns></returns>
        public DateTime getEndPlanDate(DateTime BeginPlanDate, long BusinessID, long ClassID, long LevelID)
        {
            string Sql = string.Empty;
            // "1" takes the deadline from the service type's ConsentDay. Any other value takes it
            // from the level matching the service's flow style catalog.
            if (IsConsent == "1")
            {
                // Dateadd(d, …) adds whole days. A null ConsentDay counts as 0, which returns the
                // start time. The start is formatted to the minute, so seconds are dropped. For
                // example, ConsentDay 3 gives the same hour and minute three days later.
                Sql = "  Select Dateadd(d,IsNull(ConsentDay,0),'" + BeginPlanDate.ToString("yyyy-MM-dd HH:mm") + "') From SR_ServiceType   WITH(NOLOCK) Where ServiceTypeID= " + ClassID.ToString() + " \n";
            }
            else
            {
                // The join chain goes from service to flow to style to level. The level must have
                // the style's catalog as its StyleID and LevelID as its ID, so a level from
                // another catalog yields no row.
                Sql = " Select Dateadd(d,IsNull(SL.ConsentDay,0),'" + BeginPlanDate.ToString("yyyy-MM-dd HH:mm") + @"') 
From SR_Services T   WITH(NOLOCK) 
 Inner Join WF_Flow A   WITH(NOLOCK) On T.FlowID=A.FlowID 
 Inner Join System_Style S   WITH(NOLOCK) On S.StyleID=A.StyleID 
 Inner Join SR_ServiceLevel SL   WITH(NOLOCK) On S.StyleCatalog=SL.StyleID And SL.ID= " + LevelID.ToString() + @" 
 Where T.ID=" + BusinessID.ToString() + @" 
";
            }
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            // When no row comes back, for an unknown type or an unmatched level, the start time is
            // returned unchanged with its seconds intact.
            if (dt != null && dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0][0]);
            }
            else
                return BeginPlanDate;
        }
        /// <summary>
        /// 获得事务明细简表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ReportServicesListForTZ(string Condition, string HouseID, string Between)
        {
            ParameterList parList = new ParameterList();
            // @HouseName is declared on every call but assigned only when HouseID is given.
            // Otherwise the HouseName column is NULL in every row.
            string Sql = "Declare @HouseName varchar(1001)\n";
            if (HouseID != null && !HouseID.Equals(""))
            {
                Sql += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                parList.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            // Reception dates in the placeholder years 1900 or 9999 are shown as NULL. A service
            // can appear on more than one row when the left-joined program or feedback tables hold
            // several rows for it.
            Sql += @"SELECT S.ID, @HouseName As HouseName,S.ServicesID, 
 Case When Year(S.ReceptionDate) IN(1900,9999) Then Null Else Convert(varchar(16),S.ReceptionDate,121) End As ReceptionDateTime, 
 S.CustomerRoomName,S.ContactName,S.ContactPhone, S.Title,RU.UserName ReceptionUserName,
 S.AccomplishTime,WFSUser.UserName AS SecUserName,
 Case when ISNULL(S.BackOrderUserName,'')!='' then S.BackOrderUserName When IsNull(S.OriginName,'')='' Then U1.UserName Else S.OriginName End As OriginUserName,
 P5.ParamValueName As StateName,FU.UserName BackUserName,
 Convert(varchar(100),F.BackDate,20) As BackDateTime,P.Remark ProcessRemark 
 From Sr_Services S  WITH(NOLOCK)  
 Inner Join CRM_OperatorHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + @" And S.PrecinctID=OP.HouseID 
 Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID
 Left Join System_Users U   WITH(NOLOCK) On P.ChargeUserID=U.UserID
 Left Join System_Department UD   WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID
 Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID 
 Left Join System_Users FU   WITH(NOLOCK) ON F.BackUserID=FU.UserID 
 Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue
 Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID 
 Left Join System_Users U1   WITH(NOLOCK) On S.OriginID=U1.UserID
 Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID 
 Left Join WF_SubProgress WFS WITH(NOLOCK) ON WFS.ProgressID=mp.ProgressID and WFS.StepID='2' and WFS.ActionFlag='' 
 Left Join System_Users WFSUser WITH(NOLOCK) ON WFSUser.UserID=WFS.UserID 
 Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID 
 Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID 
Where 1=1 
";
            // Condition is appended after "Where 1=1", so it must start with AND or OR and may use
            // aliases such as S, P, F or OP.
            if (Condition != null)
            {
                Sql += Condition;
            }
            // Parameter 60200018, with default "1", chooses the sort. A value of 1 sorts by
            // service number; any other value sorts by reception date, where placeholder years
            // become NULL and sort first.
            if (COSystemLib.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
                Sql += " Order By S.ServicesID\n";
            else
                Sql += " Order By Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End\n";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, parList, dt);
            return dt;
        }
        /// <summary>
        /// 获得事件明细表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ReportServicesList(string Condition, string HouseID, string Between)
        {
            ParameterList parList = new ParameterList();
            // As in the short report, HouseName is NULL in every row when no HouseID is given.
            string Sql = "Declare @HouseName varchar(1001)\n";
            if (HouseID != null && !HouseID.Equals(""))
            {
                Sql += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                parList.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            // Between is only echoed back as a column. A null value is replaced by an empty string
            // so the parameter always has a value.
            parList.addParameter("@Between", SqlDbType.NVarChar, 1000, Between ?? "");
            // The delay flags compare minutes against 24*60 = 1440. With no arrival yet,
            // ArriveIsDelay is 1 once more than 1440 minutes have passed since reception. With an
            // arrival 1500 minutes after reception it is also 1. BaseFinishIsDelay works the same
            // way on BaseFinishTime. D10, D20, D30 and DOther put '√' into the bucket for dispatch
            // minutes: 15 minutes marks D20, and 31 marks DOther. FirstServiceTypeName keeps the
            // text before the first '->' in AncestorName.
            Sql += @"Select S.ID, S.ServicesID, S.precinctID,S.CustomerID, 
 S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, 
 S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content],
Case When s.ServiceKind =0 then '客户报事' When s.ServiceKind=1 then '内部报事' else '' end ServiceKindName,
  Case When Year(S.AppointDate) IN(1900,9000,9999) Then Null Else S.AppointDate End AppointDate,
  Case When Year(S.ExpectedDate) IN(1900,9000,9999) Then Null Else S.ExpectedDate End As ExpectedDate,
 Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End As ReceptionDate ,
  S.ReceptionUserID, S.Annex, S.Site, 
 S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, 
S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, 
 S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, 
 S.UpKeep, S.AllotIdea,
S.ArriveDate, 
Case When (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate) End as ArriveMinute, 
Case When (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 
 When  (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0
 When  DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate)<=(24*60) Then 0
 Else 1 End As ArriveIsDelay,
S.BaseFinishTime, 
Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime) End as BaseFinishMinute, 
Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 
     When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0
 When  DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime)<=(24*60) Then 0
 Else 1 End As BaseFinishIsDelay,
 S.MendCompany,S.RepeatCount,P6.ParamValueName As ServiceStatusAddName,
S.OriginID,Case when ISNULL(S.BackOrderUserName,'')!='' then S.BackOrderUserName When IsNull(S.OriginName,'')='' Then U1.UserName Else S.OriginName End As OriginUserName,S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, 
 S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark  ,@HouseName As HouseName,@Between As [Between],
Case When Year(S.ReceptionDate) IN(1900,9999) Then Null Else Convert(varchar(16),S.ReceptionDate,121) End As ReceptionDateTime,
Case When Year(S.ReceptionDate)IN(1900,9999) Then Null Else Convert(varchar(10),S.ReceptionDate,121) End As ReceptionDateYMD,
Case When Year(S.ReceptionDate)IN(1900,9999) Then Null Else Right(Convert(varchar(16),S.ReceptionDate,121),5) End As ReceptionDateHM,
Case When Year(S.DistributeDate) IN(1900,9999) Then Null Else Convert(varchar(5),S.DistributeDate,108) End As DistributeDateTime,
Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(5),P.ActualStartDate,108) End As ActualStartDateTime,
Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(10),P.ActualStartDate,121) End As ActualStartDate,
P.Remark ProcessRemark,P.ProgramName, 
F.CustomerIdea,F.Satisfaction,
Convert(varchar(30),F.BackDate,20) As BackDateTime,
Convert(varchar(10),F.BackDate,121) As BackDate,
FU.UserName BackUserName,
Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) 
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=10
Then '√' ELSE ''
END AS D10,
Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) 
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >10
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=20
Then '√' ELSE ''
END AS D20,
Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) 
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >20
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=30
Then '√' ELSE ''
END AS D30,
Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) 
	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >30	
Then '√' ELSE ''
END AS DOther, 
U.UserName As ChargeUserName,UD.DepartmentName ChargeDepartmentName,UD.AncestorName ChargeAncestorName, 
P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,
P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName,
P5.ParamValueName As StateName,PL.LevelName LevelName,CT.ServiceTypeName ,RU.UserName ReceptionUserName,CT.AncestorName, 
MP.ProgressStatus,MP2.ParamValueName As ProgressStatusName, 
P7.ParamValueName SiteName, 
P8.ParamValueName As ModeName,F.CustomerIdea, 
CASE Convert(varchar(20),SC.StyleCatalog) WHEN '8' THEN '投诉事务' WHEN 'J' THEN '服务事务' WHEN 'K' THEN '咨询事务' WHEN 'W' THEN '维修事务' ELSE '' END StyleCatalogName , 
CASE WHEN charindex('->',CT.AncestorName)=0 THEN CT.AncestorName ELSE SUBSTRING(CT.AncestorName,0,charindex('->',CT.AncestorName)) END FirstServiceTypeName, 
WFSUser.UserName AS SecUserName 
From Sr_Services S  WITH(NOLOCK) 
Inner Join CRM_OperatorHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + @" And S.PrecinctID=OP.HouseID 
Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID
Left Join System_Users U   WITH(NOLOCK) On P.ChargeUserID=U.UserID
Left Join System_Department UD   WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID
Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID 
Left Join System_Users FU   WITH(NOLOCK) ON F.BackUserID=FU.UserID 
Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue
Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue
Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue
Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue
Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue
Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID
Left Join System_ParamValue P7   WITH(NOLOCK) On P7.ParamTypeID='60200006' And S.Site=P7.ParamValueID
Left Join System_ParamValue P8   WITH(NOLOCK) On P8.ParamTypeID=3038 And F.Mode=P8.ParamValue 
Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID 
Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID 
Left Join System_Users U1   WITH(NOLOCK) On S.OriginID=U1.UserID
Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID 
Left Join WF_SubProgress WFS WITH(NOLOCK) ON WFS.ProgressID=mp.ProgressID and WFS.StepID='2' and WFS.ActionFlag='' 
 Left Join System_Users WFSUser WITH(NOLOCK) ON WFSUser.UserID=WFS.UserID 
left join System_ParamValue MP2   WITH(NOLOCK) on MP2.ParamTypeID='2031' and MP.ProgressStatus=MP2.ParamValueID  
Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID 
Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID 
Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog 
Where 1=1 
";
            // The caller's fragment goes after "Where 1=1" here as well, and can use every alias
            // in the join list above.
            if (Condition != null)
            {
                Sql += Condition;
            }
            // The sort choice matches the short report, using the same parameter and the same
            // placeholder years.
            if (COSystemLib.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
                Sql += " Order By S.ServicesID\n";
            else
                Sql += " Order By Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End\n";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, parList, dt);
            return dt;
        }
    }
}
