// Stands in for the data classes of ObteLix.Home.Lock.dll, the door-lock device library: only the members
// SydeBex.Home and SydeBex.BLL.Lock.LockBll call. The library's tables are not known and no lock device or terminal is reachable from
// here, so these keep nothing and find nothing: empty lists and tables, 0, empty text, and a ReturnCode
// that fails saying so.
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;

namespace ObteLix.Home.Lock.Dao
{
    internal static class NoDevice
    {
        public const string Summary = "No lock device or terminal is reachable (the door-lock device library is not installed)";

        public static ReturnCode Fail()
        {
            return new ReturnCode(-100, Summary);
        }
    }

    public class FamilyMemberDao
    {
        public long GetMemberID(string MobilePhone)
        {
            return 0;
        }
    }

    public class ReqNumDao
    {
        public ReturnCode InsertReqNum(long TFCardID, int ReqNum)
        {
            return NoDevice.Fail();
        }

        public int GetCurrReqNum(long TFCardID)
        {
            return 0;
        }

        public int GetNextReqNum(long TFCardID)
        {
            return 0;
        }
    }

    public class RequestLogDao
    {
        public ReturnCode Add(RequestLogEntity entity)
        {
            return NoDevice.Fail();
        }
    }

    public class LockDao
    {
        public List<LockEntity> GetLockInfo(long TFCardID)
        {
            return new List<LockEntity>();
        }

        public string GetURLbyLockTFCardID(long TFCardID)
        {
            return "";
        }

        public string GetURLbyControllerTFCardID(long TFCardID)
        {
            return "";
        }
    }

    public class ControllerDao
    {
        public List<ControllerEntity> GetControllerInfo(long TFCardID)
        {
            return new List<ControllerEntity>();
        }

        public ReturnCode UpdateIp(long TFCardID, string IPAddress, int Port)
        {
            return NoDevice.Fail();
        }
    }

    public class AlarmInfoDao
    {
        public List<AlarmInfoEntity> GetAlarmInfo(int InfoType)
        {
            return new List<AlarmInfoEntity>();
        }

        public ReturnCode AddAlarmHistory(AlarmHistoryEntity entity)
        {
            return NoDevice.Fail();
        }
    }
}
