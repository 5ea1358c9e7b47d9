/*
 * Flat result row that joins a precinct, a house and a customer. Each of the three pairs a long ID
 * with a display name, and the customer also carries a type name. Every property is a simple
 * get/set over a private field, so values are exactly what the producer assigned.
 */
namespace SydeBex.Entity
{
    public class GetHouseByCustomerInfoResponse
    {
        //楼宇ID
        private long _PrecinctID;
        /// <summary>
        /// 楼宇ID
        /// </summary>
        public long PrecinctID
        {
            // The doc comment calls this a building ID while the name says precinct. It pairs with
            // PrecinctShortName below.
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        //楼宇简称
        private string _PrecinctShortName;
        /// <summary>
        /// 楼宇简称
        /// </summary>
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        //房屋ID
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        //房屋简称
        private string _HouseShortName;
        /// <summary>
        /// 房屋简称
        /// </summary>
        public string HouseShortName
        {
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }

        //客户ID
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        //客户姓名
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        //客户类型
        private string _CustomerTypeName;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerTypeName
        {
            // The customer type arrives as display text, not as a code, so no code-to-name mapping
            // happens here.
            get { return _CustomerTypeName; }
            set { _CustomerTypeName = value; }
        }
    }
}
