/*
 * Holds one typed sales result value with a stored, settable type name, on top of NSEntityBase.
 * Nothing ties TypeName to TypeID, so callers must set both.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesResultSumEntity : NSEntityBase
    {
        private int _typeid;
        private string _typename;
        private double _val;

        /// <summary>
        /// 类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get { return _typename; } set { _typename = value; } }
        /// <summary>
        /// 值
        /// </summary>
        public double Value { get { return _val; } set { _val = value; } }
    }
}
