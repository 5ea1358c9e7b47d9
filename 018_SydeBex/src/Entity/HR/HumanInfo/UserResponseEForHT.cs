/*
 * Carries one user's profile as flat values: names for supervisor, grade, system, nation, business
 * level, rank, department and post, along with contact details, dates and document info. It has no
 * base type and no logic, since each property only stores and returns its backing field. Apart
 * from DepartmentID, which is a long, every value is a string, so dates and codes arrive unparsed
 * and unchecked.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserResponseEForHT
    {
        /// <summary>
        /// UserID is a string here, unlike the long user ids in the WorkCheck types, so matching it
        /// against them needs an explicit conversion.
        /// </summary>
        private string userID;
        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        private string directSupervisorName;
        public string DirectSupervisorName
        {
            get { return directSupervisorName; }
            set { directSupervisorName = value; }
        }
        /// <summary>
        /// Email and MobilePhone are plain strings with no format check, and both are null until
        /// assigned.
        /// </summary>
        private string email;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        private string gradeLevelName;
        public string GradeLevelName
        {
            get { return gradeLevelName; }
            set { gradeLevelName = value; }
        }
        private string belongSystemName;
        public string BelongSystemName
        {
            get { return belongSystemName; }
            set { belongSystemName = value; }
        }
        private string postStateName;
        public string PostStateName
        {
            get { return postStateName; }
            set { postStateName = value; }
        }
        private string workAddress;
        public string WorkAddress
        {
            get { return workAddress; }
            set { workAddress = value; }
        }
        private string nationName;
        public string NationName
        {
            get { return nationName; }
            set { nationName = value; }
        }
        private string businessLevelName;
        public string BusinessLevelName
        {
            get { return businessLevelName; }
            set { businessLevelName = value; }
        }
        private string postRankName;
        public string PostRankName
        {
            get { return postRankName; }
            set { postRankName = value; }
        }
        private string mainDepartmentName;
        public string MainDepartmentName
        {
            get { return mainDepartmentName; }
            set { mainDepartmentName = value; }
        }
        private string iDTypeName;
        public string IDTypeName
        {
            get { return iDTypeName; }
            set { iDTypeName = value; }
        }
        private string postTitle;
        public string PostTitle
        {
            get { return postTitle; }
            set { postTitle = value; }
        }
        private string sex;
        public string Sex
        {
            get { return sex; }
            set { sex = value; }
        }
        private string userType;
        public string UserType
        {
            get { return userType; }
            set { userType = value; }
        }
        /// <summary>
        /// WorkDate, BeginWorkDate and Birthday are strings, so no date format is enforced and an
        /// unset value is null rather than a default date.
        /// </summary>
        private string workDate;
        public string WorkDate
        {
            get { return workDate; }
            set { workDate = value; }
        }
        private string departmentName;
        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }
        /// <summary>
        /// DepartmentID is the only numeric member and defaults to 0 when unset, while
        /// DepartmentName stays null, so the two can disagree if only one is filled.
        /// </summary>
        private long departmentID;
        public long DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        private string beginWorkDate;
        public string BeginWorkDate
        {
            get { return beginWorkDate; }
            set { beginWorkDate = value; }
        }
        private string birthday;
        public string Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }
        private string business;
        public string Business
        {
            get { return business; }
            set { business = value; }
        }
        private string certificateName;
        public string CertificateName
        {
            get { return certificateName; }
            set { certificateName = value; }
        }
        /// <summary>
        /// Children is held as one string rather than a collection.
        /// </summary>
        private string children;
        public string Children
        {
            get { return children; }
            set { children = value; }
        }

        private string homeplace;
        public string Homeplace
        {
            get { return homeplace; }
            set { homeplace = value; }
        }
        private string mobilePhone;
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        /// <summary>
        /// postType and post begin with a lowercase letter, unlike the other properties, so code
        /// that looks members up by name must use these spellings as written.
        /// </summary>
        private string _postType;
        public string postType
        {
            get { return _postType; }
            set { _postType = value; }
        }
        private string _post;
        public string post
        {
            get { return _post; }
            set { _post = value; }
        }



    }
}
