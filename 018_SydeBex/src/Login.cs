/*
 * Checks a mobile user's account and password against System_Users, changes that password, and
 * stores, reads and deletes per-device key rows in System_MobileTokenKey. Account, PassWord and
 * NewPassWord are set on the object before Auth or ChangePassWord runs. Both methods go through
 * FindUser, which decrypts the stored password and compares it. A device key is addressed by a
 * UserIDMac string made of the user ID, an underscore and the device value; Logout builds that
 * string, and the first MobileTokenKeySave overload splits it back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.BLL;

namespace SydeBex
{
    /// <summary>
    /// 移动端登录：账号验证、登出、修改密码、移动端Key(System_MobileTokenKey)的保存与读取。
    /// 登录字段与Key的保存继承自 Obtelix.Interface.Login。
    /// </summary>
    public class Login : Obtelix.Interface.Login
    {
        /// <summary>
        /// 客户端标识
        /// </summary>
        public string ClientFlag { get; set; }

        /// <summary>
        /// 推送Token
        /// </summary>
        public string PushClientToken { get; set; }

        /// <summary>
        /// 账号密码验证(System_Users，密码按 PublicFuction.Encrypt 保存)，成功时 UserID 为登录用户，
        /// Record[0] 为 LoginInfoEntity(用户及其部门 System_Department)
        /// </summary>
        public ResponseData Auth(ref long UserID)
        {
            DataTable dt = new DataTable();
            // The left join keeps a user whose DepartmentID has no department row; DepartmentName
            // and AncestorName then come back as null.
            ReturnCode rc = FindUser("select u.*,d.DepartmentName,d.AncestorName from System_Users u with(nolock) left join System_Department d with(nolock) on u.DepartmentID=d.DepartmentID where u.Account=@Account", dt);
            // A query failure is returned first with its own code, so it is never reported as a
            // wrong password.
            if (rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            // An unknown account and a wrong password both arrive here as an empty table, so the
            // caller cannot tell them apart.
            if (dt.Rows.Count == 0)
            {
                return new ResponseData("-1", "用户名或密码错误");
            }
            // Only the first row is used; if several users share the account, the others are
            // ignored.
            LoginInfoEntity info = ConvertHelper<LoginInfoEntity>.FillModel(dt.Rows[0]);
            UserID = info.UserId;
            ResponseData response = new ResponseData("0000", "处理成功");
            response.RecordCount = 1;
            response.Record.Add(info);
            return response;
        }

        /// <summary>
        /// 账号(Account)的 System_Users 行；账号不存在或密码(PassWord)不符时表为空
        /// </summary>
        private ReturnCode FindUser(string sql, DataTable dt)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 100, Account);
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            // Only the first row's password is checked, and on a mismatch every row is cleared.
            // The stored value is decrypted and compared with the plain PassWord through string
            // inequality, so the comparison is case-sensitive.
            if (dt.Rows.Count > 0 && PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["Password"])) != PassWord)
            {
                dt.Rows.Clear();
            }
            return rc;
        }

        /// <summary>
        /// 读取库中保存的Key(System_MobileTokenKey 中 UserID_Mac 的行)
        /// </summary>
        public TokenKey MobileTokenKeyGet(string userIDMac)
        {
            TokenKey token = new TokenKey();
            ParameterList pl = new ParameterList();
            pl.addParameter("@userIDMac", SqlDbType.VarChar, 100, userIDMac);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("select * from System_MobileTokenKey with(nolock) where UserIDMac=@userIDMac", pl, dt);
            // On a failed query or a missing row, the new unfilled TokenKey is returned, so the
            // result is never null.
            if (rc.Code >= 0 && dt.Rows.Count > 0)
            {
                token = ConvertHelper<TokenKey>.FillModel(dt.Rows[0]);
            }
            return token;
        }

        /// <summary>
        /// Saves a device key through System_MobileTokenKey_SaveMore, including device, package and
        /// version details that the other overload does not send.
        /// </summary>
        public ReturnCode MobileTokenKeySave(string userIDMac, string NWExID, string pushClientID, long houseID, string DeviceInfo, string packageName, string clientVersionID, string clientFlag, string pushClientToken)
        {
            // The user ID is the text before the first underscore: "1001_A1B2" gives "1001". A
            // string with no underscore is used whole.
            string userID = userIDMac.Split('_')[0];
            SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pList.addParameter("@userIDMac", SqlDbType.VarChar, 100, userIDMac);
            pList.addParameter("@PushClientID", SqlDbType.VarChar, 100, pushClientID);
            pList.addParameter("@NWExID", SqlDbType.VarChar, 500, NWExID);
            pList.addParameter("@DeviceInfo", SqlDbType.VarChar, 8000, DeviceInfo);
            pList.addParameter("@packageName", SqlDbType.VarChar, 255, packageName);
            pList.addParameter("@clientVersionID", SqlDbType.VarChar, 255, clientVersionID);
            pList.addParameter("@ClientFlag", SqlDbType.VarChar, 50, clientFlag);
            pList.addParameter("@PushClientToken", SqlDbType.VarChar, 500, pushClientToken);
            DataTable dtData = new DataTable();
            return DataSource.RunProc(conn, "System_MobileTokenKey_SaveMore", pList, dtData);
        }

        /// <summary>
        /// Saves a device key through System_MobileTokenKey_Save. Unlike the other overload, it
        /// takes the user ID and the device value separately, together with the account.
        /// </summary>
        public ReturnCode MobileTokenKeySave(long userID, string Mac, string account, string pushClientID, string clientFlag, string pushClientToken)
        {
            SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pList.addParameter("@Mac", SqlDbType.VarChar, 100, Mac);
            pList.addParameter("@Account", SqlDbType.VarChar, 100, account);
            pList.addParameter("@PushClientID", SqlDbType.VarChar, 100, pushClientID);
            pList.addParameter("@ClientFlag", SqlDbType.VarChar, 50, clientFlag);
            pList.addParameter("@PushClientToken", SqlDbType.VarChar, 500, pushClientToken);
            DataTable dtData = new DataTable();
            return DataSource.RunProc(conn, "System_MobileTokenKey_Save", pList, dtData);
        }

        /// <summary>
        /// 登出：删除该设备的Key
        /// </summary>
        public ResponseData Logout(long UserID, string mac)
        {
            ParameterList pl = new ParameterList();
            // Builds the same UserIDMac form the key rows use: user 1001 and device "A1B2" give
            // "1001_A1B2".
            pl.addParameter("@UserIDMac", SqlDbType.VarChar, 500, UserID + "_" + mac);
            // Deletes only that one device's row; the keys of the user's other devices stay.
            ReturnCode rc = DataSource.Execute("delete from System_MobileTokenKey where UserIDMac=@UserIDMac", pl);
            if (rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            return new ResponseData("0000", "处理成功");
        }

        /// <summary>
        /// 修改密码：Account 的旧密码 PassWord 改为 NewPassWord(System_Users，按 PublicFuction.Encrypt 保存)
        /// </summary>
        public ResponseData ChangePassWord()
        {
            // This check runs before any database access, so an empty new password never reaches
            // the update.
            if (String.IsNullOrEmpty(NewPassWord))
            {
                return new ResponseData("-1", "新密码不能为空");
            }
            DataTable dt = new DataTable();
            // Uses the same password check as Auth, so the old password must match before anything
            // is written.
            ReturnCode rc = FindUser("select Password from System_Users with(nolock) where Account=@Account", dt);
            if (rc.Code >= 0 && dt.Rows.Count == 0)
            {
                return new ResponseData("-1", "用户名或密码错误");
            }
            // The update runs only when the lookup succeeded. Its result replaces rc, so the check
            // below reports a failure from either step.
            if (rc.Code >= 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@Account", SqlDbType.VarChar, 100, Account);
                // The password is stored encrypted, in the same form FindUser decrypts at the next
                // login.
                pl.addParameter("@Password", SqlDbType.VarChar, 200, PublicFuction.Encrypt(NewPassWord));
                rc = DataSource.Execute("update System_Users set Password=@Password where Account=@Account", pl);
            }
            if (rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            return new ResponseData("0000", "处理成功");
        }

        /// <summary>
        /// 同一用户在其它设备登录时，向其它设备推送登出消息
        /// </summary>
        public void SendLogoutMsgToOtherDev(long UserID, string userIDMac)
        {
            // Inserts one row for each other device of this user that has a non-empty
            // PushClientID; the current device, matched by UserIDMac, is skipped. Ticker and Title
            // both take @Title, and BusinessID is 0.
            string sql = @"
INSERT INTO dbo.System_MobileMsgPush (PushKind,UserID,Ticker,Title,Text,PushClientID,BusinessKind,BusinessID,PushDate)
SELECT @PushKind,@UserID,@Title,@Title,@Content,PushClientID,@BusinessKind,0,GETDATE()
FROM System_MobileTokenKey a WHERE a.UserID = @UserID AND a.UserIDMac <> @UserIDMac AND ISNULL(a.PushClientID,'') <> ''";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PushKind", SqlDbType.Int, 4, 1);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@UserIDMac", SqlDbType.VarChar, 500, userIDMac);
            pl.addParameter("@Title", SqlDbType.NVarChar, 20, "登出");
            pl.addParameter("@Content", SqlDbType.NVarChar, 500, "您的账号已在其它设备登录");
            pl.addParameter("@BusinessKind", SqlDbType.VarChar, 50, "Logout");
            DataSource.Execute(sql, pl);
        }
    }
}
