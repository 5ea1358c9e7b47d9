/*
 * Lists prepayment detail rows for one operator, one page at a time. The constructor hands the
 * fixed SQL fragments to the PaginationQuery base. When restarted, GetBufferKeyNew parses the
 * bound conditions, adds an operator-house join and the house filters, runs a key query, and
 * stores the key table and its condition text in DataBuffer under a key scoped to the session.
 * BindDataNew cuts one page of IDs from that key table and reloads full rows, with bill,
 * transfer-house and charge-period columns, for just those IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using System.Collections;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款列表2013-06-04
    /// </summary>
    public class ChargePrePaymentDetailMultipleNew : PaginationQuery
    {
        /// <summary>
        /// Set to true by GetWhereHouseSql when the bound conditions carry a HouseID.
        /// </summary>
        bool IsHouse = false;
        /// <summary>
        /// Filled by SetWhereSql from the parsed bind condition, and read by GetWhereHouseSql for
        /// HouseID and IsDevelopers, so SetWhereSql has to run first.
        /// </summary>
        Hashtable KeyValuePair = new Hashtable();
        public ChargePrePaymentDetailMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;
            // The buffer key includes the session ID, so each session keeps its own cached key
            // table.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// 获取查询主键的前缀
        /// </summary>
        /// <returns>查询主键的前缀</returns>
        private string GetSelectKeySql()
        {
            return
                "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n";
        }

        /// <summary>
        /// 获取目标数据的前缀
        /// </summary>
        /// <returns>目标数据的前缀</returns>
        private string GetSelectDataSql()
        {
            // When OccurBalance is zero or more, the charge period comes from the detail row
            // itself. When it is negative, the period comes from the customer charge detail
            // reached through the payment join (cp, then ccd). A missing house name becomes an
            // empty string, and a missing item name becomes the fixed item label.
            return
                "select distinct a.ID, a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName,a.ChargePosID,  a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, e.SubjectName, f.ParamValueName SquareTypeName, g.UserName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, a.OperatorDate, isnull(j.BillNum,'') BillNum ,a.IsDayClosing, a.AccountBook,  a.Remark,a.IsMobileCharge,h1.HouseName AS TranHouseName,ISNULL(j.BillCode,'') AS BillCode,ISNULL(j.BillType,'') AS BillType,  ISNULL(j.IsUpload,0) AS IsUpload,i.BillUsedID, (CASE WHEN ISNULL(a.OccurBalance,0)>=0 then a.CalcStartDate ELSE ccd.CalcStartDate END) AS CalcStartDate, (CASE WHEN ISNULL(a.OccurBalance,0)>=0 then a.CalcEndDate ELSE ccd.CalcEndDate END) AS CalcEndDate \r\n ,a.OperatorDate,a.UserID \r\n";
        }

        /// <summary>
        /// 获取 From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分
        /// </summary>
        /// <returns>From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分</returns>
        private string GetFromAndJoinSql()
        {
            // h, i and j attach the bill used for the row. t and h1 resolve the house of the row
            // that TransID points to. cp is matched only while the row is not canceled, so
            // canceled rows get no ccd dates.
            return 
                "from Wygl_Charge_PrePaymentDetail a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID\r\nleft join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID\r\nleft join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode\r\nleft join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350002' and f.ParamValue = a.SquareTypeID\r\nleft join System_Users g  with (nolock) on g.UserID = a.UserID\r\nLEFT JOIN [Bill_BillDetailBusiness] h  with (nolock) ON h.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND h.[BusinessID] = a.[ID]\r\nLEFT JOIN [Bill_BillUsedDetail] i  with (nolock) ON i.[ID] = h.[BillDetailID]\r\nLEFT JOIN [Bill_BillUsed] j  with (nolock) ON j.[ID] = i.[BillUsedID]\r\nLEFT JOIN Wygl_Charge_PrePaymentDetail t  with (nolock) ON t.ID = a.TransID\r\nLEFT JOIN dbo.CRM_HouseInfo h1  with (nolock) ON h1.ID = t.HouseID\r\nLEFT JOIN Wygl_Charge_ChargePayment cp with (nolock) ON cp.ID = a.ChargePaymentID AND ISNULL(a.IsCanceled,0) = 0\r\nLEFT JOIN Wygl_Charge_CustomerChargeDetail ccd with (nolock) ON  ccd.ID = cp.ChargeDetailID \r\n";
        }

        /// <summary>
        /// 获取查询条件子句
        /// </summary>
        /// <returns>查询条件子句</returns>
        private string GetWhereSql()
        {
            // Alias z does not appear in FromAndJoinSql; it comes from the operator-house join
            // that GetBufferKeyNew adds, so this clause only fits that key query.
            return "where isnull(a.IsCanceled,0) = 0 and z.OperatorCode = '" + EscapeSql(UserID) + "'\r\n";
        }

        /// <summary>
        /// 获取排序方式子句
        /// </summary>
        /// <returns>排序方式子句</returns>
        private string GetOrderSql()
        {
            // Within each customer, house and charge item group, a.ID desc puts the highest ID
            // first.
            return "order by a.CustomerID, a.HouseID, a.ChargeItemID,a.ID desc";
        }

        /// <summary>
        /// 设置查询条件子句
        /// </summary>
        /// <param name="BindCondition">查询条件的样式: 字段名称$绑定条件&lt;标题&gt; 示例: CustomerSign$CustomerSign&lt;客户标识&gt;§CustomerName$|CustomerName&lt;客户名称|客户名称&gt;§SubjectCode$SubjectCode&lt;科目代码&gt;§Balance&gt;$|ARAmount&gt;0&lt;应收款&gt;§IsLock$|IsLock&lt;锁定状态|锁定状态&gt;</param>
        public override void SetWhereSql(string BindCondition)
        {
            // Appends to the current WhereSql instead of replacing it, so the result extends the
            // clause set in the constructor. The out argument replaces KeyValuePair with the
            // freshly parsed values.
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
            DefineWhereSql(WhereSql);
        }

        private string GetWhereHouseSql()
        {
            string strSql = "";
            //套内
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                IsHouse = true;
                // Ancestor paths are pipe-delimited. With y.AncestorID '|1|5|' and y.ID 12 the
                // path is '|1|5|12|', which matches HouseID 5 or 12, so the filter keeps the
                // chosen house and every house below it.
                strSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + EscapeSql(KeyValuePair["HouseID"].ToString()) + "|%'";
            }

            if (KeyValuePair.ContainsKey("IsDevelopers"))
            {
                //是否开发商
                strSql +=" and  isnull(a.IsDevelopers,0)=" +COSystemLib.Base.PublicFuction.CNullToInt(KeyValuePair["IsDevelopers"]) ;
            }
            return strSql;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: a'b
            // becomes a''b, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable dt = GetBufferKeyNew(Restart, BindCondition);
            // TotalCount is the size of the whole cached key set, not of the page.
            TotalCount = dt.Rows.Count;

            // The page is cut from the key table by CurrPage and PageRows, and the detail query
            // fetches only those IDs.
            string sqlCondition = "where a.ID in (" + GetStringArray(dt, CurrPage, PageRows) + ")\r\n";
            string strSql = SelectDataSql + FromAndJoinSql + sqlCondition + OrderSql;

            DataTable OutTable = new DataTable();
            COSystemLib.Base.ReturnCode rc = DataSource.Query(strSql, null, OutTable);
            // A return code of zero or below becomes an exception carrying the summary text.
            if (rc.Code <= 0) throw new Exception(rc.Summary);

            return OutTable;
        }

        #region 重写GetBufferKey方法
        /// <summary>
        /// 获取最小化查询的主键结果集(含缓冲)
        /// </summary>
        /// <param name="Restart">指示是否强制重新执行查询(不利用缓存)</param>
        /// <param name="BindCondition">查询条件的样式:
        /// 字段名称$绑定条件｜是否使用(0或1)&lt;标题&gt;
        /// 示例:
        /// CustomerSign$CustomerSign&lt;客户标识&gt;§
        /// CustomerName$positionname/|like|#CustomerName#$与职位匹配&lt;姓名&gt;§
        /// FamilyCode&gt;$familyname/|=|#FamilyCode#$与家庭关系匹配&lt;家属姓名&gt;§
        /// GnqzCode&gt;$SPECIALITYNAME/|=|#GnqzCode#$与国内资格匹配&lt;国内相当资格&gt;1
        /// </param>
        /// <returns>最小化查询的主键结果集</returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable dt = new DataTable();
            if (Restart)
            {
                // Must run before GetWhereHouseSql, which reads the KeyValuePair this call fills.
                SetWhereSql(BindCondition);
                // z matches in two cases. Either the operator's house lies below house y
                // (z.AncestorID contains y.ID), or y's own path contains z.HouseID, meaning y is
                // the operator's house or lies under it.
                string houseJoinSql =
                    "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
                string houseWhereSql = GetWhereHouseSql();
                string strSql =
                    "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID,a.OperatorDate \r\n" +
                    "from Wygl_Charge_PrePaymentDetail a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                    houseJoinSql +
                    WhereSql + houseWhereSql;

                strSql += OrderSql;
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSql, null, dt);
                if (rc.Code <= 0) throw new Exception(rc.Summary);

                DataBuffer.Instance.SetData(BusinessKey, dt);
                // Stores the condition text (key select, shared joins, house join and all filters)
                // next to the key table.
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + houseJoinSql + WhereSql + houseWhereSql);
            }
            else
            {
                // Reuses the table from the last restarted query without rebuilding any filter.
                dt = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dt;
        }
        #endregion
    }
}
