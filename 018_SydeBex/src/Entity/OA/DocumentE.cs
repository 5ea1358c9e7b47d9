/*
 * Holds one document record on top of NSEntityBase, whose ID supplies the document's identity.
 * Most properties are plain stored values. DocumentID and CreateUserName are read-only and are
 * computed from other members instead of having fields of their own. The comment and read counts
 * are stored as given and are not recomputed here.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    public class DocumentE : NSEntityBase
    {
        /// <summary>
        /// 公文ID
        /// </summary>
        public Int64 DocumentID
        {
            // Returns base.ID from NSEntityBase; there is no setter, so the ID can only be set
            // through the base class.
            get { return base.ID; }
        }

        /// <summary>
        /// 公文编号
        /// </summary>
        private string _doccode;
        public string DocCode
        {
            get { return _doccode; }
            set { _doccode = value; }
        }

        /// <summary>
        /// 公文名称
        /// </summary>
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 公文类别ID
        /// </summary>
        private Int32 _classid;
        public Int32 ClassID
        {
            get { return _classid; }
            set { _classid = value; }
        }

        /// <summary>
        /// 公文类别
        /// </summary>
        private string _classname;
        public string ClassName
        {
            get { return _classname; }
            set { _classname = value; }
        }

        /// <summary>
        /// 主管领导
        /// </summary>
        private string _chiefrelateusername;
        public string ChiefRelateUserName
        {
            get { return _chiefrelateusername; }
            set { _chiefrelateusername = value; }
        }

        /// <summary>
        /// 来文单位
        /// </summary>
        private string _sendorg;
        public string SendOrg
        {
            get { return _sendorg; }
            set { _sendorg = value; }
        }

        /// <summary>
        /// 收文人ID
        /// </summary>
        private Int64 _createuserid;
        /// <summary>
        /// CreateUserID is a stored field, independent of the name that CreateUserName returns.
        /// </summary>
        public Int64 CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// 收文人
        /// </summary>
        public string CreateUserName
        {
            // Reads SendUserName rather than a field of its own and has no setter, so this value
            // always equals SendUserName and changes whenever it does.
            get { return SendUserName; }
        }

        /// <summary>
        /// 发文人
        /// </summary>
        private string _sendusername;
        public string SendUserName
        {
            get { return _sendusername; }
            set { _sendusername = value; }
        }

        /// <summary>
        /// 发文日期
        /// </summary>
        private DateTime _senddate;
        /// <summary>
        /// DateTime is a value type, so a SendDate that was never set reads DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime SendDate
        {
            get { return _senddate; }
            set { _senddate = value; }
        }

        /// <summary>
        /// 评论数
        /// </summary>
        private Int32 _commentnum;
        /// <summary>
        /// CommentNum and ReadNum are stored as given; nothing here increments them or keeps them
        /// non-negative.
        /// </summary>
        public Int32 CommentNum
        {
            get { return _commentnum; }
            set { _commentnum = value; }
        }

        /// <summary>
        /// 已阅人数
        /// </summary>
        private Int32 _readnum;
        public Int32 ReadNum
        {
            get { return _readnum; }
            set { _readnum = value; }
        }

        /// <summary>
        /// 当前人已阅
        /// </summary>
        private Int32 _myreadnum;
        /// <summary>
        /// MyReadNum is an Int32, so nothing here limits it to 0 or 1.
        /// </summary>
        public Int32 MyReadNum
        {
            get { return _myreadnum; }
            set { _myreadnum = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
}
