/*
 * Holds one auxiliary input entry with the columns that AddAssistBySql inserts into
 * CheckHouse_InputAssist. It has only get/set properties with no checks.
 */
namespace ObteLix.CheckHouseLib
{
    #region 辅助录入基本类
    /// <summary>
    /// 辅助录入类,最终录入时的基础类
    /// </summary>
    public class CCheckHouse_InputAssistBase
    {

        private long _ID;
        private long _ParentID; //父节点
        private string _Content; //辅助录入内容
        private string _Remark;
        private long _CreateUserID;
        /// <summary>
        /// Create and update dates are kept as strings, not DateTime, so parsing and formatting are
        /// left to the caller.
        /// </summary>
        private string _CreateDate;
        private long _UpdateUserID;
        private string _UpdateDate;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID  = value; }
        }
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }


        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        public string UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
    }
    #endregion
}
