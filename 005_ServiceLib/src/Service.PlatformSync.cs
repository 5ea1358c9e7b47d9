/*
 * Moves service work orders (SR_Services rows) between the local database and two external HTTP
 * services, reached through DoHttpPost.DoPostJsonForLS and DoPostJsonForGX, and also provides a
 * few local query helpers. An outbound transfer has two steps. First a Post...ForTransfer method
 * loads the order with GetServiceById, serializes a request, posts it and reads the JSON reply.
 * Only when that returns true does TransferToLS or TransferToGX copy each Hashtable entry into a
 * VarChar parameter for a stored procedure. Inbound callbacks skip HTTP and pass the Hashtable
 * straight to a procedure, logging and rethrowing on failure. The batch methods select unsynced
 * rows with a Top-limited query, post each row, and mark it only after the remote side accepts it,
 * so rows that fail stay selectable on the next run.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;
using ServiceLib.Entity;
using Newtonsoft.Json;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 获取流程
        /// </summary>
        /// <param name="stylecatalog"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataTable CRMServiceGetFlowByStyle(string stylecatalog, long UserId)
        {
            // Returns flow step rows, with FlowName, for steps the user is assigned to that have
            // stepflag '1'. Only enabled flows (IsUsing=1) are included, and only those whose
            // style catalog matches and whose flowcatalog appears as a ParamTypeID '2' parameter
            // value.
            DataTable ret = new DataTable();
            // UserId is formatted directly into the text, while stylecatalog is bound through
            // @stylecatalog as a single VarChar(4000). A flow row repeats once for each matching
            // wf_catalogurl row, because that table is joined only on stylecatalog.
            string G = string.Format(
                @"select a.FlowName,b.* from wf_flow a ,   wf_flowstep b , wf_stepuser c , System_Style d , wf_catalogurl e ,System_ParamValue f   WITH(NOLOCK)   where  c.userid ='{0}'  and b.flowid = c.flowid and b.stepid = c.stepid and b.stepflag = '1'   and a.flowid = b.flowid   and a.styleid = d.styleid   and e.stylecatalog = d.stylecatalog and   d.stylecatalog in (@stylecatalog)   and a.flowcatalog = f.ParamValue and f.ParamTypeID='2'  and a.IsUsing=1 ", UserId);
            ParameterList ppp = new ParameterList();
            ppp.addParameter("@stylecatalog", SqlDbType.VarChar, 4000, stylecatalog);
            DataSource.Query(G, ppp, ret);
            ppp.clareParameters();
            return ret;
        }

        /// <summary>
        /// The order is pushed to LS first and recorded locally only afterwards.
        /// Services_TransferToLS runs only when PostToLSForTransfer returns true.
        /// </summary>
        public ReturnCode TransferToLS(Hashtable ht)
        {
            ReturnCode RC = new ReturnCode();
            bool isPost = false;
            string returnMsg = string.Empty;
            // An exception from the post, such as an HTTP failure in DoPostJsonForLS, is caught
            // here. isPost then stays false, so the else branch below decides the final result.
            try
            {
                isPost = this.PostToLSForTransfer(ht, ref returnMsg);
            }
            catch (Exception ex)
            {
                RC.Code = -1;
                RC.Summary = "提交至集团处失败，原因为:" + ex.ToString();
            }
            if (isPost)
            {
                DataTable returnInfo = new DataTable();
                ParameterList ppp = new ParameterList();
                // Each Hashtable entry becomes a procedure parameter whose name is the key
                // unchanged. Values are sent as VarChar(2000) text and nulls stay null. For
                // example, an entry "ID" = 12 becomes parameter "ID" with the value "12", so the
                // keys must line up with the procedure's parameter names.
                IDictionaryEnumerator ptr = ht.GetEnumerator();
                while (ptr.MoveNext())
                {
                    ppp.addParameter(ptr.Key.ToString()                        
                        , System.Data.SqlDbType.VarChar, 2000, ptr.Value == null ? (object)null : (object)ptr.Value.ToString());
                }
                // The procedure's ReturnCode replaces RC completely, so the caller sees its Code
                // and Summary rather than anything set earlier.
                RC = DataSource.RunProc("Services_TransferToLS", ppp, returnInfo);
                ppp.clareParameters();
            }
            else //　转地产集团失败，改为转回失败
            {
                // A false post gives Code -1, with the message that PostToLSForTransfer wrote into
                // returnMsg.
                RC.Code = -1;
                RC.Summary = returnMsg;
            }
            
            return RC;
        }

        /// <summary>
        /// 集团转回
        /// </summary>
        /// <param name="ht"></param>
        public void TransferFromLS(Hashtable ht)
        {
            // Applies a return coming back from LS. There is no HTTP call; the Hashtable goes
            // straight into Services_TransferBackFromLS, using the same key-to-parameter mapping
            // as TransferToLS.
            DataTable returnInfo = new DataTable();
            try
            {
                ParameterList ppp = new ParameterList();
                IDictionaryEnumerator ptr = ht.GetEnumerator();
                while (ptr.MoveNext())
                {
                    ppp.addParameter(ptr.Key.ToString()                        
                        , System.Data.SqlDbType.VarChar, 2000, ptr.Value == null ? (object)null : (object)ptr.Value.ToString());
                }
                ReturnCode rc = DataSource.RunProc("Services_TransferBackFromLS", ppp, returnInfo);
                ppp.clareParameters();
                // A negative code is turned into an exception so that the catch below handles it
                // the same way as a database error: it is logged to SystemOperationLog and then
                // rethrown to the caller.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add(string.Format("集团转回失败，原因为：{0}", ex.ToString()));
                throw;
            }
        }
        /// <summary>
        /// 地产转回
        /// </summary>
        /// <param name="ht"></param>
        public void TransferFromGX(Hashtable ht)
        {
            // Same shape as TransferFromLS, but it runs Services_TransferBackFromGX and logs under
            // its own message, so the keys in ht must match that procedure's parameters.
            DataTable returnInfo = new DataTable();
            try
            {
                ParameterList ppp = new ParameterList();
                IDictionaryEnumerator ptr = ht.GetEnumerator();
                while (ptr.MoveNext())
                {
                    ppp.addParameter(ptr.Key.ToString()
                        , System.Data.SqlDbType.VarChar, 2000, ptr.Value == null ? (object)null : (object)ptr.Value.ToString());
                }
                ReturnCode rc = DataSource.RunProc("Services_TransferBackFromGX", ppp, returnInfo);
                ppp.clareParameters();
                // Negative codes become exceptions, which are logged and then rethrown with
                // "throw;" to keep the original stack trace.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add(string.Format("地产转回失败，原因为：{0}", ex.ToString()));
                throw;
            }
        }
        public void SyncServiceStateFromLS(Hashtable ht)
        {
            // Stores a state update received from LS through Services_SyncServiceStateFromLS.
            // Database errors and negative return codes are both logged, then rethrown.
            DataTable returnInfo = new DataTable();
            try
            {
                ParameterList ppp = new ParameterList();
                IDictionaryEnumerator ptr = ht.GetEnumerator();
                while (ptr.MoveNext())
                {
                    ppp.addParameter(ptr.Key.ToString()
                        , System.Data.SqlDbType.VarChar, 2000, ptr.Value == null ? (object)null : (object)ptr.Value.ToString());
                }
                ReturnCode rc = DataSource.RunProc("Services_SyncServiceStateFromLS", ppp, returnInfo);
                ppp.clareParameters();
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add(string.Format("同步工单状态失败，原因为：{0}", ex.ToString()));
                throw;
            }
        }

        public ReturnCode TransferToGX(Hashtable ht)
        {
            // Mirror of TransferToLS for GX. PostToGXForTransfer must return true before
            // Services_TransferToGX is run with the Hashtable contents; otherwise RC carries Code
            // -1 and returnMsg.
            ReturnCode RC = new ReturnCode();
            bool isPost = false;
            string returnMsg = string.Empty;
            try
            {
                // Exceptions thrown while posting to GX are caught here, so this method reports
                // failure through RC instead of throwing.
                isPost = this.PostToGXForTransfer(ht, ref returnMsg);
            }
            catch (Exception ex)
            {
                RC.Code = -1;
                RC.Summary = "提交至地产失败，原因为:" + ex.ToString();
            }
            if (isPost)
            {
                DataTable returnInfo = new DataTable();
                ParameterList ppp = new ParameterList();
                IDictionaryEnumerator ptr = ht.GetEnumerator();
                while (ptr.MoveNext())
                {
                    ppp.addParameter(ptr.Key.ToString()
                        , System.Data.SqlDbType.VarChar, 2000, ptr.Value == null ? (object)null : (object)ptr.Value.ToString());
                }
                // The stored procedure's ReturnCode becomes the method's result on the success
                // path.
                RC = DataSource.RunProc("Services_TransferToGX", ppp, returnInfo);
                ppp.clareParameters();
            }
            else //　转地产集团失败，改为转回失败
            {
                RC.Code = -1;
                RC.Summary = returnMsg;
            }

            return RC;
        }


        /// <summary>
        /// 获取单据信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public NSList<ServiceEntity> GetServiceById(string ID)
        {
            // ID is bound as VarChar(20), so numeric order ids are passed as text.
            ParameterList ppp = new ParameterList();
            NSList<ServiceEntity> reList = new NSList<ServiceEntity>();
            ppp.addParameter("@ID", SqlDbType.VarChar, 20, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Services_GetServiceById", ppp, dt);
            // A negative code leaves the list empty rather than throwing. The Post methods rely on
            // Count > 0 to tell a found order from a missing one.
            if (rc.Code >= 0)
            {
                reList = new NSList<ServiceEntity>(dt);
            }
            return reList;
        }

        /// <summary>
        /// 推送至集团
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="LSID"></param>
        /// <returns></returns>
        public bool PostToLSForSyncInfo(Hashtable ht, ref string LSID)
        {
            // Creates the order on LS when it has no FServicecode yet, and hands back the remote
            // id through LSID on success. ht must contain "ID", because ht["ID"].ToString() is
            // called unconditionally. Only the first row of the lookup is used.
            NSList<ServiceEntity> lstMenber = new Service().GetServiceById(ht["ID"].ToString());
            if (lstMenber.Count > 0)
            {
                string RequestContent = string.Empty; //请求Body
                string RequestUrl = string.Empty; //请求Url
                // An empty FServicecode means the order was never pushed. A filled one means it is
                // already synced, so the method logs that and returns false without posting.
                if (string.IsNullOrEmpty(lstMenber[0].FServicecode))
                {
                    SR_Service_SyncInfoToLS SyncInfo = new SR_Service_SyncInfoToLS();
                    SyncInfo.outWorkId = ht["ID"].ToString();
                    SyncInfo.acceptName = lstMenber[0].ReceptionUserName;
                    // acceptTime and reportTime are both derived from CreateDate and sent in
                    // yyyy-MM-dd HH:mm:ss form.
                    SyncInfo.acceptTime = DateTime.Parse(PublicFunction.Str2Date(lstMenber[0].CreateDate.ToString())).ToString("yyyy-MM-dd HH:mm:ss");
                    SyncInfo.appUDID = "1004";
                    SyncInfo.area = 0;
                    SyncInfo.content = lstMenber[0].Content;
                    // DateTime.MinValue formats as 0001-01-01 00:00:00, which is what is sent as
                    // the deadline.
                    SyncInfo.disposeDeadline = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss");
                    SyncInfo.emergencyLevel = lstMenber[0].LevelName;
                    SyncInfo.flowPeople = lstMenber[0].SubUserName;
                    SyncInfo.flowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    SyncInfo.isVisible = 1;
                    SyncInfo.linkmanMobile = lstMenber[0].ContactPhone;
                    // Empty contact name and address are replaced with placeholder text, so these
                    // two fields are never sent blank.
                    SyncInfo.linkmanName = string.IsNullOrEmpty(lstMenber[0].ContactName) ? "联系人" : lstMenber[0].ContactName;
                    SyncInfo.location = string.IsNullOrEmpty(lstMenber[0].ContactAddress) ? "请直接咨询联系人" : lstMenber[0].ContactAddress;
                    SyncInfo.operationRecord = "";
                    SyncInfo.operationType = "";
                    SyncInfo.outUserId = lstMenber[0].CustomerID.ToString();
                    SyncInfo.WorkCode = lstMenber[0].ServicesID;
                    SyncInfo.picture = lstMenber[0].picUrl;
                    SyncInfo.problemContent = lstMenber[0].Content;
                    SyncInfo.problemName = "报事";
                    SyncInfo.processor=lstMenber[0].SubUserName;
                    SyncInfo.projectCode = lstMenber[0].PrecinctID.ToString();
                    // When the room id equals the precinct id, "0" is sent instead. For example,
                    // room 501 with precinct 12 sends "501", while room 12 with precinct 12 sends
                    // "0".
                    SyncInfo.realEstateCode = lstMenber[0].CustomerRoomID == lstMenber[0].PrecinctID ? "0" : lstMenber[0].CustomerRoomID.ToString();
                    SyncInfo.recordState = "待处理";
                    // A missing reporter phone or name becomes a single space, not an empty
                    // string.
                    SyncInfo.reportMobile = string.IsNullOrEmpty(lstMenber[0].MobilePhone) ? " " : lstMenber[0].MobilePhone;
                    SyncInfo.reportName = string.IsNullOrEmpty(lstMenber[0].CustomerName) ? " " : lstMenber[0].CustomerName;
                    SyncInfo.reportTime = DateTime.Parse(PublicFunction.Str2Date(lstMenber[0].CreateDate.ToString())).ToString("yyyy-MM-dd HH:mm:ss");
                    // The fallback label applies only when Sources is null; an empty string is
                    // sent as is.
                    SyncInfo.requestSource = lstMenber[0].Sources ?? "新视窗";
                    SyncInfo.scope = 1;
                    SyncInfo.supplement = "";
                    SyncInfo.workSource = 2;
                    SyncInfo.workType = 0;
                    RequestContent = JsonConvert.SerializeObject(SyncInfo);
                    RequestUrl = "/api/worksheet/v1/worksheet/exterior/submit";
                }
                else
                {
                    new SystemOperationLog().add(string.Format("同步工单信息失败，数据已经同步，工单号为：{0}", ht["ID"].ToString()));
                    return false;
                }

                // The HTTP call sits outside the try block, so an exception from DoPostJsonForLS
                // propagates to the caller instead of being logged here.
                string returnContent = DoHttpPost.DoPostJsonForLS(RequestContent, RequestUrl);
                try
                {
                    // resultCode "0" means success, and data then holds the new LS id. An
                    // unparsable reply, a reply that deserializes to null, or a null data field
                    // all end in the catch, which logs the raw reply and returns false.
                    SR_Service_PostToLS_Req RequestInfo = JsonConvert.DeserializeObject<SR_Service_PostToLS_Req>(returnContent);
                    if (RequestInfo.resultCode == "0")
                    {
                        LSID = RequestInfo.data.ToString();
                        return true;
                    }
                    new SystemOperationLog().add(string.Format("同步工单信息失败，失败原因为：{0}", RequestInfo.resultMsg));
                    return false;
                }
                catch
                {
                    new SystemOperationLog().add(string.Format("同步工单信息解析异常：{0}", returnContent));
                    return false;
                }
            }
            else
            {
                new SystemOperationLog().add(string.Format("同步工单信息失败，未找到该工单，工单号为：{0}", ht["ID"].ToString()));
                return false;
            }

        }


        /// <summary>
        /// 推送至集团
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public bool PostToLSForTransfer(Hashtable ht, ref string returnMsg)
        {
           
            string RequestContent = ""; //请求Body
            string RequestUrl = ""; //请求Url

            // The order must exist locally, because its stored FServicecode is what identifies the
            // work sheet on LS.
            NSList<ServiceEntity> lstMenber = new Service().GetServiceById(ht["ID"].ToString());
            if (lstMenber.Count > 0)
            {
                // FServicecode is converted to Int64 for workSheetId, and ht["Reason"] is passed
                // as the remark through CNullToStr.
                RequestContent = JsonConvert.SerializeObject(new SR_Service_Back_Ls { workSheetId = PublicFuction.CNullToInt64(lstMenber[0].FServicecode),
                remark=PublicFuction.CNullToStr(ht["Reason"]),workSubject=1,appUDID=1004});
                RequestUrl = "/api/worksheet/v1/worksheet/reSubmitFailWorkSheet";
                // An exception from the post escapes this method; TransferToLS catches it.
                string returnContent = DoHttpPost.DoPostJsonForLS(RequestContent, RequestUrl);
                try
                {
                    SR_Service_PostToLS_Req RequestInfo = JsonConvert.DeserializeObject<SR_Service_PostToLS_Req>(returnContent);
                    if (RequestInfo.resultCode == "0")
                    {
                        // On success returnMsg is left unchanged; every failure path below fills
                        // it before returning false.
                        return true;
                    }
                    returnMsg = string.Format("转集团单失败，失败原因为：{0}", RequestInfo.resultMsg);
                    new SystemOperationLog().add(returnMsg);
                    return false;
                }
                catch 
                {
                    returnMsg = string.Format("转集团单返回解析异常：{0}", returnContent);
                    new SystemOperationLog().add(returnMsg);
                    return false;
                }
                
            }
            else
            {
                // A missing order is reported through returnMsg as well as the log, so
                // TransferToLS can pass the reason on.
                returnMsg = string.Format("转集团单失败，未找到该工单，工单号为：{0}", ht["ID"].ToString());
                new SystemOperationLog().add(returnMsg);
                return false;
            }

        }

        

        /// <summary>
        /// 推送至地产回调
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public bool PostToGXForTransfer(Hashtable ht, ref string returnMsg)
        {
            string RequestContent = ""; //请求Body
            string RequestUrl = ""; //请求Url

            NSList<ServiceEntity> lstMenber = new Service().GetServiceById(ht["ID"].ToString());
            if (lstMenber.Count > 0)
            {
                // GX identifies the order by FServicecode (id) and ServicesID (code). Reason and
                // Remark come from ht, read through CNullToStr.
                SR_Service_Back_Gx Instance = new SR_Service_Back_Gx();
                Instance.id = PublicFuction.CNullToStr(lstMenber[0].FServicecode);
                Instance.code = PublicFuction.CNullToStr(lstMenber[0].ServicesID);
                Instance.cause = PublicFuction.CNullToStr(ht["Reason"]);
                Instance.remark = PublicFuction.CNullToStr(ht["Remark"]);
                // timeStamp is the number of milliseconds since the Unix epoch in UTC. For
                // example, 1.5 seconds after the epoch gives 1500.
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                Instance.timeStamp = PublicFuction.CNullToInt64(ts.TotalMilliseconds);
                RequestContent = JsonConvert.SerializeObject(Instance);
                RequestUrl = "/smart-manage/openAPI/transferOrderReceive/v1";
                // An exception from DoPostJsonForGX escapes this method; TransferToGX catches it.
                string returnContent = DoHttpPost.DoPostJsonForGX(RequestContent, RequestUrl);
                try
                {
                    SR_Service_PostToGX_Req RequestInfo = JsonConvert.DeserializeObject<SR_Service_PostToGX_Req>(returnContent);
                    // GX signals success with the integer code 200, unlike the string resultCode
                    // "0" used by LS. Here returnMsg is set and logged on success as well as on
                    // failure.
                    if (RequestInfo.code == 200)
                    {
                        returnMsg = string.Format("转地产单成功。：{0}",  RequestInfo.message);
                        new SystemOperationLog().add(returnMsg);
                        return true;
                    }
                    returnMsg = string.Format("转地产单失败，失败原因为：{0}", RequestInfo.message);
                    new SystemOperationLog().add(returnMsg);
                    return false;
                }
                catch
                {
                    returnMsg = string.Format("转地产单返回解析异常：{0}", returnContent);
                    new SystemOperationLog().add(returnMsg);
                    return false;
                }

            }
            else
            {
                // A missing order fills returnMsg, which TransferToGX copies into its Summary.
                returnMsg = string.Format("转地产单失败，未找到该工单，工单号为：{0}", ht["ID"].ToString());
                new SystemOperationLog().add(returnMsg);
                return false;
            }


        }

        /// <summary>
        /// 推送至集团
        ///  状态转换
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public bool PostToLSForSyncServiceState(Hashtable ht)
        {
            string RequestContent = ""; //请求Body
            string RequestUrl = ""; //请求Url

            NSList<ServiceEntity> lstMenber = new Service().GetServiceById(ht["ID"].ToString());
            // Only orders that have already been pushed (non-empty FServicecode) get a state
            // update. A missing order and an order not yet synced both log the same not-found
            // message.
            if (lstMenber.Count > 0 && !string.IsNullOrEmpty(lstMenber[0].FServicecode))
            {
                SR_SR_Service_Transfer_LS Instance = new SR_SR_Service_Transfer_LS();
                Instance.outWorkId = ht["ID"].ToString();
                Instance.flowPeople = lstMenber[0].SubUserName;
                // ServiceState "7" maps to 已完成, "3" maps to 已关闭, and any other value maps to 汇报进展.
                // For example, state "5" is reported as progress.
                Instance.recordState = lstMenber[0].ServiceState == "7" ? "已完成" : lstMenber[0].ServiceState == "3" ? "已关闭" : "汇报进展";
                // The operation record joins the state text and the engineer name, for example
                // "已完成 处理工程师为 " followed by SubUserName.
                Instance.operationRecord = Instance.recordState + " 处理工程师为 " + lstMenber[0].SubUserName;
                RequestContent = JsonConvert.SerializeObject(Instance);
                RequestUrl = "/api/worksheet/v1/worksheet/exterior/update";
                // An exception from the HTTP post propagates to the caller; only the handling of
                // the reply is guarded.
                string returnContent = DoHttpPost.DoPostJsonForLS(RequestContent, RequestUrl);
                try
                {
                    SR_Service_PostToLS_Req RequestInfo = JsonConvert.DeserializeObject<SR_Service_PostToLS_Req>(returnContent);
                    if (RequestInfo.resultCode == "0")
                    {
                        return true;
                    }
                    new SystemOperationLog().add(string.Format("同步工单状态失败，失败原因为：{0}", RequestInfo.resultMsg));
                    return false;
                }catch
                {
                    new SystemOperationLog().add(string.Format("同步工单状态返回解析异常：{0}", returnContent));
                    return false;
                }
            }
            else
            {
                new SystemOperationLog().add(string.Format("同步工单状态失败，未找到该工单，工单号为：{0}", ht["ID"].ToString()));
                return false;
            }
        }

        /// <summary>
        /// 调用回访接口补发同步任务
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool PostLSForSyncAsses(string ID
            , string StyleID, string Satisfaction, string CustomerIdea, string BackActionDate)
        {
            // Posts one feedback evaluation to LS. The order id is used as taskId, and no local
            // lookup is made.
            string RequestContent = string.Empty; //请求Body
            string RequestUrl = "/api/eval/v1/eval/submit"; //请求Url
                // type: empty StyleID gives 0, "8" gives 1, "k" gives 2, and anything else gives
                // 0. assesScore reverses Satisfaction: 1→5, 2→4, 4→2, 5→1, and every other value,
                // including "3" and empty, gives "3".
                var postData = new SR_Service_Asses_LS
                {
                    taskId = ID
                        ,
                    type = string.IsNullOrEmpty(StyleID) ? 0 : StyleID == "8" ? 1 : StyleID == "k" ? 2 : 0
                        ,
                    assesScore = Satisfaction == "1" ? "5" : Satisfaction == "2" ? "4" : Satisfaction == "4" ? "2" : Satisfaction == "5" ? "1" : "3"
                        ,
                    assesContent = CustomerIdea
                        ,
                    assesTime = PublicFuction.CNullToDate(BackActionDate).ToString("yyyy-MM-dd HH:mm:ss")

                };
                RequestContent = JsonConvert.SerializeObject(postData);
            // An exception from the HTTP post leaves this method uncaught and ends the
            // SyncSolbeNorAsses loop.
            string returnContent = DoHttpPost.DoPostJsonForLS(RequestContent, RequestUrl);
            try
            {
                SR_Service_PostToLS_Req RequestInfo = JsonConvert.DeserializeObject<SR_Service_PostToLS_Req>(returnContent);
                if (RequestInfo.resultCode == "0")
                {
                    return true;
                }
                new SystemOperationLog().add(string.Format("同步工单评论失败，失败原因为：{0}", RequestInfo.resultMsg));
                return false;
            }
            catch
            {
                new SystemOperationLog().add(string.Format("同步工单评论返回解析异常：{0}", returnContent));
                return false;
            }
        }

        /// <summary>
        /// 同步至集团
        /// </summary>
        /// <param name="topNum"></param>
        public void SyncSolbeNorInfo(int topNum)
        {
            // Batch job that pushes up to topNum unsynced orders to LS, newest ID first, and
            // stores each returned id as FServicecode so the row no longer matches
            // GetServicesUnSync.
            string LSID = string.Empty;
            Hashtable ht = new Hashtable();
            DataTable unSync = GetServicesUnSync(topNum);
            long ID;
            foreach (DataRow dr in unSync.Rows)
            {
                ID = long.Parse(dr["ID"].ToString());
                // The same Hashtable is reused for every row, and only its ID entry is
                // overwritten. An exception from a post ends the loop, leaving the remaining rows
                // for the next run.
                ht["ID"] = ID;
                if (new Service().PostToLSForSyncInfo(ht,ref LSID))
                {
                    // A success with an empty id writes nothing, so that row stays unsynced.
                    if (!string.IsNullOrEmpty(LSID))
                    {
                        new Service().UpdateFServicecode(ID, LSID);
                    }
                }
                // LSID is cleared so that an id from one row cannot be written to the next.
                LSID = string.Empty;
            }
        }

        /// <summary>
        /// 查询未同步至集团的工单
        /// </summary>
        /// <param name="topNum"></param>
        /// <returns></returns>
        private DataTable GetServicesUnSync(int topNum)
        {
            // Unsynced means FServicecode IS NULL. topNum is concatenated into Top, so a topNum of
            // 0 yields an empty table.
            string Sql = "select Top " + topNum + " ID From SR_Services (nolock) Where FServicecode is null Order By ID desc";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }
        

        /// <summary>
        /// 同步至集团评价
        /// </summary>
        /// <param name="topNum"></param>
        public void SyncSolbeNorAsses(int topNum)
        {
            // Pushes feedback for up to topNum closed orders (ServiceState 3) that still have
            // LSAssesSync = 0, and flags each one only after LS accepts it.
            var dt = GetFeedBackUnSync(topNum);
            foreach (DataRow dr in dt.Rows)
            {
                // The left joins can return DBNull rather than null. DBNull.ToString() gives an
                // empty string, which PostLSForSyncAsses maps to its defaults: type 0 and score
                // "3".
                string ID = dr["ID"] == null ? "" : dr["ID"].ToString();
                string StyleID = dr["StyleID"] == null ? "" : dr["StyleID"].ToString();
                string Satisfaction = dr["Satisfaction"] == null ? "" : dr["Satisfaction"].ToString();
                string CustomerIdea = dr["CustomerIdea"] == null ? "" : dr["CustomerIdea"].ToString();
                string BackActionDate = dr["BackActionDate"] == null ? "" : dr["BackActionDate"].ToString();
                bool ispost = new Service().PostLSForSyncAsses(ID
                    , StyleID, Satisfaction, CustomerIdea, BackActionDate);
                if (ispost)
                {
                    // Marking happens only after a true result, so a rejected evaluation is
                    // retried on a later run.
                    new Service().UpdateLSSync(dr["ID"].ToString());
                }
            }

        }

        /// <summary>
        /// 查询回访未同步至集团的工单
        /// </summary>
        /// <param name="topNum"></param>
        /// <returns></returns>
        private DataTable GetFeedBackUnSync(int topNum)
        {
            // Feedback comes from the order's LastFeedBackID and the style from its service type.
            // Both are left joins, so an order without feedback or type still appears, with null
            // columns.
            string Sql = @"Select Top " + topNum + @" SSR.ID,SRS.StyleID,SF.Satisfaction,SF.CustomerIdea,SF.BackActionDate 
                From SR_Services SSR(nolock)
                Left Join SR_Feedback SF(nolock) ON SSR.LastFeedBackID = SF.ID
                Left Join SR_ServiceType SRS(nolock) ON SSR.ServiceTypeID=SRS.ServiceTypeID
                Where SSR.LSAssesSync=0 And SSR.ServiceState=3 
                Order By SSR.ID Desc";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }


        /// <summary>
        /// Sets LSAssesSync to 1 through the BusinessBase submit path, using this instance's
        /// Parameters. ID is placed in quotes in the condition text. Returns true when submit
        /// reports a count above zero.
        /// </summary>
        private bool UpdateLSSync(string ID)
        {
            this.Parameters.addParameter("@LSAssesSync", "1");
            this.Parameters.addConditions("AND", "ID='" + ID + "'");
            return this.submit(BusinessBase.OperatorType.Update, BusinessBase.LoggerType.None) > 0;
        }

        /// <summary>
        /// 工单作废 报事
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Reason"></param>
        /// <returns></returns>
        public ReturnCode Remove(long ID, string Reason, long UserID)
        {
            // Voids an order through Services_DoRemove and replaces negative codes with readable
            // messages. Codes -1 to -5 each have a fixed text, and any other negative code gets a
            // generic text with the code appended; for example, -7 ends in "错误代码:-7". Non-negative
            // codes keep the procedure's own Summary.
            ReturnCode RC = new ReturnCode();
            ParameterList ppp = new ParameterList();
            ppp.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ppp.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            ppp.addParameter("@Reason", SqlDbType.VarChar, 2000, Reason);
            RC = DataSource.RunProc("Services_DoRemove", ppp);

            if (RC.Code == -1) RC.Summary = "更新流程状态失败";
            else if (RC.Code == -2) RC.Summary = "更新事务状态失败";
            else if (RC.Code == -3) RC.Summary = "更新步骤状态失败";
            else if (RC.Code == -4) RC.Summary = "该流程不能重复作废";
            else if (RC.Code == -5) RC.Summary = "找不到流程信息,数据有误";
            else if (RC.Code < 0) RC.Summary = "执行错误,请联系开发商,错误代码:" + RC.Code;
            return RC;
        }
        /// <summary>
        /// 获取首页服务菜单
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetSrHomePageMenu(long UserID, long PrecinctID)
        {
            // Returns whatever rows Services_HomePageMenu puts into the table for this user and
            // precinct. The return code is stored but not consulted.
            ReturnCode RC = new ReturnCode();
            DataTable ret = new DataTable();

            ParameterList ppp = new ParameterList();
            ppp.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ppp.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            RC = DataSource.RunProc("Services_HomePageMenu", ppp, ret);
            return ret;
        }

        /// <summary>
        /// 获取首页服务统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataTable GetSrHomePageCount(long UserID, long PrecinctID)
        {
            // Same pattern as GetSrHomePageMenu, using Service_HomePageCount. The procedure's
            // return code does not affect what is returned.
            ReturnCode RC = new ReturnCode();
            DataTable ret = new DataTable();

            ParameterList ppp = new ParameterList();
            ppp.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ppp.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            RC = DataSource.RunProc("Service_HomePageCount", ppp, ret);
            return ret;
        }

        /// <summary>
        /// 新增修改服务有效性
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="Summary"></param>
        /// <param name="Validity"></param>
        /// <returns></returns>
        public ReturnCode InsOrEditSrValidity(long serviceId, string Summary, int Validity)
        {
            // The acting user comes from SystemUsers.UserID rather than from an argument.
            ParameterList ppp = new ParameterList();
            ppp.addParameter("@ServiceID", SqlDbType.BigInt, 8, serviceId);
            ppp.addParameter("@UserId", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ppp.addParameter("@Validity", SqlDbType.Int, 4, Validity);
            ppp.addParameter("@Summary", SqlDbType.VarChar, 4000, Summary);
            DataTable returnInfo = new DataTable();

            ReturnCode RC = DataSource.RunProc("Services_InsOrEditValidity", ppp, returnInfo);
            // Every negative code is reported as "未找到相关单据", whatever the procedure's actual cause.
            if (RC.Code<0)
            {
                RC.Summary = "未找到相关单据";
            }
            return RC;
        }

        /// <summary>
        /// 获取服务有效性 记录
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public DataTable GetSrValidity(long serviceId)
        {
            DataTable dt = new DataTable();
            // serviceId is a long formatted into the text. Every Sr_Validity row for that service
            // is returned.
            string sql = string.Format(@"select  * from Sr_Validity with(nolock) where ServiceID={0}", serviceId);
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取带图片的列表
        /// </summary>
        /// <param name="PrecinctIDs"></param>
        /// <param name="ContactName"></param>
        /// <param name="BackOrderUserIDs"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="ServiceID"></param>
        /// <returns></returns>
        public NSList<ServiceImage> GetServiceImgList(string PrecinctIDs,string ContactName, string BackOrderUserIDs, string ServiceTypeIDs, string BeginTime, string EndTime, int PageIndex, int PageSize, string ServiceID)
        {
            DataSet ds = new DataSet();
            ParameterList ppp = new ParameterList();
            // Converts a zero-based page number into a 1-based inclusive row range. For example,
            // PageIndex 2 with PageSize 10 gives rows 21 to 30.
            int FromIndex = PageSize * PageIndex + 1;
            int ToIndex = PageSize * (PageIndex + 1);
            ppp.addParameter("@PrecinctID", SqlDbType.VarChar, 4000, PrecinctIDs);
            ppp.addParameter("@ServiceID", SqlDbType.VarChar, 4000, ServiceID);
            ppp.addParameter("@ContactName", SqlDbType.VarChar, 200, ContactName);
            ppp.addParameter("@BackOrderUserID", SqlDbType.VarChar, 4000, BackOrderUserIDs);
            ppp.addParameter("@ServiceTypeID", SqlDbType.VarChar, 4000, ServiceTypeIDs);
            ppp.addParameter("@BeginTime", SqlDbType.VarChar, 200, BeginTime);
            ppp.addParameter("@EndTime", SqlDbType.VarChar, 200, EndTime);
            ppp.addParameter("@BeginIndex", SqlDbType.Int, 0, FromIndex);
            ppp.addParameter("@EndIndex", SqlDbType.Int, 0, ToIndex);
            // Results are scoped by the current user from SystemUsers.UserID.
            ppp.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("Sr_GetServiceImageList", ppp, ds);
            // The procedure must return two result sets: the page rows, then a one-row total that
            // is stored as RecodeCount for paging. Indexing Tables[1].Rows[0] throws if that
            // second set or its row is missing.
            DataTable dt = ds.Tables[0];
            Int32 reInt = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceImage>(dt) { RecodeCount = reInt };
        }

        /// <summary>
        /// 根据服务ID获取
        /// </summary>
        /// <param name="Businessid"></param>
        /// <returns></returns>
        public NSList<ServiceMaterial> GetMaterialByServiceID(Int64 Businessid)
        {
            // The result code is ignored, and the list is built from whatever rows the procedure
            // put into dt.
            DataTable dt = new DataTable();
            ParameterList ppp = new ParameterList();
            ppp.addParameter("@Businessid", SqlDbType.BigInt, 0, Businessid);
            DataSource.RunProc("Sr_GetMaterialByServiceID", ppp, dt);
            NSList<ServiceMaterial> nsList = new NSList<ServiceMaterial>(dt);
            return nsList;
        }

        /// <summary>
        /// 根据关键词获取服务
        /// </summary>
        /// <param name="StyleID"></param>
        /// <param name="Keyword"></param>
        /// <returns></returns>
        public DataTable GetServiceTypeList (string StyleID, string ParentID, string Keyword)
        {
            // StyleID and ParentID are bound as VarChar(10) and Keyword as VarChar(50); longer
            // inputs are limited to those declared sizes. Matching is left to
            // Sr_GetServiceTypeByName.
            DataTable dt = new DataTable();
            ParameterList ppp = new ParameterList();
            ppp.addParameter("@StyleID", SqlDbType.VarChar, 10, StyleID);
            ppp.addParameter("@ParentID", SqlDbType.VarChar, 10, ParentID);
            ppp.addParameter("@Keyword", SqlDbType.VarChar, 50, Keyword);
            DataSource.RunProc("Sr_GetServiceTypeByName", ppp, dt);
            return dt;
        }
    }
}
