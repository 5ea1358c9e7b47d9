/*
 * Lists and deletes rows of Wygl_Charge_ReminderPlanModel. GetChargeReminderPlan builds one filter
 * string and uses it for both a ROW_NUMBER page query and a matching count query, throwing when
 * either returns a negative code. DeleteChargeReminderPlan removes the listed IDs. Both methods
 * pass ID lists through ToIdList first, so only numbers reach the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;


namespace WyglClass.Charge
{
   public class WyglChargeReminderPlanModel
    {

        /// <summary>
        /// 主页面查询
        /// </summary>
        /// <param name="pageSize">每页的数量</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="houseID">房间ID</param>
        /// <param name="feeType">费用类型</param>
        /// <param name="calDate">账单月份</param>
        /// <param name="TotalCount">数据总数</param>
        /// <returns></returns>
        public DataTable GetChargeReminderPlan(int PageSize, int CurrentPage, string HouseID, int FeeType, string CalcDate, out int TotalCount)
        {
           

            ///Num 分页查询用
            int intStartAccount = CurrentPage * PageSize + 1;
            // CurrentPage counts from 0, so PageSize 20 with CurrentPage 2 selects rows 41 to 60
            // in descending ID order.
            int intEndAccount = (CurrentPage + 1) * PageSize;

            string strWhere = " ";

            if (!string.IsNullOrEmpty(HouseID))
            {
                string houseIds = ToIdList(HouseID);
                // Each ID is tested against both PrecinctID and AreaID, so either a precinct or an
                // area can be passed.
                strWhere += " AND (wcr.PrecinctID in (" + houseIds + ") or  wcr.AreaID in (" + houseIds + "))";
            }

            if (FeeType > 0)
            {
                // A FeeType of 0 or less applies no fee-type filter.
                strWhere += " AND wcr.FeeType = " + FeeType;
            }

            if (!string.IsNullOrEmpty(CalcDate))
            {
                // CalcDate is expected as a year-month value; "-01" is appended to compare with a
                // first-of-month CalcDate, and quotes are doubled.
                strWhere += " AND wcr.CalcDate ='" + CalcDate.Replace("'", "''") + "-01' ";
            }

            //查询数据
            string strSql = string.Format(@"
                                SELECT * FROM (
                                SELECT ROW_NUMBER() OVER( ORDER BY wcr.ID DESC ) Num,wcr.ID,PrecinctID ,PrecinctName ,AreaID ,AreaName ,FeeType ,CalcDate ,YearPlanChargeRate,PlanChargeRate ,PlanChargeNum ,PlanChargeSum ,OpeationDate ,u.UserName
                                FROM Wygl_Charge_ReminderPlanModel wcr WITH(nolock)
                                LEFT JOIN dbo.System_Users u ON wcr.UserID = u.UserID
                                WHERE 1=1   {0}
                                ) t WHERE t.Num BETWEEN {1} AND {2}", strWhere, intStartAccount, intEndAccount);

            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.Query(strSql, null, dt);

            if (Return.Code < 0)
            {
                throw new Exception(Return.Summary);
            }

            DataTable dtTotalCount = new DataTable();

            // The count reuses strWhere, so TotalCount matches the filter behind the page.
            string strCount = string.Format(@"
                                SELECT count(0)
                                FROM Wygl_Charge_ReminderPlanModel wcr WITH(nolock)
                                LEFT JOIN dbo.System_Users u ON wcr.UserID = u.UserID
                                WHERE 1=1   {0} ", strWhere);

            Return = COSystemLib.DataSource.Query(strCount, null, dtTotalCount);

            if (Return.Code < 0)
            {
                throw new Exception(Return.Summary);
            }

            // COUNT returns exactly one row, so Rows[0][0] exists whenever the query succeeded.
            TotalCount = PublicFuction.CNullToInt(dtTotalCount.Rows[0][0]);

            return dt;
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="ReminderPlanID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteChargeReminderPlan(string ReminderPlanIDs)
        {
            // The ReturnCode is passed back unchecked for the caller to inspect.
            string strInsSql = "DELETE FROM Wygl_Charge_ReminderPlanModel WHERE ID IN(" + ToIdList(ReminderPlanIDs) + ")";
            COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.Execute(strInsSql, null);
            return Return;
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Applies the same filter as in ShouldChargeModify: "12, '34',x" becomes "12,34", and
            // null or empty input is returned as given.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> list = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim().Trim('\''), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

    }
}
