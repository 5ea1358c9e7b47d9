using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The push messages sent to the mobile clients (System_MobileMsgPush).</summary>
    public class SystemMobileMsgPush
    {
        /// <summary>Marks one message of the user as read.</summary>
        public ReturnCode SetPushMsgRead(long id, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return DataSource.Execute("update System_MobileMsgPush set IsRead = 1 where ID = @ID and UserID = @UserID", pl);
        }

        /// <summary>Marks the user's messages of a business record as read.</summary>
        public ReturnCode SetPushMsgRead(int businessKind, long businessID, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessKind", SqlDbType.Int, 4, businessKind);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 8, businessID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return DataSource.Execute("update System_MobileMsgPush set IsRead = 1 where BusinessKind = @BusinessKind and BusinessID = @BusinessID and UserID = @UserID", pl);
        }

        /// <summary>Marks the user's messages of a business record and sub-record as read.</summary>
        public ReturnCode SetPushMsgRead(int businessKind, long businessID, long businessSubID, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessKind", SqlDbType.Int, 4, businessKind);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 8, businessID);
            pl.addParameter("@BusinessSubID", SqlDbType.BigInt, 8, businessSubID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return DataSource.Execute("update System_MobileMsgPush set IsRead = 1 where BusinessKind = @BusinessKind and BusinessID = @BusinessID and BusinessSubID = @BusinessSubID and UserID = @UserID", pl);
        }
    }
}
