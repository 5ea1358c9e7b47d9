/*
 * Plain data holder for a user's ID and name and the ID and name of that user's department. There
 * is no logic or validation, and each property reads and writes only its own backing field.
 */
namespace ObteLix.CheckHouseLib.Common
{
    public class User
    {
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        private long _DepartmentID;
        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        private string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
    }
}
