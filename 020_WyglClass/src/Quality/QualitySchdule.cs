/*
 * Reads and writes quality check schedule rows in Quality_QualitySchdule through DataSource,
 * either from a QualitySchduleEntity or from a Hashtable of column names and values. Inserting an
 * entity goes through a stored procedure that returns the new id. Updates, deletes and the status
 * change build SQL text directly, and every method that takes a comma list of ids passes it
 * through ToSafeIdList first, except GenerateTask. Deletes clear rows in related tables keyed by
 * SchduleID before the schedules. Reads come back as DataTables, either from Get for one id or
 * from paging procedures that return the rows and a total count in two result sets, and
 * ConvertEntity turns a row into an entity.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;


namespace WyglClass.Quality
{
    /// <summary>
    ///计划检查计划 的摘要说明
    /// </summary>
    public class QualitySchdule
    {
        #region 对象方法
        /// <summary>
        /// 提交一个新实体并获取ID，SchduleID为循环统计计划计算日标识
        /// 返回:Id
        /// </summary>
        /// <param name="qualitySchdule"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Insert(QualitySchduleEntity qualitySchdule, out long id)
        {
            // id is set first so every return path leaves it defined; it changes only when the
            // procedure succeeds and returns a row.
            id = 0;
            ParameterList prlPRS = new ParameterList();
            // @ErrMsg must stay the first parameter, because the failure branch below reads it
            // back with getParameter(0); it is added with no value and read only after the call.
            prlPRS.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            prlPRS.addParameter("@ID", SqlDbType.BigInt, 8, qualitySchdule.ID);
            prlPRS.addParameter("@StandardID", SqlDbType.BigInt, 8, qualitySchdule.StandardID);
            prlPRS.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualitySchdule.PrecinctID);
            prlPRS.addParameter("@DepartmentID", SqlDbType.VarChar, 16, qualitySchdule.DepartmentID);
            prlPRS.addParameter("@SchduleName", SqlDbType.NVarChar, 50, qualitySchdule.SchduleName);
            prlPRS.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualitySchdule.CheckLayer);
            prlPRS.addParameter("@StartDate", SqlDbType.DateTime, 8, qualitySchdule.StartDate);
            prlPRS.addParameter("@EndDate", SqlDbType.DateTime, 8, qualitySchdule.EndDate);
            prlPRS.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, qualitySchdule.SchduleMonth);
            prlPRS.addParameter("@SchduleDate", SqlDbType.DateTime, 8, qualitySchdule.SchduleDate);
            prlPRS.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, qualitySchdule.SchduleUserID);
            prlPRS.addParameter("@Remark", SqlDbType.NVarChar, 500, qualitySchdule.Remark);
            prlPRS.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySchdule.CreateUserID);
            prlPRS.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySchdule.CreateDate);
            prlPRS.addParameter("@IsCreate", SqlDbType.BigInt, 8, qualitySchdule.IsCreate);
            prlPRS.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualitySchdule.SchduleRule);
            prlPRS.addParameter("@ScheduleScale", SqlDbType.Int, 4, qualitySchdule.ScheduleScale);
            // PrecinctID and IsNewMode are sent only on insert; Update's statement does not set
            // them, so they keep the values saved here.
            prlPRS.addParameter("@IsNewMode", SqlDbType.Int, 4, qualitySchdule.IsNewMode);
            prlPRS.addParameter("@WeekDayInterval", SqlDbType.Int, 4, qualitySchdule.WeekDayInterval);
            DataTable dtb = new DataTable();

            // The procedure's result rows are loaded into dtb, and the first cell of the first row
            // is taken as the new id.
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualitySchdule_Save", prlPRS, dtb);
            // There are three outcomes: a positive code is success, a code of -9010 or lower
            // carries the procedure's error text, and any other code is returned unchanged with id
            // 0. For example, Code 1 with a result row holding 57 gives id 57, and Code -9012
            // copies the @ErrMsg value into Summary.
            if (returnCode.Code > 0)
            {
                if (dtb.Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(dtb.Rows[0][0]);
                }
                else
                {
                    // A successful call with no result row still reports success but with id 0, so
                    // success alone does not prove a new id exists.
                    id = 0;
                }

            }
            else if (returnCode.Code <= -9010)
            {
                returnCode.Summary = prlPRS.getParameter(0).Value.ToString();
            }

            return returnCode;
        }

        /// <summary>
        /// 更新一个实体
        /// 返回:更新操作
        /// </summary>
        /// <param name="qualitySchdule"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Update(QualitySchduleEntity qualitySchdule)
        {
            // Parameter names match the placeholders in the statement below, and each placeholder
            // used there needs its parameter here.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@ID", SqlDbType.BigInt, 8, qualitySchdule.ID);
            prlPRS.addParameter("@StandardID", SqlDbType.BigInt, 8, qualitySchdule.StandardID);
            prlPRS.addParameter("@DepartmentID", SqlDbType.VarChar, 16, qualitySchdule.DepartmentID);
            prlPRS.addParameter("@SchduleName", SqlDbType.NVarChar, 50, qualitySchdule.SchduleName);
            prlPRS.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualitySchdule.CheckLayer);
            prlPRS.addParameter("@StartDate", SqlDbType.DateTime, 8, qualitySchdule.StartDate);
            prlPRS.addParameter("@EndDate", SqlDbType.DateTime, 8, qualitySchdule.EndDate);
            prlPRS.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, qualitySchdule.SchduleMonth);
            prlPRS.addParameter("@SchduleDate", SqlDbType.DateTime, 8, qualitySchdule.SchduleDate);
            prlPRS.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, qualitySchdule.SchduleUserID);
            prlPRS.addParameter("@Remark", SqlDbType.NVarChar, 500, qualitySchdule.Remark);
            prlPRS.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySchdule.UpdateUserID);
            prlPRS.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySchdule.UpdateDate);
            prlPRS.addParameter("@IsCreate", SqlDbType.BigInt, 8, qualitySchdule.IsCreate);
            prlPRS.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, qualitySchdule.SchduleRule);
            prlPRS.addParameter("@ScheduleScale", SqlDbType.Int, 4, qualitySchdule.ScheduleScale);
            prlPRS.addParameter("@WeekDayInterval", SqlDbType.Int, 4, qualitySchdule.WeekDayInterval);
            StringBuilder strSql = new StringBuilder();
            // Every listed column is overwritten, so the caller must pass a fully loaded entity,
            // for example one from GetEntity. PrecinctID, IsNewMode, CreateUserID and CreateDate
            // are left out and keep their stored values.
            strSql.AppendLine("Update Quality_QualitySchdule set StandardID=@StandardID,DepartmentID=@DepartmentID,SchduleName=@SchduleName,CheckLayer=@CheckLayer,StartDate=@StartDate,EndDate=@EndDate,SchduleMonth=@SchduleMonth,SchduleDate=@SchduleDate,SchduleUserID=@SchduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,IsCreate=@IsCreate,SchduleRule=@SchduleRule,ScheduleScale=@ScheduleScale,WeekDayInterval=@WeekDayInterval ");
            strSql.AppendLine("where ID=@ID");
            // Unlike Insert, the result code is returned with no further handling and no error
            // text is copied.
            COSystemLib.Base.ReturnCode returnCode = DataSource.Execute(strSql.ToString(), prlPRS);
            return returnCode;
        }

        /// <summary>
        ///删除一个实体
        /// 返回:删除操作
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Delete(string ids)
        {
            // The id list is reduced to plain numbers before it is joined into the SQL: " 3,
            // '8',x" becomes "3,8", and a list with no valid id becomes NULL, which matches no
            // rows.
            ids = ToSafeIdList(ids);
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            //判断该计划是否有检查记录
            string strSql = "select count(1) from Quality_QualityPlan with(nolock) where SchduleID in (" + ids + ")";
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            // The count is read from the first cell of the only result table. Any plan row that
            // points to any listed schedule blocks the whole batch, not just that schedule.
            int count = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (count > 0)
            {
                // A blocked delete is reported as Code -1 with a message, and nothing is deleted.
                returnCode.Code = -1;
                returnCode.Message = "要删除的计划还存在检查记录";
                return returnCode;
            }

            // Schedule user rows are removed before the schedule rows, both in one batch sent
            // through a single Execute call.
            returnCode = DataSource.Execute("Delete from Quality_QualitySchduleUser where SchduleID in("+ids+");Delete from Quality_QualitySchdule where id in("+ids+");", null);
            return returnCode;
        }

        /// <summary>
        /// Removes schedules together with the rows keyed to them, without the plan-record check
        /// that Delete makes. The order is plan details, then plans, tasks, schedule users and
        /// finally the schedules. Plan details are found through Quality_QualityPlan, so they have
        /// to be deleted while those plans still exist.
        /// </summary>
        public COSystemLib.Base.ReturnCode DeleteAll(string ids)
        {
            ids = ToSafeIdList(ids);
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            returnCode = DataSource.Execute("Delete from Quality_QualityPlanDetail where PlanID in (select ID from Quality_QualityPlan with(nolock) where SchduleID in(" + ids + "));Delete from Quality_QualityPlan where SchduleID in(" + ids + ");Delete from Quality_QualityTask where SchduleID in(" + ids + ");Delete from Quality_QualitySchduleUser where SchduleID in(" + ids + ");Delete from Quality_QualitySchdule where id in(" + ids + ");", null);
            return returnCode;
        }

        /// <summary>
        /// Routes through the string overload, so a single id gets the same plan-record check.
        /// </summary>
        public COSystemLib.Base.ReturnCode Delete(Int64 id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// 修改状态为已生成
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateZT(string ids)
        {
            // Sets IsCreate to 1 on each listed schedule. After ToSafeIdList, an empty or
            // non-numeric list gives "in (NULL)" and no row changes.
            ids = ToSafeIdList(ids);
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            string strSql = "update Quality_QualitySchdule set IsCreate=1 where ID in (" + ids + ")";
            returnCode = DataSource.Execute(strSql, null);
            return returnCode;
        }
        /// <summary>
        /// 获取的一个实体信息，参数为：id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QualitySchduleEntity GetEntity(Int64 id)
        {
            // No schedule with this id gives null, because Get returns an empty table.
            DataTable dtb = Get(id);
            if (dtb.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dtb.Rows[0]);
        }

        #endregion

        #region 列表方法

        /// <summary>
        /// 综合查询，返回实体列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<QualitySchduleEntity> GetListByQuery(Int32 pageSize, Int32 currentPage, string condition, string orderby, out Int32 totalCount)
        {
            // totalCount comes from GetByQuery's second result set and does not depend on how many
            // rows this page holds.
            DataTable dtbResult = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualitySchduleEntity> qualitySchduleList = new List<QualitySchduleEntity>();
            QualitySchduleEntity qualitySchdule;
            // An empty page gives an empty list, not null.
            foreach (DataRow dr in dtbResult.Rows)
            {
                qualitySchdule = ConvertEntity(dr);
                qualitySchduleList.Add(qualitySchdule);
            }
            return qualitySchduleList;
        }

        /// <summary>
        /// 添加
        /// 返回:Id
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Insert(System.Collections.Hashtable ht,out long id)
        {
            // Names and values are appended in the same pass over the Hashtable, so each value
            // stays aligned with its column whatever order the table yields.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder strFieldNames = new StringBuilder();
            StringBuilder strFieldValues = new StringBuilder();
            StringBuilder strSelect = new StringBuilder();

            while (ide.MoveNext())
            {
                // Spaces are stripped from each key, and the key is wrapped in brackets by
                // QuoteColumnName.
                strFieldNames.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "")) + ",");
                // An empty string value is written as SQL Null rather than ''. Any other value
                // becomes a quoted string literal, and SQL Server converts it to the column's
                // type.
                if (!ide.Value.ToString().Equals(""))
                {
                    strFieldValues.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    strFieldValues.Append("Null,");
                }
            }

            if (strFieldNames.Length > 0)
            {
                strSelect.AppendLine("Insert into Quality_QualitySchdule ");
                strSelect.AppendLine("(");

                // Each Substring drops the trailing comma. An empty ht leaves strSelect empty, so
                // no insert runs and id stays 0.
                strSelect.AppendLine(strFieldNames.ToString().Substring(0, strFieldNames.ToString().Length - 1));

                strSelect.AppendLine(")");
                strSelect.AppendLine("values");

                strSelect.AppendLine("(");
                strSelect.AppendLine(strFieldValues.ToString().Substring(0, strFieldValues.ToString().Length - 1));
                strSelect.AppendLine(")");

                // SCOPE_IDENTITY() returns the identity created by the insert in this same batch,
                // so the batch's one result row carries the new id.
                strSelect.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dtb = new DataTable();
            // Query runs the insert and the select together, and the select's result is what fills
            // dtb.
            COSystemLib.Base.ReturnCode result = DataSource.Query(strSelect.ToString(), null, dtb);
            id = dtb.Rows.Count > 0 ? PublicFuction.CNullToInt64(dtb.Rows[0][0]) : 0;

            return result;
        }

        /// <summary>
        /// 更新一个实体 
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        public COSystemLib.Base.ReturnCode Update(System.Collections.Hashtable ht, Int64 id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_QualitySchdule Set");
            // i only marks whether the first pair has been written: the first pass raises it to 2
            // without a comma, and every later pair is preceded by one. For a table holding A=1
            // and B="", the clause is [A]='1',[B]=Null in whichever order the table yields.
            Int32 i = 1;
            while (ide.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }

                // Unlike the Hashtable Insert, the key goes to QuoteColumnName as it is, with no
                // space removal.
                strSql.Append(QuoteColumnName(ide.Key.ToString()) + "=");
                // The value is trimmed only for the emptiness test, so a value of only spaces
                // becomes Null. Other values are written untrimmed with single quotes doubled, so
                // it's becomes 'it''s'.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            if (strSql.Length > 0)
            {
                // id is a long, so concatenating it adds only digits to the statement.
                strSql.AppendLine(" where ID=" + id);
            }
            COSystemLib.Base.ReturnCode result = DataSource.Execute(strSql.ToString(), null);
            return result;
        }

        /// <summary>
        /// 复制的操作
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Copy(Int64 id, int isNewMode, Int64 year)
        {
            // The copy itself is done by the procedure. This method passes only the source
            // schedule id, isNewMode, year and the UserID from SystemUsers, and returns the
            // procedure's code.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@FromSchduleID", SqlDbType.BigInt, 8, id);
            prlPRS.addParameter("@IsNewMode", SqlDbType.Int, 8, isNewMode);
            prlPRS.addParameter("@Year", SqlDbType.BigInt, 8, year);
            prlPRS.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualitySchdule_Copy ", prlPRS);
            return returnCode;
        }

        /// <summary>
        /// 列表计划缺少设置人员
        /// </summary>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public DataTable GetNoneUserWarnByQuery(int pageSize, Int32 currentPage, string condition, string orderby, out Int32 totalCount)
        {
            // The procedure must return two result sets: the page rows in Tables[0] and the total
            // count in the first cell of Tables[1]. With fewer tables, reading Tables[1] throws.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            prlPRS.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            prlPRS.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            prlPRS.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualitySchdule_GetNoneUserWarnByQuery", prlPRS, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 主动生成任务
        /// </summary>
        /// <param name="SchduleIDs"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode GenerateTask(string SchduleIDs)
        {
            // The id string is passed to Quality_QualityTask_AutoGenerate unchanged, without going
            // through ToSafeIdList.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@SchduleIDs", SqlDbType.VarChar, 0, SchduleIDs);
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualityTask_AutoGenerate", prlPRS);
            return returnCode;
        }

        /// <summary>
        /// 取得HX模式下的系统参数设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetHXMode()
        {
            // The filter values are fixed in the query. Callers get the matching System_ParamValue
            // rows and can test whether any row came back.
            string sqlstr = "select * from System_ParamValue with(nolock) where ParamTypeID='30551210' and ParamValueID=1 and ParamValue='1'";
            DataTable dtb = new DataTable();
            DataSource.Query(sqlstr, null, dtb);
            return dtb;
        }
        #endregion

        #region 传值方法

        /// <summary>
        /// 将列名包装为带方括号的标识符
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteColumnName(string name)
        {
            // Any ']' inside the name is doubled so it cannot end the identifier early: a]b
            // becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 将ID列表规范为仅含数字的逗号分隔串
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToSafeIdList(string ids)
        {
            List<string> safeIds = new List<string>();
            if (ids != null)
            {
                // Each comma-separated part is trimmed of spaces, then of single quotes, and kept
                // only if it parses as a long; other parts are dropped without notice. For "
                // 12,'34',x" the parts 12 and 34 survive and the result is "12,34".
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        // The parsed number is written back rather than the input text, so leading
                        // zeros and a plus sign disappear: '007' becomes 7.
                        safeIds.Add(value.ToString());
                    }
                }
            }
            // When nothing valid remains, the literal NULL is returned so callers still build
            // valid SQL. "in (NULL)" matches no row, while an empty string would give "in ()",
            // which SQL Server rejects.
            return safeIds.Count > 0 ? string.Join(",", safeIds.ToArray()) : "NULL";
        }

        /// <summary>
        /// 信息ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(Int64 id)
        {
            StringBuilder strSql = new StringBuilder();
            // All joins are left joins, so a schedule row comes back even when its house,
            // department, users or standard row is missing; the joined name columns are then null.
            strSql.AppendLine("select a.*,a2.DepartmentName as DepartmentName,a9.UserName as SchduleUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,b.HouseName,c.Name StandardName from Quality_QualitySchdule a with(nolock) ");
            strSql.AppendLine("          left join CRM_HouseInfo b with(nolock) on A.PrecinctID=b.ID ");
            strSql.AppendLine("          left join System_Department a2 with(nolock) on a.DepartmentID=a2.DepartmentID ");
            strSql.AppendLine("          left join System_Users a9 with(nolock) on a.SchduleUserID=a9.UserID ");
            strSql.AppendLine("          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            strSql.AppendLine("          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");   
            strSql.AppendLine("          left join Quality_QualityCheckStandard c with(nolock) on c.ID=A.StandardID ");
            // id is a long, so only digits reach the statement. When no schedule has that id, the
            // table is empty.
            strSql.AppendLine("where a.Id=" + id);

            DataTable dtb = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtb);
            return dtb;
        }

        /// <summary>
        /// 实体转换
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualitySchduleEntity ConvertEntity(DataRow dr)
        {
            // A column whose text is empty, which is how DBNull prints, is skipped, and the entity
            // keeps its own default for that property.
            QualitySchduleEntity qualitySchdule = new QualitySchduleEntity();
            if (dr["ID"].ToString() != "")
            {
                qualitySchdule.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["StandardID"].ToString() != "")
            {
                qualitySchdule.StandardID = Int64.Parse(dr["StandardID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                qualitySchdule.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            // String columns are copied through ToString, so a database NULL becomes an empty
            // string, not null.
            qualitySchdule.DepartmentID = dr["DepartmentID"].ToString();
            qualitySchdule.DepartmentName = dr["DepartmentName"].ToString();
            qualitySchdule.SchduleName = dr["SchduleName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                qualitySchdule.CheckLayer = byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["StartDate"].ToString() != "")
            {
                qualitySchdule.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                qualitySchdule.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["SchduleMonth"].ToString() != "")
            {
                qualitySchdule.SchduleMonth = DateTime.Parse(dr["SchduleMonth"].ToString());
            }
            if (dr["SchduleDate"].ToString() != "")
            {
                qualitySchdule.SchduleDate = DateTime.Parse(dr["SchduleDate"].ToString());
            }
            if (dr["SchduleUserID"].ToString() != "")
            {
                qualitySchdule.SchduleUserID = Int64.Parse(dr["SchduleUserID"].ToString());
            }
            qualitySchdule.SchduleUserName = dr["SchduleUserName"].ToString();
            qualitySchdule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                qualitySchdule.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            qualitySchdule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                qualitySchdule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualitySchdule.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            qualitySchdule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                qualitySchdule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // The Contains checks let rows from result sets that lack HouseName or StandardName be
            // mapped as well.
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"] != null)
            {
                qualitySchdule.HouseName = dr["HouseName"].ToString();
            }
            if (dr.Table.Columns.Contains("StandardName") && dr["StandardName"] != null)
            {
                qualitySchdule.StandardName = dr["StandardName"].ToString();
            }
            if (dr["IsCreate"].ToString() != "")
            {
                qualitySchdule.IsCreate = byte.Parse(dr["IsCreate"].ToString());
            }
            qualitySchdule.SchduleRule = dr["SchduleRule"].ToString();
            if (dr["ScheduleScale"] != null && dr["ScheduleScale"].ToString()!="")
            {
                qualitySchdule.ScheduleScale = int.Parse(dr["ScheduleScale"].ToString());
            }
            // Each of the remaining columns may be missing from some result sets, so it is read
            // only when present.
            if (dr.Table.Columns.Contains("ScheduleScaleName"))
            {
                qualitySchdule.ScheduleScaleName =  dr["ScheduleScaleName"].ToString();
            }
            // IsNewMode, WeekDayInterval and ComPercent are parsed without the empty check, so
            // when these columns are present every row needs a value in them.
            if (dr.Table.Columns.Contains("IsNewMode"))
            {
                qualitySchdule.IsNewMode = int.Parse(dr["IsNewMode"].ToString());
            }
            if (dr.Table.Columns.Contains("WeekDayInterval"))
            {
                qualitySchdule.WeekDayInterval = int.Parse(dr["WeekDayInterval"].ToString());
            }
            if (dr.Table.Columns.Contains("ComPercent"))
            {
                qualitySchdule.ComPercent = decimal.Parse(dr["ComPercent"].ToString());
            }
            return qualitySchdule;

        }

        /// <summary>
        /// 综合查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(Int32 pageSize, Int32 currentPage, string condition, string orderby, out Int32 totalCount)
        {
            // Filtering, ordering and paging happen in Quality_QualitySchdule_GetByQuery.
            // condition and orderby are passed as text parameters of at most 1000 and 250
            // characters.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            prlPRS.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            prlPRS.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            prlPRS.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualitySchdule_GetByQuery", prlPRS, ds);
            // Tables[1] is expected to hold one row whose first cell is the total count across all
            // pages.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 综合查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        private DataTable GetByQuery(Int32 pageSize, Int32 currentPage, string condition, string orderby)
        {
            // The total count is filled and then discarded.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 综合查询，返回查询的行数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private Int32 GetByQueryCount(string condition)
        {
            // Takes the same condition text as GetByQuery and returns only the count, read from
            // the first cell of the first result table.
            ParameterList prlPRS = new ParameterList();
            prlPRS.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc("Quality_QualitySchdule_GetByQueryCount", prlPRS, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion



    }
}
