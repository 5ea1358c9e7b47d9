/*
 * Plain holder pairing a name and a string value with an integer count; it has no derived members.
 */
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 名称+值+数量实体类
    /// </summary>
   public class NameValueCountEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 值
        /// </summary>
        private string value;

        public string Value
        {
            get { return value; }
            // The setter's implicit value parameter hides the field, so this.value is needed to
            // assign it. The getter has no such parameter, so there value means the field.
            set { this.value = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private int count;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
