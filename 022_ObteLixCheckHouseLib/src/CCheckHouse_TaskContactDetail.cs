using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Base = COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>The handling of a check detail by the support company (CheckHouse_TaskContact, one a check result detail).</summary>
    public class CCheckHouse_TaskContactDetail : CBase
    {
        public CCheckHouse_TaskContactDetail()
        {
        }

        /// <summary>Sets how the problem of a check result detail was dealt with (DoResult).</summary>
        public bool UpdateDoResult(long checkResultDetailID, string doResult)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckResultDetailID", SqlDbType.BigInt, 0, checkResultDetailID);
            pl.addParameter("@DoResult", SqlDbType.VarChar, 50, doResult);
            ReturnCode rc = DataSource.Execute("update CheckHouse_TaskContact set DoResult=@DoResult where CheckResultDetailID=@CheckResultDetailID", pl);
            return rc.Code > 0;
        }
    }
}
