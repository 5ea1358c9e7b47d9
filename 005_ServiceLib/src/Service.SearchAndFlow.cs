/*
 * Reads service orders and their workflow state from SQL Server, and chooses or rebuilds the
 * workflow an order runs under. Most reads build SQL text, often with the inherited StyleID list
 * pasted into IN clauses, fill a new DataTable through DataSource.Query and return it. The
 * SearchService overloads instead pass their filters as a ParameterList to the
 * Services_SearchService stored procedure. findFlowID relies on ReStartFlow: when an order has no
 * WF_MainProgress row, it inserts one and repeats its query. The FindDefaultFlowID overloads move
 * from the narrowest match (user permission, precinct, service type) to broader ones, ending at
 * the two-argument overload when a system parameter allows it.
 */
using System;
using COSystemLib.Ado;
using System.Data;
using System.Collections;
using COSystemLib.Base;
using System.Text;
using COSystemLib;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 与Service_print2对比： 客服派单 网页 
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable PrintService(long ID)
        {
            // OriginUserName uses OriginName first, then BackOrderUserName, then the user found by
            // OriginID. AppointDates is NULL when AppointDate falls on 9999-12-31, so that day
            // means no appointment. The fb subquery keeps only the newest SR_Feedback row per
            // ServiceID (ROW_NUMBER by id desc, disorder=1). FinishTime takes the newest follow-up
            // row. The WHERE clause repeats the SS.StyleCatalog filter, so an order whose flow
            // style is outside StyleID returns no row despite the left joins. StyleID is pasted in
            // as is, so it must already be valid IN-list text.
            string sql = "select a.*,MP.ProgressID,b.UserName ReceptionUserName,U1.UserName ReceiveUserName ,Case When IsNull(A.OriginName,'')<>'' Then A.OriginName when ISNULL(A.BackOrderUserName,'')!='' then A.BackOrderUserName Else c.UserName End As  OriginUserName,d.FileName ProtocolName,d.FileName PhotoName, \n f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName ,SS.StyleCatalog,\n H1.HouseName PrecinctName,D1.DepartmentName ReceptionDepartmentName,D2.DepartmentName backorderDepartmentName, UC.UserName CustomerManagerName ,HP.Telephone As PrecinctPhone,\nP2.ParamValueName As IsToolsName,P3.ParamValueName As IsMaterialsName,P4.ParamValueName As AffordName,P5.ParamValueName As DisposalName,CASE WHEN  DATEDIFF(DAY,AppointDate,'9999-12-31')=0 THEN NULL ELSE AppointDate END AppointDates, case  \n When A.HouseType='1' then '交付物业' \n When A.HouseType='2' then '未交付物业' \n When A.HouseType='4' then '其他' \n Else '其他' \n End HouseTypeName, \n Case \n When A.CustomerTypeID='1' Then '业主' \n When A.CustomerTypeID='2' Then '准业主'\n When A.CustomerTypeID='3' Then '门市客户'\n When A.CustomerTypeID='4' Then '其他' \n Else '其他' \n End CustomerTypeName, \n du.UserName as DispatchingUserName, \n  P6.ParamValueName FeedbackMode,fb.BackActionDate,P7.ParamValueName SatisfactionName,S1.UserName BackUserName,fb.CustomerIdea,wfs.StartDealDate,fb.BackDescription,(select top 1 FinishiTime from SR_Services_FollowAndFeedback where BusinessID=a.ID order by ID desc) FinishTime, \n SrCharge.MaterielCost,SrCharge.LaborCosts,SrCharge.OtherCost,SrCharge.ActualChargeSum from SR_Services a   WITH(NOLOCK) \n Left Join CRM_HouseInfo H1   WITH(NOLOCK) On A.PrecinctID=H1.ID \n Left Join Wygl_Res_Precinct HP   WITH(NOLOCK) On A.PrecinctID=HP.HouseID \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join System_Users du   WITH(NOLOCK) on a.DispatchingUserID=du.UserID \n left join System_Users UC   WITH(NOLOCK) on a.CustomerManager=UC.UserID \n left join System_Users U1   WITH(NOLOCK) on a.ReceiveUserID=U1.UserID \n Left Join System_Department D1   WITH(NOLOCK) On b.DepartmentID= D1.DepartmentID \n left join System_Users c   WITH(NOLOCK) on a.OriginID=c.UserID \n left join System_Users backorderU   WITH(NOLOCK) on a.BackOrderUserID=convert(varchar,backorderU.UserID) \n Left Join System_Department D2   WITH(NOLOCK) On backorderU.DepartmentID= D2.DepartmentID \n left join System_File d   WITH(NOLOCK) on a.AnnexProtocolID=d.fileID and a.AnnexProtocolID<>0 \n left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n Left Join WF_MainProgress MP   WITH(NOLOCK) On A.ID=MP.BusinessID  And A.FlowID=MP.FlowID\n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=MP.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n left join System_ParamValue p2   WITH(NOLOCK) on a.IsTool=p2.ParamValueID and p2.ParamTypeID='3' \n left join System_ParamValue P3   WITH(NOLOCK) on a.IsMaterials=P3.ParamValueID and P3.ParamTypeID='602062' \n left join System_ParamValue P4   WITH(NOLOCK) on a.Afford=P4.ParamValueID and P4.ParamTypeID='602063' \n left join System_ParamValue P5   WITH(NOLOCK) on a.Disposal=P5.ParamValueID and P5.ParamTypeID='602064' \nleft join \n(select sfb.ServiceID,sfb.Satisfaction,sfb.BackUserID,sfb.BackActionDate,sfb.CustomerIdea,sfb.BackDescription,sfb.Mode from  \n(select *,(ROW_NUMBER()over(partition by serviceid order by id desc))as disorder from SR_Feedback with(nolock))sfb where disorder=1 \n)fb on fb.ServiceID=a.ID  \n  LEFT JOIN System_ParamValue P6 WITH(NOLOCK) ON P6.ParamValueID=FB.Mode AND P6.ParamTypeID='3038' \n  LEFT JOIN System_ParamValue P7 WITH(NOLOCK) ON P7.ParamValueID=FB.Satisfaction AND P7.ParamTypeID='3025' \n  LEFT JOIN System_Users S1 WITH(NOLOCK) ON S1.UserID=FB.BackUserID \n  LEFT JOIN WF_SubProgress wfs WITH(NOLOCK) ON wfs.ProgressID=MP.ProgressID AND wfs.SubProgressID=3 \n  LEFT JOIN SR_Services_ChargeDetail SrCharge on a.id=SrCharge.ServiceID  where a.ID=" + PublicFuction.CNullToStr(ID) + "\n and SS.StyleCatalog in ( " + StyleID + " ) \n";

            DataTable dt = new DataTable();
            // Any CustomerTypeID code outside 1 to 3 gets the same label as 4. A HouseType other
            // than 1 or 2 likewise gets the label used for 4. An order with several
            // WF_MainProgress rows for its FlowID, or several charge-detail rows, appears once for
            // each combination.
            DataSource.Query(sql, null, dt);
            return dt;

        }

        /// <summary>
        /// Returns the StyleCatalog of the style behind each workflow run of the order. The value
        /// is an empty string when no progress, flow or style row joins.
        /// </summary>
        public DataTable GetServiceStyle(long ID)
        {
            // The progress join matches on BusinessID only, not on FlowID. An order with two
            // progress rows therefore yields two rows. An unknown ID yields no rows at all.
            string sql = "select isnull(K.StyleCatalog ,'')  StyleCatalog from  SR_Services a   WITH(NOLOCK) \nleft join WF_MainProgress i   WITH(NOLOCK) on a.ID=i.BusinessID \n left join WF_Flow j   WITH(NOLOCK) on i.FlowID=j.FlowID \n left join System_Style k   WITH(NOLOCK) on j.StyleID=k.StyleID  \n where a.id = " + PublicFuction.CNullToStr(ID) + "\n";
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Lists service types with StyleID 'W' that no other type names as its FatherID. Only leaf
        /// types of the tree are returned.
        /// </summary>
        public DataTable GetPayServiceTypeWList()
        {
            string sql = "select a.ServiceTypeID,a.ServiceTypeName from SR_ServiceType a with(nolock) where a.StyleID='W' and  not exists(select b.ServiceTypeID from SR_ServiceType b where b.FatherID=a.ServiceTypeID)";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 高级查询
        /// </summary>
        /// <param name="ht">查询条件</param>
        /// <returns></returns>
        public DataTable SearchService(Hashtable ht)
        {
            // Runs Services_SearchService with whatever parameter names the hashtable holds. Every
            // key must match a parameter of the procedure.
            DataTable dt = new DataTable();

            // Callers that leave out @UserID get the current user from SystemUsers.UserID. The
            // caller's own hashtable is changed by this Add.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            }

            // The ParameterList is built from the hashtable after the default user is added, so
            // the procedure always receives @UserID.
            COSystemLib.Base.ParameterList ls = COSystemLib.Base.PublicFunction.Hashtable2Pl(ht);

            DataSource.RunProc("Services_SearchService", ls, dt);
            // Parameters are cleared once the procedure has filled dt.
            ls.clareParameters();

            if (dt == null)
            {
                throw new Exception();
            }
            return dt;
        }

        /// <summary>
        /// 由客户和用户搜索服务单
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable SearchService(string CustomerID, long UserID)
        {
            // Both keys are set here, so SearchService(Hashtable) leaves @UserID as given.
            Hashtable ht = new Hashtable();
            ht.Add("@CustomerID", CustomerID);
            ht.Add("@UserID", UserID);

            return SearchService(ht);
        }

        /// <summary>
        /// 由客户和用户及房间查询服务单
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="UserID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable SearchService(string CustomerID, string HouseID, long UserID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@CustomerID", CustomerID);
            // The house ID is passed as @CustomerRoomID, the same name the 25-argument overload
            // uses for the room filter.
            ht.Add("@CustomerRoomID", HouseID);
            ht.Add("@UserID", UserID);

            return SearchService(ht);
        }

        /// <summary>
        /// 按受理提督查询
        /// </summary>
        /// <param name="HouseID">项目ID</param>
        /// <param name="CustomerTypeID">用户类型ID</param>
        /// <param name="CustomerName">用户姓名</param>
        /// <param name="CustomerID">用户编码</param>
        /// <param name="CustomerRoomID">用户房间</param>
        /// <param name="ServicesID">单据编码</param>
        /// <param name="ProgressStatus">处理环节</param>
        /// <param name="IsRepeat"></param>
        /// <param name="StyleCatalog"></param>
        /// <param name="ServiceLevel"></param>
        /// <param name="Sources"></param>
        /// <param name="ServiceTypeID"></param>
        /// <param name="ReceptionUserID"></param>
        /// <param name="SubUserID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="ServiceStatus"></param>
        /// <param name="IsCallBack"></param>
        /// <param name="IsIssue"></param>
        /// <param name="UserID"></param>
        /// <param name="UserName">处理人</param>
        /// <param name="HouseType">房屋性质</param>
        /// <param name="IsDelay">超时标志 1：未超时 2、超时</param>
        /// <returns></returns>
        public DataTable SearchService(string HouseID, string CustomerTypeID, string CustomerName, string CustomerID, string CustomerRoomID, string ServicesID, string ProgressStatus, string IsRepeat,
            string StyleCatalog, string ServiceLevel, string Sources, string ServiceTypeID, string ReceptionUserID, string SubUserID, string BeginDate, string EndDate,
           string ServiceStatus, string IsCallBack, string IsIssue, long UserID, string UserName, string HouseType, string IsDelay
            )
        {
            // Forwards with an empty Title and an empty WorkerID, the two filters this overload
            // lacks.
            return SearchService(
          HouseID, CustomerTypeID, CustomerName, CustomerID, CustomerRoomID, ServicesID, "", ProgressStatus, IsRepeat,
          StyleCatalog, ServiceLevel, Sources, ServiceTypeID, ReceptionUserID, SubUserID, BeginDate, EndDate,
         ServiceStatus, IsCallBack, IsIssue, UserID, UserName, HouseType, IsDelay, "");
        }

        /// <summary>
        /// Searches orders through Services_SearchService using typed, size-limited parameters.
        /// </summary>
        public DataTable SearchService(string HouseID, string CustomerTypeID, string CustomerName, string CustomerID, string CustomerRoomID, string ServicesID, string Title,
            string ProgressStatus, string IsRepeat,
          string StyleCatalog, string ServiceLevel, string Sources, string ServiceTypeID, string ReceptionUserID, string SubUserID, string BeginDate, string EndDate,
         string ServiceStatus, string IsCallBack, string IsIssue, long UserID, string UserName, string HouseType, string IsDelay, string WorkerID
            )
        {
            DataTable dt = new DataTable();

            try
            {
                // None of the string arguments that receive Replace may be null. A null one throws
                // inside the try, and the catch turns it into a plain Exception carrying only the
                // message.
                ParameterList ht = new ParameterList();
                ht.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                // Comma lists are rewritten with a quote on each side of every comma, so "1,3"
                // becomes 1','3. This holds for the multi-value filters that call Replace.
                // ServiceTypeID, ReceptionUserID and SubUserID are passed through unchanged.
                ht.addParameter("@CustomerTypeID", SqlDbType.VarChar, 50, CustomerTypeID.Replace(",", "','"));
                ht.addParameter("@CustomerName", SqlDbType.VarChar, 50, CustomerName);
                ht.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                ht.addParameter("@CustomerRoomID", SqlDbType.VarChar, 50, CustomerRoomID);
                ht.addParameter("@ServicesID", SqlDbType.VarChar, 50, ServicesID);
                ht.addParameter("@Title", SqlDbType.VarChar, 200, Title);
                ht.addParameter("@ProgressStatus", SqlDbType.VarChar, 50, ProgressStatus.Replace(",", "','"));
                ht.addParameter("@IsRepeat", SqlDbType.VarChar, 50, IsRepeat.Replace(",", "','"));
                ht.addParameter("@StyleCatalog", SqlDbType.VarChar, 200, StyleCatalog.Replace(",", "','"));
                ht.addParameter("@ServiceLevel", SqlDbType.VarChar, 200, ServiceLevel.Replace(",", "','"));
                ht.addParameter("@Sources", SqlDbType.VarChar, 200, Sources.Replace(",", "','"));
                ht.addParameter("@ServiceTypeID", SqlDbType.VarChar, 200, ServiceTypeID);
                ht.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);
                ht.addParameter("@SubUserID", SqlDbType.VarChar, 200, SubUserID);
                // Dates go as varchar(20) text, not as datetime values.
                ht.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                ht.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                ht.addParameter("@ServiceStatus", SqlDbType.VarChar, 50, ServiceStatus.Replace(",", "','"));
                ht.addParameter("@IsCallBack", SqlDbType.VarChar, 50, IsCallBack.Replace(",", "','"));
                ht.addParameter("@IsIssue", SqlDbType.VarChar, 50, IsIssue.Replace(",", "','"));
                ht.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                ht.addParameter("@IsDelay", SqlDbType.VarChar, 40, IsDelay);
                // UserID is sent as BigInt; the size of 0 applies to fixed-length types.
                ht.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                ht.addParameter("@WorkerID", SqlDbType.VarChar, 20, WorkerID);
                DataSource.RunProc("Services_SearchService", ht, dt);
                ht.clareParameters();

                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are
                // dropped.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 由日期、部门搜索服务单
        /// </summary>
        /// <param name="Catalog"></param>
        /// <returns></returns>
        public DataTable SearchService(string Catalog)
        {
            // Returns orders flagged IsIssue='1', newest reception first. TitleName shortens
            // titles longer than 10 characters: "ABCDEFGHIJKL" becomes "ABCDEFGHIJ...".
            // ServiceStateName treats a NULL state as '1'. ProgressStatus codes 1 to 6 get labels;
            // any other value, including a missing progress row, gets the fallback label. The
            // progress join is limited to flows whose style is in StyleID.
            string sql = "select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, case Isnull(a.ServiceState,'1') when '1' then '新建' when '2' then '处理' when '3' then '完成' when '4' then '撤销' end ServiceStateName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID   And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF  WITH(NOLOCK)  ON WF.FlowId=d.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n where 1=1 and isnull(a.IsIssue,'0')='1' ";

            // Any Catalog other than "0" selects orders received in the current month. "0" selects
            // orders still open, whatever their date.
            if (Catalog != "0")
            {
                // Style 112 gives yyyymmdd, and varchar(6) keeps yyyymm. Two dates match when
                // their year and month agree, for example 20240315 and 20240302 both give 202403.
                // DateTime.Now is inserted as text, so SQL Server must be able to parse the format
                // the server culture produces.
                sql = sql + " and convert(varchar(6),a.ReceptionDate,112) = convert(varchar(6),convert(datetime,'" + System.DateTime.Now + "'),112) ";

            }
            else
            {
                // A NULL ServiceState counts as '1', so an order with no state stays in the open
                // list.
                sql = sql + " and isnull(a.ServiceState,'1') not in ('3','4') ";
            }
            sql = sql + " order by a.ReceptionDate desc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据BusinessID寻找服务单的流程ID
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public DataTable findFlowID(long BusinessID)
        {
            // Get must return the order's row. An empty table means the order does not exist and
            // yields null. A null table does not stop the lookup.
            DataTable myTable = Get(BusinessID);
            if (myTable != null && myTable.Rows.Count == 0)
            {
                return null;
            }

            // The inner join on System_Style drops progress rows whose flow style is not in
            // StyleID, even if the order has such rows.
            string dSql = "select a.*,B.RelateFlowID,C.StyleCatalog from WF_MainProgress a   WITH(NOLOCK) \n left join WF_Flow b   WITH(NOLOCK) on a.FlowID=b.FlowID \n inner join System_Style c   WITH(NOLOCK) on b.StyleID=c.StyleID and c.stylecatalog in (" + StyleID + ") \n where a.BusinessID=" + BusinessID;

            DataTable dt = new DataTable();
            DataSource.Query(dSql, null, dt);



            // If no workflow record is found for the order, one is rebuilt and the lookup runs
            // again once. The second query returns the newly inserted rows, if any.
            if (dt.Rows.Count == 0)
            {
                // The return code of ReStartFlow is not checked. The second query shows whether
                // rows were written.
                ReStartFlow(BusinessID);

                dt = new DataTable();
                DataSource.Query(dSql, null, dt);
            }

            return dt;
        }

        /// <summary>
        /// Picks a flow for the style: first one the user may start, then any active one. It
        /// returns 0 when neither exists.
        /// </summary>
        public int FindDefaultFlowID(string styleCatalog, long userID)
        {
            int result = 0;

            StringBuilder sb = new StringBuilder();
            // 有权限的流程才找
            sb.Append("  SELECT A.FlowID");
            sb.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
            sb.Append("  Where  s.StyleID=A.StyleID ");
            // Wrapping InterfaceID in commas matches whole list items only. "5,21" becomes
            // ",5,21," and matches; "121" becomes ",121," and does not. Flows with any such step
            // are left out.
            sb.Append(" and A.FlowID not in (select FlowID from WF_FlowStep  WITH(NOLOCK)  where ','+InterfaceID+',' like '%,21,%')");
            sb.Append(" \tAND s.StyleCatalog=@StyleCatalog  ");
            sb.Append(" \tAND u.FlowID = A.FlowID ");
            // StepID=1 limits the permission check to users assigned to the first step of the
            // flow.
            sb.Append(" \tAND u.StepID=1 ");
            sb.Append(" \tAND u.UserID=" + userID);
            sb.Append(" \tAND A.IsUsing=1 ");
            sb.Append("  ORDER BY  A.FlowID");

            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            if (dt.Rows.Count > 0)
            {
                // Rows are sorted by FlowID ascending, so the lowest permitted FlowID wins.
                result = PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
            }
            // The second query runs when no permitted flow exists or its FlowID converts to 0.
            if (result == 0)
            {
                // This fallback ignores user permission and sorts descending, so it returns the
                // highest active FlowID for the style.
                string sql2 = "Select A.FlowID From WF_Flow A    WITH(NOLOCK) \r\nInner Join [System_Style] s  WITH(NOLOCK)  On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and \r\nA.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') and A.IsUsing=1\r\n ORDER BY  A.FlowID Desc";

                ParameterList pl2 = new ParameterList();
                pl2.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

                // The query fills the same dt the first query used. When the first query returned
                // nothing, dt is still empty here.
                DataSource.Query(sql2.ToString(), pl2, dt);
                if (dt.Rows.Count > 0)
                {
                    return PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
                }
            }

            return result;
        }

        /// <summary>
        /// 根据条件,找到合适的FlowID
        /// </summary>
        /// <param name="styleCatalog">风格</param>
        /// <param name="userID">用户</param>
        /// <param name="precinctID">项目</param>
        /// <returns></returns>
        public int FindDefaultFlowID(string styleCatalog, long userID, long precinctID, int ServiceTypeID)
        {
            // Like the three-argument overload, but it also narrows to the flow bound to
            // ServiceTypeID when that type has one.
            StringBuilder sb = new StringBuilder();
            // 有权限的流程才找
            sb.Append("  SELECT A.FlowID,A.PrecinctID");
            sb.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
            sb.Append("  Where  s.StyleID=A.StyleID ");
            sb.Append(" and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')");
            sb.Append(" \tAND s.StyleCatalog=@StyleCatalog  ");
            sb.Append(" \tAND u.FlowID = A.FlowID ");
            sb.Append(" \tAND u.StepID=1 ");
            sb.Append(" \tAND u.UserID=" + userID);
            sb.Append(" \tAND A.IsUsing=1 ");
            // A PrecinctID of -1 marks a flow open to every precinct. Either the exact precinct or
            // -1 qualifies.
            sb.Append(" \tAND (A.PrecinctID=-1 OR A.PrecinctID=" + precinctID + ")");

            DataTable dts = new DataTable();
            // A ServiceTypeID of zero or less skips the type lookup. dts then stays empty, and
            // neither query is narrowed by FlowID.
            if (ServiceTypeID > 0)
            {
                string sql = "select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=" + ServiceTypeID;
                DataSource.Query(sql, null, dts);

                // The type's flow narrows the search only when its FlowId is greater than 0. A
                // type with no flow leaves the search open to all matching flows.
                if (dts != null && dts.Rows.Count > 0 && PublicFuction.CNullToInt64(dts.Rows[0]["FlowId"]) > 0)
                    sb.Append(" \tAND A.FlowID=" + dts.Rows[0]["FlowId"]);
            }

            sb.Append("  ORDER BY  A.FlowID desc");

            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            // Rows come in descending FlowID order. Example: rows (FlowID 9, PrecinctID -1) and
            // (7, 12) return 7, because a flow bound to a precinct beats a shared one even with a
            // lower ID. Returning the first row happens only when every row is shared.
            if (dt.Rows.Count > 0)
            {
                //优先找带项目的
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]) > 0) return PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                }
                return PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
            }
            else
            {

                // The second pass drops the user-permission join but keeps the precinct, type and
                // active filters.
                sb = new StringBuilder();
                sb.Append("Select A.FlowID,A.PrecinctID From WF_Flow A   WITH(NOLOCK)  Inner Join [System_Style] s   WITH(NOLOCK) On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') And (A.PrecinctID=-1 OR A.PrecinctID=" + precinctID + ")");
                sb.Append(" \tAND A.IsUsing=1 ");
                if (dts != null && dts.Rows.Count > 0 && PublicFuction.CNullToInt64(dts.Rows[0]["FlowId"]) > 0)
                    sb.Append(" \tAND A.FlowID=" + dts.Rows[0]["FlowId"]);
                sb.Append(" order by A.FlowID desc");

                ParameterList pl2 = new ParameterList();
                pl2.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

                // dt is reused; it is empty here because the first query found no rows.
                DataSource.Query(sb.ToString(), pl2, dt);

                if (dt.Rows.Count > 0)
                {
                    //优先找带项目的
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]) > 0) return PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                    }
                    return PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
                }
                else
                {
                    // When system parameter 60204005 (default "1") equals 1, the search widens to
                    // the two-argument overload. That overload ignores precinct and service type.
                    // Any other value returns 0.
                    int IsDefaultService = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("60204005", "1"));
                    if (IsDefaultService == 1)
                    {
                        int returnID = FindDefaultFlowID(styleCatalog, userID);
                        return returnID;
                    }
                    else return 0;
                }
            }
        }


        /// <summary>
        /// 根据条件,找到合适的FlowID
        /// </summary>
        /// <param name="styleCatalog">风格</param>
        /// <param name="userID">用户</param>
        /// <param name="precinctID">项目</param>
        /// <returns></returns>
        public int FindDefaultFlowID(string styleCatalog, long userID, long precinctID)
        {
            // Same cascade as the four-argument overload, without the service-type narrowing.
            StringBuilder sb = new StringBuilder();
            // 有权限的流程才找
            sb.Append("  SELECT A.FlowID,A.PrecinctID");
            sb.Append("  FROM WF_StepUser u  WITH(NOLOCK) , [System_Style] s  WITH(NOLOCK) , WF_Flow A  WITH(NOLOCK) ");
            sb.Append("  Where  s.StyleID=A.StyleID ");
            sb.Append(" and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')");
            sb.Append(" \tAND s.StyleCatalog=@StyleCatalog  ");
            sb.Append(" \tAND u.FlowID = A.FlowID ");
            sb.Append(" \tAND u.StepID=1 ");
            sb.Append(" \tAND u.UserID=" + userID);
            sb.Append(" \tAND A.IsUsing=1 ");
            sb.Append(" \tAND (A.PrecinctID=-1 OR A.PrecinctID=" + precinctID + ")");

            // Descending order puts the newest flow first. The loop below still prefers any
            // precinct-bound row over a shared one.
            sb.Append("  ORDER BY  A.FlowID desc");

            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            if (dt.Rows.Count > 0)
            {
                //优先找带项目的
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]) > 0) return PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                }
                return PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
            }
            else
            {
                // The precinct is placed into the text with string.Format, while the style stays a
                // bound parameter.
                string sql = string.Format("Select A.FlowID,A.PrecinctID From WF_Flow A   WITH(NOLOCK)  Inner Join [System_Style] s   WITH(NOLOCK) On s.StyleID=A.StyleID Where S.StyleCatalog=@StyleCatalog and A.FlowID not in (select FlowID from WF_FlowStep   WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%') And (A.PrecinctID=-1 OR A.PrecinctID={0}) AND A.IsUsing=1 order by A.FlowID desc", precinctID);

                ParameterList pl2 = new ParameterList();
                pl2.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, styleCatalog);

                DataSource.Query(sql.ToString(), pl2, dt);
                if (dt.Rows.Count > 0)
                {
                    //优先找带项目的
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]) > 0) return PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                    }
                    return PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
                }
                else
                {
                    // The same system parameter as the four-argument overload decides whether to
                    // fall back to a search that ignores precinct.
                    int IsDefaultService = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("60204005", "1"));
                    if (IsDefaultService == 1)
                    {
                        return FindDefaultFlowID(styleCatalog, userID);
                    }
                    else return 0;
                }

            }
        }

        /// <summary>
        /// 重开服务单流程
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public ReturnCode ReStartFlow(long BusinessID)
        {
            // Starts a new run for the order. The next ProgressID is MAX+1, or 1 when
            // WF_MainProgress is empty. It inserts a main row with status 1 and EndDate
            // 1900-01-01, then a first-step sub row. The sub row reuses that number as
            // SubProgressID, is assigned to the order's creator, and has OperatorStatus 3. Both
            // rows copy FlowID, Title, creator and creation date from SR_Services. When no
            // SR_Services row has that ID, both inserts write nothing.
            string sql = "Declare @ProgressID bigint \nSelect @ProgressID=Max(ProgressID)+1 From WF_MainProgress   WITH(NOLOCK) \nInsert Into WF_MainProgress(ProgressID,FlowID,BusinessID,Title,Writer,ProgressStatus,BeginDate,EndDate)\nSelect IsNull(@ProgressID,1),FlowID,ID,Title,CreateUserID,1,CreateDate,'1900-01-01' From SR_Services   WITH(NOLOCK) Where ID=@BusinessID \nInsert Into WF_SubProgress(SubProgressID,FlowID,ProgressID,StepID,UserID,OperatorStatus,StartDate,DealDate)\nSelect IsNull(@ProgressID,1),FlowID,IsNull(@ProgressID,1),1,CreateUserID,3,CreateDate,'1900-01-01' From SR_Services   WITH(NOLOCK) Where ID=@BusinessID \n";

            ParameterList ht = new ParameterList();
            // The order ID is bound as a parameter; the rest of the batch is fixed text.
            ht.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);


            // Both inserts go in one batch through DataSource.Execute, and its ReturnCode is
            // handed back as is.
            return DataSource.Execute(sql, ht);
        }

     /// <summary>
     /// 主页面列表
     /// </summary>
     /// <param name="PrecinctID"></param>
     /// <param name="CustomerID"></param>
     /// <param name="CustomerName"></param>
     /// <param name="CustomerRoomID"></param>
     /// <param name="UserID"></param>
     /// <returns></returns>
        public DataTable findServicebyUser(string PrecinctID, string CustomerID, string CustomerName, string CustomerRoomID, long UserID)
        {
            
            // Builds the same list columns as SearchService(string), but without the IsIssue
            // filter. The filter is chosen below from the caller's values. CustomerID and UserID
            // do not affect the query.
            string sql =  "select a.*,b.UserName ReceptionUserName,c.ServiceTypeName, \n case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName,case \n WHEN d.ProgressStatus='1' THEN '新建'  WHEN d.ProgressStatus='2' THEN '暂停'  WHEN d.ProgressStatus='3' THEN '处理'  WHEN d.ProgressStatus='4' THEN '催办'  WHEN d.ProgressStatus='5' THEN '完成'  WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus from SR_Services a   WITH(NOLOCK) \n left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID \n left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID \n left join WF_MainProgress d   WITH(NOLOCK) on a.id=d.BusinessID  And A.FlowID=D.FlowID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in (" + StyleID + ")) \n left join SR_ServiceType f   WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID \n LEFT JOIN WF_Flow WF   WITH(NOLOCK) ON WF.FlowId=D.FlowId \n Left JOIN System_Style SS   WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + StyleID + " ) \n left join SR_ServiceLevel P   WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog \n left join System_ParamValue h   WITH(NOLOCK) on a.Sources=h.ParamValueID and h.ParamTypeID='3015' \n where 1=1 ";

            ParameterList pl = new ParameterList();
            // A room ID, when given, is the only filter. Precinct and customer name are then
            // ignored. A null CustomerRoomID is not equal to "", so it also takes this branch.
            if (CustomerRoomID != "")
            {
                sql = sql + " and a.CustomerRoomID=@CustomerRoomID";
                pl.addParameter("@CustomerRoomID", SqlDbType.VarChar, 50, CustomerRoomID);
            }
            else
            {
                // Without a room, the precinct must match and the customer name must match
                // exactly; there is no partial matching.
                sql = sql + " and a.PrecinctID=@PrecinctID and a.CustomerName=@CustomerName";
                pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            }
            // Newest reception date comes first, as in SearchService(string).
            sql = sql + " order by a.ReceptionDate desc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

    }
}
