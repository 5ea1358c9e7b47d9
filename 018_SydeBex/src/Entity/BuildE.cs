/*
 * A device record held as twelve private backing fields behind get/set properties, built either
 * empty or through a constructor that fills every field at once. No property checks or changes its
 * value, so a read returns exactly what was last stored. The constructor's parameter order is the
 * only link between positional arguments and fields, so adding a field means changing the field
 * list, the constructor signature and its assignments together.
 */
namespace SydeBex.Entity
{
    public class BuildE
    {
        /// <summary>
        /// These fields are reached only through the properties below; until set, numeric fields
        /// hold 0 and strings hold null.
        /// </summary>
        private long _ID;
        /// <summary>
        /// The string BuildID is stored apart from the numeric ID above, and nothing in this class
        /// keeps the two consistent.
        /// </summary>
        private string _BuildID;
        private string _BuildName;
        private long _ClassID;
        private string _ClassName;
        private string _AncestorName;
        private long _IncumbentID;
        private string _IncumbentName;
        private long _HouseID;
        private string _HouseName;
        /// <summary>
        /// Amount has no range check, so zero or negative counts are stored as given.
        /// </summary>
        private long _Amount;
        private string _DoupCompanyName;

        /// <summary>
        /// Leaves every field at its default so callers can create an instance first and set
        /// properties one by one.
        /// </summary>
        public BuildE()
        { }
        /// <summary>
        /// Arguments are positional and many share a type (seven strings, five longs), so swapping
        /// two of the same type still compiles but fills the wrong fields; passing houseID where
        /// classID belongs stores it in ClassID.
        /// </summary>
        public BuildE(long iD, string buildID, string buildName, long classID, string className, string ancestorName, long incumbentID, string incumbentName, long houseID, string houseName, long amount, string doupCompanyName)
        {
            // Assignments write the backing fields directly, bypassing the setters, so any logic
            // later added to a setter would not run here.
            this._ID = iD;
            this._BuildID = buildID;
            this._BuildName = buildName;
            this._ClassID = classID;
            this._ClassName = className;
            this._AncestorName = ancestorName;
            this._IncumbentID = incumbentID;
            this._IncumbentName = incumbentName;
            this._HouseID = houseID;
            this._HouseName = houseName;
            this._Amount = amount;
            this._DoupCompanyName = doupCompanyName;
        }

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string BuildID
        {
            get
            {
                return this._BuildID;
            }
            set
            {
                this._BuildID = value;
            }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string BuildName
        {
            get
            {
                return this._BuildName;
            }
            set
            {
                this._BuildName = value;
            }
        }
        /// <summary>
        /// 惯用分类
        /// </summary>
        public long ClassID
        {
            get
            {
                return this._ClassID;
            }
            set
            {
                this._ClassID = value;
            }
        }
        /// <summary>
        /// 惯用分类名称
        /// </summary>
        public string ClassName
        {
            get
            {
                return this._ClassName;
            }
            set
            {
                this._ClassName = value;
            }
        }
        /// <summary>
        /// 分类路径
        /// </summary>
        public string AncestorName
        {
            get
            {
                return this._AncestorName;
            }
            set
            {
                this._AncestorName = value;
            }
        }
        /// <summary>
        /// 负责人ID
        /// </summary>
        public long IncumbentID
        {
            get
            {
                return this._IncumbentID;
            }
            set
            {
                this._IncumbentID = value;
            }
        }
        /// <summary>
        /// 负责人名称
        /// </summary>
        public string IncumbentName
        {
            get
            {
                return this._IncumbentName;
            }
            set
            {
                this._IncumbentName = value;
            }
        }
        /// <summary>
        /// 所在房间ID
        /// </summary>
        public long HouseID
        {
            get
            {
                return this._HouseID;
            }
            set
            {
                this._HouseID = value;
            }
        }
        /// <summary>
        /// 所在房间名称
        /// </summary>
        public string HouseName
        {
            get
            {
                return this._HouseName;
            }
            set
            {
                this._HouseName = value;
            }
        }
        /// <summary>
        /// 设备数量
        /// </summary>
        public long Amount
        {
            get
            {
                return this._Amount;
            }
            set
            {
                this._Amount = value;
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string DoupCompanyName
        {
            // Like every property here, the getter returns the stored field unchanged and the
            // setter accepts any value, null included.
            get
            {
                return this._DoupCompanyName;
            }
            set
            {
                this._DoupCompanyName = value;
            }
        }
    }
}
