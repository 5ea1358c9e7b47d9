/*
 * Reads and saves inspection record details for handheld clients by calling stored procedures and
 * mapping their result tables into entity lists. Each read builds a parameter list, runs one
 * procedure into a DataSet and converts its first table. GetParentByParentID also nests the second
 * and third tables under the first row it returns. The three save methods turn the submitted list
 * into one XML document and send it with the user ID, returning the procedure's ReturnCode as is.
 * The two count methods reuse the revise and review list procedures, add an IsGetCount flag and
 * map the first table into the request entity type.
 */
using SydeBex.Entity.UnderTake;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;

namespace SydeBex.BLL.UnderTake
{
    public class UnderTakeRecordDetail
    {
        /// <summary>
        /// 获取责任区列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailE_GetParentByID> GetParentIDsByRecordID(UnderTakeRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetParentIDsByRecordID_PDA", p, ds);

            // Each row of the first result table becomes one entity. Any further tables the
            // procedure returns are not read here.
            List<UnderTakeRecordDetailE_GetParentByID> lst = ConvertHelper<UnderTakeRecordDetailE_GetParentByID>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 根据ID获取责任区项目列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailParentE> GetParentByParentID(UnderTakeRecordDetailE_GetParentByID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ParentID", SqlDbType.BigInt, 8, o.ParentID);
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetByParentID_PDA", p, ds);

            List<UnderTakeRecordDetailParentE> lst = ConvertHelper<UnderTakeRecordDetailParentE>.FillModel(ds.Tables[0]);
            // Child tables are attached only to the first parent row: table 1 becomes its detail
            // list and table 2 supplies problems for those details. If the procedure returns a
            // single table, or table 0 has no rows, the list comes back without details.
            if (ds.Tables.Count > 1 && lst.Count > 0)
            {
                lst[0].RecordDetailList = ConvertHelper<UnderTakeRecordDetailE>.FillModel(ds.Tables[1]);
                if (lst[0].RecordDetailList.Count > 0 && ds.Tables.Count > 2)
                {
                        // Problems are looked up only when details exist and table 2 has rows, so
                        // a detail with no problems keeps the ProblemList the mapper produced.
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            foreach (UnderTakeRecordDetailE detail in lst[0].RecordDetailList)
                            {
                                // DataTable.Select filters table 2 in memory. For a detail whose
                                // ID is 15 the filter is "DetailID=15", so each detail receives
                                // only the problem rows carrying its own ID.
                                DataRow[] drs = ds.Tables[2].Select("DetailID=" + detail.ID);
                                if (drs.Length > 0)
                                {
                                    detail.ProblemList = ConvertHelper<UnderTakeRecordDetailProblemE_Down>.FillModel(drs);
                                }
                            }
                        }
                }
            }
            return lst;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public ReturnCode Save(List<UnderTakeRecordDetailE_Save> lst, long userID)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            // The whole list becomes one XML string sent as the single @Xml parameter, so every
            // row reaches the procedure in one call.
            string xml = XmlHelper<UnderTakeRecordDetailE_Save>.EntityToXmlNew(lst);
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // The ReturnCode produced by the procedure replaces the Code = 1 value set above and
            // is returned unchanged. No result set is read.
            code = DataSource.RunProc("UnderTake_RecordDetail_Save_PDA", p);

            return code;
        }

        /// <summary>
        /// 企业段获取整改列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailE> GetReviseByRecordID(UnderTakeRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetReviseByRecordID_PDA", p, ds);

            List<UnderTakeRecordDetailE> lst = ConvertHelper<UnderTakeRecordDetailE>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 企业端提交整改
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReviseSave(List<UnderTakeRecordDetailE_Save> lst, long userID)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            // Same XML-plus-user pattern as Save, but the list goes to the revise-detail save
            // procedure.
            string xml = XmlHelper<UnderTakeRecordDetailE_Save>.EntityToXmlNew(lst);
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            code = DataSource.RunProc("UnderTake_RecordReviseDetail_Save_PDA", p);

            return code;
        }

        /// <summary>
        /// 获取企业待整改数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailE_GetParentIDsByRecordID> GetReviseCount(UnderTakeRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);
            // Calls the same procedure as GetReviseByRecordID but adds @IsGetCount. The first
            // table is then mapped into the request entity type instead of detail rows.
            p.addParameter("@IsGetCount", SqlDbType.Int, 4, o.IsGetCount);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetReviseByRecordID_PDA", p, ds);

            List<UnderTakeRecordDetailE_GetParentIDsByRecordID> lst = ConvertHelper<UnderTakeRecordDetailE_GetParentIDsByRecordID>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 企业段获取复查列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailE> GetReviewByRecordID(UnderTakeRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetReviewByRecordID_PDA", p, ds);

            List<UnderTakeRecordDetailE> lst = ConvertHelper<UnderTakeRecordDetailE>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 企业端提交复查
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReviewSave(List<UnderTakeRecordDetailE_Save> lst, long userID)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            // Same XML-plus-user pattern as Save and ReviseSave, sent to the review-detail save
            // procedure.
            string xml = XmlHelper<UnderTakeRecordDetailE_Save>.EntityToXmlNew(lst);
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            code = DataSource.RunProc("UnderTake_RecordReviewDetail_Save_PDA", p);

            return code;
        }

        /// <summary>
        /// 获取企业待复查数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailE_GetParentIDsByRecordID> GetReviewCount(UnderTakeRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, o.UnderTakeRecordID);
            // Mirrors GetReviseCount against the review list procedure. The first table is mapped
            // into the request entity type, as GetReviewByRecordID's rows are not.
            p.addParameter("@IsGetCount", SqlDbType.Int, 4, o.IsGetCount);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetail_GetReviewByRecordID_PDA", p, ds);

            List<UnderTakeRecordDetailE_GetParentIDsByRecordID> lst = ConvertHelper<UnderTakeRecordDetailE_GetParentIDsByRecordID>.FillModel(ds.Tables[0]);
            return lst;
        }
    }
}
