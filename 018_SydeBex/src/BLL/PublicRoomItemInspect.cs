/*
 * Wraps the public-room inspection procedures. They give an overview and a plan list per house and
 * user, tasks per room, check items per plan and equipment, the detail of one item, and saves for
 * one or many item results. The read methods hand back the raw DataTable from the procedure,
 * leaving column mapping to the caller, while the save methods return the procedure's ReturnCode.
 */
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using SydeBex.Entity;
using SydeBex.Dao;

namespace SydeBex.BLL
{
    /// <summary>
    /// 业务处理层
    /// </summary>
    public class PublicRoomItemInspect
    {
        /// <summary>
        /// 获取公示房间巡检
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomGetCheckOverview(RequestPublicRoomCheck o)
        {
            ParameterList ps = new ParameterList();

            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);

            DataTable dt = new DataTable();
            // The ReturnCode is not used; the table is returned as filled, which may be empty.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomGetCheckOverview", ps, dt);
            return dt;
        }

        /// <summary>
        /// 获取公示房间巡检
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomGetCheckPlanList(RequestPublicRoomCheck o)
        {
            ParameterList ps = new ParameterList();

            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            // PlanStatus and CycleTypeID go to the procedure as BigInt filters, alongside the
            // house and user IDs.
            ps.addParameter("@PlanStatus", SqlDbType.BigInt, 8, o.PlanStatus);
            ps.addParameter("@CycleTypeID", SqlDbType.BigInt, 8, o.CycleTypeID);


            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomGetCheckPlanList", ps, dt);
            return dt;
        }

        /// <summary>
        /// 获取具体公示房间
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomGetCheckTaskList(RequestPublicRoomTask o)
        {
            ParameterList ps = new ParameterList();

            ps.addParameter("@RoomID", SqlDbType.BigInt, 8, o.RoomID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            // Tasks are selected by room rather than by house, with TaskStatus as an extra filter.
            ps.addParameter("@TaskStatus", SqlDbType.BigInt, 8, o.TaskStatus);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomGetCheckTaskList", ps, dt);
            return dt;
        }

        /// <summary>
        /// 获取公示房间巡检
        /// </summary>
        /// <returns></returns>
        public DataTable PublicRoomGetCheckItemList(RequestPublicRoomItem o)
        {
            ParameterList ps = new ParameterList();

            // Items are looked up by the pair of plan and equipment IDs.
            ps.addParameter("@PlanID", SqlDbType.BigInt, 8, o.PlanID);
            ps.addParameter("@EquipID", SqlDbType.BigInt, 8, o.EquipID);


            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomGetCheckItemList", ps, dt);
            return dt;
        }



        public ReturnCode PublicRoomSaveCheckItem(RequestPublicRoomItemSave o)
        {
            ParameterList ps = new ParameterList();

            ps.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            ps.addParameter("@ItemResult", SqlDbType.Int, 4, o.ItemResult);
            ps.addParameter("@ItemRemark", SqlDbType.VarChar, 500, o.ItemRemark);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);

            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomSaveCheckItem", ps, dt);

            // Codes above -9010 count as success and rc is returned unchanged.
            if (!(rc.Code > -9010))
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }

            return rc;
        }
        

        public DataTable PublicRoomGetCheckItemDetail(long ID)
        {
            ParameterList ps = new ParameterList();

            // Selects one check-item record by its ID; the procedure's return code is not checked.
            ps.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomGetCheckItemDetail", ps, dt);

            return dt;
        }

        public ReturnCode PublicRoomSaveCheckItemAll(RequestPublicRoomItemSaveAll o)
        {
            ParameterList ps = new ParameterList();

            // All IDs travel together as one VarChar string of at most 2000 characters, so a large
            // selection must fit within that length.
            ps.addParameter("@IDs", SqlDbType.VarChar, 2000, o.IDs);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);

            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_PublicRoomSaveCheckItemAll", ps, dt);

            if (!(rc.Code > -9010))
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }

            return rc;
        }
    }
}
