/*
 * Public fields, not properties, carry a phone, card ID, password and operation code.
 */
namespace SydeBex.Entity.Lock
{
    public class AppUserOpEntity
    {
        public string MobilePhone;
        public int TFCardID;
        public string PassWord;
        // 2登陆 1退出注销
        public int OperateType;
    }
}
