// Stands in for ObteLix.Home.Lock.Dao.LockAPI of ObteLix.Home.Lock.dll, the door-lock device library: only
// the members SydeBex.Home calls. No lock terminal is reachable from here, so every call answers so:
// a failing ReturnCode, empty tables and text, 0.
using System.Data;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Dao
{
    public class LockAPI
    {
        public ReturnCode UpdateLockStatus(long TFCardID, string DoorLockStatus, string DoorLockValidStatus, int IsGPRS, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode InsertLockStatusPush(long TFCardID, int ContentType, int AlarmInfoType, string Content, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode HomeAddAnalogHistory(long TFCardID, int InfoType, int AnalogType, double AnalogValue, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode AddLocalUser(long TFCardID, int LockLocalUserID, int MemberID, int PermissionID, int UserStatus, string ValidEndDate, int DynamicKeyType, string DynamicKeyValue, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode DeleteLocalUser(long TFCardID, int LockLocalUserID, int MemberID, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode AddLockOpenUser(long TFCardID, int MemberID, int LockLocalUserID, int OpenType, string OpenTime, string DoorLockValidStatus,
            string DoorLockStatusBefore, string DoorLockStatusChange, string DoorLockStatusAfter, int IsGPRS, int UserID)
        {
            return NoDevice.Fail();
        }

        public string GetMemberName(int MemberID)
        {
            return "";
        }

        public string GetLockOpenTypeName(string OpenType)
        {
            return "";
        }

        public string GetHomeDoorLockActionContent(int OpenType, string DoorLockStatusBefore, string DoorLockStatusChange, string DoorLockStatusAfter)
        {
            return "";
        }

        public ReturnCode UpdateLockType(long TFCardID, string LockType)
        {
            return NoDevice.Fail();
        }

        public ReturnCode UpdateControllerType(long TFCardID, string ControllerType)
        {
            return NoDevice.Fail();
        }

        public DataTable HomeQueryLockInfoForBind(long TFCardID)
        {
            return new DataTable();
        }

        public ReturnCode UpdateLockBindInfo(long TFCardID, int IsBind)
        {
            return NoDevice.Fail();
        }

        public ReturnCode UnBindControllerAllLock(long ControllerTFCardID)
        {
            return NoDevice.Fail();
        }

        public int GetNeedBindLockCount(long ControllerTFCardID, int STActiveMax)
        {
            return 0;
        }

        public DataTable GetNeedBindLockList(long ControllerTFCardID, int STActiveMax)
        {
            return new DataTable();
        }
    }
}
