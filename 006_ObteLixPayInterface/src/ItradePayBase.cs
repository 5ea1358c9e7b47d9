/*
 * Contract for trade-based channels: CallPay takes the IPayBase arguments plus scan code, trade
 * type, OpenID and an existing order number, and returns an OrderEntity.
 */
using ObteLix.PayInterface.Entity;

namespace ObteLix.PayInterface
{
    public interface ItradePayBase
    {
        /// <summary>
        /// 发起支付
        /// </summary>
        /// <param name="precinctShortName">园区名称</param>
        OrderEntity CallPay(string payAmount, string contractNo, string dcontractNo, string subject, string precinctShortName, string orderAddress, string chargePredetail, byte payType, int isUsingDBAccess, string dynamic_id, int trade_type, string OpenID, string OrderNo, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel);
    }
}
