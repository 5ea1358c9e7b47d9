/*
 * Turns request strings and IDs into database calls that search, load, add, modify, undo, delete
 * and move sale-control records through their check steps. The encoded strings are split by
 * StringToHashTable into name/value pairs. The current session's UserID is then set on top of
 * those pairs, and the values are typed into a ParameterList. Search returns the procedure's table
 * as it comes, and SaleControlGetOne flattens one joined row into a Hashtable of strings. Each
 * write method runs a stored procedure and reads its first result cell as "code|message" into a
 * ReturnCode, and an exception becomes code -999. Each public method reads UserID from
 * HttpContext.Current.Session, so all of them need a live web request.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls. Each method builds its own
    /// parameters and reads the user anew from the session.
    /// </summary>
    public class SaleControl
    {
        public SaleControl()
        {
        }
        /// <summary>
        /// Splits condition_string on p_1 into segments, then splits each segment on p_2 into name
        /// and value. For example, "HouseName=A%20B§IsUnDo=0" with '§', '=' and decoding gives
        /// {HouseName: "A B", IsUnDo: "0"}. Only the parts before the second p_2 are used, so
        /// "a=b=c" stores a → "b".
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] str_1 = { p_1 };
            char[] str_2 = { p_2 };
            string[] arr = new String[] { };
            Hashtable h = new Hashtable();
            // Every segment with a name must contain p_2, or the index [1] below throws
            // IndexOutOfRangeException.
            arr = condition_string.Split(str_1);
            // A leading or trailing p_1, or two in a row, yields an empty segment. Its name is
            // empty, so the loop skips it.
            for (int i = 0; i < arr.Length; i++)
            {
                string str_name, str_value;
                str_name = arr[i].Split(str_2)[0];
                // An empty name takes "" as its value without a second split, so a blank segment
                // does not throw.
                str_value = str_name.Length == 0 ? "" : arr[i].Split(str_2)[1];
                // Decoding runs before the empty-name check. UrlDecode turns '+' into a space and
                // %XX sequences into characters, so callers must URL-encode values that contain
                // p_1, p_2 or '+'.
                if (need_decode)
                    str_value = HttpUtility.UrlDecode(str_value);
                if (str_name.Length == 0)
                {
                    continue;
                }
                // Hashtable.Add throws ArgumentException on a name already present, so a name
                // repeated in the input aborts the whole parse instead of keeping the last value.
                h.Add(str_name, str_value);
            }//for
            return h;

        }
        #region 销控查询
        /// <summary>
        /// Parses a '§'/'=' encoded filter string, adds the session user, and runs
        /// Sales_SaleControl_Search. The table that procedure fills is returned, and its ReturnCode
        /// is not inspected.
        /// </summary>
        public DataTable SaleControlSearch(string Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session value replaces any UserID sent in the condition string, so a caller
            // cannot search as another user.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList paramsSales_SaleControlSearch = new ParameterList();

            // Keys absent from the string come through CNullToStr, so an unused filter is passed
            // on as a value rather than left out.
            paramsSales_SaleControlSearch.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            paramsSales_SaleControlSearch.addParameter("@BeginSaleControlDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginSaleControlDate"]));
            paramsSales_SaleControlSearch.addParameter("@EndSaleControlDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndSaleControlDate"]));
            paramsSales_SaleControlSearch.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginDate"]));
            paramsSales_SaleControlSearch.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDate"]));
            // Multi-value filters arrive joined by '∝' and are sent comma-joined. For example,
            // "0∝1" becomes "0,1".
            paramsSales_SaleControlSearch.addParameter("@IsUnDo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsUnDo"]).Replace("∝", ","));
            // IsSubmitCheck is sent as @IsSubmitCheck when IsUnDo is "0" and as @IsUnDoCheck when
            // it is "1". Any other IsUnDo value adds neither parameter.
            if (ht["IsUnDo"].ToString() == "0")
            {
                paramsSales_SaleControlSearch.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]).Replace("∝", ","));
            }
            else if (ht["IsUnDo"].ToString() == "1")
            {
                paramsSales_SaleControlSearch.addParameter("@IsUnDoCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]).Replace("∝", ","));
            }
            paramsSales_SaleControlSearch.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            paramsSales_SaleControlSearch.addParameter("@BStatus", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BStatus"]).Replace("∝", ","));
            // SearchSource is the only filter converted to a number here. It goes out as TinyInt.
            paramsSales_SaleControlSearch.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            paramsSales_SaleControlSearch.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode is discarded, so the caller cannot tell an empty result from one the
            // procedure did not fill.
            ReturnCode result = DataSource.RunProc("Sales_SaleControl_Search", paramsSales_SaleControlSearch, dt);
            return dt;
        }
        #endregion

        #region 销控获取准备修改的销控
        /// <summary>
        /// Loads one sale-control record by ID, together with its display names, for an edit form.
        /// All values are returned as strings keyed by field name, and an empty Hashtable means the
        /// load failed.
        /// </summary>
        public Hashtable SaleControlGetOne(string ID)
        {
            string strSql = string.Empty;
            Hashtable res = new Hashtable();
            //四位组合编码转中文名称
            string strSqlInfo = "select a.*, " +
                                "dbo.Get_SubmitCheckName(a.IsSubmitCheck,4) as IsSubmitCheckName, " +
                                "case a.IsUnDo when 0 then '否' when  1 then '是'  else '' end as IsUnDoName, " +
                                "dbo.Get_SubmitCheckName(a.IsUnDoCheck,4)  as IsUnDoCheckName, " +
                                "dbo.Get_BStatusName(a.BStatus,4) as BStatusName, " +
                                "case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   " +
                                "e.UserName as OpUserName,d.UserName as SaleControlUserName,   " +
                                "f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   " +
                                "g.SalesArea as RoomSalesArea,g.HousePrice as RoomHousePrice,g.GardenArea as RoomGardenArea,"+
                                "g.GardenPrice as RoomGardenPrice,g.TotalSum as RoomTotalSum,"+
                                "h.UserName as CheckUserName,i.UserName as UnDoUserName,j.UserName as UnDoCheckUserName,pc.SaleControlCheck   " +
                                "from Sales_SaleControl a with(nolock)    " +
                                "left join System_Users d with(nolock) on d.UserID = a.SaleControlUserID  " +
                                "left join System_Users e with(nolock) on e.UserID = a.OpUserId   " +
                                "left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  " +
                                "left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID " +
                                "left join System_Users h with(nolock) on h.UserID = a.CheckUserID   " +
                                "left join System_Users i with(nolock) on i.UserID = a.UnDoUserID   " +
                                "left join System_Users j with(nolock) on j.UserID = a.UnDoCheckUserID   " +
                                "left join Sales_PrecinctUserCheck pc with(nolock) on pc.PrecinctID = a.PrecinctID and pc.UserID = @UserID" +
                                "   WHERE a.ID= @ID";
            ParameterList paramsSales_SaleControlGetOne = new ParameterList();
            // @UserID limits the Sales_PrecinctUserCheck join to the current session user, so
            // SaleControlCheck reflects that user's entry for the record's precinct.
            paramsSales_SaleControlGetOne.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
            paramsSales_SaleControlGetOne.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            try
            {
                // Only the first row is read. If the Crm_RoomInfo join on HouseID matches several
                // rooms, the room figures come from whichever row is returned first.
                DataSource.Query(strSqlInfo, paramsSales_SaleControlGetOne, dt);
                int i = 0;
                // With no matching ID, dt.Rows[0] throws, and the catch below returns an empty
                // Hashtable.
                res["ID"] = dt.Rows[i]["ID"].ToString();
                res["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                res["CustomerID"] = dt.Rows[i]["CustomerID"].ToString();
                res["HouseID"] = dt.Rows[i]["HouseID"].ToString();
                // Area, price and total are taken from the joined room columns (the Room*
                // aliases), not from the sale-control row.
                res["SalesArea"] = dt.Rows[i]["RoomSalesArea"].ToString();
                res["HousePrice"] = dt.Rows[i]["RoomHousePrice"].ToString();
                res["GardenArea"] = dt.Rows[i]["RoomGardenArea"].ToString();
                res["GardenPrice"] = dt.Rows[i]["RoomGardenPrice"].ToString();
                res["TotalSum"] = dt.Rows[i]["RoomTotalSum"].ToString();

                res["SaleControlReason"] =dt.Rows[i]["SaleControlReason"].ToString();
                // A non-empty date keeps only its day part. For example, 2020-03-05 14:30 becomes
                // "2020-03-05", and a NULL or empty value stays "".
                res["SaleControlDate"] = PublicFuction.CNullToStr(dt.Rows[i]["SaleControlDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["SaleControlDate"]).ToString("yyyy-MM-dd");
                res["SaleControlUserID"] = PublicFuction.CNullToStr(dt.Rows[i]["SaleControlUserID"]);
                res["StartDate"] = PublicFuction.CNullToStr(dt.Rows[i]["StartDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["StartDate"]).ToString("yyyy-MM-dd");
                res["EndDate"] = PublicFuction.CNullToStr(dt.Rows[i]["EndDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["EndDate"]).ToString("yyyy-MM-dd");
                res["IsSubmitCheck"] = dt.Rows[i]["IsSubmitCheck"].ToString();
                res["CheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckOpinion"]);
                res["CheckDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CheckDate"]).ToString("yyyy-MM-dd");
                res["CheckUserID"] = dt.Rows[i]["CheckUserID"].ToString();
                res["IsUnDo"] = dt.Rows[i]["IsUnDo"].ToString();
                res["UnDoReason"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoReason"]);
                res["UnDoDate"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["UnDoDate"]).ToString("yyyy-MM-dd");
                res["UnDoUserID"] = dt.Rows[i]["UnDoUserID"].ToString();
                res["IsUnDoCheck"] = dt.Rows[i]["IsUnDoCheck"].ToString();
                res["UnDoCheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoCheckOpinion"]);
                res["UnDoCheckDate"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoCheckDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["UnDoCheckDate"]).ToString("yyyy-MM-dd");
                res["UnDoCheckUserID"] = dt.Rows[i]["UnDoCheckUserID"].ToString();
                res["BStatus"] = dt.Rows[i]["BStatus"].ToString();
                res["BStatusName"] = dt.Rows[i]["BStatusName"].ToString();
                res["IsCanceled"] = dt.Rows[i]["IsCanceled"].ToString();
                res["OpDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                res["OpUserId"] = dt.Rows[i]["OpUserId"].ToString();
                res["Remark"] = dt.Rows[i]["Remark"].ToString();
                
                // These names come from the SQL functions and CASE expressions above, so the form
                // needs no lookup of its own.
                res["IsSubmitCheckName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsSubmitCheckName"]);
                res["IsUnDoName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsUnDoName"]);
                res["IsUnDoCheckName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsUnDoCheckName"]);
                res["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsCanceledName"]);
                res["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["OpUserName"]);
                res["SaleControlUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["SaleControlUserName"]);
                res["CheckUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckUserName"]);
                res["UnDoUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoUserName"]);
                res["UnDoCheckUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoCheckUserName"]);

                res["HouseName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                res["HouseStatus"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatus"]);
                res["HouseStatusName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatusName"]);
                // SaleControlCheck is "" when the session user has no check row for this precinct.
                res["SaleControlCheck"] = PublicFuction.CNullToStr(dt.Rows[i]["SaleControlCheck"]);

            }
            catch (Exception)
            {
                // Any failure resets the result, so callers get either a fully filled table or an
                // empty one, never a partial one. Failures include no row, a missing column or a
                // date that will not convert.
                res = new Hashtable();
            }
            return res;
        }
        #endregion

        #region 销控新增
        /// <summary>
        /// Creates a record from a '§'/'=' encoded string through Sales_SaleControl_Add. The reply
        /// follows the shared "code|message" result handling.
        /// </summary>
        public ReturnCode SaleControlAdd(string insert_string)
        {
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(insert_string, '§', '=', true);
            // The operator always comes from the session, overriding any UserID in insert_string.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string strSqlHF = "Sales_SaleControl_Add";
            try
            {
                ParameterList paramsofSales_SaleControl_Add = new ParameterList();
                // Missing numeric fields go through CNullToInt even where the parameter is BigInt.
                paramsofSales_SaleControl_Add.addParameter("@SaleControlUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["SaleControlUserID"])); 
                paramsofSales_SaleControl_Add.addParameter("@SaleControlDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["SaleControlDate"]));
                paramsofSales_SaleControl_Add.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["StartDate"]));
                paramsofSales_SaleControl_Add.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDate"]));
                paramsofSales_SaleControl_Add.addParameter("@SaleControlReason", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["SaleControlReason"]));
                paramsofSales_SaleControl_Add.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                // The room list travels as one string of at most 8000 characters. Its inner format
                // is handled by the procedure.
                paramsofSales_SaleControl_Add.addParameter("@RoomInfoList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["RoomInfoList"]));

                paramsofSales_SaleControl_Add.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsSubmitCheck"]));


                paramsofSales_SaleControl_Add.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                // The ReturnCode from RunProc is kept unless the procedure's first result cell
                // overrides it below.
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControl_Add, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes = du.Rows[0][0].ToString();
                    // The pipe must come after at least one character. For example, "1|Saved"
                    // gives Code 1 and Summary "Saved", "|Saved" is ignored, and "1|a|b" keeps
                    // only "a" as the summary.
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown. The message is passed through GetReplacedMessage
                // and the code is set to -999, so callers must check Code.
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion

        #region 销控修改
        /// <summary>
        /// Works like SaleControlAdd, but also sends ID and calls Sales_SaleControl_Modify. The
        /// parsing, session override and result handling are the same.
        /// </summary>
        public ReturnCode SaleControlModify(string insert_string)
        {
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string strSqlHF = "Sales_SaleControl_Modify";
            try
            {
                ParameterList paramsofSales_SaleControl_Modify = new ParameterList();

                paramsofSales_SaleControl_Modify.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["ID"])); 
                paramsofSales_SaleControl_Modify.addParameter("@SaleControlUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["SaleControlUserID"])); 
                paramsofSales_SaleControl_Modify.addParameter("@SaleControlDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["SaleControlDate"]));
                paramsofSales_SaleControl_Modify.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["StartDate"]));
                paramsofSales_SaleControl_Modify.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDate"]));
                paramsofSales_SaleControl_Modify.addParameter("@SaleControlReason", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["SaleControlReason"]));
                paramsofSales_SaleControl_Modify.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                paramsofSales_SaleControl_Modify.addParameter("@RoomInfoList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ht["RoomInfoList"]));

                paramsofSales_SaleControl_Modify.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsSubmitCheck"]));

                paramsofSales_SaleControl_Modify.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControl_Modify, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes = du.Rows[0][0].ToString();
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion

        #region 销控撤消
        /// <summary>
        /// Records an undo request for a sale-control record through Sales_SaleControl_UnDo. It
        /// sends the ID, the undo user, date, reason and IsUnDoCheck flag, and reads the result the
        /// same way as Add.
        /// </summary>
        public ReturnCode SaleControlUnDo(string insert_string)
        {
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(insert_string, '§', '=', true);
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string strSqlHF = "Sales_SaleControl_UnDo";
            try
            {
                ParameterList paramsofSales_SaleControl_UnDo = new ParameterList();

                paramsofSales_SaleControl_UnDo.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["ID"])); 
                paramsofSales_SaleControl_UnDo.addParameter("@UnDoUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["UnDoUserID"])); 
                paramsofSales_SaleControl_UnDo.addParameter("@UnDoDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["UnDoDate"]));
                paramsofSales_SaleControl_UnDo.addParameter("@UnDoReason", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["UnDoReason"]));

                paramsofSales_SaleControl_UnDo.addParameter("@IsUnDoCheck", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsUnDoCheck"]));

                paramsofSales_SaleControl_UnDo.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControl_UnDo, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes = du.Rows[0][0].ToString();
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion

        #region 销控删除
        /// <summary>
        /// 销控删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode SaleControlDelete(string ID)
        {
            // Deletes by a plain ID string rather than an encoded string, so no '§'/'=' parsing or
            // URL decoding takes place.
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();

            try
            {
                ParameterList paramsofSales_SaleControlDelete = new ParameterList();
                paramsofSales_SaleControlDelete.addParameter("@SaleControlID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session UserID is passed as a string for an Int parameter. Its conversion is
                // left to ParameterList and the database.
                paramsofSales_SaleControlDelete.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"])); 
                string strSqlHF = "Sales_SaleControl_Delete";
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControlDelete, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes = du.Rows[0][0].ToString();
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion

        #region 销控提交/退回审核
        /// <summary>
        /// 销控提交/退回审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode SaleControlSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
            // Submits or returns a record for checking. ID is converted with CNullToInt, while
            // IsSubmitCheck and CheckOpinion are passed as given, without URL decoding.
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();

            try
            {
                ParameterList paramsofSales_SaleControl_SubmitCheck = new ParameterList();
                paramsofSales_SaleControl_SubmitCheck.addParameter("@SaleControlID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                paramsofSales_SaleControl_SubmitCheck.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                paramsofSales_SaleControl_SubmitCheck.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                paramsofSales_SaleControl_SubmitCheck.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"])); 
                string strSqlHF = "Sales_SaleControl_SubmitCheck";
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControl_SubmitCheck, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes = du.Rows[0][0].ToString();
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion

        #region 销控撤消审核
        /// <summary>
        /// 销控撤消审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode SaleControlUnDoCheck(string ID, string UnDoCheckOpinion, string IsSubmitCheck)
        {
            // Records the check decision on an undo request. The argument named IsSubmitCheck
            // supplies @IsUnDoCheck, and the opinion is sent unchanged.
            DataTable du = new DataTable();
            ReturnCode result = new ReturnCode();

            try
            {
                ParameterList paramsofSales_SaleControl_UnDoCheck = new ParameterList();
                paramsofSales_SaleControl_UnDoCheck.addParameter("@SaleControlID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                paramsofSales_SaleControl_UnDoCheck.addParameter("@IsUnDoCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                paramsofSales_SaleControl_UnDoCheck.addParameter("@UnDoCheckOpinion", SqlDbType.VarChar, 1000, UnDoCheckOpinion);
                paramsofSales_SaleControl_UnDoCheck.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"])); 
                string strSqlHF = "Sales_SaleControl_UnDoCheck";
                result = DataSource.RunProc(strSqlHF, paramsofSales_SaleControl_UnDoCheck, du);
                if (du != null && du.Rows.Count > 0)
                {
                    string strRes =du.Rows[0][0].ToString();
                    if (strRes.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(strRes.Split('|')[0]);
                        result.Summary = strRes.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                result.Code = -999;
            }
            return result;
        }
        #endregion
    }
}
