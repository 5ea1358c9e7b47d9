/*
 * Plain record of a check standard's ID, name and total score; the setters store values as given,
 * with no validation.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// UnderTakeCheckStandardE:实体类
    /// </summary>
    public class UnderTakeCheckStandardE
    {

        #region Model
        private long _id;
        private string _name;
        /// <summary>
        /// Stored as decimal, so fractional scores are kept exactly; it reads 0 when unset.
        /// </summary>
        private decimal _sumscore;
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        public decimal SumScore
        {
            set { _sumscore = value; }
            get { return _sumscore; }
        }
        #endregion Model

    }
}
