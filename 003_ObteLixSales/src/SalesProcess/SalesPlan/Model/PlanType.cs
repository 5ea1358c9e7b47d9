/*
 * Sales plan period: day, week or month, stored as 0 to 2.
 */
namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    public enum PlanType
    {
        Day = 0,
        Week = 1,
        Month = 2
    }
}
