namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 月缴费标准入参
    /// </summary>
   public class MonthlyChargeRuleRequestEntity
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        long houseID;

        /// <summary>
        /// 房屋单价ID
        /// </summary>
        long chargeID;
        /// <summary>
        /// 日期起
        /// </summary>
        string calcStartDate;
        /// <summary>
        /// 日期止
        /// </summary>
        string calcEndDate;


        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            // House and charge IDs default to 0 when not set.
            get { return houseID; }
            set { houseID = value; }
        }
        /// <summary>
        /// 房屋单价ID
        /// </summary>
        public long ChargeID
        {
            get { return chargeID; }
            set { chargeID = value; }
        }

        /// <summary>
        /// Both dates are strings; nothing here parses them or checks that start comes before end.
        /// </summary>
        public string CalcStartDate
        {
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }
    }
}
