using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using COSystemLib.Base;
using System.Configuration;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Log;
using NuonuoSDK;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

//InvoiceHXBillingNew 航信全电
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Each operation overwrites NNtaxnum, APPKey, APPSecret, elec_ServerIP, access_token and
    /// method before use, so concurrent calls on one instance would overwrite each other's values.
    /// The nested classes are property bags. Json.NET writes their public properties under the
    /// exact lower-case names as JSON keys, so renaming a property changes the wire format the
    /// service receives.
    /// </summary>
    public class InvoiceHXBillingNew
    {
        //航信企业
        public class HXEnterpriseKpOrderNew
        {
            /// <summary>
            /// Request body for issuing one invoice, filled by PostDZFPBillInfoCxfServerKp and
            /// posted to /salescore/lan/invoice.do. Only the public properties are serialized,
            /// never the underscored backing fields. String properties left unset go out as null
            /// and int properties as 0.
            /// </summary>
            private string _buyerAccount;
            private string _buyerAddress;
            private string _buyerName;
            private string _buyerPhone;
            private string _buyerTaxnum;
            private string _checker;
            private string _clerkId;
            private string _payee;
            private string _clerker;
            private string _extensionNum;
            private string _terminalNum;
            private string _notifyPhone;
            private string _notifyEmail;
            /// <summary>
            /// Set from InvType: 3 gives "s", 4 gives "pc", 5 gives "bs", and any other value gives
            /// "p".
            /// </summary>
            private string _invoiceLine;
            private int _invoiceType;
            private string _invoiceCode;
            private string _invoiceNumber;
            /// <summary>
            /// The issuing method sends listFlag, productOilFlag, requestSrc and substituteFlag as
            /// 0.
            /// </summary>
            private int _listFlag;
            private string _listGoodsName;
            /// <summary>
            /// Derived from which contacts are present: -1 for neither, 0 for email only, 1 for
            /// phone only, 2 for both.
            /// </summary>
            private int _notifyType;
            /// <summary>
            /// Carries FPQQLSH. The follow-up query polls with the same value, so the two must
            /// match.
            /// </summary>
            private string _orderNo;
            private int _productOilFlag;
            private string _remark;
            private string _buyerTel;
            private int _requestSrc;
            private string _sellerAccount;
            private string _buyerBank;
            private string _sellerAddress;
            private string _sellerPhone;
            private string _sellerTaxnum;
            private int _substituteFlag;
            private string _billInfoNo;
            private string _projectCode;
            private string _projectName;
            private string _columnFirst;
            private string _departmentId;
            private string _departmentCode;
            private List<HXEnterpriseKpDetailNew> _detail;
            /// <summary>
            /// "0" for ordinary invoices, and "03", "05" or "06" for the three special-business
            /// kinds selected by TDYSNAME.
            /// </summary>
            private string _specificFactor;
            /// <summary>
            /// At most one of these three blocks is filled, because each is chosen by a distinct
            /// TDYSNAME value; the other two stay null in the JSON.
            /// </summary>
            private invoiceBuildingInfo _invoiceBuildingInfo;
            private realPropertyRentInfo _realPropertyRent;
            private realPropertySellInfo _realPropertySell;
            public string buyerAccount { get => _buyerAccount; set => _buyerAccount = value; }
            public string buyerAddress { get => _buyerAddress; set => _buyerAddress = value; }
            public string buyerName { get => _buyerName; set => _buyerName = value; }
            public string buyerPhone { get => _buyerPhone; set => _buyerPhone = value; }
            public string buyerTaxnum { get => _buyerTaxnum; set => _buyerTaxnum = value; }
            public string checker { get => _checker; set => _checker = value; }
            public string clerkId { get => _clerkId; set => _clerkId = value; }
            public string payee { get => _payee; set => _payee = value; }
            public string clerker { get => _clerker; set => _clerker = value; }
            public string extensionNum { get => _extensionNum; set => _extensionNum = value; }
            public string terminalNum { get => _terminalNum; set => _terminalNum = value; }
            public string notifyPhone { get => _notifyPhone; set => _notifyPhone = value; }
            public string notifyEmail { get => _notifyEmail; set => _notifyEmail = value; }
            public string invoiceLine { get => _invoiceLine; set => _invoiceLine = value; }
            public int invoiceType { get => _invoiceType; set => _invoiceType = value; }
            public string invoiceCode { get => _invoiceCode; set => _invoiceCode = value; }
            public string invoiceNumber { get => _invoiceNumber; set => _invoiceNumber = value; }
            public int listFlag { get => _listFlag; set => _listFlag = value; }
            public string listGoodsName { get => _listGoodsName; set => _listGoodsName = value; }
            public int notifyType { get => _notifyType; set => _notifyType = value; }
            public string orderNo { get => _orderNo; set => _orderNo = value; }
            public int productOilFlag { get => _productOilFlag; set => _productOilFlag = value; }
            public string remark { get => _remark; set => _remark = value; }
            public string buyerTel { get => _buyerTel; set => _buyerTel = value; }
            public int requestSrc { get => _requestSrc; set => _requestSrc = value; }
            public string sellerAccount { get => _sellerAccount; set => _sellerAccount = value; }
            public string buyerBank { get => _buyerBank; set => _buyerBank = value; }
            public string sellerAddress { get => _sellerAddress; set => _sellerAddress = value; }
            public string sellerPhone { get => _sellerPhone; set => _sellerPhone = value; }
            public string sellerTaxnum { get => _sellerTaxnum; set => _sellerTaxnum = value; }
            public int substituteFlag { get => _substituteFlag; set => _substituteFlag = value; }
            public string billInfoNo { get => _billInfoNo; set => _billInfoNo = value; }
            public string projectCode { get => _projectCode; set => _projectCode = value; }
            public string projectName { get => _projectName; set => _projectName = value; }
            public string columnFirst { get => _columnFirst; set => _columnFirst = value; }
            public string departmentId { get => _departmentId; set => _departmentId = value; }
            public string departmentCode { get => _departmentCode; set => _departmentCode = value; }
            public List<HXEnterpriseKpDetailNew> detail { get => _detail; set => _detail = value; }
            public string specificFactor { get => _specificFactor; set => _specificFactor = value; }
            public invoiceBuildingInfo invoiceBuildingInfo { get => _invoiceBuildingInfo; set => _invoiceBuildingInfo = value; }
            public realPropertyRentInfo realPropertyRent { get => _realPropertyRent; set => _realPropertyRent = value; }
            public realPropertySellInfo realPropertySell { get => _realPropertySell; set => _realPropertySell = value; }

        }
        public class HXEnterpriseKpDetailNew
        {
            /// <summary>
            /// One invoice line, built from one row of the Charge_Bill_DisplayForDZFP result. For a
            /// red invoice the amounts and the quantity carry a negative sign while goodsPrice
            /// stays positive. taxFreeAmount holds the amount before tax, tax holds the tax, and
            /// taxAmount holds their sum, each rounded to two decimals.
            /// </summary>
            private int _detailIndex;
            private int _detailType;
            private string _specType;
            private string _favouredPolicyName;
            private int _withTaxFlag;
            private decimal _tax;
            private string _favouredPolicyCode;
            private int _favouredPolicyFlag;
            private string _goodsCode;
            private string _goodsName;
            /// <summary>
            /// goodsNum is decimal, so Json.NET writes a zero as 0.0. The HXFlag 1 path strips
            /// exactly the text ,"goodsNum":0.0 from the serialized request, so that step depends
            /// on this type.
            /// </summary>
            private decimal _goodsNum;
            /// <summary>
            /// A string so that it can be sent blank. When set, it is the tax-inclusive line amount
            /// divided by the quantity and rounded to eight decimals, e.g. 100 over 3 gives
            /// "33.33333333".
            /// </summary>
            private string _goodsPrice;
            private string _goodsUnit;
            /// <summary>
            /// A fraction, not a percentage: a TaxRate column of 13 is stored as 0.13.
            /// </summary>
            private decimal _taxrate;
            private decimal _taxFreeAmount;
            private string _deduction;
            private string _zeroRateFlag;
            private string _selfCode;
            private decimal _taxAmount;
            public int detailIndex { get => _detailIndex; set => _detailIndex = value; }
            public int detailType { get => _detailType; set => _detailType = value; }
            public string specType { get => _specType; set => _specType = value; }
            public string favouredPolicyName { get => _favouredPolicyName; set => _favouredPolicyName = value; }
            public int withTaxFlag { get => _withTaxFlag; set => _withTaxFlag = value; }
            public decimal tax { get => _tax; set => _tax = value; }
            public string favouredPolicyCode { get => _favouredPolicyCode; set => _favouredPolicyCode = value; }
            public int favouredPolicyFlag { get => _favouredPolicyFlag; set => _favouredPolicyFlag = value; }
            public string goodsCode { get => _goodsCode; set => _goodsCode = value; }
            public string goodsName { get => _goodsName; set => _goodsName = value; }
            public decimal goodsNum { get => _goodsNum; set => _goodsNum = value; }
            public string goodsPrice { get => _goodsPrice; set => _goodsPrice = value; }
            public string goodsUnit { get => _goodsUnit; set => _goodsUnit = value; }
            public decimal taxrate { get => _taxrate; set => _taxrate = value; }
            public decimal taxFreeAmount { get => _taxFreeAmount; set => _taxFreeAmount = value; }
            public string deduction { get => _deduction; set => _deduction = value; }
            public string zeroRateFlag { get => _zeroRateFlag; set => _zeroRateFlag = value; }
            public string selfCode { get => _selfCode; set => _selfCode = value; }
            public decimal taxAmount { get => _taxAmount; set => _taxAmount = value; }
        }


        //发票不动产建筑服务
        public class invoiceBuildingInfo
        {
            /// <summary>
            /// Filled from TDYS03 split on '|'. Segment 0 is buildingAddress, 1 is detailAddress, 2
            /// is a marker that becomes "1" when it is exactly "Y" and "0" otherwise, 3 is itemName
            /// and 4 is landVatItemNo. TDYS03 therefore needs at least five segments.
            /// </summary>
            private string _buildingAddress;
            private string _detailAddress;
            private string _landVatItemNo;
            private string _itemName;
            private string _crossCityFlag;

            public string buildingAddress { get => _buildingAddress; set => _buildingAddress = value; }
            public string detailAddress { get => _detailAddress; set => _detailAddress = value; }
            public string landVatItemNo { get => _landVatItemNo; set => _landVatItemNo = value; }
            public string itemName { get => _itemName; set => _itemName = value; }
            public string crossCityFlag { get => _crossCityFlag; set => _crossCityFlag = value; }
        }
        //不动产经营租赁服务发票
        public class realPropertyRentInfo
        {
            /// <summary>
            /// Filled from seven TDYS03 segments in order: address, detail address, cross-city
            /// marker, rent start, rent end, certificate and unit. The dates are passed through as
            /// text without reformatting.
            /// </summary>
            private string _realPropertyAddress;
            private string _detailAddress;
            private string _rentStartDate;
            private string _rentEndDate;
            private string _crossCityFlag;
            private string _realPropertyCertificate;
            private string _unit;

            public string realPropertyAddress { get => _realPropertyAddress; set => _realPropertyAddress = value; }
            public string detailAddress { get => _detailAddress; set => _detailAddress = value; }
            public string rentStartDate { get => _rentStartDate; set => _rentStartDate = value; }
            public string rentEndDate { get => _rentEndDate; set => _rentEndDate = value; }
            public string crossCityFlag { get => _crossCityFlag; set => _crossCityFlag = value; }
            public string realPropertyCertificate { get => _realPropertyCertificate; set => _realPropertyCertificate = value; }
            public string unit { get => _unit; set => _unit = value; }
        }
        //不动产销售发票
        public class realPropertySellInfo
        {
            /// <summary>
            /// Filled from seven TDYS03 segments plus price and taxAmount taken from the first
            /// result row only, so with several rows the other rows are not reflected here.
            /// realPropertyContractNumbe is the JSON key exactly as sent.
            /// </summary>
            private string _realPropertyContractNumbe;
            private string _realPropertyAddress;
            private string _detailAddress;
            private string _crossCityFlag;
            private string _incrementTaxNumber;
            private string _price;
            private string _taxAmount;
            private string _realPropertyCertificate;
            private string _unit;

            public string realPropertyContractNumbe { get => _realPropertyContractNumbe; set => _realPropertyContractNumbe = value; }
            public string realPropertyAddress { get => _realPropertyAddress; set => _realPropertyAddress = value; }
            public string detailAddress { get => _detailAddress; set => _detailAddress = value; }
            public string crossCityFlag { get => _crossCityFlag; set => _crossCityFlag = value; }
            public string incrementTaxNumber { get => _incrementTaxNumber; set => _incrementTaxNumber = value; }
            public string price { get => _price; set => _price = value; }
            public string taxAmount { get => _taxAmount; set => _taxAmount = value; }
            public string realPropertyCertificate { get => _realPropertyCertificate; set => _realPropertyCertificate = value; }
            public string unit { get => _unit; set => _unit = value; }
        }


        //红字明细
        public class RedDetailList
        {
            /// <summary>
            /// Unlike HXEnterpriseKpDetailNew, the amounts and rate here are strings, and the two
            /// flags are booleans, which Json.NET writes as true or false.
            /// </summary>
            private bool _favouredPolicyFlag;
            private string _goodsCode;
            private string _goodsCodeAbb;
            private string _goodsName;
            private string _specType;
            private string _taxAmount;
            private string _taxExcludedAmount;
            private string _taxRate;
            private string _unit;
            private bool _withTaxFlag;

            public bool favouredPolicyFlag { get => _favouredPolicyFlag; set => _favouredPolicyFlag = value; }
            public string goodsCode { get => _goodsCode; set => _goodsCode = value; }
            public string goodsCodeAbb { get => _goodsCodeAbb; set => _goodsCodeAbb = value; }
            public string goodsName { get => _goodsName; set => _goodsName = value; }
            public string specType { get => _specType; set => _specType = value; }
            public string taxAmount { get => _taxAmount; set => _taxAmount = value; }
            public string taxExcludedAmount { get => _taxExcludedAmount; set => _taxExcludedAmount = value; }
            public string taxRate { get => _taxRate; set => _taxRate = value; }
            public string unit { get => _unit; set => _unit = value; }
            public bool withTaxFlag { get => _withTaxFlag; set => _withTaxFlag = value; }
        }


        /// <summary>
        /// Serialized as {"identity":...,"order":{...}}, pairing an identity string with an
        /// invoice_red_apply order.
        /// </summary>
        public class red_apply
        {
            private string _identity;
            private invoice_red_apply _order;

            public string identity { get => _identity; set => _identity = value; }
            public invoice_red_apply order { get => _order; set => _order = value; }
        }
        /// <summary>
        /// Same wrapper shape as red_apply, but the order is a query_apply holding a bill number
        /// and a seller tax number.
        /// </summary>
        public class query_red_apply
        {
            private string _identity;
            private query_apply _order;

            public string identity { get => _identity; set => _identity = value; }
            public query_apply order { get => _order; set => _order = value; }
        }

        //红字
        public class query_apply
        {
            private string _billNo;
            private string _sellerTaxNo;

            public string billNo { get => _billNo; set => _billNo = value; }
            public string sellerTaxNo { get => _sellerTaxNo; set => _sellerTaxNo = value; }
        }
        /// <summary>
        /// Identifies the original invoice by oriInvoiceCode and oriInvoiceNumber and lists its
        /// lines in invoiceRedApplyDetails; productOilFlag is a string here, unlike the int in the
        /// issue request.
        /// </summary>
        public class invoice_red_apply
        {
            private string _invoiceLine;
            private string _billNo;
            private string _oriInvoiceCode;
            private string _oriInvoiceNumber;
            private string _billTime;
            private string _sellerTaxNo;
            private string _buyerTaxNo;
            private string _buyerName;
            private string _productOilFlag;
            private List<RedDetailList> _invoiceRedApplyDetails;

            public string invoiceLine { get => _invoiceLine; set => _invoiceLine = value; }
            public string billNo { get => _billNo; set => _billNo = value; }
            public string oriInvoiceCode { get => _oriInvoiceCode; set => _oriInvoiceCode = value; }
            public string oriInvoiceNumber { get => _oriInvoiceNumber; set => _oriInvoiceNumber = value; }
            public string billTime { get => _billTime; set => _billTime = value; }
            public string sellerTaxNo { get => _sellerTaxNo; set => _sellerTaxNo = value; }
            public string buyerTaxNo { get => _buyerTaxNo; set => _buyerTaxNo = value; }
            public string buyerName { get => _buyerName; set => _buyerName = value; }
            public string productOilFlag { get => _productOilFlag; set => _productOilFlag = value; }
            public List<RedDetailList> invoiceRedApplyDetails { get => _invoiceRedApplyDetails; set => _invoiceRedApplyDetails = value; }
        }




        /// <summary>
        /// Response shape with a string status and message and a QueryApplyData payload holding the
        /// bill number, bill info number, status and message.
        /// </summary>
        public class QueryResponseObj
        {


            private string _status;
            private string _message;
            private QueryApplyData _data;

            public string status { get => _status; set => _status = value; }
            public string message { get => _message; set => _message = value; }
            public QueryApplyData data { get => _data; set => _data = value; }
        }

        /// <summary>
        /// Response of the cancellation call in CancelInvoice. Only code and describe are read:
        /// code "200" counts as success, and otherwise describe is returned as the error text.
        /// </summary>
        public class NNCanceKpResult
        {
            private string _code;
            private string _describe;
            private NNinvoiceId _result;

            public string code { get => _code; set => _code = value; }
            public string describe { get => _describe; set => _describe = value; }
            public NNinvoiceId result { get => _result; set => _result = value; }
        }


        public class NNinvoiceId
        {
            private string _invoiceId;

            public string invoiceId { get => _invoiceId; set => _invoiceId = value; }
        }


        public class QueryApplyData
        {
            private string _billNo;
            private string _billInfoNo;
            private string _billStatus;
            private string _billMessage;

            public string billNo { get => _billNo; set => _billNo = value; }
            public string billInfoNo { get => _billInfoNo; set => _billInfoNo = value; }
            public string billStatus { get => _billStatus; set => _billStatus = value; }
            public string billMessage { get => _billMessage; set => _billMessage = value; }
        }

        //发票查询
        public class HXQueryElectricKpNew
        {
            /// <summary>
            /// Query body for /salescore/lan/query-invoice.do. orderNo is a list, but every caller
            /// here sends a single-element list with one order number, and returnInvoiceDetailFlag
            /// is set to true wherever this type is built.
            /// </summary>
            private List<String> _orderNo;
            private String _sellerTaxnum;
            private Boolean _returnInvoiceDetailFlag;

            public List<string> orderNo { get => _orderNo; set => _orderNo = value; }
            public string sellerTaxnum { get => _sellerTaxnum; set => _sellerTaxnum = value; }
            public bool returnInvoiceDetailFlag { get => _returnInvoiceDetailFlag; set => _returnInvoiceDetailFlag = value; }
        }

        /// <summary>
        /// Alternative query body used by FastInvoiceRed when CompanyID is 262. It looks the
        /// invoice up by billId instead of an order number, with invoiceType sent as the string
        /// "2".
        /// </summary>
        public class HXQueryElectricKpNew2{
            private string _sellerTaxnum;
            private string _billId;
            private string _invoiceType;

            public string sellerTaxnum { get => _sellerTaxnum; set => _sellerTaxnum = value; }
            public string billId { get => _billId; set => _billId = value; }
            public string invoiceType { get => _invoiceType; set => _invoiceType = value; }
        }
        //发票红字确认单申请接口
        public class invoice_redConfirmApply
        {
            /// <summary>
            /// Body for /salescore/lan/redConfirm/apply.do. The original invoice is identified
            /// either by blueInvoiceNumber alone, for a 20-character YFPHM, or by blueInvoiceNo
            /// plus blueInvoiceCode; the other fields are sent empty. applySource is sent as 0.
            /// </summary>
            private string _billId;
            private string _blueInvoiceLine;
            private int _applySource;
            private string _blueInvoiceNumber;
            private string _blueInvoiceNo;
            private string _blueInvoiceCode;
            private string _taxNum;

            private string _sellerTaxnum;
            private string _sellerName;
            private string _buyerTaxnum;
            private string _buyerName;
            private string _redReason;
            private string _extensionNum;
            public string billId { get => _billId; set => _billId = value; }
            public string blueInvoiceLine { get => _blueInvoiceLine; set => _blueInvoiceLine = value; }
            public int applySource { get => _applySource; set => _applySource = value; }
            public string blueInvoiceNumber { get => _blueInvoiceNumber; set => _blueInvoiceNumber = value; }
            public string blueInvoiceNo { get => _blueInvoiceNo; set => _blueInvoiceNo = value; }
            public string blueInvoiceCode { get => _blueInvoiceCode; set => _blueInvoiceCode = value; }
            public string taxNum { get => _taxNum; set => _taxNum = value; }

            public string sellerTaxnum { get => _sellerTaxnum; set => _sellerTaxnum = value; }
            public string sellerName { get => _sellerName; set => _sellerName = value; }
            public string buyerTaxnum { get => _buyerTaxnum; set => _buyerTaxnum = value; }
            public string buyerName { get => _buyerName; set => _buyerName = value; }
            public string redReason { get => _redReason; set => _redReason = value; }
            public string extensionNum { get => _extensionNum; set => _extensionNum = value; }
        }

        /// <summary>
        /// Response shape with returnCode, message and a data field kept as a raw string.
        /// </summary>
        public class invoice_red_applyResult
        {
            private string _returnCode;
            private string _message;
            private string _data;

            public string returnCode { get => _returnCode; set => _returnCode = value; }
            public string message { get => _message; set => _message = value; }
            public string data { get => _data; set => _data = value; }
        }



        //发票快速开具接口
        public class invoice_fastInvoiceRed
        {
            /// <summary>
            /// Body for /salescore/lan/fastRepeatedRedSingle.do. billNo and billUuid come from the
            /// original invoice's Bill_BillUsed row, where the red-confirmation refresh stored
            /// them. fastRedType is always set to 1.
            /// </summary>
            private string _orderNo;
            private string _sellerTaxnum;
            private string _invoiceCode;
            private string _invoiceNumber;

            private int _fastRedType;

            private string _invoiceId;
            private string _billNo;
            private string _billUuid;
            private string _invoiceLine;
            private string _billId;


            public string orderNo { get => _orderNo; set => _orderNo = value; }
            public string sellerTaxnum { get => _sellerTaxnum; set => _sellerTaxnum = value; }
            public string invoiceCode { get => _invoiceCode; set => _invoiceCode = value; }
            public string invoiceNumber { get => _invoiceNumber; set => _invoiceNumber = value; }
            public int fastRedType { get => _fastRedType; set => _fastRedType = value; }
            public string invoiceId { get => _invoiceId; set => _invoiceId = value; }
            public string billNo { get => _billNo; set => _billNo = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
            public string invoiceLine { get => _invoiceLine; set => _invoiceLine = value; }
            public string billId { get => _billId; set => _billId = value; }
        }

        /// <summary>
        /// Fast red response after the encrypted data has been decrypted and inlined.
        /// data.redOrderNo becomes the order number used for polling and replaces OrderNo on
        /// Bill_DzBillInfo.
        /// </summary>
        public class invoice_fastInvoiceRedResult
        {
            private string _code;
            private string _message;
            private fastInvoiceRedResult _data;

            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
            public fastInvoiceRedResult data { get => _data; set => _data = value; }
        }
        public class fastInvoiceRedResult
        {
            private string _billNo;
            private string _billUuid;
            private string _redOrderNo;
            private string _billId;

            public string billNo { get => _billNo; set => _billNo = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
            public string redOrderNo { get => _redOrderNo; set => _redOrderNo = value; }//单据流水号
            public string billId { get => _billId; set => _billId = value; }
        }

        /// <summary>
        /// Response of /salescore/lan/redConfirm/query.do. data is a list, and
        /// PostDZFPRedConfirmRefresh reads only its first element.
        /// </summary>
        public class invoice_redConfirmResult
        {
            private string _code;
            private string _message;
            private List<redConfirmResult> _data;

            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
            public List<redConfirmResult> data { get => _data; set => _data = value; }
        }
        /// <summary>
        /// Both statuses are strings. PostDZFPRedConfirmRefresh treats billStatus "-1" and "05" to
        /// "09" as failed, "00", "02", "03", "15" and "16" as waiting or blocked, and "01" or "04"
        /// with openStatus "2" as still reversing.
        /// </summary>
        public class redConfirmResult
        {
            private string _billNo;
            private string _billUuid;
            private string _billStatus;
            private string _redOrderNo;
            private string _openStatus;

            public string billNo { get => _billNo; set => _billNo = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
            public string billStatus { get => _billStatus; set => _billStatus = value; }
            public string redOrderNo { get => _redOrderNo; set => _redOrderNo = value; }
            public string openStatus { get => _openStatus; set => _openStatus = value; }
        }
        /// <summary>
        /// billId carries the bill number created when the application was filed, taxNum the seller
        /// tax number, and applySource is 0.
        /// </summary>
        public class invoice_redConfirmQuery
        {
            private int _applySource;
            private string _billId;
            private string _taxNum;
            public int applySource { get => _applySource; set => _applySource = value; }
            public string billId { get => _billId; set => _billId = value; }
            public string taxNum { get => _taxNum; set => _taxNum = value; }
        }
        //查询红字信息申请单接口(红字+红冲)
        public class invoice_red_query
        {
            /// <summary>
            /// Red-letter query parameters, all strings: order number, seller tax number, invoice
            /// kind and a start and end time.
            /// </summary>
            private string _orderNo;
            private string _sellerTaxNo;
            private string _invoiceKind;
            private string _startTime;
            private string _endTime;

            public string orderNo { get => _orderNo; set => _orderNo = value; }
            public string sellerTaxNo { get => _sellerTaxNo; set => _sellerTaxNo = value; }
            public string invoiceKind { get => _invoiceKind; set => _invoiceKind = value; }
            public string startTime { get => _startTime; set => _startTime = value; }
            public string endTime { get => _endTime; set => _endTime = value; }
        }

        /// <summary>
        /// Red-letter query result: a returnCode, a message and a list of per-order entries, each
        /// with request number, notice number, kind, status and message.
        /// </summary>
        public class invoice_red_queryResult
        {
            private string _returnCode;
            private string _message;
            private List<redqueryResultList> _data;

            public string returnCode { get => _returnCode; set => _returnCode = value; }
            public string message { get => _message; set => _message = value; }
            public List<redqueryResultList> data { get => _data; set => _data = value; }
        }

        public class redqueryResultList
        {
            private string _orderNo;
            private string _requestNum;
            private string _redNoticeNum;
            private string _invoiceKind;
            private string _status;
            private string _message;

            public string orderNo { get => _orderNo; set => _orderNo = value; }
            public string requestNum { get => _requestNum; set => _requestNum = value; }
            public string redNoticeNum { get => _redNoticeNum; set => _redNoticeNum = value; }
            public string invoiceKind { get => _invoiceKind; set => _invoiceKind = value; }
            public string status { get => _status; set => _status = value; }
            public string message { get => _message; set => _message = value; }
        }

        //红字发票信息表下载请求参数
        public class invoice_red_load
        {
            /// <summary>
            /// Download filter for red-letter forms by tax code, kind, notice number, buyer tax
            /// number and time window, all as strings.
            /// </summary>
            private string _taxCode;
            private string _invoiceKind;
            private string _redNoticeNum;
            private string _buyerTaxNo;
            private string _startTime;
            private string _endTime;

            public string taxCode { get => _taxCode; set => _taxCode = value; }
            public string invoiceKind { get => _invoiceKind; set => _invoiceKind = value; }
            public string redNoticeNum { get => _redNoticeNum; set => _redNoticeNum = value; }
            public string buyerTaxNo { get => _buyerTaxNo; set => _buyerTaxNo = value; }
            public string startTime { get => _startTime; set => _startTime = value; }
            public string endTime { get => _endTime; set => _endTime = value; }
        }

        /// <summary>
        /// Download response whose data is kept as a raw string.
        /// </summary>
        public class invoice_red_loadResult
        {
            private string _returnCode;
            private string _message;
            private string _data;

            public string returnCode { get => _returnCode; set => _returnCode = value; }
            public string message { get => _message; set => _message = value; }
            public string data { get => _data; set => _data = value; }
        }

        /// <summary>
        /// Body for /salescore/lan/red-apply-down, sent by RedRefreshLoad with identity "0", the
        /// billUuid from the application, and a yyyy-MM-dd window running from 59 days back to
        /// today.
        /// </summary>
        public class invoice_redConfirmRefresh
        {
            private string _identity;
            private string _billUuid;
            private string _startTime;
            private string _endTime;

            public string identity { get => _identity; set => _identity = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
            public string startTime { get => _startTime; set => _startTime = value; }
            public string endTime { get => _endTime; set => _endTime = value; }
        }

        /// <summary>
        /// Refresh response; result stays a raw string for the caller to read.
        /// </summary>
        public class invoice_redConfirmRefreshResult
        {
            private string _code;
            private string _describe;
            private string _result;

            public string code { get => _code; set => _code = value; }
            public string describe { get => _describe; set => _describe = value; }
            public string result { get => _result; set => _result = value; }
        }

        //融合平台--红字信息表校验
        public class invoice_redConfirmVerify
        {
            /// <summary>
            /// Verification body: identity, tax code, billUuid and a confirmAgreement value, all
            /// strings.
            /// </summary>
            private string _identity;
            private string _taxCode;
            private string _billUuid;
            private string _confirmAgreement;
            public string identity { get => _identity; set => _identity = value; }
            public string taxCode { get => _taxCode; set => _taxCode = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
            public string confirmAgreement { get => _confirmAgreement; set => _confirmAgreement = value; }
        }
        //融合平台--红字信息表做废
        public class invoice_redConfirmCancel
        {
            /// <summary>
            /// Cancellation body for a red-letter form, addressed by tax code and billUuid.
            /// </summary>
            private string _identity;
            private string _taxCode;
            private string _billUuid;

            public string identity { get => _identity; set => _identity = value; }
            public string taxCode { get => _taxCode; set => _taxCode = value; }
            public string billUuid { get => _billUuid; set => _billUuid = value; }
        }


        /// <summary>
        /// Invoice query result returned by the query and issuing methods. Success means code "200"
        /// plus a non-empty data[0].invoiceNumber. Code "-999" is created locally, not by the
        /// service, when a response lacks the text invoiceNumber.
        /// </summary>
        public class HXQueryElectricKpResult//定义一个输出值的验证
        {
            private string _code;
            private string _message;
            private List<HXElectricKp> _data;
            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
            public List<HXElectricKp> data { get => _data; set => _data = value; }
        }

        /// <summary>
        /// One queried invoice. status is numeric, while code and number are strings. FPCFDZDZPT
        /// returns pdfUrl from the first entry.
        /// </summary>
        public class HXElectricKp
        {
            private string _invoiceId;
            private string _orderNo;
            private int _status;
            private string _errorMessage;
            private string _pdfUrl;
            private string _imageUrl;
            private string _invoiceCode;
            private string _invoiceNumber;


            public string invoiceId { get => _invoiceId; set => _invoiceId = value; }
            public string orderNo { get => _orderNo; set => _orderNo = value; }
            public int status { get => _status; set => _status = value; }
            public string errorMessage { get => _errorMessage; set => _errorMessage = value; }
            public string pdfUrl { get => _pdfUrl; set => _pdfUrl = value; }
            public string imageUrl { get => _imageUrl; set => _imageUrl = value; }
            public string invoiceCode { get => _invoiceCode; set => _invoiceCode = value; }
            public string invoiceNumber { get => _invoiceNumber; set => _invoiceNumber = value; }
        }


        /// <summary>
        /// Acknowledgement of the issue request. Only code and message are mapped; by default
        /// Json.NET skips any other response fields.
        /// </summary>
        public class HXEnterpriseKpResult//定义一个返回值验证
        {
            private string _code;
            private string _message;
            public string code { get => _code; set => _code = value; }
            public string message { get => _message; set => _message = value; }
        }


        /// <summary>
        /// Buyer data set by the constructors and copied into requests: CustomerTaxCode goes to
        /// buyerTaxnum, CustomerAddressPhone to buyerAddress and CustomerBankAccount to buyerBank.
        /// </summary>
        public string CustomerTaxCode;
        public string CustomerAddressPhone;
        public string CustomerBankAccount;
        /// <summary>
        /// When non-empty, this becomes the invoice remark in place of the remark built from the
        /// row templates.
        /// </summary>
        public string BillRemark;
        /// <summary>
        /// May hold an email address. Issuing moves any value containing '@' into Email and clears
        /// this field.
        /// </summary>
        public string MobilePhone;
        /// <summary>
        /// Identify the original invoice when reversing. A non-empty YFPHM makes issuing negate
        /// positive row amounts, which turns the request into a red invoice.
        /// </summary>
        public string YFPHM;
        public string YFPDM;
        /// <summary>
        /// Drawer, checker and payee names. Empty or null values fall back to the login name, the
        /// settings name or "admin".
        /// </summary>
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        private static ILogger dbLog = new DBLogger();//2016-06-30 日志收集
        /// <summary>
        /// Decrypted once from app settings when the type initializes; a missing ConnectionString
        /// key makes that initialization fail.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        private SqlConnection conn = new SqlConnection(ConnectionString);
        /// <summary>
        /// Starts empty. Issuing overwrites it with MobilePhone when that value contains '@'.
        /// </summary>
        public string Email = "";
        /// <summary>
        /// Appended to the exception text thrown when issuing fails.
        /// </summary>
        public string skMessage = "";
        private string APPKey = string.Empty;
        private string APPSecret = string.Empty;
        private string elec_ServerIP = string.Empty;
        private string access_token = string.Empty;
        /// <summary>
        /// Path appended to elec_ServerIP for the next post. CancelInvoice, redConfirmQuery and
        /// RedRefreshLoad declare a local variable of the same name instead, so they leave this
        /// field unchanged.
        /// </summary>
        private string method = string.Empty;
        /// <summary>
        /// A Guid in its 32-character no-dash form; Substring(0, 32) keeps it whole. It is fixed
        /// for the instance and passed only to the NuonuoSDK cancellation call.
        /// </summary>
        private string senid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);//发送唯一标识 最长位32位
        /// <summary>
        /// unitMethod has no parameter fallback for this value, so it must be copied from the
        /// settings first or unitMethod throws.
        /// </summary>
        private string NNtaxnum = string.Empty;
        /// <summary>
        /// Read once for the whole type. In this class it acts only as a switch: when non-empty,
        /// requests are encrypted and responses decrypted, but the cipher key used is APPSecret.
        /// </summary>
        private static string AesKey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035200605", "7"));
        
        private static PublicTools t = new PublicTools();
        /// <summary>
        /// Sets the customer fields to empty strings so that later calls such as
        /// MobilePhone.Contains see text rather than null. The drawer, checker and payee names stay
        /// null and fall back to other names during issuing.
        /// </summary>
        public InvoiceHXBillingNew()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
            skMessage = new SystemParamValue().getParamValue("3035200655", "1");
        }

        /// <summary>
        /// Remark must not be null, since Replace is called on it. Spaces, tabs and line breaks are
        /// removed, so "a b\nc" becomes "abc".
        /// </summary>
        public InvoiceHXBillingNew(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = (Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", ""));//去掉扩展字段空格换行
            YFPHM = "";
            YFPDM = "";

            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;

            MobilePhone = mobilePhone;
            skMessage = new SystemParamValue().getParamValue("3035200655", "1");
        }

        /// <summary>
        /// Same as the previous constructor, and also sets Email, which issuing uses to choose
        /// notifyType.
        /// </summary>
        public InvoiceHXBillingNew(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone,string email)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = (Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", ""));//去掉扩展字段空格换行
            YFPHM = "";
            YFPDM = "";

            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;

            MobilePhone = mobilePhone;
            Email = email;
            skMessage = new SystemParamValue().getParamValue("3035200655", "1");
        }

        /// <summary>
        /// Supplies the original invoice's number and code for red-letter work. It leaves skMessage
        /// empty and the drawer, checker and payee names null, so issuing uses their fallbacks.
        /// </summary>
        public InvoiceHXBillingNew(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;

            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;

            BillRemark = "";
            MobilePhone = "";
        }



        /// <summary>
        /// Builds the print verification string. The payload "01!code!number!fund" goes to
        /// AES.EncryptAesToHex with the settings AppKey, and then to RSAConverter.EncryptPublic
        /// with the embedded public key. The result is returned as "taxNo!cipher!01". For code
        /// 1234, number 5678 and fund 100.5 the payload is "01!1234!5678!100.5". No unitMethod call
        /// is made.
        /// </summary>
        public string PrintInfo(string billUsedID)// 验票 AES加密
        {
            HouseTaxInfo housetax = new HouseTaxInfo();
            housetax = t.GetHouseTaxSetting(billUsedID);
            string key = housetax.AppKey;
            string TaxNo = housetax.TaxNo;
            string BillCode = housetax.BillCode; 
            String BillNum = housetax.BillNum;
            String BillFund = housetax.BillFund.ToString();

            dbLog.LogMessage("发票打印申请请求:01!" + BillCode + "!" + BillNum + "!" + BillFund);
            t.InsertSystemLog("发票打印申请请求:01!" + BillCode + "!" + BillNum + "!" + BillFund);

            string Data = "01!" + BillCode + "!" + BillNum + "!" + BillFund;
            string Hex16data = AES.EncryptAesToHex(Data, key);
            string customkey = RSAConverter.EncryptPublic(Hex16data, "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQClj0t1b+O5Cq06d0yp4qZHM3OhNSmoaArC6qAhehT/DB23F/CCUSFrQCjADhOvCq+xu4JcNGQ1kpjhKVNb642QPlSDJ04QM/+3mKcu/WKLDZ+3zQYvNY41pcjTyxtUT9ixaBx8OQQfOp+qiAYYBtE9T6WRLCrl1YN0drpDvFylyQIDAQAB");
            string strReturn = TaxNo + "!" + customkey + "!01";
            return strReturn; //返回税号//hex16格式secretKey数据//加密方式分区码
        }

        /// <summary>
        /// 设置请求验票的相关参数
        /// </summary>
        public void unitMethod()
        {
            // This local t shadows the static PublicTools field inside the method. A value is
            // fetched only while still empty, so values copied from HouseTaxInfo take precedence:
            // parameter 6 fills APPKey, 7 fills APPSecret and 5 fills elec_ServerIP.
            SystemParamValue t = new SystemParamValue();
            //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore
            //http://IP:port/cloud开具发票使用该地址，项目名固定cloud
            if (string.IsNullOrEmpty(APPKey))
            {
                APPKey = t.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(APPSecret))
            {
                APPSecret = t.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(elec_ServerIP))
            {
                elec_ServerIP = t.getParamValue("3035200605", "5");
            }
            // Checked after the fallback, so it throws only when neither the settings nor the
            // parameter supply a URL.
            if (string.IsNullOrEmpty(elec_ServerIP))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            // No parameter fallback exists for the tax number; callers must set NNtaxnum
            // beforehand.
            if (string.IsNullOrEmpty(NNtaxnum))
            {
                throw new Exception("未设置税控电子开票开票税号NNtaxnum");
            }
        }

        /// <summary>
        /// Queries one invoice by FPQQLSH, with settings loaded from the used-bill ID. Returns the
        /// first entry's PDF link, or an empty string while the response has no invoice number. Any
        /// failure is rethrown as a new Exception carrying only the message.
        /// </summary>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            string strPDFURL = "";
            try
            {
                HouseTaxInfo housetax = new HouseTaxInfo();
                housetax = t.GetHouseTaxSetting(BillUsedID);
                NNtaxnum = housetax.TaxNo;
                access_token = housetax.Token;
                APPKey = housetax.AppID;
                APPSecret = housetax.AppKey;
                elec_ServerIP = housetax.dzfpURL;
                unitMethod();
                HXQueryElectricKpResult ret = new HXQueryElectricKpResult();
                string CfdPath = string.Empty;
                string index = string.Empty;
                HXQueryElectricKpNew hxReq = new HXQueryElectricKpNew();

                // The query takes a list, but only this one order number is sent.
                List<String> orders = new List<string>();
                orders.Add(FPQQLSH);
                hxReq.orderNo = orders;
                hxReq.returnInvoiceDetailFlag = true;
                hxReq.sellerTaxnum = NNtaxnum;

                method = "/salescore/lan/query-invoice.do";

                //发送报文
                CfdPath = JsonConvert.SerializeObject(hxReq);//源格式
                dbLog.LogMessage("航信全电开票请求-加密前:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                t.InsertSystemLog("航信全电开票请求-加密前:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                // With AesKey set, the plain JSON is encrypted with APPSecret and wrapped in an
                // envelope. requestTime is the local time to the second and requestId the same to
                // the millisecond.
                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(CfdPath, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    CfdPath = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";

                    dbLog.LogMessage("航信全电开票请求-加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                    t.InsertSystemLog("航信全电开票请求-加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                }

                // DoPostJson returns the response body as text.
                index = COSystemLib.Base.DoHttpPost.DoPostJson(CfdPath, elec_ServerIP + method);
                if (AesKey != "")
                {
                    dbLog.LogMessage("航信全电开票返回:" + index);
                    t.InsertSystemLog("航信全电开票返回:" + index);
                    JObject jo = JObject.Parse(index);
                    // Concatenating with an empty string turns the JToken into text, and gives
                    // empty text when data is absent, so such a response skips decryption.
                    string jiemi = jo["data"]+"";
                    if (jiemi != null && jiemi != "")
                    {
                        string mingwen = AESDecrypt(jiemi, APPSecret);
                        // A decrypted JSON array is kept as is. Anything else loses one character
                        // from each end, e.g. the quoted text "\"X\"" becomes X, so it must be at
                        // least two characters long.
                        if (mingwen.StartsWith("["))
                        {
                            jo["data"] = mingwen;
                        }
                        else
                        {
                            mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                            jo["data"] = mingwen;
                        }
                    }
                    // Assigning a string to jo["data"] makes it a JSON string, so the array comes
                    // back quoted and escaped; this Replace chain undoes that. E.g.
                    // {"data":"[{\"orderNo\":\"A\"}]"} becomes {"data":[{"orderNo":"A"}]}. Every
                    // backslash in the whole text is removed, not only these escapes.
                    index = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                }
                dbLog.LogMessage("航信全电开票返回:" + index);
                t.InsertSystemLog("航信全电开票返回:" + index);
                // The text invoiceNumber appearing anywhere in the response is the test that the
                // invoice exists. Without it, a local "-999" result tells the user to query again
                // later.
                if (index.Contains("invoiceNumber"))
                {
                    ret = JsonConvert.DeserializeObject<HXQueryElectricKpResult>(index);
                }
                else
                {
                    ret.code = "-999";
                    ret.message = "税控系统开票中，请稍后再查询，若长时间开票中请联系税控系统处理";
                }
                // Only the first data entry is read, matching the single order number sent.
                if (ret.code == "200" && PublicFuction.CNullToStr(ret.data[0].invoiceNumber) != "") //新1.开票成功
                {
                    strPDFURL = ret.data[0].pdfUrl;
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying the original message.
                throw new Exception(ex.Message);
            }
            return strPDFURL;
        }

        /// <summary>
        /// 删除SessionID数据
        /// </summary>
        /// <param name="SessionID"></param>
        public void DeleteSessionID(string SessionID)
        {
            // Deletes the Wygl_Charge_PaymentHelp rows stored under this session ID; CNullToStr
            // turns a null ID into empty text first.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string sqlstr = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            COSystemLib.DataSource.Execute(sqlstr, parameterlist);
        }


        /// <summary>
        /// 保存Token
        /// </summary>
        /// <param name="token"></param>
        public void SaveToken(string token)
        {
            // Writes the token to the Wygl_System_TaxSetting row whose TaxNo equals the current
            // NNtaxnum, so an earlier call must have loaded settings into that field.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@Token", SqlDbType.VarChar, 0, token);
            parameterlist.addParameter("@TaxNo", SqlDbType.VarChar, 100, NNtaxnum);
            string sqlstr = "update  Wygl_System_TaxSetting set Token=@Token where TaxNo=@TaxNo";
            COSystemLib.DataSource.Execute(sqlstr, parameterlist);
        }

        /// <summary>
        /// 操作失败开票记录
        /// </summary>
        /// <param name="DzID"></param>
        /// <param name="DBID"></param>
        /// <param name="remark"></param>
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            // Marks a pending electronic bill as failed, but only if its Bill_DzBillInfo row still
            // has an empty Fpqqlsh. That row is set to IsBill 2 with the remark, and payment and
            // prepayment rows pointing at it get DzID 0. The pending save in
            // PostDZFPBillInfoCxfServerKp writes an empty Fpqqlsh, which makes its row match here.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@remark", SqlDbType.VarChar, 0, remark);
            string sqlstr = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            sqlstr += " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID;
            sqlstr += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sqlstr += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sqlstr += " end ";
            // A DBID above 1 runs the statement on that sub-database's decrypted connection
            // string; 0 or 1 uses the default connection.
            if (DBID > 1)
            {
                string connstr = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connstr));
                COSystemLib.DataSource.Execute(conn, sqlstr, parameterlist);
            }
            else
            {
                COSystemLib.DataSource.Execute(sqlstr, parameterlist);
            }
        }

        /// <summary>
        /// Cancels an issued invoice through the NuonuoSDK synchronous call, sending the stored
        /// Fpqqlsh as invoiceId plus the bill number and code. Returns "200" on success, otherwise
        /// the service's describe text or the exception message. Settings loading and unitMethod
        /// run outside the try, so their exceptions reach the caller.
        /// </summary>
        public string CancelInvoice(long BillUsedID)
        {
            string strReturn = string.Empty;
            NNCanceKpResult ret = new NNCanceKpResult();
            HouseTaxInfo housetax = new HouseTaxInfo();
            housetax = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = housetax.TaxNo;
            access_token = housetax.Token;
            APPKey = housetax.AppID;
            APPSecret = housetax.AppKey;
            elec_ServerIP = housetax.dzfpURL;
            unitMethod();
            try
            {
                // This local variable hides the shared method field, which keeps its previous
                // value.
                string method = "nuonuo.electronInvoice.invoiceCancellation";
                string paramJson = "{\"invoiceId\": \"" + housetax.Fpqqlsh + "\",\"invoiceNo\": \"" + housetax.BillNum + "\",\"invoiceCode\": \"" + housetax.BillCode + "\"}";
                dbLog.LogMessage("发票作废申请请求:" + elec_ServerIP + "?order=" + paramJson);
                t.InsertSystemLog("发票作废申请请求:" + elec_ServerIP + "?order=" + paramJson);
                strReturn = NuonuoSDK.NNOpenSDK.sendPostSyncRequest(elec_ServerIP, senid, APPKey, APPSecret, access_token, NNtaxnum, method,
                              paramJson);
                dbLog.LogMessage("发票作废返回请求:" + strReturn);
                t.InsertSystemLog("发票作废返回请求:" + strReturn);

                ret = JsonConvert.DeserializeObject<NNCanceKpResult>(strReturn);
            }
            catch (Exception ex)
            {
                // A failure before or during deserialization leaves code null, so this message is
                // what gets returned.
                ret.describe = ex.Message;
            }
            if (ret.code == "200")
            {
                return "200";
            }
            else
            {
                return ret.describe;
            }
        }

        /// <summary>
        /// 发票查询
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="identity"></param>
        /// <param name="fpqqlsh"></param>
        /// <param name="FPQQLSH"></param>
        /// <param name="DzID"></param>
        public HXQueryElectricKpResult QueryElectricKp(string paymentIDs, string preIDs, string identity, string fpqqlsh, string FPQQLSH, long DzID)
        {
            // Queries one invoice by FPQQLSH and returns the parsed result, or a local "-999"
            // result when the response has no invoiceNumber. Settings come from paymentIDs when
            // given, otherwise from preIDs. Encryption and response unwrapping follow the same
            // steps as FPCFDZDZPT.
            try
            {
                HouseTaxInfo housetax = new HouseTaxInfo();
                // CNullToStr treats null like empty, so a null paymentIDs also selects the
                // prepayment lookup.
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    housetax = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    housetax = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = housetax.TaxNo;
                access_token = housetax.Token;
                APPKey = housetax.AppID;
                APPSecret = housetax.AppKey;
                elec_ServerIP = housetax.dzfpURL;
                unitMethod();
                HXQueryElectricKpResult ret = new HXQueryElectricKpResult();
                string CfdPath = string.Empty;
                string index = string.Empty;
                HXQueryElectricKpNew hxReq = new HXQueryElectricKpNew();

                List<String> orders = new List<string>();
                orders.Add(FPQQLSH);
                hxReq.orderNo = orders;
                hxReq.returnInvoiceDetailFlag = true;
                hxReq.sellerTaxnum = NNtaxnum;

                method = "/salescore/lan/query-invoice.do";

                //发送报文
                CfdPath = JsonConvert.SerializeObject(hxReq);//源格式
                dbLog.LogMessage("航信全电开票请求-加密前:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                t.InsertSystemLog("航信全电开票请求-加密前:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);

                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(CfdPath, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    CfdPath = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                    dbLog.LogMessage("航信全电开票请求-加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                    t.InsertSystemLog("航信全电开票请求-加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + CfdPath);
                }

                index = COSystemLib.Base.DoHttpPost.DoPostJson(CfdPath, elec_ServerIP + method);
                if (AesKey != "")
                {
                    dbLog.LogMessage("航信全电开票返回:" + index);
                    t.InsertSystemLog("航信全电开票返回:" + index);
                    JObject jo = JObject.Parse(index);
                    string jiemi = jo["data"] + "";
                    if (jiemi != null && jiemi != "")
                    {
                        string mingwen = AESDecrypt(jiemi, APPSecret);
                        if (mingwen.StartsWith("["))
                        {
                            jo["data"] = mingwen;
                        }
                        else
                        {
                            mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                            jo["data"] = mingwen;
                        }
                    }
                    index = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                }
                dbLog.LogMessage("航信全电开票返回:" + index);
                t.InsertSystemLog("航信全电开票返回:" + index);
                // A response without the text invoiceNumber, including one for an invoice still
                // being issued, becomes a local -999 result rather than an exception.
                if (index.Contains("invoiceNumber"))
                {
                    ret = JsonConvert.DeserializeObject<HXQueryElectricKpResult>(index);
                }
                else
                {
                    ret.code = "-999";
                    ret.message = "税控系统开票中，请稍后再查询，若长时间开票中请联系税控系统处理";
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Forwards with IsAlipayCharge 0, empty TZDBH, TDYS03 and TDYSNAME, and UserID 0. As a
        /// result the remark comes from BillRemark and the user is resolved inside the full
        /// overload.
        /// </summary>
        public HXQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, String spdetails = "")
        {
            return PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 0, InvType, spdetails, "", "", "", 0);
        }

        /// <summary>
        /// Issues one invoice, blue or red, and returns the query result carrying its invoice
        /// number. It resolves settings and user, runs Charge_Bill_DisplayForDZFP for one row per
        /// line, and builds lines, remark and buyer data. It then saves a pending Bill_DzBillInfo
        /// row, posts, polls the query endpoint, and saves again as issued. Any exception inside
        /// the try calls DoFailDzBill with the saved row ID (0 if not yet saved) and is rethrown.
        /// </summary>
        public HXQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType, String spdetails = "", string TZDBH = "", string TDYS03 = "", string TDYSNAME = "", long UserID = 0)
        {

            // Unlike the other methods, the settings lookups here pass DBID.
            HouseTaxInfo housetax = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                housetax = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                housetax = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            //航信因对应的dbo.System_Users无此数据去获取登录人，导致开票人和复核人和收款人会出现默认null问题
            if (PublicFuction.CNullToInt64(UserID) <= 1)
            {
                //根据Account取出UserID
                string accKPRUserName = housetax.KPRUserName;
                // When no UserID above 1 is passed, the logged-in user's ID is tried, then 1. If
                // the settings name a drawer account, a System_Users lookup by that account
                // replaces the 1. E.g. no login and an account whose UserID is 57 gives 57; with
                // no account the value stays 1.
                UserID = SystemUsers.UserID;
                if (PublicFuction.CNullToInt(UserID) <= 0) UserID = 1;//默认是1
                if (string.IsNullOrEmpty(accKPRUserName))
                {
                }
                else
                {
                    if (UserID <= 1)
                    {
                        ParameterList userParam = new ParameterList();
                        userParam.addParameter("@Account", SqlDbType.VarChar, 100, accKPRUserName);
                        string sql = "Select UserID From System_Users WITH(NOLOCK) Where Account=@Account";
                        DataTable dtKP = new DataTable();
                        COSystemLib.DataSource.Query(sql, userParam, dtKP);
                        if (dtKP != null && dtKP.Rows.Count > 0)
                        {
                            UserID = PublicFuction.CNullToInt64(dtKP.Rows[0][0]);
                        }
                    }
                }
            }

            // Stays empty and is passed as Fpqqlsh in the final save.
            String TaxRat = "";//2020-06-16新增逻辑
            // Mirrors each request line for SaveBillDetail after the pending save.
            List<BillDetail> bds = new List<BillDetail>();
            String strReturn = string.Empty;
            String index = string.Empty;
            HXEnterpriseKpOrderNew hxKpReq = new HXEnterpriseKpOrderNew();
            List<HXEnterpriseKpDetailNew> hxKpDetails = new List<HXEnterpriseKpDetailNew>();
            List<RedDetailList> RedDetailLists = new List<RedDetailList>();


            HXEnterpriseKpResult hxKpRet = new HXEnterpriseKpResult();
            HXQueryElectricKpResult ret = new HXQueryElectricKpResult();
            NNtaxnum = housetax.TaxNo;

            access_token = housetax.Token;
            APPKey = housetax.AppID;
            APPSecret = housetax.AppKey;
            elec_ServerIP = housetax.dzfpURL; //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore   http://IP:port/cloud开具发票使用该地址，项目名固定cloud
            unitMethod();

            SystemParamValue paramvalue = new SystemParamValue();

            //未指定特殊业务名称时按特殊要素段数判断
            if (!string.IsNullOrEmpty(TDYS03) && TDYSNAME == "")
            {
                // Without an explicit TDYSNAME, the number of '|' segments in TDYS03 decides: more
                // than five means property rent, otherwise building service. E.g. "a|b|Y|c|d|e|f"
                // has seven segments and gives rent; "a|b|N|c|d" has five and gives building.
                // Property sale is never inferred and must be named by the caller.
                string[] tdysItems = TDYS03.Split('|');
                if (tdysItems.Length > 5)
                {
                    TDYSNAME = "不动产经营租赁服务";
                }
                else
                {
                    TDYSNAME = "建筑服务";
                }
            }

            #region 构建发票行

            // This parameter is the per-row remark template; its bracketed placeholders are
            // replaced for each row below.
            string IsShowYearFlag =PublicFuction.CNullToStr( paramvalue.getParamValue("303534090", "1"));
            // When 1, a line's quantity and unit come from the row's PeriodCnt and PriceUnit
            // instead of 1 and blank.
            int showReadFlag = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200605", "19"));

            int HXFlag =PublicFuction.CNullToInt( paramvalue.getParamValue("3035200605", "26"));//航信发票 0 构建14列 1构建12列 2构建8列 3构建2列
            int HXTax = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200605", "29"));//航信 默认是0 税率为0不报送  税率1 零税率报送空，统计认定为0 税率 2  零税率报送空，统计认定为0，备注“免税"注意需满足货物或应税劳务、服务适用增值税免税规定的开具证明
           

            // sf is the sign applied to amounts, and pdsf becomes invoiceType. Both start at 1.
            // From the first row with a negative BillFund onward, sf is -1 and pdsf is 2, and
            // neither resets for later rows.
            int sf = 1;
            string skFund = "";
            decimal skHjShuI = 0;
            decimal skHjShui = 0;
            decimal skHj = 0;
            int pdsf = 1;
            string remarkRows = "";
            // Stays 0 until the pending save succeeds; the catch passes it to DoFailDzBill.
            long BillMasterID = 0;
            #endregion

            try
            {
                #region 构建HXEnterpriseKpReqOrder
              
                // carkKp receives one row per invoice line, with columns such as BillFund,
                // NotTaxAmount, TaxAmount, TaxRate, ChargeItemName and CalcDate read below.
                DataTable carkKp = new DataTable();
                ReturnCode retCode = new ReturnCode();
                ParameterList param = new ParameterList();
                param.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                param.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                param.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                param.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                param.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

               
                // A DBID above 1 runs the procedure on that sub-database's decrypted connection
                // string.
                if (DBID > 1)
                {
                    string connstr = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connstr));
                    retCode = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", param, carkKp);
                }
                else
                {
                    dbLog.LogMessage("Charge_Bill_DisplayForDZFP参数:" + paymentIDs + ",SessionID:" + SessionID + ",preIDs:" + preIDs + ",spdetails:" + spdetails);
                    retCode = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", param, carkKp);
                }
                // A Code of 0 or less aborts before any line is built. The throw reaches the
                // catch, which passes BillMasterID 0 to DoFailDzBill.
                if (retCode.Code > 0)
                {
                    // When this returns 0, line names omit CalcDate for every row.
                    int isCalc = t.IsShowCalc2();
                    for (int i = 0; i < carkKp.Rows.Count; i++)
                    {
                        DataRow row = carkKp.Rows[i];
                        HXEnterpriseKpDetailNew detail = new HXEnterpriseKpDetailNew();
                        // Zero-based, following the order in which the procedure returns rows.
                        detail.detailIndex = i;
                        detail.detailType = 0;
                        decimal billFund = PublicFuction.CNullToDec(row["BillFund"]);
                        // A non-empty YFPHM means a red invoice, so a positive BillFund is
                        // negated, e.g. 100 becomes -100; that then sets sf to -1 and pdsf to 2.
                        if (billFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            billFund = 0 - billFund;
                        }
                        if (billFund < 0)
                        {
                            sf = -1;
                            pdsf = 2;
                        }
                        // TaxRate is a percentage in the row, e.g. 13 becomes "0.13" and 6 becomes
                        // "0.06".
                        string taxRate = (PublicFuction.CNullToDec(row["TaxRate"]) / 100).ToString("0.00");
                        // Signed tax-inclusive amount. E.g. NotTaxAmount 94.34 plus TaxAmount 5.66
                        // is 100.00, which with sf -1 gives "-100.00".
                        string amount = ((PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])) * sf).ToString("0.00");
                        // Unsigned tax-inclusive amount. It divides into a unit price, so the
                        // price stays positive while goodsNum carries the sign.
                        decimal fund = PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"]);
                        detail.goodsName = PublicFuction.CNullToStr(row["ChargeItemName"]) + PublicFuction.CNullToStr(row["CalcDate"]);
                        // A name is the item name plus CalcDate by default; a setting of 0, or a
                        // CalcDate of "-", drops the date.
                        if (isCalc == 0)
                        {
                            detail.goodsName = PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }
                        if (PublicFuction.CNullToStr(carkKp.Rows[i]["CalcDate"]) == "-")
                        {
                            detail.goodsName = PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }
                        // Names longer than 40 characters are cut to their first 40.
                        if (detail.goodsName.Length > 40)
                        {
                            detail.goodsName = detail.goodsName.Substring(0, 40);
                        }
                        decimal goodsNum = 1;
                        string goodsUnit = "";
                        if (showReadFlag == 1)
                        {
                            goodsNum = PublicFuction.CNullToDec(row["PeriodCnt"]);
                            if (goodsNum == 0) goodsNum = 1;
                            goodsUnit = PublicFuction.CNullToStr(row["PriceUnit"]);
                        }
                        // Rows with ChargeItemTypeID 3 get quantity, price and unit only when both
                        // HXFlag and HXTax are 0; other rows need only HXFlag 0. Otherwise
                        // goodsNum stays 0 and goodsPrice null. E.g. fund 100 and PeriodCnt 3 with
                        // sf -1 give goodsNum -3 and goodsPrice "33.33333333".
                        if (PublicFuction.CNullToInt(row["ChargeItemTypeID"]) == 3)
                        {
                            if (HXFlag == 0 && HXTax == 0)
                            {
                                detail.goodsNum = goodsNum * sf;
                                detail.goodsPrice = Math.Round(fund / goodsNum, 8).ToString();
                                detail.goodsUnit = goodsUnit;
                            }
                        }
                        else
                        {
                            if (HXFlag == 0)
                            {
                                detail.goodsNum = goodsNum * sf;
                                detail.goodsPrice = Math.Round(fund / goodsNum, 8).ToString();
                                detail.goodsUnit = goodsUnit;
                            }
                        }
                        // With HXFlag 0, a line still at quantity 0 gets 1, except property rent,
                        // which sets its own quantity next.
                        if (detail.goodsNum == 0 && HXFlag == 0 && TDYSNAME != "不动产经营租赁服务")
                        {
                            detail.goodsNum = 1;
                        }
                        // HXFlag 1 sends a blank unit price; its zero quantity is later stripped
                        // from the JSON text.
                        if (HXFlag == 1 && TDYSNAME != "不动产经营租赁服务")
                        {
                            detail.goodsPrice = "";
                        }
                        // Property rent sends quantity 1 and the whole unsigned amount as the unit
                        // price, overriding the values set above.
                        if (TDYSNAME == "不动产经营租赁服务")
                        {
                            detail.goodsNum = 1;
                            detail.goodsPrice = Math.Round(fund / 1, 8).ToString();
                        }
                        string policyCode = "0";
                        string policyName = "";
                        string zeroRateFlag = "";
                        // InvType above 3 takes the policy code from ZZSTSGL and sets the flag
                        // when that code is non-empty. For lower types, only a 0% TaxRate sets the
                        // flag, filling code from TaxPre, name from TaxPreCon and zeroRateFlag
                        // from Lslbs. Otherwise the code stays "0" and the flag stays 0.
                        if (InvType > 3)
                        {
                            policyCode = PublicFuction.CNullToStr(row["ZZSTSGL"]);
                            policyName = "";
                            zeroRateFlag = "";
                            if (policyCode != "")
                            {
                                detail.favouredPolicyFlag = 1;
                            }
                            else
                            {
                                detail.favouredPolicyFlag = 0;
                            }
                        }
                        else
                        {
                            if (PublicFuction.CNullToDec(row["TaxRate"]) == 0)
                            {
                                detail.favouredPolicyFlag = 1;
                                policyCode = PublicFuction.CNullToInt(row["TaxPre"]).ToString();
                                policyName = PublicFuction.CNullToStr(row["TaxPreCon"]);
                                zeroRateFlag = PublicFuction.CNullToInt(row["Lslbs"]).ToString();
                            }
                        }
                        // Consistent with goodsPrice, which was computed from the tax-inclusive
                        // amount.
                        detail.withTaxFlag = 1;
                        detail.taxrate = PublicFuction.CNullToDec(taxRate);
                        detail.specType = PublicFuction.CNullToStr(row["GGXH"]);
                        // The unit is assigned again here for every row, so it is sent even when
                        // the HXFlag branches skipped it. It is blank unless showReadFlag is 1.
                        detail.goodsUnit = goodsUnit;
                        detail.goodsCode = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                        detail.selfCode = "";
                        detail.favouredPolicyCode = PublicFuction.CNullToStr(policyCode);
                        detail.favouredPolicyName = policyName;
                        detail.zeroRateFlag = zeroRateFlag;
                        // Formatting to "0.00" and parsing back rounds to two decimals, e.g.
                        // 94.3449 gives 94.34.
                        detail.taxFreeAmount = PublicFuction.CNullToDec((PublicFuction.CNullToDec(row["NotTaxAmount"]) * sf).ToString("0.00"));
                        detail.tax = PublicFuction.CNullToDec((PublicFuction.CNullToDec(row["TaxAmount"]) * sf).ToString("0.00"));
                        detail.taxAmount = PublicFuction.CNullToDec(amount);
                        // Building service clears spec, unit and price. Property rent and sale
                        // clear spec and unit but keep the price.
                        if (TDYSNAME == "建筑服务")
                        {
                            detail.specType = "";
                            detail.goodsUnit = "";
                            detail.goodsPrice = "";
                        }
                        else if (TDYSNAME == "不动产经营租赁服务" || TDYSNAME == "不动产销售")
                        {
                            detail.specType = "";
                            detail.goodsUnit = "";
                        }
                        hxKpDetails.Add(detail);

                        //备注模板替换
                        string rowRemark = IsShowYearFlag;
                        // The meter-reading placeholder is filled when UseDegrees is positive;
                        // otherwise it is removed together with its neighbouring comma. E.g.
                        // "[收费项目],[仪表读数],[金额]" becomes "[收费项目],[金额]".
                        if (PublicFuction.CNullToDec(carkKp.Rows[i]["UseDegrees"]) > 0)
                        {
                            string readInfo = "上期读数:" + PublicFuction.CNullToDec(carkKp.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(carkKp.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(carkKp.Rows[i]["UseDegrees"]).ToString("0.00");
                            rowRemark = rowRemark.Replace("[仪表读数]", readInfo);
                        }
                        else
                        {
                            if (rowRemark.Contains(",[仪表读数]"))
                            {
                                rowRemark = rowRemark.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                rowRemark = rowRemark.Replace("[仪表读数],", "");
                            }
                        }
                        // When the item is set to show its period and the template has no [计费周期]
                        // placeholder, the item placeholder gets the name plus CalcDate. Otherwise
                        // it gets the name alone, so the period is not printed twice.
                        if (t.IsShowCalc(PublicFuction.CNullToStr(carkKp.Rows[i]["ChargeItem"])) == 1 && !rowRemark.Contains("[计费周期]"))
                        {
                            rowRemark = rowRemark.Replace("[收费项目]", PublicFuction.CNullToStr(carkKp.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(carkKp.Rows[i]["CalcDate"]));
                        }
                        else
                        {
                            rowRemark = rowRemark.Replace("[收费项目]", PublicFuction.CNullToStr(carkKp.Rows[i]["ChargeItemName"]));
                        }
                        rowRemark = rowRemark.Replace("[计费周期]", PublicFuction.CNullToStr(carkKp.Rows[i]["CalcDate"]));
                        rowRemark = rowRemark.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(carkKp.Rows[i]["Price"]));
                        rowRemark = rowRemark.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(carkKp.Rows[i]["Amount"]).ToString("0.00"));
                        rowRemark = rowRemark.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(carkKp.Rows[i]["Amount"]).ToString("0.00"));
                        rowRemark = rowRemark.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(carkKp.Rows[i]["BillFund"]).ToString("0.00"));
                        // Only the first row keeps "[房产全称],", so the house list is inserted once
                        // into the joined remark.
                        if (i > 0)
                        {
                            rowRemark = rowRemark.Replace("[房产全称],", "");
                        }
                        // Rows are joined with ';', leaving a trailing separator that the remark
                        // step trims.
                        remarkRows = remarkRows + rowRemark + ";";
                        // Totals are signed like the lines; skHj is what the quota check compares.
                        skHjShuI += PublicFuction.CNullToDec(row["NotTaxAmount"]) * sf;
                        skHjShui += PublicFuction.CNullToDec(row["TaxAmount"]) * sf;
                        skHj += (PublicFuction.CNullToDec(row["NotTaxAmount"]) + PublicFuction.CNullToDec(row["TaxAmount"])) * sf;

                        // Copies the line for SaveBillDetail. XMDJ and XMSL take the request's
                        // price and quantity, so XMDJ is null where no price was set.
                        BillDetail bd = new BillDetail();
                        bd.GoodsTaxNo = PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                        bd.SPMC = detail.goodsName;
                        bd.XMDJ = detail.goodsPrice;
                        bd.XMSL = detail.goodsNum.ToString();
                        bd.NotTaxAmount = PublicFuction.CNullToDec(row["NotTaxAmount"]) * sf;
                        bd.TaxAmount = PublicFuction.CNullToDec(row["TaxAmount"]) * sf;
                        bd.TaxRate = PublicFuction.CNullToDec(row["TaxRate"]);
                        bds.Add(bd);
                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + retCode.Code);
                }
                // A positive Quota caps the absolute total, so a red total counts like a blue one,
                // e.g. Quota 10000 rejects -12000. A Quota of 0 or below skips the check.
                if (housetax.Quota > 0 && housetax.Quota < Math.Abs(skHj))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + housetax.Quota);
                }
                // The template remark is used only for payment-based requests with no BillRemark
                // and IsAlipayCharge 1. Every other case uses BillRemark, which may be empty.
                if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "" && IsAlipayCharge == 1)
                {
                    if (remarkRows != "")
                    {
                        skFund = remarkRows.Substring(0, remarkRows.Length - 1);
                    }
                    // The house list replaces the first row's placeholder and is followed by ';'.
                    skFund = skFund.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                }
                else
                {
                    skFund = PublicFuction.CNullToStr(BillRemark);
                }
                // A red invoice replaces any remark with a reference to the original code and
                // number plus TZDBH; InvType 5 uses different wording for the same references.
                if (sf == -1)
                {
                    skFund = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM) + " 红字发票信息确认单编号:" + TZDBH;
                }
                if (InvType == 5 && sf == -1)
                {
                    skFund = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM) + " 开具红字增值税专用发票信息表编号:" + TZDBH;
                }
                // The remark keeps only its first 100 characters.
                if (skFund.Length > 100)
                {
                    skFund = skFund.Substring(0, 100);
                }
                hxKpReq.terminalNum = "";
                // buyerTel is filled only for a phone number; a value containing '@' is handled as
                // an email next.
                if (!MobilePhone.Contains("@"))
                {
                    hxKpReq.buyerTel = PublicFuction.CNullToStr(MobilePhone) == "" ? "" : PublicFuction.CNullToStr(MobilePhone);
                }
                hxKpReq.listFlag = 0;
                hxKpReq.notifyType = -1;
                // This changes the instance fields, so a later call on the same instance sees
                // Email set and MobilePhone empty.
                if (MobilePhone.Contains("@"))
                {
                    Email = MobilePhone;
                    MobilePhone = "";
                }
                // Email only gives 0, phone only gives 1, both give 2, and neither keeps -1.
                if (PublicFuction.CNullToStr(MobilePhone) == "" && PublicFuction.CNullToStr(Email) != "")
                {
                    hxKpReq.notifyType = 0;
                }
                else if (PublicFuction.CNullToStr(MobilePhone) != "" && PublicFuction.CNullToStr(Email) == "")
                {
                    hxKpReq.notifyType = 1;
                }
                else if (PublicFuction.CNullToStr(MobilePhone) != "" && PublicFuction.CNullToStr(Email) != "")
                {
                    hxKpReq.notifyType = 2;
                }
                // Starts as the settings department; it is replaced by KprUserName2 further down
                // when that is non-empty.
                hxKpReq.departmentId = housetax.AppDepartment;
                hxKpReq.clerkId = "";
                hxKpReq.remark = skFund;
                // An empty FHRUserName or SKRUserName falls back to the logged-in user name when
                // UserID is positive, otherwise to "admin".
                hxKpReq.checker = PublicFuction.CNullToStr(FHRUserName) == "" ? (UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName);
                hxKpReq.payee = PublicFuction.CNullToStr(SKRUserName) == "" ? (UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(SKRUserName);
                hxKpReq.buyerAddress = PublicFuction.CNullToStr(CustomerAddressPhone);
                hxKpReq.buyerTaxnum = PublicFuction.CNullToStr(CustomerTaxCode);
                // 1 for blue, or 2 once any line was negative.
                hxKpReq.invoiceType = pdsf;
                hxKpReq.extensionNum = "";

                #region 特殊财税业务
                // Defaults to "0"; the three named businesses map to "03", "05" and "06". Both
                // "不动产销售发票" and "不动产销售" give "05", but only "不动产销售" fills the sale block below.
                hxKpReq.specificFactor = "0";
                if (TDYSNAME == "建筑服务")
                {
                    hxKpReq.specificFactor = "03";
                }
                else if (TDYSNAME == "不动产销售发票" || TDYSNAME == "不动产销售")
                {
                    hxKpReq.specificFactor = "05";
                }
                else if (TDYSNAME == "不动产经营租赁服务")
                {
                    hxKpReq.specificFactor = "06";
                }
                // Each block reads fixed segment positions, so too few '|' segments raise
                // IndexOutOfRangeException, which the catch turns into a failed bill.
                if (!string.IsNullOrEmpty(TDYS03))
                {
                    string isCrossCity = "0";
                    string[] item1 = TDYS03.Split('|');
                    if (TDYSNAME == "建筑服务")
                    {
                        invoiceBuildingInfo buildingInfo = new invoiceBuildingInfo();
                        buildingInfo.buildingAddress = item1[0];
                        buildingInfo.detailAddress = item1[1];

                        if (item1[2] == "Y")
                        {
                            isCrossCity = "1";
                        }
                        buildingInfo.crossCityFlag = isCrossCity;
                        buildingInfo.itemName = item1[3];
                        buildingInfo.landVatItemNo = item1[4];
                        hxKpReq.invoiceBuildingInfo = buildingInfo;
                    }
                    if (TDYSNAME == "不动产销售")
                    {
                        realPropertySellInfo realPropertySell = new realPropertySellInfo();
                        realPropertySell.realPropertyAddress = item1[0];
                        realPropertySell.detailAddress = item1[1];

                        if (item1[2] == "Y")
                        {
                            isCrossCity = "1";
                        }
                        realPropertySell.crossCityFlag = isCrossCity;
                        realPropertySell.realPropertyContractNumbe = item1[3];
                        realPropertySell.incrementTaxNumber = item1[4];
                        realPropertySell.unit = item1[5];
                        realPropertySell.realPropertyCertificate = item1[6];
                        // Price and tax come from the first row only; the tax is signed with sf.
                        realPropertySell.price = carkKp.Rows[0]["Price"].ToString();
                        realPropertySell.taxAmount = PublicFuction.CNullToStr((PublicFuction.CNullToDec(carkKp.Rows[0]["TaxAmount"]) * sf));
                        hxKpReq.realPropertySell = realPropertySell;
                    }
                    if (TDYSNAME == "不动产经营租赁服务")
                    {
                        realPropertyRentInfo realPropertyRent = new realPropertyRentInfo();
                        realPropertyRent.realPropertyAddress = item1[0];
                        realPropertyRent.detailAddress = item1[1];
                        if (item1[2] == "Y")
                        {
                            isCrossCity = "1";
                        }
                        realPropertyRent.crossCityFlag = isCrossCity;
                        realPropertyRent.rentStartDate = item1[3];
                        realPropertyRent.rentEndDate = item1[4];
                        realPropertyRent.realPropertyCertificate = item1[5];
                        realPropertyRent.unit = item1[6];
                        hxKpReq.realPropertyRent = realPropertyRent;
                    }
                }
                #endregion

                string invType = "p";//专票电子发票（增值税专用发票） s/普票电子发票（增值税普通发票）pc/卷票电子发票（普通发票-折叠、二手车、通行费、成品油）机动车销售发票bs/二手车销售统一发票 
                // InvType 4 and 5 also send the settings terminal code as extensionNum. An
                // extensionNum of "0" is then cleared to empty.
                if (InvType == 3)
                {
                    invType = "s";
                }
                if (InvType == 4)
                {
                    invType = "pc";
                    hxKpReq.extensionNum = housetax.InvoiceTerminalCode;//航信需求传参
                }
                if (InvType == 5)
                {
                    invType = "bs";
                    hxKpReq.extensionNum = housetax.InvoiceTerminalCode;//航信需求传参
                }
                //防止出现传0字符，可能引起其他问题
                if (PublicFuction.CNullToStr(hxKpReq.extensionNum) == "0") hxKpReq.extensionNum = "";

                // Uses KPRUserName, or else the settings user name when UserID is positive, or
                // else "admin".
                hxKpReq.columnFirst = PublicFuction.CNullToStr(KPRUserName) == "" ? (UserID > 0 ? housetax.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName);
                hxKpReq.invoiceLine = invType;//专票农产品常规发票电子(增值税专用发票)s(增值税普通发票)
                hxKpReq.notifyEmail = Email;//发票通知人邮箱
                hxKpReq.notifyPhone = MobilePhone;//发票通知人手机号
                hxKpReq.buyerBank = PublicFuction.CNullToStr(CustomerBankAccount);
                hxKpReq.sellerAccount = housetax.BankNo;
                hxKpReq.sellerPhone = housetax.LinkPhone;
                // FPQQLSH is also stored as OrderNo by the pending save, and it is what the
                // polling query sends.
                hxKpReq.orderNo = FPQQLSH;
                // Carries TZDBH, the red confirmation number; it is empty for blue invoices issued
                // through the short overload.
                hxKpReq.billInfoNo = TZDBH;
                hxKpReq.requestSrc = 0;
                hxKpReq.substituteFlag = 0;
                hxKpReq.buyerName = PublicFuction.CNullToStr(billTitle);
                hxKpReq.projectCode = housetax.KprAccount1;
                hxKpReq.projectName = housetax.KprUserName1;
                // An empty KprUserName2 keeps the AppDepartment value set earlier; departmentCode
                // always takes KprAccount2.
                if (housetax.KprUserName2 != "")
                {
                    hxKpReq.departmentId = housetax.KprUserName2;//不传默认“0”，北京航信定制,收款人姓名
                }
                hxKpReq.departmentCode = housetax.KprAccount2;//不传默认“0”，北京航信定制,收款人账号
                // Codes are left-padded with zeros to 12 characters and numbers to 8, e.g. "123"
                // becomes "000000000123" and "45" becomes "00000045". Longer values, such as a
                // 20-character number, are unchanged, and empty stays empty.
                hxKpReq.invoiceCode = PublicFuction.CNullToStr(YFPDM) != "" ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
                hxKpReq.invoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                hxKpReq.sellerAddress = housetax.Address;
                // InvType below 4 uses the KPRUserName fallback chain; InvType 4 and above keep
                // the settings user name.
                hxKpReq.clerker = housetax.UserName;
                if (InvType < 4)
                {
                    hxKpReq.clerker = PublicFuction.CNullToStr(KPRUserName) == "" ? (UserID > 0 ? housetax.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName);
                }
                hxKpReq.buyerPhone = "";
                hxKpReq.buyerAccount = "";
                hxKpReq.productOilFlag = 0;
                hxKpReq.sellerTaxnum = housetax.TaxNo; //税号
                hxKpReq.listGoodsName = "";
                   
                #endregion
                  
                #region 开具发票
                hxKpReq.detail = hxKpDetails;

                // The pending row is saved before posting, with IsBill 0, an empty Fpqqlsh and
                // OrderNo FPQQLSH, so that DoFailDzBill can mark a failed post. SaveDzBillInfo
                // returns 0 on any error, and a 0 stops issuing here.
                BillMasterID = SaveDzBillInfo(housetax.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, housetax.TaxNo, "", skFund, "", 0, DBID, InvType, UserID);
                if (BillMasterID > 0)
                {
                    t.SaveBillDetail(bds, BillMasterID, DBID);
                }
                else
                {
                    throw new Exception("航信全电开票异常，请重新开票");
                }

                // Serialized from hxKpReq with all lines attached.
                index = JsonConvert.SerializeObject(hxKpReq);//源格式
                //航信税务总局强制：差额征收单价小数点2位报送。
                if (HXFlag == 1)
                {
                    // Removes the zero quantity that Json.NET writes as 0.0 on HXFlag 1 lines;
                    // non-zero quantities do not match the text and stay.
                    index = index.Replace(",\"goodsNum\":0.0", "");
                }
                method = "/salescore/lan/invoice.do";
                dbLog.LogMessage("航信全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                t.InsertSystemLog("航信全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);

                // From here index holds the envelope, not the plain JSON, and the failure logs
                // below record that envelope.
                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(index, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    index = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                    dbLog.LogMessage("航信全电开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                    t.InsertSystemLog("航信全电开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);

                }
                strReturn = COSystemLib.Base.DoHttpPost.DoPostJson(index, elec_ServerIP + method);
                dbLog.LogMessage("航信全电开票返回:" + strReturn);
                t.InsertSystemLog("航信全电开票返回:" + strReturn);
                    
                // This first test only looks for the text 200 anywhere in the raw, possibly still
                // encrypted response. The deciding check is the decrypted code compared below.
                if (strReturn.ToString().Contains("200"))
                {

                    // Set before polling, so if no poll returns the text invoiceNumber, the method
                    // still returns code 200 with data null.
                    ret.code = "200";
                    if (AesKey != "")
                    {
                        JObject jo = JObject.Parse(strReturn);
                        string jiemi = jo["data"] + "";
                        if (jiemi != null && jiemi != "")
                        {
                            string mingwen = AESDecrypt(jiemi, APPSecret);
                            if (mingwen.StartsWith("["))
                            {
                                jo["data"] = mingwen;
                            }
                            else
                            {
                                mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                                jo["data"] = mingwen;
                            }
                        }
                        strReturn = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                    }
                    dbLog.LogMessage("航信全电开票返回:" + strReturn);
                    t.InsertSystemLog("航信全电开票返回:" + strReturn);
                    // Only code and message are taken from the acknowledgement.
                    hxKpRet = JsonConvert.DeserializeObject<HXEnterpriseKpResult>(strReturn);
                    if (hxKpRet.code == "200")
                    {

                        // The query body is built and encrypted once; each attempt wraps the same
                        // ciphertext in a new envelope with a fresh requestTime and requestId.
                        HXQueryElectricKpNew hxReq = new HXQueryElectricKpNew();
                        #region //查询校验
                        List<String> orders = new List<string>();
                        orders.Add(FPQQLSH);
                        hxReq.returnInvoiceDetailFlag = true;
                        hxReq.sellerTaxnum = NNtaxnum;
                        hxReq.orderNo = orders;
                        //发送报文
                        dbLog.LogMessage("航信全电查询开票发送:" + index);
                        t.InsertSystemLog("航信全电查询开票发送:" + index);

                        index = JsonConvert.SerializeObject(hxReq);//源格式
                        string encryptStr22 = "";
                        if (AesKey != "")
                        {
                            encryptStr22 = AESEncrypt(index, APPSecret);//加密报文 2019-05-29新添
                        }

                        // Seconds between polls: the parameter value when positive, otherwise 2.
                        // E.g. 3 waits 3000 ms.
                        int iQueryIntervel = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(paramvalue.getParamValue("3035200625", "1")) : 2;
                        //加密非加密部分
                        for (int i1 = 0; i1 < 11; i1++)
                        {
                            // The loop stops as soon as a response has a non-empty
                            // data[0].invoiceNumber, by setting i1 to the bound. Otherwise it
                            // sleeps the interval and tries again until the bound is reached.
                            method = "/salescore/lan/query-invoice.do";
                            if (AesKey != "")
                            {
                                string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                                string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                                index = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr22 + "\"}";
                                dbLog.LogMessage("航信全电查询开票发送--加密后:" + index);
                                t.InsertSystemLog("航信全电查询开票发送--加密后:" + index);
                            }
                            strReturn = COSystemLib.Base.DoHttpPost.DoPostJson(index, elec_ServerIP + method);
                            if (AesKey != "")
                            {
                                dbLog.LogMessage("航信全电查询开票返回:" + strReturn);
                                t.InsertSystemLog("航信全电查询开票返回:" + strReturn);
                                JObject jo = JObject.Parse(strReturn);
                                string jiemi = jo["data"] + "";
                                if (jiemi != null && jiemi != "")
                                {
                                    string mingwen = AESDecrypt(jiemi, APPSecret);
                                    if (mingwen.StartsWith("["))
                                    {
                                        jo["data"] = mingwen;
                                    }
                                    else
                                    {
                                        mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                                        jo["data"] = mingwen;
                                    }
                                }
                                strReturn = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                            }

                            dbLog.LogMessage("航信全电查询开票返回:" + strReturn);
                            t.InsertSystemLog("航信全电查询开票返回:" + strReturn);
                            if (strReturn.Contains("invoiceNumber"))
                            {
                                ret = JsonConvert.DeserializeObject<HXQueryElectricKpResult>(strReturn);
                                // hxKpRet.code is already 200 in this branch, so the invoice
                                // number alone decides whether to stop.
                                if (hxKpRet.code == "200" && PublicFuction.CNullToStr(ret.data[0].invoiceNumber) != "")
                                {
                                    i1 = 11;
                                }
                                else
                                {
                                    //按间隔秒数执行一次
                                    System.Threading.Thread.Sleep(iQueryIntervel * 1000);
                                    i1++;
                                }
                            }
                            else
                            {
                                //按间隔秒数执行一次
                                System.Threading.Thread.Sleep(iQueryIntervel * 1000);
                                i1++;
                            }
                        }
                        #endregion

                    }
                    else//开票失败
                    {
                        // The acknowledgement had a code other than 200. The pending row is marked
                        // failed, and the exception carries the service message with the code in
                        // brackets followed by skMessage. The catch then runs DoFailDzBill again
                        // from the same response.
                        dbLog.LogMessage("航信全电开票请求:" + elec_ServerIP + "?order=" + index);
                        t.InsertSystemLog("航信全电开票请求:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",航信全电请求失败:" + hxKpRet.message);
                        DoFailDzBill(BillMasterID, DBID, hxKpRet.message + "[" + hxKpRet.code + "]");
                        throw new Exception("航信全电开票错误：" + hxKpRet.message + "[" + hxKpRet.code + "]" + skMessage);
                    }

                    #region 保存电子发票结果
                    // The row is saved again as issued (IsBill 1) only when polling found an
                    // invoice number; otherwise the pending row stays as saved.
                    if (hxKpRet.code == "200" && strReturn.Contains("invoiceNumber") && PublicFuction.CNullToStr(ret.data[0].invoiceNumber) != "")
                    {
                        //保存电子发票结果
                        BillMasterID = SaveDzBillInfo(housetax.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, TaxRat, FPQQLSH, housetax.TaxNo, "", skFund, "", 1, DBID, InvType, UserID);
                    }
                    #endregion
                }
                else
                {
                    // No text 200 in the response. It is parsed for its message and code, the
                    // pending row is marked failed, and the error is thrown.
                    hxKpRet = JsonConvert.DeserializeObject<HXEnterpriseKpResult>(strReturn);
                    dbLog.LogMessage("航信全电开票请求:" + elec_ServerIP + "?order=" + index);
                    t.InsertSystemLog("航信全电开票请求:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs);
                    DoFailDzBill(BillMasterID, DBID, hxKpRet.message + "[" + hxKpRet.code + "]");
                    throw new Exception("航信全电开票错误：" + hxKpRet.message + "[" + hxKpRet.code + "]" + skMessage);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // If no response was received, strReturn is empty, deserialization yields null,
                // and the exception message becomes the failure remark.
                hxKpRet = JsonConvert.DeserializeObject<HXEnterpriseKpResult>(strReturn);
                DoFailDzBill(BillMasterID, DBID, hxKpRet != null ? hxKpRet.message + "[" + hxKpRet.code + "]" : ex.Message);
                throw new Exception(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Files a red confirmation application for the original invoice YFPHM/YFPDM. Returns the
        /// bill number used, or a string starting with -1 followed by the raw response when the
        /// service does not report code 200. The bill number and returned UUID are stored on
        /// Bill_BillUsed for the refresh and fast-red steps.
        /// </summary>
        public String PostDZFPInvoiceRedConfirmApply(string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType)
        {
            List<BillDetail> bds = new List<BillDetail>();
            String strReturn = string.Empty;
            String index = string.Empty;

            invoice_redConfirmApply redApplyReq = new invoice_redConfirmApply();//红字确认单申请接口
            invoice_red_applyResult redApplyRet = new invoice_red_applyResult();//红字确认单申请接口   响应
            invoice_redConfirmResult redConfirmRet = new invoice_redConfirmResult();//红字确认单查询接口 报文响应

            HouseTaxInfo housetax = new HouseTaxInfo();
            // Unlike the issuing method, these settings lookups do not pass a DBID.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                housetax = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                housetax = t.GetHouseTaxSetting(paymentIDs);
            }
            NNtaxnum = housetax.TaxNo;
            access_token = housetax.Token;
            APPKey = housetax.AppID;
            APPSecret = housetax.AppKey;
            elec_ServerIP = housetax.dzfpURL; //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore   http://IP:port/cloud开具发票使用该地址，项目名固定cloud
            unitMethod();

            SystemParamValue paramvalue = new SystemParamValue();

            #region 构建发票行

            string IsShowYearFlag = PublicFuction.CNullToStr(paramvalue.getParamValue("303534090", "1"));
            int showReadFlag = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200605", "19"));

            int HXFlag = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200605", "26"));//航信发票 0 构建14列 1构建12列 2构建8列 3构建2列
            int HXTax = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200605", "29"));//航信 默认是0 税率为0不报送  税率1 零税率报送空，统计认定为0 税率 2  零税率报送空，统计认定为0，备注“免税"注意需满足货物或应税劳务、服务适用增值税免税规定的开具证明


            int sf = 1;

            #endregion

            try
            {
                string invType = "p";//专票农产品常规发票电子(增值税专用发票) s(增值税普通发票)pc卷票电子发票（普通发票-折叠、二手车、通行费、成品油）机动车销售发票bs二手车销售统一发票 
                if (InvType == 3)
                {
                    invType = "s";
                }
                if (InvType == 4)
                {
                    invType = "pc";
                }
                if (InvType == 5)
                {
                    invType = "bs";//二手车
                }
                redApplyReq.blueInvoiceLine = invType;
                // A bill number already stored for this invoice is reused, so reapplying keeps the
                // same billId. When none is stored, a 14-digit local timestamp in yyyyMMddHHmmss
                // form is used.
                string BillNo = GetBillNo(YFPHM);
                if (BillNo == null || BillNo == "")
                {
                    BillNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                redApplyReq.billId = BillNo;
                redApplyReq.applySource = 0;
                redApplyReq.taxNum = housetax.TaxNo;
                // A 20-character YFPHM is sent as blueInvoiceNumber alone, and padding to 8 has no
                // effect at that length. Any other length sends number and code separately.
                if (PublicFuction.CNullToStr(YFPHM).Length == 20)
                {
                    redApplyReq.blueInvoiceNumber = PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : ""; //可以不输入
                    redApplyReq.blueInvoiceNo = "";
                    redApplyReq.blueInvoiceCode = "";
                }
                else
                {

                    redApplyReq.blueInvoiceNumber = "";
                    redApplyReq.blueInvoiceNo = PublicFuction.CNullToStr(YFPHM);
                    redApplyReq.blueInvoiceCode = PublicFuction.CNullToStr(YFPDM);

                }
                redApplyReq.sellerTaxnum = housetax.TaxNo; //税号
                redApplyReq.sellerName = PublicFuction.CNullToStr(housetax.CompanyName);
                redApplyReq.buyerName = PublicFuction.CNullToStr(billTitle);
                redApplyReq.buyerTaxnum = PublicFuction.CNullToStr(CustomerTaxCode);
                // Sent only when the settings have a terminal code; a value of "0" is cleared
                // right after.
                if (PublicFuction.CNullToStr(housetax.InvoiceTerminalCode) != "")
                {
                    redApplyReq.extensionNum = PublicFuction.CNullToStr(housetax.InvoiceTerminalCode);
                }
                //防止出现传0字符，可能引起其他问题
                if (PublicFuction.CNullToStr(redApplyReq.extensionNum) == "0") redApplyReq.extensionNum = "";
                redApplyReq.redReason = "2";//正常开票无法结算时填写"2"，部分原因是商品已收货但尚未付款，导致无法开票结算，也可以填写"5"   ("其他")
                index = JsonConvert.SerializeObject(redApplyReq);
                dbLog.LogMessage("航信全电红字确认单申请接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                t.InsertSystemLog("航信全电红字确认单申请接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(index, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    index = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                    dbLog.LogMessage("航信全电红字确认单申请接口开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                    t.InsertSystemLog("航信全电红字确认单申请接口开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);

                }
                method = "/salescore/lan/redConfirm/apply.do";
                strReturn = COSystemLib.Base.DoHttpPost.DoPostJson(index, elec_ServerIP + method);
                dbLog.LogMessage("航信全电-红字信息表申请返回:" + strReturn);
                t.InsertSystemLog("航信全电-红字信息表申请返回:" + strReturn);

                // Success needs the text 200 and a parsed top-level code of "200". A non-JSON
                // response makes JObject.Parse throw, and that exception is rethrown.
                if (strReturn.ToString().Contains("200") && PublicFuction.CNullToStr(JObject.Parse(strReturn)["code"]) == "200")
                {
                    JObject carkKp = JObject.Parse(strReturn);
                    // data holds the bill UUID. When encrypted, it is decrypted and one pair of
                    // surrounding quotes removed, e.g. "\"u-1\"" becomes u-1.
                    String BillUuid = PublicFuction.CNullToStr(carkKp["data"]);
                    if (AesKey != "" && BillUuid != "")
                    {
                        BillUuid = AESDecrypt(BillUuid, APPSecret);
                        if (BillUuid.Length > 1 && BillUuid.StartsWith("\"") && BillUuid.EndsWith("\""))
                        {
                            BillUuid = BillUuid.Substring(1, BillUuid.Length - 2); //取出头和尾
                        }
                    }
                    // Stores BillNo as ResBillApplyNo and the UUID as XXBBH on the original
                    // invoice's row; FastInvoiceRed later sends XXBBH as billId for shorter
                    // invoice numbers.
                    SaveBillNo(YFPHM, BillNo,BillUuid);
                    return BillNo;
                }
                else
                {
                    dbLog.LogMessage("航信全电-红字信息表申请错误报文返回:" + elec_ServerIP + "?order=" + index);
                    t.InsertSystemLog("航信全电-红字信息表申请错误报文返回:" + elec_ServerIP + "?order=" + index);
                    return "-1航信错误," + strReturn;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        //红字确认单申请接口刷新
        public String PostDZFPRedConfirmRefresh(string paymentIDs, string preIDs, int InvType, string BillNum)
        {
            //红字确认单申请接口
            String BillNo = GetBillNo(BillNum);
            // Reads the bill number stored by PostDZFPInvoiceRedConfirmApply and queries its
            // status; an empty stored number is sent as it is.
            invoice_redConfirmResult reqRet = redConfirmQuery(paymentIDs, preIDs, BillNo);

            // Any other result, including one where redConfirmQuery found no billUuid text and
            // left code null, returns the service text after "-1|".
            if (reqRet.code == "200")
            {
                //对于未获取航信票据表编号和uuid作处理
                if (new SystemCompany().CompanyID == 262)
                {
                    // Status checks run only when CompanyID is 262. Failed or voided statuses
                    // clear the stored numbers through SaveBillNo, so the next application gets a
                    // new timestamp bill number. Waiting statuses return without clearing. Each
                    // early return starts with "-1|".
                    String billstatus = reqRet.data[0].billStatus;
                    String redoard = reqRet.data[0].openStatus;
                    if (billstatus == "-1") //失败
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，提交失败，请重新申请";
                    }
                    else if (billstatus == "00") //提交中
                    {
                        return "-1|查询红字确认单状态为，提交中，请稍等1分钟后再查询";
                    }
                    else if (billstatus == "02") //销方录入待购方确认
                    {
                        return "-1|查询红字确认单状态为，销方录入待购方确认，请联系购方确认后再查询";
                    }
                    else if (billstatus == "03") //购方录入待销方确认
                    {
                        return "-1|查询红字确认单状态为，购方录入待销方确认，请联系销方确认后再查询";
                    }
                    else if (billstatus == "05") //作废（销方录入购方否认）
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，作废（销方录入购方否认），请重新申请";
                    }
                    else if (billstatus == "06") //作废（购方录入销方否认）
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，作废（购方录入销方否认），请重新申请";
                    }
                    else if (billstatus == "07") //作废（超72小时未确认）
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，作废（超72小时未确认），请重新申请";
                    }
                    else if (billstatus == "08") //作废（发起方撤销）
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，作废（发起方撤销），请重新申请";
                    }
                    else if (billstatus == "09") //作废（确认方撤销）
                    {
                        SaveBillNo(BillNum, "", "");
                        return "-1|查询红字确认单状态为，作废（确认方撤销），请重新申请";
                    }
                    else if (billstatus == "15") //提交税局中
                    {
                        return "-1|查询红字确认单状态为，提交税局中，请稍等1分钟后再查询";
                    }
                    else if (billstatus == "16") //提交税局失败
                    {
                        return "-1|查询红字确认单状态为，提交税局失败，请联系税控系统处理";
                    }
                    else if ((billstatus == "01" || billstatus == "04") && redoard== "2")
                    {
                        return "-1|发票红冲中，请稍后再查询";
                    }
                }
                // For other companies, or for statuses not matched above, the first entry's
                // billUuid and billNo are taken.
                String bsBillNo = reqRet.data[0].billUuid;
                string InfoBillNo = reqRet.data[0].billNo;//航信票据表编码
                // A present UUID means success: ResBillNo, BillUuid and BillInfoNo are stored, and
                // "bill number|uuid|service bill number" is returned, e.g. "A1|U1|N1". Callers
                // split on '|' and treat a leading "-1" as an error.
                if (bsBillNo != "" && bsBillNo != null)
                {
                    SaveBillInfoNo(BillNum, BillNo, bsBillNo,InfoBillNo);
                    return BillNo + "|" + bsBillNo+"|"+ InfoBillNo;
                }
                else
                {
                    return "-1|查询失败，红字信息表编号为空,请稍后1分钟再次查询";
                }
            }
            else
            {
                return "-1|查询失败，航信错误:" + reqRet.message;
            }
        }

        /// <summary>
        /// 获取电子发票类型
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillType"></param>
        /// <returns>1为纸制发票 2为航信电子发票</returns>
        private string GetDZBillType(string BillNum, string BillType)
        {
            // Returns DZTaxType from the serial rule for the used bill's BillType, matching
            // BillNum and the second argument against BillCode. Returns empty when nothing
            // matches. FastInvoiceRed maps "1" to "pc" and anything else to "bs".
            string BillUsedType = "";
            string strSqlBilled = @"SELECT DZTaxType FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType in(select BillType from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode)";
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            para.addParameter("@BillCode", SqlDbType.VarChar, 100, BillType);
            System.Data.DataTable dtqqlsh = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSqlBilled, para, dtqqlsh);
            if (dtqqlsh.Rows.Count > 0)
            {
                BillUsedType = PublicFuction.CNullToStr(dtqqlsh.Rows[0]["DZTaxType"]);

            }
            return BillUsedType;
        }
        private string GetFPQQLSH(string BillNum, string BillType)
        {
            // Returns the stored FPQQLSH for the used bill. Both a missing row and a null column
            // give empty text.
            string FPQQLSH = "";
            string strSqlBilled = @"select isnull(FPQQLSH,'') FPQQLSH from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode";
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            para.addParameter("@BillCode", SqlDbType.VarChar, 100, BillType);
            System.Data.DataTable dtqqlsh = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSqlBilled, para, dtqqlsh);
            if (dtqqlsh.Rows.Count > 0)
            {
                FPQQLSH = PublicFuction.CNullToStr(dtqqlsh.Rows[0]["FPQQLSH"]);

            }
            return FPQQLSH;
        }

        /// <summary>
        /// 快速开具红字发票
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="billTitle"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="SessionID"></param>
        /// <param name="DBID"></param>
        /// <param name="IsAlipayCharge"></param>
        /// <param name="InvType"></param>
        /// <returns></returns>
        public HXQueryElectricKpResult FastInvoiceRed(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, int InvType)
        {
            // Issues the red invoice for YFPHM from the confirmation numbers stored by the refresh
            // step. It then polls the query endpoint until an invoice number appears, saving
            // Bill_DzBillInfo rows unless CompanyID is 262. Returns the last query result. A
            // response without the text 200 is only logged, and an empty result is returned.
            List<BillDetail> bds = new List<BillDetail>();
            String strReturn = string.Empty;
            String index = string.Empty;


            invoice_fastInvoiceRed redApplyReq = new invoice_fastInvoiceRed();//红字确认单申请接口
            invoice_fastInvoiceRedResult resultData = new invoice_fastInvoiceRedResult();//红字确认单申请接口   响应
            HXQueryElectricKpResult ret = new HXQueryElectricKpResult();

            HouseTaxInfo housetax = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                housetax = t.GetHouseTaxSetting2(preIDs);
            }
            else
            {
                housetax = t.GetHouseTaxSetting(paymentIDs);
            }
            NNtaxnum = housetax.TaxNo;
            access_token = housetax.Token;
            APPKey = housetax.AppID;
            APPSecret = housetax.AppKey;
            elec_ServerIP = housetax.dzfpURL; //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore   http://IP:port/cloud开具发票使用该地址，项目名固定cloud
            unitMethod();

            SystemParamValue paramvalue = new SystemParamValue();

            int isHaveBill = 1;//是否有红字申请考虑并发问题，已经开具可以红冲，再获取红字信息
            try
            {
                    // The original invoice needs a Bill_BillUsed row whose BillInfoNo and BillUuid
                    // were filled by PostDZFPRedConfirmRefresh. With no row, Rows[0] throws; with
                    // empty values the message above is thrown. Both reach the caller.
                    DataTable qqlsh = GetBillNoInfo(YFPHM);
                    if(PublicFuction.CNullToStr(qqlsh.Rows[0]["BillInfoNo"])=="" || PublicFuction.CNullToStr(qqlsh.Rows[0]["BillUuid"]) == "")  {
                        throw new Exception("红字申请编号为空不允许红冲!请稍后查询再红冲");
                    }
                    redApplyReq.orderNo = FPQQLSH;
                    redApplyReq.sellerTaxnum = NNtaxnum;

                    redApplyReq.billNo = PublicFuction.CNullToStr(qqlsh.Rows[0]["BillInfoNo"]);//超级红字确认单查询的结果包括
                    redApplyReq.billUuid = PublicFuction.CNullToStr(qqlsh.Rows[0]["BillUuid"]);
                    redApplyReq.invoiceCode = YFPDM;
                    redApplyReq.invoiceNumber = YFPHM;
                    redApplyReq.fastRedType = 1;

                    // A YFPHM shorter than 20 characters takes the code-plus-number path.
                    // invoiceLine comes from GetDZBillType ("1" gives "pc", anything else "bs"),
                    // orderNo is cleared, and billId is set to the XXBBH stored by the application
                    // step.
                    if (PublicFuction.CNullToStr(YFPHM).Length < 20)
                    {
                        string type = GetDZBillType(YFPHM, YFPDM);
                        //发票开具中
                        DataTable qqlshInfo = GetBillNoInfo(YFPHM);
                        string strInfoBillNo = "";
                        if (qqlshInfo != null && qqlshInfo.Rows.Count > 0)
                        {
                            strInfoBillNo = PublicFuction.CNullToStr(qqlshInfo.Rows[0]["XXBBH"]);//航信票据表编号 resbillno
                        }
                        redApplyReq.invoiceLine = type == "1" ? "pc" : "bs";
                        redApplyReq.fastRedType = 1;
                        redApplyReq.invoiceId = "";
                        redApplyReq.orderNo = "";
                        redApplyReq.billId = strInfoBillNo;
                    }
                    index = JsonConvert.SerializeObject(redApplyReq);
                    dbLog.LogMessage("航信全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                    t.InsertSystemLog("航信全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                    if (AesKey != "")
                    {
                        string encryptStr = AESEncrypt(index, APPSecret);//加密报文 2019-05-29新添加
                        string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        index = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                        dbLog.LogMessage("航信全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);
                        t.InsertSystemLog("航信全电红字快速开票接口开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + index);

                    }
                    method = "/salescore/lan/fastRepeatedRedSingle.do";
                    strReturn = COSystemLib.Base.DoHttpPost.DoPostJson(index, elec_ServerIP + method);
                    if (AesKey != "")
                    {
                        dbLog.LogMessage("航信全电-红字快速开票返回:" + strReturn);
                        t.InsertSystemLog("航信全电-红字快速开票返回:" + strReturn);
                        JObject jo = JObject.Parse(strReturn);
                        string jiemi = jo["data"] + "";
                        if (jiemi != null && jiemi != "")
                        {
                            string mingwen = AESDecrypt(jiemi, APPSecret);
                            // Unlike the other decrypt steps, a decrypted JSON object is also kept
                            // whole, and the Replace chain unwraps quoted objects as well as
                            // arrays. E.g. {"data":"{\"redOrderNo\":\"R1\"}"} becomes
                            // {"data":{"redOrderNo":"R1"}}.
                            if (mingwen.StartsWith("[") || mingwen.StartsWith("{"))
                            {
                                jo["data"] = mingwen;
                            }
                            else
                            {
                                mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                                jo["data"] = mingwen;
                            }
                        }
                        strReturn = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", "").Replace("\"{", "{").Replace("}\"", "}"); //去掉头和尾及反斜杠
                    }

                    dbLog.LogMessage("航信全电-红字快速开票返回:" + strReturn);
                    t.InsertSystemLog("航信全电-红字快速开票返回:" + strReturn);
                    //当申请单出现错误的时候，无响应报文
                    if (strReturn.ToString().Contains("200"))
                    {
                        //1.正常保存对应的正数发票明细

                        long BillMasterID = 0;
                        // Companies other than 262 save a pending row (IsBill 0) with a remark
                        // naming YFPHM. bds is empty here, so SaveBillDetail receives no lines.
                        if (new SystemCompany().CompanyID != 262)
                        {
                            BillMasterID = t.SaveDzBillInfo(housetax.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, housetax.TaxNo, "", "对应正数发票代码:"+YFPHM, "", 0, DBID, InvType, "", "", "");
                            //1.保存发票主表
                            if (BillMasterID > 0)//2.保存发票明细表
                            {
                                t.SaveBillDetail(bds, BillMasterID, DBID);
                            }
                        }
                  
                        // data.redOrderNo is the order number of the red invoice.
                        resultData = JsonConvert.DeserializeObject<invoice_fastInvoiceRedResult>(strReturn);
                        //以红冲单号为流水，以红冲单查红冲单状态，票据开具成功更新主表对应的状态
                        if (new SystemCompany().CompanyID != 262)
                        {
                            // The pending row's OrderNo changes from FPQQLSH to the red order
                            // number, matching what the query below sends.
                            SaveRedOrderNo(resultData.data.redOrderNo, FPQQLSH);
                        }
                        dbLog.LogMessage("航信全电开票请求:" + elec_ServerIP + "?order=" + index);
                        t.InsertSystemLog("航信全电开票请求:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",航信全电请求成功:" + ret.message+",发票请求流水号"+FPQQLSH);

                        #region 统一请求获取红字开票结果
                        //查询校验
                        HXQueryElectricKpNew hxReq = new HXQueryElectricKpNew();
                        List<String> orders = new List<string>();
                        // Other companies query by redOrderNo; CompanyID 262 queries by the billId
                        // stored as XXBBH, with invoiceType "2".
                        if (new SystemCompany().CompanyID != 262)
                        {
                            orders.Add(resultData.data.redOrderNo);
                            hxReq.orderNo = orders;
                            hxReq.sellerTaxnum = NNtaxnum;
                            index = JsonConvert.SerializeObject(hxReq);//源格式
                        }
                        else
                        {

                            DataTable qqlshInfo = GetBillNoInfo(YFPHM);
                            string strInfoBillNo = "";
                            if (qqlshInfo != null && qqlshInfo.Rows.Count > 0)
                            {
                                strInfoBillNo = PublicFuction.CNullToStr(qqlshInfo.Rows[0]["XXBBH"]);//航信票据表编号 resbillno
                            }
                            index = JsonConvert.SerializeObject(new HXQueryElectricKpNew2()
                            {
                                sellerTaxnum = NNtaxnum
                                ,invoiceType="2"
                                ,billId= strInfoBillNo
                            });//源格式
                        }




                        #region 合并部分
                        int iQueryIntervel = PublicFuction.CNullToInt(paramvalue.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(paramvalue.getParamValue("3035200625", "1")) : 2;
                        // queryStr keeps the plain JSON, and each attempt encrypts it again into a
                        // new envelope. Without AesKey, the plain JSON is posted.
                        String queryStr = index;

                        //加密非加密部分
                        for (int i1 = 0; i1 < 11; i1++)
                        {
                            if (AesKey != "")
                            {
                                String encryptStr22 = AESEncrypt(queryStr, APPSecret);//加密报文 2019-05-29新添加
                                string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                                string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                                index = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr22 + "\"}";

                                dbLog.LogMessage("航信全电开票请求--加密后:" + elec_ServerIP + "?order=" + index);
                                t.InsertSystemLog("航信全电开票请求--加密后:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",航信全电请求成功:" + ret.message+",发票请求流水号"+FPQQLSH);

                            }

                            //发送报文
                            method = "/salescore/lan/query-invoice.do";
                            strReturn = COSystemLib.Base.DoHttpPost.DoPostJson(index, elec_ServerIP + method);
                            if (AesKey != "")
                            {
                                dbLog.LogMessage("航信全电开票返回:" + strReturn);
                                t.InsertSystemLog("航信全电开票返回:" + strReturn);
                                JObject jo = JObject.Parse(strReturn);
                                string jiemi = jo["data"] + "";
                                if (jiemi != null && jiemi != "")
                                {
                                    string mingwen = AESDecrypt(jiemi, APPSecret);
                                    if (mingwen.StartsWith("["))
                                    {
                                        jo["data"] = mingwen;
                                    }
                                    else
                                    {
                                        mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                                        jo["data"] = mingwen;
                                    }
                                }
                                strReturn = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                            }

                            dbLog.LogMessage("航信全电开票返回:" + strReturn);
                            t.InsertSystemLog("航信全电开票返回:" + strReturn);
                            if (strReturn.Contains("invoiceNumber"))
                            {
                                ret = JsonConvert.DeserializeObject<HXQueryElectricKpResult>(strReturn);
                                // Success stops the loop. For companies other than 262 it also
                                // saves the issued row with IsBill 1 and FPQQLSH as Fpqqlsh.
                                if (ret.code == "200" && PublicFuction.CNullToStr(ret.data[0].invoiceNumber) != "")
                                {
                                    i1 = 11;
                                    //4.把开具成功的红字电子发票生成一份
                                    if (new SystemCompany().CompanyID != 262)
                                    {
                                        t.SaveDzBillInfo(housetax.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, housetax.TaxNo, "", "对应正数发票代码:"+YFPHM, "", 1, DBID, InvType, "", "", "");
                                    }
                                }
                                else
                                {
                                    //按间隔秒数执行一次
                                    System.Threading.Thread.Sleep(iQueryIntervel * 1000);
                                    i1++;
                                }
                            }
                            else
                            {
                                //按间隔秒数执行一次
                                System.Threading.Thread.Sleep(iQueryIntervel * 1000);
                                i1++;
                            }
                        }
                        #endregion
                        // Both outcomes only log, and the result is returned either way, so
                        // callers must read code and data themselves.
                        if (ret.code == "200")
                        {
                            dbLog.LogMessage("航信全电查询请求:" + elec_ServerIP + "?order=" + index);
                            t.InsertSystemLog("航信全电查询请求:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs);

                        }
                        else
                        {
                            dbLog.LogMessage("航信全电查询请求:" + elec_ServerIP + "?order=" + index);
                            t.InsertSystemLog("航信全电查询请求:" + elec_ServerIP + "?order=" + index + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs);
                        }
                        #endregion


                    }
                    else
                    {
                        // No text 200 in the response: the error is logged and ret is returned
                        // with code null.
                        dbLog.LogMessage("航信全电-红字快速开票错误报文返回:" + elec_ServerIP + "?order=" + index);
                        t.InsertSystemLog("航信全电-红字快速开票错误报文返回:" + elec_ServerIP + "?order=" + index);
                    }
               
 
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);

            }
            return ret;
        }


        //发票卷保存，
        public long SaveDzBillInfo(long PrecinctID, string ChargePaymentID, string ChargePreID, string SessionID, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount,
           string Fpqqlsh, string OrderNo, string TaxNo, string BillIdentity, string Remark, string BillDate, int IsBill, int DBID,int invType, long UserID = 0)
        {
            // Saves the electronic bill header through Wygl_APP_DzBillInfo_Save and returns the ID
            // from the first cell of its result. A UserID of 0 is replaced by the logged-in user.
            // Any exception is caught and 0 returned, so callers read 0 as failure.
            long Id = 0; //明细返回
            if (UserID == 0)
            {
                UserID = SystemUsers.UserID;
            }
            try
            {
                COSystemLib.Base.ParameterList lists = new COSystemLib.Base.ParameterList();
                lists.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID));
                lists.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ChargePaymentID));
                lists.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ChargePreID));
                lists.addParameter("@SessionID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));
                lists.addParameter("@CustomerName", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerName));
                lists.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                lists.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                lists.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                lists.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Fpqqlsh));
                lists.addParameter("@OrderNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(OrderNo));
                lists.addParameter("@TaxNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxNo));
                lists.addParameter("@Identity", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(BillIdentity));
                lists.addParameter("@BillDate", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(BillDate));
                lists.addParameter("@Remark", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                lists.addParameter("@IsBill", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(IsBill));
                lists.addParameter("@InvType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(invType));
                lists.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                DataTable table = new DataTable();
                // A DBID above 1 uses this class's own SubConnStringRouteByDBID and decrypts its
                // result.
                if (DBID > 1)
                {
                    string connstr = SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connstr));
                    COSystemLib.DataSource.RunProc(conn, "Wygl_APP_DzBillInfo_Save", lists, table);
                }
                else
                {
                    COSystemLib.DataSource.RunProc("Wygl_APP_DzBillInfo_Save", lists, table);
                }
                if (table.Rows.Count > 0)
                {
                    Id = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0][0]);
                }
            }
            catch (Exception)
            {
            }
            return Id;
        }

        public string SubConnStringRouteByDBID(int DBID)
        {
            // Reads the connection string for DBID from Wygl_System_SubConnConfig in the main
            // database. Returns empty when no row exists. Callers pass the result through
            // PublicFuction.Decrypt.
            string connstr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connstr);
            string strConn = "";
            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList lstparam = new ParameterList();
            lstparam.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(conn, sql, lstparam, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                strConn = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return strConn;
        }
        private void SaveRedOrderNo(String RedOrderNo, String FPQQLSH)
        {
            // Replaces OrderNo FPQQLSH with the red order number on every Bill_DzBillInfo row that
            // has it.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@RedOrderNo", SqlDbType.VarChar, 100, RedOrderNo);
            para.addParameter("@FPQQLSH", SqlDbType.VarChar, 100, FPQQLSH);
            string sql = @" update  Bill_DzBillInfo set OrderNo=@RedOrderNo where OrderNo=@FPQQLSH  ";
            COSystemLib.DataSource.Query(sql, para, objTable);
        }
        private string GetBillNo(String YFPHM)
        {
            // Returns ResBillApplyNo, the first selected column, from the first matching row, or
            // empty. There is no ORDER BY, so if several rows share BillNum, the database decides
            // which comes first.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, YFPHM);
            string sql = @" Select ResBillApplyNo,* From Bill_BillUsed  with (nolock)  where BillNum=@BillNum ";
            COSystemLib.DataSource.Query(sql, para, objTable);
            if (objTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(objTable.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        private DataTable GetBillNoInfo(String YFPHM)
        {
            // Returns all matching Bill_BillUsed rows; callers read BillInfoNo, BillUuid and XXBBH
            // from the first one.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, YFPHM);
            string sql = @" Select ResBillApplyNo,* From Bill_BillUsed  with (nolock)  where BillNum=@BillNum ";
            COSystemLib.DataSource.Query(sql, para, objTable);
            return objTable;
        }
        /// <summary>
        /// 保存航信申请单编号
        /// </summary>
        /// <param name="YFPHM"></param>
        /// <param name="BillNo"></param>
        /// <param name="XXBBH"></param>
        /// <returns></returns>
        private string SaveBillNo(String YFPHM, String BillNo,String XXBBH="")
        {
            // Stores the application bill number and XXBBH for BillNum. Passing empty strings
            // clears both, which is how a failed application is reset. Callers ignore the returned
            // string.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, YFPHM);
            para.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            para.addParameter("@XXBBH", SqlDbType.VarChar, 100, XXBBH);
            string sql = @" update  Bill_BillUsed set ResBillApplyNo=@BillNo,XXBBH=@XXBBH where BillNum=@BillNum  ";
            COSystemLib.DataSource.Query(sql, para, objTable);
            if (objTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(objTable.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 保存航信返回的单据流水号
        /// </summary>
        /// <param name="YFPHM"></param>
        /// <param name="BillInfoNo"></param>
        /// <returns></returns>
        private string SaveBillInfoNo(String YFPHM, String BillInfoNo)
        {
            // Writes only ResBillNo for BillNum.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, YFPHM);
            para.addParameter("@BillInfoNo", SqlDbType.VarChar, 100, BillInfoNo);
            string sql = @" update  Bill_BillUsed set ResBillNo=@BillInfoNo where BillNum=@BillNum  ";
            COSystemLib.DataSource.Query(sql, para, objTable);
            if (objTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(objTable.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 保存返回的编号和uuid
        /// </summary>
        /// <param name="YFPHM"></param>
        /// <param name="BillNo"></param>
        /// <param name="BillUuid"></param>
        /// <param name="BillInfoNo"></param>
        /// <returns></returns>
        private string SaveBillInfoNo(String YFPHM, String BillNo, String BillUuid,String BillInfoNo)
        {
            // Writes ResBillNo, BillUuid and BillInfoNo for BillNum; FastInvoiceRed reads
            // BillInfoNo and BillUuid back as billNo and billUuid.
            DataTable objTable = new DataTable();
            ParameterList para = new ParameterList();
            para.addParameter("@BillNum", SqlDbType.VarChar, 100, YFPHM);
            para.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            para.addParameter("@BillUuid", SqlDbType.VarChar, 100, BillUuid);
            para.addParameter("@BillInfoNo", SqlDbType.VarChar, 100, BillInfoNo);
            string sql = @" update  Bill_BillUsed set ResBillNo=@BillNo,BillUuid=@BillUuid,BillInfoNo=@BillInfoNo where BillNum=@BillNum  ";
            COSystemLib.DataSource.Query(sql, para, objTable);
            if (objTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(objTable.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        ///查询红字确认单数据
        /// </summary>
        /// <param name="BillNum"></param>
        /// <returns></returns>
        public DataTable FindBillUuid(string BillNum)
        {
            // Returns all Bill_BillUsed rows for BillNum. A null or empty BillNum returns an empty
            // table without running a query.
            DataTable dh = new DataTable();
            ReturnCode rs = new ReturnCode();
            if (!string.IsNullOrEmpty(BillNum))
            {
                ParameterList para = new ParameterList();
                para.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
                string sql = " select * from Bill_BillUsed WITH(NOLOCK) where BillNum=@BillNum \n";
                rs = COSystemLib.DataSource.Query(sql, para, dh);
            }
            return dh;
        }
        #region 发票红字链接



        //红字确认单申请接口刷新
        public invoice_redConfirmResult redConfirmQuery(string paymentIDs, string preIDs, string billNo)
        {
            // Queries the red confirmation status for billNo and returns the parsed result.
            // Success is recognised by the text billUuid in the response. Otherwise only message
            // is set, to the raw response, and code stays null.
            try
            {

                HouseTaxInfo housetax = new HouseTaxInfo();
                invoice_redConfirmQuery reqObj = new invoice_redConfirmQuery();
                invoice_redConfirmResult retObj = new invoice_redConfirmResult();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    housetax = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    housetax = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = housetax.TaxNo;
                access_token = housetax.Token;
                APPKey = housetax.AppID;
                APPSecret = housetax.AppKey;
                elec_ServerIP = housetax.dzfpURL; //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore   http://IP:port/cloud开具发票使用该地址，项目名固定cloud
                unitMethod();

                // applySource is sent as 0, with the seller tax number from the settings.
                reqObj.applySource = 0;
                reqObj.billId = billNo;
                reqObj.taxNum = housetax.TaxNo; //税号
                string reqData = JsonConvert.SerializeObject(reqObj);

                dbLog.LogMessage("航信全电红字信息表查询请求报文:" + elec_ServerIP + "?order=" + reqData);
                t.InsertSystemLog("航信全电红字信息表查询请求报文:" + elec_ServerIP + "?order=" + reqData);
                string method = "/salescore/lan/redConfirm/query.do";

                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(reqData, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    reqData = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                    dbLog.LogMessage("航信全电红字信息表查询请求报文--加密后:" + elec_ServerIP + "?order=" + reqData);
                    t.InsertSystemLog("航信全电红字信息表查询请求报文--加密后:" + elec_ServerIP + "?order=" + reqData);
                }
                string reqRet = COSystemLib.Base.DoHttpPost.DoPostJson(reqData, elec_ServerIP + method);

                if (AesKey != "")
                {
                    dbLog.LogMessage("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                    t.InsertSystemLog("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                    JObject jo = JObject.Parse(reqRet);
                    string jiemi = jo["data"] + "";
                    if (jiemi != null && jiemi != "")
                    {
                        string mingwen = AESDecrypt(jiemi, APPSecret);
                        if (mingwen.StartsWith("["))
                        {
                            jo["data"] = mingwen;
                        }
                        else
                        {
                            mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                            jo["data"] = mingwen;
                        }
                    }
                    reqRet = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                }

                if (reqRet.Contains("billUuid"))
                {
                    retObj = JsonConvert.DeserializeObject<invoice_redConfirmResult>(reqRet);
                }
                else
                {
                    retObj.message = reqRet;
                }
                dbLog.LogMessage("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                t.InsertSystemLog("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                return retObj;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //红字信息表刷新
        public invoice_redConfirmRefreshResult RedRefreshLoad(string paymentIDs, string preIDs, string billUuid, int InvType)
        {
            // Posts a red-form refresh for billUuid and returns the parsed result. InvType does
            // not affect the request.
            try
            {


                HouseTaxInfo housetax = new HouseTaxInfo();
                invoice_redConfirmRefresh redRefreshLoad = new invoice_redConfirmRefresh();
                invoice_redConfirmRefreshResult ret = new invoice_redConfirmRefreshResult();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    housetax = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    housetax = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = housetax.TaxNo;
                access_token = housetax.Token;
                APPKey = housetax.AppID;
                APPSecret = housetax.AppKey;
                elec_ServerIP = housetax.dzfpURL; //http://IP:port/salescore/lan送货单使用该地址，项目名固定salescore   http://IP:port/cloud开具发票使用该地址，项目名固定cloud
                unitMethod();
                redRefreshLoad.billUuid = billUuid;
                redRefreshLoad.identity = "0";//等0
                // The window runs from 59 days back through today, both in local time.
                redRefreshLoad.startTime = DateTime.Now.AddDays(-59).ToString("yyyy-MM-dd");
                redRefreshLoad.endTime = DateTime.Now.ToString("yyyy-MM-dd");
                string method = "/salescore/lan/red-apply-down";
                string reqData = JsonConvert.SerializeObject(redRefreshLoad);
                dbLog.LogMessage("航信全电航信全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + reqData);
                t.InsertSystemLog("航信全电航信全电开票请求:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + reqData);
                if (AesKey != "")
                {
                    string encryptStr = AESEncrypt(reqData, APPSecret);//加密报文 2019-05-29新添加
                    string requesttime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string requestid = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    reqData = "{\"version\":\"1.0\",\"appId\":\"" + APPKey + "\",\"requestTime\":\"" + requesttime + "\",\"requestId\":\"" + requestid + "\",\"data\":\"" + encryptStr + "\"}";
                    dbLog.LogMessage("航信全电航信全电开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + reqData);
                    t.InsertSystemLog("航信全电航信全电开票请求--加密后:" + elec_ServerIP + "APPKey:" + APPKey + ",NNtaxnum:" + NNtaxnum + ",method" + method + "?requestStr=" + reqData);
                }
                string reqRet = COSystemLib.Base.DoHttpPost.DoPostJson(reqData, elec_ServerIP + method);
                if (AesKey != "")
                {
                    dbLog.LogMessage("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                    t.InsertSystemLog("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                    JObject jo = JObject.Parse(reqRet);
                    string jiemi = jo["data"] + "";//转成字符串，否则是JToken
                    if (jiemi != null && jiemi != "")
                    {
                        string mingwen = AESDecrypt(jiemi, APPSecret);
                        if (mingwen.StartsWith("["))
                        {
                            jo["data"] = mingwen;
                        }
                        else
                        {
                            mingwen = mingwen.Substring(1, mingwen.Length - 2); //取出头和尾
                            jo["data"] = mingwen;
                        }
                    }
                    reqRet = Convert.ToString(jo).Replace("\"[", "[").Replace("]\"", "]").Replace("\\", "").Replace("\r", "").Replace("\n", ""); //去掉头和尾及反斜杠
                }

                // An empty response returns the blank result object with all fields null.
                if (reqRet != "")
                {
                    ret = JsonConvert.DeserializeObject<invoice_redConfirmRefreshResult>(reqRet);
                }
                dbLog.LogMessage("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                t.InsertSystemLog("航信全电红字信息表查询返回报文:" + elec_ServerIP + "?order=" + reqRet);
                return ret;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Encrypts with AES in ECB mode with PKCS7 padding and returns the ciphertext as hex. The
        /// key is the UTF-8 bytes of APPSecret, which RijndaelManaged accepts only at 16, 24 or 32
        /// bytes; other lengths make setting Key throw. An empty APPSecret falls back to parameter
        /// 3035200605/7. E.g. a 20-byte input pads to 32 bytes and gives 64 hex characters.
        /// </summary>
        public String AESEncrypt(String encryptStr, String APPSecret = "")
        {
            SystemParamValue p = new SystemParamValue();
            if (APPSecret == "")
            {
                APPSecret = p.getParamValue("3035200605", "7");
            }
            Byte[] keyArray = UTF8Encoding.UTF8.GetBytes(APPSecret);
            Byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(encryptStr);


            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            //获取之后再用BitConverter进行格式化
            String encryptStrReturen = BitConverter.ToString(resultArray).Replace("-", String.Empty);
            // BitConverter writes uppercase pairs joined by dashes, so bytes 0x0A and 0xFF give
            // "0A-FF", which becomes "0AFF" once the dashes are removed.
            return encryptStrReturen;
        }

        /// <summary>
        /// Reverses AESEncrypt: hex text back to bytes, decryption in AES-ECB with PKCS7 under the
        /// UTF-8 APPSecret key, then the plaintext read as UTF-8. Static, so it needs no instance.
        /// A wrong key usually surfaces as a CryptographicException from the padding check.
        /// </summary>
        public static String AESDecrypt(String toDecrypt, String APPSecret = "")
        {
            SystemParamValue p = new SystemParamValue();
            if (APPSecret == "")
            {
                APPSecret = p.getParamValue("3035200605", "7");
            }
            Byte[] keyArray = Encoding.UTF8.GetBytes(APPSecret);
            Byte[] toDecryptArray = strToToHexByte(toDecrypt);//AES解密参数专用

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
        /// <summary>
        /// UTF-8 shortcut for the two-argument overload.
        /// </summary>
        public static String DecodeBase64(String source)
        {
            return DecodeBase64(Encoding.UTF8, source);
        }
        /// <summary>
        /// Turns hex text into bytes two digits at a time after removing spaces; case does not
        /// matter, e.g. "0a 1F" gives 0x0A, 0x1F.
        /// </summary>
        private static byte[] strToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        /// <summary>
        /// Decodes base64 into text with the given encoding. FromBase64String runs before the try,
        /// so malformed base64 throws to the caller; only a failure inside GetString returns the
        /// input unchanged.
        /// </summary>
        public static string DecodeBase64(System.Text.Encoding encode, string result)
        {
            string strReturn = "";
            byte[] outputb = Convert.FromBase64String(result);
            try
            {
                strReturn = encode.GetString(outputb);
            }
            catch
            {
                strReturn = result;
            }

            return strReturn;
        }


    }
}
