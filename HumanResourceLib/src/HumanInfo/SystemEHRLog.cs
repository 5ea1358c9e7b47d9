using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The log of the HR interfaces, kept in System_OperationLog (HumanInfo.BPM.DAL.SystemEHRLog writes through it).</summary>
    public class SystemEHRLog
    {
        private const string InsertSql = "insert into System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID,BusinessID,TypeIDName) values(@UserID,@Summary,getdate(),@IP,@TypeID,@BusinessID,@TypeIDName)";

        /// <summary>Writes one entry: the summary, its kind, and the business record it is about.</summary>
        public ReturnCode add(string Summary, string TypeID, string BusinessID, string TypeName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, Summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, SystemUsers.UserHostAddress);
            pl.addParameter("@TypeID", SqlDbType.VarChar, 50, TypeID);
            pl.addParameter("@BusinessID", SqlDbType.VarChar, 50, BusinessID);
            pl.addParameter("@TypeIDName", SqlDbType.NVarChar, 100, TypeName);
            return COSystemLib.DataSource.Execute(InsertSql, pl);
        }
    }
}
