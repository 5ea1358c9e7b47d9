/*
 * Carries one parking row: its ID, the parking and ancestor names, an update date, a house name,
 * an IsRelated flag and a remark, each a plain stored property.
 */
namespace SydeBex.Entity
{
    public class ParkingRFIDEntity
    {
        private long _ID;
        private string _ParkingName;
        private string _AncestorName;
        /// <summary>
        /// UpdateDate is a string, not a DateTime, so its format is whatever the caller supplies,
        /// and no parsing happens here.
        /// </summary>
        private string _UpdateDate;
        private string _HouseName;
        private int _IsRelated;
        private string _Remark;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string ParkingName
        {
            get { return _ParkingName; }
            set { _ParkingName = value; }
        }

        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }

        public string UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

		public string HouseName
		{
			get { return _HouseName; }
			set { _HouseName = value; }
		}

		public int IsRelated
		{
			get { return _IsRelated; }
			set { _IsRelated = value; }
		}

		public string Remark
		{
			get { return _Remark; }
			set { _Remark = value; }
		}
    }
}
