/*
 * Manages a tree of partitions whose path is kept as text on each node. SetAncestorInfo builds
 * AncestorID, AncestorName, OrderStr and LayerID by appending the node to its parent's values.
 * Save keeps those fields current, Delete uses AncestorID to remove a whole subtree, and
 * GetAllListByPorjectId sorts by OrderStr to list a project's tree in order.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Dao;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.Project.Model;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 仿住建局分段信息
    /// </summary>
    public class PartitionService
    {
        PartitionDao dao = new PartitionDao();

        /// <summary>
        /// 实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PartitionEntity Get(long id)
        {
            return dao.GetModel(id);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="model"></param>
        /// <returns>保存后ID</returns>
        public long Save(PartitionEntity model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            // A zero ID, or one the DAO no longer finds, takes the insert path and gets a new ID.
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                SetAncestorInfo(model);
                dao.Update(model);
            }
            else
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                // AncestorID ends with the node's own ID, which exists only after Add. So the path
                // is set afterwards and written with a second Update.
                model.ID = dao.Add(model);
                if (model.ID != 0)
                {
                    dao.SetParentIsLeaf(false, model.ParentID);
                }
                SetAncestorInfo(model);
                dao.Update(model);
            }
            return model.ID;
        }

        public long Add(PartitionEntity model)
        {
            return dao.Add(model);
        }

        public ReturnCode Update(PartitionEntity model)
        {
            return dao.Update(model);
        }

        public ReturnCode Delete(long ID)
        {
            // The node is read before deletion so that its ParentID is still known afterwards.
            PartitionEntity entity = this.Get(ID);
            // For ID 5, the filter matches every AncestorID containing "|5|". This covers node 5
            // and all its descendants but not "|15|", because the bars bound the number.
            ReturnCode returnCode = dao.Delete(" AncestorID like '%|" + ID + "|%'");//级联删除子节点
            //删除后设置父节点的IsLeaf状态
            if (entity != null)
            {
                long parentid = entity.ParentID;
                bool isLeaf = dao.GetIsLeaf(parentid);
                dao.SetParentIsLeaf(isLeaf, parentid);
            }
            return returnCode;
        }

        public List<PartitionEntity> GetList(string where)
        {
            return dao.GetList(where);
        }

        public List<PartitionEntity> GetListByParentId(long parentid)
        {
            string strWhere = string.Format("ParentID={0} ORDER BY OrderID", parentid);
            return dao.GetList(strWhere);
        }

        public List<PartitionEntity> GetListByPorjectId(long projectid)
        {
            string strWhere = string.Format("ProjectID={0} AND ParentID=0 ORDER BY OrderID", projectid);
            return dao.GetList(strWhere);
        }

        /// <summary>
        /// 根据项目ID获取所有分段构件
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public List<PartitionEntity> GetAllListByPorjectId(long projectid)
        {
            // Each OrderStr segment is padded to five digits, so text order is tree order. For
            // example, "|00002|00010|" sorts after its parent "|00002|" and before "|00003|".
            string where = string.Format("ProjectID={0}  ORDER BY OrderStr", projectid);
            return dao.GetList(where);
        }

        /// <summary>
        /// 设置构件父子关系信息
        /// </summary>
        /// <param name="entity"></param>
        private void SetAncestorInfo(PartitionEntity entity)
        {
            if (entity != null)
            {
                PartitionEntity parent = null;
                // Root defaults: a node with ID 7, name A and OrderID 3 gets AncestorID "|0|7|",
                // AncestorName "|A|", OrderStr "|00003|" and LayerID 1.
                string ancestorID = "|0|";
                string ancestorName = "|";
                string orderStr = "|";
                int layerID = 1;
                if (entity.ParentID != 0)
                {
                    // A nonzero ParentID that is not found falls back to the root defaults.
                    parent = this.Get(entity.ParentID);
                }
                if (parent != null)
                {
                    ancestorID = parent.AncestorID;
                    ancestorName = parent.AncestorName;
                    orderStr = parent.OrderStr;
                    layerID = parent.LayerID + 1;
                }
                entity.AncestorID = ancestorID + entity.ID + "|";
                entity.AncestorName = ancestorName + entity.PartitionName + "|";
                entity.OrderStr = orderStr + entity.OrderID.ToString().PadLeft(5, '0') + "|";
                entity.LayerID = layerID;
            }
        }
    }
}
