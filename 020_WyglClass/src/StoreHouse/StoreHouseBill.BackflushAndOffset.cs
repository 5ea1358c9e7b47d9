/*
 * Reads and changes stock-bill rows in the database for the StoreHouseBill class. The methods
 * cover status checks (month-end flag, unchecked count, backflush or red-offset links, asset
 * counts), stored-procedure wrappers for backflush, red offset and their reversals, and direct SQL
 * edits. Each wrapper binds its string arguments into a ParameterList, runs the procedure through
 * COSystemLib.DataSource.RunProc, and turns known negative codes into Chinese Summary texts.
 * Caller-supplied id lists go through ToIdList before reaching an IN clause. AdjustMaterial and
 * RejectMove each build one T-SQL batch in a loop and run it once inside a transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using WyglClass.Employee;
using WyglClass.PropertyManage;
namespace WyglClass.StoreHouse
{
    #region 仓储出入库 领用等

    /// <summary>
    /// 入出库单/领用申请单/采购订单
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 是否已经月结
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public bool IsSettlement(string BillID)
        {
            // Reads only the IsSettlement column of the bill whose ID matches. NOLOCK lets the
            // read proceed without taking shared locks.
            string strSql = "SELECT IsSettlement FROM SH_StoreHouseBill   with (nolock) WHERE ID=@ID \r\n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillID));
            DataTable dataTable = new DataTable();
            COSystemLib.DataSource.Query(strSql, parameters, dataTable);
            // The result is true only when the stored value's text is "1" or "2". Any other value,
            // a DBNull (whose ToString is empty), or no matching row gives false.
            if (dataTable.Rows.Count > 0)
            { if (dataTable.Rows[0]["IsSettlement"].ToString() == "1" || dataTable.Rows[0]["IsSettlement"].ToString() == "2")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 选中单据未审核的数目
        /// </summary>
        /// <param name="BillIDs"></param>
        /// <returns></returns>
        public string BillsUncheckCount(string BillIDs)
        {
           
           // ToIdList reduces the caller's list to parsed integers. For example, "3,'7',x" becomes
           // "3,7". When nothing parses it yields NULL, and ID in (NULL) matches no row, so the
           // count is 0. Rows whose IsCheck is NULL are not counted, because a comparison with
           // NULL is never true in the WHERE clause.
           string strSql = string.Format("SELECT Count(1) FROM SH_StoreHouseBill with (nolock) WHERE ID in ({0}) and IsCheck<>'1'", ToIdList(BillIDs));
            DataTable dataTable = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                // COUNT always returns one row, so the count comes back here as text, for example
                // "2".
                return dataTable.Rows[0][0].ToString();
            }
            return "0";
        }
        public DataTable GetDepartment(string userId)
        {
            // Uses a left join, so a user without a department still gives one row with null
            // department columns. AncestorName is returned under the alias departmentName. An
            // unknown userId returns an empty table.
            string sqlStr = "select a.departmentId,b.AncestorName departmentName from system_users a   with (nolock)   \n" +
                           "left join system_Department b   with (nolock) on a.departmentID=b.departmentID \n" +
                           "where a.userId=@userId";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@userId", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(userId));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, parameters, dt);
            return dt;
        }

        #region 回冲
        public ReturnCode Backflush(string billId, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string saveStr, string opUserId, string open)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            parameters.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            parameters.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            parameters.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 255, remark);
            parameters.addParameter("@DetailInfo", SqlDbType.VarChar, 4000, saveStr);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            parameters.addParameter("@Open", SqlDbType.VarChar, 100, open);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_Backflush", parameters);
            // Each code is tested by its own if, and at most one can match. A code not listed here
            // keeps the Summary that RunProc produced. Codes -9001 and -9004 give the same
            // message.
            if (returnCode.Code == -9000) returnCode.Summary = "入库单不存在";
            if (returnCode.Code == -9001) returnCode.Summary = "不是估价入库不能回冲";
            if (returnCode.Code == -9002) returnCode.Summary = "入库单未审核，不能回冲";
            if (returnCode.Code == -9003) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9008) returnCode.Summary = "上月未月结";
            if (returnCode.Code == -9004) returnCode.Summary = "不是估价入库不能回冲";
            if (returnCode.Code == -9005) returnCode.Summary = "当月入库的不能回冲";
            if (returnCode.Code == -9006) returnCode.Summary = "该批次没有月结，不能回冲";
            if (returnCode.Code == -9007) returnCode.Summary = "存在使用批次出库，不能回冲";
            return returnCode;
        }
        /// <summary>
        /// This overload sends only the bill id and the operator. It maps -9001 to the message that
        /// the four-argument overload uses for -9000, so the same text comes from different codes
        /// depending on the overload.
        /// </summary>
        public ReturnCode UnBackflush(string billId, string opUserId)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_UnBackflush", parameters);
            if (returnCode.Code == -9001) returnCode.Summary = "蓝字回冲入库已有被出库，不能撤消回冲";
            return returnCode;
        }
        public ReturnCode UnBackflush(string billId, string detailId, string opUserId, string open)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@DetailID", SqlDbType.BigInt, 8, detailId);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            // This overload always sends @OpType as the constant 3. The two-argument overload
            // sends no @OpType.
            parameters.addParameter("@OpType", SqlDbType.BigInt, 8, 3);
            parameters.addParameter("@Open", SqlDbType.VarChar, 100, open);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_UnBackflush", parameters);
            if (returnCode.Code == -9000) returnCode.Summary = "蓝字回冲入库已有被出库，不能撤消回冲";
            if (returnCode.Code == -9100) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9200) returnCode.Summary = "上月未月结";
            return returnCode;
        }
        public DataTable QueryBackflushDetail(string billId)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@queryType", SqlDbType.SmallInt, 8, 2);
            DataTable dt = new DataTable();
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_GetBackflushDetail", parameters, dt);
            return dt;
        }
        public DataTable QueryBackflush(string billId)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@queryType", SqlDbType.SmallInt, 8, 1);
            DataTable dt = new DataTable();
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_GetBackflushDetail", parameters, dt);
            return dt;
        }

        #endregion

        #region 单据红冲
        /// <summary>
        /// 单据红冲
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode InBillOffset(string billId, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string opUserId)
        {
            // This overload sends no @DetailInfo and caps @Remark at 255. The eight-argument
            // overload calls the same SH_InBillOffset with a detail string of up to 8000 and a
            // remark of up to 800.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, billId);
            parameters.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            parameters.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            parameters.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            parameters.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 255, remark);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserId);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_InBillOffset", parameters);
            // The codes are the same as in the eight-argument overload, but the wording differs.
            // Only this overload maps -9510.
            if (returnCode.Code == -9100) returnCode.Summary = "入（出）库单不存在";
            if (returnCode.Code == -9200) returnCode.Summary = "入（出）库单未审核，不能回冲";
            if (returnCode.Code == -9300) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9400) returnCode.Summary = "上月未月结";
            if (returnCode.Code == -9500) returnCode.Summary = "入（出）库单已经红冲，不能重复红冲";
            if (returnCode.Code == -9510) returnCode.Summary = "入（出）库单已经红冲或回冲，不能再次红冲";
            if (returnCode.Code == -9600) returnCode.Summary = "该入库的物资存在出库，不能红冲";
            if (returnCode.Code == -9700) returnCode.Summary = "该批次没有月结，不能回冲";
            return returnCode;
        }
        /// <summary>
        /// 入库单红冲
        /// </summary>
        /// <param name="inBillID"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="detailInfo"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode InBillOffset(string inBillID, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string detailInfo, string opUserID)
        {
            // Adds @DetailInfo to the call. The wider Remark and DetailInfo sizes apply only to
            // this overload.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@InBillID", SqlDbType.BigInt, 8, inBillID);
            parameters.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            parameters.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            parameters.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            parameters.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 800, remark);
            parameters.addParameter("@DetailInfo", SqlDbType.VarChar, 8000, detailInfo);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_InBillOffset", parameters);
            if (returnCode.Code == -9100) returnCode.Summary = "入库单不存在";
            if (returnCode.Code == -9200) returnCode.Summary = "入库单未审核";
            if (returnCode.Code == -9300) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9400) returnCode.Summary = "上月未月结";
            if (returnCode.Code == -9500) returnCode.Summary = "已经存在红冲或回冲，不能红冲";
            if (returnCode.Code == -9600) returnCode.Summary = "该入库的物资存在出库，不能红冲";
            if (returnCode.Code == -9700) returnCode.Summary = "该批次没有月结，不能红冲";
            return returnCode;
        }
        /// <summary>
        /// 出库单红冲
        /// </summary>
        /// <param name="inBillID"></param>
        /// <param name="inOutUserID"></param>
        /// <param name="inOutOpDate"></param>
        /// <param name="invoiceNo"></param>
        /// <param name="manuBillNo"></param>
        /// <param name="remark"></param>
        /// <param name="detailInfo"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode OutBillOffset(string inBillID, string inOutUserID, string inOutOpDate, string invoiceNo, string manuBillNo, string remark, string detailInfo, string opUserID)
        {
            ParameterList parameters = new ParameterList();
            // The first argument, although named inBillID, is bound to @OutBillID for
            // SH_OutBillOffset.
            parameters.addParameter("@OutBillID", SqlDbType.BigInt, 8, inBillID);
            parameters.addParameter("@InOutUserID", SqlDbType.BigInt, 8, inOutUserID);
            parameters.addParameter("@InOutOpDate", SqlDbType.DateTime, 8, inOutOpDate);
            parameters.addParameter("@InvoiceNo", SqlDbType.VarChar, 100, invoiceNo);
            parameters.addParameter("@ManuBillNo", SqlDbType.VarChar, 100, manuBillNo);
            parameters.addParameter("@Remark", SqlDbType.VarChar, 800, remark);
            parameters.addParameter("@DetailInfo", SqlDbType.VarChar, 8000, detailInfo);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_OutBillOffset", parameters);
            if (returnCode.Code == -9100) returnCode.Summary = "出库单不存在";
            if (returnCode.Code == -9200) returnCode.Summary = "出库单未审核，不能红冲";
            if (returnCode.Code == -9300) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9400) returnCode.Summary = "上月未月结";
            if (returnCode.Code == -9500) returnCode.Summary = "出库单已经红冲，不能重复红冲";
            if (returnCode.Code == -9510) returnCode.Summary = "出库单已经红冲或回冲，不能再次红冲";
            if (returnCode.Code == -9600) returnCode.Summary = "不是出库单";
            if (returnCode.Code == -9700) returnCode.Summary = "该批次没有月结，不能红冲";
            // Code -9500 is tested a second time, and this later assignment overwrites the earlier
            // one. A -9500 result therefore ends with this message.
            if (returnCode.Code == -9500) returnCode.Summary = "已经存在红冲或回冲";
            return returnCode;
        }
        /// <summary>
        /// 入库单反红冲
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode InBillUnOffset(string detailId, string opUserId)
        {
            // Takes a detail id, not a bill id, and passes it to SH_InBillUnOffset. Code -9110 is
            // mapped only in this reversal.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@DetailId", SqlDbType.BigInt, 8, detailId);
            parameters.addParameter("@OpUserId", SqlDbType.BigInt, 8, opUserId);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_InBillUnOffset", parameters);
            if (returnCode.Code == -9100) returnCode.Summary = "红字入库单不存在";
            if (returnCode.Code == -9110) returnCode.Summary = "红冲后，存在单到回冲，不能撤消红冲";
            if (returnCode.Code == -9200) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9300) returnCode.Summary = "上月未月结";
            return returnCode;
        }
        /// <summary>
        /// 出库单反红冲
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="opUserId"></param>
        /// <returns></returns>
        public ReturnCode OutBillUnOffset(string detailId, string opUserId)
        {
            // Mirrors InBillUnOffset for outbound bills. Code -9400 is mapped only here.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@DetailId", SqlDbType.BigInt, 8, detailId);
            parameters.addParameter("@OpUserId", SqlDbType.BigInt, 8, opUserId);
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_OutBillUnOffset", parameters);
            if (returnCode.Code == -9100) returnCode.Summary = "红字出库单不存在";
            if (returnCode.Code == -9200) returnCode.Summary = "该月已月结";
            if (returnCode.Code == -9300) returnCode.Summary = "上月未月结";
            if (returnCode.Code == -9400) returnCode.Summary = "入库的数量不够，不能撤消红冲";
            return returnCode;
        }

        #endregion

        /// <summary>
        /// 判断某个单据是否回冲，红冲过
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public bool IsBackflushOrRedOffset(string billId)
        {
            // A self-join that counts detail rows (a2) whose BackflushDetailId points at any
            // detail (a) of the listed bills. For example, bill 5 has detail 10, and another
            // detail carries BackflushDetailId 10: the count is 1 and the result is true.
            string sqlStr = "select COUNT(1) from SH_StoreHouseBillDetail a  with (nolock) ,SH_StoreHouseBillDetail a2   with (nolock) \r\n" +
                           "where a.ID=a2.BackflushDetailId and a.StoreHouseBillID in(" + ToIdList(billId) + ") \r\n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, null, dt);
            // COUNT always yields one row, so Rows[0] is present. Any count above zero means at
            // least one linked row exists.
            return PublicFuction.CNullToInt(dt.Rows[0][0])>0;
        }
        public bool IsExistAssets(string billId)
        {
            // The batch first reads a comma-separated category list from System_ParamValue into
            // @strAssets. It then returns two result sets. The first is the integer total Amount
            // of the bill's details in those categories, or 0 when there are none. The second is
            // the count of non-deleted SH_Assets rows of the bill with an empty assetsCode in the
            // same categories. billId is passed through CNullToInt before it is written into the
            // text.
            string sqlStr = @"DECLARE @strAssets VARCHAR(50)
                            SELECT @strAssets = ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID = '11'
                            SELECT isnull(CONVERT(int,sum(Amount)),0) FROM SH_StoreHouseBillDetail A WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBill B WITH(NOLOCK) ON A.StoreHouseBillID = B.ID
                            WHERE b.ID = " + PublicFuction.CNullToInt(billId) + @" 
                            AND A.MaterialCategory IN(Select F1 AS AssetsCategoryID From f_splitstr(@strAssets, ','))
                            SELECT COUNT(*) FROM dbo.SH_Assets sa LEFT JOIN dbo.SH_StoreHouseBillDetail sshd ON sa.BillDetailID=sshd.ID WHERE isnull(sa.isdeleted,0)= 0 and isnull(sa.assetsCode,'')= '' AND sa.StoreHouseBillID = " + PublicFuction.CNullToInt(billId) + @" AND sshd.MaterialCategory IN(Select F1 AS AssetsCategoryID From f_splitstr(@strAssets, ','))";
            DataSet dt = new DataSet();
            COSystemLib.DataSource.Query(sqlStr, dt);
            // Returns false only when the two numbers are equal. For example, Amount total 3 and 3
            // asset rows without a code gives false; total 3 and 1 row gives true.
            if (dt != null && int.Parse(dt.Tables[0].Rows[0][0].ToString()) == int.Parse(dt.Tables[1].Rows[0][0].ToString()))
            {
                return false;
            }
            return true;
        }
        public DataTable ApplyStoreHouseBillPrintQuery(string condition)
        {
            Hashtable htCondition = new Hashtable();
            // The condition string is split into pairs by the character with code 167 and into key
            // and value by '='. Only the BillIDs key is used; a Hashtable returns null for a
            // missing key.
            htCondition = new ApplyBuyBill().StringToHashTable(condition, Convert.ToChar(167), '=', true);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(htCondition["BillIDs"]));
            DataTable dt = new DataTable();
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_ApplyStoreHouseBillPrintQuery", parameters, dt);
            return dt;
        }
        public DataTable OutStoreHouseBillPrintQuery(string condition)
        {
            Hashtable htCondition = new Hashtable();
            // Same parsing as ApplyStoreHouseBillPrintQuery, but it calls the outbound print
            // procedure.
            htCondition = new ApplyBuyBill().StringToHashTable(condition, Convert.ToChar(167), '=', true);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(htCondition["BillIDs"]));
            DataTable dt = new DataTable();
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SH_OutStoreHouseBillPrintQuery", parameters, dt);
            return dt;
        }
        public int CanEdit(string ID, string BillNo)
        {
            // Returns 0 when any detail row of another bill (StoreHouseBillID differs from ID) has
            // this batch number, otherwise 1. The parameter named BillNo is compared against
            // BatchNo. For example, ID 8 with batch "B1" gives 0 if bill 9 has a detail in batch
            // "B1".
            string sqlStr = "SELECT 1 FROM SH_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID <>@ID and BatchNo=@BatchNo \r\n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ID));
            parameters.addParameter("@BatchNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BillNo));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, parameters, dt);
            if (dt.Rows.Count > 0)
            {
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Return values: -9100 when the bill already has backflush or red-offset links; -9101 when
        /// the batch number appears on a detail of a bill whose BusinessFlag is '9008'. Otherwise
        /// it returns a count taken from the log rows the batch produces, or the query's Code.
        /// </summary>
        public int AdjustMaterial(string ID, string BillNo, string InOutOpDate, string Flag, string StoreHouseID,
                                   string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID,
                                   string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string InvoiceNo, string ManuBillNo)
        {
            // Runs before anything else, so a linked bill is rejected before any detail is read or
            // changed.
            if (IsBackflushOrRedOffset(ID))
            {
                return -9100;
            }
            string sqlStr2 = "select * from SH_StoreHouseBillDetail a   with (nolock) \r\n left join SH_StoreHouseBill b   with (nolock) on a.StoreHouseBillID=b.ID   ";
            // IN with the single parameter @BillNo acts as an equality test on one batch number.
            sqlStr2 += "where a.BatchNo in(@BillNo) and b.BusinessFlag='9008' \r\n";
            ParameterList parameters2 = new ParameterList();
            parameters2.addParameter("@BillNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BillNo));
            DataTable dt2 = new DataTable();
            COSystemLib.DataSource.Query(sqlStr2, parameters2, dt2);
            if (dt2.Rows.Count > 0)
            {
                return -9101;
            }
            string sqlStr = "";
            string sqlStr1 = "";
            // Starts the batch with its variables and the temp table #tempMaterialLog. Each detail
            // found below appends statements that insert one row into this table with Code 1, -1
            // or 0.
            sqlStr1 = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @scount int \r\ndeclare @count int \r\n create table #tempMaterialLog(      OldMC varchar(50)\t,      NewMC varchar(50)\t,      Code int)\t ";
            string filename = "";
            ParameterList logParameters = new ParameterList();
            // One shared ParameterList serves the whole batch. Per-detail parameters get the
            // suffix n so that names such as @OldMC1 and @OldMC2 do not collide.
            logParameters.addParameter("@BillNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BillNo));
            logParameters.addParameter("@StoreHouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(StoreHouseID));
            int n = 0;
            if (BillDetails != null)
            {
                foreach (string bd in BillDetails)
                {
                    // Each entry is '&'-separated: field 0 is the detail id, field 1 is the new
                    // material code, and field 2 is the batch number. Field 5 is also read, so
                    // every entry needs at least six fields, or the indexer throws.
                    string id = bd.Split('&')[0];
                    string materialid = bd.Split('&')[1];
                    string BatchNo = bd.Split('&')[2];
                    string reviewdate = bd.Split('&')[4];
                    string isGet = bd.Split('&')[5];
                    string sqlStrDetail = "SELECT a.*,b.MaterialCode,b.MaterialName FROM SH_StoreHouseBillDetail a   with (nolock) \r\n left join Sh_Material b   with (nolock) on a.MaterialID=b.ID \r\n";
                    sqlStrDetail += " WHERE a.ID =@ID \r\n";
                    ParameterList detailParameters = new ParameterList();
                    detailParameters.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(id));
                    DataTable dts = new DataTable();
                    COSystemLib.DataSource.Query(sqlStrDetail, detailParameters, dts);
                    // A detail id with no row is skipped. It adds no log row and does not advance
                    // n.
                    if (dts.Rows.Count > 0)
                    {
                        n++;
                        string suffix = n.ToString();
                        logParameters.addParameter("@MaterialCode" + suffix, SqlDbType.VarChar, 100, materialid.Trim());
                        logParameters.addParameter("@OldMC" + suffix, SqlDbType.VarChar, 100, dts.Rows[0]["MaterialCode"].ToString());
                        logParameters.addParameter("@BatchNo" + suffix, SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BatchNo));
                        logParameters.addParameter("@DetailID" + suffix, SqlDbType.VarChar, 50, PublicFuction.CNullToStr(id));
                        // The old MaterialID is written directly into the SQL text in the
                        // statements appended below.
                        string materialId_Old = dts.Rows[0]["MaterialID"].ToString();
                        string amount_Old = dts.Rows[0]["Amount"].ToString();
                        string price_Old = dts.Rows[0]["Price"].ToString();
                        string balance_Old = dts.Rows[0]["Balance"].ToString();
                        // Both codes are trimmed before comparing, so " A01" and "A01" count as
                        // the same material.
                        if (dts.Rows[0]["MaterialCode"].ToString().Trim() != materialid.Trim())
                        {
                            // In SQL, @MaterialID is first reset to NULL, so a code with no match
                            // leaves NULL instead of the previous detail's id. Next, @count counts
                            // other details of the same bill that use the old or the new material.
                            // If any exist, a -1 row is logged and nothing changes. Otherwise the
                            // detail rows and the SH_MaterialBalance rows for this batch and old
                            // material move to the new id, and a 1 row is logged.
                            sqlStr1 = sqlStr1 +
                       " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode=@MaterialCode" + suffix + " " +
                       " SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo=@BillNo" +
                       " SELECT @count=COUNT(*) FROM SH_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=@BillID AND (MaterialID='" + materialId_Old + "' OR MaterialID=@MaterialID) AND ID<>@DetailID" + suffix +
                       " IF @count>0 insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT @OldMC" + suffix + " as OldMC,@MaterialCode" + suffix + " as NewMC, -1 AS code " +
                       "ELSE" +
                       "  BEGIN" +
                       "       UPDATE SH_StoreHouseBillDetail SET MaterialID=@MaterialID" +
                       "       WHERE BatchNo=@BatchNo" + suffix + " AND MaterialID=" + materialId_Old +
                       "     UPDATE SH_MaterialBalance SET MaterialID=@MaterialID" +
                       "         WHERE MaterialID=" + materialId_Old + " AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo" + suffix +
                       "     insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT @OldMC" + suffix + " as OldMC,@MaterialCode" + suffix + " as NewMC,1 AS code " +
                       " END ";
                        }
                        else
                        {
                            // The code is unchanged, so only a Code 0 log row is written and no
                            // update runs.
                            sqlStr1 = sqlStr1 +
                           "  insert into #tempMaterialLog(OldMC,NewMC,Code) SELECT @OldMC" + suffix + " as OldMC,@MaterialCode" + suffix + " as NewMC,0 AS code ";//相同物资
                        }
                    }
                }
            }
            sqlStr += sqlStr1;
            // XACT_ABORT ON makes a runtime error roll back every appended update together. The
            // final select returns the log rows into dtLog, and the temp table is dropped before
            // the commit.
            sqlStr = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" +
                             sqlStr + " select * from #tempMaterialLog \r\n" +
                             " drop table #tempMaterialLog COMMIT TRANSACTION";
            int ok = 0;
            int F_OK = 0;
            int NO_EXIST = 0;
            DataTable dtLog = new DataTable();
            // ok starts as the Code from the ReturnCode of Query. It is replaced below only when
            // log rows report changes or conflicts.
            ok = COSystemLib.DataSource.Query(sqlStr, logParameters, dtLog).Code;
            if (dtLog.Rows.Count > 0)
            {
                for (int i = 0; i < dtLog.Rows.Count; i++)
                {
                    if (dtLog.Rows[i]["Code"].ToString() == "1")
                    {
                        // Each changed material adds one "old code to new code" fragment to the
                        // operation-log text.
                        filename += " 物资编号:[" + dtLog.Rows[i]["OldMC"].ToString() + "]修改为[" + dtLog.Rows[i]["NewMC"].ToString() + "]；";
                        F_OK++;
                    }
                    else if (dtLog.Rows[i]["Code"].ToString() == "-1")
                    {
                        NO_EXIST++;
                    }
                }
            }
            // Changed rows take precedence over conflicts. For example, 2 changed and 1 conflict
            // give 2; 0 changed and 1 conflict give 1; with neither, ok keeps the query Code.
            if (NO_EXIST > 0)
                ok = NO_EXIST;
            if (F_OK > 0)
                ok = F_OK;
            if (ok > 0)
            {
                // filename is non-empty only when at least one Code 1 row exists. The log entry is
                // therefore written only after an actual material change.
                if (!filename.ToString().Equals(""))
                {
                    filename = "仓储管理入库单物资变更操作：入库单据号:[" + BillNo + "]," + filename;
                    SystemOperationLog ff = new SystemOperationLog();
                    ff.add(filename, null);
                }
            }
            return ok;
        }

        /// <summary>
        /// Performs no update. It returns the UserID of the first System_Users row with this
        /// UserName, or 0 when there is none.
        /// </summary>
        public long UpdateDrawUserID(string UserName)
        {
            long lUserID = 0;
            DataTable dtTemp = new DataTable();
            string sqlStr = "select * from  System_Users   with (nolock) where UserName=@UserName";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(UserName));
            COSystemLib.DataSource.Query(sqlStr, parameters, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                lUserID = PublicFuction.CNullToInt64(dtTemp.Rows[0]["UserID"]);
            }
            return lUserID;
        }
        public bool CheckDrawUserName(string UserName, long UserID)
        {
            bool bl = false;
            DataTable dtTemp = new DataTable();
            // Returns true only when one row matches both the numeric UserID and the UserName.
            // UserID is a long, so its concatenation adds only digits to the text.
            string sqlStr = "select * from  System_Users  with (nolock)  where UserID=" + UserID + " and UserName=@UserName";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(UserName));
            COSystemLib.DataSource.Query(sqlStr, parameters, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                bl = true;
            }
            return bl;
        }
        /// <summary>
        /// CID is a comma-separated list of bill ids. Eligible bills append statements to one
        /// batch. The result is the number of bills queued (k); if none were queued, it is the last
        /// failure code m (-1 to -4), or 0. If any bill has a backflush, -5 is returned at once and
        /// the batch is never run, even for bills queued earlier.
        /// </summary>
        public int RejectMove(string CID)
        {
            string sQLStr = " declare @storehouseid bigint \r\n declare @instorehouseid bigint \r\n declare @flag varchar(20) \r\n declare @refid bigint \r\n declare @lastrefid bigint \r\n set @lastrefid=0 \r\n";
            string sqlStr = "";
            string storehouseid = "";
            string instorehouseid = "";
            string reviewdate = "";
            int k = 0;
            int m = 0;
            string currstate = "0";
            ParameterList batchParameters = new ParameterList();
            int p = 0;
            // The batch opens with a count of the listed bills. That result set only lands in dt.
            sQLStr += " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + ToIdList(CID) + ") \n";
            foreach (string li in CID.Split(','))
            {
                long billId;
                // Parts that are not integers are skipped, so " 12" is used and "x" is ignored.
                if (!long.TryParse(li.Trim(), out billId))
                {
                    continue;
                }
                string id = billId.ToString();
                sqlStr = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id;
                DataTable dtCommon = new DataTable();
                COSystemLib.DataSource.Query(sqlStr, null, dtCommon);
                if (dtCommon.Rows.Count > 0)
                {
                    storehouseid = dtCommon.Rows[0]["StoreHouseID"].ToString();
                    instorehouseid = dtCommon.Rows[0]["InStoreHouseID"].ToString();
                    reviewdate = dtCommon.Rows[0]["InOutOpDate"].ToString();
                    currstate = dtCommon.Rows[0]["IsCheck"].ToString();
                }

                //月结
                if (MonthClosing.IsThisMonthClosing(reviewdate, storehouseid, storehouseid))
                {
                    m = -1;
                }
                else if (!MonthClosing.IsLastMonthClosing(reviewdate, storehouseid, storehouseid))
                {
                    m = -2;
                }
                else if (IsOutFromMoveBill(id))
                {
                    m = -3;
                }
                else if (currstate == "1")
                {
                    m = -4;
                }
                else//反审核
                {
                    // This check runs only for bills that passed every earlier check.
                    if (IsExistsBackFlush(id))
                    {
                        return -5;

                    }
                    // The bill's warehouses, BusinessFlag and RefID are read into T-SQL variables
                    // when the batch runs. The IF on @lastrefid skips the detail updates for a
                    // bill whose id equals the previous bill's RefID. For example, bill 10 with
                    // RefID 11 runs, then sets @lastrefid to 11, so bill 11's block is skipped.
                    sQLStr += " SELECT @storehouseid=StoreHouseID,@instorehouseid=InStoreHouseID,@flag=BusinessFlag,@refid=RefID FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id + " \n";
                    sQLStr += " IF @lastrefid<>" + id + " BEGIN";
                    string sq = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + id;
                    DataTable dts = new DataTable();
                    COSystemLib.DataSource.Query(sq, null, dts);
                    for (int j = 0; j <= dts.Rows.Count - 1; j++)
                    {
                        string batchno = dts.Rows[j]["BatchNo"].ToString();
                        p++;
                        // p counts details across all bills, so each batch-number parameter name
                        // stays unique in the shared list.
                        string batchParam = "@BatchNo" + p.ToString();
                        batchParameters.addParameter(batchParam, SqlDbType.VarChar, 100, batchno);
                        // Reduces FreezeAmount by the detail's Amount on the balance row with the
                        // same material and batch. The warehouse is the bill's StoreHouseID when
                        // BusinessFlag is '9008', otherwise its InStoreHouseID. Amount and
                        // MaterialID go into the text, and the batch number is bound as a
                        // parameter.
                        sQLStr += " IF @flag='9008'" +
                        " BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dts.Rows[j]["Amount"].ToString() + ") WHERE MaterialID=" + dts.Rows[j]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo=" + batchParam + " END " +
                        " ELSE " +
                        " BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dts.Rows[j]["Amount"].ToString() + ") WHERE MaterialID=" + dts.Rows[j]["MaterialID"].ToString() + " AND StoreHouseID=@instorehouseid  AND BatchNo=" + batchParam + " END ";
                    }
                    sQLStr += " END";
                    sQLStr += " SET @lastrefid=@refid \r\n";
                    // Sets isCheck to 3 on both the bill and the bill named by its RefID. When
                    // @refid is NULL, the second update matches no row.
                    sQLStr += " update  SH_StoreHouseBill set isCheck=3 WHERE ID=" + id;
                    sQLStr += " update SH_StoreHouseBill set isCheck=3 WHERE ID=@refid";
                    k++;
                }

            }
            // One transaction with XACT_ABORT ON covers every queued bill, so a runtime error
            // rolls back all of them.
            sQLStr = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sQLStr + " \r\nCOMMIT TRANSACTION";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sQLStr, batchParameters, dt);
            if (k == 0)
            {
                return m;
            }
            else
            {
                return k;
            }
        }
        /// <summary>
        /// 获取操作人部门信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpUserDepartmentInfo()
        {
            // Reads the user identified by SystemUsers.UserID together with that user's department
            // AncestorName. No match gives an empty table.
            string strSql = "SELECT b.AncestorName,a.* FROM dbo.System_Users a WITH(NOLOCK) LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID WHERE a.UserID='" + SystemUsers.UserID + "'";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        public DataTable GetServiceStoreHouse(string serviceDepartmentID)
        {
            // The ServiceDepartmentID column holds a comma list. Wrapping both sides in commas
            // matches whole entries only: for "12,5", searching "5" matches, but for "15" it does
            // not. TOP 1 without ORDER BY leaves unspecified which row comes back when several
            // match.
            string strSql = @"SELECT TOP 1 * FROM dbo.SH_StoreHouse WITH(NOLOCK) WHERE ','+ServiceDepartmentID+',' LIKE '%,' + @ServiceDepartmentID + ',%'";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ServiceDepartmentID", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(serviceDepartmentID));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, parameters, dt);
            return dt;
        }
        /// <summary>
        /// Keeps only the parts that parse as long after trimming spaces and single quotes, and
        /// writes each one back in normalized form. For example, "12, '007',abc" gives "12,7". With
        /// no valid part it returns the SQL literal NULL, so IN (NULL) selects nothing.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in PublicFuction.CNullToStr(ids).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "NULL";
        }
    }
    #endregion

   
}
