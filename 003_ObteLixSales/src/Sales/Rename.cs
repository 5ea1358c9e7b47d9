/*
 * Handles rename records for sales. Search and add take a condition string of '§'-separated
 * name=value pairs, which StringToHashTable URL-decodes into a Hashtable. The session's UserID is
 * added, and the values are passed as typed parameters to the stored procedures
 * Sales_Rename_Search and Sales_Rename_Add; delete passes the ID and UserID to
 * Sales_Rename_Delete. RenameGetOne runs an inline joined query and copies its first row into a
 * Hashtable of strings. Add and delete may replace the procedure's ReturnCode with a
 * "code|message" value read from the first result cell, and any exception becomes code -999. Every
 * public method except RenameGetOne reads HttpContext.Current.Session, so it must run inside a web
 * request that has a session.
 */
using System;
using System.Web;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 更名Class 
    /// </summary>
    public class Rename
    {
        //构造方法
        public Rename()
        {
        }

        /// <summary>
        /// Splits on p_1 into segments, then splits each segment on p_2 into a name and a value.
        /// Only the first two pieces are kept, so "a=b=c" maps "a" to "b". For example,
        /// "HouseName=A%20B§IsCanceled=0" with need_decode gives HouseName → "A B" and IsCanceled →
        /// "0". A name that appears twice makes Hashtable.Add throw ArgumentException.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] split_1 = { p_1 };
            char[] split_2 = { p_2 };
            string[] result_1 = new string[] { };
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            //得到每个检索条件
            result_1 = condition_string.Split(split_1);

            for (int loop = 0; loop < result_1.Length; loop++)
            {
                // A segment without p_2 is skipped, which guarantees that the Split(split_2)[1]
                // below has a second element to read.
                if (result_1[loop].IndexOf(p_2) < 0) continue;
                //取出参数名
                string condition_name = result_1[loop].Split(split_2)[0];
                //取出参数值
                string sCondition_value = result_1[loop].Split(split_2)[1];

                //如果需要解密
                if (need_decode) sCondition_value = HttpUtility.UrlDecode(sCondition_value);

                // Empty names such as "=x" are dropped after the value has already been decoded.
                if (condition_name.Length == 0) continue;
                ht.Add(condition_name, sCondition_value);
            }

            return ht;
        }

        /// <summary>
        /// Returns whatever table Sales_Rename_Search fills. Keys that are missing from Condition
        /// become empty strings or zero through the CNullTo helpers.
        /// </summary>
        public DataTable RenameSearch(string Condition)
        {

            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);

            // Overwrites any UserID supplied in Condition with the session value, so the search
            // always runs for the logged-in user.
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            // Multi-valued filters arrive joined by "∝" and are turned into comma lists, e.g.
            // "0∝1" becomes "0,1". The same rule applies to BusinessType and IsSubmitCheck.
            pl.addParameter("@IsCanceled", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            pl.addParameter("@OldCustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["OldCustomerName"]));
            pl.addParameter("@NewCustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["NewCustomerName"]));
            pl.addParameter("@BusinessType", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BusinessType"]).Replace("∝", ","));
            pl.addParameter("@OldBusinessNumber", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["OldBusinessNumber"]));
            pl.addParameter("@NewBusinessNumber", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["NewBusinessNumber"]));
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["HouseID"]));
            pl.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]).Replace("∝", ","));
            pl.addParameter("@BeginRenameDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginRenameDate"]));
            pl.addParameter("@EndRenameDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndRenameDate"]));
            pl.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, so a failed procedure call shows up only as an
            // empty or partly filled table.
            ReturnCode rc = DataSource.RunProc("Sales_Rename_Search", pl, dt);
            return dt;
        }
        /// <summary>
        /// Looks up one rename record by ID and flattens it into string values keyed by column
        /// name. An empty Hashtable means either no row was found or the lookup failed.
        /// </summary>
        public System.Collections.Hashtable RenameGetOne(string ID)
        {
            string sql = string.Empty;
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // Crm_RoomInfo is joined on HouseID, so several rooms for one house give several rows,
            // and only the first is read below.
            sql = @"select a.*, 
case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   
e.UserName as OpUserName,d.UserName as RenameUserName,   
f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   
g.FloorSpace,g.BuildingArea,g.ApportionArea,
g.SalesArea as RoomSalesArea,g.HousePrice as RoomHousePrice,g.GardenArea as RoomGardenArea,
g.GardenPrice as RoomGardenPrice,g.TotalSum as RoomTotalSum
from Sales_Rename a  with(nolock)   
left join System_Users d with(nolock) on d.UserID = a.RenameUserID  
left join System_Users e with(nolock) on e.UserID = a.OpUserId   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
 WHERE a.ID= @ID";
            DataTable dt= new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // The ID string goes through CNullToInt64 before it is bound as a BigInt.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(sql, pl, dt);
                int loop =0;
                // When no row matches, Rows[0] throws and the catch block returns an empty table
                // instead.
                ht["ID"] = dt.Rows[loop]["ID"].ToString();
                ht["RenameNumber"] = dt.Rows[loop]["RenameNumber"].ToString();
                ht["PrecinctID"] = dt.Rows[loop]["PrecinctID"].ToString();
                ht["HouseID"] = dt.Rows[loop]["HouseID"].ToString();
                ht["OldCustomerID"] = dt.Rows[loop]["OldCustomerID"].ToString();
                ht["NewCustomerID"] = dt.Rows[loop]["NewCustomerID"].ToString();
                ht["OldCustomerName"] = dt.Rows[loop]["OldCustomerName"].ToString();
                ht["NewCustomerName"] = dt.Rows[loop]["NewCustomerName"].ToString();
                ht["FloorSpace"] = PublicFuction.CNullToStr(dt.Rows[loop]["FloorSpace"]);
                ht["BuildingArea"] = PublicFuction.CNullToStr(dt.Rows[loop]["BuildingArea"]);
                ht["ApportionArea"] = PublicFuction.CNullToStr(dt.Rows[loop]["ApportionArea"]);
                // Room figures are stored under unprefixed keys (SalesArea, HousePrice,
                // GardenArea, GardenPrice), and RoomTotalSum is stored as ChargeSum.
                ht["SalesArea"] = dt.Rows[loop]["RoomSalesArea"].ToString();
                ht["HousePrice"] = dt.Rows[loop]["RoomHousePrice"].ToString();
                ht["GardenArea"] = dt.Rows[loop]["RoomGardenArea"].ToString();
                ht["GardenPrice"] = dt.Rows[loop]["RoomGardenPrice"].ToString();
                ht["ChargeSum"] = dt.Rows[loop]["RoomTotalSum"].ToString();
                // A null date becomes an empty string; otherwise it is formatted as yyyy-MM-dd.
                // OpDate uses the same rule.
                ht["RenameDate"] = PublicFuction.CNullToStr(dt.Rows[loop]["RenameDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[loop]["RenameDate"]).ToString("yyyy-MM-dd");
                ht["RenameUserID"] = PublicFuction.CNullToStr(dt.Rows[loop]["RenameUserID"]);
                ht["IsCanceled"] = dt.Rows[loop]["IsCanceled"].ToString();
                ht["OpDate"] = PublicFuction.CNullToStr(dt.Rows[loop]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[loop]["OpDate"]).ToString("yyyy-MM-dd");
                ht["OpUserId"] = dt.Rows[loop]["OpUserId"].ToString();
                ht["Reason"] = PublicFuction.CNullToStr(dt.Rows[loop]["Reason"]);
                ht["Remark"] = dt.Rows[loop]["Remark"].ToString();
                ht["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[loop]["IsCanceledName"]);
                ht["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[loop]["OpUserName"]);
                ht["RenameUserName"] = PublicFuction.CNullToStr(dt.Rows[loop]["RenameUserName"]);
                ht["HouseName"] = PublicFuction.CNullToStr(dt.Rows[loop]["HouseName"]);
                ht["HouseStatus"] = PublicFuction.CNullToStr(dt.Rows[loop]["HouseStatus"]);
                ht["HouseStatusName"] = PublicFuction.CNullToStr(dt.Rows[loop]["HouseStatusName"]);
                ht["PrecinctName"] = PublicFuction.CNullToStr(dt.Rows[loop]["PrecinctName"]);
                ht["BusinessType"] = PublicFuction.CNullToStr(dt.Rows[loop]["BusinessType"]);
                ht["OldBusinessID"] = PublicFuction.CNullToStr(dt.Rows[loop]["OldBusinessID"]);
                ht["OldBusinessNumber"] = PublicFuction.CNullToStr(dt.Rows[loop]["OldBusinessNumber"]);
                
                 ht["NewBusinessID"] = PublicFuction.CNullToStr(dt.Rows[loop]["NewBusinessID"]);
                 ht["NewBusinessNumber"] = PublicFuction.CNullToStr(dt.Rows[loop]["NewBusinessNumber"]);
            }
            catch (System.Exception)
            {
                // Discards any keys already filled before the failure, so callers never get a
                // partial record.
                ht = new System.Collections.Hashtable();
            }
            return ht;
        }
        /// <summary>
        /// Parses insert_string the same way as the search, then calls Sales_Rename_Add. The
        /// ReturnCode it returns may be overridden by the procedure's "code|message" result.
        /// </summary>
        public COSystemLib.Base.ReturnCode RenameAdd(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
           
            ht = StringToHashTable(insert_string, '§', '=', true);

            // The session UserID replaces any UserID that came in insert_string.
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            string proce = "Sales_Rename_Add";
            try
            {
                ParameterList pl = new ParameterList();
                // Here BusinessType is a single TinyInt, unlike the comma list the search accepts.
                pl.addParameter("@BusinessType", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["BusinessType"]));
                pl.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["BusinessID"]));
                pl.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                pl.addParameter("@RenameDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["RenameDate"]));
                pl.addParameter("@RenameUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["RenameUserID"]));
                pl.addParameter("@Reason", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Reason"]));
                pl.addParameter("@NewCustomerID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["NewCustomerID"]));
                pl.addParameter("@NewCustomerName", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["NewCustomerName"]));
                // Up to three new customers can be given; missing ones are sent as 0 and empty
                // names.
                pl.addParameter("@NewCustomerID2", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["NewCustomerID2"]));
                pl.addParameter("@NewCustomerName2", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["NewCustomerName2"]));
                pl.addParameter("@NewCustomerID3", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["NewCustomerID3"]));
                pl.addParameter("@NewCustomerName3", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["NewCustomerName3"]));

            
                // This UserID uses CNullToInt64, while the other BigInt values here go through
                // CNullToInt.
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                rc = DataSource.RunProc(proce, pl, dt);
                // The procedure can report its outcome as "code|message" in the first cell. For
                // example, "1|Saved" sets Code 1 and Summary "Saved".
                if (dt != null && dt.Rows.Count > 0)
                {
                    string Code = dt.Rows[0][0].ToString();
                    // IndexOf > 0 needs at least one character before the '|'. Otherwise rc stays
                    // as RunProc returned it. Text after a second '|' is dropped by Split(...)[1].
                    if (Code.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(Code.Split('|')[0]);
                        rc.Summary = Code.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception becomes code -999, with a message passed through
                // GetReplacedMessage.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }
        /// <summary>
        /// Deletes one rename record through Sales_Rename_Delete and reports the result the same
        /// way RenameAdd does.
        /// </summary>
        public COSystemLib.Base.ReturnCode RenameDelete(string ID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@RenameID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session UserID is passed as a string under an Int parameter type.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string proce = "Sales_Rename_Delete"; 
                rc = DataSource.RunProc(proce, pl, dt);
                if(dt!= null && dt.Rows.Count >0)
                {
                    string Code = dt.Rows[0][0].ToString();
                    // Uses the same "code|message" rule as RenameAdd: a leading '|' or a value
                    // without '|' keeps the RunProc result.
                    if(Code.IndexOf("|")>0)
                    {
                        rc.Code = PublicFuction.CNullToInt(Code.Split('|')[0]);
                        rc.Summary = Code.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions map to -999 here as well, so callers can treat both methods' failures
                // the same way.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }
    }
}
