/*
 * A shared base that gives several request types here a MobilePhone property.
 */
namespace SydeBex.Entity.Lock
{
    public class HomeQueryBase
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }
    }
}
