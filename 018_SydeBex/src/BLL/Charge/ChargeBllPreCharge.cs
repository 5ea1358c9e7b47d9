/*
 * Fetches the pre-collection charge rows by reusing ChargeDao.QueryCharge with one argument fixed:
 * the charge-item type is always "3". Every other filter is copied from the QueryChargeEntity. The
 * resulting table is returned as it stands, so it can be combined with the rows of an ordinary
 * charge query.
 */
using System.Data;
using SydeBex.Entity.Charge;
using WyglClass.Charge;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// 预收款：同一查询条件下收费项目类型为3（预收款）的计费明细，供QueryCharge合并（参数3035151046-1）
        /// </summary>
        public DataTable QueryPreCharge(QueryChargeEntity queryEntity)
        {
            int code;
            // Arguments follow QueryCharge's positional order. The literal "3" takes the
            // charge-type slot, and code receives the status value the method writes out.
            return new ChargeDao().QueryCharge(queryEntity.PrecinctId, queryEntity.CustomerID, queryEntity.CustomerName
                , queryEntity.IdCardNo, queryEntity.MobilePhone, queryEntity.HouseID, queryEntity.HouseName, queryEntity.HouseShortName
                , queryEntity.PrecinctShortName, queryEntity.StartDate, queryEntity.EndDate, queryEntity.BeginChargeDate, queryEntity.EndChargeDate
                , "3", queryEntity.CollectType, queryEntity.UsingDBAccess, queryEntity.DBID, queryEntity.IsAll
                , queryEntity.IsTemp, queryEntity.IsNew, queryEntity.ChargeItemID, queryEntity.MainDataCode, queryEntity.IsRelatedFamily, queryEntity.ChargeBundleID
                , out code, queryEntity.ServicesID, queryEntity.LastTable, queryEntity.IsAppHide, queryEntity.SelectHouseID);
        }
    }
}
