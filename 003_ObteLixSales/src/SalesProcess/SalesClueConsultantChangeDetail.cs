/*
 * Reads the records of consultant changes on a clue. SalesConsultantChangeDetail runs one select
 * over Sales_ClueConsultantChangeDetail and uses three left joins on System_Users to turn the new,
 * old and creating user IDs into names. It wraps the rows in an NSList of
 * SalesConsultantChangeDetailEntity. QueryByClueID binds one clue ID and passes it to
 * QueryByCondition. The entity holds the row values and builds a label for the change reason the
 * first time it is read.
 */
namespace ObteLix.Sales.SalesProcess
{
    using System;
    using System.Data;
    using COSystemLib;
    using COSystemLib.Base;

    /// <summary>
    /// 电商线索变更顾问
    /// </summary>
    public class SalesConsultantChangeDetail : NSDAOBase
    {

        /// <summary>
        /// Builds the select, appends the caller's predicate as given, runs it through DataSource
        /// with the caller's parameters, and wraps the filled DataTable in an NSList. The predicate
        /// can use the aliases defined here: a, uNewConsultant, uOldConsultant and uCreateUser.
        /// Because the joins are left joins, a row whose user ID has no System_Users match is still
        /// returned, with a null name.
        /// </summary>
        public NSList<SalesConsultantChangeDetailEntity> QueryByCondition(string condition, ParameterList param)
        {
            // The aliases NewConsultantName, OldConsultantName and CreateUserName match the
            // entity's property names. ChangeReasonName is not selected; the entity derives it.
            string sql = @"select ClueID,NewConsultantID,OldConsultantID,ChangeReason,CreateUserID,CreateDateTime, uNewConsultant.UserName " +
                            @" as NewConsultantName, uOldConsultant.UserName as OldConsultantName, uCreateUser.UserName as CreateUserName " +
                            @"from Sales_ClueConsultantChangeDetail a with(nolock) " +
                            @" left join  System_Users uNewConsultant with(nolock) on  uNewConsultant.UserID = a.NewConsultantID " +
                            @" left join  System_Users uOldConsultant with(nolock) on  uOldConsultant.UserID = a.OldConsultantID " +
                            @" left join  System_Users uCreateUser with(nolock) on  uCreateUser.UserID = a.CreateUserID " +
                            @" where 1=1";
            // The fixed where 1=1 lets the optional predicate be appended after " and ". A null or
            // empty condition returns every row.
            if (!string.IsNullOrEmpty(condition))
            {
                sql += " and " + condition;
            }
            // Ascending order, so the earliest change comes first.
            sql += " order by CreateDateTime ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            NSList<SalesConsultantChangeDetailEntity> list = new NSList<SalesConsultantChangeDetailEntity>(dt);
            return list;
        }
        public NSList<SalesConsultantChangeDetailEntity> QueryByClueID(long cid)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 0, cid);
            return QueryByCondition(" a.ClueID=@ClueID", param);
        }
    }

    public class SalesConsultantChangeDetailEntity : NSEntityBase
    {
        private long _clueID;
        private long _newConsultantID;
        private string _newConsultantName;
        private long _oldConsultantID;
        private string _oldConsultantName;
        private int _changeReason;
        private string _changeReasonName;
        private long _createUserID;
        private string _createUserName;
        private DateTime _createDateTime;

        public long ClueID
        {
            get { return _clueID; }
            set { _clueID = value; }
        }

        public long NewConsultantID
        {
            get { return _newConsultantID; }
            set { _newConsultantID = value; }
        }

        public string NewConsultantName
        {
            get { return _newConsultantName; }
            set { _newConsultantName = value; }
        }

        public long OldConsultantID
        {
            get { return _oldConsultantID; }
            set { _oldConsultantID = value; }
        }

        public string OldConsultantName
        {
            get { return _oldConsultantName; }
            set { _oldConsultantName = value; }
        }

        public int ChangeReason
        {
            get { return _changeReason; }
            set { _changeReason = value; }
        }

        /// <summary>
        /// Read-only label computed from ChangeReason on first read and cached. Codes 1 to 5 map to
        /// fixed text; any other code, such as 0 or 6, maps to an empty string. The empty string is
        /// not null, so it is cached too. For example, set ChangeReason to 2, read the label, then
        /// set it to 5: the label for 2 is still returned.
        /// </summary>
        public string ChangeReasonName
        {
            get {
                if (_changeReasonName == null)
                {
                    switch (_changeReason)
                    {
                        case 1:
                            _changeReasonName = "新增客户";
                            break;
                        case 2:
                            _changeReasonName = "逾期";
                            break;
                        case 3:
                            _changeReasonName = "无跟进,变为公共客户";
                            break;
                        case 4:
                            _changeReasonName = "跟进";
                            break;
                        case 5:
                            _changeReasonName = "分配";
                            break;
                        default:
                            _changeReasonName = "";
                            break;
                    }
                }
                return _changeReasonName; 
            }
            
        }

        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }

        public string CreateUserName
        {
            get { return _createUserName; }
            set { _createUserName = value; }
        }

        public DateTime CreateDateTime
        {
            get { return _createDateTime; }
            set { _createDateTime = value; }
        }
    }
}
