/*
 * Holds one project revisit record: the project it belongs to, six integer grades, the visitor and
 * visit date, free-text remark and assessment, and create and update stamps. Each property is a
 * plain get and set over a private field, with no checks or computation. Unset members therefore
 * keep their defaults: 0 for numbers, null for strings and DateTime.MinValue for dates.
 */
using System;
namespace ObteLix.Project.Model
{
    /// <summary>
    /// 项目回访
    /// </summary>
    public class ProjectRevisitEntity
    {
        /// <summary>
        /// Unlike the plan entities, which derive from NSEntityBase, this class has no base class
        /// and declares its own ID key.
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private long _projectid;
        /// <summary>
        /// 项目编号
        /// </summary>
        public long ProjectID
        {
            get { return _projectid; }
            set { _projectid = value; }
        }
        /// <summary>
        /// The grades are plain integers with no range enforced here; any scale comes from the code
        /// that fills them.
        /// </summary>
        private int _gradeworkplan;
        /// <summary>
        /// 工作计划进度管理
        /// </summary>
        public int GradeWorkPlan
        {
            get { return _gradeworkplan; }
            set { _gradeworkplan = value; }
        }
        private int _gradequality;
        /// <summary>
        /// 质量控制
        /// </summary>
        public int GradeQuality
        {
            get { return _gradequality; }
            set { _gradequality = value; }
        }
        private int _gradecooperate;
        /// <summary>
        /// 合同执行
        /// </summary>
        public int GradeCooperate
        {
            get { return _gradecooperate; }
            set { _gradecooperate = value; }
        }
        private int _gradelabour;
        /// <summary>
        /// 劳资管理
        /// </summary>
        public int GradeLabour
        {
            get { return _gradelabour; }
            set { _gradelabour = value; }
        }
        /// <summary>
        /// Backing field for GradeMaterial.
        /// </summary>
        private int _grademateria;
        /// <summary>
        /// 物资管理
        /// </summary>
        public int GradeMaterial
        {
            get { return _grademateria; }
            set { _grademateria = value; }
        }
        /// <summary>
        /// GradeTotal is stored on its own. Nothing in this class derives it from the five other
        /// grades, so it keeps whatever was assigned even when those grades change.
        /// </summary>
        private int _grade_total;
        /// <summary>
        /// 总评
        /// </summary>
        public int GradeTotal
        {
            get { return _grade_total; }
            set { _grade_total = value; }
        }
        private string _visituser;
        /// <summary>
        /// 施工管理维护回访人
        /// </summary>
        public string VisitUser
        {
            get { return _visituser; }
            set { _visituser = value; }
        }
        /// <summary>
        /// A visit date that was never assigned stays DateTime.MinValue rather than null, because
        /// DateTime is a value type.
        /// </summary>
        private DateTime _visitdate;
        /// <summary>
        /// 回访日期
        /// </summary>
        public DateTime VisitDate
        {
            get { return _visitdate; }
            set { _visitdate = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _assess;
        /// <summary>
        /// 评估意见
        /// </summary>
        public string Assess
        {
            get { return _assess; }
            set { _assess = value; }
        }
        /// <summary>
        /// The create and update stamps are not set by this class; they hold only what a caller
        /// assigns.
        /// </summary>
        private DateTime _createdatetime;
        /// <summary>
        /// 新增时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createdatetime; }
            set { _createdatetime = value; }
        }
        private long _createuserid;
        /// <summary>
        /// 新增人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        private DateTime _updatedatetime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }
        private long _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
    }
}
