/*
 * Reads and maintains supplier records in CRM_PurveyCompany, together with the supplier's
 * contacts, service types and house-type links. Each method builds its own SQL text and a
 * ParameterList, then hands both to DataSource.Query or DataSource.Execute; the class keeps no
 * state between calls. Several methods read the current user from SystemUsers or HttpContext
 * session values, so they assume they run inside a logged-in web request. The
 * supplier-to-service-type concatenation subquery appears both in the paged list query and as a
 * standalone query, so a change to one should be mirrored in the other.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

/// <summary>
/// 符合财务要求的供应商资料
/// </summary>
namespace WyglClass.Charge
{
    public class ProvideCompanyInfo
    {
        public ProvideCompanyInfo()
        {
        }

        /// <summary>
        /// 根据ID取得该供应商详尽信息
        /// </summary>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public DataTable GetProvideCompanyInfoByKey(string RowID)
        {
            // Left joins keep the supplier row even when a coded column (sale type, company type,
            // settlement fields, bank) has no matching System_ParamValue entry; the matching name
            // column then comes back as NULL. Each join alias reads a different ParamTypeID, so
            // the aliases must stay paired with the right code column.
            string Sql = "select a.ID, a.OrderID,a.FileID, a.GroupID, g.GroupName, a.CompanyName, a.SimpleName, a.CorporationDelegate,a.DispatcherUserId,"
                        + " a.BusinessRange, a.RegisteFund, a.SaleType,a.Capacity, b.ParamValueName SaleTypeName, a.CompanyType, c.ParamValueName CompanyTypeName, a.SquareMoney,"
                        + " d.ParamValueName SquareMoneyName, a.SquareType, e.ParamValueName SquareTypeName, a.OpenBank, f.ParamValueName OpenBankName,a.BankAccount, a.TaxRegister, a.LinkMan, "
                        + " a.Phone, a.Fax, a.Email, a.Province, a.City, a.Province + a.City ProvinceCity, a.Postalcode, a.Address, a.InetAddress,Term,a.TaxRate,a.ResAddress,a.UnitName,a.BillType,a.BusinessLicense,a.IdCard,a.IdentityProof,a.BankOpeningLicense"
                        + " ,A.DepartmentID,d1.DepartmentName,D1.AncestorName,InGroup,a.Code,A.SupplyRangeID,A.SupplyRangeName,a.SRMServiceRange,a.guid "
                        + " from CRM_PurveyCompany a with (nolock) "
                        + " left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350008' and b.ParamValue = a.SaleType"
                        + " left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350009' and c.ParamValue = a.CompanyType"
                        + " left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350010' and d.ParamValue = a.SquareMoney"
                        + " left join System_ParamValue e  with (nolock) on e.ParamTypeID = '30350011' and e.ParamValue = a.SquareType"
                        + " left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350012' and f.ParamValue = a.OpenBank"
                        + " left join CRM_PurveyCompanyGroup g  with (nolock) on g.GroupID = a.GroupID"
                        + " left join System_Department d1  with (nolock) on A.DepartmentID = d1.DepartmentID"
                        + " where a.ID = @RowID ";

            ParameterList pList = new ParameterList();
            pList.addParameter("@RowID", SqlDbType.VarChar, 0, RowID);

            // The department filter applies only when the session holds a non-empty
            // ManageDepartmentsID; otherwise any supplier ID can be read.
            if (HttpContext.Current.Session["ManageDepartmentsID"] != null
                && HttpContext.Current.Session["ManageDepartmentsID"].ToString().Length > 0)
            {
                // The union with 0 and IsNull(A.DepartmentID,0) keep suppliers that have no
                // department visible to every restricted user, while suppliers with a department
                // must match one of the user's rights rows.
                Sql += " And Exists(Select 1 From (Select 0 DepartmentID Union Select DepartmentID From System_UserDepartmentRight Where UserID=@UserID) DR Where IsNull(A.DepartmentID,0)=DR.DepartmentID  )\n";
                // This line needs Session["UserID"] to be set whenever ManageDepartmentsID is; a
                // missing UserID throws here.
                pList.addParameter("@UserID", SqlDbType.VarChar, 0, HttpContext.Current.Session["UserID"].ToString());
            }
            DataTable dbTable = new DataTable();
            DataSource.Query(Sql, pList, dbTable);
            return dbTable;
        }


        /// <summary>
        /// 保存数据方法
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public string SaveData(string ParamValue, string RowID)
        {
            // Nothing assigns RetValue after this, so a successful save returns an empty string
            // and failures surface only as exceptions.
            string RetValue = "";

            //建立联系人
            ParameterList pList = new ParameterList();
            pList.addParameter("@PurveyID", SqlDbType.VarChar, 0, RowID);
            pList.addParameter("@CreateUserName", SqlDbType.VarChar, 0, SystemUsers.UserName);
            // All existing contacts of the supplier are deleted first and the full list is
            // re-inserted in the same batch, so the caller must send every contact, not only
            // changed ones. An empty ParamValue leaves only this delete, which clears all
            // contacts.
            string sql = "delete from CRM_PurveyCompanyLinkman where PurveyID = @PurveyID \r\n";
            if (ParamValue.Length > 0)
            {
                // Records are separated by '§' and fields within a record by '￡'. Each record must
                // have at least eight fields, or the indexing below throws
                // IndexOutOfRangeException before anything is written.
                string[] rowValue = ParamValue.Split('§');
                for (int i = 0; i < rowValue.Length; i++)
                {
                    string linkman_value = rowValue[i];
                    string[] linkmanInfo = linkman_value.Split('￡');
                    string linkman = linkmanInfo[0];
                    string sex = linkmanInfo[1];
                    string duty = linkmanInfo[2];
                    string workphone = linkmanInfo[3];
                    string homephone = linkmanInfo[4];
                    string mobilephone = linkmanInfo[5];
                    string mail = linkmanInfo[6];
                    string remark = linkmanInfo[7];

                    // Parameter names carry the record index so that many inserts can share one
                    // ParameterList; for two records the batch uses @LinkmanName0 and
                    // @LinkmanName1, and so on. @PurveyID and @CreateUserName are shared by all
                    // rows.
                    sql += string.Format("insert into CRM_PurveyCompanyLinkman (PurveyID, LinkmanName, LinkmanSex, LinkmanDuty, WorkPhone, HomePhone, MobilePhone, Mail, Remark,CreateUserID,CreateUserName,CreateDate) values (@PurveyID,@LinkmanName{0},@LinkmanSex{0},@LinkmanDuty{0},@WorkPhone{0},@HomePhone{0},@MobilePhone{0},@Mail{0},@Remark{0},{1},@CreateUserName,'{2}') \r\n",
                                               i, SystemUsers.UserID, DateTime.Now);
                    pList.addParameter("@LinkmanName" + i, SqlDbType.VarChar, 0, linkman);
                    pList.addParameter("@LinkmanSex" + i, SqlDbType.VarChar, 0, sex);
                    pList.addParameter("@LinkmanDuty" + i, SqlDbType.VarChar, 0, duty);
                    pList.addParameter("@WorkPhone" + i, SqlDbType.VarChar, 0, workphone);
                    pList.addParameter("@HomePhone" + i, SqlDbType.VarChar, 0, homephone);
                    pList.addParameter("@MobilePhone" + i, SqlDbType.VarChar, 0, mobilephone);
                    pList.addParameter("@Mail" + i, SqlDbType.VarChar, 0, mail);
                    pList.addParameter("@Remark" + i, SqlDbType.VarChar, 0, remark);
                }
            }

            // The delete and all inserts go to the database as one command text.
            ReturnCode ret = DataSource.Execute(sql, pList);

            // A negative Code is turned into an exception carrying the Summary text; any other
            // code counts as success.
            if (ret.Code < 0)
            {
                throw new Exception(ret.Summary);
            }

            return RetValue;
        }

        /// <summary>
        /// 获取供应商是否在供应商类别下
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetProvideInGroup(long id)
        {
            // Returns 0 both when no supplier has this ID and when its InGroup column is NULL, so
            // callers cannot tell those cases from a stored 0.
            string strSql = @"select InGroup from CRM_PurveyCompany  with (nolock) where ID = @id";

            ParameterList pList = new ParameterList();
            pList.addParameter("@id", SqlDbType.Int, 8, id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            int ingroup = 0;
            if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
            {
                ingroup = Convert.ToInt32(dt.Rows[0][0]);
            }
            return ingroup;
        }

        /// <summary>
        /// u判断是否存在项目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool ExistsProject(long id)
        {
            // True when any project names this company as BuildCompanyID directly, or belongs to a
            // precinct whose BuildCompanyID is this company.
            string strSql = @"SELECT 1 WHERE  EXISTS( SELECT 1 FROM dbo.Project_ProjectInfo with (nolock)  WHERE BuildCompanyID=@id
OR PrecinctID IN (SELECT id FROM dbo.Project_PrecinctInfo  with (nolock) WHERE BuildCompanyID=@id))";

            ParameterList pList = new ParameterList();
            pList.addParameter("@id", SqlDbType.BigInt, 8, id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// del
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long ID)
        {
            ReturnCode rcode = new ReturnCode();
            // Deletion is refused while projects still point at the company; the caller then gets
            // the new ReturnCode with only Summary set and no database call is made.
            if (this.ExistsProject(ID))
            {
                rcode.Summary = "该建设单位下已经存在项目，无法删除！";
                return rcode;
            }

            // Only the CRM_PurveyCompany row is deleted here; contacts, service-type links and
            // house links are left as they are.
            string strSql = @"delete from CRM_PurveyCompany where ID=@ID;";

            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            rcode = DataSource.Execute(strSql.ToString(), pList);

            return rcode;
        }


        /// <summary>
        /// 校验供应商名称是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool CheckName(long id, string name)
        {
            ReturnCode rcode = new ReturnCode();

            // The ID<>@id condition skips the record being edited, so saving a supplier under its
            // own unchanged name is not reported as a duplicate. The method returns true when
            // another supplier already uses the name.
            string strSql = @"select 1 where exists(select 1 from CRM_PurveyCompany  with (nolock) where ID<>@id and CompanyName=@name)";

            DataTable dt = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@id", SqlDbType.BigInt, 8, id);
            pList.addParameter("@name", SqlDbType.VarChar, 0, name);

            DataSource.Query(strSql, pList, dt);

            return dt.Rows.Count > 0;
        }

        #region 供应商与服务服务类型的关联
        /// <summary>
        /// 供应商与服务服务类型的关联
        /// </summary>
        /// <param name="PurveyID"></param>
        /// <param name="ServiceTypeID"></param>
        /// <returns></returns>
        public ReturnCode RelevanceServiceType(string PurveyID, string ServiceTypeID)
        {
            ReturnCode rcode = new ReturnCode();
            ParameterList pList = new ParameterList();
            pList.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
            pList.addParameter("@ServiceTypeID", SqlDbType.VarChar, 0, ServiceTypeID);
            // The supplier's service-type links are replaced wholesale: old rows are deleted, then
            // one row is inserted for each item that f_splitstr produces from the comma-separated
            // @ServiceTypeID. Passing an empty list therefore just removes every link.
            string sql = " delete from SR_Purvey2ServiceType where PurveyID=@PurveyID \n";
            sql += " insert into SR_Purvey2ServiceType(PurveyID,ServiceTypeID,CreateDate,CreateUserID) \n";
            sql += " select @PurveyID,F.F1,getdate()," + SystemUsers.UserID + " from f_splitstr(@ServiceTypeID,',') F ";
            rcode = DataSource.Execute(sql, pList);
            return rcode;
        }
        #endregion 供应商与服务服务类型的关联

        #region 查询数据
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable Query(int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // Rows come back ordered by ID descending. This query takes PageRows rows after
            // skipping the first PageRows*(CurrPage-1) IDs. For CurrPage 3 and PageRows 20, the
            // inner query excludes the top 40 IDs and the outer one returns the next 20, i.e. rows
            // 41 to 60. For CurrPage 1 the inner TOP is 0, so nothing is excluded.
            int StartRow = PageRows;
            int EndRow = PageRows * (CurrPage - 1);
            ReturnCode rCode = new ReturnCode();
            // Unless the current company ID is 172, the list is limited to rows whose SourceType
            // is 1 or 2, and a NULL SourceType counts as 1.
            if (!(new SystemCompany().CompanyID == 172))
                BindCondition += " and  ISNULL(a.SourceType,1) in (1,2)";
            // strSql starts with a space and no SELECT keyword, because it is glued after "select
            // DISTINCT top N" below.
            string strSql = @" a.ID, a.CompanyName, a.SimpleName, a.CorporationDelegate, a.BusinessRange, a.RegisteFund, a.SaleType,a.CorporationDelegate,a.Address,a.SupplyRangeName,a.Linkman,a.Phone, b.ParamValueName SaleTypeName, a.CompanyType, c.ParamValueName CompanyTypeName, a.SquareMoney, d.ParamValueName SquareMoneyName, a.SquareType, e.ParamValueName SquareTypeName, a.OpenBank, f.ParamValueName OpenBankName,a.BankAccount, a.TaxRegister, a.LinkMan, a.Phone, a.Fax, a.Email, a.Province, a.City, pc1.AncestorName ProvinceCity, a.Postalcode, a.ResAddress ResAddress, a.InetAddress,a.Code
,CONVERT(varchar(20),a.CreateTime,23) CreateTime,su.UserName  CreateUserName,A.DepartmentID,d1.DepartmentName,D1.AncestorName,g.GroupName,st.ServiceTypeName 
";

            // The same FROM clause is used three times, for the count, the page and the excluded
            // IDs, so a join added here affects all three.
            string strFrom = " CRM_PurveyCompany a with (nolock) "
                + " left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350008' and b.ParamValue = a.SaleType"
                + " left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350009' and c.ParamValue = a.CompanyType"
                + " left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350010' and d.ParamValue = a.SquareMoney"
                + " left join system_users su with (nolock) on  su.UserID=a.CreateUserId "
                + " left join System_ParamValue e  with (nolock) on e.ParamTypeID = '30350011' and e.ParamValue = a.SquareType"
                + " left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350012' and f.ParamValue = a.OpenBank"
                + " left join CRM_PurveyCompanyGroup g with (nolock)  on g.GroupID = a.GroupID"
                + " left join System_Department d1  with (nolock) on d1.DepartmentID=convert(varchar(100),a.DepartmentID) "
                + " left join Sales_ProjectCity pc  with (nolock) on a.City = convert(varchar(100),pc.ID) "
                + " left join Sales_ProjectCity pc1  with (nolock) on pc.ParentID = pc1.ID\r\n"
                + "left join (SELECT PurveyID, ServiceTypeName=STUFF((SELECT ','+ServiceTypeName FROM ( \r\n     select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID)\r\n     t WHERE PurveyID=t1.PurveyID FOR XML PATH('')), 1, 1, '')\r\n     FROM (select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b with (nolock)  on a.ServiceTypeID = b.ServiceTypeID) t1\r\n     GROUP BY PurveyID) st on a.ID=st.PurveyID \r\n"

;
            string strCond = BindCondition + " \n";

            // Two statements go in one batch: the first result set is the distinct supplier count
            // and the second is the requested page; the code below reads them as Tables[0] and
            // Tables[1].
            string sql = "select count(DISTINCT a.ID) from " + strFrom + "where 1=1 " + strCond;
            sql += "select DISTINCT top " + StartRow + strSql
                + " from " + strFrom + " where 1=1 " + strCond
                + " and a.ID not in (  select DISTINCT top " + EndRow + " a.ID from  "
                + strFrom + "where 1=1 " + strCond + " order by a.id  desc) order by a.id  desc";

            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = new DataTable();
            // When the DataSet is null, the caller gets a count of 0 and an empty table.
            if (ds != null)
            {
                TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                dt = ds.Tables[1];
            }
            else
            {
                TotalCount = 0;
                dt = new DataTable();
            }

            return dt;
        }
        #endregion 查询数据

        #region 取得供应商已有服务服务类型
        /// <summary>
        /// 取得供应商已有服务服务类型
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPurvey2ServiceType()
        {
            // FOR XML PATH('') joins each supplier's names as ",A,B", and STUFF removes the first
            // character, leaving "A,B". A service-type link whose ServiceTypeID has no
            // SR_ServiceType row adds a NULL, which drops out of the concatenation.
            string strSql = @" SELECT PurveyID, ServiceTypeName=STUFF((SELECT ','+ServiceTypeName FROM ( 
     select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID)
     t WHERE PurveyID=t1.PurveyID FOR XML PATH('')), 1, 1, '')
     FROM (select a.PurveyID,b.ServiceTypeName from SR_Purvey2ServiceType a  with (nolock) left join SR_ServiceType b  with (nolock) on a.ServiceTypeID = b.ServiceTypeID) t1
     GROUP BY PurveyID 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion 取得供应商已有服务服务类型

        #region 供应商与意向户型关联操作

        /// <summary>
        /// 关联操作
        /// </summary>
        /// <param name="PurveyID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public ReturnCode RelevanceHouseID(string PurveyID, string HouseID)
        {
            ReturnCode rcode = new ReturnCode();
            ParameterList pList = new ParameterList();
            pList.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            // The insert runs only when the pair is not already stored, so calling this again for
            // the same supplier and house ID adds no duplicate row.
            string sql = " if not exists(select 1 from SR_Purvey2HouseInfo with (nolock)  where PurveyID=@PurveyID and HouseID=@HouseID) \n";
            sql += " begin \n";
            sql += " insert into SR_Purvey2HouseInfo(PurveyID,HouseID,CreateDate,CreateUserID) \n";
            sql += " select @PurveyID,@HouseID,getdate()," + SystemUsers.UserID + " ";
            sql += " end \n";
            rcode = DataSource.Execute(sql, pList);
            return rcode;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="PurveyID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public ReturnCode DelRelevanceHouseID(string PurveyID, string HouseID)
        {
            ReturnCode rcode = new ReturnCode();
            ParameterList pList = new ParameterList();
            pList.addParameter("@PurveyID", SqlDbType.VarChar, 0, PurveyID);
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            // Removes just this one supplier and house pair; other links of the supplier stay.
            string sql = " delete from SR_Purvey2HouseInfo where PurveyID=@PurveyID and HouseID=@HouseID \n";
            rcode = DataSource.Execute(sql, pList);
            return rcode;
        }
        #endregion 供应商与意向户型关联操作

        /// <summary>
        /// 根据合同ID获取相关公司信息
        /// </summary>
        /// <param name="contractid"></param>
        /// <returns></returns>
        public DataTable GetCompanyInfoByContractID(long contractid)
        {
            // The left joins still return a row with NULL company columns for a contract that has
            // no matching supplier. A contract ID that does not exist returns an empty table.
            string strSql = @"
SELECT b.CompanyName,SquareType,BankAccount,c.ParamValueName OpenBank
FROM  dbo.Project_ContractInfo a  with (nolock) 
LEFT JOIN dbo.CRM_PurveyCompany b  with (nolock) ON a.PurveyCompanyID=b.ID
LEFT JOIN dbo.System_ParamValue c  with (nolock) ON b.OpenBank=c.ParamValue AND ParamTypeID='30350012'
WHERE a.ID=@contractid";

            ParameterList param = new ParameterList();
            param.addParameter("@contractid", SqlDbType.BigInt, 8, contractid);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, param, dt);

            return dt;
        }
    }
}
