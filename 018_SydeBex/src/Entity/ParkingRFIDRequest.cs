/*
 * Holds query parameters for parking RFID data: an ID string, a keyword, a precinct ID, an
 * IsRelated filter and paging values, each stored as given.
 */
namespace SydeBex.Entity
{
    public class ParkingRFIDRequest
    {
        /// <summary>
        /// IDs is a single string; if it holds several IDs, joining and splitting them happens
        /// outside this class.
        /// </summary>
        private string _IDs;
        private string _Keyword;
        private long _PrecinctID;
        private int _IsRelated;
        private int _PageIndex;
        private int _PageSize;

        public string IDs
        {
            get { return _IDs; }
            set { _IDs = value; }
        }

        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

		public int IsRelated
		{
			get { return _IsRelated; }
			set { _IsRelated = value; }
		}

		public int PageIndex
		{
			get { return _PageIndex; }
			set { _PageIndex = value; }
		}

		public int PageSize
		{
			get { return _PageSize; }
			set { _PageSize = value; }
		}
    }
}
