/*
 * Reads and rewrites the lines of a material arrival bill in SH_MaterialArrivalBillDetail.
 * QueryByArrivalBillID loads a bill's lines with material, purchase-line and purchase-request
 * columns joined in, and attaches them as nested entities. ArrivalBill calls BatchSave after
 * saving the header. BatchSave replaces all of a bill's lines in one SQL transaction, then
 * recomputes CountInArrivalBill on each purchase line and purchase-request line that the old or
 * new lines touch. ArrivalBill's CheckInput reads that total for its limits.
 */
namespace WyglClass.StoreHouse
{
    #region using
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using WyglClass.StoreHouse.Model;
    #endregion

    /// <summary>
    /// 到货单明细表的数据处理类
    /// </summary>
    public class ArrivalBillDetail : NSDAOBase
    {
        /// <summary>
        /// 初始化到货单明细表操作
        /// </summary>
        public ArrivalBillDetail()
        {
            // Binds this data-access object to the arrival bill line table.
            this.TableName = "SH_MaterialArrivalBillDetail";
        }
        
        /// <summary>
        /// 根据到货ID获取到货明细列表
        /// </summary>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <returns>到货单明细实体列表</returns>
        public List<ArrivalBillDetailEntity> QueryByArrivalBillID(long ArrivalBillID)
        {
            // Left joins keep each arrival line even when its material, unit name, purchase line
            // or purchase request row is missing; those columns then come back null.
            string sql = @"
              SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.RefPrice,
                b.Unit,c.ParamValueName As UnitName,bbd.BuyMount,bbd.CountInArrivalBill,
                applyDepart.DepartmentName as ApplyBuyBillDepartmentName,
                pinfo.ProjectName ,abb.MaterialReceiveUserID,abb.MaterialReceiveAddress,
                abb.MaterialReceiveUserName,abb.MaterialReceiveUserPhone,abb.BillNo as ApplyBuyBillNo,
                bbd.BuyPrice,bbd.BuyMount,bbd.BuyTotalMoney,bbd.MaterialDeliveryDate
                FROM SH_MaterialArrivalBillDetail a   with (nolock) 
                LEFT JOIN Sh_Material b  with (nolock)  ON a.MaterialID=b.ID 
                LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                LEFT JOIN SH_MaterialBuyBillDetail bbd   with (nolock) ON bbd.ID=a.MaterialBuyBillDetailID
                left join SH_MaterialApplyBuyBill abb   with (nolock) on a.MaterialApplyBuyBillID = abb.ID
                left join Project_ProjectInfo pinfo   with (nolock) on pinfo.ID = abb.ProjectID
                LEFT JOIN System_Department applyDepart   with (nolock) ON applyDepart.DepartmentID = abb.DepartmentID
                   
            ";
            // The bill ID is a long, so only digits are appended. Lines are grouped by project,
            // with the newest delivery date first within each.
            sql += " Where a.MaterialArrivalBillID= " + ArrivalBillID; 
            sql += " Order By abb.ProjectID,bbd.MaterialDeliveryDate desc";
            DataTable dtMaterial = new DataTable();
            DataSource.Query(sql, null, dtMaterial);
            NSList<ArrivalBillDetailEntity> list = new NSList<ArrivalBillDetailEntity>(dtMaterial);
            if (list != null && list.Count > 0)
            {
                // Relies on list[i] being built from dtMaterial.Rows[i], so the joined columns of
                // that same row fill the nested Material, ApplyBuyBill and BuyBillDetail objects.
                for (int i = 0; i < list.Count; i++)
                {
                    MaterialEntity material = new MaterialEntity();
                    material.MaterialName = PublicFuction.CNullToStr(dtMaterial.Rows[i]["MaterialName"]);
                    material.MaterialCode = PublicFuction.CNullToStr(dtMaterial.Rows[i]["MaterialCode"]);
                    material.Spec = PublicFuction.CNullToStr(dtMaterial.Rows[i]["Spec"]);
                    material.RefPrice = PublicFuction.CNullToDec(dtMaterial.Rows[i]["RefPrice"]);
                    material.Unit = PublicFuction.CNullToStr(dtMaterial.Rows[i]["Unit"]);
                    material.UnitName = PublicFuction.CNullToStr(dtMaterial.Rows[i]["UnitName"]);
                    list[i].Material = material;

                    ApplyBuyBillEntity applyBuyBill = new ApplyBuyBillEntity();
                    applyBuyBill.BillNo = PublicFuction.CNullToStr(dtMaterial.Rows[i]["ApplyBuyBillNo"]);
                    applyBuyBill.DepartmentName = PublicFuction.CNullToStr(dtMaterial.Rows[i]["ApplyBuyBillDepartmentName"]);
                    applyBuyBill.ProjectName =  PublicFuction.CNullToStr(dtMaterial.Rows[i]["ProjectName"]);

                    applyBuyBill.MaterialReceiveUserID = PublicFuction.CNullToInt64(dtMaterial.Rows[i]["MaterialReceiveUserID"]);
                    applyBuyBill.MaterialReceiveAddress = PublicFuction.CNullToStr(dtMaterial.Rows[i]["MaterialReceiveAddress"]);
                    applyBuyBill.MaterialReceiveUserName = PublicFuction.CNullToStr(dtMaterial.Rows[i]["MaterialReceiveUserName"]);
                    applyBuyBill.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dtMaterial.Rows[i]["MaterialReceiveUserPhone"]);
                    list[i].ApplyBuyBill = applyBuyBill;

                    BuyBillDetailEntity buyBillDetail = new BuyBillDetailEntity();
                    buyBillDetail.BuyMount = PublicFuction.CNullToDec(dtMaterial.Rows[i]["BuyMount"]);
                    buyBillDetail.BuyPrice = PublicFuction.CNullToDec(dtMaterial.Rows[i]["BuyPrice"]);
                    buyBillDetail.MaterialDeliveryDate = PublicFuction.CNullToDate(dtMaterial.Rows[i]["MaterialDeliveryDate"]);
                    buyBillDetail.CountInArrivalBill = PublicFuction.CNullToDec(dtMaterial.Rows[i]["CountInArrivalBill"]); 
                    list[i].BuyBillDetail = buyBillDetail;
                }
            }
            return list;
        }

        /// <summary>
        /// 批量保存到货单明细
        /// </summary>
        /// <param name="arrivalBillID">到货单ID</param>
        /// <param name="buyBillID">采购单ID</param>
        /// <param name="list">到货明细信息</param>
        /// <returns>成功返回100，失败返回具体失败代码</returns>
        internal ReturnCode BatchSave(long arrivalBillID, long buyBillID, List<ArrivalBillDetailEntity> list)
        {
            // With a null or empty list nothing is sent to the database and 100 is returned, so
            // the bill's existing lines stay as they were.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            StringBuilder sql = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ArrivalBillDetailEntity item = list[i];

                    // Each line becomes one SELECT that copies the purchase-bill, request and
                    // material IDs from its purchase line and inlines the arrival quantity. A line
                    // whose purchase-line ID matches no row adds nothing. Two lines give '...
                    // @Remark0 from ... where bbd.ID=11 union all select ... @Remark1 from ...
                    // where bbd.ID=12'.
                    sbValue.AppendLine(string.Format(@"select @ArrivalBillID,@BuyBillID,bbd.ID,bbd.MaterialApplyBuyBillID,bbd.MaterialApplyBuyBillDetailID,bbd.MaterialID,{0},@CreateUserID,@CreateUserID,@Remark{1} from SH_MaterialBuyBillDetail bbd where bbd.ID={2}", 
                        item.MaterialArrivalCount,
                        i,
                        item.MaterialBuyBillDetailID));

                    if (i < list.Count - 1)
                    {
                        sbValue.AppendLine(@"union all");
                    }
                }
                // Within one transaction, the purchase-line IDs of the bill's current lines are
                // kept in @tbDetail, then those lines are deleted and the new set is inserted. An
                // error after either step rolls back and returns.
                sql.AppendLine(@"
                begin TRANSACTION 
                    declare   @tbDetail Table(
                            ID bigint
                        ) 
                    insert into @tbDetail
                    select MaterialBuyBillDetailID from SH_MaterialArrivalBillDetail 
                    where MaterialArrivalBillID = @ArrivalBillID
                    delete SH_MaterialArrivalBillDetail where MaterialArrivalBillID=@ArrivalBillID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    insert into SH_MaterialArrivalBillDetail(MaterialArrivalBillID,MaterialBuyBillID,MaterialBuyBillDetailID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,MaterialArrivalCount,CreateUserID,UpdateUserID,Remark) ");
                sql.Append(sbValue);
                // The new lines' purchase-line IDs are added to @tbDetail, so removed lines are
                // recomputed too. Each affected purchase line gets its sum over all arrival bills,
                // e.g. 4 here and 2 on another bill give 6, and one with no arrival lines left
                // gets a 0 row. The totals go to the purchase lines and their request lines, and
                // the final select 1 marks success.
                sql.Append(@"                    
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    insert into @tbDetail
                    select MaterialBuyBillDetailID 
                    from SH_MaterialArrivalBillDetail where MaterialArrivalBillID=@ArrivalBillID
                    
                    declare   @tb Table(
                        MaterialBuyBillDetailID bigint,
                        MaterialApplyBuyBillDetailID bigint,
                        MaterialCount			money
                    ) 
                    insert into @tb
                    select MaterialBuyBillDetailID,MaterialApplyBuyBillDetailID, Sum(bd.MaterialArrivalCount) as CountInBuyBill 
                    from SH_MaterialArrivalBillDetail bd
                    where bd.MaterialBuyBillDetailID in (
                        select ID from @tbDetail
                    )
                    Group by MaterialBuyBillDetailID,MaterialApplyBuyBillDetailID

                    insert into @tb
                    select bbd.ID,bbd.MaterialApplyBuyBillDetailID,0
                    from SH_MaterialBuyBillDetail bbd
                    where bbd.ID in (
                        select ID from @tbDetail
                    )
                    and not exists (select 1 from @tb t where t.MaterialBuyBillDetailID = bbd.ID)
                	
                    update  a set a.CountInArrivalBill=b.MaterialCount
                    from SH_MaterialBuyBillDetail a,@tb b
                    where a.ID = b.MaterialBuyBillDetailID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end
                    
                    update  c set 
                    c.CountInArrivalBill = b.MaterialCount
                    from @tb b,
                    SH_MaterialApplyBuyBillDetail c
                    where  b.MaterialApplyBuyBillDetailID = c.ID
                    IF @@ERROR<>0 BEGIN ROLLBACK Return end

                    select 1 as Success
                commit TRANSACTION 
	            ");
                ParameterList param = new ParameterList();
                param.addParameter("@ArrivalBillID", SqlDbType.BigInt, 0, arrivalBillID);
                param.addParameter("@BuyBillID", SqlDbType.BigInt, 0, buyBillID);
                param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // Each line's remark gets its own parameter, @Remark0, @Remark1 and so on,
                // matching the index in its SELECT; a null remark is sent as an empty string.
                for (int i = 0; i < list.Count; i++)
                {
                    string remark = list[i].Remark ?? "";
                    param.addParameter("@Remark" + i, SqlDbType.NVarChar, remark.Length, remark);
                }
                DataTable dt = new DataTable();
                // The whole batch goes out as one query. When a row comes back, rc from
                // DataSource.Query is what the caller receives.
                rc = DataSource.Query(sql.ToString(), param, dt);
                //-1表示未能将到货单明细保存到数据表中
                if (dt.HasErrors || dt.Rows.Count == 0)
                {
                    // An empty result, as when the batch rolls back and returns before its final
                    // select, also ends here, with the database's message kept after the prefix.
                    rc.Code = -1;
                    rc.Summary = "保存到货明细失败! 原因:" + rc.Summary;
                }
            }
            return rc;
        }
    }
}
