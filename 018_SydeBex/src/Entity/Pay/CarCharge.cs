/*
 * Defines parking payment data shapes. CarOrderEntity carries a plate number, timestamp and openID
 * for an order query. CarOrderResult holds the returned order with its timing and fee figures.
 * ParkingCloudPayEntity carries the details needed to submit a payment for that order.
 */
namespace SydeBex.Entity.Pay
{
    public class CarOrderEntity
    {
        public string carNo { get; set; }
        public string timestamp { get; set; }
        public string openID { get; set; }
    }

    public class CarOrderResult
    {
        public string parkCode { get; set; }
        public string parkName { get; set; }
        public string orderNo { get; set; }
        public string startTime { get; set; }
        public int serviceTime { get; set; }
        /// <summary>
        /// Fee fields are whole-number long values, whereas payAmount in ParkingCloudPayEntity is a
        /// string, so moving a fee across needs a conversion.
        /// </summary>
        public long serviceFee { get; set; }
        public long deductFee { get; set; }
        public long discountFee { get; set; }
        public long totalFee { get; set; }
        public int tradeStatus { get; set; }
        public int validTimeLen { get; set; }
        public int freeMinute { get; set; }
        public int surplusMinute { get; set; }
        public string inEquipmentName { get; set; }
        public string entrance { get; set; }
        public int dbid { get; set; }
        public string precinctName { get; set; }
        public string precinctshortName { get; set; }
        public string resMsg { get; set; }
        public string areaId { get; set; }
        public int precinctFlag { get; set; }
        public string subsystemCode { get; set; }

    }

    /// <summary>
    /// 停车缴费对象
    /// </summary>
    public class ParkingCloudPayEntity
    {
        public string orderno { get; set; }
        public string payAmount { get; set; }
        /// <summary>
        /// parkCode is a long here but a string in CarOrderResult, so it must be parsed when copied
        /// from a result.
        /// </summary>
        public long parkCode { get; set; }
        public string parkName { get; set; }
        public int DBID { get; set; }
        public string OpenID { get; set;    }
        public string carNo { get; set; }
        public int IsPrePay { get; set; }
        public string projectCode { get; set; }
        public string areaID { get; set; }
    }


}
