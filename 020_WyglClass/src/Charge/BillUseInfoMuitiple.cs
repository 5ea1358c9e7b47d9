/*
 * Builds the SQL for paged bill-usage queries over Bill_BillUsed and sends invoice and charge
 * notices by SMS, e-mail and HTTP message services. The constructor registers select, join, where
 * and order fragments with the PaginationQuery base. SetWhereSql or SetWhereSqlPJ then append
 * filters to the inherited WhereSql, and a house filter can swap in a recursive house CTE, so it
 * must run after construction and before the base runs the query. The send methods load recipient
 * rows through GetSendDataByBillUsedID or GroupBySendDataByChargeItemID and build requests. Most
 * report a "code|text" string or write log entries. The scheduled senders use UpdateLastTime to
 * record the last run date and skip a second run in the same day or month.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Service;
using static COSystemLib.DataSource;
using System.Collections;
using System.Collections.Generic;
using COSystemLib.ExportToExcel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Security;
using System.IO.Compression;
using System.Net;
using InvoiceBaiWang;
using Obtelix.ElecInvoice;
using System.Net.Mail;
using WyglClass.Charge.Entity;

namespace WyglClass.Charge
{
    /// <summary>
    /// Query object whose SQL fragments are kept in the base class; the methods below only compose
    /// strings and hand them to the Define* setters, and everything from the joins to the filters
    /// refers to the same table aliases a to p.
    /// </summary>
    public class BillUseInfoMuitiple:PaginationQuery
    {
        /// <summary>
        /// Only sets the private field; GetFromAndJoinSql and SetWhereSql read
        /// "ManageDepartmentsID" straight from session state into locals of the same name, so this
        /// value does not change the generated SQL.
        /// </summary>
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }

        /// <summary>
        /// Shadowed by locals of the same name in the SQL builders; changing it alone has no effect
        /// on any query text built here.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;

        /// <summary>
        /// Starts at 0; SetWhereSql and SetWhereSqlPJ add an hh.PrecinctID filter only when it is
        /// above zero, and the hh alias exists only when the house CTE join is in place.
        /// </summary>
        private long PrecinctID = 0;

        /// <summary>
        /// Each session gets its own buffer key, e.g. session "abc" gives "abc_PRIMARYBUFFERKEY".
        /// The join builders read HttpContext.Current.Session, so this constructor needs a live
        /// request with session state.
        /// </summary>
        public BillUseInfoMuitiple(string SessionID)
        {
            //定义数据缓冲区主键名称
            this.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            // The key select and the data selects must use the aliases produced by the join
            // fragment registered a few steps below; renaming a table alias means changing both
            // strings.
            this.DefineSelectKeySql(GetSelectKeySql());
            this.DefineSelectDataSql(GetSelectDataSql());
            this.DefineNewSelectDataSql(GetNewSelectDataSql());
            this.DefineNewSelectDataSql2(GetNewSelectDataSql2());
            // Built with an empty house ID, so the house join is a LEFT JOIN unless CteSql already
            // holds text at this point; SetWhereSql may rebuild both join fragments later.
            this.DefineFromAndJoinSql(GetFromAndJoinSql(""));
            this.DefineFromAndJoinSql2(GetFromAndJoinSql2(""));
            this.DefineWhereSql(GetWhereSql());
            this.DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// Registers no key, select, join or where fragments, so an instance made this way carries
        /// none of the SQL set up by the other constructor.
        /// </summary>
        public BillUseInfoMuitiple(string SessionID, string type)
        {

        }

        /// <summary>
        /// Sums BillFund over the current filters. The inner DISTINCT on (ID, BillFund) collapses
        /// the rows that the detail joins repeat: a bill of 100 linked to three usage-detail rows
        /// yields three joined rows but adds 100 once.
        /// </summary>
        public string GetSumBillFundSql()
        {
            StringBuilder str = new StringBuilder();
            // The temp-table prefix and the CTE must come before the SELECT, because the join
            // fragment may refer to the cte alias defined there.
            str.Append(TempTableSql);
            str.Append(CteSql);
            // Selecting a.ID along with BillFund keeps two different bills with equal amounts as
            // separate rows, so both amounts are counted.
            str.Append("SELECT SUM(BillFund) FROM (select distinct a.ID,a.BillFund \r\n");
            str.Append(FromAndJoinSql);
            str.Append(WhereSql);
            str.Append(") t\r\n");
            return str.ToString();
        }

        /// <summary>
        /// Returns a recursive CTE named cte that lists the seed house IDs and, via ParentID, every
        /// descendant. Flag 1 puts the IDs inline, any other flag with IDs uses dbo.f_splitstr, and
        /// flag 3 with no IDs seeds from the current operator's rows in CRM_OperatorHouse. Any
        /// other case returns an empty string. Callers pass flag 1 only with a non-empty ID.
        /// </summary>
        private string SetCteSql(string HouseID, int flag)
        {
            DataTable dt = new DataTable();
            string cteSql = "";
            // Reduces the input to a clean numeric list before it is pasted into SQL; e.g. "12,
            // 7,x" becomes "12,7".
            if (!string.IsNullOrEmpty(HouseID))
            {
                HouseID = ToIdList(HouseID);
            }
            // Checked first, so flag 1 always takes the inline IN list even if flag 3 rules would
            // also match.
            if (flag == 1)
            {
                cteSql = ";with cte as (\r\n	                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID in( " + HouseID + ")\r\n	                    union all\r\n	                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n		                inner join cte c on b.ParentID = c.ID\r\n                        )\r\n";
            }
            else if (!string.IsNullOrEmpty(HouseID))
            {
                // Reached for flag 2, or any other flag with IDs, including 3 when IDs are
                // present; the list goes through dbo.f_splitstr on ',' instead of an inline IN
                // list.
                cteSql = ";with cte as (\r\n	                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID in ( SELECT f1 FROM dbo.f_splitstr('" + HouseID + "',','))\r\n	                    union all\r\n	                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n		                inner join cte c on b.ParentID = c.ID\r\n                        )\r\n";
            }
            else if (flag == 3)
            {
                // Seeds from the houses tied to the current user in CRM_OperatorHouse, so the join
                // built afterwards limits bills to that operator's houses and their sub-houses.
                cteSql = ";WITH cte AS(\r\n\t\t\t    SELECT ID FROM dbo.CRM_HouseInfo with(nolock) WHERE ID IN(\r\n\t\t\t\tselect HouseID from CRM_OperatorHouse with(nolock) where OperatorCode = " + COSystemLib.Ado.SystemUsers.UserID + ")   UNION ALL  SELECT b.ID FROM dbo.CRM_HouseInfo b with(nolock)   INNER JOIN cte c ON b.ParentID = c.ID\t\t)";
            }

            return cteSql;
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only parts that parse as long, then rejoins
        /// them. " 3, x,15 ,," gives "3,15", "-4" stays "-4", and values beyond the long range are
        /// dropped. An empty or all-invalid input gives "0", which keeps "IN (0)" or "= 0" valid
        /// SQL.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in PublicFuction.CNullToStr(ids).Split(','))
            {
                long id;
                // TryParse re-renders the number, so text such as "007" comes back as "7".
                if (long.TryParse(part.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }
            // The "0" fallback keeps the surrounding SQL well formed when nothing valid was
            // passed.
            return list.Count > 0 ? string.Join(",", list) : "0";
        }

        /// <summary>
        /// The distinct columns that identify one bill-usage row for paging; they must come from
        /// the same aliases as the data select.
        /// </summary>
        private string GetSelectKeySql()
        {
            return "select distinct a.ID,a.BillDetailID,a.UsedDate,a.BillNum\r\n";
        }



        /// <summary>
        /// Default list select. Direction and yes/no flags are shown as labels through CASE, and
        /// values outside 0 and 1 give NULL. Style 120 with varchar(10) turns each date into its
        /// yyyy-mm-dd part. DestroyBillFund repeats BillFund only for destroyed bills. ChargePosID
        /// takes the first non-null value of payment j, prepayment k and deposit l.
        /// </summary>
        private string GetSelectDataSql()
        {

            return "select distinct a.CompanyName,a.FileID, a.ID,a.IsRedUpload,a.AccountBook,a.Remark,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\na.BillTitle,a.NewBillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\na.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\nb.PageBalance,b.BillCode, a.HouseList,0 as HouseID,\r\na.DrawUserID, m.UserName as DrawUserName,\r\ncase when a.CorrectStatus>0 then '[已红冲]' else '' end as CorrectRemark,\r\nconvert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n,'' AS Remarks,\r\n 0  AS IsAlipay \r\n,CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo,a.Mail,ISNULL(j.ChargePosID,ISNULL(k.ChargePosID,l.ChargePosID)) AS ChargePosID,g.DepartmentName  \r\n"
            ;
        }

        /// <summary>
        /// 发票打印 查询列表
        /// </summary>
        /// <returns></returns>
        private string GetNewSelectDataSql()
        {
            // Same columns as the default select except that Remarks comes from @Remarks, which
            // must be bound or declared wherever this select is run; it is registered through
            // DefineNewSelectDataSql.
            return "select distinct a.CompanyName,a.FileID, a.ID,a.IsRedUpload,a.AccountBook,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\na.BillTitle,a.NewBillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\na.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\nb.PageBalance,b.BillCode, a.HouseList,0 as HouseID,\r\na.DrawUserID, m.UserName as DrawUserName,\r\ncase when a.CorrectStatus>0 then '[已红冲]' else '' end as CorrectRemark,\r\nconvert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n,@Remarks as Remarks,  0  AS IsAlipay \r\n,CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG ,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo,a.Mail,ISNULL(j.ChargePosID,ISNULL(k.ChargePosID,l.ChargePosID)) AS ChargePosID,g.DepartmentName \r\n";
        }


        /// <summary>
        /// 合并发票
        /// </summary>
        /// <returns></returns>
        private string GetNewSelectDataSql2()
        {
            // Merged-invoice select: it adds the deposit row's l.euDepartmentID and l.euTitle, the
            // bill's own euDepartmentID as billeuID, and an empty SquareTypeID column. It relies
            // on l being the deposit-detail alias, as in both join builders.
            return "select distinct a.CompanyName,a.FileID, l.euDepartmentID,l.euTitle,a.ID,a.euDepartmentID as billeuID,a.IsRedUpload,a.AccountBook,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\na.BillTitle,a.NewBillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\na.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\nb.PageBalance,b.BillCode, a.HouseList,0 as HouseID,\r\na.DrawUserID, m.UserName as DrawUserName,\r\ncase when a.CorrectStatus>0 then '[已红冲]' else '' end as CorrectRemark,\r\nconvert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n,'' AS Remarks,\r\n 0 AS IsAlipay \r\n,CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG ,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo, '' as SquareTypeID,a.Mail,ISNULL(j.ChargePosID,ISNULL(k.ChargePosID,l.ChargePosID)) AS ChargePosID,g.DepartmentName \r\n";
        }

        /// <summary>
        /// 跟住户的使用明细关联
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql(string HouseID)
        {
            // By default the house table is LEFT JOINed, so bills whose usage details have no
            // house still appear.
            string houseSql = "LEFT JOIN [CRM_HouseInfo] n WITH(NOLOCK) ON n.ID = h.HouseID\r\n";
            if (!string.IsNullOrEmpty(HouseID))
            {
                // With a house ID the inner join on cte keeps only bills whose detail house is in
                // the CTE set. The cte alias comes from CteSql, so DefineCteSql must already hold
                // the matching CTE. hh is added for the precinct filter.
                houseSql = "inner join cte n on n.ID = h.HouseID\r\n";
                houseSql += "LEFT JOIN dbo.CRM_HouseInfo hh WITH(NOLOCK) ON hh.id=h.HouseID \r\n";
            }
            else if (this.CteSql != "")
            {
                // Also taken when the operator-house CTE (flag 3) was defined with no explicit
                // house, so the same inner join limits rows to that operator's houses.
                houseSql = "inner join cte n on n.ID = h.HouseID\r\n";
                houseSql += "LEFT JOIN dbo.CRM_HouseInfo hh WITH(NOLOCK) ON hh.id=h.HouseID \r\n";
            }
            // Join chain: a is the usage, b and c its bill detail and batch, and d, e, f, m and p
            // resolve user names. g is the drawing department. h then i link each usage detail to
            // one business row, and i.TableName decides whether payment j, prepayment k or deposit
            // l matches. o supplies the bill type label from System_ParamValue.
            string str = "from Bill_BillUsed a WITH(NOLOCK) \r\nleft join Bill_BillInfoDetail b WITH(NOLOCK) on b.ID = a.BillDetailID\r\nleft join Bill_BillInfo c WITH(NOLOCK) on c.ID = b.BillID\r\nleft join System_Users d WITH(NOLOCK) on d.UserID = a.CheckUserID\r\nleft join System_Users e WITH(NOLOCK) on e.UserID = a.DealUserID\r\nleft join System_Users f WITH(NOLOCK) on f.UserID = a.DestroyUserID\r\nleft join System_Department g WITH(NOLOCK) on g.DepartmentID = a.DrawDepartmentID\r\nLEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]\r\nLEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]\r\nLEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID] \r\nLEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]\r\nLEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]\r\nLEFT JOIN [System_Users] m WITH(NOLOCK) ON m.UserID = a.DrawUserID\r\n" + houseSql + "left join System_ParamValue o WITH(NOLOCK) on o.ParamTypeID = '30350005' and o.ParamValue = a.BillType\r\nleft join System_Users p WITH(NOLOCK) on p.UserID = a.ChangeUserID\r\n";
            // The department restriction is decided from session state at build time, so a query
            // object built before the session value changes keeps the old join.
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            if (ManageDepartmentsID.Length > 0)
            {
                // The inner join drops every bill whose drawing department is not returned by the
                // rights function for the current user, including bills with no drawing
                // department.
                str = str + "inner join Fn_System_UserDepartmentRight_GetDepartmentID(" + COSystemLib.Ado.SystemUsers.UserID + ") dr on dr.DepartmentID = a.DrawDepartmentID\r\n";
            }
            return str;
        }

        /// <summary>
        /// 合并发票 跟住户的使用明细关联
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql2(string HouseID)
        {
            // Unlike GetFromAndJoinSql, this ignores its argument and looks only at CteSql, and it
            // never adds the department-rights join.
            string houseSql = "LEFT JOIN [CRM_HouseInfo] n WITH(NOLOCK) ON n.ID = h.HouseID\r\n";
            // A non-empty CteSql means the cte alias exists in the final batch, so the inner join
            // on it is valid.
            if (this.CteSql != "")
            {
                houseSql = "inner join cte n on n.ID = h.HouseID\r\n";
                houseSql += "LEFT JOIN dbo.CRM_HouseInfo hh WITH(NOLOCK) ON hh.id=h.HouseID \r\n";
            }
            // Same alias layout as GetFromAndJoinSql, so the merged-invoice select can share the
            // filters that SetWhereSql writes against a, h, j, k and l.
            string str = "from Bill_BillUsed a WITH(NOLOCK) \r\nleft join Bill_BillInfoDetail b WITH(NOLOCK) on b.ID = a.BillDetailID\r\nleft join Bill_BillInfo c WITH(NOLOCK) on c.ID = b.BillID\r\nleft join System_Users d WITH(NOLOCK) on d.UserID = a.CheckUserID\r\nleft join System_Users e WITH(NOLOCK) on e.UserID = a.DealUserID\r\nleft join System_Users f WITH(NOLOCK) on f.UserID = a.DestroyUserID\r\nleft join System_Department g WITH(NOLOCK) on g.DepartmentID = a.DrawDepartmentID\r\nLEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]\r\nLEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]\r\nLEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID] \r\nLEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]\r\nLEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]\r\nLEFT JOIN [System_Users] m WITH(NOLOCK) ON m.UserID = a.DrawUserID\r\n" + houseSql + "left join System_ParamValue o WITH(NOLOCK) on o.ParamTypeID = '30350005' and o.ParamValue = a.BillType\r\nleft join System_Users p WITH(NOLOCK) on p.UserID = a.ChangeUserID\r\n";
            return str;
        }

        private string GetWhereSql()
        {
            // The always-true start lets every filter appended later begin with " and".
            return "where 1 = 1  "
            ;
        }

        private string GetOrderSql()
        {
            // No ORDER BY is registered, so row order is left to the base class or the database.
            return "";
        }

        /// <summary>
        /// Appends filters parsed from BindCondition to the inherited WhereSql and registers the
        /// result at the end. Because it appends, calling it twice on one instance repeats every
        /// filter. Text values have single quotes doubled, and ID lists go through ToIdList.
        /// </summary>
        public override void SetWhereSql(string BindCondition)
        {
            //根据传入的条件获取需要的属性
            Hashtable hash = new Hashtable();
            // GetStandardWhereSql returns the standard clause part and fills hash with the raw
            // condition values that the custom filters below read.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out hash);
            // BillNum is compared as text, so the order is character by character: '1500' falls
            // between '100' and '200'. Ranges behave numerically only when the numbers have the
            // same length.
            if (hash.ContainsKey("BeginBillNum"))
            {
                //收费单的开始序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                WhereSql = WhereSql + " and a.BillNum >= '" + hash["BeginBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }
            // The upper bound uses the same text comparison as the lower one, so '99' is greater
            // than '100'.
            if (hash.ContainsKey("EndBillNum"))
            {
                //收费单的结束序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                WhereSql = WhereSql + " and a.BillNum <= '" + hash["EndBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }

            // An absent or unknown BillStatus leaves sStatus empty, adds no status filter, and
            // makes the date filters below fall back to UsedDate.
            string sStatus = string.Empty;
            if (hash.ContainsKey("BillStatus"))
            {
                sStatus = hash["BillStatus"].ToString();
            }
            // Status codes: 0 requires every flag clear; 1 is used or contract; 2 is checked; 3 is
            // destroyed; 4 is used, destroyed or contract but unchecked; 5 is used with payment j
            // not entered and not cancelled, which drops bills with no payment link; 6 is used
            // with IsCheck 2; 7 is changed; 8 is used and not destroyed; 9 is recycled; 10 is
            // contract. Every code except 9 excludes recycled rows, and NULL IsRecycle or
            // IsContract counts as 0.
            if (sStatus.Equals("0"))
            {
                //未使用
                WhereSql += " and a.IsUsed = 0 and a.IsDestroy = 0 and a.IsCheck = 0 and a.IsChange = 0 and isnull(a.IsRecycle,0)=0 and ISNULL(a.IsContract,0)=0\r\n";
            }
            else if (sStatus.Equals("1"))
            {
                //已使用
                WhereSql += " and (a.IsUsed = 1 or ISNULL(a.IsContract,0)=1) and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("2"))
            {
                //已验证
                WhereSql += " and a.IsCheck = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("3"))
            {
                //已作废
                WhereSql += " and a.IsDestroy = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("4"))
            {
                // Status 4 has no IsDestroy test on its own, so a destroyed, unchecked bill
                // qualifies even if IsUsed is 0.
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1 or ISNULL(a.IsContract,0)=1) and a.IsCheck = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("5"))
            {
                //已使用未核收
                WhereSql += " and a.IsUsed = 1 and j.IsEnterAccount = 0 and j.IsCanceled = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("6"))
            {
                // Status 6 matches the IsCheck value 2, which none of the other codes select.
                WhereSql += " and a.IsUsed = 1 and a.IsCheck = 2 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("7"))
            {
                //置换票据
                WhereSql += " and a.IsChange = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("8"))
            {
                //已使用未作废
                WhereSql += " and a.IsUsed = 1 and a.IsDestroy = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("9"))
            {
                // The only code that keeps recycled rows, and it keeps nothing else.
                WhereSql += " and a.IsRecycle=1 \r\n";
            }
            else if (sStatus.Equals("10"))
            {
                // Unlike status 1, this keeps contract rows whatever IsUsed holds, and it does not
                // exclude recycled rows.
                WhereSql += " AND ISNULL(a.IsContract,0)=1 \r\n";
            }
            // The date column follows the status: 2 uses CheckDate; 1, 4 and 10 use UsedDate; 3
            // uses DestroyDate; 7 uses ChangeDate; 9 uses RecycleDate; anything else uses
            // UsedDate. Changing the status codes means changing both date blocks.
            if (hash.ContainsKey("BeginDate"))
            {
                //开始时间
                string beginDate = hash["BeginDate"].ToString().Replace("'", "''");
                if (sStatus.Equals("2"))
                {
                    WhereSql = WhereSql + " and a.CheckDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("4") || sStatus.Equals("1") || sStatus.Equals("10"))
                {
                    WhereSql = WhereSql + " and a.UsedDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("3"))
                {
                    WhereSql = WhereSql + " and a.DestroyDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("7"))
                {
                    WhereSql = WhereSql + " and a.ChangeDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("9"))
                {
                    WhereSql = WhereSql + " and a.RecycleDate >= '" + beginDate + "'\r\n";
                }
                else
                {
                    WhereSql = WhereSql + " and a.UsedDate >= '" + beginDate + "'\r\n";
                }
            }
            // The end value D becomes 'D 23:59:59', so rows from any time on day D pass; without
            // the suffix, D would mean midnight and drop that day.
            if (hash.ContainsKey("EndDate"))
            {
                //结束时间
                string endDate = hash["EndDate"].ToString().Replace("'", "''");
                if (sStatus.Equals("2"))
                {
                    // Uses the same column choice as the begin date, so a range always applies to
                    // one column.
                    WhereSql = WhereSql + " and a.CheckDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("4") || sStatus.Equals("1") || sStatus.Equals("10"))
                {
                    WhereSql = WhereSql + " and a.UsedDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("3"))
                {
                    WhereSql = WhereSql + " and a.DestroyDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("7"))
                {
                    WhereSql = WhereSql + " and a.ChangeDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("9"))
                {
                    WhereSql = WhereSql + " and a.RecycleDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else
                {
                    WhereSql = WhereSql + " and a.UsedDate <= '" + endDate + " 23:59:59'\r\n";
                }
            }
            // The change-date range applies no matter what BillStatus is, on top of any
            // status-based date filter.
            if (hash.ContainsKey("ChangeBeginDate"))
            {
                //开始时间
                WhereSql = WhereSql + " and a.ChangeDate >= '" + hash["ChangeBeginDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (hash.ContainsKey("ChangeEndDate"))
            {
                //结束时间
                WhereSql = WhereSql + " and a.ChangeDate <= '" + hash["ChangeEndDate"].ToString().Replace("'", "''") + " 23:59:59'\r\n";
            }
            // Meant for a single ID. Non-numeric input becomes 0, which matches no type. The three
            // ORs cover whichever of j, k or l the business link joined.
            if (hash.ContainsKey("SquareTypeID"))
            {
                //住户的户型
                string squareTypeId = ToIdList(hash["SquareTypeID"].ToString());
                WhereSql = WhereSql + " and (j.SquareTypeID = " + squareTypeId + " or k.SquareTypeID = " + squareTypeId + " or l.SquareTypeID = " + squareTypeId + ")\r\n";
            }
            // The list form uses IN, e.g. "3,4" gives "in( 3,4)" on each of j, k and l.
            if (hash.ContainsKey("SquareTypeIDs"))
            {
                //住户的户型
                string squareTypeId = ToIdList(hash["SquareTypeIDs"].ToString());
                WhereSql = WhereSql + " and (j.SquareTypeID in( " + squareTypeId + ") or k.SquareTypeID in( " + squareTypeId + ") or l.SquareTypeID in( " + squareTypeId + "))\r\n";
            }
            // Compared as quoted text against ClosingDay on all three business tables; a bill
            // passes if any linked row qualifies.
            if (hash.ContainsKey("ClosingStartDate"))
            {
                string ClosingStartDate = hash["ClosingStartDate"].ToString().Replace("'", "''");
                // Quote doubling keeps a stray apostrophe from breaking the literal.
                WhereSql = WhereSql + " and (j.ClosingDay >='" + ClosingStartDate + "' or k.ClosingDay >='" + ClosingStartDate + "' or l.ClosingDay >='" + ClosingStartDate + "')\r\n";
            }
            if (hash.ContainsKey("ClosingEndDate"))
            {
                string ClosingEndDate = hash["ClosingEndDate"].ToString().Replace("'", "''");
                WhereSql = WhereSql + " and (j.ClosingDay <='" + ClosingEndDate + "' or k.ClosingDay <='" + ClosingEndDate + "' or l.ClosingDay <='" + ClosingEndDate + "')\r\n";
            }

            // HouseID takes precedence over HouseName. If neither is present, a system setting may
            // apply the operator-house restriction. A present but empty HouseID applies none of
            // the three.
            if (hash.ContainsKey("HouseID"))
            {
                //住户ID
                string precinctId = hash["HouseID"].ToString();
                if (!string.IsNullOrEmpty(precinctId))
                {
                    // The CTE is defined before the joins are rebuilt, because GetFromAndJoinSql2
                    // decides on CteSql and both join fragments refer to the cte alias it creates.
                    this.DefineCteSql(SetCteSql(precinctId, 1));
                    DefineFromAndJoinSql(GetFromAndJoinSql(precinctId));
                    DefineFromAndJoinSql2(GetFromAndJoinSql2(precinctId));
                    // hh exists only in the CTE join built just above, so this filter is valid
                    // only after that rebuild.
                    if (PrecinctID > 0)
                    {
                        this.WhereSql += " and hh.PrecinctID=" + PrecinctID;
                    }
                }
            }
            else if (hash.ContainsKey("HouseName"))
            {
                //用户名
                string name = hash["HouseName"].ToString().Replace("'", "''");
                // Matches inside the stored HouseList text, e.g. "A1" also matches a bill listing
                // "A12".
                WhereSql = WhereSql + " and a.HouseList like '%" + name + "%' \r\n";
            }
            else
            {
                // When the setting converts to 1, no explicit house was given and the bills are
                // limited to the current operator's houses.
                if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035340402", "1")) == 1)
                {
                    // Flag 3 with an empty ID yields the operator CTE; the joins built next see a
                    // non-empty CteSql and switch to the inner join on cte.
                    this.DefineCteSql(SetCteSql("", 3));
                    DefineFromAndJoinSql(GetFromAndJoinSql(""));
                    DefineFromAndJoinSql2(GetFromAndJoinSql2(""));
                }
            }

            // Runs after the HouseID block. When both keys arrive, this CTE and its joins are
            // defined after those from HouseID, and any hh filter already added stays in WhereSql.
            if (hash.ContainsKey("MutliHouseID"))
            {
                //住户ID
                string precinctId = hash["MutliHouseID"].ToString();
                if (!string.IsNullOrEmpty(precinctId))
                {
                    // Flag 2 routes the IDs through dbo.f_splitstr.
                    this.DefineCteSql(SetCteSql(precinctId, 2));
                    DefineFromAndJoinSql(GetFromAndJoinSql(precinctId));
                    DefineFromAndJoinSql2(GetFromAndJoinSql2(precinctId));
                }
            }
            else
            {
                // ResName applies only without MutliHouseID, so HouseName and ResName can both add
                // HouseList filters.
                if (hash.ContainsKey("ResName"))
                {
                    //用户名
                    string name = hash["ResName"].ToString().Replace("'", "''");
                    // ResName also filters on HouseList.
                    WhereSql = WhereSql + " and a.HouseList like '%" + name + "%' \r\n";
                }
            }

            // A system setting picks the title columns: 2 searches BillTitle, NewBillTitle and
            // CompanyName; 1 searches NewBillTitle and CompanyName; 0 searches BillTitle. Any
            // other value adds no title filter even though the key is present.
            if (hash.ContainsKey("BillTitle"))
            {
                //票据抬头
                string fullname = hash["BillTitle"].ToString().Replace("'", "''");
                // The setting is read on each call, so a change takes effect on the next query
                // build.
                int ispate = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200605", "33"));
                if (ispate == 2)
                {
                    WhereSql = WhereSql + " and (a.BillTitle like '%" + fullname + "%' or a.NewBillTitle like '%" + fullname + "%' or a.CompanyName like '%" + fullname + "%') \r\n";
                }

                if (ispate == 1)
                {
                    WhereSql = WhereSql + " and (a.NewBillTitle like '%" + fullname + "%' or a.CompanyName like '%" + fullname + "%') \r\n";
                }

                if (ispate == 0)
                {
                    WhereSql = WhereSql + " and a.BillTitle like '%" + fullname + "%' \r\n";
                }
            }

            // Contains-match on the voucher number.
            if (hash.ContainsKey("VoucherNum"))
            {
                WhereSql = WhereSql + " and a.VoucherNum LIKE '%" + hash["VoucherNum"].ToString().Replace("'", "''") + "%' \r\n";
            }

            // Session-based, like the join builder. The temp-table prefix is defined only for
            // users with managed departments.
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            if (ManageDepartmentsID.Length > 0)
            {
                // GetTempTableSql returns an empty string, so the prefix registered here is empty.
                this.DefineTempTableSql(GetTempTableSql(BindCondition));
            }
            // The value is converted to int, so "0", non-numeric text and negative numbers all
            // skip the filter.
            if (hash.ContainsKey("BillType"))
            {
                if (PublicFuction.CNullToInt(hash["BillType"]) > 0)
                    WhereSql = WhereSql + " and a.BillType=" + PublicFuction.CNullToInt(hash["BillType"]);
            }

            // 1 keeps bills with a stored SmsMessageSid and 2 keeps those without.
            // SetSmsMessageSid stores the SID after a successful template send.
            int issendsms = 0;
            if (hash.ContainsKey("IsSendSms"))
            {
                issendsms = PublicFuction.CNullToInt(hash["IsSendSms"]);
                if (issendsms == 1)
                {
                    WhereSql += " and ISNULL(a.SmsMessageSid,'') != '' \r\n";
                }
                else if (issendsms == 2)
                {
                    WhereSql += " and ISNULL(a.SmsMessageSid,'') = '' \r\n";
                }
            }

            // Filters on payment j only, so bills linked through prepayment or deposit rows drop
            // out once a standard is chosen.
            if (hash.ContainsKey("ChargeStandardID"))
            {
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(hash["ChargeStandardID"])))
                {
                    this.WhereSql += " and j.ChargeID in( " + ToIdList(PublicFuction.CNullToStr(hash["ChargeStandardID"])) + ")  \r\n";
                }
            }

            // The amount is sent as quoted text and SQL Server has to convert it to BillFund's
            // type; non-numeric text makes the query fail.
            if (hash.ContainsKey("BeginBillFund"))
            {
                this.WhereSql += " and a.BillFund >= '" + hash["BeginBillFund"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (hash.ContainsKey("EndBillFund"))
            {
                this.WhereSql += " and a.BillFund <= '" + hash["EndBillFund"].ToString().Replace("'", "''") + "'\r\n";
            }

            // Registers the whole accumulated clause; until this runs, the base class keeps the
            // previous where text.
            DefineWhereSql(WhereSql);
        }
        /// <summary>
        /// Variant for the print pages. Compared with SetWhereSql, it adds DrawDate bounds and
        /// drops the closing-date, title, charge-standard and amount filters. HouseName applies
        /// only when HouseID is absent, and no operator-house fallback runs.
        /// </summary>
        public override void SetWhereSqlPJ(string BindCondition)
        {
            //根据传入的条件获取需要的属性
            Hashtable hash = new Hashtable();
            // Appends to WhereSql like SetWhereSql, so using both on one instance stacks their
            // filters.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out hash);
            if (hash.ContainsKey("BeginBillNum"))
            {
                //收费单的开始序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                WhereSql = WhereSql + " and a.BillNum >= '" + hash["BeginBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (hash.ContainsKey("EndBillNum"))
            {
                //收费单的结束序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                WhereSql = WhereSql + " and a.BillNum <= '" + hash["EndBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }

            string sStatus = string.Empty;
            if (hash.ContainsKey("BillStatus"))
            {
                sStatus = hash["BillStatus"].ToString();
            }
            if (sStatus.Equals("0"))
            {
                //未使用
                WhereSql += " and a.IsUsed = 0 and a.IsDestroy = 0 and a.IsCheck = 0 and a.IsChange = 0 and isnull(a.IsRecycle,0)=0 and ISNULL(a.IsContract,0)=0\r\n";
            }
            else if (sStatus.Equals("1"))
            {
                //已使用
                WhereSql += " and (a.IsUsed = 1 or ISNULL(a.IsContract,0)=1) and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("2"))
            {
                //已验证
                WhereSql += " and a.IsCheck = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("3"))
            {
                //已作废
                WhereSql += " and a.IsDestroy = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("4"))
            {
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1 or ISNULL(a.IsContract,0)=1) and a.IsCheck = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("5"))
            {
                //已使用未核收
                WhereSql += " and a.IsUsed = 1 and j.IsEnterAccount = 0 and j.IsCanceled = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("6"))
            {
                WhereSql += " and a.IsUsed = 1 and a.IsCheck = 2 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("7"))
            {
                //置换票据
                WhereSql += " and a.IsChange = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("8"))
            {
                //已使用未作废
                WhereSql += " and a.IsUsed = 1 and a.IsDestroy = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (sStatus.Equals("9"))
            {
                WhereSql += " and a.IsRecycle=1 \r\n";
            }
            else if (sStatus.Equals("10"))
            {
                WhereSql += " AND ISNULL(a.IsContract,0)=1 \r\n";
            }
            // DrawDate is converted to 'yyyy-mm-dd' text before comparison, so the bounds are
            // compared as strings.
            if (hash.ContainsKey("DrawBeginDate"))
            {
                // The begin bound compares the converted text directly.
                WhereSql = WhereSql + " and convert(varchar(10),a.DrawDate,120)  >= '" + hash["DrawBeginDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (hash.ContainsKey("DrawEndDate"))
            {
                // 'D' sorts before 'D 23:59:59' because it is a shorter prefix, so bills drawn on
                // the end day are kept.
                WhereSql = WhereSql + " and convert(varchar(10),a.DrawDate,120)  <= '" + hash["DrawEndDate"].ToString().Replace("'", "''") + " 23:59:59'\r\n";
            }
            if (hash.ContainsKey("BeginDate"))
            {
                //开始时间
                string beginDate = hash["BeginDate"].ToString().Replace("'", "''");
                if (sStatus.Equals("2"))
                {
                    WhereSql = WhereSql + " and a.CheckDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("4") || sStatus.Equals("1") || sStatus.Equals("10"))
                {
                    WhereSql = WhereSql + " and a.UsedDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("3"))
                {
                    WhereSql = WhereSql + " and a.DestroyDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("7"))
                {
                    WhereSql = WhereSql + " and a.ChangeDate >= '" + beginDate + "'\r\n";
                }
                else if (sStatus.Equals("9"))
                {
                    WhereSql = WhereSql + " and a.RecycleDate >= '" + beginDate + "'\r\n";
                }
                else
                {
                    WhereSql = WhereSql + " and a.UsedDate >= '" + beginDate + "'\r\n";
                }
            }
            if (hash.ContainsKey("EndDate"))
            {
                //结束时间
                string endDate = hash["EndDate"].ToString().Replace("'", "''");
                if (sStatus.Equals("2"))
                {

                    WhereSql = WhereSql + " and a.CheckDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("4") || sStatus.Equals("1") || sStatus.Equals("10"))
                {
                    WhereSql = WhereSql + " and a.UsedDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("3"))
                {
                    WhereSql = WhereSql + " and a.DestroyDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("7"))
                {
                    WhereSql = WhereSql + " and a.ChangeDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else if (sStatus.Equals("9"))
                {
                    WhereSql = WhereSql + " and a.RecycleDate <= '" + endDate + " 23:59:59'\r\n";
                }
                else
                {
                    WhereSql = WhereSql + " and a.UsedDate <= '" + endDate + " 23:59:59'\r\n";
                }
            }
            if (hash.ContainsKey("ChangeBeginDate"))
            {
                //开始时间
                WhereSql = WhereSql + " and a.ChangeDate >= '" + hash["ChangeBeginDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (hash.ContainsKey("ChangeEndDate"))
            {
                //结束时间
                WhereSql = WhereSql + " and a.ChangeDate <= '" + hash["ChangeEndDate"].ToString().Replace("'", "''") + " 23:59:59'\r\n";
            }
            if (hash.ContainsKey("SquareTypeID"))
            {
                //住户的户型
                string squareTypeId = ToIdList(hash["SquareTypeID"].ToString());
                WhereSql = WhereSql + " and (j.SquareTypeID = " + squareTypeId + " or k.SquareTypeID = " + squareTypeId + " or l.SquareTypeID = " + squareTypeId + ")\r\n";
            }
            if (hash.ContainsKey("SquareTypeIDs"))
            {
                //住户的户型
                string squareTypeId = ToIdList(hash["SquareTypeIDs"].ToString());
                WhereSql = WhereSql + " and (j.SquareTypeID in( " + squareTypeId + ") or k.SquareTypeID in( " + squareTypeId + ") or l.SquareTypeID in( " + squareTypeId + "))\r\n";
            }
            // Same handling as SetWhereSql, including the precinct filter that needs the hh alias
            // from the rebuilt join.
            if (hash.ContainsKey("HouseID"))
            {
                //住户ID
                string precinctId = hash["HouseID"].ToString();
                if (!string.IsNullOrEmpty(precinctId))
                {
                    this.DefineCteSql(SetCteSql(precinctId, 1));
                    DefineFromAndJoinSql(GetFromAndJoinSql(precinctId));
                    DefineFromAndJoinSql2(GetFromAndJoinSql2(precinctId));
                    if (PrecinctID > 0)
                    {
                        this.WhereSql += " and hh.PrecinctID=" + PrecinctID;
                    }
                }
            }
            else
            {
                // Without HouseID, HouseName filters the HouseList text.
                if (hash.ContainsKey("HouseName"))
                {
                    //用户名
                    string name = hash["HouseName"].ToString().Replace("'", "''");
                    WhereSql = WhereSql + " and a.HouseList like '%" + name + "%' \r\n";
                }
            }

            // As in SetWhereSql, the MutliHouseID CTE is defined after any HouseID CTE.
            if (hash.ContainsKey("MutliHouseID"))
            {
                //住户ID
                string precinctId = hash["MutliHouseID"].ToString();
                if (!string.IsNullOrEmpty(precinctId))
                {
                    this.DefineCteSql(SetCteSql(precinctId, 2));
                    DefineFromAndJoinSql(GetFromAndJoinSql(precinctId));
                    DefineFromAndJoinSql2(GetFromAndJoinSql2(precinctId));
                }
            }
            else
            {
                if (hash.ContainsKey("ResName"))
                {
                    //用户名
                    string name = hash["ResName"].ToString().Replace("'", "''");
                    WhereSql = WhereSql + " and a.HouseList like '%" + name + "%' \r\n";
                }
            }

            if (hash.ContainsKey("VoucherNum"))
            {
                WhereSql = WhereSql + " and a.VoucherNum LIKE '%" + hash["VoucherNum"].ToString().Replace("'", "''") + "%' \r\n";
            }

            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            if (ManageDepartmentsID.Length > 0)
            {
                this.DefineTempTableSql(GetTempTableSql(BindCondition));
            }
            if (hash.ContainsKey("BillType"))
            {
                if (PublicFuction.CNullToInt(hash["BillType"]) > 0)
                    WhereSql = WhereSql + " and a.BillType=" + PublicFuction.CNullToInt(hash["BillType"]);
            }

            int issendsms = 0;
            if (hash.ContainsKey("IsSendSms"))
            {
                issendsms = PublicFuction.CNullToInt(hash["IsSendSms"]);
                if (issendsms == 1)
                {
                    WhereSql += " and ISNULL(a.SmsMessageSid,'') != '' \r\n";
                }
                else if (issendsms == 2)
                {
                    WhereSql += " and ISNULL(a.SmsMessageSid,'') = '' \r\n";
                }
            }
            // Registers the accumulated clause for the print query.
            DefineWhereSql(WhereSql);
        }

        /// <summary>
        /// Returns true when at least one listed bill has a linked payment row with a positive
        /// MeterID. Input "abc" becomes "0", matches no bill and returns false.
        /// </summary>
        public bool GetIsMeter(string ID)
        {
            // Cleans the list before it is pasted into the IN clause.
            ID = ToIdList(ID);
            //查询
            string ParamTypesql = " SELECT a.ID,SUM(CASE WHEN j.id IS NOT NULL AND ISNULL(j.MeterID,0)>0 THEN 1 ELSE 0 END) MeterID \r\n" +
                     "from Bill_BillUsed a WITH(NOLOCK)  \r\n" +
                     "LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id] \r\n" +
                     "LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id] \r\n" +
                     "LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]  \r\n" +
                     " where a.ID in (" + ID + ")  GROUP BY a.ID \r\n"
            ;
            DataTable dt = new DataTable();
            // Grouping by a.ID gives one count per bill; the DataTable.Select filter then finds
            // any bill with a count above zero.
            DataSource.Query(ParamTypesql, null, dt);
            // Returns true when at least one listed bill has a meter-linked payment row.
            if (dt.Rows.Count > 0 && dt.Select("MeterID > 0").Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Counts, per bill, linked payment rows whose customer charge detail has ChargeSource '4'.
        /// When no payment is linked, the CASE joins against ID 0 instead.
        /// </summary>
        public bool GetIsTemp(string ID)
        {
            ID = ToIdList(ID);
            //查询
            string ParamTypesql = "SELECT a.ID,SUM(CASE WHEN j.id IS NOT NULL AND ccd.ChargeSource = '4' THEN 1 ELSE 0 END) ChargeSource \r\n" +
                     "from Bill_BillUsed a WITH(NOLOCK) \r\n" +
                     "LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id] \r\n" +
                     "LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id] \r\n" +
                     "LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]  \r\n" +
                     "LEFT JOIN dbo.Wygl_Charge_CustomerChargeDetail ccd WITH(nolock) ON ccd.ID = (CASE WHEN j.ID IS NOT NULL THEN j.ChargeDetailID ELSE 0 end) \r\n" +
                     " where a.ID in (" + ID + ")  GROUP BY a.ID \r\n"
        ;
            DataTable dt = new DataTable();
            // Returns true when at least one listed bill has a temporary-charge detail.
            DataSource.Query(ParamTypesql, null, dt);
            // Row-level counts come back from SQL, and DataTable.Select finds any positive one.
            if (dt.Rows.Count > 0 && dt.Select("ChargeSource > 0").Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断收票栏访问收费是否是自己的记录
        /// </summary>
        /// <param name="OtherUserID"></param>
        /// <returns></returns>
        public bool GetIsCurrentUserBill(long OtherUserID, long ChargePaymentID)
        {
            // If OtherUserID is 0, the owner is looked up from the payment row; when no row exists
            // it stays 0. Owner equal to the current user gives true. For anyone else, the result
            // is false only when the user has special function 312, and true otherwise. Example:
            // user 10, owner 11, with that function, gives false.
            long UserID = COSystemLib.Ado.SystemUsers.UserID;
            bool retvalue = true;
            // Zero means the caller did not know the owner, so the payment table supplies it.
            if (OtherUserID == 0)
            {
                string strsql = " select UserID from Wygl_Charge_ChargePayment WITH(NOLOCK) where ID = " + ChargePaymentID + " ";
                DataTable dt = new DataTable();
                DataSource.Query(strsql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    OtherUserID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }

            // The owner returns true before any permission check.
            if (UserID == OtherUserID)
            {
                return retvalue;
            }
            else//不等于
            {
                // The permission decides the result only for other users' records.
                if (SystemUserPermission.UserSpecialFunction(312))
                {
                    retvalue = false;
                }
                else
                {
                    retvalue = true;
                }
                return retvalue;
            }
        }

        /// <summary>
        /// 获取需要开电子票的数据类型
        /// </summary>
        /// <returns></returns>
        public string DZBillType()
        {
            // Lists the bill types whose serial rules have DZTaxType above zero as comma-joined
            // text: FOR XML PATH builds ",7,9" and STUFF removes the first comma, giving "7,9".
            // For company 45 the list is not read and the result stays empty.
            string getDZBillType = "";
            // FOR XML PATH('') concatenates the rows into one string; without STUFF the result
            // would start with a comma.
            string Sql = " select stuff((select ','+cast(BillType as varchar(100)) from Bill_BillBookSerailRule  with (nolock)  where DZTaxType>0 FOR xml PATH('')), 1, 1, '') as DZBillType ";
            DataTable dtType = new DataTable();
            DataSource.Query(Sql, null, dtType);
            if (dtType != null && dtType.Rows.Count > 0 && SystemCompany.Company.CompanyID != 45)
            {
                getDZBillType = PublicFuction.CNullToStr(dtType.Rows[0][0]);
            }
            return getDZBillType;
        }

        /// <summary>
        /// 获取当前查询条件的has列表
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string GetTempTableSql(string BindCondition)
        {
            // Returns an empty string whatever BindCondition holds.
            string n = "";

            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);

            return n;
        }

        /// <summary>
        /// Builds a GET-style query string on the configured endpoint and posts it with an empty
        /// body. Values go through TwiceEncode, and DealID is a fresh GUID with the hyphens
        /// removed, 32 hex characters. Returns "1|" on success, "-1|" with the service's Describe
        /// text on failure, and "-1|" with the exception text on any exception.
        /// </summary>
        public string SendSms(int BillUsedID)
        {
            string result = string.Empty;
            try
            {
                SystemParamValue paramValueSql = new SystemParamValue();
                //短信接口Url
                string sendsmsUrl = paramValueSql.getParamValue("30352008", "2");
                // Parameters are carried in the URL rather than the body, which is why each value
                // is encoded first.
                sendsmsUrl = sendsmsUrl + "?";
                sendsmsUrl = sendsmsUrl + "Account=" + TwiceEncode(paramValueSql.getParamValue("30352008", "4"));
                sendsmsUrl = sendsmsUrl + "&Pwd=" + TwiceEncode(paramValueSql.getParamValue("30352008", "5"));
                sendsmsUrl = sendsmsUrl + "&FromSys=" + TwiceEncode(paramValueSql.getParamValue("30352008", "6"));
                sendsmsUrl = sendsmsUrl + "&DealID=" + System.Guid.NewGuid().ToString().Replace("-", "");
                //获取电子收据需要发送的数据
                DataTable sourceData = new DataTable();
                // ChargePaid from this query is already a joined text such as "A100.00元,B20.00元",
                // so the message shows item names and amounts.
                sourceData = GroupBySendDataByChargeItemID(PublicFuction.CNullToStr(BillUsedID));
                string CustomerName = PublicFuction.CNullToStr(sourceData.Rows[0]["CustomerName"]);
                DateTime RealDoDate = PublicFuction.CNullToDate(sourceData.Rows[0]["RealDoDate"]);
                string ChargePaid = PublicFuction.CNullToStr(sourceData.Rows[0]["ChargePaid"]);
                string MobilePhone = PublicFuction.CNullToStr(sourceData.Rows[0]["MobilePhone"]);
                // Stored phones can hold several numbers separated by '|'; only the first is
                // messaged.
                if (MobilePhone.Contains("|"))
                {
                    MobilePhone = MobilePhone.Split('|')[0];
                }
                if (sourceData.Rows.Count > 0)
                {
                    sendsmsUrl = sendsmsUrl + "&Target=" + TwiceEncode(MobilePhone);
                    // The JPG link is used whenever it exists, and the PDF link only when the JPG
                    // one is empty.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"])) && !string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillPDFUrl"])))
                    {
                        sendsmsUrl = sendsmsUrl + "&Content=" +
                        TwiceEncode("尊敬的" + CustomerName + "业户：" +
                        "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳的费用如下："
                        + ChargePaid + "，可通过点击以下网址链接下载相应电子发票（" +
                        PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"]) + "）。");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"])))
                        {
                            sendsmsUrl = sendsmsUrl + "&Content=" +
                            TwiceEncode("尊敬的" + CustomerName + "业户：" +
                            "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳的费用如下："
                            + ChargePaid + "元，可通过点击以下网址链接下载相应电子发票（" +
                            PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"]) + "）。");
                        }
                        else
                        {
                            sendsmsUrl = sendsmsUrl + "&Content=" +
                            TwiceEncode("尊敬的" + CustomerName + "业户：" +
                            "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳的费用如下："
                            + ChargePaid + "元，可通过点击以下网址链接下载相应电子发票（" +
                            PublicFuction.CNullToStr(sourceData.Rows[0]["BillPDFUrl"]) + "）。");
                        }
                    }
                }
                else
                {
                    return "-2|未查询到该票据的客户信息！";
                }
                sendsmsUrl = sendsmsUrl + "&SignCode=" + TwiceEncode(paramValueSql.getParamValue("30352008", "7"));
                sendsmsUrl = sendsmsUrl + "&SendTime=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The empty first argument is the post body; everything the service needs is in
                // the URL.
                string code = DoPostHttps.DoHttpPost("", sendsmsUrl);
                new SystemOperationLog().add("短信接口返回结果:" + code.ToString());
                // The reply must be a JSON object; other text makes the cast throw, and the catch
                // turns that into a "-1|" result.
                JObject jo = (JObject)JsonConvert.DeserializeObject(code);
                string IsSuccess = PublicFuction.CNullToStr(jo["IsSuccess"]);
                // The flag is compared case-insensitively, so both "True" and "true" count as
                // success.
                if (IsSuccess.ToLower() == "true")
                {
                    result = "1|发送成功！";
                }
                else
                {
                    result = "-1|发送失败:" + PublicFuction.CNullToStr(jo["Describe"]) + "！";
                }
            }
            catch (Exception e)
            {
                result = "-1|发送失败:" + e.ToString();
            }
            return result;
        }

        /// <summary>
        /// 发送邮件服务
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string SendMail(int BillUsedID)
        {
            // Same request pattern as SendSms, but it uses the mail endpoint from the same
            // parameter type, adds a Title with the usage ID, and targets the customer's e-mail.
            // Results use the same "code|text" format.
            string result = string.Empty;
            try
            {
                SystemParamValue paramValueSql = new SystemParamValue();
                //邮件接口Url
                string sendmailUrl = paramValueSql.getParamValue("30352008", "3");
                sendmailUrl = sendmailUrl + "?";
                sendmailUrl = sendmailUrl + "Account=" + TwiceEncode(paramValueSql.getParamValue("30352008", "4"));
                sendmailUrl = sendmailUrl + "&Pwd=" + TwiceEncode(paramValueSql.getParamValue("30352008", "5"));
                sendmailUrl = sendmailUrl + "&FromSys=" + TwiceEncode(paramValueSql.getParamValue("30352008", "6"));
                sendmailUrl = sendmailUrl + "&DealID=" + System.Guid.NewGuid().ToString().Replace("-", "");
                // The usage ID in the title lets each mail be traced back to its bill.
                sendmailUrl = sendmailUrl + "&Title=" + TwiceEncode("【样例集团】电子发票信息查询 编号" + BillUsedID + "");
                //获取电子收据需要发送的数据
                DataTable sourceData = new DataTable();
                // Contact fields come from the first row only, so a bill with several customers
                // mails just the first.
                sourceData = GroupBySendDataByChargeItemID(PublicFuction.CNullToStr(BillUsedID));
                string CustomerName = PublicFuction.CNullToStr(sourceData.Rows[0]["CustomerName"]);
                DateTime RealDoDate = PublicFuction.CNullToDate(sourceData.Rows[0]["RealDoDate"]);
                string ChargePaid = PublicFuction.CNullToStr(sourceData.Rows[0]["ChargePaid"]);
                if (sourceData.Rows.Count > 0)
                {
                    // Individuals use the individual e-mail and other customers the group contact
                    // e-mail, as chosen in the data query.
                    sendmailUrl = sendmailUrl + "&Target=" + TwiceEncode(PublicFuction.CNullToStr(sourceData.Rows[0]["Email"]));
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"])) && !string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillPDFUrl"])))
                    {
                        sendmailUrl = sendmailUrl + "&Content=" +
                        TwiceEncode("尊敬的" + CustomerName + "业户：" +
                        "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳费用如下："
                        + ChargePaid + "元，可通过点击以下网址链接下载相应电子发票（" +
                        PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"]) + "）。");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"])))
                        {
                            sendmailUrl = sendmailUrl + "&Content=" +
                            TwiceEncode("尊敬的" + CustomerName + "业户：" +
                            "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳费用如下："
                            + ChargePaid + "元，可通过点击以下网址链接下载相应电子发票（" +
                            PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"]) + "）。");
                        }
                        else
                        {
                            sendmailUrl = sendmailUrl + "&Content=" +
                            TwiceEncode("尊敬的" + CustomerName + "业户：" +
                            "\n       您于" + RealDoDate.Year + "年" + RealDoDate.Month + "月" + RealDoDate.Day + "日" + RealDoDate.Hour + "时" + RealDoDate.Minute + "分缴纳费用如下："
                            + ChargePaid + "元，可通过点击以下网址链接下载相应电子发票（" +
                            PublicFuction.CNullToStr(sourceData.Rows[0]["BillPDFUrl"]) + "）。");
                        }
                    }
                }
                else
                {
                    return "-2|未查询到该票据的客户信息！";
                }
                sendmailUrl = sendmailUrl + "&SignCode=" + TwiceEncode(paramValueSql.getParamValue("30352008", "7"));
                sendmailUrl = sendmailUrl + "&SendTime=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string code = DoPostHttps.DoHttpPost("", sendmailUrl);
                new SystemOperationLog().add("邮件接口返回结果:" + code.ToString());
                JObject jo = (JObject)JsonConvert.DeserializeObject(code);
                string IsSuccess = PublicFuction.CNullToStr(jo["IsSuccess"]);
                if (IsSuccess.ToLower() == "true")
                {
                    result = "1|发送成功！";
                }
                else
                {
                    result = "-1|发送失败:" + PublicFuction.CNullToStr(jo["Describe"]) + "！";
                }
            }
            catch (Exception e)
            {
                result = "-1|发送失败:" + e.ToString();
            }
            return result;
        }

        /// <summary>
        /// 发送电子发票短信（签名接口）
        /// </summary>
        /// <param name="BillUsedID"></param>
        public string SendSmsNORROLIX(int BillUsedID)
        {
            // Sends through a signed GET request. The signature is the uppercase MD5, as UTF-8, of
            // apiKey, moneyFree, phoneNum, roomAdree, tickNo, timestamp and apiSecret joined in
            // that fixed order. The URL carries the same values and the sign, without the secret.
            // Any change to a value's encoding or order must be made in both strings.
            try
            {
                SystemParamValue paramValueSql = new SystemParamValue();
                DataTable sourceData = new DataTable();
                // The URL, key and secret all come from the same parameter type as the other
                // notification settings.
                string url = paramValueSql.getParamValue("30352008", "2");
                string key = paramValueSql.getParamValue("30352008", "8");
                string secret = paramValueSql.getParamValue("30352008", "9");
                string timestamp = GetTimeStamp();

                /** ---- 短信内容 ------ */
                sourceData = GroupBySendDataByChargeItemID(PublicFuction.CNullToStr(BillUsedID));

                // '>' is removed from the house path, e.g. "A->B" becomes "A-B".
                string roomAdree = PublicFuction.CNullToStr(sourceData.Rows[0]["HouseName"]).Replace(">", "");
                string moneyFree = PublicFuction.CNullToStr(sourceData.Rows[0]["ChargePaid"]);
                string phoneNum = PublicFuction.CNullToStr(sourceData.Rows[0]["MobilePhone"]);
                string BillJPGUrl = PublicFuction.CNullToStr(sourceData.Rows[0]["BillJPGUrl"]);
                // The ticket number is the last path segment of the JPG link, e.g.
                // ".../x/INV123.jpg" gives "INV123.jpg"; the link must contain a '/'.
                string tickNo = BillJPGUrl.Substring(BillJPGUrl.LastIndexOf("/")).TrimStart('/');

                string str;
                string result;

                // The phone number is left unencoded in both the signed text and the URL, so both
                // carry the same raw value.
                str = "apiKey=" + TwiceEncode(key) + "&moneyFree=" + TwiceEncode(moneyFree) + "&phoneNum=" + phoneNum +
                        "&roomAdree=" + TwiceEncode(roomAdree) + "&tickNo=" + TwiceEncode(tickNo) + "&timestamp=" + timestamp + "&apiSecret=" + secret +
                            "";

                // Uppercasing is part of the signature format; the URL sends exactly this string.
                str = Util.MD5_32_UTF8(str).ToUpper();

                // The secret is left out here; only the sign derived from it travels.
                url = url + "?apiKey=" + TwiceEncode(key) + "&moneyFree=" + TwiceEncode(moneyFree) + "&phoneNum=" + phoneNum +
                        "&roomAdree=" + TwiceEncode(roomAdree) + "&tickNo=" + TwiceEncode(tickNo) + "&sign=" + str + "&timestamp=" + timestamp;

                new SystemOperationLog().add("短信接口请求结果:" + url);
                result = DoPostHttps.DoHttpGet(url);
                new SystemOperationLog().add("短信接口返回结果:" + result);

                string resultStr = string.Empty;
                JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                // This service reports success as a lowercase "success" field, unlike the
                // IsSuccess field read by SendSms.
                string succeess = PublicFuction.CNullToStr(jo["success"]);
                if (succeess.ToLower() == "true")
                {
                    resultStr = "1|发送成功！";
                }
                else
                {
                    // On failure the service's own code replaces the usual -1, so callers see the
                    // remote error code before the '|'.
                    resultStr = PublicFuction.CNullToStr(jo["code"]) + "|发送失败:" + PublicFuction.CNullToStr(jo["message"]) + "！";
                }
                return resultStr;
            }
            catch (Exception e)
            {
                return "-1|发送异常:" + e.ToString() + "！";
            }
        }

        /// <summary>
        /// 发送电子发票邮件
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string SendEmailNORROLIX(int BillUsedID)
        {
            // Sends an HTML mail over SMTP with the configured account and returns "1:" or "-1:"
            // results, using a colon instead of the '|' the other senders use. The link and
            // payment date come from the first row of the int overload of GetSendDataByBillUsedID.
            try
            {
                DataTable sendData = new DataTable();
                // The int overload puts the ID straight into the SQL; no ToIdList cleanup is
                // needed for an int.
                sendData = GetSendDataByBillUsedID(BillUsedID);
                string BillJPGUrl = PublicFuction.CNullToStr(sendData.Rows[0]["BillJPGUrl"]);
                string regDate = PublicFuction.CNullToDateString(sendData.Rows[0]["RealDoDate"]);
                string toEmail = PublicFuction.CNullToStr(sendData.Rows[0]["Email"]);
                SystemParamValue para = new SystemParamValue();
                //邮箱账户
                string emailAccount = para.getParamValue("30352008", "4");
                //邮箱密码
                string emailPassword = para.getParamValue("30352008", "5");
                //默认发送邮箱
                if (string.IsNullOrEmpty(emailAccount))
                {
                    emailAccount = "sender@mail.example";
                    emailPassword = "<password>";
                }
                // Code page 936 is used for the sender name, subject and body, so any reader of
                // the mail must decode it with that encoding.
                Encoding encoding = Encoding.GetEncoding(936);
                // Host and port are fixed in code, and no TLS option is set on the client.
                SmtpClient sc = new SmtpClient();
                sc.Host = "smtp.163.com";
                sc.Port = 25;
                //设置发送人的邮箱账号和密码  
                sc.Credentials = new System.Net.NetworkCredential(emailAccount, emailPassword);
                MailMessage msg = new MailMessage();
                //发送者邮箱账号和昵称  
                msg.From = new MailAddress(emailAccount, "收费易", encoding);
                //收信人的信箱，可以多个  
                msg.To.Add(toEmail);
                //邮件标题  
                msg.SubjectEncoding = encoding;
                //邮件正文是否为html格式  
                msg.IsBodyHtml = true;
                //正文编码  
                msg.BodyEncoding = encoding;
                //设置邮件标题   
                msg.Subject = "收费易-电子发票";
                //邮件内容  
                msg.Body = "<div style='padding:75px; text-align:center;'>" +
                    "   <div style='text-align:left; display:inline-block;'>" +
                    "       <font style='font-size:2.8rem; line-height:5rem;'>尊敬的客户，您好！<br />您于" + regDate + "通过收费易缴纳了相关费用并开具了增值税电子发票。</font>" +
                    "   </div>" +
                    "   <div style='margin:80px;'>" +
                    "       <a style='background:#008BEC; padding:28px 70px 28px 70px; border-radius:12px; font-size:2.8rem; color:#FFFFFF; text-decoration:none;' href='" + BillJPGUrl + "'>查看发票</a>" +
                    "   </div>" +
                    "   <div style='position:absolute; bottom:0; left:50%; transform:translate(-50%,-50%); width:750px;'>" +
                    "       <font style='font-size:2.4rem; color:#999999;'>本邮件由系统发出，请勿直接回复</font>" +
                    "   </div>" +
                    "</div>";
                // Send blocks until the server accepts or rejects the message; any SMTP error
                // lands in the catch and becomes a "-1:" result.
                sc.Send(msg);
                return "1:发送成功！";
            }
            catch (Exception e)
            {
                return "-1:发送异常:" + e.ToString() + "！";
            }
        }

        /// <summary>
        /// 阿里云接口（定时任务发送）
        /// </summary>
        public void SendSmsAliCloud()
        {
            // Scheduled sender. It runs only when the switch is "1", the configured hour equals
            // the current hour, and the stored last-run date is not today. It records today's date
            // before sending, then posts one message per matching tenant. Any exception stops the
            // loop and is written to both logs.
            var Log = new COSystemLib.Log.DBLogger();
            SystemOperationLog op = new SystemOperationLog();
            SystemParamValue para = new SystemParamValue();
            try
            {
                // All settings come from one parameter type: 1 is the switch, 5 the hour, 6 the
                // last-run date, and 2 to 4 the URL, template and content.
                string IsOpen = para.getParamValue("30352010", "1");
                string SendTime = para.getParamValue("30352010", "5");
                if (IsOpen != "1") return;
                if (string.IsNullOrEmpty(SendTime))
                {
                    return;
                }
                int iSendTime = 0;
                if (!int.TryParse(SendTime, out iSendTime))
                {
                    return;
                }
                // The hour is compared only to the hour of the clock, so a setting of 9 matches
                // any call from 9:00 to 9:59.
                if (DateTime.Now.Hour != iSendTime) return;
                // UpdateLastTime writes this value as yyyy-MM-dd and DateTime.Parse reads it back
                // here.
                string lastSendTime = para.getParamValue("30352010", "6");
                if (!string.IsNullOrEmpty(lastSendTime))
                {
                    // A second call within the same hour finds today's date and returns, so each
                    // day sends at most once.
                    if (DateTime.Parse(lastSendTime).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        return;
                    }
                }
                //更新上次执行时间时间
                UpdateLastTime("30352010", "6");
                // The date was recorded before this query, so if sending fails partway the
                // remaining tenants are not retried that day.
                DataTable data = new DataTable();
                // Selects active tenants whose birthday month and day equal today's. An empty
                // Birthday converts to SQL Server's base date, the same as '1900', so the > test
                // drops blank birthdays. Only numbers whose first '|' segment is 11 characters
                // long pass.
                string strsql = @"select distinct dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1) MobilePhone,
hi.HouseName+b1.CustomerName as OwnerInfo
from Wygl_Tenement_Sales a with(nolock)
inner join Crm_RoomInfo ri with(nolock) on ri.HouseID=a.HouseID
inner join Crm_HouseInfo hi with(nolock) on hi.ID=ri.PrecinctID
inner join Wygl_Tenement_IndividualInfo b with(nolock) on b.CustomerID=a.CustomerID
inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID=a.CustomerID
where a.TenementStatus=1 and isnull(b.MobilePhone,'')<>''
and convert(datetime,isnull(b.Birthday,''))>'1900' 
and MONTH(convert(datetime,isnull(b.Birthday,'')))=MONTH(GETDATE())
and DAY(convert(datetime,isnull(b.Birthday,'')))=DAY(GETDATE())
and isnull(dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1),'')<>''
and len(dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1))=11";
                DataSource.Query(strsql, null, data);
                if (data != null && data.Rows.Count > 0)
                {
                    // These are read once per run and shared by all the messages in the loop.
                    string Url = para.getParamValue("30352010", "2");
                    string smsModel = para.getParamValue("30352010", "3");
                    string SmsMessageContent = para.getParamValue("30352010", "4");
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        string MobilePhone = PublicFuction.CNullToStr(data.Rows[i]["MobilePhone"]);
                        string OwnerInfo= PublicFuction.CNullToStr(data.Rows[i]["OwnerInfo"]);
                        SendMessageEntity sendMessageEntity = new SendMessageEntity();
                        sendMessageEntity.Head = new Head();
                        sendMessageEntity.Data = new List<Data>();
                        sendMessageEntity.Head.NWCode = "ShortMessagePush";
                        sendMessageEntity.Head.NWExID = "";
                        // NWGUID counts milliseconds from the epoch taken in local time, so two
                        // messages built in the same millisecond carry the same value.
                        DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                        sendMessageEntity.Head.NWGUID = NWGUID;
                        sendMessageEntity.Head.NWVersion = "1";
                        sendMessageEntity.Head.SubDBConfigID = "0";
                        Data sendMessageData = new Data();
                        sendMessageData.TemplateCode = smsModel;
                        sendMessageData.Destination = MobilePhone;
                        sendMessageData.MessageContent = SmsMessageContent;
                        // The template receives one CustomerName value, the house name followed by
                        // the customer name.
                        sendMessageData.TemplateParamJson = JsonConvert.SerializeObject(new { CustomerName = OwnerInfo });
                        sendMessageEntity.Data.Add(sendMessageData);
                        string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                        // The response is not read, so a rejected message leaves no trace here.
                        DoPostHttps.DoHttpPost(postData, Url);
                    }
                }
            }
            catch (Exception e)
            {
                // Both the DB logger and the operation log get the message plus the stack trace.
                Log.LogMessage(string.Format("阿里云发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
                op.add(string.Format("阿里云发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
            }
        }

        /// <summary>
        /// 阿里云接口员工生日祝福短信（定时任务发送）
        /// </summary>
        public void SendSmsAliCloudToUser()
        {
            // Same schedule gate and once-a-day record as SendSmsAliCloud, but it reads its own
            // parameter type and targets System_Users with IsDifficulty 1 or 2 whose birthday is
            // today.
            var Log = new COSystemLib.Log.DBLogger();
            SystemOperationLog op = new SystemOperationLog();
            SystemParamValue para = new SystemParamValue();
            try
            {
                string IsOpen = para.getParamValue("30352011", "1");
                string SendTime = para.getParamValue("30352011", "5");
                if (IsOpen != "1") return;
                if (string.IsNullOrEmpty(SendTime))
                {
                    return;
                }
                int iSendTime = 0;
                if (!int.TryParse(SendTime, out iSendTime))
                {
                    return;
                }
                // The hour gate works as in SendSmsAliCloud.
                if (DateTime.Now.Hour != iSendTime) return;
                string lastSendTime = para.getParamValue("30352011", "6");
                if (!string.IsNullOrEmpty(lastSendTime))
                {
                    if (DateTime.Parse(lastSendTime).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        return;
                    }
                }
                //更新上次执行时间时间
                UpdateLastTime("30352011", "6");
                DataTable data = new DataTable();
                // The same birthday and 11-character phone rules as the tenant query, applied to
                // user records.
                string strsql = @"select distinct dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1) MobilePhone,UserName from
                            System_Users b with(nolock)
                            where b.IsDifficulty in (1,2) and isnull(b.MobilePhone,'')<>''
                            and convert(datetime,isnull(b.Birthday,''))>'1900' 
                            and MONTH(convert(datetime,isnull(b.Birthday,'')))=MONTH(GETDATE())
                            and DAY(convert(datetime,isnull(b.Birthday,'')))=DAY(GETDATE())
                            and isnull(dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1),'')<>''
                            and len(dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1))=11";
                DataSource.Query(strsql, null, data);
                if (data != null && data.Rows.Count > 0)
                {
                    string Url = para.getParamValue("30352011", "2");
                    string smsModel = para.getParamValue("30352011", "3");
                    string SmsMessageContent = para.getParamValue("30352011", "4");
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        string MobilePhone = PublicFuction.CNullToStr(data.Rows[i]["MobilePhone"]);
                        string UserName = PublicFuction.CNullToStr(data.Rows[i]["UserName"]);
                        SendMessageEntity sendMessageEntity = new SendMessageEntity();
                        sendMessageEntity.Head = new Head();
                        sendMessageEntity.Data = new List<Data>();
                        sendMessageEntity.Head.NWCode = "ShortMessagePush";
                        sendMessageEntity.Head.NWExID = "";
                        DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                        sendMessageEntity.Head.NWGUID = NWGUID;
                        sendMessageEntity.Head.NWVersion = "1";
                        sendMessageEntity.Head.SubDBConfigID = "0";
                        Data sendMessageData = new Data();
                        sendMessageData.TemplateCode = smsModel;
                        // The template receives the user's name under the key UserName.
                        sendMessageData.TemplateParamJson = JsonConvert.SerializeObject(new { UserName = UserName });
                        sendMessageData.Destination = MobilePhone;
                        sendMessageData.MessageContent = SmsMessageContent;
                        sendMessageEntity.Data.Add(sendMessageData);
                        string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                        DoPostHttps.DoHttpPost(postData, Url);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogMessage(string.Format("阿里云发送员工生日祝福短信失败,失败原因:{0}", e.Message + e.StackTrace));
                op.add(string.Format("阿里云发送员工生日祝福短信失败,失败原因:{0}", e.Message + e.StackTrace));
            }
        }

        /// <summary>
        /// Looks up the usage row by code, type and number, with quotes doubled. If none is found,
        /// the ID stays 0 and the data query returns no rows, so nothing is sent. The reply is
        /// decrypted by ChargeToService before parsing, and a Record[0].Code of zero or less is
        /// logged as a failure. No result is returned; all errors go to the logs.
        /// </summary>
        public void SendSmsSydelin(string billNum, string billCode, string billType)
        {
            var Log = new COSystemLib.Log.DBLogger();
            SystemOperationLog op = new SystemOperationLog();
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                // All three values are quote-doubled text, so a number such as 00123 must match
                // the stored text exactly.
                strBuilder.AppendFormat(" select ID FROM dbo.Bill_BillUsed with (nolock) WHERE  BillCode='{0}' and BillType='{1}' and BillNum='{2}' ", PublicFuction.CNullToStr(billCode).Replace("'", "''"), PublicFuction.CNullToStr(billType).Replace("'", "''"), PublicFuction.CNullToStr(billNum).Replace("'", "''"));
                DataTable DT = new DataTable();
                DataSource.Query(strBuilder.ToString(), null, DT);
                int BillUsedID = 0;
                // Only the first matching usage row is used when several share code, type and
                // number.
                if (DT.Rows.Count > 0)
                {
                    BillUsedID = PublicFuction.CNullToInt(DT.Rows[0][0]);
                }
                // Only the first returned row supplies the date, amount and phone.
                DataTable data = GetSendDataByBillUsedID(BillUsedID);
                if (data != null && data.Rows.Count > 0)
                {
                    SystemParamValue para = new SystemParamValue();
                    string BillJPGUrl = PublicFuction.CNullToStr(data.Rows[0]["BillPDFUrl"]);
                    // Keeps the part after the first '?', e.g. "p?id=9&k=2" gives "id=9&k=2"; with
                    // a second '?' only the text between the two is kept.
                    if (BillJPGUrl.Split('?').Length > 1)
                    {
                        BillJPGUrl = BillJPGUrl.Split('?')[1];
                    }

                    string date = PublicFuction.CNullToDateString(data.Rows[0]["RealDoDate"]);
                    string buildName = PublicFuction.CNullToStr(data.Rows[0]["PrecinctName"]);
                    // Money and phone are TwiceEncoded before they go into the JSON, so the
                    // template receives the encoded text; date and building name are passed raw.
                    string money = TwiceEncode(PublicFuction.CNullToStr(data.Rows[0]["ChargePaid"]));
                    string phone = TwiceEncode(PublicFuction.CNullToStr(data.Rows[0]["MobilePhone"]));
                    string Url = para.getParamValue("30352009", "2");
                    SendMessageEntity sendMessageEntity = new SendMessageEntity();
                    sendMessageEntity.Head = new Head();
                    sendMessageEntity.Data = new List<Data>();
                    sendMessageEntity.Head.NWCode = "ShortMessagePush";
                    sendMessageEntity.Head.NWExID = "";
                    DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                    sendMessageEntity.Head.NWGUID = NWGUID;
                    sendMessageEntity.Head.NWVersion = "1";
                    sendMessageEntity.Head.SubDBConfigID = "0";
                    Data sendMessageData = new Data();
                    sendMessageData.TemplateCode = para.getParamValue("30352009", "3");
                    sendMessageData.Destination = phone;
                    sendMessageData.MessageContent = para.getParamValue("30352009", "4");
                    sendMessageData.TemplateParamJson = JsonConvert.SerializeObject(new { Date = date, BuildName = buildName, Money = money, BillJPGUrl = BillJPGUrl });
                    sendMessageEntity.Data.Add(sendMessageData);
                    string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                    // The reply is encrypted; it must go through Decrypt before JSON parsing, or
                    // deserialization fails and the catch logs it.
                    string res = DoPostHttps.DoHttpPost(postData, Url);
                    ChargeToService service = new ChargeToService();
                    // Decrypt is applied to the raw response text.
                    res = service.Decrypt(res);
                    ReceiveMessageEntity jsonDa = JsonConvert.DeserializeObject<ReceiveMessageEntity>(res);
                    Log.LogMessage(string.Format("样例甲，发送电子发票【{0}】链接短信,接口返回值:{1}", billNum, res));
                    op.add(string.Format("样例甲，发送电子发票【{0}】链接短信,接口返回值:{1}", billNum, res));
                    // Reading Record[0] requires at least one record in the reply; an empty list
                    // throws into the catch.
                    if (PublicFuction.CNullToInt(jsonDa.Response.Data.Record[0].Code) <= 0)
                    {
                        Log.LogMessage(string.Format("样例甲，发送电子发票【{0}】链接短信失败,失败原因:{1}", billNum, jsonDa.Response.Data.Record[0].Summary));
                        op.add(string.Format("样例甲，发送电子发票【{0}】链接短信失败,失败原因:{1}", billNum, jsonDa.Response.Data.Record[0].Summary));
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogMessage(string.Format("样例甲，发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
                op.add(string.Format("样例甲，发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
            }
        }
        /// <summary>
        /// String-ID overload of the same send. It returns "-1|" for an empty ID or no data, "1|"
        /// once the call completes, and "-2|" with the exception text on errors. A Record[0].Code
        /// of zero or less is only logged and still returns "1|".
        /// </summary>
        public string SendSmsSydelin(string BillUsedID)
        {
            string result = "";
            var Log = new COSystemLib.Log.DBLogger();
            SystemOperationLog op = new SystemOperationLog();
            // An empty ID is rejected before any query or parameter read.
            if (string.IsNullOrEmpty(BillUsedID))
            {
                result = "-1|没有数据可以进行发送";
                return result;
            }
            try
            {
                // The string overload cleans the ID list with ToIdList; only the first row's
                // contact and amount are used.
                DataTable data = GetSendDataByBillUsedID(BillUsedID);
                if (data != null && data.Rows.Count > 0)
                {
                    SystemParamValue para = new SystemParamValue();
                    string BillJPGUrl = PublicFuction.CNullToStr(data.Rows[0]["BillPDFUrl"]);
                    if (BillJPGUrl.Split('?').Length > 1)
                    {
                        BillJPGUrl = BillJPGUrl.Split('?')[1];
                    }

                    string date = PublicFuction.CNullToDateString(data.Rows[0]["RealDoDate"]);
                    string buildName = PublicFuction.CNullToStr(data.Rows[0]["PrecinctName"]);
                    string money = TwiceEncode(PublicFuction.CNullToStr(data.Rows[0]["ChargePaid"]));
                    string phone = TwiceEncode(PublicFuction.CNullToStr(data.Rows[0]["MobilePhone"]));
                    string Url = para.getParamValue("30352009", "2");
                    SendMessageEntity sendMessageEntity = new SendMessageEntity();
                    sendMessageEntity.Head = new Head();
                    sendMessageEntity.Data = new List<Data>();
                    sendMessageEntity.Head.NWCode = "ShortMessagePush";
                    sendMessageEntity.Head.NWExID = "";
                    DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                    sendMessageEntity.Head.NWGUID = NWGUID;
                    sendMessageEntity.Head.NWVersion = "1";
                    sendMessageEntity.Head.SubDBConfigID = "0";
                    Data sendMessageData = new Data();
                    sendMessageData.TemplateCode = para.getParamValue("30352009", "3");
                    sendMessageData.Destination = phone;
                    sendMessageData.MessageContent = para.getParamValue("30352009", "4");
                    sendMessageData.TemplateParamJson = JsonConvert.SerializeObject(new { Date = date, BuildName = buildName, Money = money, BillJPGUrl = BillJPGUrl });
                    sendMessageEntity.Data.Add(sendMessageData);
                    string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                    string res = DoPostHttps.DoHttpPost(postData, Url);
                    ChargeToService service = new ChargeToService();
                    res = service.Decrypt(res);
                    ReceiveMessageEntity jsonDa = JsonConvert.DeserializeObject<ReceiveMessageEntity>(res);
                    Log.LogMessage(string.Format("样例甲，发送电子发票【{0}】链接短信,接口返回值:{1}", BillUsedID, res));
                    op.add(string.Format("样例甲，发送电子发票【{0}】链接短信,接口返回值:{1}", BillUsedID, res));
                    // A failure code here changes only the log, not the result returned below.
                    if (PublicFuction.CNullToInt(jsonDa.Response.Data.Record[0].Code) <= 0)
                    {
                        Log.LogMessage(string.Format("样例甲，发送电子发票【{0}】链接短信失败,失败原因:{1}", BillUsedID, jsonDa.Response.Data.Record[0].Summary));
                        op.add(string.Format("样例甲，发送电子发票【{0}】链接短信失败,失败原因:{1}", BillUsedID, jsonDa.Response.Data.Record[0].Summary));
                    }
                    // Success means the request completed, not that the service accepted the
                    // message.
                    result = "1|发送成功";
                    return result;
                }
                else
                {
                    result = "-1|无可发送数据";
                    return result;
                }
            }
            catch (Exception e)
            {
                Log.LogMessage(string.Format("样例甲，发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
                op.add(string.Format("样例甲，发送电子发票链接短信失败,失败原因:{0}", e.Message + e.StackTrace));
                result = "-2|发送异常:" + e.ToString();
                return result;
            }
        }
        /// <summary>
        /// Sends one message per row of GetSendDateByPaymentIDs, adding CustomerID and HouseID to
        /// the payload. Its single try covers the whole loop, so the first exception stops the
        /// remaining rows and only the operation log records it.
        /// </summary>
        public void SendSmsLORNEDEX(string PaymentIDs)
        {
            var Log = new COSystemLib.Log.DBLogger();
            SystemOperationLog op = new SystemOperationLog();
            try
            {
                // Only individual customers with a phone number, and with both the precinct and
                // the charge item flagged for messages, come back from this query.
                DataTable data = GetSendDateByPaymentIDs(PaymentIDs);
                if (data != null && data.Rows.Count > 0)
                {
                    SystemParamValue para = new SystemParamValue();
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        // RealDoDate arrives as text in style 120 and is passed on as is.
                        string date = PublicFuction.CNullToStr(data.Rows[i]["RealDoDate"]);
                        string money = TwiceEncode(PublicFuction.CNullToStr(data.Rows[i]["ChargePaid"]));
                        string phone = TwiceEncode(PublicFuction.CNullToStr(data.Rows[i]["MobilePhone"]));
                        // This column holds the house name; the payment query aliases d.HouseName
                        // as CustomerName.
                        string customerName = PublicFuction.CNullToStr(data.Rows[i]["CustomerName"]);
                        string CustomerID = PublicFuction.CNullToStr(data.Rows[i]["CustomerID"]);
                        string HouseID = PublicFuction.CNullToStr(data.Rows[i]["HouseID"]);
                        string Url = para.getParamValue("30352009", "2");
                        SendMessageEntity sendMessageEntity = new SendMessageEntity();
                        sendMessageEntity.Head = new Head();
                        sendMessageEntity.Data = new List<Data>();
                        sendMessageEntity.Head.NWCode = "ShortMessagePush";
                        sendMessageEntity.Head.NWExID = "";
                        DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                        sendMessageEntity.Head.NWGUID = NWGUID;
                        sendMessageEntity.Head.NWVersion = "1";
                        sendMessageEntity.Head.SubDBConfigID = "0";
                        Data sendMessageData = new Data();
                        var TemplateCode = para.getParamValue("30352009", "3");
                        var MessageContent = para.getParamValue("30352009", "4");
                        sendMessageData.TemplateCode = TemplateCode;
                        sendMessageData.Destination = phone;
                        // Customer and house IDs go with the payload alongside the template
                        // values.
                        sendMessageData.CustomerID = CustomerID;
                        sendMessageData.HouseID = HouseID;
                        sendMessageData.MessageContent = MessageContent;
                        var json = JsonConvert.SerializeObject(new { CustomerName = customerName, Date = date, Money = money });
                        sendMessageData.TemplateParamJson = json;
                        sendMessageEntity.Data.Add(sendMessageData);
                        string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                        // A new SendMessageEntity is built for each row, so each customer gets a
                        // separate request.
                        string res = DoPostHttps.DoHttpPost(postData, Url);
                        ChargeToService service = new ChargeToService();
                        res = service.Decrypt(res);
                        ReceiveMessageEntity jsonDa = JsonConvert.DeserializeObject<ReceiveMessageEntity>(res);
                        // The full payload and the decrypted reply are logged for every row,
                        // whatever the outcome.
                        op.add(string.Format("样例乙，发送短信:{0},接口返回值:{1}", postData, res));
                    }
                }
            }
            catch (Exception e)
            {
                op.add(string.Format("样例乙，发送短信失败,原因:{0}", e.Message + e.StackTrace));
            }
        }
        /// <summary>
        /// 添加发送
        /// </summary>
        public void AddSendLogBJ(string TemplateParamJson, string CustomerID, string HouseID, string ErrorMsg, string LogType, string TemplateCode, string MessageContent)
        {
            // Builds an INSERT by string formatting. The six text values have single quotes
            // doubled, the user ID is numeric, and HouseID goes through CNullToInt64 so only a
            // number reaches the SQL.
            string sql = @"INSERT INTO [dbo].[Wygl_Charge_MessagePostLog]
           ([TemplateParamJson]
           ,[CustomerID]
           ,[ErrorMsg]
           ,[TemplateCode]
           ,[MessageContent]
           ,[LogType]
           ,[CreateUserID]
           ,[HouseID])
           Values('{0}','{1}','{2}','{3}','{4}','{5}',{6},{7})";
            // The user ID and house ID slots are unquoted because the values formatted into them
            // are numbers.
            sql = string.Format(sql, PublicFuction.CNullToStr(TemplateParamJson).Replace("'", "''"), PublicFuction.CNullToStr(CustomerID).Replace("'", "''"), PublicFuction.CNullToStr(ErrorMsg).Replace("'", "''"), PublicFuction.CNullToStr(TemplateCode).Replace("'", "''"), PublicFuction.CNullToStr(MessageContent).Replace("'", "''"), PublicFuction.CNullToStr(LogType).Replace("'", "''"), COSystemLib.Ado.SystemUsers.UserID, PublicFuction.CNullToInt64(HouseID));
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 删除发送记录
        /// </summary>
        /// <param name="PID"></param>
        public void DeleteSendLogBJ(string PID)
        {
            // Meant for a single ID; non-numeric input becomes ID=0.
            string sql = "Delete from CRM_MessageSend where ID=" + ToIdList(PID);
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 重复发送
        /// </summary>
        /// <param name="PID"></param>
        /// <returns></returns>
        public int SendLORNEDEXMsgAgain(string PID)
        {
            // Re-sends a stored CRM_MessageSend row using its saved template, content and
            // parameters. It returns 0 when the row or phone is missing or the service reports
            // failure, and 1 on success, after deleting the row so it leaves the pending list.
            // Exceptions are not caught here and reach the caller.
            var op = new SystemOperationLog();
            // TermStudentID is joined to CustomerID and the first '|' segment of the customer's
            // phone is used.
            string sql = @"select dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1) MobilePhone,a.TemplateParamJson,a.TemplateCode,a.MessageContent,a.TermStudentID CustomerID,a.HouseID from CRM_MessageSend a with(nolock) 
            inner join Wygl_Tenement_IndividualInfo b with(nolock) on a.TermStudentID=b.CustomerID where a.ID=" + ToIdList(PID);
            DataTable sourceData = new DataTable();
            DataSource.Query(sql, null, sourceData);
            // A missing record is logged with the ID and reported as 0.
            if (sourceData == null || sourceData.Rows.Count == 0)
            {
                op.add(string.Format("阿里云催缴，发送短信失败,失败原因:未找到客户，错误ID:{0}", PID));
                return 0;
            }
            // A customer without a phone is logged and reported as 0 without calling the service.
            string MobilePhone = PublicFuction.CNullToStr(sourceData.Rows[0]["MobilePhone"]);
            if (string.IsNullOrEmpty(MobilePhone))
            {
                op.add(string.Format("阿里云催缴，发送短信失败,失败原因:客户没有填写电话号码，错误ID{0}", PID));
                return 0;
            }
            string TemplateParamJson = PublicFuction.CNullToStr(sourceData.Rows[0]["TemplateParamJson"]);
            string TemplateCode = PublicFuction.CNullToStr(sourceData.Rows[0]["TemplateCode"]);
            string MessageContent = PublicFuction.CNullToStr(sourceData.Rows[0]["MessageContent"]);
            string CustomerID = PublicFuction.CNullToStr(sourceData.Rows[0]["CustomerID"]);
            string HouseID = PublicFuction.CNullToStr(sourceData.Rows[0]["HouseID"]);
            SystemParamValue para = new SystemParamValue();
            string Url = para.getParamValue("30352009", "2");
            SendMessageEntity sendMessageEntity = new SendMessageEntity();
            sendMessageEntity.Head = new Head();
            sendMessageEntity.Data = new List<Data>();
            sendMessageEntity.Head.NWCode = "ShortMessagePush";
            sendMessageEntity.Head.NWExID = "";
            DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
            sendMessageEntity.Head.NWGUID = NWGUID;
            sendMessageEntity.Head.NWVersion = "1";
            sendMessageEntity.Head.SubDBConfigID = "0";
            Data sendMessageData = new Data();
            sendMessageData.TemplateCode = TemplateCode;
            sendMessageData.Destination = MobilePhone;
            sendMessageData.CustomerID = CustomerID;
            sendMessageData.HouseID = HouseID;
            sendMessageData.MessageContent = MessageContent;
            sendMessageData.TemplateParamJson = TemplateParamJson;
            sendMessageEntity.Data.Add(sendMessageData);
            string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
            string res = DoPostHttps.DoHttpPost(postData, Url);
            ChargeToService service = new ChargeToService();
            res = service.Decrypt(res);
            ReceiveMessageEntity jsonDa = JsonConvert.DeserializeObject<ReceiveMessageEntity>(res);
            // A positive code counts as accepted; only then is the stored row removed.
            if (PublicFuction.CNullToInt(jsonDa.Response.Data.Record[0].Code) > 0)
            {
                DeleteSendLogBJ(PID);
            }
            else
            {
                // A failed send keeps the stored row, so it can be tried again.
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 发送欠费提醒（阿里云）
        /// </summary>
        public void SendArrearsLORNEDEX()
        {
            // Monthly arrears reminder. The setting has the form "day-hour", e.g. "05-09" means
            // day 5 at hour 9. It is skipped if the stored run date falls in the current month.
            // The run date is written before the send, and every exception, including bad numbers,
            // is swallowed.
            var op = new SystemOperationLog();
            SystemParamValue para = new SystemParamValue();
            // The setting is read once per call; an empty value means the feature is off.
            string Remind = para.getParamValue("3035151087", "1");//提前N天开启
            if (string.IsNullOrEmpty(Remind))
            {
                return;
            }
            // Strips one leading zero from each part: "05-09" becomes "-05-09", then "-5-9", then
            // "5-9", which splits into ["5","9"]. "10-20" passes through unchanged.
            Remind = "-" + Remind;
            Remind = Remind.Replace("-0", "-");
            Remind = Remind.TrimStart('-');
            string[] arr = Remind.Split('-');
            // Anything other than exactly one '-' separator, such as "5" or "5-9-1", disables the
            // run.
            if (arr.Length != 2)
            {
                return;
            }
            try
            {
                // Holds the yyyy-MM-dd date that UpdateLastTime wrote at the last run.
                string beginDate = para.getParamValue("3035151087", "4");//已执行记录时间 
                if (!string.IsNullOrEmpty(beginDate))
                {
                    // The comparison uses only year and month, so one send per calendar month.
                    if (DateTime.Parse(beginDate).ToString("yyyy-MM") == DateTime.Now.ToString("yyyy-MM"))
                    {
                        return;
                    }
                }
                // int.Parse throws on non-numeric parts; the empty catch below turns that into a
                // silent skip.
                if (DateTime.Now.Hour == int.Parse(arr[1]))
                {
                    // Last day of the month: the first of this month plus one month minus one day,
                    // e.g. 30 for a 30-day month.
                    int days = (DateTime.Parse(DateTime.Now.ToString("yyyy-MM") + "-01").AddMonths(1).AddDays(-1)).Day;
                    // When the configured day is on or after the month's last day (for example 31
                    // in a 30-day month), the reminder goes out on the month's last day instead of
                    // waiting for a day that never comes.
                    if (days <= int.Parse(arr[0]) && DateTime.Now.Day == days)
                    {
                        // Recording the date first means a failure inside SendLORNEDEXChargeInfo
                        // is not retried in the same month.
                        UpdateLastTime("3035151087", "4");
                        SendLORNEDEXChargeInfo();
                    }
                    else
                    {
                        if (DateTime.Now.Day == int.Parse(arr[0]))
                        {
                            UpdateLastTime("3035151087", "4");
                            SendLORNEDEXChargeInfo();
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 推送欠费缴费信息
        /// </summary>
        private void SendLORNEDEXChargeInfo()
        {
            // Finds every house and customer pair with an open balance and a phone, where both the
            // precinct and the charge item are flagged for messages, and posts one message per
            // pair. Company 274 uses a different query and template. Exceptions are not caught
            // here; the caller swallows them, so the remaining rows are skipped.
            var op = new SystemOperationLog();
            SystemParamValue para = new SystemParamValue();
            string sql = "";
            // Open balance is ActualChargeSum minus PaidChargeSum minus FrozenChargeSum.
            // ChargeInfo lists each item as name, with '服务' removed, plus amount plus '元', joined
            // by '、'; STUFF drops the leading separator.
            sql = @"
select convert(varchar(10),MIN(a.CalcStartDate),120) CalcStartDate,convert(varchar(10),MAX(a.CalcEndDate),120) CalcEndDate,
c.HouseName HouseName,a.CustomerID CustomerID,b.CustomerName,Sum(a.ActualChargeSum-a.PaidChargeSum-a.FrozenChargeSum) ChargeSum,
a.HouseID HouseID,dbo.Get_StrArrayStrOfIndex(b1.MobilePhone,'|',1) MobilePhone,
ChargeInfo = stuff((
        SELECT '、' + replace(f1.ChargeItemName,'服务','')+convert(varchar(50),Sum(a1.ActualChargeSum-a1.PaidChargeSum-a1.FrozenChargeSum))+'元'
        FROM Wygl_Charge_CustomerChargeDetail a1 with(nolock)
		inner join CRM_HouseInfo e1 with(nolock) on e1.ID=a1.PrecinctID and e1.IsPostMsg=1
		inner join Wygl_Tenement_IndividualInfo b2 with(nolock) on b2.CustomerID=a1.CustomerID 
		inner join Wygl_Charge_ChargeItem f1 with(nolock) on a1.ChargeItemID=f1.ID and f1.IsPostMsg=1
        WHERE a1.HouseID=a.HouseID and a1.CustomerID=a.CustomerID
		and a1.ActualChargeSum-a1.PaidChargeSum-a1.FrozenChargeSum<>0
		and isnull(b2.MobilePhone,'')<>''
		group by f1.ChargeItemName
        FOR XML path('')
    ), 1, 1, '')
from Wygl_Charge_CustomerChargeDetail a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
inner join Wygl_Tenement_IndividualInfo b1 with(nolock) on b1.CustomerID=a.CustomerID
inner join CRM_HouseInfo c with(nolock) on a.HouseID=c.ID
inner join CRM_HouseInfo e with(nolock) on e.ID=a.PrecinctID and e.IsPostMsg=1
inner join Wygl_Charge_ChargeItem f with(nolock) on f.ID=a.ChargeItemID and f.IsPostMsg=1
where a.ActualChargeSum-a.PaidChargeSum-a.FrozenChargeSum<>0
and isnull(b1.MobilePhone,'')<>''
group by c.HouseName,a.CustomerID,b.CustomerName,a.HouseID,b1.MobilePhone";
            // Company 274 gets its own query: the balance excludes outstanding late fees, a late
            // fee is computed for rows without one, only charges already due count, and ChargeInfo
            // is empty.
            if (new SystemCompany().CompanyID == 274)
            {
                // For rows that already have a late fee or are flagged IsChargeDelay, the computed
                // DelaySum is 0. The rest get dbo.Fun_Calc_DelaySum from the standard's settings,
                // the due date, today and the open amount.
                sql = @"
select convert(varchar(10),MIN(a.CalcStartDate),120) CalcStartDate,convert(varchar(10),MAX(a.CalcEndDate),120) CalcEndDate,
c.HouseName HouseName,a.CustomerID CustomerID,b.CustomerName,Sum(a.ActualChargeSum-a.PaidChargeSum-a.FrozenChargeSum-(a.DelaySum - a.DelayDiscount - a.DelayPaidSum)) ChargeSum,
Sum(case when (a.DelaySum > 0 OR a.IsChargeDelay=1) then 0 
	ELSE 
	dbo.Fun_Calc_DelaySum(f.IsDelay,f.Rate,f.IsDelayDays,f.DerateMonthDay,f.RoundType,a.ShouldChargeDate,getdate(),a.ActualChargeSum - a.PaidChargeSum - a.FrozenChargeSum,f.ID,a.ID) 
	END) DelaySum,
a.HouseID HouseID,dbo.Get_StrArrayStrOfIndex(b1.MobilePhone,'|',1) MobilePhone,
'' ChargeInfo
from Wygl_Charge_CustomerChargeDetail a with(nolock)
inner join Wygl_Charge_ChargeStandard f with(nolock) on a.ChargeID=f.ID
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
inner join Wygl_Tenement_IndividualInfo b1 with(nolock) on b1.CustomerID=a.CustomerID
inner join CRM_HouseInfo c with(nolock) on a.HouseID=c.ID
inner join CRM_HouseInfo e with(nolock) on e.ID=a.PrecinctID and e.IsPostMsg=1
inner join Wygl_Charge_ChargeItem f2 with(nolock) on f2.ID=a.ChargeItemID and f2.IsPostMsg=1
where a.ActualChargeSum-a.PaidChargeSum-a.FrozenChargeSum<>0
and a.ShouldChargeDate<=GETDATE()
and isnull(b1.MobilePhone,'')<>''
group by c.HouseName,a.CustomerID,b.CustomerName,a.HouseID,b1.MobilePhone";
            }
            DataTable sourceData = new DataTable();
            DataSource.Query(sql, null, sourceData);
            if (sourceData != null && sourceData.Rows.Count > 0)
            {
                // The URL comes from the shared message parameter type; the template and content
                // come from the reminder's own parameter type.
                string Url = para.getParamValue("30352009", "2");
                // The same template is used for every row.
                string smsModel = para.getParamValue("3035151087", "2");
                string SmsMessageContent = para.getParamValue("3035151087", "3");
                for (int i = 0; i < sourceData.Rows.Count; i++)
                {
                    string houseName = PublicFuction.CNullToStr(sourceData.Rows[i]["HouseName"]);
                    string hosueID = PublicFuction.CNullToStr(sourceData.Rows[i]["HouseID"]);
                    string CustomerID = PublicFuction.CNullToStr(sourceData.Rows[i]["CustomerID"]);
                    string CustomerName = PublicFuction.CNullToStr(sourceData.Rows[i]["CustomerName"]);
                    string ChargeInfo = PublicFuction.CNullToStr(sourceData.Rows[i]["ChargeInfo"]);
                    string MobilePhone = PublicFuction.CNullToStr(sourceData.Rows[i]["MobilePhone"]);
                    string ChargeSum = PublicFuction.CNullToStr(sourceData.Rows[i]["ChargeSum"]);
                    // Stays "0" except for company 274, which is the only query that has a
                    // DelaySum column.
                    string DelaySum = "0";
                    string AllSum = "0";
                    try
                    {
                        // The company check is repeated per row; it decides both the sum fields
                        // and which template values are sent.
                        if (new SystemCompany().CompanyID == 274)
                        {
                            DelaySum = PublicFuction.CNullToStr(sourceData.Rows[i]["DelaySum"]);
                            // AllSum adds the late fee to the balance as decimals, e.g. 100.00
                            // plus 2.50 gives "102.50".
                            AllSum = (PublicFuction.CNullToDec(sourceData.Rows[i]["DelaySum"]) + PublicFuction.CNullToDec(sourceData.Rows[i]["ChargeSum"])).ToString(); 
                        }
                    }
                    catch
                    {
                        DelaySum = "0";
                    }
                    string CalcStartDate = PublicFuction.CNullToStr(sourceData.Rows[i]["CalcStartDate"]);
                    string CalcEndDate = PublicFuction.CNullToStr(sourceData.Rows[i]["CalcEndDate"]);
                    SendMessageEntity sendMessageEntity = new SendMessageEntity();
                    sendMessageEntity.Head = new Head();
                    sendMessageEntity.Data = new List<Data>();
                    sendMessageEntity.Head.NWCode = "ShortMessagePush";
                    sendMessageEntity.Head.NWExID = "";
                    DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    string NWGUID = Math.Floor((System.DateTime.Now - dtStart).TotalMilliseconds) + "";
                    sendMessageEntity.Head.NWGUID = NWGUID;
                    sendMessageEntity.Head.NWVersion = "1";
                    sendMessageEntity.Head.SubDBConfigID = "0";
                    Data sendMessageData = new Data();
                    sendMessageData.TemplateCode = smsModel;
                    sendMessageData.Destination = MobilePhone;
                    sendMessageData.HouseID = hosueID;
                    sendMessageData.CustomerID = CustomerID;
                    sendMessageData.MessageContent = SmsMessageContent;
                    // The two templates take different fields, so the configured template must
                    // match the branch used for the company.
                    if (new SystemCompany().CompanyID != 274)
                    {
                        var json = JsonConvert.SerializeObject(new { HouseName = houseName, CalcStartDate = CalcStartDate, CalcEndDate = CalcEndDate, ChargeInfo = ChargeInfo, ChargeSum = ChargeSum });
                        sendMessageData.TemplateParamJson = json;
                    }
                    else
                    {
                        var json = JsonConvert.SerializeObject(new { HouseName = houseName, CustomerName = CustomerName,  ChargeSum = ChargeSum, DelaySum=DelaySum,  AllSum=AllSum });
                        sendMessageData.TemplateParamJson = json;
                    }
                    
                    sendMessageEntity.Data.Add(sendMessageData);
                    string postData = JsonConvert.SerializeObject(new { Request = sendMessageEntity });
                    // One request per house and customer; nothing is checked in the reply except
                    // that it decrypts and parses.
                    string res = DoPostHttps.DoHttpPost(postData, Url);
                    ChargeToService service = new ChargeToService();
                    res = service.Decrypt(res);
                    ReceiveMessageEntity jsonDa = JsonConvert.DeserializeObject<ReceiveMessageEntity>(res);
                    op.add(string.Format("阿里云催缴，发送账单短信:{0},接口返回值:{1}", postData, res));
                }
            }
        }


        /// <summary>
        /// 更新上次执行记录时间
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        /// <param name="ParamValueID">参数值ID</param>
        private void UpdateLastTime(string ParamTypeID, string ParamValueID)
        {
            string sql = "update System_ParamValue set ParamValue='{0}' where ParamTypeID='{1}' and ParamValueID='{2}'";
            // Stores today as yyyy-MM-dd; the schedule gates compare this text with today or the
            // current month.
            sql = string.Format(sql, DateTime.Now.ToString("yyyy-MM-dd"), ParamTypeID, ParamValueID);
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 模板短信发送
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string SendSmsGARVENIA(string BillUsedID, int flag)
        {
            // Template SMS through a signed REST call. With flag 1, every row is sent and the
            // result is the last row's outcome. With any other flag, rows that already carry an
            // SmsMessageSid are skipped and the result counts successes, skips and failures. The
            // returned SID is stored on the bill after each accepted send.
            string result = string.Empty;
            try
            {
                // An empty ID list returns before any setting is read.
                if (string.IsNullOrEmpty(BillUsedID))
                {
                    result = "-1|没有数据可以进行发送";
                    return result;
                }

                // The string overload cleans the IDs; one row is returned per distinct combination
                // of charge name, date and contact for each bill, so one bill can produce several
                // messages.
                DataTable sourceData = GetSendDataByBillUsedID(BillUsedID);

                #region 模板短信接口
                SystemParamValue paramValueSql = new SystemParamValue();
                //短信接口Url
                string sendsmsUrl = paramValueSql.getParamValue("30352008", "2");
                //接口ID
                string companyAccountSId = paramValueSql.getParamValue("30352008", "10");
                //TOKEN
                string companyAccountToken = paramValueSql.getParamValue("30352008", "11");
                //应用ID
                string appId = paramValueSql.getParamValue("30352008", "12");
                //短信模板ID
                string templateId = paramValueSql.getParamValue("30352008", "13");

                string timestamp = string.Empty;
                string requestUrl = string.Empty;
                string sig = string.Empty;
                string Authorization = string.Empty;
                string PrecinctName = string.Empty;
                string CustomerName = string.Empty;
                string ChargeName = string.Empty;
                string BillJPGUrl = string.Empty;
                string MobilePhone = string.Empty;

                // Batch counters: e.g. 5 rows with 2 already sent, 2 accepted and 1 rejected give
                // "1|发送成功2条,之前发送过不再发送2条,发送失败1条...".
                int censuccess = 0;
                int cenfail = 0;
                int issend = 0;
                foreach (DataRow row in sourceData.Rows)
                {
                    try
                    {
                        // The skip check uses the SID fetched before the loop, so several rows of
                        // one bill are all sent in the same run.
                        if (flag != 1)
                        {
                            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(row["SmsMessageSid"])))
                            {
                                issend += 1;
                                continue;
                            }
                        }

                        WebHeaderCollection headerCollection = new WebHeaderCollection();
                        // The 14-digit timestamp feeds both the signature and the Authorization
                        // header, so both must use the same value.
                        timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                        // sig is the uppercase MD5 of account ID, token and timestamp joined
                        // without separators.
                        sig = Util.MD5_32_UTF8(companyAccountSId + companyAccountToken + timestamp).ToUpper();
                        // The signature goes in the query string and the account ID in the path.
                        requestUrl = sendsmsUrl + "/2013-12-26/Accounts/" + companyAccountSId + "/SMS/TemplateSMS?sig=" + sig;
                        PrecinctName = PublicFuction.CNullToStr(row["PrecinctName"]);
                        CustomerName = PublicFuction.CNullToStr(row["CustomerName"]);
                        ChargeName = PublicFuction.CNullToStr(row["ChargeName"]);
                        BillJPGUrl = PublicFuction.CNullToStr(row["BillJPGUrl"]);
                        // Falls back to the PDF link when the bill has no JPG link.
                        if (string.IsNullOrEmpty(BillJPGUrl))
                        {
                            BillJPGUrl = PublicFuction.CNullToStr(row["BillPDFUrl"]);
                        }
                        MobilePhone = PublicFuction.CNullToStr(row["MobilePhone"]);
                        // The JSON is built by concatenation, and the four datas values fill the
                        // template's placeholders in order: precinct, customer, charge name, link.
                        string data = "{\"to\":\"" + MobilePhone + "\",\"appId\":\"" + appId + "\",\"templateId\":\"" + templateId + "\",\"datas\":[\"" + PrecinctName + "\",\"" + CustomerName + "\",\"" + ChargeName + "\",\"" + BillJPGUrl + "\"]} ";

                        // Base64 of "accountID:timestamp" through EncodeBase64, which uses the
                        // system default encoding.
                        Authorization = EncodeBase64(companyAccountSId + ":" + timestamp);
                        headerCollection.Add("Authorization", Authorization);
                        result = DoPostHttps.DoHttpPost(data, requestUrl, headerCollection);

                        JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                        string statusCode = PublicFuction.CNullToStr(jo["statusCode"]);

                        string smsMessageSid = string.Empty;
                        // The result string is overwritten on each row in single mode, so only the
                        // last row's status reaches the caller.
                        if (flag == 1)
                        {
                            // "000000" is the status read as accepted; any other value is reported
                            // back with its code.
                            if (statusCode.ToLower() == "000000")
                            {
                                smsMessageSid = PublicFuction.CNullToStr(jo["templateSMS"]["smsMessageSid"]);
                                result = "1|发送成功！";
                                SetSmsMessageSid(smsMessageSid, PublicFuction.CNullToStr(row["BillUsedID"]));
                            }
                            else
                            {
                                result = "-3|发送失败：详见第三方平台错误码" + statusCode + "含义！";
                            }
                        }
                        else
                        {
                            // The batch branch treats the status the same way but only updates the
                            // counters.
                            if (statusCode.ToLower() == "000000")
                            {
                                smsMessageSid = PublicFuction.CNullToStr(jo["templateSMS"]["smsMessageSid"]);
                                censuccess += 1;
                                SetSmsMessageSid(smsMessageSid, PublicFuction.CNullToStr(row["BillUsedID"]));
                            }
                            else
                            {
                                cenfail += 1;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed row is counted and logged, and the loop carries on with the
                        // next row.
                        cenfail += 1;
                        new SystemOperationLog().add("样例丙短信发送失败:" + e.ToString());
                        result = "-2|发送异常：" + e.ToString();
                    }
                }

                // In batch mode the summary replaces any per-row text.
                if (flag != 1)
                {
                    result = "1|发送成功" + censuccess + "条,之前发送过不再发送" + issend + "条,发送失败" + cenfail + "条，详情请查看系统日志！";
                }

                #endregion
            }
            catch (Exception e)
            {
                result = "-2|发送异常:" + e.ToString();
            }
            return result;
        }

        /// <summary>
        /// Asks the invoice platform to push an issued invoice to a phone, for SendType "1", or
        /// else to an e-mail. Bill type 7 sends an invoicePush with the invoice code and number.
        /// Every other type sends a billSend with the serial number, signed with the tax setting's
        /// password. Any failure becomes "-1|" with the exception message only.
        /// </summary>
        public string SendSmsOrEmailXS(int BillUsedID,string SendTo,string SendType)
        {
            string result = string.Empty;
            try
            {
                SystemParamValue paramValueSql = new SystemParamValue();
                //获取电子收据需要发送的数据
                DataTable sourceData = new DataTable();
                sourceData = GetSendDataByBillUsedID(PublicFuction.CNullToStr(BillUsedID));
                InvoiceBaiWangTong baiwangtong = new InvoiceBaiWangTong();
                InvoiceBaiWangTong.taxControlEquipment control = new InvoiceBaiWangTong.taxControlEquipment();
                InvoiceBaiWangTong.invoicePush pushclient = new InvoiceBaiWangTong.invoicePush();
                InvoiceBaiWangTong.RepnoseCode repno = new InvoiceBaiWangTong.RepnoseCode();
                ElecInvoiceReceiptBaiWang baiwang = new ElecInvoiceReceiptBaiWang();
                BillEntity2 invm2 = new BillEntity2();
                billSend bhc3 = new billSend();
                retEntity rete = new retEntity();
                returnEntity retd = new returnEntity();
                // Type and password come from the first row of the string overload, which resolves
                // the password through house, precinct, department and tax setting.
                int billtype = PublicFuction.CNullToInt(sourceData.Rows[0]["BillType"]);
                string password = PublicFuction.CNullToStr(sourceData.Rows[0]["Password"]);
                string businesscode = string.Empty;

                if (sourceData.Rows.Count > 0)
                {
                    // Type 7 uses the control-equipment client, and its fields come from the bill
                    // code and number.
                    if (billtype == 7)
                    {
                        pushclient.fpdm = PublicFuction.CNullToStr(sourceData.Rows[0]["BillCode"]);
                        pushclient.fphm = PublicFuction.CNullToStr(sourceData.Rows[0]["BillNum"]);
                        pushclient.type = SendType;
                        // Only one of phone and e-mail is filled; the other is sent as an empty
                        // string.
                        if (SendType == "1")
                        {
                            pushclient.phone = SendTo;
                            pushclient.email = "";
                        }
                        else
                        {
                            pushclient.phone = "";
                            pushclient.email = SendTo;
                        }
                        businesscode = "invoicePush";
                        control.businessCode = businesscode;
                        control.content = pushclient;
                    }
                    else
                    {
                        // Other types are identified by serialNumber, which the query returns as
                        // '' when missing.
                        bhc3.type = SendType;
                        bhc3.serialNumber = PublicFuction.CNullToStr(sourceData.Rows[0]["serialNumber"]);
                        if (SendType == "1")
                        {
                            bhc3.phone = SendTo;
                            bhc3.email = "";
                        }
                        else
                        {
                            bhc3.phone = "";
                            bhc3.email = SendTo;
                        }
                        businesscode = "billSend";
                        invm2.businessCode = businesscode;
                        invm2.content = bhc3;
                    }
                }
                else
                {
                    return "-2|未查询到该票据的客户信息！";
                }

                string resutl = "";

                // The platform settings for type 7 come from one parameter type: app key, secret,
                // invoice code and timeout.
                if (billtype == 7)
                {
                    string AppKey = paramValueSql.getParamValue("3035200605", "5");//appkey
                    string AppSecret = paramValueSql.getParamValue("3035200605", "6");//appsecret
                    string Fpdm = paramValueSql.getParamValue("3035200605", "7");//发票代码
                    string TimeOut = paramValueSql.getParamValue("3035200605", "10");//超时时间
                    resutl = baiwangtong.PostInvoice(AppKey, businesscode, AppSecret, TimeOut, Fpdm, control);
                    // The reply embeds JSON as a quoted string; removing the wrapping quotes and
                    // all backslashes turns it into plain nested JSON before deserializing. A
                    // backslash inside the data is removed as well.
                    resutl = resutl.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                    repno = JsonConvert.DeserializeObject<InvoiceBaiWangTong.RepnoseCode>(resutl);
                    // secureCode "0000" means the local bridge answered; after that the inner code
                    // must be "0".
                    if (repno.secureCode != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    else if (((InvoiceBaiWangTong.CodeObj)repno.message).code != "0")
                    {
                        throw new Exception(((InvoiceBaiWangTong.CodeObj)repno.message).messages);
                    }

                    result = "1|发送成功";
                }
                else
                {
                    // The send URL is the configured create URL with "create" replaced by "send",
                    // so both share one setting.
                    string sendsmsUrl2 = paramValueSql.getParamValue("3035200610", "17");
                    // Replace changes every "create" in the URL, including any in the host or
                    // path.
                    sendsmsUrl2 = sendsmsUrl2.Replace("create", "send");
                    resutl = baiwang.DoPostJson<BillEntity2>(invm2, password, businesscode,sendsmsUrl2);
                    rete = JsonConvert.DeserializeObject<retEntity>(resutl);
                    // The reply is parsed twice: the outer secureCode must be "0000", and then
                    // message is parsed again and its code must be "200".
                    if (rete.secureCode != "0000")
                    {
                        throw new Exception(rete.message);
                    }
                    else
                    {
                        retd = JsonConvert.DeserializeObject<returnEntity>(rete.message);
                        // An inner code other than "200" raises an exception with the platform's
                        // messages text.
                        if (retd.code != "200")
                        {
                            throw new Exception(retd.messages);
                        }
                        
                    }
                    result = "1|发送成功";
                }
            }
            catch (Exception e)
            {
                // Only e.Message is returned here, unlike the other senders, which return the full
                // exception text.
                result = "-1|发送失败:" + e.Message;
            }
            return result;
        }

        /// <summary>
        /// 设置短信SID
        /// </summary>
        /// <param name="SmsMessageSid"></param>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public bool SetSmsMessageSid(string SmsMessageSid, string BillUsedID)
        {
            // The SID is quote-doubled and the IDs go through ToIdList, e.g. "12,x" updates only
            // ID 12.
            string strSql = string.Format(" UPDATE Bill_BillUsed SET SmsMessageSid='{0}' WHERE ID in ({1}) ", PublicFuction.CNullToStr(SmsMessageSid).Replace("'", "''"), ToIdList(BillUsedID));
            ReturnCode rc = DataSource.Execute(strSql, null);

            // A negative ReturnCode.Code is read as failure; any other code, including zero rows
            // updated, returns true.
            if (rc.Code < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据票据使用ID获取需要发送的数据
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public DataTable GetSendDataByBillUsedID(int BillUsedID)
        {
            // The int is pasted into the IN clause as is. Each usage detail resolves to a payment,
            // prepayment or deposit row, checked in that order, for customer, amount, date, charge
            // name and house. The outer GROUP BY sums the amounts, so two payments of 50 and 30
            // for the same item and date make one row of 80, while different items stay separate
            // rows.
            string strSql = "SELECT t.BillUsedID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,CustomerID,t.MobilePhone,t.Email,t.CustomerName,SUM(t.ChargePaid) ChargePaid,t.RealDoDate,t.ChargeName,t.Address,t.BillNum,t.HouseName,t.PrecinctName FROM ( \n "
                            + " SELECT  bu.ID BillUsedID,bu.BillJPGUrl,bu.BillPDFUrl,bu.SmsMessageSid, \n "
                            + " CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END AS CustomerID,\n"
                            + " CASE WHEN ci.CustomerKind=1 then ii.MobilePhone ELSE gi.LinkPhone END MobilePhone,\n"
                            + " CASE WHEN ci.CustomerKind=1 then ii.Email ELSE gi.LinkEmail END Email,ci.CustomerName,  \n "
                            + " CASE WHEN cp.ID IS NOT NULL THEN cp.ChargePaid WHEN ppd.ID IS NOT NULL THEN ppd.OccurBalance WHEN cdd.ID IS NOT NULL THEN cdd.OccurBalance END AS  ChargePaid, \n "
                            + " CASE WHEN cp.ID IS NOT NULL THEN CONVERT(VARCHAR(16),cp.RealDoDate,121) WHEN ppd.ID IS NOT NULL THEN CONVERT(VARCHAR(16),ppd.RealDoDate,121) WHEN cdd.ID IS NOT NULL THEN CONVERT(VARCHAR(16),cdd.RealDoDate,121)END AS  RealDoDate, \n "
                            + " CASE WHEN cp.ID IS NOT NULL THEN cci.ChargeItemName WHEN ppd.ID IS NOT NULL THEN ISNULL(cci2.ChargeItemName,'综合预收款') WHEN cdd.ID IS NOT NULL THEN pv.ParamValueName END AS  ChargeName,  \n "
                            + " CASE WHEN ci.CustomerKind=1THEN ii.Address ELSE gi.MailAddress END  Address,bu.BillNum,hi.ID,hi.HouseName,dbo.Get_StrArrayStrOfIndex(hi.HouseName,'->', 1) AS PrecinctName  \n "
                            + " FROM dbo.Bill_BillUsed bu WITH(nolock) \n "
                            + " LEFT JOIN dbo.Bill_BillUsedDetail bud WITH(nolock) ON bu.ID = bud.BillUsedID \n "
                            + " LEFT JOIN Bill_BillDetailBusiness bdb WITH(nolock) ON bdb.BillDetailID = bud.ID \n "
                            + " LEFT JOIN Wygl_Charge_ChargePayment cp WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargePayment' AND cp.ID = bdb.BusinessID \n "
                            + " LEFT JOIN Wygl_Charge_PrePaymentDetail ppd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_PrePaymentDetail' AND ppd.ID = bdb.BusinessID \n "
                            + " LEFT JOIN Wygl_Charge_ChargeDepositDetail cdd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargeDepositDetail' AND cdd.ID = bdb.BusinessID \n "
                            + " LEFT JOIN dbo.Wygl_Charge_ChargeItem cci WITH(nolock) ON cci.ID = cp.ChargeItemID \n "
                            + " LEFT JOIN dbo.Wygl_Charge_ChargeItem cci2 WITH(nolock) ON cci2.ID = ppd.ChargeItemID \n "
                            + " left join System_ParamValue pv  with (nolock) on pv.ParamTypeID = '30350004' and pv.ParamValue = cdd.ChargeID \n "
                            + " LEFT JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(nolock) ON ci.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END) \n "
                            + " LEFT JOIN  dbo.Wygl_Tenement_IndividualInfo ii WITH(nolock) ON ii.CustomerID = ci.ID \n "
                            + " LEFT JOIN dbo.Wygl_Tenement_GroupInfo gi WITH(nolock) ON gi.CustomerID = ci.ID \n "
                            + "  LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock) ON hi.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.HouseID WHEN ppd.ID IS NOT NULL THEN ppd.HouseID WHEN cdd.ID IS NOT NULL THEN cdd.HouseID END)  \n "
                            + " WHERE bu.id in ( " + BillUsedID + ") "
                            + " ) t GROUP BY t.BillUsedID,t.CustomerID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,t.MobilePhone,t.Email,t.CustomerName,t.RealDoDate,t.ChargeName,t.Address,t.BillNum,t.HouseName,t.PrecinctName  "
           ;
            DataTable sourceData = new DataTable();
            DataSource.Query(strSql, null, sourceData);
            return sourceData;
        }

        /// <summary>
        /// 根据收款ID获取需要发送的数据
        /// </summary>
        /// <param name="IDS"></param>
        /// <returns></returns>
        public DataTable GetSendDateByPaymentIDs(string IDS)
        {
            // Groups the listed payments by customer, house and phone. ChargePaid becomes the name
            // of the lowest charge item ID plus '等', the total and '元', e.g. items 3 and 7
            // totalling 120 show item 3's name. RealDoDate is the latest payment time, and
            // CustomerName holds the house name.
            string sql = @"
select wcc.ChargeItemName+'等'+convert(varchar(50),ChargePaid)+'元' as ChargePaid,RealDoDate,CustomerName,MobilePhone,CustomerID,HouseID from(
select Min(a.ChargeItemID) ChargeItemID,Sum(a.ChargePaid) ChargePaid,convert(varchar(20),max(a.RealDoDate),120) RealDoDate,
c.ID,d.ID HouseID,d.HouseName CustomerName,dbo.Get_StrArrayStrOfIndex(b.MobilePhone,'|',1) MobilePhone,b.CustomerID
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Tenement_IndividualInfo b with(nolock) on a.CustomerID=b.CustomerID
inner join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=a.CustomerID
inner join Crm_HouseInfo d with(nolock) on d.ID=a.HouseID
inner join Crm_HouseInfo e with(nolock) on e.ID=a.PrecinctID and e.IsPostMsg=1
inner join Wygl_Charge_ChargeItem f with(nolock) on f.ID=a.ChargeItemID and f.IsPostMsg=1
where a.ID in({0}) and isnull(b.MobilePhone,'')<>'' and c.CustomerKind=1
group by b.CustomerID,c.ID,d.ID,d.HouseName,b.MobilePhone)gb
inner join Wygl_Charge_ChargeItem wcc with(nolock) on wcc.ID=gb.ChargeItemID";
            // The IDs are cleaned first, so "5, x" becomes "5" and an empty list becomes "0".
            sql = string.Format(sql, ToIdList(IDS));
            // An empty result table reaches SendSmsLORNEDEX, whose loop then does nothing.
            DataTable GetDataTable = new DataTable();
            DataSource.Query(sql, null, GetDataTable);
            return GetDataTable;
        }

        /// <summary>
        /// 根据票据使用ID获取需要发送的数据
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public DataTable GetSendDataByBillUsedID(string BillUsedID)
        {
            // Cleans the ID list, then runs the same resolution as the int overload. It also
            // returns BillCode, serialNumber, BillType from the bill detail and the tax-setting
            // Password, found through house, precinct, department and tax setting. Missing serial
            // numbers and passwords come back as ''.
            BillUsedID = ToIdList(BillUsedID);
            string strSql = @"SELECT t.BillUsedID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,CustomerID,t.MobilePhone,t.Email,t.CustomerName,SUM(t.ChargePaid) ChargePaid,t.RealDoDate,t.ChargeName,t.Address,t.BillNum,t.BillCode,t.HouseName,t.PrecinctName,t.serialNumber,t.BillType,t.Password
                                FROM 
                                ( 
                                    SELECT  bu.ID BillUsedID,bu.BillJPGUrl,bu.BillPDFUrl,bu.SmsMessageSid, 
                                    CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END AS CustomerID,
                                    CASE WHEN ci.CustomerKind=1 then ii.MobilePhone ELSE gi.LinkPhone END MobilePhone,
                                    CASE WHEN ci.CustomerKind=1 then ii.Email ELSE gi.LinkEmail END Email,ci.CustomerName,  
                                    CASE WHEN cp.ID IS NOT NULL THEN cp.ChargePaid WHEN ppd.ID IS NOT NULL THEN ppd.OccurBalance WHEN cdd.ID IS NOT NULL THEN cdd.OccurBalance END AS  ChargePaid, 
                                    CASE WHEN cp.ID IS NOT NULL THEN CONVERT(VARCHAR(16),cp.RealDoDate,121) WHEN ppd.ID IS NOT NULL THEN CONVERT(VARCHAR(16),ppd.RealDoDate,121) WHEN cdd.ID IS NOT NULL THEN CONVERT(VARCHAR(16),cdd.RealDoDate,121)END AS  RealDoDate, 
                                    CASE WHEN cp.ID IS NOT NULL THEN cci.ChargeItemName WHEN ppd.ID IS NOT NULL THEN ISNULL(cci2.ChargeItemName,'综合预收款') WHEN cdd.ID IS NOT NULL THEN pv.ParamValueName END AS  ChargeName,  
                                    CASE WHEN ci.CustomerKind=1THEN ii.Address ELSE gi.MailAddress END  Address,bu.BillNum,bu.BillCode,hi.ID,hi.HouseName,dbo.Get_StrArrayStrOfIndex(hi.HouseName,'->', 1) AS PrecinctName ,
                                    ISNULL(bu.serialNumber,'')  serialNumber,bd.BillType,ISNULL(ts.Password,'') Password
                                    FROM dbo.Bill_BillUsed bu WITH(nolock) 
                                    LEFT JOIN dbo.Bill_BillInfoDetail bd WITH(nolock) ON bu.BillDetailID = bd.ID
                                    LEFT JOIN dbo.Bill_BillUsedDetail bud WITH(nolock) ON bu.ID = bud.BillUsedID 
                                    LEFT JOIN Bill_BillDetailBusiness bdb WITH(nolock) ON bdb.BillDetailID = bud.ID 
                                    LEFT JOIN Wygl_Charge_ChargePayment cp WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargePayment' AND cp.ID = bdb.BusinessID 
                                    LEFT JOIN Wygl_Charge_PrePaymentDetail ppd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_PrePaymentDetail' AND ppd.ID = bdb.BusinessID 
                                    LEFT JOIN Wygl_Charge_ChargeDepositDetail cdd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargeDepositDetail' AND cdd.ID = bdb.BusinessID 
                                    LEFT JOIN dbo.Wygl_Charge_ChargeItem cci WITH(nolock) ON cci.ID = cp.ChargeItemID 
                                    LEFT JOIN dbo.Wygl_Charge_ChargeItem cci2 WITH(nolock) ON cci2.ID = ppd.ChargeItemID 
                                    left join System_ParamValue pv  with (nolock) on pv.ParamTypeID = '30350004' and pv.ParamValue = cdd.ChargeID 
                                    LEFT JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(nolock) ON ci.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END) 
                                    LEFT JOIN  dbo.Wygl_Tenement_IndividualInfo ii WITH(nolock) ON ii.CustomerID = ci.ID 
                                    LEFT JOIN dbo.Wygl_Tenement_GroupInfo gi WITH(nolock) ON gi.CustomerID = ci.ID 
                                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock) ON hi.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.HouseID WHEN ppd.ID IS NOT NULL THEN ppd.HouseID WHEN cdd.ID IS NOT NULL THEN cdd.HouseID END)
                                    LEFT JOIN dbo.CRM_HouseInfo hi2 WITH(nolock) ON hi2.ID = hi.PrecinctID
                                    LEFT JOIN dbo.System_Department d WITH(nolock) ON hi2.DepartmentID = d.ID
                                    LEFT JOIN Wygl_System_TaxSetting ts WITH(nolock) ON d.DepartmentID = ts.DepartmentID  
                                 WHERE bu.id in (" + BillUsedID + @") ) t GROUP BY t.BillUsedID,t.CustomerID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,t.MobilePhone,t.Email,t.CustomerName,t.RealDoDate,t.ChargeName,t.Address,t.BillNum,t.BillCode,t.HouseName,t.PrecinctName,t.serialNumber,t.BillType,t.Password  "
           ;
            DataTable sourceData = new DataTable();
            DataSource.Query(strSql, null, sourceData);
            return sourceData;
        }

        /// <summary>
        /// 根据票据使用ID获取需要发送的数据
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public DataTable GroupBySendDataByChargeItemID(string BillUsedID)
        {
            // One batch with two steps. It first fills #BillInfo with one row per bill, contact
            // and charge name, using ISNULL defaults, because the later equality matches would
            // fail on NULL. It then joins the items per bill as "A100.00元,B20.00元" with FOR XML
            // PATH, and STUFF drops the first comma. RealDoDate here is the bill's UsedDate, not
            // the payment date.
            BillUsedID = ToIdList(BillUsedID);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ISNULL(t.BillUsedID,0) BillUsedID,ISNULL(t.BillJPGUrl,'') BillJPGUrl,ISNULL(t.BillPDFUrl,'') BillPDFUrl,ISNULL(t.SmsMessageSid,'') SmsMessageSid, \r\n "
                            + "  ISNULL(CustomerID,'') CustomerID,ISNULL(t.MobilePhone,'') MobilePhone,ISNULL(t.Email,'') Email,ISNULL(t.CustomerName,'') CustomerName,  \r\n "
                            + "  ISNULL(SUM(t.ChargePaid),0) ChargePaid,ISNULL(t.RealDoDate,'') RealDoDate,ISNULL(t.ChargeName,'') ChargeName,ISNULL(t.Address,'') Address,  \r\n "
                            + "  ISNULL(t.BillNum,'') BillNum,ISNULL(t.HouseName,'') HouseName,ISNULL(t.PrecinctName,'') PrecinctName  \r\n "
                            + "  INTO #BillInfo FROM (  \r\n "
                            + "  SELECT  bu.ID BillUsedID,bu.BillJPGUrl,bu.BillPDFUrl,bu.SmsMessageSid,  \r\n "
                            + "  CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END AS CustomerID,  \r\n "
                            + "  CASE WHEN ci.CustomerKind=1 THEN ii.MobilePhone ELSE gi.LinkPhone END MobilePhone,  \r\n "
                            + "  CASE WHEN ci.CustomerKind=1 THEN ii.Email ELSE gi.LinkEmail END Email,ci.CustomerName,   \r\n "
                            + "  CASE WHEN cp.ID IS NOT NULL THEN cp.ChargePaid WHEN ppd.ID IS NOT NULL THEN ppd.OccurBalance WHEN cdd.ID IS NOT NULL THEN cdd.OccurBalance END AS  ChargePaid,  \r\n "
                            + "  CONVERT(VARCHAR(16),bu.UsedDate,121) AS  RealDoDate,      \r\n "
                            + "  CASE WHEN cp.ID IS NOT NULL THEN cci.ChargeItemName WHEN ppd.ID IS NOT NULL THEN ISNULL(cci2.ChargeItemName,'综合预收款') WHEN cdd.ID IS NOT NULL THEN pv.ParamValueName END AS  ChargeName,  \r\n "
                            + "  CASE WHEN ci.CustomerKind=1THEN ii.Address ELSE gi.MailAddress END  Address,bu.BillNum,hi.ID,hi.HouseName,dbo.Get_StrArrayStrOfIndex(hi.HouseName,'->', 1) AS PrecinctName  \r\n "
                            + "  FROM dbo.Bill_BillUsed bu WITH(NOLOCK)  \r\n "
                            + "  LEFT JOIN dbo.Bill_BillUsedDetail bud WITH(NOLOCK) ON bu.ID = bud.BillUsedID  \r\n "
                            + "  LEFT JOIN Bill_BillDetailBusiness bdb WITH(NOLOCK) ON bdb.BillDetailID = bud.ID  \r\n "
                            + "  LEFT JOIN Wygl_Charge_ChargePayment cp WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargePayment' AND cp.ID = bdb.BusinessID  \r\n "
                            + "  LEFT JOIN Wygl_Charge_PrePaymentDetail ppd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_PrePaymentDetail' AND ppd.ID = bdb.BusinessID  \r\n "
                            + "  LEFT JOIN Wygl_Charge_ChargeDepositDetail cdd WITH(NOLOCK) ON bdb.TableName = 'Wygl_Charge_ChargeDepositDetail' AND cdd.ID = bdb.BusinessID  \r\n "
                            + "  LEFT JOIN dbo.Wygl_Charge_ChargeItem cci WITH(NOLOCK) ON cci.ID = cp.ChargeItemID  \r\n "
                            + "  LEFT JOIN dbo.Wygl_Charge_ChargeItem cci2 WITH(NOLOCK) ON cci2.ID = ppd.ChargeItemID  \r\n "
                            + "  LEFT JOIN System_ParamValue pv  WITH (NOLOCK) ON pv.ParamTypeID = '30350004' AND pv.ParamValue = cdd.ChargeID  \r\n "
                            + "  LEFT JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ON ci.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.CustomerID WHEN ppd.ID IS NOT NULL THEN ppd.CustomerID WHEN cdd.ID IS NOT NULL THEN cdd.CustomerID END)  \r\n "
                            + "  LEFT JOIN  dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID  \r\n "
                            + "  LEFT JOIN dbo.Wygl_Tenement_GroupInfo gi WITH(NOLOCK) ON gi.CustomerID = ci.ID  \r\n "
                            + "  LEFT JOIN dbo.CRM_HouseInfo hi WITH(NOLOCK) ON hi.ID = (CASE WHEN cp.ID IS NOT NULL THEN cp.HouseID WHEN ppd.ID IS NOT NULL THEN ppd.HouseID WHEN cdd.ID IS NOT NULL THEN cdd.HouseID END)   \r\n "
                            + "  WHERE bu.id IN ( " + BillUsedID + ") ) t  \r\n "
                            + "  GROUP BY t.BillUsedID,t.CustomerID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,t.MobilePhone,t.Email,t.CustomerName,t.RealDoDate,t.ChargeName,t.Address,t.BillNum,t.HouseName,t.PrecinctName   \r\n "
                            + "  SELECT t.BillUsedID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,CustomerID,t.MobilePhone,t.Email,t.CustomerName,t.RealDoDate,t.Address,t.BillNum,t.HouseName,t.PrecinctName,  \r\n "
                            + "  STUFF((SELECT ','+t1.ChargeName+CONVERT(VARCHAR(10),t1.ChargePaid)+'元'  \r\n "
                            + "  FROM #BillInfo t1  WHERE  \r\n "
                            + "  t1.BillUsedID = t.BillUsedID AND t1.CustomerID = t.CustomerID AND t1.BillJPGUrl = t.BillJPGUrl AND t1.BillPDFUrl = t.BillPDFUrl  \r\n "
                            + "  AND t1.SmsMessageSid = t.SmsMessageSid AND t1.MobilePhone = t.MobilePhone AND t1.Email = t.Email AND t1.CustomerName = t.CustomerName  \r\n "
                            + "  AND t1.Address = t.Address AND t1.BillNum = t.BillNum AND t1.HouseName = t.HouseName AND t1.PrecinctName  =t.PrecinctName AND t1.RealDoDate = t.RealDoDate  \r\n "
                            + "  FOR XML PATH('')),1,1,'') ChargePaid  \r\n "
                            + "  FROM #BillInfo t  \r\n "
                            + "  GROUP BY t.BillUsedID,t.CustomerID,BillJPGUrl,BillPDFUrl,t.SmsMessageSid,t.MobilePhone,t.Email,t.CustomerName,t.Address,t.BillNum,t.HouseName,t.PrecinctName,t.RealDoDate  \r\n "
                            + "  DROP TABLE #BillInfo");
            DataTable sourceData = new DataTable();
            // The temp table is created and dropped inside this one batch; a #table is private to
            // its connection, so other sessions running the same query do not share it.
            DataSource.Query(strSql.ToString(), null, sourceData);
            return sourceData;
        }

        /// <summary>
        /// HTML-encodes first, then URL-encodes as UTF-8 only if the result contains '&amp;'.
        /// "A&amp;B" becomes "A&amp;amp;B", then "A%26amp%3bB". "abc 1" has no special characters,
        /// so it comes back unchanged, space included.
        /// </summary>
        public string TwiceEncode(string s)
        {
            s = HttpUtility.HtmlEncode(s);
            // Any HTML entity added by the first step contains '&', so only text that needed HTML
            // encoding is URL-encoded.
            if (s.Contains("&"))
            {
                s = HttpUtility.UrlEncode(s, System.Text.Encoding.UTF8);
            }
            return s;
        }

        private static string GetTimeStamp()
        {
            // Milliseconds since the Unix epoch measured from local time, not UTC, so at UTC+8 the
            // value is 28,800,000 higher than a UTC-based count.
            return PublicFuction.CNullToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// 将string进行Base64编码
        /// </summary>
        /// <param name="code">要进行base64编码的字符串</param>
        /// <returns></returns>
        public static string EncodeBase64(string code)
        {
            // Encodes with Encoding.Default, the system code page on .NET Framework, so "ab:1"
            // gives "YWI6MQ==", and non-ASCII text depends on the machine's code page.
            string encode = "";
            byte[] bytes = System.Text.Encoding.Default.GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }

            return encode;
        }
        /// <summary>
        /// 将string进行Base64解码
        /// </summary>
        /// <param name="code">要进行base64解码的字符串</param>
        /// <returns></returns>
        public static string DecodeBase64(string code)
        {
            // FromBase64String runs before the try, so malformed input throws to the caller;
            // "YWI6MQ==" decodes to "ab:1".
            string decode = "";
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                decode = System.Text.Encoding.Default.GetString(bytes);
            }
            catch
            {
                decode = code;
            }

            return decode;
        }

        /// <summary>
        /// Joins the distinct non-empty remarks of a bill's usage details with commas. FOR XML PATH
        /// turns '&amp;' into "&amp;amp;", and without ORDER BY the order is not fixed. A single ID
        /// is expected.
        /// </summary>
        public string GetBillRemarks(string billUsedID)
        {
            string remark = "";
            billUsedID = ToIdList(billUsedID);
            // STUFF removes the leading comma that FOR XML PATH leaves on the joined text.
            string sql = " select STUFF((select distinct ',' + Remark from Bill_BillUsedDetail  WITH(NOLOCK) WHERE  BillUsedID=" + billUsedID + " and IsNull(Remark,'') != '' for xml path('')),1,1,'') ";
            DataTable dtType = new DataTable();
            DataSource.Query(sql, null, dtType);
            if (dtType != null && dtType.Rows.Count > 0)
            {
                remark = PublicFuction.CNullToStr(dtType.Rows[0][0]);
            }

            return remark;
        }

        public string GetSquareTypeID(string billUsedID)
        {
            string squareTypeID = "";
            billUsedID = ToIdList(billUsedID);
            // TOP 1 without ORDER BY returns the first row the server produces. In that row,
            // payment j's type wins, then prepayment k's, then deposit l's, and empty or NULL
            // values are passed over.
            string sql = " select top 1 (case when isnull(j.SquareTypeID,'')='' then case when isnull(k.SquareTypeID,'')='' then l.SquareTypeID else k.SquareTypeID end else j.SquareTypeID end ) as SquareTypeID from Bill_BillUsed a WITH(NOLOCK) LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]where a.ID in (" + billUsedID + ")";

            DataTable dtType = new DataTable();
            DataSource.Query(sql, null, dtType);
            if (dtType != null && dtType.Rows.Count > 0)
            {
                squareTypeID = PublicFuction.CNullToStr(dtType.Rows[0][0]);
            }

            return squareTypeID;
        }
        /// <summary>
        /// 发票打印查询页面调用（WyglClass.Charge.BillUseInfoMuitiple.BindDataCheck）
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pageSize"></param>
        /// <param name="curPage"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public System.Data.DataTable BindDataCheck(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Adds paging and the current user to the filter parameters and runs
            // Charge_Calc_ChangeBillCheckInfo. Exactly two result sets are expected: the page
            // rows, then the total in the first cell of the second set. Any other count returns an
            // empty table and a total of 0.
            total = 0;
            ParameterList pl = new ParameterList();
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", System.Data.SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            System.Data.DataSet dataSet = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.RunProc("Charge_Calc_ChangeBillCheckInfo", pl, dataSet);
            // The total is read only when both result sets came back.
            if (dataSet.Tables.Count == 2)
            {
                dt = dataSet.Tables[0];
                total = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            }
            return dt;
        }


        /// <summary>
        /// 红冲发票查询页面调用（WyglClass.Charge.BillUseInfoMuitiple.BindDataRefundCheck）
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pageSize"></param>
        /// <param name="curPage"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public System.Data.DataTable BindDataRefundCheck(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Refund-check counterpart of BindDataCheck: it uses GetRefundWhereAddSql and
            // Charge_Calc_ChangeRefundCheckInfo, with the same two-result-set contract.
            total = 0;
            ParameterList pl = new ParameterList();
            pl = GetRefundWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", System.Data.SqlDbType.Int, 4, curPage);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            System.Data.DataSet dataSet = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.RunProc("Charge_Calc_ChangeRefundCheckInfo", pl, dataSet);
            if (dataSet.Tables.Count == 2)
            {
                dt = dataSet.Tables[0];
                total = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// 发票打印查询页面调用（WyglClass.Charge.BillUseInfoMuitiple.GetWhereAddSql）
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pl"></param>
        /// <returns></returns>
        public ParameterList GetWhereAddSql(string BindCondition, ParameterList pl)
        {
            //根据传入的条件获取需要的属性
            Hashtable hash = new Hashtable();
            // Only the hash of raw values is used; the returned clause text is discarded. Each
            // parameter is added only when its key is present, so the procedure gets just the
            // filters the page sent.
            COSystemLib.PaginationQuery.GetStandardWhereSql(BindCondition, out hash);
            if (hash.ContainsKey("HouseID"))
            {
                //住户ID
                pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Base.PublicFuction.CNullToInt64(hash["HouseID"]));
            }
            if (hash.ContainsKey("BeginBillNum"))
            {
                //收费单的开始序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                pl.addParameter("@BeginBillNum", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["BeginBillNum"]));
            }
            if (hash.ContainsKey("EndBillNum"))
            {
                //收费单的结束序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                pl.addParameter("@EndBillNum", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["EndBillNum"]));
            }
            if (hash.ContainsKey("SquareTypeIDs"))
            {
                //住户的户型
                pl.addParameter("@SquareTypeIDs", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(hash["SquareTypeIDs"]));
            }
            // The key BillTypes feeds the @BillType parameter.
            if (hash.ContainsKey("BillTypes"))
            {
                pl.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillTypes"]));
            }
            if (hash.ContainsKey("ChargeItemID"))
            {
                pl.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(hash["ChargeItemID"]));
            }
            if (hash.ContainsKey("BillCode"))
            {
                pl.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillCode"]));
            }
            if (hash.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["BeginDate"]));
            }
            if (hash.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["EndDate"]));
            }
            if (hash.ContainsKey("BillTitle"))
            {
                //票据抬头
                pl.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillTitle"]));
            }
            // The value passed to the Int parameter is a string from CNullToStr.
            if (hash.ContainsKey("CheckType"))
            {
                //剔除已发送的 1，保留已发送的 0
                pl.addParameter("@CheckType", System.Data.SqlDbType.Int, 1000, COSystemLib.Base.PublicFuction.CNullToStr(hash["CheckType"]));
            }
            if (hash.ContainsKey("IsCheck"))
            {
                //剔除票号位空的 0，保留票号为空的 1
                pl.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["IsCheck"]));
            }
            return pl;
        }

        /// <summary>
        /// 红冲发票打印查询页面
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pl"></param>
        /// <returns></returns>
        public ParameterList GetRefundWhereAddSql(string BindCondition, ParameterList pl)
        {
            //根据传入的条件获取需要的属性
            Hashtable hash = new Hashtable();
            // Same mapping as GetWhereAddSql, without SquareTypeIDs and ChargeItemID; the key
            // IsChecks feeds @IsCheck.
            COSystemLib.PaginationQuery.GetStandardWhereSql(BindCondition, out hash);
            if (hash.ContainsKey("HouseID"))
            {
                //住户ID
                pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Base.PublicFuction.CNullToInt64(hash["HouseID"]));
            }
            if (hash.ContainsKey("BeginBillNum"))
            {
                //收费单的开始序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                pl.addParameter("@BeginBillNum", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["BeginBillNum"]));
            }
            if (hash.ContainsKey("EndBillNum"))
            {
                //收费单的结束序列号，暂时加上这个条件可能会影响可读性，但是从效率上来说，还是这样做比较好
                pl.addParameter("@EndBillNum", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["EndBillNum"]));
            }

            if (hash.ContainsKey("BillTypes"))
            {
                pl.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillTypes"]));
            }

            if (hash.ContainsKey("BillCode"))
            {
                pl.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillCode"]));
            }
            if (hash.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["BeginDate"]));
            }
            if (hash.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(hash["EndDate"]));
            }
            if (hash.ContainsKey("BillTitle"))
            {
                //票据抬头
                pl.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(hash["BillTitle"]));
            }
            if (hash.ContainsKey("CheckType"))
            {
                //剔除已发送的 1，保留已发送的 0
                pl.addParameter("@CheckType", System.Data.SqlDbType.Int, 1000, COSystemLib.Base.PublicFuction.CNullToStr(hash["CheckType"]));
            }
            if (hash.ContainsKey("IsChecks"))
            {
                //剔除票号位空的 0，保留票号为空的 1
                pl.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(hash["IsChecks"]));
            }
            return pl;
        }
    }
}
