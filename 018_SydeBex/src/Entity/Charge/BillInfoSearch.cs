namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// JKK账单查询实体
    /// </summary>
    public class BillInfoSearchEntity
    {
        /// <summary>
        /// 预制主体名称
        /// </summary>
        private string companyName;

        /// <summary>
        /// 预制主体代码
        /// </summary>
        private string mainDataCode;

        /// <summary>
        /// 开立账单开始日期
        /// </summary>
        private string beginDate;

        /// <summary>
        /// 开立账单结束日期
        /// </summary>
        private string endDate;

        /// <summary>
        /// 预制主体名称
        /// </summary>
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        /// <summary>
        /// 预制主体代码
        /// </summary>
        public string MainDataCode
        {
            get { return mainDataCode; }
            set { mainDataCode = value; }
        }

        /// <summary>
        /// 开立账单开始日期
        /// </summary>
        public string BeginDate
        {
            // The start and end dates are strings with no ordering or format check. An empty or
            // null value passes through unchanged.
            get { return beginDate; }
            set { beginDate = value; }
        }

        /// <summary>
        /// 开立账单结束日期
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
    }


    /// <summary>
    /// JKK账单查询实时结果集
    /// </summary>
    public class BillInfoSearchResult
    {
        /// <summary>
        /// 纳税识别号
        /// </summary>
        private string saleTaxNum;

        /// <summary>
        /// 账单号码
        /// </summary>
        private string billNum;

        /// <summary>
        /// 账单代码
        /// </summary>
        private string billCode;

        /// <summary>
        /// 账单类型
        /// </summary>
        private string billType;

        /// <summary>
        /// 税率
        /// </summary>
        private string taxRate;

        /// <summary>
        /// 含税金额
        /// </summary>
        private decimal taxAmount;

        /// <summary>
        /// 不含税金额
        /// </summary>
        private decimal notTaxAmount;

        /// <summary>
        /// 费项名称
        /// </summary>
        private string chargeItemName;

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;

        /// <summary>
        /// 会场名称
        /// </summary>
        private string precinctName;

        /// <summary>
        /// 客户名称
        /// </summary>
        private string customerName;

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string houseName;

        /// <summary>
        /// 使用日期
        /// </summary>
        private string usedDate;

        /// <summary>
        /// 结账日期
        /// </summary>
        private string closingDay;

        /// <summary>
        /// 制单日期
        /// </summary>
        private string checkDate;

        /// <summary>
        /// 纳税识别号
        /// </summary>
        public string SaleTaxNum
        {
            get { return saleTaxNum; }
            set { saleTaxNum = value; }
        }

        /// <summary>
        /// 账单号码
        /// </summary>
        public string BillNum
        {
            get { return billNum; }
            set { billNum = value; }
        }

        /// <summary>
        /// 账单代码
        /// </summary>
        public string BillCode
        {
            get { return billCode; }
            set { billCode = value; }
        }

        /// <summary>
        /// 账单类型
        /// </summary>
        public string BillType
        {
            get { return billType; }
            set { billType = value; }
        }

        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate
        {
            // The tax rate is text, not a number, so any arithmetic needs an explicit parse first.
            get { return taxRate; }
            set { taxRate = value; }
        }

        /// <summary>
        /// 含税金额
        /// </summary>
        public decimal TaxAmount
        {
            // The taxed and untaxed amounts are set independently, and nothing here keeps them
            // consistent with TaxRate.
            get { return taxAmount; }
            set { taxAmount = value; }
        }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NotTaxAmount
        {
            get { return notTaxAmount; }
            set { notTaxAmount = value; }
        }

        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName
        {
            get { return chargeItemName; }
            set { chargeItemName = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// 会场名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// 使用日期
        /// </summary>
        public string UsedDate
        {
            get { return usedDate; }
            set { usedDate = value; }
        }

        /// <summary>
        /// 结账日期
        /// </summary>
        public string ClosingDay
        {
            get { return closingDay; }
            set { closingDay = value; }
        }

        /// <summary>
        /// 制单日期
        /// </summary>
        public string CheckDate
        {
            get { return checkDate; }
            set { checkDate = value; }
        }
    }

    /// <summary>
    /// JKK应收明细实体
    /// </summary>
    public class ReceivablesSearchEntity
    {
        /// <summary>
        /// 收费年月
        /// </summary>
        private string chargeMonth;

        /// <summary>
        /// 收费年月
        /// </summary>
        public string ChargeMonth
        {
            // This is the only filter for the receivables query. It is a free-form string.
            get { return chargeMonth; }
            set { chargeMonth = value; }
        }
    }

    /// <summary>
    /// One receivables row. Each amount comes as a taxed and untaxed pair, and the class never
    /// derives one from the other or checks that they agree.
    /// </summary>
    public class ReceivablesSearchResult
    {
        /// <summary>
        /// 合同名称
        /// </summary>
        private string contractName;

        /// <summary>
        /// 合同类型
        /// </summary>
        private string contractType;

        /// <summary>
        /// 分公司
        /// </summary>
        private string branchCompany;

        /// <summary>
        /// 项目
        /// </summary>
        private string precinctName;

        /// <summary>
        /// 费项
        /// </summary>
        private string chargeItemName;

        /// <summary>
        /// 税率
        /// </summary>
        private string taxRate;

        /// <summary>
        /// 费项含税金额
        /// </summary>
        private decimal chargeSum;

        /// <summary>
        /// 费项不含税金额
        /// </summary>
        private decimal notTaxChargeSum;

        /// <summary>
        /// 折扣金额
        /// </summary>
        private decimal disCount;

        /// <summary>
        /// 折扣金额不含税
        /// </summary>
        private decimal notTaxDisCount;

        /// <summary>
        /// 已收款金额
        /// </summary>
        private decimal chargePaid;

        /// <summary>
        /// 已收款金额不含税
        /// </summary>
        private decimal notTaxAmount;

        /// <summary>
        /// 欠收金额
        /// </summary>
        private decimal lackChargeSum;

        /// <summary>
        /// 欠收金额不含税
        /// </summary>
        private decimal notTaxLackChargeSum;

        /// <summary>
        /// 应收日期
        /// </summary>
        private string shouldChargeDate;

        /// <summary>
        /// 占比
        /// </summary>
        private string rate;

        /// <summary>
        /// 合同名称
        /// </summary>
        public string ContractName
        {
            get { return contractName; }
            set { contractName = value; }
        }

        /// <summary>
        /// 合同类型
        /// </summary>
        public string ContractType
        {
            get { return contractType; }
            set { contractType = value; }
        }

        /// <summary>
        /// 分公司
        /// </summary>
        public string BranchCompany
        {
            get { return branchCompany; }
            set { branchCompany = value; }
        }

        /// <summary>
        /// 项目
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        /// <summary>
        /// 费项
        /// </summary>
        public string ChargeItemName
        {
            get { return chargeItemName; }
            set { chargeItemName = value; }
        }

        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate
        {
            get { return taxRate; }
            set { taxRate = value; }
        }

        /// <summary>
        /// 应收日期
        /// </summary>
        public string ShouldChargeDate
        {
            get { return shouldChargeDate; }
            set { shouldChargeDate = value; }
        }

        /// <summary>
        /// 费项含税金额
        /// </summary>
        public decimal ChargeSum
        {
            get { return chargeSum; }
            set { chargeSum = value; }
        }

        /// <summary>
        /// 费项不含税金额
        /// </summary>
        public decimal NotTaxChargeSum
        {
            get { return notTaxChargeSum; }
            set { notTaxChargeSum = value; }
        }

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DisCount
        {
            get { return disCount; }
            set { disCount = value; }
        }

        /// <summary>
        /// 折扣金额不含税
        /// </summary>
        public decimal NotTaxDisCount
        {
            get { return notTaxDisCount; }
            set { notTaxDisCount = value; }
        }

        /// <summary>
        /// 已收款金额
        /// </summary>
        public decimal ChargePaid
        {
            get { return chargePaid; }
            set { chargePaid = value; }
        }

        /// <summary>
        /// 已收款金额不含税
        /// </summary>
        public decimal NotTaxAmount
        {
            get { return notTaxAmount; }
            set { notTaxAmount = value; }
        }

        /// <summary>
        /// 欠收金额
        /// </summary>
        public decimal LackChargeSum
        {
            // The owed amount is stored, not computed. The class does not enforce that it equals
            // ChargeSum minus DisCount minus ChargePaid.
            get { return lackChargeSum; }
            set { lackChargeSum = value; }
        }

        /// <summary>
        /// 欠收金额不含税
        /// </summary>
        public decimal NotTaxLackChargeSum
        {
            get { return notTaxLackChargeSum; }
            set { notTaxLackChargeSum = value; }
        }

        /// <summary>
        /// 占比
        /// </summary>
        public string Rate
        {
            // This share is a string, unlike ChargeRateSearchResult.ChargeRate, which is a
            // decimal.
            get { return rate; }
            set { rate = value; }
        }
    }


    /// <summary>
    /// JKK收款率查询实体
    /// </summary>
    public class ChargeRateSearchEntity
    {
        /// <summary>
        /// 园区ID
        /// </summary>
        private string precinctID;

        /// <summary>
        /// 楼栋ID(如多个逗号分割)
        /// </summary>
        private string buildingID;

        /// <summary>
        /// 房屋ID(如多个逗号分割)
        /// </summary>
        private string unitID;

        /// <summary>
        /// 房屋类别
        /// </summary>
        private long resKind;

        /// <summary>
        /// 费项ID(如多个逗号分割)
        /// </summary>
        private string chargeItemID;

        /// <summary>
        /// 账期开始日期
        /// </summary>
        private string calcStartDate;

        /// <summary>
        /// 账期截至日期
        /// </summary>
        private string calcEndDate;

        /// <summary>
        /// 园区ID
        /// </summary>
        public string PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// 楼栋ID(如多个逗号分割)
        /// </summary>
        public string BuildingID
        {
            get { return buildingID; }
            set { buildingID = value; }
        }

        /// <summary>
        /// 房屋ID(如多个逗号分割)
        /// </summary>
        public string UnitID
        {
            get { return unitID; }
            set { unitID = value; }
        }

        /// <summary>
        /// 房屋类别
        /// </summary>
        public long ResKind
        {
            get { return resKind; }
            set { resKind = value; }
        }

        /// <summary>
        /// 费项ID(如多个逗号分割)
        /// </summary>
        public string ChargeItemID
        {
            get { return chargeItemID; }
            set { chargeItemID = value; }
        }

        /// <summary>
        /// 账期开始日期
        /// </summary>
        public string CalcStartDate
        {
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        /// <summary>
        /// 账期截至日期
        /// </summary>
        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }
    }

    /// <summary>
    /// One collection-rate row for a house and charge item over a billing period.
    /// </summary>
    public class ChargeRateSearchResult
    {
        /// <summary>
        /// 房间名称
        /// </summary>
        private string houseName;
        
        /// <summary>
        /// 园区ID
        /// </summary>
        private string precinctID;

        /// <summary>
        /// 园区名称
        /// </summary>
        private string precinctName;

        /// <summary>
        /// 区ID
        /// </summary>
        private string areaID;

        /// <summary>
        /// 区名称
        /// </summary>
        private string areaName;

        /// <summary>
        /// 楼栋ID
        /// </summary>
        private string buildingID;

        /// <summary>
        /// 楼栋名称
        /// </summary>
        private string buildingName;

        /// <summary>
        /// 房屋id
        /// </summary>
        private string unitID;

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string unitName;

        /// <summary>
        /// 房屋类别
        /// </summary>
        private long resKind;

        /// <summary>
        /// 费项ID
        /// </summary>
        private string chargeItemID;

        /// <summary>
        /// 费项名称
        /// </summary>
        private string chargeItemName;

        /// <summary>
        /// 账期开始日期 yyyy-MM-dd
        /// </summary>
        private string calcStartDate;

        /// <summary>
        /// 账期截至日期 yyyy-MM-dd
        /// </summary>
        private string calcEndDate;

        /// <summary>
        /// 实收金额
        /// </summary>
        private decimal actualChargeSum;

        /// <summary>
        /// 缴纳金额
        /// </summary>
        private decimal paidChargeSum;

        /// <summary>
        /// 收款率小数
        /// </summary>
        private decimal chargeRate;

        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// 园区ID
        /// </summary>
        public string PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// 园区名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        /// <summary>
        /// 区ID
        /// </summary>
        public string AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        /// <summary>
        /// 区名称
        /// </summary>
        public string AreaName
        {
            get { return areaName; }
            set { areaName = value; }
        }

        /// <summary>
        /// 楼栋ID
        /// </summary>
        public string BuildingID
        {
            get { return buildingID; }
            set { buildingID = value; }
        }

        /// <summary>
        /// 楼栋名称
        /// </summary>
        public string BuildingName
        {
            get { return buildingName; }
            set { buildingName = value; }
        }

        /// <summary>
        /// 房屋id
        /// </summary>
        public string UnitID
        {
            get { return unitID; }
            set { unitID = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string UnitName
        {
            get { return unitName; }
            set { unitName = value; }
        }

        /// <summary>
        /// 房屋类别
        /// </summary>
        public long ResKind
        {
            get { return resKind; }
            set { resKind = value; }
        }

        /// <summary>
        /// 费项ID
        /// </summary>
        public string ChargeItemID
        {
            get { return chargeItemID; }
            set { chargeItemID = value; }
        }

        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName
        {
            get { return chargeItemName; }
            set { chargeItemName = value; }
        }

        /// <summary>
        /// 账期开始日期
        /// </summary>
        public string CalcStartDate
        {
            // The dates are documented as yyyy-MM-dd. Because that format is fixed-width, string
            // comparison matches date order.
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        /// <summary>
        /// 账期截至日期
        /// </summary>
        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ActualChargeSum
        {
            get { return actualChargeSum; }
            set { actualChargeSum = value; }
        }

        /// <summary>
        /// 缴纳金额
        /// </summary>
        public decimal PaidChargeSum
        {
            get { return paidChargeSum; }
            set { paidChargeSum = value; }
        }

        /// <summary>
        /// 收款率小数
        /// </summary>
        public decimal ChargeRate
        {
            // This is stored as a fraction, not a percentage. For example, 0.85 means 85%. It is
            // not recomputed here from ActualChargeSum and PaidChargeSum, so it can drift from
            // them if either is changed.
            get { return chargeRate; }
            set { chargeRate = value; }
        }
    }


    /// <summary>
    /// 冲正前的发票信息
    /// </summary>
    public class BillNumHistoryEntity
    {
        /// <summary>
        /// 200005冲正时查出来的发票号码
        /// </summary>
        private string yBillNum;

        /// <summary>
        /// 200005冲正时查出来的发票代码
        /// </summary>
        private string yBillCode;

        /// <summary>
        /// 200005冲正时查出来的发票类型
        /// </summary>
        private string yBillType;

        /// <summary>
        /// 200005冲正时查出来的发票号码
        /// </summary>
        public string YBillNum
        {
            // The Y-prefixed fields hold the invoice number, code and type as they were looked up
            // before reversal. The fields are kept as-is.
            get { return yBillNum; }
            set { yBillNum = value; }
        }

        /// <summary>
        /// 200005冲正时查出来的发票代码
        /// </summary>
        public string YBillCode
        {
            get { return yBillCode; }
            set { yBillCode = value; }
        }

        /// <summary>
        /// 200005冲正时查出来的发票类型
        /// </summary>
        public string YBillType
        {
            get { return yBillType; }
            set { yBillType = value; }
        }
    }

    /// <summary>
    /// 冲正前的发票信息
    /// </summary>
    public class BillNumHistoryResult
    {
        /// <summary>
        /// 账单发票号码
        /// </summary>
        private string billNum;

        /// <summary>
        /// Pdf下载地址
        /// </summary>
        private string billPDFUrl;

        /// <summary>
        /// Jpg下载地址
        /// </summary>
        private string billJPGUrl;

        /// <summary>
        /// 发票金额
        /// </summary>
        private decimal billFund;

        /// <summary>
        /// 账单发票号码
        /// </summary>
        public string BillNum
        {
            get { return billNum; }
            set { billNum = value; }
        }

        /// <summary>
        /// Pdf下载地址
        /// </summary>
        public string BillPDFUrl
        {
            // These hold download locations as plain strings. No URL is validated.
            get { return billPDFUrl; }
            set { billPDFUrl = value; }
        }

        /// <summary>
        /// Jpg下载地址
        /// </summary>
        public string BillJPGUrl
        {
            get { return billJPGUrl; }
            set { billJPGUrl = value; }
        }

        /// <summary>
        /// 发票金额
        /// </summary>
        public decimal BillFund
        {
            // The invoice amount is a decimal and defaults to 0 when unset.
            get { return billFund; }
            set { billFund = value; }
        }
    }

    /// <summary>
    /// 获取收款账户请求实体
    /// </summary>
    public class GetPayBankInfoRequestEntity
    {
        /// <summary>
        /// 园区ID
        /// </summary>
        private string precinctID;

        /// <summary>
        /// 园区ID
        /// </summary>
        public string PrecinctID
        {
            // The receiving-account request carries only the precinct ID, as a string. The
            // accounts come back as PayBankInfoEntity.
            get { return precinctID; }
            set { precinctID = value; }
        }
    }
}
