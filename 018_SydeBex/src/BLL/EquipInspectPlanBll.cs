/*
 * Reads and updates equipment inspection plan rows through stored procedures. The two query
 * methods pass a condition string built by the caller (GetList also passes paging and ordering)
 * and map the returned table rows onto entity lists. Save sends each plan through the private
 * Update one at a time and stops at the first result whose code is not 100.
 */
using SydeBex.Entity;
using System;
using System.Collections.Generic;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    public class EquipInspectPlanBll
    {
        /// <summary>
        /// 查询ID列表
        /// </summary>
        public List<IDEntity> GetIDList(GetListByQueryE o)
        {

            DataTable dt = new DataTable();
            ParameterList Paras = new ParameterList();

            // Size -1 declares an unbounded NVarChar, so long condition strings are passed whole.
            // rc is not consulted, and the list is built from whatever rows dt holds.
            Paras.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetIDList_PDA", Paras, dt);


            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        
         public List<EquipInspectPlanE> GetList(GetListByQueryE o)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            Paras.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            Paras.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            Paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectPlan_GetByQuery", Paras, dt);

            return ConvertHelper<EquipInspectPlanE>.FillModel(dt);
        }
         /// <summary>
         /// 保存 
         /// </summary>
         /// <returns></returns>
         public ReturnCode Save(List<EquipInspectPlanE> list)
         {
             ReturnCode rc=new ReturnCode();
             // An empty list skips the loop and returns the newly constructed ReturnCode.
             // Otherwise the code of the last item attempted is returned, and nothing here undoes
             // items already sent before a failure.
             foreach (var o in list)
             {
                 rc = Update(o); 
                 if(rc.Code != 100)
                 {
                     break;
                 }
             }
             return rc;
         }
 		 private ReturnCode Update(EquipInspectPlanE e)
         {
             ParameterList Paras = new ParameterList();
             Paras.addParameter("@Seconds", SqlDbType.Int, 4, e.Seconds);
             Paras.addParameter("@OpUserID", SqlDbType.Int, 8, e.OpUserID);
             Paras.addParameter("@OpStartTime", SqlDbType.DateTime, 8, e.OpStartTime);
             Paras.addParameter("@OpEndTime", SqlDbType.DateTime, 8, e.OpEndTime);
             Paras.addParameter("@EquipStatus", SqlDbType.Int, 8, e.EquipStatus);

             Paras.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);

             ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectPlan_Save", Paras);

             return rc;
         }
    }
}
