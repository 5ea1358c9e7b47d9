/*
 * Reads and writes rows of the Project_ProjectPartition table, whose rows form a tree through
 * ParentID, using the COSystemLib DataSource helpers. Writes bind every value through a
 * ParameterList. Reads turn each row into a PartitionEntity with DataRowToModel, which GetModel
 * and GetList share, so single-row and filtered lookups give entities shaped the same way. Add
 * returns the identity the database assigns to the new row. SetParentIsLeaf writes the IsLeaf flag
 * of one row, and GetIsLeaf reports whether any row names a given ID as its ParentID.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// Holds no fields: every method builds its own SQL text and ParameterList per call, so no
    /// state carries from one call to the next.
    /// </summary>
    public class PartitionDao
    {
        #region 是否存在
        /// <summary>
        /// Counts rows with the given ID and compares the text of that count with "1". A count of 0
        /// gives "0" and returns false, and a count of 1 returns true. count(1) always yields
        /// exactly one row, so reading Rows[0][0] does not fail when the ID is missing.
        /// </summary>
        public bool Exists(Int64 ID)
        {
            String sql = @"select count(1) from Project_ProjectPartition where  ID = @ID";

            ParameterList para = new ParameterList();

            para.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), para, dt);

            return dt.Rows[0][0].ToString() == "1";
        }
        #endregion

        #region 添加
        public long Add(Model.PartitionEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_ProjectPartition(");
            strSql.Append("ParentID,ProjectID,PartitionCode,PartitionName,PartitionType,PartitionArea,SignBeginDate,SignEndDate,AncestorID,AncestorName,LayerID,OrderID,IsLeaf,OrderStr,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)");
            strSql.Append(" values (");
            strSql.Append("@ParentID,@ProjectID,@PartitionCode,@PartitionName,@PartitionType,@PartitionArea,@SignBeginDate,@SignEndDate,@AncestorID,@AncestorName,@LayerID,@OrderID,@IsLeaf,@OrderStr,@Remark,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID)");
            strSql.Append(";select @@IDENTITY");
            ParameterList ps = new ParameterList();
            ps.addParameter("@ParentID", SqlDbType.BigInt, 8, model.ParentID);
            ps.addParameter("@ProjectID", SqlDbType.BigInt, 8, model.ProjectID);
            ps.addParameter("@PartitionCode", SqlDbType.VarChar, 100, model.PartitionCode);
            ps.addParameter("@PartitionName", SqlDbType.VarChar, 100, model.PartitionName);
            ps.addParameter("@PartitionType", SqlDbType.Int, 4, model.PartitionType);
            // PartitionArea goes out as a Decimal parameter, while DataRowToModel reads it back by
            // parsing its text into a double.
            ps.addParameter("@PartitionArea", SqlDbType.Decimal, 9, model.PartitionArea);
            ps.addParameter("@SignBeginDate", SqlDbType.DateTime, 0, model.SignBeginDate);
            ps.addParameter("@SignEndDate", SqlDbType.DateTime, 0, model.SignEndDate);
            ps.addParameter("@AncestorID", SqlDbType.VarChar, 100, model.AncestorID);
            ps.addParameter("@AncestorName", SqlDbType.VarChar, 800, model.AncestorName);
            ps.addParameter("@LayerID", SqlDbType.Int, 4, model.LayerID);
            ps.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            ps.addParameter("@IsLeaf", SqlDbType.Int, 4, model.IsLeaf);
            ps.addParameter("@OrderStr", SqlDbType.VarChar, 100, model.OrderStr);
            ps.addParameter("@Remark", SqlDbType.VarChar, 800, model.Remark);
            ps.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            ps.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            ps.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), ps, dt);

            return Convert.ToInt32(dt.Rows[0][0]);
        }
        #endregion

        #region 更新
        /// <summary>
        /// Rewrites every column except ID, ProjectID, CreateDateTime and CreateUserID on the row
        /// whose ID equals model.ID. A partition therefore cannot be moved to another project
        /// through this method, and its creation stamp survives edits. The ReturnCode from
        /// DataSource.Execute is passed back unchanged, and an ID with no row updates nothing.
        /// </summary>
        public ReturnCode Update(Model.PartitionEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_ProjectPartition set ");
            strSql.Append("ParentID=@ParentID,");
            strSql.Append("PartitionCode=@PartitionCode,");
            strSql.Append("PartitionName=@PartitionName,");
            strSql.Append("PartitionType=@PartitionType,");
            strSql.Append("PartitionArea=@PartitionArea,");
            strSql.Append("SignBeginDate=@SignBeginDate,");
            strSql.Append("SignEndDate=@SignEndDate,");
            strSql.Append("AncestorID=@AncestorID,");
            strSql.Append("AncestorName=@AncestorName,");
            strSql.Append("LayerID=@LayerID,");
            strSql.Append("OrderID=@OrderID,");
            strSql.Append("IsLeaf=@IsLeaf,");
            strSql.Append("OrderStr=@OrderStr,");
            strSql.Append("Remark=@Remark,");
            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID");
            strSql.Append(" where ID=@ID");

            ParameterList ps = new ParameterList();
            ps.addParameter("@ParentID", SqlDbType.BigInt, 8, model.ParentID);
            ps.addParameter("@PartitionCode", SqlDbType.VarChar, 100, model.PartitionCode);
            ps.addParameter("@PartitionName", SqlDbType.VarChar, 100, model.PartitionName);
            ps.addParameter("@PartitionType", SqlDbType.Int, 4, model.PartitionType);
            ps.addParameter("@PartitionArea", SqlDbType.Decimal, 9, model.PartitionArea);
            ps.addParameter("@SignBeginDate", SqlDbType.DateTime, 0, model.SignBeginDate);
            ps.addParameter("@SignEndDate", SqlDbType.DateTime, 0, model.SignEndDate);
            ps.addParameter("@AncestorID", SqlDbType.VarChar, 100, model.AncestorID);
            ps.addParameter("@AncestorName", SqlDbType.VarChar, 800, model.AncestorName);
            ps.addParameter("@LayerID", SqlDbType.Int, 4, model.LayerID);
            ps.addParameter("@OrderID", SqlDbType.Int, 4, model.OrderID);
            ps.addParameter("@IsLeaf", SqlDbType.Int, 4, model.IsLeaf);
            ps.addParameter("@OrderStr", SqlDbType.VarChar, 100, model.OrderStr);
            ps.addParameter("@Remark", SqlDbType.VarChar, 800, model.Remark);
            ps.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            ps.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);

            return DataSource.Execute(strSql.ToString(), ps);
        }
        #endregion

        #region 删除(单条)
        /// <summary>
        /// Removes only the row with this ID; rows that name it as their ParentID are not touched
        /// by this statement.
        /// </summary>
        public ReturnCode Delete(Int64 ID)
        {
            String sql = "delete from Project_ProjectPartition  where ID=@ID";

            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            return DataSource.Execute(sql, para);
        }
        #endregion

        #region 删除(批量)
        /// <summary>
        /// Unlike GetList, which drops a blank filter, this always writes where, so the argument
        /// must be a complete SQL condition.
        /// </summary>
        public ReturnCode Delete(string where)
        {
            String sql = "delete from Project_ProjectPartition  where " + where;

            return DataSource.Execute(sql, new ParameterList());
        }
        #endregion

        #region 对象实体
        /// <summary>
        /// Selects the row by ID and maps it through DataRowToModel. Returns null when no row
        /// matches, so callers must test for null rather than expect an empty entity.
        /// </summary>
        public Model.PartitionEntity GetModel(Int64 ID)
        {
            String sql = @"select  ID,ParentID,ProjectID,PartitionCode,PartitionName,PartitionType,PartitionArea,SignBeginDate,SignEndDate,AncestorID,AncestorName,LayerID,OrderID,IsLeaf,OrderStr,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID from Project_ProjectPartition where ID=@ID";

            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), para, dt);

            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Builds a PartitionEntity field by field from the row; a null row gives an entity holding
        /// only its default values. Numeric and date columns are parsed from their text only when
        /// that text is non-empty. A database NULL arrives as DBNull, whose text is empty, so a
        /// NULL leaves the model's default in place. Each column named here must exist in the row's
        /// table, because the indexer is read before any check.
        /// </summary>
        public Model.PartitionEntity DataRowToModel(DataRow row)
        {
            Model.PartitionEntity model = new Model.PartitionEntity();
            if (row != null)
            {
                if (row["ID"] != null && row["ID"].ToString() != "")
                {
                    model.ID = long.Parse(row["ID"].ToString());
                }
                if (row["ParentID"] != null && row["ParentID"].ToString() != "")
                {
                    model.ParentID = long.Parse(row["ParentID"].ToString());
                }
                if (row["ProjectID"] != null && row["ProjectID"].ToString() != "")
                {
                    model.ProjectID = long.Parse(row["ProjectID"].ToString());
                }
                // String columns are checked only against a null reference, so a database NULL
                // here becomes an empty string rather than null.
                if (row["PartitionCode"] != null)
                {
                    model.PartitionCode = row["PartitionCode"].ToString();
                }
                if (row["PartitionName"] != null)
                {
                    model.PartitionName = row["PartitionName"].ToString();
                }
                if (row["PartitionType"] != null && row["PartitionType"].ToString() != "")
                {
                    model.PartitionType = int.Parse(row["PartitionType"].ToString());
                }
                if (row["PartitionArea"] != null && row["PartitionArea"].ToString() != "")
                {
                    // double.Parse and DateTime.Parse below read the cell text with the current
                    // culture's number and date formats.
                    model.PartitionArea = double.Parse(row["PartitionArea"].ToString());
                }
                if (row["SignBeginDate"] != null && row["SignBeginDate"].ToString() != "")
                {
                    model.SignBeginDate = DateTime.Parse(row["SignBeginDate"].ToString());
                }
                if (row["SignEndDate"] != null && row["SignEndDate"].ToString() != "")
                {
                    model.SignEndDate = DateTime.Parse(row["SignEndDate"].ToString());
                }
                if (row["AncestorID"] != null)
                {
                    model.AncestorID = row["AncestorID"].ToString();
                }
                if (row["AncestorName"] != null)
                {
                    model.AncestorName = row["AncestorName"].ToString();
                }
                if (row["LayerID"] != null && row["LayerID"].ToString() != "")
                {
                    model.LayerID = int.Parse(row["LayerID"].ToString());
                }
                if (row["OrderID"] != null && row["OrderID"].ToString() != "")
                {
                    model.OrderID = int.Parse(row["OrderID"].ToString());
                }
                if (row["IsLeaf"] != null && row["IsLeaf"].ToString() != "")
                {
                    model.IsLeaf = int.Parse(row["IsLeaf"].ToString());
                }
                if (row["OrderStr"] != null)
                {
                    model.OrderStr = row["OrderStr"].ToString();
                }
                if (row["Remark"] != null)
                {
                    model.Remark = row["Remark"].ToString();
                }
                if (row["CreateDateTime"] != null && row["CreateDateTime"].ToString() != "")
                {
                    model.CreateDateTime = DateTime.Parse(row["CreateDateTime"].ToString());
                }
                if (row["CreateUserID"] != null && row["CreateUserID"].ToString() != "")
                {
                    model.CreateUserID = long.Parse(row["CreateUserID"].ToString());
                }
                if (row["UpdateDateTime"] != null && row["UpdateDateTime"].ToString() != "")
                {
                    model.UpdateDateTime = DateTime.Parse(row["UpdateDateTime"].ToString());
                }
                if (row["UpdateUserID"] != null && row["UpdateUserID"].ToString() != "")
                {
                    model.UpdateUserID = long.Parse(row["UpdateUserID"].ToString());
                }
            }
            return model;
        }
        #endregion

        #region 对象实体列表
        /// <summary>
        /// Selects every column and adds the caller's condition after where only when it is not
        /// blank, then maps each row of the first result table through DataRowToModel. A blank or
        /// whitespace-only strWhere returns every row, and a null one throws on Trim. When nothing
        /// matches, the result is an empty list, not null.
        /// </summary>
        public List<Model.PartitionEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ID,ParentID,ProjectID,PartitionCode,PartitionName,PartitionType,PartitionArea,SignBeginDate,SignEndDate,AncestorID,AncestorName,LayerID,OrderID,IsLeaf,OrderStr,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID ");
            strSql.Append(" FROM Project_ProjectPartition ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            List<Model.PartitionEntity> models = new List<Model.PartitionEntity>();
            // Each row becomes its own entity in result order; the list keeps no link back to the
            // DataSet.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                models.Add(DataRowToModel(row));
            }
            return models;
        }
        #endregion

        /// <summary>
        /// 设置父级节点是否为叶子节点
        /// </summary>
        /// <param name="isLeaf"></param>
        /// <param name="id"></param>
        public void SetParentIsLeaf(bool isLeaf, long id)
        {
            // Writes the given flag onto the single row whose ID is id. The value is taken as
            // given, with no look at that row's children; GetIsLeaf is the method here that checks
            // for children.
            String sql = "UPDATE Project_ProjectPartition SET IsLeaf=@isLeaf where  ID = @ID";

            ParameterList para = new ParameterList();
            para.addParameter("@isLeaf", SqlDbType.BigInt, 8, isLeaf);
            para.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataSource.Execute(sql.ToString(), para);
        }

        /// <summary>
        /// 查节点是否是子级节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetIsLeaf(long id)
        {
            // The EXISTS clause does not depend on the outer row. The outer select therefore
            // returns every row of the table when any row has ParentID equal to id, and no rows
            // otherwise. An empty result means id has no children, so the method returns true.
            // Example: with one child pointing at id and ten rows in the table, ten rows come back
            // and the result is false.
            String sql = @"SELECT 1 FROM Project_ProjectPartition WHERE EXISTS (SELECT 1 FROM Project_ProjectPartition WHERE ParentID=@ID)";

            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt.Rows.Count == 0;
        }
    }
}
