/*
 * Reports how far an apply bill has been fulfilled to an outside work-order service over HTTP, and
 * records each attempt in a sync log table. StoreHouseBillSyncToV10Service runs only when a system
 * parameter equals 1. It loads the apply lines linked to the given outgoing bill and totals the
 * planned and issued quantities to choose a status. The payload is a ToV10ServiceEntity serialized
 * with Json.NET, sent by SoapWebServiceApplicationJson, and the request and reply are then passed
 * to InsertLog. HTTP errors come back as text rather than exceptions, so success is judged only
 * from the parsed reply.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    public class StoreHouseBillSync
    {

        /// <summary>
        /// 写入日志
        /// </summary>
        private static void InsertLog(SHInterfaceLogE e)
        {
            // Writes one SH_SyncLog row. The time comes from the database server through GETDATE
            // and the user from the current SystemUsers.UserID, not from the entry.
            string sql = @"INSERT INTO SH_SyncLog(BillID,BillNo, BillType,InterfaceType, URL, RequestData, ResponseData, IsSuccess, CreateUserID, CreateTime)
                                VALUES (@BillID, @BillNo, @BillType,@InterfaceType, @URL, @RequestData, @ResponseData, @IsSuccess,@CreateUserID, GETDATE()) ";

            COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();
            list.addParameter("@BillID", System.Data.SqlDbType.BigInt, 8, e.BillID);
            list.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 50, e.BillNo);
            list.addParameter("@BillType", System.Data.SqlDbType.VarChar, 50, e.BillTypeName);               
            list.addParameter("@InterfaceType", System.Data.SqlDbType.VarChar, 50, e.InterfaceTypeName);            
            list.addParameter("@URL", System.Data.SqlDbType.VarChar, 500, e.RequestURL);
            list.addParameter("@RequestData", System.Data.SqlDbType.VarChar, 0, e.RequestData);
            list.addParameter("@ResponseData", System.Data.SqlDbType.VarChar, 0, e.ResponseData);
            list.addParameter("@IsSuccess", System.Data.SqlDbType.Int, 2, e.IsSuccess);
            list.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            COSystemLib.DataSource.Execute(sql, list);
        }

        #region V10工单

        /// <summary>
        /// Request body for the work-order service. Json.NET uses the property names as JSON keys,
        /// so renaming a property changes the payload.
        /// </summary>
        public class ToV10ServiceEntity
        {
            public string formCode { get; set; }

            public int status { get; set; }

            public List<detailList> detailList { get; set; }
        }

        /// <summary>
        /// One entry per apply detail line, with all three values sent as strings.
        /// </summary>
        public class detailList
        {
            public string id { get; set; }

            public string actualAmount { get; set; }

            public string money { get; set; }
        }

        /// <summary>
        /// 出库单生成时同步到V10工单接口
        /// </summary>
        /// <param name="OutBillID"></param>
        public void StoreHouseBillSyncToV10Service(long OutBillID)
        {
            // A parameter value of 1 turns the sync on. Any other value makes the method do
            // nothing and write no log row.
            int IsCall = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "93"));

            if (IsCall == 1)
            {
                // Finds the apply bill (classify 4) that the outgoing bill points to through
                // ApplyBillID and lists all of its detail lines. The subquery sums Amount and
                // Balance of every checked bill line per ApplyBillDetailID. actualAmount is
                // therefore the total issued so far across all checked bills, not only this one.
                string sql = @"SELECT sl.ID,sl.BillNo,sld.ID AS DetailID,sld.Amount,ISNULL(t.actualAmount,0) actualAmount,ISNULL(actualMoney,0) actualMoney
                                FROM SH_StoreHouseBillDetail sld WITH(NOLOCK) 
                                INNER JOIN SH_StoreHouseBill sl WITH(NOLOCK) ON sld.StoreHouseBillID=sl.ID
                                INNER JOIN SH_StoreHouseBill ck WITH(NOLOCK) ON ck.ApplyBillID=sl.ID
                                LEFT JOIN 
                                (
	                                SELECT a.ApplyBillDetailID,SUM(a.Amount) actualAmount,SUM(a.Balance) actualMoney 
	                                FROM SH_StoreHouseBillDetail a WITH(NOLOCK) 
	                                LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID
	                                WHERE b.IsCheck=1 GROUP BY ApplyBillDetailID
                                ) t ON sld.ID=t.ApplyBillDetailID
                                WHERE sl.MaterialApplyClassify = 4 AND ck.ID = " + COSystemLib.Base.PublicFuction.CNullToInt64(OutBillID);

                DataTable dtInData = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dtInData);
                // If no apply lines match, no request is sent and no log entry is written.
                if (dtInData != null && dtInData.Rows.Count > 0)
                {
                    decimal billQ = 0;
                    decimal actualQ = 0;

                    ToV10ServiceEntity obj = new ToV10ServiceEntity();
                    obj.detailList = new List<detailList>();
                    obj.formCode = COSystemLib.Base.PublicFuction.CNullToStr(dtInData.Rows[0]["BillNo"]);

                    // billQ and actualQ are whole-bill totals. For example, lines of 10 and 5 with
                    // 4 and 5 issued give 15 and 9, which is status 2.
                    foreach (DataRow drRow in dtInData.Rows)
                    {
                        billQ += COSystemLib.Base.PublicFuction.CNullToDec(drRow["Amount"]);
                        actualQ += COSystemLib.Base.PublicFuction.CNullToDec(drRow["actualAmount"]);

                        //明细
                        detailList oDetailEntity = new detailList();
                        oDetailEntity.id = COSystemLib.Base.PublicFuction.CNullToStr(drRow["DetailID"]);
                        oDetailEntity.actualAmount = COSystemLib.Base.PublicFuction.CNullToStr(drRow["actualAmount"]);
                        oDetailEntity.money = COSystemLib.Base.PublicFuction.CNullToStr(drRow["actualMoney"]);
                        obj.detailList.Add(oDetailEntity);
                    }
                    //状态(1未领用2部分领用3已完成)
                    if (actualQ == 0)
                    {
                        obj.status = 1;
                    }
                    else if (billQ == actualQ)
                    {
                        // Only the totals are compared: lines of 5 and 5 with 7 and 3 issued also
                        // give 10 = 10 and status 3.
                        obj.status = 3;
                    }
                    else
                    {
                        obj.status = 2;
                    }

                    SHInterfaceLogE logE = new SHInterfaceLogE();
                    // The log entry starts as failed. It switches to success only when the reply
                    // parses and resultCode is the string "200".
                    logE.IsSuccess = 0;


                    string Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "94"));
                    string json = JsonConvert.SerializeObject(obj);

                    // The reply may be the response body, an empty string, or an exception
                    // message. Parsing can therefore throw or give null, and either way the catch
                    // leaves IsSuccess at 0.
                    string result = SoapWebServiceApplicationJson(Url, json);

                    V10Return RetEntity;
                    try
                    {
                        RetEntity = new V10Return();
                        RetEntity = JsonConvert.DeserializeObject<V10Return>(result);
                        if (RetEntity.resultCode == "200")
                        {
                            logE.IsSuccess = 1;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The log fields come from the apply bill in the first row, and the log is
                    // written whatever the outcome. InsertLog is outside the try, so a database
                    // error there reaches the caller.
                    logE.BillID = COSystemLib.Base.PublicFuction.CNullToInt64(dtInData.Rows[0]["ID"]);
                    logE.BillNo = COSystemLib.Base.PublicFuction.CNullToStr(dtInData.Rows[0]["BillNo"]);
                    logE.BillTypeName = "申领单";
                    logE.InterfaceTypeName = "V10工单";
                    logE.RequestURL = Url;
                    logE.RequestData = json;
                    logE.ResponseData = result;
                    logE.RequestURL = Url;

                    InsertLog(logE);
                }
            }
        }

        #endregion

        /// <summary>
        /// Sends XmlData unchanged as a UTF-8 application/json POST body with a 20-second timeout
        /// and returns the response text.
        /// </summary>
        public static string SoapWebServiceApplicationJson(string URL, string XmlData)
        {
            string strResult = string.Empty;
            string xmlHearder = "";
            try
            {
                //设置重要的请求头信息
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.Timeout = 20000;
                xmlHearder = XmlData;
                // ContentLength is the UTF-8 byte count rather than the character count, so
                // multi-byte text is measured correctly.
                byte[] headerBytes = Encoding.UTF8.GetBytes(XmlData);
                httpRequest.ContentLength = headerBytes.Length;
                using (Stream postStream = httpRequest.GetRequestStream())
                {
                    postStream.Write(headerBytes, 0, headerBytes.Length);
                }
                // 发送请求并获得响应 
                HttpWebResponse objResponse = (HttpWebResponse)httpRequest.GetResponse();
                // HttpWebRequest throws a WebException for error statuses, and the catch turns it
                // into message text. A non-OK status that does not throw leaves the result empty.
                if (objResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream objStream = objResponse.GetResponseStream();
                    using (StreamReader sr = new StreamReader(objStream, Encoding.UTF8))
                    {
                        strResult = sr.ReadToEnd();
                        sr.Close();
                    }
                    objStream.Close();
                    objResponse.Close();
                }
                else
                {
                    string responesStr = string.Format("请求失败，返回状态为: {0}", objResponse.StatusCode); //返回错误  
                }
            }
            catch (WebException ex)
            {
                // Exceptions are never rethrown. The caller gets the message in place of a body
                // and can only tell the two apart by parsing.
                strResult = ex.Message;
            }
            catch (Exception ex)
            {
                strResult = ex.Message;
            }
            return strResult;
        }

    }
}
