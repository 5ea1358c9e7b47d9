/*
 * Reads and writes marketing activity schemes and moves their amounts through the budget tables of
 * the database named by BPMDBSetting.DBName. Row queries append a raw SQL condition to a select on
 * Market_ActivityScheme. Searches call the Market_ActivityScheme_Search procedure with fields
 * parsed from a §-separated, URL-encoded condition string. Each of the four internal budget
 * methods builds one T-SQL batch inside set xact_abort on and an explicit transaction, runs it
 * with a single DataSource.Execute, and adjusts ApplyFreeze or ApplyedMoney columns per subject
 * code: Start adds to the freeze, Complete moves freeze into applied, UnFreeze subtracts the
 * freeze, and UndoModify subtracts applied.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using COSystemLib;
using System.Text;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace ObteLix.Sales.Market
{
    /// <summary>
    /// Data access for the Market_ActivityScheme table and its detail rows; queries and batches run
    /// through the inherited DataSource.
    /// </summary>
    public class ActivitySchemeDAO : BusinessBase
    {
        /// <summary>
        /// Passes the table name Market_ActivityScheme to the base; the SQL in this class still
        /// names its tables explicitly.
        /// </summary>
        public ActivitySchemeDAO()
            : base("Market_ActivityScheme")
        { }


        /// <summary>
        /// 根据任务ID查询
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns></returns>
        public DataTable findByTaskID(int taskID)
        {
            // The alias a matches the one findByCondition gives Market_ActivityScheme, so this
            // fragment only works when passed through that method.
            string condition = " a.TaskID =@TaskID ";

            ParameterList param = new ParameterList();

            param.addParameter("@TaskID", SqlDbType.Int, 0, taskID);

            return findByCondition(condition, param);
        }

        /// <summary>
        /// 根据条件查询方案数据
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="param"></param> 
        /// <returns></returns>
        public DataTable findByCondition(string condition, ParameterList param)
        {
            // The where 1=1 lets any condition be joined with a leading " and " without checking
            // whether it is the first predicate; a null or empty condition therefore selects all
            // rows.
            string strSql = "select * from Market_ActivityScheme a where 1=1";
            if (!string.IsNullOrEmpty(condition))
            {
                // The condition is raw SQL pasted into the statement; every @ placeholder it uses
                // must be present in param, and it must refer to the table through alias a.
                strSql += " and " + condition;
            }

            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, param, dataTable);
            return dataTable;
        }





        #region
        /// <summary>
        /// 执行单据
        /// </summary>
        /// <param name="recordList"></param>
        /// <returns></returns>
        internal ReturnCode ActivitySchemeStart(List<Hashtable> recordList, ActivitySchemeDTO obj, int budgetPlanID)
        {
            // The whole operation is one batch: supplier lookup or insert, detail replacement and
            // budget freeze either all commit together or all roll back on a runtime error.
            StringBuilder sb = new StringBuilder();
            ParameterList param = new ParameterList();
            // With xact_abort on, any runtime error aborts and rolls back the open transaction, so
            // the begin/commit pair covers every statement appended below.
            sb.AppendLine("set xact_abort on ");
            sb.AppendLine("begin transaction ");

            // Types "1" and "4" take the supplier name from AD_Company and type "3" from
            // Make_Company; any other type leaves the name empty and skips the supplier block.
            string CompanyName = "";
            //广告公司
            if (obj.ActivitySchemeTypeID == "1")
            {
                CompanyName = PublicFuction.CNullToStr(obj.AD_Company);
            }
            //制作公司
            if (obj.ActivitySchemeTypeID == "3")
            {
                CompanyName = PublicFuction.CNullToStr(obj.Make_Company);
            }
            //媒体广告
            if (obj.ActivitySchemeTypeID == "4")
            {
                CompanyName = PublicFuction.CNullToStr(obj.AD_Company);
            }
            if (CompanyName != "")
            {
                // The supplier block is emitted only when the resolved name is non-empty.
                sb.AppendLine("declare @PurveyCompanyID bigint, @PurveyCompanyName varchar(100) ,@GroupID int");
                sb.AppendLine("set @PurveyCompanyName = @CompanyName");
                param.addParameter("@CompanyName", SqlDbType.VarChar, 100, CompanyName);
                sb.AppendLine("set @GroupID = 3");
                // Looks the supplier up by exact name and inserts it when missing, taking the new
                // key from SCOPE_IDENTITY; otherwise it reads the existing ID. If several rows
                // share the name, the select assigns the ID from one of them.
                sb.AppendLine("if not exists (select 1 from CRM_PurveyCompany where CompanyName = @PurveyCompanyName )");
                sb.AppendLine("begin");
                sb.AppendLine(" insert into CRM_PurveyCompany(CompanyName,GroupID) values (@PurveyCompanyName,@GroupID)");
                sb.AppendLine(" set @PurveyCompanyID = SCOPE_IDENTITY()\t");
                sb.AppendLine("end");
                sb.AppendLine("else");
                sb.AppendLine("begin");
                sb.AppendLine(" select @PurveyCompanyID = ID from CRM_PurveyCompany where CompanyName = @PurveyCompanyName ");
                sb.AppendLine("end");
                // Links the scheme row of this task to the found or created supplier; TaskID is
                // written into the SQL text as a number.
                sb.AppendLine("update  Market_ActivityScheme set SupplierID = @PurveyCompanyID where TaskID=" + obj.TaskID);
            }

            // The task's existing detail rows are deleted first, so the inserts below replace the
            // list instead of adding to it. This runs even when the list is empty, which leaves
            // the task with no details.
            sb.AppendLine(" delete Market_ActivitySchemeDetail where TaskID=" + obj.TaskID);

            //明细
            for (int i = 0; i < obj.ActivitySchemeDetailList.Count; i++)
            {
                // Each detail uses parameters suffixed with its index, such as @DetailSubjectCode0
                // and @DetailSubjectCode1. All inserts share one parameter list, and the names
                // must stay unique within the batch.
                ActivitySchemeDetailDTO o = obj.ActivitySchemeDetailList[i];

                // Code and name go through parameters, while the money values are written straight
                // into the VALUES list.
                sb.Append(" insert into Market_ActivitySchemeDetail(TaskID,SubjectCode,SubjectName,YearPreMoney,YearApplyedMoney,YearPaidMoney,YearPreMoneySurplus,ApplyMoney) values(")
                    .Append(obj.TaskID).Append(",@DetailSubjectCode").Append(i)
                    .Append(",@DetailSubjectName").Append(i)
                    .Append(",")
                    .Append(o.YearPreMoney).Append(",")
                    .Append(o.YearApplyedMoney).Append(",")
                    .Append(o.YearPaidMoney).Append(",")
                    .Append(o.YearPreMoneySurplus).Append(",")
                    .Append(o.ApplyMoney)
                    .Append(")");
                param.addParameter("@DetailSubjectCode" + i, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.SubjectCode));
                param.addParameter("@DetailSubjectName" + i, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.SubjectName));
            }

            //预算
            for (int i = 0; i < recordList.Count; i++)
            {
                // Each budget record becomes one UPDATE of Budget_BudgetDetail in the database
                // named by BPMDBSetting.DBName, matched on plan ID and subject code.
                Hashtable o = recordList[i];
                string SubjectCode = o["SubjectCode"].ToString();
                // Every record must carry a SubjectCode key. It is removed from the caller's
                // Hashtable so that only column-prefix keys remain for the SET list. A second pass
                // over the same records therefore finds no SubjectCode, and the ToString call
                // above throws.
                o.Remove("SubjectCode");
                IDictionaryEnumerator hashtableEnumerator = o.GetEnumerator();
                sb.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ").Append(" set");

                while (hashtableEnumerator.MoveNext())
                {
                    // A remaining key K with value 250.5 adds "[KApplyFreeze]+=250.5,". Doubling
                    // any ] keeps the name inside the bracketed identifier. InvariantCulture keeps
                    // the decimal separator a dot whatever the thread culture.
                    string name = hashtableEnumerator.Key + "ApplyFreeze";
                    sb.Append("\n [" + name.Replace("]", "]]") + "]+=");
                    sb.Append(PublicFuction.CNullToDec(hashtableEnumerator.Value).ToString(CultureInfo.InvariantCulture) + ",");
                }

                // UpdateDate is appended last so it absorbs the trailing comma left by the loop; a
                // record holding only SubjectCode still yields a valid update that just stamps the
                // date.
                sb.Append(" [UpdateDate]=getdate() ");
                sb.Append(" where BudgetPlanID=").Append(budgetPlanID);
                // Budget codes use their own @BudgetSubjectCode prefix so they cannot clash with
                // the @DetailSubjectCode names in the same parameter list.
                sb.Append(" and SubjectCode=@BudgetSubjectCode").Append(i).Append(" ");
                param.addParameter("@BudgetSubjectCode" + i, SqlDbType.VarChar, 0, SubjectCode);
            }
            sb.Append("commit transaction ");
            // The batch runs once. With an empty detail list and an empty record list it still
            // runs the supplier block, if any, and the delete.
            return DataSource.Execute(sb.ToString(), param);
        }


        /// <summary>
        /// 完结单据
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="budgetPlanID"></param>
        /// <returns></returns>
        internal ReturnCode ActivitySchemeComplete(List<Hashtable> recordList, int budgetPlanID)
        {
            // Moves each amount from frozen to applied. For value 100, a row with ApplyFreeze 300
            // and ApplyedMoney 50 ends with 200 and 150. No supplier or detail rows are touched.
            StringBuilder sb = new StringBuilder();
            ParameterList param = new ParameterList();
            // Fragments are appended without line breaks; the trailing space in each keeps the
            // statements separated.
            sb.Append("set xact_abort on ");
            sb.Append("begin transaction ");
            for (int i = 0; i < recordList.Count; i++)
            {
                Hashtable o = recordList[i];
                string SubjectCode = o["SubjectCode"].ToString();
                o.Remove("SubjectCode");
                IDictionaryEnumerator hashtableEnumerator = o.GetEnumerator();

                sb.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ").Append(" set");
                while (hashtableEnumerator.MoveNext())
                {
                    // The value is formatted once and used for both assignments, so the
                    // subtraction and the addition are always the same amount.
                    string value = PublicFuction.CNullToDec(hashtableEnumerator.Value).ToString(CultureInfo.InvariantCulture);
                    string name = hashtableEnumerator.Key + "ApplyFreeze";
                    sb.Append("\n [" + name.Replace("]", "]]") + "]-=");
                    sb.Append(value + ",");

                    string ApplyedMoneyName = hashtableEnumerator.Key + "ApplyedMoney";
                    sb.Append("\n [" + ApplyedMoneyName.Replace("]", "]]") + "]+=");
                    sb.Append(value + ",");
                }
                sb.Append(" [UpdateDate]=getdate() ");
                sb.Append(" where BudgetPlanID=").Append(budgetPlanID);
                sb.Append(" and SubjectCode=@SubjectCode").Append(i).Append(" ");
                // Parameter names are indexed per record, @SubjectCode0, @SubjectCode1 and so on,
                // to stay unique in the batch.
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 0, SubjectCode);
            }
            sb.Append("commit transaction ");
            return DataSource.Execute(sb.ToString(), param);
        }

        /// <summary>
        /// 解除冻结
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="planID"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        internal ReturnCode UnFreezeActivitySchemeData(List<Hashtable> recordList, int planID, int taskID)
        {
            // Subtracts the record values from the ApplyFreeze columns, the inverse of the
            // addition in ActivitySchemeStart: Start followed by this with equal values leaves the
            // freeze where it began. Detail rows and supplier links stay as they are.
            ReturnCode retc;
            StringBuilder sb = new StringBuilder();
            ParameterList param = new ParameterList();
            sb.Append("set xact_abort on ");
            sb.Append("begin transaction ");
            for (int i = 0; i < recordList.Count; i++)
            {
                Hashtable o = recordList[i];
                string SubjectCode = o["SubjectCode"].ToString();
                o.Remove("SubjectCode");
                IDictionaryEnumerator hashtableEnumerator = o.GetEnumerator();

                sb.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ").Append(" set");
                while (hashtableEnumerator.MoveNext())
                {
                    // Same column naming and escaping as in ActivitySchemeStart, with -= instead
                    // of +=.
                    string name = hashtableEnumerator.Key + "ApplyFreeze";
                    sb.Append("\n [" + name.Replace("]", "]]") + "]-=");
                    sb.Append(PublicFuction.CNullToDec(hashtableEnumerator.Value).ToString(CultureInfo.InvariantCulture) + ",");
                }
                sb.Append(" [UpdateDate]=getdate() ");
                sb.Append(" where BudgetPlanID=").Append(planID);
                sb.Append(" and SubjectCode=@SubjectCode").Append(i).Append(" ");
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 0, SubjectCode);
            }

            sb.Append("commit transaction ");
            retc = DataSource.Execute(sb.ToString(), param);

            return retc;
        }


        /// <summary>
        /// 撤回解除冻结
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="budgetPlanID"></param>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        internal ReturnCode UndoModifyActivitySchemeData(List<Hashtable> recordList, int budgetPlanID, int TaskID)
        {
            // Subtracts each amount from the ApplyedMoney columns only, the inverse of the
            // addition in ActivitySchemeComplete; the ApplyFreeze columns are not restored. With
            // value 100, ApplyedMoney 150 becomes 50 and ApplyFreeze is unchanged.
            ReturnCode retc;
            StringBuilder sb = new StringBuilder();
            ParameterList param = new ParameterList();
            sb.Append("set xact_abort on ");
            sb.Append("begin transaction ");
            for (int i = 0; i < recordList.Count; i++)
            {
                Hashtable o = recordList[i];
                string SubjectCode = o["SubjectCode"].ToString();
                o.Remove("SubjectCode");
                IDictionaryEnumerator hashtableEnumerator = o.GetEnumerator();

                sb.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail").Append(" set");
                while (hashtableEnumerator.MoveNext())
                {
                    string name = hashtableEnumerator.Key + "ApplyedMoney";
                    sb.Append("\n [" + name.Replace("]", "]]") + "]-=");
                    sb.Append(PublicFuction.CNullToDec(hashtableEnumerator.Value).ToString(CultureInfo.InvariantCulture) + ",");
                }
                sb.Append(" [UpdateDate]=getdate() ");
                sb.Append(" where BudgetPlanID=").Append(budgetPlanID);
                sb.Append(" and SubjectCode=@SubjectCode").Append(i).Append(" ");
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 0, SubjectCode);
            }
            sb.Append("commit transaction ");
            retc = DataSource.Execute(sb.ToString(), param);

            return retc;
        }
        #endregion
        /// <summary>
        /// 将string字符串转到哈希表中
        /// </summary>
        /// <param name="condition_string">条件字符串</param>
        /// <param name="p_1">隔开字段的连接字符串</param>
        /// <param name="p_2">隔开字段名与字段值的连接字符串</param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Splits on p_1, then splits each piece on p_2 and uses only the first two parts. With
            // '§' and '=', "Title=a§DraftUserID=5§x" gives Title=a and DraftUserID=5. The piece
            // "x" is dropped, and "k=a=b" keeps only a.
            char[] dot_line = { p_1 };
            char[] equal_line = { p_2 };
            string[] conditions = { };
            Hashtable ht_conparams = new Hashtable();
            // A null condition string throws here; an empty one yields a single empty piece and so
            // an empty table.
            conditions = condition_string.Split(dot_line);
            for (int i = 0; i < conditions.Length; i++)
            {
                if (conditions[i].Split(equal_line).Length < 2)
                    continue;
                string key = conditions[i].Split(equal_line)[0];
                string value = conditions[i].Split(equal_line)[1];
                // Decoding happens after splitting, so an encoded separator inside a value
                // survives as data; HttpUtility.UrlDecode also turns + into a space.
                if (need_decode)
                    value = HttpUtility.UrlDecode(value);
                // Empty keys, as in "=value", are skipped; a repeated key makes Hashtable.Add
                // throw ArgumentException.
                if (key.Length == 0) { }
                else
                    ht_conparams.Add(key, value);
            }
            return ht_conparams;
        }

        /// <summary>
        /// 搜索方案
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ActivitySchemeSearch(int PageSize, int CurrentPage, string Condition, out int totalCount)
        {
            Hashtable htForCondition = new Hashtable();
            htForCondition = StringToHashTable(Condition, '§', '=', true);
            // The session UserID overwrites any UserID sent in the condition string, so @UserID
            // always comes from the session rather than from the caller's text.
            htForCondition["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList oPara = new COSystemLib.Base.ParameterList();
            // Keys missing from the condition come back null from the Hashtable indexer before
            // conversion.
            oPara.addParameter("@Title", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(htForCondition["Title"]));
            oPara.addParameter("@BeginCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["BeginCreateDate"]));
            oPara.addParameter("@EndCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["EndCreateDate"]));
            oPara.addParameter("@NSDepartmentID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(htForCondition["NSDepartmentID"]));
            oPara.addParameter("@ApplyMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["ApplyMonth"]));
            oPara.addParameter("@DraftUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(htForCondition["DraftUserID"]));
            // Several statuses arrive joined by ∝ and are passed as a comma list; for example
            // "2∝5" becomes "2,5".
            oPara.addParameter("@ProcessStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(htForCondition["ProcessStatus"]).Replace("∝", ","));
            oPara.addParameter("@ActivitySchemeTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["ActivitySchemeTypeID"]));
            oPara.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htForCondition["IsToExcel"]));

            // Paging values go to the procedure as given; no range check is made here.
            oPara.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            oPara.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            oPara.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(htForCondition["UserID"]));

            DataSet dt = new DataSet();
            ReturnCode retCode = DataSource.RunProc("Market_ActivityScheme_Search", oPara, dt);

            // The procedure must return the page rows first and the total count in the first cell
            // of a second result set; fewer tables or an empty second table make this indexing
            // throw.
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }

        /// <summary>
        /// 搜索方案
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ActivitySchemeSearch(string Condition)
        {
            // Takes the same parameters as the paged overload except @PageSize and @CurrentPage.
            // The result is filled into a single DataTable, and no total count is read.
            Hashtable htForCondition = new Hashtable();
            htForCondition = StringToHashTable(Condition, '§', '=', true);
            htForCondition["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList oPara = new COSystemLib.Base.ParameterList();
            oPara.addParameter("@Title", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(htForCondition["Title"]));
            oPara.addParameter("@BeginCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["BeginCreateDate"]));
            oPara.addParameter("@EndCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["EndCreateDate"]));
            oPara.addParameter("@NSDepartmentID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(htForCondition["NSDepartmentID"]));
            oPara.addParameter("@ApplyMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["ApplyMonth"]));
            oPara.addParameter("@DraftUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(htForCondition["DraftUserID"]));
            oPara.addParameter("@ProcessStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(htForCondition["ProcessStatus"]).Replace("∝", ","));
            oPara.addParameter("@ActivitySchemeTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htForCondition["ActivitySchemeTypeID"]));
            oPara.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htForCondition["IsToExcel"]));
            oPara.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(htForCondition["UserID"]));

            DataTable dt = new DataTable();
            ReturnCode retCode = DataSource.RunProc("Market_ActivityScheme_Search", oPara, dt);
            return dt;
        }

        /// <summary>
        /// 设置是否超期
        /// </summary>
        public ReturnCode EditIsExpire(string ID)
        {
            DataTable dt =new DataTable();
            ReturnCode oCode = new ReturnCode();
            try
            {
                // Toggles the flag: 1 becomes 0, and 0, NULL or any other value becomes 1, because
                // a NULL comparison falls to the else branch. Every row with the given TaskID
                // flips together.
                string strSql = "update Market_ActivityScheme set IsExpire = case when IsExpire = 1 then 0 else 1 end where TaskID = @ID \r\n";
                ParameterList param = new ParameterList();
                // The ID is sent as varchar(50) and compared with TaskID on the server.
                param.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ID));
                oCode = DataSource.Execute(strSql, param);
                oCode.Code = 100;
                oCode.Summary = "更改成功";
            }
            catch (Exception ex)
            {
                // An exception becomes Code -999, with its message passed through
                // GetReplacedMessage.
                oCode.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
                oCode.Code = -999;
            }
            return oCode;
        }

        /// <summary>
        /// 获取方案明细
        /// </summary>
        /// <param name="ActivitySchemeID"></param>
        /// <returns></returns>
        public DataTable ActivitySchemeDetail(int ActivitySchemeID)
        {
            // The argument is matched against TaskID, the same key ActivitySchemeStart uses when
            // it deletes and reinserts detail rows.
            string sql = "select * from Market_ActivitySchemeDetail " +
                 " where TaskID = " + ActivitySchemeID.ToString();
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }
    
    }
}
