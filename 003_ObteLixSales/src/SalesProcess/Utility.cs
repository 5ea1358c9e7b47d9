/*
 * Works out the view right a user has for the sales process menu in one precinct. GetViewRight
 * first reads the rights granted to the roles the user holds in that precinct and keeps the
 * highest. Only when no such row exists does it fall back to SystemRoleRight's menu-wide lookup
 * for the user. GlobalVar.SalesProcessMenuID is the menu id used in both steps.
 */
using System.Data;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 认筹系统的全局变量类
    /// </summary>
    public class GlobalVar
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GlobalVar()
        {
        }

        /// <summary>
        /// 认筹系统的菜单码
        /// </summary>
        public static string SalesProcessMenuID = "250513";
    }
   
    /// <summary>
    /// 认筹系统中的辅助函数的集合
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// 获得指定用户在认筹系统的权限
        /// </summary>
        /// <param name="userID">指定的用户ID</param>
        /// <param name="precinctID">指定的项目ID</param>
        /// <returns>指定的权限</returns>
        public static EViewRight GetViewRight(long userID, long precinctID)
        {
            // The inner select limits roles to those assigned to this user in this precinct;
            // ordering ViewRight descending puts the largest right in the first row, and only that
            // row is read below.
            string sql = " select ViewRight from System_RoleRight with(nolock) where MenuID=@MenuID and RoleID in"
                       + "(select RoleID from Sales_UserPrecinctRole with(nolock) where PrecinctID=@PrecinctID and UserID=@UserID)"
                       + " order by ViewRight desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID",SqlDbType.VarChar,100, GlobalVar.SalesProcessMenuID);
            pl.addParameter("@UserID",SqlDbType.BigInt , 0, userID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);

            DataTable resultTable = new DataTable();
            DataSource.Query(sql, pl, resultTable);

            //采用最大的权限控制开展
            EViewRight result =EViewRight.NoRight ;
            if (resultTable !=null && resultTable.Rows.Count >0)
            {
                // A value matching none of the three cases leaves result at NoRight, so an
                // unrecognised right counts as no right instead of raising.
                switch (PublicFuction.CNullToInt(resultTable.Rows[0]["ViewRight"]))
                {
                    case (int)EViewRight.CanClose:
                        result = EViewRight.CanClose;
                        break;
                    case (int)EViewRight.GeneralRight :
                        result = EViewRight.GeneralRight;
                        break;
                    case (int)EViewRight.NoRight:
                        result = EViewRight.NoRight;
                        break;
                }
            }
            else
            {
                // Reached only when no precinct role row exists for this user and menu; a precinct
                // row that grants NoRight returns NoRight and never reaches this fallback.
                result = new SystemRoleRight().GetViewRight(userID, GlobalVar.SalesProcessMenuID);
            }

            return result;
        }

    }
}
