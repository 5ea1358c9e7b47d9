/*
 * Stores and reads quality-record check schedules in SQL Server. QualityRecordScheduleEntity
 * carries one schedule row, and QualityRecordSchedule builds the SQL text or stored-procedure
 * calls that write that row and its links to standards. Inserts and updates put the schedule row
 * and its Quality_QualityRecordScheduleStandard link rows in one transaction, splitting a
 * comma-separated standard ID list with dbo.f_splitstr. Reads go through procedures whose first
 * result set holds the page rows and whose second holds the total count, and ConvertEntity maps
 * each row back to an entity. Apart from Copy, the procedure wrappers that return a ReturnCode
 * copy the @ErrMsg output into Summary when the code is -9010 or lower.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using Ado = COSystemLib.Ado;

namespace WyglClass.Quality
{
    /// <summary>
    /// One schedule row as read from or written to Quality_QualityRecordSchedule, plus display-only
    /// names that only the read path fills: StandardNames, the user names, DepartmentName and
    /// CheckLayerName.
    /// </summary>
    public class QualityRecordScheduleEntity
    {
        public QualityRecordScheduleEntity()
        {
        }
        /// <summary>
        /// Fills every stored field in one call. StandardNames and CheckLayerName are not
        /// parameters here, so they stay null until set separately or filled by ConvertEntity.
        /// </summary>
        public QualityRecordScheduleEntity(
        long iD
        , string standardIDs
        , string ScheduleName
        , DateTime startDate
        , DateTime endDate
        , DateTime ScheduleYear
        , DateTime ScheduleDate
        , long ScheduleUserID
        , string ScheduleUserName
        , string remark
        , byte isCreate
        , long createUserID
        , string createUserName
        , DateTime createDate
        , long updateUserID
        , string updateUserName
        , DateTime updateDate
        , byte checkLayer
        , long departmentID
        , string departmentName
        , string schduleRule
        )
        {
            this._ID = iD;
            this._StandardIDs = standardIDs;
            this._ScheduleName = ScheduleName;
            this._StartDate = startDate;
            this._EndDate = endDate;
            this._ScheduleYear = ScheduleYear;
            this._ScheduleDate = ScheduleDate;
            this._ScheduleUserID = ScheduleUserID;
            this._ScheduleUserName = ScheduleUserName;
            this._Remark = remark;
            this._IsCreate = isCreate;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._CheckLayer = checkLayer;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._SchduleRule = schduleRule;
        }

        /// <summary>
        /// 标准名称
        /// </summary>
        public string StandardNames { set; get; }

        /// <summary>
        /// Backing field for CheckLayerName. ConvertEntity fills it from the CheckLayerName column,
        /// and no insert or update sends it.
        /// </summary>
        private string _CheckLayerName;

        /// <summary>
        /// Key of the schedule row. Insert ignores it and reads the new key back from
        /// SCOPE_IDENTITY(). Update uses it both in the WHERE clause and as the ScheduleID of the
        /// rebuilt link rows.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _ID;

        /// <summary>
        /// 标准IDS
        /// </summary>
        public string StandardIDs
        {
            get { return _StandardIDs; }
            set { _StandardIDs = value; }
        }
        private string _StandardIDs;



        /// <summary>
        /// Sent as NVarChar with a declared size of 50.
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }
        private string _ScheduleName;

        /// <summary>
        /// Stays DateTime.MinValue when the column is null, because ConvertEntity only parses
        /// non-empty text.
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        private DateTime _StartDate;

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        private DateTime _EndDate;

        public DateTime ScheduleYear
        {
            get { return _ScheduleYear; }
            set { _ScheduleYear = value; }
        }
        private DateTime _ScheduleYear;

        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { _ScheduleDate = value; }
        }
        private DateTime _ScheduleDate;

        /// <summary>
        /// 制定人ID
        /// </summary>
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { _ScheduleUserID = value; }
        }
        private long _ScheduleUserID;

        /// <summary>
        /// 制定人
        /// </summary>
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { _ScheduleUserName = value; }
        }
        private string _ScheduleUserName;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private string _Remark;

        /// <summary>
        /// 是否已生成记录
        /// </summary>
        public byte IsCreate
        {
            get { return _IsCreate; }
            set { _IsCreate = value; }
        }
        /// <summary>
        /// Sent as TinyInt. Only Insert writes it to the table, because the SET list in
        /// Update(entity) leaves the IsCreate column out.
        /// </summary>
        private byte _IsCreate;

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private long _CreateUserID;

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private string _CreateUserName;

        /// <summary>
        /// Written by Insert and kept unchanged by Update(entity).
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private DateTime _CreateDate;

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private long _UpdateUserID;

        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private string _UpdateUserName;

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        private DateTime _UpdateDate;

        /// <summary>
        /// Sent as TinyInt, so values run from 0 to 255.
        /// </summary>
        public byte CheckLayer
        {
            get { return _CheckLayer; }
            set { _CheckLayer = value; }
        }
        private byte _CheckLayer;

        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        private long _DepartmentID;

        /// <summary>
        /// Filled only when reading. Writes send DepartmentID alone.
        /// </summary>
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        private string _DepartmentName;

        /// <summary>
        /// 日程计划生成规则(每天，每周一，每月1号等等)
        /// </summary>
        public string SchduleRule
        {
            get { return _SchduleRule; }
            set { _SchduleRule = value; }
        }
        private string _SchduleRule;

        /// <summary>
        /// Display text that only ConvertEntity fills, from the query's CheckLayerName column.
        /// </summary>
        public string CheckLayerName
        {
            get { return _CheckLayerName; }
            set { _CheckLayerName = value; }
        }
    }

    /// <summary>
    /// 资料管理,质量记录，检查周期表的数据层
    /// </summary>
    public class QualityRecordSchedule
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="qualityRecordSchedule"></param>
        /// <param name="id">返回主键id</param>
        /// <returns>返回添加结果状态</returns>
        public ReturnCode Insert(QualityRecordScheduleEntity qualityRecordSchedule, out long id)
        {
            // The scalar fields travel as typed parameters. The standard ID list is placed into
            // the SQL text further down.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, qualityRecordSchedule.ScheduleName);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, qualityRecordSchedule.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, qualityRecordSchedule.EndDate);
            pl.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.ScheduleUserID);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, qualityRecordSchedule.Remark);
            pl.addParameter("@IsCreate", SqlDbType.TinyInt, 1, qualityRecordSchedule.IsCreate);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.UpdateDate);
            pl.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityRecordSchedule.CheckLayer);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, qualityRecordSchedule.DepartmentID);
            pl.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualityRecordSchedule.SchduleRule);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("begin transaction");
            sbSql.AppendLine("declare @StandardIDs varchar(max),@ScheduleID bigint");
            // StandardID in the schedule row is always written as 0, because the real standards
            // live in the link table filled below.
            sbSql.AppendLine("Insert into Quality_QualityRecordSchedule(StandardID,ScheduleName,StartDate,EndDate,ScheduleYear,ScheduleDate,ScheduleUserID,Remark,IsCreate,CreateUserID,CreateDate,UpdateUserID,UpdateDate,CheckLayer,DepartmentID,SchduleRule)");
            sbSql.AppendLine("     values(0,@ScheduleName,@StartDate,@EndDate,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@Remark,@IsCreate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@CheckLayer,@DepartmentID,@SchduleRule)");
            // SCOPE_IDENTITY() captures the key of the row inserted just above, so that the link
            // rows and the final select refer to it.
            sbSql.AppendLine("select @ScheduleID=SCOPE_IDENTITY()");
            // With a null or empty StandardIDs, no link rows are written and the schedule has no
            // standards.
            if (!string.IsNullOrEmpty(qualityRecordSchedule.StandardIDs))
            {
                sbSql.AppendLine("set @StandardIDs ='" + PublicFuction.CStrToSqlStr(qualityRecordSchedule.StandardIDs) + "'");
                sbSql.AppendLine("Insert into Quality_QualityRecordScheduleStandard(ScheduleID,StandardID)");
                // Each item that f_splitstr returns in column F1 becomes one link row. For
                // example, "3,5" with new key 12 gives the rows (12,3) and (12,5).
                sbSql.AppendLine("select @ScheduleID,F1 from dbo.f_splitstr(@StandardIDs,',')");
            }
            // The new key is returned as a one-row result set, which the query below reads.
            sbSql.AppendLine("select @ScheduleID");
            sbSql.AppendLine("commit transaction");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), pl, dt);
            if (dt.Rows.Count > 0)
            {
                // The key is read from the first cell of the result. The cast to int means rc.Code
                // equals id only while id fits in an int. With no rows, id is 0 and the code from
                // Query is left as it was.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                rc.Code = (int)id;
            }
            else
            {
                id = 0;
            }
            return rc;

        }

        /// <summary>
        /// 检验计划及与标准关联表的更新
        /// </summary>
        /// <param name="qualityRecordSchedule">实体</param>
        /// <returns>更新结果状态</returns>
        public ReturnCode Update(QualityRecordScheduleEntity qualityRecordSchedule)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, qualityRecordSchedule.ID);
            pl.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, qualityRecordSchedule.ScheduleName);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, qualityRecordSchedule.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, qualityRecordSchedule.EndDate);
            pl.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, qualityRecordSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.ScheduleUserID);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, qualityRecordSchedule.Remark);
            pl.addParameter("@IsCreate", SqlDbType.TinyInt, 1, qualityRecordSchedule.IsCreate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityRecordSchedule.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityRecordSchedule.UpdateDate);
            pl.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityRecordSchedule.CheckLayer);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, qualityRecordSchedule.DepartmentID);
            pl.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualityRecordSchedule.SchduleRule);

            StringBuilder sbsql = new StringBuilder();
            sbsql.AppendLine("begin transaction");
            sbsql.AppendLine("declare @StandardIDs varchar(max)");
            // The SET list leaves out CreateUserID and CreateDate, so the creation fields of the
            // row stay as they are.
            sbsql.AppendLine("Update Quality_QualityRecordSchedule set ScheduleName=@ScheduleName,StartDate=@StartDate,EndDate=@EndDate,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,CheckLayer=@CheckLayer,DepartmentID=@DepartmentID,SchduleRule=@SchduleRule");
            sbsql.AppendLine("where ID=@ID");
            // Every existing link for this schedule is deleted before the new list is inserted. An
            // empty StandardIDs therefore leaves the schedule with no standards, instead of
            // keeping the old ones.
            sbsql.AppendLine("delete Quality_QualityRecordScheduleStandard WHERE ScheduleID=" + qualityRecordSchedule.ID);
            if (!string.IsNullOrEmpty(qualityRecordSchedule.StandardIDs))
            {
                sbsql.AppendLine("set @StandardIDs ='" + PublicFuction.CStrToSqlStr(qualityRecordSchedule.StandardIDs) + "'");
                sbsql.AppendLine("Insert into Quality_QualityRecordScheduleStandard(ScheduleID,StandardID)");
                // The schedule key is written into the text as a literal here. Insert uses the
                // @ScheduleID variable instead, because it only learns the key at run time.
                sbsql.AppendLine("select " + qualityRecordSchedule.ID + ",F1 from dbo.f_splitstr(@StandardIDs,',')");
            }
            sbsql.AppendLine("commit transaction");
            // The update runs with Execute rather than Query, because no result set is read back.
            ReturnCode rc = DataSource.Execute(sbsql.ToString(), pl);
            return rc;

        }


        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Copy(long id)
        {
            // The source schedule ID and the current user from Ado.SystemUsers.UserID are passed.
            // The copy itself happens in the Quality_QualityRecordSchdule_Copy procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@FromRecordSchduleID", System.Data.SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchdule_Copy ", pl);
            return rc;
        }

        /// <summary>
        /// 检验与标准关联表的删除
        /// </summary>
        /// <param name="ids">主键id拼接字符串</param>
        public ReturnCode Delete(string ids)
        {
            ParameterList list = new ParameterList();
            // @ErrMsg is added first and has no value, so getParameter(0) below reads what the
            // procedure writes into it.
            list.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            // ids is the list of keys as one string of up to 4000 characters.
            list.addParameter("@ids", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_Delete", list);
            // The message text only replaces Summary when the procedure returns -9010 or lower.
            // Other codes keep the Summary that RunProc produced.
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
            }
            return rc;

        }

        /// <summary>
        /// 检验与标准关联表的删除
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode Delete(long id)
        {
            // A single key is sent as its decimal text, so it takes the same procedure path as a
            // list. For example, 42 becomes "42".
            return this.Delete(id.ToString());
        }

        /// <summary>
        /// 根据条件检验与标准关联表的查询,返
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns> 
        public QualityRecordScheduleEntity GetEntity(long id, long userID)
        {
            // The lookup goes through the paged query with a filter on a.ID, so visibility depends
            // on userID as the procedure applies it. No row gives null rather than an exception.
            DataTable dt = Get(id, userID);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件返回一列表对象
        /// </summary>
        /// <param name="pageSize">一个返回的记录数</param>
        /// <param name="currentPage">当前页(首页:1）</param>
        /// <param name="condition">语句（无条件:0）</param>
        /// <param name="orderby">排序语句（格式例如：" order by FDate "）无排序语句用"" </param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<QualityRecordScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition,
            string orderby, long userID, out int totalCount)
        {
            // totalCount comes from the second result set of the procedure and can be larger than
            // the number of entities in the returned page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
            List<QualityRecordScheduleEntity> list = new List<QualityRecordScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                QualityRecordScheduleEntity qualityRecordSchedule = this.ConvertEntity(dr);
                list.Add(qualityRecordSchedule);
            }
            return list;
        }

        /// <summary>
        /// 添加检验计划到数据库中
        /// </summary>
        /// <param name="ht">字段名与值</param>
        /// <param name="id">返回主键id</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are added in the same pass over the Hashtable. Its enumeration
            // order is not fixed, but each column stays paired with its own value.
            IDictionaryEnumerator dic = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbColumn = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            string standardIDS = string.Empty;
            while (dic.MoveNext())
            {
                // The StandardID key is not a column here. Its value is kept aside as the
                // comma-separated list for the link table.
                if (dic.Key.ToString() != "StandardID")
                {
                    // Spaces are removed from the key and it is bracket-quoted before becoming a
                    // column name. The trailing comma is trimmed later.
                    sbColumn.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(dic.Key.ToString()).Replace(" ", "")) + ",");
                    // An empty string becomes SQL NULL, and any other value is sent as a quoted
                    // literal. Every value must be non-null, because ToString is called on it.
                    if (!dic.Value.ToString().Equals(string.Empty))
                        sbValue.Append("'" + PublicFuction.CStrToSqlStr(dic.Value.ToString()) + "',");
                    else
                        sbValue.Append("Null,");
                }
                else
                {
                    standardIDS = PublicFuction.CStrToSqlStr(dic.Value.ToString());
                }
            }
            // When the only key is StandardID, or the table is empty, no statement is built and
            // the SQL text sent is empty.
            if (sbColumn.Length > 0)
            {
                sb.AppendLine("begin transaction");
                sb.AppendLine("declare @StandardIDs varchar(max),@ScheduleID bigint");
                sb.AppendLine("Insert into Quality_QualityRecordSchedule ");
                sb.AppendLine("(");
                // Substring drops the last character, which is the comma appended after the final
                // column.
                sb.AppendLine(sbColumn.ToString().Substring(0, sbColumn.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select @ScheduleID= SCOPE_IDENTITY()");
                if (!string.IsNullOrEmpty(standardIDS))
                {
                    sb.AppendLine("set @StandardIDs ='" + standardIDS + "'");
                    sb.AppendLine("INSERT INTO Quality_QualityRecordScheduleStandard(ScheduleID,StandardID)");
                    sb.AppendLine("select @ScheduleID,F1 from dbo.f_splitstr(@StandardIDs,',')");
                }
                sb.AppendLine("select @ScheduleID");
                sb.AppendLine("commit transaction");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), null, dt);
            // The new key comes from the final select. Unlike the entity Insert, this overload
            // does not copy the key into rc.Code.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return rc;

        }

        /// <summary>
        /// 检验更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator dic = ht.GetEnumerator();
            string standardIDS = string.Empty;
            sb.AppendLine("begin transaction");
            sb.AppendLine("declare @StandardIDs varchar(max)");
            // i serves as a flag: 1 until the first real column has written the UPDATE header, and
            // 2 afterwards, so later columns are prefixed with a comma.
            int i = 1;
            while (dic.MoveNext())
            {
                // StandardID is handled the same way as in the Hashtable Insert. It is held back
                // for rebuilding the link table rather than set as a column.
                if (dic.Key.ToString() != "StandardID")
                {
                    if (i > 1)
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        sb.AppendLine("Update Quality_QualityRecordSchedule Set");
                        i++;
                    }
                    sb.Append(QuoteColumnName(dic.Key.ToString()) + "=");
                    // Values that are empty after trimming become NULL, so "  " clears the column.
                    // Single quotes are doubled. For example, Remark "a'b" becomes
                    // [Remark]='a''b'.
                    if (!dic.Value.ToString().Trim().Equals(""))
                    {
                        sb.Append("'" + dic.Value.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sb.Append("Null");
                    }
                }
                else
                {
                    standardIDS = PublicFuction.CStrToSqlStr(dic.Value.ToString());
                }
            }
            string strSQL = String.Empty;
            // This is always true, because "begin transaction" was already appended. The real
            // choice is i > 1, which decides whether an UPDATE statement exists that needs a WHERE
            // clause.
            if (sb.Length > 0)
            {
                if (i > 1)
                    sb.AppendLine(" where ID=" + id);
                //先删除所有关联的记录
                sb.AppendLine("delete Quality_QualityRecordScheduleStandard WHERE ScheduleID=" + id);
                if (!string.IsNullOrEmpty(standardIDS))
                {
                    sb.AppendLine("set @StandardIDs ='" + standardIDS + "'");
                    sb.AppendLine("Insert into Quality_QualityRecordScheduleStandard(ScheduleID,StandardID)");
                    sb.AppendLine("select " + id + ",F1 from dbo.f_splitstr(@StandardIDs,',')");
                }
                sb.AppendLine("commit transaction");
            }
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            // The parameter order matters: @ErrMsg must stay first, because its value is read back
            // by index 0.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // Record generation for the schedule is done entirely by the procedure. Here only a
            // code of -9010 or lower is turned into a message.
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GenerateByFrequency", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            // This is the same call shape as GenerateByFrequency, but it targets the procedure
            // that generates records again for a schedule.
            pl.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GenerateByFrequencyAgain", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }



        /// <summary>
        /// 检验计划检验频率根据条件返回一个表
        /// </summary>
        /// <param name="pageSize">一个页面显示的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">order by fieldname</param>
        /// <returns></returns>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            // Size -1 sends the condition as NVarChar(max), unlike GetByQuery, which limits it to
            // 1000.
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            pl.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_GetByQuery", pl, ds);
            // The procedure must return two result sets. The second holds the total row count in
            // its first cell, and a missing set throws here.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 检验计划检验频率的删除
        /// </summary>
        /// <param name="ids">主键id</param>
        /// <returns>返回删除结果状态</returns>
        public ReturnCode Frequency_Delete(string ids)
        {
            // Removes frequency entries by a list of keys sent as NVarChar(max), with the same
            // @ErrMsg handling as Delete.
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            list.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Delete", list);
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
            }
            return rc;

        }

        /// <summary>
        /// Like Frequency_Delete, but it also passes the owning schedule ID to the DeleteForce
        /// procedure.
        /// </summary>
        public ReturnCode Frequency_DeleteForce(string ids, long scheduleid)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            list.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            list.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleid);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_DeleteForce", list);
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
            }
            return rc;

        }

        /// <summary>
        /// 检验计划频率添加部门
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="DepartmentIds">执行部门ID，以逗号,隔开的字符串</param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID, string DepartmentIds)
        {
            // DepartmentIds is one comma-separated string. The procedure adds the departments for
            // the schedule and records the current user from Ado.SystemUsers.UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", System.Data.SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@DepartmentIds", System.Data.SqlDbType.NVarChar, -1, DepartmentIds);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Add", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        public ReturnCode Frequency_Save(string saveStr)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            pl.addParameter("@SaveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordFrequency_Save", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Looks up the department of one user. The LEFT JOIN still returns a row with a null
        /// DepartmentName when the department is missing. An unknown user gives an empty table. The
        /// ReturnCode is not checked.
        /// </summary>
        public DataTable GetDepartmentInfo(long UserID)
        {
            ParameterList list = new ParameterList();
            string strsql = "SELECT b.DepartmentName,a.DepartmentID FROM dbo.System_Users a with(nolock) "
                + " LEFT JOIN dbo.System_Department b with(nolock) ON a.DepartmentID=b.DepartmentID "
                + " WHERE a.UserID=" + UserID;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strsql, null, dt);
            return dt;
        }

        #region 实体处理函数
        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so "a]b" becomes
        /// "[a]]b]" and stays one identifier.
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Asks for page index 0 with page size 1 and a filter appended as " and a.ID=…", and
        /// returns whatever rows the procedure gives for that paging.
        /// </summary>
        private DataTable Get(long id, long userID)
        {
            return this.GetByQuery(1, 0, " and a.ID=" + id, userID, "");
        }

        /// <summary>
        /// Every column read here must exist in the row, or the indexer throws. StandardNames is
        /// the only one checked first. A DBNull gives empty text, so numeric and date fields keep
        /// their defaults (0 or DateTime.MinValue), while string fields get "".
        /// </summary>
        private QualityRecordScheduleEntity ConvertEntity(DataRow dr)
        {
            QualityRecordScheduleEntity qualityRecordSchedule = new QualityRecordScheduleEntity();
            if (dr.Table.Columns.Contains("StandardNames")) qualityRecordSchedule.StandardNames = dr["StandardNames"].ToString();
            if (dr["ID"].ToString() != "")
            {
                qualityRecordSchedule.ID = Int64.Parse(dr["ID"].ToString());
            }
            // When the column is empty, StandardIDs stays null rather than "", so callers must
            // check for null.
            if (dr["StandardIDs"].ToString() != "")
            {
                qualityRecordSchedule.StandardIDs = dr["StandardIDs"].ToString();
            }

            qualityRecordSchedule.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["StartDate"].ToString() != "")
            {
                // The value is parsed back from its ToString text. Both steps use the current
                // culture, so they agree on the format.
                qualityRecordSchedule.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                qualityRecordSchedule.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["ScheduleYear"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleYear = DateTime.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                qualityRecordSchedule.ScheduleUserID = Int64.Parse(dr["ScheduleUserID"].ToString());
            }
            qualityRecordSchedule.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                qualityRecordSchedule.CheckLayer = Byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["DepartmentID"].ToString() != "")
            {
                qualityRecordSchedule.DepartmentID = Int64.Parse(dr["DepartmentID"].ToString());
            }
            qualityRecordSchedule.DepartmentName = dr["DepartmentName"].ToString();
            qualityRecordSchedule.Remark = dr["Remark"].ToString();
            if (dr["IsCreate"].ToString() != "")
            {
                qualityRecordSchedule.IsCreate = Byte.Parse(dr["IsCreate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                qualityRecordSchedule.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            qualityRecordSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                qualityRecordSchedule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualityRecordSchedule.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            qualityRecordSchedule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                qualityRecordSchedule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            qualityRecordSchedule.SchduleRule = dr["SchduleRule"].ToString();
            qualityRecordSchedule.CheckLayerName = dr["CheckLayerName"].ToString();
            return qualityRecordSchedule;
        }
        #endregion

        /// <summary>
        /// 生成检验计划主表
        /// </summary>
        /// <param name="pageSize">一个页面显示的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">order by fieldname</param>
        /// <param name="totalCount">总条数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            // Both the page rows and the total count come from a single procedure call. The userID
            // is passed so the procedure can filter by user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GetByQuery", pl, ds);
            // Tables[1] must exist with at least one row, or this line throws before the page is
            // returned.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// /实体
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, long userID, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
        }

        /// <summary>
        /// A separate count-only procedure. The count is read from the first cell of its first
        /// result set.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSchedule_GetByQueryCount", pl, ds);
            return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}
