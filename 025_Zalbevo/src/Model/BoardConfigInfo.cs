/*
 * Holds one board's configuration as plain settable properties with no logic. Every string starts
 * as "", so an unset value reads as empty rather than null.
 */
namespace Zalbevo.Model
{
	public class BoardConfigInfo
	{
		private string _name="";
		private string _key="";
		private string _value="";
		private string _boardid="";
		private string _url="";
		/// <summary>
		/// Pagesize starts at 0 and Datediff at 7 until a caller assigns them.
		/// </summary>
		private int _pagesize = 0;
		private int _datediff = 7;
		private string _recommendway="";
		private string _orderby="";
		/// <summary>
		/// Orderway starts as OrderType.Desc when no order direction is set.
		/// </summary>
		private OrderType _orderway = OrderType.Desc;
		private string _description ="";
	
		public string Name
		{
			get{ return _name;}
			set{_name=value;}		
		}

		public string Key
		{
			get{ return _key;}
			set{_key=value;}		
		}

		public string Value
		{
			get{ return _value;}
			set{_value=value;}
		}
	
		public string Boardid
		{
			get{ return _boardid;}
			set{_boardid=value;}		
		}

		public string Url
		{
			get{ return _url;}
			set{_url=value;}		
		}

		public int Pagesize
		{
			get{ return _pagesize;}
			set{_pagesize=value;}		
		}

		public int Datediff
		{
			get{ return _datediff;}
			set{_datediff=value;}		
		}

		public string Recommendway
		{
			get{ return _recommendway;}
			set{_recommendway=value;}		
		}

		public string Orderby
		{
			get{ return _orderby;}
			set{_orderby=value;}		
		}

		public OrderType Orderway
		{
			get{ return _orderway;}
			set{_orderway=value;}		
		}

		public string Description
		{
			get{ return _description;}
			set{_description=value;}		
		}

		public BoardConfigInfo()
		{
		}

	}
}
