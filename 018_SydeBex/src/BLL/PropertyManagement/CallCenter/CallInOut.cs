/*
 * Writes call-center records into staging tables in batches and then runs a stored procedure that
 * takes them from there. Each public method turns its list into multi-row INSERT text of at most
 * 50 rows. It executes each full batch through its private helper, flushes the leftover rows after
 * the loop, and only then calls the matching sync procedure. A batch whose ReturnCode.Code is zero
 * or less stops the method at once and is returned, so the sync procedure is not run. The two
 * methods follow the same pattern and share no state apart from DataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.PropertyManagement.CallCenter;

namespace SydeBex.BLL.PropertyManagement.CallCenter
{
    public class CallInOut : NSDAOBase
    {
        /// <summary>
        /// 同步T_CALL_LOG数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode SyncTCallLog(List<TCallLogEntity> list)
        {
            StringBuilder sbSql = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                TCallLogEntity model = list[i];
                // After a flush clears the builder, this re-adds the column list so the next row
                // starts a new statement.
                if (sbSql.Length == 0)
                {
                    sbSql.Append("insert into [T_CALL_LOG]([Cl_ID],[Cl_Type],[Cl_PhoneNum],[Cl_CallTime],[Cl_ChangeTime],[Cl_HangupTime],[ClD_CallTime],[ClD_AnswerTime],[ClD_HangupTime],[Cl_FileName],[Cl_State],[Cl_AgentId],[Cl_Satisfy],[Cl_FaxId],[Cl_PreId],[Cl_AgentNo],[Cl_IsSync]) values");
                }
                sbSql.Append("(");
                sbSql.Append(model.Cl_ID).Append(",");
                sbSql.Append(model.Cl_Type).Append(",'");
                // Doubling single quotes keeps the phone number inside its SQL string literal; the
                // "" + prefix turns a null into an empty string instead of throwing.
                sbSql.Append(("" + model.Cl_PhoneNum).Replace("'", "''")).Append("',");
                // A year of 9999 marks an unset time and is written as SQL null; any other value
                // is formatted as a quoted SQL date.
                sbSql.Append(model.Cl_CallTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.Cl_CallTime) + "'").Append(",");
                sbSql.Append(model.Cl_ChangeTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.Cl_ChangeTime) + "'").Append(",");
                sbSql.Append(model.Cl_HangupTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.Cl_HangupTime) + "'").Append(",");
                sbSql.Append(model.ClD_CallTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.ClD_CallTime) + "'").Append(",");
                sbSql.Append(model.ClD_AnswerTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.ClD_AnswerTime) + "'").Append(",");
                sbSql.Append(model.ClD_HangupTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.ClD_HangupTime) + "'").Append(",'");
                sbSql.Append(("" + model.Cl_FileName).Replace("'", "''")).Append("',");
                sbSql.Append(model.Cl_State).Append(",");
                sbSql.Append(model.Cl_AgentId).Append(",");
                sbSql.Append(model.Cl_Satisfy).Append(",");
                sbSql.Append(model.Cl_FaxId).Append(",");
                sbSql.Append(model.Cl_PreId).Append(",'");
                sbSql.Append(("" + model.Cl_AgentNo).Replace("'", "''")).Append("',");
                // Cl_IsSync is always inserted as 0, so every row waits for the sync procedure.
                sbSql.Append(0).Append(")");

                if (i > 0)
                {
                    // i % 50 == 49 is true at i = 49, 99, 149…, so a batch holds exactly 50 rows;
                    // no comma is added before flushing, which keeps the statement valid.
                    if (i % 50 == 49)//i++=50条处理
                    {
                        ReturnCode reToolOperResult = BatchInsertTCallLog(sbSql.ToString());
                        if (reToolOperResult.Code <= 0)
                        {
                            return reToolOperResult;
                        }
                        // Clearing the builder makes the next iteration start a fresh INSERT
                        // header.
                        sbSql.Length = 0;
                    }
                    else
                    {
                        // A comma separates rows, except after the final list element, which
                        // closes the statement.
                        if (i != list.Count - 1) sbSql.Append(",");
                    }
                }
                else
                {
                    if (i != list.Count - 1) sbSql.Append(",");
                }
            }

            // Sends the partial last batch; when the count is an exact multiple of 50, the builder
            // is already empty here and nothing is sent.
            if (sbSql.Length > 0)
            {
                ReturnCode reToolOperResult = BatchInsertTCallLog(sbSql.ToString());
                if (reToolOperResult.Code <= 0)
                {
                    return reToolOperResult;
                }
            }

            //调用同步数据存储过程
            return DataSource.RunProc("CallCenter_SyncTCallLog");
        }
        /// <summary>
        /// 插入数据库
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private ReturnCode BatchInsertTCallLog(string sql)
        {
            // Runs the whole multi-row INSERT text as one command and returns its ReturnCode
            // unchanged.
            return DataSource.Execute(sql);
        }

        /// <summary>
        /// 同步AgentStatusSummary
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode SyncAgentStatusSummary(List<AgentStatusEntity> list)
        {
            StringBuilder sbSql = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                AgentStatusEntity model = list[i];
                if (sbSql.Length == 0)
                {
                    sbSql.Append(@"insert into [AgentStatusSummaryTemp]([ID],[RecordNum],[Period],[AgentID],[StartTime],[EndTime]
                ,[IdleDuration],[BusyDuration],[TalkDuration],[OtherDuration],[LeaveDuration],
                [CallWorkDuration],[EckIndex],[ID_DAY],[IsSync]) values");
                }
                sbSql.Append("(");
                sbSql.Append(model.ID).Append(",");
                sbSql.Append(model.RecordNum).Append(",");
                sbSql.Append(model.Period).Append(",'");
                // AgentID is written as a quoted string with its single quotes doubled; the
                // numeric fields are appended unquoted.
                sbSql.Append(("" + model.AgentID).Replace("'", "''")).Append("',");
                // As with the call log, year 9999 becomes SQL null for StartTime and EndTime.
                sbSql.Append(model.StartTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.StartTime) + "'").Append(",");
                sbSql.Append(model.EndTime.Year == 9999 ? "null" : "'" + DateTimeExtend.ToSqlDateTimeString(model.EndTime) + "'").Append(",");
                sbSql.Append(model.IdleDuration).Append(",");
                sbSql.Append(model.BusyDuration).Append(",");
                sbSql.Append(model.TalkDuration).Append(",");
                sbSql.Append(model.OtherDuration).Append(",");
                sbSql.Append(model.LeaveDuration).Append(",");
                sbSql.Append(model.CallWorkDuration).Append(",");
                sbSql.Append(model.EckIndex).Append(",");
                sbSql.Append(model.ID_DAY).Append(",");
                sbSql.Append(0).Append(")");
                if (i > 0)
                {
                    if (i % 50 == 49)//i++=50条处理
                    {
                        ReturnCode reToolOperResult = BatchInsertAgentStatusSummary(sbSql.ToString());
                        if (reToolOperResult.Code <= 0)
                        {
                            return reToolOperResult;
                        }
                        sbSql.Length = 0;
                    }
                    else
                    {
                        if (i != list.Count - 1) sbSql.Append(",");
                    }
                }
                else
                {
                    if (i != list.Count - 1) sbSql.Append(",");
                }
            }

            if (sbSql.Length > 0)
            {
                ReturnCode reToolOperResult = BatchInsertAgentStatusSummary(sbSql.ToString());
                if (reToolOperResult.Code <= 0)
                {
                    return reToolOperResult;
                }
            }

            //调用同步数据存储过程
            return DataSource.RunProc("CallCenter_SyncAgentStatusSummary");
        }
        /// <summary>
        /// 插入数据库
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private ReturnCode BatchInsertAgentStatusSummary(string sql)
        {
            return DataSource.Execute(sql);
        }
    }
}
