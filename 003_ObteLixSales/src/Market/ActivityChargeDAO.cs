/*
 * Builds and runs the SQL for charge write-off records: reads of Market_ActivityCharge, two
 * searches through a stored procedure, and four balance changes that each go out as one batch
 * inside one transaction. ActivityChargeStart stores the detail rows and adds each amount to a
 * frozen total. ActivityChargeComplete moves those frozen amounts into used totals,
 * UnFreezeActivityChargeData releases the freeze instead, and UndoModifyActivityChargeData takes
 * back what Complete added. Each change updates Market_ActivitySchemeDetail rows of the linked
 * scheme and Budget_BudgetDetail rows in the database named by BPMDBSetting.DBName, so amounts
 * passed to a reversing call must match the earlier ones for balances to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

/******************************************************
* 充值销账表(暂无页面使用) 数据访问接口层 
******************************************************/

namespace ObteLix.Sales.Market
{
    //充值销账表(暂无页面使用) 数据访问接口层
    public class ActivityChargeDAO : BusinessBase
    {
        /// <summary>
        /// Passes the table name Market_ActivityCharge to BusinessBase.
        /// </summary>
        public ActivityChargeDAO()
            : base("Market_ActivityCharge") { }

        public DataTable findByTaskID(int taskID)
        {
            // The condition relies on the alias a that findByCondition gives
            // Market_ActivityCharge, and taskID is bound as an int parameter rather than written
            // into the text.
            string condition = @" a.TaskID =@TaskID ";

            ParameterList param = new ParameterList();
            param.addParameter("@TaskID", SqlDbType.Int, 0, taskID);

            return findByCondition(condition, param);
        }
        public DataTable findByCondition(string condition, ParameterList param)
        {
            // The constant 1=1 lets any condition be appended after a leading and; a null or empty
            // condition returns every row. The condition is raw SQL text, so every parameter name
            // it mentions must exist in param.
            string sql = @"select * from Market_ActivityCharge a where 1=1";

            if (!string.IsNullOrEmpty(condition))
                sql += " and " + condition;

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 充值销账表的发起处理
        /// </summary>
        /// <param name="recordList">充值销账表的发起时，投入了的金额。</param>
        /// <returns></returns>
        internal COSystemLib.Base.ReturnCode ActivityChargeStart(List<Hashtable> recordList,ActivityChargeDTO obj, int budgetPlanID)
        {
            // Builds one batch that records the supplier, rewrites the detail rows and freezes the
            // amounts in both the scheme and the budget; the same amounts are later released by
            // ActivityChargeComplete or UnFreezeActivityChargeData.
            StringBuilder sql = new StringBuilder();
            ParameterList param = new ParameterList();
            // With xact_abort on, a runtime error anywhere in the batch rolls back the whole
            // transaction, so supplier, detail, scheme and budget changes succeed or fail
            // together.
            sql.AppendLine("set xact_abort on ");
            sql.AppendLine("begin transaction ");
            string supplierName = COSystemLib.Base.PublicFuction.CNullToStr(obj.SupplierName);
            // Only a non-empty supplier name touches CRM_PurveyCompany: the name is looked up,
            // inserted if absent with SCOPE_IDENTITY giving the new ID, and the found or new ID is
            // written to SupplierID of the charge row for this TaskID.
            if (supplierName != "")
            {
                sql.AppendLine("declare @PurveyCompanyID bigint, @PurveyCompanyName varchar(100)");
                sql.AppendLine("set @PurveyCompanyName = @SupplierName");
                param.addParameter("@SupplierName", SqlDbType.VarChar, 100, supplierName);
                sql.AppendLine("if not exists (select 1 from CRM_PurveyCompany where CompanyName = @PurveyCompanyName )");
                sql.AppendLine("begin");
                sql.AppendLine(" insert into CRM_PurveyCompany(CompanyName) values (@PurveyCompanyName)");
                sql.AppendLine(" set @PurveyCompanyID = SCOPE_IDENTITY()	");
                sql.AppendLine("end");
                sql.AppendLine("else");
                sql.AppendLine("begin");
                sql.AppendLine(" select @PurveyCompanyID = ID from CRM_PurveyCompany where CompanyName = @PurveyCompanyName ");
                sql.AppendLine("end");
                sql.AppendLine("update Market_ActivityCharge set SupplierID = @PurveyCompanyID where TaskID=" + obj.TaskID);
            }
            // Existing detail rows for this task are deleted before the inserts below, so
            // afterwards the detail table holds exactly the current ActivityChargeDetailList.
            // TaskID is an int, so appending it yields a plain number.
            sql.AppendLine(" delete Market_ActivityChargeDetail where TaskID=" + obj.TaskID);
            for (int i = 0; i < obj.ActivityChargeDetailList.Count; i++)
            {
                // Each detail's ReportMoney is also added to ReportFreezeMoney of the scheme row
                // whose TaskID is the charge's ActivitySchemeID and whose SubjectCode matches;
                // Complete and UnFreeze later subtract the same amount.
                ActivityChargeDetailDTO obj_detail = obj.ActivityChargeDetailList[i];
                // Parameter names carry the loop index (@SubjectCode0, @SubjectCode1, ...) because
                // all statements share one batch and one ParameterList; the same @SubjectCode i
                // serves both the insert and the scheme update.
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 1000, obj_detail.SubjectCode);
                param.addParameter("@SubjectName" + i, SqlDbType.VarChar, 1000, obj_detail.SubjectName);
                // Money values are appended as decimal text, e.g. a ReportMoney of 30.5 appears as
                // 30.5 in the VALUES list; only the two string columns go through parameters.
                sql.Append(" insert into Market_ActivityChargeDetail(TaskID,SubjectCode,SubjectName,ShouldPaidMoney,PaidMoney,UnPaidMoney,ReportMoney,YearPreMoney,YearApplyedMoney,YearPaidMoney,YearPreMoneySurplus) values(")
                  .Append(obj.TaskID).Append(",")
                  .Append("@SubjectCode").Append(i).Append(",")
                  .Append("@SubjectName").Append(i).Append(",")
                  .Append(obj_detail.ShouldPaidMoney).Append(",")
                  .Append(obj_detail.PaidMoney).Append(",")
                  .Append(obj_detail.UnPaidMoney).Append(",")
                  .Append(obj_detail.ReportMoney).Append(",")
                  .Append(obj_detail.YearPreMoney).Append(",")
                  .Append(obj_detail.YearApplyedMoney).Append(",")
                  .Append(obj_detail.YearPaidMoney).Append(",")
                  .Append(obj_detail.YearPreMoneySurplus)
                  .Append(") \r\n");

                //增加冻结
                sql.Append(" update Market_ActivitySchemeDetail set ReportFreezeMoney = ReportFreezeMoney + "
                    + obj_detail.ReportMoney.ToString() + " where TaskID = " + obj.ActivitySchemeID + " and SubjectCode = @SubjectCode" + i + " \r\n");

            }
            //处理报销冻结、设计费冻结、印刷费冻结、执行费冻结
            for (int j = 0; j < recordList.Count; j++)
            {
                // Each table must hold a SubjectCode entry; it is read and then removed from the
                // caller's Hashtable, so every remaining entry is treated as an amount, and
                // passing the same table again finds no SubjectCode.
                Hashtable obj_detail = recordList[j];
                string SubjectCode = obj_detail["SubjectCode"].ToString();
                obj_detail.Remove("SubjectCode");
                IDictionaryEnumerator enumer = obj_detail.GetEnumerator();
                // One update per table against Budget_BudgetDetail in the database named by
                // BPMDBSetting.DBName, matched by budgetPlanID and the table's SubjectCode.
                sql.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ")
                    .Append(" set");
                while (enumer.MoveNext())
                {
                    // Each key K becomes column K + ReportingFreeze, bracket-quoted with any ]
                    // doubled. Example: {SubjectCode: A01, Design: 100, Print: 50} yields
                    // [DesignReportingFreeze]+=100, [PrintReportingFreeze]+=50,
                    // [UpdateDate]=getdate() where BudgetPlanID=... and
                    // SubjectCode=@BudgetSubjectCode0; Hashtable order varies, which does not
                    // matter inside SET.
                    string field = enumer.Key + "ReportingFreeze";
                    sql.Append("\n [" + field.Replace("]", "]]") + "]+=");
                    // Every assignment ends with a comma because UpdateDate is always appended
                    // last; that also keeps the SET valid when a table held only SubjectCode.
                    sql.Append(PublicFuction.CNullToDec(enumer.Value).ToString() + ",");
                }
                sql.Append(" [UpdateDate]=getdate() ");
                sql.Append(" where BudgetPlanID=").Append(budgetPlanID);
                sql.Append(" and SubjectCode=@BudgetSubjectCode").Append(j).Append(" ");
                param.addParameter("@BudgetSubjectCode" + j, SqlDbType.VarChar, 1000, SubjectCode);
            }
            // Closes the transaction opened at the top of the batch.
            sql.Append("commit transaction ");


            // The whole text is sent in one DataSource.Execute call and its ReturnCode is handed
            // back unchanged.
            return DataSource.Execute(sql.ToString(), param);

        }

        /// <summary>
        /// 充值销账表审批完成处理
        /// </summary>
        /// <param name="recordList">投入的报销，设计费，印刷费，执行费集合</param>
        /// <returns></returns>
        internal COSystemLib.Base.ReturnCode ActivityChargeComplete(List<Hashtable> recordList,ActivityChargeDTO obj, int budgetPlanID)
        {
            // Turns the freeze made by ActivityChargeStart into used amounts in one transaction.
            // For the scheme, ReportMoney moves from ReportFreezeMoney to ReportMoney; for the
            // budget, each amount moves from its ReportingFreeze column to its MoneyReal column.
            // The DTO and list are used as given, not reloaded, so they must carry the amounts
            // that Start froze.
            StringBuilder sql = new StringBuilder();
            ParameterList param = new ParameterList();
            sql.Append("set xact_abort on ");
            sql.Append("begin transaction ");


            for (int i = 0; i < obj.ActivityChargeDetailList.Count; i++)
            {
                ActivityChargeDetailDTO obj_detail = obj.ActivityChargeDetailList[i];
                // Example: a ReportMoney of 30 turns a scheme row with ReportFreezeMoney 30 and
                // ReportMoney 0 into 0 and 30.
                sql.Append(" update Market_ActivitySchemeDetail set ReportFreezeMoney = ReportFreezeMoney - " + obj_detail.ReportMoney.ToString() + ",\r\n");
                sql.Append(" ReportMoney = ReportMoney + " + obj_detail.ReportMoney.ToString() + " \r\n");
                sql.Append(" where TaskID = " + obj.ActivitySchemeID + " and SubjectCode = @SubjectCode" + i + " \r\n");
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 1000, obj_detail.SubjectCode);
            }


            //1.记录预算项本年度实际使用的金额
            for (int j = 0; j < recordList.Count; j++)
            {
                // Same SubjectCode rule as in ActivityChargeStart: read, then removed from the
                // caller's table.
                Hashtable obj_detail = recordList[j];
                string SubjectCode = obj_detail["SubjectCode"].ToString();
                obj_detail.Remove("SubjectCode");
                IDictionaryEnumerator enumer = obj_detail.GetEnumerator();

                sql.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ")
                    .Append(" set");

                while (enumer.MoveNext())
                {
                    // Each key K gives two assignments of the same value: K + ReportingFreeze goes
                    // down and K + MoneyReal goes up, e.g. Design 100 gives
                    // [DesignReportingFreeze]-=100 and [DesignMoneyReal]+=100.
                    string field1 = enumer.Key + "ReportingFreeze";
                    sql.Append("\n [" + field1.Replace("]", "]]") + "]-=");
                    sql.Append(PublicFuction.CNullToDec(enumer.Value).ToString() + ",");
                    string field2 = enumer.Key + "MoneyReal";
                    sql.Append("\n [" + field2.Replace("]", "]]") + "]+=");
                    sql.Append(PublicFuction.CNullToDec(enumer.Value).ToString() + ",");
                }

                sql.Append(" [UpdateDate]=getdate() ");
                sql.Append(" where BudgetPlanID=").Append(budgetPlanID);
                sql.Append(" and SubjectCode=@BudgetSubjectCode").Append(j).Append(" ");
                param.addParameter("@BudgetSubjectCode" + j, SqlDbType.VarChar, 1000, SubjectCode);
            }


            // With xact_abort on, a failing update above rolls back every change in this batch.
            sql.Append("commit transaction ");
            return DataSource.Execute(sql.ToString(), param);

        }

        /// <summary>
        /// 充值销账表的撤销操作
        /// </summary>
        /// <param name="recordList">恢复冻结用的集合</param>
        /// <returns></returns>
        internal COSystemLib.Base.ReturnCode UnFreezeActivityChargeData(List<Hashtable> recordList, int planID, int taskID)
        {
            //取销账表值
            ActivityChargeDTO obj = new ActivityCharge(taskID).FindByTaskID();

            // Releases a freeze without booking it as used. The detail amounts come from the
            // record reloaded for taskID, while the budget amounts still come from recordList.
            // Detail rows and SupplierID written by ActivityChargeStart are left in place.
            StringBuilder sql = new StringBuilder();
            ParameterList param = new ParameterList();

            sql.Append("set xact_abort on ");
            sql.Append("begin transaction ");


            for (int i = 0; i < obj.ActivityChargeDetailList.Count; i++)
            {
                ActivityChargeDetailDTO obj_detail = obj.ActivityChargeDetailList[i];
                // Subtracts exactly what Start added to ReportFreezeMoney, as long as the stored
                // detail list still holds the same ReportMoney values.
                sql.Append(" update Market_ActivitySchemeDetail set ReportFreezeMoney = ReportFreezeMoney - " + obj_detail.ReportMoney.ToString() + " \r\n");
                sql.Append(" where TaskID = " + obj.ActivitySchemeID + " and SubjectCode = @SubjectCode" + i + " \r\n");
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 1000, obj_detail.SubjectCode);
            }

            //1.恢复冻结
            for (int j = 0; j < recordList.Count; j++)
            {
                Hashtable obj_detail = recordList[j];
                string SubjectCode = obj_detail["SubjectCode"].ToString();
                // SubjectCode is taken out of each caller table as in the other methods, and each
                // remaining entry is subtracted from its ReportingFreeze column.
                obj_detail.Remove("SubjectCode");
                IDictionaryEnumerator enumer = obj_detail.GetEnumerator();
                sql.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail ")
                    .Append(" set");
                while (enumer.MoveNext())
                {
                    string field = enumer.Key + "ReportingFreeze";
                    sql.Append("\n [" + field.Replace("]", "]]") + "]-=");
                    sql.Append(PublicFuction.CNullToDec(enumer.Value).ToString() + ",");
                }
                sql.Append(" [UpdateDate]=getdate() ");
                // The budget plan comes from the planID argument, not from the reloaded record.
                sql.Append(" where BudgetPlanID=").Append(planID);
                sql.Append(" and SubjectCode=@BudgetSubjectCode").Append(j).Append(" ");
                param.addParameter("@BudgetSubjectCode" + j, SqlDbType.VarChar, 1000, SubjectCode);
            }
            sql.Append("commit transaction ");

            // The ReturnCode from DataSource.Execute is returned unchanged.
            ReturnCode code = DataSource.Execute(sql.ToString(), param);

            return code;
        }

        /// <summary>
        /// 充值销账表的撤销操作
        /// </summary>
        /// <param name="recordList">恢复产生的报销，设计费，印刷费，执行费用集合</param>
        /// <returns></returns>
        internal COSystemLib.Base.ReturnCode UndoModifyActivityChargeData(List<Hashtable> recordList, int budgetPlanID, int TaskID)
        {
            //取销账表值
            ActivityChargeDTO obj = new ActivityCharge(TaskID).FindByTaskID();

            // Reverses what ActivityChargeComplete added: ReportMoney on each scheme row and each
            // MoneyReal column in the budget go down by the given amounts. The freeze columns are
            // not touched because Complete already cleared them; running this on a record that
            // never went through Complete lowers used totals that were never raised.
            StringBuilder sql = new StringBuilder();
            ParameterList param = new ParameterList();
            sql.Append("set xact_abort on ");
            sql.Append("begin transaction ");

            for (int i = 0; i < obj.ActivityChargeDetailList.Count; i++)
            {
                ActivityChargeDetailDTO obj_detail = obj.ActivityChargeDetailList[i];
                sql.Append(" update Market_ActivitySchemeDetail set ReportMoney = ReportMoney - " + obj_detail.ReportMoney.ToString() + " \r\n");
                sql.Append(" where TaskID = " + obj.ActivitySchemeID + " and SubjectCode = @SubjectCode" + i + " \r\n");
                param.addParameter("@SubjectCode" + i, SqlDbType.VarChar, 1000, obj_detail.SubjectCode);
            }

            for (int j = 0; j < recordList.Count; j++)
            {
                Hashtable obj_detail = recordList[j];
                string SubjectCode = obj_detail["SubjectCode"].ToString();
                obj_detail.Remove("SubjectCode");
                IDictionaryEnumerator enumer = obj_detail.GetEnumerator();
                // Unlike the other methods no space follows Budget_BudgetDetail here; the appended
                // " set" supplies it.
                sql.Append("update " + BPMDBSetting.DBName + "..Budget_BudgetDetail")
                    .Append(" set");
                while (enumer.MoveNext())
                {
                    // Example: {SubjectCode: A01, Design: 100} gives [DesignMoneyReal]-=100 for
                    // subject A01.
                    string field = enumer.Key + "MoneyReal";
                    sql.Append("\n [" + field.Replace("]", "]]") + "]-=");
                    sql.Append(PublicFuction.CNullToDec(enumer.Value).ToString() + ",");
                }
                sql.Append(" [UpdateDate]=getdate() ");
                sql.Append(" where BudgetPlanID=").Append(budgetPlanID);
                sql.Append(" and SubjectCode=@BudgetSubjectCode").Append(j).Append(" ");
                param.addParameter("@BudgetSubjectCode" + j, SqlDbType.VarChar, 1000, SubjectCode);
            }
            sql.Append("commit transaction ");

            ReturnCode code = DataSource.Execute(sql.ToString(), param);

            return code;
        }


        //函数名:StringToHashTable 
        // 参 数:condition_string 字符串  p_1 第一个拆分符   p_2 第二个拆分符   need_decode 一个bool变量 是否需要转码
        //返 回:将字符串转换成为哈希表
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Splits on p_1 into records and each record on p_2 into name and value; only the
            // first two pieces are kept, so in a=b=c the value is b.
            char[] sp1 = { p_1 };     //记录间隔符  , 
            char[] sp2 = { p_2 };     //字段内容间隔符   : 
            string[] conditionID = new string[0];
            Hashtable conditionList = new Hashtable();
            conditionID = condition_string.Split(sp1);
            for (int j = 0; j < conditionID.Length; j++)
            {
                string[] parts = conditionID[j].Split(sp2);
                // Records without a separator are skipped, as are records with an empty name after
                // the check below; only the value is URL-decoded when need_decode is set, e.g.
                // Title=a%20b gives a b.
                if (parts.Length < 2) continue;
                string strTemp = parts[0];
                string strValue = parts[1];
                if (need_decode) strValue = HttpUtility.UrlDecode(strValue);
                if (strTemp.Length == 0) continue;
                // Hashtable.Add throws ArgumentException on a repeated name, so a condition string
                // must not list the same field twice.
                conditionList.Add(strTemp, strValue);
            }
            return conditionList;
        }

        public DataTable ActivityChargeSearch(int PageSize, int CurrentPage, string Condition, out int totalCount)
        {
            Hashtable HTCondition = new Hashtable();
            // Condition fields are separated by § and written as name=value, e.g.
            // Title=abc§IsToExcel=1.
            HTCondition = StringToHashTable(Condition, '§', '=', true);
            // The session's UserID overwrites any UserID sent in the condition string.
            HTCondition["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList parm = new ParameterList();
            // A field missing from the condition is read as null and passed through CNullToStr or
            // CNullToInt.
            parm.addParameter("@Title", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["Title"]));//标题
            parm.addParameter("@BeginCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(HTCondition["BeginCreateDate"]));//时间起
            parm.addParameter("@EndCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(HTCondition["EndCreateDate"]));//时间止
            parm.addParameter("@NSDepartmentID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HTCondition["NSDepartmentID"]));//部门
            parm.addParameter("@ActivitySchemeTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["ActivitySchemeTitle"]));//活动方案
            parm.addParameter("@DraftUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(HTCondition["DraftUserID"]));//申请人
            // ProcessStatus values arrive joined by ∝ and are passed on joined by commas, e.g. 1∝3
            // becomes 1,3.
            parm.addParameter("@ProcessStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(HTCondition["ProcessStatus"]).Replace("∝", ","));//单据状态
            parm.addParameter("@SupplierName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["SupplierName"]));//供应商
            parm.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(HTCondition["IsToExcel"]));//是否导出Excel
            parm.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            parm.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            parm.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(HTCondition["UserID"]));
            DataSet Dataset = new DataSet();

            // The procedure's first result set is returned as the page of rows, and the first cell
            // of its second result set is read as the total row count.
            ReturnCode code = DataSource.RunProc("Market_ActivityCharge_Search", parm, Dataset);

            totalCount = PublicFuction.CNullToInt(Dataset.Tables[1].Rows[0][0]);
            return Dataset.Tables[0];
        }


        public DataTable ActivityChargeSearch(string Condition)
        {
            Hashtable HTCondition = new Hashtable();
            HTCondition = StringToHashTable(Condition, '§', '=', true);
            HTCondition["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList parm = new ParameterList();
            parm.addParameter("@Title", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["Title"]));//标题
            parm.addParameter("@BeginCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(HTCondition["BeginCreateDate"]));//时间起
            parm.addParameter("@EndCreateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(HTCondition["EndCreateDate"]));//时间止
            parm.addParameter("@NSDepartmentID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HTCondition["NSDepartmentID"]));//部门
            parm.addParameter("@ActivitySchemeTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["ActivitySchemeTitle"]));//活动方案
            parm.addParameter("@DraftUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(HTCondition["DraftUserID"]));//申请人
            parm.addParameter("@ProcessStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(HTCondition["ProcessStatus"]).Replace("∝", ","));//单据状态
            parm.addParameter("@SupplierName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(HTCondition["SupplierName"]));//供应商
            parm.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(HTCondition["IsToExcel"]));//是否导出Excel
            parm.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(HTCondition["UserID"]));
            DataTable Datatable = new DataTable();

            ReturnCode code = DataSource.RunProc("Market_ActivityCharge_Search", parm, Datatable);
            return Datatable;
        }

    }
}
