/*
 * A serializable record of one city's economic figures for a count date, with one property per
 * figure and no logic. Every figure, from population to disposable income, is stored as a string.
 * Values are kept exactly as given, and nothing here parses them or checks them as numbers.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class CityDataBaseInfo
	{
		public CityDataBaseInfo()
		{}
		#region Model
		/// <summary>
		/// ID starts at 0 and every text field starts at "", so an unfilled record never holds
		/// null.
		/// </summary>
		private int _id=0;
		private string _cityname="";
		private string _population="";
		private string _gdp="";
		private string _gdpavg="";
		private string _tertiarystructure="";
		private string _revenue="";
		private string _localrevenue="";
		private string _totalimpexp="";
		private string _foreigncapital="";
		private string _assetinvestment="";
		private string _salesofconsumer="";
		private string _disposableincome="";
		/// <summary>
		/// CountDate and CreateDate both take the construction time until assigned. A record built
		/// without setting CountDate is dated to when it was created in memory.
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

		public string Population
		{
			set{ _population=value;}
			get{return _population;}
		}

		public string GDP
		{
			set{ _gdp=value;}
			get{return _gdp;}
		}

		public string GDPAvg
		{
			set{ _gdpavg=value;}
			get{return _gdpavg;}
		}

		public string TertiaryStructure
		{
			set{ _tertiarystructure=value;}
			get{return _tertiarystructure;}
		}

		public string Revenue
		{
			set{ _revenue=value;}
			get{return _revenue;}
		}

		public string LocalRevenue
		{
			set{ _localrevenue=value;}
			get{return _localrevenue;}
		}

		public string TotalImpExp
		{
			set{ _totalimpexp=value;}
			get{return _totalimpexp;}
		}

		public string ForeignCapital
		{
			set{ _foreigncapital=value;}
			get{return _foreigncapital;}
		}

		public string AssetInvestment
		{
			set{ _assetinvestment=value;}
			get{return _assetinvestment;}
		}

		public string SalesOfConsumer
		{
			set{ _salesofconsumer=value;}
			get{return _salesofconsumer;}
		}

		public string DisposableIncome
		{
			set{ _disposableincome=value;}
			get{return _disposableincome;}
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
