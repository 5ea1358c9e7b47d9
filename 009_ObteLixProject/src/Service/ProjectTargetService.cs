/*
 * Manages yearly targets through ProjectTargetDao. Reads, deletes and the year list all pass the
 * current user's ID to the DAO. Save updates an existing target; otherwise it inserts one, but
 * only when the department has no target for the same business type and year.
 */
using System;
using System.Linq;
using COSystemLib.Base;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;

using COSystemLib.Ado;

namespace ObteLix.Project.Service
{
    public class ProjectTargetService
    {
        #region

        ProjectTargetDao dao = new ProjectTargetDao();

        public ReturnCode Save(ProjectTargetEntity model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            ReturnCode rc = new ReturnCode();
            // The duplicate check only runs on insert, so an update can change the year without
            // it.
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                rc = dao.Update(model);
            }
            else
            {
                //查询该部门是否在指定年份生成年度指标
                ProjectTargetEntity exit = Get(model.BusinessType, model.DepartmentID, model.TargetYear);
                if (exit != null)
                {
                    // The duplicate case returns a ReturnCode with only Summary set, and nothing
                    // is written.
                    rc = new ReturnCode() { Summary = "该部门在" + model.TargetYear + "年已经设定过年度指标！" };
                }
                else
                {
                    model.CreateDateTime = DateTime.Now;
                    model.CreateUserID = SystemUsers.UserID;
                    long id = 0;
                    // The DAO reports the new ID through the out parameter, and it is copied back
                    // to the model.
                    rc = dao.Add(model, out id);
                    model.ID = id;
                }
            }
            return rc;
        }

        #endregion

        public ProjectTargetEntity Get(long id)
        {
            return dao.Query(" AND a.ID=" + id, SystemUsers.UserID).FirstOrDefault();
        }

        public ReturnCode Delete(long id)
        {
            return dao.Delete(id, SystemUsers.UserID);
        }

        public string GetAllYears()
        {
            return dao.GetAllYears(SystemUsers.UserID);
        }

        ProjectTargetEntity Get(int businessType, long departmentID, int targetYear)
        {
            // Business type 1, department 5 and year 2030 produce " AND BusinessType=1 AND
            // a.DepartmentID=5 AND TargetYear=2030".
            string where = string.Format(" AND BusinessType={0} AND a.DepartmentID={1} AND TargetYear={2}", businessType, departmentID, targetYear);
            return dao.Query(where, SystemUsers.UserID).FirstOrDefault();
        }
    }
}
