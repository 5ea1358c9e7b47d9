/*
 * Lists a user's timed messages page by page and creates new ones. GetTimeMessageList filters
 * System_TimeMessage by recipient account and an optional read flag, numbers the rows by ID and
 * returns one page. Every entry gets the same sign-on link, built from the static base url and an
 * encrypted "account|timestamp" string. AddTimeMessage finds the recipient by mobile phone and
 * inserts through the data-access class. It uses SystemUsers.UserID as the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using COSystemLib.Base;
using COSystemLib.Log;
using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{
    public class SystemTimeMessage
    {
        /// <summary>
        /// Being static, the base url is read once, when the class is first used. Later changes to
        /// that parameter are not seen until the process restarts.
        /// </summary>
        static string url = new COSystemLib.Ado.SystemParamValue().getParamValue
 ("901001", "90");

        public List<TimeMessageEntity> GetTimeMessageList(string Account, string isread,int page,int pagesize)
        {
            // Adding a trailing slash keeps the relative page path appended below from joining
            // onto the last path segment.
            string rootUrl = url.EndsWith("/") == true ? url : url + "/"; 
            string strRead = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", Account);
            // The read filter and its parameter are added only when isread is non-empty. Without
            // it, read and unread messages are both listed.
            if (!string.IsNullOrEmpty(isread))
            {
                strRead = " and isread=@isread";
                pl.addParameter("@isread", isread);
            }
            // Only zero is replaced by the defaults (page 1, 20 per page). Negative values pass
            // through unchanged.
            if (page == 0) page = 1;
            if (pagesize == 0) pagesize = 20;
            // Row bounds are inclusive and 1-based. For example, page 3 with pagesize 20 gives
            // start 41 and end 60.
            int start = (page - 1) * pagesize + 1;
            int end = page * pagesize;
            // ROW_NUMBER is applied after the account and read filters, so page bounds count only
            // the matching messages, ordered by ID.
            string sql = string.Format(@"select * from (select a.ID,SendUserID,b.UserName,content,SendDateTime,Location,WakeDateTime,isread,ROW_NUMBER() OVER(ORDER BY a.ID) AS Row from System_TimeMessage a with(nolock)
left join System_Users b with(nolock) on a.SendUserID = b.id
left join System_Users c with(nolock) on a.ToUserID = c.id
where c.Account =@Account{0}) d where d.row between {1} and {2} ", strRead, start, end);
            DataTable dtMessage = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dtMessage);
            DataSet ds = new DataSet();
            ds.Tables.Add(dtMessage);

            // One token is built per call, and all messages in the returned page share it.
            string urlstr = string.Format("{0}|{1}", Account, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            urlstr = new Obtelix.Interface.OADes().EncryStrHex(urlstr);
            List<TimeMessageEntity> listEnt = new List<TimeMessageEntity>();
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TimeMessageEntity ent = new TimeMessageEntity();
                    ent.id = dr["id"].ToString();
                    ent.sendUserID = dr["sendUserID"].ToString();
                    ent.userName = dr["userName"].ToString();
                    ent.content = dr["content"].ToString();
                    ent.isread = dr["isread"].ToString();
                    ent.sendDateTime = COSystemLib.Base.PublicFuction.CNullToDate(dr["sendDateTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                    ent.wakeDateTime = COSystemLib.Base.PublicFuction.CNullToDate(dr["wakeDateTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                    // Every message links to the same menu page. Only the session token differs
                    // between calls.
                    ent.url = rootUrl + "mainui/MainUIV9ForSSO.aspx?MenuID=100580&session=" + urlstr;
                    listEnt.Add(ent);
                }
            }                               
            return listEnt;
        }

        public ReturnCode AddTimeMessage(ZNYWTimeMessageAdd tma)
        {
            DataTable dt = new DataTable();
            string sql = "select userid from System_Users with(nolock) where MobilePhone=@phone";
            ParameterList pl = new ParameterList();
            pl.addParameter("@phone", tma.ToUserPhone);
            COSystemLib.DataSource.Query(sql, pl, dt);
            // If several users share the phone number, the first returned row's userid is used.
            if (dt != null && dt.Rows.Count > 0)
            {
                Hashtable ht = new Hashtable();
                ht.Add("ToUserID", dt.Rows[0][0].ToString());
                ht.Add("SendUserID", COSystemLib.Ado.SystemUsers.UserID);
                ht.Add("Content", tma.Content);
                ht.Add("SendDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // Messages created here carry a fixed no-op Location, and their TypeID is "ZNYW".
                ht.Add("Location", "javascript:void(0);");
                ht.Add("TypeID", "ZNYW");
                return new COSystemLib.Ado.SystemTimeMessage().InsertMessage(ht);

            }
            else return new ReturnCode { Code = -999, Message = "该手机号码对应的用户不存在！" };
        }
    }
}
