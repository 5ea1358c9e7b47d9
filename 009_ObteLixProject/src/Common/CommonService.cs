/*
 * Service layer over CommonDao, where each public method forwards to one DAO call. GetList first
 * qualifies the default sort column with the table alias. The menu getters read one menu subtree
 * by a fixed parent prefix and build a tree from a fixed start layer with ProjectMenu.ParseTree.
 */
using System.Collections.Generic;
using System.Web;
using System.Data;
using COSystemLib.Ado;
using ObteLix.Project.Business;

namespace ObteLix.Project.Common
{
    public class CommonService
    {
        /// <summary>
        /// CommonDao holds no fields, so this one instance serves every call.
        /// </summary>
        private CommonDao dao = new CommonDao();

        /// <summary>
        /// 获取预算单位类型列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetProvideList(Provide type)
        {
            return this.dao.GetProvideList(type);
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctByBuild(long buildid)
        {
            return this.dao.GetPrecinctByBuild(buildid);
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetBuildList()
        {
            return this.dao.GetBuildList();
        }

        /// <summary>
        /// 根据表名获取列表数据
        /// </summary>
        /// <param name="table">表对象</param>
        /// <param name="pager">分页对象</param>
        /// <param name="count">总行数</param>
        /// <returns></returns>
        public DataTable GetList(CommonTable table, Pager pager, out int count)
        {
            // "ID" is the Pager default. Rewriting it as Prefix.ID (e.g. "p.ID") keeps the
            // ROW_NUMBER ordering on the main table when a joined table also has an ID column.
            // This changes the caller's Pager, and any other sort text passes unchanged.
            if (pager.OrderBy == "ID")
            {
                pager.OrderBy = table.Prefix + "." + pager.OrderBy; 
            }
            return this.dao.GetList(table,pager, out count);
            
        }

        public IEnumerable<ProjectMenu> GetProjectMenu()
        {
            // This reads menus under prefix 201005 rooted at layer 3, while the two report menus
            // below start at layer 4.
            DataTable dt = this.dao.GetMenu("201005");
            return ProjectMenu.ParseTree(dt, 3);
        }

        /// <summary>
        /// 预定统计菜单
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProjectMenu> GetReportMenu()
        {
            DataTable dt = this.dao.GetMenu("201090");
            return ProjectMenu.ParseTree(dt, 4);
        }

        /// <summary>
        /// 财务统计菜单
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProjectMenu> GetFinanceReportMenu()
        {
            DataTable dt = this.dao.GetMenu("202030");
            return ProjectMenu.ParseTree(dt, 4);
        }

        public bool CheckDepartment(long departmentid)
        {
            return this.dao.CheckDepartment(departmentid);
        }

        public string CheckProjectInfo(long id, string name, string number)
        {
            return this.dao.CheckProjectInfo(id, name, number);
        }
    }
}
