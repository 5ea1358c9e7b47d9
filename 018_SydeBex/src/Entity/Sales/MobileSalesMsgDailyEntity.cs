/*
 * Holds one typed sales figure that pairs a count with an amount, built on NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class MobileSalesMsgDailyEntity : NSEntityBase
    {
        private int _typeid;
        /// <summary>
        /// Unlike the switch-based labels in the other entities here, this type name is stored and
        /// settable. Nothing keeps it in step with TypeID.
        /// </summary>
        private string _typename;
        private int _count;
        private double _amount;

        /// <summary>
        /// 类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get { return _typename; } set { _typename = value; } }
        /// <summary>
        /// 统计数量
        /// </summary>
        public int Count { get { return _count; } set { _count = value; } }
        /// <summary>
        /// 统计金额
        /// </summary>
        public double Amount { get { return _amount; } set { _amount = value; } }
    }
}
