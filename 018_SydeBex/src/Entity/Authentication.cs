/*
 * Defines the request and response shapes for looking up a user by employee number, plus the one
 * lookup that fills the response. GetAuthentication passes the number to the
 * "System_Authentication" stored procedure through DataSource.RunProc, then hands the first
 * returned table to ConvertHelper to build the response list. AuthenticationRequest is not used by
 * that method, which takes the number as a plain string.
 */
using System.Collections.Generic;
using SydeBex.BLL;
using COSystemLib.Base;
using COSystemLib;
using System.Data;


namespace SydeBex.Entity
{
    /// <summary>
    /// 登录户验证请求
    /// </summary>
    public class AuthenticationRequest
    {
        /// <summary>
        /// 员工号
        /// </summary>
        private string _NWExID;
        public string NWExID
        {
            get { return _NWExID; }
            set { _NWExID = value; }
        }
    }

    /// <summary>
    /// 登录户验证回应
    /// </summary>
    public class AuthenticationResponse
    {
        /// <summary>
        /// 账号
        /// </summary>
        private string _Account;
        /// <summary>
        /// The account is text here, so it is kept exactly as the stored procedure returns it.
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        /// <summary>
        /// 时间
        /// </summary>
        private string _KeyTime;
        /// <summary>
        /// KeyTime is held as a string, so no date parsing or time-zone handling happens in this
        /// class.
        /// </summary>
        public string KeyTime
        {
            get { return _KeyTime; }
            set { _KeyTime = value; }
        }
        /// <summary>
        /// 终端设备标识，如推送ID,clientid
        /// </summary>
        private string _PushClientID;
        public string PushClientID
        {
            get { return _PushClientID; }
            set { _PushClientID = value; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// 关联ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// HouseID is a long while the other fields are strings, so the returned column for it has
        /// to convert to a 64-bit number.
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 关联据点
        /// </summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
    }
    /// <summary>
    /// 移动端特有app的服务
    /// </summary>
    public class Authentication
    {
        /// <summary>
        /// 通过工号获取户验证消息
        /// </summary>
        /// <param name="NWExID">工号</param>
        public List<AuthenticationResponse> GetAuthentication(string NWExID)
        {
            ParameterList pl = new ParameterList();
            // The employee number goes in as a VarChar of size 500 under the name "@NWExID", which
            // has to match the stored procedure's parameter name.
            pl.addParameter("@NWExID", SqlDbType.VarChar, 500, NWExID);
            DataSet ds = new DataSet();

            // RunProc writes the procedure's result sets into ds; the returned code is stored in
            // rc, and the method never reads it.
            ReturnCode rc = DataSource.RunProc("System_Authentication", pl, ds);

            // Only the first result set is converted, so any later tables are ignored; if the
            // procedure returns no table at all, indexing Tables[0] throws.
            return ConvertHelper<AuthenticationResponse>.FillModel(ds.Tables[0]);
        }
    }
}
