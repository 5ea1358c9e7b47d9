/*
 * Holds one call-center call-log record. It stores the call type and customer number, and
 * timestamps for the call leg (entry, transfer to an agent, hangup) and the agent leg (ring,
 * answer, hangup). It also holds the recording file path, a state marking how the call was placed,
 * two agent-number fields, a satisfaction score, and fax and pre-order links. Properties are plain
 * wrappers, so durations must be worked out by callers from the timestamps.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.PropertyManagement.CallCenter
{
    public class TCallLogEntity : NSEntityBase
    {
        //序号
        private long iCl_ID;
        /// <summary>
        /// A long, unlike the int ids elsewhere in this class.
        /// </summary>
        public long Cl_ID
        {
            get { return iCl_ID; }
            set { iCl_ID = value; }
        }

        //呼叫类型
        private int iCl_Type;
        public int Cl_Type
        {
            get { return iCl_Type; }
            set { iCl_Type = value; }
        }

        //客户电话号码
        private string iCl_PhoneNum;
        public string Cl_PhoneNum
        {
            get { return iCl_PhoneNum; }
            set { iCl_PhoneNum = value; }
        }

        //来话进入IVR开始播放录音的时间或去话摘机时间
        private DateTime iCl_CallTime;
        /// <summary>
        /// The timestamps are independent DateTimes; nothing orders them, and any that are unset
        /// read as DateTime.MinValue.
        /// </summary>
        public DateTime Cl_CallTime
        {
            get { return iCl_CallTime; }
            set { iCl_CallTime = value; }
        }

        //呼入转接给坐席开始振铃时间以及呼出分配给坐席的开始时间
        private DateTime dCl_ChangeTime;
        public DateTime Cl_ChangeTime
        {
            get { return dCl_ChangeTime; }
            set { dCl_ChangeTime = value; }
        }

        //呼入客户挂机时间或者呼出电话挂机时间
        private DateTime iCl_HangupTime;
        public DateTime Cl_HangupTime
        {
            get { return iCl_HangupTime; }
            set { iCl_HangupTime = value; }
        }

        //来话开始转接给坐席话务员振铃的时间以及去话摘机时间
        private DateTime iClD_CallTime;
        public DateTime ClD_CallTime
        {
            get { return iClD_CallTime; }
            set { iClD_CallTime = value; }
        }

        //呼入坐席话务员摘机或去话呼叫客户接通摘机时间
        private DateTime idClD_AnswerTime;
        /// <summary>
        /// The agent's talk time is ClD_HangupTime minus ClD_AnswerTime; for example, an answer at
        /// time t and a hangup at t plus 180 seconds give 180 seconds.
        /// </summary>
        public DateTime ClD_AnswerTime
        {
            get { return idClD_AnswerTime; }
            set { idClD_AnswerTime = value; }
        }

        //呼入坐席话务员挂机或去话呼叫客户挂机时间
        private DateTime iClD_HangupTime;
        public DateTime ClD_HangupTime
        {
            get { return iClD_HangupTime; }
            set { iClD_HangupTime = value; }
        }

        //上传的录音文件名称（绝对路径）
        private string istrCl_FileName;
        /// <summary>
        /// Stored as given; the path is not checked or opened here.
        /// </summary>
        public string Cl_FileName
        {
            get { return istrCl_FileName; }
            set { istrCl_FileName = value; }
        }

        //用于CRM系统是否拨号唯一标识（系统回写）1:表示CRM拨出 0：表示非开放平台CRM软拨出；-1：表示呼入
        private int iCl_State;
        /// <summary>
        /// Any int is accepted; nothing limits it to the three values in the field comment.
        /// </summary>
        public int Cl_State
        {
            get { return iCl_State; }
            set { iCl_State = value; }
        }

        //呼入接续的坐席话务员工号
        private int iCl_AgentId;
        /// <summary>
        /// An int agent number, kept apart from the string Cl_AgentNo below; setting one does not
        /// update the other.
        /// </summary>
        public int Cl_AgentId
        {
            get { return iCl_AgentId; }
            set { iCl_AgentId = value; }
        }

        //用户评价
        private int iCl_Satisfy;
        public int Cl_Satisfy
        {
            get { return iCl_Satisfy; }
            set { iCl_Satisfy = value; }
        }

        //传真编号
        private int viCl_FaxId;
        public int Cl_FaxId
        {
            get { return viCl_FaxId; }
            set { viCl_FaxId = value; }
        }

        //与T_PRE_ORDERDATA表Pre_Seq_ID字段对应（标识在线服务）-1或页面序号 0：无
        private int iCl_PreId;
        /// <summary>
        /// Any int is accepted; nothing ties it to the listed meanings of -1, a page number or 0.
        /// </summary>
        public int Cl_PreId
        {
            get { return iCl_PreId; }
            set { iCl_PreId = value; }
        }

        //坐席工号 
        private string strCl_Agent;
        /// <summary>
        /// The property name differs from its field name, strCl_Agent, so a rename must touch both.
        /// </summary>
        public string Cl_AgentNo
        {
            get { return strCl_Agent; }
            set { strCl_Agent = value; }
        }
    }
}
