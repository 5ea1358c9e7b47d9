using System.Collections.Generic;

namespace SydeBex.Entity.System
{        
    /// <summary>
    /// 泰程配置类
    /// </summary>
    public class TTTCEntity
    {
        /// <summary>
        /// 泰程接口域名
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 账号token
        /// </summary>
        public string token { get; set; }
    }

    /// <summary>
    /// 云管家分页同步请求
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CALVIFENSyncEntity<T>
    {
        /// <summary>
        /// 总页数
        /// </summary>
        public int RecordMaxPage { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int RecordCurrentPage { get; set; }
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 记录列表
        /// </summary>
        public List<T> RecordList { get; set; }
    }

    /// <summary>
    /// 云管家统一接口的推送信息
    /// </summary>
    public class CALVIFENPostEntity
    {
        /// <summary>
        /// 用户，角色，部门
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 企业标识
        /// </summary>
        public string SyncID { get; set; }
        /// <summary>
        /// 外部角色唯一标示
        /// </summary>
        public string RoleID { get; set; }
        /// <summary>
        /// 上次同步时间
        /// </summary>
        public string LastSyncTime { get; set; }
        /// <summary>
        /// 第几页
        /// </summary>
        public string Page { get; set; }
        /// <summary>
        /// 每页大小
        /// </summary>
        public string PageSize { get; set; }
    }

    /// <summary>
    /// 同步云管家部门数据实体
    /// </summary>
    public class CALVIFENSyncDep
    {
        /// <summary>
        /// 标准编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public string Oid { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 上级部门Id
        /// </summary>
        public string ParentId { get; set; }
        /// <summary>
        /// 操作类型 1增 2删 3改
        /// </summary>
        public int OperationType { get; set; }
        /// <summary>
        /// 企业标识码
        /// </summary>
        public string SyncId { get; set; }
    }

    /// <summary>
    /// 同步云管家员工数据实体
    /// </summary>
    public class CALVIFENSyncUser
    {
        /// <summary>
        /// 标准编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 员工ID
        /// </summary>
        public string Sid { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public string OrgId { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 性别 1男2女3未知
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        /// 1在职2离职
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 操作类型 1增 2删 3改
        /// </summary>
        public int OperationType { get; set; }
        /// <summary>
        /// 企业标识码
        /// </summary>
        public string SyncId { get; set; }
    }

    /// <summary>
    /// 统一接口员工账号用户信息
    /// </summary>
    public class SyncUserBasic
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 登录用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 登录账号，用户验证登录，一般为手机号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 账号状态 使用状态 0：否  1 ：是
        /// </summary>
        public int UserStatus { get; set; }
        /// <summary>
        /// Left unset, this flag is 0, like UserStatus, so an account built without assigning it
        /// goes out with 0. The code gives no range for it, so keep its values matched to what the
        /// receiving side accepts.
        /// </summary>
        public int IsDifficulty { get; set; }
    }
}
