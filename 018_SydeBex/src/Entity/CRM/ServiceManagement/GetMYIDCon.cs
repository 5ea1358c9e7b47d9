using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 获取ID的条件类
    /// </summary>
    public class GetMYIDCon
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        private DateTime _BeginDate;

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate
        {
            // A DateTime, so a missing value arrives as DateTime.MinValue rather than null.
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
    }
}
