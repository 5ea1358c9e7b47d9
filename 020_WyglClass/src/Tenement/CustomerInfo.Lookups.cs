/*
 * Reads and changes tenement customer records through SQL text and stored procedures run by
 * COSystemLib.DataSource, returning DataTables, strings or CustomerEntityX objects. Paged owner
 * queries expect a second result table that holds the total row count, which they hand back
 * through an out parameter. Phone numbers are encoded with GetRealPhoneNumber or
 * EncryptPhoneForSales before a query, and result tables are passed to DecryptPhone, which is
 * called directly in some methods and only when IsPhoneNumberEncrypt is true in others. Some
 * methods read Session["UserID"], so they need a live HttpContext with that value set. FindHouse's
 * TableFlag column carries the values that SetMainHouse's TableFlag branches on, and
 * CanDelCustomer maps procedure codes to text through ReturnMessage, while DeleteCustomer runs its
 * deletes with no such check of its own.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Web;

#endregion

namespace WyglClass.Tenement
{
    public partial class CustomerInfo
    {
        /// <summary>
        /// 查询所有业主
        /// </summary>
        /// <param name="PrecinctID">小区</param>
        /// <param name="PageSize">页大小</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Total"></param>
        /// <returns></returns>
        public DataTable QueryRepairedHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            // Total stays 0 unless the procedure succeeds and returns exactly two tables: rows in
            // the first, the overall count in the first cell of the second.
            Total = 0;
            DataSet ds = new DataSet();
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pList.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // The current user's ID comes from the ASP.NET session, so this call fails when
            // Session["UserID"] is absent.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            // StyleCatalog is fixed to "W"; this is the only difference in parameters from
            // QueryInDecorateHouseOwner apart from the procedure name.
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 10, "W");
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryHasServices", pList, ds);
            // The parameter list is cleared once the procedure has run.
            pList.clareParameters();
            if (returnCode.Code >= 0 && ds.Tables.Count == 2)
            {
                // Phone columns of the page rows are passed through DecryptPhone before the table
                // is returned.
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1]!=null)
                {
                     // CNullToInt turns the count cell into an int.
                     Total =COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

                }
                
            }
            // The first table is returned whether or not the count was read, so a caller can get
            // rows with Total still 0.
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询装修中的业主
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Total"></param>
        /// <returns></returns>
        public DataTable QueryInDecorateHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            // Same flow as QueryRepairedHouseOwner but against Tenement_Customer_QueryInDecorate
            // and without the StyleCatalog parameter.
            Total = 0;
            DataSet ds = new DataSet();
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pList.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode returnCode = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryInDecorate", pList, ds);
            pList.clareParameters();
            // A result with anything other than two tables skips both the phone step and the
            // count, leaving Total at 0.
            if (returnCode.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1]!=null)
                {
                    Total =COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
                
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 呼叫中心查询客户
        /// </summary>
        /// <param name="Condition">条件</param>
        public DataTable QueryCustomer(string Condition, out int Total)
        {
            // Any failure is rethrown as a plain Exception carrying only the original message, so
            // the original exception type and stack trace are lost to callers.
            try
            {
                // Total is set here and then overwritten by CallCenterQuery's own out value.
                Total = 0;
                // Every '=' in Condition becomes '∝' before Str2HashTable parses the string, so
                // the parser never sees '=' from the caller; the resulting Hashtable drives
                // CallCenterQuery.
                Hashtable htCondition = COSystemLib.Base.PublicFunction.Str2HashTable(Condition.Replace('=', '∝'));
                DataTable dtCustomer = CallCenterQuery(htCondition, out Total);
                return dtCustomer;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 获取房屋地址
        /// </summary>
        /// <param name="houseID">房屋ID</param>
        /// <returns></returns>
        public string GetHouseInfo(long houseID)
        {
            string HouseName = string.Empty;
            // houseID is a long, so it is appended to the SQL as digits; the row's HouseName
            // column is the value read.
            string sqlstrT = "  select * from CRM_HouseInfo WITH(NOLOCK) where ID=" + houseID;
            DataTable dtT = new DataTable();
            ReturnCode rcT = COSystemLib.DataSource.Query(sqlstrT, null, dtT);
            // No matching house leaves HouseName as string.Empty, which is what callers get for an
            // unknown ID.
            if (dtT.Rows.Count > 0)
            {
                HouseName = dtT.Rows[0]["HouseName"].ToString();
            }
            return HouseName;
        }

        /// <summary>
        /// 获取客户名称
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetCustomerName(string CustomerID)
        {
            string CustomerName = string.Empty;
            // The filter is on the ID column, not on the CustomerID column, even though the
            // parameter is named CustomerID; KindName is '个人客户' only when CustomerKind is '1', and
            // '企业客户' for every other value.
            string sqlstrT = @"  select ID,CustomerID,CustomerName,CustomerKind,case CustomerKind when '1' then '个人客户' else '企业客户' end KindName, 
 CardNumber,LogName,NickName,RegisteTime 
 from Wygl_Tenement_CustomerInfo WITH(NOLOCK) 
 where ID = @CustomerID";
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            DataTable dtT = new DataTable();
            ReturnCode rcT = COSystemLib.DataSource.Query(sqlstrT, pList, dtT);
            // An unknown ID returns string.Empty rather than throwing.
            if (dtT.Rows.Count > 0)
            {
                CustomerName = dtT.Rows[0]["CustomerName"].ToString();
            }
            return CustomerName;
        }

        /// <summary>
        /// Runs the same query as GetCustomerName, but every failure path, including a negative
        /// return code or no matching row, ends in the catch and yields string.Empty.
        /// </summary>
        public string FindCustomerName(string CustomerID)
        {
            try
            {
                string sqlstrT = @"  select ID,CustomerID,CustomerName,CustomerKind,case CustomerKind when '1' then '个人客户' else '企业客户' end KindName, 
 CardNumber,LogName,NickName,RegisteTime 
 from Wygl_Tenement_CustomerInfo WITH(NOLOCK) 
 where ID = @CustomerID";
                COSystemLib.Base.ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                DataTable dtT = new DataTable();
                ReturnCode rcT = COSystemLib.DataSource.Query(sqlstrT, pList, dtT);

                // A negative code is turned into an exception only to be caught below, so callers
                // cannot tell a database error from a missing customer.
                if (rcT.Code < 0)
                {
                    throw new Exception(rcT.Message);
                }
                // With zero rows Rows[0] throws, which the catch also turns into string.Empty.
                return dtT.Rows[0]["CustomerName"].ToString();
            } 
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查房屋ID是否为客户的默认房屋
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string TestMainHouse(long HouseID, long CustomerID)
        {
            try
            {
                // Returns 'true' when the customer's HouseID equals HouseID or is 0; otherwise
                // returns the name of the customer's current house. For example, customer 8 with
                // HouseID 12 tested against house 12 gives "true", and against house 15 gives
                // house 12's name.
                string sSql = @"if exists (select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + " and (HouseID=" + HouseID + " or HouseID=0)) begin select 'true' HouseName end else begin select a.HouseName from CRM_HouseInfo a WITH(NOLOCK) left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.ID=b.HouseID where b.ID=" + CustomerID + " end";
                DataTable dt = new DataTable();
                ReturnCode rc = COSystemLib.DataSource.Query(sSql, null, dt);
                // Anything but exactly one row counts as a failure; a customer that does not exist
                // yields no row from the else branch, so this throws with the data layer's
                // message.
                if (dt == null || dt.Rows.Count != 1)
                {
                    throw new Exception(rc.Message);
                }
                // Callers compare the returned string with "true" to tell "already the default
                // house" from "another house is the default".
                return dt.Rows[0]["HouseName"].ToString();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查找客户对应的所有房屋
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public DataTable FindHouse(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Combines active sales (TenementStatus '1', TableFlag '0') with rentals where
                // IsCeased is '1' (TableFlag '1'). Rentals have no period, so FromDate and ToDate
                // are empty strings and BeginDate stands in as ContractDate. UNION drops rows that
                // are identical in every column.
                string sSql = @" select a.HouseID,b.HouseName,a.ContractID,a.ContractDate,a.FromDate,a.ToDate,'0' TableFlag from Wygl_Tenement_Sales a WITH(NOLOCK) 
 left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID 
 where a.CustomerID=@CustomerID and a.TenementStatus='1' " + @"
 union 
 select a.HouseID,b.HouseName,a.ContractID,a.BeginDate ContractDate,'' FromDate,'' ToDate,'1' TableFlag from Wygl_Tenement_RentMaster a WITH(NOLOCK) 
 left join  CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID 
 where a.RentCustomerID=@CustomerID and a.IsCeased='1' " + @"
";
                COSystemLib.Base.ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                ReturnCode rc = COSystemLib.DataSource.Query(sSql, pList, dt);
                // The table was created above and is never reassigned, so this null check does not
                // fire; a failed query leaves the table empty.
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable GetHouse(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Only sales rows with TenementStatus 1 are included; the inner joins drop any
                // sale whose customer or house row is missing, and rentals are not included at
                // all.
                string sSql = @" select b.CustomerID,b.HouseID,c.HouseName,b.IsMainHouse
 from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) 
 inner join Wygl_Tenement_Sales b WITH(NOLOCK) on a.ID=b.CustomerID and b.TenementStatus=1 
 inner join CRM_HouseInfo c WITH(NOLOCK) on b.HouseID=c.ID 
 where a.ID=@CustomerID";
                COSystemLib.Base.ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                ReturnCode rc = COSystemLib.DataSource.Query(sSql, pList, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 检查客户能否删除
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns>true/false</returns>
        public string CanDelCustomer(long CustomerID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList pList = new ParameterList();
                pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                // Tenement_Customer_CanDel reports through its return code, so no result table is
                // requested.
                rc = COSystemLib.DataSource.RunProc("Tenement_Customer_CanDel", pList);
                pList.clareParameters();
                // Codes below -99 are raised as exceptions, and because new Exception() has a
                // default message, the rethrow below carries that text. Codes from -99 up,
                // including positive ones, go to ReturnMessage.
                if (rc.Code < -99)
                {
                    throw new Exception();
                }
                else
                {
                    // The string "true" means the customer can be deleted; any other string is a
                    // message to show to the user.
                    return ReturnMessage(rc.Code);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 返回消息
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public string ReturnMessage(int Code)
        {
            // Maps a code to "true" or to a reason the customer cannot be deleted. Codes not
            // listed, such as -14 or any positive value, fall to the generic default message. For
            // example -4 gives the decoration-record message.
            string Message = "true";
            switch (Code)
            {
                case 0:
                    Message = "true";
                    break;
                case -1:
                    Message = "该客户已登记为业主，不能删除！";
                    break;
                case -2:
                    Message = "该客户已存在入伙记录，不能删除！";
                    break;
                case -3:
                    Message = "该客户已存在入住记录，不能删除！";
                    break;
                case -4:
                    Message = "该客户已存在装修记录，不能删除！";
                    break;
                case -5:
                    Message = "该客户已存在租用记录，不能删除！";
                    break;
                case -6:
                    Message = "该客户已登记车辆，不能删除！";
                    break;
                case -7:
                    Message = "该客户已存在费用记录，不能删除！";
                    break;
                case -8:
                    Message = "该客户已存在缴款记录，不能删除！";
                    break;
                case -9:
                    Message = "该客户已登记预收款记录，不能删除！";
                    break;
                case -10:
                    Message = "该客户已登记押金记录，不能删除！";
                    break;
                case -11:
                    Message = "该客户已登记家庭成员，不能删除！";
                    break;
                case -12:
                    Message = "该客户已入会成为会员，不能删除！";
                    break;
                case -13:
                    Message = "该客户已成为财务收费->合同管理的客户，不能删除！";
                    break;
                case -15:
                    Message = "该客户已存在家庭基本信息，不能删除！";
                    break;
                case -16:
                    Message = "该客户已存在于长者信息中，不能删除！";
                    break;
                case -17:
                    // -17 returns the digits "-17" as text rather than a sentence, so callers see
                    // that string compared with "true" like any other message.
                    Message = "-17";
                    break;
                case -18:
                    Message = "该客户已设置为收费对象，不能删除！";
                    break;
                default:
                    Message = "该客户暂时不能删除！";
                    break;
            }
            return Message;
        }

        /// <summary>
        /// Deletes a customer and its dependent rows in one SQL batch. The system parameter decides
        /// between a hard delete of the CustomerInfo row (any value other than "1") and a soft
        /// delete that keeps the row (value "1").
        /// </summary>
        public void DeleteCustomer(string CustomerKind, long CustomerID)
        {
            try
            {
                COSystemLib.Ado.SystemParamValue spv = new SystemParamValue();
                string sSql = "";
                // The value read here ("1" is passed as the second argument) selects the branch
                // below; only an exact "1" takes the soft-delete path.
                string stringValue = spv.getParamValue("30150715", "1");
                COSystemLib.Base.ParameterList pList = new ParameterList();
                // CustomerKind is the only bound parameter; CustomerID is a long and is written
                // into the SQL text as digits.
                pList.addParameter("@CustomerKind", SqlDbType.VarChar, 10, CustomerKind);
                if (stringValue != "1")
                {
                    // When CustomerKind is '1', individual info is removed before group info,
                    // otherwise the reverse; both branches delete from both tables.
                    sSql = @" if @CustomerKind='1' 
 begin 
     delete from Wygl_Tenement_IndividualInfo where CustomerID = " + CustomerID + @" 
     delete from Wygl_Tenement_GroupInfo where CustomerID = " + CustomerID + @" 
 end 
 else 
 begin 
     delete from Wygl_Tenement_GroupInfo where CustomerID = " + CustomerID + @" 
     delete from Wygl_Tenement_IndividualInfo where CustomerID = " + CustomerID + @" 
 end 
 delete from Wygl_Tenement_Sales where CustomerID=" + CustomerID + " and TenementStatus=0 " + @"
 delete from Wygl_Tenement_GroupLeader where CustomerID= " + CustomerID + @"  
 delete from Wygl_Tenement_IndividualPet where CustomerID= " + CustomerID + @"  
 delete from Wygl_Tenement_IndividualNurse where CustomerID= " + CustomerID + @"  
 declare @CustomerCode varchar(36) select @CustomerCode=CustomerID from Wygl_Tenement_CustomerInfo where ID= " + CustomerID + @" 
 declare @cardNumber varchar(36),@CustomerSalonID bigint select @cardNumber =CardNumber,@CustomerSalonID=ID from CRM_CustomerSalon where CustomerID=@CustomerCode
delete from CRM_CustomerInvestigate where CustomerID = @CustomerCode
delete from CRM_CustomerBusiness where CustomerID=@CustomerCode
update Crm_CardNumberStatus set status=1 where  CardNumber=@CardNumber --更新会员卡号为未使用
 delete from Crm_CardIssue where CustomerSalonID=@CustomerSalonID --删除发做卡表  
delete from CRM_CustomerSalon where CustomerID = @CustomerCode --删除会员
 INSERT INTO Wygl_Tenement_DeleteLog(BusinessFlag,CustomerID,CustomerKind,UpdateDate,UpdateUserID) 
SELECT 0," + CustomerID + @",CustomerKind,GETDATE()," + COSystemLib.Ado.SystemUsers.UserID + " from Wygl_Tenement_CustomerInfo with(nolock) where ID=" + CustomerID + @" 
 delete from Wygl_Tenement_CustomerInfo where ID=" + CustomerID + @" 
";

                }
                else
                {
                    // The soft-delete path keeps the individual and group info rows and the
                    // CustomerInfo row, while the dependent rows and CRM rows are removed as in
                    // the hard path.
                    sSql = @" delete from Wygl_Tenement_Sales where CustomerID=" + CustomerID + " and TenementStatus=0 " + @"
 delete from Wygl_Tenement_GroupLeader where CustomerID= " + CustomerID + @"  
 delete from Wygl_Tenement_IndividualPet where CustomerID= " + CustomerID + @"  
 delete from Wygl_Tenement_IndividualNurse where CustomerID= " + CustomerID + @"  
 declare @CustomerCode varchar(36) select @CustomerCode=CustomerID from Wygl_Tenement_CustomerInfo where ID= " + CustomerID + @" 
 declare @cardNumber varchar(36),@CustomerSalonID bigint select @cardNumber =CardNumber,@CustomerSalonID=ID from CRM_CustomerSalon where CustomerID=@CustomerCode
delete from CRM_CustomerInvestigate where CustomerID = @CustomerCode
delete from CRM_CustomerBusiness where CustomerID=@CustomerCode
update Crm_CardNumberStatus set status=1 where  CardNumber=@CardNumber --更新会员卡号为未使用
 delete from Crm_CardIssue where CustomerSalonID=@CustomerSalonID --删除发做卡表  
delete from CRM_CustomerSalon where CustomerID = @CustomerCode --删除会员
 INSERT INTO Wygl_Tenement_DeleteLog(BusinessFlag,CustomerID,CustomerKind,UpdateDate,UpdateUserID) 
SELECT 0," + CustomerID + @",CustomerKind,GETDATE()," + COSystemLib.Ado.SystemUsers.UserID + " from Wygl_Tenement_CustomerInfo with(nolock) where ID=" + CustomerID + @" 
 update Wygl_Tenement_CustomerInfo set CustomerStatus=2,LastUpdateDateTime=GETDATE(),UpdateUserID=" + COSystemLib.Ado.SystemUsers.UserID + ",UpdateDate=GETDATE(),CustomerName=CustomerName+'(已删除)'  where ID=" + CustomerID + @" 
";
                }
                // The whole text runs as one Execute call with no explicit transaction, so a
                // failure partway through can leave earlier statements applied.
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sSql, pList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查找指定客户信息
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public DataTable FindCustomer(string CustomerID)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = new ReturnCode();
            try
            {
                // A null or empty CustomerID skips the query and returns an empty table with no
                // columns, not an error.
                if (!string.IsNullOrEmpty(CustomerID))
                {
                    string sSql = " select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=@CustomerID ";
                    COSystemLib.Base.ParameterList pList = new ParameterList();
                    pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                    rc = COSystemLib.DataSource.Query(sSql, pList, dt);
                }
                // dt is never null at this point, so the normal result is the query's rows; an
                // unknown ID gives an empty table.
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public void updatePassWord(string CustomerID,string Password)
        {
            // The password is bound as given as NVarChar(4000); nothing here hashes or checks it.
            string sSql = " update Wygl_Tenement_CustomerInfo set LogPwd=@Password where ID=@CustomerID";
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@Password", SqlDbType.NVarChar, 4000, Password);
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            try
            {
                ReturnCode rc = COSystemLib.DataSource.Execute(sSql, pList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询公告
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable findCustomerNews(string ID)
        {
            string sSQL = " select * from WEB_Resource WITH(NOLOCK) where Kindid='01070100' ";
            COSystemLib.Base.ParameterList pList = new ParameterList();
            // An empty ID selects notices still showing now: StartDate <= now and StartDate plus
            // LimitDay days >= now. For example, StartDate on day 1 with LimitDay 10 stays listed
            // through day 11. A non-empty ID selects that one notice whatever its dates.
            if (ID.Length == 0)
                sSQL = sSQL + " and StartDate<=getdate() and DateAdd(day,LimitDay,StartDate)>=getdate() ";
            else
            {
                sSQL = sSQL + " and ID=@ID";
                pList.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            }

            // The newest StartDate comes first in either case.
            sSQL = sSQL + " order by StartDate desc";
            DataTable dt = new DataTable();
            try
            {
                // The ReturnCode is ignored, so a failed query returns an empty table without an
                // error.
                COSystemLib.DataSource.Query(sSQL, pList, dt);
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 设置客户默认地址
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="TableFlag"></param>
        public void SetMainHouse(string CustomerID, string HouseID, string TableFlag)
        {
            try
            {
                // In one transaction: sets the customer's HouseID, clears IsMainHouse in both the
                // rental and sales tables, then sets IsMainHouse '1' on one row chosen by
                // TableFlag ('0' is sales with TenementStatus '1', '1' is rentals with IsCeased
                // '1'). Any other flag value only clears the existing flags. The @@Error check
                // covers only the first update.
                string sSql = @"begin transaction 
 update Wygl_Tenement_CustomerInfo set HouseID=@HouseID,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" where ID=@CustomerID 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=@CustomerID and IsMainHouse='1' 
 update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=@CustomerID and IsMainHouse='1' 
 if (@TableFlag='0') 
 begin 
 update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=@CustomerID and HouseID=@HouseID and TenementStatus='1' " + @"end 
 else if(@TableFlag='1')
 begin 
 update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=@CustomerID and HouseID=@HouseID and IsCeased='1' " + @" end 
 commit transaction 
";
                COSystemLib.Base.ParameterList pList = new ParameterList();
                // HouseID and CustomerID are bound as VarChar, so callers pass them as strings,
                // for example the HouseID and TableFlag values from a FindHouse row.
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                pList.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                pList.addParameter("@TableFlag", SqlDbType.VarChar, 10, TableFlag);
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sSql, pList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 获取分公司
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string getManagerDepart(string UserID)
        {
            try
            {
                // Takes ManageDepartmentsID from the first permission row for UserID. No rows, a
                // null table or a missing column all land in the catch.
                return new SystemUserPermission().findByUser(UserID, "").Rows[0]["ManageDepartmentsID"].ToString();
            }
            catch
            {
                // The fallback is the text '0' including its single quotes, not the bare digit.
                return "'0'";
            }
        }

        private string GetRealPhoneNumber(string phoneNumber)
        {
            // When IsPhoneNumberEncrypt is true the input is returned in the form produced by
            // PublicFuction.Encrypt, so it can be compared with columns stored in that form;
            // otherwise it is returned unchanged.
            return IsPhoneNumberEncrypt == true ? PublicFuction.Encrypt(phoneNumber) : phoneNumber;
        }

        /// <summary>
        /// 返回性别名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetGenderName(int value)
        {
            // Only 1 and 0 have names; any other value, such as 2 or -1, gives "未知".
            string result = "未知";
            switch (value)
            {
                case 1:
                    result = "男";
                    break;
                case 0:
                    result = "女";
                    break;
            }
            return result;
        }

        public int GetByQueryCount(string condition)
        {
            // condition is appended after "where 1=1", so it must be empty or start with " and
            // ..." and may refer to the table through alias a.
            string sql = @"select COUNT(*) from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) where 1=1 " + condition;
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql.ToString(), ds);
            // The first cell of the first table is the COUNT(*) value, converted with CNullToInt.
            return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        public DataTable findCustomerID(int selfID)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                COSystemLib.Base.ParameterList pList = new ParameterList();
                pList.addParameter("@SelfID", SqlDbType.Int, 0, selfID);
                // Tenement_Customer_FindByHouse receives the int as @SelfID; its ReturnCode is
                // discarded, so failure shows up only as an empty table.
                COSystemLib.DataSource.RunProc("Tenement_Customer_FindByHouse", pList, dt);
                pList.clareParameters();
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查找客户姓名
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable findCustomerID(string CustomerID)
        {
            DataTable dt = new DataTable();
            // For individual customers (kind '1') LinkPhone joins mobile, work, home and urgent
            // phones with single spaces, and IsNull turns each missing number into ''. A customer
            // with only a mobile number M therefore gets "M" followed by three spaces. Group
            // customers (kind '2') use the group's LinkPhone, and any other kind gets ''.
            string sSql = @" select b.ID,b.CustomerName,b.HouseID,b.DepartmentID,c.Gender,
case b.CustomerKind when '1' then c.LinkMan when '2' then d.LinkMan else '' end LinkMan,
case b.CustomerKind when '1' then IsNull(c.MobilePhone,'')+' '
+IsNull(c.WorkPhone,'')+' '+IsNull(c.HomePhone,'')+' '+IsNull(c.HurryPhone,'') when '2' then d.LinkPhone else '' end LinkPhone,
case b.CustomerKind when '1' then c.Address when '2' then d.MailAddress else '' end LinkAddress,
Cb.SpecialIdentity,
cbp.ParamValueName As SpecialIdentityName,
c.Remark
from Wygl_Tenement_CustomerInfo b
left join Wygl_Tenement_IndividualInfo c on b.ID=c.CustomerID
left join Wygl_Tenement_GroupInfo d on b.ID=d.CustomerID
Left Join CRM_CustomerBusiness cb on b.CustomerID=cb.CustomerID
left join System_ParamValue cbp on cbp.ParamTypeID='1006' and cb.SpecialIdentity=cbp.ParamValueID
               where b.ID=@CustomerID";
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            try
            {
                COSystemLib.DataSource.Query(sSql, pList, dt);
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable QueryCustomerHouse(long ID)
        {
            DataTable dt = new DataTable();
            // The precinct is the top-level house (ParentID 0) whose ID is the first entry after
            // '|0|' in the house's AncestorID. For example, AncestorID '|0|5|12|' matches the
            // precinct with ID 5.
            string sSql = " select a.ID,A.CustomerName,a.HouseID,b.HouseName,c.HouseName As PrecinctName,c.ID PrecinctID " +
                " from Wygl_Tenement_CustomerInfo a \r\n  " +
                "Left Join Crm_HouseInfo b On a.HouseID=b.ID \r\n  " +
                "Left Join Crm_HouseInfo c On c.ParentID=0 And b.AncestorID like '|0|'+convert(varchar(20),c.ID)+'|%' " +
                "\r\n where a.ID=" + ID;
            try
            {
                COSystemLib.DataSource.Query(sSql, null, dt);
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// 获取指定的客户信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="includeRenter"></param>
        /// <returns></returns>
        public DataTable QueryByHouse(long HouseID, bool includeRenter)
        {
            // Matches customers whose HouseID equals HouseID or belongs to any house whose path
            // plus its own ID contains '|HouseID|'. For example, house 12 with ancestorid '|0|5|'
            // forms '|0|5|12|', so a query for 5 includes customers of house 12, and a query for
            // 12 includes house 12 itself.
            string sql = "select ci.*,hi.OrderStr,hi.HouseName,case ci.CustomerKind when '1' then IsNull(ii.MobilePhone,'')+' '+IsNull(ii.WorkPhone,'')+' '+IsNull(ii.HomePhone,'')+' '+IsNull(ii.HurryPhone,'') when '2' then gi.LinkPhone else '' end as Phone from Wygl_Tenement_CustomerInfo ci left join Crm_HouseInfo hi  on hi.ID = ci.HouseID left join Wygl_Tenement_IndividualInfo ii on ci.ID = ii.CustomerID left join Wygl_Tenement_GroupInfo gi on ci.ID=gi.CustomerID where (HouseID = @HouseID or HouseID in (Select ID From Crm_HouseInfo y  Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|'+ convert(varchar,@HouseID)+'|%' ))";
            if (!includeRenter)
            {
                // Without renters, only CustomerType values starting with '00' or '10', or exactly
                // '1', are kept.
                sql = sql + " and (ci.CustomerType like '[0-1]0%' or ci.CustomerType='1')";
            }
            sql = sql + " order by hi.OrderStr";
            COSystemLib.Base.ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            // The DataTable returned by DecryptPhone is what the caller receives, and the rows are
            // ordered by the house's OrderStr.
            return DecryptPhone(dt);
        }

        /// <summary>
        /// 客户工号转换客户ID
        /// </summary>
        /// <param name="CustomerID">客户工号</param>
        /// <returns>ID</returns>
        public static string CustomerIDToID(string CustomerID)
        {
            DataTable dt=new DataTable();
            string sSql = @" select ID 
 from Wygl_Tenement_CustomerInfo 
 where CustomerID = @CustomerID";
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            try
            {
                COSystemLib.DataSource.Query(sSql, pList, dt);
                // Maps the customer code in the CustomerID column to the numeric ID column, as
                // text.
                return dt.Rows[0]["ID"].ToString();
            }
            catch (Exception)
            {
                // No matching row (Rows[0] throws) or any query error gives "-1".
                return "-1";
            }
        }

        public DataTable CustomerInfoSelect(string HouseId, string whereCondition, string orderByExpression)
        {
            COSystemLib.Base.ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.NVarChar, 8000, HouseId);
            pList.addParameter("@WhereCondition", SqlDbType.NVarChar, 4000, whereCondition);
            pList.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderByExpression);
            DataTable dt = new DataTable();
            // All three arguments go to Tenement_CustomerInfoSelect unchanged, and the ReturnCode
            // is not checked, so a failed call returns an empty table.
            ReturnCode ss = COSystemLib.DataSource.RunProc("Tenement_CustomerInfoSelect", pList, dt);
            return dt;
        }

        public DataTable Find(string mobilePhone)
        {
            string sql = @"select ci.*,ii.CustomerSurName,ii.CustomerFirstName,ii.Appellation,ii.IDType,ii.IDNumber,ii.Gender,ii.Birthday,ii.NativePlace,ii.CountryID,ii.ProvinceID,ii.CityID,ii.PostCode,ii.Address,ii.MailAddress,ii.IDAddress,ii.HttpAddress,ii.WorkPhone,ii.HomePhone,ii.MobilePhone,ii.Email,ii.Msn,ii.QQ,ii.LinkMan,ii.HurryPhone,ii.PhotofileID,ii.SignfileID,ii.AssociateType	Pas,ii.Fax,ii.Remark,ii.WorkUnit,ii.WorkPlace,ii.BankID,ii.BankCardNumber,ii.BirthPlace,ii.Nationality,ii.LivingCity,ii.WorkUnitPropertyID from Wygl_Tenement_CustomerInfo ci,Wygl_Tenement_IndividualInfo ii where ci.ID = ii.CustomerID and ii.MobilePhone=@MobilePhone";
            // The number is converted before it is bound, so the comparison with MobilePhone uses
            // the same form as the column.
            mobilePhone = GetRealPhoneNumber(mobilePhone);
            COSystemLib.Base.ParameterList pl = new ParameterList();
            // The declared parameter size is the converted length plus one.
            pl.addParameter("@MobilePhone", SqlDbType.NVarChar, mobilePhone.Length + 1, mobilePhone);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            // Result phones are passed to DecryptPhone only when the flag is set, so callers see
            // numbers in the same form as the input they passed.
            if (IsPhoneNumberEncrypt == true)
            {
                DecryptPhone(dt);
            }
            return dt;
        }

        public CustomerEntityX FindMostMatchCustomerX(string mobilePhone, string customerName)
        {
            CustomerEntityX customer = new CustomerEntityX();
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new ParameterList();
            // CustomerID 0 together with a phone and a name is the search form of
            // Tenement_Customer_FindMostMatchCustomer; FindCustomerX calls the same procedure with
            // a real ID and no phone or name.
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, 0);
            // The phone is encoded through EncryptPhoneForSales here, not through
            // GetRealPhoneNumber as in the other phone lookups.
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 56, EncryptPhoneForSales(mobilePhone));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 56, customerName);
            COSystemLib.DataSource.RunProc("Tenement_Customer_FindMostMatchCustomer", pl, dt);
            bool calcSimilarDegree = false;
            // Only the first returned row is converted, without a similarity score; an empty
            // result gives an entity with isExists false rather than null.
            return ConvertToCustomerEntityX(dt, calcSimilarDegree, null);
        }

        public List<CustomerEntityX> FindSimilarCustomerXList(string mobilePhone, string customerName)
        {
            // Only the phone goes to the procedure; customerName is used afterwards, when the
            // returned rows are scored in ConvertToCustomerEntityXList.
            mobilePhone = GetRealPhoneNumber(mobilePhone);
            CustomerEntityX customer = new CustomerEntityX();
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, 0);
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 56, mobilePhone);
            COSystemLib.DataSource.RunProc("Tenement_Customer_FindSimilarCustomer", pl, dt);
            // The true argument asks for a similarity score on every row.
            return ConvertToCustomerEntityXList(dt, customerName, true);
        }

        public CustomerEntityX FindCustomerX(long CustomerID)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new ParameterList();

            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // A CustomerID that is not found gives an entity with isExists false, as in
            // FindMostMatchCustomerX.
            COSystemLib.DataSource.RunProc("Tenement_Customer_FindMostMatchCustomer", pl, dt);
            bool calcSimilarDegree = false;
            return ConvertToCustomerEntityX(dt, calcSimilarDegree, null);
        }

        private List<CustomerEntityX> ConvertToCustomerEntityXList(DataTable dt, string customerName, bool calcSimilarDegree)
        {
            List<CustomerEntityX> list = new List<CustomerEntityX>();
            // An empty table gives an empty list, and DecryptPhone is not called for it.
            if (dt.Rows.Count > 0)
            {
                if (IsPhoneNumberEncrypt == true)
                {
                    DecryptPhone(dt);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row is converted by the DataRow overload, which receives customerName
                    // for the similarity score.
                    list.Add(ConvertToCustomerEntityX(dt.Rows[i], calcSimilarDegree, customerName));
                }
            }
            // The comparer subtracts obj1 from obj2, so the highest SimilarDegree comes first. For
            // example, scores 3, 7 and 5 end up as 7, 5, 3. List.Sort is not stable, so the order
            // of equal scores is not fixed.
            list.Sort(delegate(CustomerEntityX obj1, CustomerEntityX obj2) { return obj2.SimilarDegree - obj1.SimilarDegree; });
            return list;
        }


        private CustomerEntityX ConvertToCustomerEntityX(DataTable dt, bool calcSimilarDegree, string customerName)
        {
            CustomerEntityX customer = null;
            // Phones are passed to DecryptPhone for the whole table, but only the first row is
            // turned into the result.
            if (dt.Rows.Count > 0)
            {
                if (IsPhoneNumberEncrypt == true)
                {
                    DecryptPhone(dt);
                }
                customer = ConvertToCustomerEntityX(dt.Rows[0], calcSimilarDegree, customerName);
            }
            else
            {
                // A table with no rows still yields an object, with isExists false, so callers
                // test that field instead of checking for null.
                customer = new CustomerEntityX();
                customer.isExists = false;
            }
            return customer;
        }
    }
}
