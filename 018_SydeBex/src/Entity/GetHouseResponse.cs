/*
 * One house entry from a lookup: its long ID, its name, and the name of its precinct.
 */
namespace SydeBex.Entity
{
    public class GetHouseResponse
    {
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

        //房屋名称
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

         //楼宇简称
        private string _PrecinctName;
        /// <summary>
        /// 楼宇简称
        /// </summary>
        public string PrecinctName
        {
            // PrecinctName holds what the doc comment calls the short name. It is a plain string
            // with no formatting applied.
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
    }
}
