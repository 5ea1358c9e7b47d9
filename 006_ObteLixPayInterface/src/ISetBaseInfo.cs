/*
 * Contract for payment settings and order records: WeChat pay settings looked up by precinct short
 * name and channel or by park code, order creation for ordinary and parking-cloud payments, and
 * lookups of the order subject, parking order data and charge name.
 */
using COSystemLib.Base;

namespace ObteLix.PayInterface
{
    /// <summary>
    /// 支付基础信息：支付设置、订单写入与停车云订单信息（由Common实现）
    /// </summary>
    public interface ISetBaseInfo
    {
        void GetWXpaySetting(string precinctShortName, string PayChannel, out string SellerEmail, out string APPID, out string MCHID, out string KEY, out string SubAPPID, out string SubMCHID, out int IsSub);

        void GetWXpaySetting(long parkCode, out string SellerEmail, out string APPID, out string MCHID, out string KEY, out string precinctShortName);

        ReturnCode AddOrder(string PartnerAccount, string orderNo, string precinctShortName, string contractNos, string dcontractNos, string subjectName, string orderAddress, string chargePredetail, decimal orderAmount,
            byte payType, int isUsingDBAccess, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel);

        string getWXpaySubject(string orderNo, string precinctShortName, int isUsingDBAccess);

        void GetParkingCloudInfo(string OrderNo, out string payAmount, out string carNo, out long parkCode);

        void GetParkingCloudChargeName(long parkCode, int DBID, out string ChargeName, out long ChargeID);

        /// <summary>
        /// The ChargeID taken here matches the out value that GetParkingCloudChargeName gives for a
        /// park code, so that lookup can come first.
        /// </summary>
        ReturnCode AddParkingCloudOrder(string PartnerAccount, string orderNo, string carNo, long parkCode, string subject, string orderAddress, long ChargeID, decimal orderAmount, int PayType);
    }
}
