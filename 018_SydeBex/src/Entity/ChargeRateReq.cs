/*
 * Shapes a charge-rate lookup: the request carries house IDs and charge-item IDs as delimited
 * text, and each response entry pairs one charge item with one house and its list of
 * ChargeRateStandard rates.
 */
using System.Collections.Generic;

namespace SydeBex.Entity
{
    /// <summary>
    /// NC小程序 计费项-费率表请求
    /// </summary>
    public class ChargeRateReq
    {
        /// <summary>
        /// Several IDs travel in one string, for example "101,102"; nothing in this class splits or
        /// checks it.
        /// </summary>
        private string _HouseID;
        /// <summary>
        /// 房屋ID、多个，分隔
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// Like the house IDs, this is raw delimited text, so an empty or null value is passed on
        /// unchanged.
        /// </summary>
        private string _ChargeItemIDS;
        /// <summary>
        /// 计费项ID、多个，分隔
        /// </summary>
        public string ChargeItemIDS
        {
            get { return _ChargeItemIDS; }
            set { _ChargeItemIDS = value; }
        }
    }
    /// <summary>
    /// NC小程序 计费项-费率表回复
    /// </summary>
    public class ChargeRateResp
    {
        /// <summary>
        /// In the response each entry holds a single numeric ID rather than the delimited text the
        /// request uses.
        /// </summary>
        private long _ChargeItemID;
        /// <summary>
        /// 计费项ID
        /// </summary>
        public long ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// The list is not created here, so it stays null until a caller assigns one.
        /// </summary>
        private List<ChargeRateStandard> _ChargeRates;
        /// <summary>
        /// 费率列表
        /// </summary>
        public List<ChargeRateStandard> ChargeRates
        {
            get { return _ChargeRates; }
            set { _ChargeRates = value; }
        }
    }
}
