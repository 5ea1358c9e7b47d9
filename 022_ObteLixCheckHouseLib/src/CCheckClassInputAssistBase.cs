/*
 * Data holders for auxiliary input entries and their links to check classes.
 * CCheckClassInputAssistBase carries both entry columns (Content, ParentID) and link columns
 * (CheckClassID, InputAssistID, OrderID), so one object serves the list, load, add and link
 * methods of CCheckClassInputAssist. Which fields are filled depends on the method that built it.
 * CCheckClass_InputAssistBase is an internal link record with no order number.
 */
using System;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// Every property is a plain get/set over its field with no checks, so values stay 0, false or
    /// null until set.
    /// </summary>
    public class CCheckClassInputAssistBase
    {
        /// <summary>
        /// When loaded, ID holds the entry's own id. On add, the new id comes back through the out
        /// parameter, not through this field.
        /// </summary>
        private long _ID;
        private long _CheckClassID;
        private long _InputAssistID;
        private int _OrderID;
        private string _Remark;
        private long _CreateUserID;

        private string _Content;
        private long _ParentID;
        /// <summary>
        /// CCheckClassInputAssist neither reads nor writes IsParent, Type or IsLeaf.
        /// </summary>
        private int _IsParent ;
        private int _Type;
        private bool _IsLeaf;
        /// <summary>
        /// ClassParentId is filled by List and LoadCheckClassInputAssist; CheckClassInputAssistID
        /// is filled only by List.
        /// </summary>
        private Int64 _ClassParentId;
        private Int64 _CheckClassInputAssistID;

        //返回值
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }


        //栏目
        public long CheckClassID
        {
            get { return _CheckClassID; }
            set { _CheckClassID = value; }
        }

        //辅助录入
        public long InputAssistID
        {
            get { return _InputAssistID; }
            set { _InputAssistID = value; }
        }

        //排序号
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        //备注
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        //创建人
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        //辅助录入内容
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        //父节点
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        public int IsParent
        {
            get { return _IsParent; }
            set { _IsParent = value; }
        }

        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public bool IsLeaf
        {
            get { return _IsLeaf; }
            set { _IsLeaf = value; }
        }

        public Int64 ClassParentId
        {
            get { return _ClassParentId; }
            set { _ClassParentId = value; }
        }

        public Int64 CheckClassInputAssistID
        {
            get { return _CheckClassInputAssistID; }
            set { _CheckClassInputAssistID = value; }
        }
    }

    //栏目和辅助录入关系Class
    internal class CCheckClass_InputAssistBase
    {

        long _ID;
        long _CheckClassID;
        long _InputAssistID;
        string _Remark;
        long _CreateUserID;

        public long ID
        {
            get { return _ID; }
            set { _ID  = value; }
        }

        public long CheckClassID
        {
            get { return _CheckClassID; }
            set { _CheckClassID = value; }
        }

        public long InputAssistID
        {
            get { return _InputAssistID; }
            set { _InputAssistID = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        //创建人
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
    }
}
