/*
 * Data access for asset inventory. Each method packs its arguments into a ParameterList, runs one
 * named stored procedure through DataSource.RunProc, and maps the returned rows onto entity lists
 * with ConvertHelper. Inventory reads inventory headers. InventoryDetail reads detail rows, area
 * asset summaries, id lists and change records, and saves details either one at a time or as a
 * batch. The query methods do not look at the ReturnCode from RunProc; only the two Save methods
 * hand it back to the caller.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.Entity.Assets;
using COSystemLib;
using LogHelper;
using System.Data;
using CO.Framework;
using Obtelix.Common.Log;
using SydeBex.EntityCondition;

namespace SydeBex.BLL.Assets
{
    public class Inventory
    {
        /// <summary>
        /// Paging and filter values pass straight through. Condition is an unbounded NVarChar (size
        /// -1), while OrderBy is capped at 250 characters. Only the first table of the DataSet is
        /// mapped, so the procedure's first result set must hold the rows.
        /// </summary>
        public List<InventoryE> GetByQuery(GetListByQueryE o)
        {
            ParameterList lst = new ParameterList();
            lst.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            lst.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            lst.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            lst.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Assets_Inventory_GetByQuery", lst, ds);

            return ConvertHelper<InventoryE>.FillModel(ds.Tables[0]);
        }
    }


    public class InventoryDetail
    {
        /// <summary>
        /// Same paging and filter contract as Inventory.GetByQuery, run against the detail
        /// procedure and mapped to InventoryDetailE.
        /// </summary>
        public List<InventoryDetailE> GetByQuery(GetListByQueryE o)
        {
            ParameterList lst = new ParameterList();
            lst.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            lst.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            lst.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            lst.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Assets_InventoryDetail_GetByQuery", lst, ds);

            return ConvertHelper<InventoryDetailE>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// HouseType is bound as VarChar of up to 20 characters and Year as a 4-character string
        /// rather than a number, so a year such as "2023" is passed as text. Only the first
        /// returned table is mapped.
        /// </summary>
        public List<AreaAssetsInfo> GetAreaAssetsInfo(string HouseType, string Year, int PageIndex, int PageSize)
        {

            ParameterList lst = new ParameterList();
            lst.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType);
            lst.addParameter("@Year", SqlDbType.VarChar, 4, Year);
            lst.addParameter("@PageSize", SqlDbType.Int, 8, PageSize);
            lst.addParameter("@PageIndex", SqlDbType.Int, 8, PageIndex);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("AreaAssets_GetByQuery", lst, ds);

            return ConvertHelper<AreaAssetsInfo>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取盘点ID列表
        /// </summary>
        /// <param name="o">参数</param>
        /// <returns>返回查询结果</returns>
        public List<IDEntity> GetIDList(GetListByQueryE o)
        {
            ParameterList lst = new ParameterList();
            lst.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            lst.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            lst.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            lst.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataTable dt = new DataTable();
            // This call fills a DataTable directly instead of a DataSet, so no table index is
            // needed when mapping the rows.
            ReturnCode code = DataSource.RunProc("Assets_InventoryDetail_GetIDList", lst, dt);

            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        /// <summary>
        /// 获取盘点记录数据
        /// </summary>
        /// <param name="ID">盘点ID</param>
        /// <returns>返回查询结果</returns>
        public List<InventoryChangeE> GetChangeList(long ID)
        {
            // Takes a single inventory id as a BigInt and maps whatever rows the change-list
            // procedure returns for it.
            ParameterList lst = new ParameterList();
            lst.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Assets_Inventory_GetChangeList", lst, dt);

            return ConvertHelper<InventoryChangeE>.FillModel(dt);
        }

        /// <summary>
        /// 获取资产盘点单数据
        /// </summary>
        /// <param name="ID">盘点ID</param>
        /// <returns>返回查询结果</returns>
        public List<InventoryDetailE> GetAssetInventory(long ID)
        {
            ParameterList lst = new ParameterList();
            lst.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Assets_AssetInventory_GetByQuery", lst, dt);

            return ConvertHelper<InventoryDetailE>.FillModel(dt);
        }

        /// <summary>
        /// 保存资产盘点记录数据
        /// </summary>
        /// <param name="inventoryDetail">参数</param>
        /// <returns>返回执行结果</returns>
        public ReturnCode Save(InventoryDetailE inventoryDetail)
        {
            // Sends the full record, including InventoryID, AssetsID and FileId, and returns the
            // procedure's ReturnCode unchanged. Status and MobileInventory go as bits and Result
            // as a tinyint, so Result must fit in 0 to 255.
            ParameterList lst = new ParameterList();
            lst.addParameter("@ID", SqlDbType.BigInt, 8, inventoryDetail.ID);
            lst.addParameter("@InventoryID", SqlDbType.BigInt, 8, inventoryDetail.InventoryID);
            lst.addParameter("@AssetsID", SqlDbType.BigInt, 8, inventoryDetail.AssetsID);
            lst.addParameter("@Status", SqlDbType.Bit, 1, inventoryDetail.Status);
            lst.addParameter("@MobileInventory", SqlDbType.Bit, 1, inventoryDetail.MobileInventory);
            lst.addParameter("@CreateTime", SqlDbType.DateTime, 8, inventoryDetail.CreateTime);
            lst.addParameter("@Result", SqlDbType.TinyInt, 1, inventoryDetail.Result);
            lst.addParameter("@Remark", SqlDbType.NVarChar, 800, inventoryDetail.Remark);
            lst.addParameter("@UserID", SqlDbType.BigInt, 8, inventoryDetail.UserID);
            lst.addParameter("@FileId", SqlDbType.BigInt, 8, inventoryDetail.FileId);

            return DataSource.RunProc("Assets_InventoryDetail_Save", lst);
        }



        /// <summary>
        /// 保存资产盘点记录数据
        /// </summary>
        /// <param name="lst">资产明细List</param>
        /// <returns>返回</returns>
        public ReturnCode Save(List<InventoryDetailE> lst)
        {
            // Starts at Code 1 so an empty list returns a positive code without calling the
            // database.
            ReturnCode code = new ReturnCode
            {
                Code = 1
            };
            foreach (InventoryDetailE inventoryDetail in lst)
            {
                // Unlike the single-record Save, the upload procedure receives only the row ID and
                // the outcome fields. InventoryID, AssetsID and FileId are not sent.
                ParameterList tmp = new ParameterList();
                tmp.addParameter("@ID", SqlDbType.BigInt, 8, inventoryDetail.ID);
                tmp.addParameter("@Status", SqlDbType.Bit, 1, inventoryDetail.Status);
                tmp.addParameter("@Result", SqlDbType.TinyInt, 1, inventoryDetail.Result);
                tmp.addParameter("@MobileInventory", SqlDbType.Bit, 1, inventoryDetail.MobileInventory);
                tmp.addParameter("@CreateTime", SqlDbType.DateTime, 8, inventoryDetail.CreateTime);
                tmp.addParameter("@Remark", SqlDbType.NVarChar, 800, inventoryDetail.Remark);
                tmp.addParameter("@UserID", SqlDbType.BigInt, 8, inventoryDetail.UserID);
                code = DataSource.RunProc("Assets_InventoryDetail_Upload", tmp);
                // Stops at the first negative code and returns it. Rows uploaded before it are not
                // undone by this loop, and later rows are never attempted. A null list throws as
                // soon as the foreach starts.
                if (code.Code < 0)
                    break;
            }

            // Holds the last row's code when every upload succeeds, or the first failing code
            // otherwise.
            return code;
        }
    }
}
