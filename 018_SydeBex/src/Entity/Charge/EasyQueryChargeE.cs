/*
 * Carries a compact charge query keyed by precinct, customer and house. It also holds the house
 * and precinct names, a migrated-data flag, the operator and a DBID. All members are plain get/set
 * properties over private fields.
 */
namespace SydeBex.Entity.Charge
{
    public class EasyQueryChargeE
    {
        /// <summary>
        /// PrecinctID reads 0 when the caller leaves it unset, so 0 also stands for an omitted
        /// precinct.
        /// </summary>
        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;

        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        private long _HouseID;

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName;

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 小区简称
        /// </summary>
        private string _PrecinctShortName;

        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        /// <summary>
        /// 是否查询迁移数据
        /// </summary>
        private int _IsTemp;

        /// <summary>
        /// IsTemp is an int flag, so any value is accepted; this class does not limit it to 0 or 1.
        /// </summary>
        public int IsTemp
        {
            get { return _IsTemp; }
            set { _IsTemp = value; }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        private long _UserID;

        /// <summary>
        /// UserID is a long here, unlike the string UserID on the add and delete requests.
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        /// <summary>
        /// DBID stays null when not given.
        /// </summary>
        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
    }
}
