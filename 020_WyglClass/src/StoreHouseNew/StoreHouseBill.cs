/*
 * Reads and writes storehouse bills: one header row in SH_StoreHouseBill plus its detail rows in
 * SH_StoreHouseBillDetail, for returns, purchase-application receipts, urgent receipts, outgoing,
 * loss and move bills. Reads use parameterized queries or stored procedures and return DataTables.
 * Paged reads take a total count from the first result set and the rows from the second. Each
 * save, edit, check or delete builds one SQL batch as text, wraps it in SET XACT_ABORT ON and an
 * explicit transaction, and runs it through DataSource.Execute. Helper methods return SQL
 * fragments that move running counters on related rows (BackAmount, RKAmount, FreezeAmount). The
 * Del helpers read the bill's current details, so callers place them before those details are
 * deleted, and the Add helpers after the new ones are written.
 */
namespace WyglClass.StoreHouseNew
{
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using WyglClass.StoreHouseNew.Entity;

    /// <summary>
    /// Holds no state between calls. Every method builds its own SQL and stamps the value of
    /// SystemUsers.UserID into the create and update user columns it writes.
    /// </summary>
    public class StoreHouseBill
    {
        /// <summary>
        /// Paged bill search. Hashtable2PlNoTrans turns the hashtable into the procedure's
        /// parameter list. Proc_StoreHouseInOutBill_Get must return two result sets: the first cell
        /// of the first set is the total count, and the second set holds the rows for the page.
        /// </summary>
        public DataTable StoreHouseInOutBillGet(Hashtable ht, out long TotalCount)
        {
            DataSet ds = new DataSet();
            ParameterList plv = PublicFunction.Hashtable2PlNoTrans(ht);
            COSystemLib.DataSource.RunProc("Proc_StoreHouseInOutBill_Get", plv, ds);
            // Reading Rows[0] throws if the procedure returns an empty first result set, so the
            // procedure must always emit the count row, even when no bill matches.
            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        /// <summary>
        /// 库房单据
        /// </summary>
        public DataTable StoreHouseBillGetByID(long CID)
        {
            // Loads a single bill header by ID, with display names joined in from users,
            // departments, storehouses and parameter values. The result has one row when the bill
            // exists and none when it does not, because every join is a LEFT JOIN off the bill.
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select b.* ,u.UserName DrawUserName,d.DepartmentName DrawDepartmentName,sh.StoreHouseName,sh1.StoreHouseName InStoreHouseName, sh.ManagerUserID,su.UserName StoreHouseManagerName,su1.UserName LossCheckUserName,p.ParamValueName BusinessFlagName,d1.DepartmentName ApplyDepartmentName,d2.DepartmentName MoveInDeptName,d3.DepartmentName MoveOutDeptName");
            sb.AppendLine("from SH_StoreHouseBill b WITH (NOLOCK)");
            sb.AppendLine("LEFT JOIN System_Users u WITH(NOLOCK) ON  b.DrawUserID = u.UserID  ");
            sb.AppendLine("LEFT JOIN System_Department d WITH(NOLOCK) ON  b.DrawDepartmentID = d.DepartmentID  ");
            sb.AppendLine("LEFT JOIN System_Department d1 WITH(NOLOCK) ON  b.ApplyDepartmentID = d1.DepartmentID  ");
            sb.AppendLine("LEFT JOIN System_Department d2 WITH(NOLOCK) ON  b.MoveInDeptId = d2.DepartmentID  ");
            sb.AppendLine("LEFT JOIN System_Department d3 WITH(NOLOCK) ON  b.MoveOutDeptId = d3.DepartmentID  ");
            sb.AppendLine("LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON  b.StoreHouseID =sh.ID");
            sb.AppendLine("LEFT JOIN SH_StoreHouse sh1 WITH(NOLOCK) ON  b.InStoreHouseID =sh1.ID");
            // The manager name comes from the manager of the outgoing storehouse sh, not from a
            // column on the bill.
            sb.AppendLine("LEFT JOIN System_Users su WITH(NOLOCK) ON  sh.ManagerUserID = su.UserID  ");
            sb.AppendLine("LEFT JOIN System_Users su1 WITH(NOLOCK) ON  b.LossCheckUserID = su1.UserID  ");
            // The business flag name is matched against values under two parameter types. If the
            // same flag value appears under both types, this join returns more than one row for
            // the bill.
            sb.AppendLine("LEFT JOIN System_ParamValue P with (nolock)  ON  b.BusinessFlag = P.ParamValue and  ParamTypeID in ('30502002','30502003')");
            sb.AppendLine("where b.ID=@CID");
            ParameterList p = new ParameterList();
            // The ID goes in as a text parameter rather than being spliced into the SQL, unlike
            // the write methods below.
            p.addParameter("@CID", CID.ToString());
            DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }
        /// <summary>
        /// 库房单据
        /// </summary>
        public DataTable StoreHouseBillDetailGetByID(long CID)
        {
            // Loads all detail lines of one bill, with material code, name, class, attribute name
            // and main and assist unit names. Unit names come from parameter type 1060 and
            // attribute names from type 30501510. Lines whose material row is missing still
            // appear, with nulls in those columns.
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select d.*,m.MaterialCode,MaterialName,Brand,NCCode,SAPCode,Spec,model,");
            sb.AppendLine("p1.ParamValueName UnitName,pv.ParamValueName AssistUnitName,m.AssistToMain,m.NCCode,m.FileID,m.MaterialAttributeId,mc.ClassName MaterialClassName,p.ParamValueName MaterialAttributeName");
            sb.AppendLine("FROM SH_StoreHouseBillDetail d WITH (NOLOCK)");
            sb.AppendLine("LEFT JOIN SH_Material m WITH (NOLOCK) ON m.ID=d.MaterialID");
            sb.AppendLine("LEFT JOIN SH_MaterialClass mc WITH (NOLOCK) on m.MaterialClassID=mc.ID");
            sb.AppendLine("left join System_ParamValue p with (nolock) on m.MaterialAttributeId=p.ParamValue and p.ParamTypeID='30501510'");
            sb.AppendLine("LEFT JOIN System_ParamValue p1 WITH (NOLOCK) ON p1.ParamValue=m.Unit and p1.ParamTypeID='1060'");
            sb.AppendLine("LEFT JOIN System_ParamValue pv WITH (NOLOCK) ON pv.ParamValue=m.AssistUnit and pv.ParamTypeID='1060'");
            sb.AppendLine("where d.StoreHouseBillID=@CID");
            ParameterList p = new ParameterList();
            p.addParameter("@CID", CID.ToString());
            DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }
        /// <summary>
        /// Loads the details of a return bill together with the source detail that each line points
        /// to through FromDetialID.
        /// </summary>
        public DataTable BackBillDetailByID(long CID)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select d.ID,d.FromDetialID,d.Amount,d.MaterialID,d.Price,d.AssetCode,d.BatchNo,d.Balance,d.Remark,m.MaterialCode,MaterialName,NCCode,SAPCode,Spec,model,");
            // CKAmount is the source line's own Amount and BackAmount is its running returned
            // total, which AddBackAmountSql raises. A caller can compare the two to see how much
            // of the source line is still left to return.
            sb.AppendLine("p.ParamValueName UnitName,pv.ParamValueName AssistUnitName,fd.Amount CKAmount,fd.BackAmount");
            sb.AppendLine("FROM SH_StoreHouseBillDetail d WITH (NOLOCK)");
            sb.AppendLine("LEFT JOIN SH_Material m WITH (NOLOCK) ON m.ID=d.MaterialID");
            sb.AppendLine("LEFT JOIN System_ParamValue p WITH (NOLOCK) ON p.ParamValue=m.Unit and p.ParamTypeID='1060'");
            sb.AppendLine("LEFT JOIN System_ParamValue pv WITH (NOLOCK) ON pv.ParamValue=m.AssistUnit and pv.ParamTypeID='1060'");
            sb.AppendLine("LEFT JOIN SH_StoreHouseBillDetail fd WITH (NOLOCK) ON d.FromDetialID=fd.ID");
            sb.AppendLine("where d.StoreHouseBillID=@CID");
            ParameterList p = new ParameterList();
            p.addParameter("@CID", CID.ToString());
            DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }
        /// <summary>
        /// 入库联合单据
        /// </summary>
        public DataTable StoreHouseUnionBillGet(Hashtable ht, out long TotalCount)
        {
            // Paged search over union receipt bills. It uses the same two-result-set contract as
            // StoreHouseInOutBillGet: a count in the first set and rows in the second.
            DataSet ds = new DataSet();
            ParameterList plv = PublicFunction.Hashtable2PlNoTrans(ht);
            COSystemLib.DataSource.RunProc("Proc_StoreHouseUnionBill_Get", plv, ds);
            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        #region 办公用品领用退库
        /// <summary>
        /// Creates a return bill, adds its details, and raises BackAmount on every source detail
        /// line, all in one transaction.
        /// </summary>
        public int BackBillSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            String sql = "";
            
            // The bill number comes from ConfirmRoleCode with a fixed rule code and three empty
            // parts. The same value is used below to look up the new row's ID, so it must equal
            // the BillNo that gets inserted.
            e.BillNo = PublicFuction.ConfirmRoleCode("30502029", "", "", "");
             sql += "insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,UpdateUserID,UpdateDate,DrawUserID,CreateDate,CreateUserID,Remark,DrawDepartmentID,FromBillId)  \n";
            // BusinessFlag is fixed to '9030' for every bill saved here. Text values pass through
            // SqlText and are quoted. StoreHouseID, InStoreHouseID and FromBillId are spliced in
            // bare, so each must render as a number.
            sql += "values ('" + SqlText(e.BillNo)  + "'," + e.StoreHouseID + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + 
                   "','9030'," + SystemUsers.UserID + ",GETDATE(),'" + SqlText(e.DrawUserID) +
                   "',getdate()," + SystemUsers.UserID  + ",'" + SqlText(e.Remark) + "','" + SqlText(e.DrawDepartmentID) + "'," + e.FromBillId + ") \n";


            sql += "declare @StoreHouseBillID varchar(50) \n";
            // The new ID is found again by BillNo inside the same batch, because the INSERT
            // returns nothing to the caller. This relies on BillNo matching only the row just
            // inserted. The variable is then spliced by name into every detail row.
            sql += " select @StoreHouseBillID=ID from SH_StoreHouseBill WITH (NOLOCK)" + " where BillNo='" + SqlText(e.BillNo) + "' \n"; 
            //插入子表
            sql += BackBillDetailAddSql("@StoreHouseBillID", list);
            // The BackAmount update must follow the detail insert within the same transaction, so
            // that a failure in either one undoes both.
            sql += AddBackAmountSql(list);
            //执行
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sql + " \r\n" + "COMMIT TRANSACTION";
            ReturnCode r = DataSource.Execute(newSql, null);
            // The method passes back only the Code of the ReturnCode from DataSource.Execute and
            // drops the rest of that object.
            return r.Code;
        }
        public int BackBillEdit(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            String sql = "";
            e.BillNo = PublicFuction.ConfirmRoleCode("30502029","","","");
            // DrawUserID is written without quotes here, while BackBillSave quotes it. It must
            // therefore hold a numeric value, because an empty value makes the UPDATE invalid.
            sql += "update SH_StoreHouseBill set InOutOpdate='" + SqlText(e.InOutOpdate) + "',DrawUserID=" + e.DrawUserID + ",DrawDepartmentID='" + SqlText(e.DrawDepartmentID) 
                + "',UpdateUserID=" + SystemUsers.UserID + ",UpdateDate=GETDATE(),Remark='" + SqlText(e.Remark) + "' where ID=" + e.ID + "\n";
            // The order matters. DelBackAmountSql reads this bill's current details to take their
            // amounts back off the source lines, so it must run before the DELETE below. Example:
            // an old line of 5 against source 7 that is edited to 3 first subtracts 5 and then
            // adds 3, a net change of -2 on source 7.
            sql += DelBackAmountSql(e.ID);
            sql += " Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID + "\n";
            //插入子表
            sql += BackBillDetailAddSql(e.ID.ToString(), list);
            sql += AddBackAmountSql(list);
            //执行
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sql + " \r\n" + "COMMIT TRANSACTION";
            ReturnCode r = DataSource.Execute(newSql, null);
            return r.Code;
        }
        public String BackBillDetailAddSql(String StoreHouseBillID, List<StoreHouseBillDetailE> list)
        {
            String sql = "";
            // An empty list returns an empty string instead of an INSERT with no VALUES rows,
            // which would be invalid SQL.
            if (list.Count == 0)
            {
                return "";
            }
            sql = "insert into SH_StoreHouseBillDetail(StoreHouseBillID,MaterialID,BatchNo,Amount,Price,UpdateUserID,UpdateDate,Balance,Remark,FromDetialID,OrderID) values \n";
            foreach(StoreHouseBillDetailE e in list)
            {
                sql += "(" + StoreHouseBillID + "," + e.MaterialID + ",'" + SqlText(e.BatchNo) + "'," + e.Amount + "," + e.Price + "," + SystemUsers.UserID + ",getdate()," + e.Balance + ",'" + SqlText(e.Remark) + "'," + e.FromDetialID  + ",1),";
            }
            return sql.TrimEnd(',') + " \n";
        }
        /// <summary>
        /// Emits one UPDATE per detail that adds its Amount to BackAmount on the line named by
        /// FromDetialID. Two details pointing at the same source line each add their own amount.
        /// Example: amounts 2 and 3 on source 7 raise it by 5. An empty list yields an empty
        /// string.
        /// </summary>
        public String AddBackAmountSql(List<StoreHouseBillDetailE> list)
        {
            String sql = "";
            foreach (StoreHouseBillDetailE e in list)
            {
                sql += "update SH_StoreHouseBillDetail set BackAmount=BackAmount+" + e.Amount + " where ID=" + e.FromDetialID + " \n";
            }
            return sql;
        }
        /// <summary>
        /// Reverses AddBackAmountSql for one bill. The derived table sums Amount per source line
        /// and bill, so each source row is lowered once by its total. An UPDATE...FROM join applies
        /// only one matching row per target. Example: two lines of this bill on source 7 with 2 and
        /// 3 lower its BackAmount by 5.
        /// </summary>
        public String DelBackAmountSql(Int64 StoreHouseBillID)
        {
            String sql = "update a \r\n" + 
            "            set a.BackAmount=a.BackAmount-b.Amount\r\n" +
            "            from SH_StoreHouseBillDetail a,(select FromDetialID,StoreHouseBillID,sum(Amount) Amount from SH_StoreHouseBillDetail group by FromDetialID,StoreHouseBillID) b\r\n" +
            "            where a.ID=b.FromDetialID and b.StoreHouseBillID=" + StoreHouseBillID + " \n";
            return sql;
        }
        /// <summary>
        /// Approves a return bill by adding every detail's Amount and Balance back into the stock
        /// balance rows of the bill's storehouse, and then marks the bill checked.
        /// </summary>
        public int BackBillCheck(Int64 BillId, Int64 CheckUserId)
        {
            StringBuilder sb = new StringBuilder();
            String sql = "";
            sb.AppendLine(" Declare @StoreHouseId bigint");
            // The storehouse is read from the header inside the batch, so the caller passes only
            // the bill ID.
            sb.AppendLine("select @StoreHouseId=StoreHouseID from SH_StoreHouseBill b with (nolock) where b.ID=" + BillId);
            sb.AppendLine("update mb  set mb.Amount=mb.Amount+d.Amount,mb.Balance=mb.Balance+d.Balance");
            sb.AppendLine("from SH_MaterialBalance mb,SH_StoreHouseBillDetail d");
            // Balance rows are matched on batch, material, asset code and storehouse. A detail
            // with no matching balance row changes nothing, and under SQL equality a NULL
            // AssetCode on either side never matches.
            sb.AppendLine("where mb.BatchNo=d.BatchNo and mb.MaterialID=d.MaterialID and mb.AssetCode=d.AssetCode and mb.StoreHouseID=@StoreHouseId and d.StoreHouseBillID=" +BillId);
            // IsCheck=1 and the checker are written in the same transaction as the stock change,
            // so the flag and the balances move together.
            sb.AppendLine("update SH_StoreHouseBill set IsCheck=1,CheckDate=GETDATE(),CheckUserID=" + CheckUserId + " where ID= " + BillId);
            sql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            ReturnCode r = DataSource.Execute(sql, null);
            return r.Code;
        }
        /// <summary>
        /// Un-approves a return bill. It first refuses with -100 if any matching balance row now
        /// holds less than the detail amount, and only then subtracts the amounts and clears
        /// IsCheck.
        /// </summary>
        public int BackBillUnCheck(Int64 BillId)
        {
            // The pre-check joins balance rows the same way the later UPDATE does, on batch,
            // material, asset code and the bill's storehouse. It therefore sees exactly the rows
            // that would be reduced.
            String sql = "select mb.Amount as BalanceAmount,d.Amount from SH_MaterialBalance mb WITH (NOLOCK)\r\n" +
                "inner join SH_StoreHouseBillDetail d WITH (NOLOCK) on mb.BatchNo=d.BatchNo and mb.MaterialID=d.MaterialID and mb.AssetCode=d.AssetCode\r\n" +
                "inner join SH_StoreHouseBill b WITH (NOLOCK) on d.StoreHouseBillID=b.ID and mb.StoreHouseID=b.StoreHouseID\r\n" 
                + "where d.StoreHouseBillID=" + BillId;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            decimal Amount=0;
            decimal BalanceAmount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                Amount = PublicFuction.CNullToDec(dr["Amount"]);
                BalanceAmount = PublicFuction.CNullToDec(dr["BalanceAmount"]);
                // Example: a balance of 3 against a detail of 5 gives -2, so the method returns
                // -100 before any SQL writes. A balance of 5 or more passes.
                if (BalanceAmount - Amount < 0)
                {
                    // The return code -100 means the returned stock has already been used, so the
                    // bill cannot be un-approved.
                    return -100; //库存已被使用，无法反审
                }
            }
         StringBuilder sb = new StringBuilder();
            sb.AppendLine(" Declare @StoreHouseId bigint");
            sb.AppendLine("select @StoreHouseId=StoreHouseID from SH_StoreHouseBill b with (nolock) where b.ID=" + BillId);
            // This mirrors BackBillCheck with the signs reversed, taking Amount and Balance back
            // out of the same matched rows.
            sb.AppendLine("update mb  set mb.Amount=mb.Amount-d.Amount,mb.Balance=mb.Balance-d.Balance");
            sb.AppendLine("from SH_MaterialBalance mb,SH_StoreHouseBillDetail d");
            sb.AppendLine("where mb.BatchNo=d.BatchNo and mb.MaterialID=d.MaterialID and mb.AssetCode=d.AssetCode and mb.StoreHouseID=@StoreHouseId and d.StoreHouseBillID=" + BillId);
            // CheckDate is reset to the current time, and CheckUserID is left as it was.
            sb.AppendLine("update SH_StoreHouseBill set IsCheck=0,CheckDate=GETDATE() where ID= " + BillId);
            sql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            ReturnCode r = DataSource.Execute(sql, null);
            return r.Code;
        }
        /// <summary>
        /// 单据删除
        /// </summary>
        public int BackBillDelete(Int64 BillId)
        {
            // Deletes a return bill in one transaction. BackAmount on the source lines is reversed
            // first because DelBackAmountSql reads the details, then the details are deleted, then
            // the header.
            String sql = "";
            //删除退还量
            sql = DelBackAmountSql(BillId);
            sql += " delete SH_StoreHouseBillDetail where StoreHouseBillID=" + BillId + " \n";
            sql += " delete SH_StoreHouseBill where ID=" + BillId + " \n";
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sql + " \r\n" + "COMMIT TRANSACTION";
            ReturnCode r = DataSource.Execute(newSql, null);
            return r.Code;
        }
        #endregion
        /// <summary>
        /// 可入库采购申请单
        /// </summary>
        public DataTable CanRKApplyBuyBillGet(String Condition)
        {
            // Lists application bills that can still be received into stock: checked, approved,
            // flagged CanApplyIn, and with at least one line whose Mount exceeds the RKAmount
            // received so far.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select A.BillNo,A.ID from SH_MaterialApplyBuyBill A with (nolock)");
            sb.AppendLine("LEFT JOIN System_Users U  with (nolock) ON A.OperatorID=U.UserID ");
            sb.AppendLine("where  A.IsCheck=1 AND A.ApproveResult=1 And A.CanApplyIn=1 ");
            // Example: a line with Mount 10 and RKAmount 10 no longer qualifies, while 10 and 7
            // does, because 10-7 is greater than 0.
            sb.AppendLine("AND A.ID IN (select MaterialApplyBuyBillID from SH_MaterialApplyBuyBillDetail D with (nolock) where D.Mount-D.RKAmount>0) ");
            if (!string.IsNullOrEmpty(Condition))
            {
                // Condition is appended after the WHERE clause as it stands, so it must be a
                // complete continuation such as an AND clause or an ORDER BY. A null or empty
                // value adds nothing.
                sb.AppendLine(Condition);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null, dt);
            return dt;
        }
        public DataTable ApplyBuyBillDetailGet(Int64 MaterialApplyBuyBillID)
        {
            // Loads the lines of one purchase application with material code, brand, spec, model,
            // class, attribute name and unit names for display on a receipt form.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select d.*,m.MaterialName,MaterialAttributeId,p.ParamValueName MaterialAttributeName,m.MaterialCode,m.Brand,m.Spec,m.Model,up.ParamValueName UnitName,");
            sb.AppendLine("up1.ParamValueName AssistUnitName,m.AssistToMain,m.NCCode,m.FileID,mc.ClassName MaterialClassName");
            sb.AppendLine("from SH_MaterialApplyBuyBillDetail d with (nolock)");
            sb.AppendLine("left join SH_Material m with (nolock) on d.MaterialID=m.ID");
            sb.AppendLine("left join SH_MaterialClass mc with (nolock) on m.MaterialClassID=mc.ID");
            sb.AppendLine("left join System_ParamValue p with (nolock) on m.MaterialAttributeId=p.ParamValue and p.ParamTypeID='30501510'");
            sb.AppendLine("left join System_ParamValue up with (nolock) on m.Unit=up.ParamValue and up.ParamTypeID='1060'");
            sb.AppendLine("left join System_ParamValue up1 with (nolock) on m.AssistUnit=up1.ParamValue and up1.ParamTypeID='1060'");
            sb.AppendLine("where MaterialApplyBuyBillID=@MaterialApplyBuyBillID");
            ParameterList p = new ParameterList();
            p.addParameter("@MaterialApplyBuyBillID", MaterialApplyBuyBillID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }
        /// <summary>
        /// 申请采购单入库
        /// </summary>
        public ReturnCode ApplyBuyBillRKSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Creates a receipt bill against a purchase application, inserts its lines, and raises
            // RKAmount on the application's lines, all in one transaction.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // e.BillNo must arrive as three parts joined by '&', such as "A&B&C". These become the
            // last three arguments of ConfirmRoleCode, and its result replaces BillNo. With fewer
            // than three parts the array index throws before any SQL runs.
            e.BillNo = PublicFuction.ConfirmRoleCode("30502015", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);
            //主表
            sb.AppendLine("insert into SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,InOutUserName,DrawDepartmentID,InvoiceNo,AcceptTime,Remark,CreateDate,CreateUserID,UpdateDate,UpdateUserID)");
            sb.AppendLine("values ('" + SqlText(e.BillNo) + "','" + SqlText(e.BuyBillID) + "'," + e.StoreHouseID  + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.BusinessFlag) + "','" + SqlText(e.InOutUserID) + "','" + SqlText(e.InOutUserName) + "','" +
                                 SqlText(e.DrawDepartmentID) + "','" + SqlText(e.InvoiceNo) + "','" + SqlText(e.AcceptTime) + "','" + SqlText(e.Remark) + "',GETDATE()," + SystemUsers.UserID + ",GETDATE()," + SystemUsers.UserID +")");
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            // The new ID is read back by the generated BillNo, which must match only this row.
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            //子表
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,Purvey,PurveyPhone,DrawUserID,ProductDate,ValidDate,ExpirationDate,WarrantyDate,AssetCode)");
            sb.AppendLine("values");
            // i gives each line a 1-based OrderID in list order.
            Int64 i = 0;  String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // The BatchNo of every line is set to the new bill number, not to the line's own
                // BatchNo, so all stock received by this bill shares that batch value.
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(e.BillNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.Purvey) + "','" + SqlText(d.PurveyPhone) +
                    "'," + SystemUsers.UserID  + ",'" + SqlText(d.ProductDate) + "','" + SqlText(d.ValidDate) + "','" + SqlText(d.ExpirationDate) + "','" + SqlText(d.WarrantyDate) +
                    "','" + SqlText(d.AssetCode) + "'),";
            }
            // The list must hold at least one line, because the VALUES rows are built only from
            // it.
            sb.AppendLine(sql.TrimEnd(','));
            // RKAmount is raised only after the lines exist, using BuyBillID converted to Int64 as
            // the application ID.
            sb.AppendLine(AddRKAmountSql(PublicFuction.CNullToInt64(e.BuyBillID), list));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        /// <summary>
        /// 申请采购单入库
        /// </summary>
        public ReturnCode ApplyBuyBillRKUpdate(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Rewrites a purchase receipt in place. It reverses the old received amounts, replaces
            // the lines, and applies the new amounts. No new bill number is generated.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            //主表
            
            sb.AppendLine("update SH_StoreHouseBill set StoreHouseID=" + e.StoreHouseID + ",InStoreHouseID=" + e.InStoreHouseID + ",BusinessFlag='" + SqlText(e.BusinessFlag)  + "',InOutUserID='" + SqlText(e.InOutUserID) + "',InOutUserName='" + SqlText(e.InOutUserName) + "',InvoiceNo='" + SqlText(e.InvoiceNo) + "',Remark='" + SqlText(e.Remark)
                + "',DrawDepartmentID='" + SqlText(e.DrawDepartmentID) + "',AcceptTime='" + SqlText(e.AcceptTime) + "',InOutOpdate='" + SqlText(e.InOutOpdate) + "',UpdateDate=GETDATE(),UpdateUserID=" + SystemUsers.UserID
                + " where ID=" + e.ID);
            // The old RKAmount must be taken back before the DELETE below, because DelRKAmountSql
            // sums this bill's current lines.
            sb.AppendLine(DelRKAmountSql(PublicFuction.CNullToInt64(e.ID), PublicFuction.CNullToInt64(e.BuyBillID)));
            sb.AppendLine("Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID);
            //子表
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,Purvey,PurveyPhone,DrawUserID,ProductDate,ValidDate,ExpirationDate,WarrantyDate,AssetCode)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // e.BillNo is used as each line's BatchNo, so it must already hold the stored bill
                // number, not the '&'-joined form used when saving.
                sql += "(" + e.ID + "," + i + "," + d.MaterialID + ",'" + SqlText(e.BillNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.Purvey) + "','" + SqlText(d.PurveyPhone) +
                    "'," + SystemUsers.UserID + ",'" + SqlText(d.ProductDate) + "','" + SqlText(d.ValidDate) + "','" + SqlText(d.ExpirationDate) + "','" + SqlText(d.WarrantyDate) +
                    "','" + SqlText(d.AssetCode) + "'),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            // Applying the new amounts after the reversal gives a net change. Example: old 4 and
            // new 6 for one material move RKAmount by +2.
            sb.AppendLine(AddRKAmountSql(PublicFuction.CNullToInt64(e.BuyBillID), list));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        /// <summary>
        /// Emits one UPDATE per detail that adds its Amount to RKAmount on application lines
        /// matching the application ID and the material. If the application has several lines for
        /// the same material, each of them is raised. An empty list yields an empty string.
        /// </summary>
        public String AddRKAmountSql(Int64 MaterialApplyBuyBillID, List<StoreHouseBillDetailE> list)
        {
            String sql = "";
            foreach (StoreHouseBillDetailE e in list)
            {
                sql += "update SH_MaterialApplyBuyBillDetail set RKAmount=RKAmount+" + e.Amount + " where MaterialApplyBuyBillID=" + MaterialApplyBuyBillID + " and MaterialID=" + e.MaterialID;
            }
            return sql;
        }
        /// <summary>
        /// Reverses AddRKAmountSql for one receipt. The bill's current lines are summed per
        /// material into #temp, and each matching application line is lowered by that total.
        /// Example: old lines of 2 and 4 for material 5 lower RKAmount by 6.
        /// </summary>
        public String DelRKAmountSql(Int64 StoreHouseBillID, Int64 MaterialApplyBuyBillID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("create table #temp(");
            sb.AppendLine("ID int IDENTITY (1,1)  not null,");
            sb.AppendLine(" MaterialID BIGINT,");
            sb.AppendLine(" Amount  Decimal(18,4)");
            sb.AppendLine(")");
            sb.AppendLine("DECLARE @Sql nvarchar(max);");
            // The insert into #temp runs through EXEC. A temp table created in the outer batch is
            // visible to the EXEC scope, so the rows land in the table created above.
            sb.AppendLine("SELECT @Sql=' insert into #temp(MaterialID,Amount) select MaterialID,sum(Amount) from SH_StoreHouseBillDetail where StoreHouseBillID=" + StoreHouseBillID + " group by MaterialID'");
            sb.AppendLine("EXEC(@Sql)");
            sb.AppendLine("update a ");
            sb.AppendLine("set a.RKAmount=a.RKAmount-b.Amount");
            sb.AppendLine("from SH_MaterialApplyBuyBillDetail a,#temp b");
            sb.AppendLine("where a.MaterialID=b.MaterialID and a.MaterialApplyBuyBillID="+MaterialApplyBuyBillID);
            // Dropping #temp at the end lets DelFreezeAmountSql, which uses the same name, create
            // it again later in the same batch.
            sb.AppendLine("DROP TABLE #temp");
            return sb.ToString();
        }
        /// <summary>
        /// 紧急物料入库
        /// </summary>
        public ReturnCode MaterialRKSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Saves an urgent receipt in one transaction: a header with a FileID, plus its lines.
            // No counter on any other table is changed.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // As in ApplyBuyBillRKSave, BillNo must hold three '&'-separated parts, which are
            // passed to ConfirmRoleCode with a different fixed rule code.
            e.BillNo = PublicFuction.ConfirmRoleCode("30502020", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);
            //主表
            sb.AppendLine("insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,InOutUserName,DrawDepartmentID,InvoiceNo,AcceptTime,Remark,CreateDate,CreateUserID,UpdateDate,UpdateUserID,FileID)");
            sb.AppendLine("values ('" + SqlText(e.BillNo) + "'," + e.StoreHouseID  + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.BusinessFlag) + "','" + SqlText(e.InOutUserID) + "','" + SqlText(e.InOutUserName) + "','" +
                                 SqlText(e.DrawDepartmentID) + "','" + SqlText(e.InvoiceNo) + "','" + SqlText(e.AcceptTime) + "','" + SqlText(e.Remark) + "',GETDATE()," + SystemUsers.UserID + ",GETDATE()," + SystemUsers.UserID + "," + e.FileID +")");
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            //子表
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,Purvey,PurveyPhone,DrawUserID,ProductDate,ValidDate,ExpirationDate,WarrantyDate,AssetCode)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // BatchNo again takes the bill number, and OrderID is the 1-based position. An
                // empty list leaves the VALUES clause without rows.
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(e.BillNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.Purvey) + "','" + SqlText(d.PurveyPhone) +
                    "'," + SystemUsers.UserID + ",'" + SqlText(d.ProductDate) + "','" + SqlText(d.ValidDate) + "','" + SqlText(d.ExpirationDate) + "','" + SqlText(d.WarrantyDate) +
                    "','" + SqlText(d.AssetCode) + "'),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        /// <summary>
        /// 紧急物料入库
        /// </summary>
        public ReturnCode MaterialRKEdit(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Updates an urgent receipt's header and replaces all of its lines. The bill number is
            // not regenerated, so e.BillNo must hold the stored value that becomes each line's
            // BatchNo.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            //主表
            sb.AppendLine("update SH_StoreHouseBill set StoreHouseID=" + e.StoreHouseID + ",InStoreHouseID=" + e.InStoreHouseID + ",BusinessFlag='" + SqlText(e.BusinessFlag) + "',InOutUserID='" + SqlText(e.InOutUserID) + "',InOutUserName='" + SqlText(e.InOutUserName) + "',InvoiceNo='" + SqlText(e.InvoiceNo) + "',Remark='" + SqlText(e.Remark)
                + "',DrawDepartmentID='" + SqlText(e.DrawDepartmentID) + "',AcceptTime='"  + SqlText(e.AcceptTime) + "',InOutOpdate='" + SqlText(e.InOutOpdate) + "',UpdateDate=GETDATE(),UpdateUserID=" + SystemUsers.UserID
                + " where ID=" + e.ID);
            sb.AppendLine("Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID);
            //子表
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,Purvey,PurveyPhone,DrawUserID,ProductDate,ValidDate,ExpirationDate,WarrantyDate,AssetCode)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                sql += "(" + e.ID  + "," + i + "," + d.MaterialID + ",'" + SqlText(e.BillNo) + "'," + d.Amount + "," + d.Price + "," + 
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.Purvey) + "','"+ SqlText(d.PurveyPhone)  +
                    "'," + SystemUsers.UserID + ",'" + SqlText(d.ProductDate) + "','"+ SqlText(d.ValidDate) +"','"+ SqlText(d.ExpirationDate)  +"','"+ SqlText(d.WarrantyDate) +
                    "','"+ SqlText(d.AssetCode) +"'),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        public DataTable QueryMaterialBatchs(string MaterialID, string StoreHouseID,string StoreHouseBillID)
        {
            // Fetches the batches available for one material in one storehouse from
            // Wygl_SH_GetMaterialBatchsNew. The three IDs arrive as strings and are declared as
            // BigInt parameters.
            DataTable dt = new DataTable();
            ParameterList plv = new ParameterList();
            plv.addParameter("@MaterialID", SqlDbType.BigInt, 64, MaterialID);
            plv.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            plv.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 64, StoreHouseBillID);
            DataSource.RunProc("Wygl_SH_GetMaterialBatchsNew", plv, dt);
            return dt;
        }
        /// <summary>
        /// 出库单保存
        /// </summary>
        public ReturnCode OutSHBillSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Saves an outgoing bill and its lines, then raises FreezeAmount on the stock balance
            // rows those lines draw from, all in one transaction.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // BillNo must be three '&'-separated parts. The rule code here is the same one
            // ApplyBuyBillRKSave uses.
            e.BillNo = PublicFuction.ConfirmRoleCode("30502015", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);
            sb.AppendLine("insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,DrawUserID,RepairNo,InOutUserName,InOutUserID,BusinessFlag,DrawDepartmentID,InvoiceNo,Remark,CreateDate,CreateUserID,UpdateDate,UpdateUserID)");
            sb.AppendLine("values ('" + SqlText(e.BillNo) + "'," + e.StoreHouseID + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.DrawUserID) + "','" + SqlText(e.RepairNo) + "','" + SqlText(e.InOutUserName) + "','" + SqlText(e.InOutUserID) + "','" +
                                 SqlText(e.BusinessFlag) + "','" + SqlText(e.DrawDepartmentID) + "','" + SqlText(e.InvoiceNo) + "','" + SqlText(e.Remark) + "',GETDATE()," + SystemUsers.UserID  + ",GETDATE()," + SystemUsers.UserID  +")");
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,ReceiveReason,DrawUserID,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            //子表
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // Each line keeps its own BatchNo, and FromDetialID links it to the receipt line
                // it draws from. QueryMaterialLeftAmount relies on that link.
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," + 
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'"+ SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.ReceiveReason) +
                    "'," + e.DrawUserID + ",'" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            // Freezing happens against e.StoreHouseID, the storehouse the goods leave from.
            sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        /// <summary>
        /// 出库单保存
        /// </summary>
        public ReturnCode OutSHBillUpdate(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Edits an outgoing bill by releasing the old freeze, updating the header, replacing
            // the lines and freezing again, all in one transaction.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // This must come before the header UPDATE. DelFreezeAmountSql looks up the bill's
            // StoreHouseID from the table, so running it first releases stock in the old
            // storehouse even when the edit changes the storehouse.
            sb.AppendLine(DelFreezeAmountSql(PublicFuction.CNullToStr(e.ID)));
            //主表
            sb.AppendLine("update SH_StoreHouseBill set StoreHouseID=" + e.StoreHouseID + ",InStoreHouseID=" + e.InStoreHouseID + ",BusinessFlag='" + SqlText(e.BusinessFlag) + "',DrawUserID='" + SqlText(e.DrawUserID)  + "',InOutUserName='" + SqlText(e.InOutUserName) + "',InOutUserID='" + SqlText(e.InOutUserID)  +"',RepairNo='" + SqlText(e.RepairNo) + "',InvoiceNo='" + SqlText(e.InvoiceNo) + "',Remark='" + SqlText(e.Remark)
                + "',DrawDepartmentID='" + SqlText(e.DrawDepartmentID) + "',InOutOpdate='" + SqlText(e.InOutOpdate) + "',UpdateDate=GETDATE(),UpdateUserID=" + SystemUsers.UserID
                + " where ID=" + e.ID);
            sb.AppendLine("Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID);
            //子表
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            // The variable is set to the existing ID, so the line rows below use the same VALUES
            // layout as in OutSHBillSave.
            sb.AppendLine("SELECT @StoreHouseBillID=" + PublicFuction.CNullToStr(e.ID)); 
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,ReceiveReason,DrawUserID,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.ReceiveReason) +
                    "'," + e.DrawUserID + ",'" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            // The new lines are frozen against the new StoreHouseID. Example: changing 5 to 3 on
            // one batch leaves its FreezeAmount 2 lower.
            sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        /// <summary>
        /// 增加冻结量sql
        /// </summary>
        public String AddFreezeAmountSql(List<StoreHouseBillDetailE> list, long StoreHouseID)
        {
            StringBuilder sb = new StringBuilder();
            foreach (StoreHouseBillDetailE d in list)
            {
                sb.AppendLine("update SH_MaterialBalance set FreezeAmount=FreezeAmount+" + d.Amount + " where MaterialID=" + d.MaterialID 
                    + " and AssetCode='" + SqlText(d.AssetCode) + "' and BatchNo='" + SqlText(d.BatchNo) + "' and Price='" + SqlText(d.Price)  +"' and StoreHouseID=" + StoreHouseID);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 冻结量减少
        /// </summary>
        public String DelFreezeAmountSql(String StoreHouseBillID)
        {
            // Reverses AddFreezeAmountSql for one bill. It copies the bill's current lines into
            // #temp through EXEC, then lowers FreezeAmount on the balance rows that match each
            // copied line.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("create table #temp(");
            sb.AppendLine("ID int IDENTITY (1,1)  not null,");
            sb.AppendLine(" MaterialID BIGINT,");
            sb.AppendLine(" Amount  Decimal(18,4),");
            sb.AppendLine(" Price  Decimal(18,4),");
            sb.AppendLine(" BatchNo  varchar(50),");
            sb.AppendLine(" AssetCode  varchar(50)");
            sb.AppendLine(")");
            sb.AppendLine("DECLARE @Sql nvarchar(max);");
            sb.AppendLine("SELECT @Sql=' insert into #temp(MaterialID,Amount,Price,BatchNo,AssetCode) select MaterialID,Amount,Price,BatchNo,AssetCode from SH_StoreHouseBillDetail where StoreHouseBillID=" + StoreHouseBillID + "'");
            sb.AppendLine("EXEC(@Sql)");
            sb.AppendLine("update a ");
            sb.AppendLine("set a.FreezeAmount=a.FreezeAmount-b.Amount");
            sb.AppendLine("from SH_MaterialBalance a,#temp b");
            // The storehouse is read from the bill header when this runs, so its position relative
            // to a header UPDATE decides which storehouse is released.
            sb.AppendLine("where a.MaterialID=b.MaterialID  and a.Price=b.Price and a.AssetCode=b.AssetCode and a.BatchNo=b.BatchNo and a.StoreHouseID=(select StoreHouseID from SH_StoreHouseBill where ID=" + StoreHouseBillID + ")");
            // The drop frees the #temp name for any later helper in the same batch.
            sb.AppendLine("DROP TABLE #temp");
            return sb.ToString();
        }
        public DataTable QueryMaterialHasAmountInHouse(Hashtable ht, out long TotalCount)
        {
            // Paged version of the batch lookup. It calls the same procedure as
            // QueryMaterialBatchs but passes parameters from a hashtable and expects a count
            // result set followed by the rows.
            DataSet ds = new DataSet();
            ParameterList plv = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Wygl_SH_GetMaterialBatchsNew", plv, ds);
            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        public DataTable QueryMaterialRKDetail(Int64 ID)
        {
            DataTable dt = new DataTable();
            // Loads one receipt line by detail ID with its header and material attributes. Style
            // 23 formats InOutOpdate as yyyy-mm-dd text. The trailing * also returns every column
            // of all the joined tables.
            String sql = "select CONVERT(varchar(30),InOutOpdate,23) InOutOpdate,BillNo,m.MaterialCode,m.NCCode,m.MaterialAttributeId,m.AssistToMain,m.Brand,p.ParamValueName MaterialAttributeName,\r\n" +
"p1.ParamValueName UnitName,p2.ParamValueName AssistUnitName,*\r\n" +
"from SH_StoreHouseBillDetail d\r\n" +
"inner join SH_StoreHouseBill b on d.StoreHouseBillID=b.ID\r\n" +
"left join SH_Material m on d.MaterialID=m.ID\r\n" +
"left join System_ParamValue p on m.MaterialAttributeId=p.ParamValue and p.ParamTypeID='30501510'\r\n" +
"left join System_ParamValue p1 on m.Unit=p1.ParamValue and p1.ParamTypeID='1060'\r\n" +
"left join System_ParamValue p2 on m.AssistUnit=p2.ParamValue and p2.ParamTypeID='1060'\r\n" +
"where d.ID=@Id";
            ParameterList plv = new ParameterList();
            plv.addParameter("@ID", ID.ToString());
            DataSource.Query(sql, plv, dt);
            return dt;
        }
        /// <summary>
        /// QueryMaterialLeftAmount
        /// </summary>
        public Int64 QueryMaterialLeftAmount(Int64 RKDetailID,Int64 thisCKID)
        {
            // Computes what is still available from one receipt line. Its Amount is reduced by the
            // summed Amount of outgoing lines that point to it through FromDetialID. Lines of the
            // bill thisCKID are left out, as are bills with IsCheck of 2 or more and flags outside
            // parameter type 30502003. ISNULL turns "no outgoing lines" into 0.
            String sql = "select RK.Amount-ISNULL(CK.AllCKAmount,0) AvailableAmount  from SH_StoreHouseBillDetail RK\r\n" +
", (select SUM(Amount) AllCKAmount from SH_StoreHouseBillDetail d\r\n" + 
" inner join SH_StoreHouseBill b on d.StoreHouseBillID=b.ID where  d.FromDetialID=@ID and b.Id!=@thisCKID and ISNULL(b.IsCheck,0)<2 and b.BusinessFlag in (select ParamValue from System_ParamValue with (NOLOCK) where ParamTypeID='30502003')) CK \r\n" + 
"where RK.ID=@ID";
            ParameterList plv = new ParameterList();
            // thisCKID keeps the bill being edited from counting against itself. A new bill can
            // pass an ID that matches no row.
            plv.addParameter("@ID", SqlDbType.BigInt, 64,RKDetailID );
            plv.addParameter("@thisCKID", SqlDbType.BigInt, 64, thisCKID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, plv, dt);
            // A negative result is clamped to 0. Example: receipt 10 with 4 and 3 drawn elsewhere
            // returns 3. If 12 has been drawn, 10-12=-2 returns 0. With nothing drawn, it returns
            // 10.
            return PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0 ? 0 :PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }
        #region 物料报废申请
        /// <summary>
        /// Saves a loss bill and its lines, then freezes the drawn stock in the source storehouse,
        /// all in one transaction, as OutSHBillSave does.
        /// </summary>
        public ReturnCode LossSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // BillNo must be three '&'-separated parts. A loss-specific rule code turns them into
            // the stored number.
            e.BillNo = PublicFuction.ConfirmRoleCode("30502035", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);
            sb.AppendLine("insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,DrawUserID,RepairNo,InOutUserName,InOutUserID,LossCheckUserID,BusinessFlag,ApplyDepartmentID,InvoiceNo,Remark,CreateDate,CreateUserID,UpdateDate,UpdateUserID)");
            sb.AppendLine("values ('" + SqlText(e.BillNo) + "'," + e.StoreHouseID + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.DrawUserID) + "','" + SqlText(e.RepairNo) + "','" + SqlText(e.InOutUserName) + "','" + SqlText(e.InOutUserID) + "','" +
                                 SqlText(e.LossCheckUserID) + "','" + SqlText(e.BusinessFlag) + "','" + SqlText(e.ApplyDepartmentID) + "','" + SqlText(e.InvoiceNo) + "','" + SqlText(e.Remark) + "',GETDATE()," + SystemUsers.UserID + ",GETDATE()," + SystemUsers.UserID + ")");
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,LossMaterialBuyDate,LossMaterialOutDate,ExpirationDate,HadUseYear,LossCheckResult,DrawUserID,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            //子表
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // Each line carries the loss fields (purchase date, outgoing date, expiry, years
                // used and check result) as quoted text, and DrawUserID comes bare from the
                // header.
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.LossMaterialBuyDate) + "','" + SqlText(d.LossMaterialOutDate) +
                    "','" + SqlText(d.ExpirationDate) + "','" + SqlText(d.HadUseYear) + "','" + SqlText(d.LossCheckResult) + "'," + e.DrawUserID + ",'" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        public ReturnCode LossUpdate(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Edits a loss bill in the same order as OutSHBillUpdate: it releases the old freeze
            // while the old storehouse is still on the header, updates the header, replaces the
            // lines and freezes again.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(DelFreezeAmountSql(PublicFuction.CNullToStr(e.ID)));
            //主表
            sb.AppendLine("update SH_StoreHouseBill set StoreHouseID=" + e.StoreHouseID + ",InStoreHouseID=" + e.InStoreHouseID + ",BusinessFlag='" + SqlText(e.BusinessFlag) + "',DrawUserID='" + SqlText(e.DrawUserID) + "',InOutUserName='" + SqlText(e.InOutUserName) + "',InOutUserID='" + SqlText(e.InOutUserID) + "',RepairNo='" + SqlText(e.RepairNo)
                + "',InvoiceNo='" + SqlText(e.InvoiceNo) + "',Remark='" + SqlText(e.Remark)
                + "',LossCheckUserID='" + SqlText(e.LossCheckUserID) + "',ApplyDepartmentID='" + SqlText(e.ApplyDepartmentID) + "',InOutOpdate='" + SqlText(e.InOutOpdate) + "',UpdateDate=GETDATE(),UpdateUserID=" + SystemUsers.UserID
                + " where ID=" + e.ID);
            sb.AppendLine("Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID);
            //子表
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,LossMaterialBuyDate,LossMaterialOutDate,ExpirationDate,HadUseYear,LossCheckResult,DrawUserID,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                // The lines are written with e.ID directly as their bill ID, and OrderID is
                // renumbered from 1 in list order.
                sql += "(" + e.ID + "," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.LossMaterialBuyDate) + "','" + SqlText(d.LossMaterialOutDate) +
                    "','" + SqlText(d.ExpirationDate) + "','" + SqlText(d.HadUseYear) + "','" + SqlText(d.LossCheckResult) + "'," + e.DrawUserID + ",'" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        #endregion
        #region 调拨单
        /// <summary>
        /// Saves a move bill. The outgoing bill always gets flag '9008' and freezes its stock in
        /// StoreHouseID. When a target storehouse is set, a second bill with flag '9009' and the
        /// same lines is created in the same transaction.
        /// </summary>
        public ReturnCode MoveSave(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            e.BillNo = PublicFuction.ConfirmRoleCode("30502030", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);
            sb.AppendLine("insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,DrawUserID,RepairNo,InOutUserName,InOutUserID,BusinessFlag,MoveOutProject,MoveInProject,MoveInDeptId,MoveOutDeptId,InvoiceNo,Remark,OutReason,CreateDate,CreateUserID,UpdateDate,UpdateUserID)");
            sb.AppendLine("values ('" + SqlText(e.BillNo) + "'," + e.StoreHouseID + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.DrawUserID) + "','" + SqlText(e.RepairNo) + "','" + SqlText(e.InOutUserName) 
                + "','" + SqlText(e.InOutUserID) + "','9008','" + SqlText(e.MoveOutProject) 
                + "','" + SqlText(e.MoveInProject) + "','" + SqlText(e.MoveInDeptId) + "','" + SqlText(e.MoveOutDeptId) + "','" +
                                 SqlText(e.InvoiceNo) + "','" + SqlText(e.Remark) + "','" + SqlText(e.OutReason) + "',GETDATE()," + SystemUsers.UserID + ",GETDATE()," + SystemUsers.UserID + ")");
            sb.AppendLine("DECLARE @StoreHouseBillID BIGINT");
            sb.AppendLine("SELECT @StoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo) + "'");
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,BuyDate,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            //子表
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                sql += "(@StoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.BuyDate) + 
                    "','" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            // Only the outgoing bill's lines are frozen. The second bill created below adds no
            // freeze.
            sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            //目的仓库处理逻辑
            if (PublicFuction.CNullToInt64(e.InStoreHouseID) != 0)
            {
                sb.AppendLine("insert into SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,DrawUserID,RepairNo,InOutUserName,InOutUserID,BusinessFlag,MoveOutProject,MoveInProject,MoveInDeptId,MoveOutDeptId,InvoiceNo,Remark,OutReason,CreateDate,CreateUserID,UpdateDate,UpdateUserID)");
                // The second bill's number is the first one with "_1" appended. Example: "X"
                // becomes "X_1". Its ID is looked up below by that suffixed number.
                sb.AppendLine("values ('" + SqlText(e.BillNo) + "_1'," + e.StoreHouseID + "," + e.InStoreHouseID + ",'" + SqlText(e.InOutOpdate) + "','" + SqlText(e.DrawUserID) + "','" + SqlText(e.RepairNo) + "','" + SqlText(e.InOutUserName) 
                    + "','" + SqlText(e.InOutUserID) + "','9009','" + SqlText(e.MoveOutProject) + "','" + 
                    SqlText(e.MoveInProject) + "','" + SqlText(e.MoveInDeptId) + "','" + SqlText(e.MoveOutDeptId) + "','" + SqlText(e.InvoiceNo) + "','" + SqlText(e.Remark) + "','" + SqlText(e.OutReason) + "',GETDATE()," + SystemUsers.UserID + ",GETDATE()," + SystemUsers.UserID + ")");
                sb.AppendLine("DECLARE @OStoreHouseBillID BIGINT");
                sb.AppendLine("SELECT @OStoreHouseBillID=ID from SH_StoreHouseBill where BillNo='" + SqlText(e.BillNo)  + "_1'");
                sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,BuyDate,AssetCode,FromDetialID)");
                sb.AppendLine("values");
                //子表
                i = 0; sql = "";
                foreach (StoreHouseBillDetailE d in list)
                {
                    i += 1;
                    sql += "(@OStoreHouseBillID," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                        d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.BuyDate) +
                        "','" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
                }
                sb.AppendLine(sql.TrimEnd(','));
            }
            // Both bills share one transaction, so if the second fails, the first and its freeze
            // are rolled back too.
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        public ReturnCode MoveUpdate(StoreHouseBillE e, List<StoreHouseBillDetailE> list)
        {
            // Rewrites one move bill and replaces its lines. Only the row with e.ID and its
            // details are changed.
            ReturnCode r = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // Only a bill with flag '9008' carries a freeze, so only then is the old freeze
            // released. It runs before the header UPDATE, while the old storehouse is still
            // stored.
            if (e.BusinessFlag == "9008")
            {
            sb.AppendLine(DelFreezeAmountSql(PublicFuction.CNullToStr(e.ID)));
            }
            //主表
            sb.AppendLine("update SH_StoreHouseBill set StoreHouseID=" + e.StoreHouseID + ",InStoreHouseID=" + e.InStoreHouseID + ",BusinessFlag='" + SqlText(e.BusinessFlag) + "',DrawUserID='" + SqlText(e.DrawUserID) + "',InOutUserName='" + SqlText(e.InOutUserName) + "',InOutUserID='" + SqlText(e.InOutUserID) + "',RepairNo='" + SqlText(e.RepairNo)
                + "',InvoiceNo='" + SqlText(e.InvoiceNo) + "',Remark='" + SqlText(e.Remark) + "',MoveOutProject='" + SqlText(e.MoveOutProject) + "',MoveInProject='" + SqlText(e.MoveInProject) + "',MoveInDeptId='" + SqlText(e.MoveInDeptId) + "',MoveOutDeptId='" + SqlText(e.MoveOutDeptId)
                + "',InOutOpdate='" + SqlText(e.InOutOpdate) + "',OutReason='" + SqlText(e.OutReason) + "',UpdateDate=GETDATE(),UpdateUserID=" + SystemUsers.UserID
                + " where ID=" + e.ID);
            sb.AppendLine("Delete SH_StoreHouseBillDetail where StoreHouseBillID=" + e.ID);
            //子表
            sb.AppendLine("insert into SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,Remark,MaterialRemark,BuyDate,AssetCode,FromDetialID)");
            sb.AppendLine("values");
            Int64 i = 0; String sql = "";
            foreach (StoreHouseBillDetailE d in list)
            {
                i += 1;
                sql += "(" + e.ID + "," + i + "," + d.MaterialID + ",'" + SqlText(d.BatchNo) + "'," + d.Amount + "," + d.Price + "," +
                    d.Balance + ",GETDATE()," + SystemUsers.UserID + ",'" + SqlText(d.Remark) + "','" + SqlText(d.MaterialRemark) + "','" + SqlText(d.BuyDate) + "','" + SqlText(d.AssetCode) + "'," + d.FromDetialID + "),";
            }
            sb.AppendLine(sql.TrimEnd(','));
            // The freeze is re-applied only for '9008'. The lines of any other flag are replaced
            // without touching FreezeAmount.
            if (e.BusinessFlag == "9008")
            {
                sb.AppendLine(AddFreezeAmountSql(list, e.StoreHouseID));
            }
            String newSql = "SET XACT_ABORT ON \r\n" + "BEGIN TRANSACTION \r\n" + sb.ToString() + " \r\n" + "COMMIT TRANSACTION";
            r = DataSource.Execute(newSql, null);
            return r;
        }
        #endregion
        /// <summary>
        /// Turns any value into text for a quoted SQL literal by doubling each single quote.
        /// Example: a'b becomes a''b. Convert.ToString turns null into an empty string, so a null
        /// field is stored as ''.
        /// </summary>
        private static String SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
