/*
 * Adds a row count and a last-contact date to NSEntityBase for address-book results; RowCounts
 * stays 0 and BackUpDate stays DateTime.MinValue until set.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 派单地址簿实体类
    /// </summary>
    public class AddressListInfoE : NSEntityBase
    {
        private long _RowCounts;

        public long RowCounts
        {
            get { return _RowCounts; }
            set { _RowCounts = value; }
        }

        private DateTime _BackUpDate;
        /// <summary>
        /// 最近联系时间
        /// </summary>
        public DateTime BackUpDate
        {
            get { return _BackUpDate; }
            set { _BackUpDate = value; }
        }

    }
}
