/*
 * Carries a request keyed by a merchant transaction number and a company ID, along with
 * database-access settings and the operator. All five members are private fields behind plain
 * get/set properties inside one region.
 */
namespace SydeBex.Entity.Charge
{
    public class ZX00001Request
    {
        #region v1.0

        /// <summary>
        /// merchantTransNo and companyId have lowercase property names, unlike the Pascal-case
        /// properties below. Because C# names are case-sensitive, they must be referenced exactly
        /// as written.
        /// </summary>
        private string _merchantTransNo;

        /// <summary>
        /// 账单ID
        /// </summary>
        public string merchantTransNo
        {
            get { return _merchantTransNo; }
            set { _merchantTransNo = value; }
        }

        private string _companyId;

        /// <summary>
        /// 小区ID
        /// </summary>
        public string companyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }


        /// <summary>
        /// 接口调用方式（1为使用参数内部连接数据库，2为使用外部DBID方式,0默认值为无效，公共对外所有服务都必须传参，对外服务统一用1）
        /// </summary>
        private int _usingDBAccess;

        /// <summary>
        /// A plain int with no range check, so a request that never sets it carries 0.
        /// </summary>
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
        /// The operator ID is a string and null until set.
        /// </summary>
        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        #endregion
    }
}
