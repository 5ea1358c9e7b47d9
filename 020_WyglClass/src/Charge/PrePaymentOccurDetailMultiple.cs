/*
 * Lists prepayment movement history from Wygl_Charge_PrePaymentDetail on top of PaginationQuery.
 * Each constructor gives the base its SQL pieces: key select, data select, joins, base where and
 * order. SetWhereSql later appends conditions parsed from a binding string. The first class limits
 * rows by matching house ancestor paths against operator-house rows. The second builds its own key
 * query: a recursive CTE collects a house subtree, and ROW_NUMBER takes one page of keys plus a
 * total count. The keys are cached in DataBuffer, and BindDataNew then loads the full rows, while
 * BindAllDataNew stages every matching ID in a temp table.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款发生历史明细
    /// </summary>
    public class PrePaymentOccurDetailMultiple : PaginationQuery
    {
        private string UserID = string.Empty;

        public PrePaymentOccurDetailMultiple(string SessionID, string UserID)
        {
            this.UserID = UserID;

            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            string SqlString = "";
            SqlString += "select distinct a.ID, a.CustomerID, a.ChargeItemID\r\n";
            return SqlString;
        }

        private string GetSelectDataSql()
        {
            string SqlString = "";
            // Style 120 renders OperatorDate as yyyy-mm-dd hh:mi:ss, 19 characters. A row with no
            // charge item gets a fixed fallback name.
            SqlString += "select distinct a.ID, a.CustomerID, a.ChargeItemID, b.CustomerName, f.HouseName, isnull(d.ChargeItemName,'综合物管费') ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName\r\n";
            return SqlString;
        }

        private string GetFromAndJoinSql()
        {
            string SqlString = "";
            SqlString += "from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n";
            SqlString += "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n";
            SqlString += "left join System_ParamValue c with (nolock) " +
                " on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID\r\n";
            SqlString += "left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID\r\n";
            SqlString += "left join Wygl_Charge_SysSubject e  with (nolock)" +
                " on e.SubjectCode = a.SubjectCode\r\n";
            SqlString += "left join CRM_HouseInfo f  with (nolock) on f.ID = b.HouseID\r\n";
            SqlString += "left join System_Users g with (nolock) " +
                " on g.UserID = a.UserID\r\n";
            // Scoping goes through the customer's sales records: x links the customer to houses y.
            // z keeps operator-house rows whose path overlaps y, using the same ancestor-path test
            // as the balance queries. f only supplies the displayed house name.
            SqlString += "left join Wygl_Tenement_Sales x with (nolock) " +
                " on x.CustomerID = a.CustomerID\r\n";
            SqlString += "left join CRM_HouseInfo y  with (nolock) on y.ID = x.HouseID\r\n";
            SqlString += "left join CRM_OperatorHouse z  with (nolock)" +
                " on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%'" +
                " or y.AncestorID + convert(varchar(20),y.ID) + '|' like " +
                "+ '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
            return SqlString;
        }

        private string GetWhereSql()
        {
            // 1 = 1 lets every later fragment start with "and". A null IsCanceled counts as not
            // cancelled.
            string SqlString = "where 1 = 1 " +
                               "and isnull(a.IsCanceled,0) <> 1";
            return SqlString;
        }

        private string GetOrderSql()
        {
            string SqlString = " order by a.CustomerID, a.ChargeItemID";
            return SqlString;
        }

        /// <summary>
        /// 附加绑定条件
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable ht = new Hashtable();

            // GetStandardWhereSql returns the standard condition and also fills ht with the parsed
            // fields, which are then handled by name below.
            WhereSql = WhereSql + PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            if (ht.ContainsKey("HouseID")) //房间ID
            {
                // Keeps the house and everything under it. House 9 with path |1|5| gives |1|5|9|,
                // which a HouseID of 5 or 9 matches. Doubling single quotes keeps the value inside
                // the SQL literal.
                WhereSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + ht["HouseID"].ToString().Replace("'", "''") + "|%'\r\n";
            }
            //物业公司、小区限定
            WhereSql += " and z.OperatorCode = " + UserID + "\r\n";
            // Only a ten-character value such as yyyy-MM-dd is applied. The column is cut to the
            // same ten-character text, so the string comparison orders by day and the end date
            // takes in the whole day.
            if (ht.ContainsKey("BeginDate") && ht["BeginDate"].ToString().Length == 10) //起始日期
            {
                WhereSql += " and Convert(varchar(10),a.OperatorDate,120) >= '" + ht["BeginDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (ht.ContainsKey("EndDate") && ht["EndDate"].ToString().Length == 10) //结束日期
            {
                WhereSql += " and Convert(varchar(10),a.OperatorDate,120) <= '" + ht["EndDate"].ToString().Replace("'", "''") + "'\r\n";
            }

            DefineWhereSql(WhereSql);
        }
    }

    /// <summary>
    /// 预收款发生历史明细（多个单位预收款查询）
    /// </summary>
    public class PrePaymentOccurDetailMultipleNew : PaginationQuery
    {
        public PrePaymentOccurDetailMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;

            // DataBuffer entries in GetBufferKeyNew are stored under this key, so each session's
            // cached keys stay apart.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            string SqlString = "";

            SqlString += "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n";

            return SqlString;
        }

        private string GetSelectDataSql()
        {
            string SqlString = "";

            // OccurBalance1 keeps only non-negative movements and OccurBalance2 only negative
            // ones: 50 gives 50 and 0.00, and -30 gives 0.00 and -30. When the payment join k
            // found a row, the calculation period comes from charge detail h; otherwise it comes
            // from the detail row itself.
            SqlString += "select distinct a.ID, a.CustomerID, a.HouseID,a.PrecinctID,l.ResName, a.ChargeItemID, b.CustomerName, f.HouseName,j.ChargeName, f.HouseName, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance,case when a.OccurBalance >=0 then a.OccurBalance " +
            " else 0.00 end OccurBalance1, case when a.OccurBalance <0 then a.OccurBalance " +
            " else 0.00 end OccurBalance2, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName,a.IsDayClosing, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName,a.IsDayClosing "+
                ", case when k.ID>0 then convert(varchar(10),h.CalcStartDate,120) else convert(varchar(10),a.CalcStartDate,120) end CalcStartDate,"+
                 " case when k.ID>0 then convert(varchar(10),h.CalcEndDate,120) else convert(varchar(10),a.CalcEndDate,120) end CalcEndDate  \r\n";

            return SqlString;
        }

        private string GetFromAndJoinSql()
        {
            string SqlString = "";

            SqlString += "from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n";
            SqlString += "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n";
            SqlString += "left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID\r\n";
            SqlString += "left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID\r\n";
            SqlString += "left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode\r\n";
            SqlString += "left join CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID\r\n";
            SqlString += "left join System_Users g  with (nolock) on g.UserID = a.UserID\r\n";

            // k matches only non-cancelled payments with one fixed subject code. h and j hang off
            // k, so they are null whenever k is, and l names the precinct.
            SqlString += "left join wygl_charge_chargepayment k  with (nolock) on a.chargepaymentid = k.id and k.SubjectCode='301002' and k.IsCanceled=0 \r\n";
            SqlString += "left join wygl_charge_customerchargedetail h  with (nolock) on k.chargedetailid = h.id\r\n";
            SqlString += "left join wygl_charge_chargestandard j  with (nolock) on h.ChargeID = j.id\r\n";
            SqlString += "left join CRM_HouseInfo l  with (nolock) on l.ID = a.PrecinctID\r\n";

            return SqlString;
        }

        private string GetWhereSql()
        {
            string SqlString = "where isnull(a.IsCanceled,0) <> 1";

            return SqlString;
        }

        private string GetOrderSql()
        {
            // OperatorDate as text, then ID, break ties. This matches the ROW_NUMBER order in
            // GetBufferKeyNew, so pages come back in a stable sequence.
            string SqlString = "order by a.CustomerID, a.HouseID, a.ChargeItemID";
            SqlString += ",Convert(varchar(19),a.OperatorDate,120)";
            SqlString += ",a.ID";
            return SqlString;
        }

        /// <summary>
        /// 附加绑定条件
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable ht = new Hashtable();

            // Appends to the current WhereSql. Rows with IsEnterAccount equal to 2 are left out.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            WhereSql += " and a.IsEnterAccount <> 2  \r\n";
            if (ht.ContainsKey("BeginDate") && ht["BeginDate"].ToString().Length == 10) //起始日期
            {
                WhereSql += " and a.OperatorDate >= '" + ht["BeginDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (ht.ContainsKey("EndDate") && ht["EndDate"].ToString().Length == 10) //结束日期
            {
                // The end date is moved on one day and compared with strict less-than, so every
                // moment of the end day itself is kept.
                WhereSql += " and a.OperatorDate < '" + PublicFuction.CNullToDate(ht["EndDate"]).AddDays(1).ToString("yyyy-MM-dd") + "'\r\n";
            }

            DefineWhereSql(WhereSql);
        }

        /// <summary>
        /// 绑定数据(导出单个单位预收款历史查对指定条件下的数据)
        /// </summary>
        /// <param name="Restart"></param>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable dtData = new DataTable();
            // Keys are always rebuilt here. The key table holds only this page's rows, while
            // TotalCount is the full match count.
            DataTable dtKey = GetBufferKeyNew(true, BindCondition, CurrPage, PageRows, out TotalCount);
            if (TotalCount > 0)
            {
                // This page's key IDs limit the detail query, which reuses the data select, joins
                // and order set in the constructor. A return code of zero also counts as failure.
                string sWhere = "where a.ID in (" + GetStringArray(dtKey, 1, PageRows, "ID") + ")\r\n";
                string SqlString = SelectDataSql + FromAndJoinSql + sWhere + OrderSql;

                ReturnCode rc = DataSource.Query(SqlString, null, dtData);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
            }

            return dtData;
        }

        /// <summary>
        /// 得到查询主缓存关键字(导出单个单位预收款历史查对指定条件下的数据)
        /// </summary>
        /// <param name="Restart"></param>
        /// <returns></returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            int TotalCount = 0;
            // Fetches page 1 of 50000 rows, so at most the first 50000 keys are returned and
            // cached. The count is discarded.
            return GetBufferKeyNew(Restart, BindCondition, 1, 50000, out TotalCount);
        }

        /// <summary>
        /// 得到查询主缓存关键字(导出单个单位预收款历史查对指定条件下的数据)
        /// </summary>
        /// <param name="Restart"></param>
        /// <returns></returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition, int CurrPage, int PageRows, out int TotalCount)
        {
            DataTable dtKey = new DataTable();
            TotalCount = 0;

            if (Restart)
            {
                // Must run first, because the queries below splice in WhereSql. The binding string
                // is parsed again only to see whether a HouseID was given.
                SetWhereSql(BindCondition);
                string sLimitCommand = "";
                string sCountCommand = "";
                Hashtable ht = new Hashtable();
                PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
                if (ht.ContainsKey("HouseID"))
                {
                    // The recursive CTE starts from the given houses and adds children by
                    // ParentID, so it gathers each whole subtree. The leading semicolon ends any
                    // earlier statement, as T-SQL requires before WITH.
                    sLimitCommand += ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (" + GetHouseIDList(ht["HouseID"]) +
                        ") \r\nunion all select b.ID from CRM_HouseInfo b with (nolock) \r\ninner join cte c on b.ParentID = c.ID) \r\n";
                }
                else
                {
                    // Without a HouseID, the CTE starts from the houses linked to the current
                    // system user in CRM_OperatorHouse and expands downward the same way.
                    sLimitCommand +=
                    ";WITH cte AS" +
                    "(SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) \r\n" +
                    "inner join CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + COSystemLib.Ado.SystemUsers.UserID + "\r\n" +
                    "UNION ALL \r\n" +
                    "SELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock) \r\n" +
                    "INNER JOIN cte c ON b.ParentID = c.ID) \r\n";
                }

                // Built before the page query is appended, so it carries its own copy of the CTE.
                // A CTE lasts only for the one statement that follows it.
                sCountCommand += sLimitCommand + "  SELECT count(1) FROM ( \r\n" +
                    "     select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID,Convert(varchar(19),a.OperatorDate,120) AS OperatorDate\r\n" +
                    "     from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n" +
                    "     left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "     left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "     inner JOIN cte on cte.ID = a.HouseID\r\n" +
                    WhereSql +
                    "\r\n  ) a \r\n";

                // Numbers the distinct key rows in OrderSql's order and keeps one page. With
                // PageRows 20 and CurrPage 3, that is rows 41 through 60.
                sLimitCommand += "SELECT dd.* FROM ( \r\n" +
                    "  SELECT ROW_NUMBER() OVER(ORDER BY a.CustomerID,a.HouseID,a.ChargeItemID,a.OperatorDate,a.ID) RowNo,a.* FROM ( \r\n" +
                    "     select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID,Convert(varchar(19),a.OperatorDate,120) AS OperatorDate\r\n" +
                    "     from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n" +
                    "     left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "     left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "     inner JOIN cte on cte.ID = a.HouseID\r\n" +
                    WhereSql +
                    "\r\n  ) a \r\n" +
                    ") dd WHERE dd.RowNo BETWEEN " + (PageRows * (CurrPage - 1) + 1) + " AND " + PageRows * CurrPage + " \r\n";

                DataSet ds = new DataSet();
                // The page query runs first and the count second, so Tables[0] holds the keys and
                // Tables[1] the total.
                ReturnCode rc = DataSource.QueryDataSet(sLimitCommand + sCountCommand, null, ds);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (ds.Tables.Count > 1)
                {
                    TotalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }

                dtKey = ds.Tables[0];

                // Caches the key table, and the key SQL with its final condition, for later calls
                // made with Restart false.
                DataBuffer.Instance.SetData(BusinessKey, dtKey);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                // The as cast yields null if the stored object is not a DataTable.
                dtKey = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dtKey;
        }

        /// <summary>
        /// 查全部(导出多个单位预收款历史查对指定条件下的数据)
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindAllDataNew(string BindCondition)
        {
            DataTable dtData = new DataTable();

            StringBuilder SqlString = new StringBuilder();
            // #TempID is filled first, then read by the data query, then dropped. All of this goes
            // in one SQL batch, so the temp table exists in the same session throughout.
            SqlString.AppendLine(GetBindAllSql(BindCondition));
            SqlString.AppendLine(SelectDataSql);
            SqlString.AppendLine(FromAndJoinSql);
            SqlString.AppendLine("where a.ID in (select ID from #TempID)");
            SqlString.AppendLine(OrderSql);
            SqlString.AppendLine("drop table #TempID");

            ReturnCode rc = DataSource.Query(SqlString.ToString(), null, dtData);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dtData;
        }

        private string GetBindAllSql(string BindCondition)
        {
            // Uses the same house-subtree CTE as GetBufferKeyNew but without paging, so every
            // matching ID goes into #TempID.
            SetWhereSql(BindCondition);
            string sLimitCommand = "";
            Hashtable ht = new Hashtable();
            PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            if (ht.ContainsKey("HouseID"))
            {
                sLimitCommand += ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID "
                    + " in (" + GetHouseIDList(ht["HouseID"])
                    + ") union all \t"
                    + "\t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t "
                    + ") ";
            }
            else
            {
                sLimitCommand +=
                " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join   "
                + " CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + COSystemLib.Ado.SystemUsers.UserID + "\t"
                + "UNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock) "
                + " INNER JOIN cte c ON b.ParentID = c.ID\t)    "
                ;

            }

            sLimitCommand += "select a.ID into #TempID \r\n" +
                    "from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "inner JOIN cte on cte.ID = a.HouseID\r\n" +
                    WhereSql +
                    "\r\n";
            return sLimitCommand;
        }

        private static string GetHouseIDList(object HouseID)
        {
            List<string> ids = new List<string>();
            // Splits on commas, drops empty parts and trims each part, so "12, 34,,56" becomes
            // "12,34,56". A part that is not a whole number throws ArgumentException. Input with
            // no parts yields an empty string.
            foreach (string part in PublicFuction.CNullToStr(HouseID).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long id;
                if (!long.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    throw new ArgumentException("HouseID");
                }
                ids.Add(id.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", ids);
        }

    }
}
