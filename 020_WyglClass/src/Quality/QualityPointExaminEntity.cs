/*
 * Carries one point-examiner record: an ID, precinct, position, file reference and examiner name
 * set by the full constructor, plus HouseName and PositionName, which only their setters fill. The
 * class has no data access of its own; every member is a private field with a matching get/set
 * property.
 */
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Xml;
using COSystemLib;
using System.Web;

namespace WyglClass.Quality
{
    /// <summary>
    /// 实体类 QualityPointExamin 的摘要说明。
    /// </summary>
    public class QualityPointExaminEntity
    {

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public QualityPointExaminEntity()
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="Position"></param>
        /// <param name="FileID"></param>
        /// <param name="PExaminName"></param>
        public QualityPointExaminEntity(long iD, long PrecinctID, string Position, long FileID,string PExaminName)
        {
            // The parameters arrive in a different order from these assignments, and _HouseName
            // and _PositionName are left null.
            _ID = iD;
            _PExaminName = PExaminName;
            _PrecinctID = PrecinctID;
            _Position = Position;
            _FileID = FileID;
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// ID 
        /// </summary>
        private long _ID;
        /// <summary>
        /// PrecinctID 
        /// </summary>
        private long _PrecinctID;
       
        /// <summary>
        /// Position 
        /// </summary>
        private string _Position;
        /// <summary>
        /// FileID 
        /// </summary>
        private long _FileID;

        /// <summary>
        /// _HouseName and _PositionName have no constructor parameter, so they stay null until
        /// their setters run.
        /// </summary>
        private string _HouseName;

        private string _PositionName;
        /// <summary>
        /// PExaminName
        /// </summary>
        private string _PExaminName;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// PrecinctID
        /// </summary>
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }
      
        /// <summary>
        /// Position
        /// </summary>
        public string Position
        {
            set { _Position = value; }
            get { return _Position; }
        }
        /// <summary>
        /// FileID
        /// </summary>
        public long FileID
        {
            set { _FileID = value; }
            get { return _FileID; }
        }
        /// <summary>
        /// HouseName and PositionName are plain get/set wrappers with no checks, so any string,
        /// including null, is stored as given.
        /// </summary>
        public string HouseName
        {
            set { _HouseName = value; }
            get { return _HouseName; }
        }
        public string PositionName
        {
            set { _PositionName = value; }
            get { return _PositionName; }
        }
        public string PExaminName
        {
            set { _PExaminName = value; }
            get { return _PExaminName; }
        }

        #endregion

        #region 私有方法
        #endregion
    }
}
