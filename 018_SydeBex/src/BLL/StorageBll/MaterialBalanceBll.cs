/*
 * Reads stock data: paged stock lists, one material's ledger rows, a material's in and out
 * entries, inbound detail pages and the current day's warehouse summary. Most methods fill a
 * ParameterList and run a stored procedure into a DataSet. Filters and paging go in as ready-made
 * SQL fragments, and the first result table is mapped to an entity list with ConvertHelper.
 * GetMaterialDetail instead runs its own inline query, and GetStockMaterial maps that query's
 * table. No state is kept between calls, and each method creates the helper objects it needs.
 */
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.StorageEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace SydeBex.BLL.StorageBll
{
    public class MaterialBalanceBll
    {
        /// <summary>
        /// pda获取库存列表
        /// </summary>
        /// <returns></returns>
        public List<StockPageList> GetStockPage(StockCondition model)
        {
            int RowBegin = 1;
            int RowEnd = 0;
            string pageCondition = string.Empty;
            // A PageIndex of 0 is treated as the first page, so the range below never becomes
            // BETWEEN 1 AND 0.
            if (model.PageIndex == 0)
            {
                model.PageIndex = 1;
            }
            // Row numbers are 1-based and inclusive: PageIndex 3 with PageSize 20 gives rows 41 to
            // 60, and page 1 gives rows 1 to PageSize.
            if (model.PageIndex > 1)
            {
                RowBegin = (model.PageIndex - 1) * model.PageSize + 1;
                RowEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                RowEnd = model.PageIndex * model.PageSize;
            }
            // Sent as text in @PageCondition; the clause filters on a column named Row.
            pageCondition = string.Format(" WHERE Row BETWEEN {0} AND {1}  ", RowBegin, RowEnd);

            ParameterList plist = new ParameterList();
            // Each filter fragment starts with AND, so the fragments can be concatenated in any
            // order and sent as one @Condition string.
            string condition = string.Empty;
            if (model.MaterialClassID > 0)
            {
                MaterialClassBll mc = new MaterialClassBll();
                // The ID list returned by GetAllMaterialClassByID is inserted as-is into an IN
                // clause.
                condition += string.Format(" AND MaterialClassID IN({0}) ", mc.GetAllMaterialClassByID(model.MaterialClassID));
            }
            if (!string.IsNullOrEmpty(model.QueryCondition))
            {
                // One search text is matched against code, name and barcode, and a match on any of
                // them is enough; single quotes are doubled so the text stays inside the SQL
                // string literals.
                condition += string.Format(" AND (MaterialCode LIKE '%{0}%' OR MaterialName LIKE '%{1}%' OR MaterialBarCode LIKE '%{2}%') ", model.QueryCondition.Replace("'", "''"), model.QueryCondition.Replace("'", "''"), model.QueryCondition.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(model.MaterialCode))
            {
                condition += string.Format(" AND MaterialCode LIKE '%{0}%' ", model.MaterialCode.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(model.MaterialName))
            {
                condition += string.Format(" AND MaterialName LIKE '%{0}%' ", model.MaterialName.Replace("'", "''"));
            }
            plist.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            plist.addParameter("@Condition", condition);
            plist.addParameter("@StockStatus", SqlDbType.BigInt, 2, model.StockStatus);
            plist.addParameter("@PageCondition", SqlDbType.NVarChar, 200, pageCondition);
            DataSet DS = new DataSet();
            // The ReturnCode is not checked; the result is read from the first table of the
            // DataSet.
            ReturnCode code = DataSource.RunProc("Wygl_SH_StockPage_PDA", plist, DS);
            return ConvertHelper<StockPageList>.FillModel(DS.Tables[0]);
        }

        /// <summary>
        /// pda获取物料信息
        /// </summary>
        /// <returns></returns>
        public List<StockMaterial> GetStockMaterial(long ID)
        {
            DataTable table = null;
            // For an ID of zero or below no query runs and FillModel receives a null table.
            if(ID > 0)
            {
                table = GetMaterialDetail(ID);
            }
            return ConvertHelper<StockMaterial>.FillModel(table);
        }

        /// <summary>
        /// pda获取物料出入库列表
        /// </summary>
        /// <returns></returns>
        public List<StockByMaterial> GetStockByMaterial(long ID)
        {
            ParameterList plist = new ParameterList();

            StoreHouseBillDetailBll sh = new StoreHouseBillDetailBll();
            // Inbound and outbound business flag lists come from StoreHouseBillDetailBll and are
            // passed as NVarChar(300) strings.
            string InFlag = sh.GetStoreBusinessFlag(1);//入库
            string OutFlag = sh.GetStoreBusinessFlag(2);//出库
            plist.addParameter("@MaterialID", SqlDbType.BigInt, 8, ID);
            plist.addParameter("@InFlag", SqlDbType.NVarChar, 300, InFlag);
            plist.addParameter("@OutFlag", SqlDbType.NVarChar, 300, OutFlag);
            DataSet DS = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_SH_StockByMaterial_PDA", plist, DS);
            return ConvertHelper<StockByMaterial>.FillModel(DS.Tables[0]);
        }

        /// <summary>
        /// 获取物料入库明细列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        public List<StockInInfoPage> GetStockInInfo(StockCondition model)
        {
            int RowBegin = 1;
            int RowEnd = 0;
            string pageCondition = string.Empty;
            // Unlike GetStockPage, PageIndex 0 is not raised to 1 here, so it gives RowBegin 1 and
            // RowEnd 0.
            if (model.PageIndex > 1)
            {
                RowBegin = (model.PageIndex - 1) * model.PageSize + 1;
                RowEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                RowEnd = model.PageIndex * model.PageSize;
            }
            pageCondition = string.Format(" WHERE Row BETWEEN {0} AND {1}  ", RowBegin, RowEnd);
            StoreHouseBillDetailBll sh = new StoreHouseBillDetailBll();
            string InFlag = sh.GetStoreBusinessFlag(1);
            //9009是其他入库
            InFlag += ",9009";
            // InOutType 1 replaces the list built above, 9009 included, with the flag list for
            // argument 0; InOutType 2 appends that list to it; any other value keeps the list as
            // built.
            if (model.InOutType == 1)
                InFlag = sh.GetStoreBusinessFlag(0);//出库
            else if (model.InOutType == 2)
                InFlag = InFlag + "," + sh.GetStoreBusinessFlag(0);
            

            ParameterList plist = new ParameterList();
            plist.addParameter("@MaterialID", SqlDbType.BigInt, 8, model.MaterialID);
            plist.addParameter("@InFlag", SqlDbType.NVarChar, 300, InFlag);
            plist.addParameter("@PageCondition", SqlDbType.NVarChar, 600, pageCondition);
            plist.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            DataSet DS = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_SH_StockInInfoPage_PDA", plist, DS);
            return ConvertHelper<StockInInfoPage>.FillModel(DS.Tables[0]);
        }

        /// <summary>
        /// 获取库管员主页面根据当前仓库信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<StorageHomePage> GetStorageHomePage(long ID)
        {
            ParameterList plist = new ParameterList();
            StoreHouseBillDetailBll sh = new StoreHouseBillDetailBll();
            string InFlag = sh.GetStoreBusinessFlag(1);//入库
            string OutFlag = sh.GetStoreBusinessFlag(2);//出库
            // Start and end of the current local day are made by formatting Now as text and
            // parsing it back, giving 00:00:00 and 23:59:59.
            DateTime StartDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
            DateTime EndDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
            // Both dates are formatted with the current culture into quoted SQL literals, so the
            // database must be able to parse that format.
            string DateCondition = string.Format(" AND InOutOpdate BETWEEN '{0}' AND '{1}'", StartDate, EndDate);
            plist.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, ID);
            plist.addParameter("@InFlag", SqlDbType.NVarChar, 300, InFlag);
            plist.addParameter("@OutFlag", SqlDbType.NVarChar, 300, OutFlag);
            plist.addParameter("@DateCondition", SqlDbType.NVarChar, 300, DateCondition);
            DataSet DS = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_SH_StorageHomePage_PDA", plist, DS);
            return ConvertHelper<StorageHomePage>.FillModel(DS.Tables[0]);
        }

        /// <summary>
        /// 获取物料台账集合
        /// </summary>
        /// <param name="ID">物料ID</param>
        /// <returns></returns>
        public DataTable GetMaterialDetail(long ID)
        {
            // One row is returned per balance group (warehouse, CreateDate, BatchNo) of the
            // material; a material without balance rows still yields one row with Amount 0 and no
            // warehouse name.
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("SELECT a.ID,a.MaterialCode,a.MaterialName,a.RefPrice AS Price,a.Package,a.MinOrder,a.AmountLow,a.AmountHigh,a.MaterialBarCode,a.FileID,a.Remark, ");
            stb.AppendLine("b.ID AS MaterialClassID,b.AncestorName AS AncestorName,p1.ParamValueName AS MaterialType,p2.ParamValueName AS Unit ");
            // Amount is the summed Amount minus FreezeAmount, rounded to 4 decimals, and
            // ComputedBalance is RefPrice times that, rounded to 2. For example, RefPrice 2.5,
            // Amount 10 and FreezeAmount 4 give Amount 6.0000 and ComputedBalance 15.00.
            stb.AppendLine(",CONVERT(DECIMAL(18,4),convert(FLOAT,ISNULL(c.MaterialLeftAmount,0))) as Amount,SSH.StoreHouseName,c.CreateDate,c.BatchNo,CONVERT(DECIMAL(18,2),a.RefPrice*CONVERT(DECIMAL(18,4),convert(FLOAT,ISNULL(c.MaterialLeftAmount,0)))) ComputedBalance ");
            stb.AppendLine(",SF.ID PicID");
            stb.AppendLine("FROM dbo.SH_Material a WITH (NOLOCK) ");
            stb.AppendLine("LEFT JOIN dbo.System_ParamValue p1 WITH (NOLOCK) ON a.MaterialType=p1.ParamValueID AND p1.ParamTypeID='30501501' ");
            stb.AppendLine("LEFT JOIN dbo.System_ParamValue p2 WITH (NOLOCK) ON a.Unit=p2.ParamValueID AND p2.ParamTypeID='1060' ");
            stb.AppendLine("LEFT JOIN dbo.SH_MaterialClass b WITH (NOLOCK) ON a.MaterialClassID=b.ID ");
            stb.AppendLine("LEFT JOIN (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID,CreateDate,BatchNo FROM dbo.SH_MaterialBalance with (nolock) GROUP BY MaterialID,StoreHouseID,CreateDate,BatchNo ) c ON a.ID = c.MaterialID ");
            stb.AppendLine("LEFT JOIN dbo.SH_StoreHouse SSH WITH (NOLOCK) ON ssh.ID = c.StoreHouseID");
            // OUTER APPLY takes the highest System_File ID sharing the material's FileID as PicID,
            // and keeps the row with a null PicID when no file exists.
            stb.AppendLine("Outer Apply (Select top 1 ID from System_File(NOLOCK) Where a.FileID = FileID Order By ID desc) AS SF "); 
            // Rows with a non-zero IsDisable are excluded, and a NULL IsDisable counts as 0.
            stb.AppendLine(string.Format("WHERE ISNULL(IsDisable,0)=0  AND a.ID='{0}' ", ID));
            DataTable DT = new DataTable();
            DataSource.Query(stb.ToString(), null, DT);
            return DT;
        }
    }
}
