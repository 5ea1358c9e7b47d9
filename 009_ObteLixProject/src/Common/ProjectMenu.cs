/*
 * Maps menu rows from CommonDao.GetMenu into menu objects and links them into a tree by matching
 * each item's private father id to other items' IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

namespace ObteLix.Project.Common
{
    public class ProjectMenu
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public List<ProjectMenu> Leaf { get; set; }

        public ProjectRole Role { get; set; }

        public int Layer { get; set; }

        public static IEnumerable<ProjectMenu> Parse(DataTable dt)
        {
            // This is deferred, so each enumeration of the result creates new ProjectMenu objects.
            var list = dt.Rows.Cast<DataRow>().Select<DataRow, ProjectMenu>(row => new ProjectMenu
            {
                ID = row["MenuID"].ToString(),
                Name = row["MenuName"].ToString(),
                Layer = Convert.ToInt32(row["Layer"]),
                Leaf = new List<ProjectMenu>(),
                Url = row["URL"].ToString(),
                fatherId = row["FatherMenuID"].ToString(),
                Role = (ProjectRole)Convert.ToInt32(row["MenuRight"].ToString().PadRight(4, '0'), 2)
            });
            return list;
        }

        public static IEnumerable<ProjectMenu> ParseTree(DataTable dt, int startLayer)
        {
            var projectMenu = Parse(dt);
            // Only rows at startLayer become roots, whatever their father id.
            var root = projectMenu.Where(a => a.Layer == startLayer).ToList();
            GetMenu(root, projectMenu);
            return root;
        }

        private static void GetMenu(List<ProjectMenu> root, IEnumerable<ProjectMenu> list)
        {
            foreach (var item in root)
            {
                // Each Where re-reads the rows into new objects. ToList pins the children, so the
                // instances filled by the recursion are the ones added. Recursion stops at items
                // that no row names as father.
                var subList = list.Where(a => a.fatherId == item.ID).ToList();
                GetMenu(subList, list);
                item.Leaf.AddRange(subList);
            }
        }

        private string fatherId = "";
    }
}
