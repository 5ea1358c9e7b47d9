/*
 * A serializable record of one city's housing figures for a count date: construction, completed
 * and sold areas, the housing sales count, the sales amount and the sales average. As in the other
 * city model, every figure is a string, so nothing here parses a value or checks its range.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class CityHouseIndexInfo
	{
		public CityHouseIndexInfo()
		{}
		#region Model
		/// <summary>
		/// The text fields start as "" and ID as 0, so unset values never read as null.
		/// </summary>
		private int _id=0;
		private string _cityname="";
		private string _areaconstruction="";
		private string _areacompleted="";
		private string _areasales="";
		private string _areahousingsales="";
		private string _housingsalescount="";
		private string _amountofsales="";
		private string _avgofsales="";
		/// <summary>
		/// Both dates take the construction time until they are assigned.
		/// </summary>
		private DateTime _countdate=DateTime.Now;
		private DateTime _createdate=DateTime.Now;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}

		public string CityName
		{
			set{ _cityname=value;}
			get{return _cityname;}
		}

		public string AreaConstruction
		{
			set{ _areaconstruction=value;}
			get{return _areaconstruction;}
		}

		public string AreaCompleted
		{
			set{ _areacompleted=value;}
			get{return _areacompleted;}
		}

		public string AreaSales
		{
			set{ _areasales=value;}
			get{return _areasales;}
		}

		public string AreaHousingSales
		{
			set{ _areahousingsales=value;}
			get{return _areahousingsales;}
		}

		public string HousingSalesCount
		{
			set{ _housingsalescount=value;}
			get{return _housingsalescount;}
		}

		public string AmountOfSales
		{
			set{ _amountofsales=value;}
			get{return _amountofsales;}
		}

		public string AvgOfSales
		{
			set{ _avgofsales=value;}
			get{return _avgofsales;}
		}

		public DateTime CountDate
		{
			set{ _countdate=value;}
			get{return _countdate;}
		}

		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}
		#endregion Model

	}
}
