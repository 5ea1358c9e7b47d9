/*
 * Carries one inspection-plan record being saved: item and failure counts, two scores, a check
 * date with start and end times, a remark, status and flag values, location strings, and a list of
 * detail records. Every property only reads and writes its own private field, with no validation
 * and no derived values. Nothing here ties NoPassCount to ItemCount or to the length of
 * PlanDetailList, so whoever fills the object must keep them consistent. Unset fields keep the C#
 * defaults: 0 for numbers, DateTime.MinValue for dates, and null for strings and the list.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualityPlanE_Save
    {
        /// <summary>
        /// Declared as int, while the user and location IDs in this class are long, so it only
        /// holds values in Int32 range.
        /// </summary>
        private int _ID;
        /// <summary>
        /// 巡检计划ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _NoPassCount;
        /// <summary>
        /// 不合格数量
        /// </summary>
        public int NoPassCount
        {
            get { return _NoPassCount; }
            set { _NoPassCount = value; }
        }

        private int _ItemCount;
        /// <summary>
        /// 总项数
        /// </summary>
        public int ItemCount
        {
            get { return _ItemCount; }
            set { _ItemCount = value; }
        }

        private long __CheckUserID;
        /// <summary>
        /// 巡检人ID
        /// </summary>
        public long CheckUserID
        {
            get { return __CheckUserID; }
            set { __CheckUserID = value; }
        }

        /// <summary>
        /// Int16 rather than bool, so any short value is stored as given, and it is 0 when never
        /// set.
        /// </summary>
        private Int16 _IsChecked;
        /// <summary>
        /// 是否巡检
        /// </summary>
        public Int16 IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// The three DateTime fields are non-nullable, so a date that was never assigned reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _CheckDate;
        /// <summary>
        /// 巡检日期
        /// </summary>
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        private DateTime _CheckStart;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime CheckStart
        {
            get { return _CheckStart; }
            set { _CheckStart = value; }
        }

        /// <summary>
        /// Stored independently of CheckStart; nothing here checks that the end falls at or after
        /// the start.
        /// </summary>
        private DateTime _CheckEnd;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime CheckEnd
        {
            get { return _CheckEnd; }
            set { _CheckEnd = value; }
        }

        private decimal _ItemScore;
        /// <summary>
        /// 巡检得分
        /// </summary>
        public decimal ItemScore
        {
            get { return _ItemScore; }
            set { _ItemScore = value; }
        }

        private decimal _CheckScore;
        /// <summary>
        /// 单次巡检分数
        /// </summary>
        public decimal CheckScore
        {
            get { return _CheckScore; }
            set { _CheckScore = value; }
        }

        private string _CheckRemark;
        /// <summary>
        /// 巡检备注
        /// </summary>
        public string CheckRemark
        {
            get { return _CheckRemark; }
            set { _CheckRemark = value; }
        }

        /// <summary>
        /// The values listed below are not enforced: any short is stored, including 0 when the
        /// field is never set.
        /// </summary>
        private short _ItemStatus;
        /// <summary>
        /// 巡检结果：1.全部符合 2:检查到隐患 3:隐患已整改
        /// </summary>
        public short ItemStatus
        {
            get { return _ItemStatus; }
            set { _ItemStatus = value; }
        }
        /// <summary>
        /// Null until assigned, so callers must check for null before iterating; an empty list and
        /// null are different states here.
        /// </summary>
        private List<QualityPlanDetailE_Save> _PlanDetailList;
        /// <summary>
        /// 巡检计划详细列表
        /// </summary>
        public  List<QualityPlanDetailE_Save> PlanDetailList
        {
            get { return _PlanDetailList; }
            set { _PlanDetailList = value; }
        }


        /// <summary>
        /// Latitude and longitude are kept as strings, so no numeric format or range is checked
        /// here and any parsing happens where they are read.
        /// </summary>
        private string _Pointlat;
        /// <summary>
        /// 纬度
        /// </summary>
        public string Pointlat
        {
            get { return _Pointlat; }
            set { _Pointlat = value; }
        }

        private string _Pointlng;
        /// <summary>
        /// 经度
        /// </summary>
        public string Pointlng
        {
            get { return _Pointlng; }
            set { _Pointlng = value; }
        }

        private string _UserIDMac;
        /// <summary>
        /// 客户端mac
        /// </summary>
        public string UserIDMac
        {
            get { return _UserIDMac; }
            set { _UserIDMac = value; }
        }

        private string _AddrStr;
        /// <summary>
        /// 定位地址
        /// </summary>
        public string AddrStr
        {
            get
            {
                return _AddrStr;
            }
            set
            {
                _AddrStr = value;
            }
        }

        private long _LocationID;
        /// <summary>
        /// 定位点位
        /// </summary>
        public long LocationID
        {
            get
            {
                return _LocationID;
            }
            set
            {
                _LocationID = value;
            }
        }

        /// <summary>
        /// Int16 flag like IsChecked; it is 0 when never set and is not checked against any range.
        /// </summary>
        private Int16 _IsSpotCheck;
        /// <summary>
        /// 是否抽检
        /// </summary>
        public Int16 IsSpotCheck
        {
            get
            {
                return _IsSpotCheck;
            }
            set
            {
                _IsSpotCheck = value;
            }
        }
    }
}
