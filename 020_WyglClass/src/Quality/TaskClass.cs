/*
 * Reads and writes quality tasks in the Quality_Task table and carries each task's data in a
 * TaskEntity. Writes go through COSystemLib.DataSource, as parameterized SQL for the typed Insert
 * and Update and as composed SQL text for the Hashtable variants, file linking, deletes and
 * hand-over. Lists of IDs arrive as comma-separated strings and pass through SafeIds before they
 * are placed in an IN clause. Reads either fetch one task with its user, house, department, step
 * and parameter names joined in, or page through the Quality_Task_GetByQuery procedure; both feed
 * ConvertEntity to build entities.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace WyglClass.Quality
{
    /// <summary>
    /// Plain data holder for one task row. Besides the stored columns it carries display values
    /// (user, house and department names, status and source labels, step name and date) that only
    /// the read queries fill in.
    /// </summary>
    public class TaskEntity
	{
		private long _ID ;
		private string _TaskCode ;
		private string _TaskName ;
		private string _TaskContent ;
		private byte _TaskStatus ;
        private byte _TaskKind;
		private long _FollowUserID ;
		/// <summary>
		/// The *UserName fields, like HouseName and DepartmentName, are never written back by
		/// Insert or Update; they are filled from joins when a task is read.
		/// </summary>
		private string _FollowUserName ;
		private DateTime _StartDate ;
		private DateTime _EndDate ;
		private long _SendUserID ;
		private string _SendUserName ;
		private DateTime _SendDate;
		private long _CreateUserID ;
		private string _CreateUserName ;
		private DateTime _CreateDate ;
		private long _UpdateUserID ;
		private string _UpdateUserName ;
		private DateTime _UpdateDate ;
        /// <summary>
        /// StepName and OpDate come from the joined Quality_TaskStep row in Get, so they stay empty
        /// or default when a task has no step.
        /// </summary>
        private string _StepName;
        private long _TaskLayer ;
        private string _TaskLayerName;
        private string _FileID;
        private DateTime _OpDate;
        private long _HouseID;
        private string _HouseName;
        private long _DepartmentID;
        private string _DepartmentName;
        /// <summary>
        /// TaskStatusName and TaskSourceName are computed labels from Get's SELECT, not stored
        /// columns.
        /// </summary>
        private string _TaskStatusName;
        private byte _TaskSource;
        private string _TaskSourceName;
        private int _ClassType;
        private string _ClassTypeName;

		/// <summary>
		/// Used by ConvertEntity, which then sets each property it finds in the row.
		/// </summary>
		public TaskEntity()
		{
		}
		/// <summary>
		/// Sets 27 of the fields; TaskLayerName, ClassType, ClassTypeName, OpDate, TaskStatusName
		/// and TaskSourceName keep their defaults (null, 0 or DateTime.MinValue) until set through
		/// their properties.
		/// </summary>
		public TaskEntity(long iD,string taskCode,string taskName,string taskContent,byte taskStatus,byte taskSource,byte taskKind,long followUserID,string followUserName,DateTime startDate,DateTime endDate,long sendUserID,string sendUserName,DateTime sendDate,long createUserID,string createUserName,DateTime createDate,long updateUserID,string updateUserName,DateTime updateDate,string StepName,long TaskLayer,string FileID,long houseID,string houseName,long departmentID,string departmentName)
		{
			_ID=iD;
			_TaskCode=taskCode;
			_TaskName=taskName;
			_TaskContent=taskContent;
			_TaskStatus=taskStatus;
            _TaskSource = taskSource;
            _TaskKind=taskKind;
			_FollowUserID=followUserID;
			_FollowUserName=followUserName;
			_StartDate=startDate;
			_EndDate=endDate;
			_SendUserID=sendUserID;
			_SendUserName=sendUserName;
			_SendDate=sendDate;
			_CreateUserID=createUserID;
			_CreateUserName=createUserName;
			_CreateDate=createDate;
			_UpdateUserID=updateUserID;
			_UpdateUserName=updateUserName;
			_UpdateDate=updateDate;
            _StepName=StepName;
            _TaskLayer=TaskLayer;
            _FileID = FileID;
            _HouseID = houseID;
            _HouseName = houseName;
            _DepartmentID = departmentID;
            _DepartmentName = departmentName;
        }


		public long ID
		{
			get{ return _ID;}
			set{ _ID=value;}
		}

		
		public string TaskCode
		{
			get{ return _TaskCode;}
			set{ _TaskCode=value;}
		}

		
		public string TaskName
		{
			get{ return _TaskName;}
			set{ _TaskName=value;}
		}

		
		public string TaskContent
		{
			get{ return _TaskContent;}
			set{ _TaskContent=value;}
		}

		
		/// <summary>
		/// Get labels status 1 and 2 with their own names and every other value with a third label;
		/// Delete refuses to remove any task whose status is above 0.
		/// </summary>
		public byte TaskStatus
		{
			get{ return _TaskStatus;}
			set{ _TaskStatus=value;}
		}

        public byte TaskSource
        {
            get { return _TaskSource; }
            set { _TaskSource = value; }
        }

        public byte TaskKind
        {
            get { return _TaskKind; }
            set { _TaskKind = value; }
        }

        public long FollowUserID
		{
			get{ return _FollowUserID;}
			set{ _FollowUserID=value;}
		}

		
		public string FollowUserName
		{
			get{ return _FollowUserName;}
			set{ _FollowUserName=value;}
		}

		
		public DateTime StartDate
		{
			get{ return _StartDate;}
			set{ _StartDate=value;}
		}

		
		public DateTime EndDate
		{
			get{ return _EndDate;}
			set{ _EndDate=value;}
		}

		
		public long SendUserID
		{
			get{ return _SendUserID;}
			set{ _SendUserID=value;}
		}

		
		public string SendUserName
		{
			get{ return _SendUserName;}
			set{ _SendUserName=value;}
		}

		
		public DateTime SendDate
		{
			get{ return _SendDate;}
			set{ _SendDate=value;}
		}

		
		public long CreateUserID
		{
			get{ return _CreateUserID;}
			set{ _CreateUserID=value;}
		}

		
		public string CreateUserName
		{
			get{ return _CreateUserName;}
			set{ _CreateUserName=value;}
		}

		
		public DateTime CreateDate
		{
			get{ return _CreateDate;}
			set{ _CreateDate=value;}
		}

		
		public long UpdateUserID
		{
			get{ return _UpdateUserID;}
			set{ _UpdateUserID=value;}
		}

		
		public string UpdateUserName
		{
			get{ return _UpdateUserName;}
			set{ _UpdateUserName=value;}
		}

		
		public DateTime UpdateDate
		{
			get{ return _UpdateDate;}
			set{ _UpdateDate=value;}
		}
        public string StepName
        {
            get { return _StepName; }
            set { _StepName = value; }
        }

        public long TaskLayer
        {
            get { return _TaskLayer; }
            set { _TaskLayer = value; }
        }

        public string TaskLayerName
        {
            get { return _TaskLayerName; }
            set { _TaskLayerName = value; }
        }

        public int ClassType
        {
            get { return _ClassType; }
            set { _ClassType = value; }
        }

        public string ClassTypeName
        {
            get { return _ClassTypeName; }
            set { _ClassTypeName = value; }
        }

        public string FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        public string TaskStatusName
        {
            get { return _TaskStatusName; }
            set { _TaskStatusName = value; }
        }

        public string TaskSourceName
        {
            get { return _TaskSourceName; }
            set { _TaskSourceName = value; }
        }
    }

    /// <summary>
    /// Data access for tasks; it keeps no state between calls, so one instance can serve any number
    /// of calls.
    /// </summary>
    public class Task
    {

        /// <summary>
        /// Gives a task a fresh file group: a new FileID is fetched from System_File_GetFileID,
        /// stored on the task, and every System_File row listed in fileid is copied under that new
        /// ID. For example, fileid "10,11" gives two new System_File rows that share one new
        /// FileID, both stamped with the current server time.
        /// </summary>
        public COSystemLib.Base.ReturnCode InsertTaskFile(string fileid, long id)
        {
            StringBuilder strSql = new StringBuilder();
            // @FileID is declared in this text and used by the insert appended below, so both
            // statements must stay in one batch and run in one Execute call.
            strSql.AppendLine(@" declare @FileID bigint
                             exec System_File_GetFileID @FileID=@FileID output 
                             update Quality_Task set FileID=@FileID where ID=" + id.ToString());             
            // The source rows are copied, not moved; the rows under the old IDs remain.
            // Non-numeric entries in fileid are dropped by SafeIds.
            strSql.AppendLine(@" insert into System_File(FileID,SavePath,FileName,URL,DateTime,FileSize,CreateUserID,OSS,BucketName,Endpoint)
                             select @FileID,SavePath,FileName,URL,GETDATE(),FileSize,CreateUserID,OSS,BucketName,Endpoint from System_File with(nolock) where FileID in(" + SafeIds(fileid) + ")");   
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Execute(strSql.ToString());
            return rCode;
        }
        /// <summary>
		/// 增加一条数据
		/// </summary>
        public COSystemLib.Base.ReturnCode Insert(TaskEntity task, out long id)
        {
            // Inserts the typed fields as parameters; the name and label fields of the entity are
            // not stored, and UpdateUserID and UpdateDate are not written here.
            COSystemLib.Base.ParameterList ParaList = new COSystemLib.Base.ParameterList();
            ParaList.addParameter("@TaskCode", SqlDbType.VarChar, 50, task.TaskCode);
            ParaList.addParameter("@TaskName", SqlDbType.NVarChar, 100, task.TaskName);
            ParaList.addParameter("@TaskContent", SqlDbType.NVarChar, 500, task.TaskContent);
            ParaList.addParameter("@TaskStatus", SqlDbType.TinyInt, 1, task.TaskStatus);
            ParaList.addParameter("@TaskKind", SqlDbType.TinyInt, 1, task.TaskKind);
            ParaList.addParameter("@FollowUserID", SqlDbType.BigInt, 8, task.FollowUserID);
            ParaList.addParameter("@StartDate", SqlDbType.DateTime, 8, task.StartDate);
            ParaList.addParameter("@EndDate", SqlDbType.DateTime, 8, task.EndDate);
            ParaList.addParameter("@SendUserID", SqlDbType.BigInt, 8, task.SendUserID);
            ParaList.addParameter("@SendDate", SqlDbType.DateTime, 8, task.SendDate);
            ParaList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, task.CreateUserID);
            ParaList.addParameter("@CreateDate", SqlDbType.DateTime, 8, task.CreateDate);
            ParaList.addParameter("@TaskLayer", SqlDbType.TinyInt, 8, task.TaskLayer);
            ParaList.addParameter("@ClassType", SqlDbType.Int, 8, task.ClassType);
            ParaList.addParameter("@FileID", SqlDbType.NVarChar, 500, task.FileID);
            ParaList.addParameter("@HouseID", SqlDbType.BigInt, 8, task.HouseID);
            ParaList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, task.DepartmentID);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(@"Insert into  Quality_Task(TaskCode,TaskName,TaskContent,TaskStatus,TaskKind,FollowUserID,StartDate,EndDate,SendUserID,SendDate,CreateUserID,CreateDate,TaskLayer,ClassType,FileID,HouseID,DepartmentID)");
            strSql.AppendLine("     values(@TaskCode,@TaskName,@TaskContent,@TaskStatus,@TaskKind,@FollowUserID,@StartDate,@EndDate,@SendUserID,@SendDate,@CreateUserID,@CreateDate,@TaskLayer,@ClassType,@FileID,@HouseID,@DepartmentID)");
            // SCOPE_IDENTITY returns the identity created by the insert in this same batch, which
            // becomes the out id.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Query(strSql.ToString(), ParaList, dt);
            // If the query gives back no row, id is reported as 0, and the caller has to check
            // rCode to know whether the insert failed.
            if (dt.Rows.Count > 0)
            {
                id = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rCode;
        }

        /// <summary>
		/// 更新一条数据
		/// </summary>
		public COSystemLib.Base.ReturnCode Update(TaskEntity task)
		{
            // Overwrites every listed column of the task with the entity's values, so fields left
            // unset on the entity overwrite stored values with defaults. CreateUserID, CreateDate
            // and FileID are not in the SET list and keep their stored values.
            COSystemLib.Base.ParameterList ParaList = new COSystemLib.Base.ParameterList();
            ParaList.addParameter("@ID", SqlDbType.BigInt, 8, task.ID);
            ParaList.addParameter("@TaskCode", SqlDbType.VarChar, 50, task.TaskCode);
            ParaList.addParameter("@TaskName", SqlDbType.NVarChar, 100, task.TaskName);
            ParaList.addParameter("@TaskContent", SqlDbType.NVarChar, 500, task.TaskContent);
            ParaList.addParameter("@TaskStatus", SqlDbType.TinyInt, 1, task.TaskStatus);
            ParaList.addParameter("@TaskKind", SqlDbType.TinyInt, 1, task.TaskKind);
            ParaList.addParameter("@FollowUserID", SqlDbType.BigInt, 8, task.FollowUserID);
            ParaList.addParameter("@StartDate", SqlDbType.DateTime, 8, task.StartDate);
            ParaList.addParameter("@EndDate", SqlDbType.DateTime, 8, task.EndDate);
            ParaList.addParameter("@SendUserID", SqlDbType.BigInt, 8, task.SendUserID);
            ParaList.addParameter("@SendDate", SqlDbType.DateTime, 8, task.SendDate);
            ParaList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, task.UpdateUserID);
            ParaList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, task.UpdateDate);
            ParaList.addParameter("@TaskLayer", SqlDbType.TinyInt, 8, task.TaskLayer);
            ParaList.addParameter("@ClassType", SqlDbType.Int, 8, task.ClassType);
            ParaList.addParameter("@HouseID", SqlDbType.BigInt, 8, task.HouseID);
            ParaList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, task.DepartmentID);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(@"Update Quality_Task set TaskCode=@TaskCode,TaskName=@TaskName,TaskContent=@TaskContent,TaskStatus=@TaskStatus,TaskKind=@TaskKind,FollowUserID=@FollowUserID,StartDate=@StartDate,EndDate=@EndDate,SendUserID=@SendUserID,SendDate=@SendDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,TaskLayer=@TaskLayer,ClassType=@ClassType,HouseID=@HouseID,DepartmentID=@DepartmentID");
            strSql.AppendLine("where ID=@ID");
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Execute(strSql.ToString(), ParaList);

            return rCode;
		}

        /// <summary>
        /// 删除数据
        /// </summary>
        public COSystemLib.Base.ReturnCode Delete(string ids)
        {
            // Deletes tasks only while nothing has started: a step with StepStatus above 0 or a
            // task with TaskStatus above 0 stops the whole call with Code -1 and a message, and
            // nothing is changed.
            COSystemLib.Base.ReturnCode rCode = new COSystemLib.Base.ReturnCode();
            // Reduces ids to plain numbers, for example "5, '6',x" becomes "5,6", because the list
            // is concatenated straight into the SQL below.
            ids = SafeIds(ids);

            //检查关联步骤状态是否变更，如果变更则不允许删除
            string strSql = "select count(1) from Quality_TaskStep with(nolock) where StepStatus>0 and TaskID in (" + ids + ")";
            // First guard: counts started steps of the given tasks; any count above 0 ends the
            // call here.
            System.Data.DataSet ds = new System.Data.DataSet();
            COSystemLib.DataSource.Query(strSql, ds);
            int i = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (i > 0)
            {
                rCode.Code = -1;
                rCode.Message = "要删除的关联任务步骤状态已变更，不允许删除";
                return rCode;
            }
            // Second guard: counts tasks that have left status 0.
            strSql = "select count(1) from Quality_Task with(nolock) where TaskStatus>0 and ID in (" + ids + ")";
            System.Data.DataSet ds1 = new System.Data.DataSet();
            COSystemLib.DataSource.Query(strSql, ds1);
            int n = COSystemLib.Base.PublicFuction.CNullToInt(ds1.Tables[0].Rows[0][0]);
            if (n > 0)
            {
                rCode.Code = -1;
                rCode.Message = "要删除的任务状态已变更，不允许删除";
                return rCode;
            }

            // One batch in dependent order: plans pointing at the tasks are unlinked (IsImprove
            // and TaskID set to 0), then the tasks' steps are deleted, then the tasks themselves.
            rCode = COSystemLib.DataSource.Execute("update Quality_QualityPlan set IsImprove=0,TaskID=0 where TaskID in(" + ids + ");Delete from Quality_TaskStep where TaskID in(" + ids + ");Delete from Quality_Task where id in(" + ids + ");");
            return rCode;
        }

        /// <summary>
        /// 强制删除 - 删除有记录的记录
        /// </summary>
        public COSystemLib.Base.ReturnCode ForceDelete(string ids)
        {
            // Skips the status checks of Delete and keeps the task rows: the tasks are only marked
            // with Flag=1, while linked quality plans are unlinked just as in Delete. Their steps
            // are left in place.
            COSystemLib.Base.ReturnCode rCode = new COSystemLib.Base.ReturnCode();
            ids = SafeIds(ids);

            rCode = COSystemLib.DataSource.Execute("update Quality_QualityPlan set IsImprove=0,TaskID=0 where TaskID in(" + ids + ");update Quality_Task set Flag=1 where id in(" + ids + ");");
            return rCode;
        }

        /// <summary>
		/// 删除一条数据
		/// </summary>
		public COSystemLib.Base.ReturnCode Delete(long id)
		{
			// Single-ID form of Delete, with the same guards and the same return codes.
			return Delete(id.ToString());
		}

        /// <summary>
        /// 任务派发
        /// </summary>
        public COSystemLib.Base.ReturnCode TransferTo(string ids, int type, long ToUserID)
        {
            // Reassigns Quality_MobileAudit records to ToUserID and stamps TransferDate with the
            // server time.
            COSystemLib.Base.ParameterList ParaList = new COSystemLib.Base.ParameterList();
            ParaList.addParameter("@ids", SqlDbType.VarChar, 800, ids);
            ParaList.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
            StringBuilder strSql = new StringBuilder();
            // type 1 moves the audit user; any other value moves the correction user. In an
            // UPDATE, SQL Server reads right-hand columns from the row before the change, so the
            // Old* column gets the previous holder.
            if (type == 1)
            {
                strSql.AppendLine(@"Update Quality_MobileAudit set OldAuditUserID=AuditUserID,AuditUserID=@ToUserID,TransferDate=GETDATE()");
            }
            else
            {
                strSql.AppendLine(@"Update Quality_MobileAudit set OldCorrectionUserID=CorrectionUserID,CorrectionUserID=@ToUserID,TransferDate=GETDATE()");
            }
            // Only the numeric entries of ids are used in the filter.
            strSql.AppendLine("where ID in (" + SafeIds(ids) + ")");
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Execute(strSql.ToString(), ParaList);
            return rCode;
        }

        /// <summary>
        /// 任务派发
        /// </summary>
        public COSystemLib.Base.ReturnCode TaskTransferTo(string ids, long ToUserID)
        {
            // Hands each task in ids to ToUserID by running Quality_Task_Assign_PDA once per ID,
            // with the current system user as sender, then sums up the outcomes in a new
            // ReturnCode.
            COSystemLib.Base.ReturnCode rCode = null;
            COSystemLib.Base.ParameterList p = null;
            int num = 0;
            StringBuilder strSql = new StringBuilder();
            // Unlike the other list methods, entries are not filtered: long.Parse throws on any
            // entry that is not a number, including an empty entry from a trailing comma.
            string[] ss = ids.Split(',');
            foreach (string s in ss)
            {
                p = new COSystemLib.Base.ParameterList();
                p.addParameter("@ID", SqlDbType.BigInt, 8, long.Parse(s));
                p.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
                p.addParameter("@FromUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
                p.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
                rCode = COSystemLib.DataSource.RunProc("Quality_Task_Assign_PDA", p);
                // A procedure code of -9010 or lower counts as a failed hand-over; any other code
                // counts as a success.
                if (rCode.Code <= -9010)
                {
                    num++;
                }
            }

            // The summary replaces the last procedure result. With 3 IDs and 1 failure, num is 1,
            // so Code is 2 and the text reports 2 successes; 3 failures give Code -1; 0 failures
            // give Code 1.
            rCode = new COSystemLib.Base.ReturnCode();
            if (num == ss.Length)
            {
                rCode.Code = -1;
                rCode.Summary = "交接失败，失败原因：①所指派的任务可能已完成②不能指派给自己！";
            }
            else if (num == 0)
            {
                rCode.Code = 1;
                rCode.Summary = "交接成功！";
            }
            else
            {
                rCode.Code = 2;
                rCode.Summary = "共" + (ss.Length - num).ToString() + "条交接成功，失败原因：①所指派的任务可能已完成②不能指派给自己！";
            }
            return rCode;
        }


        /// <summary>
        /// 返回Entity
        /// <summary>
        public TaskEntity GetEntity(long id)
        {
            // Returns null when no task has this id. Because Get joins steps and plans, one task
            // can come back as several rows, and only the first row is converted.
            DataTable dt = Get(id);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        /// 查询多条数据
        /// </summary>
        public List<TaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same paging as GetDTByQuery, with each row turned into a TaskEntity through
            // ConvertEntity; an empty page gives an empty list.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TaskEntity> list = new List<TaskEntity>();
            TaskEntity model;
            foreach (DataRow dr in dt.Rows)
            {
                model = ConvertEntity(dr);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
		/// 增加一条数据，传一个hashtable用于自由增加字段
		/// </summary>
		public COSystemLib.Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            // Inserts a task from a column-to-value table, where each key is a column name and
            // each value becomes a quoted literal. Keys and values are appended in the same pass,
            // so the column list and the value list stay paired whatever order the Hashtable
            // yields.
            IDictionaryEnumerator _Enum = ht.GetEnumerator();

            StringBuilder strSql = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            while (_Enum.MoveNext())
            {
                // Column names are stripped of spaces, passed through CStrToSqlStr and wrapped in
                // brackets with any ']' doubled, so a key like "Task Name" becomes [TaskName].
                sb1.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(_Enum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string value is written as SQL Null instead of ''; for example
                // {TaskName:"A", FileID:""} gives ([TaskName],[FileID]) values ('A',Null).
                if (!_Enum.Value.ToString().Equals(""))
                {
                    sb2.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(_Enum.Value.ToString()) + "',");
                }
                else
                {
                    sb2.Append("Null,");
                }
            }
            // Each list ends with a comma, which the Substring calls cut off before the lists go
            // into the statement.
            if (sb1.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_Task ");
                strSql.AppendLine("(");
                strSql.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(sb2.ToString().Substring(0, sb2.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            // The new identity from SCOPE_IDENTITY is read from the first cell of the result.
            id = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rCode;
        }

        /// <summary>
        /// 更新一条数据，使用一个hashtable
        /// </summary>
        public COSystemLib.Base.ReturnCode Update(Hashtable ht, long id)
        {
            // Updates the columns named by the Hashtable keys on the task with this id; values go
            // in as quoted literals with single quotes doubled.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator _Enum = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_Task Set");
            // i only marks the first pair: the first pair gets no comma and i becomes 2, and every
            // later pair is preceded by a comma.
            int i = 1;
            while (_Enum.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + _Enum.Key.ToString().Replace("]", "]]") + "]=");
                // Whitespace-only values count as empty here and are written as Null, while other
                // values keep their spaces; for example {TaskName:"  "} gives [TaskName]=Null.
                if (!_Enum.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + _Enum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strWhere = string.Empty;
            if (strSql.Length > 0)
            {
                // The id is a long, so its text is only digits and a possible sign.
                strSql.AppendLine(" where ID=" + id);
            }
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.Execute(strSql.ToString());
            return rCode;
        }



        /// <summary>
        /// 返回一个任务Code
        /// <summary>
        public string GetTaskCode()
        {
            // Asks System_GetSystemCode for the next code of a fixed code type and returns it as
            // TaskCode.
            string strSql = "declare @systemCode varchar(20) exec System_GetSystemCode '30550310', @systemCode output select @systemCode as TaskCode";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            // Returns an empty string when the procedure gives back no row.
            if (dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["TaskCode"]);
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// 返回DataTable
        /// <summary>
        public DataTable GetDTByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging entry point that returns the raw page of Quality_Task_GetByQuery instead of
            // entities, with the total row count in totalCount.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        /// <summary>
        /// 查询（有联表且有关联取村名被修改过的字段）
        /// </summary>
        private DataTable Get(long id)
        {
            // Loads one task with display values joined in: user names for the follow, send,
            // create and update users, step name and date, house and department names, and
            // parameter names for TaskLayer and ClassType.
            StringBuilder strSql = new StringBuilder();
            // The status label comes from TaskStatus, and TaskSourceName depends only on whether
            // any Quality_QualityPlan row points at the task. Every join is a left join, so
            // missing lookups give NULL columns instead of dropping the task.
            strSql.AppendLine(@"select a.*,a6.UserName as FollowUserName,a9.UserName as SendUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName, 
b.StepName,b.OpDate,c.HouseName,d.DepartmentName,case when a.TaskStatus=1 then '跟进中' when a.TaskStatus=2 then '已完成' else '未处理' end TaskStatusName, 
case when isnull(q.ID,0)=0 then '新增任务' else '检查点任务' end TaskSourceName,a20.ParamValueName as TaskLayerName,a21.ParamValueName as ClassTypeName 
from Quality_Task a with(nolock) 
          left join System_Users a6 with(nolock) on a.FollowUserID=a6.UserID 
          left join System_Users a9 with(nolock) on a.SendUserID=a9.UserID 
          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID 
          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID 
          left join System_ParamValue a20 WITH(NOLOCK) on a.TaskLayer=a20.ParamValueID and a20.ParamTypeID='30551565' 
          left join System_ParamValue a21 WITH(NOLOCK) on a.ClassType=a21.ParamValueID and a21.ParamTypeID='30550615' 
          left join Crm_HouseInfo c with(nolock) on a.HouseID=c.ID 
          left join Quality_TaskStep b with(nolock) on a.ID=b.TaskID 
          left join System_Department d with(nolock) on d.DepartmentID=a.DepartmentID
          left join Quality_QualityPlan q with(nolock) on q.TaskID=a.ID ");
            // id is a long, so appending it keeps the filter numeric.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// Builds an entity from a row of either Get or the paging procedure. Every column read
        /// here except StepName must exist in the row's table, since the DataRow indexer throws for
        /// a missing column.
        /// </summary>
        private TaskEntity ConvertEntity(DataRow dr)
        {
            TaskEntity model = new TaskEntity();
            // A database NULL arrives as DBNull, whose ToString is "", so each empty check leaves
            // the property at its default instead of parsing.
            if (dr["ID"].ToString() != "")
                model.ID = long.Parse(dr["ID"].ToString());
            model.TaskCode = dr["TaskCode"].ToString();
            model.TaskName = dr["TaskName"].ToString();
            model.TaskContent = dr["TaskContent"].ToString();
            if (dr["TaskStatus"].ToString() != "")
                model.TaskStatus = byte.Parse(dr["TaskStatus"].ToString());
            if (dr["TaskSource"].ToString() != "")
                model.TaskSource = byte.Parse(dr["TaskSource"].ToString());
            if (dr["TaskKind"].ToString() != "")
                model.TaskKind = byte.Parse(dr["TaskKind"].ToString());
            if (dr["FollowUserID"].ToString() != "")
                model.FollowUserID = long.Parse(dr["FollowUserID"].ToString());
            model.FollowUserName = dr["FollowUserName"].ToString();
            if (dr["StartDate"].ToString() != "")
                model.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            if (dr["EndDate"].ToString() != "")
                model.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            if (dr["SendUserID"].ToString() != "")
                model.SendUserID = long.Parse(dr["SendUserID"].ToString());
            model.SendUserName = dr["SendUserName"].ToString();
            if (dr["SendDate"].ToString() != "")
                model.SendDate = DateTime.Parse(dr["SendDate"].ToString());
            if (dr["CreateUserID"].ToString() != "")
                model.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            model.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
                model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["UpdateUserID"].ToString() != "")
                model.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            model.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
                model.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            // StepName is the only column whose presence is checked, so rows without it still
            // convert.
            if (dr.Table.Columns.Contains("StepName") && dr["StepName"].ToString() != "")
                model.StepName = dr["StepName"].ToString();
            if (dr["TaskLayer"].ToString() != "")
                model.TaskLayer = long.Parse(dr["TaskLayer"].ToString());
            if (dr["TaskLayerName"].ToString() != "")
                model.TaskLayerName = dr["TaskLayerName"].ToString();
            if (dr["ClassType"].ToString() != "")
                model.ClassType = int.Parse(dr["ClassType"].ToString());
            if (dr["ClassTypeName"].ToString() != "")
                model.ClassTypeName = dr["ClassTypeName"].ToString();
            if (dr["FileID"] != null && dr["FileID"].ToString() != "")
                model.FileID = dr["FileID"].ToString();
            if (dr["OpDate"].ToString() != "")
                model.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            // A DataRow cell holds DBNull, not null, for a database NULL, so these checks pass for
            // every existing column and the value is always handed to the CNullTo helpers.
            if (dr["HouseID"] != null)
                model.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HouseID"]);
            if (dr["HouseName"] != null)
                model.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dr["HouseName"]);
            if (dr["DepartmentID"] != null)
                model.DepartmentID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["DepartmentID"]);
            if (dr["DepartmentName"] != null)
                model.DepartmentName = COSystemLib.Base.PublicFuction.CNullToStr(dr["DepartmentName"]);
            if (dr["TaskStatusName"] != null)
                model.TaskStatusName = COSystemLib.Base.PublicFuction.CNullToStr(dr["TaskStatusName"]);
            if (dr["TaskSourceName"] != null)
                model.TaskSourceName = COSystemLib.Base.PublicFuction.CNullToStr(dr["TaskSourceName"]);

            return model;
        }

        /// <summary>
        /// 分页,带参数totalCount
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Runs Quality_Task_GetByQuery with the page number, page size, filter text and sort
            // text. The first result table is the page of rows and the second holds the total
            // count.
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Size -1 makes the condition an NVARCHAR(MAX) parameter, so long filter texts are not
            // cut off here.
            paraList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paraList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.RunProc("Quality_Task_GetByQuery", paraList, ds);
            // totalCount is read from the first cell of the second result table.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 分页
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same query with the total count thrown away.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// 返回数量
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            // Counts matching tasks through Quality_Task_GetByQueryCount; here the condition
            // parameter is limited to 1000 characters.
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rCode = COSystemLib.DataSource.RunProc("Quality_Task_GetByQueryCount", paraList, ds);
            return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 过滤ID串，只保留数字ID
        /// </summary>
        private static string SafeIds(string ids)
        {
            // Returns the list reduced to entries that parse as 64-bit integers, trimmed of spaces
            // and single quotes and rewritten in canonical form. For example, " 12,'007',abc"
            // gives "12,7"; null or a list with no numbers gives an empty string.
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string s in ids.Split(','))
                {
                    long v;
                    if (long.TryParse(s.Trim().Trim('\''), out v))
                        list.Add(v.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
