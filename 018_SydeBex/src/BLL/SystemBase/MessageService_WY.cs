/*
 * Business-logic helpers and data carriers for system-level operations: mobile push messages,
 * budget approval, SMS sending, token and login data, registration info, start-up pictures, areas,
 * company info and file attachments. Most operations build a ParameterList, run a stored procedure
 * or SQL statement through DataSource, and read back a ReturnCode plus an optional DataTable.
 * Results go back to callers as ResponseData, where code "0000" means success and other codes
 * carry the failure, or as ReturnCode, or as typed lists filled from the table rows. The entity
 * classes hold no shared state; each call reads the values set on the object or on its arguments
 * just before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using COSystemLib.Base;
using System.Web;
using System.Web.Configuration;
using SydeBex.Entity.System;
using COSystemLib.Ado;
using Microsoft.JScript;
using System.Security.Principal;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// Describes one push message for a single recipient and stores it through a stored procedure;
    /// set the properties first, then call MsgInsert.
    /// </summary>
    public class PushMessageEntity2
    {
        private long _UserID;//收件人用户

        private string _PushType;//检查单Checked / 维修单Repair / 需求单Require / 发送消息critised/账单计算BillCalc

        private string _PushMessageTitle;//标题

        private string _PushMessageContent;//内容

        private string _URL;

        private DateTime _PushDate;

        private string _Account;
        /// <summary>
        /// 手机号
        /// </summary>
        private string _PhoneNumber;

        /// <summary>
        /// Sets PushDate to the creation time, so a message whose date is never assigned is stamped
        /// with the moment the object was built.
        /// </summary>
        public PushMessageEntity2()
        {
            PushDate = DateTime.Now;
        }

        /// <summary>
        /// Stores the message without the ISNC flag; same as calling MsgInsert(false).
        /// </summary>
        public ResponseData MsgInsert()
        {
            return MsgInsert(false);
        }

        /// <summary>
        /// Sends all properties to System_MobileMsgAdd and returns ResponseData; on success Record
        /// holds one MessageEntity whose MessageID is the id the procedure returns, on failure the
        /// code is the procedure's negative return code.
        /// </summary>
        public ResponseData MsgInsert(bool ISNC)
        {
            // Starts from the success response and is replaced only when the procedure reports a
            // negative code.
            ResponseData responsedata = new ResponseData("0000", "处理成功");
            ParameterList ps = new ParameterList();
            ps.addParameter("@Title", SqlDbType.NVarChar, 20, PushMessageTitle);
            ps.addParameter("@Content", SqlDbType.NVarChar, 500, PushMessageContent);
            ps.addParameter("@PushDate", SqlDbType.NVarChar, 500, PushDate);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            ps.addParameter("@Account", SqlDbType.NVarChar, 200, Account);
            ps.addParameter("@PushType", SqlDbType.NVarChar, 80, PushType);
            // The URL is passed through the JScript escape function, so characters such as spaces,
            // '&' and non-ASCII text are percent-encoded before storage.
            ps.addParameter("@URL", SqlDbType.NVarChar, 0, GlobalObject.escape(URL));
            // The @ISNC parameter is added only when the flag is true, with value 1; when false
            // the parameter is left out of the call entirely.
            if (ISNC) {
                ps.addParameter("@ISNC", SqlDbType.TinyInt, 0, 1);
            }
            DataTable dt = new DataTable();
            // The procedure fills dt with its result rows; the new message id is expected in the
            // first cell of the first row.
            var rc = DataSource.RunProc("System_MobileMsgAdd", ps, dt);
            // A null ReturnCode or a code of zero or above counts as success; only negative codes
            // become an error response.
            if (rc != null && rc.Code < 0)
            {
                var ErrMsg = "";
                // When both Message and Summary are empty a generic failure text is used;
                // otherwise the two are joined, Message first.
                if (string.IsNullOrEmpty(rc.Message) && string.IsNullOrEmpty(rc.Summary)) ErrMsg = "执行失败";
                else ErrMsg = rc.Message.ToString() + rc.Summary;
                responsedata = new ResponseData(rc.Code.ToString(), ErrMsg);
            }
            else
            {
                // The first column of the first result row is converted to a long and returned as
                // the new message id, e.g. a row whose first cell is 1057 gives MessageID 1057.
                MessageEntity item = new MessageEntity();
                item.MessageID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                responsedata.Record.Add(item);
            }
            return responsedata;
        }

        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public string PushType
        {
            get { return _PushType; }
            set { _PushType = value; }
        }

        public string PushMessageTitle
        {
            get { return _PushMessageTitle; }
            set { _PushMessageTitle = value; }
        }

        public string PushMessageContent
        {
            get { return _PushMessageContent; }
            set { _PushMessageContent = value; }
        }

        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        public DateTime PushDate
        {
            get { return _PushDate; }
            set { _PushDate = value; }
        }

        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }

        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }
    }

    /// <summary>
    /// Wraps a message id so that a caller can delete that message; MsgInsert returns its result in
    /// this form.
    /// </summary>
    public class MessageEntity
    {

        private long _MessageID;
        public long MessageID
        {
            get { return _MessageID; }
            set { _MessageID = value; }
        }

        /// <summary>
        /// Deletes the System_TimeMessage row whose ID equals MessageID and returns "0000" unless
        /// the statement reports a negative code.
        /// </summary>
        public ResponseData MsgDelete()
        {
            ResponseData responsedata = new ResponseData("0000", "处理成功");
            string strSQL = string.Empty;
            // WITH(ROWLOCK) asks SQL Server to take row-level locks for the delete rather than
            // page or table locks.
            strSQL = "delete System_TimeMessage WITH(ROWLOCK) where ID=@MessageID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@MessageID", SqlDbType.BigInt, 0, MessageID);
            var rc = DataSource.Execute(strSQL, ps);
            // Same error handling as MsgInsert: a negative code yields a ResponseData with that
            // code and the joined Message and Summary, or a generic delete-failure text when both
            // are empty.
            if (rc != null && rc.Code < 0)
            {
                var ErrMsg = "";
                if (string.IsNullOrEmpty(rc.Message) && string.IsNullOrEmpty(rc.Summary)) ErrMsg = "删除失败";
                else ErrMsg = rc.Message.ToString() + rc.Summary;
                responsedata = new ResponseData(rc.Code.ToString(), ErrMsg);
            }
            return responsedata;
        }
    }
    /// <summary>
    /// 预算接口回传实体
    /// </summary>
    public class BudgetEntity
    {
        private string _SubmitName;//提交人姓名
        private string _BudgetYear;//年度
        private string _BudgetSubject;//预算科目
        private string _BudgetDepartment;//预算部门
        private string _BudgetBillno;//履约单号
        private string _IsInBudget;//是否纳入预算
        private string _BudgetName;//预算名称
        private string _HappenDate;//发生日期
        private string _PaymentWay;//支付方式
        private string _Payee;//支付对象
        private string _AccountNo;//账号
        private string _BankName;//银行名称
        private string _BudgetType;//收支类型
        /// <summary>
        /// The amount is kept as text here and converted to a decimal only when GetBudget builds
        /// its parameters.
        /// </summary>
        private string _BudgetMoney;//金额
        private string _BudgetContent;//事由
        /// <summary>
        /// Kept as text; GetBudget converts it to an integer before sending it.
        /// </summary>
        private string _CalcType;//合同方式
        //提交人姓名
        public string SubmitName
        {
            get { return _SubmitName; }
            set { _SubmitName = value; }
        }
        //年度
        public string BudgetYear
        {
            get { return _BudgetYear; }
            set { _BudgetYear = value; }
        }
        //预算科目
        public string BudgetSubject
        {
            get { return _BudgetSubject; }
            set { _BudgetSubject = value; }
        }
        //预算部门
        public string BudgetDepartment
        {
            get { return _BudgetDepartment; }
            set { _BudgetDepartment = value; }
        }
        //履约单号
        public string BudgetBillno
        {
            get { return _BudgetBillno; }
            set { _BudgetBillno = value; }
        }
        //是否纳入预算
        public string IsInBudget
        {
            get { return _IsInBudget; }
            set { _IsInBudget = value; }
        }
        //预算名称
        public string BudgetName
        {
            get { return _BudgetName; }
            set { _BudgetName = value; }
        }
        //发生日期
        public string HappenDate
        {
            get { return _HappenDate; }
            set { _HappenDate = value; }
        }
        //支付方式
        public string PaymentWay
        {
            get { return _PaymentWay; }
            set { _PaymentWay = value; }
        }
        //支付对象
        public string Payee
        {
            get { return _Payee; }
            set { _Payee = value; }
        }
        //账号
        public string AccountNo
        {
            get { return _AccountNo; }
            set { _AccountNo = value; }
        }
        //银行名称
        public string BankName
        {
            get { return _BankName; }
            set { _BankName = value; }
        }
        //收支类型
        public string BudgetType
        {
            get { return _BudgetType; }
            set { _BudgetType = value; }
        }
        //预算金额
        public string BudgetMoney
        {
            get { return _BudgetMoney; }
            set { _BudgetMoney = value; }
        }
        //事由
        public string BudgetContent
        {
            get { return _BudgetContent; }
            set { _BudgetContent = value; }
        }
        //合同方式：0 无合同 1合同
        public string CalcType
        {
            get { return _CalcType; }
            set { _CalcType = value; }
        }


        /// <summary>
        /// 预算接口审批
        /// </summary>
        /// <param name="be"></param>
        /// <returns></returns>
        public ResponseData GetBudget(BudgetEntity be)
        {
            // Reads every value from the argument be, not from this instance's fields, sends them
            // to Charge_ChargeBudgetOperation, and decides the outcome from both the return code
            // and the first result row.
            ResponseData responsedata = new ResponseData("0000", "处理成功");
            ParameterList ps = new ParameterList();
            ps.addParameter("@HappenDate", SqlDbType.VarChar, 50, be.HappenDate); //发生日期
            ps.addParameter("@BudgetDepartment", SqlDbType.VarChar, 500, be.BudgetDepartment);//预算部门
            ps.addParameter("@BudgetBillno", SqlDbType.VarChar, 500, be.BudgetBillno);//预算单号
            // IsInBudget is converted with PublicFuction.CNullToInt and sent as the string form of
            // that integer under an Int parameter type.
            ps.addParameter("@IsInBudget", SqlDbType.Int, 0, (PublicFuction.CNullToInt(be.IsInBudget)).ToString());
            ps.addParameter("@BudgetSubject", SqlDbType.VarChar, 500, be.BudgetSubject);//预算科目
            ps.addParameter("@SubmitName", SqlDbType.VarChar, 500, be.SubmitName);//提交人姓名
            ps.addParameter("@BudgetName", SqlDbType.VarChar, 500, be.BudgetName);//预算名称
            ps.addParameter("@PaymentWay", SqlDbType.VarChar, 500, be.PaymentWay);//支付方式
            ps.addParameter("@Payee", SqlDbType.VarChar, 500, be.Payee);//支付对象
            ps.addParameter("@AccountNo", SqlDbType.VarChar, 500, be.AccountNo);//账号
            ps.addParameter("@BankName", SqlDbType.VarChar, 500, be.BankName);//银行名称
            ps.addParameter("@BudgetType", SqlDbType.VarChar, 500, be.BudgetType);//收支类型
            // BudgetMoney is converted with PublicFuction.CNullToDec and passed as the string form
            // of the decimal, e.g. "1200.50" becomes the decimal 1200.50 and then the text
            // "1200.50".
            ps.addParameter("@BudgetMoney", SqlDbType.Decimal, 50, (PublicFuction.CNullToDec(be.BudgetMoney)).ToString());//预算金额
            ps.addParameter("@BudgetContent", SqlDbType.VarChar, 500, be.BudgetContent);//事由
            ps.addParameter("@CalcType", SqlDbType.Int, 50, (PublicFuction.CNullToInt(be.CalcType)).ToString());//合同方式
            DataTable dt = new DataTable();
            // The procedure's result table carries the approval flag in column 0 and a message in
            // column 1 of its first row.
            var rc = DataSource.RunProc("Charge_ChargeBudgetOperation", ps, dt);
            int ischeck = 0;
            string errMsg = "";
            // With no result rows, ischeck stays 0 and errMsg stays empty, so a call that returned
            // no rows is later treated as not approved.
            if (dt != null && dt.Rows.Count > 0)
            {
                ischeck = PublicFuction.CNullToInt(dt.Rows[0][0]);
                errMsg = PublicFuction.CNullToStr(dt.Rows[0][1]);
            }
            // A negative return code produces an error response with that code, whatever the
            // result row says.
            if (rc != null && rc.Code < 0)
            {
                var ErrMsg = "";
                if (string.IsNullOrEmpty(rc.Message) && string.IsNullOrEmpty(rc.Summary)) ErrMsg = "执行失败";
                else ErrMsg = rc.Message.ToString() + rc.Summary;
                // The message from the result row wins over the procedure's own Message and
                // Summary whenever it is not empty.
                if (!string.IsNullOrEmpty(errMsg)) ErrMsg = errMsg;
                responsedata = new ResponseData(rc.Code.ToString(), ErrMsg);
            }
            else
            {
                // Only a flag of exactly 1 counts as approved; any other value, e.g. a row (0,
                // "over budget"), turns the response into code "-999" with the row's message,
                // which is empty when no row came back.
                if (ischeck != 1)
                {
                    responsedata = new ResponseData("-999", errMsg);
                }
            }
            return responsedata;
        }
    }

    /// <summary>
    /// Sends a batch of SMS requests to the database in one call by serializing the list to XML for
    /// the CRM_MessageSend_PDA procedure.
    /// </summary>
    public class ShortMessagePush
    {
        /// <summary>
        /// 发送短信接口
        /// </summary>
        /// <param name="lst">短信列表</param>
        /// <returns></returns>
        public ReturnCode PushShortMessage(List<ShortMessagePushEntity> lst)
        {
            // This initial value is replaced by the ReturnCode of the procedure call below.
            ReturnCode rc = new ReturnCode() { Code = 1 };

            // The whole list is turned into one XML document by XmlHelper, so the procedure
            // receives all messages in a single parameter.
            string Xml = XmlHelper<ShortMessagePushEntity>.EntityToXmlNew(lst);

            ParameterList ps = new ParameterList();
            ps.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            // The user id sent with every batch is fixed at 1, independent of who triggered the
            // send.
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, 1);

            rc = DataSource.RunProc("CRM_MessageSend_PDA", ps);

            // Only codes at or below -9010 trigger this branch, e.g. -9010 or -9100 do while -5
            // does not.
            if (!(rc.Code > -9010))
            {
                // Copies the current value of parameter 0, which in this list is @Xml, into
                // Summary.
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 发送短信实体类
        /// </summary>
        public class ShortMessagePushEntity
        {
            /// <summary>
            /// CustomerID, HouseID and Destination are plain strings that may each hold several
            /// comma-separated values; the class does not split or validate them.
            /// </summary>
            private string _CustomerID;
            /// <summary>
            /// 客户ID（可包含多个，以逗号隔开）
            /// </summary>
            public string CustomerID
            {
                get { return _CustomerID; }
                set { _CustomerID = value; }
            }

            private string _HouseID;
            /// <summary>
            /// 房间ID（可包含多个，以逗号隔开）
            /// </summary>
            public string HouseID
            {
                get { return _HouseID; }
                set { _HouseID = value; }
            }

            private string _Destination;
            /// <summary>
            /// 接收短信的号码（可包含多个，以逗号隔开）如果 CustomerID 不为空，则该字段可以为空
            /// </summary>
            public string Destination
            {
                get { return _Destination; }
                set { _Destination = value; }
            }

            private string _MessageContent;
            /// <summary>
            /// 短信内容
            /// </summary>
            public string MessageContent
            {
                get { return _MessageContent; }
                set { _MessageContent = value; }
            }

            private string _TemplateCode;
            /// <summary>
            /// 阿里云模板编号
            /// </summary>
            public string TemplateCode
            {
                get { return _TemplateCode; }
                set { _TemplateCode = value; }
            }

            private string _TemplateParamJson;
            /// <summary>
            /// 阿里云模板参数JSON
            /// </summary>
            public string TemplateParamJson
            {
                get { return _TemplateParamJson; }
                set { _TemplateParamJson = value; }
            }
        }
    }

    /// <summary>
    /// 推送消息相关操作
    /// </summary> 
    public class PushOperationEntity
    {
        /// <summary>
        /// Carries the text and target of a push operation; this class only holds values and
        /// performs no database work itself.
        /// </summary>
        private string _Title;//推送标题 
        private string _Content;//推送内容
        private string _MobilePhone;//客户手机（545版本：多个客户手机用,隔开）
        private long _RoomID;//保养为设备ID 收楼单位滴滴费为 ReceiveBill ->ID
        /// <summary>
        /// 推送标题 
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        /// <summary>
        /// 推送内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        /// <summary>
        /// 客户手机（545版本：多个客户手机用,隔开）
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        /// <summary>
        /// 保养为设备ID；收楼单位滴滴费为 ReceiveBill ->ID
        /// </summary>
        public long RoomID
        {
            get { return _RoomID; }
            set { _RoomID = value; }
        }
    }
    /// <summary>
    /// 登录授权
    /// </summary>
    public class LoginAuthorize
    {
        /// <summary>
        /// Plain holder pairing an application id with a user id; it has no behaviour of its own.
        /// </summary>
        private string _AppID;
        private long _UserID;
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID { get => _AppID; set => _AppID = value; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get => _UserID; set => _UserID = value; }
    }

    /// <summary>
    /// token鉴权操作（用于WebApi调用时识别调用方）
    /// </summary>
    public class LoginAuthority
    {
        /// <summary>
        /// Holds the application id and token string presented by a Web API caller;
        /// LoginAuthorityRequest carries the same two values with the fields declared in the other
        /// order.
        /// </summary>
        private string _AppID;
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }
        private string _Token;
        /// <summary>
        /// token字符串
        /// </summary>
        public string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }
    }
    /// <summary>
    /// token鉴权操作（用于WebApi调用时识别调用方）
    /// </summary>
    public class LoginAuthorityRequest
    {
        private string _Token;
        /// <summary>
        /// token字符串
        /// </summary>
        public string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }
        private string _AppID;
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }
    }

    /// <summary>
    /// token鉴权操作返回参数
    /// </summary>
    public class LoginAuthorityResponse
    {
        /// <summary>
        /// Describes the user resolved from a token, including when that token was generated.
        /// </summary>
        private long _UserID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private string _Account;
        /// <summary>
        /// 用户账号
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        private string _UserName;
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        private DateTime _TokenTime;
        /// <summary>
        /// token生成时间
        /// </summary>
        public DateTime TokenTime
        {
            get { return _TokenTime; }
            set { _TokenTime = value; }
        }
        private string _PostTitle;
        /// <summary>
        /// 职务
        /// </summary>
        public string PostTitle
        {
            get { return _PostTitle; }
            set { _PostTitle = value; }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        private string _MobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get => _MobilePhone; set => _MobilePhone = value; }
        /// <summary>
        /// 公司名称
        /// </summary>
        private string _CompanyName;
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get => _CompanyName; set => _CompanyName = value; }
    }

    /// <summary>
    /// 注册信息
    /// </summary>
    public class Register
    {
        /// <summary>
        /// 获取注册信息
        /// </summary>
        public static RegisterEntity GetRegister()
        {
            // Copies licence details from COSystemLib.Ado.Register into a RegisterEntity, turning
            // dates and limits into strings so the result can be sent as plain text.
            RegisterEntity rg = new RegisterEntity();
            COSystemLib.Ado.Register res = new COSystemLib.Ado.Register();
            rg.Ver = res.Ver;
            rg.CompanyID = res.CompanyID;
            rg.CompanyName = res.CompanyName;
            // UpgradeDate keeps the time of day in "yyyy-MM-dd HH:mm:ss" form, while ValidityDate
            // below keeps only the date part as "yyyy-MM-dd".
            rg.UpgradeDate = res.UpgradeDate.ToString("yyyy-MM-dd HH:mm:ss");
            rg.ValidityDate = res.ValidityDate.ToString("yyyy-MM-dd");
            // The project and account limits are converted to their decimal string form, e.g. a
            // limit of 50 becomes "50".
            rg.MaxProject = res.MaxProject.ToString();
            rg.MaxAccount = res.MaxAccount.ToString();
            // UseProject stays numeric and comes from GetCrmHouseCountByReskind rather than from a
            // stored property.
            rg.UseProject = res.GetCrmHouseCountByReskind();
            return rg;
        }
    }

    /// <summary>
    /// 注册信息
    /// </summary>
    public class RegisterEntity
    {
        /// <summary>
        /// All values except UseProject are strings because GetRegister formats them before
        /// storing.
        /// </summary>
        private string _Ver;//版本
        private string _CompanyName;//公司名称
        private string _CompanyID;//公司标识
        private string _UpgradeDate;//升级日期
        private string _ValidityDate;//有效日期
        private string _MaxProject;//管理项目上限
        private string _MaxAccount;//访问账号上限
        /// <summary>
        /// The only integer field; it holds the count reported by GetCrmHouseCountByReskind.
        /// </summary>
        private int _UseProject;//已用管理项目数量
        #region 公共属性
        /// <summary>
        /// 版本
        /// </summary>
        public string Ver
        {
            get { return _Ver; }
            set { _Ver = value; }
        }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// 公司标识
        /// </summary>
        public string CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
        /// <summary>
        /// 升级日期
        /// </summary>
        public string UpgradeDate
        {
            get { return _UpgradeDate; }
            set { _UpgradeDate = value; }
        }
        /// <summary>
        /// 有效日期
        /// </summary>
        public string ValidityDate
        {
            get { return _ValidityDate; }
            set { _ValidityDate = value; }
        }
        /// <summary>
        /// 管理项目上限
        /// </summary>
        public string MaxProject
        {
            get { return _MaxProject; }
            set { _MaxProject = value; }
        }
        /// <summary>
        /// 访问账号上线
        /// </summary>
        public string MaxAccount
        {
            get { return _MaxAccount; }
            set { _MaxAccount = value; }
        }
        /// <summary>
        /// 已用项目数量
        /// </summary>
        public int UseProject
        {
            get { return _UseProject; }
            set { _UseProject = value; }
        }
        #endregion
    }

    /// <summary>
    /// Loads the start-up pictures for one category through a stored procedure and returns them as
    /// typed objects.
    /// </summary>
    public class StartAppPicture
    {
        //获取启动图片类别
        public List<StartAppPictureE> GetStartPicture(int category)
        {
            ParameterList ps = new ParameterList();
            // The category number is passed straight through as a four-byte integer with no
            // checking.
            ps.addParameter("@Category", SqlDbType.Int, 4, category);           //类别
            DataTable dt = new DataTable();
            // The procedure fills dt; its ReturnCode is not kept, so the method's result depends
            // only on the rows placed in the table.
            DataSource.RunProc("System_StartAppPicture_GetPicPDA", ps, dt);
            // Rows are mapped to StartAppPictureE by ConvertHelper; an empty table gives whatever
            // FillModel builds from no rows.
            List<StartAppPictureE> lstStart = ConvertHelper<StartAppPictureE>.FillModel(dt);
            return lstStart;
        }
    }

    /// <summary>
    /// 系统地区查询
    /// </summary>
    public class SystemArea
    {
        static Func<DataRow, SystemAreaEntity> row2SystemAreaEntity;

        /// <summary>
        /// Returns the child areas of query.ParentAreaCode, falling back to the default parent code
        /// "0001" when none is given.
        /// </summary>
        public static List<SystemAreaEntity> GetCityArea(SystemAreaQuery query)
        {
            string sql = "SELECT * FROM dbo.System_Area WHERE ParentAreaCode = @ParentAreaCode";
            // A null or empty parent code is replaced on the query object itself, so the caller's
            // query holds "0001" after the call.
            if (string.IsNullOrEmpty(query.ParentAreaCode))
            {
                query.ParentAreaCode = "0001";
            }

            var ps = new ParameterList();
            ps.addParameter("@ParentAreaCode", SqlDbType.VarChar, 20, query.ParentAreaCode);
            var dt = new DataTable();
            // Runs a parameterized SELECT, so the parent code is sent as a VarChar(20) value and
            // never spliced into the SQL text.
            DataSource.Query(sql, ps, dt);

            // Each row becomes one SystemAreaEntity; ToString on a DBNull cell yields an empty
            // string, so null columns arrive as "" rather than null.
            return dt.Rows.Cast<DataRow>().Select(row => new SystemAreaEntity
            {
                AreaCode = row["AreaCode"].ToString(),
                AreaName = row["AreaName"].ToString(),
                ParentAreaCode = row["ParentAreaCode"].ToString()
            }).ToList();
        }
    }

    /// <summary>
    /// Reads company information: the full company record through COSystemLib.Ado.SystemCompany,
    /// and the mobile app logo through a stored procedure.
    /// </summary>
    public class SystemCompany : NSDAOBase
    {
        /// <summary>
        /// 查询公司信息
        /// </summary>
        public CompanyE Query()
        {
            // Returns the first company record found, or null when the table is empty.
            var res = new COSystemLib.Ado.SystemCompany();

            // findAll loads the rows into res.Datatable and returns how many there are; zero leads
            // straight to null.
            int count = res.findAll();

            if (count > 0)
            {
                // The loaded table is wrapped in an NSList, and only its first element is returned
                // even when several rows exist.
                NSList<CompanyE> lst = new NSList<CompanyE>((DataTable)res.Datatable);
                return lst.Count > 0 ? ((List<CompanyE>)lst)[0] : null;
            }
            else return null;
        }

        /// <summary>
        /// 安卓App工作管家获取logo
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public List<CompanyE_WyglLogo> GetWyglAppLogo(out ReturnCode rc)
        {
            // Fetches the logo row through System_Company_GetWyglLogo and hands back the
            // procedure's ReturnCode through rc along with the mapped list.
            ParameterList ps = new ParameterList();
            // Declared with no value; the procedure writes its error text here, which the failure
            // branch reads back as parameter 0.
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            DataTable dt = new DataTable();

            rc = DataSource.RunProc(@"System_Company_GetWyglLogo", ps, dt);
            // Codes at or below -9010 count as failure and Summary takes the @ErrMsg output, e.g.
            // code -9011 with ErrMsg "no logo" gives Summary "no logo".
            if (!(rc.Code > -9010))
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row's LogoUrl is rewritten into a relative ShowFile.aspx
                    // download link; its ID is encrypted with AppEncrypt and then URL-encoded so
                    // it can travel as a query-string value.
                    dt.Rows[0]["LogoUrl"] = "OfficeManagement/SystemManager/system/ShowFile.aspx?DownFile=1&ID=" + HttpUtility.UrlEncode(PublicFunction.AppEncrypt(dt.Rows[0]["ID"].ToString()));
                }
            }
            // The table is mapped in both branches, so on failure the caller gets the list built
            // from whatever rows the procedure left, often none.
            return ConvertHelper<CompanyE_WyglLogo>.FillModel(dt);
        }
    }

    /// <summary>
    /// Lists and removes attachment records; FileID groups attachments, FileIDs holds several group
    /// ids and ID names a single attachment.
    /// </summary>
    public class SystemFile
    {
        private long _FileID;
        private string _FileIDs;
        private long _ID;

        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        public string FileIDs
        {
            get { return _FileIDs; }
            set { _FileIDs = value; }
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 根据FileID 获取附件列表
        /// </summary>
        public NSList<SystemFileE> GetByFileID()
        {
            // A FileID of 0 returns an empty list at once, without querying the database.
            COSystemLib.Ado.SystemFile ds = new COSystemLib.Ado.SystemFile();
            if (this.FileID == 0)
                return new NSList<SystemFileE>(new DataTable());

            // The filter is appended as a SQL fragment, e.g. FileID 42 gives the condition " AND
            // FileID=42"; since FileID is a long only digits and a sign can appear.
            DataTable dt = ds.QueryDesc(" AND FileID=" + this.FileID);
            return new NSList<SystemFileE>(dt);
        }

        /// <summary>
        /// 清除文件
        /// </summary>
        /// <param name="file">文件标识列表，逗号分隔</param>
        public ReturnCode ClearByFileID(SystemFile file, long UserID)
        {
            // Uses the FileIDs of the file argument, not of this instance, and passes the given
            // UserID to System_File_ClearByFileID, returning the procedure's ReturnCode unchanged.
            ParameterList ps = new ParameterList();
            ps.addParameter("@FileIDs", SqlDbType.NVarChar, -1, file.FileIDs);
            ps.addParameter("@UserID", SqlDbType.BigInt, -1, UserID);
            var rc = DataSource.RunProc("System_File_ClearByFileID", ps);
            return rc;
        }

        /// <summary>
        /// 清除附件
        /// </summary>
        /// <param name="file"></param>
        public ReturnCode ClearByID(SystemFile file)
        {
            // Deletes the single attachment whose ID is set on the argument and returns the
            // ReturnCode from COSystemLib.Ado.SystemFile.Delete.
            var rc = new COSystemLib.Ado.SystemFile().Delete(file.ID);
            return rc;
        }
    }
}
