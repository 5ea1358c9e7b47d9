/*
 * Works with Sales_Quit records in three ways: a filtered search through Sales_Quit_Search, a
 * change of quit date through Sales_Quit_EditQuitDate, and a one-row summary built by an inline
 * SQL batch. Search and edit input arrives as a §-separated, URL-encoded key=value string unpacked
 * by StringToHashTable. Both add the session user id, so they need HttpContext.Current with
 * session state. The edit reads a code|message first cell into its ReturnCode and turns exceptions
 * into -999, while the summary returns its fields in a Hashtable.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Web.SessionState;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib;
using COSystemLib.Service;
using COSystemLib.Base;

namespace ObteLix.Sales.Sales
{
    public class Quit
    {
        public Quit() { }
        #region 共用

        /// <summary>
        /// Uses the same pair parsing as in PrecinctTax: keyless pairs are dropped and a missing
        /// value becomes empty. A repeated key throws from Hashtable.Add, and that reaches the
        /// caller because QuitSearch and EditQuitDate parse outside any try.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string,
            char p_1, char p_2, bool need_decode)
        {
            char[] p_1_s ={ p_1 }, p_2_s ={ p_2 };
            string[] target_array = new string[] { };
            System.Collections.Hashtable return_Hashtable = new System.Collections.Hashtable();
            string param_key;
            string param_value;

            target_array = condition_string.Split(p_1_s);   //先取各個參數對

            for (int i = 0; i < target_array.Length; i++)
            {
                param_key = target_array[i].Split(p_2_s)[0];  //取出key
                param_value = target_array[i].Split(p_2_s).Length > 1 ? target_array[i].Split(p_2_s)[1] : "";//取出value

                if (need_decode)
                    param_value = System.Web.HttpUtility.UrlDecode(param_value);

                if (param_key.Length == 0)  //若key是空的則跳過(可能會有空的參數對)
                    continue;

                return_Hashtable.Add(param_key, param_value);   //把key,value加入hashtable
            }
            return return_Hashtable;
        }
        #endregion
        #region  退房记录

        /// <summary>
        /// Returns the rows that Sales_Quit_Search fills for the unpacked filters. Its ReturnCode
        /// is not returned, and no exception is caught here.
        /// </summary>
        public DataTable QuitSearch(string Condition)
        {
            System.Collections.Hashtable p_htParameter = new System.Collections.Hashtable();

            p_htParameter = StringToHashTable(Condition, '§', '=', true);

            // The session user replaces any UserID key sent in Condition.
            p_htParameter["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(p_htParameter["CustomerName"]));
            // Multi-choice filters arrive joined by ∝ and are rejoined with commas, so 0∝1 reaches
            // the procedure as 0,1, within the 50-character limit.
            pl.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(p_htParameter["IsCanceled"]).Replace("∝", ","));  
            pl.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(p_htParameter["HouseName"]));
            pl.addParameter("@ContractNumber", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(p_htParameter["ContractNumber"]));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(p_htParameter["HouseID"]));
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(p_htParameter["IsSubmitCheck"]).Replace("∝", ","));           
            pl.addParameter("@BeginQuitDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["BeginQuitDate"]));
            pl.addParameter("@EndQuitDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["EndQuitDate"]));
            pl.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["BeginContractDate"]));
            pl.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["EndContractDate"]));
            pl.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(p_htParameter["SearchSource"]));
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(p_htParameter["UserID"]));
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_Quit_Search", pl, result);          
            return result;
        }

        /// <summary>
        /// Changes the quit date of the record named by the TaskID key via Sales_Quit_EditQuitDate.
        /// NewQuitDate is text of at most 10 characters, and the remark is bound as NVarChar so
        /// Unicode text is kept. A code|message first cell overrides the RunProc result, as in the
        /// other writes.
        /// </summary>
        public ReturnCode EditQuitDate(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            System.Collections.Hashtable p_htParameter = new System.Collections.Hashtable();

            p_htParameter = StringToHashTable(insert_string, '§', '=', true);

            p_htParameter["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string CommandText = "Sales_Quit_EditQuitDate";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaskID", SqlDbType.Int, 0, PublicFuction.CNullToInt(p_htParameter["TaskID"]));
                cmdParameters.addParameter("@NewQuitDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["NewQuitDate"]));
                cmdParameters.addParameter("@EditQuitDateRemark", SqlDbType.NVarChar,2000, PublicFuction.CNullToStr(p_htParameter["EditQuitDateRemark"]));
                cmdParameters.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(p_htParameter["UserID"]));

                rc = DataSource.RunProc(CommandText, cmdParameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string return_value = dt.Rows[0][0].ToString();
                    if (return_value.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(return_value.Split('|')[0]);
                        rc.Summary = return_value.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// Builds a summary for the quit whose TaskID is passed as ID. The batch assigns variables
        /// and ends with one SELECT of them, so it returns a single row even when no quit matches.
        /// The fields then come back as empty strings; an empty Hashtable appears only when an
        /// exception is caught.
        /// </summary>
        public System.Collections.Hashtable GetQuitInfo(string ID)
        {
            System.Collections.Hashtable p_htParameters = new System.Collections.Hashtable();
            // QuitDate comes from the linked contract's QuitCheckDate and ContractDate from its
            // ContractDate, both cut to yyyy-MM-dd by style 120. NewContractDate is the earliest
            // ReserveDate among Sales_Reserve rows for the same house with BStatus 0 or 3. Only
            // when there is none does it fall back to the earliest ContractDate among that house's
            // Sales_Contract rows with BStatus 0, and it stays empty if both are missing.
            string s = @"declare @QuitNumber varchar(50) 
declare @HouseName varchar(50) 
declare @QuitDate varchar(10) 
declare @ContractDate varchar(10)  
declare @NewContractDate varchar(10)  
declare @HouseID bigint   
select @QuitNumber = a.QuitNumber,@HouseID = a.HouseID,@HouseName = c.HouseName   
,@QuitDate = convert(varchar(10),isnull(b.QuitCheckDate,''),120),@ContractDate = convert(varchar(10),b.ContractDate,120)
from Sales_Quit a with(nolock) 
left join Sales_Contract b with(nolock) on a.ContractID = b.ID 
Left join Crm_HouseInfo c with(nolock) on a.HouseID = c.ID
where a.TaskID = @TaskID  
select @NewContractDate  = isnull(convert(varchar(10),min(ReserveDate),120),'') from Sales_Reserve with(nolock)  
where HouseID = @HouseID and BStatus in (0,3)  
if(@NewContractDate = '')  
begin  
select @NewContractDate  = isnull(convert(varchar(10),min(ContractDate),120),'') from Sales_Contract with(nolock)  
where HouseID = @HouseID and BStatus = 0  
end  
select @QuitNumber as QuitNumber,@HouseName as HouseName,@QuitDate as QuitDate,@ContractDate as ContractDate,@NewContractDate as NewContractDate 
";
            DataTable dt = new DataTable();

            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@TaskID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));

                DataSource.Query(s, pl, dt);

                int i = 0;

                p_htParameters["QuitNumber"] = dt.Rows[i]["QuitNumber"].ToString();
                p_htParameters["HouseName"] = dt.Rows[i]["HouseName"].ToString();
                p_htParameters["QuitDate"] = dt.Rows[i]["QuitDate"].ToString();
                p_htParameters["ContractDate"] = dt.Rows[i]["ContractDate"].ToString();
                p_htParameters["NewContractDate"] = dt.Rows[i]["NewContractDate"].ToString();

            }
            catch (Exception)
            {
                p_htParameters = new System.Collections.Hashtable();
            }
            return p_htParameters;
        }
        #endregion
    }
}
