/*
 * Represents one house in a list, with its ID, the person's relation to it and its status, all as
 * text. HouseID is a string here but Int64 in HouseOwnerE, so callers moving between them must
 * convert.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    /// <summary>
    /// 房间列表
    /// </summary>
    public class HouseListE
    {
        private string _houseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        /// <summary>
        /// The relation is free text; no fixed value set is checked.
        /// </summary>
        private string _identityType;
        /// <summary>
        /// 关系
        /// </summary>
        public string IdentityType
        {
            get { return _identityType; }
            set { _identityType = value; }
        }

        private string _houseStatus;
        /// <summary>
        /// 房间状态
        /// </summary>
        public string HouseStatus
        {
            get { return _houseStatus; }
            set { _houseStatus = value; }
        }
    }
}
