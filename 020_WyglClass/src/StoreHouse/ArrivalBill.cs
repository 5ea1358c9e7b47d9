/*
 * Saves, deletes and looks up material arrival bills in SH_MaterialArrivalBill. Save first runs
 * CheckInput, which compares the quantities on the submitted lines with what is still outstanding
 * on the linked purchase bill. It then sends the header to an Add or Update stored procedure. A
 * positive procedure code lets ArrivalBillDetail.BatchSave rewrite the lines, and only a BatchSave
 * code of 100 leads on to BuyBill.ChangeStateArrival. Each write turns the negative codes it knows
 * into a message in Summary. Most reads share QueryByCondition's joined select; the paged search
 * uses a procedure and the count query uses its own SQL.
 */
namespace WyglClass.StoreHouse
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.Data;

    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using WyglClass.StoreHouse.Model;

    #endregion

    /// <summary>
    /// 到货单主表的数据处理类
    /// </summary>
    public class ArrivalBill : NSDAOBase
    {
        /// <summary>
        /// 初始化到货单表操作
        /// </summary>
        public ArrivalBill()
        { 
            // Binds this data-access object to the arrival bill header table.
            this.TableName = "SH_MaterialArrivalBill";
        }

        /// <summary>
        /// 保存到货单
        /// </summary>
        /// <param name="entity">到货单实例</param>
        /// <returns>成功返回100，失败返回对应代码</returns>
        public ReturnCode Save(ArrivalBillEntity entity)
        {
            // Validation runs before any write, so a bill whose lines exceed what is still
            // outstanding is rejected with nothing saved; any negative code is returned as it is.
            ReturnCode result = CheckInput(entity);
            if (result.Code < 0)
            {
                return result;
            }

            // A positive ID marks an existing bill to edit; zero or a negative ID creates a new
            // one.
            if (entity.ID > 0)
            {
                return Update(entity);
            }
            else
            {
                return Add(entity);
            }
        }

        /// <summary>
        /// 检查明细数量是否超出合同可验收数量
        /// </summary>
        /// <param name="arrivalBill"></param>
        /// <returns></returns>
        private ReturnCode CheckInput(ArrivalBillEntity arrivalBill)
        {
            // Starts as success (100); a bill with no lines skips every check and gets 100 back.
            ReturnCode result = new ReturnCode();
            result.Code = 100;
            if (arrivalBill.DetailList != null && arrivalBill.DetailList.Count>0)
            {
                Dictionary<long, decimal> dictArrivalArrivalCount = new Dictionary<long, decimal>();
                // Quantity still allowed per purchase-line ID, worked out below from the purchase
                // bill's lines.
                Dictionary<long, decimal> dictBuyDetailCanArrivalCount = new Dictionary<long, decimal>();
                
                string ids = "";
                for (int i = 0; i < arrivalBill.DetailList.Count; i++)
                {
                    ArrivalBillDetailEntity arrivalDetailItem = arrivalBill.DetailList[i];
                    ids += arrivalDetailItem.MaterialBuyBillDetailID;
                    if (i < arrivalBill.DetailList.Count - 1)
                    {
                        ids += ",";
                    }
                    if (!dictArrivalArrivalCount.ContainsKey(arrivalDetailItem.MaterialBuyBillDetailID))
                    {
                        dictArrivalArrivalCount.Add(arrivalDetailItem.MaterialBuyBillDetailID, arrivalDetailItem.MaterialArrivalCount);
                    }
                    else
                    {
                        dictArrivalArrivalCount[arrivalDetailItem.MaterialBuyBillDetailID] = dictArrivalArrivalCount[arrivalDetailItem.MaterialBuyBillDetailID] + arrivalDetailItem.MaterialArrivalCount;
                    }
                }
                BuyBillDetail buyBillDetail = new BuyBillDetail();
                // Loads the lines of the purchase bill this arrival bill refers to, with BuyMount
                // and the quantity already placed on arrival bills (CountInArrivalBill).
                List<BuyBillDetailEntity> buyBillDetailList = buyBillDetail.QueryByBuyBillID(arrivalBill.MaterialBuyBillID);
                if (arrivalBill.ID > 0) //修改
                {
                    // For an edit, CountInArrivalBill already includes this bill's saved lines, so
                    // they are loaded to take them back out; otherwise the bill's own earlier
                    // quantities would count against it.
                    List<ArrivalBillDetailEntity> oldDetailList = new ArrivalBillDetail().QueryByArrivalBillID(arrivalBill.ID);
                    for (int i = 0; i < buyBillDetailList.Count; i++)
                    {
                        long buyDetailID =
                            PublicFuction.CNullToInt64(buyBillDetailList[i].ID);
                        if (!dictBuyDetailCanArrivalCount.ContainsKey(buyDetailID))
                        {
                            decimal count = buyBillDetailList[i].CountInArrivalBill; 
                            List<ArrivalBillDetailEntity> oldDetail =
                                oldDetailList.FindAll(e => e.MaterialBuyBillDetailID == buyDetailID);
                            if (oldDetail != null && oldDetail.Count > 0)//存在老明细信息
                            {
                                decimal oldCount = 0;
                                foreach (var oldItem in oldDetail)
                                {
                                    oldCount += oldItem.MaterialArrivalCount;
                                }
                                // Example: BuyMount 10 and CountInArrivalBill 7, of which 3 sits
                                // on this bill's saved lines: count becomes 4 and the allowance is
                                // 10 - 4 = 6.
                                count = count - oldCount;
                            }
                            decimal buyMount = buyBillDetailList[i].BuyMount;
                            dictBuyDetailCanArrivalCount.Add(buyDetailID, buyMount - count);
                        }
                    }
                }
                else //新增
                {
                    // A new bill has nothing saved yet, so its allowance is BuyMount minus
                    // everything already on arrival bills, e.g. 10 - 7 = 3.
                    for (int i = 0; i < buyBillDetailList.Count; i++)
                    {
                        long buyDetailID =
                            PublicFuction.CNullToInt64(buyBillDetailList[i].ID);
                        decimal buyMount = buyBillDetailList[i].BuyMount;
                        decimal count = buyBillDetailList[i].CountInArrivalBill; 
                        if (!dictBuyDetailCanArrivalCount.ContainsKey(buyDetailID))
                        {
                            dictBuyDetailCanArrivalCount.Add(buyDetailID, buyMount  - count);
                        }
                    }
                }
                    // Only purchase lines of the referenced purchase bill have an allowance; a
                    // submitted line pointing elsewhere is not checked. An equal quantity passes,
                    // and only a larger one fails.
                    foreach (KeyValuePair<long, decimal> p in dictArrivalArrivalCount)
                    {
                        if (dictBuyDetailCanArrivalCount.ContainsKey(p.Key))
                        {
                            if (dictBuyDetailCanArrivalCount[p.Key] < p.Value)
                            {
                                // The purchase line is fetched again to name the material; if it
                                // comes back null, this line is not reported and the loop goes on.
                                BuyBillDetailEntity line =
                                    buyBillDetail.QueryByID(p.Key);
                                if (line != null)
                                {
                                    result.Code = -999;
                                    // Format 0.#### prints up to four decimals without trailing
                                    // zeros, so 12.5000 shows as 12.5. The method returns on the
                                    // first line over its allowance.
                                    result.Summary = "不能保存到货明细,原因:物资["
                                        + line.Material.MaterialName + "]本次到货数量大于剩余未到货数量。初始采购数量为" + line.BuyMount.ToString("0.####") + ",剩余未到货数量为" +
                                        dictBuyDetailCanArrivalCount[p.Key].ToString("0.####");
                                    return result;
                                }
                            }
                        }
                    }
            }
            return result;
        }

        /// <summary>
        /// 增加到货单
        /// </summary>
        /// <param name="entity">到货单实例</param>
        /// <returns>成功返回100，失败返回对应代码</returns>
        private ReturnCode Add(ArrivalBillEntity entity)
        {
            ReturnCode result = new ReturnCode();
            result.Code = 100;
            
            // When bill numbers are not editable, BillNo is replaced by one from
            // PublicFuction.GetRoleCode with '&' removed. When they are editable, an empty BillNo
            // is refused with -9 before any database call.
            if (!StoreHouseBill.IsStoreHouseBillNoEditable())
            {
                entity.BillNo = PublicFuction.GetRoleCode(null, "30502055").Replace("&", "");
            }
            else
            {
                if (string.IsNullOrEmpty(entity.BillNo))
                {
                    result.Code = -9;
                    result.Summary = "单据号不能为空!";
                    return result;
                }
            }

            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@MaterialBuyBillID", SqlDbType.BigInt, 0, entity.MaterialBuyBillID);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@MaterialArrivalDate", SqlDbType.VarChar, 20, entity.MaterialArrivalDate.ToSqlDateTimeString());
            param.addParameter("@ReceiveUserID", SqlDbType.VarChar, 100, entity.ReceiveUserID);
            param.addParameter("@CheckState", SqlDbType.BigInt, 0, entity.CheckState);
            // A null Remark is sent with size 0, and otherwise with its text length as the
            // NVarChar size.
            param.addParameter("@Remark", SqlDbType.NVarChar,
                entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The procedure's ReturnCode becomes the result; on success dt holds the new row,
            // whose ID is read below.
            result = DataSource.RunProc("SH_MaterialArrivalBill_Add", param, dt);
            if (result.Code > 0)
            {
                // If the procedure reports success but returns no row, its result is returned as
                // is and no lines are saved.
                if (dt.Rows.Count > 0)
                {
                    entity.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    // CheckInput accepts a null DetailList, so the lines are stamped with the new
                    // ID only when a list is present.
                    if (entity.DetailList != null)
                    {
                        foreach (ArrivalBillDetailEntity item in entity.DetailList)
                        {
                            item.MaterialArrivalBillID = entity.ID;
                        }
                    }
                    // Lines are written only after the header exists, since they need its ID. The
                    // purchase bill's arrival state is changed only when BatchSave returns 100;
                    // otherwise BatchSave's failure is returned.
                    result = new ArrivalBillDetail().BatchSave(
                            entity.ID,entity.MaterialBuyBillID, entity.DetailList);
                    if (result.Code == 100)
                    {
                        result = new BuyBill().ChangeStateArrival(entity.MaterialBuyBillID);
                    }
                } 
            }
            else
            {
                // Known failure codes get a message, and -4 keeps the procedure's own text after
                // the prefix. Any other code keeps Summary unchanged.
                switch (result.Code)
                {
                    case -1:
                        result.Summary = "生成到货单号出错，请重试";
                        break;
                    case -2:
                        result.Summary = "创建到货单失败，原因:对应的采购单不存在";
                        break;
                    case -3:
                        result.Summary = "创建到货单失败，原因:对应的仓库不存在";
                        break;
                    case -4:
                        result.Summary = "创建到货单失败，原因:" + result.Summary;
                        break;
                    case -5:
                        result.Summary = "创建到货单失败，原因:不能对未审核的采购单创建到货信息";
                        break;
                }
            }
            return result;
            
        }

        /// <summary>
        /// 编辑到货单
        /// </summary>
        /// <param name="entity">到货单实例</param>
        /// <returns>成功返回100，失败返回对应代码</returns>
        private ReturnCode Update(ArrivalBillEntity entity)
        {
            ReturnCode result = new ReturnCode();
            result.Code = 100;

            // Same parameters as Add plus @ID, with @UpdateUserID in place of @CreateUserID.
            // BillNo is sent as given, with no generation and no empty check.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@MaterialBuyBillID", SqlDbType.BigInt, 0, entity.MaterialBuyBillID);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@MaterialArrivalDate", SqlDbType.VarChar, 20,
                entity.MaterialArrivalDate.ToSqlDateTimeString());
            param.addParameter("@ReceiveUserID", SqlDbType.VarChar, 100, entity.ReceiveUserID);
            param.addParameter("@CheckState", SqlDbType.BigInt, 0, entity.CheckState);
            param.addParameter("@Remark", SqlDbType.NVarChar,
                entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            result = DataSource.RunProc("SH_MaterialArrivalBill_Update", param, dt);
            if (result.Code > 0)
            {
                // BatchSave replaces all of this bill's lines with entity.DetailList and
                // recomputes the arrival totals of the purchase lines involved.
                result = new ArrivalBillDetail().BatchSave(entity.ID,
                        entity.MaterialBuyBillID, entity.DetailList);
                if (result.Code == 100)
                {
                    result = new BuyBill().ChangeStateArrival(entity.MaterialBuyBillID);
                }
            }
            else
            {
                // Codes are mapped as in Add but with update messages, and -4 appends the
                // procedure's own Summary.
                switch (result.Code)
                {
                    case -1:
                        result.Summary = "更新失败,到货单不存在或已删除";
                        break;
                    case -2:
                        result.Summary = "到货单已验收，不能更新";
                        break;
                    case -3:
                        result.Summary = "修改到货单失败，原因：单据号有冲突。";
                        break;
                    case -4:
                        result.Summary = "更新到货单失败，原因:" + result.Summary;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 按ID查询到货单
        /// </summary>
        /// <param name="ID">到货单ID</param>
        /// <returns>到货单实例</returns>
        public ArrivalBillEntity Query(long ID)
        {
            // The ID is a long, so only digits are appended; the result is the first match, or
            // null when there is none.
            List<ArrivalBillEntity> list =
                 QueryByCondition(" and a.ID=" + ID,null);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 查询到货单
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">pageIndex</param>
        /// <param name="BuyBillNo">采购单号</param>
        /// <param name="CreateDateBegin">到货单创建日期开始</param>
        /// <param name="CreateDateEnd">到货单创建日期结束</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="ArrivalBillNo">到货单号码</param>
        /// <returns>结果列表</returns>
        public NSList<ArrivalBillEntity> Query(int pageSize, int currentPage,
            String ArrivalBillNo, String BuyBillNo,
            DateTime ArrivalDateBegin, DateTime ArrivalDateEnd,
            DateTime CreateDateBegin, DateTime CreateDateEnd,
            long CreateUserID, long StoreHouseID,int CheckState, long PurveyID)
        {
            // A page size of 0 falls back to 20. currentPage counts from 0: with 20 per page, page
            // 2 asks for rows 41 to 60 through BeginIndex and EndIndex.
            if (pageSize == 0)
            {
                pageSize = 20;
            }
            int begin = pageSize * currentPage + 1;
            int end = pageSize * (currentPage + 1);

            ParameterList param = new ParameterList();
            param.addParameter("@ArrivalBillNo", SqlDbType.VarChar, 100, ArrivalBillNo);
            param.addParameter("@BuyBillNo", SqlDbType.VarChar, 100, BuyBillNo);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, StoreHouseID);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            param.addParameter("@ArrivalDateBegin", SqlDbType.VarChar, 20, ArrivalDateBegin.ToSqlDateString());
            param.addParameter("@ArrivalDateEnd", SqlDbType.VarChar, 20, ArrivalDateEnd.ToSqlDateString());
            param.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin.ToSqlDateString());
            param.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd.ToSqlDateString());
            param.addParameter("@CheckState", SqlDbType.Int, 0, CheckState);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, PurveyID);
            param.addParameter("@BeginIndex", SqlDbType.Int, 0, begin);
            param.addParameter("@EndIndex", SqlDbType.Int, 0, end);
            param.addParameter("@OrderBy", SqlDbType.Int, 0, 0);
            param.addParameter("@For", SqlDbType.Int, 0, 0);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            // The procedure returns two tables: first the page of bills, then the total match
            // count in the first cell of the second, which becomes RecodeCount.
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_MaterialArrivalBill_Search", param, ds);

            DataTable dt = ds.Tables[0];

            return new NSList<ArrivalBillEntity>(dt)
            {
                 RecodeCount=PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
        }

        /// <summary>
        /// 按条件查询到货单信息
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>查询结果</returns>
        private List<ArrivalBillEntity> QueryByCondition(string Condition,ParameterList param)
        {
            // Left joins keep a bill even when its purchase bill, storehouse, receiving user or
            // supplier row is missing; the supplier is reached through the purchase bill. The
            // closing where 1=1 lets callers append conditions that begin with ' and'.
            string sql = @"select a.*,bb.BillNo as MaterialBuyBillNo,sh.StoreHouseName,
                u.UserName as ReceiveUserName, pc.CompanyName as PurveyName,
                pc.ID as PurveyID 
                from SH_MaterialArrivalBill a  with (nolock) 
                left join SH_MaterialBuyBill bb   with (nolock) on a.MaterialBuyBillID = bb.ID
                left join SH_StoreHouse sh   with (nolock) on sh.ID = a.StoreHouseID
                left join System_Users u   with (nolock) on u.UserID = a.ReceiveUserID
                left join CRM_PurveyCompany pc  with (nolock)  on pc.ID = bb.PurveyID
                where 1=1";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            DataTable dtMaterial = new DataTable();
            // param may be null when the condition has no placeholders, as in Query(long).
            DataSource.Query(sql, param, dtMaterial);
            return new NSList<ArrivalBillEntity>(dtMaterial);
        }

        /// <summary>
        /// 删除到货单
        /// </summary>
        /// <param name="ID">到货单ID</param>
        /// <returns>成功返回100，其它返回失败代码</returns>
        public ReturnCode Delete(long ID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Codes -4 to -6 put a prefix in front of the procedure's own Summary; other negative
            // codes keep it, and non-negative codes are returned untouched.
            rc = DataSource.RunProc("SH_MaterialArrivalBill_Delete", param);
            if (rc.Code < 0)
            {
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "到货单不存在或已删除";
                        break;
                    case -2:
                        rc.Summary = "该到货单已经验收，不能删除";
                        break;
                    case -3:
                        rc.Summary = "不能对该到货单进行删除，原因：该到货单已做过其他后续业务。";
                        break;
                    case -4:
                        rc.Summary = "删除到货明细时失败，原因：" + rc.Summary;
                        break;
                    case -5:
                        rc.Summary = "删除到货单时失败，原因：" + rc.Summary;
                        break;
                    case -6:
                        rc.Summary = "删除失败，原因：更新到货数量时出错," + rc.Summary;
                        break;
                }
            }
            return rc;
        }
        
        /// <summary>
        /// 查找个人指定时间到货单新增个数
        /// 提供消息中心调用
        /// 个人提交的到货单单据个数
        /// </summary>
        /// <param name="UpdateDateTime">查询时间点</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>单据个数</returns>
        public int QueryNewCountByUser(DateTime UpdateDateTime, long UserID)
        {
            // Counts bills received by the user, updated at or after the given time, whose
            // CheckState is still 0.
            string sql = @"select COUNT(*) as RecordCount from SH_MaterialArrivalBill  with (nolock) 
                    where ReceiveUserID=@ReceiveUserID
                    and UpdateDateTime>=@UpdateDateTime
                    and CheckState = 0";
            ParameterList param = new ParameterList();
            param.addParameter("@ReceiveUserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("UpdateDateTime", SqlDbType.DateTime, 0, UpdateDateTime.ToSqlDateTime());
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            int result = 0;
            // Returns 0 when no row comes back.
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0]["RecordCount"]);
            }
            return result;
        }

        /// <summary>
        /// 得到新的到货单信息
        /// 提供消息中心调用
        /// 个人提交的到货单单据列表
        /// </summary>
        /// <param name="UpdateDateTime">查询时间点</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>单据列表</returns>
        public List<ArrivalBillEntity> GetNewArrivalBillList(DateTime UpdateDateTime, long UserID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ReceiveUserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, UpdateDateTime.ToSqlDateTime());
            // Uses the same filter as QueryNewCountByUser but returns the full joined rows through
            // QueryByCondition, with the values passed as parameters.
            List<ArrivalBillEntity> result =
                QueryByCondition(@" and a.ReceiveUserID=@ReceiveUserID and a.UpdateDateTime>=@UpdateDateTime and a.CheckState=0 ", param);
            return result;
        }
    }
}
