using System.Collections.Generic;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 投诉保存实体类
    /// </summary>
    public class ComplainantE
    {

        /// <summary>
        /// 项目ID
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// 项目ID
        /// </summary>
        public string propertyName
        {
            // propertyName is documented as a project ID, not a name.
            get { return _propertyName; }
            set { _propertyName = value; }
        }
        /// <summary>
        /// 区域
        /// </summary>
        private string _region;

        /// <summary>
        /// 区域
        /// </summary>
        public string region
        {
            get { return _region; }
            set { _region = value; }
        }
        /// <summary>
        /// 联系方式
        /// </summary>
        private string _complainantTel;

        /// <summary>
        /// 联系方式
        /// </summary>
        public string complainantTel
        {
            // complainantTel is the contact phone number, stored as entered.
            get { return _complainantTel; }
            set { _complainantTel = value; }
        }
        /// <summary>
        /// 校验码
        /// </summary>
        private string _checkCode;

        /// <summary>
        /// 校验码
        /// </summary>
        public string checkCode
        {
            // checkCode is the check code submitted together with the complaint.
            get { return _checkCode; }
            set { _checkCode = value; }
        }


        /// <summary>
        /// 受理日期
        /// </summary>
        private string _orderDate;

        /// <summary>
        /// 受理日期
        /// </summary>
        public string orderDate
        {
            // The acceptance date and time are kept in two separate strings with no format
            // enforced.
            get { return _orderDate; }
            set { _orderDate = value; }
        }
        /// <summary>
        /// 投诉内容数组
        /// </summary>
        private List<ContentE> _complaintsList;

        /// <summary>
        /// 投诉内容数组
        /// </summary>
        public List<ContentE> complaintsList
        {
            // complaintsList is not initialised, so it is null until it is assigned; a submission
            // can hold several ContentE entries.
            get { return _complaintsList; }
            set { _complaintsList = value; }
        }
        /// <summary>
        /// 填写方式
        /// </summary>
        private string _submtType;

        /// <summary>
        /// 填写方式
        /// </summary>
        public string submtType
        {
            // submtType keeps this spelling, and binding by property name depends on it.
            get { return _submtType; }
            set { _submtType = value; }
        }

        /// <summary>
        /// 投诉ID
        /// </summary>
        private string _complaintsId;

        /// <summary>
        /// 投诉ID
        /// </summary>
        public string complaintsId
        {
            // complaintsId is the complaint ID.
            get { return _complaintsId; }
            set { _complaintsId = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remarks;

        /// <summary>
        /// 备注
        /// </summary>
        public string remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }
        /// <summary>
        /// 受理时间
        /// </summary>
        private string _orderTime;

        /// <summary>
        /// 受理时间
        /// </summary>
        public string orderTime
        {
            get { return _orderTime; }
            set { _orderTime = value; }
        }
        /// <summary>
        /// 投诉人
        /// </summary>
        private string _complainant;

        /// <summary>
        /// 投诉人
        /// </summary>
        public string complainant
        {
            get { return _complainant; }
            set { _complainant = value; }
        }
        /// <summary>
        /// 房间号
        /// </summary>
        private string _roomNum;

        /// <summary>
        /// 房间号
        /// </summary>
        public string roomNum
        {
            get { return _roomNum; }
            set { _roomNum = value; }
        }
        /// <summary>
        /// 投诉方式
        /// </summary>
        private string _method;

        /// <summary>
        /// 投诉方式
        /// </summary>
        public string method
        {
            // method is the way the complaint was made, held as a string.
            get { return _method; }
            set { _method = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        private string _houseID;

        /// <summary>
        /// houseID links the complaint to a house, as a string.
        /// </summary>
        public string houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
    }
}
