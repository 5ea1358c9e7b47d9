/*
 * An empty public class that declares no members.
 */
namespace ObteLix.BI.Ado.FinancialIndex
{
    public class FinancialIndexType
    {
    }
}
