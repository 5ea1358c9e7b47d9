/*
 * Data holder for bid information. It carries title, project code and date, cause, group type and
 * an MDID, each a get/set property with no validation. It matches AwardEntity except that it has
 * no PurchaseType.
 */
using System;

namespace SydeBex.BLL.Bid.Entity
{
    /// <summary>
    /// 投标信息
    /// </summary>
    public class BidEntity
    {
        /// <summary>
        /// String fields stay null until assigned.
        /// </summary>
        private string _title;//标题
        private string _projectCode;//项目编号
        /// <summary>
        /// Defaults to DateTime.MinValue when never set, so an unset date is not null.
        /// </summary>
        private DateTime _projectDate;//项目日期
        private string _cause;//事由
        /// <summary>
        /// Integer code that defaults to 0. This class does not restrict its range.
        /// </summary>
        private int _groupType;//集团类型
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
