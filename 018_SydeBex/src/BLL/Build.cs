/*
 * Serves building records, with their maintenance, inspection and document data, by forwarding
 * queries to a paging helper class and to stored procedures. ConvertHelper maps each result table
 * onto entity lists. The GetRespData overloads wrap the paged list in a ResponseData with code
 * 0000, and the request-object overload just unpacks paging fields. GeRFIDList and SetRFID both
 * work on the IsRelated flag: the first filters buildings by it and the second sets it to 1 for a
 * list of IDs.
 */
using SydeBex.Entity;
using SydeBex.EntityCondition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using WyglClass.Build;

namespace SydeBex.BLL
{
    public class Build
    {
        /// <summary>
        /// Paging, filtering and sorting happen in WyglClass. totalCount receives the overall match
        /// count, while the returned list holds only the requested page.
        /// </summary>
        public List<BuildE> GetListByQuery(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            DataTable dt = new WyglClass.Build.Build().SelectBuildByCondition(condition, orderby, pageIndex, pageSize, out totalCount);

            return ConvertHelper<BuildE>.FillModel(dt);
        }

        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData resp = new ResponseData();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功";
            resp.Record = new List<object>();

            // totalCount is passed straight through to the caller; each building is added as its
            // own record.
            List<BuildE> bList = GetListByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            foreach (BuildE b in bList)
            {
                resp.Record.Add(b);
            }
            return resp;
        }

        public ResponseData GetRespData(GetListByQueryE e, out int totalCount)
        {
            return GetRespData(e.PageSize, e.PageIndex, e.Condition, e.OrderStr, out totalCount);
        }

        /// <summary>
        /// The procedure is read as returning the building, its maintenance plans and its
        /// inspection plans as the first three tables, with fault records as an optional fourth.
        /// Fewer than three tables gives null and an empty first table gives an empty list. Only
        /// the first building receives the child lists.
        /// </summary>
        public List<BuildE_QR> GetByID(IDEntity o)
        {
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@ID", SqlDbType.BigInt, 4, o.ID);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_GetByID_PDA", pm, ds);

            List<BuildE_QR> rlt = null;
            if (ds.Tables.Count >= 3)
            {
                rlt = ConvertHelper<BuildE_QR>.FillModel(ds.Tables[0]);
                if (rlt.Count > 0)
                {
                    rlt[0].MaintainList = ConvertHelper<BuildMaintainPlanE_QR>.FillModel(ds.Tables[1]);
                    rlt[0].InspectList = ConvertHelper<BuildInspectPlanE_QR>.FillModel(ds.Tables[2]);
                    if (ds.Tables.Count > 3)
                        rlt[0].MaintainFaultList = ConvertHelper<BuildMaintainFaultE_QR>.FillModel(ds.Tables[3]);
                }
            }
            return rlt;
        }

        public List<BuildE_QR> GeRFIDList(ParkingRFIDRequest o)
        {
            // Always restricts to InspectType 1, and the other filters are added only when set. A
            // PrecinctID above zero filters HouseID. An IsRelated of zero or more filters the
            // flag, with a null flag counted as 0, so a negative IsRelated adds no flag filter.
            string condition = " and  a.InspectType=1 ";
            condition += o.PrecinctID > 0 ? " and a.HouseID=" + o.PrecinctID : "";
            condition += o.IsRelated >= 0 ? " and isnull(a.IsRelated,0)=" + o.IsRelated : "";
            // Single quotes are doubled so the keyword stays inside the LIKE literals; e.g. O'Hara
            // becomes O''Hara and matches names or building IDs containing O'Hara.
            string keyword = COSystemLib.Base.PublicFuction.CNullToStr(o.Keyword).Replace("'", "''");
            condition += keyword.Length > 0 ? " and (a.BuildName like '%" + keyword + "%' or a.BuildID like '%" + keyword + "%'  )" : "";
            // A page size of zero or less falls back to 10, and the adjusted value is written back
            // onto the request object.
            o.PageSize = o.PageSize > 0 ? o.PageSize : 10;

            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pm.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            // The assembled WHERE fragment, which starts with and, goes to the procedure as one
            // parameter of up to 1000 characters.
            pm.addParameter("@Condition", SqlDbType.NVarChar, 1000,condition);
            pm.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_GetByQuery_PDA", pm, ds);

            return ConvertHelper<BuildE_QR>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// Splits a comma-separated list and keeps only parts that parse as long integers after
        /// trimming; e.g. "4, x,7" updates IDs 4 and 7. Rebuilding the list from parsed numbers
        /// means only digits and commas reach the IN clause.
        /// </summary>
        public COSystemLib.Base.ReturnCode SetRFID(string IDs)
        {
            List<string> idList = new List<string>();
            foreach (string part in COSystemLib.Base.PublicFuction.CNullToStr(IDs).Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    idList.Add(id.ToString());
                }
            }
            return COSystemLib.DataSource.Execute("update Wygl_Build_Build set IsRelated=1 where ID in ( " + string.Join(",", idList) + " )", null);
        }
        /// <summary>
        /// Runs one stored procedure with the building ID and maps only its first result table; the
        /// detail and class lookups below follow the same pattern.
        /// </summary>
        public List<BuildDocumentResponse> BuildGetDocument(BuildDocumentRequest o)
        {
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_GetDocument", pm, ds);
            List<BuildDocumentResponse> rlt = ConvertHelper<BuildDocumentResponse>.FillModel(ds.Tables[0]);
            return rlt;
        }
        public List<BuildDocumentDetailResponse> BuildGetDocumentDetail(BuildDocumentRequest o)
        {
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_GetDocumentDetail", pm, ds);
            List<BuildDocumentDetailResponse> rlt = ConvertHelper<BuildDocumentDetailResponse>.FillModel(ds.Tables[0]);
            return rlt;
        }
        public List<GetBuildClassResponse> BuildGetBuildClass(GetBuildClassRequest o)
        {
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@ParentID", SqlDbType.BigInt, 8, o.ParentID);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_BuildGetBuildClass", pm, ds);
            List<GetBuildClassResponse> rlt = ConvertHelper<GetBuildClassResponse>.FillModel(ds.Tables[0]);
            return rlt;
        }
        public List<GetBuildResponse> BuildGetBuild(GetBuildRequest o)
        {
            COSystemLib.Base.ParameterList pm = new COSystemLib.Base.ParameterList();
            pm.addParameter("@ClassID", SqlDbType.BigInt, 8, o.ClassID);
            pm.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // BuildName is sent as VarChar with a length of 20.
            pm.addParameter("@BuildName", SqlDbType.VarChar, 20, o.BuildName);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_Build_Build_BuildGetBuild", pm, ds);
            List<GetBuildResponse> rlt = ConvertHelper<GetBuildResponse>.FillModel(ds.Tables[0]);
            return rlt;
        }
    }
}
