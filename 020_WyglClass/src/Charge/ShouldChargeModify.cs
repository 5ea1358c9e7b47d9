/*
 * Manages adjustments to receivable charges. It lists charges that can be adjusted, stores
 * proposed changes as pending detail rows, pages those rows for review, and applies or voids them.
 * MergeSelct gets a fresh key from GuidTo16String and passes it to its stored procedure as
 * @DefGuid; GetModifyInfoDetail later reads detail rows by that same DefGuid.
 * InsertNeedCheckDetail writes rows with IsCheck 0 and GetCheckDetail reports on them. DoCheck
 * either sets IsCheck directly or, on approval, runs the recalculation procedure for each row
 * before marking it. Failures in the connection lookup and in approval are written to the
 * operation log by AddLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Configuration;
using System.Data.SqlClient;
using COSystemLib.Base;


namespace WyglClass.Charge
{
    /// <summary>
    /// 调整应收流程
    /// </summary>
    public class ShouldChargeModify
    {
        #region 获取待调整的应收费用
        /// <summary>
        /// 获取待调整的应收费用
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetModifyInfo(string condition)
        {
            // The condition must hold segments for HouseID, CustomerName, ChargeItemID, ChargeID,
            // CalcStartDate, CalcEndDate and IsPaid. A missing key makes the dictionary indexer
            // throw KeyNotFoundException, and a null or empty condition leaves dict null.
            Dictionary<string, string> dict = ConditionToDict(condition);
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, -1, dict["HouseID"]);//多客户的房间编号
            parameterList.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 80, dict["CustomerName"]); ;
            parameterList.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 10, dict["ChargeItemID"]);
            parameterList.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 10, dict["ChargeID"]);
            parameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            parameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            parameterList.addParameter("@IsPaidArray", System.Data.SqlDbType.VarChar, 10, dict["IsPaid"]);
            // The exclusion flag is fixed at 1, and the request always asks for page 1 with a page
            // size of 2000.
            parameterList.addParameter("@IsExcludeDelay", System.Data.SqlDbType.Int, 0, 1);
            parameterList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, 1);///页索引
            parameterList.addParameter("@PageRows", System.Data.SqlDbType.Int, 0, 2000);///每页总的行数
            //登陆账号
            parameterList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, so the caller gets only what the procedure put into
            // the initially empty dt.
            COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.RunProc("Charge_Calc_BindShouldForModify", parameterList, dt);
            return dt;
        }
        #endregion

        #region 获取调整详情
        /// <summary>
        /// 获取调整详情
        /// </summary>
        /// <param name="Guid">调整页面随机号</param>
        /// <returns></returns>
        public DataTable GetModifyInfoDetail(string queryGuid)
        {
            // Reads the detail rows saved under one DefGuid. It adds customer and charge standard
            // names and aliases BeforeAmount as ActualChargeSum and ChargeDetailID as ID.
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@QueryGuid", System.Data.SqlDbType.VarChar, 50, queryGuid);
            // CONVERT style 120 gives yyyy-mm-dd, so CalcDate reads as start~end. The LEFT JOINs
            // keep detail rows whose customer or charge standard is missing, with null names.
            string queryStr = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID AS ID,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            FROM Wygl_BPM_ShouldChargeModifyInfoDetail a  with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c  with (nolock) ON c.ID = a.ChargeID
                            WHERE a.DefGuid = @QueryGuid";
            DataTable dt = new DataTable();

            // When the UsingDBAccess setting is exactly "1", the rows come from the database that
            // GetBllServer resolves for this guid, looked up through the main server link. Any
            // other value, including an absent setting, uses the default connection.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                COSystemLib.Base.DBAccessPageUrl dBAccessPageUrl = new COSystemLib.Base.DBAccessPageUrl();
                string defaultLink = dBAccessPageUrl.GetMainServer();
                SqlConnection conn = GetBllServer(queryGuid, defaultLink);
                COSystemLib.DataSource.Query(conn, queryStr, parameterList, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(queryStr, parameterList, dt);
            }
            return dt;
        }
        #endregion

        #region 获取合并金额
        /// <summary>
        /// 获取合并金额
        /// </summary>
        /// <returns></returns>
        public DataTable MergeSelct(string info, out string guid)
        {
            //调整页面随机号
            guid = GuidTo16String();

            // The same value goes to the procedure as @DefGuid and back to the caller through
            // guid, so it can later be given to GetModifyInfoDetail, which filters on DefGuid.
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            parameterList.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.RunProc("Charge_ShouldChargeModify_SelectMerge", parameterList, dt);
            return dt;
        }

        /// <summary>
        /// 按折扣计算方式获取合并金额
        /// </summary>
        /// <param name="info">调整信息</param>
        /// <param name="DiscountCalcType">折扣计算方式</param>
        /// <param name="NewSubCharge">调整金额</param>
        /// <param name="guid">调整页面随机号</param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, string DiscountCalcType, string NewSubCharge, out string guid)
        {
            //调整页面随机号
            guid = GuidTo16String();

            // This follows the same flow as the other overload, but it also sends the discount
            // calculation type and the adjustment amount as text, and it calls
            // Charge_ShouldChargeModify_SelectAllMerge.
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            parameterList.addParameter("@DiscountCalcType", System.Data.SqlDbType.VarChar, 50, DiscountCalcType);
            parameterList.addParameter("@NewSubCharge", System.Data.SqlDbType.VarChar, 50, NewSubCharge);
            parameterList.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.RunProc("Charge_ShouldChargeModify_SelectAllMerge", parameterList, dt);
            return dt;
        }
        #endregion

        #region 判断是否在流程中
        /// <summary>
        /// 判断是否在流程中
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool IsInModifyBPM(string ids)
        {
            // Returns true when any listed charge detail ID appears in a detail row with an empty
            // ErrorMsg whose request is not canceled and has IsSubmitCheck 1, 2 or 3. TOP 1 stops
            // at the first match.
            bool isIn = false;
            // ids passes through ToIdList, so only numbers reach the IN list. The WHERE test on
            // b.ErrorMsg discards rows the LEFT JOIN left unmatched, so the join acts as an inner
            // join.
            string queryStr = @"SELECT top 1 1
                            FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,2,3) and b.ErrorMsg=''
                            AND b.ChargeDetailID IN(" + ToIdList(ids) + ")";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(queryStr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                isIn = true;
            }
            return isIn;

        }

        /// <summary>
        /// Resolves the database that holds one request's data. The guid leads to a ModifyInfo
        /// TaskID, the TaskID to the request's DBID, and the DBID to a System_ParamValue row whose
        /// decrypted ParamValue becomes the connection string. The connection is returned unopened.
        /// The result is null when no row matches or any step throws, and the exception is logged
        /// instead of propagating.
        /// </summary>
        private SqlConnection GetBllServer(string defGuid, string mainConnString)
        {
            SqlConnection conn = null;
            string strConn = string.Empty;

            // TOP 1 has no ORDER BY, so if several requests share the TaskIDs, any one DBID may be
            // chosen.
            string groupSqlStr = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeModify  with (nolock) WHERE TaskID IN(
		                            SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeModifyInfo  with (nolock) WHERE DefGuid = @DefGuid
                                )
                            )";

            DataTable dt = new DataTable();
            try
            {
                SqlConnection mainConnection = new SqlConnection(mainConnString);
                COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
                parameterList.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, defGuid);
                COSystemLib.DataSource.Query(mainConnection, groupSqlStr, parameterList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    strConn = COSystemLib.Base.PublicFuction.Decrypt(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));

                    conn = new SqlConnection(strConn);
                }
            }
            catch (Exception ex)
            {
                string logmsg = string.Format("应收款调整流程DefGuid={0}" + ex.Message + " " + ex.StackTrace, defGuid);
                AddLog(logmsg);
            }
            return conn;
        }
        /// <summary>
        /// Writes msg to System_OperationLog with the current login's UserID, the server time, an
        /// empty IP and TypeID 0. Summary is declared as VarChar(500).
        /// </summary>
        private void AddLog(string msg)
        {
            string insertSql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";

            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            COSystemLib.DataSource.Execute(insertSql, parameterList);
        }
        #endregion
        /// <summary>
        /// Builds a short hex key. It multiplies (byte + 1) over the 16 bytes of a new Guid, so a
        /// zero byte cannot zero the product. It then subtracts the current Ticks and formats the
        /// difference as unpadded lowercase hex. The product can exceed long's range, and in C#'s
        /// default unchecked context it wraps rather than throwing. A difference of 255 gives "ff",
        /// while a negative one gives 16 digits of two's complement, so the length varies.
        /// </summary>
        public string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 查询条件转成Dictionary
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // Splits pairs on '§' and keys from values on '∝': "HouseID∝12§IsPaid∝0" gives HouseID
            // "12" and IsPaid "0". Empty segments are skipped, and a repeated key keeps its last
            // value. Null or empty input returns null rather than an empty dictionary.
            Dictionary<string, string> dict = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();
                //格式s§e∝1
                string[] strs = condition.Split('§');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(strs[i]))
                    {
                        string[] strs1 = strs[i].Split('∝');
                        // Text after a second '∝' is dropped, so "A∝1∝2" stores "1". A segment
                        // with no '∝' has no strs1[1], and indexing it throws
                        // IndexOutOfRangeException.
                        dict[strs1[0]] = strs1[1];
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// 插入需要调整的记录
        /// </summary>
        /// <param name="parameter">参数</param>
        /// <param name="userid">用户ID</param>
        /// <param name="row">款项row</param>
        /// <returns>失败：-1；成功>0</returns>
        public int InsertNeedCheckDetail(COSystemLib.Base.ParameterList parameter, long userid, string row)
        {
            // Builds one INSERT ... SELECT per ID and runs them as a single batch with the
            // caller's parameter list. That list must define @HouseID, @NewAmount, @NewCustomerID,
            // @ChargeItemID, @NewChargeID, @CalcStartDate, @CalcEndDate, @NewChargeSum,
            // @NewSubCharge, @DiscountType, @NewPaidCustomerType and @IsUpdateDefault. All rows
            // share those values; they differ only in ChargeDetailID and in the Discount and
            // ChargeSum copied from each charge.
            StringBuilder strB = new StringBuilder();
            // ToIdList leaves only numeric parts of row, and userid and each ID are formatted
            // straight into the SQL text.
            string[] detailids = ToIdList(row).Split(new char[] { ',' });
            for (int i = 0; i < detailids.Length; i++)
            {
                strB.Append(" INSERT INTO dbo.Wygl_BPM_ShouldChargeModifyInfoDetail(UserID,ChargeDetailID,HouseID,Amount,CustomerID,ChargeItemID, ");
                strB.Append(" ChargeID,CalcStartDate,CalcEndDate,BeforeAmount,ModifyAmount,AfterAmount,IsCheck,DiscountType,NewPaidCustomerType,IsUpdateDefault,OldBeforeAmount) ");
                strB.AppendFormat(" SELECT {0},{1},@HouseID,@NewAmount,@NewCustomerID,@ChargeItemID,", userid, detailids[i]);
                // AfterAmount is the new sum minus the existing Discount plus the adjustment:
                // NewChargeSum 100, Discount 5 and NewSubCharge 10 give 100 - (5 + 10) = 85.
                // OldBeforeAmount keeps the current ChargeSum, which GetCheckDetail uses once a
                // row is approved.
                strB.Append(" @NewChargeID,@CalcStartDate,@CalcEndDate,@NewChargeSum,@NewSubCharge,@NewChargeSum - (Discount + @NewSubCharge) ,0,@DiscountType,@NewPaidCustomerType,@IsUpdateDefault,ChargeSum ");
                // An ID with no CustomerChargeDetail row selects nothing, so no detail row is
                // inserted for it.
                strB.AppendFormat(" FROM Wygl_Charge_CustomerChargeDetail WHERE ID = {0} ", detailids[i]);
            }
            return COSystemLib.DataSource.Execute(strB.ToString(), parameter).Code;
        }

        /// <summary>
        /// 获取调整审核记录
        /// </summary>
        /// <param name="strWhere">筛选条件</param>
        /// <param name="start">条数之下限</param>
        /// <param name="end">条数上限</param>
        /// <returns></returns>
        public DataSet GetCheckDetail(string strWhere, string houseId, long start, long end)
        {
            // The first table holds rows start through end, numbered from 1 in descending ID
            // order; the second holds the count over all pages. strWhere is appended after WHERE
            // 1= 1, so it must be empty or begin with AND. A non-empty houseId limits the rows to
            // those houses and everything beneath them.
            DataSet ds = new DataSet();
            StringBuilder strB = new StringBuilder();
            if (!string.IsNullOrEmpty(houseId))
            {
                // The recursive CTE starts from each value f_splitstr returns and keeps adding
                // houses whose ParentID matches, so a parent ID brings in every descendant. The
                // result is stored in #House for the join below.
                strB.Append(" create table #House(HouseID	bigint); ");
                // Single quotes are doubled so houseId stays inside the string literal.
                strB.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId.Replace("'", "''"));
                strB.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                strB.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                strB.Append(" insert #House select ID from cte;       ");
            }

            strB.Append(" SELECT ROW_NUMBER() OVER (ORDER BY a.ID DESC) AS OrderNumber,a.ID AS CheckID,b.ID,d.ChargeName AS OldChargeName,c.ChargeName AS NewChargeName,				");
            strB.Append(" f.CustomerName AS OldCustomerName,e.CustomerName AS NewCustomerName,                                                                    ");
            strB.Append(" a.CalcStartDate AS NewCalcStartDate,a.CalcEndDate AS NewCalcEndDate,b.CalcStartDate AS OldCalcStartDate,b.CalcEndDate AS OldCalcEndDate,");
            strB.Append(" a.BeforeAmount AS NewChargeSum,b.ChargeSum AS OldChargeSum,g.ParamValueName AS NewDiscountType,h.ParamValueName AS OldDiscountType,     ");
            // For rows not yet approved, the new figures are projected from the pending row:
            // BeforeAmount 100, Discount 5 and ModifyAmount 10 give NewActualCharge 85 and
            // NewDiscount 15. For approved rows, the new figures come from the charge and the old
            // ones are rebuilt by taking ModifyAmount back out; Discount 15 and ModifyAmount 10
            // give OldDiscount 5.
            strB.Append(" CASE WHEN a.IsCheck = 1 THEN b.ActualChargeSum ELSE a.BeforeAmount - (b.Discount + a.ModifyAmount) END AS NewActualCharge,              ");
            strB.Append(" CASE WHEN a.IsCheck = 1 THEN a.OldBeforeAmount - (b.Discount - a.ModifyAmount) ELSE b.ChargeSum - b.Discount END AS OldActualCharge ,   ");
            strB.Append(" CASE WHEN a.IsCheck = 1 THEN b.Discount ELSE b.Discount + a.ModifyAmount END AS NewDiscount,                                            ");
            strB.Append(" CASE WHEN a.IsCheck = 1 THEN b.Discount - a.ModifyAmount ELSE b.Discount END AS OldDiscount,a.IsCheck INTO #tb                          ");
            strB.Append(" FROM Wygl_BPM_ShouldChargeModifyInfoDetail a WITH(NOLOCK)                                                                               ");
            strB.Append(" JOIN Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) ON b.ID = a.ChargeDetailID                                                         ");
            strB.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeStandard c WITH(NOLOCK) ON a.ChargeID = c.ID                                                                         ");
            strB.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeStandard d WITH(NOLOCK) ON b.ChargeID = d.ID                                                                         ");
            // A CustomerID of -1 on the pending row makes the new customer name fall back to the
            // charge's own customer.
            strB.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo e WITH(NOLOCK) ON CASE WHEN a.CustomerID = -1 THEN b.CustomerID ELSE a.CustomerID END = e.ID                ");
            strB.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo f WITH(NOLOCK) ON b.CustomerID = f.ID                                                                       ");
            strB.Append(" LEFT JOIN dbo.System_ParamValue g WITH(NOLOCK) ON a.DiscountType = g.ParamValueID AND g.ParamTypeID = '30350016'                                     ");
            strB.Append(" LEFT JOIN dbo.System_ParamValue h WITH(NOLOCK) ON b.DiscountType = h.ParamValueID AND h.ParamTypeID = '30350016'                                     ");
            if (!string.IsNullOrEmpty(houseId))
            {
                strB.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                   ");

            }
            strB.AppendFormat(" WHERE 1= 1 {0}; ", strWhere);
            // start and end are inclusive bounds on OrderNumber, so 1 and 20 return the first 20
            // rows.
            strB.AppendFormat(" SELECT * FROM #tb WHERE OrderNumber BETWEEN {0} AND {1};                               ", start, end);
            // COUNT covers the whole filtered #tb, not just the page. The temporary tables are
            // dropped within the same batch.
            strB.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                  ");
            if (!string.IsNullOrEmpty(houseId))
            {
                strB.Append("   drop table #House;                                                                                   ");
            }
            COSystemLib.DataSource.Query(strB.ToString(), ds);
            return ds;
        }

        /// <summary>
        /// 审核数据
        /// </summary>
        /// <param name="ids">调整明细的ID值</param>
        /// <param name="state">1：通过，0作废</param>
        public bool DoCheck(string ids, int state)
        {
            // For any state other than 1, this sets IsCheck to that value on every listed row and
            // returns true. For 1, it runs Charge_Calc_ShouldChargeModify for each ID using that
            // row's saved values. Each row is marked with its own UPDATE right after its procedure
            // succeeds, before the next ID is processed. Any exception, including a procedure
            // error, is logged together with the IDs and returns false.
            try
            {
                ids = ToIdList(ids);
                System.Data.DataTable dt = new DataTable();
                StringBuilder queryStr = new StringBuilder();
                if (state != 1)
                {
                    // Non-approval states skip recalculation entirely. The SELECT below still
                    // runs, but its rows are used only on approval.
                    queryStr.AppendFormat(" UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail Set IsCheck = {0} Where ID IN ({1});", state, ids);
                }
                queryStr.AppendFormat(" SELECT * FROM Wygl_BPM_ShouldChargeModifyInfoDetail WITH(NOLOCK) WHERE ID IN ({0});", ids);
                COSystemLib.DataSource.Query(queryStr.ToString(), null, dt);
                if (state == 1)
                {
                    //调用存储过程生成新的应收
                    //1.根据调整明细表的信息获取对应款项 chargedetailid (Wygl_Charge_CustomerChargeDetail)
                    string[] strId = ids.Split(new char[] { ',' });
                    for (int i = 0; i < strId.Length; i++)
                    {
                        // An ID with no matching row leaves rows empty, so rows[0] throws and the
                        // method returns false through the catch.
                        DataRow[] rows = dt.Select("ID =" + strId[i]);
                        COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
                        parameterList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 10, rows[0]["HouseID"]);//客户的房间编号
                        parameterList.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 10, rows[0]["ChargeItemID"]); ;
                        // This is the UserID stored on the detail row by InsertNeedCheckDetail,
                        // not the current login.
                        parameterList.addParameter("@UserID", System.Data.SqlDbType.VarChar, 10, rows[0]["UserID"]);//登陆账号
                        parameterList.addParameter("@RowArray", System.Data.SqlDbType.VarChar, 8000, rows[0]["ChargeDetailID"]);////columnID的表示以，来隔开
                        parameterList.addParameter("@NewChargeID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(rows[0]["ChargeID"]));//收款标准
                        parameterList.addParameter("@NewAmount", System.Data.SqlDbType.Decimal, 0, rows[0]["Amount"]);///不用乘以100 
                        parameterList.addParameter("@NewCustomerID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(rows[0]["CustomerID"]));///不用乘以100 
                        parameterList.addParameter("@NewChargeSum", System.Data.SqlDbType.Decimal, 0, rows[0]["BeforeAmount"]);///不用乘以100 
                        // Dates are parsed from the cell's string form and rewritten as yyyy-MM-dd
                        // to fit the ten-character parameter.
                        parameterList.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, DateTime.Parse(rows[0]["CalcStartDate"].ToString()).ToString("yyyy-MM-dd"));
                        parameterList.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, DateTime.Parse(rows[0]["CalcEndDate"].ToString()).ToString("yyyy-MM-dd"));
                        parameterList.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 10, rows[0]["DiscountType"]);///折扣中明细修改折扣类型
                        parameterList.addParameter("@NewSubCharge", System.Data.SqlDbType.Decimal, 0, rows[0]["ModifyAmount"]);///折扣中实际应收的金额输入框的值
                        ///调用存储过程中的source值 要求为 "1" ，也就是手工调整方式
                        parameterList.addParameter("@Source", System.Data.SqlDbType.VarChar, 10, "1");
                        //是否更新默认值 0不更新 1更新
                        parameterList.addParameter("@IsUpdateDefault", System.Data.SqlDbType.TinyInt, 0, Convert.ToInt16(rows[0]["IsUpdateDefault"]));
                        // Below, @IsValueChange is 1 when ModifyAmount is nonzero, otherwise 2
                        // when CustomerID is not -1, otherwise 0. For example, ModifyAmount 0 with
                        // CustomerID 57 gives 2.
                        parameterList.addParameter("@NewPaidCustomerType", System.Data.SqlDbType.BigInt, 0, rows[0]["NewPaidCustomerType"]);
                        ///新定义 判断更改金额与客户类型判断是否来自款项调整  为2的时候代表来自款项调整
                        parameterList.addParameter("@IsValueChange", System.Data.SqlDbType.Int, 0, (PublicFuction.CNullToDec(rows[0]["ModifyAmount"]) != 0) ? 1 : ((PublicFuction.CNullToInt64(rows[0]["CustomerID"])) != -1 ? 2 : 0));
                        ///判断是否来自应收调整 0为应收调整 1手工调整
                        parameterList.addParameter("@FromModify", System.Data.SqlDbType.VarChar, 5, "1");
                        DataTable dtResult = new DataTable();
                        COSystemLib.Base.ReturnCode Return = COSystemLib.DataSource.RunProc("Charge_Calc_ShouldChargeModify", parameterList, dtResult);
                        // A negative code, or any text in the first column of the first result
                        // row, counts as failure. It is thrown to the catch, which stops the loop
                        // at this ID.
                        if (Return.Code < 0)
                        {
                            throw new Exception(Return.Summary);
                        }
                        if (dtResult.Rows.Count > 0)
                        {
                            DataRow drResult = dtResult.Rows[0];
                            if (drResult[0].ToString().Length > 0)
                            {
                                throw new Exception(drResult[0].ToString());
                            }
                        }
                        COSystemLib.Base.ParameterList checkList = new COSystemLib.Base.ParameterList();
                        checkList.addParameter("@IsCheck", System.Data.SqlDbType.Int, 0, state);
                        checkList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, strId[i]);
                        COSystemLib.DataSource.Execute(" UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail Set IsCheck = @IsCheck Where ID = @ID;", checkList);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                AddLog(string.Format("应收款调整审核ids={0} ", ids) + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Keeps only comma-separated parts that parse as long after trimming spaces and single
            // quotes, so "12, '34',x" becomes "12,34". Null or empty input comes back unchanged,
            // and input with no valid part becomes an empty string.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> list = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim().Trim('\''), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
