using System.Data;
using COSystemLib;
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
            return new HumanInfo.SystemEHRLog().add(Summary, TypeID, BusinessID, null);
        }
    }
}
