/*
 * Reads and rewrites the detail lines of a material buy bill, keeping the linked apply-bill detail
 * counters in step. BatchSave builds one SQL batch for the whole list. The batch refuses to run
 * unless every referenced apply bill is approved. It then replaces the bill's lines inside a
 * transaction and recomputes CountInBuyBill for every apply detail that was touched, before or
 * after. QueryByID and QueryByBuyBillID feed QueryByCondition, which joins material, apply-bill,
 * supplier and lookup tables and attaches Material and ApplyBuyBill objects to each row.
 * QueryBatchByDetail does a similar read ordered by the apply bill's store house.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using WyglClass.StoreHouse.Model;
using Ado = COSystemLib.Ado;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 采购单明细
    /// </summary>
    public class BuyBillDetail : NSDAOBase
    {
        /// <summary>
        /// Sets the table this data access object works on, for use by the NSDAOBase members.
        /// </summary>
        public BuyBillDetail() {
            this.TableName = "SH_MaterialBuyBillDetail";
        }

        /// <summary>
        /// Replaces all detail lines of bill BuyBillID with list in one database round trip and
        /// returns the resulting ReturnCode. A null or empty list returns Code 100 without touching
        /// the database, so existing lines stay as they are. Otherwise Code and Message come from
        /// DataSource.Query, and Code is forced to -1 with a Summary when the batch reports
        /// failure.
        /// </summary>
        public ReturnCode BatchSave(long BuyBillID, List<BuyBillDetailEntity> list) {
            ReturnCode code = new ReturnCode();
            // 100 is the result for the empty-list path; a non-empty list overwrites code with the
            // value returned by DataSource.Query.
            code.Code = 100;
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSqlDetailCheck = new StringBuilder();
            StringBuilder strSqlDetail = new StringBuilder();
            if (list != null && list.Count > 0) {
                // Holds the per-row text parameters plus @BuyBillID; names carry the row index so
                // rows in the same batch do not collide.
                ParameterList param = new ParameterList();
                // Comma-separated MaterialApplyBuyBillID values, one per entity, duplicates
                // included, for the approval check's IN list.
                string applyIDs = "";
                for (int i = 0; i < list.Count; i++) {
                    BuyBillDetailEntity entity = list[i];
                    strSqlDetailCheck.AppendLine("(" + entity.MaterialApplyBuyBillDetailID + "," + entity.BuyMount + ")");
                    // Builds one VALUES tuple per entity. Numeric ids, price, amount and total go
                    // in as literals from indices 0 to 6 and 11. Index 8, the current user id,
                    // fills both CreateUserID and UpdateUserID. The other columns are parameters
                    // suffixed with the row index {21}, so for i = 2 the remark becomes @Remark2.
                    // The tuple's order must match the insert column list in the script.
                    strSqlDetail.AppendLine(string.Format(" ({0},{1},{2},{3},{4},{5},{6},@MaterialDeliveryDate{21},{8},{8},@Remark{21},@TaxRate{21},{11},@NoTaxAmount{21},@PurveyID{21},@PurveyChangeExplain{21},@PriceChangeExplain{21},@Usage{21},@MaterialCategory{21},@BigUnit{21},@UnitExchangeRatio{21},@StockAmount{21})"
                        , BuyBillID
                        , entity.MaterialApplyBuyBillID
                        , entity.MaterialApplyBuyBillDetailID
                        , entity.MaterialID
                        , entity.BuyPrice
                        , entity.BuyMount
                        , entity.BuyTotalMoney
                        , entity.MaterialDeliveryDate
                        , Ado.SystemUsers.UserID
                        , entity.Remark
                        , entity.TaxRate
                        , entity.NoTaxPrice
                        , entity.NoTaxAmount
                        , entity.PurveyID
                        , entity.PurveyChangeExplain
                        , entity.PriceChangeExplain
                        , entity.Usage
                        , entity.MaterialCategory
                        , entity.BigUnit
                        , entity.UnitExchangeRatio
                        , entity.StockAmount
                        , i));
                    // Each parameter value is passed through CNullToStr and sent as NVarChar,
                    // including the numeric and date fields, leaving conversion to the database.
                    param.addParameter("@Remark" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Remark));
                    param.addParameter("@PurveyChangeExplain" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.PurveyChangeExplain));
                    param.addParameter("@PriceChangeExplain" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.PriceChangeExplain));
                    param.addParameter("@Usage" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Usage));
                    param.addParameter("@MaterialDeliveryDate" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.MaterialDeliveryDate));
                    param.addParameter("@TaxRate" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.TaxRate));
                    param.addParameter("@NoTaxAmount" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.NoTaxAmount));
                    param.addParameter("@PurveyID" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.PurveyID));
                    param.addParameter("@MaterialCategory" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.MaterialCategory));
                    param.addParameter("@BigUnit" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.BigUnit));
                    param.addParameter("@UnitExchangeRatio" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.UnitExchangeRatio));
                    param.addParameter("@StockAmount" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.StockAmount));
                    // Separates tuples with commas except after the last one, so the VALUES list
                    // is valid SQL.
                    if (i < list.Count - 1) {
                        strSqlDetailCheck.Append(",");
                        strSqlDetail.Append(",");
                    }
                    applyIDs = applyIDs + entity.MaterialApplyBuyBillID + ",";
                }
                // Drops the trailing comma, so ids 5 and 7 give "5,7" for the IN (...) clause.
                applyIDs = applyIDs.TrimEnd(',');
                // If any referenced apply bill has ApproveResult other than 1, the batch only
                // selects -1. Otherwise it opens a transaction and saves the ids of the bill's
                // current apply details into @tbDetail. It subtracts the old BuyMount from each
                // linked CountInBuyBill, deletes the old lines and starts the insert. The
                // subtraction must come before the delete, because the join needs the old rows.
                strSql.AppendLine(@"
                
                IF EXISTS (SELECT 1 FROM dbo.SH_MaterialApplyBuyBill  with (nolock)  WHERE ApproveResult <> 1 AND ID IN("+applyIDs+"))    	        \r\n                    select -1\r\n                else\r\n                begin\r\n		            begin TRANSACTION \r\n		                declare   @tbDetail Table(\r\n                            ID bigint\r\n                            ) \r\n                        insert into @tbDetail\r\n                        select MaterialApplyBuyBillDetailID from SH_MaterialBuyBillDetail \r\n                        where MaterialBuyBillID = @BuyBillID\r\n                        UPDATE a SET a.CountInBuyBill=a.CountInBuyBill-b.BuyMount FROM SH_MaterialApplyBuyBillDetail a LEFT JOIN SH_MaterialBuyBillDetail b ON b.MaterialApplyBuyBillDetailID = a.ID\r\n                        WHERE b.MaterialBuyBillID = @BuyBillID\r\n                        delete SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID\r\n                        IF @@ERROR<>0 BEGIN ROLLBACK Return end\r\n                        insert into SH_MaterialBuyBillDetail(MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,BuyPrice,BuyMount,BuyTotalMoney,MaterialDeliveryDate,CreateUserID,UpdateUserID,Remark,TaxRate,NoTaxPrice,NoTaxAmount,PurveyID,PurveyChangeExplain,PriceChangeExplain,Usage,MaterialCategory,BigUnit,UnitExchangeRatio,StockAmount)\r\n                        values ");
                // Appends the tuples built in the loop as the VALUES part of the insert.
                strSql.Append(strSqlDetail);
                // After the insert, this adds the new lines' apply-detail ids to @tbDetail, so
                // both removed and added links are covered. For each of those ids it sums BuyMount
                // over all buy bills whose ApproveResult is not 2 and writes that sum to
                // CountInBuyBill. For example, 4 on this bill and 6 on another gives 10. An id
                // with no remaining lines gets no row in @tb, so it keeps the value left by the
                // earlier subtraction. A failed statement rolls back and returns before select 1,
                // so no row comes back.
                strSql.Append(@" 
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        insert into @tbDetail
                        select MaterialApplyBuyBillDetailID 
                        from SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID
                        
                        declare   @tb Table(
                            MaterialApplyBuyBillDetailID bigint,
                            MaterialCount	money
                        ) 
                        insert into @tb
                        select MaterialApplyBuyBillDetailID, Sum(BuyMount) as CountInBuyBill 
                        from SH_MaterialBuyBillDetail bd,SH_MaterialBuyBill b
                        where bd.MaterialBuyBillID = b.ID
                        and ApproveResult<>2
                        and bd.MaterialApplyBuyBillDetailID in (
                            select ID from @tbDetail
                        )
                        Group by MaterialApplyBuyBillDetailID
                    	
                        update  a set a.CountInBuyBill=b.MaterialCount
                        from SH_MaterialApplyBuyBillDetail a,@tb b
                        where a.ID = b.MaterialApplyBuyBillDetailID
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        select 1 as Success
                    commit TRANSACTION
                end");

                // Binds @BuyBillID, which the script uses in every WHERE on the bill's lines.
                param.addParameter("@BuyBillID", SqlDbType.BigInt, 0, BuyBillID);
                DataTable resultTable = new DataTable();
                // Runs the whole batch. The first cell of the first result row is 1 on success, -1
                // when an apply bill is unapproved, and missing when the script rolled back.
                code = DataSource.Query(strSql.ToString(), param, resultTable);
                // Treats an empty result as 0, so a rolled-back batch still counts as failure
                // below.
                int success = resultTable.Rows.Count > 0 ? PublicFuction.CNullToInt(resultTable.Rows[0][0]) : 0;
                // Any of table errors, no rows or -1 marks the save as failed. Only the -1 case
                // replaces the database message with the not-approved text.
                if (resultTable.HasErrors || resultTable.Rows.Count == 0 || success == -1) {
                    code.Code = -1;
                    string msg = code.Message;
                    if (success == -1) {
                        msg = "申购单未审核！";
                    }
                    code.Summary = "保存采购明细失败! 原因:" + msg;
                }
            }
            // The returned code is 100 for an empty list, otherwise whatever Query returned unless
            // the failure branch changed it.
            return code;
        }

        /// <summary>
        /// 根据采购单ID查询
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <returns></returns>
        public List<BuyBillDetailEntity> QueryByBuyBillID(long BuyBillID) {
            // Inlines the numeric id into the condition, which QueryByCondition appends after
            // "Where 1=1".
            return QueryByCondition(" and a.MaterialBuyBillID= " + BuyBillID, null);
        }

        /// <summary>
        /// 根据ID查询
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BuyBillDetailEntity QueryByID(long ID) {
            // Reuses the list query and returns its first row, or null when no line has that id.
            List<BuyBillDetailEntity> list = QueryByCondition(" and a.ID= " + ID, null);
            if (list != null && list.Count > 0) {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 条件
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private List<BuyBillDetailEntity> QueryByCondition(String condition, ParameterList param) {
            // PurveyRefPrice takes the supplier-specific price from SH_MaterialPurveyCompany when
            // it is present and above 0, else the apply detail's RefPrice. So a price of 12.5
            // wins, while NULL or 0 falls back. UnitName uses the apply detail's BigUnit name when
            // the p3 lookup row has ParamValue 1, otherwise the material's Unit name. All joins
            // are LEFT JOIN, so lines with missing references still appear, with NULL columns.
            string strSql = @"
                SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,abbd.RefPrice,CASE WHEN shmpc.Price IS NOT NULL AND shmpc.Price > 0 THEN shmpc.Price ELSE abbd.RefPrice END  AS PurveyRefPrice,
                b.Unit,CASE p3.ParamValue WHEN 1 THEN cb.ParamValueName  ELSE c.ParamValueName END As UnitName,applyDepart.DepartmentName as ApplyBuyBillDepartmentName,
                pinfo.ProjectName ,abb.MaterialReceiveUserID,abb.MaterialReceiveAddress,
                abb.MaterialReceiveUserName,abb.MaterialReceiveUserPhone,abb.BillNo as ApplyBuyBillNo,
                abbd.Price as ApplyBuyPrice,abbd.Mount as ApplyBuyMount,b.Brand,i.ParamValueName as MaterialCategoryName,cpc.CompanyName as PurveyName
                ,p1.ParamValueName AS ApplyClassify,p2.ParamValueName AS ApplyType,abbd.Remark AS ApplyBuyDetailRemark
                FROM SH_MaterialBuyBillDetail a   with (nolock) 
                LEFT JOIN Sh_Material b   with (nolock) ON a.MaterialID=b.ID 
                LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                LEFT JOIN SH_MaterialApplyBuyBill abb   with (nolock) ON abb.ID=a.MaterialApplyBuyBillID
                left join Project_ProjectInfo pinfo   with (nolock) on pinfo.ID = abb.ProjectID
                LEFT JOIN System_Department applyDepart   with (nolock) ON applyDepart.DepartmentID = abb.DepartmentID
                LEFT JOIN SH_MaterialApplyBuyBillDetail abbd  with (nolock)  ON abbd.ID=a.MaterialApplyBuyBillDetailID
                LEFT JOIN System_ParamValue cb   with (nolock) ON cb.ParamTypeID='1060' and cb.ParamValueID=abbd.BigUnit 
                LEFT JOIN (SELECT ParamValue,ParamValueName FROM System_ParamValue with (nolock) WHERE ParamTypeID='3050200525') i on a.MaterialCategory=i.ParamValue
                LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON a.PurveyID = cpc.ID
                LEFT JOIN SH_MaterialPurveyCompany shmpc WITH(NOLOCK) ON a.MaterialID = shmpc.MaterialID AND a.PurveyID=shmpc.PurveyID
                LEFT JOIN System_ParamValue p1 WITH(NOLOCK) ON abb.BuyClass = p1.ParamValue AND p1.ParamTypeID = '90100655'
                LEFT JOIN System_ParamValue p2 WITH(NOLOCK) ON abb.BuyType = p2.ParamValue AND p2.ParamTypeID = '30502001'
                LEFT JOIN System_ParamValue p3 WITH(NOLOCK) ON p3.ParamTypeID = '30502020' AND p3.ParamValueID=38
            ";
            strSql = strSql + " Where 1=1 " + condition;
            // Rows sort by material, then line id, and the loop below depends on that same row
            // order.
            strSql += " Order By A.MaterialID,A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);
            // NSList maps the DataTable rows to entities; the loop assumes entity i comes from
            // dt.Rows[i].
            List<BuyBillDetailEntity> list = new NSList<BuyBillDetailEntity>(dt);
            if (list != null && list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {
                    // Material is rebuilt from the joined Sh_Material columns. CNullToStr and
                    // CNullToDec turn database nulls from unmatched joins into default values.
                    MaterialEntity mater = new MaterialEntity();
                    mater.MaterialName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialName"]);
                    mater.MaterialCode = PublicFuction.CNullToStr(dt.Rows[i]["MaterialCode"]);
                    mater.Spec = PublicFuction.CNullToStr(dt.Rows[i]["Spec"]);
                    mater.RefPrice = PublicFuction.CNullToDec(dt.Rows[i]["RefPrice"]);
                    mater.Unit = PublicFuction.CNullToStr(dt.Rows[i]["Unit"]);
                    mater.UnitName = PublicFuction.CNullToStr(dt.Rows[i]["UnitName"]);
                    mater.Brand = PublicFuction.CNullToStr(dt.Rows[i]["Brand"]);
                    mater.PurveyRefPrice = PublicFuction.CNullToDec(dt.Rows[i]["PurveyRefPrice"]);
                    list[i].Material = mater;

                    // ApplyBuyBill carries only the apply bill's number, department, project and
                    // receiver fields, not the whole record.
                    ApplyBuyBillEntity applyBill = new ApplyBuyBillEntity();
                    applyBill.BillNo = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillNo"]);
                    applyBill.DepartmentName = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillDepartmentName"]);
                    applyBill.ProjectName = PublicFuction.CNullToStr(dt.Rows[i]["ProjectName"]);
                    applyBill.MaterialReceiveUserID = PublicFuction.CNullToInt64(dt.Rows[i]["MaterialReceiveUserID"]);
                    applyBill.MaterialReceiveAddress = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveAddress"]);
                    applyBill.MaterialReceiveUserName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserName"]);
                    applyBill.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserPhone"]);
                    list[i].ApplyBuyBill = applyBill;
                }
            }
            // Returns the list built by NSList, with Material and ApplyBuyBill attached to each
            // row.
            return list;
        }

        /// <summary>
        /// 按采购单ID查询
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public List<BuyBillDetailEntity> QueryBatchByDetail(long BillID) {
            // dsh is the apply bill's store house, and dcpc is the supplier named on the apply
            // detail rather than on this line.
            string strSql = @"SELECT a.*,
				b.MaterialCode,b.MaterialName,b.Spec,abbd.RefPrice,b.BigUnit,b.UnitExchangeRatio,
                b.Unit,c.ParamValueName AS UnitName,applyDepart.DepartmentName as ApplyBuyBillDepartmentName,
                abb.MaterialReceiveUserID,abb.MaterialReceiveAddress,
                abb.MaterialReceiveUserName,abb.MaterialReceiveUserPhone,abb.BillNo as ApplyBuyBillNo,
                abbd.Price as ApplyBuyPrice,abbd.Mount as ApplyBuyMount,b.Brand,cpc.CompanyName as PurveyName,
                dsh.StoreHouseName AS ApplyStoreHouseName,dsh.StoreHouseAddress AS ApplyStoreHouseAddress,dcpc.CompanyName AS ApplyCompanyName,
                abbd.Remark AS ApplyBuyDetailRemark
                FROM SH_MaterialBuyBillDetail a WITH(NOLOCK)
                LEFT JOIN Sh_Material b WITH(NOLOCK)ON a.MaterialID=b.ID 
                LEFT JOIN System_ParamValue c WITH(NOLOCK)ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                LEFT JOIN SH_MaterialApplyBuyBill abb WITH(NOLOCK)ON abb.ID=a.MaterialApplyBuyBillID
                LEFT JOIN System_Department applyDepart WITH(NOLOCK)ON applyDepart.DepartmentID = abb.DepartmentID
                LEFT JOIN SH_MaterialApplyBuyBillDetail abbd  WITH(NOLOCK) ON abbd.ID=a.MaterialApplyBuyBillDetailID
                LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON a.PurveyID = cpc.ID
                LEFT JOIN SH_StoreHouse dsh WITH(NOLOCK) ON abb.StoreHouseID=dsh.ID
                LEFT JOIN CRM_PurveyCompany dcpc WITH(NOLOCK) ON abbd.PurveyID = dcpc.ID
                 Where 1=1 AND A.MaterialBuyBillID=" + BillID;

            // Sorting by store house first groups lines delivered to the same store house
            // together, then by material and line id.
            strSql += " Order By dsh.ID,A.MaterialID,A.ID ";
            DataTable dt = new DataTable();
            // No parameters are needed because BillID is already inlined in the WHERE clause.
            DataSource.Query(strSql, null, dt);
            // As in QueryByCondition, entity i is matched to dt.Rows[i] when attaching child
            // objects.
            List<BuyBillDetailEntity> list = new NSList<BuyBillDetailEntity>(dt);
            if (list != null && list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {
                    // Material here omits PurveyRefPrice, since this query does not select it.
                    MaterialEntity mater = new MaterialEntity();
                    mater.MaterialName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialName"]);
                    mater.MaterialCode = PublicFuction.CNullToStr(dt.Rows[i]["MaterialCode"]);
                    mater.Spec = PublicFuction.CNullToStr(dt.Rows[i]["Spec"]);
                    mater.RefPrice = PublicFuction.CNullToDec(dt.Rows[i]["RefPrice"]);
                    mater.Unit = PublicFuction.CNullToStr(dt.Rows[i]["Unit"]);
                    mater.UnitName = PublicFuction.CNullToStr(dt.Rows[i]["UnitName"]);
                    mater.Brand = PublicFuction.CNullToStr(dt.Rows[i]["Brand"]);
                    list[i].Material = mater;

                    // ApplyBuyBill here omits ProjectName, since this query does not join the
                    // project table.
                    ApplyBuyBillEntity applyBill = new ApplyBuyBillEntity();
                    applyBill.BillNo = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillNo"]);
                    applyBill.DepartmentName = PublicFuction.CNullToStr(dt.Rows[i]["ApplyBuyBillDepartmentName"]);
                    applyBill.MaterialReceiveUserID = PublicFuction.CNullToInt64(dt.Rows[i]["MaterialReceiveUserID"]);
                    applyBill.MaterialReceiveAddress = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveAddress"]);
                    applyBill.MaterialReceiveUserName = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserName"]);
                    applyBill.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dt.Rows[i]["MaterialReceiveUserPhone"]);
                    list[i].ApplyBuyBill = applyBill;
                }
            }
            return list;
        }


    }
}
