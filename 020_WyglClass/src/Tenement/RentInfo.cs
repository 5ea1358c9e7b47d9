/*
 * Reads and writes house lease records in a property-management system, using SQL text and stored
 * procedures run through DataSource. The listing and counting methods first run the script from
 * GetCteSql. That script fills #TempHouseID with either one house's subtree or the houses assigned
 * to the signed-in user. The methods then filter rent rows to those houses and join the customer
 * and house tables with the aliases from GetJoin. Single-record lookups read
 * Wygl_Tenement_RentMaster by house or rent ID, where IsCeased 1 marks the current lease and 0 a
 * past one. Adding and stopping a lease go through the Tenement_Rent_Add and Tenement_Rent_Stop
 * procedures and then clear the house cache, while edits and meter-reading clean-up run inline
 * transactions.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Cache;
using System;
using System.Data;
using System.Linq;
using System.Text;
using WyglClass.Charge;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 租赁业务
    /// </summary>
    public class RentInfo
    {
        /// <summary>
        /// The class has no fields, so an instance carries no state between calls and each method
        /// builds and runs its own SQL batch.
        /// </summary>
        public RentInfo()
        { }
        /// <summary>
        /// 查询租赁台账
        /// </summary>
        /// <param name="PageSize">页大小</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">过滤条件</param>
        /// <returns>返回DataTable</returns>
        public DataTable Query(int PageSize, int CurrentPage, string Condition, string Orderby)
        {
            // Pages the rent ledger in two passes inside one batch. The first SELECT writes the
            // distinct IDs of matching rent records into #PageIndex in Orderby order. The second
            // fetches full rows only for the requested page. Condition is appended raw after a
            // WHERE clause, so it must begin with AND and may use the aliases a, b, c and e;
            // Orderby must be a valid ORDER BY list over those aliases.
            StringBuilder Strb = new StringBuilder();

            // The GetCteSql script creates #TempHouseID, which the WHERE clause below reads, so it
            // has to come first in the batch.
            Strb.AppendLine(this.GetCteSql(""));
            // IndexID starts at 1 and rises by 1 per inserted row; SQL Server assigns identity
            // values in the ORDER BY order of an INSERT...SELECT, so IndexID becomes each record's
            // rank in the filtered, sorted list.
            Strb.AppendLine("create table #PageIndex ( IndexID int identity(1,1),iID BigInt)");

            Strb.AppendLine("insert into #PageIndex(iID)");
            Strb.AppendLine(@"select distinct A.ID from Wygl_Tenement_RentMaster a with(nolock)");
            Strb.AppendLine(this.GetJoin());
          

            // Condition is applied only in this pass; the page fetch below needs no filter of its
            // own because #PageIndex already holds only matching IDs.
            Strb.AppendLine("where e.ID in(Select ID from #TempHouseID)");
            Strb.AppendLine(Condition);
            Strb.AppendLine("Order by " + Orderby);


            // IsCeased 1 is labelled 当前 (current) and any other value 历史 (history).
            Strb.AppendLine("select a.*,case a.IsCeased when 1 then '当前' else '历史' end as IsCeasedName, ");
            Strb.AppendLine("b.CustomerName,B.CustomerID CustomerNum,c.CustomerName RentCustomerName,C.CustomerID RentCustomerNum,e.HouseName ,D.UserName ");
            Strb.AppendLine("from Wygl_Tenement_RentMaster a with(nolock) "); //租赁信息
            // The inner join on #PageIndex keeps only the filtered records and exposes z.IndexId
            // for the page window.
            Strb.AppendLine("inner join #PageIndex z on a.ID=z.iID");
            Strb.AppendLine("left join system_users D with(nolock) on a.OpUserID = D.UserID ");
            Strb.AppendLine(this.GetJoin());
            // CurrentPage is zero-based: with PageSize 20 and CurrentPage 2 the window is IndexId
            // 41 to 60, and CurrentPage 0 gives 1 to 20.
            Strb.AppendLine("where z.IndexId between " + (PageSize * CurrentPage + 1) + " and  " + PageSize * (CurrentPage + 1));
            Strb.AppendLine("Order by " + Orderby);

            Strb.AppendLine("");
            Strb.AppendLine("");

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(Strb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Pages rent records grouped by house. Houses in scope that are not deleted and have at
        /// least one rent record are ranked by OrderStr in #PageIndex. Every rent record of those
        /// houses is then numbered in #PageIndex2, and the requested page of #PageIndex2 is
        /// returned. Here the page counts rent records rather than houses, and the batch drops its
        /// temporary tables at the end.
        /// </summary>
        public DataTable Query(int PageSize, int CurrentPage, string Condition, string CeasedStr, string Orderby)
        {
            StringBuilder Strb = new StringBuilder();

            Strb.AppendLine(this.GetCteSql(""));
            // HasChildren holds the number of child houses counted in the derived query, not a
            // yes/no flag.
            Strb.AppendLine("create table #PageIndex ( IndexID int identity(1,1),iID BigInt,OrderStr varchar(100),HasChildren int)");

            Strb.AppendLine("insert into #PageIndex(iID,OrderStr,HasChildren)");
            // The derived query groups each house with its joins and counts child houses through
            // b. Only Value, OrderStr and HasChildren reach #PageIndex. The INNER JOIN to g1
            // removes houses that have no rent record. DISTINCT collapses the repeated rows that
            // join produces when a house has several rent records.
            Strb.AppendLine(@"select distinct a.value,OrderStr,a.HasChildren from(  
SELECT a.OrderStr, a.ID Value,CASE WHEN ISNULL(a.IsSplitMerge,0)=1 THEN a.ResName+'(拆)' WHEN ISNULL(a.IsSplitMerge,0)=2 THEN a.ResName+'(合)' ELSE a.ResName END Label,  
a.ResKind,a2.CityID, ISNULL(c.RoomStatus,'') RoomStatus, ISNULL(f.CustomerName,'') Owner,  
ISNULL(h.CustomerName,'') Renter, COUNT(b.ID) HasChildren,a.IsStop,a.IsQuit 
FROM CRM_HouseInfo a WITH(NOLOCK)  
left join Knowledge_ProjectProduct a2 WITH(NOLOCK) on a.ID=a2.ProjectHouseID 
LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON b.ParentID = a.ID 
LEFT JOIN CRM_RoomInfo c WITH(NOLOCK) ON c.HouseID = a.ID 
LEFT JOIN Wygl_Tenement_Sales e WITH(NOLOCK) ON e.HouseID = a.ID AND e.TenementStatus = 1 
LEFT JOIN Wygl_Tenement_CustomerInfo f WITH(NOLOCK) ON f.ID = e.CustomerID 
LEFT JOIN Wygl_Tenement_RentMaster g WITH(NOLOCK) ON g.HouseID = a.ID AND g.IsCeased = 1 
LEFT JOIN Wygl_Tenement_CustomerInfo h WITH(NOLOCK) ON h.[ID] = g.[RentCustomerID]  
 where a.ID in(Select ID from #TempHouseID) AND ISNULL(a.IsDelete,0)=0 
 GROUP BY a.ID, a.ResName, a.ResKind,a2.CityID,c.RoomStatus, e.CustomerID, f.CustomerName, g.RentCustomerID, h.CustomerName, a.OrderStr,a.IsStop,a.IsSplitMerge,a.IsQuit 
 )a
 inner JOIN Wygl_Tenement_RentMaster g1 WITH(NOLOCK) ON g1.HouseID = a.Value 
 Order by OrderStr 
");


            // IsCeasedName, BeginDate and CeaseDate are stored as varchar, so the dates come back
            // as text in SQL Server's default conversion style rather than as datetime values.
            Strb.AppendLine(" create table #PageIndex2(IndexID2 int identity(1,1),id bigint,RentCustomerID bigint, RentCustomerName varchar(100), CustomerID bigint, CustomerName varchar(100),ContractID varchar(100), HouseID bigint, HouseName varchar(100),IsCeasedName varchar(100),BeginDate varchar(100),CeaseDate varchar(100),UserName varchar(100),OrderStr varchar(100),IsCeased int) ");

            Strb.AppendLine(" insert into #PageIndex2(id,RentCustomerID,RentCustomerName,CustomerID,CustomerName,ContractID,HouseID,HouseName,IsCeasedName,BeginDate,CeaseDate,UserName,OrderStr,IsCeased) ");
            Strb.AppendLine(" select id,RentCustomerID,RentCustomerName,CustomerID,CustomerName,ContractID,HouseID,HouseName,IsCeasedName,BeginDate,CeaseDate,UserName,OrderStr,IsCeased from( ");

            // row_number orders records by the house's OrderStr, then its #PageIndex position,
            // then current lease before past ones (IsCeased desc), then newest BeginDate first.
            // The number is stored in the OrderStr column of #PageIndex2, in place of the house's
            // OrderStr text.
            Strb.AppendLine(" select distinct row_number()over (Order by  z.OrderStr asc,z.IndexID asc,a.IsCeased desc,a.BeginDate desc) as OrderStr,z.IndexId,");
            Strb.AppendLine(" a.id,a.RentCustomerID,a.CustomerID,a.CeaseDate,ContractID,a.HouseID,a.BeginDate,a.IsCeased,case a.IsCeased when 1 then '当前' else '历史' end as IsCeasedName,");
            Strb.AppendLine("b.CustomerName,B.CustomerID CustomerNum,c.CustomerName RentCustomerName,C.CustomerID RentCustomerNum,e.HouseName ,D.UserName ");
            Strb.AppendLine("from Wygl_Tenement_RentMaster a with(nolock) "); //租赁信息
            // The join is by house, not by rent ID, so every rent record of each ranked house is
            // pulled in.
            Strb.AppendLine("inner join #PageIndex z on a.HouseID=z.iID");
            Strb.AppendLine("left join system_users D with(nolock) on a.OpUserID = D.UserID ");
            Strb.AppendLine(this.GetJoin());


            // WHERE 1=1 lets Condition be appended as it is when it starts with AND, or be left
            // empty.
            Strb.AppendLine(" where 1=1 ");
            Strb.AppendLine(Condition);

            Strb.AppendLine(" )a ");

            Strb.AppendLine(" select * from #PageIndex2 ");
            // Same zero-based window as the first overload, counted over IndexID2: PageSize 10 and
            // CurrentPage 0 return rows 1 to 10.
            Strb.AppendLine(" where IndexID2 between " + (PageSize * CurrentPage + 1) + " and  " + PageSize * (CurrentPage + 1));

            // Temporary tables live for the whole connection session, so dropping them here frees
            // the names #TempHouseID, #PageIndex and #PageIndex2 for a later batch on the same
            // connection.
            Strb.AppendLine(" DROP TABLE  #TempHouseID ");
            Strb.AppendLine(" DROP TABLE  #PageIndex ");
            Strb.AppendLine(" DROP TABLE  #PageIndex2 ");
            Strb.AppendLine("");
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(Strb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns a T-SQL script, not results. A recursive CTE starts from seed houses and follows
        /// CRM_HouseInfo.ParentID down to every descendant, and the IDs are copied into a new
        /// #TempHouseID table. The leading semicolon ends any earlier statement, which WITH
        /// requires. SELECT INTO creates the table, so the script can run only once per batch
        /// unless the table is dropped in between. Only the seed houses are filtered on IsDelete;
        /// descendants are included whatever their flag.
        /// </summary>
        private string GetCteSql(string HouseID)
        {
            string str = string.Empty;
            // A house ID that converts to a number above zero seeds the tree with that one house:
            // '15' gives house 15 and all houses beneath it. Any other value seeds with every
            // house mapped to the current user in CRM_OperatorHouse.
            if (PublicFuction.CNullToInt64(HouseID)>0)
            {
                str = @";WITH cte AS (
	                SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ISNULL(IsDelete,0)=0 AND ID='" + HouseID + @"'
	                UNION ALL
	                SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK)
	                INNER JOIN cte b ON a.ParentID=b.ID
                ) 
                SELECT ID INTO #TempHouseID FROM cte
                ";
            }
            else
            {
                // UNION ALL can list a house twice when it lies under two seed houses. Callers
                // only test membership with IN, so duplicates do not change their results. SQL
                // Server's default limit of 100 recursion levels applies to the descent.
                str = @";WITH cte AS (
	                SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ISNULL(IsDelete,0)=0 AND ID IN(SELECT HouseID FROM dbo.CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode='" + SystemUsers.UserID + @"')
	                UNION ALL
	                SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK)
	                INNER JOIN cte b ON a.ParentID=b.ID
                ) 
                SELECT ID INTO #TempHouseID FROM cte
                ";
            }
            return str;
        }

        /// <summary>
        /// 统计租赁台账
        /// </summary>
        /// <param name="Condition">过滤条件</param>
        /// <returns>返回int</returns>
        public int QueryCount(string Condition)
        {
            // Counts rent records with the same scope, joins and Condition rule as the first Query
            // overload, so the two can drive a pager together. Note that this counts joined rows,
            // while Query inserts DISTINCT IDs.
            StringBuilder Strb = new StringBuilder();
            Strb.AppendLine(GetCteSql(""));
            Strb.AppendLine("Select Count(A.ID) from Wygl_Tenement_RentMaster a with(nolock)");
            Strb.AppendLine(GetJoin());
            Strb.AppendLine("where e.ID in(Select ID from #TempHouseID)");
            Strb.AppendLine(Condition);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(Strb.ToString(), null, dt);
            // COUNT returns one row, and its first cell is converted with
            // PublicFuction.CNullToInt.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// Supplies the shared joins with fixed aliases: b is the customer named by CustomerID, c
        /// is the renter named by RentCustomerID, and e is the house. The WHERE text of every
        /// caller and each Condition string refer to these aliases, so renaming one breaks them.
        /// </summary>
        private string GetJoin()
        {
            StringBuilder Strb = new StringBuilder();
            Strb.AppendLine("left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID "); //客户信息，租户
            Strb.AppendLine("left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID "); //租赁客户
            Strb.AppendLine("left join crm_houseInfo e with(nolock) on a.HouseID =e.ID");
            return Strb.ToString();
        }

        /// <summary>
        /// 查询租赁信息
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <returns>返回Datatable</returns>
        public DataTable FindRent(int HouseID)
        {
            // One batch chooses between two result shapes. If the house has no current lease
            // (IsCeased=1), it returns the owner's active sales record with every rent column set
            // to NULL. Otherwise it returns the current lease with owner, renter, house name and
            // contract type. Both branches expose CustomerID, HouseID, HouseName and
            // OldCustomerID, which is the owner taken from the sales record, so a form can bind to
            // either result.
            try
            {
                string strSql = "";
                strSql = " begin "
                       + " if not exists(select 1 from Wygl_Tenement_RentMaster with(nolock) where HouseID=" + HouseID + " and IsCeased=1) "
                       + " begin "
                       + "     select a.CustomerID,b.CustomerID CustomerNum,a.HouseID,null ContractID,null RentCustomerNum,null RentCustomerID,null BeginDate, "
                       + "     null RentCustomerName,null IsCeased,null CeaseDate,null Remark,null Cause,b.CustomerName,null PersonCount,null MoveInDate,null Usage,a.HouseID,d.HouseName,a.CustomerID OldCustomerID "
                       + "     from Wygl_Tenement_Sales a with(nolock) "
                       + "     left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID "
                       + "     left join crm_houseInfo d with(nolock) on a.HouseID =d.ID "
                       + "     where a.HouseID=" + HouseID + " and a.TenementStatus='1' end "
                       + " else "
                       + " begin "
                       + "     select --CONVERT(varchar(10),a.BeginDate,120) as BeginDate,CONVERT(varchar(10),a.CeaseDate,120) as CeaseDate,CONVERT(varchar(10),a.MoveInDate,120) as MoveInDate,\n"
                       + "     a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,a.HouseID,e.HouseName,d.CustomerID OldCustomerID,f.ContractType "
                       + "     from Wygl_Tenement_RentMaster a with(nolock) "
                       + "     left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and d.TenementStatus='1' "
                       + "     left join Wygl_Tenement_CustomerInfo b with(nolock) on d.CustomerID = b.ID "
                       + "     left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID "
                       + "     left join Wygl_Rent_RentContract f with(nolock) on a.RentContractID = f.ID "
                       + "     left join crm_houseInfo e with(nolock) on a.HouseID =e.ID "
                       + "     where a.HouseID = " + HouseID + " and a.IsCeased=1 "
                       + " end "
                       + " end "
                       + " ";

                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                // A negative Code becomes an exception; the catch below rethrows it, and any other
                // error, as a plain Exception carrying only the message.
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public DataTable FindCurrRentIDByHouseID(string HouseID)
        {
            try
            {
                // Returns the customer record of the current renter, not a rent ID. A current
                // lease that points at a missing customer gives an all-NULL row through the left
                // join, and a house with no current lease gives an empty table.
                string strSql = " select b.* from Wygl_Tenement_RentMaster a with(nolock) "
                              + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.RentCustomerID = b.ID "
                              + " where a.HouseID = @HouseID and a.IsCeased=1 ";
                ParameterList pl = new ParameterList();
                // HouseID is bound as varchar and converted by SQL Server for the comparison; null
                // is replaced by an empty string before binding.
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID ?? "");
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, pl, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询租赁信息
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <returns>返回Datatable</returns>
        public DataTable FindRent(string HouseID, string Condition)
        {
            try
            {
                // HouseID chooses the scope: a positive ID lists leases in that house's subtree,
                // and any other value lists the current user's houses.
                string fetchCteSql = GetCteSql(HouseID);
                // Dates are cut to varchar(10) in style 126, which gives yyyy-mm-dd. A missing
                // CeaseDate, or one after 2100-01-01, is shown blank, so far-future end dates read
                // as open-ended. Each phone column joins the home, mobile and work numbers for
                // CustomerKind 1, or the group contact numbers otherwise, separated by spaces.
                string strSql = fetchCteSql+@"select a.ContractID,convert(varchar(10),a.BeginDate,126) as BeginDate,
case when a.CeaseDate >'2100-01-01'  or isnull(a.CeaseDate,'')='' then '' else  convert(varchar(10),a.CeaseDate,126) end CeaseDate,
b.CustomerName OwnerCustomerName,a.Remark, 
case when b.CustomerKind=1 then 	isnull(b2.HomePhone,'')+' '+isnull(b2.MobilePhone,'')+' '+isnull(b2.WorkPhone,'') else isnull(b3.LinkMobilePhone,'') +' ' +isnull(b3.LinkPhone,'')+' ' +isnull(b3.LinkFax,'') end as OwnerPhone, 
e.CustomerName RentCustomerName,isnull(y.HouseName,'') HouseName ,
case when e.CustomerKind=1 then isnull(e2.HomePhone,'')+' '+isnull(e2.MobilePhone,'')+' '+isnull(e2.WorkPhone,'') else isnull(e3.LinkMobilePhone,'') +' ' +isnull(e3.LinkPhone,'')+' ' +isnull(e3.LinkFax,'') end as RentPhone,
case when e.CustomerKind=1 then e2.IDNumber else ' ' end RentIDNumber,isnull(e3.LinkMan,'') LinkMan,case when IsCeased = '1' then '当前租户' when IsCeased = '0' then '历史租户' else '未知' end RentStatusName 
from Wygl_Tenement_RentMaster a with(nolock) 
left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
left join Wygl_Tenement_IndividualInfo b2 with(nolock) on a.CustomerID=b2.CustomerID
left join Wygl_Tenement_GroupInfo b3 with(nolock) on a.CustomerID=b3.CustomerID 
left join Wygl_Tenement_CustomerInfo e with(nolock) on a.RentCustomerID = e.ID 
left join Wygl_Tenement_IndividualInfo e2 with(nolock) on a.RentCustomerID=e2.CustomerID 
left join Wygl_Tenement_GroupInfo e3 with(nolock) on a.RentCustomerID=e3.CustomerID 
left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
";
                // Condition is placed between the scope filter and ORDER BY with no separators
                // added, so it should start with a space and AND and end with a space.
                strSql += "where y.ID in(Select ID from #TempHouseID)";
                strSql += Condition;
                strSql += "Order by y.OrderStr";

                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                // Each composed phone string goes through CustomerInfo.DecryptLinkPhone before the
                // table is returned. This loop runs before the ReturnCode check, so a failed query
                // just has no rows to visit.
                foreach (DataRow dr in mydt.Rows)
                {
                    dr["OwnerPhone"] = CustomerInfo.DecryptLinkPhone(dr["OwnerPhone"].ToString());
                    dr["RentPhone"] = CustomerInfo.DecryptLinkPhone(dr["RentPhone"].ToString());
                }
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询租赁记录
        /// </summary>
        /// <param name="RentID">租赁id</param>
        /// <returns></returns>
        public DataTable FindRent(int RentID, int Status)
        {
            try
            {
                // Matches on both ID and IsCeased, so asking for a record with the wrong status (1
                // current, 0 past) returns an empty table.
                string strSql = " select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,e.HouseName,d.ContractType from Wygl_Tenement_RentMaster a with(nolock) "
                              + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID left join Wygl_Rent_RentContract d with(nolock) on a.RentContractID = d.ID left join crm_houseInfo e with(nolock) on a.HouseID =e.ID "
                              + " where a.ID = " + RentID + " and a.IsCeased=" + Status;
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询租赁记录
        /// </summary>
        /// <param name="RentID">租赁id</param>
        /// <returns></returns>
        public DataTable FindRent(string RentID)
        {
            // The text ID is converted with CStrToInt before being placed in the SQL. TOP 1 limits
            // the result to one row, and this lookup ignores IsCeased and does not join the
            // contract.
            int rentid = PublicFuction.CStrToInt(RentID);
            try
            {
                string strSql = " select top 1 a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,e.HouseName from Wygl_Tenement_RentMaster a with(nolock) "
                              + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID left join crm_houseInfo e with(nolock) on a.HouseID =e.ID "
                              + " where a.ID = " + rentid;
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查找该房屋上一条租赁信息
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <returns>返回string</returns>
        public string FindLastRent(string HouseID)
        {
            try
            {
                // Returns the highest rent ID for the house after excluding its highest one, which
                // is the second newest record by ID. With IDs 5, 9 and 12 the inner MAX is 12 and
                // the outer one gives 9. With one record the outer MAX runs over no rows and
                // yields NULL. With none, the inner MAX is NULL and NOT IN against NULL matches
                // nothing, so the result is again NULL. That NULL is passed through CNullToStr.
                string strSql = " select Max(ID) from  Wygl_Tenement_RentMaster with(nolock) "
                              + "where HouseID = @HouseID "
                              + "and ID not in ("
                              + "select  Max(ID) from  Wygl_Tenement_RentMaster with(nolock) "
                              + "where HouseID = @HouseID )"
                              + "";
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                ReturnCode code = DataSource.Query(strSql, pl, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询单条租赁信息
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <returns>返回Datatable</returns>
        public DataTable BindRent(int HouseID)
        {
            try
            {
                // Returns every past lease (IsCeased=0) of the house, newest ID first. Each row
                // carries owner and renter names, the renter's customer row ID as RID, and the
                // operator's user name.
                string strSql = " select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,c.ID RID,D.UserName "
                              + " from Wygl_Tenement_RentMaster a with(nolock) "
                              + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID "
                              + " left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID "
                              + " left join system_users D with(nolock) on a.OpUserID = D.UserID " //操作人信息
                              + " where a.HouseID = " + HouseID + " and a.IsCeased=0 order by a.ID desc";
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// 新增租赁记录
        /// </summary>
        /// <param name="CustomerID">客户id</param>
        /// <param name="HouseID">房屋id</param>
        /// <param name="IsMainHouse">租赁对应的是否是主房屋</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="RentCustomerID">租赁客户id</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="Cause">原因</param>
        /// <param name="CeaseDate">终止日期</param>
        /// <param name="FileID">附件id</param>
        public void AddRent(long CustomerID, long HouseID, string IsMainHouse, string ContractID, long RentCustomerID,
            string BeginDate, string Cause, string CeaseDate, string Remark, long FileID, string SecurityRemark, int DealUserID)
        {
            // Forwards with defaults: one person, blank move-in date and usage, and
            // IsChangeHouseChargeStandardCustomer 1 so the charge standard is set. SecurityRemark
            // and Remark are passed in the order the longer signature expects.
            AddRent(CustomerID, HouseID, IsMainHouse, ContractID, RentCustomerID, BeginDate, Cause, CeaseDate, SecurityRemark, Remark, FileID, 1, "", "", DealUserID, 1);
        }

        /// <summary>
        /// 新增租赁记录
        /// </summary>
        /// <param name="IsChangeHouseChargeStandardCustomer">是否设置收费标准，1修改，0不修改</param>
        public ReturnCode AddRent(long CustomerID, long HouseID, string IsMainHouse, string ContractID, long RentCustomerID,
            string BeginDate, string Cause, string CeaseDate,string SecurityRemark, string Remark, long FileID, int PersonCount, string MoveInDate, string Usage, int DealUserID, int IsChangeHouseChargeStandardCustomer)
        {
            // All checks and writes happen in the stored procedure Tenement_Rent_Add. This method
            // only binds the parameters, converting the three date strings with CStrToDate.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@IsMainHouse", SqlDbType.VarChar, 20, IsMainHouse);
            pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID);
            pl.addParameter("@RentCustomerID", SqlDbType.BigInt, 0, RentCustomerID);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(BeginDate));
            pl.addParameter("@Cause", SqlDbType.VarChar, 250, Cause);
            pl.addParameter("@CeaseDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(CeaseDate));
            pl.addParameter("@SecurityRemark", SqlDbType.VarChar, 250, SecurityRemark);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@FileID", SqlDbType.BigInt, 64, FileID);
            pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
            pl.addParameter("@MoveInDate", SqlDbType.DateTime,0,PublicFuction.CStrToDate(MoveInDate));
            pl.addParameter("@Usage", SqlDbType.NVarChar,500,Usage);
            pl.addParameter("@PersonCount", SqlDbType.Int, 0, PersonCount);
            pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
            ReturnCode code = DataSource.RunProc("Tenement_Rent_Add", pl);
            pl.clareParameters();
            // Code -9010 from the procedure gets a readable summary meaning the renter does not
            // exist or was deleted; other codes pass through unchanged.
            if (code.Code == -9010)
            {
                code.Summary = "承租人不存在或已删除";
            }
            // A positive Code is treated as success and clears the house cache; a failed call
            // leaves the cache as it is.
            if (code.Code > 0)
            {
                new House.HouseInfo().ClearHouseCache(2, 0);
            }
            return code;
        }

        /// <summary>
        /// 编辑租赁记录
        /// </summary>
        /// <param name="RentID">租赁id</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="Cause">原因</param>
        /// <param name="CeaseDate">终止日期</param>
        /// <param name="Remark">备注</param>
        /// <param name="FileID">附件id</param>
        /// <returns></returns>
        public void EditRent(long RentID, string ContractID, string BeginDate, string Cause, string CeaseDate, string SecurityRemark, string Remark, long FileID,int PersonCount, string MoveInDate,string Usage)
        {
            try
            {
                // Updates one lease in place inside a transaction. FileID, PersonCount and RentID
                // are written into the SQL text, while the text and date fields are bound as
                // varchar parameters. SQL Server therefore converts the date strings to the column
                // types during the update, and a string it cannot read as a date makes the
                // statement fail. Null inputs are replaced by empty strings before binding.
                string strSql = " begin transaction "
                              + " update Wygl_Tenement_RentMaster set ContractID=@ContractID,BeginDate=@BeginDate,CeaseDate=@CeaseDate,SecurityRemark=@SecurityRemark,Remark=@Remark,FileID=" + FileID + ","
                              + " Cause=@Cause "
                              +" ,PersonCount='"+PersonCount +"',MoveInDate=@MoveInDate, Usage=@Usage    "

                              + " where ID=" + RentID + " "
                              + " if @@Error<>0 "
                              + " begin "
                              + "  rollback transaction "
                              + " end "
                              + " commit transaction";
                ParameterList pl = new ParameterList();
                pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID ?? "");
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate ?? "");
                pl.addParameter("@CeaseDate", SqlDbType.VarChar, 50, CeaseDate ?? "");
                pl.addParameter("@SecurityRemark", SqlDbType.VarChar, 250, SecurityRemark ?? "");
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark ?? "");
                pl.addParameter("@Cause", SqlDbType.VarChar, 250, Cause ?? "");
                pl.addParameter("@MoveInDate", SqlDbType.VarChar, 50, MoveInDate ?? "");
                pl.addParameter("@Usage", SqlDbType.NVarChar, 500, Usage ?? "");
                // A negative Code is rethrown through the catch below as a plain Exception
                // carrying only the message.
                ReturnCode code = DataSource.Execute(strSql, pl);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 判断是否是该房屋当前租户的预租信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="SalesID"></param>
        /// <returns></returns>
        public bool IsPreRentOfCurrRent(string HouseID, string SalesID)
        {
            try
            {
                // Checks whether SalesID equals the newest past lease ID of the house, found as
                // MAX(ID) over IsCeased='0'. The aggregate returns one row even when the house has
                // no past lease (holding NULL), so the Rows.Count test below is normally true.
                // SalesID is compared as text with Equals and must not be null.
                string strSql = " select max(ID) as ID from Wygl_tenement_RentMaster a with(nolock) "
                              + " where a.HouseID = @HouseID and a.IsCeased='0'";
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID ?? "");
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, pl, mydt);

                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                if (mydt.Rows.Count > 0)
                {
                    return SalesID.Equals(mydt.Rows[0]["ID"].ToString());
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查看是否存在当前租赁记录
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string IsCurrentRent(string HouseID)
        {
            try
            {
                // Returns the IsCeased text of the first current lease found for the house, or an
                // empty string when it has none.
                string strSql = " select * from Wygl_tenement_RentMaster a with(nolock) where a.HouseID = @HouseID and a.IsCeased='1'";
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID ?? "");
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, pl, mydt);

                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                if (mydt.Rows.Count > 0)
                {
                    return mydt.Rows[0]["IsCeased"].ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 终止退租
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <param name="CustomerID">客户id</param>
        /// <param name="RentCustomerID">租赁客户id</param>
        /// <param name="Cause">退租原因</param>
        /// <param name="CeaseDate">退租日期</param>
        /// <param name="Remark">备注</param>
        public void StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate, string Remark, int DealUserID)
        {
            // Uses the cease date as the sublet date too, leaves the move-out details blank and
            // passes IsStopTransfer 0; the returned code string is dropped.
            StopRent(HouseID, CustomerID, RentCustomerID, Cause, CeaseDate, CeaseDate, Remark, DealUserID, "", "", "", "",0);
        }

        /// <summary>
        /// 终止退租
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <param name="CustomerID">客户id</param>
        /// <param name="RentCustomerID">租赁客户id</param>
        /// <param name="Cause">退租原因</param>
        /// <param name="CeaseDate">退租日期</param>
        /// <param name="Remark">备注</param>
        /// <param name="IsStopTransfer">是否变更为租赁状态，1为是</param>
        public string StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate, string Remark, int DealUserID, int IsStopTransfer)
        {
            // Same defaults as the overload above, but IsStopTransfer is passed through and the
            // procedure's code is returned as text.
            string errorMsg = StopRent(HouseID, CustomerID, RentCustomerID, Cause, CeaseDate, CeaseDate, Remark, DealUserID, "", "", "", "", IsStopTransfer);
            return errorMsg;
        }

        /// <summary>
        /// 终止退租
        /// </summary>
        /// <param name="HouseID">房屋id</param>
        /// <param name="CustomerID">客户id</param>
        /// <param name="RentCustomerID">租赁客户id</param>
        /// <param name="Cause">退租原因</param>
        /// <param name="CeaseDate">退租日期</param>
        /// <param name="Remark">备注</param>
        public string StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate, string SubletDate, string Remark, int DealUserID, string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate,int IsStopTransfer)
        {
            // Runs Tenement_Rent_Stop and returns its Code as a string instead of throwing. Date
            // strings go through AddParameter, so blank dates reach the procedure as NULL. The
            // house cache is cleared after any completed call, whatever Code the procedure
            // returned. If anything throws, the exception is swallowed and the method returns the
            // Code held at that point: the newly constructed ReturnCode if RunProc failed, or the
            // procedure's result if a later step failed.
            string result = "";
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList paramL = new ParameterList();
                paramL.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                paramL.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                paramL.addParameter("@RentCustomerID", SqlDbType.BigInt, 0, RentCustomerID);
                paramL.addParameter("@Cause", SqlDbType.VarChar, 250, Cause);
                AddParameter(paramL, "CeaseDate", CeaseDate);
                AddParameter(paramL, "SubletDate", SubletDate);
                paramL.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                paramL.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                paramL.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                paramL.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                paramL.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                paramL.addParameter("@IsStopTransfer", SqlDbType.Int, 0, IsStopTransfer);
                AddParameter(paramL, "MoveHouseDate", MoveHouseDate);
                code = DataSource.RunProc("Tenement_Rent_Stop", paramL);
                result = code.Code.ToString();
                paramL.clareParameters();
                new House.HouseInfo().ClearHouseCache(2, 0);
            }
            catch
            {
                result = code.Code.ToString();
            }
            return result;
        }

        /// <summary>
        /// Binds a DateTime parameter named with an @ prefix. A value that is empty after trimming
        /// becomes DBNull, so the procedure receives NULL; for example, '  ' gives NULL. Anything
        /// else is converted by CStrToDate. ParameterValue must not be null, since Trim is called
        /// on it.
        /// </summary>
        private void AddParameter(ParameterList pl, string Parameter, string ParameterValue)
        {
            if (ParameterValue.Trim().Equals(""))
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, DBNull.Value);
            }
            else
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, PublicFuction.CStrToDate(ParameterValue));
            }
        }

        /// <summary>
        /// 查租户.收费户
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable RentMasterQuery(string strWhere, int HouseID)
        {
            // Lists the current renters (IsCeased 1) of houses in scope, with the house each one
            // rents. A positive HouseID scopes to that house and its descendants; zero or less
            // scopes to the current user's houses. The inner join drops houses without a current
            // lease, and a renter with leases on several houses appears once per house.
            string strSql = string.Empty;
            string fetchCteSql = GetCteSql(HouseID.ToString());
            strSql += fetchCteSql + @"select a.ID CustomerID,a.customername ,b.houseid from wygl_tenement_customerinfo a with(nolock)  
inner join Wygl_Tenement_RentMaster b with(nolock) on a.id = b.RentCustomerID and b.IsCeased = '1'  
left join CRM_HouseInfo y with(nolock) on b.HouseID = y.ID 
where y.ID in(Select ID from #TempHouseID)";
            // strWhere is appended only when it is non-null and non-empty. It follows the scope
            // filter directly, so it must begin with AND.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }

            // The output column named CustomerID holds a.ID, while this sort uses the table's own
            // customerid column, which is a different field.
            strSql += " Order By a.customerid  ";

            DataTable mydt = new DataTable();
            DataSource.Query(strSql, null, mydt);

            return mydt;
        }

        /// <summary>
        /// 更改租户后删除最后一次抄表信息度数信息
        /// </summary>
        /// <param name="RentID"></param>
        public void DelMeterDegreesOnUpdate(string RentID)
        {
            // Removes the open meter readings (IsClosing=0) tied to one rent record, together with
            // the charge detail rows they point to, inside one transaction; closed readings and
            // their charges are kept.
            string strSql = "begin transaction\r\n declare @CustomerChargeDetailID bigint \r\n" +
                "select  @CustomerChargeDetailID =  CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees with(nolock)\r\n ";
            strSql += "where  RentRecordID =@RentID and IsClosing=0\r\n";
            // Charge details are deleted first because their IDs are found through the meter
            // reading rows; deleting the readings first would leave this subquery empty and the
            // details in place.
            strSql += "delete from [Wygl_Charge_CustomerChargeDetail] where ID in (select CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees where RentRecordID = @RentID and IsClosing=0)\r\n";
            strSql += "delete from Wygl_Charge_HouseMeterDegrees  where RentRecordID = @RentID and IsClosing=0\r\n";
            strSql += " if @@Error<>0 "
                    + " begin "
                    + "  rollback transaction "
                    + " end "
                    + " commit transaction";
            try
            {
                ParameterList pl = new ParameterList();
                // RentID is bound as varchar and compared with RentRecordID after SQL Server's
                // implicit conversion.
                pl.addParameter("@RentID", SqlDbType.VarChar, 100, RentID ?? "");
                ReturnCode code = DataSource.Execute(strSql, pl);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 修改租赁信息
        /// </summary>
        /// <param name="OldRentID"></param>
        /// <param name="NewRentID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        public void UpdateRent(string OldRentID, string NewRentID, string ContractID, string ContractName, string ContractDate, string NewAddress, string NewContactInfo, string MoveHouseCard, string CeaseDate, string MoveHouseDate, string TransferDate)
        {
            try
            {
                ParameterList pl = new ParameterList();
                string strSql;
                // Records the end of the old lease: move-out address, contact, card, move date,
                // cease date, and SubletDate taken from TransferDate. When NewRentID is given, it
                // also stamps the new lease with its contract number and a BeginDate from
                // ContractDate. Both updates sit in one transaction that is committed once, at the
                // end of the batch.
                strSql = " begin transaction "
                         + " update Wygl_tenement_RentMaster set "
                         + "  NewAddress=@NewAddress,NewContactInfo=@NewContactInfo,MoveHouseCard=@MoveHouseCard,"
                         + "MoveHouseDate=@MoveHouseDate,CeaseDate=@CeaseDate,SubletDate=@SubletDate "

                         + " where ID = @OldRentID "
                         + " if @@Error<>0 "
                         + " begin "
                         + "  rollback transaction "
                         + " end ";
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress ?? "");
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo ?? "");
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard ?? "");
                pl.addParameter("@MoveHouseDate", SqlDbType.VarChar, 50, MoveHouseDate ?? "");
                pl.addParameter("@CeaseDate", SqlDbType.VarChar, 50, CeaseDate ?? "");
                // TransferDate is stored in the SubletDate column of the old lease.
                pl.addParameter("@SubletDate", SqlDbType.VarChar, 50, TransferDate ?? "");
                pl.addParameter("@OldRentID", SqlDbType.VarChar, 100, OldRentID ?? "");
                // A null or empty NewRentID skips the second update and leaves @ContractID,
                // @ContractDate and @NewRentID unbound, since the SQL then never refers to them.
                if (NewRentID != null && NewRentID.Length > 0)
                {
                    strSql = strSql + " update Wygl_tenement_RentMaster set ContractID=@ContractID, "
                            + " BeginDate=@ContractDate where ID=@NewRentID if @@Error<>0 "
                            + " begin "
                            + "  rollback transaction "
                            + " end ";
                    pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID ?? "");
                    pl.addParameter("@ContractDate", SqlDbType.VarChar, 50, ContractDate ?? "");
                    pl.addParameter("@NewRentID", SqlDbType.VarChar, 100, NewRentID);
                }

                strSql += " commit transaction";
                ReturnCode code = DataSource.Execute(strSql, pl);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 租赁房屋查询委托单位
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public DataTable GetDevelopersInfo(int houseID)
        {
            try
            {
                // Climbs from the house to the top of its ParentID chain, reads the root house's
                // DepartmentID, and returns the lowest-ID customer of that department whose
                // CustomerType has '1' as its fourth character. Example: house 30 under 20 under
                // 10, whose parent is '0': the loop reads 20 then 10 and leaves @id at 10. A
                // top-level house, or one not found (@parentid stays NULL and NULL <> '0' is not
                // true), uses houseID itself.
                string strSql = "declare @DepartmentID varchar(200) \n"
                        + "declare @parentid varchar(200) \n"
                        + "declare @id varchar(200) \n"
                        + "select @parentid=parentid from CRM_HouseInfo with(nolock) where ID='" + houseID + "' \n"
                        + "if @parentid <> '0' \n"
                        + "begin \n"
                        + "while @parentid <> '0' \n"
                        + "begin \n"
                        + "select @parentid=parentid,@id=id from CRM_HouseInfo with(nolock) where ID=@parentid \n"
                        + "end \n"
                        + "end \n"
                        + "else \n"
                        + "begin \n"
                        + "set @id ='" + houseID + "' \n"
                        + "end \n"
                        + "select @DepartmentID = DepartmentID from CRM_HouseInfo with(nolock) where ID=@id \n"
                        + "select distinct top 1 ID,CustomerName from Wygl_Tenement_CustomerInfo with(nolock) where DepartmentID=@DepartmentID \n"
                        + "and SUBSTRING(CustomerType,4,1)='1' order by id ";
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 查询最近的一次租赁信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable GetLastRentInfo(int HouseID)
        {
            try
            {
                // Returns BeginDate and CeaseDate of the newest past lease of the house
                // (IsCeased=0, highest ID), or an empty table when the house has none.
                string strSql = " select top 1 a.BeginDate,a.CeaseDate "
                              + " from Wygl_Tenement_RentMaster a with(nolock) "
                              + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID "
                              + " left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID "
                              + " where a.HouseID = " + HouseID + " and a.IsCeased=0 order by a.ID desc";
                DataTable mydt = new DataTable();
                ReturnCode myrealCode = DataSource.Query(strSql, null, mydt);
                if (myrealCode.Code < 0)
                {
                    throw new Exception(myrealCode.Message);
                }
                return mydt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
