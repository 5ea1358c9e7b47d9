using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The projects (precincts: Wygl_Res_Precinct with their CRM_HouseInfo node) and the users' rights on them (CRM_OperatorHouse).</summary>
    public class SystemProject
    {
        /// <summary>Every project, with its house name, order and department, in house order.</summary>
        public DataTable Query()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select a.*,b.HouseName,b.OrderStr,b.DepartmentID from Wygl_Res_Precinct a with(nolock) inner join CRM_HouseInfo b with(nolock) on a.HouseID=b.ID order by b.OrderStr", null, dt);
            return dt;
        }

        /// <summary>The projects the current user holds a right on (HouseID, UserID).</summary>
        public DataTable QueryProjectRight()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 50, SystemUsers.UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query("select HouseID,OperatorCode as UserID from CRM_OperatorHouse with(nolock) where OperatorCode=@UserID", pl, dt);
            return dt;
        }
    }
}
