/*
 * Holds one row of a service-indicator report as plain settable values. Each measure comes in T_,
 * C_ and P_ variants, and the service count also has an unprefixed form. Service counts and undo
 * counts are ints, while completion and delay rates are strings, so rates arrive already formatted
 * and are not computed here.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.BI.Entity
{
    #region 表NAME 报表名称：服务指标
    /// <summary>
    /// 表NAME 报表名称：服务指标
    /// </summary>
    public class ServicesEntity : NSEntityBase
    {
        /// <summary>
        /// Year holds a full DateTime, and the code reading it picks the part it needs. An unset
        /// value is DateTime.MinValue.
        /// </summary>
        private DateTime _year;

        /// <summary>
        /// 年份
        /// </summary>
        public DateTime Year
        {
            get { return _year; }
            set { _year = value; }
        }
		
		/// <summary>
		/// SRServicesCount is backed by _SR_ProjectCount and StyleCatalogName by _SR_TypeName, so
		/// field and property names do not match.
		/// </summary>
		private int _SR_ProjectCount;
        public int SRServicesCount
        {
            get{return _SR_ProjectCount;}
            set{_SR_ProjectCount=value;}
        }
		
		private string _SR_TypeName;
        public string StyleCatalogName
        {
            get{return _SR_TypeName;}
            set{_SR_TypeName=value;}
        }
		
		private int _T_SR_ProjectCount;
        public int T_SRServicesCount
        {
            get{return _T_SR_ProjectCount;}
            set{_T_SR_ProjectCount=value;}
        }
		
		private int _C_SR_ProjectCount;
        public int C_SRServicesCount
        {
            get{return _C_SR_ProjectCount;}
            set{_C_SR_ProjectCount=value;}
        }
		
		private int _P_SR_ProjectCount;
        public int P_SRServicesCount
        {
            get{return _P_SR_ProjectCount;}
            set{_P_SR_ProjectCount=value;}
        }
		
		/// <summary>
		/// The undo counts are stored independently of the service counts. No property here
		/// subtracts them or cross-checks them.
		/// </summary>
		private int _T_UNDO;
        public int T_Undo
        {
            get{return _T_UNDO;}
            set{_T_UNDO=value;}
        }
		
		private int _C_UNDO;
        public int C_Undo
        {
            get{return _C_UNDO;}
            set{_C_UNDO=value;}
        }
		
		private int _P_UNDO;
        public int P_Undo
        {
            get{return _P_UNDO;}
            set{_P_UNDO=value;}
        }
		
		/// <summary>
		/// Rates are strings, so they cannot be summed or averaged without parsing. Unset ones are
		/// null.
		/// </summary>
		private string _T_COMPLETE_RATE;
        public string T_CompleteRate
        {
            get{return _T_COMPLETE_RATE;}
            set{_T_COMPLETE_RATE=value;}
        }
		
		private string _C_COMPLETE_RATE;
        public string C_CompleteRate
        {
            get{return _C_COMPLETE_RATE;}
            set{_C_COMPLETE_RATE=value;}
        }
		
		private string _P_COMPLETE_RATE;
        public string P_CompleteRate
        {
            get{return _P_COMPLETE_RATE;}
            set{_P_COMPLETE_RATE=value;}
        }
		
		private string _T_DELAY_RATE;
        public string T_DelayRate
        {
            get{return _T_DELAY_RATE;}
            set{_T_DELAY_RATE=value;}
        }
		
		private string _C_DELAY_RATE;
        public string C_DelayRate
        {
            get{return _C_DELAY_RATE;}
            set{_C_DELAY_RATE=value;}
        }
		
		private string _P_DELAY_RATE;
        public string P_DelayRate
        {
            get{return _P_DELAY_RATE;}
            set{_P_DELAY_RATE=value;}
        }
    }
    #endregion
}
