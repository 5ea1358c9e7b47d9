/*
 * Reads and writes customer, house, family and car data for the CustomerInfo class through
 * DataSource. It either runs stored procedures or builds SQL text, binding most values through
 * ParameterList. Lookups return DataTables or a delimited string. Most readers rethrow failures as
 * a new Exception carrying only the message, while the search methods swallow errors and return an
 * empty table or string. The house, family and car readers each run one T-SQL batch. That batch
 * prefers rows staged in the audit tables for a given CustomerAuditID and falls back to live sales
 * and relation data when none exist. Duplicate checks split a '|'-separated phone list and query
 * each entry until one finds a match.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Summary description for CustomerInfo
    /// </summary>
    public partial class CustomerInfo
    {

        /// <summary>
        /// 把customerentity的DataRow转换成可以读写的CustomerEntityX形式
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="calcSimilarDegree">是否需要计算相似度</param>
        /// <returns></returns>
        private CustomerEntityX ConvertToCustomerEntityX(DataRow dr, bool calcSimilarDegree, string customerName)
        {
            // Builds a CustomerEntityX from a row that a query has already returned. The row is
            // assigned to theValue before Name, IsMember and HasSaleInfo are read from cx below.
            CustomerEntityX cx = new CustomerEntityX();
            cx.isExists = true; //在这里是直接由数据库返回的值，必定存在
           
            cx.theValue = dr;

            // Editing is allowed only when the HasSaleInfo column text is exactly "0" and the
            // JoinStatus text is anything other than "1". A DBNull HasSaleInfo gives "" and so
            // blocks editing.
            if (dr["HasSaleInfo"].ToString().Equals("0") && !dr["JoinStatus"].ToString().Equals("1"))
            {
                cx.isCanModify = true;
            }
            else
            {
                cx.isCanModify = false;
            }
            
            // The degree starts at 1 and rises by one for each of: an exact, case-sensitive name
            // match, membership, and sale info, so it ranges from 1 to 4. For example, a matching
            // name on a member without sales gives 3. A null nullable flag counts as no, and when
            // calcSimilarDegree is false the degree stays 1.
            int similarDegree = 1;  //相似度 1 手机号码或电话号码重复，2 姓名重复，3 是业主，4 有销售记录
            if (calcSimilarDegree)
            {
                if (cx.Name.Equals(customerName))
                {
                    ++similarDegree;
                }
                if (cx.IsMember.HasValue && cx.IsMember.Value)
                {
                    ++similarDegree;
                }
                if (cx.HasSaleInfo.HasValue && cx.HasSaleInfo.Value)
                {
                    ++similarDegree;
                }
            }

            cx.SimilarDegree = similarDegree;
            return cx;
        }

        /// <summary>
        /// 验证登录（客户端）
        /// </summary>
        /// <param name="LogName"></param>
        /// <param name="LogPwd"></param>
        /// <returns></returns>
        public string CheckLogName(string LogName, string LogPwd)
        {
            // Runs the login procedure and returns its numeric code as a string through
            // CNullToStr; codes from -99 upward pass through for the caller to interpret.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@LogName", System.Data.SqlDbType.VarChar, 200, LogName);
                Params.addParameter("@LogPwd", System.Data.SqlDbType.VarChar, 20, LogPwd);
                rc = DataSource.RunProc("Tenement_Customer_LogIn", Params);
                Params.clareParameters();

                // A code below -99 raises a bare exception. The catch below turns it into a new
                // Exception carrying only that message, so the caller sees a thrown error instead
                // of the code.
                if (rc.Code < -99)
                {
                    throw new Exception();
                }

                return PublicFuction.CNullToStr(rc.Code);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 查询客户（抄表）
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <returns>客户ID的字符串</returns>
        public string selectCustomerID(string HouseID)
        {
            // Lists the distinct customers that have charge detail rows for the house, with names
            // taken from querystr. It joins them into one string of "ID|Name" pairs separated by
            // "#".
            string sql = " select distinct a.CustomerID,b.CustomerName from \n"
                             + " Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) \n"
                             + " left join querystr b on a.CustomerID=b.ID \n"
                             + " where a.HouseID=@HouseID"
                             + "";
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
          
            DataTable tmpDataTable = new DataTable();

            try
            {
                string tmpStr = string.Empty;
                
                DataSource.Query(sql, pList, tmpDataTable);
                for (int i = 0; i < tmpDataTable.Rows.Count; i++)
                {
                    // The first row starts the string and each later row is prefixed with "#".
                    // Rows (5,"A") and (7,"B") give "5|A#7|B", and no rows give "".
                    if (i == 0)
                    {
                        tmpStr = tmpDataTable.Rows[i]["CustomerID"].ToString() + "|" + tmpDataTable.Rows[i]["CustomerName"].ToString();
                    }
                    else
                    {
                        tmpStr = tmpStr + "#" + tmpDataTable.Rows[i]["CustomerID"].ToString() + "|" + tmpDataTable.Rows[i]["CustomerName"].ToString();
                    }
                }
                return tmpStr;
            }
            catch
            {
                // Any query failure yields the same empty string as a house with no customers.
                return string.Empty;
            }
        }

        /// <summary>
        /// 查询客户（预存抄表）
        /// </summary>
        /// <param name="customerName"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable selectCustomer(string CustomerName, string UserID)
        {
            // Returns at most 10 customers whose name contains CustomerName, ordered by ID. The
            // value is wrapped in % on both sides, so an empty name matches every customer.
            string sql = string.Empty;
            string departmentID;
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 1000, "%" + CustomerName + "%");
            #region 业务类型条件判断
            // User ID "1" skips the department restriction entirely.
            if (UserID == "1")//超级管理员
            {
                sql = "select top 10 a.ID,a.CustomerName from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) where a.CustomerName like @CustomerName \n";
            }
            else
            {
                sql = "select distinct top 10 a.ID,a.CustomerName from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                            + " left join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID \n "
                            + " where 1=1 and a.CustomerName like @CustomerName\n";

                // The result of getManagerDepart is spliced into an IN list, so it must already be
                // a comma-separated list of numeric IDs. "0" or blank leaves the search
                // unrestricted by department.
                departmentID = getManagerDepart(UserID).Trim();
                if (!departmentID.Equals("0") && !departmentID.Equals(""))
                {
                    // Customers whose DepartmentID is -1 stay visible to every department.
                    sql += " and (b.DepartmentID in (" + departmentID + ") or a.DepartmentID=-1) ";
                }
            }

            #endregion
            // ORDER BY is appended after any department clause so that it remains the last clause
            // of the statement.
            sql += " order by a.ID";
            DataTable tmpTradeTable = new DataTable();
            try
            {
                DataSource.Query(sql, pList, tmpTradeTable);
                return tmpTradeTable;
            }
            catch
            {
                return tmpTradeTable;
            }
        }

        /// <summary>
        /// 根据输入值联动查询客户（预存抄表）
        /// 支持 地址、姓名、手机、电话、微信等
        /// </summary>
        /// <param name="HelpInput">辅助输入框输入值</param>
        /// <param name="UserID">操作员ID</param>
        /// <param name="Condition">栋座ID条件</param>
        /// <returns></returns>
        public DataTable selectCustomerByHelp(string HelpInput, string UserID, string Condition, long Top)
        {
            // Searches room records by their HelpInput text with a contains match. It returns
            // house ID, house name, OrderStr and precinct ID, at most Top rows.
            string sql = string.Empty;
            ParameterList pList = new ParameterList();
            // The input passes through CStrToSqlStr before being wrapped in % wildcards and bound
            // as a parameter.
            pList.addParameter("@HelpInput", SqlDbType.VarChar, 1000, "%" + PublicFuction.CStrToSqlStr(HelpInput) + "%");
            #region 业务类型条件判断
            if (UserID == "1")//超级管理员
            {
                // Top is formatted straight into the TOP clause. IsNull(b.isDelete,0)=0 treats a
                // NULL isDelete as not deleted.
                sql = string.Format( "select top {0} a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID \r\n" +
                    "                    from CRM_RoomInfo a WITH(NOLOCK) \r\n" +
                    "                    left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \r\n" +
                    "                    where IsNull(b.isDelete,0)=0 And a.HelpInput like @HelpInput ", Top);
            }
            else
            {
                // For other users, the inner join on crm_operatorhouse keeps only rooms whose
                // precinct is assigned to this operator code. An operator with no assignments
                // therefore gets no rows.
                sql = string.Format(" select top {0} a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID\r\n" +
                     "                from CRM_RoomInfo a WITH(NOLOCK) \r\n" +
                      "                inner join crm_operatorhouse x WITH(NOLOCK) on x.operatorcode = @UserID and a.PrecinctID=x.HouseID \r\n" +
                        "                inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \r\n" +
                         "                where IsNull(b.isDelete,0)=0 And a.HelpInput like @HelpInput ", Top);
                // @UserID is bound only in this branch because only this query references it.
                pList.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            }
            // Condition is appended after the LIKE clause as raw SQL, so callers must start it
            // with a connective such as " and ...". An empty string adds nothing.
            if (Condition.Length > 0)
            {
                sql += Condition;
            }
            #endregion

            DataTable tmpTradeTable = new DataTable();
            try
            {
                DataSource.Query(sql, pList, tmpTradeTable);
                return tmpTradeTable;
            }
            catch
            {
                // Errors are swallowed and the possibly empty table is returned.
                return tmpTradeTable;
            }
        }


        public DataTable selectCustomerByHelp(string HelpInput, string UserID, string Condition)
        {
            // Uses a default limit of 10 rows.
            return this.selectCustomerByHelp(HelpInput, UserID, Condition, 10);
        }


       

        /// <summary>
        /// 对单个字段进行更新（抄表）
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="strWhere"></param>
        /// <param name="updateValue"></param>
        public void UpdateColumn(string TableName, string ColumnName, string strWhere, string updateValue)
        {
            // Builds "update T set C=V where W" by plain concatenation and runs it with no
            // parameters.
            string UpdateStr = string.Empty;
            // updateValue is inserted verbatim, so text or date values must arrive already quoted.
            // strWhere must be a complete condition or the statement will not parse.
            UpdateStr = "update " + TableName + " set " + ColumnName + "=" + updateValue + " where " + strWhere;
            try
            {
                DataSource.Execute(UpdateStr, null);
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception holding only the original message.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 验证房间是否欠费
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <returns>False-欠费</returns>
        public bool TestCustomerCharge(string HouseID, string CustomerID)
        {
            try
            {
                // Both IDs go through CNullToInt64, so only numbers reach the SQL text. When any
                // detail row for this house and customer has IsPaid other than 2, the method
                // returns false; otherwise it returns true.
                string sql = "select * from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where HouseID=" + PublicFuction.CNullToInt64(HouseID) + " and CustomerID=" + PublicFuction.CNullToInt64(CustomerID) + " and IsPaid<>2 ";
                DataTable tmpDataTable = new DataTable();
                DataSource.Query(sql, null, tmpDataTable);
                if (tmpDataTable.Rows.Count > 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                // Any failure, conversion or connection alike, surfaces as one fixed message about
                // the arrears query.
                throw new Exception("查询客户欠费情况失败！");
            }

        }

        /// <summary>
        /// 获取抄表数据
        /// </summary>
        /// <param name="HouseIDs">客户房产IDs</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <returns>DataTable</returns>
        public DataTable GetHouseStatusInfo(string HouseIDs, string BeginDate, string EndDate)
        {
            // Passes the house ID list as one varchar(1000) parameter, and the two dates after
            // CStrToDate, to Tenement_Status_Stat, filling dt with its result. There is no try
            // block, so procedure errors reach the caller unchanged.
            DataTable dt = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseIDs",      SqlDbType.VarChar,1000,HouseIDs);
            pList.addParameter("@BeginDate",     SqlDbType.DateTime,0,PublicFuction.CStrToDate(BeginDate));
            pList.addParameter("@EndDate",       SqlDbType.DateTime,0,PublicFuction.CStrToDate(EndDate));
            DataSource.RunProc("Tenement_Status_Stat", pList, dt);
            pList.clareParameters();
            return dt;
        }


        /// <summary>
        /// 解密联系电话
        /// </summary>
        /// <param name="LinkPhone"></param>
        /// <returns></returns>
        public static string DecryptLinkPhone(string LinkPhone)
        {
            // Splits the stored value on single spaces, decrypts each part, and rejoins the parts
            // with single spaces, trimming the last one. A part whose decryption comes back null
            // or empty is kept as stored. For parts p and q where only p decrypts to r, the result
            // is "r q". The space-joined LinkPhone built in the live branch of GetCustomerFamilys
            // has this shape.
            StringBuilder sb = new StringBuilder();
            if (LinkPhone.Length > 0)
            {
                string[] tels = LinkPhone.Split(' ');
                string tel = "";
                for (int i = 0; i < tels.Length; i++)
                {
                    tel = PublicFuction.Decrypt(tels[i]);
                    if (string.IsNullOrEmpty(tel))
                    {
                        sb.Append(tels[i] + " ");
                    }
                    else
                    {
                        sb.Append(tel + " ");
                    }

                }
                return sb.ToString().TrimEnd(' ');
            }
            // An empty string is returned unchanged without calling Decrypt.
            return LinkPhone;            
        }

        /// <summary>
        /// 查询客户信息
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public DataTable GetCustomerInfo(long customerId)
        {
            // The left joins keep the customer row even when it has no individual or group detail
            // row; those columns then come back as DBNull.
            StringBuilder sqlSb = new StringBuilder();
            sqlSb.AppendLine("select a.ID,a.CustomerID,a.CustomerName,a.CustomerType,a.CustomerKind,a.DepartmentID, ");
            // Birthday is converted with style 120 into varchar(10), giving yyyy-mm-dd.
            sqlSb.AppendLine("b.IDType,b.IDNumber,b.Gender,CONVERT(varchar(10),b.Birthday,120) as Birthday,b.HomePhone,b.MobilePhone,b.Address,b.LinkMan,b.HurryPhone,b.WorkUnit,b.WorkPlace,");
            sqlSb.AppendLine("c.ArtificialPerson,c.LinkMan as GroupLinkMan,c.LinkPhone as GroupLinkPhone,c.LinkFax as GroupLinkFax,c.PostCode as GroupPostCode,c.MailAddress as GroupMailAddress,c.RegisteAddress as GroupRegisteAddress,c.LinkMobilePhone as GroupMobilePhone ");
            sqlSb.AppendLine("");
            sqlSb.AppendLine("from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
            sqlSb.AppendLine("     left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID");
            sqlSb.AppendLine("     left join Wygl_Tenement_GroupInfo c WITH(NOLOCK) on a.ID=c.CustomerID");
            // customerId is a long, so only a number is concatenated into the WHERE clause.
            sqlSb.AppendLine("where a.ID=  " + customerId);

            DataTable dt = new DataTable();
            DataSource.Query(sqlSb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 按姓名，手机，电话查询customer信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="mobilePhone"></param>
        /// <param name="homePhone"></param>
        /// <returns></returns>
        public DataTable Find(string name, string mobilePhone, string homePhone)
        {
            // Matches customers whose name equals name exactly and whose individual record has the
            // given mobile or home phone. It returns ci.* plus the listed individual columns.
            string sql = @"select ci.*,ii.CustomerSurName,ii.CustomerFirstName,ii.Appellation,ii.IDType,ii.IDNumber,ii.Gender,ii.Birthday,ii.NativePlace,ii.CountryID,ii.ProvinceID,ii.CityID,ii.PostCode,ii.Address,ii.MailAddress,ii.IDAddress,ii.HttpAddress,ii.WorkPhone,ii.HomePhone,ii.MobilePhone,ii.Email,ii.Msn,ii.QQ,ii.LinkMan,ii.HurryPhone,ii.PhotofileID,ii.SignfileID,ii.AssociateType	Pas,ii.Fax,ii.Remark,ii.WorkUnit,ii.WorkPlace,ii.BankID,ii.BankCardNumber,ii.BirthPlace,ii.Nationality,ii.LivingCity,ii.WorkUnitPropertyID
from Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ,Wygl_Tenement_IndividualInfo ii WITH(NOLOCK)  where ci.ID = ii.CustomerID and ci.CustomerName=@Name and (ii.MobilePhone=@MobilePhone or ii.HomePhone=@HomePhone)";
            // When the first row of the system parameter of type "30250008" has ParamValue "1",
            // both phones are encrypted before matching, so they match only values stored in
            // encrypted form. Any other value, or no row, compares the plain text.
            SystemParamValue param = new SystemParamValue();
            DataTable dtParam = param.findByType("30250008");
            if (dtParam.Rows.Count > 0 && dtParam.Rows[0]["ParamValue"].ToString() == "1")
            {
                mobilePhone = PublicFuction.Encrypt(mobilePhone);
                homePhone = PublicFuction.Encrypt(homePhone);
            }
            ParameterList list = new ParameterList();
            // All three values are bound as NVarChar(20).
            list.addParameter("@Name", System.Data.SqlDbType.NVarChar, 20, name);
            list.addParameter("@MobilePhone", System.Data.SqlDbType.NVarChar, 20, mobilePhone);
            list.addParameter("@HomePhone", System.Data.SqlDbType.NVarChar, 20, homePhone);
            DataTable dt = new DataTable();
            DataSource.Query(sql, list, dt);
            return dt;
        }

        /// <summary>
        /// 添加CustomerChangeDetail
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="Business"></param>
        /// <param name="ChangeDetail"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        public ReturnCode AddCustomerChangeDetail(string CustomerID, string Business, string ChangeDetail, long UserID, string Remark)
        {
          
            // Inserts one change-history row and returns the ReturnCode from Execute without
            // inspecting it, so callers must check it.
            string strSql = "insert Wygl_Tenement_CustomerChangeDetail"
                             
                             +"(CustomerID,Business,ChangeDetail,UserID,Remark)"
                             + "values"
                             +"(@CustomerID,@Business,@ChangeDetail,@UserID,@Remark)";
            ParameterList parmList = new ParameterList();
            // CustomerID arrives as a string but is bound as BigInt, so it must hold a numeric ID.
            parmList.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
            parmList.addParameter("@Business",  System.Data.SqlDbType.VarChar, 50, Business);
            parmList.addParameter("@ChangeDetail", System.Data.SqlDbType.VarChar, 8000, ChangeDetail);
            parmList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            parmList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, Remark);
            
            return DataSource.Execute(strSql, parmList);
        }

        /// <summary>
        /// 根据客户查询其业务标识
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable FindCustomerBusiness(string CustomerID)
        {
            // Reads the business type and special identity of a customer. CustomerID here is the
            // varchar(36) key of CRM_CustomerBusiness, the same key that GetBusinessSaveString
            // looks up from the numeric ID.
            DataTable dt = new DataTable();
            try
            {
                //本地业务类型
                string sqlselect = " select CustomerType,SpecialIdentity from CRM_CustomerBusiness WITH(NOLOCK) where CustomerID = @CustomerID ";
                ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                ReturnCode rio = DataSource.Query(sqlselect, pList, dt);
                if (dt == null)
                {
                    throw new Exception(rio.Message);
                }
                return dt;

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private string GetBusinessSaveString(string customerID, string customerType, string specialIdentity)
        {
            // Builds, without running, a T-SQL batch that upserts the CRM_CustomerBusiness data
            // for one customer. Single quotes in both values are doubled so they stay inside the
            // quoted literals, and null becomes an empty string.
            string safeCustomerType = (customerType ?? "").Replace("'", "''");
            string safeSpecialIdentity = (specialIdentity ?? "").Replace("'", "''");
            StringBuilder sbSaveBusinessStr = new StringBuilder();
            sbSaveBusinessStr.AppendLine(" declare @CustomerID varchar(36) ");
            // The numeric customerID is concatenated as is, so it must be a number. It resolves
            // the varchar CustomerID key used by the statements below.
            sbSaveBusinessStr.AppendLine(" select @CustomerID=CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + customerID);

            // Inserts when the customer has no business row yet. Otherwise it updates both columns
            // on every row that has that key.
            sbSaveBusinessStr.AppendLine(" if not exists(select * from CRM_CustomerBusiness WITH(NOLOCK) where CustomerID = @CustomerID) ");
            sbSaveBusinessStr.AppendLine(" begin ");
            sbSaveBusinessStr.AppendLine("     insert into CRM_CustomerBusiness (CustomerID,CustomerType,SpecialIdentity) "
                                                            + "values (@CustomerID,'" + safeCustomerType + "','" + safeSpecialIdentity + "') ");
            sbSaveBusinessStr.AppendLine(" end ");
            sbSaveBusinessStr.AppendLine(" else ");
            sbSaveBusinessStr.AppendLine(" begin ");
            sbSaveBusinessStr.AppendLine("     update CRM_CustomerBusiness set SpecialIdentity = '" + safeSpecialIdentity + "',CustomerType = '" + safeCustomerType + "' where CustomerID = @CustomerID");
            sbSaveBusinessStr.AppendLine(" end");
            return sbSaveBusinessStr.ToString();
        }


        /// <summary>
        /// 判断客户是否存在时候有相同的房产信息
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="MobilePhone"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public int GetExistPhone(string departmentID, string MobilePhone, string CustomerID)
        {
            // Checks each '|'-separated phone in turn and returns the first positive count, or 0
            // when none matches or MobilePhone is empty. For "a|b" where only b matches two other
            // customers, count runs for a, returning 0, then for b, and 2 is returned.
            string str = string.Empty;
            int i = 0;
            if (MobilePhone != "")
            {
                String[] strArr = MobilePhone.Split('|');
                foreach (string s in strArr)
                {
                    str = s.ToString();
                    // An empty segment, such as the one in "a||b", reaches count as "" and so
                    // drops the phone condition for that call.
                    i = count(departmentID, str, CustomerID);
                    if (i > 0)
                    {
                        break;
                    }
                }
            }

            return i;
        }

        public int count(string departID, string str1, string CustomerID)
        {
            // Counts other customers in the department that have a non-zero customerStatus, with
            // NULL treated as 0. When str1 is not empty, it also requires a MobilePhone starting
            // with str1. A COUNT query always yields exactly one row, so Rows[0][0] exists.
            StringBuilder sbSql = new StringBuilder();
            DataTable dt = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@DepartmentID", SqlDbType.VarChar, 50, departID);
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);

            sbSql.Append(" select COUNT(1) from Wygl_Tenement_CustomerInfo a WITH(NOLOCK)");
            sbSql.Append(" left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID ");
            // a.ID<>@CustomerID leaves the customer being edited out of the count; an ID that
            // matches no row leaves everyone in.
            sbSql.Append(" where DepartmentID=@DepartmentID and a.ID<>@CustomerID and isnull(customerStatus,0)<>0");
            if (str1 != "")
            {
                // This is a prefix match, so "123" also counts any longer number that begins with
                // 123.
                sbSql.Append(" and MobilePhone like @MobilePhone + '%'");
                pList.addParameter("@MobilePhone", SqlDbType.VarChar, 200, str1);
            }
            DataSource.Query(sbSql.ToString(), pList, dt);

            int i = PublicFuction.CNullToInt(dt.Rows[0][0]);

            return i;
        }
       

        /// <summary>
        /// 判断客户是否存在个人姓名及紧急联系电话
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="LinkMan"></param>
        /// <param name="HurryPhone"></param>
        /// <param name="customerName"></param>
        /// <returns></returns>
        public int GetExistHPhone(string departmentID,string LinkMan, string HurryPhone,string customerName)
        {
            // Same loop as GetExistPhone over the '|'-separated HurryPhone list. It passes
            // departmentID, LinkMan, each segment and customerName to count2 and stops at the
            // first positive result. An empty HurryPhone returns 0 without querying.
            string str = string.Empty;
            int i = 0;
            if (HurryPhone != "")
            {
                String[] strArr = HurryPhone.Split('|');
                foreach (string s in strArr)
                {
                    str = s.ToString();
                    i = count2(departmentID, LinkMan, str, customerName);
                    if (i > 0)
                    {
                        break;
                    }
                }
            }

            return i;
        }
        /// <summary>
        /// 6.3[30520000]查询客户房间信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseType"></param>
        /// <returns></returns>
        public DataTable GetCustomerHouse(string CustomerID, int HouseType, long CustomerAuditID, string HouseName, long ItemID)
        {
            // Sets the ResKind filter for the live branch: HouseType 2 selects ResKind '8', and
            // any other value selects '5', '6' or '7'.
            string strSql2 = "and ResKind in('5','6','7') ";
            if (HouseType == 2)
            {
                strSql2 = "and ResKind ='8' ";
            }
            DataTable dt = new DataTable();
            try
            {
               
                // The optional name and ItemID filters are appended only to the live sales branch;
                // the audit branch ignores them.
                string nameSql = string.IsNullOrEmpty(HouseName) ? "" : " and b.HouseName=@HouseName";
                // A non-zero ItemID keeps houses whose AncestorID begins with "|0|" followed by
                // that ID; for example, 12 gives LIKE '|0|12%'.
                string orderSql = ItemID == 0 ? "" : " AND b.AncestorID LIKE '|0|' + cast(" + ItemID + " as VARCHAR(30)) + '%' ";

              
                // If audit rows exist for this CustomerAuditID and HouseType, the batch returns
                // them with their Flag, using the audit row's own name when HouseID is 0.
                // Otherwise it returns houses from the customer's active sales (TenementStatus
                // '1') with Flag 0. Both numeric arguments are concatenated directly.
                string strSql =  "IF  EXISTS(SELECT 1 FROM Wygl_Tenement_HouseAudit AS a WITH(NOLOCK) LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b WITH(NOLOCK) ON b.CustomerAuditID = a.CustomerAuditID  \nWHERE a.CustomerAuditID=" + CustomerAuditID + " and a.HouseType=" + HouseType + ") \nBEGIN  \nSELECT HouseID,CASE WHEN a.HouseID=0 THEN a.HouseName ELSE b.HouseName END AS HouseName,ISNULL(a.Flag,0) Flag FROM Wygl_Tenement_HouseAudit AS a WITH(NOLOCK)   \nLEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID  \nWHERE CustomerAuditID=" + CustomerAuditID + " AND HouseType=" + HouseType + "  \nEND  \nELSE  \nBEGIN  \n select a.HouseID,b.HouseName,0 as Flag from Wygl_Tenement_Sales a WITH(NOLOCK) \n left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n where a.CustomerID=@CustomerID and a.TenementStatus='1'  "
                    + strSql2 + "" + nameSql  + "" + orderSql + " \nEND  \n";
                ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                // @HouseName is always bound, with "" for null, even when nameSql does not
                // reference it.
                pList.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName ?? "");

                ReturnCode rio = DataSource.Query(strSql, pList, dt);
                if (dt == null)
                {
                    throw new Exception(rio.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取亲情号码
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerFamilys(string CustomerID, long CustomerAuditID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Audit-first batch like GetCustomerHouse. Family rows staged for CustomerAuditID
                // come back in ID order with their Flag; otherwise the relations of the customer
                // whose numeric ID is @CustomerID are read live with Flag 0. The audit branch maps
                // Gender 0 to 女, 1 to 男 and anything else to empty, while the live branch maps 0
                // to 女 and every other value, NULL included, to 男. The live LinkPhone joins
                // mobile, work and home phone with spaces, with NULL parts becoming empty.
                String strSql ="IF  EXISTS(SELECT 1 FROM Wygl_Tenement_FamilyAudit AS a WITH(NOLOCK) LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b WITH(NOLOCK) ON b.CustomerAuditID = a.CustomerAuditID  \nWHERE a.CustomerAuditID=" + CustomerAuditID + ") \nBEGIN  \nSELECT a.CustomerFamilyName,a.BetweenRelation,b.RelationName AS BetweenRelationName,   \na.Gender,CASE a.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName,  \na.LinkPhone,IsAge60,CONVERT(VARCHAR(20),a.Birthday,23) as Birthday,ISNULL(a.Flag,0) Flag,a.FamilyID,a.IDNumber  \nFROM Wygl_Tenement_FamilyAudit AS a WITH(NOLOCK)  \n LEFT JOIN CRM_CustomerRelationSet AS b with(nolock) on b.ID=a.BetweenRelation \nWHERE CustomerAuditID=" + CustomerAuditID + "  \nORDER BY a.ID  \nEND  \nELSE  \nBEGIN  \n SELECT t2.CustomerName AS CustomerFamilyName,t1.BetweenRelation,t4.RelationName AS BetweenRelationName,  \n t3.Gender,CASE WHEN t3.Gender=0 THEN '女' ELSE '男' END AS GenderName, \n IsNull(t3.MobilePhone,'')+' '+IsNull(t3.WorkPhone,'')+' '+IsNull(t3.HomePhone,'') as LinkPhone,t3.IsAge60,CONVERT(VARCHAR(20),t3.Birthday,23) as Birthday,0 as Flag,t2.ID FamilyID,t3.IDNumber \n FROM CRM_CustomerRelation AS t1 with(nolock)  \n LEFT JOIN Wygl_Tenement_CustomerInfo AS t2 with(nolock) ON t1.AnotherCustomerID= t2.CustomerID  \n LEFT JOIN Wygl_Tenement_IndividualInfo AS t3 with(nolock) ON t3.CustomerID= t2.ID  \n LEFT JOIN CRM_CustomerRelationSet AS t4 with(nolock) on t4.ID=t1.BetweenRelation \n LEFT JOIN Wygl_Tenement_CustomerInfo AS t5 with(nolock) ON t1.CustomerID= t5.CustomerID  \n WHERE t5.ID=@CustomerID \nEND  \n";
                ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            
                ReturnCode rio = DataSource.Query(strSql, pList, dt);
                if (dt == null)
                {
                    throw new Exception(rio.Message);
                }

                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取业主亲情号码
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerOwnerFamilys(string CustomerID, string HouseID, string LastUpdateDateTime)
        {
            DataTable dt = new DataTable();
            try
            {
                // Each non-empty CustomerID or HouseID adds its own AND clause and parameter, so
                // with neither set, all owner relations are returned.
                string andStr = "";
                ParameterList pList = new ParameterList();
                if (!string.IsNullOrEmpty(CustomerID))
                {
                    andStr += " and a.CustomerInfoID=@CustomerID";
                    pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                }
                if (!string.IsNullOrEmpty(HouseID))
                {
                    andStr += " and d.HouseID=@HouseID";
                    pList.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                }
                DateTime dateStr;
                // A LastUpdateDateTime that parses is reformatted by CNullToDateString and placed
                // as a quoted literal, keeping relations updated on or after it. Text that does
                // not parse is ignored rather than rejected.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(LastUpdateDateTime)) && DateTime.TryParse(PublicFuction.CNullToStr(LastUpdateDateTime), out dateStr))
                {
                    andStr += " AND a.UpdateDate>='" + PublicFuction.CNullToDateString(dateStr) + "' ";
                }
                // Only relations flagged IsOwner=1 are returned, and only when their house is in
                // an active sale (TenementStatus 1) to that same customer. LastUpdateDateTime
                // comes back as style 121 cut to 10 characters, which is yyyy-mm-dd.
                string strSql = @"select a.AnotherCustomerInfoID as CustomerID,d.HouseID,c.CustomerName as CustomerFamilyName,b.LinkMan,b.HurryPhone,Convert(varchar(10),a.UpdateDate,121) LastUpdateDateTime from CRM_CustomerRelation a with(nolock)
inner join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=a.AnotherCustomerInfoID
inner join Wygl_Tenement_IndividualInfo b with(nolock) on a.AnotherCustomerInfoID=b.CustomerID
inner join Wygl_Tenement_Sales d with(nolock) on d.TenementStatus=1 and d.HouseID=a.HouseID and a.CustomerInfoID=d.CustomerID
where a.IsOwner=1 ";
                strSql += andStr;
                ReturnCode rio = DataSource.Query(strSql, pList, dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 6.4[30530000]查询客户信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerInfo(string CustomerID, long CustomerAuditID, int Source, string HouseName, int isChoiceAgain, long ItemID)
        {
            DataTable da = new DataTable();
            try
            {
                // When isChoiceAgain is 1, the method runs Wygl_Tenement_GetCustomerInfoAgain with
                // @CustomerID and @ItemID. Any other value runs Wygl_Tenement_GetCustomerInfo with
                // @CustomerID, @CustomerAuditID, @Source and @HouseName, so each parameter set
                // must match its procedure.
                ParameterList para = new ParameterList();
                para.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 200, CustomerID);
                if (isChoiceAgain != 1)
                {
                    para.addParameter("@CustomerAuditID", System.Data.SqlDbType.BigInt, 8, CustomerAuditID);
                    // Source is an int but is bound as VarChar.
                    para.addParameter("@Source", System.Data.SqlDbType.VarChar, 200, Source);
                    para.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 200, HouseName);
                }
                else
                {
                    para.addParameter("@ItemID", System.Data.SqlDbType.BigInt, 8, ItemID);
                }
                ReturnCode rc = DataSource.RunProc("Wygl_Tenement_GetCustomerInfo" + (isChoiceAgain == 1 ? "Again" : ""), para, da);
                para.clareParameters();
                if (da == null)
                {
                    throw new Exception(rc.Message);
                }
                return da;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取客户车辆
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerCars(string CustomerID, long CustomerAuditID, long ItemID)
        {
            DataTable dt = new DataTable();
            try
            {
                // The ItemID filter applies only to the first SELECT of the live union below,
                // where t1 is the house row of the parking space.
                string orderSql = ItemID == 0 ? "" : " AND t1.AncestorID LIKE '|0|' + cast(" + ItemID + " as VARCHAR(30)) + '%' ";

                
                // Cars staged for CustomerAuditID return newest first by id. When ParkingSpaceID
                // is 0, the audit row's own HouseName fills both name columns. Otherwise the live
                // result is the UNION of two sets: cars on parking spaces (ResKind 9) in the
                // customer's active sales, and the customer's cars with no parking space. UNION
                // drops rows that are identical in both parts.
                string strSql =  "IF  EXISTS(SELECT 1 FROM Wygl_Tenement_CarAudit AS a LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b ON b.CustomerAuditID = a.CustomerAuditID  \nWHERE a.CustomerAuditID=" + CustomerAuditID + ") \nBEGIN  \nSELECT a.ParkingSpaceID,case when a.ParkingSpaceID=0 then a.HouseName else b.HouseName end AS HouseName,case when a.ParkingSpaceID=0 then a.HouseName else b.HouseName end AS ParkingSpaceName,a.AutoID,a.AutoColorID,   \nc.ParamValueName AS ColorName,a.CarBrand,a.CarSeries,ISNULL(a.Flag,0) Flag,ISNULL(a.CarID,0) CarID,ISNULL(a.CarFlag,0) CarFlag  \nFROM Wygl_Tenement_CarAudit AS a WITH(NOLOCK)  \nLEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.ParkingSpaceID=b.ID  \nLEFT JOIN System_ParamValue AS c WITH(NOLOCK) ON a.AutoColorID=c.ParamValue AND c.ParamTypeID = '30250000'  \nWHERE a.CustomerAuditID=" + CustomerAuditID + "   \nOrder by a.id desc   \nEND  \nELSE  \nBEGIN  \n SELECT t1.ID AS ParkingSpaceID,t1.HouseName AS ParkingSpaceName,t1.HouseName,t2.AutoID,t2.AutoColorID,t3.ParamValueName AS ColorName,t2.CarBrand,t2.CarSeries,0 as Flag,  \n ISNULL(t2.ID,0) CarID, 0 AS CarFlag    \n FROM  Wygl_Tenement_Sales t0 WITH(NOLOCK)    \n LEFT JOIN CRM_HouseInfo AS t1 with(nolock) ON t0.HouseID=t1.ID \n LEFT JOIN  Wygl_Tenement_AutoRecord AS t2 with(nolock) ON t2.ParkingSpaceID=t1.ID \n LEFT JOIN System_ParamValue t3 with(nolock) ON t3.ParamTypeID = 30250000 And t2.AutoColorID=t3.ParamValueID  \n Where t1.ResKind=9 AND t0.TenementStatus='1' AND t2.CustomerID=@CustomerID AND t0.CustomerID=@CustomerID" + orderSql
                             + " \n UNION \n " 
                             + "SELECT t1.ParkingSpaceID, t2.HouseName AS ParkingSpaceName,t2.HouseName,t1.AutoID,t1.AutoColorID,t3.ParamValueName AS ColorName, \n "
                             + "t1.CarBrand,t1.CarSeries,0 as Flag,ISNULL(t1.ID,0) CarID, 0 AS CarFlag \n FROM Wygl_Tenement_AutoRecord t1"
                             + " \n LEFT JOIN CRM_HouseInfo AS t2 with(nolock) ON t1.ParkingSpaceID=t2.ID"
                             + " \n LEFT JOIN System_ParamValue t3 with(nolock) ON t3.ParamTypeID = 30250000 And t1.AutoColorID=t3.ParamValueID"
                             + " \n WHERE ISNULL(t1.ParkingSpaceID,0)=0 AND t1.CustomerID<>0 AND t1.CustomerID=@CustomerID"
                             + " \nEND  \n";
                ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            
                ReturnCode rio = DataSource.Query(strSql, pList, dt);
                if (dt == null)
                {
                    throw new Exception(rio.Message);
                }

                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="MobilePhone"></param>
        /// <param name="ItemID"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        public DataTable GetCustomerState(string MobilePhone, long ItemID, string Number)
        {
            // Passes phone, ItemID and Number to Wygl_Tenement_GetCustomerInfoState and returns
            // whatever table it fills. Errors become a new Exception with the original message.
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 200, MobilePhone);
                pList.addParameter("@ItemID", System.Data.SqlDbType.BigInt, 0, ItemID);
                pList.addParameter("@Number", System.Data.SqlDbType.VarChar, 200, Number);
                DataSource.RunProc("Wygl_Tenement_GetCustomerInfoState", pList, dt);
                pList.clareParameters();
                return dt;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 生成客户维护信息修改表数据
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable CreateCustomerInfoAudit(string CustomerID)
        {
            // Runs Wygl_Tenement_CreateCustomerInfoAudit for the customer and returns the
            // procedure's result table. Errors are rethrown with only their message.
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 200, CustomerID);
                DataSource.RunProc("Wygl_Tenement_CreateCustomerInfoAudit", pList, dt);
                pList.clareParameters();
                return dt;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
