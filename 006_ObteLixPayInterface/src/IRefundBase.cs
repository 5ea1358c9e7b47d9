/*
 * Contract for refunding an amount against an order of a precinct.
 */
namespace ObteLix.PayInterface
{
    public interface IRefundBase
    {
        /// <summary>
        /// 退款
        /// </summary>
        string Refund(string payAmount, string precinctShortName,string orderNo, int isUsingDBAccess);
    }
}
