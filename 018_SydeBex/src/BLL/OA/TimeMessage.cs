/*
 * Reads the signed-in user's timed messages for display and marks them as woken. GetPagingList
 * filters by read state, fetches every matching row through SystemTimeMessage.findIMessage, then
 * keeps one page of it. GetLastTimeMessage returns the first row at or after LastGetTime. Both
 * pass each message through ReBuildLoaction, which turns javascript call links into plain relative
 * paths. CreateWechatMessage runs the WeChat push procedure and then puts an encrypted session
 * value for each account into that account's push titles.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Data;
using SydeBex.Entity.OA;
using Obtelix.Interface;

namespace SydeBex.BLL.OA
{
    public class TimeMessage
    {
        private int _pageIndex = 0;        //默认获得第一页数据

        private int _pageSize;

        private long _userId = 0;        //默认获得账号为UserID的数据

        private DateTime _lastGetTime;   //默认获得最后一次获取数据的时间

        private long _messageID = 0;        //默认为0

        /// <summary>
        /// Left unset, the field is 0, so GetPagingList returns only unread messages; -1 must be
        /// set to get all of them.
        /// </summary>
        private int _isRead;       //-1表示全部，0表示未读，1表示已读

        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
            }
        }
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }
        public long UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }
        public DateTime LastGetTime
        {
            get
            {
                return _lastGetTime;
            }
            set
            {
                _lastGetTime = value;
            }
        }
        public long MessageID
        {
            get
            {
                return _messageID;
            }
            set
            {
                _messageID = value;
            }
        }
        public int IsRead
        {
            get
            {
                return _isRead;
            }
            set
            {
                _isRead = value;
            }
        }
        public NSList<TimeMessageE> GetPagingList()
        {
            //首先按需求获取符合条件的全部数据集，需单独写SQL查询
            string condition = "";
            if (IsRead != -1)  // .已读消息/未读消息
            {
                condition += " and IsRead=" + IsRead;
            }
            ////获取全部的用户消息
            DataTable dt = new SystemTimeMessage().findIMessage(condition);
            //第二步是按页获取数据
            int startIndex, endIndex;
            // PageIndex is zero-based and the bounds are 1-based and inclusive. Example: PageSize
            // 10 and PageIndex 2 give rows 21 to 30.
            startIndex = PageSize * PageIndex + 1;
            endIndex = (PageIndex + 1) * PageSize;
            //使用指定了泛型的sl类，需要自定义返回的数据集类，与原来不同
            NSList<TimeMessageE> sl = new NSList<TimeMessageE>(dt, startIndex, endIndex);
            foreach (TimeMessageE tempmm in sl)
            {
                ReBuildLoaction(tempmm);
            }
            return sl;
        }

       
        /// <summary>
        /// Empties a null Location or one starting with javascript:void(0). For the four listed
        /// javascript prefixes, matched case-insensitively, it keeps the text from the first '/' up
        /// to "');void(0);", or else up to "');". Example:
        /// "javascript:window.open('/a/b.aspx?id=1');void(0);" becomes "/a/b.aspx?id=1". Any other
        /// value is left unchanged.
        /// </summary>
        private void ReBuildLoaction(TimeMessageE t)
        {
            //如果原来的location是javascript，那么将其转换为新的地址
            if (t.Location == null || t.Location.ToLower().StartsWith("javascript:void(0)"))
            {
                t.Location = "";
            }
            else if (t.Location.ToLower().StartsWith("javascript:top.actionperform") || t.Location.ToLower().StartsWith("javascript:top.processthirdmenu") || t.Location.ToLower().StartsWith("javascript:top.serviceopen") || t.Location.ToLower().StartsWith("javascript:window.open"))
            {
                int beginIndex = t.Location.IndexOf('/');
                int endIndex = t.Location.IndexOf("');void(0);");
                if (endIndex < 0)
                {
                    endIndex = t.Location.IndexOf("');");
                }
                // If neither end marker is found, endIndex is -1, and the check leaves Location
                // unchanged; it also does so when no '/' comes before the end marker.
                if (beginIndex >= 0 && beginIndex < endIndex)
                {
                    t.Location = t.Location.Substring(beginIndex, endIndex - beginIndex);
                }
            }
        }

        /// <summary>
        /// 获得自LastGetTime之后的第一条消息，不受是否已读限制
        /// </summary>
        /// <returns></returns>
        internal TimeMessageE GetLastTimeMessage()
        {
            //获取自某个时间开始的自己收到的数据集
            DataTable dt = new SystemTimeMessage().findIMessage(" and A.WakeDateTime>='" + this.LastGetTime.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            // Returns null when nothing matches. Otherwise only the first row, in findIMessage's
            // order, is used.
            TimeMessageE tme = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                tme = new TimeMessageE();
                tme.FillPropertyValueAuto(dt.Rows[0], tme);
                ReBuildLoaction(tme);
            }
            return tme;
        }
        /// <summary>
        /// 设置当前消息为已经唤醒
        /// </summary>
        /// <returns></returns>
        public ReturnCode SetWake()
        {
            return new SystemTimeMessage().SetWake(this.MessageID);
        }

        public ReturnCode SetAllWake()
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            SystemTimeMessage stm = new SystemTimeMessage();
            // Uses the signed-in user's UserID, not the UserId property, and returns the result of
            // ReadAllWakeMessage.
            rc = stm.ReadAllWakeMessage(COSystemLib.Ado.SystemUsers.UserID);
            return rc;
        }

        public void CreateWechatMessage()
        {
            DataTable dt = new DataTable();
            string strcmd = "Select CompanyID From System_Company ";
            DataSource.Query(strcmd, null, dt);

            strcmd = string.Empty;

            // Runs only when System_Company has at least one row.
            if (dt != null && dt.Rows.Count > 0)
            {
                int CompanyID = PublicFuction.CNullToInt(dt.Rows[0]["CompanyID"]);

                DataTable udt = new DataTable();

                string UpdateSession = "Proc_InsertPushMessageForWechat_Timing";

                DataSource.RunProc(UpdateSession, null, udt);


                string Account = string.Empty;

                // For each account the procedure returns, one UPDATE is added that replaces the
                // literal "{0}" in that account's System_WechatMsgPush titles with "session="
                // followed by the account encrypted by OADes.EncryStrHex. Each account value is
                // passed through CStrToSqlStr before it goes into the WHERE clause.
                foreach (DataRow ro in udt.Rows)
                {
                    Account = PublicFuction.CNullToStr(ro["Account"]);
                    strcmd += "Update System_WechatMsgPush Set Title= ";
                    strcmd += "Replace(Title,'{0}','session=" + new OADes().EncryStrHex(Account) + "') Where Account = '" + PublicFuction.CStrToSqlStr(Account) + "';\r\n";
                }

                // All statements are sent in one batch, joined by ";\r\n"; when the procedure
                // returns no rows, nothing is sent.
                if (!string.IsNullOrEmpty(strcmd))
                    DataSource.Query(strcmd, null, dt);
            }


        }

    }
}
