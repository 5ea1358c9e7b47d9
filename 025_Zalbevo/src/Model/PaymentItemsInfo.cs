/*
 * Holds one payment item tied to another record through RecID: a title, an end date, a pay ratio
 * and a pay amount, plus creator and updater details.
 */
using System;
using System.Xml.Serialization;

namespace Zalbevo.Model
{
    /// <summary>
    /// PaymentItemsInfo：实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class PaymentItemsInfo
    {

        #region Model
        /// <summary>
        /// Numbers default to 0 and Title to an empty string, so a new item is fully populated
        /// before any assignment.
        /// </summary>
        private int _itemid = 0;
        private int _recid = 0;
        private string _title = "";
        /// <summary>
        /// EndDate defaults to the moment the object is created, so an unset EndDate reads as the
        /// creation time rather than as a blank.
        /// </summary>
        private DateTime _enddate = DateTime.Now;
        /// <summary>
        /// PayScale and PayCount are float, which holds about seven significant digits; a large
        /// amount such as 12345678.9 is rounded to 12345679 when stored.
        /// </summary>
        private float _payscale = 0;
        private float _paycount = 0;
        /// <summary>
        /// User IDs here are int, unlike the long user IDs in the index classes.
        /// </summary>
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        /// <summary>
        /// 资金缴纳项目ID
        /// </summary>
        public int ItemID
        {
            set { _itemid = value; }
            get { return _itemid; }
        }
        /// <summary>
        /// 推荐信ID
        /// </summary>
        public int RecID
        {
            set { _recid = value; }
            get { return _recid; }
        }
        /// <summary>
        /// 标题/备注
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime EndDate
        {
            set { _enddate = value; }
            get { return _enddate; }
        }
        /// <summary>
        /// 缴纳比例
        /// </summary>
        public float PayScale
        {
            set { _payscale = value; }
            get { return _payscale; }
        }
        /// <summary>
        /// 缴纳金额
        /// </summary>
        public float PayCount
        {
            set { _paycount = value; }
            get { return _paycount; }
        }
        /// <summary>
        /// 创建用户ID
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        } 
        #endregion
    }
}
