/*
 * Reads and saves recheck details. GetParentIDsByReCheckID returns QualityReCheckDetailE_ParentID
 * items, the same type GetParentByParentID takes, so a caller first lists the parents under a
 * recheck and then loads each one with its detail rows. Save then submits edited details as one
 * XML parameter together with a user ID. Each method runs one stored procedure and maps result
 * tables through ConvertHelper.FillModel.
 */
using System.Collections.Generic;
using System.Data;

using COSystemLib;
using COSystemLib.Base;
namespace SydeBex.BLL.Quality
{
    public class QualityReCheckDetail
    {

        /// <summary>
        /// 获取父编号
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<SydeBex.Entity.Quality.QualityReCheckDetailE_ParentID> GetParentIDsByReCheckID(Entity.Quality.QualityReCheckDetailE_GetParentIDs o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ReCheckID", SqlDbType.BigInt, 8, o.ReCheckID);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheckDetail_GetParentIDs_PDA", paramList, ds);
            List<SydeBex.Entity.Quality.QualityReCheckDetailE_ParentID> lst = SydeBex.BLL.ConvertHelper<Entity.Quality.QualityReCheckDetailE_ParentID>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 根据父编号获取详情
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityReCheckDetailParentE> GetParentByParentID(Entity.Quality.QualityReCheckDetailE_ParentID o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, o.ParentID);
            // Both the parent ID and the recheck ID are sent, so the lookup is scoped to one
            // recheck.
            paramList.addParameter("@ReCheckID", SqlDbType.BigInt, 8, o.ReCheckID);
             DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheckDetail_GetByParentID_PDA", paramList, ds);
            List<SydeBex.Entity.Quality.QualityReCheckDetailParentE> lst = SydeBex.BLL.ConvertHelper<Entity.Quality.QualityReCheckDetailParentE>.FillModel(ds.Tables[0]);
            // Detail rows come from the second result table and are all attached to the first
            // parent in the list; any other parents get none.
            if (ds.Tables.Count >1&&lst.Count>0)
            {
                lst[0].ReCheckDetailList = SydeBex.BLL.ConvertHelper<Entity.Quality.QualityReCheckDetailE>.FillModel(ds.Tables[1]);
            }

            return lst;
        }


        /// <summary>
        /// 提交复查详情记录
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Save(List<Entity.Quality.QualityReCheckDetailE_Save> lst,long userID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            string xml = XmlHelper<SydeBex.Entity.Quality.QualityReCheckDetailE_Save>.EntityToXmlNew(lst);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            // The user ID travels beside the XML rather than inside each record, so one user
            // applies to the whole batch.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            rc = DataSource.RunProc("Quality_QualityReCheckDetail_Save_PDA", paramList);

            return rc;
        }

    }
}
