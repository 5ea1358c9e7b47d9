/*
 * Data-access methods that read lookup lists, paged grids, menu rows and permission checks, each
 * filling a new DataTable through DataSource.Query and returning it. Most queries are fixed text
 * with values supplied through a ParameterList. GetList instead assembles its SQL from a
 * CommonTable and a Pager, then runs a second count query over the same source. GetMenu and
 * CheckDepartment scope their rows by SystemUsers.UserID. The class holds no state, so calls can
 * come in any order.
 */
using System;
using System.Web;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Business;
using StockClass;

namespace ObteLix.Project.Common
{
    public class CommonDao
    {
        /// <summary>
        /// 获取预算单位类型列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetProvideList(Provide provide)
        {
            // Casting the Provide value to int gives the GroupID to match, and the rows come back
            // in the same key/value shape as GetPrecinctByBuild.
            string sqlQuery = "select id as [key],CompanyName as value from CRM_PurveyCompany where GroupID=@groupid";
            ParameterList pl = new ParameterList();
            pl.addParameter("@groupid", SqlDbType.Int, 4, (int)provide);
            DataTable dt = new DataTable();
            DataSource.Query(sqlQuery, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctByBuild(long buildid)
        {
            // An id that matches no company yields an empty table.
            string sqlQuery = @"
        SELECT  a.id AS [key] ,PrecinctName AS value
        FROM    Project_PrecinctInfo a JOIN CRM_PurveyCompany b ON a.BuildCompanyID = b.ID
        WHERE   b.ID=@buildid ORDER BY a.ID";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@buildid", SqlDbType.Int, 4, buildid);
            DataSource.Query(sqlQuery, pl, dt);
            return dt;
        }

        /// <summary>
        /// 按建设单位获取项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetBuildList()
        {
            // The LEFT JOINs keep companies that have no precinct, with null PID and PName. The
            // ORDER BY keeps each company's rows adjacent, so callers can group consecutive rows
            // by BID.
            string sqlQuery = @"
SELECT  b.ID AS BID ,
        b.CompanyName AS BName ,
        p.id AS PID ,
        p.PrecinctName AS PName ,
        AncestorID + City + '|' AS City        
FROM    CRM_PurveyCompany b
        LEFT JOIN Project_PrecinctInfo p ON b.ID = p.BuildCompanyID
        LEFT JOIN Sales_ProjectCity c ON City=c.ID
WHERE   b.GroupID = 1
ORDER BY b.OrderID ,BID ,PID";

            DataTable dt = new DataTable();
            DataSource.Query(sqlQuery, new ParameterList(), dt);
            return dt;
        }

        /// <summary>
        /// 根据表名获取列表数据
        /// </summary>
        /// <param name="table">表对象</param>
        /// <param name="pager">分页对象</param>
        /// <param name="count">总行数</param>
        /// <returns></returns>
        public DataTable GetList(CommonTable table, Pager pager, out int count)
        {
            // The placeholders are {0} columns, {1} table, {2} alias, {3} joins, {4} condition and
            // {5} sort. TableCondition follows WHERE 1=1, so it must be empty or start with
            // AND/OR. With PageSize 20 and CurrentPage 2, the outer filter keeps _rowindex 41 to
            // 60.
            string sqlQuery = @"
SELECT * FROM
	(SELECT {0} ,ROW_NUMBER() OVER (ORDER BY {5}) _rowindex FROM  {1} as {2} {3} WHERE 1=1 {4})t
WHERE _rowindex BETWEEN @begin AND @end";
            sqlQuery = string.Format(sqlQuery, table.GetColumns(), 
                table.TableName, table.Prefix, table.GetJoin(), table.TableCondition, CheckOrderBy(pager.OrderBy));

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@begin", SqlDbType.Int, 4, pager.Begin);
            paramList.addParameter("@end", SqlDbType.Int, 4, pager.End);
            DataTable table2 = new DataTable();
            DataSource.Query(sqlQuery, paramList, table2);

            // This uses the same source and condition without paging, so count is the total number
            // of matching rows. COUNT(*) always yields one row, so Rows[0][0] exists.
            string sqlQuery2 = "SELECT COUNT(*)  FROM  {0} as {1} {2} WHERE 1=1 {3}";
            sqlQuery2 = string.Format(sqlQuery2, table.TableName, table.Prefix, table.GetJoin(), table.TableCondition);
            DataTable count2 = new DataTable();
            DataSource.Query(sqlQuery2, new ParameterList(), count2);
            count = Convert.ToInt32(count2.Rows[0][0]);
            return table2;
        }

        /// <summary>
        /// Only letters, digits, underscores, dots, brackets, whitespace and commas are accepted.
        /// For example, "p.ID desc, [Name]" passes, while quotes, parentheses, semicolons, null or
        /// empty text throw ArgumentException before any query runs.
        /// </summary>
        private static string CheckOrderBy(string orderBy)
        {
            if (string.IsNullOrEmpty(orderBy) || !Regex.IsMatch(orderBy, @"^[\w\.\[\]\s,]+$"))
                throw new ArgumentException("Invalid sort expression.", "pager");
            return orderBy;
        }

        internal DataTable GetMenu(string fatherMenuid)
        {
            // MAX(MenuRight) with GROUP BY merges rows a user gets through several roles into one
            // row per menu. The LIKE returns every menu whose FatherMenuID starts with
            // fatherMenuid, not only those whose parent equals it.
            string sqlQuery = @"
SELECT  a.MenuID ,
        MAX(MenuRight) MenuRight,
        MenuName ,
        FatherMenuID ,
        URL,
        Layer
FROM    dbo.System_RoleRight a
        JOIN System_RoleUser b ON a.RoleID = b.RoleID
        JOIN dbo.System_Menu c ON a.MenuID = c.MenuID                                  
        AND FatherMenuID LIKE @fathermenuid + '%' AND UserID = @userid
        GROUP BY a.MenuID,MenuName,FatherMenuID,URL,IsLeaf,Layer,OrderID,c.ID        
        ORDER BY OrderID,c.ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@fathermenuid", SqlDbType.VarChar, 0, fatherMenuid);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlQuery, paramList, dt);
            return dt;
        }

        internal bool CheckDepartment(long departmentid)
        {
            string sqlQuery = "Select 1 From System_UserDepartmentRight Where UserID= @userid AND DepartmentID=@departmentid";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@departmentid", SqlDbType.BigInt, 8, departmentid);
            DataTable table = new DataTable();
            DataSource.Query(sqlQuery, paramList, table);
            return table.Rows.Count > 0 && table.Rows[0][0].ToString() == "1";
        }

        public string CheckProjectInfo(long id, string name, string number)
        {
            // This finds another project (a different ID) that is not in ProjectState 1 and shares
            // the name or the BusinessID.
            string sqlQuery = "SELECT ProjectName,BusinessID FROM dbo.Project_ProjectInfo " +
                "WHERE (ProjectName=@name OR BusinessID=@number) AND ID <>@id  AND ProjectState<>1";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@id", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@name", SqlDbType.VarChar, 0, name);
            paramList.addParameter("@number", SqlDbType.VarChar, 0, number);
            DataTable table = new DataTable();
            DataSource.Query(sqlQuery, paramList, table);
            string result = "";
            // Only the first returned row is checked: "number" if its BusinessID equals number,
            // otherwise "name", and "" when there is no clash. A same-name row with BusinessID
            // "N2" checked against number "N1" gives "name".
            if (table.Rows.Count > 0)
            {
                if (number == table.Rows[0]["BusinessID"].ToString())
                {
                    result = "number";
                }
                else
                {
                    result = "name";
                }
            }
            return result;
        }
    }
}
