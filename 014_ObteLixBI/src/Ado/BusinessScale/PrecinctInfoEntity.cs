/*
 * Holds one row of precinct-scale statistics: location, region and city identifiers, counts,
 * areas, charges and a management state for a summary date. Values are stored through plain
 * property setters. AvgArea, AvgManageContractArea and EManageState are computed on each read from
 * ContractArea, TotalEmployees and ManageStateID, so set those inputs before reading the derived
 * values.
 */
using System;
using COSystemLib.Base;
using COSystemLib;
using ObteLix.BI.Global.BusinessScale;
using ObteLix.BI.Base;

namespace ObteLix.BI.Ado.BusinessScale
{
    /// <summary>
    /// 园区信息实体
    /// </summary>
    public class PrecinctInfoEntity : NSEntityBase
    {
        private string _resName;
        /// <summary>
        /// 所属组织
        /// </summary>
        public string ResName
        {
            get { return _resName; }
            set { _resName = value; }
        }
     
        /// <summary>
        /// Longitude and latitude start at 0 until set, so an unset location reads as the point 0,0
        /// rather than as missing.
        /// </summary>
        private double _lng = 0;
        /// <summary>
        /// 经度
        /// </summary>
        public double Lng
        {
            get { return _lng; }
            set { _lng = value; }
        }
        private double _lat = 0;
        /// <summary>
        /// 纬度
        /// </summary>
        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }
        private string _projectRegionName;
        /// <summary>
        /// 城区地区
        /// </summary>
        public string ProjectRegionName
        {
            get { return _projectRegionName; }
            set { _projectRegionName = value; }
        }
        private long _projectRegionID = 0;
        /// <summary>
        /// 城区地区ID
        /// </summary>
        public long ProjectRegionID
        {
            get { return _projectRegionID; }
            set { _projectRegionID = value; }
        }
        
        private string _projectCityName;
        /// <summary>
        /// 城市
        /// </summary>
        public string ProjectCityName
        {
            get { return  _projectCityName; }
            set { _projectCityName = value; }
        }
        private  long _projectCityID = 0;
        /// <summary>
        /// 城市ID
        /// </summary>
        public long ProjectCityID
        {
            get { return _projectCityID; }
            set { _projectCityID = value; }
        }
        private int _precinctCount = 0;
        /// <summary>
        /// 园区数
        /// </summary>
        public int PrecinctCount
        {
            get { return _precinctCount; }
            set { _precinctCount = value; }
        }
        private decimal _contractArea = 0;
        /// <summary>
        /// 总签约面积
        /// </summary>
        public decimal ContractArea
        {
            get { return _contractArea; }
            set { _contractArea = value; }
        }
        private decimal _theoryCharges = 0;
        /// <summary>
        /// 理论费用
        /// </summary>
        public decimal TheoryCharges
        {
            get { return _theoryCharges; }
            set { _theoryCharges = value; }
        }
        private int _sumPopulation = 0;
        /// <summary>
        /// 总人数
        /// </summary>
        public int SumPopulation
        {
            get { return _sumPopulation; }
            set { _sumPopulation = value; }
        }
        /// <summary>
        /// 平均面积（签约面积/总员工数，保留两位小数）
        /// </summary>
        public decimal AvgArea
        {
            get 
            {
                // Decimal division by zero throws DivideByZeroException, so no employees gives 0
                // instead of an error; negative counts are not checked and divide normally.
                if (TotalEmployees == 0)
                {
                    return 0;
                }
                else
                {
                    // Math.Round on a decimal rounds to two places using banker's rounding by
                    // default, so 1000 / 3 gives 333.33 and a midpoint such as 2.345 gives 2.34.
                    return Math.Round(ContractArea / TotalEmployees, 2);
                }
            }
        }
        /// <summary>
        /// 管理状态类型
        /// </summary>
        public EPrecinctManageState EManageState
        {
            // The cast does no validation: a ManageStateID with no matching EPrecinctManageState
            // member comes back as an enum value holding that raw number.
            get { return (EPrecinctManageState)_manageStateID; }
            
        }
        private int _manageStateID;
        /// <summary>
        /// 管理状态ID
        /// </summary>
        public int ManageStateID
        {
            get { return _manageStateID; }
            set { _manageStateID = value; }
        }
        private DateTime _summaryDate;
        /// <summary>
        /// 统计日期
        /// </summary>
        public DateTime SummaryDate
        {
            get { return _summaryDate; }
            set { _summaryDate = value; }
        }
        /// <summary>
        /// 总员工数
        /// </summary>
        private int _totalEmployees = 0;


        /// <summary>
        /// 总员工数
        /// </summary>
        public int TotalEmployees
        {
            // TotalEmployees is the divisor for both averages in this class, so changing it
            // changes what AvgArea and AvgManageContractArea report on their next read.
            get { return _totalEmployees; }
            set { _totalEmployees = value; }
        }
        /// <summary>
        /// 园区平均签约面积（签约面积/总员工数）
        /// </summary>
        public decimal AvgManageContractArea
        {
            get 
            {
                // Same zero guard as AvgArea, but the quotient below is not rounded: 1000 / 3
                // keeps decimal's full precision of about 28 significant digits instead of 333.33.
                if (TotalEmployees == 0)
                {
                    return 0;
                }
                else
                {
               
                  return  ContractArea / TotalEmployees;
                }
            }
        }
        /// <summary>
        /// 构造简单实例
        /// </summary>
        public PrecinctInfoEntity()
        {
         
        }
    }
}
