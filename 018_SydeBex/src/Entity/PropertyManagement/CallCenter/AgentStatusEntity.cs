/*
 * Holds one agent's status statistics over a time window. It stores the agent id, start and end
 * times, and one duration counter for each state (idle, busy, talk, other, leave and after-call
 * work). It also holds a record count and a write period in seconds that govern how often such
 * rows are written, plus index and day id fields. Every value sits behind a plain property, and
 * nothing ties the durations to the time window.
 */
using System;
using COSystemLib.Base;
namespace SydeBex.Entity.PropertyManagement.CallCenter
{
    public class AgentStatusEntity : NSEntityBase
    {
        //需求说明写入记录总数，比如关闭
        private int iRecordNum;
        /// <summary>
        /// A plain int total; nothing here counts rows or stops writing when it is reached.
        /// </summary>
        public int RecordNum
        {
            get { return iRecordNum; }
            set { iRecordNum = value; }
        }

        //写入时限，单位是秒，每达到这个时限就会写入一次
        private int iPeriod;
        /// <summary>
        /// Stored as given; zero or negative periods are not refused here.
        /// </summary>
        public int Period
        {
            get { return iPeriod; }
            set { iPeriod = value; }
        }

        //客服工号
        private string strAgentID;
        public string AgentID
        {
            get { return strAgentID; }
            set { strAgentID = value; }
        }

        //开始时间
        private DateTime dtmStartTime;
        /// <summary>
        /// StartTime and EndTime are independent DateTimes; nothing checks that EndTime is not
        /// earlier than StartTime.
        /// </summary>
        public DateTime StartTime
        {
            get { return dtmStartTime; }
            set { dtmStartTime = value; }
        }
        //结束时间
        private DateTime dtmEndTime;
        public DateTime EndTime
        {
            get { return dtmEndTime; }
            set { dtmEndTime = value; }
        }

        //空闲时长
        private int iIdleDuration;
        /// <summary>
        /// The duration fields are ints with no unit fixed in code. Nothing checks that their sum
        /// matches EndTime minus StartTime; for example, a 3600-second window may hold counters
        /// that add up to more or less.
        /// </summary>
        public int IdleDuration
        {
            get { return iIdleDuration; }
            set { iIdleDuration = value; }
        }

        //场忙时长
        private int iBusyDuration;
        public int BusyDuration
        {
            get { return iBusyDuration; }
            set { iBusyDuration = value; }
        }

        //通话时长
        private int iTalkDuration;
        public int TalkDuration
        {
            get { return iTalkDuration; }
            set { iTalkDuration = value; }
        }

        //其他时长
        private int iOtherDuration;
        public int OtherDuration
        {
            get { return iOtherDuration; }
            set { iOtherDuration = value; }
        }

        //离开时长
        private int iLeaveDuration;
        public int LeaveDuration
        {
            get { return iLeaveDuration; }
            set { iLeaveDuration = value; }
        }

        //话后处理时长
        private int iCallWorkDuration;
        public int CallWorkDuration
        {
            get { return iCallWorkDuration; }
            set { iCallWorkDuration = value; }
        }

        //ECK唯一性
        private int iEckIndex;
        /// <summary>
        /// Stored as given; uniqueness is not checked by this class.
        /// </summary>
        public int EckIndex
        {
            get { return iEckIndex; }
            set { iEckIndex = value; }
        }

        //日期ID
        private int iID_DAY;
        /// <summary>
        /// An int, separate from StartTime and EndTime, and not derived from them here.
        /// </summary>
        public int ID_DAY
        {
            get { return iID_DAY; }
            set { iID_DAY = value; }
        }
    }
}
