/*
 * Reads, edits, deletes, approves and unapproves dummy-meter usage records in
 * Wygl_Charge_DummyMeterDegrees. The query and condition-delete methods build SQL text from a
 * caller-supplied filter fragment. That fragment is appended after " Where 1=1 ". A positive
 * HouseID narrows the rows to that house and the houses returned by F_House_GetChildrenID. Each
 * batch declares @HouseID and @UserID (taken from the session) so the fragment can refer to them.
 * Every delete path touches only rows with IsClosing=0. Check sets that flag to 1 and UnCheck
 * resets it to 0. Each one calls Charge_Calc_DummyMeter_Update with Flag 1 or 2, so the two must
 * stay paired.
 */
using System;
using System.Data;
using COSystemLib.Base;
//虚拟表用量
namespace WyglClass.Charge
{
    public class DummyMeterDegrees
    {
        public DummyMeterDegrees()
        {
        }

        /// <summary>
        /// 读取虚拟表用量表数据
        /// </summary>
        public DataTable DummyMeterDegreesQuery(string strWhere, int HouseID)
        {
            string strSql1 = string.Empty;
            string ChildrenIDTable = string.Empty;
            // A HouseID of zero or less becomes 0 and adds no join, so all houses are searched;
            // for example -5 gives Set @HouseID='0'. A positive value adds an inner join that
            // keeps only rows whose HouseID is in the child-ID set.
            if (HouseID <= 0)
            {
                HouseID = 0;
            }
            else
            {
                ChildrenIDTable = " INNER JOIN dbo.F_House_GetChildrenID(" + HouseID + ") yy ON yy.ID=a.HouseID \r\n ";
            }
            // Session["UserID"] must be set in the current request, or ToString() throws
            // NullReferenceException before any SQL runs.
            strSql1 = strSql1 + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select a.id CID,a.*,b.DummyMetername,b.HouseNumber,y.housename,case when isnull(a.IsClosing,0)=1 then '是' else '否' end IsClosingName 
from Wygl_Charge_DummyMeterDegrees a with(nolock) 
left join Wygl_Charge_DummyMeter b with(nolock) on a.DummyMeterID = b.ID  
" + ChildrenIDTable + @"left join CRM_HouseInfo y with(nolock) on a.HouseID = y.ID 
";
            // The fragment is appended directly after "Where 1=1", so it must start with a
            // connective such as " AND ...", and it may use the aliases a, b and y.
            strSql1 += " Where 1=1 ";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql1 += strWhere;
            }
            // The ordering is appended after the fragment, so the fragment must not contain its
            // own ORDER BY.
            strSql1 += " Order By b.orderid,a.shouldchargedate desc  ";
            DataTable dt = new DataTable();
            // The returned ReturnCode is not inspected, so callers receive dt whatever the outcome
            // of the query.
            COSystemLib.DataSource.Query(strSql1, null, dt);
            return dt;
        }
        /// <summary>
        /// 分页 读取虚拟表用量表数据
        /// </summary>
        public DataTable DummyMeterDegreesQuery(string strWhere, int HouseID, int PageIndex, int PageSize, ref int TotalCount)
        {
            string strSql1 = string.Empty;
            string strSql2 = string.Empty;
            string ChildrenIDTable = string.Empty;

            if (HouseID <= 0)
            {
                HouseID = 0;
            }
            else
            {
                ChildrenIDTable = " INNER JOIN dbo.F_House_GetChildrenID(" + HouseID + ") yy ON yy.ID=a.HouseID \r\n ";
            }
            // TotalCount is reset first, so it stays 0 if the count query yields no row.
            TotalCount = 0;
            // The row numbering uses the same ordering as the unpaged query, and the derived table
            // gb is closed by the paging clause added later.
            strSql1 = strSql1 + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select ID CID,* from (select a.*,ROW_NUMBER() over(Order By b.orderid,a.shouldchargedate desc) as RowID,b.DummyMetername,b.HouseNumber,y.housename,case when isnull(a.IsClosing,0)=1 then '是' else '否' end IsClosingName 
from Wygl_Charge_DummyMeterDegrees a  with(nolock) 
left join Wygl_Charge_DummyMeter b with(nolock) on a.DummyMeterID = b.ID  
" + ChildrenIDTable + @"left join CRM_HouseInfo y with(nolock) on a.HouseID = y.ID 
";
            // The count query repeats the same joins and filter, so TotalCount matches the set
            // being paged.
            strSql2 = strSql2 + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select Count(a.ID) 
from Wygl_Charge_DummyMeterDegrees a with(nolock) 
left join Wygl_Charge_DummyMeter b with(nolock) on a.DummyMeterID = b.ID  
" + ChildrenIDTable + @"left join CRM_HouseInfo y with(nolock) on a.HouseID = y.ID 
";

            strSql1 += " Where 1=1 ";
            strSql2 += " Where 1=1 ";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql1 += strWhere;
                strSql2 += strWhere;
            }
            // PageIndex is zero-based. With PageIndex=2 and PageSize=20 the clause keeps RowID 41
            // to 60, because the bounds are RowID>40 and RowID<=60.
            strSql1 += " ) gb where gb.RowID>" + (PageIndex * PageSize) + " and gb.RowID<=" + ((PageIndex + 1) * PageSize);
            DataTable TempDT = new DataTable();
            // The count runs before the page query, so TotalCount is set even if the page query
            // returns nothing.
            COSystemLib.DataSource.Query(strSql2, null, TempDT);
            if (TempDT != null && TempDT.Rows.Count > 0)
            {
                TotalCount = COSystemLib.Base.PublicFuction.CNullToInt(TempDT.Rows[0][0]);
            }
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql1, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改虚拟表用量表数据
        /// </summary>
        public ReturnCode DummyMeterDegreesUpdate(long ID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, double CurrentUsedDegree, double CurrentPrice, double CurrentChargeSum, string Remark)
        {
            // The stored procedure does the update. The dates are passed as 10-character strings
            // and the amounts as Decimal.
            ReturnCode Rec = new ReturnCode();
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                Params.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                Params.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                Params.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                Params.addParameter("@CurrentUsedDegree", System.Data.SqlDbType.Decimal, 0, CurrentUsedDegree);
                Params.addParameter("@CurrentPrice", System.Data.SqlDbType.Decimal, 0, CurrentPrice);
                Params.addParameter("@CurrentChargeSum", System.Data.SqlDbType.Decimal, 0, CurrentChargeSum);
                Params.addParameter("@Remark", System.Data.SqlDbType.VarChar, 250, Remark);
                Rec = COSystemLib.DataSource.RunProc("Charge_Calc_DummyMeterDegreesUpdate", Params);
                Params.clareParameters();
            }
            catch (Exception err)
            {
                // Any exception is turned into Code -999 with the message passed through
                // GetReplacedMessage, so callers must check Code rather than catch.
                Rec.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                Rec.Code = -999;
            }
            return Rec;
        }
        /// <summary>
        /// 删除虚拟表用量表数据
        /// </summary>
        public ReturnCode DummyMeterDegreesDeleteByID(string ID)
        {
            ReturnCode Rec = new ReturnCode();
            try
            {
                //未审核的虚拟数将会被删掉
                string sql = "SELECT 1 FROM Wygl_Charge_DummyMeterDegrees  with (nolock) where IsClosing=0 AND ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  delete Wygl_Charge_DummyMeterDegrees from  Wygl_Charge_DummyMeterDegrees where IsClosing=0 AND ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs,',')) ";
                ParameterList Params = new ParameterList();
                Params.addParameter("@IDs", System.Data.SqlDbType.VarChar, 8000, ID);
                DataTable dt = new DataTable();
                Rec = COSystemLib.DataSource.Query(sql, Params, dt);
                // No rows means no listed ID was unapproved. This covers approved IDs and also IDs
                // that do not exist. The caller then gets -1210 and the message that approved
                // usage cannot be deleted. A mixed list deletes its unapproved rows and reports no
                // error.
                if (dt != null && dt.Rows.Count <= 0)
                {
                    Rec.Summary = "虚拟表用量已经审核，不能删除";
                    Rec.Code = -1210;
                }
            }
            catch (Exception err)
            {
                Rec.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                Rec.Code = -999;
            }
            return Rec;
        }
        /// <summary>
        /// 删除虚拟表用量表数据
        /// </summary>
        public ReturnCode DummyMeterDegreesDeleteByCondition(string strWhere, int HouseID)
        {
            ReturnCode Rec = new ReturnCode();
            try
            {
                string sql = string.Empty;
                string ChildrenIDTable = string.Empty;
                if (HouseID <= 0)
                {
                    HouseID = 0;
                }
                else
                {
                    ChildrenIDTable = " INNER JOIN dbo.F_House_GetChildrenID(" + HouseID + ") yy ON yy.ID=a.HouseID \r\n ";
                }
                // The delete joins the alias a to the meter table, so the fragment may filter on
                // b. The fixed a.IsClosing=0 clause added below keeps approved rows out whatever
                // the fragment says.
                sql = sql + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
 delete Wygl_Charge_DummyMeterDegrees from Wygl_Charge_DummyMeterDegrees a 
left join Wygl_Charge_DummyMeter b on a.DummyMeterID = b.ID  
" + ChildrenIDTable;
                //未审核的虚拟数将会被删掉
                sql += " Where 1=1 AND a.IsClosing=0 ";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql += strWhere;
                }
                Rec = COSystemLib.DataSource.Execute(sql, null);
            }
            catch (Exception err)
            {
                Rec.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                Rec.Code = -999;
            }
            return Rec;
        }


        /// <summary>
        /// 审核
        /// </summary>
        /// <returns>
        ///  1       成功
        /// </returns>
        public string Check(string ID)
        {
            // "1" signals success. Any other value is the error message.
            string errMsg = "1";
            try
            {
                // The procedure runs with Flag 1 for the whole ID list before the flag update. The
                // update only changes rows still at 0, so rows that are already approved keep
                // their flag.
                string sql = @" exec Charge_Calc_DummyMeter_Update @DummyMeterDegreeID=@IDs,@Flag=1 
UPDATE Wygl_Charge_DummyMeterDegrees SET IsClosing=1 WHERE IsClosing=0 AND ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,',')) 
";
                ParameterList Params = new ParameterList();
                Params.addParameter("@IDs", System.Data.SqlDbType.VarChar, 8000, ID);

                ReturnCode rcode = COSystemLib.DataSource.Execute(sql, Params);
                // A Code of zero or less is raised as an exception so that the single catch block
                // turns it into the returned message.
                if (rcode.Code <= 0)
                {
                    throw new Exception(rcode.Summary);
                }
            }
            catch (Exception err)
            {
                errMsg = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
            }
            return errMsg;
        }
        /// <summary>
        /// 反审核
        /// </summary>
        /// <returns>
        /// 1 成功
        /// </returns>
        public string UnCheck(string ID)
        {
            string errMsg = "1";
            try
            {
                // If any listed record has a customer charge detail with the same meter and the
                // same calculation period, the batch only returns one row and changes nothing.
                // Otherwise it clears the flag first and then runs the procedure with Flag 2, the
                // reverse of the order in Check.
                string sql = @"if exists (select 1 from Wygl_Charge_DummyMeterDegrees a with(nolock) 
inner join wygl_charge_customerchargedetail b with(nolock) on b.DummyMeterID = a.DummyMeterID and b.CalcStartDate = a.CalcStartDate and b.CalcEndDate = a.CalcEndDate 
WHERE a.ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,','))) 
begin 
     select 1 
end 
else 
begin 
     UPDATE Wygl_Charge_DummyMeterDegrees SET IsClosing=0 WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,',')) AND IsClosing=1 
     exec Charge_Calc_DummyMeter_Update @DummyMeterDegreeID=@IDs,@Flag=2 
end 
";
                ParameterList Params = new ParameterList();
                Params.addParameter("@IDs", System.Data.SqlDbType.VarChar, 8000, ID);
                DataTable tempdt = new DataTable();
                ReturnCode rcode = COSystemLib.DataSource.Query(sql, Params, tempdt);
                // The else branch produces no result set, so any returned row means the unapproval
                // was blocked.
                if (tempdt != null && tempdt.Rows.Count > 0)
                {
                    throw new Exception("存在已经分摊的虚拟表费用，不允许反审核！");
                }
                if (rcode.Code <= 0)
                {
                    throw new Exception(rcode.Summary);
                }
            }
            catch (Exception err)
            {
                errMsg = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
            }
            return errMsg;
        }

    }
}
