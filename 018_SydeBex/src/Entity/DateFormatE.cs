/*
 * Holds a date format string that falls back to a default pattern.
 */
namespace SydeBex.Entity
{
    internal class DateFormatE
    {
        /// <summary>
        /// 日期格式
        /// </summary>
        public string Format
        {
            get
            {
                // Null or empty is replaced by the default, which is also written back to the
                // field, so the first read of a fresh instance returns the default.
                if (string.IsNullOrEmpty(this.format))
                {
                    this.format = "yyyy-MM-dd HH:mm:ss";
                }
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }
        private string format = "";

    }
}
