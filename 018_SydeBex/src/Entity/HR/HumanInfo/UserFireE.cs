/*
 * Holds one leaving record: archive ID, user ID, code and name, an integer leaving type, a leaving
 * date and a remark. It derives from NSEntityBase, and each property passes straight through to
 * its own field.
 */
using System;

namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserFireE : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 电子档案ID
        /// </summary>
        private string _EHRID;
        /// <summary>
        /// 人员ID
        /// </summary>
        private long _UserID;
        /// <summary>
        /// 人员编号 
        /// </summary>
        private string _UserCode;
        /// <summary>
        /// 人员姓名
        /// </summary>
        private string _UserName;
        /// <summary>
        /// 离职类型
        /// </summary>
        private int _FireType;
        /// <summary>
        /// 离职日期
        /// </summary>
        private DateTime _FireDate;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;

        public string EHRID
        {
            get { return _EHRID; }
            set { _EHRID = value; }
        }
        /// <summary>
        /// Defaults to 0, while EHRID, a string, defaults to null.
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public string UserCode
        {
            get { return _UserCode; }
            set { _UserCode = value; }
        }
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// An int with no range check. If unset it reads 0, and any int, including a negative one,
        /// is stored.
        /// </summary>
        public int FireType
        {
            get { return _FireType; }
            set { _FireType = value; }
        }
        /// <summary>
        /// Reads DateTime.MinValue until it is set, because DateTime cannot be null.
        /// </summary>
        public DateTime FireDate
        {
            get { return _FireDate; }
            set { _FireDate = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
