/*
 * Reads and writes rows of the Sales_Plan_Detail table through COSystemLib.DataSource, building
 * parameterised SQL for each call. Add and Update map every PlanDetail property to a typed
 * parameter. GetModel and GetList turn result rows into PlanDetail objects through DataRowToModel,
 * while the plan-scoped queries return raw DataTables. Those queries join Sales_Plan to
 * Sales_Plan_Detail on a.ID=b.PlanID and filter by user, precinct, plan type and an inclusive
 * PlanDate window. The two previous-period methods derive that window from a reference date with
 * DateHelper and return the earlier period's NextPlan values renamed as MonthPlan or WeekPlan.
 */
using ObteLix.Sales.SalesProcess.SalesPlan.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Tools.Date;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Dao
{
    /// <summary>
    /// Holds no fields; every method creates its own SQL text, parameter list and result container,
    /// so one instance can serve any number of calls.
    /// </summary>
    internal class PlanDetailDao
    {
        public bool Exists(int ID)
        {
            var strSql = new StringBuilder();
            strSql.Append("select count(1) from Sales_Plan_Detail");
            strSql.Append(" where ID=@ID");
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.Int, 4, ID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), p, dt);
            // The count comes back as the first cell of the only row and is compared as text, so
            // the result is true only when it reads exactly "1"; no match gives "0" and false.
            return dt.Rows[0][0].ToString() == "1";
        }

        /// <summary>
        /// Inserts one row built from model; ID is not in the column list, so the caller never
        /// supplies it, and the ReturnCode from Execute is passed back unchanged.
        /// </summary>
        public ReturnCode Add(PlanDetail model)
        {
            var strSql = new StringBuilder();
            strSql.Append("insert into Sales_Plan_Detail(");
            strSql.Append("PlanID,OrderID,MonthPlan,WeekPlan,Result,MonthTotal,FillRate,Reason,FollowAction,NextPlan,CompleteWay,FinishDate1,FinishDate2)");
            strSql.Append(" values (");
            strSql.Append("@PlanID,@OrderID,@MonthPlan,@WeekPlan,@Result,@MonthTotal,@FillRate,@Reason,@FollowAction,@NextPlan,@CompleteWay,@FinishDate1,@FinishDate2)");
            ParameterList p=new ParameterList();
            p.addParameter("@PlanID", SqlDbType.VarChar, 50, model.PlanID);
            p.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            p.addParameter("@MonthPlan", SqlDbType.Int, 4, model.MonthPlan);
            p.addParameter("@WeekPlan", SqlDbType.Int, 4, model.WeekPlan);
            p.addParameter("@Result", SqlDbType.VarChar, 100, model.Result);
            p.addParameter("@MonthTotal", SqlDbType.Int, 4, model.MonthTotal);
            p.addParameter("@FillRate", SqlDbType.VarChar, 50, model.FillRate);
            p.addParameter("@Reason", SqlDbType.VarChar, 200, model.Reason);
            p.addParameter("@FollowAction", SqlDbType.VarChar, 200, model.FollowAction);
            p.addParameter("@NextPlan", SqlDbType.Int, 4, model.NextPlan);
            p.addParameter("@CompleteWay", SqlDbType.VarChar, 200, model.CompleteWay);
            // Both finish dates are sent as SqlDbType.Date, so only the date part of each DateTime
            // reaches the database.
            p.addParameter("@FinishDate1", SqlDbType.Date, 3, model.FinishDate1);
            p.addParameter("@FinishDate2", SqlDbType.Date, 3, model.FinishDate2);
            return COSystemLib.DataSource.Execute(strSql.ToString(),p);
        }
        /// <summary>
        /// Overwrites every listed column of the row whose ID equals model.ID, so any property left
        /// at its default replaces the stored value rather than keeping it.
        /// </summary>
        public ReturnCode Update(PlanDetail model)
        {
            var strSql = new StringBuilder();
            strSql.Append("update Sales_Plan_Detail set ");
            strSql.Append("PlanID=@PlanID,");
            strSql.Append("OrderID=@OrderID,");
            strSql.Append("MonthPlan=@MonthPlan,");
            strSql.Append("WeekPlan=@WeekPlan,");
            strSql.Append("Result=@Result,");
            strSql.Append("MonthTotal=@MonthTotal,");
            strSql.Append("FillRate=@FillRate,");
            strSql.Append("Reason=@Reason,");
            strSql.Append("FollowAction=@FollowAction,");
            strSql.Append("NextPlan=@NextPlan,");
            strSql.Append("CompleteWay=@CompleteWay,");
            strSql.Append("FinishDate1=@FinishDate1,");
            strSql.Append("FinishDate2=@FinishDate2");
            strSql.Append(" where ID=@ID");
            ParameterList p = new ParameterList();
            p.addParameter("@PlanID", SqlDbType.VarChar, 50, model.PlanID);
            p.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            p.addParameter("@MonthPlan", SqlDbType.Int, 4, model.MonthPlan);
            p.addParameter("@WeekPlan", SqlDbType.Int, 4, model.WeekPlan);
            p.addParameter("@Result", SqlDbType.VarChar, 100, model.Result);
            p.addParameter("@MonthTotal", SqlDbType.Int, 4, model.MonthTotal);
            p.addParameter("@FillRate", SqlDbType.VarChar, 10, model.FillRate);
            p.addParameter("@Reason", SqlDbType.VarChar, 200, model.Reason);
            p.addParameter("@FollowAction", SqlDbType.VarChar, 200, model.FollowAction);
            p.addParameter("@NextPlan", SqlDbType.Int, 4, model.NextPlan);
            p.addParameter("@CompleteWay", SqlDbType.VarChar, 200, model.CompleteWay);
            p.addParameter("@FinishDate1", SqlDbType.Date, 3, model.FinishDate1);
            p.addParameter("@FinishDate2", SqlDbType.Date, 3, model.FinishDate2);
            p.addParameter("@ID", SqlDbType.Int, 4, model.ID);
            return COSystemLib.DataSource.Execute(strSql.ToString(), p);
        }
        /// <summary>
        /// Maps only the first row of the first table; when the ID matches nothing the method
        /// returns null, so callers must check before use.
        /// </summary>
        public PlanDetail GetModel(int ID)
        {
            var strSql = new StringBuilder();
            strSql.Append("select ID,PlanID,OrderID,MonthPlan,WeekPlan,Result,MonthTotal,FillRate,Reason,FollowAction,NextPlan,CompleteWay,FinishDate1,FinishDate2 from Sales_Plan_Detail");
            strSql.Append(" where ID=@ID");
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.Int, 4, ID);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSql.ToString(), p, ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            return null;
        }
        /// <summary>
        /// A null row yields a PlanDetail holding only default values. ID and PlanID are converted
        /// without a DBNull check, so those columns must be non-null. Nullable numeric and date
        /// columns are copied only when present and otherwise keep the model defaults. String
        /// columns go through Convert.ToString, which turns DBNull into an empty string. The row
        /// must contain every column read here, as the select lists in this class do.
        /// </summary>
        public PlanDetail DataRowToModel(DataRow row)
        {
            PlanDetail model = new PlanDetail();
            if (row != null)
            {
                model.ID = Convert.ToInt32(row["ID"]);
                model.PlanID = Convert.ToInt32(row["PlanID"]);
                if (row["OrderID"] != DBNull.Value)
                {
                    model.OrderID =  Convert.ToInt32(row["OrderID"]);
                }
                if (row["MonthPlan"] != DBNull.Value)
                {
                    model.MonthPlan = Convert.ToInt32(row["MonthPlan"]);
                }
                if (row["WeekPlan"] != DBNull.Value)
                {
                    model.WeekPlan = Convert.ToInt32(row["WeekPlan"]);
                }
                model.Result = Convert.ToString(row["Result"]);
                if (row["MonthTotal"] != DBNull.Value)
                {
                    model.MonthTotal = Convert.ToInt32(row["MonthTotal"]);
                }
                model.FillRate = Convert.ToString(row["FillRate"]);
                model.Reason = Convert.ToString(row["Reason"]);
                model.FollowAction = Convert.ToString(row["FollowAction"]);
                if (row["NextPlan"] != DBNull.Value)
                {
                    model.NextPlan = Convert.ToInt32(row["NextPlan"]);
                }
                model.CompleteWay = Convert.ToString(row["CompleteWay"]);
                if (row["FinishDate1"] != DBNull.Value)
                {
                    model.FinishDate1 = Convert.ToDateTime(row["FinishDate1"]);
                }
                if (row["FinishDate2"] != DBNull.Value)
                {
                    model.FinishDate2 = Convert.ToDateTime(row["FinishDate2"]);
                }
            }
            return model;
        }

        /// <summary>
        /// strWhere is appended as SQL text after "where", so it must be a complete condition. An
        /// empty or whitespace-only string returns the whole table, and null throws on Trim. Rows
        /// are mapped in whatever order the database returns them, since no ORDER BY is added.
        /// </summary>
        public List<PlanDetail> GetList(string strWhere)
        {
            var strSql = new StringBuilder();
            strSql.Append("select ID,PlanID,OrderID,MonthPlan,WeekPlan,Result,MonthTotal,FillRate,Reason,FollowAction,NextPlan,CompleteWay,FinishDate1,FinishDate2 ");
            strSql.Append(" FROM Sales_Plan_Detail ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            var ds = new DataSet();
            COSystemLib.DataSource.Query(strSql.ToString(), ds);
            var datalist = new List<PlanDetail>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                datalist.Add(DataRowToModel(row));
            }

            return datalist;
        }

        /// <summary>
        /// Returns only the detail columns (b.*) for plans matching user, precinct and plan type
        /// whose PlanDate lies between begin and end inclusive, ordered by OrderID; plantype is
        /// sent as its integer value.
        /// </summary>
        public DataTable GetPlanDetailList(string userid, string precinctid, DateTime begin, DateTime end, PlanType plantype, bool myplan)
        {
                string strsql = @"SELECT b.* FROM Sales_Plan a JOIN Sales_Plan_Detail b ON a.ID=b.PlanID 
                           WHERE UserID=@UserID and PrecinctID=@PrecinctID and PlanType=@PlanType and PlanDate>=@Begin and PlanDate<=@End";
                // When myplan is false, the extra Sta > 0 condition keeps only rows with a
                // positive Sta; when it is true, rows of every Sta value are returned.
                if (!myplan)
                {
                    strsql += " and Sta > 0";

                }
                strsql += " ORDER BY Orderid";
                ParameterList p = new ParameterList();
                p.addParameter("@UserID", SqlDbType.VarChar, 50, userid);
                p.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctid);
                p.addParameter("@PlanType", SqlDbType.Int, 4, (int)plantype);
                p.addParameter("@Begin", SqlDbType.DateTime, 8, begin);
                p.addParameter("@End", SqlDbType.DateTime, 8, end);
                var ds = new DataSet();
                COSystemLib.DataSource.Query(strsql, p, ds);
                DataTable orderPlanList = ds.Tables[0];
                return orderPlanList;
        }

        public DataTable GetPrevMonthPlan(string userid, string precinctid, DateTime date)
        {
            DateRange dr = DateHelper.GetMonthRange(date);
            // If dr.Begin is the 1st of month M, begin becomes the 1st of month M-1 and end the
            // day before dr.Begin, the last day of M-1, so the window covers the whole previous
            // month.
            DateTime begin = dr.Begin.AddMonths(-1);
            DateTime end = dr.Begin.AddDays(-1);
            // The plan type is fixed to PlanType.Month, and each detail's NextPlan is returned
            // under the name MonthPlan together with its OrderID.
            string strsql = @"SELECT b.NextPlan as MonthPlan,b.OrderID FROM Sales_Plan a JOIN Sales_Plan_Detail b ON a.ID=b.PlanID 
                           WHERE UserID=@UserID and PrecinctID=@PrecinctID and PlanType=@PlanType and PlanDate>=@Begin and PlanDate<=@End ORDER BY Orderid";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 50, userid);
            p.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctid);
            p.addParameter("@PlanType", SqlDbType.Int, 4, (int)PlanType.Month);
            p.addParameter("@Begin", SqlDbType.DateTime, 8, begin);
            p.addParameter("@End", SqlDbType.DateTime, 8, end);
            var ds = new DataSet();
            COSystemLib.DataSource.Query(strsql, p, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Combines, per OrderID, the previous month's and the previous week's NextPlan values. The
        /// month window is built as in GetPrevMonthPlan, and the week window from the week that
        /// contains date.
        /// </summary>
        public DataTable GetPrevWeekPlan(string userid, string precinctid, DateTime date)
        {
            DateRange m = DateHelper.GetMonthRange(date);
            DateTime mbegin = m.Begin.AddMonths(-1);
            DateTime mend = m.Begin.AddDays(-1);

            DateRange w = DateHelper.GetWeekRange(date);
            // If w.Begin is day d, the window runs from d-7 to d-1, the seven days just before the
            // current week starts.
            DateTime wbegin = w.Begin.AddDays(-7);
            DateTime wend = w.Begin.AddDays(-1);
            // The FULL JOIN keeps orders found in only one subquery; ISNULL takes whichever
            // OrderID is present, and the missing side's MonthPlan or WeekPlan comes back as NULL.
            // t1 filters on plan type 2 and the month window, t2 on plan type 1 and the week
            // window, with both codes written as literals rather than parameters.
            string strsql = @"
SELECT ISNULL(t1.OrderID,t2.OrderID) OrderID,t1.MonthPlan,t2.WeekPlan FROM
(SELECT b.NextPlan as MonthPlan,b.OrderID FROM Sales_Plan a JOIN Sales_Plan_Detail b ON a.ID=b.PlanID 
WHERE UserID=@UserID and PrecinctID=@PrecinctID and PlanType=2 and PlanDate>=@MonthBegin and PlanDate<=@MonthEnd) t1
FULL JOIN 
(SELECT b.NextPlan as WeekPlan,b.OrderID FROM Sales_Plan a JOIN Sales_Plan_Detail b ON a.ID=b.PlanID 
WHERE UserID=@UserID and PrecinctID=@PrecinctID and PlanType=1 and PlanDate>=@WeekBegin and PlanDate<=@WeekEnd) t2
ON t1.OrderID=t2.OrderID ORDER BY Orderid
";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 50, userid);
            p.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctid);
            p.addParameter("@MonthBegin", SqlDbType.DateTime, 8, mbegin);
            p.addParameter("@MonthEnd", SqlDbType.DateTime, 8, mend);
            p.addParameter("@WeekBegin", SqlDbType.DateTime, 8, wbegin);
            p.addParameter("@WeekEnd", SqlDbType.DateTime, 8, wend);
            var ds = new DataSet();
            COSystemLib.DataSource.Query(strsql, p, ds);
            return ds.Tables[0];
        }
    }
}
