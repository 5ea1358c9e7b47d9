/*
 * Links a text MultiServiceTypeID key to an Int64 ServicesID. Because the key is a string,
 * matching it is a string comparison. Both values read null and 0 until set.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class Sr_MtSrType
    {
        /// <summary>
        /// 多类型主键
        /// </summary>
        private string multiServiceTypeID;

        public string MultiServiceTypeID
        {
            get { return multiServiceTypeID; }
            set { multiServiceTypeID = value; }
        }
        /// <summary>
        /// 服务订单编号
        /// </summary>
        private Int64 servicesID;

        public Int64 ServicesID
        {
            get { return servicesID; }
            set { servicesID = value; }
        }


    }
}
