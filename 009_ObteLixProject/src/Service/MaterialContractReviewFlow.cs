/*
 * Runs the BPM handler for a contract review process. On a POST, or on any other call whose step
 * has the submit action recorded in BPMInstProcSteps, DoCustomBusiness calls DoBusiness, which
 * rebuilds the task's detail rows from the DetailData text on the flow record. Other steps,
 * deletion and approval each run their own stored procedure with the task and the session user. A
 * procedure may return "code|summary" in the first cell of the first row, which replaces the
 * ReturnCode from the call. A negative code becomes the message handed back to the flow.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Xml;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Project.Service
{
    public class MaterialContractReviewFlow : CustomBPMHandler
    {
        
        public MaterialContractReviewFlow()
        {
            this.processName = "采购合同评审流程";
        }

        public MaterialContractReviewFlow(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        public MaterialContractReviewFlow(int taskid)
            : base(taskid)
        {
            this.processName = "采购合同评审流程";
        }

        /// <summary>
        /// 自定义表单的业务实现
        /// </summary>
        /// <param name="TaskID">TaskID</param>
        /// <param name="StepID">StepID</param>
        /// <param name="Method">方法</param>
        /// <param name="IsFinished">是否完成</param>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            if (Method.ToUpper().Equals("POST"))    //第一步提交，入库任务
            {
                DoBusiness(TaskID);
            }
            else
            {
                DataTable dt = new DataTable();
                ReturnCode result = new ReturnCode();
                ParameterList stepParas = new ParameterList();
                stepParas.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                // Reads the action chosen at this step. The table name is prefixed with
                // BPMDBSetting.DBNameSql, while StepID is passed as a parameter.
                DataSource.Query("select SelAction from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps where StepID = @StepID", stepParas, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // A step whose SelAction equals the fixed submit text is handled like the POST
                    // case and rebuilds the detail rows. Every other action goes to the
                    // custom-business procedure.
                    if (PublicFuction.CNullToStr(dt.Rows[0]["SelAction"]).Equals("提交"))
                    {
                        DoBusiness(TaskID);
                    }
                    else
                    {
                        try
                        {
                            ParameterList paraList = new ParameterList();
                            paraList.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                            paraList.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);                            
                            paraList.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                            paraList.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                            // The session user is sent as UserID, or "1" when the session holds
                            // none. A missing HttpContext throws inside the try and ends as code
                            // -999.
                            paraList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                            string proc = "Project_MaterialContractReview_BPM_CustomBusiness";

                            result = DataSource.RunProc(proc, paraList, dt);

                            if (dt != null && dt.Rows.Count > 0)
                            {
                                string value = dt.Rows[0][0].ToString();
                                // IndexOf greater than zero means a separator after at least one
                                // character. For "-2|No contract", Code becomes -2 and Summary
                                // becomes "No contract". A value with no separator, or one
                                // starting with "|", leaves RunProc's ReturnCode unchanged.
                                if (value.IndexOf("|") > 0)
                                {
                                    result.Code = PublicFuction.CNullToInt(value.Split('|')[0]);
                                    result.Summary = value.Split('|')[1];
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                            // Any exception, from a conversion or a database call, is forced to
                            // -999 so that the check below returns its message.
                            result.Code = -999;
                        }
                        // A failed procedure is returned to the flow as its message.
                        if (result.Code < 0)
                        {
                            return result.Summary.ToString();
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Runs the before-delete procedure and allows the deletion only when the resulting code is
        /// exactly 100. Any other code, including -999 from an exception, throws NSBPMException
        /// carrying the summary, so the method never returns false.
        /// </summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode result = new ReturnCode();

            try
            {
                ParameterList paraList = new ParameterList();
                // base.TaskID must convert to an int. A non-numeric value throws here, is caught,
                // becomes -999 and so blocks the deletion.
                paraList.addParameter("@TaskID", SqlDbType.Int,0, Convert.ToInt32(base.TaskID));                
                paraList.addParameter("@UserID",SqlDbType.BigInt,0,HttpContext.Current.Session["UserID"]!=null?HttpContext.Current.Session["UserID"].ToString():"1");
                
                string proc = "Project_MaterialContractReview_BPM_BeforeDelete";

                result = DataSource.RunProc(proc, paraList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string value = dt.Rows[0][0].ToString();
                    if (value.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(value.Split('|')[0]);
                        result.Summary = value.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                result.Code = -999;
            }

            if (result.Code == 100)
            {
                return true;
            }
            else
            {
                throw new NSBPMException(result.Summary.ToString());
            }
        }


        /// <summary>
        /// 审批通过        
        /// </summary>
        public override string Approved()
        {
            // Follows the same pattern as BeforeDelete, but a negative code is returned as text
            // instead of thrown. Any code of zero or more, not only 100, counts as success.
            DataTable dt = new DataTable();
            ReturnCode result = new ReturnCode();

            try
            {
                ParameterList paraList = new ParameterList();
                paraList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(base.TaskID));                
                paraList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Project_MaterialContractReview_BPM_Approved";

                result = DataSource.RunProc(proc, paraList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string value = dt.Rows[0][0].ToString();
                    if (value.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(value.Split('|')[0]);
                        result.Summary = value.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                result.Code = -999;
            }

            // As in DoCustomBusiness, a failed procedure is returned to the flow as its message.
            return result.Code < 0 ? result.Summary.ToString() : "";
        }

        /// <summary>
        /// Replaces the task's detail rows in one SQL batch that deletes the rows and then inserts
        /// one row per record. It returns an error message for a malformed record and an empty
        /// string otherwise, including when no flow record exists.
        /// </summary>
        private string DoBusiness(string TaskID)
        {
            DataTable dt = new DataTable();

            ParameterList queryParas = new ParameterList();
            queryParas.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            DataSource.Query("select ProjectID,DetailData from Project_MaterialContractReview_Flow where TaskID = @TaskID", queryParas, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                long projectID = PublicFuction.CNullToInt64(dt.Rows[0]["ProjectID"]);
                string detailData = dt.Rows[0]["DetailData"].ToString();

                // Empty DetailData leaves the existing detail rows untouched, because the batch is
                // never built.
                if (!string.IsNullOrEmpty(detailData))
                {
                    
                    StringBuilder sbSql = new StringBuilder();
                    ParameterList execParas = new ParameterList();
                    execParas.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                    int rowIndex = 0;

                    // With XACT_ABORT on, a failing insert rolls back the whole transaction in SQL
                    // Server, so the earlier delete is undone too.
                    sbSql.Append("set xact_abort on begin transaction ");
                    sbSql.AppendLine(" delete from Project_MaterialContractReview_Detail where TaskID = @TaskID");
                    foreach (string line in detailData.Split('§'))
                    {
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }

                        string[] values = line.Split('∝');
                        // A record with other than six fields returns the error text before
                        // Execute is called, so nothing is deleted or inserted.
                        if (values.Length != 6)
                        {
                            return "材料明细数据有误，请联系开发商！";
                        }
                        // Record n uses parameters @Dn_0 to @Dn_4, so the second record gets @D1_0
                        // to @D1_4. The first five fields fill MaterialName, Pattern,
                        // MaterialCount, BidPrice and Summery in that order. The sixth field is
                        // counted but not stored.
                        string name = "@D" + rowIndex;
                        sbSql.Append(" insert into Project_MaterialContractReview_Detail(TaskID,ProjectID,MaterialName,Pattern,MaterialCount,BidPrice,Summery) values(")
                            .Append(taskID).Append(",")
                            .Append(projectID).Append(",")
                            .Append(name).Append("_0,").Append(name).Append("_1,")
                            .Append(name).Append("_2,")
                            .Append(name).Append("_3,")
                            .Append(name).Append("_4)");
                        for (int i = 0; i < 5; i++)
                        {
                            execParas.addParameter(name + "_" + i, SqlDbType.NVarChar, 4000, values[i]);
                        }
                        rowIndex++;
                    }
                    sbSql.Append("commit transaction ");
                    // If DetailData holds only separators, no insert is added and the batch just
                    // deletes the task's existing rows.
                    DataSource.Execute(sbSql.ToString(), execParas);
                }
            }
            return "";
        }

    }
}
