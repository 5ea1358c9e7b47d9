/*
 * Holds one quality solution record: its id, its name, and who created and last updated it and
 * when, as plain properties over private fields with no checks. It can be built empty and filled
 * through the setters, or filled at once through the eight-argument constructor.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// 质量管理方案实体类
    /// </summary>
    public class QualitySolutionEntity
    {

        /// <summary>
        /// Leaves every field at its type default: 0 for ids, null for names and DateTime.MinValue
        /// for dates.
        /// </summary>
        public QualitySolutionEntity()
        { 
        
        }

        /// <summary>
        /// Copies each argument into its backing field unchanged. No value is checked, so any id or
        /// date is stored, including default ones.
        /// </summary>
        public QualitySolutionEntity(long iD, string solutionName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _SolutionName = solutionName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }

		#region 属性动态成员

		private long _ID;

        public long ID
        {
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
        }

		private string _SolutionName;

        public string SolutionName
        {
			get
			{
				return _SolutionName;
			}
			set
			{
				_SolutionName = value;
			}
        }
		private long _CreateUserID;

        public long CreateUserID
        {
			get
			{
				return _CreateUserID;
			}
			set
			{
				_CreateUserID = value;
			}
        }
        /// <summary>
        /// The user names are stored beside the ids and are not looked up, so they hold only what
        /// the caller set.
        /// </summary>
        private string _CreateUserName;

        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }
            set
            {
                _CreateUserName = value;
            }
        }
		private DateTime _CreateDate;

        public DateTime CreateDate
        {
			get
			{
				return _CreateDate;
			}
			set
			{
				_CreateDate = value;
			}
        }

		private long _UpdateUserID;

        public long UpdateUserID
        {
			get
			{
				return _UpdateUserID;
			}
			set
			{
				_UpdateUserID = value;
			}
        }
        private string _UpdateUserName;

        public string UpdateUserName
        {
            get
            {
                return _UpdateUserName;
            }
            set
            {
                _UpdateUserName = value;
            }
        }

		private DateTime _UpdateDate;

        public DateTime UpdateDate
        {
			get
			{
				return _UpdateDate;
			}
			set
			{
				_UpdateDate = value;
			}
        }
		#endregion
    }
}
