/*
 * Reads and writes yearly business targets in the Project_Target table, one row per business type,
 * department and year, each with twelve monthly amounts and a year sum. Add inserts a row and
 * reports the new ID through an out parameter, but only when the returned code is 100. Update
 * rewrites the year and the amounts. Query and GetAllYears read back only targets of departments
 * listed for the user in System_UserDepartmentRight. The amounts go as Money parameters, and
 * YearSum is stored as given, not computed from the months here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
    public class ProjectTargetDao:NSDAOBase
    {
        /// <summary>
        /// Sets the inherited TableName to Project_Target; the SQL in this class names the table
        /// directly.
        /// </summary>
        public ProjectTargetDao()
        {
            TableName = "Project_Target";
        }
        /// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(long ID)
		{
			// True only when the count text is exactly "1"; an ID with no row gives false.
			string sql = "select count(1) from Project_Target where ID=@ID";

		    ParameterList list = new ParameterList();
			list.addParameter("@ID", SqlDbType.BigInt,8, ID);
			DataTable table = new DataTable();
			DataSource.Query(sql, list, table);
			return table.Rows[0][0].ToString() == "1";
		}
        /// <summary>
		/// 增加一条数据
		/// </summary>
		public ReturnCode Add(ProjectTargetEntity model,out Int64 id)
		{
			// The INSERT and select @@IDENTITY go as one batch separated by a line break, so the
			// identity of the new row is the first cell of the returned table.
			string sql="\r\ninsert into Project_Target(BusinessType,DepartmentID,TargetYear,Month1,Month2,Month3,Month4,Month5,Month6,Month7,Month8,Month9,Month10,Month11,Month12,YearSum,CreateUserID,CreateDateTime,UpdateUserID,UpdateDateTime) values (@BusinessType,@DepartmentID,@TargetYear,@Month1,@Month2,@Month3,@Month4,@Month5,@Month6,@Month7,@Month8,@Month9,@Month10,@Month11,@Month12,@YearSum,@CreateUserID,@CreateDateTime,@UpdateUserID,@UpdateDateTime)\r\nselect @@IDENTITY";
			ParameterList list = new ParameterList();
			list.addParameter("@BusinessType",SqlDbType.Int,4, model.BusinessType);
			list.addParameter("@DepartmentID",SqlDbType.BigInt,8, model.DepartmentID);
			list.addParameter("@TargetYear",SqlDbType.Int,4, model.TargetYear);
			list.addParameter("@Month1",SqlDbType.Money,8, model.Month1);
			list.addParameter("@Month2",SqlDbType.Money,8, model.Month2);
			list.addParameter("@Month3",SqlDbType.Money,8, model.Month3);
			list.addParameter("@Month4",SqlDbType.Money,8, model.Month4);
			list.addParameter("@Month5",SqlDbType.Money,8, model.Month5);
			list.addParameter("@Month6",SqlDbType.Money,8, model.Month6);
			list.addParameter("@Month7",SqlDbType.Money,8, model.Month7);
			list.addParameter("@Month8",SqlDbType.Money,8, model.Month8);
			list.addParameter("@Month9",SqlDbType.Money,8, model.Month9);
			list.addParameter("@Month10",SqlDbType.Money,8, model.Month10);
			list.addParameter("@Month11",SqlDbType.Money,8, model.Month11);
			list.addParameter("@Month12",SqlDbType.Money,8, model.Month12);
			list.addParameter("@YearSum",SqlDbType.Money,8, model.YearSum);
			list.addParameter("@CreateUserID",SqlDbType.BigInt,8, model.CreateUserID);
			list.addParameter("@CreateDateTime",SqlDbType.DateTime,0, model.CreateDateTime);
			list.addParameter("@UpdateUserID",SqlDbType.BigInt,8, model.UpdateUserID);
			list.addParameter("@UpdateDateTime",SqlDbType.DateTime,0, model.UpdateDateTime);
			DataTable table = new DataTable();
			var code= DataSource.Query(sql,list, table);
			// id is read only when code.Code equals 100; any other code sets id to 0. The
			// ReturnCode is returned as it came, so callers should check it before using id.
			if(code.Code==100)
				id = PublicFuction.CNullToInt64(table.Rows[0][0]);
            else
				id = 0;
			return code;
		}

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public ReturnCode Update(ProjectTargetEntity model)
        {
            // BusinessType, DepartmentID and the Create fields are not in the SET list, so a
            // target keeps its inserted type and department, while TargetYear can change.
            string sql = @"
UPDATE Project_Target SET
    TargetYear=@TargetYear,
    Month1=@Month1,
    Month2=@Month2,
    Month3=@Month3,
    Month4=@Month4,
    Month5=@Month5,
    Month6=@Month6,
    Month7=@Month7,
    Month8=@Month8,
    Month9=@Month9,
    Month10=@Month10,
    Month11=@Month11,
    Month12=@Month12,
    YearSum=@YearSum,
    UpdateUserID=@UpdateUserID,
    UpdateDateTime=@UpdateDateTime
WHERE ID=@ID";
        
            ParameterList list = new ParameterList();
            list.addParameter("@TargetYear", SqlDbType.Int, 4, model.TargetYear);
            list.addParameter("@Month1", SqlDbType.Money, 8, model.Month1);
            list.addParameter("@Month2", SqlDbType.Money, 8, model.Month2);
            list.addParameter("@Month3", SqlDbType.Money, 8, model.Month3);
            list.addParameter("@Month4", SqlDbType.Money, 8, model.Month4);
            list.addParameter("@Month5", SqlDbType.Money, 8, model.Month5);
            list.addParameter("@Month6", SqlDbType.Money, 8, model.Month6);
            list.addParameter("@Month7", SqlDbType.Money, 8, model.Month7);
            list.addParameter("@Month8", SqlDbType.Money, 8, model.Month8);
            list.addParameter("@Month9", SqlDbType.Money, 8, model.Month9);
            list.addParameter("@Month10", SqlDbType.Money, 8, model.Month10);
            list.addParameter("@Month11", SqlDbType.Money, 8, model.Month11);
            list.addParameter("@Month12", SqlDbType.Money, 8, model.Month12);
            list.addParameter("@YearSum", SqlDbType.Money, 8, model.YearSum);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            list.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            list.addParameter("@ID", SqlDbType.BigInt, 0, model.ID);
            return DataSource.Execute(sql, list);
        }

        public List<ProjectTargetEntity> Query(string query,long userid)
        {
            // query is pasted after the department-rights condition and before ORDER BY, so it
            // must be empty or start with a connector such as AND. Rows come back ordered by the
            // department's OrderStr. The inner join to System_ParamValue on ParamTypeID 201045
            // supplies BusinessTypeName, so a target whose BusinessType has no matching value row
            // is left out.
            string sql = @"
SELECT  a.* ,
        b.ParamValueName AS BusinessTypeName ,
        c.DepartmentName
FROM    Project_Target a
        JOIN dbo.System_ParamValue b ON b.ParamTypeID = 201045
                                        AND a.BusinessType = b.ParamValue
        JOIN dbo.System_Department c ON c.DepartmentID = a.DepartmentID
WHERE   c.DepartmentID IN ( SELECT DepartmentID FROM System_UserDepartmentRight WHERE UserID = @UserID ) " + query + " ORDER BY c.OrderStr";
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", SqlDbType.BigInt, 8, userid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, list,dt);
            // The filled table, including the joined BusinessTypeName and DepartmentName columns,
            // is handed to NSList to build the returned list.
            return new NSList<ProjectTargetEntity>(dt);
        }

        /// <summary>
        /// 取得所有的年份,逗号分割
        /// </summary>
        public string GetAllYears(long userid)
        {
            // UNION merges the user's target years with the current server year and drops
            // duplicates, so the current year is listed even when no target exists. For example,
            // stored years Y-2 and Y with current year Y give "Y-2,Y" after sorting.
            string sql = @"
SELECT  TargetYear
FROM    ( SELECT    TargetYear
          FROM      Project_Target
          WHERE     DepartmentID IN ( SELECT DepartmentID FROM System_UserDepartmentRight WHERE UserID = @UserID )
          GROUP BY  TargetYear
          UNION
          SELECT    DATEPART(YEAR, GETDATE())
        ) t
ORDER BY TargetYear";
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", SqlDbType.BigInt,8, userid);
            DataTable dt = new DataTable();
            DataSource.Query(sql,list, dt);
            // Copies each year's text in query order, then joins the years with commas and no
            // spaces.
            string[] years = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                years[i] = dt.Rows[i][0].ToString();
            }
            return string.Join(",", years);
        }
	}
}
