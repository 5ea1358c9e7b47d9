/*
 * Data access for fixed assets and stock: paged searches through stored procedures, lookups that
 * join an asset's balance row to its inbound bill detail, material and warehouse, an edit that
 * updates the balance row and its bill detail rows together, and a movement history. Every query
 * is keyed by RKDetailId, the inbound bill detail ID that ties a balance row to its bill details.
 * The history is built in SQL from purchase, inventory, compensation and in/out bill records, with
 * the AssetCode overload falling back to the ID-only one when no code is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.StoreHouseNew
{
    public class AssetManage
    {
        /// <summary>
        /// Paged fixed-asset search: the hashtable is turned into procedure parameters, and the
        /// procedure must return two result sets, a one-cell count first and then the page of rows.
        /// </summary>
        public DataTable Query(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_FixAsset_Query", pl, ds);
            // The first cell of the first result set becomes the total for paging; the rows
            // themselves are in Tables[1], which is returned.
            totalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// Takes a comma-separated list of inbound detail IDs and returns one row per matching
        /// balance row, with material, unit, brand/model/spec, warehouse house name and stock
        /// price.
        /// </summary>
        public DataTable GetAssetInfoByRKIDS(string IDS)
        {
            DataTable dt = new DataTable();
            List<string> idList = new List<string>();
            if (!string.IsNullOrEmpty(IDS))
            {
                foreach (string part in IDS.Split(','))
                {
                    long id;
                    // Only parts that parse as long are kept and written back from the parsed
                    // value, so the SQL text receives nothing but digits; "12, abc,7" yields 12
                    // and 7.
                    if (long.TryParse(part.Trim(), out id))
                    {
                        idList.Add(id.ToString());
                    }
                }
            }
            // With no valid IDs the list becomes NULL, and "in (NULL)" matches nothing, so the
            // caller gets an empty table that still has the columns.
            string inList = idList.Count > 0 ? string.Join(",", idList.ToArray()) : "NULL";
            // Left joins keep a balance row even when its detail, warehouse, house or material is
            // missing; the unit name comes from the parameter values of type 1060 whose value
            // equals the material's Unit.
            string sql = @"select b.AssetCode,b.MaterialID,b.NCCode,m.MaterialName,m.MaterialCode,p.ParamValueName UnitName,d.Brand,d.Model,d.Spec,c.ResName,d.StockPrice
from SH_MaterialBalance b with (nolock)
left join SH_AssetInOutStockBillDetail d with (nolock) on b.RKDetailId=d.ID
left join SH_StoreHouse s with (nolock) on b.StoreHouseID=s.ID
left join CRM_HouseInfo c with (nolock) on s.HouseId=c.ID
left join SH_Material m with (nolock) on b.MaterialID=m.ID
left join System_ParamValue p with (nolock) on p.ParamTypeID='1060' and m.Unit=p.ParamValue
where b.RKDetailId in (" + inList + ")";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据ID获取单件资产信息
        /// </summary>
        /// <param name="RKDetailId">入库单明细ID</param>
        public DataTable GetAssetInfoByRKDetailId(long RKDetailId)
        {
            DataTable dt = new DataTable();
            // Joins the bill details whose FromDetailID points at this inbound detail to read
            // UsePlace, so several derived details give several rows for the same asset.
            string sql = @"select b.AssetCode,b.MaterialID,b.NCCode,OD.UsePlace,m.MaterialName,m.MaterialCode,b.RKDetailId from SH_MaterialBalance b with (nolock)
left join SH_Material m with (nolock) on b.MaterialID=m.ID
LEFT JOIN SH_AssetInOutStockBillDetail OD WITH (NOLOCK) ON OD.FromDetailID=B.RKDetailId
where b.RKDetailId=@RKDetailId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RKDetailId", System.Data.SqlDbType.BigInt, 64, RKDetailId);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 编辑保存资产信息
        /// </summary>
        public ReturnCode UpdateAssetInfo(Entity.AssetE e)
        {
            ReturnCode rc = new ReturnCode();
            // With XACT_ABORT ON a runtime error rolls back the whole transaction, so the balance
            // row and the detail rows change together or not at all. The second update sets NCCode
            // and UsePlace on the inbound detail itself and on every detail derived from it,
            // skipping those on bills of BusType 9001.
            string sql = @"
SET XACT_ABORT ON 
BEGIN TRANSACTION
	--修改库存表
			UPDATE SH_MaterialBalance SET NCCode=@NCCode,UpdateDate=GETDATE(),UpdateUserID=@UpdateUserID WHERE RKDetailId=@RKDetailId
			--修改明细表
			UPDATE SH_AssetInOutStockBillDetail SET  NCCode=@NCCode,UsePlace=@UsePlace
			FROM SH_AssetInOutStockBillDetail A
			LEFT JOIN SH_AssetInOutStockBill B WITH (NOLOCK) ON A.BillID=B.ID
			WHERE A.ID=@RKDetailId OR (A.FromDetailID=@RKDetailId AND B.BusType<>'9001')
COMMIT TRANSACTION";
            ParameterList pl = new ParameterList();
            pl.addParameter("@NCCode", e.NCCode);
            // The update user is read from the current logged-in session and passed as a string.
            pl.addParameter("@UpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            pl.addParameter("@RKDetailId", System.Data.SqlDbType.BigInt, 64, e.RKDetailId);
            pl.addParameter("@AssetCode", e.AssetCode);
            pl.addParameter("@UsePlace", e.UsePlace);
            // The ReturnCode created above is replaced by the one Execute returns, which is what
            // the caller sees.
            rc = DataSource.Execute(sql, pl);
            return rc;
        }

        /// <summary>
        ///单个资产的流转记录
        /// </summary>
        public DataTable AssetInOutLogByRKID(long RKDetailId,string AssetCode)
        {
            //旧资产的处理无法读取入库的信息，只能读取调拨、淘汰等记录
            if (string.IsNullOrEmpty(AssetCode))
            {
                // Without an asset code the history can be matched only by the inbound detail ID.
                return AssetInOutLogByRKID(RKDetailId);
            }
            else
            {
                DataTable dt = new DataTable();
                // Every source also matches any balance row that carries the same non-empty
                // AssetCode, which links records across different inbound details. Rows gathered
                // in #TEMP are: purchase bills tagged 9000, added only if a bill of BusType 9001
                // exists for the asset and tied through the comma list in FromBuyBillId plus an
                // equal MaterialID; finished inventory details (SchemeStatus 4) tagged 9701 for
                // type 1 and 9702 for type 2; checked compensation bills tagged 9703; and the
                // recursive chain X. X starts at the asset's own details, taking InStoreHouseId
                // for BusType 9301/9302. It then follows FromDetailID children on undeleted bills
                // whose CheckStatus is not 4. For AssetClass 2 or 3 any warehouse is accepted;
                // otherwise the child's warehouse must equal the one carried from its parent. Rows
                // from X have no FileID. A chain deeper than SQL Server's default recursion limit
                // of 100 makes the query fail.
                string sql = @"
CREATE TABLE #TEMP(
	BillID BIGINT,
	BillNo VARCHAR(50),
	BusType VARCHAR(20),
    SubmitDate DATETIME,
	InOutStockDate DATETIME,
	CreateUserID BIGINT,
	FileID VARCHAR(100)
)
--判断是否是购置入库(是否有购置单)
IF EXISTS(SELECT 1 FROM SH_AssetInOutStockBill B WITH (NOLOCK) WHERE B.ID IN (SELECT D.BillID FROM SH_AssetInOutStockBillDetail D WITH (NOLOCK) INNER JOIN SH_MaterialBalance SMB WITH (NOLOCK) on D.ID = SMB.RKDetailId  WHERE D.ID=@RKDetailId OR (ISNULL(SMB.AssetCode,'') <> '' AND SMB.AssetCode = @AssetCode)) AND BusType=9001)
BEGIN
	INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID)
	SELECT Buy.ID,Buy.BillNo,'9000',Buy.SubmitDate,Buy.CreateDate,Buy.CreateUserID
	FROM SH_AssetBuyBill Buy WITH (NOLOCK) 
    INNER JOIN SH_AssetBuyBillDetail BD WITH (NOLOCK) ON Buy.ID=BD.BuyBillID
	INNER JOIN SH_AssetInOutStockBill B WITH (NOLOCK) ON (Buy.ID) in (SELECT * FROM dbo.f_splitstr (B.FromBuyBillId ,','))	
	INNER JOIN SH_AssetInOutStockBillDetail D WITH (NOLOCK) ON B.ID=D.BillID and bd.MaterialID=d.MaterialID
    INNER JOIN SH_MaterialBalance SMB with (nolock) on D.ID = SMB.RKDetailId
	WHERE D.ID=@RKDetailId
          OR (@AssetCode <> '' AND SMB.AssetCode = @AssetCode)
END
--年中年度盘点
		INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID,FileID)
	SELECT ID.ID,IP.PlanName,case when IP.InventoryType='1' then '9701' else '9702' end BusType,ID.InventoryDate,ID.CreateDate,ID.CreateUserID,FileID
	FROM InventoryDetail ID WITH (NOLOCK) 
	left join InventoryPlanDetail IPD  WITH (NOLOCK) ON ID.PlanDetailID=IPD.ID
	left join InventoryPlan IP  WITH (NOLOCK) ON IPD.PlanID=IP.ID	
    INNER JOIN SH_MaterialBalance SMB with (nolock) on ID.RKDetailId = SMB.RKDetailId
	WHERE  IPD.SchemeStatus=4 and  (IP.InventoryType='1' or IP.InventoryType='2') and (ID.RKDetailId=@RKDetailId
          OR (ISNULL(SMB.AssetCode,'') <> '' AND SMB.AssetCode = @AssetCode))

--盘亏赔偿
    INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID,FileID)
	SELECT b.ID,b.BillNo,'9703',b.SubmitDate,b.CheckDate,b.CreateUserID,b.FileID
	FROM SH_AssetCompensationBillDetail a WITH (NOLOCK) 
	LEFT JOIN SH_AssetCompensationBill b WITH (NOLOCK) ON a.BillID = b.ID
	INNER JOIN SH_MaterialBalance SMB with (nolock) on a.RKDetailId = SMB.RKDetailId
	WHERE b.CheckStatus=1 AND (a.RKDetailID=@RKDetailId OR (ISNULL(SMB.AssetCode,'') <> '' AND SMB.AssetCode = @AssetCode))


;WITH X AS(
 SELECT D.ID,D.BillID,B.BillNo,B.BusType,B.SubmitDate,B.InOutStockDate,B.CreateUserID,CASE WHEN B.BusType IN ('9301','9302') THEN B.InStoreHouseId ELSE B.StoreHouseId END AS StoreHouseId
 FROM SH_AssetInOutStockBillDetail D WITH (NOLOCK) 
 INNER JOIN SH_AssetInOutStockBill B WITH (NOLOCK) ON D.BillID=B.ID AND B.ISDEL=0 AND B.CheckStatus<>4
 INNER JOIN SH_MaterialBalance SMB with (nolock) on D.ID = SMB.RKDetailId
 WHERE D.ID=@RKDetailId
       OR (@AssetCode <> '' AND SMB.AssetCode = @AssetCode)
 UNION ALL
 SELECT D1.ID,D1.BillID,B1.BillNo,B1.BusType,B1.SubmitDate,B1.InOutStockDate,B1.CreateUserID,B1.StoreHouseId
 FROM X  
 INNER JOIN SH_AssetInOutStockBillDetail D1 WITH (NOLOCK) ON D1.FromDetailID=X.ID 
 INNER JOIN SH_AssetInOutStockBill B1 WITH (NOLOCK) ON D1.BillID=B1.ID AND B1.ISDEL=0 AND B1.CheckStatus<>4 AND B1.BusType<>'9001'
 WHERE CASE WHEN D1.AssetClass IN (2,3) THEN B1.StoreHouseId ELSE X.StoreHouseId END = B1.StoreHouseId
)
insert into #TEMP (BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID)
select BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID from X 

SELECT M.*,U.UserName,U.Account,SD.DepartmentName,SD.AncestorName ,M.FileID
FROM #TEMP M
LEFT JOIN System_Users U WITH (NOLOCK) ON M.CreateUserID=U.UserID
LEFT JOIN System_Department SD WITH (NOLOCK) ON U.DepartmentID=SD.DepartmentID
ORDER BY M.SubmitDate
DROP TABLE #TEMP";
                ParameterList pl = new ParameterList();
                pl.addParameter("@RKDetailId", System.Data.SqlDbType.BigInt, 64, RKDetailId);
                // The asset code is bound as text; the C# check above guarantees it is non-empty
                // here.
                pl.addParameter("@AssetCode", AssetCode);
                DataSource.Query(sql, pl, dt);
                return dt;
            }
        }

        /// <summary>
        ///单个资产的流转记录
        /// </summary>
        public DataTable AssetInOutLogByRKID(long RKDetailId)
        {
            DataTable dt = new DataTable();
            // Same history query as the AssetCode overload, but every source matches only on
            // RKDetailId. Records that share an asset code under another inbound detail are not
            // included.
            string sql = @"
CREATE TABLE #TEMP(
	BillID BIGINT,
	BillNo VARCHAR(50),
	BusType VARCHAR(20),
    SubmitDate DATETIME,
	InOutStockDate DATETIME,
	CreateUserID BIGINT,
	FileID VARCHAR(100)
)
--判断是否是购置入库(是否有购置单)
IF EXISTS(SELECT 1 FROM SH_AssetInOutStockBill B WITH (NOLOCK) WHERE B.ID IN (SELECT D.BillID FROM SH_AssetInOutStockBillDetail D WITH (NOLOCK) INNER JOIN SH_MaterialBalance SMB WITH (NOLOCK) on D.ID = SMB.RKDetailId  WHERE D.ID=@RKDetailId) AND BusType=9001)
BEGIN
	INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID)
	SELECT Buy.ID,Buy.BillNo,'9000',Buy.SubmitDate,Buy.CreateDate,Buy.CreateUserID
	FROM SH_AssetBuyBill Buy WITH (NOLOCK) 
    INNER JOIN SH_AssetBuyBillDetail BD WITH (NOLOCK) ON Buy.ID=BD.BuyBillID
	INNER JOIN SH_AssetInOutStockBill B WITH (NOLOCK) ON (Buy.ID) in (SELECT * FROM dbo.f_splitstr (B.FromBuyBillId ,','))	
	INNER JOIN SH_AssetInOutStockBillDetail D WITH (NOLOCK) ON B.ID=D.BillID and bd.MaterialID=d.MaterialID
    INNER JOIN SH_MaterialBalance SMB with (nolock) on D.ID = SMB.RKDetailId
	WHERE D.ID=@RKDetailId 
END
--年中年度盘点
		INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID,FileID)
	SELECT ID.ID,IP.PlanName,case when IP.InventoryType='1' then '9701' else '9702' end BusType,ID.InventoryDate,ID.CreateDate,ID.CreateUserID,FileID
	FROM InventoryDetail ID WITH (NOLOCK) 
	left join InventoryPlanDetail IPD  WITH (NOLOCK) ON ID.PlanDetailID=IPD.ID
	left join InventoryPlan IP  WITH (NOLOCK) ON IPD.PlanID=IP.ID	
    INNER JOIN SH_MaterialBalance SMB with (nolock) on ID.RKDetailId = SMB.RKDetailId
	WHERE  IPD.SchemeStatus=4 and  (IP.InventoryType='1' or IP.InventoryType='2') and ID.RKDetailId=@RKDetailId

--盘亏赔偿
    INSERT INTO #TEMP(BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID,FileID)
	SELECT b.ID,b.BillNo,'9703',b.SubmitDate,b.CheckDate,b.CreateUserID,b.FileID
	FROM SH_AssetCompensationBillDetail a WITH (NOLOCK) 
	LEFT JOIN SH_AssetCompensationBill b WITH (NOLOCK) ON a.BillID = b.ID
	INNER JOIN SH_MaterialBalance SMB with (nolock) on a.RKDetailId = SMB.RKDetailId
	WHERE b.CheckStatus=1 AND a.RKDetailID=@RKDetailId


;WITH X AS(
 SELECT D.ID,D.BillID,B.BillNo,B.BusType,B.SubmitDate,B.InOutStockDate,B.CreateUserID,CASE WHEN B.BusType IN ('9301','9302') THEN B.InStoreHouseId ELSE B.StoreHouseId END AS StoreHouseId
 FROM SH_AssetInOutStockBillDetail D WITH (NOLOCK) 
 INNER JOIN SH_AssetInOutStockBill B WITH (NOLOCK) ON D.BillID=B.ID AND B.ISDEL=0 AND B.CheckStatus<>4
 INNER JOIN SH_MaterialBalance SMB with (nolock) on D.ID = SMB.RKDetailId
 WHERE D.ID=@RKDetailId 
 UNION ALL
 SELECT D1.ID,D1.BillID,B1.BillNo,B1.BusType,B1.SubmitDate,B1.InOutStockDate,B1.CreateUserID,B1.StoreHouseId
 FROM X  
 INNER JOIN SH_AssetInOutStockBillDetail D1 WITH (NOLOCK) ON D1.FromDetailID=X.ID 
 INNER JOIN SH_AssetInOutStockBill B1 WITH (NOLOCK) ON D1.BillID=B1.ID AND B1.ISDEL=0 AND B1.CheckStatus<>4 AND B1.BusType<>'9001'
 WHERE CASE WHEN D1.AssetClass IN (2,3) THEN B1.StoreHouseId ELSE X.StoreHouseId END = B1.StoreHouseId
)
insert into #TEMP (BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID)
select BillID,BillNo,BusType,SubmitDate,InOutStockDate,CreateUserID from X 

SELECT M.*,U.UserName,U.Account,SD.DepartmentName,SD.AncestorName ,M.FileID
FROM #TEMP M
LEFT JOIN System_Users U WITH (NOLOCK) ON M.CreateUserID=U.UserID
LEFT JOIN System_Department SD WITH (NOLOCK) ON U.DepartmentID=SD.DepartmentID
ORDER BY M.SubmitDate
DROP TABLE #TEMP";
            // This overload binds no @AssetCode, so its SQL must not refer to it.
            ParameterList pl = new ParameterList();
            pl.addParameter("@RKDetailId", System.Data.SqlDbType.BigInt, 64, RKDetailId);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询库存物品
        /// </summary>
        public DataTable StockQuery(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            // Hashtable keys and values become procedure parameters for the stock search.
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_StockMaterial_Query", pl, ds);
            // As in Query, the count comes from the first result set and the page of stock rows
            // from the second.
            totalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
    }
}
