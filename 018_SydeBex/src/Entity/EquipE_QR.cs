/*
 * Gathers what one scanned piece of equipment or space carries: its keys and code, class, owning
 * building and house location, specification and rating text, life and warranty dates, the Doup
 * company fields, status, contact details, the EquipProperty flags, and four lists. The lists hold
 * maintenance plans, inspection plans, fault reports and subordinate equipment. It is a plain
 * holder: each property reads or writes its backing field with no checks, no conversions and
 * nothing computed from another field. Values that come in pairs, such as Status with StatusName
 * or IncumbentID with IncumbentName, must each be set by the caller. Unset strings and lists are
 * null, numbers 0 and dates DateTime.MinValue, so readers have to allow for those defaults.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;

namespace SydeBex.Entity
{
    /// <summary>
    /// 设备设施,空间 值对象  iop8  扫描二维码
    /// </summary>
    public class EquipE_QR
    {
        /// <summary>
        /// Long key of the record, distinct from the string code in _EquipID; the two are set
        /// separately and never checked against each other.
        /// </summary>
        private long _ID;
        private string _EquipID; //设备编号
        private string _EquipName; //设备名称
        /// <summary>
        /// The class key, the class name and the prefix after it are three separate values; setting
        /// _ClassID does not fill _ClassName or _AncestorName.
        /// </summary>
        private long _ClassID; //类别ID EquipClass.ID
        private string _ClassName; //类别名称 EquipClass.ClassName
        private string _AncestorName; //类别前缀 EquipClass.AncestorName
        /// <summary>
        /// Name text kept apart from _IncumbentID further down; a caller that sets only the ID
        /// leaves this null.
        /// </summary>
        private string _IncumbentName; //所属楼宇
        /// <summary>
        /// Long key of the location, paired with _HouseName; both must be set by the caller.
        /// </summary>
        private long _HouseID;
        private string _HouseName;  //具体位置
        /// <summary>
        /// Free-text detail set on its own; it is not built from _HouseName or _HouseID.
        /// </summary>
        private string _Location;
        private long _IncumbentID; //EquipE.IncumbentID 所属楼宇编号
        /// <summary>
        /// Specification and rating values from here to _TotalPower are strings, so units and
        /// blanks stay as text and any arithmetic needs parsing by the caller.
        /// </summary>
        private string _Specifications;//设备型号
        private string _Depict; //设备备注
        private string _MadeCompany; //设备生产厂家
        /// <summary>
        /// A DateTime rather than a number, like _QualityDate; both read as DateTime.MinValue until
        /// set.
        /// </summary>
        private DateTime _AnnualDate; //设备使用年限
        private DateTime _QualityDate;//质保期
        private string _MaintainCycle;//保养频次
        private string _SpecifiedVoltage;//额定电压
        private string _SpecifiedCurrent;//额定电流
        private string _Frequency;//功率因数
        private string _Power;//电源功率
        private string _Runtime;//额定运行时间
        /// <summary>
        /// Separate string from _Power; neither is computed from the other.
        /// </summary>
        private string _TotalPower;
        private string _DoupCompanyName;
        /// <summary>
        /// Key kept next to _DoupCompanyName with no lookup between them.
        /// </summary>
        private long _DoupCompanyID;
        /// <summary>
        /// A string here, while EquipE.Amount is a long, so moving a value between the two classes
        /// needs a conversion.
        /// </summary>
        private string _DoupAmount;
        /// <summary>
        /// Holds the codes 0 to 5 listed on the Status property. _StatusName is not derived from
        /// it, so with _Status 4, _StatusName stays null until it is set as well.
        /// </summary>
        private int _Status;  //状态
        private string _StatusName; // 状态名称
        /// <summary>
        /// No rule here keeps _DoupBeginDate on or before _DoupEndDate; either can be left at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _DoupBeginDate;
        private DateTime _DoupEndDate;
        /// <summary>
        /// Contact name and phone are plain strings with no format check on the phone value.
        /// </summary>
        private string _LinkName;//联系人姓名
        private string _LinkTel;//联系电话

        /// <summary>
        /// 二维码内定义的保养计划集合
        /// </summary>
        private List<MaintainPlanE_QR> _MaintainList;
        /// <summary>
        /// 设备所有巡检计划
        /// </summary>
        private List<InspectPlanE_QR> _InspectList;
        /// <summary>
        /// 设备所有报修
        /// </summary>
        List<MaintainFaultE_QR> _MaintainFaultList;
        /// <summary>
        /// 下属设备
        /// </summary>
        List<SubordinateEquip_QR> _SubordinateEquipList;
        /// <summary>
        /// 是否关联 从EquipProperty表
        /// </summary>
        private int _IsRelated;
        /// <summary>
        /// 设备安装时间
        /// </summary>
        private DateTime _InstallDate;
        /// <summary>
        /// 运行状态 从EquipProperty表
        /// </summary>
        private int _RunningState;
        /// <summary>
        ///  特种设备 从EquipProperty表 0请选择，1否，2,是'
        /// </summary>
        private int _EquipType;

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
        /// 设备编号
        /// </summary>
        public string EquipID
        {
            // Compared as a string; the code keeps exactly the characters it was set with.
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
        /// 设备名称
        /// </summary>
        public string EquipName
        {
            set
            {
                this._EquipName = value;
            }
            get
            {
                return this._EquipName;
            }
        }
        /// <summary>
        /// 类别编号
        /// </summary>
        public long ClassID
        {
            set
            {
                this._ClassID = value;
            }
            get
            {
                return this._ClassID;
            }
        }
        /// <summary>
        /// 类别名称
        /// </summary>
        public string ClassName
        {
            set
            {
                this._ClassName = value;
            }
            get
            {
                return this._ClassName;
            }
        }
        /// <summary>
        /// 类别前缀 EquipClass.AncestorName
        /// </summary>
        public string AncestorName
        {
            set
            {
                this._AncestorName = value;
            }
            get
            {
                return this._AncestorName;
            }
        }

        /// <summary>
        /// 所属楼宇
        /// </summary>
        public string IncumbentName
        {
            set
            {
                this._IncumbentName = value;
            }
            get
            {
                return this._IncumbentName;
            }
        }

        /// <summary>
        /// 设备存放位置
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
        /// 设备存放位置名称
        /// </summary>
        public string HouseName
        {
            set
            {
                this._HouseName = value;
            }
            get
            {
                return this._HouseName;
            }
        }
        /// <summary>
        /// 设备详细位置说明
        /// </summary>
        public string Location
        {
            set
            {
                this._Location = value;
            }
            get
            {
                return this._Location;
            }
        }
        /// <summary>
        /// 设备所属主体(要取中文名称)
        /// </summary>
        public long IncumbentID
        {
            set
            {
                this._IncumbentID = value;
            }
            get
            {
                return this._IncumbentID;
            }
        }
        /// <summary>
        /// 设备型号规格
        /// </summary>
        public string Specifications
        {
            set
            {
                this._Specifications = value;
            }
            get
            {
                return this._Specifications;
            }
        }
        /// <summary>
        /// 设备描述
        /// </summary>
        public string Depict
        {
            set
            {
                this._Depict = value;
            }
            get
            {
                return this._Depict;
            }
        }
        /// <summary>
        /// 设备生产厂家
        /// </summary>
        public string MadeCompany
        {
            set
            {
                this._MadeCompany = value;
            }
            get
            {
                return this._MadeCompany;
            }
        }
        /// <summary>
        /// 设备使用寿命年限
        /// </summary>
        public DateTime AnnualDate
        {
            set
            {
                this._AnnualDate = value;
            }
            get
            {
                return this._AnnualDate;
            }
        }
        /// <summary>
        /// 设备质保期
        /// </summary>
        public DateTime QualityDate
        {
            set
            {
                this._QualityDate = value;
            }
            get
            {
                return this._QualityDate;
            }
        }
        /// <summary>
        /// 保养频次
        /// </summary>
        public string MaintainCycle
        {
            set
            {
                this._MaintainCycle = value;
            }
            get
            {
                return this._MaintainCycle;
            }
        }
        /// <summary>
        /// 额定电压
        /// </summary>
        public string SpecifiedVoltage
        {
            set
            {
                this._SpecifiedVoltage = value;
            }
            get
            {
                return this._SpecifiedVoltage;
            }
        }
        /// <summary>
        /// 额定电流
        /// </summary>
        public string SpecifiedCurrent
        {
            set
            {
                this._SpecifiedCurrent = value;
            }
            get
            {
                return this._SpecifiedCurrent;
            }
        }
        /// <summary>
        /// 功率因数
        /// </summary>
        public string Frequency
        {
            set
            {
                this._Frequency = value;
            }
            get
            {
                return this._Frequency;
            }
        }
        /// <summary>
        /// 总功率
        /// </summary>
        public string Power
        {
            set
            {
                this._Power = value;
            }
            get
            {
                return this._Power;
            }
        }
        /// <summary>
        /// 额定运行时间
        /// </summary>
        public string Runtime
        {
            set
            {
                this._Runtime = value;
            }
            get
            {
                return this._Runtime;
            }
        }
        public string TotalPower
        {
            set
            {
                this._TotalPower = value;
            }
            get
            {
                return this._TotalPower;
            }
        }
        public string DoupCompanyName
        {
            set
            {
                this._DoupCompanyName = value;
            }
            get
            {
                return this._DoupCompanyName;
            }
        }
        public long DoupCompanyID
        {
            set
            {
                this._DoupCompanyID = value;
            }
            get
            {
                return this._DoupCompanyID;
            }
        }
        public string DoupAmount
        {
            set
            {
                this._DoupAmount = value;
            }
            get
            {
                return this._DoupAmount;
            }
        }
        /// <summary>
        /// 0未投入运行
        /// 1已投入运行
        /// 2已报废拆除
        /// 3移交其他小区
        /// 4闲置 5已报废
        /// </summary>
        public int Status
        {
            set
            {
                this._Status = value;
            }
            get
            {
                return this._Status;
            }
        }
        /// <summary>
        /// Text shown for Status; set it together with Status, since neither setter updates the
        /// other.
        /// </summary>
        public string StatusName
        {
            set
            {
                this._StatusName = value;
            }
            get
            {
                return this._StatusName;
            }
        }
        public DateTime DoupBeginDate
        {
            set
            {
                this._DoupBeginDate = value;
            }
            get
            {
                return this._DoupBeginDate;
            }
        }
        public DateTime DoupEndDate
        {
            set
            {
                this._DoupEndDate = value;
            }
            get
            {
                return this._DoupEndDate;
            }
        }
        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string LinkName
        {
            set
            {
                this._LinkName = value;
            }
            get
            {
                return this._LinkName;
            }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string LinkTel
        {
            set
            {
                this._LinkTel = value;
            }
            get
            {
                return this._LinkTel;
            }
        }
        /// <summary>
        /// The getter returns the stored list itself, so items a caller adds or removes through it
        /// change this object; the setter stores the given reference without copying.
        /// </summary>
        public List<MaintainPlanE_QR> MaintainList
        {
            get { return _MaintainList; }
            set { _MaintainList = value; }
        }
        /// <summary>
        /// Elements are InspectPlanE_QR values; as with MaintainList, the reference is shared, not
        /// copied.
        /// </summary>
        public List<InspectPlanE_QR> InspectList
        {
            get { return _InspectList; }
            set { _InspectList = value; }
        }
        public List<MaintainFaultE_QR> MaintainFaultList
        {
            get { return _MaintainFaultList; }
            set { _MaintainFaultList = value; }
        }
        /// <summary>
        /// Holds subordinate equipment entries as SubordinateEquip_QR values and is null when
        /// unassigned.
        /// </summary>
        public List<SubordinateEquip_QR> SubordinateEquipList
        {
            get { return _SubordinateEquipList; }
            set { _SubordinateEquipList = value; }
        }
        /// <summary>
        /// 是否关联
        /// </summary>
        public int IsRelated
        {
            get { return _IsRelated; }
            set { _IsRelated = value; }
        }
        /// <summary>
        /// 设备安装时间
        /// </summary>
        public DateTime InstallDate
        {
            // Reads as DateTime.MinValue when the install time was never set.
            get { return _InstallDate; }
            set { _InstallDate = value; }
        }
        /// <summary>
        /// 运行状态
        /// </summary>
        public int RunningState
        {
            // Plain int; the class defines no codes for it and accepts any value.
            get { return _RunningState; }
            set { _RunningState = value; }
        }
        /// <summary>
        /// 特种设备
        /// </summary>
        public int EquipType
        {
            get { return _EquipType; }
            set { _EquipType = value; }
        }

    }
}
