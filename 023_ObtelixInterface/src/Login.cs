/*
 * Holds the values of a login request as settable properties and writes a mobile token key for a
 * user through stored procedures. The string-keyed overloads all end in the seven-argument method.
 * That method takes the user ID from the text before the first underscore of userIDMac and calls
 * System_MobileTokenKey_SaveMore. The long-userID overload calls System_MobileTokenKey_Save with
 * the MAC and account instead. The save methods read only their arguments, never the properties,
 * and each call builds its own SqlConnection from SysConfig.ConnectionString and hands it to
 * DataSource.RunProc.
 */
using System;
using System.Web;
using COSystemLib.Base;
using COSystemLib;
using System.Data;
using System.Data.SqlClient;

namespace Obtelix.Interface
{
    public class Login
    {
        #region 可用变量

        private int accountKind;
        private string account;
        private string password;
        private string newPassword;
        private string mac;
        private string pushClientID;
        private long houseID;
        private string deviceInfo;
        private string packageName;
        private string clientVersionID;
        private string companyID;

        #endregion


        #region 可用变量的属性
        /// <summary>
        /// 要注销的账户的账户类型:0帐号(先拿account去匹配帐号是否存在)  1userID(account就是这个用户ID)  2gser4(account就是这个工号,已保留暂不使用)
        /// </summary>
        public int AccountKind
        {
            set { accountKind = value; }
            get { return accountKind; }
        }

        public string Account
        {
            get
            {
                return account;
            }
            set
            {
                account = value;
            }
        }

        public string PassWord
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public string NewPassWord
        {
            get
            {
                return newPassword;
            }
            set
            {
                newPassword = value;
            }
        }

        public string Mac
        {
            get
            {
                return mac;
            }
            set
            {
                mac = value;
            }
        }


        public string PushClientID
        {
            get
            {
                return pushClientID;
            }
            set
            {
                pushClientID = value;
            }
        }

        public long HouseID
        {
            get
            {
                return houseID;
            }
            set
            {
                houseID = value;
            }
        }
        public string DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            set
            {
                deviceInfo = value;
            }
        }

        public string PackageName
        {
            get
            {
                return packageName;
            }
            set
            {
                packageName = value;
            }
        }
        public string ClientVersionID
        {
            get
            {
                return clientVersionID;
            }
            set
            {
                clientVersionID = value;
            }
        }

        public string CompanyID
        {
            get
            {
                return companyID;
            }
            set
            {
                companyID = value;
            }
        }

        #endregion

        /// <summary>
        /// Shortest overload: the push client, device, package and client version values are passed
        /// as empty strings and the house ID as -1 to the seven-argument overload.
        /// </summary>
        public COSystemLib.Base.ReturnCode MobileTokenKeySave(string userIDMac, string NWExID)
        {
            return MobileTokenKeySave(userIDMac, NWExID, "", -1, "","","");
        }
        
        /// <summary>
        /// Sends every argument as a named parameter to System_MobileTokenKey_SaveMore and returns
        /// only the ReturnCode from DataSource.RunProc; the declared sizes (100, 500, 8000, 255)
        /// are the lengths the parameters are declared with.
        /// </summary>
        public COSystemLib.Base.ReturnCode MobileTokenKeySave(string userIDMac, string NWExID, string pushClientID, long houseID, string DeviceInfo, string packageName,string clientVersionID)
        {
            // The text before the first '_' becomes @UserID. For "1_mac" that is "1"; a key with
            // no underscore is used whole.
            string userID = userIDMac.Split('_')[0];
            // A new connection is created on every call and passed to RunProc, so nothing is
            // shared between calls.
            SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            pList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);
            pList.addParameter("@userIDMac", System.Data.SqlDbType.VarChar, 100, userIDMac);
            pList.addParameter("@PushClientID", System.Data.SqlDbType.VarChar, 100, pushClientID);
            pList.addParameter("@NWExID", System.Data.SqlDbType.VarChar, 500, NWExID);
            pList.addParameter("@DeviceInfo", System.Data.SqlDbType.VarChar, 8000, DeviceInfo);
            pList.addParameter("@packageName", System.Data.SqlDbType.VarChar, 255, packageName);
            pList.addParameter("@clientVersionID", System.Data.SqlDbType.VarChar, 255, clientVersionID);
            // Whatever RunProc puts in this table stays local; callers see only the returned
            // ReturnCode.
            DataTable dtData = new DataTable();
            return DataSource.RunProc(conn, "System_MobileTokenKey_SaveMore", pList, dtData);
        }
        
        /// <summary>
        /// Five-argument overload: packageName and clientVersionID are sent as empty strings.
        /// </summary>
        public COSystemLib.Base.ReturnCode MobileTokenKeySave(string userIDMac, string NWExID, string pushClientID, long houseID,string DeviceInfo) {
            return MobileTokenKeySave(userIDMac, NWExID,pushClientID,houseID, DeviceInfo,"","");
        }

        public COSystemLib.Base.ReturnCode MobileTokenKeySave(long userID, string Mac, string account, string pushClientID)
        {
            string userIDMac = userID + "_" + Mac;
            SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            pList.addParameter("@Mac", System.Data.SqlDbType.VarChar, 100, Mac);
            pList.addParameter("@Account", System.Data.SqlDbType.VarChar, 100, account);
            pList.addParameter("@PushClientID", System.Data.SqlDbType.VarChar, 100, pushClientID);
            DataTable dtData = new DataTable();
            return DataSource.RunProc(conn, "System_MobileTokenKey_Save", pList, dtData);
        }
    }
}
