/*
 * Reads a user's special-role values through COSystemLib.Ado.SystemRoles and always returns a
 * non-empty list. When the lookup yields no rows, a single entry with TypeValue "0" is returned
 * instead. GetDzBillInfoRole runs the same lookup with the type fixed to "74".
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using SydeBex.Entity;

namespace SydeBex.BLL.SystemBase
{
    public class SystemRoleRight
    {
        public List<SpecialRoleRightE> GetSystemSpecialRole(long UserID, string SpecialRoleTypeID)
        {
            List<SpecialRoleRightE> list = new List<SpecialRoleRightE>();
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Ado.SystemRoles ado = new COSystemLib.Ado.SystemRoles();
            dt = ado.GetSpecialRoleTypeValue(SpecialRoleTypeID, UserID.ToString());
            // Both null and an empty table take the fallback branch, so callers can always read
            // the first element.
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ConvertHelper<SpecialRoleRightE>.FillModel(dt);
            }
            else
            {
                // The fallback entry echoes the requested type ID, so callers can still tell which
                // type the "0" refers to.
                SpecialRoleRightE o = new SpecialRoleRightE();
                o.TypeID = SpecialRoleTypeID;
                o.TypeValue = "0";
                list.Add(o);
            }
            return list;
        }

        /// <summary>
        /// 自动生成账单管理权限
        /// </summary>
        /// <returns></returns>
        public List<SpecialRoleRightE> GetDzBillInfoRole(long UserID)
        {
            List<SpecialRoleRightE> list = new List<SpecialRoleRightE>();
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Ado.SystemRoles ado = new COSystemLib.Ado.SystemRoles();
            dt = ado.GetSpecialRoleTypeValue("74", UserID.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ConvertHelper<SpecialRoleRightE>.FillModel(dt);
            }
            else
            {
                // Unlike GetSystemSpecialRole, this fallback entry leaves TypeID unset and fills
                // only TypeValue.
                SpecialRoleRightE o = new SpecialRoleRightE();
                o.TypeValue = "0";
                list.Add(o);
            }
            return list;
        }
    }
}
