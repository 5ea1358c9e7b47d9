/*
 * Fetches a user's care reminders and fills in their text. In each row it replaces the "[姓名]"
 * placeholder with the current user's name. It turns CRLF into <br /> in Content and inserts the
 * text into the Html template at "(Content)". The rows are then mapped to UserRemindE and packaged
 * as the response. Mapping errors return code "4000".
 */
using System; 
using System.Data;
using COSystemLib.Base;
using HumanResourceLib;

namespace SydeBex.HR.HumanInfo
{
    /// <summary>
    /// 系统用户关怀
    /// </summary>
    public class SystemUserRemind
    {
        public SystemUserRemind()
        {
        }

        /// <summary>
        /// 获取用户系统关怀设置
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData GetUserRemind(string UserID)
        {
            DataTable dt = new HumanResourceLib.HumanInfo.UserCare().UserRemindQuery(UserID);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string cnt = dr["Content"].ToString();
                    cnt = cnt.Replace("[姓名]", COSystemLib.Ado.SystemUsers.UserName);
                    dr["Content"] = cnt.Replace("\r\n", "<br />");
                    // Html receives the name-substituted text with its original line breaks,
                    // because cnt is not reassigned after the <br /> replacement.
                    dr["Html"] = dr["Html"].ToString().Replace("(Content)", cnt);
                }
            }

            // Only the mapping and packaging are inside the try block; errors in the text loop
            // above are not caught here.
            try
            {
                NSList<SydeBex.Entity.HR.HumanInfo.UserRemindE> nsList = new NSList<SydeBex.Entity.HR.HumanInfo.UserRemindE>(dt);
                return Package.GetResponseData<SydeBex.Entity.HR.HumanInfo.UserRemindE>(nsList);
            }
            catch (Exception ex)
            {
                return new ResponseData { NWRespCode = "4000", NWErrMsg = "处理失败！" + ex.Message };
            }
        }
    }
}
