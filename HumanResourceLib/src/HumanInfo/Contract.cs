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

        /// <summary>Adds a contract signed by the employee: its code and kind, the day signed and the days it runs.</summary>
        public ReturnCode Add(long UserID, string ContractCode, string ContractType, System.DateTime SignDate, System.DateTime BeginDate, System.DateTime EndDate, string Remark)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@ContractCode", SqlDbType.VarChar, 50, ContractCode);
            pl.addParameter("@ContractType", SqlDbType.VarChar, 50, ContractType);
            pl.addParameter("@SignDate", SqlDbType.DateTime, 0, SignDate);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, EndDate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 800, Remark);
            return DataSource.Execute("insert into HR_Contract (UserID, ContractCode, ContractType, SignDate, BeginDate, EndDate, Remark) "
                + "values (@UserID, @ContractCode, @ContractType, @SignDate, @BeginDate, @EndDate, @Remark)", pl);
        }
    }
}
