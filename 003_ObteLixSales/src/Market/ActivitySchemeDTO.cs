/*
 * Holds an activity scheme and its budget lines as property bags. ActivitySchemeDTO carries the
 * scheme header and two encoded strings. The ActivitySchemeDetailList getter parses DetailData
 * once into ActivitySchemeDetailDTO rows and caches them. ApplyDataRecordList splits ApplyData
 * into Hashtables again on every read. ActivitySchemeStart inserts the detail rows, and the budget
 * methods of ActivitySchemeDAO consume the Hashtables and strip their SubjectCode key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Sales.Market
{
    /// <summary>
    /// One budget line of a scheme. The DetailData parser sets SubjectCode, SubjectName, the four
    /// year amounts, ApplyMoney and the inherited TaskID and TermID. It leaves CurrMonthMoneyPre
    /// and CanApplyMoney at 0, and neither is among the columns ActivitySchemeStart inserts.
    /// </summary>
    public class ActivitySchemeDetailDTO : NSBPMDetailEntityBase
    {
        /// <summary>
        /// 科目代码
        /// </summary>
        private string _subjectCode;

        /// <summary>
        /// 科目名称
        /// </summary>
        private string _subjectName;

        /// <summary>
        /// 当月预算
        /// </summary>
        private decimal _currMonthMoneyPre;

        /// <summary>
        /// 本次可申请费用
        /// </summary>
        private decimal _canApplyMoney;

        /// <summary>
        /// 本次申请费用
        /// </summary>
        private decimal _applyMoney;

        /// <summary>
        /// 年度预算
        /// </summary>
        private decimal _yearPreMoney;

        /// <summary>
        /// 已申请
        /// </summary>
        private decimal _yearApplyedMoney;

        /// <summary>
        /// 已用
        /// </summary>
        private decimal _yearPaidMoney;

        /// <summary>
        /// 年度预算余额
        /// </summary>
        private decimal _yearPreMoneySurplus;

        public string SubjectCode
        {
            // First field of a DetailData line; sent to the detail insert as a varchar parameter.
            get { return _subjectCode; }
            set { _subjectCode = value; }
        }

        public string SubjectName
        {
            get { return _subjectName; }
            set { _subjectName = value; }
        }
      
        public decimal CurrMonthMoneyPre
        {
            get { return _currMonthMoneyPre; }
            set { _currMonthMoneyPre = value; }
        }

        public decimal CanApplyMoney
        {
            get { return _canApplyMoney; }
            set { _canApplyMoney = value; }
        }

        public decimal ApplyMoney
        {
            // Seventh field of a DetailData line, written into the ApplyMoney column of the detail
            // insert.
            get { return _applyMoney; }
            set { _applyMoney = value; }

        }
        public decimal YearPreMoney
        {
            get { return _yearPreMoney; }
            set { _yearPreMoney = value; }
        }

        public decimal YearApplyedMoney
        {
            get { return _yearApplyedMoney; }
            set { _yearApplyedMoney = value; }
        }

        public decimal YearPaidMoney
        {
            get { return _yearPaidMoney; }
            set { _yearPaidMoney = value; }
        }

        public decimal YearPreMoneySurplus
        {
            // Taken from the sixth field as given; nothing here recomputes it from the other year
            // amounts.
            get { return _yearPreMoneySurplus; }
            set { _yearPreMoneySurplus = value; }
        }
    }

    /// <summary>
    /// Scheme header. Every property is plain storage except ActivitySchemeDetailList,
    /// ApplyMonthValue and ApplyDataRecordList, which derive their results from DetailData,
    /// ApplyMonth and ApplyData.
    /// </summary>
    public class ActivitySchemeDTO : NSBPMEntityBase
    {
        private string _nSDepartmentID;
        private string _department;
        private string _departmentFullName;
        private string _activitySchemeTypeID;
        private int _cityID;
        private string _cityName;
        private string _applyMonth;
        private string _departmentManagerPerson;
        private string _departmentManagerAccount;

        private int _precinctID;
        private string _precinctName;
        private decimal _contractChargeSum = 0;

        private string _paidType;
        private string _paidTypeName;

        private int _budgetPlanID;
        private string _budgetPlanName;

        private string _earlyWarning;
        private string _earlyWarningName;
        private string _remark;

        private string _applyData;
        private string _detailData;
        /// <summary>
        /// Stays DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _approveTime;

        //广告公司
        private string _aD_Company;
        private string _aD_ServiceCircle;
        private string _aD_BaseServiceFee;
        private string _aD_TestConditionFee;

        //媒体广告
        private string _media_ExtendTiem;
        private string _media_Channel;
        private string _media_Format;
        private string _media_Frequency;
        private decimal _media_PublishPrice = 0;
        private decimal _media_Discount = 0;
        private string _media_UnLineActivity;

        //制作公司
        private string _make_Company;
        private string _make_Size;
        private string _make_Technology;
        private string _make_Circle;
        private decimal _make_Count = 0;
        private decimal _make_Price = 0;

        //市场活动方案
        private string _market_Title;
        private string _market_Time;
        private string _market_PeopleCount;
        private string _market_Address;
        private string _market_Company;

        private DateTime _opDate;
        private int _opUserId;

        /// <summary>
        /// Cache for the parsed detail list; it stays null until ActivitySchemeDetailList is first
        /// read.
        /// </summary>
        private List<ActivitySchemeDetailDTO> _activitySchemeDetailDTO;

        public List<ActivitySchemeDetailDTO> ActivitySchemeDetailList
        {
            get
            {
                // The list is built on the first read only. Setting DetailData afterwards does not
                // rebuild it, so DetailData must be assigned before the list is first read.
                if (_activitySchemeDetailDTO == null)
                {
                    _activitySchemeDetailDTO = new List<ActivitySchemeDetailDTO>();

                    // With null or empty DetailData the cached list stays empty, and
                    // ActivitySchemeStart then inserts no detail rows.
                    if (!string.IsNullOrEmpty(this.DetailData))
                    {
                        String[] strArrayLineData, strArrayWordData;
                        // Lines are separated by § and fields by ∝. For example,
                        // "A1∝Name∝1000∝200∝100∝700∝50§" gives one row with YearPreMoney 1000,
                        // YearApplyedMoney 200, YearPaidMoney 100, YearPreMoneySurplus 700 and
                        // ApplyMoney 50. The empty piece after the final § is skipped.
                        strArrayLineData = this.DetailData.Split('§');
                        for (int i = 0; i < strArrayLineData.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strArrayLineData[i])) continue;
                            strArrayWordData = strArrayLineData[i].Split('∝');
                            ActivitySchemeDetailDTO o = new ActivitySchemeDetailDTO();
                            // Lines with fewer than seven fields are dropped without notice, and
                            // fields past the seventh are ignored.
                            if (strArrayWordData.Length >=7)
                            {
                                o.SubjectCode = strArrayWordData[0];
                                o.SubjectName = strArrayWordData[1];
                                o.YearPreMoney = PublicFuction.CNullToDec(strArrayWordData[2]);
                                o.YearApplyedMoney = PublicFuction.CNullToDec(strArrayWordData[3]);
                                o.YearPaidMoney = PublicFuction.CNullToDec(strArrayWordData[4]);
                                o.YearPreMoneySurplus = PublicFuction.CNullToDec(strArrayWordData[5]);
                                o.ApplyMoney = PublicFuction.CNullToDec(strArrayWordData[6]);

                                // TaskID is copied when the list is built, so the scheme's TaskID
                                // has to be set before the first read or the rows keep the earlier
                                // value.
                                o.TaskID = this.TaskID;
                                // TermID is the line's position in the split array plus one,
                                // counted before any skipping. An empty or short line therefore
                                // leaves a gap: input that begins with § numbers the first real
                                // row 2.
                                o.TermID = i + 1;
                                _activitySchemeDetailDTO.Add(o);

                            }

                        }
                    }
                }

                return _activitySchemeDetailDTO;

            }

        }


        /// <summary>
        /// 部门;
        /// </summary>

        public string NSDepartmentID
        {
            get { return _nSDepartmentID; }
            set { _nSDepartmentID = value; }

        }

        /// <summary>
        /// 部门;
        /// </summary>
        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentFullName
        {
            get { return _departmentFullName; }
            set { _departmentFullName = value; }
        }
        public string ActivitySchemeTypeID
        {
            // Compared as text with "1", "3" and "4" in ActivitySchemeStart to choose which
            // company name becomes the supplier.
            get { return _activitySchemeTypeID; }
            set { _activitySchemeTypeID = value; }
        }
        /// <summary>
        /// 城市ID;
        /// </summary>
        public int CityID
        {
            get { return _cityID; }
            set { _cityID = value; }
        }
        /// <summary>
        /// 城市名称;
        /// </summary>
        public string CityName
        {
            get { return _cityName; }
            set { _cityName = value; }
        }
        /// <summary>
        /// 申请费用月份;
        /// </summary>
        public string ApplyMonth
        {
            get { return _applyMonth; }
            set { _applyMonth = value; }
        }

        public int ApplyMonthValue
        {
            // Recomputed on every read. Returns the month number, 1 to 12, of ApplyMonth as
            // DateTime.TryParse reads it under the current culture. Null, empty or unparsable text
            // gives 0.
            get
            {
                DateTime t;
                if (DateTime.TryParse(this.ApplyMonth, out t))
                {
                    return t.Month;    
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 部门管理者;
        /// </summary>
        public string DepartmentManagerPerson
        {
            get { return _departmentManagerPerson; }
            set { _departmentManagerPerson = value; }
        }

        /// <summary>
        /// 部门管理者帐户;
        /// </summary>
        public string DepartmentManagerAccount
        {
            get { return _departmentManagerAccount; }
            set { _departmentManagerAccount = value; }
        }

        /// <summary>
        /// 区筹对应区域ID;
        /// </summary>
        public int PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }

        /// <summary>
        /// 区筹对应区域名称;
        /// </summary>
        public string PrecinctName
        {
            get { return _precinctName; }
            set { _precinctName = value; }
        }

        /// <summary>
        /// 合作费用;
        /// </summary>
        public decimal ContractChargeSum
        {
            get { return _contractChargeSum; }
            set { _contractChargeSum = value; }
        }

        /// <summary>
        /// 付款方式;
        /// </summary>
        public string PaidType
        {
            get { return _paidType; }
            set { _paidType = value; }
        }

        /// <summary>
        /// 付款方式名称;
        /// </summary>
        public string PaidTypeName
        {
            get { return _paidTypeName; }
            set { _paidTypeName = value; }
        }
        /// <summary>
        /// 预算方案ID号;
        /// </summary>
        public int BudgetPlanID
        {
            get { return _budgetPlanID; }
            set { _budgetPlanID = value; }
        }

        /// <summary>
        /// 预算方案名称;
        /// </summary>
        public string BudgetPlanName
        {
            get { return _budgetPlanName; }
            set { _budgetPlanName = value; }
        }

        /// <summary>
        /// 预警;
        /// </summary>

        public string EarlyWarning
        {
            get { return _earlyWarning; }
            set { _earlyWarning = value; }
        }

        /// <summary>
        /// 预警名称;
        /// </summary>
        public string EarlyWarningName
        {
            get { return _earlyWarningName; }
            set { _earlyWarningName = value; }
        }

        /// <summary>
        /// 费用要求;
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// 审批用数据;
        /// </summary>
        public string ApplyData
        {
            // Records separated by ※, turned into Hashtables by ApplyDataRecordList.
            get { return _applyData; }
            set { _applyData = value; }
        }

        /// <summary>
        /// 申请明细记录;
        /// </summary>
        public string DetailData
        {
            // Encoded detail lines read once by ActivitySchemeDetailList; see the format in that
            // getter.
            get { return _detailData; }
            set { _detailData = value; }
        }

        public DateTime ApproveTime
        {
            get { return _approveTime; }
            set { _approveTime = value; }
        }
        /// <summary>
        /// 广告公司;
        /// </summary>
        public string AD_Company
        {
            // Read by ActivitySchemeStart as the supplier name when ActivitySchemeTypeID is "1" or
            // "4".
            get { return _aD_Company; }
            set { _aD_Company = value; }
        }

        /// <summary>
        /// 服务周期;
        /// </summary>
        public string AD_ServiceCircle
        {
            get { return _aD_ServiceCircle; }
            set { _aD_ServiceCircle = value; }
        }

        /// <summary>
        /// 基本服务费用;
        /// </summary>
        public string AD_BaseServiceFee
        {
            // Held as text, so this class enforces no numeric format; the same holds for
            // AD_TestConditionFee and the Market_ text fields.
            get { return _aD_BaseServiceFee; }
            set { _aD_BaseServiceFee = value; }
        }

        /// <summary>
        /// 测试调研费用;
        /// </summary>
        public string AD_TestConditionFee
        {
            get { return _aD_TestConditionFee; }
            set { _aD_TestConditionFee = value; }
        }

        /// <summary>
        /// 顺延时间;
        /// </summary>
        public string Media_ExtendTiem
        {
            get { return _media_ExtendTiem; }
            set { _media_ExtendTiem = value; }
        }

        /// <summary>
        /// 投放渠道;
        /// </summary>
        public string Media_Channel
        {
            get { return _media_Channel; }
            set { _media_Channel = value; }
        }

        /// <summary>
        /// 投放版面;
        /// </summary>
        public string Media_Format
        {
            get { return _media_Format; }
            set { _media_Format = value; }
        }

        /// <summary>
        /// 投放频次;
        /// </summary>
        public string Media_Frequency
        {
            get { return _media_Frequency; }
            set { _media_Frequency = value; }
        }

        /// <summary>
        /// 刊例价;
        /// </summary>
        public decimal Media_PublishPrice
        {
            get { return _media_PublishPrice; }
            set { _media_PublishPrice = value; }
        }

        /// <summary>
        /// 折扣;
        /// </summary>
        public decimal Media_Discount
        {
            get { return _media_Discount; }
            set { _media_Discount = value; }
        }

        /// <summary>
        /// 配套线下活动;
        /// </summary>
        public string Media_UnLineActivity
        {
            get { return _media_UnLineActivity; }
            set { _media_UnLineActivity = value; }
        }

        /// <summary>
        /// 制作公司;
        /// </summary>
        public string Make_Company
        {
            // Read by ActivitySchemeStart as the supplier name when ActivitySchemeTypeID is "3".
            get { return _make_Company; }
            set { _make_Company = value; }
        }

        /// <summary>
        /// 制作尺寸;
        /// </summary>
        public string Make_Size
        {
            get { return _make_Size; }
            set { _make_Size = value; }
        }

        /// <summary>
        /// 制作工艺;
        /// </summary>
        public string Make_Technology
        {
            get { return _make_Technology; }
            set { _make_Technology = value; }
        }

        /// <summary>
        /// 周期;
        /// </summary>
        public string Make_Circle
        {
            get { return _make_Circle; }
            set { _make_Circle = value; }
        }

        /// <summary>
        /// 数具数量;
        /// </summary>
        public decimal Make_Count
        {
            get { return _make_Count; }
            set { _make_Count = value; }
        }

        /// <summary>
        /// 价格;
        /// </summary>
        public decimal Make_Price
        {
            get { return _make_Price; }
            set { _make_Price = value; }
        }

        /// <summary>
        /// 市场活动方案主题
        /// </summary>
        public string Market_Title
        {
            get { return _market_Title; }
            set { _market_Title = value; }
        }

        /// <summary>
        /// 时间
        /// </summary>
        public string Market_Time
        {
            get { return _market_Time; }
            set { _market_Time = value; }
        }

        /// <summary>
        /// 参加人数
        /// </summary>
        public string Market_PeopleCount
        {
            get { return _market_PeopleCount; }
            set { _market_PeopleCount = value; }
        }

        /// <summary>
        /// 地点
        /// </summary>
        public string Market_Address
        {
            get { return _market_Address; }
            set { _market_Address = value; }
        }

        /// <summary>
        /// 举办单位
        /// </summary>
        public string Market_Company
        {
            get { return _market_Company; }
            set { _market_Company = value; }
        }

        /// <summary>
        /// 操作时间;
        /// </summary>
        public DateTime OpDate
        {
            get { return _opDate; }
            set { _opDate = value; }
        }
        /// <summary>
        /// 操作人;
        /// </summary>
        public int OpUserId
        {
            get { return _opUserId; }
            set { _opUserId = value; }
        }


        public List<Hashtable> ApplyDataRecordList
        {
            get
            {
                // A new List is built on every read and each record is converted again from
                // ApplyData; nothing is cached on the object. The DAO budget methods expect each
                // Hashtable to hold SubjectCode plus column-prefix keys with numeric values.
                List<Hashtable> recordList = new List<Hashtable>();
                // Null or empty ApplyData gives an empty list, and the DAO budget loops then add
                // no update statements.
                if (!string.IsNullOrEmpty(this.ApplyData))
                {
                    // Records are split on ※, and empty pieces, such as the one after a trailing
                    // ※, are skipped.
                    string[] strArrayLineData = this.ApplyData.Split('※');
                    for (int i = 0; i < strArrayLineData.Length; i++)
                    {
                        if (string.IsNullOrEmpty(strArrayLineData[i])) continue;
                        // The accepted text of each record is set by PublicFunction.Str2HashTable;
                        // this getter only splits and collects.
                        Hashtable hashtable = PublicFunction.Str2HashTable(strArrayLineData[i]);
                        recordList.Add(hashtable);
                    }
                }
                return recordList;
            }
        }
    }
}
