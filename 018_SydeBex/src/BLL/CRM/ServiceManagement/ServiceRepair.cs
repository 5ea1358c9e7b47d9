/*
 * Creates, edits, routes and reads service and repair tickets stored in SR_Services, driving each
 * ticket through a workflow engine (WorkFlowLib, Activity, WF_MainProgress and WF_SubProgress).
 * SaveServices is the central path: it resolves upgrade, flow, step and routing action, fills
 * dispatch and feedback fields from the step's comma-separated InterfaceID codes, then either
 * updates an existing ticket and advances its workflow, or inserts a new one, starts a flow with
 * StartFlow and submits it through SubmitToNextStep. Public wrappers turn exceptions into
 * ResponseData or ReturnCode results, and many branches depend on SystemParamValue switches and
 * the session objects SystemUsers and SystemCompany. The instance properties act as shared filter
 * state for GetServices and GetServicesWithLevel, which also overwrite some of them according to
 * QueryType. Error exits in the create and update paths clear the shared
 * DBAccessPageUrl.CONN_ROUTE route that DealServices may set for a project database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Business.Workflow;
using COSystemLib.Entities;
using ServiceLib;
using ServiceLib.Entity;
using Obtelix.Mobile.Web.Utility;
using ServiceLib.HRInterface;
using SydeBex.Entity.CRM.ServiceManagement;
using SydeBex.Entity.System;

namespace SydeBex.BLL.CRM.ServiceManagement
{
    /// <summary>
    /// Apart from the list-query filter properties below, the methods keep no state between calls;
    /// each one builds its own ServiceLib and WorkFlowLib objects and reads the current user from
    /// SystemUsers.
    /// </summary>
    public class ServiceRepair
    {
        /// <summary>
        /// Backing field for PageIndex, which is zero-based: GetServices computes BeginIndex =
        /// PageSize * PageIndex + 1, so PageSize 20 and PageIndex 0 requests rows 1 to 20.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Backing field for PageSize; GetServices computes EndIndex = PageSize * (PageIndex + 1),
        /// so PageSize 20 and PageIndex 2 gives rows 41 to 60.
        /// </summary>
        private int _pageSize;

        public string ServicesID { get; set; }
        /// <summary>
        /// Status filter list; GetServices and GetServicesWithLevel replace it when QueryType is 4,
        /// and the new value stays on the instance afterwards.
        /// </summary>
        public string ServiceStatus { get; set; }
        /// <summary>
        /// Current-handler filter; QueryType 0 and 5 (and StateType "2" in GetServicesWithLevel)
        /// overwrite it with the session user ID, and the value remains set for later calls on the
        /// same instance.
        /// </summary>
        public string CurrHandleUserID { get; set; }
        /// <summary>
        /// Sub-user filter, set to the session user when QueryType is 2.
        /// </summary>
        public string SubUserID { get; set; }
        public string CustomerName { get; set; }
        public string Site { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Project filter, sent as a BigInt parameter to both list procedures.
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// House filter kept as a string and sent as VarChar.
        /// </summary>
        public string HouseID { get; set; }
        public long CustomerRoomID { get; set; }
        public string OrderBy { get; set; }
        public string StateType { get; set; }
        /// <summary>
        /// BeginDate and EndDate are sent as VarChar(20) parameters, so the DateTime goes through
        /// the data layer's conversion to text.
        /// </summary>
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Page number used by both list methods; see the paging formulas on the backing fields.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Rows per page; a value of 0 gives BeginIndex 1 and EndIndex 0 for every page.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public string FlowStyleID { get; set; }
        public string Keyword { get; set; }
        public string ContactPhone { get; set; }
        /// <summary>
        /// Selects one of the preset filter combinations 0 to 7 in GetServices and
        /// GetServicesWithLevel; any other value leaves the filter properties exactly as the caller
        /// set them.
        /// </summary>
        public int QueryType { get; set; }
        /// <summary>
        /// handleUserID and handledepartmentId are strings but are passed as Int parameters to
        /// Services_SearchServicePaging.
        /// </summary>
        public string handleUserID { get; set; }
        public string handledepartmentId { get; set; }
        public string ServiceLevel { get; set; }
        /// <summary>
        /// IsHold and FollowState are sent only by GetServices, not by GetServicesWithLevel.
        /// </summary>
        public int IsHold { get; set; }
        public int FollowState { get; set; }

        /// <summary>
        /// 根据子过程ID获取父过程ID
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public int GetSubProgressID(int ProgressID)
        {
            // Asks the workflow library for the related progress ID using the text form of
            // ProgressID; the long it returns is narrowed with Convert.ToInt32, which throws
            // OverflowException if it exceeds the Int32 range.
            WorkFlowLib.WorkFlow lib = new WorkFlowLib.WorkFlow();
            long id = lib.getSubProgressID(ProgressID.ToString());
            return Convert.ToInt32(id);
        }

        /// <summary>
        /// 获取工作流的子过程
        /// </summary>
        /// <param name="ProgressID"></param>
        public NSList<WF_SubProgressE> GetSubProgressList(int ProgressID)
        {
            // Takes a progress ID directly and returns the library's sub-progress rows unchanged;
            // the long overload further down starts from a ticket ID and also rewrites Advice and
            // adds a Description column.
            WorkFlowLib.WorkFlow lib = new WorkFlowLib.WorkFlow();
            DataTable dtSource = lib.findSubProgress(ProgressID.ToString());

            NSList<WF_SubProgressE> subProgressList = new NSList<WF_SubProgressE>(dtSource);
            return subProgressList;
        }

        /// <summary>
        /// 创建一个报事
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData CreateOneServices(List<ServiceRepairE> o)
        {
            // The response starts as success code "0000"; it is replaced only by the catch blocks.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                // 创建服务
                List<object> newIDs = new List<object>();
                // Tickets are saved one at a time in list order; the first exception ends the
                // loop, tickets saved before it stay saved, and the response then carries only the
                // error.
                for (int i = 0, j = o.Count; i < j; i++)
                {
                    // Each SaveServices result (a ServiceEntity holding the stored row and
                    // message) is collected so the caller receives one entry per input in the same
                    // order.
                    newIDs.Add(SaveServices(o[i]));
                }
                rd.Record = newIDs;
            }
            catch (NewServerException ex)
            {
                // NewServerException keeps its own numeric code; for example the step-conflict
                // check in SaveServices throws code -201, which becomes response code "-201".
                rd = new ResponseData(PublicFuction.CNullToStr(ex.Code), ex.Error);
                return rd;
            }
            catch (Exception e)
            {
                // Every other exception is reported under the fixed code "-100" with its message
                // appended.
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }

        // 获取事务所在项目
        public long GetPrecinctID(long HouseID)
        {
            // House ID 0 returns 0 without querying the database.
            if (HouseID == 0) return 0;

            // Drops the first character of AncestorID, appends the house's own ID, and lets
            // dbo.Get_StrArrayStrOfIndex pick the element at index 2 of that '|'-separated path;
            // the house ID is passed as a BigInt parameter.
            string sql = @"select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) from CRM_HouseInfo WITH(NOLOCK) where ID =@HouseID ";
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, HouseID);
            DataSource.Query(sql, param, dt);
            // No matching house yields 0; otherwise the first cell is converted with CNullToInt64,
            // which also handles a NULL result.
            if (dt == null || dt.Rows.Count == 0) return 0;
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }


        /// <summary>
        /// 更新报事信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData EditServices(ServiceRepairE o)
        {
            // Wraps EditServicesAction; any exception, including the validation errors from
            // DealEditServices, becomes code "-100" with the message.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                // 创建服务
                EditServicesAction(o);
            }
            catch (Exception e)
            {
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }

        /// <summary>
        /// 转LS回访
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData TransferToLS(ServiceLib.Entity.SR_Service_TransferLS_APP o)
        {
            // Checks run in the order ID, Reason, UserID; the first failing check returns "-100"
            // with its own message and nothing is sent.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                // Only after all three checks pass does AppTransferToLS copy every public property
                // of the request into a Hashtable for ServiceLib.
                if (o.ID <= 0)
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的ID值！");
                    return rd;
                }

                if (string.IsNullOrEmpty(o.Reason))
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：Reason为空，请输入转出原因！");
                    return rd;
                }

                if (o.UserID <= 0)
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的UserID值！");
                    return rd;
                }

                // 创建服务
                AppTransferToLS(o);
            }
            catch (Exception e)
            {
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }

        /// <summary>
        /// 从LS回访取消
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData RefreshServiceStateFromLS(ServiceLib.Entity.SR_Service_ServiceState_LS o)
        {
            // At least one identifier is required: a positive ServiceID, or a non-empty
            // ServiceCode when the ID is 0 or negative.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                if (o.ServiceID <= 0 && string.IsNullOrEmpty(o.ServiceCode))
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的ServiceID或ServiceCode值！");
                    return rd;
                }

                // ServiceState is tested for null only, so any non-null value is passed on.
                if (o.ServiceState == null)
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的ServiceState值！");
                    return rd;
                }

                // The string overload of VerifyServiceState only checks that a matching
                // SR_Services row exists, by ID when it is positive and otherwise by ServicesID;
                // when none matches, the request is rejected.
                if (VerifyServiceState(o.ServiceID, o.ServiceCode))
                {
                    SyncServiceStateFromLS(o);
                }
                else
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：本单不是由示例系统转来的！");
                    return rd;
                }
            }
            catch (Exception e)
            {
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }

        /// <summary>
        /// 从LS转回
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData TransferFromLS(ServiceLib.Entity.SR_Service_BackFrom_LS o)
        {
            // Same validation pattern as TransferToLS: ServiceID and then Reason are checked
            // before anything touches the database.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                if (o.ServiceID <= 0)
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的ServiceID值！");
                    return rd;
                }

                // After this check the integer overload of VerifyServiceState requires the ticket
                // to currently have ServiceState 13; any other state, or an unknown ID, returns
                // "-100".
                if (string.IsNullOrEmpty(o.Reason))
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：Reason为空，请输入转回原因！");
                    return rd;
                }

                // 创建服务
                if (VerifyServiceState(o.ServiceID, 13))
                {
                    InterFaceTransferFromLS(o);
                }
                else
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：本单不是由示例系统转来的！");
                    return rd;
                }
            }
            catch (Exception e)
            {
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }

        /// <summary>
        /// 从集团回退
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData TransferFromGX(ServiceLib.Entity.SR_Service_BackFrom_GX o)
        {
            // Mirrors TransferFromLS, including the ServiceState 13 requirement, but calls
            // InterFaceTransferFromGX and reports a different rejection text.
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                if (o.ServiceID <= 0)
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：请输入正确的ServiceID值！");
                    return rd;
                }

                if (string.IsNullOrEmpty(o.Reason))
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：Reason为空，请输入转回原因！");
                    return rd;
                }

                // 创建服务
                if (VerifyServiceState(o.ServiceID, 13))
                {
                    InterFaceTransferFromGX(o);
                }
                else
                {
                    rd = new ResponseData("-100", "提交失败!详细原因：工单ID不正确或工单已退回！");
                    return rd;
                }
            }
            catch (Exception e)
            {
                rd = new ResponseData("-100", "提交失败!详细原因：" + e.Message);
                return rd;
            }
            return rd;
        }


        /// <summary>
        /// 报事报销
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData ScrapService(ScrapService o)
        {
            // Unlike the other wrappers, failures here use code "4000".
            ResponseData rd = new ResponseData("0000", "处理成功");
            try
            {
                // Validation runs first, so Cancel is never reached for a missing or unknown
                // WyServiceID.
                DealScrapService(o);
                UpdateScrapServiceAction(o);

            }
            catch (Exception e)
            {
                rd = new ResponseData("4000", "处理失败!详细原因：" + e.Message);
            }
            return rd;
        }

        /// <summary>
        /// 更新报报废
        /// </summary>
        /// <param name="o"></param>
        public void UpdateScrapServiceAction(ScrapService o)
        {
            // Cancels through ServiceLib with the session user and the current time as the
            // operator and timestamp.
            ServiceLib.Service service = new Service();

            ReturnCode rc = service.Cancel(o.WyServiceID, o.Reason, SystemUsers.UserID, DateTime.Now);

            // A negative Code is turned into an exception carrying rc.Message, which ScrapService
            // converts into its "4000" response.
            if (rc.Code < 0)
                throw new Exception(rc.Message);
        }

        /// <summary>
        /// 处理报废
        /// </summary>
        /// <param name="e"></param>
        private void DealScrapService(ScrapService e)
        {
            // The negated comparison rejects both 0 and negative IDs.
            if (!(e.WyServiceID > 0))
            {
                throw new Exception("报事ID不能为空！");
            }

            // A null or empty result from Service.Get means the ticket does not exist.
            DataTable dt = new ServiceLib.Service().Get(e.WyServiceID);
            if (dt == null || dt.Rows.Count == 0)
            {
                throw new Exception("没有找到对应报事ID的信息！");
            }

        }

        /// <summary>
        /// 根据报事ID获取流程过程ID
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        private int GetProgressID(long BusinessID)
        {
            // Looks up the workflow progress for a ticket; the ID is appended to the SQL text as a
            // number, and when no row matches the method returns 0.
            string sql = "select ProgressID from WF_MainProgress with(nolock) where BusinessID = " + BusinessID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            int progressID = 0;
            if (dt.Rows.Count > 0)
            {
                progressID = PublicFuction.CNullToInt(dt.Rows[0]["ProgressID"]);
            }
            return progressID;
        }

        /// <summary>
        /// 获取报事的调度说明、现场情况及客户意见
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        private DataTable GetDescription(long BusinessID)
        {
            // The left join keeps the ticket row even without feedback, and isnull turns missing
            // values into empty strings; if several feedback rows exist, callers read only the
            // first row.
            string sql = " select isnull(DispatchingRemark,'') DispatchingRemark,isnull(SpotCircs,'') SpotCircs,isnull(CustomerIdea,'') CustomerIdea from  SR_Services a  with(nolock) left join SR_Feedback b with(nolock) on a.ID=b.ServiceID where a.ID=" + BusinessID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 提交下一步
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="FlowID"></param>
        /// <param name="StepID"></param>
        /// <param name="Advice"></param>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public ReturnCode SubmitToNextStep(int ProgressID, int FlowID, int StepID, string Advice, long BusinessID)
        {
            // Defaults used when the step has no usable action row: jump to step 2 with action 2.
            int nextStepID = 2;
            int actionID = 2;
            ReturnCode rc = new ReturnCode();
            // Code 100 signals success; the catch block replaces it with -1.
            rc.Code = 100;
            try
            {
                // Picks one routing action for the step by priority: ActionFlag 2 or 3, then
                // ActionFlag 1 jumping to step 4, then any ActionFlag 1, then ActionFlag 4 jumping
                // to step 4, then any ActionFlag 4; the first row of the first non-empty class
                // wins.
                DataTable actions = new WorkFlowLib.WorkFlow().GetActionsByFlowIDAndStepID(FlowID, StepID);
                if (actions != null && actions.Rows.Count > 0)
                {
                    DataRow[] arr = null;
                    DataRow jumpAction = null;
                    // This ordering differs from the private GetActionsByFlowIDAndStepID: with
                    // actions {ActionFlag 1 JumpStep 3, ActionFlag 4 JumpStep 4}, this method
                    // takes the flag-1 row while the private one takes the flag-4 row.
                    arr = actions.Select(" ActionFlag=2 or ActionFlag = 3");
                    if (arr != null && arr.Length > 0)
                    {
                        jumpAction = arr[0];
                    }
                    else
                    {
                        arr = actions.Select(" ActionFlag=1 and JumpStep=4");
                        if (arr != null && arr.Length > 0)
                        {
                            jumpAction = arr[0];
                        }
                        else
                        {
                            arr = actions.Select(" ActionFlag=1");
                            if (arr != null && arr.Length > 0)
                            {
                                jumpAction = arr[0];
                            }
                            else
                            {
                                arr = actions.Select(" ActionFlag=4 and JumpStep=4");
                                if (arr != null && arr.Length > 0)
                                {
                                    jumpAction = arr[0];
                                }
                                else
                                {
                                    arr = actions.Select(" ActionFlag=4");
                                    if (arr != null && arr.Length > 0)
                                    {
                                        jumpAction = arr[0];
                                    }
                                }
                            }
                        }
                    }
                    // When no class matched, nextStepID and actionID keep their defaults of 2.
                    if (jumpAction != null)
                    {
                        nextStepID = PublicFuction.CNullToInt(jumpAction["JumpStep"]);
                        actionID = PublicFuction.CNullToInt(jumpAction["ActionId"]);
                    }
                }

                // findPanel returns the step's InterfaceID list as comma-separated text; the code
                // "5" causes UpdateServiceInfo to run before the workflow action, and the
                // exact-token match means "15" does not count as "5".
                string interfaceID = new WorkFlowLib.WorkFlowStep().findPanel(FlowID.ToString(), StepID.ToString());
                if (IsInInterface(interfaceID.Split(','), "5"))
                {
                    UpdateServiceInfo(BusinessID);
                }

                // The filter and sort select the newest sub-progress (highest subProgressId)
                // recorded for this progress, flow and step.
                string where = "progressId = " + ProgressID + " and flowId = " + FlowID + " and stepId = " + StepID;
                string order = "progressId, subProgressId  DESC";
                COSystemLib.Entities.Workflow.ESubProgress subProgress = COSystemLib.Business.Runtime.GetFactory().GetObject(typeof(COSystemLib.Entities.Workflow.ESubProgress), where, order) as COSystemLib.Entities.Workflow.ESubProgress;
                // The Activity is saved first when it has no stored row and is then read back, so
                // doAction runs on the stored state.
                Activity activity = new Activity(subProgress);
                if (!activity.IsPersistent)
                {
                    activity.save();
                }
                activity.read();

                // The advice text and the session user are recorded with the action.
                EInformation info = new EInformation();
                info.Advice = Advice;
                info.UserId = SystemUsers.UserID;
                activity.CurrProgress.doAction(activity, actionID, info);

                // Adds progress users for the chosen next step; this overload passes no explicit
                // user list.
                new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, FlowID, nextStepID);
            }
            catch (Exception ex)
            {
                // Errors are returned in rc with Code -1 and are not rethrown, unlike the private
                // SubmitToNextStep overload used by SaveServices.
                rc.Code = -1;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// 添加一个维修保养事务
        /// </summary>
        /// <param name="e"></param>
        public ServiceEntity SaveServices(ServiceRepairE e)
        {
            // The returned entity is filled from the stored ticket at the end of either branch;
            // its Message may already come from an upgrade step.
            ServiceEntity result = new ServiceEntity();
            // A positive ServiceID marks an edit of an existing ticket: it is copied into
            // BusinessID, and BusinessID > 0 later selects the update branch instead of the insert
            // branch (ServiceID 123 gives BusinessID 123 and the update path).
            e.BusinessID = e.ServiceID > 0 ? e.ServiceID : e.BusinessID;
            #region 设备升级
            // 无设备报修升级
            if (PublicFuction.CNullToInt64(e.WyglEquipID) == 0 && (e.UpgradeType == 1 || e.UpgradeType == 2))
            {
                // No equipment plus UpgradeType 1 or 2 upgrades the ticket itself; a null assignee
                // list becomes "0", the same default the three-argument UpgradeService overload
                // uses.
                e.UpgradeAssigners = e.UpgradeAssigners == null ? "0" : e.UpgradeAssigners;
                ReturnCode rt = UpgradeService(e.BusinessID, PublicFuction.CNullToInt(e.UpgradeServiceTypeID), e.UpgradeType, e.UpgradeAssigners);
                // A negative upgrade result aborts the whole save with its Summary; on success the
                // upgrade message is kept for the result.
                if (rt.Code < 0)
                {
                    throw new Exception(rt.Summary);
                }
                else
                {
                    result.Message = rt.Message;
                }
            }
            // 设备升级至工程
            else if (e.WyglEquipID > 0 && e.UpgradeType == 1)
            {
                // With equipment, only UpgradeType 1 upgrades to the project flow; UpgradeType 2
                // with equipment triggers neither upgrade.
                ReturnCode rt = UpgradeProject(e.BusinessID);
                if (rt.Code < 0)
                {
                    throw new Exception(rt.Summary);
                }
                else
                {
                    result.Message = rt.Message;
                }
            }
            #endregion

            // 工程云：开关SR0025（用于确认是否启用新流程）
            int isNew = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "7"));

            // 工程云：如新流程开启时，可根据是否传入工程设备ID【WyGLEquipID】识别为工程，自动匹配工程流程和事务类型
            if (e.WyglEquipID > 0 && e.BusinessID == 0 && isNew == 1)
            {
                // 获取工程设备流程
                if (!(e.FlowID > 0))
                {
                    // That matching applies only to a new ticket (BusinessID 0) with an equipment
                    // ID; when the caller gave no FlowID, the project's first configured flow is
                    // used.
                    DataTable dtFlow = new ServiceLib.Mobile.Service().GetProjectFlowID(e.PrecinctID);

                    if (dtFlow.Rows.Count > 0)
                    {
                        e.FlowID = PublicFuction.CNullToInt(dtFlow.Rows[0]["FlowID"]);
                    }
                    else
                    {
                        // A new equipment ticket in a project without such a flow cannot be
                        // created.
                        throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", "未设置正确的工程报修流程"));
                    }
                }

                // 获取工程设备流程对应的服务类型（不存在时自动创建）
                DataTable dtType = new ServiceLib.Mobile.Service().GetProjectServiceTypeID();

                // The service type is replaced only when a row comes back; otherwise the caller's
                // ServiceTypeID stays.
                if (dtType.Rows.Count > 0)
                {
                    e.ServiceTypeID = PublicFuction.CNullToInt(dtType.Rows[0]["ServiceTypeID"]);
                }
            }

            // This instance is reused later for GetUpDateServiceHashtable and AddService.
            ServiceLib.Mobile.Service service = new ServiceLib.Mobile.Service();

            // The step comes from CurrStepID when it is positive, otherwise step 1.
            e.StepID = e.CurrStepID > 0 ? e.CurrStepID : 1;

            #region 添加绑定

            // When explicit handlers and a project are supplied, GetUserPower returns the handlers
            // lacking property rights there; any such row aborts the save and lists their names,
            // for example rows "A" and "B" give "...A,B无房产权限...".
            if (!string.IsNullOrEmpty(e.BindUsers) && e.PrecinctID != 0)
            {
                string UserNames = string.Empty;
                DataTable Dt = new ServiceLib.Mobile.Service().GetUserPower(e.BindUsers, e.PrecinctID);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    foreach (DataRow userRow in Dt.Rows)
                    {
                        UserNames += (PublicFuction.CNullToStr(userRow["UserName"]) + ",");
                    }
                    throw new Exception("创建失败," + UserNames.TrimEnd(',') + "无房产权限,请去设置中心设置相关人员的房产权限");
                }
            }

            #endregion



            // For a new ticket on a room (not the project itself), a group-level flow configured
            // for that room replaces FlowID when one exists.
            if (e.CustomerRoomID != 0 && e.PrecinctID != e.CustomerRoomID && e.BusinessID == 0)
            {
                //说明不是项目 获取项目对应的 集团流程是否有变化
                int GroupFlowID = new ServiceLib.Service().FindGroupRoomIdFlowID(e.StyleID, e.PrecinctID, e.CustomerRoomID);
                if (GroupFlowID > 0)
                    e.FlowID = GroupFlowID;
            }


            //如果customerType有值
            if (e.ServiceTypeID > 0 && e.BusinessID == 0)
            {
                // A positive FlowId on the ticket's service type overrides FlowID; because this
                // runs after the group lookup, the service-type flow wins when both exist.
                DataTable dt = new DataTable();
                string Sql = "select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=" + e.ServiceTypeID;
                DataSource.Query(Sql, null, dt);
                if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt64(dt.Rows[0]["FlowId"]) > 0)
                    e.FlowID = PublicFuction.CNullToInt(dt.Rows[0]["FlowId"]);
            }


            //获取InterfaceID
            e.InterfaceID = new WorkFlowLib.WorkFlowStep().findPanel(PublicFuction.CNullToStr(e.FlowID), PublicFuction.CNullToStr(e.StepID));

            // StepFlag and IsChoice start at 1 and 0 and are recalculated once the routing action
            // is known.
            e.StepFlag = 1;

            //IsChoice 服务受理状态=3 

            e.IsChoice = 0;

            //S问题单待回访问题 根据流程是否更改进行验证 如果报修类型不变，获取当前报事状态当前步骤替换后台获取步骤。避免退回原因后再次添加回访，前端用的第一个步骤出现数据异常
            if (e.ServiceID > 0)
            {
                // For an edit, the stored CurrentStep must equal the client's StepID; for example
                // a client that loaded the ticket at step 3 after someone else advanced it to 4
                // gets the -201 conflict error.
                string Sql1 = "select CurrentStep from WF_MainProgress WITH(NOLOCK) where BusinessID= " + e.ServiceID;
                DataTable dt1 = new DataTable();
                DataSource.Query(Sql1, null, dt1);
                if (dt1 != null && dt1.Rows.Count == 1)
                {
                    int i = PublicFuction.CNullToInt(dt1.Rows[0][0]);
                    if (e.StepID == i)
                    {
                        //验证通过 不做任何修改
                    }
                    else
                    {
                        //不通过抛出异常
                        throw new NewServerException("操作失败，与服务器数据冲突，请重新获取后再操作！", -201);
                    }
                }
                else
                {
                    // Zero or several progress rows for the ticket are also treated as a conflict
                    // with the same -201 code.
                    throw new NewServerException("操作失败，查询当前步骤信息出错,请重新获取后再操作！", -201);
                }
            }
            //E问题单

            if (e.FlowID == 0)
            {

                // When no flow is known yet, a short house name resolves project, room and room
                // name; otherwise a positive PrecinctID is required.
                if (PublicFuction.CNullToStr(e.HouseShortName) != "")
                {
                    DataTable dt = new ServiceLib.Service().getPrecinctIDbyShortName(e.HouseShortName);
                    if (dt.Rows.Count > 0)
                    {
                        //根据房屋名称获取对应的房产信息
                        e.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                        e.CustomerRoomID = PublicFuction.CNullToInt64(dt.Rows[0]["HouseID"]);
                        e.CustomerRoomName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                        // CheckCustomer matches the phone with LIKE; an empty name means no
                        // customer matched and one is created, otherwise the matched name becomes
                        // both CustomerName and ContactName (the lookup runs again for each use).
                        if (CheckCustomer(e.ContactPhone) == "")
                        {
                            AddCustomer(e);
                        }
                        else
                        {
                            e.CustomerName = CheckCustomer(e.ContactPhone);
                            e.ContactName = CheckCustomer(e.ContactPhone);
                        }
                    }
                    else
                    {
                        throw new Exception(string.Format("项目简称{0}未查询到对应房号！", e.HouseShortName));
                    }
                }
                else
                {
                    if (!(e.PrecinctID > 0))
                    {
                        // The shared connection route is cleared before each error exit so a route
                        // set for a project database does not remain active after the failed save.
                        DBAccessPageUrl.CONN_ROUTE.Clear();
                        throw new Exception("必须指定项目名称(ProjectName)或者提供项目编号(PrecinctID)！");

                    }
                }


                // The default flow is chosen from StyleID, the creator (or the session user when
                // CreateUserID is 0) and the project; 0 means no flow is configured and the error
                // text depends on whether a ProjectName was given.
                e.FlowID = new ServiceLib.Service().FindDefaultFlowID(e.StyleID, PublicFuction.CNullToInt(e.CreateUserID > 0 ? e.CreateUserID : SystemUsers.UserID), e.PrecinctID);
                if (e.FlowID == 0)
                {
                    if (!string.IsNullOrEmpty(e.ProjectName))
                    {
                        DBAccessPageUrl.CONN_ROUTE.Clear();
                        throw new Exception(string.Format("系统还未为项目{0}[{2}]指定流程！请到设置中心->流程管理中为{1}流程设置项目名称为{0}！", e.ProjectName, ServiceLib.Service.getflowTitle(e.StyleID), e.PrecinctID));
                    }

                    DBAccessPageUrl.CONN_ROUTE.Clear();
                    throw new Exception(string.Format("系统还未为项目编号为{0}的项目指定流程！请到设置中心->流程管理中为{1}流程设置项目编号为{0}的项目！", e.PrecinctID, ServiceLib.Service.getflowTitle(e.StyleID)));
                }
            }

            DataRow dr = null;
            // An explicit ActionId selects that exact action row; otherwise the flag-priority
            // search chooses one from IsDirectReply and ActionFlag.
            if (e.ActionId > 0)
            {
                dr = GetActionsByActionId(e.FlowID, e.StepID, e.ActionId);
            }
            else
            {
                dr = GetActionsByFlowIDAndStepID(e.FlowID, e.StepID, e.IsDirectReply, e.ActionFlag);
            }

            // When no action row matched, StepFlag, ActionFlag, ActionId, ActionName, NextStepID
            // and FixStepUserWay keep their incoming values.
            if (dr != null)
            {
                e.StepFlag = PublicFuction.CNullToInt64(dr["StepFlag"]);
                e.ActionFlag = PublicFuction.CNullToInt(dr["ActionFlag"]);
                e.ActionId = PublicFuction.CNullToInt(dr["ActionId"]);
                e.ActionName = PublicFuction.CNullToStr(dr["ActionName"]);
                e.NextStepID = PublicFuction.CNullToInt(dr["JumpStep"]);
                e.FixStepUserWay = PublicFuction.CNullToInt(dr["FixStepUserWay"]);
            }

            // Routing mode 4 sends the ticket to the operator's direct supervisor, so a "0" result
            // from GetSupervisorUserID stops the save before anything is written.
            if (e.FixStepUserWay == 4 && new ServiceLib.Mobile.Service().GetSupervisorUserID() == "0")
            {
                DBAccessPageUrl.CONN_ROUTE.Clear();
                throw new Exception("请在操作员职位关系中设置当前操作员的直属领导");
            }


            // ActionFlag defaults to 1; IsChoice becomes 1 only for StepFlag 1 or 2 combined with
            // ActionFlag 2, 3 or 4, for example StepFlag 2 with ActionFlag 3, while StepFlag 3
            // keeps IsChoice 0 and takes the StepFlag 3 branch in SubmitToNextStep.
            e.ActionFlag = e.ActionFlag > 0 ? e.ActionFlag : 1;
            if (e.StepFlag == 1 || e.StepFlag == 2)
            {
                if (e.ActionFlag == 2 || e.ActionFlag == 3 || e.ActionFlag == 4)
                {
                    e.IsChoice = 1;
                }
            }

            // The StepFlag default of 1 is applied after the IsChoice test, so a StepFlag of 0
            // never produces IsChoice 1.
            e.StepFlag = e.StepFlag > 0 ? e.StepFlag : 1;

            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                #region  派单-线上派单补充调度人ID及调度人姓名
                // Interface code "18" fills dispatch data and "20" fills the feedback-arrangement
                // data; both are matched as exact tokens of the list.
                string[] InterfaceList = e.InterfaceID.ToString().Split(',');

                if (IsInInterface(InterfaceList, "18"))
                {
                    #region 派单
                    DataTable order = new DataTable();

                    // Only the first ID in the comma-separated OrderUserID list is used to look up
                    // post and department.
                    if (PublicFuction.CNullToStr(e.OrderUserID).Length > 0)
                    {
                        long UserId = PublicFuction.CNullToInt64(
                        PublicFuction.CNullToStr(e.OrderUserID).Split(',')[0]);

                        order = new SystemUsers().Query(String.Format(" And A.UserID={0}", UserId)); ;
                    }

                    // The order entry is built only when exactly one user row is found; the
                    // dispatching user, name and date below are set in every case.
                    if (order != null && order.Rows.Count == 1)
                    {
                        OrderEntity orderEntity = new OrderEntity();
                        orderEntity.OrderUserID = PublicFuction.CNullToStr(e.OrderUserID);
                        orderEntity.OrderUserName = e.OrderUserName;
                        orderEntity.OrderPostID = PublicFuction.CNullToInt64(order.Rows[0]["Post"]);
                        orderEntity.OrderPostName = PublicFuction.CNullToStr(order.Rows[0]["PostName"]);
                        orderEntity.OrderDepartment = PublicFuction.CNullToInt64(order.Rows[0]["DepartmentID"]);
                        orderEntity.OrderDepartmentName = PublicFuction.CNullToStr(order.Rows[0]["DepartmentName"]);
                        orderEntity.FinishiTime = e.BaseFinishTime;
                        orderEntity.DispatchingTime = DateTime.Now;
                        orderEntity.Remark = e.DispatchingRemark;
                        e.OrderDepartment = orderEntity.OrderDepartment;
                        e.OrderDepartmentName = orderEntity.OrderDepartmentName;
                        e.OrderPostID = orderEntity.OrderPostID;
                        e.OrderPostName = orderEntity.OrderPostName;
                        //派单人调度人
                        e.Order = new List<OrderEntity>();
                        e.Order.Add(orderEntity);
                    }
                    // The dispatcher recorded is the current user, with the session user's name.
                    e.DispatchingUserID = e.CurrentUserID;
                    e.DispatchingUserName = SystemUsers.UserName;
                    e.DistributeDate = DateTime.Now;
                    #endregion
                }
                #endregion

                #region 安排回访
                // Feedback-arrangement time and user are stamped with the current user.
                if (IsInInterface(InterfaceList, "20"))
                {
                    e.FeedBackArrangeDateTime = DateTime.Now;
                    e.FeedBackArrangeUserID = e.CurrentUserID;
                    e.FeedBackArrangeUserName = SystemUsers.UserName;
                }
                #endregion
            }
            //1.插入数据
            if (e.BusinessID > 0)
            {
                #region 判断是否有编辑项目

                // The update path sets ID from ServiceID, so DealEditServices needs ServiceID > 0
                // and a stored row; it also back-fills dispatch fields and loads MergeID.
                e.ID = e.ServiceID;
                DealEditServices(ref e);
                #endregion

                // The current user is recorded as the back-order user on every update.
                e.BackOrderUserID = e.CurrentUserID.ToString();
                e.BackOrderUserName = SystemUsers.UserName;

                // The update columns are built from the entity by ServiceLib and written to the
                // ticket identified by BusinessID.
                Hashtable htUpdate = service.GetUpDateServiceHashtable(e);
                ReturnCode rs = new ServiceLib.Service().UpdateService(e.BusinessID, htUpdate);
                // The feedback result starts as success (100) so that steps without interface "9"
                // pass the combined check below.
                ReturnCode rsFeedBack = new ReturnCode();
                rsFeedBack.Code = 100;

                if (e.InterfaceID != null && e.InterfaceID != "")
                {
                    string[] InterfaceIDList = e.InterfaceID.ToString().Split(',');
                    // Interface code "9" inserts a feedback record for the ticket; its Mode comes
                    // from system parameter 602067/6, and the remaining reason and description
                    // fields are fixed at 0 or empty.
                    if (IsInInterface(InterfaceIDList, "9"))
                    {
                        #region 评价
                        ServiceLib.Entity.FeedBackEntity fbE = new ServiceLib.Entity.FeedBackEntity();
                        fbE.ID = PublicFuction.CNullToInt64(e.LastFeedBackID);
                        fbE.BusinessID = PublicFuction.CNullToInt64(e.BusinessID);
                        fbE.ProgressID = PublicFuction.CNullToInt64(e.ProgressID);
                        fbE.Mode = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("602067", "6"));
                        fbE.BackUserID = PublicFuction.CNullToInt64(e.FeedBackUserID);
                        fbE.BackDate = DateTime.Now;
                        fbE.BackResult = PublicFuction.CNullToInt(e.BackResult);
                        fbE.BackResultValue = 0;
                        fbE.Satisfaction = PublicFuction.CNullToInt(e.Satisfaction);
                        fbE.SatisfactionReason = 0;
                        fbE.BackDescription = "";
                        fbE.CustomerIdea = PublicFuction.CNullToStr(e.CustomerIdea);
                        fbE.Timeliness = PublicFuction.CNullToStr(e.Timeliness);
                        fbE.CreateUserID = e.CurrentUserID;
                        fbE.Attitude = PublicFuction.CNullToInt(e.Attitude);
                        rsFeedBack = new ServiceLib.Mobile.Service().FeedBackInsert(fbE);
                        #endregion
                    }

                }
                // The workflow advances only when both the update and the optional feedback insert
                // returned positive codes.
                if (rs.Code > 0 && rsFeedBack.Code > 0)
                {
                    try
                    {
                        #region 提交下一步
                        // The progress ID is reloaded from WF_MainProgress before submitting,
                        // replacing any value the caller sent.
                        e.ProgressID = this.GetProgressID(e.BusinessID);
                        SubmitToNextStep(e);
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        DBAccessPageUrl.CONN_ROUTE.Clear();

                        throw new Exception(string.Format("创建失败,流程异常！\n详细错误：{0}", ex.Message));
                    }

                    #region 取Progressid、ServiceId以便返回数据                        
                    // The stored ticket is reloaded to fill the result, then the IDs are swapped:
                    // BusinessID receives the database row ID and ID receives e.ID (the caller's
                    // ServiceID).
                    DataTable dt = new ServiceLib.Service().findbyID(e.BusinessID);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        result.FillPropertyValueAuto<ServiceEntity>(dt.Rows[0], result);
                        // When the stored row carries no message, the message produced by
                        // SubmitToNextStep or the upgrade is used.
                        if (PublicFuction.CNullToStr(result.Message) == "") result.Message = e.Message;
                        result.BusinessID = result.ID;
                        result.ID = e.ID;
                    }
                    #endregion

                    DBAccessPageUrl.CONN_ROUTE.Clear();
                }
                else
                {
                    // The error text uses the feedback summary when the update itself succeeded,
                    // otherwise the update summary.
                    DBAccessPageUrl.CONN_ROUTE.Clear();
                    throw new Exception(string.Format("提交失败！\n详细错误：{0}", rs.Code > 0 ? rsFeedBack.Summary : rs.Summary));
                }

                // The route is cleared on the success path as well, before the result is returned.
                DBAccessPageUrl.CONN_ROUTE.Clear();
                return result;

            }//编辑项目完成
            else
            {
                #region 增加项目
                // DealServices validates the new ticket and fills defaults, including contact,
                // flow, service type, level, dates and attachments, before AddService writes it.
                DealServices(ref e);

                //向SR_Services表插入数据
                e.BusinessID = service.AddService(e);
                // A new ID of 0 or below skips flow creation, and the method returns the empty
                // result without raising an error.
                if (e.BusinessID > 0)
                {
                    try
                    {
                        // System parameter 772301/8 holds a comma-separated list of source codes;
                        // the appended comma keeps the split working for a single value, and
                        // e.Sources must equal one entry exactly (company 229 with source "7" also
                        // qualifies).
                        string[] InterfaceIDList = (new SystemParamValue().getParamValue("772301", "8") + ",").Split(',');
                        if (IsInInterface(InterfaceIDList, e.Sources) || (e.Sources == "7" && SystemCompany.Company.CompanyID == 229))
                        {
                            // For listed sources, parameter 772301/4 equal to 1 decides whether
                            // the flow starts with the creator at step 1 and is submitted at once,
                            // or starts with the step-1 handlers assigned and is left for them to
                            // act on.
                            bool NeedSubmit = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("772301", "4"))==1 ? true : false;
                            // The progress ID returned by StartFlow is stored on the entity
                            // because SubmitToNextStep locates the Activity through it.
                            e.ProgressID = StartFlow(e.FlowID.ToString(), e.BusinessID, e.CurrentUserID, e.StepID.ToString(), e.Title, NeedSubmit, e.CustomerRoomID, e.PrecinctID, e.BindUsers);
                            if(NeedSubmit)  SubmitToNextStep(e);
                        }
                        else
                        {
                            // All other sources start the flow with the creator at step 1 and no
                            // preset handlers, then submit immediately.
                            e.ProgressID = StartFlow(e.FlowID.ToString(), e.BusinessID, e.CurrentUserID, e.StepID.ToString(), e.Title, true, e.CustomerRoomID, e.PrecinctID, "");  //流程完全
                            SubmitToNextStep(e);
                        }
                    }
                    catch (Exception ex)
                    {
                        // At this point the ticket row already exists, so the message tells the
                        // caller that only the flow creation failed.
                        DBAccessPageUrl.CONN_ROUTE.Clear();

                        throw new Exception(string.Format("事务已经受理，但是创相关流程时出错！\n详细错误：{0}", ex.Message));
                    }

                    #region 取Progressid、ServiceId以便返回数据
                    // As in the update branch, the stored row is reloaded and BusinessID and ID
                    // are swapped in the result.
                    DataTable dt = new ServiceLib.Service().findbyID(e.BusinessID);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        result.FillPropertyValueAuto<ServiceEntity>(dt.Rows[0], result);
                        result.BusinessID = result.ID;
                        result.ID = e.ID;
                        if (PublicFuction.CNullToStr(result.Message) == "") result.Message = e.Message;
                    }
                    #endregion

                    DBAccessPageUrl.CONN_ROUTE.Clear();
                }
                // The route is cleared even when AddService returned no ID.
                DBAccessPageUrl.CONN_ROUTE.Clear();
                return result;
                #endregion


            }

        }

        #region ------ 重写方法 增加下一步所有相关人 ------ 
        /// <summary>
        /// Chooses the routing action for a new or edited ticket when no ActionId was given;
        /// returns null when the step has no actions or the direct-reply search finds nothing.
        /// </summary>
        private DataRow GetActionsByFlowIDAndStepID(int FlowID, int StepID, int IsDirectReply, int ActionFlag)
        {
            #region 根据入参舍取路由类型

            WorkFlowLib.WorkFlow WL = new WorkFlowLib.WorkFlow();

            // null is returned when no action class matches.
            DataRow JumpAction = null;

            // Every action configured for the flow step is loaded and filtered in memory with
            // DataTable.Select.
            DataTable Actions = WL.GetActionsByFlowIDAndStepID(FlowID, StepID);

            // An empty or missing action table skips all searches.
            if (Actions != null && Actions.Rows.Count > 0)
            {
                DataRow[] arr = null;

                //手机端暂存操作
                if (ActionFlag == 1)
                {
                    // ActionFlag 1 from the caller marks a save-for-later request: a flag-1 action
                    // jumping to step 3 is preferred.
                    arr = Actions.Select(" ActionFlag=1 and JumpStep=3 ");
                    if (arr != null && arr.Length > 0)
                    {
                        JumpAction = arr[0];
                    }
                    else
                    {
                        // Otherwise any flag-1 action not jumping to step 4 is accepted.
                        arr = Actions.Select(" ActionFlag=1 and JumpStep<>4 ");
                        if (arr != null && arr.Length > 0)
                        {
                            JumpAction = arr[0];
                        }
                        else
                        {
                            // A save-for-later request on a step with no such action is rejected
                            // instead of falling back to another action.
                            throw new Exception("当前步骤没有暂存权限!");
                        }
                    }
                }
                else
                {
                    // A direct reply accepts only an ActionFlag 5 action and returns null when
                    // none exists.
                    if (IsDirectReply == 1)
                    {
                        // The first flag-5 row wins when several exist.
                        arr = Actions.Select(" ActionFlag=5");
                        if (arr != null && arr.Length > 0)
                        {
                            JumpAction = arr[0];
                        }
                    }
                    else
                    {
                        // The normal priority is ActionFlag 2 or 3, then flag 1 jumping to 4, flag
                        // 4 jumping to 4, any flag 4, any flag 5, and finally any flag 1; for
                        // example actions {ActionFlag 1 JumpStep 4, ActionFlag 4 JumpStep 5} yield
                        // the flag-1 row.
                        arr = Actions.Select(" ActionFlag=2 or ActionFlag = 3");
                        if (arr != null && arr.Length > 0)
                        {
                            JumpAction = arr[0];
                        }
                        else
                        {
                            // Flag 1 counts at this level only when it jumps to step 4.
                            arr = Actions.Select(" ActionFlag=1 and JumpStep=4");
                            if (arr != null && arr.Length > 0)
                            {
                                JumpAction = arr[0];
                            }
                            else
                            {
                                // Flag 4 jumping to step 4 is preferred over other flag-4 actions.
                                arr = Actions.Select(" ActionFlag=4 and JumpStep=4");
                                if (arr != null && arr.Length > 0)
                                {
                                    JumpAction = arr[0];
                                }
                                else
                                {
                                    // Any remaining flag-4 action comes next.
                                    arr = Actions.Select(" ActionFlag=4");
                                    if (arr != null && arr.Length > 0)
                                    {
                                        JumpAction = arr[0];
                                    }
                                    else
                                    {
                                        // Flag 5 is tried only after all flag 2, 3 and 4 options
                                        // are exhausted.
                                        arr = Actions.Select(" ActionFlag=5");
                                        if (arr != null && arr.Length > 0)
                                        {
                                            JumpAction = arr[0];
                                        }
                                        else
                                        {
                                            // Any flag-1 action is the last resort.
                                            arr = Actions.Select(" ActionFlag=1");
                                            if (arr != null && arr.Length > 0)
                                            {
                                                JumpAction = arr[0];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The first row of the winning class is returned, so the table's row order decides
            // ties.
            return JumpAction;
            #endregion
        }

        /// <summary>
        /// 根据ActionID获取对应步骤对应路由的
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="StepID"></param>
        /// <param name="ActionId"></param>
        /// <returns></returns>
        private DataRow GetActionsByActionId(int FlowID, int StepID, long ActionId)
        {
            // Looks up one action by ID within the given flow step; an ID belonging to another
            // step gives null.
            WorkFlowLib.WorkFlow WL = new WorkFlowLib.WorkFlow();

            DataRow JumpAction = null;

            DataTable Actions = WL.GetActionsByFlowIDAndStepID(FlowID, StepID);

            if (Actions != null && Actions.Rows.Count > 0)
            {
                DataRow[] arr = null;
                // The ID is a long and is inserted into the Select filter as a number.
                arr = Actions.Select(" ActionId=" + ActionId);
                if (arr != null && arr.Length > 0)
                {
                    JumpAction = arr[0];
                }
            }
            // null when the step has no actions or none carries this ActionId.
            return JumpAction;
        }
        #endregion

        /// <summary>
        /// 提交下一步
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private ReturnCode SubmitToNextStep(ServiceRepairE e)
        {
            // The one-argument form passes false, so a missing NextStepID falls back to step 3.
            return SubmitToNextStep(e, false);
        }
        /// <summary>
        /// Performs the workflow action for a saved ticket, assigns handlers to the next step
        /// according to FixStepUserWay, and applies interface-driven side effects; errors propagate
        /// to the caller.
        /// </summary>
        private ReturnCode SubmitToNextStep(ServiceRepairE e, bool isskip)
        {
            // With isskip true the fallback next step is 2 instead of 3; a positive NextStepID is
            // kept either way.
            if (isskip)
            {
                e.NextStepID = e.NextStepID > 0 ? e.NextStepID : 2;//下一个处理人
            }
            else
            {
                e.NextStepID = e.NextStepID > 0 ? e.NextStepID : 3;//下一个处理人
            }

            // The action defaults to 2, and a negative FixStepUserWay is treated as 0.
            e.ActionId = (e.ActionId > 0 ? e.ActionId : 2);  //同意
            e.FixStepUserWay = (e.FixStepUserWay >= 0 ? e.FixStepUserWay : 0);
            ReturnCode rc = new ReturnCode();
            //处理WF操作步骤
            WorkFlowLib.WorkFlow wl = new WorkFlowLib.WorkFlow();
            ServiceLib.Mobile.Service service = new ServiceLib.Mobile.Service();
            rc.Code = 100;

            Activity activity = null;
            EInformation info = new EInformation();
            try
            {
                // The Activity is found by progress, flow and current step, saved when it has no
                // stored row, then read before the action runs.
                activity = ServiceLib.Mobile.Service.GetActivity(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), PublicFuction.CNullToInt64(e.StepID));
                if (!activity.IsPersistent)
                {
                    activity.save();
                }
                activity.read();

                // The advice text is used only when it is longer than one character; a single
                // character such as "." is replaced by the action's name.
                info.Advice = PublicFuction.CNullToStr(e.Advice).Length > 1 ? e.Advice : e.ActionName;
                // The workflow records the ticket's current user as the actor, not the session
                // user.
                info.UserId = e.CurrentUserID;

                // IsChoice 1 (set in SaveServices for StepFlag 1 or 2 with ActionFlag 2, 3 or 4)
                // runs the action and then assigns users to the next step.
                if (e.IsChoice == 1)//对应科室必填
                {

                    activity.CurrProgress.doAction(activity, e.ActionId, info);



                    #region 添加下一步骤的操作员
                    // Only a null BindUsers is filled with every handler of the next step; an
                    // empty string is kept as it is.
                    if (e.BindUsers == null)
                    {
                        e.BindUsers = this.GetALLProcessUser(e.FlowID.ToString(), e.NextStepID.ToString(), e.CustomerRoomID.ToString(), e.PrecinctID.ToString(), 0);
                    }
                    // FixStepUserWay selects how the next step's users are chosen; values outside
                    // 0 to 6 insert no users.
                    switch (e.FixStepUserWay)
                    {
                        // Modes 0 and 1 insert the BindUsers list as it stands.
                        case 0: //界面服务端执行                            
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), (PublicFuction.CNullToInt64(e.FlowID)), e.NextStepID, e.BindUsers);
                            break;
                        case 1:
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                        // Mode 2 replaces the list with the first handler found for the room and
                        // step.
                        case 2: //当前房间下属责任人                            
                            e.BindUsers = this.GetALLProcessUser(e.FlowID.ToString(), e.NextStepID.ToString(), e.CustomerRoomID.ToString(), e.PrecinctID.ToString(), 1);
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                        // Mode 3 uses the room's relation users only when parameter 60203006/27 is
                        // "1" and the next step is the flow's highest step (mStepId); otherwise it
                        // falls back to all step handlers.
                        case 3: //客户关系在新流程中才看到的相关责任人
                            // isNew is true only when the parameter text is exactly "1".
                            bool isNew = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("60203006", "27")) == "1" ? true : false;

                            DataTable dtStep = new DataTable();

                            if (isNew)
                                dtStep = new ServiceLib.Service().GetMaxStepAction(e.FlowID);

                            if (isNew && dtStep != null && dtStep.Rows.Count > 0 && PublicFuction.CNullToInt(dtStep.Rows[0]["mStepId"]) == e.NextStepID)
                            {
                                DataTable dt = new DataTable();
                                ParameterList paramLists = new ParameterList();
                                paramLists.addParameter("@CustomerRoomID", System.Data.SqlDbType.BigInt, 8, e.CustomerRoomID);
                                // Sr_GetRelationByRoomId is called with the room ID as a BigInt
                                // parameter.
                                DataSource.RunProc("Sr_GetRelationByRoomId", paramLists, dt);
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    // The relation user IDs are joined with commas; for example
                                    // rows 11 and 12 give "11,12" after the trailing comma is
                                    // trimmed.
                                    e.BindUsers = string.Empty;
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        e.BindUsers += (dt.Rows[i]["RelationUserID"] + ",");
                                    }
                                    e.BindUsers = e.BindUsers.TrimEnd(',');
                                }
                                else
                                {
                                    // With no relation rows, all handlers of the next step are
                                    // used.
                                    e.BindUsers = this.GetALLProcessUser(e.FlowID.ToString(), e.NextStepID.ToString(), e.CustomerRoomID.ToString(), e.PrecinctID.ToString(), 0);
                                }
                            }
                            else
                            {
                                e.BindUsers = this.GetALLProcessUser(e.FlowID.ToString(), e.NextStepID.ToString(), e.CustomerRoomID.ToString(), e.PrecinctID.ToString(), 0);
                            }
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                        // Mode 4 routes to the operator's direct supervisor, which SaveServices
                        // has already checked is not "0".
                        case 4: //直属领导
                            e.BindUsers = new ServiceLib.Mobile.Service().GetSupervisorUserID();
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                        // Mode 5 routes back to the reception user.
                        case 5://接单人
                            e.BindUsers = PublicFuction.CNullToStr(e.ReceptionUserID);
                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                        // Mode 6 keeps a supplied list and otherwise uses the users configured for
                        // the PaymentType.
                        case 6://财务缴款人
                            if (string.IsNullOrEmpty(e.BindUsers))
                                e.BindUsers = new ServiceLib.Mobile.Service().GetPaymentTypeUserID(e.PaymentType);

                            wl.WF_ProgressUserInsert(PublicFuction.CNullToInt64(e.ProgressID), PublicFuction.CNullToInt64(e.FlowID), e.NextStepID, e.BindUsers);
                            break;
                    }
                    #endregion

                    #region 固化接口，具体说明见文档
                    // Relies on InterfaceID being non-null; SaveServices fills it from findPanel
                    // before calling here.
                    string[] InterfaceIDList = e.InterfaceID.ToString().Split(',');

                    #region 生成回访
                    // A feedback record is generated only for ServiceKind 1 when the step carries
                    // code 15, 16 or 17 (or 1 with StyleID "W") and parameter 60203006/44 is 0;
                    // the message then reports the internal ticket as finished.
                    if (e.ServiceKind == 1 &&
                        (IsInInterface(InterfaceIDList, "15") ||
                        IsInInterface(InterfaceIDList, "16") ||
                        IsInInterface(InterfaceIDList, "17") ||
                        (IsInInterface(InterfaceIDList, "1") && e.StyleID == "W")) && //投诉报修
                        PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "44")) == 0) //是否内部报事处理完成进入回访
                    {
                        new ServiceLib.Mobile.Service().FeedBackFromApp(PublicFuction.CNullToInt(e.BusinessID));
                        e.Message = "内部报事已完成";
                    }
                    #endregion
                    #region 多步骤提示语
                    else if (service.GetNextSetpUserName(e.BindUsers) != "")
                    {
                        // Otherwise, when the next-step users resolve to names, the message lists
                        // them.
                        e.Message = "报事已提交至: \n" + service.GetNextSetpUserName(e.BindUsers);
                    }
                    #endregion

                    #region 同步为LS回访
                    // When parameter 60204041/4 is "1", the ticket is posted for state sync only
                    // if its current ServiceState is 7 or 2.
                    if (new SystemParamValue().getParamValue("60204041", "4").Equals("1"))
                    {
                        int nwstate = new ServiceLib.Service().GetServiceState(e.BusinessID);
                        if (nwstate == 7 || nwstate == 2)
                        {
                            Hashtable htNWStateLS = new Hashtable();
                            htNWStateLS["ID"] = e.BusinessID;
                            // Only the ticket ID is sent in the Hashtable.
                            new ServiceLib.Service().PostToLSForSyncServiceState(htNWStateLS);
                        }
                    }
                    #endregion
                    #endregion


                }
                else
                {
                    #region 跳转暂存\暂时挂起之类的 对应供方责任人跳转必填
                    // Without IsChoice, StepFlag 3 performs the action without assigning users;
                    // for example ActionFlag 1 with NextStepID 3 reports a saved draft, while
                    // NextStepID 4 reports completion.
                    if (e.StepFlag == 3)
                    {

                        activity.CurrProgress.doAction(activity, e.ActionId, info);

                        if (e.ActionFlag == 1 && e.NextStepID != 4)
                        {
                            e.Message = "报事信息已暂存";
                        }
                        else
                        {
                            e.Message = "报事已完成";
                        }
                    }
                    #endregion

                    #region 跳转供方打匹不用选择责任人
                    // ActionFlag 5 also performs the action without choosing users and reports
                    // completion.
                    if (e.ActionFlag == 5)
                    {
                        activity.CurrProgress.doAction(activity, e.ActionId, info);
                        e.Message = "报事已完成";
                    }
                    #endregion

                    #region 同步为LS回访
                    // The sync is triggered by comparing against the exact completion message
                    // text, so changing that literal changes when it fires.
                    if (e.Message == "报事已完成" && new SystemParamValue().getParamValue("60204041", "4").Equals("1"))
                    {
                        Hashtable htNWStateLS = new Hashtable();
                        htNWStateLS["ID"] = e.BusinessID;
                        new ServiceLib.Service().PostToLSForSyncServiceState(htNWStateLS);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // rc is marked as failed, but the exception is rethrown, so callers see the
                // exception rather than rc.
                rc.Code = -1;
                rc.Summary = ex.Message;
                throw;
            }



            #region 解析“InterfaceID”，通过接口对报修业务系统可控、悬浮提示等操作
            // Interface handling that runs after the workflow action succeeded.
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                string[] InterfaceList = e.InterfaceID.ToString().Split(',');

                // Code "0" copies the ticket title into the main progress record.
                if (IsInInterface(InterfaceList, "0"))
                {
                    service.UpdateMainProgressTitle(e.BusinessID, e.Title);
                }

                #region 处理完成 回客满意度
                // Codes 18, 15, 16 and 17 (or 1 with StyleID "W") propagate the result to tickets
                // merged with this one.
                if (IsInInterface(InterfaceList, "18") || (IsInInterface(InterfaceList, "15")
                    || IsInInterface(InterfaceList, "16") || IsInInterface(InterfaceList, "17") ||
                    (IsInInterface(InterfaceList, "1") && e.StyleID == "W")))
                {
                    #region 当前单是合并单
                    // MergeID is loaded by DealEditServices on the update path; for a new ticket
                    // it is whatever the caller sent.
                    if (e.MergeID > 0)
                    {
                        DataTable dtgreat = service.GetMergeService(e.MergeID, e.BusinessID);
                        for (int i = 0; i < dtgreat.Rows.Count; i++)
                        {
                            // Each merged ticket is updated with its own ID and progress ID, using
                            // this ticket's entity as the source.
                            service.UpdateMergeService(e, PublicFuction.CNullToInt64(dtgreat.Rows[i]["ID"]), PublicFuction.CNullToInt(dtgreat.Rows[i]["ProgressID"]));
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #endregion

            // On success rc still holds Code 100.
            return rc;

        }

        #region ----- 获取下一步骤所有相关人 -------

        /// <summary>
        /// 获取所有相关人
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="nextStepID"></param>
        /// <param name="CustomerRoomID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="GetType"></param>
        /// <returns></returns>
        private string GetALLProcessUser(string FlowID, string nextStepID, string CustomerRoomID, string PrecinctID, int GetType)
        {

            // Returns the handler IDs for a flow step, room and project: GetType 1 returns only
            // the first ID, any other value a comma list; for rows 5, 8 and 9 that gives "5" or
            // "5,8,9".
            DataTable dtUsers = new ServiceLib.Mobile.Service().GetALLProcessUser(FlowID, nextStepID, CustomerRoomID, PrecinctID);

            string userID = "";

            // No handlers yields an empty string.
            if (dtUsers != null && dtUsers.Rows.Count > 0)
            {
                if (GetType == 1)
                {
                    userID = PublicFuction.CNullToStr(dtUsers.Rows[0]["UserID"]);
                }
                else
                {
                    for (int i = 0; i < dtUsers.Rows.Count; i++)
                    {
                        userID += PublicFuction.CNullToStr(dtUsers.Rows[i]["UserID"]) + ",";
                    }
                    // The trailing comma added by the loop is trimmed.
                    userID = userID.TrimEnd(',');
                }

            }

            return userID;

        }
        #endregion



        /// <summary>
        /// Marks a ticket's state as "3" with Progress "100" and IsRepeat "0"; public
        /// SubmitToNextStep calls it when the step carries interface code "5".
        /// </summary>
        private void UpdateServiceInfo(long BusinessID)
        {
            Hashtable ht = new Hashtable();
            string ServiceState = "3";
            ht.Add("ServiceState", ServiceState);
            ht.Add("Progress", "100");
            ht.Add("IsRepeat", "0");
            // upEquitMainTain runs before the SR_Services update.
            new ServiceLib.Service().upEquitMainTain(BusinessID, true);
            new ServiceLib.Service().UpdateService(BusinessID, ht);
        }


        /// <summary>
        /// Stores attachment rows under one FileID and returns that ID; for example FileID 0 with
        /// two files allocates one new ID and writes two System_File rows that share it.
        /// </summary>
        public long AddFile(ServiceRepairE e)
        {
            // A spot picture name alone is enough to allocate a FileID, even without FileInfo
            // entries.
            if (!string.IsNullOrEmpty(e.SpotPictureName))
                e.FileID = e.FileID > 0 ? e.FileID : new SystemFile().getFileId();

            List<ServiceEntity.FileInfoE> FileInfo = e.FileInfo;
            // With no FileInfo the current FileID is returned, which is 0 when nothing was
            // allocated.
            if (FileInfo == null) return e.FileID;
            if (FileInfo.Count == 0) return e.FileID;
            // Reuses the FileID already present or allocated above rather than allocating a second
            // one.
            long FileID = e.FileID > 0 ? e.FileID : new SystemFile().getFileId();
            for (int i = 0, j = FileInfo.Count; i < j; i++)
            {
                ServiceEntity.FileInfoE fileinfo = FileInfo[i];
                Hashtable ht = new Hashtable();
                ht.Add("FileID", FileID);
                ht.Add("FileName", fileinfo.FileName);
                ht.Add("URL", fileinfo.URL);
                // Each row records the current time as "yyyy-MM-dd HH:mm:ss" text and the creating
                // user.
                ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                ht.Add("CreateUserID", e.CreateUserID);
                new SystemFile().Add(ht);
            }
            // DealServices stores this ID as the ticket's FileID and ReportPhoto.
            return FileID;
        }

        /// <summary>
        /// 检查修改合法性
        /// </summary>
        /// <param name="e"></param>
        private void DealEditServices(ref ServiceRepairE e)
        {
            // Requires a positive ID and an existing ticket; zero, negative or unknown IDs throw.
            if (!(e.ID > 0))
            {
                throw new Exception("ID不能为空！");
            }

            DataTable dt = new ServiceLib.Service().Get(e.ID);
            DataRow dr;
            if (dt != null && dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
                // Dispatch back-filling happens only when the step's InterfaceID contains the code
                // "18".
                if (e.InterfaceID != null && e.InterfaceID != "")
                {
                    string[] InterfaceList = e.InterfaceID.ToString().Split(',');
                    if (IsInInterface(InterfaceList, "18"))
                    {
                        // Each empty field falls back to the stored value; strings count as empty
                        // only when equal to "", so a null value is not replaced, and numbers
                        // count as empty at 0.
                        e.OrderUserID = e.OrderUserID == "" ? PublicFuction.CNullToStr(dt.Rows[0]["OrderUserID"]) : e.OrderUserID;
                        e.OrderUserName = e.OrderUserName == "" ? PublicFuction.CNullToStr(dt.Rows[0]["OrderUserName"]) : e.OrderUserName;
                        e.OrderDepartment = e.OrderDepartment == 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["OrderDepartment"]) : e.OrderDepartment;
                        e.OrderDepartmentName = e.OrderDepartmentName == "" ? PublicFuction.CNullToStr(dt.Rows[0]["OrderDepartmentName"]) : e.OrderDepartmentName;
                        e.OrderDepartment = e.OrderDepartment == 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["OrderDepartment"]) : e.OrderDepartment;
                        e.OrderDepartmentName = e.OrderDepartmentName == "" ? PublicFuction.CNullToStr(dt.Rows[0]["OrderDepartmentName"]) : e.OrderDepartmentName;
                        // Dispatching user, remark and post are back-filled the same way.
                        e.DispatchingUserID = e.DispatchingUserID == 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["DispatchingUserID"]) : e.DispatchingUserID;
                        e.DispatchingUserName = e.DispatchingUserName == "" ? PublicFuction.CNullToStr(dt.Rows[0]["DispatchingUserName"]) : e.DispatchingUserName;
                        e.DispatchingRemark = e.DispatchingRemark == "" ? PublicFuction.CNullToStr(dt.Rows[0]["DispatchingRemark"]) : e.DispatchingRemark;
                        e.OrderPostID = e.OrderPostID == 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["OrderPostID"]) : e.OrderPostID;
                        e.OrderPostName = e.OrderPostName == "" ? PublicFuction.CNullToStr(dt.Rows[0]["OrderPostName"]) : e.OrderPostName;
                    }

                }
            }
            else
            {
                // A missing ticket row stops the edit.
                throw new Exception("没有找到对应ID的信息！");
            }

            // MergeID is always replaced by the stored value, which SubmitToNextStep uses to
            // update merged tickets.
            e.MergeID = PublicFuction.CNullToInt64(dr["MergeID"]);

        }
        /// <summary>
        /// 检查提交合法性
        /// </summary>
        /// <param name="e"></param>
        private void DealServices(ref ServiceRepairE e)
        {
            // Customer tickets require a contact name and phone from the caller.
            if (e.ServiceKind == (int)AllEnum.ServiceKind.Customer)
            {
                if (string.IsNullOrEmpty(e.ContactName))
                {
                    throw new Exception("联系人(ContactName)信息不能为空！");
                }

                if (string.IsNullOrEmpty(e.ContactPhone))
                {
                    throw new Exception("联系电话不能为空！");
                }

                //报事通过客户APP派单至，根据房屋编号转换成客户编号，处理APP端无法登录时数据的转换
                if (SystemCompany.Company.CompanyID == 45 && e.Sources == "8" && e.CustomerRoomID > 0 && e.CustomerUserID <= 0)
                {
                    // For company 45, source "8", a room and no customer user, the customer ID is
                    // taken from the room's active sale record (TenementStatus 1); when none is
                    // found CustomerID stays unchanged.
                    string Sql = string.Format("select b.ID from Wygl_Tenement_Sales a WITH(NOLOCK) left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID=b.ID left join Wygl_Tenement_IndividualInfo c WITH(NOLOCK) on b.ID=c.CustomerID Left Join CRM_CustomerBusiness cb WITH(NOLOCK) on b.CustomerID=cb.CustomerID left join System_ParamValue cbp WITH(NOLOCK) on cbp.ParamTypeID='1006' and cb.SpecialIdentity=cbp.ParamValueID left join Wygl_Tenement_GroupInfo d WITH(NOLOCK) on b.ID=d.CustomerID where a.HouseID='{0}' and a.TenementStatus=1", e.CustomerRoomID);
                    DataTable dt = new DataTable();
                    DataSource.Query(Sql, null, dt);
                    if (dt.Rows.Count > 0)
                        e.CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                }
            }
            else
            {
                // Non-customer tickets are raised by the logged-in user: customer ID 0, and
                // contact name and phone copied from the session user.
                e.CustomerID = 0;
                e.CustomerUserID = e.CurrentUserID;
                e.ContactName = SystemUsers.UserName;
                e.ContactPhone = SystemUsers.Phone;

                // A session user without a phone number cannot raise an internal ticket.
                if (string.IsNullOrEmpty(e.ContactPhone))
                {
                    throw new Exception("人事档案未记录您的联系方式！");
                }
            }

            // Content is mandatory for every kind of ticket.
            if (string.IsNullOrEmpty(e.Content))
            {
                throw new Exception("内容描述(Content)信息不能为空！");
            }

            // A supplied PrecinctID must identify a project, not a building or room.
            if (e.PrecinctID > 0 && (!new ServiceLib.HouseInfo().IsProject(e.PrecinctID)))
            {
                throw new Exception(string.Format("ID为{0}房产不是项目！", e.PrecinctID));
            }

            // Without a PrecinctID, the project is resolved from its name, first switching to that
            // project's database when UsingDBAccess is set.
            if (e.PrecinctID <= 0 && !string.IsNullOrEmpty(e.ProjectName))
            {



                // 使用多数据库查询项目
                if (e.UsingDBAccess)
                {
                    // A project name without a configured database route stops the save.
                    if (!DBAccessPageUrl.CONN_ROUTE.SetPrecinctConnString(e.ProjectName))
                    {
                        throw new Exception(string.Format("项目\"{0}\"还没有设置对应的数据库路由地址,请管理员在Wygl_System_SubPrecinctConfig表中设置！", e.ProjectName));
                    }
                }


                // 获取项目名称
                e.PrecinctID = new ServiceLib.HouseInfo().GetProjectID(e.ProjectName);

                // An unknown project name clears the route and throws.
                if (!(e.PrecinctID > 0))
                {
                    DBAccessPageUrl.CONN_ROUTE.Clear();

                    throw new Exception(string.Format("找不到名称为{0}的房产项目！", e.ProjectName));
                }
            }

            // StyleID defaults to "W", which also selects the service-type and title logic below.
            if (string.IsNullOrEmpty(e.StyleID))
            {
                e.StyleID = "W";
            }


            //通过房屋名称获取流程          
            if (e.FlowID == 0)
            {
                // Runs only if FlowID is still 0 here, repeating the short-name and default-flow
                // resolution used in SaveServices.
                if (PublicFuction.CNullToStr(e.HouseShortName) != "")
                {
                    DataTable dt = new ServiceLib.Service().getPrecinctIDbyShortName(e.HouseShortName);
                    if (dt.Rows.Count > 0)
                    {
                        //根据房屋名称获取对应的房产信息
                        e.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                        e.CustomerRoomID = PublicFuction.CNullToInt64(dt.Rows[0]["HouseID"]);
                        e.CustomerRoomName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    }
                    else
                    {
                        throw new Exception(string.Format("项目简称{0}未查询到对应房号！", e.HouseShortName));
                    }
                }
                else
                {
                    if (!(e.PrecinctID > 0))
                    {
                        DBAccessPageUrl.CONN_ROUTE.Clear();
                        throw new Exception("必须指定项目名称(ProjectName)或者提供项目编号(PrecinctID)！");

                    }
                }
                // Same default-flow lookup as in SaveServices, including the two error messages
                // for a missing flow.
                e.FlowID = new ServiceLib.Service().FindDefaultFlowID(e.StyleID, PublicFuction.CNullToInt(e.CreateUserID > 0 ? e.CreateUserID : SystemUsers.UserID), e.PrecinctID);
                if (e.FlowID == 0)
                {
                    if (!string.IsNullOrEmpty(e.ProjectName))
                    {
                        DBAccessPageUrl.CONN_ROUTE.Clear();
                        throw new Exception(string.Format("系统还未为项目{0}[{2}]指定流程！请到设置中心->流程管理中为{1}流程设置项目名称为{0}！", e.ProjectName, ServiceLib.Service.getflowTitle(e.StyleID), e.PrecinctID));
                    }

                    DBAccessPageUrl.CONN_ROUTE.Clear();
                    throw new Exception(string.Format("系统还未为项目编号为{0}的项目指定流程！请到设置中心->流程管理中为{1}流程设置项目编号为{0}的项目！", e.PrecinctID, ServiceLib.Service.getflowTitle(e.StyleID)));
                }

            }

            // 检查房屋是否存在
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "20")) == 1)
            {
                // When parameter 60203006/20 is 1 and an address is given with a room (or the
                // project and room IDs differ), that house must exist; a customer ticket that
                // fails this condition, for example one with an empty ContactAddress, throws.
                if (!string.IsNullOrEmpty(e.ContactAddress) && (e.CustomerRoomID > 0 || e.PrecinctID != e.CustomerRoomID))
                {
                    DataTable dtHouse = new ServiceLib.Service().GetHouseByName(e.ContactAddress, e.CustomerRoomID);

                    if (dtHouse.Rows.Count == 0)
                        throw new Exception("房号不正确！请重新选择！");
                }
                else if (e.ServiceKind == (int)AllEnum.ServiceKind.Customer)
                {
                    throw new Exception("房号名称为空！");
                }
            }

            // HouseType defaults to 1; tickets with a customer get CustomerTypeID "1", others the
            // configured type.
            e.HouseType = e.HouseType > 0 ? e.HouseType : 1;
            e.CustomerTypeID = e.CustomerID > 0 ? "1" : GetCustomerTypeID();

            // CustomerName falls back to ContactName, and ContactName then falls back to
            // CustomerName, so either one given fills both.
            e.CustomerName = !string.IsNullOrEmpty(e.CustomerName) ? e.CustomerName : e.ContactName;
            e.CustomerRoomName = !string.IsNullOrEmpty(e.CustomerRoomName) ? e.CustomerRoomName : e.ContactAddress;

            e.ContactName = string.IsNullOrEmpty(e.ContactName) ? e.CustomerName : e.ContactName;

            // The creation date is always set on the server here.
            e.CreateDate = DateTime.Now;

            // A non-positive Site becomes 2 with a customer and 1 without; GetServiceTypeID
            // compares it with ServiceSites.InDoor.
            e.Site = e.Site > 0 ? e.Site : ((e.CustomerID > 0) ? 2 : 1);

            // Source "8" takes both service type and title from the type with the fixed name in
            // GetServiceTypeID(string); when that type does not exist, the caller's values stay.
            if (PublicFuction.CNullToStr(e.Sources) == "8") //友邻报事走友邻报事这个判断
            {
                DataTable dtServiceType = GetServiceTypeID(e.StyleID);
                if (dtServiceType.Rows.Count > 0)
                {
                    e.ServiceTypeID = PublicFuction.CNullToInt(dtServiceType.Rows[0]["ServiceTypeID"]);
                    e.Title = PublicFuction.CNullToStr(dtServiceType.Rows[0]["ServiceTypeName"]);
                }
            }
            //报修类别：1、公共维修 2、质量投诉 3、其他维修
            e.ServiceTypeID = e.ServiceTypeID > 0 ? e.ServiceTypeID : GetServiceTypeID(e.StyleID, e.Site);

            // Before this, a missing ServiceTypeID is resolved (and may throw) through
            // GetServiceTypeID(styleID, site).
            int ServiceChargeType;
            // A negative IsWarranty means warranty is not yet known and is computed from type and
            // room; the charge type returned through ref is not kept.
            if (e.ServiceTypeID > 0 && e.CustomerRoomID > 0 && e.IsWarranty < 0) //内外部判断报事类型下保修期限，暂时不做升级用
            {
                ServiceChargeType = 0;
                //判断是否过保修
                e.IsWarranty = new ServiceLib.Service().GetIsWarranty(e.ServiceTypeID, e.CustomerRoomID, ref ServiceChargeType);
            }

            // ServiceLevel defaults to the lowest LevelID configured for the style.
            e.ServiceLevel = e.ServiceLevel > 0 ? e.ServiceLevel : PublicFuction.CNullToInt(GetServiceLevel(e.StyleID));

            // Reception user defaults to the current user; the reception date is kept only when
            // CNullToDate can format it, otherwise it becomes now.
            e.ReceptionUserID = e.ReceptionUserID > 0 ? e.ReceptionUserID : PublicFuction.CNullToInt(e.CurrentUserID);
            e.ReceptionDate = !string.IsNullOrEmpty(PublicFuction.CNullToDate(e.ReceptionDate, "yyyy-MM-dd")) ? e.ReceptionDate : DateTime.Now;
            // AppointDate falls back to AppointEndTime when the former cannot be formatted and the
            // latter can.
            e.AppointDate = !string.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointDate, "yyyy-MM-dd")) ? e.AppointDate : (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointEndTime, "yyyy-MM-dd")) ? e.AppointEndTime : e.AppointDate);
            // An empty source defaults to the numeric value of ServiceSources.WYGL.
            e.Sources = string.IsNullOrEmpty(e.Sources) ? ((int)AllEnum.ServiceSources.WYGL).ToString() : e.Sources;
            //判断来自哪个系统
            if (!string.IsNullOrEmpty(e.ServicesID) && e.ServicesID.EndsWith("离线数据"))
            {
                // Codes ending in "离线数据" take the title from the content.
                e.Title = string.IsNullOrEmpty(e.Title) ? e.Content : e.Title;
            }
            else
            {
                // Otherwise an empty title becomes the contact name followed by "的" and the flow's
                // title.
                e.Title = string.IsNullOrEmpty(e.Title) ? string.Format("{0}的{1}", e.ContactName, ServiceLib.Service.getflowTitle(e.StyleID)) : e.Title;
            }

            // ReportPhoto is used as FileID when no FileID was given; AddFile may then allocate
            // one, and ReportPhoto mirrors the final value.
            e.FileID = (e.FileID > 0 ? e.FileID : e.ReportPhoto);
            e.FileID = AddFile(e);
            e.ReportPhoto = (e.FileID > 0 ? e.FileID : e.ReportPhoto);
            // A BIM code maps to the equipment ID, or 0 when no equipment has that code.
            if (!string.IsNullOrEmpty(e.BimEquipCode)) e.MaintainEquipID = GetEquipByBIMCode(e.BimEquipCode);
        }

        /// <summary>
        /// 更新到数据库
        /// </summary>
        /// <param name="e"></param>
        private void EditServicesAction(ServiceRepairE e)
        {

            // The same validation as the update path runs first, so an unknown ID throws before
            // any write.
            DealEditServices(ref e);

            Hashtable ht = new Hashtable();
            // Only a positive PhotoAnnexID is written, into the ReportPhoto column.
            if (e.PhotoAnnexID > 0)
            {
                ht.Add("ReportPhoto", e.PhotoAnnexID);
            }
            // When AfterContent is non-empty, the Content column is written from e.Content.
            if (!string.IsNullOrEmpty(e.AfterContent))
                ht.Add("Content", e.Content);

            // When nothing was collected, no update is sent.
            if (ht.Count > 0)
                new ServiceLib.Service().UpdateService(e.ID, ht);


        }
        /// <summary>
        /// 判断报修是否是有LS对应过来的
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ServiceCode"></param>
        /// <returns></returns>
        private bool VerifyServiceState(int ID, string ServiceCode)
        {
            // Existence check used by RefreshServiceStateFromLS: ID > 0 matches by ID, otherwise
            // by ServicesID through a VarChar(100) parameter.
            string strSql = string.Empty;
            ParameterList param = null;
            if (ID > 0)
            {
                strSql = "select Count(1) From SR_Services(nolock) Where ID = " + ID;
            }
            else
            {
                strSql = "select Count(1) From SR_Services(nolock) Where ServicesID = @ServiceCode";
                param = new ParameterList();
                param.addParameter("@ServiceCode", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ServiceCode));
            }

            DataTable dt = new DataTable();
            // A COUNT query returns one row even when nothing matches, which is what the Rows[0]
            // read relies on.
            DataSource.Query(strSql, param, dt);

            // true when at least one ticket matched.
            return dt != null && dt.Rows != null && int.Parse(dt.Rows[0][0].ToString()) > 0 ? true : false;
        }

        /// <summary>
        /// 判断报修是否处于指定状态
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ServiceState"></param>
        /// <returns></returns>
        private bool VerifyServiceState(int ID, int ServiceState)
        {
            // true only when the ticket exists and its ServiceState equals the given value; the
            // transfer-back methods pass 13.
            string strSql = "select Count(1) From SR_Services(nolock) Where ID = " + ID + " And ServiceState= " + ServiceState;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt != null && dt.Rows != null && int.Parse(dt.Rows[0][0].ToString()) > 0 ? true : false;
        }

        /// <summary>
        /// 工单转LS
        /// </summary>
        /// <param name="w"></param>
        private void AppTransferToLS(ServiceLib.Entity.SR_Service_TransferLS_APP w)
        {
            // Copies every public instance property name and value of the request into a Hashtable
            // for ServiceLib; a property added to the request class is therefore forwarded without
            // changes here.
            Hashtable ht = new Hashtable();
            PropertyInfo[] ps = w.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in ps)
            {
                // Hashtable.Add throws if the same name appears twice.
                ht.Add(p.Name, p.GetValue(w, null));
            }

            new ServiceLib.Service().TransferToLS(ht);
        }

        /// <summary>
        /// 从LS转回
        /// </summary>
        /// <param name="w"></param>
        private void InterFaceTransferFromLS(ServiceLib.Entity.SR_Service_BackFrom_LS w)
        {
            // Same reflection copy as AppTransferToLS, forwarded to TransferFromLS.
            Hashtable ht = new Hashtable();
            PropertyInfo[] ps = w.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in ps)
            {
                ht.Add(p.Name, p.GetValue(w, null));
            }

            new ServiceLib.Service().TransferFromLS(ht);
        }

        /// <summary>
        /// 从LS更改状态
        /// </summary>
        /// <param name="w"></param>
        private void SyncServiceStateFromLS(ServiceLib.Entity.SR_Service_ServiceState_LS w)
        {
            // Same reflection copy, forwarded to SyncServiceStateFromLS.
            Hashtable ht = new Hashtable();
            PropertyInfo[] ps = w.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in ps)
            {
                ht.Add(p.Name, p.GetValue(w, null));
            }

            new ServiceLib.Service().SyncServiceStateFromLS(ht);
        }



        /// <summary>
        /// 集团工单单从集团系统回退到物管系统
        /// </summary>
        /// <param name="w"></param>
        private void InterFaceTransferFromGX(ServiceLib.Entity.SR_Service_BackFrom_GX w)
        {
            // Same reflection copy, forwarded to TransferFromGX.
            Hashtable ht = new Hashtable();
            PropertyInfo[] ps = w.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in ps)
            {
                ht.Add(p.Name, p.GetValue(w, null));
            }

            new ServiceLib.Service().TransferFromGX(ht);

        }





        /// <summary>
        /// 获取DefaultFlowID
        /// </summary>
        /// <returns></returns>
        private int GetDefaultFlowID(int site, string StyleID, long CreateUserID, long precinctID)
        {
            int FlowID = 0;


            // Delegates to FindDefaultFlowID with style, creator and project.
            FlowID = new ServiceLib.Service().FindDefaultFlowID(StyleID, CreateUserID, precinctID);

            return FlowID;
        }

        /// <summary>
        /// 开始一个流程
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        private int StartFlow(string FlowID, long BusinessID, long UserID, string StepID, string Title, bool NeedSubmit, long CustomerRoomID, long PrecinctID, string BindUsers)
        {
            // The start action is the user ID as text when the first step is submitted at once,
            // and "-1" otherwise.
            string action = UserID.ToString();

            if (!NeedSubmit)
            {
                action = "-1"; //logiccommon 里面判断跳过一步开始
            }

            WorkFlowLib.WorkFlow WL = new WorkFlowLib.WorkFlow();
            // start2 creates the progress for the ticket and returns its ID, which the caller
            // stores on the entity.
            int ProgressID = WL.start2(FlowID, BusinessID.ToString(), action, Title);

            // 解决业主报修，系统中有多个责任人时，统计责任人报修
            if (NeedSubmit)
            {
                // With immediate submission the creator is recorded as the only user of step 1.
                WL.WF_ProgressUserInsert(ProgressID, long.Parse(FlowID), 1, UserID.ToString());
            }
            else
            {
                // Without immediate submission, step 1 is assigned to handlers: the supplied list,
                // overridden by the room's user when parameter 60204028/1 is "1" and the room
                // differs from the project, and otherwise all step-1 handlers; for example an
                // empty list with room user "42" gives "42".
                string tmpBindUsers = string.Empty;
                if (!string.IsNullOrEmpty(BindUsers))
                    tmpBindUsers = BindUsers;

                string openRuleSale = new SystemParamValue().getParamValue("60204028", "1");
                if (CustomerRoomID != PrecinctID && openRuleSale == "1")
                {
                    string userID = new ServiceLib.Mobile.Service().GetRoomUserID(CustomerRoomID);
                    if (!string.IsNullOrEmpty(userID))
                    {
                        tmpBindUsers = userID;
                    }
                }

                if (string.IsNullOrEmpty(tmpBindUsers))
                    tmpBindUsers = GetALLProcessUser(FlowID, "1", CustomerRoomID.ToString(), PrecinctID.ToString(), 0);

                // FlowID is parsed back with long.Parse, so it must be numeric text (it comes from
                // an int in SaveServices).
                WL.WF_ProgressUserInsert(ProgressID, long.Parse(FlowID), 1, tmpBindUsers);
            }



            // 0 or whatever start2 returned is passed back unchanged.
            return ProgressID;




        }

        private string GetServiceLevel(string styleID)
        {
            // IN with a single parameter behaves as equality; the first LevelID in ascending order
            // is taken.
            string Sql = "SELECT LevelID  From  SR_ServiceLevel Where StyleID IN(@StyleID)  Order By LevelID ";
            ParameterList param = new ParameterList();
            param.addParameter("@StyleID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(styleID));
            DataTable dt = new DataTable();
            DataSource.Query(Sql, param, dt);
            string result = "";

            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["LevelID"].ToString();
            }

            // Empty when the style has no levels.
            return result;

        }


        private DataTable GetServiceTypeID(string styleID)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the service type rows of the style that carry the fixed name used for source
            // "8" tickets.
            sb.Append(" SELECT * From  SR_ServiceType Where StyleID=@StyleID and ServiceTypeName='友邻报事'");
            ParameterList param = new ParameterList();
            param.addParameter("@StyleID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(styleID));

            DataTable dt = new DataTable();

            DataSource.Query(sb.ToString(), param, dt);

            return dt;

        }

        private int GetServiceTypeID(string styleID, int site)
        {
            StringBuilder sb = new StringBuilder();
            //当没有公共维修类型时，则取顺序最小的事务类型
            sb.AppendLine(" DECLARE @ServiceTypeID INT");
            // Only for style "W" (any case) with the InDoor site is a type with the fixed
            // public-repair name tried first.
            if ("W".Equals(styleID.ToUpper()) && site == (int)AllEnum.ServiceSites.InDoor)
            {
                sb.Append(" SELECT @ServiceTypeID = ServiceTypeID  From  SR_ServiceType Where StyleID='W' and ServiceTypeName='公共维修'");
            }
            // The generated T-SQL falls through three lookups, each running only while
            // @ServiceTypeID is still NULL or 0.
            sb.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            sb.AppendLine("Begin");
            // Second lookup: the type whose name equals the style-specific system parameter
            // 60200009/1 to /4 for styles W, 8, J and K; other styles skip it.
            switch (styleID.ToUpper())
            {
                case "W":
                    sb.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A Where 1=1 And A.StyleID='W' And A.ServiceTypeName='" + PublicFuction.CStrToSqlStr(new COSystemLib.Ado.SystemParamValue().getParamValue("60200009", "1")) + "' ");
                    break;
                case "8":
                    sb.AppendLine(" SELECT @ServiceTypeID =A.ServiceTypeID  From  SR_ServiceType A Where 1=1 And A.StyleID='8' And A.ServiceTypeName='" + PublicFuction.CStrToSqlStr(new COSystemLib.Ado.SystemParamValue().getParamValue("60200009", "2")) + "'");
                    break;
                case "J":
                    sb.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A Where 1=1  And A.StyleID='J' And A.ServiceTypeName='" + PublicFuction.CStrToSqlStr(new COSystemLib.Ado.SystemParamValue().getParamValue("60200009", "3")) + "'");
                    break;
                case "K":
                    sb.AppendLine(" SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A Where 1=1 And A.StyleID='K' And A.ServiceTypeName='" + PublicFuction.CStrToSqlStr(new COSystemLib.Ado.SystemParamValue().getParamValue("60200009", "4")) + "'");
                    break;
                default:
                    //没找到对应服务类型 什么都不做 在外部判断
                    break;
            }

            sb.AppendLine("End");
            // Final lookup: the style's type that sorts first by LayerID and ServiceTypeID; for
            // example style "J" with site 2 skips the first lookup, tries parameter 60200009/3,
            // then falls back to this.
            sb.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            sb.AppendLine(" BEGIN");
            sb.AppendLine(" 	SELECT @ServiceTypeID = ServiceTypeID  From  SR_ServiceType Where StyleID='" + PublicFuction.CStrToSqlStr(styleID) + "' order by LayerID,ServiceTypeID");
            sb.AppendLine(" END");
            sb.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");

            DataTable dt = new DataTable();
            // The batch ends with one SELECT of the variable, so one row comes back.
            DataSource.Query(sb.ToString(), null, dt);

            int result = 0;
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            }
            // 0 means the style has no service types at all; the route is cleared and the save
            // stops.
            if (result == 0)
            {
                DBAccessPageUrl.CONN_ROUTE.Clear();

                throw new Exception(string.Format("{0}事务还没设置分类，请到设置中心->事务设置-事分分类设置中设置{0}分类!", ServiceLib.Service.getflowTitle(styleID)));
            }

            return result;

        }




        /// <summary>
        /// 获取业主类型
        /// </summary>
        /// <returns></returns>
        private string GetCustomerTypeID()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" DECLARE @ServiceTypeID INT ");
            // Prefers the ParamTypeID 3055 value named '其他' and otherwise takes any value of that
            // type.
            sb.AppendLine(" SELECT @ServiceTypeID = ParamValue  From  dbo.System_ParamValue WHERE ParamTypeID='3055' and ParamValueName='其他'");
            sb.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            sb.AppendLine(" BEGIN");
            sb.AppendLine(" 	SELECT @ServiceTypeID = ParamValue  From  dbo.System_ParamValue WHERE ParamTypeID='3055' 	");
            sb.AppendLine(" END");
            sb.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");
            sb.AppendLine(" ");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            string result = "";
            // The final SELECT returns a NULL value when nothing matched, which CNullToStr
            // converts.
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0]["ServiceTypeID"]);

            }
            else
            {
                result = "4";
            }


            return result;

        }


        public List<SydeBex.Entity.System.UserE> BindUsers(long ProgressID, long StepID)
        {
            List<SydeBex.Entity.System.UserE> tData = new List<SydeBex.Entity.System.UserE>();
            // Lists the users recorded in WF_ProgressUser for one progress and step, with their
            // names from System_Users.
            string sql = "Select pu.UserID,UserName From WF_ProgressUser  pu,System_Users su Where pu.UserID=su.UserID and  ProgressID=" + ProgressID + " and StepID=" + StepID + " ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    tData.Add(new UserE()
                    {
                        UserId = PublicFuction.CNullToInt64(dr["UserID"]),
                        UserName = PublicFuction.CNullToStr(dr["UserName"])
                    }
                 );
                }
            }

            // Empty list when no users are recorded.
            return tData;
        }

        #region //-------- 获取所有的接口信息 ---------
        /// <summary>
        /// 判断是否在配置流程中
        /// </summary>
        /// <param name="InterfaceList"></param>
        /// <param name="InterFaceID"></param>
        /// <returns></returns>
        private bool IsInInterface(string[] InterfaceList, string InterFaceID)
        {
            // Exact, case-sensitive token comparison: ["1","15"] contains "1" but not "5", and "
            // 5" with a space does not match "5".
            for (int i = 0; i < InterfaceList.Length; i++)
            {
                if (InterfaceList[i].Equals(InterFaceID))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 判断是否有权限进入发起事务信息列表

        /// <summary>
        /// 判断是否可发起事务--1 没有 ，2--没有流程
        /// </summary>
        /// <returns></returns>
        public bool FirstStepRight(long userID, string StyleID)
        {
            // true when the user is directly assigned to step 1 of at least one flow whose style
            // catalog equals StyleID.
            string sql = "SELECT A.FlowID " +
                         "  "  +
                         " FROM WF_StepUser u, [System_Style] s, WF_Flow A  " +
                         " Where  s.StyleID=A.StyleID " +
                         "      AND s.StyleCatalog='" + PublicFuction.CStrToSqlStr(StyleID) + "'" +
                         "      AND u.FlowID = A.FlowID " +
                         "      AND u.StepID=1 " +
                         "      AND u.UserID="+userID+"  ORDER BY  A.FlowID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt.Rows.Count > 0;
        }
        #endregion

        #region 获取工单子过程表

        /// <summary>
        /// 获取工单子过程表
        /// </summary>
        /// <param name="ServiceID"></param>
        /// <returns></returns>
        public NSList<WF_SubProgressE> GetSubProgressList(long ServiceID)
        {
            // The ticket ID is first mapped to its progress ID; an unknown ticket gives 0.
            int ProgressID = GetProgressID(ServiceID);
            WorkFlowLib.WorkFlow lib = new WorkFlowLib.WorkFlow();
            DataTable dtSource = lib.findSubProgress(ProgressID.ToString());

            // The adjustments below run only when sub-progress rows exist.
            if (dtSource != null && dtSource.Rows.Count > 0)
            {                
                // 待指派 需要把 待指派人添加过来  subprogressid 
                if (PublicFuction.CNullToInt64(dtSource.Rows[dtSource.Rows.Count - 1]["UserID"]) == 0)
                {
                    // Applies when the newest sub-progress has no user yet: its Advice is rebuilt
                    // from status, pending user names (when parameter 60203006/21 is 1 or the step
                    // is 3) and step name.
                    string astrname = string.Empty;
                    int aint = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "21"));

                    if (aint == 1 || (PublicFuction.CNullToInt(dtSource.Rows[dtSource.Rows.Count - 1]["StepID"])) == 3)
                    {
                        // Pending users are read from WF_ProgressUser for that sub-progress.
                        string astrSql = string.Format("select a.UserID,b.UserName from WF_ProgressUser as a WITH(NOLOCK) left join System_Users as b WITH(NOLOCK) on a.UserID=b.UserID  where progressId='{0}' and SubProgressID='{1}'", ProgressID, dtSource.Rows[dtSource.Rows.Count - 1]["SubProgressID"]);
                        DataTable aDt = new DataTable();
                        DataSource.Query(astrSql, null, aDt);
                        if (aDt != null && aDt.Rows.Count > 0)
                        {
                            foreach (DataRow dr in aDt.Rows)
                            {
                                // Names are joined with a trailing comma that is kept; for example
                                // users A and B give "待处理 A,B,  派单" with status "待处理" and step
                                // "派单".
                                astrname = astrname + dr["UserName"] + ",";
                            }
                        }
                        dtSource.Rows[dtSource.Rows.Count - 1]["Advice"] = dtSource.Rows[dtSource.Rows.Count - 1]["StatusName"] + " " + astrname + " " + dtSource.Rows[dtSource.Rows.Count - 1]["StepName"];
                    }
                    else
                    {
                        // Otherwise Advice becomes status and step name only.
                        dtSource.Rows[dtSource.Rows.Count - 1]["Advice"] = dtSource.Rows[dtSource.Rows.Count - 1]["StatusName"] + " " + dtSource.Rows[dtSource.Rows.Count - 1]["StepName"];
                    }
                }

                // The Description column is always added, and is filled only when parameter
                // 60203006/22 is 1.
                dtSource.Columns.Add("Description", typeof(String));

                int aintCo = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "22"));

                if (aintCo == 1)
                {
                    // Steps 2, 3 and 4 take the dispatch remark, spot circumstances and customer
                    // opinion from the first description row.
                    DataTable arows = GetDescription(ServiceID);                
                    if (arows != null && arows.Rows.Count > 0)
                    {
                        foreach (DataRow r in dtSource.Rows)
                        {
                            //2 调度 3派单 4 报事现场
                            if (PublicFuction.CNullToStr(r["StepID"]) == "2")
                                r["Description"] = arows.Rows[0]["DispatchingRemark"].ToString();
                            if (PublicFuction.CNullToStr(r["StepID"]) == "3")
                                r["Description"] = arows.Rows[0]["SpotCircs"].ToString();
                            if (PublicFuction.CNullToStr(r["StepID"]) == "4")
                                r["Description"] = arows.Rows[0]["CustomerIdea"].ToString();
                        }
                    }
                }
            }

            // Rows are mapped to WF_SubProgressE after the changes above.
            NSList<WF_SubProgressE> subProgressList = new NSList<WF_SubProgressE>(dtSource);
            return subProgressList;
        }


        #endregion

        //服务器执行下面
        #region 服务方法群

        #region 获取列表
        internal NSList<ServiceRepairE> GetServices()
        {
            DataSet ds = new DataSet();
            ParameterList paramLists =
                new global::COSystemLib.Base.ParameterList();
            #region 为了兼容原先代码，先把其它参数赋值
            // Row window for the procedure; see the paging example on the backing fields.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);
            int IsFollowDelay = 0;
            string IsInclude = "";
            string IsDelay = "";
            string IsToUpgrade = "";
            string IsProcessed = "";

            // IsIncludeHandling 1 (only for QueryType 0) also includes tickets that were saved for
            // later.
            int IsIncludeHandling = 0;  //是否包括已暂存的报修
            // Each QueryType fills one or more filters with the session user's ID; those
            // assignments go to instance properties and remain for later calls on the same object.
            switch (QueryType)
            {
                case 0: //我的代办
                    CurrHandleUserID = SystemUsers.UserID.ToString();
                    IsIncludeHandling = 1;
                    break;
                case 1: //所有worklog
                    break;
                // 2 restricts by sub-user.
                case 2:
                    SubUserID = SystemUsers.UserID.ToString();
                    break;
                // 3 filters on the reception user through @ReceptionUserID.
                case 3:
                    IsInclude = SystemUsers.UserID.ToString();
                    break;
                // 4 forces the two statuses NotPostingJobs and Accepted and widens the handler
                // match with @CurrHandleUserIDAtAll.
                case 4:
                    ServiceStatus = ((int)AllEnum.NWServicesState.NotPostingJobs).ToString() + "," + ((int)AllEnum.NWServicesState.Accepted).ToString();
                    IsProcessed = SystemUsers.UserID.ToString();
                    break;
                // 5 combines the current-handler filter with the delay flag.
                case 5:
                    CurrHandleUserID = SystemUsers.UserID.ToString();
                    IsDelay = "1";
                    break;
                // 6 asks for upgraded tickets handled by the user at any step.
                case 6:
                    IsToUpgrade = "1";
                    IsProcessed = SystemUsers.UserID.ToString();
                    break;
                // 7 sets only the delay flag.
                case 7:
                    IsDelay = "1";
                    break;
                default:
                    break;
            }
            #endregion 

            // Filters the caller did not set keep their property values, so unset strings go to
            // the procedure as null.
            paramLists.addParameter("@Keyword", global::System.Data.SqlDbType.VarChar, 100, Keyword);
            paramLists.addParameter("@IsFollowDelay", global::System.Data.SqlDbType.Int, 4, IsFollowDelay);
            paramLists.addParameter("@IsToUpgrade", global::System.Data.SqlDbType.VarChar, 50, IsToUpgrade);
            paramLists.addParameter("@HouseID", global::System.Data.SqlDbType.VarChar, 0, HouseID);
            paramLists.addParameter("@ContactPhone", global::System.Data.SqlDbType.VarChar, 200, ContactPhone);
            paramLists.addParameter("@CustomerTypeID", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@CustomerName", global::System.Data.SqlDbType.VarChar, 50, CustomerName);
            paramLists.addParameter("@CustomerID", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@PrecinctID", global::System.Data.SqlDbType.BigInt, 8, PrecinctID);
            paramLists.addParameter("@CustomerRoomID", global::System.Data.SqlDbType.VarChar, 0, "");
            paramLists.addParameter("@ServicesID", global::System.Data.SqlDbType.VarChar, 50, ServicesID);
            paramLists.addParameter("@ProgressStatus", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@IsRepeat", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@StyleCatalog", global::System.Data.SqlDbType.VarChar, 200, FlowStyleID);
            paramLists.addParameter("@ServiceLevel", global::System.Data.SqlDbType.VarChar, 200, "");
            paramLists.addParameter("@Sources", global::System.Data.SqlDbType.VarChar, 200, "");
            paramLists.addParameter("@ServiceTypeID", global::System.Data.SqlDbType.VarChar, 200, "");
            paramLists.addParameter("@ReceptionUserID", global::System.Data.SqlDbType.VarChar, 200, IsInclude);
            paramLists.addParameter("@BeginDate", global::System.Data.SqlDbType.VarChar, 20, BeginDate);
            paramLists.addParameter("@EndDate", global::System.Data.SqlDbType.VarChar, 20, EndDate);
            paramLists.addParameter("@ServiceStatus", global::System.Data.SqlDbType.VarChar, 50, ServiceStatus);
            paramLists.addParameter("@IsCallBack", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@IsIssue", global::System.Data.SqlDbType.VarChar, 50, "");
            paramLists.addParameter("@HouseType", global::System.Data.SqlDbType.VarChar, 20, "");
            paramLists.addParameter("@IsDelay", global::System.Data.SqlDbType.VarChar, 40, IsDelay);
            paramLists.addParameter("@CurrHandleUserID", global::System.Data.SqlDbType.VarChar, 40, CurrHandleUserID);  //修改性能
            paramLists.addParameter("@CurrHandleUserIDAtAll", global::System.Data.SqlDbType.VarChar, 40, IsProcessed); //扩大范围
            paramLists.addParameter("@UserID", global::System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramLists.addParameter("@SubUserID", global::System.Data.SqlDbType.VarChar, 20, SubUserID);
            paramLists.addParameter("@Title", global::System.Data.SqlDbType.VarChar, 200, Title);
            paramLists.addParameter("@Site", global::System.Data.SqlDbType.VarChar, 10, Site);
            paramLists.addParameter("@BeginIndex", global::System.Data.SqlDbType.VarChar, 10, BeginIndex);
            paramLists.addParameter("@EndIndex", global::System.Data.SqlDbType.VarChar, 10, EndIndex);
            paramLists.addParameter("@OrderBy", global::System.Data.SqlDbType.VarChar, 1000, OrderBy);
            paramLists.addParameter("@IsIncludeHandling", global::System.Data.SqlDbType.Int, 4, IsIncludeHandling);
            paramLists.addParameter("@StateType", global::System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(StateType));
            paramLists.addParameter("@handleUserID", global::System.Data.SqlDbType.Int, 4, handleUserID);
            paramLists.addParameter("@handledepartmentId", global::System.Data.SqlDbType.Int, 4, handledepartmentId);
            paramLists.addParameter("@IsHold", global::System.Data.SqlDbType.Int, 4, IsHold);
            paramLists.addParameter("@FollowState", global::System.Data.SqlDbType.Int, 4, FollowState);
            // A negative procedure code returns null rather than an empty list.
            ReturnCode rc = DataSource.RunProc("Services_SearchServicePaging", paramLists, ds);
            if (rc.Code < 0)
            {
                return null;
            }
            // The procedure's result sets are read by position: 0 holds the page rows, 1 the total
            // count and 2 the report photos.
            DataTable dt2 = ds.Tables[1];
            DataTable dt1 = ds.Tables[0];

            // BusinessID is added as a copy of ID so the rows map onto ServiceRepairE's
            // BusinessID.
            dt1.Columns.Add("BusinessID", typeof(long));
            if (dt1 != null)
            {
                for (int z = 0; z < dt1.Rows.Count; z++)
                {
                    dt1.Rows[z]["BusinessID"] = dt1.Rows[z]["ID"];
                    // PhotoAnnexID is set from ReportPhoto.
                    dt1.Rows[z]["PhotoAnnexID"] = PublicFuction.CNullToInt64(dt1.Rows[z]["ReportPhoto"]);

                    // Empty content is replaced by the title, and an empty title by the content
                    // cut to 30 characters; for example a 45-character content gives a
                    // 30-character title.
                    if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[z]["Content"])))
                    {
                        dt1.Rows[z]["Content"] = dt1.Rows[z]["Title"];
                    }

                    if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[z]["Title"])))
                    {
                        dt1.Rows[z]["Title"] = dt1.Rows[z]["Content"];
                        if (PublicFuction.CNullToStr(dt1.Rows[z]["Content"]).Length > 30)
                        {
                            dt1.Rows[z]["Title"] = PublicFuction.CNullToStr(dt1.Rows[z]["Content"]).Substring(0, 30);
                        }
                    }
                }
            }

            // Rows map to entities in table order, so nsDT[z] pairs with row z.
            NSList<ServiceRepairE> nsDT = new NSList<ServiceRepairE>(dt1);
            for (int z = 0; z < dt1.Rows.Count; z++)
            {
                if (nsDT[z].ReportPhoto > 0)
                {
                    // Photos are matched by ServicesID text for tickets with a positive
                    // ReportPhoto.
                    DataRow[] arr = ds.Tables[2].Select("ServicesID='" + nsDT[z].ServicesID + "'");
                    if (arr != null && arr.Length > 0)
                        nsDT[z].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel(arr);
                }
            }

            // The total used for paging comes from the first cell of the second result set.
            nsDT.RecodeCount = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return nsDT;
        }
        #endregion

        #region 获取列表_按级别排序
        internal NSList<ServiceRepairE> GetServicesWithLevel()
        {
            // Same procedure pattern as GetServices, with a smaller parameter set and the level
            // filter, using Services_GetServiceListWithLevel.
            DataSet ds = new DataSet();
            ParameterList paramLists =
                new global::COSystemLib.Base.ParameterList();
            #region 为了兼容原先代码，先把其它参数赋值
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);
            string IsInclude = "";
            string IsDelay = "";
            string IsToUpgrade = "";
            string IsProcessed = "";

            int IsIncludeHandling = 0;  //是否包括已暂存的报修
            switch (QueryType)
            {
                case 0: //我的代办
                    CurrHandleUserID = SystemUsers.UserID.ToString();
                    IsIncludeHandling = 1;
                    break;
                case 1: //所有worklog
                    break;
                case 2://我的回访
                    SubUserID = SystemUsers.UserID.ToString();
                    break;
                case 3://我的派单
                    IsInclude = SystemUsers.UserID.ToString();
                    break;
                case 4://我的投诉
                    ServiceStatus = ((int)AllEnum.NWServicesState.NotPostingJobs).ToString() + "," + ((int)AllEnum.NWServicesState.Accepted).ToString();
                    IsProcessed = SystemUsers.UserID.ToString();
                    break;
                case 5://待处理
                    CurrHandleUserID = SystemUsers.UserID.ToString();
                    IsDelay = "1";
                    break;
                case 6://升级问题单
                    IsToUpgrade = "1";
                    IsProcessed = SystemUsers.UserID.ToString();
                    break;
                case 7://暂挂问题单
                    IsDelay = "1";
                    break;
                default:
                    break;
            }
            #endregion 

            // StateType "2" forces the current-handler filter to the session user, after the
            // QueryType presets.
            if (StateType == "2")
                CurrHandleUserID = SystemUsers.UserID.ToString();   //报事处理人
            paramLists.addParameter("@Keyword", global::System.Data.SqlDbType.VarChar, 100, Keyword);
            paramLists.addParameter("@IsToUpgrade", global::System.Data.SqlDbType.VarChar, 50, IsToUpgrade);
            paramLists.addParameter("@HouseID", global::System.Data.SqlDbType.VarChar, 10, HouseID);
            paramLists.addParameter("@FlowStyleID", global::System.Data.SqlDbType.VarChar, 10, FlowStyleID);
            paramLists.addParameter("@PrecinctID", global::System.Data.SqlDbType.BigInt, 8, PrecinctID);
            paramLists.addParameter("@ReceptionUserID", global::System.Data.SqlDbType.VarChar, 200, IsInclude);
            paramLists.addParameter("@ServiceStatus", global::System.Data.SqlDbType.VarChar, 50, ServiceStatus);
            paramLists.addParameter("@IsDelay", global::System.Data.SqlDbType.VarChar, 40, IsDelay);
            paramLists.addParameter("@CurrHandleUserID", global::System.Data.SqlDbType.VarChar, 40, CurrHandleUserID);  //修改性能
            paramLists.addParameter("@CurrHandleUserIDAtAll", global::System.Data.SqlDbType.VarChar, 40, IsProcessed); //扩大范围
            paramLists.addParameter("@UserID", global::System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramLists.addParameter("@SubUserID", global::System.Data.SqlDbType.VarChar, 20, SubUserID);
            paramLists.addParameter("@BeginIndex", global::System.Data.SqlDbType.VarChar, 10, BeginIndex);
            paramLists.addParameter("@EndIndex", global::System.Data.SqlDbType.VarChar, 10, EndIndex);
            paramLists.addParameter("@IsIncludeHandling", global::System.Data.SqlDbType.Int, 4, IsIncludeHandling);
            paramLists.addParameter("@StateType", global::System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(StateType));
            // ServiceLevel is forwarded as given, unlike GetServices, which sends an empty level.
            paramLists.addParameter("@ServiceLevel", global::System.Data.SqlDbType.VarChar, 200, ServiceLevel);

            // A negative code again returns null.
            ReturnCode rc = DataSource.RunProc("Services_GetServiceListWithLevel", paramLists, ds);
            if (rc.Code < 0)
            {
                return null;
            }
            DataTable dt2 = ds.Tables[1];
            DataTable dt1 = ds.Tables[0];

            // The same BusinessID copy and Content/Title fallbacks as GetServices follow, without
            // the PhotoAnnexID copy.
            dt1.Columns.Add("BusinessID", typeof(long));
            if (dt1 != null)
            {
                for (int z = 0; z < dt1.Rows.Count; z++)
                {
                    dt1.Rows[z]["BusinessID"] = dt1.Rows[z]["ID"];

                    if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[z]["Content"])))
                    {
                        dt1.Rows[z]["Content"] = dt1.Rows[z]["Title"];
                    }

                    if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[z]["Title"])))
                    {
                        dt1.Rows[z]["Title"] = dt1.Rows[z]["Content"];
                        if (PublicFuction.CNullToStr(dt1.Rows[z]["Content"]).Length > 30)
                        {
                            dt1.Rows[z]["Title"] = PublicFuction.CNullToStr(dt1.Rows[z]["Content"]).Substring(0, 30);
                        }
                    }
                }
            }

            NSList<ServiceRepairE> nsDT = new NSList<ServiceRepairE>(dt1);
            for (int z = 0; z < dt1.Rows.Count; z++)
            {
                if (nsDT[z].ReportPhoto > 0)
                {
                    // Photo rows are matched on ServicesID, as in GetServices.
                    DataRow[] arr = ds.Tables[2].Select("ServicesID='" + nsDT[z].ServicesID + "'");
                    if (arr != null && arr.Length > 0)
                        nsDT[z].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel(arr);
                }
            }

            // Count from the second result set.
            nsDT.RecodeCount = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return nsDT;
        }
        #endregion


        #region 企微获取报事列表接口 客户关系
        /// <summary>
        /// 企微获取报事列表接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EldadexServiceListE> EldadexGetServiceList(EldadexServiceList o)
        {
            // Pages a customer's tickets for one room; the procedure result code is not checked.
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList paramLists = new COSystemLib.Base.ParameterList();
            paramLists.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, o.CustomerID);
            paramLists.addParameter("@CustomerRoomID", System.Data.SqlDbType.BigInt, 8, o.CustomerRoomID);
            paramLists.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, o.pageindex);
            paramLists.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, o.pageSize);
            DataSet dt = new DataSet();
            rc = DataSource.RunProc("Services_EldadexGetServiceList", paramLists, dt);
            // Table 0 holds the tickets and table 1 their photos.
            List<EldadexServiceListE> s = ConvertHelper<EldadexServiceListE>.FillModel((dt).Tables[0]);
           
            int i = 0;
            for (; i < dt.Tables[0].Rows.Count; i++)
            {
                if (s[i].ReportPhotoID > 0)
                {
                    // Photos are matched by ServiceID for tickets with a positive ReportPhotoID.
                    DataRow[] arr = dt.Tables[1].Select("ServiceID='" + s[i].ID + "'");
                    if (arr != null && arr.Length > 0)
                        s[i].ReportPhotoList = ConvertHelper<QWReportPhotoList>.FillModel(arr);
                }
            }
            return s;
        }
        #endregion

        #region 企微获取报事详情接口 客户关系
        /// <summary>
        /// 企微获取报事详情接口
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<EldadexServiceRepairE> EldadexGetServiceDetail(long ID)
        {
            ServiceLib.Service s = new Service();
            // Loads one ticket through findService; only an exact single row gets the enrichment
            // below.
            DataTable dt = s.findService(String.Format(" And A.ID={0}", ID));
            List<EldadexServiceRepairE> tData = ConvertHelper<EldadexServiceRepairE>.FillModel(dt);
            if (tData.Count == 1)
            {
                int z = 0;
                // Content and Title fall back to each other as in the list methods, with the title
                // cut to 30 characters.
                if (string.IsNullOrEmpty(tData[0].Content))
                {
                    tData[0].Content = tData[0].Title;
                }
                if (string.IsNullOrEmpty(tData[0].Title))
                {
                    tData[0].Title = tData[0].Content;
                    if (tData[0].Content.Length > 30)
                    {
                        tData[0].Title = tData[0].Content.Substring(0, 30);
                    }
                }


                // IsHouseHolder is 1 only when the customer has an active sale (TenementStatus 1)
                // on the ticket's room; otherwise 0.
                if (tData[0].CustomerRoomID > 0 && tData[0].CustomerID > 0)
                {
                    string strRoomRS = string.Format("select count(1) as IsHouseHolder from Wygl_Tenement_CustomerInfo a with(nolock) inner join Wygl_Tenement_Sales b with(nolock)on a.ID=b.CustomerID where a.ID='{0}' and b.HouseID='{1}' and b.TenementStatus=1", tData[0].CustomerID, tData[0].CustomerRoomID);
                    DataTable RoomRS = new DataTable();
                    DataSource.Query(strRoomRS, null, RoomRS);
                    if (RoomRS != null && RoomRS.Rows.Count == 1)
                    {
                        z = PublicFuction.CNullToInt(RoomRS.Rows[0]["IsHouseHolder"]) > 0 ? 1 : 0;
                    }
                }
                tData[0].IsHouseHolder = z;

                DataSet ds = new DataSet();
                ParameterList paramLists = new COSystemLib.Base.ParameterList();
                paramLists.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
                // Services_GetServiceOtherInfo returns the attachment lists as separate tables in
                // a fixed order.
                ReturnCode rc = DataSource.RunProc("Services_GetServiceOtherInfo", paramLists, ds);
                // Tables 0 to 5 hold report, deal, annex, acceptance, confirmation-form and
                // third-unit photos; each list is filled only when the ticket's matching ID is
                // positive and the table has rows.
                if (ds != null && ds.Tables.Count > 0)
                {
                    #region 查询图片
                    if (tData[0].ReportPhoto > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            tData[0].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel((ds.Tables[0]));
                        }
                    }
                    if (tData[0].DealPhoto > 0)
                    {
                        if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            tData[0].DealPhotoList = ConvertHelper<DealPhotoList>.FillModel((ds.Tables[1]));
                        }
                    }
                    if (tData[0].PhotoAnnexID > 0)
                    {
                        if (ds.Tables[2] != null && ds.Tables[2].Rows.Count > 0)
                        {
                            tData[0].PhotoAnnexList = ConvertHelper<PhotoAnnexList>.FillModel((ds.Tables[2]));
                        }
                    }
                    if (tData[0].AcceptancePhoto > 0)
                    {
                        if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                        {
                            tData[0].AcceptancePhotoList = ConvertHelper<AcceptancePhotoList>.FillModel((ds.Tables[3]));
                        }
                    }
                    if (tData[0].ConfirmationForm > 0)
                    {
                        if (ds.Tables[4] != null && ds.Tables[4].Rows.Count > 0)
                        {
                            tData[0].ConfirmationFormList = ConvertHelper<ConfirmationFormList>.FillModel((ds.Tables[4]));
                        }
                    }
                    if (tData[0].ThirdUnitPhoto > 0)
                    {
                        if (ds.Tables[5] != null && ds.Tables[5].Rows.Count > 0)
                        {
                            tData[0].ThirdUnitPhotoList = ConvertHelper<ThirdUnitPhotoList>.FillModel((ds.Tables[5]));
                        }
                    }
                    #endregion
                }

            }
            // An ID that does not match exactly one row returns the list without enrichment.
            return tData;
        }
        #endregion

        #region 取菜单权限表
        public NSList<System_MenuE> GetMenuRights()
        {
            // Menu rights of the session user; a negative procedure code gives null.
            DataSet ds = new DataSet();
            ParameterList paramLists = new global::COSystemLib.Base.ParameterList();
            paramLists.addParameter("@UserID", global::System.Data.SqlDbType.BigInt, 20, COSystemLib.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Services_GetMenuRights", paramLists, ds);
            if (rc.Code < 0)
            {
                return null;
            }
            DataTable dt1 = ds.Tables[0];

            NSList<System_MenuE> nsDT = new NSList<System_MenuE>(dt1);
            return nsDT;
        }
        #endregion

        #region 获取服务投诉等级列表
        public NSList<ServiceLevelE> GetServiceLevelList(string StyleID)
        {
            // All levels of the style, ordered by LevelID.
            string Sql = "SELECT *  From  SR_ServiceLevel Where StyleID IN(@StyleID)  Order By LevelID ";
            ParameterList param = new ParameterList();
            param.addParameter("@StyleID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(StyleID));
            DataTable dt = new DataTable();
            DataSource.Query(Sql, param, dt);

            NSList<ServiceLevelE> nsDT = new NSList<ServiceLevelE>(dt);
            return nsDT;

        }
        #endregion


        #region 获取报修分类
        /// <summary>
        /// 获取报修分类 1、公共维修 2、质量投诉 3、其他维修
        /// </summary>
        /// <param name="StyleID"></param>
        /// <returns></returns>
        public NSList<ServiceTypeE> GetServiceTypeList(string StyleID, string ParentID, string Keyword)
        {
            // Three modes by precedence: children of ParentID, else a name search on Keyword, else
            // top-level types (FatherID empty); both arguments must be non-null because Trim is
            // called on them.
            string Sql = "";
            ParameterList param = new ParameterList();
            param.addParameter("@StyleID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(StyleID));
            if (ParentID.Trim().Length > 0)
            {
                // IsLeaf is 1 for types no other row names as its father; deleted types are
                // excluded, and parents sort before leaves.
                Sql = "SELECT * , case  when ServiceTypeID not in (select FatherID from SR_ServiceType) then  1 else 0 end IsLeaf   From  SR_ServiceType Where StyleID IN(@StyleID) and FatherID=@ParentID and ISNULL(Isdel,0)=0 Order By IsLeaf, ServiceTypeID ";
                param.addParameter("@ParentID", System.Data.SqlDbType.VarChar, 50, ParentID);

            }
            else
            {
                if (Keyword.Trim().Length > 0)
                {
                    // The keyword is wrapped in % for a contains match through an NVarChar
                    // parameter.
                    Sql = "SELECT * , case  when ServiceTypeID not in (select FatherID from SR_ServiceType) then  1 else 0 end IsLeaf  From  SR_ServiceType Where StyleID IN(@StyleID)  and ServiceTypeName like '%'+@Keyword+'%' and ISNULL(Isdel,0)=0  Order By IsLeaf, ServiceTypeID ";
                    param.addParameter("@Keyword", System.Data.SqlDbType.NVarChar, 200, Keyword);
                }
                else
                {
                    Sql = "SELECT * , case  when ServiceTypeID not in (select FatherID from SR_ServiceType) then  1 else 0 end IsLeaf  From  SR_ServiceType Where StyleID IN(@StyleID) and FatherID='' and ISNULL(Isdel,0)=0 Order By IsLeaf, ServiceTypeID";
                }
            }

            DataTable dt = new DataTable();
            DataSource.Query(Sql, param, dt);

            NSList<ServiceTypeE> nsDT = new NSList<ServiceTypeE>(dt);
            return nsDT;
        }
        #endregion

        #region 获取工单处理人
        public NSList<SydeBex.Entity.System.UserE> GetServiceStepUsers(long precinctID, long HouseID, long FlowID, int CurrStepID, int ActionID, int IsGetCurrStepUsers)
        {
            // IsGetCurrStepUsers 0 replaces CurrStepID with the step the given action leads to; a
            // step that cannot be resolved becomes 0.
            WorkFlowLib.WorkFlowStepUser wsu = new WorkFlowLib.WorkFlowStepUser();
            if (IsGetCurrStepUsers == 0)
            {
                CurrStepID = GetNextStepID(FlowID, CurrStepID, ActionID);
            }


            // Handlers are read for project, house, flow and step.
            DataTable dt = wsu.BindHouseUser(precinctID.ToString(), HouseID.ToString(), FlowID.ToString(), CurrStepID.ToString());
            NSList<SydeBex.Entity.System.UserE> nsDT = new NSList<SydeBex.Entity.System.UserE>(dt);
            return nsDT;
        }
        #endregion

        #region 获取所有报修流程列表
        public NSList<FlowStepE> GetServiceFlowStepList(int FlowID, long ServiceID, string FlowStyleID, long PrecicntID, long GroupHouseId, out int flag)
        {
            //是否启用下一步骤按钮接口
            int b = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "3"));
            // aint (parameter 60203006/7) restricts flows to those with interface code 21; b
            // (60203006/3) turns on the per-user step-1 check.
            int aint = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60203006", "7"));
            // flag result: 0 when steps were found, 1 when a flow exists but the user is not
            // configured at step 1, and 2 when nothing was found.
            flag = 0;
            string strSQL = "";
            // Only flows marked IsUsing are considered, optionally limited to one GroupHouseId.
            string strWGroupHouse = " and c.IsUsing=1 ";
            //流程市场
            if (GroupHouseId > 0)
            {
                strWGroupHouse = strWGroupHouse + " and c.GroupHouseId=" + GroupHouseId;
            }

            DataTable dt = new DataTable();
            // Branch order: an explicit FlowID, then a ServiceID, then a project without style,
            // then a project with style; any other combination leaves the table empty.
            if (FlowID > 0)
            {
                // A known flow returns all its steps ordered by StepFlag and StepID.
                strSQL = " select * from  WF_FlowStep where FlowID=" + FlowID + " order by StepFlag,StepID ";
                DataSource.Query(strSQL, null, dt);
            }
            else if (ServiceID > 0)
            {
                // This branch matches WF_SubProgress.ProgressID against the ServiceID argument.
                strSQL = "select a.* from  WF_FlowStep a,WF_SubProgress b where a.FlowID =b.FlowID and a.StepID=b.StepID and b.ProgressID=" + ServiceID + " order by a.StepFlag,a.StepID ";
                DataSource.Query(strSQL, null, dt);
            }
            else if (FlowStyleID.Length == 0 && PrecicntID > 0)
            {
                // The newest flow of catalog "W" for the project is chosen.
                strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                         " left join System_Style d on c.StyleID=d.StyleID " +
                         " where c.PrecinctID =" + PrecicntID + "  and d.StyleCatalog='W' " + strWGroupHouse + "  order by c.FlowID desc)   " +
                         " order by a.StepFlag,a.StepID ";

                // ','+InterfaceID+',' LIKE '%,21,%' matches 21 as a whole token: "5,21,3" matches,
                // "121" does not.
                if (aint == 1)   //工程报修2消防作为成品增加的功能
                {
                    strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                         " left join System_Style d on c.StyleID=d.StyleID " +
                         " where c.PrecinctID =" + PrecicntID + "  and d.StyleCatalog='W'" + strWGroupHouse + " and   c.FlowID " +
                         " in (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) order by c.FlowID desc)   " +
                         " order by a.StepFlag,a.StepID ";
                }
                DataSource.Query(strSQL, null, dt);
                // Without a project flow, the newest flow with no project (PrecinctID NULL,
                // written as '-1') is tried.
                if (dt == null || dt.Rows.Count < 1)
                {
                    strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                             " left join System_Style d on c.StyleID=d.StyleID " +
                             " where isnull(c.PrecinctID,'-1') ='-1'   and d.StyleCatalog='W' and c.IsUsing=1 order by c.FlowID desc)   " +
                             " order by a.StepFlag,a.StepID ";
                    if (aint == 1)   //工程报修2消防作为成品增加的功能
                    {
                        strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                             " left join System_Style d on c.StyleID=d.StyleID " +
                             " where isnull(c.PrecinctID,'-1') ='-1'   and d.StyleCatalog='W'  and c.IsUsing=1  and c.FlowID " +
                             " in (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) order by c.FlowID desc)   " +
                             " order by a.StepFlag,a.StepID ";
                    }
                    DataSource.Query(strSQL, null, dt);
                }
            }
            else if (FlowStyleID.Length > 0 && PrecicntID > 0)
            {
                // With a style, flows carrying interface 21 are excluded and the newest project
                // flow of that catalog is used.
                strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                             " left join System_Style d on c.StyleID=d.StyleID " +
                             " where c.PrecinctID =" + PrecicntID + "  and d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                             " and   c.FlowID not in " +
                             " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) " + strWGroupHouse + "  order by c.FlowID desc)   " +
                             " order by a.StepFlag,a.StepID ";
                DataSource.Query(strSQL, null, dt);
                // Falls back to the newest flow without a project for that catalog.
                if (dt == null || dt.Rows.Count < 1)
                {
                    strSQL = " select a.*from  WF_FlowStep a  where a.FlowID in (select top 1 c.FlowID from WF_Flow c " +
                             " left join System_Style d on c.StyleID=d.StyleID " +
                             " where isnull(c.PrecinctID,'-1') ='-1'" +
                             "  and  d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                             "  and c.IsUsing=1  and c.FlowID not in " +
                             " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) order by c.FlowID desc)   " +
                             " order by a.StepFlag,a.StepID ";
                    DataSource.Query(strSQL, null, dt);

                    //一个项目都没有被启用，所以给个提示
                    if (dt.Rows.Count > 0)
                    {
                        // The user check runs only when a fallback flow exists and b is 1;
                        // otherwise flag is decided at the end.
                        if (b == 1)   //工程报修2消防作为成品增加的功能
                        {
                            // The result is replaced by step rows from flows whose step 1 lists
                            // the user directly (UserType 0) or lists the user's Business value
                            // (UserType 1).
                            strSQL = " select a.* from  WF_FlowStep a ,WF_StepUser u  where a.FlowID in (select c.FlowID from WF_Flow c " +
                                 " left join System_Style d on c.StyleID=d.StyleID " +
                                 " where isnull(c.PrecinctID,'-1') ='-1'  and  d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                                 " and c.IsUsing=1  and c.FlowID not in " +
                                 " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ))  and  u.FlowID = A.FlowID  and u.UserID=" +
                                 SystemUsers.UserID +
                                 "  AND u.UserType=0 AND u.StepID=1 " +
                                 " union   select a.* from  WF_FlowStep a ,WF_StepUser u ,dbo.System_Users s where a.FlowID in  " +
                                 " (select c.FlowID from WF_Flow c  left join System_Style d on c.StyleID=d.StyleID " +
                                 "  where isnull(c.PrecinctID,'-1') ='-1'  and  d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                                 " and c.IsUsing=1 and   c.FlowID not in " +
                                 " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ))   " +
                                 " and  u.FlowID = A.FlowID  and s.Business=u.UserID  " +
                                 " AND u.StepID=1  AND u.UserType=1  AND s.UserID=" + SystemUsers.UserID;

                            dt = new DataTable();
                            DataSource.Query(strSQL, null, dt);
                            if (dt.Rows.Count == 0)
                            {
                                // Flows exist but none assigns this user at step 1.
                                flag = 1; //有流程但人员没配置
                            }
                        }
                    }
                }
                else
                {
                    if (b == 1)   //工程报修2消防作为成品增加的功能
                    {
                        // Same user check for flows attached to the project.
                        strSQL = " select a.*from  WF_FlowStep a ,WF_StepUser u where a.FlowID in (select c.FlowID from WF_Flow c " +
                             " left join System_Style d on c.StyleID=d.StyleID " +
                             " where c.PrecinctID =" + PrecicntID + "  and d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                             " and   c.FlowID not in " +
                             " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) " + strWGroupHouse + " )  and  u.FlowID = A.FlowID  and u.UserID=" +
                             SystemUsers.UserID +
                             "  AND u.UserType=0  AND u.StepID=1 " +
                             " union   select a.* from  WF_FlowStep a ,WF_StepUser u ,dbo.System_Users s where a.FlowID in  " +
                             " (select c.FlowID from WF_Flow c  left join System_Style d on c.StyleID=d.StyleID " +
                             "  where c.PrecinctID =" + PrecicntID + "  and  d.StyleCatalog='" + PublicFuction.CStrToSqlStr(FlowStyleID) + "'" +
                             "  and   c.FlowID not in " +
                             " (select FlowID from WF_FlowStep where ','+InterfaceID+',' like '%,21,%' ) " + strWGroupHouse + " )   " +
                             " and  u.FlowID = A.FlowID  and s.Business=u.UserID  " +
                             " AND u.StepID=1  AND u.UserType=1  AND s.UserID=" + SystemUsers.UserID;

                        dt = new DataTable();
                        DataSource.Query(strSQL, null, dt);
                        if (dt.Rows.Count == 0)
                        {
                            flag = 1; //有流程但人员没配置
                        }
                    }
                }
            }

            // Set to 2 only when nothing was found and no earlier case set 1.
            if (dt.Rows.Count == 0 && flag == 0)
            {
                flag = 2; //没有流程
            }

            NSList<FlowStepE> nsDT = new NSList<FlowStepE>(dt);
            return nsDT;

        }

        #endregion

        #region 获取工单进度列表
        public NSList<FlowStepE> GetServiceCurrentFlowStep(long ServiceID)
        {
            // Returns the action rows of the ticket's current step, together with the accept state
            // and the interface IDs of the current step.
            int ProgressID = GetProgressID(ServiceID);
            // One row per action of the current step, joined with the step's sub-progress and the
            // interface list of each action's jump target.
            string strSQL = "select a.FlowID,a.StepID,a.StepName,a.FixStepUserWay,wsp.UserID,wsp.OperatorStatus,wsp.StartDate,wsp.StartDealDate,wsp.DealDate, " +
                            "  a.InterfaceID,wsa.ActionId,wsa.ActionName,wsa.ActionFlag,wmp.ProgressStatus,wsa.JumpStep ,wf.InterfaceID as JumpInterfaceID, " +
                            "  s.IsAcceptance from WF_Flowstep a   inner join WF_StepAction  wsa on a.FlowID=wsa.FlowId and a.StepID =wsa.StepId " +
                            "  inner join WF_MainProgress wmp on a.FlowID=wmp.FlowId and a.StepID =wmp.CurrentStep  inner join SR_services s on s.ID=wmp.BusinessID " +
                            "  inner join WF_SubProgress wsp on a.FlowID=wsp.FlowId and a.StepID =wsp.StepID and wsp.ProgressID=wmp.ProgressID  " +
                            "  left  join WF_Flowstep wf on wf.StepId=wsa.JumpStep and wf.FlowId=a.FlowID  " +
                            "  where s.ID=" + ServiceID;
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            //ActionFlag=2 or ActionFlag = 3
            DataRow[] arr = null;
            // The first non-empty class is kept as the result: ActionFlag 2 or 3, then 4 or 5,
            // then 1 jumping to 4, then any 1; unlike the routing searches, all rows of that class
            // are returned.
            if (dt != null && dt.Rows.Count > 0)
            {
                arr = dt.Select(" ActionFlag=2 or ActionFlag = 3");
                if (arr == null || arr.Length < 1)
                {
                    arr = dt.Select(" ActionFlag=4 or ActionFlag=5");
                    if (arr == null || arr.Length < 1)
                    {
                        arr = dt.Select(" ActionFlag=1 and JumpStep=4");
                        if (arr == null || arr.Length < 1)
                        {
                            arr = dt.Select(" ActionFlag=1");
                        }
                    }
                }
            }

            // With no rows arr stays null and nsDT is built from it.
            NSList<FlowStepE> nsDT = new NSList<FlowStepE>(arr);

            if (nsDT.Count > 0)
            {
                // The status of the first row stands for the whole progress.
                int ProgressStatus = PublicFuction.CNullToInt(nsDT[0].ProgressStatus);

                // IsAcceptance is the starting index for the loop below: 1 skips the first
                // interface row, and 0 is used for completed progress.
                int IsAcceptance = 1;
                ServiceLib.Service srv = new ServiceLib.Service();
                ServiceLib.Mobile.Service srv1 = new ServiceLib.Mobile.Service();
                ServiceAcceptState sas = new ServiceLib.ServiceAcceptState();

                // The accept state comes from ServiceLib for the ticket.
                sas = srv.GetAcceptState(ServiceID);

                string aInterId = String.Empty;
                // Interface IDs are joined with a leading comma that is trimmed later; for example
                // rows "1", "2", "" give "2" for an open ticket and "1,2" for a completed one.
                DataTable adt = srv1.GetAllInterfaceIDByCurrentStep(nsDT[0].FlowID, PublicFuction.CNullToInt(ProgressID), nsDT[0].StepID);
                if (adt != null && adt.Rows.Count > 0)
                {
                    if (ProgressStatus == (int)AllEnum.FlowState.Completed) IsAcceptance = 0; //完成状态的单子不显示接收

                    for (int i = IsAcceptance; i < adt.Rows.Count; i++)
                    {
                        string astrID = PublicFuction.CNullToStr(adt.Rows[i]["InterfaceID"]);
                        if (astrID.Length > 0)
                        {
                            aInterId = aInterId + "," + astrID;
                        }
                    }
                }

                for (int i = 0; i < nsDT.Count; i++)
                {
                    // Every returned row gets the same accept flag and reason.
                    nsDT[i].IsCanAccept = sas.IsCanAccept ? 1 : 0;
                    // The reason is stored as its GetHashCode value.
                    nsDT[i].CanNotAcceptReason = sas.CanNotAcceptReason.GetHashCode();
                    nsDT[i].PreInterfaceID = aInterId.TrimStart(',');

                    // Completed tickets have their InterfaceID cleared for every row.
                    if (ProgressStatus == (int)AllEnum.FlowState.Completed)  nsDT[i].InterfaceID = ""; //完成状态的单子不显示接收
                }
            }

            return nsDT;
        }


        private int GetNextStepID(long FlowID, int CurrStepID, int ActionID)
        {
            string strSQL = "";
            int nextStepID = 0;
            // A positive ActionID selects that action; otherwise TOP 1 of the ActionFlag 2 or 3
            // actions is taken without an ORDER BY.
            if (ActionID > 0)
            {
                strSQL = " select a.FlowID,a.StepID,a.StepName,a.FixStepUserWay,  a.InterfaceID,wsa.ActionId,wsa.ActionName,wsa.JumpStep,a.FixStepUserWay,wsa.ActionFlag  from WF_Flowstep a  left join WF_StepAction  wsa on a.FlowID=wsa.FlowId and a.StepID =wsa.StepId  where a.FlowID =" + FlowID + " and a.StepID=" + CurrStepID + " and wsa.ActionID=" + ActionID;
            }
            else
            {
                strSQL = " select top 1 a.FlowID,a.StepID,a.StepName,a.FixStepUserWay,  a.InterfaceID,wsa.ActionId,wsa.ActionName,wsa.JumpStep,a.FixStepUserWay,wsa.ActionFlag  from WF_Flowstep a  left join WF_StepAction  wsa on a.FlowID=wsa.FlowId and a.StepID =wsa.StepId  where a.FlowID =" + FlowID + " and a.StepID=" + CurrStepID + " and wsa.ActionFlag in(2,3)";
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);

            // Exactly one row is required, so a step with several rows for the same action ID
            // returns 0; 0 also means not found.
            if (dt != null && dt.Rows.Count == 1)
            {
                nextStepID = PublicFuction.CNullToInt(dt.Rows[0]["JumpStep"]);
            }

            return nextStepID;
        }


        #endregion

        #region 接单
        public ReturnCode Accept(long ID)
        {
            ServiceLib.Service service = new ServiceLib.Service();

            ReturnCode result = service.Accept(ID);

            // On success only the Summary text is replaced.
            if (result.Code >= 0)
            {
                result.Summary = "接单成功！";
            }
            return result;
        }
        #endregion

        #region 转单
        /// <summary>
        /// 通过调度转单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ToUserID"></param>
        /// <param name="Reason"></param>
        /// <param name="IsBuildReason"></param>
        /// <returns></returns>
        public ReturnCode Transfer(long ID, string ToUserID, string Reason, int IsBuildReason)
        {

            ReturnCode result = new ReturnCode();

            // The right "转单" on function 60203001 is required; without it -301 is returned and
            // nothing is transferred.
            if (!SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "转单", SystemUsers.UserID))
            {
                result.Code = -301;
                result.Summary = "当前用户没有转单权限！";
                return result;
            }


            // The transfer result replaces the permission placeholder.
            result = new Service().Transfer(ID, ToUserID, Reason, IsBuildReason);

            if (result.Code >= 0)
            {
                // A trailing comma is trimmed, and each user gets its own summary line; for
                // example "5,7," adds two lines after the existing Summary.
                string[] astrYbgw = ToUserID.TrimEnd(',').Split(',');
                for (int i = 0; i < astrYbgw.Length; i++)
                {
                    // Unknown user IDs appear with an empty name.
                    result.Summary += "成功转单至 " + GetUserNameByUserID(PublicFuction.CStrToInt64(astrYbgw[i])) + "\n ";
                }
            }

            return result;

        }
        #endregion

        #region 退单
        public ReturnCode Back(long ID, string Reason, int FromStepID, int ToStepID)
        {
            ReturnCode result = new ReturnCode();

            // Needs the "回退" right, otherwise -302.
            if (!SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "回退", SystemUsers.UserID))
            {
                result.Code = -302;
                result.Summary = "当前用户没有退单权限！";
                return result;
            }

            // Moves the ticket from FromStepID back to ToStepID as the session user.
            result = new Service().BackTo(ID, Reason, SystemUsers.UserID, FromStepID, ToStepID);

            if (result.Code >= 0)
            {
                result.Summary = "退单成功";
            }

            return result;
        }
        #endregion

        #region 作废
        /// <summary>
        /// 通过调度作废
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Reason"></param>
        /// <returns></returns>
        public ReturnCode Cancel(long ID, string Reason)
        {
            ReturnCode result = new ReturnCode();

            // Needs the "作废" right, otherwise -303.
            if (!SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "作废", SystemUsers.UserID))
            {
                result.Code = -303;
                result.Summary = "当前用户没有作废权限！";
                return result;
            }
            // Cancels with the session user and current time, the same call ScrapService uses.
            result = new Service().Cancel(ID, Reason, SystemUsers.UserID, DateTime.Now);
            if (result.Code >= 0)
            {
                result.Summary = "作废成功！";
            }

            return result;

        }
        #endregion

        #region 获取已处理流程列表
        public NSList<FlowStepE> GetHistoryStepList(long ID, int StepID)
        {
            // Completed steps of the ticket's progress up to StepID, as returned by queryHistory.
            int ProgressID = GetProgressID(ID);

            WorkFlowLib.WorkFlowSubProgress mf = new WorkFlowLib.WorkFlowSubProgress();
            DataTable dt = mf.queryHistory(ProgressID, StepID);

            NSList<FlowStepE> lDT = new NSList<FlowStepE>();
            bool isallhistory = false;
            // Parameter 602066/8 equal to "1" switches to returning only the previous step.
            string sql = "select ParamValue from System_ParamValue where ParamTypeID=602066 and ParamValueID=8";
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, null, dt1);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                isallhistory = (PublicFuction.CNullToStr(dt1.Rows[0]["ParamValue"]) == "1") ? true : false;
            }

            if (!isallhistory)
            {
                // Otherwise repeated steps are removed, keeping the first occurrence of each
                // StepID in history order.
                NSList<FlowStepE> lDT1 = new NSList<FlowStepE>(dt);//已完成
                foreach (FlowStepE n in lDT1)
                {
                    int isdo = 1;
                    foreach (FlowStepE m in lDT)
                    {
                        if (m.StepID == n.StepID)
                            isdo = 0;
                    }
                    if (isdo == 1)
                    {
                        lDT.Add(n);
                    }
                }
            }
            else //历史步骤在WF中 没实体
            {
                // In that mode a single entry describing the previous step is returned.
                FlowStepE fe = new FlowStepE();
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Numbers the flow's steps by StepFlag and StepID starting at 1.
                    string strSql = string.Format(@"select  row_number() over(order by StepFlag asc,StepID asc) as num,* from  WF_FlowStep  with(nolock) where FlowID='{0}'", dt.Rows[0]["FlowID"]);
                    DataTable adt = new DataTable();
                    DataSource.Query(strSql, null, adt);
                    // StepID must exist in the flow, since the first match is read directly.
                    DataRow[] arrdr = adt.Select("StepID=" + StepID);
                    // The previous step is the row numbered one lower; for steps numbered 1 to 4
                    // with StepID at 3, the step at number 2 is returned.
                    arrdr = adt.Select("num=" + (PublicFuction.CNullToInt64(arrdr[0]["num"]) - 1));

                    // At number 1 there is no previous row, and an entry with StepID 0 and an
                    // empty name is added.
                    if (arrdr.Length > 0 && PublicFuction.CNullToInt64(arrdr[0]["num"]) > 0)
                    {
                        long StepIDa = PublicFuction.CNullToInt64(arrdr[0]["stepID"]);
                        fe.StepName = "上一步骤";
                        fe.StepID = Convert.ToInt32(StepIDa);
                        lDT.Add(fe);
                    }
                    else
                    {
                        fe.StepName = "";
                        fe.StepID = 0;
                        lDT.Add(fe);
                    }

                }
            }


            return lDT;
        }
        #endregion

        #region 获取单个报修
        public NSList<ServiceRepairE> GetOneService(long ID)
        {
            // Same sequence as EldadexGetServiceDetail (fallbacks, householder check, six
            // attachment tables) but mapped to ServiceRepairE; UpgradeService and UpgradeProject
            // read FlowID from it.
            ServiceLib.Service s = new Service();
            DataTable dt = s.findService(String.Format(" And A.ID={0}", ID));

            NSList<ServiceRepairE> lDT = new NSList<ServiceRepairE>(dt);

            if (lDT.Count == 1)
            {
                int z = 0;
                if (string.IsNullOrEmpty(lDT[0].Content))
                {
                    lDT[0].Content = lDT[0].Title;
                }
                if (string.IsNullOrEmpty(lDT[0].Title))
                {
                    lDT[0].Title = lDT[0].Content;
                    if (lDT[0].Content.Length > 30)
                    {
                        lDT[0].Title = lDT[0].Content.Substring(0, 30);
                    }
                }


                // IsHouseHolder requires an active sale of the room to the customer.
                if (lDT[0].CustomerRoomID > 0 && lDT[0].CustomerID > 0)
                {
                    string strRoomRS = string.Format("select count(1) as IsHouseHolder from Wygl_Tenement_CustomerInfo a with(nolock) inner join Wygl_Tenement_Sales b with(nolock)on a.ID=b.CustomerID where a.ID='{0}' and b.HouseID='{1}' and b.TenementStatus=1", lDT[0].CustomerID, lDT[0].CustomerRoomID);
                    DataTable RoomRS = new DataTable();
                    DataSource.Query(strRoomRS, null, RoomRS);
                    if (RoomRS != null && RoomRS.Rows.Count == 1)
                    {
                        z = PublicFuction.CNullToInt(RoomRS.Rows[0]["IsHouseHolder"]) > 0 ? 1 : 0;
                    }
                }
                lDT[0].IsHouseHolder = z;

                DataSet ds = new DataSet();
                ParameterList paramLists = new COSystemLib.Base.ParameterList();
                paramLists.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);

                // The attachment tables are read by position, as in EldadexGetServiceDetail.
                ReturnCode rc = DataSource.RunProc("Services_GetServiceOtherInfo", paramLists, ds);
                if (ds != null && ds.Tables.Count > 0)
                {
                    #region 查询图片
                    if (lDT[0].ReportPhoto > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            lDT[0].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel((ds.Tables[0]));
                        }
                    }
                    if (lDT[0].DealPhoto > 0)
                    {
                        if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            lDT[0].DealPhotoList = ConvertHelper<DealPhotoList>.FillModel((ds.Tables[1]));
                        }
                    }
                    if (lDT[0].PhotoAnnexID > 0)
                    {
                        if (ds.Tables[2] != null && ds.Tables[2].Rows.Count > 0)
                        {
                            lDT[0].PhotoAnnexList = ConvertHelper<PhotoAnnexList>.FillModel((ds.Tables[2]));
                        }
                    }
                    if (lDT[0].AcceptancePhoto > 0)
                    {
                        if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                        {
                            lDT[0].AcceptancePhotoList = ConvertHelper<AcceptancePhotoList>.FillModel((ds.Tables[3]));
                        }
                    }
                    if (lDT[0].ConfirmationForm > 0)
                    {
                        if (ds.Tables[4] != null && ds.Tables[4].Rows.Count > 0)
                        {
                            lDT[0].ConfirmationFormList = ConvertHelper<ConfirmationFormList>.FillModel((ds.Tables[4]));
                        }
                    }
                    if (lDT[0].ThirdUnitPhoto > 0)
                    {
                        if (ds.Tables[5] != null && ds.Tables[5].Rows.Count > 0)
                        {
                            lDT[0].ThirdUnitPhotoList = ConvertHelper<ThirdUnitPhotoList>.FillModel((ds.Tables[5]));
                        }
                    }
                    #endregion
                }
            }
            return lDT;
        }

        #endregion

        #region 通过调度关单-客服结单

        #region 公共维修、质量投诉、其他维修三类报修
        /// <summary>
        /// 通过调度关单-客服结单
        /// </summary>
        public NSList<ServiceRepairE> GetOneServiceClose(long ID)
        {

            ServiceLib.Service s = new Service();
            // Loads the ticket through findServiceClose instead of findService, otherwise
            // following GetOneService.
            DataTable dt = s.findServiceClose(String.Format(" And A.ID={0}", ID));

            NSList<ServiceRepairE> lDT = new NSList<ServiceRepairE>(dt);

            if (lDT.Count == 1)
            {
                int z = 0;
                if (string.IsNullOrEmpty(lDT[0].Content))
                {
                    lDT[0].Content = lDT[0].Title;
                }
                if (string.IsNullOrEmpty(lDT[0].Title))
                {
                    lDT[0].Title = lDT[0].Content;
                    if (lDT[0].Content.Length > 30)
                    {
                        lDT[0].Title = lDT[0].Content.Substring(0, 30);
                    }
                }
                if (lDT[0].CustomerRoomID > 0 && lDT[0].CustomerID > 0)
                {
                    DataTable RoomRS = new DataTable();
                    // The householder check here reads only the sales table, with the IDs appended
                    // as numbers.
                    string strRoomRS = " select count (*) IsHouseHolder from Wygl_Tenement_Sales a where  a.TenementStatus=1 and CustomerID= " + lDT[0].CustomerID + " and HouseID=" + lDT[0].CustomerRoomID;
                    DataSource.Query(strRoomRS, null, RoomRS);
                    if (RoomRS != null && RoomRS.Rows.Count == 1)
                    {
                        z = PublicFuction.CNullToInt(RoomRS.Rows[0]["IsHouseHolder"]) > 0 ? 1 : 0;
                    }
                }
                lDT[0].IsHouseHolder = z;

                DataSet ds = new DataSet();
                ParameterList paramLists = new COSystemLib.Base.ParameterList();
                paramLists.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);

                // The same six attachment tables are filled as in GetOneService.
                ReturnCode rc = DataSource.RunProc("Services_GetServiceOtherInfo", paramLists, ds);
                if (ds != null && ds.Tables.Count > 0)
                {
                    #region 查询图片
                    if (lDT[0].ReportPhoto > 0)
                    {
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            lDT[0].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel((ds.Tables[0]));
                        }
                    }
                    if (lDT[0].DealPhoto > 0)
                    {
                        if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                        {
                            lDT[0].DealPhotoList = ConvertHelper<DealPhotoList>.FillModel((ds.Tables[1]));
                        }
                    }
                    if (lDT[0].PhotoAnnexID > 0)
                    {
                        if (ds.Tables[2] != null && ds.Tables[2].Rows.Count > 0)
                        {
                            lDT[0].PhotoAnnexList = ConvertHelper<PhotoAnnexList>.FillModel((ds.Tables[2]));
                        }
                    }
                    if (lDT[0].AcceptancePhoto > 0)
                    {
                        if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                        {
                            lDT[0].AcceptancePhotoList = ConvertHelper<AcceptancePhotoList>.FillModel((ds.Tables[3]));
                        }
                    }
                    if (lDT[0].ConfirmationForm > 0)
                    {
                        if (ds.Tables[4] != null && ds.Tables[4].Rows.Count > 0)
                        {
                            lDT[0].ConfirmationFormList = ConvertHelper<ConfirmationFormList>.FillModel((ds.Tables[4]));
                        }
                    }
                    if (lDT[0].ThirdUnitPhoto > 0)
                    {
                        if (ds.Tables[5] != null && ds.Tables[5].Rows.Count > 0)
                        {
                            lDT[0].ThirdUnitPhotoList = ConvertHelper<ThirdUnitPhotoList>.FillModel((ds.Tables[5]));
                        }
                    }
                    #endregion
                }

            }
            return lDT;
        }
        #endregion


        #endregion

        #region 升级
        /// <summary>
        /// Passes "0" as the assignee list.
        /// </summary>
        public ReturnCode UpgradeService(long ID, int ServiceTypeID, int UpgradeType)
        {
            return UpgradeService(ID, ServiceTypeID, UpgradeType, "0");
        }
        public ReturnCode UpgradeService(long ID, int ServiceTypeID, int UpgradeType, string UpgradeUserIds)
        {
            // FlowID stays 0 when the ticket cannot be loaded or UpgradeType is not 1 or 2.
            long FlowID = 0;
            NSList<ServiceRepairE> lDT = new NSList<ServiceRepairE>();
            NSList<FlowStepE> lDTflow = new NSList<FlowStepE>();
            string wf = "";
            switch (UpgradeType)
            {
                // Type 1 upgrades within the ticket's own flow and always sends ServiceTypeID 0.
                case 1:
                    lDT = GetOneService(ID);
                    if (lDT.Count == 1)
                    {
                        FlowID = lDT[0].FlowID;
                    }
                    ServiceTypeID = 0;
                    wf = "发起升级流程";
                    break;
                // Type 2 keeps the caller's ServiceTypeID and uses the complaint upgrade label.
                case 2:
                    lDT = GetOneService(ID);
                    if (lDT.Count == 1)
                    {
                        FlowID = lDT[0].FlowID;
                    }
                    wf = "发起投诉升级流程";
                    break;
                // Other types send FlowID 0 with an empty label.
                default:
                    break;
            }

            // ServiceLib performs the upgrade; the IDs are sent as text.
            ReturnCode result = new ServiceLib.Mobile.Service().UpgradeService(ID, FlowID, ServiceTypeID.ToString(),UpgradeUserIds);

            // On success the label is prefixed: type 2 with summary "A" becomes "发起投诉升级流程提交至：\nA".
            if (result.Code >= 0)
            {
                result.Summary = wf + "提交至：\n" + result.Summary;
            }
            return result;

        }

        public ReturnCode UpgradeProject(long ID)
        {
            long FlowID = 0;
            NSList<ServiceRepairE> lDT = new NSList<ServiceRepairE>();
            NSList<FlowStepE> lDTflow = new NSList<FlowStepE>();

            // The flow comes from the ticket; an unknown ticket sends FlowID 0.
            lDT = GetOneService(ID);
            if (lDT.Count == 1)
            {
                FlowID = lDT[0].FlowID;
            }

            // The project upgrade is delegated to ServiceLib, and on success its summary gets a
            // fixed prefix.
            ReturnCode result = new ServiceLib.Mobile.Service().UpgradeProject(ID, FlowID);

            if (result.Code >= 0)
            {
                result.Summary = "工程工单已升级提交至：\n" + result.Summary;
            }
            return result;

        }
        #endregion

        /// <summary>
        /// 根据用户ID获取用户名
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        private string GetUserNameByUserID(long userID)
        {
            // Exactly one row is required; otherwise the name is empty.
            string sql = "select UserName from system_users where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            string userName = "";
            if (dt != null && dt.Rows.Count == 1)
            {
                userName = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return userName;
        }

        /// <summary>
        /// 获取是否启用新报事管理
        /// </summary>
        /// <returns></returns>
        public int GetIsNewServiceManagement()
        {
            // Parameter type 602006 must hold exactly one row; none or several give 0.
            string strSQL = "select ParamValue from  System_ParamValue where ParamTypeID='602006'  ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            int aint = 0;

            if (dt != null && dt.Rows.Count == 1)
            {
                aint = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return aint;
        }

        /// <summary>
        /// 获取用户报事操作权限
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public List<ServiceUserDataE> GetUserDate(long UserID)
        {
            // Each right on function 60203001 becomes 1 or 0 for the given user.
            ServiceUserDataE sUser = new ServiceUserDataE();
            sUser.IsCanTransfer = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "转单", UserID) ? 1 : 0;
            sUser.IsCanBackTo = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "回退", UserID) ? 1 : 0;
            sUser.IsCanCancel = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "作废", UserID) ? 1 : 0;
            sUser.IsCanHold = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "暂挂", UserID) ? 1 : 0;
            sUser.IsClose = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "强制关单", UserID) ? 1 : 0;
            sUser.IsMessageSend = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "抄送", UserID) ? 1 : 0;
            sUser.IsCanTransferGroup = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "转集团单", UserID) ? 1 : 0;
            sUser.IsComplainUpt = SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "投诉性质修改", UserID) ? 1 : 0;
            // IsMustPhotograph defaults to 0 and is taken from parameter type 60203010 only when
            // exactly one row exists.
            sUser.IsMustPhotograph = 0;
            SystemParamValue svp = new SystemParamValue();
            DataTable USPM = svp.findByType("60203010");

            if (USPM != null & USPM.Rows.Count == 1)
            {
                sUser.IsMustPhotograph = PublicFuction.CNullToInt(USPM.Rows[0]["ParamValue"]);
            }

            // A single-element list.
            List<ServiceUserDataE> tData = new List<ServiceUserDataE>();
            tData.Add(sUser);
            return tData;
        }

        #region 评分
        public ReturnCode FeedBackAdd(FeedBackEntity fbE)
        {
            ServiceLib.Mobile.Service msE = new ServiceLib.Mobile.Service();
            // A progress ID of 0 is looked up from the ticket.
            if (fbE.ProgressID == 0)
            {
                fbE.ProgressID = msE.GetProgressID(fbE.ServiceID);
            }
            // BusinessID mirrors ServiceID, and the back result, user type and Attitude -1 are
            // fixed.
            fbE.BusinessID = fbE.ServiceID;
            fbE.BackDate = DateTime.Now;
            fbE.BackResult = (int)AllEnum.ResultType.YES;
            fbE.FeedBackUserType = (int)AllEnum.FeedBackUserType.User;
            fbE.Attitude = -1;
            return msE.FeedBackInsert(fbE);
        }
        public ReturnCode FeedBackFromApp(FeedBackEntity fbE, long UserID)
        {
            ServiceLib.Mobile.Service msE = new ServiceLib.Mobile.Service();
            // Progress, flow and current step come from the ticket's progress row.
            DataTable dt = msE.GetProgress(fbE.ServiceID);
            if (dt.Rows.Count > 0)
            {
                fbE.ProgressID = PublicFuction.CNullToInt64(dt.Rows[0]["ProgressID"]);
                fbE.FlowID = PublicFuction.CNullToInt(dt.Rows[0]["FlowID"]);
                fbE.CurrentStep = PublicFuction.CNullToInt(dt.Rows[0]["CurrentStep"]);
            }
            // ProgressID is then replaced by the value from GetProgressID.
            fbE.ProgressID = msE.GetProgressID(fbE.ServiceID);
            fbE.Mode = (int)AllEnum.FeedBackSite.App;
            fbE.BusinessID = fbE.ServiceID;
            fbE.BackUserID = UserID;
            fbE.BackResult = (int)AllEnum.ResultType.YES;
            fbE.FeedBackUserType = (int)AllEnum.FeedBackUserType.User;
            // The feedback closes the ticket when Satisfaction is 1 or 2, or 3 and above with
            // IsCloseAll 1; 0 and negatives never close it.
            if ((fbE.Satisfaction > 0 && fbE.Satisfaction < 3) || (fbE.Satisfaction >= 3 && fbE.IsCloseAll == 1))
            {
                // stepid is the feedback step of the flow; 0 or below leaves the workflow
                // untouched.
                int stepid = msE.GetFeedBackStepID(fbE);
                int isubProgress = msE.GetMaxSubProgress(fbE.ProgressID);
                // The star label is 6 minus Satisfaction: 1 gives "5星", 2 gives "4星", 3 gives
                // "3星".
                string star = (6 - fbE.Satisfaction) + "星";
                if (stepid > 0)
                {
                    // When the ticket already sits at the feedback step, the latest sub-progress
                    // gets the star text before the ticket is finished.
                    if (stepid == fbE.CurrentStep)
                    {
                        msE.UpdateSubProgress(isubProgress, fbE.ProgressID, star);
                        msE.UpdateMainProgress(fbE.BusinessID, fbE.CurrentStep);
                        msE.FinishService(fbE.BusinessID);
                    }
                    else
                    {
                        // Otherwise a sub-progress row is added at the feedback step and the main
                        // progress moves there before finishing; Satisfaction 2 writes
                        // "App业主评价4星满意闭单".
                        WorkFlowLib.WorkFlowSubProgress wfs = new WorkFlowLib.WorkFlowSubProgress();
                        wfs.add(PublicFuction.CNullToStr(fbE.ProgressID), PublicFuction.CNullToStr(fbE.FlowID), PublicFuction.CNullToStr(stepid), "0", ((int)AllEnum.OperateStatus.Accepted).ToString(), PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"), PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"), "App业主评价" + star + (fbE.Satisfaction >= 3 ? "闭单" : "满意闭单"), "0");
                        msE.UpdateMainProgress(fbE.BusinessID, stepid);
                        msE.FinishService(fbE.BusinessID);
                    }
                }
            }
            // The feedback record itself is stored in every case.
            return msE.FeedBackFromApp(fbE);
        }

        #endregion

        #region 添加客户


        public int GetCustomerRelation()
        {
            // First relation whose name contains "未确认"; 0 if none.
            string sql = @"select * from CRM_CustomerRelationSet
                             where RelationName like '%未确认%' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
            }
            return 0;
        }
        public void AddCustomer(ServiceRepairE e)
        {
            // Builds a new customer on the ticket's project and room with fixed gender, type and
            // remark; CustomerName is taken from ContactName.
            ServiceLib.Entity.CustomerEntity entity = new ServiceLib.Entity.CustomerEntity();
            entity.PrecinctID = e.PrecinctID;     //项目ID
            entity.HouseID = e.CustomerRoomID;     //房间ID
            // The relation comes from GetCustomerRelation and may be 0.
            entity.RelationID = GetCustomerRelation(); //未知个户
            entity.CustomerName = !string.IsNullOrEmpty(e.CustomerName) ? e.ContactName : e.ContactName;
            entity.MobilePhone = e.ContactPhone;
            entity.Gender = "1";
            entity.CustomerType = "000010";  //其他
            entity.Remark = "友邻App报事客户";
            new ServiceLib.CallCenter.Record().AddCustomer(entity);
        }
        public string CheckCustomer(string MobilePhone)
        {
            // LIKE '%phone%' also matches numbers that merely contain the given digits; the first
            // matching name is returned.
            string sql = @" select  c.CustomerName from Wygl_Tenement_CustomerInfo c,Wygl_Tenement_IndividualInfo i where c.ID=i.CustomerID  and i.MobilePhone like '%'+@MobilePhone+'%'";
            ParameterList param = new ParameterList();
            param.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(MobilePhone));
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            // An empty result tells SaveServices to create the customer.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
            }
            else
            {
                return "";
            }

        }
        #endregion

        #region 获取回访图片
        /// <summary>
        /// 获取回访图片
        /// </summary>
        public NSList<ServiceLib.Entity.FollowAndFeedback> GetFollowPhotoList(NSList<ServiceLib.Entity.FollowAndFeedback> nsDT)
        {
            // Fills FollowPhotoList in place for entries with a positive FileID and returns the
            // same list.
            for (int z = 0; z < nsDT.Count; z++)
            {
                if (nsDT[z].FileID > 0)
                {
                    nsDT[z].FollowPhotoList = ConvertHelper<ServiceLib.Entity.FollowPhotoList>.FillModel(GetFollowPhoto(nsDT[z].FileID));
                }
            }

            return nsDT;
        }
        public DataSet GetFollowPhoto(long FileID)
        {
            // Files sharing one FileID, read with a BigInt parameter.
            string strSql = @"select b.ID,b.FileName,b.URL from System_File b where b.FileID=@FileID ";
            DataSet dt = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, FileID);
            DataSource.Query(strSql, param, dt);
            return dt;
        }


        //条件查询获取areaID
        public ResponseData GetAreaLevelList(AreaListE aE, long UserID)
        {

            // Starts as success with an empty record list.
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            try
            {

                DataSet ds = new DataSet();
                ParameterList paramLists = new COSystemLib.Base.ParameterList();

                paramLists.addParameter("@AreaID", System.Data.SqlDbType.BigInt, 8, aE.AreaID);
                paramLists.addParameter("@AreaLevel", System.Data.SqlDbType.BigInt, 8, aE.AreaLevel);
                paramLists.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);


                // The procedure's code is not checked; only the returned tables are read.
                ReturnCode rc = DataSource.RunProc("System_Users_GetAreaLevelList", paramLists, ds);

                if (ds.Tables.Count > 0)
                {
                    DataTable dt1 = ds.Tables[0];

                    // RecordCount equals the number of rows returned.
                    rd.RecordCount = dt1.Rows.Count;

                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        AreaListE areaListE = new AreaListE();

                        areaListE.AreaID = PublicFuction.CNullToInt64(dt1.Rows[i]["AreaID"]);
                        areaListE.AreaName = PublicFuction.CNullToStr(dt1.Rows[i]["AreaName"]);
                        areaListE.AreaLevel = PublicFuction.CNullToInt64(dt1.Rows[i]["AreaLevel"]);

                        rd.Record.Add(areaListE);
                    }
                }

            }
            catch (Exception e)
            {
                // Errors turn the response into "4000"; entries added before the error stay in
                // Record.
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + e.Message;
            }

            return rd;
        }







        /// <summary>
        /// 报修修改内容
        /// </summary>
        /// <returns></returns>
        public ReturnCode UptServiceByBusinessID(ServiceRepairE service)
        {
            ReturnCode result = new ReturnCode();
            // A BusinessID of 0 or below returns -1 without touching the database.
            if (service.BusinessID > 0)
            {
                // Updates content, type, site, charge flag and title of one ticket with
                // parameters.
                string sql = "Update SR_Services set Content=@Content,ServiceTypeID=@ServiceTypeID,Site=@Site,IsChargePay=@IsChargePay,Title=@Title where ID=@BusinessID";
                ParameterList param = new ParameterList();
                param.addParameter("@Content", System.Data.SqlDbType.NVarChar, 200, service.Content);
                param.addParameter("@ServiceTypeID", System.Data.SqlDbType.Int, 8, service.ServiceTypeID);
                param.addParameter("@Site", System.Data.SqlDbType.Int, 8, service.Site);
                param.addParameter("@IsChargePay", System.Data.SqlDbType.Int, 8, service.IsChargePay);
                param.addParameter("@BusinessID", System.Data.SqlDbType.Int, 8, service.BusinessID);
                param.addParameter("@Title", System.Data.SqlDbType.NVarChar, 200, service.Title);
                result = DataSource.Execute(sql, param);
            }
            else
            {
                result.Code = -1;
                result.Message = "BusinessID小于等于0";
            }
            return result;
        }

        #endregion

        #region 微信评分
        /// <summary>
        /// 微信评分
        /// </summary>
        /// <param name="fbE"></param>
        /// <returns></returns>
        public ReturnCode FeeBackFromWeChat(FeedBackEntity fbE)
        {
            // A missing evaluation time becomes DateTime.Now in the server's default text format.
            fbE.EvaluationTime = string.IsNullOrEmpty(fbE.EvaluationTime) ? DateTime.Now.ToString() : fbE.EvaluationTime;

            // Every evaluation is stored in Sr_FeeBackWeChat first.
            string sql = @"insert into Sr_FeeBackWeChat (ServiceID,Satisfaction,Timeliness,CustomerIdea,EvaluationTime)values(@ServiceID,@Satisfaction,@Timeliness,@CustomerIdea,@EvaluationTime)";
            ParameterList param = new ParameterList();
            param.addParameter("@ServiceID", System.Data.SqlDbType.BigInt, 8, fbE.ServiceID);
            param.addParameter("@Satisfaction", System.Data.SqlDbType.Int, 4, fbE.Satisfaction);
            param.addParameter("@Timeliness", System.Data.SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(fbE.Timeliness));
            param.addParameter("@CustomerIdea", System.Data.SqlDbType.NVarChar, 2000, PublicFuction.CNullToStr(fbE.CustomerIdea));
            param.addParameter("@EvaluationTime", System.Data.SqlDbType.VarChar, 50, fbE.EvaluationTime);
            ReturnCode rt = DataSource.Execute(sql, param);

            // 如果4星以上 进行单子回退
            if (fbE.Satisfaction >= 4 && SystemCompany.Company.CompanyID == 172)
            {
                // For company 172 with Satisfaction 4 or higher, the current step is read (0 when
                // not exactly one row) and the ticket is sent back to step 2; the result then
                // replaces the insert result.
                string strBackSql = string.Format("select CurrentStep from WF_MainProgress WITH(NOLOCK) where BusinessID={0}", fbE.ServiceID);
                DataTable dtback = new DataTable();
                DataSource.Query(strBackSql, null, dtback);
                int BackInfo = 0;
                if (dtback != null && dtback.Rows.Count == 1)
                {
                    BackInfo = PublicFuction.CNullToInt(dtback.Rows[0][0]);
                }

                ServiceLib.Service srv = new ServiceLib.Service();
                rt = srv.BackTo(fbE.ServiceID, "业主端评价不满意回退", SystemUsers.UserID, BackInfo, 2);

            }
            return rt;
        }
        #endregion


        /// <summary>
        /// 通过服务类型获取流程
        /// </summary>
        /// <param name="ServiceTypeID"></param>
        /// <returns></returns>
        public NSList<FlowStepE> GetFlowBySrTypeID(long ServiceTypeID)
        {
            DataTable dt = new DataTable();
            WorkFlowLib.WorkFlow wf = new WorkFlowLib.WorkFlow();
            // Flow steps linked to the service type, as returned by the workflow library.
            dt = wf.GetFlowByserviceTypeId(ServiceTypeID);
            NSList<FlowStepE> tData = new NSList<FlowStepE>(dt);

            return tData;
        }


        /// <summary>
        /// 获取缴费部门
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.SrPaymentDepartment> GetPaymentDepartment()
        {
            DataTable dt = new DataTable();
            // The procedure runs without parameters.
            DataSource.RunProc("Services_PaymentDepartmentList",
                null, dt);
            NSList<ServiceLib.Entity.SrPaymentDepartment> nsDT = new NSList<ServiceLib.Entity.SrPaymentDepartment>(dt);
            return nsDT;
        }
        /// <summary>
        /// 修改报事缴款记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode SrChargeDetailEdit(SR_Services_ChargeDetail model)
        {
            ReturnCode rc = new ReturnCode();

            DataTable dt = new DataTable();
            //执行结果
            ParameterList paramLists = new COSystemLib.Base.ParameterList();
            paramLists.addParameter("@PaidChargeSum", System.Data.SqlDbType.Decimal, 200, model.PaidChargeSum);
            paramLists.addParameter("@PaymentMode", System.Data.SqlDbType.NVarChar, 8, model.PaymentMode);
            paramLists.addParameter("@ServiceID", System.Data.SqlDbType.BigInt, 8, model.ServiceID);
            paramLists.addParameter("@TaxAmount", System.Data.SqlDbType.Decimal, 8, model.TaxAmount);
            paramLists.addParameter("@NoTaxAmount", System.Data.SqlDbType.Decimal, 8, model.NoTaxAmount);
            paramLists.addParameter("@DBID", System.Data.SqlDbType.Int, 4, model.DBID);
            paramLists.addParameter("@ChargeDetailID", System.Data.SqlDbType.BigInt, 8, model.ChargeDetailID);
            // Type is always 1 for this edit.
            paramLists.addParameter("@Type", System.Data.SqlDbType.Int, 4, 1);
            paramLists.addParameter("@PayTime", System.Data.SqlDbType.VarChar, 20, model.PayTime); 

            rc = DataSource.RunProc("SR_Services_ChargeDetailEdit", paramLists, dt);

            // A negative code gets a summary that includes the code.
            if (rc.Code < 0)
                rc.Summary = "修改报事缴款记录,错误代码:" + rc.Code + ",请联系开发商!";
            return rc;
        }


        /// <summary>
        /// 评价
        /// </summary>
        /// <param name="fbE"></param>
        /// <returns></returns>
        public ReturnCode FeeBackFromYGC(FeedBackEntity fbE)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@FeedBackStatus", System.Data.SqlDbType.Int, 8, fbE.FeedBackStatus);
            paras.addParameter("@IsResponsedIn30m", System.Data.SqlDbType.Int, 8, fbE.IsResponsedIn30m);
            paras.addParameter("@IsVisitedIn2h", System.Data.SqlDbType.Int, 8, fbE.IsVisitedIn2h);
            paras.addParameter("@IsCleaned", System.Data.SqlDbType.Int, 8, fbE.IsCleaned);
            paras.addParameter("@IsAuto", System.Data.SqlDbType.Int, 8, fbE.IsAuto);
            paras.addParameter("@IsVisitedOnTime", System.Data.SqlDbType.Int, 8, fbE.IsVisitedOnTime);
            paras.addParameter("@CustomerIdea", System.Data.SqlDbType.VarChar, 2000, fbE.CustomerIdea);
            paras.addParameter("@Satisfaction", System.Data.SqlDbType.Int, 8, fbE.Satisfaction);
            paras.addParameter("@BackUserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            paras.addParameter("@ServiceID", System.Data.SqlDbType.BigInt, 8, fbE.ServiceID);

            // Runs the feedback procedure as the session user.
            ReturnCode rc = DataSource.RunProc("SR_ServiceInstFeedbackYGC", paras);
            // Known procedure codes -100 and -1 get readable summaries; other codes keep theirs.
            if (rc.Code == -100)
                rc.Summary = "工单编号不能为0";
            if (rc.Code == -1)
                rc.Summary = "评价失败";

            return rc;
        }



        public System.Collections.Generic.List<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceCotors> GetSrCotorList(string ServiceId)
        {
            List<SR_ServiceCotors> tdata = new List<SR_ServiceCotors>();
            ServiceLib.Service service = new ServiceLib.Service();
            DataTable dt = new DataTable();
            dt = service.GetServiceCotorsList(ServiceId);
            // An empty list when nothing is found.
            if (dt != null && dt.Rows.Count > 0)
            {
                tdata = ConvertHelper<SR_ServiceCotors>.FillModel(dt);
            }

            return tdata;
        }
        public ReturnCode SrCotorsAddorEdit(SR_ServiceCotors model)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            // WorkHours is passed as text; CotorsId decides between add and edit inside
            // ServiceLib.
            ReturnCode rc = service.ServiceCotorsAddorEdit(model.ServiceId, model.UserId, model.WorkHours.ToString(), model.Remark, model.CotorsId);
            return rc;
        }

        public ReturnCode SrCotorsDel(SR_ServiceCotors model)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            ReturnCode rc = service.ServiceCotorsDel(model.CotorsId);
            return rc;
        }

        #region 消息列表及编辑
        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public NSList<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage> SrGetMessage(SR_ServiceMessage model)
        {
            // PageSize 0 becomes 20; an empty condition limits to IsRead 0 or 1.
            if (model.PageSize == 0)
                model.PageSize = 20;
            if (string.IsNullOrEmpty(model.Condition))
                model.Condition = " and a.IsRead in(0,1)";
            ServiceLib.Service service = new ServiceLib.Service();
            DataSet ds = service.GetServiceMessage(model.UserId, model.Condition, model.PageSize, model.PageIndex);
            // null from ServiceLib is passed on.
            if (ds == null)
                return null;
            NSList<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage> nsDT = new NSList<SydeBex.Entity.CRM.ServiceManagement.SR_ServiceMessage>(ds.Tables[0]);
            // The total comes from the "num" column of the second table.
            nsDT.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0]["num"]);
            return nsDT;
        }
        /// <summary>
        /// 编辑消息列表，已读写入
        /// </summary>
        /// <param name="SrMessageId"></param>
        /// <returns></returns>
        public ReturnCode SrEditMessage(long SrMessageId)
        {
            ServiceLib.Service service = new ServiceLib.Service();
            ReturnCode rc = service.EditSrMessage(SrMessageId);
            return rc;
        }

        #endregion


        #region 微信获取报修产生的费用
        /// <summary>
        /// 微信获取报修产生的费用
        /// </summary>
        /// <param name="ServicesID"></param>
        /// <returns></returns>
        public List<ServicesGetWeChat> GetWeChatByServicesID(long ServicesID)
        {
            List<ServicesGetWeChat> tData = new List<ServicesGetWeChat>();
            // All WeChat evaluations stored for the ticket.
            string sql = string.Format(@"select * from  Sr_FeeBackWeChat with(nolock) where ServiceID='{0}'", ServicesID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                tData = ConvertHelper<ServicesGetWeChat>.FillModel(dt);
            }
            return tData;
        }
        #endregion

        #region 企微获取报修列表
        /// <summary>
        /// 企微获取报修列表
        /// </summary>
        public NSList<ServiceSearchModel> ServiceSearchQW(ServiceSearch model)
        {
            ParameterList paramLists = new ParameterList();
            // Zero-based pages: pageSize 10 and pageindex 1 request rows 11 to 20.
            int beginIndex = model.pageSize * model.pageindex + 1;
            int endIndex = model.pageSize * (model.pageindex + 1);
            //计算公式（当前页-1）*均页数+1 min
            //当前页*均页数 max

            paramLists.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramLists.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar, 0, model.PrecinctID);
            paramLists.addParameter("@FlowCatalog", System.Data.SqlDbType.VarChar, 200, model.FlowCatalog);
            paramLists.addParameter("@Keyword", global::System.Data.SqlDbType.VarChar, 100, model.Keyword);
            paramLists.addParameter("@FlowState", System.Data.SqlDbType.VarChar, 40, model.FlowState);
            paramLists.addParameter("@ServiceLevel", System.Data.SqlDbType.Int, 4, model.ServiceLevel);
            paramLists.addParameter("@Sources", global::System.Data.SqlDbType.VarChar, 50, model.Sources);
            paramLists.addParameter("@ServiceKind", global::System.Data.SqlDbType.VarChar, 20, model.ServiceKind);
            paramLists.addParameter("@ServiceState", global::System.Data.SqlDbType.VarChar, 200, model.ServiceState);
            paramLists.addParameter("@OrderBy", global::System.Data.SqlDbType.VarChar, 40, model.OrderBy);
            paramLists.addParameter("@BeginIndex", global::System.Data.SqlDbType.VarChar, 10, beginIndex);
            paramLists.addParameter("@EndIndex", global::System.Data.SqlDbType.VarChar, 10, endIndex);

            DataSet ds = new DataSet();
            // A negative code returns null.
            ReturnCode rc = DataSource.RunProc("Services_SearchServiceWq", paramLists, ds);
            if (rc.Code < 0)
            {
                return null;
            }

            // Table 0 holds the tickets, table 1 the photos matched by BusinessID, and table 2 the
            // total count.
            NSList<ServiceSearchModel> nsDT = new NSList<ServiceSearchModel>(ds.Tables[0]);
            for (int z = 0; z < ds.Tables[0].Rows.Count; z++)
            {
                if (nsDT[z].ReportPhoto > 0)
                {
                    DataRow[] arr = ds.Tables[1].Select("BusinessID='" + nsDT[z].BusinessID + "'");
                    if (arr != null && arr.Length > 0)
                        nsDT[z].ReportPhotoList = ConvertHelper<ReportPhotoList>.FillModel(arr);
                }
            }

            nsDT.RecodeCount = PublicFuction.CNullToInt(ds.Tables[2].Rows[0][0]);

            return nsDT;
        }
        #endregion

        #region 企微获取流转信息
        /// <summary>
        /// 企微获取流转信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public NSList<ServiceFlowStepHistory> GetServiceFlowStepHistoryList(ServiceFlowWQ model)
        {
            ParameterList paramLists = new ParameterList();
            paramLists.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, model.BusinessID);

            DataTable dt = new DataTable();
            // A negative code returns null.
            ReturnCode rc = DataSource.RunProc("Services_GetServiceFlowStepHistoryList", paramLists, dt);
            if (rc.Code < 0)
            {
                return null;
            }

            NSList<ServiceFlowStepHistory> nsDT = new NSList<ServiceFlowStepHistory>(dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // StepFileID holds a comma-separated list of file IDs for the step.
                if (!string.IsNullOrEmpty(nsDT[i].StepFileID))

                {
                    List<long> stepFileIds = new List<long>();
                    foreach (string part in nsDT[i].StepFileID.Split(','))
                    {
                        long stepFileId;
                        // Each part is trimmed of spaces and single quotes and kept only if it
                        // parses as a long; "'12', '15',x" gives 12 and 15.
                        if (long.TryParse(part.Trim().Trim('\''), out stepFileId))
                            stepFileIds.Add(stepFileId);
                    }
                    if (stepFileIds.Count > 0)
                    {
                        // Only parsed numbers reach the IN list, and when none parse no query
                        // runs.
                        string strSql = "select FileName,FileID,ID,URL from System_File with(nolock) where FileID in(" + string.Join(",", stepFileIds) + ")";
                        DataTable dt1 = new DataTable();
                        DataSource.Query(strSql, null, dt1);
                        if (dt1 != null && dt1.Rows.Count > 0)
                            nsDT[i].StepFileList = ConvertHelper<StepFile>.FillModel(dt1);
                    }
                }

            }


            return nsDT;
        }
        #endregion

        #region 转LS新增---获取物业设备编号
        /// <summary>
        /// 获取物业设备编号
        /// </summary>
        /// <param name="BimEquipCode"></param>
        /// <returns></returns>
        public long GetEquipByBIMCode(string BimEquipCode)
        {
            // 0 when no equipment has the BIM code; the ID is read with CNullToInt.
            int equipID = 0;
            string strSql = "select ID from Wygl_Equip_Equip with(nolock) where BIMCode=@BIMCode";
            ParameterList param = new ParameterList();
            param.addParameter("@BIMCode", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BimEquipCode));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                equipID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
            }

            return equipID;

        }
        #endregion

        #region 企微接口

        #region 获取报事列表接口
        /// <summary>
        /// 企微-->获取报事列表接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public NSList<EldaDexCybeLixServiceListE> EldaDexCybeLixGetServiceList(EldaDexCybeLixServiceList o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList paramLists = new COSystemLib.Base.ParameterList();
            // The house IDs are joined into one comma-separated VarChar parameter.
            paramLists.addParameter("@HouseIds", System.Data.SqlDbType.VarChar, 8000, string.Join(",", o.houseIds));
            paramLists.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, o.pageNum);
            paramLists.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, o.pageSize);
            DataSet dt = new DataSet();
            rc = DataSource.RunProc("Services_EldaDexCybeLixGetServiceList", paramLists, dt);
            // Table 0 holds the tickets, 1 the total count and 2 the photos.
            DataTable dt1 = (dt).Tables[0];
            DataTable dt2 = (dt).Tables[1];
            NSList<EldaDexCybeLixServiceListE> s = new NSList<EldaDexCybeLixServiceListE>(dt1);

            int i = 0;
            for (; i < dt.Tables[0].Rows.Count; i++)
            {
                if (s[i].ReportPhotoID > 0)
                {
                    // Photos are matched by ServiceID for tickets with a positive ReportPhotoID.
                    DataRow[] arr = dt.Tables[2].Select("ServiceID='" + s[i].id + "'");
                    if (arr != null && arr.Length > 0)
                        s[i].fileList = ConvertHelper<QWReportPhotoList>.FillModel(arr);
                }
            }
            s.RecodeCount= PublicFuction.CNullToInt(dt2.Rows[0][0]) ;
            return s;
        }
        #endregion


        #region 获取工单统计接口
        /// <summary>
        /// 企微--->获取工单统计接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EldaDexCybeLixServiceStatisticsE> EldaDexCybeLixGetServiceStatistics(EldaDexCybeLixServiceList o)
        {
            // Per-room ticket counts over the last year, for non-cancelled tickets received before
            // now.
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            StringBuilder strSql = new StringBuilder();
            // The satisfaction count uses f2, which joins only when Satisfaction (NULL read as 1)
            // is below 3; a NULL score joins but is read as 999 and is not counted.
            strSql.Append(@"
            select 
            	a.CustomerRoomID 																					as houseId		 --房间Id
            	,sum(case when b.StyleID=2 then 1 else 0 end) 														as complaintCount	 --投诉
            	,sum(case when b.StyleID in(3,4,15) then 1 else 0 end) 											as repairCount		 --报修
            	,count(a.ID) 																						as totalCount		 --总数量
            	,sum(case when c.ProgressStatus=5 then 1 else 0 end) 												as accomplishCount	 --分母/已完成数量
            	,sum(case when cast(isnull(f2.Satisfaction,999) as int)<3 then 1 else 0 end)	as satisfactionCount --分子/满意数量
            from SR_Services a with(nolock)
            	left join WF_Flow b with(nolock) on a.FlowID=b.FlowID
				left join WF_MainProgress c with(nolock) on a.ID=c.BusinessID
            	left join SR_Feedback f  WITH(NOLOCK) on f.ID=a.LastFeedBackID
            	left join SR_Feedback f2  WITH(NOLOCK) on f2.ID=f.ID and cast(isnull(f2.Satisfaction,1) as int)<3
            where 
                1=1
            	and IsNull(a.IsCancel,0)=0   
            	and a.ReceptionDate<getdate() 
            	and a.ReceptionDate>=dateadd(yy,-1,getdate())
            ");
            // A null or empty houseIds list leaves out the room filter, so every room is counted.
            if (o.houseIds != null && o.houseIds.Count > 0)
                strSql.Append(" and a.CustomerRoomID  in ( " + string.Join(",", o.houseIds) + ")");
            // One result row per room.
            strSql.Append(" GROUP BY a.CustomerRoomID");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);

            List<EldaDexCybeLixServiceStatisticsE> s = ConvertHelper<EldaDexCybeLixServiceStatisticsE>.FillModel(dt);

            return s;
        }
        #endregion

        #region 获取工单统计A区、B区、C区
        /// <summary>
        /// 企微--->获取工单统计A区、B区、C区
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public Service_ServiceStatistics GetServiceStatistics(Service_ServiceStatistics o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList paramLists = new COSystemLib.Base.ParameterList();
            // The project IDs are joined into one comma-separated parameter.
            paramLists.addParameter("@PrecinctIds", System.Data.SqlDbType.VarChar, 8000, string.Join(",", o.precinctIdList));
            paramLists.addParameter("@DateFlag", System.Data.SqlDbType.Int, 4, o.dateFlag);
            paramLists.addParameter("@QueryDate", System.Data.SqlDbType.VarChar, 50, o.queryDate);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Services_GetServiceStatistics", paramLists, ds);
            DataTable dt = (ds).Tables[0];

            // The four totals are read from the first row; with no rows the object keeps its
            // incoming values.
            if (dt != null && dt.Rows.Count > 0)
            {
                o.addTotalCount = PublicFuction.CNullToInt(dt.Rows[0]["addTotalCount"]);
                o.accomplishCount = PublicFuction.CNullToInt(dt.Rows[0]["accomplishCount"]);
                o.dealingCount = PublicFuction.CNullToInt(dt.Rows[0]["dealingCount"]);
                o.unresolvedCount = PublicFuction.CNullToInt(dt.Rows[0]["unresolvedCount"]);
            }

            // The same object that was passed in is returned.
            return o;
        }


        /// <summary>
        /// 企微-->获取工单统计A区、B区、C区 参数对象
        /// </summary>
        public class Service_ServiceStatistics
        {
            public List<long> precinctIdList { set; get; }

            public int dateFlag { set; get; }


            public string queryDate { set; get; }

            /// <summary>
            /// addTotalCount, accomplishCount, dealingCount and unresolvedCount are outputs filled
            /// by GetServiceStatistics.
            /// </summary>
            public long addTotalCount { set; get; }


            public long accomplishCount { set; get; }


            public long dealingCount { set; get; }


            public long unresolvedCount { set; get; }
        }


        #endregion

        #endregion

        #endregion
    }





}
