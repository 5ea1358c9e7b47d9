/*
 * Holds one team's viewing count within a project for a ranking, keeping team and project identity
 * side by side. It derives from NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesGroupVisiteRankEntity : NSEntityBase
    {
        /// <summary>
        /// The team and project IDs are independent longs, and the class does not check that the
        /// team belongs to the project.
        /// </summary>
        private long groupID;
        /// <summary>
        /// 团队ID
        /// </summary>
        public long GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        private string groupName;
        /// <summary>
        /// 团队名称
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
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
        /// Defaults to 0. No ordering is applied here, so rank order comes from whatever builds the
        /// list.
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
