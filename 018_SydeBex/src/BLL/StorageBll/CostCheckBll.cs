/*
 * Builds a two-level cost checklist: categories are read ordered by OrderID, and the items are
 * read once as a whole. Each category then gets its own items, filtered out of that shared item
 * table by ClassID. SortDataTable does the filtering, and its mode picks between changing the
 * table's view and copying matching rows into a new table.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex;
using SydeBex.Entity.StorageEntity;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;
using Newtonsoft.Json;
using COSystemLib.Base;
using System.Data;

namespace SydeBex.BLL.StorageBll
{
    public class CostCheckBll
    {
        /// <summary>
        ///  物资报账安装费用清单
        /// </summary>
        /// <returns></returns>
        public List<CostCheckClass> GetMaterialCostCheckList()
        {
            // The public entry point returns the private builder's list as it is.
            List<CostCheckClass> ModelList = GetCostCheckList();
            return ModelList;
        }

        private List<CostCheckClass> GetCostCheckList()
        {
            List<CostCheckClass> ModelList = new List<CostCheckClass>();
            string Sql = "  SELECT ID,Code,ClassName FROM SH_MaterialCostCheckItemClass with (nolock) ORDER BY OrderID ";
            DataTable dtD = new DataTable();
            COSystemLib.DataSource.Query(Sql, null, dtD);
            DataTable CostCheck = null;
            // When there are no category rows, the item query is skipped and an empty list is
            // returned.
            if (dtD.Rows.Count > 0)
            {
                ModelList = ConvertHelper<CostCheckClass>.FillModel(dtD);
                // Items are fetched with one query outside the loop and split per category in
                // memory, so the number of queries doesn't grow with the number of categories.
                CostCheck = GetCostCheck();
                for (int i = 0; i < ModelList.Count; i++)
                {
                    DataTable dt = new DataTable();
                    // Mode 2 leaves CostCheck unchanged between iterations, which the loop needs
                    // because every category filters the same table; for ID 5 the filter is
                    // "ClassID=5".
                    dt = SortDataTable(CostCheck, "ClassID=" + ModelList[i].ID, "ClassID Desc", 2);
                    List<CostCheckList> CheckList = ConvertHelper<CostCheckList>.FillModel(dt);
                    ModelList[i].CostCheckList = CheckList;
                }
            }


            return ModelList;
        }


        /// <summary>
        /// 物资报账安装费用清单表查询
        /// </summary>
        /// <returns></returns>
        private DataTable GetCostCheck()
        {
            string Sql = " SELECT ID ,ItemCode,ItemName,ClassID FROM SH_MaterialCostCheckItem with (nolock) ORDER BY ItemCode ";
            DataTable dtd = new DataTable();
            COSystemLib.DataSource.Query(Sql, null, dtd);

            return dtd;
        }

        /// <summary>
        ///  筛选条件 -DataTable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strExpr"></param>
        /// <param name="strSort"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static DataTable SortDataTable(DataTable dt, string strExpr, string strSort, int mode)
        {
            // Mode 1 only sets RowFilter and Sort on DefaultView and returns the same table, so
            // its Rows still hold every row. Mode 2 returns a filtered, sorted copy. Any other
            // mode returns dt untouched.
            switch (mode)
            {
                case 1:
                    dt.DefaultView.RowFilter = strExpr;
                    dt.DefaultView.Sort = strSort;

                    return dt;
                case 2:
                    DataTable NewTable = new DataTable();
                    DataRow[] rows = dt.Select(strExpr, strSort);
                    // Clone copies only the schema, so each ItemArray added next lines up column
                    // by column with the source rows.
                    NewTable = dt.Clone();
                    foreach (DataRow row in rows)
                    {
                        NewTable.Rows.Add(row.ItemArray);
                    }
                    return NewTable;
                default:
                    return dt;
            }
        }

    }
}
