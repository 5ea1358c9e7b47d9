/*
 * Carries a single int Category, which reads 0 when the caller never sets it.
 */
namespace SydeBex.Entity.System
{
    public class StartAppPictureRequest
    {
        private int _category;
        public int Category
        {
            set
            {
                _category = value;
            }
            get
            {            return _category;}
        }
    }
    
}
