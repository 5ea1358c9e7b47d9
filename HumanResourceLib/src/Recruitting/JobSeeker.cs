using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Recruitting
{
    /// <summary>The job seekers (WEB_JobSeeker) and the log of the HR interface (System_OperationLog).</summary>
    public class JobSeeker
    {
        /// <summary>The job seeker with the given ID.</summary>
        public DataTable GetJobInfo(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WEB_JobSeeker WITH(NOLOCK) Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>Writes one entry of the HR interface's log: what came in or went wrong, about which record.</summary>
        public ReturnCode InsertEHRLog(string BusinessID, string Summary, string TypeID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, Summary);
            pl.addParameter("@IP", SqlDbType.VarChar, 50, SystemUsers.UserHostAddress);
            pl.addParameter("@TypeID", SqlDbType.VarChar, 50, TypeID);
            pl.addParameter("@BusinessID", SqlDbType.VarChar, 50, BusinessID);
            return DataSource.Execute("insert into System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID,BusinessID) values(@UserID,@Summary,getdate(),@IP,@TypeID,@BusinessID)", pl);
        }
    }
}
