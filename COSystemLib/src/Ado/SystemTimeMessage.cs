using System.Collections;
using System.Data;
using System.Text;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The instant messages shown to a user (System_TimeMessage).</summary>
    public class SystemTimeMessage
    {
        /// <summary>Adds a message; each key of the table names a column (ToUserID, SendUserID, Content, Location, ...), its value the value.</summary>
        public ReturnCode InsertMessage(Hashtable values)
        {
            StringBuilder columns = new StringBuilder();
            StringBuilder names = new StringBuilder();
            ParameterList pl = new ParameterList();
            int i = 0;
            foreach (DictionaryEntry entry in values)
            {
                if (i > 0)
                {
                    columns.Append(",");
                    names.Append(",");
                }
                columns.Append("[" + entry.Key.ToString().Replace("]", "]]") + "]");
                names.Append("@p" + i);
                pl.addParameter("@p" + i, SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(entry.Value));
                i++;
            }
            return DataSource.Execute("insert into System_TimeMessage(" + columns + ") values(" + names + ")", pl);
        }

        /// <summary>Adds a message from its values as strings; a null value is left out. The 5th, 6th and 9th
        /// values are columns that no caller names (the one caller passes null), so they are not stored.</summary>
        public ReturnCode add(string toUserID, string sendUserID, string content, string location, string value5, string value6, string sendDateTime, string wakeDateTime, string value9)
        {
            Hashtable values = new Hashtable();
            if (toUserID != null) values["ToUserID"] = toUserID;
            if (sendUserID != null) values["SendUserID"] = sendUserID;
            if (content != null) values["Content"] = content;
            if (location != null) values["Location"] = location;
            if (sendDateTime != null) values["SendDateTime"] = sendDateTime;
            if (wakeDateTime != null) values["WakeDateTime"] = wakeDateTime;
            return InsertMessage(values);
        }
    

        /// <summary>How many messages of the user of the current request are unread.</summary>
        public long getNoReadCount()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query("select count(1) from System_TimeMessage with(nolock) where ToUserID = @ToUserID and isnull(IsRead,0) = 0", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>The messages of the user of the current request that the condition (" and ...", on A) keeps, newest first.</summary>
        public DataTable findIMessage(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query("select A.*, A.ID as MessageID, B.UserName as SendUserName from System_TimeMessage A with(nolock) left join System_Users B with(nolock) on A.SendUserID = B.ID where A.ToUserID = @ToUserID " + condition + " order by A.ID desc", pl, dt);
            return dt;
        }

        /// <summary>Marks one message as woken (shown to its user).</summary>
        public ReturnCode SetWake(long messageId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, messageId);
            return DataSource.Execute("update System_TimeMessage with(rowlock) set IsWake = 1 where ID = @ID", pl);
        }

        /// <summary>Marks every woken message of the user as read.</summary>
        public ReturnCode ReadAllWakeMessage(long userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, userId);
            return DataSource.Execute("update System_TimeMessage with(rowlock) set IsRead = 1, ReadDateTime = getdate() where ToUserID = @ToUserID and IsWake = 1 and isnull(IsRead,0) = 0", pl);
        }
    }
}
