using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The charge items the roles of a user may handle (System_RoleChargeItem, System_RoleUser).</summary>
    public class SystemRoleChargeItem
    {
        /// <summary>
        /// The bill types (Wygl_Charge_ChargeItem.BillTypes) of the charge items the user's roles may
        /// handle, as a list of quoted values for an IN (...) clause; a user whose roles hold no charge
        /// items is not restricted. No bill type gives '' (the list matches nothing).
        /// </summary>
        public string GetBillTypeRole2(long UserID)
        {
            string sql = "select BillTypes from Wygl_Charge_ChargeItem with (nolock) where isnull(BillTypes,'')<>''"
                       + " and (not exists(select 1 from System_RoleChargeItem with (nolock) where RoleID in (select RoleID from System_RoleUser with (nolock) where UserID = @UserID))"
                       + " or ID in (select ChargeItemID from System_RoleChargeItem with (nolock) where RoleID in (select RoleID from System_RoleUser with (nolock) where UserID = @UserID)))";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            List<string> billTypes = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                foreach (string billType in PublicFuction.CNullToStr(dr["BillTypes"]).Split(','))
                {
                    string value = "'" + billType.Trim().Replace("'", "''") + "'";
                    if (billType.Trim() != "" && !billTypes.Contains(value))
                    {
                        billTypes.Add(value);
                    }
                }
            }
            return billTypes.Count > 0 ? string.Join(",", billTypes) : "''";
        }
    }
}
