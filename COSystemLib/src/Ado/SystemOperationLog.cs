using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>Rows of System_OperationLog: who did what, from where, of which kind.</summary>
    public class SystemOperationLog
    {
        private const string InsertSql = "insert into System_OperationLog (UserID, Summary, OperatorDate, IP, TypeID) values (@UserID, @Summary, getdate(), @IP, @TypeID)";

        public ReturnCode add(string summary)
        {
            return Write(SystemUsers.UserID.ToString(), summary, SystemUsers.UserHostAddress, "0");
        }

        public ReturnCode add(string summary, string typeId)
        {
            return Write(SystemUsers.UserID.ToString(), summary, SystemUsers.UserHostAddress, typeId);
        }

        public ReturnCode add(string userId, string summary, string ip)
        {
            return Write(userId, summary, ip, "0");
        }

        /// <summary>An entry of the current user about a business record: its kind, the name of its key (TypeIDName) and the key (BusinessID).</summary>
        public ReturnCode add(string summary, string typeId, string typeName, string businessId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, SystemUsers.UserHostAddress);
            pl.addParameter("@TypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(typeId));
            pl.addParameter("@TypeIDName", SqlDbType.NVarChar, 100, typeName);
            pl.addParameter("@BusinessID", SqlDbType.VarChar, 50, businessId);
            return DataSource.Execute("insert into System_OperationLog (UserID, Summary, OperatorDate, IP, TypeID, TypeIDName, BusinessID) values (@UserID, @Summary, getdate(), @IP, @TypeID, @TypeIDName, @BusinessID)", pl);
        }

        public ReturnCode add(string summary, string typeId, string typeName, long businessId)
        {
            return add(summary, typeId, typeName, businessId.ToString());
        }

        private static ReturnCode Write(string userId, string summary, string ip, string typeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, ip);
            pl.addParameter("@TypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(typeId));
            return DataSource.Execute(InsertSql, pl);
        }
    

        /// <summary>The entry of a user, from an address, of a kind; the last value is not kept by the log.</summary>
        public ReturnCode add(string userId, string summary, string ip, string typeId, int flag)
        {
            return Write(userId, summary, ip, typeId);
        }

        /// <summary>As add(userId, summary, ip, typeId, flag); the menu name is not kept by the log.</summary>
        public ReturnCode add(string userId, string summary, string ip, string typeId, string typeName, int flag)
        {
            return Write(userId, summary, ip, typeId);
        }
    }
}
