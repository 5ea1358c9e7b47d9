/*
 * Edits existing stock-out bills and paired transfer bills in the storehouse tables. The out-bill
 * overloads all funnel into one worker. That worker may un-check the bill, rewrites each
 * '&'-delimited detail string into a SQL "select ... union all select ..." text, passes it with
 * the header fields to the SH_InBillUpdate procedure, and may check the bill again afterwards. The
 * first overload is a separate, shorter form of the same flow. updateMove validates a transfer
 * bill, then builds one T-SQL batch that rewrites the bill and its RefID partner, releases and
 * re-freezes stock, and runs it in a single transaction.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Sql;
using System.Data.SqlTypes;
using System.Globalization;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : COSystemLib.BusinessBase 
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; null becomes
        /// an empty string. Callers escape before turning '&amp;' into "','", so the quotes added
        /// by that replacement stay unescaped and split the row into separate literals. Example:
        /// O'Neil&amp;5 becomes O''Neil&amp;5, then O''Neil','5.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Parses with invariant culture and NumberStyles.Float, so a sign, a decimal point and an
        /// exponent are accepted. It re-emits the value in invariant form so it can be pasted as a
        /// bare numeric literal into SQL text: "1.5e2" becomes "150" and "12.50" stays "12.50".
        /// Non-numeric text throws FormatException and null throws ArgumentNullException, so a bad
        /// field aborts before any SQL is sent.
        /// </summary>
        private static string ToSqlDecimal(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Standalone form of the out-bill update that does not route through the other overloads.
        /// It has no Summary output and sends detail rows without the field rewriting done by the
        /// full overload. It returns -1 or -2 for month-closing refusals, -3 when a detail already
        /// has a red-back entry, and the un-check code if that step fails. Otherwise it returns the
        /// procedure's code.
        /// </summary>
        public int UpdateOutBill(string ID,string InOutOpDate,string Flag,string StoreHouseID,string InOutUserID,string DrawUserID,string DrawDepartmentID,string UpdateUserID,string UpdateDate,string Remark,string[] BillDetails, string Usage, string ManuBillNo)
        {
            #region 是否需要审核
            // Only the value "0" from parameter 30502010 makes this method do three extra things:
            // validate the period, un-check the bill before the update, and check it again
            // afterwards.
            string isNeedCheck = new SystemParamValue().getParamValue("30502010", "1");
            if (isNeedCheck == "0")//不需要审核
            {
                //判断本月是否已经结账
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID,"0") == true)
                {
                    /*本月已经结账,不能操作*/
                    return -1;
                }
                if (MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID,"0") == false)
                {
                    /*上月没有结账,不能操作*/
                    return -2;
                }

                DataTable dt = new DataTable();
                ParameterList checkParams = new ParameterList();
                checkParams.addParameter("@BillID", SqlDbType.BigInt, 8, ID);
                // Any detail row of this bill with RedBackFlag above zero blocks the edit. The
                // read uses nolock, so it does not wait on other writers.
                COSystemLib.DataSource.Query("select 1 from SH_StoreHouseBillDetail   with (nolock) where StoreHouseBillID=@BillID and RedBackFlag>0", checkParams, dt);
                if (dt.Rows.Count > 0)
                {
                    return -3;/*该收料单已做了红字出库不能修改*/
                }
                //反审核出库单
                int unErrCode = new StoreHouseBill().OutBillUnCheck(ID.ToString(), SystemUsers.UserID.ToString());
                if (unErrCode < 0)
                    return unErrCode;
            }
            #endregion
          
            // Each detail string becomes one SELECT of quoted literals followed by its 1-based row
            // number, and the SELECTs are joined with UNION ALL. Example: ["A&2","B&3"] gives
            // "select 'A','2','1' union all select 'B','3','2'". An empty array leaves the text
            // empty.
            string billDetails = "";

            int row = 1;
            foreach (string bd in BillDetails)
            {
                if (row ==1 )
                {
                    billDetails = billDetails + "select '" + EscapeSqlText(bd).Replace("&", "','")+"','"+row+"'";
                }
                else
                {
                    billDetails = billDetails + " union all select '" + EscapeSqlText(bd).Replace("&", "','")+"','"+row+"'";

                }
                row++;
            }
            ParameterList pl = new ParameterList();

            pl.addParameter("@OutBillID", SqlDbType.BigInt,8, ID);
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt,8, StoreHouseID);
            pl.addParameter("@InOutOpDate", SqlDbType.DateTime, 8,InOutOpDate);
            pl.addParameter("@BusinessFlag", SqlDbType.VarChar, 50,Flag);

            pl.addParameter("@InOutUserID", SqlDbType.BigInt,8, InOutUserID);
            pl.addParameter("@DrawUserID", SqlDbType.BigInt,8, DrawUserID);
            pl.addParameter("@DrawDepartmentID", SqlDbType.BigInt,8, DrawDepartmentID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt,8, UpdateUserID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 500,Remark);
            pl.addParameter("@MaterialUsage", SqlDbType.BigInt, 8,Usage);
            pl.addParameter("@ManuBillNo", SqlDbType.VarChar, 50, ManuBillNo);

            pl.addParameter("@BillDetails", SqlDbType.Text, 999999,billDetails);

            // The procedure's code is returned unchanged, whatever the re-check below reports.
            ReturnCode returncode = COSystemLib.DataSource.RunProc("SH_InBillUpdate", pl);
            #region 自动审核
            // Re-checks the bill under the same switch that un-checked it. The result of
            // OutBillCheck is discarded, and the re-check runs even if the update returned a
            // failure code.
            if (isNeedCheck == "0")
            {
                //审核出库单
                int errCode = new StoreHouseBill().OutBillCheck(ID.ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
            }
            #endregion
            return returncode.Code;
        }

        /// <summary>
        /// 修改出库单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="DrawUserID"></param>
        /// <param name="DrawDepartmentID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="Remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="Usage"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="DrawUName"></param>
        /// <param name="ShareDeptID"></param>
        /// <returns></returns>
        public int UpdateOutBill(string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID)
        {
            // Fills RepairOrderNo, CostDeparmetID and ApplyBuyBillNo with empty strings. With 18
            // values and no out argument, the call resolves to the overload that forwards to the
            // full one and drops its Summary.
            return UpdateOutBill(ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID, DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, "", DrawUName, ShareDeptID, "", "");
        }

        /// <summary>
        /// 修改出库单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="DrawUserID"></param>
        /// <param name="DrawDepartmentID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="Remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="Usage"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="DrawUName"></param>
        /// <param name="ShareDeptID"></param>
        /// <returns></returns>
        public int UpdateOutBill(string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID,string CostDeparmetID,string ApplyBuyBillNo)
        {
            string summary = string.Empty;
            // Passes an empty RepairOrderNo and forwards to the full overload. The local summary
            // only satisfies the out argument and is thrown away.
            return UpdateOutBill(ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID,
                DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, "", DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out summary);
        }

            /// <summary>
            /// Same as the full overload except that the Summary text is discarded, so only the
            /// returned code reaches the caller.
            /// </summary>
            public int UpdateOutBill(string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string RepairOrderNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo)
        {
            string summary = string.Empty;
            return UpdateOutBill(ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID,
                DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, RepairOrderNo, DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out summary);
        }
         
        /// <summary>
        /// 修改出库单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="DrawUserID"></param>
        /// <param name="DrawDepartmentID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="Remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="Usage"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="DrawUName"></param>
        /// <param name="ShareDeptID"></param>
        /// <param name="CostDeparmetID"></param>
        /// <param name="ApplyBuyBillNo"></param>
        /// <param name="summary"></param>
        /// <returns></returns>
        public int UpdateOutBill(string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo, out string summary)
        {

            // Inserts an empty RepairOrderNo between ManuBillNo and DrawUName and hands Summary
            // back to the caller through the out parameter.
            return UpdateOutBill(ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID,
      DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, "", DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out summary);
        }
        /// <summary>
        /// 修改出库单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="DrawUserID"></param>
        /// <param name="DrawDepartmentID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="Remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="Usage"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="RepairOrderNo"></param>
        /// <param name="DrawUName"></param>
        /// <param name="ShareDeptID"></param>
        /// <param name="CostDeparmetID"></param>
        /// <param name="ApplyBillID"></param>
        /// <param name="Summary"></param>
        /// <returns></returns>
        public int UpdateOutBill(string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string RepairOrderNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBillID, out string Summary)
        {
            Summary = string.Empty;
            #region 是否需要审核
            string isNeedCheck = new SystemParamValue().getParamValue("30502010", "1");//是否需要审核
            string isNeedApproval = "1";
            //免审批出库单类型
            string[] NoNeedApprovalIds = new string[0];
            // The value is split on commas with no trimming, so "5, 7" yields " 7", which never
            // matches the flag "7". An empty value leaves the list empty and also disables the
            // list-based branches below.
            string PassBusinessFlagID = new SystemParamValue().getParamValue("30502020", "22");
            if (!string.IsNullOrEmpty(PassBusinessFlagID))
            {
                NoNeedApprovalIds = PassBusinessFlagID.Split(',');
            }
            //已审核 业务类型为免审批出库单，修改业务类型为非免审批出库单，业务类型为审批类型 修改为免审批出库单
            bool isis = false;
            string oldflag = string.Empty;
            // The ID is escaped because it is spliced into the filter text given to Query. The
            // stored business flag is recorded only when the bill's IsCheck is "1".
            DataTable dt = Query(" and A.ID='" + EscapeSqlText(ID) + "' ");
            if (dt.Rows.Count > 0 && dt.Rows[0]["IsCheck"].ToString() == "1")
            {
                isis = true;
                oldflag = dt.Rows[0]["businessflag"].ToString();
            }
            // For a checked bill, approval is required unless both the old and the new flag are in
            // the list. Example with list "5,7": old 5 to new 7 keeps isNeedApproval "1", while
            // old 5 to new 9, or old 9 to new 5, sets it to "0". An unchecked bill never changes
            // it.
            if (isis && (!NoNeedApprovalIds.Contains(Flag) || ((NoNeedApprovalIds.Contains(Flag)) && (!NoNeedApprovalIds.Contains(oldflag)))))
            {
                isNeedApproval = "0"; //要审批，免审批变非免审批 或非免审批变免审批
            }


            // Period validation, the red-back check and the un-check run in two cases. One is when
            // the global switch is "0". The other is when the flag list is non-empty and the
            // comparison above set isNeedApproval to "0".
            if (isNeedCheck == "0" || (!string.IsNullOrEmpty(PassBusinessFlagID) && isNeedApproval == "0"))//不需要审核
            {
                // The month-closing checks are gated a second time. They run only when 30502020,
                // read with "4" as the second argument, returns "1". Otherwise the bill is
                // un-checked without period validation.
                if (new SystemParamValue().getParamValue("30502020", "4") == "1")
                {
                    if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
                    {
                        /*本月已经结账,不能操作*/
                        Summary = "本月已经结账,不能操作";
                        return -1;
                    }
                    if (MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0") == false)
                    {
                        /*上月没有结账,不能操作*/
                        Summary = "上月没有结账,不能操作";
                        return -2;
                    }
                }
                DataTable dt1 = new DataTable();
                ParameterList checkParams = new ParameterList();
                checkParams.addParameter("@BillID", SqlDbType.BigInt, 8, ID);
                COSystemLib.DataSource.Query("select 1 from SH_StoreHouseBillDetail  with (nolock) where StoreHouseBillID=@BillID and RedBackFlag>0", checkParams, dt1);
                // Summary carries a message only for these refusals. If the un-check below fails,
                // its own code is returned and Summary stays empty.
                if (dt1.Rows.Count > 0)
                {
                    Summary = "该出库单存在红字出库，不能修改";
                    return -3;/*该收料单已做了红字出库不能修改*/
                }
                //反审核出库单
                int unErrCode = new StoreHouseBill().OutBillUnCheck(ID.ToString(), SystemUsers.UserID.ToString());
                if (unErrCode < 0)
                    return unErrCode;
            }
            #endregion

            string billDetails = "";

            int row = 1;
            foreach (string bd in BillDetails)
            {
                //100 物料编码&物料名称&批次号&数量&单价&金额&库存余额&单据表体ID&残差&差提&无税金额&无税单价&税率
                //增加税率
                string s = bd;
                // Detail rows arrive in two shapes. A 12-field row is widened to 14 by inserting
                // "0" after field 5 and appending "0", so a&b&c&d&e&f&g&h&i&j&k&l becomes
                // a&b&c&d&e&f&0&g&h&i&j&k&l&0. Any other row keeps its field count and has only
                // field 6 replaced. A null entry throws here.
                if (bd.Split('&').Length == 12)
                {
                    #region 增加处理
                    string[] OldBillDetail = s.Split('&');
                    OldBillDetail[5] = OldBillDetail[5] + "&0";
                    s = String.Join("&", OldBillDetail);
                    s += "&0";
                    #endregion
                }
                else 
                {
                    //发料转包修改残值
                    #region 发料页面修正处理
                    string MaterialID = bd.Split('&')[0];
                    // A row in the second shape needs at least 11 fields, because index 10 is
                    // read; fewer fields throw IndexOutOfRangeException. Fields 0, 10, 4 and 6 are
                    // passed to GetResidueNoTaxAmount in that order, and its result overwrites
                    // field 6.
                    string amount = bd.Split('&')[4];
                    string BalancePrice = bd.Split('&')[10];
                    string NoTaxPrice = bd.Split('&')[6];//修改   不用bd.Split('&')[11]  
                    //获取无税单价    出库部分，按照名称规格型号 + 单价 匹配
                    string NextBalance = GetResidueNoTaxAmount(MaterialID, BalancePrice, amount, NoTaxPrice);
                    #region 修正
                    string[] OldBillDetail = s.Split('&');
                    OldBillDetail[6] = NextBalance;
                    s = String.Join("&", OldBillDetail);
                    #endregion
                    #endregion
                }
                if (row == 1)
                {
                    // Uses the same UNION ALL assembly as the first overload, but applied to the
                    // rewritten row s, so the widened or corrected fields are what reach the
                    // procedure.
                    billDetails = billDetails + "select '" + EscapeSqlText(s).Replace("&", "','") + "','" + row + "'";
                }
                else
                {
                    billDetails = billDetails + " union all select '" + EscapeSqlText(s).Replace("&", "','") + "','" + row + "'";

                }
                row++;
            }
            ParameterList pl = new ParameterList();


            pl.addParameter("@OutBillID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, StoreHouseID);
            pl.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, InOutOpDate);
            pl.addParameter("@BusinessFlag", SqlDbType.VarChar, 50, Flag);

            pl.addParameter("@InOutUserID", SqlDbType.BigInt, 8, InOutUserID);
            // DrawUserID alone is passed through PublicFuction.CNullToInt64 before binding. The
            // other ID parameters are bound from their raw strings.
            pl.addParameter("@DrawUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(DrawUserID));
            pl.addParameter("@DrawDepartmentID", SqlDbType.BigInt, 8, DrawDepartmentID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 500, Remark);
            pl.addParameter("@MaterialUsage", SqlDbType.BigInt, 8, Usage);
            pl.addParameter("@ManuBillNo", SqlDbType.VarChar, 50, ManuBillNo);
            pl.addParameter("@RepairOrderNo", SqlDbType.VarChar, 50, RepairOrderNo);
            pl.addParameter("@BillDetails", SqlDbType.Text, 999999, billDetails);
            pl.addParameter("@DrawUName", SqlDbType.VarChar, 50, DrawUName);
            pl.addParameter("@ShareDeptID", SqlDbType.VarChar, 30, ShareDeptID);
            pl.addParameter("@CostDeparmetID", SqlDbType.VarChar, 100, CostDeparmetID);
            pl.addParameter("@ApplyBillID", SqlDbType.VarChar, 100, ApplyBillID);
            System.Data.DataSet ds = new DataSet();
            // The DataSet collects any result sets the procedure returns. It is read only when the
            // code is -901 or -902.
            ReturnCode returncode =
                COSystemLib.DataSource.RunProc("SH_InBillUpdate", pl, ds);

            #region 自动审核
            // This re-check condition differs from the un-check condition above. Besides the
            // global switch, it fires whenever the flag list is non-empty and the new Flag is not
            // in it, whether or not the bill was un-checked first. It runs before the procedure's
            // code is examined, and OutBillCheck's result is ignored.
            if (isNeedCheck == "0" || (!string.IsNullOrEmpty(PassBusinessFlagID) && !NoNeedApprovalIds.Contains(Flag)))
            {
                //审核出库单
                int errCode = new StoreHouseBill().OutBillCheck(ID.ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
            }
            #endregion
            // For -901 and -902 the message is the first cell of the first result table, which
            // must exist or the indexing throws. Every other code uses the ReturnCode summary.
            if (returncode.Code == -901 || returncode.Code == -902)
            {
                Summary = ds.Tables[0].Rows[0][0].ToString();
            }
            else
            {
                Summary = returncode.Summary;
            }
            return returncode.Code;
        }
        /// <summary>
        /// 未从冲入库单中出来的单据
        /// </summary>
        /// <param name="MoveBillId"></param>
        /// <returns></returns>
        private bool IsOutFromMoveBill(string MoveBillId)
        {
            // Counts detail rows whose FromDetialID points at any detail line of the given bill,
            // or of a bill whose RefID is that bill. @MoveBillId is one BigInt, so each IN list
            // holds a single value.
            string sql = "select count(*) from SH_StoreHouseBillDetail   with (nolock) \n  where FromDetialID in( \n          select a.ID from  SH_StoreHouseBillDetail a   with (nolock) join SH_StoreHouseBill b   with (nolock) on a.StoreHouseBillID=b.ID \n           where b.ID in(@MoveBillId) or b.RefID in (@MoveBillId) \n) \n";
            DataTable dt = new DataTable();
            ParameterList moveParams = new ParameterList();
            moveParams.addParameter("@MoveBillId", SqlDbType.BigInt, 8, MoveBillId);

            COSystemLib.DataSource.Query(sql, moveParams, dt);
            // COUNT(*) yields exactly one row. Any count above zero means at least one other
            // detail row refers to this transfer's lines.
            return PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
        /// <summary>
        /// Rewrites a transfer bill and its RefID partner in one batch. The guards return, in this
        /// order: -1 or -2 for month closing on either store, -3 when IsOutFromMoveBill finds
        /// referencing rows, -5 when IsExistsBackFlush is true, -4 for a checked bill and -6 when
        /// TaskCheckStatus is "1". Otherwise the batch's execution code is returned.
        /// </summary>
        public int updateMove(string ID, string BillNo, string InOutOpDate, string MoveOutStoreHouseID, string MoveInStoreHouseID, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string IsFactor, string AllotType)
        {
            #region 检查是否允许修改
            //判断本月是否已经结账
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID) == true)
            {
                /*本月已经结账,不能操作*/
                return -1;
            }
            if (MonthClosing.IsLastMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID) == false)
            {
                /*上月没有结账,不能操作*/
                return -2;
            }

            if (IsOutFromMoveBill(ID) == true)
            {
                /*调拨出库单已经调拨入库*/
                return -3;
            }
            if (IsExistsBackFlush(ID) == true)
            {
                /*该调拨单已经已经调拨入库*/
                return -5;
            }
            // The escaped ID is spliced into Query's filter text. The single header row it returns
            // feeds both the IsCheck and the TaskCheckStatus guards.
            DataTable dt = Query(" and A.ID='" + EscapeSqlText(ID) + "' ");
            if (dt.Rows.Count > 0 && dt.Rows[0]["IsCheck"].ToString() == "1")
            {
                /*调拨单已经审核*/
                return -4;
            }
            if (dt.Rows.Count > 0 && dt.Rows[0]["TaskCheckStatus"].ToString() == "1")
            {
                /*调拨单生产审核审核*/
                return -6;
            }
            #endregion
            string MaterialID = "0";
            string StoreHouseID = "0";
            string BusinessFlag = "";
            #region 计算所有已经输入的数量
            string selectbill = "SELECT * FROM Sh_StoreHouseBill WHERE ID=@ID";
            ParameterList selectParams = new ParameterList();
            selectParams.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable selectbilldt = new DataTable();
            COSystemLib.DataSource.Query(selectbill, selectParams, selectbilldt);
            // These header values are read before the batch runs, so they are the stored values
            // from before this edit. The variable MaterialID receives the header's InStoreHouseID.
            // Unless exactly one row is found, the defaults "0", "0" and "" remain, and an empty
            // BusinessFlag builds no header update.
            if (selectbilldt.Rows.Count == 1)
            {
                StoreHouseID = selectbilldt.Rows[0]["StoreHouseID"].ToString();
                MaterialID = selectbilldt.Rows[0]["InStoreHouseID"].ToString();
                BusinessFlag = selectbilldt.Rows[0]["BusinessFlag"].ToString();

            }
            string sql = "";
            string str_sql = "";
            ParameterList pl = new ParameterList();
            // One ParameterList carries the header, old-row and new-row parameters for the whole
            // batch. Text fields are bound as VarChar, with null mapped to "".
            pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo ?? "");
            pl.addParameter("@InOutOpDate", SqlDbType.VarChar, 50, InOutOpDate ?? "");
            pl.addParameter("@UpdateDate", SqlDbType.VarChar, 50, UpdateDate ?? "");
            pl.addParameter("@Remark", SqlDbType.VarChar, 4000, Remark ?? "");
            pl.addParameter("@IsFactor", SqlDbType.VarChar, 50, IsFactor ?? "");
            pl.addParameter("@AllotType", SqlDbType.VarChar, 50, AllotType ?? "");
            pl.addParameter("@MoveBillID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@MoveOutStoreHouseID", SqlDbType.BigInt, 8, MoveOutStoreHouseID);
            pl.addParameter("@MoveInStoreHouseID", SqlDbType.BigInt, 8, MoveInStoreHouseID);
            pl.addParameter("@InOutUserID", SqlDbType.BigInt, 8, InOutUserID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            // For 9008, this bill takes the move-out store as StoreHouseID and the move-in store
            // as InStoreHouseID, and the RefID partner gets the two swapped. BillNo is written
            // only on this bill. Only this branch and the 9009 branch declare @ID2, which the
            // detail statements appended later also use.
            if (BusinessFlag == "9008")
            {
                str_sql = "UPDATE SH_StoreHouseBill SET BillNo=@BillNo,StoreHouseID=@MoveOutStoreHouseID,InStoreHouseID=@MoveInStoreHouseID," +
                 " InOutOpdate=@InOutOpDate,InOutUserID=@InOutUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,Remark=@Remark,IsFactor=@IsFactor,AllotType=@AllotType WHERE ID=@MoveBillID \r\n";
                // @ID2 is declared and filled from RefID before the partner update. Because this
                // header text is placed ahead of the detail SQL, the later DELETE and INSERT
                // statements can refer to it.
                str_sql = str_sql + " declare @ID2 bigint \r\n";
                str_sql = str_sql + " SELECT  @ID2=RefID FROM SH_StoreHouseBill WHERE ID=@MoveBillID \r\n";
                str_sql = str_sql + " UPDATE SH_StoreHouseBill SET StoreHouseID=@MoveInStoreHouseID,InStoreHouseID=@MoveOutStoreHouseID,InOutOpdate=@InOutOpDate,InOutUserID=@InOutUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,Remark=@Remark,IsFactor=@IsFactor,AllotType=@AllotType WHERE ID=@ID2 \r\n";
            }
            else if (BusinessFlag == "9009")
            {
                // Mirror of the 9008 branch. This bill stores the move-in store in StoreHouseID,
                // and the partner stores the move-out store there.
                str_sql = "UPDATE SH_StoreHouseBill SET BillNo=@BillNo,StoreHouseID=@MoveInStoreHouseID,InStoreHouseID=@MoveOutStoreHouseID," +
                 " InOutOpdate=@InOutOpDate,InOutUserID=@InOutUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,Remark=@Remark,IsFactor=@IsFactor,AllotType=@AllotType WHERE ID=@MoveBillID \r\n";
                str_sql = str_sql + " declare @ID2 bigint \r\n";
                str_sql = str_sql + " SELECT  @ID2=RefID FROM SH_StoreHouseBill WHERE ID=@MoveBillID \r\n";
                str_sql = str_sql + " UPDATE SH_StoreHouseBill SET StoreHouseID=@MoveOutStoreHouseID,InStoreHouseID=@MoveInStoreHouseID,InOutOpdate=@InOutOpDate,InOutUserID=@InOutUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,Remark=@Remark,IsFactor=@IsFactor,AllotType=@AllotType WHERE ID=@ID2 \r\n";
            }



            // These variables have batch scope and are shared by every detail line. @MaterialID
            // and @TaxRate are reassigned per line, and @count holds the balance-row lookup.
            sql = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\ndeclare @TaxRate varchar(20) \r\ndeclare @leftBalance money \r\n";
            sql = sql + " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=@MoveBillID";
            // Both bills lose all their detail rows inside the batch and are rebuilt from
            // BillDetails below. A null BillDetails therefore leaves both bills with no details.
            sql += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=@ID2 ";
            // The old detail rows are read now, before the batch deletes them, so the freeze
            // releases below use the amounts stored before this edit.
            selectbill = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=@ID";
            selectParams = new ParameterList();
            selectParams.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            selectbilldt = new DataTable();
            COSystemLib.DataSource.Query(selectbill, selectParams, selectbilldt);
            // Each old line subtracts its Amount from FreezeAmount for its material and batch. Old
            // lines number their batch parameters from 0 (@OldBatchNo0, ...).
            for (int i = 0; i <= selectbilldt.Rows.Count - 1; i++)
            {
                string BatchNo = selectbilldt.Rows[i]["BatchNo"].ToString();
                pl.addParameter("@OldBatchNo" + i, SqlDbType.VarChar, 4000, BatchNo);
                if (BusinessFlag == "9008")
                {
                    // A 9008 bill records the move-out store in StoreHouseID and a 9009 bill
                    // records it in InStoreHouseID (held in MaterialID), so both branches release
                    // freeze from the old move-out store. The new freeze below goes to the new
                    // @MoveOutStoreHouseID. Example: an old line of 10 and a new line of 12 for
                    // the same material, store and batch net FreezeAmount +2.
                    sql = sql + " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + selectbilldt.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" + selectbilldt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo=@OldBatchNo" + i;
                }
                else if (BusinessFlag == "9009")
                {
                    sql = sql + " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + selectbilldt.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" + selectbilldt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=" + MaterialID + " AND BatchNo=@OldBatchNo" + i;
                }
            }
            #endregion

            #region 插入新的记录
            // With a null BillDetails the inserts are skipped, but the deletes and freeze releases
            // above still run.
            if (BillDetails != null)
			{
                int row = 0;
                foreach (string bd in BillDetails)
                {
                    row = row + 1;
                    // Each entry needs at least 12 '&'-separated fields, because indexes 10 and 11
                    // are read unconditionally. A shorter entry throws IndexOutOfRangeException
                    // before any SQL is executed.
                    string MaterialDetailID = bd.Split('&')[0];
                    string MaterialCode = bd.Split('&')[1];
                    string BatchNo = bd.Split('&')[2];
                    string Price = bd.Split('&')[3];
                    string Amount = bd.Split('&')[4];
                    string Balance = bd.Split('&')[5];
                    string DetailRemark = bd.Split('&')[6];
                    string Card = bd.Split('&')[7];
                    string NoTaxAmount = "0";
                    string NoTaxPrice = "0";
                    if (bd.Split('&').Length > 8)
                    {
                        NoTaxAmount = bd.Split('&')[8];
                        NoTaxPrice = bd.Split('&')[9];
                    }
                    decimal OutHouseStockLeft = PublicFuction.CNullToDec(bd.Split('&')[10]);
                    decimal InHouseStockLeft = PublicFuction.CNullToDec(bd.Split('&')[11]);
                    //获取无税单价    出库部分，按照名称规格型号 + 单价 匹配
                    NoTaxPrice = GetResidueNoTaxAmount(MaterialDetailID, Card, Amount, NoTaxPrice);
                    // Values inlined as bare SQL literals are normalized with ToSqlDecimal. Text
                    // fields instead become parameters suffixed with the 1-based row
                    // (@MaterialCode1, @BatchNo1, ...), so each line keeps its own values within
                    // the single batch.
                    Price = ToSqlDecimal(Price);
                    Amount = ToSqlDecimal(Amount);
                    Balance = ToSqlDecimal(Balance);
                    NoTaxAmount = ToSqlDecimal(NoTaxAmount);
                    NoTaxPrice = ToSqlDecimal(NoTaxPrice);
                    pl.addParameter("@MaterialCode" + row, SqlDbType.VarChar, 4000, MaterialCode);
                    pl.addParameter("@BatchNo" + row, SqlDbType.VarChar, 4000, BatchNo);
                    pl.addParameter("@DetailRemark" + row, SqlDbType.VarChar, 4000, DetailRemark);
                    pl.addParameter("@Card" + row, SqlDbType.VarChar, 4000, Card);
                    // @MaterialID is cleared first, so a code that matches no material leaves it
                    // NULL instead of the previous line's material.
                    sql = sql + " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode=@MaterialCode" + row;
                    // If a balance row exists for the material, move-out store and batch, the new
                    // Amount is added to FreezeAmount and UpdateDate is set to the current time as
                    // text. Otherwise a row is inserted with Amount and Balance 0, the line's
                    // Price, and FreezeAmount equal to Amount. With @MaterialID NULL the equality
                    // never matches, so the insert branch is taken.
                    sql = sql + " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=@MoveOutStoreHouseID AND BatchNo=@BatchNo" + row + " IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+(" + Amount + ") ,UpdateUserID=@UpdateUserID,UpdateDate='" + System.DateTime.Now.ToString() + "' WHERE MaterialID=@MaterialID AND StoreHouseID=@MoveOutStoreHouseID AND BatchNo=@BatchNo" + row + " ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID,FreezeAmount) VALUES(@MaterialID,@BatchNo" + row + ",@MoveOutStoreHouseID,0," + Price + ",0,@UpdateUserID," + Amount + ") \r\n";
                    // @TaxRate is not cleared between lines. When Card names no detail row, the
                    // line keeps the previous line's rate, or NULL on the first line.
                    sql = sql + " SELECT TOP 1 @TaxRate=a.TaxRate FROM Sh_StoreHouseBillDetail a  WHERE ID=@Card" + row;

                    // Each line is inserted twice with identical values, once into this bill and
                    // once into the partner @ID2, with OrderID set to the row number and
                    // fromDetialId set to Card. The trailing UPDATE then sets fromDetialId to 0 on
                    // whichever of the two bills has BusinessFlag 9009. It repeats for every line,
                    // and each repeat gives the same result.
                    sql = sql + "     INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialId,NoTaxAmount,NoTaxPrice,TaxRate,OutHouseStockLeft,InHouseStockLeft) \r\n     " +
                     "Values(@MoveBillID," + row + ",@MaterialID,@BatchNo" + row + "," + Price + "," + Amount + "," + Balance + ",@UpdateUserID,@DetailRemark" + row + ",@Card" + row + "," + NoTaxAmount + "," + NoTaxPrice + ",@TaxRate," + OutHouseStockLeft + "," + InHouseStockLeft + ")\r\n" +
                    "      INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialId,NoTaxAmount,NoTaxPrice,TaxRate,OutHouseStockLeft,InHouseStockLeft)\r\n" +
                    "     Values(@ID2," + row + ",@MaterialID,@BatchNo" + row + "," + Price + "," + Amount + "," + Balance + ",@UpdateUserID,@DetailRemark" + row + ",@Card" + row + "," + NoTaxAmount + "," + NoTaxPrice + ",@TaxRate," + OutHouseStockLeft + "," + InHouseStockLeft + ") \r\n" +
                    " Update Sh_StoreHouseBillDetail set fromDetialId =0 --更新调拨入库的FromDetialID为 0  \r\n" +
                 " where StoreHouseBillID IN ( select ID from SH_StoreHouseBill where (ID=@MoveBillID or ID =@ID2) and BusinessFlag='9009') \r\n";
                }
            }
            #endregion
            // The header updates come first, so @ID2 is declared and set before the detail
            // statements use it.
            str_sql += sql;
            // With XACT_ABORT ON, a run-time error in any statement rolls back the whole
            // transaction. The header, balance and detail changes therefore apply together or not
            // at all.
            str_sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + str_sql + " \r\nCOMMIT TRANSACTION";
            ReturnCode returncode =
                COSystemLib.DataSource.Execute(str_sql, pl);
            return returncode.Code;
        }
    }
}
