/*
 * Parses a delimited condition string into a Hashtable and adds the session user ID. It passes
 * those values as typed parameters to stored procedures that return inspection search results and
 * progress history. It also reads a task's detail rows with a direct query. SendMsgToManager
 * queries unfinished detail items and sends each user one text message built from a named
 * template. The query's ORDER BY keeps each user's rows together, and the send loop depends on
 * that. Search methods read HttpContext.Current.Session, so they need a live web request.
 */
namespace ObteLix.Sales.Routine
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Text.RegularExpressions;
    using System.Web;
    using COSystemLib;
    using COSystemLib.Base;
    using Newtonsoft.Json;
    using MessageLib;
    /// <summary>
    /// Inspection类
    /// </summary>
    public class Inspection
    {
        public Inspection()
        { }
        /// <summary>
        /// 将同.Net的Request.QueryString中获取指定名称的值一样。
        /// </summary>
        /// <param name="condition_string">Request.QueryString</param>
        ///<param name="p_1">参数间的分割符号</param>
        ///<param name="p_2">单参数值及属性间的分割符号</param>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] record_char = { p_1 }, property_char = { p_2 };
            string[] record = new string[] { }, property;
            Hashtable result = new Hashtable();
            
            // Splits on p_1 into records and each record on p_2, using only the first two parts;
            // e.g. "A=1§B=x%20y" with '§', '=' and need_decode gives A→"1", B→"x y". A null
            // condition_string throws here.
            record = condition_string.Split(record_char);
            //参数部分
            for (int i = 0; i < record.Length; i++)
            {
                property = record[i].Split(property_char);
                //属性名称前后没空格
                string tmp_name = property[0];
                // A record with no p_2 gets an empty value, and anything after a second p_2 is
                // dropped, so "A=1=2" yields "1". Only the value is URL-decoded, never the name.
                string tmp_val = property.Length > 1 ? property[1] : "";
                if (need_decode)
                    tmp_val = HttpUtility.UrlDecode(tmp_val);
                // Empty names, such as those from a trailing or doubled separator, are skipped
                // before Add.
                if (tmp_name.Length == 0)
                    continue;
                // Hashtable.Add throws ArgumentException if the same name appears twice in the
                // condition string.
                result.Add(tmp_name, tmp_val);
            }
            return result;
        }
        #region 督查督办查询
        /// <summary>
        /// 督查督办查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable InspectionSearch(string Condition)
        {
            #region 参数解析，取得查询参数

            Hashtable Params = new Hashtable();
            // The Hashtable created on the line above is replaced by the parsed result.
            Params = StringToHashTable(Condition, '§', '=', true);

            // The indexer overwrites any UserID sent in the condition string, so the procedure
            // always gets the session user.
            Params["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            #endregion
            // Turns a '∝'-separated status list into a quoted, comma-separated list, e.g. "1∝3"
            // becomes "'1','3'"; an empty or missing status stays "".
            string gProcessStatus = PublicFuction.CNullToStr(Params["ProcessStatus"]) == "" ? "" : ("'" + PublicFuction.CNullToStr(Params["ProcessStatus"]) + "'").Replace("∝", "','");//督办状态
            ParameterList Pl = new ParameterList();
            Pl.addParameter("@ProcessStatus", System.Data.SqlDbType.VarChar, 50, gProcessStatus);//督办状态
            Pl.addParameter("@BeginInspectionDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Params["BeginInspectionDate"]));//下发起始日期
            Pl.addParameter("@EndInspectionDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Params["EndInspectionDate"]));//下发截至日期
            Pl.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Params["IsToExcel"]));//是否导出excel
            Pl.addParameter("@ManageDepartmentID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(Params["ManageDepartmentID"]));//督办部门
            Pl.addParameter("@ManageDetailDepartmentID", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(Params["ManageDetailDepartmentID"]));//责任部门
            Pl.addParameter("@InspectionFrom", System.Data.SqlDbType.VarChar, 500, PublicFuction.CNullToStr(Params["InspectionFrom"]));//督办来源
            Pl.addParameter("@TimeRequest", System.Data.SqlDbType.VarChar, 500, PublicFuction.CNullToStr(Params["TimeRequest"]));//去控时间
            Pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(Params["UserID"]));//用户ID

            DataTable dt = new DataTable();
            // The stored procedure fills dt, which is returned as filled.
            ReturnCode rc = DataSource.RunProc("Sales_Inspection_Search", Pl, dt);
            return dt;
        }

        /// <summary>
        /// 根据taskId查询明细列表
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable GetInspectionDetailList(string TaskID)
        {
            DataTable dt = new DataTable();
            string sql = @"
                select a.* from Sales_BPM_Inspection_Detail a with(nolock)
                where a.TaskID = @TaskID
                order by a.ID 
                ";
            ParameterList pl = new ParameterList();
            // TaskID arrives as a string and is converted with CNullToInt before binding; rows
            // come back ordered by ID.
            pl.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(TaskID));
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 督查督办工作进展历史查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable InspectionWorkProgressHistorySearch(string Condition)
        {
            #region 参数解析，取得查询参数

            Hashtable Params = new Hashtable();
            Params = StringToHashTable(Condition, '§', '=', true);

            // As in InspectionSearch, the session user ID replaces any UserID in the condition.
            Params["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            #endregion
            ParameterList Pl = new ParameterList();
            Pl.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(Params["TaskID"]));
            Pl.addParameter("@BeginOpDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Params["BeginOpDate"]));//时间点起始时间
            Pl.addParameter("@EndOpDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Params["EndOpDate"]));//时间点截至时间
            Pl.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Params["IsToExcel"]));//是否导出excel
            Pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(Params["UserID"]));//用户ID

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_Inspection_WorkProgressHistory_Search", Pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns TemplateContent from the first row whose TemplateName matches, or "" when none
        /// does; SendMsgToManager treats "" as a reason to send nothing.
        /// </summary>
        private string GetMsgTemplate(string TmpName)
        {
            string sMsgTemplate = "";
            DataTable dt = new DataTable();
            string sqlext1 = "select * from CRM_Template with(nolock) where TemplateName=@TemplateName";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TemplateName", System.Data.SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(TmpName));
            DataSource.Query(sqlext1, pl, dt);
            if (dt.Rows.Count > 0)
            {
                sMsgTemplate = dt.Rows[0]["TemplateContent"].ToString();
            }
            return sMsgTemplate;
        }

        /// <summary>
        /// 替换字符串
        /// </summary>
        /// <param name="str">查询电话号码的参数</param>
        /// <returns></returns>
        public string My_Replace(string str)
        {
            string str1 = "";
            // Turns each separator a phone field may hold into a comma, so the caller can Split on
            // ',' and test each piece; e.g. "13812345678/13912345678" becomes
            // "13812345678,13912345678".
            str1 = str.Replace(' ', ',');
            str1 = str1.Replace('|', ',');
            str1 = str1.Replace('.', ',');
            str1 = str1.Replace('。', ',');
            str1 = str1.Replace('、', ',');
            str1 = str1.Replace('/', ',');
            str1 = str1.Replace("\n", ",");
            str1 = str1.Replace("\r\n", ",");
            //修剪可能留在字符串前后的尾随空白字符。
            str1 = str1.Trim();
            return str1;
        }

        /// <summary>
        /// 是否是以13、15、17、18开头的11位手机号，可带+86、86或0前缀
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <returns></returns>
        public bool IsValidMobileNo(string MobileNo)
        {
            // Anchored pattern: optional "+86", "86" or "0", then "1", one character from the
            // class, then nine more digits. E.g. "+8613812345678" matches, "12812345678" does not,
            // and surrounding spaces make it fail. A null argument throws ArgumentNullException.
            return System.Text.RegularExpressions.Regex.IsMatch(MobileNo, @"^((\+86)|(86)|(0))?(1[3,5,7,8][0-9])\d{8}$");
        }

        /// <summary>
        /// 高管督办即将超时提示
        /// </summary>
        public void SendMsgToManager()
        {
            // Keeps detail rows whose creation task is Approved or Running and whose close is not
            // complete. The inner join to System_ParamValue keeps only items whose days from today
            // until TimeRequest equal a configured ParamValue of that type. That row's
            // ParamValueName becomes [text]. The sort by account, numeric ParamValue and TaskID
            // puts each user's rows for one label together, as the grouping loop needs.
            string sqlext = @"select InsM.Number,System_Users.MobilePhone, System_Users.userid,InsD.DetailReportPerson,RequestDate.ParamValueName as [text],InsM.TaskID
	                        from Sales_BPM_Inspection_Detail InsD with(nolock)
	                        left join Sales_BPM_Inspection InsM with(nolock) on InsD.TaskID=InsM.TaskID
	                        left join bpmdb..BPMInstTasks CreateTask on CreateTask.TaskID=InsM.TaskID
	                        left join bpmdb..BPMInstTasks CloseTask on CloseTask.TaskID=InsD.ClosedTaskID
	                        left join System_Users on InsD.DetailReportAccount=System_Users.Account
	                         join System_ParamValue RequestDate on DATEDIFF(day,getdate(), CONVERT(datetime, InsD.TimeRequest)) =RequestDate.ParamValue and RequestDate.ParamTypeID=10059210
	                        where  CreateTask.State in('Approved','Running') and  
                            ( CloseTask.FinishAt is null or CloseTask.FinishAt='' or CloseTask.State <> 'Approved' or InsD.ClosedStatus<>2)
                            order by DetailReportAccount,convert(decimal, ParamValue) ,TaskID

                    ";
            DataSet Ds = new DataSet();
            DataSource.Query(sqlext, Ds);
            if (Ds.Tables.Count > 0)
            {
                // Without this template no message is built or sent for any row.
                string sMsgTemplate = GetMsgTemplate("督查督办要求期限通知");
                if (sMsgTemplate != "")
                {
                    // Any exception ends the whole run with nothing reported. That includes
                    // a failed send. Rows after the failing one
                    // are not processed.
                    try
                    {
                        string strMobileNo = string.Empty;
                        // -1 marks that no user group has started yet, so the first row flushes
                        // nothing.
                        long iUserId = -1;
                        string sMessage = "";
                        string sTaskNumber = "";
                        string sNumber = "";
                        string MobileNo = "";
                        string sDetailReportPerson = "";
                        string MobilePhone;
                        string sText = "";
                        string[] strArr;
                        int iNum = 0;
                        ReturnCode rc;
                        foreach (DataRow dr in Ds.Tables[0].Rows)
                        {
                            // Rows with no matched System_Users account are skipped without
                            // closing or changing the current group.
                            if (dr["userid"] == DBNull.Value)
                                continue;
                            // A group is one user plus one [text] label; a change in either closes
                            // the previous group.
                            if (long.Parse(dr["userid"].ToString()) != iUserId || dr["text"].ToString() != sText)
                            {
                                // Flush the finished group: append the line for its last task,
                                // then send only if a valid mobile number was found.
                                if (iUserId != -1)
                                {
                                    if (sTaskNumber != "")
                                    {
                                        // Fills the [Task], [num] and [text] placeholders; [num]
                                        // is the count of detail rows for that task within the
                                        // group.
                                        sMessage += sMsgTemplate.Replace("[Task]", sNumber).Replace("[num]", iNum.ToString()).Replace("[text]", sText);
                                    }
                                    if (MobileNo.Length > 0)
                                    {
                                        // Only sTaskNumber, the TaskID of the group's last task,
                                        // is passed, even when the message covers several tasks.
                                        rc = new MessageInfo().SendMessage(MobileNo, sDetailReportPerson, sMessage, sTaskNumber, "105", iUserId);
                                    }
                                }
                                sDetailReportPerson = dr["DetailReportPerson"].ToString();
                                MobilePhone = dr["MobilePhone"].ToString();
                                // The user's MobilePhone field may list several numbers; the
                                // pieces are tested in order.
                                strArr = My_Replace(MobilePhone).Split(new char[] { ',' });
                                MobileNo = "";
                                // Stops at the first piece that passes IsValidMobileNo; if none
                                // passes, MobileNo stays "" and the group is not sent.
                                for (int i = 0; i < strArr.Length; i++)
                                {
                                    if (IsValidMobileNo(strArr[i]))
                                    {
                                        MobileNo = strArr[i];
                                    }
                                    if (MobileNo.Length > 0)
                                    {
                                        break;
                                    }
                                }
                                sText = dr["text"].ToString();
                                iUserId = long.Parse(dr["userid"].ToString());
                                sMessage = "";
                                sTaskNumber = "";
                                iNum = 0;
                            }
                            // Within a group, a new TaskID appends the previous task's line. E.g.
                            // user 7, label L, rows for tasks 10, 10, 11 give template(10's
                            // Number, 2, L) followed by template(11's Number, 1, L) in one
                            // message.
                            if (dr["TaskID"].ToString() != sTaskNumber)
                            {
                                if (sTaskNumber != "")
                                {
                                    sMessage += sMsgTemplate.Replace("[Task]", sNumber).Replace("[num]", iNum.ToString()).Replace("[text]", sText);
                                }
                                sTaskNumber = dr["TaskID"].ToString();
                                // sNumber holds the master Number shown in [Task], while
                                // sTaskNumber tracks the TaskID used to detect task changes.
                                sNumber = dr["Number"].ToString();
                                iNum = 0;
                            }
                            // Counts this detail row toward the current task's [num].
                            iNum++;
                        }
                        // The last group has no following row to trigger its flush, so it is
                        // appended and sent here after the loop.
                        if (iUserId != -1)
                        {
                            if (sTaskNumber != "")
                            {
                                sMessage += sMsgTemplate.Replace("[Task]", sNumber).Replace("[num]", iNum.ToString()).Replace("[text]", sText);
                            }
                            if (MobileNo.Length > 0)
                            {
                                rc = new MessageInfo().SendMessage(MobileNo, sDetailReportPerson, sMessage, sTaskNumber, "105", iUserId);
                            }
                        }


                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        #endregion
    }
}
