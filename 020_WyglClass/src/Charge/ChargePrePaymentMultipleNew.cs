/*
 * Lists prepayment balances per customer, house and charge item for one operator, one page at a
 * time. Each key query unions two sets. The first holds rows with HouseID above 0 whose house lies
 * under one of the operator's houses and passes the house filters. The second holds rows with
 * HouseID 0, which only have to pass the bound conditions. The paged GetBufferKeyNew runs a count
 * query and a ROW_NUMBER window query and buffers the page keys; BindDataNew calls it, then loads
 * full rows for those keys. The unpaged overload buffers the whole key set instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using System.Collections;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款列表2013-06-04
    /// </summary>
    public class ChargePrePaymentMultipleNew : PaginationQuery
    {
        /// <summary>
        /// Set to true by GetWhereHouseSql when a HouseID condition is bound.
        /// </summary>
        bool IsHouse = false;
        /// <summary>
        /// Filled by SetWhereSql and read by GetWhereHouseSql, so SetWhereSql must run before any
        /// key query is built.
        /// </summary>
        Hashtable KeyValuePair = new Hashtable();
        public ChargePrePaymentMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;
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
            // IsPublic 0 or 1 maps to a display label, and any other value yields NULL.
            // IsDevelopers defaults to 0.
            return
                "select distinct a.CalcStartDate,a.IsFrozen,a.CalcEndDate,a.ID, a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName, a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, a.Balance,a.FrozenHangSum, a.IsPublic, case a.IsPublic when 0 then '否' when 1 then '是' end IsPublicName,isnull(a.IsDevelopers,0) IsDevelopers \r\n";
        }

        /// <summary>
        /// 获取 From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分
        /// </summary>
        /// <returns>From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分</returns>
        private string GetFromAndJoinSql()
        {
            // Holds only the display joins; the operator-house joins used for filtering exist only
            // inside the key queries.
            return
                "from Wygl_Charge_PrePayment a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID\r\nleft join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID\r\n";     
        }

        /// <summary>
        /// 获取查询条件子句
        /// </summary>
        /// <returns>查询条件子句</returns>
        private string GetWhereSql()
        {
            // The always-true condition lets every appended filter begin with " and".
            return "where 1 = 1 \r\n";
        }

        /// <summary>
        /// 获取排序方式子句
        /// </summary>
        /// <returns>排序方式子句</returns>
        private string GetOrderSql()
        {
            return "order by a.CustomerID, a.HouseID, a.ChargeItemID";
        }

        /// <summary>
        /// 设置查询条件子句
        /// </summary>
        /// <param name="BindCondition">查询条件的样式: 字段名称$绑定条件&lt;标题&gt; 示例: CustomerSign$CustomerSign&lt;客户标识&gt;§CustomerName$|CustomerName&lt;客户名称|客户名称&gt;§SubjectCode$SubjectCode&lt;科目代码&gt;§Balance&gt;$|ARAmount&gt;0&lt;应收款&gt;§IsLock$|IsLock&lt;锁定状态|锁定状态&gt;</param>
        public override void SetWhereSql(string BindCondition)
        {
            // Appends to the current WhereSql instead of rebuilding it from the constructor
            // clause. The out argument replaces KeyValuePair with the parsed values.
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
                // With y.AncestorID '|1|5|' and y.ID 12 the path is '|1|5|12|', which matches
                // HouseID 5 or 12, so the chosen house and its descendants are kept.
                strSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + EscapeSql(KeyValuePair["HouseID"].ToString()) + "|%'";
            }

            if (KeyValuePair.ContainsKey("IsDevelopers"))
            {
                //是否开发商
                strSql += " and  isnull(a.IsDevelopers,0)=" + COSystemLib.Base.PublicFuction.CNullToInt(KeyValuePair["IsDevelopers"]);
            }
            return strSql;
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for use inside a quoted literal (a'b becomes a''b); null
            // becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            int tempCount=0;
            // The paged key query sets the total row count through the ref argument.
            DataTable dt = GetBufferKeyNew(Restart, BindCondition, CurrPage, PageRows, ref tempCount);
            TotalCount = tempCount;

            // The paged key query has already limited dt to the requested page, so the IN list is
            // read from its start as page 1 rather than CurrPage.
            string sqlCondition = "where a.ID in (" + GetStringArray(dt, 1, PageRows) + ")\r\n";
            string strSql = SelectDataSql + FromAndJoinSql + sqlCondition + OrderSql;

            DataTable OutTable = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, null, OutTable);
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
                // Fills WhereSql and KeyValuePair, which both branches of the union and
                // GetWhereHouseSql rely on.
                SetWhereSql(BindCondition);
                string strSql = "";

                #region
               
                string houseCondition = BindCondition;
                // Conditions are separated by '§'. Any entry containing sHouseName must also
                // contain '￡', and the text after the first '￡' is the house name to match.
                string[] houseArray = houseCondition.Split('§');
                foreach (string nstr in houseArray)
                {
                    if (nstr.Contains("sHouseName"))
                    {
                        string iOpratorType = nstr;
                        string[] arrayValue = iOpratorType.Split('￡');
                        // A name containing 业 or 租 adds no filter; any other name becomes a LIKE
                        // match on y.HouseName.
                        if (arrayValue[1].ToString().Contains("业") || arrayValue[1].ToString().Contains("租"))
                        {
                            strSql = strSql + "";
                        }
                        else
                        {
                            strSql = strSql + " and y.HouseName like '%" + EscapeSql(arrayValue[1].ToString()) + "%' ";
                        }
                    }
                }

                #endregion

                
                // The strSql on the right still holds the house-name filters built above, so they
                // land after WhereSql before strSql is replaced. The z join keeps y when y's path
                // starts with the operator house's path: z.AncestorID '|1|' with HouseID 5 gives
                // '|1|5|%', which '|1|5|12|' matches.
                strSql =
                   "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                    "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                    "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "left join CRM_OperatorHouse z  with (nolock) on y.AncestorID + convert(varchar(20),y.ID) + '|' like z.AncestorID + convert(varchar(20),z.HouseID) + '|%'\r\n" +
                    WhereSql + strSql + " and a.HouseID > 0 and z.OperatorCode = '" + EscapeSql(UserID) + "'"+GetWhereHouseSql()+"\r\n" +
                    "union\r\n" +
                    "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                    "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                    WhereSql + " and a.HouseID = 0\r\n";

                // The ORDER BY applies to the combined union result. The HouseID 0 branch skips
                // the house-name, operator and GetWhereHouseSql filters.
                strSql += OrderSql;
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSql, null, dt);
                if (rc.Code <= 0) throw new Exception(rc.Summary);

                DataBuffer.Instance.SetData(BusinessKey, dt);
                // Stores the key select, display joins and WhereSql as the condition text next to
                // the key table.
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                // Returns the table cached by the last restarted call under this session's key.
                dt = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dt;
        }
        #endregion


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
        /// 
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition, int PageIndex, int PageSize, ref int TotalCount)
        {
            // Reset first so the count reads 0 when the count query returns no row.
            TotalCount = 0;
            DataTable dt = new DataTable();
            if (Restart)
            {
                SetWhereSql(BindCondition);
                string strSql = "";

                #region

                string houseCondition = BindCondition;
                string[] houseArray = houseCondition.Split('§');
                foreach (string nstr in houseArray)
                {
                    if (nstr.Contains("sHouseName"))
                    {
                        string iOpratorType = nstr;
                        string[] arrayValue = iOpratorType.Split('￡');
                        if (arrayValue[1].ToString().Contains("业") || arrayValue[1].ToString().Contains("租"))
                        {
                            strSql = strSql + "";
                        }
                        else
                        {
                            strSql = strSql + " and y.HouseName like '%" + EscapeSql(arrayValue[1].ToString()) + "%' ";
                        }
                    }
                }

                #endregion

                // Saved because strSql is reused for the count query, while the window query needs
                // the same house-name filters again.
                string houseNameSql = strSql;

                // Wraps the same union as the unpaged overload in a derived table and counts its
                // IDs. UNION already removes rows repeated across the two branches, so the count
                // matches the rows the window query numbers.
                strSql =
                   "select Count(ID) from (select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                    "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                    "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                    "left join CRM_OperatorHouse z  with (nolock) on y.AncestorID + convert(varchar(20),y.ID) + '|' like z.AncestorID + convert(varchar(20),z.HouseID) + '|%'\r\n" +
                    WhereSql + strSql + " and a.HouseID > 0 and z.OperatorCode = '" + EscapeSql(UserID) + "'"+GetWhereHouseSql()+"\r\n" +
                    "union\r\n" +
                    "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                    "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                    WhereSql + " and a.HouseID = 0\r\n";

                strSql += ")gb";

                // Numbers the union's rows by CustomerID, HouseID and ChargeItemID, the same
                // columns as OrderSql, so pages follow the list's sort order.
                string strSql2 =
                    "select * from (select *,ROW_NUMBER() over(order by CustomerID, HouseID,ChargeItemID) as RowID from (select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                   "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                   "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                   "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                   "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                   "left join CRM_OperatorHouse z  with (nolock) on y.AncestorID + convert(varchar(20),y.ID) + '|' like z.AncestorID + convert(varchar(20),z.HouseID) + '|%'\r\n" +
                   WhereSql + houseNameSql + " and a.HouseID > 0 and z.OperatorCode = '" + EscapeSql(UserID) + "'" + GetWhereHouseSql() + "\r\n" +
                   "union\r\n" +
                   "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID\r\n" +
                   "from Wygl_Charge_PrePayment a with (nolock) \r\n" +
                   "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                   "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID\r\n" +
                   WhereSql + " and a.HouseID = 0\r\n"+")gb)gb2";
                // Keeps rows with RowID above (PageIndex-1)*PageSize and at most
                // PageIndex*PageSize. For example, PageIndex 3 with PageSize 20 gives rows 41 to
                // 60, and PageIndex 1 starts at row 1.
                strSql2 += " where gb2.RowID>"+(PageIndex-1)*PageSize+" and gb2.RowID<=" +PageSize*PageIndex ;

                // The count runs first; a return code of zero or below throws with the summary
                // text.
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSql, null, dt);
                if (rc.Code <= 0) throw new Exception(rc.Summary);

                if (dt!=null && dt.Rows.Count > 0)
                {
                    // The count sits in the first cell of the single result row.
                    TotalCount = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
                }

                // A fresh table keeps the page rows out of the count result's table.
                dt = new DataTable();
                // The page rows carry ID, CustomerID, HouseID, ChargeItemID and RowID.
                COSystemLib.DataSource.Query(strSql2, null, dt);
                
                // Under BusinessKey the buffer holds only the current page's keys, not the whole
                // key set.
                DataBuffer.Instance.SetData(BusinessKey, dt);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                // A call with Restart false still reruns both queries through this overload with
                // Restart true, so this method writes the buffer but never reads it.
                dt = GetBufferKeyNew(true, BindCondition, PageIndex, PageSize, ref TotalCount);
            }
            return dt;
        }
        #endregion
    }
}
