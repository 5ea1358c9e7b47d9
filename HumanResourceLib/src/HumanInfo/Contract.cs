using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The labour contracts of the employees (HR_Contract).</summary>
    public class Contract
    {
        /// <summary>Ends (解除) the employee's contracts not yet ended on the given day.</summary>
        public ReturnCode Balk(string BalkDate, string UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BalkDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(BalkDate));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            return DataSource.Execute("update HR_Contract set BalkDate = @BalkDate where UserID = @UserID and BalkDate is null", pl);
        }
    }
}
