/*
 * Pairs a layout ID with its name as two plain get/set properties over private fields, with no
 * checks on either value.
 */
namespace SydeBex.Entity.Sales
{
    public class PatternEntity
    {
        private long _patternid;
        private string _patternname;

        /// <summary>
        /// 户型ID
        /// </summary>
        public long PatternID { get { return _patternid; } set { _patternid = value; } }
        /// <summary>
        /// 户型名称
        /// </summary>
        public string PatternName { get { return _patternname; } set { _patternname = value; } }
    }
}
