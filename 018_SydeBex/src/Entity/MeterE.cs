/*
 * Describes one meter together with the house, meter type and charge item it belongs to, its
 * readings and dates for the current and previous periods, its reader, attachments and unit. The
 * parameterless constructor leaves every field at its default. The ten-argument constructor fills
 * only the identity, naming and position fields and leaves the readings, dates, reader, file and
 * unit fields at their defaults. All properties read and write their backing fields directly, with
 * no checks, so values set by a caller stay exactly as given.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 表具实体类
    /// </summary>
    public class MeterE
    {
        Int64 _ID;
        /// <summary>
        /// MeterID is a string and is separate from the Int64 ID; the two are set independently and
        /// neither is derived from the other.
        /// </summary>
        string _MeterID;
        string _MeterName;
        Int64 _HouseID;
        string _HouseName;
        /// <summary>
        /// MeterTypeID is held as a string while HouseID and ChargeID are Int64, so callers passing
        /// a type key must supply text.
        /// </summary>
        string _MeterTypeID;
        string _MeterTypeName;
        Int64 _ChargeID;
        string _ChargeName;
        string _Position;
        /// <summary>
        /// MaxDegree is only stored; nothing in this class compares readings against it.
        /// </summary>
        decimal _MaxDegree;
        DateTime _LastReadDate;
        decimal _LastReadDegree;
        /// <summary>
        /// LastUseDegrees and UseDegrees are stored, not computed here; for example, with a last
        /// reading of 120 and a current reading of 150, UseDegrees stays 0 unless a caller sets it
        /// to 30.
        /// </summary>
        decimal _LastUseDegrees;
        /// <summary>
        /// Reads 0 until set, like the other Int64 keys.
        /// </summary>
        Int64 _CurrentReadDegreeID;
        DateTime _CurrentReadDate;
        decimal _CurrentReadDegree;
        decimal _UseDegrees;
        Int64 _ReaderID;
        string _ReaderUserName;
        /// <summary>
        /// IsClosing is a plain int; the class accepts any value, so codes outside those the
        /// existing comment lists are kept as given.
        /// </summary>
        int _IsClosing;
        /// <summary>
        /// FileID and FileCount are stored independently, so FileCount is not recomputed when
        /// FileID changes.
        /// </summary>
        Int64 _FileID;
        int _FileCount;
        /// <summary>
        /// Unit is free text and stays null until set.
        /// </summary>
        string _Unit;
        /// <summary>
        /// Leaves all fields at their defaults: null strings, zero numbers and DateTime.MinValue
        /// dates.
        /// </summary>
        public MeterE()
        {
        }

        /// <summary>
        /// Fills the ten identity, naming and position fields in argument order; the other fourteen
        /// fields keep their defaults until set through properties.
        /// </summary>
        public MeterE(Int64 iD, string meterID, string meterName, Int64 houseID, string houseName, string meterTypeID,
            string meterTypeName, Int64 chargeID, string chargeName, string position)
        {
            this._ID = iD;
            this._MeterID = meterID;
            this._MeterName = meterName;
            this._HouseID = houseID;
            this._HouseName = houseName;
            this._MeterTypeID = meterTypeID;
            this._MeterTypeName = meterTypeName;
            this._ChargeID = chargeID;
            this._ChargeName = chargeName;
            this._Position = position;
        }

        /// <summary>
        /// 自增ID
        /// </summary>
        public Int64 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// 表具编号 膜表：2008010100010224
        /// </summary>
        public string MeterID
        {
            get
            {
                return _MeterID;
            }
            set
            {
                _MeterID = value;
            }
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string MeterName
        {
            get
            {
                return _MeterName;
            }
            set
            {
                _MeterName = value;
            }
        }
        /// <summary>
        /// 房屋主键
        /// </summary>
        public Int64 HouseID
        {
            get
            {
                return _HouseID;
            }
            set
            {
                _HouseID = value;
            }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get
            {
                return _HouseName;
            }
            set
            {
                _HouseName = value;
            }
        }
        /// <summary>
        /// 表具类型主键
        /// </summary>
        public string MeterTypeID
        {
            get
            {
                return _MeterTypeID;
            }
            set
            {
                _MeterTypeID = value;
            }
        }
        /// <summary>
        /// 表具类型
        /// </summary>
        public string MeterTypeName
        {
            get
            {
                return _MeterTypeName;
            }
            set
            {
                _MeterTypeName = value;
            }
        }
        /// <summary>
        /// 收费项目主键
        /// </summary>
        public Int64 ChargeID
        {
            get
            {
                return _ChargeID;
            }
            set
            {
                _ChargeID = value;
            }
        }
        /// <summary>
        /// 收费项目名称
        /// </summary>
        public string ChargeName
        {
            get
            {
                return _ChargeName;
            }
            set
            {
                _ChargeName = value;
            }
        }
        /// <summary>
        /// 放置位置
        /// </summary>
        public string Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
            }
        }
        /// <summary>
        /// 表最大值
        /// </summary>
		public decimal MaxDegree
		{
			get { return _MaxDegree; }
			set { _MaxDegree = value; }
		}
        /// <summary>
        /// 表上次抄表时间
        /// </summary>
		public DateTime LastReadDate
		{
			get { return _LastReadDate; }
			set { _LastReadDate = value; }
		}
        /// <summary>
        /// 表上次读数
        /// </summary>
		public decimal LastReadDegree
		{
			get { return _LastReadDegree; }
			set { _LastReadDegree = value; }
		}
        /// <summary>
        /// 上次抄表使用量
        /// </summary>
		public decimal LastUseDegrees
		{
			get { return _LastUseDegrees; }
			set { _LastUseDegrees = value; }
		}
        /// <summary>
        /// 当前抄表ID
        /// </summary>
		public Int64 CurrentReadDegreeID
		{
			get { return _CurrentReadDegreeID; }
			set { _CurrentReadDegreeID = value; }
		}
        /// <summary>
        /// 当前抄表时间
        /// </summary>
		public DateTime CurrentReadDate
		{
			get { return _CurrentReadDate; }
			set { _CurrentReadDate = value; }
		}
        /// <summary>
        /// 当前读数
        /// </summary>
		public decimal CurrentReadDegree
		{
			get { return _CurrentReadDegree; }
			set { _CurrentReadDegree = value; }
		}
        /// <summary>
        /// 本期使用量
        /// </summary>
		public decimal UseDegrees
		{
			get { return _UseDegrees; }
			set { _UseDegrees = value; }
		}
        /// <summary>
        /// 抄表员
        /// </summary>
		public Int64 ReaderID
		{
			get { return _ReaderID; }
			set { _ReaderID = value; }
		}
        /// <summary>
        /// 抄表员姓名
        /// </summary>
		public string ReaderUserName
		{
			get { return _ReaderUserName; }
			set { _ReaderUserName = value; }
		}
        /// <summary>
        /// 套户表，0为否，1未拆表分户,2已拆户
        /// </summary>
		public int IsClosing
		{
			get { return _IsClosing; }
			set { _IsClosing = value; }
		}
        /// <summary>
        ///  图片附件
        /// </summary>
		public Int64 FileID
		{
			get { return _FileID; }
			set { _FileID = value; }
		}
        /// <summary>
        ///  图片数量
        /// </summary>
		public int FileCount
		{
			get { return _FileCount; }
			set { _FileCount = value; }
		}
        /// <summary>
        ///  计量单位
        /// </summary>
		public string Unit
		{
			get { return _Unit; }
			set { _Unit = value; }
		}
       
    }
}
