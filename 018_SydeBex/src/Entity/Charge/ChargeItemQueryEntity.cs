/*
 * Describes the input for looking up the charge items of a temporary bill: which house, what kind
 * of object is charged, which precinct and database to use, and optional sync and master-data
 * codes. Every member is a plain field-backed property, so values pass through unchanged and unset
 * members keep their defaults (0 for numbers, null for strings).
 */
using System;
using SydeBex.Entity.Charge;
using SydeBex.Utility;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 临时单收费项目 查询 传入
    /// </summary>
    public class ChargeItemQueryEntity
    {
       /// <summary>
       /// An Int64 here, whereas BillTitle_QW keeps its house ID as a string.
       /// </summary>
       private Int64 _houseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
       public Int64 HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

       private string _houseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
       public string HouseName
       {
           get { return _houseName; }
           set { _houseName = value; }
       }

       /// <summary>
       /// Nothing restricts the value to the three codes listed in its summary; an unset TypeID
       /// reads 0, which is none of them.
       /// </summary>
       private int _typeID;
        /// <summary>
        /// 临时单收费类型(1房屋;2车辆;3垃圾桶)
        /// </summary>
       public int TypeID
       {
           get { return _typeID; }
           set { _typeID = value; }
       }

       private string _precinctShortName;

       public string PrecinctShortName
       {
           set { _precinctShortName = value; }
           get { return _precinctShortName; }
       }

       private int _usingDBAccess;

       public int UsingDBAccess
       {
           set { _usingDBAccess = value; }
           get { return _usingDBAccess; }
       }

       private string _dbid;

       public string DBID
       {
           set { _dbid = value; }
           get { return _dbid; }
       }


       /// <summary>
       /// Kept as a string, so no date format is checked when it is assigned.
       /// </summary>
       private string _lastSyncDateTime;


       /// <summary>
       /// 记录最后同步时间（为空则查询全部数据，不为空则只查有增量数据）
       /// </summary>
       public string LastSyncDateTime
       {
           set { _lastSyncDateTime = value; }
           get { return _lastSyncDateTime; }
       }


       private string _mainDataCode;



       /// <summary>
       /// 主数据编码
       /// </summary>
       public string MainDataCode
       {
           set { _mainDataCode = value; }
           get { return _mainDataCode; }
       }
    }
}
