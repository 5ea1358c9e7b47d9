/*
 * Builds and runs multi-statement T-SQL batches for warehouse transfer bills and loss bills on the
 * partial StoreHouseBill class. addMoveBill writes two headers: an outgoing one flagged '9008' and
 * an incoming one flagged '9009' with the bill number plus '_1'. Each header points at the other
 * through RefID, both get the same detail lines, and FreezeAmount rises on the source warehouse
 * balances. MoveBillCheck moves quantity and balance from the source to the destination and
 * releases the freeze, and MoveUnCheck undoes that for a comma-separated list of bills. addLoss
 * writes a single-warehouse loss bill, and each writer commits its whole batch in one transaction
 * and returns DataSource.Execute's Code.
 */
using System;
using System.Linq;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
namespace WyglClass.StoreHouse
{
	/// <summary>
	/// 交库单据
	/// </summary>
	public partial class StoreHouseBill:BusinessBase
	{
        /// <summary>
        /// 获取剩余未税金额（已出库金额累加，最后一次扣减应扣减的未收金额）
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="fromDetailID">调用出库明细表ID</param>
        /// <param name="CurrentOutMount">出库数量</param>
        /// <param name="CurrentNoTaxAmount">未收金额</param>
        /// <returns></returns>
        private string GetResidueNoTaxAmount(string ID, string fromDetailID, string CurrentOutMount, string CurrentNoTaxAmount)
        {
            // Sums what other detail lines (excluding ID) have already taken from source line
            // fromDetailID. The stored remainder is returned only when the source has a positive
            // tax rate and this quantity empties it. Example: source Amount 10 with NoTaxAmount
            // 100.00, earlier lines took 4 for 40.01, current 6 gives 59.99, so the last line
            // absorbs the rounding remainder; otherwise CurrentNoTaxAmount comes back unchanged.
            string sql = string.Format(@"DECLARE @ID BIGINT,@FromDetialID BIGINT,@CurrentOutMount DECIMAL(18,4),@CurrentNoTaxAmount MONEY,@TaxRate VARCHAR(20),@NoTaxAmount MONEY,
@Amount DECIMAL(18,4),@OutStoreHouseAmount DECIMAL(18,4),@OutStoreHouseNoTaxAmount MONEY
SELECT @FromDetialID='{0}',@CurrentOutMount='{1}',@CurrentNoTaxAmount='{2}',@ID='{3}'
SELECT @OutStoreHouseAmount=ISNULL(SUM(Amount),0),@OutStoreHouseNoTaxAmount=ISNULL(SUM(NoTaxAmount),0) FROM SH_StoreHouseBillDetail WITH(NOLOCK) WHERE FromDetialID=@FromDetialID AND ID <> @ID
SELECT @Amount=Amount,@NoTaxAmount=NoTaxAmount,@TaxRate=TaxRate FROM SH_StoreHouseBillDetail WITH(NOLOCK) WHERE ID=@FromDetialID
IF @TaxRate > 0 AND @CurrentOutMount = (@Amount-@OutStoreHouseAmount)
	SELECT @NoTaxAmount-@OutStoreHouseNoTaxAmount
ELSE
	SELECT @CurrentNoTaxAmount", EscapeSqlText(fromDetailID), EscapeSqlText(CurrentOutMount), EscapeSqlText(CurrentNoTaxAmount), EscapeSqlText(ID));
                                // The result arrives as a single scalar in the first cell; if the
                                // query yields no row, the caller's own value is kept.
                                DataTable dt = new DataTable();
                                DataSource.Query(sql, null, dt);
                                if (dt != null&&dt.Rows.Count>0)
                                {
                                    return dt.Rows[0][0].ToString();
                                }
                                else
                                {
                                    return CurrentNoTaxAmount;
                                }

        }

		/// <summary>
		///增加转库单
		/// </summary>
		/// <param name="BillNo">转交单号码</param>
		/// <param name="IsManuCode">是否手动</param>
		/// <param name="InOutOpDate">转库日期</param>
		/// <param name="MoveOutStoreHouseID">转出仓库ID</param>
        /// <param name="MoveInStoreHouseID">转入仓库ID</param>
        /// <param name="InOutUserID">保管员ID</param>    
		/// <param name="CreateUserID">制单人</param>
		/// <param name="UpdateUserID">修改人</param>
        /// <param name="Remark">备注</param>
		/// <param name="BillDetails">单据详细</param>
        /// <param name="IsFactor">是否专票</param>
        /// <returns></returns>
		public int addMoveBill(string BillNo,bool IsManuCode,string InOutOpDate,string MoveOutStoreHouseID,string MoveInStoreHouseID,string InOutUserID ,string CreateUserID,string UpdateUserID,string Remark ,string[] BillDetails,string IsFactor,string AllotType)
		{
            // When the number is generated, BillNo must carry at least three '&'-separated parts,
            // which ConfirmRoleCode turns into the final number.
            if (!IsManuCode)
            {
                BillNo = PublicFuction.ConfirmRoleCode("30502030", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }

			//计算是否本月已经结帐
			if (MonthClosing.IsThisMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID))
			{
				return -1;//表示本月已经结帐
			}
			if (!MonthClosing.IsLastMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID))
			{
				return -2;//表示上月未结帐
			}	
			// Uniqueness matters because later statements find both headers by BillNo alone.
			if (IsExistBillNo(BillNo))
			{
				return -3;//已存在单据
			}
            // Escaping happens only after IsExistBillNo has seen the raw value.
            BillNo = EscapeSqlText(BillNo);
            Remark = EscapeSqlText(Remark);
            // The outgoing header stores the source as StoreHouseID and the destination as
            // InStoreHouseID; MoveBillCheck relies on this orientation.
            string sql = @"INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,CreateUserID,UpdateUserID,Remark,IsFactor,AllotType) VALUES('" + BillNo + "'," + MoveOutStoreHouseID + "," + MoveInStoreHouseID + ",'" + InOutOpDate + "','9008'," + InOutUserID + "," + CreateUserID + "," + UpdateUserID + ",'" + Remark + "','" + IsFactor + "','" + AllotType + "') ";
            //生成对应的入库单(转入)
            sql += " declare @ID bigint \r\n";
            // Reads back the new outgoing header's ID so the incoming header can reference it.
            sql += " SELECT  @ID=ID FROM SH_StoreHouseBill WHERE BillNo='" + BillNo + "'";
            // The incoming header swaps the two warehouses and sets RefID to the outgoing header.
            sql += @"INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,RefID,CreateUserID,UpdateUserID,Remark,IsFactor,AllotType) VALUES('" + BillNo + "_1'," + MoveInStoreHouseID + "," + MoveOutStoreHouseID + ",'" + InOutOpDate + "','9009'," + InOutUserID + ",@ID," + CreateUserID + "," + UpdateUserID + ",'" + Remark + "','" + IsFactor + "','" + AllotType + "') ";
            sql += " SELECT  @ID=ID FROM SH_StoreHouseBill WHERE BillNo='" + BillNo + "_1'";
            // Closes the link in the other direction, so starting from either half, RefID leads to
            // its partner; check and uncheck update both IDs together.
            sql += " UPDATE SH_StoreHouseBill SET RefID=@ID WHERE BillNo='" + BillNo + "'";
			string sqlDetail="";
            // Variables are declared once for the whole batch, because T-SQL rejects redeclaring a
            // name within one batch, and the loop below reuses them for every line.
            sqlDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @BillID_I bigint \r\ndeclare @count int \r\ndeclare @TaxRate varchar(20) \r\ndeclare @leftBalance money \r\n";
			if (BillDetails!=null)
			{
				// OrderID is 1-based and shared by the matching lines on both headers.
				int intOrderID=0;
				foreach(string strDetail in BillDetails)
				{
					intOrderID++;
                    // Field 1 is matched against Sh_Material.MaterialCode, and field 0 is what
                    // GetResidueNoTaxAmount receives as its ID. Fields 10 and 11 are read in every
                    // case, so each detail string needs at least twelve '&'-separated fields.
                    string materialCode = strDetail.Split('&')[0];
					string MaterialID=strDetail.Split('&')[1];
					string BatchNo=strDetail.Split('&')[2];
					string price=strDetail.Split('&')[3];
					string amount=strDetail.Split('&')[4];
                    string balance = strDetail.Split('&')[5];
                    string remark = strDetail.Split('&')[6];
                    string fromdetailid = strDetail.Split('&')[7];
                    string noTaxPrice = "0";
                    string noTaxAmount = "0";
                    if (strDetail.Split('&').Length > 8)
                    {
                        noTaxPrice = strDetail.Split('&')[8];
                        noTaxAmount = strDetail.Split('&')[9];
                    }
                    decimal outHouseStockLeft = PublicFuction.CNullToDec(strDetail.Split('&')[10]);
                    decimal inHouseStockLeft = PublicFuction.CNullToDec(strDetail.Split('&')[11]);

                    //计算未税金额和差异金额
                    noTaxAmount = GetResidueNoTaxAmount(materialCode, fromdetailid, amount, noTaxAmount);
                    MaterialID = EscapeSqlText(MaterialID);
                    BatchNo = EscapeSqlText(BatchNo);
                    remark = EscapeSqlText(remark);
                    // @MaterialID is reset first because a SELECT assignment that matches no row
                    // leaves the variable unchanged, which would carry the previous line's
                    // material over.
                    sqlDetail += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material "
                      + " WHERE MaterialCode='" + MaterialID + "' "
                      + " SELECT @BillID=ID FROM SH_StoreHouseBill "
                      + " WHERE BillNo='" + BillNo + "' "
                      + " SELECT @BIllID_I=ID FROM SH_StoreHouseBill "
                      + " WHERE BillNo='" + BillNo + "_1'";
					// @TaxRate is copied from the source detail line. An existing balance row for
					// material, source warehouse and batch has its FreezeAmount raised; otherwise
					// a zero-quantity row is created already holding the frozen amount.
					// decimal.Parse throws if the amount text is not a number.
					sqlDetail+=" SELECT @count=COUNT(*) FROM SH_MaterialBalance "
						+" WHERE MaterialID=@MaterialID AND StoreHouseID="+MoveOutStoreHouseID
                        + " AND BatchNo='" + BatchNo + "' SELECT TOP 1 @TaxRate=a.TaxRate FROM Sh_StoreHouseBillDetail a " +
                            " WHERE ID=" + fromdetailid +
						" IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+("+amount+")"
						+" WHERE MaterialID=@MaterialID AND StoreHouseID="+MoveOutStoreHouseID
						+" AND BatchNo='"+BatchNo+"' "
						+" ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID,FreezeAmount)"
                        + " VALUES(@MaterialID,'" + BatchNo + "'," + MoveOutStoreHouseID + ",0," + price + ",0," + UpdateUserID + "," + decimal.Parse(amount) + ") \r\n";
                    // Only the outgoing copy keeps fromDetialID, so residue sums over FromDetialID
                    // count each transfer once.
                    sqlDetail += @"
     INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialID,NoTaxAmount,NoTaxPrice,TaxRate,OutHouseStockLeft,InHouseStockLeft) 
     Values(@BillID," + intOrderID + ",@MaterialID,'" + BatchNo + "'," + price + "," + amount + "," + balance + "," + UpdateUserID + ",'" + remark + "','" + fromdetailid + "'," + noTaxAmount + "," + noTaxPrice + ",@TaxRate," + outHouseStockLeft + "," + inHouseStockLeft + @")
      INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,NoTaxAmount,NoTaxPrice,TaxRate,OutHouseStockLeft,InHouseStockLeft)
     Values(@BillID_I," + intOrderID + ",@MaterialID,'" + BatchNo + "'," + price + "," + amount + "," + balance + "," + UpdateUserID + ",'" + remark + "'," + noTaxAmount + "," + noTaxPrice + ",@TaxRate," + outHouseStockLeft + "," + inHouseStockLeft + @") 
 ";
                   
                }
			}
			// The detail statements must follow the header inserts, since @BillID and @BillID_I
			// are looked up by the new bill numbers.
			sql+=sqlDetail;
			// XACT_ABORT makes any runtime error roll back the whole batch, so headers, balances
			// and details are saved together or not at all.
			sql="SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"+sql+ " \r\nCOMMIT TRANSACTION";
			return DataSource.Execute(sql,null).Code;
		}
		/// <summary>
		/// 转库审核
		/// </summary>
		/// <returns></returns>
		public int MoveBillCheck(string BillID,string CheckUserID,string UpdateUserID)
		{
			// @count is declared once and reused by every line's existence check.
			string sql=" declare @count bigint ";
            string refID = "";
			// Returns one row per detail line of BillID, each repeating its header fields.
			string strSelBill="SELECT a.MaterialID,a.Amount,a.Price,a.Balance,a.BatchNo,b.StoreHouseID,b.InStoreHouseID,b.BusinessFlag,b.RefID,b.IsCheck,b.TaskCheckStatus FROM Sh_StoreHouseBillDetail a "
				+" left join SH_StoreHouseBill b "
				+" on a.StoreHouseBillID= b.id WHERE a.StoreHouseBillID="+BillID;
			DataTable dt = new DataTable();
			DataSource.Query(strSelBill, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is inspected; all rows share the same header.
                if (PublicFuction.CNullToInt(dt.Rows[0]["IsCheck"]) == 1)
                {
                    return -110;//表示已审核
                }
                #region 验证月结时是否审核
                // When this system parameter reads 1, a bill whose TaskCheckStatus is still 0 is
                // refused with -111.
                if (PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3050202010", "2")) == 1)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0]["TaskCheckStatus"]) == 0)
                    {
                        return -111;
                    }
                }
                #endregion
            }
			// With no detail rows the loop is skipped and refID stays empty, so the final update
			// can match only BillID.
			for(int i=0;i<dt.Rows.Count;i++)
			{
                refID = dt.Rows[i]["RefID"].ToString();
				string MaterialID=dt.Rows[i]["MaterialID"].ToString();
				string Amount=dt.Rows[i]["Amount"].ToString();
				string price =dt.Rows[i]["Price"].ToString();
				string Balance=dt.Rows[i]["Balance"].ToString();
				string BusinessFlag=dt.Rows[i]["BusinessFlag"].ToString();
				// Picks the source warehouse whichever half was passed: for a '9008' header it is
				// StoreHouseID, for a '9009' header (warehouses swapped) it is InStoreHouseID.
				string storehouseid=BusinessFlag=="9008"?dt.Rows[i]["StoreHouseID"].ToString():dt.Rows[i]["InStoreHouseID"].ToString();
				// Mirrors the choice above to get the destination warehouse.
				string instorehouseid=BusinessFlag=="9009"?dt.Rows[i]["StoreHouseID"].ToString():dt.Rows[i]["InStoreHouseID"].ToString();
				string BatchNo=dt.Rows[i]["BatchNo"].ToString();
				// Takes quantity and value out of the source and releases the freeze set when the
				// bill was added. Example: Amount 50 and FreezeAmount 5 with a 5-unit move become
				// 45 and 0.
				sql += " UPDATE SH_MaterialBalance SET Amount=Amount-"+PublicFuction.CNullToDec(Amount)+",Balance=Balance-"+ PublicFuction.CNullToDec(Balance) + ",FreezeAmount=FreezeAmount-" + PublicFuction.CNullToDec(Amount) + " "
					+ " ,UpdateUserID="+UpdateUserID+",UpdateDate='"+System.DateTime.Now.ToString()+"' WHERE MaterialID='"+MaterialID+"' "
					+" AND StoreHouseID='"+storehouseid+"' AND BatchNo='"+BatchNo+"' \r\n";
				// The destination row is increased if it exists for that material and batch,
				// otherwise inserted with the line's price.
				sql += " select @count=count(*) from SH_MaterialBalance   with (nolock)" +
                    " WHERE MaterialID='" + MaterialID + "' "
					+" AND StoreHouseID="+instorehouseid +" AND BatchNo='"+BatchNo+"' "
					+" \r\n if @count>0 update SH_MaterialBalance set Amount=Amount+"+PublicFuction.CNullToDec(Amount)+",Balance=Balance+"+PublicFuction.CNullToDec(Balance)+" "
					+" ,UpdateUserID="+UpdateUserID+",UpdateDate='"+System.DateTime.Now.ToString()+"' WHERE MaterialID='"+MaterialID+"' "
					+" AND StoreHouseID='"+instorehouseid +"' AND BatchNo='"+BatchNo+"' "
                    + " \r\nelse insert into SH_MaterialBalance" +
                    "(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID) values('" + MaterialID + "','" + BatchNo + "'," + instorehouseid + "," + PublicFuction.CNullToDec(Amount)
					+ "," + PublicFuction.CNullToDec(price) + "," + PublicFuction.CNullToDec(Balance) + "," + UpdateUserID + ")";
			}	
			// refID from the last detail row marks the partner half checked together with BillID;
			// the flag filter limits the update to transfer bills.
			sql+="update SH_StoreHouseBill set isCheck=1,TaskCheckStatus=2,CheckUserID='"+CheckUserID+"',CheckDate=getdate() "
                + "where id in ('" + refID + "','" + BillID + "') and businessFlag in('9008','9009') --更新调拨（出入）单为已审核 \r\n";
			sql="SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"+sql+ " \r\nCOMMIT TRANSACTION";
			return DataSource.Execute(sql,null).Code;
		}

        /// <summary>
        /// 转库单取消审核
        /// </summary>
        /// <returns></returns>
		public int MoveUnCheck(string CID)
		{
            // Here sql first collects a comma-separated list of outgoing bill IDs, not SQL text.
            // An incoming bill is replaced by its RefID, and wrapping in commas keeps duplicates
            // out: "12,13", where 13 is 12's incoming half, yields "12".
            string sql = "";
            //将调拨出库单ID转换为调拨入单ID
            foreach(string billID in CID.Split(','))
            {
                string str2 = " select * from Sh_StoreHouseBill   with (nolock) where ID  ='" + EscapeSqlText(billID) + "' ";
                DataTable dt2 = new DataTable();
                DataSource.Query(str2, null, dt2);
                // IDs with no header row are skipped without error.
                if (dt2.Rows.Count > 0)
                {
                    string businessFlag = dt2.Rows[0]["BusinessFlag"].ToString();
                    string refID = dt2.Rows[0]["RefID"].ToString();
                    if (businessFlag == "9008")
                    {
                        if (!(("," + sql + ",").Contains("," + billID + ",")))
                            sql += billID + ",";
                    }
                    else if (businessFlag == "9009")
                    {
                        if (!(("," + sql + ",").Contains("," + refID + ",")))
                            sql += refID + ",";
                    }
                }
            }
            // Drops the trailing comma before the list is split again.
            if (sql.Length > 0)
                sql = sql.Substring(0, sql.Length - 1);

			string sqlSel="";
			DataTable dt=new DataTable();
			sqlSel+=" declare @MaterialID bigint, @Amount decimal(18,4),@Price money,@StoreHouseID bigint,@Batch varchar(50),@InStoreHouseID bigint,@RefID bigint ";
            foreach (string billID in sql.Split(','))
			{
                //检查转入单是否被调拨入库单占用
                if (IsOutFromMoveBill(billID))
                {
                    return -3;//调拨出库单已存在
                }
                string str="select a.StoreHouseID,a.InStoreHouseID,a.RefID,a.IsCheck,a.TaskCheckStatus,b.MaterialID,b.Amount,b.Price,b.Balance,b.BatchNo from SH_StoreHouseBill a   with (nolock) "
					+ "left join SH_StoreHouseBillDetail b   with (nolock) "
					+ "on a.ID = b.StoreHouseBillID where a.ID="+billID+" ";
				DataTable dt1=new DataTable();
                DataSource.Query(str, null, dt1);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    // Only a checked bill can be unchecked; the first row stands for the header.
                    if (PublicFuction.CNullToInt(dt1.Rows[0]["IsCheck"]) != 1)
                    {
                        return -110;//表示未审核
                    }
                }
				// refID ends up holding the incoming half's ID, read from the outgoing header's
				// rows.
				string refID="";
				for(int i=0;i<dt1.Rows.Count;i++)
				{
					string StoreHouseID=dt1.Rows[i]["StoreHouseID"].ToString();
					string InStoreHouseID=dt1.Rows[i]["InStoreHouseID"].ToString();
					refID=dt1.Rows[i]["RefID"].ToString();
					string BatchNo=dt1.Rows[i]["BatchNo"].ToString();
					string MaterialID=dt1.Rows[i]["MaterialID"].ToString();
					string Amount=dt1.Rows[i]["Amount"].ToString();
					string price=dt1.Rows[i]["Price"].ToString();
					string balance=dt1.Rows[i]["Balance"].ToString();
                    //取消调拨单时（包括出库和转入），冻结字段设置为正数
					sqlSel+=@"  UPDATE SH_MaterialBalance SET Amount=Amount+"+PublicFuction.CNullToDec(Amount)+",Balance=Balance+"+PublicFuction.CNullToDec(balance)+",FreezeAmount=FreezeAmount+" + PublicFuction.CNullToDec(Amount) + @" 
  ,UpdateUserID="+SystemUsers.UserID+",UpdateDate=getdate() WHERE MaterialID="+MaterialID+" "
  +" AND StoreHouseID="+StoreHouseID+" AND BatchNo='"+BatchNo+@"' 
  UPDATE SH_MaterialBalance SET Amount=Amount-"+PublicFuction.CNullToDec(Amount)+",Balance=Balance-"+PublicFuction.CNullToDec(balance)+" "
  + " ,UpdateUserID=" + SystemUsers.UserID + ",UpdateDate=getdate() WHERE MaterialID=" + MaterialID + " "
  + " AND StoreHouseID=" + InStoreHouseID + " AND BatchNo='" + BatchNo + "'  ";
				}
                // Under the same parameter as in MoveBillCheck, TaskCheckStatus also returns to 1
                // so the bill needs the task step again.
                if (PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3050202010", "2")) == 1)
                {
                    // Both halves are reset in one statement through RefID and the outgoing ID.
                    sqlSel += @"update SH_StoreHouseBill set isCheck=0,TaskCheckStatus=1,CheckUserID=null,CheckDate=null 
where ID in ("+refID+","+billID+")  \r\n";
                }
                else
                {
                    sqlSel += @"update SH_StoreHouseBill set isCheck=0,CheckUserID=null,CheckDate=null 
where ID in (" + refID + "," + billID + ")  \r\n";
                }
			}

			// The whole list of bills is reverted in one transaction, so a failure on one bill
			// leaves every bill checked.
			sqlSel="SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"+sqlSel+ " \r\nCOMMIT TRANSACTION";
			return DataSource.Execute(sqlSel,null).Code;
		}
		/// <summary>
		/// 增加报损单
		/// </summary>
		/// <param name="BillNo">报损单号</param>
		/// <param name="IsManuCode">是否手动设定单据</param>
		/// <param name="InOutOpDate">报损单日期</param>
		/// <param name="StoreHouseID">仓库ID</param>
		/// <param name="InOutUserID">报损人</param>
		/// <param name="CreateUserID">制单人</param>
		/// <param name="UpdateUserID">修改人</param>
		/// <param name="Remark">备注</param>
		/// <param name="BillDetails">单据详细</param>
		/// <returns></returns>
		public int addLoss(string BillNo,bool IsManuCode,string InOutOpDate,string Flag,string StoreHouseID,string InOutUserID ,string CreateUserID,string UpdateUserID,string Remark ,string[] BillDetails,
			string LossCheckUserID,string ContractNo)
		{
            //生成流水号
            if (!IsManuCode)
            {
                // Same generated-number rule as addMoveBill, with its own code and at least three
                // '&'-separated parts in BillNo.
                BillNo = PublicFuction.ConfirmRoleCode("30502035", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }

			//计算是否本月已经结帐
			if (MonthClosing.IsThisMonthClosing(InOutOpDate,StoreHouseID,"0"))
			{
				return -1;//表示本月已经结帐
			}
			if (!MonthClosing.IsLastMonthClosing(InOutOpDate,StoreHouseID,"0"))
			{
				return -2;//表示上月未结帐
			}	
			if (IsExistBillNo(BillNo))
			{
				return -3;//已存在单据
			}
            BillNo = EscapeSqlText(BillNo);
            Remark = EscapeSqlText(Remark);
            ContractNo = EscapeSqlText(ContractNo);
            // The loss header stores the same warehouse in both columns and takes its BusinessFlag
            // from the caller's Flag.
            string sql = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,CreateUserID,UpdateUserID,Remark,LossCheckUserID,ContractNo) VALUES('" + BillNo + "'," + StoreHouseID + "," + StoreHouseID + ",'" + InOutOpDate + "','" + Flag + "'," + InOutUserID + "," + CreateUserID + "," + UpdateUserID + ",'" + Remark + "'," + LossCheckUserID + ",'" + ContractNo + "') ";
			string sqlDetail="";
			// Declared once for the batch, for the same reason as in addMoveBill.
			sqlDetail="declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
			if (BillDetails!=null)
			{
				int intOrderID=0;
				foreach(string strDetail in BillDetails)
				{
					intOrderID++;
                    // Field layout: 0 goes to GetResidueNoTaxAmount, 1 is matched against
                    // MaterialCode, 2 to 10 are required, and 11 to 12 optionally carry no-tax
                    // price and amount.
                    string materialCode = strDetail.Split('&')[0];
					string MaterialID=strDetail.Split('&')[1];
					string BatchNo=strDetail.Split('&')[2];
					string price=strDetail.Split('&')[3];
					string amount=strDetail.Split('&')[4];
                    //剩余金额
                    string balance = strDetail.Split('&')[5];
					string lossBuyDate=strDetail.Split('&')[6];
					string lossOutDate=strDetail.Split('&')[7];
					string checkRs=strDetail.Split('&')[8];
                    string remark = strDetail.Split('&')[9];
                    string fromdetailid = strDetail.Split('&')[10];
                    string noPrice = "0";
                    string noAmount = "0";
                    if (strDetail.Split('&').Length > 11)
                    {
                        noPrice = strDetail.Split('&')[11];
                        noAmount = strDetail.Split('&')[12];
                    }
                    //剩余未收金额
                    noAmount = GetResidueNoTaxAmount(materialCode, fromdetailid, amount, noAmount);
                    // Each line resets @MaterialID, finds the header by BillNo, inserts the
                    // detail, then freezes the quantity on an existing balance row.
                    sqlDetail += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) "
							+" WHERE MaterialCode='"+MaterialID+"' "
							+" SELECT @BillID=ID FROM SH_StoreHouseBill   with (nolock) "
							+" where BillNo='"+BillNo+"' "
							+" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxPrice,NoTaxAmount,UpdateUserID,LossMaterialBuyDate,LossMaterialOutDate,LossCheckResult,Remark,fromDetialID)"
							+"Values(@BillID,"+intOrderID+",@MaterialID,'"+BatchNo+"',"+price+","+amount+","+balance+","+noPrice+","+noAmount+","+UpdateUserID+",'"+lossBuyDate+"','"+lossOutDate+"','"+checkRs+"','"+remark+"','"+fromdetailid+"') "
							+" SELECT @count=COUNT(*) FROM SH_MaterialBalance "
							+" WHERE MaterialID=@MaterialID AND StoreHouseID="+StoreHouseID
                            + " AND BatchNo='" + BatchNo + "' "
							+" IF @count>0 " 
							+" UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+"+amount
							+" WHERE MaterialID=@MaterialID AND StoreHouseID="+StoreHouseID
							+" AND BatchNo='"+BatchNo+"' "
							+" \r\n ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,UpdateUserID)"
                            + " VALUES(@MaterialID,'" + BatchNo + "'," + StoreHouseID + "," + new decimal(-1) * decimal.Parse(amount) + "," + new decimal(-1) * decimal.Parse(price) * decimal.Parse(amount) + "," + UpdateUserID + ") \r\n";
						
				}
			}
			// Headers and details go out as one batch, so @BillID finds the header inserted just
			// before.
			sql+=sqlDetail;
			// XACT_ABORT with the explicit transaction keeps the header, details and balance
			// changes together.
			sql="SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"+sql+ " \r\nCOMMIT TRANSACTION";
			return DataSource.Execute(sql,null).Code;
		}
	
	}
}
