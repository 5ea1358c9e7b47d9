/*
 * Represents one push reminder message: its ID, a reminder type code with a derived label, and the
 * ID of the business record it refers to, held as a string. It also has three free-text
 * description slots, and it derives from NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class PushMessageEntity : NSEntityBase
    {
        private long _pushmsgid;
        private int _remindtypeid;
        private string _businessid;
        private string _descript1;
        private string _descript2;
        private string _descript3;

        /// <summary>
        /// 推送消息ID
        /// </summary>
        public long PushMsgID { get { return _pushmsgid; } set { _pushmsgid = value; } }
        /// <summary>
        /// 消息类型ID
        /// </summary>
        public int RemindTypeID { get { return _remindtypeid; } set { _remindtypeid = value; } }
        /// <summary>
        /// 消息类型名称
        /// </summary>
        public string RemindTypeName
        {
            get 
            {
                // RemindTypeName has no backing field and no setter; it is derived from
                // RemindTypeID on each get. Codes 1 to 5 map to fixed labels, and every other
                // value, such as a fresh instance's 0, returns an empty string. A new reminder
                // type needs a case here to get a label.
                switch (RemindTypeID)
                {
                    case 1:
                        return "30分钟追访";
                    case 2:
                        return "3天回访";
                    case 3:
                        return "7天回访";
                    case 4:
                        return "30天回访";
                    case 5:
                        return "客户完整度";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// 业务ID
        /// </summary>
        public string BusinessID { get { return _businessid; } set { _businessid = value; } }
        /// <summary>
        /// 描述1
        /// </summary>
        public string Descript1 { get { return _descript1; } set { _descript1 = value; } }
        /// <summary>
        /// 描述2
        /// </summary>
        public string Descript2 { get { return _descript2; } set { _descript2 = value; } }
        /// <summary>
        /// 描述3
        /// </summary>
        public string Descript3 { get { return _descript3; } set { _descript3 = value; } }
    }
}
