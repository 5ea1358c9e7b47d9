/*
 * Data access for empty-house entry inspection plans through stored procedures. GetIDList finds
 * the plan IDs for a house, date and user. GetByIDs loads those plans and gives each one its check
 * items from a second result table. Save first normalizes the two operation times, then serializes
 * the plan to XML and passes it with the operating user to the save procedure.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Linq;
using SydeBex.Entity;
using SydeBex.Entity.Tenement;
using System.Security.Cryptography;
using System.Data;
using COSystemLib.Base;

namespace SydeBex.BLL.Tenement
{
    public class EmptyHousePlan
    {
        /// <summary>
        /// 获取相关的空房进场计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetIDList(EmptyHousePlanE_PlanDate o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            pList.addParameter("@PlanDate", SqlDbType.DateTime, 8, o.PlanDate);
            pList.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetIDList_PDA", pList, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        /// <summary>
        /// 根据ID查询进场计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EmptyHousePlanE> GetByIDs(SydeBex.EntityCondition.GetByIDsE o)
        {
            ParameterList pList = new ParameterList();
            // IDs is a single text value, so all requested plan IDs travel in one string.
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetByIDs_PDA", pList, ds);

            List<EmptyHousePlanE> lst = ConvertHelper<EmptyHousePlanE>.FillModel(ds.Tables[0]);
            foreach(EmptyHousePlanE item in lst)
            {
                // Table 1 holds the check items for every requested plan, and each plan keeps only
                // the rows whose EmptyHouseInspectPlanID equals its ID.
                DataRow[] drs = ds.Tables[1].Select("EmptyHouseInspectPlanID=" + item.ID);
                item.ItemList = ConvertHelper<EmptyHouseCheckItemE>.FillModel(drs);
            }
            return lst;
        }
        /// <summary>
        /// 保存进场计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Save(EmptyHousePlanE_Save o)
        {
            ReturnCode rc = new ReturnCode() { Code = 1 };
            // Both times are clamped before serialization so that the XML carries no year before
            // 1900.
            o.OpEndTime = ConvertSqlDateTime(o.OpEndTime);
            o.OpStartTime = ConvertSqlDateTime(o.OpStartTime);
            string xml = COSystemLib.Base.XmlHelper<EmptyHousePlanE_Save>.EntityToXml(o);
            ParameterList pList = new ParameterList();
            pList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            pList.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_Save_PDA", pList);
            return rc;
        }
        /// <summary>
        /// Any year before 1900 becomes the start of 1900; e.g. DateTime.MinValue, year 1, is
        /// replaced, while any time in 1900 or later passes through unchanged.
        /// </summary>
        public DateTime ConvertSqlDateTime(DateTime dt)
        {
            //pda可能会传int的最小值。导致数据库函数报错
            if (dt.Year < 1900)
            {
                return DateTime.Parse("1900-01-01");
            }
            else
            {
                return dt;
            }
        }

    }
}
