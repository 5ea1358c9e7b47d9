/*
 * Extends the member fields inherited from HomeModifyEntity with the main member's phone and an
 * operation type.
 */
namespace SydeBex.Entity.Lock
{
    public class HomeAddEntity: HomeModifyEntity
    {
        /// <summary>
        /// 主住户手机号
        /// </summary>
        public string MainMemberMobilePhone { get; set; }

        /// <summary>
        /// 操作类型：0：业主；1：家庭成员
        /// </summary>
        public byte OperationType { get; set; }
    }
}
