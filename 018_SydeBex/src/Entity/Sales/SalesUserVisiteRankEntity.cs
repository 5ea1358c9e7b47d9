/*
 * Holds one consultant's viewing count within a project for a ranking. It is the per-person
 * counterpart of SalesGroupVisiteRankEntity, with the same project and count fields.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 置业顾问看房排名实体
    /// </summary>
    public class SalesUserVisiteRankEntity : NSEntityBase
    {
        /// <summary>
        /// Named ConsultantID here, while other consultant entities use UserID, so code that fills
        /// both must use each class's own property name.
        /// </summary>
        private long consultantID;
        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public long ConsultantID
        {
            get { return consultantID; }
            set { consultantID = value; }
        }

        private string  consultantName;
        /// <summary>
        /// 置业顾问姓名
        /// </summary>
        public string ConsultantName
        {
            get { return consultantName; }
            set { consultantName = value; }
        }

        private long precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        private string precinctName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        /// <summary>
        /// Defaults to 0. The class holds no rank position and does no sorting, so order comes from
        /// the list that contains it.
        /// </summary>
        private int visiteCount;
        /// <summary>
        /// 看房数量
        /// </summary>
        public int VisiteCount
        {
            get { return visiteCount; }
            set { visiteCount = value; }
        }
    }
}
