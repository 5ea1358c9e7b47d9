/*
 * Stores and retrieves check-item inspection records and fetches the inspection plan for a house.
 * The public Save unpacks the entity into the private Save, which runs the save procedure and
 * copies its @ErrMsg text into the result when the error code is low enough. GetRespData pages
 * through the record query and wraps the rows in a ResponseData. GetInspectPlan hands its
 * ReturnCode back through an out parameter.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using AdministrationLib.BaseClass;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    public class EquipItemInspect
    {
        /// <summary>
        /// 保存检查项巡检记录 
        /// </summary>
        /// <returns></returns>
        public ResponseData Save(EquipItemInspectE o)
        {
            // The response is always created with the success pair, and the procedure's ReturnCode
            // is added as a record, so callers must inspect that record's Code to learn whether
            // the save worked.
            ResponseData rd = new ResponseData("0000", "处理成功");
            ReturnCode rc = Save(o.ID, o.EquipID, o.HouseID, o.CheckItemID, o.ItemResult, o.ItemRemark, o.OpUserID, o.OpDate);

            rd.Record.Add(rc);
            return rd;
        }

        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData rd = new ResponseData("0000", "处理成功");
            // GetByQuery also reports the total row count through totalCount, which is passed
            // straight out to the caller along with the page of records.
            DataTable dt =  GetByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            List<EquipCheckItemE> list = ConvertHelper<EquipCheckItemE>.FillModel(dt);
            foreach (var l in list)
            {
                rd.Record.Add(l);
            }

            return rd;
        }

        /// <summary>
        /// 获取
        /// </summary>
        public List<InspectPlanE> GetInspectPlan(InspectPlanCE ce,out  ReturnCode rc)
        {

            ParameterList Paras = new ParameterList();

            Paras.addParameter("@HouseID", SqlDbType.BigInt, 8, ce.HouseID);
            Paras.addParameter("@PlanDate", SqlDbType.DateTime, 8, ce.PlanDate);
            Paras.addParameter("@Condition", SqlDbType.NVarChar, 800, ce.Condition);

            DataTable dt = new DataTable();

            // Unlike the other queries here, this one hands its return code to the caller instead
            // of discarding it.
            rc = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetInspectPlanE", Paras, dt);

            return ConvertHelper<InspectPlanE>.FillModel(dt);
        }

        private ReturnCode Save(long id, long equipID, long houseID, long itemID, short itemResult, string itemRemark, long opUserID, DateTime opDate)
        {
            ParameterList Paras = new ParameterList();
            // @ErrMsg is added first and without a value so that it sits at position 0, where
            // getParameter(0) reads it back after the call.
            Paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            Paras.addParameter("@ID", SqlDbType.BigInt, 8, id);
            Paras.addParameter("@EquipID", SqlDbType.BigInt, 8, equipID);
            Paras.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            Paras.addParameter("@ItemID", SqlDbType.BigInt, 8, itemID);
            Paras.addParameter("@ItemResult", SqlDbType.SmallInt, 4, itemResult);
            Paras.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, itemRemark);
            Paras.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            Paras.addParameter("@OpDate", SqlDbType.DateTime, 8, opDate);


            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_Save", Paras);
            // Only codes of -9010 or lower take the message text. For example, -9012 gets its
            // Summary from @ErrMsg, while -5 keeps whatever Summary RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = Paras.getParameter(0).Value.ToString();
            }
            return rc;
        }


        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList Paras = new ParameterList();
            Paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            Paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            Paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            Paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_GetByQuery", Paras, ds);
            // The procedure must return two result sets: the page of rows first, then a second set
            // whose first cell holds the total count, which is converted with CNullToInt.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
    }
}
