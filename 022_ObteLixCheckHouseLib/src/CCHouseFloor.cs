/*
 * Reads floor-plan file records for houses by joining house, room, room-detail and file tables
 * through the inherited DataSource, and maps the rows into HouseFloor objects. LoadHouseFloor
 * returns one record for a single house id. LoadProject returns a record for each room whose house
 * has a plan detail row and whose ancestor path contains the project id. Both methods build SQL
 * text and read the first table of the filled DataSet.
 */
namespace ObteLix.CheckHouseLib
{
    using COSystemLib;
    using System.Collections.Generic;
    using System.Data;

    public class CCHouseFloor : CBase
    {
        public HouseFloor LoadHouseFloor(long ID)
        {
            // This object is returned even when no row matches, so callers get an instance with a
            // null url and a zero fileSize rather than null.
            HouseFloor floor = new HouseFloor();
            string selectCommandText = "select c.houseId,a.AncestorID,e.url,d.PattenGraph,e.FileId,e.FileSize from  crm_houseinfo a ";
            selectCommandText = selectCommandText + " inner join CRM_RoomInfo c on (c.houseid=a.id) ";
            selectCommandText = selectCommandText + " left join CRM_RoomDetail d on d.ID = c.RoomDetailID ";
            // PattenGraph is converted to varchar(50) so it can be compared with FileID. Because
            // these are left joins, a room with no detail or file still yields a row, with DBNull
            // in url and FileSize.
            selectCommandText = selectCommandText + " left join System_File e on convert(varchar(50),d.PattenGraph) = e.FileID ";
            selectCommandText = selectCommandText + " where a.id=" + ID;
            DataSet dataSet = new DataSet();
            DataSource.Query(selectCommandText, dataSet);
            DataTable table = dataSet.Tables[0];
            if (table.Rows.Count > 0)
            {
                // Only the first row is read. A house with several rooms gives the plan of
                // whichever room the database returns first, and houseId stays 0 here.
                DataRow row = table.Rows[0];
                floor.url = row["url"].ToString();
                // DBNull.ToString() gives an empty string, which int.Parse rejects, so a missing
                // file ends up with size 0.
                try
                {
                    floor.fileSize = int.Parse(row["FileSize"].ToString());
                }
                catch
                {
                    floor.fileSize = 0;
                }
            }
            return floor;
        }

        public List<HouseFloor> LoadProject(long doUserId, long projectId)
        {
            List<HouseFloor> list = new List<HouseFloor>();
            // AncestorID is matched as a pipe-delimited path: for projectId 12 the pattern is
            // '%|12|%', which matches "|3|12|40|" but not "|3|120|". distinct collapses rows
            // repeated by several plan detail rows for the same house, and rows without a file URL
            // are dropped.
            string selectCommandText = string.Format("select distinct c.houseId,a.AncestorID,e.url,d.PattenGraph,e.FileId,e.FileSize\r\nfrom CheckHouse_CheckPlanDetail z\r\ninner join crm_houseinfo a on (z.HouseID=a.ID)\r\ninner join CRM_RoomInfo c on (c.houseid=a.id)\r\nleft join CRM_RoomDetail d on d.ID = c.RoomDetailID \r\nleft join System_File e on convert(varchar(50),d.PattenGraph) = e.FileID \r\nwhere e.URL is not null and a.AncestorID like '%|{0}|%' ", projectId.ToString());
            DataSet dataSet = new DataSet();
            DataSource.Query(selectCommandText, dataSet);
            DataTable table = dataSet.Tables[0];
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // houseId is filled from the row here. FileSize has no fallback, so a value
                    // that does not parse throws out of the whole call.
                    list.Add(new HouseFloor { houseId = long.Parse(row["houseId"].ToString()), url = row["url"].ToString(), fileSize = int.Parse(row["FileSize"].ToString()) });
                }
            }
            return list;
        }
    }
}
