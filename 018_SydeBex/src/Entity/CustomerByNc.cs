/*
 * Models a customer search and its result. CustomerByNcRequest carries four optional text filters:
 * region code, name, phone and ID number. CustomerByNc returns the customer's identity and contact
 * details with a nested list of rooms. Each RoomListByNc entry repeats its building, project and
 * region identifiers and names, so one customer's rooms can be shown across several projects
 * without further lookups.
 */
using System.Collections.Generic;

namespace SydeBex.Entity
{
    /// <summary>
    /// NC自有小程序 查询客户
    /// </summary>
    public class CustomerByNcRequest
    {
        /// <summary>
        /// Every filter is a string that defaults to null, so an unset filter and an empty one can
        /// be told apart only by the code that reads them.
        /// </summary>
        private string _PrecinctShortName;
        /// <summary>
        /// 区域编码
        /// </summary>
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        private string _cstName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string cstName
        {
            get { return _cstName; }
            set { _cstName = value; }
        }
        /// <summary>
        /// The phone number is kept as text, which preserves leading zeros and any formatting as
        /// entered.
        /// </summary>
        private string _cstPhone;
        /// <summary>
        /// 客户电话
        /// </summary>
        public string cstPhone
        {
            get { return _cstPhone; }
            set { _cstPhone = value; }
        }
        /// <summary>
        /// The ID number is a string, so letters and leading zeros survive unchanged.
        /// </summary>
        private string _cardID;
        /// <summary>
        /// 证件号
        /// </summary>
        public string cardID
        {
            get { return _cardID; }
            set { _cardID = value; }
        }
    }
    /// <summary>
    /// NC自有小程序 查询客户
    /// </summary>
    public class CustomerByNc
    {
        /// <summary>
        /// The customer ID is text rather than a number, so it is compared and stored as given.
        /// </summary>
        private string _cstId;
        /// <summary>
        /// 客户Id
        /// </summary>
        public string cstId
        {
            get { return _cstId; }
            set { _cstId = value; }
        }
        private string _cstName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string cstName
        {
            get { return _cstName; }
            set { _cstName = value; }
        }
        private string _cstPhone;
        /// <summary>
        /// 客户电话
        /// </summary>
        public string cstPhone
        {
            get { return _cstPhone; }
            set { _cstPhone = value; }
        }
        private string _cardID;
        /// <summary>
        /// 客户证件
        /// </summary>
        public string cardID
        {
            get { return _cardID; }
            set { _cardID = value; }
        }
        /// <summary>
        /// The room list is never created in this class; it is null until assigned, so anything
        /// that loops over it has to handle null.
        /// </summary>
        private List<RoomListByNc> _roomList;
        /// <summary>
        /// 房屋信息
        /// </summary>
        public List<RoomListByNc> roomList
        {
            get { return _roomList; }
            set { _roomList = value; }
        }
    }
    /// <summary>
    /// Each instance is a flat row with room, building, project and region fields side by side,
    /// rather than a nested hierarchy.
    /// </summary>
    public class RoomListByNc
    {
        /// <summary>
        /// Unique identifiers are held as strings, not Guid values, so their format is not checked
        /// here.
        /// </summary>
        private string _roomguid;
        /// <summary>
        /// 房屋唯一号
        /// </summary>
        public string roomguid
        {
            get { return _roomguid; }
            set { _roomguid = value; }
        }
        /// <summary>
        /// room holds the full room name, while bldroom holds just the building and room number, so
        /// both forms are available for display.
        /// </summary>
        private string _room;
        /// <summary>
        /// 房屋名称全名
        /// </summary>
        public string room
        {
            get { return _room; }
            set { _room = value; }
        }
        private string _bldroom;
        /// <summary>
        /// 楼栋房间号
        /// </summary>
        public string bldroom
        {
            get { return _bldroom; }
            set { _bldroom = value; }
        }
        private string _bldGUID;
        /// <summary>
        /// 楼栋唯一号
        /// </summary>
        public string bldGUID
        {
            get { return _bldGUID; }
            set { _bldGUID = value; }
        }
        private string _bldName;
        /// <summary>
        /// 楼栋名称
        /// </summary>
        public string bldName
        {
            get { return _bldName; }
            set { _bldName = value; }
        }
        /// <summary>
        /// The project fields tie the room to its project, and buGUID and buName below tie it one
        /// level higher to its region.
        /// </summary>
        private string _parentProjGUID;
        /// <summary>
        /// 项目唯一号
        /// </summary>
        public string parentProjGUID
        {
            get { return _parentProjGUID; }
            set { _parentProjGUID = value; }
        }
        private string _parentProjName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string parentProjName
        {
            get { return _parentProjName; }
            set { _parentProjName = value; }
        }
        private string _buGUID;
        /// <summary>
        /// 区域唯一号
        /// </summary>
        public string buGUID
        {
            get { return _buGUID; }
            set { _buGUID = value; }
        }
        private string _buName;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string buName
        {
            get { return _buName; }
            set { _buName = value; }
        }
    }
}
