/*
 * Holds one count for a clue statistic type, with a display label computed from the type code.
 */
namespace SydeBex.Entity.Sales
{
    public class ClueSumEntity
    {
        private int _typeid;
        private int _count;

        /// <summary>
        /// 统计类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 统计数量
        /// </summary>
        public int Count { get { return _count; } set { _count = value; } }

        /// <summary>
        /// 统计名称
        /// </summary>
        public string TypeName
        {
            get 
            {
                // The label is recomputed on every get and has no setter. TypeID 1 to 4 each map
                // to a fixed label. Any other value, including 0 on a fresh instance, yields an
                // empty string.
                switch (TypeID)
                {
                    case 1:
                        return "来电";
                    case 2:
                        return "来访";
                    case 3:
                        return "去电";
                    case 4:
                        return "去访";
                    default:
                        return "";
                }
            }
        }
    }
}
