/*
 * Reads and writes follow-up notes for a recommendation in the Sales_RecommendTrack table.
 * SalesRecommendTrack builds parameterized SQL and runs it through the shared DataSource. Both
 * lookups go through QueryByCondition, which joins System_Users for the tracker's name and sorts
 * newest first. Add and Update write the columns directly. SalesRecommendTrackEntity carries one
 * row, including the joined TrackUserName, and offers a formatted time for display.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib;

namespace ObteLix.Sales.Middleman
{
    /// <summary>
    /// 推荐跟踪
    /// </summary>
    public class SalesRecommendTrack : NSDAOBase
    {
        /// <summary>
        /// Sets the inherited TableName; the SQL in this class spells out the table name on its
        /// own.
        /// </summary>
        public SalesRecommendTrack()
            : base()
        {
            TableName = "Sales_RecommendTrack";
        }
        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private System.Data.DataTable QueryByCondition(string condition, COSystemLib.Base.ParameterList param)
        {
            // The caller's condition is appended after "where 1=1 and", so it must be a bare
            // predicate; values travel in param, not in the text, and the rt alias keeps column
            // names apart from the joined user table.
            System.Text.StringBuilder sql = new StringBuilder();
            sql.Append("select rt.*,uTrackUser.UserName as TrackUserName from Sales_RecommendTrack rt ");
            sql.Append(" left join System_Users uTrackUser on  uTrackUser.UserID=rt.TrackUserID");
            sql.Append(" where 1=1 and ");
            if (!string.IsNullOrEmpty(condition))
            {
                sql.Append(condition);
            }
            // Newest tracking entries come first, and this is the order the paged Query slices.
            sql.Append(" order by TrackDateTime desc");

            DataTable dTable = new DataTable();
            DataSource.Query(sql.ToString(), param, dTable);
            return dTable;
        }
        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="recommendId"> </param>
        /// <param name="pageSize"> </param>
        /// <param name="currentPage"></param>
        /// <returns> </returns>
        public NSList<SalesRecommendTrackEntity> Query(long recommendId, int pageSize, int currentPage)
        {

            ParameterList parameter = new ParameterList();

            parameter.addParameter("@RecommendID", SqlDbType.BigInt, 0, recommendId);

            // currentPage is zero-based: with pageSize 20, page 0 gives rows 1 to 20, and page 2
            // gives beginRow 2*20+1 = 41 and endRow 3*20 = 60.
            int beginRow = currentPage * pageSize + 1, endRow = (currentPage + 1) * pageSize;
            // All rows for the recommendation are read here; NSList then receives the row range to
            // keep only the requested page.
            System.Data.DataTable dTable= QueryByCondition(" RecommendID = @RecommendID", parameter);

            NSList<SalesRecommendTrackEntity> entityList = new NSList<SalesRecommendTrackEntity>(dTable, beginRow, endRow);

            return entityList;
        }
        /// <summary>
        /// 根据ID查询
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public SalesRecommendTrackEntity Query(long id)
        {
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@ID", SqlDbType.BigInt, 0, id);


            // The rt alias ties ID to the tracking table rather than to the joined System_Users.
            DataTable dTable=QueryByCondition(" rt.ID = @ID", parameter);
            // A missing ID yields a new, unfilled entity rather than null, so callers inspect its
            // fields instead of testing for null.
            SalesRecommendTrackEntity entity = new SalesRecommendTrackEntity();
            if (dTable != null && dTable.Rows.Count > 0)
                entity.FillPropertyValueAuto<SalesRecommendTrackEntity>(dTable.Rows[0], entity);
            return entity;

        }
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Add(SalesRecommendTrackEntity entity)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into Sales_RecommendTrack(RecommendID,TrackDateTime,TrackUserID,TrackContent,");
            sql.Append("CreateUserID,CreateDate");
            sql.Append(")");
            // CreateDate comes from the database clock through getdate(), so entity.CreateDate is
            // ignored here; TrackUserName is not stored and is only read back through the join.
            sql.Append("values(@RecommendID,@TrackDateTime,@TrackUserID,@TrackContent,@CreateUserID,getdate()");
            sql.Append(")");
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@RecommendID", SqlDbType.BigInt, 0, entity.RecommendId);
            parameter.addParameter("@TrackDateTime", SqlDbType.DateTime, 0, entity.TrackDateTime);
            parameter.addParameter("@TrackUserID", SqlDbType.BigInt, 0, entity.TrackUserId);
            parameter.addParameter("@CreateUserID", SqlDbType.BigInt, 0, entity.CreateUserId);
            parameter.addParameter("@TrackContent", SqlDbType.NVarChar, 1000, entity.TrackContent);
            ReturnCode returncode = DataSource.Execute(sql.ToString(), parameter);
            return returncode;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Update(SalesRecommendTrackEntity entity)
        {
            StringBuilder sql = new StringBuilder();
            // Only the tracking time and the content change; the recommendation, tracker and
            // creator stay as inserted.
            sql.Append("update Sales_RecommendTrack set ");
            sql.Append("TrackDateTime = @TrackDateTime,TrackContent=@TrackContent ");
            sql.Append(" where ID=@ID");
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@TrackDateTime", SqlDbType.DateTime, 0, entity.TrackDateTime);
            parameter.addParameter("@TrackContent", SqlDbType.NVarChar, 1000, entity.TrackContent);
            parameter.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            ReturnCode returncode = DataSource.Execute(sql.ToString(), parameter);
            return returncode;
        }
    }

    /// <summary>
    /// 推荐跟踪实体
    /// </summary>
    public class SalesRecommendTrackEntity : NSEntityBase
    {
        /// <summary>
        /// Backing fields for the properties below; _trackUserName is filled from the joined
        /// UserName alias, not from a column of the tracking table.
        /// </summary>
        private long _recommendId;

        private DateTime _trackDateTime;

        private long _trackUserId;

        private string _trackUserName;

        private string _trackContent;

        private long _createUserId;

        private DateTime _createDate;
        /// <summary>
        /// 推荐记录ID
        /// </summary>
        public long RecommendId
        {
            get { return _recommendId; }
            set { _recommendId = value; }
        }
        /// <summary>
        /// 客户跟踪时间
        /// </summary>
        public DateTime TrackDateTime
        {
            get { return _trackDateTime; }
            set { _trackDateTime = value; }
        }
        /// <summary>
        /// 跟踪人ID
        /// </summary>
        public long TrackUserId
        {
            get { return _trackUserId; }
            set { _trackUserId = value; }
        }
        /// <summary>
        /// 跟踪人姓名
        /// </summary>
        public string TrackUserName
        {
            get { return _trackUserName; }
            set { _trackUserName = value; }
        }
        /// <summary>
        /// 客户跟踪信息
        /// </summary>
        public string TrackContent
        {
            get { return _trackContent; }
            set { _trackContent = value; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserId
        {
            get { return _createUserId; }
            set { _createUserId = value; }
        }
        /// <summary>
        /// 设置创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }


        /// <summary>
        /// Read-only display form of TrackDateTime on a 24-hour clock to the minute, with seconds
        /// dropped; an unset field formats DateTime.MinValue.
        /// </summary>
        public string TrackDateTimeString
        {
            get
            {
                return TrackDateTime.ToString("yyyy-MM-dd HH:mm");
            }
        }
    }


}
