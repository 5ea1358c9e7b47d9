using System;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 班级信息
    /// </summary>
    public class ActivityClassEntity : COSystemLib.Base.NSEntityBase
    {

        #region 属性

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 开课时段ID
        /// </summary>
        public int PeriodID { get; set; }

        /// <summary>
        /// 开课时段名称
        /// </summary>
        public string PeriodName { get; set; }

        /// <summary>
        /// 开班人数上限
        /// </summary>
        public int MaxStudentCount { get; set; }

        /// <summary>
        /// 开班人数下限
        /// </summary>
        public int MinStudentCount { get; set; }

        /// <summary>
        /// 年龄分组
        /// </summary>
        public int AgeRange { get; set; }

        /// <summary>
        /// 年龄分组名称
        /// </summary>
        public string AgeRangeName { get; set; }

        /// <summary>
        /// 班级地点
        /// </summary>
        public long SiteID { get; set; }

        /// <summary>
        /// 所属活动期次
        /// </summary>
        public long ActivityID { get; set; }

        /// <summary>
        /// 开课日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结课日期
        /// </summary>
        public DateTime FinishDate { get; set; }

        /// <summary>
        /// 班级类型
        /// </summary>
        public int ClassType { get; set; }

        /// <summary>
        /// 班级类型名称
        /// </summary>
        public string ClassTypeName
        {
            // The name is always derived from ClassType and cannot be set.
            get
            {
                // A ClassType with no matching EClassType member gives its number as text, for
                // example "7", not an exception.
                return ((Enums.EClassType)ClassType).ToString();
            }
        }

        /// <summary>
        /// 班级状态
        /// </summary>
        public int ClassState { get; set; }

        /// <summary>
        /// 开班人数
        /// </summary>
        public int ActualStudentCount { get; set; }

        /// <summary>
        /// 学费标准
        /// </summary>
        public decimal FeeStandard { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建记录时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建记录用户
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 更新记录时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 更新记录用户
        /// </summary>
        public long UpdateUserID { get; set; }


        //用于自动分班显示
        /// <summary>
        /// 年龄开始
        /// </summary>
        public int AgeBegin { get; set; }

        /// <summary>
        /// 年龄结束
        /// </summary>
        public int AgeEnd { get; set; }

        /// <summary>
        /// 时段开始钟点
        /// </summary>
        public int PeriodBegin { get; set; }

        /// <summary>
        /// 时段结束钟点
        /// </summary>
        public int PeriodEnd { get; set; }

        /// <summary>
        /// 时段开始时间所在的分钟
        /// </summary>
        public int PeriodBeginMinute { get; set; }
        /// <summary>
        /// 时段结束时间所在的分钟
        /// </summary>
        public int PeriodEndMinute { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }


        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
        #endregion
    }

}
