/*
 * Provides data access for service work orders: charge summaries, collaborators and their work
 * hours, copy-to messages, holds, workflow step lookups, direct-supervisor settings, complaint
 * lists and app queries. Almost every method builds a ParameterList and hands it to DataSource,
 * using RunProc for stored procedures or Query/Execute for inline SQL, then returns the filled
 * DataTable or DataSet or the ReturnCode. Several methods turn negative ReturnCode.Code values
 * from procedures into Chinese Summary text. Two methods can run against another database: they
 * read an encrypted connection string, decrypt it with PublicFuction.Decrypt and pass a new
 * SqlConnection to DataSource. SystemUsers.UserID supplies the acting user wherever a creator or
 * current user is needed.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using COSystemLib;
using COSystemLib.Common;
using WorkFlowLib;
using COSystemLib.Base;
using COSystemLib.Config;
using COSystemLib.Ado;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib.SqlCommon;
using ServiceLib.Entity;


namespace ServiceLib
{
    /// <summary>
    /// 物管服务
    /// </summary>
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 已缴费/未缴费的工单中计算应收/实收
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable PaidAndUnpaidServices(Hashtable ht)
        {
            // The table is created before the try so the catch can return it; any failure gives
            // the caller an empty or partly filled table instead of an exception.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();//输入参数
                // Each Hashtable entry becomes one VarChar(2000) parameter, with the key as the
                // parameter name and the value's ToString as its value; the keys must therefore
                // match the procedure's parameter names. A null value makes ToString throw, which
                // lands in the catch and returns the empty table.
                IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 2000, myEnumerator.Value.ToString());
                }
                DataSource.RunProc("SR_Service_PaidAndUnpaidServices", pl, dt);
                // The parameter list is cleared only after the procedure has filled dt; when
                // RunProc throws, control goes straight to the catch and this line does not run.
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// Sends thirteen filters, all as VarChar with the sizes below, to the list procedure. Like
        /// the summary method above, it swallows any exception and returns whatever dt holds at
        /// that point.
        /// </summary>
        public DataTable PaidAndUnpaidServicesList(string BeginDate, string EndDate, string HouseID, string ReceptionUserID, string ServiceLevel, string SubUserID, string ServiceType, string HouseType, string DealCorp, string ServiceStatus, string Site, string IsChargePay, string ServiceTypeID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();
                // Dates travel as strings of up to 20 characters, so any date parsing and range
                // logic is up to the procedure.
                param.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                param.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                param.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                // The two user-ID filters get the widest slots, 2000 characters, against 20 for
                // single IDs such as HouseID.
                param.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID);
                param.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel);
                param.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID);
                param.addParameter("@ServiceType", SqlDbType.VarChar, 300, ServiceType);
                param.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType);
                param.addParameter("@DealCorp", SqlDbType.VarChar, 500, DealCorp);
                param.addParameter("@ServiceStatus", SqlDbType.VarChar, 500, ServiceStatus);
                param.addParameter("@Site", SqlDbType.VarChar, 500, Site);
                param.addParameter("@IsChargePay", SqlDbType.VarChar, 20, IsChargePay);
                param.addParameter("@ServiceTypeID", SqlDbType.VarChar, 20, ServiceTypeID);
                DataSource.RunProc("SR_Service_PaidAndUnpaidServicesList", param, dt);
                param.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        public int GetServiceState(long ServicesID)
        {
            // Returns 0 when no row matches, so a missing order and a stored state of 0 give the
            // same result.
            int state = 0;
            string sqlwhere = string.Format("select ServiceState from  SR_Services where ID={0}", ServicesID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlwhere, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                state = PublicFuction.CNullToInt(dt.Rows[0]["ServiceState"]);
            }
            return state;
        }

        public string GetServiceSources(string ProgressID)
        {
            string sources = string.Empty;
            // Joins the workflow progress to its order through BusinessID = ID and returns Sources
            // from the first matching row, or an empty string when the progress is not found. The
            // nolock hints let the read see uncommitted rows.
            string sqlwhere = " select b.Sources from WF_MainProgress a with(nolock) join SR_Services b with(nolock) on a.BusinessID = b.ID where a.ProgressID  =@ProgressID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", SqlDbType.VarChar, 50, ProgressID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlwhere, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                sources = PublicFuction.CNullToStr(dt.Rows[0]["Sources"]);
            }
            return sources;
        }

        /// <summary>
        /// 根据分库配置获取部门
        /// </summary>
        /// <returns></returns>
        public DataTable GetDepartmentByConfing(string SubDBconfingID)
        {
            // Reads departments either from a sub-database chosen by SubDBconfingID or from the
            // default database.
            DataTable dt = new DataTable();
            // A positive ID, for example "12", takes this branch. The encrypted connection string
            // is looked up in System_ParamValue under the fixed ParamTypeID, decrypted, and the
            // procedure runs on that connection.
            if (string.IsNullOrEmpty(SubDBconfingID)==false && PublicFuction.CNullToInt64(SubDBconfingID) > 0)
            {
                string strString = "";
                string sqlstrInfo = string.Format("select ParamValue from System_ParamValue where ParamTypeID = 90100585 and ParamValueID={0}", PublicFuction.CNullToInt64(SubDBconfingID));
                DataSource.Query(sqlstrInfo, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    strString = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    SqlConnection sqlConn = new SqlConnection(strString);
                    // dt is replaced so that the returned table holds only the procedure's output
                    // and not the ParamValue column of the lookup. If the lookup finds no row, the
                    // empty lookup table is returned instead.
                    dt = new DataTable();
                    DataSource.RunProc(sqlConn, "Services_GetDepartmentByConfing", null, dt);
                }
            }
            else
            {
                // Reached for null or empty input or for a value of 0 or less. Only a value that
                // converts to exactly 0 runs the procedure on the default connection; a negative
                // value such as "-1" matches neither branch and returns the empty table.
                if (PublicFuction.CNullToInt64(SubDBconfingID) == 0)
                {
                    dt = new DataTable();
                    DataSource.RunProc("Services_GetDepartmentByConfing", null, dt);
                }
            }
            return dt;
        }


        /// <summary>
        /// 获取工单协作人
        /// </summary>
        /// <returns>协作人信息</returns>
        public DataTable GetServiceCotorsList(string ServiceID)
        {
            // Lists the collaborators of one order together with the user's name and the parent
            // order's ServicesID and ServiceState, and exposes a.id again as CotorsId. The left
            // joins keep a collaborator row even when its user or order row is missing.
            string sqlwhere = 
                    @"select a.*,c.UserName,b.ServicesID,b.ServiceState,a.id CotorsId from SR_ServiceCotors a with(nolock)  left join SR_Services b with(nolock) on a.ServiceId=b.ID left join System_Users c with(nolock) on a.UserId=c.UserID where a.ServiceId=@ServiceID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.VarChar, 50, ServiceID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlwhere, pl, dt);
            return dt;
        }

        /// <summary>
        /// 工单协作人添加
        /// </summary>
        /// <returns></returns>
        public ReturnCode ServiceCotorsAddorEdit(long ServiceId, long UserId, string WorkHours, string Remark, long ID)
        {
            // ID goes to the procedure together with the other fields, and
            // Sr_ServiceCotorsAddorEdit decides whether to add or edit.
            ParameterList param = new ParameterList();
            param.addParameter("@ServiceId", SqlDbType.BigInt, 8, ServiceId);
            param.addParameter("@UserId", SqlDbType.BigInt, 8, UserId);
            param.addParameter("@WorkHours", SqlDbType.VarChar, 20, WorkHours);
            param.addParameter("@Remark", SqlDbType.VarChar, 2000, Remark);
            // The creator is always the current SystemUsers.UserID, not a caller-supplied value.
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            ReturnCode returnValue = null;
            returnValue = DataSource.RunProc("Sr_ServiceCotorsAddorEdit", param, dt);
            // Translates the procedure codes -1 (no collaborator), -2 (order id is 0) and -3
            // (collaborator lacks project permission) into messages. Any other code keeps the
            // Summary the procedure gave. These checks read returnValue.Code, so RunProc must
            // return an object.
            if (returnValue.Code == -1)
            {
                returnValue.Summary = "协作人为0";
            }
            if (returnValue.Code == -2)
            {
                returnValue.Summary = "工单id为0";
            }
            if (returnValue.Code == -3)
            {
                returnValue.Summary = "该协作人没有项目权限";
            }
            return returnValue;
        }

        /// <summary>
        /// 工单协作人删除
        /// </summary>
        /// <returns></returns>
        public ReturnCode ServiceCotorsDel(long Id)
        {
            // Deletes exactly one collaborator row by its primary id and passes Execute's
            // ReturnCode back unchanged.
            string strSQL = string.Format(@"delete from SR_ServiceCotors where id={0}", Id);
            ReturnCode returnValue = DataSource.Execute(strSQL, null);
            return returnValue;
        }

        /// <summary>
        /// 根据id查询对应工单协作人
        /// </summary>
        /// <returns>工单协作人</returns>
        public DataTable GetById(long Id)
        {
            // The numeric id is written inside quotes and SQL Server converts it for the
            // comparison. The row comes back with the collaborator's UserName, and only the table
            // is returned to the caller.
            string strSQL = string.Format(@"select a.*,b.UserName from  SR_ServiceCotors a with(nolock) left join System_Users b with(nolock) on a.UserId=b.UserID where a.id='{0}'", Id);
            DataTable dt = new DataTable();
            ReturnCode returnValue = DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取工单消息
        /// </summary>
        /// <returns>工单消息</returns>
        public DataSet GetServiceMessage(long UserId, string strwhere, int PageSize, int PageIndex)
        {
            // PageSize and PageIndex are passed through as given, so the paging arithmetic happens
            // inside SR_ServiceMessageList. A DataSet is used so that every result set the
            // procedure returns reaches the caller.
            ParameterList param = new ParameterList();
            param.addParameter("@UserId", SqlDbType.BigInt, 8, UserId);
            param.addParameter("@strwhere", SqlDbType.VarChar, 500, strwhere);
            param.addParameter("@PageSize", SqlDbType.Int, 4, PageSize);
            param.addParameter("@PageIndex", SqlDbType.Int, 4, PageIndex);
            DataSet dt = new DataSet();
            ReturnCode returnValue = null;
            returnValue = DataSource.RunProc("SR_ServiceMessageList", param, dt);
            return dt;
        }

        /// <summary>
        /// 批量标记已阅
        /// </summary>
        /// <returns></returns>
        public ReturnCode EditSrMessage(long Id)
        {
            // Marks only the single message with this id as read, so marking a batch takes one
            // call per id.
            string strSQL = string.Format(@"update  SR_ServiceMessage set IsRead=1 where id={0}", Id);
            ReturnCode returnValue = DataSource.Execute(strSQL, null);
            return returnValue;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelSrMessage(string Id)
        {
            // Id is a comma-separated list that f_splitstr splits on the server; "5,7,9" deletes
            // three messages in one statement. Size -1 asks for a max-length varchar so a long
            // list is not cut short.
            string strSQL = @"delete from  SR_ServiceMessage where id in(select F1 from f_splitstr(@Id,','))";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Id", SqlDbType.VarChar, -1, Id);
            ReturnCode returnValue = DataSource.Execute(strSQL, pl);
            return returnValue;
        }

        /// <summary>
        /// 获取流程最大步骤
        /// </summary>
        /// <returns></returns>
        public DataTable GetMaxStepAction(long FlowID)
        {
            DataTable dt = new DataTable();
            // Returns one row with mStepId, the largest StepId among actions with ActionFlag 5 in
            // the flow. When no action matches, MAX yields NULL in that row.
            string strSQL = string.Format(@"select MAX(StepId) mStepId from WF_StepAction with(nolock) where FlowId={0} and ActionFlag=5", FlowID);
            DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        /// 暂挂接口修改
        /// </summary>
        public ReturnCode Hold(long ID, string Reason,long UserID)
        {
            // Size 0 is passed for the BigInt parameters because fixed-size types do not use a
            // size. This overload of RunProc takes no table, so only the ReturnCode comes back.
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            param.addParameter("@Reason", SqlDbType.VarChar, 2000, Reason);
            ReturnCode returnValue = DataSource.RunProc("Services_DoHold", param);
            // -1 means the order is already on hold and -2 means the hold limit is reached. Any
            // code below -2 becomes a generic error that carries the code, so -5 ends in
            // "错误代码:-5". Codes of 0 and above keep the procedure's Summary.
            if (returnValue.Code == -1)
            {
                returnValue.Summary = "当前已经处于暂挂状态";
            }
            else if (returnValue.Code == -2)
            {
                returnValue.Summary = "暂挂次数已达上限";
            }
            else if (returnValue.Code < -2)
            {
                returnValue.Summary = "执行错误,请联系开发商,错误代码:" + returnValue.Code;
            }
            return returnValue;
        }

        /// <summary>
        /// 查询暂挂按战是否可以显示暂挂
        /// </summary>
        public Boolean GetBPMButton(long ID, int type)
        {
            // Whether the hold button shows depends only on whether Services_GetBPMButton returns
            // at least one row; the row's contents are ignored. The int type is sent as a BigInt
            // parameter.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            param.addParameter("@Type", SqlDbType.BigInt, 0, type);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_GetBPMButton", param, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 暂挂列表查询
        /// </summary>
        public DataTable HoldList(long ID)
        {
            // Returns the hold records that Services_HoldList finds for the order ID.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_HoldList", param, dt);
            return dt;
        }

        public DataTable GetFixStepUserWayByStep(string FlowID, string StepID)
        {
            DataTable dt = new DataTable();
            // FlowID and StepID are sent as VarChar, and SQL Server converts them to compare
            // against the columns. The table has no rows when the step does not exist.
            string strSQL = @"select  FixStepUserWay from WF_FlowStep with(nolock) where  FlowID=@FlowID  and StepID=@StepID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.VarChar, 50, FlowID);
            pl.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        public DataTable GetSumWorkHours(string ServiceId)
        {
            DataTable dt = new DataTable();
            // SUM over no matching rows returns NULL here. GetSumWorkHoursByNotInIds wraps its sum
            // in ISNULL and returns 0 in the same case.
            string strSQL = @"select SUM(WorkHours) WorkHours from SR_ServiceCotors with(nolock) where ServiceId=@ServiceId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceId", SqlDbType.VarChar, 50, ServiceId);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        public DataTable GetSumWorkHoursByNotInIds(string ServiceId, long[] ServiceCotorIDs)
        {
            string sqlCondition = string.Empty;
            // ServiceCotorIDs must not be null because Length is read. An empty array adds no
            // exclusion, so the result is the order's full total.
            if (ServiceCotorIDs.Length > 0)
            {
                // string.Join renders each long as a plain integer: {3, 8} gives " and ID not
                // in(3,8)", which leaves collaborator rows 3 and 8 out of the sum.
                sqlCondition = @" and ID not in(" + string.Join<long>(",", ServiceCotorIDs) + ")";
            }
            DataTable dt = new DataTable();
            // ISNULL makes the result 0 rather than NULL when no rows remain after the exclusion.
            string strSQL = string.Format(@"select ISNULL(SUM(WorkHours),0) WorkHours from SR_ServiceCotors with(nolock) where ServiceId=@ServiceId {0}", sqlCondition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceId", SqlDbType.VarChar, 50, ServiceId);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        #region 工单用户选择

        /// <summary>
        /// 获取工单用户选择
        /// </summary>
        /// <param name="ServiceID">工单父工单ID</param>
        /// <returns></returns>
        public NSList<Entity.ServiceCotorList> GetServiceCotorList(string ServiceID)
        {
            ParameterList plist = new ParameterList();
            // Only trailing commas are removed, so "12,15," becomes "12,15" while leading commas
            // stay. ServiceID must not be null because TrimEnd is called on it.
            plist.addParameter("@ServiceID", SqlDbType.VarChar, -1, ServiceID.TrimEnd(new char[] { ',' }));

            DataTable dt = new DataTable();
            ReturnCode returnValue = DataSource.RunProc("Services_SearchServiceCotor", plist, dt);

            // The procedure's table goes straight into the NSList constructor, and that list is
            // the method's result.
            NSList<Entity.ServiceCotorList> nsl = new NSList<Entity.ServiceCotorList>(dt);

            return nsl;
        }
        #endregion

        /// <summary>
        /// 修改工单是否已经支付
        /// </summary>
        /// <param name="IsChargePay">是否支付</param>
        /// <param name="serviceid">工单id</param>
        /// <param name="DBID">分区数据库编号</param>
        public ReturnCode UpServiceChargePayById(int IsChargePay, long serviceid, string DBID)
        {
            // Sets the paid flag of one order. The ROWLOCK hint asks SQL Server to lock at row
            // level for this update.
            string strSQL = string.Format(@"UPDATE SR_Services WITH(ROWLOCK) SET IsChargePay={0} WHERE ID={1} ", IsChargePay, serviceid);
            //新增根据分区库编号修改分区库工单
            if (PublicFuction.CNullToInt(DBID) > 0)
            {
                // A DBID above 0, for example "3", sends the update to that partition database. A
                // DBID that converts to 0 or less sends it to the default database.
                string strConn = SubConnStringRouteByDBID(DBID);   //根据分区数据库编号动态路由到分区数据库
                // An empty string means no ConnString row exists for this DBID, and the method
                // stops with an exception rather than updating the wrong database.
                if (strConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                // The looked-up value is stored encrypted, so it is decrypted here. The empty
                // check above is made on the encrypted value.
                SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                return DataSource.Execute(sqlConn, strSQL, null);
            }
            else
            return DataSource.Execute(strSQL, null);
        }

        /// <summary>
        /// 根据分区数据库编号动态路由数据库连接地址(分库查询)
        /// </summary>
        /// <param name="DBID">分区数据库编号</param>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // The lookup always runs against the main database named by the ConnectionString app
            // setting, decrypted first, and not through DataSource's default connection. That
            // setting must exist, or ToString throws.
            string cs = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection sqlConn = new SqlConnection(cs);
            string connString = "";
            string strSQL = "SELECT ConnString FROM Wygl_System_SubConnConfig  with(nolock) WHERE DBID=@DBID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlConn, strSQL, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first row's ConnString is returned still encrypted. When no row exists the
                // empty string is returned, which callers treat as "not found".
                connString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return connString;
        }
        /// <summary>
        /// 工单总览分析 给APP接口
        /// </summary>
        /// <param name="PrecinctID">小区ID</param>
        public DataTable GetOveRviewList(string PrecinctID, string BeginTime, string EndTime, string ServiceKind)
        {
            ParameterList param = new ParameterList();
            // PrecinctID allows up to 200 characters, against 20 in most single-ID filters in this
            // class.
            param.addParameter("@PrecinctID", SqlDbType.VarChar, 200, PrecinctID);
            param.addParameter("@BeginTime", SqlDbType.VarChar, 50, BeginTime);
            param.addParameter("@EndTime", SqlDbType.VarChar, 50, EndTime);
            param.addParameter("@ServiceKind", SqlDbType.VarChar, 10, ServiceKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_Service_OveRview", param, dt);
            return dt;
        }

        /// <summary>
        /// 工单总览分析 给APP接口
        /// </summary>
        /// <param name="PrecinctID">小区ID</param>
        public DataTable GetOveRviewListline(string PrecinctID, int type)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.VarChar, 200, PrecinctID);
            // type is passed to SR_Service_BrokenlineOveRview together with the precinct filter.
            param.addParameter("@type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_Service_BrokenlineOveRview", param, dt);
            return dt;
        }

        public string GetCallTel(string LogID)
        {
            // Takes the earliest record (lowest id) for the call log. A DBNull CallerNum becomes
            // an empty string through ToString, which is the same result as when no record exists.
            string strSQL = " Select top 1 A.CallerNum from CRM_CallInOut A   WITH(NOLOCK) where A.LogID= @LogID order by id asc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LogID", SqlDbType.VarChar, 100, LogID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 查询工单大类
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetServiceByStyle(long ID)
        {
            DataTable dt = new DataTable();
            // The left join still returns a row with a null StyleID when the order's type is
            // missing. An unknown order ID returns no rows.
            string strSQL = string.Format(@"select  b.StyleID from SR_Services a  with(nolock) left join SR_ServiceType b with(nolock) on a.ServiceTypeID=b.ServiceTypeID where a.ID={0}", ID);
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据用户查询设置直接上级
        /// </summary>
        /// <param name="userIDList">用户ID列表</param>
        /// <returns></returns>
        public ReturnCode EditUserQueryRelationByUserIDList(string userIDList, string directSupervisorUserIDs, string directSupervisorUserNames)
        {
            // Splits the user list into #temp as bigints, inserts SR_OperatorSetting rows for
            // users that have none, then updates every listed user. The insert must come first so
            // that the update reaches all listed users: with "10,11" where only 10 has a row, 11
            // is inserted and then both get the supervisor IDs, names and UpdateTime. A piece that
            // cannot be cast to bigint fails the statement.
            string sqlstr = @" select cast(F1 as bigint) UserID into #temp from f_splitstr(@UserIDList,',')
                            if exists(select top 1 1 from #temp where UserID not in (select UserID from SR_OperatorSetting with(nolock)))
                            begin
                                insert into SR_OperatorSetting (UserID,DirectSupervisorUserID,DirectSupervisorUserName) select UserID,@DirectSupervisorUserIDs,@DirectSupervisorUserNames from #temp where UserID not in(select UserID from SR_OperatorSetting with(nolock))
                            end
                            update a set a.DirectSupervisorUserID=@DirectSupervisorUserIDs,DirectSupervisorUserName=@DirectSupervisorUserNames,UpdateTime=getdate() from SR_OperatorSetting a inner join #temp b on a.UserID=b.UserID";
            ParameterList pl = new ParameterList();
            // All three values use size -1, so long ID and name lists are sent as max-length
            // varchar.
            pl.addParameter("@UserIDList", SqlDbType.VarChar, -1, userIDList);
            pl.addParameter("@DirectSupervisorUserIDs", SqlDbType.VarChar, -1, directSupervisorUserIDs);
            pl.addParameter("@DirectSupervisorUserNames", SqlDbType.VarChar, -1, directSupervisorUserNames);
            return DataSource.Execute(sqlstr, pl);
        }

        /// <summary>
        /// 根据查询条件设置有效用户直接上级
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public ReturnCode EditUserQueryRelation(string condition, string directSupervisorUserIDs, string directSupervisorUserNames)
        {
            // Runs the same insert-then-update as EditUserQueryRelationByUserIDList, but the users
            // come from a filter. condition is appended after "where 1=1", so it must begin with
            // "and" and may use the aliases a, b, c, d, e and o. DISTINCT is needed because a user
            // linked to several houses through CRM_OperatorHouse would otherwise appear several
            // times in #temp and be inserted more than once.
            string sqlstr = @" select distinct a.UserID into #temp
                            from System_Users a with(nolock)
                            left join System_ParamValue b with(nolock) on a.Business=b.ParamValue and b.ParamTypeID='10400501'
                            left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID
                            left join CRM_OperatorHouse d with(nolock) on a.UserID=d.OperatorCode
                            left join CRM_HouseInfo e with(nolock) on d.HouseID=e.ID
                            left join SR_OperatorSetting o with(nolock) on A.UserID=o.UserID where 1=1 " + condition + @"
                            if exists(select top 1 1 from #temp where UserID not in (select UserID from SR_OperatorSetting with(nolock)))
                            begin
                                insert into SR_OperatorSetting (UserID,DirectSupervisorUserID,DirectSupervisorUserName) select UserID,@DirectSupervisorUserIDs,@DirectSupervisorUserNames from #temp where UserID not in(select UserID from SR_OperatorSetting with(nolock))
                            end
                            update a set a.DirectSupervisorUserID=@DirectSupervisorUserIDs,DirectSupervisorUserName=@DirectSupervisorUserNames,UpdateTime=getdate() from SR_OperatorSetting a inner join #temp b on a.UserID=b.UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DirectSupervisorUserIDs", SqlDbType.VarChar, -1, directSupervisorUserIDs);
            pl.addParameter("@DirectSupervisorUserNames", SqlDbType.VarChar, -1, directSupervisorUserNames);
            return DataSource.Execute(sqlstr, pl);
        }

        /// <summary>
        /// 工单详细
        /// </summary>
        public DataTable GetServicesInfo(string ID)
        {
            DataTable dt = new DataTable();
            // Returns only the listed basic columns of the order, not the whole SR_Services row.
            string strSQL = @"SELECT ID,ServicesID,Title,Content,CreateDate,AccomplishTime FROM dbo.SR_Services with(nolock) where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        /// <summary>
        /// 判断服务单 是否外出，回访，暂扣
        /// </summary>
        public DataTable GetIsGoBPM(long ID, int TaskType)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // TaskType is passed with the ID, and Services_GetIsGoBPM decides what the returned
            // rows report.
            param.addParameter("@TaskType", SqlDbType.Int, 4, TaskType);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_GetIsGoBPM", param, dt);
            return dt;
        }

        /// <summary>
        /// 获取服务投诉列表
        /// </summary>
        /// <param name="ServicesID">工单ID</param>
        /// <param name="CreateDateBegin">受理开始时间</param>
        /// <param name="CreateDateEnd">受理结束时间</param>
        /// <param name="CustomerRoomID">房屋ID</param>
        /// <param name="ServiceTypeID">工单类型ID</param>
        /// <param name="ServiceState">工单状态</param>
        /// <param name="StyleCatalog">工单类型,导入工单根据这里转成服务单和报事单</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="SubUserName">受理人姓名</param>
        /// <param name="ServiceLevel">工单优先级</param>
        /// <param name="ContactPhone">联系电话</param>
        /// <param name="ContactName">联系人</param>
        /// <param name="StyleSoures">工单来源GUID</param>
        /// <param name="IsIncludeCancel">是否包含已取消工单</param>
        /// <param name="IsIncludeComplete">是否包含已完成工单</param>
        /// <param name="IsIncludeHandling">是否包含处理中工单</param>
        /// <param name="PageIndex">PageIndex</param>
        /// <param name="PageSize">PageSize</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public NSList<Entity.ServiceComplaint> GetServiceComplaintList(string ServicesID, string CreateDateBegin, string CreateDateEnd,
                                                 string CustomerRoomID, string ServiceTypeID, string ServiceState,
                                                 string StyleCatalog, string PrecinctID, string SubUserName,
                                                 string ServiceLevel, string ContactPhone, string ContactName,
                                                 string StyleSoures, string SourcesNameType,
                                         int IsIncludeCancel, int IsIncludeComplete,
                                                 int IsIncludeHandling, int PageIndex,
                                                 int PageSize, string orderby)
        {
            // PageIndex is zero-based and the bounds are inclusive row numbers. PageSize 20 with
            // PageIndex 0 gives rows 1 to 20; PageIndex 2 gives rows 41 to 60. Both bounds are
            // sent as VarChar.
            int BeginIndex = PageSize * (PageIndex) + 1;
            int EndIndex = PageSize * (PageIndex + 1);
            ParameterList plist = new ParameterList();
            plist.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            plist.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            plist.addParameter("@ServicesID", SqlDbType.VarChar, 50, ServicesID);
            plist.addParameter("@CustomerRoomID", SqlDbType.VarChar, 8000, CustomerRoomID);
            plist.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeID);
            plist.addParameter("@ServiceState", SqlDbType.VarChar, 100, ServiceState);
            plist.addParameter("@StyleCatalog", SqlDbType.VarChar, 20, StyleCatalog);
            plist.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctID);
            plist.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            plist.addParameter("@ServiceLevel", SqlDbType.VarChar, 200, ServiceLevel);
            plist.addParameter("@ContactPhone", SqlDbType.VarChar, 20, ContactPhone);
            plist.addParameter("@ContactName", SqlDbType.VarChar, 50, ContactName);
            plist.addParameter("@StyleSoures", SqlDbType.VarChar, 20, StyleSoures);
            plist.addParameter("@Sources ", SqlDbType.VarChar, 20, SourcesNameType);
            plist.addParameter("@IsIncludeCancel ", SqlDbType.Int, 4, IsIncludeCancel);
            plist.addParameter("@IsIncludeComplete ", SqlDbType.Int, 4, IsIncludeComplete);
            plist.addParameter("@IsIncludeHandling ", SqlDbType.Int, 4, IsIncludeHandling);
            plist.addParameter("@BeginIndex", SqlDbType.VarChar, 20, BeginIndex);
            plist.addParameter("@EndIndex", SqlDbType.VarChar, 20, EndIndex);
            plist.addParameter("@OrderBy ", SqlDbType.VarChar, 1000, orderby);
            // The current user's id comes from SystemUsers and is not a method argument.
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataSet dt = new DataSet();
            DataSource.RunProc("Services_GetServiceComplaintList", plist, dt);

            // The procedure must return two result sets, the page rows first and the total count
            // in the first cell of the second; with fewer sets these lookups throw.
            DataTable dtInfo = dt.Tables[0];
            int RecodeCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);

            // RecodeCount carries the total row count, not the page size, so callers can work out
            // how many pages there are.
            return new NSList<Entity.ServiceComplaint>(dtInfo) { RecodeCount = RecodeCount };
        }

        /// <summary>
        /// 服务工单反馈
        /// </summary>
        /// <param name="BusinessID">工单ild</param>
        /// <returns></returns>
        public ReturnCode SetFeedBack(string BusinessID)
        {
            ParameterList param = new ParameterList();
            // The current user is recorded as BackUserID, sent as VarChar(20).
            param.addParameter("@BusinessID", SqlDbType.VarChar, 20, BusinessID);
            param.addParameter("@BackUserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode returnValue = null;
            returnValue = DataSource.RunProc("Service_SetFeedBack", param, dt);
            return returnValue;
        }

        #region 工单抄送信息

        /// <summary>
        /// 添加工单抄送
        /// </summary>
        /// <returns></returns>
        public ReturnCode ServiceMessageAdd(ServiceMessage model)
        {
            ParameterList param = new ParameterList();
            // The size 20 given for the BigInt parameters does not matter for fixed-size types,
            // while MessageUserId and Reason go as VarChar(20).
            param.addParameter("@ServicesID", SqlDbType.BigInt, 20, model.ServicesID);
            param.addParameter("@UserId", SqlDbType.VarChar, 20, model.MessageUserId);
            param.addParameter("@Reason", SqlDbType.VarChar, 20, model.Reason);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 20, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode returnValue = null;
            returnValue = DataSource.RunProc("Sr_ServiceMessageAdd", param, dt);
            // Every negative code gets the same message, "document or copy recipient is empty",
            // whatever the exact value.
            if (returnValue.Code < 0)
                returnValue.Summary = "单据或抄送人为空";
            return returnValue;
        }

        /// <summary>
        /// 工单抄送列表id
        /// </summary>
        /// <returns></returns>
        public DataTable ServiceMessageListById(string serviceId)
        {
            string strSQL = 
                    @"select a.*,b.UserName MessageUserName,c.UserName from SR_ServiceMessage a with(nolock)  left join System_Users b with(nolock) on a.UserId=b.UserID left join System_Users c with(nolock) on a.CreateUserID=c.UserID where a.ServiceId=@ServiceId order by id desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceId", SqlDbType.VarChar, 50, serviceId);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        #endregion

        /// <summary>
        /// 获取所有的工单openid
        /// </summary>
        /// <param name="ServiceId">工单</param>
        /// <returns>openid集合</returns>
        public DataTable GetFeeBackWeChatById(string ServiceId)
        {
            // Returns every column of the Sr_FeeBackWeChat rows tied to the order.
            string sqlwhere = "select * from  Sr_FeeBackWeChat with(nolock) where ServiceID=@ServiceID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.VarChar, 50, ServiceId);
            DataTable dt = new DataTable();
            DataSource.Query(sqlwhere, pl, dt);
            return dt;
        }
        #region 多类型工单任务修改
        /// <summary>
        /// 多类型工单任务修改
        /// </summary>
        /// <param name="ServiceId">工单号</param>
        /// <param name="MultiServiceTypeID">多服务id</param>
        /// <returns></returns>
        public ReturnCode EditMtSrType(long ServiceId, string MultiServiceTypeID)
        {
            // ServiceId is placed in the SQL text while MultiServiceTypeID travels as a parameter
            // of up to 2000 characters. The update replaces the stored value entirely.
            string strSQL = string.Format(@"update SR_Services set MultiServiceTypeID=@MultiServiceTypeID where ID='{0}'", ServiceId);
            ParameterList pl = new ParameterList();
            pl.addParameter("@MultiServiceTypeID", SqlDbType.VarChar, 2000, MultiServiceTypeID);
            ReturnCode returnValue = DataSource.Execute(strSQL, pl);
            return returnValue;
        }
        #endregion
        #region APP提交工单单加载公共设备
        /// <summary>
        /// APP提交工单单加载公共设备
        /// </summary>
        /// <param name="PublicRoomID">公共场所id</param>
        public DataTable GetPublicRoomEquip(long PublicRoomID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PublicRoomID", SqlDbType.BigInt, 8, PublicRoomID);
            DataTable dt = new DataTable();
            ReturnCode returnValue = null;
            // Only the table is returned; the ReturnCode from the procedure is kept in a local.
            returnValue = DataSource.RunProc("Sr_ServiceGetPublicRoomEquip", param, dt);
            return dt;
        }
        /// <summary>
        /// APP提交工单单加载公共设备功能
        /// </summary>
        /// <param name="EquipID">公共设备id</param>
        public DataTable GetPublicRoomFault(long EquipID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@EquipID", SqlDbType.BigInt, 8, EquipID);
            DataTable dt = new DataTable();
            ReturnCode returnValue = null;
            // Returns the rows that Sr_ServiceGetPublicRoomFault gives for one piece of equipment.
            returnValue = DataSource.RunProc("Sr_ServiceGetPublicRoomFault", param, dt);
            return dt;
        }
        #endregion

        /// <summary>
        /// APP进度历史
        /// </summary>
        /// <param name="ProgressId">进度ID</param>
        public DataTable GetSubProgress(long ProgressId)
        {
            DataTable dt = new DataTable();
            // Keeps only sub-progress rows with OperatorStatus 4 whose step has StepFlag 2 or 3,
            // joining on both FlowId and StepID because step IDs are matched per flow. Rows come
            // oldest first by id, and the left join to users keeps rows whose user is missing.
            string strSQL = string.Format(@"select a.id,c.UserName, a.Advice,a.ActionFlag,a.StepID,a.SubProgressID,a.OperatorStatus,a.DealDate from wf_subprogress a with(nolock)  inner join  WF_FlowStep b  with(nolock) on a.FlowId=b.FlowId and a.StepID=B.StepID  and StepFlag in(2,3)  left join system_Users c with(nolock) on a.UserId=c.UserId  where a.progressid={0} and a.OperatorStatus=4 order by a.id asc", ProgressId);
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// APP查询工单类型
        /// </summary>
        /// <param name="StyleID">大类ID</param>
        public DataTable GetServiceType(string StyleID)
        {
            DataTable dt = new DataTable();
            // Only types with a FatherID set are returned. A null FatherID fails both tests,
            // because ISNULL turns it into '' and the comparison with 0 is unknown.
            string strSQL = @"select  ServiceTypeID,ServiceTypeName from SR_ServiceType where StyleID=@StyleID AND (ISNULL(FatherID,'')!=''OR FatherID!=0)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
         
        /// <summary>
        /// APP处理投诉部份
        /// </summary>
        public ReturnCode CRMServiceDealComplaint(RequestDealComplaint o )
        {
            ReturnCode returnValue = null;

            ParameterList param = new ParameterList();
            // The first parameter added is @BusinessID, which the check below reads back by index
            // 0.
            param.addParameter("@BusinessID", SqlDbType.BigInt, 8, o.BusinessID);
            param.addParameter("@BackOrderUserID", SqlDbType.BigInt, 8, o.BackOrderUserID);
            param.addParameter("@SpotCircs", SqlDbType.VarChar, 2000, o.SpotCircs);
            DataSet dt = new DataSet();
            returnValue = DataSource.RunProc("Sr_ServiceDealComplaint", param, dt);
            // For any code of -9010 or lower, for example -9010 itself, Summary is replaced with
            // the value parameter 0 holds after the call. A code such as -9009 keeps the
            // procedure's Summary.
            if(!(returnValue.Code > -9010)) {
                returnValue.Summary = param.getParameter(0).Value.ToString();
            }
            return returnValue;
        }
    }
}
