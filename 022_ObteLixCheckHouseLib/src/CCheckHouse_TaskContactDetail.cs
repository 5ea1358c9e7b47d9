using System.Data;
using COSystemLib;
using Base = COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 验房问题的整改联系(CheckHouse_TaskContact)，按验房明细
    /// </summary>
    public class CCheckHouse_TaskContactDetail : CBase
    {
        /// <summary>
        /// 验房明细的处理结果
        /// </summary>
        public bool UpdateDoResult(long checkResultDetailID, string doResult)
        {
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@CheckResultDetailID", SqlDbType.BigInt, 8, checkResultDetailID);
            pl.addParameter("@DoResult", SqlDbType.VarChar, 50, doResult);
            return DataSource.Execute("update CheckHouse_TaskContact set DoResult=@DoResult where CheckResultDetailID=@CheckResultDetailID", pl).Code >= 0;
        }
    }
}
