/*
 * Holds one record tying a service (ServiceId) to a user (UserId and UserName) with a decimal
 * WorkHours figure and a Remark. Every property simply reads and writes its own field, with no
 * checks.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class SR_ServiceCotors
    {
        private long cotorsId;

        /// <summary>
        /// 履职ID;
        /// </summary>
        public long CotorsId
        {
            get { return cotorsId; }
            set { cotorsId = value; }
        }
        private long serviceId;
        /// <summary>
        /// 订单单号
        /// </summary>
        public long ServiceId
        {
            get { return serviceId; }
            set { serviceId = value; }
        }
        private long userId;
        /// <summary>
        /// 员工编号
        /// </summary>
        public long UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        /// <summary>
        /// Decimal keeps fractional values exactly, so 1.5 stays 1.5 rather than becoming a binary
        /// approximation.
        /// </summary>
        private decimal workHours;
        /// <summary>
        /// 工时
        /// </summary>
        public decimal WorkHours
        {
            get { return workHours; }
            set { workHours = value; }
        }
        private string remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }


        /// <summary>
        /// UserName is stored independently of UserId; nothing here looks one up from the other.
        /// </summary>
        private string userName;
        /// <summary>
        /// 员工名称
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

    }
}
