using System.Collections.Generic;
using System.Data;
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
            if (model != null)
            {
                if (model.ID > 0)
                {
                    strWhere += " AND A.ID=" + model.ID;
                }
                if (!string.IsNullOrEmpty(model.StoreHouseCode))
                {
                    strWhere += " AND A.StoreHouseCode='" + model.StoreHouseCode.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(model.StoreHouseName))
                {
                    strWhere += " AND A.StoreHouseName LIKE '%" + model.StoreHouseName.Replace("'", "''") + "%'";
                }
            }
            DataTable dt = new WyglClass.StoreHouse.StoreHouse().QueryStoreHouse(strWhere);
            return ConvertHelper<StoreHouseE>.FillModel(dt);
        }
    }
}
