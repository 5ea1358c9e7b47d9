/*
 * Builds an optional filter for the storehouse query from the model and maps the returned rows to
 * StoreHouseE objects. Each field that is set adds one AND clause with its own parameter, so the
 * conditions combine. A null model, or one with no field set, passes an empty filter and an empty
 * parameter list.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using SydeBex.Entity.StorageEntity;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 仓库列表
    /// </summary>
    public class StoreHouseBll
    {
        /// <summary>
        /// 获取仓库列表(含仓管人姓名及账号)
        /// </summary>
        /// <param name="model">ID、仓库编码、仓库名称为筛选条件</param>
        /// <returns></returns>
        public List<StoreHouseE> GetStoreHouseList(StoreHouseE model)
        {
            string strWhere = string.Empty;
            ParameterList pl = new ParameterList();
            if (model != null)
            {
                // An ID of 0 or below counts as unset and adds no condition.
                if (model.ID > 0)
                {
                    strWhere += " AND A.ID=@ID";
                    pl.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
                }
                if (!string.IsNullOrEmpty(model.StoreHouseCode))
                {
                    strWhere += " AND A.StoreHouseCode=@StoreHouseCode";
                    pl.addParameter("@StoreHouseCode", SqlDbType.NVarChar, 100, model.StoreHouseCode);
                }
                if (!string.IsNullOrEmpty(model.StoreHouseName))
                {
                    strWhere += " AND A.StoreHouseName LIKE @StoreHouseName";
                    // The % on both sides makes this a contains match: "East" is sent as "%East%".
                    pl.addParameter("@StoreHouseName", SqlDbType.NVarChar, 200, "%" + model.StoreHouseName + "%");
                }
            }
            DataTable dt = new WyglClass.StoreHouse.StoreHouse().QueryStoreHouse(strWhere, pl);
            return ConvertHelper<StoreHouseE>.FillModel(dt);
        }
    }
}
