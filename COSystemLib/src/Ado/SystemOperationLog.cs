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
            return add(SystemUsers.UserID.ToString(), summary, SystemUsers.UserHostAddress, "0");
        }

        public ReturnCode add(string summary, string typeId)
        {
            return add(SystemUsers.UserID.ToString(), summary, SystemUsers.UserHostAddress, typeId);
        }

        public ReturnCode add(string userId, string summary, string ip)
        {
            return add(userId, summary, ip, "0");
        }

        public ReturnCode add(string userId, string summary, string ip, string typeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, ip);
            pl.addParameter("@TypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(typeId));
            return DataSource.Execute(InsertSql, pl);
        }
    

        /// <summary>As add(userId, summary, ip, typeId); the last value is not kept by the log.</summary>
        public ReturnCode add(string userId, string summary, string ip, string typeId, int flag)
        {
            return add(userId, summary, ip, typeId);
        }

        /// <summary>As add(userId, summary, ip, typeId); the menu name and the last value are not kept by the log.</summary>
        public ReturnCode add(string userId, string summary, string ip, string typeId, string typeName, int flag)
        {
            return add(userId, summary, ip, typeId);
        }
    }
}
