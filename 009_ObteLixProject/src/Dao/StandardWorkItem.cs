/*
 * Stores a tree of standard work items in Project_StandardWorkItem. Each row keeps path strings
 * derived from its parent: AncestorID, AncestorName, OrderStr and LayerID. Save inserts or updates
 * an item; a new item is inserted first to get an ID, then its paths are built from the parent and
 * written back, and the parent is flagged as having children. Delete(Int64) removes an item
 * together with every row whose AncestorID path contains it, then recomputes the parent's IsLeaf.
 * QueryByIDs loads chosen items in tree order by sorting on OrderStr.
 */
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using ObteLix.Project.Model;
using System;

namespace ObteLix.Project.Dao
{
    public class StandardWorkItem : NSDAOBase
    {
        public StandardWorkItem()
            : base()
        {
            // QueryByIDs builds its SQL from TableName, while the other statements here name the
            // table directly.
            this.TableName = "Project_StandardWorkItem";
        }

        /// <summary>
        /// Inserts every column in one batch and reads the new identity from the first cell of the
        /// result. The value passes through Convert.ToInt32 before widening to Int64, so an
        /// identity above Int32.MaxValue throws OverflowException.
        /// </summary>
        public Int64 Add(StandardWorkItemEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_StandardWorkItem(");
            strSql.Append("WorkItemName ,OrderID ,ParentID ,AncestorID ,AncestorName ,IsLeaf ,LayerID ,OrderStr ,Remark ,IsMilestone ,CreateDateTime ,CreateUserID ,UpdateDateTime ,UpdateUserID,Duration)");
            strSql.Append(" values (");
            strSql.Append("@WorkItemName ,@OrderID ,@ParentID ,@AncestorID ,@AncestorName ,@IsLeaf ,@LayerID ,@OrderStr ,@Remark ,@IsMilestone ,@CreateDateTime ,@CreateUserID ,@UpdateDateTime ,@UpdateUserID,@Duration)");
            // The identity select runs in the same batch as the insert, so the one Query call
            // returns both the insert's effect and its new ID.
            strSql.Append(";select @@IDENTITY");
            ParameterList p = new ParameterList();
            p.addParameter("@ParentID", SqlDbType.BigInt, 8, model.ParentID);
            p.addParameter("@WorkItemName", SqlDbType.VarChar, 100, model.WorkItemName);
            p.addParameter("@AncestorID", SqlDbType.VarChar, 100, model.AncestorID);
            p.addParameter("@AncestorName", SqlDbType.VarChar, 800, model.AncestorName);
            p.addParameter("@Duration", SqlDbType.Int, 4, model.Duration);

            p.addParameter("@LayerID", SqlDbType.Int, 4, model.LayerID);
            p.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            p.addParameter("@IsLeaf", SqlDbType.Int, 4, model.IsLeaf);
            p.addParameter("@OrderStr", SqlDbType.VarChar, 100, model.OrderStr);
            p.addParameter("@Remark", SqlDbType.VarChar, 800, model.Remark);
            p.addParameter("@IsMilestone", SqlDbType.Int, 0, model.IsMilestone);

            p.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), p, dt);
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Writes every column except ParentID and the creation fields, so an edit keeps the
        /// original creator and never moves a node under another parent.
        /// </summary>
        public ReturnCode Update(StandardWorkItemEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_StandardWorkItem set ");
            strSql.Append("WorkItemName=@WorkItemName,");
            strSql.Append("AncestorID=@AncestorID,");
            strSql.Append("AncestorName=@AncestorName,");
            strSql.Append("LayerID=@LayerID,");
            strSql.Append("OrderID=@OrderID,");
            strSql.Append("IsLeaf=@IsLeaf,");
            strSql.Append("OrderStr=@OrderStr,");
            strSql.Append("Duration=@Duration,");
            strSql.Append("Remark=@Remark,");
            strSql.Append("IsMilestone=@IsMilestone,");

            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID");
            strSql.Append(" where ID=@ID");
            ParameterList p = new ParameterList();
            p.addParameter("@WorkItemName", SqlDbType.VarChar, 100, model.WorkItemName);
            p.addParameter("@AncestorID", SqlDbType.VarChar, 100, model.AncestorID);
            p.addParameter("@AncestorName", SqlDbType.VarChar, 800, model.AncestorName);
            p.addParameter("@LayerID", SqlDbType.Int, 4, model.LayerID);
            p.addParameter("@Duration", SqlDbType.Int, 4, model.Duration);
            p.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            p.addParameter("@IsLeaf", SqlDbType.Int, 4, model.IsLeaf);
            p.addParameter("@OrderStr", SqlDbType.VarChar, 100, model.OrderStr);
            p.addParameter("@Remark", SqlDbType.VarChar, 800, model.Remark);
            p.addParameter("@IsMilestone", SqlDbType.Int, 0, model.IsMilestone);

            p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            p.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            return DataSource.Execute(strSql.ToString(), p);
        }

        /// <summary>
        /// The where text is appended verbatim after "where", and every matching row is deleted;
        /// Delete(Int64) builds that text from an ID.
        /// </summary>
        public ReturnCode Delete(string where)
        {
            string sql = "delete from Project_StandardWorkItem " + " where " + where;
            return DataSource.Execute(sql, new ParameterList());
        }


        /// <summary>
        ///保存
        /// </summary>
        public long Save(StandardWorkItemEntity model)
        {
            // The update stamp is set before branching, so both the edit and the insert path write
            // it.
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;

            if (model.ID != 0) //编辑
            {
                // Paths are re-derived from the current parent row before Update stores them.
                SetAncestorInfo(model);
                this.Update(model);
            }
            else //新增
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                // The insert must come first because AncestorID ends with the item's own ID; the
                // Update after SetAncestorInfo then stores the finished paths.
                model.ID = this.Add(model);
                //更新父节点是否有子节点
                if (model.ID != 0)
                {
                    // The parent is marked as having children as soon as the insert returns a
                    // non-zero ID.
                    SetParentIsLeaf(false, model.ParentID);
                }
                SetAncestorInfo(model);
                this.Update(model);
            }
            return model.ID;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(Int64 ID)
        {
            // The row is read before deleting because its ParentID is still needed afterwards to
            // refresh the parent.
            var entity = Query<StandardWorkItemEntity>(ID);
            // Delimiters on both sides of the ID match the item and all its descendants, since
            // their paths contain that segment. For example, ID 7 matches "|0|7|" and "|0|7|12|"
            // but not "|0|17|".
            ReturnCode result = Delete(" AncestorID like '%|" + ID + "|%'");

            //更新父节点是否有子节点
            if (entity != null)
            {
                var parentID = entity.ParentID;
                // GetIsLeaf runs after the delete, so the parent becomes a leaf again only when no
                // other child row remains.
                bool isLeaf = GetIsLeaf(parentID);
                SetParentIsLeaf(isLeaf, parentID);
            }

            return result;
        }

        /// <summary>
        /// 设置祖先信息
        /// </summary>
        private void SetAncestorInfo(Project.Model.StandardWorkItemEntity entity)
        {
            // A null entity is left alone and nothing is derived.
            if (entity != null)
            {
                Project.Model.StandardWorkItemEntity parentEntity = null;
                // These defaults apply to a root (ParentID 0) or to a parent that Query does not
                // return: the path starts at "|0|" and the layer is 1.
                string parentancestorID = "|0|";
                string parentancestorName = "|";
                string parentorderstr = "|";
                int parentlayerid = 1;
                if (entity.ParentID != 0)
                    parentEntity = Query<Project.Model.StandardWorkItemEntity>(entity.ParentID);
                if (parentEntity != null)
                {
                    parentancestorID = parentEntity.AncestorID;
                    parentancestorName = parentEntity.AncestorName;
                    parentorderstr = parentEntity.OrderStr;
                    parentlayerid = ((int)parentEntity.LayerID) + 1;
                }
                // Example: a root with ID 7, name "A" and OrderID 3 gets "|0|7|", "|A|", "|00003|"
                // and layer 1. Its child with ID 12, name "B" and OrderID 1 gets "|0|7|12|",
                // "|A|B|", "|00003|00001|" and layer 2.
                entity.AncestorID = parentancestorID + entity.ID + "|";
                entity.AncestorName = parentancestorName + entity.WorkItemName + "|";
                // Zero-padding to five digits makes string order follow numeric OrderID for values
                // up to 99999. PadLeft leaves longer numbers unpadded and uncut.
                entity.OrderStr = parentorderstr + entity.OrderID.ToString().PadLeft(5, '0') + "|";
                entity.LayerID = parentlayerid;
            }
        }

        /// <summary>
        /// 设置父节点是否是叶子节点
        /// </summary>
        private void SetParentIsLeaf(bool isLeaf, Int64 id)
        {
            // Changes only the IsLeaf column of the row with that ID; an ID with no row changes
            // nothing.
            string sql = @"UPDATE Project_StandardWorkItem SET IsLeaf=@isLeaf where  ID = @ID";
            ParameterList p = new ParameterList();
            p.addParameter("@isLeaf", SqlDbType.BigInt, 8, isLeaf);
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Execute(sql, p);
        }
        /// <summary>
        /// 是否叶子
        /// </summary>
        public bool GetIsLeaf(Int64 id)
        {
            // The outer select returns one row per table row whenever any row has ParentID equal
            // to @ID, and no rows otherwise. Only the row count matters: zero means the item has
            // no children.
            string sql = @"SELECT 1 FROM Project_StandardWorkItem WHERE EXISTS (SELECT 1 FROM Project_StandardWorkItem WHERE ParentID=@ID)";
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt.Rows.Count == 0;
        }
        /// <summary>
        /// 通过IDs获取实体列表
        /// </summary>
        public NSList<StandardWorkItemEntity> QueryByIDs(string ids)
        {
            // Null or empty input returns an empty list without querying.
            if (!string.IsNullOrEmpty(ids))
            {
                // Strips one leading and one trailing comma before splitting.
                if (ids.StartsWith(","))
                {
                    ids = ids.Substring(1);
                }
                if (ids.EndsWith(","))
                {
                    ids = ids.Substring(0, ids.Length - 1);
                }
                long parsedID;
                // Example: ",3, x,5," becomes "3, x,5", the tokens trim to "3", "x" and "5", "x"
                // fails TryParse, and the result is "3,5". Only tokens that parse as long reach
                // the SQL text.
                ids = string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out parsedID)));
                // When every token is rejected, an empty list is returned instead of running an
                // empty IN clause.
                if (ids.Length == 0)
                {
                    return new NSList<StandardWorkItemEntity>(new DataTable());
                }
                // Ordering by OrderStr places each parent before its children and sorts siblings
                // by OrderID.
                string sql = "select * from "
                             + TableName + " a where id in(" + ids + ") order by OrderStr";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                return new NSList<StandardWorkItemEntity>(dt);
            }
            return new NSList<StandardWorkItemEntity>(new DataTable());
        }
    }
}
