/*
 * A serializable record of new-housing figures for one region, with booking and clinch counts,
 * average and suggested prices, a StatusType and a publish time. The region is identified by
 * state, province, city and county ID strings. It only holds values and has no logic.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class CityNewsHouseInfo
	{
		public CityNewsHouseInfo()
		{}
		#region Model
		private int _id=0 ;
		private string _stateid="" ;
		/// <summary>
		/// ProvinceID starts as "001" while StateID, CityID and CountyID start empty. A record with
		/// no region set therefore still carries that province ID.
		/// </summary>
		private string _provinceid="001" ;
		private string _cityid="" ;
		private string _countyid="" ;
		private int _booking=0 ;
		private int _clinchs=0 ;
		/// <summary>
		/// The prices are float, which keeps about seven significant digits.
		/// </summary>
		private float _averageprice=0 ;
		private float _suggestedprice=0 ;
		/// <summary>
		/// A new record starts in the AUDIT status.
		/// </summary>
		private StatusType _status=StatusType.AUDIT;
		private DateTime _publishtime=DateTime.Now ;
		private int _createuserid=0 ;
		private DateTime _createdate=DateTime.Now ;
		private int _updateuserid=0 ;
		private DateTime _updatedate=DateTime.Now ;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}

		public string StateID
		{
			set{ _stateid=value;}
			get{return _stateid;}
		}

		public string ProvinceID
		{
			set{ _provinceid=value;}
			get{return _provinceid;}
		}

		public string CityID
		{
			set{ _cityid=value;}
			get{return _cityid;}
		}

		public string CountyID
		{
			set{ _countyid=value;}
			get{return _countyid;}
		}

		public int Booking
		{
			set{ _booking=value;}
			get{return _booking;}
		}

		public int Clinchs
		{
			set{ _clinchs=value;}
			get{return _clinchs;}
		}

		public float AveragePrice
		{
			set{ _averageprice=value;}
			get{return _averageprice;}
		}

		public float SuggestedPrice
		{
			set{ _suggestedprice=value;}
			get{return _suggestedprice;}
		}

		public StatusType Status
		{
			set{ _status=value;}
			get{return _status;}
		}

		public DateTime PublishTime
		{
			set{ _publishtime=value;}
			get{return _publishtime;}
		}

		public int CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}

		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}

		public int UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}

		public DateTime UpdateDate
		{
			set{ _updatedate=value;}
			get{return _updatedate;}
		}
		#endregion Model

	}
}
