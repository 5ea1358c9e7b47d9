/*
 * Carries one charge write-off record and its detail lines, and turns its two delimited text
 * fields into the lists the data-access code works with. DetailData holds rows separated by § with
 * ten fields separated by ∝; it is parsed on the first read of ActivityChargeDetailList and then
 * cached. ApplyData holds records separated by ※ and is parsed anew on every read of
 * ApplyDataRecordList. TaskID and DetailData therefore have to be set before the detail list is
 * first read. All other members are stored values, and no rate or cost is computed here.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.BPMWorkFlow;
using System.Collections;
using COSystemLib.Base;

namespace ObteLix.Sales.Market
{
    /// <summary>
    /// 充值销账表(暂无页面使用) 业务实体类，对应数据库中的Market_ActivityCharge
    /// </summary>
    public class ActivityChargeDTO : NSBPMEntityBase
    {
        #region 字段

        private string _nSDepartmentID;
        private string _department;
        private string _departmentFullName;
        /// <summary>
        /// The data-access updates match Market_ActivitySchemeDetail rows whose TaskID equals this
        /// value.
        /// </summary>
        private int _activitySchemeID;
        private string _activitySchemeTitle;
        private string _applyMonth;
        private string _departmentManagerPerson;
        private string _departmentManagerAccount;
        private int _precinctID;
        private string _precinctName;
        /// <summary>
        /// Stays 0 until assigned; the data-access start step writes SupplierID on the table row
        /// from _supplierName, not from this field.
        /// </summary>
        private int _supplierID;
        /// <summary>
        /// A non-empty name makes the start step look up, or create, a supplier with exactly this
        /// name.
        /// </summary>
        private string _supplierName;
        private decimal _planPaidSum;
        /// <summary>
        /// DateTime fields such as this one, _actualPaidTime, _approveTime and _opDate hold
        /// DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _planPaidTime;
        private decimal _actualPaidSum;
        private DateTime _actualPaidTime;
        private int _callClientCount;
        private int _accessClientCount;
        private int _registerClientCount;
        /// <summary>
        /// Rates and per-client costs are kept as assigned; nothing here derives them from the
        /// client counts or amounts, so whoever sets the counts must also set these.
        /// </summary>
        private decimal _registerRate;
        private int _transactionClientCount;
        private decimal _transactionRate;
        private decimal _singleCallAccessClientCost;
        private decimal _singleTransactionClientCost;
        /// <summary>
        /// The data-access methods take the budget plan ID as a separate argument rather than
        /// reading this field.
        /// </summary>
        private int _budgetPlanID;
        private string _budgetPlanName;
        private string _earlyWarning;
        private string _earlyWarningName;
        private string _remark;
        /// <summary>
        /// Raw ※-separated summary text, split by ApplyDataRecordList.
        /// </summary>
        private string _applyData;
        /// <summary>
        /// Raw §/∝ text, parsed by ActivityChargeDetailList.
        /// </summary>
        private string _detailData;
        private DateTime _approveTime;
        private DateTime _opDate;
        private int _opUserId;
        /// <summary>
        /// Cache of the parsed detail lines; null means DetailData has not been parsed yet.
        /// </summary>
        private List<ActivityChargeDetailDTO> _activityChargeDetailDTO;
        #endregion

        #region 属性

        public List<ActivityChargeDetailDTO> ActivityChargeDetailList

{
            // Parses DetailData only while the cache is null, so later changes to DetailData or
            // TaskID do not reach a list that was already built.
            get
            {
                if (_activityChargeDetailDTO == null)
                {
                    _activityChargeDetailDTO = new List<ActivityChargeDetailDTO>();
                    // A null or empty DetailData leaves an empty list, and the data-access loops
                    // over details then do nothing.
                    if (!string.IsNullOrEmpty(DetailData))
                    {
                        // Example: A01∝Design∝100∝40∝60∝30∝1000∝500∝200∝300§ splits into one row
                        // and a trailing empty piece, which is skipped.
                        string[] arr_Finance = DetailData.Split('§');
                        for (int i = 0; i < arr_Finance.Length; i++)
                        {
                            if (string.IsNullOrEmpty(arr_Finance[i])) continue;

                            string[] arr_days = arr_Finance[i].Split('∝');
                            ActivityChargeDetailDTO obj = new ActivityChargeDetailDTO();
                            // Rows with fewer than ten fields are dropped without notice, and
                            // fields past the tenth are ignored. Positions: 0 code, 1 name, 2
                            // should pay, 3 paid, 4 unpaid, 5 this report, 6 year budget, 7 year
                            // applied, 8 year paid, 9 year balance.
                            if (arr_days.Length >= 10)
                            {
                                #region 赋值
                                // CNullToDec turns each text field into a decimal; in the example
                                // row ReportMoney becomes 30 and ShouldPaidMoney 100.
                                obj.ReportMoney = PublicFuction.CNullToDec(arr_days[5]);
                                obj.UnPaidMoney = PublicFuction.CNullToDec(arr_days[4]);
                                obj.PaidMoney = PublicFuction.CNullToDec(arr_days[3]);
                                obj.ShouldPaidMoney = PublicFuction.CNullToDec(arr_days[2]);
                                obj.SubjectCode = arr_days[0];
                                obj.SubjectName = arr_days[1];
                                obj.YearPreMoney = PublicFuction.CNullToDec(arr_days[6]);
                                obj.YearApplyedMoney = PublicFuction.CNullToDec(arr_days[7]);
                                obj.YearPaidMoney = PublicFuction.CNullToDec(arr_days[8]);
                                obj.YearPreMoneySurplus = PublicFuction.CNullToDec(arr_days[9]);

                                // Each line takes the TaskID this record has at the moment of
                                // parsing.
                                obj.TaskID = this.TaskID;
                                // TermID counts positions in the split array, skipped pieces
                                // included, so numbering starts at 1 but can have gaps; e.g. an
                                // empty first piece makes the first kept row TermID 2.
                                obj.TermID = i + 1;

                                _activityChargeDetailDTO.Add(obj);
                                #endregion
                            }
                        }
                    }
                }
                return _activityChargeDetailDTO;
            }
        }       
        /// <summary>
        /// 申请部门ID，一般指申请人所在部门
        /// </summary>
        public string NSDepartmentID
        {
            get
            {
                return _nSDepartmentID;
            }
            set
            {
                _nSDepartmentID = value;
            }
        }
        /// <summary>
        /// 申请部门名称，一般指申请人所在部门
        /// </summary>
        public string Department
        {
            get
            {
                return _department;
            }
            set
            {
                _department = value;
            }
        }
        /// <summary>
        /// 申请部门全称，一般指申请人所在部门
        /// </summary>
        public string DepartmentFullName
        {
            get
            {
                return _departmentFullName;
            }
            set
            {
                _departmentFullName = value;
            }
        }
        /// <summary>
        /// 关联的活动方案ID
        /// </summary>
        public int ActivitySchemeID
        {
            get
            {
                return _activitySchemeID;
            }
            set
            {
                _activitySchemeID = value;
            }
        }
        /// <summary>
        /// 关联的活动方案标题
        /// </summary>
        public string ActivitySchemeTitle
        {
            get
            {
                return _activitySchemeTitle;
            }
            set
            {
                _activitySchemeTitle = value;
            }
        }
        /// <summary>
        /// 执行费所产生的月份
        /// </summary>
        public string ApplyMonth
        {
            get
            {
                return _applyMonth;
            }
            set
            {
                _applyMonth = value;
            }
        }
        /// <summary>
        /// 执行费所产生的月份（几月）
        /// </summary>
        public int ApplyMonthValue
        {
            get
            {
                DateTime date;
                // DateTime.TryParse uses the current culture; a null, empty or unparseable
                // ApplyMonth gives 0, and otherwise the month number from 1 to 12.
                if (DateTime.TryParse(ApplyMonth,out date))
                {
                    return date.Month;

                }
                else
                {
                    return 0;

                }
            }
        }
        /// <summary>
        /// 部门经理姓名
        /// </summary>
        public string DepartmentManagerPerson
        {
            get
            {
                return _departmentManagerPerson;
            }
            set
            {
                _departmentManagerPerson = value;
            }
        }
        /// <summary>
        /// 部门经理账户
        /// </summary>
        public string DepartmentManagerAccount
        {
            get
            {
                return _departmentManagerAccount;
            }
            set
            {
                _departmentManagerAccount = value;
            }
        }
        /// <summary>
        /// 事业地区ID
        /// </summary>
        public int PrecinctID
        {
            get
            {
                return _precinctID;
            }
            set
            {
                _precinctID = value;
            }
        }
        /// <summary>
        /// 事业地区名称
        /// </summary>
        public string PrecinctName
        {
            get
            {
                return _precinctName;
            }
            set
            {
                _precinctName = value;
            }
        }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public int SupplierID
        {
            get
            {
                return _supplierID;
            }
            set
            {
                _supplierID = value;
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            get
            {
                return _supplierName;
            }
            set
            {
                _supplierName = value;
            }
        }
        /// <summary>
        /// 计划交付金额
        /// </summary>
        public decimal PlanPaidSum
        {
            get
            {
                return _planPaidSum;
            }
            set
            {
                _planPaidSum = value;
            }
        }
        /// <summary>
        /// 计划交付时间
        /// </summary>
        public DateTime PlanPaidTime
        {
            get
            {
                return _planPaidTime;
            }
            set
            {
                _planPaidTime = value;
            }
        }
        /// <summary>
        /// 实际交付金额
        /// </summary>
        public decimal ActualPaidSum
        {
            get
            {
                return _actualPaidSum;
            }
            set
            {
                _actualPaidSum = value;
            }
        }
        /// <summary>
        /// 实际交付时间
        /// </summary>
        public DateTime ActualPaidTime
        {
            get
            {
                return _actualPaidTime;
            }
            set
            {
                _actualPaidTime = value;
            }
        }
        /// <summary>
        /// 需求客户数
        /// </summary>
        public int CallClientCount
        {
            get
            {
                return _callClientCount;
            }
            set
            {
                _callClientCount = value;
            }
        }
        /// <summary>
        /// 访问客户数
        /// </summary>
        public int AccessClientCount
        {
            get
            {
                return _accessClientCount;
            }
            set
            {
                _accessClientCount = value;
            }
        }
        /// <summary>
        /// 注册客户数
        /// </summary>
        public int RegisterClientCount
        {
            get
            {
                return _registerClientCount;
            }
            set
            {
                _registerClientCount = value;
            }
        }
        /// <summary>
        /// 注册率定义：注册客户数 / 访问客户数 = XX %
        /// </summary>
        public decimal RegisterRate
        {
            get
            {
                // Returns the stored value; the ratio named in the summary is not calculated here.
                return _registerRate;
            }
            set
            {
                _registerRate = value;
            }
        }
        /// <summary>
        /// 成交客户数
        /// </summary>
        public int TransactionClientCount
        {
            get
            {
                return _transactionClientCount;
            }
            set
            {
                _transactionClientCount = value;
            }
        }
        /// <summary>
        /// 成交率定义：成交客户数 / 注册客户数 = XX %
        /// </summary>
        public decimal TransactionRate
        {
            get
            {
                return _transactionRate;
            }
            set
            {
                _transactionRate = value;
            }
        }
        /// <summary>
        /// 单个召集(访问)客户成本：实际产生金额 / 访问客户数
        /// </summary>
        public decimal SingleCallAccessClientCost
        {
            get
            {
                return _singleCallAccessClientCost;
            }
            set
            {
                _singleCallAccessClientCost = value;
            }
        }
        /// <summary>
        /// 单个成交客户成本：实际产生金额 / 成交客户量
        /// </summary>
        public decimal SingleTransactionClientCost
        {
            get
            {
                return _singleTransactionClientCost;
            }
            set
            {
                _singleTransactionClientCost = value;
            }
        }
        /// <summary>
        /// 预算项ID
        /// </summary>
        public int BudgetPlanID
        {
            get
            {
                return _budgetPlanID;
            }
            set
            {
                _budgetPlanID = value;
            }
        }
        /// <summary>
        /// 预算项名称
        /// </summary>
        public string BudgetPlanName
        {
            get
            {
                return _budgetPlanName;
            }
            set
            {
                _budgetPlanName = value;
            }
        }
        /// <summary>
        /// 预警系数
        /// </summary>
        public string EarlyWarning
        {
            get
            {
                return _earlyWarning;
            }
            set
            {
                _earlyWarning = value;
            }
        }
        /// <summary>
        /// 预警系数名称
        /// </summary>
        public string EarlyWarningName
        {
            get
            {
                return _earlyWarningName;
            }
            set
            {
                _earlyWarningName = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }
        /// <summary>
        /// 销账汇总数据
        /// </summary>
        public string ApplyData
        {
            get
            {
                return _applyData;
            }
            set
            {
                _applyData = value;
            }
        }
        /// <summary>
        /// 销账明细
        /// </summary>
        public string DetailData

        {
            get
            {
                return _detailData;
            }
            set
            {
                _detailData = value;
            }
        }
        /// <summary>
        /// 审批完成时间
        /// </summary>
        public DateTime ApproveTime
        {
            get
            {
                return _approveTime;
            }
            set
            {
                _approveTime = value;
            }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OpDate
        {
            get
            {
                return _opDate;
            }
            set
            {
                _opDate = value;
            }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int OpUserId
        {
            get
            {
                return _opUserId;
            }
            set
            {
                _opUserId = value;
            }
        }

        /// <summary>
        /// 充值销账表的汇总集合
        /// </summary>
        public List<Hashtable> ApplyDataRecordList
        {
            get
            {
                // A new list is built from ApplyData on every read instead of being cached, so
                // changes to a returned list leave ApplyData as it was.
                List<Hashtable> recordList = new List<Hashtable>();
                if (!string.IsNullOrEmpty(ApplyData))
                {
                    // Records are split on ※, and empty pieces, such as the one after a trailing
                    // ※, are skipped.
                    string[] rList = ApplyData.Split('※');
                    for (int i = 0; i < rList.Length; i++)
                    {
                        if (string.IsNullOrEmpty(rList[i])) continue;
                        // Each record becomes a Hashtable through PublicFunction.Str2HashTable;
                        // the data-access methods read a SubjectCode entry from each such table
                        // and treat every other entry as an amount keyed by a column prefix.
                        Hashtable hash = PublicFunction.Str2HashTable(rList[i]);
                        recordList.Add(hash);
                    }
                }
                return recordList;
            }
        }
        #endregion
    }


    /// <summary>
    /// 充值销账表(暂无页面使用)--业务明细 业务实体类，对应数据库中的Market_ActivityChargeDetail
    /// </summary>
    public class ActivityChargeDetailDTO : NSBPMDetailEntityBase
    {

        #region 字段

        /// <summary>
        /// Both the detail insert and the scheme-detail updates use this code to store and match
        /// rows.
        /// </summary>
        private string _subjectCode;
        private string _subjectName;
        /// <summary>
        /// The money fields are stored as given and copied into the detail row on start; nothing
        /// keeps ShouldPaidMoney equal to PaidMoney plus UnPaidMoney, so 100, 40 and 60 in the
        /// example row agree only because the text says so.
        /// </summary>
        private decimal _shouldPaidMoney;
        private decimal _paidMoney;
        private decimal _unPaidMoney;
        /// <summary>
        /// The amount the data-access steps add to and take from ReportFreezeMoney and ReportMoney
        /// on the scheme row with the same SubjectCode.
        /// </summary>
        private decimal _reportMoney;
        private decimal _yearPreMoney;
        private decimal _yearApplyedMoney;
        private decimal _yearPaidMoney;
        private decimal _yearPreMoneySurplus;
        #endregion

        #region 属性

        /// <summary>
        /// 预算科目CODE
        /// </summary>
        public string SubjectCode
        {
            get
            {
                return _subjectCode;
            }
            set
            {
                _subjectCode = value;
            }
        }
        /// <summary>
        /// 预算科目名称
        /// </summary>
        public string SubjectName
        {
            get
            {
                return _subjectName;
            }
            set
            {
                _subjectName = value;
            }
        }
        /// <summary>
        /// 计划支付金额
        /// </summary>
        public decimal ShouldPaidMoney
        {
            get
            {
                return _shouldPaidMoney;
            }
            set
            {
                _shouldPaidMoney = value;
            }
        }
        /// <summary>
        /// 已支付金额
        /// </summary>
        public decimal PaidMoney
        {
            get
            {
                return _paidMoney;
            }
            set
            {
                _paidMoney = value;
            }
        }
        /// <summary>
        /// 未支付金额
        /// </summary>
        public decimal UnPaidMoney
        {
            get
            {
                return _unPaidMoney;
            }
            set
            {
                _unPaidMoney = value;
            }
        }
        /// <summary>
        /// 本次报销金额
        /// </summary>
        public decimal ReportMoney
        {
            get
            {
                return _reportMoney;
            }
            set
            {
                _reportMoney = value;
            }
        }
        /// <summary>
        /// 年初预算额度
        /// </summary>
        public decimal YearPreMoney
        {
            get
            {
                return _yearPreMoney;
            }
            set
            {
                _yearPreMoney = value;
            }
        }
        /// <summary>
        /// 年初申报本金
        /// </summary>
        public decimal YearApplyedMoney
        {
            get
            {
                return _yearApplyedMoney;
            }
            set
            {
                _yearApplyedMoney = value;
            }
        }
        /// <summary>
        /// 年初申请未支付
        /// </summary>
        public decimal YearPaidMoney
        {
            get
            {
                return _yearPaidMoney;
            }
            set
            {
                _yearPaidMoney = value;
            }
        }
        /// <summary>
        /// 预算余额
        /// </summary>
        public decimal YearPreMoneySurplus
        {
            get
            {
                return _yearPreMoneySurplus;
            }
            set
            {
                _yearPreMoneySurplus = value;
            }
        }
        #endregion
    }
}
