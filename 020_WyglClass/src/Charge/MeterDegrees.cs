/*
 * Reads, counts, deletes, closes, reopens and edits meter reading rows in
 * Wygl_Charge_HouseMeterDegrees, and can fetch a live reading from an external JSON HTTP service
 * and store it. Most methods build one T-SQL batch as a string: a recursive CTE expands the given
 * house ID, or comma list of IDs, through CRM_HouseInfo.ParentID into that house and all its
 * descendants. That set is joined to readings, meters, parameter values and users, and the
 * caller's strWhere is appended after a WHERE clause that is already open. Paged variants number
 * rows with ROW_NUMBER, slice one page, and run a second count over the same FROM/WHERE text to
 * fill Total. When system parameter "30452206"/"1" equals 1, the queries keep only verified
 * readings (IsVerify=1). Failures are mostly caught and turned into empty tables, zero counts or
 * message strings rather than exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using System.Web;
using System.Text;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// MeterDegrees 的摘要说明。
    /// </summary>
    public class MeterDegrees : COSystemLib.BusinessBase
    {
        /// <summary>
        /// Passes the table name to BusinessBase; Del later deletes through the inherited
        /// Parameters and submit members.
        /// </summary>
        public MeterDegrees()
            : base("Wygl_Charge_HouseMeterDegrees")
        { }

        /// <summary>
        /// 核算表，现抄数是
        /// </summary>
        public string getAccountingMeterCount(DataTable InDT)
        {
            // Joins every non-empty 系统编号 value from the input rows into a comma list with a
            // trailing comma, e.g. rows "12", "", "7" give "12,7,".
            StringBuilder Sb = new StringBuilder("");
            for (int i =0 ; i < InDT.Rows.Count ; i++)
            {
                if (InDT.Rows[i]["系统编号"] != null && !InDT.Rows[i]["系统编号"].ToString().Equals(""))
                {
                    Sb.Append(InDT.Rows[i]["系统编号"].ToString() + ",");
                }
            }

            // When no row has a usable ID, the method returns "0" without querying, so an empty or
            // all-blank table never reaches the database.
            if (Sb.ToString().Length < 1)
            {
                return "0";
            }
            // Substring drops the trailing comma ("12,7," becomes "12,7"), and the query counts
            // charge detail rows for those meters whose IsCheck is 0.
            string strSql = @"Select Count(1) As C From Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) 
 Where IsCheck = 0 
 And MeterID IN(" + Sb.ToString().Substring(0, Sb.ToString().Length - 1) + @" ) 
  ";

            DataTable dt = new DataTable();
            // A failed query is swallowed; dt then has no rows and the method falls through to
            // return "0", the same answer as a real zero count.
            try
            {
                DataSource.Query(strSql, null, dt);
            }
            catch
            {
            }
            if (dt.Rows.Count > 0)
            {
                // COUNT always yields exactly one row, so a successful query returns its value as
                // text.
                return dt.Rows[0][0].ToString();
            }
            return "0";
        }
        /// <summary>
        /// 批量读取当月抄表记录和使用度数合计
        /// </summary>
        public DataTable queryCurrentMeterDegreesSumStr(string strWhere, string HouseID)
        {
            DataTable dt = new DataTable();
            // Read on every call; only the value 1 adds the IsVerify=1 filter, and any other value
            // lets both verified and unverified readings through.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                // A missing HouseID becomes "0", so the tree is seeded from house ID 0; if no such
                // house row exists, the temp table stays empty, the inner joins match nothing and
                // SUM returns a single NULL row.
                if (string.IsNullOrEmpty(HouseID))
                {
                    HouseID = "0";
                }

                // Creates #TempHouseID with the seed houses plus every descendant, found by
                // repeatedly joining children on ParentID. ToIdList rewrites the list as plain
                // integers, e.g. " 12,'7'" becomes "12,7"; a non-numeric entry throws inside the
                // try, so the catch returns an empty table.
                string strsql = @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
                        select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(HouseID) + @")
                        union all
                        select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
                        inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                    
";
                // A1 averages UseDegrees per meter and per OperatorDate year-month within the
                // house tree, and is joined to the same month one year earlier. A2 is the previous
                // reading whose CurrentReadDate equals this row's LastReadDate. The joins exist
                // even though only A.UseDegrees is summed, so that strWhere may filter on aliases
                // B, BB, U, A1 or A2; rows with a nonzero RefHouseMeterDegressID are excluded.
                string strsql2 = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) 
     inner join #TempHouseID dd on dd.HouseID = aa.HouseID 
     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate AND A.HouseID=A2.HouseID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join #TempHouseID d on d.HouseID = a.HouseID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";
                // Appended before strWhere, so the caller's fragment comes last and must start
                // with a connector such as " and ...", since WHERE is already open.
                if (ckz1 == 1)
                {
                    strsql2 = strsql2 + @" and a.IsVerify=1 ";
                }

                // strsqlHouseIDc is empty in this method; the batch creates the temp table and
                // then runs a single SUM select over the joins.
                strsql = strsql + strsqlHouseIDc + " Select sum(a.UseDegrees) as UseDegrees" + strsql2;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql = strsql + strWhere;
                }
                // The temp table is created and read in the same batch, so both statements must be
                // sent together in one call.
                DataSource.Query(strsql, null, dt);

                return dt;
            }
            catch
            {
                // Returns the table as it stands, normally empty, so callers cannot tell a failed
                // query from a query with no data.
                return dt;
            }
        }
        /// <summary>
        /// 批量读取当月抄表记录和使用度数合计
        /// </summary>
        public DataTable queryCurrentMeterDegreesSum(string strWhere, int HouseID)
        {
            DataTable dt = new DataTable();
            // Same verification switch as the string overload; only the value 1 narrows the rows
            // to IsVerify=1.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                // A negative house ID is clamped to 0; the int is put straight into the SQL, so no
                // list parsing takes place here.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // The tree is seeded from exactly one house (ID = HouseID) instead of an IN list;
                // the rest of the batch matches the string overload.
                string strsql = @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
                        select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
                        union all
                        select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
                        inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                    
";
                string strsql2 = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) 
     inner join #TempHouseID dd on dd.HouseID = aa.HouseID 
     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate AND A.HouseID=A2.HouseID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join #TempHouseID d on d.HouseID = a.HouseID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";
                if (ckz1 == 1)
                {
                    strsql2 = strsql2 + @" and a.IsVerify=1 ";
                }

                // Builds the sum query the same way: temp table batch, then SUM over the shared
                // FROM/WHERE text, then the optional caller filter.
                strsql = strsql + strsqlHouseIDc + " Select sum(a.UseDegrees) as UseDegrees" + strsql2;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql = strsql + strWhere;
                }
                DataSource.Query(strsql, null, dt);

                return dt;
            }
            catch
            {
                // On any exception the empty table is returned, and the sum cannot be told apart
                // from "no readings".
                return dt;
            }
        }
        /// <summary>
        /// 批量读取当月抄表记录
        /// </summary>
        public DataTable queryCurrentMeterDegreesStr(string strWhere, string HouseID, int PageSize, int CurPage, out int Total)
        {
            DataTable dt = new DataTable();
            //房间树
            DataTable dttotal = new DataTable();
            // When this parameter is 1, this method also requires the meter's extension row to be
            // chargeable (see the filter added below).
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                // An empty HouseID list becomes "0"; ToIdList then yields "0", and the result
                // depends on whether a house with ID 0 exists.
                if (string.IsNullOrEmpty(HouseID))
                {
                    HouseID = "0";
                }

                // The temp table text is kept in its own variable because it is prefixed to both
                // the page query and the count query, which run as separate batches.
                string strsqlHouseID = @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
	                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(HouseID) + @")
	                    union all
	                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                ";

                string strsql2 = "";
                // This join set differs from the sum methods: A2 excludes the row itself (A.ID <>
                // A2.ID), and the house tree is matched through the meter's HouseID (b.HouseID)
                // rather than the reading's. hh supplies HouseName and OrderStr, cs the charge
                // name, and Expand the IsCharge flag.
                string strsql3 = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) 
     inner join #TempHouseID dd on dd.HouseID = aa.HouseID 
     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID AND A.HouseID=A2.HouseID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join Wygl_Charge_HouseMeterExpand Expand WITH(NOLOCK) on A.MeterID=Expand.MeterID  
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join #TempHouseID d on d.HouseID = b.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.HouseID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";

                if (ckz1 == 1)
                {
                    // Along with verified readings, this keeps meters whose extension row is
                    // missing or has IsCharge = 1, because ISNULL turns a missing row into 1.
                    strsql3 = strsql3 + @" and a.IsVerify=1 and ISNULL(Expand.IsCharge,1)=1";
                }
                // Rows are numbered by house OrderStr, meter type, meter OrderID, then newest read
                // date first. IsUsingName shows one label only for IsUsing = 1, and every other
                // value, NULL included, gets the other. LastUseDegrees falls back to 0 when no
                // previous reading exists, while UpYearUseDegrees stays NULL. FileCount counts
                // attachment rows only for a positive FileID.
                strsql2 = strsql2 + strsqlHouseID + @" select * from ( 
 Select ROW_NUMBER() over(Order By hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,
A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName, 
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF,  A1.UseDegrees As UpYearUseDegrees,ISNULL(A2.UseDegrees,0) As LastUseDegrees 
,(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount,cs.ChargeName,B.LicenseNumber   
" + strsql3;
                // The count wraps the same FROM/WHERE text (strsql3) in a derived table, so Total
                // counts exactly the rows that the paging slices.
                string sql4 = strsqlHouseID + " select count(1) from( Select a.ID " + strsql3;
                // strWhere goes into both statements before their derived tables are closed;
                // adding it to only one would make Total disagree with the pages.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                    sql4 = sql4 + strWhere;
                }
                sql4 = sql4 + @"  ) t ";
                // CurPage is zero-based and Num starts at 1: PageSize 20 and CurPage 2 give
                // PageStart 41 and PageEnd 60.
                int PageStart = PageSize * CurPage + 1;
                int PageEnd = PageSize * (CurPage + 1);
                // Closes the derived table, keeps only this page's Num range, and orders by Num
                // with HouseName as a tie-breaker.
                strsql2 = strsql2 + ") t where t.Num between " + PageStart + " and " + PageEnd + " order by t.Num,t.HouseName ";

                // The page and the count are two separate round trips, each rebuilding
                // #TempHouseID from its own prefix.
                DataSource.Query(strsql2, null, dt);

                DataSource.Query(sql4, null, dttotal);
                // Reads the single COUNT cell; if the count query fails, the exception skips this
                // and the catch sets Total to 0.
                Total = PublicFuction.CNullToInt(dttotal.Rows[0][0]);

                return dt;
            }
            catch
            {
                // The out parameter must be set on every path, so a failure reports 0 rows
                // together with an empty table.
                Total = 0;
                return dt;
            }
        }
        /// <summary>
        /// 批量读取当月抄表记录
        /// </summary>
        public DataTable queryCurrentMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage, out int Total)
        {
            DataTable dt = new DataTable();
            //房间树
            DataTable dttotal = new DataTable();
            // Same switch as the string overload: value 1 adds both the IsVerify and the
            // Expand.IsCharge conditions.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                // Negative IDs are clamped to 0, and the tree is seeded from that single house.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // Single-house seed for the shared temp table, prefixed to both the page batch and
                // the count batch below.
                string strsqlHouseID = @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
	                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                    union all
	                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                ";

                string strsql2 = "";
                string strsql3 = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) 
     inner join #TempHouseID dd on dd.HouseID = aa.HouseID 
     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID AND A.HouseID=A2.HouseID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join Wygl_Charge_HouseMeterExpand Expand WITH(NOLOCK) on A.MeterID=Expand.MeterID  
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join #TempHouseID d on d.HouseID = b.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.HouseID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";

                if (ckz1 == 1)
                {
                    strsql3 = strsql3 + @" and a.IsVerify=1 and ISNULL(Expand.IsCharge,1)=1";
                }
                // Same numbering, labels and derived columns as the string overload; only the
                // seeding of the house tree differs.
                strsql2 = strsql2 + strsqlHouseID + @" select * from ( 
 Select ROW_NUMBER() over(Order By hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,
A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName, 
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF,  A1.UseDegrees As UpYearUseDegrees,ISNULL(A2.UseDegrees,0) As LastUseDegrees 
,(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount,cs.ChargeName,B.LicenseNumber   
" + strsql3;
                // The count reuses strsql3 so that the filter, including strWhere, matches the
                // paged rows exactly.
                string sql4 = strsqlHouseID + " select count(1) from( Select a.ID " + strsql3;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                    sql4 = sql4 + strWhere;
                }
                sql4 = sql4 + @"  ) t ";
                // Zero-based page: PageSize 50 and CurPage 0 select rows 1 to 50.
                int PageStart = PageSize * CurPage + 1;
                int PageEnd = PageSize * (CurPage + 1);
                strsql2 = strsql2 + ") t where t.Num between " + PageStart + " and " + PageEnd + " order by t.Num,t.HouseName ";

                DataSource.Query(strsql2, null, dt);

                DataSource.Query(sql4, null, dttotal);
                // Total comes from the separate count batch; an exception there still leaves dt
                // holding the page that was already read.
                Total = PublicFuction.CNullToInt(dttotal.Rows[0][0]);

                return dt;
            }
            catch
            {
                // Any exception sets Total to 0 and returns whatever dt holds.
                Total = 0;
                return dt;
            }
        }
        /// <summary>
        /// Deletes readings in the house tree that are still open (IsClosing=0), have no charge
        /// detail (CustomerChargeDetailID=0) and did not come from another system, and returns the
        /// count taken before the delete. The count also requires RefHouseMeterDegressID to be null
        /// or 0 while the delete does not, so Total can be smaller than the number of rows removed.
        /// </summary>
        public int DeleteMeterDegrees2(string strWhere, string HouseID, out int Total)
        {
            DataTable dt = new DataTable();
            //房间树
            DataTable dttotal = new DataTable();
            // When this parameter is 1, only verified readings are counted and deleted.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));

            try
            {
                string sql = string.Empty;
                // A CTE lasts for one statement only, so this text is prefixed separately to the
                // count batch and to the delete batch. A null HouseID makes ToIdList throw, and
                // the catch then sets Total to 0 without deleting anything.
                string sqltemp3 = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN (" + ToIdList(HouseID) + @")
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";
                string sql4 = "";
                string sql5 = "";
                string sqladd = "";
                // {0} is a string.Format slot that is filled differently for the count and for the
                // delete. The template must contain no other braces, or Format would throw. A1
                // here averages usage over all meters, not just the house tree.
                string strsql = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
 Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
 From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
 Group By MeterID,Year(OperatorDate),Month(OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join cte d on d.ID = a.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where A.IsClosing=0 and A.CustomerChargeDetailID=0 {0} AND A.OtherSystemDegreeID IS NULL  
";
                if (ckz1 == 1)
                {
                    strsql = strsql + " and a.IsVerify=1 ";
                }
                // The delete version fills the slot with nothing, so it is not limited by
                // RefHouseMeterDegressID.
                sql4 = string.Format(strsql, "");
                // The count version adds the RefHouseMeterDegressID filter.
                sql5 = string.Format(strsql, " and isnull(A.RefHouseMeterDegressID,0)=0");
                // Selects the matching IDs through a derived table and deletes rows by ID; the
                // text stays open so strWhere can be appended and the ") t)" closer added
                // afterwards.
                sql = sql + sqltemp3 + " delete from Wygl_Charge_HouseMeterDegrees where ID in (select ID from ( \n select A.ID \n" + sql4;
                sqladd = sqltemp3 + " select count(1) from( Select a.ID " + sql5;

                // The same strWhere narrows both statements, so the count and the delete see the
                // same caller filter.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql = sql + strWhere;
                    sqladd = sqladd + strWhere;
                }
                sqladd = sqladd + @"  ) t ";

                // Closes the derived table and the IN list of the delete.
                sql = sql + ") t)";

                // The count runs before the delete; run afterwards, it would find the rows already
                // gone and report 0.
                DataSource.Query(sqladd, null, dttotal);
                Total = PublicFuction.CNullToInt(dttotal.Rows[0][0]);

                // The delete result is not inspected, and dttotal is only reused as a target
                // table.
                DataSource.Query(sql, null, dttotal);

            }
            catch
            {
                Total = 0;
            }

            // Returns Total, so callers get the pre-delete count, or 0 after any failure.
            return Total;
        }
        /// <summary>
        /// Same count-then-delete flow as DeleteMeterDegrees2, but the house tree is seeded from
        /// one integer ID, with negatives clamped to 0.
        /// </summary>
        public int DeleteMeterDegrees(string strWhere, int HouseID, out int Total)
        {
            DataTable dt = new DataTable();
            //房间树
            DataTable dttotal = new DataTable();
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));

            try
            {
                string sql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // Single-house CTE prefix, repeated in front of both the count batch and the
                // delete batch because a CTE covers only one statement.
                string sqltemp3 = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";
                string sql4 = "";
                string sql5 = "";
                string sqladd = "";
                string strsql = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
 Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
 From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
 Group By MeterID,Year(OperatorDate),Month(OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join cte d on d.ID = a.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  Where A.IsClosing=0 and A.CustomerChargeDetailID=0 {0} AND A.OtherSystemDegreeID IS NULL  
";
                if (ckz1 == 1)
                {
                    strsql = strsql + " and a.IsVerify=1 ";
                }
                // The delete leaves the slot empty; the count below adds the
                // RefHouseMeterDegressID filter, so the two can differ.
                sql4 = string.Format(strsql, "");
                sql5 = string.Format(strsql, " and isnull(A.RefHouseMeterDegressID,0)=0");
                sql = sql + sqltemp3 + " delete from Wygl_Charge_HouseMeterDegrees where ID in (select ID from ( \n select A.ID \n" + sql4;
                sqladd = sqltemp3 + " select count(1) from( Select a.ID " + sql5;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql = sql + strWhere;
                    sqladd = sqladd + strWhere;
                }
                sqladd = sqladd + @"  ) t ";

                sql = sql + ") t)";

                // The count is taken first so that the returned number describes the rows before
                // deletion.
                DataSource.Query(sqladd, null, dttotal);
                Total = PublicFuction.CNullToInt(dttotal.Rows[0][0]);

                DataSource.Query(sql, null, dttotal);

            }
            catch
            {
                Total = 0;
            }

            return Total;
        }
        /// <summary>
        /// 读取仪表的最新的抄表记录
        /// </summary>
        public DataTable getLastDegrees(string MeterID)
        {
            // The meter ID arrives as varchar and is converted to bigint by SET; a non-numeric
            // value raises an error, which the catch below turns into an empty table. The meter
            // row is joined to its newest closed reading (IsClosing=1). LastDegree takes that
            // reading's degree, or the meter's BaseDegree when no closed reading exists:
            // BaseDegree 0 and a last closed reading of 350 give LastDegree 350.
            string strsql = @"Declare @MeterID bigint 
Set @MeterID=@MeterIDValue 
Select A.*,
Case 
When B.CurrentReadDegree Is Null Then A.BaseDegree 
Else B.CurrentReadDegree 
End As LastDegree ,convert(varchar(10),B.CurrentReadDate,120) CurrentReadDate 
From Wygl_Charge_HouseMeter A WITH(NOLOCK) 
Left Join 
Wygl_Charge_HouseMeterDegrees B WITH(NOLOCK) On A.ID=B.MeterID And B.ID IN( 
	Select Top 1 ID From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
	Where IsClosing=1 And MeterID=@MeterID 
	Order By CurrentReadDate Desc 
) 
Where A.ID=@MeterID
";
            DataTable dt = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
                // At most one meter row comes back, because the outer filter is on the meter's own
                // ID.
                DataSource.Query(strsql, parameterList, dt);
            }
            catch
            {
            }
            return dt;
        }
        /// <summary>
        /// 根据读取数，计算使用度
        /// </summary>
        public decimal getUseDegrees(string MeterID, string CurrentReadDegree, string ReadDate)
        {
            // The last reading is taken at the latest CurrentReadDate among rows that are closed,
            // or open with flag <> 0; if none exists, the meter's InstallDate and BaseDegree are
            // used. If a meter history row falls strictly between that date and the new date,
            // usage = new reading − meter BaseDegree + the sum of the history rows' LastUseDegree;
            // otherwise usage = new reading − last reading. Example: last 100, new 150, no history
            // row gives 50. With a history row whose LastUseDegree is 30, BaseDegree 0 and a new
            // reading of 20, usage is 20 − 0 + 30 = 50.
            string strsql = @"Declare @MeterID Bigint,@CurrentReadDegree decimal(16, 4),@CurrentReadDate DateTime 
Set @MeterID=@MeterIDValue 
Set @CurrentReadDegree=@ReadDegreeValue 
Set @CurrentReadDate=@ReadDateValue 
Declare @CurrentUseDegree decimal(16, 4) 
Declare @LastReadDate Datetime,@LastReadDegree decimal(16, 4) 
Declare @IsChange Int 
Set @IsChange=0 
SELECT @LastReadDate=A.CurrentReadDate,@LastReadDegree=A.CurrentReadDegree 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) 
inner join (select MeterID,max(CurrentReadDate) CurrentReadDate 
from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID=@MeterID and (IsClosing=1 or(IsClosing=0 and flag<>0)) 
group by MeterID) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate 
Order By A.MeterID 
IF @LastReadDate Is Null 
Begin
 Select @LastReadDate=InstallDate,@LastReadDegree=BaseDegree 
	From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID 
End 
Select @IsChange=1 From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where 
MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate 
IF @IsChange=1 
Begin 
	Select @LastReadDegree=IsNull(BaseDegree,0) From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID 
	Select @CurrentUseDegree=@CurrentReadDegree-@LastReadDegree+IsNull(Sum(LastUseDegree),0) From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where 
	MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate
End 
Else 
Begin 
	Select @CurrentUseDegree=@CurrentReadDegree-IsNull(@LastReadDegree,0) 
End 
Select IsNull(@CurrentUseDegree,0) 
";

            DataTable dt = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                // All three values are sent as varchar and converted by the SET statements; a bad
                // number or date raises an error in the batch.
                parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
                parameterList.addParameter("@ReadDegreeValue", System.Data.SqlDbType.VarChar, 50, CurrentReadDegree);
                parameterList.addParameter("@ReadDateValue", System.Data.SqlDbType.VarChar, 50, ReadDate);
                DataSource.Query(strsql, parameterList, dt);
                // The batch ends with one scalar select, so the first cell holds the usage,
                // already turned to 0 by IsNull when nothing could be computed.
                return PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            catch
            {
                // Every failure returns 0, the same value as a real zero usage.
                return 0;
            }
        }

        /// <summary>
        /// 查询仪表信息
        /// </summary>
        /// <returns>返回仪表信息</returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID)
        {
            DataTable dt = new DataTable();
            // When this parameter is 1, the IsVerify=1 condition is added to the shared FROM/WHERE
            // text.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));

            try
            {
                string strsql2 = string.Empty;
                // Negative IDs are clamped to 0 before they are put into the CTE seed.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // Plain CTE prefix with no temp table; it covers only the single select that
                // follows it in the same batch.
                string strsqlHouseIDc = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";
                // Here A2 matches any reading of the same meter whose CurrentReadDate falls on the
                // same calendar day as A.LastReadDate (DateDiff in days = 0), without excluding A
                // itself, so several readings on that day give several output rows. A1 averages
                // usage across all meters, not just the tree.
                string strsql = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
 Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
 From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
 Group By MeterID,Year(OperatorDate),Month(OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join cte d on d.ID = a.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID 
 Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";
                if (ckz1 == 1)
                {
                    strsql = strsql + " and a.IsVerify=1 ";
                }

                // Numbers the rows for ordering but pages nothing: every matching row is returned.
                // Num carries the intended order because the outer query adds no ORDER BY, and
                // LastUseDegrees stays NULL when no previous reading matches.
                strsql2 = strsql2 + strsqlHouseIDc + @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,  
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees " + strsql;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                }
                // Closes the derived table; strWhere must therefore sit inside it, before this
                // line.
                strsql2 = strsql2 + ") t ";

                DataSource.Query(strsql2, null, dt);
                return dt;
            }
            catch
            {
                // Any exception returns the empty table.
                return dt;
            }
        }

        /// <summary>
        /// 查询仪表信息
        /// </summary>
        /// <returns>返回仪表信息</returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage, out int Total)
        {
            DataTable dt = new DataTable();
            //房间树
            DataTable dttotal = new DataTable();
            // Same verification switch; value 1 adds IsVerify=1 to both the page query and the
            // count query.
            int ckz1 = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));
            try
            {
                string strsql2 = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // CTE prefix added to both the page batch and the count batch, since each is sent
                // separately.
                string strsqlHouseIDc = @";with cte as(
	                                select ID From CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";
                string strsql = @" from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
 Left Join ( 
 Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
 From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
 Group By MeterID,Year(OperatorDate),Month(OperatorDate) 
 ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month 
 Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 
 Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue 
 inner join cte d on d.ID = a.HouseID 
 inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID 
 Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID 
 Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 
";
                if (ckz1 == 1)
                {
                    strsql = strsql + " and a.IsVerify=1 ";
                }
                strsql2 = strsql2 + strsqlHouseIDc + @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,  
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees 
,(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount  
" + strsql;
                // The count reuses strsql, so Total follows the same joins and filters; same-day
                // A2 matches can raise it above the number of distinct readings.
                string sql4 = strsqlHouseIDc + " select count(1) from( Select a.ID " + strsql;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                    sql4 = sql4 + strWhere;
                }
                sql4 = sql4 + @"  ) t ";
                // Zero-based paging over Num: PageSize 10 and CurPage 3 give rows 31 to 40.
                int PageStart = PageSize * CurPage + 1;
                int PageEnd = PageSize * (CurPage + 1);
                strsql2 = strsql2 + ") t where t.Num between " + PageStart + " and " + PageEnd + " order by t.Num ";

                DataSource.Query(strsql2, null, dt);

                DataSource.Query(sql4, null, dttotal);
                // Total is read only after both queries have succeeded; any failure goes to the
                // catch, which sets it to 0.
                Total = PublicFuction.CNullToInt(dttotal.Rows[0][0]);
                return dt;
            }
            catch
            {
                Total = 0;
                return dt;
            }
        }

        /// <summary>
        /// 搜索业务的sql语句
        /// </summary>
        public string GetCteSql(int houseID)
        {
            // Returns SQL text that fills #TempHouse with a house tree. The caller's batch must
            // declare @HouseID and @UserID before this text, and must drop #TempHouse afterwards
            // if needed.
            StringBuilder sbSql = new StringBuilder();
            // A positive ID seeds the tree from that house. Otherwise the tree is seeded from
            // every house that CRM_OperatorHouse assigns to @UserID. Both branches return
            // non-empty text.
            if (houseID > 0)
            {
                sbSql.AppendLine(";WITH cte AS (");
                sbSql.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID = @HouseID");
                sbSql.AppendLine("     UNION ALL");
                sbSql.AppendLine("     SELECT b.ID	FROM CRM_HouseInfo b WITH(NOLOCK) ");
                sbSql.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                // SELECT INTO creates #TempHouse, so running this twice in one session without
                // dropping the table fails.
                sbSql.AppendLine(") select ID into #TempHouse from cte");
            }
            else
            {
                sbSql.AppendLine(";WITH cte AS (");
                sbSql.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID IN(SELECT HouseID FROM dbo.CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode=@UserID)");
                sbSql.AppendLine("     UNION ALL");
                sbSql.AppendLine("     SELECT b.ID	FROM CRM_HouseInfo b WITH(NOLOCK) ");
                sbSql.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                sbSql.AppendLine(") select ID into #TempHouse from cte");
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// Unpaged wrapper: page 0 with size 1,000,000 asks for rows 1 to 1,000,000, and the total
        /// is discarded.
        /// </summary>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
        {
            int parameters = 0;
            DataTable dt = queryHouseMeter(strWhere, HouseID, 1000000, 0, out parameters);
            return dt;
        }

        /// <summary>
        /// 查询仪表信息
        /// </summary>
        /// <returns>返回仪表信息</returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int CurrentPage, out int totalCount)
        {
            // Set first so that every return path, including the catch, leaves the out parameter
            // assigned.
            totalCount = 0;
            try
            {
                string GetHouse = string.Empty;
                string strsql = string.Empty;
                string strFilter = string.Empty;
                string HouseJoin = string.Empty;
                // Negative IDs are clamped to 0, and 0 later means "no house filter join" and an
                // operator-based tree from GetCteSql.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // HouseJoin is applied only for a specific house. With HouseID 0 the reading
                // subqueries scan every meter, although #TempHouse is still built.
                if (HouseID > 0)
                {
                    HouseJoin = " inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
                }

                // Always non-empty text (see GetCteSql), and it depends on @HouseID and @UserID,
                // which are declared just before it in the batch.
                GetHouse = GetCteSql(HouseID);

                // @UserID comes from SystemUsers.UserID. #LastMeterDegrees keeps, per meter, the
                // readings at that meter's latest CurrentReadDate. #LastMeterDegreesBefore keeps
                // the readings at the latest date that differs from it, always limited to
                // #TempHouse. Example: readings on 5 Jan, 5 Feb and 5 Mar give 5 Mar and 5 Feb.
                strsql = strsql + @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID.ToString() + @"' 
Declare @UserID BigInt 
Set @UserID=" + SystemUsers.UserID + @" 
" + GetHouse + @"  
SELECT a.MeterID,a.CurrentReadDegree,a.CurrentReadDate Into #LastMeterDegrees 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  
" + HouseJoin + @" 
inner join (
select a.MeterID,max(a.CurrentReadDate) CurrentReadDate 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  
" + HouseJoin + @" 
group by a.MeterID) b   
on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate 
SELECT a.MeterID,a.CurrentReadDegree,a.CurrentReadDate INTO #LastMeterDegreesBefore FROM Wygl_Charge_HouseMeterDegrees a WITH ( NOLOCK )
" + HouseJoin + @"
INNER JOIN ( SELECT a.MeterID ,MAX(a.CurrentReadDate) CurrentReadDate 
FROM Wygl_Charge_HouseMeterDegrees a WITH ( NOLOCK ) 
JOIN #LastMeterDegrees lastMeter ON a.MeterID = lastMeter.MeterID AND a.CurrentReadDate != lastMeter.CurrentReadDate 
INNER JOIN #TempHouse hh ON hh.ID = a.HouseID GROUP BY a.MeterID 
) b ON a.MeterID = b.MeterID AND a.CurrentReadDate = b.CurrentReadDate 
";



                string strsql2 = "";
                // F is the reading with the highest ID per meter (Ma). LastReadDegree uses, in
                // order: BaseDegree when F belongs to a meter history row, then #LastMeterDegrees,
                // then F.LastReadDegree, then BaseDegree or 0. LastReadDate uses the latest date,
                // then F.LastReadDate, BaseDate and InstallDate. G1 is the average usage for the
                // same month one year before F. Renter and owner names come from an active rent
                // (IsCeased=1) and a sale with TenementStatus 1, or '' when there is none.
                strsql2 = @"Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,a.MeterTypeID,a.OrderId) RowIndex,
 A.*,F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,
F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees,F.Remark AS RemarkF,F.OtherSystemDegreeID, 
D.HouseName,BB.ParamValueName As MeterTypeName 
,isnull(SC.CustomerName,'') AS CustomerName 
,isnull(RC.CustomerName,'') AS RentCustomerName 
,D.OrderStr 
 ,CASE WHEN ISNULL(his.ID,0) > 0 THEN ISNULL(A.BaseDegree, 0) When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree 
 When F.LastReadDegree IS Not Null Then  F.LastReadDegree  
 When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, 
 CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) 
 When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121) 
 WHEN A.BaseDate IS NOT NULL Then Convert(varchar(10),A.BaseDate,121) 
 ELSE Convert(varchar(10),A.InstallDate,121) End As LastReadDate, 
 CONVERT(VARCHAR(10), lastBefore.CurrentReadDate, 121) AS LastReadDateBefore,lastBefore.CurrentReadDegree AS LastReadDegreeBefore, 
 G1.UseDegrees As UpYearReadDegree,cs.ChargeName,cs.Price as CurrentPrice,F.BudgetDegree,F.BudgetDegreeDiff 
 from Wygl_Charge_HouseMeter A WITH(NOLOCK) 
 " + HouseJoin + @"
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
 left join ( SELECT MAX(a.ID) id,a.MeterID from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  " + HouseJoin + @" GROUP BY a.MeterID) Ma on ma.MeterID=a.ID 
  Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID =ma.ID 
 Left Join #LastMeterDegrees G On A.ID=G.MeterID 
 LEFT JOIN #LastMeterDegreesBefore lastBefore ON a.ID = lastBefore.MeterID 
 Left Join ( 
     Select a.MeterID,Year(a.CurrentReadDate) As Year,Month(a.CurrentReadDate) As Month,avg(IsNull(a.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) " + HouseJoin + @" Group By a.MeterID,Year(a.CurrentReadDate),Month(a.CurrentReadDate) 
 ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) 
 Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 
 Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 
 Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID 
  Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID 
  Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 LEFT JOIN Wygl_Charge_HouseMeterHistory his WITH(NOLOCK) ON his.ID=f.HouseMeterHistoryID 
";

                // A session UserID that is null throws here and the catch returns an empty table.
                // Because GetHouse is never empty, the else branch (Where 1=1) is the one taken.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1") && GetHouse == "")
                {
                    strsql2 = strsql2 + @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where  x.operatorcode = @UserID 
";
                }
                else
                {
                    strsql2 = strsql2 + @" Where 1=1 ";
                }

                // Keeps only meters without a RefMeterID, so meters that refer to another meter
                // are left out of the list.
                strsql2 = strsql2 + " AND ISNULL(a.RefMeterID,0)=0 \r\n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                }

                // Zero-based page bounds, matched against RowIndex: PageSize 15 and CurrentPage 1
                // give rows 16 to 30.
                int PageStart = PageSize * CurrentPage + 1;
                int PageEnd = PageSize * (CurrentPage + 1);
                // The first result set is the page, ordered by house order, meter type name and
                // meter ID rather than by RowIndex.
                strsql = strsql + "select * from ( \r\n" + strsql2 + ") meter where meter.RowIndex between " + PageStart + ' ' + "and" + ' ' + PageEnd + " order by meter.OrderStr,meter.MeterTypeName,meter.ID asc \r\n";
                // The second result set counts the same strsql2 rows without paging, which gives
                // totalCount.
                strsql = strsql + "select count(meter.ID) from ( \r\n" + strsql2 + ") meter \r\n";

                // The temp tables are dropped at the end of the batch. #TempHouse is dropped only
                // when HouseID > 0, although GetCteSql creates it in both cases.
                strsql = strsql + "Drop Table #LastMeterDegrees \n";
                strsql = strsql + "DROP TABLE #LastMeterDegreesBefore \n";
                if (HouseID > 0)
                {
                    strsql = strsql + " drop table #TempHouse \r\n";
                }
                DataSet ds = new DataSet();
                // QueryDataSet is used because the batch returns two result sets: the page, then
                // the count.
                DataSource.QueryDataSet(strsql, null, ds);

                // The count table is read only if a second result set came back; otherwise
                // totalCount stays 0.
                if (ds.Tables.Count > 1)
                {
                    totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }

                // Table 0 is the page; if no table came back, the index throws and the catch
                // returns an empty table.
                return ds.Tables[0];
            }
            catch (Exception)
            {
                DataTable dt = new DataTable();
                return dt;
            }
        }

        /// <summary>
        /// Turns a comma list into canonical integers: each entry is trimmed of spaces, then of
        /// single quotes, then parsed as a long with the invariant culture. " 12 ,'7'" becomes
        /// "12,7". An empty entry (as in "12,") or a non-number throws FormatException, an entry
        /// beyond the long range throws OverflowException, and null input throws.
        /// </summary>
        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                // The order matters: quotes inside the spaces, as in " '7' ", are removed only
                // because whitespace is trimmed first.
                long value = long.Parse(parts[i].Trim().Trim('\''), System.Globalization.CultureInfo.InvariantCulture);
                parts[i] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// Returns the HouseID of the meter with the given ID, or 0 when no meter matches. It has
        /// no try/catch, so query errors reach the caller.
        /// </summary>
        private int GetHouseIDByMeterID(string MeterID)
        {
            int result = 0;
            string strSql = "SELECT HouseID FROM dbo.Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE ID=@MeterIDValue";

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql, parameterList, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0]["HouseID"]);
            }
            return result;
        }

        /// <summary>
        /// 查询仪表信息
        /// </summary>
        /// <returns>返回仪表信息</returns>
        public DataTable queryHouseMeter(string strWhere, string MeterID, int HouseID)
        {
            // The caller-facing overload catches every error and returns this table, empty on
            // failure.
            DataTable dt = new DataTable();
            try
            {
                string GetHouse = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // With no house given, the tree is rooted at the meter's own house. If the meter
                // is unknown, the ID stays 0 and GetCteSql falls back to the operator's assigned
                // houses.
                if (HouseID == 0)
                {
                    HouseID = GetHouseIDByMeterID(MeterID);
                }
                GetHouse = GetCteSql(HouseID);
                // #LastMeterDegrees is limited to this one meter: its readings at the latest
                // CurrentReadDate, found through the @MeterIDValue parameter.
                string strsql = @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID.ToString() + @"' 
Declare @UserID BigInt 
Set @UserID=" + SystemUsers.UserID + @" 
" + GetHouse + @" 
SELECT A.MeterID,A.CurrentReadDegree,A.CurrentReadDate Into #LastMeterDegrees 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  
inner join (
    select MeterID,max(CurrentReadDate) CurrentReadDate 
    from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID=@MeterIDValue 
    group by MeterID 
) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate and a.MeterID = @MeterIDValue 
Order By A.MeterID 
";

                string strsql2 = "";
                // F is the meter's reading with the highest ID. LastReadDegree uses, in order: the
                // latest-date reading, then F.LastReadDegree, then BaseDegree or 0. Unlike the
                // paged overload, there is no meter-history check, and the fallback date is
                // InstallDate. The meter filter comes only from @MeterIDValue inside the joins, so
                // other meters in the tree still appear, with NULL reading columns.
                strsql2 = strsql + @" Select A.*,
 F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,
F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees, 
D.HouseName,BB.ParamValueName As MeterTypeName, 
isnull(SC.CustomerName,'') AS CustomerName, 
isnull(RC.CustomerName,'') AS RentCustomerName, 
CASE When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree When F.LastReadDegree IS Not Null Then  F.LastReadDegree When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, 
CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121)  
When F.LastReadDate IS NULL Then Convert(varchar(10),A.InstallDate,121) End As LastReadDate,G1.UseDegrees As UpYearReadDegree 
from Wygl_Charge_HouseMeter A WITH(NOLOCK) 
Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID  
Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN (SELECT MAX(ID) from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = @MeterIDValue)  
Left Join #LastMeterDegrees G On A.ID=G.MeterID 
--去年同期 
Left Join ( 
    Select MeterID,Year(CurrentReadDate) As Year,Month(CurrentReadDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
    From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = @MeterIDValue 
    Group By MeterID,Year(CurrentReadDate),Month(CurrentReadDate) 
) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) 
Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 
Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 
Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID 
 Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID 
 Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID 
";

                // Uses SystemUsers.UserID where the paged overload reads the session. GetHouse is
                // never empty, so the Where 1=1 branch runs.
                if (SystemUsers.UserID != 1 && GetHouse == "")
                {
                    strsql2 = strsql2 + @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where  x.operatorcode = @UserID 
";
                }
                else
                {
                    strsql2 = strsql2 + @" Where 1=1 ";
                }
                // Limits the meters to houses in #TempHouse, so a meter outside the resolved tree
                // yields no rows.
                strsql2 = strsql2 + " And D.ID in(select ID from #TempHouse) \n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsql2 = strsql2 + strWhere;
                }
                // Orders by house order, meter type and meter order, then drops the per-meter temp
                // table in the same batch.
                strsql2 = strsql2 + " Order By D.OrderStr,A.MeterTypeID,A.OrderID \n  Drop Table #LastMeterDegrees \n";

                // Always true, because GetCteSql never returns empty text, so #TempHouse is
                // dropped at the end of each call.
                if (GetHouse != "")
                {
                    strsql2 = strsql2 + " drop table #TempHouse \r\n";
                }
                ParameterList parameterList = new ParameterList();
                // The same parameter feeds every @MeterIDValue reference in the batch; it is sent
                // as varchar and compared with bigint columns.
                parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
                DataSource.Query(strsql2, parameterList, dt);

                return dt;
            }
            catch
            {
                return dt;
            }
        }
        /// <summary>
        /// 新写一个增加读表信息的函数
        /// </summary>
        public ReturnCode Add(string ID, String CurrentReadDegree, String CurrentReadDate, string ReaderName, string SaleID, string RentID, string Flag)
        {
            // Convenience overload that lets the procedure work out usage: usage, remaining
            // degrees and charge are "0", the budget values are 0, and Remark is empty, while the
            // contract IDs and Flag are passed on.
            return Add(ID, CurrentReadDegree, "0", "0", "0", 0m, 0m, CurrentReadDate, ReaderName, "", SaleID, RentID, Flag);
        }

        /// <summary>
        /// Minimal overload: no contracts, Flag "0", and everything else defaulted as in the
        /// overload above.
        /// </summary>
        public ReturnCode Add(string ID, String CurrentReadDegree, String CurrentReadDate, string ReaderName)
        {
            return Add(ID, CurrentReadDegree, "0", "0", "0", 0m, 0m, CurrentReadDate, ReaderName, "", "", "", "0");
        }

        /// <summary>
        /// Like the minimal overload, but it passes the budgeted degree and its difference through
        /// to the procedure.
        /// </summary>
        public ReturnCode Add(string ID, String CurrentReadDegree, String CurrentReadDate, string ReaderName, decimal BudgetDegree, decimal BudgetDegreeDiff)
        {
            return Add(ID, CurrentReadDegree, "0", "0", "0", BudgetDegree, BudgetDegreeDiff, CurrentReadDate, ReaderName, "", "", "", "0");
        }

        /// <summary>
        /// Supplies usage and charge sum directly; the remaining degree is "0" and Flag is "0".
        /// </summary>
        public ReturnCode Add(string ID, String CurrentReadDegree, String UseDegree, String CurrentChargeSum, String CurrentReadDate, string ReaderName)
        {
            return Add(ID, CurrentReadDegree, UseDegree, "0", CurrentChargeSum, 0m, 0m, CurrentReadDate, ReaderName, "", "", "", "0");
        }

        /// <summary>
        /// 抄表费用增加
        /// </summary>
        /// <param name="ID">仪表0流水</param>
        /// <param name="CurrentReadDegree">当前度数</param>
        /// <param name="UseDegree">使用度numeric(11,1)</param>
        /// <param name="CurrentRemainDegree">剩余度数numeric(11,1)</param>
        /// <param name="CurrentChargeSum">计算费用numeric(11,2)</param>
        /// <param name="CurrentReadDate">抄表日期datetime(8)</param>
        /// <param name="ReaderName"> 抄表人varchar(20)</param>
        /// <param name="Remark">备注varchar(250),</param>
        ///<param name="SaleID">当前出售合同</param>
        ///<param name="RentID">当前出租合同</param>
        ///<param name="Flag">标识 1自编 2APP</param>
        public ReturnCode Add(string ID, String CurrentReadDegree, String UseDegree, String CurrentRemainDegree, String CurrentChargeSum, decimal BudgetDegree, decimal BudgetDegreeDiff, String CurrentReadDate, string ReaderName, string Remark, string SaleID, string RentID, string Flag, string LicenseNumber = "")
        {
            // The procedure's ReturnCode is returned to the caller; Code and Summary are
            // overwritten only on a failure code or an exception.
            COSystemLib.Base.ReturnCode returnCode = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList parameterList = new ParameterList();
                // IDs, numbers and Flag arrive as strings and are converted by PublicFuction
                // helpers before they are typed as SQL parameters.
                parameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt(ID));
                parameterList.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentReadDegree));
                parameterList.addParameter("@UseDegree", System.Data.SqlDbType.Decimal, 11, PublicFuction.CStrToDec(UseDegree));
                parameterList.addParameter("@CurrentRemainDegree", System.Data.SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentRemainDegree));
                parameterList.addParameter("@CurrentChargeSum", System.Data.SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentChargeSum));
                parameterList.addParameter("@BudgetDegree", System.Data.SqlDbType.Decimal, 14, BudgetDegree);
                parameterList.addParameter("@BudgetDegreeDiff", System.Data.SqlDbType.Decimal, 14, BudgetDegreeDiff);
                // The date is normalised to a yyyy-MM-dd string, so any time of day is dropped
                // before Charge_HouseMeterDegrees_Add sees it.
                parameterList.addParameter("@CurrentReadDate", System.Data.SqlDbType.VarChar, 20, PublicFuction.CStrToDate(CurrentReadDate).ToString("yyyy-MM-dd"));
                parameterList.addParameter("@ReaderName", System.Data.SqlDbType.VarChar, 20, ReaderName);
                parameterList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 250, Remark);
                // The operator comes from the web session, so this overload needs a live
                // HttpContext.
                parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                parameterList.addParameter("@SaleID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt(SaleID));
                parameterList.addParameter("@RentID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt(RentID));
                parameterList.addParameter("@Flag", System.Data.SqlDbType.Int, 0, PublicFuction.CStrToInt(Flag));
                parameterList.addParameter("@LicenseNumber", System.Data.SqlDbType.VarChar, 20, LicenseNumber);
                System.Data.DataTable dataTable = new System.Data.DataTable();
                returnCode = COSystemLib.DataSource.RunProc("Charge_HouseMeterDegrees_Add", parameterList, dataTable);
                // Codes of -100 or lower are treated as procedure errors. When the first column of
                // the first result row is positive, the second column's text replaces Summary.
                if (returnCode.Code <= -100) //返回异常信息
                {
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        if (PublicFuction.CNullToInt(dataTable.Rows[0][0]) > 0)
                        {
                            returnCode.Summary = (dataTable.Rows[0][1]).ToString();
                        }
                    }
                }

                // Clears the list after the call; the parameter values have already been sent by
                // then.
                parameterList.clareParameters();
            }
            catch (Exception exception)
            {
                // Any exception becomes Code -999 with a message produced by GetReplacedMessage.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(exception.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }

        /// <summary>
        /// 更新仪表标识及合同标识
        /// </summary>
        public bool UpdateCopyMeterDegree(string SalesID, string RentID, int Flag)
        {
            try
            {
                string sqlwhere = string.Empty;
                string strSql = string.Empty;
                // Exactly one of SalesID and RentID must be non-empty. Both empty or both filled
                // returns false, and a null argument throws and is caught as false.
                if (SalesID.Length == 0 && RentID.Length > 0)
                {
                    // ToIdList canonicalises the value, e.g. "'5'" becomes "5", giving " and
                    // RentRecordID=5".
                    sqlwhere = " and RentRecordID=" + ToIdList(RentID);
                }
                else if (SalesID.Length > 0 && RentID.Length == 0)
                {
                    sqlwhere = " and SalesRecordID=" + ToIdList(SalesID);
                }
                else
                {
                    return false;
                }
                // Flag 0 clears flags that are above 0; Flag 1 or more sets every matching row to
                // that value; a negative Flag returns false.
                if (Flag == 0)
                {
                    // The reset is refused when a closed reading under this contract is linked to
                    // a charge detail with a paid amount above 0.
                    DataTable dt = GetMeterDegree(sqlwhere);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return false;
                    }
                    strSql = "update Wygl_Charge_HouseMeterDegrees set flag=0 where flag>0 " + sqlwhere;
                }
                else
                {
                    if (Flag >= 1)
                    {
                        // Sets the flag on every reading of the contract, whatever its current
                        // flag.
                        strSql = "update Wygl_Charge_HouseMeterDegrees set flag=" + Flag + "  where 1=1 " + sqlwhere;
                    }
                    else
                    {
                        return false;
                    }
                }

                ReturnCode returnCode = DataSource.Execute(strSql, null);
                // Only a negative code counts as failure here, so a code of 0 returns true.
                if (returnCode.Code < 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the closed readings matching SqlWhere whose CustomerChargeDetailID points to a
        /// detail with PaidChargeSum &gt; 0. SqlWhere must start with a connector such as " and",
        /// and errors are not caught here.
        /// </summary>
        public DataTable GetMeterDegree(string SqlWhere)
        {
            DataTable dt = new DataTable();
            // The first statement only assigns a variable; the rows come from the second select,
            // which is the first result set.
            string sql = @"declare @CurrRID bigint
 select  @CurrRID = Max(ID)  
from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where 1=1" + SqlWhere + @"
 select * from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where (IsClosing=1  " + SqlWhere + @" and CustomerChargeDetailID in (select id from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where PaidChargeSum>0))
";
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 删除抄表信息
        /// </summary>
        /// <param name="ID">抄表信息编号</param>
        public int Del(int ID)
        {
            try
            {
                // IsClosing=0 limits the delete to open readings, so a closed reading with that ID
                // is left alone, and submit's result is returned.
                Parameters.addConditions("AND", "ID=" + ID.ToString());
                Parameters.addConditions("AND", "IsClosing=0 ");
                return submit(OperatorType.DELETE);
            }
            catch
            {
                // -100 signals an exception, set apart from the value returned by submit.
                return -100;
            }
        }

        /// <summary>
        /// 批量删除抄表信息
        /// </summary>
        /// <param name="ID">抄表信息编号</param>
        public int DelAll(string ID)
        {
            try
            {
                // The IDs are canonicalised by ToIdList, quote-escaped, and put into dynamic SQL.
                // The first Exec returns the number of deletable rows (open, with no charge
                // detail) as the result set. The second deletes them. The third deletes open,
                // unlinked rows that refer to them through RefHouseMeterDegressID. Because the
                // count comes first, it reflects the rows before deletion, and it does not include
                // the referring rows.
                string strSql = @" Declare @ID varchar(max)  
Set @ID='" + PublicFuction.CStrToSqlStr(ToIdList(ID)) + @"' 
Declare @ExecStr varchar(max) 
Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) Where ID In ('+@ID+') And IsClosing=0 and CustomerChargeDetailID=0 '  
Exec(@ExecStr) 
Set @ExecStr=' Delete Wygl_Charge_HouseMeterDegrees Where ID IN ('+@ID+')  And IsClosing=0 and CustomerChargeDetailID=0 ' 
Exec(@ExecStr) 
Set @ExecStr=' Delete Wygl_Charge_HouseMeterDegrees Where RefHouseMeterDegressID IN ('+@ID+')  And IsClosing=0 and CustomerChargeDetailID=0 ' 
Exec(@ExecStr) 
";
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                // No result set means the count did not run; -2 distinguishes this from an
                // exception (-100).
                if (dt.Rows.Count < 1)
                {
                    return -2;
                }
                // Returns the count of directly matched deletable rows, e.g. IDs "4,5,6" with 6
                // already closed gives 2.
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 核算
        /// </summary>
        public string Check(string CID)
        {
            // "1" means success; any other value is a message built from the exception or from the
            // failed ReturnCode.
            string strresult = "1";
            try
            {
                // Canonicalised once and then reused in every IN list; a bad entry throws here and
                // is reported as a message.
                CID = ToIdList(CID);
                StringBuilder strSql = new StringBuilder();
                // Collects the listed readings plus each one's positive SubHouseMeterDegressID1 to
                // 3; UNION removes duplicates. Example: ID 10 with Sub1 = 11 and Sub2 = 0 gives
                // {10, 11}.
                strSql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                strSql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                strSql.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID IN(" + CID + ")");
                // Closes only rows that are still open, so closed readings in the list are left
                // unchanged.
                strSql.AppendLine("UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=1");
                strSql.AppendLine("FROM Wygl_Charge_HouseMeterDegrees a");
                strSql.AppendLine("INNER JOIN @TempID b ON a.ID=b.HouseMeterDegressID");
                strSql.AppendLine("WHERE a.IsClosing=0");
                ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
                // A code of 0 or below is turned into an exception, so its Summary becomes the
                // returned message.
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }

        /// <summary>
        /// 更改核算
        /// </summary>
        public string UnCheck(string CID)
        {
            // "1" reports success; otherwise the returned text explains why nothing was reopened.
            string strresult = "1";
            try
            {
                CID = ToIdList(CID);
                StringBuilder strSql = new StringBuilder();
                // Builds the same reading-plus-sub-readings set as Check; the text is reused for
                // both batches because the table variable lives for one batch only.
                strSql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                strSql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                strSql.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID IN(" + CID + ")");

                // Any reading in the set that already has a charge detail, or has ischangeable =
                // 0, blocks the whole reopen, so either every reading is reopened or none is.
                string strSql1 = strSql.ToString() + " SELECT 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND (CustomerChargeDetailID>0 or ischangeable=0 )\r\n";
                //检查抄表核算是否已经生成费用
                DataTable dt = new DataTable();
                ReturnCode returnCode1 = DataSource.Query(strSql1, null, dt);
                if (returnCode1.Code <= 0)
                    throw new Exception(returnCode1.Summary);
                // A returned row means at least one reading is blocked, and the method aborts with
                // a fixed message.
                if (dt != null && dt.Rows.Count > 0)
                {
                    throw new Exception("仪表费用已经计算产生");
                }

                // Reopens only closed rows without a charge detail and resets
                // CustomerChargeDetailID to 0.
                strSql1 = strSql.ToString() + " UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND  IsClosing=1 AND isnull(CustomerChargeDetailID,0)=0 \r\n";
                ReturnCode returnCode2 = DataSource.Execute(strSql1, null);
                if (returnCode2.Code <= 0)
                    throw new Exception(returnCode2.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }

        /// <summary>
        /// 核算
        /// </summary>
        public string CheckAll(string strWhere, int HouseID)
        {
            // Closes every matching open reading in one UPDATE and returns "1" or an error
            // message.
            string strresult = "1";
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                string strsqlHouseIDc2 = string.Empty;
                // A house ID of 0 or below adds no tree filter, so every open reading that matches
                // strWhere is closed.
                if (HouseID > 0)
                {
                    // CTE over the house and its descendants; it must directly precede the UPDATE
                    // in the same statement.
                    strsqlHouseIDc = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN( " + HouseID + @")
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strsqlHouseIDc2 = " inner join cte tt on tt.ID=a.HouseID \n";
                }
                // Readings from another system (OtherSystemDegreeID set) are never closed. B is
                // joined so that strWhere can filter on meter columns.
                string strSql = strsqlHouseIDc + @"UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=1 
FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + @"where A.IsClosing=0 AND A.OtherSystemDegreeID IS NULL ";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql = strSql + strWhere;
                }
                // Executes the statement; a non-positive code is raised as an exception and
                // returned as a message.
                ReturnCode returnCode = DataSource.Execute(strSql, null);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }

        /// <summary>
        /// String-list version of CheckAll: an empty value or "0" means no house filter; otherwise
        /// every listed house and its descendants are included after ToIdList parsing.
        /// </summary>
        public string CheckAllStr(string strWhere, string HouseID)
        {
            string strresult = "1";
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                string strsqlHouseIDc2 = string.Empty;
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    // A non-numeric entry makes ToIdList throw, and the method returns that
                    // message without updating anything.
                    strsqlHouseIDc = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN( " + ToIdList(HouseID) + @")
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strsqlHouseIDc2 = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                // Same UPDATE as CheckAll: only open readings that did not come from another
                // system are closed.
                string strSql = strsqlHouseIDc + @"UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=1 
FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + @"where A.IsClosing=0 AND A.OtherSystemDegreeID IS NULL ";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql = strSql + strWhere;
                }
                ReturnCode returnCode = DataSource.Execute(strSql, null);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }

        /// <summary>
        /// Reopens closed readings for the listed house trees, but only after a count shows that
        /// none of the matching readings has a charge detail.
        /// </summary>
        public string UnCheckAllStr(string strWhere, string HouseID)
        {
            string strresult = "1";
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                string strsqlHouseIDc2 = string.Empty;
                // Default clause; it is replaced when no house list is given.
                string strsqlHouseIDc3 = " where 1=1 ";
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    strsqlHouseIDc = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN( " + ToIdList(HouseID) + @")
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strsqlHouseIDc2 = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                else
                {
                    // With no house list, the rows are filtered by an operator-house join keyed by
                    // the session UserID, placed into the SQL text.
                    strsqlHouseIDc3 = @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString();
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsqlHouseIDc3 = strsqlHouseIDc3 + strWhere;
                }

                string strSql = "";
                ReturnCode returnCode = new ReturnCode();
                // Counts matching readings that already have a charge detail; the count query and
                // the update share the same house and filter text so that they cover the same
                // rows.
                strSql = strsqlHouseIDc + @"SELECT count(1) CNT FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + strsqlHouseIDc3 + @" AND CustomerChargeDetailID>0 
";
                DataTable dt = new DataTable();
                returnCode = DataSource.Query(strSql, null, dt);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
                // A count above 0 aborts the whole operation with a fixed message before any row
                // is changed.
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        throw new Exception("仪表费用已经计算产生");
                }

                // Reopens closed, non-external readings with no detail and resets
                // CustomerChargeDetailID to 0.
                strSql = strsqlHouseIDc + @"UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 
FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + strsqlHouseIDc3 + @"AND IsClosing=1  AND A.OtherSystemDegreeID IS NULL AND isnull(CustomerChargeDetailID,0)=0 
";
                returnCode = DataSource.Execute(strSql, null);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }
        /// <summary>
        /// 更改核算
        /// </summary>
        public string UnCheckAll(string strWhere, int HouseID)
        {
            // Integer-ID version of UnCheckAllStr; it returns "1" on success or a message.
            string strresult = "1";
            try
            {
                //房间树
                string strsqlHouseIDc = string.Empty;
                string strsqlHouseIDc2 = string.Empty;
                string strsqlHouseIDc3 = " where 1=1 ";
                // A positive ID filters by the house tree; otherwise the session-based operator
                // clause is used.
                if (HouseID > 0)
                {

                    strsqlHouseIDc = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID IN( " + HouseID + @")
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strsqlHouseIDc2 = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                else
                {
                    strsqlHouseIDc3 = @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
where x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString();
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strsqlHouseIDc3 = strsqlHouseIDc3 + strWhere;
                }

                string strSql = "";
                ReturnCode returnCode = new ReturnCode();
                // Guard query: any matching reading linked to a charge detail stops the reopen.
                strSql = strsqlHouseIDc + @"SELECT count(1) CNT FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + strsqlHouseIDc3 + @" AND CustomerChargeDetailID>0 
";
                DataTable dt = new DataTable();
                returnCode = DataSource.Query(strSql, null, dt);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        throw new Exception("仪表费用已经计算产生");
                }

                // Runs only after the guard has passed; closed, non-external readings without a
                // detail are reopened.
                strSql = strsqlHouseIDc + @"UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 
FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
" + strsqlHouseIDc2 + strsqlHouseIDc3 + @"AND IsClosing=1  AND A.OtherSystemDegreeID IS NULL AND isnull(CustomerChargeDetailID,0)=0 
";
                returnCode = DataSource.Execute(strSql, null);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);
            }
            catch (Exception e)
            {
                strresult = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return strresult;
        }

        #region 使用读数上限

        /// <summary>
        /// 获取当前抄表度数
        /// </summary>
        public string GetCurrentMeterDegree(string MeterID)
        {
            // TOP 1 with an ascending ORDER BY picks the earliest closed reading of the meter, not
            // the latest.
            string sql = @" SELECT TOP 1 CurrentReadDegree FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=1 AND MeterID = @MeterIDValue ORDER BY CurrentReadDate ";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterList, dt);
            // A meter with no closed reading yields "0".
            if (dt.Rows.Count < 1) return "0";
            return dt.Rows[0][0] == null ? "0" : dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// 抄表仪表是否已经关闭
        /// </summary>
        public string IsCloingMeterCopyDegree(string MeterID)
        {
            // Returns "true" when the meter has at least one open (IsClosing=0) reading, and
            // "false" otherwise; the result is a string, not a bool.
            string sql = @" SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=0 AND MeterID = @MeterIDValue";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterList, dt);
            if (null != dt && dt.Rows.Count > 0)
            {
                return "true";
            }
            return "false";
        }

        /// <summary>
        /// 判断某个仪表抄表记录是否有换表后
        /// </summary>
        public string IsMeterCopyDegreeAfterChange(string MeterID, string ID)
        {
            // Returns "true" when the meter has a reading dated after the ChangeDate of history
            // row ID. An unknown history ID makes the subquery NULL, so nothing matches and the
            // result is "false".
            string sql = @" SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE MeterID = @MeterIDValue And CurrentReadDate > (select ChangeDate from Wygl_Charge_HouseMeterHistory WITH(NOLOCK) where ID =@HistoryIDValue )";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
            parameterList.addParameter("@HistoryIDValue", System.Data.SqlDbType.VarChar, 50, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterList, dt);
            if (null != dt && dt.Rows.Count > 0)
            {
                return "true";
            }
            return "false";
        }
        #endregion

        #region 智能仪表

        /// <summary>
        /// 获取授权口令
        /// </summary>
        public string GetAccessToken()
        {
            var log = new SystemOperationLog();

            // The URL, client ID and client secret are items 1 to 3 of parameter group
            // "303502573".
            string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("303502573", "1"));
            string clientid = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("303502573", "2"));
            string clientsecret = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("303502573", "3"));

            // Without a configured URL, no request is made and a fixed failure text is returned.
            if (url != "")
            {

                url = url + "/access_token";
                string senddata = "{\"client_id\":\"" + clientid + "\",\"client_secret\":\"" + clientsecret + "\"}";
                // The request log records the client ID but leaves out the secret; the session
                // UserID and client address are needed here.
                log.add(HttpContext.Current.Session["UserID"].ToString(), "示范园智能仪表获取token请求" + "{\"client_id\":\"" + clientid + "\"}", HttpContext.Current.Request.UserHostAddress);
                string returnvalue = DoHttpPost.DoPostJson(senddata, url);//返回的结果
                log.add(HttpContext.Current.Session["UserID"].ToString(), "示范园智能仪表获取token返回" + returnvalue, HttpContext.Current.Request.UserHostAddress);
                // The response must be JSON; Parse throws on anything else, and this method does
                // not catch it.
                Newtonsoft.Json.Linq.JObject jsonobj = Newtonsoft.Json.Linq.JObject.Parse(returnvalue);//jsonobj加载节点
                // ErrNo "0" means success and the token is returned; otherwise an error text is
                // returned in the token's place.
                if (PublicFuction.CNullToStr(jsonobj["ErrNo"]) == "0")
                {
                    return PublicFuction.CNullToStr(jsonobj["access_token"]);
                }
                else
                {
                    return "获取access_token失败：" + PublicFuction.CNullToStr(jsonobj["ErrMsg"]);
                }
            }
            else return "获取失败";
        }

        /// <summary>
        /// 获取仪表正向使用数，并生成抄表记录
        /// </summary>
        public string GetZNUseDegrees(string meterID)
        {
            var log = new SystemOperationLog();

            // GetAccessToken returns either a token or a failure text, and both are non-empty, so
            // the check below passes in both cases.
            string access_token = GetAccessToken();
            string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("303502573", "1"));
            if (access_token != "")
            {
                url = url + "/elemeters_read";
                // Sends the token and the meter's uuid as JSON; the log entry omits the token.
                string senddata = "{\"access_token\":\"" + access_token + "\",\"uuid\":\"" + meterID + "\"}";
                log.add(HttpContext.Current.Session["UserID"].ToString(), "示范园智能仪表获取实时数据请求" + "{\"uuid\":\"" + meterID + "\"}", HttpContext.Current.Request.UserHostAddress);
                string returnvalue = DoHttpPost.DoPostJson(senddata, url);//返回的结果
                log.add(HttpContext.Current.Session["UserID"].ToString(), "示范园智能仪表获取实时数据返回" + returnvalue, HttpContext.Current.Request.UserHostAddress);
                Newtonsoft.Json.Linq.JObject jsonobj = Newtonsoft.Json.Linq.JObject.Parse(returnvalue);//jsonobj加载节点
                // Only ErrNo "0" continues to store a reading; otherwise the service's ErrMsg is
                // returned with a prefix.
                if (PublicFuction.CNullToStr(jsonobj["ErrNo"]) == "0")
                {
                    // 优先取正向有功总电能，没有再取累积流量
                    decimal dynDataValue = 0;
                    try
                    {
                        // Electric energy (PositiveElec) is tried first; any exception while
                        // reading it falls back to the cumulative flow value (AccumulateFlux).
                        dynDataValue = PublicFuction.CNullToDec(jsonobj["data"]["PositiveElec"]);
                    }
                    catch
                    {
                        dynDataValue = PublicFuction.CNullToDec(jsonobj["data"]["AccumulateFlux"]);
                    }

                    // A zero value stores nothing and ends at the final return below.
                    if (dynDataValue != 0)
                    {
                        DataTable dt = new DataTable();
                        // Returns the meter row joined to its latest closed reading, with date
                        // '1900-01-01' when none exists; the meter row must exist for Rows[0] to
                        // be read.
                        dt = getLastOneDegree(meterID);

                        // Refuses when the last closed reading's date is at or after the current
                        // time. Because the date has no time part, a reading dated today still
                        // passes.
                        if (PublicFuction.CNullToDate(dt.Rows[0]["CurrentReadDate"]) >= System.DateTime.Now)
                        {
                            return "已经超过表了";
                        }

                        ReturnCode returncode = new ReturnCode();
                        // Stores the value under the meter row's ID, dated today, with the current
                        // user ID as reader, through the four-argument Add (Flag "0").
                        returncode = new MeterDegrees().Add(PublicFuction.CNullToStr(dt.Rows[0]["ID"]), dynDataValue.ToString(), System.DateTime.Now.ToString("yyyy-MM-dd"), SystemUsers.UserID.ToString());
                        // A code of 0 or below is a failure; it is recorded as a calculation error
                        // with code "30351004" and returned as text.
                        if (returncode.Code <= 0)
                        {
                            string error = returncode.Summary;
                            new CustomerChargeDetail().CalcErrorAdd(SystemUsers.UserID.ToString(), "30351004", "仪表编号[" + meterID + "]读入抄表数据失败；原因：" + error);
                            return "失败：" + error;
                        }
                        else
                        {
                            // "0" means the reading was stored.
                            return "0";
                        }
                    }

                }
                else
                {
                    return "获取access_token失败：" + PublicFuction.CNullToStr(jsonobj["ErrMsg"]);
                }


            }
            return "获取access_token失败";
        }

        /// <summary>
        /// 读取仪表的最新的抄表记录
        /// </summary>
        public DataTable getLastOneDegree(string MeterID)
        {
            // Like getLastDegrees, but TOP 1 ensures at most one row, and a meter with no closed
            // reading gets date '1900-01-01', so date comparisons always have a value.
            string strsql = @"Declare @MeterID bigint 
Set @MeterID=@MeterIDValue 
Select top 1 A.*,
Case 
When B.CurrentReadDegree Is Null Then A.BaseDegree 
Else B.CurrentReadDegree 
End As LastDegree ,case when b.ID is null then '1900-01-01' else convert(varchar(10),B.CurrentReadDate,120) end CurrentReadDate 
From Wygl_Charge_HouseMeter A WITH(NOLOCK) 
Left Join 
Wygl_Charge_HouseMeterDegrees B WITH(NOLOCK) On A.ID=B.MeterID And B.ID IN( 
	Select Top 1 ID From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) 
	Where IsClosing=1 And MeterID=@MeterID 
	Order By CurrentReadDate Desc 
) 
Where A.ID=@MeterID
";
            DataTable dt = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
                DataSource.Query(strsql, parameterList, dt);
            }
            catch
            {
            }
            return dt;
        }

        #endregion

        #region 编辑抄表
        /// <summary>
        /// 编辑抄表
        /// </summary>
        public string UpdateMeterDegree(string MeterID, string ID, string Degree, string CurrentReadDate, string ReaderID, string ReaderName, string OldDegree, string OldCurrentReadDate, string OldReaderID, string OldReaderName, string Remark)
        {
            var log = new SystemOperationLog();//相关日志
            // "1" means success; otherwise the message from the exception.
            string result = "1";
            try
            {
                StringBuilder sbSql = new StringBuilder();
                // The variables are declared once for the whole batch, outside the loop, so values
                // such as @ChargeSum carry over from one iteration to the next unless they are
                // reassigned.
                sbSql.AppendLine("declare @RoundType1 TINYINT,@RoundType2 TINYINT,@Dynameter decimal(18,4),@formula varchar(4000),@formula2 varchar(4000),@LastReadDegree decimal(18,4),@TopLastReadDegree decimal(18,4),@CurrentReadDegree decimal(18,4),@TopCurrentReadDegree decimal(18,4),@UseDegrees decimal(18,4),@TopUseDegrees decimal(18,4),@Price decimal(14,4),@query nvarchar(4000),@ChargeSum decimal(18,2),@TopChargeSum decimal(18,2)");
                sbSql.AppendLine("declare @NewDegree decimal(18,4) set @NewDegree=@DegreeValue");
                // The multiplier (Dynameter) is looked up by the meter's meterID column, which is
                // matched against the MeterID argument.
                sbSql.AppendLine("select @Dynameter=Dynameter from Wygl_Charge_HouseMeter WITH(NOLOCK) where meterID=@MeterIDValue");
                // The IDENTITY column gives each reading a loop index from 1 to @Count, starting
                // with the edited reading and its up to three sub-readings.
                sbSql.AppendLine("DECLARE @TempID TABLE(ID BIGINT IDENTITY,DegressID BIGINT)");
                sbSql.AppendLine("INSERT INTO @TempID(DegressID)");
                sbSql.AppendLine("SELECT @IDValue");
                sbSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID=@IDValue");
                sbSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID=@IDValue");
                sbSql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID=@IDValue");
                sbSql.AppendLine("DECLARE @Count INT,@index INT");
                sbSql.AppendLine("SELECT @Count=COUNT(*) FROM @TempID");
                sbSql.AppendLine("SELECT @index=1");
                sbSql.AppendLine("WHILE(@index<=@Count)");
                sbSql.AppendLine("BEGIN");
                sbSql.AppendLine(" DECLARE @DegressID BIGINT ");
                sbSql.AppendLine(" DECLARE @TopDegressID BIGINT ");
                sbSql.AppendLine(" SELECT @DegressID=DegressID FROM @TempID WHERE ID=@index");
                // Finds a later reading of the same meter (higher ID); when several exist, the
                // variable keeps the value from the last row the select returns.
                sbSql.AppendLine(" SELECT @TopDegressID=ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID)AND ID>@DegressID");
                sbSql.AppendLine(" SELECT @RoundType1=0,@RoundType2=0");
                // Loads the rounding type, price and formula of the reading's charge standard; the
                // same formula text is used for the reading and for its later neighbour.
                sbSql.AppendLine(" SELECT @RoundType1 = RoundType,@formula=expressions,@Price=Price,@formula2=expressions from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where id = @DegressID)");
                sbSql.AppendLine(" select @LastReadDegree=LastReadDegree,@CurrentReadDegree=CurrentReadDegree from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE  ID=@DegressID ");
                sbSql.AppendLine(" select @TopLastReadDegree=LastReadDegree,@TopCurrentReadDegree=CurrentReadDegree from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE  ID=@TopDegressID");
                // The formula is first rewritten by dbo.F_GetChargeExpressions, and the
                // placeholder search runs on that result.
                sbSql.AppendLine(" SELECT @formula = dbo.F_GetChargeExpressions(@formula) ");
                sbSql.AppendLine(" SELECT @formula2 = dbo.F_GetChargeExpressions(@formula2) ");

                sbSql.AppendLine("	declare @i int");
                // The charge is recalculated only when the formula refers to the actual-usage
                // placeholder.
                sbSql.AppendLine("if ( patindex ( '%仪表_实际使用度数%%',@formula) > 0)");
                sbSql.AppendLine("Begin");
                // Usage is (new degree − last degree) × multiplier: 150 − 100 with multiplier 1
                // gives 50.
                sbSql.AppendLine("	SELECT @UseDegrees=(@NewDegree-@LastReadDegree)* @Dynameter");
                sbSql.AppendLine("	set @i=charindex('=',@formula)");
                // Keeps only the text after the first '=', so a formula of the form
                // "name=expression" becomes "expression".
                sbSql.AppendLine("	set @formula = substring ( @formula , @i+1 ,len(@formula)-@i + 1)");
                sbSql.AppendLine("	set @formula = replace ( @formula ,'收费标准_单价',convert(varchar(20),@price) )");
                sbSql.AppendLine("	set @formula = replace ( @formula ,'仪表_实际使用度数',convert(varchar(20),@UseDegrees) )");
                // After the price and the usage are put into the expression text, it is run as
                // 'select @ChargeSum = expr' through sp_executesql.
                sbSql.AppendLine("	select @query =  'select @ChargeSum = ' +  @formula		");
                // The output type sets the rounding: RoundType 1 gives one decimal place, 0 a
                // whole number, anything else two. For example, 1.5 × 50.3 = 75.45 becomes 75.5
                // with RoundType 1.
                sbSql.AppendLine("    if(@RoundType1=1)");
                sbSql.AppendLine("	begin");
                sbSql.AppendLine("	   exec sp_executesql @query,N'@ChargeSum decimal(18,1) out',@ChargeSum out ");
                sbSql.AppendLine("	end");
                sbSql.AppendLine("	else if(@RoundType1=0)");
                sbSql.AppendLine("	begin");
                sbSql.AppendLine("	   exec sp_executesql @query,N'@ChargeSum decimal(18,0) out',@ChargeSum out ");
                sbSql.AppendLine("	end");
                sbSql.AppendLine("	else");
                sbSql.AppendLine("	begin");
                sbSql.AppendLine("	   exec sp_executesql @query,N'@ChargeSum decimal(18,2) out',@ChargeSum out ");
                sbSql.AppendLine("	end");
                sbSql.AppendLine("End	");
                // Writes the new degree, date and reader onto the reading being processed.
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentReadDegree= @NewDegree,CurrentReadDate=@ReadDateValue,ReaderID=@ReaderIDValue WHERE ID=@DegressID");
                // Usage is stored again from the saved degrees, with a missing multiplier treated
                // as 1.
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET UseDegrees=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@DegressID");
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=@ChargeSum WHERE ID=@DegressID");

                // When a later reading exists, its starting point moves to the new degree and its
                // usage and charge are recalculated.
                sbSql.AppendLine(" if(@TopDegressID>0) ");
                sbSql.AppendLine(" begin");
                sbSql.AppendLine(" if ( patindex ( '%仪表_实际使用度数%%',@formula2) > 0)");
                sbSql.AppendLine(" Begin");
                // Usage of the later reading = its current degree − the new degree: 200 − 150 with
                // multiplier 1 gives 50.
                sbSql.AppendLine(" SELECT @TopUseDegrees=(@TopCurrentReadDegree-@NewDegree)* @Dynameter");
                sbSql.AppendLine(" set @i=charindex('=',@formula2)");
                sbSql.AppendLine(" set @formula2 = substring ( @formula2 , @i+1 ,len(@formula2)-@i + 1)");
                sbSql.AppendLine(" set @formula2 = replace ( @formula2 ,'收费标准_单价',convert(varchar(20),@price) )");
                sbSql.AppendLine(" set @formula2 = replace ( @formula2 ,'仪表_实际使用度数',convert(varchar(20),@TopUseDegrees) )");
                sbSql.AppendLine(" select @query =  'select @TopChargeSum = ' +  @formula2		");
                sbSql.AppendLine(" if(@RoundType1=1)");
                sbSql.AppendLine(" begin");
                sbSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,1) out',@TopChargeSum out ");
                sbSql.AppendLine(" end");
                sbSql.AppendLine(" else if(@RoundType1=0)");
                sbSql.AppendLine(" begin");
                sbSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,0) out',@TopChargeSum out ");
                sbSql.AppendLine(" end");
                sbSql.AppendLine(" else");
                sbSql.AppendLine(" begin");
                sbSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,2) out',@TopChargeSum out ");
                sbSql.AppendLine(" end");
                sbSql.AppendLine(" End	");
                // Its LastReadDegree and LastReadDate take the edited values, so that the two
                // readings stay continuous.
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [LastReadDegree]=@NewDegree,LastReadDate=@ReadDateValue,ReaderID=@ReaderIDValue  WHERE ID=@TopDegressID");
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [UseDegrees]=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@TopDegressID");
                sbSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=@TopChargeSum WHERE ID=@TopDegressID");
                sbSql.AppendLine(" End	 ");
                sbSql.AppendLine(" SELECT @index=@index+1");
                sbSql.AppendLine("END");
                // All values are sent as varchar and converted by SQL Server where they are
                // assigned or compared.
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@MeterIDValue", System.Data.SqlDbType.VarChar, 50, MeterID);
                parameterList.addParameter("@IDValue", System.Data.SqlDbType.VarChar, 50, ID);
                parameterList.addParameter("@DegreeValue", System.Data.SqlDbType.VarChar, 50, Degree);
                parameterList.addParameter("@ReadDateValue", System.Data.SqlDbType.VarChar, 50, CurrentReadDate);
                parameterList.addParameter("@ReaderIDValue", System.Data.SqlDbType.VarChar, 50, ReaderID);
                // The edit and the change log are separate steps: a code of 0 or below throws
                // before anything is logged.
                ReturnCode returnCode = DataSource.Execute(sbSql.ToString(), parameterList);
                if (returnCode.Code <= 0)
                    throw new Exception(returnCode.Summary);

                // Logs only when the degree, date or reader changed. The comparison is on strings,
                // so "150" and "150.0" count as a change.
                if (Degree != OldDegree || CurrentReadDate != OldCurrentReadDate || ReaderID != OldReaderID)
                {
                    string msg = "仪表[" + MeterID + "]抄表信息更改：";
                    if (Degree != OldDegree)
                    {
                        msg += " 抄表读数由" + OldDegree + "改为" + Degree;
                    }
                    if (CurrentReadDate != OldCurrentReadDate)
                    {
                        msg += " 抄表日期由" + OldCurrentReadDate + "改为" + CurrentReadDate;
                    }
                    if (ReaderID != OldReaderID)
                    {
                        msg += " 抄表人由" + OldReaderName + "改为" + ReaderName;
                    }
                    // Remark is added to the log only when it is not empty; it is not stored on
                    // the reading.
                    if (Remark != "")
                    {
                        msg += " 修改原因：" + Remark;
                    }
                    // Records the session UserID and the client host address with the change
                    // message.
                    log.add(HttpContext.Current.Session["UserID"].ToString(), msg, HttpContext.Current.Request.UserHostAddress);
                }
            }
            catch (Exception e)
            {
                result = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return result;
        }
        #endregion
    }
}
