/*
 * Holds one project record as a plain data object: private fields back get/set properties that
 * carry the stored columns, and a second group of auto-properties carries display names for
 * related rows. No property validates, converts or derives anything, so every value read back is
 * the last one assigned, or the type's default if none was. Nullable types mark columns that may
 * be absent, while non-nullable numbers and dates read 0 or DateTime.MinValue until set. The
 * display-name properties are independent of the ID and code properties beside them and are filled
 * by whatever code builds the object.
 */
using System;
namespace ObteLix.Project.Model
{
    /// <summary>
    /// 工程信息表。表名T_ProjectInfo
    /// </summary>
    public class ProjectInfo
    {
        #region Model
        /// <summary>
        /// Backing fields for the stored columns; each is touched only by its own property, so the
        /// class keeps no rule that spans several fields.
        /// </summary>
        private long _id;
        private string _businessid;
        private string _projectname;
        private int _projecttype;
        private string _projectaddress;
        private string _contactname;
        private string _contactnumber;
        private long _projectmanageruserid;
        private long _ownerdepartmentid;
        private long _buildcompanyid;
        private long _precinctid;
        /// <summary>
        /// These five are nullable, so an absent area, grade, unit price, bid amount or bid date
        /// stays null instead of reading as 0 or DateTime.MinValue.
        /// </summary>
        private int? _buildarea;
        private long? _projectrate;
        private decimal? _buildunitprice;
        private decimal? _bidmoney;
        private DateTime? _biddate;
        private int _bidtype;
        private DateTime? _buildbegindate;
        private DateTime? _buildenddate;
        private int? _buildperiod;
        /// <summary>
        /// The three money totals are plain decimals, so an unset total reads 0 and cannot be told
        /// apart from a real zero.
        /// </summary>
        private decimal _ownermoneysummary;
        private decimal _materialmoneysummary;
        private decimal _laborMoneysummary;
        private int _projectprocessstate;
        private int _projectstate;
        private bool _ingroup;
        private long _fileid;
        /// <summary>
        /// Audit dates are non-nullable DateTime; an object that was never given them reports
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _createdatetime;
        private long _createuserid;
        private DateTime _updatedatetime;
        private long _updateuserid;
        private long _fromdepartmentid;
        private long _fromuserid;
        private int? _recordtaskid;

        /// <summary>
        /// Row key; an object built in memory and not yet given a key reads 0.
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 工程编号
        /// </summary>
        public string BusinessID
        {
            set { _businessid = value; }
            get { return _businessid; }
        }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName
        {
            set { _projectname = value; }
            get { return _projectname; }
        }
        /// <summary>
        /// 该项工程类型,1:传统工程,2:政府工程,4:家装工程
        /// </summary>
        public int ProjectType
        {
            // Any int is accepted; the codes 1, 2 and 4 listed above are not checked or combined
            // here.
            set { _projecttype = value; }
            get { return _projecttype; }
        }
        /// <summary>
        /// 工程地址
        /// </summary>
        public string ProjectAddress
        {
            set { _projectaddress = value; }
            get { return _projectaddress; }
        }
        /// <summary>
        /// 项目联系人
        /// </summary>
        public string ContactName
        {
            set { _contactname = value; }
            get { return _contactname; }
        }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactNumber
        {
            set { _contactnumber = value; }
            get { return _contactnumber; }
        }
        /// <summary>
        /// 项目经理的用户ID,对应T_Users表.ID
        /// </summary>
        public long ProjectManagerUserID
        {
            // Non-nullable, so an unset manager reads 0 rather than null; the same holds for the
            // department, company and precinct IDs below.
            set { _projectmanageruserid = value; }
            get { return _projectmanageruserid; }
        }
        /// <summary>
        /// 建设单位ID,对应T_DepartmentInfo表.ID
        /// </summary>
        public long OwnerDepartmentID
        {
            set { _ownerdepartmentid = value; }
            get { return _ownerdepartmentid; }
        }
        /// <summary>
        /// 施工单位ID对应T_DepartmentInfo表.ID
        /// </summary>
        public long BuildCompanyID
        {
            set { _buildcompanyid = value; }
            get { return _buildcompanyid; }
        }
        /// <summary>
        /// 小区ID对应T_PrecinctInfo表.ID
        /// </summary>
        public long PrecinctID
        {
            set { _precinctid = value; }
            get { return _precinctid; }
        }
        /// <summary>
        /// 建筑面积
        /// </summary>
        public int? BuildArea
        {
            set { _buildarea = value; }
            get { return _buildarea; }
        }
        /// <summary>
        /// 工程等级,ID对应字典表ID
        /// </summary>
        public long? ProjectRate
        {
            set { _projectrate = value; }
            get { return _projectrate; }
        }
        /// <summary>
        /// 建筑单价
        /// </summary>
        public decimal? BuildUnitPrice
        {
            set { _buildunitprice = value; }
            get { return _buildunitprice; }
        }
        /// <summary>
        /// 中标金额
        /// </summary>
        public decimal? BidMoney
        {
            set { _bidmoney = value; }
            get { return _bidmoney; }
        }
        public DateTime? BidDate
        {
            // Bid date, nullable like the bid amount; nothing here ties it to BidType.
            set { _biddate = value; }
            get { return _biddate; }
        }
        /// <summary>
        /// 是投标，还是邀标，1代表投标，2代表邀标
        /// </summary>
        public int BidType
        {
            // Any int is stored; only the codes 1 and 2 are described, and no other value is
            // rejected.
            set { _bidtype = value; }
            get { return _bidtype; }
        }
        /// <summary>
        /// 预计施工日期
        /// </summary>
        public DateTime? BuildBeginDate
        {
            set { _buildbegindate = value; }
            get { return _buildbegindate; }
        }
        /// <summary>
        /// 预计竣工日期
        /// </summary>
        public DateTime? BuildEndDate
        {
            set { _buildenddate = value; }
            get { return _buildenddate; }
        }
        /// <summary>
        /// 工期天数
        /// </summary>
        public int? BuildPeriod
        {
            // Stored on its own: it is not computed from BuildBeginDate and BuildEndDate, so the
            // three can disagree unless the caller keeps them in step.
            set { _buildperiod = value; }
            get { return _buildperiod; }
        }
        /// <summary>
        /// 业主提供材料合计
        /// </summary>
        public decimal OwnerMoneySummary
        {
            set { _ownermoneysummary = value; }
            get { return _ownermoneysummary; }
        }
        /// <summary>
        /// 主材合计
        /// </summary>
        public decimal MaterialMoneySummary
        {
            set { _materialmoneysummary = value; }
            get { return _materialmoneysummary; }
        }
        /// <summary>
        /// 人工费合计
        /// </summary>
        public decimal LaborMoneySummary
        {
            set { _laborMoneysummary = value; }
            get { return _laborMoneysummary; }
        }
        /// <summary>
        /// 工程进度状态.0.施工前期.1:工程进行.2.工程完结
        /// </summary>
        public int ProjectProcessState
        {
            // Raw state code; the matching text lives in ProjectProcessStateName, which this class
            // does not derive from it.
            set { _projectprocessstate = value; }
            get { return _projectprocessstate; }
        }
        /// <summary>
        /// 工程状态.0:正常工程.1:已续签.2:已报修
        /// </summary>
        public int ProjectState
        {
            // Codes 0 to 2 are documented but not enforced; the setter keeps any int.
            set { _projectstate = value; }
            get { return _projectstate; }
        }
        /// <summary>
        /// 是否参加工程大队
        /// </summary>
        public bool InGroup
        {
            set { _ingroup = value; }
            get { return _ingroup; }
        }
        /// <summary>
        /// 合同文件
        /// </summary>
        public long FileID
        {
            // A project without a contract file holds 0 here, since the field is not nullable.
            set { _fileid = value; }
            get { return _fileid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            set { _createdatetime = value; }
            get { return _createdatetime; }
        }
        /// <summary>
        /// 创建人UserID
        /// </summary>
        public long CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            set { _updatedatetime = value; }
            get { return _updatedatetime; }
        }
        /// <summary>
        /// 修改人UserID
        /// </summary>
        public long UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 项目转交的部门ID
        /// </summary>
        public long FromDepartmentID
        {
            // FromDepartmentID and FromUserID record the hand-over target; their readable names
            // sit in FromDepartmentName and FromUserName and are set separately.
            set { _fromdepartmentid = value; }
            get { return _fromdepartmentid; }
        }
        /// <summary>
        /// 项目转交的指定人ID
        /// </summary>
        public long FromUserID
        {
            set { _fromuserid = value; }
            get { return _fromuserid; }
        }
        /// <summary>
        /// 录入信息对应任务的ID
        /// </summary>
        public int? RecordTaskID
        {
            // Nullable, unlike the other IDs, so a record not tied to a task keeps null.
            set { _recordtaskid = value; }
            get { return _recordtaskid; }
        }
        #endregion Model

        #region ModelEx

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// 项目经理用户名
        /// </summary>
        public string ManagerName { get; set; }

        /// <summary>
        /// 工程类型
        /// </summary>
        public string ProjectTypeName { get; set; }

        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 施工单位名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 工程进度名称
        /// </summary>
        public string ProjectProcessStateName { get; set; }

        /// <summary>
        /// Display name for FromDepartmentID, an auto-property with no link to that ID inside this
        /// class.
        /// </summary>
        public string FromDepartmentName { get; set; }

        /// <summary>
        /// Display name for FromUserID, set independently of it like the other ModelEx names.
        /// </summary>
        public string FromUserName { get; set; }
        #endregion ModelEx
    }
}
