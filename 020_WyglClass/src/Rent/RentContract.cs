/*
 * Reads, creates, changes and reports on rental and service contracts by building T-SQL text and
 * running it through DataSource, with contract lifecycle steps such as modify, stop, audit and
 * delete handed to stored procedures whose return codes are mapped to messages. Insert and Update
 * paths join many helper outputs into one batch: customer SQL sets @MaxID, the contract row is
 * written and its key held in @RentContractID, then house, free-date, profit, charge,
 * tenant-history and log rows follow before the commit and a Rent_ContractCharge call. Child
 * records arrive as strings where '№' separates records, '§' separates fields and '∝' separates a
 * field name from its value, and the Convert* helpers turn each record into an INSERT or UPDATE.
 * Query paths restrict rows to houses assigned to the session user and decrypt tenant phone
 * numbers after reading. Almost every method reads Session["UserID"], so calls need an HTTP
 * request with that session value set.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using COSystemLib.Base;
using System.Collections.Generic;

namespace WyglClass.Rent
{
    /// <summary>
    /// Holds no fields, so every call builds its own SQL and state lives only in the database and
    /// the web session.
    /// </summary>
    public class RentContract
    {
        public RentContract() {}
        /// <summary>
        /// Returns one row per visible contract with owner, tenant, contact, parameter-name and
        /// user-name columns; strWhere is appended raw after the built-in filters, so it must start
        /// with "and" and may use the aliases declared here (A, c, d, e, h, ...).
        /// </summary>
        public DataTable Query(string strWhere,string AncestorHouseID)
        {
            // An empty house ID becomes "0", which is the marker that skips the house-subtree
            // filter further down; the value is still bound to @AncestorID either way.
            AncestorHouseID = string.IsNullOrEmpty(AncestorHouseID) ? "0" : AncestorHouseID;
            StringBuilder strSql = new StringBuilder();
            // DISTINCT collapses the copies produced by joining one row per contract house (d) and
            // its charge standard and item; HasNext is 1 when NextContractID points at an existing
            // contract row z.
            strSql.AppendLine(" select distinct A.*,param.ParamValueName AS FormatTypeName,param2.ParamValueName AS BussinessFormatTypeName,param1.ParamValueName AS BrandName,c.CustomerKind,case when isnull(z.ID,0)>0 then 1 else 0 end HasNext,--K.*,K.ID as RentStandardID,,");
            // Status codes 1 to 4 map to not started, in progress, terminated and expired; any
            // other code, such as the 5 set by GoSubmit, yields NULL for the name.
            strSql.AppendLine("case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName,");
            // IsChecked 0 is pending, 1 passed and 2 not passed, matching the values AuditNoPass
            // and UnAuditNoPass write.
            strSql.AppendLine("case a.IsChecked when 0 then '待审核' when 1 then '通过' when 2 then '未通过' end as IsCheckedName, ");
            strSql.AppendLine("B.CustomerName as OwnerCustomerName,C.CustomerName as RentCustomerName,h.houseName as MainHouseName,");
            // Contact columns come from the individual table j when the tenant's CustomerKind is
            // '1' and from the group table j2 otherwise; both are left-joined, so whichever side
            // does not apply is just NULL.
            strSql.AppendLine("case when c.CustomerKind='1' then J.HomePhone else j2.LinkPhone end as RentHomePhone,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.MobilePhone else J2.LinkMobilePhone end as RentMobilePhone,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.MailAddress else J2.MailAddress end as RentMailAddress,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.LinkMan else J2.LinkMan end as RentLinkMan,");
            // For non-individual tenants the ID type comes back as 0 and the ID number as an empty
            // string instead of NULL.
            strSql.AppendLine("case when c.CustomerKind='1' then J.IDType else 0 end as rentIDType,");
            strSql.AppendLine("case when c.CustomerKind='1' then J.IDNumber else '' end as rentIDNumber,");
            // Individuals take the licence from the contract's own RentShopLicense, groups from
            // their group record.
            strSql.AppendLine("case when c.CustomerKind='1' then A.RentShopLicense else J2.Licence  end as Licence,   ");
            strSql.AppendLine("a.RentArea chargeArea, 0.0 as PreCycBalcnce ,0.0 as YearBalance,A.PlantRentBillNo,");
            strSql.AppendLine(" bussinessUser.UserName As BussinessUserName,billUser.UserName As BillUserName,approveUser.UserName As ApproveUserName,A.ContractNumber,A.ContractNewNumber,A.ContractType ");
            strSql.AppendLine(" from Wygl_Rent_RentContract A WITH(NOLOCK) ");
            strSql.AppendLine(" left join Wygl_Tenement_CustomerInfo B WITH(NOLOCK) on a.OwnerCustomerId=B.ID");
            strSql.AppendLine(" left join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) on a.RentCustomerId=c.ID");
            strSql.AppendLine(" left join CRM_HouseInfo h WITH(NOLOCK) on a.MainHouseID =h.ID   ");
            strSql.AppendLine(" left join Wygl_Rent_RentContractHouse d WITH(NOLOCK) on a.ID=d.contractID");
            strSql.AppendLine(" left join Wygl_Tenement_IndividualInfo j WITH(NOLOCK) on a.RentCustomerId =j.CustomerID");
            strSql.AppendLine(" left join Wygl_Tenement_GroupInfo j2 WITH(NOLOCK) on a.RentCustomerId =j2.CustomerID");
            strSql.AppendLine(" left join Wygl_Charge_ChargeStandard st WITH(NOLOCK) on d.ChargeID=st.ID");
            strSql.AppendLine(" left join Wygl_Charge_ChargeItem item WITH(NOLOCK) on st.ChargeItemID=item.ID");
            strSql.AppendLine(" left join Wygl_Rent_RentContract z WITH(NOLOCK) on a.NextContractID = z.ID");
            // Each parameter-value join also fixes a ParamTypeID, so the same ParamValueID
            // resolves to the name from the matching category only.
            strSql.AppendLine(" LEFT JOIN System_ParamValue param WITH(NOLOCK) ON a.FormatType = param.ParamValueID AND param.ParamTypeID = '30301013' ");
            strSql.AppendLine(" LEFT JOIN System_ParamValue param1 WITH(NOLOCK) ON a.Brand = param1.ParamValueID AND param1.ParamTypeID = '30301015' ");
            strSql.AppendLine(" LEFT JOIN System_ParamValue param2 WITH(NOLOCK) ON a.BussinessFormatType = param2.ParamValueID AND param2.ParamTypeID = '30301016' ");
            strSql.AppendLine(" LEFT JOIN System_Users bussinessUser WITH(NOLOCK) on a.BussinessUserID = bussinessUser.UserID " );
            strSql.AppendLine(" LEFT JOIN System_Users billUser WITH(NOLOCK) on a.BillUserID = billUser.UserID ");
            strSql.AppendLine(" LEFT JOIN System_Users approveUser WITH(NOLOCK) on a.ApproveUserID = approveUser.UserID ");
            // These inner joins act as the permission filter, and because e is inner-joined on
            // d.HouseID, a contract with no contract-house rows is dropped despite the left join
            // on d. The LIKE pattern is the operator house's path plus its own ID and '|', so for
            // an operator house with AncestorID '|1|' and HouseID 5 the pattern is '|1|5|%', which
            // matches a house whose path is '|1|5|12|' but not house 5 itself.
            strSql.AppendLine(" inner join CRM_HouseInfo e WITH(NOLOCK) on d.HouseID = e.ID \r\n");
            strSql.AppendLine(" inner join CRM_OperatorHouse f WITH(NOLOCK) on e.AncestorID like f.AncestorID+ convert(varchar(20),f.HouseID)+'|' +'%' \r\n");
            // '1=1' lets every later clause, including strWhere, start with "and"; f.OperatorCode
            // is compared with the session user bound as @UserID.
            strSql.AppendLine(" where 1=1  and f.OperatorCode = @UserID \r\n");
            // Only when the configured company ID is 206: the user sees contracts they operate in
            // status 1 or 5, or contracts in status 2 to 5 when one of their roles holds a right
            // on menu 303010001; AND binds tighter than OR, so these are two alternatives.
            if (SystemCompany.Company.CompanyID == 206)
            {
                strSql.AppendLine(" and (A.OperatorUserID=@UserID and A.ContractStatus IN (1,5) OR A.ContractStatus IN (2,3,4,5) AND exists(SELECT MenuRight FROM System_RoleRight WITH(NOLOCK) Where  MenuID IN ('303010001') AND RoleID IN(Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID=@UserID)))");
            }
            // A real house ID keeps only the contract-house rows whose house is that house or has
            // it between '|' marks in its path, so its whole subtree counts.
            if (AncestorHouseID != "0")
            {
                strSql.AppendLine(" and d.houseID in(");
                strSql.AppendLine(" (");
                strSql.AppendLine("     select ID from crm_houseinfo WITH(NOLOCK) ");
                strSql.AppendLine("     where AncestorID like '%|'+ @AncestorID +'|%'  or ID=@AncestorID ");
                strSql.AppendLine(" ))");
            }
            // The caller's filter lands after all built-in conditions and before ORDER BY;
            // ContractId here is the column Exist binds as text, not the numeric key ID.
            strSql.AppendLine(strWhere);
            strSql.AppendLine("order by A.ContractId desc");

            ParameterList pl = new ParameterList();
            // @AncestorID is bound even when it is "0" and unused; @UserID is declared BigInt
            // while the session value is passed as its string, and a missing Session["UserID"]
            // makes ToString throw before any SQL runs.
            pl.addParameter("@AncestorID", SqlDbType.VarChar, 32, AncestorHouseID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);
            // DecryptPhone changes the same DataTable in place and hands it back, so dt and the
            // returned table are one object.
            DataTable dtCustomer = DecryptPhone(dt);
            return dtCustomer;
        }
        /// <summary>
        /// 租赁合同解密手机
        /// </summary>
        /// <param name="dtCustomer"></param>
        /// <returns></returns>
        private DataTable DecryptPhone(DataTable dtCustomer)
        {
            // Reused for both phone columns of every row; it is always assigned just before it is
            // read, so no value carries over from a previous row.
            string defaultPhone = "";

            foreach (DataRow dr in dtCustomer.Rows)
            {
                #region 租户手机
                // Only non-empty values are sent to Decrypt, and if Decrypt returns null or empty
                // the column keeps its stored text; the table must have RentMobilePhone and
                // RentHomePhone columns or the indexer throws, which both query methods here
                // provide.
                if (!string.IsNullOrEmpty(dr["RentMobilePhone"].ToString()))
                {
                    defaultPhone = PublicFuction.Decrypt(dr["RentMobilePhone"].ToString());
                    if (!string.IsNullOrEmpty(defaultPhone))
                    {
                        dr["RentMobilePhone"] = defaultPhone;
                    }
                }
                #endregion


                #region 租户固定电话
                // Same rule for the home phone: empty values are skipped and an empty decryption
                // result leaves the stored value unchanged.
                if (!string.IsNullOrEmpty(dr["RentHomePhone"].ToString()))
                {
                    defaultPhone = PublicFuction.Decrypt(dr["RentHomePhone"].ToString());
                    if (!string.IsNullOrEmpty(defaultPhone))
                    {
                        dr["RentHomePhone"] = defaultPhone;
                    }
                }
                #endregion
            }

            return dtCustomer;
        }
        /// <summary>
        /// Report variant of Query without DISTINCT: one row per contract house (more if a house
        /// has several CRM_roomInfo rows), with per-house price, dates, cycle and charge standard,
        /// and the contract-wide paid, discount and remaining sums repeated on each of that
        /// contract's rows.
        /// </summary>
        public DataTable QueryForReport(string strWhere, string AncestorHouseID)
        {
            // Same "0" marker as Query for skipping the house-subtree filter.
            AncestorHouseID = string.IsNullOrEmpty(AncestorHouseID) ? "0" : AncestorHouseID;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select  A.*,");
            strSql.AppendLine("  case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName,");
            strSql.AppendLine("  B.CustomerName as OwnerCustomerName,C.CustomerName as RentCustomerName,J.IDType as rentIDType,J.IDNumber as rentIDNumber,a.RentArea ContRentArea,");
            strSql.AppendLine("  case when  c.CustomerKind='1' then J.HomePhone else j2.LinkPhone end as RentHomePhone,");
            strSql.AppendLine("  case when\tc.CustomerKind='1' then J.MobilePhone else J2.LinkMobilePhone  end as RentMobilePhone,");
            strSql.AppendLine("  case when  c.CustomerKind='1' then J.MailAddress else J2.MailAddress end as RentMailAddress,");
            // Days from now until the contract end date; for example an end date ten days ahead
            // gives 10, and an expired contract gives a negative number.
            strSql.AppendLine("  datediff(day,getDate(),A.endDate) as RemainDays,");
            strSql.AppendLine("  g.chargeArea,e.houseName ,d.ID RentContractHouseID, d.Price,d.RentBalance HouseRentBalance,d.BeginDate HouseBeginDate,d.EndDate HouseEndDate,d.PaidCycBalanceType as HousePaidCycBalanceType ,d.PreCycBalcnce as HousePreCycBalcnce,d.PaidCyc as HousePaidCyc, ");
            // PaidCycType 1 to 4 maps to monthly, quarterly, yearly and half-yearly; the next two
            // CASEs map CalcUnit 1 to 3 to day, month, year and CalcType 1 or 2 to square metres
            // or per unit, with other codes giving NULL.
            strSql.AppendLine("  case d.PaidCycType when 1 then '月付' when 2 then '季付' when 3 then '年付' when 4 then '半年付' end as HousePaidCycTypeName,");
            strSql.AppendLine("  case d.CalcUnit when 1 then '日' when 2 then '月' when 3 then '年' End as HouseCalcUnit,   ");
            strSql.AppendLine("  case d.CalcType when 1 then '㎡' when 2 then '个' End as HouseCalcType,st.ChargeName as HouseChargeName,");
            // Remaining = TotalBalanceBeforeDiscount minus paid minus discount, each missing sum
            // counted as 0; for example 12000 before discount, 5000 paid and 1000 discount leaves
            // 6000.
            strSql.AppendLine("  isnull(i.paidChargeSum,0) as paidChargeSum,isnull(i.discountChargeSum,0) discountChargeSum, a.TotalBalanceBeforeDiscount-isnull(i.paidChargeSum,0)-isnull(i.discountChargeSum,0) as leftChargeSum");
            strSql.AppendLine("  ");
            strSql.AppendLine("from Wygl_Rent_RentContract  A");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo B on a.OwnerCustomerId=B.ID");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c on a.RentCustomerId=c.ID");
            strSql.AppendLine("     left join Wygl_Rent_RentContractHouse d on a.ID=d.contractID");
            strSql.AppendLine("     left join Wygl_Tenement_IndividualInfo  j on a.RentCustomerId =j.CustomerID");
            strSql.AppendLine("     left join Wygl_Tenement_GroupInfo  j2 on a.RentCustomerId =j2.CustomerID");
            strSql.AppendLine("     inner join CRM_HouseInfo e on d.HouseID = e.ID \r\n");
            // Same operator-house permission filter as Query, so only houses under the session
            // user's assigned houses appear.
            strSql.AppendLine("     inner  join CRM_OperatorHouse f on e.AncestorID like f.AncestorID+ convert(varchar(20),f.HouseID)+'|' +'%' \r\n");
            strSql.AppendLine("     left join CRM_roomInfo g on d.houseID=g.houseID");
            // Charge details are summed per contract before joining, so the contract row is not
            // multiplied by its charge-detail rows.
            strSql.AppendLine("     left join ( select ContractId, sum(ActualChargeSum) as ActualChargeSum ,sum(paidChargeSum) as PaidChargeSum,sum(Discount) as DiscountChargeSum ");
            strSql.AppendLine("                 from Wygl_Charge_CustomerChargeDetail  group by ContractId ");
            strSql.AppendLine("               )  i on A.id=i.ContractID ");
            strSql.AppendLine("     left join Wygl_Charge_ChargeStandard st on st.ID=d.ChargeID");
            strSql.AppendLine(" where 1=1  and f.OperatorCode = @UserID \r\n");
            // Unlike Query, the subtree filter picks whole contracts: any contract with at least
            // one house in the subtree is kept with all of its houses that pass the permission
            // filter, not only the matching ones.
            if (AncestorHouseID != "0")
            {
                strSql.AppendLine(" and A.ID in(");
                strSql.AppendLine(" (");
                strSql.AppendLine("     select m.ContractID from Wygl_Rent_RentContractHouse  m ");
                strSql.AppendLine("         \tinner join  crm_houseinfo n on n.ID= m.houseID ");
                strSql.AppendLine("     where  n.AncestorID like '%|'+ @AncestorID +'|%'  or n.ID=@AncestorID  ");
                strSql.AppendLine(" )           )");
            }
            strSql.AppendLine(strWhere);
            // Rows are grouped visually by house through OrderStr, then newest contract number
            // first within each house.
            strSql.AppendLine("order by e.OrderStr, A.ContractId desc");

            ParameterList pl = new ParameterList();
            pl.addParameter("@AncestorID", SqlDbType.VarChar, 32, AncestorHouseID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);

            DataTable dtCustomer = DecryptPhone(dt);
            return dtCustomer;
        }

        public DataTable Query(string strWhere)
        {
            // Passing "" means no house-subtree filter, because the two-argument Query turns it
            // into "0".
            return Query(strWhere, "");
        }
        /// <summary>
        /// Totals contracts per status, optionally per precinct as well: count, summed charge area,
        /// charged, paid and outstanding sums, and deposits. No operator-house filter is applied
        /// here, unlike the query methods.
        /// </summary>
        public DataTable Summary(string strWhere,bool groupByPrecinct)
        {
            StringBuilder strSql=new StringBuilder(); 
            // Grouping by precinct adds its ID and name; otherwise every row is labelled precinct
            // 0 "all precincts" but is still split by status.
            if(groupByPrecinct)
            {
                strSql.AppendLine("select a.PrecinctID,b.HouseName,");
            }
            else
            {
                strSql.AppendLine("select  0 as PrecinctID,'所有小区' as  HouseName,");
            }
            // Outstanding = summed ActualChargeSum minus summed paid; for example contracts
            // charged 1000 and 2000 and paid 500 and 2000, plus one with no charge rows, give 3000
            // - 2500 = 500.
            strSql.AppendLine("Count(a.ID) as ContractCount,isnull(sum(j.chargeArea),0) as chargeArea, ");
            strSql.AppendLine("      isnull(sum(I.ActualChargeSum),0) as ActualChargeSum ,isnull(sum(I.paidChargeSum),0) as paidChargeSum,");
            strSql.AppendLine("      isnull(sum(I.ActualChargeSum),0)-isnull(sum(I.paidChargeSum),0) as leftChargeSum,ContractStatus,");
            strSql.AppendLine("      case a.ContractStatus when 1 then '未启用' when 2 then '执行中' when 3 then '终止' when 4 then '到期' end as  ContractStatusName");
            strSql.AppendLine("      ,sum(isnull(a.DepositBalance,0)) DepositBalance   ");
            strSql.AppendLine("from ");
            // strWhere is spliced inside the derived table over Wygl_Rent_RentContract aliased a,
            // so it filters base rows before the joins and may use any column of that table,
            // starting with "and".
            strSql.AppendLine("     (select ID,PrecinctID,ContractStatus,DepositBalance from \tWygl_Rent_RentContract a where 1=1\t"+strWhere+") a");
            strSql.AppendLine("     left join Crm_houseInfo b on a.PrecinctID = b.ID");
            // Charges are pre-summed per contract so each contract contributes once to the status
            // totals.
            strSql.AppendLine("     left join ( select ContractId, sum(ActualChargeSum) as ActualChargeSum ,sum(paidChargeSum) as PaidChargeSum ");
            strSql.AppendLine("                 from Wygl_Charge_CustomerChargeDetail  group by ContractId ");
            strSql.AppendLine("               )  i on A.id=i.ContractID ");
            strSql.AppendLine("");
            // Charge area per contract is the sum of the room charge areas of its contract houses,
            // joined through HouseID.
            strSql.AppendLine("     left join ( select ContractId ,Sum(ChargeArea) as ChargeArea from  Wygl_Rent_RentContractHouse m,Crm_RoomInfo n ");
            strSql.AppendLine("                 where M.HouseID=n.HouseID group by ContractId  ");
            strSql.AppendLine("               ) j on A.id=j.ContractID   ");
            // The GROUP BY must list exactly the non-aggregated columns chosen in the matching
            // SELECT branch above, plus ContractStatus.
            if (groupByPrecinct)
            {
                strSql.AppendLine("group by a.PrecinctID,b.HouseName,a.ContractStatus");
            }
            else
            {
                strSql.AppendLine("group by a.ContractStatus");
            }
            strSql.AppendLine("having 1=1 ");
            strSql.AppendLine("");

            DataTable dt = new DataTable();
            // Runs with no parameters; all values are already inside the SQL text.
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Inserts only the contract row described by ht; GetInsertSql adds OperatorUserID and
        /// ContractStatus to ht itself, so ht must not already hold those keys and cannot be passed
        /// to it twice.
        /// </summary>
        public ReturnCode Insert(Hashtable ht)
        {
            string sql = GetInsertSql(ht);
            ReturnCode returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }

        /// <summary>
        /// 新增租赁（服务）合同
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strRentContractHouse"></param>
        /// <param name="strRentCharge"></param>
        /// <param name="strRentCustomer"></param>
        /// <param name="strHouseIds"></param>
        /// <param name="disDate"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit, List<string> disDate = null)
        {
            // Seven or more '§' fields mean the form carries tenant details; GetRentCustomerSql
            // then emits SQL that sets @MaxID, and the contract's RentCustomerID is set to the
            // token "@MaxID" so the insert can point at that variable. Field layout used there: 0
            // customer ID, 1 name, 2 ID type or "-99" for an enterprise, 3 ID number, 4 home or
            // link phone, 5 mobile, 6 address or mail, 7 link man, 8 licence.
            string[] rentCustomerArray = strRentCustomer.Split('§');
            if (rentCustomerArray.Length >= 7)
            {
                // Remove before Add because Hashtable.Add throws when the key already exists.
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }

            StringBuilder strSql = new StringBuilder();
            // Declared at the top of the batch so the Rent_ContractCharge call after the commit
            // can still pass it; it stays 0 when no charge standard is found.
            strSql.AppendLine(" DECLARE @IsNaturalMonthCalc INT = 0 ");
            // Everything up to "Commit Transaction" goes to the server as one batch and runs in
            // one transaction.
            strSql.AppendLine("Begin Transaction");
            // Customer SQL comes first so that @MaxID exists before the contract insert refers to
            // it.
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            // GetInsertSql quotes every value, which would store the text '@MaxID'; stripping the
            // quotes makes the column take the variable's value instead.
            strSql.AppendLine(GetInsertSql(ht).Replace("'@MaxID'","@MaxID"));
            strSql.AppendLine("Declare @RentContractID bigint ");
            // SCOPE_IDENTITY must be read right after the contract insert: the customer insert
            // above and the house inserts below also create identities in this scope and would
            // give the wrong key.
            strSql.AppendLine("Set @RentContractID=SCOPE_IDENTITY()  ");
            strSql.AppendLine("");
            // A SELECT that finds no row leaves @IsNaturalMonthCalc at 0, so contracts without a
            // matching charge standard keep the default calculation flag.
            strSql.AppendLine(" SELECT @IsNaturalMonthCalc = IsNaturalMonthCalc FROM dbo.Wygl_Charge_ChargeStandard WITH(NOLOCK) WHERE ID = (SELECT RentChargeID FROM Wygl_Rent_RentContract WITH(NOLOCK) WHERE ID = @RentContractID); ");
            // Clears and rewrites the free-rent date rows for the new contract; a null list writes
            // only the DELETE.
            strSql.AppendLine(GetInsertDisDateSql("@RentContractID", disDate));
            // Each house record gets ContractID and CreateUserID appended; records starting with
            // "ID∝" become updates and the rest inserts. The inserted value is quoted as
            // '@RentContractID', which the Replace before Execute turns back into the variable.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝@RentContractID" + "§CreateUserID∝" + HttpContext.Current.Session["UserID"].ToString()));
            //分割利润
            strSql.AppendLine(GetProfitSql(strProfit));
            // Logs after the houses exist, so the log SELECT finds one row per new contract house.
            strSql.AppendLine(GetRentContractHouseLog("新增", "@RentContractID"));
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentCharge, "Wygl_Rent_RentContractCharge", "ContractID∝@RentContractID"));
            // Writes tenant-history rows and marks each listed room as rented in RoomStatus; it
            // refers to @RentContractID and, for new tenants, @MaxID, both declared earlier in
            // this batch.
            strSql.AppendLine(GetRentMasterSql(ht, strHouseIds));
            // Adds listed houses that the form records did not include, moves rooms still at
            // RentStatus 0 to 3, and removes houses that are no longer in the list.
            strSql.AppendLine(GetOtherInsertSql(strHouseIds, "@RentContractID", ht, HttpContext.Current.Session["UserID"].ToString()));
            // Records the new contract in status 1 with subject code Add (1) through the
            // status-change procedure.
            strSql.AppendLine("exec [Rent_ContractStatusChange] @ContractID=@RentContractID,@NewContractStatus=1,@SubjectCode=" + (int)SubjectCode.Add + ",@userID=" + HttpContext.Current.Session["UserID"].ToString());
            // ht must contain PreContractID; "0" means no renewal, otherwise the old contract's
            // NextContractID is pointed at this one. The same key was already written as a column
            // of the new row by GetInsertSql.
            if (ht["PreContractID"].ToString() != "0" ) //如果有续签，将原合同后续合同ID更新为当前合同
            {
                strSql.AppendLine("Update Wygl_Rent_RentContract set NextContractID=@RentContractID where ID=" + ht["PreContractID"].ToString());
            }
            strSql.AppendLine("Commit Transaction");
            // System parameter 30301014 is read for each call and passed as @IsMulDisDate after
            // CNullToInt converts it.
            int needDiscount = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(30301014L, 1));
            // Runs after the commit, so the charge procedure's work is not part of the contract
            // transaction.
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID="
                + HttpContext.Current.Session["UserID"].ToString()+ ",@IsMulDisDate=" + needDiscount + ",@IsNewCalcFunc = @IsNaturalMonthCalc");
            //产生一次性费用
            Charge.ChargeCustomer chargeCustomer = new Charge.ChargeCustomer();
            // Picks each digit run that starts the string or follows a comma; for "12,0,-1,35" the
            // matches are 12, 0 and 35, since the 1 in "-1" follows '-' and a space before a
            // number also prevents a match.
            Regex r = new Regex(@"(?<=(,|^))\d+(?=,*)", RegexOptions.IgnoreCase);  //正则表达式2
            MatchCollection mc = r.Matches(strHouseIds);
            foreach (Match ma in mc)
            {
                // Skipped values are not passed to the charge-setting calls below.
                if (ma.Value == "0" || ma.Value == "-1")//为0或-1，跳过
                    continue;
                // These calls go through ChargeCustomer before the batch is sent, using field 0 of
                // the tenant string as the customer, so they take effect independently of the
                // later Execute.
                chargeCustomer.delAllSet("", PublicFuction.CNullToInt(ma.Value));
                chargeCustomer.AddAllCharge(strRentCustomer.Split('§')[0], "1", "", PublicFuction.CNullToInt(ma.Value));
            }
            // Unquotes every '@RentContractID' produced by the quoting helpers so that each
            // reference reads the variable.
            ReturnCode returnCode = DataSource.Execute(strSql.ToString().Replace("'@RentContractID'","@RentContractID"), null);
            return returnCode;
        }

        public ReturnCode InsertService(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit, List<string> disDate = null)
        {
            string[] rentCustomerArray = strRentCustomer.Split('§');
            // Same tenant-field rule as Insert: seven or more fields switch RentCustomerID to the
            // @MaxID variable set by GetRentCustomerSql.
            if (rentCustomerArray.Length >= 7)
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Begin Transaction");
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            strSql.AppendLine(GetInsertSql(ht).Replace("'@MaxID'", "@MaxID"));
            strSql.AppendLine("Declare @RentContractID bigint ");
            // Read straight after the contract insert, before the house inserts below change the
            // last identity in scope.
            strSql.AppendLine("Set @RentContractID=SCOPE_IDENTITY()  ");
            strSql.AppendLine("");
            // House records get ContractID and CreateUserID appended, with '@RentContractID'
            // unquoted by the Replace before Execute.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝@RentContractID" + "§CreateUserID∝" + HttpContext.Current.Session["UserID"].ToString()));
            // Covers houses in strHouseIds that the form records left out, using rentChargeID,
            // BeginDate and EndDate from ht; CheckIdList throws ArgumentException before anything
            // runs if the list is not comma-separated integers.
            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate) ----新增在页面没有增加的");
            strSql.AppendLine("     select @RentContractID," + "Id," + ht["rentChargeID"].ToString() + ",'" + ht["BeginDate"].ToString() + "'," );
            strSql.AppendLine("'" + ht["EndDate"].ToString() + "'" );
            strSql.AppendLine("     from crm_houseInfo where id in (" + CheckIdList(strHouseIds) + ") ");
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=@RentContractID )");
            strSql.AppendLine("");
            // Free dates are written after the houses here; the rows depend only on the contract
            // ID.
            strSql.AppendLine(GetInsertDisDateSql("@RentContractID", disDate));
            //分割利润
            strSql.AppendLine(GetProfitSql(strProfit));
            strSql.AppendLine(GetRentContractHouseLog("新增", "@RentContractID"));
             // Same renewal link as Insert: a non-"0" PreContractID gets its NextContractID set to
             // the new contract.
             if (ht["PreContractID"].ToString() != "0" ) //如果有续签，将原合同后续合同ID更新为当前合同
            {
                strSql.AppendLine("Update Wygl_Rent_RentContract set NextContractID=@RentContractID where ID=" + ht["PreContractID"].ToString());
            }
            strSql.AppendLine("Commit Transaction");
            int needDiscount = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(30301014L, 1));
            // The charge procedure runs after the commit, outside the transaction.
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID=" 
                + HttpContext.Current.Session["UserID"].ToString() + ",@IsMulDisDate=" + needDiscount);
            ReturnCode returnCode = DataSource.Execute(strSql.ToString().Replace("'@RentContractID'", "@RentContractID"), null);
            return returnCode;
        }

        /// <summary>
        /// 编辑租赁（服务）
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strRentContractHouse"></param>
        /// <param name="strRentCharge"></param>
        /// <param name="strRentCustomer"></param>
        /// <param name="strHouseIds"></param>
        /// <param name="disDate"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, string strRentContractHouse,string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit, List<string> disDate = null)
        {
            // Same tenant-field rule as Insert; here the "=@MaxID" form is unquoted because the
            // UPDATE writes [RentCustomerID]='@MaxID'.
            string[] rentCustomerArray = strRentCustomer.Split('§');
            if (rentCustomerArray.Length >= 7)
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }

            string contractId = "0";
            // GetUpdateSql takes the contract key from ht's "ID" entry (any case), returns it
            // through contractId and adds OperatorUserID to ht, so ht must not already contain
            // that key.
            string sql = GetUpdateSql(ht, out contractId);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" DECLARE @IsNaturalMonthCalc INT = 0 ");
            strSql.AppendLine("Begin Transaction ");
            strSql.AppendLine("Declare @RentContractID bigint --合同号");
            // The key is written into the batch as text, so the helpers below can use either
            // @RentContractID or the literal ID.
            strSql.AppendLine("Set @RentContractID=" + contractId);
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            strSql.AppendLine(sql.Replace("='@MaxID'","=@MaxID"));
            // Snapshots the contract-house IDs that exist before the form records are applied, so
            // the later "新增" log covers only rows inserted by this call.
            strSql.AppendLine("declare @tempUpdateHouseID table (ID bigint) --表变量，记录已有的租金");
            strSql.AppendLine("insert into @tempUpdateHouseID (ID) " + "\tselect id from Wygl_Rent_RentContractHouse where ContractID=" + contractId);
            // Logs the existing house rows with their amounts before the form changes them.
            strSql.AppendLine(GetRentContractHouseLog("更新", contractId));
            // UpdateTime∝GetDate() would be stored as the text 'GetDate()', so the Replace turns
            // it into a function call; ConvertToOneUpdateSql skips any CreateUserID or CreateTime
            // fields, so creation data is kept.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + contractId + "§UpdateTime∝GetDate()" + "§UpdateUserID∝" + HttpContext.Current.Session["UserID"].ToString()).Replace("'GetDate()'","GetDate()"));
            // GetRentContractHouseLog ends with its WHERE clause, so the extra "and ID not in"
            // condition appended here narrows it to new rows.
            strSql.AppendLine(GetRentContractHouseLog("新增", contractId) + " and ID not in (select Id from @tempUpdateHouseID)");
            strSql.AppendLine(GetInsertDisDateSql("@RentContractID", disDate));
            //分割利润
            strSql.AppendLine(GetProfitSql(strProfit));
            // Charge records are keyed to the literal contract ID; "ID∝" records update existing
            // charges and the rest are inserted.
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentCharge, "Wygl_Rent_RentContractCharge", "ContractID∝" + contractId));
            // Adds houses missing from the form, sets rooms still at status 0 to 3, and removes
            // houses no longer listed along with their tenant history.
            strSql.AppendLine(GetOtherInsertSql(strHouseIds, "@RentContractID", ht, HttpContext.Current.Session["UserID"].ToString()));
            // Moves rooms named in the house records from status 0 to 3 and writes a room-status
            // history row for each distinct house.
            strSql.AppendLine(GetHouseStatusUpdateSql(strRentContractHouse));
            strSql.AppendLine(GetRentMasterSql(ht, strHouseIds));
            // Reads the calculation flag after the contract row has been updated, so a changed
            // RentChargeID is taken into account.
            strSql.AppendLine(" SELECT @IsNaturalMonthCalc = IsNaturalMonthCalc FROM dbo.Wygl_Charge_ChargeStandard WITH(NOLOCK) WHERE ID = (SELECT RentChargeID FROM Wygl_Rent_RentContract WITH(NOLOCK) WHERE ID = " + contractId + "); ");
            strSql.AppendLine("Commit Transaction");
            int needDiscount = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(30301014L, 1));
            // Runs after the commit with the flag captured inside the transaction.
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID="
                + HttpContext.Current.Session["UserID"].ToString() + ",@IsMulDisDate=" + needDiscount + ",@IsNewCalcFunc = @IsNaturalMonthCalc");
            //产生一次性费用
            Charge.ChargeCustomer chargeCustomer = new Charge.ChargeCustomer();
            // Same digit-run extraction as Insert; for "12,0,35" the houses 12 and 35 get their
            // charge settings redone, and 0 is skipped.
            Regex r = new Regex(@"(?<=(,|^))\d+(?=,*)", RegexOptions.IgnoreCase);  //正则表达式2
            MatchCollection mc = r.Matches(strHouseIds);
            foreach (Match ma in mc)
            {
                if (ma.Value == "0"||ma.Value=="-1")//为0或-1，跳过
                    continue;
                chargeCustomer.delAllSet("", PublicFuction.CNullToInt(ma.Value));
                chargeCustomer.AddAllCharge(strRentCustomer.Split('§')[0], "1","", PublicFuction.CNullToInt(ma.Value));
            }
            // No unquoting pass is applied: the helpers here receive the numeric contract ID or
            // the unquoted @RentContractID.
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }
        /// <summary>
        /// 编辑租赁（服务）
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strRentContractHouse"></param>
        /// <param name="strRentCharge"></param>
        /// <param name="strRentCustomer"></param>
        /// <param name="strHouseIds"></param>
        /// <param name="disDate"></param>
        /// <returns></returns>
        public ReturnCode UpdateService(Hashtable ht, string strRentContractHouse, string strRentCharge, string strRentCustomer, string strHouseIds, string strProfit, List<string> disDate = null)
        {
            // Service variant of Update: besides rewriting the contract, houses and free dates, it
            // inserts houses missing from the form and deletes houses that are not in strHouseIds,
            // but writes no charge rows, tenant history or room statuses.
            string[] rentCustomerArray = strRentCustomer.Split('§');
            if (rentCustomerArray.Length >= 7)
            {
                ht.Remove("RentCustomerID");
                ht.Add("RentCustomerID", "@MaxID");
            }

            string contractId = "0";
            // As in Update, the key comes from ht["ID"] and OperatorUserID is added to ht.
            string sql = GetUpdateSql(ht, out contractId);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Begin Transaction ");
            strSql.AppendLine("Declare @RentContractID bigint --合同号");
            strSql.AppendLine("Set @RentContractID=" + contractId);
            strSql.AppendLine(GetRentCustomerSql(strRentCustomer));
            strSql.AppendLine(sql.Replace("='@MaxID'", "=@MaxID"));
            // Existing house IDs are captured first so the "新增" log below reports only newly
            // inserted rows.
            strSql.AppendLine("declare @tempUpdateHouseID table (ID bigint) --表变量，记录已有的租金");
            strSql.AppendLine("insert into @tempUpdateHouseID (ID) " + "\tselect id from Wygl_Rent_RentContractHouse where ContractID=" + contractId);
            strSql.AppendLine(GetRentContractHouseLog("更新", contractId));
            strSql.AppendLine(ConvertToAllInsertUpdateSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + contractId + "§UpdateTime∝GetDate()" + "§UpdateUserID∝" + HttpContext.Current.Session["UserID"].ToString()).Replace("'GetDate()'", "GetDate()"));
            strSql.AppendLine(GetRentContractHouseLog("新增", contractId) + " and ID not in (select Id from @tempUpdateHouseID)");
            strSql.AppendLine(GetInsertDisDateSql("@RentContractID", disDate));
            // Inserts listed houses that still have no row for this contract, using the
            // contract-wide charge and dates from ht.
            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate) ----新增在页面没有增加的");
            strSql.AppendLine("     select @RentContractID," + "Id," + ht["rentChargeID"].ToString() + ",'" + ht["BeginDate"].ToString() + "'," );
            strSql.AppendLine("'" + ht["EndDate"].ToString() + "'" );
            strSql.AppendLine("     from crm_houseInfo where id in (" + CheckIdList(strHouseIds) + ") ");
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=@RentContractID )");
            strSql.AppendLine("");
            // Runs after the inserts and the log, removing contract-house rows for houses that
            // were dropped from the list.
            strSql.AppendLine("delete from Wygl_Rent_RentContractHouse where contractID=@RentContractID  and houseID not in (" + CheckIdList(strHouseIds) + ") ---删除房产");
            //分割利润
            strSql.AppendLine(GetProfitSql(strProfit));
            strSql.AppendLine("Commit Transaction");
            int needDiscount = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(30301014L, 1));
            strSql.AppendLine(" exec Rent_ContractCharge @ContractID=@RentContractID ,@userID="
                                + HttpContext.Current.Session["UserID"].ToString()+ ",@IsMulDisDate=" + needDiscount);
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        public ReturnCode Modify(string ID, string rentArea, string serviceArea, string EndDate, string ModifyDate, string EffectDateRent, string EffectDateService, string ModifyReason
            , string chargeDetailSummary, string chargeDetialAll, string rentCustomer,string houseIds,string strRentContractHouse,long fileID,int mtype)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@RentArea", SqlDbType.VarChar, 500, rentArea);
            pl.addParameter("@ServiceArea", SqlDbType.VarChar, 500, serviceArea);
            pl.addParameter("@ContractEndDate", SqlDbType.DateTime, 8, EndDate);
            pl.addParameter("@ModifyDate", SqlDbType.DateTime, 8, ModifyDate);
            pl.addParameter("@EffectDateRent", SqlDbType.DateTime, 8, EffectDateRent);
            pl.addParameter("@EffectDateService", SqlDbType.DateTime, 8, EffectDateService);
            pl.addParameter("@ModifyReason", SqlDbType.VarChar, 255, ModifyReason);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            pl.addParameter("@ChargeDetailSummary", SqlDbType.VarChar, 8000, chargeDetailSummary);
            pl.addParameter("@ChargeDatialAll", SqlDbType.NVarChar, -1, chargeDetialAll);
            // Tenant phones are encrypted before the string reaches the procedure, unless the
            // tenant is an enterprise.
            pl.addParameter("@rentCustomer", SqlDbType.VarChar, 8000, EecryptPhone(rentCustomer));
            pl.addParameter("@HouseIds", SqlDbType.VarChar, 500, houseIds);
            pl.addParameter("@fileID", SqlDbType.BigInt, 8, fileID);
            pl.addParameter("@ModifyType", SqlDbType.Int, 8, mtype);
            // Appended after each new house insert so that @keyId holds the identity of the row
            // just inserted.
            string str = @"select @keyId=  SCOPE_IDENTITY()  ";


            // Only records that do not start with "ID∝" become inserts here, each keyed to this
            // contract and followed by the @keyId assignment.
            string sqlInsertHouse = ConvertToAllInsertSql(strRentContractHouse, "Wygl_Rent_RentContractHouse", "ContractID∝" + ID, str);
            // The variable is declared in front of the generated inserts because the SQL is handed
            // to the procedure as text, for example "declare @keyId bigint insert into ... select
            // @keyId= SCOPE_IDENTITY()".
            sqlInsertHouse = @"declare @keyId bigint  " + sqlInsertHouse;
            pl.addParameter("@InsertHouseSql", SqlDbType.VarChar, 8000, sqlInsertHouse);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractModify", pl);

            // -401: total receivable after the split is below the amount already received; -402:
            // the new unit price is below the old one.
            switch (returnCode.Code)
            {
                case -401:
                    returnCode.Summary = "分割后总应收金额不能小于原已收金额";
                    break;
                case -402:
                    returnCode.Summary = "新单价不能小于原单价";
                    break;
            }
            // Any code at or below -9010 replaces the summary with the procedure's @ErrMsg output.
            if (returnCode.Code <= -9010)
                returnCode.Summary = pl.getParameter(0).Value.ToString();
            return returnCode;
        }

        //租赁合同加密手机
        private string EecryptPhone(string rentCustomer)
        {
            // Field 2 "-99" marks an enterprise tenant, which is returned unchanged; otherwise
            // fields 4 and 5 (the phones) are encrypted when non-empty. At least six fields are
            // required, or the index lookups throw.
            string[] strCustomer = rentCustomer.Split('§');

            //企业客户先不做加密
            if (strCustomer[2] == "-99")
            {
                return rentCustomer;
            }

            if (!string.IsNullOrEmpty(strCustomer[4]))
            {
                strCustomer[4] = PublicFuction.Encrypt(strCustomer[4]);
            }

            if (!string.IsNullOrEmpty(strCustomer[5]))
            {
                strCustomer[5] = PublicFuction.Encrypt(strCustomer[5]);
            }

            string realRentCustomer = "";
            int k = 0;

            // Rejoins the fields with '§' in their original order; for example "7§X§1§N§p1§p2"
            // comes back with only p1 and p2 replaced by their encrypted forms.
            foreach (string cus in strCustomer)
            {
                if (k == 0)
                {
                    realRentCustomer = cus;
                    k++;
                }
                else
                {
                    realRentCustomer += "§" + cus;
                }
            }

            return realRentCustomer;
        }


        public ReturnCode UnModify(string ID, string ContractChangeDetailID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@ContractChangeDetailID", SqlDbType.BigInt, 8, ContractChangeDetailID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
             
            ReturnCode returnCode=DataSource.RunProc("Rent_ContractUnModify",pl);
            // -9020: a house removed by the change is now rented under another contract; -9010:
            // such a house is rented or not rentable.
            switch (returnCode.Code)
            {
                case -9020:
                    returnCode.Summary = "变更时被删除的房产，在其它租赁合同被出租，不能撤消变更！";
                    break;
                case -9010:
                    returnCode.Summary = "变更时被删除的房产，已出租或不可租，不能撤消变更！";
                    break;
            }
            // Both codes above are also at or below -9010, so their summaries end up replaced by
            // @ErrMsg.
            if (returnCode.Code <= -9010)
                returnCode.Summary = pl.getParameter(0).Value.ToString();
            return returnCode;
        }
        /// <summary>
        /// Passes a comma-separated list of contract keys to Rent_ContractDelete; -9010 means only
        /// contracts in the not-started status may be deleted.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractIds", SqlDbType.VarChar, 800, ids);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractDelete", pl);
            if (returnCode.Code == -9010)
            {
                returnCode.Summary = "只有合同状态为未启用，才可以删除";
            }
            return returnCode;
        }
        /// <summary>
        /// True when another contract (a different key) already uses this contract number; pass 0
        /// as ID for a new contract so that every row is compared.
        /// </summary>
        public bool Exist(string contractID, long ID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)");
            strSql.AppendLine("from Wygl_Rent_RentContract  ");
            strSql.AppendLine("where contractID=@ContractID and ID <> " + ID);

            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.VarChar, 8000, contractID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);
            return int.Parse(dt.Rows[0][0].ToString()) > 0;
        }
        /// <summary>
        /// True when a contract with this key exists; the numeric ID is written straight into the
        /// SQL.
        /// </summary>
        public bool Exist(long ID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select 1");
            strSql.AppendLine("from Wygl_Rent_RentContract  ");
            strSql.AppendLine("where ID = " + ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt.Rows.Count > 0 && int.Parse(dt.Rows[0][0].ToString()) > 0;
        }
        /// <summary>
        /// True when NextContractID does not point at an existing contract, meaning not yet
        /// renewed; a key that does not exist also gives true.
        /// </summary>
        public bool CanContinue(long ID)
        { //该合同未续签
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)" + "from Wygl_Rent_RentContract ");
            strSql.AppendLine("where ID in( select NextContractID from Wygl_Rent_RentContract where ID=" + ID + ")  ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return (int.Parse(dt.Rows[0][0].ToString()) <= 0);
        }
        /// <summary>
        /// True only when the contract exists and is in status 2 (in progress).
        /// </summary>
        public bool CanStop(long ID)//能否终止
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select count(*)" + "from Wygl_Rent_RentContract ");
            strSql.AppendLine("where ID in( " + ID + ")  and ContractStatus = 2 ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return int.Parse(dt.Rows[0][0].ToString()) > 0;
        }
        /// <summary>
        /// The batch selects 1 when the contract has no houses (RETURN ends it there), -1 when any
        /// of its houses has a room with RentStatus other than 0, and 1 otherwise; the method is
        /// true only for 1.
        /// </summary>
        public bool CanRent(long ID)//合同是否处于可租的状态
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("if not exists( select houseID from  Wygl_Rent_RentContractHouse where ContractID="+ID+" )");
            strSql.AppendLine(" begin   select 1  return  end --合同没有房间");
            strSql.AppendLine("if     exists( select  1 from CRM_RoomInfo where rentstatus <> 0 ");
            strSql.AppendLine("         and  houseID in (\tselect houseID from  Wygl_Rent_RentContractHouse where ContractID=" + ID + " ))");
            strSql.AppendLine("         select -1");
            strSql.AppendLine("else     select 1");
             
            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(strSql.ToString(), null, dt);
            return dt.Rows[0][0].ToString() == "1";
        }

        /// <summary>
        /// Terminates a contract through Rent_ContractStop with stop date, reason, charge summary,
        /// bill type, red bill number and attachment; the procedure's ReturnCode is returned as is.
        /// </summary>
        public ReturnCode Stop(long ID, string stopDate, string stopReason, string chargeDetailSummary,string BillType,string RedBillNum,long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, fileID);
            pl.addParameter("@StopDate", SqlDbType.DateTime, 8, stopDate);
            pl.addParameter("@stopReason", SqlDbType.VarChar, 500, stopReason);
            pl.addParameter("@ChargeDetailSummary", SqlDbType.VarChar, 8000, chargeDetailSummary);
            pl.addParameter("@userID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            pl.addParameter("@RedBillNum", SqlDbType.VarChar, 40, RedBillNum);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractStop", pl);
            return returnCode;
        }
        /// <summary>
        /// Reverses a termination through Rent_ContractUnStop and maps its codes: -9000 expired
        /// contract stopped elsewhere, -9001 house rented or not rentable, -9002 house rented,
        /// -9003 refund without bill already settled.
        /// </summary>
        public ReturnCode UnStop(long ID)
        {
            ReturnCode returnCode=new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@userID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            returnCode = DataSource.RunProc("Rent_ContractUnStop", pl);
            if (returnCode.Code == -9000)
            {
                returnCode.Summary = "该合同为终止的到期合同， 不能在此撤消！";
            }
            if (returnCode.Code == -9001)
            {
                returnCode.Summary = "该合同的房产已出租或不可租，不能撤消！";
            }
            if (returnCode.Code == -9002)
            {
                returnCode.Summary = "该合同的房产已出租，不能撤消！";
            }
            if (returnCode.Code == -9003)
            {
                returnCode.Summary = "该合同的无票据退款已交帐，不能撤消！";
            }
            return returnCode;
        }
        /// <summary>
        /// Ends an expired contract through Rent_ContractExpiredStop; the stop date travels as a
        /// varchar of at most 10 characters.
        /// </summary>
        public  ReturnCode ExpiredStop(long ID, string StopDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@StopDate", SqlDbType.VarChar, 10, StopDate);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractExpiredStop", pl);
            return returnCode;
        }
        /// <summary>
        /// Reverses an expiry stop through Rent_ContractExpiredUnStop.
        /// </summary>
        public ReturnCode ExpiredUnStop(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractExpiredUnStop", pl);
            return returnCode;
        }
        /// <summary>
        /// Approves a contract through Rent_ContractCheck as the session user and turns known codes
        /// into messages, such as -3000 not found, -3001 already approved, -1104 charge area not
        /// set and -5001 a house is already rented; other codes keep the procedure's summary.
        /// </summary>
        public ReturnCode Audit(long ID,string checkRemark)
        {
            string userID = HttpContext.Current.Session["UserID"].ToString();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@CheckRemark", SqlDbType.NVarChar, 800, checkRemark);
            ReturnCode returnCode= DataSource.RunProc("Rent_ContractCheck", pl);
            switch (returnCode.Code)
            {
                case -3000:
                    returnCode.Summary = "租赁合同不存在";
                    break;
                case -3001:
                    returnCode.Summary = "租赁合同已审核";
                    break;
                case -1128:
                    returnCode.Summary = "辅助计费面积未设置";
                    break;  
                case -1218:
                    returnCode.Summary = "该计费周期内的费用已经核算且审核过了，不然就会产生重复数据";
                    break;
                case -100:
                    returnCode.Summary = "插入数据失败";
                    break;
                case -1102:
                    returnCode.Summary = "公式不合法,必须有费用_金额";
                    break;
                case -1103:
                    returnCode.Summary = " “=”号后面必须有表达式";
                    break;
                case -1104:
                    returnCode.Summary = "计费面积未设置";
                    break;
                case -1110:
                    returnCode.Summary = "没有设置收费对象";
                    break;
                case -1105:
                    returnCode.Summary = "开始日期不能大于结束日期";
                    break;
                case -1108:
                    returnCode.Summary = "收费起始日期必须在一个收费周期内";
                    break;  
                case -5001:
                    returnCode.Summary = "该合同中房产存在已租状态，将不能审核！";
                    break;
                 
            }
            return returnCode;
        }
        /// <summary>
        /// Revokes approval through Rent_ContractUnCheck; it is refused, with a message, when the
        /// contract is missing, unapproved, renewed, paid, changed or has uploaded dividend rent.
        /// </summary>
        public ReturnCode UnAudit(long ID, string checkRemark)
        {
            string userID = HttpContext.Current.Session["UserID"].ToString();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@CheckRemark", SqlDbType.NVarChar, 800, checkRemark);
            ReturnCode returnCode = DataSource.RunProc("Rent_ContractUnCheck", pl);
            switch (returnCode.Code)
            {
                case -3000:
                    returnCode.Summary = "该租赁（服务）合同不存在";
                    break;
                case -3002:
                    returnCode.Summary = "该租赁（服务）合同未审核不能反审核";
                    break;
                case -3001:
                    returnCode.Summary = "该租赁（服务）合同存在续签合同不能反审核";
                    break;
                case -3003:
                    returnCode.Summary = "该租赁（服务）合同已经缴款不能反审核";
                    break;
                case -3004:
                    returnCode.Summary = "该租赁（服务）合同存在变更不能反审核";
                    break;
                case -3005:
                    returnCode.Summary = "该租赁合同已经上传分红租金不能反审核";
                    break;
                default:
                    break;
            }
            return returnCode;
        }

        /// <summary>
        /// Marks a contract as not passed (IsChecked 2) with a remark; GetUpdateSql also sets
        /// OperatorUserID, giving for key 5 roughly "Update Wygl_Rent_RentContract Set
        /// [CheckRemark]='...', [IsChecked]='2', [OperatorUserID]='...' Where ID=5", in Hashtable
        /// order.
        /// </summary>
        public ReturnCode AuditNoPass(long ID,string checkRemark)
        {
            Hashtable htContract = new Hashtable();
            htContract.Add("ID", ID);
            htContract.Add("CheckRemark", checkRemark);
            htContract.Add("IsChecked", 2);
            string contractId = "0";
            string sql = GetUpdateSql(htContract, out contractId);
            ReturnCode returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }
        /// <summary>
        /// Resets IsChecked to 0 (pending) and overwrites CheckRemark; OperatorUserID is set to the
        /// session user as well.
        /// </summary>
        public ReturnCode UnAuditNoPass(long ID,string checkRemark)
        {
            Hashtable htContract = new Hashtable();
            htContract.Add("ID", ID);
            htContract.Add("CheckRemark", checkRemark);
            htContract.Add("IsChecked", 0);
            string contractId = "0";
            string sql = GetUpdateSql(htContract, out contractId);
            ReturnCode returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }

        /// <summary>
        /// Same reset as above, but CheckRemark is left untouched because it is not in the
        /// Hashtable.
        /// </summary>
        public ReturnCode UnAuditNoPass(long ID)
        {
            Hashtable htContract = new Hashtable();
            htContract.Add("ID", ID);
            htContract.Add("IsChecked", 0);
            string contractId = "0";
            string sql = GetUpdateSql(htContract, out contractId);
            ReturnCode returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }

        /// <summary>
        /// Lists ID document types stored as parameter type 1003, in their configured order.
        /// </summary>
        public DataTable GetIDTypes()
        {
            string strSql = " select ParamValueID,ParamValueName from System_ParamValue where ParamTypeID='1003' order by OrderID ";
            DataTable dtIDTypes = new DataTable();
            DataSource.Query(strSql, null, dtIDTypes);
            return dtIDTypes;
        }
        /// <summary>
        /// Returns the customer's details as one '$'-joined string: individuals (CustomerKind '1')
        /// give ID type, ID number, home phone, mobile, mail, address, link man and an empty last
        /// field; any other customer gives "-99", an empty field, link phone, mobile, mail twice,
        /// link man and licence. A customer with no matching detail row yields no row, and the
        /// Rows[0] lookup then throws.
        /// </summary>
        public string GetCustomerInfo(string customerID)
        {
            string sql = "  if exists (select 1 from Wygl_Tenement_CustomerInfo where ID = @CustomerID and CustomerKind in ('1') ) ---个人客户 \r\n     select isnull(IDType,'')+'$'+isnull(IDNumber,'')+'$'+isnull(HomePhone,'')+'$'+isnull(MobilePhone,'')+'$'+isnull(MailAddress,'') +'$'+isnull(Address,'')+'$'+isnull(LinkMan,'')+'$'        from Wygl_Tenement_IndividualInfo      where customerID = @CustomerID"
                         + " else  --企业客户 \r\n     select '-99$'+''+'$'+isnull(LinkPhone,'')+'$'+isnull(linkMobilePhone,'')+'$'+isnull(MailAddress,'') +'$'+isnull(MailAddress,'')+'$'+isnull(LinkMan,'')+'$'+isnull(Licence,'') from Wygl_Tenement_GroupInfo       where customerID = @CustomerID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 50, customerID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string s = dt.Rows[0][0].ToString();//身份证类型$证件号码$家庭电话$手机$邮政编码$联系地址
            string[] sArray = s.Split('$');
            #region 电话解密
            // Phones are decrypted only for individuals, matching the encryption that skips "-99"
            // enterprise customers.
            if (sArray[0] != "-99")
            {
                string defaultPhone = string.Empty;
                //家庭电话解密
                if (!string.IsNullOrEmpty(sArray[2]))
                {
                    // An empty decryption result keeps the stored text, the same rule DecryptPhone
                    // applies to query rows.
                    defaultPhone = PublicFuction.Decrypt(sArray[2]);
                    if (!string.IsNullOrEmpty(defaultPhone))
                    {
                        sArray[2] = defaultPhone;
                    }
                }

                //手机解密
                if (!string.IsNullOrEmpty(sArray[3]))
                {
                    defaultPhone = PublicFuction.Decrypt(sArray[3]);
                    if (!string.IsNullOrEmpty(defaultPhone))
                    {
                        sArray[3] = defaultPhone;
                    }
                }
            }
            #endregion

            string str = "";
            int k = 0;

            // Rejoins with '$' in the same order, so callers can split on '$' and use the same
            // positions.
            foreach (string cus in sArray)
            {
                if(k==0)
                {
                    str = cus;
                    k++;
                }
                else
                {
                    str += "$" + cus;
                }
            }
            return str;
        }
        /// <summary>
        /// Runs Rent_RentSummary for the given houses, date range and rent type into a DataSet,
        /// since the procedure may return more than one table.
        /// </summary>
        public DataSet GetRentHouseSummary(string HouseID, DateTime BeginDate, DateTime endDate, string rentType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, endDate);
            pl.addParameter("@RentType", SqlDbType.VarChar, 50, rentType);
            DataSet dt = new DataSet();
            DataSource.RunProc("Rent_RentSummary", pl, dt);
            return dt;

        }
        /// <summary>
        /// Runs Rent_RentStatByMonth for the given houses and month and returns its first result.
        /// </summary>
        public DataTable RentStatByMonth(string HouseID, DateTime StatDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            pl.addParameter("@StatMonth", SqlDbType.DateTime, 8, StatDate);
            DataTable dt = new DataTable();
            DataSource.RunProc("Rent_RentStatByMonth", pl, dt);
            return dt;

        }
        /// <summary>
        /// Lists contracts for renewal with precinct, house, tenant, floor, summed charge area and
        /// dates; strWhere is appended after "1=1" and must start with "and".
        /// </summary>
        public DataTable GetRenewContract(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select  distinct a.ID,d.ResName as PrecinctName, b.HouseName,b.ResName,c.CustomerName,e.BelongFloor,m.chargeArea,");
            strSql.AppendLine("convert (char(10),a.BeginDate,121) as BeginDate,convert ( char(10),a.EndDate,121) as EndDate,");
            // Annualises over the inclusive term length: RentBalance 24000 over a term whose
            // DATEDIFF is 729 days gives 24000 * 365 / 730 = 12000.00; the next expression applies
            // the same scaling to TotalBalance minus RentBalance.
            strSql.AppendLine( "cast( RentBalance*365/(datediff(day,begindate,enddate)+1) as decimal(18,2))as YearRentBalance,");
            strSql.AppendLine("cast((TotalBalance-RentBalance)*365/(datediff(day,begindate,enddate)+1)as decimal(18,2)) as YearPropertyBalance");
            strSql.AppendLine("     from wygl_rent_rentContract a");
            strSql.AppendLine("     left join Crm_houseInfo b on a.MainHouseID=b.ID");
            strSql.AppendLine("     left join Crm_roomInfo e on a.MainHouseID= e.HouseID   ");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c on a.RentCustomerId=c.ID");
            strSql.AppendLine("     left join Crm_houseInfo d on a.PrecinctID=d.ID");
            strSql.AppendLine( "     left join (\t    ");
            // Each house counts once per contract because contract houses are first grouped by
            // house and contract, then their room charge areas are summed per contract.
            strSql.AppendLine("                 select sum(cast(chargeArea as decimal(18,2))) as chargeArea,contractID from crm_roomInfo a");
            strSql.AppendLine( "                 inner join ( select houseID,contractID from Wygl_Rent_RentContractHouse group by houseID, contractID ) b");
            strSql.AppendLine( "                                     on a.houseId=b.houseID");
            strSql.AppendLine( "                 group by contractID");
            strSql.AppendLine( "               )m on a.ID = m.ContractID  ");
            strSql.AppendLine( "where 1=1  ");
            strSql.AppendLine(strWhere);
            DataTable dtData = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtData);
            return dtData;
        }

        /// <summary>
        /// 统计小区车位数量
        /// </summary>
        /// <param name="precinctId">小区id</param>
        /// <returns></returns>
        public DataTable GetParkingCount(string precinctId)
        {
            // Returns one row with total, used and free parking spaces for a precinct.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("declare @ParkingAllCount int,@ParkingUseCount int");
            strSql.AppendLine("select @ParkingAllCount=SUM(ParkingAmount)  from Wygl_Res_Precinct where HouseID=@PrecinctID");
            // Used spaces are those claimed by contracts in status 1 or 2 in the precinct; for
            // example 100 total and contracts with 30 and 20 give 50 free, and the difference goes
            // negative if contracts claim more than the total.
            strSql.AppendLine("select @ParkingUseCount=SUM(ParkingCount)  from Wygl_Rent_RentContract where PrecinctID=@PrecinctID and ContractStatus in(2,1)  ");
            // SUM over no rows is NULL, so both counts are turned into 0 before the subtraction.
            strSql.AppendLine("select @ParkingAllCount=ISNULL(@ParkingAllCount,0),@ParkingUseCount=ISNULL(@ParkingUseCount,0)");
            strSql.AppendLine("select @ParkingAllCount as ParkingAllCount, @ParkingUseCount as ParkingUseCount,@ParkingAllCount-@ParkingUseCount as ParkingEmptyCount");
            strSql.AppendLine("");

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctId);
             
            DataTable dtData = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dtData);
            return dtData;
        }
        /// <summary>
        /// 每月出租率统计
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="year"></param>
        /// <param name="contractTypeStr">1,2</param>
        /// <returns></returns>
        public DataTable RentContracChargeDetailPerMonth(long houseID, int year,string contractTypeStr)
        {
            // Runs Rent_RentContractChargeDetailPerMonth for one house and year; only the table is
            // returned, not the procedure's ReturnCode.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractTypeStr", SqlDbType.VarChar, 800, contractTypeStr);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@Year", SqlDbType.Int, 4, year);
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("Rent_RentContractChargeDetailPerMonth", pl, dt);
            return dt;
        }
        /// <summary>
        /// Runs Wygl_Rent_RentContract_Assets for a house, a status filter string, a charge month
        /// and an explicit user ID instead of the session user.
        /// </summary>
        public DataTable RentContract_Assets(long houseID, string ContractStatus, DateTime shouldChargeMonth,long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@ContractStatus", SqlDbType.VarChar, 50, ContractStatus);
            pl.addParameter("@ShouldChargeMonth", SqlDbType.DateTime, 8, shouldChargeMonth);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("Wygl_Rent_RentContract_Assets", pl, dt);
            return dt;
        }
        ///拼插入sql
        private string GetInsertSql(Hashtable ht)
        {
            // Builds one INSERT into wygl_rent_RentContract from every entry in ht, adding the
            // operator and the initial status first.
            StringBuilder columnBuilder = new StringBuilder();
            StringBuilder valueBuilder = new StringBuilder();
            // Adds to the caller's Hashtable, so those keys stay in ht after the call and Add
            // throws if either is already present.
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());
            // New contracts always start in status 1 (not started).
            ht.Add("ContractStatus", "1");
            IDictionaryEnumerator enu = ht.GetEnumerator();
            string insertSql;
            while (enu.MoveNext())//循环得到哈希表中对应的键和相应的值
            {
                // Columns and values come from the same enumeration pass, so they stay aligned
                // even though Hashtable order is not fixed; for example {BeginDate:"x", Remark:""}
                // contributes [BeginDate],[Remark] and 'x',NULL, and a null value makes ToString
                // throw.
                columnBuilder.Append("[" + PublicFuction.CStrToSqlStr(enu.Key.ToString()) + "],");
                if (!enu.Value.ToString().Equals(""))
                    valueBuilder.Append("'" + PublicFuction.CStrToSqlStr(enu.Value.ToString()) + "',");
                else
                    valueBuilder.Append("NULL,");
            }
            insertSql = "Insert into wygl_rent_RentContract \n (";

            if (!columnBuilder.ToString().Equals(""))
            {
                // Substring drops the trailing comma left by the loop on both lists.
                insertSql += columnBuilder.ToString().Substring(0, columnBuilder.ToString().Length - 1) + " \n)Values(\n " + valueBuilder.ToString().Substring(0, valueBuilder.ToString().Length - 1) + ")\n ";
            }
            return insertSql;
        }
        private string GetInsertDisDateSql(string contractId, List<string> disDateList)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" DELETE FROM Wygl_Rent_RentContractFreeDate WHERE ContractID = {0}; ", contractId);
            // A null list still yields the DELETE, so passing null clears the contract's free
            // dates.
            if (disDateList != null)
            {
                for (int i = 0; i < disDateList.Count; i++)
                {
                    string disDate = disDateList[i];
                    // Each list entry holds comma-separated "begin_end_chargeID" triples, and Type
                    // is the entry's 1-based position; ["a_b_7,c_d_7", "e_f_9"] gives Type 1 rows
                    // (a,b,7) and (c,d,7) and a Type 2 row (e,f,9).
                    string[] arrDate = disDate.Split(',');
                    for (int j = 0; j < arrDate.Length; j++)
                    {
                        // Empty pieces, such as after a trailing comma, are skipped; a piece with
                        // fewer than three '_' parts throws.
                        if (!string.IsNullOrEmpty(arrDate[j]))
                        {
                            strSql.Append(" INSERT INTO Wygl_Rent_RentContractFreeDate(ContractID,Type,DisBeginDate,DisEndDate,ChargeID) Values( ");
                            strSql.AppendFormat("{0},{1},'{2}','{3}',{4} ); ", contractId, i + 1, arrDate[j].Split('_')[0], arrDate[j].Split('_')[1], arrDate[j].Split('_')[2]);
                        }
                    }
                }
            }

            return strSql.ToString();
        }
        /// <summary>
        /// 租赁合同更新拼sql
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        private string GetUpdateSql(Hashtable ht, out string id)
        {
            // Adds OperatorUserID to the caller's Hashtable, so the key must not be there already
            // and remains afterwards.
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());
            StringBuilder setBuilder = new StringBuilder();
            IDictionaryEnumerator enu = ht.GetEnumerator();
            string contractId = "";
            while (enu.MoveNext())
            {
                // An "ID" key in any case with a non-empty value becomes the WHERE key and is left
                // out of SET; every other entry becomes a SET item.
                if (enu.Key.ToString().ToLower() == "id" && !enu.Value.ToString().Equals(""))
                {
                    contractId = enu.Value.ToString();
                }
                else
                {
                    setBuilder.Append("\n [" + enu.Key.ToString() + "]=");
                    // Values that are empty or only whitespace become Null, while GetInsertSql
                    // treats only the exact empty string as NULL; apostrophes are doubled and keys
                    // are bracketed as they are.
                    if (!enu.Value.ToString().Trim().Equals(""))
                        setBuilder.Append("'" + enu.Value.ToString().Replace("'", "''") + "',");
                    else
                        setBuilder.Append("Null,");
                }
            }
            string updateSql = "Update Wygl_Rent_RentContract Set ";
            if (!setBuilder.ToString().Equals(""))
            {
                // The trailing comma is cut; for {ID:5, IsChecked:2} the result is "Update
                // Wygl_Rent_RentContract Set [IsChecked]='2', [OperatorUserID]='...' Where ID=5",
                // in Hashtable order.
                updateSql += setBuilder.ToString().Substring(0, setBuilder.ToString().Length - 1) + " \n Where ID=" + contractId + " \n";
            }
            id = contractId;
            return updateSql;
        }
        /// <summary>
        /// 拼插入或者更后租赁和个人的sql
        /// </summary>
        /// <param name="strRentCustomer"></param>
        /// <returns></returns>
        private string GetRentCustomerSql(string strRentCustomer)
        {
            // Builds the SQL that updates an existing tenant or creates a new one and leaves its
            // key in @MaxID; fields 7 and 8 are read, so records that get past the length check
            // need eight fields for individuals and nine for enterprises.
            string[] customerArray = strRentCustomer.Split('§');
            // Fewer than seven fields yields no SQL and no @MaxID declaration; the callers
            // substitute @MaxID only under the same seven-field test.
            if (customerArray.Length < 7)
                return "";

            //是否开启手机加密
            SystemParamValue sysParamVal = new SystemParamValue();
            System.Data.DataTable dtParamValue = sysParamVal.findByType("30250008");
            // Phone encryption happens only when the first row of parameter 30250008 holds "1",
            // and only for non-enterprise tenants, so enterprise phones are stored as entered.
            if (dtParamValue != null && dtParamValue.Rows.Count > 0 && dtParamValue.Rows[0]["ParamValue"].ToString() == "1")
            {
                if (customerArray[2] != "-99")
                {
                    customerArray[4] = string.IsNullOrEmpty(customerArray[4]) ? "" : PublicFuction.Encrypt(customerArray[4]);
                    customerArray[5] = string.IsNullOrEmpty(customerArray[5]) ? "" : PublicFuction.Encrypt(customerArray[5]);
                }
            }

            // Apostrophes are doubled after encryption, so the encrypted text is escaped too
            // before it is spliced into the SQL.
            for (int i = 0; i < customerArray.Length; i++)
            {
                customerArray[i] = customerArray[i].Replace("'", "''");
            }

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int  ");
            long customerID = 0;
            // A field 0 that does not parse leaves customerID at 0, which selects the new-customer
            // path.
            long.TryParse(customerArray[0], out customerID);
            if (customerID > 0)
            {
                // An existing customer's individual or group record is updated depending on
                // CustomerKind; field 6 is written to both Address and MailAddress for
                // individuals.
                strSql.AppendLine(" if exists (select 1 from Wygl_Tenement_CustomerInfo where ID = " + customerID + " and CustomerKind in ('1') ) ");
                strSql.AppendLine("     Update Wygl_Tenement_IndividualInfo set IDType= '" + customerArray[2] + "', IDNumber='" + customerArray[3] + "',");
                strSql.AppendLine("         HomePhone='" + customerArray[4] + "',MobilePhone='" + customerArray[5] + "',");
                strSql.AppendLine("         Address='" + customerArray[6] + "',MailAddress='" + customerArray[6] + "',LinkMan='" + customerArray[7] + "'");
                strSql.AppendLine("     where customerId = " + customerID);
                strSql.AppendLine(" else");
                strSql.AppendLine("     Update Wygl_Tenement_GroupInfo set LinkMobilePhone='" + customerArray[5] + "',MailAddress='" + customerArray[6] + "',");
                strSql.AppendLine("         LinkPhone='" + customerArray[4] + "',LinkMan='" + customerArray[7] + "',Licence='" + customerArray[8] + "'");
                strSql.AppendLine("      where customerId = " + customerID);
                strSql.AppendLine("         ");
                // For existing customers @MaxID is just the given key, so the contract SQL can use
                // the variable in both cases.
                strSql.AppendLine("select @MaxID = " + customerID);
            }
            else
            {
                // "-99" in field 2 marks an enterprise and gives CustomerKind '2'; anything else
                // gives '1'.
                string lxFalg = customerArray[2] == "-99" ? "2" : "1";//客户类型，1、个人 2、企业
                strSql.AppendLine(" insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,WhoInput,DepartmentID,CustomerType,CustomerKind) ");
                // WhoInput is the session user; DepartmentID and CustomerType are fixed values.
                strSql.AppendLine("         values(0,'" + customerArray[1] + "','" + HttpContext.Current.Session["UserID"].ToString() + "','5','01000000','" + lxFalg + "') ");
                strSql.AppendLine(" select @MaxID= SCOPE_IDENTITY() ");
                // The row is inserted with CustomerID 0 and then given its own identity value as
                // CustomerID, so both columns end up equal.
                strSql.AppendLine(" update Wygl_Tenement_CustomerInfo set CustomerID=@MaxID where ID=@MaxID\t ");
                strSql.AppendLine(" select @MaxCustomerID=@MaxID\t ");
                // Enterprises get a group-info row holding the phones, mail, link man and licence;
                // individuals get an individual-info row with ID type, ID number, phones and field
                // 6 as both address and mail.
                if (customerArray[2] == "-99")
                {
                    strSql.AppendLine(" insert into  Wygl_Tenement_GroupInfo");
                    strSql.AppendLine("(customerId,LinkMobilePhone,MailAddress,LinkPhone,LinkMan,Licence)");
                    strSql.AppendLine("values(@MaxID,'" + customerArray[5] + "','" + customerArray[6] + "','" + customerArray[4] + "','" + customerArray[7] + "','" + customerArray[8] + "')");
                    strSql.AppendLine("");
                }
                else
                {
                    strSql.AppendLine(" insert into Wygl_Tenement_IndividualInfo");
                    strSql.AppendLine("           (  CustomerID,IDType,IDNumber,HomePhone,MobilePhone,Address,MailAddress,LinkMan)");
                    strSql.AppendLine("     values(  @MaxID,'" + customerArray[2] + "','" + customerArray[3] + "','" + customerArray[4] + "','" + customerArray[5] + "',");
                    strSql.AppendLine("              '" + customerArray[6] + "','" + customerArray[6] + "','" + customerArray[7] + "')");
                    strSql.AppendLine("");
                }
            }

            return strSql.ToString();
        }
        /// <summary>
        /// 插入租赁状态变更表
        /// </summary>
        /// <param name="ContractID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="NewContractStatus"></param>
        /// <param name="ChangeContent"></param>
        /// <returns></returns>
        private string GetContractChangeInsertSql(string ContractID, string SubjectCode, string NewContractStatus, string ChangeContent)
        {
            // Builds SQL that appends a contract status-change history row: the previous status
            // and date come from the latest history row, or 1 and now when none exists. The
            // variable names are fixed, so this SQL can appear only once per batch.
            StringBuilder strSql = new StringBuilder();
            //插入更新租赁状态变更表
            strSql.AppendLine("declare @PrevDate datetime , @PrevStatus int");
            strSql.AppendLine("set @PrevStatus =1  set @PrevDate=Getdate()");
            strSql.AppendLine("select Top 1 @PrevStatus=OrgContractStatus,@PrevDate=OperatorDate");
            strSql.AppendLine(" from Wygl_Rent_RentContractChangeDetail where ContractID=" + ContractID + " order by id desc");
            strSql.AppendLine("insert into Wygl_Rent_RentContractChangeDetail (ContractID,SubjectCode,OrgContractStatus,NewContractStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");
            // ChangeContent is placed between quotes as given, and the session user is written as
            // a bare number.
            strSql.AppendLine("values(" + ContractID + "," + SubjectCode + ",@PrevStatus ," + NewContractStatus + ",'" + ChangeContent + "'," + HttpContext.Current.Session["UserID"].ToString() + ",getdate(),@PrevDate)");

            return strSql.ToString();
        }

        /// <summary>
        /// 更新房产状态，要与租赁合同房产表对应
        /// </summary>
        /// <param name="strRentContractHouse">租赁房产表</param>
        /// <param name="NewRentStatus">新的房产状态 0：待租  1：已租  2：不可租 3：待审核</param>
        /// <returns>更新房产状态并记录房产状态变更的sql</returns>
        private string GetHouseStatusUpdateSql(string strRentContractHouse , string NewRentStatus)
        { 
            // Takes each HouseID that starts a record (or follows '№') and is followed by
            // "§ChargeID∝"; "HouseID∝12§ChargeID∝3№HouseID∝15§ChargeID∝3" yields 12 and 15, while
            // "ID∝9§HouseID∝12§ChargeID∝3" yields nothing because HouseID follows '§'.
            Regex r = new Regex(@"(?<=(№\s*|^\s*)HouseID\s*∝)\d+(?=§\s*ChargeID\s*∝)", RegexOptions.IgnoreCase);
            MatchCollection mc = r.Matches(strRentContractHouse);
            // Status "1" is labelled as a contract change; any other status as an edit or new
            // contract.
            string changeReason = NewRentStatus == "1" ? "变更合同" : "编辑、新增合同";
            // "$12$15$"-style tracking skips repeated houses, which also keeps the per-house
            // variable names below from being declared twice in the batch.
            string changed = "$";
            StringBuilder strSql = new StringBuilder();
            foreach (Match ma in mc)
            {
                if (changed.IndexOf("$"+ma.Value+"$") >= 0)
                    continue;
                else
                    changed += ma.Value + "$";
                // Only rooms still at RentStatus 0 change; the history row below is inserted for
                // every listed house regardless.
                strSql.AppendLine("Update CRM_RoomInfo set RentStatus = " + NewRentStatus + " where RentStatus=0 and "
                                +    " HouseID in (" + ma.Value + ")");
                //房产状态变更表
                strSql.AppendLine("declare @orgRentStatus" + ma.Value + " int  , @PrevOperatorDate" + ma.Value + " DateTime ");
                strSql.AppendLine("    set @orgRentStatus" + ma.Value + "  =0  set @PrevOperatorDate" + ma.Value +" =Getdate()");
                strSql.AppendLine("select Top 1 @orgRentStatus" + ma.Value + "=orgRentStatus,@PrevOperatorDate" + ma.Value + "=OperatorDate");
                strSql.AppendLine("    from Wygl_Rent_RoomRentStatusChangeDetail where houseId=" + ma.Value + " order by id desc ");
                strSql.AppendLine("insert into Wygl_Rent_RoomRentStatusChangeDetail ");
                strSql.AppendLine("     (HouseId,OrgRentStatus,NewRentStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");
                strSql.AppendLine("values    (" + ma.Value + ",@orgRentStatus" + ma.Value + "," + NewRentStatus + ",'" + changeReason + "',"
                    + HttpContext.Current.Session["UserID"].ToString() + ",GetDate(),@PrevOperatorDate" + ma.Value + ")");
                strSql.AppendLine("");
            }

            return strSql.ToString();
        }

        /// <summary>
        /// 插入业主租户表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strHouseIds"></param>
        /// <returns></returns>
        private string GetRentMasterSql(Hashtable ht, string strHouseIds)
        {
            // A new tenant is referenced through the unquoted @MaxID variable; an existing one is
            // written as a quoted, escaped value.
            string rentCustomerID = Convert.ToString(ht["RentCustomerID"]) == "@MaxID" ? "@MaxID" : "'" + Convert.ToString(ht["RentCustomerID"]).Replace("'", "''") + "'";
            // Same digit-run extraction as Insert; 0 is skipped below.
            Regex r = new Regex(@"(?<=(,|^))\d+(?=,*)", RegexOptions.IgnoreCase);  //正则表达式2
            MatchCollection mc = r.Matches(strHouseIds);
            
            StringBuilder strSql = new StringBuilder();
            foreach (Match ma in mc)
            {
                if (ma.Value == "0"|| ma.Value == "-1")//为0或-1，跳过
                    continue;
                // Deleting this contract's row for the house first means repeated saves do not
                // stack rows; then rows with IsCeased=1, which the new row below is also given,
                // are switched to 0 with today's date as CeaseDate.
                strSql.AppendLine("     delete from Wygl_Tenement_RentMaster where RentContractID=@RentContractID and HouseID=" + ma.Value + "          --先删除");
                strSql.AppendLine("     update Wygl_Tenement_RentMaster set IsCeased=0,CeaseDate=getdate() where HouseID=" + ma.Value + " and IsCeased=1 --更新其他租户为历史");
                // Sets the fifth character of RoomStatus to '1'; for "0000000000" the result is
                // "0000100000", and characters beyond position 15 are dropped because only ten are
                // taken from position 6.
                strSql.AppendLine("     update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,4) + '1' + substring(RoomStatus,6,10) --房产状态改为已出租");
                strSql.AppendLine("     where HouseID =" + ma.Value);
                strSql.AppendLine("     insert into Wygl_Tenement_RentMaster(CustomerID,ContractID,RentContractID,HouseID,IsMainHouse,RentCustomerID,BeginDate,IsCeased,Cause,CeaseDate,Remark)");
                // Needs OwnerCustomerID, ContractID, BeginDate and EndDate in ht, or ToString
                // throws; OwnerCustomerID goes in unquoted and EndDate is written to CeaseDate.
                strSql.AppendLine("     values(" + ht["OwnerCustomerID"].ToString() + ",'" + ht["ContractID"].ToString() + "',@RentContractID ," + ma.Value + ",0," + rentCustomerID + ",'" + ht["BeginDate"].ToString() + "',1,'','" + ht["EndDate"].ToString() + "','新增')");
                strSql.AppendLine("     ");
            }
            return strSql.ToString();
        }
        /// <summary>
        /// 默认更新房产状态为 新增待审核状态=3的sql
        /// </summary>
        /// <param name="strRentContractHouse"></param>
        /// <returns></returns>
        private string GetHouseStatusUpdateSql(string strRentContractHouse)
        {
            // Status 3 is the default the Update path writes for rooms named in the house records.
            return GetHouseStatusUpdateSql(strRentContractHouse, "3");
        }




        /// <summary>
        /// 租赁合同日志表操作
        /// </summary>
        /// <param name="operateName"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        private string GetRentContractHouseLog(string operateName, string contractId)
        {
            // Writes one operation-log row per contract-house row with the session user, client
            // IP, operation name, row ID, house ID and per-period amount; contractId goes inside
            // IN(...), so a variable or a literal key both work.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" insert into System_OperationLog(userID,operatorDate,Ip,summary)");
            strSql.AppendLine("  select " + HttpContext.Current.Session["UserID"].ToString() + ",getDate(),'" + HttpContext.Current.Request.UserHostAddress + "'");
            strSql.AppendLine("         ,'" + operateName + "租赁合同租金/收费, ID:'+cast(Id as varchar(50))+',HouseID:'+cast(HouseID as varchar(50))+',每期金额:'+cast(PreCycBalcnce as varchar(50))");
            // The text ends with the open WHERE clause so callers can append further conditions,
            // as Update does with "and ID not in".
            strSql.AppendLine("  from Wygl_Rent_RentContractHouse where contractID in(" + contractId + ")");
            return strSql.ToString();
        }

        /// <summary>
        /// 分割租赁合同利润
        /// </summary>
        /// <param name="strProfit">№号分割的利润记录列表</param>
        /// <returns></returns>
        private string GetProfitSql(string strProfit)
        {
            // Splits the profit records on '№'; records starting with "id∝" become updates and the
            // rest inserts that find their ContractHouseID by GUID. strProfit must not be null,
            // since Split is called on it.
            string sql = string.Empty;
            string[] profit = strProfit.Split('№');
            string dbTableName = "Wygl_Rent_RentContractChargeLevel";
            int recordID = 0;
            foreach (string trainingClass in profit)
            {
                // The counter advances for every record, empty ones included, so each insert gets
                // a unique @ID suffix; "№A∝1§Guid∝g" skips the empty record 1 and uses @ID2.
                recordID += 1;
                if (string.IsNullOrEmpty(trainingClass)) //如果是空的，则跳过
                    continue;
                else if (trainingClass.ToLower().IndexOf("id∝") == 0) //如果是更新，则更新
                {
                    sql += ConvertToOneUpdateSql(trainingClass, dbTableName);
                }
                else   //非更新，插入
                {
                    sql += ConvertToOneInsertSqlByGUID(trainingClass, dbTableName , "Wygl_Rent_RentContractHouse", "ContractHouseID", recordID);
                }
            }
            return sql;
        }

        /// <summary>
        /// 获得新增在页面没有增加项并插入的sql
        /// </summary>
        /// <param name="houseIds"></param>
        /// <param name="contractId"></param>
        /// <param name="ht"></param>
        private string GetOtherInsertSql(string houseIds, string contractId, Hashtable ht,string userID)
        {
            // Validation happens first, so a list that is not comma-separated integers throws
            // before any SQL is built.
            houseIds = CheckIdList(houseIds);
            StringBuilder strSql = new StringBuilder();
            // Only rooms still at status 0 move to 3; rooms already at another status are left
            // alone.
            strSql.AppendLine("update Crm_RoomInfo set  RentStatus = 3 where houseId in (" + houseIds + ") and RentStatus = 0 --更新房间状态为待审核");
            // Adds a contract-house row, with the contract's charge, dates and user, for each
            // listed house that does not have one yet.
            strSql.AppendLine("insert into Wygl_Rent_RentContractHouse(contractID,houseID,ChargeId,BeginDate,EndDate,CreateUserID,UpdateUserID) ----新增在页面没有增加的");
            strSql.AppendLine("     select " + contractId + "," + "Id," + ht["rentChargeID"].ToString() + ",'" + ht["BeginDate"].ToString() + "',");
            strSql.AppendLine("'" + ht["EndDate"].ToString() + "'," + userID + "," + userID);
            strSql.AppendLine("     from crm_houseInfo where id in (" + houseIds + ") ");
            strSql.AppendLine("     and id not in(select houseID from Wygl_Rent_RentContractHouse where contractID=" + contractId + " )");
            strSql.AppendLine("");
            // The tenant-history delete and the room reset find dropped houses through
            // Wygl_Rent_RentContractHouse, so they must run before that table's rows are deleted
            // at the end.
            strSql.AppendLine("delete from  Wygl_Tenement_RentMaster where RentContractID=" + contractId + " and  houseId in        --删除出租历史记录");
            strSql.AppendLine("    ( select HouseId from Wygl_Rent_RentContractHouse where contractID=" + contractId + "  and houseID not in (" + houseIds + "))  ");
            // Dropped houses at status 3 return to 0, and the fifth RoomStatus character is reset
            // to '0'.
            strSql.AppendLine("update CRM_RoomInfo set rentstatus=0 ,RoomStatus = substring(RoomStatus,1,4) + '0' + substring(RoomStatus,6,10) --要刪除的,恢复房产状态待租");
            strSql.AppendLine("where RentStatus = 3  and  HouseId in (select HouseId from Wygl_Rent_RentContractHouse");
            strSql.AppendLine("                     where contractID=" + contractId + "  and houseID not in (" + houseIds + ")");
            strSql.AppendLine("                 )");
            strSql.AppendLine("delete from Wygl_Rent_RentContractHouse where contractID=" + contractId + "  and houseID not in (" + houseIds + ") ---删除房产");
            return strSql.ToString();
        }

        /// <summary>
        /// 判断指定的合同中是否有已审核的
        /// </summary>
        /// <param name="idS"></param>
        /// <returns></returns>
        public string IsCheckRContract(string idS)
        {
            // Returns the contract numbers, each followed by a comma, of the given keys whose
            // IsChecked is not 0 and whose status is not 1; rows (C1,1,2), (C2,0,2) and (C3,2,1)
            // give "C1,", and no match gives "".
            string Contracts = string.Empty;
            string sql = "SELECT ContractID,IsChecked ,ContractStatus FROM Wygl_Rent_RentContract   with (nolock) WHERE ID in (" + CheckIdList(idS) + ")  \r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //检查 合同状态，合同标记为已审核/通过 及 合同状态不为未启用 的数据
                    if (dt.Rows[i]["IsChecked"].ToString() != "0"
                        && dt.Rows[i]["ContractStatus"].ToString() != "1")
                        Contracts += dt.Rows[i]["ContractID"].ToString() + ",";
                }
            }
            return Contracts;
        }

        /// <summary>
        /// 拼一条插入语句,字段之间用§分割，具体格式如下
        /// 字段1∝数据1§字段2∝数据2
        /// </summary>
        /// <param name="trainingClass"></param>
        /// <returns></returns>
        private string ConvertToOneInsertSql(string trainingClass, string dbTableName)
        {
            // Turns one "name∝value§name∝value" record into an INSERT; "HouseID∝12§Price∝3.5"
            // gives "insert into T (HouseID,Price) values('12','3.5')".
            string[] arrClass = trainingClass.Split('§');
            string columns = string.Empty;
            string values = string.Empty;
            int recordCount = 0;
            foreach (string nameValue in arrClass)
            {
                string[] arrNameValue = nameValue.Split('∝');
                // Fields that do not split into exactly two parts are dropped, including a value
                // that itself contains '∝'; column names are used as written, while values are
                // quoted with doubled apostrophes.
                if (arrNameValue.Length == 2)
                {
                    if (recordCount == 0)
                    {
                        columns += arrNameValue[0];
                        values += "'" + arrNameValue[1].Replace("'", "''") + "'";
                        recordCount++;
                    }
                    else
                    {
                        columns += "," + arrNameValue[0];
                        values += ",'" + arrNameValue[1].Replace("'", "''") + "'";
                    }
                }
            }
            // A record with no usable field yields "" instead of an INSERT.
            return string.IsNullOrEmpty(columns) ? string.Empty : "insert into " + dbTableName + " (" + columns + ") values(" + values + ")  \n";
        }

        /// <summary>
        /// 拼一条插入语句,字段之间用§分割，具体格式如下
        /// 字段1∝数据1§字段2∝数据2
        /// </summary>
        /// <param name="trainingClass"></param>
        /// <returns></returns>
        private string ConvertToOneInsertSqlByGUID(string trainingClass, string dbInsertTableName, string dbFromTableName , string dbColumnName , int RecordID)
        {
            // Like ConvertToOneInsertSql, except that a "Guid" field is replaced by dbColumnName
            // and filled from a variable looked up by GUID in dbFromTableName.
            string[] arrClass = trainingClass.Split('§');
            string columns = string.Empty;
            string values = string.Empty;
            string declare = "";
            int recordCount = 0;
            foreach (string nameValue in arrClass)
            {
                string[] arrNameValue = nameValue.Split('∝');
                string strFix = "'";
                if (arrNameValue.Length == 2)
                {
                    if (arrNameValue[0] == "Guid")
                    {
                        string orElse = "";
                        int id = 0;
                        // A numeric value can also match the key directly through "or ID = ...";
                        // if nothing matches, the variable stays NULL.
                        if (int.TryParse(arrNameValue[1], out id)) orElse = " or ID = " + arrNameValue[1];
                        arrNameValue[0] = dbColumnName;
                        // With RecordID 2, "Guid∝g§Rate∝10" gives "declare @ID2 bigint select @ID2
                        // = ID from <table> where GUID = 'g'" followed by an insert of
                        // (ContractHouseID,Rate) values(@ID2,'10').
                        declare = " declare @ID" + RecordID.ToString() + "  bigint \r\n";
                        declare += "select @ID" + RecordID.ToString() + " = ID from " + dbFromTableName + " where GUID = '" + arrNameValue[1].Replace("'", "''") + "'" + orElse + " \r\n";
                        arrNameValue[1] =  "@ID"+ RecordID.ToString() ;
                        // The variable goes in without quotes so the insert reads its value; the
                        // next field resets strFix to a quote.
                        strFix = "";
                    }

                    if (recordCount == 0)
                    {
                        columns += arrNameValue[0];
                        values +=  strFix + arrNameValue[1].Replace("'", "''") + strFix;
                        recordCount++;
                    }
                    else
                    {
                        columns += "," + arrNameValue[0];
                        values += "," + strFix + arrNameValue[1].Replace("'", "''") + strFix  ;
                    }
                }
            }
            return string.IsNullOrEmpty(columns) ? string.Empty : declare +" insert into "+dbInsertTableName+" ("+columns+") values("+values+")  \n";
        }

        /// <summary>
        /// 拼一条更新语句,字段之间用§分割，具体格式如下
        /// 字段1∝数据1§字段2∝数据2
        /// </summary>
        /// <param name="trainingClass"></param>
        /// <returns></returns>
        private string ConvertToOneUpdateSql(string trainingClass, string dbTableName)
        {
            // Turns one record into an UPDATE keyed on its ID field; "ID∝9§Price∝4§CreateUserID∝3"
            // gives " Update T set Price = '4' where  id= '9'".
            string[] arrClass = trainingClass.Split('§');
            StringBuilder strUpdate = new StringBuilder(" Update " + dbTableName + " set ");
            StringBuilder setBuilder = new StringBuilder();
            StringBuilder where = new StringBuilder();
            int recordCount = 0;
            foreach (string nameValue in arrClass)
            {
                string[] arrNameValue = nameValue.Split('∝');
                if (arrNameValue.Length == 2)
                {
                    if (arrNameValue[0].ToLower() == "id")
                    {
                        where.Append(" id= '" + arrNameValue[1].Replace("'", "''") + "'");
                    }
                    else if (arrNameValue[0].ToLower().IndexOf("createuserid") >= 0|| arrNameValue[0].ToLower().IndexOf("createtime") >= 0)
                    {
                        continue;//跳出本次循环
                    }
                    else
                    {
                        if (recordCount == 0)
                        {
                            setBuilder.Append(arrNameValue[0] + " = '" + arrNameValue[1].Replace("'", "''") + "'");
                            recordCount++;
                        }
                        else
                        {
                            setBuilder.Append("," + arrNameValue[0] + " = '" + arrNameValue[1].Replace("'", "''") + "'");
                        }
                    }
                }
            }
            // The leading space before "Update" separates this statement when results are
            // concatenated without separators.
            strUpdate.Append(setBuilder.ToString() + " where " + where.ToString());
            return strUpdate.ToString();
        }


        /// <summary>
        /// 拼一条插入或者更新语句,字段之间用§分割，具体格式如下
        /// 字段1∝数据1§字段2∝数据2
        /// 如果字段1为Id并且有数据，则进行更新操作，否则进行录入操作
        /// </summary>
        /// <param name="trainingClass"></param>
        private string ConvertToOneInsertUpdateSql(string trainingClass, string dbTableName, string otherFieldValue)
        {
            // Empty records return "" here, so a trailing '№' does not produce a statement made
            // only of the appended fields.
            if (string.IsNullOrEmpty(trainingClass))
            {
                return "";
            }
            // Appends the extra fields with one '§': "HouseID∝12" plus "ContractID∝5" and
            // "HouseID∝12§" plus the same both give "HouseID∝12§ContractID∝5".
            if (trainingClass.ToCharArray()[trainingClass.Length - 1].Equals('§'))
            {
                trainingClass += otherFieldValue;
            }
            else
            {
                trainingClass += "§" + otherFieldValue;
            }
            return ConvertToOneInsertUpdateSql(trainingClass, dbTableName);
        }

        /// <summary>
        /// 拼一条插入或者更新语句,字段之间用§分割，具体格式如下
        /// 字段1∝数据1§字段2∝数据2
        /// 如果字段1为Id并且有数据，则进行更新操作，否则进行录入操作
        /// </summary>
        /// <param name="trainingClass"></param>
        private string ConvertToOneInsertUpdateSql(string trainingClass, string dbTableName)
        {
            // Only a record that starts with "id∝" (any case) is treated as an update; an ID field
            // elsewhere in the record makes it an insert that includes the ID column.
            if (trainingClass.ToLower().IndexOf("id∝") == 0)
            {
                return ConvertToOneUpdateSql(trainingClass, dbTableName);
            }
            else
            {
                return ConvertToOneInsertSql(trainingClass, dbTableName);
            }
        }

        /// <summary>
        /// 拼插入或者更新多条记录语句,各记录之间以№分割，具体格式如下：
        /// 字段1∝数据1§字段2∝数据2№字段1∝数据3§字段2∝数据4
        /// </summary>
        /// <param name="trainingClasses"></param>
        /// <returns></returns>
        private string ConvertToAllInsertUpdateSql(string trainingClasses, string dbTableName)
        {
            // Splits on '№' and concatenates each record's statement; empty records produce ""
            // through ConvertToOneInsertSql.
            string sql = string.Empty;
            string[] arrClasses = trainingClasses.Split('№');
            foreach (string trainingClass in arrClasses)
            {
                sql += ConvertToOneInsertUpdateSql(trainingClass, dbTableName);
            }
            return sql;
        }

        /// <summary>
        /// 拼插入或者更新多条记录语句,各记录之间以№分割，具体格式如下：
        /// 字段1∝数据1§字段2∝数据2№字段1∝数据3§字段2∝数据4
        /// </summary>
        /// <param name="trainingClasses"></param>
        /// <returns></returns>
        public string ConvertToAllInsertUpdateSql(string trainingClasses, string dbTableName, string otherFieldValue)
        {
            // Same as the two-argument version, but each non-empty record first gets
            // otherFieldValue appended, which also becomes SET items for update records.
            string sql = string.Empty;
            string[] arrClasses = trainingClasses.Split('№');
            foreach (string trainingClass in arrClasses)
            {
                sql += ConvertToOneInsertUpdateSql(trainingClass, dbTableName, otherFieldValue);
            }
            return sql;
        }

        /// <summary>
        /// 拼插入多条记录语句,各记录之间以№分割，每条插入后接上指定的sql，具体格式如下：
        /// 字段1∝数据1§字段2∝数据2№字段1∝数据3§字段2∝数据4
        /// </summary>
        /// <param name="trainingClasses"></param>
        /// <param name="dbTableName"></param>
        /// <param name="otherFieldValue"></param>
        /// <param name="insertSqlBehind"></param>
        /// <returns></returns>
        public string ConvertToAllInsertSql(string trainingClasses, string dbTableName, string otherFieldValue, string insertSqlBehind)
        {
            // Skips update records and empty records, and appends insertSqlBehind after each
            // insert so follow-up SQL runs right after that insert.
            string sql = string.Empty;
            string[] arrClasses = trainingClasses.Split('№');
            foreach (string trainingClass in arrClasses)
            {
                if (trainingClass.ToLower().IndexOf("id∝") != 0/*非更新的标志*/ && !string.IsNullOrEmpty(trainingClass))
                {
                    sql += ConvertToOneInsertUpdateSql(trainingClass, dbTableName, otherFieldValue) + insertSqlBehind;
                }
            }
            return sql;
        }


        /// <summary>
        /// 校验逗号分隔的数字ID列表
        /// </summary>
        private string CheckIdList(string ids)
        {
            // Accepts integers separated by commas, with optional spaces and minus signs, and
            // returns the input unchanged; "12, -1,35" passes, while "", "12," or "1;2" throw
            // ArgumentException.
            if (!Regex.IsMatch(ids, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$"))
                throw new ArgumentException("ids");
            return ids;
        }

        /// <summary>
        /// 逗号分隔的编码列表逐项加单引号
        /// </summary>
        private string QuoteCodeList(string list)
        {
            // Trims each item, removes surrounding single quotes, doubles inner apostrophes and
            // re-quotes it; "A01, 'B02',C'3" gives 'A01','B02','C''3', and an empty string gives
            // ''.
            string[] items = list.Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = "'" + items[i].Trim().Trim('\'').Replace("'", "''") + "'";
            return string.Join(",", items);
        }

        /// <summary>
        /// 加单引号
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        private string AddSingleQuote(string Source)
        {
            // Wraps each comma-separated item in single quotes without trimming or escaping; "a,b"
            // gives 'a','b' and "" gives ''.
            string ReturnStr = "";
            int TempLong;
            TempLong = Source.Split(',').Length;//返回Source字符串中以逗号分隔的项数
            if ((Source.Length > 0) && (TempLong > 0))
            {
                for (int i = 0; i < TempLong; i++)
                {
                    ReturnStr = ReturnStr + "'" + Source.Split(',')[i].ToString() + "',";
                }
            }
            else
                ReturnStr = "'" + Source + "'";
            return ReturnStr.TrimEnd(',');

        }

        /// <summary>
        /// 修改合同的打票据编号
        /// </summary>
        /// <param name="contractId">租赁合同的id</param>
        /// <param name="plantRentBillNo">打印的合同租金编号</param>
        /// <returns></returns>
        public bool UpdatePlantRentBillNo(string contractId, string plantRentBillNo)
        {
            // Sets the printed bill number on the contract whose ContractID column (the contract
            // number, not the key) matches, and returns whether Execute's code is above 0.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE Wygl_Rent_RentContract SET PlantRentBillNo = @PlantRentBillNo WHERE ContractID = @ContractID;");
                ParameterList pl = new ParameterList();
                pl.addParameter("@PlantRentBillNo", SqlDbType.VarChar, 8000, plantRentBillNo);
                pl.addParameter("@ContractID", SqlDbType.VarChar, 8000, contractId);
                return DataSource.Execute(sb.ToString(), pl).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 获取免租日期段
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public System.Data.DataTable GetMulDisDate(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // The condition is appended after "1=1", so it must begin with "AND".
            sb.AppendFormat(" SELECT * FROM Wygl_Rent_RentContractFreeDate WITH (NOLOCK) WHERE 1=1 {0} ", condition);
            System.Data.DataTable dtDate = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), null, dtDate);
            return dtDate;
        }


        /// <summary>
        /// 自动计费给合同按照截止日期算，小于当前日期，自动变到期
        /// </summary>
        /// <returns></returns>
        public int SetContractClose()
        {
            StringBuilder sb = new StringBuilder();
            // Moves in-progress contracts (2) to expired (4) once the whole end day has passed: an
            // end date of day D at midnight switches after midnight at the start of D+1.
            sb.Append(" UPDATE dbo.Wygl_Rent_RentContract SET ContractStatus = 4 WHERE ContractStatus = 2 AND DATEADD(DAY,1,EndDate) < GETDATE() ");
            COSystemLib.Base.ReturnCode code = DataSource.Execute(sb.ToString(), null);
            return code.Code;
        }

        #region 接口

        public System.Data.DataTable GetMaterialType(string materialList)
        {
            StringBuilder sb = new StringBuilder();
            // For each listed material code, returns the code with values from
            // dbo.Get_StrArrayStrOfIndex applied to the class path plus the class ID (separator
            // '|', index 4) and to the class name path (separator '->', index 2); codes are quoted
            // by QuoteCodeList.
            sb.Append(" SELECT a.MaterialCode,dbo.Get_StrArrayStrOfIndex(b.AncestorID + Cast(a.MaterialClassID as varchar(50)) + '|','|',4) AS 'MaterialTypeCode',dbo.Get_StrArrayStrOfIndex(b.AncestorName,'->',2) AS 'MaterialType' FROM dbo.SH_Material a WITH(NOLOCK) ");
            sb.Append(" LEFT JOIN dbo.SH_MaterialClass b WITH(NOLOCK) ON a.MaterialClassID = b.ID ");
            sb.AppendFormat(" WHERE a.MaterialCode IN  ({0}) ", QuoteCodeList(materialList));
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        public int GoSubmit(long did)
        {
            StringBuilder sb = new StringBuilder();
            // Sets the contract to status 5, reads its contract number, then sends a review
            // message to every user in a role with rights on menu 303010001, the same menu Query
            // checks; it returns 1 without checking results.
            sb.Append(" UPDATE dbo.Wygl_Rent_RentContract SET ContractStatus = 5 WHERE id= "+did);
            SystemTimeMessage tm = new SystemTimeMessage();
            DataSource.Execute(sb.ToString(), null);
            sb = new StringBuilder();
            sb.Append(" SELECT ContractID FROM dbo.Wygl_Rent_RentContract WITH(NOLOCK) WHERE ID= " + did);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // Rows[0] requires the contract key to exist; otherwise the lookup throws after the
            // status update has already run.
            string text = "请审核合同【" + dt.Rows[0][0].ToString() + "】";
            sb = new StringBuilder();
            sb.Append("SELECT UserID FROM System_RoleUser WHERE RoleID IN (SELECT RoleID FROM System_RoleRight Where  MenuID ='303010001')");
            dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // Users found through several roles appear more than once in the result and receive
            // one message per row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                tm.add(dt.Rows[i][0].ToString(), "1", text, "javascript:void(0);", (string)null, (string)null, DateTime.Now.ToString(), DateTime.Now.ToString(), (string)null);
            }
            return 1;
        }

        /// <summary>
        /// 获取租赁编号、退料单号、报损单号
        /// </summary>
        /// <param name="contractId">租赁合同ID</param>
        public System.Data.DataTable GetBillStorageNo(string contractId)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the printed bill numbers and the outbound, return and loss bill IDs of one
            // contract by its key.
            sb.Append(" SELECT PlantRentBillNo,PlantRentBillNo1,PlantRentBillNo2,PlantRentReturnBillID,PlantRentBillID,PlantRentLossBillID FROM Wygl_Rent_RentContract  WITH(NOLOCK) WHERE ID = @ContractID ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.VarChar, 50, contractId);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 租赁退料时更新退料
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ReturnedBillID"></param>
        public void UpdateReturnedBill(string ID, string ReturnedBillID)
        {
            StringBuilder sb = new StringBuilder();
            // Stores the return bill ID and copies that bill's ReturnBillNo into PlantRentBillNo1;
            // if no bill matches, the number becomes NULL.
            sb.Append(" UPDATE Wygl_Rent_RentContract SET PlantRentReturnBillID = @ReturnedBillID,PlantRentBillNo1=(SELECT ReturnBillNo FROM SH_Material_Returned WHERE ID =@ReturnedBillID)  WHERE ID = @ID ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ReturnedBillID", SqlDbType.VarChar, 50, ReturnedBillID);
            pl.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            DataSource.Execute(sb.ToString(), pl);
        }

        /// <summary>
        /// 租赁出库时更新出库信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ReturnedBillID"></param>
        public void UpdateOutBill(string ID, string ReturnedBillID)
        {
            StringBuilder sb = new StringBuilder();
            // Stores the outbound bill ID in PlantRentBillID and copies its ReturnBillNo from
            // SH_StoreHouseBill into PlantRentBillNo.
            sb.Append(" UPDATE Wygl_Rent_RentContract SET PlantRentBillID = @ReturnedBillID,PlantRentBillNo=(SELECT ReturnBillNo FROM SH_StoreHouseBill WHERE ID =@ReturnedBillID)  WHERE ID = @ID ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ReturnedBillID", SqlDbType.VarChar, 50, ReturnedBillID);
            pl.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            DataSource.Execute(sb.ToString(), pl);
        }
         
        #endregion

        private enum SubjectCode : int
        {
            Add = 1,
            Check = 2,
            UnCheck = 3,
            Modify = 4,
            Stop = 5,
            UnStop = 6,
            Expire = 7,
            Delete = 8,
        }

    }
}
