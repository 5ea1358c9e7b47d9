/*
 * Reads and writes project rows in Project_ProjectInfo through the DataSource helper, with
 * ParameterList carrying the SQL parameters. Single-row and list reads pass each result row
 * through DataRowToModel, which fills the joined name columns only when the query in
 * GetModelExtend supplies them. The main listing pairs GetIndexList with GetIndexTotal, which
 * build the same filters in two separate queries, so a filter changed in one must change in the
 * other for the total to match the page. Several queries take the operator from SystemUsers.UserID
 * rather than from arguments. A Delete call with realDelete false sets ProjectState to 1, and the
 * index and contract queries leave those rows out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using COSystemLib;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.Project.Model;
using ObteLix.Project.Common;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 数据访问类:ProjectInfo
    /// </summary>
    public class ProjectInfoDao
    {

        /// <summary>
        /// Counts rows with the given ID and returns true only when the count text is exactly "1",
        /// so zero rows gives false. The query always yields one row, so Rows[0] is always present.
        /// </summary>
        public bool Exists(long ID)
        {
            // The ID goes in as a BigInt parameter, not as text inside the SQL.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from Project_ProjectInfo");
            strSql.Append(" where ");
            strSql.Append(" ID = @ID  ");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), param, dt);
            // count(1) comes back as an integer, and its ToString is compared to "1". For example,
            // a count of 0 gives "0" and the method returns false.
            return dt.Rows[0][0].ToString() == "1";
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProjectInfo GetModel(long ID)
        {
            // Ids of zero or below return null without a database call, the same result as an id
            // with no row.
            if (ID <= 0) return null;
            string sql = "select *  from Project_ProjectInfo where ID=@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);

            // Only the first row is mapped. Because ID is matched exactly, at most one row is
            // expected.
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
        /// 得到扩展的一个对象实体
        /// </summary>
        public ProjectInfo GetModelExtend(long ID)
        {
            // Same contract as GetModel, but the row also carries the display names from the
            // joined tables. DataRowToModel sees the DepartmentName column and fills the name
            // properties as well.
            if (ID <= 0) return null;
            string sql = @"
SELECT  a.* ,
        b.DepartmentName ,
        c.UserName AS ManagerName ,
        d.ParamValueName AS ProjectTypeName ,
        e.PrecinctName,
        g.ParamValueName AS ProjectProcessStateName ,
        CASE WHEN f.SimpleName IS NOT NULL AND f.SimpleName <>'' THEN f.SimpleName ELSE f.CompanyName END CompanyName,
        h.DepartmentName AS FromDepartmentName,
        i.UserName AS FromUserName,
        a.RecordTaskID     
FROM    Project_ProjectInfo a
        LEFT JOIN dbo.System_Department b ON a.OwnerDepartmentID = b.DepartmentID
        LEFT JOIN dbo.System_Users c ON a.ProjectManagerUserID = c.UserID
        LEFT JOIN dbo.System_ParamValue d ON a.ProjectType=d.ParamValue AND d.ParamTypeID='201005'
        LEFT JOIN dbo.Project_PrecinctInfo e ON a.PrecinctID =e.ID
        LEFT JOIN CRM_PurveyCompany f ON a.BuildCompanyID = f.ID
        LEFT JOIN dbo.System_ParamValue g ON a.ProjectProcessState=g.ParamValue AND g.ParamTypeID='201036'
        LEFT JOIN dbo.System_Department h ON a.FromDepartmentID = h.DepartmentID
        LEFT JOIN dbo.System_Users i ON a.FromUserID = i.UserID
        WHERE a.ID=@ID";
            // All joins are LEFT JOINs, so the project row still comes back when a department,
            // user, company or parameter value is missing. The matching name columns are then NULL
            // and map to empty strings.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            // A missing project returns null, exactly like GetModel.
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
        /// The where text is appended after "WHERE" as written, with no parameters. A null or empty
        /// value returns every row in the table.
        /// </summary>
        public List<ProjectInfo> GetList(string where)
        {
            string strSql = "SELECT * FROM Project_ProjectInfo";
            if (!string.IsNullOrEmpty(where))
            {
                strSql += " WHERE " + where;
            }
            DataSet ds = new DataSet();
            // This overload fills a DataSet, and only its first table is read.
            DataSource.Query(strSql, ds);
            // An empty result gives an empty list, never null.
            List<ProjectInfo> list = new List<ProjectInfo>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                list.Add(DataRowToModel(row));
            }
            return list;
        }

        /// <summary>
        /// 创建一条数据记录
        /// </summary>
        public long Add(ProjectInfo model)
        {
            // ID is not in the column list; the database assigns it, and the appended SELECT
            // @@IDENTITY returns the value assigned by this insert.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_ProjectInfo(");
            strSql.Append("BusinessID,ProjectName,ProjectType,ProjectAddress,ContactName,ContactNumber,ProjectManagerUserID,OwnerDepartmentID,BuildCompanyID,PrecinctID,BuildArea,BuildUnitPrice,BidMoney,BidDate,BidType,BuildBeginDate,BuildEndDate,BuildPeriod,OwnerMoneySummary,MaterialMoneySummary,LaborMoneySummary,ProjectProcessState,ProjectState,InGroup,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,ProjectRate,FileID,FromDepartmentID,FromUserID)");
            strSql.Append(" values (");
            strSql.Append("@BusinessID,@ProjectName,@ProjectType,@ProjectAddress,@ContactName,@ContactNumber,@ProjectManagerUserID,@OwnerDepartmentID,@BuildCompanyID,@PrecinctID,@BuildArea,@BuildUnitPrice,@BidMoney,@BidDate,@BidType,@BuildBeginDate,@BuildEndDate,@BuildPeriod,@OwnerMoneySummary,@MaterialMoneySummary,@LaborMoneySummary,@ProjectProcessState,@ProjectState,@InGroup,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@ProjectRate,@FileID,@FromDepartmentID,@FromUserID)");
            // The insert and the identity query run as one batch, so the single result row holds
            // the new key.
            strSql.Append(";select @@IDENTITY");

            // Every placeholder in the VALUES list has an addParameter call with the same name
            // below. A column added to the INSERT needs both a placeholder and a parameter.
            ParameterList param = new ParameterList();
            param.addParameter("@BusinessID", SqlDbType.VarChar, 50, model.BusinessID);
            param.addParameter("@ProjectName", SqlDbType.NVarChar, 200, model.ProjectName);
            param.addParameter("@ProjectType", SqlDbType.Int, 4, model.ProjectType);
            param.addParameter("@ProjectAddress", SqlDbType.NVarChar, 500, model.ProjectAddress);
            param.addParameter("@ContactName", SqlDbType.NVarChar, 50, model.ContactName);
            param.addParameter("@ContactNumber", SqlDbType.VarChar, 50, model.ContactNumber);
            param.addParameter("@ProjectManagerUserID", SqlDbType.BigInt, 8, model.ProjectManagerUserID);
            param.addParameter("@OwnerDepartmentID", SqlDbType.VarChar, 16, model.OwnerDepartmentID);
            param.addParameter("@BuildCompanyID", SqlDbType.BigInt, 8, model.BuildCompanyID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, model.PrecinctID);
            param.addParameter("@BuildArea", SqlDbType.Int, 4, model.BuildArea);
            param.addParameter("@BuildUnitPrice", SqlDbType.Decimal, 5, model.BuildUnitPrice);
            param.addParameter("@BidMoney", SqlDbType.Decimal, 0, model.BidMoney);
            param.addParameter("@BidDate", SqlDbType.DateTime, 0, model.BidDate);
            param.addParameter("@BidType", SqlDbType.Int, 4, model.BidType);
            param.addParameter("@BuildBeginDate", SqlDbType.DateTime, 0, model.BuildBeginDate);
            param.addParameter("@BuildEndDate", SqlDbType.DateTime, 0, model.BuildEndDate);
            param.addParameter("@BuildPeriod", SqlDbType.Int, 4, model.BuildPeriod);
            param.addParameter("@OwnerMoneySummary", SqlDbType.Decimal, 9, model.OwnerMoneySummary);
            param.addParameter("@MaterialMoneySummary", SqlDbType.Decimal, 9, model.MaterialMoneySummary);
            param.addParameter("@LaborMoneySummary", SqlDbType.Decimal, 9, model.LaborMoneySummary);
            param.addParameter("@ProjectProcessState", SqlDbType.Int, 4, model.ProjectProcessState);
            param.addParameter("@ProjectState", SqlDbType.Int, 4, model.ProjectState);
            param.addParameter("@InGroup", SqlDbType.Bit, 1, model.InGroup);
            param.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            param.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            param.addParameter("@ProjectRate", SqlDbType.BigInt, 0, model.ProjectRate);
            param.addParameter("@FileID", SqlDbType.BigInt, 8, model.FileID);
            param.addParameter("@FromDepartmentID", SqlDbType.BigInt, 8, model.FromDepartmentID);
            param.addParameter("@FromUserID", SqlDbType.BigInt, 8, model.FromUserID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), param, dt);
            // The identity is read through Convert.ToInt32 and widened to long on return. An
            // identity above Int32.MaxValue would make Convert throw OverflowException.
            return Convert.ToInt32(dt.Rows[0][0]);
        }
        /// <summary>
        /// 更新一条数据记录
        /// </summary>
        public ReturnCode Update(ProjectInfo model)
        {
            // Every column Add writes is overwritten from the model, except CreateDateTime,
            // CreateUserID and FileID. Those keep their stored values, so a model loaded, changed
            // and saved cannot alter its creator or file link here.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_ProjectInfo set ");
            strSql.Append("BusinessID=@BusinessID,");
            strSql.Append("ProjectName=@ProjectName,");
            strSql.Append("ProjectType=@ProjectType,");
            strSql.Append("ProjectAddress=@ProjectAddress,");
            strSql.Append("ContactName=@ContactName,");
            strSql.Append("ContactNumber=@ContactNumber,");
            strSql.Append("ProjectManagerUserID=@ProjectManagerUserID,");
            strSql.Append("OwnerDepartmentID=@OwnerDepartmentID,");
            strSql.Append("BuildCompanyID=@BuildCompanyID,");
            strSql.Append("PrecinctID=@PrecinctID,");
            strSql.Append("BuildArea=@BuildArea,");
            strSql.Append("BuildUnitPrice=@BuildUnitPrice,");
            strSql.Append("BidMoney=@BidMoney,");
            strSql.Append("BidDate=@BidDate,");
            strSql.Append("BidType=@BidType,");
            strSql.Append("BuildBeginDate=@BuildBeginDate,");
            strSql.Append("BuildEndDate=@BuildEndDate,");
            strSql.Append("BuildPeriod=@BuildPeriod,");
            strSql.Append("OwnerMoneySummary=@OwnerMoneySummary,");
            strSql.Append("MaterialMoneySummary=@MaterialMoneySummary,");
            strSql.Append("LaborMoneySummary=@LaborMoneySummary,");
            strSql.Append("ProjectProcessState=@ProjectProcessState,");
            strSql.Append("ProjectState=@ProjectState,");
            strSql.Append("InGroup=@InGroup,");
            strSql.Append("ProjectRate=@ProjectRate,");
            strSql.Append("FromDepartmentID=@FromDepartmentID,");
            strSql.Append("FromUserID=@FromUserID,");
            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID");
            // Only the row whose ID equals model.ID is changed. A model whose ID matches no row
            // changes nothing.
            strSql.Append(" where ID=@ID");

            // The parameters are added in a different order from the SET list, but each one
            // carries the name of its placeholder, so their order here does not decide which value
            // lands in which column.
            ParameterList param = new ParameterList();
            param.addParameter("@BusinessID", SqlDbType.VarChar, 50, model.BusinessID);
            param.addParameter("@ProjectName", SqlDbType.NVarChar, 200, model.ProjectName);
            param.addParameter("@ProjectType", SqlDbType.Int, 4, model.ProjectType);
            param.addParameter("@ProjectAddress", SqlDbType.NVarChar, 500, model.ProjectAddress);
            param.addParameter("@ContactName", SqlDbType.NVarChar, 50, model.ContactName);
            param.addParameter("@ContactNumber", SqlDbType.VarChar, 50, model.ContactNumber);
            param.addParameter("@ProjectManagerUserID", SqlDbType.BigInt, 8, model.ProjectManagerUserID);
            param.addParameter("@OwnerDepartmentID", SqlDbType.VarChar, 16, model.OwnerDepartmentID);
            param.addParameter("@BuildCompanyID", SqlDbType.BigInt, 8, model.BuildCompanyID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, model.PrecinctID);
            param.addParameter("@BuildArea", SqlDbType.Int, 4, model.BuildArea);
            param.addParameter("@BuildUnitPrice", SqlDbType.Decimal, 5, model.BuildUnitPrice);
            param.addParameter("@BidMoney", SqlDbType.Decimal, 0, model.BidMoney);
            param.addParameter("@BidDate", SqlDbType.DateTime, 0, model.BidDate);
            param.addParameter("@BidType", SqlDbType.Int, 4, model.BidType);
            param.addParameter("@BuildBeginDate", SqlDbType.DateTime, 0, model.BuildBeginDate);
            param.addParameter("@BuildEndDate", SqlDbType.DateTime, 0, model.BuildEndDate);
            param.addParameter("@BuildPeriod", SqlDbType.Int, 4, model.BuildPeriod);
            param.addParameter("@OwnerMoneySummary", SqlDbType.Decimal, 9, model.OwnerMoneySummary);
            param.addParameter("@MaterialMoneySummary", SqlDbType.Decimal, 9, model.MaterialMoneySummary);
            param.addParameter("@LaborMoneySummary", SqlDbType.Decimal, 9, model.LaborMoneySummary);
            param.addParameter("@ProjectProcessState", SqlDbType.Int, 4, model.ProjectProcessState);
            param.addParameter("@ProjectState", SqlDbType.Int, 4, model.ProjectState);
            param.addParameter("@InGroup", SqlDbType.Bit, 1, model.InGroup);
            param.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            param.addParameter("@ProjectRate", SqlDbType.BigInt, 0, model.ProjectRate);
            param.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            param.addParameter("@FromDepartmentID", SqlDbType.BigInt, 8, model.FromDepartmentID);
            param.addParameter("@FromUserID", SqlDbType.BigInt, 8, model.FromUserID);

            return DataSource.Execute(strSql.ToString(), param);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public ReturnCode Delete(long ID, bool realDelete)
        {
            // Ids of zero or below return a fresh ReturnCode without touching the database.
            if (ID <= 0) return new ReturnCode();
            string sql = "";
            // With realDelete the row is removed. Otherwise ProjectState is set to 1, and
            // GetIndexList and GetIndexTotal exclude that state while QueryProjectContract keeps
            // only state 0, so the row drops out of those queries but remains readable through
            // GetModel and GetList.
            if (realDelete)
            {
                sql = "delete from Project_ProjectInfo where ID=@ID";
            }
            else
            {
                sql = "update Project_ProjectInfo set ProjectState=1 where ID=@ID";
            }

            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 从DataRow对象中创建对象实体
        /// </summary>
        private ProjectInfo DataRowToModel(DataRow row)
        {
            // Maps one result row to a ProjectInfo and returns null for a null row. A DBNull value
            // turns into an empty string through ToString, so the != "" checks skip SQL NULLs and
            // leave those properties at the model's defaults instead of passing "" to Parse.
            ProjectInfo model = new ProjectInfo();
            if (row != null)
            {
                // Each numeric and date column is parsed from its string form. A column that holds
                // text its Parse method cannot read throws FormatException.
                if (row["ID"] != null && row["ID"].ToString() != "")
                {
                    model.ID = long.Parse(row["ID"].ToString());
                }
                if (row["BusinessID"] != null)
                {
                    model.BusinessID = row["BusinessID"].ToString();
                }
                if (row["ProjectName"] != null)
                {
                    model.ProjectName = row["ProjectName"].ToString();
                }
                if (row["ProjectType"] != null && row["ProjectType"].ToString() != "")
                {
                    model.ProjectType = int.Parse(row["ProjectType"].ToString());
                }
                if (row["ProjectAddress"] != null)
                {
                    model.ProjectAddress = row["ProjectAddress"].ToString();
                }
                if (row["ContactName"] != null)
                {
                    model.ContactName = row["ContactName"].ToString();
                }
                if (row["ContactNumber"] != null)
                {
                    model.ContactNumber = row["ContactNumber"].ToString();
                }
                if (row["ProjectManagerUserID"] != null && row["ProjectManagerUserID"].ToString() != "")
                {
                    model.ProjectManagerUserID = long.Parse(row["ProjectManagerUserID"].ToString());
                }
                if (row["OwnerDepartmentID"] != null)
                {
                    model.OwnerDepartmentID = long.Parse(row["OwnerDepartmentID"].ToString());
                }
                if (row["BuildCompanyID"] != null && row["BuildCompanyID"].ToString() != "")
                {
                    model.BuildCompanyID = long.Parse(row["BuildCompanyID"].ToString());
                }
                if (row["PrecinctID"] != null && row["PrecinctID"].ToString() != "")
                {
                    model.PrecinctID = long.Parse(row["PrecinctID"].ToString());
                }
                if (row["BuildArea"] != null && row["BuildArea"].ToString() != "")
                {
                    model.BuildArea = Int32.Parse(row["BuildArea"].ToString());
                }
                if (row["BuildUnitPrice"] != null && row["BuildUnitPrice"].ToString() != "")
                {
                    model.BuildUnitPrice = decimal.Parse(row["BuildUnitPrice"].ToString());
                }
                if (row["BidMoney"] != null && row["BidMoney"].ToString() != "")
                {
                    model.BidMoney = decimal.Parse(row["BidMoney"].ToString());
                }
                if (row["BidDate"] != null && row["BidDate"].ToString() != "")
                {
                    model.BidDate = DateTime.Parse(row["BidDate"].ToString());
                }
                if (row["BidType"] != null && row["BidType"].ToString() != "")
                {
                    model.BidType = int.Parse(row["BidType"].ToString());
                }
                if (row["BuildBeginDate"] != null && row["BuildBeginDate"].ToString() != "")
                {
                    model.BuildBeginDate = DateTime.Parse(row["BuildBeginDate"].ToString());
                }
                if (row["BuildEndDate"] != null && row["BuildEndDate"].ToString() != "")
                {
                    model.BuildEndDate = DateTime.Parse(row["BuildEndDate"].ToString());
                }
                if (row["BuildPeriod"] != null && row["BuildPeriod"].ToString() != "")
                {
                    model.BuildPeriod = Int32.Parse(row["BuildPeriod"].ToString());
                }
                if (row["OwnerMoneySummary"] != null && row["OwnerMoneySummary"].ToString() != "")
                {
                    model.OwnerMoneySummary = decimal.Parse(row["OwnerMoneySummary"].ToString());
                }
                if (row["MaterialMoneySummary"] != null && row["MaterialMoneySummary"].ToString() != "")
                {
                    model.MaterialMoneySummary = decimal.Parse(row["MaterialMoneySummary"].ToString());
                }
                if (row["LaborMoneySummary"] != null && row["LaborMoneySummary"].ToString() != "")
                {
                    model.LaborMoneySummary = decimal.Parse(row["LaborMoneySummary"].ToString());
                }
                if (row["ProjectProcessState"] != null && row["ProjectProcessState"].ToString() != "")
                {
                    model.ProjectProcessState = int.Parse(row["ProjectProcessState"].ToString());
                }
                if (row["ProjectState"] != null && row["ProjectState"].ToString() != "")
                {
                    model.ProjectState = int.Parse(row["ProjectState"].ToString());
                }
                // A bit column renders as "True" or "False", and a number renders as "1" or "0".
                // Both forms are accepted: "True".ToLower() is "true", so it gives true, and "0"
                // or "False" gives false.
                if (row["InGroup"] != null && row["InGroup"].ToString() != "")
                {
                    if ((row["InGroup"].ToString() == "1") || (row["InGroup"].ToString().ToLower() == "true"))
                    {
                        model.InGroup = true;
                    }
                    else
                    {
                        model.InGroup = false;
                    }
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
                if (row["ProjectRate"] != null && row["ProjectRate"].ToString() != "")
                {
                    model.ProjectRate = long.Parse(row["ProjectRate"].ToString());
                }
                if (row["FileID"] != null && row["FileID"].ToString() != "")
                {
                    model.FileID = long.Parse(row["FileID"].ToString());
                }
                // These two columns are converted through PublicFuction.CNullToInt64 instead of
                // the empty-string check used above.
                model.FromDepartmentID = PublicFuction.CNullToInt64(row["FromDepartmentID"]);
                model.FromUserID = PublicFuction.CNullToInt64(row["FromUserID"]);
                // RecordTaskID is read with no column-existence check. Every query whose rows
                // reach this method must return a column of that name, or the DataRow indexer
                // throws ArgumentException.
                if (row["RecordTaskID"] != null && row["RecordTaskID"].ToString() != "")
                {
                    model.RecordTaskID = int.Parse(row["RecordTaskID"].ToString());
                }
                // Only the joined query in GetModelExtend supplies DepartmentName, and it supplies
                // the other seven name columns with it. The presence of that one column is
                // therefore taken to mean all eight can be read.
                if (row.Table.Columns.Contains("DepartmentName"))
                {
                    model.DepartmentName = row["DepartmentName"].ToString();
                    model.ManagerName = row["ManagerName"].ToString();
                    model.ProjectTypeName = row["ProjectTypeName"].ToString();
                    model.PrecinctName = row["PrecinctName"].ToString();
                    model.CompanyName = row["CompanyName"].ToString();
                    model.ProjectProcessStateName = row["ProjectProcessStateName"].ToString();
                    model.FromDepartmentName = row["FromDepartmentName"].ToString();
                    model.FromUserName = row["FromUserName"].ToString();
                }

                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取主页面列表
        /// </summary>
        public DataTable GetIndexList(ProjectQuery query, Pager page, bool showAll, long userid, out int total)
        {
            // Builds one page of the project listing, returning only the rows whose ROW_NUMBER
            // lies between page.Begin and page.End. The {0}, {1} and {2} slots are filled below
            // with the optional ViewDate column, the checked sort text and the optional
            // view-history join. The ProjectRight column is computed for the userid argument,
            // while the access filter and view history use SystemUsers.UserID.
            string sql = @"
SELECT * FROM(
SELECT  a.ID,
        a.ProjectName,
        a.BusinessID,
        a.BuildBeginDate,
        a.BuildEndDate,
        a.ProjectAddress,
        a.ContactName,
        a.ContactNumber,
        a.ProjectRate,
        a.BuildArea,
        a.BuildUnitPrice,
        a.BidMoney,
        a.BidDate,
        a.BuildPeriod,
        a.CreateDateTime,
        b.DepartmentName,
        CASE WHEN c.SimpleName IS NOT NULL AND c.SimpleName <>'' THEN c.SimpleName ELSE c.CompanyName END AS CompanyName,
        c.Linkman AS CompanyUserName,
        c.Phone AS CompanyUserPhone,
        d.UserName,
        e.PrecinctName,
        CASE WHEN f.ContractMoney IS NOT NULL THEN f.ContractMoney ELSE ProjectRate END AS ProjectMoney,
        f.ID ContractID,
        f.ContractState,
        f.ContractSignDate,
        f.ContractNumber,
        f.ContractName,
        f.ReviewTaskID,
        g.ParamValueName AS ContractStateName,
        h.ParamValueName AS ProjectType,
        i.ParamValueName AS ProjectProcessState,
        j.DepartmentName AS FromDepartmentName,
        k.UserName AS FromUserName,
        l.UserName AS ContractSignUserName,
        m.UserName AS CreateUserName,
        n.ParamValueName AS BidType,
        (SELECT TOP 1 GradeTotal FROM Project_Revisit WHERE ProjectID = a.ID ORDER BY ID DESC) AS GradeTotal,
        (SELECT MAX(TaskID) FROM Project_ProjectPlan_WeeklyReport_Flow WHERE ProjectID = a.ID) AS TaskID,
        ISNULL((SELECT 1 WHERE EXISTS (SELECT 1 FROM Project_ProjectUserRight WHERE UserID = " + userid + @" And ProjectID = a.ID)),0) AS ProjectRight,
        {0}
        ROW_NUMBER() OVER(ORDER BY {1}) AS _index         
FROM    dbo.Project_ProjectInfo a
        {2}
        LEFT JOIN dbo.System_Department b ON a.OwnerDepartmentID = b.DepartmentID
        LEFT JOIN CRM_PurveyCompany c ON a.BuildCompanyID = c.ID
        LEFT JOIN dbo.System_Users d ON a.ProjectManagerUserID = d.UserID
        LEFT JOIN dbo.Project_PrecinctInfo e ON a.PrecinctID = e.ID
        LEFT JOIN dbo.Project_ContractInfo f ON a.ID = f.ProjectID AND f.ContractType = 3 AND IsSupplyContract = 0--工程合同
        LEFT JOIN System_ParamValue g ON f.ContractState = g.ParamValue AND g.ParamTypeID = 201010
        LEFT JOIN System_ParamValue h ON a.ProjectType = h.ParamValue AND h.ParamTypeID = 201005
        LEFT JOIN System_ParamValue i ON a.ProjectProcessState = i.ParamValue AND i.ParamTypeID = 201036
        LEFT JOIN dbo.System_Department j ON a.FromDepartmentID = j.DepartmentID
        LEFT JOIN dbo.System_Users k ON a.FromUserID = k.UserID              
        LEFT JOIN dbo.System_Users l ON f.ContractSignUserID = l.UserID
        LEFT JOIN dbo.System_Users m ON a.CreateUserID = m.UserID
        LEFT JOIN System_ParamValue n ON a.BidType = n.ParamValue AND n.ParamTypeID = 201015
WHERE   b.Status = 1 And ProjectState <> 1";
            // Without showAll, a project is listed only if its owning department is one of the
            // operator's System_UserDepartmentRight departments, or the operator has a
            // Project_ProjectUserRight row for it.
            if (!showAll)
            {
                sql += @" 
        And (
                b.DepartmentID IN (Select DepartmentID From System_UserDepartmentRight Where UserID= @userid)
            OR  EXISTS (SELECT 1 FROM Project_ProjectUserRight WHERE UserID = @userid And ProjectID = a.ID)
            )";
            }

            // DepartmentID -1 switches to recent-views mode. An inner JOIN keeps only the PageSize
            // projects this operator viewed most recently, and each project's latest ViewDate is
            // added to the output. Repeated views of one project count once because of GROUP BY
            // ProjectID and MAX(ViewDate).
            string viewDate = "";
            string viewTableSql = "";
            if (query.DepartmentID == -1)
            {
                viewDate = "ViewDate,";
                viewTableSql = @" JOIN (SELECT TOP " + page.PageSize + " ProjectID,MAX(ViewDate) ViewDate FROM Project_ViewHistory WHERE userid = @userid GROUP BY ProjectID ORDER BY MAX(ViewDate) DESC) t1 ON a.ID = t1.ProjectID";
            }
            // The same checked sort text is used twice: inside ROW_NUMBER, where the joined
            // aliases are in scope, and in the outer ORDER BY over the derived table t. It
            // therefore has to resolve in both places.
            string orderBy = ToOrderBy(page.OrderBy);
            // Format runs once, after the showAll clause is added and before the filters. Any
            // literal brace put into the text before this call would need to be doubled.
            sql = string.Format(sql, viewDate, orderBy, viewTableSql);

            ParameterList param = new ParameterList();
            param.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);

            // 0 means no department filter and -1 is the recent-views mode. Any other id matches
            // that department and its descendants. For example, id 5 matches a department whose
            // AncestorID is "|1|5|12|" because the text contains "|5|".
            if (query.DepartmentID != -1 && query.DepartmentID != 0)
            {
                sql += " AND (b.AncestorID LIKE '%|'+ CAST(@departmentID AS VARCHAR(10)) +'|%' OR b.DepartmentID = @departmentID)";
                param.addParameter("@departmentID", SqlDbType.BigInt, 8, query.DepartmentID);
            }
            // The search text is wrapped in % on both sides, so "road" matches any project name or
            // BusinessID that contains it.
            if (!string.IsNullOrEmpty(query.ProjectName))
            {
                sql += " AND ( ProjectName LIKE @projectName OR BusinessID LIKE @projectName)";
                param.addParameter("@projectName", SqlDbType.VarChar, 0, "%" + query.ProjectName + "%");
            }
            // The state filter is a comma-separated list. Wrapping both the list and the row's
            // value in commas makes an exact match: list "2,15" becomes ",2,15,", which contains
            // ",15," for state 15 but not ",5," for state 5.
            if (!string.IsNullOrEmpty(query.ProjectProcessState))
            {
                sql += " AND CHARINDEX(','+CAST(ProjectProcessState AS VARCHAR(10))+',', ',' + @projectProcessState + ',') > 0";
                param.addParameter("@projectProcessState", SqlDbType.VarChar, 0, query.ProjectProcessState);
            }
            // Same comma-list match as above, applied to the contract state from the joined
            // contract row.
            if (!string.IsNullOrEmpty(query.ContractState))
            {
                sql += " AND CHARINDEX(','+CAST(f.ContractState AS VARCHAR(10))+',', ',' + @projectState + ',') > 0";
                param.addParameter("@projectState", SqlDbType.VarChar, 0, query.ContractState);
            }
            // The date bounds are passed as VarChar and compared with a datetime column, so SQL
            // Server converts the strings and they must be in a format it accepts.
            if (!string.IsNullOrEmpty(query.CreateDateBegin))
            {
                sql += " AND a.CreateDateTime >= @createDate1";
                param.addParameter("@createDate1", SqlDbType.VarChar, 0, query.CreateDateBegin);
            }
            if (!string.IsNullOrEmpty(query.CreateDateEnd))
            {
                sql += " AND a.CreateDateTime <= @createDate2";
                param.addParameter("@createDate2", SqlDbType.VarChar, 0, query.CreateDateEnd);
            }
            // ProjectType 0 means no type filter.
            if (query.ProjectType != 0)
            {
                sql += " AND a.ProjectType = @ProjectType";
                param.addParameter("@ProjectType", SqlDbType.Int, 0, query.ProjectType);
            }

            // The filters above are appended while the inner query is still open, because they use
            // the inner aliases a, b and f. Only then is the derived table closed and paged. For
            // example, Begin 21 and End 40 return the 21st to 40th rows in sort order.
            sql += " )t WHERE _index BETWEEN @begin AND @end";
            sql += " ORDER By " + orderBy;
            param.addParameter("@begin", SqlDbType.Int, 0, page.Begin);
            param.addParameter("@end", SqlDbType.Int, 0, page.End);

            DataTable dr = new DataTable();
            DataSource.Query(sql, param, dr);

            // The total comes from a separate count query with the same filters, so it reflects
            // all matching rows, not just this page.
            total = GetIndexTotal(query, page, showAll);

            return dr;
        }
        //获取主页记录总数
        private int GetIndexTotal(ProjectQuery query, Pager page, bool showAll)
        {
            // Counts the rows GetIndexList would number, using only the joins its filters need (b
            // for department and status, f for contract state). Its conditions must be kept in
            // step with GetIndexList's, or the total and the pages will disagree.
            string sql = @"
SELECT  COUNT(1)         
FROM    dbo.Project_ProjectInfo a
        LEFT JOIN dbo.System_Department b ON a.OwnerDepartmentID = b.DepartmentID
        LEFT JOIN dbo.Project_ContractInfo f ON a.ID=f.ProjectID AND f.ContractType=3 AND IsSupplyContract=0--工程合同
WHERE   b.Status =1 And ProjectState <> 1";

            if (!showAll)
            {
                sql += @" 
        And (
                b.DepartmentID IN (Select DepartmentID From System_UserDepartmentRight Where UserID= @userid)
            OR  EXISTS (SELECT 1 FROM Project_ProjectUserRight WHERE UserID = @userid And ProjectID = a.ID)
            )";
            }

            ParameterList param = new ParameterList();
            param.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // In recent-views mode the count uses the same TOP PageSize view-history subquery as
            // the listing, so the total is at most PageSize.
            if (query.DepartmentID == -1)
            {
                sql += " AND a.ID in(SELECT TOP " + page.PageSize + " ProjectID FROM Project_ViewHistory WHERE userid = @userid GROUP BY ProjectID ORDER BY MAX(ViewDate) DESC)";
            }
            else if (query.DepartmentID != 0)
            {
                sql += " AND (b.AncestorID LIKE '%|'+ CAST(@departmentID AS VARCHAR(10)) +'|%' OR b.DepartmentID=@departmentID)";
                param.addParameter("@departmentID", SqlDbType.BigInt, 8, query.DepartmentID);
            }
            if (!string.IsNullOrEmpty(query.ProjectName))
            {
                sql += " AND ( ProjectName LIKE @projectName OR BusinessID LIKE @projectName)";
                param.addParameter("@projectName", SqlDbType.VarChar, 0, "%" + query.ProjectName + "%");
            }
            if (!string.IsNullOrEmpty(query.ProjectProcessState))
            {
                sql += " AND CHARINDEX(','+CAST(ProjectProcessState AS VARCHAR(10))+',', ',' + @projectProcessState + ',') > 0";
                param.addParameter("@projectProcessState", SqlDbType.VarChar, 0, query.ProjectProcessState);
            }
            if (!string.IsNullOrEmpty(query.ContractState))
            {
                sql += " AND CHARINDEX(','+CAST(f.ContractState AS VARCHAR(10))+',', ',' + @projectState + ',') > 0";
                param.addParameter("@projectState", SqlDbType.VarChar, 0, query.ContractState);
            }
            if (!string.IsNullOrEmpty(query.CreateDateBegin))
            {
                sql += " AND a.CreateDateTime >= @createDate1";
                param.addParameter("@createDate1", SqlDbType.VarChar, 0, query.CreateDateBegin);
            }
            if (!string.IsNullOrEmpty(query.CreateDateEnd))
            {
                sql += " AND a.CreateDateTime<=@createDate2";
                param.addParameter("@createDate2", SqlDbType.VarChar, 0, query.CreateDateEnd);
            }
            if (query.ProjectType != 0)
            {
                sql += " AND a.ProjectType = @ProjectType";
                param.addParameter("@ProjectType", SqlDbType.Int, 0, query.ProjectType);
            }

            DataTable dr = new DataTable();
            DataSource.Query(sql, param, dr);

            int count = 0;
            // COUNT always yields one row; anything else leaves the count at 0.
            if (dr.Rows.Count == 1)
            {
                count = PublicFuction.CNullToInt(dr.Rows[0][0]);
            }

            return count;
        }

        /// <summary>
        /// 为员工添加浏览项目记录
        /// </summary>
        public void SaveHistory(long projectid)
        {
            // Nothing is written when there is no operator or no project id.
            if (SystemUsers.UserID == 0 || projectid == 0)
            {
                return;
            }
            // Each call inserts a new row, even for a project already viewed. Readers take
            // MAX(ViewDate) per project, so repeated views still show the project once.
            string sql = "insert into Project_ViewHistory(UserID,ProjectID,ViewDate) values(@userid,@projectid,@viewdate)";
            ParameterList param = new ParameterList();
            param.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            param.addParameter("@projectid", SqlDbType.BigInt, 8, projectid);
            param.addParameter("@viewdate", SqlDbType.DateTime, 8, DateTime.Now);
            DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 查询项目信息和项目合同-（查询工程合同，条件可自定义）
        /// </summary>
        /// <param name="condition">附加条件</param>
        public DataTable QueryProjectContract(string condition, ParameterList param)
        {
            // Lists active projects (ProjectState 0) with their contract and display names. The
            // caller's condition is appended after "WHERE p.ProjectState=0 ", so it must start
            // with "and" or "or". Its parameters must already be in param, which this method
            // extends with @ContractType and so must not already contain that name. The contract
            // join is a LEFT JOIN, so a project with no matching contract still appears with NULL
            // contract columns, and a project with several appears once per contract.
            string sql = @"SELECT p.ID as ProjectID, p.*,pc.CompanyName as BuildCompanyName,pr.PrecinctName ,pr.InvestTotalMoney,c.ContractMoney, c.ContractSignDate,c.ContractNumber ,
                            c.ContractState,c.ContractName ,c.ID as ContractID,c.IsSupplyContract,um.UserName AS ProjectManagerName, um.Account AS ProjectManagerAccount, subCompany.DepartmentName as SubCompanyName,
                            ucm.UserName AS ContractManagerName
                            FROM dbo.Project_ProjectInfo p 
                            LEFT JOIN dbo.Project_ContractInfo c ON p.ID=c.ProjectID
                            AND c.ContractType=@ContractType 
                            LEFT JOIN dbo.CRM_PurveyCompany pc ON pc.ID = p.BuildCompanyID
                            LEFT JOIN dbo.Project_PrecinctInfo pr ON pr.ID = p.PrecinctID
                            LEFT JOIN dbo.System_Users um ON p.ProjectManagerUserID=um.UserID
                            LEFT JOIN dbo.System_Users ucm ON p.ContractManagerUserID=ucm.UserID
                            Left join System_Department subCompany on subCompany.DepartmentID=p.OwnerDepartmentID
                            WHERE p.ProjectState=0 " + condition;
            // The contract type comes from the EContractType.Project enum value, which keeps the
            // join limited to that one contract type.
            param.addParameter("@ContractType", SqlDbType.Int, 0, Common.Enums.EContractType.Project);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 查询未回款上报的数据(存在3个主要过滤条件)
        /// </summary>
        public DataTable QueryCanReportProjectContract(string subCompanyID)
        {
            // Builds a condition in two OR branches, one for main contracts (IsSupplyContract 0)
            // and one for supplementary contracts (IsSupplyContract 1), then runs it through
            // QueryProjectContract. Other contract rows, and projects with no contract, fail both
            // branches and are not returned.
            String condition = "";
            condition += " and ((c.IsSupplyContract =0 and  c.ContractState <>" + 5;            //1、主合同先取状态不等于已上报的数据           
            condition += " and c.ProjectID not in (select ProjectID from Project_ProjectContract_Detail a JOIN " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks b ON a.TaskID=b.TaskID AND b.State='Approved' Where ContractState = " + 3 + "))";        //2、主合同后取ProjectID不存等于已上报的数据明细,结合1和主合同可取的数据确定"主合同"只取一次

            //3、补充合同取ID不等于关联审批明细ContractID的项目数据，以及第2步存在"已上报"状态的数据;补充合同取某个分公司下的项目要多取一次
            condition += @" or( c.IsSupplyContract =1  and c.ID not in (SELECT ISNULL(d.ContractID,0)  FROM Project_ProjectContract_Detail d,dbo.Project_ProjectContract_Flow f,
                                    " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + @"..BPMInstTasks t 
                                    WHERE d.TaskID=f.TaskID AND f.TaskID=t.TaskID
                                    " + (string.IsNullOrEmpty(subCompanyID) ? "" : "AND f.SubCompanyID=@SubCompanyID") + @"
                                    AND t.State ='Approved  '
                                    ) ))";
            // @SubCompanyID is added only when subCompanyID has a value. The same test decides
            // whether the text above and below refers to it, so the SQL never names a parameter
            // that is missing.
            ParameterList param = new ParameterList();  
            // With a subcompany, projects are kept whose owning department is that department or
            // has it in its AncestorID path. The same "|id|" match is used in GetIndexList.
            if (!string.IsNullOrEmpty(subCompanyID))
            {
                condition += " and p.OwnerDepartmentID in (select DepartmentID from System_department where AncestorID like '%|'+@SubCompanyID+'|%' or DepartmentID=@SubCompanyID)";
                param.addParameter("@SubCompanyID", SqlDbType.VarChar, 20, subCompanyID);
            }
            return QueryProjectContract(condition, param);
        }

        /// <summary>
        /// 通过ID查询项目
        /// </summary>
        public DataTable QueryProjectContract(string ids)
        {
            // The ids pass through ToIdList, so only numeric entries reach the IN list. "4, x ,9"
            // becomes "p.ID in(4,9)".
            string condition = " and p.ID in(" + ToIdList(ids) + ")";
            ParameterList param = new ParameterList();

            return QueryProjectContract(condition, param);
        }

        /// <summary>
        /// 查询项目
        /// </summary>
        public DataTable QueryProject(string departmentID, string projectName, string businessID, int projectType, int currentPage, int pageSize, out int totalCount)
        {
            // currentPage is zero-based and a pageSize of 0 becomes 20. With size 20, page 0 asks
            // for rows 1 to 20 and page 2 for rows 41 to 60.
            pageSize = pageSize == 0 ? 20 : pageSize;

            ParameterList param = new ParameterList();
            param.addParameter("@OwnerDepartmentID", SqlDbType.VarChar, 16, departmentID);
            param.addParameter("@ProjectName", SqlDbType.VarChar, 100, projectName);
            param.addParameter("@BusinessID", SqlDbType.VarChar, 50, businessID);
            param.addParameter("@ProjectType", SqlDbType.Int, 0, projectType);
            param.addParameter("@BeginIndex", SqlDbType.VarChar, 10, pageSize * currentPage + 1);
            param.addParameter("@EndIndex", SqlDbType.VarChar, 10, pageSize * (currentPage + 1));
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // The Project_Project_Search procedure does the filtering and paging. It also receives
            // the operator from SystemUsers.UserID.
            DataSource.RunProc("Project_Project_Search", param, ds);
            // When the procedure returns a second result set, its first cell is the total count.
            // Otherwise the total is just the number of rows on this page.
            if (ds.Tables.Count == 2)
            {
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                totalCount = ds.Tables[0].Rows.Count;
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 通过项目清算流程更新项目
        /// </summary>
        public ReturnCode UpdateByProjectSummary(int SummaryFlowTaskID)
        {
            // Copies the summary amounts from the Project_FundsSummary_Flow row with this TaskID
            // onto the project it points to, and sets ProjectProcessState to 6 in the same
            // statement. If no flow row has this TaskID, nothing is updated.
            string sql = @"UPDATE a SET a.ProjectProcessState=6,a.OwnerMoneySummary=b.OwnerMoneySummary,
                                a.MaterialMoneySummary=b.MaterialMoneySummary,
                                a.LaborMoneySummary=b.LaborMoneySummary,
                                a.CertificationSummary=b.CertificationSummary
                                FROM Project_ProjectInfo a,dbo.Project_FundsSummary_Flow b
                                WHERE a.ID = b.ProjectID AND b.TaskID=@TaskID";
            ParameterList param = new ParameterList();
            param.addParameter("@TaskID", SqlDbType.Int, 0, SummaryFlowTaskID);
            return DataSource.Execute(sql, param);
        }
        //设置集团
        public void SetProjectInGroup(string companyID)
        {
            // Copies InGroup from the given company onto every project built by it, with a NULL
            // company value stored as 0. Projects of other companies are not touched because of
            // the inner JOIN on b.ID = @companyID.
            string sql = @"
UPDATE  a
SET     a.InGroup = ISNULL(b.InGroup, 0)
FROM    project_projectinfo a
        JOIN dbo.CRM_PurveyCompany b ON a.BuildCompanyID = b.ID
                                        AND b.ID = @companyID";
            ParameterList param = new ParameterList();
            // The company id arrives as a string and is bound to a BigInt parameter, so its text
            // must convert to a number.
            param.addParameter("@companyID", SqlDbType.BigInt, 0, companyID);
            DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 设置员工对项目的授权
        /// </summary>
        /// <param name="userid">员工编号</param>
        /// <param name="ids">项目编号，使用英文逗号分隔</param>
        /// <param name="values">项目授权值，使用英文逗号分隔(有权限是1,无权限是0)</param>
        public ReturnCode SetProjectRight(long userid, string ids, string values)
        {
            // Each failed check returns a ReturnCode whose Summary holds the message, and nothing
            // is written.
            if (userid == 0)
            {
                return new ReturnCode() { Summary = "操作员不能为空！" };
            }
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(values))
            {
                return new ReturnCode() { Summary = "项目不能为空！" };
            }

            // ids and values are parallel lists: entry i of values decides the right for entry i
            // of ids. Lists of different lengths are rejected.
            string[] aryIDs = ids.Split(',');
            string[] aryValues = values.Split(',');
            if (aryIDs.Length != aryValues.Length)
            {
                return new ReturnCode() { Summary = "无效数据！" };
            }

            // First, every listed project's right row for this user is removed. Then only the
            // entries marked "1" are inserted again. For ids "5,7,9" with values "1,0,1", the
            // rights for 5, 7 and 9 are removed, and only 5 and 9 are inserted, so 7 ends up
            // without a right.
            string sql = "DELETE FROM Project_ProjectUserRight WHERE UserID = " + userid + " AND ProjectID IN (" + ToIdList(ids) + ");";
            string operatorid = SystemUsers.UserID.ToString();
            string datetime = DateTime.Now.ToString();
            string values1 = "";
            for (int i = 0; i < aryIDs.Length; i++)
            {
                long projectID;
                // The value must be exactly "1"; the id is trimmed but the value is not, so " 1"
                // grants nothing. Ids that do not parse as long are skipped.
                if (aryValues[i] == "1" && long.TryParse(aryIDs[i].Trim(), out projectID))
                {
                    // Rows are written as literal text. The date comes from
                    // DateTime.Now.ToString(), which uses the current culture's format, and is
                    // quoted for SQL Server to convert.
                    values1 += string.Format("({0},{1},{2},'{3}'),", userid, projectID, operatorid, datetime);
                }
            }

            // The trailing comma from the loop is dropped. When no entry was granted, only the
            // DELETE runs.
            values1 = values1.TrimEnd(',');
            if (!string.IsNullOrEmpty(values1))
            {
                sql += "INSERT INTO Project_ProjectUserRight(UserID,ProjectID,CreateUserID,CreateDateTime) Values" + values1;
            }

            // The DELETE and INSERT go in one batch through a single Execute, with no parameter
            // list.
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 排序子句只允许列名及 ASC/DESC
        /// </summary>
        private static string ToOrderBy(string orderBy)
        {
            // Accepts one or more comma-separated column names, each made of word characters, dots
            // or brackets and optionally followed by ASC or DESC in any case. For example, "a.ID
            // desc, [CreateDateTime]" passes. Text such as "ID desc --" or a null value throws
            // ArgumentException.
            if (orderBy == null || !Regex.IsMatch(orderBy, @"^\s*[\w\.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w\.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("orderBy");
            }
            return orderBy;
        }

        /// <summary>
        /// 只保留逗号分隔的数字编号
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each piece and keeps only those that parse as long,
            // rewritten from the parsed number. " 3, x,012" becomes "3,12". Null or empty input
            // gives an empty string.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(item.Trim(), out id))
                    {
                        list.Add(id.ToString());
                    }
                }
            }
            return string.Join(",", list);
        }
    }
}
