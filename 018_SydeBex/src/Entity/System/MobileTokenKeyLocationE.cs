/*
 * Holds one location report keyed by a UserIDMac string. It keeps altitude, latitude and
 * longitude, a free-text address, its province, city, city code, district, street and street
 * number parts, and a time string. Properties are plain storage with no range checks or
 * conversions.
 */
namespace SydeBex.Entity.System
{
    public class MobileTokenKeyLocationE
    {
        private long _iD;

        public long ID
        {
            get { return _iD; }
            set { _iD = value; }
        }

        private string _userIDMac;

        public string UserIDMac
        {
            get { return _userIDMac; }
            set { _userIDMac = value; }
        }

        /// <summary>
        /// A float, while latitude and longitude are double, so it keeps about seven significant
        /// digits against their fifteen or so.
        /// </summary>
        private float _altitude;

        public float Altitude
        {
            get { return _altitude; }
            set { _altitude = value; }
        }

        /// <summary>
        /// No range check, so values outside -90 to 90 latitude or -180 to 180 longitude are stored
        /// as given; 0 is also the unset default for both coordinates.
        /// </summary>
        private double _latitude;

        public double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        private double _longitude;

        public double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }

        private string _addrStr;

        public string AddrStr
        {
            get { return _addrStr; }
            set { _addrStr = value; }
        }

        private string _province;

        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }

        private string _city;

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        private string _cityCode;

        public string CityCode
        {
            get { return _cityCode; }
            set { _cityCode = value; }
        }

        private string _district;

        public string District
        {
            get { return _district; }
            set { _district = value; }
        }

        private string _street;

        public string Street
        {
            get { return _street; }
            set { _street = value; }
        }

        private string _streetNumber;

        public string StreetNumber
        {
            get { return _streetNumber; }
            set { _streetNumber = value; }
        }

        /// <summary>
        /// Text, not DateTime, so no parsing or time-zone handling happens here.
        /// </summary>
        private string _time;

        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }


    }
}
