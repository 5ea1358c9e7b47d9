/*
 * Reads and writes quality inspection record details through stored procedures. Each read fills a
 * DataSet and maps its first table to an entity list with ConvertHelper. Each write serializes the
 * whole list of save entities into one XML parameter and sends it with the acting user ID. The
 * reads follow the record's steps: first-level parent nodes, the rows under one parent, then the
 * items for revision and for review. Revision and review each have a count variant that calls the
 * same procedure as its list method, adds IsGetCount, and maps rows to the request type. Calls
 * share no state, and each builds its own parameter list.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Quality;

namespace SydeBex.BLL.Quality
{
    public class QualityRecordDetail
    {
        /// <summary>
        /// 获取记录单详情一级节点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordDetailE_GetParentByID> GetParentIDsByRecordID(QualityRecordDetailE_GetParentIDsByRecordID o)
        {
            ParameterList pl = new ParameterList();
            // The rows returned here have the same type that GetParentByParentID takes, so each
            // parent node can be passed straight back in to load its children.
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetParentIDsByRecordID_PDA", pl, ds );
            List<QualityRecordDetailE_GetParentByID> l = ConvertHelper<QualityRecordDetailE_GetParentByID>.FillModel( ds.Tables[0] );

            return l;
        }
        /// <summary>
        /// 获取记录详情父级列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordDetailParentE> GetParentByParentID(QualityRecordDetailE_GetParentByID o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter( "@ParentID", SqlDbType.BigInt, 8, o.ParentID );
            // Both the parent and the record ID are sent, which scopes the children to this one
            // record.
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetByParentID_PDA", pl, ds );
            List<QualityRecordDetailParentE> l = ConvertHelper<QualityRecordDetailParentE>.FillModel( ds.Tables[0] );
            // Only the first parent row gets detail rows from the second result table. For
            // example, with three parents and two tables, only l[0] gets RecordDetailList. With
            // one table or no parent rows, every RecordDetailList stays as FillModel left it.
            if( ds.Tables.Count > 1 && l.Count > 0 )
            {
                l[0].RecordDetailList = ConvertHelper<QualityRecordDetailE>.FillModel( ds.Tables[1] );
            }
            return l;
        }
        /// <summary>
        /// 保存质量检查记录详情
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Save(List<QualityRecordDetailE_Save> lst, long userID )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The whole list is sent in a single procedure call as one XML document rather than
            // one call per item.
            string xml = XmlHelper<QualityRecordDetailE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            // Size -1 is used for the XML parameter in place of a fixed length. The user ID goes
            // in its own parameter and not inside the XML.
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            pl.addParameter( "@UserID", SqlDbType.BigInt, 8, userID );
            // The ReturnCode from the procedure replaces the default built above and is returned
            // to the caller as it is.
            rc = DataSource.RunProc( "Quality_QualityRecordDetail_Save_PDA", pl );
            return rc;
        }
        /// <summary>
        /// 获取该用户需要整改的列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<QualityRecordDetailE> GetReviseByRecordID(QualityRecordDetailE_GetParentIDsByRecordID o,long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            // The reviser's ID limits the rows to the items assigned to that user.
            // GetReviewByRecordID sends no such user filter.
            pl.addParameter("@ReviseUserID",SqlDbType.BigInt,8,userID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetReviseByRecordID_PDA", pl, ds );
            List<QualityRecordDetailE> l = ConvertHelper<QualityRecordDetailE>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 提交整改结果
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode ReviseSave( List<QualityRecordDetailE_Save> lst, long userID )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // It uses the same save entity and serializer as Save, so one XML shape serves both.
            // Only the target procedure differs.
            string xml = XmlHelper<QualityRecordDetailE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            pl.addParameter( "@UserID", SqlDbType.BigInt, 8, userID );
            rc = DataSource.RunProc( "Quality_QualityRecordReviseDetail_Save_PDA", pl );
            return rc;
        }
        /// <summary>
        /// 整改用户进入整改时获取数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<QualityRecordDetailE_GetParentIDsByRecordID> GetReviseCount( QualityRecordDetailE_GetParentIDsByRecordID o, long userID )
        {
            ParameterList pl = new ParameterList();
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            pl.addParameter( "@ReviseUserID", SqlDbType.BigInt, 8, userID );
            // This adds IsGetCount from the request on top of the parameters GetReviseByRecordID
            // sends to the same procedure. GetReviseByRecordID omits it.
            pl.addParameter( "@IsGetCount", SqlDbType.Int, 4, o.IsGetCount );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetReviseByRecordID_PDA", pl, ds );
            // The rows are mapped to the request type, not to detail rows, so the caller gets back
            // objects it can reuse for the next request.
            List<QualityRecordDetailE_GetParentIDsByRecordID> l = ConvertHelper<QualityRecordDetailE_GetParentIDsByRecordID>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 复查用户进入复查的情况
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordDetailE> GetReviewByRecordID( QualityRecordDetailE_GetParentIDsByRecordID o )
        {
            ParameterList pl = new ParameterList();
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            DataSet ds = new DataSet();
            // Only the record ID is sent, so the review list is not narrowed to a user.
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetReviewByRecordID_PDA", pl, ds );
            List<QualityRecordDetailE> l = ConvertHelper<QualityRecordDetailE>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 提交复查结果
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode ReviewSave( List<QualityRecordDetailE_Save> lst, long userID )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            string xml = XmlHelper<QualityRecordDetailE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            pl.addParameter( "@UserID", SqlDbType.BigInt, 8, userID );
            // Same XML-and-user shape as Save and ReviseSave, but it writes through the review
            // procedure.
            rc = DataSource.RunProc( "Quality_QualityRecordReviewDetail_Save_PDA", pl );
            return rc;
        }
        /// <summary>
        /// 复查用户进入复查时获取数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordDetailE_GetParentIDsByRecordID> GetReviewCount( QualityRecordDetailE_GetParentIDsByRecordID o )
        {
            ParameterList pl = new ParameterList();
            pl.addParameter( "@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID );
            // It has the same IsGetCount pattern as GetReviseCount, but with no user ID, matching
            // GetReviewByRecordID.
            pl.addParameter( "@IsGetCount", SqlDbType.Int, 4, o.IsGetCount );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_QualityRecordDetail_GetReviewByRecordID_PDA", pl, ds );
            List<QualityRecordDetailE_GetParentIDsByRecordID> l = ConvertHelper<QualityRecordDetailE_GetParentIDsByRecordID>.FillModel( ds.Tables[0] );
            return l;
        }
    }
}
