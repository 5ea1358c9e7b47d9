/*
 * A member result from HomeResultEntity plus a byte flag for app access.
 */
namespace SydeBex.Entity.Lock
{
    public class HomeFamilyMemberEntity: HomeResultEntity
    {
        /// <summary>
        /// 是否开通APP权限:0:禁用;1:可用;
        /// </summary>
        public byte IsOpenApp { get; set; }
    }
}
