/*
 * Holds one repair or owner-complaint record for the daily repair report and inherits from
 * NSEntityBase. Stored fields keep raw values: the key as a long, codes, names and dates as
 * strings, and flags as ints. Read-only companions turn those raw values into display text. The _T
 * date properties hide a placeholder date, while ServiceKindName, IsBreakName, MakeUpStatusName
 * and SatisfactionName map codes to labels. The companions hold no state of their own and are
 * recomputed on every read, so setting a raw field changes its display value at once.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    #region (11)报修日报表 +class RepairE
    /// <summary>
    /// 报修业主投诉单
    /// </summary>
    public class RepairE:NSEntityBase
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        private long _ID;

        /// <summary>
        /// 主键ID
        /// </summary>
        public long ID
        {
            // ID is a long and reads as 0 when never set.
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 报修业主投诉单编号
        /// </summary>
        private string _ServicesID;

        /// <summary>
        /// 报修业主投诉单编号
        /// </summary>
        public string ServicesID
        {
            // ServicesID is a separate string code and is not derived from the numeric ID.
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }

        /// <summary>
        /// 录入人
        /// </summary>
        private string _UpdateUserName;

        /// <summary>
        /// 录入人
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }


        /// <summary>
        /// 房号
        /// </summary>
        private string _CustomerRoomName;

        /// <summary>
        /// 房号
        /// </summary>
        public string CustomerRoomName
        {
            get { return _CustomerRoomName; }
            set { _CustomerRoomName = value; }
        }
            
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _CustomerName;

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        private string _ContactName;

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        /// <summary>
        /// 联系人电话
        /// </summary>
        private string _ContactPhone;

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactPhone
        {
            // The phone is stored as text, so leading zeros and symbols are kept.
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
        }
        
        /// <summary>
        /// 报修来源
        /// </summary>
        private string _SourcesName;

        /// <summary>
        /// 报修来源
        /// </summary>
        public string SourcesName
        {
            get { return _SourcesName; }
            set { _SourcesName = value; }
        }
        /// <summary>
        /// 受理人
        /// </summary>
        private string _ReceptionUserName;

        /// <summary>
        /// 受理人
        /// </summary>
        public string ReceptionUserName
        {
            get { return _ReceptionUserName; }
            set { _ReceptionUserName = value; }
        }

        /// <summary>
        /// 录入日期
        /// </summary>
        private string _ReceptionDate;

        /// <summary>
        /// 录入日期
        /// </summary>
        public string ReceptionDate
        {
            get { return _ReceptionDate; }
            set { _ReceptionDate = value; }
        }

        /// <summary>
        /// 录入日期
        /// </summary>
        public string ReceptionDate_T
        {
            get {
                // Only the exact text "1900-01-01 00:00" is treated as an empty date and shown as
                // ""; a null stays null, and any other spelling such as "1900-01-01 00:00:00" is
                // returned unchanged.
                if (ReceptionDate == "1900-01-01 00:00") return "";
                else
                return ReceptionDate;}
        }

        /// <summary>
        /// 是否审核(0:未审核,1:已审核)
        /// </summary>
        private int _IsAudit;

        /// <summary>
        /// 是否审核(0:未审核,1:已审核)
        /// </summary>
        public int IsAudit
        {
            // IsAudit has no display companion; any int is accepted even though only 0 and 1 are
            // documented.
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }

        /// <summary>
        /// 报修类型
        /// </summary>
        private int _ServiceKind;

        /// <summary>
        /// 报修类型
        /// </summary>
        public int ServiceKind
        {
            get { return _ServiceKind; }
            set { _ServiceKind = value; }
        }

        /// <summary>
        /// 报修类型
        /// </summary>
        public string ServiceKindName
        {
            get
            {
                // Only 0 maps to "客户报事"; every other value, including negatives or a code such as
                // 2, falls to "内部报事".
                if (ServiceKind == 0)
                {
                    return "客户报事";
                }
                else
                {
                    return "内部报事";
                }
            }
        }
        /// <summary>
        /// 报修状态
        /// </summary>
        private string _ServiceStateName;

        /// <summary>
        /// 报修状态
        /// </summary>
        public string ServiceStateName
        {
            // ServiceStateName is stored text rather than derived from a code, so whatever label
            // the source supplies is shown as is.
            get { return _ServiceStateName; }
            set { _ServiceStateName = value; }
        }

        /// <summary>
        /// 实际完工时间
        /// </summary>
        private string _AccomplishTime;

        /// <summary>
        /// 实际完工时间
        /// </summary>
        public string AccomplishTime
        {
            get { return _AccomplishTime; }
            set { _AccomplishTime = value; }
        }       
        /// <summary>
        /// 实际完工时间
        /// </summary>
        public string AccomplishTime_T
        {
            get
            {
                // This uses the same exact-match placeholder rule as ReceptionDate_T: "1900-01-01
                // 00:00" becomes "" and anything else, null included, passes through.
                if (AccomplishTime == "1900-01-01 00:00") return "";
                else
                    return AccomplishTime;
            }
        }
         /// <summary>
        /// 是否破损(0否,1是)
        /// </summary>
        private int _IsBreak;

        /// <summary>
        /// 是否破损(0否,1是)
        /// </summary>
        public int IsBreak
        {
            // IsBreak accepts any int; only IsBreakName interprets it.
            get { return _IsBreak; }
            set { _IsBreak = value; }
        }

        /// <summary>
        /// 是否破损
        /// </summary>
        public string IsBreakName
        {
            get
            {
            
                    // Any nonzero value, not just 1, shows 是; for example, IsBreak = 2 reads as 是
                    // and 0 reads as 否.
                    if (IsBreak == 0)
                    {
                        return "否";
                    }
                    else
                    {
                        return "是";
                    }
            }
        }

        /// <summary>
        /// 到达时间
        /// </summary>
        private string _ArriveDate;

        /// <summary>
        /// 到达时间
        /// </summary>
        public string ArriveDate
        {
            get { return _ArriveDate; }
            set { _ArriveDate = value; }
        }

        /// <summary>
        /// 到达时间
        /// </summary>
        public string ArriveDate_T
        {
            get
            {
                // If ArriveDate is null, the comparison is false and null is returned, not "";
                // only the exact placeholder text is blanked.
                if (ArriveDate == "1900-01-01 00:00") return "";
                else
                    return ArriveDate;
            }
        }
        /// <summary>
        /// 是否已补登(0否,1是)
        /// </summary>
        private int _MakeUpStatus;

        /// <summary>
        /// 是否已补登(0否,1是)
        /// </summary>
        public int MakeUpStatus
        {
            // MakeUpStatus accepts any int; MakeUpStatusName is its only reader here.
            get { return _MakeUpStatus; }
            set { _MakeUpStatus = value; }
        }

        /// <summary>
        /// 是否补登
        /// </summary>
        public string MakeUpStatusName
        {
            get
            {
                    // This follows the same rule as IsBreakName: 0 shows 否, and any other value,
                    // such as 1 or -1, shows 是.
                    if (MakeUpStatus == 0)
                    {
                        return "否";
                    }
                    else
                    {
                        return "是";
                    }
            }
        }

        /// <summary>
        /// 补登时间
        /// </summary>
        private string _MakeUpDate;

        /// <summary>
        /// 补登时间
        /// </summary>
        public string MakeUpDate
        {
            get { return _MakeUpDate; }
            set { _MakeUpDate = value; }
        }

        /// <summary>
        /// 补登时间
        /// </summary>
        public string MakeUpDate_T
        {
            get
            {
                // The placeholder check is again an exact string match, so a made-up date stored
                // in another format is never blanked.
                if (MakeUpDate == "1900-01-01 00:00") return "";
                else
                    return MakeUpDate;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 回访满意度
        /// </summary>
        private string _Satisfaction;

        /// <summary>
        /// 回访满意度(1:满意,4:一般,5:不满意)
        /// </summary>
        public string Satisfaction
        {
            // Satisfaction is a string code, so "1" matches but " 1" or "01" do not, and those
            // show an empty label.
            get { return _Satisfaction; }
            set { _Satisfaction = value; }
        }

        /// <summary>
        /// 回访满意度
        /// </summary>
        public string SatisfactionName
        {
            get
            {
                string str = "";

                // A null string in a switch goes to default, so an unset Satisfaction returns ""
                // instead of throwing; codes such as "2" or "3" also fall to default.
                switch (Satisfaction)
                { 
                    case "1":
                        str = "满意";
                        break;
                    case "4":
                        str = "一般";
                        break;
                    case "5":
                        str = "不满意";
                        break;
                    default:
                        str = "";
                        break;
                }

                return str;
            }
        }

        /// <summary>
        /// 回访时间
        /// </summary>
        private string _BackDate;

        /// <summary>
        /// 回访时间
        /// </summary>
        public string BackDate
        {
            // BackDate has no _T companion, so a placeholder date stored here is shown exactly as
            // stored.
            get { return _BackDate; }
            set { _BackDate = value; }
        }
    }
    #endregion
}
