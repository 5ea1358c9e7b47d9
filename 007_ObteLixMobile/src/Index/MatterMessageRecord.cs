/*
 * Fills the work-reminder entry from SystemTimeMessage. Read sets the unread count and the first
 * unread reminder, and ReadCount refreshes only the count. ReadList loads every reminder, or every
 * unread one, filters them by keyword and cuts out the requested page in memory. It sets
 * _recordCount to the number that matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 工作提醒
    /// </summary>
    public class MatterMessageRecord : MatterRecord
    {
        public MatterMessageRecord()
            : base()
        {
            RecordType = EMatterRecordType.工作提醒;
        }

        /// <summary>
        /// 最新的未读提醒(System_TimeMessage)及未读数
        /// </summary>
        public override void Read()
        {
            SystemTimeMessage msg = new SystemTimeMessage();
            // The count comes from getNoReadCount and is cast to int.
            UnReadCount = (int)msg.getNoReadCount();
            // The condition text is appended to the reminder query. The first row returned is
            // taken as the newest unread reminder; with no rows, LastRecord is left unchanged.
            DataTable dt = msg.findIMessage(" and isnull(A.IsRead,0)=0");
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The reminder text becomes the title, and the content is left empty.
                LastRecord = new RecordEntity(PublicFuction.CNullToInt64(dr["MessageID"]), PublicFuction.CNullToStr(dr["Content"]), "",
                    PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDateTime"]));
            }
        }

        /// <summary>
        /// 未读提醒数
        /// </summary>
        public override void ReadCount()
        {
            UnReadCount = (int)new SystemTimeMessage().getNoReadCount();
        }

        /// <summary>
        /// 提醒一页(CurrentPage 从 1 起，PageSize 不大于 0 时为 10)：isRead 为 0 时只要未读的，Keyword 为内容所含
        /// </summary>
        public void ReadList(int PageSize, int CurrentPage, string Keyword, int isRead)
        {
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage = Math.Max(CurrentPage - 1, 0);
            // Filtering by keyword and paging are both done here, after all matching rows are
            // loaded. An isRead of 0 adds the unread condition; any other value adds nothing.
            DataTable dt = new SystemTimeMessage().findIMessage(isRead == 0 ? " and isnull(A.IsRead,0)=0" : "");
            List<RecordEntity> all = new List<RecordEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                string content = PublicFuction.CNullToStr(dr["Content"]);
                // An empty Keyword keeps every row. Otherwise the match is a case-sensitive
                // IndexOf search in the content.
                if (string.IsNullOrEmpty(Keyword) || content.IndexOf(Keyword) > -1)
                {
                    RecordEntity item = new RecordEntity(PublicFuction.CNullToInt64(dr["MessageID"]), content, "",
                        PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDateTime"]));
                    item.IsRead = PublicFuction.CNullToInt(dr["IsRead"]);
                    all.Add(item);
                }
            }
            // The total is the number of rows left after keyword filtering, counted before paging.
            _recordCount = all.Count;
            // Example with 23 matches and PageSize 10: CurrentPage 3 becomes index 2, so the range
            // starts at 20 and takes min(10, 3) = 3 items. CurrentPage 5 starts at min(40, 23) =
            // 23 and takes max(0, −17) = 0, giving an empty page rather than an exception.
            RecordList = all.GetRange(Math.Min(CurrentPage * PageSize, all.Count), Math.Max(0, Math.Min(PageSize, all.Count - CurrentPage * PageSize)));
        }
    }
}
