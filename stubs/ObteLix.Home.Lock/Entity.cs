// Stands in for the entities of ObteLix.Home.Lock.dll, the door-lock device library: only the members
// SydeBex.Home uses. The library's tables are not known, so nothing here is stored anywhere.
namespace ObteLix.Home.Lock.Entity
{
    public class RequestLogEntity
    {
        public string Title { get; set; }

        public byte RequestType { get; set; }

        public string RequestContent { get; set; }

        public string ResponseContent { get; set; }

        public string IP { get; set; }

        public int CreateUserID { get; set; }
    }

    public class LockEntity
    {
        public string LockName { get; set; }
    }

    public class ControllerEntity
    {
        public string IPAddress { get; set; }

        public int Port { get; set; }
    }

    public class AlarmInfoEntity
    {
        public int IsAlarm { get; set; }

        public string InfoStatus0Name { get; set; }

        public string InfoStatus1Name { get; set; }
    }

    public class AlarmHistoryEntity
    {
        public long TFCardID { get; set; }

        public int InfoType { get; set; }

        public int InfoLevel { get; set; }

        public int InfoStatus { get; set; }

        public int IsAlarm { get; set; }

        public string CreateDate { get; set; }

        public int CreateUserID { get; set; }

        public int IsGPRS { get; set; }
    }
}
