/*
 * Issues electronic VAT invoices through a remote tax platform's HTTP API and keeps the local
 * billing tables in step with the result. Each public operation first loads the seller's tax
 * settings and calls unitMethod, which resolves credentials and stores a bearer token in instance
 * fields. It then builds a JSON body, wraps it as {"reqStr": AESEncrypt(json)}, posts it with
 * HttpPost and decrypts the reply with AESDecrypt. PostDZFPBillInfoCxfServerKp is the main path:
 * it turns stored-procedure rows into invoice lines, saves a pending local record, opens the
 * invoice, polls for the issued number, then fetches the PDF link and sends email and SMS notices.
 * The nested classes are the JSON request and reply shapes, and the buyer and original-invoice
 * fields set by a constructor steer how the invoice is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Configuration;
using System.Data;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Instance fields (buyer details, credentials, token, email) are shared by all methods of one
    /// object. The logger, connection string and PublicTools helper are static and shared by every
    /// instance.
    /// </summary>
    public class InvoiceZS
    {
        /// <summary>
        /// Static logger. Most requests and replies below are written both through it and through
        /// t.InsertSystemLog, so each exchange lands in two logs.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Decrypted once, when the type is first used. A missing ConnectionString app setting
        /// makes ToString throw inside the type initializer, and every later use of InvoiceZS then
        /// fails.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        private SqlConnection conn = new SqlConnection(ConnectionString);
        /// <summary>
        /// Single shared helper used for tax-setting lookups, connection routing, saving local
        /// invoice records and line details, and writing system logs.
        /// </summary>
        private static PublicTools t = new PublicTools();


        #region

        /// <summary>
        /// Request body for the open-invoice call. JsonConvert.SerializeObject writes each public
        /// property under its own name, so renaming a property changes the key the platform
        /// receives. The totals here are sums of the signed line values accumulated in
        /// PostDZFPBillInfoCxfServerKp.
        /// </summary>
        public class ZSEnterpriseKpOrder
        {
            // 固定：02,订单来源平台.请与中税工作人员确定此参数的值  
            private string _ruleSource;
            // 请求流水号  
            private string _applyNumber;
            // 虚拟终端编号  
            private string _virtualDeviceNumber;
            // 终端机编号 （楼层编号）  
            private string _terminalCode;
            // 发票类型:026,028  
            private string _invoiceType;
            // 发票性质:0正数发票，1负数发票  
            private string _invoiceNature;
            // 特殊票种标识:(租赁,03,商品差价,04,房屋差价,05)  
            private string _specialInvoiceType;
            // 销方税号:一个税控盘一个企业，一个税号，需调整为配置格式  
            private string _salerTaxNumber;
            // 销方名称:同上  
            private string _salerName;
            // 销方地址:同上  
            private string _salerAddress;
            // 销方电话:同上,一个盘可以给多个终端显示不同信息。以后有可能是一个设备多个出票员  
            private string _salerPhone;
            // 销方银行名称:同上  
            private string _salerBank;
            // 销方账号：同上  
            private string _salerAccount;
            // 购方税号:到此为业主信息  
            private string _purchaserTaxNumber;
            // 购方名称：同上  
            private string _purchaserName;
            // 购方地址：同上  
            private string _purchaserAddress;
            // 购方电话：同上  
            private string _purchaserPhone;
            // 购方账号：同上  
            private string _purchaserAccount;
            // 订单网状税标志:0普票  
            private string _taxMark;
            // 订单列表总额(不含税):一行的总和  
            private decimal _totalAmount;
            // 订单列表总税额  
            private decimal _totalTax;
            // 订单列表票面总价格（含税）  
            private decimal _amountIncludeTax;
            // 备注  
            private string _remarks;
            // 收款人:大写英文，与税盘一致 最大长度：16字节
            private string _payee;
            // 复核人:大写英文，与税盘一致 最大长度：16字节
            private string _reviewer;
            // 开票人:大写英文，与税盘一致 最大长度：16字节
            private string _issuer;
            // 红字发票原发票类型 1:纸质发票，2：电子发票   
            private string _originalInvoiceType;
            // 红字发票原发票代码 对应类型为 1 时必填 最大长度：12字节 
            private string _originalInvoiceCode;
            // 红字发票原发票号码 对应类型为 1 时必填 最大长度：8字节
            private string _originalInvoiceNumber;
            //是否需要清单 0:否，1:小于8行的清单  
            private string _listMark;
            // 接收人手机号  
            private string _takerTel;
            // 接收人邮箱  
            private string _takerEmail;
            // 接收完成后发票完成后回调URL地址  
            private string _backUrl;
            // 订单详细说明  
            private List<ZSEnterpriseKpDetail> _invoiceDetails;

            /// <summary>
            /// 规则来源 固定：02,订单来源平台.请与中税工作人员确定此参数的值
            /// </summary>
            public string ruleSource
            {
                get
                {
                    return _ruleSource;
                }
                set
                {
                    _ruleSource = value;
                }
            }

            /// <summary>
            /// 请求流水号 同中税电子发票平台()
            /// </summary>
            public string applyNumber
            {
                get
                {
                    return _applyNumber;
                }
                set
                {
                    _applyNumber = value;
                }
            }

            /// <summary>
            /// 虚拟终端编号
            /// </summary>
            public string virtualDeviceNumber
            {
                get
                {
                    return _virtualDeviceNumber;
                }
                set
                {
                    _virtualDeviceNumber = value;
                }
            }

            /// <summary>
            /// 终端机编号 （楼层编号）
            /// </summary>
            public string terminalCode
            {
                get
                {
                    return _terminalCode;
                }
                set
                {
                    _terminalCode = value;
                }
            }

            /// <summary>
            /// 发票种类代码 026,028
            /// </summary>
            public string invoiceType
            {
                get
                {
                    return _invoiceType;
                }
                set
                {
                    _invoiceType = value;
                }
            }

            /// <summary>
            /// 发票性质 0正数发票，1负数发票
            /// </summary>
            public string invoiceNature
            {
                get
                {
                    return _invoiceNature;
                }
                set
                {
                    _invoiceNature = value;
                }
            }

            /// <summary>
            /// 特殊票种标识（ 租赁、03 、 商品差价、04 、 房屋差价、05） 必填，不可为 空，且应是规定的值
            /// </summary>
            public string specialInvoiceType
            {
                get
                {
                    return _specialInvoiceType;
                }
                set
                {
                    _specialInvoiceType = value;
                }
            }

            /// <summary>
            /// 销方税号 一个税控盘一个企业，一个税号，需调整为配置格式
            /// </summary>
            public string salerTaxNumber
            {
                get
                {
                    return _salerTaxNumber;
                }
                set
                {
                    _salerTaxNumber = value;
                }
            }

            /// <summary>
            /// 销方名称 同上
            /// </summary>
            public string salerName
            {
                get
                {
                    return _salerName;
                }
                set
                {
                    _salerName = value;
                }
            }

            /// <summary>
            /// 销方地址 同上
            /// </summary>
            public string salerAddress
            {
                get
                {
                    return _salerAddress;
                }
                set
                {
                    _salerAddress = value;
                }
            }

            /// <summary>
            /// 销方电话同上,一个盘可以给多个终端显示不同信息。以后有可能是一个设备多个出票员
            /// </summary>
            public string salerPhone
            {
                get
                {
                    return _salerPhone;
                }
                set
                {
                    _salerPhone = value;
                }
            }

            /// <summary>
            /// 销方银行名称 同上
            /// </summary>
            public string salerBank
            {
                get
                {
                    return _salerBank;
                }
                set
                {
                    _salerBank = value;
                }
            }

            /// <summary>
            /// 销方账号 同上
            /// </summary>
            public string salerAccount
            {
                get
                {
                    return _salerAccount;
                }
                set
                {
                    _salerAccount = value;
                }
            }


            /// <summary>
            /// 购方税号 到此为业主信息
            /// </summary>
            public string purchaserTaxNumber
            {
                get
                {
                    return _purchaserTaxNumber;
                }
                set
                {
                    _purchaserTaxNumber = value;
                }
            }

            /// <summary>
            /// 购买方名称 同上
            /// </summary>
            public string purchaserName
            {
                get
                {
                    return _purchaserName;
                }
                set
                {
                    _purchaserName = value;
                }
            }

            /// <summary>
            /// 购买方地址 同上
            /// </summary>
            public string purchaserAddress
            {
                get
                {
                    return _purchaserAddress;
                }
                set
                {
                    _purchaserAddress = value;
                }
            }

            /// <summary>
            /// 购买方电话 同上
            /// </summary>
            public string purchaserPhone
            {
                get
                {
                    return _purchaserPhone;
                }
                set
                {
                    _purchaserPhone = value;
                }
            }

            /// <summary>
            /// 购买方账号 同上
            /// </summary>
            public string purchaserAccount
            {
                get
                {
                    return _purchaserAccount;
                }
                set
                {
                    _purchaserAccount = value;
                }
            }

            /// <summary>
            /// 订单网状税标志 (0普票)必填，不可为空，且应是规定的值
            /// </summary>
            public string taxMark
            {
                get
                {
                    return _taxMark;
                }
                set
                {
                    _taxMark = value;
                }
            }

            /// <summary>
            /// 订单列表总额（不含税） 一行的总和
            /// </summary>
            public decimal totalAmount
            {
                get
                {
                    return _totalAmount;
                }
                set
                {
                    _totalAmount = value;
                }
            }

            /// <summary>
            /// 订单列表总税额
            /// </summary>
            public decimal totalTax
            {
                get
                {
                    return _totalTax;
                }
                set
                {
                    _totalTax = value;
                }
            }


            /// <summary>
            /// 订单列表票面总价格（含税）
            /// </summary>
            public decimal amountIncludeTax
            {
                get
                {
                    return _amountIncludeTax;
                }
                set
                {
                    _amountIncludeTax = value;
                }
            }


            /// <summary>
            /// 订单备注
            /// </summary>
            public string remarks
            {
                get
                {
                    return _remarks;
                }
                set
                {
                    _remarks = value;
                }
            }

            /// <summary>
            ///收款人 大写英文，与税盘一致 最大长度：16字节
            /// </summary>
            public string payee
            {
                get
                {
                    return _payee;
                }
                set
                {
                    _payee = value;
                }
            }


            /// <summary>
            ///复核人 大写英文，与税盘一致 最大长度：16字节
            /// </summary>
            public string reviewer
            {
                get
                {
                    return _reviewer;
                }
                set
                {
                    _reviewer = value;
                }
            }

            /// <summary>
            ///开票人 大写英文，与税盘一致 (最大长度：16字节)
            /// </summary>
            public string issuer
            {
                get
                {
                    return _issuer;
                }
                set
                {
                    _issuer = value;
                }
            }

            /// <summary>
            /// 红字发票原发票类型 1:纸质发票，2：电子发票
            /// </summary>
            public string originalInvoiceType
            {
                get
                {
                    return _originalInvoiceType;
                }
                set
                {
                    _originalInvoiceType = value;
                }
            }


            /// <summary>
            /// 红字发票原发票代码 对应类型为 1 时必填 最大长度：12字节
            /// </summary>
            public string originalInvoiceCode
            {
                get
                {
                    return _originalInvoiceCode;
                }
                set
                {
                    _originalInvoiceCode = value;
                }
            }

            /// <summary>
            /// 红字发票原发票号码 对应类型为 1 时必填 最大长度：8字节
            /// </summary>
            public string originalInvoiceNumber
            {
                get
                {
                    return _originalInvoiceNumber;
                }
                set
                {
                    _originalInvoiceNumber = value;
                }
            }

            /// <summary>
            /// 0:否，1:小于8行的清单
            /// </summary>
            public string listMark
            {
                get
                {
                    return _listMark;
                }
                set
                {
                    _listMark = value;
                }
            }

            /// <summary>
            /// 接收人手机
            /// </summary>
            public string takerTel
            {
                get
                {
                    return _takerTel;
                }
                set
                {
                    _takerTel = value;
                }
            }


            /// <summary>
            /// 接收人邮箱
            /// </summary>
            public string takerEmail
            {
                get
                {
                    return _takerEmail;
                }
                set
                {
                    _takerEmail = value;
                }
            }

            /// <summary>
            /// 接收完成后发票完成后回调URL地址
            /// </summary>
            public string backUrl
            {
                get
                {
                    return _backUrl;
                }
                set
                {
                    _backUrl = value;
                }
            }

            /// <summary>
            /// 订单详细说明
            /// </summary>
            public List<ZSEnterpriseKpDetail> invoiceDetails
            {
                get
                {
                    return _invoiceDetails;
                }
                set
                {
                    _invoiceDetails = value;
                }
            }
        }

        /// <summary>
        /// One line inside ZSEnterpriseKpOrder.invoiceDetails. PostDZFPBillInfoCxfServerKp
        /// multiplies amount, tax and quantity by its sign factor, so these values are negative on
        /// a negative (red-letter) invoice, while price stays positive.
        /// </summary>
        public class ZSEnterpriseKpDetail
        {
            // 项目行性质  
            private string _invoiceLineNature;
            // 货物、服务名称 
            private string _commodityName;
            // 规格型号  
            private string _specificationModel;
            // 单位  
            private string _unit;
            // 数量：(四位小数)
            private decimal _quantity;
            // 单价  
            private decimal _price;
            // 金额  
            private decimal _amount;
            // 税率:如果税率是0需要填写税收优惠政策  
            private decimal _taxRate;
            // 税额  
            private decimal _tax;
            // 含税，不含税标记，0:含税，1:不含税 
            private string _taxMark;
            // 货物或应税劳务、服务名称 对应附“商品、服务税收分类合并编码表”中“商品和服务税收分类合并编码”  
            private string _commodityCode;
            // 纳税人自行编码 (对应附“商品、服务税收分类合并编码表”中“商品和服务名称简称” 列，选择自己税控盘里对应的简称)
            private string _taxpayerSelfCoding;
            /// <summary>
            /// 优惠政策标记（享受优惠政策请填写 1，不 享受可填写 0 或者留空）
            /// </summary>  
            private string _preferentialPolicyMark;
            /// <summary>
            /// 零税率标志（零税率标识， 1：出口 退税，2：免退税，3：不征税） 
            /// </summary>           
            private string _zeroTaxRateMark;
            /// <summary>
            /// 增值税特殊业务（选填） 税收优惠政策的填写按照国家税务机关的最新规定执行，优惠政策标记为 1 的情况下必填。其中征税率为免税时，必填项如下（三项必填一项）： (1)免税，(2)不征税，(3)普通零税率 
            /// </summary>       
            private string _vatSpecialPolicy;

            //  行性质  
            public string invoiceLineNature
            {
                get
                {
                    return _invoiceLineNature;
                }
                set
                {
                    _invoiceLineNature = value;
                }
            }


            ///<summary>
            ///商品名称（必填）
            ///</summary> 
            public string commodityName
            {
                get
                {
                    return _commodityName;
                }
                set
                {
                    _commodityName = value;
                }
            }


            ///<summary>
            ///规格型号 
            ///</summary>  
            public string specificationModel
            {
                get
                {
                    return _specificationModel;
                }
                set
                {
                    _specificationModel = value;
                }
            }

            ///<summary>
            ///单位
            ///</summary>   
            public string unit
            {
                get
                {
                    return _unit;
                }
                set
                {
                    _unit = value;
                }
            }

            /// <summary>
            ///数量
            /// </summary>
            public decimal quantity
            {
                get
                {
                    return _quantity;
                }
                set
                {
                    _quantity = value;
                }
            }


            /// <summary>
            /// 单价 
            /// </summary>
            public decimal price
            {
                get
                {
                    return _price;
                }
                set
                {
                    _price = value;
                }
            }

            /// <summary>
            /// 金额
            /// </summary>
            public decimal amount
            {
                get
                {
                    return _amount;
                }
                set
                {
                    _amount = value;
                }
            }

            /// <summary>
            /// 税率(如果税率是 0 需要填写税收优惠政策)
            /// </summary>
            public decimal taxRate
            {
                get
                {
                    return _taxRate;
                }
                set
                {
                    _taxRate = value;
                }
            }

            /// <summary>
            ///   税额 
            /// </summary>
            public decimal tax
            {
                get
                {
                    return _tax;
                }
                set
                {
                    _tax = value;
                }
            }


            /// <summary>
            /// 含税，不含税标记，0:含税，1:不含税
            /// </summary>
            public string taxMark
            {
                get
                {
                    return _taxMark;
                }
                set
                {
                    _taxMark = value;
                }
            }

            /// <summary>
            /// 货物或应税劳务、服务名称 对应附“商品、服务税收分类合并编码表”中“商品和服务税收分类合并编码”
            /// </summary>
            public string commodityCode
            {
                get
                {
                    return _commodityCode;
                }
                set
                {
                    _commodityCode = value;
                }
            }


            /// <summary>
            /// 纳税人自行编码 (对应附“商品、服务税收分类合并编码表”中“商品和服务名称简称” 列，选择自己税控盘里对应的简称)
            /// </summary>
            public string taxpayerSelfCoding
            {
                get
                {
                    return _taxpayerSelfCoding;
                }
                set
                {
                    _taxpayerSelfCoding = value;
                }
            }


            /// <summary>
            /// 优惠政策标记（享受优惠政策请填写 1，不 享受可填写 0 或者留空）
            /// </summary>
            public string preferentialPolicyMark
            {
                get
                {
                    return _preferentialPolicyMark;
                }
                set
                {
                    _preferentialPolicyMark=value;
                }
            }

           
            /// <summary>
            ///  零税率标志
            /// </summary>
            public string zeroTaxRateMark
            {
                get
                {
                    return _zeroTaxRateMark; 
                }
                set
                {
                    _zeroTaxRateMark=value;
                }
            }

        
            /// <summary>
            /// 增值税特殊业务（选填） 税收优惠政策的填写按照国家税务机关的最新规定执行，优惠政策标记为 1 的情况下必填。其中征税率为免税时，必填项如下（三项必填一项）： (1)免税，(2)不征税，(3)普通零税率 
            /// </summary>          
            public string vatSpecialPolicy
            {
                get
                {
                    return _vatSpecialPolicy;
                }
                set
                {
                    _vatSpecialPolicy=value;
                }
            }
        }

        /// <summary>
        /// Reply to the open-invoice call. Only a code of "0" is treated as accepted by the calling
        /// code; otherwise message and code are written into the failure remark and the thrown
        /// error text.
        /// </summary>
        public class ZSEnterpriseKpResult
        {
            // 返回的结果编码  
            private string _code;
            // 返回结果信息  
            private string _message;

            public string code
            {
               
                get
                {
                    return _code;
                }
                set
                {
                    _code = value;
                }
            }

            public string message
            {
                 
                get
                {
                    return _message;
                }
                set
                {
                    _message = value;
                }
            }

        }

     

        /// <summary>
        /// Reply to the invoice-data query. Newtonsoft leaves data null when the reply carries no
        /// data object, and code "0" is what the callers test before using the returned invoice
        /// details.
        /// </summary>
        public class ZSQueryElectricKpResult
        {
            // 返回的结果编码  
            private string _code;
            // 返回结果信息  
            private string _message;
            //返回请款申请流水号
            private ZSElectricKp _data;
            public string code
            {

                get
                {
                    return _code;
                }
                set
                {
                    _code = value;
                }
            }

            public string message
            {

                get
                {
                    return _message;
                }
                set
                {
                    _message = value;
                }
            }

            public ZSElectricKp data
            {
                get { return _data; }
                set { _data = value; }
            }
        }
        /// <summary>
        /// Issued invoice details from the query reply. After a successful query, the callers
        /// overwrite PDFUrl with the link returned by GetPDF.
        /// </summary>
        public class ZSElectricKp
        {
            //请求流水号
            private string _applyNumber;
            //发票代码
            private string _invoiceCode;
            //发票号码
            private string _invoiceNumber;
            //发票状态
            private string _invoiceStatus;
            //开票时间
            private string _invoiceDate;
            //二维码
            private string _qrCode;
            private string _pdfUrl;

            public string applyNumber { get { return _applyNumber; } set { _applyNumber = value; } }
            public string invoiceCode { get { return _invoiceCode; } set { _invoiceCode = value; } }
            public string invoiceNumber { get { return _invoiceNumber; } set { _invoiceNumber = value; } }
            public string invoiceStatus { get { return _invoiceStatus; } set { _invoiceStatus = value; } }
            public string invoiceDate { get { return _invoiceDate; } set { _invoiceDate = value; } }
            public string qrCode { get { return _qrCode; } set { _qrCode = value; } }
            public string PDFUrl { get { return _pdfUrl; } set { _pdfUrl = value; } }
        }

        /// <summary>
        /// One line item of a red-letter application. Unlike ZSEnterpriseKpDetail, amounts and the
        /// tax rate are carried here as strings, and the two flags are booleans.
        /// </summary>
        public class RedDetailList
        {
            //是否享受优惠政策（true：享受；false：不享受）  
            private bool _favouredPolicyFlag;
            //编码  
            private string _goodsCode;
            //简码  
            private string _goodsCodeAbb;
            //商品名称  
            private string _goodsName;
            //规格型号  
            private string _specType;
            //税额  
            private string _taxAmount;
            //不含税金额  
            private string _taxExcludedAmount;
            //税率  
            private string _taxRate;
            //单位  
            private string _unit;
            //进销金额标志位  
            private bool _withTaxFlag;

            public bool favouredPolicyFlag { get { return _favouredPolicyFlag; } set { _favouredPolicyFlag = value; } }
            public string goodsCode { get { return _goodsCode; } set { _goodsCode = value; } }
            public string goodsCodeAbb { get { return _goodsCodeAbb; } set { _goodsCodeAbb = value; } }
            public string goodsName { get { return _goodsName; } set { _goodsName = value; } }
            public string specType { get { return _specType; } set { _specType = value; } }
            public string taxAmount { get { return _taxAmount; } set { _taxAmount = value; } }
            public string taxExcludedAmount { get { return _taxExcludedAmount; } set { _taxExcludedAmount = value; } }
            public string taxRate { get { return _taxRate; } set { _taxRate = value; } }
            public string unit { get { return _unit; } set { _unit = value; } }
            public bool withTaxFlag { get { return _withTaxFlag; } set { _withTaxFlag = value; } }
        }
        /// <summary>
        /// Envelope for a red-letter application: an identity string plus the invoice_red_apply
        /// body, sent under the key order.
        /// </summary>
        public class red_apply
        {
            //密钥参数  
            private string _identity;
            //请求参数对象  
            private invoice_red_apply _order;
            public string identity { get { return _identity; } set { _identity = value; } }
            public invoice_red_apply order { get { return _order; } set { _order = value; } }
        }
        /// <summary>
        /// Envelope for querying a red-letter application: an identity string plus the query_apply
        /// criteria under the key order.
        /// </summary>
        public class query_red_apply
        {
            private string _identity;
            private query_apply _order;

            public string identity { get { return _identity; } set { _identity = value; } }
            public query_apply order { get { return _order; } set { _order = value; } }
        }
        /// <summary>
        /// Query criteria: the business serial billNo together with the seller's tax number.
        /// </summary>
        public class query_apply
        {
            private string _billNo;
            private string _sellerTaxNo;

            public string billNo { get { return _billNo; } set { _billNo = value; } }
            public string sellerTaxNo { get { return _sellerTaxNo; } set { _sellerTaxNo = value; } }
        }
        public class invoice_red_apply
        {
            //开具项目行性质  
            private string _invoiceLine;
            //请求WEB系统的业务流水号  
            private string _billNo;
            //原发票代码  
            private string _oriInvoiceCode;
            //原发票号码  
            private string _oriInvoiceNumber;
            //开票时间 格式：yyyy-MM-dd 11:12:31  
            private string _billTime;
            //销方纳税人识别号  
            private string _sellerTaxNo;
            //购方纳税人识别号  
            private string _buyerTaxNo;
            //购方单位名称  
            private string _buyerName;
            //	是否属于成品油专票 true/false  
            private string _productOilFlag;
            //发票明细  
            private List<RedDetailList> _invoiceRedApplyDetails;


            /// <summary>  
            /// 开具项目行性质 0 正数发票 1 负数发票  
            /// </summary>  
            public string invoiceLine { get { return _invoiceLine; } set { _invoiceLine = value; } }

            /// <summary>  
            /// 请求WEB系统的业务流水号  
            /// </summary>  
            public string billNo { get { return _billNo; } set { _billNo = value; } }

            /// <summary>  
            /// 原发票代码  
            /// </summary>  
            public string oriInvoiceCode { get { return _oriInvoiceCode; } set { _oriInvoiceCode = value; } }

            /// <summary>  
            /// 原发票号码  
            /// </summary>  
            public string oriInvoiceNumber { get { return _oriInvoiceNumber; } set { _oriInvoiceNumber = value; } }

            /// <summary>  
            /// 开票时间 格式：yyyy-MM-dd 11:12:31  
            /// </summary>  
            public string billTime { get { return _billTime; } set { _billTime = value; } }


            /// <summary>  
            /// 销方纳税人识别号  
            /// </summary>  
            public string sellerTaxNo { get { return _sellerTaxNo; } set { _sellerTaxNo = value; } }

            /// <summary>  
            /// 购方纳税人识别号  
            /// </summary>  
            public string buyerTaxNo { get { return _buyerTaxNo; } set { _buyerTaxNo = value; } }


            /// <summary>  
            /// 购方单位名称  
            /// </summary>  
            public string buyerName { get { return _buyerName; } set { _buyerName = value; } }

            /// <summary>  
            /// 是否属于成品油专票 true/false  
            /// </summary>  
            public string productOilFlag { get { return _productOilFlag; } set { _productOilFlag = value; } }

            /// <summary>  
            /// 发票明细  
            /// </summary>  
            public List<RedDetailList> invoiceRedApplyDetails { get { return _invoiceRedApplyDetails; } set { _invoiceRedApplyDetails = value; } }
        }

        /// <summary>
        /// Generic reply with a status code, a failure message and a QueryApplyData payload.
        /// </summary>
        public class QueryResponseObj
        {
            /// <summary>  
            /// 	返回状态码  
            /// </summary>  
            private string _status;
            /// <summary>  
            /// 返回失败详细信息  
            /// </summary>  
            private string _message;
            /// <summary>  
            /// 查询结果对象  
            /// </summary>  
            private QueryApplyData _data;

            public string status { get { return _status; } set { _status = value; } }
            public string message { get { return _message; } set { _message = value; } }
            public QueryApplyData data { get { return _data; } set { _data = value; } }
        }

        /// <summary>
        /// Reply shape read by CancelInvoice. A code of "0" maps to the result "200"; any other
        /// code makes describe the returned text.
        /// </summary>
        public class NNCanceKpResult
        {
            //返回的结果编码
            private string _code;
            //返回结果信息
            private string _describe;
            //作废发票对象
            private NNinvoiceId _result;
            public string code
            {
                get
                {
                    return _code;
                }
                set
                {
                    _code = value;
                }
            }
            public string describe
            {
                get
                {
                    return _describe;
                }
                set
                {
                    _describe = value;
                }
            }

            public NNinvoiceId result
            {
                get
                {
                    return _result;
                }
                set
                {
                    _result = value;
                }
            }
        }

        /// <summary>
        /// Wrapper for the invoiceId value nested inside NNCanceKpResult.result.
        /// </summary>
        public class NNinvoiceId
        {
            //开具发票的业务标识
            private string _invoiceId;

            public string invoiceId
            {
                get
                {
                    return _invoiceId;
                }
                set
                {
                    _invoiceId = value;
                }
            }
        }
        public class QueryApplyData
        {
            /// <summary>  
            /// 	云平台流水  
            /// </summary>  
            private string _billNo;
            /// <summary>  
            /// 开票成功时，对应发票代码和发票号码，中间用-连接。  
            /// </summary>  
            private string _billInfoNo;
            /// <summary>  
            /// 	2 成功 5 失败 ，其Message字段返回失败信息  
            /// </summary>  
            private string _billStatus;
            /// <summary>  
            /// 	失败信息  
            /// </summary>  
            private string _billMessage;
            public string billNo { get { return _billNo; } set { _billNo = value; } }
            public string billInfoNo { get { return _billInfoNo; } set { _billInfoNo = value; } }
            public string billStatus { get { return _billStatus; } set { _billStatus = value; } }
            public string billMessage { get { return _billMessage; } set { _billMessage = value; } }
        }

        /// <summary>
        /// Buyer details. They are copied into the open-invoice order and into every SaveDzBillInfo
        /// call of the main issuing method.
        /// </summary>
        public string CustomerTaxCode; // 客户(购买方)税号
        public string CustomerAddressPhone; // 客户(购买方)地址电话
        public string CustomerBankAccount; // 客户(购买方)银行账户
        public string BillRemark;
        public string MobilePhone;
        /// <summary>
        /// A non-empty YFPHM makes PostDZFPBillInfoCxfServerKp negate every positive line amount,
        /// producing a negative invoice whose remark and original-invoice fields reference YFPHM
        /// and YFPDM.
        /// </summary>
        public string YFPHM;  //原发票号码
        public string YFPDM;  //原发票代码

        /// <summary>
        /// Operator names used as issuer, reviewer and payee. When one is empty, the current user's
        /// name is used if a user is logged in (UserID &gt; 0), otherwise "admin".
        /// </summary>
        public string KPRUserName;// 开票用户名
        public string FHRUserName;// 复核人用户名
        public string SKRUserName;// 收款人用户名

        /// <summary>
        /// Receiver email. The nine-argument constructor sets it and GetEamil can overwrite it from
        /// the saved record; SendEmail does nothing when it is empty.
        /// </summary>
        public string Email = "";
        public string skMessage = "";
        /// <summary>
        /// Filled by unitMethod. Every HttpPost call builds its URL from elec_ServerIP and its
        /// Authorization header from access_token, so unitMethod must run on the same instance
        /// before any platform request.
        /// </summary>
        private string client_id = string.Empty;
        private string client_secret = string.Empty;
        private string elec_ServerIP = string.Empty;
        /// <summary>
        /// Sent as the AppId header on every platform call. It comes from the house setting's
        /// UserName or, when that is empty, from system parameter 10 of type 3035200605.
        /// </summary>
        private string AppID=string.Empty;
        private string access_token = string.Empty;  //接口获取到的accesstoken 
        private string method = string.Empty;    //调用的接口名称
        private string grant_type = string.Empty;

        //电子发票开票税号
        private string NNtaxnum = string.Empty;

        /// <summary>
        /// Leaves the operator names null and Email as "". An invoice built from this instance
        /// therefore falls back to current-user names and sends no email unless GetEamil finds one.
        /// </summary>
        public InvoiceZS()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }

        /// <summary>
        /// Remark must not be null, because Replace is called on it. Spaces, tabs, carriage returns
        /// and line feeds are removed entirely, so "Rent Jan\r\n" becomes "RentJan".
        /// </summary>
        public InvoiceZS(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }

        /// <summary>
        /// Same as the eight-argument constructor, plus the receiver email. Email is used in the
        /// order, in the local record and by SendEmail.
        /// </summary>
        public InvoiceZS(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = email;
        }

        /// <summary>
        /// Sets the original invoice number and code for a negative invoice. The operator names and
        /// MobilePhone are left unset.
        /// </summary>
        public InvoiceZS(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }

        /// <summary>
        /// Reads the bill's tax setting and builds the text "01!code!number!amount". That text is
        /// AES-encrypted to hex with client_secret and then RSA-encrypted with an embedded public
        /// key. The result is "taxNo!cipher!01". client_secret is only assigned in unitMethod, so
        /// that method must have run earlier on this instance.
        /// </summary>
        public string PrintInfo(string billUsedID)
        {
            HouseTaxInfo h = new HouseTaxInfo();
            h = t.GetHouseTaxSetting(billUsedID);
            string sl = h.TaxNo;
            string kpMX = h.BillCode;//发票代码
           
            string hm = h.BillNum;
            string je = h.BillFund.ToString();

            dbLog.LogMessage("发票打印申请请求:01!" + kpMX + "!" + hm + "!" + je);
            t.InsertSystemLog("发票打印申请请求:01!" + kpMX + "!" + hm + "!" + je);
            // With BillCode C, BillNum N and BillFund 100, the plain text is "01!C!N!100". The
            // same text is written to both logs before encryption.
            string mx = "01!" + kpMX + "!" + hm + "!" + je ;
            string ds = COSystemLib.AES.EncryptAesToHex(mx,client_secret);
            string end = RSAConverter.EncryptPublic(ds, "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQClj0t1b+O5Cq06d0yp4qZHM3OhNSmoaArC6qAhehT/DB23F/CCUSFrQCjADhOvCq+xu4JcNGQ1kpjhKVNb642QPlSDJ04QM/+3mKcu/WKLDZ+3zQYvNY41pcjTyxtUT9ixaBx8OQQfOp+qiAYYBtE9T6WRLCrl1YN0drpDvFylyQIDAQAB");


            return sl + "!" + end + "!01" ;
        }

        /// <summary>
        /// Resolves the platform credentials, gets a token and stores both in instance fields that
        /// later requests read. House-level AppID, AppKey and UserName take precedence; system
        /// parameters of type 3035200605 (ids 6, 7 and 10) fill any that are empty. The server
        /// address and grant type come only from system parameters 5 and 4.
        /// </summary>
        public void unitMethod(HouseTaxInfo houseTaxInfo)
        {
            SystemParamValue s = new SystemParamValue();
            if (string.IsNullOrEmpty(houseTaxInfo.AppID))
            {
                client_id = s.getParamValue("3035200605", "6");
            }
            else
            {
                client_id = houseTaxInfo.AppID;
            }

            if (string.IsNullOrEmpty(houseTaxInfo.AppKey))
            {
                client_secret = s.getParamValue("3035200605", "7");
            }
            else
            {
                client_secret = houseTaxInfo.AppKey;
            }

            elec_ServerIP = s.getParamValue("3035200605", "5");

            grant_type = s.getParamValue("3035200605", "4");

            if (string.IsNullOrEmpty(houseTaxInfo.UserName))
            {
                AppID = s.getParamValue("3035200605", "10");
            }
            else
            {
                AppID = houseTaxInfo.UserName;
            }


            //第一步：构建请求对象
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("grant_type", grant_type);
            dict.Add("client_id", client_id);
            dict.Add("client_secret", client_secret);
            #region 读取access_token
            // Builds an x-www-form-urlencoded body of key=value pairs joined by "&". For example,
            // grant_type=g&client_id=i&client_secret=s.
            StringBuilder postParams = new StringBuilder();
            int key = 0;
            foreach (KeyValuePair<string, string> kv in dict)
            {
                if (key > 0) postParams.Append("&");
                // Only "+", "/" and "=" are percent-encoded, so "ab+c/d=" is sent as
                // "ab%2bc%2fd%3d". The existing remark explains why the plus sign must be escaped.
                string v = kv.Value.Replace("+", "%2b").Replace("/", "%2f").Replace("=", "%3d");//中税平台对请求参数做encode，解析时偶尔会把+解码为空格，导致RSA验签失败
                postParams.AppendFormat("{0}={1}", kv.Key, v);
                key++;
            }

            // The token request carries no extra headers and posts to /admin/oauth/token under the
            // configured server address.
            string reqToken = HttpPost(elec_ServerIP + "/admin/oauth/token", "application/x-www-form-urlencoded", null, postParams.ToString());
            dbLog.LogMessage("中税电子发票查询reqToken返回:" + reqToken);
            t.InsertSystemLog("中税电子发票查询reqToken返回:" + reqToken);

            // An empty reply neither throws nor sets access_token, so the field keeps its earlier
            // value (empty on a fresh instance). A non-empty reply without the text "access_token"
            // throws.
            if (reqToken != "")
            {
                if (reqToken.Contains("access_token"))
                {
                    // Parsing only happens once the raw text contains "access_token"; the value is
                    // then read from the top-level access_token property.
                    JObject joReqToken = JObject.Parse(reqToken);
                    if (joReqToken["access_token"] != null)
                    {
                        access_token = PublicFuction.CNullToStr(joReqToken["access_token"]);
                    }
                }
                else
                {
                    throw new Exception("接口获取access_token失败");
                }
            }
            #endregion

            //电子发票设置信息
            if (string.IsNullOrEmpty(elec_ServerIP)) { throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]"); }
            // These configuration checks run after the token request, so a missing value is
            // reported only once that request has returned.
            if (string.IsNullOrEmpty(client_id)) { throw new Exception("未设置税控电子开票client_id"); }
            if (string.IsNullOrEmpty(client_secret)) { throw new Exception("未设置税控电子开票client_secret"); }
            if (string.IsNullOrEmpty(grant_type)) { throw new Exception("未设置税控电子开票开票grant_type"); }
          }

        /// <summary>
        /// Looks up the tax setting by BillUsedID and authenticates with unitMethod. It then
        /// queries the download info for the request serial FPQQLSH. The result is
        /// data.downloadUrl, or "" when the reply lacks that text or has no data object.
        /// </summary>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {

            ZSQueryElectricKpResult oResult = new ZSQueryElectricKpResult();

            string lfResult = string.Empty;
            string sReq = string.Empty;
            //获取TaxNo
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = houseTaxInfo.TaxNo;
            //单位设置
            unitMethod(houseTaxInfo);
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", "Bearer " + access_token);
            header.Add("AppId", AppID);

            #region 原数据组织体
            // The seller tax number and request serial identify one invoice. The same pair is used
            // by GetPDF, SendEmail, SendMobile and the invoice-data queries.
            string cset = "{\"taxpayerNum\":\"" + houseTaxInfo.TaxNo + "\",\"applyNumber\":\"" + FPQQLSH + "\"}";
            #endregion
            dbLog.LogMessage("中税电子发票查询pdf发送:" + lfResult);
            t.InsertSystemLog("中税电子发票查询pdf发送:" + lfResult);
            // The encrypted JSON travels as a string inside reqStr. AESEncrypt returns Base64
            // text, so the value needs no further JSON escaping.
            sReq = "{\"reqStr\":\"" + AESEncrypt(cset) + "\"}";
            lfResult = HttpPost(elec_ServerIP + "/invoice/queryInvoiceDownloadInfo", "application/json", header, sReq);
            // The platform's reply body is itself encrypted. AESDecrypt throws if the body is not
            // valid Base64 of hex digits.
            lfResult = AESDecrypt(lfResult);
            dbLog.LogMessage("中税电子发票查询pdf返回:" + lfResult);
            t.InsertSystemLog("中税电子发票查询pdf返回:" + lfResult);

            string downloadQrCodeBase64 = "";
            if (lfResult.Contains("downloadUrl"))
            {
                JObject jo = JObject.Parse(lfResult);
                if (jo["data"] != null)
                {
                    downloadQrCodeBase64 = jo["data"]["downloadUrl"].ToString();
                }
            }
            return downloadQrCodeBase64;
        }

        /// <summary>
        /// Reads Email and MobilePhone from the first Bill_DzBillInfo row with this request serial
        /// and stores them in the instance fields. With no matching row, both fields keep their
        /// previous values. Returns Email.
        /// </summary>
        private string GetEamil(string Fpqqlsh)
        {
            string strSQL = "SELECT Email,MobilePhone FROM Bill_DzBillInfo WHERE Fpqqlsh=@Fpqqlsh";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 100, Fpqqlsh);

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Email = PublicFuction.CNullToStr(dt.Rows[0]["Email"]);
                MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
            }
            return Email;
        }

        //删除SessionID
        public void DeleteSessionID(string SessionID)
        {
            // Removes the Wygl_Charge_PaymentHelp rows tied to SessionID. The issuing method calls
            // this once the platform has accepted an invoice.
            ParameterList pl = new ParameterList();
            pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string strSql = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(strSql, pl);
        }

        //更新Token
        public void SaveToken(string token)
        {
            // Writes the token into system parameter 42 of type 3035200605 in the default
            // database.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Token", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(token));
            string strSql = "update System_ParamValue set ParamValue=@Token  where  ParamTypeID='3035200605' and ParamValueID='42'";
            DataSource.Execute(strSql, pl);
        }

        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            //数据更新为开票失败
            string sql = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            // The whole batch runs only while the record with this ID still has an empty Fpqqlsh.
            // It then sets IsBill=2 with the remark and resets DzID to 0 on the charge payments
            // and prepayment details linked to it.
            sql += " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID;
            sql += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sql += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sql += " end ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(remark));

            // A DBID above 1 routes the batch to a sub-database whose encrypted connection string
            // t.SubConnStringRouteByDBID supplies. A DBID of 0 or 1 uses the default database.
            if (DBID > 1)
            {
                string connectionString = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connectionString));
                DataSource.Execute(conn, sql, pl);
            }
            else
            {
                DataSource.Execute(sql, pl);
            }
        }

        //发票作废
        public string CancelInvoice(long BillUsedID)
        {
            // Returns "200" when the parsed reply has code "0", otherwise its describe text. If
            // anything inside the try throws, oResult stays the fresh object and describe holds
            // the exception message.
            string lfResult = string.Empty;
            NNCanceKpResult oResult = new NNCanceKpResult();

            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = houseTaxInfo.TaxNo;
            //单位设置
            unitMethod(houseTaxInfo);

            try
            {
                //参数列表
                string method = "nuonuo.electronInvoice.invoiceCancellation";              //API接口名称，发票作废
                // Identifies the invoice to void by the platform serial Fpqqlsh, together with the
                // number and code stored in the house tax setting.
                string order = "{\"invoiceId\": \"" + houseTaxInfo.Fpqqlsh + "\",\"invoiceNo\": \"" + houseTaxInfo.BillNum + "\",\"invoiceCode\": \"" + houseTaxInfo.BillCode + "\"}";
                dbLog.LogMessage("发票作废申请请求:" + elec_ServerIP + "?order=" + order);
                t.InsertSystemLog("发票作废申请请求:" + elec_ServerIP + "?order=" + order);
                dbLog.LogMessage("发票作废返回请求:" + lfResult);
                t.InsertSystemLog("发票作废返回请求:" + lfResult);

                oResult = JsonConvert.DeserializeObject<NNCanceKpResult>(lfResult);
            }
            catch (Exception ex)
            {
                oResult.describe = ex.Message;
            }

            if (oResult.code == "0")
            {
                return "200";
            }
            else
            {
                return oResult.describe;
            }
        }
        /// <summary>
        /// 开票查询
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="identity"></param>
        /// <param name="fpqqlsh"></param>
        /// <param name="FPQQLSH"></param>
        /// <param name="DzID"></param>
        /// <returns></returns>
        public ZSQueryElectricKpResult QueryElectricKp(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH,long DzID)
        {
            // Loads the tax setting by paymentIDs, or by preIDs when paymentIDs is empty, and
            // authenticates. It then queries the invoice for fpqqlsh; FPQQLSH only appears in the
            // log. Any exception is rethrown as a new Exception carrying just the message, so the
            // original type and stack are lost.
            try
            {
                HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    houseTaxInfo = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    houseTaxInfo = t.GetHouseTaxSetting(paymentIDs);
                }

                NNtaxnum = houseTaxInfo.TaxNo;
                //单位设置
                unitMethod(houseTaxInfo);

                //第二组：查询参数组织体  
                ZSQueryElectricKpResult oResult = new ZSQueryElectricKpResult();

                //第三步：发起请求
                string lfResult = string.Empty;
                string sReq = string.Empty;
                #region 请求方式一 url方式获取access_token
                //第四步：组装报文  调用API的Json需要传的参数
                string order = "{\"taxpayerNum\":\"" + houseTaxInfo.TaxNo + "\",\"applyNumber\":\"" + fpqqlsh + "\"}";
                dbLog.LogMessage("中税电子发票查询请求:" + elec_ServerIP + "?order=" + order);
                t.InsertSystemLog("中税电子发票查询请求:" + elec_ServerIP + "?order=" + order + ",流水号:" + FPQQLSH + ",发票请求流水号" + fpqqlsh);
                
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("Authorization", "Bearer " + access_token);
                header.Add("AppId", AppID);
                sReq = "{\"reqStr\":\"" + AESEncrypt(order) + "\"}";

                lfResult = HttpPost(elec_ServerIP + "/invoice/queryInvoiceData", "application/json", header, sReq);
                lfResult = AESDecrypt(lfResult);
                dbLog.LogMessage("中税电子发票开票返回:" + lfResult);
                t.InsertSystemLog("中税电子发票开票返回:" + lfResult);
                oResult = JsonConvert.DeserializeObject<ZSQueryElectricKpResult>(lfResult);
                // On success, the receiver contacts are reloaded from the saved record first,
                // because SendEmail and SendMobile take Email and MobilePhone from the instance
                // fields that GetEamil sets. Email is sent only when an address exists; SendMobile
                // applies its own switch.
                if (oResult.code == "0")
                {
                    GetEamil(fpqqlsh);
                    oResult.data.PDFUrl = GetPDF(houseTaxInfo.TaxNo, fpqqlsh);
                    if (Email != "")
                    {
                        SendEmail(houseTaxInfo.TaxNo, fpqqlsh, Email);
                    }
                    SendMobile(houseTaxInfo.TaxNo, fpqqlsh, houseTaxInfo.CompanyName, MobilePhone);
                }
                #endregion
                return oResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //计算电子发票，一定要统一对账单进行拆分
        public ZSQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "")
        {
            // Convenience overload: forwards every argument and passes 0 for IsAlipayCharge.
            return PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, InvType, spdetails);
        }


        /// <summary>
        /// Main issuing path: resolve settings, build the lines from the display procedure, check
        /// the quota, save a pending local record, send the order, then poll until the invoice
        /// number appears. On rejection the pending record is marked failed and an exception is
        /// thrown. Once the platform has accepted the order, later errors are absorbed and the
        /// caller still receives code "0".
        /// </summary>
        public ZSQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, string spdetails = "")
        {
            string fpqqlsh = "";
            List<BillDetail> listBillDetail = new List<BillDetail>();

            string sReq = string.Empty;
            string lfResult = string.Empty;

            //第一组：开票参数组织体
            InvoiceZS.ZSEnterpriseKpOrder zsEnterpriseKpOrder = new InvoiceZS.ZSEnterpriseKpOrder();
            List<ZSEnterpriseKpDetail> detailOrder = new List<ZSEnterpriseKpDetail>();

            InvoiceZS.ZSEnterpriseKpResult rsp = new ZSEnterpriseKpResult();

            ZSQueryElectricKpResult oResult = new ZSQueryElectricKpResult();

            //获取TaxNo
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // Settings are chosen by paymentIDs, or by preIDs when paymentIDs is empty. Here DBID
            // is also passed, so the lookup can target a sub-database.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs,DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs,DBID);
            }

            NNtaxnum = houseTaxInfo.TaxNo;
            //单位设置
            unitMethod(houseTaxInfo);
            //获取服务器参数设置
            SystemParamValue s = new SystemParamValue();
            string fixMethod = PublicFuction.CNullToStr(s.getParamValue("303534090", "1"));
            int yd = PublicFuction.CNullToInt(s.getParamValue("3035200605", "19"));
            int ms = PublicFuction.CNullToInt(s.getParamValue("3035200605", "26"));
            int isShowAlipayNum = PublicFuction.CNullToInt(s.getParamValue("3035200605", "29"));

            // Sign factor for all amounts. It starts at 1 and becomes -1 (with fplx "2") as soon
            // as any row's amount is negative, and it stays -1 for every later row and for the
            // totals.
            int fs = 1;
            string strTsfpBz = "";

            decimal TotalAmount = 0;
            decimal TotalTax = 0;
            decimal AmountIncludeTax = 0;
            string fplx = "1";
            string str = "";
            long DzBillID = 0;
            try
            {
                DataTable dt = new DataTable();
                ReturnCode ret = new ReturnCode();
                ParameterList pl = new ParameterList();
                // Parameters for Charge_Bill_DisplayForDZFP. A returned Code above 0 means rows
                // were produced; any other code throws "获取电子发票开票数据失败" with that code.
                pl.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                pl.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                pl.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // As in DoFailDzBill, a DBID above 1 runs the procedure on the routed sub-database
                // connection; otherwise the default database is used and the arguments are logged
                // first.
                if (DBID > 1)
                {
                    string connectionString = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connectionString));
                    ret = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", pl, dt);
                }
                else
                {
                    dbLog.LogMessage("Charge_Bill_DisplayForDZFP参数:" + paymentIDs + ",SessionID:" + SessionID + ",preIDs:" + preIDs + ",spdetails:" + spdetails);
                    ret = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pl, dt);
                }
                if (ret.Code > 0)
                {
                    int isShowCalc = t.IsShowCalc2();
                    #region 填充发票细项行
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        ZSEnterpriseKpDetail detailModel = new ZSEnterpriseKpDetail();

                        decimal fundAmount = PublicFuction.CNullToDec(dr["BillFund"]);
                        // With an original invoice number set, a row of BillFund 100 is turned
                        // into -100. The check below then sets fs = -1 and marks the invoice as
                        // negative.
                        if (fundAmount > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            fundAmount = 0 - fundAmount;//红冲发票录入金额时，应为负
                        }

                        if (fundAmount < 0)
                        {
                            fs = -1;
                            fplx = "2";
                        }

                        // TaxRate is stored as a percent. A rate of 6 becomes "0.06", which is
                        // rounded again when assigned to taxRate.
                        var szl = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        // The line amount is the tax-inclusive total with the sign applied.
                        // NotTaxAmount 94.34 plus TaxAmount 5.66 with fs = -1 gives "-100.00".
                        var samount = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * fs).ToString("0.00");

                        decimal dje = PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"]);
                        detailModel.commodityName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        if (isShowCalc == 0)
                        {
                            //不默认打印交易周期，两种规则都不勾选时，平台默认按规则2打印
                            detailModel.commodityName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            //计费周期不显示
                            detailModel.commodityName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        // Names are cut to their first 40 characters (UTF-16 characters, not
                        // bytes) before use on the line and in the local detail.
                        if (detailModel.commodityName.Length > 40)
                        {
                            detailModel.commodityName = detailModel.commodityName.Substring(0, 40);
                        }

                        //商品单位、单价、数量设置
                        decimal iNum = 1;
                        string sUnit = "";
                        // When yd is 1, the unit comes from PriceUnit; otherwise the unit is sent
                        // as an empty string.
                        if (yd == 1)
                        {
                            iNum = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                            sUnit = PublicFuction.CNullToStr(dr["PriceUnit"]);
                        }

                        detailModel.taxMark = "1";
                        detailModel.taxRate = Math.Round(PublicFuction.CNullToDec(szl), 2);

                        detailModel.specificationModel = PublicFuction.CNullToStr(dr["GGXH"]);
                        detailModel.unit = sUnit;
                        // Price is the unsigned tax-inclusive total and quantity is the sign
                        // factor. For the row above, price 100.00 and quantity -1 make amount
                        // -100.00.
                        detailModel.price = Math.Round(dje, 2);
                        detailModel.quantity = Math.Round(PublicFuction.CNullToDec(fs), 3);
                        detailModel.commodityCode = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        detailModel.taxpayerSelfCoding = "";
                      
                        
                        detailModel.invoiceLineNature = "0"; //开具项目行性质 0 正数发票  1 负数发票 

                        // Only zero-rate rows take the preferential-policy mark, the VAT
                        // special-policy text and the zero-rate flag from the row. Other rows send
                        // "0", "" and "".
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            detailModel.preferentialPolicyMark = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();   //优惠政策标记（享受优惠政策请填写 1，不享受可填写 0 或者留空）  
                            detailModel.vatSpecialPolicy = PublicFuction.CNullToStr(dr["TaxPreCon"]);                 //  增值税特殊业务（选填）  
                            detailModel.zeroTaxRateMark = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();         //零税率标志（零税率标识， 1：出口退税，2：免退税，3：不征税）  
                        }
                        else
                        {
                            detailModel.preferentialPolicyMark = "0";          //优惠政策标记（享受优惠政策请填写 1，不享受可填写 0 或者留空）  
                            detailModel.vatSpecialPolicy = ""; //  增值税特殊业务（选填）  
                            detailModel.zeroTaxRateMark = "";  //零税率标志（零税率标识， 1：出口退税，2：免退税，3：不征税）  
                        }
                        // Tax carries the same sign as amount. TaxAmount 5.66 with fs = -1 becomes
                        // -5.66.
                        detailModel.tax = Math.Round(PublicFuction.CNullToDec(dr["TaxAmount"]) * fs, 2);
                        detailModel.amount = Math.Round(PublicFuction.CNullToDec(samount), 2);
                        detailOrder.Add(detailModel);

                        // Each row starts from the raw template, so placeholders consumed for one
                        // row are available again for the next.
                        string fymxsm = fixMethod;

                        // Rows with usage get the readings inserted. For example LastReadDegree
                        // 10, CurrentReadDegree 25 and UseDegrees 15 produce
                        // "上期读数:10.00,本期读数:25.00,使用度数:15.00".
                        if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                        {
                            var Degree = "上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");

                            fymxsm = fymxsm.Replace("[仪表读数]", Degree);

                        }
                        else
                        {
                            // Without usage, the placeholder is removed together with one
                            // neighbouring comma. "A,[仪表读数],B" matches ",[仪表读数]" first and becomes
                            // "A,B".
                            if (fymxsm.Contains(",[仪表读数]"))
                            {
                                fymxsm = fymxsm.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                fymxsm = fymxsm.Replace("[仪表读数],", "");
                            }
                        }

                        //如果要打印交易周期
                        if (t.IsShowCalc2() == 1 && !fymxsm.Contains("[计费周期]"))
                        {
                            fymxsm = fymxsm.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                        }
                        else
                        {
                            //检验是否包含交易周期标签
                            fymxsm = fymxsm.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));

                        }

                        fymxsm = fymxsm.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                       
                        fymxsm = fymxsm.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]));
                        fymxsm = fymxsm.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        fymxsm = fymxsm.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        fymxsm = fymxsm.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00"));
                        // Rows after the first drop the "[房产全称]," token. The first row leaves it
                        // exactly as written in the template.
                        if (i > 0) fymxsm = fymxsm.Replace("[房产全称],", "");
                        // Row remarks are concatenated, each followed by ";".
                        strTsfpBz = strTsfpBz + fymxsm + ";";

                        // Totals accumulate the signed row values. Rows of 94.34+5.66 and
                        // 47.17+2.83 give 141.51 without tax, 8.49 tax and 150.00 with tax.
                        TotalAmount += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * fs;
                        TotalTax += PublicFuction.CNullToDec(dr["TaxAmount"]) * fs;
                        AmountIncludeTax += (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * fs;

                        // The local detail copy stores signed amounts, the truncated name and the
                        // unsigned tax rate in percent.
                        BillDetail billDetailInfo = new BillDetail();
                        billDetailInfo.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        billDetailInfo.SPMC = detailModel.commodityName;
                        billDetailInfo.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * fs;
                        billDetailInfo.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * fs;
                        billDetailInfo.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        listBillDetail.Add(billDetailInfo);
                    }
                    #endregion
                }
                else
                {
                    // This throw is caught by the catch at the end. Because the platform has not
                    // yet replied, it is rethrown with the same message.
                    throw new Exception("获取电子发票开票数据失败:" + ret.Code);
                }
                #region 组装订单报文
                //第二步：开票参数组织体
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(AmountIncludeTax))
                {
                    throw new Exception("开具单笔中税电子发票金额最大不能超过" + houseTaxInfo.Quota);
                }

                str = PublicFuction.CNullToStr(BillRemark);
                // A negative invoice replaces the caller's remark with a reference to the original
                // invoice.
                if (fs == -1)
                {
                    // The code is left-padded with zeros to 12 characters and the number to 8, so
                    // "123" becomes "000000000123" and "45" becomes "00000045".
                    str = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') + "号码:" + PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');
                }
                //备注只有100字
                if (str.Length > 100)
                {
                    // The remark is cut to its first 100 characters, after the negative-invoice
                    // reference has been applied.
                    str = str.Substring(0, 100);
                }
                if (PublicFuction.CNullToStr(MobilePhone).Length > 13)
                {
                    // The phone number is cut to 13 characters. The shortened value is also what
                    // gets saved locally and used for the SMS.
                    MobilePhone = PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
                }
                zsEnterpriseKpOrder.ruleSource = "0";
                zsEnterpriseKpOrder.virtualDeviceNumber = houseTaxInfo.InvoiceTerminalCode;    //虚拟终端编号  
                zsEnterpriseKpOrder.terminalCode = houseTaxInfo.UserSalt;                // 终端机编号 （楼层编号）  
                // An empty phone is sent as "1" in the order, while MobilePhone itself stays
                // empty.
                zsEnterpriseKpOrder.takerTel = PublicFuction.CNullToStr(MobilePhone) == "" ? "1" : PublicFuction.CNullToStr(MobilePhone);   //收票人手机号 
                zsEnterpriseKpOrder.listMark = "0";                          //是否需要清单 0:否，1:小于8行的清单  
                zsEnterpriseKpOrder.remarks = str;
                // Each operator falls back separately: the given name, else the logged-in user's
                // name, else "admin".
                zsEnterpriseKpOrder.issuer = (PublicFuction.CNullToStr(KPRUserName) == "") ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName);                                //开票人必须为大写英文，与税盘一致 
                zsEnterpriseKpOrder.reviewer = (PublicFuction.CNullToStr(FHRUserName) == "") ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName);                              //复核人(必须为大写英文，与税盘一致
                zsEnterpriseKpOrder.payee = (PublicFuction.CNullToStr(SKRUserName) == "") ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(SKRUserName);              //收款人必须为大写英文，与税盘一致 
                zsEnterpriseKpOrder.purchaserAddress = PublicFuction.CNullToStr(CustomerAddressPhone);
                zsEnterpriseKpOrder.purchaserTaxNumber = PublicFuction.CNullToStr(CustomerTaxCode);
                // Invoice nature follows fplx: "1" once any row was negative, "0" otherwise.
                zsEnterpriseKpOrder.invoiceNature = "0";// 发票性质 0正数发票，1负数发票
                if (fplx == "2")
                {
                    zsEnterpriseKpOrder.invoiceNature = "1";
                }
                // An InvType of 4 selects "028"; every other value selects "026". The original
                // invoice type below follows the same rule.
                zsEnterpriseKpOrder.invoiceType = "026";//发票种类编码（026:增值税电子发票;028:增值税电子专用发票;）

                if (InvType == 4)
                {
                    zsEnterpriseKpOrder.invoiceType = "028";
                }

                zsEnterpriseKpOrder.takerEmail = Email;
                zsEnterpriseKpOrder.salerBank = houseTaxInfo.BankName;
                zsEnterpriseKpOrder.salerAccount = houseTaxInfo.BankNo;
                zsEnterpriseKpOrder.salerPhone = houseTaxInfo.LinkPhone;
                zsEnterpriseKpOrder.applyNumber = FPQQLSH;
                // The callback address is read from system parameter 2 of type 3035200605.
                zsEnterpriseKpOrder.backUrl = s.getParamValue("3035200605", "2");//后端回调函数  
                zsEnterpriseKpOrder.specialInvoiceType = "00";//特殊发票类型 租赁:03  商品差价:04  房屋差价:05 没有特殊发票时给00，有特殊发票请填写对应的数值
                // Strips "<", ">" and the text "&gt;" from the buyer name, so "A<B>C" becomes
                // "ABC".
                zsEnterpriseKpOrder.purchaserName = PublicFuction.CNullToStr(billTitle).Replace(">", "").Replace("<", "").Replace("&gt;", "");//  购方名称
                zsEnterpriseKpOrder.originalInvoiceType = "026";// 原发票种类编码  
                if (InvType == 4)
                {
                    zsEnterpriseKpOrder.originalInvoiceType = "028";
                }
                // Original code and number are padded only when present; an ordinary invoice sends
                // empty strings.
                zsEnterpriseKpOrder.originalInvoiceCode = (PublicFuction.CNullToStr(YFPDM) != "") ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";   //红字发票原发票代码 对应类型为 1 时必填 最大长度：12字节  
                zsEnterpriseKpOrder.originalInvoiceNumber = (PublicFuction.CNullToStr(YFPHM) != "") ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";  //  红字发票原发票号码 对应类型为 1 时必填 最大长度：8字节  
                zsEnterpriseKpOrder.salerAddress = houseTaxInfo.Address;
                zsEnterpriseKpOrder.salerName = houseTaxInfo.CompanyName;
                zsEnterpriseKpOrder.purchaserPhone = "";
                zsEnterpriseKpOrder.purchaserAccount = PublicFuction.CNullToStr(CustomerBankAccount);
                zsEnterpriseKpOrder.taxMark = "0"; //订单状态 0：普票  
                zsEnterpriseKpOrder.totalAmount = Math.Round(PublicFuction.CNullToDec(TotalAmount), 2);              //订单列表总额（不含税）  
                zsEnterpriseKpOrder.totalTax = Math.Round(PublicFuction.CNullToDec(TotalTax), 2);                //订单列表总税额  
                zsEnterpriseKpOrder.amountIncludeTax = Math.Round(PublicFuction.CNullToDec(AmountIncludeTax), 2);          //订单列表票面总价格（含税）  
                zsEnterpriseKpOrder.salerTaxNumber = houseTaxInfo.TaxNo;
                zsEnterpriseKpOrder.invoiceDetails = detailOrder;//详细订单类型：一个企业只能有一个详细的

                DzBillID = 0;
                // The pending local record is saved before the request, with fpqqlsh still "" and
                // a final status argument of 0. Line details are saved only when the returned id
                // is positive, and DzBillID is what DoFailDzBill marks as failed if the platform
                // rejects the order.
                DzBillID = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, "", "", str, 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                if (DzBillID > 0)
                {
                    t.SaveBillDetail(listBillDetail, DzBillID, DBID);
                }

                //第三步：加密JSON
                string sendJson = Newtonsoft.Json.JsonConvert.SerializeObject(zsEnterpriseKpOrder);
                dbLog.LogMessage("中税电子发票开票请求:" + elec_ServerIP + "client_id:" + client_id + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?sendJson=" + sendJson);
                t.InsertSystemLog("中税电子发票开票请求:" + elec_ServerIP + "client_id:" + client_id + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?sendJson=" + sendJson);
                #endregion
                #region 第四步：发起请求
                #region 发票请求
                //第四步：发起请求
                sReq = "{\"reqStr\":\"" + AESEncrypt(sendJson) + "\"}";
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("Authorization", "Bearer " + access_token);
                header.Add("AppId", AppID);
                lfResult = HttpPost(elec_ServerIP + "/invoice/openInvoice", "application/json", header, sReq);
                lfResult = AESDecrypt(lfResult);
                dbLog.LogMessage("中税电子发票开票返回:" + lfResult);
                t.InsertSystemLog("中税电子发票开票返回:" + lfResult);

                rsp = JsonConvert.DeserializeObject<ZSEnterpriseKpResult>(lfResult);

                if (rsp.code == "0")
                {
                    // fpqqlsh takes the request serial only after acceptance. It is used for
                    // polling and for the final SaveDzBillInfo calls, while the pending save above
                    // received "".
                    fpqqlsh = FPQQLSH;

                    //第二步：构建查询对象  
                    string order = "{\"taxpayerNum\":\"" + houseTaxInfo.TaxNo + "\",\"applyNumber\":\"" + fpqqlsh + "\"}";
                    dbLog.LogMessage("中税电子发票查询开票请求:" + elec_ServerIP + "?order=" + order);
                    t.InsertSystemLog("中税电子发票查询开票请求:" + elec_ServerIP + "?order=" + order + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",中税电子发票请求成功:" + rsp.message + ",发票请求流水号" + fpqqlsh);
                    // The wait between polls in seconds comes from system parameter 1 of type
                    // 3035200625. A value of 0 or less, or an unreadable one, falls back to 2.
                    int days = PublicFuction.CNullToInt(s.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(s.getParamValue("3035200625", "1")) : 2;


                    // Polls the invoice-data query. It stops once a reply has code "0" and a
                    // non-empty invoiceNumber, by pushing i past the loop bound. On that success
                    // it fetches the PDF link and sends the email (skipped when Email is empty)
                    // and the SMS.
                    for (int i = 0; i < 11; i++)
                    {
                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("Authorization", "Bearer " + access_token);
                        headers.Add("AppId", AppID);
                        sReq = "{\"reqStr\":\"" + AESEncrypt(order) + "\"}";

                        lfResult = HttpPost(elec_ServerIP + "/invoice/queryInvoiceData", "application/json", headers, sReq);
                        lfResult = AESDecrypt(lfResult);
                        dbLog.LogMessage("中税电子发票查询开票返回:" + lfResult);
                        t.InsertSystemLog("中税电子发票查询开票返回:" + lfResult);
                        oResult = JsonConvert.DeserializeObject<ZSQueryElectricKpResult>(lfResult);

                        if (oResult.code == "0" && PublicFuction.CNullToStr(oResult.data.invoiceNumber) != "")
                        {
                            #region 查询PDF地址 发送邮件 发送短信
                            oResult.data.PDFUrl = GetPDF(houseTaxInfo.TaxNo, fpqqlsh);
                            SendEmail(houseTaxInfo.TaxNo, fpqqlsh, Email);
                            SendMobile(houseTaxInfo.TaxNo, fpqqlsh, houseTaxInfo.CompanyName, MobilePhone);
                            #endregion
                            i = 11;
                        }
                        else
                        {
                            // Sleeps days × 1000 milliseconds between failed polls, so the default
                            // of 2 waits 2000 ms each time.
                            System.Threading.Thread.Sleep((days * 1000)); //时间放缓到2秒。
                            i++;
                        }
                    }
                }
                else
                {
                    dbLog.LogMessage("中税电子发票开票请求:" + elec_ServerIP + "?order=" + lfResult);
                    t.InsertSystemLog("中税电子发票开票请求:" + elec_ServerIP + "?order=" + lfResult + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",中税电子发票请求失败:" + rsp.message);

                    // The pending record is marked failed first. The throw is then caught below
                    // and, since rsp.code is not "0", rethrown with the same message.
                    DoFailDzBill(DzBillID, DBID, rsp.message + "[" + rsp.code + "]");
                    throw new Exception("中税电子发票开票错误：" + rsp.message + "[" + rsp.code + "]");
                }
                #endregion
                // An invoice code in the last poll reply means the invoice was issued. The record
                // is saved again with the serial, the remark in a different argument position and
                // status 1.
                if (rsp.code == "0" && PublicFuction.CNullToStr(oResult.data.invoiceCode) != "")
                {
                    #region 更新我这儿开实时发票信息
                    //开票成功，更新我这儿的发票信息
                    DzBillID = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, "", str, "", 1, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                    #endregion
                }
                else if (rsp.code == "0")
                {
                    oResult.code = "0";
                    #region 保存信息
                    DzBillID = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, "", str, "", 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);

                    DeleteSessionID(SessionID);

                    #endregion
                }
                else
                {
                    DoFailDzBillInfo(FPQQLSH, 0); //出票失败
                }
                #endregion
            }
            catch (Exception ex)
            {
                // After acceptance, any later failure (polling, PDF, email, SMS or saving) is
                // absorbed: the record is saved with status 0, the session rows are deleted, and
                // code "0" is returned. Before acceptance, rsp.code is still null from the fresh
                // object, so the error is rethrown with its message only.
                if (rsp.code == "0")
                {
                    DzBillID = 0;
                    oResult.code = "0";
                    #region 保存信息
                    DzBillID = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, "", str, "", 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);

                    DeleteSessionID(SessionID);

                    #endregion
                }
                else
                {
                    throw new Exception(ex.Message);
                }
            }


            return oResult;
        }

        /// <summary>
        /// Resets IsBill from 1 back to 0 for records with this order number; rows with any other
        /// IsBill value are untouched. A DBID above 1 uses this class's own private router rather
        /// than the PublicTools one.
        /// </summary>
        public void DoFailDzBillInfo(string orderno, int DBID)
        {
            //数据更新为开票失败
            string sql = " update Bill_DzBillInfo set IsBill=0 where IsBill=1 and orderno=@orderno";
            ParameterList pl = new ParameterList();
            pl.addParameter("@orderno", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(orderno));

            if (DBID > 1)
            {
                string connectionString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connectionString));
                DataSource.Execute(conn, sql, pl);
            }
            else
            {
                DataSource.Execute(sql, pl);
            }
        }

        private string SubConnStringRouteByDBID(int DBID)
        {
            // Always reads the routing table from the main database named in the app setting. The
            // returned string is still encrypted, and callers decrypt it.
            string connstr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn2 = new SqlConnection(connstr);

            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(conn2, sql, pl, dt);
            string retStr = "";
            // With no row for the DBID, "" is returned.
            if (dt != null && dt.Rows.Count > 0)
            {
                retStr = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return retStr;
        }

        public void SendEmail(string TaxNo, string fpqqlsh, string email)
        {
            // Does nothing for an empty address. Otherwise it asks /invoice/queryForPdfData for
            // the invoice and mails its Base64 QR content through the platform's /msg/sendEmail
            // endpoint.
            if (email != "")
            {
                //三：查询pdf地址
                //第二组：查询参数组织体  
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("Authorization", "Bearer " + access_token);
                header.Add("AppId", AppID);

                //第四步：组装报文  调用API的Json需要传的参数
                string order = "{\"taxpayerNum\":\"" + TaxNo + "\",\"applyNumber\":\"" + fpqqlsh + "\"}";

                string sReq = "{\"reqStr\":\"" + AESEncrypt(order) + "\"}";

                string lfResult = HttpPost(elec_ServerIP + "/invoice/queryForPdfData", "application/json", header, sReq);
                lfResult = AESDecrypt(lfResult);
                dbLog.LogMessage("中税电子发票查询pdf返回:" + lfResult);
                t.InsertSystemLog("中税电子发票查询pdf返回:" + lfResult);
                string downloadQrCodeBase64 = "";
                // Mail is sent only when the decrypted reply contains downloadQrCodeBase64 and has
                // a data object. Otherwise the method returns silently after logging.
                if (lfResult.Contains("downloadQrCodeBase64"))
                {
                    JObject jo = JObject.Parse(lfResult);
                    if (jo["data"] != null)
                    {
                        downloadQrCodeBase64 = jo["data"]["downloadQrCodeBase64"].ToString();

                        //发送邮件
                                string addressSendInvoiceEmail = "{\"attachments\":\"" + downloadQrCodeBase64 + "\",\"subject\":\"电子发票\",\"content\":\"\",\"to\":\"" + email + "\"}";
                                // The email body carries the Base64 QR content as its attachment,
                                // a fixed subject, empty content and the given address. The
                                // platform's reply is only logged and never checked.
                                string sReqm = AESEncrypt(addressSendInvoiceEmail);
                                string stReqm = "{\"reqStr\":\"" + sReqm + "\"}";
                                Dictionary<string, string> headerEmail = new Dictionary<string, string>();
                                headerEmail.Add("Authorization", "Bearer " + access_token);
                                headerEmail.Add("AppId", AppID);

                                string lfResultEmail = HttpPost(elec_ServerIP + "/msg/sendEmail", "application/json", headerEmail, stReqm);
                                string str = AESDecrypt(lfResultEmail);
                                dbLog.LogMessage("中税电子发票邮箱返回:" + str);
                                t.InsertSystemLog("中税电子发票邮箱返回:" + str);
                    }
                }
            }
        }

        public void SendMobile(string TaxNo,string fpqqlsh,string company,string mobile)
        {

            SystemParamValue s = new SystemParamValue();
            // SMS is sent only when the number is not empty and system parameter 25 of type
            // 3035200605 equals "1". Otherwise nothing is requested.
            string yesorno = s.getParamValue("3035200605", "25");
            if (mobile != "" && yesorno == "1")
            {
                //第二组：查询参数组织体  
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("Authorization", "Bearer " + access_token);
                header.Add("AppId", AppID);
                // The SMS request names the seller tax number, the request serial, the company
                // name shown to the receiver and the phone number. The reply is only logged.
                string SmsReq = "{\"taxpayerNum\":\"" + TaxNo + "\",\"applyNumber\":\"" + fpqqlsh + "\",\"orgName\":\"" + company + "\",\"photoNumber\":\"" + mobile + "\"}";
                dbLog.LogMessage("中税电子发票短信发送:" + SmsReq);
                string sReqs = "{\"reqStr\":\"" + AESEncrypt(SmsReq) + "\"}";
                //第三步：发起请求
                string lfResultSms = HttpPost(elec_ServerIP + "/invoice/sendInvoiceInfoSms", "application/json", header, sReqs);
                lfResultSms = AESDecrypt(lfResultSms);
                dbLog.LogMessage("中税电子发票短信返回:" + lfResultSms);
                t.InsertSystemLog("中税电子发票短信返回:" + lfResultSms);
            }
        }


        /// <summary>
        /// Same download-info query as FPCFDZDZPT, but with the tax number supplied by the caller.
        /// It needs unitMethod to have set the token and server address on this instance, and
        /// returns "" when the reply has no downloadUrl.
        /// </summary>
        public string GetPDF(string TaxNo, string fpqqlsh)
        {
            string downloadQrCodeBase64 = "";
            //三：查询pdf地址
            //第二组：查询参数组织体  
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", "Bearer " + access_token);
            header.Add("AppId", AppID);

            #region 原始数据体
            string order = "{\"taxpayerNum\":\"" + TaxNo + "\",\"applyNumber\":\"" + fpqqlsh + "\"}";
            #endregion
            string sReq = "{\"reqStr\":\"" + AESEncrypt(order) + "\"}";
            //第三步：发起请求
            string lfResult = HttpPost(elec_ServerIP + "/invoice/queryInvoiceDownloadInfo", "application/json", header, sReq);
            lfResult = AESDecrypt(lfResult);
            dbLog.LogMessage("中税电子发票查询pdf返回:" + lfResult);
            t.InsertSystemLog("中税电子发票查询pdf返回:" + lfResult);

            if (lfResult.Contains("downloadUrl"))
            {
                JObject jo = JObject.Parse(lfResult);
                if (jo["data"] != null)
                {
                    downloadQrCodeBase64 = jo["data"]["downloadUrl"].ToString();
                }
            }
            return downloadQrCodeBase64;
        }

        #region 常用工具方法
        //发送请求  
        public static string HttpPost(string url, string contentType, Dictionary<string, string> header, string stReq)
        {
            // Posts the body with a 20-second timeout and returns the whole response decoded as
            // UTF-8. A null header dictionary sends no extra headers.
            string result = "";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = contentType;
            req.Timeout = 20000;

            // Disables the "Expect: 100-continue" handshake, so the body goes out with the headers
            // instead of waiting for the server's interim reply.
            req.ServicePoint.Expect100Continue = false;

            if (header != null)
            {
                foreach (KeyValuePair<string, string> kv in header)
                {
                    SetHeaderValue(req.Headers, kv.Key, kv.Value);
                }
            }

            // ContentLength counts UTF-8 bytes, not characters; each Chinese character in a body
            // takes 3 bytes.
            byte[] data = Encoding.UTF8.GetBytes(stReq.ToString());
            req.ContentLength = data.Length;
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();
            };

            // HttpWebRequest throws a WebException for error status codes and timeouts, so callers
            // see exceptions rather than error bodies.
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            Stream stream = resp.GetResponseStream();
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        public static void SetHeaderValue(System.Net.WebHeaderCollection header, string name, string value)
        {
            // Writes straight into the internal name/value store found by reflection, skipping the
            // public collection's header validation. If the runtime has no such property, the
            // header is silently not set.
            var property = typeof(System.Net.WebHeaderCollection).GetProperty("InnerCollection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (property != null)
            {
                var collection = property.GetValue(header, null) as System.Collections.Specialized.NameValueCollection;
                collection[name] = value;
            }
        }
        /// <summary>
        /// AES 加密
        /// </summary>
        /// <param name="toEncrypt"></param>
        /// <returns></returns>
        public static string AESEncrypt(string toEncrypt)
        {
            // The key is the UTF-8 bytes of a fixed string. Its length must be a valid AES key
            // size (16, 24 or 32 bytes), or assigning Key throws.
            byte[] key = Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B");
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);


            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            // ECB mode with PKCS7 padding: equal plaintexts always give equal ciphertexts, and
            // padding adds 1 to 16 bytes, a full extra block when the input is already a multiple
            // of 16.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // The ciphertext is turned into lowercase hex and that hex text is Base64-encoded. A
            // 16-byte input gives 32 cipher bytes, then 64 hex characters, then 88 Base64
            // characters.
            StringBuilder sb = new StringBuilder();
            foreach (byte b in resultArray)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            string before = sb.ToString();
            byte[] tohexBytes = Encoding.UTF8.GetBytes(before);

            return Convert.ToBase64String(tohexBytes, 0, tohexBytes.Length);
        }

        /// <summary>
        /// AES 解密
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <returns></returns>
        public static string AESDecrypt(string toDecrypt)
        {
            // Reverses AESEncrypt: Base64 to hex text, hex text to bytes, then decryption with the
            // same fixed key, mode and padding.
            byte[] key = Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B");
            string decodeBase64 = DecodeBase64(Encoding.UTF8, toDecrypt);
            byte[] toDecryptArray = strToToHexByte(decodeBase64);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            // A reply that was not encrypted with this key normally fails the PKCS7 padding check
            // here and throws a CryptographicException.
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// BASE64 解密
        /// </summary>
        /// <param name="encode">传入编码格式如Encoding.Default（系统默认的编码格式）</param>
        /// <param name="result">要解密的值</param>
        /// <returns></returns>
        public static string DecodeBase64(Encoding encode, string result)
        {
            // Decodes Base64 and reads the bytes with the given encoding. If reading them as text
            // throws, the input string is returned unchanged.
            string decode = "";
            // This call sits outside the try, so invalid Base64 throws a FormatException to the
            // caller instead of being handled by the fallback.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                decode = result;
            }

            return decode;
        }

        /// <summary>
        /// Removes spaces and converts each pair of hex digits into one byte, so "ab 12" becomes
        /// the two bytes 0xAB and 0x12.
        /// </summary>
        private static byte[] strToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if (hexString.Length % 2 != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        #endregion
        #endregion
    }
}
