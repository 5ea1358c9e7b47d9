using System.Data.SqlClient;

namespace Zalbevo.SqlServer
{
	/// <summary>
	/// 省市地区信息
	/// </summary>
	public class AreaInfo
	{
		/// <summary>
		/// ID is a long, unlike the int keys in the other records.
		/// </summary>
		private long _id = 0;
		private string _areacode = "";
		private string _areaname = "";
		/// <summary>
		/// Areas form a tree: each row points to its parent through this code.
		/// </summary>
		private string _parentareacode = "";
		private int _orderid = 0;
		/// <summary>
		/// Map coordinates are kept as one string; its layout is set by whoever fills it.
		/// </summary>
		private string _latlng = "";

		/// <summary>
		/// 自动编号
		/// </summary>
		public long ID
		{
			set { _id = value; }
			get { return _id; }
		}
		/// <summary>
		/// 区域编码
		/// </summary>
		public string AreaCode
		{
			set { _areacode = value; }
			get { return _areacode; }
		}
		/// <summary>
		/// 区域名称
		/// </summary>
		public string AreaName
		{
			set { _areaname = value; }
			get { return _areaname; }
		}
		/// <summary>
		/// 父级界面编码
		/// </summary>
		public string ParentAreaCode
		{
			set { _parentareacode = value; }
			get { return _parentareacode; }
		}
		/// <summary>
		/// 地图经纬度坐标
		/// </summary>
		public string LatLng
		{
			set { _latlng = value; }
			get { return _latlng; }
		}
		/// <summary>
		/// 编号
		/// </summary>
		public int OrderID
		{
			set { _orderid = value; }
			get { return _orderid; }
		}
	}
}
