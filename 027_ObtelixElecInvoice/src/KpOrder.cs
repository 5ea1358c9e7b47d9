using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Envelope that pairs the caller's identity with one invoice order for the invoicing platform.
    /// </summary>
    public class CxfServerKpOrder
    {
        #region 属性(Property)

        /// <summary>
        /// 身份标识
        /// </summary>
        public string identity { get; set; }

        /// <summary>
        /// 发票信息同步
        /// </summary>
        public CxfServerKpOrderSync order { get; set; }
        #endregion
    }

    /// <summary>
    /// Invoice order sent to the invoicing platform. Every field is a string, so amounts, dates and
    /// flags travel as text and any format checks fall to the platform. Buyer fields come first,
    /// then seller fields prefixed with "sale". When orderno is empty, queries fall back to the
    /// invoice batch number. fpdm and fphm carry the code and number returned from a reversal. When
    /// qdbz is 1, qdxmmc must be filled in as well, and discount lines cannot go on a list.
    /// </summary>
    public class CxfServerKpOrderSync
    {
        #region 属性(Property)

        /// <summary>
        /// 购方单位名称
        /// </summary>
        public string buyername { get; set; }

        /// <summary>
        /// 购方单位号
        /// </summary>
        public string taxnum { get; set; }

        /// <summary>
        /// 购方电话
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 购方地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 购方开户账户
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 订单号->查询时使用（优先使用此标题，如果为空使用发票批次号）
        /// </summary>
        public string orderno { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invoicedate { get; set; }

        /// <summary>
        /// 经办人
        /// </summary>
        public string clerk { get; set; }

        /// <summary>
        /// 销方开户账户
        /// </summary>
        public string saleaccount { get; set; }

        /// <summary>
        /// 销方电话
        /// </summary>
        public string salephone { get; set; }

        /// <summary>
        /// 销方地址
        /// </summary>
        public string saleaddress { get; set; }

        /// <summary>
        /// 销方单位号
        /// </summary>
        public string saletaxnum { get; set; }

        /// <summary>
        /// 开票类型
        /// </summary>
        public string kptype { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 收款人
        /// </summary>
        public string payee { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string checker { get; set; }

        /// <summary>
        /// 退票返回的发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 退票返回的发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 推票方式
        /// </summary>
        public string tsfs { get; set; }

        /// <summary>
        /// 收票人邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 清单标志，当不全部是折扣行时，必须填1；折扣行不支持清单
        /// </summary>
        public string qdbz { get; set; }

        /// <summary>
        /// 清单项目名称，qdbz为1时必填
        /// </summary>
        public string qdxmmc { get; set; }

        /// <summary>
        /// 销方联系人电话
        /// </summary>
        public string telephone { get; set; }

        /// <summary>
        /// 打款标志，当打款标志为1时，开票方为商品和服务公司
        /// </summary>
        public string dkbz { get; set; }

        /// <summary>
        /// 开具部门ID
        /// </summary>
        public string deptid { get; set; }

        /// <summary>
        /// 经办人ID
        /// </summary>
        public string clerkid { get; set; }

        /// <summary>
        /// 折扣行性质
        /// </summary>
        public string invoiceLine { get; set; }

        /// <summary>
        /// 原发票清单通知单编号
        /// </summary>
        public string billInfoNo { get; set; }

        /// <summary>
        /// 发票项目信息
        /// </summary>
        public List<CxfServerKpDetail> detail { get; set; }
        #endregion
    }

    /// <summary>
    /// One line item of an invoice order. num, price and the three amount fields are strings, so
    /// amount, tax and the tax-included total are not checked against each other here. hsbz says
    /// whether price includes tax, and lslbs is 0 for a normal rate and 1 for tax-exempt.
    /// </summary>
    public class CxfServerKpDetail
    {
        #region 属性(Property)

        /// <summary>
        /// 扣除额 (deduction, "0.00"; empty when none)
        /// </summary>
        public string kce { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodsname { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public string price { get; set; }

        /// <summary>
        /// 含税标志
        /// </summary>
        public string hsbz { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string taxrate { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string spec { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string spbm { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string zsbm { get; set; }

        /// <summary>
        /// 发票行性质
        /// </summary>
        public string fphxz { get; set; }

        /// <summary>
        /// 优惠政策标识
        /// </summary>
        public string yhzcbs { get; set; }

        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string zzstsgl { get; set; }

        /// <summary>
        /// 零税率标识(0表示正常税率,1表示免税)
        /// </summary>
        public string lslbs { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public string taxfreeamt { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string tax { get; set; }

        /// <summary>
        /// 含税金额
        /// </summary>
        public string taxamt { get; set; }

        #endregion
    }
}
