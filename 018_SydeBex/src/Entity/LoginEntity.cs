/*
 * Three data holders for user lookup and saving. SaveUserInfo carries phone, account, name, staff
 * number and password. GetUserInfoRequest carries an account plus an int type for a query, and
 * GetUserInfoResponse returns a phone and a name. Every property simply reads or writes its
 * backing field with no checks.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// There is no constructor, so every string field is null until it is assigned.
    /// </summary>
    public class SaveUserInfo
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        private string mobilePhone;
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        /// <summary>
        /// 登陆帐号
        /// </summary>
        private string account;
        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        /// <summary>
        /// 中文名称
        /// </summary>
        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// 工号
        /// </summary>
        private string number;
        public string Number
        {
            get { return number; }
            set { number = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        private string password;
        /// <summary>
        /// Returns and stores the value exactly as it was assigned; this class does no hashing or
        /// trimming.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }

    /// <summary>
    /// 查询姓名Request
    /// </summary>
    public class GetUserInfoRequest
    {
        /// <summary>
        /// 登陆帐号
        /// </summary>
        private string account;
        /// <summary>
        /// Shares only its name with SaveUserInfo.Account; the two classes are not linked in code.
        /// </summary>
        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        private int type;
        /// <summary>
        /// An int whose meaning is not defined in this class; it is 0 if the caller never sets it.
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
    }
    /// <summary>
    /// 查询人员信息返回类
    /// </summary>
    public class GetUserInfoResponse
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        private string mobilePhone;
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
    }
}
