/*
 * Reads and writes building check dates for houses and looks up house names. The paged query,
 * save, cancel and sync go through stored procedures. The name and date lookups build SQL text
 * whose ID lists are first reduced by ToIdList to numeric entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    public class RepairCheckDate
    {
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Unlike the assignment log query, no user ID is sent; the procedure returns the page
            // as table 0 and a one-cell total as table 1.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairCheckDate_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public DataTable GetHouseName(string HouseID)
        {
            StringBuilder sb = new StringBuilder();
            // The filter is an equality, so HouseID should hold a single ID; ToIdList strips
            // quotes and drops non-numeric text.
            sb.AppendLine("select ID,HouseName from CRM_HouseInfo with(nolock) where id=" + ToIdList(HouseID));
            DataTable rateDT = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), null, rateDT);
            return rateDT;
        }

        /// <summary>
        /// 保存验楼时间
        /// </summary>
        public ReturnCode SaveCheckDate(string HouseID, string CheckDate, long UserID, int Flag)
        {
            ParameterList pl = new ParameterList();
            // HouseID and CheckDate go to the procedure as raw strings; any parsing of the date
            // and the meaning of Flag are left to SR_Repair_CheckDateSave.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            pl.addParameter("@CheckDate", SqlDbType.VarChar, 100, CheckDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@Flag", SqlDbType.Int, 0, Flag);
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_Repair_CheckDateSave", pl);
            return rc;
        }
        /// <summary>
        /// 取消验楼时间
        /// </summary>
        public ReturnCode CancelCheckDate(string HouseID, long UserID, int Flag)
        {
            ParameterList pl = new ParameterList();
            // Mirrors SaveCheckDate without a date; Flag is passed through unchanged.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@Flag", SqlDbType.Int, 0, Flag);
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_Repair_CheckDateCancel", pl);
            return rc;
        }

        /// <summary>
        /// 获取验楼时间
        /// </summary>
        public DataTable GetCheckDate(string HouseID)
        {
            StringBuilder sb = new StringBuilder();
            // The left join keeps every matching room even when it has no check-date row, in which
            // case the b columns come back NULL.
            sb.AppendLine("select a.HouseID,b.* from CRM_RoomInfo a with(nolock) ");
            sb.AppendLine("left join SR_RepairCheckDate b with(nolock) on b.CustomerRoomID=a.HouseID ");
            sb.AppendLine("where a.HouseID in(" + ToIdList(HouseID) + ")");
            DataTable rateDT = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), null, rateDT);
            return rateDT;
        }

        /// <summary>
        /// 同步验楼信息至前期服务
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SyncPrecinct(long UserID)
        {
            ParameterList pl = new ParameterList();
            // Only the user ID is sent; which records get synchronized is decided by the
            // procedure.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_Repair_SyncCheckDatePrecinct", pl);
            return rc;
        }

        private static string ToIdList(string ids)
        {
            // Same filter as in RepairAssignJob: the input is split on commas, each part is
            // trimmed of spaces and quotes, and non-numeric parts are dropped.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim().Trim('\''), out value))
                        list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
