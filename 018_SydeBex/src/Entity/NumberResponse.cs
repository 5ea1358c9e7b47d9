/*
 * Response carrying a single number as a string, so its exact text is kept.
 */
namespace SydeBex.Entity
{
    public class NumberResponse
    {
        //编号
        private string _Number;
        /// <summary>
        /// 编号
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
    }

}
