// Stands in for ObteLix.Home.Lock.Dao.LockAPI of ObteLix.Home.Lock.dll, the door-lock device library: only
// the members SydeBex.Home and SydeBex.BLL.Lock.LockBll call. No lock terminal is reachable from here, so every
// call answers so: a failing ReturnCode, empty tables and text, 0, false; an action whose result the caller
// does not read throws, as the library does when it fails.
using System;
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

        public DataTable HomeAppLogin(string MobilePhone, string PassWord)
        {
            return new DataTable();
        }

        public DataTable HomeAppRegister(string MobilePhone, string PassWord)
        {
            return new DataTable();
        }

        public void HomeAppModifyPassword(string MobilePhone, string PassWord, string NewPassWord)
        {
            throw new Exception(NoDevice.Summary);
        }

        public void HomeAddFamily(string MainMemberMobilePhone, string MobilePhone, string MemberName, string IDType, string IDNumber, byte Gender, string Relation, byte IsCanOpenDoorLock, byte OperationType)
        {
            throw new Exception(NoDevice.Summary);
        }

        public DataTable HomeQueryFamily(string MainMemberMobilePhone, long TFCardID, byte IsBindMember)
        {
            return new DataTable();
        }

        public DataTable HomeModifyUserInfo(string MobilePhone, string MemberName, string IDType, string IDNumber, byte Gender, string Relation)
        {
            return new DataTable();
        }

        public DataTable HomeQueryUserInfo(string MobilePhone)
        {
            return new DataTable();
        }

        public void HomeAddCertInfo(string MobilePhone, string AppCertificate, string AppPublicKey)
        {
            throw new Exception(NoDevice.Summary);
        }

        public DataTable HomeQueryLockInfo(string MobilePhone)
        {
            return new DataTable();
        }

        public DataTable HomeQueryLockStatusInfo(string MobilePhone, long TFCardID, byte StatusType, int PageIndex, int PageSize)
        {
            return new DataTable();
        }

        public DataTable HomeQueryLockAlarmHistory(string MobilePhone, long TFCardID, int PageIndex, int PageSize)
        {
            return new DataTable();
        }

        public bool JudgeQueryIsInTime(long TFCardID, int CommandType)
        {
            return false;
        }

        public bool JudgeCommandIsInTime(long TFCardID, int CommandType)
        {
            return false;
        }

        public DataTable HomeQueryLockCurStatus(string MobilePhone, long TFCardID)
        {
            return new DataTable();
        }

        public ReturnCode UpdateLockStatus(long TFCardID, string DoorLockStatus, string DoorLockValidStatus, string DoorLockStatus1, string DoorLockValidStatus1,
            string DoorLockStatus2, string DoorLockValidStatus2, byte AnalogValid1, double AnalogValue1, byte AnalogValid2, double AnalogValue2,
            byte AnalogValid3, double AnalogValue3, byte AnalogValid4, double AnalogValue4, int UserID)
        {
            return NoDevice.Fail();
        }

        public ReturnCode UpdateLastOpenTime(long TFCardID)
        {
            return NoDevice.Fail();
        }

        public void HomeModifyLockInfo(string MobilePhone, long TFCardID, string LockName)
        {
            throw new Exception(NoDevice.Summary);
        }

        public void HomeDeleteFamily(string MainMemberMobilePhone, string MobilePhone)
        {
            throw new Exception(NoDevice.Summary);
        }

        public DataSet HomeQueryLockLocalUser(string MainMemberMobilePhone, long TFCardID, byte IsBindMember)
        {
            return new DataSet();
        }

        public void HomeBindLockLocalUser(string MainMemberMobilePhone, string MobilePhone, long TFCardID, long LockLocalUserID, byte OperationType, int UserID)
        {
            throw new Exception(NoDevice.Summary);
        }

        public DataSet HomeQueryIsPushList(string MobilePhone, long TFCardID, byte PushType)
        {
            return new DataSet();
        }

        public void HomeSetIsPush(string MobilePhone, long TFCardID, byte PushType, int PushInfoNo, byte IsPush, int UserID)
        {
            throw new Exception(NoDevice.Summary);
        }

        public DataTable HomeQueryLockOpenHistory(string MobilePhone, long TFCardID, int PageIndex, int PageSize)
        {
            return new DataTable();
        }

        public void GetVerifyCode(string MobilePhone)
        {
            throw new Exception(NoDevice.Summary);
        }

        public void HomeResetPassword(string MobilePhone, string VerificationCode, string PassWord)
        {
            throw new Exception(NoDevice.Summary);
        }

        public void HomeAddLockErrorReport(string MobilePhone, string LockErrorContent)
        {
            throw new Exception(NoDevice.Summary);
        }
    }
}
