/*
 * Writes a voucher number back to billing records, gets an access token from an external finance
 * service, and defines the message shapes exchanged with that service. InsertVoucherNumToBill
 * splits the returned voucher text into a code and an id. It then writes both, in one SQL batch,
 * to the used-bill rows reached from a voucher batch and to the batch row itself. NCCGetToken
 * reads its connection settings from system parameters, wraps them as JSON inside a SOAP getToken
 * envelope and posts it through NCCTokenPost. It reads data.access_token from the reply and
 * returns an empty string on any failure. The remaining classes hold only string or list
 * properties for request payloads and reply payloads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Log;
using COSystemLib.Sele;
using COSystemLib.ToolUtil;
using System.Xml;//解析xml
using System.Web.Services;
using System.Web;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Data.OleDb;
using System.Web.Services.Description;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {


       /// <summary>
       /// Static, so one logger is created once and shared by every ExportUFIDAForWygl instance.
       /// </summary>
       static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
       /// <summary>
       /// Static lock object shared by all instances, so code that synchronises on it is serialised
       /// across the whole process rather than per object.
       /// </summary>
       static object _lock = new object();
       /// <summary>
       /// Static dictionary shared by all instances and threads. Dictionary does not synchronise
       /// concurrent writes itself, so callers that change it from several requests need their own
       /// locking.
       /// </summary>
       static Dictionary<string, string> DicPostData = new Dictionary<string, string>();

       //凭证生成的时间控制请求接口时间间隔
       static Dictionary<string, string> DicDateTime = new Dictionary<string, string>();



       /// <summary> 
       /// 支付中心支付成功后反写凭证编号
       /// </summary>
       /// <param name="VoucherBatchID"></param>
       /// <param name="VoucherNum"></param>
       /// <returns></returns>
       public bool InsertVoucherNumToBill(string VoucherBatchID, string VoucherNum)
       {
           // Starts false; only a non-negative return code from the database call sets it to true.
           bool isSuccess = false;
           string VoucherCodeID = string.Empty;
           string VoucherID = string.Empty;
         
           //凭证的编号和ID以:做分割
           if (VoucherNum.Contains(":"))
           {
               VoucherCodeID = COSystemLib.Base.PublicFuction.CNullToStr(VoucherNum.Split(':')[0]);
               VoucherID = COSystemLib.Base.PublicFuction.CNullToStr(VoucherNum.Split(':')[1]);
           }
           else
           {
               // Without a colon, the whole text becomes the voucher code, and an empty voucher id
               // is written to the batch row below.
               VoucherCodeID =VoucherNum;
               VoucherID = "";
           }

           // Any VoucherBatchID that is not a 64-bit integer (null, empty, letters or out of
           // range) returns false before any SQL is built. This means the raw batch id placed into
           // the statements below is integer text.
           long batchId;
           if (!long.TryParse(VoucherBatchID, out batchId))
           {
               return false;
           }

           // Single quotes are doubled so each value stays inside its SQL string literal; for
           // example, AB'C becomes AB''C.
           string safeVoucherCodeID = VoucherCodeID.Replace("'", "''");
           string safeVoucherID = VoucherID.Replace("'", "''");
    

           #region 勾对MIS账单在支付中心的账单单据编号反写更新

           

           // Collects Bill_BillUsed ids from three sources tied to the batch: charge payments,
           // prepayment details and deposit details. Each source is matched in
           // Bill_BillDetailBusiness by its own table name plus the business row id, then followed
           // through the detail row to the used bill. A payment with no bill yields a NULL id
           // under the left joins, and that NULL matches nothing in the IN list. UNION drops a
           // bill id reached from several sources.
           string StrSql = " UPDATE Bill_BillUsed SET VoucherNum = '"+ safeVoucherCodeID + "' WHERE ID IN ( "
                              + "SELECT n.ID FROM Wygl_Charge_ChargePayment cp WITH(nolock) "
                              + "left join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = cp.ID "
                              + "left join Bill_BillUsedDetail m WITH(NOLOCK) on m.ID = l.BillDetailID "
                              + "left join Bill_BillUsed n WITH(NOLOCK) on n.ID = m.BillUsedID "
                              + "WHERE cp.VoucherBatchID  = " + VoucherBatchID + " "
                              + "UNION "
                              + "SELECT n.ID FROM dbo.Wygl_Charge_PrePaymentDetail ppd WITH(nolock) "
                              + "left join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_PrePaymentDetail' and l.BusinessID = ppd.ID "
                              + "left join Bill_BillUsedDetail m WITH(NOLOCK) on m.ID = l.BillDetailID "
                              + "left join Bill_BillUsed n WITH(NOLOCK) on n.ID = m.BillUsedID "
                              + "WHERE ppd.VoucherBatchID  = " + VoucherBatchID + " "
                              + "UNION "
                              + "SELECT n.ID FROM dbo.Wygl_Charge_ChargeDepositDetail cdd WITH(nolock) "
                              + "left join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargeDepositDetail' and l.BusinessID = cdd.ID "
                              + "left join Bill_BillUsedDetail m WITH(NOLOCK) on m.ID = l.BillDetailID "
                              + "left join Bill_BillUsed n WITH(NOLOCK) on n.ID = m.BillUsedID "
                              + " WHERE cdd.VoucherBatchID  = " + VoucherBatchID + " ) ";

           #endregion 勾对MIS账单在支付中心的账单单据编号反写更新结束

           // Appended to the same command text, so both updates reach the database in a single
           // Execute call. The batch row stores the voucher code and the voucher id in separate
           // columns.
           StrSql += " UPDATE dbo.Wygl_Charge_VoucherBatch SET NCVoucherNo ='" + safeVoucherCodeID + "',NCVoucherID='"+ safeVoucherID+ "'"
                                             + " WHERE ID=" + VoucherBatchID + " ";


           // Passes null parameters, since every value is already embedded in the SQL text.
           COSystemLib.Base.ReturnCode decode = COSystemLib.DataSource.Execute(StrSql, null);

           // Only a negative Code counts as failure; zero and positive codes count as success.
           if (decode.Code < 0)
           {

               isSuccess = false;
           }
           else
           {

               isSuccess = true;
           }

           return isSuccess;
       }

        /// <summary>
        /// 1、NCC获取凭证token
        /// </summary>
        /// <returns></returns>
        public string NCCGetToken()
        {

            // Stays empty unless the reply carries a token. Callers get "" both when no token came
            // back and when an exception occurred.
            string access_token = "";
            try
            {
                #region 配置

                // Every setting is read from the same parameter group, using indexes 11 through
                // 20, with a new SystemParamValue for each read.
                string ip = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 11));//NCC系统IP

                string port = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 12));//NCC系统Port

                string pubKey = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 13));//证书上传地址



                string client_id = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 14));//第三方系统clientid 唯一值


                string username = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 15));


                string password = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 16));


                string biz_center = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 17));//生单中心


                string client_secret = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 18));//第三方系统clientsecret 唯一值


                string tokenPath = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 19));


                string documentPath = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 20));



                #endregion


                //组装凭证token参数json格式
                string json = "{\"ip\":\"" + ip + "\",\"port\":\"" + port + "\",\"biz_center\":\"" + biz_center + "\",\"client_id\":\"" + client_id + "\",\"client_secret\":\"" + client_secret + "\",\"pubKey\":\"" + pubKey + "\",\"username\":\"" + tokenPath + "\",\"password\":\"" + documentPath + "\"}";

                // Same text as json, except that client_secret and password are replaced by ***.
                // It is used only so that the log entry below can show the envelope without those
                // values.
                string maskedJson = "{\"ip\":\"" + ip + "\",\"port\":\"" + port + "\",\"biz_center\":\"" + biz_center + "\",\"client_id\":\"" + client_id + "\",\"client_secret\":\"***\",\"pubKey\":\"" + pubKey + "\",\"username\":\"" + tokenPath + "\",\"password\":\"***\"}";


                //请求凭证token
                StringBuilder soap = new StringBuilder();
                // The JSON is placed verbatim as the text of ith:getToken/ith:string inside a SOAP
                // 1.1 envelope.
                soap.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ith=\"http://lantato.nccloud/IThirdService\">");
                soap.Append("<soapenv:Header/>");
                soap.Append("<soapenv:Body>");
                soap.Append("<ith:getToken>");
                soap.Append("<!--Optional:-->");
                soap.Append("<ith:string>" + json + "</ith:string>");
                soap.Append("</ith:getToken>");
                soap.Append("</soapenv:Body>");
                soap.Append("</soapenv:Envelope>");

                // Plain HTTP endpoint built from the configured IP and port, followed by a fixed
                // service path.
                string url = "http://" + ip + ":" + port + "/uapws/service/nccloud.lantato.IThirdService";


                // Replace swaps the embedded JSON for the masked copy, so the logged envelope
                // matches the sent one except for the two masked fields.
                InsertSystemLog("NCC凭证token发送url:" + url + ",发送json报文:" + soap.ToString().Replace(json, maskedJson));


                // Returns the raw reply text. Null and empty replies are both treated below as "no
                // token".
                string retXml = NCCTokenPost(url, soap.ToString());

                InsertSystemLog("NCC凭证token返回:" + retXml);

                if (retXml != "" && retXml != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(retXml);//加载文件
                    // The element indexer matches Body by its qualified name, so the reply must
                    // use the soap prefix. Otherwise the indexer returns null, the InnerText
                    // access throws, and the catch returns "". InnerText joins all text under
                    // Body, which is then treated as the JSON reply.
                    string body = doc.DocumentElement["soap:Body"].InnerText;
                    //变为json                     
                    if (body != null && body != "")
                    {
                        // Bodies of 20 characters or fewer are skipped without parsing. Longer
                        // bodies must be a JSON object; a missing data node makes the indexer
                        // chain throw, which ends in the catch.
                        if (body.Length > 20)
                        {
                            Newtonsoft.Json.Linq.JObject retJo = Newtonsoft.Json.Linq.JObject.Parse(body);

                            // For example, a body of {"data":{"access_token":"abc"}} yields abc.
                            access_token = retJo["data"]["access_token"].ToString();
                        }
                    }

                }

                return access_token;
            }
            catch (Exception)
            {

                // Every failure (configuration, network, XML or JSON) ends here. The exception is
                // discarded and the caller only sees an empty string.
                return "";
            }

        }



        /// <summary>
        /// 房间信息
        /// </summary>
        public class expenseitemClass
        {
            /// <summary>
            /// 业务房间id 
            /// </summary>
            private string _id;

            /// <summary>
            /// Each entry is an id/code/name triple held as strings, and RequestHouseJson carries a
            /// list of them in its expenseitem property.
            /// </summary>
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            /// <summary>
            /// 业务房间编码
            /// </summary>
            private string _code;

            public string code
            {
                get { return _code; }
                set { _code = value; }
            }
            /// <summary>
            /// 业务房间名称 
            /// </summary>
            private string _name;

            public string name
            {
                get { return _name; }
                set { _name = value; }
            }

        }

        /// <summary>
        /// 建筑
        /// </summary>
        public class housedocsClass
        {
            /// <summary>
            /// 建筑id
            /// </summary>
            private string _id;

            /// <summary>
            /// Every attribute, including the areas jzmj, tnmj and xmzmj, is a string. Any numeric
            /// format or unit is therefore decided by whoever fills the object.
            /// </summary>
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            /// <summary>
            /// 建筑编码
            /// </summary>
            private string _code;

            public string code
            {
                get { return _code; }
                set { _code = value; }
            }
            /// <summary>
            /// 建筑名称
            /// </summary>
            private string _name;



            public string name
            {
                get { return _name; }
                set { _name = value; }
            }
            /// <summary>
            /// 业主姓名
            /// </summary>
            private string _xm;

            public string xm
            {
                get { return _xm; }
                set { _xm = value; }
            }
            /// <summary>
            /// 租售状态
            /// </summary>
            private string _zt;

            public string zt
            {
                get { return _zt; }
                set { _zt = value; }
            }
            /// <summary>
            /// 楼栋
            /// </summary>
            private string _ld;

            public string ld
            {
                get { return _ld; }
                set { _ld = value; }
            }
            /// <summary>
            /// 单元
            /// </summary>
            private string _dy;

            public string dy
            {
                get { return _dy; }
                set { _dy = value; }
            }
            /// <summary>
            /// 房号
            /// </summary>
            private string _fh;


            public string fh
            {
                get { return _fh; }
                set { _fh = value; }
            }
            /// <summary>
            ///房产状态
            /// </summary> 
            private string _fczt;

            public string fczt
            {
                get { return _fczt; }
                set { _fczt = value; }
            }
            /// <summary>
            /// 房产性质
            /// </summary>
            private string _fcxz;

            public string fcxz
            {
                get { return _fcxz; }
                set { _fcxz = value; }

            }
            /// <summary>
            /// 建筑面积
            /// </summary>
            private string _jzmj;

            public string jzmj
            {
                get { return _jzmj; }
                set { _jzmj = value; }
            }
            /// <summary>
            /// 套内面积
            /// </summary>
            private string _tnmj;

            public string tnmj
            {
                get { return _tnmj; }
                set { _tnmj = value; }
            }
            /// <summary>
            /// 小区总面积
            /// </summary>
            private string _xmzmj;

            public string xmzmj
            {
                get { return _xmzmj; }
                set { _xmzmj = value; }

            }
            /// <summary>
            /// 分摊比例类型
            /// </summary>
            private string _ftbl;

            public string ftbl
            {
                get { return _ftbl; }
                set { _ftbl = value; }
            }
            /// <summary>
            /// 产权人
            /// </summary>
            private string _cqr;

            public string cqr
            {
                get { return _cqr; }
                set { _cqr = value; }
            }
        }


        public class RequestHouseJson
        {

            /// <summary>
            /// 类型 1房间2建筑
            /// </summary>
            private string _type;

            /// <summary>
            /// There is no constructor, so type and strtus start null and both lists start null.
            /// Either list may be left unassigned, and consumers must handle a null list as well as
            /// an empty one.
            /// </summary>
            public string type
            {
                get { return _type; }
                set { _type = value; }
            }

            /// <summary>
            /// 状态 add增加 ，edit编辑，inactive使失效
            /// </summary>
            private string _strtus;

            /// <summary>
            /// The property is spelled strtus here and in RequestChargeJson, and any code reading
            /// or writing this key must use that spelling. The allowed actions are stated only in
            /// the comment; nothing enforces them.
            /// </summary>
            public string strtus
            {
                get { return _strtus; }
                set { _strtus = value; }
            }

            private List<expenseitemClass> _expenseitem;

            public List<expenseitemClass> expenseitem
            {
                get { return _expenseitem; }
                set { _expenseitem = value; }
            }


            private List<housedocsClass> _housedocs;

            public List<housedocsClass> housedocs
            {
                get { return _housedocs; }
                set { _housedocs = value; }
            }
        }


        public class RequestChargeJson
        {

            /// <summary>
            /// 状态 add增加 ，edit编辑，inactive使失效
            /// </summary>
            private string _strtus;

            /// <summary>
            /// One strtus action applies to every ChargeClass entry in data, and data is null until
            /// assigned.
            /// </summary>
            public string strtus
            {
                get { return _strtus; }
                set { _strtus = value; }
            }


            private List<ChargeClass> _data;

            public List<ChargeClass> data
            {
                get { return _data; }
                set { _data = value; }
            }
        }


        public class ReturnThirdMsg
        {

            /// <summary>
            /// 抛送状态 -1失败 1成功
            /// </summary>
            private string _code;

            /// <summary>
            /// code is text, so a check has to compare strings such as "1" or "-1" rather than
            /// numbers.
            /// </summary>
            public string code
            {
                get { return _code; }
                set { _code = value; }
            }

            private string _msg;

            public string msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }


        /// <summary>
        /// 收费档案
        /// </summary>
        public class ChargeClass
        {
            /// <summary>
            /// 业务日期
            /// </summary>
            private string _businessdate;

            /// <summary>
            /// Every field is a string, including the amounts ysmny and ssmny and the year/month
            /// pair jfnf and jfyf. No rounding, range check or date parsing happens in this class.
            /// </summary>
            public string businessdate
            {
                get { return _businessdate; }
                set { _businessdate = value; }
            }

            /// <summary>
            ///  收费档案id
            /// </summary>
            private string _id;

            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            /// <summary>
            ///  业务房间id
            /// </summary>
            private string _housedocsid;

            public string housedocsid
            {
                get { return _housedocsid; }
                set { _housedocsid = value; }
            }
            /// <summary>
            /// 费用类型id
            /// </summary>
            private string _expenseitemid;

            public string expenseitemid
            {
                get { return _expenseitemid; }
                set { _expenseitemid = value; }
            }

            /// <summary>
            /// 应收
            /// </summary>
            private string _ysmny;

            public string ysmny
            {
                get { return _ysmny; }
                set { _ysmny = value; }
            }


            /// <summary>
            /// 实收
            /// </summary>
            private string _ssmny;

            public string ssmny
            {
                get { return _ssmny; }
                set { _ssmny = value; }
            }

            /// <summary>
            /// 缴费年份
            /// </summary>
            private string _jfnf;

            public string jfnf
            {
                get { return _jfnf; }
                set { _jfnf = value; }
            }

            /// <summary>
            /// 缴费月份
            /// </summary>
            private string _jfyf;

            public string jfyf
            {
                get { return _jfyf; }
                set { _jfyf = value; }
            }
        }
    }

    /// <summary>
    /// 账单作废接口
    /// </summary>
    public class ResultDelBill
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        private string _issuccessful;
        /// <summary>
        /// The single success flag is text, not bool, so readers compare it as a string.
        /// </summary>
        public string issuccessful
        {
            get { return _issuccessful; }
            set { _issuccessful = value; }
        }
        
    }


    /// <summary>
    /// 凭证发送返回接口
    /// </summary>
    public class ResultData
    {
        /// <summary>
        /// 结果
        /// </summary>
        private string _result;
        /// <summary>
        /// A reply splits its entries into success and fail lists that share the ResultSuccess
        /// shape. Failed entries therefore also carry pk and batchno alongside their errorinfo.
        /// </summary>
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }


        private List<ResultSuccess> _success;
        /// <summary>
        /// Both lists are null until assigned, so readers must allow for a reply that fills only
        /// one of them.
        /// </summary>
        public List<ResultSuccess> success
        {
            get { return _success; }
            set { _success = value; }
        }

        private List<ResultSuccess> _fail;
        public List<ResultSuccess> fail
        {
            get { return _fail; }
            set { _fail = value; }
        }
    }

    public class ResultSuccess
    {
        private string _pk;
        /// <summary>
        /// pk and batchno identify an entry; errorinfo is where the reason for an entry in a fail
        /// list is kept.
        /// </summary>
        public string pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        private string _batchno;
        public string batchno
        {
            get { return _batchno; }
            set { _batchno = value; }
        }

        private string _errorinfo;
        public string errorinfo
        {
            get { return _errorinfo; }
            set { _errorinfo = value; }
        }
    }

    /// <summary>
    /// 推单据接口返回类
    /// </summary>
    public class ResponseData
    {
        private string _pk_org;
        private string _errinfo;
        private string _issuccessful;
        private string _issuccess;
        private List<DetailData> _data;

        /// <summary>
        /// 组织pk
        /// </summary>
        public string pk_org
        {
            // The class holds both issuccessful and issuccess, so either spelling of the success
            // flag can be carried. Whichever one the reply leaves out may stay null, so a reader
            // has to check the right one.
            get { return _pk_org; }
            set { _pk_org = value; }
        }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string errinfo
        {
            get { return _errinfo; }
            set { _errinfo = value; }
        }


        /// <summary>
        /// 是否成功
        /// </summary>
        public string issuccessful
        {
            get { return _issuccessful; }
            set { _issuccessful = value; }
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public string issuccess
        {
            get { return _issuccess; }
            set { _issuccess = value; }
        }

        /// <summary>
        /// List of DetailData nodes; null unless assigned.
        /// </summary>
        public List<DetailData> data
        {
            get { return _data; }
            set { _data = value; }
        }

    }

    /// <summary>
    /// 暂收缴费返回接口
    /// </summary>
    public class ResultGatherbillPk
    {

        /// <summary>
        /// 返回码
        /// </summary>
        private string _issuccess;
        /// <summary>
        /// Uses the same issuccess, errinfo and data layout as ResponseData, but each data entry
        /// here carries only a pk.
        /// </summary>
        public string issuccess
        {
            get { return _issuccess; }
            set { _issuccess = value; }
        }


        /// <summary>
        /// 异常信息
        /// </summary>
        private string _errinfo;
        public string errinfo
        {
            get { return _errinfo; }
            set { _errinfo = value; }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        private List<ResultGatherbillPkData> _data;

        public List<ResultGatherbillPkData> data
        {
            get { return _data; }
            set { _data = value; }

        }

    }

    /// <summary>
    /// 暂收缴费返回接口其中一个节点
    /// </summary>
    public class ResultGatherbillPkData
    {
        /// <summary>
        /// 站点主键
        /// </summary>
        private string _pk;

        public string pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
       

    }

    /// <summary>
    /// 返回结果节点
    /// </summary>
    public class DetailData
    {
        /// <summary>
        /// 项目编码
        /// </summary> 
        private string _code;
        /// <summary>
        /// One node type holding organisation, department and item fields together. Fields the
        /// reply does not fill stay null, and enablestate is kept as text rather than a flag.
        /// </summary>
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 组织名称
        /// </summary> 
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }


        /// <summary>
        /// 组织pk
        /// </summary>
        private string _pk;
        public string pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// 组织编码
        /// </summary>
        private string _org_code;
        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }

        /// <summary>
        /// 组织名称
        /// </summary>
        private string _org_name;
        public string org_name
        {
            get { return _org_name; }
            set { _org_name = value; }
        }
        /// <summary>
        /// 部门pk
        /// </summary> 
        private string _pk_dept;
        public string pk_dept
        {
            get { return _pk_dept; }
            set { _pk_dept = value; }
        }

        /// <summary>
        /// 上级组织pk 
        /// </summary>
        private string _pk_fatherorg;
        public string pk_fatherorg
        {
            get { return _pk_fatherorg; }
            set { _pk_fatherorg = value; }
        }
        /// <summary>
        /// 创建组织
        /// </summary> 
        private string _pk_org;
        public string pk_org
        {
            get { return _pk_org; }
            set { _pk_org = value; }
        }


        /// <summary>
        /// 是否启用
        /// </summary> 
        private string _enablestate;
        public string enablestate
        {
            get { return _enablestate; }
            set { _enablestate = value; }
        }
    }


    /// <summary>
    /// 向财务推账单抬头
    /// </summary>
    public class CWInterFaceMain
    {

        /// <summary>
        /// add 新增 stop作废
        /// </summary>
        private string _raetype;
        public string raetype
        {
            get { return _raetype; }
            set { _raetype = value; }
        }

        /// <summary>
        /// 批次号 唯一校验
        /// </summary>
        private string _receiveid;
        public string receiveid
        {
            get { return _receiveid; }
            set { _receiveid = value; }
        }

        /// <summary>
        /// 公司编码
        /// </summary>
        private string _org_code;
        /// <summary>
        /// Header for a bill push. The amounts allpaymny and batchmny and the count billcount are
        /// strings, so keeping them consistent with the detail rows is left to the code that fills
        /// them.
        /// </summary>
        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }


        /// <summary>
        /// 部门编码
        /// </summary>
        private string _dept_code;
        public string dept_code
        {
            get { return _dept_code; }
            set { _dept_code = value; }
        }


        /// <summary>
        /// 账单日期
        /// </summary>
        private string _billdate;
        public string billdate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }


        /// <summary>
        /// 创建人编号
        /// </summary>
        private string _creator;
        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }

        /// <summary>
        /// 账单总金额
        /// </summary>
        private string _allpaymny;
        public string allpaymny
        {
            get { return _allpaymny; }
            set { _allpaymny = value; }
        }

        /// <summary>
        /// 账单个数
        /// </summary>
        private string _billcount;
        public string billcount
        {
            get { return _billcount; }
            set { _billcount = value; }
        }

        /// <summary>
        /// 批次金额
        /// </summary>
        private string _batchmny;
        public string batchmny
        {
            get { return _batchmny; }
            set { _batchmny = value; }
        }


        /// <summary>
        /// 系统单据号
        /// </summary>
        private string _batchsno;
        public string batchsno
        {
            get { return _batchsno; }
            set { _batchsno = value; }
        }


        /// <summary>
        /// 业务分类
        /// </summary>
        private string _servicetype;
        public string servicetype
        {
            get { return _servicetype; }
            set { _servicetype = value; }
        }
        


        /// <summary>
        /// 业务状态 1物管费 2车位费 3电费 4煤气费 5停车费 6家政费 7水费 8维修费 9电梯费
        /// </summary>
        private string _business;
        /// <summary>
        /// The codes 1 to 9 are listed only in the comment, and nothing here restricts the value.
        /// </summary>
        public string business
        {
            get { return _business; }
            set { _business = value; }
        }


        /// <summary>
        /// 应收子表
        /// </summary>
        private List<CWInterFaceDetail> _receivdetail;
        /// <summary>
        /// Child rows go in this list. It is null until assigned, so a header sent without
        /// assigning it carries no detail rows.
        /// </summary>
        public List<CWInterFaceDetail> receivdetail
        {
            get { return _receivdetail; }
            set { _receivdetail = value; }
        }

    }

}
