/*
 * Holds one house status with its display name, colour and count.
 */
namespace SydeBex
{
    public class HouseStatusEntity
    {
        public string HouseStatus;
        public string HouseStatusName;
        public string RoomStatusColor;
        public int TotalNum;//某个状态下的总数
    }
}
