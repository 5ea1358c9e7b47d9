/*
 * Pulls material master records from a remote SOAP service and inserts or updates them in the
 * SH_Material table. AutoSyncMaterialData drives the run: it calls SyncMaterialData once for every
 * combination of company, class and type codes kept in system parameters, over a
 * yesterday-to-today window, then stores the end date back into a parameter. SyncMaterialData puts
 * the filter as JSON inside a SOAP 1.2 envelope, posts it and checks the return code. On success
 * it turns the JSON list in RET_INFO into RET_INFO objects and writes each record through GetUnit,
 * GetMaterialClassID and IsExistBillNo, with one SQL batch per record. Both loggers are static, so
 * every instance writes to the same pair.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Net;
using System.IO;
using System.Web.Security;
using Newtonsoft.Json;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.DataModel;
using Obtelix.Interface.Public;
using COSystemLib;
using COSystemLib.Log;
using System.Data;
using Obtelix.Interface.Utility;
using System.Security.Cryptography;
using XFormDesigner.Framework.WorkflowControl;
using System.Linq;
using System.Data.SqlClient;

namespace Obtelix.Interface
{
    /// <summary>
    /// 物料主数据接口
    /// </summary>
    public class SyncMaterialElrotix
    {
        /// <summary>
        /// Static logger shared by all instances; it receives the full request XML, the raw
        /// response and error texts, while dbOperationLog gets the shorter JSON bodies and
        /// outcomes.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL '...' literal; for example
        /// O'Neil becomes O''Neil. Null stays null, and concatenating null into the query adds
        /// empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
     
        /// <summary>
        /// 根据物资条形码判断是否存在，存在则返回true
        /// </summary>
        /// <param name="MaterialBarCode"></param>
        /// <returns></returns>
        private bool IsExistBarCode(string MaterialBarCode, string ID)
        {
            // An empty code returns false at once without querying. The ID filter leaves out the
            // row with that ID, so a row's own barcode does not count as a duplicate of itself.
            if (MaterialBarCode != "")
            {
                string sql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialBarCode='" + SqlText(MaterialBarCode) + "' and A.ID <> '"+ SqlText(ID) + "' \n";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据物资单号判断是否存在，存在则返回true
        /// </summary>
        /// <param name="MaterialCode"></param>
        /// <returns></returns>
        private bool IsExistBillNo(string MaterialCode)
        {
            // Matches on MaterialCode alone; SyncMaterialData uses this to pick UPDATE or INSERT,
            // so MaterialCode acts as the key of the upsert.
            string sql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialCode='" + SqlText(MaterialCode) + "' \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        private string GetMaterialClassID(string MaterialClassCode)
        {
            string sql = "SELECT ID FROM SH_MaterialClass A  with (nolock)  WHERE  A.Code='" + SqlText(MaterialClassCode) + "' \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            // "0" is the not-found marker, and SyncMaterialData checks for it to skip a record
            // whose class code has no SH_MaterialClass row.
            return "0";
        }
        private string GetUnit(string Unit)
        {
            //计量单位不存在时自动新增
            Unit = SqlText(Unit);
            // One batch does the whole job. If no row of type 1060 has this unit text, it inserts
            // one with the next ParamValueID (max + 1 within type 1060), copies ParamValueName
            // from the first type 30502015119 row with the same ParamValue, and uses the ID as
            // OrderID. It then selects the ID, so the caller gets an ID for both existing and new
            // units.
            string sql = " declare @ParamValueID bigint \r\n if not exists(select id from  System_ParamValue WHERE ParamTypeID = 1060 and ParamValue='" + Unit + "') \r\n begin \r\n select @ParamValueID= max(ParamValueID)+1 from  System_ParamValue WHERE ParamTypeID = '1060' \r\n insert into System_ParamValue(ParamValueID, ParamTypeID, ParamValueName, ParamValue,OrderID) \r\n values( @ParamValueID,'1060',(select top(1)ParamValueName from  System_ParamValue WHERE ParamTypeID = '30502015119' and ParamValue='" + Unit + "' ),'" + Unit + "',@ParamValueID) \r\nend \r\n select ParamValueID from  System_ParamValue WHERE ParamTypeID = 1060 and ParamValue='" + Unit + "' \r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return "0";
        }
        /// <summary>
        /// 自动定时同步
        /// </summary>
        public void AutoSyncMaterialData()
        {
            // The window runs from the start of yesterday to today; a run on day D asks for day
            // D-1 through day D, both as yyyy-MM-dd.
            string datefrom = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            string dateto = DateTime.Now.ToString("yyyy-MM-dd");
            DataTable dtCompanyCode = new SystemParamValue().GetParamValueName("30502015120");
            DataTable dtMatkl = new SystemParamValue().GetParamValueName("30502015118");
            DataTable dtMtart = new SystemParamValue().GetParamValueName("3050200525");//物资类型
            // The three nested loops form the full cross product; for example 2 company codes, 3
            // class codes and 4 type codes make 24 remote calls. SyncMaterialData catches its own
            // exceptions, so a failed combination does not stop the ones after it.
            foreach(DataRow drc in dtCompanyCode.Rows)
            {
                foreach (DataRow drMatkl in dtMatkl.Rows)
                {
                    foreach (DataRow drMtart in dtMtart.Rows)
                    {
                        SyncMaterialData(drc["ParamValue"].ToString(), datefrom, dateto, drMatkl["ParamValue"].ToString(), drMtart["ParamValue"].ToString());
                    }
                }
            }
            StringBuilder strSql1 = new StringBuilder();
            // Runs after every combination whatever the results, writing dateto into parameter
            // type 3035151070, value ID 36.
            strSql1.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}' ", dateto, "3035151070", "36");
            DataSource.Execute(strSql1.ToString());
        }

        public bool SyncMaterialData(string werks, string datefrom, string dateto, string matkl,string mtart)
        {
            try
            {
                SystemParamValue spv = new SystemParamValue();
                // Endpoint and header values come from parameter type 30502015115, looked up by
                // value IDs 2, 5, 6 and 11.
                string url = spv.getParamValue("30502015115", "2");
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);//接收数据的url
                webRequest.Method = "POST";
                webRequest.ContentType = "application/soap+xml; charset=utf-8";
                XmlDocument doc = new XmlDocument();
                // The anonymous object's property names become the JSON keys the remote side
                // filters on, for example
                // {"WERKS":"...","DATEFROM":"...","DATETO":"...","MATKL":"...","MTART":"..."}.
                string json = JsonConvert.SerializeObject(new
                {
                    WERKS = werks,
                    DATEFROM = datefrom,
                    DATETO = dateto,
                    MATKL = matkl,
                    MTART = mtart,
                });

                var xmlRequestNo = spv.getParamValue("30502015115", "5");
                var xmlTargetId = spv.getParamValue("30502015115", "6");
                var xmlServiceId = spv.getParamValue("30502015115", "11");
                // The JSON goes as raw text inside SBODY, and the SHEAD block carries the request,
                // target and service IDs from parameters plus a date-only timestamp. The user,
                // password, sequence and transaction elements are sent empty.
                string xml1 = @"<soap:Envelope xmlns:soap=""http://www.w3.org/2003/05/soap-envelope"" xmlns:urn=""urn:sap-com:document:sap:rfc:functions""><soap:Header/><soap:Body><urn:ZLEFM_SD_MATERIEL2><SBODY>" + json + @"</SBODY><SHEAD><REQUESTID>" + xmlRequestNo + @"</REQUESTID><TARGETID>" + xmlTargetId + @"</TARGETID><SERVICEID>" + xmlServiceId + @"</SERVICEID><TIMESTAMP>" + DateTime.Now.ToString("yyyy-MM-dd") + "</TIMESTAMP><USERID></USERID><PASSWORD></PASSWORD><SEQNO></SEQNO><TRANSNO></TRANSNO></SHEAD></urn:ZLEFM_SD_MATERIEL2></soap:Body></soap:Envelope>";
                // Parsing the string before sending makes malformed XML throw here, before
                // anything goes on the wire; the catch block then logs it and returns false.
                doc.LoadXml(xml1);
                dbLog.LogMessage(string.Format("{1},示例客户物料主数据同步接口传递XML：{0}", xml1, DateTime.Now));
                dbOperationLog.add(string.Format("{1},示例客户物料主数据同步接口传递JSON：{0}", json, DateTime.Now));
                byte[] bytes = Encoding.UTF8.GetBytes(doc.OuterXml);//转换输出类型为二进制
                // HttpWebRequest needs ContentLength set before GetRequestStream is called, and it
                // must equal the UTF-8 byte count, not the character count.
                webRequest.ContentLength = bytes.Length;
                Stream stream = webRequest.GetRequestStream();//流格式输出数据
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                XmlDocument dc = new XmlDocument();
                // GetResponse throws WebException on an HTTP error status, which lands in the
                // catch block and gives false.
                StreamReader streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.UTF8);
                string result = streamReader.ReadToEnd();//返回数据
                dbLog.LogMessage(string.Format("{1},示例客户物料主数据同步接口返回JSON：{0}", result, DateTime.Now));
                streamReader.Close();
                // Trim removes leading whitespace that would make LoadXml reject the text before
                // the root element.
                dc.LoadXml(result.Trim());
                // Only the first matching element is used. If RETCODE or RETMESSAGE is missing,
                // the indexer gives null, InnerText throws, and the catch block returns false.
                var RETCODE = dc.GetElementsByTagName("RETCODE")[0];//返回字段
                var RETMESSAGE = dc.GetElementsByTagName("RETMESSAGE")[0];//返回字段说明
                if (RETCODE.InnerText != "000000")
                {
                    // A non-success code whose message contains the "no data meets the conditions"
                    // text counts as an empty but successful result and returns true; any other
                    // message returns false.
                    if (!RETMESSAGE.InnerText.Contains("没有满足条件的数据"))
                    {
                        dbLog.LogMessage(string.Format("{1},示例客户物料主数据同步接口出错，错误原因：{0}", RETMESSAGE.InnerText, DateTime.Now));
                        dbOperationLog.add(string.Format("{1},示例客户物料主数据同步接口出错，错误原因：{0}", RETMESSAGE.InnerText, DateTime.Now));
                        return false;
                    }
                    else
                    {
                        dbOperationLog.add(string.Format("{1},示例客户物料主数据同步接口返回JSON：{0}", RETMESSAGE.InnerText, DateTime.Now));
                        return true;
                    }
                }
                else
                {
                    // RET_INFO holds a JSON array as element content, which is deserialized into
                    // the nested RET_INFO class.
                    string RET_INFO = dc.GetElementsByTagName("RET_INFO")[0].InnerXml;//json

                    dbOperationLog.add(string.Format("{1},示例客户物料主数据同步接口返回JSON：{0}", RET_INFO, DateTime.Now));

                    List<RET_INFO> ret = JsonConvert.DeserializeObject<List<RET_INFO>>(RET_INFO);

                    ParameterList Params = null;
                    // Becomes false only when a record's class code cannot be resolved. That
                    // record is skipped and the rest are still written, so false can follow a
                    // partial write.
                    bool allSynced = true;
                    for (int i = 0; i < ret.Count; i++)
                    {
                        string ssql = "";
                        // The Spec column is filled from UMREZ, not from a specification field.
                        string Specifications = ret[i].UMREZ;//规格型号
                        // Called before the class check, so a record later skipped for a missing
                        // class can still have added its unit to System_ParamValue.
                        string Unit = GetUnit(ret[i].MEINS);
                        string Price = "";
                        string TaxPrice = "";
                        long AddUser = SystemUsers.UserID;
                        long UpdateUser = SystemUsers.UserID;

                        string Remark = ret[i].ZBZ1; ;
                        string Mi = "";
                        string MaterialType = ret[i].MTART;
                        string MaterialCode = ret[i].MATNR;
                        string brand = ret[i].ZSPPP;

                        string Package = "0";
                        string MinOrder = "0";

                        string Memo = "";
                        int SafeAmount = 0;
                        int Ret = 0;
                        //物资分类
                        string m_CategoryID = GetMaterialClassID(ret[i].MATKL);
                        if (m_CategoryID == "0")
                        {
                            dbLog.LogMessage(string.Format("{0},示例客户物料主数据同步接口出错，错误原因：物资分类不存在", DateTime.Now));
                            dbOperationLog.add(string.Format("{0},示例客户物料主数据同步接口出错，错误原因：物资分类不存在", DateTime.Now));
                            allSynced = false;
                            continue;
                        }
                        // A record with no barcode gets its material code as the barcode, so
                        // MaterialBarCode is never written empty from here.
                        if (string.IsNullOrEmpty(ret[i].EAN11))
                        {
                            ret[i].EAN11 = ret[i].MATNR;//物料条形码
                        }
                        int IsApprove = 1;
                        // When parameter 3050201535/1 equals 1, new materials are inserted with
                        // ischeck 0; otherwise with 1. Only the INSERT branch uses this value.
                        if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3050201535", "1")) == 1)
                        {
                            IsApprove = 0;//审批状态：0-未审批，1-已审批
                        }
                        string ApplyRange = "";
                        string code = ret[i].MATNR;
                        if (IsExistBillNo(code))
                        {
                            string isCheck = string.Empty;
                            // On updates, parameter 30502020/6 equal to 1 appends ",ischeck = 0"
                            // to the SET list and resets the approval flag; otherwise ischeck is
                            // left as it was.
                            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30502020", "6")) == 1)
                            {
                                isCheck = ",ischeck = 0";
                            }
                            #region 物资存在时修改
                            // MaterialCategory is looked up by type code in parameter type
                            // 3050200525, the same list AutoSyncMaterialData loops over; if no row
                            // matches, the subquery gives NULL. AmountLow becomes 0 because Mi is
                            // empty.
                            ssql = @"Update SH_Material set MaterialCategory=(select top(1) ParamValueID from System_ParamValue WHERE ParamTypeID = '3050200525' and ParamValue='" + SqlText(MaterialType) + "' ), MaterialCode='" + SqlText(code) + @"',MaterialName='" + SqlText(ret[i].MAKTX) + "',MaterialClassID='" + m_CategoryID + "',Spec='" + SqlText(Specifications) + "',Unit='" + Unit
                                  + "',UpdateUserID='" + UpdateUser + "',UpdateDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',Remark='" + SqlText(Remark) + "',AmountLow=" + (string.IsNullOrEmpty(Mi) ? "0" : Mi) + ",MaterialBarCode='" + SqlText(ret[i].EAN11) + "',Brand='" + SqlText(brand)
                                  + "',Package='" + Package + "'" + isCheck + " WHERE MaterialCode ='" + SqlText(code) + "'";
                            #endregion
                        }
                        else
                        {
                            #region 物资不存在时插入
                            // The 20 columns match the 20 values in order. Price and TaxPrice go
                            // to CostArithmetic and RefPrice, Memo (empty, so 0) to AmountHigh,
                            // SafeAmount 0 to IsDisable, IsApprove to ischeck and ApplyRange to
                            // ApplyRange.
                            ssql = @"INSERT INTO dbo.SH_Material( MaterialCode,MaterialCategory ,MaterialName ,MaterialClassID ,Spec ,Unit ,CostArithmetic ,RefPrice ,
                                      CreateUserID ,UpdateUserID ,Remark ,AmountLow  ,
                                      MaterialBarCode ,Brand ,Package ,MinOrder,AmountHigh,IsDisable,ischeck,ApplyRange) 
                                    VALUES('" + SqlText(code) + @"',(select top(1) ParamValueID from  System_ParamValue WHERE ParamTypeID = '3050200525' and ParamValue='" + SqlText(MaterialType) + "' )" +
                                    ",'" + SqlText(ret[i].MAKTX) + "','" + m_CategoryID + "','" + SqlText(Specifications) + "','" + Unit + "','" + Price + "','" + TaxPrice + "','" + AddUser + "','" + UpdateUser + "','" + SqlText(Remark) + "'," + (string.IsNullOrEmpty(Mi) ? "0" : Mi) + ",'" + SqlText(ret[i].EAN11) + @"','" + SqlText(brand) + "','" + Package + "','" + MinOrder + "'," + (string.IsNullOrEmpty(Memo) ? "0" : Memo) + "," + SafeAmount + "," + IsApprove + ",";
                            // ApplyRange is empty here, so the INSERT always ends with NULL for
                            // that column.
                            if (string.IsNullOrEmpty(ApplyRange))
                            {
                                ssql += "NULL)";
                            }
                            else
                            {
                                ssql += "'" + ApplyRange + "')";
                            }
                            ssql += "declare @MaterialID bigint \r\n";
                            #endregion
                        }
                        string logs = "";
                        ssql += logs;
                        // Each record runs in its own transaction, so records written before a
                        // later failure or exception stay committed.
                        ssql = "BEGIN TRANSACTION \r\n" + ssql + @" 
COMMIT TRANSACTION";
                        // Params is null, so the batch relies only on the values concatenated into
                        // the text.
                        Ret = DataSource.Execute(ssql, Params).Code;
                    }
                    return allSynced;
                }
            }
            catch (Exception ex)
            {
                // Every exception in the method ends here. The message and stack trace go to both
                // logs, and false tells the caller that this combination failed.
                dbLog.LogMessage(string.Format("{1},示例客户物料主数据同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));
                dbOperationLog.add(string.Format("{1},示例客户物料主数据同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));
                return false;
            }
           
        }

        /// <summary>
        /// 物料主数据接口，json转换类
        /// </summary>
        public class RET_INFO
        {
            /// <summary>
            /// 工厂
            /// </summary>
            public string WERKS { get; set; }
            /// <summary>
            /// 物料类型
            /// </summary>
            public string MTART { get; set; }
            /// <summary>
            /// 物料编码
            /// </summary>
            public string MATNR { get; set; }
            /// <summary>
            /// 物料名称
            /// </summary>
            public string MAKTX { get; set; }
            /// <summary>
            /// 基本计量单位
            /// </summary>
            public string MEINS { get; set; }
            /// <summary>
            /// 物料分类
            /// </summary>
            public string MATKL { get; set; }
            /// <summary>
            /// 物料条形码
            /// </summary>
            public string EAN11 { get; set; }
            /// <summary>
            /// 品牌
            /// </summary>
            public string ZSPPP { get; set; }
            /// <summary>
            /// 业务类型
            /// </summary>
            public string MVGR1 { get; set; }
            /// <summary>
            /// 管理方式
            /// </summary>
            public string ZGLFS { get; set; }
            /// <summary>
            /// 分子
            /// </summary>
            public string UMREZ { get; set; }
            /// <summary>
            /// 单位
            /// </summary>
            public string MEINH { get; set; }
            /// <summary>
            /// Every property is a string, so Newtonsoft.Json stores numbers or dates from the JSON
            /// as text. Keys are matched to these names by Newtonsoft's default name matching.
            /// </summary>
            public string TAXM1 { get; set; }
            /// <summary>
            /// 产品产地
            /// </summary>
            public string ZSPCD { get; set; }
            public string ZCZSP { get; set; }
            /// <summary>
            /// 供应物料
            /// </summary>
            public string ZGXWL { get; set; }
            /// <summary>
            /// 包装尺寸
            /// </summary>
            public string ZBZCC { get; set; }
            /// <summary>
            /// 包装单价
            /// </summary>
            public string ZBZDJ { get; set; }
            public string ZSPXB { get; set; }
            public string ZSYRQ { get; set; }
            /// <summary>
            /// 颜色
            /// </summary>
            public string ZSPYS { get; set; }
            public string ZSPCM { get; set; }
            public string ZSPJJ { get; set; }
            public string ZFGXL { get; set; }
            public string ZSPKS { get; set; }
            /// <summary>
            /// 尺寸
            /// </summary>
            public string ZSPCC { get; set; }
            /// <summary>
            /// 规格
            /// </summary>
            public string ZSPGG { get; set; }
            /// <summary>
            /// 功能
            /// </summary>
            public string ZSPGN { get; set; }
            /// <summary>
            /// 删除标识
            /// </summary>
            public string LVORM { get; set; }
            public string ZXQJH { get; set; }
            /// <summary>
            /// 创建日期
            /// </summary>
            public string ERSDA { get; set; }
            /// <summary>
            /// 修改日期
            /// </summary>
            public string LAEDA { get; set; }
            /// <summary>
            /// 备注1
            /// </summary>
            public string ZBZ1 { get; set; }
            /// <summary>
            /// 备注2
            /// </summary>
            public string ZBZ2 { get; set; }
            /// <summary>
            /// 备注3
            /// </summary>
            public string ZBZ3 { get; set; }
            /// <summary>
            /// 备注4
            /// </summary>
            public string ZBZ4 { get; set; }
            /// <summary>
            /// 备注5
            /// </summary>
            public string ZBZ5 { get; set; }
            /// <summary>
            /// 备注6
            /// </summary>
            public string ZBZ6 { get; set; }
            /// <summary>
            /// 备注7
            /// </summary>
            public string ZBZ7 { get; set; }
            /// <summary>
            /// 备注8
            /// </summary>
            public string ZBZ8 { get; set; }
            /// <summary>
            /// 备注9
            /// </summary>
            public string ZBZ9 { get; set; }
            /// <summary>
            /// 备注10
            /// </summary>
            public string ZBZ10 { get; set; }
        }
    }
}
