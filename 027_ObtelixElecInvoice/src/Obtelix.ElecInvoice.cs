/*
 * Produces, voids, downloads and displays electronic bill receipts through the Qiyuesuo SDK, and
 * keeps the receipt's contract id and view URL on the matching Bill_BillUsed row. CreateBill reads
 * one bill through a stored procedure and hands that data to SendByCategory, which drafts the
 * contract, seals it and copies it to the customer. It then writes the contract id into
 * Bill_BillUsed.serialNumber. InvalidBill, DowloadBill and ViewBill look that serialNumber up by
 * row id, so they only work on rows that CreateBill has already completed. The other classes are
 * string-only property holders for token, stamping, seal and barcode data.
 */
using InvoiceBaiWang;
using InvoiceBaiWang.Entity.Request;
using InvoiceBaiWang.Serializer;
using Obtelix.ElecInvoice;
using Newtonsoft.Json;
using NuonuoSDK;
using Org.BouncyCastle.Asn1.Cms;
using QiyuesuoSDK;
using QiyuesuoSDK.Bean.Request;
using QiyuesuoSDK.Connect.Request;
using QiyuesuoSDK.SignAlgo;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Timer = System.Timers.Timer;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Request holder for a token call: an app id and a timestamp, both kept as strings. Nothing
    /// here formats or checks the timestamp, so the caller must supply it already in the form the
    /// service expects.
    /// </summary>
    public class getTokenByAppId
    {
        private string _appId;
        private string _timestamp;
        public string appId
        {
            get { return _appId; }
            set { _appId = value; }
        }
        public string timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
    }
    /// <summary>
    /// Response holder for a token call. Every field is a string, even expires, targetType and
    /// level, which the comments below describe as seconds or numeric codes. A caller must parse
    /// them before comparing them as numbers, for example targetType "2" against an enterprise
    /// check.
    /// </summary>
    public class getTokenByAppIdresult
    {
        private string _token;
        private string _refressToken;
        private string _expires;
        private string _targetId;
        private string _targetType;
        private string _level;
        private string _enterpriseId;
        private string _evidence;
        private string _businessAppId;
        private string _operType;
        //成功时返回授权码。10秒内有效，并且只能使用一次。
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
        //用于获取新access_token
        public string refressToken
        {
            get { return _refressToken; }
            set { _refressToken = value; }
        }
        /// <summary>
        /// 可使用该access_token访问的接口权限之过期时间（秒）。
        /// 可访问Api列表中接口时需传递以下参数：access_token
        /// </summary>
        public string expires
        {
            get { return _expires; }
            set { _expires = value; }
        }
        /// <summary>
        /// 该access_token调用接口时接口数据对应的 归属实体ID。access_token标识应用程序，而targetId则标识一个实体，如合同，或者文件夹等。
        /// 其值当targetType对应的值为：
        /// 1：targetId即为 用户ID（member_id），
        /// 2：targetId为企业ID（enterpriseId），
        /// 3：targetId为文件夹（folderId），
        /// 6：targetId为印章（sealId）
        /// </summary>
        public string targetId
        {
            get { return _targetId; }
            set { _targetId = value; }
        }
        /// <summary>
        /// 该access_token调用接口时接口数据对应的 归属实体类型。access_token标识应用程序，而targetType则标识一个实体，如合同，或者文件夹等。
        /// 1：个人用户
        /// 2：企业用户
        /// 3：文件夹
        /// </summary>
        public string targetType
        {
            get { return _targetType; }
            set { _targetType = value; }
        }
        /// <summary>
        /// 认证等级
        /// 0=未认证
        /// 1=个人实名认证
        /// 3=企业认证
        /// </summary>
        public string level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// 企业ID = 企业认证证件类型(4) + 企业认证证件编号
        /// </summary>
        public string enterpriseId
        {
            get { return _enterpriseId; }
            set { _enterpriseId = value; }
        }
        /// <summary>
        /// 基于自身业务的编号。此业务编码为契约锁 为对接方约定，以区分调用方，API提供方通过 业务编码和token绑定的企业ID（enterpriseId)，记录API调用方对应的数据存储方式，在后续 接口调用过程中通过access_token 来决策数据的存取方式。
        /// </summary>
        public string evidence
        {
            get { return _evidence; }
            set { _evidence = value; }
        }
        /// <summary>
        /// 基于自身业务的编号。此业务编码为契约锁 为对接方约定，以区分调用方，API提供方通过 业务编码和token绑定的企业ID（enterpriseId)，记录API调用方对应的数据存储方式，在后续 接口调用过程中通过access_token 来决策数据的存取方式。
        /// </summary>
        public string businessAppId
        {
            get { return _businessAppId; }
            set { _businessAppId = value; }
        }
        /// <summary>
        /// 获取token的类型
        /// 无=首次获取
        /// FORCE_NEW_TOKEN=强制新建（重复调用接口将吊销原token）
        /// USE_EXIST_TOKEN=复用旧token（优先尝试复用当前API调用方之前获取过的token，若无可复用的token，则会担心一个新的token）
        /// </summary>
        public string operType
        {
            get { return _operType; }
            set { _operType = value; }
        }
    }
    /// <summary>
    /// Result of a stamping job: the job id plus the stamped document as a base64 string. A caller
    /// must decode file before writing it as bytes.
    /// </summary>
    public class stampFileresult
    {
        /// <summary>
        /// Holds a numeric job id as text, so an id too large for int still fits without loss; a
        /// caller needing a number must parse it as long.
        /// </summary>
        private string _jobId;//long
        private string _file;
        public string jobId
        {
            get { return _jobId; }
            set { _jobId = value; }
        }
        //文件base64字符串
        public string file
        {
            get { return _file; }
            set { _file = value; }
        }
    }
    /// <summary>
    /// Request for stamping one document: credentials (token, appId), the document itself, and
    /// optional seal and barcode settings. Nested objects stay null until assigned, so a caller
    /// that skips seal or codeBar sends none. Per the seal comment below, the service then falls
    /// back to its default seal.
    /// </summary>
    public class stampFile
    {
        private string _token;
        private string _appId;
        private @file _file;
        private seal _seal;
        private codeBar _codeBar;
        // 企业用户调用接口获取的token
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
        // 已通过授权登记的应用程序appId
        public string appId
        {
            get { return _appId; }
            set { _appId = value; }
        }
        // 需要盖章文件
        public @file file
        {
            get { return _file; }
            set { _file = value; }
        }
        /** 使用印章，可选，不传时使用默认印章
         seal 调用此参数app_id对应的应用应签署的印章信息。若要用公司的印章，请先联系契约锁授权添加印章，授权通过后可通过API获取印章列表(GET 获取印章列表)，以获得sealId的值。
         不赋值时，则直接使用管理后台的印章管理中设置的 “默认印章”给文件签章。*/
        public seal seal
        {
            get { return _seal; }
            set { _seal = value; }
        }
        /// <summary>
        /// Optional barcode to print on the stamped document; its size and position are set in the
        /// codeBar class, in millimetres.
        /// </summary>
        public codeBar codeBar
        {
            get { return _codeBar; }
            set { _codeBar = value; }
        }
    }
    /// <summary>
    /// Describes the document to stamp. fileB64 carries the content as base64, while fileSource and
    /// fileType name its kind. templateData is a plain string here, not the templateData class
    /// below, so any structured template must be turned into text by the caller first.
    /// </summary>
    public class file
    {
        private string _title;
        private string _fileSource;
        private string _fileB64;
        //只支持docx，wps，pdf，zip，jpg，png
        private string _fileType;
        // 使用条码时传的参数中的数据 template_data格式如下
        private string _templateData;
        private string _fileDesc;

        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        /** 文件来源类型，可以选PDF_FILE、WORD_FILE、IMG_FILE、ZIP_FILE */
        public string fileSource
        {
            get { return _fileSource; }
            set { _fileSource = value; }
        }
        /// <summary>
        /// Document content as a base64 string; the whole file is held in memory as text, about
        /// four thirds of its byte size.
        /// </summary>
        public string fileB64
        {
            get { return _fileB64; }
            set { _fileB64 = value; }
        }

        public string fileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        public string templateData
        {
            get { return _templateData; }
            set { _templateData = value; }
        }

        public string fileDesc
        {
            get { return _fileDesc; }
            set { _fileDesc = value; }
        }
    }
    /// <summary>
    /// Wrapper whose single member is a root, giving template values one level of nesting under the
    /// name root.
    /// </summary>
    public class templateData
    {
        private root _root;
        public root root
        {
            get { return _root; }
            set { _root = value; }
        }
    }
    /// <summary>
    /// Flat set of bill values for a template: header fields (company, customer, bill number and
    /// code, house, dates, totals, remark, user) plus exactly five numbered charge-line slots. A
    /// bill with more than five charge items has no slot beyond chargePaid5 in this type. All
    /// values are strings, so amounts and dates must already be formatted as they should appear.
    /// </summary>
    public class root
    {
        private string _companyName;
        private string _customerName;
        private string _billNum;
        private string _billCode;
        private string _houseName;
        private string _usedDate;
        /// <summary>
        /// Total amount written out as text, next to BillFund below; the two are separate strings
        /// and nothing here keeps them consistent.
        /// </summary>
        private string _BillFundToUpper;
        private string _BillFund;
        private string _squareTypeName;
        private string _remark;
        private string _UserName;
        private string _chargeItemName1;
        private string _calcDate1;
        private string _amount1;
        private string _price1;
        private string _chargePaid1;
        private string _chargeItemName2;
        private string _calcDate2;
        private string _amount2;
        private string _price2;
        private string _chargePaid2;
        private string _chargeItemName3;
        private string _calcDate3;
        private string _amount3;
        private string _price3;
        private string _chargePaid3;
        private string _chargeItemName4;
        private string _calcDate4;
        private string _amount4;
        private string _price4;
        private string _chargePaid4;
        private string _chargeItemName5;
        private string _calcDate5;
        private string _amount5;
        private string _price5;
        private string _chargePaid5;
        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        public string billNum
        {
            get { return _billNum; }
            set { _billNum = value; }
        }
        public string billCode
        {
            get { return _billCode; }
            set { _billCode = value; }
        }
        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        public string usedDate
        {
            get { return _usedDate; }
            set { _usedDate = value; }
        }
        public string BillFundToUpper
        {
            get { return _BillFundToUpper; }
            set { _BillFundToUpper = value; }
        }
        public string BillFund
        {
            get { return _BillFund; }
            set { _BillFund = value; }
        }
        public string squareTypeName
        {
            get { return _squareTypeName; }
            set { _squareTypeName = value; }
        }
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// Charge-line slot 1. Each slot has a name, calculation date, amount, price and paid
        /// value, and slots 2 to 5 repeat the same five fields. Unused slots stay null.
        /// </summary>
        public string chargeItemName1
        {
            get { return _chargeItemName1; }
            set { _chargeItemName1 = value; }
        }
        public string calcDate1
        {
            get { return _calcDate1; }
            set { _calcDate1 = value; }
        }
        public string amount1
        {
            get { return _amount1; }
            set { _amount1 = value; }
        }
        public string price1
        {
            get { return _price1; }
            set { _price1 = value; }
        }
        public string chargePaid1
        {
            get { return _chargePaid1; }
            set { _chargePaid1 = value; }
        }
        public string chargeItemName2
        {
            get { return _chargeItemName2; }
            set { _chargeItemName2 = value; }
        }
        public string calcDate2
        {
            get { return _calcDate2; }
            set { _calcDate2 = value; }
        }
        public string amount2
        {
            get { return _amount2; }
            set { _amount2 = value; }
        }
        public string price2
        {
            get { return _price2; }
            set { _price2 = value; }
        }
        public string chargePaid2
        {
            get { return _chargePaid2; }
            set { _chargePaid2 = value; }
        }
        public string chargeItemName3
        {
            get { return _chargeItemName3; }
            set { _chargeItemName3 = value; }
        }
        public string calcDate3
        {
            get { return _calcDate3; }
            set { _calcDate3 = value; }
        }
        public string amount3
        {
            get { return _amount3; }
            set { _amount3 = value; }
        }
        public string price3
        {
            get { return _price3; }
            set { _price3 = value; }
        }
        public string chargePaid3
        {
            get { return _chargePaid3; }
            set { _chargePaid3 = value; }
        }
        public string chargeItemName4
        {
            get { return _chargeItemName4; }
            set { _chargeItemName4 = value; }
        }
        public string calcDate4
        {
            get { return _calcDate4; }
            set { _calcDate4 = value; }
        }
        public string amount4
        {
            get { return _amount4; }
            set { _amount4 = value; }
        }
        public string price4
        {
            get { return _price4; }
            set { _price4 = value; }
        }
        public string chargePaid4
        {
            get { return _chargePaid4; }
            set { _chargePaid4 = value; }
        }
        public string chargeItemName5
        {
            get { return _chargeItemName5; }
            set { _chargeItemName5 = value; }
        }
        public string calcDate5
        {
            get { return _calcDate5; }
            set { _calcDate5 = value; }
        }
        public string amount5
        {
            get { return _amount5; }
            set { _amount5 = value; }
        }
        public string price5
        {
            get { return _price5; }
            set { _price5 = value; }
        }
        public string chargePaid5
        {
            get { return _chargePaid5; }
            set { _chargePaid5 = value; }
        }
    }
    /// <summary>
    /// Groups which seal to use (sealInfo) with where and how to place it (ruleInfo). Either may be
    /// left null, and per the seal comment on stampFile, leaving the whole seal out selects the
    /// default seal.
    /// </summary>
    public class seal
    {
        // 文件签章-盖章信息setSealInfo
        private sealInfo _sealInfo;
        // 文件签章-盖章规则setOverrideInfo
        private ruleInfo _ruleInfo;
        public sealInfo sealInfo
        {
            get { return _sealInfo; }
            set { _sealInfo = value; }
        }
        public ruleInfo ruleInfo
        {
            get { return _ruleInfo; }
            set { _ruleInfo = value; }
        }
    }
    /// <summary>
    /// Names one seal by id and the signature algorithm to use. Both are free strings with no
    /// checks in this type.
    /// </summary>
    public class sealInfo
    {
        private string _sealId;
        private string _algo;
        // 印章已经绑定的证书ID，可以通过获取印章列表接口查询得到（可以指定印章）
        public string sealId
        {
            get { return _sealId; }
            set { _sealId = value; }
        }
        // RSA2签名算法
        public string algo
        {
            get { return _algo; }
            set { _algo = value; }
        }
    }
    /// <summary>
    /// Placement rule for a seal: version, rule id, rule type and an optional rectangle. Per the
    /// comments below, the seam rule types need version 2.0, so version and ruleType must be set
    /// together.
    /// </summary>
    public class ruleInfo
    {
        private string _version;
        private string _ruleId;
        private string _ruleType;
        private rectangleRule _rectangleRule;
        // 版本号，目前支持1.0和2.0，其中2.0为根据关键字进行盖章位置定位 1.0和2.0可选其一。
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        // 盖章规则ID（可以指定盖章规则）
        public string ruleId
        {
            get { return _ruleId; }
            set { _ruleId = value; }
        }
        /**
         * 盖章规则类型，目前支持长方形 追击 页码：SEAL_RULE_TYPE_RECT_ONE_TIME 无序号 SEAL_RULE_TYPE_RECT_ONE_TIME 无序号 骑缝章：SEAL_RULE_TYPE_RECT_SEAM 无序号 SEAL_RULE_TYPE_RECT_ONE_SEQ 有序号 平均章：SEAL_RULE_TYPE_AVG_RECT_SEAM 无序号 SEAL_RULE_TYPE_AVG_RECT_ONE_SEQ 有序号 关键词：SEAL_RULE_TYPE_KEYWORD 无序号 SEAL_RULE_TYPE_KEYWORD_ONE_SEQ 有序号 (骑缝章规则只有有版本号为2.0时可用）
         * 长方形：SEAL_RULE_TYPE_RECT_ONE_TIME  
         * 骑缝章：SEAL_RULE_TYPE_RECT_SEAM  
         * 平均章：SEAL_RULE_TYPE_AVG_RECT_SEAM 
         * 关键词：SEAL_RULE_TYPE_KEYWORD  
         */
        public string ruleType
        {
            get { return _ruleType; }
            set { _ruleType = value; }
        }
        public rectangleRule rectangleRule
        {
            get { return _rectangleRule; }
            set { _rectangleRule = value; }
        }
    }
    /// <summary>
    /// Rectangle placement for a seal. Margins from each page edge are in millimetres, and moveType
    /// chooses how repeated stamps wrap across the page. All values are strings, so "10" means 10
    /// mm only once the service parses it.
    /// </summary>
    public class rectangleRule
    {
        private string _page;
        private string _bottom;
        private string _top;
        private string _left;
        private string _right;
        private string _moveType;
        private offset _offset;
        // 盖章页码，当ruleType为 3，4，5，6必传，其他情况不用填写
        public string page
        {
            get { return _page; }
            set { _page = value; }
        }
        // 盖章印章距离页面下边距mm数
        public string bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
        // 盖章位置距离页面上边距mm数
        public string top
        {
            get { return _top; }
            set { _top = value; }
        }
        // 盖章印章距离页面左边距mm数
        public string left
        {
            get { return _left; }
            set { _left = value; }
        }
        // 盖章印章距离页面右边距mm数
        public string right
        {
            get { return _right; }
            set { _right = value; }
        }
        /**
         * 换行方式，1：右下一单元页换行，2右一下单元页换行，3：左下一单元页换行，4 左上一单元页换行，5 下页上下换行，6上页下下页，7 左右换行，8 右左换行
         * 
         * 例如：宽度为100mm，盖章位置间隔偏移量为10mm ，换行方式是 2 那么盖章的过程就是 到了最右端，会盖章到 left页面 距离最顶端偏移量为 10mm 到位置，然后从左到右盖章，到了最右端还是距离最顶端偏移量为10mm 然后下一个单元盖章 再次从顶部平移 10mm 开始从右到左盖章
         */
        public string moveType
        {
            get { return _moveType; }
            set { _moveType = value; }
        }
        /// <summary>
        /// Gap between repeated stamps, used with moveType to step each next stamp position.
        /// </summary>
        public offset offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
    }
    /// <summary>
    /// Horizontal (x) and vertical (y) spacing between consecutive stamps, in millimetres, kept as
    /// strings.
    /// </summary>
    public class offset
    {
        private string _x;
        private string _y;
        // 盖章之间的偏移量，单位mm（这个取决web端盖章时 盖章一个签章后 间距的像素计算得到离实物签章之间的距离）
        public string x
        {
            get { return _x; }
            set { _x = value; }
        }
        // 盖章之间的偏移量，单位mm（这个取决web端盖章时 盖章一个签章后 间距的像素计算得到离实物签章之间的距离）
        public string y
        {
            get { return _y; }
            set { _y = value; }
        }
    }
    /// <summary>
    /// Size and position of a barcode on the document. Width and height are in millimetres, and the
    /// page and four edge margins use the same millimetre convention as rectangleRule.
    /// </summary>
    public class codeBar
    {
        //二维码显示的文字
        private string _context;
        //二维码的宽度，单位：mm
        private string _barcodeWidth;
        //二维码的高度，单位：mm
        private string _barcodeHeight;
        //二维码所在的页面 （可以指定页码）
        private string _page;
        //二维码距离页面下边距mm数
        private string _bottom;
        //二维码距离页面上边距mm数
        private string _top;
        //二维码距离页面左边距mm数
        private string _left;
        //二维码距离页面右边距mm数
        private string _right;
        public string context
        {
            get { return _context; }
            set { _context = value; }
        }
        public string barcodeWidth
        {
            get { return _barcodeWidth; }
            set { _barcodeWidth = value; }
        }
        public string barcodeHeight
        {
            get { return _barcodeHeight; }
            set { _barcodeHeight = value; }
        }
        public string page
        {
            get { return _page; }
            set { _page = value; }
        }
        public string bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
        public string top
        {
            get { return _top; }
            set { _top = value; }
        }
        public string left
        {
            get { return _left; }
            set { _left = value; }
        }
        public string right
        {
            get { return _right; }
            set { _right = value; }
        }
    }

    #region 契约锁
    /// <summary>
    /// Entry point for receipt work on the Qiyuesuo SDK. Every public method catches all exceptions
    /// and reports them as a return value instead of throwing. Each method except DowloadBill and
    /// ViewBill returns JSON with ResultCode 1 for success and -1 for failure. DowloadBill returns
    /// the SDK's string directly on success, and ViewBill also returns a bare string on failure.
    /// </summary>
    public class ElecInvoiceReceiptQiyuesuo
    {
        /// <summary>
        /// Shared by all instances. Each catch block below writes the same text to both this log
        /// and the operation log.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();
        /// <summary>
        /// 调用契约锁接口生成电子收据
        /// </summary>
        /// <param name="BillNum">发票材料主号</param>
        /// <param name="BillCode">发票材料子号</param>
        /// <param name="BillType">单据类型，如：水、电、服务等</param>
        /// <returns>生成结果</returns>
        public String CreateBill(String BillNum, String BillCode, String BillType, string iPhone)
        {
            // Flow: fetch the bill by number, code and type. If no row exists, return -1 with a
            // not-found message. Otherwise draft, seal and copy-send a contract, build a view URL
            // from the contract id, and store both on the bill row. Any exception from the
            // database or the SDK is logged and returned as -1 with the exception message.
            try
            {
                //发票id
                ParameterList par = new ParameterList();
                // Size 0 leaves the length to the provider; the same three keys identify the bill
                // in the update further down.
                par.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                par.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                par.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                DataTable dtBill = new DataTable();
                // Only the row count decides the branch below; rc is not inspected, so a failing
                // procedure that returns no rows looks the same as a missing bill.
                ReturnCode rc = DataSource.RunProc("Charge_Bill_DisplayForReceiptQiyuesuo", par, dtBill);
                if (dtBill.Rows.Count > 0)
                {
                    // A dash-free GUID is exactly 32 characters, so Substring(0, 32) keeps all of
                    // it.
                    string Resid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                    // Only the first returned row is used for customer name and phone; further
                    // rows are ignored here, though the whole table goes to DraftByCategory.
                    string customerName = PublicFuction.CNullToStr(dtBill.Rows[0]["CustomerName"]);
                    string MobilePhone = string.Empty;
                    // An explicit iPhone argument wins; otherwise the phone comes from the bill's
                    // MobilePhone column.
                    if (!string.IsNullOrEmpty(iPhone))
                    {
                        MobilePhone = iPhone;
                    }
                    else
                    {
                        // The column may hold several numbers joined by '|'. For example, "A|B"
                        // splits into ["A","B"] and A is used. Split always returns at least one
                        // element, so an empty column yields one empty string and the phone
                        // becomes empty.
                        string[] phones = PublicFuction.CNullToStr(dtBill.Rows[0]["MobilePhone"]).Split('|');
                        if (phones.Length > 0)
                        {
                            MobilePhone = phones[0];
                        }
                    }
                    // The order matters: DraftByCategory creates the contract and returns its id
                    // in Result.Id. Sealing and copy-sending both need that id, so they cannot run
                    // before the draft. A failure in any step throws into the catch below, and the
                    // bill row is then not updated.
                    SendByCategory sendByCategory = new SendByCategory();
                    var sdkResponse = sendByCategory.DraftByCategory(dtBill, BillNum);
                    sendByCategory.CompanySealSignByCategoryConfig(sdkResponse.Result.Id);
                    sendByCategory.Copysend(sdkResponse.Result.Id, customerName, MobilePhone);
                    // The base host comes from system parameters by fixed keys. It is joined to
                    // the path with no separator check, so a host ending in '/' gives a double
                    // slash.
                    String OnlinePayHost = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "46");
                    // The contract id rides in the query string, so the display page can find the
                    // contract from the URL alone.
                    String BillUrl = OnlinePayHost + "/PropertyManagement/charge/chargepay/BillDzDisplay.aspx?contractId=" + sdkResponse.Result.Id;
                    par = new ParameterList();
                    par.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                    par.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                    par.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                    par.addParameter("@serialNumber", SqlDbType.VarChar, 0, sdkResponse.Result.Id);
                    par.addParameter("@BillUrl", SqlDbType.VarChar, 0, BillUrl);
                    // The same URL goes into both the JPG and PDF columns. serialNumber receives
                    // the contract id, which InvalidBill, DowloadBill and ViewBill later read back
                    // by row id.
                    rc = DataSource.Execute("update Bill_BillUsed set BillJPGUrl=@BillUrl,BillPDFUrl=@BillUrl,serialNumber=@serialNumber where BillNum=@BillNum and BillCode=@BillCode and BillType=@BillType", par);
                    // Success is reported as soon as the update statement returns; its ReturnCode
                    // in rc is not checked.
                    return JsonConvert.SerializeObject(new { ResultCode = 1, ResultMsg = "" });
                }
                else
                {
                    return JsonConvert.SerializeObject(new { ResultCode = -1, ResultMsg = "发票不存在" });
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are joined with a comma so that a single log entry
                // carries both.
                dbLog.LogMessage(String.Format("契约锁生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(String.Format("契约锁生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return JsonConvert.SerializeObject(new { ResultCode = -1, ResultMsg = ex.Message });
            }
        }
        /// <summary>
        /// 作废电子收据
        /// </summary>
        /// <param name="rowID"></param>
        /// <param name="Reason"></param>
        /// <returns></returns>
        public String InvalidBill(int rowID, string Reason)
        {
            // Looks up the contract id stored by CreateBill, then asks the SDK to void that
            // contract with the given reason. If no row has this id, Rows[0] throws and the catch
            // returns -1.
            try
            {
                DataTable dBillUsed = new DataTable();
                // The id is joined into the SQL text directly and no parameter list is passed,
                // hence the null argument.
                DataSource.Query("select serialNumber from Bill_BillUsed where id=" + rowID, null, dBillUsed);
                // If CreateBill never ran for this row, serialNumber holds whatever CNullToStr
                // returns for a null value, and that is what gets passed to Invalid.
                string serialNumber = PublicFuction.CNullToStr(dBillUsed.Rows[0][0]);
                //调用契约锁接口作废契约（电子收据作废）
                SendByCategory sendByCategory = new SendByCategory();
                sendByCategory.Invalid(serialNumber, Reason);
                // Success means only that Invalid did not throw; the SDK call's own result is not
                // examined here.
                return JsonConvert.SerializeObject(new { ResultCode = 1, ResultMsg = "" });
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return JsonConvert.SerializeObject(new { ResultCode = -1, ResultMsg = ex.Message });
            }
        }
        /// <summary>
        /// 下载电子收据--有权限限制
        /// </summary>
        /// <param name="rowID"></param>
        /// <returns></returns>
        public String DowloadBill(long rowID)
        {
            // Uses the same lookup as InvalidBill and returns the SDK's download result string
            // directly. On success the caller gets that string, not the ResultCode JSON, so
            // success and failure come back in different shapes.
            try
            {
                DataTable dBillUsed = new DataTable();
                DataSource.Query("select serialNumber from Bill_BillUsed where id=" + rowID, null, dBillUsed);
                string serialNumber = PublicFuction.CNullToStr(dBillUsed.Rows[0][0]);
                //调用契约锁接口获取下载链接（电子收据下载）
                SendByCategory sendByCategory = new SendByCategory();
                return sendByCategory.Download(serialNumber);
            }
            catch (Exception ex)
            {
                // Writes the same message text as InvalidBill's catch, so log entries from the two
                // methods read alike.
                dbLog.LogMessage(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return JsonConvert.SerializeObject(new { ResultCode = -1, ResultMsg = ex.Message });
            }
        }
        /// <summary>
        /// 查看电子收据--带有效期限的
        /// </summary>
        /// <param name="rowID"></param>
        /// <returns></returns>
        public String ViewBill(long rowID)
        {
            // Uses the same lookup as the methods above and returns the temporary view link from
            // ViewUrl. The inline comment below gives that link three minutes of validity, so a
            // caller should not store it.
            try
            {
                DataTable dBillUsed = new DataTable();
                DataSource.Query("select serialNumber from Bill_BillUsed where id=" + rowID, null, dBillUsed);
                string serialNumber = PublicFuction.CNullToStr(dBillUsed.Rows[0][0]);
                //调用契约锁接口查看电子收据(获取临时链接地址（3分钟有效）)
                SendByCategory sendByCategory = new SendByCategory();
                return sendByCategory.ViewUrl(serialNumber);
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(String.Format("契约锁作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                // Unlike the other methods, a failure here returns the bare exception message
                // instead of ResultCode JSON, so a caller cannot tell an error from a URL by its
                // format.
                return ex.Message;
            }
        }
    }
    #endregion
}
