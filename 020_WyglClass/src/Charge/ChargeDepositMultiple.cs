/*
 * Builds a paged query over deposit records, joined with customer, charge-name, house and
 * operator-house tables. The constructor registers the key, data, from, where and order SQL with
 * the base class under a session-based key. SetWhereSql later extends the where clause from the
 * caller's condition string. Rows are limited to houses tied to the given operator code, and can
 * be narrowed further to a house subtree and to a subtraction state.
 */
using System;
using System.Collections;
using COSystemLib;
using COSystemLib .Base;

namespace WyglClass.Charge
{
    public class ChargeDepositMultiple : PaginationQuery
    {
        /// <summary>
        /// Operator code that every filtered query matches against z.OperatorCode.
        /// </summary>
        private string UserID = string.Empty;
        public ChargeDepositMultiple(String SessionID, string UserID)
        {
            this.UserID = UserID;
            // The business key combines the session ID with a fixed suffix, so each session gets
            // its own key.
            this.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        #region GetSelectKeySql
        private string GetSelectKeySql()
        {
            return "select distinct a.ID, a.CustomerID, a.ChargeID\r\n"
                + "";
        }
        #endregion

        #region GetSelectDataSql
        private string GetSelectDataSql()
        {
            // Null AddSum and SubtractSum show as 0, and dates use style 120 cut to 19 characters,
            // giving yyyy-mm-dd hh:mi:ss.
            return "select distinct a.ID, a.CustomerID, b.CustomerName, d.HouseName, a.ChargeID, c.ParamValueName ChargeName, isnull(a.AddSum,0) AddSum, a.Balance, isnull(a.SubtractSum,0) SubtractSum , Convert(varchar(19),a.AddDate,120) AddDate, Convert(varchar(19),a.SubtractDate,120) SubtractDate\r\n"
                 + "";
        }
        #endregion

        #region GetFromAndJoinSql
        private string GetFromAndJoinSql()
        {
            // y repeats d on HouseID for the tree filters. z matches when the operator's house is
            // y, an ancestor of y or a descendant of y. The x and z joins can repeat a deposit
            // row, and the distinct in the select collapses those repeats.
            return "from Wygl_Charge_ChargeDeposit a with (nolock) \r\n"
                + "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n"
                + "left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n"
                + "left join CRM_HouseInfo d  with (nolock) on d.ID = a.HouseID\r\n"
                + "left join Wygl_Tenement_Sales x  with (nolock) on x.CustomerID = a.CustomerID\r\n"
                + "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n"
                + "left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
        }
        #endregion

        #region GetWhereSql
        private string GetWhereSql()
        {
            // 1 = 1 lets SetWhereSql append every condition with a leading and.
            return "where 1 = 1 ";
        }
        #endregion

        #region GetOrderSql
        private String GetOrderSql()
        {
            return " order by a.CustomerID, a.ChargeID";
        }
        #endregion

        #region 设置过滤条件
        /// <summary>
        /// 设置过滤条件
        /// </summary>
        /// <param name="BindCondition">查询条件1=1条件。分析该条件，应用该条件。</param>
        public override void SetWhereSql(String BindCondition)
        {
            Hashtable ht = new Hashtable();
            // ht receives the condition values that GetStandardWhereSql hands back, and the keys
            // checked below add custom clauses.
            WhereSql += GetStandardWhereSql(BindCondition, out ht);
            if (ht.ContainsKey("HouseID"))
            {
                // Matches houses whose path of ancestors plus itself contains the given ID, so
                // that house and everything below it match, e.g. HouseID 5 matches the path
                // |1|5|9|. Doubling single quotes keeps the value inside the string literal.
                WhereSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + ht["HouseID"].ToString().Replace("'", "''") + "|%'\r\n";
            }
            
            // This filter is always added, so an empty UserID matches only rows whose OperatorCode
            // is empty.
            WhereSql += " and z.OperatorCode = '" + (UserID ?? string.Empty).Replace("'", "''") + "'\r\n";

            if (ht.ContainsKey("SubtractType"))
            {
                string value = ht["SubtractType"].ToString();
                // An empty SubtractType adds no filter, a non-numeric one makes int.Parse throw,
                // and numbers other than 0, 1 and 2 add nothing.
                if (value.Length > 0)
                {
                    // 0 keeps rows with nothing subtracted, 1 keeps rows with a subtraction and a
                    // balance left, and 2 keeps rows with a subtraction and zero balance.
                    switch (int.Parse(value))
                    {
                        case 0:
                            WhereSql += " and isnull(a.SubtractSum,0) = 0\r\n";
                            break;
                        case 1:
                            WhereSql += " and a.Balance > 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                        case 2:
                            WhereSql += " and a.Balance = 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                    }
                }
            }

            // The extended clause is registered with the base class so the next query uses it.
            this.DefineWhereSql(WhereSql);
        }
        #endregion
    }
}
