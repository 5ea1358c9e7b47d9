/*
 * Describes a customer clue found near a location: its ID, name and phone, the project where the
 * customer currently lives, that project's coordinates, and a distance in meters.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class NearbyClueEntity : NSEntityBase
    {
        private long _clueid;
        private string _cluename;
        private string _mobilephone;
        private string _nowlivingprecinctdescript;
        /// <summary>
        /// The coordinates are a single string, not separate numbers, so nothing here parses or
        /// checks the longitude/latitude pair; the code that fills or reads it must do that.
        /// </summary>
        private string _nowlivinglnglat;
        /// <summary>
        /// Distance is only stored here; this class does not compute it from the coordinates.
        /// </summary>
        private double _distance;

        /// <summary>
        /// 客户线索ID
        /// </summary>
        public long ClueID { get { return _clueid; } set { _clueid = value; } }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string ClueName { get { return _cluename; } set { _cluename = value; } }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string MobilePhone { get { return _mobilephone; } set { _mobilephone = value; } }
        /// <summary>
        /// 现居项目
        /// </summary>
        public string NowLivingPrecinctDescript { get { return _nowlivingprecinctdescript; } set { _nowlivingprecinctdescript = value; } }
        /// <summary>
        /// 现居项目经纬度
        /// </summary>
        public string NowLivingPrecinctLngLat { get { return _nowlivinglnglat; } set { _nowlivinglnglat = value; } }
        /// <summary>
        /// 距离-米
        /// </summary>
        public double Distance { get { return _distance; } set { _distance = value; } }
    }
}
