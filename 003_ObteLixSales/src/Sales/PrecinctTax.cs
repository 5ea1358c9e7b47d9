/*
 * Turns requests for Sales_PrecinctTax records and their detail rows into SQL Server calls:
 * search, load one, add, modify, delete, copy, attach or remove company and department lists, send
 * a detail for validation, and change a detail's report user. Form-style input arrives as one
 * §-separated, URL-encoded key=value string that StringToHashTable unpacks, while the other
 * methods take ids directly. All methods except PrecinctTaxGetOne and EditReportUser read the user
 * id from HttpContext.Current.Session, so they must run inside a request with session state. The
 * stored-procedure writes turn a first result cell of the form code|message into the returned
 * ReturnCode, and an exception inside their try block into code -999.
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
    public class PrecinctTax
    {
        public PrecinctTax() { }
        #region 共用

        /// <summary>
        /// Splits condition_string on p_1 into pairs and each pair on p_2 into key and value. A
        /// pair with no p_2 gets an empty value, and anything after a second p_2 is dropped, so
        /// a=b=c yields key a with value b. When need_decode is set, values are URL-decoded,
        /// turning + into a space and resolving %XX escapes; keys are never decoded. Pairs with an
        /// empty key, as from a trailing or doubled separator, are skipped. A repeated non-empty
        /// key makes Hashtable.Add throw ArgumentException, and a null input string throws on
        /// Split.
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
        #region 增值税优惠率设置
        /// <summary>
        /// Runs Sales_PrecinctTax_Search with the filters unpacked from Condition and returns the
        /// rows the procedure fills into result. The ReturnCode from RunProc is not passed back,
        /// and no exception is caught here, so parsing or database errors reach the caller.
        /// </summary>
        public DataTable PrecinctTaxSearch(string Condition)
        {
            System.Collections.Hashtable p_htParameter = new System.Collections.Hashtable();

            p_htParameter = StringToHashTable(Condition, '§', '=', true);

            // Overwrites any UserID key sent in Condition, so the search always runs for the
            // logged-in session user.
            p_htParameter["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList pl = new ParameterList();
            pl.addParameter("@Title", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(p_htParameter["Title"]));
            pl.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["BeginStatisticsDate"]));
            // Dates travel as text capped at 10 characters, which fits the yyyy-MM-dd form used
            // elsewhere in this class.
            pl.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["EndStatisticsDate"]));   
            pl.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(p_htParameter["SearchSource"]));
            pl.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(p_htParameter["IsToExcel"]));
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(p_htParameter["UserID"]));
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_PrecinctTax_Search", pl, result);          
            return result;
        }

        /// <summary>
        /// Loads one Sales_PrecinctTax row with its creator's user name and copies selected columns
        /// into a Hashtable as strings. If no row matches, dt.Rows[0] throws, and the catch swaps
        /// in an empty Hashtable. Callers therefore detect a missing record, or any other thrown
        /// error while reading, by an empty result.
        /// </summary>
        public System.Collections.Hashtable PrecinctTaxGetOne(string ID)
        {
            System.Collections.Hashtable p_htParameters = new System.Collections.Hashtable();
            string s = @"
select a.*,e.UserName as CreateUserName 
from Sales_PrecinctTax a with(nolock)    
left join System_Users e with(nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";
            
            DataTable dt = new DataTable();

            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));

                DataSource.Query(s, pl, dt);

                int i = 0;

                p_htParameters["ID"] = dt.Rows[i]["ID"].ToString();
                p_htParameters["Title"] = dt.Rows[i]["Title"].ToString();
                p_htParameters["StatisticsDate"] = PublicFuction.CNullToStr(dt.Rows[i]["StatisticsDate"]);
                // A date stays empty when CNullToStr yields an empty string. Otherwise it is
                // parsed with Convert.ToDateTime and reformatted: ReportDate keeps only
                // yyyy-MM-dd, while CreateDate also keeps hours and minutes.
                p_htParameters["ReportDate"] = PublicFuction.CNullToStr(dt.Rows[i]["ReportDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["ReportDate"]).ToString("yyyy-MM-dd");
                p_htParameters["CreateDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                p_htParameters["CreateUserId"] = dt.Rows[i]["CreateUserId"].ToString();
                p_htParameters["CreateUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateUserName"]);
                p_htParameters["Remark"] = dt.Rows[i]["Remark"].ToString();
            }
            catch (Exception)
            {
                p_htParameters = new System.Collections.Hashtable();
            }
            return p_htParameters;
        }


        /// <summary>
        /// Creates a record through Sales_PrecinctTax_Add, sending the header fields together with
        /// the company and department id lists. Hashtable lookups are case-sensitive, so the input
        /// must spell area2CompanyIDs and departmentIDs with a lowercase first letter, while the
        /// other keys start uppercase. Parsing and the session read happen before the try block, so
        /// a duplicate key throws to the caller rather than producing -999.
        /// </summary>
        public ReturnCode PrecinctTaxAdd(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            System.Collections.Hashtable p_htParameter = new System.Collections.Hashtable();

            p_htParameter = StringToHashTable(insert_string, '§', '=', true);

            p_htParameter["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string CommandText = "Sales_PrecinctTax_Add";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(p_htParameter["Title"]));
                cmdParameters.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["StatisticsDate"]));
                cmdParameters.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["ReportDate"]));
                cmdParameters.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(p_htParameter["Remark"]));
                cmdParameters.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, PublicFuction.CNullToStr(p_htParameter["area2CompanyIDs"]));
                cmdParameters.addParameter("@DepartmentIDs", SqlDbType.VarChar, -1, PublicFuction.CNullToStr(p_htParameter["departmentIDs"]));
                cmdParameters.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(p_htParameter["UserID"]));

                // rc first holds what RunProc returns; the code below replaces it only when the
                // procedure's first cell carries a code|message pair.
                rc = DataSource.RunProc(CommandText, cmdParameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string return_value = dt.Rows[0][0].ToString();
                    // IndexOf > 0 requires at least one character before the first '|'. For a cell
                    // such as 5|Saved, Code becomes 5 and Summary becomes Saved. Text after a
                    // second '|' is dropped, and a cell starting with '|' leaves rc as RunProc set
                    // it.
                    if (return_value.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(return_value.Split('|')[0]);
                        rc.Summary = return_value.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Code -999 separates an exception raised in this method from the codes the
                // procedure reports in its result cell.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// Updates an existing record through Sales_PrecinctTax_Modify, using the same key=value
        /// input and code|message handling as PrecinctTaxAdd. Only ID and the header fields are
        /// sent. The company and department lists are not sent here; PrecinctInsert,
        /// DepartmentInsert and PrecinctDelete carry them.
        /// </summary>
        public ReturnCode PrecinctTaxModify(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            System.Collections.Hashtable p_htParameter = new System.Collections.Hashtable();

            p_htParameter = StringToHashTable(insert_string, '§', '=', true);

            p_htParameter["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string CommandText = "Sales_PrecinctTax_Modify";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(p_htParameter["ID"]));
                cmdParameters.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(p_htParameter["Title"]));
                cmdParameters.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["StatisticsDate"]));
                cmdParameters.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(p_htParameter["ReportDate"]));
                cmdParameters.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(p_htParameter["Remark"]));                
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
        /// Deletes the record whose id arrives as text, calling Sales_PrecinctTax_Delete with the
        /// session user. The id goes through CNullToInt before binding, and the result follows the
        /// same code|message rule.
        /// </summary>
        public ReturnCode PrecinctTaxDelete(string ID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                cmdParameters.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string CommandText = "Sales_PrecinctTax_Delete";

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
        /// Asks Sales_PrecinctTax_Copy to duplicate the record with the given id for the session
        /// user. What gets copied is decided by the procedure, and only its code|message cell
        /// reaches the returned ReturnCode.
        /// </summary>
        public ReturnCode PrecinctTaxCopy(string ID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                cmdParameters.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string CommandText = "Sales_PrecinctTax_Copy";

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
        /// Attaches the company ids in area2CompanyIDs to an existing record id by calling
        /// Sales_PrecinctTax_PrecinctInsert. The list is bound exactly as passed, with no URL
        /// decoding or splitting here, so its separator must match what the procedure parses. The
        /// user id is read from the session at call time.
        /// </summary>
        public ReturnCode PrecinctInsert(long id, string area2CompanyIDs)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();

            string CommandText = "Sales_PrecinctTax_PrecinctInsert";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@Area2CompanyIDs", System.Data.SqlDbType.VarChar, -1, area2CompanyIDs);
                cmdParameters.addParameter("@TaxID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                cmdParameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));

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
        /// Follows the same flow as PrecinctInsert for department ids, calling
        /// Sales_PrecinctTax_DepartmentInsert with the record id and the raw departmentIDs list.
        /// </summary>
        public ReturnCode DepartmentInsert(long id, string departmentIDs)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();

            string CommandText = "Sales_PrecinctTax_DepartmentInsert";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@DepartmentIDs", System.Data.SqlDbType.VarChar, -1, departmentIDs);
                cmdParameters.addParameter("@TaxID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                cmdParameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));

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
        /// Removes detail rows through Sales_PrecinctTax_PrecinctDelete, given one raw text list of
        /// detail ids. No record id is passed, so the detail ids alone select the rows.
        /// </summary>
        public ReturnCode PrecinctDelete(string TaxDetailIDs)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();

            string CommandText = "Sales_PrecinctTax_PrecinctDelete";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaxDetailIDs", System.Data.SqlDbType.VarChar, -1, TaxDetailIDs);                                
                cmdParameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));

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
        /// Runs Sales_PrecinctTax_PrecinctSendValidate for one detail row and returns its
        /// code|message result through rc.
        /// </summary>
        public ReturnCode PrecinctSendValidate(string TaxDetailID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();

            string CommandText = "Sales_PrecinctTax_PrecinctSendValidate";

            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaxDetailID", System.Data.SqlDbType.BigInt, 0, TaxDetailID);                
                cmdParameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));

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
        /// Sets PrecinctReportUserID on one Sales_PrecinctTaxDetail row with an inline
        /// parameterized UPDATE instead of a stored procedure. Both ids pass through CNullToInt64,
        /// and the session user is not sent.
        /// </summary>
        public ReturnCode EditReportUser(string TaxDetailID, string ReportUserID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList cmdParameters = new ParameterList();
                cmdParameters.addParameter("@TaxDetailID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(TaxDetailID));
                cmdParameters.addParameter("@ReportUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ReportUserID));

                string CommandText = @"update Sales_PrecinctTaxDetail set PrecinctReportUserID = @ReportUserID where ID = @TaxDetailID 
";
                rc = DataSource.Execute(CommandText, cmdParameters);
                // Any non-negative code from Execute becomes 100 with a fixed success message; a
                // negative code and its summary pass through unchanged.
                if (rc.Code >= 0)
                {
                    rc.Code = 100;
                    rc.Summary = "修改成功";
                }
               
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

    }
}
