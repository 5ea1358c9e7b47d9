/*
 * Holds one phone call record as plain get/set properties: the clue and customer it belongs to,
 * the number, the call, pick-up and hang-up times, and recording details. No property checks or
 * converts its value, so each one reads back exactly what was last assigned. Properties that are
 * never set keep their defaults: 0, null or DateTime.MinValue.
 */
using COSystemLib.Base;
using System;

namespace SydeBex.Entity.CustomerTrack
{
    public class CallInOutEntity
    {
        private long myID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return myID; }
            set { myID = value; }
        }
        private long _ClueID;
        /// <summary>
        /// ClueID
        /// </summary>

        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }
        private string _PhoneNumber;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }
        private DateTime _CallTime;
        /// <summary>
        /// 呼叫时间
        /// </summary>
        public DateTime CallTime
        {
            get { return _CallTime; }
            set { _CallTime = value; }
        }

        /// <summary>
        /// PickUpTime is a non-nullable DateTime, so a record with no pick-up time cannot hold null
        /// here; unless it is set, it reads as DateTime.MinValue, and callers must treat that value
        /// as "not set".
        /// </summary>
        private DateTime _PickUpTime;
        /// <summary>
        /// 接听时间
        /// </summary>
        public DateTime PickUpTime
        {
            get { return _PickUpTime; }
            set { _PickUpTime = value; }
        }
        private DateTime _EndTime;
        /// <summary>
        /// 挂断时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }
        /// <summary>
        /// Hold time is kept as text, not as a TimeSpan or a number. Nothing here derives it from
        /// PickUpTime and EndTime, so it can disagree with them.
        /// </summary>
        private String _HoldTime;
        public string HoldTime
        {
            get { return _HoldTime; }
            set { _HoldTime = value; }
        }
        private int _CallType;
        public int CallType
        {
            get { return _CallType; }
            set { _CallType = value; }
        }
        private long _CustomerID;
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private string _Port;
        public string Port
        {
            get { return _Port; }
            set { _Port = value; }
        }

        private string _RecordFile;
        public string RecordFile
        {
            get { return _RecordFile; }
            set { _RecordFile = value; }
        }

        /// <summary>
        /// Dispose is an ordinary int property, not a disposal method. The class does not implement
        /// IDisposable, so a using block cannot take an instance of it.
        /// </summary>
        private int _Dispose;
        public int Dispose
        {
            get { return _Dispose; }
            set { _Dispose = value; }
        }


    }
}
