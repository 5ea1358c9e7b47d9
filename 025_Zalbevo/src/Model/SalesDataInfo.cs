/*
 * Carries one row of sales statistics for a city, area and property type on a statistics date:
 * total deal value, average price and total area. It is a partial property bag with no
 * Serializable attribute; the decimals start at 0 and both dates at construction time.
 */
using System;

namespace Zalbevo.Model
{
	/// <summary>
	/// 开盘当天个楼盘的获取的数据统计
	/// </summary>
	public partial class SalesDataInfo
	{
		#region Model
		private int _id=0;
		/// <summary>
		/// Addtime records when the row was entered and Statisticsdate the day the figures
		/// describe; both default to DateTime.Now, so an unset date reads as the construction
		/// moment.
		/// </summary>
		private DateTime _addtime=DateTime.Now;
		private DateTime _statisticsdate=DateTime.Now;
		private string _CityName="";
		private string _AreaName="";
		private string _ProType="";
		/// <summary>
		/// PriceAverage is stored independently; nothing here derives it from PriceCount and
		/// AreaCount.
		/// </summary>
		private decimal _PriceCount=0;
		private decimal _PriceAverage=0;
		private decimal _AreaCount=0;

		/// <summary>
		/// ID
		/// </summary>
		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 填写时间
		/// </summary>
		public DateTime Addtime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 统计数据日期
		/// </summary>
		public DateTime Statisticsdate
		{
			set{ _statisticsdate=value;}
			get{return _statisticsdate;}
		}
		/// <summary>
		/// 城市名称
		/// </summary>
		public string CityName
		{
			set{ _CityName=value;}
			get{return _CityName;}
		}
		/// <summary>
		/// 区域名称
		/// </summary>
		public string AreaName
		{
			set{ _AreaName=value;}
			get{return _AreaName;}
		}
		/// <summary>
		/// 物业类型
		/// </summary>
		public string ProType
		{
			set{ _ProType=value;}
			get{return _ProType;}
		}
		/// <summary>
		/// 成交总价
		/// </summary>
		public decimal PriceCount
		{
			set{ _PriceCount=value;}
			get{return _PriceCount;}
		}
		/// <summary>
		/// 成交均价
		/// </summary>
		public decimal PriceAverage
		{
			set{ _PriceAverage=value;}
			get{return _PriceAverage;}
		}
		/// <summary>
		/// 成交面积
		/// </summary>
		public decimal AreaCount
		{
			set{ _AreaCount=value;}
			get{return _AreaCount;}
		}
		#endregion Model
		public SalesDataInfo()
		{}
    }
}
