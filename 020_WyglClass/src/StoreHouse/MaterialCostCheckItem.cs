///*******************************************************************
///
///	文 件 名：MaterialCostCheckItem.cs
///	文件实现描述：物资成本核算对应处理
///
///*******************************************************************

using System.Data;
using COSystemLib;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Business object for cost check items in SH_MaterialCostCheckItem, each linked to a category
    /// through ClassID.
    /// </summary>
    public class MaterialCostCheckItem : COSystemLib.BusinessBase
    {
        #region MaterialCostCheckItem(物资成本核算对应处理类)
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialCostCheckItem"/> class.
        /// </summary>
        public MaterialCostCheckItem()
            : base("SH_MaterialCostCheckItem")
        {
        }
        #endregion

        #region QueryMaterialCostCheckItem(获得物资成本核算分类信息)
        /// <summary>
        /// Queries the material cost check item.
        /// </summary>
        /// <param name="strWhere">The STR where.</param>
        /// <returns></returns>
        public DataTable QueryMaterialCostCheckItem(string strWhere)
        {
            // The left join keeps items whose ClassID has no category, with ClassName NULL.
            string strSql = " Select a.*,\n"
                          + " b.ClassName \n"
                          + " From SH_MaterialCostCheckItem a   with (nolock) \n"
                          + " Left Join SH_MaterialCostCheckItemClass b   with (nolock) on a.ClassID=b.ID \r\n";
            strSql += " Where 1=1 ";
            // strWhere follows "Where 1=1", so it must start with " AND". Null adds no filter.
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            // Results are always ordered by item code.
            strSql += " Order By A.ItemCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion
    }
}
