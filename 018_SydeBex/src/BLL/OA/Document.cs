/*
 * Paging facade over AdministrationLib's Document. The caller sets the filter properties, then
 * GetPagingList picks either the sent query or the received query and wraps the resulting
 * DataTable in an NSList of DocumentE.
 */
using AdministrationLib.Document;
using SydeBex.Entity.OA;
using System.Data;

namespace SydeBex.BLL.OA
{
    public class Document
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

        private long _userID;
        public long UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        private string _isValid;
        public string IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        private string _classID;
        public string ClassID
        {
            get { return _classID; }
            set { _classID = value; }
        }

        private int _isMySend;
        public int IsMySend
        {
            get { return _isMySend; }
            set { _isMySend = value; }
        }

        public COSystemLib.Base.NSList<DocumentE> GetPagingList()
        {
            DataTable dt;
            // IsMySend 1 calls query with an empty string and passes none of the filter
            // properties; any other value queries received documents.
            if (IsMySend == 1)
            {
                dt = new AdministrationLib.Document.Document().query("");
            }
            else
            {
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                // ClassID and IsValid go into the hashtable only when non-empty, so an empty value
                // means no filter. Their keys carry no @ prefix, unlike "@Page".
                if (!string.IsNullOrEmpty(ClassID))
                {
                    ht.Add("ClassID", ClassID);
                }
                if (!string.IsNullOrEmpty(IsValid))
                {
                    ht.Add("IsValid", IsValid);
                }
                ht.Add("@Page", PageIndex);
                dt = new AdministrationLib.Document.Document().queryMyReceive(ht);
            }

            return new COSystemLib.Base.NSList<DocumentE>(dt);
        }

        public COSystemLib.Base.ReturnCode ReadAll()
        {
            // Delegates directly; no property of this instance is passed in.
            return new AdministrationLib.Document.Document().ReadAll();
        }
    }
}
