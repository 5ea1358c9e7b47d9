/*
 * Maps one maintenance plan row of the WygL_Equip_MaintainPlanPrimary table to properties, and
 * provides the database operations around it. Insert and Update send all the properties to stored
 * procedures. Query builds a filtered list as dynamic SQL, narrowing by house access, view right,
 * a caller condition and an optional equipment-name keyword. The frequency methods pass strings to
 * stored procedures and read error text back from an output parameter. Audit, ReverseAudit and
 * delete run one batch over a comma list of IDs that SafeIdList first reduces to digits and
 * commas.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;    
using COSystemLib.Base;
namespace WyglClass.Equip
{
    /// <summary>
    /// 维保计划类
    /// </summary>
    public class PlanPrimary : BusinessBase
    {
        /// <summary>
        /// Passes the plan table name to BusinessBase; AddPrimaryPlan and EditPrimaryPlan add their
        /// values to base.Parameters before calling base.submit.
        /// </summary>
        public PlanPrimary() : base("WygL_Equip_MaintainPlanPrimary") { }
        #region 构造函数和属性
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        
        
        private long _FileID;
        /// <summary>
        /// 文件表ID
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        private string _PlanName;

        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        private Int32 _PlanDate;

        public Int32 PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        private long _HouseID;

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private long _PlanEditor;

        public long PlanEditor
        {
            get { return _PlanEditor; }
            set { _PlanEditor = value; }
        }        
        private DateTime _EditDate;

        public DateTime EditDate
        {
            get { return _EditDate; }
            set { _EditDate = value; }
        }        
        private float _FinishStatus;
        /// <summary>
        /// 完成状态
        /// </summary>
        public float FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }        
        private string _Remark;

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }             
        private Int32 _PlanStatus;

        public Int32 PlanStatus
        {
            get { return _PlanStatus; }
            set { _PlanStatus = value; }
        }
        private DateTime _StartDate;

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }

        private DateTime _EndDate;

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        private long _DepartmentID;

        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        #endregion
        #region 维保计划
        /// <summary>
        /// 新增维保计划
        /// </summary>
        /// <param name="o"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(PlanPrimary o,out long id )
        {
            // Every property of o is sent, so the caller must fill the whole object; unset
            // DateTime fields go out as DateTime.MinValue.
            ParameterList pl = new ParameterList();
           
            pl.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            pl.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            pl.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            pl.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // The procedure receives 0 for @FinishStatus whatever o.FinishStatus holds, so a new
            // plan starts at status 0.
            pl.addParameter("@FinishStatus", SqlDbType.Float, 8,0);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, o.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, o.PlanStatus);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, o.DepartmentID);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, o.FileID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Add", pl, dt);
            // The new ID is read from the first column of the first row the procedure returns;
            // when it returns no rows, id is 0 and the caller only has rc to go on.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]); ;
            }
            else
            {
                id =0;
            }
            return rc;

        }
        /// <summary>
        /// 更新维保计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Update(PlanPrimary o )
        {           
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pl.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            pl.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            pl.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            pl.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // As in Insert, @FinishStatus is sent as 0 on every update rather than taken from o.
            pl.addParameter("@FinishStatus", SqlDbType.Float, 8,0);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, o.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, o.PlanStatus);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, o.DepartmentID);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, o.FileID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Update", pl, dt);
            return rc;
        }

        /// <summary>
        /// 获取维保计划项目
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetPlanPrimaryItem(long ID)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);           
            // Returns an empty table when no plan has this ID; the ReturnCode is not checked.
            ReturnCode rc = DataSource.Query("select * from Wygl_Equip_MaintainPlanPrimary with(nolock) where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// strWhere holds an SQL fragment that starts with "and", optionally followed by '∮' and an
        /// equipment-name keyword. ViewRight "2" limits the rows to the current user's plans, "1"
        /// limits them to the user's departments, and any other value adds no editor filter. The
        /// current session must hold UserID.
        /// </summary>
        public DataTable Query(string strWhere, string ViewRight)
        {
            string userid = System.Web.HttpContext.Current.Session["UserID"].ToString();
            string Keystr = "";
            string tmpStr;
            tmpStr = strWhere;
            //如果在关键词传入设备名称
            if (tmpStr.Split('∮').Length > 1)
            {
                // For " and A.HouseID=5∮pump", Keystr becomes "pump" and strWhere becomes " and
                // A.HouseID=5"; without '∮' the whole string stays as the condition and Keystr
                // stays empty.
                Keystr = strWhere.Split('∮')[1].Trim();
            }
            strWhere = strWhere.Split('∮')[0];

            //如果关键词不为空，查出主计划表中符合相关条件的ID集
            string ExeSql = " create table #temp (ID bigint) \n declare @tempSql nvarchar(4000) \n" +
            "select @tempSql =' " + 
            "\nselect A.primaryPlanID from  Wygl_Equip_MaintainPlan A with(nolock)   \n" +
            "Left join Wygl_Equip_Maintenance A2 with(nolock) on A.ID=A2.PlanID    \n" +
            "Left Join Wygl_Equip_Equip B with(nolock) on A.EquipID=B.ID  \n" +
            "where B.EquipName like ''%''+@Key+''%'' '" +  
            "\ninsert into #temp(ID )  \nEXEC sp_executesql @tempSql, N'@Key nvarchar(4000)', @Key=@Keystr   \n";

            // T1 gives, per primary plan, flags rather than counts. TodayMaintainCount is 1 if any
            // active detail plan has Status 1. TodayMaintainFinishCount is 1 only if that many
            // detail plans with Status 2 were completed today and the number is above 0. A detail
            // plan is active when now lies between BeginDate and EndDate. If EndDate is null, the
            // window is BeginDate plus a day count chosen by TypeID: for example 7 for '01', 360
            // for '05', and 1 for unlisted types. Plans with no active details get 0 through
            // ISNULL.
            string strsql = " Select A.*,\n IsNull(U.UserName ,'') PlanEditorName,IsNull(V.UserName ,'') AuditorName ,isnull(y.HouseName,'') HouseName \n" +
            " ,d2.DepartmentName ,ISNULL(T1.TodayMaintainCount,0)TodayMaintainCount,ISNULL(TodayMaintainFinishCount,0)TodayMaintainFinishCount\n"+
            " From Wygl_Equip_MaintainPlanPrimary A with(nolock) \n" +
            " Left Join System_Users U with(nolock) On A.PlanEditor=U.UserID \n" +
            " Left Join System_Users V with(nolock) On A.Auditor=v.UserID \n" +
            " left join System_Department d with(nolock) on u.DepartmentID=d.DepartmentID \n" +
            " Left Join CRM_HouseInfo y with(nolock) On A.HouseID=y.ID \n"+
            " Left Join dbo.System_Department d2 with(nolock) ON d2.DepartmentID=a.DepartmentID \n"+
             "left join\r\n                    (select PrimaryID,CASE WHEN TodayMaintainCount>0 THEN 1 ELSE 0 END TodayMaintainCount,\r\n                        CASE WHEN TodayMaintainCount=TodayMaintainFinishCount and TodayMaintainCount>0  THEN 1 ELSE 0 END TodayMaintainFinishCount  from (\r\n                        select  b.id PrimaryID ,\r\n                     Sum(case when a.Status=1 then 1 else 0 end)  TodayMaintainCount,\r\n                    Sum(case when a.Status=2 AND datediff(DAY,getdate(),A.CompletedDate)=0 then 1 else 0 end)TodayMaintainFinishCount\r\n                     from Wygl_Equip_Maintainplan a with(nolock) \r\n                    left join WygL_Equip_MaintainPlanPrimary b with(nolock) on a.PrimaryPlanID=b.ID \r\n                    left join CRM_HouseInfo h with(nolock) on b.HouseID = h.id\r\n                    where  getdate() BETWEEN BeginDate AND (case when a.EndDate IS null then dateadd(day,(CASE A.TypeID WHEN '01' THEN 7 WHEN '06' THEN 14 \r\n                    WHEN '07' THEN 15 WHEN '02' THEN 30 WHEN '03' THEN 90 WHEN '08' THEN 45 \r\n                    WHEN '04' THEN 180 WHEN '05' THEN 360 ELSE 1 END),a.BeginDate) else a.EndDate end)\r\n                    group by b.ID\r\n                       )TT) T1 ON T1.PrimaryID = A.ID\r\n\t\t\t\t\t\r\n                    ";
            // User "1" sees every house. Other users are joined to crm_operatorhouse by
            // pipe-delimited ancestor paths. For example, a house with AncestorID "|1|4|" and ID 9
            // builds "|1|4|9|", which matches an operator row with HouseID 4.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strsql += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n" +
                " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
                " where  x.operatorcode = '"+userid+"' \n";              
            }
            else
            {
                // "Where 1=1" lets the view-right clauses and strWhere below always begin with
                // "and".
                strsql += " Where 1=1 ";
            }
            //编制人权限
            if (ViewRight.Equals("2"))
            {
                strsql += " and a.PlanEditor = '" + userid + "'";
            }
            else if (ViewRight.Equals("1"))//编制人所属部门
            {
                // Department scope is the union of the user's main department, the extra
                // departments in system_userdepartment and the departments in
                // System_UserDepartmentRight.
                strsql += " and a.DepartmentID in ( " +
                    "\tselect DepartmentID from system_users with(nolock) where UserID = '" + userid + "' " +
                    "\tunion  " +
                    "\tselect DepartmentID from system_userdepartment with(nolock) where UserID = '" + userid + "' " +
                    "\tunion  " +
                    "\tselect DepartmentID from System_UserDepartmentRight with(nolock) where UserID = '" + userid + "' ) ";
            }

            if (strWhere != null)
            {
                strsql = strsql + strWhere;
            }
            
            ParameterList pl = null;
            if (Keystr.Length > 0)
            {
                // The keyword batch must come first, because it creates #temp. It fills #temp with
                // primaryPlanID values of detail plans whose equipment name contains the keyword,
                // passed through sp_executesql as @Key bound to @Keystr.
                strsql = ExeSql + strsql;
                // The keyword filter goes after strWhere, so the caller's condition cannot end
                // with an ORDER BY or a clause that would reject an extra "and".
                strsql = strsql + " and A.ID in(select ID from #temp)  \n";
                pl = new ParameterList();
                pl.addParameter("@Keystr", SqlDbType.NVarChar, 4000, Keystr);
            }
            
            // pl stays null when there is no keyword, since the rest of the SQL carries its values
            // inline.
            strsql = strsql + " Order By A.HouseID,A.PlanDate Asc ";             
            DataTable dt= new DataTable();
            DataSource.Query(strsql, pl, dt);
            return dt;
        }
        #endregion

        #region 频次计划操作
        /// <summary>
        /// 根据条件获取频次计划
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <param name="type">1 查详细频次，2 查设备详细频次</param>
        /// <returns></returns>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby
            , out int totalCount,int type)
        {
            // type 1 runs the detailed frequency procedure; every other value runs the equipment
            // frequency procedure. Both must return two result sets: the page rows first, and then
            // a single cell with the total count.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc;
            if (type == 1)
            {
                rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_GetByQuery", pl, ds);
            }
            else
            {
                rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Equip_GetByQuery", pl, ds);
            }
            // totalCount is read from the second table's first cell, so a procedure that returns
            // only one result set makes this line throw.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 删除频次计划
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids, int type)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg must be the first parameter added, because getParameter(0) below reads it
            // back as the error text.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ids", SqlDbType.NVarChar, 4000,ids);
            pl.addParameter("@Type", SqlDbType.Int, 4,type);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Delete", pl);
            // Return codes at or below -9010 have the procedure's @ErrMsg copied into rc.Summary;
            // other codes are returned unchanged.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 新建更改频次计划
        /// </summary>
        /// <param name="MaintainPlanPrimaryID"></param>
        /// <param name="ScheduleIDs"></param>
        /// <param name="EquipIDs"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long MaintainPlanPrimaryID, string ScheduleIDs, string EquipIDs)
        {
            ParameterList pl = new ParameterList();
            // Kept at index 0 for the same read-back as in Frequency_Delete; @EquipIDs is VarChar
            // while @ScheduleIDs is NVarChar.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8,MaintainPlanPrimaryID);
            pl.addParameter("@ScheduleIDs", SqlDbType.NVarChar, 4000, ScheduleIDs);
            pl.addParameter("@EquipIDs", SqlDbType.VarChar, 4000, EquipIDs);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Add", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 保存频次计划
        /// </summary>
        /// <param name="saveStr"></param>
        /// <param name="saveStr2"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr, string saveStr2,int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // Size -1 makes SqlClient send these as nvarchar(max), so the save strings have no
            // length cap here.
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@SaveStr2", SqlDbType.NVarChar, -1, saveStr2);
            pl.addParameter("@Type", SqlDbType.Int, 4,type);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_Frequency_Save", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 根据频次生成维保计划
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long id, long userID)
        {
            ParameterList pl = new ParameterList();
            // Builds the detail plans for primary plan id in the procedure; userID is passed to
            // it, and codes at or below -9010 carry @ErrMsg back.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_GenerateByFrequency", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 查询报表月频次数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataSet QueryMaintainPlanPrimaryFrequencyReport(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            DataSet ds = new DataSet();
            // The DataSet holds whatever result sets the report procedure returns; rc is not
            // checked.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_MaintainPlanPrimary_FrequencyReport", pl, ds);
            return ds;
        }
        /// <summary>
        /// 修改负责人
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            ParameterList pl = new ParameterList();
            // condition is passed to the procedure as text of up to 3000 characters for it to pick
            // which frequency rows get UserID.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8,UserID);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 3000,condition);
            ReturnCode rc = DataSource.RunProc("Wygl_MaintainPlanPrimary_Frequency_ChangeFrequencyUser", pl);
            return rc;
        }

        #endregion
        /// <summary>
        /// （日分析）修改父级开始日期
        /// </summary>
        /// <param name="id"></param>
        /// <param name="planDate"></param>
        /// <returns></returns>
        public ReturnCode MaintainPlanUpdate(long id, string planDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // planDate travels as a string of up to 20 characters, and the procedure does the
            // conversion.
            pl.addParameter("@PlanDate", SqlDbType.VarChar, 20, planDate);
            ReturnCode rc = DataSource.RunProc("Wygl_MaintainPlanPrimary_MaintainPlanUpdate", pl);
            return rc;
        }

        /// <summary>
        /// （删除日分析的时候根据子级来删日分析）
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode MaintainPlanDelete(long id)
        {
            // Deletes a single detail plan row; id is a long, so the text is always a plain
            // number.
            string strsql = " delete Wygl_Equip_MaintainPlan WHERE ID=" + id;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strsql,null, dt);
            return rc; 
        }

        #region 审核
        /// <summary>
        /// 维保计划审核
        /// </summary>
        /// <param name="ID">字符串多个ID</param>
        /// <returns></returns>
        public int Audit(string ID)
        {
            // SafeIdList turns "12, 34;x" into "12,34" before the list goes into the IN clauses.
            ID = SafeIdList(ID);
            string userid = System.Web.HttpContext.Current.Session["UserID"].ToString();
            // The SELECT runs before the UPDATE, so the count is the number of listed plans that
            // were not yet audited, which is the number the update will mark audited.
            string strsql = " begin transaction \n" +
            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)<>1 and ID IN( " + ID + ") \n" +
            " update Wygl_Equip_MaintainPlanPrimary set Auditor= " + userid + " ,IsAudit=1 ,AuditDate=getdate(),CheckTaskID=0 where  isnull(IsAudit,0)<>1 and  ID IN( " + ID + ") \n" +
            "commit transaction";
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            // Reads the count produced by the batch's SELECT from row 0, column 0 of dt.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 审核通过反审核
        /// </summary>
        /// <param name="ID">字符串多个ID</param>
        /// <returns></returns>
        public int ReverseAudit(string ID)
        {
            ID = SafeIdList(ID);
            string userid = System.Web.HttpContext.Current.Session["UserID"].ToString();
            // This is the reverse of Audit: only plans with IsAudit 1 are counted and reset to 0,
            // and Auditor and AuditDate are overwritten with the current user and time.
            string strsql = " begin transaction \n" +
            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)=1 and ID IN( " + ID + ") \n" +
            " update Wygl_Equip_MaintainPlanPrimary set Auditor= " + userid + " ,IsAudit=0 ,AuditDate=getdate(),CheckTaskID=0  where  isnull(IsAudit,0)=1 and  ID IN( " + ID + ") \n" +
            "commit transaction";
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        #endregion

        #region 删除维保
        /// <summary>
        /// 删除维保计划
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            ID = SafeIdList(ID);
            // Only unaudited plans are removed. Child rows go first: man-hours, then charge
            // references, then maintenance records, then detail plans, then both frequency tables,
            // then the primary rows. The IDs are collected into table variables before any delete
            // runs.
            string strsql = " begin transaction \n" +
            " Select Count(*) As Count From Wygl_Equip_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0) <>1  and ID IN( " + ID + ") \n" +
            "declare @tempPlanPrimary table(PrimaryID bigint) \n" +
            " declare @tmpPlan table(PlanID bigint) \n" +
            " insert into @tempPlanPrimary(PrimaryID) select  a.ID from WygL_Equip_MaintainPlanPrimary a with(nolock) where  isnull(IsAudit,0) <>1 and a.ID IN( " + ID + ") \n" +
            " insert into @tmpPlan (PlanID) select a.ID  from  Wygl_Equip_MaintainPlan  a with(nolock),@tempPlanPrimary b  \n" +
            "  where a.PrimaryPlanID=b.PrimaryID  \n"+
            "  Delete WygL_Equip_MaintainManHour where MaintainID IN(select ID from Wygl_Equip_Maintenance where PlanID IN( select PlanID from @tmpPlan ))--删除维保记录中的维护人员\n"+
            "  Delete Wygl_Charge_Business_RefDetail where BusinessTableName ='Wygl_Equip_Maintenance' and BusinessID IN(select ID from Wygl_Equip_Maintenance where PlanID IN(select PlanID from @tmpPlan)) --删除维保记录中的物料使用的关联--\n" +
            "  Delete Wygl_Equip_Maintenance where PlanID IN(select PlanID from @tmpPlan) --维保记录\n" +
            "  Delete Wygl_Equip_MaintainPlan Where  ID IN( select PlanID from @tmpPlan) --详细维保计划\n" +
            " delete WygL_Equip_MaintainPlanPrimary_Frequency  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\n" +
            " delete WygL_Equip_MaintainPlanPrimary_Frequency_Equip  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\n" +
            " Delete Wygl_Equip_MaintainPlanPrimary Where isnull(IsAudit,0) <>1 and ID IN(select PrimaryID from @tempPlanPrimary) \n" +
            "commit transaction";
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            // Returns the number of listed plans that were unaudited when the batch started, read
            // from the first SELECT.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// null stays null; any other input keeps only the digits and commas, so "" or "abc"
        /// returns an empty string.
        /// </summary>
        private static string SafeIdList(string ids)
        {
            if (ids == null)
                return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in ids)
            {
                if ((c >= '0' && c <= '9') || c == ',')
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// When IsSetBlankToNull is true, null or "" is sent as a null parameter. When it is false,
        /// a null value adds no parameter at all, and "" is sent as given.
        /// </summary>
        private void AddParameter(string ColumnName, string Value, bool IsSetBlankToNull)
        {
            if (IsSetBlankToNull)
            {
                if (Value != null && !Value.Equals(""))
                    base.Parameters.addParameter("@" + ColumnName, Value);
                else
                    base.Parameters.addParameter("@" + ColumnName, (string)null);
            }
            else
            {
                if (Value != null)
                    base.Parameters.addParameter("@" + ColumnName, Value);
            }
        }
        /// <summary>
        /// 添加维保计划
        /// </summary>
        /// <param name="PlanName"></param>
        /// <param name="PlanDate"></param>
        /// <param name="HouseID"></param>
        /// <param name="PlanEditor"></param>
        /// <param name="EditDate"></param>
        /// <param name="IsAudit"></param>
        /// <param name="Auditor"></param>
        /// <param name="AuditDate"></param>
        /// <param name="FinishStatus"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int AddPrimaryPlan(string PlanName, string PlanDate,string HouseID,string PlanEditor,
            string EditDate, string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark)
        {
            // Every call passes false, so a null argument leaves that column out of the submit.
            AddParameter("PlanName", PlanName, false);
            AddParameter("PlanDate", PlanDate, false);
            AddParameter("HouseID", HouseID, false);            
            AddParameter("PlanEditor", PlanEditor, false);
            AddParameter("EditDate", EditDate, false);                       
            // FinishStatus is always submitted as "0" for a new plan.
            AddParameter("FinishStatus","0",false);           
            AddParameter("Remark", Remark, false);
            return base.submit(OperatorType.Add, LoggerType.Add);
        }

        /// <summary>
        /// 修改维保计划
        /// </summary>
        /// <param name="PlanName"></param>
        /// <param name="PlanDate"></param>
        /// <param name="HouseID"></param>
        /// <param name="PlanEditor"></param>
        /// <param name="EditDate"></param>
        /// <param name="IsAudit"></param>
        /// <param name="Auditor"></param>
        /// <param name="AuditDate"></param>
        /// <param name="FinishStatus"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int EditPrimaryPlan(string PlanName, string PlanDate,string HouseID,string PlanEditor,
            string EditDate, string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark, string ID)
        {
            AddParameter("PlanName", PlanName, false);
            AddParameter("PlanDate", PlanDate, false);
            AddParameter("HouseID", HouseID, false);            
            AddParameter("PlanEditor", PlanEditor, false);
            AddParameter("EditDate", EditDate, false);                        
            AddParameter("Remark", Remark, false);
            // The update is restricted with "ID=" and the sanitized ID, so the ID must hold digits
            // for the condition to name a row.
            base.Parameters.addConditions("AND", "ID=" + SafeIdList(ID));
            return base.submit(OperatorType.Edit, LoggerType.Add);
        }
        /// <summary>
        /// 根据Id取得维保计划记录
        /// </summary>
        /// <param name="PlanID"></param>
        /// <returns></returns>
        public DataTable GetPrimaryPlanByID(string PlanID)
        {
            // Reuses Query with ViewRight "0", so there is no editor or department filter, but
            // non-admin users still only see plans for houses they can access.
            return Query(" and A.ID = " + SafeIdList(PlanID),"0");
        }
        /// <summary>
        /// 手动更新设备关联数据
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpadteInfo()
        {
            // Runs the equipment plan information procedure with no parameters and returns its
            // code.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipMaintainPlanInfo", null);
            return rc;
        }
        #endregion
    }
}
