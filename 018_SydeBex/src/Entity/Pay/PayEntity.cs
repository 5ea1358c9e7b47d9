/*
 * Carries data for online payments. PayEntity holds one payment request, with ChargePreDetail rows
 * listing prepaid charges per house, customer and charge item. VerifyEntity pairs a string with
 * its signature and context and has a slot for the check result. The two GetOpenid classes hold
 * the request and response of exchanging an AppID, AppSecret and Code for an access token and
 * openid. All of them are auto-property bags with no logic, so they enforce no rule on their
 * values.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Pay
{
    /// <summary>
    /// PayAmount is a string while ScoreBankPaid is a decimal, and PayType is a byte here but an
    /// int in VerifyEntity, so values moving between them need conversion. PreDetail stays null
    /// until a caller assigns a list.
    /// </summary>
    public class PayEntity
    {
        //交易金额
        public string PayAmount { get; set; }
        //合同编码
        public string ContractNo { get; set; }
        //交易主题
        public string Subject { get; set; }
        //住宅小区简称
        public string PrecinctShortName { get; set; }
        //物业账单View
        public string OrderAddress { get; set; }
        //交易类型
        public byte PayType { get; set; }
        //门户区分
        public int UsingDBAccess { get; set; }
        //Html
        public string Html { get; set; }
        //动态码
        public string Dynamic_id { get; set; }
        //交易类型
        public int trade_type { get; set; }
        // 微信授权码
        public string OpenID { get; set; }
        //预售费用
        public List<ChargePreDetail> PreDetail { get; set; }
        //分摊到期日
        public string dContractNo { get; set; }
        //商城订单编号
        public string OrderNo { get; set; }
        //积分抵现(银行账户)
        public decimal ScoreBankPaid { get; set; }
        //第三方交易数据
        public string ThirdTransData { get; set; }
        //物管费是否不取整
        public int IsNotRound { get; set; }
        //住宅真实户ID
        public long ChargeCustomerID { get; set; }
        //住宅真实户手机号
        public string ChargeCustomerPhone { get; set; }
        //支付渠道【CPOS3.0由前台传递支付渠道】
        public string PayChannel { get; set; }
        //是否支付宝小程序
        public int isAlipayMini { get; set; }
    }

    //在线交易请求中 预售费用部分
    public class ChargePreDetail
    {
        //住宅编码
        public Int64 HouseID { set; get; }
        //客户编号
        public Int64 CustomerID { set; get; }
        //费用科目编号
        public Int64 ChargeItemID { set; get; }
        //交易金额
        public decimal Balance { set; get; }
        //备注
        public string Remark { set; get; }
    }

    //验签实体
    public class VerifyEntity
    {
        //待签字符串
        public string SignString { get; set; }
        //签名
        public string Sign { get; set; }
        //小区简称
        public string PrecinctShortName { get; set; }
        //验签类型
        public int PayType { get; set; }
        //门户区分
        public int UsingDBAccess { get; set; }
        //服务器地址
        public string ServerUrl { get; set; }
        //验签结果
        public int VerifyResult { get; set; }
    }

    /// <summary>
    /// Only the inputs of the code exchange; nothing here builds or sends a request.
    /// </summary>
    public class GetOpenidRequestEntity
    {
        public string AppID { get; set; }
        public string AppSecret { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// Every field, including expires_in and errcode, is a string, so numbers arrive unparsed. The
    /// lower-case underscore names bind by name only if the payload uses exactly these keys.
    /// </summary>
    public class GetOpenidResponseEntity
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string openid { get; set; }
        public string scope { get; set; }
        /// <summary>
        /// Both fields are null unless they are set, for example when a response carries no error
        /// fields.
        /// </summary>
        public string errcode { get; set; }
        public string errmsg { get; set; }
    }
}
