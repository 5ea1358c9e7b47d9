/*
 * Provides shared lookups for the check-house code: the project a house belongs to, an operator's
 * right to view a house, users with their departments, and a label for a supplier type code. Each
 * instance method writes its numeric argument into SQL, runs it through the inherited Query and
 * reads the first table. When nothing is found it falls back to 0, an empty string or a new User.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using ObteLix.CheckHouseLib.Common;
using static COSystemLib.DataSource;
namespace ObteLix.CheckHouseLib
{
    public class CCommon: CBase
    {
        /// <summary>
        /// These are public static fields rather than constants, so any code can reassign them for
        /// the whole process.
        /// </summary>
        public static string MenuID = "251515";
        public static string RepMemID = "251580";
        /// <summary>
        /// 实例化
        /// </summary>
        public CCommon()
        {
        }
        #region 取项目ID
        /// <summary>
        /// Asks the database function F_GetAllParentHouse for the ancestors of house ID and keeps
        /// those with ResKind=1. It returns the first row's ID, or 0 when there is no such row or
        /// the ID does not parse.
        /// </summary>
        public long GetPrecinctID(long ID)
        {
            User CU = new User();
            string sql = "select * from dbo.F_GetAllParentHouse(" + ID + ") Where ResKind=1";
            System.Data.DataSet ds = new System.Data.DataSet();
            Query(sql,ds);
            System.Data.DataTable dt = ds.Tables[0];
            long PID = 0;
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];
                try
                {
                    PID = long.Parse(dr["ID"].ToString());

                }
                catch { }

            }
            return PID;
        }
        #endregion
        #region 判断是否具有查看房屋信息的权限
        public bool IsCanSearchHouseInfo(long houseID, long operatorCode)
        {
            // Permission is checked against the house's project, not the house itself. For house
            // 42 whose ResKind=1 ancestor is 7, the query looks for HouseID=7. When no project is
            // found, prID is 0 and the query looks for HouseID=0.
            long prID = GetPrecinctID(houseID);
            string sql = "select ID from crm_operatorhouse where OperatorCode="+operatorCode +" and HouseID="+prID;
            System.Data.DataSet ds = new System.Data.DataSet();
            Query(sql, ds);
            System.Data.DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region 取项目名称
        /// <summary>
        /// Uses the same lookup as GetPrecinctID but returns the first row's HouseName, or an empty
        /// string when there is none.
        /// </summary>
        public string GetPrecinctName(long ID)
        {
            User CU = new User();
            string sql = "select * from dbo.F_GetAllParentHouse(" + ID + ") Where ResKind=1";
            System.Data.DataSet ds = new System.Data.DataSet();
            Query(sql,ds);
            System.Data.DataTable dt = ds.Tables[0];
            string PName = "";
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];
                try
                {
                    PName = dr["HouseName"].ToString();

                }
                catch { }

            }
            return PName;
        }
        #endregion
        #region 取用户
        /// <summary>
        /// 取用户
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public User LoadUser(long ID)
        {
            User CU = new User();
            // The left join keeps users with no department. Their DepartmentID and DepartmentName
            // come back as DBNull and are mapped below to 0 and an empty string.
            string sql = "select b.UserID,b.UserName,c.DepartmentID,c.DepartmentName from  System_Users b left join System_Department c on b.DepartmentID = c.DepartmentID  where b.UserID= "+ID;
            System.Data.DataSet ds = new System.Data.DataSet();
            Query(sql,ds);
            System.Data.DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];
                CU.UserID = long.Parse(dr["UserID"].ToString());
                CU.UserName = dr["UserName"].ToString();
                CU.DepartmentID = dr["DepartmentID"] != DBNull.Value ? long.Parse(dr["DepartmentID"].ToString()) : 0;
                CU.DepartmentName = dr["DepartmentName"] != DBNull.Value ? dr["DepartmentName"].ToString() : "";
             }
            return CU;
        }
        #endregion
        #region 读取所有用户
        public List<User> UserAll()
        {
            List<User> CUs = new List<User>();
            string sql = "select b.UserID,b.UserName,c.DepartmentID,c.DepartmentName from  System_Users b left join System_Department c on b.DepartmentID = c.DepartmentID ";
            System.Data.DataSet ds = new System.Data.DataSet();
            Query(sql,ds);
            System.Data.DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                User CU;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    CU = new User();
                    CU.UserID = long.Parse(dr["UserID"].ToString());
                    CU.UserName = dr["UserName"].ToString();
                    try
                    {
                        // A NULL department makes long.Parse throw on the empty string, and the
                        // catch turns that into 0.
                        CU.DepartmentID = long.Parse(dr["DepartmentID"].ToString());
                    }
                    catch
                    {
                        CU.DepartmentID = 0;
                    }
                    // A missing value arrives as DBNull, not null, and DBNull prints as an empty
                    // string, so both branches give the same text.
                    CU.DepartmentName = dr["DepartmentName"] == null ? "" : dr["DepartmentName"].ToString();
                    CUs.Add(CU);
                }
             }
            return CUs;
        }
        #endregion
        /// <summary>
        /// Maps supplier type codes 1 to 7 to fixed Chinese labels; this is the same byte stored in
        /// CSupprtCompanyBase.Type. A code of 0 or above 7 returns an empty string.
        /// </summary>
        public static string GetCompanyType(byte type)
        {
            string TypeStr = "";
            switch (type)
            {
                case 1:
                    TypeStr = "幕墙";
                    break;
                case 2:
                    TypeStr = "土建";
                    break;
                case 3:
                    TypeStr = "安装";
                    break;
                case 4:
                    TypeStr = "精装";
                    break;
                case 5:
                    TypeStr = "景观";
                    break;
                case 6:
                    TypeStr = "弱电";
                    break;
                case 7:
                    TypeStr = "其它";
                    break;
                default: break;
            }
            return TypeStr;
        }
    }
}
