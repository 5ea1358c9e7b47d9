/*
 * Loads received documents (我的收文) for the index through AdministrationLib's
 * Document.queryMyReceive, passing named parameters in a Hashtable. The total match count comes
 * from the ObteLix_Count column of the first returned row, not from the number of rows. Read fills
 * UnReadCount and LastRecord and falls back to any document when none are unread. ReadCount asks
 * Document for an unread count directly. The two ReadList overloads fill RecordList and
 * _recordCount with one page.
 */
using System;
using System.Collections.Generic;
using ObteLix.Mobile.Common;
using COSystemLib.Base;
using System.Collections;
using System.Data;
using COSystemLib.Ado;
using AdministrationLib.Document;

namespace ObteLix.Mobile.Index
{
    public class MatterDocumentRecord : MatterRecord
    {

        /// <summary>
        /// Setting RecordType here makes RecordTypeName report this kind; MatterRecord.Create also
        /// builds this class for 我的收文.
        /// </summary>
        public MatterDocumentRecord()
        {
            this.RecordType = ObteLix.Mobile.Common.Enums.EMatterRecordType.我的收文;

        }
        public override void Read()
        {
            Hashtable queryParam = new Hashtable();
            // Page size 1 at page 0 fetches only the first row, which is enough for LastRecord and
            // the total count.
            queryParam.Add("@PageSize", 1);
            queryParam.Add("@Page", 0);
            queryParam.Add("@IsRead", 0); //未阅读
            AdministrationLib.Document.Document d = new Document();
            DataTable dt = d.queryMyReceive(queryParam);
            //行数
            int recordCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            // With 7 unread documents, the single returned row carries ObteLix_Count 7, so
            // UnReadCount becomes 7.
            if (recordCount > 0)
            {
                this.UnReadCount = recordCount;
                DateTime ReceiveDate = PublicFuction.CNullToDate(dt.Rows[0]["SendDate"]);
                string Title = PublicFuction.CNullToStr(dt.Rows[0]["Title"]);
                string sender = PublicFuction.CNullToStr(dt.Rows[0]["SendUserName"]);
                long _id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);

                this.LastRecord = new RecordEntity(_id, Title, "", sender, ReceiveDate);
                this.LastRecord.DocCode = PublicFuction.CNullToStr(dt.Rows[0]["DocCode"]);
                this.LastRecord.ClassName = PublicFuction.CNullToStr(dt.Rows[0]["ClassName"]);
                this.LastRecord.SendOrg = PublicFuction.CNullToStr(dt.Rows[0]["SendOrg"]);
            }
            else
            {
                // When nothing is unread, the query is repeated without @IsRead, so LastRecord
                // still shows a document. UnReadCount is left as it was, which is 0 on a new
                // object.
                Hashtable queryParam1 = new Hashtable();
                queryParam1.Add("@PageSize", 1);
                queryParam1.Add("@Page", 0);
                DataTable dt1 = d.queryMyReceive(queryParam1);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    DateTime ReceiveDate = PublicFuction.CNullToDate(dt1.Rows[0]["SendDate"]);
                    string Title = PublicFuction.CNullToStr(dt1.Rows[0]["Title"]);
                    string sender = PublicFuction.CNullToStr(dt1.Rows[0]["SendUserName"]);
                    long _id = PublicFuction.CNullToInt64(dt1.Rows[0]["ID"]);

                    this.LastRecord = new RecordEntity(_id, Title, "", sender, ReceiveDate);
                    this.LastRecord.DocCode = PublicFuction.CNullToStr(dt1.Rows[0]["DocCode"]);
                    this.LastRecord.ClassName = PublicFuction.CNullToStr(dt1.Rows[0]["ClassName"]);
                    this.LastRecord.SendOrg = PublicFuction.CNullToStr(dt1.Rows[0]["SendOrg"]);
                }
                
            }
}

        /// <summary>
        /// Does not go through queryMyReceive; the count comes from
        /// Document.GetUnReadDocumentCount.
        /// </summary>
        public override void ReadCount()
        {

            AdministrationLib.Document.Document d = new Document();
            this.UnReadCount = d.GetUnReadDocumentCount();
        }



        /// <summary>
        /// CurrentPage arrives 1-based and is turned 0-based, clamping below at 0: 3 becomes 2, and
        /// 1, 0 or -4 become 0. A PageSize of 0 or less becomes 10.
        /// </summary>
        public void ReadList(int PageSize, int CurrentPage, string Keyword, int isRead)
        {
            this.RecordList = new List<RecordEntity>();
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            Hashtable queryParam = new Hashtable();
            if (!string.IsNullOrEmpty(Keyword))
            {
                queryParam.Add("@Title", Keyword);
            }
            // isRead 0 filters on unread documents. isRead 2 also passes a window from three
            // months ago up to now. Any other value, such as 1, adds no read filter. BeginDate is
            // passed as a date string while EndDate is a DateTime.
            if (isRead == 0)
            {
                queryParam.Add("@IsRead", isRead);
            }
            else if (isRead == 2)
            {
                queryParam.Add("@IsRead", isRead);
                queryParam.Add("@BeginDate", DateTimeExtend.ToDateString(DateTime.Now.AddMonths(-3)));
                queryParam.Add("@EndDate", DateTime.Now);
            }
            queryParam.Add("@PageSize", PageSize);
            queryParam.Add("@Page", CurrentPage);

            AdministrationLib.Document.Document d = new Document();
            DataTable dt = d.queryMyReceive(queryParam);
            //行数
            int recordCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            if (recordCount > 0)
            {
                // _recordCount is only set when there are matches, so an empty result leaves the
                // previous total while RecordList is still replaced with an empty list.
                this._recordCount = recordCount;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DateTime ResultDate = PublicFuction.CNullToDate(dt.Rows[i]["SendDate"]);
                    string Title = PublicFuction.CNullToStr(dt.Rows[i]["Title"]);
                    string sender =PublicFuction.CNullToStr(dt.Rows[i]["SendUserName"]);
                    // Tags are removed before entities are decoded, so a decoded "&lt;"-style text
                    // is not stripped as a tag.
                    string Content = CommonHelper.Escape2Html(CommonHelper.ParseHTMLTags(PublicFuction.CNullToStr(dt.Rows[i]["Content"])));
                    long _id = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                    RecordEntity item = new RecordEntity(_id, Title, Content, sender, ResultDate);
                    // IsRead is 1 when MyReadNum is positive, and 0 when it is zero, negative or
                    // null-converted.
                    int issRead = PublicFuction.CNullToInt(dt.Rows[i]["MyReadNum"]) > 0 ? 1 : 0;
                    item.IsRead = issRead;
                    this.RecordList.Add(item);
                }

                
            }
        }
        public void ReadList(int PageSize, int CurrentPage, string Keyword, int isRead, int ClassTypeID)
        {
            this.RecordList = new List<RecordEntity>();
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            Hashtable queryParam = new Hashtable();
            if (!string.IsNullOrEmpty(Keyword))
            {
                queryParam.Add("@Title", Keyword);
            }
            if (isRead == 0)
            {
                queryParam.Add("@IsRead", isRead);
            }
            else if (isRead == 2)
            {
                queryParam.Add("@IsRead", isRead);
                queryParam.Add("@BeginDate", DateTimeExtend.ToDateString(DateTime.Now.AddMonths(-3)));
                queryParam.Add("@EndDate", DateTime.Now);
            }
            queryParam.Add("@PageSize", PageSize);
            queryParam.Add("@Page", CurrentPage);
            queryParam.Add("@ClassTypeID", ClassTypeID);
            AdministrationLib.Document.Document d = new Document();
            DataTable dt = d.queryMyReceive(queryParam);
            //行数
            int recordCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            if (recordCount > 0)
            {
                this._recordCount = recordCount;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DateTime ResultDate = PublicFuction.CNullToDate(dt.Rows[i]["SendDate"]);
                    string Title = PublicFuction.CNullToStr(dt.Rows[i]["Title"]);
                    string sender = PublicFuction.CNullToStr(dt.Rows[i]["SendUserName"]);
                    string Content = CommonHelper.Escape2Html(CommonHelper.ParseHTMLTags(PublicFuction.CNullToStr(dt.Rows[i]["Content"])));
                    long _id = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                    RecordEntity item = new RecordEntity(_id, Title, Content, sender, ResultDate);
                    int issRead = PublicFuction.CNullToInt(dt.Rows[i]["MyReadNum"]) > 0 ? 1 : 0;
                    item.IsRead = issRead;
                    item.DocCode = PublicFuction.CNullToStr(dt.Rows[i]["DocCode"]);
                    item.ClassName = PublicFuction.CNullToStr(dt.Rows[i]["ClassName"]);
                    item.SendOrg = PublicFuction.CNullToStr(dt.Rows[i]["SendOrg"]);
                    this.RecordList.Add(item);
                }


            }
        }
    }
}
