/*
 * Reads and writes equipment maintenance records and the maintenance plans they belong to. It
 * builds T-SQL text and runs it through the inherited DataSource and parameter list. Record writes
 * in add and the full update follow the same steps: they load named parameters through
 * SetParamters and call submit. They then run a follow-up batch that links the current user's
 * unlinked files from today, sets the plan's EquipStatus, and recomputes the plan's Status and
 * FinishStatus. SaveItem and SaveCopyItem set item IsChecked values, which that Status computation
 * reads, and BacthAdd copies one record onto several plans. Every caller-supplied value spliced
 * into SQL passes through SqlNumber, SqlNumberList or SqlString.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WyglClass.Equip
{
    /// <summary>
    /// 运维管理类
    /// </summary>
    public class Maintenance : BusinessBase
    {
        /// <summary>
        /// Hands the Wygl_Equip_Maintenance table name to BusinessBase.
        /// </summary>
        public Maintenance()
            : base("Wygl_Equip_Maintenance")
        {
        }
        //根据计划ID获取保养情况
        public DataTable getMaintenanceByPlanID(string PlanID)
        {
            // Starts from the plan row, so a plan with no maintenance records still yields one row
            // whose record columns are null, while several records give one row each, newest ID
            // first. A PlanID that is not a number becomes NULL in the filter, so normally no rows
            // come back.
            String sql = @" select a1.IsAudit,b.CheckUserName,a.EquipStatus,b.ReMark MRemark, a.UnusualFinishReason,a.FinishStatus,b.MaintainPrice,
 d.UserName MaintainUserName0,
 e.UserName MonitorUserName,
 f.CustomerName MaintainCompanyName0,
 g.EquipName EquipName, g.EquipID EquipID, b.* 
 from Wygl_Equip_MaintainPlan a with(nolock)
 left join Wygl_Equip_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Equip_Maintenance b with(nolock) on a.ID = b.PlanID
 left join System_Users d with(nolock) on b.MaintainUserID = d.UserID
 left join System_Users e with(nolock) on b.MonitorUserID =  e.UserID
 left join Wygl_Tenement_CustomerInfo f with(nolock) on b.MaintainCompanyID =  f.ID
 left join Wygl_Equip_Equip g with(nolock) on a.EquipID = g.ID 
 where a.id=" + SqlNumber(PlanID) + @"
 order by b.ID desc";
            DataTable resultDT = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, null, resultDT);
            }
            catch
            {
                // Any query error gives null rather than an empty table, so callers must check for
                // null separately from zero rows.
                return null;
            }
            return resultDT;
        }
        /// <summary>
        /// PlanID may be a comma-separated list, for example "3,5", which becomes "in (3,5)". Each
        /// plan gives its audit flag, its own id and all columns of its equipment row, which are
        /// null when the equipment is not found.
        /// </summary>
        public DataTable getMainPlansByPlanID(string PlanID)
        {
            String sql = @" select a1.IsAudit,a.id,b.*  from Wygl_Equip_MaintainPlan a with(nolock)
 left join Wygl_Equip_MaintainPlanPrimary a1 with(nolock) on a.PrimaryPlanID=a1.ID left join Wygl_Equip_Equip b with(nolock) on a.EquipID = b.ID
 where a.id in (" + SqlNumberList(PlanID) + @")
 order by b.ID desc";
            DataTable resultDT = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, null, resultDT);
            }
            catch
            {
                return null;
            }
            return resultDT;
        }
        /*查询计划项*/
        public DataTable GetByClassScheduleID(string planID)
        {
            // Despite the name, this filters on MaintainPlanID. The comma join drops plan items
            // whose ClassSchduleItemID has no matching schedule item, and the result lists each
            // item with its ItemName.
            String sql = @" select  a.*,b.ItemName from Wygl_Equip_MaintainPlanItem  a with(nolock) ,[Wygl_Equip_EquipClassSchduleItem] b with(nolock) where a.ClassSchduleItemID =b.id and a.MaintainPlanID =" + SqlNumber(planID) + @"  order by a.ID desc";

            DataTable resultDT = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, null, resultDT);
            }
            catch
            {
                return null;
            }
            return resultDT;
        }

        /// <summary>
        /// 新增保养记录
        /// </summary>
        public string add(string PlanID, string CheckContent, string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, string MaintainCompanyID, string MaintainCompanyName, string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate, string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment, string FileID,string BatchNo, string EquipStatus, string ReMark, string FinishStatus, string UnusualFinishReason, string MaintainPrice)
        {
            // PlanID is added as given, bypassing SetParamters, so an empty string stays empty
            // instead of becoming null or 0.
            base.Parameters.addParameter("@PlanID", PlanID);
            // Type 1 turns an empty value into null, and type 2 turns it into "0"; the IDs, FileID
            // and MaintainPrice use type 2.
            SetParamters("CheckContent", CheckContent, 1);
            SetParamters("CheckDate", CheckDate, 1);
            SetParamters("CheckUserID", CheckUserID, 2);
            SetParamters("CheckUserName", CheckUserName, 1);
            SetParamters("MaintainContent", MaintainContent, 1);
            SetParamters("MaintainCompanyID", MaintainCompanyID, 2);
            SetParamters("MaintainCompanyName", MaintainCompanyName, 1);
            SetParamters("MaintainUserName", MaintainUserName, 1);
            SetParamters("MaintainUserID", MaintainUserID, 2);
            SetParamters("MaintainBeginDate", MaintainBeginDate, 1);
            SetParamters("MaintainEndDate", MaintainEndDate, 1);
            SetParamters("ManHour", ManHour, 1);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("Attachment", Attachment, 1);
            SetParamters("BatchNo", BatchNo, 1);
            SetParamters("FileID", FileID, 2);
            SetParamters("ReMark", ReMark, 1);
            SetParamters("MaintainPrice", MaintainPrice, 2);
          
            // The plan update is only composed here; it runs after the insert, as the last
            // statement of the follow-up batch.
            string isupdate_planset = string.Empty;
            //快捷维护异常
            if (FinishStatus == "1")
            {
                // Plan Status becomes 1 while any item of this plan still has IsChecked below 2;
                // otherwise it becomes 2. This branch also sets FinishStatus to 1 and clears the
                // abnormal reason.
                isupdate_planset = "UPDATE Wygl_Equip_MaintainPlan  SET Status=CASE WHEN EXISTS(SELECT 1 FROM WygL_Equip_MaintainPlanItem a WITH(NOLOCK)  LEFT JOIN Wygl_Equip_MaintainPlan b WITH(NOLOCK) ON a.MaintainPlanID=b.ID  WHERE a.IsChecked<2 AND b.ID=" + SqlNumber(PlanID) + ") THEN 1 ELSE 2 END,FinishStatus = 1,UnusualFinishReason=''  WHERE ID=" + SqlNumber(PlanID) + " ";
            }
            else if(FinishStatus == "2")
            {
                // Abnormal finish: sets Status 2 whatever state the items are in and stores the
                // reason with its quotes doubled.
                isupdate_planset = "Update Wygl_Equip_MaintainPlan Set FinishStatus = 2,Status=2, UnusualFinishReason ='" + SqlString(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID);
            }
            else
            {
                // Recomputes Status the same way, but only while the plan is FinishStatus 1, and
                // leaves FinishStatus and the reason as they are.
                isupdate_planset = "UPDATE Wygl_Equip_MaintainPlan  SET Status=CASE WHEN EXISTS(SELECT 1 FROM WygL_Equip_MaintainPlanItem a WITH(NOLOCK)  LEFT JOIN Wygl_Equip_MaintainPlan b WITH(NOLOCK) ON a.MaintainPlanID=b.ID  WHERE a.IsChecked<2 AND b.FinishStatus=1 AND b.ID=" + SqlNumber(PlanID) + ") THEN 1 ELSE 2 END  WHERE ID=" + SqlNumber(PlanID) + " ";
            }
            // Only a submit result of 100 leads to the follow-up batch; any other result gives
            // "-1" with nothing else run.
            int result = submit(OperatorType.Add, LoggerType.Add);
            if (result == 100)
            {
                // The batch first selects the highest record ID for this plan and BatchNo, which
                // is 0 when none exists. It then gives FileID to files with FileID 0 created today
                // by the session user, and changes EquipStatus only when it differs. Last comes
                // the plan update chosen above. The session must hold a UserID for ToString to
                // succeed.
                String orderSql = "select isnull(Max(id),0) from Wygl_Equip_Maintenance with(nolock) where PlanID = " + SqlNumber(PlanID) + " and BatchNo = '" + SqlString(BatchNo) + "'; Update System_File Set FileID = " + SqlNumber(FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + "; Update a Set a.EquipStatus = " + SqlNumber(EquipStatus) + " from Wygl_Equip_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Equip_MaintainPlan with(nolock) where ID= " + SqlNumber(PlanID) + " and EquipStatus = " + SqlNumber(EquipStatus) + " ) " + isupdate_planset + ";"; 
                DataTable resultDT = new DataTable();
                try
                {
                    DataSource.Query(orderSql, null, resultDT);
                }
                catch
                {
                    return "-1";
                }
                // The isnull(Max(id),0) select always yields one row, so this returns the new
                // record's ID, or "0" when no record with that BatchNo exists.
                return resultDT.Rows[0][0].ToString();
            }
            else
                return "-1";
        }
        
        /// <summary>
        /// 更新保养记录
        /// </summary>
        public int update(string MaintenanceID, string PlanID, string CheckContent, string CheckDate, string CheckUserID, string CheckUserName, string MaintainContent, string MaintainCompanyID, string MaintainCompanyName, string MaintainUserName, string MaintainUserID, string MaintainBeginDate, string MaintainEndDate, string ManHour, string MonitorContent, string MonitorUserID, string MonitorDate, string Attachment, string FileID,string BatchNo, string EquipStatus, string ReMark, string FinishStatus, string UnusualFinishReason, string MaintainPrice)
        {
            // Sets the same fields as add, so values left empty here overwrite stored ones with
            // null or 0.
            base.Parameters.addParameter("@PlanID", PlanID);
            SetParamters("CheckContent", CheckContent, 1);
            SetParamters("CheckDate", CheckDate, 1);
            SetParamters("CheckUserID", CheckUserID, 2);
            SetParamters("CheckUserName", CheckUserName, 1);
            SetParamters("MaintainContent", MaintainContent, 1);
            SetParamters("MaintainCompanyID", MaintainCompanyID, 2);
            SetParamters("MaintainCompanyName", MaintainCompanyName, 1);
            SetParamters("MaintainUserName", MaintainUserName, 1);
            SetParamters("MaintainUserID", MaintainUserID, 2);
            SetParamters("MaintainBeginDate", MaintainBeginDate, 1);
            SetParamters("MaintainEndDate", MaintainEndDate, 1);
            SetParamters("ManHour", ManHour, 1);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            SetParamters("Attachment", Attachment, 1);
            SetParamters("BatchNo", BatchNo, 1);
            SetParamters("FileID", FileID, 2);
            SetParamters("ReMark", ReMark, 1);
            SetParamters("MaintainPrice", MaintainPrice, 2);
            string isupdate_planset = string.Empty;
            //快捷维护异常
            if (FinishStatus == "1")
            {
                isupdate_planset = "UPDATE Wygl_Equip_MaintainPlan  SET Status=CASE WHEN EXISTS(SELECT 1 FROM WygL_Equip_MaintainPlanItem a WITH(NOLOCK)  LEFT JOIN Wygl_Equip_MaintainPlan b WITH(NOLOCK) ON a.MaintainPlanID=b.ID  WHERE a.IsChecked<2 AND b.ID=" + SqlNumber(PlanID) + ") THEN 1 ELSE 2 END,FinishStatus = 1,UnusualFinishReason=''  WHERE ID=" + SqlNumber(PlanID) + " ";
            }
            else if (FinishStatus == "2")
            {
                isupdate_planset = "Update Wygl_Equip_MaintainPlan Set FinishStatus = 2,Status=2, UnusualFinishReason ='" + SqlString(UnusualFinishReason) + "' where  ID= " + SqlNumber(PlanID);
            }
            else
            {
                isupdate_planset = "UPDATE Wygl_Equip_MaintainPlan  SET Status=CASE WHEN EXISTS(SELECT 1 FROM WygL_Equip_MaintainPlanItem a WITH(NOLOCK)  LEFT JOIN Wygl_Equip_MaintainPlan b WITH(NOLOCK) ON a.MaintainPlanID=b.ID  WHERE a.IsChecked<2 AND b.FinishStatus=1 AND b.ID=" + SqlNumber(PlanID) + ") THEN 1 ELSE 2 END  WHERE ID=" + SqlNumber(PlanID) + " ";
            }
            // Limits the update to the single record given by MaintenanceID.
            base.Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            int result = submit(OperatorType.Update, LoggerType.Add);
            // The same follow-up as in add, without the ID select; it runs whatever submit
            // returned, and an exception here reaches the caller.
            string orderSql = "Update System_File Set FileID = " + SqlNumber(FileID) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + "; Update a Set a.EquipStatus = " + SqlNumber(EquipStatus) + " from Wygl_Equip_MaintainPlan a  where  ID= " + SqlNumber(PlanID) + " and not exists(select 1 from Wygl_Equip_MaintainPlan with(nolock) where ID= " + SqlNumber(PlanID) + " and EquipStatus = " + SqlNumber(EquipStatus) + " );" + isupdate_planset + ";";
            DataSource.Execute(orderSql, null);
           
            // Returns submit's result, not that of the follow-up batch.
            return result;
        }
        public void SetParamters(string ParamterName, string ParamterValue, int Type)
        {
            string Value = null;
            Value = (ParamterValue == null || ParamterValue.Equals("")) ? null : ParamterValue;
            if (Value == null)
            {
                switch (Type)
                {
                    case 1:
                        Value = null;
                        break;
                    case 2:
                        Value = "0";
                        break;
                    default:
                        Value = null;
                        break;
                }
            }
            base.Parameters.addParameter("@" + ParamterName + "", Value);
        }
        /// <summary>
        /// 批量完成
        /// </summary>
        public int BacthAdd(string BatchNo,string MaintenanceID, string PlanID)
        {
            // One batch of four statements, in order. First it copies record MaintenanceID once
            // for each plan in PlanID. Then it copies that record's reference links onto every
            // record with BatchNo, and its type-2 man-hour rows onto every record with BatchNo.
            // Finally it deletes older records of those plans.
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into Wygl_Equip_Maintenance(PlanID,CheckContent,CheckUserID ,CheckUserName, CheckDate,MaintainContent ,\r\n");
            sb.Append(" MaintainCompanyName ,MaintainCompanyID ,MaintainUserName ,MaintainUserID,\r\n");
            sb.Append(" MaintainBeginDate,MaintainEndDate,ManHour  ,MonitorContent	,\r\n");
            sb.Append(" MonitorUserID,MonitorDate,Attachment ,BatchNo,maintainprice)\r\n");
            sb.Append(" select b.id,a.CheckContent,a.CheckUserID ,a.CheckUserName, a.CheckDate,a.MaintainContent ,\r\n");
            sb.Append(" a.MaintainCompanyName ,a.MaintainCompanyID ,a.MaintainUserName ,a.MaintainUserID,\r\n");
            sb.Append(" a.MaintainBeginDate,a.MaintainEndDate,a.ManHour  ,a.MonitorContent	,\r\n");
            sb.Append(" a.MonitorUserID,a.MonitorDate,a.Attachment ,a.BatchNo,a.maintainprice from Wygl_Equip_Maintenance a with(nolock) , Wygl_Equip_MaintainPlan b with(nolock) \r\n");
            // Joining the single source row with every listed plan gives one copy per plan, each
            // taking that plan's id as PlanID.
            sb.Append(" where a.id =" + SqlNumber(MaintenanceID) + "  and b.id in (" + SqlNumberList(PlanID) + ")\r\n");
            sb.Append(" insert into Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID)\r\n");
            sb.Append(" select 'Wygl_Equip_Maintenance',a.id,'SH_StoreHouseBill',b.ReferID from \r\n");
            sb.Append(" Wygl_Equip_Maintenance a with(nolock),Wygl_Charge_Business_RefDetail b with(nolock) \r\n");
            // Each copied link gets ReferTableName 'SH_StoreHouseBill', whatever the source link
            // holds.
            sb.Append(" where b.BusinessTableName='Wygl_Equip_Maintenance' and b.BusinessID=" + SqlNumber(MaintenanceID) + "and a.BatchNo = '" + SqlString(BatchNo) + "'\r\n");
            sb.Append(" insert into Wygl_Equip_MaintainManHour(MaintainID,MaintianManID,MaintianManName,ManHour,ReMark,[Type])\r\n");
            sb.Append(" select b.id,a.MaintianManID,a.MaintianManName,a.ManHour,a.ReMark,a.[Type] \r\n");
            sb.Append(" from Wygl_Equip_MaintainManHour a with(nolock) , Wygl_Equip_Maintenance b with(nolock) \r\n");
            // MaintainID is compared as a quoted string here, while the other statements use it as
            // a number.
            sb.Append(" where b.BatchNo ='" + SqlString(BatchNo) + "' and a.MaintainID='" + SqlString(MaintenanceID) + "' and a.type='2'");
            // Runs last so the copies already exist; it deletes every record of the listed plans
            // with ID up to MaintenanceID. With MaintenanceID 10 and PlanID "3,4", records 10 and
            // below of plans 3 and 4 go and only higher IDs stay.
            sb.Append(" delete  from Wygl_Equip_Maintenance  where ID<=" + SqlNumber(MaintenanceID) + " and PlanID in (" + SqlNumberList(PlanID) + ")");
            try
            {
                // Returns the Code from Execute, or -1 when the batch throws.
                return DataSource.Execute(sb.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 审核保养记录
        /// </summary>
        public int update(string MaintenanceID, string PlanID, string MonitorContent, string MonitorUserID, string MonitorDate, string FileID2, string IsReCheckPass )
        {
            // Review step: fills only the monitor fields, the pass flag and ReCheckStatus, so the
            // other columns are not among the parameters.
            base.Parameters.addParameter("@PlanID", PlanID);
            SetParamters("MonitorContent", MonitorContent, 1);
            SetParamters("MonitorUserID", MonitorUserID, 2);
            SetParamters("MonitorDate", MonitorDate, 1);
            // An empty IsReCheckPass is stored as 0.
            SetParamters("IsReCheckPass", IsReCheckPass, 2);
            // ReCheckStatus is always set to 1 by this call.
            SetParamters("ReCheckStatus", "1", 2);
            base.Parameters.addConditions("AND", "ID=" + SqlNumber(MaintenanceID));
            int result = submit(OperatorType.Update, LoggerType.Add);

            // Links the current user's files from today that still have FileID 0 to FileID2; its
            // result is not checked.
            string orderSql = "Update System_File Set FileID = " + SqlNumber(FileID2) + " where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString();
            
            DataSource.Execute(orderSql, null);
            return result;
        }

        public int SaveItem(string ID,string ProjectCompletor,string ProjectCompletTime)
        {
            // IsChecked becomes 2 only when both completor and time are non-empty; otherwise it is
            // 1. For example a completor with an empty time gives 1, which keeps the plan Status
            // at 1 in the add and update recomputation.
            string IsChecked="1";
            if(!string.IsNullOrEmpty(ProjectCompletor) && !string.IsNullOrEmpty(ProjectCompletTime))
            {
                IsChecked="2";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" update Wygl_Equip_MaintainPlanItem set IsChecked='" + IsChecked + "',ProjectCompletor='" + SqlString(ProjectCompletor) + "', ProjectCompletTime='" + SqlString(ProjectCompletTime) + "'\r\n");
            // ID is matched as a quoted string, so only one item is updated.
            sb.Append(" where ID ='" + SqlString(ID) + "'");
            try
            {
                return DataSource.Execute(sb.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }
        public int SaveCopyItem(string ID, string UserID,  string ProjectCompletTime)
        {
            // Same rule as SaveItem, with UserID standing in for the completor.
            string IsChecked = "1";
            if (!string.IsNullOrEmpty(UserID) && !string.IsNullOrEmpty(ProjectCompletTime))
            {
                IsChecked = "2";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" update Wygl_Equip_MaintainPlanItem set IsChecked='" + IsChecked + "',ProjectCompletor='" + SqlString(UserID) + "', ProjectCompletTime='" + SqlString(ProjectCompletTime) + "'\r\n");
            // ID may be a comma-separated list; "7,8" updates both items with the same completor
            // and time.
            sb.Append(" where ID in (" + SqlNumberList(ID) + ")");
            try
            {
                return DataSource.Execute(sb.ToString(), null).Code;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside '...' in SQL; "O'Neil" becomes
        /// "O''Neil". Null stays null, which concatenates as empty text, giving ''.
        /// </summary>
        private static string SqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the trimmed text when it parses as a decimal with optional sign and decimal
        /// point; " 12 " gives "12" and "-3.5" stays "-3.5".
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (value != null && decimal.TryParse(value.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return value.Trim();
            }
            // Null, empty, and any text with letters or thousands separators give the SQL keyword
            // NULL; "1,200" gives NULL.
            return "NULL";
        }

        /// <summary>
        /// Null input becomes the single keyword NULL, which fits inside "in (...)".
        /// </summary>
        private static string SqlNumberList(string value)
        {
            if (value == null)
            {
                return "NULL";
            }
            // Each comma-separated part goes through SqlNumber, so "3, 5,x" becomes "3,5,NULL" and
            // "" becomes "NULL".
            return string.Join(",", value.Split(',').Select(SqlNumber).ToArray());
        }

    }
}
