/*
 * Carries only a long ID through a plain get/set property, defaulting to 0.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 含ID属性的实体
    /// </summary>
    public class IDEntity
    {
        private long _ID;
        public  long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

    }
}
