/*
 * Adds the main member's phone to the MobilePhone inherited from HomeQueryBase.
 */
namespace SydeBex.Entity.Lock
{
    public class HomeDeleteEntity : HomeQueryBase
    {
        /// <summary>
        /// 主住户手机号
        /// </summary>
        public string MainMemberMobilePhone { get; set; }
    }
}
