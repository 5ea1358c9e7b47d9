/*
 * Reads, adds, edits and deletes the links between a house's charge standards and the customers
 * who pay them. Each method builds a T-SQL batch as a string and runs it through
 * COSystemLib.DataSource, except Add and update, which fill base.Parameters and call base.submit
 * on the table named in the constructor. The two findChargeCustomer overloads walk the house tree
 * from one house downward and narrow the result by the current user's role charge items.
 * AddAllCharge and AddNew write one operation-log entry per changed link, built from a result set
 * that the same batch returns.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
namespace WyglClass.Charge
{
    public class ChargeCustomer:BusinessBase
    {
        #region 构造函数
        /// <summary>
        /// Gives BusinessBase the Wygl_Charge_HouseChargeStandardCustomer table, which base.submit
        /// in Add and update writes to.
        /// </summary>
        public ChargeCustomer()
            : base("Wygl_Charge_HouseChargeStandardCustomer")
        {
        }
        #endregion
        /// <summary>
        /// 综合查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable findChargeCustomer(string strWhere,int HouseID)
        {
            string sql = string.Empty;
            // The recursive CTE gathers the house and all of its descendants through ParentID. For
            // example, if house 5 has children 8 and 9, and 8 has child 12, then cte yields 5, 8,
            // 9 and 12, and the later inner join keeps only standards on those houses.
            string sqlcte = @";with cte as (
		                        select ID from CRM_HouseInfo  with (nolock) where ID = " + HouseID + @"
		                        union all
		                        select b.ID from CRM_HouseInfo b with (nolock) 
			                    inner join cte c on b.ParentID = c.ID
	                         )
";
            // Lists one row per standard and customer link, with standards that have no customer
            // kept through the left join on E. The standard's own price is used when it is above
            // zero, otherwise the charge standard's price. Rows on meters with a non-zero
            // RefMeterID are always left out here, unlike the paged overload where that filter is
            // optional.
            sql += sqlcte + @" Select E.ID AS EID,A.ID As AID,A.ID,A.HouseID,A.MeterID,A.ChargeID,A.BeginDate,A.Remark,A.EndDate,case when isnull(A.Price,0)>0 then A.Price else B.Price end as Price,E.*
 ,M.MeterID as MeterCode,F.CustomerName,D.HouseName,B.Price,B.ChargeName ,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName 
 From Wygl_Charge_HouseChargeStandard A  with (nolock) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C with (nolock)  On B.ChargeItemID=C.ID 
 Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID 
 Left Join Wygl_Charge_HouseMeter M  with (nolock) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_HouseChargeStandardCustomer E  with (nolock) On A.ID=E.HouseChargeID 
 Left Join Wygl_Tenement_CustomerInfo F  with (nolock) On E.CustomerID=F.ID 
 inner join cte t1 on t1.ID = a.HouseID 
 Where 1=1 AND ISNULL(m.RefMeterID,0)=0 
";
            //权限

            string sql2 = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser with (nolock)  where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            // Runs the role check as a separate parameterized query. @count starts at 1 and is
            // replaced only when at least one of the user's roles has charge items. In that case
            // it becomes the number of the user's roles that have no charge items at all.
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.Int,0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql2, pList, dt);
            // A result of 0 means every role of the user is listed in System_RoleChargeItem. For
            // example, with roles 3 and 4 both listed, charge items are restricted to those roles.
            // If role 4 is not listed, the result is 1 and nothing is restricted.
            if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                sql += @" and C.ID in (select ChargeItemID from System_RoleChargeItem with (nolock)  where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }


            // strWhere is appended as raw SQL after the permission clause and before Order By, so
            // it has to start with a connective such as AND.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql +=strWhere;
            }
                // Sorts by house, then charge item type, then charge item, then charge standard,
                // so that rows of one house stay together.
                sql += " Order By D.ID,C.ChargeItemTypeID,C.ID,B.ID ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 综合查询，分页(IsShowMultiCharge为1时只显示收费主计或非独立计费的收费项)
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Count"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable findChargeCustomer(int IsShowMultiCharge,string strWhere,int HouseID, int PageSize, int CurrentPage,out int Count)
        {
            #region 参数
            // Row numbers are 1-based and inclusive. For example, PageSize 20 and CurrentPage 3
            // give iStart 41 and iEnd 60. A CurrentPage of 0 or less yields a range with no rows.
            int iStart = PageSize * (CurrentPage - 1) + 1; //计算start,end
            int iEnd = PageSize * CurrentPage;
            string sql = string.Empty;
            string sqlCount = string.Empty;
            string strWhereAdd = string.Empty;
            // With IsShowMultiCharge set to 1, both the count and the page drop rows on meters
            // that reference another meter. Any other value keeps them.
            if (IsShowMultiCharge == 1)
            {
                strWhereAdd += " AND ISNULL(m.RefMeterID,0)=0 ";
            }
            string sqlcte = @";with cte as (
		                        select ID from CRM_HouseInfo  with (nolock) where ID = " + HouseID + @"
		                        union all
		                        select b.ID from CRM_HouseInfo b with (nolock) 
			                    inner join cte c on b.ParentID = c.ID
	                         )
";
	
            // The count query repeats the page query's joins and filters, so that Count matches
            // the rows that can be paged through. The permission clause and strWhere are appended
            // to both queries below.
            sqlCount = sqlCount + sqlcte + @" Select Count(0) 
 From Wygl_Charge_HouseChargeStandard A  with (nolock) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C with (nolock)  On B.ChargeItemID=C.ID 
 Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID 
 Left Join Wygl_Charge_HouseMeter M  with (nolock) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_HouseChargeStandardCustomer E  with (nolock) On A.ID=E.HouseChargeID 
 Left Join Wygl_Tenement_CustomerInfo F  with (nolock) On E.CustomerID=F.ID 
 inner join cte t1 on t1.ID = a.HouseID 
 Where 1=1 "+strWhereAdd+@" 
";
			
            #endregion
            // The derived table is left open on purpose, so that the permission clause and
            // strWhere can still be appended to its WHERE. Rows are numbered by E.ID over the
            // whole filtered set, before paging is applied.
            sql = sql + sqlcte + @"select * from ( Select ROW_NUMBER() OVER(ORDER BY E.ID) AS RowID, E.ID AS EID,A.ID As AID,A.HouseID,A.MeterID,A.ChargeID,A.BeginDate,A.Remark  AS ARemark,A.EndDate,case when isnull(A.Price,0)>0 then A.Price else B.Price end as Price,E.*
 ,M.MeterID as MeterCode,F.CustomerName,D.HouseName,B.ChargeName ,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName,D.ID as DID,C.ChargeItemTypeID,C.ID as CID,B.ID as BID,ISNULL(m.RefMeterID,0) AS RefMeterID 
 From Wygl_Charge_HouseChargeStandard A  with (nolock) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C with (nolock)  On B.ChargeItemID=C.ID 
 Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID 
 Left Join Wygl_Charge_HouseMeter M  with (nolock) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_HouseChargeStandardCustomer E  with (nolock) On A.ID=E.HouseChargeID 
 Left Join Wygl_Tenement_CustomerInfo F  with (nolock) On E.CustomerID=F.ID 
 inner join cte t1 on t1.ID = a.HouseID 
 Where 1=1 "+strWhereAdd+@"  
";
            //权限

            string sql2 = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser with (nolock)  where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.Int,0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql2, pList, dt);
            // Same role check as the unpaged overload. The restriction goes into both queries, so
            // that the count and the page agree.
            if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                sql += @" and C.ID in (select ChargeItemID from System_RoleChargeItem with (nolock)  where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
                sqlCount += @" and C.ID in (select ChargeItemID from System_RoleChargeItem with (nolock)  where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }





            // strWhere must be valid inside the derived table and refer to its source aliases,
            // because it is appended before the derived table is closed.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql +=strWhere;
                sqlCount += strWhere;
            }

            // Closes the derived table, keeps the rows numbered from iStart to iEnd, and then
            // sorts only that page by house, charge item type, charge item and standard.
            sql += ") t where  t.RowID BETWEEN " + iStart + " AND " + iEnd +@" Order By DID,ChargeItemTypeID,CID,BID ";


            dt = new DataTable();
            // The count runs first and fills the out parameter. The page query then reuses dt as a
            // new table.
            COSystemLib.DataSource.Query(sqlCount, null, dt);
            Count = PublicFuction.CNullToInt(dt.Rows[0][0]);         
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;			
		}
        /// <summary>
        /// 指定房屋房屋所有人
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="OwnerOrRent"></param>
        /// <returns></returns>
        public DataTable queryHouseOwner(int HouseID, int OwnerOrRent)
        {
            DataTable dt = new DataTable();
            // An invalid house gives an empty DataTable with no columns and runs no query.
            if (HouseID < 1)
            {
                return dt;
            }
            string sql = " Declare @HouseID bigint \n Set @HouseID=" + HouseID.ToString() + " \n";
            // OwnerOrRent 1 reads buyers from sales rows with TenementStatus 1. Any other value
            // reads tenants from rent rows with IsCeased 1. Both branches return the matching
            // customer columns.
            if (OwnerOrRent == 1)
            {
                sql += " Select B.* From Wygl_Tenement_Sales A  Left Join Wygl_Tenement_CustomerInfo B ON A.CustomerID=B.ID \n Where A.HouseID IN(@HouseID) And A.TenementStatus IN (1) ";
            }
            else
            {
                sql += " Select B.* From Wygl_Tenement_RentMaster A \n Left Join Wygl_Tenement_CustomerInfo B ON A.RentCustomerID=B.ID \n Where A.HouseID IN(@HouseID) And A.IsCeased IN (1) ";
            }

            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询房屋收费对象
        /// </summary>
        /// <param name="HouseChargeID"></param>
        /// <returns></returns>
        public DataTable findHouseChargeCustomer(string HouseChargeID)
        {
            string sql = string.Empty;
            // A missing, empty or non-positive ID falls back to 0, so the query still runs and
            // matches only rows whose HouseChargeID is 0.
            if (HouseChargeID == null || HouseChargeID.Equals("")  || PublicFuction.CStrToInt(HouseChargeID) < 1)
            {
                HouseChargeID = "0";
            }
            sql += " Declare @HouseChargeID bigint \n Set @HouseChargeID=" + PublicFuction.CStrToInt(HouseChargeID) + " \n Select A.*,B.CustomerName From Wygl_Charge_HouseChargeStandardCustomer A  with (nolock) \n Left Join Wygl_Tenement_CustomerInfo B   with (nolock) On A.CustomerID=B.ID \n Where HouseChargeID=@HouseChargeID ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 应用全部收费项目
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="Rate"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int AddAllCharge(string CustomerID, string Rate, string Remark, int HouseID)
        {
            // Return codes are -11 for an invalid house and -12 for an invalid customer. Otherwise
            // the number of standards on the house is returned, or -21 if the count table has no
            // row.
            if (HouseID < 1)
            {
                return -11;
            }
            if (PublicFuction.CStrToInt(CustomerID) < 1)
            {
                return -12;
            }
            // The remark is passed through CStrToSqlStr because it is placed inside a quoted SQL
            // literal. Its line breaks become the text <BR\>.
            if (Remark != null && !Remark.Equals(""))
            {
                Remark = PublicFuction.CStrToSqlStr(Remark).Replace("\n", "<BR\\>");
            }
            else
            {
                Remark = "";
            }
            // In order, the batch removes this customer's existing links on every standard of the
            // house, inserts one link per standard with the given rate and remark, returns the
            // number of standards, and returns one detail row for the log. Links of other
            // customers on the house are not touched. The rate is formatted with the invariant
            // culture, so 0.5 is written as 0.5 and never as 0,5.
            string sql = "Declare @HouseID bigint \n set @HouseID=" + HouseID.ToString() + " \n Declare @CustomerID bigint \n set @CustomerID=" + PublicFuction.CStrToInt(CustomerID) + " \n Declare @Rate decimal(9,2) \n set @Rate=" + PublicFuction.CStrToDec(Rate).ToString(System.Globalization.CultureInfo.InvariantCulture) + " \n Declare @Remark varchar(250) \n set @Remark='" + Remark + "' \n Delete Wygl_Charge_HouseChargeStandardCustomer \n Where CustomerID In (@CustomerID) And HouseChargeID IN (Select ID From Wygl_Charge_HouseChargeStandard Where HouseID IN (@HouseID)) \n Insert Into Wygl_Charge_HouseChargeStandardCustomer(HouseChargeID,CustomerID,Rate,Remark) \n Select ID,@CustomerID,@Rate,@Remark From Wygl_Charge_HouseChargeStandard   with (nolock) Where HouseID IN (@HouseID) \n Select Count(*) As Count From Wygl_Charge_HouseChargeStandard   with (nolock) Where HouseID IN (@HouseID) \n Select top 1 d.ID HouseID,D.HouseName,cs.ID ChargeID,cs.ChargeName,C.ID CustomerID,C.CustomerName,@Rate Rate From Wygl_Charge_HouseChargeStandard a  \n left join Wygl_Charge_ChargeStandard cs with(nolock) on cs.ID=a.ChargeID \n left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=@CustomerID \n left join CRM_HouseInfo d with(nolock) on d.ID=a.HouseID  \n Where a.HouseID IN (@HouseID) ";

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql, ds);
            // Only the two SELECT statements produce tables. Table 0 holds the count and table 1
            // holds the log details.
            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            if (dt.Rows.Count > 0)
            {
                // A house with no standards gives a count of 0 and an empty detail table, so 0 is
                // returned and no log entry is written.
                if (dt2.Rows.Count > 0)
                {
                    string strLogLocalDesc;
                    strLogLocalDesc = string.Format("修改房间收费对象:房间[HouseID]:[{0}],[HouseName]:[{1}]  的所有收费项目的收费对象均修改为[CustomerID]:[{2}]   [CustomerName]:[{3}]   费率为[{4}]", dt2.Rows[0]["HouseID"], dt2.Rows[0]["HouseName"], dt2.Rows[0]["CustomerID"], dt2.Rows[0]["CustomerName"], dt2.Rows[0]["Rate"]);
                    new COSystemLib.Ado.SystemOperationLog().add(SystemUsers.UserID.ToString(), strLogLocalDesc,"","",0);
                }
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
            {
                return -21;
            }
        }
        /// <summary>
        /// 添加房屋收费对象
        /// </summary>
        /// <param name="HouseChargeID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="Rate"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int AddNew(string HouseChargeID, string CustomerID, string Rate, string Remark)
        {
            // Uses a local ParameterList rather than base.Parameters, because this batch runs
            // through DataSource.QueryDataSet instead of base.submit.
            ParameterList pl = new ParameterList();

            // Return codes are -11 for a bad HouseChargeID, -12 for a bad customer and -13 for a
            // negative rate, checked in that order.
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
                pl.addParameter("@HouseChargeID", HouseChargeID);
            }
            else
            {
                return -11;
            }
            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                pl.addParameter("@CustomerID", CustomerID);
            }
            else
            {
                return -12;
            }
            if (Rate != null && PublicFuction.CStrToDec(Rate) >= 0)
            {
                pl.addParameter("@Rate", Rate);
            }
            else
            {
                return -13;
            }
            if (Remark != null)
            {
                pl.addParameter("@Remark", Remark);
            }

            string sqlGetHouseChargeId = "";
            // @TempID collects the chosen standard together with every standard whose meter has
            // RefMeterID equal to the chosen standard's meter. The customer is then linked to all
            // of them at once.
            sqlGetHouseChargeId += " DECLARE @TempID TABLE(HouseChargeID BIGINT) \n";
            sqlGetHouseChargeId += " INSERT INTO @TempID(HouseChargeID) \n";
            sqlGetHouseChargeId += " SELECT ID FROM Wygl_Charge_HouseChargeStandard WHERE MeterID IN( \n";
            sqlGetHouseChargeId += " SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID IN( \n";
            sqlGetHouseChargeId += " SELECT MeterID FROM Wygl_Charge_HouseChargeStandard WHERE ID=@HouseChargeID)) \n";
            // UNION removes duplicates, so the chosen standard is inserted only once even if it
            // also matches through its meter.
            sqlGetHouseChargeId += " UNION SELECT @HouseChargeID \n";
            sqlGetHouseChargeId += " INSERT INTO [Wygl_Charge_HouseChargeStandardCustomer] (HouseChargeID,CustomerID,Rate,Remark) \n";
            sqlGetHouseChargeId += " SELECT HouseChargeID,@CustomerID,@Rate,@Remark FROM @TempID \n";

            // Returns one row per inserted link, with house, standard and customer names, and
            // these rows feed the log loop below.
            sqlGetHouseChargeId += " select d.ID HouseID,D.HouseName,cs.ID ChargeID,cs.ChargeName,C.ID CustomerID,C.CustomerName,@Rate Rate from @TempID a \n left join Wygl_Charge_HouseChargeStandard b with(nolock) on b.ID=a.HouseChargeID \n left join Wygl_Charge_ChargeStandard cs with(nolock) on cs.ID=b.ChargeID \n left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=@CustomerID \n left join CRM_HouseInfo d with(nolock) on d.ID=b.HouseID";
            ReturnCode rc;
            DataSet ds = new DataSet();
            rc = DataSource.QueryDataSet(sqlGetHouseChargeId, pl, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Writes one operation-log entry per linked standard. For example, a standard with
                // two referencing meters writes three entries.
                foreach (DataRow dr in dt.Rows)
                {
                    string strLogLocalDesc;
                    strLogLocalDesc = string.Format("修改房间收费对象:房间[HouseID]:[{0}],[HouseName]:[{1}]  的收费项目[ChargeID]:[{2}]   [ChargeName]:[{3}]  的收费对象修改为[CustomerID]:[{4}]   [CustomerName]:[{5}]   费率为[{6}]", dr["HouseID"], dr["HouseName"], dr["ChargeID"], dr["ChargeName"], dr["CustomerID"], dr["CustomerName"], dr["Rate"]);
                    new COSystemLib.Ado.SystemOperationLog().add(SystemUsers.UserID.ToString(), strLogLocalDesc, "", "", 0);
                }

            }

            // Returns the code from QueryDataSet no matter how many rows were logged.
            return rc.Code;
        }
        /// <summary>
        /// 添加房屋收费对象
        /// </summary>
        /// <param name="HouseChargeID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="Rate"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int Add(string HouseChargeID, string CustomerID, string Rate, string Remark)
        {
            // Unlike AddNew, this links only the single given standard and does not include
            // standards on referencing meters.
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
                base.Parameters.addParameter("@HouseChargeID", HouseChargeID);
            }
            else
            {
                return -11;
            }
            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                base.Parameters.addParameter("@CustomerID", CustomerID);
            }
            else
            {
                return -12;
            }

            if (Rate != null && PublicFuction.CStrToDec(Rate) >= 0)
            {
                base.Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                return -13;
            }

            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);

            // The insert goes to the constructor's table through base.submit, which also logs the
            // operation as LoggerType.Add.
            return base.submit(OperatorType.Add, LoggerType.Add);
        }
        /// <summary>
        /// 更新房屋收费对象
        /// </summary>
        /// <param name="HouseChargeID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="Rate"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int update(string HouseChargeID, string CustomerID, string Rate, string Remark, string ID)
        {
            // HouseChargeID is only validated here. It is not added to the parameters.
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
            }
            else
            {
                return -11;
            }
            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                base.Parameters.addParameter("@CustomerID", CustomerID);
            }
            else
            {
                return -12;
            }
            // A null rate is sent as a decimal 0.
            if (Rate != null && Rate != null)
            {
                base.Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                base.Parameters.addParameter("@Rate", System.Data.SqlDbType.Decimal, 1, 0);
            }

            if (Remark != null)
            {
                base.Parameters.addParameter("@Remark", Remark);
            }
            else
            {
                // A null remark is sent as an explicit null parameter, so the submitted remark is
                // null rather than omitted.
                base.Parameters.addParameter("@Remark", (string)null);
            }

            // The row is selected by an ID condition. A non-positive or non-numeric ID returns -15
            // before anything is submitted.
            if (PublicFuction.CStrToInt(ID) > 0)
            {
                base.Parameters.addConditions("AND", "ID=" + PublicFuction.CStrToInt(ID));
            }
            else
            {
                return -15;
            }

            return base.submit(OperatorType.Edit, LoggerType.Add);
        }
        /// <summary>
        /// 删除房屋收费明细
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public int delete(string HouseID, int HouseChargeID)
        {
            // -11 is returned when HouseID does not convert to a positive number.
            if (PublicFuction.CStrToInt(HouseID) < 1)
            {
                return -11;
            }

            string sql = " Declare @HouseID bigint,@MeterID BIGINT \n";
            // With a positive HouseChargeID, @MeterID takes that standard's meter. @TempID then
            // holds that standard plus every standard on a meter whose RefMeterID equals @MeterID.
            if (HouseChargeID > 0)
            {
                sql += "SELECT @MeterID=MeterID FROM Wygl_Charge_HouseChargeStandard WHERE ID=" + HouseChargeID + "\n";
                sql += " DECLARE @TempID TABLE(HouseChargeID BIGINT) \n";
                sql += " INSERT INTO @TempID(HouseChargeID) \n";
                sql += " SELECT " + HouseChargeID + " \n";
                sql += " UNION \n";
                //修改政府标准价格也删除同监表
                sql += " Select ID From Wygl_Charge_HouseChargeStandard WHERE MeterID IN( \n";
                sql += " SELECT ID FROM dbo.Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID) \n";
            }
            // Without the later narrowing, this removes every customer link on every standard of
            // the house.
            sql += " set @HouseID=" + PublicFuction.CStrToInt(HouseID) + " \n Delete Wygl_Charge_HouseChargeStandardCustomer \n Where HouseChargeID IN (Select ID From Wygl_Charge_HouseChargeStandard Where HouseID IN (@HouseID)) \n ";
            if (HouseChargeID > 0)
            {
                // This clause exists only when @TempID was declared above, so the two
                // HouseChargeID > 0 branches must stay paired.
                sql += " And HouseChargeID IN (select HouseChargeID from @TempID) ";
            }
            // Returns the Execute result code, not the number of rows deleted.
            return DataSource.Execute(sql, null).Code;
        }
        /// <summary>
        /// 删除所有收费对象设置
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public int delAllSet(string ID)
        {
            // Keeps only digits and commas. For example, "12, 15;x" becomes "12,15", which is then
            // placed in an IN list of dynamic SQL.
            string safeID = ID == null ? null : System.Text.RegularExpressions.Regex.Replace(ID, @"[^0-9,]", "");
            // Both dynamic statements act on whole standards. They count, and then delete, every
            // customer row that shares a HouseChargeID with any of the given IDs, not just the
            // given rows. The count is read before the delete.
            string sql = " Declare @ID varchar(max)  \n Set @ID='" + COSystemLib.Base.PublicFuction.CStrToSqlStr(safeID) + "' \n Declare @ExecStr varchar(max) \n Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID In ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer Where ID IN('+@ID+')) ' \n Exec(@ExecStr) \n Set @ExecStr=' Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer Where ID IN('+@ID+'))' \n Exec(@ExecStr) \n ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);

            // -21 is returned when the batch gives back no result row. Otherwise the count taken
            // before the delete is returned.
            if (dt.Rows.Count < 1)
            {
                return -21;
            }
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 根据条件删除所有收费对象(主表RowID无用)
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>

        public int delAllSet(string strWhere, int HouseID)
        {
            // A negative house ID is changed to 0 before it is used as the root of the house tree.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // The batch stores the house tree in #TempHouseID. It then collects the distinct
            // customer-link IDs of the standards on those houses into #TempHouseChargeID, using
            // the same joins and aliases as findChargeCustomer. A standard with no customer row
            // adds an ID of 0.
            string sql = @"Declare @HouseID varchar(200)
                            Set @HouseID='" + HouseID + @"'
                            Declare @UserID BigInt
                            Set @UserID=" + COSystemLib.Ado.SystemUsers.UserID + @"
                            CREATE TABLE #TempHouseID(HouseID BIGINT)
                            ;WITH cte AS (
                                SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=@HouseID
                                UNION ALL
                                SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK)
                                INNER JOIN cte b ON a.ParentID=b.ID
                            )
                            INSERT INTO #TempHouseID(HouseID)
                            SELECT ID FROM cte
                            
                            SELECT distinct isnull(E.ID,0) AS ID into #TempHouseChargeID 
                            From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
                            inner join #TempHouseID tt on tt.HouseID=a.HouseID 
                            Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
                            Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
                            Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
                            Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
                            Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
                            Left Join Wygl_Charge_HouseChargeStandardCustomer E WITH(NOLOCK) On A.ID=E.HouseChargeID 
                            Left Join Wygl_Tenement_CustomerInfo F WITH(NOLOCK) On E.CustomerID=F.ID 
                            Where 1=1 ";
            // strWhere is appended to the collecting SELECT, so it uses that query's aliases and
            // must start with a connective such as AND.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            // The returned count includes every row on the affected HouseChargeIDs. The delete
            // removes only the IDs collected in the temp table.
            sql +=@"
                    SELECT COUNT(HouseChargeID) From Wygl_Charge_HouseChargeStandardCustomer with(nolock) 
                    WHERE HouseChargeID IN(Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer WITH(NOLOCK) Where ID IN( SELECT ID FROM #tempHouseChargeID))
                    Delete FROM Wygl_Charge_HouseChargeStandardCustomer WHERE ID IN(SELECT ID FROM #tempHouseChargeID)
                    ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            // -21 is returned when no result row comes back. Otherwise the count from before the
            // delete is returned.
            if (dt.Rows.Count < 1)
            {
                return -21;
            }
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 添加收费对象设置日志
        /// </summary>
        /// <param name="HouseChargeID"></param>
        /// <param name="Rate"></param>
        public void AddRateLog(string HouseChargeID, string CustomerID, string Rate)
        {
            // Logs only when a rate is given and converts to zero, for example "0" or "0.00" but
            // not "0.5". The entry goes to both the operation log and DBLogger.
            if (Rate != null && PublicFuction.CStrToDec(Rate) == 0)
            {
                string LogTitle = "收费对象设置比例为：" + Rate + ",HouseChargeID=" + HouseChargeID + ",CustomerID=" + CustomerID;
                new COSystemLib.Ado.SystemOperationLog().add(LogTitle);
                (new DBLogger()).LogMessage(LogTitle);
            }
        }
    }
}
