/*
 * Rolls back failed electronic-invoice records, cancels issued invoices through a tax-control
 * invoicing server, and declares the payload classes used in those exchanges. DoFailDzBill runs
 * one SQL batch, either on the default data source or on a sub-database chosen by DBID.
 * CancelInvoice asks GetDzTaxType for the bill's tax type and rejects types above 3. It then reads
 * server and key settings from system parameters and the house tax setting, posts an invalidation
 * request wrapped in taxControlEquipment through PostInvoice, and turns the unwrapped reply into
 * "200" or error text. The nested classes are plain property bags.
 */
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.DataPortal;
using WygL.Components;
using System.Data.SqlClient;
using System.Data;
using COSystemLib.Log;
using COSystemLib.Base;
using System.Web;
using WygL.Components.DataAccess;
using COSystemLib.ErrorSolution;
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {

        /// <summary>
        /// Static, so one logger instance serves every InvoiceBaiWangTong object in the process.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new DBLogger();  //数据库日志类

        /// <summary>
        /// Read and decrypted once, when the type is first used. If the ConnectionString setting is
        /// missing, ToString throws during type initialisation, and every later use of the class
        /// then fails as well.
        /// </summary>
        private static string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// Each instance gets its own connection object built from the shared decrypted string; it
        /// is only constructed here, not opened.
        /// </summary>
        private SqlConnection conn = new SqlConnection(ConnectionString);
        /// <summary>
        /// A single PublicTools instance is shared by all instances; below it routes DBID values to
        /// sub-database connection strings and loads house tax settings.
        /// </summary>
        private static PublicTools t = new PublicTools();

        /// <summary>
        /// 开票失败时回退电子票据记录
        /// </summary>
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            // The whole rollback only runs while the record with this ID still has an empty
            // Fpqqlsh. A record that already has a request serial number is left untouched, and
            // the call then does nothing without reporting it.
            string sql = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            // IsBill becomes 2 and the remark is stored. A null remark is stored as empty text,
            // and single quotes are doubled so text such as it's stays inside the SQL literal. The
            // update repeats Fpqqlsh='' so it matches the same state the existence check tested.
            sql += " begin   update Bill_DzBillInfo set IsBill=2,remark='" + (remark ?? "").Replace("'", "''") + "' where Fpqqlsh='' and ID=" + DzID;
            // Every payment row and prepayment detail row pointing at this record is detached. For
            // DzID 15, all rows carrying DzID 15 are set back to 0, so none still references the
            // rolled-back record.
            sql += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sql += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sql += " end ";
            // A DBID above 1 selects a sub-database: its encrypted connection string is looked up
            // through PublicTools and decrypted before the batch runs. A DBID of 1, 0 or less runs
            // on the default data source, so DBID 3 is routed but DBID 1 is not.
            if (DBID > 1)
            {
                string subConnString = t.SubConnStringRouteByDBID(DBID);
                SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                COSystemLib.DataSource.Execute(subConn, sql, (ParameterList)null);
            }
            else
            {
                COSystemLib.DataSource.Execute(sql, (ParameterList)null);
            }
        }

        /// <summary>
        /// 获取电子发票税控类型
        /// </summary>
        public int GetDzTaxType(long BillUsedID)
        {
            int dzTaxType = 0;
            // The tax type is not stored on the used-bill row. It comes from the serial rule that
            // shares the row's BillType. This query always runs on the default data source and
            // takes no DBID.
            string sql = "select b.DZTaxType from Bill_BillUsed a with(nolock) inner join Bill_BillBookSerailRule b with(nolock) on a.BillType=b.BillType where a.ID=" + BillUsedID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, (ParameterList)null, dt);
            // When nothing matches, because the BillUsedID is unknown or no rule exists for its
            // BillType, the initial 0 is returned. If several rules share the BillType, only the
            // first row read is used.
            if (dt != null && dt.Rows.Count > 0)
            {
                dzTaxType = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            // The value returned here only decides the refusal in CancelInvoice; the invoice type
            // code sent later comes from the house tax setting instead.
            return dzTaxType;
        }

        /// <summary>
        /// 作废发票
        /// </summary>
        public string CancelInvoice(long BillUsedID)
        {
            // Checked before any configuration is read, so a type above 3 is refused without
            // touching system parameters or the server. Type 4 returns the refusal text; types 0
            // to 3 go on.
            int dzTaxType = GetDzTaxType(BillUsedID);
            if (dzTaxType > 3)
            {
                return "全电发票只能红冲不能作废";
            }
            SystemParamValue paramValue = new SystemParamValue();
            // Settings are read from parameter group 3035200605 by index. A missing server address
            // throws, unlike the tax-type refusal above, which returns a message.
            string serverUrl = paramValue.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(serverUrl))
            {
                throw new Exception("未设置税控电子开票服务器IP地址");
            }
            RepnoseCode response = new RepnoseCode();
            InvalidInvoice invalidInvoice = new InvalidInvoice();
            // All five settings are read here. Enterprise code, machine number and terminal code
            // are then replaced by the house tax setting values just below, so those three values
            // come from houseTax.
            string companyPriKey = paramValue.getParamValue("3035200605", "6");
            string platFormPubKey = paramValue.getParamValue("3035200605", "7");
            string enterpriseCode = paramValue.getParamValue("3035200605", "10");
            string machineNo = paramValue.getParamValue("3035200605", "22");
            string terminalCode = paramValue.getParamValue("3035200605", "21");
            // The house tax setting for this BillUsedID supplies the per-house codes, plus the
            // invoice code, number, pre-tax amount and DZTaxType used in the request.
            // enterpriseCode is taken from its Password and machineNo from its UserName.
            HouseTaxInfo houseTax = t.GetHouseTaxSetting(BillUsedID);
            enterpriseCode = houseTax.Password;
            machineNo = houseTax.UserName;
            terminalCode = houseTax.InvoiceTerminalCode;
            // Every check here sits before the try block, so missing settings reach the caller as
            // exceptions rather than as a returned message.
            if (string.IsNullOrEmpty(companyPriKey))
            {
                throw new Exception("未设置税控电子开票服务器应用ID对应【应用私钥】");
            }
            if (string.IsNullOrEmpty(platFormPubKey))
            {
                throw new Exception("未设置税控电子开票服务器应用秘钥对应【平台公钥】");
            }
            if (string.IsNullOrEmpty(enterpriseCode))
            {
                throw new Exception("未设置第三方平台编码对应【企业代码】");
            }
            if (string.IsNullOrEmpty(terminalCode))
            {
                throw new Exception("未设置开票终端标识");
            }
            if (string.IsNullOrEmpty(machineNo))
            {
                throw new Exception("未设置机器编号");
            }
            // Only the posting and parsing below are guarded; any exception inside is swallowed
            // and the method still returns a string.
            try
            {
                // The invoice type code defaults to 026. DZTaxType 2 maps to 007 and 3 maps to
                // 004, and every other value keeps 026. This uses the house setting's DZTaxType,
                // not the value GetDzTaxType returned above.
                string fplxdm = "026";
                int taxType = houseTax.DZTaxType;
                if (taxType == 2) fplxdm = "007";
                if (taxType == 3) fplxdm = "004";
                // The content identifies the invoice by fpdm and fphm, sets zfr to the current
                // SystemUsers.UserName, sends hjje as the pre-tax amount formatted by ToString,
                // and fixes zflx at 1.
                invalidContent content = new invalidContent()
                {
                    fpdm = houseTax.BillCode,
                    fphm = houseTax.BillNum,
                    zfr = SystemUsers.UserName,
                    hjje = houseTax.NotTaxAmount.ToString(),
                    kpzdbs = terminalCode,
                    zflx = "1",
                    fplxdm = fplxdm
                };
                // The business code appears twice, inside taxControlEquipment and as the
                // PostInvoice argument, and both carry invalidInvoice.
                taxControlEquipment equipment = new taxControlEquipment() { businessCode = "invalidInvoice", content = content };
                string result = PostInvoice(serverUrl, "invalidInvoice", companyPriKey, enterpriseCode, platFormPubKey, equipment);
                // The reply carries nested JSON as a quoted, escaped string, and these
                // replacements unwrap it so it deserialises as an object. For example,
                // {"message":"{\"code\":\"0\"}"} becomes {"message":{"code":"0"}}. Every backslash
                // in the reply is removed, including any inside message text.
                result = result.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                // Deserialising into RepnoseCode expects secureCode at the top level and message
                // as an object with code and messages.
                response = JsonConvert.DeserializeObject<RepnoseCode>(result);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, on invalidInvoice, which is not returned.
                // The outcome below is decided by response as it stood when the exception
                // happened. If posting itself failed, response is still the freshly constructed
                // object.
                invalidInvoice.message = ex.Message;
            }
            // Success needs both secureCode 0000 and message.code 0. The caller receives the
            // string 200, not a boolean, and compares text to tell success from an error message.
            if (response.secureCode == "0000" && response.message.code == "0")
            {
                return "200";
            }
            // A secureCode other than 0000 returns fixed text without reading message, so a reply
            // with no message object still yields a result here.
            if (response.secureCode != "0000")
            {
                return "可能是access.jar错误";
            }
            // Reached only with secureCode 0000 and a message.code other than 0; the server's own
            // messages text goes back to the caller.
            return response.message.messages;
        }

        /// <summary>
        /// 对接税控服务器的实体类
        /// </summary>
        public class PublicJson
        {
            /// <summary>
            /// Request envelope: target url, company private key, platform public key, access type,
            /// enterprise and third-platform codes, a request message id, business and product
            /// codes, and the payload. With default Json.NET settings, the public property names
            /// become the JSON keys, not the p_ backing fields.
            /// </summary>
            private string p_url;
            private string p_companyPriKey;
            private string p_platFormPubKey;
            private string p_accessType;
            private string p_enterpriseCode;
            private string p_thirdPlatformCode;
            private string p_reqMsgId;
            private string p_businessCode;
            private string p_productCode;
            /// <summary>
            /// Typed as object, so Json.NET writes whatever runtime object is placed here, such as
            /// a taxControlEquipment, with that object's own properties.
            /// </summary>
            private object p_content;
            public String url
            {
                get { return p_url; }
                set { p_url = value; }
            }
            public String companyPriKey
            {
                get { return p_companyPriKey; }
                set { p_companyPriKey = value; }
            }
            public String platFormPubKey
            {
                get { return p_platFormPubKey; }
                set { p_platFormPubKey = value; }
            }
            public String accessType
            {
                get { return p_accessType; }
                set { p_accessType = value; }
            }
            public String enterpriseCode
            {
                get { return p_enterpriseCode; }
                set { p_enterpriseCode = value; }
            }
            public String thirdPlatformCode
            {
                get { return p_thirdPlatformCode; }
                set { p_thirdPlatformCode = value; }
            }
            public String reqMsgId
            {
                get { return p_reqMsgId; }
                set { p_reqMsgId = value; }
            }
            public String businessCode
            {
                get { return p_businessCode; }
                set { p_businessCode = value; }
            }
            public String productCode
            {
                get { return p_productCode; }
                set { p_productCode = value; }
            }
            public object content
            {
                get { return p_content; }
                set { p_content = value; }
            }
        }
        /// <summary>
        /// 对接税控服务器的实体类
        /// </summary>
        public class PublicJsonQ
        {
            /// <summary>
            /// Holds the same envelope values as PublicJson plus an extra contentType string. Every
            /// property is a plain get/set pair with no defaults, so unset members stay null.
            /// </summary>
            private string p_url;
            private string p_companyPriKey;
            private string p_platFormPubKey;
            private object p_content;
            private string p_accessType;
            private string p_enterpriseCode;
            private string p_thirdPlatformCode;
            private string p_reqMsgId;
            private string p_businessCode;
            private string p_productCode;
            private string p_contentType;

            public String url
            {
                get { return p_url; }
                set { p_url = value; }
            }
            public String companyPriKey
            {
                get { return p_companyPriKey; }
                set { p_companyPriKey = value; }
            }
            public String platFormPubKey
            {
                get { return p_platFormPubKey; }
                set { p_platFormPubKey = value; }
            }
            public object content
            {
                get { return p_content; }
                set { p_content = value; }
            }

            public String accessType
            {
                get { return p_accessType; }
                set { p_accessType = value; }
            }
            public String enterpriseCode
            {
                get { return p_enterpriseCode; }
                set { p_enterpriseCode = value; }
            }
            public String thirdPlatformCode
            {
                get { return p_thirdPlatformCode; }
                set { p_thirdPlatformCode = value; }
            }
            public String reqMsgId
            {
                get { return p_reqMsgId; }
                set { p_reqMsgId = value; }
            }
            public String businessCode
            {
                get { return p_businessCode; }
                set { p_businessCode = value; }
            }
            public String productCode
            {
                get { return p_productCode; }
                set { p_productCode = value; }
            }
            public String contentType
            {
                get { return p_contentType; }
                set { p_contentType = value; }
            }
        }
        /// <summary>
        /// 开票内容实体类
        /// </summary>
        public class taxControlEquipment
        {
            /// <summary>
            /// Pairs a business code with its payload. CancelInvoice fills it with businessCode
            /// invalidInvoice and an invalidContent instance as content.
            /// </summary>
            private string p_businessCode;
            /// <summary>
            /// Because content is object, one wrapper type carries invalidation, query or issue
            /// payloads, each serialised with its own runtime shape.
            /// </summary>
            private object p_content;
            public String businessCode
            {
                get { return p_businessCode; }
                set { p_businessCode = value; }
            }

            public object content
            {
                get { return p_content; }
                set { p_content = value; }
            }
        }

        //作废发票接口类
        public class ContentObj
        {
            /// <summary>
            /// Query-style content with four strings: terminal code, invoice type code, query mode
            /// and query condition. Nothing here checks that cxfs holds a yyyyMMdd range or the
            /// current-day mode described below; the value is passed through as given.
            /// </summary>
            private string p_kpzdbs;
            private string p_fplxdm;
            private string p_cxfs;
            private string p_cxtj;
            /// <summary>
            /// 开票终端编号
            /// </summary>
            public string kpzdbs { get { return p_kpzdbs; } set { p_kpzdbs = value; } }
           /// <summary>
           /// 发票类型
           /// </summary>
            public string fplxdm { get { return p_fplxdm; } set { p_fplxdm = value; } }
           /// <summary>
           /// 查询方式起始日期(yyyyMMdd)截止日期(yyyyMMdd):历史发票
            /// a当日发票
           /// </summary>
            public string cxfs { get { return p_cxfs; } set { p_cxfs = value; } }
           /// <summary>
           /// 待作废发票fpdm发票代码,fphm发票号码,fpzt发票状态 :1开具,2红冲成功,3作废成功,4已申领,5已缴销
           /// </summary>
            public string cxtj { get { return p_cxtj; } set { p_cxtj = value; } }
        }
        /// <summary>
        /// 作废发票接口类
        /// </summary>
        public class srsbh
        {
            /// <summary>
            /// A single-property wrapper, so a payload carrying only the seller tax number
            /// serialises as one nsrsbh member under default Json.NET settings.
            /// </summary>
            private string p_nsrsbh;
            /// <summary>
            /// 税号
            /// </summary>
            public string nsrsbh { get { return p_nsrsbh; } set { p_nsrsbh = value; } }
           
        }

        #region 通用子接口类
        /// <summary>
        /// 开票项目
        /// </summary>
        public class fyxmList
        {
            /// <summary>
            /// Line item held by InvoiceContentQ.fyxmList. Every value, including quantity, unit
            /// price, amount, rate and tax, is a string, so callers format numbers themselves
            /// before assigning; for example, 100 must be written as the text 100.00 if two
            /// decimals are wanted.
            /// </summary>
            private string p_xh;
            /// <summary>
            /// fphxz is plain text, so the 0, 1 and 2 codes listed below are not enforced; a
            /// discounted line and its discount line are two separate items that share nothing
            /// beyond what the caller sets.
            /// </summary>
            private string p_fphxz;
            private string p_xmmc;
            private string p_spsl;
            private string p_ggxh;
            private string p_dw;
            private string p_dj;
            private string p_je;
            private string p_slv;
            private string p_se;
            /// <summary>
            /// ssflbm, tdzsfsdm and zzstsgldm are codes attached to the line. No lookup or
            /// validation happens here, so whatever string is assigned is sent.
            /// </summary>
            private string p_ssflbm;
            private string p_tdzsfsdm;
            private string p_zzstsgldm;
            #region
            /// <summary>
            /// 序号
            /// </summary>
            public String xh
            {
                get { return p_xh; }
                set { p_xh = value; }
            }
            /// <summary>
            /// 发票行性质 = {0 正常行 / 1 折扣行 / 2 被折扣行}
            /// </summary>
            public String fphxz
            {
                get { return p_fphxz; }
                set { p_fphxz = value; }
            }

            /// <summary>
            /// 项目名称
            /// </summary>
            public String xmmc
            {
                get { return p_xmmc; }
                set { p_xmmc = value; }
            }

            /// <summary>
            /// 商品数量
            /// </summary>
            public String spsl
            {
                get { return p_spsl; }
                set { p_spsl = value; }
            }

            /// <summary>
            /// 规格型号
            /// </summary>
            public String ggxh
            {
                get { return p_ggxh; }
                set { p_ggxh = value; }
            }

            /// <summary>
            /// 项目单位
            /// </summary>
            public String dw
            {
                get { return p_dw; }
                set { p_dw = value; }
            }

            /// <summary>
            /// 项目单价
            /// </summary>
            public String dj
            {
                get { return p_dj; }
                set { p_dj = value; }
            }

            /// <summary>
            /// 金额
            /// </summary>
            public String je
            {
                get { return p_je; }
                set { p_je = value; }
            }

            /// <summary>
            /// 税率
            /// </summary>
            public String slv
            {
                get { return p_slv; }
                set { p_slv = value; }
            }

            /// <summary>
            /// 税额
            /// </summary>
            public String se
            {
                get { return p_se; }
                set { p_se = value; }
            }

            /// <summary>
            /// 税收分类编码
            /// </summary>
            public String ssflbm
            {
                get { return p_ssflbm; }
                set { p_ssflbm = value; }
            }

            /// <summary>
            /// 土地增值税扣除类型代码
            /// </summary>
            public String tdzsfsdm
            {
                get { return p_tdzsfsdm; }
                set { p_tdzsfsdm = value; }
            }

            /// <summary>
            /// 增值税特殊管理代码
            /// </summary>
            public String zzstsgldm
            {
                get { return p_zzstsgldm; }
                set { p_zzstsgldm = value; }
            }
            #endregion
        }
        #endregion

        #region  开票请求

        /// <summary>
        /// 开票请求信息
        /// </summary>
        public class InvoiceContentQ
        {
            /// <summary>
            /// Issue request body: invoice type and request serial number, seller fields (xsf…),
            /// buyer fields (gmf…), an optional pre-sale block, the tax-included flag, item list,
            /// totals and handler names. Unset properties stay null, and with default Json.NET
            /// settings they are written as null members rather than left out.
            /// </summary>
            private string p_fplxdm;
            /// <summary>
            /// fpqqlsh is a plain string here; nothing in this class generates it or keeps it
            /// unique.
            /// </summary>
            private string p_fpqqlsh;
            private string p_nsrsbh;
            private string p_xsfdz;
            private string p_xsfkhh;
            private string p_xsflxdh;
            private string p_xsfmc;
            private string p_xsfyhzh;
            private string p_gmfdz;
            private string p_gmfkhh;
            private string p_gmflxdh;
            private string p_gmfmc;
            private string p_gmfnsrsbh;
            private string p_gmfyhzh;
            private string p_tdyslxdm;
            /// <summary>
            /// tdywxx is a nested object, not text. It holds a Tdywxx, which holds a Bdcfw, so the
            /// JSON gets two levels of objects under this key.
            /// </summary>
            private Tdywxx p_tdywxx;
            private string p_hsbz;
            /// <summary>
            /// The list starts as null; a caller must assign a list before adding items, or the
            /// request carries null for fyxmList.
            /// </summary>
            private List<fyxmList> p_fyxmList;
            /// <summary>
            /// hjje, hjse and jshj are independent strings. Nothing here derives or checks jshj
            /// from the other two, so a caller filling hjje 100.00 and hjse 6.00 must also set jshj
            /// to 106.00 itself.
            /// </summary>
            private string p_hjje;
            private string p_hjse;
            /// <summary>
            /// Kept as text, so the 0 and 1 confirmation values are not checked.
            /// </summary>
            private string p_gfxxconfirm;//购方信息发票查验接口调用时确认标记， 0-未确认； 1-确认购方信息
            private string p_jshj;
            private string p_bz;//新增备注字段
            private string p_gfkhdh;
            private string p_gfkhyx;
            private string p_loginName;
            private string p_skr;
            private string p_fhr;
            #region

            /// <summary>
            /// 发票类型代码
            /// </summary>
            public String fplxdm
            {
                get { return p_fplxdm; }
                set { p_fplxdm = value; }
            }

            /// <summary>
            /// 发票请求唯一流水号
            /// </summary>
            public String fpqqlsh
            {
                get { return p_fpqqlsh; }
                set { p_fpqqlsh = value; }
            }

            /// <summary>
            /// 销售方纳税人识别号
            /// </summary>
            public String nsrsbh
            {
                get { return p_nsrsbh; }
                set { p_nsrsbh = value; }
            }

            /// <summary>
            /// 销售方地址
            /// </summary>
            public String xsfdz
            {
                get { return p_xsfdz; }
                set { p_xsfdz = value; }
            }

            /// <summary>
            /// 销售方开户行
            /// </summary>
            public String xsfkhh
            {
                get { return p_xsfkhh; }
                set { p_xsfkhh = value; }
            }

            /// <summary>
            /// 销售方联系电话
            /// </summary>
            public String xsflxdh
            {
                get { return p_xsflxdh; }
                set { p_xsflxdh = value; }
            }

            /// <summary>
            /// 销售方名称
            /// </summary>
            public String xsfmc
            {
                get { return p_xsfmc; }
                set { p_xsfmc = value; }
            }

            /// <summary>
            /// 销售方银行账号
            /// </summary>
            public String xsfyhzh
            {
                get { return p_xsfyhzh; }
                set { p_xsfyhzh = value; }
            }

            /// <summary>
            /// 购买方地址，个人可以不填，若填写，则为必填
            /// </summary>
            public String gmfdz
            {
                get { return p_gmfdz; }
                set { p_gmfdz = value; }
            }

            /// <summary>
            /// 购买方开户行 参见代码表。个人可以不填，若填写，则为必填
            /// </summary>
            public String gmfkhh
            {
                get { return p_gmfkhh; }
                set { p_gmfkhh = value; }
            }

            /// <summary>
            /// 购方方联系电话
            /// </summary>
            public String gmflxdh
            {
                get { return p_gmflxdh; }
                set { p_gmflxdh = value; }
            }

            /// <summary>
            /// 购方方名称
            /// </summary>
            public String gmfmc
            {
                get { return p_gmfmc; }
                set { p_gmfmc = value; }
            }

            /// <summary>
            /// 购方方纳税人识别号，若企业不填或填错则会开出不带有企业信息的发票
            /// </summary>
            public String gmfnsrsbh
            {
                get { return p_gmfnsrsbh; }
                set { p_gmfnsrsbh = value; }
            }

            /// <summary>
            /// 购方方银行账号
            /// </summary>
            public String gmfyhzh
            {
                get { return p_gmfyhzh; }
                set { p_gmfyhzh = value; }
            }

            /// <summary>
            /// 土地预售  1.土地增值税预售款  2.预收款  3.其他
            /// </summary>
            public String tdyslxdm
            {
                get { return p_tdyslxdm; }
                set { p_tdyslxdm = value; }
            }

            /// <summary>
            /// 土地预售
            /// </summary>
            public Tdywxx tdywxx
            {
                get { return p_tdywxx; }
                set { p_tdywxx = value; }
            }

            /// <summary>
            /// 含税标志：0不含税，1含税，默认为0
            /// </summary>
            public String hsbz
            {
                // The request-level flag is separate from any per-line hsbz, and neither value is
                // checked against the other.
                get { return p_hsbz; }
                set { p_hsbz = value; }
            }

            /// <summary>
            /// 开票项目列表 以下字段在增值税专用发票非差额征税和差额征税时无此标签
            /// </summary>
            public List<fyxmList> fyxmList
            {
                get { return p_fyxmList; }
                set { p_fyxmList = value; }
            }

            /// <summary>
            /// 合计金额  不含税
            /// </summary>
            public String hjje
            {
                get { return p_hjje; }
                set { p_hjje = value; }
            }

            /// <summary>
            /// 合计税额
            /// </summary>
            public String hjse
            {
                get { return p_hjse; }
                set { p_hjse = value; }
            }

            /// <summary>
            /// 购方信息发票查验接口调用时确认标记， 0-未确认； 1-确认购方信息
            /// </summary>
            public String gfxxconfirm
            {
                get { return p_gfxxconfirm; }
                set { p_gfxxconfirm = value; }
            }

            /// <summary>
            /// 开票金额
            /// </summary>
            public string jshj
            {
                get { return p_jshj; }
                set { p_jshj = value; }
            }

            /// <summary>
            /// 备注
            /// </summary>
            public string bz
            {
                get { return p_bz; }
                set { p_bz = value; }
            }

            /// <summary>
            /// 购方电话
            /// </summary>
            public string gfkhdh
            {
                get { return p_gfkhdh; }
                set { p_gfkhdh = value; }
            }

            /// <summary>
            /// 购方邮箱
            /// </summary>
            public string gfkhyx
            {
                get { return p_gfkhyx; }
                set { p_gfkhyx = value; }
            }


            /// <summary>
            /// 登录名
            /// </summary>
            public string loginName
            {
                get { return p_loginName; }
                set { p_loginName = value; }
            }

            /// <summary>
            /// 收款人
            /// </summary>
            public string skr
            {
                get { return p_skr; }
                set { p_skr = value; }
            }

            /// <summary>
            /// 复核人
            /// </summary>
            public string fhr
            {
                get { return p_fhr; }
                set { p_fhr = value; }
            }
            
            #endregion
        }

        /// <summary>
        /// 土地预售
        /// </summary>
        public class Tdywxx
        {
            /// <summary>
            /// The only wrapper level: it places the Bdcfw block under the key bdcfw and adds
            /// nothing else.
            /// </summary>
            private Bdcfw p_bdcfw;

            /// <summary>
            /// 不动产房屋
            /// </summary>
            public Bdcfw bdcfw
            {
                get { return p_bdcfw; }
                set { p_bdcfw = value; }
            }
        }

        /// <summary>
        /// 土地预售——不动产房屋
        /// </summary>
        public class Bdcfw
        {
            /// <summary>
            /// Property details for the pre-sale block. zlqq and zlqz are start and end values with
            /// no date format enforced here, and kdsbz and mjdw are sent exactly as assigned.
            /// </summary>
            private string p_bdcdz;
            private string p_bdcxxdz;
            private string p_fwcqzshm;
            private string p_kdsbz;
            private string p_mjdw;
            private string p_zlqq;
            private string p_zlqz;
            #region

            /// <summary>
            /// 不动产地址
            /// </summary>
            public string bdcdz
            {
                get { return p_bdcdz; }
                set { p_bdcdz = value; }
            }

            /// <summary>
            /// 不动产详细地址
            /// </summary>
            public string bdcxxdz
            {
                get { return p_bdcxxdz; }
                set { p_bdcxxdz = value; }
            }

            /// <summary>
            /// 房屋产权证书号码
            /// </summary>
            public string fwcqzshm
            {
                get { return p_fwcqzshm; }
                set { p_fwcqzshm = value; }
            }

            /// <summary>
            /// 跨地市标志
            /// </summary>
            public string kdsbz
            {
                get { return p_kdsbz; }
                set { p_kdsbz = value; }
            }

            /// <summary>
            /// 面积单位
            /// </summary>
            public string mjdw
            {
                get { return p_mjdw; }
                set { p_mjdw = value; }
            }

            /// <summary>
            /// 租赁起期
            /// </summary>
            public string zlqq
            {
                get { return p_zlqq; }
                set { p_zlqq = value; }
            }

            /// <summary>
            /// 租赁止期
            /// </summary>
            public string zlqz
            {
                get { return p_zlqz; }
                set { p_zlqz = value; }
            }
            #endregion
        }

        /// <summary>
        /// 开票项目列表
        /// </summary>
        public partial class fyxm
        {
            /// <summary>
            /// An alternative line-item shape to fyxmList. It names the product spmc instead of
            /// xmmc and the rate sl instead of slv, and it adds spsm plus per-line hsbz, spbm,
            /// zxbm, yhzcbs and lslbs. The two classes are not interchangeable when serialised.
            /// </summary>
            private string p_xh;
            private string p_fphxz;
            private string p_spmc;
            private string p_spsm;
            private string p_ggxh;
            private string p_dw;
            private string p_spsl;
            private string p_dj;
            private string p_je;
            private string p_sl;
            private string p_se;
            /// <summary>
            /// A per-line tax-included flag. Because it lives on each item, lines in one list may
            /// carry different values unless the caller keeps them aligned.
            /// </summary>
            private string p_hsbz;
            private string p_spbm;
            private string p_zxbm;
            private string p_yhzcbs;
            private string p_lslbs;
            private string p_ext;
            private string aac;
            #region
            /// <summary>
            /// 序号
            /// </summary>
            public String xh
            {
                get { return p_xh; }
                set { p_xh = value; }
            }
            /// <summary>
            /// 发票行性质 = {0 正常行 / 1 折扣行 / 2 被折扣行}
            /// </summary>
            public String fphxz
            {
                get { return p_fphxz; }
                set { p_fphxz = value; }
            }

            /// <summary>
            /// 项目名称
            /// </summary>
            public String spmc
            {
                get { return p_spmc; }
                set { p_spmc = value; }
            }

            /// <summary>
            /// 商品税目
            /// </summary>
            public String spsm
            {
                get { return p_spsm; }
                set { p_spsm = value; }
            }

            /// <summary>
            /// 规格型号
            /// </summary>
            public String ggxh
            {
                get { return p_ggxh; }
                set { p_ggxh = value; }
            }

            /// <summary>
            /// 单位
            /// </summary>
            public String dw
            {
                get { return p_dw; }
                set { p_dw = value; }
            }

            /// <summary>
            /// 数量
            /// </summary>
            public String spsl
            {
                get { return p_spsl; }
                set { p_spsl = value; }
            }
            /// <summary>
            /// 单价
            /// </summary>
            public String dj
            {
                get { return p_dj; }
                set { p_dj = value; }
            }

            /// <summary>
            /// 金额
            /// </summary>
            public String je
            {
                get { return p_je; }
                set { p_je = value; }
            }

            /// <summary>
            /// 税率
            /// </summary>
            public String sl
            {
                get { return p_sl; }
                set { p_sl = value; }
            }

            /// <summary>
            /// 税额
            /// </summary>
            public String se
            {
                get { return p_se; }
                set { p_se = value; }
            }

            /// <summary>
            /// 含税标志,0:不含税;1:含税
            /// </summary>
            public String hsbz
            {
                get { return p_hsbz; }
                set { p_hsbz = value; }
            }

            /// <summary>
            /// 商品税收分类编码
            /// </summary>
            public String spbm
            {
                get { return p_spbm; }
                set { p_spbm = value; }
            }

            /// <summary>
            /// 自行编码
            /// </summary>
            public String zxbm
            {
                get { return p_zxbm; }
                set { p_zxbm = value; }
            }

            /// <summary>
            /// 优惠政策标识
            /// </summary>
            public String yhzcbs
            {
                // yhzcbs and lslbs are free strings. Nothing here ties them to sl, so a zero rate
                // and its zero-rate marker must be kept consistent by the code that fills the
                // line.
                get { return p_yhzcbs; }
                set { p_yhzcbs = value; }
            }

            /// <summary>
            /// 零税率标识
            /// </summary>
            public String lslbs
            {
                get { return p_lslbs; }
                set { p_lslbs = value; }
            }

            #endregion
        }
        #endregion

    }
}
