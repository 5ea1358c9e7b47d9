using System;
using System.Runtime.Serialization;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 流程草稿
    /// </summary>
    [DataContract]
    public class NSBPMTaskDraftEntity : NSEntityBase
    {
        /// <summary>
        /// 草稿编号
        /// </summary>
        [DataMember(Name = "DraftID", Order = 1)]
        public string DraftID { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        [DataMember(Name = "ProcessName", Order = 2)]
        public string ProcessName { get; set; }


        /// <summary>
        /// 草稿创建时间
        /// </summary>
        [DataMember(Name = "CreateDate", Order = 3)]
        public DateTime CreateDate { get; set; }


        /// <summary>
        /// 草稿修改时间
        /// </summary>
        [DataMember(Name = "ModifyDate", Order = 4)]
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// BPM流程定义最新版本
        /// </summary>
        [DataMember(Name = "BpmVersion", Order = 5)]
        public string BpmVersion { get; set; }

    }
}
