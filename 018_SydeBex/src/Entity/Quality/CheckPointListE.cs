/*
 * Describes one check point attached to a check item, carrying its type, sign-in flag, name and
 * point identifier as independent settable fields that keep their default values until assigned.
 */
namespace SydeBex.Entity.Quality
{ 
    /// <summary>
    /// 检查点列表
    /// </summary>
    public class CheckPointListE
    {
        /// <summary>
        /// 检查项ID
        /// </summary>
        private long _ItemID;

        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        /// <summary>
        /// 检查点类型
        /// </summary>
        private int _PointType;

        /// <summary>
        /// PointType is an int here, while CheckPointTypeE.PointType is a long, so comparing the
        /// two widens this value to long.
        /// </summary>
        public int PointType
        {
            get { return _PointType; }
            set { _PointType = value; }
        }
        /// <summary>
        /// 是否已签到
        /// </summary>
        private int _IsExamin;

        /// <summary>
        /// IsExamin is an int flag; no setter logic restricts it to particular values.
        /// </summary>
        public int IsExamin
        {
            get { return _IsExamin; }
            set { _IsExamin = value; }
        }
        /// <summary>
        /// 检查点ID
        /// </summary>
        private long _CheckPointID;

        public long CheckPointID
        {
            get { return _CheckPointID; }
            set { _CheckPointID = value; }
        }
        /// <summary>
        /// 检查点名称
        /// </summary>
        private string _CheckPointName;

        public string CheckPointName
        {
            get { return _CheckPointName; }
            set { _CheckPointName = value; }
        }
        /// <summary>
        /// 点位标识
        /// </summary>
        private string _PointGuid;

        /// <summary>
        /// PointGuid is kept as a plain string, so no GUID format is checked on assignment.
        /// </summary>
        public string PointGuid
        {
            get { return _PointGuid; }
            set { _PointGuid = value; }
        }
        /// <summary>
        /// 任务ID--新增 用来关联到 检查项和检查点的可用性
        /// </summary>
        private long _TaskID;

        /// <summary>
        /// TaskID is 0 until set.
        /// </summary>
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
    }
}
