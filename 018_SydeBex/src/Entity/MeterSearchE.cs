using System;

namespace SydeBex.Entity
{
	/// <summary>
	/// 表具查询实体类
	/// </summary>
	public class MeterSearchE
	{
		Int64 _HouseID;
		/// <summary>
		/// Paging inputs are taken as given; no range check here, so 0 or negative values reach the
		/// caller.
		/// </summary>
		int _PageIndex;
		int _PageSize;
		
		/// <summary>
		/// 房屋ID
		/// </summary>
		public Int64 HouseID
		{
			get { return _HouseID; }
			set { _HouseID = value; }
		}
		/// <summary>
		/// 页码
		/// </summary>
		public int PageIndex
		{
			get { return _PageIndex; }
			set { _PageIndex = value; }
		}
		/// <summary>
		/// 每页数量
		/// </summary>
		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}
	}
}
