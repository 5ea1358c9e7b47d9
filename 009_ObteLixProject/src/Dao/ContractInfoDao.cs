/*
 * Reads and writes contract rows in Project_ContractInfo and their material detail rows in
 * Project_Contract_Material_Detail through the shared DataSource helper, building the SQL text and
 * a ParameterList fresh on each call. The single-row and list reads all pass their rows through
 * the private DataRowToModel, which turns each DataRow into a Model.ContractInfo and fills the
 * joined name columns only when the query produced them. The remaining methods return raw
 * DataTables or scalar sums for summaries, exports and existence checks. The class keeps no state
 * between calls, so its methods can be called in any order. AddMaterialDetail replaces a
 * contract's whole detail set inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 数据访问类:ContractInfoDao
    /// </summary>
    public class ContractInfoDao
    {
        public ContractInfoDao()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(long ID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from Project_ContractInfo");
            strSql.Append(" where ");
            strSql.Append(" ID = @ID  ");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt);
            // count(1) always yields one row. The result is true only when that count is exactly
            // 1, so a count of 0 gives false.
            return dt.Rows[0][0].ToString() == "1";
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.ContractInfo GetModel(long ID)
        {
            // Non-positive IDs return null without querying the database. A query that matches no
            // row also gives null, so callers must check for null in both cases.
            if (ID <= 0)
                return null;
            string strSql = "select *  from Project_ContractInfo where ID=@ID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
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
        /// 得到一个扩展对象实体
        /// </summary>
        public Model.ContractInfo GetModelExtend(long ID)
        {
            if (ID <= 0)
                return null;
            // Both joins are LEFT JOINs, so the contract is returned even when its signing user or
            // state value has no match; the added name columns are then DBNull and become "" in
            // DataRowToModel. The state name is looked up in System_ParamValue under ParamTypeID
            // 201010.
            string strSql = @"
        SELECT  a.* ,
                b.UserName AS ContractSignUserName ,
                c.ParamValueName AS ContractStateName
        FROM    Project_ContractInfo a                
                LEFT JOIN dbo.System_Users b ON a.ContractSignUserID = b.UserID
                LEFT JOIN dbo.System_ParamValue c ON a.ContractState = c.ParamValue AND c.ParamTypeID = 201010 
                WHERE a.ID=@ID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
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
        /// 获得数据列表
        /// </summary>
        public List<Model.ContractInfo> GetList(string where)
        {
            // A null or empty where returns every contract.
            string strSql = "SELECT * FROM Project_ContractInfo";
            if (!string.IsNullOrEmpty(where))
            {
                // The where text is appended as raw SQL after " WHERE ", so the caller supplies
                // the complete condition, for example "ProjectID=5 AND ContractType=3".
                strSql += " WHERE " + where;
            }

            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            List<Model.ContractInfo> list = new List<Model.ContractInfo>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                list.Add(DataRowToModel(row));
            }
            return list;
        }
        /// <summary>
        /// 获得扩展数据列表
        /// </summary>
        public List<Model.ContractInfo> GetListExtend(string where)
        {
            // Only the signing user's name is joined here, not the state name, so
            // ContractStateName is left unset on the models this list returns.
            string strSql = @"
        SELECT  a.* ,
                b.UserName AS ContractSignUserName
        FROM    Project_ContractInfo a                
                LEFT JOIN dbo.System_Users b ON a.ContractSignUserID = b.UserID";
            if (!string.IsNullOrEmpty(where))
            {
                // The condition applies to the joined query, so any column that exists in both
                // tables has to be written with the a. prefix.
                strSql += " WHERE " + where;
            }

            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            List<Model.ContractInfo> list = new List<Model.ContractInfo>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                list.Add(DataRowToModel(row));
            }
            return list;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public long Add(Model.ContractInfo model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_ContractInfo(");
            strSql.Append("ProjectID,ContractType,ContractName,ContractNumber,ContractState,ContractMoney,Payee,Payer,IsPay,ContractSignDate,ContractSignUserID,ContractBeginDate,ContractEndDate,IsSupplyContract,ParentContractID,PurveyCompanyID,MaterialName,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,FiledID,ContractRang,ContractArea,ArrivalDate,AccountDate,SettlementCycle,DeliveryCycle)");
            strSql.Append(" values (");
            strSql.Append("@ProjectID,@ContractType,@ContractName,@ContractNumber,@ContractState,@ContractMoney,@Payee,@Payer,@IsPay,@ContractSignDate,@ContractSignUserID,@ContractBeginDate,@ContractEndDate,@IsSupplyContract,@ParentContractID,@PurveyCompanyID,@MaterialName,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@FiledID,@ContractRang,@ContractArea,@ArrivalDate,@AccountDate,@SettlementCycle,@DeliveryCycle)");
            // The new row's identity value comes back from this trailing select in the same batch
            // and is read from the first cell of the result.
            strSql.Append(";select @@IDENTITY");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ProjectID", SqlDbType.BigInt, 8, model.ProjectID);
            parameterList.addParameter("@ContractType", SqlDbType.Int, 4, model.ContractType);
            parameterList.addParameter("@ContractName", SqlDbType.NVarChar, 100, model.ContractName);
            parameterList.addParameter("@ContractNumber", SqlDbType.VarChar, 50, model.ContractNumber);
            parameterList.addParameter("@ContractState", SqlDbType.Int, 4, model.ContractState);
            parameterList.addParameter("@ContractMoney", SqlDbType.Decimal, 0, model.ContractMoney);
            parameterList.addParameter("@Payee", SqlDbType.NVarChar, 200, model.Payee);
            parameterList.addParameter("@Payer", SqlDbType.NVarChar, 200, model.Payer);
            parameterList.addParameter("@IsPay", SqlDbType.Int, 4, model.IsPay);
            parameterList.addParameter("@ContractSignDate", SqlDbType.DateTime, 0, model.ContractSignDate);
            parameterList.addParameter("@ContractSignUserID", SqlDbType.BigInt, 8, model.ContractSignUserID);
            parameterList.addParameter("@ContractBeginDate", SqlDbType.DateTime, 0, model.ContractBeginDate);
            parameterList.addParameter("@ContractEndDate", SqlDbType.DateTime, 0, model.ContractEndDate);
            parameterList.addParameter("@IsSupplyContract", SqlDbType.Int, 4, model.IsSupplyContract);
            parameterList.addParameter("@ParentContractID", SqlDbType.BigInt, 8, model.ParentContractID);
            parameterList.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 8, model.PurveyCompanyID);
            parameterList.addParameter("@MaterialName", SqlDbType.NVarChar, 100, model.MaterialName);
            parameterList.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            parameterList.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            parameterList.addParameter("@FiledID", SqlDbType.BigInt, 8, model.FiledID);
            parameterList.addParameter("@ContractRang", SqlDbType.VarChar, 0, model.ContractRang);
            parameterList.addParameter("@ContractArea", SqlDbType.Int, 0, model.ContractArea);
            parameterList.addParameter("@ArrivalDate", SqlDbType.DateTime, 0, model.ArrivalDate);
            parameterList.addParameter("@AccountDate", SqlDbType.DateTime, 0, model.AccountDate);
            parameterList.addParameter("@SettlementCycle", SqlDbType.Int, 0, model.SettlementCycle);
            parameterList.addParameter("@DeliveryCycle", SqlDbType.Int, 0, model.DeliveryCycle);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt);
            // The value is converted with Convert.ToInt32 before it is returned as the long
            // result.
            return Convert.ToInt32(dt.Rows[0][0]);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public ReturnCode Update(Model.ContractInfo model)
        {
            // CreateDateTime and CreateUserID are left out of the SET list, so the values written
            // by Add are kept. Every other column is overwritten from the model, including columns
            // the caller did not change.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_ContractInfo set ");
            strSql.Append("ProjectID=@ProjectID,");
            strSql.Append("ContractType=@ContractType,");
            strSql.Append("ContractName=@ContractName,");
            strSql.Append("ContractNumber=@ContractNumber,");
            strSql.Append("ContractState=@ContractState,");
            strSql.Append("ContractMoney=@ContractMoney,");
            strSql.Append("Payee=@Payee,");
            strSql.Append("Payer=@Payer,");
            strSql.Append("IsPay=@IsPay,");
            strSql.Append("ContractSignDate=@ContractSignDate,");
            strSql.Append("ContractSignUserID=@ContractSignUserID,");
            strSql.Append("ContractBeginDate=@ContractBeginDate,");
            strSql.Append("ContractEndDate=@ContractEndDate,");
            strSql.Append("IsSupplyContract=@IsSupplyContract,");
            strSql.Append("ParentContractID=@ParentContractID,");
            strSql.Append("PurveyCompanyID=@PurveyCompanyID,");
            strSql.Append("MaterialName=@MaterialName,");
            strSql.Append("FiledID=@FiledID,");
            strSql.Append("ContractRang=@ContractRang,");
            strSql.Append("ContractArea=@ContractArea,");
            strSql.Append("ArrivalDate=@ArrivalDate,");
            strSql.Append("AccountDate=@AccountDate,");
            strSql.Append("SettlementCycle=@SettlementCycle,");
            strSql.Append("DeliveryCycle=@DeliveryCycle,");
            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID");
            strSql.Append(" where ID=@ID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ProjectID", SqlDbType.BigInt, 8, model.ProjectID);
            parameterList.addParameter("@ContractType", SqlDbType.Int, 4, model.ContractType);
            parameterList.addParameter("@ContractName", SqlDbType.NVarChar, 100, model.ContractName);
            parameterList.addParameter("@ContractNumber", SqlDbType.VarChar, 50, model.ContractNumber);
            parameterList.addParameter("@ContractState", SqlDbType.Int, 4, model.ContractState);
            parameterList.addParameter("@ContractMoney", SqlDbType.Decimal, 0, model.ContractMoney);
            parameterList.addParameter("@Payee", SqlDbType.NVarChar, 200, model.Payee);
            parameterList.addParameter("@Payer", SqlDbType.NVarChar, 200, model.Payer);
            parameterList.addParameter("@IsPay", SqlDbType.Int, 4, model.IsPay);
            parameterList.addParameter("@ContractSignDate", SqlDbType.DateTime, 0, model.ContractSignDate);
            parameterList.addParameter("@ContractSignUserID", SqlDbType.BigInt, 8, model.ContractSignUserID);
            parameterList.addParameter("@ContractBeginDate", SqlDbType.DateTime, 0, model.ContractBeginDate);
            parameterList.addParameter("@ContractEndDate", SqlDbType.DateTime, 0, model.ContractEndDate);
            parameterList.addParameter("@IsSupplyContract", SqlDbType.Int, 4, model.IsSupplyContract);
            parameterList.addParameter("@ParentContractID", SqlDbType.BigInt, 8, model.ParentContractID);
            parameterList.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 8, model.PurveyCompanyID);
            parameterList.addParameter("@MaterialName", SqlDbType.NVarChar, 100, model.MaterialName);
            parameterList.addParameter("@FiledID", SqlDbType.BigInt, 8, model.FiledID);
            parameterList.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            parameterList.addParameter("@ContractRang", SqlDbType.VarChar, 0, model.ContractRang);
            parameterList.addParameter("@ContractArea", SqlDbType.Int, 0, model.ContractArea);
            parameterList.addParameter("@ArrivalDate", SqlDbType.DateTime, 0, model.ArrivalDate);
            parameterList.addParameter("@AccountDate", SqlDbType.DateTime, 0, model.AccountDate);
            parameterList.addParameter("@SettlementCycle", SqlDbType.Int, 0, model.SettlementCycle);
            parameterList.addParameter("@DeliveryCycle", SqlDbType.Int, 0, model.DeliveryCycle);

            return DataSource.Execute(strSql.ToString(), parameterList);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public ReturnCode Delete(long ID)
        {
            // A non-positive ID skips the database and returns a new ReturnCode with whatever
            // default values that type has.
            if (ID <= 0)
                return new ReturnCode();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Project_ContractInfo ");
            strSql.Append(" where ID=@ID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            return DataSource.Execute(strSql.ToString(), parameterList);
        }
        /// <summary>
        /// 生成一个ContractInfo
        /// </summary>
        private Model.ContractInfo DataRowToModel(DataRow row)
        {
            // This is the only mapper behind GetModel, GetModelExtend, GetList and GetListExtend.
            // Each column is read by name, so every query that feeds it must return all of these
            // columns.
            Model.ContractInfo model = new Model.ContractInfo();
            if (row != null)
            {
                // A DBNull cell's ToString() is "", so this check leaves the model's default value
                // for NULL columns. Numbers and dates are parsed from their current-culture text,
                // the same culture ToString used to produce that text.
                if (row["ID"].ToString() != "")
                {
                    model.ID = long.Parse(row["ID"].ToString());
                }
                if (row["ProjectID"].ToString() != "")
                {
                    model.ProjectID = long.Parse(row["ProjectID"].ToString());
                }
                if (row["ContractType"].ToString() != "")
                {
                    model.ContractType = int.Parse(row["ContractType"].ToString());
                }
                // String columns are copied without a check, so a NULL value becomes "" rather
                // than null.
                model.ContractName = row["ContractName"].ToString();
                model.ContractNumber = row["ContractNumber"].ToString();
                if (row["ContractState"].ToString() != "")
                {
                    model.ContractState = int.Parse(row["ContractState"].ToString());
                }
                if (row["ContractMoney"].ToString() != "")
                {
                    model.ContractMoney = decimal.Parse(row["ContractMoney"].ToString());
                }
                model.Payee = row["Payee"].ToString();
                model.Payer = row["Payer"].ToString();
                if (row["IsPay"].ToString() != "")
                {
                    model.IsPay = int.Parse(row["IsPay"].ToString());
                }
                if (row["ContractSignDate"].ToString() != "")
                {
                    model.ContractSignDate = DateTime.Parse(row["ContractSignDate"].ToString());
                }
                if (row["ContractSignUserID"].ToString() != "")
                {
                    model.ContractSignUserID = long.Parse(row["ContractSignUserID"].ToString());
                }
                if (row["ContractBeginDate"].ToString() != "")
                {
                    model.ContractBeginDate = DateTime.Parse(row["ContractBeginDate"].ToString());
                }
                if (row["ContractEndDate"].ToString() != "")
                {
                    model.ContractEndDate = DateTime.Parse(row["ContractEndDate"].ToString());
                }
                if (row["IsSupplyContract"].ToString() != "")
                {
                    model.IsSupplyContract = int.Parse(row["IsSupplyContract"].ToString());
                }
                if (row["ParentContractID"].ToString() != "")
                {
                    model.ParentContractID = long.Parse(row["ParentContractID"].ToString());
                }
                if (row["PurveyCompanyID"].ToString() != "")
                {
                    model.PurveyCompanyID = long.Parse(row["PurveyCompanyID"].ToString());
                }
                model.MaterialName = row["MaterialName"].ToString();
                if (row["CreateDateTime"].ToString() != "")
                {
                    model.CreateDateTime = DateTime.Parse(row["CreateDateTime"].ToString());
                }
                if (row["CreateUserID"].ToString() != "")
                {
                    model.CreateUserID = long.Parse(row["CreateUserID"].ToString());
                }
                if (row["UpdateDateTime"].ToString() != "")
                {
                    model.UpdateDateTime = DateTime.Parse(row["UpdateDateTime"].ToString());
                }
                if (row["UpdateUserID"].ToString() != "")
                {
                    model.UpdateUserID = long.Parse(row["UpdateUserID"].ToString());
                }
                if (row["FiledID"].ToString() != "")
                {
                    model.FiledID = long.Parse(row["FiledID"].ToString());
                }
                if (row["ContractArea"].ToString() != "")
                {
                    model.ContractArea = int.Parse(row["ContractArea"].ToString());
                }
                model.ContractRang = row["ContractRang"].ToString();
                if (row["AccountDate"].ToString() != "")
                {
                    model.AccountDate = DateTime.Parse(row["AccountDate"].ToString());
                }
                if (row["ArrivalDate"].ToString() != "")
                {
                    model.ArrivalDate = DateTime.Parse(row["ArrivalDate"].ToString());
                }
                if (row["SettlementCycle"].ToString() != "")
                {
                    model.SettlementCycle = int.Parse(row["SettlementCycle"].ToString());
                }
                if (row["DeliveryCycle"].ToString() != "")
                {
                    model.DeliveryCycle = int.Parse(row["DeliveryCycle"].ToString());
                }

                // ReviewTaskID and ContractPeriod are read without checking that the columns
                // exist. They are not in Add or Update but must exist in the table, because select
                // * and a.* must return them.
                if (row["ReviewTaskID"].ToString() != "")
                {
                    model.ReviewTaskID = int.Parse(row["ReviewTaskID"].ToString());
                }
                model.ContractPeriod = row["ContractPeriod"].ToString();

                // Only the extended queries produce these joined alias columns. Checking
                // Columns.Contains lets the same mapper serve the plain queries, where the name
                // properties stay unset.
                if (row.Table.Columns.Contains("ContractSignUserName"))
                {
                    model.ContractSignUserName = row["ContractSignUserName"].ToString();
                }
                if (row.Table.Columns.Contains("ContractStateName"))
                {
                    model.ContractStateName = row["ContractStateName"].ToString();
                }

                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 合同类型汇总
        /// </summary>
        public DataTable SummaryByProject(long projectID)
        {
            // The query starts from System_ParamValue rows of ParamTypeID 201035, so every listed
            // contract type appears even when the project has none; ISNULL turns those gaps into
            // 0. ContractCount counts only rows with IsSupplyContract=0, while the total sums
            // supplements too. For example, a type-1 main contract of 100 with a supplement of 20
            // gives count 1 and total 120.
            string strSql = @"SELECT p.ParamValue AS ContractType, p.ParamValueName AS ContractTypeName,
                        ISNULL(ContractCount,0) AS ContractCount,ISNULL(a.ContractTotalMoney ,0) AS ContractTotalMoney
                        FROM system_ParamValue p 
                        LEFT JOIN (
	                        SELECT ContractType ,COUNT(CASE WHEN IsSupplyContract=0 THEN 1 END) AS ContractCount ,
                        SUM(c.ContractMoney) AS ContractTotalMoney 
                        FROM Project_ContractInfo c
                        WHERE c.ProjectID=@ProjectID
                        GROUP BY ContractType
                        ) a ON p.ParamValue = a.ContractType
                        WHERE ParamTypeID=201035";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ProjectID", SqlDbType.BigInt, 0, projectID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
            return dt;
        }

        /// <summary>
        /// 保存合同材料明细
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="contractID"></param>
        /// <param name="detailData"></param>
        public ReturnCode AddMaterialDetail(long projectID, long contractID, string detailData)
        {
            StringBuilder strSql = new StringBuilder();
            ReturnCode returnCode = new ReturnCode();
            // xact_abort makes any runtime error in the batch roll back the whole transaction, so
            // the delete below cannot take effect without the inserts.
            strSql.Append("set xact_abort on begin transaction ");

            // The contract's existing details are always deleted first. If detailData holds no
            // non-empty records, the batch only clears them. A null detailData throws at Split
            // before anything runs.
            strSql.AppendLine(" delete Project_Contract_Material_Detail where ContractID=" + contractID);

            // 处理数据
            foreach (var item in detailData.Split('|'))
            {
                // Empty pieces, such as the one after a trailing '|', are skipped.
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                // Each record holds exactly 10 fields separated by '∝'. Any other count returns
                // Code -1 before the batch is sent, so nothing has been deleted at that point.
                string[] dr = item.Split('∝');
                if (dr.Length != 10)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "材料明细数据有误!";
                    return returnCode;
                }
                decimal number;
                // Fields 4 to 7 go into the SQL unquoted as MeasureUnit, MaterialCount, BidPrice
                // and Summery, so each must parse as an invariant-culture decimal. "3.5" passes
                // and "3,5" fails.
                for (int i = 4; i <= 7; i++)
                {
                    if (!decimal.TryParse(dr[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        returnCode.Code = -1;
                        returnCode.Summary = "材料明细数据有误!";
                        return returnCode;
                    }
                }
                // Single quotes are doubled so the text fields stay inside their quoted literals,
                // for example O'Neil becomes O''Neil.
                for (int i = 0; i < dr.Length; i++)
                {
                    dr[i] = dr[i].Replace("'", "''");
                }
                // Fields 0 to 3 fill MaterialType, MaterialName, BrandName and Pattern, fields 4
                // to 7 the four numeric columns, and field 8 fills Remark. Field 9 is validated as
                // part of the count but never inserted.
                strSql.AppendFormat(@" insert into Project_Contract_Material_Detail(
                                        ProjectID,ContractID,MaterialType,MaterialName,BrandName,Pattern,MeasureUnit,MaterialCount,BidPrice,Summery,Remark) 
                                        values({0},{1},'{2}','{3}','{4}','{5}',{6},{7},{8},{9},'{10}');", projectID, contractID
                                        , dr[0], dr[1], dr[2], dr[3], dr[4],dr[5], dr[6], dr[7], dr[8]);
            }
            strSql.Append("commit transaction ");
            ParameterList parameterList = null;
            // The whole delete-and-insert script goes to DataSource.Execute as a single batch,
            // with no parameters.
            returnCode = DataSource.Execute(strSql.ToString(), parameterList);
            return returnCode;
        }
        /// <summary>
        /// 根据ID获取材料明细
        /// </summary>
        /// <param name="contractID"></param>
        public DataTable GetMaterialDetailByContractID(long contractID)
        {
            // The unnamed ROW_NUMBER column numbers the rows 1, 2, 3 in ID order, which is also
            // the order they were inserted by AddMaterialDetail. The other columns follow the
            // insert order.
            string strSql = @"SELECT ROW_NUMBER() OVER(ORDER BY ID),MaterialType,MaterialName,BrandName,Pattern,MeasureUnit,MaterialCount,BidPrice,Summery,Remark 
FROM Project_Contract_Material_Detail WHERE ContractID=" + contractID;
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据项目ID获取材料明细
        /// </summary>
        /// <param name="projectID"></param>
        public DataTable GetMaterialDetailByProjectID(long projectID)
        {
            // This is the same column layout as the contract version, but it covers every contract
            // of the project, numbered across all of them in ID order.
            string strSql = @"SELECT ROW_NUMBER() OVER(ORDER BY ID),MaterialType,MaterialName,BrandName,Pattern,MeasureUnit,MaterialCount,BidPrice,Summery,Remark 
FROM Project_Contract_Material_Detail WHERE ProjectID=" + projectID;
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据ID列表导出材料明细
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="contractIDs"></param>
        public DataTable GetMaterialDetailByContractID(string projectName, string contractIDs)
        {
            // The project name is quoted and put into the SQL text only as a literal output
            // column, so its quotes are doubled first. A null name becomes an empty literal.
            projectName = (projectName ?? "").Replace("'", "''");
            string strSql = @"
SELECT  '{0}' 项目名称 ,
        ContractName 合同名称 ,
        CompanyName 供应商名称 ,
        a.ParamValueName 材料类型 ,
        MaterialName 名称 ,
        BrandName 品牌 ,
        Pattern 型号 ,
        b.ParamValueName 单位 ,
        MaterialCount 数量 ,
        BidPrice 单价 ,
        Summery 金额 ,
        Remark 备注
FROM    ({1}) t
        LEFT JOIN dbo.System_ParamValue a ON a.ParamValue = t.MaterialType AND a.ParamTypeID = '201040'
        LEFT JOIN dbo.System_ParamValue b ON b.ParamValue = t.MeasureUnit AND b.ParamTypeID = '1060'
ORDER BY 名称
";
            // Each copy selects the details of one contract {0}. The join matches the contract
            // itself and any supplement whose ParentContractID is that contract, so a detail row
            // appears once for each joined contract, carrying that contract's name and supplier.
            var temp = @"
SELECT  ContractName ,
        CompanyName ,
        MaterialType ,
        a.MaterialName ,
        BrandName ,
        Pattern ,
        MeasureUnit ,
        MaterialCount ,
        BidPrice ,
        Summery ,
        Remark
FROM    Project_Contract_Material_Detail a
        JOIN Project_ContractInfo b ON a.ContractID = {0} AND ( a.ContractID = b.ID OR a.ContractID = b.ParentContractID )
        JOIN CRM_PurveyCompany c ON b.PurveyCompanyID = c.ID";
            // IDs that do not parse as long are dropped, so "12,abc,15" yields two subqueries, for
            // 12 and 15. Only {0} in temp is used, so the extra projectName argument has no
            // effect.
            var dr = contractIDs.Split(',')
                .Where(id => { long value; return long.TryParse(id, out value); })
                .Select(id => string.Format(temp, id, projectName)).ToArray();
            
            // The subqueries are joined with UNION, which also removes exact duplicate rows. The
            // outer query then looks up display names for MaterialType and MeasureUnit through two
            // LEFT JOINs and sorts by the material name alias.
            strSql = string.Format(strSql, projectName, string.Join(" UNION ", dr));
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据项目导出材料明细
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectID"></param>
        public DataTable GetMaterialDetailByProjectID(string projectName, long projectID)
        {
            // Both joins to the contract and supplier tables are inner joins, so details whose
            // contract or supplier row is missing are left out. Rows are sorted by contract name,
            // then material name.
            string strSql = @"
SELECT  '{0}' 项目名称 ,
        ContractName 合同名称 ,
        CompanyName 供应商名称 ,
        c.ParamValueName 材料类型 ,
        t.MaterialName 名称 ,
        BrandName 品牌 ,
        Pattern 型号 ,
        d.ParamValueName 单位 ,
        MaterialCount 数量 ,
        BidPrice 单价 ,
        Summery 金额 ,
        Remark 备注
FROM    Project_Contract_Material_Detail t
        JOIN Project_ContractInfo a ON t.ContractID = a.ID
        JOIN CRM_PurveyCompany b ON b.ID = a.PurveyCompanyID
        LEFT JOIN dbo.System_ParamValue c ON c.ParamValue = t.MaterialType AND c.ParamTypeID = '201040'
        LEFT JOIN dbo.System_ParamValue d ON d.ParamValue = t.MeasureUnit AND d.ParamTypeID = '1060'
        WHERE t.ProjectID=" + projectID
+ " ORDER BY 合同名称,名称";
            // projectID was concatenated into the text before formatting, so only the {0}
            // project-name placeholder remains to fill. The name's quotes are doubled, as in the
            // export by contract IDs.
            strSql = string.Format(strSql, (projectName ?? "").Replace("'", "''"));
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据项目获取合同金额
        /// </summary>
        /// <param name="projectid">主键</param>
        /// <returns>金额</returns>
        /// <remarks>技术服务和外业费合同</remarks>
        public decimal GetContractSummery(long projectid)
        {
            // ISNULL makes the sum 0 when the project has no contract of type 3 or 4, so the first
            // cell always holds a number.
            string strSql = "SELECT ISNULL(SUM(ContractMoney),0) contractSum  FROM dbo.Project_ContractInfo WHERE ProjectID=@projectid AND (ContractType=3 OR ContractType=4)";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@projectid", SqlDbType.BigInt, 8, projectid);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);


            return PublicFuction.CNullToDec(dt.Rows[0][0]);
        }

        /// <summary>
        /// 判断合同编号是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <param name="number"></param>
        internal bool ExistsContractNumber(long id, string number)
        {
            // The record's own ID is excluded, so saving an existing contract does not conflict
            // with its own number. An id that matches no row checks the number against every
            // contract.
            string strSql = @"SELECT COUNT(1) from Project_ContractInfo WHERE ID<>@id AND ContractNumber=@number";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@id", SqlDbType.BigInt, 8, id);
            parameterList.addParameter("@number", SqlDbType.VarChar, 0, number);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt);
            return dt.Rows[0][0].ToString() != "0";
        }

        /// <summary>
        /// 获取合同下补充协议金额
        /// </summary>
        /// <param name="contractid"></param>
        internal decimal GetContractSupplySum(long contractid)
        {
            // This sums the contract's own amount plus all supplements whose ParentContractID
            // points to it. For example, 100 with supplements of 10 and 5 gives 115. With no
            // matching rows, SUM returns NULL, which is passed to CNullToDec.
            string strSql = @"SELECT SUM(ContractMoney) FROM Project_ContractInfo WHERE ID=@contractid OR ParentContractID=@contractid";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@contractid", SqlDbType.BigInt, 8, contractid);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt);
            return PublicFuction.CNullToDec(dt.Rows[0][0]);
        }

        /// <summary>
        /// 获得项目类型金额汇总信息
        /// </summary>
        public decimal GetContractSumByType(long projectid, string contractType)
        {
            string strSql = @"SELECT SUM(ContractMoney) FROM Project_ContractInfo WHERE ProjectID=@projectid";
            if (!string.IsNullOrEmpty(contractType))
            {
                // contractType is a comma-separated list inserted as raw SQL into IN, for example
                // "3,4". Null or empty means all types.
                strSql += " AND ContractType in(" + contractType + ")";
            }

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@projectid", SqlDbType.BigInt, 8, projectid);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
            return PublicFuction.CNullToDec(dt.Rows[0][0]);
        }

        /// <summary>
        /// 获取项目下拨款
        /// </summary>
        /// <param name="projectid"></param>
        internal DataTable GetProjectContractInfo(long projectid)
        {
            // Only main contracts (IsSupplyContract=0) of type 3 are listed. FundsCount counts the
            // non-NULL ReportMoney rows, FundsSum is 0 when there are none, and SupplySum stays
            // NULL when the contract has no supplements because it has no ISNULL.
            string strSql = @"
SELECT  a.ID ,
        a.ContractNumber ,
        a.ContractName ,
        a.ContractMoney ,
        ( SELECT COUNT(ReportMoney) FROM Project_FundsRecord WHERE ContractID = a.ID ) AS FundsCount ,
        ( SELECT ISNULL(SUM(ReportMoney), 0) FROM Project_FundsRecord WHERE ContractID = a.ID ) AS FundsSum ,
        ( SELECT SUM(ContractMoney) FROM dbo.Project_ContractInfo WHERE ParentContractID = a.ID ) AS SupplySum
FROM    Project_ContractInfo AS a
WHERE   ProjectID = @projectid
        AND IsSupplyContract = 0
        AND ContractType = 3
";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@projectid", SqlDbType.BigInt, 8, projectid);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
            return dt;
        }

        /// <summary>
        /// 判断合同是否登记放款
        /// </summary>
        /// <param name="contractID"></param>
        public bool ExistsFunds(long contractID)
        {
            string strSql = @"SELECT COUNT(1) FROM dbo.Project_FundsRecord WHERE ContractID=@contractID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@contractID", SqlDbType.BigInt, 8, contractID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameterList, dt);
            // Any count other than "0" means at least one funds record exists for the contract.
            return (dt.Rows.Count>0 && dt.Rows[0][0].ToString() != "0");
        }
        /// <summary>
        /// 根据合同日期汇总各种合同金额
        /// </summary>
        /// <param name="projectid"></param>
        /// <param name="enddate"></param>
        public System.Data.DataTable GetContractSumByProjectAndReportDate(long projectid, DateTime enddate)
        {
             // This gives the same per-type count and total as SummaryByProject, but limited to
             // contracts signed on or before enddate. Types with no such contract are left out
             // rather than shown as 0, and rows with a NULL ContractSignDate never satisfy the
             // comparison.
             string strSql = @"
 SELECT ContractType ,
        COUNT(CASE WHEN IsSupplyContract = 0 THEN 1 END) AS ContractCount ,
        SUM(ContractMoney) AS ContractTotalMoney
 FROM   Project_ContractInfo
 WHERE  ProjectID = @projectid
        AND ContractSignDate <= @enddate
 GROUP BY ContractType";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@projectid", SqlDbType.BigInt, 8, projectid);
            parameterList.addParameter("@enddate", SqlDbType.DateTime, 8, enddate);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
            return dt;
        }
        #endregion
    }
}
