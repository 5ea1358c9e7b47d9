/*
 * A plain row entity on NSEntityBase: one long PhoneNum figure per AreaName and PrecinctName pair,
 * with no logic.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 小程序报修电话接入统计
    /// </summary>
    public class ServiceStatisticsCallPhone : NSEntityBase
    {
        public string AreaName { get; set; }
        public string PrecinctName { get; set; } 
        public long PhoneNum { get; set; }
    }


    
}
