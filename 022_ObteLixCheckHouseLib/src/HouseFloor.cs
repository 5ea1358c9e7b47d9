/*
 * Carries one floor-plan result from CCHouseFloor: the house id, the file URL and the file size as
 * stored in the file table. All three properties wrap private fields, so an unloaded instance has
 * houseId 0, a null url and fileSize 0.
 */
namespace ObteLix.CheckHouseLib
{
    public class HouseFloor
    {
        private long _houseId;
        private string _url;
        private int _fileSize;

        public long houseId
        {
            get
            {
                return _houseId;
            }
            set
            {
                _houseId = value;
            }
        }

        public string url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        public int fileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }
    }
}
