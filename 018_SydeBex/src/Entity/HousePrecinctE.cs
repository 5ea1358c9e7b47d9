/*
 * Holds house-to-precinct links in two shapes: HousePrecinctE with a numeric HouseID and
 * HouseMorePrecinctE with a string HouseID, each paired with a numeric PrecinctID.
 */
namespace SydeBex.Entity
{
    public class HousePrecinctE
    {
           #region Fields
        private long _HouseID;
        private long _PrecinctID;
        #endregion

        #region Property
        public long HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }
        public long PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }
        #endregion
    }

    public class HouseMorePrecinctE
    {
        #region Fields
        private string _HouseID;
        private long _PrecinctID;
        #endregion

        #region Property
        /// <summary>
        /// A string, unlike the long in HousePrecinctE, so values cannot move between the two
        /// classes without conversion; this class never parses it.
        /// </summary>
        public string HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }
        public long PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        } 
        #endregion
    }
}
