/*
 * Serves equipment data to list screens and handheld clients. It covers paged queries, one
 * equipment record with its related plans and faults, RFID assignment, documents, classes, and the
 * repair, inspection and maintenance records tied to an equipment code. Most methods build a
 * ParameterList, run a stored procedure through DataSource and map the first result table with
 * ConvertHelper; GetListByQuery instead hands the work to WyglClass.Equip.Equip. The GetRespData
 * overloads wrap the paged list in a ResponseData whose Record list holds the rows as objects.
 * Several methods build SQL condition text here, and single quotes in user text are doubled before
 * it is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SydeBex.EntityCondition;
using SydeBex.Entity;
using COSystemLib;
using COSystemLib.Base;

namespace SydeBex.BLL
{
    public class Equip
    {
        public List<EquipE> GetListByQuery(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            // pageIndex comes before pageSize in this call, the reverse of this method's own
            // parameter order; the total count is passed back through the out parameter.
            DataTable dt = new WyglClass.Equip.Equip().SelectEquipByCondition(condition, orderby, pageIndex, pageSize, out totalCount);
            return ConvertHelper<EquipE>.FillModel(dt);
        }

        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData respData = new ResponseData();

            // The response is marked successful before the query runs, and Record is created here
            // because each row is added to it below.
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功";
            respData.Record = new List<object>();

            List<EquipE> list = GetListByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            foreach (EquipE d in list)
            {
                respData.Record.Add(d);
            }

            return respData;
        }

        public ResponseData GetRespData(GetListByQueryE e, out int totalCount)
        {
            // OrderStr from the query entity becomes the orderby argument.
            return GetRespData(e.PageSize, e.PageIndex, e.Condition, e.OrderStr, out totalCount);
        }

        public List<EquipE_QR> GetByID(IDEntity o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 4, o.ID);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetByID_PDA", list, ds);

            List<EquipE_QR> list1 = null;

            // The procedure must return at least three tables: the equipment row, its maintenance
            // plans and its inspection plans. With fewer tables, null is returned rather than an
            // empty list.
            if (ds.Tables.Count >= 3)
            {
                list1 = ConvertHelper<EquipE_QR>.FillModel(ds.Tables[0]);
                // Child lists are attached only to the first equipment row. Tables 3 and 4 (faults
                // and subordinate equipment) are optional and are read only when present; for
                // example, a four-table result fills MaintainFaultList and leaves
                // SubordinateEquipList unset.
                if (list1.Count > 0)
                {
                    list1[0].MaintainList = ConvertHelper<MaintainPlanE_QR>.FillModel(ds.Tables[1]);
                    list1[0].InspectList = ConvertHelper<InspectPlanE_QR>.FillModel(ds.Tables[2]);
                    if (ds.Tables.Count > 3)
                        list1[0].MaintainFaultList = ConvertHelper<MaintainFaultE_QR>.FillModel(ds.Tables[3]);
                    if (ds.Tables.Count > 4)
                        list1[0].SubordinateEquipList = ConvertHelper<SubordinateEquip_QR>.FillModel(ds.Tables[4]);
                }
            }


            return list1;
        }

        /// <summary>
        /// 获取设备设施对象-RFID领用使用
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EquipE_QR> GeRFIDList(ParkingRFIDRequest o)
        {
            // The condition always starts with the InspectType=1 filter, and each later piece
            // begins with " and ", so the pieces join into one string of AND clauses.
            string condition = " and  a.InspectType=1 ";
            // PrecinctID is matched against a.HouseID only when it is positive. IsRelated is
            // filtered only when it is 0 or higher, so a negative value returns both related and
            // unrelated rows; a null IsRelated is compared as 0.
            condition += o.PrecinctID > 0 ? " and a.HouseID=" + o.PrecinctID : "";
            condition += o.IsRelated >= 0 ? " and isnull(a.IsRelated,0)=" + o.IsRelated : "";
            // Single quotes in the keyword are doubled so it stays inside the quoted LIKE pattern,
            // and a null or empty keyword adds no filter. For example, O'Neil becomes O''Neil and
            // matches names or codes that contain O'Neil.
            string keyword = PublicFuction.CNullToStr(o.Keyword).Replace("'", "''");
            condition += keyword.Length > 0 ? " and (a.EquipName like '%" + keyword + "%' or a.EquipID like '%" + keyword + "%'  )" : "";

            //分页长度
            o.PageSize = o.PageSize > 0 ? o.PageSize : 10;

            ParameterList List = new ParameterList();
            List.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            List.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            List.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            // An empty @OrderBy is passed, so row order is left to the procedure.
            List.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetByQuery_PDA", List, ds);

            return ConvertHelper<EquipE_QR>.FillModel(ds.Tables[0]);
        }


        /// <summary>
        /// 设置已领用设备
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode SetRFID(string IDs)
        {
            // A null input is treated as empty. Each comma-separated piece is trimmed and kept
            // only if it parses as a long; the others are dropped, so " 5, x,7" becomes "5,7".
            string safeIDs = string.Join(",", (IDs ?? "").Split(',').Select(s => s.Trim()).Where(s => { long n; return long.TryParse(s, out n); }));
            // Sets IsRelated=1 on each listed equipment row, which is the flag GeRFIDList filters
            // on.
            ReturnCode rc = DataSource.Execute("update Wygl_Equip_Equip set IsRelated=1 where ID in ( "+safeIDs+" )", null);
            return rc;
        }

        /// <summary>
        /// 设备设施文档
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EquipDocumentResponse> EquipGetDocument(EquipDocumentRequest o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetDocument", list, ds);


            return ConvertHelper<EquipDocumentResponse>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 设备设施工程资料明细
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EquipDocumentDetailResponse> EquipGetDocumentDetail(EquipDocumentRequest o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetDocumentDetail", list, ds);


            return ConvertHelper<EquipDocumentDetailResponse>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取设备类别
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipClassResponse> EquipGetEquipClass(GetEquipClassRequest o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ParentID", SqlDbType.BigInt, 8, o.ParentID);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquipClass", list, ds);

            return ConvertHelper<GetEquipClassResponse>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipResponse> EquipGetEquip(GetEquipRequest o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ClassID", SqlDbType.BigInt, 8, o.ClassID);
            list.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            list.addParameter("@EquipName", SqlDbType.VarChar, 20, o.EquipName);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquip", list, ds);

            return ConvertHelper<GetEquipResponse>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取设备工程资料
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipGXResponse> EquipGetEquipGX(GetEquipGXRequest o)
        {
            ParameterList list = new ParameterList();
            // This method and the repair-record lookup pass the equipment code as a typed
            // parameter, not inside condition text.
            list.addParameter("@RealEquipCode", SqlDbType.VarChar, 50, o.RealEquipCode);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquipGX", list, ds);

            return ConvertHelper<GetEquipGXResponse>.FillModel(ds.Tables[0]);
        }


        /// <summary>
        /// 获取设备对应的保修记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipRepairGXResponse> EquipGetEquipRepairGX(GetEquipGXRequest o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@RealEquipCode", SqlDbType.VarChar, 50, o.RealEquipCode);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquipRepairGX", list, ds);

            return ConvertHelper<GetEquipRepairGXResponse>.FillModel(ds.Tables[0]);
        }


        /// <summary>
        /// 获取设备相关巡检记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipInspectGXResponse> EquipGetEquipInspectGX(GetEquipGXRequest o)
        {
            ParameterList list = new ParameterList();
            // The code is wrapped in single quotes inside the where-clause text, with any quote in
            // it doubled. Page 0 with size 9999 asks for up to 9999 rows in a single page, and
            // @UserID is fixed at 1.
            list.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, " and E.RealEquipCode='" + (o.RealEquipCode ?? "").Replace("'", "''") + "'");
            list.addParameter("@PageIndex", SqlDbType.Int, 4, 0);
            list.addParameter("@PageSize", SqlDbType.Int, 4, 9999);
            list.addParameter("@UserID", SqlDbType.BigInt, 8, 1);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquipInspectGX", list, ds);

            return ConvertHelper<GetEquipInspectGXResponse>.FillModel(ds.Tables[0]);
        }


        /// <summary>
        /// 获取设备相关保养记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetEquipMaintainGXResponse> EquipGetEquipMaintainGX(GetEquipGXRequest o)
        {
            ParameterList list = new ParameterList();
            // This follows the inspection query, but the table alias is B, the parameter is
            // @Condition, and an empty @OrderBy is also sent.
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, " and B.RealEquipCode='" + (o.RealEquipCode ?? "").Replace("'", "''") + "'");
            list.addParameter("@PageIndex", SqlDbType.Int, 4, 0);          
            list.addParameter("@OrderBy", SqlDbType.NVarChar, -1, "");
            list.addParameter("@PageSize", SqlDbType.Int, 4, 9999);
            list.addParameter("@UserID", SqlDbType.BigInt, 8, 1);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_EquipGetEquipMaintainGX", list, ds);


            return ConvertHelper<GetEquipMaintainGXResponse>.FillModel(ds.Tables[0]);
        }
    }
}
