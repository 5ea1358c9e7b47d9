/*
 * Holds one BPM to-do task as a data-contract record: its description, task and step numbers, step
 * name, serial number, process name, owner account and display name, creation and receive times,
 * share and urgency values, and a state string. Every property is a plain pass-through to a
 * private field. DataMember Order 0 to 12 fixes the element order the serializer writes and
 * expects.
 */
using System;
using COSystemLib.Base;
using System.Runtime.Serialization;
using COSystemLib.Common;
using SydeBex.Entity.System;
using SydeBex.Entity.Organ;


namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 待办任务
    /// </summary>
    [DataContract]
    public class TaskE : NSEntityBase
    {
        #region TaskE的Fields
        private string _description;
        /// <summary>
        /// Task and step IDs are 32-bit ints here, unlike the long TaskID and StepID of
        /// V10IndexTaskResponse, so values above int.MaxValue cannot be held.
        /// </summary>
        private int _taskId;
        private int _stepId;
        private string _stepName;
        private string _serialNum;
        private string _processName;
        private string _ownerAccount;
        private string _ownerDisplayName;
        /// <summary>
        /// The DateTime fields are not nullable, so a task whose times were never set carries
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _createAt;
        /// <summary>
        /// IsShare and UrgentLevel are stored as given, with no range check.
        /// </summary>
        private int _isShare;
        private int _urgentLevel;
        private DateTime _receiveAt;
        /// <summary>
        /// State is free text; the class defines no set of allowed values.
        /// </summary>
        private string _state;
        #endregion

        #region 待办任务Property
        [DataMember(Order = 0)]
        public string Description 
        {
            get { return _description; }
            set { _description = value; }
        }

        [DataMember(Order = 1)]
        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }

         [DataMember(Order = 2)]
        public int StepId
        {
            get { return _stepId; }
            set { _stepId = value; }
        }

        [DataMember(Order = 3)]
        public string StepName
        {
            get { return _stepName; }
            set { _stepName = value; }
        }

        [DataMember(Order =4)]
        public string SerialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }

        [DataMember(Order=5)]
        public string ProcessName
        {
            get { return _processName; }
            set { _processName = value; }
        }

        [DataMember(Order=6)]
        public string OwnerAccount
        {
            get { return _ownerAccount; }
            set { _ownerAccount = value; }
        }

        [DataMember(Order = 7)]
        public string OwnerDisplayName
        {
            get { return _ownerDisplayName; }
            set { _ownerDisplayName = value; }
        }

        [DataMember(Order =8)]
        public DateTime CreateAt
        {
            get { return _createAt; }
            set { _createAt = value; }
        }

        [DataMember(Order = 9)]
        public int IsShare
        {
            get { return _isShare; }
            set { _isShare = value; }
        }

        [DataMember(Order = 10)]
        public int UrgentLevel
        {
            get { return _urgentLevel; }
            set { _urgentLevel = value; }
        }

        [DataMember(Order = 11)]
        public DateTime ReceiveAt
        {
            get { return _receiveAt; }
            set { _receiveAt = value; }
        }

        [DataMember(Order =12)]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }
        #endregion
     
    }
}
