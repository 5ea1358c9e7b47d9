/*
 * Exposes ASMX web methods that take JSON strings or plain parameters and pass them to
 * ServiceRepair_HD, User or TSBPMHandlerFactory. Results are returned as JSON built with Json.NET.
 * Most methods share one shape: log the request through dbLog, deserialize and call the business
 * layer inside a try, and on any exception swap in a fresh error object and log the message. The
 * customer lookups map DataTable columns onto CustomerE_HD and HouseE_HD. Their tipMsg codes are
 * first thrown as exception messages and then read back in the catch.
 */
using COSystemLib.Base;
using COSystemLib.Log;
using SydeBex.BLL.CRM.ServiceManagement;
using SydeBex.Entity.CRM.ServiceManagement;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
using PrideNex;
using WyglClass.StoreHouseNew.Entity;

namespace ServerDemo
{
    /// <summary>
    /// WebService1 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WebService1 : System.Web.Services.WebService
    {
        /// <summary>
        /// Every web method here uses this field for request and error logging. Each service
        /// instance creates its own DBLogger.
        /// </summary>
        private ILogger dbLog = new DBLogger();

        /// <summary>
        /// 维保工单下达
        /// </summary>
        /// <param name="string">Json字符串</param>
        /// <returns>返回结果</returns>
        [WebMethod]
        public string addNewBill(string @string)
        {
            // This object is replaced by Save's result when Save succeeds. On any exception it is
            // replaced by a new object carrying only the error text.
            ResponseDataHD responseDataHD = new ResponseDataHD();//必填，返回数据。

            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：addNewBill ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);

            #endregion

            try
            {
                ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
                // 反序列化请求参数

                List<MaintainGuarantee> repalaceList = JsonConvert.DeserializeObject<List<MaintainGuarantee>>(@string);

                // The body must be a JSON array of MaintainGuarantee objects. Save stores them,
                // and its ResponseDataHD is what the caller receives.
                responseDataHD = ServiceRepair_HD.Save(repalaceList);

            }
            catch (Exception ex)
            {
                
                //按照模型返回错误信息
                ResponseDataHD resJsonData = new ResponseDataHD();
                // Every failure, whether from parsing or from Save, reports the same "Json error!"
                // text. The real message goes only to the log.
                resJsonData.errmsg = "Json error!";

                responseDataHD = resJsonData;
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }
            //返回json数据
            string response = JsonConvert.SerializeObject(responseDataHD);

            return response;
        }

        /// <summary>
        /// 维保工单回写时间数据
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string writeBackDate(string @string)
        {
            // This object is replaced by UpdateBackDate's result on success, or by a new error
            // object on any exception.
            WriteDataResponseDataHD responseDataHD = new WriteDataResponseDataHD();//必填，返回数据。

            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：writeBackDate ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);

            #endregion

            try
            {
                ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
                // 反序列化请求参数

                List<BackDate> BackDateList = JsonConvert.DeserializeObject<List<BackDate>>(@string);

                // The body must be a JSON array of BackDate entries. UpdateBackDate applies them
                // and builds the reply.
                responseDataHD = ServiceRepair_HD.UpdateBackDate(BackDateList);

            }
            catch (Exception ex)
            {

                //按照模型返回错误信息
                WriteDataResponseDataHD resJsonData = new WriteDataResponseDataHD();
                // As in addNewBill, any exception is reported as a JSON error whatever its actual
                // cause.
                resJsonData.errmsg = "Json error!";

                responseDataHD = resJsonData;
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }
            //返回json数据
            string response = JsonConvert.SerializeObject(responseDataHD);

            return response;
        }


        /// <summary>
        /// 维保  查询账单信息
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string queryCSBillData(string @string)
        {
            // The list starts empty, so a failure and a query with no matches both serialize to an
            // empty JSON array.
            List<CSBillDataE> re = new List<CSBillDataE>();

            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：queryCSBillData ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);
      

            #endregion

            try
            {
                ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
                // 反序列化请求参数

                QueryCSBillE querybill = JsonConvert.DeserializeObject<QueryCSBillE>(@string);             

                // The body is a single QueryCSBillE object. PackageCSBillData returns the bill
                // list that is sent back.
                re = ServiceRepair_HD.PackageCSBillData(querybill);
            }
            catch (Exception ex)
            {
                re = new List<CSBillDataE>();
                dbLog.LogDebugTime(ex.Message);
            }
            //返回json数据
            string response = JsonConvert.SerializeObject(re);

            return response;
        }

        /// <summary>
        /// 投诉接口
        /// </summary>
        /// <param name="string"></param>
        /// <returns></returns>
        [WebMethod]
        public string ComplaintAdd(string @string)
        {
            ComplainantResponData re = new ComplainantResponData();

            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：ComplaintAdd ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);

            #endregion

            try
            {
                // Here, success means only that the body deserialized into ComplainantE. A parse
                // exception gives states "1" and "执行失败".
                ComplainantE complaintData = JsonConvert.DeserializeObject<ComplainantE>(@string);
                re.message = "执行成功";
                re.states = "0";
            }
            catch (Exception ex)
            {
                re.message = "执行失败";
                re.states = "1";
                dbLog.LogDebugTime(ex.Message);
            }
            //返回json数据
            string response = JsonConvert.SerializeObject(re);

            return response;
        }

       /// <summary>
       /// 修改工单时间
       /// </summary>
       /// <param name="string"></param>
       /// <returns></returns>
        [WebMethod]
        public string UpdateServiceStateHD(string @string)
        {
            // respString and enRespString start empty and are not changed below, so they appear as
            // empty strings in every reply.
            UpdateResponse res = new UpdateResponse();
            res.respString = "";
            res.enRespString = "";

            #region 日志记录
            //获取请求参数的结果
            string logString = "{Service_HD}  方法：UpdateServiceStateHD ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);
            #endregion

            try
            {
                // respCode "200" means the body parsed as UpdateRequestE. Any exception gives
                // respCode "0".
                UpdateRequestE request = JsonConvert.DeserializeObject<UpdateRequestE>(@string);
                res.respCode = "200";
                res.respMessage = "请求成功";
            }
            catch (Exception ex)
            {
                res.respCode = "0";
                res.respMessage = "请求失败";
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }

            string jsonString_response = JsonConvert.SerializeObject(res);

            return jsonString_response;
        }

        /// <summary>
        /// 获取经营管理楼盘
        /// </summary>
        /// <returns>返回结果</returns>
        [WebMethod]
        public string getReginManageBuildingJsonData(string pwd,string beginIndex,string endIndex)
        {
            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：getReginManageBuildingJsonData ，请求报文：" + "******" + "," + beginIndex + "," + endIndex+ "   ";
            // The log records the index range with pwd replaced by asterisks, so the key never
            // reaches the log.
            dbLog.LogDebugTime(logString);

            #endregion

            ReginManageBuildingE manageBulid = new ReginManageBuildingE();
            ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
            try {
                // Both bounds are converted before the key is checked. If either comes out as 0,
                // the call fails with the index message. For example, beginIndex "1" with endIndex
                // "0" is rejected without the key being examined.
                long lg_beginIndex = PublicFuction.CNullToInt64(beginIndex);
                long lg_endIndex = PublicFuction.CNullToInt64(endIndex);
                if(lg_beginIndex==0|| lg_endIndex==0)
                    throw new Exception("查询下标数据类型不合法");
                //调用秘钥解密成功即可返回结果，否则返回报错信息
                string pwdString = "<SHARED_KEY>";
                // Base64Decode throws a FormatException on text that is not valid Base64. The
                // catch below turns that exception's length message into the same key error that a
                // wrong value produces.
                if (Base64Decode(pwd)!= pwdString)
                {
                    throw new Exception("密钥有误");
                }

                // This is reached only with two nonzero bounds and a matching key. The returned
                // rows become BulidResultE entries.
                DataTable dt = ServiceRepair_HD.GetManageBuilding(lg_beginIndex, lg_endIndex);
                // With no rows, resultList is never assigned, so the reply carries only msg and
                // states.
                if (dt.Rows.Count != 0)
                {
                    List<BulidResultE> resultList = new List<BulidResultE>();
                    manageBulid.resultList = resultList;
                    // Each row maps column to field: NC_FatherID to parent_id, Layer to
                    // tree_level, ID to pk_org, NCID to org_id and Name to org_name.
                    foreach (DataRow row in dt.Rows)
                    {
                        BulidResultE build = new BulidResultE();
                        build.parent_id = PublicFuction.CNullToStr(row["NC_FatherID"]);
                        build.tree_level = PublicFuction.CNullToStr(row["Layer"]);
                        build.pk_org = PublicFuction.CNullToStr(row["ID"]);
                        build.org_id = PublicFuction.CNullToStr(row["NCID"]);
                        build.org_name = PublicFuction.CNullToStr(row["Name"]);
                        resultList.Add(build);
                    }
                    manageBulid.resultList = resultList;
                }
                // One message covers both a filled list and an empty result. Callers tell the two
                // apart by whether resultList is present.
                manageBulid.msg = "查询成功或查询结果为空";
                manageBulid.states = "0";
            }
            catch (Exception ex)
            {
                // The exception text is passed to the caller. The index and key messages reach msg
                // directly, and an empty message becomes a generic one. Only the exact localized
                // Base64 length message is swapped for the key error; other texts pass through
                // unchanged.
                if (ex.Message != "")
                    manageBulid.msg = ex.Message == "Base-64 字符数组或字符串的长度无效。" ? "密钥有误" : ex.Message;
                else
                    manageBulid.msg ="查询出现异常";
                // Every failure path, including a wrong key, sets states "1".
                manageBulid.states = "1";
                dbLog.LogDebugTime(ex.Message);
            }

            string jsonString_response = JsonConvert.SerializeObject(manageBulid);

            return jsonString_response;
        }
        /// <summary>
        /// 非密文传输的客户信息校验
        /// </summary>
        /// <returns>返回结果</returns>
        [WebMethod]
        public string checkOwnerInfoByOutParams(string cstName, string cstPhone, string cardID)
        {
            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：checkOwnerInfoByOutParams ，请求参数：" + cstName + "," + cstPhone + "," + cardID + "   ";
            // Logs the name, phone and ID number exactly as received.
            dbLog.LogDebugTime(logString);

            #endregion

            // tipMsg starts at "0", the code for phone and ID number both matching one record.
            CustomerE_HD customerE = new CustomerE_HD();
            customerE.tipMsg = "0";
            ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
            try {
                string cstId = "";
                string cd = "";
                string NCID = "";
                long lgID = 0;
                // A missing phone or ID number is thrown as "-1", which the catch maps to tipMsg
                // "-1". cstName is never checked and is overwritten from whichever row matches.
                if (string.IsNullOrEmpty(cstPhone) || string.IsNullOrEmpty(cardID))
                    throw new Exception("-1");
                //传入的手机号或身份证很可能其中有一个不合法，
                DataTable dt = ServiceRepair_HD.GetCustomer(cardID, cstPhone);
                // No customer matches both values, so each is looked up alone to report which one
                // is right. ID only gives "1" and phone only gives "2". Neither gives "3". Both
                // values matching in separate lookups gives "-1".
                if (dt.Rows.Count == 0)
                {
                 DataTable  dt2 = ServiceRepair_HD.GetCustomerNameByIDNum(cardID);
                 DataTable dt3 = ServiceRepair_HD.GetCustomerNameByPhone(cstPhone);
                    if (dt2.Rows.Count != 0 && dt3.Rows.Count == 0)
                    {
                        customerE.tipMsg = "1";
                        // Customer data comes from the first row of the ID-number lookup, and any
                        // further rows are ignored.
                        lgID= PublicFuction.CNullToInt64(dt2.Rows[0]["ID"]);
                        cstName = PublicFuction.CNullToStr(dt2.Rows[0]["CustomerName"]);
                        NCID = PublicFuction.CNullToStr(dt2.Rows[0]["NCID"]);
                        cd = PublicFuction.CNullToStr(dt2.Rows[0]["IDNumber"]);
                        cstId = PublicFuction.CNullToStr(dt2.Rows[0]["MobilePhone"]);
                    }
                    else
                    {
                        if (dt2.Rows.Count == 0 && dt3.Rows.Count != 0)
                        {
                            customerE.tipMsg = "2";
                            // Customer data comes from the first row of the phone lookup.
                            lgID = PublicFuction.CNullToInt64(dt3.Rows[0]["ID"]);
                            cstName = PublicFuction.CNullToStr(dt3.Rows[0]["CustomerName"]);
                            NCID = PublicFuction.CNullToStr(dt3.Rows[0]["NCID"]);
                            cd = PublicFuction.CNullToStr(dt3.Rows[0]["IDNumber"]);
                            cstId = PublicFuction.CNullToStr(dt3.Rows[0]["MobilePhone"]);
                        }
                        else
                        {
                            // Exception messages double as result codes here. The catch reads "3"
                            // back and treats anything else as "-1".
                            if(dt2.Rows.Count==0&&dt3.Rows.Count==0)
                             throw new Exception("3");
                            else
                                throw new Exception("-1");

                        }
                    }
                  
                }
                else {
                    // Both values matched in one lookup, so tipMsg stays "0" and the first row is
                    // used.
                    customerE.tipMsg = "0";
                    lgID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    cstName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                    NCID = PublicFuction.CNullToStr(dt.Rows[0]["NCID"]);
                    cd = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    cstId = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                }
                    // This runs for codes 0, 1 and 2, with lgID taken from whichever lookup
                    // succeeded. Each house row becomes one HouseE_HD.
                    DataTable dt_HouseTable = ServiceRepair_HD.GetCustomerHouseByID(lgID);
                    List<HouseE_HD> houseListE = new List<HouseE_HD>();
                    foreach (DataRow row in dt_HouseTable.Rows)
                    {
                        HouseE_HD houseE =new HouseE_HD();
                        houseE.buGUID =PublicFuction.CNullToStr(row["HD_NCDepartmentID"]);
                        houseE.buName = PublicFuction.CNullToStr(row["DepartmentName"]);
                        houseE.parentProjGUID = PublicFuction.CNullToStr(row["TmpPrecinctID"]);
                        houseE.parentProjName =PublicFuction.CNullToStr(row["TmpPrecinctName"]);
                        houseE.bldGUID = PublicFuction.CNullToStr(row["BuildID"]);
                        houseE.bldroom = PublicFuction.CNullToStr(row["BuildName"]);
                        houseE.roomguid = PublicFuction.CNullToStr(row["RoomID"]);
                        houseE.room = PublicFuction.CNullToStr(row["RoomName"]);
                        // bldName joins the precinct, building and room names with no separator.
                        // For example, "North", "B2" and "301" give "NorthB2301".
                        houseE.bldName = PublicFuction.CNullToStr(row["TmpPrecinctName"])+ PublicFuction.CNullToStr(row["BuildName"])+ PublicFuction.CNullToStr(row["RoomName"]);
                        houseListE.Add(houseE);
                    }

                    customerE.roomList = houseListE;
                    // cstId receives the NCID column and cstPhone the MobilePhone column. The
                    // local variable named cstId holds the phone, not the ID.
                    customerE.cstName = cstName;
                    customerE.cstId = NCID;
                    customerE.cstPhone = cstId;
                    customerE.cardID = cd;
                
            }
            catch (Exception ex)
            {

                // A fresh object replaces customerE, so on error the reply carries only tipMsg and
                // none of the customer or room data.
                CustomerE_HD customer = new CustomerE_HD();
                //-1	数据库连接失败等异常情况
                //0	电话和身份证号都正确
                //1	只证件号正确	
                //2	只有电话号码正确
                //3	电话和证件号全都匹配不到
                customer.tipMsg = ex.Message == "3" ? "3" : "-1";
                 customerE = customer;
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }           
            string jsonString_response = JsonConvert.SerializeObject(customerE);

            return jsonString_response;
        }
        /// <summary>
        /// 根据手机号查询客户绑定房间信息,未考虑ID重复的情况
        /// </summary>
        /// <returns>返回结果</returns>
        [WebMethod]
        public string getHouseInfoByOwnerTeleNum(string cstPhone)
        {
            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_HD}  方法：getHouseInfoByOwnerTeleNum ，请求参数：" + cstPhone + "   ";
            dbLog.LogDebugTime(logString);

            #endregion

            // tipMsg "0" is kept when the phone finds a customer.
            CustomerE_HD customerE = new CustomerE_HD();
            customerE.tipMsg = "0";
            ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
            try {
                DataTable dt2 = ServiceRepair_HD.GetCustomerNameByPhone(cstPhone);
                // No match is thrown as "1", which the catch keeps as tipMsg "1". Every other
                // exception becomes "-1".
                if (dt2.Rows.Count == 0)
                    throw new Exception("1");
                // Only the first matching row is used, so a phone shared by several customers
                // returns the first one's data and rooms.
                long lgID = PublicFuction.CNullToInt64(dt2.Rows[0]["ID"]);
                string cstName = PublicFuction.CNullToStr(dt2.Rows[0]["CustomerName"]);
                string NCID = PublicFuction.CNullToStr(dt2.Rows[0]["NCID"]);
                string cardID = PublicFuction.CNullToStr(dt2.Rows[0]["IDNumber"]);
                string cstId = PublicFuction.CNullToStr(dt2.Rows[0]["MobilePhone"]);

                // Room rows are mapped exactly as in checkOwnerInfoByOutParams, including the
                // joined bldName.
                DataTable dt_HouseTable = ServiceRepair_HD.GetCustomerHouseByID(lgID);
                List<HouseE_HD> houseListE = new List<HouseE_HD>();
                foreach (DataRow row in dt_HouseTable.Rows)
                {
                    HouseE_HD houseE = new HouseE_HD();
                    houseE.buGUID = PublicFuction.CNullToStr(row["HD_NCDepartmentID"]);
                    houseE.buName = PublicFuction.CNullToStr(row["DepartmentName"]);
                    houseE.parentProjGUID = PublicFuction.CNullToStr(row["TmpPrecinctID"]);
                    houseE.parentProjName = PublicFuction.CNullToStr(row["TmpPrecinctName"]);
                    houseE.bldGUID = PublicFuction.CNullToStr(row["BuildID"]);
                    houseE.bldroom = PublicFuction.CNullToStr(row["BuildName"]);
                    houseE.roomguid = PublicFuction.CNullToStr(row["RoomID"]);
                    houseE.room = PublicFuction.CNullToStr(row["RoomName"]);
                    houseE.bldName = PublicFuction.CNullToStr(row["TmpPrecinctName"]) + PublicFuction.CNullToStr(row["BuildName"]) + PublicFuction.CNullToStr(row["RoomName"]);
                    houseListE.Add(houseE);
                }

                customerE.roomList = houseListE;
                customerE.cstName = cstName;
                customerE.cardID = cardID;
                customerE.cstPhone = cstId;
                // As in checkOwnerInfoByOutParams, cstId carries the NCID value.
                customerE.cstId = NCID;

            }
            catch (Exception ex)
            {

                // On error, the fresh object holds only tipMsg.
                CustomerE_HD customer = new CustomerE_HD();
                //-1	数据库连接失败等异常情况
                //1	手机号匹配不到客户
                customer.tipMsg = ex.Message == "1" ? "1" : "-1";
                customerE = customer;
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }
            string jsonString_response = JsonConvert.SerializeObject(customerE);

            return jsonString_response;
        }

        /// <summary>
        /// 新增智慧云办公用户
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string AddUserInfo(string paramUserInfo)
        {
            SydeBex.BLL.OA.User UserService = new SydeBex.BLL.OA.User();
            // The raw paramUserInfo string is handed to AddUser unparsed. No try/catch surrounds
            // the call, so its exceptions reach the ASMX runtime and nothing is logged.
            UserResponse response = UserService.AddUser(paramUserInfo);

            // The log is written only after the call returns, pairing the request with the
            // serialized response.
            string logString = "{Service_HD}  方法：AddUserInfo ，请求报文：" + paramUserInfo + "  返回报文: " + JsonConvert.SerializeObject(response);
            dbLog.LogDebugTime(logString);

            // The response is serialized a second time to build the return value.
            return JsonConvert.SerializeObject(response);
        }


        

        /// <summary>
        /// 修改智慧云办公用户
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string EditUserInfo(string paramUserInfo)
        {
            SydeBex.BLL.OA.User UserService = new SydeBex.BLL.OA.User();
            // Same pattern as AddUserInfo: the raw string goes to EditUserInfo, and the request
            // and reply are logged together after it returns.
            UserResponse response = UserService.EditUserInfo(paramUserInfo);
            string logString = "{Service_HD}  方法：EditUserInfo ，请求报文：" + paramUserInfo + "  返回报文: " + JsonConvert.SerializeObject(response);
            dbLog.LogDebugTime(logString);

            return JsonConvert.SerializeObject(response);
        }

        /// <summary>
        /// 删除智慧云办公用户
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string DelUserInfo(string paramUserInfo)
        {
            SydeBex.BLL.OA.User UserService = new SydeBex.BLL.OA.User();
            // Same pattern again, with DelUserInfo doing the work.
            UserResponse response = UserService.DelUserInfo(paramUserInfo);
            string logString = "{Service_HD}  方法：DelUserInfo ，请求报文：" + paramUserInfo + "  返回报文: " + JsonConvert.SerializeObject(response);
            dbLog.LogDebugTime(logString);

            return JsonConvert.SerializeObject(response);
        }


        /// <summary>
        /// EnableSession gives the handler access to ASP.NET session state. The five arguments pass
        /// straight to DoActive, whose string is returned without logging.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string UpdateThirdProcessStatus(string Incident, string ProcessName, string Action, string XmlData, string formID)
        {
            TSBPMHandlerFactory dd = new TSBPMHandlerFactory();
            string abc=dd.DoActive(Incident, ProcessName, Action, XmlData, formID);
            return abc;
        }

        /// <summary>
        /// Unlike UpdateThirdProcessStatus, this method logs its arguments through LogMessage
        /// before calling DoLanLingActive, with rKNCAndPriceEs serialized to JSON. The result
        /// string is returned unchanged.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string UpdateLanLingProcessStatus(string ModelId, string ProcessName, string OperationType, string ProjectId, List<RKNCAndPriceE> rKNCAndPriceEs)
        {
            dbLog.LogMessage("蓝凌回调接口请求报文2："+ModelId+"||" + ProcessName + "||"+OperationType+"||"+ ProjectId+"||"+JsonConvert.SerializeObject(rKNCAndPriceEs));
            TSBPMHandlerFactory dd = new TSBPMHandlerFactory();
            string abc = dd.DoLanLingActive(ModelId, ProcessName, OperationType, ProjectId, rKNCAndPriceEs);
            return abc;
        }

        /// <summary>
        /// Writes messages to a fixed file path. OpenOrCreate keeps existing content, and the seek
        /// to the end places each message after it.
        /// </summary>
        public void WriteMessage(string msg)
        {
            using (FileStream fs = new FileStream("E:\\API_HD.txt", FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.BaseStream.Seek(0, SeekOrigin.End);
                    sw.WriteLine("{0}\n", msg, DateTime.Now.ToString());
                    sw.Flush();
                }
            }
        }

        /// <summary>    
        /// Base64解码    
        /// </summary>    
        /// <param name="result"></param>    
        /// <returns></returns>    
        public string Base64Decode(string result)
        {
            // Uses UTF-8 to turn the decoded bytes into text. getReginManageBuildingJsonData
            // compares that text with its key.
            return Base64Decode(System.Text.Encoding.UTF8, result);
        }    
        /// <summary>    
        /// Base64解码    
        /// </summary>    
        /// <param name="encodeType">解码采用的编码方式，注意和加密时采用的方式一致</param>    
        /// <param name="result"></param>    
        /// <returns></returns>    
        public static string Base64Decode(System.Text.Encoding encodeType, string result)
        {
            string decode = string.Empty;
            // FromBase64String sits outside the try, so invalid Base64 throws to the caller. Only
            // a failure while turning bytes into text falls back to returning the input unchanged.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encodeType.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }

    }
}
