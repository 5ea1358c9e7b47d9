/*
 * Wraps ProjectInfoDao for project records, and most methods forward their arguments unchanged.
 * Save stamps the update time and user, then either updates an existing row or inserts a new one
 * with creation stamps and a file id. For an inserted project with ProjectType 1 it also creates a
 * storehouse linked to the new id. Delete removes the project's storehouses before deleting the
 * project row.
 */
using System;
using System.Collections.Generic;
using System.Data;

using COSystemLib.Ado;
using COSystemLib.Base;

using ObteLix.Project.Common;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;
using WyglClass.StoreHouse;

namespace ObteLix.Project.Service
{
    public class ProjectInfoService
    {
        /// <summary>
        /// One dao instance per service object, shared by every method.
        /// </summary>
        private ProjectInfoDao dao = new ProjectInfoDao();
        /// <summary>
        /// 获取model
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ProjectInfo Get(long id)
        {
            return dao.GetModel(id);
        }

        /// <summary>
        /// 获取model包括forzen
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ProjectInfo GetExtend(long id)
        {
            return dao.GetModelExtend(id);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="model"></param>
        /// <returns>新增:newid|修改:0为:修改</returns>
        public long Save(ProjectInfo model)
        {
            // The current user id is read once and used for the update stamp, the creation stamp
            // and the storehouse user arguments.
            var userId = SystemUsers.UserID;   //当前登录用户 

            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = userId;

            // An ID of 0, or a non-zero ID that Exists does not find, takes the insert path, and
            // model.ID is then replaced by the id that Add returns.
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                dao.Update(model);
            }
            else
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = userId;

                //创建文件夹
                SystemFile file = new SystemFile();
                // FileID is set before Add so the inserted row carries it.
                model.FileID = file.getFileId();
                // The new id is written back into the model, so the storehouse call below and the
                // return value both use it.
                model.ID = dao.Add(model);

                //工程管理的项目，自动创建仓库
                if (model.ProjectType == 1)
                {
                    // Runs only on insert and only after Add, because model.ID is passed as the
                    // project link; changing ProjectType on a later update does not create a
                    // storehouse.
                    new WyglClass.StoreHouse.StoreHouse().add(model.BusinessID, model.ProjectName, model.OwnerDepartmentID.ToString(), model.ProjectManagerUserID.ToString(), userId.ToString(), userId.ToString(), "", model.ID);
                }
            }

            // On update this is the existing id, and on insert it is the newly added id.
            return model.ID;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns>新增返回ID，修改0为失败</returns>
        public long Add(ProjectInfo model)
        {
            return dao.Add(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Update(ProjectInfo model)
        {
            return dao.Update(model);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long ID)
        {
            //删除仓库
            new WyglClass.StoreHouse.StoreHouse().DeleteByProjectID(ID);
            // Storehouses are removed before the dao delete, with false passed as the dao's second
            // argument.
            return dao.Delete(ID, false);
        }


        /// <summary>
        /// 根据查询条件 where 获取List
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<ProjectInfo> GetList(string where)
        {
            return dao.GetList(where);
        }

        public DataTable GetIndexList(ProjectQuery query, Pager page, bool showAll, long userid, out int total)
        {
            // total is filled by the dao alongside the returned page of rows.
            return dao.GetIndexList(query, page, showAll, userid, out total);
        }

        /// <summary>
        /// 保存历史数据
        /// </summary>
        /// <param name="projectid">把传过来的项目保存到历史表</param>
        public void SaveHistory(long projectid)
        {
            dao.SaveHistory(projectid);
        }

        /// <summary>
        /// 把项目转成集团权限
        /// </summary>
        public void SetProjectInGroup(string companyID)
        {
            dao.SetProjectInGroup(companyID);
        }

        /// <summary>
        /// 设置项目的使用权限
        /// </summary>
        /// <param name="userid">操作人员</param>
        /// <param name="ids">一行一行传过来的项目ID同分隔符$,&amp;</param>
        /// <param name="values">整体传输过来的数据是要设置的权限值1代表写0代表读</param>
        public ReturnCode SetProjectRight(Int64 userid, string ids, string values)
        {
            return dao.SetProjectRight(userid, ids, values);
        }
    }
}
