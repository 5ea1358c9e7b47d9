/*
 * Reads and writes rows of Project_PrecinctInfo and keeps a linked top-level row in CRM_HouseInfo
 * in step with each precinct. Every method builds one SQL statement, binds its values through a
 * ParameterList and runs it through DataSource. Single-record and list reads pass each DataRow
 * through the private DataRowToModel mapper to fill Model.PrecinctInfo. A precinct points at its
 * house row through HouseID: Add stores whatever HouseID the model carries, and AddHouseInfo
 * returns the new CRM_HouseInfo id that can fill it. UpdateHouseInfo and DeleteHouseInfo take a
 * precinct id and reach the house row through that precinct's HouseID, so DeleteHouseInfo has to
 * run before Delete removes the precinct row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 数据访问类:PrecinctInfo
    /// </summary>
    public class PrecinctInfoDao
    {
            
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(long ID)
        {
            // An ungrouped count always yields exactly one row, so Rows[0][0] is present even when
            // nothing matches. The result is true only when that count's text is exactly "1"; a
            // count of 0 gives false.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select count(1) from Project_PrecinctInfo");
            strSql.Append(" where ");
            strSql.Append(" ID = @ID  " );
	
			ParameterList parameter= new ParameterList();
			
				// The size 8 given with BigInt matches the 8-byte long that is passed in, and
				// every id parameter in this class uses the same pairing.
				parameter.addParameter("@ID", System.Data.SqlDbType.BigInt,8,ID);
				DataTable dataTable=new DataTable();
				DataSource.Query(strSql.ToString(),parameter,dataTable);
			return dataTable.Rows[0][0].ToString()=="1";
		}


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.PrecinctInfo GetModel(long ID)
        {
            StringBuilder strSql=new StringBuilder();
            // The column list names every column that DataRowToModel reads by name, and that
            // mapper throws if one is missing. DepartmentName is not selected, so it stays unset
            // on the model returned here.
            strSql.Append("select ID, BuildCompanyID, PrecinctName, PrecinctAddress, ContactName, ContactNumber, InvestTotalMoney,DepartmentID, CreateDateTime, CreateUserID, UpdateDateTime, UpdateUserID,HouseID ");
            strSql.Append("  from Project_PrecinctInfo ");
            strSql.Append(" where ID=@ID");
	
			ParameterList parameter= new ParameterList();
			
			parameter.addParameter("@ID", System.Data.SqlDbType.BigInt,8,ID);
	        DataTable dataTable=new DataTable();
	        DataSource.Query(strSql.ToString(),parameter,dataTable);
			// If no row has this ID, the result is null, not an empty model.
			if (dataTable.Rows.Count>0)
			{
                return DataRowToModel(dataTable.Rows[0]);
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.PrecinctInfo GetExtend(long ID)
        {
            // a.* supplies every column the mapper needs, and the join adds DepartmentName.
            // Because it is an inner join, a precinct whose DepartmentID has no System_Department
            // row comes back as null, the same as a missing precinct.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select a.*,b.DepartmentName ");
            strSql.Append("  from Project_PrecinctInfo a join System_Department b ON a.DepartmentID = b.DepartmentID");
            strSql.Append(" where a.ID=@ID");
	
			ParameterList parameter= new ParameterList();
			
			parameter.addParameter("@ID", System.Data.SqlDbType.BigInt,8,ID);
	        DataTable dataTable=new DataTable();
	        DataSource.Query(strSql.ToString(),parameter,dataTable);
			if (dataTable.Rows.Count>0)
			{
                return DataRowToModel(dataTable.Rows[0]);
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<Model.PrecinctInfo> GetList(string strWhere)
		{
			// strWhere is SQL condition text without the WHERE keyword, for example "DepartmentID
			// = 3". Empty or whitespace-only text returns every row. A null argument throws at
			// Trim.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select * ");
			strSql.Append(" FROM Project_PrecinctInfo ");
			if (strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            List<Model.PrecinctInfo> list = new List<Model.PrecinctInfo>();
			// Only the first table of the DataSet is read. Each row becomes one model, and the
			// rows keep the order in which the query returned them.
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
                list.Add(DataRowToModel(dr));
			}
            return list;
		}


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public long Add(Model.PrecinctInfo model)
        {
            // ID is not in the column list; the database assigns it, and the trailing select in
            // the same batch hands it back.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("insert into Project_PrecinctInfo(");
            strSql.Append("BuildCompanyID,PrecinctName,PrecinctAddress,ContactName,ContactNumber,InvestTotalMoney,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,HouseID,DepartmentID");
            strSql.Append(") values (");
            strSql.Append("@BuildCompanyID,@PrecinctName,@PrecinctAddress,@ContactName,@ContactNumber,@InvestTotalMoney,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@HouseID,@DepartmentID");
            strSql.Append(") ");
            strSql.Append(";select @@IDENTITY");

            ParameterList parameter = new ParameterList();

            parameter.addParameter("@BuildCompanyID", System.Data.SqlDbType.BigInt,8,model.BuildCompanyID);
            parameter.addParameter("@PrecinctName", System.Data.SqlDbType.NVarChar,200,model.PrecinctName);
            parameter.addParameter("@PrecinctAddress", System.Data.SqlDbType.NVarChar,500,model.PrecinctAddress);
            parameter.addParameter("@ContactName", System.Data.SqlDbType.NVarChar,50,model.ContactName);
            parameter.addParameter("@ContactNumber", System.Data.SqlDbType.VarChar,50,model.ContactNumber);
            // InvestTotalMoney is bound as a 4-byte Int. Both Add and Update bind it the same way,
            // so the model value must fit in an int.
            parameter.addParameter("@InvestTotalMoney", System.Data.SqlDbType.Int,4,model.InvestTotalMoney);            
            parameter.addParameter("@CreateDateTime", System.Data.SqlDbType.DateTime,0,model.CreateDateTime);
            parameter.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt,8,model.CreateUserID);
            parameter.addParameter("@UpdateDateTime", System.Data.SqlDbType.DateTime,0,model.UpdateDateTime);
            parameter.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt,8,model.UpdateUserID);
            parameter.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, model.HouseID);
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 8, model.DepartmentID);

	        DataTable dataTable=new DataTable();
	        DataSource.Query(strSql.ToString(),parameter,dataTable);
            // The new identity comes back as the first column of the first row, and
            // Convert.ToInt64 turns it into the long that is returned.
            return Convert.ToInt64(dataTable.Rows[0][0]
                );
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public ReturnCode Update(Model.PrecinctInfo model)
        {
            // CreateDateTime, CreateUserID and HouseID are absent from the SET list, so they keep
            // their stored values whatever the model holds. Only UpdateDateTime and UpdateUserID
            // record the change.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("update Project_PrecinctInfo set ");
            strSql.Append(" BuildCompanyID = @BuildCompanyID , ");
            strSql.Append(" PrecinctName = @PrecinctName , ");
            strSql.Append(" PrecinctAddress = @PrecinctAddress , ");
            strSql.Append(" ContactName = @ContactName , ");
            strSql.Append(" ContactNumber = @ContactNumber , ");
            strSql.Append(" InvestTotalMoney = @InvestTotalMoney , ");            
            strSql.Append(" UpdateDateTime = @UpdateDateTime , ");
            strSql.Append(" UpdateUserID = @UpdateUserID , ");
            strSql.Append(" DepartmentID=@DepartmentID");
            strSql.Append(" where ID=@ID " );

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@BuildCompanyID", System.Data.SqlDbType.BigInt,8,model.BuildCompanyID);
            parameter.addParameter("@PrecinctName", System.Data.SqlDbType.NVarChar,200,model.PrecinctName);
            parameter.addParameter("@PrecinctAddress", System.Data.SqlDbType.NVarChar,500,model.PrecinctAddress);
            parameter.addParameter("@ContactName", System.Data.SqlDbType.NVarChar,50,model.ContactName);
            parameter.addParameter("@ContactNumber", System.Data.SqlDbType.VarChar,50,model.ContactNumber);
            parameter.addParameter("@InvestTotalMoney", System.Data.SqlDbType.Int,4,model.InvestTotalMoney);            
            parameter.addParameter("@UpdateDateTime", System.Data.SqlDbType.DateTime,0,model.UpdateDateTime);
            parameter.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt,8,model.UpdateUserID);
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 8, model.DepartmentID);
            parameter.addParameter("@ID", System.Data.SqlDbType.BigInt,8,model.ID);
            return DataSource.Execute(strSql.ToString(), parameter);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public ReturnCode Delete(long ID)
        {
			
			// Only the precinct row is removed. Its CRM_HouseInfo row is found through this row,
			// so DeleteHouseInfo must be called first or that house row can no longer be reached
			// by it.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Project_PrecinctInfo ");
			strSql.Append(" where ID=@ID");
			
			ParameterList parameter= new ParameterList();
			
			parameter.addParameter("@ID", System.Data.SqlDbType.BigInt,8,ID);

            return DataSource.Execute(strSql.ToString(), parameter);
			
        }

        	/// <summary>
		/// 对象实体绑定数据
		/// </summary>
        private Model.PrecinctInfo DataRowToModel(DataRow row)
		{
            // Every column is read by name, so any query passed here must return all of these
            // columns. A DBNull converts to an empty string, so each guarded field keeps its
            // default when the column is null.
            Model.PrecinctInfo model = new Model.PrecinctInfo();
			// A null row gives null. The callers in this class always pass rows taken from a
			// table.
			if (row != null)
			{
				if(row["ID"].ToString()!="")
				{
					model.ID=long.Parse(row["ID"].ToString());
				}
				if(row["BuildCompanyID"].ToString()!="")
				{
					model.BuildCompanyID=long.Parse(row["BuildCompanyID"].ToString());
				}
				// The text columns are copied without a guard, so a null value becomes an empty
				// string rather than null.
				model.PrecinctName=row["PrecinctName"].ToString();
				model.PrecinctAddress=row["PrecinctAddress"].ToString();
				model.ContactName=row["ContactName"].ToString();
				model.ContactNumber=row["ContactNumber"].ToString();
				if(row["InvestTotalMoney"].ToString()!="")
				{
					model.InvestTotalMoney=int.Parse(row["InvestTotalMoney"].ToString());
				}				
				if(row["CreateDateTime"].ToString()!="")
				{
					// The stored value is turned into text and parsed back under the current
					// culture, so both steps use the same format.
					model.CreateDateTime=DateTime.Parse(row["CreateDateTime"].ToString());
				}
				if(row["CreateUserID"].ToString()!="")
				{
					model.CreateUserID=long.Parse(row["CreateUserID"].ToString());
				}
				if(row["UpdateDateTime"].ToString()!="")
				{
					model.UpdateDateTime=DateTime.Parse(row["UpdateDateTime"].ToString());
				}
				if(row["UpdateUserID"].ToString()!="")
				{
					model.UpdateUserID=long.Parse(row["UpdateUserID"].ToString());
				}
                if(row["HouseID"].ToString()!="")
                {
                    model.HouseID = long.Parse(row["HouseID"].ToString());
                }
                if (row["DepartmentID"].ToString() != "")
                {
                    model.DepartmentID = long.Parse(row["DepartmentID"].ToString());
                }
			    // DepartmentName is filled only when the result set has that column, as
			    // GetExtend's join does. For other queries the property keeps its default.
			    if(row.Table.Columns.Contains( "DepartmentName"))
			    {
			        model.DepartmentName= row["DepartmentName"].ToString();
			    }
            return model;
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// 增加楼盘的产品地盘
        /// </summary>
        public long AddHouseInfo(string name, long departmentID)
        {
            // The stored procedure runs with ParentID 0 to get MaxOrderID and MaxAccountCode for
            // top-level house rows. Both values are used exactly as they come back for the new
            // row's OrderID and AccountCode.
            DataTable dtHouseInfo = new DataTable();
            ParameterList paraOrderID = new ParameterList();
            paraOrderID.addParameter("@ParentID",SqlDbType.BigInt,8,0);
            DataSource.RunProc("CRM_HouseInfo_GetMaxOrderID",paraOrderID,dtHouseInfo);
            var maxOrderID = dtHouseInfo.Rows[0]["MaxOrderID"].ToString();
            var maxAccountCode = dtHouseInfo.Rows[0]["MaxAccountCode"].ToString();
            // The new row is always top level (ParentID 0, AncestorID '|0|'), with fixed kind,
            // icon and flag values. The name fills ResName and HouseName, and ResID holds
            // dbo.fun_getPY applied to the name. The batch ends by returning the new identity.
            const string strSql =
                @"insert into CRM_HouseInfo (ResID, ResName, OrderID,AccountCode, ResComment, ResKind,ProjectKind, ResIcon, ParentID, AncestorID, OrderStr,AccountStr, HouseName,DepartMentID,PeriodsName,IsHandOver,ReserveDefaultEarnest)VALUES(dbo.fun_getPY(@name),@name,@orderid,@accountCode,'',1,1,'precinct.gif',0,'|0|',@orderStr,@accountStr,@name,@departmentID,'',0,0);select @@IDENTITY";
            var paramter = new ParameterList();
            paramter.addParameter("@name",SqlDbType.VarChar,0,name);
            paramter.addParameter("@orderid", SqlDbType.VarChar, 0, maxOrderID);
            paramter.addParameter("@accountCode", SqlDbType.VarChar, 0, maxAccountCode);
            // The path strings wrap the value in "|0" and "|". For example, a MaxOrderID of "5"
            // gives an OrderStr of "|05|".
            paramter.addParameter("@orderStr", SqlDbType.VarChar, 0, "|0" + maxOrderID + "|");
            paramter.addParameter("@accountStr", SqlDbType.VarChar, 0, "|0" + maxAccountCode + "|");
            paramter.addParameter("@departmentID", SqlDbType.BigInt, 8, departmentID);
            var result = new DataTable();
            DataSource.Query(strSql, paramter, result);
            // The returned id is the CRM_HouseInfo identity, which a caller can store as the
            // precinct's HouseID.
            return Convert.ToInt64(result.Rows[0][0]);
        }

        /// <summary>
        /// 修改楼盘的产品地盘
        /// </summary>
        public void UpdateHouseInfo(long id,string name, long departmentID)
        {
            // id is a precinct id, not a house id; the subquery turns it into that precinct's
            // HouseID. If the precinct has no HouseID or does not exist, no row changes.
            string sql = @"update CRM_HouseInfo set ResID=dbo.fun_getPY(@name), ResName=@name, DepartMentID=@departmentID 
            where id=(SELECT HouseID FROM dbo.Project_PrecinctInfo WHERE id=@id)";

            ParameterList paramter = new ParameterList();
            paramter.addParameter("@name", SqlDbType.VarChar, 0, name);
            paramter.addParameter("@departmentID", SqlDbType.BigInt, 8, departmentID);
            paramter.addParameter("@id", SqlDbType.BigInt, 8, id);
            DataSource.Execute(sql, paramter);
        }

        /// <summary>
        /// 判断是否存在楼盘名或产品地盘名重复
        /// </summary>
        public DataTable ExistsName(long id,string name)
        {
            // Returns one row per name clash, and an empty table means none. Type 1 rows are other
            // precincts with the same PrecinctName, listed with their builder company; because of
            // the inner join, a precinct without a matching CRM_PurveyCompany row is not listed.
            // Type 2 rows are top-level CRM_HouseInfo rows named the same that are not the house
            // row of precinct id.
            string sql = @"
SELECT  a.PrecinctName ,
        b.CompanyName ,
        1 AS Type
FROM    dbo.Project_PrecinctInfo a
        JOIN dbo.CRM_PurveyCompany b ON a.BuildCompanyID = b.ID
WHERE   a.PrecinctName = @name
        AND a.id <> @id
UNION ALL
SELECT  @name ,
        '' ,
        2
FROM    CRM_HouseInfo a
        LEFT JOIN dbo.Project_PrecinctInfo b ON a.ID = b.HouseID
WHERE   ResName = @name
        AND ParentID = 0
        AND (b.ID IS NULL OR b.id <> @id)
";
            var paramter = new ParameterList();
            paramter.addParameter("@name", SqlDbType.VarChar, 0, name);
            paramter.addParameter("@id", SqlDbType.BigInt, 8, id);
            var result = new DataTable();
            DataSource.Query(sql,paramter,result);
            return result;
        }

        /// <summary>
        /// 判断楼盘下是否存在状态为0的商业项目
        /// </summary>
        public bool ExistsProject(long precinctid)
        {
            // The outer SELECT yields one row when at least one project of this precinct has
            // ProjectState 0, and no rows otherwise. The row count is therefore the answer.
            string sql =
                "SELECT 1 WHERE  EXISTS( SELECT 1 FROM dbo.Project_ProjectInfo WHERE PrecinctID =@id AND ProjectState=0)";
            var paramter = new ParameterList();
            paramter.addParameter("@id", SqlDbType.BigInt, 8, precinctid);
            var result = new DataTable();
            DataSource.Query(sql, paramter, result);
            return result.Rows.Count > 0;
        }

        /// <summary>
        /// 删除楼盘的产品地盘
        /// </summary>
        public ReturnCode DeleteHouseInfo(long HouseID)
        {
            // The value passed in is compared with Project_PrecinctInfo.ID, so it is a precinct
            // id. The house row deleted is the one that precinct's HouseID points to, and the
            // precinct row itself is left in place.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete a from CRM_HouseInfo a join Project_PrecinctInfo b on a.ID=b.HouseID");
            strSql.Append(" where b.ID=@ID");

            ParameterList parameter = new ParameterList();

            parameter.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, HouseID);

            return DataSource.Execute(strSql.ToString(), parameter);   
        }
    }
}
