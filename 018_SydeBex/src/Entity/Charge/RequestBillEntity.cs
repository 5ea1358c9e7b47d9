namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// Request to issue a bill for a house. ChargeDetailIDList is a single comma-separated string
    /// rather than a list, so callers join the IDs themselves before sending. UsingDBAccess,
    /// IsInputBill and TiTleType are plain ints with no range check. When left unset they are 0,
    /// which reads as "off" for the two flags and matches no title type, since title types are 1 to
    /// 3. HouseID likewise defaults to 0 when unset.
    /// </summary>
    public class BillInputSaveEntity
    {
        /// <summary>
        /// 费项ID列表（示例：费项ID之间用英文逗号分隔,1552130937042351370,1552130940308886228）
        /// </summary>
        public string ChargeDetailIDList { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 账单编号（开启多系统开发权限时，重新开票时需要上送）
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 是否开启多系统开发权限(开启后，DataBaseID，MainDataCode参数为必填)  0:否; 1:是
        /// </summary>
        public int UsingDBAccess { get; set; }
        /// <summary>
        /// 多系统数据源id ，教育管理时为lr_site_id
        /// </summary>
        public string DBID { get; set; }
        /// <summary>
        /// 是否认可账单 0:不认可 1:认可
        /// </summary>
        public int IsInputBill { get; set; }
        /// <summary>
        /// 业态编码（非必填，未输入时候取系统默认）
        /// </summary>
        public string MainDataCode { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 抬头类型（1-管辖公司 2-房间客户 3-其他）
        /// </summary>
        public int TiTleType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }        
    }

    /// <summary>
    /// Result of issuing a bill. The Ref fields describe the original bill being replaced and only
    /// make sense when re-issuing. Amounts are decimal here, but UsedDate, BillType and BillStatus
    /// are strings, so any date or status logic must parse them. The related query result
    /// DzBillInfoOfELRALORResult holds BillFund as a string, so moving values between the two needs a
    /// conversion.
    /// </summary>
    public class BillInputSaveResult
    {
        /// <summary>
        /// 账单号
        /// </summary>
        public string BillCode { get; set; }

        /// <summary>
        /// 发票号
        /// </summary>
        public string BillNum { get; set; }

        /// <summary>
        /// 发票PDF地址
        /// </summary>
        public string BillPDFUrl { get; set; }

        /// <summary>
        /// 发票JPG地址
        /// </summary>
        public string BillJPGUrl { get; set; }

        /// <summary>
        /// 原账单号
        /// </summary>
        public string RefBillCode { get; set; }

        /// <summary>
        /// 原发票号
        /// </summary>
        public string RefBillNum { get; set; }

        /// <summary>
        /// 原发票PDF地址
        /// </summary>
        public string RefBillPDFUrl { get; set; }

        /// <summary>
        /// 原发票JPG地址
        /// </summary>
        public string RefBillJPGUrl { get; set; }

        /// <summary>
        /// 含税金额
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NotTaxAmount { get; set; }

        /// <summary>
        /// 开票校验码
        /// </summary>
        public string FpJym { get; set; }

        /// <summary>
        /// 账单金额
        /// </summary>
        public decimal BillFund { get; set; }

        /// <summary>
        /// 使用日期
        /// </summary>
        public string UsedDate { get; set; }

        /// <summary>
        /// 账单类型（固定为4）
        /// </summary>
        public string BillType { get; set; }

        /// <summary>
        /// 账单抬头
        /// </summary>
        public string BillTitle { get; set; }

        /// <summary>
        /// 账单状态
        /// </summary>
        public string BillStatus { get; set; }

        /// <summary>
        /// 是否认可账单
        /// </summary>
        public int IsInputBill { get; set; }

        /// <summary>
        /// 业态编码
        /// </summary>
        public string MainDataCode { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Lookup of previously used invoice titles, filtered by title text and house. HouseID is 0
    /// when it is not set.
    /// </summary>
    public class DzBillInfoHistoryEntity
    {
        /// <summary>
        /// 账单抬头
        /// </summary>
        public string BillTitle { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
    }
    /// <summary>
    /// Paged invoice query. PageIndex is an int and starts at 0 unless the caller sets it, even
    /// though paging begins at 1. PageSize also starts at 0, so callers should always set both
    /// values explicitly.
    /// </summary>
    public class DzBillInfoELRALOREntity
    {
        /// <summary>
        /// 账单抬头
        /// </summary>
        public string BillTitle { get; set; }
        /// <summary>
        /// 允许公司
        /// </summary>
        public string Uid { get; set; }
        /// <summary>
        /// 页码，默认为1
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页数据条数
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
    }
    /// <summary>
    /// 历史开票抬头
    /// </summary>
    public class DzBillInfoHistoryResult
    {
        /// <summary>
        /// 账单抬头
        /// </summary>
        public string BillTitle { get; set; }
        /// <summary>
        /// 税号
        /// </summary>
        public string CustomerTaxCode { get; set; }
        /// <summary>
        /// 地址电话
        /// </summary>
        public string CustomerAddressPhone { get; set; }
        /// <summary>
        /// 开户行及账号
        /// </summary>
        public string CustomerBankAccount { get; set; }
    }
    /// <summary>
    /// 发票查询结果
    /// </summary>
    public class DzBillInfoOfELRALORResult : DzBillInfoHistoryResult
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string BillCode { get; set; }
        /// <summary>
        /// 发票类型（电子票/纸质发票）
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 发票号
        /// </summary>
        public string BillNum { get; set; }
        /// <summary>
        /// PDFUrl
        /// </summary>
        public string PDFUrl { get; set; }
        /// <summary>
        /// JPGUrl
        /// </summary>
        public string JPGUrl { get; set; }
        /// <summary>
        /// 发票金额
        /// </summary>
        public string BillFund { get; set; }
        /// <summary>
        /// 发票状态
        /// </summary>
        public string BillStatus { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string BillUsedDate { get; set; }
    }
}
