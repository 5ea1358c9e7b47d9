/*
 * Queries deposit detail rows for paged display, full export, per-precinct square-type totals and
 * two stored-procedure reports. The paged path runs GetBufferKeyNew first: it builds a recursive
 * house CTE, fetches one page of row keys plus a total count, and caches the keys under the
 * session's business key. BindDataNew then loads the full columns for just those IDs.
 * BindAllDataNew and GetSquareBalanceList define their own CTE and embed the key query from
 * GetBindAllSql, which depends on a CTE named cte. Every dynamic path calls SetWhereSql to append
 * the parsed bind conditions to WhereSql, and ANDs a charge-item role filter when NeedRoleRight
 * returns true.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;

namespace WyglClass.Charge
{
    public class DepositOccurDetailMultipleNew : PaginationQuery
    {
        private bool IsHasHouse = false;

        /// <summary>
        /// Stores the user ID and registers per-session buffer key and SQL fragments with the base
        /// class before any filter is applied.
        /// </summary>
        public DepositOccurDetailMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;
            base.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            base.DefineSelectKeySql(this.GetSelectKeySql());
            base.DefineSelectDataSql(this.GetSelectDataSql());
            base.DefineFromAndJoinSql(this.GetFromAndJoinSql());
            base.DefineWhereSql(this.GetWhereSql());
            base.DefineOrderSql(this.GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            return "select distinct a.ID, a.CustomerID, a.ChargeID\r\n";
        }

        private string GetSelectDataSql()
        {
            // ReportHouseName drops everything up to the first '>'. For "A>B>C", charindex gives
            // 2, so substring starts at 3 with length 5-2=3, giving "B>C". A name without '>' has
            // charindex 0 and is returned whole.
            return "select distinct a.ID, a.CustomerID, a.ChargeID, b.CustomerName, f.HouseName, substring(f.HouseName, charindex('>',f.HouseName) + 1, len(f.HouseName) - charindex('>',f.HouseName)) ReportHouseName, d.ParamValueName ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(10),a.OperatorDate,120) OperatorDate, g.UserName, a.MainID, n.BillNum, h.HouseName PrecinctName,a.Remark,pv.ParamValueName RefundCause\r\n";
        }

        private string GetFromAndJoinSql()
        {
            // Bill tables l, m and n are chained to reach the bill number for this detail row. h
            // supplies the precinct name and pv supplies the refund cause text.
            return "from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b with (nolock) on b.ID = a.CustomerID\r\nleft join System_ParamValue c with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID\r\nleft join System_ParamValue d with (nolock) on d.ParamTypeID = '30350004' and d.ParamValue = a.ChargeID\r\nleft join Wygl_Charge_SysSubject e with (nolock) on e.SubjectCode = a.SubjectCode\r\nleft join CRM_HouseInfo f with (nolock) on f.ID = a.HouseID\r\nleft join System_Users g with (nolock) on g.UserID = a.UserID\r\nleft join CRM_HouseInfo h with (nolock) on h.ID = a.PrecinctID\r\nleft join Bill_BillDetailBusiness l with (nolock) on l.TableName = 'Wygl_Charge_ChargeDepositDetail' and l.BusinessID = a.ID\r\nleft join Bill_BillUsedDetail m with (nolock) on m.ID = l.BillDetailID\r\nleft join System_ParamValue pv with (nolock) on pv.ParamTypeID = '30352509' and pv.ParamValue = a.RefundCause\r\nleft join Bill_BillUsed n with (nolock) on n.ID = m.BillUsedID\r\n";
        }

        private string GetWhereSql()
        {
            return "where isnull(a.IsCanceled, 0) <> 1";
        }

        private string GetOrderSql()
        {
            return " order by a.CustomerID, a.ChargeID";
        }

        /// <summary>
        /// Unlike SetBaseWhereSql, this compares the raw OperatorDate instead of a converted
        /// string. That lets the date bounds work directly on the column.
        /// </summary>
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable hashtable = new Hashtable();
            this.WhereSql += GetStandardWhereSql(BindCondition, out hashtable);
            string beginDate;
            if (hashtable.ContainsKey("BeginDate") && hashtable["BeginDate"].ToString().Length == 10 && TryGetDateText(hashtable["BeginDate"], out beginDate))
            {
                this.WhereSql = this.WhereSql + " and a.OperatorDate >= '" + beginDate + "'\r\n";
            }

            // The end date is made exclusive by adding one day. For an end day D the test becomes
            // OperatorDate < D+1, so rows from any time on D are kept.
            if (hashtable.ContainsKey("EndDate") && hashtable["EndDate"].ToString().Length == 10)
            {
                this.WhereSql = this.WhereSql + " and a.OperatorDate < '" + PublicFuction.CNullToDate(hashtable["EndDate"]).AddDays(1).ToString("yyyy-MM-dd") + "'\r\n";
            }
            base.DefineWhereSql(this.WhereSql);
        }

        private static bool TryGetDateText(object value, out string text)
        {
            DateTime date;
            text = null;
            if (value == null || !DateTime.TryParse(value.ToString(), out date))
            {
                return false;
            }
            text = date.ToString("yyyy-MM-dd");
            return true;
        }

        private static string GetHouseIDList(object value)
        {
            // Each comma-separated item is trimmed and must parse as a long, otherwise an
            // ArgumentException is thrown. Items are rewritten in canonical form, so "3, 07"
            // becomes "3,7". An empty string splits into one empty item, which fails to parse and
            // throws.
            string[] items = PublicFuction.CNullToStr(value).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                long id;
                if (!long.TryParse(items[i].Trim(), out id))
                {
                    throw new ArgumentException("HouseID");
                }
                items[i] = id.ToString();
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Builds a where fragment from the bind condition without touching WhereSql or the base
        /// class, and returns it to the caller. Dates use the string-converted comparison with both
        /// bounds inclusive.
        /// </summary>
        public string SetBaseWhereSql(string BindCondition)
        {
            string text = string.Empty;
            Hashtable hashtable = new Hashtable();
            text += GetStandardWhereSql(BindCondition, out hashtable);
            string beginDate;
            if (hashtable.ContainsKey("BeginDate") && hashtable["BeginDate"].ToString().Length == 10 && TryGetDateText(hashtable["BeginDate"], out beginDate))
            {
                text = text + "and Convert(varchar(10),a.OperatorDate,120) >= '" + beginDate + "'\r\n";
            }

            string endDate;
            if (hashtable.ContainsKey("EndDate") && hashtable["EndDate"].ToString().Length == 10 && TryGetDateText(hashtable["EndDate"], out endDate))
            {
                text = text + "and Convert(varchar(10),a.OperatorDate,120) <= '" + endDate + "'\r\n";
            }
            return text;
        }

        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable dataTable = new DataTable();
            // Passes true, so every call re-runs the key query and refreshes the cache, and
            // TotalCount comes from that query.
            DataTable bufferKeyNew = this.GetBufferKeyNew(true, BindCondition, CurrPage, PageRows, out TotalCount);
            if (TotalCount > 0)
            {
                // The key table holds only the current page. Reading it from row 1 for PageRows
                // rows yields this page's IDs.
                string text = "where a.ID in (" + base.GetStringArray(bufferKeyNew, 1, PageRows, "ID") + ")\r\n";
                string text2 = string.Empty;
                ChargeDepositMultipleNew chargeDepositMultipleNew = new ChargeDepositMultipleNew();
                // When role rights apply, results are limited to charge items granted to any role
                // of the logged-in user.
                if (chargeDepositMultipleNew.NeedRoleRight())
                {
                    text = text + " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                string sql = this.SelectDataSql + this.FromAndJoinSql + text + this.OrderSql;
                ReturnCode returnCode = DataSource.Query(sql, null, dataTable);
                if (returnCode.Code <= 0)
                {
                    throw new Exception(returnCode.Summary);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Convenience overload that asks for page 1 of 50000 rows, so callers get up to that many
        /// keys in one table and the count is discarded.
        /// </summary>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            int text = 0;
            return this.GetBufferKeyNew(Restart, BindCondition, 1, 50000, out text);
        }

        public DataTable GetBufferKeyNew(bool Restart, string BindCondition, int CurrPage, int PageRows, out int TotalCount)
        {
            TotalCount = 0;
            DataTable dataTable = new DataTable();
            // Only a restart queries the database. Otherwise the cached key table is returned and
            // TotalCount stays 0.
            if (Restart)
            {
                string text = string.Empty;
                ChargeDepositMultipleNew chargeDepositMultipleNew = new ChargeDepositMultipleNew();
                // SetWhereSql must run first because both the page query and the count query embed
                // this.WhereSql.
                this.SetWhereSql(BindCondition);
                string text2 = "";
                string text3 = "";
                Hashtable hashtable = new Hashtable();
                GetStandardWhereSql(BindCondition, out hashtable);
                // With a HouseID condition, the recursive CTE starts from the listed houses and
                // walks down ParentID links to include all descendants. Without it, the CTE starts
                // from the houses assigned to the logged-in user.
                if (hashtable.ContainsKey("HouseID"))
                {
                    text2 = text2 + ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (" + GetHouseIDList(hashtable["HouseID"]) + ") \r\n" +
                    "union all select b.ID from CRM_HouseInfo b with (nolock) \r\n" +
                    "inner join cte c on b.ParentID = c.ID) \r\n";
                }
                else
                {
                    text2 = text2 + ";WITH cte AS(SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) \r\n" +
                    "inner join CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + "\r\n" +
                    "UNION ALL \r\n" +
                    "SELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock) \r\n" +
                    "INNER JOIN cte c ON b.ParentID = c.ID) \r\n";
                }
                // text2 holds only the CTE at this point. The count statement therefore gets its
                // own copy of the CTE, because a CTE is scoped to a single statement. The leading
                // ';' ends any preceding statement before WITH.
                text3 = text3 + text2 + "SELECT count(1) FROM ( \r\n     select distinct a.ID,a.CustomerID,a.ChargeID\r\n" +
                      "     from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
                      "     left join Wygl_Tenement_CustomerInfo b with (nolock) on b.ID = a.CustomerID\r\n" +
                            "     left join CRM_HouseInfo y with (nolock) on y.ID = a.HouseID\r\n" +
                    "     inner JOIN cte on cte.ID = a.HouseID\r\n" +
                         this.WhereSql + "\r\n";


                if (chargeDepositMultipleNew.NeedRoleRight())
                {
                    text3 = text3 + " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem with(nolock) where roleid in (select roleid from system_roleuser with(nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                text3 = text3 + "  ) a \r\n";
                // Rows are numbered by CustomerID then ChargeID, matching OrderSql, so page
                // boundaries are stable.
                text2 = text2 + "SELECT dd.* FROM ( \r\n SELECT ROW_NUMBER() OVER(ORDER BY a.CustomerID, a.ChargeID) RowNo,a.* FROM ( \r\n     select distinct a.ID,a.CustomerID,a.ChargeID\r\n" +
                        "     from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
                        "     left join Wygl_Tenement_CustomerInfo b with (nolock) on b.ID = a.CustomerID\r\n" +
                        "     left join CRM_HouseInfo y with (nolock) on y.ID = a.HouseID\r\n" +
                 "     inner JOIN cte on cte.ID = a.HouseID\r\n"+
                        this.WhereSql + "\r\n";
                if (chargeDepositMultipleNew.NeedRoleRight())
                {
                    text2 = text2 + " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem with(nolock) where roleid in (select roleid from system_roleuser with(nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                // Row range for the page: CurrPage 3 with PageRows 20 gives BETWEEN 41 AND 60.
                text2 = text2 + "  ) a \r\n" +
                ") dd WHERE dd.RowNo BETWEEN " + (PageRows * (CurrPage - 1) + 1) + " AND " + PageRows * CurrPage + " \r\n";

                DataSet dataSet = new DataSet();
                // The page statement runs first and the count statement second. Table 0 holds the
                // keys, and table 1, when present, holds the total.
                ReturnCode returnCode = DataSource.QueryDataSet(text2 + text3, null, dataSet);
                if (returnCode.Code <= 0)
                {
                    throw new Exception(returnCode.Summary);
                }
                if (dataSet.Tables.Count > 1)
                {
                    TotalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
                }
                dataTable = dataSet.Tables[0];
                DataBuffer.Instance.SetData(this.BusinessKey, dataTable);
                // Both the key table and the SQL that defined it are cached, so a later
                // non-restart call can reuse them.
                DataBuffer.Instance.SetData(this.BusinessKey + "_CONDITION", this.SelectKeySql + this.FromAndJoinSql + this.WhereSql);
            }
            else
            {
                dataTable = (DataBuffer.Instance.GetData(this.BusinessKey) as DataTable);
            }
            return dataTable;
        }

        public DataTable BindAllDataNew(string BindCondition)
        {
            DataTable dataTable = new DataTable();

            // The CTE starts from houses assigned to this instance's UserID and includes their
            // descendants. The key query from GetBindAllSql joins on it, so it must be defined in
            // the same statement.
            string sql = ";with cte as(select ID from CRM_HouseInfo with (nolock) where ID in(select HouseID from CRM_OperatorHouse with (nolock) where OperatorCode = " + UserID + ")\r\n" +
                "union all select b.ID from CRM_HouseInfo b with (nolock) inner join cte c on b.ParentID = c.ID)\r\n" +
                SelectDataSql + FromAndJoinSql +
                "where a.ID in (\r\n" + GetBindAllSql(BindCondition) + ")\r\n" + OrderSql;

            ReturnCode returnCode = DataSource.Query(sql, null, dataTable);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            return dataTable;
        }

        public DataTable GetSquareBalanceList(string BindCondition)
        {
            // The detail rows are limited by joining to the temp table of selected IDs.
            string whereCondition = SelectDataSql + FromAndJoinSql +
                "inner join #tempId t on t.ID = a.ID\r\n";
            // The ID list is stored in #tempId and indexed, because it is read twice. Within each
            // precinct (ResKind = 1), the detail rows are grouped by square type into "Name:sum"
            // pieces. FOR XML PATH('') joins them with leading spaces and STUFF removes the first
            // space, so " A:100 B:50" becomes "A:100 B:50". Detail rows attach by precinct name,
            // and precincts with no total are dropped.
            string sql = "\r\n" +

                "                    create table #tempId(\r\n" +
                "\t                    ID\t\tbigint\r\n" +
                "                    )\r\n" +
                "                    ;with cte as(\r\n" +
                "\t                    select ID from CRM_HouseInfo with (nolock) where ID in(select HouseID from CRM_OperatorHouse with (nolock) where OperatorCode = " + UserID + ")\r\n" +
                "\t                    union all\r\n" +
                "\t                    select b.ID from CRM_HouseInfo b with (nolock) \r\n" +
                "\t                    inner join cte c on b.ParentID = c.ID\r\n" +
                "                    )\r\n" +
                "                    insert into #tempId\r\n" +
                "                    " + GetBindAllSql(BindCondition) + "\r\n" +
                "                    CREATE INDEX idx_tempId_ID ON #tempId(ID)\r\n" +
                "                    SELECT * FROM (\r\n" +
                "                    SELECT\r\n" +
                "                        a.ID AS PrecinctID,a.HouseName,\r\n" +
                "\t                    STUFF(\r\n" +
                "\t                    (\r\n" +
                "\t\t                    SELECT ' ' + subTitle.SquareBalance FROM \r\n" +
                "\t\t\t                    (\r\n" +
                "\t\t\t\t                    SELECT a.PrecinctID, c.ParamValueName+ ':' + CONVERT(VARCHAR(10),SUM(a.OccurBalance)) AS SquareBalance\r\n" +
                "\t\t\t\t                    from Wygl_Charge_ChargeDepositDetail a\r\n" +
                "\t\t\t\t                    left join Wygl_Tenement_CustomerInfo b on b.ID = a.CustomerID\r\n" +
                "\t\t\t\t                    left join System_ParamValue c on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID\r\n" +
                "\t\t\t\t                    LEFT JOIN dbo.CRM_HouseInfo d ON d.ID = a.PrecinctID\r\n" +
                "                                    inner join #tempId t on t.ID = a.ID\r\n" +
                "\t\t\t\t                    GROUP BY a.PrecinctID, c.ParamValueName,c.OrderId\r\n" +
                "\t\t\t                    ) as subTitle\r\n" +
                "\t\t                    WHERE subTitle.PrecinctID = a.ID FOR XML PATH('')\r\n" +
                "\t                    ),\r\n" +
                "                    1, 1, '') AS SquareBalance\r\n" +
                "                    FROM dbo.CRM_HouseInfo a\r\n" +
                "                    WHERE a.ResKind = 1\r\n" +
                "                    GROUP BY a.ID,a.HouseName\r\n" +
                "                    ) t\r\n" +
                "                    LEFT JOIN (\r\n" +
                "                        " + whereCondition + "\r\n" +
                "                    ) t1 ON t1.PrecinctName = t.HouseName \r\n" +
                "                    WHERE t.SquareBalance IS NOT NULL\r\n" +
                "                    order by t1.CustomerID, t1.ChargeID\r\n" +
                "                    drop table #tempId";
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, null, dataTable);
            return dataTable;
        }
        private string GetBindAllSql(string BindCondition)
        {
            // Refreshes WhereSql from the bind condition. The returned SQL references a CTE named
            // cte, so callers must define it just before embedding this text.
            this.SetWhereSql(BindCondition);
            string sql = "select distinct a.ID\r\n" +
                         "from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
                         "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                         "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                         "inner join cte z on z.ID =y.ID\r\n" +
                         this.WhereSql + "\r\n";
            ChargeDepositMultipleNew chargeDepositMultipleNew = new ChargeDepositMultipleNew();
            if (chargeDepositMultipleNew.NeedRoleRight())
            {
                sql = sql + " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            return sql;
        }
        public DataTable GetDepositOccurDetail(string HouseID, string BeginDate, string EndDate, long ChargeID, string CustomerName, int PrintType)
        {
            // Parameters are sent typed to the stored procedure, and the current logged-in user is
            // added as @UserID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            paramList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 0, CustomerName);
            paramList.addParameter("@PrintType", SqlDbType.Int, 0, PrintType);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dataTable = new DataTable();
            DataSource.RunProc("Charge_Deposit_DepositOccurDetail", paramList, dataTable);
            return dataTable;
        }

        public DataTable GetDepositBalanceDetail(string HouseID, string OperatorDate, long ChargeID, string CustomerName, string SubtractType, string SubtractStartDate, string SubtractEndDate, string AddStartDate, string AddEndDate)
        {
            // Same pattern as GetDepositOccurDetail, adding subtract and add date ranges for the
            // balance report procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            paramList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 0, CustomerName);
            paramList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate);
            paramList.addParameter("@SubtractType", SqlDbType.VarChar, 0, SubtractType);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@SubtractStartDate", SqlDbType.VarChar, 20, SubtractStartDate);
            paramList.addParameter("@SubtractEndDate", SqlDbType.VarChar, 20, SubtractEndDate);
            paramList.addParameter("@AddStartDate", SqlDbType.VarChar, 20, AddStartDate);
            paramList.addParameter("@AddEndDate", SqlDbType.VarChar, 20, AddEndDate);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Charge_Deposit_DepositBalanceDetail2", paramList, dataTable);
            return dataTable;
        }
    }
}
