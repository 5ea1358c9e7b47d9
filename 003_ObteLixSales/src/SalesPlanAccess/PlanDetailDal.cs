/*
 * Reads and writes plan detail records by building SQL from text passed through TextDecoder.x,
 * binding values through a COSystemLib ParameterList and running it with
 * COSystemLib.DataSource.Query or Execute. GetPlanDetail and ListPlanDetails turn result rows into
 * PlanDetail objects through MapPlanDetail. The other reads return raw DataTables. The three
 * date-range queries compute their bounds, fill them into the text with String.Format, and bind
 * only the user and unit values as parameters. The class keeps no state between calls, so its
 * methods can be called in any order.
 */
using System;
namespace SalesPlanAccess
{
internal class PlanDetailDal
{
public PlanDetailDal()
{
}
static PlanDetailDal()
{
}
/// <summary>
/// Runs a single-value query with id bound as a 4-byte Int parameter, then returns true only when
/// the first cell of the first row, converted to a string, equals the decoded text on the return
/// line. The query must yield at least one row, since Rows[0] on an empty table throws.
/// </summary>
public Boolean PlanExists(Int32 id)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataTable table;
sql = new System.Text.StringBuilder();
sql.Append(TextDecoder.x(""));
sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
// The decoded parameter name must match a parameter reference in the SQL text, or the query fails
// when it runs.
parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, id);
table = new System.Data.DataTable();
COSystemLib.DataSource.Query(sql.ToString(), parameters, table);
return table.Rows[0][0].ToString() == TextDecoder.x("MQA=");
}
/// <summary>
/// Binds thirteen PlanDetail values and returns the ReturnCode from DataSource.Execute unchanged to
/// the caller. Nothing is read back, so detail.ID is not set by this method.
/// </summary>
public COSystemLib.Base.ReturnCode InsertPlanDetail(ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
sql = new System.Text.StringBuilder();
sql.Append(TextDecoder.x(""));
sql.Append(TextDecoder.x(""));
sql.Append(TextDecoder.x("IAB2AGEAbAB1AGUAcwAgACgA"));
sql.Append(TextDecoder.x("QABQAGwAYQBuAEkARAAsAEAATwByAGQAZQByAEkARAAsAEAATQBvAG4AdABoAFAAbABhAG4ALABAAFcAZQBlAGsAUABsAGEAbgAsAEAAUgBlAHMAdQBsAHQALABAAE0AbwBuAHQAaABUAG8AdABhAGwALABAAEYAaQBsAGwAUgBhAHQAZQAsAEAAUgBlAGEAcwBvAG4ALABAAEYAbwBsAGwAbwB3AEEAYwB0AGkAbwBuACwAQABOAGUAeAB0AFAAbABhAG4ALABAAEMAbwBtAHAAbABlAHQAZQBXAGEAeQAsAEAARgBpAG4AaQBzAGgARABhAHQAZQAxACwAQABGAGkAbgBpAHMAaABEAGEAdABlADIAKQA="));
parameters = new COSystemLib.Base.ParameterList();
// PlanID is sent as VarChar 50, but MapPlanDetail reads it back with Convert.ToInt32, so a stored
// value must be numeric text to load again.
parameters.addParameter(TextDecoder.x("QABQAGwAYQBuAEkARAA="), System.Data.SqlDbType.VarChar, 50, detail.PlanID);
parameters.addParameter(TextDecoder.x("QABPAHIAZABlAHIASQBEAA=="), System.Data.SqlDbType.Int, 4, detail.OrderID);
parameters.addParameter(TextDecoder.x("QABNAG8AbgB0AGgAUABsAGEAbgA="), System.Data.SqlDbType.Int, 4, detail.MonthPlan);
parameters.addParameter(TextDecoder.x("QABXAGUAZQBrAFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, detail.WeekPlan);
parameters.addParameter(TextDecoder.x("QABSAGUAcwB1AGwAdAA="), System.Data.SqlDbType.VarChar, 100, detail.Result);
parameters.addParameter(TextDecoder.x("QABNAG8AbgB0AGgAVABvAHQAYQBsAA=="), System.Data.SqlDbType.Int, 4, detail.MonthTotal);
parameters.addParameter(TextDecoder.x("QABGAGkAbABsAFIAYQB0AGUA"), System.Data.SqlDbType.VarChar, 50, detail.FillRate);
parameters.addParameter(TextDecoder.x("QABSAGUAYQBzAG8AbgA="), System.Data.SqlDbType.VarChar, 200, detail.Reason);
parameters.addParameter(TextDecoder.x("QABGAG8AbABsAG8AdwBBAGMAdABpAG8AbgA="), System.Data.SqlDbType.VarChar, 200, detail.FollowAction);
parameters.addParameter(TextDecoder.x("QABOAGUAeAB0AFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, detail.NextPlan);
parameters.addParameter(TextDecoder.x(""), System.Data.SqlDbType.VarChar, 200, detail.CompleteWay);
// SqlDbType.Date carries only the calendar day, so any time of day on FinishDate1 and FinishDate2
// is not sent.
parameters.addParameter(TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADEA"), System.Data.SqlDbType.Date, 3, detail.FinishDate1);
parameters.addParameter(TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADIA"), System.Data.SqlDbType.Date, 3, detail.FinishDate2);
return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
}
/// <summary>
/// Binds the same PlanDetail fields in the same order as InsertPlanDetail and adds detail.ID last
/// as a separate parameter. Returns the ReturnCode from DataSource.Execute.
/// </summary>
public COSystemLib.Base.ReturnCode UpdatePlanDetail(ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
sql = new System.Text.StringBuilder();
// The fragments are joined with no separator, so each one must carry its own commas and spacing
// for the combined text to parse.
sql.Append(TextDecoder.x("dQBwAGQAYQB0AGUAIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABzAGUAdAAgAA=="));
sql.Append(TextDecoder.x("UABsAGEAbgBJAEQAPQBAAFAAbABhAG4ASQBEACwA"));
sql.Append(TextDecoder.x("TwByAGQAZQByAEkARAA9AEAATwByAGQAZQByAEkARAAsAA=="));
sql.Append(TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4APQBAAE0AbwBuAHQAaABQAGwAYQBuACwA"));
sql.Append(TextDecoder.x("VwBlAGUAawBQAGwAYQBuAD0AQABXAGUAZQBrAFAAbABhAG4ALAA="));
sql.Append(TextDecoder.x("UgBlAHMAdQBsAHQAPQBAAFIAZQBzAHUAbAB0ACwA"));
sql.Append(TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA9AEAATQBvAG4AdABoAFQAbwB0AGEAbAAsAA=="));
sql.Append(TextDecoder.x("RgBpAGwAbABSAGEAdABlAD0AQABGAGkAbABsAFIAYQB0AGUALAA="));
sql.Append(TextDecoder.x("UgBlAGEAcwBvAG4APQBAAFIAZQBhAHMAbwBuACwA"));
sql.Append(TextDecoder.x(""));
sql.Append(TextDecoder.x("TgBlAHgAdABQAGwAYQBuAD0AQABOAGUAeAB0AFAAbABhAG4ALAA="));
sql.Append(TextDecoder.x(""));
sql.Append(TextDecoder.x("RgBpAG4AaQBzAGgARABhAHQAZQAxAD0AQABGAGkAbgBpAHMAaABEAGEAdABlADEALAA="));
sql.Append(TextDecoder.x("RgBpAG4AaQBzAGgARABhAHQAZQAyAD0AQABGAGkAbgBpAHMAaABEAGEAdABlADIA"));
sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter(TextDecoder.x("QABQAGwAYQBuAEkARAA="), System.Data.SqlDbType.VarChar, 50, detail.PlanID);
parameters.addParameter(TextDecoder.x("QABPAHIAZABlAHIASQBEAA=="), System.Data.SqlDbType.Int, 4, detail.OrderID);
parameters.addParameter(TextDecoder.x("QABNAG8AbgB0AGgAUABsAGEAbgA="), System.Data.SqlDbType.Int, 4, detail.MonthPlan);
parameters.addParameter(TextDecoder.x("QABXAGUAZQBrAFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, detail.WeekPlan);
parameters.addParameter(TextDecoder.x("QABSAGUAcwB1AGwAdAA="), System.Data.SqlDbType.VarChar, 100, detail.Result);
parameters.addParameter(TextDecoder.x("QABNAG8AbgB0AGgAVABvAHQAYQBsAA=="), System.Data.SqlDbType.Int, 4, detail.MonthTotal);
// FillRate is declared with size 10 here and with size 50 in InsertPlanDetail.
parameters.addParameter(TextDecoder.x("QABGAGkAbABsAFIAYQB0AGUA"), System.Data.SqlDbType.VarChar, 10, detail.FillRate);
parameters.addParameter(TextDecoder.x("QABSAGUAYQBzAG8AbgA="), System.Data.SqlDbType.VarChar, 200, detail.Reason);
parameters.addParameter(TextDecoder.x("QABGAG8AbABsAG8AdwBBAGMAdABpAG8AbgA="), System.Data.SqlDbType.VarChar, 200, detail.FollowAction);
parameters.addParameter(TextDecoder.x("QABOAGUAeAB0AFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, detail.NextPlan);
parameters.addParameter(TextDecoder.x(""), System.Data.SqlDbType.VarChar, 200, detail.CompleteWay);
parameters.addParameter(TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADEA"), System.Data.SqlDbType.Date, 3, detail.FinishDate1);
parameters.addParameter(TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADIA"), System.Data.SqlDbType.Date, 3, detail.FinishDate2);
// ID is bound only here and not in InsertPlanDetail. It is the only value this method adds beyond
// the insert's fields.
parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, detail.ID);
return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
}
/// <summary>
/// Queries with id bound as an Int parameter. Returns null when the first table has no rows.
/// Otherwise only the first row is mapped, and any further rows are ignored.
/// </summary>
public ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail GetPlanDetail(Int32 id)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail;
sql = new System.Text.StringBuilder();
sql.Append(TextDecoder.x("cwBlAGwAZQBjAHQAIABJAEQALABQAGwAYQBuAEkARAAsAE8AcgBkAGUAcgBJAEQALABNAG8AbgB0AGgAUABsAGEAbgAsAFcAZQBlAGsAUABsAGEAbgAsAFIAZQBzAHUAbAB0ACwATQBvAG4AdABoAFQAbwB0AGEAbAAsAEYAaQBsAGwAUgBhAHQAZQAsAFIAZQBhAHMAbwBuACwARgBvAGwAbABvAHcAQQBjAHQAaQBvAG4ALABOAGUAeAB0AFAAbABhAG4ALABDAG8AbQBwAGwAZQB0AGUAVwBhAHkALABGAGkAbgBpAHMAaABEAGEAdABlADEALABGAGkAbgBpAHMAaABEAGEAdABlADIAIABmAHIAbwBtACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsAA=="));
sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, id);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql.ToString(), parameters, dataSet);
if (dataSet.Tables[0].Rows.Count > 0)
{
detail = MapPlanDetail(dataSet.Tables[0].Rows[0]);
}
else
{
detail = null;
}
return detail;
}
/// <summary>
/// A null row yields a new PlanDetail with default values, not null. ID and PlanID are converted
/// unconditionally, so a DBNull in either makes Convert.ToInt32 throw InvalidCastException. Integer
/// and date columns guarded by a DBNull check keep their default value when the column is null.
/// String columns go through Convert.ToString, which turns DBNull into an empty string rather than
/// null.
/// </summary>
public ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail MapPlanDetail(System.Data.DataRow row)
{
ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail;
detail = new ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail();
if ((row != null))
{
// Convert.ToInt32 accepts any convertible column value, such as a long or numeric text, and throws
// on text that is not a number.
detail.ID = System.Convert.ToInt32((row[TextDecoder.x("SQBEAA==")]));
detail.PlanID = System.Convert.ToInt32((row[TextDecoder.x("UABsAGEAbgBJAEQA")]));
if (row[TextDecoder.x("TwByAGQAZQByAEkARAA=")] != System.DBNull.Value)
{
detail.OrderID = System.Convert.ToInt32((row[TextDecoder.x("TwByAGQAZQByAEkARAA=")]));
}
if (row[TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4A")] != System.DBNull.Value)
{
detail.MonthPlan = System.Convert.ToInt32((row[TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4A")]));
}
if (row[TextDecoder.x("VwBlAGUAawBQAGwAYQBuAA==")] != System.DBNull.Value)
{
detail.WeekPlan = System.Convert.ToInt32((row[TextDecoder.x("VwBlAGUAawBQAGwAYQBuAA==")]));
}
detail.Result = System.Convert.ToString((row[TextDecoder.x("")]));
if (row[TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")] != System.DBNull.Value)
{
detail.MonthTotal = System.Convert.ToInt32((row[TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")]));
}
detail.FillRate = System.Convert.ToString((row[TextDecoder.x("")]));
detail.Reason = System.Convert.ToString((row[TextDecoder.x("")]));
detail.FollowAction = System.Convert.ToString((row[TextDecoder.x("")]));
if (row[TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")] != System.DBNull.Value)
{
detail.NextPlan = System.Convert.ToInt32((row[TextDecoder.x("")]));
}
detail.CompleteWay = System.Convert.ToString((row[TextDecoder.x("")]));
if (row[TextDecoder.x("")] != System.DBNull.Value)
{
detail.FinishDate1 = System.Convert.ToDateTime((row[TextDecoder.x("")]));
}
if (row[TextDecoder.x("")] != System.DBNull.Value)
{
detail.FinishDate2 = System.Convert.ToDateTime((row[TextDecoder.x("")]));
}
}
return detail;
}
/// <summary>
/// Selects with a fixed column list and, when condition is not blank, appends condition verbatim
/// after a decoded prefix. Pass an empty or whitespace string to get every row. A null condition
/// throws at Trim. An empty result gives an empty list, never null.
/// </summary>
public System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail> ListPlanDetails(System.String condition)
{
System.Text.StringBuilder sql;
System.Data.DataSet dataSet;
System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail> details;
sql = new System.Text.StringBuilder();
sql.Append(TextDecoder.x("cwBlAGwAZQBjAHQAIABJAEQALABQAGwAYQBuAEkARAAsAE8AcgBkAGUAcgBJAEQALABNAG8AbgB0AGgAUABsAGEAbgAsAFcAZQBlAGsAUABsAGEAbgAsAFIAZQBzAHUAbAB0ACwATQBvAG4AdABoAFQAbwB0AGEAbAAsAEYAaQBsAGwAUgBhAHQAZQAsAFIAZQBhAHMAbwBuACwARgBvAGwAbABvAHcAQQBjAHQAaQBvAG4ALABOAGUAeAB0AFAAbABhAG4ALABDAG8AbQBwAGwAZQB0AGUAVwBhAHkALABGAGkAbgBpAHMAaABEAGEAdABlADEALABGAGkAbgBpAHMAaABEAGEAdABlADIAIAA="));
sql.Append(TextDecoder.x("IABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsACAA"));
// The comparison uses the trimmed text, but the untrimmed condition is the one appended.
if (condition.Trim() != "")
{
sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIAA=") + condition);
}
dataSet = new System.Data.DataSet();
// This Query overload takes no parameter list, so condition cannot reference bound parameters.
COSystemLib.DataSource.Query(sql.ToString(), dataSet);
details = new System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail>();
foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
{
details.Add(MapPlanDetail(row));
}
return details;
}
/// <summary>
/// Returns the first table of a joined query filtered by user, unit, plan type and a date window.
/// The bounds are inclusive or exclusive according to the decoded text.
/// </summary>
public System.Data.DataTable QueryPlansByDateRange(System.String userId, System.String unitId, System.DateTime beginDate, System.DateTime endDate, ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanType planType, System.Boolean includeAll)
{
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
sql = TextDecoder.x("UwBFAEwARQBDAFQAIABiAC4AKgAgAEYAUgBPAE0AIABTAGEAbABlAHMAXwBQAGwAYQBuACAAYQAgAEoATwBJAE4AIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABiACAATwBOACAAYQAuAEkARAA9AGIALgBQAGwAYQBuAEkARAAgAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABXAEgARQBSAEUAIABVAHMAZQByAEkARAA9AHsAMAB9ACAAYQBuAGQAIABQAHIAZQBjAGkAbgBjAHQASQBEAD0AewAxAH0AIABhAG4AZAAgAFAAbABhAG4AVAB5AHAAZQA9AHsAMgB9ACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewAzAH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANAB9ACcA");
// When includeAll is false, an extra filter fragment is added. It must be appended before the
// closing fragment on the next line so it lands ahead of that text.
if (!includeAll)
{
sql += TextDecoder.x("IABhAG4AZAAgAFMAdABhACAAPgAgADAA");
}
sql += TextDecoder.x("IABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA==");
// Index 0 and index 1 become the literal names @UserID and @UnitID, which are then bound below.
// planType is cast to its integer value, so an enum member with value 2 is written as 2. The dates
// are formatted with DateTime's default ToString under the current culture.
sql = System.String.Format(sql, "@UserID", "@UnitID", (System.Int32)planType, beginDate, endDate);
parameters = new COSystemLib.Base.ParameterList();
// Both names must match the ones substituted by String.Format exactly, or the parameters go
// unused.
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
// Tables[0] requires Query to have filled at least one table. An empty result still returns a
// table with no rows.
return dataSet.Tables[0];
}
/// <summary>
/// Uses the same query shape as QueryPlansByDateRange with the plan type fixed to 2. The window is
/// the span before the month that DateHelper.GetMonthRang reports for date.
/// </summary>
public System.Data.DataTable GetPreviousMonthPlans(System.String userId, System.String unitId, System.DateTime date)
{
COSystemLib.Tools.Date.DateRang monthRange;
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
monthRange = COSystemLib.Tools.Date.DateHelper.GetMonthRang(date);
sql = TextDecoder.x("UwBFAEwARQBDAFQAIABiAC4ATgBlAHgAdABQAGwAYQBuACAAYQBzACAATQBvAG4AdABoAFAAbABhAG4ALABiAC4ATwByAGQAZQByAEkARAAgAEYAUgBPAE0AIABTAGEAbABlAHMAXwBQAGwAYQBuACAAYQAgAEoATwBJAE4AIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABiACAATwBOACAAYQAuAEkARAA9AGIALgBQAGwAYQBuAEkARAAgAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABXAEgARQBSAEUAIABVAHMAZQByAEkARAA9AHsAMAB9ACAAYQBuAGQAIABQAHIAZQBjAGkAbgBjAHQASQBEAD0AewAxAH0AIABhAG4AZAAgAFAAbABhAG4AVAB5AHAAZQA9AHsAMgB9ACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewAzAH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANAB9ACcAIABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA==");
// The window starts one month before monthRange.Begin and ends the day before it. When Begin is
// the first of a month, this covers the whole previous month, from its first day to its last.
sql = System.String.Format(sql, "@UserID", "@UnitID", 2, monthRange.Begin.AddMonths(-1), monthRange.Begin.AddDays(-1));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
return dataSet.Tables[0];
}
/// <summary>
/// Returns one row per order from a full join of two subqueries, one over the previous month and
/// one over the previous week. The six String.Format arguments fill index 0 and 1 with parameter
/// names, 2 and 3 with the month bounds and 4 and 5 with the week bounds.
/// </summary>
public System.Data.DataTable GetPreviousWeekPlans(System.String userId, System.String unitId, System.DateTime date)
{
COSystemLib.Tools.Date.DateRang monthRange;
System.DateTime lastMonthBegin, lastMonthEnd;
COSystemLib.Tools.Date.DateRang weekRange;
System.DateTime lastWeekBegin, lastWeekEnd;
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
monthRange = COSystemLib.Tools.Date.DateHelper.GetMonthRang(date);
// lastMonthBegin and lastMonthEnd are derived exactly as in GetPreviousMonthPlans, so both methods
// use the same month window.
lastMonthBegin = monthRange.Begin.AddMonths(-1);
lastMonthEnd = monthRange.Begin.AddDays(-1);
weekRange = COSystemLib.Tools.Date.DateHelper.GetWeekRang(date);
// The week window is the seven days ending the day before weekRange.Begin. When Begin is a Monday,
// it runs from the Monday before through the Sunday just before Begin.
lastWeekBegin = weekRange.Begin.AddDays(-7);
lastWeekEnd = weekRange.Begin.AddDays(-1);
sql = TextDecoder.x("DQAKAFMARQBMAEUAQwBUACAASQBTAE4AVQBMAEwAKAB0ADEALgBPAHIAZABlAHIASQBEACwAdAAyAC4ATwByAGQAZQByAEkARAApACAATwByAGQAZQByAEkARAAsAHQAMQAuAE0AbwBuAHQAaABQAGwAYQBuACwAdAAyAC4AVwBlAGUAawBQAGwAYQBuACAARgBSAE8ATQANAAoAKABTAEUATABFAEMAVAAgAGIALgBOAGUAeAB0AFAAbABhAG4AIABhAHMAIABNAG8AbgB0AGgAUABsAGEAbgAsAGIALgBPAHIAZABlAHIASQBEACAARgBSAE8ATQAgAFMAYQBsAGUAcwBfAFAAbABhAG4AIABhACAASgBPAEkATgAgAFMAYQBsAGUAcwBfAFAAbABhAG4AXwBEAGUAdABhAGkAbAAgAGIAIABPAE4AIABhAC4ASQBEAD0AYgAuAFAAbABhAG4ASQBEACAADQAKAFcASABFAFIARQAgAFUAcwBlAHIASQBEAD0AewAwAH0AIABhAG4AZAAgAFAAcgBlAGMAaQBuAGMAdABJAEQAPQB7ADEAfQAgAGEAbgBkACAAUABsAGEAbgBUAHkAcABlAD0AMgAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlAD4APQAnAHsAMgB9ACcAIABhAG4AZAAgAFAAbABhAG4ARABhAHQAZQA8AD0AJwB7ADMAfQAnACkAIAB0ADEADQAKAEYAVQBMAEwAIABKAE8ASQBOACAADQAKACgAUwBFAEwARQBDAFQAIABiAC4ATgBlAHgAdABQAGwAYQBuACAAYQBzACAAVwBlAGUAawBQAGwAYQBuACwAYgAuAE8AcgBkAGUAcgBJAEQAIABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgAgAGEAIABKAE8ASQBOACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsACAAYgAgAE8ATgAgAGEALgBJAEQAPQBiAC4AUABsAGEAbgBJAEQAIAANAAoAVwBIAEUAUgBFACAAVQBzAGUAcgBJAEQAPQB7ADAAfQAgAGEAbgBkACAAUAByAGUAYwBpAG4AYwB0AEkARAA9AHsAMQB9ACAAYQBuAGQAIABQAGwAYQBuAFQAeQBwAGUAPQAxACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewA0AH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANQB9ACcAKQAgAHQAMgANAAoATwBOACAAdAAxAC4ATwByAGQAZQByAEkARAA9AHQAMgAuAE8AcgBkAGUAcgBJAEQAIABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA0ACgA=");
// Argument order must follow the placeholder indexes. Swapping the month and week pairs would
// silently query the wrong windows.
sql = System.String.Format(sql, "@UserID", "@UnitID", lastMonthBegin, lastMonthEnd, lastWeekBegin, lastWeekEnd);
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
return dataSet.Tables[0];
}
}
}
