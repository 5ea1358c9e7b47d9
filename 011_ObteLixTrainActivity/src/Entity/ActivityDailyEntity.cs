using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Ado;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 活动期次日考勤
    /// </summary>
    public class ActivityDailyEntity : COSystemLib.Base.NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public ActivityDailyEntity() { }

        #endregion

        #region 属性

        /// <summary>
        /// 训练活动期次id
        /// </summary>
        public long ActivityID { get; set; }

        /// <summary>
        /// 执行地点
        /// </summary>
        public long SiteID { get; set; }

        /// <summary>
        /// 考勤日期
        /// </summary>
        public DateTime ReportDay { get; set; }

        /// <summary>
        /// 活动领导
        /// </summary>
        public long Manager { get; set; }
        /// <summary>
        /// 课程状态
        /// </summary>
        public bool ClassState { get; set; }

        /// <summary>
        /// 课程异常原因类型
        /// </summary>
        public int ReasonType { get; set; }
        /// <summary>
        /// 课程异常原因
        /// </summary>
        public string Reason { get; set; }
        /// <summary>
        /// 应到人数
        /// </summary>
        public int ShouldBeNumber { get; set; }

        /// <summary>
        /// 实到人数
        /// </summary>
        public int RealNumber { get; set; }

        /// <summary>
        /// 请假人数
        /// </summary>
        public int AbsenteesNumber { get; set; }

        /// <summary>
        /// 关联的数据中心上传的附件ID
        /// </summary>
        public long FileID { get; set; }

        /// <summary>
        /// 教练人数
        /// </summary>
        public int CoachNumber { get; set; }

        /// <summary>
        /// 救生人数
        /// </summary>
        public int LifeguardNumber { get; set; }

        /// <summary>
        /// 工作人员人数
        /// </summary>
        public int WorkerNumber { get; set; }

        /// <summary>
        /// 是否带队
        /// </summary>
        public bool IsLeadTour { get; set; }

        /// <summary>
        /// 创建记录人ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 创建记录时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 更新记录人ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 更新记录时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }


        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        /// 主训教官姓名
        /// </summary>
        public string ManageName { get; set; }

        /// <summary>
        /// 地点名称
        /// </summary>
        public string SiteName { get; set; }

        /// <summary>
        /// 创建记录人姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentDisplayName {
            // The display name is worked out from DepartmentName on every read; nothing is stored
            // for it.
            get {
                // The unit name is derived from the full ancestor name, so DepartmentName must
                // hold that form for the display to be correct.
                return SystemDepartment.GetUnitNameFromAncestorName(DepartmentName);
            }
        }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        /// 点名信息
        /// </summary>
        public List<StudentAttendanceEntity> Attendance { get; set; }

        /// <summary>
        /// 带队人姓名
        /// </summary>
        public string Leader { get; set; }

        /// <summary>
        /// 班级ID列表
        /// </summary>
        public string ClassIDs { get; set; }

        /// <summary>
        /// 停课班级ID列表
        /// </summary>
        public string ClosedClassIDs { get; set; }

        #endregion
    }
}
