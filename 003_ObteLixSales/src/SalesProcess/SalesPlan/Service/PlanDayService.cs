/*
 * Loads, saves and approves daily plan records through PlanDayDao, and fills in a daily plan's
 * counters from recorded customer activity and sales figures. The lookups build a SQL condition
 * string, run the user and project IDs through ToSqlNumber so only parsed numbers or NULL reach
 * the condition, and return the first matching plan or null. SetDefaultValue works in a fixed
 * order: it zeroes and tallies the customer counters, reads the house, contract and money figures
 * for the day and for the month, and then derives completion rates against the previous month's
 * monthly plan rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Tools.Date;
using ObteLix.Sales.SalesProcess.SalesPlan.Dao;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Service
{
    /// <summary>
    /// 日计划处理
    /// </summary>
    public class PlanDayService
    {
        /// <summary>
        /// A single DAO instance is created with the service and used by every method.
        /// </summary>
        PlanDayDao dao = new PlanDayDao();

        /// <summary>
        /// 获取日计划
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PlanDay Get(int id)
        {
            return dao.GetModel(id);
        }

        /// <summary>
        /// 获取指定日期所属的计划
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="date"></param>
        /// <param name="myplan">是否是自己创建的计划</param>
        /// <returns></returns>
        public PlanDay Get(string userid, string precinctid, DateTime date, bool myplan)
        {
            // PlanDate is matched as 'yyyy-MM-dd' text, so only the date part of the argument
            // counts; when myplan is false, only rows with Sta greater than 0 are matched.
            string condition = "UserID={0} and PrecinctID={1} and PlanDate='{2}'";
            if (!myplan)
            {
                condition += " and Sta > 0";
            }
            List<PlanDay> list = dao.GetList(string.Format(condition, ToSqlNumber(userid), ToSqlNumber(precinctid), date.ToString("yyyy-MM-dd")));
            if (list.Count > 0)
            {
                // If several rows match, only the first one the DAO returns is used.
                return list[0];
            }
            else return null;
        }

        /// <summary>
        /// 获取前一天的计划
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public PlanDay GetPrev(string userid, string precinctid, DateTime date)
        {
            // Steps back one calendar day, so the first of a month looks up the last day of the
            // month before; unlike Get, no Sta filter is applied.
            date = date.AddDays(-1);

            string condition = "UserID={0} and PrecinctID={1} and PlanDate='{2}'";
            List<PlanDay> list = dao.GetList(string.Format(condition, ToSqlNumber(userid), ToSqlNumber(precinctid), date.ToString("yyyy-MM-dd")));
            if (list.Count > 0)
            {
                return list[0];
            }
            else return null;

        }

        /// <summary>
        /// Parses the text as a long and writes it back out, so " 12 " becomes "12", while null or
        /// non-numeric text becomes NULL. A condition like UserID=NULL matches no rows in SQL, so
        /// the lookup then returns null.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// 保存计划
        /// </summary>
        /// <param name="plan"></param>
        /// <returns></returns>
        public int Save(PlanDay plan)
        {
            // An ID of 0, or an ID not found in storage, leads to an insert; the new ID from Add
            // is written back onto the caller's plan object and returned.
            if (plan.ID != 0 && dao.Exists(plan.ID))
            {
                dao.Update(plan);
            }
            else
            {
                plan.ID = dao.Add(plan);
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
            // Hands the approval straight to the DAO without any checks of its own.
            dao.Audit(leader, opinion, id, sta);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="plan"></param>
        public void SetDefaultValue(PlanDay plan)
        {
            // Customer tallies run first. SetSalesValue ends by computing rates, which rely on the
            // month totals it has just set.
            SetCusoumsValue(plan);
            SetSalesValue(plan);
        }

        /// <summary>
        /// 设置开发计划完成度默认值
        /// </summary>
        /// <param name="plan"></param>
        private void SetCusoumsValue(PlanDay plan)
        {
            // Every counter is reset first, so calling this twice on the same plan does not double
            // the counts.
            plan.Call = plan.VisitDone = plan.CallDone = plan.CallOnOld = plan.CallOnNew = plan.OldCustomerA = plan.OldCustomerB = plan.OldCustomerC = plan.OldCustomerD = plan.NewCustomerA = plan.NewCustomerB = plan.NewCustomerC = plan.NewCustomerD = 0;
            DataTable dt = dao.GetCustomerDefaultValue(plan.UserID, plan.PlanDate, plan.PrecinctID);
            foreach (DataRow dataRow in dt.Rows)
            {
                // VisiteWay codes: "1" counts a call, "2" counts a visit plus a level bucket, "3"
                // counts CallDone, "4" counts CallOnNew or CallOnOld. Any other value is ignored.
                string Way = Convert.ToString(dataRow["VisiteWay"]);
                string Level = Convert.ToString(dataRow["IntentionLevel"]);
                // A customer counts as new only when CreateBy reads exactly "3"; every other
                // value, including empty, counts as old.
                bool IsNew = Convert.ToString(dataRow["CreateBy"]) == "3";

                switch (Way)
                {
                    case "1"://电话
                        plan.Call = plan.Call + 1;
                        break;
                    case "2": //来访
                        plan.VisitDone = plan.VisitDone + 1;
                        if (IsNew)
                        {
                            // Levels "1" to "4" map to buckets A to D, and any other level falls
                            // into D. For example, a row with VisiteWay "2", CreateBy "3" and
                            // level "7" adds one to VisitDone and one to NewCustomerD.
                            switch (Level)
                            {
                                case "1":
                                    plan.NewCustomerA = plan.NewCustomerA + 1;
                                    break;
                                case "2":
                                    plan.NewCustomerB = plan.NewCustomerB + 1;
                                    break;
                                case "3":
                                    plan.NewCustomerC = plan.NewCustomerC + 1;
                                    break;
                                case "4":
                                    plan.NewCustomerD = plan.NewCustomerD + 1;
                                    break;
                                default:
                                    plan.NewCustomerD = plan.NewCustomerD + 1;
                                    break;
                            }
                        }
                        else
                        {
                            switch (Level)
                            {
                                case "1":
                                    plan.OldCustomerA = plan.OldCustomerA + 1;
                                    break;
                                case "2":
                                    plan.OldCustomerB = plan.OldCustomerB + 1;
                                    break;
                                case "3":
                                    plan.OldCustomerC = plan.OldCustomerC + 1;
                                    break;
                                case "4":
                                    plan.OldCustomerD = plan.OldCustomerD + 1;
                                    break;
                                default:
                                    plan.OldCustomerD = plan.OldCustomerD + 1;
                                    break;
                            }
                        }
                        break;
                    case "3":
                        plan.CallDone = plan.CallDone + 1;
                        break;
                    // Way "4" does not add to VisitDone, unlike way "2".
                    case "4":
                        if (IsNew)
                        {
                            plan.CallOnNew = plan.CallOnNew + 1;
                        }
                        else
                        {
                            plan.CallOnOld = plan.CallOnOld + 1;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 设置销售日报默认值
        /// </summary>
        /// <param name="plan"></param>
        private void SetSalesValue(PlanDay plan)
        {
            int UserID = plan.UserID;
            int PrecinctID = plan.PrecinctID;
            DateTime Date = plan.PlanDate;
            //1、成交房间数、成交金额（成交标准：缴纳定金） 
            DateRange range = DateHelper.GetMonthRange(Date);
            // House figures are read for the single plan day only, with the same date passed as
            // both start and end.
            DataRow houseRow = dao.GetHouseValue(UserID, Date, Date, PrecinctID);
            plan.HouseNum = Convert.ToInt32(houseRow["HouseNum"]);
            plan.HouseAmount = Convert.ToInt32(houseRow["HouseAmount"]);

            //2、签约制标额、签约金额
            plan.ContractDay = dao.GetContractValue(UserID, Date, Date, PrecinctID);//日
            // The same DAO call is used for day and month; only the date range differs.
            plan.ContractMonth = dao.GetContractValue(UserID, range.Begin, range.End, PrecinctID);//月

            //3、回款--实收款(实际回款--目前有实收款)
            plan.MoneyDay = dao.GetMoneyValue(UserID, Date, Date, PrecinctID);
            plan.MoneyMonth = dao.GetMoneyValue(UserID, range.Begin, range.End, PrecinctID);

            // Must run after ContractMonth and MoneyMonth are assigned, because the rates are
            // computed from them.
            SetRate(plan);
        }

        //设置完成率
        private void SetRate(PlanDay plan)
        {
            //取上月计划
            DateRange range = DateHelper.GetMonthRange(plan.PlanDate.AddMonths(-1));
            // A separate detail DAO is created on each call.
            PlanDetailDao planDao = new PlanDetailDao();
            DataTable topTable = planDao.GetPlanDetailList(plan.UserID.ToString(), plan.PrecinctID.ToString(), range.Begin, range.End, PlanType.Month, true);

            // At least two rows are required: row 0 holds
            // the contract target and row 1 the money target.
            if (topTable.Rows.Count > 1)
            {
                int value;
                value = COSystemLib.Base.PublicFuction.CNullToInt(topTable.Rows[0]["NextPlan"]);
                // A zero target skips the division, leaving ContractRate at whatever value it
                // already had.
                if (value != 0)
                {
                    // Percent of target, rounded to two places. For example, a ContractMonth of
                    // 150 against a target of 200 gives 150 * 100 / 200 = 75.
                    plan.ContractRate = Math.Round(plan.ContractMonth.Value * 100 / value, 2);
                }
                value = COSystemLib.Base.PublicFuction.CNullToInt(topTable.Rows[1]["NextPlan"]);
                if (value != 0)
                {
                    // Same calculation as for ContractRate, using row 1's target and MoneyMonth.
                    plan.MoneyRate = Math.Round(plan.MoneyMonth.Value * 100 / value, 2);
                }
            }
        }
    }
}
