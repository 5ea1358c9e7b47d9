/*
 * Reads and writes rows of the Project_Revisit_Company table through the DataSource query helpers,
 * one row per graded revisit of a company on a project. Add inserts a row and returns its new
 * identity, Update and Delete find a row by ID, and Exists, GetModel and GetList read rows back.
 * GetModel and GetList both turn rows into entities through DataRowToModel, so a new column has to
 * be added to the insert, the update and that mapping together. Every value except the
 * caller-built WHERE text in GetList is sent as a typed parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// Holds no fields; each method builds its own SQL and parameter list, so an instance needs no
    /// setup before use.
    /// </summary>
    public class ProjectRevisitCompanyDao
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(long ID)
        {
            // Counts rows with the given ID; the result is true only when the count text is
            // exactly "1", so an ID with no row gives false.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from Project_Revisit_Company");
            strSql.Append(" where ID=@ID");
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable table = new DataTable();
            DataSource.Query(strSql.ToString(), list, table);
            return table.Rows[0][0].ToString() == "1";
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public Int64 Add(ProjectRevisitCompanyEntity model)
        {
            // The INSERT and select @@IDENTITY run as one batch, so the identity of the new row
            // comes back as the first cell of the result table. ProjectID, CompanyID, RevisitType
            // and the Create fields are written only here, because Update does not set them.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_Revisit_Company(");
            strSql.Append("ProjectID,CompanyID,GradeCooperate,GradeEffective,GradeTimely,GradeClean,RevisitType,Remark,GradeTotal,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,VisitDate,VisitUser)");
            strSql.Append(" values (");
            strSql.Append("@ProjectID,@CompanyID,@GradeCooperate,@GradeEffective,@GradeTimely,@GradeClean,@RevisitType,@Remark,@GradeTotal,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@VisitDate,@VisitUser)");
            strSql.Append(";select @@IDENTITY");
            ParameterList list = new ParameterList();
            list.addParameter("@ProjectID", SqlDbType.BigInt, 8, model.ProjectID);
            list.addParameter("@CompanyID", SqlDbType.BigInt, 8, model.CompanyID);
            list.addParameter("@GradeCooperate", SqlDbType.Int, 4, model.GradeCooperate);
            list.addParameter("@GradeEffective", SqlDbType.Int, 4, model.GradeEffective);
            list.addParameter("@GradeTimely", SqlDbType.Int, 4, model.GradeTimely);
            list.addParameter("@GradeClean", SqlDbType.Int, 4, model.GradeClean);
            list.addParameter("@RevisitType", SqlDbType.Int, 4, model.RevisitType);
            list.addParameter("@Remark", SqlDbType.VarChar, -1, model.Remark);
            list.addParameter("@GradeTotal", SqlDbType.Int, 4, model.GradeTotal);
            list.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            list.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            list.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
			list.addParameter("@VisitDate", SqlDbType.Date, 0, model.VisitDate);
			list.addParameter("@VisitUser", SqlDbType.VarChar, 100, model.VisitUser);
            DataTable table = new DataTable();
            ReturnCode rc= DataSource.Query(strSql.ToString(), list, table);
            // The new ID is the single value in row 0, column 0 of the batch result, converted to
            // Int64 with PublicFuction.CNullToInt64.
            return PublicFuction.CNullToInt64(table.Rows[0][0]);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public ReturnCode Update(ProjectRevisitCompanyEntity model)
        {
            // Rewrites the grades, total, remark, update audit fields and visit data of the row
            // whose ID is model.ID. ProjectID, CompanyID, RevisitType, CreateDateTime and
            // CreateUserID keep their inserted values. The ReturnCode from Execute goes straight
            // back to the caller.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_Revisit_Company set ");
            strSql.Append("GradeCooperate=@GradeCooperate,");
            strSql.Append("GradeEffective=@GradeEffective,");
            strSql.Append("GradeTimely=@GradeTimely,");
            strSql.Append("GradeClean=@GradeClean,");
            strSql.Append("GradeTotal=@GradeTotal,");
            strSql.Append("Remark=@Remark,");
            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID,");
			strSql.Append("VisitDate=@VisitDate,");
			strSql.Append("VisitUser=@VisitUser");
            strSql.Append(" where ID=@ID");
            ParameterList list = new ParameterList();
            list.addParameter("@GradeCooperate", SqlDbType.Int, 4, model.GradeCooperate);
            list.addParameter("@GradeEffective", SqlDbType.Int, 4, model.GradeEffective);
            list.addParameter("@GradeTimely", SqlDbType.Int, 4, model.GradeTimely);
            list.addParameter("@GradeClean", SqlDbType.Int, 4, model.GradeClean);
            list.addParameter("@GradeTotal", SqlDbType.Int, 4, model.GradeTotal);
            list.addParameter("@Remark", SqlDbType.VarChar, -1, model.Remark);
            list.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
			list.addParameter("@VisitDate", SqlDbType.Date, 0, model.VisitDate);
			list.addParameter("@VisitUser", SqlDbType.VarChar, 100, model.VisitUser);
            list.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            return DataSource.Execute(strSql.ToString(), list);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public ReturnCode Delete(long ID)
        {
            // Removes the row with the given ID and hands back DataSource's ReturnCode unchanged.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Project_Revisit_Company ");
            strSql.Append(" where ID=@ID");
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            return DataSource.Execute(strSql.ToString(), list);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProjectRevisitCompanyEntity GetModel(long ID)
        {
            // Selects at most one row by ID with select *, so every column that DataRowToModel
            // reads is present in the result.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 * from Project_Revisit_Company ");
            strSql.Append(" where ID=@ID");
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ProjectRevisitCompanyEntity model = new ProjectRevisitCompanyEntity();
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), list, dt);
            // An ID with no row gives null rather than an empty entity, so callers must check for
            // null.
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
        /// Maps one row to a new entity by column name, and the row must carry every named column
        /// or the DataRow indexer throws. Numbers and dates go through the PublicFuction
        /// conversions. Remark and VisitUser use ToString, which turns a database NULL (DBNull)
        /// into an empty string.
        /// </summary>
        public ProjectRevisitCompanyEntity DataRowToModel(DataRow row)
        {
            var model = new ProjectRevisitCompanyEntity
            {
                ID = PublicFuction.CNullToInt64(row["ID"]),
                ProjectID = PublicFuction.CNullToInt64(row["ProjectID"]),
                CompanyID = PublicFuction.CNullToInt64(row["CompanyID"]),
                GradeClean = PublicFuction.CNullToInt(row["GradeClean"]),
                GradeCooperate = PublicFuction.CNullToInt(row["GradeCooperate"]),
                GradeEffective = PublicFuction.CNullToInt(row["GradeEffective"]),
                GradeTimely = PublicFuction.CNullToInt(row["GradeTimely"]),
                RevisitType = PublicFuction.CNullToInt(row["RevisitType"]),
                Remark = row["Remark"].ToString(),
                GradeTotal = PublicFuction.CNullToInt(row["GradeTotal"]),
                CreateDateTime = PublicFuction.CNullToDate(row["CreateDateTime"]),
                CreateUserID = PublicFuction.CNullToInt64(row["CreateUserID"]),
                UpdateDateTime = PublicFuction.CNullToDate(row["UpdateDateTime"]),
                UpdateUserID = PublicFuction.CNullToInt64(row["UpdateUserID"]),
				VisitDate = PublicFuction.CNullToDate(row["VisitDate"]),
				VisitUser = row["VisitUser"].ToString()
            };
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ProjectRevisitCompanyEntity> GetList(string strWhere)
        {
            // strWhere is appended as raw SQL after " where ", so it must be a complete condition.
            // An empty or all-space string returns every row, and a null string throws at Trim.
            string sql = "select *  FROM Project_Revisit_Company ";
            if (strWhere.Trim() != "")
            {
                sql = sql + " where " + strWhere;
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, new ParameterList(), dt);
            // The list is sized to the row count up front and filled in table order, with one
            // entity per row built by DataRowToModel.
            List<ProjectRevisitCompanyEntity> list=new List<ProjectRevisitCompanyEntity>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                list.Add(DataRowToModel(row));
            }
            return list;
        }
    }
}
