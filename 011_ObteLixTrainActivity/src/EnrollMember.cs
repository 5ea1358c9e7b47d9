/*
 * Reads and writes enrollment records, each stored as a row in TR_Activity_EnrollMember plus a
 * link row in TR_Activity2EnrollMember that holds the activity and the intended site, date and
 * time period. The entity-based Insert and Update write both rows and then, when a participant
 * list is present, copy the enrollment's intent fields onto each participant and hand the list to
 * JoinMember.BatchSave, whose code becomes the returned code. Reads go through the private Get (a
 * joined lookup by ID) or the paging stored procedure. Comma-separated ID input for Delete and
 * Audit is first reduced to numbers by ToIdList.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using ObteLix.TrainActivity.Entity;
using ObteLix.TrainActivity.DAO;

namespace ObteLix.TrainActivity
{
    /// <summary>
    /// 报名人员
    /// </summary>
    public class EnrollMember:NSDAOBase
    {
        public EnrollMember()
        {
            // QueryByCondition reads this TableName; the other statements in the class name their
            // tables directly.
            this.TableName = "TR_Activity_EnrollMember";
        }

        #region Insert

        /// <summary>
        /// 事务型插入
        /// </summary>
        /// <param name="enrollMember">报名实体</param>
        /// <returns>插入成功返回0，否则返回-1</returns>
        public ReturnCode Insert(EnrollMemberEntity enrollMember,out long id)
        {
            #region sql语句
            // One parameter list serves both INSERT statements in the batch, so it carries the
            // link-table fields (ActivityID, intent site, date and period) as well as the member
            // fields; the creating department and user IDs come from the current session through
            // SystemUsers.
            ParameterList PList = new ParameterList();

            PList.addParameter("@MemberName", SqlDbType.NVarChar, 200,enrollMember.MemberName);
            PList.addParameter("@MemberType", SqlDbType.Int, 4,enrollMember.MemberType);
            PList.addParameter("@MemberFrom", SqlDbType.Int, 4, enrollMember.MemberFrom);
            PList.addParameter("@MemberSex", SqlDbType.Int, 4, enrollMember.MemberSex);
            PList.addParameter("@DepartmentID", SqlDbType.VarChar, 20, enrollMember.DepartmentID);
            PList.addParameter("@PhoneNumber", SqlDbType.VarChar, 100, enrollMember.PhoneNumber);
            PList.addParameter("@LiveProvinceID", SqlDbType.BigInt, 8, enrollMember.LiveProvinceID);
            PList.addParameter("@LiveCityID", SqlDbType.BigInt, 8, enrollMember.LiveCityID);            
            PList.addParameter("@LiveRemark", SqlDbType.NVarChar, 200, enrollMember.LiveRemark);
            PList.addParameter("@Remark", SqlDbType.NVarChar, 2000, enrollMember.Remark);
            PList.addParameter("@CreateDepartmentID", SqlDbType.VarChar, 20, SystemUsers.SessionDepartmentID);
            PList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);            
            PList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            PList.addParameter("@ActivityID", SqlDbType.BigInt, 8, enrollMember.ActivityID);
            PList.addParameter("@IntentSiteID", SqlDbType.BigInt, 8, enrollMember.IntentSiteID);            
            // The intended join date is sent as text from ToDateString into a VarChar(20)
            // parameter.
            PList.addParameter("@IntentJoinDate", SqlDbType.VarChar, 20, enrollMember.IntentJoinDate.ToDateString());
            PList.addParameter("@IntentJoinDateRemark", SqlDbType.NVarChar, 200, enrollMember.IntentJoinDateRemark);
            PList.addParameter("@SecondIntentSiteID", SqlDbType.BigInt, 8, enrollMember.SecondIntentSiteID);
            PList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, enrollMember.PrecinctID);
            PList.addParameter("@Phone2Number", SqlDbType.VarChar, 100, enrollMember.Phone2Number);
            PList.addParameter("@IntentTimePeroid", SqlDbType.Int, 0, enrollMember.IntentTimePeroid);
            // JoinMemberCount stores the size of the participant list; a null list counts as 0,
            // and three JoinMemberEntity items store 3.
            int joinMemberCount = 0;
            if (enrollMember.JoinMemberList != null)
            {
                joinMemberCount = enrollMember.JoinMemberList.Count;
            }
            PList.addParameter("@JoinMemberCount", SqlDbType.Int, 0, joinMemberCount);
            


            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into " + " " + "TR_Activity_EnrollMember" +
            "(MemberName,MemberType,MemberFrom,MemberSex,DepartmentID,PhoneNumber,LiveProvinceID,LiveCityID,LiveRemark,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,CreateDepartmentID,PrecinctID,Phone2Number,JoinMemberCount)");
            sbSql.AppendLine("     values(@MemberName,@MemberType,@MemberFrom,@MemberSex,@DepartmentID,@PhoneNumber,@LiveProvinceID,@LiveCityID,@LiveRemark,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID,@CreateDepartmentID,@PrecinctID,@Phone2Number,@JoinMemberCount)");

            // SCOPE_IDENTITY is read right after the member insert, so @ID holds the new member's
            // key; the link row stores it as EnrollMemberID, and the final select returns it as
            // the one-row result read below.
            sbSql.AppendLine("declare @ID bigint  select @ID=SCOPE_IDENTITY()");
            sbSql.AppendLine("Insert into " + " " + "TR_Activity2EnrollMember" +
            "(EnrollMemberID,ActivityID,IntentSiteID,SecondIntentSiteID,IntentJoinDate,IntentJoinDateRemark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,IntentTimePeroid)");
            sbSql.AppendLine("     values(@ID,@ActivityID,@IntentSiteID,@SecondIntentSiteID,@IntentJoinDate,@IntentJoinDateRemark,getdate(),@CreateUserID,getdate(),@UpdateUserID,@IntentTimePeroid)");
            sbSql.AppendLine("  select @ID as ID");
            #endregion
            
            // Success is judged by the returned row rather than by the ReturnCode: when a row
            // comes back, its first cell is the new ID and is also written to the entity;
            // otherwise id is set to 0 and the Query result is returned as is.
            DataTable tmpSer = new DataTable();
            ReturnCode sqlRV =DataSource.Query(sbSql.ToString(), PList, tmpSer);
            if (tmpSer.Rows.Count > 0)
            {
                id = tmpSer.Rows[0][0].CNullToInt64();
                enrollMember.ID = id;
                //插入参与人员
                if (enrollMember.JoinMemberList != null)
                {
                    // Every participant gets the new member ID plus the enrollment's intent site,
                    // date, period and second site before saving, so participants carry the same
                    // choices as the enrollment.
                    foreach (JoinMemberEntity item in enrollMember.JoinMemberList)
                    {
                        item.EnrollMemberID = enrollMember.ID;
                        item.IntentSiteID = enrollMember.IntentSiteID;
                        item.IntentJoinDate = enrollMember.IntentJoinDate;
                        item.IntentTimePeroid = enrollMember.IntentTimePeroid;
                        item.SecondIntentSiteID = enrollMember.SecondIntentSiteID;
                    }
                    //插入人员
                    DAO.JoinMember member = new JoinMember();
                    // When a participant list exists, the returned code is BatchSave's result,
                    // which replaces the insert's code.
                    sqlRV = member.BatchSave(enrollMember.JoinMemberList, enrollMember.ActivityID);
                }
            }
            else
            {
                id = 0;
            }
            return sqlRV;
        }

        #endregion

        #region Update
        

        #region 将实体作为参数传入
        /// <summary>
        /// 将实体作为参数传入
        /// </summary>
        /// <param name="enrollMember"></param>
        /// <returns></returns>
        public ReturnCode Update(EnrollMemberEntity enrollMember)
        {
            #region sql语句
            ParameterList PList = new ParameterList();

            PList.addParameter("@ID", SqlDbType.BigInt, 8, enrollMember.ID);
            PList.addParameter("@MemberName", SqlDbType.NVarChar, 200, enrollMember.MemberName);
            PList.addParameter("@MemberType", SqlDbType.Int, 4, enrollMember.MemberType);
            PList.addParameter("@MemberFrom", SqlDbType.Int, 4, enrollMember.MemberFrom);
            PList.addParameter("@MemberSex", SqlDbType.Int, 4, enrollMember.MemberSex);
            PList.addParameter("@DepartmentID", SqlDbType.VarChar, 20, enrollMember.DepartmentID);
            PList.addParameter("@ActivityID", SqlDbType.BigInt, 8, enrollMember.ActivityID);
            PList.addParameter("@PhoneNumber", SqlDbType.VarChar, 100, enrollMember.PhoneNumber);
            PList.addParameter("@LiveProvinceID", SqlDbType.BigInt, 8, enrollMember.LiveProvinceID);
            PList.addParameter("@LiveCityID", SqlDbType.BigInt, 8, enrollMember.LiveCityID);          
            PList.addParameter("@LiveRemark", SqlDbType.NVarChar, 200, enrollMember.LiveRemark);
            PList.addParameter("@Remark", SqlDbType.NVarChar, 2000, enrollMember.Remark);
            PList.addParameter("@IntentSiteID", SqlDbType.BigInt, 8, enrollMember.IntentSiteID);
            PList.addParameter("@IntentJoinDate", SqlDbType.VarChar, 20, enrollMember.IntentJoinDate.ToDateString());
            PList.addParameter("@IntentJoinDateRemark", SqlDbType.NVarChar, 200, enrollMember.IntentJoinDateRemark);
            PList.addParameter("@SecondIntentSiteID", SqlDbType.BigInt, 8, enrollMember.SecondIntentSiteID);
            PList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, enrollMember.PrecinctID);
            PList.addParameter("@Phone2Number", SqlDbType.VarChar, 100, enrollMember.Phone2Number);
            PList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            PList.addParameter("@IntentTimePeroid", SqlDbType.Int, 0, enrollMember.IntentTimePeroid);

            int joinMemberCount = 0;
            if (enrollMember.JoinMemberList != null)
            {
                joinMemberCount = enrollMember.JoinMemberList.Count;
            }
            PList.addParameter("@JoinMemberCount", SqlDbType.Int, 0, joinMemberCount);


            StringBuilder sbSql = new StringBuilder();
            // The three updates run in one server-side transaction; after each one, a nonzero
            // @@Error rolls back and returns, so none of the three stays applied.
            sbSql.AppendLine(" begin transaction ");
            sbSql.AppendLine("Update TR_Activity_EnrollMember set MemberName=@MemberName,MemberType=@MemberType,MemberFrom=@MemberFrom,MemberSex=@MemberSex,DepartmentID=@DepartmentID,PhoneNumber=@PhoneNumber,LiveProvinceID=@LiveProvinceID,LiveCityID=@LiveCityID,LiveRemark=@LiveRemark,Remark=@Remark,PrecinctID=@PrecinctID,Phone2Number=@Phone2Number,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID,JoinMemberCount=@JoinMemberCount");
            sbSql.AppendLine("where ID=@ID");
            sbSql.AppendLine(" if @@Error<>0  begin  rollback transaction  return  end ");
            sbSql.AppendLine(" update TR_Activity2EnrollMember set ActivityID=@ActivityID,IntentSiteID=@IntentSiteID,IntentJoinDate = @IntentJoinDate ,IntentJoinDateRemark=@IntentJoinDateRemark,SecondIntentSiteID=@SecondIntentSiteID,IntentTimePeroid=@IntentTimePeroid where  EnrollMemberID = @ID ");
            sbSql.AppendLine(" if @@Error<>0  begin  rollback transaction  return  end ");
            // Student rows are synced only where ClassID=0; students with any other ClassID keep
            // their activity and intent values.
            sbSql.AppendLine(" update TR_Activity_Student set ActivityID=@ActivityID,IntentSiteID=@IntentSiteID,IntentJoinDate = @IntentJoinDate ,SecondIntentSiteID=@SecondIntentSiteID,IntentTimePeroid=@IntentTimePeroid where  EnrollMemberID = @ID and TR_Activity_Student.ClassID=0 ");
            sbSql.AppendLine(" if @@Error<>0  begin  rollback transaction  return  end ");
            sbSql.AppendLine(" commit transaction ");
            #endregion

            ReturnCode sqlRV = DataSource.Execute(sbSql.ToString(), PList);
            
            // Participants are saved only when the batch's Code is greater than zero; otherwise
            // the Execute result is returned and the list is left unsaved. The loop copies the
            // same fields as Insert, using the existing enrollment ID.
            if (sqlRV.Code > 0)
            {
                //插入参与人员
                if (enrollMember.JoinMemberList != null)
                {
                    //插入参与人员
                    foreach (JoinMemberEntity item in enrollMember.JoinMemberList)
                    {
                        item.EnrollMemberID = enrollMember.ID;
                        item.IntentSiteID = enrollMember.IntentSiteID;
                        item.IntentJoinDate = enrollMember.IntentJoinDate;
                        item.IntentTimePeroid = enrollMember.IntentTimePeroid;
                        item.SecondIntentSiteID = enrollMember.SecondIntentSiteID;
                    }
                    //插入人员
                    DAO.JoinMember member = new JoinMember();
                    sqlRV = member.BatchSave(enrollMember.JoinMemberList, enrollMember.ActivityID);
                }
            }
            
            return sqlRV;
        }


        #endregion

        #endregion

        #region Delete
        


        /// <summary>
        /// 删除多条记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode RV = new ReturnCode();
            // ToIdList leaves only numeric values in the IN list, and this statement deletes only
            // from TR_Activity_EnrollMember.
            RV = DataSource.Execute("Delete from TR_Activity_EnrollMember where id in(" + ToIdList(ids) + ")");
            return RV;
        }

        public ReturnCode Delete(long id)
        {           
            // A single ID takes the same path, so 42 becomes "42" and then "id in(42)".
            return this.Delete(id.ToString());
        }


        /// <summary>
        /// 删除(存储过程事务处理)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="activityID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id, long activityID,long opUserID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@EnrollMemberID", SqlDbType.BigInt, 0, id);
            pList.addParameter("@ActivityID", SqlDbType.BigInt, 0,activityID);
            pList.addParameter("@OpUserID", SqlDbType.BigInt, 0, opUserID);
            
            // The stored procedure performs the deletion for the given activity and operating
            // user; its code drives the messages below.
            ReturnCode sqlRV = DataSource.RunProc("TR_Activity_EnrollMember_Delete", pList);
            // Code -1 gets a message saying the enrollment has participants with training records
            // and cannot be deleted; -2 through -5 get a generic delete-failed message. Both
            // append the code, and any other code keeps the procedure's own Summary.
            if (sqlRV.Code==-1)
            {
                //该培训记录下已存在有操作记录
                sqlRV.Summary = "该报名人员下已存在有培训记录的参训人员,不能删除,错误代码:" + sqlRV.Code;
            }
            if (sqlRV.Code == -2 || sqlRV.Code == -3 || sqlRV.Code == -4 || sqlRV.Code == -5)
            {
                sqlRV.Summary = "删除报名信息失败,错误代码:" + sqlRV.Code;
            }
            return sqlRV;
        }
               
        #endregion

        #region GetEntity
        

        public EnrollMemberEntity GetEntity(long id)
        {
            // Get returns the rows that match a.Id. With no matching row, Rows[0] throws
            // IndexOutOfRangeException, so the ID is expected to exist.
            DataTable tmpSer =this.Get(id);
            EnrollMemberEntity sourceEntity = new EnrollMemberEntity();
            sourceEntity.FillPropertyValueAuto(tmpSer.Rows[0], sourceEntity);                 
            return sourceEntity;
        }
        #endregion

        #region GetListByQuery

        /// <summary>
        /// 分页查询       
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页索引</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序依据</param>
        /// <param name="totalCount">总的记录数</param>
        /// <returns></returns>
        public List<EnrollMemberEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // queryType 0 is passed to the procedure, and totalCount comes from its second result
            // set.
            DataTable tmpSer = this.GetByQuery(pageSize, currentPage, condition, orderby, 0, out totalCount);
            List<EnrollMemberEntity> list = new NSList<EnrollMemberEntity>(tmpSer);
            return list;
        }
        #endregion

        #region 动态插入、更新


        /// <summary>
        /// 插入报名人员
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds an INSERT from the Hashtable's keys and values as literal SQL text, with no
            // parameters, and then reads the new identity.
            IDictionaryEnumerator objEnumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (objEnumerator.MoveNext())
            {
                // Spaces are removed from each key and "]" is doubled inside the brackets. Fields
                // and values are appended in the same pass, so they stay aligned whatever order
                // the Hashtable enumerates in.
                strField.Append("[" + objEnumerator.Key.ToString().CStrToSqlStr().Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string becomes Null: {MemberName:"A", Remark:""} gives
                // ([MemberName],[Remark]) values ('A',Null).
                if (!objEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + objEnumerator.Value.ToString().CStrToSqlStr() + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            // Substring drops the trailing comma from each list; an empty Hashtable builds
            // nothing, and an empty string is sent.
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into TR_Activity_EnrollMember ");
                strSql.AppendLine("(");
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }


            DataTable tmpSer = new DataTable();
            ReturnCode sqlRV = DataSource.Query(strSql.ToString(), null, tmpSer);
            // The ID comes from the "select SCOPE_IDENTITY()" row, or is 0 when no row is
            // returned.
            id = tmpSer.Rows.Count > 0 ? tmpSer.Rows[0][0].CNullToInt64() : 0;
            return sqlRV;
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator objEmu = ht.GetEnumerator();
            strSql.AppendLine("Update TR_Activity_EnrollMember Set");
            // i works as a first-pair flag: it becomes 2 after the first pair, so a comma comes
            // before each later pair. For example, {A:"x", B:""} yields Set[A]='x',[B]=Null.
            int i = 1;
            while (objEmu.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }

                strSql.Append("[" + objEmu.Key.ToString().Replace("]", "]]") + "]=");
                // The emptiness check trims the value, but non-empty values are written untrimmed,
                // with single quotes doubled.
                if (!objEmu.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + objEmu.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                // The where clause limits the update to the row with the given ID.
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode sqlRV = DataSource.Execute(strSql.ToString());
            return sqlRV;
        }
        #endregion
        #region 其他业务方法
        /// <summary>
        /// 根据查询条件查询报名人员,主要用于初始化查询界面
        /// </summary>
        /// <returns></returns>
        public NSList<EnrollMemberEntity> QueryByCondition(string condition, string orderby)
        {
            // The default order puts the most recently updated rows first; an orderby passed by
            // the caller must include its own "order by" keyword.
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " order by a.UpdateDateTime desc";
            }
            // condition is appended after "where 1=1", so it must begin with "and". It can use
            // alias a for the member table and b for the link table, and the left join keeps
            // members that have no link row.
            string strSql = "select * from " + this.TableName + " as a  left join TR_Activity2EnrollMember b on a.ID=b.EnrollMemberID where 1=1 " + condition + orderby;



            DataTable dt = new DataTable();
            // The Query return code is not checked; the list is built from whatever dt holds.
            DataSource.Query(strSql, null, dt);
            return new NSList<EnrollMemberEntity>(dt);
        }


        /// <summary>
        /// 批量审核
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Audit(string ids)
        {
            // These IDs are TR_Activity2EnrollMember row IDs, not member IDs, and they are cleaned
            // the same way as in Delete.
            ids = ToIdList(ids);
            string sql = "UPDATE TR_Activity2EnrollMember SET IsAudit=1 WHERE ID in(" + ids + ")";
            ReturnCode rv = DataSource.Execute(sql);

            #region 同步审核在培学员

            // Finds the students whose EnrollMemberID belongs to an audited link row.
            sql = @"
SELECT c.id 
FROM TR_Activity2EnrollMember a 
JOIN dbo.TR_Activity_Student c ON a.EnrollMemberID=c.EnrollMemberID
WHERE a.id IN(" + ids + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Each matching student is updated on its own through Student.UpdateState; those
            // results are not inspected, and the method returns only rv from the IsAudit update.
            foreach (DataRow dr in dt.Rows)
            {
                long sid = dr[0].CNullToInt64();
                Student me = new Student();
                me.UpdateState(sid, 1, 0, "");
            }
            #endregion
            return rv;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 获取报名人员数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // IntentSiteID, SecondIntentSiteID and ActivityID are taken from the joined site and
            // activity rows, so they come back null when the referenced row is missing, even if
            // the link row holds an ID.
            strSql.AppendLine(@"select a.*,a5.DepartmentName as DepartmentName,a12.UserName as CreateUserName,a14.UserName as UpdateUserName,
                            b.IntentJoinDate,b.IntentJoinDateRemark,
                            s.SiteName as IntentSiteName,s.ID as IntentSiteID,
                            s2.SiteName as SecondIntentSiteName,s2.ID as SecondIntentSiteID,
                            ai.ActivityName, ai.ID as ActivityID,b.IntentTimePeroid,B.IsAudit
                            from TR_Activity_EnrollMember a ");
            // Left joins keep the member row when the link, site, activity, department or user
            // rows are absent.
            strSql.AppendLine("          left join TR_Activity2EnrollMember B on a.ID=b.EnrollMemberID");
            strSql.AppendLine("          left join TR_Activity_Site s on b.IntentSiteID=s.ID");
            strSql.AppendLine("          left join TR_Activity_Site s2 on b.SecondIntentSiteID=s2.ID");
            strSql.AppendLine("          left join TR_ActivityInfo ai on ai.id = b.ActivityID");
            strSql.AppendLine("          left join System_Department a5 on a.DepartmentID=a5.DepartmentID ");
            strSql.AppendLine("          left join System_Users a12 on a.CreateUserID=a12.UserID ");
            strSql.AppendLine("          left join System_Users a14 on a.UpdateUserID=a14.UserID ");
            // id is a long, so concatenating it yields only a number.
            strSql.AppendLine("where a.Id="+id);
            
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(),null,dt);            
            return dt;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页索引</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序依据</param>
        /// <param name="totalCount">总的记录数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, int queryType, out int totalCount)
        {
            #region sql
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            // The session user and department are passed as VarChar parameters.
            pList.addParameter("@OpUserID", SqlDbType.VarChar, 100, SystemUsers.UserID);
            pList.addParameter("@OpDepartmentID", SqlDbType.VarChar, 100, SystemUsers.SessionDepartmentID);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pList.addParameter("@QueryType", SqlDbType.Int, 0, queryType);

            // The procedure returns two result sets: Tables[0] holds the rows of the requested
            // page, and Tables[1] holds the total count in its first cell.
            DataSet dt = new DataSet();
            ReturnCode sqlRV = DataSource.RunProc("TR_Activity_EnrollMember_GetByQuery", pList, dt);
            totalCount = dt.Tables[1].Rows[0][0].CNullToInt();
            #endregion
            return dt.Tables[0];
        }

        /// <summary>
        /// 只返回查询结果第一页数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,int queryType)
        {
            int totalCount = 0;
            // Passes all arguments to the private overload and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby,queryType, out totalCount);
        }

        /// <summary>
        /// 获取分页存储过程查询结果数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            #region sql
            ParameterList pList = new ParameterList();
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000,condition);
            DataSet dt = new DataSet();
            ReturnCode sqlRV = DataSource.RunProc("TR_Activity_EnrollMember_GetByQueryCount", pList, dt);
            return dt.Tables[0].Rows[0][0].CNullToInt();
            #endregion           
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为只含数字的ID串
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Example: "3, '7',abc" becomes "3,7". Null, empty or wholly non-numeric input becomes
            // "0", so the IN list is never empty.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    // Spaces and then single quotes are trimmed, and the parsed long is formatted
                    // again, so each entry is digits with an optional minus sign.
                    if (long.TryParse(item.Trim().Trim('\''), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            if (list.Count == 0)
            {
                list.Add("0");
            }
            return string.Join(",", list);
        }
        #endregion
        /// <summary>
        /// 更新报名人的意向场地
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        internal ReturnCode UpdateByStudent(EnrollMemberEntity entity)
        {
             #region sql语句
            // Changes only IntentSiteID and the update stamp on the link row for this
            // EnrollMemberID; the member table and the second site are left untouched.
            ParameterList PList = new ParameterList();

            PList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            PList.addParameter("@IntentSiteID", SqlDbType.BigInt, 8, entity.IntentSiteID);
            PList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);            

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update TR_Activity2EnrollMember set IntentSiteID=@IntentSiteID,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            sbSql.AppendLine(" where EnrollMemberID=@ID");

            #endregion

            ReturnCode sqlRV = DataSource.Execute(sbSql.ToString(), PList);
            return sqlRV;
        }
    }
}
