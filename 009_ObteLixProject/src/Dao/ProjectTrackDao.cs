/*
 * Reads and writes rows of the Project_ProjectTrack table through parameterized SQL sent to
 * DataSource, and maps them to and from ProjectTrackEntity. Add inserts every column except ID and
 * returns the new identity value. Update rewrites only the contract ID, the schedule dates, the
 * update stamp and the remark of the row matching model.ID. GetModel and GetList both run a select
 * and turn each result row into an entity through DataRowToModel. Because of that, a change to the
 * column set must be made in the SQL text, the parameter lists and that mapper together. No state
 * is kept between calls: each method builds its own SQL, parameters and result table.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Collections.Generic;
using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
	/// <summary>
	/// 数据访问类:ProjectTrackDao
	/// </summary>
	public class ProjectTrackDao
	{
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(long ID)
		{
			// Counting rows instead of fetching them gives a result of exactly one row with one
			// column, whatever the ID.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from Project_ProjectTrack");
			strSql.Append(" where ID=@ID");
			COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
			// The parameter name matches the placeholder in the where clause, and BigInt with size
			// 8 fits the 64-bit long ID.
			parameters.addParameter("@ID", SqlDbType.BigInt,8,ID);

			DataTable data = new System.Data.DataTable();

			// Rows[0] is read right after the query without a row check, which holds because a
			// count query always returns one row.
			DataSource.Query(strSql.ToString(), parameters, data);
			// The count is compared as text, so the result is true only when exactly one row has
			// this ID. A count of 0 gives "0" and false, and a count of 2 would give "2" and also
			// false.
			return data.Rows[0][0].ToString()=="1";
		}
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public long Add(ObteLix.Project.Model.ProjectTrackEntity model)
		{
			// ID is not in the column list; its value is read back after the insert through
			// @@IDENTITY. The 40 columns listed here must stay in the same order as the
			// placeholders in the values list below.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into Project_ProjectTrack(");
			strSql.Append("ProjectID,BidGoupFileID,PlaceFileID,BidCommentFileID,BidBookCommentFileID,BiddingBookFileID,ContractCommentFileID,ContractFileID,ContractID,GroupMemberFileID,LaborContractFileID,MaterialFileID,WorkPlanFileID,MaterialPlanFileID,CostControlFileID,DrawingCommentFileID,DesignFileID,PreComeInDate,ComeInDate,PreFinishDate1,FinishDate1,PreFinishDate2,FinishDate2,PreFinishDate3,FinishDate3,PicFinishDate,BuildFinshDate,PreAcceptDate,FinshApplyDate,DeliverFileID,SummaryFinishDate,SummaryFileID,MoneySummaryFileID,ToAfterSalesFileID,SummaryRecord,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,Remark)");
			strSql.Append(" values (");
			strSql.Append("@ProjectID,@BidGoupFileID,@PlaceFileID,@BidCommentFileID,@BidBookCommentFileID,@BiddingBookFileID,@ContractCommentFileID,@ContractFileID,@ContractID,@GroupMemberFileID,@LaborContractFileID,@MaterialFileID,@WorkPlanFileID,@MaterialPlanFileID,@CostControlFileID,@DrawingCommentFileID,@DesignFileID,@PreComeInDate,@ComeInDate,@PreFinishDate1,@FinishDate1,@PreFinishDate2,@FinishDate2,@PreFinishDate3,@FinishDate3,@PicFinishDate,@BuildFinshDate,@PreAcceptDate,@FinshApplyDate,@DeliverFileID,@SummaryFinishDate,@SummaryFileID,@MoneySummaryFileID,@ToAfterSalesFileID,@SummaryRecord,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@Remark)");
			// Appending this select to the same batch makes the insert return a one-row result
			// holding the last identity value of the session, which is what Add hands back.
			strSql.Append(";select @@IDENTITY");
			// Each of the 40 placeholders above gets one parameter here; ID gets none because it
			// is not inserted.
			COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
			parameters.addParameter("@ProjectID", SqlDbType.BigInt,8,model.ProjectID);
			parameters.addParameter("@BidGoupFileID", SqlDbType.BigInt,8,model.BidGoupFileID);
			parameters.addParameter("@PlaceFileID", SqlDbType.BigInt,8,model.PlaceFileID);
			parameters.addParameter("@BidCommentFileID", SqlDbType.BigInt,8,model.BidCommentFileID);
			parameters.addParameter("@BidBookCommentFileID", SqlDbType.BigInt,8,model.BidBookCommentFileID);
			parameters.addParameter("@BiddingBookFileID", SqlDbType.BigInt,8,model.BiddingBookFileID);
			parameters.addParameter("@ContractCommentFileID", SqlDbType.BigInt,8,model.ContractCommentFileID);
			parameters.addParameter("@ContractFileID", SqlDbType.BigInt,8,model.ContractFileID);
			parameters.addParameter("@ContractID", SqlDbType.BigInt,8,model.ContractID);
			parameters.addParameter("@GroupMemberFileID", SqlDbType.BigInt,8,model.GroupMemberFileID);
			parameters.addParameter("@LaborContractFileID", SqlDbType.BigInt,8,model.LaborContractFileID);
			parameters.addParameter("@MaterialFileID", SqlDbType.BigInt,8,model.MaterialFileID);
			parameters.addParameter("@WorkPlanFileID", SqlDbType.BigInt,8,model.WorkPlanFileID);
			parameters.addParameter("@MaterialPlanFileID", SqlDbType.BigInt,8,model.MaterialPlanFileID);
			parameters.addParameter("@CostControlFileID", SqlDbType.BigInt,8,model.CostControlFileID);
			parameters.addParameter("@DrawingCommentFileID", SqlDbType.BigInt,8,model.DrawingCommentFileID);
			parameters.addParameter("@DesignFileID", SqlDbType.BigInt,8,model.DesignFileID);
			// Date columns are passed with size 0, while every BigInt parameter uses 8, the byte
			// width of a 64-bit integer.
			parameters.addParameter("@PreComeInDate", SqlDbType.DateTime,0,model.PreComeInDate);
			parameters.addParameter("@ComeInDate", SqlDbType.DateTime,0,model.ComeInDate);
			parameters.addParameter("@PreFinishDate1", SqlDbType.DateTime,0,model.PreFinishDate1);
			parameters.addParameter("@FinishDate1", SqlDbType.DateTime,0,model.FinishDate1);
			parameters.addParameter("@PreFinishDate2", SqlDbType.DateTime,0,model.PreFinishDate2);
			parameters.addParameter("@FinishDate2", SqlDbType.DateTime,0,model.FinishDate2);
			parameters.addParameter("@PreFinishDate3", SqlDbType.DateTime,0,model.PreFinishDate3);
			parameters.addParameter("@FinishDate3", SqlDbType.DateTime,0,model.FinishDate3);
			parameters.addParameter("@PicFinishDate", SqlDbType.DateTime,0,model.PicFinishDate);
			parameters.addParameter("@BuildFinshDate", SqlDbType.DateTime,0,model.BuildFinshDate);
			parameters.addParameter("@PreAcceptDate", SqlDbType.DateTime,0,model.PreAcceptDate);
			parameters.addParameter("@FinshApplyDate", SqlDbType.DateTime,0,model.FinshApplyDate);
			parameters.addParameter("@DeliverFileID", SqlDbType.BigInt,8,model.DeliverFileID);
			parameters.addParameter("@SummaryFinishDate", SqlDbType.DateTime,0,model.SummaryFinishDate);
			parameters.addParameter("@SummaryFileID", SqlDbType.BigInt,8,model.SummaryFileID);
			parameters.addParameter("@MoneySummaryFileID", SqlDbType.BigInt,8,model.MoneySummaryFileID);
			parameters.addParameter("@ToAfterSalesFileID", SqlDbType.BigInt,8,model.ToAfterSalesFileID);
			// SummaryRecord is bound as BigInt like the file IDs, matching DataRowToModel, which
			// parses it with long.Parse.
			parameters.addParameter("@SummaryRecord", SqlDbType.BigInt,8,model.SummaryRecord);
			parameters.addParameter("@CreateDateTime", SqlDbType.DateTime,0,model.CreateDateTime);
			parameters.addParameter("@CreateUserID", SqlDbType.BigInt,8,model.CreateUserID);
			parameters.addParameter("@UpdateDateTime", SqlDbType.DateTime,0,model.UpdateDateTime);
			parameters.addParameter("@UpdateUserID", SqlDbType.BigInt,8,model.UpdateUserID);
			// Remark is the only text column and goes as VarChar with size 0.
			parameters.addParameter("@Remark", SqlDbType.VarChar,0,model.Remark);

			DataTable data = new System.Data.DataTable();
			DataSource.Query(strSql.ToString(), parameters, data);
			// The identity comes back as the single cell of the first row and is converted to int
			// before being widened to the long return type.
			return Convert.ToInt32(data.Rows[0][0]);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public ReturnCode Update(ObteLix.Project.Model.ProjectTrackEntity model)
		{
			// Only the columns in this set clause change. ProjectID, every column ending in
			// FileID, SummaryRecord and the create stamp keep their stored values, whatever the
			// model holds.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update Project_ProjectTrack set ");
			strSql.Append("ContractID=@ContractID,");
			strSql.Append("PreComeInDate=@PreComeInDate,");
			strSql.Append("ComeInDate=@ComeInDate,");
			strSql.Append("PreFinishDate1=@PreFinishDate1,");
			strSql.Append("FinishDate1=@FinishDate1,");
			strSql.Append("PreFinishDate2=@PreFinishDate2,");
			strSql.Append("FinishDate2=@FinishDate2,");
			strSql.Append("PreFinishDate3=@PreFinishDate3,");
			strSql.Append("FinishDate3=@FinishDate3,");
			strSql.Append("PicFinishDate=@PicFinishDate,");
			strSql.Append("BuildFinshDate=@BuildFinshDate,");
			strSql.Append("PreAcceptDate=@PreAcceptDate,");
			strSql.Append("FinshApplyDate=@FinshApplyDate,");
			strSql.Append("SummaryFinishDate=@SummaryFinishDate,");
			strSql.Append("UpdateDateTime=@UpdateDateTime,");
			strSql.Append("UpdateUserID=@UpdateUserID,");
			// The last assignment has no trailing comma, so a new column added to the set clause
			// must go before it, or this line must gain a comma.
			strSql.Append("Remark=@Remark");
			// The row is chosen by model.ID, so the model must carry the ID of an existing row; an
			// ID with no match changes nothing.
			strSql.Append(" where ID=@ID");
			COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
			parameters.addParameter("@ContractID", SqlDbType.BigInt,8,model.ContractID);
			parameters.addParameter("@PreComeInDate", SqlDbType.DateTime,0,model.PreComeInDate);
			parameters.addParameter("@ComeInDate", SqlDbType.DateTime,0,model.ComeInDate);
			parameters.addParameter("@PreFinishDate1", SqlDbType.DateTime,0,model.PreFinishDate1);
			parameters.addParameter("@FinishDate1", SqlDbType.DateTime,0,model.FinishDate1);
			parameters.addParameter("@PreFinishDate2", SqlDbType.DateTime,0,model.PreFinishDate2);
			parameters.addParameter("@FinishDate2", SqlDbType.DateTime,0,model.FinishDate2);
			parameters.addParameter("@PreFinishDate3", SqlDbType.DateTime,0,model.PreFinishDate3);
			parameters.addParameter("@FinishDate3", SqlDbType.DateTime,0,model.FinishDate3);
			parameters.addParameter("@PicFinishDate", SqlDbType.DateTime,0,model.PicFinishDate);
			parameters.addParameter("@BuildFinshDate", SqlDbType.DateTime,0,model.BuildFinshDate);
			parameters.addParameter("@PreAcceptDate", SqlDbType.DateTime,0,model.PreAcceptDate);
			parameters.addParameter("@FinshApplyDate", SqlDbType.DateTime,0,model.FinshApplyDate);
			parameters.addParameter("@SummaryFinishDate", SqlDbType.DateTime,0,model.SummaryFinishDate);
			parameters.addParameter("@UpdateDateTime", SqlDbType.DateTime,0,model.UpdateDateTime);
			parameters.addParameter("@UpdateUserID", SqlDbType.BigInt,8,model.UpdateUserID);
			parameters.addParameter("@Remark", SqlDbType.VarChar,0,model.Remark);
			// ID is bound last but only feeds the where clause; it is never assigned.
			parameters.addParameter("@ID", SqlDbType.BigInt,8,model.ID);

			// The ReturnCode from Execute is passed back to the caller unchanged.
			return DataSource.Execute(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ObteLix.Project.Model.ProjectTrackEntity GetModel(long ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			// The column list names ID plus all 40 inserted columns, so DataRowToModel finds every
			// column it reads. Top 1 caps the result at one row for the given ID.
			strSql.Append("select  top 1 ID,ProjectID,BidGoupFileID,PlaceFileID,BidCommentFileID,BidBookCommentFileID,BiddingBookFileID,ContractCommentFileID,ContractFileID,ContractID,GroupMemberFileID,LaborContractFileID,MaterialFileID,WorkPlanFileID,MaterialPlanFileID,CostControlFileID,DrawingCommentFileID,DesignFileID,PreComeInDate,ComeInDate,PreFinishDate1,FinishDate1,PreFinishDate2,FinishDate2,PreFinishDate3,FinishDate3,PicFinishDate,BuildFinshDate,PreAcceptDate,FinshApplyDate,DeliverFileID,SummaryFinishDate,SummaryFileID,MoneySummaryFileID,ToAfterSalesFileID,SummaryRecord,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,Remark from Project_ProjectTrack ");
			strSql.Append(" where ID=@ID");
			COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
			parameters.addParameter("@ID", SqlDbType.BigInt,8,ID);

			DataTable data = new DataTable();

			DataSource.Query(strSql.ToString(), parameters, data);
			// An ID with no row gives an empty table, and the method then returns null rather than
			// an empty entity.
			if (data.Rows.Count > 0)
			{
				return DataRowToModel(data.Rows[0]);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ObteLix.Project.Model.ProjectTrackEntity DataRowToModel(DataRow row)
		{
			// The entity is created before the null check, so a null row yields a new entity with
			// default values instead of null.
			ObteLix.Project.Model.ProjectTrackEntity model=new ObteLix.Project.Model.ProjectTrackEntity();
			if (row != null)
			{
				// Every column follows the same pattern. A database NULL arrives as DBNull, whose
				// ToString is the empty string, so such columns are skipped and the property keeps
				// the entity's default value.
				if(row["ID"]!=null && row["ID"].ToString()!="")
				{
					// Numbers go through text and long.Parse; a stored 42 becomes "42" and then
					// 42L.
					model.ID=long.Parse(row["ID"].ToString());
				}
				if(row["ProjectID"]!=null && row["ProjectID"].ToString()!="")
				{
					model.ProjectID=long.Parse(row["ProjectID"].ToString());
				}
				if(row["BidGoupFileID"]!=null && row["BidGoupFileID"].ToString()!="")
				{
					model.BidGoupFileID=long.Parse(row["BidGoupFileID"].ToString());
				}
				if(row["PlaceFileID"]!=null && row["PlaceFileID"].ToString()!="")
				{
					model.PlaceFileID=long.Parse(row["PlaceFileID"].ToString());
				}
				if(row["BidCommentFileID"]!=null && row["BidCommentFileID"].ToString()!="")
				{
					model.BidCommentFileID=long.Parse(row["BidCommentFileID"].ToString());
				}
				if(row["BidBookCommentFileID"]!=null && row["BidBookCommentFileID"].ToString()!="")
				{
					model.BidBookCommentFileID=long.Parse(row["BidBookCommentFileID"].ToString());
				}
				if(row["BiddingBookFileID"]!=null && row["BiddingBookFileID"].ToString()!="")
				{
					model.BiddingBookFileID=long.Parse(row["BiddingBookFileID"].ToString());
				}
				if(row["ContractCommentFileID"]!=null && row["ContractCommentFileID"].ToString()!="")
				{
					model.ContractCommentFileID=long.Parse(row["ContractCommentFileID"].ToString());
				}
				if(row["ContractFileID"]!=null && row["ContractFileID"].ToString()!="")
				{
					model.ContractFileID=long.Parse(row["ContractFileID"].ToString());
				}
				if(row["ContractID"]!=null && row["ContractID"].ToString()!="")
				{
					model.ContractID=long.Parse(row["ContractID"].ToString());
				}
				if(row["GroupMemberFileID"]!=null && row["GroupMemberFileID"].ToString()!="")
				{
					model.GroupMemberFileID=long.Parse(row["GroupMemberFileID"].ToString());
				}
				if(row["LaborContractFileID"]!=null && row["LaborContractFileID"].ToString()!="")
				{
					model.LaborContractFileID=long.Parse(row["LaborContractFileID"].ToString());
				}
				if(row["MaterialFileID"]!=null && row["MaterialFileID"].ToString()!="")
				{
					model.MaterialFileID=long.Parse(row["MaterialFileID"].ToString());
				}
				if(row["WorkPlanFileID"]!=null && row["WorkPlanFileID"].ToString()!="")
				{
					model.WorkPlanFileID=long.Parse(row["WorkPlanFileID"].ToString());
				}
				if(row["MaterialPlanFileID"]!=null && row["MaterialPlanFileID"].ToString()!="")
				{
					model.MaterialPlanFileID=long.Parse(row["MaterialPlanFileID"].ToString());
				}
				if(row["CostControlFileID"]!=null && row["CostControlFileID"].ToString()!="")
				{
					model.CostControlFileID=long.Parse(row["CostControlFileID"].ToString());
				}
				if(row["DrawingCommentFileID"]!=null && row["DrawingCommentFileID"].ToString()!="")
				{
					model.DrawingCommentFileID=long.Parse(row["DrawingCommentFileID"].ToString());
				}
				if(row["DesignFileID"]!=null && row["DesignFileID"].ToString()!="")
				{
					model.DesignFileID=long.Parse(row["DesignFileID"].ToString());
				}
				if(row["PreComeInDate"]!=null && row["PreComeInDate"].ToString()!="")
				{
					// Dates are turned into text with the current culture and parsed back with
					// that same culture, so both steps must run under one culture setting for the
					// round trip to hold.
					model.PreComeInDate=DateTime.Parse(row["PreComeInDate"].ToString());
				}
				if(row["ComeInDate"]!=null && row["ComeInDate"].ToString()!="")
				{
					model.ComeInDate=DateTime.Parse(row["ComeInDate"].ToString());
				}
				if(row["PreFinishDate1"]!=null && row["PreFinishDate1"].ToString()!="")
				{
					model.PreFinishDate1=DateTime.Parse(row["PreFinishDate1"].ToString());
				}
				if(row["FinishDate1"]!=null && row["FinishDate1"].ToString()!="")
				{
					model.FinishDate1=DateTime.Parse(row["FinishDate1"].ToString());
				}
				if(row["PreFinishDate2"]!=null && row["PreFinishDate2"].ToString()!="")
				{
					model.PreFinishDate2=DateTime.Parse(row["PreFinishDate2"].ToString());
				}
				if(row["FinishDate2"]!=null && row["FinishDate2"].ToString()!="")
				{
					model.FinishDate2=DateTime.Parse(row["FinishDate2"].ToString());
				}
				if(row["PreFinishDate3"]!=null && row["PreFinishDate3"].ToString()!="")
				{
					model.PreFinishDate3=DateTime.Parse(row["PreFinishDate3"].ToString());
				}
				if(row["FinishDate3"]!=null && row["FinishDate3"].ToString()!="")
				{
					model.FinishDate3=DateTime.Parse(row["FinishDate3"].ToString());
				}
				if(row["PicFinishDate"]!=null && row["PicFinishDate"].ToString()!="")
				{
					model.PicFinishDate=DateTime.Parse(row["PicFinishDate"].ToString());
				}
				if(row["BuildFinshDate"]!=null && row["BuildFinshDate"].ToString()!="")
				{
					model.BuildFinshDate=DateTime.Parse(row["BuildFinshDate"].ToString());
				}
				if(row["PreAcceptDate"]!=null && row["PreAcceptDate"].ToString()!="")
				{
					model.PreAcceptDate=DateTime.Parse(row["PreAcceptDate"].ToString());
				}
				if(row["FinshApplyDate"]!=null && row["FinshApplyDate"].ToString()!="")
				{
					model.FinshApplyDate=DateTime.Parse(row["FinshApplyDate"].ToString());
				}
				if(row["DeliverFileID"]!=null && row["DeliverFileID"].ToString()!="")
				{
					model.DeliverFileID=long.Parse(row["DeliverFileID"].ToString());
				}
				if(row["SummaryFinishDate"]!=null && row["SummaryFinishDate"].ToString()!="")
				{
					model.SummaryFinishDate=DateTime.Parse(row["SummaryFinishDate"].ToString());
				}
				if(row["SummaryFileID"]!=null && row["SummaryFileID"].ToString()!="")
				{
					model.SummaryFileID=long.Parse(row["SummaryFileID"].ToString());
				}
				if(row["MoneySummaryFileID"]!=null && row["MoneySummaryFileID"].ToString()!="")
				{
					model.MoneySummaryFileID=long.Parse(row["MoneySummaryFileID"].ToString());
				}
				if(row["ToAfterSalesFileID"]!=null && row["ToAfterSalesFileID"].ToString()!="")
				{
					model.ToAfterSalesFileID=long.Parse(row["ToAfterSalesFileID"].ToString());
				}
				if(row["SummaryRecord"]!=null && row["SummaryRecord"].ToString()!="")
				{
					// SummaryRecord is read as a number here, the same BigInt type Add binds it
					// with.
					model.SummaryRecord=long.Parse(row["SummaryRecord"].ToString());
				}
				if(row["CreateDateTime"]!=null && row["CreateDateTime"].ToString()!="")
				{
					model.CreateDateTime=DateTime.Parse(row["CreateDateTime"].ToString());
				}
				if(row["CreateUserID"]!=null && row["CreateUserID"].ToString()!="")
				{
					model.CreateUserID=long.Parse(row["CreateUserID"].ToString());
				}
				if(row["UpdateDateTime"]!=null && row["UpdateDateTime"].ToString()!="")
				{
					model.UpdateDateTime=DateTime.Parse(row["UpdateDateTime"].ToString());
				}
				if(row["UpdateUserID"]!=null && row["UpdateUserID"].ToString()!="")
				{
					model.UpdateUserID=long.Parse(row["UpdateUserID"].ToString());
				}
				if(row["Remark"]!=null && row["Remark"].ToString()!="")
				{
					// The empty-string check applies to text too, so a stored empty remark is read
					// back as the entity's default Remark rather than as an empty string.
					model.Remark=row["Remark"].ToString();
				}
			}
			// A row that lacks any of the columns read above makes the row indexer throw. Rows
			// passed in must therefore come from a select that includes every one of these
			// columns.
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<ObteLix.Project.Model.ProjectTrackEntity> GetList(string where)
		{
			// SELECT * returns all table columns, which covers every column DataRowToModel reads.
			string strSql="SELECT * FROM Project_ProjectTrack";
			// A null or empty filter selects the whole table. Otherwise the text is appended after
			// WHERE as a complete condition; for example, "ProjectID=5" gives "SELECT * FROM
			// Project_ProjectTrack WHERE ProjectID=5".
			if(!string.IsNullOrEmpty(where))
			{
				strSql+=" WHERE "+where;
			}

			DataSet ds = new System.Data.DataSet();
			// This Query overload takes no parameter list and fills a DataSet; the rows are read
			// from its first table.
			DataSource.Query(strSql, ds);
			List<ObteLix.Project.Model.ProjectTrackEntity> list = new List<ObteLix.Project.Model.ProjectTrackEntity>();
			// Rows are mapped in result order, one entity each, so an empty result gives an empty
			// list, never null.
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				list.Add(DataRowToModel(row));
			}
			return list;
		}
	}
}
