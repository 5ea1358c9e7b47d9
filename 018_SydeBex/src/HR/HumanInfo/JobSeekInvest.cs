/*
 * Serves a job seeker's recruitment survey. GetQuestion loads a DataSet through QueryPlanQuestion,
 * in which table 0 holds the survey entries, table 1 the questions and table 2 the answer options.
 * It nests these into JobSeekInvestE objects. Along the way it makes sure the seeker has a
 * signature file ID, allocating one and writing it to WEB_JobSeeker on first use. SaveAnswer joins
 * one INSERT per submitted answer into a single batch, runs it once, and returns "0000" on
 * success.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.BLL;
using System.Data;
using SydeBex.Entity.HR.HumanInfo;
using HumanResourceLib.Recruitting;

namespace SydeBex.HR.HumanInfo
{
    public class JobSeekInvest
    {
        /// <summary>
        /// 应聘者查看调查详情
        /// </summary>
        /// <param name="JobSeekID"></param>
        /// <returns></returns>
        public ResponseData GetQuestion(string JobSeekID)
        {
            ResponseData dataResult = new ResponseData();

            ReturnCode r_code = new ReturnCode();
            DataSet ds = new DataSet();
            // The DataSet is filled through the ref argument. A negative code ends the call with
            // that code and its summary.
            r_code = new HumanResourceLib.Recruitting.JobSeekInvest().QueryPlanQuestion(JobSeekID, ref ds);
            if (r_code.Code < 0)
            {
                dataResult.NWRespCode = r_code.Code.ToString();
                dataResult.NWErrMsg = r_code.Summary;
                return dataResult;
            }
            string fileID = "";
            // If the seeker row is missing, fileID stays empty and no file ID is allocated.
            DataTable jobSeekDT = new JobSeeker().GetJobInfo(COSystemLib.Base.PublicFuction.CStrToInt64(JobSeekID));
            if (jobSeekDT.Rows.Count > 0)
            {
                fileID = jobSeekDT.Rows[0]["SignNameFileID"].ToString();
                if (string.IsNullOrEmpty(fileID))
                {
                    // The new ID is stored at once, so later calls read it back instead of
                    // allocating another.
                    fileID = new COSystemLib.Ado.SystemFile().getFileId().ToString();
                    string UpdSql = "UPDATE WEB_JobSeeker SET SignNameFileID='" + fileID + "' WHERE ID=" + COSystemLib.Base.PublicFuction.CStrToInt64(JobSeekID);
                    COSystemLib.DataSource.Execute(UpdSql, null);
                }
            }

            List<JobSeekInvestE> JobSeekInvestElist = new List<JobSeekInvestE>();
            //有调查者回显调查问题
            if (ds.Tables.Count > 0)
            {
                DataTable JobSeekInvestDT = ds.Tables[0];
                JobSeekInvestElist = ConvertHelper<JobSeekInvestE>.FillModel(JobSeekInvestDT);
                if (JobSeekInvestElist.Count > 0)
                {
                    // Only the first survey entry receives the signature file ID.
                    JobSeekInvestElist[0].SignNameFileID = COSystemLib.Base.PublicFuction.CStrToInt64(fileID);
                }

                // The nested fill needs all three tables, because table 2 is read inside the loop.
                if (JobSeekInvestElist.Count > 0 && ds.Tables.Count > 2)
                {
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        DataTable dt_question = ds.Tables[1];

                        JobSeekInvestElist.ForEach(p =>
                        {
                            // Each entry gets its own list built from the whole question table.
                            p.QuestionDetail = ConvertHelper<QuestionDetail>.FillModel(dt_question);
                            if (ds.Tables[2].Rows.Count > 0)
                            {
                                DataTable dt_Answer = ds.Tables[2];
                                // Answers are matched with DataTable.Select; for example, question
                                // 7 receives only the rows whose QuestionID is 7.
                                p.QuestionDetail.ForEach(q => q.AnswerDetail = ConvertHelper<AnswerDetail>.FillModel(dt_Answer.Select("QuestionID=" + q.QuestionID)));
                            }
                        }
                        );
                    }
                }
            }
            // Record holds one element, the whole list, even when that list is empty.
            dataResult.Record = new List<object>();
            dataResult.Record.Add(JobSeekInvestElist);
            dataResult.NWRespCode = "0000";
            dataResult.NWErrMsg = "获取调查管理成功";

            return dataResult;
        }

        public JobSeekInvest()
        {
        }

        //保存应聘者调查答案
        public ResponseData SaveAnswer(List<SaveAnswerDetail> AnserDetail)
        {
            ResponseData dataResult = new ResponseData();

            ReturnCode r_code = new ReturnCode();
            string sql = "";
            if (AnserDetail.Count > 0)
            {
                // For three answers this builds three INSERT statements separated by newlines, all
                // sent in one Execute call.
                for (int i = 0; i < AnserDetail.Count; i++)
                {
                    sql += @"INSERT INTO JobSeeker_InvestResult(JobSeekerID,QuestionID,AnswerID,AnswerValue,AnswerString) 
VALUES('" + SqlText(AnserDetail[i].JobSeekID) + @"','" + SqlText(AnserDetail[i].QuestionID) + "','" + SqlText(AnserDetail[i].AnswerID) + "','" + SqlText(AnserDetail[i].AnswerValue) + @"','" + SqlText(AnserDetail[i].AnswerString) + @"') 
";
                }
            }
            // An empty answer list produces no SQL and no database call, but still reports
            // success.
            if (!string.IsNullOrEmpty(sql))
            {
                r_code = COSystemLib.DataSource.Execute(sql, null);
                if (r_code.Code < 0)
                {
                    // The failure code is always "-100", not the code returned by Execute.
                    dataResult.NWRespCode = "-100";
                    dataResult.NWErrMsg = r_code.Summary;
                    return dataResult;
                }
            }


            dataResult.NWRespCode = "0000";
            dataResult.NWErrMsg = "保存调查答案成功";
            return dataResult;
        }

        //转义SQL字符串中的单引号
        private static string SqlText(object value)
        {
            // Convert.ToString turns a null value into an empty string. Each quote is doubled, so
            // O'Neil becomes O''Neil inside the quoted literal.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
