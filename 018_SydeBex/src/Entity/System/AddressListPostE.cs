/*
 * Carries the operator ID and paging values for an address-book query. PageSize and PageIndex are
 * unchecked longs, so zero or negative values pass through as given.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 派单地址簿查询参数
    /// </summary>
    public class AddressListPostE
    {
		private long _BackUpUserID;
		/// <summary>
		/// 操作员ID
		/// </summary>
		public long BackUpUserID
		{
			get{ return _BackUpUserID; }
			set{ _BackUpUserID = value; }
		}

		private long _PageSize;
		public long PageSize
		{
			get{ return _PageSize; }
			set{ _PageSize = value; }
		}

		private long _PageIndex;
		/// <summary>
		/// 查询第几页
		/// </summary>
		public long PageIndex
		{
			get{ return _PageIndex; }
			set{ _PageIndex = value; }
		}

    }
}
