/*
 * Data holder for award information. It carries title, project code and date, cause, group and
 * purchase type codes, and an MDID, each exposed through a get/set property with no checks. It has
 * the same fields as BidEntity plus PurchaseType.
 */
using System;

namespace SydeBex.BLL.Bid.Entity
{
    /// <summary>
    /// 定标信息
    /// </summary>
    public class AwardEntity
    {
        /// <summary>
        /// String fields start as null, not empty, until a caller assigns them.
        /// </summary>
        private string _title;//标题
        private string _projectCode;//项目编号
        /// <summary>
        /// Defaults to DateTime.MinValue until set, so a missing date shows up as that value, not
        /// as null.
        /// </summary>
        private DateTime _projectDate;//项目日期
        private string _cause;//事由
        /// <summary>
        /// Integer codes default to 0 when never assigned. This class gives them no meaning or
        /// range.
        /// </summary>
        private int _groupType;//集团类型
        private int _purchaseType;//采购类型
        /// <summary>
        /// Stored and returned exactly as given, with no trimming or format check.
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
        /// 项目日期
        /// </summary>
        public DateTime ProjectDate
        {
            get
            {
                return _projectDate;
            }
            set
            {
                _projectDate = value;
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
