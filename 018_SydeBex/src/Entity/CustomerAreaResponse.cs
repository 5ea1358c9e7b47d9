/*
 * One area entry from a lookup, with its name and its code. The code is held as a string, so it
 * keeps its exact text instead of being parsed as a number.
 */
namespace SydeBex.Entity
{
    public class CustomerAreaResponse
    {
        //地区名称
        private string _AreaName;
        /// <summary>
        /// 地区名称
        /// </summary>
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }

        //地区编码
        private string _AreaCode;
        /// <summary>
        /// 地区编码
        /// </summary>
        public string AreaCode
        {
            get { return _AreaCode; }
            set { _AreaCode = value; }
        }
    }
}
