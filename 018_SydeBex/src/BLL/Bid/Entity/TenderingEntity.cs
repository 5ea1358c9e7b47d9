/*
 * Data holder for tendering information. It carries title, project code, amount, mode, cause,
 * category, group and purchase type codes, and an MDID, each through an unchecked get/set
 * property. Beyond the fields it shares with AwardEntity, it adds Amount, Mode and Category.
 * Unlike the award and bid holders, it has no ProjectDate.
 */
namespace SydeBex.BLL.Bid.Entity
{
    /// <summary>
    /// 招标信息
    /// </summary>
    public class TenderingEntity
    {
        /// <summary>
        /// String fields stay null until a caller assigns them.
        /// </summary>
        private string _title;//标题
        private string _projectCode;//项目编号
        /// <summary>
        /// Decimal keeps the value exact rather than rounding it as binary floating point would. It
        /// defaults to 0, which cannot be told apart from an explicit zero.
        /// </summary>
        private decimal _amount;//金额
        /// <summary>
        /// Mode, Category, GroupType and PurchaseType are integer codes that default to 0. The
        /// class does not restrict their range.
        /// </summary>
        private int _mode;//方式
        private string _cause;//事由
        private int _category;//类别
        private int _groupType;//集团类型
        private int _purchaseType;//采购类型
        /// <summary>
        /// Stored and returned as given, with no format check.
        /// </summary>
        private string _mdid;//MDID

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectCode
        {
            get
            {
                return _projectCode;
            }
            set
            {
                _projectCode = value;
            }
        }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }
        /// <summary>
        /// 方式
        /// </summary>
        public int Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }
        /// <summary>
        /// 事由
        /// </summary>
        public string Cause
        {
            get
            {
                return _cause;
            }
            set
            {
                _cause = value;
            }
        }
        /// <summary>
        /// 类别
        /// </summary>
        public int Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }
        /// <summary>
        /// 集团类型
        /// </summary>
        public int GroupType
        {
            get
            {
                return _groupType;
            }
            set
            {
                _groupType = value;
            }
        }
        /// <summary>
        /// 采购类型
        /// </summary>
        public int PurchaseType
        {
            get
            {
                return _purchaseType;
            }
            set
            {
                _purchaseType = value;
            }
        }
        /// <summary>
        /// MDID
        /// </summary>
        public string MDID
        {
            get
            {
                return _mdid;
            }
            set
            {
                _mdid = value;
            }
        }
    }
}
