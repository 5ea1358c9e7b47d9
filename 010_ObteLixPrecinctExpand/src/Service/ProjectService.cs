/*
 * Reads and deletes project records in ProjectExpand_ProjectInfo. Lookups by name or ID go through
 * a private query that joins customer, clue and property-type name data and appends a filter from
 * the caller. Each returned project gets a CustomerEntity built from its row's customer columns,
 * and the lookup returns the first row or null. The paged search calls a stored procedure instead
 * and reads the total count from its second result table. Delete removes a project together with
 * its clue, contact, talk, property and node-work rows in one SQL batch.
 */
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using COSystemLib.Base;
using ObteLix.PrecinctExpand.Model;

namespace ObteLix.PrecinctExpand.Service
{
    /// <summary>
    /// 项目管理表信息数据交互
    /// </summary>
    public class ProjectService : NSDAOBase
    {
        /// <summary>
        /// TableName is set for the NSDAOBase base class; the queries in this class name their
        /// tables directly.
        /// </summary>
        public ProjectService()
        {
            TableName = "ProjectExpand_ProjectInfo";
        }

        /// <summary>
        /// 根据项目名称获取项目信息
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <returns></returns>
        public ProjectEntity QueryByName(string projectName)
        {
            ParameterList pl = new ParameterList();
            // A null name is sent as an empty string, so the filter compares against '' rather
            // than NULL.
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 100, projectName ?? string.Empty);
            List<ProjectEntity> resutList = QueryByCondition(" and p.ProjectName=@ProjectName", pl);
            // The clue join can return one row per clue for the same project, so only the first
            // row is used; no match gives null.
            if (resutList != null && resutList.Count > 0)
            {
                return resutList[0];
            }
            return null;
        }

        public ProjectEntity Query(long ID)
        {
            // The numeric ID is written into the SQL text, so no parameter list is passed.
            List<ProjectEntity> resutList = QueryByCondition(" and p.ID=" + ID,null);
            if (resutList != null && resutList.Count > 0)
            {
                return resutList[0];
            }
            return null;
        }

        private NSList<ProjectEntity> QueryByCondition(string condition, ParameterList  pl)
        {
            // Left joins keep projects that lack a customer, clue or property-type name, and those
            // columns come back null. The filter is appended after "where 1=1", so it must start
            // with " and".
            string strSql = @"select p.* ,ci.CustomerName,pvPropertyType.ParamValueName as PropertyTypeName,pc.ExpandPeriod
				from ProjectExpand_ProjectInfo p
				left join ProjectExpand_CustomerInfo ci on ci.ID = p.CustomerID
                 left join ProjectExpand_ExpandClue pc on pc.ProjectID = p.ID
				 left join System_ParamValue pvPropertyType on pvPropertyType.ParamValue = p.PropertyType and pvPropertyType.ParamTypeID=30150510
                where 1=1 ";

            strSql += condition;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
           // Rows and entities are paired by index below, which relies on the list holding one
           // entity per row in row order.
           NSList<ProjectEntity> resutList = new NSList<ProjectEntity>(dt);
            for (int i = 0; i < resutList.Count; i++)
            {
                CustomerEntity customerEntity = new CustomerEntity();
                customerEntity.ID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                customerEntity.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                resutList[i].CustomerInfo=customerEntity;
            }
            return resutList;
        }
        /// <summary>
        /// 检索项目管理信息
        /// </summary>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="CustomerID"></param>
        /// <param name="PropertyType">物业类型</param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public NSList< ProjectEntity> Query(string ProjectName, long CustomerID, int PropertyType, int currentPage, int pageSize, long OpUserID)
        {

            // A page size of zero falls back to 20 rows.
            if (pageSize == 0)
            {
                pageSize = 20;
            }           
            // currentPage counts from zero, and the bounds are 1-based and inclusive: pageSize 20
            // with currentPage 2 gives rows 41 to 60.
            int beginIndex = pageSize * currentPage + 1;
            int endIndex = pageSize * (currentPage + 1);
            ParameterList param = new ParameterList();
            param.addParameter("@ProjectName", SqlDbType.NVarChar, 100, ProjectName);
            param.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            param.addParameter("@PropertyType", SqlDbType.Int, 0, PropertyType);
            param.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            param.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            DataSet ds = new DataSet();
            ReturnCode re = DataSource.RunProc("ProjectExpand_ProjectInfo_Search", param, ds);
            DataTable dt = ds.Tables[0];
            NSList<ProjectEntity> resutList = new NSList<ProjectEntity>(dt);
            // The first cell of the procedure's second result table holds the total number of
            // matches, which is used for paging.
            resutList.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            for (int i = 0; i < resutList.Count; i++)
            {
                CustomerEntity customerEntity = new CustomerEntity();
                customerEntity.ID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                customerEntity.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                resutList[i].CustomerInfo = customerEntity;                
            }
            resutList.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return resutList;
        }
        /// <summary>
        /// 删除项目信息
        /// </summary>
        /// <param name="id">项目ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Dependent rows go first. Talk and contact rows are found through the project's clue
            // IDs, so they are deleted while the clue rows still exist, and the project row goes
            // last.
            string sql = @"
DELETE FROM dbo.ProjectExpand_TalkRecord WHERE ExpandClueID IN(SELECT ID FROM ProjectExpand_ExpandClue WHERE  ProjectID=@ProjectID)
DELETE FROM dbo.ProjectExpand_ExpandClue_Contact WHERE ClueID IN(SELECT ID FROM ProjectExpand_ExpandClue WHERE  ProjectID=@ProjectID)
DELETE FROM dbo.ProjectExpand_ProjectProperty   WHERE ProjectID=@ProjectID
DELETE FROM dbo.ProjectExpand_ExpandClue_NodeWork   WHERE ProjectID=@ProjectID
DELETE FROM dbo.ProjectExpand_ExpandClue    WHERE ProjectID=@ProjectID
DELETE FROM dbo.ProjectExpand_ProjectInfo   WHERE ID=@ProjectID
";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ProjectID", SqlDbType.BigInt, 0, id);

            return DataSource.Execute(sql, parameters);
        }
    }
}
