/*
 * Carries the input for deleting charge details: one string holding the detail IDs, a contract ID,
 * database-access settings and the operator. Each value sits in a private field behind a plain
 * get/set property.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 删除账单详情
    /// </summary>
    public class ChargeDetailDeleteRequest
    {
        /// <summary>
        /// 账单详情ID 删除多条用、分开
        /// </summary>
        private string _chargeDetailIDs;

        /// <summary>
        /// This class does no splitting, trimming or duplicate removal, so the ID list is held
        /// exactly as set, separators included.
        /// </summary>
        public string ChargeDetailIDs
        {
            get { return _chargeDetailIDs; }
            set { _chargeDetailIDs = value; }
        }
        /// <summary>
        /// 账单结转ContractID
        /// </summary>
        private int _contractID;

        /// <summary>
        /// ContractID is an int here, while ChargeDetailAddRequest types it as a string, so a value
        /// cannot be assigned directly from one to the other. It reads 0 when unset.
        /// </summary>
        public int ContractID
        {
            get { return _contractID; }
            set { _contractID = value; }
        }
        /// <summary>
        /// 接口调用方式（1为使用参数内部连接数据库，2为使用外部DBID方式,0默认值为无效，公共对外所有服务都必须传参，对外服务统一用1）
        /// </summary>
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }

        /// <summary>
        /// 数据库连接ID（内外接口统一使用这种方式）
        /// </summary>
        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        private string _userID;

        /// <summary>
        /// UserID stays null unless the caller sets it; no check is made here.
        /// </summary>
        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }
}
