using COSystemLib.Base;
using System;

namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// Family member record; inherits whatever NSEntityBase adds.
    /// </summary>
    public class UserFamilyInfoE : NSEntityBase
    {
        /// <summary>
        /// 编号ID
        /// </summary>
        public string HISID
        {
            get;
            set;
        }

        /// <summary>
        /// 员工ID
        /// </summary>
        public long UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 成员姓名
        /// </summary>
        public string MemberName
        {
            get;
            set;
        }

        /// <summary>
        /// 关系
        /// </summary>
        public string Relation
        {
            get;
            set;
        }

        /// <summary>
        /// 年龄
        /// </summary>
        public string Age
        {
            // Held as text, not computed from Birthday, so the two can disagree.
            get;
            set;
        }

        /// <summary>
        /// 工作单位
        /// </summary>
        public string WorkDep
        {
            get;
            set;
        }

        /// <summary>
        /// 固定电话
        /// </summary>
        public string Phone
        {
            get;
            set;
        }

        /// <summary>
        /// 移动电话
        /// </summary>
        public string Mobile 
        {
            get;
            set;
        }

        /// <summary>
        /// 备案人
        /// </summary>
        public string RegisterPerson
        {
            get;
            set;
        }

        /// <summary>
        ///备案日期
        /// </summary>
        public DateTime RegisterDateTime
        {
            // Value type, so an unset date reads as DateTime.MinValue.
            get;
            set;
        }

        #region Property  
     
        /// <summary>
        ///生日
        /// </summary>
        public DateTime Birthday
        {
            // Same as RegisterDateTime: DateTime.MinValue when unset, never null.
            get;
            set;
        }

        /// <summary>
        ///家庭住址
        /// </summary>
        public string Addresss
        {
            // The name is spelled with three s; callers bind to it as written.
            get;
            set;
        }

        /// <summary>
        ///邮政编码
        /// </summary>
        public string ZipCode
        {
            get;
            set;
        }

        /// <summary>
        ///开户银行
        /// </summary>
        public string Bank
        {
            get;
            set;
        }

        /// <summary>
        ///银行帐号
        /// </summary>
        public string BankCode
        {
            // Bank account number, stored as text so leading zeros are kept.
            get;
            set;
        }

        /// <summary>
        /// Kept beside Relation; nothing here keeps the two in step.
        /// </summary>
        public string RelationId
        {
            get;
            set;
        }
        #endregion
    }
    
}
