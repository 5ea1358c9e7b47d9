using System;
using System.Data.SqlClient;
using System.Data.Common;
using COSystemLib.Base;
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// Lead summary used for the sales lists; it derives from NSEntityBase, so it carries whatever
    /// that base type adds. The DateTime fields are not nullable, so an unknown visit date,
    /// birthday or change time stays at DateTime.MinValue rather than null. Readers should treat
    /// that value as empty, not as a real date. PrecinctID is a long, and 0 is its default when no
    /// target estate is set.
    /// </summary>
    public class SimpleClueEntity : NSEntityBase
    {
        #region 属性
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 客户名
        /// </summary>
        public string ClueName { get; set; }   

        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerMPhone { get; set; }

        /// <summary>
        /// 意向等级
        /// </summary>
        public string IntentionLevelName { get; set; }

        /// <summary>
        /// 最近到访日期
        /// </summary>
        public DateTime LastVisitedDate { get; set; }

        /// <summary>
        /// 置业顾问
        /// </summary>
        public string ConsultantName { get; set; }

        /// <summary>
        /// 首访途径
        /// </summary>
        public string FirstVisiteWayName { get; set; }

        /// <summary>
        /// 客户状态
        /// </summary>
        public string CustomerStateName { get; set; }

        /// <summary>
        /// 客户生日
        /// </summary>
        public DateTime CustomerBirthday { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 现居小区描述
        /// </summary>
        public string NowLivingPrecinctDescript { get; set; }

        /// <summary>
        /// 现居小区经纬度
        /// </summary>
        public string NowLivingPrecinctLngLat { get; set; }

        /// <summary>
        /// 目标楼盘ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 目标楼盘名
        /// </summary>
        public string PrecinctName { get; set; }      

        #endregion
    }
}
