/*
 * Mailbox queries for the OA client. Each list method packs paging values and one filter into a
 * Hashtable for AdministrationLib's Mail, then copies the total from the ObteLix_Count column of
 * the first result row into RecodeCount. Read, ReadAll and Delete act on one message or on all of
 * them, and EmailID must be set before calling Read or Delete.
 */
using System;
using AdministrationLib.Mail;
using COSystemLib.Base;
using SydeBex.Entity.OA;
using System.Data;

namespace SydeBex.BLL.OA
{
    public class Email
    {
        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private long _emailID;
        public long EmailID
        {
            get { return _emailID; }
            set { _emailID = value; }
        }

        private int _isRead;
        public int IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }

        public COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE> OAEmailGetInboxList()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("@PageSize", PageSize);
            ht.Add("@Page", PageIndex);
            // -1 means no read-state filter; any other value is passed through as @IsRead.
            if (IsRead != -1)
            {
                ht.Add("@IsRead", IsRead);
            }

            DataTable dt = new Mail().Query(ht);
            // The total is taken from row 0's ObteLix_Count column; an empty page yields 0 instead
            // of indexing a missing row.
            int recodeCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            return new COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE>(dt) { RecodeCount = recodeCount };
        }
        internal COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE> OAEmailGetOutboxList()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("@PageSize", PageSize);
            ht.Add("@Page", PageIndex);
            // Sent mail goes through SendSearch with @Status 1 rather than through Query.
            ht.Add("@Status", 1);
            DataTable dt = new Mail().SendSearch(ht);
            int recodeCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            return new COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE>(dt) { RecodeCount = recodeCount };
        }

        internal COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE> OAEmailGetDeletedList()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("@PageSize", PageSize);
            ht.Add("@Page", PageIndex);
            // Deleted mail reuses Query with the filter switched to @IsDel 1 and @IsRead left out.
            ht.Add("@IsDel", 1);
            DataTable dt = new Mail().Query(ht);
            int recodeCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            return new COSystemLib.Base.NSList<SydeBex.Entity.OA.EmailE>(dt) { RecodeCount = recodeCount };
        }

        public int GetInboxUnReadCount()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // Only the count is wanted, so the page size is fixed at 1; @IsRead 0 restricts the
            // count to unread mail, and QueryForCount supplies it.
            ht.Add("@PageSize", 1);
            ht.Add("@Page", PageIndex);
            ht.Add("@IsRead", 0);

            DataTable dt = new Mail().QueryForCount(ht);
            int recodeCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;

            return recodeCount;
        }

        public COSystemLib.Base.ReturnCode Read()
        {
            ReturnCode tempcode = new ReturnCode();
            DataTable dt = new Mail().Read(EmailID);
            // An empty result from Read is taken as no access to that message and returns code -1;
            // any row gives code 100 with no Summary.
            if (dt.Rows.Count < 1)
            {
                tempcode.Code = -1;
                tempcode.Summary = "您没有权限查看该邮件！";
            }
            else
            {
                tempcode.Code = 100;
            }

            return tempcode;
        }

        public COSystemLib.Base.ReturnCode ReadAll()
        {
            return new Mail().ReadAll();
        }

        public COSystemLib.Base.ReturnCode Delete()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // The key is plain "ID", without the @ prefix that the query methods use.
            ht.Add("ID", EmailID);

            return new Mail().Del(ht);
        }
    }
}
