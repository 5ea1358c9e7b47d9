/*
 * Reads service requests and runs their report procedures, returning each result as a DataTable
 * filled through the shared DataSource. The query methods join SR_Services to users, service
 * types, workflow progress, levels and parameter values, turning codes into display labels.
 * Several of them splice the instance's StyleID into the SQL text to limit the workflow joins to
 * those style catalogs. The report methods pass their filters as parameters to stored procedures
 * and differ in how they fail: some throw with the message only, some return whatever table they
 * hold. GetItemName, IsProgressUser and Updateadvice are small lookups and one update on the type
 * and progress tables.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using static COSystemLib.Ado.SystemCompany;

namespace ServiceLib
{
    /// <summary>
    /// 描述：服务类
    /// </summary>
    public partial class Service : BusinessBase
    {
         /// <summary>
         /// Returns every request of one customer, newest ReceptionDate first, with receptionist
         /// name, type name, level name, source name and a progress label added to all SR_Services
         /// columns.
         /// </summary>
         public DataTable FindServiceByCustomerID(String CustomerID)
        {
            // Titles longer than 10 characters are cut to their first 10 plus '...', so a
            // 12-character title shows 13 characters. ProgressStatus codes '1' to '6' become
            // labels; a request with no matching WF_MainProgress row leaves d.ProgressStatus null,
            // fails every WHEN and gets the fallback label '异常'. The progress join only matches
            // flows whose style catalog is in the StyleID list spliced into the text.
            string sql = "select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n where a.CustomerID = @CustomerID";
            sql += " order by a.ReceptionDate desc";
            ParameterList pars = new ParameterList();
            // A null customer ID is sent as an empty string, so the parameter always has a value
            // and the filter then matches only rows whose CustomerID is empty.
            pars.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID ?? "");
            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(sql, pars, dt);
            // Any Code of zero or below is treated as failure and surfaces as an exception
            // carrying the data layer's Summary text.
            if (rtn.Code <= 0)
            {
                throw new Exception(rtn.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 工单查询
        /// </summary>
        /// <returns></returns>
         public DataTable findService(String Condtion)
        {
            // Main request search: the SELECT ends in "where 1=1 " so the caller's condition can
            // be appended directly. OrderUserName falls back by state: state 2 with an empty
            // stored name takes the sub-step user's name, states 3, 7 and 8 take
            // BackOrderUserName. ConsentDayLimit uses the latest overtime setting of the request's
            // MultiServiceTypeID when any of day, hour or minute is nonzero, e.g. 1, 2, 0 gives
            // '1天2时'; otherwise the level's ConsentDay plus '天'. ServicesCompleteTime is
            // ReceptionDate plus DelayDays days plus the summed reminder minutes, empty when both
            // are zero.
            string sql = @"
Select 
case when ServiceState=2 and isnull(a.OrderUserName,'')='' then (case when wspu.UserName is null then a.OrderUserName else wspu.UserName end )  when ServiceState  in (3,7,8) and isnull(a.OrderUserName,'')='' then a.BackOrderUserName  else a.OrderUserName end  as OrderUserName,
A.*,
TI.Remark As CustomerInfoRemark,
d.BusinessID,
d.ProgressID,
d.CurrentStep,wfs.StepFlag,wfs.InterfaceID,
b.UserName As ReceptionUserName, b.MobilePhone as ReceptionUserPhone,
SS.StyleCatalog StyleID,c.AncestorName As ServiceTypeName,dbo.F_GetMultiServiceTypeName(ISNULL(a.MultiServiceTypeID,'')) MultiServiceTypeName,
case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName,
S.ParamValueName As ServiceStateName,
f.AncestorName TypeName,
P.LevelName LevelName,
CASE WHEN ISNULL(OV.HandleDay,0)!=0 or ISNULL(OV.HandleHour,0)!=0 OR ISNULL(OV.HandleMin,0)!=0 
		THEN
		((CASE WHEN ISNULL(OV.HandleDay,0)>0 THEN CAST(OV.HandleDay AS VARCHAR(20))+'天' ELSE '' END)
		+ (CASE WHEN ISNULL(OV.HandleHour,0)>0 THEN CAST(OV.HandleHour AS VARCHAR(20))+'时' ELSE '' END)
		+ (CASE WHEN ISNULL(OV.HandleMin,0)>0 THEN CAST(OV.HandleMin AS VARCHAR(20))+'分' ELSE '' END))
		ELSE CAST(p.ConsentDay AS VARCHAR(20)) +'天' END ConsentDayLimit
		,
h.ParamValueName SourcesName,SS.StyleCatalog,
wsp.SubProgressID,case
WHEN d.ProgressStatus='1' THEN '新建'
WHEN d.ProgressStatus='2' THEN '暂停'
WHEN d.ProgressStatus='3' THEN '处理' 
WHEN d.ProgressStatus='4' THEN '催办' 
WHEN d.ProgressStatus='5' THEN '完成' 
WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus,d.ProgressStatus ProgressStatusValue ,fb.Attitude,fb.BackResult,fb.CustomerIdea,fb.Satisfaction,fb.Timeliness,fb.FeedBackStatus,
fb.InvalidReason,fb.FeedBackStatus,fb.IsResponsedIn30m,fb.IsVisitedIn2h,fb.IsCleaned,fb.IsVisitedOnTime
,wspu.UserName as SubUserName ,wspu.MobilePhone ,wsp.UserID as SubUserID
,ee.EquipID as EquipNo,case when isnull(a.WyglEquipID,0)>0 then  ee.EquipName else ee2.EquipName end  as EquipName
,ee.Location,ee.DoupCompanyName,ee.QualityDate
,house.py+'_'+house.HouseName as PrecinctName,backorderU.MobilePhone as BackOrderUserPhone,
case when ServiceState=2 then wspu.MobilePhone  when ServiceState in (3,7,8) then backorderU.MobilePhone else orderU.MobilePhone end  as OrderUserPhone,
fb.BackDate,ParamReason.ParamValueName IsBuildReasonName,Company.CompanyName PurCompanyName,case c.LayerID when 1 then 1 else 0 end IsRootServiceType,hMaterial.ParamValueName MaterialName,isnull(ParamHouse.ParamValueName,'') AS HouseKindName,
case when ISNULL(ssr.TimeOutMinute,0)=0 and a.DelayDays=0 then '' else CONVERT(varchar(100),DATEADD(MI,ISNULL(ssr.TimeOutMinute,0),DATEADD(DAY,a.DelayDays,a.ReceptionDate)),20)  end  as ServicesCompleteTime,
CONVERT(varchar(100),DATEADD(MI,ISNULL(ssr.TimeOutMinute,0),DATEADD(DAY,a.DelayDays,a.ReceptionDate)),20) as DelayStartTime,paramNature.ParamValueName NatureName
from SR_Services a with(nolock)
Left Join Wygl_Tenement_IndividualInfo TI   WITH(NOLOCK) On A.CustomerID=TI.CustomerID
left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID
left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID  
left join WF_SubProgress_View wsp   WITH(NOLOCK) on wsp.ProgressID=d.ProgressID
left join System_Users wspu   WITH(NOLOCK) on wsp.UserID=wspu.UserID
left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID
LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId
Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID
left join System_ParamValue S   WITH(NOLOCK) on S.ParamTypeID='3040' and a.ServiceState=S.ParamValue
left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog
left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015'
Left Join SR_Feedback FB   WITH(NOLOCK) ON A.LastFeedBackID=FB.ID
left join WF_FlowStep  wfs   WITH(NOLOCK) on wfs.FlowId=wf.FlowId and wfs.StepID=d.CurrentStep
left join CRM_HouseInfo house   WITH(NOLOCK) on house.ID=a.PrecinctID  
left join Wygl_Equip_Equip ee   WITH(NOLOCK) on ee.ID=a.WyglEquipID 
left join Wygl_Equip_Equip ee2   WITH(NOLOCK) on convert(varchar,ee2.ID)=a.EquipID 
left join System_Users backorderU   WITH(NOLOCK) on A.BackOrderUserID=convert(varchar,backorderU.UserID)
left join System_Users orderU   WITH(NOLOCK) on A.OrderUserID=convert(varchar,orderU.UserID)
left join System_ParamValue ParamReason WITH(NOLOCK) on ParamReason.ParamTypeID='620078' and a.IsBuildReason=ParamReason.ParamValue
left join CRM_PurveyCompany Company WITH(NOLOCK) on a.PurveyID=Company.id 
left join CRM_HouseInfo house2   WITH(NOLOCK) on house2.ID=a.CustomerRoomID  
left join CRM_RoomInfo room   WITH(NOLOCK) on room.houseID = house2.ID
left join System_ParamValue ParamHouse   WITH(NOLOCK) on ParamHouse.ParamTypeID='1035' and room.HouseKind=ParamHouse.ParamValue
left join System_ParamValue hMaterial  WITH(NOLOCK) on a.Material=hMaterial.ParamValueID and hMaterial.ParamTypeID='620098'
left join System_ParamValue paramNature  WITH(NOLOCK) on a.Nature=paramNature.ParamValueID and paramNature.ParamTypeID='60204045'
LEFT JOIN  
(
  SELECT ROW_NUMBER() OVER(PARTITION BY ServiceTypeID ORDER BY id DESC) num
  ,ServiceTypeID,HandleDay,HandleHour,HandleMin
   FROM	SR_OverTimeSet WITH(NOLOCK)
) OV ON a.MultiServiceTypeID=cast(OV.ServiceTypeID as varchar(50)) AND num=1
LEFT JOIN  (
	SELECT SUM(TimeOutMinute) AS TimeOutMinute,ServiceTypeID,ServiceLevelID FROM SR_Service_Remind with(nolock) 
	WHERE TimeOutType=1 
	GROUP BY ServiceTypeID,ServiceLevelID
) ssr on a.ServiceTypeID=ssr.ServiceTypeID and a.ServiceLevel=ssr.ServiceLevelID 
                 where 1=1 ";

            // Only for company ID 229 the receptionist name gets the account appended in
            // parentheses; the Replace rewrites every "b.UserName" in the text, which occurs only
            // in the ReceptionUserName column.
            if (SystemCompany.Company.CompanyID == 229)
            {
                sql = sql.Replace("b.UserName", "b.UserName + '('+b.Account+')'");
            }

            // The condition is appended verbatim after "where 1=1 ", so it has to start with a
            // connective such as " and ..."; a null condition adds nothing.
            if (Condtion != null)
            {
                sql = sql + Condtion;
            }
            // The ORDER BY is appended after the condition, so the condition itself must not end
            // the statement. When the value returned for setting "60200018" with "1" equals "1",
            // rows sort by ServicesID descending, otherwise by ID descending.
            sql += (new SystemParamValue().getParamValue("60200018", "1").Equals("1") ? " ORDER BY A.ServicesID desc " : " order by a.ID desc ");

            DataTable dt = new DataTable();
            // The ReturnCode is not read here, so callers receive the table in whatever state the
            // query left it.
            DataSource.Query(sql, null, dt);
            return dt;
        }

         /// <summary>
         /// Runs Services_GetServiceWithLevel with the condition as a 200-length varchar parameter
         /// and returns its first result table, or a new empty table when the procedure yields
         /// none.
         /// </summary>
         public DataTable findServiceClose(String Condition)
         {
             DataSet ds = new DataSet();
             DataTable dt = new DataTable();
             ParameterList pars = new ParameterList();
             pars.addParameter("@condition", SqlDbType.VarChar, 200, Condition);
             ReturnCode rtn = DataSource.RunProc("Services_GetServiceWithLevel", pars, ds);
             // Guarding on Tables.Count keeps an empty DataSet from raising an index error.
             if (ds != null && ds.Tables.Count > 0)
                 dt = ds.Tables[0];
             return dt;
         }

        /// <summary>
        /// 某录入员的所有服务单查询
        /// </summary>
        /// <returns></returns>
         public DataTable findlastservice(long UserID)
         {
             // Returns at most five requests created by the given user, newest CreateDate first,
             // with the same derived columns as FindServiceByCustomerID.
             string sql = "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f  WITH(NOLOCK)  on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n where 1=1 ";
             // UserID is a long, so the concatenated filter can only contain digits and an
             // optional minus sign.
             sql += " and a.CreateUserID=" + UserID;
             sql += " order by a.CreateDate desc";
             DataTable dt = new DataTable();
             DataSource.Query(sql, null, dt);
             return dt;
         }

         public DataTable findlastservice(long UserID, string StyleCatalog)
         {
             // Adds a second chain i, j, k from the request's progress rows to their style.
             // Because the WHERE tests K.StyleCatalog, requests without a progress row in that
             // catalog are dropped, and i is not limited by FlowID, so a request with several
             // matching progress rows can appear once per row within the top five.
             string sql = "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f  WITH(NOLOCK)  on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId \n Left JOIN System_Style SS  WITH(NOLOCK)  ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n left join WF_MainProgress i  WITH(NOLOCK)  on a.ID=i.BusinessID \n left join WF_Flow j   WITH(NOLOCK) on i.FlowID=j.FlowID \n left join System_Style k   WITH(NOLOCK) on j.StyleID=k.StyleID  where 1=1 ";
             sql += " and a.CreateUserID=" + UserID;
             sql += " and K.StyleCatalog=@StyleCatalog";
             sql += " order by a.CreateDate desc";
             ParameterList pars = new ParameterList();
             // A null catalog is sent as an empty string, which only matches styles whose
             // StyleCatalog is empty.
             pars.addParameter("@StyleCatalog", SqlDbType.VarChar, 0, StyleCatalog ?? "");
             DataTable dt = new DataTable();
             DataSource.Query(sql, pars, dt);
             return dt;
         }
        /// <summary>
        /// 某客户最近的工单
        /// </summary>
        /// <returns></returns>
         public DataTable findlastservice(String CustomerID, string StyleCatalog)
         {
             // Same shape as the user overload but filtered by customer, plus ServiceStateName: a
             // null ServiceState counts as '1' and reads '新建', while states outside 1 to 4 have no
             // ELSE branch and give NULL.
             string sql = "select top 5 a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, case Isnull(a.ServiceState,'1') when '1' then '新建' when '2' then '处理' when '3' then '完成' when '4' then '撤销' end ServiceStateName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a  WITH(NOLOCK)  \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And a.FlowID=d.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h  WITH(NOLOCK)  on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n left join WF_MainProgress i   WITH(NOLOCK) on a.ID=i.BusinessID \n left join WF_Flow j   WITH(NOLOCK) on i.FlowID=j.FlowID \n left join System_Style k  WITH(NOLOCK)  on j.StyleID=k.StyleID  where 1=1 ";
             sql += " and a.CustomerID=@CustomerID";
             sql += " and K.StyleCatalog=@StyleCatalog";
             sql += " order by a.CreateDate desc";
             ParameterList pars = new ParameterList();
             pars.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID ?? "");
             pars.addParameter("@StyleCatalog", SqlDbType.VarChar, 0, StyleCatalog ?? "");
             DataTable dt = new DataTable();
             DataSource.Query(sql, pars, dt);
             return dt;
         }
         /// <summary>
         /// Turns a comma list of service type IDs into a comma-joined list of their names; an
         /// empty result and any failure both come back as an empty string.
         /// </summary>
         public string GetItemName(string ItemTypeID)
         {
             if (ItemTypeID == null || ItemTypeID.Equals("")) { return string.Empty; }
             try
             {
                 string ItemName = string.Empty;
                 ParameterList pars = new ParameterList();
                 string inList = string.Empty;
                 // Each ID gets its own numbered parameter so the IN list holds only parameter
                 // names. For input "'3', 7,," the trimmed values are "3" and "7", the empty
                 // pieces are skipped, and the list becomes (@ItemTypeID0,@ItemTypeID1).
                 string[] ids = ItemTypeID.Split(',');
                 int n = 0;
                 foreach (string id in ids)
                 {
                     string value = id.Trim().Trim('\'').Trim();
                     if (value.Length == 0) { continue; }
                     string parName = "@ItemTypeID" + n;
                     pars.addParameter(parName, SqlDbType.VarChar, 0, value);
                     inList += (n == 0 ? "" : ",") + parName;
                     n++;
                 }
                 // n counts accepted values, so an input of only commas, quotes or spaces returns
                 // early without querying.
                 if (n == 0) { return string.Empty; }
                 string sql = " select * from SR_ServiceType  WITH(NOLOCK)  where ServiceTypeID in (" + inList + ") \n";
                 DataTable dt = new DataTable();
                 DataSource.Query(sql, pars, dt);
                 if (dt != null && dt.Rows.Count > 0)
                 {
                     // Names are joined in the order the database returns rows, not the input
                     // order, and the last one gets no trailing comma; an ID listed twice still
                     // matches its row once.
                     for (int i = 0; i < dt.Rows.Count; i++)
                     {
                         if (i == dt.Rows.Count - 1)
                         {
                             ItemName += dt.Rows[i]["ServiceTypeName"].ToString();
                         }
                         else
                         {
                             ItemName = ItemName + dt.Rows[i]["ServiceTypeName"].ToString() + ",";
                         }
                     }
                 }
                 return ItemName;
             }
             catch
             {
                 return string.Empty;
             }
         }

         /// <summary>
         /// Returns true when WF_ProgressUser holds at least one row for the progress, flow and
         /// user; no row or any exception gives false.
         /// </summary>
         public bool IsProgressUser(int ProgressID, int FlowID, int StepID, long UserID)
         {
             bool IsProgressUser = false;
             try
             {
                 // All three values are numeric types, so the concatenated filter contains only
                 // numbers.
                 string sql = " select * from WF_ProgressUser   WITH(NOLOCK) where ProgressID=" + ProgressID + " and FlowID=" + FlowID + " and UserID=" + UserID + " \n";
                 DataTable dt = new DataTable();
                 DataSource.Query(sql, null, dt);
                 if (dt != null && dt.Rows.Count > 0)
                 {
                     IsProgressUser = true;
                 }
                 return IsProgressUser;
             }
             catch
             {
                 return IsProgressUser;
             }
         }
         /// <summary>
         /// Writes the advice text onto every WF_SubProgress row matching the progress,
         /// sub-progress and user; the text goes as an NVarChar parameter, with null sent as empty.
         /// </summary>
         public void Updateadvice(int ProgressID, int SubProgressID, long UserID, string advice)
         {
             try
             {
                 string sql = " update WF_SubProgress set advice=@advice where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID + " and UserID=" + UserID + " \n";
                 ParameterList pars = new ParameterList();
                 pars.addParameter("@advice", SqlDbType.NVarChar, 0, advice ?? "");
                 ReturnCode rc = DataSource.Execute(sql, pars);
                 // Only negative codes throw here, so a Code of 0 passes, unlike
                 // FindServiceByCustomerID where it throws.
                 if (rc.Code < 0)
                 {
                     throw new Exception(rc.Summary);
                 }
             }
             catch
             {
                 // The bare throw rethrows the original exception with its stack intact.
                 throw;
             }
         }

         /// <summary>
         /// 月按时回访率Bind
         /// </summary>
         /// <returns></returns>
         public System.Data.DataTable MonthBind(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel,
             string ReceptionUserID, string SubUserID)
         {

             // Runs Services_MonthBind with the report filters and returns its table; any
             // exception, including a NullReferenceException from a null HouseType, is rethrown as
             // a plain Exception carrying only the message.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 pars.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                 pars.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                 pars.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                 // Commas in HouseType become "','", so "1,2" is sent as "1','2".
                 pars.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                 pars.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
                 pars.addParameter("@ServiceType", SqlDbType.VarChar, 200, ServiceType);
                 pars.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel);
                 pars.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID);
                 pars.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID);
                 pars.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                 DataSource.RunProc("Services_MonthBind", pars, dtNum);
                 pars.clareParameters();
                 if (dtNum == null)
                 {
                     throw new Exception();
                 }
                 return dtNum;
             }
             catch (Exception exc_info)
             {
                 throw new Exception(exc_info.Message);
             }
         }
         /// <summary>
         /// 月按时回访率里的详细统计记录
         /// </summary>
         /// <returns></returns>
         public System.Data.DataTable MonthBindDetail(System.Collections.Hashtable ht, int type = 0)
         {
             // Each Hashtable entry becomes a varchar parameter named by its key with the value's
             // ToString. A null value throws inside the loop, and that failure, like any other,
             // returns the table as it stands.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 IDictionaryEnumerator ide = ht.GetEnumerator();
                 while (ide.MoveNext())
                 {
                     pars.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 0, ide.Value.ToString());
                 }
                 // Company ID 117 with type 1 uses Services_MonthBindDetail_DL; every other
                 // combination uses Services_MonthBindDetail.
                 if (SystemCompany.Company.CompanyID == 117 && type == 1)
                     DataSource.RunProc("Services_MonthBindDetail_DL", pars, dtNum);
                 else
                     DataSource.RunProc("Services_MonthBindDetail", pars, dtNum);
                 pars.clareParameters();
                 return dtNum;
             }
             catch
             {
                 return dtNum;
             }
         }

         /// <summary>
         /// 按重复次数统计
         /// </summary>
         /// <returns></returns>
         public System.Data.DataTable RepeatBind(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string UserName)
         {
            
             // Runs Services_RepeatBind with date, house, house type, service type and user
             // filters; HouseType is rewritten the same way as in MonthBind, and any failure is
             // rethrown as a plain Exception with the message only.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 pars.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                 pars.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                 pars.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                 pars.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                 pars.addParameter("@ServiceType", SqlDbType.VarChar, 20, ServiceType);
                 pars.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                 DataSource.RunProc("Services_RepeatBind", pars, dtNum);
                 pars.clareParameters();
                 if (dtNum == null)
                 {
                     throw new Exception();
                 }
                 return dtNum;
             }
             catch (Exception exc_info)
             {
                 throw new Exception(exc_info.Message);
             }
         }
        /// <summary>
        /// Short overload: forwards everything to the full InsertWeek with empty ServiceStatus and
        /// WorkerID.
        /// </summary>
        public DataTable InsertWeek(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel, string ReceptionUserID,
            string SubUserID)
         {
             return InsertWeek(BeginDate, EndDate, HouseID, HouseType, ServiceType, UserID, StyleID, ServiceLevel, ReceptionUserID, SubUserID, "", "");
         }

        /// <summary>
        ///按周时统计
        /// </summary>
        /// <returns></returns>
        public DataTable InsertWeek(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel,
            string ReceptionUserID, string SubUserID,string ServiceStatus,string WorkerID)
         {
             // Runs Services_InsertWeek; unlike MonthBind and InsertMonth, HouseType is passed
             // unchanged, without the comma rewrite. Failures are rethrown as a plain Exception
             // with the message only.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 pars.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                 pars.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                 pars.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                 pars.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType);
                 pars.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
                 pars.addParameter("@ServiceType", SqlDbType.VarChar, 200, ServiceType);
                 pars.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel);
                 pars.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID);
                 pars.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID);
                 pars.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                 pars.addParameter("@ServiceStatus", SqlDbType.VarChar, 100, ServiceStatus);
                 pars.addParameter("@WorkerID", SqlDbType.VarChar, 20, WorkerID);
                 DataSource.RunProc("Services_InsertWeek", pars, dtNum);
                 pars.clareParameters();
                 if (dtNum == null)
                 {
                     throw new Exception();
                 }
                 return dtNum;
             }
             catch (Exception exc_info)
             {
                 throw new Exception(exc_info.Message);
             }
         }

         /// <summary>
         /// 按周时统计
         /// </summary>
         /// <returns></returns>
         public System.Data.DataTable InsertWeek(System.Collections.Hashtable ht)
         {
             // Hashtable overload of the weekly report: every entry becomes a varchar parameter of
             // length 2000 named by its key, and any exception returns the table as it stands
             // instead of throwing.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 IDictionaryEnumerator ide = ht.GetEnumerator();
                 while (ide.MoveNext())
                 {
                     pars.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 2000, ide.Value.ToString());
                 }
                 DataSource.RunProc("Services_InsertWeek", pars, dtNum);
                 pars.clareParameters();
                 return dtNum;

             }
             catch
             {
                 return dtNum;
             }
         }

         /// <summary>
         /// 按月时统计
         /// </summary>
         /// <returns></returns>
         public DataTable InsertMonth(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel,
             string ReceptionUserID, string SubUserID)
         {
             // Runs Services_InsertMonth with the same filters as MonthBind, HouseType included
             // with its comma rewrite.
             DataTable dtNum = new DataTable();
             try
             {
                 ParameterList pars = new ParameterList();
                 pars.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                 pars.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                 pars.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                 pars.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                 pars.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
                 pars.addParameter("@ServiceType", SqlDbType.VarChar, 200, ServiceType);
                 pars.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel);
                 pars.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID);
                 pars.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID);
                 pars.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                 ReturnCode rc = DataSource.RunProc("Services_InsertMonth", pars, dtNum);
                 pars.clareParameters();
                 // A result code equal to DataSource.FailureCode throws with the procedure's
                 // Summary, which the catch below then rewraps as a plain Exception with that same
                 // message.
                 if (dtNum == null || rc.Code == DataSource.FailureCode)
                 {
                     throw new Exception(rc.Summary);
                 }
                 return dtNum;
             }
             catch (Exception exc_info)
             {
                 throw new Exception(exc_info.Message);
             }
         }
    }
}
