/*
 * Input for a house lookup by customer ID and precinct short name. Unset values stay 0 and null,
 * and nothing checks which of the two is supplied.
 */
namespace SydeBex.Entity
{
    public class GetHouseRequest
    {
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

    }
}
