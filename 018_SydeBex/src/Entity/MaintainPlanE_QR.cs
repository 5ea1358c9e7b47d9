/*
 * Describes one maintenance plan in a scanned-equipment view and is the element type of
 * EquipE_QR.MaintainList. It holds the plan ID, start date, status code and name, the person in
 * charge and the frequency text, each stored as set with nothing derived.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 扫描二维码-保养计划
    /// </summary>
    public class MaintainPlanE_QR
    {
        private long _ID;
        private DateTime _BeginDate;
        /// <summary>
        /// Status is a string, so the codes 1 and 7 from its property comment compare as "1" and
        /// "7", unlike the int Status on EquipE_QR.
        /// </summary>
        private string _Status;
        private string _StatusName;
        /// <summary>
        /// ChargeUserName is stored separately and is not looked up from ChargeUserID.
        /// </summary>
        private long _ChargeUserID;
        private string _ChargeUserName;
        private string _CycClassName;//保养频次
        /// <summary>
        /// 保养计划ID  MaintainPlan.ID 
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 保养开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        /// <summary>
        /// 保养任务状态 值 1 未保养  7 保养
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 保养任务状态
        /// </summary>
        public string StatusName
        {
            get { return _StatusName; }
            set { _StatusName = value; }
        }
        /// <summary>
        /// 负责人ID
        /// </summary>
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }
        /// <summary>
        /// 负责人姓名
        /// </summary>
        public string ChargeUserName
        {
            get { return _ChargeUserName; }
            set { _ChargeUserName = value; }
        }
        /// <summary>
        /// 保养频次
        /// </summary>
        public string CycClassName
        {
            set { this._CycClassName = value; }
            get { return this._CycClassName; }
        }
    }
}
