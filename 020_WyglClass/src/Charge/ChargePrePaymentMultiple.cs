/*
 * Defines the SQL fragments for a paged list of prepayment balances per customer and charge item,
 * and passes them to the PaginationQuery base in the constructor. Rows reach houses through the
 * customer's sales records and are limited to houses the current operator covers, with an optional
 * house-subtree filter added when conditions are bound.
 */
using System;
using System.Linq;
using COSystemLib;
using System.Collections;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款列表
    /// </summary>
    public class ChargePrePaymentMultiple : PaginationQuery
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        private string UserID = string.Empty;

        public ChargePrePaymentMultiple(string SessionID, string UserID)
        {
            this.UserID = UserID;
            // The buffer key includes the session ID, so each session keeps its own cached
            // results.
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
                "select distinct a.ID, a.CustomerID, a.ChargeItemID\r\n";
        }

        /// <summary>
        /// 获取目标数据的前缀
        /// </summary>
        /// <returns>目标数据的前缀</returns>
        private string GetSelectDataSql()
        {
            return
                "select distinct a.ID, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeItemName, a.AddSum, a.Balance, a.SubtractSum\r\n";
        }

        /// <summary>
        /// 获取 From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分
        /// </summary>
        /// <returns>From Table inner join Table2 in Table3.Field1 = Table2.Field2 器自定义代码部分</returns>
        private string GetFromAndJoinSql()
        {
            // x links a customer to its houses through sales records. A customer with several
            // houses can therefore yield several joined rows, which the distinct select collapses.
            return
                "from Wygl_Charge_PrePayment a  with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b   with (nolock) on b.ID = a.CustomerID\r\nleft join Wygl_Charge_ChargeItem c  with (nolock)  on c.ID = a.ChargeItemID\r\nleft join Wygl_Tenement_Sales x  with (nolock)  on x.CustomerID = a.CustomerID\r\nleft join CRM_HouseInfo y   with (nolock) on y.ID = x.HouseID\r\nleft join CRM_OperatorHouse z   with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
        }

        /// <summary>
        /// 获取查询条件子句
        /// </summary>
        /// <returns>查询条件子句</returns>
        private string GetWhereSql()
        {
            // The always-true condition lets every appended filter begin with " and".
            return "where 1 = 1 ";
        }

        /// <summary>
        /// 获取排序方式子句
        /// </summary>
        /// <returns>排序方式子句</returns>
        private string GetOrderSql()
        {
            return "order by a.CustomerID, a.ChargeItemID";
        }

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable KeyvaluePair = new Hashtable();
            // Appends to the current WhereSql, so the standard filters follow the constructor's
            // "where 1 = 1".
            this.WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out KeyvaluePair);
            if (KeyvaluePair.ContainsKey("HouseID"))
            {
                // Paths are pipe-delimited. A house with AncestorID '|1|5|' and ID 12 gives
                // '|1|5|12|', which matches HouseID 5, so the chosen house and every house below
                // it are kept.
                this.WhereSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + EscapeSql(KeyvaluePair["HouseID"].ToString()) + "|%'";
            }
            // Added on every call, so only customers having a house within the operator's coverage
            // are listed.
            this.WhereSql += " and z.OperatorCode = '" + EscapeSql(UserID) + "'\r\n";

            DefineWhereSql(this.WhereSql);
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for use inside a quoted literal (a'b becomes a''b); null
            // becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
