/*
 * Wraps a single Mode string that defaults to null and accepts any text.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MenuPost
    {
        private string _Mode;

        public string Mode
        {
            get
            {
                return this._Mode;
            }
            set
            {
                this._Mode = value;
            }
        }
    }
}
