/*
 * Describes a department with a numeric ID, a string code, name, layer, parent code, ancestor
 * name, child flag and status. BHasChild is its only derived member.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    public class DepartmentE : NSEntityBase
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _departmentID;
        public string DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }

        private string _departmentName;
        public string DepartmentName
        {
            get { return _departmentName; }
            set { _departmentName = value; }
        }

        private int _layer;
        public int Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        /// <summary>
        /// The parent is referenced by the string DepartmentID, not by the numeric ID.
        /// </summary>
        private string _fatherDepartmentID;
        public string FatherDepartmentID
        {
            get { return _fatherDepartmentID; }
            set { _fatherDepartmentID = value; }
        }

        private string _ancestorName;
        public string AncestorName
        {
            get { return _ancestorName; }
            set { _ancestorName = value; }
        }

        private int _hasChild;
        public int HasChild
        {
            get { return _hasChild; }
            set { _hasChild = value; }
        }

        /// <summary>
        /// True only when HasChild is exactly 1; 0, 2 or any other value reads as false, e.g.
        /// HasChild 2 gives false. There is no setter, so change HasChild instead.
        /// </summary>
        public bool BHasChild
        {
            get { return _hasChild == 1; }
        }

        private int _status;
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
