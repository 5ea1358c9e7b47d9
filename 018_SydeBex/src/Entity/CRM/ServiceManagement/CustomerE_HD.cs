/*
 * Carries one customer's name, ID document number, customer code and phone, the rooms linked to
 * that customer as HouseE_HD items, and a free-text tip message; every member is a plain get/set
 * pair with no checks or defaults.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 客户信息实体
    /// </summary>
    public class CustomerE_HD
    {
        /// <summary>
        /// 姓名
        /// </summary>
        private string _cstName;
        public string cstName
        {
            get { return _cstName; }
            set { _cstName = value; }
        }

        /// <summary>
        /// 房间列表
        /// </summary>
        private List<HouseE_HD> _roomList;
        /// <summary>
        /// Null until assigned; a customer may hold any number of rooms, including none, so check
        /// for null before iterating.
        /// </summary>
        public List<HouseE_HD> roomList
        {
            get { return _roomList; }
            set { _roomList = value; }
        }

        /// <summary>
        /// 证件号码
        /// </summary>
        private string _cardID;
        public string cardID
        {
            get { return _cardID; }
            set { _cardID = value; }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        private string _cstId;
        public string cstId
        {
            get { return _cstId; }
            set { _cstId = value; }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        private string _cstPhone;
        public string cstPhone
        {
            get { return _cstPhone; }
            set { _cstPhone = value; }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        private string _tipMsg;
        /// <summary>
        /// tipMsg is independent of the data fields; nothing here fills it when they are empty.
        /// </summary>
        public string tipMsg
        {
            get { return _tipMsg; }
            set { _tipMsg = value; }
        }
    }
}
