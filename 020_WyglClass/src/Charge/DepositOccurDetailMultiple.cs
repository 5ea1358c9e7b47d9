/*
 * Builds a paged query over deposit detail rows that are not canceled. Each row is shown with its
 * customer, house, charge item, square type, subject, balances and operator. The constructor hands
 * the base PaginationQuery fixed select, join, where and order fragments. SetWhereSql then appends
 * filters parsed from the bind condition: house subtree, operator access and date range. It passes
 * the combined where clause back to the base class for the paging engine to run.
 */
using COSystemLib;
using System;
using System.Collections;

namespace WyglClass.Charge
{
    public class DepositOccurDetailMultiple : PaginationQuery
    {
        private string UserID = string.Empty;

        /// <summary>
        /// Ties the buffer key to the session, so each session keeps its own cached key set, and
        /// registers every SQL fragment before any filtering is added.
        /// </summary>
        public DepositOccurDetailMultiple(string SessionID, string UserID)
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
            return "select distinct a.ID, a.CustomerID, a.ChargeID, b.CustomerName, f.HouseName, d.ParamValueName ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName, a.MainID\r\n";
        }

        private string GetFromAndJoinSql()
        {
            // Aliases y and z exist only for filtering. z links the row's house to the operator's
            // assigned houses when either house's ancestor path contains the other, so access to a
            // parent grants its descendants. The row's own ID is appended to the path with a
            // trailing '|'.
            return "from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID\r\nleft join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350004' and d.ParamValue = a.ChargeID\r\nleft join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode\r\nleft join CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID\r\nleft join System_Users g  with (nolock) on g.UserID = a.UserID\r\nleft join Wygl_Tenement_Sales x  with (nolock) on x.CustomerID = a.CustomerID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\nleft join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";
        }

        private string GetWhereSql()
        {
            return "where 1 = 1 and isnull(a.IsCanceled, 0) <> 1";
        }

        private string GetOrderSql()
        {
            return " order by a.CustomerID, a.ChargeID";
        }

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable hashtable = new Hashtable();
            this.WhereSql += GetStandardWhereSql(BindCondition, out hashtable);
            if (hashtable.ContainsKey("HouseID"))
            {
                long houseID;
                // HouseID must parse as a long after trimming, otherwise an ArgumentException is
                // thrown. A value of " 15 " becomes a match on '%|15|%' against the house's
                // ancestor path plus its own ID, which keeps house 15 and every house beneath it.
                if (!long.TryParse(hashtable["HouseID"].ToString().Trim(), out houseID))
                {
                    throw new ArgumentException("HouseID");
                }
                this.WhereSql = this.WhereSql + " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + houseID.ToString() + "|%'\r\n";
            }

            // Limits results to houses linked through z to the operator whose ID was given to the
            // constructor.
            this.WhereSql = this.WhereSql + " and z.OperatorCode = " + this.UserID + "\r\n";
            string beginDate;
            // A date filter is added only when the raw value is exactly 10 characters and parses.
            // The value is re-emitted as yyyy-MM-dd so that a string comparison against style 120
            // (yyyy-mm-dd) orders correctly, with both bounds inclusive by day.
            if (hashtable.ContainsKey("BeginDate") && hashtable["BeginDate"].ToString().Length == 10 && TryGetDateText(hashtable["BeginDate"], out beginDate))
            {
                this.WhereSql = this.WhereSql + " and Convert(varchar(10),a.OperatorDate,120) >= '" + beginDate + "'\r\n";
            }

            string endDate;
            if (hashtable.ContainsKey("EndDate") && hashtable["EndDate"].ToString().Length == 10 && TryGetDateText(hashtable["EndDate"], out endDate))
            {
                this.WhereSql = this.WhereSql + " and Convert(varchar(10),a.OperatorDate,120) <= '" + endDate + "'\r\n";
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
    }
}
