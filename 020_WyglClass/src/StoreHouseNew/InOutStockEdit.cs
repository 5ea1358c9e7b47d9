/*
 * Keeps stock bills, their detail rows and material balances in step with an approval incident,
 * and provides the lookups and queries that bill editing relies on. The approval method builds one
 * SQL batch from the status and any per-detail handling amounts, then runs it in a single call.
 * Several list queries call stored procedures that return a count table followed by a page table.
 * Two balance queries work out how much of an inbound detail a bill can still draw. Most database
 * methods take an optional SqlConnection, using it when non-null and the default DataSource
 * connection otherwise.
 */
using System;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Enum;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        /// <summary>
        /// 流程部分的
        /// </summary>
        /// <param name="CheckStatus"></param>
        /// <param name="BPMIncident"></param>
        /// <param name="WyglConn"></param>
        /// <param name="rKNCAndPriceEs"></param>
        /// <returns></returns>
        public ReturnCode ThirdBFCLBillCheck(int CheckStatus, string BPMIncident, SqlConnection WyglConn, List<RKNCAndPriceE> rKNCAndPriceEs)
        {
            // The base statement sets CheckStatus on every bill of BusType 9601 or 9401 tied to
            // the incident; the statements appended below join the same batch and share the
            // @Incident parameter.
            string sql = @"update SH_AssetInOutStockBill set CheckStatus=@CheckStatus where BusType in (9601,9401) and LanLingBPMIncident=@Incident 
";
            // Each item adds one UPDATE with numbered parameters; n here must follow the same
            // order as k in the parameter loop below, so two items give @HandleMony0/@DetailID0
            // and @HandleMony1/@DetailID1.
            if (rKNCAndPriceEs != null && rKNCAndPriceEs.Count > 0)
            {
                int n = 0;
                foreach (RKNCAndPriceE item in rKNCAndPriceEs)
                {
                    sql = sql + @" UPDATE SH_AssetInOutStockBillDetail SET HandleMony=@HandleMony" + n + " WHERE ID=@DetailID" + n + "  ";
                    n++;
                }
            }

            // Status 4 sums MinUnitAmount per FromDetailID over all bills of the incident, unlike
            // status 1 with no BusType limit. It takes that sum off FreezeAmount, sets AssetStatus
            // 2, and copies MinUnitAmount into BackAmount on the incident's 9601/9401 details. Two
            // details of 3 and 2 pointing at one balance give 5, so FreezeAmount 8 becomes 3.
            if (CheckStatus == 4)
            {
                sql = sql + @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.LanLingBPMIncident=@Incident 
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE(),AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID



UPDATE  A
SET BackAmount=MinUnitAmount
FROM SH_AssetInOutStockBillDetail A 
--INNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID
LEFT JOIN SH_AssetInOutStockBill C ON A.BillID=C.ID
WHERE C.BusType in (9601,9401) and C.LanLingBPMIncident=@Incident";
            }

            else if (CheckStatus == 1)
            {
                // Status 1 writes a Remark listing materials whose stock Amount is below the
                // summed quantity, then updates each matched balance. Amount 10, sum 4, Price 2.5,
                // MaterialType 1 gives Amount 6, FreezeAmount reduced by 4, Balance 15. Amount 3
                // and sum 4, or MaterialType 2 or 3, gives 0 for Amount, FreezeAmount and Balance.
                // Any status other than 1 or 4 runs only the status and handling-amount updates.
                sql = sql + @" DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT CLD.FromDetailID,SUM(CLD.MinUnitAmount)
FROM SH_AssetInOutStockBillDetail CLD
INNER JOIN SH_AssetInOutStockBill BFB ON BFB.ID = CLD.BillID
--INNER JOIN SH_AssetInOutStockBillDetail BFD ON CLD.FromDetailID = BFD.ID
where BFB.LanLingBPMIncident=@Incident and BFB.BusType IN (9601,9401)
group by CLD.FromDetailID

UPDATE SH_AssetInOutStockBill
SET Remark = 
(SELECT STUFF((SELECT CASE WHEN A.Amount-B.Amount<0 THEN CONVERT(VARCHAR,C.MaterialName) + '领用数量为:' + CONVERT(VARCHAR,B.Amount) + '调整出库:' + CONVERT(VARCHAR,A.Amount)   " +
            //当归还数超过领用数的时候，归还数按实际出库计算
          @"ELSE '' END
FROM SH_MaterialBalance A
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
LEFT JOIN SH_Material C ON A.MaterialID = C.ID
for xml path('')),1,1,'')
)
,InOutStockDate=GETDATE()
WHERE LanLingBPMIncident=@Incident


UPDATE A
SET AssetStatus=6,Amount=CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.Amount-B.Amount END,FreezeAmount=CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.FreezeAmount-B.Amount END,Balance=(CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.Amount-B.Amount END)*A.Price, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
                
            }
            ParameterList WyglPl = new ParameterList();
            WyglPl.addParameter("@CheckStatus", CheckStatus.ToString());
            // The incident is passed as VarChar(50) so it matches the LanLingBPMIncident filter in
            // every statement of the batch.
            WyglPl.addParameter("@Incident", System.Data.SqlDbType.VarChar, 50, BPMIncident);
            if (rKNCAndPriceEs != null && rKNCAndPriceEs.Count > 0)
            {
                for (int k = 0; k < rKNCAndPriceEs.Count; k++)
                {
                    // The amount goes through CNullToDec before being formatted as text, and the
                    // detail ID through CNullToStr.
                    WyglPl.addParameter("@HandleMony" + k, PublicFuction.CNullToDec(rKNCAndPriceEs[k].ZCCL_BMMoney).ToString());
                    WyglPl.addParameter("@DetailID" + k, PublicFuction.CNullToStr(rKNCAndPriceEs[k].DetailID));
                }
            }
            ReturnCode Result = new ReturnCode();
            // A caller-supplied connection lets the batch run on the caller's database and
            // alongside its other work; without one the default DataSource connection is used.
            if (WyglConn != null)
            {
                Result = DataSource.Execute(WyglConn, sql, WyglPl);
            }
            else
            {
                Result = DataSource.Execute(sql, WyglPl);
            }
            return Result;
        }

        /// <summary>
        /// Returns the first ResID of the house, or an empty string when no house row matches; the
        /// read uses NOLOCK.
        /// </summary>
        public static string GetHouseResIDs(string HouseID, SqlConnection WyglConn = null)
        {
            string ResID = "";
            string sql1 = " select ResID from CRM_HouseInfo  with (nolock) where ID=@HouseID";
            ParameterList Wygl_pl = new ParameterList();
            Wygl_pl.addParameter("@HouseID", HouseID);
            DataTable dt1 = new DataTable();
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, sql1, Wygl_pl, dt1);
            }
            else
            {
                DataSource.Query(sql1, Wygl_pl, dt1);
            }
            if (dt1.Rows.Count > 0)
                ResID = PublicFuction.CNullToStr(dt1.Rows[0][0]);
            return ResID;
        }

        public static string GetAssetCode(string HouseResID, string MaterialCode, string AssetClass, SqlConnection WyglConn)
        {
            string NewCode = "";
            string HouseCode = "";
            DataTable dt1 = new DataTable();
            ParameterList pl1 = new ParameterList();
            // The prefix takes the first two dash-separated parts of HouseResID around AssetClass
            // and ends with MaterialCode and a dash, so "A-B", class "2", code "M01" gives
            // "A-2-B-M01-". A ResID with no dash throws IndexOutOfRangeException here.
            HouseCode = HouseResID.Split('-')[0] + "-" + AssetClass + "-" + HouseResID.Split('-')[1] + "-" + MaterialCode + "-";
            pl1.addParameter("@Prefix", HouseCode);
            // The procedure is asked for a four-digit serial after the prefix and records the
            // current user ID as creator.
            pl1.addParameter("@SerialLength", SqlDbType.Int, 32, 4);
            pl1.addParameter("@CreateUserID", SqlDbType.Int, 64, SystemUsers.UserID);
            if (WyglConn != null)
            {
                DataSource.RunProc(WyglConn, "Proc_SH_AssetCode_Create", pl1, dt1);
            }
            else
            {
                DataSource.RunProc("Proc_SH_AssetCode_Create", pl1, dt1);
            }
            // The new code is the first cell of the procedure's result; an empty result leaves an
            // empty string.
            if (dt1.Rows.Count > 0)
            {
                NewCode = PublicFuction.CNullToStr(dt1.Rows[0][0]);
            }
            return NewCode;
        }

        /// <summary>
        /// 查询入库出库单据列表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QueryInOutBillList(System.Collections.Hashtable ht, out long totalCount)
        {
            // The procedure returns two tables: the first holds the total count in its first cell,
            // the second the rows. An empty first table throws when the count is read.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_AssetInOutStockBill_Get", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }
        public DataTable QueryWXInOutBillAllList(System.Collections.Hashtable ht, out long totalCount)
        {
            DataTable dt = new DataTable();

            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            // All rows come back in one table, so the total is the row count rather than a
            // separate count result.
            DataSource.RunProcAllDB("Proc_AssetOutStockBillList_GetForWX", pl, dt, 0);

            totalCount = dt.Rows.Count;

            return dt;
        }

        public DataTable QueryWXInOutBill(System.Collections.Hashtable ht)
        {

            DataTable dt = new DataTable();

            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            // Returns the procedure's single table without a count.
            DataSource.RunProc("Proc_AssetOutStockBill_GetForWX", pl, dt);

            return dt;
        }

        /// <summary>
        /// 查询领用明细单据列表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QueryUseAssetDetail(System.Collections.Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            // Same two-table shape as the bill list: count first, rows second.
            DataSource.RunProc("Proc_UseAssetDetail_Get", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }

        public DataTable QueryUseAssetDetailPad(System.Collections.Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            // Same two-table shape, read from the PAD procedure.
            DataSource.RunProc("Proc_UseAssetDetail_Query_PAD", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }

        /// <summary>
        /// 是否可以提交BPM
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public bool CanSendBPM(string BillNo)
        {

            // Only the row count matters: true only when exactly one non-deleted bill with this
            // number is in CheckStatus 0 or 3. No match or duplicate bill numbers give false.
            string sql = "select BPMIncident from SH_AssetInOutStockBill where BillNo=@BillNo and CheckStatus in (0,3) and ISDel=0";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNo", BillNo);
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepCopy<T>(T obj)
        {
            //如果是字符串或值类型则直接返回
            if (obj == null || obj is string || obj.GetType().IsValueType)
                return obj;

            // Needs a public parameterless constructor on the runtime type; without one this
            // throws before any field is copied.
            object retval = Activator.CreateInstance(obj.GetType());
            // Static fields are included, so setting them on the copy writes the shared static
            // value.
            var fields = obj.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            foreach (var field in fields)
            {
                try
                {
                    // Each field value is copied recursively; a field that fails is skipped
                    // silently and keeps the value the new instance was constructed with.
                    field.SetValue(retval, DeepCopy(field.GetValue(obj)));
                }
                catch { }
            }
            return (T)retval;
        }

        public SqlConnection GetAreaConnByHouseID(long HouseID)
        {
            // A non-positive house ID returns null without touching the database.
            if (HouseID <= 0) return null;

            // The house's DBID and SubHouseID select the sub-precinct config, whose module row
            // with DBType 2 holds the encrypted area connection string.
            string sql = @"SELECT M.DBConn FROM Wygl_System_SubPrecinctConfig A WITH (NOLOCK)
INNER JOIN CRM_HouseInfo C WITH (NOLOCK) ON A.SubConnConfigID=C.DBID and A.PrecinctID=C.SubHouseID
INNER JOIN System_DBModule M WITH (NOLOCK) ON A.SubConnConfigID=M.DBAccessID AND M.DBType=2
WHERE C.ID=@PrecinctID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 64, HouseID);
            DataTable dtTemp = new DataTable();
            // The lookup runs on a connection built from a decrypted system parameter value, not
            // on the default DataSource connection.
            string ConnStr = (new SystemParamValue()).getParamValue("90100585", "1");
            SqlConnection tempConn = new SqlConnection(PublicFuction.Decrypt(ConnStr));
            DataSource.Query(tempConn, sql, pl, dtTemp);
            // A missing row or empty DBConn returns null. Otherwise a new SqlConnection is built
            // from the decrypted value, and the caller owns it.
            if (dtTemp.Rows.Count > 0 && PublicFuction.CNullToStr(dtTemp.Rows[0][0]) != "")
            {
                return new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(dtTemp.Rows[0][0])));
            }
            return null;
        }

        public long GetCompanyIDByHouseID(long HouseID)
        {
            //公司ID
            if (HouseID <= 0) return 0;

            // The CTE starts at the house's department and walks FatherDepartmentID upward one
            // level per recursion. The row at Layer 3 is the company, so a house department at
            // Layer 5 returns its grandparent's DepartmentID.
            string sql = @";WITH temp AS (
	                            SELECT a.DepartmentID,a.DepartmentName,a.Layer,a.FatherDepartmentID FROM System_Department a WITH(NOLOCK)
		                            LEFT JOIN CRM_HouseInfo c WITH(NOLOCK) ON a.ID = c.DepartmentID WHERE c.ID = @PrecinctID
	                            UNION ALL
	                            SELECT a.DepartmentID,a.DepartmentName,a.Layer,a.FatherDepartmentID FROM System_Department a,temp c WHERE a.DepartmentID = c.FatherDepartmentID		 
                            ) 
                            SELECT * FROM temp WHERE temp.Layer=3";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 64, HouseID);
            DataTable dtTemp = new DataTable();

            string ConnStr = (new SystemParamValue()).getParamValue("90100585", "1");
            SqlConnection tempConn = new SqlConnection(PublicFuction.Decrypt(ConnStr));

            DataSource.Query(tempConn, sql, pl, dtTemp);
            // No Layer 3 ancestor, or a non-positive ID, yields 0.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dtTemp.Rows[0]["DepartmentID"]);
            }
            return 0;
        }

        #region 售后维修领用查询关联入库单

        /// <summary>
        /// 售后维修领用查询关联入库单
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryMaterialInStock(System.Collections.Hashtable ht, out long TotalCount)
        {
            // Count in the first table, rows in the second.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_MaterialInStock_Query", pl, ds);

            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }
        /// <summary>
        /// 根据批次查询入库单 售后维修领用查询关联入库单
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TotalCount"></param>
        /// <returns></returns>
        public DataTable QueryMaterialInStockByBatch(System.Collections.Hashtable ht, out long TotalCount)
        {
            // Same two-table shape, from the asset manage procedure.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_AssetManage_Query", pl, ds);

            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }

        public DataTable QueryOneMaterialInStock(long StoreHouseID, long MaterialID, long BillID, string Brand, string Spec, string Model, decimal Price, int AssetClass, string AssetCode, string FromBillNo)
        {
            DataTable dtReturn = new DataTable();
            // Available amount is balance Amount minus FreezeAmount plus what this bill already
            // draws from that inbound detail, so editing a bill sees its own reservation again:
            // Amount 10, Freeze 6, bill's own 4 gives 8. Brand, Spec and Model match after
            // stripping CR, LF, tab, spaces and quotes from the stored value and spaces from the
            // parameter. InvoiceType comes from the bill for BusType 9001 and from the detail
            // otherwise, with -1 when null.
            string sql = @"
SELECT (b.Amount-b.FreezeAmount+ISNULL(d2.MinUnitAmount,0)) AS Amount,b.RKDetailId,A.InOutStockDate,d.PicFileID,
CASE WHEN ISNULL(A.Invoice,'')='' THEN D.Invoice ELSE A.Invoice END AS Invoice,
CASE WHEN BusType='9001' THEN ISNULL(A.InvoiceType,-1)  ELSE ISNULL(D.InvoiceType,-1) END AS InvoiceType
FROM SH_MaterialBalance b
LEFT JOIN SH_AssetInOutStockBillDetail d on b.RKDetailId=d.ID
LEFT JOIN (select sum(ISNULL(d1.MinUnitAmount,0)) MinUnitAmount,FromDetailID from SH_AssetInOutStockBillDetail d1 
		where d1.BillID=@BillID group by d1.FromDetailID) d2 
		on b.RKDetailId=d2.FromDetailID
LEFT JOIN SH_AssetInOutStockBill A on d.BillID=A.ID
WHERE b.MaterialType=@AssetClass 
AND b.AssetCode=@AssetCode
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Brand,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Brand,' ','') 
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Spec,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Spec,' ','') 
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Model,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Model,' ','')
AND b.StoreHouseID=@StoreHouseID 
AND b.MaterialID=@MaterialID and d.StockPrice=@Price and b.Amount>0 and (b.Amount-b.FreezeAmount+ISNULL(d2.MinUnitAmount,0))>0 ";
            // The batch filter is added only for a non-empty FromBillNo; @BatchNo is still
            // supplied below either way.
            if (!string.IsNullOrEmpty(FromBillNo))
                sql = sql + @" and b.BatchNo=@BatchNo";
            // Rows come back in ascending RKDetailId order.
            sql = sql + @" order by b.RKDetailId";
            ParameterList pl1 = new ParameterList();
            pl1.addParameter("@BillID", SqlDbType.BigInt, 64, BillID);
            pl1.addParameter("@Brand", Brand);
            pl1.addParameter("@Spec", Spec);
            pl1.addParameter("@Model", Model);
            pl1.addParameter("@MaterialID", SqlDbType.BigInt, 64, MaterialID);
            pl1.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            pl1.addParameter("@Price", Price.ToString());
            pl1.addParameter("@AssetClass", AssetClass.ToString());
            pl1.addParameter("@AssetCode", AssetCode);
            pl1.addParameter("@BatchNo", FromBillNo);
            DataSource.Query(sql, pl1, dtReturn);
            return dtReturn;
        }
        #endregion

        #region 售后跨维修组领用查询关联入库单

        public DataTable CrossGroupQueryOneMaterialInStock(long StoreHouseID, long MaterialID, long BillID, string Brand, string Spec, string Model, decimal Price, int AssetClass, string AssetCode, string FromBillNo)
        {
            DataTable dtReturn = new DataTable();
            // Matches the query above, except this bill's own draw is summed from the cross-group
            // detail table. InvoiceType uses the bill's value unless it is null or -1, and then
            // falls back to the detail's.
            string sql = @"
SELECT (b.Amount-b.FreezeAmount+ISNULL(d2.MinUnitAmount,0)) AS Amount,b.RKDetailId,A.InOutStockDate,d.PicFileID,
CASE WHEN ISNULL(A.Invoice,'')='' THEN D.Invoice ELSE A.Invoice END AS Invoice,
CASE WHEN ISNULL(A.InvoiceType,-1)=-1 THEN ISNULL(D.InvoiceType,-1) ELSE ISNULL(A.InvoiceType,-1) END AS InvoiceType
FROM SH_MaterialBalance b
LEFT JOIN SH_AssetInOutStockBillDetail d on b.RKDetailId=d.ID
LEFT JOIN (select sum(ISNULL(d1.MinUnitAmount,0)) MinUnitAmount,FromDetailID from SH_AssetCrossGroupStockBillDetail d1 
		where d1.BillID=@BillID group by d1.FromDetailID) d2 
		on b.RKDetailId=d2.FromDetailID
LEFT JOIN SH_AssetInOutStockBill A on d.BillID=A.ID
WHERE b.MaterialType=@AssetClass 
AND b.AssetCode=@AssetCode
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Brand,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Brand,' ','') 
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Spec,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Spec,' ','') 
AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(d.Model,char(13),''),char(32),''),char(10),''),char(9),''),' ',''),'''','')=REPLACE(@Model,' ','')
AND b.StoreHouseID=@StoreHouseID 
AND b.MaterialID=@MaterialID and d.StockPrice=@Price and b.Amount>0 and (b.Amount-b.FreezeAmount+ISNULL(d2.MinUnitAmount,0))>0 ";
            if (!string.IsNullOrEmpty(FromBillNo))
                sql = sql + @" and b.BatchNo=@BatchNo";
            sql = sql + @" order by b.RKDetailId";
            ParameterList pl1 = new ParameterList();
            pl1.addParameter("@BillID", SqlDbType.BigInt, 64, BillID);
            pl1.addParameter("@Brand", Brand);
            pl1.addParameter("@Spec", Spec);
            pl1.addParameter("@Model", Model);
            pl1.addParameter("@MaterialID", SqlDbType.BigInt, 64, MaterialID);
            pl1.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            pl1.addParameter("@Price", Price.ToString());
            pl1.addParameter("@AssetClass", AssetClass.ToString());
            pl1.addParameter("@AssetCode", AssetCode);
            pl1.addParameter("@BatchNo", FromBillNo);
            DataSource.Query(sql, pl1, dtReturn);
            return dtReturn;
        }

        public ReturnCode SaveCrossGroupBillStock(AssetCrossGroupBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A user ID of 0 returns code -100 with a message asking the user to log in again,
            // before any save runs.
            if (SystemUsers.UserID == 0)
            {
                return new ReturnCode() { Code = -100, Summary = "登录状态失效，请退出系统重新登录!" };
            }
            // A positive ID means an existing bill and goes to edit; zero or a negative ID goes to
            // add.
            if (e.ID > 0)   //修改
            {
                return EditCrossGroupBillStock(e, lst);
            }

            else  //新增
            {
                return AddCrossGroupBillStock(e, lst);
            }
        }
        #endregion
    }
}
