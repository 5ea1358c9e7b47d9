/*
 * Holds only property bags with no logic. Each top-level message class pairs an M_Task with a
 * BoData object: the M_Task carries event, instance, task and action strings, and the BoData
 * property holds the process payload. A caller or serializer fills the outer message, then its
 * BoData, then the payload entity. Readers walk the same chain back out, for example
 * message.BoData.ygrz. No type shares state with another, no call order is enforced, and every
 * reference property stays null until it is assigned.
 */
using System;
using System.Threading.Tasks;
using HumanResourceLib.HumanInfo.BPM.Entity;
using HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo;
using HumanResourceLib.HumanInfo.HRM.Entity;

namespace SydeBex.Entity.HR.Hotent
{
    /// <summary>
    /// Acts only as a container for the nested types. An instance has no fields of its own, so
    /// callers refer to the types as HotentEntity.ClockInE, HotentEntity.M_Task and so on.
    /// </summary>
    public class HotentEntity
    {
        /// <summary>
        /// The body is empty, so constructing an instance sets up no state.
        /// </summary>
        public HotentEntity()
        { }
        /// <summary>
        /// Shared header used by all eleven message wrappers below. Its four string properties are
        /// independent and any of them may be null. Nothing here checks that instId and taskId
        /// belong to the same workflow instance.
        /// </summary>
        public class M_Task
        {

            private string _eventType;
            /// <summary>
            /// The property names stay in lower camel case as written. Any name-based serializer
            /// that maps these objects uses them as keys, so renaming one changes the shape it
            /// reads or writes.
            /// </summary>
            public string eventType
            {
                get { return _eventType; }
                set { _eventType = value; }
            }
            private string _instId;
            public string instId
            {
                get { return _instId; }
                set { _instId = value; }
            }
            private string _taskId;
            public string taskId
            {
                get { return _taskId; }
                set { _taskId = value; }
            }
            private string _actionName;
            public string actionName
            {
                get { return _actionName; }
                set { _actionName = value; }
            }
        }
        #region 打卡信息
        /// <summary>
        /// Top level of the clock-in message. Task and BoData both start null, and a reader that
        /// goes through BoData before it is set gets a NullReferenceException.
        /// </summary>
        public class ClockInE
        {

            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_ClockIn _BoData;
            public M_BoData_ClockIn BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// Adds one level of nesting between the message and the clock-in entity. Its only
        /// property, bzmxygbkd, is where the ClockInEntity sits.
        /// </summary>
        public class M_BoData_ClockIn
        {
            private ClockInEntity _bzmxygbkd;
            public ClockInEntity bzmxygbkd
            {
                get { return _bzmxygbkd; }
                set { _bzmxygbkd = value; }
            }
        }


        /// <summary>
        /// Record with workflow bookkeeping, the user, audit fields and a detail array. It has the
        /// same scalar fields as WorkCheckEntity, with InType placed earlier. A change meant for
        /// both records has to be made in both classes.
        /// </summary>
        public class ClockInEntity
        {
            private string _BPMType;
            public string BPMType
            {
                get { return _BPMType; }
                set { _BPMType = value; }
            }
            private string _BPMBusinessCode;
            public string BPMBusinessCode
            {
                get { return _BPMBusinessCode; }
                set { _BPMBusinessCode = value; }
            }
            private string _TaskCode;
            public string TaskCode
            {
                get { return _TaskCode; }
                set { _TaskCode = value; }
            }
            private string _InstanceID;
            public string InstanceID
            {
                get { return _InstanceID; }
                set { _InstanceID = value; }
            }
            private string _InType;
            public string InType
            {
                get { return _InType; }
                set { _InType = value; }
            }
            /// <summary>
            /// This is a long, so an unset UserID reads as 0 rather than null. SalaryBaseSetEntity
            /// keeps UserID as a string, so code copying between the two must convert the value.
            /// </summary>
            private long _UserID;
            public long UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            private string _UserName;
            public string UserName
            {
                get { return _UserName; }
                set { _UserName = value; }
            }
            private string _Remark;
            public string Remark
            {
                get { return _Remark; }
                set { _Remark = value; }
            }
            private string _CreateUserID;
            public string CreateUserID
            {
                get { return _CreateUserID; }
                set { _CreateUserID = value; }
            }
            /// <summary>
            /// DateTime is a value type, so a record whose CreateTime was never assigned holds
            /// default(DateTime), the minimum value. Readers cannot tell that apart from a value
            /// that was set on purpose.
            /// </summary>
            private DateTime _CreateTime;
            public DateTime CreateTime
            {
                get { return _CreateTime; }
                set { _CreateTime = value; }
            }
            /// <summary>
            /// This is an int rather than a bool, and an unset record reads 0. The class places no
            /// limit on which numbers are allowed.
            /// </summary>
            private int _IsVerify;
            public int IsVerify
            {
                get { return _IsVerify; }
                set { _IsVerify = value; }
            }
            /// <summary>
            /// The backing field is _bkxq but the public name is sub_bkxq, and only the property
            /// name is visible to callers and to name-based mapping. The array is null, not empty,
            /// until assigned, so loops over it need a null check first.
            /// </summary>
            private ClockInDetailE[] _bkxq;
            public ClockInDetailE[] sub_bkxq
            {
                get { return _bkxq; }
                set { _bkxq = value; }
            }
        }



        #region 考勤信息
        /// <summary>
        /// Message wrapper shaped exactly like ClockInE. Only its BoData type differs.
        /// </summary>
        public class WorkCheckE
        {

            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_WorkCheck _BoData;
            public M_BoData_WorkCheck BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// Holds the WorkCheckEntity under bzmxygkq, the same way M_BoData_ClockIn holds its
        /// entity.
        /// </summary>
        public class M_BoData_WorkCheck
        {
            private WorkCheckEntity _bzmxygkq;
            public WorkCheckEntity bzmxygkq
            {
                get { return _bzmxygkq; }
                set { _bzmxygkq = value; }
            }
        }


        /// <summary>
        /// Carries the same scalar fields as ClockInEntity, but here InType comes after UserName.
        /// The detail array has its own element type.
        /// </summary>
        public class WorkCheckEntity
        {
            private string _BPMType;
            public string BPMType
            {
                get { return _BPMType; }
                set { _BPMType = value; }
            }
            private string _BPMBusinessCode;
            public string BPMBusinessCode
            {
                get { return _BPMBusinessCode; }
                set { _BPMBusinessCode = value; }
            }
            private string _TaskCode;
            public string TaskCode
            {
                get { return _TaskCode; }
                set { _TaskCode = value; }
            }
            private string _InstanceID;
            public string InstanceID
            {
                get { return _InstanceID; }
                set { _InstanceID = value; }
            }
            /// <summary>
            /// A long that defaults to 0 when unset, as in ClockInEntity.
            /// </summary>
            private long _UserID;
            public long UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            private string _UserName;
            public string UserName
            {
                get { return _UserName; }
                set { _UserName = value; }
            }
            private string _InType;
            public string InType
            {
                get { return _InType; }
                set { _InType = value; }
            }
            private string _Remark;
            public string Remark
            {
                get { return _Remark; }
                set { _Remark = value; }
            }
            private string _CreateUserID;
            public string CreateUserID
            {
                get { return _CreateUserID; }
                set { _CreateUserID = value; }
            }
            private DateTime _CreateTime;
            public DateTime CreateTime
            {
                get { return _CreateTime; }
                set { _CreateTime = value; }
            }
            private int _IsVerify;
            public int IsVerify
            {
                get { return _IsVerify; }
                set { _IsVerify = value; }
            }

            /// <summary>
            /// Detail rows exposed as sub_kqxq and backed by _kqxq. It is null until set, and
            /// nothing limits its length or checks the rows.
            /// </summary>
            private WorkCheckDetailE[] _kqxq;
            public WorkCheckDetailE[] sub_kqxq
            {
                get { return _kqxq; }
                set { _kqxq = value; }
            }
        }
        #region 转入
        /// <summary>
        /// Wrapper whose payload is the imported BPMUserJoinE, reached through BoData.ygrz.
        /// </summary>
        public class UserJoinE
        {

            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserJoin _BoData;
            public M_BoData_UserJoin BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// Holder with a single property. Its payload type comes from the imported namespaces, so
        /// the fields of that payload are defined outside these nested classes.
        /// </summary>
        public class M_BoData_UserJoin
        {
            private BPMUserJoinE _ygrz;
            public BPMUserJoinE ygrz
            {
                get { return _ygrz; }
                set { _ygrz = value; }
            }
        }
        #region 转正

        /// <summary>
        /// Same Task/BoData pair. Its payload is an imported BPMUserZhuanZhengE.
        /// </summary>
        public class UserZhuanZhengE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserZhuanZheng _BoData;
            public M_BoData_UserZhuanZheng BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// The payload sits under ygzz and is null until assigned.
        /// </summary>
        public class M_BoData_UserZhuanZheng
        {
            private BPMUserZhuanZhengE _ygzz;
            public BPMUserZhuanZhengE ygzz
            {
                get { return _ygzz; }
                set { _ygzz = value; }
            }
        }
        #region 调动
        /// <summary>
        /// Same two-part shape. BoData leads to an imported BPMUserTransferE.
        /// </summary>
        public class UserTransferE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserTransfer _BoData;
            public M_BoData_UserTransfer BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// Exposes the transfer payload as ygbd.
        /// </summary>
        public class M_BoData_UserTransfer
        {
            private BPMUserTransferE _ygbd;
            public BPMUserTransferE ygbd
            {
                get { return _ygbd; }
                set { _ygbd = value; }
            }
        }

        #region 离职
        /// <summary>
        /// Same two-part shape. BoData leads to an imported BPMUserResignE.
        /// </summary>
        public class UserResignE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserResign _BoData;
            public M_BoData_UserResign BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion
        /// <summary>
        /// Exposes the payload as yglz.
        /// </summary>
        public class M_BoData_UserResign
        {
            private BPMUserResignE _yglz;
            public BPMUserResignE yglz
            {
                get { return _yglz; }
                set { _yglz = value; }
            }
        }
        #region  劳动合同
        /// <summary>
        /// Same two-part shape. BoData leads to an imported LaborContractE.
        /// </summary>
        public class UserLaborContractE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserLaborContract _BoData;
            public M_BoData_UserLaborContract BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion
        public class M_BoData_UserLaborContract
        {
            private LaborContractE _ldht;
            /// <summary>
            /// This property is Ldht with a capital L, while its field and every other holder's
            /// payload property start in lower case. Name-based mapping therefore sees Ldht.
            /// </summary>
            public LaborContractE Ldht
            {
                get { return _ldht; }
                set { _ldht = value; }
            }
        }

        #region 薪酬基数历史
        /// <summary>
        /// This nested SalaryBaseGetE shares its simple name with a payload type in
        /// HumanResourceLib.HumanInfo.BPM.Entity. Inside HotentEntity the simple name resolves to
        /// this nested wrapper, not to the library type.
        /// </summary>
        public class SalaryBaseGetE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_SalaryBaseGet _BoData;
            public M_BoData_SalaryBaseGet BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        public class M_BoData_SalaryBaseGet
        {
            /// <summary>
            /// The type is fully qualified because the simple name SalaryBaseGetE would bind to the
            /// enclosing HotentEntity.SalaryBaseGetE. Written that way, the property would hold the
            /// outer wrapper instead of the library payload.
            /// </summary>
            private HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE _xcjscx;
            public HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE xcjscx
            {
                get { return _xcjscx; }
                set { _xcjscx = value; }
            }
        }

        #region 薪酬基数
        /// <summary>
        /// Wrapper whose BoData carries two entities instead of one.
        /// </summary>
        public class SalaryBaseSetE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
}
            private M_BoData_SalaryBaseSetE _BoData;
            public M_BoData_SalaryBaseSetE BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        /// <summary>
        /// Unlike the other holders, this one has two properties, xcjs and xcjs1, of the same type.
        /// Each is set independently, and either may be null while the other is filled.
        /// </summary>
        public class M_BoData_SalaryBaseSetE
        {
            private SalaryBaseSetEntity _xcjs;
            public SalaryBaseSetEntity xcjs
            {
                get { return _xcjs; }
                set { _xcjs = value; }
            }
            /// <summary>
            /// The second slot reuses SalaryBaseSetEntity, so any field added to that class appears
            /// in both xcjs and xcjs1.
            /// </summary>
            private SalaryBaseSetEntity _xcjs1;
            public SalaryBaseSetEntity xcjs1
            {
                get { return _xcjs1; }
                set { _xcjs1 = value; }
            }
        }


        /// <summary>
        /// Has the same bookkeeping fields as the clock-in entity without InType and Remark. It
        /// adds StartDate, stores UserID as a string and has two detail arrays.
        /// </summary>
        public class SalaryBaseSetEntity
        {
            private string _BPMType;
            public string BPMType
            {
                get { return _BPMType; }
                set { _BPMType = value; }
            }
            private string _BPMBusinessCode;
            public string BPMBusinessCode
            {
                get { return _BPMBusinessCode; }
                set { _BPMBusinessCode = value; }
            }
            private string _TaskCode;
            public string TaskCode
            {
                get { return _TaskCode; }
                set { _TaskCode = value; }
            }
            private string _InstanceID;
            public string InstanceID
            {
                get { return _InstanceID; }
                set { _InstanceID = value; }
            }
            /// <summary>
            /// This is a string, so an unset value is null rather than 0, and no numeric parsing
            /// happens here.
            /// </summary>
            private string _UserID;
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            private string _UserName;
            public string UserName
            {
                get { return _UserName; }
                set { _UserName = value; }
            }
            /// <summary>
            /// Kept as text. The class imposes and parses no format, so it stores whatever string
            /// it is given.
            /// </summary>
            private string _StartDate;
            public string StartDate
            {
                get { return _StartDate; }
                set { _StartDate = value; }
            }
            private string _CreateUserID;
            public string CreateUserID
            {
                get { return _CreateUserID; }
                set { _CreateUserID = value; }
            }
            /// <summary>
            /// An unset CreateTime here also holds default(DateTime), as in the other entities.
            /// </summary>
            private DateTime _CreateTime;
            public DateTime CreateTime
            {
                get { return _CreateTime; }
                set { _CreateTime = value; }
            }
            private int _IsVerify;
            public int IsVerify
            {
                get { return _IsVerify; }
                set { _IsVerify = value; }
            }

            /// <summary>
            /// First of two arrays of the same element type, each with its own backing field.
            /// </summary>
            private UserWellArrE[] _xcjsxq;
            public UserWellArrE[] sub_xcjsxq
            {
                get { return _xcjsxq; }
                set { _xcjsxq = value; }
            }
            /// <summary>
            /// This second array is not kept in step with sub_xcjsxq, so either may be null or have
            /// a different length from the other.
            /// </summary>
            private UserWellArrE[] _xcjsxq1;
            public UserWellArrE[] sub_xcjsxq1
            {
                get { return _xcjsxq1; }
                set { _xcjsxq1 = value; }
            }
        }


        #region 薪酬审批流程
        /// <summary>
        /// This wrapper also shares its simple name with a type in
        /// HumanResourceLib.HumanInfo.BPM.Entity. Code inside HotentEntity that writes
        /// SalaryActionE gets this nested class.
        /// </summary>
        public class SalaryActionE
        {

            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_SalaryAction _BoData;
            public M_BoData_SalaryAction BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion

        public class M_BoData_SalaryAction
        {
            /// <summary>
            /// Fully qualified for the same reason as xcjscx. The simple name would bind to the
            /// enclosing HotentEntity.SalaryActionE rather than to the library payload.
            /// </summary>
            private HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE _xcsplc;
            public HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE xcsplc
            {
                get { return _xcsplc; }
                set { _xcsplc = value; }
            }
        }

        #region 兼职
        /// <summary>
        /// Last message wrapper, with the same Task/BoData pair as the others.
        /// </summary>
        public class UserSidelineE
        {
            private M_Task _Task;
            public M_Task Task
            {
                get { return _Task; }
                set { _Task = value; }
            }
            private M_BoData_UserSidelineE _BoData;
            public M_BoData_UserSidelineE BoData
            {
                get { return _BoData; }
                set { _BoData = value; }
            }
        }
        #endregion
        /// <summary>
        /// Holds the imported BPMUserSidelineE under ygjz, which is null until a caller or
        /// serializer assigns it.
        /// </summary>
        public class M_BoData_UserSidelineE
        {
            private BPMUserSidelineE _ygjz;
            public BPMUserSidelineE ygjz
            {
                get { return _ygjz; }
                set { _ygjz = value; }
            }
        }
    }
}
