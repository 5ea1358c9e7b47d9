/*
 * Stores and reads daily sales plan rows in Sales_Plan_Day and computes one user's figures in one
 * precinct over a date range from other sales tables. Each method builds SQL text, binds values
 * through a ParameterList and runs it with DataSource, reading results from a DataTable or
 * DataSet. The class holds no state. GetModel and GetList both turn rows into models through
 * DataRowToModel, so every column that method reads must be in both select lists. Audit writes the
 * review columns, which Add and Update leave alone. The aggregate queries return totals divided by
 * 10000 and rounded.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using Model = ObteLix.Sales.SalesProcess.SalesPlan.Model;
using System.Collections.Generic;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Dao
{
	/// <summary>
	/// 数据访问类:PlanDayDao
	/// </summary>
	public class PlanDayDao
	{
		public PlanDayDao()
		{}
		#region  BasicMethod

		/// <summary>
		/// 判断一个ID是否存在
		/// </summary>
		public bool Exists(int ID)
		{
			// Counts the rows whose ID matches, so the result is a single row with a single value.
			StringBuilder sqlStr=new StringBuilder();
			sqlStr.Append("select count(1) from Sales_Plan_Day");
			sqlStr.Append(" where ID=@ID ");
			ParameterList pList = new ParameterList();
			pList.addParameter("@ID", SqlDbType.Int,4,ID);
			DataTable dt = new DataTable();
			DataSource.Query(sqlStr.ToString(),pList,dt);
			// The count is compared as text, so the method returns true only when exactly one row
			// has this ID.
			return dt.Rows[0][0].ToString() == "1";
		}


		/// <summary>
		/// 新增数据
		/// </summary>
		public int Add(Model.PlanDay model)
		{
			// Writes every plan column except ID, Leader, LeaderName, Opinion and AuditDate, so a
			// new row has no review data until Audit fills it in.
			StringBuilder sqlStr=new StringBuilder();
			sqlStr.Append("insert into Sales_Plan_Day(");
			sqlStr.Append("UserID,PrecinctID,PlanDate,AddTime,Sta,Call,CallPlan,CallDone,NewCustomerA,NewCustomerB,NewCustomerC,NewCustomerD,OldCustomerA,OldCustomerB,OldCustomerC,OldCustomerD,VisitPlan,VisitDone,CallOnNew,CallOnOld,HouseNo,HouseNum,HouseAmount,ContractDay,ContractMonth,ContractRate,MoneyDay,MoneyMonth,MoneyRate,PlanResultJson,VIPCustomersJson,Gain,Notes,NextCall,NextCustomer,NextProtocol,NextContract,NextUrge,NextVisitJson,NextCustomerJson)");
			sqlStr.Append(" values (");
			sqlStr.Append("@UserID,@PrecinctID,@PlanDate,@AddTime,@Sta,@Call,@CallPlan,@CallDone,@NewCustomerA,@NewCustomerB,@NewCustomerC,@NewCustomerD,@OldCustomerA,@OldCustomerB,@OldCustomerC,@OldCustomerD,@VisitPlan,@VisitDone,@CallOnNew,@CallOnOld,@HouseNo,@HouseNum,@HouseAmount,@ContractDay,@ContractMonth,@ContractRate,@MoneyDay,@MoneyMonth,@MoneyRate,@PlanResultJson,@VIPCustomersJson,@Gain,@Notes,@NextCall,@NextCustomer,@NextProtocol,@NextContract,@NextUrge,@NextVisitJson,@NextCustomerJson)");
			// Both statements run in one batch, so the select returns the identity value created
			// by this insert. It comes back as the first cell of the result table.
			sqlStr.Append(";select @@IDENTITY");
			ParameterList pList = new ParameterList();
			pList.addParameter("@UserID", SqlDbType.Int,4,model.UserID);
			pList.addParameter("@PrecinctID", SqlDbType.Int,4,model.PrecinctID);
			pList.addParameter("@PlanDate", SqlDbType.Date,3,model.PlanDate);
			// AddTime is taken from the application clock at insert time, not from the model, so
			// any AddTime set on the model is ignored.
			pList.addParameter("@AddTime", SqlDbType.DateTime,0,DateTime.Now);
			pList.addParameter("@Sta", SqlDbType.Int,4,model.Sta);
			pList.addParameter("@Call", SqlDbType.Int,4,model.Call);
			pList.addParameter("@CallPlan", SqlDbType.Int,4,model.CallPlan);
			pList.addParameter("@CallDone", SqlDbType.Int,4,model.CallDone);
			pList.addParameter("@NewCustomerA", SqlDbType.Int,4,model.NewCustomerA);
			pList.addParameter("@NewCustomerB", SqlDbType.Int,4,model.NewCustomerB);
			pList.addParameter("@NewCustomerC", SqlDbType.Int,4,model.NewCustomerC);
			pList.addParameter("@NewCustomerD", SqlDbType.Int,4,model.NewCustomerD);
			pList.addParameter("@OldCustomerA", SqlDbType.Int,4,model.OldCustomerA);
			pList.addParameter("@OldCustomerB", SqlDbType.Int,4,model.OldCustomerB);
			pList.addParameter("@OldCustomerC", SqlDbType.Int,4,model.OldCustomerC);
			pList.addParameter("@OldCustomerD", SqlDbType.Int,4,model.OldCustomerD);
			pList.addParameter("@VisitPlan", SqlDbType.Int,4,model.VisitPlan);
			pList.addParameter("@VisitDone", SqlDbType.Int,4,model.VisitDone);
			pList.addParameter("@CallOnNew", SqlDbType.Int,4,model.CallOnNew);
			pList.addParameter("@CallOnOld", SqlDbType.Int,4,model.CallOnOld);
			pList.addParameter("@HouseNo", SqlDbType.VarChar,50,model.HouseNo);
			pList.addParameter("@HouseNum", SqlDbType.Int,4,model.HouseNum);
			pList.addParameter("@HouseAmount", SqlDbType.Float,8,model.HouseAmount);
			pList.addParameter("@ContractDay", SqlDbType.Float,8,model.ContractDay);
			pList.addParameter("@ContractMonth", SqlDbType.Float,8,model.ContractMonth);
			pList.addParameter("@ContractRate", SqlDbType.Float,8,model.ContractRate);
			pList.addParameter("@MoneyDay", SqlDbType.Float,8,model.MoneyDay);
			pList.addParameter("@MoneyMonth", SqlDbType.Float,8,model.MoneyMonth);
			pList.addParameter("@MoneyRate", SqlDbType.Float,8,model.MoneyRate);
			pList.addParameter("@PlanResultJson", SqlDbType.VarChar,-1,model.PlanResultJson);
			pList.addParameter("@VIPCustomersJson", SqlDbType.VarChar,-1,model.VIPCustomersJson);
			pList.addParameter("@Gain", SqlDbType.VarChar,500,model.Gain);
			pList.addParameter("@Notes", SqlDbType.VarChar,500,model.Notes);
			pList.addParameter("@NextCall", SqlDbType.Int,4,model.NextCall);
			pList.addParameter("@NextCustomer", SqlDbType.Int,4,model.NextCustomer);
			pList.addParameter("@NextProtocol", SqlDbType.Int,4,model.NextProtocol);
			pList.addParameter("@NextContract", SqlDbType.Int,4,model.NextContract);
			pList.addParameter("@NextUrge", SqlDbType.Int,4,model.NextUrge);
			pList.addParameter("@NextVisitJson", SqlDbType.VarChar,-1,model.NextVisitJson);
			pList.addParameter("@NextCustomerJson", SqlDbType.VarChar,-1,model.NextCustomerJson);
			DataTable dt = new DataTable();
			DataSource.Query(sqlStr.ToString(),pList,dt);
			// The identity value arrives as a numeric object and is converted to int to give the
			// new row's ID.
			return Convert.ToInt32(dt.Rows[0][0]);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public ReturnCode Update(Model.PlanDay model)
		{
			// Rewrites the counters, amounts, JSON and text columns of one row. UserID,
			// PrecinctID, PlanDate, AddTime and the review columns are not in the SET list, so
			// they keep their stored values.
			StringBuilder sqlStr=new StringBuilder();
			sqlStr.Append("update Sales_Plan_Day set ");
			sqlStr.Append("Sta=@Sta,");
			sqlStr.Append("Call=@Call,");
			sqlStr.Append("CallPlan=@CallPlan,");
			sqlStr.Append("CallDone=@CallDone,");
			sqlStr.Append("NewCustomerA=@NewCustomerA,");
			sqlStr.Append("NewCustomerB=@NewCustomerB,");
			sqlStr.Append("NewCustomerC=@NewCustomerC,");
			sqlStr.Append("NewCustomerD=@NewCustomerD,");
			sqlStr.Append("OldCustomerA=@OldCustomerA,");
			sqlStr.Append("OldCustomerB=@OldCustomerB,");
			sqlStr.Append("OldCustomerC=@OldCustomerC,");
			sqlStr.Append("OldCustomerD=@OldCustomerD,");
			sqlStr.Append("VisitPlan=@VisitPlan,");
			sqlStr.Append("VisitDone=@VisitDone,");
			sqlStr.Append("CallOnNew=@CallOnNew,");
			sqlStr.Append("CallOnOld=@CallOnOld,");
			sqlStr.Append("HouseNo=@HouseNo,");
			sqlStr.Append("HouseNum=@HouseNum,");
			sqlStr.Append("HouseAmount=@HouseAmount,");
			sqlStr.Append("ContractDay=@ContractDay,");
			sqlStr.Append("ContractMonth=@ContractMonth,");
			sqlStr.Append("ContractRate=@ContractRate,");
			sqlStr.Append("MoneyDay=@MoneyDay,");
			sqlStr.Append("MoneyMonth=@MoneyMonth,");
			sqlStr.Append("MoneyRate=@MoneyRate,");
			sqlStr.Append("PlanResultJson=@PlanResultJson,");
			// Parameters are bound by name, so the order of these SET clauses does not have to
			// match the order of the addParameter calls.
			sqlStr.Append("NextCustomerJson=@NextCustomerJson,");
			sqlStr.Append("VIPCustomersJson=@VIPCustomersJson,");
			sqlStr.Append("Gain=@Gain,");
			sqlStr.Append("Notes=@Notes,");
			sqlStr.Append("NextCall=@NextCall,");
			sqlStr.Append("NextCustomer=@NextCustomer,");
			sqlStr.Append("NextProtocol=@NextProtocol,");
			sqlStr.Append("NextContract=@NextContract,");
			sqlStr.Append("NextUrge=@NextUrge,");
			sqlStr.Append("NextVisitJson=@NextVisitJson");
			sqlStr.Append(" where ID=@ID ");
			ParameterList pList = new ParameterList();
			pList.addParameter("@Sta", SqlDbType.Int,4,model.Sta);
			pList.addParameter("@Call", SqlDbType.Int,4,model.Call);
			pList.addParameter("@CallPlan", SqlDbType.Int,4,model.CallPlan);
			pList.addParameter("@CallDone", SqlDbType.Int,4,model.CallDone);
			pList.addParameter("@NewCustomerA", SqlDbType.Int,4,model.NewCustomerA);
			pList.addParameter("@NewCustomerB", SqlDbType.Int,4,model.NewCustomerB);
			pList.addParameter("@NewCustomerC", SqlDbType.Int,4,model.NewCustomerC);
			pList.addParameter("@NewCustomerD", SqlDbType.Int,4,model.NewCustomerD);
			pList.addParameter("@OldCustomerA", SqlDbType.Int,4,model.OldCustomerA);
			pList.addParameter("@OldCustomerB", SqlDbType.Int,4,model.OldCustomerB);
			pList.addParameter("@OldCustomerC", SqlDbType.Int,4,model.OldCustomerC);
			pList.addParameter("@OldCustomerD", SqlDbType.Int,4,model.OldCustomerD);
			pList.addParameter("@VisitPlan", SqlDbType.Int,4,model.VisitPlan);
			pList.addParameter("@VisitDone", SqlDbType.Int,4,model.VisitDone);
			pList.addParameter("@CallOnNew", SqlDbType.Int,4,model.CallOnNew);
			pList.addParameter("@CallOnOld", SqlDbType.Int,4,model.CallOnOld);
			pList.addParameter("@HouseNo", SqlDbType.VarChar,50,model.HouseNo);
			pList.addParameter("@HouseNum", SqlDbType.Int,4,model.HouseNum);
			pList.addParameter("@HouseAmount", SqlDbType.Float,8,model.HouseAmount);
			pList.addParameter("@ContractDay", SqlDbType.Float,8,model.ContractDay);
			pList.addParameter("@ContractMonth", SqlDbType.Float,8,model.ContractMonth);
			pList.addParameter("@ContractRate", SqlDbType.Float,8,model.ContractRate);
			pList.addParameter("@MoneyDay", SqlDbType.Float,8,model.MoneyDay);
			pList.addParameter("@MoneyMonth", SqlDbType.Float,8,model.MoneyMonth);
			pList.addParameter("@MoneyRate", SqlDbType.Float,8,model.MoneyRate);
			pList.addParameter("@PlanResultJson", SqlDbType.VarChar,-1,model.PlanResultJson);
			pList.addParameter("@NextCustomerJson", SqlDbType.VarChar,-1,model.NextCustomerJson);
			pList.addParameter("@VIPCustomersJson", SqlDbType.VarChar,-1,model.VIPCustomersJson);
			pList.addParameter("@Gain", SqlDbType.VarChar,500,model.Gain);
			pList.addParameter("@Notes", SqlDbType.VarChar,500,model.Notes);
			pList.addParameter("@NextCall", SqlDbType.Int,4,model.NextCall);
			pList.addParameter("@NextCustomer", SqlDbType.Int,4,model.NextCustomer);
			pList.addParameter("@NextProtocol", SqlDbType.Int,4,model.NextProtocol);
			pList.addParameter("@NextContract", SqlDbType.Int,4,model.NextContract);
			pList.addParameter("@NextUrge", SqlDbType.Int,4,model.NextUrge);
			pList.addParameter("@NextVisitJson", SqlDbType.VarChar,-1,model.NextVisitJson);
			// model.ID selects the row to change; a model built by GetModel or GetList carries it,
			// while a model with an ID that matches no row updates nothing.
			pList.addParameter("@ID", SqlDbType.Int,4,model.ID);
			// The ReturnCode from DataSource.Execute is passed back unchanged.
			return DataSource.Execute(sqlStr.ToString(),pList);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public Model.PlanDay GetModel(int ID)
		{
			
			StringBuilder sqlStr=new StringBuilder();
			// This column list has to include every column DataRowToModel reads, because that
			// method indexes the row by column name.
			sqlStr.Append("select  top 1 ID,UserID,PrecinctID,PlanDate,Leader,LeaderName,Opinion,AuditDate,AddTime,Sta,Call,CallPlan,CallDone,NewCustomerA,NewCustomerB,NewCustomerC,NewCustomerD,OldCustomerA,OldCustomerB,OldCustomerC,OldCustomerD,VisitPlan,VisitDone,CallOnNew,CallOnOld,HouseNo,HouseNum,HouseAmount,ContractDay,ContractMonth,ContractRate,MoneyDay,MoneyMonth,MoneyRate,PlanResultJson,NextCustomerJson,VIPCustomersJson,Gain,Notes,NextCall,NextCustomer,NextProtocol,NextContract,NextUrge,NextVisitJson from Sales_Plan_Day ");
			sqlStr.Append(" where ID=@ID ");
			ParameterList pList = new ParameterList();
			pList.addParameter("@ID", SqlDbType.Int,4,ID);
			DataSet ds = new DataSet();
			DataSource.Query(sqlStr.ToString(),pList,ds);
			// top 1 and the ID filter give at most one row; with none, the method returns null
			// instead of an empty model.
			if(ds.Tables[0].Rows.Count>0)
			{
				return DataRowToModel(ds.Tables[0].Rows[0]);
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public Model.PlanDay DataRowToModel(DataRow row)
		{
			// Builds a model column by column from the row. When row is null, it returns a model
			// with only default values.
			Model.PlanDay model=new Model.PlanDay();
			if (row != null)
			{
				// For a NULL column the indexer returns DBNull, whose ToString is empty, so this
				// check leaves the model's default value in place and never parses NULL.
				if(row["ID"]!=null && row["ID"].ToString()!="")
				{
					model.ID=int.Parse(row["ID"].ToString());
				}
				if(row["UserID"]!=null && row["UserID"].ToString()!="")
				{
					model.UserID=int.Parse(row["UserID"].ToString());
				}
				if(row["PrecinctID"]!=null && row["PrecinctID"].ToString()!="")
				{
					model.PrecinctID=int.Parse(row["PrecinctID"].ToString());
				}
				if(row["PlanDate"]!=null && row["PlanDate"].ToString()!="")
				{
					// Dates and doubles are written as text and parsed back with the same current
					// culture, so the value is converted without a format string.
					model.PlanDate=DateTime.Parse(row["PlanDate"].ToString());
				}
				if(row["Leader"]!=null && row["Leader"].ToString()!="")
				{
					model.Leader=int.Parse(row["Leader"].ToString());
				}
				// Text columns skip the empty check, so a NULL LeaderName becomes an empty string,
				// not null.
				if(row["LeaderName"]!=null)
				{
					model.LeaderName=row["LeaderName"].ToString();
				}
				if(row["Opinion"]!=null)
				{
					model.Opinion=row["Opinion"].ToString();
				}
				if(row["AuditDate"]!=null && row["AuditDate"].ToString()!="")
				{
					model.AuditDate=DateTime.Parse(row["AuditDate"].ToString());
				}
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					model.AddTime=DateTime.Parse(row["AddTime"].ToString());
				}
				if(row["Sta"]!=null && row["Sta"].ToString()!="")
				{
					model.Sta=int.Parse(row["Sta"].ToString());
				}
				if(row["Call"]!=null && row["Call"].ToString()!="")
				{
					model.Call=int.Parse(row["Call"].ToString());
				}
				if(row["CallPlan"]!=null && row["CallPlan"].ToString()!="")
				{
					model.CallPlan=int.Parse(row["CallPlan"].ToString());
				}
				if(row["CallDone"]!=null && row["CallDone"].ToString()!="")
				{
					model.CallDone=int.Parse(row["CallDone"].ToString());
				}
				if(row["NewCustomerA"]!=null && row["NewCustomerA"].ToString()!="")
				{
					model.NewCustomerA=int.Parse(row["NewCustomerA"].ToString());
				}
				if(row["NewCustomerB"]!=null && row["NewCustomerB"].ToString()!="")
				{
					model.NewCustomerB=int.Parse(row["NewCustomerB"].ToString());
				}
				if(row["NewCustomerC"]!=null && row["NewCustomerC"].ToString()!="")
				{
					model.NewCustomerC=int.Parse(row["NewCustomerC"].ToString());
				}
				if(row["NewCustomerD"]!=null && row["NewCustomerD"].ToString()!="")
				{
					model.NewCustomerD=int.Parse(row["NewCustomerD"].ToString());
				}
				if(row["OldCustomerA"]!=null && row["OldCustomerA"].ToString()!="")
				{
					model.OldCustomerA=int.Parse(row["OldCustomerA"].ToString());
				}
				if(row["OldCustomerB"]!=null && row["OldCustomerB"].ToString()!="")
				{
					model.OldCustomerB=int.Parse(row["OldCustomerB"].ToString());
				}
				if(row["OldCustomerC"]!=null && row["OldCustomerC"].ToString()!="")
				{
					model.OldCustomerC=int.Parse(row["OldCustomerC"].ToString());
				}
				if(row["OldCustomerD"]!=null && row["OldCustomerD"].ToString()!="")
				{
					model.OldCustomerD=int.Parse(row["OldCustomerD"].ToString());
				}
				if(row["VisitPlan"]!=null && row["VisitPlan"].ToString()!="")
				{
					model.VisitPlan=int.Parse(row["VisitPlan"].ToString());
				}
				if(row["VisitDone"]!=null && row["VisitDone"].ToString()!="")
				{
					model.VisitDone=int.Parse(row["VisitDone"].ToString());
				}
				if(row["CallOnNew"]!=null && row["CallOnNew"].ToString()!="")
				{
					model.CallOnNew=int.Parse(row["CallOnNew"].ToString());
				}
				if(row["CallOnOld"]!=null && row["CallOnOld"].ToString()!="")
				{
					model.CallOnOld=int.Parse(row["CallOnOld"].ToString());
				}
				if(row["HouseNo"]!=null)
				{
					model.HouseNo=row["HouseNo"].ToString();
				}
				if(row["HouseNum"]!=null && row["HouseNum"].ToString()!="")
				{
					model.HouseNum=int.Parse(row["HouseNum"].ToString());
				}
				if(row["HouseAmount"]!=null && row["HouseAmount"].ToString()!="")
				{
					// Float columns are read as double, so a stored value such as 12.5 becomes
					// 12.5 on the model.
					model.HouseAmount=double.Parse(row["HouseAmount"].ToString());
				}
				if(row["ContractDay"]!=null && row["ContractDay"].ToString()!="")
				{
					model.ContractDay=double.Parse(row["ContractDay"].ToString());
				}
				if(row["ContractMonth"]!=null && row["ContractMonth"].ToString()!="")
				{
					model.ContractMonth=double.Parse(row["ContractMonth"].ToString());
				}
				if(row["ContractRate"]!=null && row["ContractRate"].ToString()!="")
				{
					model.ContractRate=double.Parse(row["ContractRate"].ToString());
				}
				if(row["MoneyDay"]!=null && row["MoneyDay"].ToString()!="")
				{
					model.MoneyDay=double.Parse(row["MoneyDay"].ToString());
				}
				if(row["MoneyMonth"]!=null && row["MoneyMonth"].ToString()!="")
				{
					model.MoneyMonth=double.Parse(row["MoneyMonth"].ToString());
				}
				if(row["MoneyRate"]!=null && row["MoneyRate"].ToString()!="")
				{
					model.MoneyRate=double.Parse(row["MoneyRate"].ToString());
				}
				if(row["PlanResultJson"]!=null)
				{
					model.PlanResultJson=row["PlanResultJson"].ToString();
				}
				if(row["NextCustomerJson"]!=null)
				{
					model.NextCustomerJson=row["NextCustomerJson"].ToString();
				}
				if(row["VIPCustomersJson"]!=null)
				{
					model.VIPCustomersJson=row["VIPCustomersJson"].ToString();
				}
				if(row["Gain"]!=null)
				{
					model.Gain=row["Gain"].ToString();
				}
				if(row["Notes"]!=null)
				{
					model.Notes=row["Notes"].ToString();
				}
				if(row["NextCall"]!=null && row["NextCall"].ToString()!="")
				{
					model.NextCall=int.Parse(row["NextCall"].ToString());
				}
				if(row["NextCustomer"]!=null && row["NextCustomer"].ToString()!="")
				{
					model.NextCustomer=int.Parse(row["NextCustomer"].ToString());
				}
				if(row["NextProtocol"]!=null && row["NextProtocol"].ToString()!="")
				{
					model.NextProtocol=int.Parse(row["NextProtocol"].ToString());
				}
				if(row["NextContract"]!=null && row["NextContract"].ToString()!="")
				{
					model.NextContract=int.Parse(row["NextContract"].ToString());
				}
				if(row["NextUrge"]!=null && row["NextUrge"].ToString()!="")
				{
					model.NextUrge=int.Parse(row["NextUrge"].ToString());
				}
				if(row["NextVisitJson"]!=null)
				{
					model.NextVisitJson=row["NextVisitJson"].ToString();
				}
			}
			// The model is returned even if some columns were NULL; those properties keep their
			// defaults.
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<Model.PlanDay> GetList(string strWhere)
		{
			// Selects the same columns as GetModel, with no row limit and no ordering.
			StringBuilder sqlStr=new StringBuilder();
			sqlStr.Append("select ID,UserID,PrecinctID,PlanDate,Leader,LeaderName,Opinion,AuditDate,AddTime,Sta,Call,CallPlan,CallDone,NewCustomerA,NewCustomerB,NewCustomerC,NewCustomerD,OldCustomerA,OldCustomerB,OldCustomerC,OldCustomerD,VisitPlan,VisitDone,CallOnNew,CallOnOld,HouseNo,HouseNum,HouseAmount,ContractDay,ContractMonth,ContractRate,MoneyDay,MoneyMonth,MoneyRate,PlanResultJson,NextCustomerJson,VIPCustomersJson,Gain,Notes,NextCall,NextCustomer,NextProtocol,NextContract,NextUrge,NextVisitJson ");
			sqlStr.Append(" FROM Sales_Plan_Day ");
			// strWhere must not be null, because Trim is called on it. A blank or whitespace-only
			// string returns every row in the table.
			if(strWhere.Trim()!="")
			{
				// The condition is placed into the SQL as raw text, so it must be a complete
				// predicate over this table's columns, such as UserID=12 and Sta=1.
				sqlStr.Append(" where "+strWhere);
			}
			DataSet ds = new DataSet();
			// This overload of Query takes no parameter list, because all the filtering is in the
			// text.
			DataSource.Query(sqlStr.ToString(), ds);
			List<Model.PlanDay> models = new List<Model.PlanDay>();
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				// Each row goes through DataRowToModel, so rows with NULL columns produce models
				// with default values instead of failing.
				models.Add(DataRowToModel(row));
			}
			return models;
		}

		#endregion  BasicMethod


		/// <summary>
		/// 销售计划-审核
		/// </summary>
		public ReturnCode Audit(string leader,string opinion,int id,int sta)
		{
			// Sets the status, reviewer id, reviewer name, opinion and review time on one plan
			// row. The reviewer name is copied from System_Users in the same statement.
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.Append("update Sales_Plan_Day set ");
			sqlStr.Append("Sta=@Sta,");
			sqlStr.Append("Leader=@Leader,");
			sqlStr.Append("LeaderName= b.UserName,");
			sqlStr.Append("Opinion=@Opinion,");
			sqlStr.Append("AuditDate=@AuditDate");
			// The join matches the user whose UserID equals the leader value. If no such user
			// exists, the join yields no rows and nothing is updated, so the status does not
			// change either.
			sqlStr.Append(" FROM Sales_Plan_Day a JOIN System_Users b ON b.UserID = @Leader");
			sqlStr.Append(" where a.ID=@ID");
			ParameterList pList = new ParameterList();
            pList.addParameter("@Leader", SqlDbType.VarChar, 10, leader);
            pList.addParameter("@Opinion", SqlDbType.VarChar, 500, opinion);
            // The review time comes from the application clock at the moment of the call.
            pList.addParameter("@AuditDate", SqlDbType.DateTime, 0, DateTime.Now);
            pList.addParameter("@ID", SqlDbType.Int, 4, id); 
            pList.addParameter("@Sta", SqlDbType.Int, 4, sta);
            
			return DataSource.Execute(sqlStr.ToString(), pList);
		}


		/// <summary>
		/// 得到客户默认值
		/// </summary>
		public DataTable GetCustomerDefaultValue(int userid, DateTime date, long precinctID)
		{			
			// Returns the raw customer track rows for one receptionist in one precinct that were
			// visited in a one-day window, without grouping or counting them.
			ParameterList pList = new ParameterList();
            pList.addParameter("@userid", SqlDbType.BigInt, 8, userid); 
            pList.addParameter("@begin", SqlDbType.Date, 0, date.ToString("yyyy-MM-dd"));
            // The window runs from the given date to the next day, and BETWEEN includes both ends.
            // For a date D, rows dated D and D plus one day both fall inside it. Only the date
            // part of each bound is sent.
            pList.addParameter("@end", SqlDbType.Date, 0, date.AddDays(1).ToString("yyyy-MM-dd"));
            pList.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);
            //获取当日录入客户数默认值
            var sql =@"
SELECT  a.VisiteWay ,
        b.IntentionLevel,
        a.CreateBy
FROM    Sales_CustomerTrack a JOIN Sales_CustomerClue b ON a.ClueID=b.ID
WHERE   ReceptionUserID = @userid
        AND TackState = 1
        AND a.VisiteDate BETWEEN @begin AND @end
        AND a.PrecinctID = @precinctID
";
            DataTable dt = new DataTable();
            // Each result row holds the visit way, the clue's intention level and the creator, so
            // any counting per level or per way is done by the caller.
            DataSource.Query(sql, pList, dt);
            return dt;
		}

		/// <summary>
		/// 获取房源值
		/// </summary>
		public DataRow GetHouseValue(int userid, DateTime begin, DateTime end, long precinctID)
		{
	       // Unlike GetCustomerDefaultValue, this method uses begin and end exactly as given,
	       // formatted as dates with the time of day dropped.
	       ParameterList pList = new ParameterList();
            pList.addParameter("@userid", SqlDbType.BigInt, 8, userid); 
            pList.addParameter("@begin", SqlDbType.Date, 0, begin.ToString("yyyy-MM-dd"));
            pList.addParameter("@end", SqlDbType.Date, 0, end.ToString("yyyy-MM-dd"));
            pList.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);
            // Counts and sums reserves for the user that are submitted and checked, not cancelled,
            // and in status 0 or 3. The amount is divided by 10000 and rounded; for example, a sum
            // of 1,234,567 gives 123. ISNULL turns an empty set into 0.
            var sql =@"
SELECT  COUNT(1) HouseNum,                                                   --协议-套数：从录入系统获取，当日认购已审核通过的房源数量。
        CAST(ROUND(ISNULL(SUM(ChargeSum), 0)/10000, 0) AS INT) HouseAmount   --协议-金额：从录入系统获取当日认购已审核通过的房源金额（折前总价）。
FROM    dbo.Sales_Reserve
WHERE   IsSubmitCheck = 2
        AND IsCanceled = 0
        AND BStatus IN (0,3)--包括转签约
        AND ReserveUserID = @userid
        AND PrecinctID = @precinctID
        AND ReserveDate BETWEEN @begin AND @end
";
		    DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // An aggregate with no GROUP BY always returns one row, so Rows[0] exists even when no
            // reserve matches. That row has the HouseNum and HouseAmount columns.
            return dt.Rows[0];
		}

		/// <summary>
		/// 获取合同金额
		/// </summary>
		public int GetContractValue(int userid, DateTime begin, DateTime end, long precinctID)
		{
		    // Sums the actual amounts of checked, uncancelled contracts in status 0 signed by the
		    // user in the precinct between begin and end, both inclusive.
		    ParameterList pList = new ParameterList();
            pList.addParameter("@userid", SqlDbType.BigInt, 8, userid);
            pList.addParameter("@begin", SqlDbType.Date, 0, begin.ToString("yyyy-MM-dd"));
            pList.addParameter("@end", SqlDbType.Date, 0, end.ToString("yyyy-MM-dd"));
            pList.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);
            //合同-金额：从录入系统获取当日签约已审核通过的房源金额（计入业绩金额）。
            string sql = @"
SELECT  ROUND(ISNULL(SUM(ActualChargeSum), 0)/10000, 0)
FROM    dbo.Sales_Contract
WHERE   IsSubmitCheck = 2
        AND IsCanceled = 0
        AND BStatus = 0
        AND ContractUserID = @userid
        AND PrecinctID = @precinctID
        AND ContractDate BETWEEN @begin AND @end
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);

            // The rounded total in units of 10000 is converted to int; with no matching contracts,
            // ISNULL makes it 0.
            return Convert.ToInt32(dt.Rows[0][0]);
		}


		/// <summary>
		/// 获取回款来款金额
		/// </summary>
		public int GetMoneyValue(int userid, DateTime begin, DateTime end, long precinctID)
		{
		    // Sums uncancelled payments in the precinct whose RealDoDate falls between begin and
		    // end. A payment counts when the user is the owner of its linked small reserve,
		    // reserve or contract.
		    ParameterList pList = new ParameterList();
            pList.addParameter("@userid", SqlDbType.BigInt, 8, userid);
            pList.addParameter("@begin", SqlDbType.Date, 0, begin.ToString("yyyy-MM-dd"));
            pList.addParameter("@end", SqlDbType.Date, 0, end.ToString("yyyy-MM-dd"));
            pList.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);
            //回款-来款金额：从录入系统获取当日回款已审核通过的实际回款总额。
            string sql = @"
SELECT  ROUND(ISNULL(SUM(ChargePaid), 0)/10000, 0)
FROM    dbo.Sales_Charge_ChargePayment a
        LEFT JOIN Sales_SmallReserve b ON SmallReserveID = b.id
        LEFT JOIN Sales_Reserve c ON ReserveID = c.ID
        LEFT JOIN Sales_Contract d ON ContractID = d.ID
WHERE   a.IsCanceled = 0
        AND a.PrecinctID = @precinctID
        AND RealDoDate BETWEEN @begin AND @end
        AND (SmallReserveUserID = @userid OR ReserveUserID = @userid OR ContractUserID = @userid)
";
            // The LEFT JOINs keep payments that link to only one of the three documents; the
            // unlinked user columns are NULL and simply fail their part of the OR.
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);

            // The total is divided by 10000 and rounded in SQL; for example, 56,000 gives 6,
            // because 5.6 rounds up. A range with no payments gives 0.
            return Convert.ToInt32(dt.Rows[0][0]);
		}
	}
}
