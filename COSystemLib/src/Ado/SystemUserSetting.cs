using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// The settings of the user of the current request (e.g. "Default_Precinct"), one value a name,
    /// kept in System_UserSetting.
    /// </summary>
    public class SystemUserSetting
    {
        /// <summary>The user's value of the setting; "" where he has none or it cannot be read.</summary>
        public string Get(string settingName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@SettingName", SqlDbType.VarChar, 50, settingName);
            DataTable dt = new DataTable();
            DataSource.Query("select SettingValue from System_UserSetting with(nolock) where UserID=@UserID and SettingName=@SettingName", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>Keeps the user's value of the setting; the rows written, negative on failure.</summary>
        public ReturnCode Set(string settingName, string settingValue)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@SettingName", SqlDbType.VarChar, 50, settingName);
            pl.addParameter("@SettingValue", SqlDbType.NVarChar, 500, settingValue);
            return DataSource.Execute(@"update System_UserSetting set SettingValue=@SettingValue where UserID=@UserID and SettingName=@SettingName
if @@ROWCOUNT=0 insert into System_UserSetting(UserID,SettingName,SettingValue) values(@UserID,@SettingName,@SettingValue)", pl);
        }
    }
}
