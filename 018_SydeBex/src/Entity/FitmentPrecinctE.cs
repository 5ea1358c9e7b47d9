/*
 * Wraps a single HouseID value in an object, with a plain get/set property and nothing else.
 */
namespace SydeBex.Entity
{
    public class FitmentPrecinctE
    {
        #region Fields
        private long _HouseID;
        #endregion

        #region Property
        public long HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }
        #endregion
    }
}
