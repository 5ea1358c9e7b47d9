using System;
using COSystemLib.Base;

namespace SydeBex.Entity.HR.HumanInfo
{
    #region 用户相关Entity

    /// <summary>
    /// 用户Entity
    /// </summary>
    public class UserInfoE : NSEntityBase
    {
        /// <summary>
        /// EHRID
        /// </summary>
        public string EHRID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID { get; set; }

        /// <summary>
        /// 人员编码
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public string IDType { get; set; }

        /// <summary>
        /// 证件类型ID
        /// </summary>
        public string IDTypeID { get; set; }

        /// <summary>
        /// 证件号
        /// </summary>
        public string IDCard { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string SexName { get; set; }

        /// <summary>
        /// 性别ID
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime Birthday { get; set; }

        /// <summary>
        /// 公司ID
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 公司编码
        /// </summary>
        public string CompanyCode { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public string DepartmentID { get; set; }
        /// <summary>
        /// 部门编码
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// 员工类型ID
        /// </summary>
        public Int64 GroupsTypeID { get; set; }

        /// <summary>
        /// 员工类型Code
        /// </summary>
        public string GroupsType { get; set; }
        /// <summary>
        /// 员工类型名称
        /// </summary>
        public string GroupsTypeName { get; set; }
        /// <summary>
        /// 核算岗位ID
        /// </summary>
        public Int64 PostID { get; set; }

        /// <summary>
        /// 核算岗位编码
        /// </summary>
        public string Post { get; set; }
        /// <summary>
        /// 核算岗位名称
        /// </summary>
        public string PostName { get; set; }
        /// <summary>
        /// 业务岗位ID
        /// </summary>
        public Int64 BusinessID { get; set; }

        /// <summary>
        /// 业务岗位编码
        /// </summary>
        public string Business { get; set; }
        /// <summary>
        /// 业务岗位名称
        /// </summary>
        public string BusinessName { get; set; }
        /// <summary>
        /// 职务名称
        /// </summary>
        public string DetailPostName { get; set; }

        /// <summary>
        /// 职级ID
        /// </summary>
        public Int64 GradeLevelID { get; set; }

        /// <summary>
        /// 职级编码
        /// </summary>
        public string GradeLevel { get; set; }
        /// <summary>
        /// 职级名称
        /// </summary>
        public string GradeLevelName { get; set; }
        /// <summary>
        /// 薪资级别ID
        /// </summary>
        public Int64 SalaryLevelID { get; set; }

        /// <summary>
        /// 薪资级别编码
        /// </summary>
        public string SalaryLevel { get; set; }

        /// <summary>
        /// 薪资级别名称
        /// </summary>
        public string SalaryLevelName { get; set; }
        /// <summary>
        /// 直接上级
        /// </summary>
        public string SuperiorUserCode { get; set; }
        /// <summary>
        /// 直接上级
        /// </summary>
        public string SuperiorName { get; set; }
        /// <summary>
        /// 直接上级
        /// </summary>
        public Int64 SuperiorUserID { get; set; }

        /// <summary>
        /// 岗位类别名称
        /// </summary>
        public string WorkTypeName { get; set; }

        /// <summary>
        /// 岗位类别
        /// </summary>
        public string WorkType { get; set; }
        /// <summary>
        /// 公司工龄调整值
        /// </summary>
        public float CompanyAgeAdjust { get; set; }

        /// <summary>
        /// 同行业年限
        /// </summary>
        public float BeforeWorkYear { get; set; }
        /// <summary>
        /// 入职时间
        /// </summary>
        public DateTime JoinWorkDate { get; set; }
        /// <summary>
        /// 办公电话
        /// </summary>
        public string OfficePhone { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 短号
        /// </summary>
        public string MobileCutty { get; set; }

        /// <summary>
        /// 公司电话
        /// </summary>
        public string CompanyPhone { get; set; }

        /// <summary>
        /// 公司电话短号
        /// </summary>
        public string CompanyCutty { get; set; }

        /// <summary>
        /// 带人员
        /// </summary>
        public string CareerGuideUserCode { get; set; }

        /// <summary>
        /// 带人员
        /// </summary>
        public Int64 CareerGuideUserID { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }
    }

    /// <summary>
    ///  照片实体
    /// </summary>
     public class UserPhotoE :NSEntityBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// 文件内容
        /// </summary>
        public string FileContent { get; set; }
    }
     #endregion

    #region v20150106 考勤人员对应关系
    /// <summary>
    /// 人员响应Entity
    /// </summary>
    public class UserResponseE
    {
        //用户id
        public Int64 UserID { get; set; }
    }


    /// <summary>
    /// 人员响应Entity
    /// </summary>
    public class UserResponseEForMoreInfo
    {
        //用户id
        public Int64 UserID { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

    }
    #endregion

    #region 员工签到相关Entity

    /// <summary>
    /// 签到实体
    /// </summary>
    public class UserWorkCheckE : NSEntityBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 终端编码
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// 终端编码
        /// </summary>
        public string DeviceInfo { get; set; }

        /// <summary>
        /// 状态编码
        /// </summary>
        public string AuditStatus { get; set; }

        /// <summary>
        /// 本月切换账号次数
        /// </summary>
        public int MonthSwitchNum { get; set; }
        /// <summary>
        /// 坐标
        /// </summary>
        public decimal Approximation { get; set; }

        /// <summary>
        /// 照片内容标识
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 照片修改时间
        /// </summary>
        public DateTime FileUpdateTime { get; set; }
        /// <summary>
        /// 签到日期
        /// </summary>
        public DateTime? CheckDate { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 分公司名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 上级主管名称
        /// </summary>
        public string AncestorName { get; set; }

        /// <summary>
        /// 照片Url
        /// </summary>
        public string PhotoUrl { get; set; }

        /// <summary>
        /// 上下班状态
        /// </summary>
        public string WorkRecord { get; set; }
        /// <summary>
        /// 真实记录
        /// </summary>
        public string RealRecord { get; set; }

    }

    #endregion

    #region 员工团队签到授权相关Entity

    /// <summary>
    /// 人员签到实体
    /// </summary>
    public class UserTeamWorkCheckRightE : NSEntityBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID { get; set; }

        /// <summary>
        /// 是否有权限
        /// </summary>
        public int Right { get; set; }
    }

    #endregion

    #region 人员集成相关Entity

    /// <summary>
    /// 用户实体
    /// </summary>
    public class UserInfoEForHT : NSEntityBase
    {

        /// <summary>
        /// 公司ID
        /// </summary>
        public Int64? DepartmentID { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime { get; set; }
    }

    /// <summary>
    /// 响应机构Entity
    /// </summary>
    public class DepartmentResponseEForHT
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        public Int64 DepartmentID { get; set; }
        /// <summary>
        /// 上级机构ID
        /// </summary>
        public Int64 FatherDepartmentID { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public Int64 OrderID { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateTime { get; set; }

    }
    #endregion
}
