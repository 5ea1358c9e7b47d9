/*
 * Holds the filters for a consultant analysis request as plain properties that store whatever
 * value they are given.
 */
namespace SydeBex.Entity.Sales
{
    public class ConsultantAnalysisQuery
    {
        private long precinctID; //项目ID
        /// <summary>
        /// If this is never set, it keeps the int default 0, which the listed codes treat as annual
        /// sales.
        /// </summary>
        private int typeID;//条件类型 0年度销售、1年度任务2集客
        
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 条件类型 0年度销售、1年度任务2集客
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }
}
