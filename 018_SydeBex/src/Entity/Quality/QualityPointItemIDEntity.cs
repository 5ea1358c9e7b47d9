/*
 * Wraps one string of item IDs, stored unparsed, with no format checked.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityPointItemIDEntity
    {
        private string _ItemIDs;
        public string ItemIDs
        {
            get { return _ItemIDs; }
            set { _ItemIDs = value; }
        }
    }
}
