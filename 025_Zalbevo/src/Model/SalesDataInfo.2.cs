/*
 * A serializable data holder for one sales statistics record, which SalesDataDB fills from the
 * first row of a query result and reads back when it builds INSERT and UPDATE parameters.
 */
using System;
namespace Zalbevo.Model
{
	/// <summary>
	/// SalesDataInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public partial class SalesDataInfo
	{
		public SalesDataInfo()
		{}
		#region Model
		/// <summary>
		/// ID is a plain int, so a freshly constructed instance reads 0; that is what
		/// SalesDataDB.RearderBind returns when no row comes back.
		/// </summary>
		private int _id;
		private DateTime? _addtime;
		private DateTime? _statisticsdate;
		private string _cityname;
		private string _areaname;
		private string _protype;
		/// <summary>
		/// The three decimal figures are nullable, so a missing value stays null rather than
		/// reading as zero.
		/// </summary>
		private decimal? _pricecount;
		private decimal? _priceaverage;
		private decimal? _areacount;
		/// <summary>
		/// 流水号
		/// </summary>
		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 入库时间
		/// </summary>
		public DateTime? Addtime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 统计日期
		/// </summary>
		public DateTime? Statisticsdate
		{
			set{ _statisticsdate=value;}
			get{return _statisticsdate;}
		}
		/// <summary>
		/// 城市
		/// </summary>
		public string CityName
		{
			set{ _cityname=value;}
			get{return _cityname;}
		}
		/// <summary>
		/// 区域
		/// </summary>
		public string AreaName
		{
			set{ _areaname=value;}
			get{return _areaname;}
		}
		/// <summary>
		/// 项目类型
		/// </summary>
		public string ProType
		{
			set{ _protype=value;}
			get{return _protype;}
		}
		/// <summary>
		/// 成交总额
		/// </summary>
		public decimal? PriceCount
		{
			set{ _pricecount=value;}
			get{return _pricecount;}
		}
		/// <summary>
		/// 成交均价
		/// </summary>
		public decimal? PriceAverage
		{
			set{ _priceaverage=value;}
			get{return _priceaverage;}
		}
		/// <summary>
		/// 成交面积
		/// </summary>
		public decimal? AreaCount
		{
			set{ _areacount=value;}
			get{return _areacount;}
		}
		#endregion Model
	}
}
