/*
 * Names the integer codes the charge logic compares against: result messages, a yes/no flag for
 * bill input, and a drawer type.
 */
namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 收缴系统常量（值同 ChargeBll.2.2 中直接写出的数）
    /// </summary>
    public static class GlobalConst
    {
        /// <summary>
        /// Values are fixed, so callers may compare raw integers against them.
        /// </summary>
        public enum GlobalMessage
        {
            HouseNotExistInDB = -1002,
            CWSucceed = 1000,
            DjOrderExist = 2001
        }

        public enum IsInputBill
        {
            No = 0,
            Yes = 1
        }

        public enum DrawerTypeEnum
        {
            AsDrawer = 1
        }
    }
}
