/*
 * Carries one meter reading as plain fields: the record and server identities, the meter and
 * reader identities, and the current and previous reading values with their dates. Each property
 * only reads or writes its backing field, so nothing here relates the current reading to the
 * previous one.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    ///     表具本次读数
    /// </summary>
    public class MeterDegreeE
    {
        /// <summary>
        /// The previous reading and its date behave like the other fields; any difference between
        /// the current and previous values is not computed in this class.
        /// </summary>
        decimal _LastReadDegree;

        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue, not null.
        /// </summary>
        DateTime _LastReadDate;
        private Int64 _ID;
		private Int64 _ServerID;
		private Int64 _MeterID;
		private decimal _CurrentReadDegree;
		private DateTime _CurrentReadDate;
		private Int64 _ReaderID;

        /// <summary>
        ///     唯一标识
        /// </summary>
		public Int64 ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
        /// <summary>
        ///     服务器唯一ID
        /// </summary>
		public Int64 ServerID
		{
			get { return _ServerID; }
			set { _ServerID = value; }
		}
        /// <summary>
        ///     表具标识
        /// </summary>
		public Int64 MeterID
		{
			get { return _MeterID; }
			set { _MeterID = value; }
		}
        /// <summary>
        ///     本次读数
        /// </summary>
		public decimal CurrentReadDegree
		{
			get { return _CurrentReadDegree; }
			set { _CurrentReadDegree = value; }
		}
        /// <summary>
        ///     抄表时间
        /// </summary>
		public DateTime CurrentReadDate
		{
			get { return _CurrentReadDate; }
			set { _CurrentReadDate = value; }
		}
        /// <summary>
        ///     抄表员
        /// </summary>
		public Int64 ReaderID
		{
			get { return _ReaderID; }
			set { _ReaderID = value; }
		}
        /// <summary>
        ///     上次读数
        /// </summary>
        public decimal LastReadDegree
        {
            get
            {
                return _LastReadDegree;
            }
            set
            {
                _LastReadDegree = value;
            }
        }
        /// <summary>
        ///     上次抄表时间
        /// </summary>
        public DateTime LastReadDate
        {
            get
            {
                return _LastReadDate;
            }
            set
            {
                _LastReadDate = value;
            }
        }
    }
}
