/*
 * Carries one Date value held as a string, so its format is left to whoever sets it.
 */
namespace SydeBex.Entity
{
    public class FitmentGetHouseIDByDateE
    {
        #region Fields
        private string _Date;
        #endregion

        #region Property
        public string Date
        {
            get { return this._Date; }
            set { this._Date = value; }
        }
        #endregion
    }
}
