using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The log of a system upgrade (System_UpgradeLog): the step it is at and how that step went.</summary>
    public class SystemUpgradeLog
    {
        /// <summary>Records the step, its result (0 unknown, 1 success, 2 failure) and a message on one upgrade's row.</summary>
        public ReturnCode Update(long UpgradeLogID, int UpgradeStep, int UpgradeResult, string Summary)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, UpgradeLogID);
            pl.addParameter("@UpgradeStep", SqlDbType.Int, 0, UpgradeStep);
            pl.addParameter("@UpgradeResult", SqlDbType.Int, 0, UpgradeResult);
            pl.addParameter("@Summary", SqlDbType.NVarChar, -1, Summary);
            return DataSource.Execute("Update System_UpgradeLog Set UpgradeStep=@UpgradeStep,UpgradeResult=@UpgradeResult,Summary=@Summary Where ID=@ID", pl);
        }
    }
}
