/*
 * Holds one sales consultant's profile, project and anniversary data for care reminders. Each
 * public property reads and writes its own private field with no validation or derived logic, so
 * every value is exactly what the caller last assigned.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 置业顾问信息实体(关怀)
    /// </summary>
    public class CareConsultantEntity : NSEntityBase
    {
        /// <summary>
        /// Defaults to 0 until set; the class never checks that it refers to an existing
        /// consultant.
        /// </summary>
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

        private long precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        private string precinctName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
        
        private string mobilePhone;
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }

        private string headPicUrl;
        /// <summary>
        /// 头像地址
        /// </summary>
        public string HeadPicUrl
        {
            get { return headPicUrl; }
            set { headPicUrl = value; }
        }
        
        /// <summary>
        /// DateTime is a struct, so an unset birthday reads as DateTime.MinValue rather than null,
        /// and a reader cannot tell an unknown date from a real one without a separate check.
        /// </summary>
        private DateTime birthday;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }

        private DateTime workdate;
        /// <summary>
        /// 入职日期
        /// </summary>
        public DateTime Workdate
        {
            get { return workdate; }
            set { workdate = value; }
        }

        /// <summary>
        /// Stored as an int rather than a bool, and the setter accepts any integer. Nothing here
        /// computes it from Birthday, so it keeps whatever value was last assigned.
        /// </summary>
        private int isBirthday;
        /// <summary>
        /// 是否生日
        /// </summary>
        public int IsBirthday
        {
            get { return isBirthday; }
            set { isBirthday = value; }
        }

        private int isWorkDate;
        /// <summary>
        /// 是否入职周期
        /// </summary>
        public int IsWorkDate
        {
            get { return isWorkDate; }
            set { isWorkDate = value; }
        }


        /// <summary>
        /// Like WorkdateDiff, this count is stored, not calculated, so changing Birthday leaves it
        /// stale until it is set again.
        /// </summary>
        private int birthdayDiff;
        /// <summary>
        /// 生日相隔天数
        /// </summary>
        public int BirthdayDiff
        {
            get { return birthdayDiff; }
            set { birthdayDiff = value; }
        }

        private int workdateDiff;
        /// <summary>
        /// 入职相隔天数
        /// </summary>
        public int WorkdateDiff
        {
            get { return workdateDiff; }
            set { workdateDiff = value; }
        }

    }
}
