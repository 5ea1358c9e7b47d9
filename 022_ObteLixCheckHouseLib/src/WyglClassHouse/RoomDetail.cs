using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.House
{
    /// <summary>The floor plans (CRM_RoomDetail) and the rooms (CRM_RoomInfo) built on them.</summary>
    public class RoomDetail
    {
        /// <summary>
        /// The rooms of a floor plan that are the given house or organisation itself or lie under
        /// it (its ID in their AncestorID path).
        /// </summary>
        public DataTable GetRelatedAndSelfRoom(long roomDetailID, long orgID)
        {
            string sql = "select HouseID from CRM_RoomInfo with(nolock) where RoomDetailID = @RoomDetailID"
                       + " and HouseID in (select ID from CRM_HouseInfo with(nolock) where AncestorID like '%|' + @OrgID + '|%' or ID = @OrgIDValue)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RoomDetailID", SqlDbType.BigInt, 0, roomDetailID);
            pl.addParameter("@OrgID", SqlDbType.VarChar, 20, orgID.ToString());
            pl.addParameter("@OrgIDValue", SqlDbType.BigInt, 0, orgID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
    }
}
