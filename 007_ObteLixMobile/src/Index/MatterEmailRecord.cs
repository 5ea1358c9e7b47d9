/*
 * Fills the internal-mail entry of the matter list from the mail module. Read sets the unread
 * count and the newest mail, and ReadCount refreshes only the count. ReadList and ReadListOutBox
 * load one page of the inbox or of sent mail into RecordList. The two list methods share Page for
 * the paging and title parameters, and ReadRecords for mapping rows and taking the total from the
 * count column of the first row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 内部邮件
    /// </summary>
    public class MatterEmailRecord : MatterRecord
    {
        public MatterEmailRecord()
            : base()
        {
            // The constructor tags the entry with the internal-mail type, so it is told apart from
            // the other MatterRecord kinds.
            RecordType = EMatterRecordType.内部邮件;
        }

        /// <summary>
        /// 最新的未读邮件及未读数；没有未读时为最新的一封
        /// </summary>
        public override void Read()
        {
            AdministrationLib.Mail.Mail mail = new AdministrationLib.Mail.Mail();
            // Page 0 with size 1 fetches only the newest unread mail. The count column on that row
            // carries the total number of unread mails, which becomes UnReadCount.
            DataTable dt = mail.Query(new Hashtable { { "@PageSize", 1 }, { "@Page", 0 }, { "@IsRead", 0 } });
            if (dt.Rows.Count > 0)
            {
                UnReadCount = PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]);
            }
            else
            {
                // When nothing is unread, the query is repeated without the IsRead filter, so
                // LastRecord still shows the newest mail. UnReadCount is not written on this path.
                dt = mail.Query(new Hashtable { { "@PageSize", 1 }, { "@Page", 0 } });
            }
            // If the mailbox is empty as well, LastRecord keeps whatever value it had.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                LastRecord = new RecordEntity(PublicFuction.CNullToInt64(dr["ID"]), PublicFuction.CNullToStr(dr["Title"]), "",
                    PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDate"]));
                LastRecord.IsRead = PublicFuction.CNullToInt(dr["IsRead"]);
            }
        }

        /// <summary>
        /// 未读邮件数
        /// </summary>
        public override void ReadCount()
        {
            DataTable dt = new AdministrationLib.Mail.Mail().QueryForCount(new Hashtable { { "@IsRead", 0 } });
            // An empty result counts as zero unread.
            UnReadCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;
        }

        /// <summary>
        /// 收件箱一页(CurrentPage 从 1 起，PageSize 不大于 0 时为 10)：isRead 为 0 时只要未读的，Keyword 为标题所含
        /// </summary>
        public void ReadList(int PageSize, int CurrentPage, string Keyword, int isRead)
        {
            Hashtable h = Page(PageSize, CurrentPage, Keyword);
            // Only 0 adds the unread filter; any other isRead value returns read and unread mail
            // together.
            if (isRead == 0)
            {
                h.Add("@IsRead", 0);
            }
            ReadRecords(new AdministrationLib.Mail.Mail().Query(h));
        }

        /// <summary>
        /// 发件箱(已发送的)一页
        /// </summary>
        public void ReadListOutBox(int PageSize, int CurrentPage, string Keyword, int isRead)
        {
            Hashtable h = Page(PageSize, CurrentPage, Keyword);
            // Status 1 selects sent mail through SendSearch; the isRead argument plays no part in
            // this method.
            h.Add("@Status", 1);
            ReadRecords(new AdministrationLib.Mail.Mail().SendSearch(h));
        }

        private static Hashtable Page(int PageSize, int CurrentPage, string Keyword)
        {
            // Converts the 1-based page to the 0-based page the query takes. For example, PageSize
            // 0 and CurrentPage 3 give @PageSize 10 and @Page 2, and CurrentPage 0 or 1 both give
            // @Page 0.
            Hashtable h = new Hashtable { { "@PageSize", PageSize > 0 ? PageSize : 10 }, { "@Page", Math.Max(CurrentPage - 1, 0) } };
            if (!string.IsNullOrEmpty(Keyword))
            {
                h.Add("@Title", Keyword);
            }
            return h;
        }

        private void ReadRecords(DataTable dt)
        {
            // A new list on every call means rows from a previous page never remain. _recordCount
            // is only written when rows come back, so an empty result leaves it as it was.
            RecordList = new List<RecordEntity>();
            if (dt.Rows.Count > 0)
            {
                _recordCount = PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]);
            }
            foreach (DataRow dr in dt.Rows)
            {
                // The mail body is passed through ParseHTMLTags and then Escape2Html to form the
                // record's content.
                RecordEntity item = new RecordEntity(PublicFuction.CNullToInt64(dr["ID"]), PublicFuction.CNullToStr(dr["Title"]),
                    ObteLix.Mobile.Common.CommonHelper.Escape2Html(ObteLix.Mobile.Common.CommonHelper.ParseHTMLTags(PublicFuction.CNullToStr(dr["Content"]))),
                    PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDate"]));
                // The sent-mail result may have no IsRead column; in that case every row is marked
                // 1.
                item.IsRead = dt.Columns.Contains("IsRead") ? PublicFuction.CNullToInt(dr["IsRead"]) : 1;
                RecordList.Add(item);
            }
        }
    }
}
