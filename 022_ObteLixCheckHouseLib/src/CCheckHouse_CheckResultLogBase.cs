using System;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// A log entry plus its check result, held as strings. The type notes beside the fields are the
    /// database column types. Dates arrive as culture-formatted text from ToString.
    /// </summary>
    public class CCheckHouse_CheckResultLogBase
    {

        /// <summary>
        /// Holds the check result's ID when filled by ListCheckResultLog.
        /// </summary>
        String _ID;//ID int(4) IDENTITY(1,1)
        String _CheckResultID; //检查结果ID bigint(8) No
        String _CheckPlanDetailID;//检查计划ID bigint(8) No
        String _HouseID;//房屋ID bigint(8) No
        String _BeginDate;//开工日期 datetime(8) No
        String _EndDate; //竣工日期 datetime(8) No
        String _DoUserID;//检查责任人 bigint(8) No
        String _Result;//检查结果
        /// <summary>
        /// Must parse as long before Add will insert it.
        /// </summary>
        String _OCheckResultID;//交验单状态 int(4) No
        String _OResult;//交验单状态 int(4) No
        String _CreateUserID;//创建人ID bigint(8) No
        String _CreateDate;//创建时间 datetime(8) No
        /// <summary>
        /// Not filled by ListCheckResultLog.
        /// </summary>
        String _AncestorID;
        /// <summary>
        /// Filled from the joined user name, or "" when there is no user.
        /// </summary>
        String _DoUserName;
        String _DepartmentName;

        //ID int(4) IDENTITY(1,1)
        public String ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        //检查结果ID bigint(8) No
        public String CheckResultID
        {
            get { return _CheckResultID; }
            set { _CheckResultID = value; }
        }
        //检查计划ID bigint(8) No
        public String CheckPlanDetailID
        {
            get { return _CheckPlanDetailID; }
            set { _CheckPlanDetailID = value; }
        }

        //房屋ID bigint(8) No
        public String HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        //开工日期 datetime(8) No
        public String BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        //竣工日期 datetime(8) No
        public String EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        //检查责任人 bigint(8) No
        public String DoUserID
        {
            get { return _DoUserID; }
            set { _DoUserID = value; }
        }

        //检查结果
        public String Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        //交验单状态 int(4) No
        public String OCheckResultID
        {
            get { return _OCheckResultID; }
            set { _OCheckResultID = value; }
        }

        //交验单状态 int(4) No
        public String OResult
        {
            get { return _OResult; }
            set { _OResult = value; }
        }

        //创建人ID bigint(8) No
        public String CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        //创建时间 datetime(8) No
        public String CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public String AncestorID
        {
            get { return _AncestorID; }
            set { _AncestorID = value; }
        }


        public String DoUserName
        {
            get { return _DoUserName; }
            set { _DoUserName = value; }
        }


        public String DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
    }
}
