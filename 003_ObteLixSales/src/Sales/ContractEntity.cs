/*
 * Holds one sales contract as a plain data record with no behaviour. Each value sits in a private
 * backing field, and its property getter and setter only read or write that field, with no
 * validation, conversion or link to any other field. Apart from the two long identifiers, every
 * scalar value is a string, including prices, areas, rates, dates and status codes, so each one is
 * null until assigned and the two longs start at 0. The three public list fields for buyers,
 * charge plans and contract files also start null, so code that walks them must assign them or
 * check for null first.
 */
namespace ObteLix.Sales.Sales
{
    using System.Collections.Generic;


    /// <summary>
    /// 销售合同实体
    /// </summary>
    public class ContractEntity
    {
        /// <summary>
        /// 购房者信息列表
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList = null;
        /// <summary>
        /// 购房者付款计划信息
        /// </summary>
        public List<ContractChargeEntity> ChargeInfoList = null;
        /// <summary>
        /// 销售合同二进制文件
        /// </summary>
        public List<ContractFileEntity> ContractFileList = null;

        #region Fileds

        /// <summary>
        /// Backing value for ID. As a long it starts at 0 rather than null, so an instance that was
        /// never loaded or assigned reports ID 0, and this class offers no way to tell that apart
        /// from a record whose ID really is 0.
        /// </summary>
        private long _ID;

        /// <summary>
        /// The contract number is a separate string from the numeric ID. Nothing here derives one
        /// from the other or checks that they belong to the same record.
        /// </summary>
        private string _ContractNumber;

        /// <summary>
        /// Reserve links are kept as text, not numbers, so a value such as "0012" keeps its leading
        /// zeros. No format or existence check is made when it is set.
        /// </summary>
        private string _ReserveID;

        /// <summary>
        /// Held alongside _ReserveID with no rule tying the two, so either can be null while the
        /// other is filled.
        /// </summary>
        private string _SmallReserveID;

        private string _ObligateID;

        private string _PrecinctID;

        private string _CustomerID;

        /// <summary>
        /// The house key is stored as text. The house name and status further down are separate
        /// fields and are not looked up from this value.
        /// </summary>
        private string _HouseID;

        /// <summary>
        /// Area and money values from here on are strings that the entity never parses, so "89.5",
        /// "" and null are all accepted as they are. What an empty value means is left to the code
        /// that reads it.
        /// </summary>
        private string _SalesArea;

        private string _HousePrice;

        /// <summary>
        /// Nothing here computes the charge total from _SalesArea and _HousePrice. For example,
        /// setting SalesArea to "100" and HousePrice to "8000" leaves ChargeSum at whatever was
        /// last assigned, not "800000".
        /// </summary>
        private string _ChargeSum;

        /// <summary>
        /// The rate is text, so a value like "0.095" is neither range-checked nor converted. A rate
        /// written as a percent and one written as a fraction would both be stored unchanged.
        /// </summary>
        private string _DiscountRate;

        private string _DiscountRateMoney;

        private string _DiscountTrade;

        private string _DiscountSpecial;

        /// <summary>
        /// The overall discount is not summed from the rate money, trade and special discount
        /// fields. Each of the four is set on its own, so they may disagree.
        /// </summary>
        private string _Discount;

        /// <summary>
        /// The signed unit price is kept apart from _HousePrice and _InSideSignPrice, and changing
        /// one never adjusts another.
        /// </summary>
        private string _HouseSignPrice;

        /// <summary>
        /// Final receivable total. Updating it does not touch _InitActualChargeSum, so the two can
        /// diverge after a later change.
        /// </summary>
        private string _ActualChargeSum;

        /// <summary>
        /// The payment type's code and display name live in two fields. Assigning one leaves the
        /// other as it was, so a caller that changes the code must also set the name to keep them
        /// matched.
        /// </summary>
        private string _PaidType;

        private string _PaidTypeName;

        /// <summary>
        /// First charge and first paid amounts are separate fields, and the entity neither compares
        /// them nor flags a shortfall.
        /// </summary>
        private string _FirstChargeSum;

        private string _FirstPaidSum;

        /// <summary>
        /// The bank mortgage amount has its own lender, agent and due-date fields. Nothing here
        /// checks that it, the housing-fund amount and the first charge add up to the total.
        /// </summary>
        private string _MortgageChargeSum;

        private string _MortgageBank;

        private string _MortgageBankAgent;

        /// <summary>
        /// Same pattern as the bank block above: amount, unit and agent are three unrelated
        /// strings.
        /// </summary>
        private string _MortgageUnitChargeSum;

        private string _MortgageUnit;

        private string _MortgageUnitAgent;

        private string _ContractBackup;

        /// <summary>
        /// The paid total is stored as given. It is not accumulated from ChargeInfoList, which may
        /// itself still be null.
        /// </summary>
        private string _PaidSum;

        /// <summary>
        /// Dates are strings with no parsing, so the format is whatever the writer supplies, and
        /// null means unset.
        /// </summary>
        private string _ContractDate;

        /// <summary>
        /// Signer ID and signer name are two separate fields, and the name is not looked up from
        /// the ID.
        /// </summary>
        private string _ContractUserID;

        private string _ContractUserName;

        /// <summary>
        /// Single due date for the contract. The bank, fund and overall due dates further down are
        /// independent fields and are not derived from this one.
        /// </summary>
        private string _ShouldChargeDate;

        /// <summary>
        /// The submit flag and its display name are kept apart, like the other code and name pairs,
        /// and neither follows the other.
        /// </summary>
        private string _IsSubmitCheck;

        private string _IsSubmitCheckName;

        /// <summary>
        /// Review opinion, date, reviewer ID and reviewer name form one group, but each is set
        /// separately, so a partly filled review can exist.
        /// </summary>
        private string _CheckOpinion;

        private string _CheckDate;

        private string _CheckUserID;

        private string _CheckUserName;

        /// <summary>
        /// The void fields mirror the review group. Filling them does not change BStatus or any
        /// other status field.
        /// </summary>
        private string _UnDoOpinion;

        private string _UnDoDate;

        private string _UnDoUserID;

        private string _UnDoUserName;

        /// <summary>
        /// The status code is held as text and is not checked against any set of allowed values.
        /// BStatusName below is not refreshed when this changes.
        /// </summary>
        private string _BStatus;

        private string _BStatusName;

        /// <summary>
        /// The last-operation fields are plain data. No setter stamps the time or user
        /// automatically, so callers must fill them on each change.
        /// </summary>
        private string _OpDate;

        private string _OpUserId;

        private string _OpUserName;

        /// <summary>
        /// Free-text note with no length limit or trimming applied here.
        /// </summary>
        private string _Remark;

        /// <summary>
        /// House details from here on are flat values kept on the contract. They are not read
        /// through from HouseID.
        /// </summary>
        private string _HouseName;

        private string _HouseStatus;

        private string _HouseStatusName;

        /// <summary>
        /// These buyer fields are independent of CustomerInfoList: updating a list entry does not
        /// update them, and the reverse also holds.
        /// </summary>
        private string _CustomerName;

        private string _IDType;

        /// <summary>
        /// The ID number, like the phone and address fields below it, is personal data stored as a
        /// plain string, and this class applies no masking to it.
        /// </summary>
        private string _IDNumber;

        private string _Gender;

        private string _Birthday;

        private string _HomePhone;

        private string _MobilePhone;

        private string _MailAddress;

        private string _PostCode;

        /// <summary>
        /// The three area values are not checked against each other, so here inner area plus shared
        /// area need not equal built area.
        /// </summary>
        private string _FloorSpace;

        private string _BuildingArea;

        private string _ApportionArea;

        /// <summary>
        /// The earnest subtotals and the grand total below are all set separately.
        /// AllPaidEarnestSum is not computed from the other three.
        /// </summary>
        private string _SPaidEarnestSum;

        private string _SSPaidEarnestSum;

        private string _SSPaidEarnestSum2;

        private string _AllPaidEarnestSum;

        /// <summary>
        /// Stored as text. No conversion between a percent and a fraction is made here.
        /// </summary>
        private string _InterestRate;

        /// <summary>
        /// The return and exchange statuses each have a matching task ID field. Setting a status
        /// does not create or clear its task ID.
        /// </summary>
        private string _QuitStatus;

        private string _ChangeStatus;

        private string _QuitTaskID;

        private string _ChangeTaskID;

        /// <summary>
        /// These three due dates are separate from ShouldChargeDate and from each other, and none
        /// is derived from another.
        /// </summary>
        private string _MortgageBankShouldChargeDate;

        private string _MortgageUnitShouldChargeDate;

        private string _AllShouldChargeDate;

        private string _DiscountApproveUserID;

        private string _DiscountApproveUserName;

        /// <summary>
        /// A single string field, so if several people are recorded they share one value, and the
        /// entity does not split or count them.
        /// </summary>
        private string _RelationPeople;

        /// <summary>
        /// Review status on its own code. It is independent of IsSubmitCheck and CheckOpinion
        /// above, and nothing here keeps them consistent.
        /// </summary>
        private string _ContractCheck;

        /// <summary>
        /// The flag is kept as text and is not checked against the DiscountSpecial amount.
        /// </summary>
        private string _IsSpecialDiscount;

        private string _DiscountRemark;

        /// <summary>
        /// The reserve-stage discounts sit beside the contract discounts, and nothing here copies
        /// one set into the other.
        /// </summary>
        private string _ReserveDiscountTrade;

        private string _ReserveDiscountRateMoney;

        private string _ReserveDiscountSpecial;

        private string _ReserveDiscountApproveStatus;

        /// <summary>
        /// Task and status for the confirmation step. As with the other task and status pairs, each
        /// is set on its own.
        /// </summary>
        private string _DiscountUseConfirmTaskID;

        private string _DiscountUseConfirmStatus;

        /// <summary>
        /// Link to another contract record, stored as text. There is no check that it differs from
        /// this contract's own keys.
        /// </summary>
        private string _ChangeContractID;

        private string _BargainType;

        /// <summary>
        /// Broker ID and broker name, neither looked up from the other.
        /// </summary>
        private string _BrokerUserID;

        private string _BrokerUserName;

        /// <summary>
        /// The rename group holds its own ID, status, resulting contract and task. Changing
        /// RenameStatus does not touch BStatus.
        /// </summary>
        private string _RenameID;

        private string _RenameStatus;

        private string _RenameContractID;

        private string _RenameTaskID;

        /// <summary>
        /// The task ID and status are set separately, so one can be filled while the other is null.
        /// </summary>
        private string _DiscountApproveTaskID;

        private string _DiscountApproveStatus;

        /// <summary>
        /// The flag is stored as text, with no restriction to a yes or no value.
        /// </summary>
        private string _IsBackup;

        private string _ContractApproveTaskID;

        /// <summary>
        /// Up to three signers, each with a name, an ID and a share. The second and third may stay
        /// null when unused.
        /// </summary>
        private string _OtherContractUserName;

        private string _OtherContractUserID;

        private string _ThirdContractUserName;

        private string _ThirdContractUserID;

        /// <summary>
        /// Signing shares are strings and are not checked to add up. For example, "0.5", "0.3" and
        /// "0.3" would all be stored unchanged.
        /// </summary>
        private string _ContractRate;

        private string _OtherContractRate;

        private string _ThirdContractRate;

        /// <summary>
        /// Starting receivable, kept apart from _ActualChargeSum. Later edits to the total leave
        /// this value as it was.
        /// </summary>
        private string _InitActualChargeSum;

        /// <summary>
        /// Internal unit price, independent of HouseSignPrice and HousePrice.
        /// </summary>
        private string _InSideSignPrice;

        /// <summary>
        /// The type code is stored as text with no check on its values.
        /// </summary>
        private string _ContractType;

        /// <summary>
        /// Second long field. Like _ID it starts at 0, and it is unrelated to ContractFileList,
        /// which starts null.
        /// </summary>
        private long _ContractFileID;
        #endregion

        #region Properties

        /// <summary>
        ///  自增ID
        ///  所属表
        ///     销售合同
        /// </summary>
        public long ID
        {
            // Returns the stored value as is, so an unassigned contract yields 0.
            get { return this._ID; }
            // Plain assignment with no range or uniqueness check, so negative or duplicate values
            // are accepted.
            set { this._ID = value; }
        }

        /// <summary>
        /// 合同编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ContractNumber
        {
            get { return this._ContractNumber; }
            // Any string is accepted, including null and empty.
            set { this._ContractNumber = value; }
        }

        /// <summary>
        /// 预约编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ReserveID
        {
            get { return this._ReserveID; }
            set { this._ReserveID = value; }
        }

        /// <summary>
        /// 子预约编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string SmallReserveID
        {
            get { return this._SmallReserveID; }
            set { this._SmallReserveID = value; }
        }

        /// <summary>
        /// 应收款编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ObligateID
        {
            get { return this._ObligateID; }
            set { this._ObligateID = value; }
        }

        /// <summary>
        /// 销售楼盘编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }

        /// <summary>
        /// 客户编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string CustomerID
        {
            get { return this._CustomerID; }
            set { this._CustomerID = value; }
        }

        /// <summary>
        /// 房屋编号
        /// 所属表
        /// 销售合同
        /// </summary>
        public string HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }

        /// <summary>
        /// 计价面积
        /// 所属表
        /// 销售合同
        /// </summary>
        public string SalesArea
        {
            get { return this._SalesArea; }
            set { this._SalesArea = value; }
        }

        /// <summary>
        /// 标准单价
        /// 所属表
        /// 销售合同
        /// </summary>
        public string HousePrice
        {
            get { return this._HousePrice; }
            set { this._HousePrice = value; }
        }

        /// <summary>
        /// 应收总价
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ChargeSum
        {
            get { return this._ChargeSum; }
            // Assigning here does not recompute or check any discount or total field.
            set { this._ChargeSum = value; }
        }

        /// <summary>
        /// 折扣(0.095)
        /// 所属表
        /// 销售合同
        /// </summary>
        public string DiscountRate
        {
            get { return this._DiscountRate; }
            // Stores the text unchanged. Nothing is parsed, so a malformed rate only fails in
            // whatever code later converts it.
            set { this._DiscountRate = value; }
        }

        /// <summary>
        /// 按揭优惠金额
        /// 所属表
        /// 销售合同
        /// </summary>
        public string DiscountRateMoney
        {
            get { return this._DiscountRateMoney; }
            set { this._DiscountRateMoney = value; }
        }

        /// <summary>
        /// 行业优惠
        /// 所属表
        /// 销售合同
        /// </summary>
        public string DiscountTrade
        {
            get { return this._DiscountTrade; }
            set { this._DiscountTrade = value; }
        }

        /// <summary>
        /// 特殊优惠
        /// 所属表
        /// 销售合同
        /// </summary>
        public string DiscountSpecial
        {
            get { return this._DiscountSpecial; }
            set { this._DiscountSpecial = value; }
        }

        /// <summary>
        /// 优惠金额
        /// 所属表
        /// 销售合同
        /// </summary>
        public string Discount
        {
            get { return this._Discount; }
            set { this._Discount = value; }
        }

        /// <summary>
        /// 正式签约单价
        /// 所属表
        /// 销售合同
        /// </summary>
        public string HouseSignPrice
        {
            get { return this._HouseSignPrice; }
            set { this._HouseSignPrice = value; }
        }

        /// <summary>
        /// 应收款总额
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ActualChargeSum
        {
            get { return this._ActualChargeSum; }
            // Stores the new total without adjusting InitActualChargeSum or PaidSum.
            set { this._ActualChargeSum = value; }
        }

        /// <summary>
        /// 付款方式
        /// 所属表
        /// 销售合同
        /// </summary>
        public string PaidType
        {
            get { return this._PaidType; }
            // Changes only the code; PaidTypeName keeps its previous value.
            set { this._PaidType = value; }
        }

        /// <summary>
        /// 付款方式名称
        /// 所属表
        /// 销售合同
        /// </summary>
        public string PaidTypeName
        {
            get { return this._PaidTypeName; }
            set { this._PaidTypeName = value; }
        }

        /// <summary>
        /// 首次应收款
        /// 所属表
        /// 销售合同
        /// </summary>
        public string FirstChargeSum
        {
            get { return this._FirstChargeSum; }
            set { this._FirstChargeSum = value; }
        }

        /// <summary>
        /// 首次实收款
        /// 所属表
        /// 销售合同
        /// </summary>
        public string FirstPaidSum
        {
            get { return this._FirstPaidSum; }
            set { this._FirstPaidSum = value; }
        }

        /// <summary>
        /// 按揭应收金额
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageChargeSum
        {
            get { return this._MortgageChargeSum; }
            set { this._MortgageChargeSum = value; }
        }

        /// <summary>
        /// 按揭贷款银行
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageBank
        {
            get { return this._MortgageBank; }
            set { this._MortgageBank = value; }
        }

        /// <summary>
        /// 按揭贷款银行代理
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageBankAgent
        {
            get { return this._MortgageBankAgent; }
            set { this._MortgageBankAgent = value; }
        }

        /// <summary>
        /// 公积金应收金额
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageUnitChargeSum
        {
            get { return this._MortgageUnitChargeSum; }
            set { this._MortgageUnitChargeSum = value; }
        }

        /// <summary>
        /// 公积金单位
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageUnit
        {
            get { return this._MortgageUnit; }
            set { this._MortgageUnit = value; }
        }

        /// <summary>
        /// 公积金单位代理
        /// 所属表
        /// 销售合同
        /// </summary>
        public string MortgageUnitAgent
        {
            get { return this._MortgageUnitAgent; }
            set { this._MortgageUnitAgent = value; }
        }

        /// <summary>
        /// 合同备注
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ContractBackup
        {
            get { return this._ContractBackup; }
            set { this._ContractBackup = value; }
        }

        /// <summary>
        /// 实收合计
        /// 所属表
        /// 销售合同
        /// </summary>
        public string PaidSum
        {
            get { return this._PaidSum; }
            set { this._PaidSum = value; }
        }

        /// <summary>
        /// 合同日期
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ContractDate
        {
            get { return this._ContractDate; }
            // No date parsing, so an unparseable string is kept as is.
            set { this._ContractDate = value; }
        }

        /// <summary>
        /// 合同签署人
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ContractUserID
        {
            get { return this._ContractUserID; }
            set { this._ContractUserID = value; }
        }

        /// <summary>
        /// 合同签署人姓名
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ContractUserName
        {
            get { return this._ContractUserName; }
            set { this._ContractUserName = value; }
        }

        /// <summary>
        /// 账单日
        /// 所属表
        /// 销售合同
        /// </summary>
        public string ShouldChargeDate
        {
            get { return this._ShouldChargeDate; }
            set { this._ShouldChargeDate = value; }
        }

        /// <summary>
        /// 是否提交审核
        /// 所属表
        /// 销售合同
        /// </summary>
        public string IsSubmitCheck
        {
            get { return this._IsSubmitCheck; }
            set { this._IsSubmitCheck = value; }
        }

        /// <summary>
        /// 是否提交审核名称
        /// 所属表
        /// 销售合同
        /// </summary>
        public string IsSubmitCheckName
        {
            get { return this._IsSubmitCheckName; }
            set { this._IsSubmitCheckName = value; }
        }

        /// <summary>
        /// 审核意见
        /// 所属表
        /// 销售合同
        /// </summary>
        public string CheckOpinion
        {
            get { return this._CheckOpinion; }
            set { this._CheckOpinion = value; }
        }

        /// <summary>
        /// 审核日期
        /// 所属表
        /// 销售合同
        /// </summary>
        public string CheckDate
        {
            get { return this._CheckDate; }
            set { this._CheckDate = value; }
        }

        /// <summary>
        /// 审核员
        /// 所属表
        /// 销售合同
        /// </summary>
        public string CheckUserID
        {
            get { return this._CheckUserID; }
            set { this._CheckUserID = value; }
        }

        /// <summary>
        /// 审核员姓名
        /// 所属表
        /// 销售合同
        /// </summary>
        public string CheckUserName
        {
            get { return this._CheckUserName; }
            set { this._CheckUserName = value; }
        }

        /// <summary>
        /// 作废意见
        /// 所属表
        /// 销售合同
        /// </summary>
        public string UnDoOpinion
        {
            get { return this._UnDoOpinion; }
            set { this._UnDoOpinion = value; }
        }

        /// <summary>
        /// 作废日期
        /// 所属表
        /// 销售合同
        /// </summary>
        public string UnDoDate
        {
            get { return this._UnDoDate; }
            set { this._UnDoDate = value; }
        }

        /// <summary>
        /// 作废员
        /// 所属表
        /// 销售合同
        /// </summary>
        public string UnDoUserID
        {
            get { return this._UnDoUserID; }
            set { this._UnDoUserID = value; }
        }

        /// <summary>
        /// 作废员姓名
        /// 所属表
        /// 销售合同
        /// </summary>
        public string UnDoUserName
        {
            get { return this._UnDoUserName; }
            set { this._UnDoUserName = value; }
        }

        /// <summary>
        /// 业务状态：1正常，2作废，3认定无效，4退房，5换房，6续报（更名）
        /// 所属表
        /// 销售合同
        /// </summary>
        public string BStatus
        {
            get { return this._BStatus; }
            // Changes only the code; BStatusName is not updated.
            set { this._BStatus = value; }
        }

        /// <summary>
        /// 业务状态：正常，作废，认定无效，退房，换房，续报（更名）
        /// 所属表
        /// 销售合同
        /// </summary>
        public string BStatusName
        {
            get { return this._BStatusName; }
            // Setting the name does not change BStatus.
            set { this._BStatusName = value; }
        }

        /// <summary>
        /// 操作时间
        /// 所属表
        /// 销售合同
        /// </summary>
        public string OpDate
        {
            get { return this._OpDate; }
            // No automatic time stamp: the value is whatever the caller passes.
            set { this._OpDate = value; }
        }

        /// <summary>
        /// 操作人ID
        /// 所属表
        /// 销售合同
        /// </summary>
        public string OpUserId
        {
            get { return this._OpUserId; }
            set { this._OpUserId = value; }
        }

        /// <summary>
        /// 操作人姓名
        /// 所属表
        /// 销售合同
        /// </summary>
        public string OpUserName
        {
            get { return this._OpUserName; }
            set { this._OpUserName = value; }
        }

        /// <summary>
        /// 备注
        /// 所属表
        /// 销售合同
        /// </summary>
        public string Remark
        {
            get { return this._Remark; }
            // Stores the text as given, with no trimming or length check.
            set { this._Remark = value; }
        }

        /// <summary>
        /// 房间编号
        /// </summary>
        public string HouseName { get { return this._HouseName; } set { this._HouseName = value; } }
        /// <summary>
        /// 房间状态 住宅，商铺，车位，经济适用房
        /// </summary>
        public string HouseStatus { get { return this._HouseStatus; } set { this._HouseStatus = value; } }
        /// <summary>
        /// 房间状态 住宅，商铺，车位，经济适用房
        /// </summary>
        public string HouseStatusName { get { return this._HouseStatusName; } set { this._HouseStatusName = value; } }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get { return this._CustomerName; } set { this._CustomerName = value; } }
        /// <summary>
        /// 证件类型
        /// </summary>
        public string IDType { get { return this._IDType; } set { this._IDType = value; } }
        /// <summary>
        /// 证件有效号码
        /// </summary>
        public string IDNumber { get { return this._IDNumber; } set { this._IDNumber = value; } }
        /// <summary>
        /// 性别
        /// </summary>
        public string Gender { get { return this._Gender; } set { this._Gender = value; } }
        /// <summary>
        /// 出生日期
        /// </summary>
        public string Birthday { get { return this._Birthday; } set { this._Birthday = value; } }
        /// <summary>
        /// 联系座机
        /// </summary>
        public string HomePhone { get { return this._HomePhone; } set { this._HomePhone = value; } }
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhone { get { return this._MobilePhone; } set { this._MobilePhone = value; } }
        /// <summary>
        /// 联系地址
        /// </summary>
        public string MailAddress { get { return this._MailAddress; } set { this._MailAddress = value; } }
        /// <summary>
        /// 邮政编码
        /// </summary>
        public string PostCode { get { return this._PostCode; } set { this._PostCode = value; } }
        /// <summary>
        /// 套内面积
        /// </summary>
        public string FloorSpace { get { return this._FloorSpace; } set { this._FloorSpace = value; } }
        /// <summary>
        /// 建筑面积
        /// </summary>
        public string BuildingArea { get { return this._BuildingArea; } set { this._BuildingArea = value; } }
        /// <summary>
        /// 分摊面积
        /// </summary>
        public string ApportionArea { get { return this._ApportionArea; } set { this._ApportionArea = value; } }
        /// <summary>
        /// 已收依约定金合计
        /// </summary>
        public string SPaidEarnestSum { get { return this._SPaidEarnestSum; } set { this._SPaidEarnestSum = value; } }
        /// <summary>
        /// 已收违约定金合计
        /// </summary>
        public string SSPaidEarnestSum { get { return this._SSPaidEarnestSum; } set { this._SSPaidEarnestSum = value; } }
        /// <summary>
        /// 已收换房冲抵定金合计
        /// </summary>
        public string SSPaidEarnestSum2 { get { return this._SSPaidEarnestSum2; } set { this._SSPaidEarnestSum2 = value; } }
        /// <summary>
        /// 已收定金总额
        /// </summary>
        public string AllPaidEarnestSum { get { return this._AllPaidEarnestSum; } set { this._AllPaidEarnestSum = value; } }
        /// <summary>
        /// 按揭利率%
        /// </summary>
        public string InterestRate { get { return this._InterestRate; } set { this._InterestRate = value; } }
        /// <summary>
        /// 退房状态：0默认，1已提交，2退回修改，3审核通过
        /// </summary>
        public string QuitStatus { get { return this._QuitStatus; } set { this._QuitStatus = value; } }
        /// <summary>
        /// 换房状态：0默认，1已提交，2退回修改，3审核通过
        /// </summary>
        public string ChangeStatus { get { return this._ChangeStatus; } set { this._ChangeStatus = value; } }
        /// <summary>
        /// 退房任务编号
        /// </summary>
        public string QuitTaskID { get { return this._QuitTaskID; } set { this._QuitTaskID = value; } }
        /// <summary>
        /// 换房任务编号
        /// </summary>
        public string ChangeTaskID { get { return this._ChangeTaskID; } set { this._ChangeTaskID = value; } }
        /// <summary>
        /// 按揭银行应收账单日
        /// </summary>
        public string MortgageBankShouldChargeDate { get { return this._MortgageBankShouldChargeDate; } set { this._MortgageBankShouldChargeDate = value; } }
        /// <summary>
        /// 按揭公积金应收账单日
        /// </summary>
        public string MortgageUnitShouldChargeDate { get { return this._MortgageUnitShouldChargeDate; } set { this._MortgageUnitShouldChargeDate = value; } }
        /// <summary>
        /// 合同应收账单日
        /// </summary>
        public string AllShouldChargeDate { get { return this._AllShouldChargeDate; } set { this._AllShouldChargeDate = value; } }
        /// <summary>
        /// 优惠审批人员ID
        /// </summary>
        public string DiscountApproveUserID { get { return this._DiscountApproveUserID; } set { this._DiscountApproveUserID = value; } }
        /// <summary>
        /// 优惠审批人员姓名
        /// </summary>
        public string DiscountApproveUserName { get { return this._DiscountApproveUserName; } set { this._DiscountApproveUserName = value; } }
        /// <summary>
        /// 关系人列表
        /// </summary>
        public string RelationPeople { get { return this._RelationPeople; } set { this._RelationPeople = value; } }
        /// <summary>
        /// 合同复核状态：10默认，20已提交复核，30退回修改，40复核通过
        /// </summary>
        public string ContractCheck { get { return this._ContractCheck; } set { this._ContractCheck = value; } }
        /// <summary>
        /// 是否特殊优惠
        /// </summary>
        public string IsSpecialDiscount { get { return this._IsSpecialDiscount; } set { this._IsSpecialDiscount = value; } }
        /// <summary>
        /// 优惠备注
        /// </summary>
        public string DiscountRemark { get { return this._DiscountRemark; } set { this._DiscountRemark = value; } }
        /// <summary>
        /// 预约行业优惠
        /// </summary>
        public string ReserveDiscountTrade { get { return this._ReserveDiscountTrade; } set { this._ReserveDiscountTrade = value; } }
        /// <summary>
        /// 预约按揭优惠
        /// </summary>
        public string ReserveDiscountRateMoney { get { return this._ReserveDiscountRateMoney; } set { this._ReserveDiscountRateMoney = value; } }
        /// <summary>
        /// 预约特殊优惠
        /// </summary>
        public string ReserveDiscountSpecial { get { return this._ReserveDiscountSpecial; } set { this._ReserveDiscountSpecial = value; } }
        /// <summary>
        /// 预约折扣审批
        /// </summary>
        public string ReserveDiscountApproveStatus { get { return this._ReserveDiscountApproveStatus; } set { this._ReserveDiscountApproveStatus = value; } }
        /// <summary>
        /// 折扣使用确认任务编号
        /// </summary>
        public string DiscountUseConfirmTaskID { get { return this._DiscountUseConfirmTaskID; } set { this._DiscountUseConfirmTaskID = value; } }
        /// <summary>
        /// 折扣使用确认状态
        /// </summary>
        public string DiscountUseConfirmStatus { get { return this._DiscountUseConfirmStatus; } set { this._DiscountUseConfirmStatus = value; } }
        /// <summary>
        /// 换房合同编号
        /// </summary>
        public string ChangeContractID { get { return this._ChangeContractID; } set { this._ChangeContractID = value; } }
        /// <summary>
        /// 交易模式
        /// </summary>
        public string BargainType { get { return this._BargainType; } set { this._BargainType = value; } }
        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public string BrokerUserID { get { return this._BrokerUserID; } set { this._BrokerUserID = value; } }
        /// <summary>
        /// 置业顾问姓名
        /// </summary>
        public string BrokerUserName { get { return this._BrokerUserName; } set { this._BrokerUserName = value; } }
        /// <summary>
        /// 更名编码
        /// </summary>
        public string RenameID { get { return this._RenameID; } set { this._RenameID = value; } }
        /// <summary>
        /// 更名状态：0默认，1已提交，2退回修改，3审核通过
        /// </summary>
        public string RenameStatus { get { return this._RenameStatus; } set { this._RenameStatus = value; } }
        /// <summary>
        /// 更名后合同编号
        /// </summary>
        public string RenameContractID { get { return this._RenameContractID; } set { this._RenameContractID = value; } }
        /// <summary>
        /// 更名任务编号
        /// </summary>
        public string RenameTaskID { get { return this._RenameTaskID; } set { this._RenameTaskID = value; } }
        /// <summary>
        /// 折扣审批任务编号
        /// </summary>
        public string DiscountApproveTaskID { get { return this._DiscountApproveTaskID; } set { this._DiscountApproveTaskID = value; } }
        /// <summary>
        /// 折扣审批状态：默认10，审批中20，退回修改30，审核通过40
        /// </summary>
        public string DiscountApproveStatus { get { return this._DiscountApproveStatus; } set { this._DiscountApproveStatus = value; } }
        /// <summary>
        /// 是否备案
        /// </summary>
        public string IsBackup { get { return this._IsBackup; } set { this._IsBackup = value; } }
        /// <summary>
        /// 合同审批任务编号
        /// </summary>
        public string ContractApproveTaskID { get { return this._ContractApproveTaskID; } set { this._ContractApproveTaskID = value; } }
        /// <summary>
        /// 第二签约人姓名
        /// </summary>
        public string OtherContractUserName { get { return this._OtherContractUserName; } set { this._OtherContractUserName = value; } }
        /// <summary>
        /// 第二签约人员Id
        /// </summary>
        public string OtherContractUserID { get { return this._OtherContractUserID; } set { this._OtherContractUserID = value; } }
        /// <summary>
        /// 第三签约人姓名
        /// </summary>
        public string ThirdContractUserName { get { return this._ThirdContractUserName; } set { this._ThirdContractUserName = value; } }
        /// <summary>
        /// 第三签约人员ID
        /// </summary>
        public string ThirdContractUserID { get { return this._ThirdContractUserID; } set { this._ThirdContractUserID = value; } }
        /// <summary>
        /// 第一签约人签约比例
        /// </summary>
        public string ContractRate { get { return this._ContractRate; } set { this._ContractRate = value; } }
        /// <summary>
        /// 第二签约人比例
        /// </summary>
        public string OtherContractRate { get { return this._OtherContractRate; } set { this._OtherContractRate = value; } }
        /// <summary>
        /// 第三签约人签约比例
        /// </summary>
        public string ThirdContractRate { get { return this._ThirdContractRate; } set { this._ThirdContractRate = value; } }
        /// <summary>
        /// 最初应收账
        /// </summary>
        public string InitActualChargeSum { get { return this._InitActualChargeSum; } set { this._InitActualChargeSum = value; } }
        /// <summary>
        /// 内部认购单价
        /// </summary>
        public string InSideSignPrice { get { return this._InSideSignPrice; } set { this._InSideSignPrice = value; } }
        /// <summary>
        /// 合同分类
        /// </summary>
        public string ContractType { get { return this._ContractType; } set { this._ContractType = value; } }
        /// <summary>
        /// 销售合同文件编号
        /// </summary>
        public long ContractFileID { get { return _ContractFileID; } set { _ContractFileID = value; } }
        #endregion
    }
}
