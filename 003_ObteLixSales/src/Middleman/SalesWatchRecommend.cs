/*
 * Stores customer visit recommendations in Sales_WatchRecommend and moves them through check
 * states. SalesWatchRecommend inserts a record, optionally already submitted. It lets the creator
 * edit a record only while it is unsubmitted or rejected, and submits it by setting Submited and
 * clearing earlier audit data. Audit records a reviewer's decision, and deletion is approved only
 * for the creator's unsubmitted records. Single-record reads share QueryByCondition, which returns
 * an unfilled entity when nothing matches; the paged search builds its own SQL with optional
 * filters and an optional per-user house permission check.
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
    /// 来访推荐
    /// </summary>
    public class SalesWatchRecommend : NSDAOBase
    {
        /// <summary>
        /// Sets the inherited TableName; the SQL in this class names Sales_WatchRecommend directly.
        /// </summary>
        public SalesWatchRecommend()
            : base()
        {
            TableName = "Sales_WatchRecommend";
        }
        #region 数据操作
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="watchRecommendEntity"></param>
        /// <param name="doSubmit">是否提交，如果提交需要把SubmitDateTime也保存</param>
        /// <returns></returns>
        public ReturnCode Add(SalesWatchRecommendEntity watchRecommendEntity,bool doSubmit)
        {
            // With doSubmit, the SubmitDateTime column, its value placeholder and its parameter
            // are appended together, so the column list, the values list and the parameters stay
            // matched. Without it, the column is left to the table. CreateDate is not written by
            // this insert.
            System.Text.StringBuilder sql = new StringBuilder();
            sql.Append("insert into Sales_WatchRecommend(CustomerName,CustomerSex,CustomerMobilePhone,HouseID,");
            sql.Append("HouseName,WatchDateTime,CreateUserID,UpdateUserID,CheckState,Remark,PayCommission");
            if (doSubmit)
            {
                sql.Append(",SubmitDateTime");
            }
            sql.Append(")");
            sql.Append("values(@CustomerName,@CustomerSex,@CustomerMobilePhone,@HouseID,");
            sql.Append("@HouseName,@WatchDateTime,@CreateUserID,@UpdateUserID,@CheckState,@Remark,@PayCommission");
            if (doSubmit)
            {
                sql.Append(",@SubmitDateTime");
            }
            sql.Append(")");
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerName", SqlDbType.NVarChar, 128, watchRecommendEntity.CustomerName);
            parameter.addParameter("@CustomerSex", SqlDbType.TinyInt, 0, watchRecommendEntity.CustomerSex);
            parameter.addParameter("@CustomerMobilePhone", SqlDbType.VarChar, 100, watchRecommendEntity.CustomerMobilePhone);
            parameter.addParameter("@HouseID", SqlDbType.BigInt, 0, watchRecommendEntity.HouseID);
            parameter.addParameter("@HouseName", SqlDbType.NVarChar, 128, watchRecommendEntity.HouseName);
            parameter.addParameter("@WatchDateTime", SqlDbType.DateTime, 0, watchRecommendEntity.WatchDateTime);
            parameter.addParameter("@CreateUserID", SqlDbType.BigInt, 0, watchRecommendEntity.CreateUserID);
            // The creator is also recorded as the first updater.
            parameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, watchRecommendEntity.CreateUserID);
            // CheckState is stored as given; Add does not derive it from doSubmit, so the caller
            // supplies the matching state.
            parameter.addParameter("@CheckState", SqlDbType.Int, 0, watchRecommendEntity.CheckState);
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 1000, watchRecommendEntity.Remark);
            parameter.addParameter("@PayCommission", SqlDbType.BigInt, 0, watchRecommendEntity.PayCommission);


            if (doSubmit)
            {
                parameter.addParameter("@SubmitDateTime", System.Data.SqlDbType.DateTime, 0, watchRecommendEntity.SubmitDateTime);
            }
            ReturnCode returncode = DataSource.Execute(sql.ToString(), parameter);
            return returncode;
        }

        
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="watchRecommendEntity"></param>
        /// <param name="doSubmit">是否提交，如果是提交需要保存一些信息（清空审核信息）</param>
        /// <returns></returns>
        public ReturnCode Update(SalesWatchRecommendEntity watchRecommendEntity, long opUserID, bool doSubmit)
        {
            // Two guards run before any write, in this order: the stored record must be UnSubmit
            // or CheckUnpassed, or Code -1 is returned; opUserID must be its creator, or Code -2
            // is returned.
            ReturnCode returncode = new ReturnCode();
            //先检查状态是否允许
            SalesWatchRecommendEntity currentEntity = Query(watchRecommendEntity.ID);
            if (currentEntity.ECheckState != ECheckState.UnSubmit && currentEntity.ECheckState != ECheckState.CheckUnpassed)
            {
                returncode.Code = -1;
                returncode.Summary = "已提交推荐信息不能修改！";
                return returncode;

            }
            if (currentEntity.CreateUserID != opUserID)
            {
                returncode.Code = -2;
                returncode.Summary = "不能修改他人的信息！";
                return returncode;
              
            }

        #region 更新SQL
            // Every set fragment ends with a comma, so the optional submit block can sit between
            // WatchDateTime and CheckState without breaking the list.
            StringBuilder sql = new StringBuilder();
            sql.Append("update Sales_WatchRecommend set ");
            sql.Append("CustomerName = @CustomerName,CustomerSex=@CustomerSex, ");
            sql.Append("CustomerMobilePhone = @CustomerMobilePhone,HouseID=@HouseID, ");
            sql.Append("HouseName = @HouseName,WatchDateTime=@WatchDateTime, ");
            // Submitting through an edit wipes the earlier audit: approval time NULL, feedback
            // empty and checker 0, the same values Submit writes.
            if (doSubmit)
            {
                sql.Append("SubmitDateTime = @SubmitDateTime,");
                sql.Append("ApprovalDataTime = @ApprovalDataTime,");
                sql.Append("CheckFeedback = @CheckFeedback,");
                sql.Append("CheckUserID = @CheckUserID,");
            }
            // CheckState comes from the entity, so the caller decides the state after the edit.
            sql.Append("CheckState=@CheckState, ");
            //更新人，更新时间（是否时间以更新的时间为准）
            sql.Append("UpdateUserID = @UpdateUserID,UpdateDate=getdate(), ");
            sql.Append("Remark = @Remark ");
            sql.Append(" where ID=@ID");
        #endregion


        #region 更新参数
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@CustomerName", SqlDbType.NVarChar, 128, watchRecommendEntity.CustomerName);
            parameter.addParameter("@CustomerSex", SqlDbType.TinyInt, 0, watchRecommendEntity.CustomerSex);
            parameter.addParameter("@CustomerMobilePhone", SqlDbType.VarChar, 128, watchRecommendEntity.CustomerMobilePhone);
            parameter.addParameter("@HouseID", SqlDbType.BigInt, 0, watchRecommendEntity.HouseID);
            // This is NVarChar here as on insert, so non-ASCII house names keep their
            // characters when they are updated.
            parameter.addParameter("@HouseName", SqlDbType.NVarChar, 128, watchRecommendEntity.HouseName);
            parameter.addParameter("@WatchDateTime", SqlDbType.DateTime, 0, watchRecommendEntity.WatchDateTime);
            if (doSubmit)
            {
                parameter.addParameter("@SubmitDateTime", SqlDbType.DateTime, 0, watchRecommendEntity.SubmitDateTime);
                parameter.addParameter("@ApprovalDataTime", SqlDbType.DateTime, 0, DBNull.Value);//清除审核信息
                parameter.addParameter("@CheckFeedback", SqlDbType.NVarChar, 2000, "");//清除审核信息
                parameter.addParameter("@CheckUserID", SqlDbType.BigInt, 0, 0);//清除审核信息
            }
            // The updater is read from the entity, not from opUserID.
            parameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, watchRecommendEntity.UpdateUserID);
            parameter.addParameter("@ID", SqlDbType.BigInt, 0, watchRecommendEntity.ID);
            parameter.addParameter("@CheckState", SqlDbType.TinyInt, 0, watchRecommendEntity.CheckState);
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 1000, watchRecommendEntity.Remark);
        #endregion
            // Only reached after both guards pass; the guard codes -1 and -2 return without
            // touching the database.
            returncode = DataSource.Execute(sql.ToString(), parameter);
            return returncode;
            

        }
        #endregion
     
        #region 查询方法
        /// <summary>
        /// Shared single-row reader. The condition is appended after "where 1=1 and", and only the
        /// first row of the result fills the entity. With no match it returns a new, unfilled
        /// entity rather than null, so callers test its ID.
        /// </summary>
        private SalesWatchRecommendEntity QueryByCondition(string condition, COSystemLib.Base.ParameterList param)
        {
            SalesWatchRecommendEntity entity = new SalesWatchRecommendEntity();
            System.Text.StringBuilder sql = new StringBuilder();
            // The CreateUserName and CheckUserName aliases match the entity's properties of the
            // same names. Left joins keep records whose users are absent or unset, such as
            // CheckUserID 0.
            sql.Append("select wr.*,uCreateUser.UserName as CreateUserName,uCheckUser.UserName as CheckUserName,uCustomerUser.UserName as CustomerUserName from Sales_WatchRecommend wr ");
            sql.Append(" left join System_Users uCreateUser on  uCreateUser.UserID=wr.CreateUserID");
            sql.Append(" left join System_Users uCheckUser on  uCheckUser.UserID=wr.CheckUserID");
            sql.Append(" left join System_Users uCustomerUser on  uCustomerUser.UserID=wr.CustomerID");
            sql.Append(" where 1=1 and ");
            if (!string.IsNullOrEmpty(condition))
            {
                sql.Append(condition);
            }
            DataTable dTable = new DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), param, dTable);
            
            // There is no order by, so when several rows match, which one comes first is up to the
            // database.
            if (dTable.Rows.Count > 0)
                entity.FillPropertyValueAuto<SalesWatchRecommendEntity>(dTable.Rows[0], entity);
            return entity;
        }
        /// <summary>
        /// Finds the area manager for the record's house by walking from house through the
        /// area-company link and area to System_Users, and returns AreaManagerID and UserName as a
        /// raw table. The table may have zero rows if any link is absent, or several if the house
        /// maps to several areas.
        /// </summary>
        public DataTable GetDefaultCustomer(long id)
        {
            string sql = "SELECT AreaManagerID,e.UserName FROM CRM_AreaInfo a JOIN dbo.CRM_Area2Company b ON a.id=b.AreaID JOIN dbo.CRM_HouseInfo c ON b.StandardNameID=c.ID JOIN Sales_WatchRecommend d ON c.ID=d.HouseID join System_Users e on a.AreaManagerID=e.UserID  WHERE d.ID=@ID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.BigInt, 0, id);
            var dt = new DataTable();
            DataSource.Query(sql, parameter, dt);

            return dt;
        }
        /// <summary>
        /// 根据ID查询
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public SalesWatchRecommendEntity Query(long id)
        {
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@ID", SqlDbType.BigInt, 0, id);


            // Reads by primary key; the wr alias ties ID to the recommendation table among the
            // joined ones.
            return QueryByCondition(" wr.ID=@ID", parameter);

        }
        
        /// <summary>
        /// 用于检查同一个楼盘是否可以报备
        /// 同一个楼盘客户手机号码不能重复提交已存在且审核状态为已通过的客户，无论是已录入还是已有客户，
        /// 除非在客户回访功能“多次推荐”为“是”时才能提交同一个楼盘且已存在该客户
        /// </summary>
        /// <param name="mobliePhone"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public SalesWatchRecommendEntity Query(string mobliePhone, long houseID)
        {
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            parameter.addParameter("@CustomerMobilePhone", SqlDbType.VarChar, 128, mobliePhone);



            // Matches an exact phone and house pair regardless of check state, and the caller
            // judges whether a match blocks a new report. Stored numbers are trimmed by the entity
            // setter, so the passed number has to be trimmed as well to match.
            return QueryByCondition(" wr.CustomerMobilePhone=@CustomerMobilePhone and wr.HouseID=@HouseID", parameter);

        }
        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="customerName"></param>
        /// <param name="customerMobilePhone"></param>
        /// <param name="houseID"></param>
        /// <param name="watchDateTimeBegin"></param>
        /// <param name="watchDateTimeEnd"></param>
        /// <param name="submitDateTimeBegin"></param>
        /// <param name="submitDateTimeEnd"></param>
        /// <param name="approvalDataTimeBegin"></param>
        /// <param name="approvalDataTimeEnd"></param>
        /// <param name="checkState">如果为多个状态，则用,分隔</param>
        /// <param name="createUserID">默认为0查询所有，否则查对应用户</param>
        /// <param name="checkUserId">默认为0查询所有，否则查找对应的审核用户</param>
        /// <param name="opUserID"></param>
        /// <param name="menuID"></param>
        /// <param name="checkRight">是否需要验权限</param>
        /// <param name="beginRow"></param>
        /// <param name="endRow"></param>
        /// <returns></returns>
        public NSList<SalesWatchRecommendEntity> Query(string customerName, string customerMobilePhone, long houseID, string watchDateTimeBegin, string watchDateTimeEnd, string submitDateTimeBegin, string submitDateTimeEnd, string approvalDataTimeBegin, string approvalDataTimeEnd, string checkState, long createUserID, long checkUserId,long opUserID,string menuID,bool checkRight, int beginRow, int endRow)
        {

            // Every filter switches itself off on a neutral value: an empty string for name, phone
            // and dates, and 0 for house, checker and creator. Name and phone match by prefix, so
            // "138" finds every number starting with 138.
            System.Text.StringBuilder sql = new StringBuilder();
            sql.Append("select wr.*,uCreateUser.UserName as CreateUserName,uCheckUser.UserName as CheckUserName,BrokerName from ");
            // With checkRight, CRM_OperatorHouse is added as a comma join, and the where clause
            // keeps only houses listed for OpUserID.
            if (checkRight)
            {
                sql.Append("CRM_OperatorHouse oh,");
            }
            sql.Append(" Sales_WatchRecommend wr ");
            sql.Append(" left join System_Users uCreateUser on  uCreateUser.UserID=wr.CreateUserID");
            sql.Append(" left join Sales_Broker on  wr.BrokerID=Sales_Broker.ID");
            sql.Append(" left join System_Users uCheckUser on  uCheckUser.UserID=wr.CheckUserID where");
            if (checkRight)
            {
                sql.Append("  wr.HouseID = oh.HouseID and oh.OperatorCode=@OpUserID and ");
            }
            sql.Append(" (CustomerName like @CustomerName+'%' or @CustomerName='')");
            sql.Append(" and (CustomerMobilePhone like @CustomerMobilePhone+'%' or @CustomerMobilePhone='')");
            // houseID 0 means any house. In that case, with checkRight, a house is also dropped if
            // it is a precinct where the operator holds only roles lacking a right on MenuID; a
            // precinct where at least one of the operator's roles has that right stays.
            sql.Append(" and (wr.HouseID = @HouseID or (@HouseID='0' ");
            if (checkRight)
                sql.Append(" and wr.HouseID not in (select PrecinctID from Sales_UserPrecinctRole where UserID = @OpUserID and RoleID not in (SELECT RoleID FROM System_RoleRight where MenuID = @MenuID) and PrecinctID not in ( select PrecinctID from Sales_UserPrecinctRole where UserID = @OpUserID  and RoleID in (SELECT RoleID FROM System_RoleRight where MenuID = @MenuID) ) ) ");
            sql.Append("))");
            // datediff by day compares calendar days only, so a begin value includes its whole day
            // and an end value keeps records up to the end of that day. A record whose date is
            // NULL fails the test unless that filter is empty.
            sql.Append(" and (datediff(day,@WatchDateTimeBegin ,WatchDateTime)>=0 or @WatchDateTimeBegin='')");
            sql.Append(" and (datediff(day,@WatchDateTimeEnd ,WatchDateTime)<=0 or @WatchDateTimeEnd='')");
            sql.Append(" and (datediff(day,@SubmitDateTimeBegin ,SubmitDateTime)>=0 or @SubmitDateTimeBegin='')");
            sql.Append(" and (datediff(day,@SubmitDateTimeEnd ,SubmitDateTime)<=0 or @SubmitDateTimeEnd='')");
            sql.Append(" and (datediff(day,@ApprovalDataTimeBegin ,ApprovalDataTime)>=0 or @ApprovalDataTimeBegin='')");
            sql.Append(" and (datediff(day,@ApprovalDataTimeEnd ,ApprovalDataTime)<=0 or @ApprovalDataTimeEnd='')");
            if (!string.IsNullOrEmpty(checkState))
            {
                // States are ORed onto a false seed, so each valid number adds one alternative;
                // empty or non-integer pieces are dropped, and only parsed integers are inlined.
                // Example: "1,,x,3" gives ( 1<>1 or CheckState=1 or CheckState=3 ), while input
                // where no piece parses gives ( 1<>1 ) and matches no row.
                sql.Append(" and ( 1<>1 ");
                string[] state = checkState.Split(new char[]{','});
                for (int i = 0; i < state.Length; i++)
			    {
                    int stateValue;
                    if (!string.IsNullOrEmpty(state[i]) && int.TryParse(state[i], out stateValue))
                    {
                        sql.Append(" or CheckState=" + stateValue);
                    }
			    }
                sql.Append(" ) ");
            }
            sql.Append(" and (CheckUserID=@CheckUserID or @CheckUserID=0) ");
            // The most recently updated records come first.
            sql.Append(" and (wr.CreateUserID=@CreateUserID or @CreateUserID=0) order by UpdateDate desc");

            ParameterList parameter = new ParameterList();

            parameter.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            parameter.addParameter("@CustomerMobilePhone", SqlDbType.VarChar, 128, customerMobilePhone);
            parameter.addParameter("@CustomerName", SqlDbType.NVarChar, 128, customerName);
            // Dates are passed as strings of up to 20 characters so the empty string can stand for
            // no filter; SQL Server converts them inside datediff.
            parameter.addParameter("@WatchDateTimeBegin", SqlDbType.VarChar, 20, watchDateTimeBegin);
            parameter.addParameter("@WatchDateTimeEnd", SqlDbType.VarChar, 20, watchDateTimeEnd);
            parameter.addParameter("@SubmitDateTimeBegin", SqlDbType.VarChar, 20, submitDateTimeBegin);
            parameter.addParameter("@SubmitDateTimeEnd", SqlDbType.VarChar, 20, submitDateTimeEnd);
            parameter.addParameter("@ApprovalDataTimeBegin", SqlDbType.VarChar, 20, approvalDataTimeBegin);
            parameter.addParameter("@ApprovalDataTimeEnd", SqlDbType.VarChar, 20, approvalDataTimeEnd);
            parameter.addParameter("@CreateUserID", SqlDbType.BigInt, 0, createUserID);
            parameter.addParameter("@CheckUserID", SqlDbType.BigInt, 0, checkUserId);

            parameter.addParameter("@OpUserID", SqlDbType.BigInt, 0, opUserID);
            parameter.addParameter("@MenuID", SqlDbType.VarChar, 50, menuID);
            DataTable dTable = new DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), parameter, dTable);

            // The full result is read here, and NSList receives the caller's beginRow and endRow
            // to pick the page.
            NSList<SalesWatchRecommendEntity> entityList = new NSList<SalesWatchRecommendEntity>(dTable, beginRow, endRow);
            return entityList;
        }

        #endregion


        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: a missing record returns -1,
        /// another owner returns -2, and any state other than UnSubmit returns -3. Success is Code
        /// 100. Unlike Update, this does not accept a rejected record.
        /// </summary>
        public override ReturnCode BeforeDeleteVerify(long id, long opUserID)
        {
            SalesWatchRecommendEntity entity = Query(id);
            ReturnCode returnCode = new ReturnCode();

            // A lookup with no match gives the unfilled entity from QueryByCondition; this test
            // rejects it when its ID is not positive.
            if (entity.ID <= 0L)
            {
                returnCode.Code = -1;
                returnCode.Summary = "对应的数据不存在,请联系管理员";
                return returnCode;
            }

           
            if ((entity.CreateUserID != opUserID))
            {
                returnCode.Code = -2;
                returnCode.Summary = "您无权删除该数据";
                return returnCode;
            }

            if (entity.ECheckState != ECheckState.UnSubmit)//如果之前未提交过才允许删除
            {
                returnCode.Code = -3;
                returnCode.Summary = "只有未提交的推荐信息才能删除";
                return returnCode;
            }

            returnCode.Code = 100;
            return returnCode;
        }

        /// <summary>
        /// 提交
        /// 只能提交自己制定的推荐
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Submit(long id, long opUserID)
        {
            // Uses the same existence and owner checks as deletion, then accepts only UnSubmit or
            // CheckUnpassed and returns -3 for any other state.
            SalesWatchRecommendEntity entity = Query(id);
            ReturnCode returnCode = new ReturnCode();

            if (entity.ID <= 0L)
            {
                returnCode.Code = -1;
                returnCode.Summary = "对应的数据不存在,请联系管理员";
                return returnCode;
            }


            if ((entity.CreateUserID != opUserID))
            {
                returnCode.Code = -2;
                returnCode.Summary = "您无权提交该推荐信息";
                return returnCode;
            }

            if (entity.ECheckState != ECheckState.UnSubmit && entity.ECheckState != ECheckState.CheckUnpassed)//只有未提交和审核未通过才允许提交
            {
                returnCode.Code = -3;
                returnCode.Summary = "提交失败,该记录状态有误";
                return returnCode;
            }
            ECheckState toState;
            //审核未通过|未提交:已提交 （清除审核数据）
            if (entity.ECheckState == ECheckState.UnSubmit)
            {
                toState = ECheckState.Submited;
                
            }
            else
            {
                toState = ECheckState.Submited;
                entity.ApprovalDataTime = DateTime.MaxValue;

                entity.CheckFeedback = "";

            }
            // The write sets CheckState to Submited and always clears ApprovalDataTime,
            // CheckFeedback and CheckUserID. SubmitDateTime takes the application clock, while
            // UpdateDate takes the database clock.
            COSystemLib.Base.ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.BigInt, 0, id);
            parameter.addParameter("@CheckState", SqlDbType.Int, 0, (int)toState);
            parameter.addParameter("@SubmitDateTime", SqlDbType.DateTime, 0, System.DateTime.Now);
            parameter.addParameter("@ApprovalDataTime", SqlDbType.DateTime, 0, DBNull.Value);
            parameter.addParameter("@CheckFeedback", SqlDbType.NVarChar, 2000, "");
            parameter.addParameter("@CheckUserID", SqlDbType.BigInt, 0, 0);

            returnCode= DataSource.Execute("update Sales_WatchRecommend set CheckState=@CheckState, ApprovalDataTime=@ApprovalDataTime, CheckFeedback=@CheckFeedback, CheckUserID=@CheckUserID,  SubmitDateTime=@SubmitDateTime, UpdateDate=getdate() where ID=@ID",parameter);
            return returnCode;
        }

        /// <summary>
        /// 获取我最近10条的推荐记录
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public NSList<SalesWatchRecommendEntity> GetMyRecentRecommend(long userID)
        {
            // Returns up to ten of the user's records, most recently updated first, with creator
            // and checker names; no row range is passed to NSList.
            COSystemLib.Base.ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable dTable = new DataTable();
            COSystemLib.DataSource.Query("select top 10 wr.*,uCreateUser.UserName as CreateUserName,uCheckUser.UserName as CheckUserName from Sales_WatchRecommend wr  left join System_Users uCreateUser on  uCreateUser.UserID=wr.CreateUserID left join System_Users uCheckUser on  uCheckUser.UserID=wr.CheckUserID where CreateUserID=@UserID order by  UpdateDate desc", parameter, dTable);
            NSList<SalesWatchRecommendEntity> entityList = new NSList<SalesWatchRecommendEntity>(dTable);
            return entityList;
        }


        /// <summary>
        /// Writes a reviewer's decision straight from the entity: CheckUserID also becomes
        /// UpdateUserID, and ApprovalDataTime and UpdateDate come from the database clock. It reads
        /// nothing first and stores whatever CheckState the entity carries.
        /// </summary>
        public ReturnCode Audit(SalesWatchRecommendEntity entity)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@CheckFeedback", SqlDbType.NVarChar, 2000, entity.CheckFeedback);
            pList.addParameter("@CheckState", SqlDbType.Int, 0, entity.CheckState);
            pList.addParameter("@CheckUserID", SqlDbType.BigInt, 0, entity.CheckUserID);

            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, entity.CheckUserID);
            pList.addParameter("@ClueID", SqlDbType.BigInt, 0, entity.ClueID);
            pList.addParameter("@PayCommission", SqlDbType.BigInt, 0, entity.PayCommission);

            pList.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            ReturnCode code=COSystemLib.DataSource.Execute("update Sales_WatchRecommend set CheckFeedback = @CheckFeedback, CheckState =@CheckState,CheckUserID =@CheckUserID,ClueID=@ClueID,PayCommission=@PayCommission, UpdateUserID=@UpdateUserID,UpdateDate=GETDATE(),ApprovalDataTime=getdate() where ID=@ID", pList);
            return code;
        }
    }

    /// <summary>
    /// 来访推荐实体
    /// </summary>
    public class SalesWatchRecommendEntity : NSEntityBase
    {
        /// <summary>
        /// Backing fields for the properties below; _checkStateName and _customerSexName stay null
        /// until first read and then cache their label.
        /// </summary>
        private long _clueID;

        private string _customerName;

        private int _customerSex;

        private string _customerSexName;

        private string _customerMobilePhone;

        private long _houseID;

        private string _houseName;

        private DateTime _watchDateTime;

        private int _checkState;

        private DateTime _submitDateTime;

        private DateTime _approvalDataTime;

        private string _checkFeedback;

        private long _createUserID;

        private DateTime _createDate;

        private long _updateUserID;

        private DateTime _updateDate;

        private string _checkStateName;

        private long _checkUserID;

        private string _checkUserName;

        private string _createUserName;

        private string _remark;
        private long _brokerID;
        private long _customerID;

        /// <summary>
        /// 注意：此属性不是对应数据库字段的
        /// </summary>
        public long ClueID
        {
            get { return _clueID; }
            set { _clueID = value; }
        }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            // Non-empty names are trimmed; null and empty values pass through unchanged.
            set { _customerName = string.IsNullOrEmpty(value) ? value : value.Trim(); }
        }
        /// <summary>
        /// 客户性别
        /// </summary>
        public int CustomerSex
        {
            get { return _customerSex; }
            set { _customerSex = value; }
        }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerMobilePhone
        {
            get { return _customerMobilePhone; }
            // Trimmed the same way, which keeps stored numbers comparable with the exact phone and
            // house lookup.
            set { _customerMobilePhone = string.IsNullOrEmpty(value) ? value : value.Trim(); }
        }
        /// <summary>
        /// 指定的楼盘ID
        /// </summary>
        public long HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
        /// <summary>
        /// 指定的楼盘名称
        /// </summary>
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        /// <summary>
        /// 提交推荐的日期
        /// </summary>
        public DateTime WatchDateTime
        {
            get { return _watchDateTime; }
            set { _watchDateTime = value; }
        }
        /// <summary>
        /// 状态，参照ECheckState
        /// </summary>
        public int CheckState
        {
            // Raw state number as stored; the ECheckState property casts it for comparisons.
            get { return _checkState; }
            set { _checkState = value; }
        }
        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime SubmitDateTime
        {
            get { return _submitDateTime; }
            set { _submitDateTime = value; }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime ApprovalDataTime
        {
            get { return _approvalDataTime; }
            set { _approvalDataTime = value; }
        }
        /// <summary>
        /// 审核反馈
        /// </summary>
        public string CheckFeedback
        {
            get { return _checkFeedback; }
            set { _checkFeedback = value; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public ECheckState ECheckState
        {
            // A plain cast of the stored integer; a value with no named member still casts and
            // falls into the default branch of CheckStateName.
            get { return (ECheckState)this._checkState; }
        }

        /// <summary>
        /// 当前状态描述(这里是用于显示所以有待提交，待审核之分)
        /// </summary>
        public string CheckStateName
        {
            get
            {
                // The label is computed on first read and then cached, so a later change to
                // CheckState keeps the old label. Submited and ReSubmited both read as awaiting
                // review, and an unknown state gives an empty string.
                if (_checkStateName == null)
                {
                    switch (ECheckState)
                    {
                        case ECheckState.Submited:
                            _checkStateName = "待审核";
                            break;
                        case ECheckState.CheckPassed:
                            _checkStateName = "审核通过";
                            break;
                        case ECheckState.CheckUnpassed:
                            _checkStateName = "审核不通过";
                            break;
                        case ECheckState.ReSubmited:
                            _checkStateName = "待审核";
                            break;
                        case ECheckState.UnSubmit:
                            _checkStateName = "待提交";
                            break;
                        default:
                            _checkStateName = "";
                            break;
                    }
                }
                return this._checkStateName;
            }
        }

        /// <summary>
        /// 性别描述
        /// </summary>
        public string CustomerSexName
        {
            get
            {
                // Cached the same way: 1 and 2 map to their two labels, and any other value maps
                // to an empty string.
                if (_customerSexName == null)
                {
                    switch (this.CustomerSex)
                    {
                        case 1:
                            _customerSexName = "男";
                            break;
                        case 2:
                            _customerSexName = "女";
                            break;
                        default:
                            _customerSexName = "";
                            break;
                    }
                }
                return this._customerSexName;
            }
        }
        /// <summary>
        /// 审核人ID
        /// </summary>
        public long CheckUserID
        {
            get { return _checkUserID; }
            set { _checkUserID = value; }
        }
        /// <summary>
        /// 与查询结合，不是表中的字段
        /// </summary>
        public string CheckUserName
        {
            // Set only inside this class; its value corresponds to the CheckUserName alias in the
            // queries.
            get { return _checkUserName; }
            private set { _checkUserName = value; }
        }
        /// <summary>
        /// 与查询结合，不是表中的字段
        /// </summary>
        public string CreateUserName
        {
            get { return _createUserName; }
            private set { _createUserName = value; }
        }
        /// <summary>
        /// 推荐备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// The paged search joins Sales_Broker on this ID to select BrokerName.
        /// </summary>
        public long BrokerID
        {
            get { return _brokerID; }
            set { _brokerID = value; }
        }

        public long CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
        private int _PayCommision;
        public int PayCommission
        {
            get => _PayCommision;
            set => _PayCommision = value;
        }
        private string _BrokerName;
        /// <summary>
        /// Only the paged search selects BrokerName; the other queries do not.
        /// </summary>
        public string BrokerName
        {
            get => _BrokerName;
            set => _BrokerName = value;
        }

    }
}
