/*
 * Wraps database access for sales change records: a filtered search, an update of a change's date
 * keyed by TaskID, and a date lookup for one change task. The search and the update take
 * "key=value§key=value" strings that StringToHashTable parses. The session UserID then overwrites
 * any parsed one, and the entries become stored-procedure parameters. The update reads its outcome
 * from a "code|message" first cell and maps exceptions to code -999. The lookup runs an inline
 * T-SQL batch and returns its single row as a Hashtable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.Sales
{
    public class Change
    {
        public Change()
        { }
        /// <summary>
        /// Same parser as in AreaSupplement: each piece with a key needs the second separator, and duplicate
        /// keys throw.
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] Split_1 = { p_1 };
            char[] Split_2 = { p_2 };
            string[] Args = new string[0];
            Hashtable htResult = new Hashtable();
            Args = condition_string.Split(Split_1);//以§截分
            for (int i = 0; i < Args.Length; i++)
            {
                string key = Args[i].Split(Split_2)[0];//以=截分
                // A key-less piece, such as the empty one after a trailing §, yields "" here, so
                // the [1] index is never reached for it.
                string value = key.Length == 0 ? "" : Args[i].Split(Split_2)[1];//以=截分
                if (need_decode)
                {
                    value = HttpUtility.UrlDecode(value);
                }
                if (key.Length == 0)
                    continue;
                htResult.Add(key, value);
            }
            return htResult;
        }
        /// <summary>
        /// 变更检索
        /// </summary>
        /// <returns></returns>
        public DataTable ChangeSearch(string Condition)
        {
            Hashtable condition_map = new Hashtable();
            condition_map = StringToHashTable(Condition, '§', '=', true);
            // Overwrites any parsed UserID with the session user, so the search always runs for
            // the logged-in user.
            condition_map["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList prams = new ParameterList();
            prams.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition_map["CustomerName"]));
            // "0∝1" becomes "0,1" for the procedure; IsSubmitCheck below gets the same treatment.
            prams.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(condition_map["IsCanceled"]).Replace("∝", ","));
            prams.addParameter("@OldHouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition_map["OldHouseName"]));
            prams.addParameter("@NewHouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition_map["NewHouseName"]));
            prams.addParameter("@ContractNumber", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(condition_map["ContractNumber"]));
            prams.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["HouseID"]));
            prams.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(condition_map["IsSubmitCheck"]).Replace("∝", ","));
            prams.addParameter("@BeginChangeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["BeginChangeDate"]));
            prams.addParameter("@EndChangeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["EndChangeDate"]));
            prams.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["BeginContractDate"]));
            prams.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["EndContractDate"]));
            prams.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(condition_map["SearchSource"]));
            prams.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(condition_map["UserID"]));
            DataTable tb = new DataTable();
            // Only tb reaches the caller; the ReturnCode is not read.
            ReturnCode rc = DataSource.RunProc("Sales_Change_Search", prams, tb);
            return tb;
        }
        /// <summary>
        /// 变更开始时间修改
        /// </summary>
        /// <returns></returns>
        public ReturnCode EditChangeDate(string insert_string)
        {
            DataTable tb = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable condition_map = new Hashtable();
            // Parsing sits outside the try, so malformed input throws to the caller rather than
            // returning -999.
            condition_map = StringToHashTable(insert_string, '§', '=', true);
            condition_map["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string strSql = "Sales_Change_EditChangeDate";
            try
            {
                ParameterList prams = new ParameterList();
                // TaskID identifies the change task, the same key GetChangeInfo binds.
                prams.addParameter("@TaskID", SqlDbType.Int, 0, PublicFuction.CNullToInt(condition_map["TaskID"]));
                // Ten characters fits a yyyy-MM-dd date such as those GetChangeInfo returns.
                prams.addParameter("@NewChangeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["NewChangeDate"]));
                prams.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(condition_map["UserID"]));
                rc = DataSource.RunProc(strSql, prams, tb);
                if (tb != null && tb.Rows.Count > 0)
                {
                    string r = tb.Rows[0][0].ToString();
                    // The first cell reads "code|message", so "0|done" sets Code 0 and Summary
                    // "done". Without a '|' after position 0, rc keeps RunProc's values.
                    if (r.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(r.Split('|')[0]);
                        rc.Summary = r.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions become Code -999 with the message run through GetReplacedMessage.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            return rc;

        }


        #region 变更顺延

        /// <summary>
        /// 获取任务信息
        /// </summary>
        public Hashtable GetChangeInfo(string ID)
        {
            String sql = String.Empty;
            // The ID argument is bound as @TaskID, so callers pass a task ID rather than a change
            // row ID.
            Hashtable hashtab = new Hashtable();
            // When BusinessType is 1, ChangeDate and ContractDate come from Sales_Reserve;
            // otherwise they come from Sales_Contract. Style 120 yields yyyy-MM-dd.
            // NewContractDate is the earliest reserve date on the old house with BStatus 0 or 3.
            // Only when there is none does it fall back to the earliest contract date with BStatus
            // 0, and isnull turns an empty MIN into ''.
            string strsql = @"declare @ChangeNumber varchar(50) 
declare @HouseName varchar(50) 
declare @ChangeDate varchar(10) 
declare @ContractDate varchar(10)  
declare @NewContractDate varchar(10)  
declare @HouseID bigint   
declare @ContractID bigint  
declare @BusinessType tinyint  
select @ChangeNumber = a.ChangeNumber,@HouseID = a.OldHouseID,@HouseName = c.HouseName,@ContractID = a.ContractID   
,@ChangeDate = case when a.BusinessType = 1 then isnull(convert(varchar(10),b2.ChangeCheckDate,120),'') else isnull(convert(varchar(10),b1.ChangeCheckDate,120),'') end,@BusinessType = a.BusinessType 
from Sales_Change a with(nolock) 
left join Sales_Contract b1 with(nolock) on b1.ID = a.ContractID and a.BusinessType = 0
left join Sales_Reserve b2 with(nolock) on b2.ID = a.ContractID and a.BusinessType = 1
Left join Crm_HouseInfo c on a.OldHouseID = c.ID
where a.TaskID = @TaskID  
if(@BusinessType = 1)  
begin  
  select @ContractDate = convert(varchar(10),ReserveDate,120) from Sales_Reserve with(nolock) where ID = @ContractID 
end  
else  
begin  
  select @ContractDate = convert(varchar(10),ContractDate,120) from Sales_Contract with(nolock) where ID = @ContractID 
end  
select @NewContractDate  = isnull(convert(varchar(10),min(ReserveDate),120),'') from Sales_Reserve  
where HouseID = @HouseID and BStatus in (0,3)  
if(@NewContractDate = '')  
begin  
select @NewContractDate  = isnull(convert(varchar(10),min(ContractDate),120),'') from Sales_Contract  
where HouseID = @HouseID and BStatus = 0  
end  
select @ChangeNumber as ChangeNumber,@HouseName as HouseName,@ChangeDate as ChangeDate,@ContractDate as ContractDate,@NewContractDate as NewContractDate,@BusinessType as BusinessType 
";
            ParameterList prams = new ParameterList();
            prams.addParameter("@TaskID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(strsql, prams, dt);
                int i = 0;
                // The batch ends in one SELECT row, so Rows[0] exists even for an unknown TaskID.
                // Its NULL columns become "" through ToString, and NewContractDate is '' because
                // both MIN queries see no rows.
                hashtab["ChangeNumber"] = dt.Rows[i]["ChangeNumber"].ToString();
                hashtab["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                hashtab["ChangeDate"] = dt.Rows[i]["ChangeDate"].ToString();
                hashtab["ContractDate"] = dt.Rows[i]["ContractDate"].ToString();
                hashtab["NewContractDate"] = dt.Rows[i]["NewContractDate"].ToString();
                hashtab["BusinessType"] = dt.Rows[i]["BusinessType"].ToString();
            }
            catch (Exception e)
            {
                // Reached only when the query or a column read throws; the caller then gets an
                // empty Hashtable.
                hashtab = new Hashtable();
            }
            return hashtab;

        }
        #endregion
    }
}
