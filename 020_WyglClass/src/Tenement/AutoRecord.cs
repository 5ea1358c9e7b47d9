/*
 * Reads and writes vehicle records kept against houses and customers, plus vehicle reservations,
 * by building SQL Server statements as strings and running them through DataSource.Query or
 * DataSource.Execute. The listing queries scope rows by the '|'-separated AncestorID path stored
 * on CRM_HouseInfo, so a house ID matches that house and everything beneath it. Several of them
 * also restrict rows to houses linked to an operator through crm_operatorhouse, usually the
 * session's UserID. The two BindAutoRecord overloads branch inside the batch on whether the house
 * has a current sale, and then split vehicles into that customer's and everyone else's. Caller
 * text placed between quotes passes through SqlText, long IDs are concatenated directly,
 * caller-supplied Condition and strWhere fragments are appended as given, and a few lookups by
 * customer use a ParameterList instead.
 */
using System;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户车辆
    /// </summary>
    public class AutoRecord
    {
        /// <summary>
        /// Has no fields or setup; every method builds and runs its own statement, so instances
        /// carry nothing from one call to the next.
        /// </summary>
        public AutoRecord()
        {
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit between quotes in a SQL literal, e.g.
            // a'b becomes a''b. A null input returns null, and concatenating null adds nothing, so
            // the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 是否销售
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public bool IsSales(long HouseID)
        {
            try
            {
                // HouseID is a long, so it is concatenated without quotes; TenementStatus '1'
                // marks the sale rows that the other queries here, and the 当前房产 label in
                // FindHouseListByCustomer, treat as current.
                string strSql = "select * from Wygl_Tenement_Sales where HouseID=" + HouseID + " and TenementStatus='1'";
                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                // A negative code is raised as an exception only so that the catch below turns it
                // into false.
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                // Returns true only for exactly one matching row; zero rows, and also two or more
                // current sale rows for the same house, give false.
                if (DT.Rows.Count == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Every failure is reported as false, so a caller cannot tell an unsold house from
                // a failed query.
                return false;
            }
        }
        /// <summary>
        /// 获取房产下的车辆记录
        /// </summary>
        /// <param name="HouseID">房产标识</param>
        /// <param name="Condition">查询车辆过滤条件</param>
        /// <returns></returns>
        public System.Data.DataTable FindAutoRecord(string HouseID, string Condition)
        {
            try
            {
                // Joins each vehicle to its customer (b), its owning customer (s, falling back to
                // the free-text carOwnerCustomerName), its house (y), its parking space (pp) and
                // type and colour names from System_ParamValue, where each ParamTypeID literal
                // picks the parameter list a lookup reads. The crm_operatorhouse join matches when
                // the operator's house lies under y or y lies under it; the where test on
                // operatorcode then drops unmatched rows, so the left join acts as a filter, and a
                // vehicle matching several operator rows is returned once per match.
                string strSql = "select b.CustomerName,isnull(s.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,isnull(y.HouseName,'') HouseName ,a.AutoID,a.SiteID,a.AutoBodyID,a.AutoMotorID,a.Remark,\n"
                   + "	pv.ParamValueName AutoTypeName,pu.ParamValueName AutoColorName,isnull(pp.HouseName,'') ParkingSpaceName ,a.IsUsing from Wygl_Tenement_AutoRecord a \n"
                   + " left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID \n"
                   + " left join Wygl_Tenement_CustomerInfo s on a.OwnerCustomerID =s.ID  left join CRM_RoomInfo c on c.HouseID = a.HouseID \n"
                   + " left join CRM_HouseInfo y on y.ID = a.HouseID \n"
                   + " left join CRM_HouseInfo pp on pp.ID = a.ParkingSpaceID \n"
                   + " left join System_ParamValue pv on a.AutoTypeID = pv.ParamValueID and pv.ParamTypeID='30250005' \n"
                   + " left join System_ParamValue pu on a.AutoColorID = pu.ParamValueID and pu.ParamTypeID='30250000' \n"
                   + " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n"
                   + "  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n "
                   + "where   x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + " and isnull(y.isDelete,0)=0 \n";
                // Both empty and "0" mean no house filter. Otherwise y is kept when HouseID is y
                // itself or one of its ancestors: with y.AncestorID '|1|5|' and y.id 12 the tested
                // text is '|1|5|12|', which matches HouseID 5 or 12 but not 2.
                if (HouseID != "" && HouseID != "0")
                {
                    strSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + SqlText(HouseID) + "|%' ) \n";
                }
                // Condition is appended after the where clause exactly as given, so it must begin
                // with a connector such as ' and ' and cannot add its own where; empty or null
                // adds nothing.
                strSql += Condition;

                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                return DT;

            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so the original type
                // and stack are not passed on; this also covers a missing HttpContext or session
                // UserID, which fails while the statement is being built.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取房产下的车辆记录,专用于导出借口200，117
        /// </summary>
        /// <param name="HouseID">房产标识</param>
        /// <param name="Condition">查询车辆过滤条件</param>
        /// <returns></returns>
        public System.Data.DataTable FindAutoRecord117(string HouseID, string Condition)
        {
            try
            {
                // Same scope, operator filter and deleted-house test as FindAutoRecord(string,
                // string), but with Chinese column aliases, phones from
                // Wygl_Tenement_IndividualInfo, the registering user from System_Users and the
                // package name from lookup sp1. Each date goes through isnull(...,'') and convert
                // to datetime and is shown only if later than '1900': a null or empty date becomes
                // the 1900-01-01 base, fails the test and prints as ''. Shown dates use style 120,
                // yyyy-mm-dd, and the parking validity column joins begin and end with '~', so
                // only an end date shows as '~' plus that date. IsUsing null or 0 prints 否,
                // anything else 是.
                string strSql = @"select a.AutoID as 车牌号码,isnull(sp1.ParamValueName,'') 车辆类型,b.CustomerName 业主名称,isnull(b3.MobilePhone,'') 业主电话,isnull(b2.HouseName,'') 住宅,isnull(s.CustomerName,a.carOwnerCustomerName)  车主名称,isnull(s2.MobilePhone,'') 联系电话 ,
	isnull(pp.HouseName,'') 停车位,case when isnull(a.IsUsing,0)=0 then '否' else '是' end 是否使用,isnull(pv.ParamValueName,'') 车辆型号,case when convert(datetime,isnull(a.RegisterDate,''))>'1900' then convert(varchar(10),a.RegisterDate,120) else '' end 登记日期 , 
 case when convert(datetime,isnull(a.ParkingExpiryBeginDate,''))>'1900' then convert(varchar(10),a.ParkingExpiryBeginDate,120) else '' end +'~'+case when convert(datetime,isnull(a.ParkingExpiryEndDate,''))>'1900' then convert(varchar(10),a.ParkingExpiryEndDate,120) else '' end as 车位有效期,isnull(su.UserName,'') 登记人 from Wygl_Tenement_AutoRecord a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Crm_HouseInfo b2 with(nolock) on b2.ID = b.HouseID 
 left join Wygl_Tenement_IndividualInfo b3 with(nolock) on b3.CustomerID = b.ID 
 left join Wygl_Tenement_CustomerInfo s with(nolock)  on a.OwnerCustomerID =s.ID 
 left join Wygl_Tenement_IndividualInfo s2 with(nolock) on s2.CustomerID = s.ID 
 left join CRM_RoomInfo c with(nolock)  on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock)  on y.ID = a.HouseID 
 left join CRM_HouseInfo pp with(nolock)  on pp.ID = a.ParkingSpaceID 
 left join System_Users su with(nolock) on su.UserID=a.OperatorID 
 left join System_ParamValue pv with(nolock)  on a.AutoTypeID = pv.ParamValueID and pv.ParamTypeID='30250005' 
 left join System_ParamValue pu with(nolock)  on a.AutoColorID = pu.ParamValueID and pu.ParamTypeID='30250000' 
 left join System_ParamValue sp1 with(nolock)  on a.PackageName = sp1.ParamValueID and sp1.ParamTypeID='30250001' 
 Left join crm_operatorhouse x with(nolock)  on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where   x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + " and isnull(y.isDelete,0)=0 \n";
                // Same house filter as FindAutoRecord(string, string): empty or "0" skips it,
                // otherwise only rows at or under HouseID are kept.
                if (HouseID != "" && HouseID != "0")
                {
                    strSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + SqlText(HouseID) + "|%' ) \n";
                }
                // Appended raw, as in FindAutoRecord(string, string), so Condition must begin with
                // a connector.
                strSql += Condition;

                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                return DT;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 查询客户车辆
        /// </summary>
        /// <param name="customerID">客户标识</param>
        /// <returns></returns>
        public System.Data.DataTable FindAutoRecordByCustomer(long customerID)
        {
            // Returns only vehicles with IsUsing 1 for the given customer, adding colour and type
            // names, the owner name (falling back to carOwnerCustomerName), the room's charge area
            // and status and the parking space name; Summary is a constant empty column. A house
            // with several CRM_RoomInfo rows repeats the vehicle once per room row.
            string strSql = @"
                 Select A.*,P.ParamValueName As ColorName ,PV.ParamValueName As AutoTypeName,isnull(C.CustomerName,a.carOwnerCustomerName) As CarCustomerName, 
                 R.ChargeArea,R.RoomStatus,'' as Summary,CH.HouseName as ParkingSpaceName 
                 From Wygl_Tenement_AutoRecord A 
                 Left Join System_ParamValue P On P.ParamTypeID = 30250000 And A.AutoColorID=P.ParamValueID  
                 Left Join System_ParamValue PV On PV.ParamTypeID = 30250005 And A.AutoTypeID=PV.ParamValueID  
                 Left Join CRM_HouseInfo CH On CH.ID = ParkingSpaceID 
                 Left Join Wygl_Tenement_CustomerInfo C On A.OwnerCustomerID=C.ID  Left Join CRM_RoomInfo  R On A.HouseID=R.HouseID 
                 Left Join Crm_HouseInfo y On A.HouseID=y.ID 
                 Where 1=1 and a.IsUsing=1  And  A.CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            // The customer ID is passed as a BigInt parameter rather than concatenated into the
            // text.
            pl.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, customerID);
            System.Data.DataTable DT = new System.Data.DataTable();
            ReturnCode rr = DataSource.Query(strSql, pl, DT);
            return DT;
        }


        /// <summary>
        /// 获取客户物业列表
        /// </summary>
        /// <param name="customerID">客户编号</param>
        /// <returns></returns>
        public System.Data.DataTable FindHouseListByCustomer(long customerID)
        {
            // Unions three sources of houses for the customer: sale rows (IdentityType '0', 当前房产
            // when TenementStatus is 1), rent rows where the customer is the tenant ('2', 当前房产
            // when IsCeased is 1), and current sale houses of another customer to whom this one is
            // linked through CRM_CustomerRelation and Wygl_Tenement_CustomerFamily with IsOwner 0
            // or null ('1', empty status). UNION drops only rows identical in all three columns,
            // so one house can still appear twice with different IdentityType or status values.
            string strSql = @"
                select a.HouseID,'0' as IdentityType,case when a.TenementStatus=1 then '当前房产' else '历史房产' end as HouseStatus from Wygl_Tenement_Sales a with(nolock)
                where a.CustomerID=@CustomerID
                union
                select a.HouseID,'2' as IdentityType, case when a.IsCeased=1 then '当前房产' else '历史房产' end as HouseStatus from Wygl_Tenement_RentMaster a with(nolock)
                where  a.RentCustomerID=@CustomerID
                union
                select e.HouseID,'1' as IdentityType,'' as HouseStatus from CRM_CustomerRelation a with(nolock)
                inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.CustomerID
                inner join Wygl_Tenement_CustomerFamily c with(nolock) on a.CustomerFamilyID=c.id and b.ID=c.customerID
                inner join Wygl_Tenement_CustomerInfo d with(nolock) on a.AnotherCustomerID=d.CustomerID
                inner join Wygl_Tenement_Sales e with(nolock) on b.ID=e.CustomerID
                where isnull(IsOwner,'0')=0 and e.TenementStatus=1 and d.ID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, customerID);
            System.Data.DataTable DT = new System.Data.DataTable();
            ReturnCode rr = DataSource.Query(strSql, pl, DT);
            return DT;
        }
        /// <summary>
        /// 获取客户群组负责人列表
        /// </summary>
        /// <param name="customerID">客户编号</param>
        /// <returns></returns>
        public System.Data.DataTable FindAutoGroupLeaderByCustomer(long customerID)
        {
            // Returns Name and Phone for each Wygl_Tenement_GroupLeader row of the customer; a
            // customer with none gives an empty table.
            string strSql = @"
                  select Name,Phone from Wygl_Tenement_GroupLeader with(nolock) where CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, customerID);
            System.Data.DataTable DT = new System.Data.DataTable();
            ReturnCode rr = DataSource.Query(strSql, pl, DT);
            return DT;
        }


        /// <summary>
        /// 查询客户车辆
        /// </summary>
        /// <param name="HouseID">房产标识</param>
        /// <returns></returns>
        public System.Data.DataTable BindAutoRecord(long HouseID, string Flag, string AutoID, string SiteID, string CustomerName, string OwnerCustomerName, string IsParkingSpace, string IsUsing, string AutoType)
        {
            // Optional filters shared by every branch of the batch below; an empty argument skips
            // its filter. Text filters are substring matches, so AutoID 'A1' keeps any plate
            // containing A1. A null argument is not skipped: it yields like '%%', which keeps
            // every non-null value.
            string strWhere = "";
            if (AutoID != "")
                strWhere += " and a.AutoID like '%" + SqlText(AutoID) + "%' \n";
            if (SiteID != "")
                strWhere += " and a.SiteID like '%" + SqlText(SiteID) + "%' \n";
            if (CustomerName != "")
                strWhere += " and b.CustomerName like '%" + SqlText(CustomerName) + "%' \n";
            // Matches either the linked owning customer (c) or the free-text carOwnerCustomerName,
            // the same pair the OwnerCustomerName column is built from.
            if (OwnerCustomerName != "")
                strWhere += " and (c.CustomerName like '%" + SqlText(OwnerCustomerName) + "%' or  a.carOwnerCustomerName like '%" + SqlText(OwnerCustomerName) + "%') \n";
            // Only "0" and "1" filter on IsUsing, with null counted as 0; any other value,
            // including empty, returns both.
            if (IsUsing == "0")
                strWhere += " and isnull(a.IsUsing,0) = 0 \n";
            if (IsUsing == "1")
                strWhere += " and isnull(a.IsUsing,0) = 1 \n";
            // ParkingSpaceID 0 means no parking space, the value the shorter AddAutoRecord and
            // EditAutoRecord overloads store; "1" keeps vehicles with a space, and any other value
            // applies no filter.
            if (IsParkingSpace == "0")
            {
                strWhere += " and a.ParkingSpaceID = 0 \n";
            }
            if (IsParkingSpace == "1")
            {
                strWhere += " and a.ParkingSpaceID <> 0 \n";
            }
            // Filters on the type name through alias d, which every branch of the batch below
            // defines.
            if (AutoType != "")
            {
                strWhere += " and d.ParamValueName like '%" + SqlText(AutoType) + "%' \n";
            }

            try
            {
                // The result comes from one T-SQL batch whose branch is chosen on the server. With
                // no current sale for HouseID, every vehicle whose house (y) or parking space (e)
                // lies at or under HouseID is returned. The inner join on y drops vehicles whose
                // HouseID has no CRM_HouseInfo row, while the parking space is optional.
                string strSql = " if not exists(select * from Wygl_Tenement_Sales where HouseID=" + HouseID + " and TenementStatus='1') \n"
                                               + " begin \n"
                                               + "select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, \n"
                                               + "d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName,y.HouseName,sp.ParamValueName ColorName \n"
                                               + "from Wygl_Tenement_AutoRecord a  with(nolock) \n"
                                               + "left join Wygl_Tenement_CustomerInfo b with(nolock)  on a.CustomerID = b.ID \n"
                                               + "left join Wygl_Tenement_CustomerInfo c with(nolock)  on a.OwnerCustomerID = c.ID \n"
                                               + "left join System_ParamValue d with(nolock)  on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' \n"
                                               + "left join System_ParamValue sp  with(nolock)  on a.AutoColorID = sp.ParamValue and sp.ParamTypeID='30250000' \n"
                                               + "left join CRM_HouseInfo e with(nolock)  on a.ParkingSpaceID = e.ID \n"
                                               + "inner join CRM_HouseInfo y  with(nolock)  on a.HouseID = y.ID \n"
                                               + "left join System_users f  with(nolock)  on a.OperatorID = f.UserID \n"
                                               + "where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' )\n";
                if (IsParkingSpace == "0")
                {
                    strSql += " and a.ParkingSpaceID = 0 \n";
                }
                if (IsParkingSpace == "1")
                {
                    strSql += " and a.ParkingSpaceID <> 0 \n";
                }
                if (strWhere != "")
                    strSql += strWhere;
                // Each branch ends with its own ordering by the house's OrderStr, so the filters
                // have to be appended before it.
                strSql += "order by y.OrderStr  \n";

                // With a current sale, @CustomerID takes that sale's CustomerID. Flag is compared
                // inside T-SQL, so Flag "0" becomes if ('0'='0') and returns the other customers'
                // vehicles under HouseID; any other Flag, including empty, falls to the branch
                // that returns only that customer's vehicles.
                strSql += " end \n else \n begin \n"
                    + " declare @CustomerID bigint \n "
                    + " select @CustomerID = CustomerID from Wygl_Tenement_Sales with(nolock)  where HouseID=" + HouseID + " and TenementStatus='1'  \n "
                    + "if ('" + SqlText(Flag) + "'='0') \n"
                       + "begin \n"
                        + "select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, \n"
                        + "d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName ,y.HouseName,sp.ParamValueName ColorName \n"
                        + "from Wygl_Tenement_AutoRecord a  with(nolock)  \n"
                        + "left join Wygl_Tenement_CustomerInfo b with(nolock)  on a.CustomerID = b.ID \n"
                        + "left join Wygl_Tenement_CustomerInfo c with(nolock)  on a.OwnerCustomerID = c.ID \n"
                        + "left join System_ParamValue d with(nolock)  on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' \n"
                        + "left join System_ParamValue sp  with(nolock)  on a.AutoColorID = sp.ParamValue and sp.ParamTypeID='30250000' \n"
                        + "left join CRM_HouseInfo e with(nolock)  on a.ParkingSpaceID = e.ID \n"
                        + "inner join CRM_HouseInfo y with(nolock)  on a.HouseID = y.ID \n"
                        + "left join System_users f  with(nolock)  on a.OperatorID = f.UserID \n"
                        + "where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) and a.CustomerID<>@CustomerID ";
                if (strWhere != "")
                    strSql += strWhere;
                strSql += "order by y.OrderStr  \n";

                // A vehicle with a null CustomerID satisfies neither this = test nor the <> test
                // above, so it appears only when the house has no current sale.
                strSql += "end \n else \n begin \n"
                       + "select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, \n"
                       + "d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName,y.HouseName,sp.ParamValueName ColorName \n"
                       + "from Wygl_Tenement_AutoRecord a  with(nolock)  \n"
                       + "left join Wygl_Tenement_CustomerInfo b with(nolock)  on a.CustomerID = b.ID \n"
                       + "left join Wygl_Tenement_CustomerInfo c with(nolock)  on a.OwnerCustomerID = c.ID \n"
                       + "left join System_ParamValue d with(nolock)  on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' \n"
                       + "left join System_ParamValue sp  with(nolock)  on a.AutoColorID = sp.ParamValue and sp.ParamTypeID='30250000' \n"
                       + "left join CRM_HouseInfo e with(nolock)  on a.ParkingSpaceID = e.ID \n"
                       + "inner join CRM_HouseInfo y with(nolock)  on a.HouseID = y.ID \n"
                       + "left join System_users f  with(nolock)  on a.OperatorID = f.UserID \n"
                       + "where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) and a.CustomerID=@CustomerID ";
                if (strWhere != "")
                    strSql += strWhere;
                strSql += "order by y.OrderStr  \n";

                // Closes the Flag else block and then the outer sale else block; each begin opened
                // above needs its end here.
                strSql += " end \n end \n";

                System.Data.DataTable DT = new System.Data.DataTable();
                // Only one branch runs on the server, so DT receives a single result set.
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                return DT;
            }
            catch (Exception ex)
            {
                // Adds a fixed Chinese prefix for a failed vehicle query and keeps only the inner
                // message.
                throw new Exception("查询客户车辆失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 查询客户车辆-分页
        /// </summary>
        /// <param name="HouseID">房产标识</param>
        /// <returns></returns>
        public System.Data.DataTable BindAutoRecord(int pageSize, int currentPage, out int totalCount, long HouseID, string Flag, string AutoID, string SiteID, string CustomerName, string OwnerCustomerName, string IsParkingSpace, string IsUsing, string AutoType, string sParkingExpiryEndDate, string noCar)
        {
            // Builds the same optional filters as the unpaged BindAutoRecord, plus
            // sParkingExpiryEndDate; an empty string skips any filter, while null skips only the
            // date filter.
            string strWhere = "";
            if (AutoID != "")
                strWhere += " and a.AutoID like '%" + SqlText(AutoID) + "%' \n";
            if (SiteID != "")
                strWhere += " and a.SiteID like '%" + SqlText(SiteID) + "%' \n";
            if (CustomerName != "")
                strWhere += " and b.CustomerName like '%" + SqlText(CustomerName) + "%' \n";
            if (OwnerCustomerName != "")
                strWhere += " and (c.CustomerName like '%" + SqlText(OwnerCustomerName) + "%' or  a.carOwnerCustomerName like '%" + SqlText(OwnerCustomerName) + "%') \n";
            if (IsUsing == "0")
                strWhere += " and isnull(a.IsUsing,0) = 0 \n";
            if (IsUsing == "1")
                strWhere += " and isnull(a.IsUsing,0) = 1 \n";
            if (IsParkingSpace == "0")
            {
                strWhere += " and a.ParkingSpaceID = 0 \n";
            }
            if (IsParkingSpace == "1")
            {
                strWhere += " and a.ParkingSpaceID <> 0 \n";
            }
            if (AutoType != "")
            {
                strWhere += " and d.ParamValueName like '%" + SqlText(AutoType) + "%' \n";
            }
            // Keeps parking that ends before the start of the day after the given date, so the
            // whole given day counts: for a date D the bound is D+1 formatted yyyy-mm-dd by style
            // 121, and an end at any time on D passes.
            if (!string.IsNullOrEmpty(sParkingExpiryEndDate))
            {
                strWhere += " and a.ParkingExpiryEndDate < convert(varchar(10),DATEADD(day,1,'" + SqlText(sParkingExpiryEndDate) + "'),121) \n";
            }

            try
            {
                StringBuilder SBSQL = new StringBuilder();
                StringBuilder SBWHERE = new StringBuilder();
                StringBuilder sb = new StringBuilder();
                StringBuilder sbParkingSpace = new StringBuilder();

                // noCar "0" lists vehicles, starting from Wygl_Tenement_AutoRecord and requiring a
                // house row through the inner join on y. Any other value starts from
                // CRM_HouseInfo, so houses with no vehicle still give a row with null vehicle
                // columns.
                if (noCar == "0")
                {
                    sb.AppendLine(" from Wygl_Tenement_AutoRecord a  with(nolock)  ");
                    sb.AppendLine(" left join Wygl_Tenement_CustomerInfo b  with(nolock)  on a.CustomerID = b.ID  ");
                    sb.AppendLine(" left join Wygl_Tenement_CustomerInfo c  with(nolock)  on a.OwnerCustomerID = c.ID  ");
                    sb.AppendLine(" left join System_ParamValue d  with(nolock)  on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005'  ");
                    sb.AppendLine(" left join CRM_HouseInfo e  with(nolock)  on a.ParkingSpaceID = e.ID  ");
                    sb.AppendLine(" inner join CRM_HouseInfo y  with(nolock)  on a.HouseID = y.ID  ");
                    sb.AppendLine(" left join System_users f  with(nolock)  on a.OperatorID = f.UserID  ");
                    sb.AppendLine(" left join Wygl_Tenement_GroupInfo cg with(nolock) on a.CustomerID=cg.CustomerID");
                    sb.AppendLine(" left join Wygl_Tenement_IndividualInfo ci with(nolock) on a.CustomerID=ci.CustomerID");
                    sb.AppendLine("  where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) ");
                }
                else
                {
                    sb.AppendLine(" from CRM_HouseInfo y  with(nolock)   ");
                    sb.AppendLine(" left join Wygl_Tenement_AutoRecord a  with(nolock)   on a.HouseID = y.ID ");
                    sb.AppendLine(" left join Wygl_Tenement_CustomerInfo b  with(nolock)  on a.CustomerID = b.ID  ");
                    sb.AppendLine(" left join Wygl_Tenement_CustomerInfo c  with(nolock)  on a.OwnerCustomerID = c.ID  ");
                    sb.AppendLine(" left join Wygl_Tenement_CustomerInfo i  with(nolock)  on i.HouseID = y.ID  ");
                    sb.AppendLine(" left join System_ParamValue d  with(nolock)  on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005'  ");
                    sb.AppendLine(" left join CRM_HouseInfo e  with(nolock)  on a.ParkingSpaceID = e.ID  ");
                    sb.AppendLine(" left join System_users f  with(nolock)  on a.OperatorID = f.UserID  ");
                    // When there is no vehicle, or its customer ID is null or not positive, the
                    // contact joins fall back to i, the customer whose HouseID is this house;
                    // several such customers multiply the house row.
                    sb.AppendLine(" left join Wygl_Tenement_GroupInfo cg with(nolock) on case when b.ID>0 then b.ID else i.ID end =cg.CustomerID");
                    sb.AppendLine(" left join Wygl_Tenement_IndividualInfo ci with(nolock) on case when b.ID>0 then b.ID else i.ID end=ci.CustomerID");
                    sb.AppendLine("  where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) ");
                    // Limits house-centric rows to reskind 5 or 9; the vehicle-centric mode has no
                    // such limit.
                    sb.AppendLine("  and  y.reskind in(5,9)");
                }

                // The filters go into sb, whose text is copied into both the page query and the
                // count query so the total and the page share the same conditions. In
                // house-centric mode a filter on a vehicle column such as AutoID or IsUsing "1" is
                // not true where a is null and so drops houses without vehicles.
                if (strWhere != "")
                {
                    sb.AppendLine(strWhere);
                }
                // sbParkingSpace holds only the parking condition so the no-sale branch below can
                // place it after both the page query and the count query.
                if (IsParkingSpace == "0")
                {
                    sbParkingSpace.AppendLine(" and a.ParkingSpaceID = 0  ");
                }
                if (IsParkingSpace == "1")
                {
                    sbParkingSpace.AppendLine(" and a.ParkingSpaceID <> 0  ");
                }

                // SBSQL opens a derived table whose rows are numbered by y.OrderStr; its where
                // clause is left open so branch conditions can be appended before SBWHERE closes
                // it.
                SBSQL.AppendLine(" select * from ( ");
                if (noCar == "0")
                {
                    SBSQL.AppendLine(" select row_number()over (order by y.OrderStr ) rowIndex,a.ID,a.AutoID,a.SiteID,a.CarOwnerPhone,a.IsUsing,a.RegisterDate,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,b.CustomerKind, ");
                }
                else
                {
                    // In house-centric mode customer name and kind fall back to i when the vehicle
                    // has no customer row.
                    SBSQL.AppendLine(" select row_number()over (order by y.OrderStr ) rowIndex,a.ID,a.AutoID,a.SiteID,a.CarOwnerPhone,a.IsUsing,a.RegisterDate,b.CustomerID CustomerNum,isnull(b.CustomerName,i.CustomerName) CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,isnull(b.CustomerKind,i.CustomerKind) CustomerKind, ");
                }
                // Parking validity is shown as begin~end in yyyy-mm-dd form, and phone columns
                // come from the individual (ci) and group (cg) records of the customer.
                SBSQL.AppendLine(" d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName,y.HouseName,convert(varchar(10),a.ParkingExpiryBeginDate,121)+'~'+convert(varchar(10),a.ParkingExpiryEndDate,121) as ParkingExpiryDate,ci.WorkPhone,ci.HomePhone,ci.MobilePhone,cg.LinkPhone,cg.linkFax,cg.LinkMobilePhone ");
                SBSQL.AppendLine(sb.ToString());
                // SBWHERE closes the derived table as info and keeps one page, then starts a
                // second statement that counts rows over the same from and where text.
                SBWHERE.AppendLine(" )info ");
                // currentPage is zero-based: pageSize 20 with currentPage 0 keeps rowIndex 1 to
                // 20, and currentPage 2 keeps 41 to 60. A page past the end gives an empty first
                // table while the count is still filled.
                SBWHERE.AppendLine(" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));

                // The count statement also ends with an open where clause, which is why each
                // branch appends its condition once after SBSQL and again after SBWHERE.
                SBWHERE.AppendLine(" select COUNT(1) ");
                SBWHERE.AppendLine(sb.ToString());

                // sb is reused for the final batch; its from and where text has already been
                // copied into SBSQL and SBWHERE.
                sb.Clear();

                // Same server-side branching as the unpaged overload: no current sale returns all
                // matches, otherwise Flag chooses between the other customers' vehicles and the
                // sale customer's.
                sb.AppendLine("  if not exists(select 1 from Wygl_Tenement_Sales  with(nolock)  where HouseID=" + HouseID + " and TenementStatus='1') ");
                sb.AppendLine(" begin \n");
                sb.AppendLine(SBSQL.ToString());
                sb.AppendLine(sbParkingSpace.ToString());
                sb.AppendLine(SBWHERE.ToString());
                sb.AppendLine(sbParkingSpace.ToString());
                sb.AppendLine(" end \n");

                sb.AppendLine(" else \n");
                sb.AppendLine(" begin \n");
                sb.AppendLine(" declare @CustomerID bigint \n");
                sb.AppendLine(" select @CustomerID = CustomerID from Wygl_Tenement_Sales  with(nolock)  where HouseID=" + HouseID + " and TenementStatus='1' \n");
                // Flag is compared inside T-SQL, so Flag "0" becomes if ('0'='0') and picks the
                // branch excluding the sale customer; any other Flag picks the branch with only
                // that customer.
                sb.AppendLine(" if ('" + SqlText(Flag) + "'='0') \n");
                sb.AppendLine("  begin \n");
                sb.AppendLine(SBSQL.ToString());
                // This copy lands inside the page query's where clause just before SBWHERE closes
                // it; the copy after SBWHERE applies the same test to the count.
                sb.AppendLine(" and a.CustomerID<>@CustomerID ");
                sb.AppendLine(SBWHERE.ToString());
                sb.AppendLine(" and a.CustomerID<>@CustomerID ");
                sb.AppendLine(" end \n");

                sb.AppendLine(" else \n");
                sb.AppendLine(" begin \n");
                sb.AppendLine(SBSQL.ToString());
                sb.AppendLine(" and a.CustomerID=@CustomerID ");
                sb.AppendLine(SBWHERE.ToString());
                sb.AppendLine(" and a.CustomerID=@CustomerID ");
                sb.AppendLine(" end \n");

                sb.AppendLine(" end \n");

                System.Data.DataSet Ds = new System.Data.DataSet();
                // Whichever branch runs emits two result sets, the page and then the count, so
                // they arrive as Tables[0] and Tables[1].
                DataSource.Query(sb.ToString(), Ds);
                // The count statement returns one row with one value, converted to int by
                // PublicFuction.CNullToInt.
                totalCount = PublicFuction.CNullToInt(Ds.Tables[1].Rows[0][0]);

                return Ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("查询客户车辆失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 保存车辆信息
        /// </summary>
        /// <param name="CustomerID">房产的客户标识</param>
        /// <param name="HouseID">房产标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        /// <returns>新建的记录标识</returns>
        public string AddAutoRecord(long CustomerID, long HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark)
        {
            // Delegates with ParkingSpaceID 0, the value the listing filters read as no parking
            // space.
            return AddAutoRecord(CustomerID, HouseID, SiteID, AutoID, AutoBodyID, AutoMotorID, AutoColorID, AutoTypeID, OwnerCustomerID, Remark, 0);
        }

        /// <summary>
        /// 保存车辆信息
        /// </summary>
        /// <param name="CustomerID">房产的客户标识</param>
        /// <param name="HouseID">房产标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        /// <param name="ParkingSpaceID">车位编号</param>
        /// <returns>新建的记录标识</returns>
        public string AddAutoRecord(long CustomerID, long HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark, long ParkingSpaceID)
        {
            try
            {
                // The insert and the identity read run in one batch so SCOPE_IDENTITY returns the
                // ID generated by this insert; the final select hands it back as a one-row MaxID
                // table. OperatorID comes from the session UserID and CreateDate is the server's
                // getdate().
                string strSql = "declare @MaxID bigint \n"
                    + "insert into Wygl_Tenement_AutoRecord(CustomerID,HouseID,SiteID,AutoID,AutoBodyID,AutoMotorID,AutoColorID,AutoTypeID,OwnerCustomerID,Remark,ParkingSpaceID,OperatorID,CreateDate) \n"
                    + "values(" + CustomerID + "," + HouseID + ",'" + SqlText(SiteID) + "','" + SqlText(AutoID) + "','" + SqlText(AutoBodyID) + "','" + SqlText(AutoMotorID) + "','" + SqlText(AutoColorID) + "','" + SqlText(AutoTypeID) + "'," + OwnerCustomerID + ",'" + SqlText(Remark) + "'," + ParkingSpaceID.ToString() + "," + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",getdate()) \n"
                    + "select @MaxID=SCOPE_IDENTITY() \n"
                    + "select @MaxID MaxID";
                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                // Returns the new record's ID as a string.
                return COSystemLib.Base.PublicFuction.CNullToStr(DT.Rows[0]["MaxID"]);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 保存车辆信息
        /// </summary>
        /// <param name="CustomerID">房产的客户标识</param>
        /// <param name="HouseID">房产标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        /// <param name="ParkingSpaceID">车位编号</param>
        /// <param name="IsUsing">是否使用</param>
        /// <param name="CarOwnerCustomerName">车主名称</param>
        /// <param name="IcCard">IC卡</param>
        /// <param name="RegisterDate">登记时间</param>
        /// <param name="ParkingExpiryBeginDate">车位开始有效期</param>
        /// <param name="ParkingExpiryEndDate">车位到期日期</param>
        /// <param name="CarOwnerPhone">车主联系电话</param>
        /// <param name="UseCustomerName">车实际使用者</param>
        /// <param name="CarRoomNo">车房号</param>
        /// <param name="PackageName">包月分类</param>
        /// <returns>新建记录的标识</returns>
        public string AddAutoRecord(long CustomerID, long HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark, long ParkingSpaceID, string IsUsing, string CarOwnerCustomerName, string IcCard, string RegisterDate, string ParkingExpiryBeginDate, string ParkingExpiryEndDate, string CarOwnerPhone, string UseCustomerName, string CarRoomNo, string PackageName)
        {
            try
            {
                // Extends the insert with usage, owner name, IC card, registration and parking
                // validity dates, phone, user, room and package fields, all passed as quoted text
                // as given. An empty IsUsing is written as SQL null rather than '', while empty
                // strings in the other text fields are stored as ''.
                string strSql = "declare @MaxID bigint \n"

                    + "insert into Wygl_Tenement_AutoRecord(CustomerID,HouseID,SiteID,AutoID,AutoBodyID,AutoMotorID,AutoColorID,AutoTypeID,OwnerCustomerID,Remark,ParkingSpaceID,IsUsing,CarOwnerCustomerName,OperatorID,CreateDate,IcCard,RegisterDate,ParkingExpiryBeginDate,ParkingExpiryEndDate,CarOwnerPhone,UseCustomerName,CarRoomNo,PackageName) \n"
                    + "values(" + CustomerID + "," + HouseID + ",'" + SqlText(SiteID) + "','" + SqlText(AutoID) + "','" + SqlText(AutoBodyID) + "','" + SqlText(AutoMotorID) + "','" + SqlText(AutoColorID) + "','" + SqlText(AutoTypeID) + "'," + OwnerCustomerID + ",'" + SqlText(Remark) + "'," + ParkingSpaceID.ToString() + "," + (IsUsing.Equals("") ? "null" : "'" + SqlText(IsUsing) + "'") + " ,'" + SqlText(CarOwnerCustomerName) + "'," + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",getdate(),'" + SqlText(IcCard) + "','" + SqlText(RegisterDate) + "','" + SqlText(ParkingExpiryBeginDate) + "','" + SqlText(ParkingExpiryEndDate) + "','" + SqlText(CarOwnerPhone) + "','" + SqlText(UseCustomerName) + "','" + SqlText(CarRoomNo) + "','" + SqlText(PackageName) + "') \n"
                    + "select @MaxID=SCOPE_IDENTITY() \n"
                    + "select @MaxID MaxID";
                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                // As in the shorter overload, returns the new identity as a string.
                return COSystemLib.Base.PublicFuction.CNullToStr(DT.Rows[0]["MaxID"]);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 修改车辆信息
        /// </summary>
        /// <param name="ID">车辆标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        public void EditAutoRecord(long ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark)
        {
            // Delegates with ParkingSpaceID 0, so editing through this overload also sets the
            // vehicle to no parking space.
            EditAutoRecord(ID, SiteID, AutoID, AutoBodyID, AutoMotorID, AutoColorID, AutoTypeID, OwnerCustomerID, Remark, 0);
        }

        /// <summary>
        /// 修改车辆信息
        /// </summary>
        /// <param name="ID">车辆标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        /// <param name="ParkingSpaceID">车位编号</param>
        public void EditAutoRecord(long ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark, long ParkingSpaceID)
        {
            try
            {
                // Sets IsUsing to 1 and stamps LastUpdateDateTime on each call; CustomerID and
                // HouseID are left unchanged. An ID with no row updates nothing.
                string strSql = "update Wygl_Tenement_AutoRecord set SiteID='" + SqlText(SiteID) + "',AutoID='" + SqlText(AutoID) + "',AutoBodyID='" + SqlText(AutoBodyID) + "',AutoMotorID='" + SqlText(AutoMotorID) + "',AutoColorID='" + SqlText(AutoColorID) + "',AutoTypeID='" + SqlText(AutoTypeID) + "',OwnerCustomerID=" + OwnerCustomerID + ",Remark='" + SqlText(Remark) + "',ParkingSpaceID=" + ParkingSpaceID.ToString() + ",IsUsing=1,LastUpdateDateTime=GETDATE() where ID=" + ID + " \n";
                ReturnCode rr = DataSource.Execute(strSql, null);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 修改车辆信息
        /// </summary>
        /// <param name="ID">车辆标识</param>
        /// <param name="SiteID">物业、会所标识</param>
        /// <param name="AutoID">车号</param>
        /// <param name="AutoBodyID">车体号</param>
        /// <param name="AutoMotorID">车引擎号</param>
        /// <param name="AutoColor">车颜色</param>
        /// <param name="AutoType">车型</param>
        /// <param name="OwnerCustomerID">车实际使用者</param>
        /// <param name="Remark">备注</param>
        /// <param name="ParkingSpaceID">车位编号</param>
        /// <param name="IsUsing">是否使用</param>
        /// <param name="CarOwnerCustomerName">车主名称</param>
        /// <param name="IcCard">IC卡</param>
        /// <param name="RegisterDate">登记时间</param>
        /// <param name="ParkingExpiryBeginDate">车位开始有效期</param>
        /// <param name="ParkingExpiryEndDate">车位到期日期</param>
        /// <param name="CarOwnerPhone">车主联系电话</param>
        /// <param name="UseCustomerName">车实际使用者</param>
        /// <param name="CarRoomNo">车房号</param>
        /// <param name="PackageName">包月分类</param>
        public void EditAutoRecord(long ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, long OwnerCustomerID, string Remark, long ParkingSpaceID, string IsUsing, string CarOwnerCustomerName, string IcCard, string RegisterDate, string ParkingExpiryBeginDate, string ParkingExpiryEndDate, string CarOwnerPhone, string UseCustomerName, string CarRoomNo, string PackageName)
        {
            try
            {
                // Unlike the shorter overload, IsUsing comes from the argument and is written
                // quoted, so an empty string is stored as '' instead of the null AddAutoRecord
                // writes; a null IsUsing fails at ToString and is rethrown below.
                string strSql = "update Wygl_Tenement_AutoRecord set SiteID='" + SqlText(SiteID) + "',AutoID='" + SqlText(AutoID) + "',AutoBodyID='" + SqlText(AutoBodyID) + "',AutoMotorID='" + SqlText(AutoMotorID) + "',AutoColorID='" + SqlText(AutoColorID) + "',AutoTypeID='" + SqlText(AutoTypeID) + "',OwnerCustomerID=" + OwnerCustomerID + ",Remark='" + SqlText(Remark) + "',ParkingSpaceID=" + ParkingSpaceID.ToString() + ",IsUsing='" + SqlText(IsUsing.ToString()) + "',CarOwnerCustomerName='" + SqlText(CarOwnerCustomerName) + "',IcCard='" + SqlText(IcCard) + "',RegisterDate='" + SqlText(RegisterDate) + "',ParkingExpiryBeginDate='" + SqlText(ParkingExpiryBeginDate) + "',ParkingExpiryEndDate='" + SqlText(ParkingExpiryEndDate) + "',CarOwnerPhone='" + SqlText(CarOwnerPhone) + "',UseCustomerName='" + SqlText(UseCustomerName) + "',CarRoomNo='" + SqlText(CarRoomNo) + "',LastUpdateDateTime=GETDATE(),PackageName='" + SqlText(PackageName) + "' where ID=" + ID + " \n";
                ReturnCode rr = DataSource.Execute(strSql, null);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 删除车辆信息
        /// </summary>
        /// <param name="ID">车辆标识</param>
        public void DeleteAutoRecord(long ID)
        {
            try
            {
                // Removes the row permanently by ID; an ID with no row deletes nothing.
                string strSql = "delete from  Wygl_Tenement_AutoRecord  where ID=" + ID + " \n";
                ReturnCode rr = DataSource.Execute(strSql, null);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }



        /// <summary>
        /// 查询房产下是否存在车辆记录
        /// </summary>
        /// <param name="HouseID">房产标识</param>
        public System.Data.DataTable FindAutoRecord(string HouseID)
        {
            try
            {
                // Builds a placeholder row for the house with vehicle columns null, IsUsing 1 and
                // PhotofileID 0, filled only with the current owner (sale TenementStatus '1') and
                // the current tenant name (rent with IsCeased 1). Aliases such as CustomerNum,
                // OwnerCustomerName, PhotoURL, RentCustomerName and OperatorName match those
                // FindAutoRecord(long) returns. An unknown HouseID gives an empty table, and
                // several current sales or rents multiply the row.
                string strSql = " select a.CustomerID,b.CustomerID CustomerNum,b.CustomerName,null OwnerCustomerNum,null OwnerCustomerName,null SiteID,null AutoID,null AutoBodyID,null IcCard, null AutoMotorID,null AutoColorID,null AutoTypeID,null OwnerCustomerID,null Remark,0 PhotofileID,'' PhotoURL ,1 IsUsing,d.CustomerName RentCustomerName, \n"
                                + " 0 OperatorID,null OperatorName,null CreateDate,null ParkingExpiryBeginDate,null ParkingExpiryEndDate,null CarOwnerPhone,null UseCustomerName,null CarRoomNo \r\n"
                                +"  from CRM_HouseInfo a0  \r\n"
                                + "     left join Wygl_Tenement_Sales a on a0.ID=a.HouseID and a.TenementStatus='1' \r\n"
                                + "     left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID \r\n"
                                + "     left join Wygl_Tenement_RentMaster c on a0.ID = c.HouseID and c.IsCeased=1 \r\n"
                                + "     left join Wygl_Tenement_CustomerInfo d on c.RentCustomerID = d.ID \r\n"
                                + " where a0.ID='" + SqlText(HouseID) + "'\r\n";

                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                return DT;
            }
            catch (Exception ex)
            {
                throw new Exception("查询车辆信息失败！原因：" + ex.Message);
            }
        }
        /// <summary>
        /// 通过客户、物业获取房产名
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="UserID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetHouse(string CustomerID, string UserID, string HouseID)
        {
            string strSql = "";

            // CustomerID "0" is treated like empty, so it takes the house-only path below.
            if (CustomerID == "0") { CustomerID = ""; }

            // With a customer, returns the customer's currently owned and currently rented houses
            // of Reskind 9 that UserID reaches through CRM_OperatorHouse, rented names prefixed
            // '(租)'; HouseID only has to be non-empty here and is not used in the query. UNION
            // removes duplicates, but an owned and a rented row for the same house stay separate
            // because of the prefix.
            if (CustomerID != "" && HouseID != "")
            {
                strSql = @"select a.HouseID, b.HouseName
from Wygl_Tenement_Sales a
left join CRM_HouseInfo b on b.ID = a.HouseID
left join CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.CustomerID = '" + SqlText(CustomerID) + "' and a.TenementStatus = 1 and b.Reskind=9 and x.OperatorCode = '" + SqlText(UserID) + @"'
 union 
select  a.HouseID, '(租)'+b.HouseName as HouseName
from Wygl_Tenement_RentMaster a
left join CRM_HouseInfo b on b.ID = a.HouseID
left join CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.RentCustomerID = '" + SqlText(CustomerID) + "' and a.IsCeased = 1 and b.Reskind=9 and x.OperatorCode = '" + SqlText(UserID) + "'";
            }

            // Without a customer, returns the house only if its reskind is 9. When neither branch
            // applies, such as an empty HouseID, strSql is still the empty string when it is run.
            if (CustomerID == "" && HouseID != "")
            {
                strSql += " select ID HouseID,HouseName from crm_houseinfo where reskind = '9' and ID = '" + SqlText(HouseID) + "'";
            }
            System.Data.DataTable DT = new System.Data.DataTable();
            ReturnCode rr = DataSource.Query(strSql, null, DT);
            return DT;
        }
        /// <summary>
        /// 查询单个车辆记录
        /// </summary>
        /// <param name="ID">车辆标识</param>
        /// <returns></returns>
        public System.Data.DataTable FindAutoRecord(long ID)
        {
            try
            {

                // Fetches one vehicle by ID with its customer, owner name (falling back to
                // carOwnerCustomerName), photo URL, operator name and the house's current tenant;
                // several current rents on the house return the vehicle once per rent. An unknown
                // ID gives an empty table.
                string strSql = " select a.*,b.CustomerID CustomerNum, b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,d.URL PhotoURL,n.CustomerName RentCustomerName,u.UserName OperatorName  from Wygl_Tenement_AutoRecord a \n"
                 + " left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID \n"
                 + " left join Wygl_Tenement_CustomerInfo c on a.OwnerCustomerID = c.ID \n"
                 + " left join System_file d on a.PhotofileID=d.FileID \n"
                 + " left join system_users u on a.operatorID=u.UserID \n"
                 + " left join Wygl_Tenement_RentMaster m on a.HouseID = m.HouseID and m.IsCeased=1 \n"
                 + " left join Wygl_Tenement_CustomerInfo n on m.RentCustomerID = n.ID \n"
                 + " where a.ID=" + ID + " \n";

                System.Data.DataTable DT = new System.Data.DataTable();
                ReturnCode rr = DataSource.Query(strSql, null, DT);
                if (rr.Code < 0)
                {
                    throw new Exception(rr.Message);
                }
                return DT;
            }
            catch (Exception ex)
            {
                throw new Exception("查询车辆信息失败！原因：" + ex.Message);
            }
        }


        /// <summary>
        /// 增加车辆预约
        /// </summary>
        /// <param name="AutoID"></param>
        /// <param name="AutoType"></param>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="ReservationTime"></param>
        /// <param name="AutoColor"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int AddAutoReservation(string AutoID, string AutoType, string HouseID, string CustomerID, string ReservationTime, string AutoColor, string Remark)
        {
            // Every value, including CustomerID, HouseID and ReservationTime, is written as quoted
            // text, so the database converts it to each column's type.
            string strSql = "INSERT INTO Wygl_Tenement_AutoReservation(CustomerID,HouseID,AutoID,AutoColorID,AutoTypeID,AutoDescription,ReservationTime) \r\n"
                          + "VALUES('" + SqlText(CustomerID) + "','" + SqlText(HouseID) + "','" + SqlText(AutoID) + "','" + SqlText(AutoColor) + "','" + SqlText(AutoType) + "','" + SqlText(Remark) + "','" + SqlText(ReservationTime) + "') \r\n";
            ReturnCode rr = DataSource.Execute(strSql, null);
            // Returns the DataSource code instead of throwing; the rest of this class treats a
            // negative code as failure.
            return rr.Code;

        }






        /// <summary>
        /// 查询车辆预约
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryAutoReservation(string strWhere)
        {
            // Lists reservations with customer, house, type and colour names, using the same
            // parameter lists as the vehicle queries for type and colour; a reservation whose
            // house matches several operator rows is listed once per match.
            string strSql = @"SELECT A.AutoID,A.ReservationTime,B.CustomerName,C.HouseName,D.ParamValueName as AutoType,E.ParamValueName as AutoColor FROM Wygl_Tenement_AutoReservation A 
LEFT JOIN [Wygl_Tenement_CustomerInfo] B ON A.CustomerID=B.ID 
LEFT JOIN [Crm_HouseInfo] C ON A.HouseID=C.ID 
LEFT JOIN System_ParamValue D ON A.AutoTypeID=D.ParamValueID AND D.ParamTypeID='30250005' 
LEFT JOIN System_ParamValue E ON A.AutoColorID=E.ParamValueID AND E.ParamTypeID='30250000' 
LEFT JOIN CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),C.ID) + '|%' or C.AncestorID + convert(varchar(20),C.ID) + '|' like + '%|' + convert(varchar(20),x.HouseID) + '|%'
";
            // Limits rows to houses the session operator reaches through CRM_OperatorHouse; a
            // missing session UserID fails here while the statement is built.
            strSql += " Where 1=1 AND x.OperatorCode='" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'";
            // strWhere is appended after the operator test, so it must begin with a connector such
            // as ' AND '; null or empty adds nothing.
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            // The ordering follows the caller's filter, so strWhere cannot bring its own Order By.
            strSql += " Order By A.ID ";
            System.Data.DataTable DT = new System.Data.DataTable();
            ReturnCode rr = DataSource.Query(strSql, null, DT);
            return DT;


        }


    }
}
