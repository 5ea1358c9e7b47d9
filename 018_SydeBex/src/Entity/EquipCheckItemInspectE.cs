/*
 * Holds one recorded result of a single check item under an inspection plan. It links an equipment
 * key, the check item, the plan and a house location to the outcome, the inspector, a recheck and
 * any linked report. InputType selects where the reading sits: ItemResult for normal or abnormal,
 * ItemValue for a number, ItemStrValue for text. The last group of fields repeats the check item's
 * own definition, with its name, content, input type, value range, unit and ordering. Each
 * property reads or writes its backing field directly, with no checks and nothing derived, so
 * properties can be set in any order.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 巡检计划  检查项明细表  实体类EquipCheckItemInspectE  iop8
    /// </summary>
    public class EquipCheckItemInspectE
    {
        /// <summary>
        /// Every long key in this row reads as 0 until assigned, and nothing here tells an unset
        /// key apart from a real 0.
        /// </summary>
        private long _ID; //    主键
        private long _ClientID; //   集团id   
        /// <summary>
        /// Typed long, so it holds the numeric key and cannot carry the string EquipID code that
        /// EquipE and EquipE_QR hold.
        /// </summary>
        private long _EquipID; //设备主键 EquipE.ID
        /// <summary>
        /// Identifies which check item definition this result answers; the descriptive copy of that
        /// definition sits in the fields from _ItemName down.
        /// </summary>
        private long _CheckItemID;
        /// <summary>
        /// Used for InputType 0; the setter stores any int, so a value outside 0 and 1 is kept
        /// unchanged.
        /// </summary>
        private int _ItemResult;
        private string _ItemRemark;
        /// <summary>
        /// FileID and FileCount are set independently; FileCount is not computed from FileID or
        /// from any file list.
        /// </summary>
        private long _FileID;
        private long _FileCount;
        private long _OpUserID;
        /// <summary>
        /// Kept beside _OpUserID as its own value and not looked up from the ID, so the two only
        /// agree if the caller sets both.
        /// </summary>
        private string _OpUserName;
        /// <summary>
        /// DateTime fields here default to DateTime.MinValue, not null, so an unset OpDate,
        /// CreateDate, UpdateDate or RecheckDate has to be recognised by that value.
        /// </summary>
        private DateTime _OpDate;
        private long _CreateUserID;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private DateTime _UpdateDate;
        /// <summary>
        /// Together with _EquipID, _CheckItemID and _HouseID this places the result within a plan;
        /// no combination of them is checked for uniqueness here.
        /// </summary>
        private long _InspectPlanID;
        private long _HouseID;
        /// <summary>
        /// The recheck fields down to _RecheckDate are separate from _FileID, _ItemRemark and
        /// _OpUserID, so setting a recheck value never touches the values of the first inspection.
        /// </summary>
        private long _RecheckFileID;
        private string _RecheckRemark;
        private long _RecheckUserID;
        /// <summary>
        /// Used for InputType 1; nothing here compares it with _MinValue and _MaxValue, so with a
        /// range of 0 to 10 a reading of 12 is stored as 12 and _ItemResult keeps whatever the
        /// caller set.
        /// </summary>
        private decimal _ItemValue;
        /// <summary>
        /// Used for InputType 2; null when never assigned.
        /// </summary>
        private string _ItemStrValue;
        /// <summary>
        /// Setting this to 1 does not fill _RecheckDate or _RecheckUserID; each recheck field must
        /// be set on its own.
        /// </summary>
        private int _RecheckStatus;
        private DateTime _RecheckDate;
        /// <summary>
        /// Independent of _ServicesID: a nonzero _IsReport with _ServicesID left at 0 is stored as
        /// given.
        /// </summary>
        private int _IsReport;
        private long _ServicesID;
        private long _ServerID;

        /// <summary>
        /// From here on the fields describe the check item definition itself rather than this
        /// result.
        /// </summary>
        private string _ItemName;
        private string _ItemContent;
        /// <summary>
        /// Chooses which result field holds the reading: 0 for _ItemResult, 1 for _ItemValue, 2 for
        /// _ItemStrValue. The class does not enforce that choice or clear the unused fields.
        /// </summary>
        private int _InputType;
        /// <summary>
        /// Bounds for numeric items; both read as 0 when unset, and nothing keeps _MinValue at or
        /// below _MaxValue.
        /// </summary>
        private decimal _MinValue;
        private decimal _MaxValue;
        private string _ValueUnit;
        /// <summary>
        /// Ordering data kept as plain numbers, int for _IsOrder and long for _OrderNo; no logic in
        /// this class sorts by them.
        /// </summary>
        private int _IsOrder;
        private long _OrderNo;

        /// <summary>
        /// 主键
        /// </summary>
        public long ID
        {
            set
            {
                this._ID = value;
            }
            get
            {
                return this._ID;
            }
        }
        /// <summary>
        /// 集团id
        /// </summary>
        public long ClientID
        {
            set
            {
                this._ClientID = value;
            }
            get
            {
                return this._ClientID;
            }
        }
        /// <summary>
        /// 设备编号
        /// </summary>
        public long EquipID
        {
            set
            {
                this._EquipID = value;
            }
            get
            {
                return this._EquipID;
            }
        }
        /// <summary>
        /// 检查项编号
        /// </summary>
        public long CheckItemID
        {
            set
            {
                this._CheckItemID = value;
            }
            get
            {
                return this._CheckItemID;
            }
        }

        /// <summary>
        /// 0 正常 1 异常
        /// </summary>
        public int ItemResult
        {
            set
            {
                this._ItemResult = value;
            }
            get
            {
                return this._ItemResult;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string ItemRemark
        {
            set
            {
                this._ItemRemark = value;
            }
            get
            {
                return this._ItemRemark;
            }
        }



        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID
        {
            set
            {
                this._FileID = value;
            }
            get
            {
                return this._FileID;
            }
        }
        /// <summary>
        /// 文件数量
        /// </summary>
        public long FileCount
        {
            set
            {
                this._FileCount = value;
            }
            get
            {
                return this._FileCount;
            }
        }
        /// <summary>
        /// 巡检人ID
        /// </summary>
        public long OpUserID
        {
            set
            {
                this._OpUserID = value;
            }
            get
            {
                return this._OpUserID;
            }
        }
        public string OpUserName
        {
            set
            {
                this._OpUserName = value;
            }
            get
            {
                return this._OpUserName;
            }
        }
        /// <summary>
        /// 巡检时间
        /// </summary>
        public DateTime OpDate
        {
            set
            {
                this._OpDate = value;
            }
            get
            {
                return this._OpDate;
            }
        }
        /// <summary>
        /// 录入人ID
        /// </summary>
        public long CreateUserID
        {
            set
            {
                this._CreateUserID = value;
            }
            get
            {
                return this._CreateUserID;
            }
        }
        public DateTime CreateDate
        {
            set
            {
                this._CreateDate = value;
            }
            get
            {
                return this._CreateDate;
            }
        }
        public long UpdateUserID
        {
            set
            {
                this._UpdateUserID = value;
            }
            get
            {
                return this._UpdateUserID;
            }
        }
        public DateTime UpdateDate
        {
            set
            {
                this._UpdateDate = value;
            }
            get
            {
                return this._UpdateDate;
            }
        }
        /// <summary>
        /// 巡检计划编号
        /// </summary>
        public long InspectPlanID
        {
            set
            {
                this._InspectPlanID = value;
            }
            get
            {
                return this._InspectPlanID;
            }
        }
        /// <summary>
        /// 部位编号
        /// </summary>
        public long HouseID
        {
            set
            {
                this._HouseID = value;
            }
            get
            {
                return this._HouseID;
            }
        }
        /// <summary>
        /// 复检描述 文件ID
        /// </summary>
        public long RecheckFileID
        {
            set
            {
                this._RecheckFileID = value;
            }
            get
            {
                return this._RecheckFileID;
            }
        }
        /// <summary>
        /// 复检备注
        /// </summary>
        public string RecheckRemark
        {
            set
            {
                this._RecheckRemark = value;
            }
            get
            {
                return this._RecheckRemark;
            }
        }
        /// <summary>
        /// 复检人员
        /// </summary>
        public long RecheckUserID
        {
            set
            {
                this._RecheckUserID = value;
            }
            get
            {
                return this._RecheckUserID;
            }
        }
        /// <summary>
        /// 设备检查项 值
        /// </summary>
        public decimal ItemValue
        {
            set
            {
                this._ItemValue = value;
            }
            get
            {
                return this._ItemValue;
            }
        }
        /// <summary>
        /// 设备检查项  字符
        /// </summary>
        public string ItemStrValue
        {
            set
            {
                this._ItemStrValue = value;
            }
            get
            {
                return this._ItemStrValue;
            }
        }

        /// <summary>
        /// 0 未复检 1 已复检
        /// </summary>
        public int RecheckStatus
        {
            set
            {
                this._RecheckStatus = value;
            }
            get
            {
                return this._RecheckStatus;
            }
        }
        /// <summary>
        /// 复检时间
        /// </summary>
        public DateTime RecheckDate
        {
            set
            {
                this._RecheckDate = value;
            }
            get
            {
                return this._RecheckDate;
            }
        }
        /// <summary>
        /// 报事报修状态。0：无报事；1：由巡检产生；2：由保养产生
        /// </summary>
        public int IsReport
        {
            set
            {
                this._IsReport = value;
            }
            get
            {
                return this._IsReport;
            }
        }
        /// <summary>
        /// 报事报修编号
        /// </summary>
        public long ServicesID
        {
            set
            {
                this._ServicesID = value;
            }
            get
            {
                return this._ServicesID;
            }
        }
        public long ServerID
        {
            set
            {
                this._ServerID = value;
            }
            get
            {
                return this._ServerID;
            }
        }

        /// <summary>
        /// 检查项名称
        /// </summary>
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }
        /// <summary>
        /// 检查项内容
        /// </summary>
        public string ItemContent
        {
            get { return _ItemContent; }
            set { _ItemContent = value; }
        }
        /// <summary>
        /// 录入类型 0:正常/异常 1:数值 2:字符  EquipCheckItem.InputType
        /// </summary>
        public int InputType
        {
            get { return _InputType; }
            set { _InputType = value; }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string ValueUnit
        {
            get { return _ValueUnit; }
            set { _ValueUnit = value; }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public int IsOrder
        {
            get { return _IsOrder; }
            set { _IsOrder = value; }
        }
        /// <summary>
        /// 序号值
        /// </summary>
        public long OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
    }
}
