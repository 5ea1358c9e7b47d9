/*
 * Stores and reads dependency links between work items of a plan in Project_ProjectPlan_Link,
 * where each link joins two work items by their Guid values and carries a link type and a lag in
 * days. Insert writes one row and copies the new identity back into the entity, and BatchInsert
 * repeats Insert until one fails. QueryByCondition resolves the Guids to work item IDs, and
 * GetDataByPlanID flattens a plan's links into a delimited string. The two delete methods remove
 * the links that touch a Guid, either in both directions or only where it is the target.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;
using System.Data;
using System.Data.SqlClient;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 项目进度计划 Link 数据访问
    /// </summary>
    public class ProjectPlanLink :NSDAOBase 
    {
        //Project_ProjectPlan_Link
        /// <summary>
        /// 构造
        /// </summary>
        public ProjectPlanLink()
        {
            TableName = "Project_ProjectPlan_Link";
        }
        #region 插入方法
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public ReturnCode Insert(ProjectPlanLinkEntity  link)
        {
            // @@IDENTITY, returned as column ID, gives the new row's key, which is read back only
            // when exactly one row arrives.
            string sql = "insert into " + TableName + " (ProjectPlanID,FromGuid,ToGuid,LinkType,LagDays,CreateUserID,UpdateUserID) values " +
                " (@ProjectPlanID,@FromGuid,@ToGuid,@LinkType,@LagDays,@CreateUserID,@UpdateUserID) select @@IDENTITY as ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ProjectPlanID", SqlDbType.BigInt,0,link.ProjectPlanID);
            ps.addParameter("@FromGuid", SqlDbType.VarChar,56,link.FromGuid);
            ps.addParameter("@ToGuid", SqlDbType.VarChar,56,link.ToGuid);
            ps.addParameter("@LinkType", SqlDbType.Int,0,link.LinkType);
            ps.addParameter("@LagDays", SqlDbType.Int,0,link.LagDays);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt,0,link.CreateUserID);
            ps.addParameter("@UpdateUserID", SqlDbType.BigInt,0,link.UpdateUserID);
            DataTable dt = new DataTable();
            ReturnCode ret= DataSource.Query(sql, ps, dt);
            if (dt != null && dt.Rows.Count == 1)
            {
                link.ID = dt.Rows[0]["ID"].CNullToInt64();
            }
            return ret;
            
            }
        #endregion

        #region 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public NSList<ProjectPlanLinkEntity> QueryByCondition(string condition)            
        {
            // Each end of the link is resolved to a work item by Guid within the same
            // ProjectPlanID. A Guid with no matching work item leaves FromWorkItemID or
            // ToWorkItemID null while the link row is still returned. The condition must start
            // with " and ".
            string sql = "select a.*,f.ID as FromWorkItemID,t.ID as ToWorkItemID  from " + TableName +
                " a left join Project_ProjectPlan_WorkItem f on f.Guid = a.FromGuid and a.ProjectPlanID=f.ProjectPlanID " +
                "  left join Project_ProjectPlan_WorkItem t on t.Guid = a.ToGuid and a.ProjectPlanID=t.ProjectPlanID where 1=1 " + condition;
            
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            NSList<ProjectPlanLinkEntity> enList = new NSList<ProjectPlanLinkEntity>(dt);
            return enList;
        }
        /// <summary>
        /// 以字符串格式返回某个项目计划的Link
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <returns></returns>
        public StringBuilder GetDataByPlanID(long projectPlanID)
        {
            // Each link becomes six fields, each followed by ';', plus one more ';' that closes
            // the record, so records end in ';;':
            // ID;FromGuid;ToGuid;LinkTypeName;IsCritical;LagDays;; . With no links, the returned
            // builder is empty.
            StringBuilder sb = new StringBuilder();
            NSList <ProjectPlanLinkEntity> list= QueryByCondition(" and a.ProjectPlanID="+projectPlanID);
            if (list != null && list.Count>0)
            {
                foreach (ProjectPlanLinkEntity en in list)
                {
                    sb.Append(en.ID).Append(";");
                    sb.Append(en.FromGuid).Append(";");
                    sb.Append(en.ToGuid).Append(";");
                    sb.Append(en.LinkTypeName).Append(";");
                    sb.Append(en.IsCritical).Append(";");
                    sb.Append(en.LagDays).Append(";");
                    sb.Append(";");
                }
            }

            return sb;

        }
        #endregion

        #region 批量插入
        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode BatchInsert(List<ProjectPlanLinkEntity> list)
        {
            // Starting at Code 100 means an empty list returns 100. Inserts run one at a time with
            // no shared transaction, and the loop stops at the first negative code and returns it.
            // Links inserted before that failure stay in the table.
            ReturnCode ret = new ReturnCode();
            ret.Code = 100;
            foreach (ProjectPlanLinkEntity en in list)
            {
                ret = Insert(en);
                if (ret.Code < 0)
                {
                    break;
                }
            }
            return ret;
        }
        #endregion

        #region 删除Link
        /// <summary>
        /// 删除计划中与某个Guid相连的所有link
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public ReturnCode Delete(long projectPlanID,string guid)
        {
            // Links are removed wherever the Guid is at either end, limited to the given plan; a
            // null guid is sent as an empty string.
            string sql = "delete "+ TableName + " where ProjectPlanID=" + projectPlanID + " and (ToGuid=@Guid or FromGuid=@Guid)";
            ParameterList ps = new ParameterList();
            ps.addParameter("@Guid", SqlDbType.VarChar, 56, guid ?? "");
            return DataSource.Execute(sql, ps);
        }
        /// <summary>
        /// 删除 一个从某个Guid外接过来的所有的link
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public ReturnCode DeletePredecessorLink(long projectPlanID, string guid)
        {
             // Only links that point into the Guid are removed, so links leaving it remain.
             string sql = "delete "+ TableName + " where ProjectPlanID=" + projectPlanID + " and ToGuid=@Guid ";
            ParameterList ps = new ParameterList();
            ps.addParameter("@Guid", SqlDbType.VarChar, 56, guid ?? "");
            return DataSource.Execute(sql, ps);
        }
        #endregion
        
    }
}
