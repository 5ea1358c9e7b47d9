/*
 * Handles residents' repair and service requests: submitting them, listing them, showing details,
 * deleting them, rating them, changing their status and counting them by status. Each public
 * method checks the query, calls ServicesDao and maps the returned DataTable rows into a
 * ResponseData. That ResponseData starts with code "0000" and switches to "4000" with the
 * exception text when its try block fails. Submitting and rating also push the request to the
 * property-side server that PrecinctService returns for the precinct. The push fills a JSON
 * template, encrypts it, posts it to that server's "sydebex.aspx", then decrypts the reply and
 * checks Response.Data.NWRespCode. A submission is pushed before it is stored locally, while a
 * rating is stored locally before it is pushed.
 */
using SydeBex.BLL.O2O.Base;
using ObteLix.O2O.Common;
using ObteLix.O2O.Property.Service;
using ObteLix.O2O.Services.Dao;
using ObteLix.O2O.System.Common.Enum;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace SydeBex.BLL.O2O.Services
{
    /// <summary>
    /// Stateless apart from what O2OBase provides: every method creates its own ServicesDao and
    /// Common instances, so calls do not share data through fields.
    /// </summary>
    public class ServicesBll : O2OBase
    {
        #region 8052 Services 报事报修
        /// <summary>
        /// O2O提交事物
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OAddServices(ServiceQuery queryEntity)
        {
            // Success values are set first and only replaced in a catch block, so a method that
            // reaches its return without an exception always reports "0000".
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            // These checks sit outside the try below, so a missing field throws straight to the
            // caller instead of producing a "4000" response.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }

            if (String.IsNullOrEmpty(queryEntity.StyleCatalog))
            {
                throw new Exception("类别不能为空");
            }

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }

            if (queryEntity.HouseID == 0)
            {
                throw new Exception("房产编号不能为0");
            }

            if (String.IsNullOrEmpty(queryEntity.Content))
            {
                throw new Exception("内容不能为空");
            }

            ServicesDao dao = new ServicesDao();
            Common common = new Common();
            // An empty address means the precinct has no property-side server; the whole push
            // block is then skipped and the request is only stored locally, with zero BusinessID
            // and PhotoAnnexID and an empty service number.
            string wyServerAddress = new PrecinctService().GetServerAddress(queryEntity.PrecinctID);

            long businessid = 0;
            long wyPhotoAnnexID = 0;
            string wyServiceNo = "";

            if (!String.IsNullOrEmpty(wyServerAddress))
            {
                string wyPrecinctID = string.Empty;
                string contactAddress = string.Empty;
                string contactPhone = string.Empty;
                // 上传物业
                DataTable dt = dao.GetWyServiceInfo(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    wyPrecinctID = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WyPrecinctID"]));
                    contactAddress = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]));
                    contactPhone = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]));
                    string contactName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]));
                    // Placeholders in braces are filled by string replacement below rather than by
                    // a serializer, so every text value has to go through JsonStringContent before
                    // it is inserted.
                    string jsonData = "{Request:{Head:{NWVersion:1,NWCode:2520,NWGUID:\"201109090001\"},Data:[{PrecinctID:{PrecinctID},ContactAddress:\"{ContactAddress}\",ContactPhone:\"{ContactPhone}\",Content:\"{Content}\",ContactName:\"{ContactName}\",ReceptionDate:\"{ReceptionDate}\",Site:{Site},NWCode:\"2520\",StyleID:\"{StyleID}\",FileInfo:[{FileName:\"ceshi\"}]}]}}";
                    // ContactName falls back to the phone number when the name is blank after
                    // trimming. Site becomes "2" when CatalogType is 0 and otherwise the type's
                    // own number, so CatalogType 3 sends Site:3.
                    jsonData = jsonData.Replace("{PrecinctID}", wyPrecinctID)
                        .Replace("{ContactAddress}", JsonStringContent(contactAddress))
                        .Replace("{ContactPhone}", JsonStringContent(contactPhone))
                        .Replace("{Content}", JsonStringContent(queryEntity.Content))
                        .Replace("{ContactName}", JsonStringContent(contactName.Trim() == "" ? contactPhone : contactName))
                        .Replace("{ReceptionDate}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                        .Replace("{Site}", queryEntity.CatalogType == 0 ? "2" : queryEntity.CatalogType.ToString())
                        .Replace("{StyleID}", JsonStringContent(queryEntity.StyleCatalog));


                    string key = String.IsNullOrEmpty(Package.EncryptKey) ? "01234567890123456789012345678901" : Package.EncryptKey;//与物业端 DealRequest 同一暗号
                    // The whole JSON text is encrypted with the key above and posted as the
                    // request body; the reply is expected to be encrypted with the same key.
                    string responsedata = new Common().DoHttpPost(common.Encrypt(jsonData, key), wyServerAddress + "sydebex.aspx");

                    // These two sentinel strings are compared against the raw reply before any
                    // decryption is attempted; any other reply is treated as ciphertext.
                    if (responsedata == "-10001")
                    {
                        throw new Exception("网络异常请重新尝试");
                    }
                    else if (responsedata == "-10002")
                    {
                        throw new Exception("上传维修信息错误了");
                    }
                    common.AddLog(0, "O2O到物业[提交事务]：JSON[" + jsonData + "] ResponseString[" + responsedata + "]", "", "", (int)Common.LogType.Request);
                    string result2 = new Common().Decrypt(responsedata, key);
                    // Line breaks are stripped from the decrypted text before parsing. A reply
                    // without a Response.Data.NWRespCode token makes SelectToken return null and
                    // the ToString call throw.
                    JObject jobject = JObject.Parse(result2.Replace("\r\n", ""));
                    string wyRespCode = jobject.SelectToken("Response.Data.NWRespCode").ToString();
                    string Record = "";
                    if (wyRespCode.Equals("0000"))
                    {

                        // Record is a JSON array, and only its first element is used. An empty
                        // array throws on entityList[0], and because this block is outside the
                        // try, that exception reaches the caller.
                        Record = jobject.SelectToken("Response.Data.Record").ToString();
                        List<ServiceIDEntity> entityList = JsonConvert.DeserializeObject<List<ServiceIDEntity>>(Record);
                        businessid = entityList[0].BusinessID;
                        wyPhotoAnnexID = entityList[0].PhotoAnnexID;
                        wyServiceNo = entityList[0].ServicesID;
                        // The IDs assigned by the property side are copied onto queryEntity so
                        // that they travel with it into dao.AddServices below.
                        queryEntity.WyPhotoAnnexID = wyPhotoAnnexID;
                        queryEntity.BusinessID = businessid;
                        queryEntity.WyServiceNo = wyServiceNo;
                    }
                    else
                    {
                        string nwErrMsg = jobject.SelectToken("Response.Data.NWErrMsg").ToString();
                        throw new Exception(nwErrMsg);
                    }
                    // This second log entry is written only on the success path, because the else
                    // branch above has already thrown.
                    common.AddLog(0, "O2O到物业[提交事务]：WyServerAddress[" + wyServerAddress + "] Record[" + Record
                        + "] NWRespCode[" + wyRespCode + "] BusinessID[" + businessid + "] WyPhotoAnnexID[" + wyPhotoAnnexID
                        + "]", "", "", (int)Common.LogType.Response);
                }
                else
                {
                    // A precinct with a server address but no matching property-side info row
                    // stops the submission before anything is stored locally.
                    throw new Exception("获取物业信息失败");
                }
            }

            try
            {
                // Only this local insert is guarded by the try. If it fails after a successful
                // push, the property side keeps the request while the caller receives "4000".
                DataTable data = dao.AddServices(queryEntity);
                if (data != null && data.Rows.Count > 0)
                {
                    ServiceBaseResult entity = new ServiceBaseResult();
                    entity.PhotoAnnexID = COSystemLib.Base.PublicFuction.CNullToInt64(data.Rows[0]["PhotoAnnexID"]);
                    entity.ServiceID = (COSystemLib.Base.PublicFuction.CNullToInt64(data.Rows[0]["ServiceID"]));
                    // PhotoAnnexID and ServiceID come from the row that the insert returned, while
                    // WyPhotoAnnexID is the value from the push, which stays 0 when no push
                    // happened.
                    entity.WyPhotoAnnexID = wyPhotoAnnexID;
                    result.Record.Add(entity);
                }
                // RecordCount is 1 even when the insert returned no row and Record is therefore
                // empty.
                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 获得报修报事明细
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetServicesDetail(ServiceQuery queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            // As in the other methods, this check throws outside the try rather than returning
            // "4000".
            if (queryEntity.ServiceID == 0)
            {
                throw new Exception("编号不能为0");
            }
            try
            {
                ServicesDao dao = new ServicesDao();
                // The query returns one row per flow step of the request. Header fields are read
                // from the first row only, and every row, the first included, becomes one Flows
                // entry.
                DataTable dt = dao.GetServicesDetail(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    ServicesDetailResult detail = new ServicesDetailResult();
                    detail.StyleCatalog = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["StyleCatalog"]);
                    detail.StyleCatalogName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["StyleCatalogName"]);
                    detail.CatalogType = COSystemLib.Base.PublicFuction.CNullToByte(dt.Rows[0]["CatalogType"]);
                    detail.CatalogTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CatalogTypeName"]);
                    detail.Content = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Content"]);
                    detail.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    detail.Status = COSystemLib.Base.PublicFuction.CNullToByte(dt.Rows[0]["Status"]);
                    detail.StatusName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["StatusName"]));
                    detail.ContactName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]));
                    detail.ContactPhone = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]));
                    detail.WyServiceNo = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WyServiceNo"]));
                    // The picture ID comes from the first row, so the detail has a single image
                    // set no matter how many flow rows there are.
                    detail.PicUrls = GetImageUrl(COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["PicID"]), false);
                    List<Flows> list = new List<Flows>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Flows flows = new Flows();
                        flows.CreateTime = (COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[i]["CreateTime"], "yyyy-MM-dd HH:mm"));
                        flows.Score = (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["Score"]));
                        flows.Remark = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Remark"]));
                        // These two columns use ToString directly, which turns a DBNull value into
                        // an empty string.
                        flows.ChangeUserName = dt.Rows[i]["ChangeUserName"].ToString();
                        flows.ChangeUserPhone = dt.Rows[i]["ChangeUserPhone"].ToString();
                        flows.Status = (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["ServiceStatus"]));
                        flows.StatusName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ServiceStatusName"]));
                        list.Add(flows);
                    }
                    detail.Flows = list;
                    result.Record.Add(detail);
                }
                // Set to 1 even when no row matched and Record is empty.
                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 事务列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetServicesList(ServiceQuery queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }

            if (String.IsNullOrEmpty(queryEntity.StyleCatalog))
            {
                throw new Exception("类别不能为空");
            }

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }
            try
            {
                ServicesDao dao = new ServicesDao();
                int totalcount = 0;
                // The out parameter supplies the count reported by the DAO, which is used for
                // RecordCount below instead of dt.Rows.Count.
                DataTable dt = dao.GetServicesList(queryEntity, out totalcount);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ServiceResult entity = new ServiceResult();
                        entity.ServiceID = (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["ID"]));
                        entity.Status = (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["Status"]));
                        entity.StatusName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["StatusName"]));
                        entity.Content = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Content"]));
                        entity.CreateTime = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CreateTime"]));
                        entity.StyleCatalog = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["StyleCatalog"]));
                        entity.StyleCatalogName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["StyleCatalogName"]));
                        entity.PicUrls = GetImageUrl(COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["PicID"]));
                        entity.WyServiceNo = dt.Rows[i]["WyServiceNo"].ToString();
                        result.Record.Add(entity);
                    }

                    // Set only inside the if, so when no rows come back RecordCount keeps its
                    // default value.
                    result.RecordCount = totalcount;
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 删除报修报事
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2ODeleteServices(ServiceQuery queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            if (queryEntity.ServiceID == 0)
            {
                throw new Exception("编号不能为0");
            }
            try
            {
                ServicesDao dao = new ServicesDao();
                // The returned table is not read; success means only that DeleteService did not
                // throw.
                DataTable data = dao.DeleteService(queryEntity);
                result.RecordCount = 0;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 报修评价
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OEvaluationServices(ServiceQuery queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            if (queryEntity.ServiceID == 0)
            {
                throw new Exception("编号不能为0");
            }
            // Checked outside the try, so a score of 0 throws to the caller.
            if (queryEntity.Score == 0)
            {
                throw new Exception("评分不能为0");
            }


            ServicesDao dao = new ServicesDao();
            try
            {
                // The rating is written locally before the property side is contacted. A later
                // failure in this try still returns "4000" even though the local rating is already
                // stored.
                DataTable data = dao.EvaluationServices(queryEntity);
                result.RecordCount = 0;

                long WyServiceID = 0;
                // The service is read back to recover the owner, precinct, house and property-side
                // service ID. Those are copied onto queryEntity because GetWyServiceInfo below
                // looks up the contact data from it. An empty result throws on Rows[0] and ends in
                // "4000".
                DataTable dtService = dao.GetServicesDetail(queryEntity);
                queryEntity.OwnerID = COSystemLib.Base.PublicFuction.CNullToInt(dtService.Rows[0]["OwnerID"]);
                queryEntity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt(dtService.Rows[0]["PrecinctID"]);
                queryEntity.HouseID = (long)COSystemLib.Base.PublicFuction.CNullToInt(dtService.Rows[0]["HouseID"]);
                WyServiceID = COSystemLib.Base.PublicFuction.CNullToInt(dtService.Rows[0]["WyServiceID"]);

                // With no server address the push is skipped, and the method reports success on
                // the strength of the local write alone.
                string wyServerAddress = new PrecinctService().GetServerAddress(queryEntity.PrecinctID);

                Common common = new Common();
                if (!String.IsNullOrEmpty(wyServerAddress))
                {
                    string wyPrecinctID = string.Empty;
                    string contactAddress = string.Empty;
                    string contactPhone = string.Empty;
                    // 上传物业
                    DataTable dt = dao.GetWyServiceInfo(queryEntity);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        wyPrecinctID = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WyPrecinctID"]));
                        contactAddress = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]));
                        contactPhone = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]));
                        string contactName = (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]));

                        int Satisfaction = 0;
                        // Reverses the scale: Score 1 sends Satisfaction 5, Score 2 sends 4, and
                        // Score 5 sends 1. A score outside 0–5 matches no case and sends 0.
                        switch (queryEntity.Score)
                        {
                            case 0:
                                Satisfaction = 5;
                                break;
                            case 1:
                                Satisfaction = 5;
                                break;
                            case 2:
                                Satisfaction = 4;
                                break;
                            case 3:
                                Satisfaction = 3;
                                break;
                            case 4:
                                Satisfaction = 2;
                                break;
                            case 5:
                                Satisfaction = 1;
                                break;
                        }
                        // Unlike the submission template, Data here is a single object rather than
                        // an array. ServiceID is the property-side ID read back above, not the
                        // local ServiceID.
                        string jsonData = "{Request:{Head:{NWVersion:1,NWCode:602020,NWGUID:\"201109090001\"},Data:{ServiceID:{ServiceID},Satisfaction:{Satisfaction},CustomerIdea:\"{CustomerIdea}\"}}}";

                        // Only the free-text Remark needs escaping; the other two values are
                        // numbers written in unquoted.
                        jsonData = jsonData.Replace("{ServiceID}", WyServiceID.ToString())
                            .Replace("{Satisfaction}", Satisfaction.ToString())
                            .Replace("{CustomerIdea}", JsonStringContent(queryEntity.Remark));


                        string key = String.IsNullOrEmpty(Package.EncryptKey) ? "01234567890123456789012345678901" : Package.EncryptKey;//与物业端 DealRequest 同一暗号
                        string responsedata = new Common().DoHttpPost(common.Encrypt(jsonData, key), wyServerAddress + "sydebex.aspx");

                        if (responsedata == "-10001")
                        {
                            throw new Exception("网络异常请重新尝试");
                        }
                        else if (responsedata == "-10002")
                        {
                            throw new Exception("上传维修信息错误了");
                        }
                        common.AddLog(0, "O2O到物业[报事评价]：JSON[" + jsonData + "] ResponseString[" + responsedata + "]", "", "", (int)Common.LogType.Request);
                        string result2 = new Common().Decrypt(responsedata, key);
                        JObject jobject = JObject.Parse(result2.Replace("\r\n", ""));
                        string wyRespCode = jobject.SelectToken("Response.Data.NWRespCode").ToString();
                        string Record = "";
                        // A "0000" reply needs no data from the property side, so Record stays
                        // empty and is logged that way below.
                        if (wyRespCode.Equals("0000"))
                        {

                        }
                        else
                        {
                            string nwErrMsg = jobject.SelectToken("Response.Data.NWErrMsg").ToString();
                            throw new Exception(nwErrMsg);
                        }
                        common.AddLog(0, "O2O到物业[报事评价]：WyServerAddress[" + wyServerAddress + "] Record[" + Record
                            + "] NWRespCode[" + wyRespCode + "] WyServiceID[" + WyServiceID
                            + "]", "", "", (int)Common.LogType.Response);
                    }
                    else
                    {
                        // Inside the try here, so a missing property-side info row becomes a
                        // "4000" response rather than an exception.
                        throw new Exception("获取物业信息失败");
                    }
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 更改事务状态(8035)
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData UpdateServicesStatus(QueryCode8035 queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            try
            {
                ServicesDao dao = new ServicesDao();
                DataTable data = dao.UpdateServicesStatus(queryEntity);

                // A returned row supplies the names for the notification. When the DAO returns
                // nothing, the status change is still reported as success but no message is sent.
                if (data != null && data.Rows.Count > 0)
                {
                    string styleCatalogName = COSystemLib.Base.PublicFuction.CNullToStr(data.Rows[0]["StyleCatalogName"]);
                    string wyServiceNo = COSystemLib.Base.PublicFuction.CNullToStr(data.Rows[0]["WyServiceNo"]);
                    string statusName = COSystemLib.Base.PublicFuction.CNullToStr(data.Rows[0]["StatusName"]);

                    ObteLix.O2O.System.Entity.MessageEntity entity = new ObteLix.O2O.System.Entity.MessageEntity();
                    // The message is linked through the query's OrderID, so the notification
                    // refers to the order number the caller passed in.
                    entity.WyServiceID = queryEntity.OrderID.ToString();
                    entity.PushKind = PushKind.Home;
                    entity.Title = "事务进度通知";
                    // For example, a category named "报修", number "A01" and status "处理中" produce
                    // "您的报修，编号为A01，目前状态为处理中".
                    entity.Content = string.Format("您的{0}，编号为{1}，目前状态为{2}", styleCatalogName, wyServiceNo, statusName);
                    MessageService service = new MessageService();
                    // A failure while sending the message is caught below, so the caller gets
                    // "4000" even though the status update has already run.
                    service.SendMessage(entity);
                }
                result.RecordCount = 0;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 获取事务状态数（8078）
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8078(QueryCode8078 queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }

            if (String.IsNullOrEmpty(queryEntity.StyleCatalog))
            {
                throw new Exception("类别不能为空");
            }

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }
            try
            {
                ServicesDao dao = new ServicesDao();
                int totalcount = 0;
                // Each returned row is one status with its request count, and each row becomes one
                // ServicesStatus entry in the order returned.
                DataTable dt = dao.GetServicesStatus(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string statusArrays = "";
                    int counts = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string status = dt.Rows[i]["Status"].ToString();
                        int count = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["Count"]);
                        ServicesStatus entity = new ServicesStatus();
                        entity.Status = status;
                        entity.StatusName = dt.Rows[i]["StatusName"].ToString();
                        entity.Count = count;
                        result.Record.Add(entity);
                        // The running total and the comma-joined status codes are built for the
                        // combined entry inserted after the loop.
                        counts += count;
                        statusArrays += status + ",";
                    }
                    // The combined "全部" entry goes to index 0, ahead of the individual statuses.
                    // For rows with status 1 and count 3 and status 2 and count 5, it gets Status
                    // "1,2" and Count 8; TrimEnd removes the trailing comma left by the loop.
                    result.Record.Insert(0, new ServicesStatus() { Status = statusArrays.TrimEnd(','), StatusName = "全部", Count = counts });
                    result.RecordCount = totalcount;
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 转义为JSON字符串内容（不含两端引号）
        /// </summary>
        private static string JsonStringContent(string value)
        {
            // JsonConvert.ToString escapes the text and wraps it in double quotes, with null
            // treated as empty. For example, a"b becomes "a\"b" here.
            string quoted = JsonConvert.ToString(value ?? string.Empty);
            // Drops the first and last characters, which are the added quotes, so "a\"b" becomes
            // a\"b and an empty input gives an empty result.
            return quoted.Substring(1, quoted.Length - 2);
        }
        #endregion
    }
}
