/*
 * Manages weekly and monthly plans and their detail rows through PlanDao and PlanDetailDao. Get
 * and GetPrev use DateHelper to find the week or month containing a date, or the one before it,
 * then filter plans by user, project, plan type and date span, returning the first match or null.
 * GetWeekInfo and GetMonthInfo return detail tables. When the user's own plan has no rows, they
 * start from the previous period's table, use SetDefaultValue to fill Result (and MonthTotal for
 * weeks) from PlanDao.GetDefaultValue, and then compute a FillRate percentage for each row. Save
 * writes the plan before its details so each detail can carry the plan's ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Tools.Date;
using ObteLix.Sales.SalesProcess.SalesPlan.Dao;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Service
{
    /// <summary>
    /// 计划处理
    /// </summary>
    public class PlanService
    {
        /// <summary>
        /// Both DAOs are created with the service and shared by all its methods.
        /// </summary>
        PlanDao dao = new PlanDao();
        PlanDetailDao detailDao = new PlanDetailDao();

        /// <summary>
        /// 获取计划
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Plan Get(int id)
        {
            return dao.GetModel(id);
        }

        /// <summary>
        /// 获取指定日期所属的计划
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="plantype"></param>
        /// <param name="myplan">是否是自己创建的计划</param>
        /// <returns></returns>
        public Plan Get(string userid, string precinctid, DateTime date, PlanType plantype, bool myplan)
        {
            DateRange range;
            // Only Week and Month are accepted; any other PlanType throws ArgumentException before
            // any query runs.
            if (plantype == PlanType.Week)
            {
                range = DateHelper.GetWeekRange(date);
            }
            else if (plantype == PlanType.Month)
            {
                range = DateHelper.GetMonthRange(date);
            }
            else
            {
                throw new ArgumentException("无效的PlanType");
            }
            // The plan type is inserted as its integer value. The date span is inclusive at both
            // ends and covers the whole week or month containing the date.
            string condition = "UserID={0} and PrecinctID={1} and PlanType={2} and PlanDate>='{3}' and PlanDate<='{4}'";
            if (!myplan)
            {
                // When someone views another person's plan, rows with Sta of 0 or below are
                // excluded.
                condition += " and Sta > 0";
            }
            List<Plan> list = dao.GetList(string.Format(condition, ToSqlNumber(userid), ToSqlNumber(precinctid), (int)plantype, range.Begin, range.End));
            if (list.Count > 0)
            {
                return list[0];
            }
            else return null;
        }

        /// <summary>
        /// 获取前一周或一个月的计划
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="plantype"></param>
        /// <returns></returns>
        public Plan GetPrev(string userid, string precinctid, DateTime date, PlanType plantype)
        {
            DateRange range;
            if (plantype == PlanType.Week)
            {
                // Seven days back always lands in the previous week. AddMonths clamps the day, so
                // the 31st goes to the last day of a shorter month, which still falls inside the
                // previous month.
                range = DateHelper.GetWeekRange(date.AddDays(-7));
            }
            else if (plantype == PlanType.Month)
            {
                range = DateHelper.GetMonthRange(date.AddMonths(-1));
            }
            else
            {
                throw new ArgumentException("无效的PlanType");
            }
            string condition = "UserID={0} and PrecinctID={1} and PlanType={2} and PlanDate>='{3}' and PlanDate<='{4}'";
            List<Plan> list = dao.GetList(string.Format(condition, ToSqlNumber(userid), ToSqlNumber(precinctid), (int)plantype, range.Begin, range.End));
            if (list.Count > 0)
            {
                return list[0];
            }
            else return null;

        }

        /// <summary>
        /// Same conversion as in PlanDayService: parsed numbers pass through, and anything else
        /// becomes NULL, which matches no rows.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// 获取周计划信息，如果没有计划则返回空表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="myplan">是否是自己创建的计划</param>
        /// <returns></returns>
        public DataTable GetWeekInfo(string userid, string precinctid, DateTime date, bool myplan)
        {
            DateRange range = DateHelper.GetWeekRange(date);
            DataTable tb = detailDao.GetPlanDetailList(userid, precinctid, range.Begin, range.End, PlanType.Week, myplan);
            // The fallback to the previous week's table applies only to the user's own plan;
            // another user's missing plan comes back as an empty table.
            if (tb.Rows.Count == 0 && myplan)
            {
                tb = detailDao.GetPrevWeekPlan(userid, precinctid, date);
                SetDefaultValue(userid, date, precinctid, tb, PlanType.Week);
            }
            // FillRate is added only if it is not already there. A column added by name alone
            // holds strings, so the rounded number is stored as text.
            if (!tb.Columns.Contains("FillRate"))
            {
                tb.Columns.Add("FillRate");
            }
            foreach (DataRow row in tb.Rows)
            {
                int month = COSystemLib.Base.PublicFuction.CNullToInt(row["MonthPlan"]);
                if (month != 0)
                {
                    int result = COSystemLib.Base.PublicFuction.CNullToInt(row["MonthTotal"]);
                    // Multiplying by 100.0 forces floating-point division. MonthTotal 30 against
                    // MonthPlan 40 gives 75, and 1 against 3 gives 33.33 rather than 33. Rows
                    // whose MonthPlan is 0 keep an empty FillRate.
                    row["FillRate"] = Math.Round(result * 100.0 / month, 2);
                }
            }
            return tb;
        }

        /// <summary>
        /// 获取月计划信息，如果没有计划则返回空表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="myplan">是否是自己创建的计划</param>
        /// <returns></returns>
        public DataTable GetMonthInfo(string userid, string precinctid, DateTime date, bool myplan)
        {
            DateRange range = DateHelper.GetMonthRange(date);
            DataTable tb = detailDao.GetPlanDetailList(userid, precinctid, range.Begin, range.End, PlanType.Month, myplan);
            // Same fallback as the weekly version, but using the previous month's table.
            if (tb.Rows.Count == 0 && myplan)
            {
                tb = detailDao.GetPrevMonthPlan(userid, precinctid, date);
                SetDefaultValue(userid, date, precinctid, tb, PlanType.Month);
            }
            if (!tb.Columns.Contains("FillRate"))
            {
                tb.Columns.Add("FillRate");
            }
            foreach (DataRow row in tb.Rows)
            {
                int month = COSystemLib.Base.PublicFuction.CNullToInt(row["MonthPlan"]);
                if (month != 0)
                {
                    // The monthly rate uses Result, whereas the weekly rate uses MonthTotal.
                    int result = COSystemLib.Base.PublicFuction.CNullToInt(row["Result"]);
                    row["FillRate"] = Math.Round(result * 100.0 / month, 2);
                }
            }
            return tb;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="details"></param>
        /// <param name="type"></param>
        public void SetDefaultValue(string userid, DateTime date, string precinctid, DataTable details, PlanType type)
        {
            // Every type other than Week uses the month range. The details table must not already
            // have a Result column, or a MonthTotal column for weeks, because adding an existing
            // column name throws.
            DateRange range;
            if (type == PlanType.Week)
            {
                range = DateHelper.GetWeekRange(date);
                details.Columns.Add("MonthTotal");
            }
            else
            {
                range = DateHelper.GetMonthRange(date);
            }
            // The result is read by position: row i, column 0 supplies the default for detail row
            // i, so at least five rows are needed.
            DataTable tb = dao.GetDefaultValue(userid, range.Begin, range.End, precinctid);
            details.Columns.Add("Result");
            // The table is padded to at least six rows, but only the first five receive a default
            // Result.
            while (details.Rows.Count < 6)
            {
                details.Rows.Add(details.NewRow());
            }
            for (int i = 0; i < 5; i++)
            {
                details.Rows[i]["Result"] = tb.Rows[i][0];
            }

            // For weeks, a second query over the whole month containing the date fills MonthTotal,
            // which GetWeekInfo then uses for FillRate.
            if (type == PlanType.Week)
            {
                range = DateHelper.GetMonthRange(date);
                tb = dao.GetDefaultValue(userid, range.Begin, range.End, precinctid);
                for (int i = 0; i < 5; i++)
                {
                    details.Rows[i]["MonthTotal"] = tb.Rows[i][0];
                }
            }
        }

        /// <summary>
        /// 保存计划
        /// </summary>
        /// <param name="plan"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public int Save(Plan plan, List<PlanDetail> list)
        {
            // Insert or update, as in PlanDayService; the ID from Add is written back onto the
            // plan before any detail is saved.
            if (plan.ID != 0 && dao.Exists(plan.ID))
            {
                dao.Update(plan);
            }
            else
            {
                plan.ID = dao.Add(plan);
            }
            // A null list saves only the plan header.
            if (list != null)
            {
                foreach (PlanDetail detail in list)
                {
                    // Setting PlanID here links each detail to the plan, even when the plan was
                    // inserted just above.
                    detail.PlanID = plan.ID;
                    SaveDetail(detail);
                }
            }
            return plan.ID;
        }

        /// <summary>
        /// 审批
        /// </summary>
        /// <param name="leader"></param>
        /// <param name="opinion"></param>
        /// <param name="id"></param>
        /// <param name="sta"></param>
        public void Audit(string leader, string opinion, int id, int sta)
        {
            dao.Audit(leader, opinion, id, sta);
        }

        /// <summary>
        /// Updates a detail with a nonzero ID that already exists in storage; otherwise inserts it.
        /// </summary>
        private void SaveDetail(PlanDetail detail)
        {
            if (detail.ID != 0 && detailDao.Exists(detail.ID))
            {
                detailDao.Update(detail);
            }
            else
            {
                detailDao.Add(detail);
            }
        }
        /// <summary>
        /// 检测当前登录用户是否有计划制定权限
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool ChecUser(string userid)
        {
            // Passes straight through to the DAO, which decides whether the user may create plans.
            return dao.ChecUser(userid);
        }
        /// <summary>
        /// 获取可以审批的人员列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAuditList()
        {
            return dao.GetAuditList();
        }

        /// <summary>
        /// 获取计划报表信息
        /// </summary>
        /// <param name="query"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<PlanReport> GetPlanReport(PlanListQuery query, int begin, int end, out int totalCount)
        {
            // The begin and end values and the totalCount output are passed to and from the DAO
            // unchanged.
            return dao.GetPlanReport(query, begin, end, out totalCount);
        }

        /// <summary>
        /// 获取计划统计表
        /// </summary>
        /// <returns></returns>
        public DataTable GetPlanUsedReport()
        {
            return dao.GetPlanUsedReport();
        }
    }
}
