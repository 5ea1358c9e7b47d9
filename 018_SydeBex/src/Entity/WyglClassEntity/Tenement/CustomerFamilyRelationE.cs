/*
 * Holds one person related to a customer, with the relation name, contact numbers, a contact
 * person and an emergency phone. It derives from NSEntityBase and each property is a plain
 * get/set.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    /// <summary>
    /// 客户与客户关系
    /// </summary>
    public class CustomerFamilyRelationE:NSEntityBase
    {
        private string _customerName;
        /// <summary>
        /// 姓名
        /// </summary>
        public string CustomerName
        {
            get { return _customerName ; }
            set { _customerName = value; }
        }
        private string _relationName;
        /// <summary>
        /// 关系
        /// </summary>
        public string RelationName
        {
            get { return _relationName; }
            set { _relationName = value; }
        }
        private string _linkPhone;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string LinkPhone
        {
            get { return _linkPhone; }
            set { _linkPhone = value; }
        }

        /// <summary>
        /// Stored as Int64 while the phone fields are strings, so this value defaults to 0 when
        /// unset instead of null.
        /// </summary>
        private Int64 _realID;
        /// <summary>
        /// 证件ID
        /// </summary>
        public Int64 RealID
        {
            get { return _realID; }
            set { _realID = value; }
        }
        /// <summary>
        /// The contact person's name is kept apart from LinkPhone; nothing ties one to the other.
        /// </summary>
        private string _linkMan;
        /// <summary>
        /// 联系人
        /// </summary>
        public string LinkMan
        {
            get { return _linkMan; }
            set { _linkMan = value; }
        }
        /// <summary>
        /// A separate emergency number; it is not used as a fallback for LinkPhone here.
        /// </summary>
        private string _hurryPhone;
        /// <summary>
        /// 紧急电话
        /// </summary>
        public string HurryPhone
        {
            get { return _hurryPhone; }
            set { _hurryPhone = value; }
        }
    }
}
