/*
 * Lists and maintains charge reminder letters and their follow-up records by building T-SQL text
 * against the letter, charge-detail, house, user and parameter tables and running it through the
 * inherited DataSource. The constructor hands select, from, where and order fragments to the
 * PaginationQuery base. SetWhereSql fills the KeyValuePair table from a bind condition, and both
 * GetWhereAddSql overloads read that table, so SetWhereSql must run before either of them. The
 * list methods then run an inline query, a stored procedure or a cached key query. The remaining
 * methods read or write a single letter's details, investigations, bad-debt state and files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Collections;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace WyglClass.Charge
{
    /// <summary>
    /// 催缴函列表
    /// </summary>
    public class ChargeRemiderLetterList:PaginationQuery
    {
        /// <summary>
        /// Filter values parsed from the bind condition, keyed by names such as CustomerName or
        /// BeginDate; SetWhereSql replaces this table through an out argument, so it is empty until
        /// SetWhereSql has run.
        /// </summary>
        private Hashtable KeyValuePair = new Hashtable();
        public ChargeRemiderLetterList()
        {

        }

        /// <summary>
        /// Registers the SQL fragments with the base class in the order key, data, from, where,
        /// order; UserID is stored before the fragments are defined.
        /// </summary>
        public ChargeRemiderLetterList(string SessionID,string UserID)
        {
            this.UserID = UserID;
            // The session id prefix keeps each session's buffered key list apart in DataBuffer;
            // GetBufferKeyNew stores and reads under this key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// The key query selects only letter IDs over the same joins and filters as the data query,
        /// so a page of keys can be fetched before the full rows.
        /// </summary>
        private string GetSelectKeySql()
        {
            string SelectKeySql = "select distinct a.ID\r\n";
            return SelectKeySql;
        }
        private string GetSelectDataSql()
        {
            // Phone joins the three contact numbers with spaces, and IsNull turns a missing number
            // into an empty string so one NULL does not null the whole value. AccountAge uses
            // DATEDIFF(YEAR), which counts year boundaries crossed, so a start in December and a
            // current date in the next January already give 1.
            string SelectDataSql = "select distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName, IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,convert(varchar(10),a.LastOperatorDate,121) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName, p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,a.LastDetailReason,  CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,I.LackChargeSum , DATEDIFF(YEAR,I.calcstartdate,GETDATE()) as AccountAge,du.UserName as DealUserName   \r\n";
            return SelectDataSql;
        }
        private string GetFromAndJoinSql()
        {
            // Subquery i gives one row per letter: the earliest calc start, the latest calc end
            // and the sum of ActualChargeSum minus PaidChargeSum over the linked details, for
            // example 300-100 plus 50-50 gives 200. The x join matches on pipe-delimited ancestor
            // paths: a house 9 with AncestorID "|1|4|" becomes "|1|4|9|" and matches an operator
            // row for house 4. The one-to-many joins can repeat a letter, which the distinct in
            // the select collapses.
            string FromAndJoinSql = "FROM Wygl_Charge_ChargeReminderLetter a \r\nLEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON a.CustomerID=b.ID \r\nLEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\nLEFT JOIN Wygl_Charge_ReminderAndCharge c  with (nolock) ON a.ID = c.ReminderID \r\nLEFT JOIN [Wygl_Charge_CustomerChargeDetail] d  with (nolock) ON c.ChargeDetailID = d.ID \r\nLEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus\r\nLEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult\r\nLEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType\r\nLEFT JOIN System_Users e  with (nolock) ON a.LastUserID = e.UserID \r\nLEFT JOIN System_Users du  with (nolock) ON a.DealUserID = du.UserID \r\nLEFT JOIN CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID\r\nLEFT JOIN CRM_OperatorHouse x  with (nolock) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\nLEFT JOIN Wygl_Charge_ReminderAndCharge g  with (nolock) ON a.ID = g.ReminderID \r\nLEFT JOIN [Wygl_Charge_CustomerChargeDetail] h  with (nolock) ON g.ChargeDetailID = h.ID \r\nLEFT JOIN \r\n ( \r\n   SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum FROM Wygl_Charge_ReminderAndCharge a  with (nolock) \r\n   LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.ChargeDetailID=b.id \r\n   GROUP BY a.ReminderID \r\n ) i ON i.ReminderID=a.id \r\n";
            return FromAndJoinSql;
        }
        private string GetWhereSql()
        {
            // "1 = 1" lets every appended filter start with "and". Because i is left-joined, a
            // letter with no linked charges has a NULL LackChargeSum and fails the "> 0" test, so
            // only letters with an outstanding amount that are not bad debts are listed.
            string WhereSql = "where 1 = 1 AND a.IsBadDebt=0 AND I.LackChargeSum>0 \r\n";
            return WhereSql;
        }
        private string GetOrderSql()
        {
            string OrderSql = "order by a.ID";
            return OrderSql;
        }

        /// <summary>
        /// Builds the optional filter clauses from KeyValuePair as literal SQL text. Most filters
        /// test the h alias, one charge detail per row, so with distinct a letter is kept if any
        /// one of its linked details matches.
        /// </summary>
        private string GetWhereAddSql()
        {
            string WhereSql = string.Empty;
            // Text values go through SqlText, which doubles single quotes, so a name such as
            // O'Neil becomes O''Neil inside the LIKE pattern.
            if (KeyValuePair.ContainsKey("CustomerName"))
            {
                WhereSql += " and b.CustomerName LIKE '%" + SqlText(KeyValuePair["CustomerName"]) + "%' \r\n";
            }
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                // Style 120 renders yyyy-mm-dd, so the string comparison orders the same way the
                // dates do as long as the supplied bound uses that same format.
                WhereSql += "and convert(varchar(10),h.ShouldChargeDate,120) >= '" + SqlText(KeyValuePair["BeginDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                WhereSql += "and convert(varchar(10),h.ShouldChargeDate,120) <= '" + SqlText(KeyValuePair["EndDate"]) + "'\r\n";
            }

            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                WhereSql += "and convert(varchar(10),h.CalcStartDate,120) >= '" + SqlText(KeyValuePair["CalcStartDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                WhereSql += "and convert(varchar(10),h.CalcEndDate,120) <= '" + SqlText(KeyValuePair["CalcEndDate"]) + "'\r\n";
            }

            // A value of "0" means no charge item was chosen and adds no filter; otherwise
            // SqlNumber allows a comma list such as "3,8" inside IN.
            if (KeyValuePair.ContainsKey("ChargeItemID") && KeyValuePair["ChargeItemID"].ToString() != "0")
            {
                WhereSql += "and h.ChargeItemID in (" + SqlNumber(KeyValuePair["ChargeItemID"]) + ") \r\n";
            }
            if (KeyValuePair.ContainsKey("LastOperatorStartDate"))
            {
                // The LastOperator date bounds are tested against the detail's PaidDate. IsNull
                // with '' makes an unpaid row convert to 1900-01-01, so it passes any end bound
                // and fails any later start bound.
                WhereSql += "and convert(varchar(10),isnull(h.PaidDate,''),120) >= '" + SqlText(KeyValuePair["LastOperatorStartDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("LastOperatorEndDate"))
            {
                WhereSql += "and convert(varchar(10),isnull(h.PaidDate,''),120) <= '" + SqlText(KeyValuePair["LastOperatorEndDate"]) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("ProgressStatus") && KeyValuePair["ProgressStatus"].ToString() != "0")
            {
                WhereSql += "and a.LastProgressStatus =" + SqlNumber(KeyValuePair["ProgressStatus"]) + "\r\n";
            }
            // A ReminderResult of "0" or an empty value adds no filter, so that an empty IN () is
            // never produced.
            if (KeyValuePair.ContainsKey("ReminderResult") && KeyValuePair["ReminderResult"].ToString() != "0" && KeyValuePair["ReminderResult"].ToString().Length>0)
            {
                WhereSql += "and a.LastReminderResult in (" + SqlNumber(KeyValuePair["ReminderResult"]) + ")\r\n";
            }
            // The user filter needs both the id and the display name, and is skipped when the id
            // is "0" or the name is empty.
            if (KeyValuePair.ContainsKey("UserID") && KeyValuePair.ContainsKey("UserName") && KeyValuePair["UserID"].ToString() != "0" && KeyValuePair["UserName"].ToString() != "")
            {
                WhereSql += "and a.LastUserID =" + SqlNumber(KeyValuePair["UserID"]) + "\r\n";

            }
            if (KeyValuePair.ContainsKey("BeginAccount") && KeyValuePair["BeginAccount"].ToString() != "")
            {
                // Account-age bounds use the same year-boundary count as the AccountAge column,
                // but per detail row rather than the letter's earliest start.
                WhereSql += "and DATEDIFF(YEAR,h.calcstartdate,GETDATE()) >=" + SqlNumber(KeyValuePair["BeginAccount"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("EndAccount") && KeyValuePair["EndAccount"].ToString() != "")
            {
                WhereSql += "and DATEDIFF(YEAR,h.calcstartdate,GETDATE()) <=" + SqlNumber(KeyValuePair["EndAccount"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("DealUserID") && KeyValuePair.ContainsKey("DealUserName") && KeyValuePair["DealUserID"].ToString() != "0" && KeyValuePair["DealUserName"].ToString() != "")
            {
                WhereSql += "and a.DealUserID in (" + SqlNumber(KeyValuePair["DealUserID"]) + " )  \r\n";

            }
            return WhereSql;
        }

        /// <summary>
        /// Turns the same KeyValuePair entries into parameters for the
        /// Wygl_Charge_BindChargeReminderLetter procedure. It also adds keys the text builder
        /// ignores, such as HouseID, ReminderList, CustomerType and GroupType, and it passes "0"
        /// values through instead of skipping them, except for the two user filters.
        /// </summary>
        private ParameterList GetWhereAddSql(ParameterList pl)
        {
            // CNullToStr converts the stored object to a string before it is handed to the
            // parameter list.
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToStr(KeyValuePair["HouseID"]));
            }

            if (KeyValuePair.ContainsKey("CustomerName"))
            {
                // Unlike the text filter, the parameter version trims the customer name before it
                // is sent.
                pl.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["CustomerName"]).Trim());
            }
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginDate"]));
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndDate"]));
            }

            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                pl.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcStartDate"]));
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                pl.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcEndDate"]));
            }

            if (KeyValuePair.ContainsKey("ChargeItemID"))
            {
                pl.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(KeyValuePair["ChargeItemID"]));
            }

            if (KeyValuePair.ContainsKey("LastOperatorStartDate"))
            {
                pl.addParameter("@LastOperatorStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["LastOperatorStartDate"]));
            }
            if (KeyValuePair.ContainsKey("LastOperatorEndDate"))
            {
                pl.addParameter("@LastOperatorEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["LastOperatorEndDate"]));
            }
            if (KeyValuePair.ContainsKey("ProgressStatus"))
            {
                pl.addParameter("@ProgressStatus", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ProgressStatus"]));
            }
            if (KeyValuePair.ContainsKey("ReminderResult"))
            {
                pl.addParameter("@ReminderResult", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ReminderResult"]));
            }
            // The UserID key is sent as @ReminderUserID, under the same id-and-name condition the
            // text filter uses.
            if (KeyValuePair.ContainsKey("UserID") && KeyValuePair.ContainsKey("UserName") && KeyValuePair["UserID"].ToString() != "0" && KeyValuePair["UserName"].ToString() != "")
            {
                pl.addParameter("@ReminderUserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToStr(KeyValuePair["UserID"]));

            }
            if (KeyValuePair.ContainsKey("BeginAccount"))
            {
                pl.addParameter("@BeginAccount", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginAccount"]));
            }
            if (KeyValuePair.ContainsKey("EndAccount"))
            {
                pl.addParameter("@EndAccount", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndAccount"]));
            }
            if (KeyValuePair.ContainsKey("DealUserID") && KeyValuePair.ContainsKey("DealUserName") && KeyValuePair["DealUserID"].ToString() != "0" && KeyValuePair["DealUserName"].ToString() != "")
            {
                pl.addParameter("@DealUserID", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(KeyValuePair["DealUserID"]));

            }
            // ReminderList is added only when it is non-empty; the text builder has no matching
            // filter.
            if (KeyValuePair.ContainsKey("ReminderList") && KeyValuePair["ReminderList"].ToString() != "")
            {
                pl.addParameter("@ReminderList", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToStr(KeyValuePair["ReminderList"]));

            }

            if (KeyValuePair.ContainsKey("BeginLastOperatorDate"))
            {
                pl.addParameter("@BeginLastOperatorDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginLastOperatorDate"]));
            }
            if (KeyValuePair.ContainsKey("EndLastOperatorDate"))
            {
                pl.addParameter("@EndLastOperatorDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndLastOperatorDate"]));
            }
            if (KeyValuePair.ContainsKey("CustomerType"))
            {
                pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["CustomerType"]));
            }
            if (KeyValuePair.ContainsKey("GroupType"))
            {
                pl.addParameter("@GroupType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToStr(KeyValuePair["GroupType"]));
            }
            return pl;

        }


        /// <summary>
        /// Parses the bind condition through the base GetStandardWhereSql, which also returns the
        /// filter values into KeyValuePair, then appends the result to WhereSql and re-registers it
        /// with the base class.
        /// </summary>
        public override void SetWhereSql(string BindCondition)
        {
            // This line refreshes KeyValuePair, and every later read of the filters in this class
            // depends on it.
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
            DefineWhereSql(WhereSql);
        }
        /// <summary>
        /// Unpaged list: runs a single ad hoc batch that limits letters to a house subtree and
        /// returns every matching row.
        /// </summary>
        public System.Data.DataTable BindDataNew(string BindCondition)
        {
            string sql = "";
            // Called here to fill KeyValuePair; the where text it builds is not used in this
            // batch, which writes the base filter out again below.
            SetWhereSql(BindCondition);

            // With a HouseID filter, the recursive CTE starts at that house and walks down
            // ParentID, so the chosen house and all its descendants are included.
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // The leading semicolon ends any preceding statement, which T-SQL requires before
                // WITH.
                sql += ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID=" + SqlNumber(PublicFuction.CNullToStr(KeyValuePair["HouseID"])) + " union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ";
            }
            else
            {
                // Without a HouseID, the CTE starts from every house assigned to the current user
                // in CRM_OperatorHouse and again expands to all descendants.
                sql += " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    ";
            }

            // The inner join to cte drops letters whose house is outside the subtree. The i
            // subquery only sums details whose HouseID is in cte, so LackChargeSum counts only
            // charges on visible houses. A last paid date of 1900-01-01 is shown as an empty
            // string.
            sql += " SELECT distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName, IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,convert(varchar(10),a.LastOperatorDate,121) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName, a.HouseID , p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,a.LastDetailReason,CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,I.LackChargeSum\r\n,case when convert(varchar(10),i.lastPaidDate,120)='1900-01-01' then '' else convert(varchar(10),i.lastPaidDate,120) end as lastPaidDate,DATEDIFF(YEAR,I.calcstartdate,GETDATE()) as AccountAge,du.UserName as DealUserName  \r\n FROM Wygl_Charge_ChargeReminderLetter a with (nolock) \r\nLEFT JOIN [Wygl_Tenement_CustomerInfo] b with (nolock) ON a.CustomerID=b.ID \r\nLEFT JOIN Wygl_Tenement_IndividualInfo b2 with (nolock) ON b.ID = b2.CustomerID \r\nLEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus\r\nLEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult\r\nLEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType\r\nLEFT JOIN System_Users e with (nolock) ON a.LastUserID = e.UserID \r\nLEFT JOIN System_Users du with (nolock) ON a.DealUserID = du.UserID \r\nLEFT JOIN CRM_HouseInfo f with (nolock) on f.ID = a.HouseID\r\ninner JOIN cte on cte.ID = a.HouseID\r\nLEFT JOIN Wygl_Charge_ReminderAndCharge g with (nolock) ON a.ID = g.ReminderID \r\nLEFT JOIN [Wygl_Charge_CustomerChargeDetail]  h with (nolock) ON g.ChargeDetailID = h.ID \r\nLEFT JOIN \r\n (  SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,  SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum,MAX(PaidDate) as lastPaidDate FROM Wygl_Charge_ReminderAndCharge a with (nolock) \r\n   inner JOIN [Wygl_Charge_CustomerChargeDetail]  b with (nolock) ON a.ChargeDetailID=b.id \r\n    where b.HouseID in(select ID from cte)  \r\n   GROUP BY a.ReminderID \r\n ) i ON i.ReminderID=a.id \r\n";

            // The same base filter as GetWhereSql; combined with the subtree-limited i, a letter
            // whose outstanding amount lies only on houses outside cte drops out.
            sql += "where 1 = 1 AND a.IsBadDebt=0 AND I.LackChargeSum>0 \r\n";

            sql += GetWhereAddSql();

            // Rows are grouped by house and, within a house, the oldest debts come first.
            sql += "  order by  a.HouseID , AccountAge desc";

            DataTable data = new DataTable();
            ReturnCode Return = DataSource.Query(sql, null, data);
            // A ReturnCode of zero or below is treated as a failure, and its summary is thrown as
            // an exception.
            if (Return.Code <= 0)
            {
                throw new Exception(Return.Summary);
            }
            return data;

        }
        /// <summary>
        /// Paged list through a stored procedure. The outputs are preset to zero, so they stay zero
        /// when the result does not have the expected shape.
        /// </summary>
        public System.Data.DataTable BindDataNew(string BindCondition, int pageSize, int curPage, out int total, out decimal currentLackSum, out decimal  lackSum)
        {
            total =0;
            currentLackSum = 0;
            lackSum = 0;
            ParameterList pl = new ParameterList();
            SetWhereSql(BindCondition);
            // SetWhereSql must come first, because GetWhereAddSql(pl) reads the KeyValuePair it
            // fills.
            pl =GetWhereAddSql(pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            DataSet ds = new DataSet();
            DataTable data = new DataTable();
            // The procedure's result set count decides what is read back; the ReturnCode of
            // RunProc is not examined here.
            DataSource.RunProc("Wygl_Charge_BindChargeReminderLetter", pl, ds);
            // The procedure is expected to return four tables: the page rows, the total count,
            // then currentLackSum and lackSum, each as a single cell. Any other count leaves an
            // empty table and zero outputs.
            if (ds.Tables.Count == 4)
            {
                data = ds.Tables[0];
                total =PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                currentLackSum = PublicFuction.CNullToDec(ds.Tables[2].Rows[0][0]);
                lackSum = PublicFuction.CNullToDec(ds.Tables[3].Rows[0][0]);
            }
            return data;

        }
        /// <summary>
        /// With Restart true, runs the key query and caches the ID list and its condition; with
        /// Restart false, returns the cached list for the same BusinessKey.
        /// </summary>
        public System.Data.DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable result = new DataTable();
            if (Restart)
            {
                SetWhereSql(BindCondition);
                // The key query combines the base WhereSql (after SetWhereSql has appended to it)
                // with the literal optional filters, in the key, from, where, extra filters, order
                // sequence.
                string cmdText = GetSelectKeySql() + "\r\n" + GetFromAndJoinSql() + "\r\n" + WhereSql + "\r\n" + GetWhereAddSql() + GetOrderSql();
                ReturnCode Return = DataSource.Query(cmdText, null, result);
                if (Return.Code <= 0)
                {
                    throw new Exception(Return.Summary);
                }
                // The ID list is stored under the per-session BusinessKey so that later
                // non-restart calls reuse it.
                DataBuffer.Instance.SetData(BusinessKey, result);
                // The stored condition uses the base SelectKeySql, FromAndJoinSql and WhereSql
                // values and leaves out the GetWhereAddSql filters.
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                // Returns null when nothing is cached under the key or the cached object is not a
                // DataTable.
                result = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return result;
        }
        /// <summary>
        /// Creates reminder letters in bulk for a house and calc period through the
        /// Charge_ReminderBatchAdd procedure, with the session user recorded as the creator.
        /// </summary>
        public ReturnCode Charge_Reminder_BatchAdd (string HouseID,string CalcStartDate,string CalcEndDate)
        {
            ReturnCode Return = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", System.Data.SqlDbType.VarChar,10, HouseID);
                pl.addParameter("@CalcStartDate",SqlDbType.VarChar,10, CalcStartDate);
                pl.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                // Reads the user id from the current HTTP session; with no session or no UserID
                // entry the ToString call throws, and the catch below turns that into code -999.
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                Return = DataSource.RunProc("Charge_ReminderBatchAdd", pl);
                pl.clareParameters();
            }
            catch (Exception ex)
            {
                // Any exception becomes a ReturnCode with code -999 and a message passed through
                // GetReplacedMessage; the same pattern is used by the other write methods.
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;
        }
        /// <summary>
        /// Returns the header row of one letter: names, phones, latest progress fields, calc
        /// period, outstanding sum, bad-debt flag and customer id.
        /// </summary>
        public DataTable GetReminderInfo(string ReminderID)
        {
            // It uses the same joins and i aggregate as the list query but filters only on a.ID.
            // Bad debts and zero balances are not excluded, and LastOperatorDate keeps the time
            // through style 120 at 20 characters. The ReturnCode from Query is not inspected.
            string sql = @"select distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName,
IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,
convert(varchar(20),a.LastOperatorDate,120) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName,
p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,
a.LastDetailReason,CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,
I.LackChargeSum,a.IsBadDebt,a.CustomerID 
FROM Wygl_Charge_ChargeReminderLetter a  with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON a.CustomerID=b.ID 
LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID 
LEFT JOIN Wygl_Charge_ReminderAndCharge c  with (nolock) ON a.ID = c.ReminderID 
LEFT JOIN [Wygl_Charge_CustomerChargeDetail] d  with (nolock) ON c.ChargeDetailID = d.ID 
LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus 
LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult 
LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType 
LEFT JOIN System_Users e  with (nolock) ON a.LastUserID = e.UserID 
LEFT JOIN CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID 
LEFT JOIN CRM_OperatorHouse x  with (nolock) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%' 
LEFT JOIN Wygl_Charge_ReminderAndCharge g  with (nolock) ON a.ID = g.ReminderID 
LEFT JOIN [Wygl_Charge_CustomerChargeDetail] h  with (nolock) ON g.ChargeDetailID = h.ID 
LEFT JOIN 
( 
   SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum FROM Wygl_Charge_ReminderAndCharge a  with (nolock) 
   LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.ChargeDetailID=b.id 
   GROUP BY a.ReminderID  
) i ON i.ReminderID=a.id 
where a.ID ="+SqlNumber(ReminderID);

            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }
        /// <summary>
        /// Returns a letter's follow-up history, newest first, with parameter names resolved for
        /// status, result and reject reason.
        /// </summary>
        public DataTable GetReminderDetailInfo(string ReminderID)
        {
            // p4 is found through p3's fatherParamTypeID, which defaults to 1 when NULL, and only
            // when p3 matched. FileCount counts system_file rows for the detail's FileID and is 0
            // when FileID is not positive.
            string sql = @"SELECT a.ID,CONVERT(VARCHAR(20),a.[OperatorDate],120) AS OperatorDate,p1.[ParamValueName] AS ProgressStatusName,
p2.[ParamValueName] AS ReminderResultName,p3.[ParamValueName] AS RejectReasonTypeName,p4.[ParamValueName] AS RejectTypeName,  b.[UserName],a.DetailReason, 
 a.FileID, (select count(1) from system_file f where f.fileid=a.FileID and fileid >0) as FileCount,b2.[UserName] as DealUserName  
, CONVERT(VARCHAR(20),a.[FollowDate],120)  as FollowDate FROM [Wygl_Charge_ChargeReminderLetterDetail] a  with (nolock) 
LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.ProgressStatus 
LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.ReminderResult 
LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.RejectReasonType 
LEFT JOIN System_ParamValue p4  with(nolock) on p4.ParamTypeID = '30353420' and p3.ParamValueID is not null and isnull(p3.fatherParamTypeID,1) = p4.ParamValueID 
LEFT JOIN [System_Users] b  with (nolock) ON a.[UserID]=b.[UserID] 
LEFT JOIN [System_Users] b2  with (nolock) ON a.[DealUserID]=b2.[UserID] 
WHERE ChargeReminderLetterID=" + SqlNumber(ReminderID)+ " ORDER BY OperatorDate DESC ";
            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }

        /// <summary>
        /// Returns one follow-up detail row with all columns, looked up by its own ID rather than
        /// the letter ID.
        /// </summary>
        public DataTable GetReminderByID(string ID)
        {
            string sql = @"SELECT a.* from Wygl_Charge_ChargeReminderLetterDetail a 
WHERE a.id="+SqlNumber(ID);

            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }

        /// <summary>
        /// Lists the charges linked to a letter. ViewMode "0" gives one row per charge detail; any
        /// other value groups them.
        /// </summary>
        public DataTable GetReminderChargeInfo(string ReminderID,string ViewMode)
        {
            string sql = "";
            // Per-detail rows are ordered by detail ID, and each row's LackChargeSum is that
            // detail's ActualChargeSum minus PaidChargeSum.
            if (ViewMode == "0")
            {
                sql = @"SELECT c.[HouseName],d.[ChargeItemName], CONVERT(VARCHAR(10), b.[ShouldChargeDate],121) AS ShouldChargeDate,
CONVERT(VARCHAR(10),b.[CalcStartDate],121) + '~' +  CONVERT(VARCHAR(10),b.[CalcEndDate],121) AS CalcPeriod,
b.[ActualChargeSum]-b.[PaidChargeSum] AS LackChargeSum 
FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) 
LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] 
LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] 
WHERE a.[ReminderID]=" + SqlNumber(ReminderID) + @" 
ORDER BY b.ID 
";
            }
            else
            {
                // Grouped by house name and charge item: two details for the same pair with
                // shortfalls of 100 and 50 give one row of 150, the period runs from the earliest
                // start to the latest end, and the latest ShouldChargeDate is shown.
                sql = @"SELECT c.[HouseName],d.[ChargeItemName],max( CONVERT(VARCHAR(10),b.[ShouldChargeDate],121)) AS ShouldChargeDate,
CONVERT(VARCHAR(10),min(b.[CalcStartDate]),121) + '~' +  CONVERT(VARCHAR(10),max(b.[CalcEndDate]),121) AS CalcPeriod,
sum(b.[ActualChargeSum])-sum(b.[PaidChargeSum]) AS LackChargeSum 
FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) 
LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] 
LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] 
WHERE a.[ReminderID]=" + SqlNumber(ReminderID) + @" 
GROUP BY c.[HouseName],d.[ChargeItemName] 
ORDER BY c.[HouseName],d.[ChargeItemName] 
";
            }
            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }

        /// <summary>
        /// 获取催缴金额小计
        /// </summary>
        public DataTable GetReminderChargeToTal(string ReminderID)
        {
            string sql = "";
            // Returns a single row with the letter's total shortfall; with no linked charges, SUM
            // yields NULL.
            sql = @"SELECT sum(b.[ActualChargeSum])-sum(b.[PaidChargeSum]) AS LackChargeSum 
FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) 
LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] 
WHERE a.[ReminderID]=" + SqlNumber(ReminderID) + @" 
";
            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }
        /// <summary>
        /// Records one follow-up step for a letter. UserID is the operator who made the entry and
        /// UserID2 is stored as DealUserID.
        /// </summary>
        public ReturnCode SaveReminderDetail(string ReminderID,string OperatorDate,string ProgressStatus,string UserID
            ,string FollowDate,string ReminderResult,string RejectReasonType,string DetailReason,string Remark,string FileID,string UserID2)
        {
            ReturnCode Return = new ReturnCode();
            try
            {
                string sql = "INSERT INTO Wygl_Charge_ChargeReminderLetterDetail([ChargeReminderLetterID],[OperatorDate],[ProgressStatus],[ReminderResult],[RejectReasonType],[DetailReason],[UserID],[FollowDate],[Remark],[FileID],[DealUserID])values(" + SqlNumber(ReminderID) + ",'" +SqlText(OperatorDate)+ "',"+SqlNumber(ProgressStatus)+","+SqlNumber(ReminderResult)+"," + SqlNumber(RejectReasonType) + ",'" + SqlText(DetailReason) + "'," + SqlNumber(UserID) + ",'" + SqlText(FollowDate) + "','" + SqlText(Remark) + "'," + SqlNumber(FileID) + "," + SqlNumber(UserID2) + ") \r\n";
                // Both statements run as one batch: the new detail row is inserted and its values
                // are copied onto the letter's Last* fields, FollowDate, FileID, DealUserID and
                // Remark. This keeps the letter showing the most recent follow-up that the list
                // queries display.
                sql += "UPDATE Wygl_Charge_ChargeReminderLetter SET LastOperatorDate='" + SqlText(OperatorDate) + "',LastProgressStatus=" + SqlNumber(ProgressStatus) + ",LastReminderResult=" + SqlNumber(ReminderResult) + ",LastRejectReasonType=" + SqlNumber(RejectReasonType) + ",LastDetailReason='" + SqlText(DetailReason) + "',LastUserID=" + SqlNumber(UserID) + ",FollowDate='" + SqlText(FollowDate) + "',FileID=" + SqlNumber(FileID) + ",DealUserID=" + SqlNumber(UserID2) + ",Remark='" + SqlText(Remark) + "' WHERE ID=" + SqlNumber(ReminderID);
                Return = DataSource.Execute(sql, null);
            }
            catch (Exception ex)
            {
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;
        }

        /// <summary>
        /// Adds a debt investigation record for a letter, taking CustomerID and HouseID from the
        /// letter itself rather than from the caller.
        /// </summary>
        public ReturnCode SaveDebtInvestigate(string ReminderID,string CallDoorDate,string UserID,string RejectReasonType,string InvestigateResult,string ResolveProject,string DetailReason,string BackCallDate,string BackCallUserID,string FactReason,string Remark)
        {
            ReturnCode Return = new ReturnCode();
            try
            {
                // The variables are filled from the letter row; if no letter has that ID they stay
                // NULL and the insert stores NULL customer and house.
                string sql = @"DECLARE @CustomerID BIGINT 
DECLARE @HouseID BIGINT 
SELECT @CustomerID=CustomerID,@HouseID=HouseID FROM Wygl_Charge_ChargeReminderLetter WHERE ID="+SqlNumber(ReminderID);
                // BackCallUserID is written to the BackCallUser column, which
                // GetReminderInvestigateList joins to System_Users for the call-back user's name.
                sql += "INSERT INTO Wygl_Charge_DebtInvestigate(ChargeReminderLetterID,CustomerID,HouseID,CallDoorDate,UserID,RejectReasonType,DetailReason,ResolveProject,BackCallDate,BackCallUser,FactReason,InvestigateResult,Remark) \r\nVALUES(" + SqlNumber(ReminderID) + ", @CustomerID,@HouseID,'" + SqlText(CallDoorDate) + "'," + SqlNumber(UserID) + "," + SqlNumber(RejectReasonType) + ",'" + SqlText(DetailReason) + "','"+SqlText(ResolveProject)+"','" + SqlText(BackCallDate) + "'," + SqlNumber(BackCallUserID) + ",'"+SqlText(FactReason)+"','"+SqlText(InvestigateResult)+"','"+SqlText(Remark)+"') \r\n";
                Return = DataSource.Execute(sql, null);
            }
            catch (Exception ex)
            {
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;
        }

        public DataTable GetReminderInvestigateList(string ReminderID)
        {
            string sql = @"SELECT a.ID,CONVERT(VARCHAR(10),a.[CallDoorDate],121) AS CallDoorDate,CONVERT(VARCHAR(10),a.[BackCallDate],121) AS BackCallDate,
p3.[ParamValueName] AS RejectReasonTypeName,b.[UserName],c.UserName as BackCallUserName,a.DetailReason 
FROM [Wygl_Charge_DebtInvestigate] a  with (nolock) 
LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.RejectReasonType 
LEFT JOIN [System_Users] b  with (nolock) ON a.[UserID]=b.[UserID] 
LEFT JOIN [System_Users] c  with (nolock) ON a.[BackCallUser]=c.[UserID] 
WHERE ChargeReminderLetterID=" + SqlNumber(ReminderID) + @" ORDER BY a.CallDoorDate DESC ";
            DataTable dtInfo = new DataTable();
            DataSource.Query(sql, null, dtInfo);
            return dtInfo;
        }

        /// <summary>
        /// Marks a letter as a bad debt together with every charge detail linked to it; the list
        /// queries filter out letters with IsBadDebt set.
        /// </summary>
        public ReturnCode SetBadDebt(string ReminderID,string BadDebtReason,string BadDebtRemark)
        {
            ReturnCode Return = new ReturnCode();
            try
            {
                string sql = "UPDATE Wygl_Charge_ChargeReminderLetter SET IsBadDebt=1,BadDebtReason=" + SqlNumber(BadDebtReason) + ",BadDebtRemark='" + SqlText(BadDebtRemark) + "' WHERE ID=" + SqlNumber(ReminderID) + " \r\n";
                // Linked details get IsBadDebt=1 and the current server time as BadDebtDate, found
                // through the ReminderAndCharge link rows.
                sql += "UPDATE Wygl_Charge_CustomerChargeDetail SET IsBadDebt=1,BadDebtDate=getdate() \r\n WHERE ID IN (SELECT ChargeDetailID FROM [Wygl_Charge_ReminderAndCharge]  with (nolock)  WHERE [ReminderID]=" + SqlNumber(ReminderID) + ") \r\n";
                Return = DataSource.Execute(sql, null);
            }
            catch (Exception ex)
            {
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;
        }

        /// <summary>
        /// Returns true when any of the given letters, passed as a comma list such as "5,7",
        /// already has at least one follow-up detail.
        /// </summary>
        public bool ExistsReminderLetterDetail(string ReminderIDs)
        {
            System.Data.DataTable data = new System.Data.DataTable();
            // IF EXISTS always selects exactly one row, 1 or 0, so Rows[0][0] is present whenever
            // the query fills the table.
            string sql = "IF EXISTS (SELECT 1 FROM [Wygl_Charge_ChargeReminderLetterDetail]  with (nolock) WHERE [ChargeReminderLetterID] IN (" + SqlNumber(ReminderIDs) + ")) \r\nselect 1 \r\nelse \r\nselect 0 \r\n"; DataSource.Query(sql, null, data); if (data.Rows[0][0].ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Attaches uploaded files to a file group: System_File rows created by the current user,
        /// whose URL contains Condtion and whose FileID is still zero or negative, get the given
        /// FileID.
        /// </summary>
        public ReturnCode SetFileID(long FileID, string Condtion)
        {
            // The FileID<=0 test leaves files that already belong to a group untouched.
            string sql = "Update System_File With(ROWLOCK) Set FileID=" + FileID + " Where CreateUserID=" +
                         SystemUsers.UserID + " and URL like '%" + SqlText(Condtion) + "%' and   FileID<=0";
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 插入催缴单
        /// </summary>
        /// <param name="ReminderIDs">催缴函Id</param>
        /// <returns></returns>
        public ReturnCode InsertReminderDetail(string ReminderIDs,string userid)
        {            
            ReturnCode Return = new ReturnCode();
            Return.Code = 1;           
            try
            {
                // The progress status defaults to "99" and is replaced by the value the parameter
                // lookup returns when that value is non-empty.
                string progressStatus = "99";
                string pstatus = new SystemParamValue().getParamValue("3035250505","1");
                if (pstatus!="")
                {
                    progressStatus = pstatus;
                }

                // Each comma-separated id produces its own insert; for "5,7" the batch holds two
                // detail inserts followed by one update covering IDs 5 and 7.
                string[] reminderArr = ReminderIDs.Split(',');
                if (reminderArr!=null&&reminderArr.Length>0)
                {
                    // @UserID is declared once and reused by every insert and by the update, so
                    // the operator id is converted only once.
                    string sql = "\n Declare @UserID bigint \n";
                    sql += "select @UserID=" + SqlNumber(userid) + " \n";
                    // Each new detail is stamped with the current time, ReminderType 1,
                    // RejectReasonType 1 and a follow-up date one month ahead.
                    foreach (string reminderid in reminderArr)
                    {
                        sql += "insert into Wygl_Charge_ChargeReminderLetterDetail  \n";
                        sql += "(chargereminderletterid,OperatorDate,ProgressStatus,ReminderType,RejectReasonType,UserID,FollowDate) values \n";
                        sql += "( "+SqlNumber(reminderid)+",GETDATE(),  "+ progressStatus + ",1,1,@UserID,DATEADD(MONTH,1,GETDATE())) \n";
                    }
                    // The update copies the same status, result 1, reject reason 1, user and
                    // follow-up date onto the letters, keeping their Last* fields in line with the
                    // details just inserted.
                    sql += "update Wygl_Charge_ChargeReminderLetter set LastOperatorDate=GETDATE \n";
                    sql += "(),LastProgressStatus= "+ progressStatus + ",LastReminderResult=1,LastRejectReasonType=1,LastUserID=@UserID,FollowDate=DATEADD(MONTH,1,GETDATE())  \n ";
                    sql += "           where ID in (" + SqlNumber(ReminderIDs) + ") \n";
                    Return = DataSource.Execute(sql, null);
                }
            }
            catch (Exception ex)
            {
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;            
        }

        /// <summary>
        /// 删除催缴单
        /// </summary>
        /// <param name="IDs">催缴函Id</param>
        /// <returns></returns>
        public ReturnCode DeleteChargeReminderLetter(string IDs)
        {
            ReturnCode Return = new ReturnCode();
            try
            {
                // Follow-up details and charge links are deleted before the letters, so no detail
                // or link row is left pointing at a removed letter.
                string sql = " delete FROM [Wygl_Charge_ChargeReminderLetterDetail] WHERE [ChargeReminderLetterID] IN (" + SqlNumber(IDs) + ") \r\n delete from Wygl_Charge_ReminderAndCharge where reminderid in (" + SqlNumber(IDs) + ") \r\ndelete from Wygl_Charge_ChargeReminderLetter where id in (" + SqlNumber(IDs) + ") \r\n";
                Return = DataSource.Execute(sql, null);
            }
            catch (Exception ex)
            {
                Return.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                Return.Code = -999;
            }
            return Return;
        }

        /// <summary>
        /// 文本值转义单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Convert.ToString turns null into an empty string, so a null value becomes '' inside
            // the SQL.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 数值或逗号分隔的数值列表，只保留数字字符
        /// </summary>
        private static string SqlNumber(object value)
        {
            // Filters a value down to characters that can form a number or a comma list; for
            // example "12,3a4" becomes "12,34".
            string text = Convert.ToString(value);
            // The word null, in any case and with surrounding spaces, is returned unchanged so
            // that it can stand as SQL NULL.
            if (text.Trim().Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
            {
                // Keeps digits, commas, dots and spaces, and a minus sign unless the last kept
                // character is already one; "--5" becomes "-5" and "a-b-5" also becomes "-5".
                if ((c >= '0' && c <= '9') || c == ',' || c == '.' || c == ' ' || (c == '-' && (result.Length == 0 || result[result.Length - 1] != '-')))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }

}
