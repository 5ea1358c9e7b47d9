/*
 * Holds one line of a sales briefing: a type code, a count and an amount, with the type's label
 * derived in code. It derives from NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesBriefingEntity : NSEntityBase
    {
        private int _typeid;
        private int _count;
        /// <summary>
        /// Amount is a whole-number int here, unlike the double amounts in the other sales
        /// entities.
        /// </summary>
        private int _amount;

        /// <summary>
        /// 类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get
            {
                // Computed on each get, with no setter. Codes 1 to 9 each map to a fixed label
                // covering daily, monthly and yearly contract and agreement figures. Any other
                // code, including an unset 0, yields an empty string.
                switch (TypeID)
                {
                    case 1:
                        return "当日直签合同";
                    case 2:
                        return "当日协议转合同";
                    case 3:
                        return "当日退合同";
                    case 4:
                        return "当日新增协议";
                    case 5:
                        return "当日退协议";
                    case 6:
                        return "本月合同销售";
                    case 7:
                        return "本月新增合同加协议";
                    case 8:
                        return "本年合同销售";
                    case 9:
                        return "协议未转";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// 统计数量
        /// </summary>
        public int Count { get { return _count; } set { _count = value; } }
        /// <summary>
        /// 统计金额
        /// </summary>
        public int Amount { get { return _amount; } set { _amount = value; } }
    }
}
