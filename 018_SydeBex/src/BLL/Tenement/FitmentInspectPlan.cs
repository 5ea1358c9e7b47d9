/*
 * Wraps stored procedures for inspection plans at a house. Each method fills a ParameterList, runs
 * a procedure through DataSource and maps the returned rows into entity lists with ConvertHelper.
 * Writes go the other way: dates before year 1900 are first clamped by ConvertSqlDateTime, then
 * the whole request entity is serialized to XML and passed as one Xml parameter. GetByIDs stitches
 * two result tables together, attaching detail rows to their parent plan by ID. The class holds no
 * state, so every call stands alone, and Follow_Delete runs inline SQL instead of a procedure.
 */
using SydeBex.Entity;
using SydeBex.Entity.Tenement;
using SydeBex.EntityCondition;
using SydeBex.EntityResponse;
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace SydeBex.BLL.Tenement
{
    public class FitmentInspectPlan
    {
        /// <summary>
        /// 根据日期获取客户经理装修巡查计划ID列表
        /// </summary>
        public List<IDEntity> GetIDList(FitmentInspectPlanE_PlanDate o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // The plan date and operator ID are passed alongside the house ID, so the procedure
            // can narrow the returned IDs to one date and user.
            parameters.addParameter("@PlanDate", SqlDbType.DateTime, 8, o.PlanDate);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
           
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_GetIDList_PDA", parameters, dt);
            List<IDEntity> List = ConvertHelper<IDEntity>.FillModel(dt);
            return List;
        }

        public List<FitmentInspectPlanE> GetByIDs(GetByIDsE o)
        {
            ParameterList parameters = new ParameterList();
            // All requested IDs travel as a single string parameter, so how they are split and
            // matched is decided inside the procedure.
            parameters.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
            
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            // The procedure must return at least two tables: plans first and check details second,
            // each detail carrying FitmentInspectPlanID. With fewer tables, the Tables[1] lookup
            // below throws.
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_GetByIDs_PDA", parameters, ds);
            List<FitmentInspectPlanE> List = ConvertHelper<FitmentInspectPlanE>.FillModel(ds.Tables[0]);
            foreach (var item in List)
            {
                // Filters the detail table once per plan; for example, plan ID 42 gives the filter
                // FitmentInspectPlanID=42. A plan with no details gets an empty row array, and the
                // detail table is rescanned for every plan.
                DataRow[] dr = ds.Tables[1].Select("FitmentInspectPlanID=" + item.ID);
                item.ItemList = ConvertHelper<FitmentCheckDetailE>.FillModel(dr);
            }

            return List;
        }

        public ReturnCode Save(FitmentInspectPlanE_Save o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The dates must be clamped before EntityToXml runs, because the XML captures the
            // values at that moment; an unset DateTime (year 1) is sent as 1900-01-01.
            o.OpEndTime =  ConvertSqlDateTime(o.OpEndTime);
            o.OpStartTime =  ConvertSqlDateTime(o.OpStartTime);
            // ItemList must not be null, or this loop throws; each item's ReworkLimit gets the
            // same clamp as the operation times.
            foreach (var item in o.ItemList)
            {
                item.ReworkLimit = ConvertSqlDateTime(item.ReworkLimit);
            }
            string Xml = XmlHelper<FitmentInspectPlanE_Save>.EntityToXml(o);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            // The ReturnCode from the procedure replaces the one built above and is returned as
            // is.
            rc = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_Save_PDA", parameters);
            return rc;
        }

        public List<FitmentInspectPlanE_ShowProcess> ShowProcessByPlanID(IDEntity o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PlanID", SqlDbType.BigInt, 8, o.ID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_ShowProcessByPlanID", parameters, ds);
            // Only the first table of the filled DataSet is mapped into the result.
            List<FitmentInspectPlanE_ShowProcess> List = ConvertHelper<FitmentInspectPlanE_ShowProcess>.FillModel(ds.Tables[0]);
            return List;
        }

        /// <summary>
        /// Returns 1900-01-01 for any year before 1900 and the value unchanged otherwise; for
        /// example, default(DateTime) in year 1 becomes 1900-01-01. This keeps values inside the
        /// range that SQL Server datetime accepts, which starts at 1753.
        /// </summary>
        public DateTime ConvertSqlDateTime(DateTime dt)
        {
            if (dt.Year < 1900)
            {
                return DateTime.Parse("1900-01-01");
            }
            else
            {
                return dt;
            }
        }

        /// <summary>
        /// 获取违章列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<FitmentIllegalE> GetIllegalList(FitmentIllegalE_Requset o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            parameters.addParameter("@FollowStatus", SqlDbType.Int, 4, o.FollowStatus);
            // HouseID goes as a varchar of up to 500 characters rather than a bigint. FollowStatus
            // filters the rows, and PageIndex and PageSize pass straight through, so paging
            // happens in the procedure.
            parameters.addParameter("@HouseID", SqlDbType.VarChar, 500, o.HouseID);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentIllegal_GetByQuery_PDA", parameters, ds);
            List<FitmentIllegalE> List = ConvertHelper<FitmentIllegalE>.FillModel(ds.Tables[0]);
            return List;
        }

        public List<FitmentIllegalE> GetIllegalOne(FitmentIllegalE_Requset o) 
        {
            ParameterList parameters = new ParameterList();
            // Looks up one check detail ID but still returns a list, mapped from the first result
            // table.
            parameters.addParameter("@FitmentCheckDetailID", SqlDbType.BigInt, 8, o.FitmentCheckDetailID);
            parameters.addParameter("@FollowStatus", SqlDbType.Int, 4, o.FollowStatus);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentIllegal_GetOne_PDA", parameters, ds);
            List<FitmentIllegalE> List = ConvertHelper<FitmentIllegalE>.FillModel(ds.Tables[0]);
            return List;
        }
      
        /// <summary>
        /// 记录跟进信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
       public List<FitmentFollowE> Follow_Save(FitmentFollowE_Save o,out ReturnCode rc) 
        {
            // The follow date is clamped before serialization for the same reason as in Save, so
            // an unset date reaches the database as 1900-01-01.
            o.FollowDate = ConvertSqlDateTime(o.FollowDate);
            string Xml = XmlHelper<FitmentFollowE_Save>.EntityToXml(o);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            DataTable dt = new DataTable();
            // rc reaches the caller through the out parameter, and the rows the procedure returns
            // are mapped into the follow list.
            rc = DataSource.RunProc("Wygl_Tenement_FitmentFollow_Save_PDA", parameters,dt);
            List<FitmentFollowE> List = ConvertHelper<FitmentFollowE>.FillModel(dt);
            return List;
        }

       public ResponseData GetStageListByHouseID(long HouseID)
       {
           // Starts as the success response; only the catch below replaces it.
           ResponseData rdta = new ResponseData("0000", "处理成功");
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
           DataTable dt = new DataTable();
           try
           {
               // The raw DataTable, not mapped entities, becomes the single element of Record. Any
               // exception from the procedure becomes a -100 response carrying the exception
               // message instead of propagating.
               DataSource.RunProc("Wygl_Tenement_FitmentStage_GetByHouseID_PDA", parameters, dt);
               List<object> lst = new List<object>();
               lst.Add(dt);            
               rdta.Record = lst;  
           }
           catch (Exception ex)
           {
               rdta = new ResponseData("-100", "提交失败!详细原因：" + ex.Message);
               return rdta;
           }
           return rdta;
       }

       public List<FitmentTeamDetailE> GetTeamDetailByHouseID(long HouseID) 
       {
           ResponseData rdta = new ResponseData("0000", "处理成功");
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
           DataTable dt = new DataTable();

           // There is no try/catch here, unlike GetStageListByHouseID, so an exception from the
           // procedure reaches the caller.
           DataSource.RunProc("Wygl_Tenement_TeamDetail_GetByHouseID_PDA", parameters, dt);      

           List<FitmentTeamDetailE> List = ConvertHelper<FitmentTeamDetailE>.FillModel(dt);    
         
           return List;
       }

       /// <summary>
       /// 删除跟进信息
       /// </summary>
       /// <param name="ID"></param>
       /// <returns></returns>
       public ReturnCode Follow_Delete(Int64 ID) 
       {
           ReturnCode rc = new ReturnCode();
           rc.Code = 1;
           StringBuilder sb=new StringBuilder();
           // The update must run before the delete. It reaches the check detail through a join on
           // the follow row with this ID, and it resets the detail's FollowStatus to 0 only when
           // that follow has FollowStatus 1. In the other order, the join would find no follow
           // row.
           sb.AppendLine(" update a set a.FollowStatus=0 from Wygl_Tenement_FitmentCheckDetail a ");
           sb.AppendLine(" left join Wygl_Tenement_FitmentFollow b on a.id=b.FitmentCheckDetailID  ");
           sb.AppendLine(" where  b.ID=@ID and b.FollowStatus=1 ");
           sb.AppendLine(" delete from Wygl_Tenement_FitmentFollow where id=@ID");
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);

           // Both statements run as one batch that shares the single @ID parameter.
           rc = DataSource.Execute(sb.ToString(), parameters);
           return rc;
       }


       public List<FitmentFollowE> GetFollowList(long id)
       {
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@FitmentCheckDetailID", SqlDbType.BigInt, 8, id);
          
           DataSet ds = new DataSet();
           ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentFollow_GetByDetailID_PDA", parameters, ds);
           // Returns the follow records of one check detail, mapped from the first result table.
           List<FitmentFollowE> List = ConvertHelper<FitmentFollowE>.FillModel(ds.Tables[0]);
           return List;
       }


    }
}
