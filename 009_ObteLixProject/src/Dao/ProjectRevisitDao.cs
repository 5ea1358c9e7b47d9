/*
 * Reads and writes rows of the Project_Revisit table, each a graded revisit of a project, and runs
 * the paged Project_Revisited_Query procedure. Add, Update and Delete send typed parameters to
 * DataSource. Exists, GetModel and GetList read rows back and hand each one to DataRowToModel,
 * which fills an entity field by field and leaves NULL columns at their defaults. GetModel and
 * GetList name the same sixteen columns that DataRowToModel reads, so a new column must go into
 * both select lists, the mapping, the insert and the update. GetRevisitedList returns one page of
 * rows and passes the total row count back through an out parameter.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections.Generic;
using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
	/// <summary>
	/// Holds no fields; every method builds its SQL and parameters locally.
	/// </summary>
	public class ProjectRevisitDao
	{
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(long ID)
		{
			// True only when the count text is exactly "1"; an ID with no row gives false.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select count(1) from Project_Revisit");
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
		public Int64 Add(ProjectRevisitEntity model)
		{
			// The INSERT and select @@IDENTITY run as one batch, so the identity of the new row is
			// the first cell of the returned table. ProjectID and the Create fields are set only
			// here, because Update does not touch them.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into Project_Revisit(");
			strSql.Append("ProjectID,GradeWorkPlan,GradeQuality,GradeCooperate,GradeLabour,GradeMaterial,Remark,GradeTotal,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,VisitDate,VisitUser,Assess)");
			strSql.Append(" values (");
			strSql.Append("@ProjectID,@GradeWorkPlan,@GradeQuality,@GradeCooperate,@GradeLabour,@GradeMaterial,@Remark,@GradeTotal,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@VisitDate,@VisitUser,@Assess)");
			strSql.Append(";select @@IDENTITY");
			ParameterList list = new ParameterList();
			list.addParameter("@ProjectID",SqlDbType.BigInt,8, model.ProjectID);
			list.addParameter("@GradeWorkPlan",SqlDbType.Int,4, model.GradeWorkPlan);
			list.addParameter("@GradeQuality",SqlDbType.Int,4, model.GradeQuality);
			list.addParameter("@GradeCooperate",SqlDbType.Int,4, model.GradeCooperate);
			list.addParameter("@GradeLabour",SqlDbType.Int,4, model.GradeLabour);
			list.addParameter("@GradeMaterial",SqlDbType.Int,4, model.GradeMaterial);
			list.addParameter("@Remark",SqlDbType.VarChar,-1, model.Remark);
			list.addParameter("@GradeTotal",SqlDbType.Int,4, model.GradeTotal);
			list.addParameter("@CreateDateTime",SqlDbType.DateTime,0, model.CreateDateTime);
			list.addParameter("@CreateUserID",SqlDbType.BigInt,8, model.CreateUserID);
			list.addParameter("@UpdateDateTime",SqlDbType.DateTime,0, model.UpdateDateTime);
			list.addParameter("@UpdateUserID",SqlDbType.BigInt,8, model.UpdateUserID);
			list.addParameter("@VisitDate",SqlDbType.Date,0, model.VisitDate);
			list.addParameter("@VisitUser",SqlDbType.VarChar,100, model.VisitUser);
			list.addParameter("@Assess",SqlDbType.VarChar,0, model.Assess);
			DataTable table = new DataTable();
			var code=DataSource.Query(strSql.ToString(),list, table);
			// Returns the identity from row 0, column 0, converted with
			// PublicFuction.CNullToInt64.
			return PublicFuction.CNullToInt64(table.Rows[0][0]);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public ReturnCode Update(ProjectRevisitEntity model)
		{
			// Overwrites every grade, the total, the remark, the visit data, Assess and the update
			// audit fields of the row whose ID is model.ID. ProjectID, CreateDateTime and
			// CreateUserID keep their inserted values.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update Project_Revisit set ");
			strSql.Append("GradeWorkPlan=@GradeWorkPlan,");
			strSql.Append("GradeQuality=@GradeQuality,");
			strSql.Append("GradeCooperate=@GradeCooperate,");
			strSql.Append("GradeLabour=@GradeLabour,");
			strSql.Append("GradeMaterial=@GradeMaterial,");
			strSql.Append("Remark=@Remark,");
			strSql.Append("GradeTotal=@GradeTotal,");
			strSql.Append("UpdateDateTime=@UpdateDateTime,");
			strSql.Append("VisitDate=@VisitDate,");
			strSql.Append("UpdateUserID=@UpdateUserID,");
			strSql.Append("VisitUser=@VisitUser,");
			strSql.Append("Assess=@Assess");
			strSql.Append(" where ID=@ID");
			ParameterList list = new ParameterList();
			list.addParameter("@GradeWorkPlan",SqlDbType.Int,4, model.GradeWorkPlan);
			list.addParameter("@GradeQuality",SqlDbType.Int,4, model.GradeQuality);
			list.addParameter("@GradeCooperate",SqlDbType.Int,4, model.GradeCooperate);
			list.addParameter("@GradeLabour",SqlDbType.Int,4, model.GradeLabour);
			list.addParameter("@GradeMaterial",SqlDbType.Int,4, model.GradeMaterial);
			list.addParameter("@Remark",SqlDbType.VarChar,-1, model.Remark);
			list.addParameter("@GradeTotal",SqlDbType.Int,4, model.GradeTotal);
			list.addParameter("@UpdateDateTime",SqlDbType.DateTime,0, model.UpdateDateTime);
			list.addParameter("@UpdateUserID",SqlDbType.BigInt,8, model.UpdateUserID);
			list.addParameter("@VisitDate",SqlDbType.Date,0, model.VisitDate);
			list.addParameter("@VisitUser",SqlDbType.VarChar,100, model.VisitUser);
			list.addParameter("@Assess",SqlDbType.VarChar,0, model.Assess);
			list.addParameter("@ID",SqlDbType.BigInt,8, model.ID);
			return DataSource.Execute(strSql.ToString(),list);
		}
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public ReturnCode Delete(long ID)
		{
			// Deletes by ID and passes DataSource's ReturnCode back unchanged.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Project_Revisit ");
			strSql.Append(" where ID=@ID");
			ParameterList list = new ParameterList();
			list.addParameter("@ID", SqlDbType.BigInt,8, ID);
			return DataSource.Execute(strSql.ToString(), list);
		}
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ProjectRevisitEntity GetModel(long ID)
		{
			// Fetches at most one row by ID; an ID with no row gives null instead of an entity.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 ID,ProjectID,GradeWorkPlan,GradeQuality,GradeCooperate,GradeLabour,GradeMaterial,Remark,GradeTotal,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,VisitDate,VisitUser,Assess from Project_Revisit ");
			strSql.Append(" where ID=@ID");
			ParameterList list = new ParameterList();
			list.addParameter("@ID", SqlDbType.BigInt,8, ID);
			ProjectRevisitEntity model = new ProjectRevisitEntity();
			DataTable dt = new DataTable();
			DataSource.Query(strSql.ToString(), list, dt) ;
			if(dt.Rows.Count > 0)
			{
				return DataRowToModel(dt.Rows[0]);
			}
			else
			{
				return null;
			}
		}

		
		/// <summary>
		/// Starts from a new entity and copies each column only when the column is present and its
		/// text is not empty. A database NULL (DBNull) prints as an empty string, so NULL columns
		/// leave the entity's default values. A null row returns the untouched entity. Values pass
		/// through ToString and Parse, so dates make a round trip through the current culture's
		/// text form.
		/// </summary>
		public ProjectRevisitEntity DataRowToModel(DataRow row)
		{
			ProjectRevisitEntity model=new ProjectRevisitEntity();
			if (row != null)
			 {
				if(row["ID"]!=null && row["ID"].ToString()!="")
				{
					model.ID= long.Parse(row["ID"].ToString());
				}
				if(row["ProjectID"]!=null && row["ProjectID"].ToString()!="")
				{
					model.ProjectID= long.Parse(row["ProjectID"].ToString());
				}
				if(row["GradeWorkPlan"]!=null && row["GradeWorkPlan"].ToString()!="")
				{
					model.GradeWorkPlan=int.Parse(row["GradeWorkPlan"].ToString());
				}
				if(row["GradeQuality"]!=null && row["GradeQuality"].ToString()!="")
				{
					model.GradeQuality=int.Parse(row["GradeQuality"].ToString());
				}
				if(row["GradeCooperate"]!=null && row["GradeCooperate"].ToString()!="")
				{
					model.GradeCooperate=int.Parse(row["GradeCooperate"].ToString());
				}
				if(row["GradeLabour"]!=null && row["GradeLabour"].ToString()!="")
				{
					model.GradeLabour=int.Parse(row["GradeLabour"].ToString());
				}
				if(row["GradeMaterial"]!=null && row["GradeMaterial"].ToString()!="")
				{
					model.GradeMaterial=int.Parse(row["GradeMaterial"].ToString());
				}
				// Remark is copied whenever the column is not null, so a database NULL becomes an
				// empty string rather than the default.
				if(row["Remark"]!=null)
				{
					model.Remark=row["Remark"].ToString();
				}
				if(row["GradeTotal"]!=null && row["GradeTotal"].ToString()!="")
				{
					model.GradeTotal=int.Parse(row["GradeTotal"].ToString());
				}
				if(row["CreateDateTime"]!=null && row["CreateDateTime"].ToString()!="")
				{
					model.CreateDateTime= DateTime.Parse(row["CreateDateTime"].ToString());
				}
				if(row["CreateUserID"]!=null && row["CreateUserID"].ToString()!="")
				{
					model.CreateUserID= long.Parse(row["CreateUserID"].ToString());
				}
				if(row["UpdateDateTime"]!=null && row["UpdateDateTime"].ToString()!="")
				{
					model.UpdateDateTime= DateTime.Parse(row["UpdateDateTime"].ToString());
				}
				if(row["UpdateUserID"]!=null && row["UpdateUserID"].ToString()!="")
				{
					model.UpdateUserID= long.Parse(row["UpdateUserID"].ToString());
				}
				if(row["VisitDate"]!=null && row["VisitDate"].ToString()!="")
				{
					model.VisitDate= DateTime.Parse(row["VisitDate"].ToString());
				}
				// VisitUser and Assess are copied without any check, so a NULL in either becomes
				// an empty string.
				model.VisitUser=row["VisitUser"].ToString();
				model.Assess=row["Assess"].ToString();
			}
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<ProjectRevisitEntity> GetList(string strWhere)
		{
			// strWhere is pasted after " where " as raw SQL, so it must be a complete condition.
			// Empty or all-space text returns every row, and null throws at Trim.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ID,ProjectID,GradeWorkPlan,GradeQuality,GradeCooperate,GradeLabour,GradeMaterial,Remark,GradeTotal,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,VisitDate,VisitUser,Assess ");
			strSql.Append(" FROM Project_Revisit ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
		    DataTable dt = new DataTable();
			DataSource.Query(strSql.ToString(), new ParameterList(), dt);
            // Builds one entity per row, in table order, in a list sized to the row count.
            List<ProjectRevisitEntity> list = new List<ProjectRevisitEntity>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                list.Add(DataRowToModel(row));
            }
		    return list;
		}

	    /// <summary>
	    /// Runs Project_Revisited_Query for one page of revisit rows, filtered by department,
	    /// revisit type, state and date range and tied to the value in SystemUsers.UserID. It reads
	    /// two result sets: the first holds the page rows, and the first cell of the second holds
	    /// the total row count.
	    /// </summary>
	    public DataTable GetRevisitedList(long departmentid, int revisitType, int revisitState,DateTime beginDate, DateTime endDate,int pageSize, int currentPage, out int total)
        {
            // DateTime.MinValue marks an open end of the range and is passed as a null string. Any
            // other date is passed as the text from ToDateString.
            string startDate = beginDate == DateTime.MinValue ? null : beginDate.ToDateString();
            string endingDate = endDate == DateTime.MinValue ? null : endDate.ToDateString();

            ParameterList list = new ParameterList();
            // These names must match the parameter names of the procedure exactly.
            list.addParameter("@DepartmentID", SqlDbType.BigInt, 8, departmentid);
            list.addParameter("@RevisitType", SqlDbType.Int, 8, revisitType);
            list.addParameter("@RevestedSate", SqlDbType.Int, 8, revisitState);
            list.addParameter("@BeginDate", SqlDbType.VarChar, 0, startDate);
            list.addParameter("@EndDate", SqlDbType.VarChar, 0, endingDate);
            list.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            list.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            list.addParameter("@CurrentPage", SqlDbType.Int, 0, currentPage);
           
            DataSet result= new DataSet();
            DataSource.RunProc("Project_Revisited_Query", list, result);
            // The total comes from the second table, row 0, column 0, and is set on the out
            // parameter before the first table is returned as the page.
            total = PublicFuction.CNullToInt(result.Tables[1].Rows[0][0]);
            return result.Tables[0];
        }
	}
}
