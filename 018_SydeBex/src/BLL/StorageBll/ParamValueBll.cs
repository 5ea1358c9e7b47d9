/*
 * Reads lists of parameter values (ID and name) from the System_ParamValue table for drop-down
 * lists, picking rows by parameter type ID and sorting them by OrderID. Each public method picks a
 * fixed type ID and shares GetSystemValue, which loads the rows into a DataTable that
 * ConvertHelper then maps into ParamValueE objects.
 */
using System.Collections.Generic;
using System.Data;
using SydeBex.Entity.StorageEntity;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.DAL;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 仓库下拉列表
    /// </summary>
    public class ParamValueBll
    {
        #region 仓库单据类型

        /// <summary>
        /// 获取仓库单据类型
        /// </summary>
        /// <param name="type">仓库类型：1物料仓库,2设备仓库</param>
        /// <returns></returns>
        public List<ParamValueE> GetBusinessFlagList(int type)
        {
            long paramTypeID = 0;
            DataTable dt = null;
            if (type == 1)
            {
                paramTypeID = 30506221;
            }
            else if (type == 2)
            {
                paramTypeID = 30506220;
            }                      
            // If type is neither 1 nor 2, paramTypeID stays 0, no query runs, and dt stays null
            // when it is handed to FillModel.
            if (paramTypeID > 0)
            {
                dt = GetSystemValue(paramTypeID);
            }

            return ConvertHelper<ParamValueE>.FillModel(dt);
        }

        #endregion

        #region 物料用途

        public List<ParamValueE> GetMaterialUsageList()
        {
            // Unlike GetBusinessFlagList, this list takes no input and always queries the same
            // fixed type ID.
            DataTable dt = GetSystemValue(90100630);
            return ConvertHelper<ParamValueE>.FillModel(dt);
        }

        #endregion

        #region 私有方法

        private DataTable GetSystemValue(long paramTypeID)
        {
            string sqlStr = string.Format("SELECT ParamValueID,ParamValueName FROM System_ParamValue with (nolock) WHERE  ParamTypeID={0} Order By OrderID",paramTypeID);
            DataTable dt = new DataTable();
            // Query fills dt in place, so the same table object is returned to the caller.
            DataSource.Query(sqlStr, null, dt);
            return dt;
        }

        #endregion



    }
}
