/*
 * Holds the record of one step in a handling flow and the files attached to it, as plain settable
 * properties with no logic. ServiceFlowStepHistory carries the step's text data and a list of
 * StepFile objects. Every value passes through unchanged, and nothing here validates, parses or
 * fills it.
 */
using System.Collections.Generic;
using SydeBex.Entity.BaseObj;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 办件危墙处置下步骤列表
    /// </summary>
    public class ServiceFlowStepHistory:NSEntityBase
    {
        private string _StepID;                             // 步骤ID
        public string StepID
        {
            get { return _StepID; }
            set { _StepID = value; }
        }
        private string _StepName;                           // 步骤名称
        public string StepName
        {
            get { return _StepName; }
            set { _StepName = value; }
        }
        /// <summary>
        /// The finish time is kept as a string, so its format is whatever the caller writes;
        /// nothing here parses or orders it.
        /// </summary>
        private string _StepFinishTime;                        // 步骤完成时间
        public string StepFinishTime
        {
            get { return _StepFinishTime; }
            set { _StepFinishTime = value; }
        }
        private string _StepUserName;                       // 步骤办理人姓名
        public string StepUserName
        {
            get { return _StepUserName; }
            set { _StepUserName = value; }
        }
        private string _StepUserPhone;                      // 步骤办理人手机
        public string StepUserPhone
        {
            get { return _StepUserPhone; }
            set { _StepUserPhone = value; }
        }

        private string _StepContent;                        // 步骤内容
        public string StepContent
        {
            get { return _StepContent; }
            set { _StepContent = value; }
        }

        /// <summary>
        /// This single string and StepFileList below are stored independently, and setting one
        /// never updates the other.
        /// </summary>
        private string _StepFileID;                     // 步骤附件ID集合
        public string StepFileID
        {
            get { return _StepFileID; }
            set { _StepFileID = value; }
        }
        
        /// <summary>
        /// Stays null until a caller assigns a list, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<StepFile> _StepFileList;             // 步骤附件集合
        public List<StepFile> StepFileList
        {
            get { return _StepFileList; }
            set { _StepFileList = value; }
        }
    }

    /// <summary>
    /// Describes one attached file. Its four values are independent and set only by callers.
    /// </summary>
    public class StepFile {
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _Url;
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        /// <summary>
        /// The numeric ID and the string FileID below are separate values with no link kept between
        /// them; ID is 0 when unset.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _FileID;
        public string FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

    }
}
