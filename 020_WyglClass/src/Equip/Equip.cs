using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 设备(Wygl_Equip_Equip)
    /// </summary>
    public class Equip
    {
        /// <summary>
        /// 按条件分页查询设备；totalCount 为符合条件的总数
        /// </summary>
        public DataTable SelectEquipByCondition(string condition, string orderby, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet dataSet = new DataSet();
            DataSource.RunProc("Wygl_Equip_Equip_GetByQuery_PDA", paramList, dataSet);
            if (dataSet.Tables.Count == 0)
            {
                totalCount = 0;
                return new DataTable();
            }
            totalCount = dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]) : dataSet.Tables[0].Rows.Count;
            return dataSet.Tables[0];
        }
    }
}
