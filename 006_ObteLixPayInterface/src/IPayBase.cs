/*
 * Contract for a payment channel. CallPay starts a payment and returns a string. Pay receives the
 * merchant order number, the trade number and the status from a result notice.
 */
namespace ObteLix.PayInterface
{
    public interface IPayBase
    {
        /// <summary>
        /// 发起支付
        /// </summary>
        /// <param name="precinctShortName">园区名称</param>
        string CallPay(string payAmount, string contractNo, string dcontractNo, string subject, string precinctShortName,string orderAddress, string chargePredetail,byte payType, int isUsingDBAccess, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound,long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel);

        /// <summary>
        /// 后台接收支付结果通知
        /// </summary>
        void Pay(string out_trade_no, string trade_no, string trade_status);
    }
}
