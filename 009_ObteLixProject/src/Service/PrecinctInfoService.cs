/*
 * Manages precinct records, each paired with a house-info record handled through the same DAO.
 * Save and Delete keep the pair in step, and deletion is refused while projects exist under the
 * precinct.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Model;
using ObteLix.Project.Dao;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 楼盘信息
    /// </summary>
    public class PrecinctInfoService
    {
        PrecinctInfoDao dao = new PrecinctInfoDao();

        public PrecinctInfo Get(long id)
        {
            return dao.GetModel(id);
        }

        public PrecinctInfo GetExtend(long id)
        {
            return dao.GetExtend(id);
        }

        public long Save(PrecinctInfo model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                // An existing precinct's house info is updated with the same name and department
                // before the precinct itself is updated.
                dao.UpdateHouseInfo(model.ID, model.PrecinctName,model.DepartmentID);
                dao.Update(model);
            }
            else
            {
                // For a new precinct, the house info is created first and its returned ID is
                // stored in HouseID, so the precinct row is added with it.
                model.HouseID = dao.AddHouseInfo(model.PrecinctName, model.DepartmentID);
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                model.ID = dao.Add(model);
            }
            return model.ID;
        }

        public long Add(PrecinctInfo model)
        {
            return dao.Add(model);
        }

        public ReturnCode Update(PrecinctInfo model)
        {
            return dao.Update(model);
        }

        public ReturnCode Delete(long ID)
        {
            ReturnCode rev = new ReturnCode();
            // When projects exist, nothing is deleted and only Summary is set on a fresh
            // ReturnCode.
            if (dao.ExistsProject(ID))
            {
                rev.Summary = "该楼盘下已经存在项目，无法删除！";
            }
            else
            {
                dao.DeleteHouseInfo(ID);
                rev = dao.Delete(ID);
            }
            return rev;
        }

        public List<PrecinctInfo> GetList(string strWhere)
        {
            return dao.GetList(strWhere);
        }

        public DataTable ExistsName(long id, string name)
        {
            return dao.ExistsName(id, name);
        }

        public void DeleteByCompany(long buildid) 
        {
            // Each of the company's precincts is deleted in turn, so those holding projects stay
            // while the rest go. The individual results are not collected.
            List<PrecinctInfo> list = this.GetList(" BuildCompanyID =" + buildid) as List<PrecinctInfo>;
            foreach (PrecinctInfo p in list) 
            {
                this.Delete(p.ID);
            }
        }
    }
}
