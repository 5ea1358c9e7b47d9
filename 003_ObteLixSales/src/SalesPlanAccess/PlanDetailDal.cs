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
public Boolean PlanExists(Int32 id)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataTable table;
Boolean exists;
sql = new System.Text.StringBuilder();
sql.Append((System.String)TextDecoder.x(""));
sql.Append((System.String)TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter((System.String)TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, (System.Object)id);
table = new System.Data.DataTable();
COSystemLib.DataSource.Query((System.String)sql.ToString(), parameters, table);
exists = (System.String)table.Rows[0][0].ToString() == (System.String)TextDecoder.x("MQA=");
return exists;
}
public COSystemLib.Base.ReturnCode InsertPlanDetail(ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
COSystemLib.Base.ReturnCode result;
sql = new System.Text.StringBuilder();
sql.Append((System.String)TextDecoder.x(""));
sql.Append((System.String)TextDecoder.x(""));
sql.Append((System.String)TextDecoder.x("IAB2AGEAbAB1AGUAcwAgACgA"));
sql.Append((System.String)TextDecoder.x("QABQAGwAYQBuAEkARAAsAEAATwByAGQAZQByAEkARAAsAEAATQBvAG4AdABoAFAAbABhAG4ALABAAFcAZQBlAGsAUABsAGEAbgAsAEAAUgBlAHMAdQBsAHQALABAAE0AbwBuAHQAaABUAG8AdABhAGwALABAAEYAaQBsAGwAUgBhAHQAZQAsAEAAUgBlAGEAcwBvAG4ALABAAEYAbwBsAGwAbwB3AEEAYwB0AGkAbwBuACwAQABOAGUAeAB0AFAAbABhAG4ALABAAEMAbwBtAHAAbABlAHQAZQBXAGEAeQAsAEAARgBpAG4AaQBzAGgARABhAHQAZQAxACwAQABGAGkAbgBpAHMAaABEAGEAdABlADIAKQA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter((System.String)TextDecoder.x("QABQAGwAYQBuAEkARAA="), System.Data.SqlDbType.VarChar, 50, (System.Object)detail.PlanID);
parameters.addParameter((System.String)TextDecoder.x("QABPAHIAZABlAHIASQBEAA=="), System.Data.SqlDbType.Int, 4, (System.Object)detail.OrderID);
parameters.addParameter((System.String)TextDecoder.x("QABNAG8AbgB0AGgAUABsAGEAbgA="), System.Data.SqlDbType.Int, 4, (System.Object)detail.MonthPlan);
parameters.addParameter((System.String)TextDecoder.x("QABXAGUAZQBrAFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, (System.Object)detail.WeekPlan);
parameters.addParameter((System.String)TextDecoder.x("QABSAGUAcwB1AGwAdAA="), System.Data.SqlDbType.VarChar, 100, (System.Object)detail.Result);
parameters.addParameter((System.String)TextDecoder.x("QABNAG8AbgB0AGgAVABvAHQAYQBsAA=="), System.Data.SqlDbType.Int, 4, (System.Object)detail.MonthTotal);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbABsAFIAYQB0AGUA"), System.Data.SqlDbType.VarChar, 50, (System.Object)detail.FillRate);
parameters.addParameter((System.String)TextDecoder.x("QABSAGUAYQBzAG8AbgA="), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.Reason);
parameters.addParameter((System.String)TextDecoder.x("QABGAG8AbABsAG8AdwBBAGMAdABpAG8AbgA="), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.FollowAction);
parameters.addParameter((System.String)TextDecoder.x("QABOAGUAeAB0AFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, (System.Object)detail.NextPlan);
parameters.addParameter((System.String)TextDecoder.x(""), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.CompleteWay);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADEA"), System.Data.SqlDbType.Date, 3, (System.Object)detail.FinishDate1);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADIA"), System.Data.SqlDbType.Date, 3, (System.Object)detail.FinishDate2);
result = COSystemLib.DataSource.Execute((System.String)sql.ToString(), parameters);
return result;
}
public COSystemLib.Base.ReturnCode UpdatePlanDetail(ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
COSystemLib.Base.ReturnCode result;
sql = new System.Text.StringBuilder();
sql.Append((System.String)TextDecoder.x("dQBwAGQAYQB0AGUAIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABzAGUAdAAgAA=="));
sql.Append((System.String)TextDecoder.x("UABsAGEAbgBJAEQAPQBAAFAAbABhAG4ASQBEACwA"));
sql.Append((System.String)TextDecoder.x("TwByAGQAZQByAEkARAA9AEAATwByAGQAZQByAEkARAAsAA=="));
sql.Append((System.String)TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4APQBAAE0AbwBuAHQAaABQAGwAYQBuACwA"));
sql.Append((System.String)TextDecoder.x("VwBlAGUAawBQAGwAYQBuAD0AQABXAGUAZQBrAFAAbABhAG4ALAA="));
sql.Append((System.String)TextDecoder.x("UgBlAHMAdQBsAHQAPQBAAFIAZQBzAHUAbAB0ACwA"));
sql.Append((System.String)TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA9AEAATQBvAG4AdABoAFQAbwB0AGEAbAAsAA=="));
sql.Append((System.String)TextDecoder.x("RgBpAGwAbABSAGEAdABlAD0AQABGAGkAbABsAFIAYQB0AGUALAA="));
sql.Append((System.String)TextDecoder.x("UgBlAGEAcwBvAG4APQBAAFIAZQBhAHMAbwBuACwA"));
sql.Append((System.String)TextDecoder.x(""));
sql.Append((System.String)TextDecoder.x("TgBlAHgAdABQAGwAYQBuAD0AQABOAGUAeAB0AFAAbABhAG4ALAA="));
sql.Append((System.String)TextDecoder.x(""));
sql.Append((System.String)TextDecoder.x("RgBpAG4AaQBzAGgARABhAHQAZQAxAD0AQABGAGkAbgBpAHMAaABEAGEAdABlADEALAA="));
sql.Append((System.String)TextDecoder.x("RgBpAG4AaQBzAGgARABhAHQAZQAyAD0AQABGAGkAbgBpAHMAaABEAGEAdABlADIA"));
sql.Append((System.String)TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter((System.String)TextDecoder.x("QABQAGwAYQBuAEkARAA="), System.Data.SqlDbType.VarChar, 50, (System.Object)detail.PlanID);
parameters.addParameter((System.String)TextDecoder.x("QABPAHIAZABlAHIASQBEAA=="), System.Data.SqlDbType.Int, 4, (System.Object)detail.OrderID);
parameters.addParameter((System.String)TextDecoder.x("QABNAG8AbgB0AGgAUABsAGEAbgA="), System.Data.SqlDbType.Int, 4, (System.Object)detail.MonthPlan);
parameters.addParameter((System.String)TextDecoder.x("QABXAGUAZQBrAFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, (System.Object)detail.WeekPlan);
parameters.addParameter((System.String)TextDecoder.x("QABSAGUAcwB1AGwAdAA="), System.Data.SqlDbType.VarChar, 100, (System.Object)detail.Result);
parameters.addParameter((System.String)TextDecoder.x("QABNAG8AbgB0AGgAVABvAHQAYQBsAA=="), System.Data.SqlDbType.Int, 4, (System.Object)detail.MonthTotal);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbABsAFIAYQB0AGUA"), System.Data.SqlDbType.VarChar, 10, (System.Object)detail.FillRate);
parameters.addParameter((System.String)TextDecoder.x("QABSAGUAYQBzAG8AbgA="), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.Reason);
parameters.addParameter((System.String)TextDecoder.x("QABGAG8AbABsAG8AdwBBAGMAdABpAG8AbgA="), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.FollowAction);
parameters.addParameter((System.String)TextDecoder.x("QABOAGUAeAB0AFAAbABhAG4A"), System.Data.SqlDbType.Int, 4, (System.Object)detail.NextPlan);
parameters.addParameter((System.String)TextDecoder.x(""), System.Data.SqlDbType.VarChar, 200, (System.Object)detail.CompleteWay);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADEA"), System.Data.SqlDbType.Date, 3, (System.Object)detail.FinishDate1);
parameters.addParameter((System.String)TextDecoder.x("QABGAGkAbgBpAHMAaABEAGEAdABlADIA"), System.Data.SqlDbType.Date, 3, (System.Object)detail.FinishDate2);
parameters.addParameter((System.String)TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, (System.Object)detail.ID);
result = COSystemLib.DataSource.Execute((System.String)sql.ToString(), parameters);
return result;
}
public ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail GetPlanDetail(Int32 id)
{
System.Text.StringBuilder sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail;
sql = new System.Text.StringBuilder();
sql.Append((System.String)TextDecoder.x("cwBlAGwAZQBjAHQAIABJAEQALABQAGwAYQBuAEkARAAsAE8AcgBkAGUAcgBJAEQALABNAG8AbgB0AGgAUABsAGEAbgAsAFcAZQBlAGsAUABsAGEAbgAsAFIAZQBzAHUAbAB0ACwATQBvAG4AdABoAFQAbwB0AGEAbAAsAEYAaQBsAGwAUgBhAHQAZQAsAFIAZQBhAHMAbwBuACwARgBvAGwAbABvAHcAQQBjAHQAaQBvAG4ALABOAGUAeAB0AFAAbABhAG4ALABDAG8AbQBwAGwAZQB0AGUAVwBhAHkALABGAGkAbgBpAHMAaABEAGEAdABlADEALABGAGkAbgBpAHMAaABEAGEAdABlADIAIABmAHIAbwBtACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsAA=="));
sql.Append((System.String)TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA="));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter((System.String)TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, (System.Object)id);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query((System.String)sql.ToString(), parameters, dataSet);
if (dataSet.Tables[0].Rows.Count > 0)
{
detail = MapPlanDetail(dataSet.Tables[0].Rows[0]);
}
else
{
detail = (ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail)null;
}
return detail;
}
public ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail MapPlanDetail(System.Data.DataRow row)
{
ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail detail;
ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail result;
detail = new ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail();
if ((row != (System.Data.DataRow)null))
{
detail.ID = (System.Int32)System.Convert.ToInt32((row[(System.String)TextDecoder.x("SQBEAA==")]));
detail.PlanID = (System.Int32)System.Convert.ToInt32((row[(System.String)TextDecoder.x("UABsAGEAbgBJAEQA")]));
if ((System.Boolean)(row[(System.String)TextDecoder.x("TwByAGQAZQByAEkARAA=")] != (System.Object)System.DBNull.Value))
{
detail.OrderID = (System.Nullable<System.Int32>)(System.Nullable<System.Int32>)(System.Convert.ToInt32((row[(System.String)TextDecoder.x("TwByAGQAZQByAEkARAA=")])));
}
if ((System.Boolean)(row[(System.String)TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4A")] != (System.Object)System.DBNull.Value))
{
detail.MonthPlan = (System.Nullable<System.Int32>)(System.Nullable<System.Int32>)(System.Convert.ToInt32((row[(System.String)TextDecoder.x("TQBvAG4AdABoAFAAbABhAG4A")])));
}
if ((System.Boolean)(row[(System.String)TextDecoder.x("VwBlAGUAawBQAGwAYQBuAA==")] != (System.Object)System.DBNull.Value))
{
detail.WeekPlan = (System.Nullable<System.Int32>)(System.Nullable<System.Int32>)(System.Convert.ToInt32((row[(System.String)TextDecoder.x("VwBlAGUAawBQAGwAYQBuAA==")])));
}
detail.Result = (System.String)System.Convert.ToString((row[(System.String)TextDecoder.x("")]));
if ((System.Boolean)(row[(System.String)TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")] != (System.Object)System.DBNull.Value))
{
detail.MonthTotal = (System.Nullable<System.Int32>)(System.Nullable<System.Int32>)(System.Convert.ToInt32((row[(System.String)TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")])));
}
detail.FillRate = (System.String)System.Convert.ToString((row[(System.String)TextDecoder.x("")]));
detail.Reason = (System.String)System.Convert.ToString((row[(System.String)TextDecoder.x("")]));
detail.FollowAction = (System.String)System.Convert.ToString((row[(System.String)TextDecoder.x("")]));
if ((System.Boolean)(row[(System.String)TextDecoder.x("TQBvAG4AdABoAFQAbwB0AGEAbAA=")] != (System.Object)System.DBNull.Value))
{
detail.NextPlan = (System.Nullable<System.Int32>)(System.Nullable<System.Int32>)(System.Convert.ToInt32((row[(System.String)TextDecoder.x("")])));
}
detail.CompleteWay = (System.String)System.Convert.ToString((row[(System.String)TextDecoder.x("")]));
if ((System.Boolean)(row[(System.String)TextDecoder.x("")] != (System.Object)System.DBNull.Value))
{
detail.FinishDate1 = (System.Nullable<System.DateTime>)(System.Nullable<System.DateTime>)(System.Convert.ToDateTime((row[(System.String)TextDecoder.x("")])));
}
if ((System.Boolean)(row[(System.String)TextDecoder.x("")] != (System.Object)System.DBNull.Value))
{
detail.FinishDate2 = (System.Nullable<System.DateTime>)(System.Nullable<System.DateTime>)(System.Convert.ToDateTime((row[(System.String)TextDecoder.x("")])));
}
}
result = detail;
return result;
}
public System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail> ListPlanDetails(System.String condition)
{
System.Text.StringBuilder sql;
System.Data.DataSet dataSet;
System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail> details;
System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail> result;
sql = new System.Text.StringBuilder();
sql.Append((System.String)TextDecoder.x("cwBlAGwAZQBjAHQAIABJAEQALABQAGwAYQBuAEkARAAsAE8AcgBkAGUAcgBJAEQALABNAG8AbgB0AGgAUABsAGEAbgAsAFcAZQBlAGsAUABsAGEAbgAsAFIAZQBzAHUAbAB0ACwATQBvAG4AdABoAFQAbwB0AGEAbAAsAEYAaQBsAGwAUgBhAHQAZQAsAFIAZQBhAHMAbwBuACwARgBvAGwAbABvAHcAQQBjAHQAaQBvAG4ALABOAGUAeAB0AFAAbABhAG4ALABDAG8AbQBwAGwAZQB0AGUAVwBhAHkALABGAGkAbgBpAHMAaABEAGEAdABlADEALABGAGkAbgBpAHMAaABEAGEAdABlADIAIAA="));
sql.Append((System.String)TextDecoder.x("IABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsACAA"));
if ((System.Boolean)(condition.Trim() != ""))
{
sql.Append((System.String)TextDecoder.x("IAB3AGgAZQByAGUAIAA=") + condition);
}
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query((System.String)sql.ToString(), dataSet);
details = new System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail>();
foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
{
details.Add((ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanDetail)MapPlanDetail(row));
}
result = details;
return result;
}
public System.Data.DataTable QueryPlansByDateRange(System.String userId, System.String unitId, System.DateTime beginDate, System.DateTime endDate, ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanType planType, System.Boolean includeAll)
{
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
System.Data.DataTable table;
sql = (System.String)TextDecoder.x("UwBFAEwARQBDAFQAIABiAC4AKgAgAEYAUgBPAE0AIABTAGEAbABlAHMAXwBQAGwAYQBuACAAYQAgAEoATwBJAE4AIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABiACAATwBOACAAYQAuAEkARAA9AGIALgBQAGwAYQBuAEkARAAgAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABXAEgARQBSAEUAIABVAHMAZQByAEkARAA9AHsAMAB9ACAAYQBuAGQAIABQAHIAZQBjAGkAbgBjAHQASQBEAD0AewAxAH0AIABhAG4AZAAgAFAAbABhAG4AVAB5AHAAZQA9AHsAMgB9ACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewAzAH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANAB9ACcA");
if ((System.Boolean)!includeAll)
{
sql += (System.String)TextDecoder.x("IABhAG4AZAAgAFMAdABhACAAPgAgADAA");
}
sql += (System.String)TextDecoder.x("IABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA==");
sql = (System.String)System.String.Format((System.String)(System.String)sql, (System.Object)"@UserID", (System.Object)"@UnitID", (System.Object)((System.Int32)planType), beginDate, endDate);
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, (System.Object)userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, (System.Object)unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
table = dataSet.Tables[0];
return table;
}
public System.Data.DataTable GetPreviousMonthPlans(System.String userId, System.String unitId, System.DateTime date)
{
COSystemLib.Tools.Date.DateRang monthRange;
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
System.Data.DataTable table;
monthRange = COSystemLib.Tools.Date.DateHelper.GetMonthRang(date);
sql = (System.String)TextDecoder.x("UwBFAEwARQBDAFQAIABiAC4ATgBlAHgAdABQAGwAYQBuACAAYQBzACAATQBvAG4AdABoAFAAbABhAG4ALABiAC4ATwByAGQAZQByAEkARAAgAEYAUgBPAE0AIABTAGEAbABlAHMAXwBQAGwAYQBuACAAYQAgAEoATwBJAE4AIABTAGEAbABlAHMAXwBQAGwAYQBuAF8ARABlAHQAYQBpAGwAIABiACAATwBOACAAYQAuAEkARAA9AGIALgBQAGwAYQBuAEkARAAgAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABXAEgARQBSAEUAIABVAHMAZQByAEkARAA9AHsAMAB9ACAAYQBuAGQAIABQAHIAZQBjAGkAbgBjAHQASQBEAD0AewAxAH0AIABhAG4AZAAgAFAAbABhAG4AVAB5AHAAZQA9AHsAMgB9ACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewAzAH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANAB9ACcAIABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA==");
sql = (System.String)System.String.Format((System.String)(System.String)sql, (System.Object)"@UserID", (System.Object)"@UnitID", 2, monthRange.Begin.AddMonths(-1), monthRange.Begin.AddDays(-1));
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, (System.Object)userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, (System.Object)unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
table = dataSet.Tables[0];
return table;
}
public System.Data.DataTable GetPreviousWeekPlans(System.String userId, System.String unitId, System.DateTime date)
{
COSystemLib.Tools.Date.DateRang monthRange;
System.DateTime lastMonthBegin, lastMonthEnd;
COSystemLib.Tools.Date.DateRang weekRange;
System.DateTime lastWeekBegin, lastWeekEnd;
System.String sql;
COSystemLib.Base.ParameterList parameters;
System.Data.DataSet dataSet;
System.Data.DataTable table;
monthRange = COSystemLib.Tools.Date.DateHelper.GetMonthRang(date);
lastMonthBegin = monthRange.Begin.AddMonths(-1);
lastMonthEnd = monthRange.Begin.AddDays(-1);
weekRange = COSystemLib.Tools.Date.DateHelper.GetWeekRang(date);
lastWeekBegin = weekRange.Begin.AddDays(-7);
lastWeekEnd = weekRange.Begin.AddDays(-1);
sql = (System.String)TextDecoder.x("DQAKAFMARQBMAEUAQwBUACAASQBTAE4AVQBMAEwAKAB0ADEALgBPAHIAZABlAHIASQBEACwAdAAyAC4ATwByAGQAZQByAEkARAApACAATwByAGQAZQByAEkARAAsAHQAMQAuAE0AbwBuAHQAaABQAGwAYQBuACwAdAAyAC4AVwBlAGUAawBQAGwAYQBuACAARgBSAE8ATQANAAoAKABTAEUATABFAEMAVAAgAGIALgBOAGUAeAB0AFAAbABhAG4AIABhAHMAIABNAG8AbgB0AGgAUABsAGEAbgAsAGIALgBPAHIAZABlAHIASQBEACAARgBSAE8ATQAgAFMAYQBsAGUAcwBfAFAAbABhAG4AIABhACAASgBPAEkATgAgAFMAYQBsAGUAcwBfAFAAbABhAG4AXwBEAGUAdABhAGkAbAAgAGIAIABPAE4AIABhAC4ASQBEAD0AYgAuAFAAbABhAG4ASQBEACAADQAKAFcASABFAFIARQAgAFUAcwBlAHIASQBEAD0AewAwAH0AIABhAG4AZAAgAFAAcgBlAGMAaQBuAGMAdABJAEQAPQB7ADEAfQAgAGEAbgBkACAAUABsAGEAbgBUAHkAcABlAD0AMgAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlAD4APQAnAHsAMgB9ACcAIABhAG4AZAAgAFAAbABhAG4ARABhAHQAZQA8AD0AJwB7ADMAfQAnACkAIAB0ADEADQAKAEYAVQBMAEwAIABKAE8ASQBOACAADQAKACgAUwBFAEwARQBDAFQAIABiAC4ATgBlAHgAdABQAGwAYQBuACAAYQBzACAAVwBlAGUAawBQAGwAYQBuACwAYgAuAE8AcgBkAGUAcgBJAEQAIABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgAgAGEAIABKAE8ASQBOACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAZQB0AGEAaQBsACAAYgAgAE8ATgAgAGEALgBJAEQAPQBiAC4AUABsAGEAbgBJAEQAIAANAAoAVwBIAEUAUgBFACAAVQBzAGUAcgBJAEQAPQB7ADAAfQAgAGEAbgBkACAAUAByAGUAYwBpAG4AYwB0AEkARAA9AHsAMQB9ACAAYQBuAGQAIABQAGwAYQBuAFQAeQBwAGUAPQAxACAAYQBuAGQAIABQAGwAYQBuAEQAYQB0AGUAPgA9ACcAewA0AH0AJwAgAGEAbgBkACAAUABsAGEAbgBEAGEAdABlADwAPQAnAHsANQB9ACcAKQAgAHQAMgANAAoATwBOACAAdAAxAC4ATwByAGQAZQByAEkARAA9AHQAMgAuAE8AcgBkAGUAcgBJAEQAIABPAFIARABFAFIAIABCAFkAIABPAHIAZABlAHIAaQBkAA0ACgA=");
sql = (System.String)System.String.Format((System.String)(System.String)sql, (System.Object)"@UserID", (System.Object)"@UnitID", lastMonthBegin, lastMonthEnd, lastWeekBegin, lastWeekEnd);
parameters = new COSystemLib.Base.ParameterList();
parameters.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, (System.Object)userId);
parameters.addParameter("@UnitID", System.Data.SqlDbType.VarChar, 50, (System.Object)unitId);
dataSet = new System.Data.DataSet();
COSystemLib.DataSource.Query(sql, parameters, dataSet);
table = dataSet.Tables[0];
return table;
}
}
}
