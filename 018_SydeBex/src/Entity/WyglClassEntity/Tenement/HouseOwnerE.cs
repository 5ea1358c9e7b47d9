/*
 * Joins a customer with one house: IDs, names, a coded room status, several phone numbers and
 * customer type. RoomStatusName and DisplayPhone have no backing fields and are worked out on
 * every read, RoomStatusName from the positional flags in RoomStatus and DisplayPhone by picking
 * the first filled phone. The other properties are plain stored values, and it derives from
 * NSEntityBase.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    public class HouseOwnerE:NSEntityBase
    {
        private Int64 _customerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public Int64 CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }

        private string _customerName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }

        private Int64 _houseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public Int64 HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        private string _houseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        private string _roomStatus;
        /// <summary>
        /// 房屋状态
        /// </summary>
        public string RoomStatus
        {
            get { return _roomStatus; }
            set { _roomStatus = value; }
        }

        /// <summary>
        /// 房屋状态
        /// </summary>
        public string RoomStatusName
        {
            // Reads RoomStatus as a string of single-character flags and returns the first label
            // whose test matches, checking positions in the order 5, 2, 4, 3, 2, 1, 0. For
            // example, "010000" has '0' at 5, 2, 4 and 3, position 2 is not '2', and position 1 is
            // '1', so the result is "空关".
            get
            {
                // A status shorter than six characters, or null, yields an empty label before any
                // Substring call, so indexes 0 to 5 are always in range below; characters past
                // index 5 are never looked at.
                if (((RoomStatus == null) || (RoomStatus.Length < 6)))
                {
                    return "";
                }
                else if ((RoomStatus.Substring(5, 1) == "1"))
                {
                    // Position 5 set to '1' wins over every other flag; "111111" gives "停用".
                    return "停用";
                }
                else if ((RoomStatus.Substring(2, 1) == "1"))
                {
                    return "装修中";
                }
                else if ((RoomStatus.Substring(4, 1) == "1"))
                {
                    return "出租";
                }
                else if ((RoomStatus.Substring(3, 1) == "1"))
                {
                    return "入住";
                }
                else if ((RoomStatus.Substring(2, 1) == "2"))
                {
                    // Position 2 is tested twice: '1' was handled above, and '2' is only reached
                    // once positions 5, 4 and 3 are not '1'.
                    return "装修完未入住";
                }
                else if ((RoomStatus.Substring(1, 1) == "1"))
                {
                    return "空关";
                }
                else if ((RoomStatus.Substring(0, 1) == "1"))
                {
                    return "未领";
                }
                else if ((RoomStatus.Substring(0, 1) == "0"))
                {
                    return "空置";
                }
                else
                {
                    // Reached only when no earlier test matched and position 0 is neither '0' nor
                    // '1', for example "x00000".
                    return "入住";
                }
            }
        }
        private string _helpInput;
        /// <summary>
        /// 用于展示的string型输入
        /// </summary>
        public string HelpInput
        {
            get { return _helpInput; }
            set { _helpInput = value; }
        }
        private string _workPhone;
        /// <summary>
        /// 工作电话
        /// </summary>
        public string WorkPhone
        {
            get { return _workPhone; }
            set { _workPhone = value; }
        }
        private string _mobilePhone;
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }
        private string _homePhone;
        /// <summary>
        /// 住宅电话
        /// </summary>
        public string HomePhone
        {
            get { return _homePhone; }
            set { _homePhone = value; }
        }
        private string _linkPhone;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string LinkPhone
        {
            get { return _linkPhone; }
            set { _linkPhone = value; }
        }
        private string _linkMobilePhone;
        /// <summary>
        /// 紧急联系方式
        /// </summary>
        public string LinkMobilePhone
        {
            get { return _linkMobilePhone; }
            set { _linkMobilePhone = value; }
        }
        /// <summary>
        /// 展示电话
        /// </summary>
        public string DisplayPhone
        {
            // Returns the first phone that is neither null nor empty, trying mobile, home, work,
            // emergency and then link phone. With MobilePhone null, HomePhone "" and WorkPhone
            // set, the result is WorkPhone. A value of only spaces counts as filled, and when none
            // is set the result is an empty string.
            get
            {
                if (!string.IsNullOrEmpty(MobilePhone))
                {
                    return MobilePhone;
                }
                else if (!string.IsNullOrEmpty(HomePhone))
                {
                    return HomePhone;
                }
                else if (!string.IsNullOrEmpty(WorkPhone))
                {
                    return WorkPhone;
                }
                else if (!string.IsNullOrEmpty(LinkMobilePhone))
                {
                    return LinkMobilePhone;
                }
                else if (!string.IsNullOrEmpty(LinkPhone))
                {
                    return LinkPhone;
                }
                else
                {
                    return "";
                }
            }
        }

        private string _customerType;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerType
        {
            get { return _customerType; }
            set { _customerType = value; }
        }

        /// <summary>
        /// Stored on its own and not derived from CustomerType, unlike RoomStatusName, so both must
        /// be set to agree.
        /// </summary>
        private string _customerTypeName;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerTypeName
        {
            get { return _customerTypeName; }
            set { _customerTypeName = value; }
        }
    }
}
