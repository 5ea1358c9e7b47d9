/*
 * Serves the quality-survey feature by calling stored procedures for reads and building SQL
 * batches for answer writes. Read methods pass request fields as typed parameters and map the
 * first result table into response lists. For questionnaires, they also nest questions and answer
 * options from the second and third tables by matching IDs. SaveResult and SaveResult_YF parse one
 * delimited answer string into per-question delete, insert and update statements, bind each answer
 * text as a numbered parameter, and send the whole batch in one Execute call. SaveResult,
 * SaveResult_YF and SaveThirdSurveyData return a ReturnCode whose Code starts at 1 and becomes -1,
 * with the exception message, on any failure inside their try block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.Base;
using SydeBex.Entity.Quality;

namespace SydeBex.BLL.Quality
{
    /// <summary>
    /// Holds no fields; each method builds its own parameter list and DataSet, so calls share no
    /// state.
    /// </summary>
    public class QualitySurveyPlan
    {
        /// <summary>
        /// 获取调查计划、登录人下的用户ID
        /// </summary>
        public List<QualitySurveyPlanE_GetPlan_Response> GetByOpUserID(QualitySurveyPlanE_GetPlan_Request o, Int64 userID)
        {
            ParameterList inParam = new ParameterList();
            inParam.addParameter("@OpUserID"  , SqlDbType.BigInt  , 8   , userID); //用户ID
            inParam.addParameter("@HouseID"   , SqlDbType.BigInt  , 8   , o.HouseID); //房屋

            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_GetByOpUserID", inParam, ds);

            List<QualitySurveyPlanE_GetPlan_Response> result = ConvertHelper<QualitySurveyPlanE_GetPlan_Response>.FillModel(ds.Tables[0]);
            
            return result;
        }

        /// <summary>
        /// 保存调查对象信息
        /// </summary>
        public List<QualitySurveyPlanE_SaveObject_Response> ObjectInsertByOpUserID(QualitySurveyPlanE_SaveObject lst, Int64 userID)
        {
            // The whole request object is serialized to one XML document and sent as a single
            // Xml-typed parameter, so the procedure reads every object to save from that document,
            // with the caller's user ID alongside.
            string xml = XmlHelper<QualitySurveyPlanE_SaveObject>.EntityToXml(lst);
            ParameterList inParam = new ParameterList();
            inParam.addParameter("@Xml"  , SqlDbType.Xml     , -1  , xml);
            inParam.addParameter("@OpUserID"  , SqlDbType.BigInt  , 8   , userID); //用户ID

            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_ObjectInsertByOpUserID", inParam, ds);

            // The procedure's first result table is returned as the save result, one response
            // object per row.
            List<QualitySurveyPlanE_SaveObject_Response> result = ConvertHelper<QualitySurveyPlanE_SaveObject_Response>.FillModel(ds.Tables[0]);

            return result;
        }

        /// <summary>
        /// 我的调查记录
        /// </summary>
        public List<QualitySurveyPlanE_QueryList_Response> QueryList(QualitySurveyPlanE_Query_Request o, Int64 userID, out Int32 total)
        {
            ParameterList inParam = new ParameterList();
            // PageIndex and PageSize are handed to the procedure, which does the paging; this
            // method only maps the page that comes back.
            inParam.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex); //页码
            inParam.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize); //分页大小
            // CustomerInfo and HouseID are sent as NVarChar text rather than numeric IDs, so how
            // they match is decided inside the procedure.
            inParam.addParameter("@CustomerInfo", SqlDbType.NVarChar, -1, o.CustomerInfo); //客户
            inParam.addParameter("@HouseID", SqlDbType.NVarChar, 250, o.HouseID); //房屋
            inParam.addParameter("@SurveyStatus", SqlDbType.NVarChar, 250, o.SurveyStatus);
            // Begin and end dates are sent as strings of up to 20 characters, so their format is
            // read by the procedure, not parsed here.
            inParam.addParameter("@SurveyBeginDate", SqlDbType.VarChar, 20, o.SurveyBeginDate);
            inParam.addParameter("@SurveyEndDate", SqlDbType.VarChar, 20, o.SurveyEndDate);
            inParam.addParameter("@OpUserID", SqlDbType.BigInt, 8, userID);

            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_QueryList", inParam, ds);

            List<QualitySurveyPlanE_QueryList_Response> result = ConvertHelper<QualitySurveyPlanE_QueryList_Response>.FillModel(ds.Tables[0]);

            // When the procedure returns a second table, its first cell is taken as the total
            // across all pages, e.g. a page of 10 rows with 37 matches gives total 37; without
            // that table, total falls back to the rows on this page.
            if (ds.Tables.Count > 1)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                total = result.Count;
            }

            return result;
        }

        /// <summary>
        /// 获取调查问卷信息
        /// </summary>
        public List<QualitySurveyPlanE_Result_Response> GetQuestion(QualitySurveyPlanE_Result_Request o)
        {
            ParameterList inParam = new ParameterList();
            inParam.addParameter("@SurveyObjectID" , SqlDbType.BigInt  , 8   , o.SurveyObjectID); //调查对象

            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_GetQuestionByID", inParam, ds);

            // Table 0 holds the plans, table 1 the questions and table 2 the answer options;
            // nesting runs only when at least one plan came back and all three tables exist,
            // otherwise plans are returned without their question lists being assigned.
            List<QualitySurveyPlanE_Result_Response> result = ConvertHelper<QualitySurveyPlanE_Result_Response>.FillModel(ds.Tables[0]);
            if (result.Count > 0 && ds.Tables.Count > 2)
            {
                if (ds.Tables[1].Rows.Count > 0)
                {
                    result.ForEach((p =>
                    {
                        // DataTable.Select keeps the question rows whose SurveyPlanID equals this
                        // plan's ID, e.g. plan 5 builds the filter text "SurveyPlanID=5", so the
                        // ID must render as a plain number.
                        p.QuestionDetailList = ConvertHelper<QualitySurveyPlanE_QuestionDetail>.FillModel(ds.Tables[1].Select("SurveyPlanID=" + p.SurveyPlanID));
                        // Answer options are attached only when table 2 has rows; otherwise each
                        // question keeps whatever AnswerDetailList it already had.
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            p.QuestionDetailList.ForEach((q =>
                            {
                                // Each question receives the answer rows whose QuestionID matches
                                // its own, using the same text filter as the question lookup.
                                q.AnswerDetailList = ConvertHelper<QualitySurveyPlanE_AnswerDetail>.FillModel(ds.Tables[2].Select("QuestionID=" + q.QuestionID));
                            }));
                        }
                    }));
                }
            }

            return result;
        }

        /// <summary>
        /// 保存问卷调查结果
        /// </summary>
        public ReturnCode SaveResult(QualitySurveyPlanE_SaveResult lst, Int64 userID)
        {
            // Code starts at 1 and is replaced by Execute's result, by -1 from the empty-data
            // branch, or by -1 from the catch block.
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            try
            {
                StringBuilder sb = new StringBuilder();
                ParameterList pL = new ParameterList();
                int paramIndex = 0;
                // AnswerInfo holds one segment per question separated by '￥'; each segment is
                // questionID￡optionIDs￡texts, with option IDs and their fill-in texts each
                // separated by '§' in matching order. Example: "12￡3§4￡x§y￥13￡￡" saves options 3
                // and 4 with texts x and y for question 12 and clears question 13. A null
                // AnswerInfo throws and ends in the catch with Code -1.
                string[] AnswerArray = lst.AnswerInfo.Split(new char[]{'￥'}); //有数据就解析

                if (AnswerArray.Length == 0)
                {
                    rc.Code = -1;
                    rc.Summary = "没有数据可以提交！";
                }
                else
                {
                    foreach (string question in AnswerArray)
                    {
                        string[] quArray = question.Split(new char[]{'￡'});
                        // Parsing through Int64 puts only a number into the SQL text; a
                        // non-numeric ID, or a segment with fewer than three '￡'-separated parts,
                        // throws and ends in the catch with Code -1 before anything is executed.
                        string QuestionID = Int64.Parse(quArray[0]).ToString(); //问题ID
                        string QuArray = quArray[1]; //选项
                        string Arr = quArray[2]; //选项对应填空
                        // delAnswer is a comma-wrapped list of the option IDs already written for
                        // this question, reset for every question, e.g. ",3,4," after options 3
                        // and 4.
                        string delAnswer = ",";
                        // Each listed question first has its existing results for this survey
                        // object deleted, so the inserts below replace earlier answers, and a
                        // question with no options ends up with no result rows.
                        sb.Append("delete from Quality_SurveyResult where SurveyObjectID = " + lst.SurveyObjectID + " and QuestionID = " + QuestionID).Append("\r\n");
                        if (QuArray.Length > 0)
                        {
                            string[] QuArr = QuArray.Split(new char[] { '§' });
                            // Texts are looked up by the option's position, so the texts part
                            // needs at least as many '§' pieces as the options part or the lookup
                            // throws and the whole save fails.
                            string[] Ar = Arr.Split(new char[] { '§' });

                            for (int i = 0; i < QuArr.Length; i++)
                            {
                                string AnswerID = Int64.Parse(QuArr[i]).ToString();
                                // paramIndex is shared across all questions, so every answer text
                                // gets its own name (@AnswerValue0, @AnswerValue1, and so on)
                                // within the one batch; texts are bound as parameters while IDs
                                // are written into the SQL text.
                                string AnswerParam = "@AnswerValue" + paramIndex++;
                                pL.addParameter(AnswerParam, SqlDbType.NVarChar, -1, Ar[i]);
                                // The first occurrence of an option within a question inserts a
                                // row; a repeat, e.g. options "3§3" with texts "a§b", inserts 3
                                // with a and then updates that row to b, so the last text wins.
                                // The check compares the unparsed option text.
                                if (delAnswer.IndexOf("," + QuArr[i] + ",") == -1)
                                {
                                    sb.Append("insert into Quality_SurveyResult (SurveyObjectID, QuestionID, AnswerID, AnswerValue, CreateUserID, UpdateUserID) values (" + lst.SurveyObjectID + "," + QuestionID + "," + AnswerID + "," + AnswerParam + "," + userID + "," + userID + ")").Append("\r\n");
                                }
                                else
                                {
                                    sb.Append("update Quality_SurveyResult set UpdateUserID=" + userID + ",UpdateDate=GetDate(),AnswerValue=" + AnswerParam + " where SurveyObjectID = " + lst.SurveyObjectID + " and QuestionID = " + QuestionID + " and AnswerID=" + AnswerID).Append("\r\n");
                                }
                                delAnswer += QuArr[i] + ",";
                            }
                        }
                    }

                    //更新状态
                    sb.Append("update Quality_SurveyObject set SurveyStatus=1,UpdateUserID=" + userID + ",UpdateDate=GetDate(),SurveyLat=@SurveyLat,SurveyLng=@SurveyLng,SurveyLocation=@SurveyLocation where ID = "+lst.SurveyObjectID).Append("\r\n");
                    // The status update appended just above sets the survey object's status to 1
                    // and records where the survey was taken; its three location values are bound
                    // here.
                    pL.addParameter("@SurveyLat", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(lst.SurveyLat));
                    pL.addParameter("@SurveyLng", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(lst.SurveyLng));
                    pL.addParameter("@SurveyLocation", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(lst.SurveyLocation));

                    // All deletes, inserts, updates and the status change run as one batch in a
                    // single Execute call; a Code of 0 or below is rethrown so the catch reports
                    // it as -1 with the same summary.
                    rc = DataSource.Execute(sb.ToString(), pL);
                    if (rc.Code <= 0) { throw new Exception(rc.Summary); }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or from the database become Code -1 with their message,
                // so callers get a ReturnCode rather than an exception.
                rc.Code = -1;
                rc.Summary = ex.Message;
            }

            return rc;
        }

        /// <summary>
        /// 获取调查计划（按客户、房间）
        /// </summary>
        public List<QualitySurveyPlanE_GetPlan_YF_Response> GetByOpUserID_YF(QualitySurveyPlanE_GetPlan_YF_Request o, Int64 userID)
        {
            ParameterList inParam = new ParameterList();
            inParam.addParameter("@SurveyCustomerID", SqlDbType.BigInt, 8, o.SurveyCustomerID); //客户ID
            inParam.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID); //房间ID

            System.Data.DataSet ds = new System.Data.DataSet();
            // Looks up plans for one customer and house ID and maps the first result table.
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_GetByOpUserID_YF", inParam, ds);

            List<QualitySurveyPlanE_GetPlan_YF_Response> result = ConvertHelper<QualitySurveyPlanE_GetPlan_YF_Response>.FillModel(ds.Tables[0]);

            return result;
        }

        /// <summary>
        /// 获取调查问卷信息
        /// </summary>
        public List<QualitySurveyPlanE_Result_YF_Response> GetQuestion_YF(QualitySurveyPlanE_Result_YF_Request o)
        {
            ParameterList inParam = new ParameterList();
            inParam.addParameter("@SurveyObjectID", SqlDbType.BigInt, 8, o.SurveyObjectID); //调查对象
            inParam.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, o.SurveyPlanID); //调查计划

            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode outParam = DataSource.RunProc("Quality_SurveyPlan_GetQuestionByID_YF", inParam, ds);

            // Uses the same nesting as GetQuestion: plans from table 0, questions from table 1 by
            // SurveyPlanID, and answer options from table 2 by QuestionID. Here the lookup is
            // driven by both a survey object ID and a plan ID.
            List<QualitySurveyPlanE_Result_YF_Response> result = ConvertHelper<QualitySurveyPlanE_Result_YF_Response>.FillModel(ds.Tables[0]);
            if (result.Count > 0 && ds.Tables.Count > 2)
            {
                if (ds.Tables[1].Rows.Count > 0)
                {
                    result.ForEach((p =>
                        {
                            p.QuestionDetailList = ConvertHelper<QualitySurveyPlanE_QuestionDetail>.FillModel(ds.Tables[1].Select("SurveyPlanID=" + p.SurveyPlanID));
                            if (ds.Tables[2].Rows.Count > 0)
                            {
                                p.QuestionDetailList.ForEach((q =>
                                {
                                    q.AnswerDetailList = ConvertHelper<QualitySurveyPlanE_AnswerDetail>.FillModel(ds.Tables[2].Select("QuestionID=" + q.QuestionID));
                                }));
                            }
                        }));
                }
            }

            return result;
        }

        /// <summary>
        /// 保存问卷调查结果（不记录操作人）
        /// </summary>
        public ReturnCode SaveResult_YF(QualitySurveyPlanE_SaveResult_YF lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            try
            {
                StringBuilder sb = new StringBuilder();
                ParameterList pL = new ParameterList();
                int paramIndex = 0;
                string[] AnswerArray = lst.AnswerInfo.Split(new char[] { '￥' }); //有数据就解析

                if (AnswerArray.Length == 0)
                {
                    rc.Code = -1;
                    rc.Summary = "没有数据可以提交！";
                }
                else if (lst.SurveyCustomerName == "")
                {
                    rc.Code = -1;
                    rc.Summary = "业主姓名为空！";
                }
                else if (lst.SurveyPlanID == 0)
                {
                    rc.Code = -1;
                    rc.Summary = "模板不存在！";
                }
                else
                {
                    // A SurveyObjectID of 0 means no survey object exists yet. The batch declares
                    // @SurveyObjectID, inserts the object with status 1 and user columns fixed to
                    // 1, and captures its new ID with SCOPE_IDENTITY for later statements. An
                    // existing object only has its update time refreshed.
                    if (lst.SurveyObjectID == 0)
                    {
                        sb.Append("declare @SurveyObjectID bigint").Append("\r\n");
                        // A HouseID whose string form is empty is stored as 0; customer name and
                        // phone are bound as parameters.
                        sb.Append("insert into Quality_SurveyObject(SurveyPlanID,HouseID,SurveyCustomerID,CustomerName,MobilePhone,SurveyStatus,CreateUserID,UpdateUserID)values(" + lst.SurveyPlanID + "," + (string.IsNullOrEmpty(lst.HouseID.ToString()) ? "0" : lst.HouseID.ToString()) + "," + lst.SurveyCustomerID + ",@SurveyCustomerName,@MobilePhone,1,1,1)").Append("\r\n");
                        pL.addParameter("@SurveyCustomerName", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(lst.SurveyCustomerName));
                        pL.addParameter("@MobilePhone", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(lst.MobilePhone));
                        sb.Append("SELECT @SurveyObjectID=SCOPE_IDENTITY()").Append("\r\n");
                    }
                    else
                    {
                        sb.Append("update Quality_SurveyObject set UpdateUserID=1,UpdateDate=GetDate() where ID=" + lst.SurveyObjectID).Append("\r\n");
                    }

                    foreach (string question in AnswerArray)
                    {
                        string[] quArray = question.Split(new char[] { '￡' });
                        string QuestionID = Int64.Parse(quArray[0]).ToString(); //问题ID
                        string QuArray = quArray[1]; //选项
                        string Arr = quArray[2]; //选项对应填空
                        string delAnswer = ",";
                        // Statements refer to @SurveyObjectID for a new object and to the literal
                        // ID otherwise; that T-SQL variable lives only for this batch, so every
                        // statement must go out in the same Execute call.
                        sb.Append("delete from Quality_SurveyResult where SurveyObjectID=" + (lst.SurveyObjectID == 0 ? "@SurveyObjectID" : lst.SurveyObjectID.ToString()) + " and QuestionID = " + QuestionID).Append("\r\n");
                        if (QuArray.Length > 0)
                        {
                            string[] QuArr = QuArray.Split(new char[] { '§' });
                            string[] Ar = Arr.Split(new char[] { '§' });

                            for (int i = 0; i < QuArr.Length; i++)
                            {
                                string AnswerID = Int64.Parse(QuArr[i]).ToString();
                                string AnswerParam = "@AnswerValue" + paramIndex++;
                                pL.addParameter(AnswerParam, SqlDbType.NVarChar, -1, Ar[i]);
                                // Applies the same first-insert, repeat-update rule as SaveResult,
                                // with the user columns fixed to 1 instead of a caller's ID.
                                if (delAnswer.IndexOf("," + QuArr[i] + ",") == -1)
                                {
                                    sb.Append("insert into Quality_SurveyResult (SurveyObjectID,QuestionID,AnswerID,AnswerValue,CreateUserID,UpdateUserID) values (" + (lst.SurveyObjectID == 0 ? "@SurveyObjectID" : lst.SurveyObjectID.ToString()) + "," + QuestionID + "," + AnswerID + "," + AnswerParam + ",1,1)").Append("\r\n");
                                }
                                else
                                {
                                    sb.Append("update Quality_SurveyResult set UpdateUserID=1,UpdateDate=GetDate(),AnswerValue=" + AnswerParam + " where SurveyObjectID = " + (lst.SurveyObjectID == 0 ? "@SurveyObjectID" : lst.SurveyObjectID.ToString()) + " and QuestionID=" + QuestionID + " and AnswerID=" + AnswerID).Append("\r\n");
                                }
                                delAnswer += QuArr[i] + ",";
                            }
                        }
                    }

                    // Unlike SaveResult, no location or status update is appended; status 1 is set
                    // only when a new object is inserted.
                    rc = DataSource.Execute(sb.ToString(), pL);
                    if (rc.Code <= 0) { throw new Exception(rc.Summary); }
                }
            }
            catch (Exception ex)
            {
                rc.Code = -1;
                rc.Summary = ex.Message;
            }

            return rc;
        }

        /// <summary>
        /// 保存第三方调查数据
        /// </summary>
        public ReturnCode SaveThirdSurveyData(ThirdSurveyData_SaveE o, Int64 UserID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            try
            {
                // Survey data or a customer name that is null, empty or only whitespace is
                // rejected before any parameter is built.
                if (PublicFuction.CNullToStr(o.SurveyData).Trim().Length == 0)
                {
                    rc.Code = -1;
                    rc.Summary = "没有答卷数据可以提交！";
                }
                else if (PublicFuction.CNullToStr(o.CustomerName).Trim().Length == 0)
                {
                    rc.Code = -1;
                    rc.Summary = "业主姓名为空！";
                }
                else
                {
                    ParameterList pL = new ParameterList();
                    DateTime surveyDate;
                    // If SurveyDate cannot be parsed, TryParse leaves surveyDate at
                    // DateTime.MinValue, and that value is bound.
                    DateTime.TryParse(o.SurveyDate, out surveyDate);
                    pL.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID); //客户ID
                    pL.addParameter("@CustomerName", SqlDbType.NVarChar, 50, o.CustomerName); //客户
                    pL.addParameter("@HouseName", SqlDbType.NVarChar, 200, o.HouseName); //房屋
                    pL.addParameter("@SurveyDate", SqlDbType.DateTime, 0, surveyDate); //发生时间
                    // SurveyData arrives Base64-encoded and is decoded to bytes, then read as
                    // UTF-8 text before storage; invalid Base64 throws FormatException, which the
                    // catch turns into Code -1.
                    pL.addParameter("@SurveyData", SqlDbType.NVarChar, -1, System.Text.Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(o.SurveyData)));
                    pL.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                    // A single parameterized insert stores the row, with the caller's user ID as
                    // both creator and updater.
                    rc = DataSource.Execute("insert into Quality_ThirdSurveyData(CustomerID,CustomerName,HouseName,SurveyDate,SurveyData,CreateUserID,UpdateUserID)values(@CustomerID,@CustomerName,@HouseName,@SurveyDate,@SurveyData,@UserID,@UserID)", pL);

                    if (rc.Code <= 0) { throw new Exception(rc.Summary); }
                }
            }
            catch (Exception ex)
            {
                rc.Code = -1;
                rc.Summary = ex.Message;
            }

            return rc;
        }
    }
}
