/*
 * Describes one consultant's attendance and online status for a mobile view. It combines identity
 * fields with a date, a sign-in flag and sign-in date, and an online duration with its display
 * title. Every property is a plain field wrapper, so the dates stay as strings and nothing links
 * the flag, the duration and the title to each other.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 置业顾问在线详情实体
    /// </summary>
    public class MobileOnlineDetailEntity : NSEntityBase
    {
        private long userID;
        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string userName;
        /// <summary>
        /// 置业顾问姓名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string mobilePhone;
        /// <summary>
        /// 置业顾问手机
        /// </summary>
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }

        private string headPicUrl;
        /// <summary>
        /// 置业顾问头像
        /// </summary>
        public string HeadPicUrl
        {
            get { return headPicUrl; }
            set { headPicUrl = value; }
        }

        /// <summary>
        /// Kept as a string, so ordering or comparing these dates is textual, not by calendar.
        /// </summary>
        private string sumDate;
        /// <summary>
        /// 时间
        /// </summary>
        public string SumDate
        {
            get { return sumDate; }
            set { sumDate = value; }
        }

        /// <summary>
        /// An int flag with no range check, and it is not derived from SignDate.
        /// </summary>
        private int isSign;
        /// <summary>
        /// 是否签到
        /// </summary>
        public int IsSign
        {
            get { return isSign; }
            set { isSign = value; }
        }

        private string signDate;
        /// <summary>
        /// 签到日期
        /// </summary>
        public string SignDate
        {
            get { return signDate; }
            set { signDate = value; }
        }

        /// <summary>
        /// The unit is not fixed here, and OnlineTimeTitle is a separate string that is not rebuilt
        /// when this value changes.
        /// </summary>
        private int onlineTime;
        /// <summary>
        /// 在线时间
        /// </summary>
        public int OnlineTime
        {
            get { return onlineTime; }
            set { onlineTime = value; }
        }

        private string onlineTimeTitle;
        /// <summary>
        /// 在线列表显示标题
        /// </summary>
        public string OnlineTimeTitle
        {
            get { return onlineTimeTitle; }
            set { onlineTimeTitle = value; }
        }
    }
}
