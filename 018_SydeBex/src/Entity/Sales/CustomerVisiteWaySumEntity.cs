/*
 * Holds the name and value of one visit-channel statistic.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class CustomerVisiteWaySumEntity : NSEntityBase
    {
        private string name;
        /// <summary>
        /// 统计项名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private long value;
        /// <summary>
        /// 值
        /// </summary>
        public long Value
        {
            get { return value; }
            // The field has the same name as the setter's implicit parameter, so this. is needed
            // here. Without it, the parameter would be assigned to itself and the field would
            // never change.
            set { this.value = value; }
        }
    }
}
