/*
 * Runs the finance reports and finance actions of the sales module against SQL Server:
 * receivables, collection ledgers, refunds, bill-number changes, payment checks, overdue
 * follow-up, mortgage handling and contract prosecution. Most search and write methods take a
 * string of name=value pairs joined by '§' and turn it into a Hashtable with StringToHashTable.
 * They then overwrite UserID with the session user, bind the entries into a ParameterList and run
 * a named stored procedure through DataSource.RunProc. Search methods return the filled DataTable.
 * Write methods read a "code|message" result into a ReturnCode, or set Code -999 on an exception.
 * The Get... methods copy row 0 of one SELECT into a Hashtable of strings, or return an empty
 * Hashtable.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Has no fields, so every call builds its own Hashtable, ParameterList and DataTable. One
    /// instance can serve any number of calls in any order, and JudgeIsExistPayment is static and
    /// needs no instance at all.
    /// </summary>
    public class Finance
    {
        #region 公用
        /// <summary>
        /// There is nothing to set up, because the class keeps no state between calls.
        /// </summary>
        public Finance()
        {
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="condition_string"></param>
        /// <param name="p_1">条件连接符号</param>
        /// <param name="p_2">名称与值连接符号</param>
        /// <param name="need_decode"></param>
        /// <returns></returns>
        public Hashtable StringToHashTable(String condition_string, char p_1, char p_2, Boolean need_decode)
        {
            // The separators are wrapped in one-element char arrays because String.Split is called
            // with char arrays here. Every caller in this class passes '§' between conditions and
            // '=' between a name and its value.
            char[] Splitter = { p_1 };
            char[] Splitter2 = { p_2 };
            String[] at;//用于放置采用p_1分隔符拆分后的子条件集
            Hashtable return_ht;
            String key;//用于放置查询条件的名称
            String value;//用于放置查询条件的值
            at = new String[0];
            return_ht = new Hashtable();
            int loop1;

            // Consecutive p_1 separators produce empty segments. Those segments have no name, so
            // they are skipped.
            at = condition_string.Split(Splitter);
            // Each segment adds at most one entry. With need_decode true,
            // "HouseName=A%3DB§§BType=1" splits on '§' into "HouseName=A%3DB", "" and "BType=1".
            // That gives HouseName -> "A=B" and BType -> "1", and the empty middle segment adds
            // nothing.
            for (loop1 = 0; loop1 < at.Length; loop1++)
            {
                //从每个子条件中获取查询条件的名称和值
                key = at[loop1].Split(Splitter2)[0];
                // The value is only the text between the first and the second p_2, so "Remark=a=b"
                // keeps just "a". Every named segment must contain p_2, because index 1 of its
                // split is read with no check. A bare name such as "IsToExcel" throws
                // IndexOutOfRangeException out of this method.
                value = key.Length == 0 ? "" : at[loop1].Split(Splitter2)[1];
                // Decoding runs after both splits. A separator that the caller percent-encoded
                // inside a value, such as %3D for '=', therefore does not break the parse and
                // comes back as the literal character. Keys are never decoded.
                if (need_decode)
                    value = HttpUtility.UrlDecode(value);
                // Hashtable.Add throws ArgumentException when a name appears twice, so each name
                // may occur only once in the string. Callers that later assign through the
                // indexer, as with UserID, replace an entry instead of adding one.
                if (key.Length == 0)
                {
                    //此处判断，过滤掉类似"=15"的条件
                    continue;
                }
                else
                    return_ht.Add(key, value);
            }
            // Keys and values are both strings. A name that was not in the string gives null from
            // the Hashtable indexer, and callers pass that null on to the PublicFuction
            // conversions.
            return return_ht;
        }
        #endregion

        #region 报表管理
        #region 应收账款查询
        /// <summary>
        /// Receivables search. It parses Condition, stamps the session user, binds eleven
        /// parameters and runs Finance_ShouldCharge_Search, returning whatever rows the procedure
        /// produces.
        /// </summary>
        public DataTable ShouldChargeSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            // Values arrive URL-encoded, so need_decode is true, and '§' and '=' are the
            // separators every method in this class uses.
            ht = StringToHashTable(Condition, '§', '=', true);
            // UserID is written after parsing, so a UserID that a client puts into Condition is
            // replaced by the session value. Outside an HTTP request HttpContext.Current is null,
            // so this line throws before any query runs.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            // Each filter is read from ht by name. A filter missing from Condition gives null,
            // which goes through PublicFuction.CNullToStr before binding. The number after the
            // SqlDbType is the declared parameter size.
            plist.addParameter("@BusinessNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            // Multi-select values arrive joined with '∝' and are turned into a comma list here.
            // For example, BType "1∝3" is sent as "1,3".
            plist.addParameter("@BType", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BType"]).Replace("∝", ","));
            // Fixed-size types such as TinyInt are declared with size 0. The text is converted
            // with PublicFuction.CNullToInt before binding.
            plist.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BillNum"]));
            // Dates travel as VarChar(10) text, which is the length of a yyyy-MM-dd value.
            // Comparing and parsing them is left to the procedure.
            plist.addParameter("@BeginShouldPaidDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginShouldPaidDate"]));
            plist.addParameter("@EndShouldPaidDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndShouldPaidDate"]));
            plist.addParameter("@ChargeType", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ChargeType"]));
            plist.addParameter("@BusinessUserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BusinessUserID"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // RunProc is given dt to fill, and dt is returned as it stands after the call.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldCharge_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 营销收款台账查询
        /// <summary>
        /// Collection ledger search. It follows the same parse, stamp and bind flow as
        /// ShouldChargeSearch, with a much wider filter set for Finance_ChargePayment_Search. The
        /// set covers precinct, several date ranges, bank account, subject, broker, POS and check
        /// flags.
        /// </summary>
        public DataTable ChargePaymentSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            // The separators and decoding match the other search methods, so one client-side
            // builder can serve every search in this class.
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user overrides any UserID in Condition, as in the other searches.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@PrecinctID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["PrecinctID"]));
            plist.addParameter("@BusinessNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            // BType, IsCheck and IsVoucher are the three fields here that go through the '∝' to
            // ',' conversion. Every other field is passed as received.
            plist.addParameter("@BType", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BType"]).Replace("∝", ","));
            plist.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BillNum"]));
            // Each date filter comes as a Begin/End pair of VarChar(10) values. An empty side is
            // sent as whatever CNullToStr returns for a missing key.
            plist.addParameter("@BeginRealDoDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginRealDoDate"]));
            plist.addParameter("@EndRealDoDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndRealDoDate"]));
            plist.addParameter("@BeginBusinessDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginBusinessDate"]));
            plist.addParameter("@EndBusinessDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndBusinessDate"]));
            plist.addParameter("@DealUserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["DealUserID"]));
            plist.addParameter("@SquareTypeID", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            plist.addParameter("@SubjectCode", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["SubjectCode"]));
            plist.addParameter("@BankAccountValue", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BankAccountValue"]));
            // IsToExcel is passed as a TinyInt flag taken from the condition string. The same flag
            // appears in most searches below.
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@BusinessUserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BusinessUserID"]));
            plist.addParameter("@BrokerageType", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BrokerageType"]));
            plist.addParameter("@ChargeType", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ChargeType"]));
            plist.addParameter("@ButHouseID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["ButHouseID"]));
            plist.addParameter("@CustomerID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["CustomerID"]));
            plist.addParameter("@IsShowPOS", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsShowPOS"]));
            plist.addParameter("@BargainType", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BargainType"]));
            plist.addParameter("@IsBackup", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["IsBackup"]));
            // IsCheck and IsVoucher are multi-select lists: "0∝1" becomes "0,1" before binding.
            plist.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCheck"]).Replace("∝", ","));
            plist.addParameter("@IsVoucher", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsVoucher"]).Replace("∝", ","));
            plist.addParameter("@BeginCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginCheckDate"]));
            plist.addParameter("@EndCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndCheckDate"]));
            plist.addParameter("@CheckUserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["CheckUserID"]));
            plist.addParameter("@BeginOpDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginOpDate"]));
            plist.addParameter("@EndOpDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndOpDate"]));
            plist.addParameter("@OutBrokerID", System.Data.SqlDbType.BigInt, 4, PublicFuction.CNullToInt(ht["OutBrokerID"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The table from Finance_ChargePayment_Search is returned as filled.
            ReturnCode returnCode = DataSource.RunProc("Finance_ChargePayment_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 应退管理
        /// <summary>
        /// Search over should-refund records. It uses the same parse and bind pattern, with
        /// precinct, business number, house, customer, business type and business date range, for
        /// Finance_ShouldRefund_Search.
        /// </summary>
        public DataTable ShouldRefundSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // Stamping the session user after parsing again makes the server-side user win over
            // anything in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@PrecinctID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["PrecinctID"]));
            plist.addParameter("@BusinessNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            // The '∝'-joined BType list is turned into a comma list, as in the other searches.
            plist.addParameter("@BType", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BType"]).Replace("∝", ","));
            plist.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@BeginBusinessDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginBusinessDate"]));
            plist.addParameter("@EndBusinessDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndBusinessDate"]));
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@BusinessUserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BusinessUserID"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The filled table is returned, and its columns are whatever the procedure selects.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldRefund_Search", plist, dt);
            return dt;
        }

        //查看详情
        public Hashtable ShouldRefundGetOne(String ID)
        {
            // Detail of one should-refund record. A three-branch UNION ALL finds the business it
            // belongs to (contract, reserve or small reserve), joins that header for number, date,
            // customer and house, and adds the names of the three users involved.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // ID is converted with PublicFuction.CNullToInt64, and the number is written into the
            // SQL text once per branch. A branch keeps a row only when its own key (ContractID,
            // ReserveID or SmallReserveID) is above zero. CauseRefundTypeName gives fixed labels
            // for values 2 to 5, with two of them built from Sale.SystemReserveName and
            // Sale.SystemSmallReserveName; any other value falls to the default label.
            String strSql = "select a.ID,b.PrecinctID,a.CauseRefundType,a.CauseUserID,a.CauseDate,a.ShouldRefundSum,a.OpDate,a.OpUserId,a.Remark,  \r\n" +
                            "case when a.CauseRefundType = 2 then '退房' when a.CauseRefundType = 3 then '修改合同' when a.CauseRefundType = 4 then '退" + Sale.SystemReserveName + "' when a.CauseRefundType = 5 then '退" + Sale.SystemSmallReserveName + "' else '解除' end as CauseRefundTypeName, \r\n" +
                            "'签约' as BusinessTypeName,a.ContractID as BusinessID,b.ContractNumber as BusinessNum,Convert(varchar(10),b.ContractDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,n.UserName as CauseUserName,o.UserName as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum \r\n" +
                            "from Sales_Charge_ShouldRefund a with(nolock)  \r\n" +
                            "left join Sales_Contract b with(nolock) on a.ContractID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID       \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.ContractUserID   \r\n" +
                            "left join System_Users n with(nolock) on n.UserID = a.CauseUserID   \r\n" +
                            "left join System_Users o with(nolock) on o.UserID = a.OpUserId   \r\n" +
                            "WHERE 1=1  and a.ContractID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + " \r\n" +
                            "union all \r\n" +
                            "select a.ID,b.PrecinctID,a.CauseRefundType,a.CauseUserID,a.CauseDate,a.ShouldRefundSum,a.OpDate,a.OpUserId,a.Remark,  \r\n" +
                            "case when a.CauseRefundType = 2 then '退房' when a.CauseRefundType = 3 then '修改合同' when a.CauseRefundType = 4 then '退" + Sale.SystemReserveName + "' when a.CauseRefundType = 5 then '退" + Sale.SystemSmallReserveName + "' else '解除' end as CauseRefundTypeName, \r\n" +
                            "'" + Sale.SystemReserveName + "' as BusinessTypeName,a.ReserveID as BusinessID,b.ReserveNumber as BusinessNum,Convert(varchar(10),b.ReserveDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,n.UserName as CauseUserName,o.UserName as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum \r\n" +
                            "from Sales_Charge_ShouldRefund a with(nolock)    \r\n" +
                            "left join Sales_Reserve b with(nolock) on a.ReserveID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID      \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.ReserveUserID   \r\n" +
                            "left join System_Users n with(nolock) on n.UserID = a.CauseUserID   \r\n" +
                            "left join System_Users o with(nolock) on o.UserID = a.OpUserId   \r\n" +
                            "WHERE 1=1  and a.ReserveID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "union all \r\n" +
                            "select a.ID,b.PrecinctID,a.CauseRefundType,a.CauseUserID,a.CauseDate,a.ShouldRefundSum,a.OpDate,a.OpUserId,a.Remark,  \r\n" +
                            "case when a.CauseRefundType = 2 then '退房' when a.CauseRefundType = 3 then '修改合同' when a.CauseRefundType = 4 then '退" + Sale.SystemReserveName + "' when a.CauseRefundType = 5 then '退" + Sale.SystemSmallReserveName + "' else '解除' end as CauseRefundTypeName, \r\n" +
                            "'" + Sale.SystemSmallReserveName + "' as BusinessTypeName,a.SmallReserveID as BusinessID,b.SmallReserveNumber as BusinessNum,Convert(varchar(10),b.SmallReserveDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,n.UserName as CauseUserName,o.UserName as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum \r\n" +
                            "from Sales_Charge_ShouldRefund a with(nolock)    \r\n" +
                            "left join Sales_SmallReserve b with(nolock) on a.SmallReserveID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.SmallReserveUserID   \r\n" +
                            "left join System_Users n with(nolock) on n.UserID = a.CauseUserID   \r\n" +
                            "left join System_Users o with(nolock) on o.UserID = a.OpUserId   \r\n" +
                            "WHERE 1=1  and a.SmallReserveID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "";
            // dt receives the union result, which has one row per matching branch.
            DataTable dt = new DataTable();
            try
            {
                // No ParameterList is passed, because the only variable value is already in the
                // text.
                DataSource.Query(strSql, null, dt);

                // Only row 0 is read, so rows from further matching branches are ignored. With no
                // row at all, Rows[0] throws and the catch returns an empty Hashtable.
                int i = 0;
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                ht["CauseRefundType"] = dt.Rows[i]["CauseRefundType"].ToString();
                ht["CauseUserID"] = dt.Rows[i]["CauseUserID"].ToString();
                // A null or empty CauseDate stays "". Any other value is cut to yyyy-MM-dd, which
                // drops the time of day.
                ht["CauseDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CauseDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CauseDate"]).ToString("yyyy-MM-dd");
                // The amount is copied with DataRow ToString, so its text follows the column's
                // numeric format and culture.
                ht["ShouldRefundSum"] = dt.Rows[i]["ShouldRefundSum"].ToString();
                // OpDate gets the same empty check and yyyy-MM-dd formatting as CauseDate.
                ht["OpDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                ht["OpUserId"] = dt.Rows[i]["OpUserId"].ToString();
                ht["Remark"] = dt.Rows[i]["Remark"].ToString();
                ht["CauseRefundTypeName"] = dt.Rows[i]["CauseRefundTypeName"].ToString();
                // BusinessTypeName is the branch label: a fixed text for contracts, or the Sale
                // reserve names for the other two branches.
                ht["BusinessTypeName"] = dt.Rows[i]["BusinessTypeName"].ToString();
                ht["BusinessID"] = dt.Rows[i]["BusinessID"].ToString();
                ht["BusinessNum"] = dt.Rows[i]["BusinessNum"].ToString();
                ht["BusinessDate"] = dt.Rows[i]["BusinessDate"].ToString();
                ht["BusinessUserName"] = dt.Rows[i]["BusinessUserName"].ToString();
                ht["CauseUserName"] = dt.Rows[i]["CauseUserName"].ToString();
                ht["OpUserName"] = dt.Rows[i]["OpUserName"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["SalesArea"] = dt.Rows[i]["SalesArea"].ToString();
                ht["HouseSignPrice"] = dt.Rows[i]["HouseSignPrice"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
            }
            catch (Exception ex)
            {
                // Every failure, including "no such record", ends here. Callers therefore detect
                // failure by ht.Count being 0, not by an exception.
                ht = new Hashtable();
            }

            return ht;
        }
        #endregion

        #region 营销收款台账
        //退款：查看详情
        public Hashtable PaymentGetOne(String ID)
        {
            // Builds a refund form from a payment rather than from a should-refund record. It
            // returns the same keys as ShouldRefundGetOne plus ShouldRefundID and ChargeType, with
            // the cause and operator columns filled by constants.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The batch first looks up the should-refund record linked to this payment whose
            // RefundChargePaymentID is 0. The variable starts at 0 and stays 0 when no link row
            // exists. The three branches that follow match the ones in ShouldRefundGetOne, keyed
            // on the payment's ContractID, ReserveID or SmallReserveID.
            String strSql = "declare @ShouldRefundID bigint \r\n" +
                            "set @ShouldRefundID = 0  \r\n" +
                            "select @ShouldRefundID = ShouldRefundID from Sales_Charge_ShouldRefund_R_ChargePayment where ChargePaymentID = " + PublicFuction.CNullToInt64(ID) + " and RefundChargePaymentID = 0 \r\n" +
                            "select @ShouldRefundID as ShouldRefundID,0 as ID,b.PrecinctID,0 as CauseRefundType,0 as CauseUserID,'' as CauseDate,a.ChargePaid - (select isnull(sum(ChargePaid*(-1)),0) from Sales_Charge_ChargePayment where RefPaymentID = a.ID and IsCanceled = 0) as ShouldRefundSum,'' as OpDate,'' as OpUserId,a.Remark,  \r\n" +
                            "'' as CauseRefundTypeName, \r\n" +
                            "'签约' as BusinessTypeName,a.ContractID as BusinessID,b.ContractNumber as BusinessNum,Convert(varchar(10),b.ContractDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,'' as CauseUserName,'' as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum,a.ChargeType \r\n" +
                            "from Sales_Charge_ChargePayment a with(nolock)  \r\n" +
                            "left join Sales_Contract b with(nolock) on a.ContractID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID       \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.ContractUserID   \r\n" +
                            "WHERE 1=1  and a.ContractID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + " \r\n" +
                            "union all \r\n" +
                            "select @ShouldRefundID as ShouldRefundID,0 as ID,b.PrecinctID,0 as CauseRefundType,0 as CauseUserID,'' as CauseDate,a.ChargePaid - (select isnull(sum(ChargePaid*(-1)),0) from Sales_Charge_ChargePayment where RefPaymentID = a.ID and IsCanceled = 0)  as ShouldRefundSum,'' as OpDate,'' as OpUserId,a.Remark,  \r\n" +
                            "'' as CauseRefundTypeName, \r\n" +
                            "'" + Sale.SystemReserveName + "' as BusinessTypeName,a.ReserveID as BusinessID,b.ReserveNumber as BusinessNum,Convert(varchar(10),b.ReserveDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,'' as CauseUserName,'' as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum,a.ChargeType \r\n" +
                            "from Sales_Charge_ChargePayment a with(nolock)    \r\n" +
                            "left join Sales_Reserve b with(nolock) on a.ReserveID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID      \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.ReserveUserID   \r\n" +
                            "WHERE 1=1  and a.ReserveID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "union all \r\n" +
                            "select @ShouldRefundID as ShouldRefundID,0 as ID,b.PrecinctID,0 as CauseRefundType,0 as CauseUserID,'' as CauseDate,a.ChargePaid - (select isnull(sum(ChargePaid*(-1)),0) from Sales_Charge_ChargePayment where RefPaymentID = a.ID and IsCanceled = 0)  as ShouldRefundSum,'' as OpDate,'' as OpUserId,a.Remark,  \r\n" +
                            "'' as CauseRefundTypeName, \r\n" +
                            "'" + Sale.SystemSmallReserveName + "' as BusinessTypeName,a.SmallReserveID as BusinessID,b.SmallReserveNumber as BusinessNum,Convert(varchar(10),b.SmallReserveDate,120) as BusinessDate, \r\n" +
                            "m.UserName as BusinessUserName,'' as CauseUserName,'' as OpUserName, \r\n" +
                            "c.CustomerName,e.HouseName,b.SalesArea,b.HouseSignPrice,b.ActualChargeSum,a.ChargeType \r\n" +
                            "from Sales_Charge_ChargePayment a with(nolock)    \r\n" +
                            "left join Sales_SmallReserve b with(nolock) on a.SmallReserveID = b.ID  \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = b.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID \r\n" +
                            "left join System_Users m with(nolock) on m.UserID = b.SmallReserveUserID   \r\n" +
                            "WHERE 1=1  and a.SmallReserveID > 0 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "";
            // dt is filled by the whole batch. Only the final SELECT's rows are used below.
            DataTable dt = new DataTable();
            try
            {
                // The payment ID was converted with CNullToInt64 and written into the text four
                // times, so no parameters are bound.
                DataSource.Query(strSql, null, dt);

                // Only the first row is read, as in ShouldRefundGetOne. An empty result throws and
                // the catch returns an empty Hashtable.
                int i = 0;
                // ShouldRefundID is "0" when the payment has no open should-refund link. Refund
                // receives this value back under the same key.
                ht["ShouldRefundID"] = dt.Rows[i]["ShouldRefundID"].ToString();
                // ID is the constant 0 in every branch, because no should-refund row is being
                // shown.
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                ht["CauseRefundType"] = dt.Rows[i]["CauseRefundType"].ToString();
                ht["CauseUserID"] = dt.Rows[i]["CauseUserID"].ToString();
                // CauseDate is selected as '' in every branch, so the check always gives "" here.
                // OpDate below is the same.
                ht["CauseDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CauseDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CauseDate"]).ToString("yyyy-MM-dd");
                // The remaining amount is ChargePaid minus the negated sum of the non-cancelled
                // rows whose RefPaymentID points at this payment. If those rows hold -3000 and
                // -2000 against 10000 paid, the subquery gives 5000 and ShouldRefundSum is 5000.
                // With no such rows, isnull makes it the full ChargePaid.
                ht["ShouldRefundSum"] = dt.Rows[i]["ShouldRefundSum"].ToString();
                ht["OpDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                ht["OpUserId"] = dt.Rows[i]["OpUserId"].ToString();
                ht["Remark"] = dt.Rows[i]["Remark"].ToString();
                ht["CauseRefundTypeName"] = dt.Rows[i]["CauseRefundTypeName"].ToString();
                ht["BusinessTypeName"] = dt.Rows[i]["BusinessTypeName"].ToString();
                ht["BusinessID"] = dt.Rows[i]["BusinessID"].ToString();
                ht["BusinessNum"] = dt.Rows[i]["BusinessNum"].ToString();
                ht["BusinessDate"] = dt.Rows[i]["BusinessDate"].ToString();
                ht["BusinessUserName"] = dt.Rows[i]["BusinessUserName"].ToString();
                ht["CauseUserName"] = dt.Rows[i]["CauseUserName"].ToString();
                ht["OpUserName"] = dt.Rows[i]["OpUserName"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["SalesArea"] = dt.Rows[i]["SalesArea"].ToString();
                ht["HouseSignPrice"] = dt.Rows[i]["HouseSignPrice"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
                // ChargeType is the one extra column compared with ShouldRefundGetOne, and it is
                // copied as text.
                ht["ChargeType"] = dt.Rows[i]["ChargeType"].ToString();
            }
            catch (Exception ex)
            {
                // Any failure, including an ID with no matching payment, gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //退款
        public ReturnCode Refund(String insert_string)
        {
            // Records a refund against a payment through Finance_Charge_Refund. The outcome comes
            // back in a ReturnCode.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session read below sit outside the try. A malformed segment or a
            // missing HTTP context throws to the caller instead of becoming Code -999.
            ht = StringToHashTable(insert_string, '§', '=', true);
            // The acting user always comes from the session, never from insert_string.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_Charge_Refund";
            try
            {
                ParameterList pl = new ParameterList();
                // PaymentID and ShouldRefundID are bound as BigInt from the form's keys.
                // ShouldRefundID is the value PaymentGetOne returned.
                pl.addParameter("@PaymentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PaymentID"]));
                pl.addParameter("@ShouldRefundID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ShouldRefundID"]));
                // The three amounts go through PublicFuction.CNullToDec and bind as Decimal with
                // size 0.
                pl.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["ThisPaidSum"]));
                pl.addParameter("@ShouldRefundSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["ShouldRefundSum"]));
                pl.addParameter("@RefundSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["RefundSum"]));
                // The deal user is the one chosen on the form, separate from @UserID, which is the
                // session user.
                pl.addParameter("@DealUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["DealUserID"]));
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["SquareTypeID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, PublicFuction.CNullToStr(ht["BillNum"]));
                // @IsReceipt is always sent as 0, whatever insert_string contains.
                pl.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 0);
                pl.addParameter("@PaidDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidDate"]));
                pl.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, PublicFuction.CNullToStr(ht["PaidRemarks"]));
                pl.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BankAccountValue"]));
                // These two flags are TinyInt values from the form, converted with CNullToInt.
                pl.addParameter("@IsDeleteSmallReserve", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsDeleteSmallReserve"]));
                pl.addParameter("@IsDeleteReserve", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsDeleteReserve"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // returnCode is replaced by the object that RunProc returns. Its Code and Summary
                // stand unless the result row below overrides them.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                // The procedure reports its outcome as the first column of the first row, in the
                // form "code|message".
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    // IndexOf must be above 0, so a code has to come before the bar. "1|done" sets
                    // Code 1 and Summary "done". Text without '|', or starting with '|', leaves
                    // the RunProc result as it is.
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        // Only the part between the first and second '|' becomes Summary, so
                        // "0|a|b" gives "a".
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes through PublicFrame().GetReplacedMessage before it
                // reaches Summary. Code -999 marks that an exception occurred.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        #endregion

        #region 变更支票号码
        /// <summary>
        /// 获取收款信息
        /// </summary>
        /// <param name="ID">收款ID</param>
        /// <returns></returns>
        public Hashtable GetPaymentForChange(String ID)
        {
            // Loads the bill data of one payment for the change-bill form. That data is the
            // bill-usage ID, the bill number, and the bill type with its display name.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The display name of BillType comes from System_ParamValue under one fixed
            // ParamTypeID. isnull gives '' when no name matches. a.* supplies BillUsedID, BillNum
            // and BillType.
            String strSql = "select isnull(b.ParamValueName,'') as BillTypeName,a.* from Sales_Charge_ChargePayment a with(nolock) \r\n" +
                            "left join System_ParamValue b with(nolock) on b.ParamTypeID = '30350005' and b.ParamValue = a.BillType \r\n" +
                            "WHERE 1=1 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // ID was converted with CNullToInt64 into the text, so the query runs with no
                // parameters.
                DataSource.Query(strSql, null, dt);

                int i = 0;
                // ChangeBill later reads this value under the same key, BillUsedID, and binds it
                // as @OldBillUsedID.
                ht["BillUsedID"] = dt.Rows[i]["BillUsedID"].ToString();
                ht["BillNum"] = dt.Rows[i]["BillNum"].ToString();
                ht["BillTypeName"] = dt.Rows[i]["BillTypeName"].ToString();
                ht["BillType"] = dt.Rows[i]["BillType"].ToString();
            }
            catch (Exception ex)
            {
                // A missing payment or a failed query gives an empty Hashtable.
                ht = new Hashtable();
            }
            return ht;
        }

        /// <summary>
        /// 获取最新的变更支票信息
        /// </summary>
        /// <param name="ID">收款ID</param>
        /// <returns></returns>
        public Hashtable GetChangeBillInfo(String ID)
        {
            // Returns the most recent bill change of a payment: the old and new bill, when and by
            // whom it was changed, the remark, and NewPaymentID.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // "top 1 ... order by a.ID desc" keeps the newest change row. If a payment has change
            // rows 5 and 9, row 9 is shown. Each of the old and new bills joins
            // Sales_Bill_BillUsed for its number and System_ParamValue for its type name. isnull
            // turns missing joins into ''.
            String strSql = "select top 1 a.OldBillUsedID,isnull(b.BillNum,'') as OldBillNum,isnull(c.ParamValueName,'') as OldBillTypeName  \r\n" +
                            ",a.NewBillUsedID,isnull(d.BillNum,'') as NewBillNum,isnull(e.ParamValueName,'') as NewBillTypeName \r\n" +
                            ",convert(varchar(10),a.ChangeDate,120) as ChangeDate,isnull(f.UserName,'') as ChangeUserName,a.Remark,a.NewPaymentID \r\n" +
                            "from Sales_ChargeChangeBillDetail a with(nolock)  \r\n" +
                            "left join Sales_Bill_BillUsed b with(nolock) on a.OldBillUsedID = b.ID \r\n" +
                            "left join System_ParamValue c with(nolock) on c.ParamTypeID = '30350005' and c.ParamValue = b.BillType \r\n" +
                            "left join Sales_Bill_BillUsed d with(nolock) on a.NewBillUsedID = d.ID \r\n" +
                            "left join System_ParamValue e with(nolock) on e.ParamTypeID = '30350005' and e.ParamValue = d.BillType \r\n" +
                            "left join System_Users f with(nolock) on f.UserID = a.ChangeUserID \r\n" +
                            "WHERE 1=1 and a.PaymentID = " + PublicFuction.CNullToInt64(ID) + " \r\n" +
                            "order by a.ID desc \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // The result has at most one row, so Rows[0] is the only row there can be.
                DataSource.Query(strSql, null, dt);

                int i = 0;
                // UndoChangeBill reads OldBillUsedID and NewBillUsedID under these same names, so
                // this Hashtable's values can be sent back unchanged.
                ht["OldBillUsedID"] = dt.Rows[i]["OldBillUsedID"].ToString();
                ht["OldBillNum"] = dt.Rows[i]["OldBillNum"].ToString();
                ht["OldBillTypeName"] = dt.Rows[i]["OldBillTypeName"].ToString();
                ht["NewBillUsedID"] = dt.Rows[i]["NewBillUsedID"].ToString();
                ht["NewBillNum"] = dt.Rows[i]["NewBillNum"].ToString();
                ht["NewBillTypeName"] = dt.Rows[i]["NewBillTypeName"].ToString();
                ht["ChangeDate"] = dt.Rows[i]["ChangeDate"].ToString();
                ht["ChangeUserName"] = dt.Rows[i]["ChangeUserName"].ToString();
                ht["Remark"] = dt.Rows[i]["Remark"].ToString();
                ht["NewPaymentID"] = dt.Rows[i]["NewPaymentID"].ToString();
            }
            catch (Exception ex)
            {
                // A payment that was never changed has no row, so the result is an empty
                // Hashtable.
                ht = new Hashtable();
            }
            return ht;
        }

        /// <summary>
        /// 获取收款信息
        /// </summary>
        /// <param name="ID">收款ID</param>
        /// <returns></returns>
        public Hashtable GetPaymentInfo(String ID)
        {
            // Full display data for one payment: customer, house, charge type name, subject,
            // amount, bill, settlement type, bank account, linked commission amount and tax split.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // For ChargeType '5', ChargeTypeName is the type name plus '-' and a period label for
            // Periods 1 to 5. Periods 3 gives the name, '-' and the third label, while Periods 6
            // leaves only "name-". CommissionChargePaid is the absolute ChargePaid of the row
            // named by CommissionChargePaymentID, so -50 shows as 50, and it is 0 when there is no
            // such row.
            String strSql = "select a.ID as PaymentID,c.CustomerName,e.HouseName,isnull(p.ParamValueName,'') as BankAccountValueName, \r\n" +
                            "case when a.ChargeType = '5' then f.ParamValueName + '-' +  \r\n" +
                            "	case when g.Periods = 1 then '一期'   \r\n" +
                            "		when g.Periods = 2 then '二期'  \r\n" +
                            "		when g.Periods = 3 then '三期'  \r\n" +
                            "		when g.Periods = 4 then '四期'  \r\n" +
                            "		when g.Periods = 5 then '五期'  \r\n" +
                            "	else '' end  \r\n" +
                            "else f.ParamValueName end as ChargeTypeName,isnull(l.SubjectName,'') as SubjectName,a.ChargePaid,a.BillType,a.BillNum,a.SubjectCode,a.SquareTypeID, \r\n" +
                            "Convert(varchar(10),a.RealDoDate,120) as RealDoDate,d.UserName as DealUserName,isnull(h.ParamValueName,'') as SquareTypeName,a.Remark,a.PrecinctID,a.BankAccountValue \r\n" +
                            ",a.CommissionChargePaymentID,isnull((select abs(ChargePaid) from Sales_Charge_ChargePayment where ID = a.CommissionChargePaymentID),0) as CommissionChargePaid \r\n" +
                            ",a.NoTaxPaid,a.TaxPaid \r\n" +
                            "from Sales_Charge_ChargePayment a with(nolock)   \r\n" +
                            "left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = a.CustomerID \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = a.HouseID  \r\n" +
                            "left join System_ParamValue f with(nolock) on f.ParamValue = a.ChargeType and  f.ParamTypeID = '25051510'  \r\n" +
                            "left join Sales_Charge_ShouldChargeDetail g with(nolock) on g.ID = a.ShouldChargeDetailID  \r\n" +
                            "left join System_ParamValue h with(nolock) on h.ParamValue = a.SquareTypeID and h.ParamTypeID = '30350002' \r\n" +
                            "left join Wygl_Charge_SysSubject l with(nolock) on l.SubjectCode = a.SubjectCode \r\n" +
                            "left join System_Users d with(nolock) on d.UserID = a.DealUserID \r\n" +
                            "left join System_ParamValue p with(nolock) on p.ParamValue = a.BankAccountValue and  p.ParamTypeID = '25051530' \r\n" +
                            "where a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "order by a.ID  \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // The lookups by fixed ParamTypeID values give '' through isnull when nothing
                // matches. Only the f join for ChargeTypeName has no isnull.
                DataSource.Query(strSql, null, dt);

                int i = 0;
                // PaymentID is a.ID renamed in the SELECT, not a separate column.
                ht["PaymentID"] = dt.Rows[i]["PaymentID"].ToString();
                ht["ChargeTypeName"] = dt.Rows[i]["ChargeTypeName"].ToString();
                ht["SubjectName"] = dt.Rows[i]["SubjectName"].ToString();
                ht["ChargePaid"] = dt.Rows[i]["ChargePaid"].ToString();
                ht["BillType"] = dt.Rows[i]["BillType"].ToString();
                ht["BillNum"] = dt.Rows[i]["BillNum"].ToString();
                ht["SubjectCode"] = dt.Rows[i]["SubjectCode"].ToString();
                ht["RealDoDate"] = dt.Rows[i]["RealDoDate"].ToString();
                ht["DealUserName"] = dt.Rows[i]["DealUserName"].ToString();
                ht["SquareTypeID"] = dt.Rows[i]["SquareTypeID"].ToString();
                ht["SquareTypeName"] = dt.Rows[i]["SquareTypeName"].ToString();
                ht["Remark"] = dt.Rows[i]["Remark"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["BankAccountValueName"] = dt.Rows[i]["BankAccountValueName"].ToString();
                ht["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                ht["BankAccountValue"] = dt.Rows[i]["BankAccountValue"].ToString();
                // The commission payment's ID and its positive amount are both returned, so the
                // caller can show the amount and send the ID back with PaymentCheck.
                ht["CommissionChargePaymentID"] = dt.Rows[i]["CommissionChargePaymentID"].ToString();
                ht["CommissionChargePaid"] = dt.Rows[i]["CommissionChargePaid"].ToString();
                ht["NoTaxPaid"] = dt.Rows[i]["NoTaxPaid"].ToString();
                ht["TaxPaid"] = dt.Rows[i]["TaxPaid"].ToString();
            }
            catch (Exception ex)
            {
                // A missing payment or a failed query gives an empty Hashtable.
                ht = new Hashtable();
            }
            return ht;
        }

        /// <summary>
        /// 变更支票
        /// </summary>
        /// <returns></returns>
        public ReturnCode ChangeBill(String insert_string)
        {
            // Replaces the bill used by one or more payments through Finance_Charge_ChangeBill. It
            // reports the outcome the same way as Refund.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session read sit outside the try, so their exceptions reach the
            // caller.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_Charge_ChangeBill";
            try
            {
                ParameterList pl = new ParameterList();
                // The form sends the current bill under the key BillUsedID, the name
                // GetPaymentForChange returns. It is bound as @OldBillUsedID.
                pl.addParameter("@OldBillUsedID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["BillUsedID"]));
                // PIDList is passed on as text of at most 1000 characters. Splitting the list is
                // left to the procedure.
                pl.addParameter("@PIDList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["PIDList"]));
                pl.addParameter("@ChangeUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ChangeUserID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, PublicFuction.CNullToStr(ht["BillNum"]));
                // @IsReceipt is fixed at 0 here, as in Refund.
                pl.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 0);
                pl.addParameter("@ChangeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ChangeDate"]));
                pl.addParameter("@Remarks", SqlDbType.VarChar, 250, PublicFuction.CNullToStr(ht["Remarks"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The first result cell, in the form "code|message", overrides the RunProc
                // ReturnCode only when a code comes before the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try become Code -999 with the message passed through
                // GetReplacedMessage.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        /// <summary>
        /// 撤销变更支票
        /// </summary>
        /// <returns></returns>
        public ReturnCode UndoChangeBill(String insert_string)
        {
            // Reverses a bill change through Finance_Charge_UndoChangeBill. It takes the old and
            // new bill-usage IDs and the payment list.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parse and session stamp run before the try, as in the other write methods.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_Charge_UndoChangeBill";
            try
            {
                ParameterList pl = new ParameterList();
                // The key names OldBillUsedID and NewBillUsedID match what GetChangeBillInfo
                // returns.
                pl.addParameter("@OldBillUsedID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["OldBillUsedID"]));
                pl.addParameter("@NewBillUsedID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["NewBillUsedID"]));
                pl.addParameter("@PIDList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["PIDList"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The outcome is parsed from "code|message" in the first cell, with the same
                // IndexOf > 0 rule as Refund.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // A database exception is turned into Code -999 and a replaced message.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        #endregion

        #region 他户转认购
        /// <summary>
        /// 查找他户认购定金
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ElseCustomerSmallReservePaymentSearch(String Condition)
        {
            // Lists small-reserve deposit payments that belong to other customers in the same
            // precinct. It uses an inline parameterized SELECT instead of a stored procedure, and
            // it takes no user from the session.
            Hashtable ht = new Hashtable();
            // The condition string is parsed like the others, but no UserID is added because the
            // query does not use one.
            ht = StringToHashTable(Condition, '§', '=', true);

            // An empty or missing CustomerID becomes "0". Then "a.CustomerID <> @CustomerID"
            // excludes nobody with a real ID. PrecinctID gets the same treatment, so an empty
            // precinct matches only rows whose PrecinctID is 0.
            String CustomerID = PublicFuction.CNullToStr(ht["CustomerID"]) == "" ? "0" : PublicFuction.CNullToStr(ht["CustomerID"]);
            String PrecinctID = PublicFuction.CNullToStr(ht["PrecinctID"]) == "" ? "0" : PublicFuction.CNullToStr(ht["PrecinctID"]);
            // The value under the key BusinessNum is bound as @HouseName and later matched against
            // a.SmallReserveNumber.
            String HouseName = PublicFuction.CNullToStr(ht["BusinessNum"]);
            String CustomerName = PublicFuction.CNullToStr(ht["CustomerName"]);

            ParameterList plist = new ParameterList();
            // Both IDs are bound as BigInt after CNullToInt64, so the "0" strings above become 0.
            plist.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, HouseName);
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);

            DataTable dt = new DataTable();
            // A payment is listed only when all of these hold: neither the payment nor its small
            // reserve is cancelled; the reserve has BStatus 0, 1 or 5 and IsSubmitCheck 2; and its
            // charge detail still has PaidBalance above 0. In addition, no non-cancelled payment
            // may point at this payment through RefPaymentID, and the listed ChargeType and
            // SubjectCode values are excluded. HouseName falls back to the precinct's
            // CRM_HouseInfo row when the reserve has no house.
            String SelectSql = "select 0 as IsTurnTo,a0.ID as PaymentID,a.ID as SmallReserveID,a.SmallReserveNumber,ISNULL(b.HouseName,c.HouseName) as HouseName, d.CustomerName,a.EarnestSum,a0.BillNum,e.PaidBalance as PaidEarnestSum,a0.ChargePaid \r\n"
                            + "from Sales_Charge_ChargePayment a0  with(nolock) \r\n"
                            + "inner join Sales_SmallReserve a with(nolock) on a.ID = a0.SmallReserveID \r\n"
                            + "left join CRM_HouseInfo b with(nolock) on b.ID = a.HouseID \r\n"
                            + "left join CRM_HouseInfo c with(nolock) on c.ID = a.PrecinctID \r\n"
                            + "left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID = a.CustomerID \r\n"
                            + "left join Sales_Charge_ShouldChargeDetail e with(nolock) on e.SmallReserveID = a.ID  and e.ChargeType not in ('11','12') \r\n"
                            + "where a.CustomerID <> @CustomerID and a.PrecinctID = @PrecinctID and a.IsCanceled = 0 and a.BStatus in (0,1,5) and a.IsSubmitCheck =2 and e.PaidBalance > 0 \r\n"
                            + "and a0.IsCanceled = 0 \r\n"
                            + "and a0.ID not in (select RefPaymentID from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0) \r\n"
                            + "and a0.ChargeType not in ('11','12') and a0.SubjectCode not in ('300105','300158') \r\n";
            // Text filters are added only when they are non-empty. The '%' wildcards are joined in
            // SQL around the bound value, so "A1" matches any number that contains "A1", and '%'
            // or '_' typed by the user act as wildcards.
            if (HouseName != "")
            {
                SelectSql = SelectSql + " and a.SmallReserveNumber like '%' + @HouseName + '%' \r\n";
            }
            // The customer-name filter follows the same pattern, applied to d.CustomerName.
            if (CustomerName != "")
            {
                SelectSql = SelectSql + " and d.CustomerName like '%' + @CustomerName + '%' \r\n";
            }
            // Rows are ordered by small reserve ID, highest first.
            SelectSql = SelectSql + " order by a.ID desc \r\n";

            // There is no try here, so a query failure reaches the caller as an exception.
            DataSource.Query(SelectSql, plist, dt);
            return dt;
        }
        #endregion

        #region 前台核对
        /// <summary>
        /// 前台核对
        /// </summary>
        /// <returns></returns>
        public ReturnCode PaymentCheck(String insert_string)
        {
            // Records the front-desk check of a payment through Finance_Charge_PaymentCheck. It
            // carries the bill, settlement type, bank account, paid date, tax split and commission
            // charge.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session stamp run before the try, as in every write method here.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_Charge_PaymentCheck";
            try
            {
                ParameterList pl = new ParameterList();
                // The form sends the payment ID under the key PID, and it is bound as @PaymentID.
                pl.addParameter("@PaymentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, PublicFuction.CNullToStr(ht["BillNum"]));
                pl.addParameter("@CheckRemark", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(ht["CheckRemark"]));
                pl.addParameter("@OpType", SqlDbType.TinyInt, 0, PublicFuction.CNullToStr(ht["OpType"]));
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["SquareTypeID"]));
                pl.addParameter("@BankAccountValue", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BankAccountValue"]));
                pl.addParameter("@PaidDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidDate"]));
                // NoTaxPaid, TaxPaid and CommissionCharge are bound as Decimal after CNullToDec.
                // CommissionChargePaymentID is the ID that GetPaymentInfo returned.
                pl.addParameter("@NoTaxPaid", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["NoTaxPaid"]));
                pl.addParameter("@TaxPaid", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["TaxPaid"]));
                pl.addParameter("@CommissionChargePaymentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["CommissionChargePaymentID"]));
                pl.addParameter("@CommissionCharge", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["CommissionCharge"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The first result cell in the form "code|message" decides Code and Summary when a
                // code precedes the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception inside the try gives Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        #endregion
        #endregion

        #region 单据查询
        #region 单据应收明细
        /// <summary>
        /// Receivables detail by document, through Finance_FinanceDetail_Search. It binds
        /// statistics date, area and city lists, precinct, check flags and several date ranges.
        /// </summary>
        public DataTable FinanceDetailSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginDate"]));
            plist.addParameter("@StatisticsDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["StatisticsDate"]));
            // GroupAreaIDs and CityIDs are passed as text lists of up to 8000 characters,
            // unchanged. IsCheck here also skips the '∝' conversion used in ChargePaymentSearch.
            plist.addParameter("@GroupAreaIDs", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            plist.addParameter("@CityIDs", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["CityIDs"]));
            // PrecinctID is bound as BigInt after CNullToInt64. A missing value goes through the
            // same conversion.
            plist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCheck"]));
            plist.addParameter("@PrecinctType", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["PrecinctType"]));
            // IsByCheckDate, IsHasReserve and IsFMonthSum are TinyInt switches. The procedure
            // decides what they change.
            plist.addParameter("@IsByCheckDate", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsByCheckDate"]));
            plist.addParameter("@IsHasReserve", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsHasReserve"]));
            plist.addParameter("@BeginChargeCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginChargeCheckDate"]));
            plist.addParameter("@EndChargeCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndChargeCheckDate"]));
            plist.addParameter("@BeginContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            plist.addParameter("@IsFMonthSum", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsFMonthSum"]));
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the table that Finance_FinanceDetail_Search fills.
            ReturnCode returnCode = DataSource.RunProc("Finance_FinanceDetail_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 应收账款统计表
        /// <summary>
        /// 查询统计表明细
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FinanceUnPaidDetailSearch(String Condition)
        {
            // Detail rows of the receivables statistics report, through
            // Finance_UnPaidDetail_Search. It has the widest set of date ranges in this class:
            // check, charge-check, payment, contract and mortgage-handling dates.
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@StatisticsDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["StatisticsDate"]));
            plist.addParameter("@GroupAreaIDs", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            plist.addParameter("@CityIDs", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["CityIDs"]));
            plist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            // IsCheck and IsSubmitCheck are passed as text lists without '∝' conversion, so the
            // client must already send them in the form the procedure expects.
            plist.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCheck"]));
            plist.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]));
            plist.addParameter("@PrecinctType", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["PrecinctType"]));
            plist.addParameter("@IsByCheckDate", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsByCheckDate"]));
            plist.addParameter("@BeginCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginCheckDate"]));
            plist.addParameter("@EndCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndCheckDate"]));
            plist.addParameter("@BeginChargeCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginChargeCheckDate"]));
            plist.addParameter("@EndChargeCheckDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndChargeCheckDate"]));
            plist.addParameter("@BeginRealDoDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginRealDoDate"]));
            plist.addParameter("@EndRealDoDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndRealDoDate"]));
            plist.addParameter("@BeginContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            plist.addParameter("@BeginMortgageHandleDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginMortgageHandleDate"]));
            plist.addParameter("@EndMortgageHandleDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndMortgageHandleDate"]));
            // MortgageCheckProcessID, PaidType and HandleType are VarChar(100) filters taken as
            // received.
            plist.addParameter("@MortgageCheckProcessID", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
            plist.addParameter("@PaidType", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["PaidType"]));
            plist.addParameter("@HandleType", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HandleType"]));
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The filled table is returned.
            ReturnCode returnCode = DataSource.RunProc("Finance_UnPaidDetail_Search", plist, dt);
            return dt;
        }

        /// <summary>
        /// 判断是否存在收款，如果存在，则签约/认购/小定单个维度的字段是不允许修改了
        /// </summary>
        /// <param name="BusinessID">业务维度ID</param>
        /// <param name="BusinessType">0：签约，1：认购，2：小定</param>
        /// <returns></returns>
        public static Boolean JudgeIsExistPayment(String BusinessID, int BusinessType)
        {
            // The result starts as false and is set true only when the query returns ReturnV "1".
            Boolean blnIsExist = false;
            // An empty BusinessID becomes "0", and the "> 0" guards in every branch then make the
            // direct check false. A null BusinessID is not caught by this comparison and goes
            // straight to CNullToInt64.
            if (BusinessID == "")
            {
                BusinessID = "0";
            }
            try
            {
                DataTable dtTemp = new DataTable();
                String strSql = "";
                // For a contract (type 0) the check is, in order: payments on the contract itself,
                // then on its ReserveID, then on its SmallReserveID. It stops at the first hit.
                // When no contract row exists the variables stay NULL, "NULL > 0" is not true, and
                // the batch returns 0.
                if (BusinessType == 0)
                {
                    strSql = "declare @BusinessID int \r\n"
                              + "set @BusinessID = " + PublicFuction.CNullToInt64(BusinessID) + "  \r\n"
                              + "declare @ReserveID bigint,@SmallReserveID bigint \r\n"
                              + "select @ReserveID = ReserveID,@SmallReserveID = SmallReserveID from Sales_Contract with(nolock) where ID = @BusinessID \r\n"
                              + "if exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and ContractID = @BusinessID and ContractID > 0) \r\n"
                              + "begin \r\n "
                              + " 	select 1 as ReturnV \r\n"
                              + "end  \r\n"
                              + "else if (@ReserveID > 0 and exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and ReserveID = @ReserveID) ) \r\n"
                              + "begin \r\n"
                              + " 	select 1 as ReturnV \r\n"
                              + "end  \r\n"
                              + "else if ( @SmallReserveID > 0 and exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and SmallReserveID = @SmallReserveID) ) \r\n"
                              + "begin \r\n"
                              + " 	select 1 as ReturnV \r\n"
                              + "end  \r\n"
                              + "else  \r\n"
                              + "begin \r\n "
                              + " 	select 0 as ReturnV \r\n"
                              + "end  \r\n";

                }
                else if (BusinessType == 1)
                {
                    // For a reserve (type 1), a reserve with no payments of its own still returns
                    // 1 when its small reserve has a non-cancelled payment. For example, reserve
                    // 42 with SmallReserveID 7, where 7 has a live payment, gives true.
                    strSql = "declare @BusinessID int \r\n"
                            + "set @BusinessID = " + PublicFuction.CNullToInt64(BusinessID) + "  \r\n"
                            + "declare @SmallReserveID bigint \r\n"
                            + "select @SmallReserveID = SmallReserveID from Sales_Reserve with(nolock) where ID = @BusinessID \r\n"
                            + "if exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and ReserveID = @BusinessID and ReserveID > 0) \r\n"
                            + "begin \r\n "
                            + " 	select 1 as ReturnV \r\n"
                            + "end  \r\n"
                            + "else if ( @SmallReserveID > 0 and exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and SmallReserveID = @SmallReserveID) ) \r\n"
                            + "begin \r\n"
                            + " 	select 1 as ReturnV \r\n"
                            + "end  \r\n"
                            + "else  \r\n"
                            + "begin \r\n "
                            + " 	select 0 as ReturnV \r\n"
                            + "end  \r\n";
                }
                else if (BusinessType == 2)
                {
                    // For a small reserve (type 2) only its own non-cancelled payments count.
                    strSql = "declare @BusinessID int \r\n"
                             + "set @BusinessID = " + PublicFuction.CNullToInt64(BusinessID) + "  \r\n"
                             + "if exists (select 1 from Sales_Charge_ChargePayment with(nolock) where IsCanceled = 0 and SmallReserveID = @BusinessID and SmallReserveID > 0) \r\n"
                             + "begin \r\n "
                             + " 	select 1 as ReturnV \r\n"
                             + "end  \r\n"
                             + "else  \r\n"
                             + "begin \r\n "
                             + " 	select 0 as ReturnV \r\n"
                             + "end  \r\n";
                }
                // A BusinessType other than 0, 1 or 2 leaves strSql empty, so no query runs and
                // false is returned.
                if (strSql != "")
                {
                    dtTemp = new DataTable();
                    DataSource.Query(strSql, null, dtTemp);
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        // ReturnV is compared as text, so only the value 1 counts as existing.
                        if (dtTemp.Rows[0]["ReturnV"].ToString() == "1")
                        {
                            blnIsExist = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed check reads the same as "no payment", because the method returns false
                // on any exception.
                blnIsExist = false;
            }
            return blnIsExist;
        }
        #endregion

        #region 应收账款逾期管理
        #region 逾期延期签呈查询
        /// <summary>
        /// Search over delay-approval requests for overdue receivables, through
        /// Sales_ShouldChargeDelayApprove_Search. It filters by customer, house, contract number,
        /// house ID, delay status and a date range.
        /// </summary>
        public DataTable ShouldChargeDelayApproveSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            // ContractNumber is bound as VarChar(20), and the other text filters as VarChar(100).
            plist.addParameter("@ContractNumber", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["ContractNumber"]));
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["HouseID"]));
            // DelayStatus is a multi-select list, so "1∝2" becomes "1,2".
            plist.addParameter("@DelayStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["DelayStatus"]).Replace("∝", ","));
            plist.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginDate"]));
            plist.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDate"]));
            plist.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the table that the procedure fills.
            ReturnCode returnCode = DataSource.RunProc("Sales_ShouldChargeDelayApprove_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 应收账款逾期统计表
        /// <summary>
        /// Overdue receivables statistics, through Finance_ShouldChargeOverdue_Search. It takes
        /// ranges of overdue days and overdue amount plus a delay flag.
        /// </summary>
        public DataTable ShouldChargeOverdueSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BusinessNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 4, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            // The day range binds as Int after CNullToInt and the amount range as Decimal after
            // CNullToDec. The procedure decides how an empty end of a range is read.
            plist.addParameter("@BeginOverdueDays", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BeginOverdueDays"]));
            plist.addParameter("@EndOverdueDays", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["EndOverdueDays"]));
            plist.addParameter("@BeginOverdueSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["BeginOverdueSum"]));
            plist.addParameter("@EndOverdueSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["EndOverdueSum"]));
            plist.addParameter("@IsShouldChargeDelay", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["IsShouldChargeDelay"]));
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The filled table is returned.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldChargeOverdue_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 逾期催缴登记
        /// <summary>
        /// Search over overdue follow-up records, through Finance_ShouldChargeOverdueHandle_Search.
        /// It uses the same filters as ShouldChargeOverdueSearch plus an operation-date range.
        /// </summary>
        public DataTable ShouldChargeOverdueHandleSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BusinessNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 4, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginOverdueDays", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["BeginOverdueDays"]));
            plist.addParameter("@EndOverdueDays", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["EndOverdueDays"]));
            plist.addParameter("@BeginOverdueSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["BeginOverdueSum"]));
            plist.addParameter("@EndOverdueSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["EndOverdueSum"]));
            plist.addParameter("@IsShouldChargeDelay", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["IsShouldChargeDelay"]));
            // The BeginOpDate and EndOpDate pair is the only filter not shared with
            // ShouldChargeOverdueSearch.
            plist.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginOpDate"]));
            plist.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndOpDate"]));
            plist.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldChargeOverdueHandle_Search", plist, dt);
            return dt;
        }

        //逾期催收详情
        public Hashtable GetShouldChargeOverdue(String ID)
        {
            // Overdue detail of one receivable line, found by its Sales_Charge_ShouldChargeDetail
            // ID. It gathers the contract's customers, house, amounts, the effective due date and
            // the overdue days.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The CustomerUserInfo CTE joins all customer names of the contract with spaces. FOR
            // XML PATH builds " A B", and STUFF removes the first character, which gives "A B".
            // Because the main query inner-joins this CTE, the contract and its house, a line
            // whose contract has no customer row returns nothing.
            String strSql = "with CustomerUserInfo as \r\n" +
                            "(SELECT ContractID, \r\n" +
                            "	  STUFF((   \r\n" +
                            "		SELECT ' ' + subTitle.CustomerName FROM   \r\n" +
                            "			(select a1.ContractID,b1.CustomerName from   \r\n" +
                            "			Sales_ContractCustomer a1 with(nolock)  \r\n" +
                            "			inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID  \r\n" +
                            "			) as subTitle  \r\n" +
                            "		WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') \r\n" +
                            "		),1, 1, '') AS CustomerName \r\n" +
                            "	FROM Sales_ContractCustomer a with(nolock)  \r\n" +
                            "	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID \r\n" +
                            "	where a.ContractID in (select ContractID from Sales_Charge_ShouldChargeDetail with(nolock) where ID = " + PublicFuction.CNullToInt64(ID) + ") \r\n" +
                            "	GROUP BY a.ContractID \r\n" +
                            ")	  \r\n" +
                            "select a.ID,a.ContractID,c.CustomerName,e.HouseName,a.ChargeType, \r\n" +
                            "case when a.ChargeType = '5' then f.ParamValueName + '-' + \r\n" +
                            "	case when a.Periods = 1 then '一期' \r\n" +
                            "		when a.Periods = 2 then '二期'  \r\n" +
                            "		when a.Periods = 3 then '三期' \r\n" +
                            "		when a.Periods = 4 then '四期' \r\n" +
                            "		when a.Periods = 5 then '五期'  \r\n" +
                            "	else  \r\n" +
                            "		'' \r\n" +
                            "	end  \r\n" +
                            " else f.ParamValueName end as ChargeTypeName \r\n" +
                            " ,a.ShouldChargeSum,a.PaidSum,a.ShouldPaidDate,a.UnPaidSum,a.UnPaidSum as OverdueSum, \r\n" +
                            " case when g.PlanPaidDate is null or g.PlanPaidDate < a.ShouldPaidDate then a.ShouldPaidDate else g.PlanPaidDate end as PlanPaidDate \r\n" +
                            " ,datediff(d,case when g.PlanPaidDate is null or g.PlanPaidDate < a.ShouldPaidDate then a.ShouldPaidDate else g.PlanPaidDate end,getdate()) as OverdueDays \r\n" +
                            ",isnull((select ShouldChargeDelayApproveTaskID  from Sales_Contract a1  \r\n" +
                            "		 where a1.ShouldChargeDelayApproveStatus = 1 and a1.ID = a.ContractID \r\n" +
                            "		),0) as ShouldChargeDelayTaskID \r\n" +
                            " from Sales_Charge_ShouldChargeDetail a with(nolock)   \r\n" +
                            " inner join Sales_Contract b with(nolock) on a.ContractID = b.ID  \r\n" +
                            " inner join CustomerUserInfo c with(nolock) on c.ContractID = b.ID  \r\n" +
                            " inner join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID \r\n" +
                            " left join System_ParamValue f with(nolock) on f.ParamValue = a.ChargeType and  f.ParamTypeID = '25051510' \r\n" +
                            " left join Sales_ShouldChargeOverdue g with(nolock) on g.ID = a.OverdueID \r\n" +
                            " WHERE 1=1 and a.ID = " + PublicFuction.CNullToInt64(ID) + " \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // The detail ID was converted with CNullToInt64 and written into the text twice,
                // in the CTE and in the final WHERE.
                DataSource.Query(strSql, null, dt);

                // Only row 0 is read. No row makes the indexer throw, and the result is an empty
                // Hashtable.
                int i = 0;
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["ChargeType"] = dt.Rows[i]["ChargeType"].ToString();
                ht["ChargeTypeName"] = dt.Rows[i]["ChargeTypeName"].ToString();
                ht["ShouldChargeSum"] = dt.Rows[i]["ShouldChargeSum"].ToString();
                ht["PaidSum"] = dt.Rows[i]["PaidSum"].ToString();
                ht["ShouldPaidDate"] = dt.Rows[i]["ShouldPaidDate"].ToString();
                ht["UnPaidSum"] = dt.Rows[i]["UnPaidSum"].ToString();
                // OverdueSum is UnPaidSum under a second name, because the SELECT aliases the same
                // column twice.
                ht["OverdueSum"] = dt.Rows[i]["OverdueSum"].ToString();
                // PlanPaidDate is the later of ShouldPaidDate and the follow-up record's
                // PlanPaidDate. A missing record falls back to ShouldPaidDate, so an agreed date
                // can only push the deadline later.
                ht["PlanPaidDate"] = dt.Rows[i]["PlanPaidDate"].ToString();
                // OverdueDays counts from that effective date to the server's current date. With
                // ShouldPaidDate on day 0, PlanPaidDate on day 9 and today on day 19, the result
                // is 10. A future date gives a negative number.
                ht["OverdueDays"] = dt.Rows[i]["OverdueDays"].ToString();
                // This is the contract's delay-approval task ID when its
                // ShouldChargeDelayApproveStatus is 1, and 0 otherwise.
                ht["ShouldChargeDelayTaskID"] = dt.Rows[i]["ShouldChargeDelayTaskID"].ToString();
                ht["ContractID"] = dt.Rows[i]["ContractID"].ToString();
            }
            catch (Exception ex)
            {
                // A missing line or a failed query gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //逾期催缴登记新增
        public ReturnCode ShouldChargeOverdueHandleAdd(String insert_string)
        {
            // Adds an overdue follow-up record to a receivable line through
            // Finance_ShouldChargeOverdueHandle_Add.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session read are outside the try, so their exceptions reach the
            // caller.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_ShouldChargeOverdueHandle_Add";
            try
            {
                ParameterList pl = new ParameterList();
                // The line ID arrives under the key SCID.
                pl.addParameter("@ShouldChargeDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["SCID"]));
                // MortgageStatus, OverdueReason and OperateMeasure are code values of at most 10
                // characters. PlanPaidDate is the date that GetShouldChargeOverdue later compares
                // with ShouldPaidDate.
                pl.addParameter("@MortgageStatus", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageStatus"]));
                pl.addParameter("@OverdueReason", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["OverdueReason"]));
                pl.addParameter("@OperateMeasure", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["OperateMeasure"]));
                pl.addParameter("@PlanPaidDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PlanPaidDate"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The outcome is parsed from "code|message" in the first result cell when a code
                // comes before the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception inside the try gives Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }


        //删除
        public ReturnCode OverduHandleDelete(String ID)
        {
            // Deletes one overdue follow-up record through
            // Finance_ShouldChargeOverdueHandle_Delete. It takes a bare ID instead of a name=value
            // string.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // ID goes through CNullToInt, so it has to fit an int even though the parameter is
                // BigInt.
                pl.addParameter("@OverdueID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session is read inside the try. Unlike the string-based write methods, a
                // missing HTTP context here comes back as Code -999 rather than as an exception.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                String Procstring = "Finance_ShouldChargeOverdueHandle_Delete";

                // The result row follows the same "code|message" format as the other write
                // procedures.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is passed through GetReplacedMessage, and Code is set to
                // -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        #endregion
        #endregion

        #region 按揭报表管理
        #region 按揭登记查询
        /// <summary>
        /// Mortgage registration search through Finance_ShouldChargeMortgage_Search. It filters on
        /// business number, house, customer, precinct, contract date range, paid and check states,
        /// and area list.
        /// </summary>
        public DataTable MortgageSearch(String Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BusinessNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 4, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            // IsPaid and IsCheck are multi-select lists. A value such as "0∝1" is sent as "0,1".
            plist.addParameter("@IsPaid", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsPaid"]).Replace("∝", ","));
            plist.addParameter("@IsCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCheck"]).Replace("∝", ","));
            // GroupAreaIDs is passed unchanged as text of up to 8000 characters.
            plist.addParameter("@GroupAreaIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            plist.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldChargeMortgage_Search", plist, dt);
            return dt;
        }
        #endregion

        #region 按揭手续登记
        /// <summary>
        /// 按揭办理登记查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MortgageHandleSearch(String Condition)
        {
            // Search over mortgage handling records through
            // Finance_ShouldChargeMortgageHandle_Search. It adds handling-process, bank,
            // operation-date, status and payment-type filters.
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BusinessNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 4, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            // MortgageCheckProcessID and MortgageBankID are single codes of at most 10 characters,
            // while BStatus and PaidType below accept '∝' lists.
            plist.addParameter("@MortgageCheckProcessID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
            plist.addParameter("@MortgageBankID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageBankID"]));
            plist.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginOpDate"]));
            plist.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndOpDate"]));
            plist.addParameter("@GroupAreaIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            // BStatus and PaidType are joined with '∝' on the client and sent comma-separated.
            plist.addParameter("@BStatus", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BStatus"]).Replace("∝", ","));
            plist.addParameter("@PaidType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["PaidType"]).Replace("∝", ","));
            plist.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_ShouldChargeMortgageHandle_Search", plist, dt);
            return dt;
        }


        //删除
        public ReturnCode MortgageHandleDelete(String ID)
        {
            // Deletes one mortgage handling record through
            // Finance_ShouldChargeMortgageHandle_Delete.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // The ID is converted with CNullToInt before binding as BigInt, as in
                // OverduHandleDelete.
                pl.addParameter("@MortgageID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session user is read inside the try, so a missing context ends as Code -999.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                String Procstring = "Finance_ShouldChargeMortgageHandle_Delete";

                // The outcome is taken from "code|message" in the first result cell when a code
                // precedes the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try becomes Code -999 with a replaced message.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        //按揭手续登记新增
        public ReturnCode MortgageHandleAdd(String insert_string)
        {
            // Registers mortgage handling for a receivable line through
            // Finance_ShouldChargeMortgageHandle_Add.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // The parse and the session stamp run before the try, as in the other add methods.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_ShouldChargeMortgageHandle_Add";
            try
            {
                ParameterList pl = new ParameterList();
                // The receivable line arrives under the key SCID, as in
                // ShouldChargeOverdueHandleAdd.
                pl.addParameter("@ShouldChargeDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["SCID"]));
                pl.addParameter("@MortgageCheckProcessID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
                pl.addParameter("@MortgageOutDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageOutDate"]));
                pl.addParameter("@MortgageBankID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageBankID"]));
                // The bank detail name may be up to 200 characters and the remark up to 1000.
                pl.addParameter("@MortgageBankDetailName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["MortgageBankDetailName"]));
                pl.addParameter("@RiskTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["RiskTypeID"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                pl.addParameter("@DataCompleteDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["DataCompleteDate"]));
                // The completeness flag arrives under the key IsCompleteData. It is converted with
                // CNullToInt64 and bound as @datacomplete.
                pl.addParameter("@datacomplete", SqlDbType.VarChar, 10, PublicFuction.CNullToInt64(ht["IsCompleteData"]));

                // The first result cell's "code|message" text sets Code and Summary when a code
                // precedes the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try become Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }


        #region 按揭回收统计
        //按揭应收明细
        public Hashtable GetShouldChargeMortgage(String ID)
        {
            // Mortgage receivable detail of one Sales_Charge_ShouldChargeDetail line: contract
            // state, customer type, payment type, contract paid total and rate, charge type name,
            // and the mortgage money received on this line.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The CTE joins the contract's customer names with spaces, as in
            // GetShouldChargeOverdue. ContractStatus has two labels chosen by b.IsBackup = 1.
            // CustomerTypeName reads one Sales_CustomerClue row for the same precinct and
            // customer. IsStaff = 1 gives one label and CustomerKind 2 or 3 another, and any other
            // case, or no row at all, gives the default label.
            String strSql = "with CustomerUserInfo as \r\n" +
                            "(SELECT ContractID, \r\n" +
                            "	  STUFF((   \r\n" +
                            "		SELECT ' ' + subTitle.CustomerName FROM   \r\n" +
                            "			(select a1.ContractID,b1.CustomerName from   \r\n" +
                            "			Sales_ContractCustomer a1 with(nolock)  \r\n" +
                            "			inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID  \r\n" +
                            "			) as subTitle  \r\n" +
                            "		WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') \r\n" +
                            "		),1, 1, '') AS CustomerName \r\n" +
                            "	FROM Sales_ContractCustomer a  with(nolock) \r\n" +
                            "	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID \r\n" +
                            "	where a.ContractID in (select ContractID from Sales_Charge_ShouldChargeDetail with(nolock) where ID = " + PublicFuction.CNullToInt64(ID) + ") \r\n" +
                            "	GROUP BY a.ContractID \r\n" +
                            ")	  \r\n" +
                            "select a.ID,a.ContractID,b.ContractNumber as BusinessNum,  \r\n" +
                            "case when b.IsBackup = 1 then '正式-网签合同' else '正式-线下合同' end as ContractStatus,  \r\n" +
                            "isnull((select top 1 case when IsStaff = 1 then '员工'   \r\n" +
                            "		when CustomerKind in (2,3) then '关系客户' else '一般客户' end    \r\n" +
                            "from Sales_CustomerClue where PrecinctID = b.PrecinctID and CustomerID = b.CustomerID),'一般客户') as CustomerTypeName,  \r\n" +
                            "p2.ParamValueName as PaidTypeName,  \r\n" +
                            "e.HouseName,  \r\n" +
                            "c.CustomerName,  \r\n" +
                            "convert(varchar(10),b.ContractDate,120) as ContractDate,  \r\n" +
                            "b.ActualChargeSum,  \r\n" +
                            "isnull(h2.PaidSum,0) as ContractPaidSum,  \r\n" +
                            "case when b.ActualChargeSum  = 0 then '0.00' else convert(varchar(10),convert(decimal(18,2),isnull(h2.PaidSum,0) / b.ActualChargeSum * 100)) end + '%' as Rate,  \r\n" +
                            "case when a.ChargeType = '5' then f.ParamValueName + '-' + \r\n" +
                            "	case when a.Periods = 1 then '一期' \r\n" +
                            "		when a.Periods = 2 then '二期'  \r\n" +
                            "		when a.Periods = 3 then '三期' \r\n" +
                            "		when a.Periods = 4 then '四期' \r\n" +
                            "		when a.Periods = 5 then '五期'  \r\n" +
                            "	else  \r\n" +
                            "		'' \r\n" +
                            "	end  \r\n" +
                            "	else  \r\n" +
                            "		f.ParamValueName \r\n" +
                            "end as ChargeTypeName   \r\n" +
                            ",a.ShouldChargeSum ,isnull(convert(varchar(10),(select max(RealDoDate) from Sales_Charge_ChargePayment with(nolock)  \r\n" +
                            "	where IsCanceled = 0 and ShouldChargeDetailID = a.ID and IsCheck = 1),120),'') as MortgagePaidDate,\r\n" +
                            "(select isnull(sum(ChargePaid),0) from Sales_Charge_ChargePayment with(nolock) \r\n" +
                            "	where IsCanceled = 0 and ShouldChargeDetailID = a.ID and IsCheck = 1 ) as MortgagePaidSum   \r\n" +
                            "from Sales_Charge_ShouldChargeDetail a with(nolock)     \r\n" +
                            "inner join Sales_Contract b with(nolock) on a.ContractID = b.ID    \r\n" +
                            "inner join CustomerUserInfo c with(nolock) on c.ContractID = b.ID   \r\n" +
                            "inner join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID       \r\n" +
                            "left join System_ParamValue f with(nolock) on f.ParamValue = a.ChargeType and  f.ParamTypeID = '25051510'  \r\n" +
                            "left join System_ParamValue p2 with(nolock) on p2.ParamValue = b.PaidType and  p2.ParamTypeID = '25051505' \r\n" +
                            "left join (  \r\n" +
                            "		select sa.ContractID, isnull(sum(sa.ChargePaid),0) as PaidSum   \r\n" +
                            "		from Sales_Charge_ChargePayment sa with(nolock)  \r\n" +
                            "		where  sa.IsCanceled = 0 and sa.ContractID > 0 and sa.ChargeType <=10 and sa.IsCheck = 1  \r\n" +
                            "      group by sa.ContractID   \r\n" +
                            ") h2 on h2.ContractID = a.ContractID  \r\n" +
                            "WHERE 1=1 and a.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // The line ID was written into the text twice, so the query runs with no
                // parameters.
                DataSource.Query(strSql, null, dt);

                // Only row 0 is read. A line whose contract has no customers is dropped by the
                // inner join and leads to an empty Hashtable.
                int i = 0;
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["ContractStatus"] = dt.Rows[i]["ContractStatus"].ToString();
                ht["CustomerTypeName"] = dt.Rows[i]["CustomerTypeName"].ToString();
                ht["PaidTypeName"] = dt.Rows[i]["PaidTypeName"].ToString();
                ht["ContractDate"] = dt.Rows[i]["ContractDate"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
                // ContractPaidSum adds up the contract's non-cancelled, checked payments with
                // ChargeType up to 10. It is 0 when there are none.
                ht["ContractPaidSum"] = dt.Rows[i]["ContractPaidSum"].ToString();
                // Rate is ContractPaidSum / ActualChargeSum * 100, rounded to two decimals, with
                // '%' appended. A paid sum of 300000 on 1000000 gives "30.00%". An ActualChargeSum
                // of 0 gives "0.00%" instead of a division by zero.
                ht["Rate"] = dt.Rows[i]["Rate"].ToString();
                ht["ChargeTypeName"] = dt.Rows[i]["ChargeTypeName"].ToString();
                ht["ShouldChargeSum"] = dt.Rows[i]["ShouldChargeSum"].ToString();
                ht["ContractID"] = dt.Rows[i]["ContractID"].ToString();
                // MortgagePaidDate is the latest RealDoDate among non-cancelled, checked payments
                // on this line, as yyyy-mm-dd, or "" when there are none.
                ht["MortgagePaidDate"] = dt.Rows[i]["MortgagePaidDate"].ToString();
                // MortgagePaidSum is the total of those same payments, and 0 when there are none.
                ht["MortgagePaidSum"] = dt.Rows[i]["MortgagePaidSum"].ToString();

            }
            catch (Exception ex)
            {
                // A missing line or any failure gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //按揭手续登记明细
        public Hashtable GetShouldChargeMortgageHandle(String ID)
        {
            // The same mortgage detail as GetShouldChargeMortgage, but reached through a
            // Sales_ShouldChargeMortgageHandle record. It adds that record's process, bank, risk,
            // completeness, remark and operator fields.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The CTE reaches the contract through the handling record's ShouldChargeDetailID. The
            // mortgage payment subqueries also key on a0.ShouldChargeDetailID, so the totals match
            // those of the underlying receivable line.
            String strSql = "with CustomerUserInfo as \r\n" +
                            "(SELECT ContractID, \r\n" +
                            "	  STUFF((   \r\n" +
                            "		SELECT ' ' + subTitle.CustomerName FROM   \r\n" +
                            "			(select a1.ContractID,b1.CustomerName from   \r\n" +
                            "			Sales_ContractCustomer a1 with(nolock)  \r\n" +
                            "			inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID  \r\n" +
                            "			) as subTitle  \r\n" +
                            "		WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') \r\n" +
                            "		),1, 1, '') AS CustomerName \r\n" +
                            "	FROM Sales_ContractCustomer a with(nolock)  \r\n" +
                            "	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID \r\n" +
                            "	where a.ContractID in (select ContractID from Sales_Charge_ShouldChargeDetail with(nolock) where ID in (select ShouldChargeDetailID from Sales_ShouldChargeMortgageHandle with(nolock) where ID = " + PublicFuction.CNullToInt64(ID) + ")) \r\n" +
                            "	GROUP BY a.ContractID \r\n" +
                            ")	  \r\n" +
                            "select a0.ID,a.ContractID,b.ContractNumber as BusinessNum,  \r\n" +
                            "case when b.IsBackup = 1 then '正式-网签合同' else '正式-线下合同' end as ContractStatus,  \r\n" +
                            "isnull((select top 1 case when IsStaff = 1 then '员工'   \r\n" +
                            "		when CustomerKind in (2,3) then '关系客户' else '一般客户' end    \r\n" +
                            "from Sales_CustomerClue where PrecinctID = b.PrecinctID and CustomerID = b.CustomerID),'一般客户') as CustomerTypeName,  \r\n" +
                            "p2.ParamValueName as PaidTypeName,  \r\n" +
                            "e.HouseName,  \r\n" +
                            "c.CustomerName,  \r\n" +
                            "convert(varchar(10),b.ContractDate,120) as ContractDate,  \r\n" +
                            "b.ActualChargeSum,  \r\n" +
                            "isnull(h2.PaidSum,0) as ContractPaidSum,  \r\n" +
                            "case when b.ActualChargeSum  = 0 then '0.00' else convert(varchar(10),convert(decimal(18,2),isnull(h2.PaidSum,0) / b.ActualChargeSum * 100)) end + '%' as Rate,  \r\n" +
                            "case when a.ChargeType = '5' then f.ParamValueName + '-' + \r\n" +
                            "	case when a.Periods = 1 then '一期' \r\n" +
                            "		when a.Periods = 2 then '二期'  \r\n" +
                            "		when a.Periods = 3 then '三期' \r\n" +
                            "		when a.Periods = 4 then '四期' \r\n" +
                            "		when a.Periods = 5 then '五期'  \r\n" +
                            "	else  \r\n" +
                            "		'' \r\n" +
                            "	end  \r\n" +
                            "	else  \r\n" +
                            "		f.ParamValueName \r\n" +
                            "end as ChargeTypeName   \r\n" +
                            ",a.ShouldChargeSum,isnull(convert(varchar(10),(select max(RealDoDate) from Sales_Charge_ChargePayment  \r\n" +
                            "	where IsCanceled = 0 and ShouldChargeDetailID = a0.ShouldChargeDetailID and IsCheck = 1),120),'') as MortgagePaidDate,\r\n" +
                            "(select isnull(sum(ChargePaid),0) from Sales_Charge_ChargePayment \r\n" +
                            "	where IsCanceled = 0 and ShouldChargeDetailID = a0.ShouldChargeDetailID and IsCheck = 1 ) as MortgagePaidSum,   \r\n" +
                            "a0.Remark,convert(varchar(19),a0.OpDate,120) as OpDate,h.UserName as OpUserName, \r\n" +
                            "a0.MortgageCheckProcessID,a0.MortgageOutDate,a0.MortgageBankID,a0.MortgageBankDetailName,a0.DataCompleteDate,a0.IsDataComplete,a0.RiskTypeID \r\n" +
                            "from Sales_ShouldChargeMortgageHandle a0   with(nolock)   \r\n" +
                            "inner join Sales_Charge_ShouldChargeDetail a with(nolock) on a.ID = a0.ShouldChargeDetailID    \r\n" +
                            "inner join Sales_Contract b with(nolock) on a.ContractID = b.ID    \r\n" +
                            "inner join CustomerUserInfo c with(nolock) on c.ContractID = b.ID   \r\n" +
                            "inner join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID       \r\n" +
                            "left join System_ParamValue f with(nolock) on f.ParamValue = a.ChargeType and  f.ParamTypeID = '25051510'  \r\n" +
                            "left join System_ParamValue p2 with(nolock) on p2.ParamValue = b.PaidType and  p2.ParamTypeID = '25051505' \r\n" +
                            "left join System_Users h with(nolock) on h.UserID = a0.OpUserID   \r\n" +
                            "left join (  \r\n" +
                            "		select sa.ContractID, isnull(sum(sa.ChargePaid),0) as PaidSum   \r\n" +
                            "		from Sales_Charge_ChargePayment sa with(nolock)  \r\n" +
                            "		where  sa.IsCanceled = 0 and sa.ContractID > 0 and sa.ChargeType <=10 and sa.IsCheck = 1  \r\n" +
                            "      group by sa.ContractID   \r\n" +
                            ") h2 on h2.ContractID = a.ContractID  \r\n" +
                            "WHERE 1=1 and a0.ID = " + PublicFuction.CNullToInt64(ID) + "  \r\n" +
                            "";
            DataTable dt = new DataTable();
            try
            {
                // The handling ID was written into the text twice and no parameters are bound.
                DataSource.Query(strSql, null, dt);

                int i = 0;
                // ID here is the handling record's ID (a0.ID), not the receivable line's ID.
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["ContractStatus"] = dt.Rows[i]["ContractStatus"].ToString();
                ht["CustomerTypeName"] = dt.Rows[i]["CustomerTypeName"].ToString();
                ht["PaidTypeName"] = dt.Rows[i]["PaidTypeName"].ToString();
                ht["ContractDate"] = dt.Rows[i]["ContractDate"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
                ht["ContractPaidSum"] = dt.Rows[i]["ContractPaidSum"].ToString();
                ht["Rate"] = dt.Rows[i]["Rate"].ToString();
                ht["ChargeTypeName"] = dt.Rows[i]["ChargeTypeName"].ToString();
                ht["ShouldChargeSum"] = dt.Rows[i]["ShouldChargeSum"].ToString();
                ht["ContractID"] = dt.Rows[i]["ContractID"].ToString();
                ht["MortgagePaidDate"] = dt.Rows[i]["MortgagePaidDate"].ToString();
                ht["MortgagePaidSum"] = dt.Rows[i]["MortgagePaidSum"].ToString();
                ht["Remark"] = dt.Rows[i]["Remark"].ToString();
                // OpDate is formatted in SQL with style 120 to 19 characters, so it keeps the time
                // of day.
                ht["OpDate"] = dt.Rows[i]["OpDate"].ToString();
                ht["OpUserName"] = dt.Rows[i]["OpUserName"].ToString();
                ht["MortgageCheckProcessID"] = dt.Rows[i]["MortgageCheckProcessID"].ToString();
                ht["MortgageOutDate"] = dt.Rows[i]["MortgageOutDate"].ToString();
                ht["MortgageBankID"] = dt.Rows[i]["MortgageBankID"].ToString();
                ht["MortgageBankDetailName"] = dt.Rows[i]["MortgageBankDetailName"].ToString();
                ht["RiskTypeID"] = dt.Rows[i]["RiskTypeID"].ToString();
                ht["DataCompleteDate"] = dt.Rows[i]["DataCompleteDate"].ToString();
                // IsDataComplete is stored as the raw column value rather than as a string. A
                // database NULL arrives as DBNull.Value, which callers must handle.
                ht["IsDataComplete"] = dt.Rows[i]["IsDataComplete"];
            }
            catch (Exception ex)
            {
                // A missing record or a failed query gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //按揭手续登记明细修改
        public ReturnCode MortgageHandleEdit(String insert_string)
        {
            // Updates a mortgage handling record through Finance_ShouldChargeMortgageHandle_Edit.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session read run before the try.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_ShouldChargeMortgageHandle_Edit";
            try
            {
                ParameterList pl = new ParameterList();
                // The record is identified by the key MortgageID, the same ID that
                // GetShouldChargeMortgageHandle returns as ID.
                pl.addParameter("@MortgageID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["MortgageID"]));
                pl.addParameter("@MortgageCheckProcessID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
                pl.addParameter("@MortgageOutDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageOutDate"]));
                pl.addParameter("@MortgageBankID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["MortgageBankID"]));
                pl.addParameter("@MortgageBankDetailName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["MortgageBankDetailName"]));
                pl.addParameter("@RiskTypeID", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["RiskTypeID"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                // DataCompleteDate is declared here as VarChar(1000), compared with 10 in
                // MortgageHandleAdd.
                pl.addParameter("@DataCompleteDate", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["DataCompleteDate"]));
                // The completeness flag comes from the key IsCompleteData, as in
                // MortgageHandleAdd, but is bound here under the name @IsDataComplete as BigInt.
                pl.addParameter("@IsDataComplete", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["IsCompleteData"]));

                // The first result cell's "code|message" text sets the outcome when a code
                // precedes the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try give Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        /// <summary>
        /// 按揭收款明细查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MortgagePaidDetialSearch(String Condition)
        {
            // Mortgage payment detail report through Finance_MortgagePaidDetial_Search. It filters
            // by area list, precinct, and payment, contract and handling date ranges.
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@GroupAreaIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginRealDoDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginRealDoDate"]));
            plist.addParameter("@EndRealDoDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndRealDoDate"]));
            plist.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            plist.addParameter("@BeginMortgageHandleDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginMortgageHandleDate"]));
            plist.addParameter("@EndMortgageHandleDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndMortgageHandleDate"]));
            // MortgageCheckProcessID and PaidType are passed as text of up to 50 characters
            // without '∝' conversion.
            plist.addParameter("@MortgageCheckProcessID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
            plist.addParameter("@PaidType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["PaidType"]));
            plist.addParameter("@SearchSource", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_MortgagePaidDetial_Search", plist, dt);
            return dt;
        }

        /// <summary>
        /// 按揭应收明细查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MortgageShouldChargeDetialSearch(String Condition)
        {
            // Mortgage receivable detail report through Finance_MortgageShouldChargeDetial_Search.
            // It has the same filters as MortgagePaidDetialSearch except payment dates and
            // PaidType.
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@GroupAreaIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["GroupAreaIDs"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            plist.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            plist.addParameter("@BeginMortgageHandleDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginMortgageHandleDate"]));
            plist.addParameter("@EndMortgageHandleDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndMortgageHandleDate"]));
            plist.addParameter("@MortgageCheckProcessID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["MortgageCheckProcessID"]));
            plist.addParameter("@SearchSource", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            plist.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_MortgageShouldChargeDetial_Search", plist, dt);
            return dt;
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region 合同起诉
        #region 合同起诉处理
        //合同起诉信息
        public Hashtable GetContractProsecute(String ID)
        {
            // Loads the data of one contract for the prosecution form: customer names, house,
            // contract amount, paid and unpaid sums, and the current ProsecuteID.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // This query binds @ContractID as a parameter instead of writing the ID into the text,
            // and the same parameter is used in the CTE and in the final WHERE. UnPaidSum is
            // computed in SQL, so 1000000 minus 300000 paid gives 700000.
            String strSql = @"
            with CustomerUserInfo as 
            (SELECT ContractID, 
	              STUFF((   
		            SELECT ' ' + subTitle.CustomerName FROM   
			            (select a1.ContractID,b1.CustomerName from   
			            Sales_ContractCustomer a1  with(nolock)  
			            inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID  
			            ) as subTitle  
		            WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') 
		            ),1, 1, '') AS CustomerName 
	            FROM Sales_ContractCustomer a with(nolock)  
	            inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID 
	            where a.ContractID = @ContractID
	            GROUP BY a.ContractID 
            )	  
            select a.ID,c.CustomerName,e.HouseName, 
            a.ActualChargeSum,a.PaidSum,a.ActualChargeSum-a.PaidSum as UnPaidSum,a.ProsecuteID
            from  Sales_Contract a  with(nolock) 
            inner join CustomerUserInfo c with(nolock) on c.ContractID = a.ID  
            inner join Crm_HouseInfo e with(nolock) on e.ID = a.HouseID  
            WHERE 1=1 and a.ID = @ContractID
                ";
            ParameterList pl = new ParameterList();
            // The ID is converted with CNullToInt64 and bound as BigInt.
            pl.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            try
            {
                // The parameter list goes with the SQL text to DataSource.Query.
                DataSource.Query(strSql, pl, dt);

                // Only row 0 is read. A contract with no customer or house row is dropped by the
                // inner joins and gives an empty Hashtable.
                int i = 0;
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
                ht["PaidSum"] = dt.Rows[i]["PaidSum"].ToString();
                ht["UnPaidSum"] = dt.Rows[i]["UnPaidSum"].ToString();
                // ProsecuteID is read from the contract, so the caller can tell whether a
                // prosecution record is already linked.
                ht["ProsecuteID"] = dt.Rows[i]["ProsecuteID"].ToString();
            }
            catch (Exception ex)
            {
                // Any failure gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //合同起诉处理新增
        public ReturnCode ContractProsecuteHandleAdd(String insert_string)
        {
            // Adds a prosecution record for a contract through
            // Finance_ContractProsecuteHandle_Add.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // Parsing and the session stamp run before the try.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_ContractProsecuteHandle_Add";
            try
            {
                ParameterList pl = new ParameterList();
                // The contract is identified by the key ContractID. The prosecution date is text
                // of at most 10 characters.
                pl.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ContractID"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                pl.addParameter("@ProsecuteDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ProsecuteDate"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The first result cell's "code|message" text sets the outcome when a code
                // precedes the bar.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception inside the try becomes Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        //合同起诉处理修改
        public ReturnCode ContractProsecuteHandleEdit(String insert_string)
        {
            // Updates a prosecution record through Finance_ContractProsecuteHandle_Edit.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            //转化
            Hashtable ht = new Hashtable();
            // The parse and the session stamp come first, outside the try.
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            String Procstring = "Finance_ContractProsecuteHandle_Edit";
            try
            {
                ParameterList pl = new ParameterList();
                // Unlike the add method, the record is identified by the key ID, which is the
                // prosecution record's own ID.
                pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ID"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                pl.addParameter("@ProsecuteDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ProsecuteDate"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));

                // The outcome is parsed from "code|message" as in the other write methods.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception inside the try gives Code -999.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        /// <summary>
        /// 起诉列表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable ContractProsecuteHandleSearch(String Condition)
        {
            // Search over prosecution records through Finance_ContractProsecuteHandle_Search. It
            // filters on business number, house, customer, precinct and an operation-date range.
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in Condition.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList plist = new ParameterList();
            plist.addParameter("@BusinessNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BusinessNum"]));
            plist.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            plist.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 4, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            plist.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginOpDate"]));
            plist.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndOpDate"]));
            plist.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));
            plist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Returns the filled table.
            ReturnCode returnCode = DataSource.RunProc("Finance_ContractProsecuteHandle_Search", plist, dt);
            return dt;
        }

        //合同起诉处理记录详情
        public Hashtable GetContractProsecuteHandleInfo(String ID)
        {
            // Reads one prosecution record, with the contract's ActualChargeSum added through a
            // left join.
            String strReturnCode = String.Empty;
            Hashtable ht = new Hashtable();
            // The ID is bound as @ID. CustomerName, HouseName, PaidSum, UnPaidSum, ProsecuteDate,
            // Remark and RegisterFileID must all come from a.*, because only ActualChargeSum is
            // selected by name. If any of them is absent, the indexer throws and the result is an
            // empty Hashtable.
            String strSql = @"
            select a.*,b.ActualChargeSum 
            from Sales_Prosecute a with(nolock)
            left join Sales_Contract b with(nolock) on b.ID = a.ContractID
            where a.ID =@ID
                ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            try
            {
                // Runs with the bound parameter list.
                DataSource.Query(strSql, pl, dt);

                int i = 0;
                ht["ID"] = dt.Rows[i]["ID"].ToString();
                ht["CustomerName"] = dt.Rows[i]["CustomerName"].ToString();
                ht["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                ht["ActualChargeSum"] = dt.Rows[i]["ActualChargeSum"].ToString();
                ht["PaidSum"] = dt.Rows[i]["PaidSum"].ToString();
                ht["UnPaidSum"] = dt.Rows[i]["UnPaidSum"].ToString();
                // ProsecuteDate goes through PublicFuction.CNullToDate and is then formatted as
                // yyyy-MM-dd.
                ht["ProsecuteDate"] = PublicFuction.CNullToDate(dt.Rows[i]["ProsecuteDate"]).ToString("yyyy-MM-dd");
                // Remark goes through CNullToStr rather than ToString, unlike the other fields.
                ht["Remark"] = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                ht["RegisterFileID"] = dt.Rows[i]["RegisterFileID"].ToString();
            }
            catch (Exception ex)
            {
                // A missing record or any failure gives an empty Hashtable.
                ht = new Hashtable();
            }

            return ht;
        }

        //删除
        public ReturnCode ProsecuteHandleDelete(String ID)
        {
            // Deletes one prosecution record through Finance_ContractProsecuteHandle_Delete.
            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // The ID is converted with CNullToInt before being bound as BigInt, as in the
                // other delete methods.
                pl.addParameter("@ProsecuteID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session user is read inside the try, so a missing context ends as Code -999.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                String Procstring = "Finance_ContractProsecuteHandle_Delete";

                // The result row follows the same "code|message" format as the other write
                // procedures.
                returnCode = DataSource.RunProc(Procstring, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String strReturn = dt.Rows[0][0].ToString();
                    if (strReturn.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(strReturn.Split('|')[0]);
                        returnCode.Summary = strReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try becomes Code -999 with the replaced message.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        #endregion
        #endregion
    }
}
