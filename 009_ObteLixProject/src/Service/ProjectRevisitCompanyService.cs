/*
 * Thin service over ProjectRevisitCompanyDao. Save stamps the update audit fields, picks update or
 * insert, and returns the record's ID; an insert also stamps the create fields. Add and Update
 * pass straight to the DAO without stamping anything.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;
using COSystemLib.Ado;

namespace ObteLix.Project.Service
{
    public class ProjectRevisitCompanyService
    {
        ProjectRevisitCompanyDao dao = new ProjectRevisitCompanyDao();
        public ProjectRevisitCompanyEntity Get(long id)
        {
            return dao.GetModel(id);
        }

        public long Save(ProjectRevisitCompanyEntity model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            // An ID of 0, or an ID with no stored row, leads to an insert, and the new ID from Add
            // overwrites model.ID.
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

        public long Add(ProjectRevisitCompanyEntity model)
        {
            return dao.Add(model);
        }

        public COSystemLib.Base.ReturnCode Update(ProjectRevisitCompanyEntity model)
        {
            return dao.Update(model);
        }

        public COSystemLib.Base.ReturnCode Delete(long ID)
        {
            return dao.Delete(ID);
        }

        public List<ProjectRevisitCompanyEntity> GetList(string strWhere)
        {
            return dao.GetList(strWhere);
        }

        public List<ProjectRevisitCompanyEntity> GetListByProject(long projectid)
        {
            // For project 12 the filter is "ProjectID=12 Order By ID DESC", so the newest record
            // comes first.
            return dao.GetList("ProjectID=" + projectid + " Order By ID DESC");
        }
    }
}
