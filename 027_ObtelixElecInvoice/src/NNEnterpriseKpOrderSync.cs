using System.Collections.Generic;


namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 诺诺一户一票订单报文
    /// </summary>
    public class NNEnterpriseKpOrderSync
    {
        #region 这个货物(Invoice)

        /// <summary>
        /// 销售方账户
        /// </summary>
        private string _salerAccount;

        /// <summary>
        /// 开票点
        /// </summary>
        private string _terminalNumber;

        /// <summary>
        /// 销货方电话
        /// </summary>
        private string _salerTel;

        /// <summary>
        /// 购方手机号
        /// </summary>
        private string _buyerTel;

        /// <summary>
        /// 购买方
        /// </summary>
        private string _buyername;

        /// <summary>
        /// 订单详情
        /// </summary>
        private List<NNEnterpriseKpDetail> _invoiceDetail;

        /// <summary>
        /// 清单标志
        /// </summary>
        private string _listFlag;

        /// <summary>
        /// 推送方式(0 邮箱 1 微信)
        /// </summary>
        private string _pushMode;

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _invoiceDate;

        /// <summary>
        /// 部门ID（订单中相同则合并开具）
        /// </summary>
        private string _departmentId;

        /// <summary>
        /// 收款员id
        /// </summary>
        private string _clerkId;

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;

        /// <summary>
        /// 票种
        /// </summary>
        private string _invoiceCode;

        /// <summary>
        /// 票号
        /// </summary>
        private string _invoiceNum;

        /// <summary>
        /// 销货方地址
        /// </summary>
        private string _salerAddress;

        /// <summary>
        /// 收款员(部门名)
        /// </summary>
        private string _clerk;

        /// <summary>
        /// 复核人
        /// </summary>
        private string _checker;

        /// <summary>
        /// 收款人
        /// </summary>
        private string _payee;

        /// <summary>
        /// 购方手机号
        /// </summary>
        private string _buyerPhone;

        /// <summary>
        /// 购买方地址
        /// </summary>
        private string _buyerAddress;

        /// <summary>
        /// 购买方账户
        /// </summary>
        private string _buyerAccount;

        /// <summary>
        /// 油品标志
        /// </summary>
        private string _productOilFlag;

        /// <summary>
        /// 分机号
        /// </summary>
        private string _extensionNumber;

        /// <summary>
        /// 购方纳税人识别号
        /// </summary>
        private string _buyerTaxNum;

        /// <summary>
        /// 销方纳税人识别号
        /// </summary>
        private string _salerTaxNum;

        #region 发票种类 01专用发票  03 普通发票 可以不传，系统自动匹配，传值时需要传有可用的种类


        /// <summary>
        /// 发票种类 01专用发票  03 普通发票 可以不传，系统自动匹配，传值时需要传有可用的种类
        /// </summary>
        private string _invoiceType;

        #endregion

        /// <summary>
        /// 发票限额代码（30,40,50,60,70,80,90）
        /// </summary>
        private string _invoiceLine;

        /// <summary>
        /// 清单项目名称
        /// </summary>
        private string _listName;

        /// <summary>
        /// 回调地址
        /// </summary>
        private string _callBackUrl;

        /// <summary>
        /// 邮箱
        /// </summary>
        private string _email;

        /// <summary>
        /// 机动车标志
        /// </summary>
        private string _vehicleFlag;

        /// <summary>
        /// 代开标志0  统一平台开具1  平台代开
        /// </summary>
        private string _proxyInvoiceFlag;

        #region 要创建的变量

        /// <summary>
        /// 订单流水号
        /// </summary>
        private string _billInfoNo;

        #endregion

        #region 接口文件中无，但在代码中用到的

        /// <summary>
        /// 订单流水号
        /// </summary>
        private string _orderNo;

        #endregion

        #endregion

        #region 属性

        /// <summary>
        /// 销售方账户
        /// </summary>
        public string salerAccount
        {
            get { return this._salerAccount; }
            set { this._salerAccount = value; }
        }

        /// <summary>
        /// 开票点
        /// </summary>
        public string terminalNumber
        {
            get { return this._terminalNumber; }
            set { this._terminalNumber = value; }
        }

        /// <summary>
        /// 销货方电话
        /// </summary>
        public string salerTel
        {
            get { return this._salerTel; }
            set { this._salerTel = value; }
        }

        /// <summary>
        /// 购方手机号
        /// </summary>
        public string buyerTel
        {
            // Kept apart from buyerPhone even though both carry the same label; setting one never
            // fills the other, so a caller must set whichever one it reads.
            get { return this._buyerTel; }
            set { this._buyerTel = value; }
        }

        /// <summary>
        /// 购买方
        /// </summary>
        public string buyername
        {
            get { return this._buyername; }
            set { this._buyername = value; }
        }

        /// <summary>
        /// 订单详情
        /// </summary>
        public List<NNEnterpriseKpDetail> invoiceDetail
        {
            // Null until a caller assigns a list; the setter keeps the caller's list itself, so
            // later changes to that list show up here.
            get { return this._invoiceDetail; }
            set { this._invoiceDetail = value; }
        }

        /// <summary>
        /// 清单标志
        /// </summary>
        public string listFlag
        {
            get { return this._listFlag; }
            set { this._listFlag = value; }
        }

        /// <summary>
        /// 推送方式(0 邮箱 1 微信)
        /// </summary>
        public string pushMode
        {
            // Plain string with no check; per its note "0" means mail and "1" means WeChat, and
            // any other value is stored unchanged.
            get { return this._pushMode; }
            set { this._pushMode = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invoiceDate
        {
            // Kept as text with no format check, so whatever format is set is stored as given.
            get { return this._invoiceDate; }
            set { this._invoiceDate = value; }
        }

        /// <summary>
        /// 部门ID（订单中相同则合并开具）
        /// </summary>
        public string departmentId
        {
            get { return this._departmentId; }
            // Per its note, orders sharing this value are issued together, so a wrong or reused
            // value affects more than this order.
            set { this._departmentId = value; }
        }

        /// <summary>
        /// 收款员id
        /// </summary>
        public string clerkId
        {
            get { return this._clerkId; }
            set { this._clerkId = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        /// <summary>
        /// 票种
        /// </summary>
        public string invoiceCode
        {
            get { return this._invoiceCode; }
            set { this._invoiceCode = value; }
        }

        /// <summary>
        /// 票号
        /// </summary>
        public string invoiceNum
        {
            get { return this._invoiceNum; }
            set { this._invoiceNum = value; }
        }

        /// <summary>
        /// 销货方地址
        /// </summary>
        public string salerAddress
        {
            get { return this._salerAddress; }
            set { this._salerAddress = value; }
        }

        /// <summary>
        /// 收款员(部门名)
        /// </summary>
        public string clerk
        {
            get { return this._clerk; }
            set { this._clerk = value; }
        }

        /// <summary>
        /// 复核人
        /// </summary>
        public string checker
        {
            get { return this._checker; }
            set { this._checker = value; }
        }

        /// <summary>
        /// 收款人
        /// </summary>
        public string payee
        {
            get { return this._payee; }
            set { this._payee = value; }
        }

        /// <summary>
        /// 购方手机号
        /// </summary>
        public string buyerPhone
        {
            // Independent of buyerTel despite the shared label; nothing here copies one into the
            // other.
            get { return this._buyerPhone; }
            set { this._buyerPhone = value; }
        }

        /// <summary>
        /// 购买方地址
        /// </summary>
        public string buyerAddress
        {
            get { return this._buyerAddress; }
            set { this._buyerAddress = value; }
        }

        /// <summary>
        /// 购买方账户
        /// </summary>
        public string buyerAccount
        {
            get { return this._buyerAccount; }
            set { this._buyerAccount = value; }
        }

        /// <summary>
        /// 油品标志
        /// </summary>
        public string productOilFlag
        {
            get { return this._productOilFlag; }
            set { this._productOilFlag = value; }
        }

        /// <summary>
        /// 分机号
        /// </summary>

        public string extensionNumber
        {
            // Here this holds an extension number, unlike NNStock.extensionNumber, which carries
            // the invoice-type code; don't copy one into the other.
            get { return this._extensionNumber; }
            set { this._extensionNumber = value; }
        }

        /// <summary>
        /// 购方纳税人识别号
        /// </summary>
        public string buyerTaxNum
        {
            get { return this._buyerTaxNum; }
            set { this._buyerTaxNum = value; }
        }

        /// <summary>
        /// 销方纳税人识别号
        /// </summary>
        public string salerTaxNum
        {
            get { return this._salerTaxNum; }
            set { this._salerTaxNum = value; }
        }

        #region 发票种类 01专用发票  03 普通发票 可以不传，系统自动匹配，传值时需要传有可用的种类

        /// <summary>
        /// 发票种类 01专用发票  03 普通发票 可以不传，系统自动匹配，传值时需要传有可用的种类
        /// </summary>
        public string invoiceType
        {
            // Stays null when not set. The existing note allows leaving it out, and when a value
            // is given it has to be a type that is available, such as "01" or "03".
            get { return this._invoiceType; }
            set { this._invoiceType = value; }
        }

        #endregion

        /// <summary>
        /// 发票限额代码（30,40,50,60,70,80,90）
        /// </summary>
        public string invoiceLine
        {
            // Any string is accepted; nothing here limits it to the listed codes 30 to 90.
            get { return this._invoiceLine; }
            set { this._invoiceLine = value; }
        }

        /// <summary>
        /// 清单项目名称
        /// </summary>
        public string listName
        {
            get { return this._listName; }
            set { this._listName = value; }
        }

        /// <summary>
        /// 回调地址
        /// </summary>
        public string callBackUrl
        {
            get { return this._callBackUrl; }
            set { this._callBackUrl = value; }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email
        {
            get { return this._email; }
            set { this._email = value; }
        }

        /// <summary>
        /// 机动车标志
        /// </summary>
        public string vehicleFlag
        {
            get { return this._vehicleFlag; }
            set { this._vehicleFlag = value; }
        }

        /// <summary>
        /// 代开标志0  统一平台开具1  平台代开
        /// </summary>
        public string proxyInvoiceFlag
        {
            // Held as a string flag; per its note "0" means issued on the unified platform and "1"
            // means issued on the platform's behalf, and nothing here checks the value.
            get { return this._proxyInvoiceFlag; }
            set { this._proxyInvoiceFlag = value; }
        }

        #region 要创建的变量

        /// <summary>
        /// 订单流水号
        /// </summary>
        public string billInfoNo
        {
            // Shares its label with orderNo but is a separate field; setting one leaves the other
            // null.
            get { return this._billInfoNo; }
            set { this._billInfoNo = value; }
        }

        #endregion

        #region 接口文件中无，但在代码中用到的

        /// <summary>
        /// 订单流水号
        /// </summary>
        public string orderNo
        {
            // Independent of billInfoNo; its region note says it is used in code though absent
            // from the interface document.
            get { return this._orderNo; }
            set { this._orderNo = value; }
        }

        #endregion

        #endregion        
    }
    
    /// <summary>
    /// 诺诺查询开票请求报文对象类
    /// </summary>
    public class NNQueryElectricKp
    {
        #region 查询开票请求报文 

        /// <summary>
        /// 是否返回发票明细(0不返回 1返回)
        /// </summary>
        private string _isOfferInvoiceDetail;

        /// <summary>
        /// 订单号
        /// </summary>
        private List<string> _orderNos;

        /// <summary>
        /// 发票流水号
        /// </summary>
        private List<string> _serialNos;

        #endregion

        #region 属性

        /// <summary>
        /// 是否返回发票明细(0不返回 1返回)
        /// </summary>
        public string isOfferInvoiceDetail
        {
            // Text flag, "0" for no detail and "1" for detail per its note; any other string is
            // stored without complaint.
            get { return this._isOfferInvoiceDetail; }
            set { this._isOfferInvoiceDetail = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public List<string> orderNos
        {
            // Null unless assigned; the caller's list is stored by reference, not copied.
            get { return this._orderNos; }
            set { this._orderNos = value; }
        }

        /// <summary>
        /// 发票流水号
        /// </summary>
        public List<string> serialNos
        {
            // Like orderNos, null until set and shared with the caller's list.
            get { return this._serialNos; }
            set { this._serialNos = value; }
        }

        #endregion
    }
    
    /// <summary>
    /// 诺诺查询开票请求返回报文对象类
    /// </summary>
    public class NNQueryElectricKpResult
    {
        #region 变量

        /// <summary>
        /// 返回码
        /// </summary>
        private string _code;

        /// <summary>
        /// 结果描述
        /// </summary>
        private string _describe;

        /// <summary>
        /// 查询结果
        /// </summary>
        private List<NNElectricKp> _result;

        #endregion

        #region 属性

        /// <summary>
        /// 返回码
        /// </summary>
        public string code
        {
            // The return code is stored as text, so compare it as a string rather than a number.
            get { return this._code; }
            set { this._code = value; }
        }

        /// <summary>
        /// 结果描述
        /// </summary>
        public string describe
        {
            get { return this._describe; }
            set { this._describe = value; }
        }

        /// <summary>
        /// 查询结果
        /// </summary>
        public List<NNElectricKp> result
        {
            // May be null when nothing is assigned; check it before enumerating.
            get { return this._result; }
            set { this._result = value; }
        }

        #endregion
    }

    /// <summary>
    /// 诺诺电子发票类
    /// </summary>
    public class NNElectricKp
    {
        #region 变量

        /// <summary>
        /// 销方地址
        /// </summary>
        private string _address;

        /// <summary>
        /// 银行账号
        /// </summary>
        private string _bankAccount;

        /// <summary>
        /// 开票结果描述
        /// </summary>
        private string _statusMsg;

        /// <summary>
        /// 发票金额
        /// </summary>
        private string _exTaxAmount;

        /// <summary>
        /// 复核人
        /// </summary>
        private string _checker;

        /// <summary>
        /// 收款员
        /// </summary>
        private string _clerk;

        /// <summary>
        /// 收款员ID
        /// </summary>
        private string _clerkId;

        /// <summary>
        /// 开票点
        /// </summary>
        private string _deptId;

        /// <summary>
        /// 发票图片链接
        /// </summary>
        private string _imgUrls;

        /// <summary>
        /// 清单标志
        /// </summary>
        private string _listFlag;

        /// <summary>
        /// 清单名称
        /// </summary>
        private string _listName;

        /// <summary>
        /// 通知邮箱
        /// </summary>
        private string _notifyEmail;

        /// <summary>
        /// 发票ofd链接
        /// </summary>
        private string _ofdUrl;

        /// <summary>
        /// 红冲原执行发票代码
        /// </summary>
        private string _oldInvoiceCode;

        /// <summary>
        /// 红冲原发票号
        /// </summary>
        private string _oldInvoiceNo;

        /// <summary>
        /// 价税合计
        /// </summary>
        private string _orderAmount;

        /// <summary>
        /// 收款人
        /// </summary>
        private string _payee;

        /// <summary>
        /// 电话
        /// </summary>
        private string _phone;

        /// <summary>
        /// 油品标志
        /// </summary>
        private string _productOilFlag;

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;

        /// <summary>
        /// 销方名称
        /// </summary>
        private string _saleName;

        /// <summary>
        /// 销方账号
        /// </summary>
        private string _salerAccount;

        /// <summary>
        /// 销方地址
        /// </summary>
        private string _salerAddress;

        /// <summary>
        /// 销方税号
        /// </summary>
        private string _salerTaxNum;

        /// <summary>
        /// 销方电话
        /// </summary>
        private string _salerTel;

        /// <summary>
        /// 电话
        /// </summary>
        private string _telephone;

        /// <summary>
        /// 发票流水号
        /// </summary>
        private string _serialNo;

        /// <summary>
        /// 发票状态（0正常，2 失败 3冲红蓝票 4 冲红红票）
        /// </summary>
        private string _status;

        /// <summary>
        /// 订单号
        /// </summary>
        private string _orderNo;

        /// <summary>
        /// 失败原因
        /// </summary>
        private string _failCause;

        /// <summary>
        /// 发票pdf
        /// </summary>
        private string _pdfUrl;

        /// <summary>
        /// 发票图片
        /// </summary>
        private string _pictureUrl;

        /// <summary>
        /// 发票代码
        /// </summary>
        private string _invoiceCode;

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _invoiceNo;

        /// <summary>
        /// 收款方名称
        /// </summary>
        private string _payerName;

        /// <summary>
        /// 收款方税号
        /// </summary>
        private string _payerTaxNo;

        /// <summary>
        /// 发票类别
        /// </summary>
        private string _invoiceKind;

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _invoiceDate;

        /// <summary>
        /// 金额
        /// </summary>
        private string _taxAmount;

        #endregion

        #region 属性

        /// <summary>
        /// 销方地址
        /// </summary>
        public string address
        {
            // A separate field from salerAddress, though both carry the seller-address label;
            // either may be filled, so check both.
            get { return this._address; }
            set { this._address = value; }
        }

        /// <summary>
        /// 银行账号
        /// </summary>
        public string bankAccount
        {
            get { return this._bankAccount; }
            set { this._bankAccount = value; }
        }

        /// <summary>
        /// 开票结果描述
        /// </summary>
        public string statusMsg
        {
            get { return this._statusMsg; }
            set { this._statusMsg = value; }
        }

        /// <summary>
        /// 发票金额
        /// </summary>
        public string exTaxAmount
        {
            get { return this._exTaxAmount; }
            // Amount kept as text; parse it before doing any arithmetic or comparison with
            // orderAmount or taxAmount.
            set { this._exTaxAmount = value; }
        }

        /// <summary>
        /// 复核人
        /// </summary>
        public string checker
        {
            get { return this._checker; }
            set { this._checker = value; }
        }

        /// <summary>
        /// 收款员
        /// </summary>
        public string clerk
        {
            get { return this._clerk; }
            set { this._clerk = value; }
        }

        /// <summary>
        /// 收款员ID
        /// </summary>
        public string clerkId
        {
            get { return this._clerkId; }
            set { this._clerkId = value; }
        }

        /// <summary>
        /// 开票点
        /// </summary>
        public string deptId
        {
            get { return this._deptId; }
            set { this._deptId = value; }
        }

        /// <summary>
        /// 发票图片链接
        /// </summary>
        public string imgUrls
        {
            get { return this._imgUrls; }
            set { this._imgUrls = value; }
        }

        /// <summary>
        /// 清单标志
        /// </summary>
        public string listFlag
        {
            get { return this._listFlag; }
            set { this._listFlag = value; }
        }

        /// <summary>
        /// 清单名称
        /// </summary>
        public string listName
        {
            get { return this._listName; }
            set { this._listName = value; }
        }

        /// <summary>
        /// 通知邮箱
        /// </summary>
        public string notifyEmail
        {
            get { return this._notifyEmail; }
            set { this._notifyEmail = value; }
        }

        /// <summary>
        /// 发票ofd链接
        /// </summary>
        public string ofdUrl
        {
            get { return this._ofdUrl; }
            set { this._ofdUrl = value; }
        }

        /// <summary>
        /// 红冲原执行发票代码
        /// </summary>
        public string oldInvoiceCode
        {
            get { return this._oldInvoiceCode; }
            set { this._oldInvoiceCode = value; }
        }

        /// <summary>
        /// 红冲原发票号
        /// </summary>
        public string oldInvoiceNo
        {
            // Set only for red-reversal invoices per its note; expect null or empty on normal
            // ones.
            get { return this._oldInvoiceNo; }
            set { this._oldInvoiceNo = value; }
        }

        /// <summary>
        /// 价税合计
        /// </summary>
        public string orderAmount
        {
            get { return this._orderAmount; }
            // Total including tax, held as a string; parse before adding or comparing.
            set { this._orderAmount = value; }
        }

        /// <summary>
        /// 收款人
        /// </summary>
        public string payee
        {
            get { return this._payee; }
            set { this._payee = value; }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string phone
        {
            get { return this._phone; }
            set { this._phone = value; }
        }


        /// <summary>
        /// 油品标志
        /// </summary>
        public string productOilFlag
        {
            get { return this._productOilFlag; }
            set { this._productOilFlag = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        /// <summary>
        /// 销方名称
        /// </summary>
        public string saleName
        {
            get { return this._saleName; }
            set { this._saleName = value; }
        }

        /// <summary>
        /// 销方账号
        /// </summary>
        public string salerAccount
        {
            get { return this._salerAccount; }
            set { this._salerAccount = value; }
        }

        /// <summary>
        /// 销方地址
        /// </summary>
        public string salerAddress
        {
            get { return this._salerAddress; }
            set { this._salerAddress = value; }
        }

        /// <summary>
        /// 销方税号
        /// </summary>
        public string salerTaxNum
        {
            get { return this._salerTaxNum; }
            set { this._salerTaxNum = value; }
        }

        /// <summary>
        /// 销方电话
        /// </summary>
        public string salerTel
        {
            get { return this._salerTel; }
            set { this._salerTel = value; }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string telephone
        {
            get { return this._telephone; }
            // Distinct from phone despite the same label; each keeps its own value.
            set { this._telephone = value; }
        }

        /// <summary>
        /// 发票流水号
        /// </summary>
        public string serialNo
        {
            get { return this._serialNo; }
            set { this._serialNo = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo
        {
            get { return this._orderNo; }
            set { this._orderNo = value; }
        }

        /// <summary>
        /// 发票状态
        /// </summary>
        public string status
        {
            // Text holding values such as "0" normal, "2" failed, "3" red-reversed blue invoice
            // and "4" red invoice, per the field's note; compare as strings.
            get { return this._status; }
            set { this._status = value; }
        }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string failCause
        {
            get { return this._failCause; }
            // Read together with status; the failure reason applies to the failed status.
            set { this._failCause = value; }
        }

        /// <summary>
        /// 发票pdf
        /// </summary>
        public string pdfUrl
        {
            get { return this._pdfUrl; }
            set { this._pdfUrl = value; }
        }

        /// <summary>
        /// 发票图片
        /// </summary>
        public string pictureUrl
        {
            get { return this._pictureUrl; }
            set { this._pictureUrl = value; }
        }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode
        {
            get { return this._invoiceCode; }
            set { this._invoiceCode = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNo
        {
            get { return this._invoiceNo; }
            set { this._invoiceNo = value; }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public string taxAmount
        {
            get { return this._taxAmount; }
            // Held as a string like the other amounts, so string order is not numeric order.
            set { this._taxAmount = value; }
        }

        /// <summary>
        /// 收款方名称
        /// </summary>
        public string payerName
        {
            get { return this._payerName; }
            set { this._payerName = value; }
        }

        /// <summary>
        /// 收款方税号
        /// </summary>
        public string payerTaxNo
        {
            get { return this._payerTaxNo; }
            set { this._payerTaxNo = value; }
        }

        /// <summary>
        /// 发票类别
        /// </summary>
        public string invoiceKind
        {
            get { return this._invoiceKind; }
            set { this._invoiceKind = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invoiceDate
        {
            get { return this._invoiceDate; }
            set { this._invoiceDate = value; }
        }

        #endregion
    }
    
    #region 查询电子发票余票（诺诺）

    /// <summary>
    /// Result of the remaining-stock query: a text return code, a description and one NNStock entry
    /// per invoice type.
    /// </summary>
    public class InvoiceStock
    {
        /// <summary>
        /// 返回码
        /// </summary>
        private string _code;

        /// <summary>
        /// 结果描述
        /// </summary>
        private string _describe;

        /// <summary>
        /// 返回结果
        /// </summary>
        private List<NNStock> _result;

        /// <summary>
        /// 返回码
        /// </summary>
        public string code
        {
            get { return this._code; }
            set { this._code = value; }
        }

        /// <summary>
        /// 结果描述
        /// </summary>
        public string describe
        {
            get { return this._describe; }
            set { this._describe = value; }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public List<NNStock> result
        {
            // Null unless assigned; check before iterating over the stock entries.
            get { return this._result; }
            set { this._result = value; }
        }
    }

    /// <summary>
    /// Remaining blank-invoice stock for one invoice type; every value is text and must be parsed
    /// before use.
    /// </summary>
    public class NNStock
    {
        /// <summary>
        /// 票种代码
        /// </summary>
        private string _extensionNumber;

        /// <summary>
        /// 限额（分）
        /// </summary>
        private string _invoiceLine;

        /// <summary>
        /// 剩余可开张数
        /// </summary>
        private string _remainNum;


        /// <summary>
        /// 票种代码
        /// </summary>
        public string extensionNumber
        {
            // Carries the invoice-type code here, not an extension number, even though the member
            // name matches the order field.
            get { return this._extensionNumber; }
            set { this._extensionNumber = value; }
        }

        /// <summary>
        /// 限额（分）
        /// </summary>
        public string invoiceLine
        {
            // Limit in fen per its note, so "1000000" means 10,000.00 yuan; divide by 100 after
            // parsing.
            get { return this._invoiceLine; }
            set { this._invoiceLine = value; }
        }

        /// <summary>
        /// 剩余可开张数
        /// </summary>
        public string remainNum
        {
            // Count of invoices still available, as text; parse it before comparing, because "9"
            // sorts after "10" as a string.
            get { return this._remainNum; }
            set { this._remainNum = value; }
        }
    }

    #endregion

    #region 查询电子发票请求对象

    /// <summary>
    /// 查询电子发票请求对象类（百望）
    /// </summary>
    public class QueryElectricKp
    {
        #region 查询开票请求报文 

        /// <summary>
        /// 发票标号
        /// </summary>
        private List<string> _fpqqlsh;

        /// <summary>
        /// 企业标号
        /// </summary>
        private string _identity;

        #endregion

        #region 属性

        /// <summary>
        /// 发票标号
        /// </summary>
        public List<string> fpqqlsh
        {
            // Null until set; the caller's list is kept by reference.
            get { return this._fpqqlsh; }
            set { this._fpqqlsh = value; }
        }

        /// <summary>
        /// 企业标号
        /// </summary>
        public string identity
        {
            get { return this._identity; }
            set { this._identity = value; }
        }

        #endregion
    }

    /// <summary>
    /// 查询电子发票请求对象类2（百望）
    /// </summary>
    public class QueryElectricKp2
    {
        #region 查询开票请求报文 

        /// <summary>
        /// 发票标号
        /// </summary>
        private List<string> _orderno;

        /// <summary>
        /// 企业标号
        /// </summary>
        private string _identity;

        #endregion

        #region 属性

        /// <summary>
        /// 发票标号
        /// </summary>
        public List<string> orderno
        {
            // Same shape as QueryElectricKp.fpqqlsh, but the member is named orderno; the two
            // request classes are not interchangeable.
            get { return this._orderno; }
            set { this._orderno = value; }
        }

        /// <summary>
        /// 企业标号
        /// </summary>
        public string identity
        {
            get { return this._identity; }
            set { this._identity = value; }
        }

        #endregion
    }

    /// <summary>
    /// 查询电子发票返回对象类（百望）
    /// </summary>
    public class QueryElectricKpResult
    {
        #region 变量

        /// <summary>
        /// 调用结果状态
        /// </summary>
        private string _result;

        /// <summary>
        /// 错误信息
        /// </summary>
        private string _errorMsg;

        /// <summary>
        /// 企业编码
        /// </summary>
        private string _identity;

        /// <summary>
        /// 纳税识别号：new
        /// </summary>
        private string _taxNo;

        /// <summary>
        /// 单据明细
        /// </summary>
        private List<ElectricKp> _list;

        #endregion

        #region 属性

        /// <summary>
        /// 调用结果状态
        /// </summary>
        public string result
        {
            // Call status held as text; read errorMsg alongside it when the call did not succeed.
            get { return this._result; }
            set { this._result = value; }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errorMsg
        {
            get { return this._errorMsg; }
            set { this._errorMsg = value; }
        }

        /// <summary>
        /// 企业编码
        /// </summary>
        public string identity
        {
            get { return this._identity; }
            set { this._identity = value; }
        }

        /// <summary>
        /// 纳税识别号：new
        /// </summary>
        public string taxNo
        {
            get { return this._taxNo; }
            set { this._taxNo = value; }
        }

        /// <summary>
        /// 单据明细
        /// </summary>
        public List<ElectricKp> list
        {
            // Null when no list is assigned; check before enumerating the documents.
            get { return this._list; }
            set { this._list = value; }
        }

        /// <summary>
        /// 1 when the invoice was saved but held for review (待审核) instead of being sent
        /// </summary>
        public int IsCheck { get; set; }

        #endregion
    }

    #endregion
}
