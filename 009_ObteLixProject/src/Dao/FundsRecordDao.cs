/*
 * Reads and writes rows of the Project_FundsRecord table through the DataSource helper. Each
 * method builds its own SQL and ParameterList and runs it in a single call, and no state is kept
 * between calls. Single-record reads go through DataRowToModel to become FundsRecord objects,
 * while the aggregate queries return raw DataTables of sums and counts. GetFundsByProject and
 * GetOtherPaidFundsMoney only choose a FundsType filter and pass it to GetFundsMoney, which
 * appends it after the ProjectID test. The remaining queries join funds to contract rows, either
 * to total payments per contract type or to list bank details already used for a supplier.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;
namespace ObteLix.Project.Dao
{
	/// <summary>
	/// 数据访问类:FundsRecord
	/// </summary>
	public class FundsRecordDao
	{
		#region  BasicMethod



		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(long ID)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from Project_FundsRecord");
			strSql.Append(" where ");
			strSql.Append(" ID = @ID  ");
			ParameterList parameterList=new ParameterList();
			parameterList.addParameter("@ID",SqlDbType.BigInt,8,ID);
			DataTable dt1=new DataTable();
			DataSource.Query(strSql.ToString(),parameterList,dt1);

            // The count is compared as text with "1", so the result is true only when exactly one
            // row carries this ID, and false when there is none.
            return dt1.Rows[0][0].ToString() == "1";
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public FundsRecord GetModel(long ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 * from Project_FundsRecord ");
			strSql.Append(" where ID=@ID");
            ParameterList parameterList = new ParameterList();
			parameterList.addParameter("@ID",SqlDbType.BigInt,8,ID);
            DataTable dt1 = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt1);

            // Because of top 1 at most one row comes back; an unknown ID leaves the table empty
            // and the caller gets null rather than an exception.
            if (dt1.Rows.Count > 0)
			{
				return DataRowToModel(dt1.Rows[0]);
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<FundsRecord> GetList(string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select * ");
			strSql.Append(" FROM Project_FundsRecord ");
			// strWhere is appended as is after "where", so it must be a complete condition without
			// that keyword; an empty or all-blank string returns every row, and a null one throws
			// on Trim.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(),ds );
            List<FundsRecord> list = new List<FundsRecord>();
			// The query fills the DataSet's first table, and each row is mapped the same way as in
			// GetModel.
			foreach(DataRow dr in ds.Tables[0].Rows)
			{
				list.Add(DataRowToModel(dr));
			}
			return list;
		}

		

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public long Add(FundsRecord model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into Project_FundsRecord(");
            strSql.Append("ProjectID,FundsName,FundsType,ContractID,ReportDate,ReportMoney,PaidDate,Remark,IsPay,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,PayUnit,BankName,BankAccount,SquareType)");
			strSql.Append(" values (");
            strSql.Append("@ProjectID,@FundsName,@FundsType,@ContractID,@ReportDate,@ReportMoney,@PaidDate,@Remark,@IsPay,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@PayUnit,@BankName,@BankAccount,@SquareType)");
			// ID is left out of the column list, so the database assigns it; the trailing select
			// @@IDENTITY makes the same batch return that new value, which is read from the first
			// cell and becomes Add's result.
			strSql.Append(";select @@IDENTITY");
            ParameterList parameterList = new ParameterList();
			parameterList.addParameter("@ProjectID",SqlDbType.BigInt,8,model.ProjectID );
			parameterList.addParameter("@FundsName",SqlDbType.NVarChar,100,model.FundsName );
			parameterList.addParameter("@FundsType",SqlDbType.Int,4,model.FundsType );
			parameterList.addParameter("@ContractID",SqlDbType.BigInt,8,model.ContractID );
			parameterList.addParameter("@ReportDate",SqlDbType.DateTime,0,model.ReportDate );
			parameterList.addParameter("@ReportMoney",SqlDbType.Decimal,9,model.ReportMoney );
			parameterList.addParameter("@PaidDate",SqlDbType.DateTime,0,model.PaidDate );
			parameterList.addParameter("@Remark",SqlDbType.NVarChar, 2000,model.Remark );
			parameterList.addParameter("@IsPay",SqlDbType.Bit,1,model.IsPay );
			parameterList.addParameter("@CreateDateTime",SqlDbType.DateTime,0,model.CreateDateTime );
			parameterList.addParameter("@CreateUserID",SqlDbType.BigInt,8,model.CreateUserID );
			parameterList.addParameter("@UpdateDateTime",SqlDbType.DateTime,0,model.UpdateDateTime);
			parameterList.addParameter("@UpdateUserID",SqlDbType.BigInt,8,model.UpdateUserID );
            
			parameterList.addParameter("@PayUnit",SqlDbType.NVarChar,100,model.PayUnit );
			parameterList.addParameter("@BankName",SqlDbType.NVarChar, 100,model.BankName );
			parameterList.addParameter("@BankAccount",SqlDbType.NVarChar, 100,model.BankAccount );
            
			parameterList.addParameter("@SquareType",SqlDbType.Int,0,model.SquareType );




            DataTable dt1 = new DataTable();
            DataSource.Query (strSql.ToString(),parameterList ,dt1);
            return Convert.ToInt64(dt1.Rows[0][0]);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public ReturnCode Update(FundsRecord model)
		{
			StringBuilder strSql=new StringBuilder();
			// ProjectID, IsPay, CreateDateTime and CreateUserID are not in the set list, so Update
			// keeps their stored values whatever the model holds; the row is matched by model.ID.
			strSql.Append("update Project_FundsRecord set ");
            strSql.Append("FundsName=@FundsName,");
			strSql.Append("FundsType=@FundsType,");
			strSql.Append("ContractID=@ContractID,");
			strSql.Append("ReportDate=@ReportDate,");
			strSql.Append("ReportMoney=@ReportMoney,");
			strSql.Append("PaidDate=@PaidDate,");
			strSql.Append("Remark=@Remark,");
			strSql.Append("PayUnit=@PayUnit,");
			strSql.Append("BankName=@BankName,");
			strSql.Append("BankAccount=@BankAccount,");
			strSql.Append("SquareType=@SquareType,");
			strSql.Append("UpdateDateTime=@UpdateDateTime,");
			strSql.Append("UpdateUserID=@UpdateUserID");
			strSql.Append(" where ID=@ID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@FundsName",SqlDbType.NVarChar,100,model.FundsName);
			parameterList.addParameter("@FundsType",SqlDbType.Int,4,model.FundsType);
			parameterList.addParameter("@ContractID",SqlDbType.BigInt,8,model.ContractID);
			parameterList.addParameter("@ReportDate",SqlDbType.DateTime,0,model.ReportDate);
			parameterList.addParameter("@ReportMoney",SqlDbType.Decimal,9,model.ReportMoney);
			parameterList.addParameter("@PaidDate",SqlDbType.DateTime,0,model.PaidDate);
			parameterList.addParameter("@Remark",SqlDbType.NVarChar,2000,model.Remark);
			parameterList.addParameter("@UpdateDateTime",SqlDbType.DateTime,0,model.UpdateDateTime);
			parameterList.addParameter("@UpdateUserID",SqlDbType.BigInt,8,model.UpdateUserID);
			parameterList.addParameter("@PayUnit",SqlDbType.NVarChar,100,model.PayUnit);
			parameterList.addParameter("@BankName",SqlDbType.NVarChar,100,model.BankName);
			parameterList.addParameter("@BankAccount",SqlDbType.NVarChar,100,model.BankAccount);
			parameterList.addParameter("@SquareType",SqlDbType.Int,0,model.SquareType);
			parameterList.addParameter("@ID",SqlDbType.BigInt,8,model.ID);

            // An ID with no row still runs the statement and changes nothing; the ReturnCode from
            // DataSource is handed straight back.
            return DataSource.Execute(strSql.ToString(), parameterList);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public ReturnCode Delete(long ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Project_FundsRecord ");
			strSql.Append(" where ID=@ID");
			ParameterList parameterList=new ParameterList();
			parameterList.addParameter("@ID",SqlDbType.BigInt,8,ID);


			return DataSource.Execute(strSql.ToString(),parameterList);
		}
	
		/// <summary>
		/// 对象实体绑定数据
		/// </summary>
		private FundsRecord DataRowToModel(DataRow row)
		{
            // Values are copied column by column. A DBNull value turns into an empty string
            // through ToString, so the != "" tests skip null columns and leave the model's
            // defaults. The != null tests do not catch DBNull, because a DataRow's indexer gives
            // DBNull rather than null, and asking for a column the row lacks throws.
            FundsRecord model = new FundsRecord();
			if (row != null)
			{
				if(row["ID"]!=null && row["ID"].ToString()!="")
				{
					model.ID=long.Parse(row["ID"].ToString());
				}
				if(row["ProjectID"]!=null && row["ProjectID"].ToString()!="")
				{
					model.ProjectID=long.Parse(row["ProjectID"].ToString());
				}
				// Text columns skip the empty-string test, so a DBNull name or remark becomes ""
				// instead of keeping the model default.
				if(row["FundsName"]!=null)
				{
				    model.FundsName=row["FundsName"].ToString();
				}
				if(row["FundsType"]!=null && row["FundsType"].ToString()!="")
				{
					model.FundsType=int.Parse(row["FundsType"].ToString());
				}
				if(row["ContractID"]!=null && row["ContractID"].ToString()!="")
				{
					model.ContractID=long.Parse(row["ContractID"].ToString());
				}
				if(row["ReportDate"]!=null && row["ReportDate"].ToString()!="")
				{
					// Dates and the decimal are parsed back from their ToString text, which uses
					// the current culture in both directions.
					model.ReportDate=DateTime.Parse(row["ReportDate"].ToString());
				}
				if(row["ReportMoney"]!=null && row["ReportMoney"].ToString()!="")
				{
					model.ReportMoney=decimal.Parse(row["ReportMoney"].ToString());
				}
				if(row["PaidDate"]!=null && row["PaidDate"].ToString()!="")
				{
					model.PaidDate=DateTime.Parse(row["PaidDate"].ToString());
				}
				if(row["Remark"]!=null)
				{
					model.Remark=row["Remark"].ToString();
				}
				if(row["IsPay"]!=null && row["IsPay"].ToString()!="")
				{
					// Both "1" and any casing of "true" count as paid, since a bit column's value
					// prints as "True"; any other non-empty text gives false.
					if((row["IsPay"].ToString()=="1") ||(row["IsPay"].ToString().ToLower()=="true"))
					{
						model.IsPay=true;
					}
					else
					{
						model.IsPay=false;
					}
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
				// These three columns are read without checks, so DBNull becomes an empty string.
				model.PayUnit=row["PayUnit"].ToString();
				model.BankName=row["BankName"].ToString();
				model.BankAccount=row["BankAccount"].ToString();
				if(row["SquareType"]!=null && row["SquareType"].ToString()!="")
				{
					model.SquareType=int.Parse(row["SquareType"].ToString());
				}
				return model;
			}
			else
			{
				// A null row yields null instead of an empty model.
				return null;
			}
		}

		#endregion  BasicMethod

        #region    扩展方法
        /// <summary>
        /// 根据合同ID获取合同累计付款金额
        /// </summary>
        /// <param name="contractID"></param>
        /// <returns></returns>
        public DataTable GetFundsByContract(long contractID)
        {            
            // With GROUP BY ContractID, a contract that has no funds records gets an empty table,
            // not a row of zeros; COUNT(ReportMoney) counts only rows whose amount is not null.
            string sql = "SELECT SUM(ReportMoney) AS fundsSum,COUNT(ReportMoney) AS fundsCount FROM dbo.Project_FundsRecord WHERE ContractID=@contractID GROUP BY ContractID ";
            ParameterList parlist = new ParameterList();
            parlist.addParameter("@contractID", SqlDbType.BigInt, 8, contractID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parlist, dt);
            return dt;
        }
        /// <summary>
        /// 根据项目获取合同累计付款金额
        /// </summary>
        /// <param name="projectid"></param>
        /// <param name="fundsType">付款记录类型(4:付采购款,5:付分包款)</param>
        /// <returns></returns>
        public DataTable GetFundsByProject(long projectid,string fundsType)
        {
            // Only digits and commas are kept before the list goes into the IN clause, so "4, 5;x"
            // becomes "4,5".
            string safeFundsType = System.Text.RegularExpressions.Regex.Replace(fundsType ?? "", @"[^0-9,]", "");
            string where = " and  FundsType in(" + safeFundsType + ") ";
            return GetFundsMoney(projectid, where);
        }

        public DataTable GetFundsByProject(long projectid)
        {
            // Defaults to the FundsType list "4,5".
            return GetFundsByProject(projectid, "4,5");
        }
        public DataTable GetFundsMoney(long projectid,string condition)
        {            
            // condition follows the ProjectID test, so it must start with "and". Because of GROUP
            // BY ProjectID, a project without matching rows yields no row at all, and the ISNULL
            // around SUM only turns an all-null set of amounts into 0.
            string sql = @"
                SELECT ISNULL(SUM(ReportMoney),0) AS fundsSum,ISNULL(COUNT(ReportMoney),0) AS fundsCount 
                FROM dbo.Project_FundsRecord 
                WHERE ProjectID=@projectID " + condition+" GROUP BY ProjectID";
            ParameterList parlist = new ParameterList();
            parlist.addParameter("@projectID", SqlDbType.BigInt, 8, projectid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parlist, dt);
            return dt;
        }

        public DataTable GetOtherPaidFundsMoney(long projectid)
        {
            // Covers FundsType 5, 6 and 7, so type 5 is also counted by the default set of
            // GetFundsByProject.
            string where = "" + " and FundsType in(5,6,7) ";
            return GetFundsMoney(projectid, where);
        }
        #region 付款查询
        public DataTable SummaryByProject(long projectID)
        {
            // Starts from the parameter rows of type 201035 and left-joins the per-type totals, so
            // every listed contract type appears, with 0 paid and 0 times when the project has no
            // payments under it. Payments whose ContractID matches no contract row drop out of the
            // inner join.
            string sql = @"SELECT p.ParamValue AS ContractType, p.ParamValueName AS ContractTypeName,
                            ISNULL(PaidMoney,0) AS PaidMoney,ISNULL(a.PaidTimes ,0) AS PaidTimes
                            FROM system_ParamValue p 
                            LEFT JOIN (
	                            SELECT ContractType,
                            SUM(ReportMoney) AS PaidMoney,COUNT(1) AS PaidTimes 
                            FROM Project_FundsRecord r,dbo.Project_ContractInfo c
                            WHERE r.ContractID = c.ID AND r.ProjectID=@ProjectID
                            GROUP BY ContractType
                            ) a ON p.ParamValue = a.ContractType
                            WHERE ParamTypeID=201035";
            ParameterList parlist = new ParameterList();
            parlist.addParameter("@ProjectID", SqlDbType.BigInt, 0, projectID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parlist, dt);
            return dt;
        }
        #endregion

        /// <summary>
        /// 拿到同供应商的历史账号
        /// </summary>
        /// <param name="contractid"></param>
        /// <returns></returns>
        public DataTable GetBankHistory(long contractid)
        {
            // Finds every contract, the given one included, whose non-zero supplier ID equals the
            // given contract's, then the funds records on those contracts with a non-blank bank
            // name, and returns each distinct bank name, account and SquareType combination in
            // sorted order; a contract without a supplier ID gives an empty table.
            string sql = @"
SELECT DISTINCT f.BankName,f.BankAccount,f.SquareType FROM 
Project_ContractInfo c1	  JOIN Project_ContractInfo c2 ON c1.PurveyCompanyID=c2.PurveyCompanyID AND c2.ID=@contractid 
and c2.PurveyCompanyID<>0 AND c2.PurveyCompanyID IS NOT NULL
JOIN dbo.Project_FundsRecord f ON c1.ID=f.ContractID AND f.BankName IS NOT NULL AND f.BankName <>''
Order By f.BankName,f.BankAccount,f.SquareType
";
            ParameterList parlist = new ParameterList();
            parlist.addParameter("@contractid", SqlDbType.BigInt, 0, contractid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parlist, dt);
            return dt;
        }
        #endregion
	}
}
