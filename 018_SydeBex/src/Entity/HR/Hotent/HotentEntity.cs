/*
 * Defines plain data classes, nested in HotentEntity, for workflow task messages covering HR
 * cases: clock-in, attendance check, shift scheduling, joining, regularisation, transfer,
 * resignation, labour contract, salary base query and change, salary approval and side jobs. Each
 * message wrapper pairs the same M_Task, under Task, with a BoData object that holds the business
 * entity. Every BoData class has one entity property, except the salary base change one, which has
 * two. The classes hold only auto-properties and no logic, so any part not assigned stays null, 0
 * or DateTime.MinValue. Several entity types come from the HumanResourceLib namespaces imported
 * above.
 */
using System;
using HumanResourceLib.HumanInfo.BPM.Entity;
using HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo;

namespace SydeBex.Entity.HR.Hotent
{
    /// <summary>
    /// Serves only as a container: the nested types are written as HotentEntity.ClockInE and so on,
    /// and none of them needs an instance of this outer class.
    /// </summary>
    public class HotentEntity
    {
        /// <summary>
        /// Empty parameterless constructor; a HotentEntity object carries no state of its own.
        /// </summary>
        public HotentEntity()
        {
        }
        #region 任务消息
        /// <summary>
        /// Task part of the message; every wrapper below uses this one type for its Task property,
        /// so changing a field here changes all twelve message shapes at once.
        /// </summary>
        public class M_Task
        {
            public string eventType { get; set; }
            public string instId { get; set; }
            public string taskId { get; set; }
            public string actionName { get; set; }
        }
        #endregion
        #region 员工报到
        /// <summary>
        /// Clock-in message: the record sits two levels down, at BoData.bzmxygbkd, so a reader must
        /// check Task, BoData and bzmxygbkd for null before using them, since none is created by
        /// default.
        /// </summary>
        public class ClockInE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_ClockIn BoData { get; set; }
        }
        public class M_BoData_ClockIn
        {
            /// <summary>
            /// No attribute renames this property, so any name-based binding must find a key
            /// spelled exactly bzmxygbkd; the same holds for the single property of each BoData
            /// class below.
            /// </summary>
            public ClockInEntity bzmxygbkd { get; set; }            
        }
        /// <summary>
        /// UserID is a long here while CreateUserID is a string, so only numeric input can fill
        /// UserID. CreateTime and IsVerify are value types, so when they are not set they read as
        /// DateTime.MinValue and 0 rather than null.
        /// </summary>
        public class ClockInEntity
        {
            /// <summary>
            /// 业务类型 标准化考勤,RLZY_ZNKQ
            /// </summary>
            public string BPMType { get; set; }
            public string BPMBusinessCode { get; set; }
            /// <summary>
            /// 业务流程，流程定义key +流程版本
            /// </summary>
            public string TaskCode { get; set; }
            /// <summary>
            /// 流水号
            /// </summary>
            public string InstanceID { get; set; }
            /// <summary>
            /// 考勤核查方式，默认“电话”type         
            /// </summary>
            public string InType { get; set; }
            /// <summary>
            /// 填报人id
            /// </summary>
            public long UserID { get; set; }
            /// <summary>
            /// 填报人名称
            /// </summary>
            public string UserName { get; set; }
            /// <summary>
            /// 备注/核查备注 
            /// </summary>
            public string Remark { get; set; }
            /// <summary>
            /// 创建人ID
            /// </summary>
            public string CreateUserID { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime CreateTime { get; set; }
            /// <summary>
            /// 是否核查通过
            /// </summary>
            public int IsVerify { get; set; }
            /// <summary>
            /// 员工报到详情
            /// </summary>
            public ClockInDetailE[] sub_bkxq { get; set; } 
        }

        #endregion
        #region 员工考勤统计表
        /// <summary>
        /// Attendance check message, with the same two-part layout as ClockInE; its entity sits at
        /// BoData.bzmxygkq.
        /// </summary>
        public class WorkCheckE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_WorkCheck BoData { get; set; }
        }
        public class M_BoData_WorkCheck
        {
            public WorkCheckEntity bzmxygkq { get; set; }
        }
        /// <summary>
        /// Has the same header fields as ClockInEntity in a different order, with the same types;
        /// only the detail array differs, being sub_kqxq of WorkCheckDetailE. The two classes share
        /// no base type, so code that handles both must map each one separately.
        /// </summary>
        public class WorkCheckEntity
        {
            /// <summary>
            /// 业务类型 标准化考勤,RLZY_ZNKQ
            /// </summary>
            public string BPMType { get; set; }
            public string BPMBusinessCode { get; set; }
            /// <summary>
            /// 业务流程，流程定义key +流程版本
            /// </summary>
            public string TaskCode { get; set; }
            /// <summary>
            /// 流水号
            /// </summary>
            public string InstanceID { get; set; }           
            /// <summary>
            /// 填报人id
            /// </summary>
            public long UserID { get; set; }
            /// <summary>
            /// 填报人名称
            /// </summary>
            public string UserName { get; set; }
            /// <summary>
            /// 考勤核查方式，默认“电话”type         
            /// </summary>
            public string InType { get; set; }          
            /// <summary>
            /// 备注/核查备注 
            /// </summary>
            public string Remark { get; set; }
            /// <summary>
            /// 创建人ID
            /// </summary>
            public string CreateUserID { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime CreateTime { get; set; }
            /// <summary>
            /// 是否核查通过
            /// </summary>
            public int IsVerify { get; set; }
            /// <summary>
            /// 员工考勤详情
            /// </summary>
            public WorkCheckDetailE[] sub_kqxq { get; set; }
        }

        #endregion
        #region 员工排班
        public class WorkShiftE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_WorkShift BoData { get; set; }
        }
        /// <summary>
        /// Uses the same property name, bzmxygkq, as M_BoData_WorkCheck but holds a
        /// WorkShiftEntity, so the wrapper type the caller picks decides which shape that key is
        /// read into.
        /// </summary>
        public class M_BoData_WorkShift
        {
            public WorkShiftEntity bzmxygkq { get; set; }
        }
        /// <summary>
        /// Unlike the clock-in and attendance entities, the header has no UserID, UserName or
        /// InType and adds CreateUserAccount; the people concerned are carried one per row in the
        /// WorkShiftDetailE array.
        /// </summary>
        public class WorkShiftEntity
        {
            /// <summary>
            /// 业务类型 标准化考勤,RLZY_ZNKQ
            /// </summary>
            public string BPMType { get; set; }
            public string BPMBusinessCode { get; set; }
            /// <summary>
            /// 业务流程，流程定义key +流程版本
            /// </summary>
            public string TaskCode { get; set; }
            /// <summary>
            /// 流水号
            /// </summary>
            public string InstanceID { get; set; }
            /// <summary>
            /// 备注/核查备注 
            /// </summary>
            public string Remark { get; set; }
            /// <summary>
            /// 创建人ID
            /// </summary>
            public string CreateUserID { get; set; }
            /// <summary>
            /// 创建人账号
            /// </summary>
            public string CreateUserAccount { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime CreateTime { get; set; }
            /// <summary>
            /// 是否核查通过
            /// </summary>
            public int IsVerify { get; set; }
            /// <summary>
            /// 排班详情
            /// </summary>
            public WorkShiftDetailE[] sub_kqxqx { get; set; }
        }
        /// <summary>
        /// 排班详情
        /// </summary>
        public class WorkShiftDetailE
        {       
            /// <summary>
            /// Every field in a shift row is a string, UserID included, so this class does no
            /// numeric or date conversion and keeps the values exactly as given.
            /// </summary>
            public string UserID { get; set; }        
            public string UserName { get; set; }
            public string V10UserAccount { get; set; }
            public string dbkssj { get; set; }
            public string dbjssj { get; set; }
            public string dzts { get; set; }
            public string dzqbcid { get; set; }
            public string dzhbcid { get; set; }
            public string Remark { get; set; }
        }
        #endregion
        #region 员工入职
        /// <summary>
        /// Joining message; the entity under BoData.ygrz is BPMUserJoinE from the imported library,
        /// and the wrappers for regularisation, transfer, resignation, labour contract and side job
        /// below follow the same pattern.
        /// </summary>
        public class UserJoinE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserJoin BoData { get; set; }
        }
        public class M_BoData_UserJoin
        {
            public BPMUserJoinE ygrz { get; set; }
        }
        #endregion
        #region 员工转正
        public class UserZhuanZhengE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserZhuanZheng BoData { get; set; }
        }
        public class M_BoData_UserZhuanZheng
        {
           public BPMUserZhuanZhengE  ygzz { get; set; }
        }
        #endregion
        #region 员工异动
        public class UserTransferE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserTransfer BoData { get; set; }
        }
        public class M_BoData_UserTransfer
        {
            public BPMUserTransferE ygbd { get; set; }
        }
        #endregion
        #region 员工离职
        public class UserResignE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserResign BoData { get; set; }
        }
        public class M_BoData_UserResign
        {
            public BPMUserResignE yglz { get; set; }
        }
        #endregion
        #region 员工劳动合同
        public class UserLaborContractE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserLaborContract BoData { get; set; }
        }
        public class M_BoData_UserLaborContract
        {
            /// <summary>
            /// Starts with a capital letter, unlike the other BoData property names; a
            /// case-sensitive binder would only match a key spelled Ldht.
            /// </summary>
            public LaborContractE Ldht { get; set; }
        }
        #endregion     
        #region 薪资基数查询
        /// <summary>
        /// This nested name is the same as a type in HumanResourceLib.HumanInfo.BPM.Entity, so
        /// inside HotentEntity the short name SalaryBaseGetE means this wrapper and not the library
        /// type.
        /// </summary>
        public class SalaryBaseGetE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_SalaryBaseGet BoData { get; set; }
        }
        public class M_BoData_SalaryBaseGet
        {
            /// <summary>
            /// Fully qualified because C# looks up names in the enclosing class before imported
            /// namespaces. Written as plain SalaryBaseGetE, the property would be typed as the
            /// wrapper itself, giving BoData.xcjscx.BoData.xcjscx and so on, instead of the library
            /// entity.
            /// </summary>
            public HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE xcjscx { get; set; }
        }
        #endregion
        #region 薪资调整记录
        public class SalaryBaseSetE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_SalaryBaseSetE BoData { get; set; }
        }
        /// <summary>
        /// Holds two independent entities of the same type; either, both or neither may be set, and
        /// nothing here links one to the other.
        /// </summary>
        public class M_BoData_SalaryBaseSetE
        {
            public SalaryBaseSetEntity xcjs { get; set; }
            public SalaryBaseSetEntity xcjs1 { get; set; }
        }
        /// <summary>
        /// StartDate is kept as a string and is not parsed here. UserID is also a string, unlike
        /// the long UserID of ClockInEntity, so the two cannot be assigned to each other without a
        /// conversion.
        /// </summary>
        public class SalaryBaseSetEntity
        {
            /// <summary>
            /// 业务类型
            /// </summary>
            public string BPMType { get; set; }
            /// <summary>
            /// 业务流程
            /// </summary>
            public string BPMBusinessCode { get; set; }
            /// <summary>
            /// 业务流程，流程定义key +流程版本
            /// </summary>
            public string TaskCode { get; set; }
            /// <summary>
            /// 流水号
            /// </summary>
            public string InstanceID { get; set; }
            /// <summary>
            /// 调整员工ID
            /// </summary>
            public string UserID { get; set; }
            /// <summary>
            /// 调整员工姓名
            /// </summary>
            public string UserName { get; set; }
            /// <summary>
            /// 生效日期
            /// </summary>
            public string StartDate { get; set; }
            /// <summary>
            /// 创建人ID
            /// </summary>
            public string CreateUserID { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime CreateTime { get; set; }
            /// <summary>
            /// 是否核查通过
            /// </summary>
            public int IsVerify { get; set; }
            /// <summary>
            /// 薪酬计算部门
            /// </summary>
            public UserWellArrE[] sub_xcjsxq { get; set; }
            /// <summary>
            /// 薪酬计算核算项目
            /// </summary>
            public UserWellArrE[] sub_xcjsxq1 { get; set; }
        }
        #endregion     
        #region 薪资审批
        /// <summary>
        /// Salary approval message; its name is the same as a library type, just like
        /// SalaryBaseGetE, which is why BoData.xcsplc below is qualified in full.
        /// </summary>
        public class SalaryActionE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_SalaryAction BoData { get; set; }
        }
        public class M_BoData_SalaryAction
        {
            public HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE xcsplc { get; set; }
        }
        #endregion         
        #region 兼职
        /// <summary>
        /// Side-job message, the last of the wrappers; it has the same Task and BoData layout as
        /// the others.
        /// </summary>
        public class UserSidelineE
        {
            /// <summary>
            /// 任务消息
            /// </summary>
            public M_Task Task { get; set; }
            /// <summary>
            /// 业务数据
            /// </summary>
            public M_BoData_UserSidelineE BoData { get; set; }
        }
        public class M_BoData_UserSidelineE
        {
            /// <summary>
            /// Holds the library entity BPMUserSidelineE under ygjz and stays null until it is
            /// assigned, like every other entity property in this file.
            /// </summary>
            public BPMUserSidelineE ygjz { get; set; }
        }
        #endregion
    }
}
