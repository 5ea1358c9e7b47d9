/*
 * Holds one record as a plain property bag with no logic: identifiers, position fields, free text,
 * and creation and update audit fields. Every property reads and writes its own backing field
 * directly, so no value is checked, defaulted or derived here; the code that fills the object
 * decides what each value means.
 */
using System;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// No constructor is declared, so a new instance starts with numeric fields at 0, strings at
    /// null and both dates at DateTime.MinValue until a caller sets them.
    /// </summary>
    public class CCheckHouseItem
    {
        private long id;

        public long ID
        {
            get { return id; }
            set { id = value; }
        }
        private string className;

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }
        private int type;

        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        private int classType;

        public int ClassType
        {
            get { return classType; }
            set { classType = value; }
        }
        private long parentID;

        public long ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }
        private int layerID;

        public int LayerID
        {
            get { return layerID; }
            set { layerID = value; }
        }
        private int orderID;

        public int OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        private string orderStr;

        public string OrderStr
        {
            get { return orderStr; }
            set { orderStr = value; }
        }
        /// <summary>
        /// AncestorID is a string, unlike the long ID and ParentID, so it can hold text that is not
        /// a single number.
        /// </summary>
        private string ancestorID;

        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }
        private string ancestorName;

        public string AncestorName
        {
            get { return ancestorName; }
            set { ancestorName = value; }
        }
        private string checkDesc;

        public string CheckDesc
        {
            get { return checkDesc; }
            set { checkDesc = value; }
        }
        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        private string remark;

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        private long createUserID;

        public long CreateUserID
        {
            get { return createUserID; }
            set { createUserID = value; }
        }
        private DateTime createDate;

        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        private long updateUserID;

        public long UpdateUserID
        {
            get { return updateUserID; }
            set { updateUserID = value; }
        }
        private DateTime updateDate;

        public DateTime UpdateDate
        {
            get { return updateDate; }
            set { updateDate = value; }
        }
        /// <summary>
        /// IsParent is an int rather than a bool, so any integer can be stored; this class gives no
        /// meaning to particular values.
        /// </summary>
        private int isParent;

        public int IsParent
        {
            get { return isParent; }
            set { isParent = value; }
        }
    }
}
