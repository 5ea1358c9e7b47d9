/*
 * Queries and saves special plan detail rows. It covers the points of one plan, the current user's
 * revision list with problems and solutions attached, revision submissions, and logs per detail.
 * The paged queries build a SQL condition fragment and an order expression as strings. They send
 * these with the page index and size to a procedure. Saves serialize a list of entities to one XML
 * parameter and return the procedure's ReturnCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Quality;

namespace SydeBex.BLL.Quality
{
    public class QualitySpecialPlanDetail
    {
        /// <summary>
        /// 获取特殊检查任务内容
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialPlanPointDetailE> GetQualitySpecialPlanDetailByPlanID( QualitySpecialPlan_Request o )
        {
            ParameterList pl = new ParameterList();
            string where = "";
            string order = "";
            long planID;
            // IDs is converted to text and parsed. Input that is empty, null or not a number
            // leaves planID at 0, which gives " and a.PlanID =0". A value of "15" gives " and
            // a.PlanID =15".
            long.TryParse( Convert.ToString( o.IDs ), out planID );
            where = " and a.PlanID =" + planID;
            pl.addParameter( "@PageIndex", SqlDbType.Int, 4, o.PageIndex );
            pl.addParameter( "@PageSize", SqlDbType.Int, 4, o.PageSize );
            pl.addParameter( "@Condition", SqlDbType.NVarChar, -1, where );
            // The order string stays empty here, so no explicit sort expression is sent.
            pl.addParameter( "@OrderBy", SqlDbType.NVarChar, 250, order );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlanDetail_GetByPlanID_PDA", pl, ds );
            return ConvertHelper<QualitySpecialPlanPointDetailE>.FillModel( ds.Tables[0] );
        }
        /// <summary>
        /// 整改列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialReviseE> QualitySpecialReviseGetQuery( QualitySpecialPlan_Request o )
        {
            ParameterList pl = new ParameterList();
            string where = "";
            string order = "";

            // OrderBy values 1 to 3 pick a sort column. A value of 0, or any other value, sends an
            // empty order.
            switch( o.OrderBy )
            {
                case 1:
                    order = " c.ItemCode  ";
                    break;
                case 2:
                    order = " f1.PointName ";
                    break;
                case 3:
                    order = " a.ReviseLimit ";
                    break;
                case 0:
                    order = "";
                    break;
            }

            // With IsDelay 0, the list keeps items revised (or, if not yet revised, as of today)
            // on or before the limit day. IsDelay 1 keeps items past the limit. For example, a
            // limit on the 10th and a revision on the 12th gives DateDiff -2, so the item counts
            // as delayed. Other values add no filter.
            switch( o.IsDelay )
            {
                case 0:
                    where += " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)>=0 ";
                    break;
                case 1:
                    where += " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)<0";
                    break;
            }
            // A non-negative DateAfter keeps items whose limit is at most that many days from
            // today, and this includes overdue limits. For example, 3 keeps limits up to three
            // days ahead. A negative value skips the filter.
            if( o.DateAfter >= 0 )
            {
                where += " and DateDiff(DD,GetDate(),a.ReviseLimit)<= " + o.DateAfter;
            }
            // Status 2 also limits rows to those revised within the last 30 days. Values other
            // than 0, 1 and 2 add no status filter.
            switch( o.ReviseStatus )
            {
                case 1:
                    where += " and a.ReviseStatus=1 ";
                    break;
                case 2:
                    where += " and a.ReviseStatus=2 ";
                    where += " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),GETDATE())<=30 ";
                    break;
                case 0:
                    where += " and a.ReviseStatus=0 ";
                    break;
            }
            where += " and DateDiff(DD,IsNull(case when isnull(a.ReviseStatus,0)=2 then ReviseDate else GETDATE() end,GETDATE()),GETDATE())<=30 " +
                                " and a.ReviseUserID = " + COSystemLib.Ado.SystemUsers.UserID ;
            pl.addParameter( "@PageIndex", SqlDbType.Int, 4, o.PageIndex );
            pl.addParameter( "@PageSize", SqlDbType.Int, 4, o.PageSize );
            pl.addParameter( "@Condition", SqlDbType.NVarChar, -1, where );
            pl.addParameter( "@OrderBy", SqlDbType.NVarChar, 250, order );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlanDetail_QualityReviseGetByQuery_PDA", pl, ds );
            List<QualitySpecialReviseE> l = ConvertHelper<QualitySpecialReviseE>.FillModel( ds.Tables[0] );
            // At least four result tables are required. Tables 2 and 3 are split per item by
            // "DetailID=" plus the item's ID, which attaches that detail's problems and solutions.
            if( l.Count > 0 && ds.Tables.Count > 3 )
            {
                for( int i = 0; i < l.Count; i++ )
                {
                    l[i].SpecialItemProblemList = ConvertHelper<SpecialPlanDetailProblemListE>.FillModel( ds.Tables[2].Select( "DetailID=" + l[i].ID ) );
                    l[i].SpecialItemSolutionList = ConvertHelper<SpecialPlanDetailSolutionItemE>.FillModel( ds.Tables[3].Select( "DetailID=" + l[i].ID ) );
                }
            }
            return l;
        }
        /// <summary>
        /// 整改提交表
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode QualitySpecialReviseSave( List<QualitySpecialReviseE_Save> lst )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // All revision results go in one XML document with no separate user parameter.
            string xml = XmlHelper<QualitySpecialReviseE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            rc = DataSource.RunProc( "Quality_SpecialPlanDetail_QualityReviseSave_PDA", pl );
            return rc;
        }
        /// <summary>
        /// 特殊检查日志表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialPlanDetailLogE> QualitySpecialDetailLogGetByDetailID( QualitySpecialReviseE o )
        {

            ParameterList pl = new ParameterList();
            // The log is keyed by the ID of the revision detail row.
            pl.addParameter( "@ID", SqlDbType.BigInt, 8, o.ID );
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlanDetail_GetLogByDetailID_PDA", pl, ds );
            return ConvertHelper<QualitySpecialPlanDetailLogE>.FillModel( ds.Tables[0] );
        }

        /// <summary>
        /// Saves log entries as one XML document through the log procedure and returns its
        /// ReturnCode to the caller.
        /// </summary>
        public ReturnCode QualitySpecialDetailLogSave(  List<QualitySpecialDetailLog_Save> lst )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            string xml = XmlHelper<QualitySpecialDetailLog_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            rc = DataSource.RunProc( "Quality_SpecialPlanDetail_LogSave_PDA", pl );
            return rc;
        }
    }
}
