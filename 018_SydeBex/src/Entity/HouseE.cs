/*
 * Represents one house resource node with ordering, ancestry, department, pinyin search keys,
 * hand-over flag, owner, location and company details, and the sub-database it belongs to.
 * ParentID and the lsChild list of HouseE can hold a parent and children, but this class only
 * stores them and never builds or walks them. The constructors fill the core resource fields, the
 * shorter one passing 0 as SubDBConfigID; owner, status, location and company members are set only
 * through their properties. RoomStatus is the only input to computed members: IsDisabled and
 * RoomStatusName read single character positions from it on every get.
 */
using System.Collections.Generic;

namespace SydeBex.Entity
{
    public class HouseE
    {
        #region Constructors

        /// <summary>
        /// Leaves every field at its default, for callers that set properties afterwards.
        /// </summary>
        public HouseE() { }

        /// <summary>
        /// Delegates to the full constructor with subDBConfigID 0, so houses built this way report
        /// SubDBConfigID 0.
        /// </summary>
        public HouseE(long iD, string resKind, string resID, string resName, int orderID, string resComment, string resIcon, long parentID,
            string ancestorID, string orderStr, string houseName, string departmentID, string departmentName, int level, string pinyin, string py,
            string periodsName, byte isHandOver)
            : this(iD, resKind, resID, resName, orderID, resComment, resIcon, parentID, ancestorID, orderStr, houseName, departmentID, departmentName, level,
            pinyin, py, periodsName, isHandOver, 0)
        { }


        /// <summary>
        /// Copies each argument into its field with no checks; owner, customer, phone, room status,
        /// HelpInput, lsChild and the location and company members are not parameters and stay null
        /// or 0.
        /// </summary>
        public HouseE(long iD, string resKind, string resID, string resName, int orderID, string resComment, string resIcon, long parentID,
            string ancestorID, string orderStr, string houseName, string departmentID, string departmentName, int level, string pinyin, string py,
            string periodsName, byte isHandOver, long subDBConfigID)
        {
            this._ID = iD;
            this._ResKind = resKind;
            this._ResID = resID;
            this._ResName = resName;
            this._OrderID = orderID;
            this._ResComment = resComment;
            this._ResIcon = resIcon;
            this._ParentID = parentID;
            this._AncestorID = ancestorID;
            this._OrderStr = orderStr;
            this._HouseName = houseName;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._Level = level;
            this._pinyin = pinyin;
            this._py = py;
            this._PeriodsName = periodsName;
            this._IsHandOver = isHandOver;
            this._subDBConfigID = subDBConfigID;
        }
        #endregion

        #region Fields
        private long _ID;
        private string _ResKind;
        private string _ResID;
        private string _ResName;
        private int _OrderID;
        private string _ResComment;
        private string _ResIcon;
        private long _ParentID;
        private string _AncestorID;
        private string _OrderStr;
        private string _HouseName;

        /// <summary>
        /// 组织架构ID
        /// </summary>
        private string _DepartmentID;

        /// <summary>
        /// 组织架构名称
        /// </summary>
        private string _DepartmentName;
        private int _Level;
        private string _pinyin; // 楼名全拼,英文字母，大写 直接拼接，不带空格
        private string _py; // 拼音首字母，英文字母，大写 直接拼接，不带空格
        private string _PeriodsName;
        private byte _IsHandOver;
        private string _owner; // 客户姓名
        private long _customerID; // 客户ID
        private string _ownerMobilePhone; // 联系电话
        /// <summary>
        /// Read by IsDisabled and RoomStatusName. When it is non-null it must be at least six
        /// characters long, since both read index 5 first and Substring throws
        /// ArgumentOutOfRangeException on a shorter string.
        /// </summary>
        private string _roomStatus;

        /// <summary>
        /// 所属数据库
        /// </summary>
        private long _subDBConfigID;
        #endregion

        #region Property
        public long ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        public string ResKind
        {
            get { return this._ResKind; }
            set { this._ResKind = value; }
        }
        public string ResID
        {
            get { return this._ResID; }
            set { this._ResID = value; }
        }
        public string ResName
        {
            get { return this._ResName; }
            set { this._ResName = value; }
        }
        public int OrderID
        {
            get { return this._OrderID; }
            set { this._OrderID = value; }
        }
        public string ResComment
        {
            get { return this._ResComment; }
            set { this._ResComment = value; }
        }
        public string ResIcon
        {
            get { return this._ResIcon; }
            set { this._ResIcon = value; }
        }
        public long ParentID
        {
            get { return this._ParentID; }
            set { this._ParentID = value; }
        }
        public string AncestorID
        {
            get { return this._AncestorID; }
            set { this._AncestorID = value; }
        }
        public string OrderStr
        {
            get { return this._OrderStr; }
            set { this._OrderStr = value; }
        }
        public string HouseName
        {
            get { return this._HouseName; }
            set { this._HouseName = value; }
        }
        /// <summary>
        /// 组织架构ID
        /// </summary>
        public string DepartmentID
        {
            get { return this._DepartmentID; }
            set { this._DepartmentID = value; }
        }

        /// <summary>
        /// 组织架构名称
        /// </summary>
        public string DepartmentName
        {
            get { return this._DepartmentName; }
            set { this._DepartmentName = value; }
        }
        public int Level
        {
            get { return this._Level; }
            set { this._Level = value; }
        }
        /// <summary>
        /// 楼名全拼,英文字母，大写 直接拼接，不带空格
        /// </summary>
        public string pinyin
        {
            get { return this._pinyin; }
            set { this._pinyin = value; }
        }
        /// <summary>
        /// 拼音首字母，大写 直接拼接，不带空格
        /// </summary>
        public string py
        {
            get { return this._py; }
            set { this._py = value; }
        }
        /// <summary>
        /// 分期名称
        /// </summary>
        public string PeriodsName
        {
            get { return this._PeriodsName; }
            set { this._PeriodsName = value; }
        }
        /// <summary>
        /// 是否交房
        /// </summary>
        public byte IsHandOver
        {
            get { return this._IsHandOver; }
            set { this._IsHandOver = value; }
        }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string OwnerMobilePhone
        {
            get { return this._ownerMobilePhone; }
            set { this._ownerMobilePhone = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return this._customerID; }
            set { this._customerID = value; }
        }

        // 助记符
        private string _HelpInput;
        /// <summary>
        /// Has no constructor parameter, so it is null until set.
        /// </summary>
        public string HelpInput
        {
            get { return _HelpInput; }
            set { _HelpInput = value; }
        }
        public string RoomStatus
        {
            get { return this._roomStatus; }
            set { this._roomStatus = value; }
        }

        /// <summary>
        /// Returns 1 only when RoomStatus is non-null and its character at index 5 is "1",
        /// otherwise 0; the &amp;&amp; skips the Substring call when RoomStatus is null. Example:
        /// "000001" gives 1, and "001000" gives 0.
        /// </summary>
        public int IsDisabled
        {
            get
            {
                return RoomStatus != null && RoomStatus.Substring(5, 1) == "1" ? 1 : 0;
            }
        }

        /// <summary>
        /// Derives a label from RoomStatus by testing character positions in a fixed priority and
        /// returning at the first match: index 5, index 2 for "1", index 4, index 3, index 2 for
        /// "2", index 1, then index 0 for "1" or "0". Example: "001110" has '0' at index 5 and '1'
        /// at index 2, so it returns the index-2 label even though indexes 3 and 4 are also '1'.
        /// There is no setter, so the label always follows RoomStatus.
        /// </summary>
        public string RoomStatusName
        {
            get
            {
                if (RoomStatus == null)
                {
                    // A null status returns an empty string before any Substring call is made.
                    return "";
                }
                else if (RoomStatus.Substring(5, 1) == "1")
                {
                    // Index 5 is checked first, so every status that makes IsDisabled 1 gets this
                    // label, whatever the other positions hold.
                    return "停用";
                }
                else if (RoomStatus.Substring(2, 1) == "1")
                {
                    return "装修中";
                }
                else if (RoomStatus.Substring(4, 1) == "1")
                {
                    return "出租";
                }
                else if (RoomStatus.Substring(3, 1) == "1")
                {
                    return "入住";
                }
                else if (RoomStatus.Substring(2, 1) == "2")
                {
                    // Reached only when index 2 is "2". Index 2 equal to "1" is handled before the
                    // index 4 and 3 checks, so a "1" there outranks rental and occupancy, while a
                    // "2" ranks below them.
                    return "装修完未入住";
                }
                else if (RoomStatus.Substring(1, 1) == "1")
                {
                    return "空关";
                }
                else if (RoomStatus.Substring(0, 1) == "1")
                {
                    return "未领";
                }
                else if (RoomStatus.Substring(0, 1) == "0")
                {
                    // Reached when index 0 is "0" and no earlier position matched; for example
                    // "000000" lands here.
                    return "空置";
                }
                else
                {
                    // Reached only when index 0 is neither "1" nor "0" and no earlier position
                    // matched; it returns the same label as the index-3 case.
                    return "入住";
                }
            }
        }

        /// <summary>
        /// 所属数据库
        /// </summary>
        public long SubDBConfigID
        {
            // Set only through the full constructor or this setter; the shorter constructor leaves
            // it 0.
            get { return _subDBConfigID; }
            set { _subDBConfigID = value; }
        }

        /// <summary>
        /// A public field rather than a property, and never initialised in this class, so it is
        /// null until a caller assigns a list; code that adds children must create the list first.
        /// </summary>
        public List<HouseE> lsChild;

        /// <summary>
        /// 所属城市
        /// </summary>
        private string _cityName;
        public string CityName
        {
            get { return _cityName; }
            set { _cityName = value; }
        }

        /// <summary>
        /// 公司ID
        /// </summary>
        private long _CompanyID;
        public long CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        private string _CompanyName;
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        /// <summary>
        /// 省份代码
        /// </summary>
        private string _ProvinceCode;
        /// <summary>
        /// Like the other location and company members, this has no constructor parameter and stays
        /// null until set.
        /// </summary>
        public string ProvinceCode
        {
            get { return _ProvinceCode; }
            set { _ProvinceCode = value; }
        }

        private string _ProvinceName;
        public string ProvinceName
        {
            get { return _ProvinceName; }
            set { _ProvinceName = value; }
        }

        private string _CityCode;
        public string CityCode
        {
            get { return _CityCode; }
            set { _CityCode = value; }
        }

        private string _CountryCode;
        public string CountryCode
        {
            get { return _CountryCode; }
            set { _CountryCode = value; }
        }

        private string _CountryName;
        public string CountryName
        {
            get { return _CountryName; }
            set { _CountryName = value; }
        }

        #endregion
    }
}
