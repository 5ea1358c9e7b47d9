/*
 * Pairs a numeric user ID with UserIDs, a single string; any splitting or parsing of that string
 * happens outside this class.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class MyFridendE_Add
    {
        private Int64 _userid;
        public Int64 UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }

        private String _useridlist;
        public String UserIDs
        {
            get { return _useridlist; }
            set { _useridlist = value; }
        }
    }
}
