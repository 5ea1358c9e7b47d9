/*
 * Pages through equipment with the PDA query procedure, passing the caller's filter and order text
 * to the shared paging helper, which also returns the total number of matches.
 */
using System.Data;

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
            return Build.Build.PageByProcedure("Wygl_Equip_Equip_GetByQuery_PDA", condition, orderby, pageIndex, pageSize, out totalCount);
        }
    }
}
