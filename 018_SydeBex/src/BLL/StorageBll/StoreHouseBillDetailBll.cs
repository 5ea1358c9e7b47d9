/*
 * Reads storage bill details, paged bill lists, service-linked details and material batches. Most
 * methods build a WHERE fragment with a matching ParameterList, pass both to a WyglClass
 * StoreHouseBill query, and then map the table to models by column name. Whether a bill is inbound
 * or outbound depends on its BusinessFlag being listed in System_ParamValue under InFlagType or
 * OutFlagType. Bill lists are paged in the database by QueryBillPage, while service-linked details
 * are fetched whole and paged in memory by Page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.StorageEntity;
using WyglClass.StoreHouse.Model;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 物料出入库单明细、列表与批次
    /// </summary>
    public class StoreHouseBillDetailBll
    {
        /// <summary>
        /// 入库业务标识的参数类型
        /// </summary>
        private const string InFlagType = "30502002";
        /// <summary>
        /// 出库业务标识的参数类型
        /// </summary>
        private const string OutFlagType = "30502003";

        /// <summary>
        /// 根据物料查批次
        /// </summary>
        public List<MaterialBatch> GetMaterialBatch(MaterialBatchEntity model)
        {
            MaterialBatchE query = new MaterialBatchE();
            query.MaterialCode = model.MaterialCode;
            query.MaterialID = model.MaterialID;
            query.StoreHouseID = model.StoreHouseID;
            query.StoreHouseBillID = model.StoreHouseBillID;
            query.Amount = model.Amount;

            List<MaterialBatch> list = new List<MaterialBatch>();
            // Each batch row is copied field by field into the API model, keeping the order the
            // query returns.
            foreach (MaterialBatchEQ q in new WyglClass.StoreHouse.StoreHouseBill().GetMaterialBatch(query))
            {
                MaterialBatch m = new MaterialBatch();
                m.BatchNO = q.BatchNO;
                m.AvailableAmount = q.AvailableAmount;
                m.AvailableBalance = q.AvailableBalance;
                m.AvailableNoTaxAmount = q.AvailableNoTaxAmount;
                m.YAmount = q.YAmount;
                m.Price = q.Price;
                m.NoTaxPrice = q.NoTaxPrice;
                m.FromDetialID = q.FromDetialID;
                list.Add(m);
            }
            return list;
        }

        /// <summary>
        /// 物料入库详情
        /// </summary>
        public List<StoreHouseInBillDetail> GetMaterialInDetailBill(long ID)
        {
            DataTable dt = new WyglClass.StoreHouse.StoreHouseBill().QueryInBillDetail(ID);
            return ConvertHelper<StoreHouseInBillDetail>.FillModel(dt);
        }

        /// <summary>
        /// 物料出库详情
        /// </summary>
        public List<StoreHouseOutBillDetail> GetMaterialOutDetailBill(long ID)
        {
            DataTable dt = new WyglClass.StoreHouse.StoreHouseBill().QueryOutBillDetail(ID);
            return ConvertHelper<StoreHouseOutBillDetail>.FillModel(dt);
        }

        /// <summary>
        /// 物料入库列表
        /// </summary>
        public List<StoreHouseInBillList> GetMaterialInBillList(StoreBillCondition model, out int TotalRecordCount)
        {
            // Inbound lists are the bills whose BusinessFlag is a value under InFlagType.
            DataTable dt = QueryBillPage(model, InFlagType, out TotalRecordCount);
            return ConvertHelper<StoreHouseInBillList>.FillModel(dt);
        }

        /// <summary>
        /// 物料出库列表
        /// </summary>
        public List<StoreHouseOutBillList> GetMaterialOutBillList(StoreBillCondition model, out int TotalRecordCount)
        {
            DataTable dt = QueryBillPage(model, OutFlagType, out TotalRecordCount);
            return ConvertHelper<StoreHouseOutBillList>.FillModel(dt);
        }

        /// <summary>
        /// 物料入库查询(服务业务领用的入库明细)
        /// </summary>
        public List<StoreHouseInBillDetail> GetMaterialInDetailBillPage(MaterialBillCondition model)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 8, model.ID);
            // Returns inbound details tied to the service whose ID is model.ID. Every matching row
            // is fetched, and paging is then done in memory.
            DataTable dt = new WyglClass.StoreHouse.StoreHouseBill().QueryDetailByService(" AND cb.BusinessID=@BusinessID", pl);
            return ConvertHelper<StoreHouseInBillDetail>.FillModel(Page(dt, model));
        }

        /// <summary>
        /// 物料出库查询(服务业务领用的出库明细)
        /// </summary>
        public List<StoreHouseOutBillDetail> GetMaterialOutDetailBillPage(MaterialBillCondition model)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 8, model.ID);
            pl.addParameter("@FlagType", SqlDbType.VarChar, 50, OutFlagType);
            // Limits details to bills that RefDetail links from SR_Services to this BusinessID,
            // and that carry an outbound business flag.
            string strWhere = " AND s.ID IN (SELECT ReferID FROM Wygl_Charge_Business_RefDetail WITH(NOLOCK) WHERE ReferTableName='SH_StoreHouseBill' AND BusinessTableName='SR_Services' AND BusinessID=@BusinessID)"
                + " AND s.BusinessFlag IN (SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@FlagType)";
            DataTable dt = new WyglClass.StoreHouse.StoreHouseBill().QueryDetail(strWhere, pl);
            return ConvertHelper<StoreHouseOutBillDetail>.FillModel(Page(dt, model));
        }

        /// <summary>
        /// 出入库业务标识，以逗号分隔
        /// </summary>
        /// <param name="type">1：入库，其他：出库</param>
        public string GetStoreBusinessFlag(int type)
        {
            ParameterList plist = new ParameterList();
            // type 1 selects inbound flags, and any other value selects outbound flags.
            plist.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, type == 1 ? InFlagType : OutFlagType);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@ParamTypeID ORDER BY OrderID", plist, dt);
            List<string> flags = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                flags.Add(PublicFuction.CNullToStr(dr["ParamValue"]));
            }
            // Flags come back in OrderID order. When none are configured, the result is an empty
            // string.
            return string.Join(",", flags.ToArray());
        }

        /// <summary>
        /// 出入库单分页查询
        /// </summary>
        private DataTable QueryBillPage(StoreBillCondition model, string flagType, out int TotalRecordCount)
        {
            // Every list starts from the flag-type filter. Optional clauses are appended together
            // with their parameters so each placeholder has a value.
            string strWhere = " AND a.BusinessFlag IN (SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=@FlagType)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlagType", SqlDbType.VarChar, 50, flagType);
            if (model.StoreHouseID > 0)
            {
                strWhere += " AND a.StoreHouseID=@StoreHouseID";
                pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            }
            if (!string.IsNullOrEmpty(model.BillNo))
            {
                strWhere += " AND a.BillNo LIKE @BillNo";
                pl.addParameter("@BillNo", SqlDbType.NVarChar, 100, "%" + model.BillNo + "%");
            }
            if (!string.IsNullOrEmpty(model.BusinessFlag))
            {
                strWhere += " AND a.BusinessFlag=@BusinessFlag";
                pl.addParameter("@BusinessFlag", SqlDbType.VarChar, 50, model.BusinessFlag);
            }
            if (!string.IsNullOrEmpty(model.CheckType))
            {
                strWhere += " AND ISNULL(a.IsCheck,0)=@IsCheck";
                // The CheckType string is matched against IsCheck, with a null IsCheck treated as
                // 0.
                pl.addParameter("@IsCheck", SqlDbType.Int, 0, PublicFuction.CNullToInt(model.CheckType));
            }
            if (!string.IsNullOrEmpty(model.KeyWord))
            {
                strWhere += " AND (a.BillNo LIKE @KeyWord OR c.StoreHouseName LIKE @KeyWord OR m.MaterialName LIKE @KeyWord)";
                pl.addParameter("@KeyWord", SqlDbType.NVarChar, 200, "%" + model.KeyWord + "%");
            }

            // A PageIndex below 1 is treated as page 1. For example, PageIndex 2 with PageSize 15
            // requests rows 16 to 30.
            int pageIndex = model.PageIndex > 0 ? model.PageIndex : 1;
            int start = (pageIndex - 1) * model.PageSize + 1;
            int end = pageIndex * model.PageSize;

            WyglClass.StoreHouse.StoreHouseBill bill = new WyglClass.StoreHouse.StoreHouseBill();
            DataTable dt = bill.QueryByPage(strWhere, 1, start, end, pl);
            // The count uses the same WHERE text and parameters, so the total matches the filtered
            // list rather than the current page.
            TotalRecordCount = bill.QueryCount(strWhere, 1, pl);
            return dt;
        }

        /// <summary>
        /// 取第PageIndex页(每页PageSize行)；PageSize不大于0时取全部
        /// </summary>
        private static DataTable Page(DataTable dt, MaterialBillCondition model)
        {
            // A PageSize of 0 or less returns the whole table unchanged.
            if (model.PageSize <= 0)
            {
                return dt;
            }
            // Clone copies only the schema, so rows are imported one by one into the new table.
            DataTable page = dt.Clone();
            // Pages start at zero-based row (PageIndex − 1) × PageSize. For example, with 25 rows
            // and PageSize 10, page 3 holds rows 20 to 24, and page 4 is an empty table.
            int start = (Math.Max(model.PageIndex, 1) - 1) * model.PageSize;
            for (int i = start; i < dt.Rows.Count && i < start + model.PageSize; i++)
            {
                page.ImportRow(dt.Rows[i]);
            }
            return page;
        }
    }
}
