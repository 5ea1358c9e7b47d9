/*
 * Builds the paged list of used or destroyed bills for the check screen, giving each bill its type
 * name, handler, checker and entry user. The constructor hands fixed select, join, where and order
 * SQL pieces to the PaginationQuery base. When the session holds managed department IDs, it also
 * hands over a declaration of the @DepartmentIDs table variable, which the join SQL then
 * inner-joins on. BindDataNew parses the bind condition twice: SetWhereSql turns it into literal
 * WHERE text, and GetWhereAddSql turns it into stored procedure parameters, each replacing the
 * shared KeyValuePair table. The other public methods each run one lookup for a single bill ID.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib.Ado;
using COSystemLib;
using System.Collections.Generic;
using Newtonsoft.Json;
using COSystemLib.Base;
using System.Web;
using System.Globalization;

namespace WyglClass.Charge
{
    public class ChargePaymentCheckList : PaginationQuery
    {

        /// <summary>
        /// 设置管理部门
        /// </summary>
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            // Only the field changes here. The constructor has already passed GetTempTableSql's
            // result to DefineTempTableSql, and GetFromAndJoinSql reads the session rather than
            // this field, so a new value shows up only in later calls of GetTempTableSql.
            this.ManageDepartmentsID = ManageDepartmentsID;
        }

        /// <summary>
        /// Comma-separated department IDs. An empty string means no department restriction, and
        /// GetTempTableSql then returns no SQL.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;

        /// <summary>
        /// Filter name-to-value pairs parsed from the bind condition. SetWhereSql and
        /// GetWhereAddSql each replace the whole table through their out argument, so it holds the
        /// most recent parse.
        /// </summary>
        private Hashtable KeyValuePair = new Hashtable();

        public ChargePaymentCheckList(string SessionID, string UserID)
        {
            this.UserID = UserID;
            // The key is built from the session ID, so each session gets its own key; session
            // "abc" gives "abc_PRIMARYBUFFERKEY".
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
            // This runs inside the constructor, so ManageDepartmentsID is taken from the same
            // session value that decides the department join in GetFromAndJoinSql.
            this.ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            // This must run after the assignment above, because GetTempTableSql reads
            // ManageDepartmentsID. Called earlier, it would see the empty initial value and
            // declare no @DepartmentIDs table, although the join SQL, built from the session,
            // already refers to that table.
            DefineTempTableSql(GetTempTableSql());
        }


        private string GetSelectKeySql()
        {
            // BillType and BillNum are among the key columns because GetOrderSql sorts by them,
            // and SQL Server requires ORDER BY columns to appear in the select list of a SELECT
            // DISTINCT.
            return "select distinct a.ID,a.BillType , a.BillNum \r\n";
        }

        private string GetSelectDataSql()
        {
            // DISTINCT collapses the repeated rows that the one-to-many detail and business joins
            // produce. Convert style 120 cut to varchar(10) gives yyyy-mm-dd text without the
            // time.
            return @"select distinct a.ID,a.FNAME,a.FNUMBER,a.BillType, a.BillTitle,a.BillCode, b.ParamValueName BillTypeName, a.BillNum, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, c.UserName DealUserName,a.IsDestroy, a.IsCheck, convert(varchar(10),a.CheckDate,120) CheckDate, d.UserName CheckUserName, a.AccountBook, a.CorrectStatus,a.VoucherNum,m.UserName EnterAccountUserName,a.EnterAccountDate ";
        }

        private string GetFromAndJoinSql()
        {
            // b supplies the type name by matching BillType within one fixed parameter type; as an
            // inner join, it drops bills whose type has no such row. For a given business row only
            // one of j, k, l can match, chosen by i.TableName, so the other two come back as NULL.
            string sql = "from Bill_BillUsed a WITH(NOLOCK) \r\n" +
                "inner join System_ParamValue b WITH(NOLOCK) on b.ParamTypeID = '30350005' and b.ParamValue = a.BillType\r\n" +
                "left join System_Users c WITH(NOLOCK) on c.UserID = a.DealUserID\r\n" +
                "left join System_Users d WITH(NOLOCK) on d.UserID = a.CheckUserID\r\n" +
                "left join Bill_BillUsedDetail e WITH(NOLOCK) on e.BillUsedID = a.ID\r\n" +
                " LEFT JOIN dbo.Wygl_Charge_ChargeItem ci ON ci.ID=e.ChargeItemID \r\n" +
                "left join CRM_HouseInfo f WITH(NOLOCK) on f.ID = e.HouseID\r\n" +
                "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n" +
                "LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]\r\n" +
                "LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]\r\n" +
                "LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]\r\n" +
                "LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]\r\n" +
                "LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]\r\n" +
                "left join System_Users m WITH(NOLOCK) on m.UserID = a.EnterAccountUserID\r\n";

            // 增加数据权限限制
            string sManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            // This must agree with GetTempTableSql, which declares @DepartmentIDs only under the
            // same non-empty session value. The inner join keeps only bills whose DrawDepartmentID
            // is in that list.
            if (sManageDepartmentsID.Length > 0)
            {
                sql += "inner join @DepartmentIDs t on t.ID = a.DrawDepartmentID\r\n";
            }

            return sql;
        }

        private string GetWhereSql()
        {
            // This is the start of every WHERE clause, and SetWhereSql appends "and ..." lines
            // after it, so it must stay a complete condition on its own.
            return "where (a.IsUsed = 1 or a.IsDestroy = 1)\r\n";
        }

        private string GetOrderSql()
        {
            return "order by a.BillType , a.BillNum ";
        }


        public override void SetWhereSql(string BindCondition)
        {
            // Each call appends to the current WhereSql rather than starting again from
            // GetWhereSql, so calling this twice on one instance repeats the standard conditions
            // and the filters below.
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
            // Filters are appended in a fixed order, and each line starts with "and" so it can
            // follow the base condition. Text values pass through QuoteText, and numeric ones
            // through CNullToInt64 or ToDecimalText, before they are placed in the SQL.
            string SubSql = string.Empty;

            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // This matches the house and everything below it: the pipe-delimited ancestor path
                // plus the row's own ID must contain |HouseID|. For HouseID 5, a row with
                // AncestorID '|1|5|' and ID 9 gives '|1|5|9|', which matches; a row with ID 15
                // under '|1|' gives '|1|15|', which does not.
                SubSql += "and f.AncestorID + convert(varchar(10),f.ID) + '|' like '%|" + PublicFuction.CNullToInt64(KeyValuePair["HouseID"]).ToString() + "|%'\r\n";
            }

            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                // Dates are compared as yyyy-mm-dd text, which orders the same way as the dates
                // only when the input uses that exact zero-padded format.
                SubSql += "and convert(varchar(10),a.UsedDate,120) >= '" + QuoteText(KeyValuePair["BeginDate"].ToString()) + "'\r\n";
            }

            if (KeyValuePair.ContainsKey("EndDate"))
            {
                SubSql += "and convert(varchar(10),a.UsedDate,120) <= '" + QuoteText(KeyValuePair["EndDate"].ToString()) + "'\r\n";
            }

            if (KeyValuePair.ContainsKey("BeginBillNum"))
            {
                // BillNum is compared as text, so '100' sorts before '99'. Ranges behave
                // numerically only for bill numbers of equal length.
                SubSql += "and a.BillNum >= '" + QuoteText(KeyValuePair["BeginBillNum"].ToString()) + "'\r\n";
            }

            if (KeyValuePair.ContainsKey("EndBillNum"))
            {
                SubSql += "and a.BillNum <= '" + QuoteText(KeyValuePair["EndBillNum"].ToString()) + "'\r\n";
            }

            if (KeyValuePair.ContainsKey("VoucherNum"))
            {
                // VoucherNum and BillCode are substring matches. Any % or _ in the input keeps its
                // LIKE meaning, since QuoteText only doubles single quotes.
                SubSql += "and a.VoucherNum LIKE '%" + QuoteText(KeyValuePair["VoucherNum"].ToString()) + "%'\r\n";
            }

            // A value of "0" means no charge item filter. Otherwise a row must belong to that
            // item, must not come from a deposit detail link, and must not carry either of the two
            // subject codes that the deposit filter below requires.
            if (KeyValuePair.ContainsKey("sChargeItem") && KeyValuePair["sChargeItem"].ToString() != "0")
            {
                SubSql += "and (e.ChargeItemID =" + PublicFuction.CNullToInt64(KeyValuePair["sChargeItem"]).ToString() + " AND i.TableName <> 'Wygl_Charge_ChargeDepositDetail' AND e.SubjectCode NOT IN('302000','302002')) \r\n";

            }

            // 押金
            if (KeyValuePair.ContainsKey("sDepositType") && KeyValuePair["sDepositType"].ToString() != "0")
            {
                // This is the counterpart test: the same ChargeItemID check, but the subject code
                // must be one of those two codes. Setting both filters leaves no rows, because one
                // row's SubjectCode cannot be both in and not in the list.
                SubSql += "and (e.ChargeItemID =" + PublicFuction.CNullToInt64(KeyValuePair["sDepositType"]).ToString() + " AND e.SubjectCode IN('302000','302002')) \r\n";
            }

            if (KeyValuePair.ContainsKey("BillCode"))
            {
                SubSql += "and a.BillCode LIKE '%" + QuoteText(KeyValuePair["BillCode"].ToString()) + "%'\r\n";
            }

            if (KeyValuePair.ContainsKey("BeginClosingDay"))
            {
                // A bill passes if its linked payment, prepayment or deposit row was day-closed on
                // or after this day. The outer parentheses keep the three ORs from breaking out of
                // the AND chain.
                var BeginClosingDay = QuoteText(KeyValuePair["BeginClosingDay"].ToString());
                SubSql += " and (\r\n";
                SubSql += "(Convert(varchar(10),j.ClosingDay,120) >= '" + BeginClosingDay + "' and j.isDayClosing = 1)\r\n";
                SubSql += "or (Convert(varchar(10),k.ClosingDay,120) >= '" + BeginClosingDay + "' and k.isDayClosing = 1)\r\n";
                SubSql += "or (Convert(varchar(10),l.ClosingDay,120) >= '" + BeginClosingDay + "' and l.isDayClosing = 1)\r\n";
                SubSql += " )\r\n";
            }

            if (KeyValuePair.ContainsKey("EndClosingDay"))
            {
                // Both bounds test the same joined row, and only one of j, k, l is non-NULL per
                // row, so the begin and end bounds apply to the same link.
                var EndClosingDay = QuoteText(KeyValuePair["EndClosingDay"].ToString());
                SubSql += " and (\r\n";
                SubSql += "(Convert(varchar(10),j.ClosingDay,120) <= '" + EndClosingDay + "' and j.isDayClosing = 1)\r\n";
                SubSql += "or (Convert(varchar(10),k.ClosingDay,120) <= '" + EndClosingDay + "' and k.isDayClosing = 1)\r\n";
                SubSql += "or (Convert(varchar(10),l.ClosingDay,120) <= '" + EndClosingDay + "' and l.isDayClosing = 1)\r\n";
                SubSql += " )\r\n";
            }

            if (KeyValuePair.ContainsKey("SquareTypeID"))
            {
                // CNullToInt64 turns the value into a number before it is inlined. The three OR
                // terms cover whichever of j, k, l is present on the row.
                var SquareTypeID = PublicFuction.CNullToInt64(KeyValuePair["SquareTypeID"]).ToString();
                SubSql += " and (j.SquareTypeID = " + SquareTypeID + " or k.SquareTypeID = " + SquareTypeID + " or l.SquareTypeID = " + SquareTypeID + ")\r\n";
            }

            if (KeyValuePair.ContainsKey("PrecinctID"))
            {
                var PrecinctID = KeyValuePair["PrecinctID"].ToString();
                // A PrecinctID of "0" adds no filter.
                if (PrecinctID != "0")
                {
                    PrecinctID = PublicFuction.CNullToInt64(PrecinctID).ToString();
                    SubSql += " and (j.PrecinctID = " + PrecinctID + " or k.PrecinctID = " + PrecinctID + " or l.PrecinctID = " + PrecinctID + ")\r\n";
                }
            }

            if (KeyValuePair.ContainsKey("BeginBillFund"))
            {
                var BeginBillFund = KeyValuePair["BeginBillFund"].ToString();
                // An empty value or "0" adds no bound, so a lower bound of exactly zero cannot be
                // requested this way.
                if (BeginBillFund != "" && BeginBillFund != "0")
                {
                    SubSql += "and a.BillFund >= " + ToDecimalText(BeginBillFund) + "\r\n";
                }
            }

            if (KeyValuePair.ContainsKey("EndBillFund"))
            {
                var EndBillFund = KeyValuePair["EndBillFund"].ToString();
                if (EndBillFund != "" && EndBillFund != "0")
                {
                    SubSql += "and a.BillFund <= " + ToDecimalText(EndBillFund) + "\r\n";
                }
            }

            if (KeyValuePair.ContainsKey("CheckBeginDate"))
            {
                var CheckBeginDate = KeyValuePair["CheckBeginDate"].ToString();
                // An empty check date adds nothing. Like the used date, check dates compare as
                // yyyy-mm-dd text.
                if (!string.IsNullOrEmpty(CheckBeginDate))
                {
                    SubSql += "and convert(varchar(10),a.CheckDate,120) >= '" + QuoteText(CheckBeginDate) + "'\r\n";
                }
            }

            if (KeyValuePair.ContainsKey("CheckEndDate"))
            {
                var CheckEndDate = KeyValuePair["CheckEndDate"].ToString();
                if (!string.IsNullOrEmpty(CheckEndDate))
                {
                    SubSql += "and convert(varchar(10),a.CheckDate,120) <= '" + QuoteText(CheckEndDate) + "'\r\n";
                }
            }

            if (KeyValuePair.ContainsKey("SpecialRemark"))
            {
                var SpecialRemark = KeyValuePair["SpecialRemark"].ToString();
                if (!string.IsNullOrEmpty(SpecialRemark))
                {
                    // "0" keeps bills with a NULL or empty remark, and "1" keeps those with text;
                    // any other value adds nothing.
                    if (SpecialRemark == "0") SubSql += "and isnull(a.SpecialRemark,'')=''  \r\n";
                    if (SpecialRemark == "1") SubSql += "and isnull(a.SpecialRemark,'')!=''  \r\n";
                }
            }

            if (KeyValuePair.ContainsKey("IsGZ"))
            {
                var IsGZ = KeyValuePair["IsGZ"].ToString();
                if (!string.IsNullOrEmpty(IsGZ))
                {
                    // The test is on j, so under "0" rows with no payment link also drop out.
                    // Their j.SubjectCode is NULL, and NULL <> '300135' is not true.
                    if (IsGZ == "0") SubSql += "and j.SubjectCode<>'300135'  \r\n";
                    if (IsGZ == "1") SubSql += "and j.SubjectCode ='300135'  \r\n";
                }
            }

            if (KeyValuePair.ContainsKey("ChargeItemInTypeID"))
            {
                var ChargeItemInTypeID = KeyValuePair["ChargeItemInTypeID"].ToString();
                if (!string.IsNullOrEmpty(ChargeItemInTypeID))
                {
                    // ToIdList rebuilds the comma list from parsed integers before it goes into IN
                    // (...).
                    SubSql += "and ci.ChargeItemInTypeID in (" + ToIdList(ChargeItemInTypeID) + ") ";
                }
            }

            WhereSql += SubSql;
            DefineWhereSql(WhereSql);
        }

        private static string QuoteText(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal; a'b
            // becomes a''b.
            return value.Replace("'", "''");
        }

        private static string ToDecimalText(string value)
        {
            // Parses with the invariant culture, which accepts a sign, thousands separators and a
            // decimal point, then writes the number back plainly: "1,234.50" becomes "1234.50".
            // Input that is not a number throws FormatException, which stops the WHERE build.
            return decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        private static string ToIdList(string value)
        {
            List<string> ids = new List<string>();
            // Splits on commas, trims each piece, skips empty pieces and parses the rest as Int64,
            // so " 3, 5,,7" gives "3,5,7". A non-numeric piece throws FormatException, and a
            // string of only commas and spaces gives an empty string.
            foreach (string part in value.Split(','))
            {
                string item = part.Trim();
                if (item.Length > 0)
                {
                    ids.Add(Convert.ToInt64(item, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                }
            }
            return string.Join(",", ids.ToArray());
        }

        /// <summary>
        /// 收费项目名称
        /// </summary>
        public string GetChargeItemNames(string BillUsedID)
        {
            // The scalar function yields one row with one column, which Rows[0][0] reads. The ID
            // is converted to Int64 before it is bound.
            string sql = "select dbo.F_GetChargeItemNamesByBill(@BillUsedID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillUsedID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(BillUsedID));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return PublicFuction.CNullToStr(dt.Rows[0][0]);
        }

        /// <summary>
        /// 铺类型名称
        /// </summary>
        public string GetSquareTypeNames(string BillUsedID)
        {
            // Follows the same pattern as GetChargeItemNames, using the square type function.
            string sql = "select dbo.F_GetSquareTypeNamesByBill(@BillUsedID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillUsedID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(BillUsedID));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return PublicFuction.CNullToStr(dt.Rows[0][0]);
        }

        /// <summary>
        /// 发票明细是否可同步财务系统
        /// </summary>
        public int GetDataSyncToCW(string ID)
        {
            int flag = 0;
            // Returns 1 when any joined row meets one of three rules, otherwise 0. The rules are:
            // a payment whose precinct is flagged for sync and whose charge item in-type is not 2;
            // a prepayment whose precinct is flagged and whose subject code is not 301002; or a
            // deposit detail whose precinct is flagged. An ID with no bill matches no row and
            // gives 0.
            string sql = "select 1 from Bill_BillUsed a " +
 " left join Bill_BillUsedDetail e WITH(NOLOCK) on e.BillUsedID = a.ID " +
 " LEFT JOIN dbo.Wygl_Charge_ChargeItem ci ON ci.ID=e.ChargeItemID " +
 " LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id] " +
 " LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id] " +
 " LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID] " +
 " LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID] " +
 " LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID] " +
 " left join CRM_HouseInfo p1 WITH(NOLOCK) on p1.ID = j.PrecinctID " +
 " left join CRM_HouseInfo p2 WITH(NOLOCK) on p2.ID = k.PrecinctID " +
 " left join CRM_HouseInfo p3 WITH(NOLOCK) on p3.ID = l.PrecinctID " +
 " where a.ID=@ID and ((p1.IsDataSyncToCW=1 and ci.ChargeItemInTypeID!=2) or (p2.IsDataSyncToCW=1 and k.SubjectCode!='301002') or (p3.IsDataSyncToCW=1)) ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                flag = 1;
            }
            return flag;
        }

        /// <summary>
        /// 返回临时表创建SQL
        /// </summary>
        public string GetTempTableSql()
        {
            string TempSql = "";
            // Declares the @DepartmentIDs table variable that GetFromAndJoinSql joins on, and
            // fills it by splitting the comma list with f_splitstr. Quotes are doubled so the list
            // stays one literal. An empty list returns "", which matches the case where the join
            // is left out.
            if (ManageDepartmentsID.Length > 0)
            {
                TempSql += "declare @DepartmentIDs table(ID bigint)\r\n" +
                    "insert @DepartmentIDs\r\n" +
                    "select F1 from dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')";
            }
            return TempSql;
        }

        /// <summary>
        /// 获取收缴单列表数据
        /// </summary>
        /// <param name="BindCondition">绑定条件</param>
        /// <param name="pageSize">当前页Size</param>
        /// <param name="curPage">当前页</param>
        /// <param name="total">总计</param>
        public DataTable BindDataNew(string BindCondition, int pageSize, int curPage, out int total)
        {
            total = 0;
            ParameterList pl = new ParameterList();
            // SetWhereSql runs first and leaves WhereSql and KeyValuePair updated. GetWhereAddSql
            // then parses BindCondition again and adds the filter values as procedure parameters.
            SetWhereSql(BindCondition);
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            // @UserID comes from SystemUsers.UserID, not from the UserID passed to the
            // constructor.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_ChargePaymentCheckList", pl, ds);
            // The procedure is expected to return the page rows, then a one-row count table. Any
            // other table count gives an empty DataTable with total 0.
            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return dt;
        }

        private ParameterList GetWhereAddSql(string BindCondition, ParameterList pl)
        {
            string SubSql = GetStandardWhereSql(BindCondition, out KeyValuePair);
            // The standard condition text goes to the procedure as @PairSql, declared as
            // varchar(8000).
            pl.addParameter("@PairSql", SqlDbType.VarChar, 8000, SubSql);
            // Unlike SetWhereSql, values pass through here as they came. A "0" for sChargeItem,
            // PrecinctID or the fund bounds still becomes a parameter, and empty dates are sent as
            // empty strings.
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
            }

            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginDate"]));
            }

            if (KeyValuePair.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndDate"]));
            }

            if (KeyValuePair.ContainsKey("BeginBillNum"))
            {
                // BeginBillNum is trimmed before it is sent.
                pl.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BeginBillNum"]).Trim());
            }

            if (KeyValuePair.ContainsKey("EndBillNum"))
            {
                pl.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["EndBillNum"]));
            }

            if (KeyValuePair.ContainsKey("VoucherNum"))
            {
                pl.addParameter("@VoucherNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["VoucherNum"]));
            }

            // 非押金
            if (KeyValuePair.ContainsKey("sChargeItem"))
            {
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["sChargeItem"]));
            }

            // 押金
            if (KeyValuePair.ContainsKey("sDepositType"))
            {
                pl.addParameter("@DepositType", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["sDepositType"]));
            }

            if (KeyValuePair.ContainsKey("BillCode"))
            {
                pl.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BillCode"]));
            }

            if (KeyValuePair.ContainsKey("BeginClosingDay"))
            {
                pl.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginClosingDay"]));
            }

            if (KeyValuePair.ContainsKey("EndClosingDay"))
            {
                pl.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndClosingDay"]));
            }

            if (KeyValuePair.ContainsKey("SquareTypeID"))
            {
                // SquareTypeID goes to the procedure as text of up to 1000 characters, while
                // SetWhereSql reduces it to a single Int64.
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["SquareTypeID"]));
            }

            if (KeyValuePair.ContainsKey("PrecinctID"))
            {
                pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(KeyValuePair["PrecinctID"]));
            }

            if (KeyValuePair.ContainsKey("BeginBillFund"))
            {
                pl.addParameter("@BeginBillFund", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["BeginBillFund"]));
            }

            if (KeyValuePair.ContainsKey("EndBillFund"))
            {
                pl.addParameter("@EndBillFund", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["EndBillFund"]));
            }

            if (KeyValuePair.ContainsKey("CheckBeginDate"))
            {
                pl.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CheckBeginDate"]));
            }

            if (KeyValuePair.ContainsKey("CheckEndDate"))
            {
                pl.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CheckEndDate"]));
            }

            if (KeyValuePair.ContainsKey("SpecialRemark"))
            {
                pl.addParameter("@SpecialRemark", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["SpecialRemark"]));
            }

            if (KeyValuePair.ContainsKey("IsGZ"))
            {
                pl.addParameter("@IsGZ", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsGZ"]));
            }

            if (KeyValuePair.ContainsKey("ChargeItemInTypeID"))
            {
                pl.addParameter("@ChargeItemInTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ChargeItemInTypeID"]));
            }

            // The keys from PaidBeginDate onward reach only the procedure; SetWhereSql builds no
            // WHERE text for them.
            if (KeyValuePair.ContainsKey("PaidBeginDate"))
            {
                pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["PaidBeginDate"]));
            }

            if (KeyValuePair.ContainsKey("PaidEndDate"))
            {
                pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["PaidEndDate"]));
            }

            if (KeyValuePair.ContainsKey("IsEnterAccount"))
            {
                pl.addParameter("@IsEnterAccount", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsEnterAccount"]));
            }

            if (KeyValuePair.ContainsKey("IsFNAME"))
            {
                pl.addParameter("@IsFNAME", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsFNAME"]));
            }

            if (KeyValuePair.ContainsKey("FName"))
            {
                pl.addParameter("@FName", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(KeyValuePair["FName"]));
            }

            if (KeyValuePair.ContainsKey("VoucherID"))
            {
                // VoucherID is bound as bigint and VoucherType as int, after conversion.
                pl.addParameter("@VoucherID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["VoucherID"]));
            }
            if (KeyValuePair.ContainsKey("VoucherType"))
            {
                pl.addParameter("@VoucherType", SqlDbType.Int, 4, PublicFuction.CNullToInt(KeyValuePair["VoucherType"]));
            }

            if (KeyValuePair.ContainsKey("NCNo"))
            {
                pl.addParameter("@NCNo", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(KeyValuePair["NCNo"]));
            }

            return pl;
        }
    }
}
