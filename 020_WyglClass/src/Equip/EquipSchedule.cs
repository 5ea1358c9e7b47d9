 /*
  * Provides data access for equipment inspection schedules and their frequencies, holiday
  * settings, change logs and task statuses. Most methods fill a ParameterList and call a stored
  * procedure through DataSource; a few run SQL text built in code. Schedule reads go through the
  * private GetByQuery, which expects page rows in the first result table and the total count in
  * the first cell of the second, and ConvertEntity turns each row into an EquipScheduleEntity.
  * Several methods add an @ErrMsg parameter first and copy the first parameter's value into
  * ReturnCode.Summary when Code is at or below -9010. Where comma-separated IDs are concatenated
  * into SQL, ToIdList first reduces them to integers, and the generate methods read a system
  * parameter through GetParamValue to pick which procedure runs.
  */
 using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Text;
using System.Xml;
using System.Collections;
namespace WyglClass.Equip
{
    /// <summary>
    /// Holds no fields; every call builds its own ParameterList and its own DataTable or DataSet.
    /// </summary>
    public class EquipSchedule
    {
        #region 计划管理
        /// <summary>
        /// 新增巡检计划
        /// </summary>		
        public ReturnCode Insert(EquipScheduleEntity parkingSchedule, out long id)
        {
            // Parameter sizes follow the SQL types: 8 for BigInt and DateTime, 4 for Int, and the
            // declared length for NVarChar. ID, UpdateDate and Xml are not sent on insert,
            // although Update sends all three.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            paramList.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            paramList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            paramList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            paramList.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            paramList.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            paramList.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            paramList.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            paramList.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            paramList.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            paramList.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);
            paramList.addParameter("@IsOrder", SqlDbType.Int, 4, parkingSchedule.IsOrder);
            paramList.addParameter("@IsHoliday", SqlDbType.Int, 4, parkingSchedule.IsHoliday);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 8, parkingSchedule.FileID);

            DataTable returnTable = new DataTable();

            // The Add procedure is expected to return the new schedule ID in the first cell of its
            // result. An empty result leaves id at 0.
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_Add", paramList, returnTable);
            if (returnTable.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(returnTable.Rows[0][0]);
            else id = 0;
            return ret;
        }

        /// <summary>
        /// 修改巡检计划
        /// </summary>		
        public ReturnCode Update(EquipScheduleEntity parkingSchedule)
        {


            // Sends ID to select the row, plus UpdateDate and Xml, which Insert does not pass.
            // CreateUserID is not sent on this path.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            paramList.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            paramList.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            paramList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            paramList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            paramList.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            paramList.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            paramList.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            // A size of -1 is the SqlClient convention for NVarChar(max), so the Xml text has no
            // length cap at this layer.
            paramList.addParameter("@Xml", SqlDbType.NVarChar, -1, parkingSchedule.Xml);
            paramList.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            paramList.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            paramList.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            paramList.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            paramList.addParameter("@IsOrder", SqlDbType.Int, 4, parkingSchedule.IsOrder);
            paramList.addParameter("@IsHoliday", SqlDbType.Int, 4, parkingSchedule.IsHoliday);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 8, parkingSchedule.FileID);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);


            DataTable returnTable = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_Update", paramList, returnTable);

            return ret;

        }

        /// <summary>
        /// 删除巡检计划
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            //增加计划是否有已生成过检工单
            ReturnCode rt = new ReturnCode();
            // ToIdList keeps only integer entries, so "5, '7',abc" becomes "5,7". When no entry
            // parses it returns "NULL", and IN(NULL) then matches no rows.
            string idList = ToIdList(ids);
            // Finds the names of the selected schedules that already have inspection plan rows.
            // Any match blocks the whole delete, including the selected schedules that have no
            // plans.
            string sql = "SELECT ScheduleName FROM Wygl_Equip_EquipSchedule a with(nolock)  WHERE a.ID in(" + idList +
                         ") and exists (select 1 from  Wygl_Equip_EquipInspectPlan b with(nolock) where a.ID=b.ScheduleID)";
            DataTable temTable = new DataTable();
            DataSource.Query(sql, null, temTable);

            if (temTable.Rows.Count > 0)
            {

                string temstr = "";
                // Names are joined with commas and the trailing comma is trimmed, so rows A and B
                // give "A,B" followed by the refusal message.
                foreach (DataRow tDataRow in temTable.Rows)
                {
                    temstr += tDataRow[0].ToString() + ",";
                }
                // Only Summary is set on this freshly constructed ReturnCode, so callers must read
                // Summary to see why nothing was deleted.
                rt.Summary = temstr.TrimEnd(',') + "下存在巡检记录，无法删除！";
                return rt;
            }
            else
            {


                // Runs as one batch. The three child tables are cleared first, and each finds its
                // rows through Wygl_Equip_Frequency. Frequency must therefore be deleted after
                // them, or their subqueries would find no frequency IDs. The schedule rows are
                // deleted last.
                rt = DataSource.Execute(@"Delete from Wygl_Equip_FrequencyUser where FrequencyID IN (  select ID from Wygl_Equip_Frequency with(nolock) where ScheduleID in(" + idList + @"));
                                     Delete from Wygl_Equip_FrequencyOfInspectionTime where FrequencyID IN (  select ID from Wygl_Equip_Frequency with(nolock) where ScheduleID in(" + idList + @"));
                                     Delete from Wygl_Equip_FrequencyOfCheckItem where FrequencyID IN (  select ID from Wygl_Equip_Frequency with(nolock) where ScheduleID in(" + idList + @"));
                                     Delete from Wygl_Equip_Frequency where ScheduleID in(" + idList + @"); 
                                     Delete from Wygl_Equip_EquipSchedule where id in(" + idList + @");", null);

                return rt;
            }
        }
        /// <summary>
        /// 强制删除巡检计划
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode ForceDel(string ids)
        {

            // No inspection-plan check is made in this method. The raw ids string goes to the
            // procedure as a parameter of up to 2000 characters.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);

            DataTable returnTable = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_ForceDel", paramList, returnTable);

            return ret;
        }
        /// <summary>
        /// 删除巡检计划
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Routes through the string overload, so a single ID gets the same inspection-plan
            // check and cascade.
            return Delete(id.ToString());

        }
        /// <summary>
        /// 得到巡检计划实体对象
        /// </summary>		
        public EquipScheduleEntity GetEntity(long id)
        {
            // Get asks for one row filtered by the ID. A missing ID yields null rather than an
            // exception.
            DataTable dt = Get(id);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dt.Rows[0]);
        }
        public List<EquipScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Every row is mapped with ConvertEntity, so the procedure's result must carry each
            // column that method reads. totalCount is the procedure's overall count, not the
            // length of this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipScheduleEntity> returnList = new List<EquipScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                EquipScheduleEntity parkingSchedule = ConvertEntity(dr);
                returnList.Add(parkingSchedule);
            }
            return returnList;
        }

        /// <summary>
        /// Returns the same rows as GetListByQuery without mapping them, for callers that work with
        /// the DataTable directly.
        /// </summary>
        public DataTable GetQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }

        /// <summary>
        /// 插入巡检计划
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds the column list and the value list in the same enumeration pass. Hashtable
            // order is unspecified, but each column still stays aligned with its value.
            IDictionaryEnumerator id1 = ht.GetEnumerator();
            StringBuilder insertSQL = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (id1.MoveNext())
            {
                // Keys are cleaned with CStrToSqlStr and stripped of spaces before bracketing, so
                // the key "Schedule Name" becomes [ScheduleName].
                sbField.Append("[" + PublicFuction.CStrToSqlStr(id1.Key.ToString()).Replace(" ", "") + "],");
                // A value whose text is exactly empty is written as Null. Whitespace-only text is
                // kept as a quoted string here, whereas the Hashtable Update trims first. A null
                // value throws when ToString is called on it.
                if (!id1.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(id1.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }

            // Substring drops the trailing comma from each list. With an empty Hashtable nothing
            // is built, and an empty command text reaches Query.
            if (sbField.Length > 0)
            {
                insertSQL.AppendLine("Insert into Wygl_Equip_EquipSchedule ");
                insertSQL.AppendLine("(");
                insertSQL.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                insertSQL.AppendLine(")");
                insertSQL.AppendLine("values");
                insertSQL.AppendLine("(");
                insertSQL.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                insertSQL.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by this insert in the same batch;
                // it is read below as the new ID.
                insertSQL.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(insertSQL.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return ret;
        }

        /// <summary>
        /// 修改巡检计划
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlTxt = new StringBuilder();
            IDictionaryEnumerator en = ht.GetEnumerator();
            sqlTxt.AppendLine("Update Wygl_Equip_EquipSchedule Set");
            // i only tracks whether the first pair has been written. The first pass bumps it to 2
            // without a comma, and every later pass prepends one, so {A:1,B:2} yields
            // [A]='1',[B]='2'.
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    sqlTxt.Append(",");
                }
                else
                {
                    i++;
                }
                // Keys are bracketed exactly as given.
                sqlTxt.Append("[" + en.Key.ToString() + "]=");
                // Values that are empty after trimming become Null. Other values are quoted with
                // each single quote doubled, so it's becomes 'it''s'.
                if (!en.Value.ToString().Trim().Equals(""))
                {
                    sqlTxt.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlTxt.Append("Null");
                }
            }
            string condition = string.Empty;
            // The header line is already in sqlTxt, so this test always passes and the WHERE
            // clause is always added. An empty Hashtable leaves an empty SET list.
            if (sqlTxt.Length > 0)
            {
                sqlTxt.AppendLine(" where ID=" + id);
            }
            ReturnCode ret = DataSource.Execute(sqlTxt.ToString(), null);
            return ret;
        }



        /// <summary>
        /// Maps cycle codes "0" to "10" to their labels after trimming. Any other non-empty code
        /// gets the same label as "0", while null or empty gets a separate unknown label.
        /// </summary>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                switch (iTypeId.Trim().ToLower())
                {
                    case "0":
                        return "其它";
                    case "1":
                        return "日巡检";
                    case "2":
                        return "周巡检";
                    case "3":
                        return "双周巡检";
                    case "4":
                        return "半月巡检";
                    case "5":
                        return "月巡检";
                    case "6":
                        return "季巡检";
                    case "7":
                        return "半年巡查";
                    case "8":
                        return "年巡检";
                    case "9":
                        return "双月巡检";
                    case "10":
                        return "半季巡检";
                    default:
                        return "其它";
                }

            }
            else
            {
                return "未知";
            }
        }
        /// <summary>
        /// Maps statuses "0" to "2" to labels. Null or empty is shown with the "0" label, while any
        /// other text gets an unknown-status label. This is the reverse of how GetCycleType treats
        /// empty versus unrecognised input.
        /// </summary>
        public static string GetPlanStatusValue(string istat)
        {
            if (!string.IsNullOrEmpty(istat))
            {
                switch (istat.Trim().ToLower())
                {
                    case "0":
                        return "未巡检";
                    case "1":
                        return "部分巡检";
                    case "2":
                        return "已完成";
                }
                return "未知状态";
            }
            return "未巡检";
        }
        #endregion



        #region 计划相关

        /// <summary>
        /// 设备巡检计划复制
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CopySchedule(long id)
        {
            // The user ID comes from SystemUsers.UserID rather than an argument. @ErrMsg is added
            // with no value, after the other two parameters.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            DataTable returnTable = new DataTable();
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_Copy", paramList);
            // Here any Code below 1 counts as failure, which covers more codes than the -9010
            // threshold used by the other procedure wrappers.
            if (ret.Code < 1)
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        /// <summary>
        /// 按频率模式生成
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            // The procedure name is chosen at run time. When system parameter "1" is non-zero, the
            // _hhd variant runs, so a value of 1 gives
            // Wygl_Equip_EquipSchedule_GenerateByFrequency_hhd. A missing or non-numeric value
            // reads as 0 and keeps the base name.
            string strCalcLogicFunction = "Wygl_Equip_EquipSchedule_GenerateByFrequency";
            int isParsInspectionTask = this.GetParamValue("1");
            strCalcLogicFunction += isParsInspectionTask == 0 ? "" : "_hhd";
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) below reads it.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paramList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode ret = DataSource.RunProc(strCalcLogicFunction, paramList);
            // Only Codes at or below -9010 replace Summary: -9010 does, -9009 does not. Smaller
            // negative codes keep whatever Summary the call set.
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        /// <summary>
        /// 重新生成
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // Chooses between the base and _hhd procedures the same way GenerateByFrequency does,
            // and reports errors by the same -9010 rule.
            string strCalcLogicFunction = "Wygl_Equip_EquipSchedule_GenerateByFrequencyAgain";
            int isParsInspectionTask = this.GetParamValue("1");
            strCalcLogicFunction += isParsInspectionTask == 0 ? "" : "_hhd";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paramList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode ret = DataSource.RunProc(strCalcLogicFunction, paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }
        #endregion

        #region Frequency频率
        /// <summary>
        /// Expects two result tables: the page rows in the first and the total count in the first
        /// cell of the second. If fewer than two tables come back, Tables[1] throws. The ReturnCode
        /// is not returned to the caller.
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Condition has no length cap here, whereas the schedule query allows 1000 characters.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet dataSet = new DataSet();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_Frequency_GetByQuery", paramList, dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }

        /// <summary>
        /// 删除频率
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids)
        {
            // The ids text goes to the procedure unparsed. Failures at or below -9010 put the
            // @ErrMsg text in Summary.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_Frequency_Delete", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID, string EquipIds)
        {
            // Passes the schedule and a text list of equipment IDs; any parsing of that list
            // happens in the procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paramList.addParameter("@EquipIds", SqlDbType.NVarChar, -1, EquipIds);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_Frequency_Add", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }
        /// <summary>
        /// 保存频率
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr)
        {
            // saveStr is passed whole as NVarChar(max), and its format is defined by the
            // procedure, not here.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_Frequency_Save", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        /// <summary>
        /// 修改频率巡检人
        /// </summary>
        /// <returns></returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            // No error text is read back, so the caller gets the procedure's ReturnCode unchanged.
            // condition is capped at 3000 characters.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_Frequency_ChangeFrequencyUser", paramList);
            return ret;
        }
        #endregion



        #region private method
        private DataTable Get(long id)
        {
            // Requests page index 0 with page size 1 and the condition text " and A.ID=" followed
            // by the ID. The count output is dropped by the four-argument overload.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }
        private EquipScheduleEntity ConvertEntity(DataRow dr)
        {
            // HouseName is the only column checked for presence. Every other column named below
            // must exist in the row, or the DataRow indexer throws.
            EquipScheduleEntity parkingSchedule = new EquipScheduleEntity();
            if (dr.Table.Columns.Contains("HouseName"))
            {
                parkingSchedule.HouseName = dr["HouseName"].ToString();
            }
            // A DBNull cell gives an empty string from ToString, so the entity keeps its default
            // for that property instead of failing in Parse.
            if (dr["ID"].ToString() != "")
            {
                parkingSchedule.ID = long.Parse(dr["ID"].ToString());
            }
            parkingSchedule.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                parkingSchedule.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                // The cell is formatted to text and parsed back, both with the current culture, so
                // the round trip stays consistent within one thread.
                parkingSchedule.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                parkingSchedule.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            }
            parkingSchedule.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                parkingSchedule.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FinishRate"].ToString() != "")
            {
                parkingSchedule.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            }
            if (dr["IsAudit"].ToString() != "")
            {
                parkingSchedule.IsAudit = byte.Parse(dr["IsAudit"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                parkingSchedule.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            parkingSchedule.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                parkingSchedule.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            parkingSchedule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                parkingSchedule.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            parkingSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                parkingSchedule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                parkingSchedule.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }

            if (dr["TodayInspectCount"].ToString() != "")
            {
                parkingSchedule.TodayInspectCount = int.Parse(dr["TodayInspectCount"].ToString());
            }
            if (dr["TodayInspectFinishCount"].ToString() != "")
            {
                parkingSchedule.TodayInspectFinishCount = int.Parse(dr["TodayInspectFinishCount"].ToString());
            }
            parkingSchedule.TodayInspectFinishRate = dr["TodayInspectFinishRate"].ToString();
            parkingSchedule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                parkingSchedule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["CycleEnd"].ToString() != "")
            {
                parkingSchedule.CycleEnd = DateTime.Parse(dr["CycleEnd"].ToString());
            }
            if (dr["CycleBegin"].ToString() != "")
            {
                parkingSchedule.CycleBegin = DateTime.Parse(dr["CycleBegin"].ToString());
            }
            if (dr["IsGenerate"].ToString() != "")
            {
                parkingSchedule.IsGenerate = byte.Parse(dr["IsGenerate"].ToString());
            }
            // From here, several properties get inline defaults instead of being left untouched:
            // OperationType falls back to "0000", and the IDs, status and counts fall back to 0.
            parkingSchedule.OperationType = !string.IsNullOrEmpty(dr["OperationType"].ToString()) ? dr["OperationType"].ToString() : "0000";
            parkingSchedule.AuditorID = !string.IsNullOrEmpty(dr["AuditorID"].ToString()) ? long.Parse(dr["AuditorID"].ToString()) : 0;
            parkingSchedule.ReviewerID = !string.IsNullOrEmpty(dr["ReviewerID"].ToString()) ? long.Parse(dr["ReviewerID"].ToString()) : 0;
            parkingSchedule.AuditorName = dr["AuditorName"].ToString();
            parkingSchedule.ReviewerName = dr["ReviewerName"].ToString();
            parkingSchedule.PlanStatus = !string.IsNullOrEmpty(dr["PlanStatus"].ToString()) ? int.Parse(dr["PlanStatus"].ToString()) : 0;
            // CompletionRate always ends in a percent sign, so 85.5 becomes "85.5%" and an empty
            // cell becomes "0.00%".
            parkingSchedule.CompletionRate = (!string.IsNullOrEmpty(dr["CompletionRate"].ToString()) ? dr["CompletionRate"].ToString() : "0.00") + "%";
            parkingSchedule.BugCount = !string.IsNullOrEmpty(dr["BugCount"].ToString()) ? int.Parse(dr["BugCount"].ToString()) : 0;
            if (dr["DepartmentID"].ToString() != "")
            {
                parkingSchedule.DepartmentID = long.Parse(dr["DepartmentID"].ToString());
            }
            parkingSchedule.DepartmentName = dr["DepartmentName"].ToString();
            parkingSchedule.IsOrder = !string.IsNullOrEmpty(dr["IsOrder"].ToString()) ? int.Parse(dr["IsOrder"].ToString()) : 0;
            parkingSchedule.IsHoliday = !string.IsNullOrEmpty(dr["IsHoliday"].ToString()) ? int.Parse(dr["IsHoliday"].ToString()) : 0;
            if (dr["FileID"].ToString() != "")
            {
                parkingSchedule.FileID = long.Parse(dr["FileID"].ToString());
            }
            return parkingSchedule;
        }
        /// <summary>
        /// Uses the same two-table contract as Frequency_GetByQuery: page rows in table 0 and the
        /// total count in the first cell of table 1. Condition is capped at 1000 characters.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet dataSet = new DataSet();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_GetByQuery", paramList, dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }
        /// <summary>
        /// Discards the total count, for callers such as Get that need only rows.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            Int32 totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// Reads the count from the first cell of the first table the count procedure returns.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dataSet = new DataSet();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipSchedule_GetByQueryCount", paramList, dataSet);

            return PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Each comma-separated part is trimmed of whitespace and then of single quotes. It is kept
        /// only if it parses as a long and is then re-rendered by ToString, so only integer text
        /// reaches SQL. Null input is treated as empty. Example: " 3,'4', x ," gives "3,4".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                    list.Add(value.ToString());
            }
            // "NULL" keeps the IN list syntactically valid when nothing parses. IN(NULL) matches
            // no row, so the calling statement affects nothing.
            return list.Count > 0 ? string.Join(",", list) : "NULL";
        }


        #endregion


        #region 巡检计划频率设置

        /// <summary>
        /// Returns the procedure's result table for one frequency. The ReturnCode is discarded, so
        /// callers see only the table.
        /// </summary>
        public DataTable FrequencySet_GetByQuery(long frequencyID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);

            DataTable dataTable = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencySet_GetByQuery", paramList, dataTable);
            return dataTable;
        }

        /// <summary>
        /// Saves the settings text for one frequency through the procedure; size -1 removes the
        /// length cap on saveStr.
        /// </summary>
        public ReturnCode FrequencySetAdd(long frequencyID, string saveStr)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencySet_Save", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }



        /// <summary>
        /// Looks up check-item settings for one frequency and equipment pair, and returns the table
        /// without checking the ReturnCode.
        /// </summary>
        public DataTable FrequencyCheckItemSet_GetByQuery(long frequencyID, long equipID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@EquipID", SqlDbType.BigInt, 8, equipID);
            DataTable dataTable = new DataTable();
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencyCheckItemSet_GetByQuery", paramList, dataTable);
            return dataTable;
        }

        /// <summary>
        /// Sends checkItemIDs unparsed as NVarChar(max); splitting the list is left to the
        /// procedure.
        /// </summary>
        public ReturnCode FrequencyCheckItemSetAdd(long frequencyID, string checkItemIDs)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@CheckItemIDs", SqlDbType.NVarChar, -1, checkItemIDs);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencyCheckItemSet_Save", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        public ReturnCode FrequencySetCopy(long frequencyID, string frequencyIDs)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@CopyFrequencyIDs", SqlDbType.VarChar, -1, frequencyIDs);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencySet_Copy", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        /// <summary>
        /// Has the same parameter shape as FrequencySetCopy, but calls the check-item copy
        /// procedure.
        /// </summary>
        public ReturnCode FrequencyCheckItemSetUpCopy(long frequencyID, string frequencyIDs)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@CopyFrequencyIDs", SqlDbType.VarChar, -1, frequencyIDs);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencyCheckItemSetUp_Copy", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }

        /// <summary>
        /// Passes the frequency and a cycle value to the check procedure; the outcome comes back
        /// only as a ReturnCode.
        /// </summary>
        public ReturnCode FrequencySetCheck(long frequencyID, int cycleValue)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            paramList.addParameter("@CycleValue", SqlDbType.Int, 4, cycleValue);
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_FrequencySet_Check", paramList);
            if (!(ret.Code > -9010))
                ret.Summary = paramList.getParameter(0).Value.ToString();
            return ret;
        }
        public ReturnCode InspectionTimeDelete(long ScheduleID)
        {
            ReturnCode ret = new ReturnCode();
            // ScheduleID is a long, so the concatenated text holds only digits. Every
            // inspection-time row of every frequency under the schedule is removed, while the
            // frequencies themselves stay.
            ret = DataSource.Execute("DELETE Wygl_Equip_FrequencyOfInspectionTime WHERE FrequencyID IN(SELECT ID FROM Wygl_Equip_Frequency WITH(NOLOCK) WHERE ScheduleID=" + ScheduleID + ")", null);
            return ret;

        }
        #endregion


        /// <summary>
        /// 获取参数设置的值
        /// </summary>
        /// <param name="ParamValueID">ID字段</param>
        /// <returns></returns>
        public int GetParamValue(string ParamValueID)
        {
            // Returns 0 when no row matches or the value is not an integer, because int.TryParse
            // sets result to 0 on failure; "1" gives 1 and "yes" gives 0. A null ID is sent as an
            // empty string, and the lookup is limited to one fixed parameter type.
            int result = 0;
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParamValueID", SqlDbType.NVarChar, 50, ParamValueID ?? "");
            DataSource.Query("select ParamValue from System_ParamValue with(nolock) where paramtypeid='304568' and ParamValueID = @ParamValueID", paramList, dt);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                int.TryParse(dt.Rows[0]["ParamValue"].ToString(), out result);
            }

            return result;
        }


        /// <summary>
        /// 获取用户部门
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetDepartmentInfo(long UserID)
        {
            ParameterList cmdParams = new ParameterList();
            // The LEFT JOIN keeps a user whose department has no matching row, with DepartmentName
            // null, while an unknown UserID gives an empty table. UserID is a long, so the SQL
            // text holds only digits.
            string sql = @"SELECT b.DepartmentName,a.DepartmentID FROM dbo.System_Users a with(nolock)  LEFT JOIN dbo.System_Department b with(nolock) ON a.DepartmentID=b.DepartmentID  WHERE a.UserID=" + UserID;

            DataTable returnTable = new DataTable();

            ReturnCode ret = DataSource.Query(sql, null, returnTable);

            return returnTable;
        }


        #region 假日管理

        /// <summary>
        /// 得到假日管理列表
        /// </summary>
        /// <param name="whereCondition"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable HolidaySet_GetByQuery(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            // The query is scoped to the current user through SystemUsers.UserID, and
            // WhereCondition is passed as uncapped text.
            paramList.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, whereCondition);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dtable = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_HolidaySet_GetByQuery", paramList, dtable);
            // The total count comes back as the procedure's return code, not as a second result
            // table, so a failure code would be read as a count.
            totalCount = ret.Code;

            return dtable;
        }


        /// <summary> 
        /// 查看计划变更记录
        /// </summary>
        /// <param name="whereCondition"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable ScheduleLog_GetByQuery(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, whereCondition);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dtable = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_ScheduleLog_GetByQuery", paramList, dtable);

            // Uses the same contract as HolidaySet_GetByQuery: the procedure's return code is
            // taken as the total count.
            totalCount = ret.Code;
            return dtable;
        }
        #endregion

        #region 修改任务状态

        /// <summary>
        /// 修改 巡检任务 状态
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public ReturnCode UpdateStatus(string ids, string status)
        {
            ReturnCode ret = new ReturnCode();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Status", SqlDbType.NVarChar, 50, status);
            // Only status is parameterised. ids go through ToIdList, so "3,abc" updates only ID 3,
            // and an empty or fully non-numeric list updates no rows.
            ret = DataSource.Execute("update Wygl_Equip_InspectScheduleDate set DAYSTATUS = @Status WHERE id IN(" + ToIdList(ids) + ")", paramList);
            return ret;
        }
        #endregion
    }
}
