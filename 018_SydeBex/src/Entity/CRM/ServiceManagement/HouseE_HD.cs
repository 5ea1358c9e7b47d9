/*
 * Describes one room and where it sits: the company, the project and the building each appear as
 * an ID and a name, followed by the room's own ID, its name and a combined building-and-room
 * label. Every value is a string stored as given, and nothing keeps an ID in step with its
 * matching name. Instances are collected in CustomerE_HD.roomList.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 房间信息
    /// </summary>
    public class HouseE_HD
    {
        /// <summary>
        /// 项目id
        /// </summary>
        private string _parentProjGUID;
        /// <summary>
        /// IDs are held as strings, with no format check here.
        /// </summary>
        public string parentProjGUID
        {
            get { return _parentProjGUID; }
            set { _parentProjGUID = value; }
        }

        /// <summary>
        /// 公司id
        /// </summary>
        private string _buGUID;
        public string buGUID
        {
            get { return _buGUID; }
            set { _buGUID = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string _parentProjName;
        public string parentProjName
        {
            get { return _parentProjName; }
            set { _parentProjName = value; }
        }

        /// <summary>
        /// 房号ID
        /// </summary>
        private string _roomguid;
        public string roomguid
        {
            get { return _roomguid; }
            set { _roomguid = value; }
        }

        /// <summary>
        /// 房号楼栋
        /// </summary>
        private string _bldroom;
        /// <summary>
        /// bldroom is kept on its own rather than built from bldName and room, so changing either
        /// of those leaves it untouched.
        /// </summary>
        public string bldroom
        {
            get { return _bldroom; }
            set { _bldroom = value; }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        private string _buName;
        public string buName
        {
            get { return _buName; }
            set { _buName = value; }
        }

        /// <summary>
        /// 楼栋ID
        /// </summary>
        private string _bldGUID;
        public string bldGUID
        {
            get { return _bldGUID; }
            set { _bldGUID = value; }
        }

        /// <summary>
        /// 楼栋名称
        /// </summary>
        private string _bldName;
        public string bldName
        {
            get { return _bldName; }
            set { _bldName = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _room;
        public string room
        {
            get { return _room; }
            set { _room = value; }
        }
    }
}
