/*
 * Thin service over ProjectRevisitDao. Save stamps the audit fields and chooses between update and
 * insert, while the other methods forward directly to the DAO.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;
using COSystemLib.Ado;

namespace ObteLix.Project.Service
{
    public class ProjectRevisitService
    {
        ProjectRevisitDao dao = new ProjectRevisitDao();
        public ProjectRevisitEntity Get(long id)
        {
            return dao.GetModel(id);
        }

        public long Save(ProjectRevisitEntity model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            // An insert happens when the ID is 0 or no row exists for it. The insert stamps the
            // create fields and writes the generated ID back to the model.
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                dao.Update(model);
            }
            else
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                model.ID = dao.Add(model);
            }
            return model.ID;
        }

        /// <summary>
        /// No audit fields are set on this path, unlike Save.
        /// </summary>
        public long Add(ProjectRevisitEntity model)
        {
            return dao.Add(model);
        }

        public COSystemLib.Base.ReturnCode Update(ProjectRevisitEntity model)
        {
            return dao.Update(model);
        }

        public COSystemLib.Base.ReturnCode Delete(long ID)
        {
            return dao.Delete(ID);
        }

        public List<ProjectRevisitEntity> GetList(string strWhere)
        {
            return dao.GetList(strWhere);
        }

        public List<ProjectRevisitEntity> GetListByProject(long projectid)
        {
            // The raw filter sorts by descending ID, for example "ProjectID=7 Order By ID DESC".
            return dao.GetList("ProjectID=" + projectid + " Order By ID DESC");
        }
    }
}
