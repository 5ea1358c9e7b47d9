// Stands in for the enums of ObteLix.Home.Lock.dll, the door-lock device library. The members are named as
// SydeBex.Home names them; the device's byte values are not known, so each enum takes its values in the
// order declared here.
namespace ObteLix.Home.Lock.Entity.Enum
{
    public enum ErrCode
    {
        PTReturnResultExecuteFailed,
        PTReturnResultNoCommand,
        PTReturnResultParams,
        PTReturnResultNoRecord,
        PTReturnResultNoTerminal,
        PTReturnResultNoType,
        PTReturnResultNoUpdate,
        PTReturnResultOverdue,
        PTReturnResultFailed,
        PTReturnResultOpened
    }

    public enum CommonCommecdType
    {
        CommonStatusQuery,
        CommonBind
    }

    public enum TerminalType
    {
        TerminalDoorLock,
        TerminalController
    }

    public enum RequestLogRequestType
    {
        RequestLogRequestTypeTerminalRequest,
        RequestLogRequestTypeServerRequest
    }

    public enum RelationStatus
    {
        IsNotAtt,
        IsAtt
    }
}
