/*
 * Records which customer holds each house through Wygl_Tenement_Sales rows, where TenementStatus 1
 * marks an active sale. Add builds an insert from a key/value table inside one transaction. That
 * transaction first deactivates the house's active sales, and Add returns the new identity.
 * GetHouseList reads a customer's active houses.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.Tenement
{
    public class Sales
    {
        public Sales()
        {
        }
        public ReturnCode Add(Hashtable ht, out Hashtable outht)
        {
            outht = new Hashtable();
            ReturnCode OpReturn = new ReturnCode();

            StringBuilder fldName = new StringBuilder();
            StringBuilder fldValue = new StringBuilder();
            StringBuilder strSql = new StringBuilder();

            // ht must contain HouseID and CustomerID, since a missing key makes ToString throw.
            // Both keys are also inserted as columns. A non-numeric value fails the bigint
            // conversion, which aborts the batch.
            strSql.Append("Set XACT_ABORT On \nBegin Transaction \nDeclare @HouseID bigint,@CustomerID bigint \nSelect @HouseID='" + ht["HouseID"].ToString().Replace("'", "''") + "',@CustomerID='" + ht["CustomerID"].ToString().Replace("'", "''") + "' \n");
            // If this customer already has an active sale for the house, the Begin...End block is
            // skipped: nothing is inserted and outht stays empty. Otherwise the house's active
            // sales are set to 0 with CancelDate before the insert.
            strSql.Append("IF Not Exists(Select ID From Wygl_Tenement_Sales Where HouseID=@HouseID And CustomerID=@CustomerID And TenementStatus=1) \nBegin \nUpdate Wygl_Tenement_Sales Set TenementStatus=0,CancelDate=GetDate() Where HouseID=@HouseID And  TenementStatus=1 \nInsert Into Wygl_Tenement_Sales\n(");

            // Names and values are appended in the same pass, so their order matches even though
            // Hashtable order is unspecified. Empty values become NULL, and the rest are sent as
            // quoted strings.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                fldName.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumerator.Key.ToString()) + "],");
                if (!enumerator.Value.ToString().Equals(""))
                    fldValue.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                else
                    fldValue.Append("NULL,");
            }

            if (!fldName.ToString().Equals(""))
            {
                // Both lists drop their trailing comma.
                strSql.Append(fldName.ToString().Substring(0, fldName.ToString().Length - 1) + "\n)Values(\n" + fldValue.ToString().Substring(0, fldValue.ToString().Length - 1) + ")\n");
            }

            strSql.Append("Select SCOPE_IDENTITY() \nEnd \nCommit Transaction");

            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            // SCOPE_IDENTITY returns only on the insert path, so outht["ID"] is set only when a
            // row was inserted.
            if (dt.Rows.Count > 0)
            {
                outht.Add("ID", dt.Rows[0][0]);
            }
            // Failure is returned rather than thrown, so callers must check the ReturnCode.
            return CheckReturn;
        }

        /// <summary>
        /// 查询客户关联的房屋列表
        /// </summary>
        public DataTable GetHouseList(Int64 customerId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select b.CustomerName,c.HouseName,a.* ");
            strSql.AppendLine("from Wygl_Tenement_Sales a");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo b on a.CustomerID=b.ID");
            strSql.AppendLine("     left join CRM_HouseInfo c on a.HouseID=c.ID");
            strSql.AppendLine("where TenementStatus=1 and a.customerId=" + customerId);
            strSql.AppendLine("");
            DataTable dt = new DataTable();
            // The ReturnCode from Query is discarded, and callers get only the table.
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }
    }
}
