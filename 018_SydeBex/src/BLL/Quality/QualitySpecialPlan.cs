/*
 * Serves special inspection plans to mobile clients. It covers a home page summary, download
 * counts and pages of plans with their check points, contents and problems, and two configuration
 * tables. It also handles uploads of plans and plan details. Reads map result tables to entities
 * with ConvertHelper. The paged download list also hands each plan its own rows from the child
 * tables, matched by plan ID. Uploads serialize a list to one XML parameter. The detail upload
 * reads an error message back from its first parameter when the return code is low enough.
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
    public class QualitySpecialPlan
    {
        /// <summary>
        /// 获取手机工作台展示
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialPlanHomePageInfoE> GetQualitySpecialPlanHomePageInfo( QualitySpecialPlan_Request o )
        {
            ParameterList pl = new ParameterList();

            // The home page is scoped by precinct, plan date and checking user together. The
            // download methods below take only date and user.
            pl.addParameter( "@PrecinctID", SqlDbType.BigInt, 8, o.PrecinctID );
            pl.addParameter( "@PlanDate", SqlDbType.DateTime, 8, o.PlanDate );
            pl.addParameter( "@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID );

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlan_GetHomePageInfo_PDA", pl, ds );
            List<QualitySpecialPlanHomePageInfoE> l = ConvertHelper<QualitySpecialPlanHomePageInfoE>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 获取下载内容计数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialPlanE_DownCount> GetQualitySpecialPlanDownloadCount( QualitySpecialPlanE_DownRequest o )
        {
            ParameterList pl = new ParameterList();
            DataSet ds = new DataSet();
            // The count takes the same PlanDate and CheckUserID as
            // GetQualitySpecialPlanDownloadList, but has no paging parameters.
            pl.addParameter( "@PlanDate", SqlDbType.DateTime, 8, o.PlanDate );
            pl.addParameter( "@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID );

            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlan_DownloadCount_PDA", pl, ds );
            List<QualitySpecialPlanE_DownCount> l = ConvertHelper<QualitySpecialPlanE_DownCount>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 获取下载内容详情
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualitySpecialPlanE> GetQualitySpecialPlanDownloadList( QualitySpecialPlanE_DownRequest o )
        {
            ParameterList pl = new ParameterList();
            DataSet ds = new DataSet();
            // Page index and size are passed through from the request without any checks here.
            pl.addParameter( "@PageIndex", SqlDbType.Int, 4, o.PageIndex );
            pl.addParameter( "@PageSize", SqlDbType.Int, 4, o.PageSize );
            pl.addParameter( "@PlanDate", SqlDbType.DateTime, 8, o.PlanDate );
            pl.addParameter( "@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID );
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlan_DownloadList_PDA", pl, ds );
            List<QualitySpecialPlanE> l = ConvertHelper<QualitySpecialPlanE>.FillModel( ds.Tables[0] );
            // At least five result tables are required. Table 1 is not read. Tables 2 to 4 are
            // filtered per plan with DataTable.Select. For example, a plan with ID 42 gets only
            // the rows matching "PlanID=42" in each table. With fewer tables, every child list
            // stays as FillModel left it.
            if( ds.Tables.Count > 4 && l.Count > 0 )
            {
                for( int i = 0; i < l.Count; i++ )
                {
                    l[i].SpecialCheckPointList = ConvertHelper<SpecialCheckPointListE>.FillModel( ds.Tables[2].Select( "PlanID=" + l[i].ID ) );
                    l[i].SpecialCheckContentList = ConvertHelper<SpecialCheckContentListE>.FillModel( ds.Tables[3].Select( "PlanID=" + l[i].ID ) );
                    l[i].SpecialItemProblemList = ConvertHelper<SpecialItemProblemListE>.FillModel( ds.Tables[4].Select( "PlanID=" + l[i].ID ) );
                }
            }
            
            return l;
        }
        /// <summary>
        /// 下载配置表
        /// </summary>
        /// <returns></returns>
        public List<SpecialCheckPointTypeE> GetSpecialCheckPointType()
        {
            DataSet ds = new DataSet();
            // The procedure takes no inputs, so null is passed instead of a parameter list.
            ReturnCode rc = DataSource.RunProc( "Quality_SpecialPlan_GetPointType_PDA", null , ds );
            List<SpecialCheckPointTypeE> l = ConvertHelper<SpecialCheckPointTypeE>.FillModel( ds.Tables[0] );
            return l;
        }
        /// <summary>
        /// 上传计划
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode QualitySpecialPlanSave( List<QualitySpecialPlanE_Save> lst )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // All plans are uploaded in one call as a single XML document, with no user parameter.
            string xml = XmlHelper<QualitySpecialPlanE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            rc = DataSource.RunProc( "Quality_SpecialPlan_Save_PDA", pl );
            return rc;
        }
        /// <summary>
        /// 上传特殊计划详情
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode QualitySpecialPlanDetailUpload( List<QualitySpecialPlanDetailE_Save> lst )
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            string xml = XmlHelper<QualitySpecialPlanDetailE_Save>.EntityToXmlNew( lst );
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first and without a value, so getParameter(0) below refers to it.
            // Adding another parameter ahead of it would shift that index.
            pl.addParameter( "@ErrMsg", SqlDbType.NVarChar, 50 );
            pl.addParameter( "@Xml", SqlDbType.Xml, -1, xml );
            rc = DataSource.RunProc( "Quality_SpecialPlan_DetailUpload_PDA", pl );
            // Codes at or below -9010, such as -9010 or -9025, copy the procedure's message into
            // Summary. A code of -9009 or higher leaves Summary as RunProc set it.
            if( rc.Code <= -9010 )
            {
                rc.Summary = pl.getParameter( 0 ).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 原因办法配置表
        /// </summary>
        /// <returns></returns>
        public List<QualitySpecialReasonAndSolutionE> QualitySpecialReasonAndSolutionGetByQuery()
        {
            // Rows are ordered by ReasonType and then OrderID, so each reason type comes as one
            // block in its configured order.
            string strSql = "select * from Quality_QualityReasonAndSolution order by ReasonType,OrderID";
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query( strSql, null, ds );
            List<QualitySpecialReasonAndSolutionE> l = ConvertHelper<QualitySpecialReasonAndSolutionE>.FillModel( ds.Tables[0] );
            return l;
        }
    }
}
