/*
 * Reads prepaid balances from Wygl_Charge_PrePayment for the customer and operator given at
 * construction. Each query joins a prepayment to its house and to the operator-house rows whose
 * ancestor paths overlap that house, then keeps only rows for the stored operator. The scalar
 * methods build a where clause from optional filters and hand it to QueryBalance, which removes
 * duplicates and sums. The two DataTable methods list or group balances directly. A database
 * return code below zero is raised as an exception.
 */
using System;
using System.Data;

using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    public class SquareTypeIDEntity
    {
        private string _squareTypeID;
        private decimal _balance;
        public string SquareTypeID
        {
            get { return this._squareTypeID; }
            set { this._squareTypeID = value; }
        }
        public decimal Balance
        {
            get { return this._balance; }
            set { this._balance = value; }
        }
    }

    /// <summary>
    /// 预收款余额
    /// </summary>
    public class PrePaymentForPayment
    {
        /// <summary>
        /// y is the prepayment's house. A z row matches when its ancestor path contains y's ID, or
        /// when y's own path (ancestors plus its ID) contains z's house. For house 9 with path
        /// |1|5|, operator rows for house 1, 5 or 9 match. One prepayment can match several z rows,
        /// which is why the queries select distinct rows.
        /// </summary>
        private const string OperatorHouseJoinSql =
            "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
            "left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%'" +
            " or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n";

        private string CustomerID = string.Empty;
        private string UserID = string.Empty;

        /// <summary>
        /// Being private, it forces callers to supply both IDs.
        /// </summary>
        private PrePaymentForPayment()
        {
        }

        public PrePaymentForPayment(string CustomerID, string UserID)
        {
            this.CustomerID = CustomerID;
            this.UserID = UserID;
        }

        /// <summary>
        /// Passes empty IsPublic and ExceptHouseID, so those two filters are left out.
        /// </summary>
        public decimal GetBalance(string HouseID, string ChargeItemID)
        {
            return GetBalance(HouseID, ChargeItemID, string.Empty, string.Empty);
        }

        /// <summary>
        /// 开发商预收款余额
        /// </summary>
        public decimal GetBalanceDevelopers(string HouseID, string ChargeItemID)
        {
            // There is no customer filter here. HouseID goes into an in list, so it may hold
            // several comma-separated IDs, and only developer-flagged prepayments count.
            string sWhere = "where z.OperatorCode = '" + UserID + "'";
            if (HouseID.Length > 0)
            {
                sWhere += " and a.HouseID in ( " + HouseID + ")";
            }
            if (ChargeItemID.Length > 0)
            {
                sWhere += " and a.ChargeItemID = " + ChargeItemID;
            }
            sWhere += " and isnull(IsDevelopers,0)=1 and isnull(a.Balance,0)>0 ";

            return QueryBalance(sWhere);
        }

        public decimal GetBalance(string HouseID, string ChargeItemID, string IsPublic, string ExceptHouseID)
        {
            // An empty filter string skips its condition, and a null one fails at the Length
            // check. A null IsDevelopers counts as 0, and only positive balances are summed.
            string sWhere = "where z.OperatorCode = '" + UserID + "' and a.CustomerID = " + CustomerID;
            if (HouseID.Length > 0)
            {
                sWhere += " and a.HouseID = " + HouseID;
            }
            if (ChargeItemID.Length > 0)
            {
                sWhere += " and a.ChargeItemID = " + ChargeItemID;
            }
            if (IsPublic.Length > 0)
            {
                sWhere += " and a.IsPublic = " + IsPublic;
            }
            if (ExceptHouseID.Length > 0)
            {
                sWhere += " and a.HouseID <> " + ExceptHouseID;
            }
            sWhere += "  and isnull(IsDevelopers,0)=0 and isnull(a.Balance,0)>0 ";

            return QueryBalance(sWhere);
        }

        private decimal QueryBalance(string sWhere)
        {
            decimal Balance = 0;

            string SqlString = "";
            // The inner distinct on ID and Balance stops a prepayment that matches several
            // operator-house rows from being summed twice. isnull turns an empty match into 0.
            SqlString += "select isnull(sum(a.Balance),0) Balance from (select distinct a.ID, a.Balance\r\n";
            SqlString += "from Wygl_Charge_PrePayment a with (nolock) \r\n";
            SqlString += OperatorHouseJoinSql;
            SqlString += sWhere + "\r\n) a";

            DataTable dtData = new DataTable();
            ReturnCode rc = DataSource.Query(SqlString, null, dtData);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dtData.Rows.Count > 0)
            {
                Balance = decimal.Parse(dtData.Rows[0][0].ToString());
            }
            return Balance;
        }

        /// <summary>
        /// 按房间列出预收款余额
        /// </summary>
        public DataTable GetBalanceWithHouse()
        {
            string sWhere = "where z.OperatorCode = '" + UserID + "' and a.CustomerID = " + CustomerID;

            string SqlString = "";
            // A prepayment with no charge item gets a fixed fallback name through isnull.
            SqlString += "select distinct a.ID, a.HouseID, y.ResID, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, a.Balance, a.IsPublic\r\n";
            SqlString += "from Wygl_Charge_PrePayment a with (nolock) \r\n";
            SqlString += "left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID\r\n";
            SqlString += OperatorHouseJoinSql;
            SqlString += sWhere + "\r\n";
            SqlString += "order by a.HouseID, a.ChargeItemID";

            DataTable dtData = new DataTable();
            ReturnCode rc = DataSource.Query(SqlString, null, dtData);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dtData;
        }

        /// <summary>
        /// 按收费项目汇总预收款余额
        /// </summary>
        public DataTable GetBalanceNoHouse()
        {
            string sWhere = "where z.OperatorCode = '" + UserID + "' and a.CustomerID = " + CustomerID;

            string SqlString = "";
            // Sums the prepayments per charge item after removing duplicates. Unlike the scalar
            // methods, no positive-balance filter applies here.
            SqlString += "select a.ChargeItemID, a.ChargeItemName, isnull(sum(a.Balance),0) Balance from (\r\n";
            SqlString += "select distinct a.ID, a.HouseID, y.ResID, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, a.Balance\r\n";
            SqlString += "from Wygl_Charge_PrePayment a with (nolock) \r\n";
            SqlString += "left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID\r\n";
            SqlString += OperatorHouseJoinSql;
            SqlString += sWhere + "\r\n) a\r\n";
            SqlString += "group by a.ChargeItemID, a.ChargeItemName";

            DataTable dtData = new DataTable();
            ReturnCode rc = DataSource.Query(SqlString, null, dtData);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dtData;
        }
    }
}
