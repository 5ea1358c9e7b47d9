/*
 * Wraps database access for area-supplement records on sales contracts: search, load one, add,
 * modify, delete, submit for check, and list contracts that can still take a supplement. Search
 * and modify take one "key=value§key=value" string. StringToHashTable turns it into a Hashtable,
 * the session UserID replaces any parsed one, and the entries become typed stored-procedure
 * parameters. The write methods call a stored procedure and copy a "code|message" first result
 * cell into the ReturnCode; exceptions inside their try blocks become code -999. The two read
 * methods run inline SQL through DataSource.Query. Most methods read HttpContext.Current.Session,
 * so they must run inside a web request that has session state.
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
    public class AreaSupplement
    {
        public AreaSupplement()
        { }
        /// <summary>
        /// Parses "key=value§key=value" into a Hashtable. Every piece with a key must contain p_2 or the
        /// indexer throws. Text after a second p_2 is dropped. A repeated key makes Hashtable.Add
        /// throw.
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
                // A piece with an empty key, such as the empty piece after a trailing §, takes ""
                // here, so the [1] index is never reached for it. Worked:
                // "HouseName=A%20B§IsCanceled=0∝1" gives HouseName "A B" and IsCanceled "0∝1".
                string value = key.Length == 0 ? "" : Args[i].Split(Split_2)[1];//以=截分
                if (need_decode)
                {
                    // Decoding happens after splitting, so separators that were URL-encoded inside
                    // a value survive as literal characters in it.
                    value = HttpUtility.UrlDecode(value);
                }
                if (key.Length == 0)
                    continue;
                htResult.Add(key, value);
            }
            return htResult;
        }
        /// <summary>
        /// 证件补差检索
        /// </summary>
        /// <returns></returns>
        public DataTable AreaSupplementSearch(string Condition)
        {
            Hashtable condition_map = new Hashtable();
            condition_map = StringToHashTable(Condition, '§', '=', true);
            // The indexer assignment replaces any UserID parsed from Condition, so the search
            // always runs for the logged-in session user and not for an ID the caller chose.
            condition_map["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList prams = new ParameterList();
            prams.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition_map["HouseName"]));
            prams.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition_map["CustomerName"]));
            // Begin and end dates go as 10-character strings, which fits the yyyy-MM-dd form.
            prams.addParameter("@BeginAreaSupplementDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["BeginAreaSupplementDate"]));
            prams.addParameter("@EndAreaSupplementDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["EndAreaSupplementDate"]));
            // Multi-select filters arrive joined by ∝; turning "0∝1" into "0,1" hands the
            // procedure a comma list, and IsCanceled below gets the same treatment.
            prams.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(condition_map["IsSubmitCheck"]).Replace("∝", ","));
            prams.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(condition_map["IsCanceled"]).Replace("∝", ","));
            prams.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(condition_map["SearchSource"]));
            prams.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(condition_map["IsToExcel"]));
            prams.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(condition_map["UserID"]));
            DataTable tb = new DataTable();
            // The ReturnCode is not consulted, so the caller receives only what the procedure
            // wrote into tb.
            ReturnCode rc = DataSource.RunProc("Sales_AreaSupplement_Search", prams, tb);
            return tb;
        }

        /// <summary>
        /// Loads one supplement by ID and copies selected columns into a Hashtable of strings.
        /// Besides the record's own columns, it adds the contract number, user, house and customer
        /// names, the paid sum and the current user's precinct check flag. It returns an empty
        /// Hashtable when the query throws or no row matches, because reading Rows[0] of an empty
        /// table throws into the catch.
        /// </summary>
        public Hashtable AreaSupplementGetOne(string ID)
        {
            String sql = String.Empty;
            Hashtable hashtab = new Hashtable();
            // The CTE joins each contract's customer names: FOR XML PATH('') builds " A B" from '
            // ' + name, and STUFF(...,1,1,'') drops the leading space to give "A B". Every other
            // table is left-joined, so the supplement row comes back even when related rows are
            // absent, and PaidSum falls back to 0 via isnull. The join to Sales_PrecinctUserCheck
            // uses @UserID, so AreaSupplementCheck is the session user's value for the record's
            // precinct.
            string strsql = @"with CustomerUserInfo as 
(SELECT ContractID,STUFF((  
           SELECT ' ' + subTitle.CustomerName FROM  
				(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1 with(nolock)  
					inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID 
				) as subTitle   
			WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') 
		),1, 1, '') AS CustomerUserNameList 
	FROM Sales_ContractCustomer a with(nolock)  
	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID  
	GROUP BY a.ContractID  
)  
select a.*,b.ContractNumber, 
dbo.Get_SubmitCheckName(a.IsSubmitCheck,5) as IsSubmitCheckName, 
case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   
e.UserName as OpUserName,d.UserName as AreaSupplementUserName,   
f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   
h.UserName as CheckUserName, 
j.CustomerUserNameList as CustomerName,
isnull(n.PaidSum,0) as PaidSum,pc.ContractCheck as AreaSupplementCheck 
from Sales_AreaSupplement a with(nolock)    
left join Sales_Contract b with(nolock) on b.ID = a.ContractID  
left join System_Users d with(nolock) on d.UserID = a.AreaSupplementUserID  
left join System_Users e with(nolock) on e.UserID = a.OpUserId   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
left join System_Users h with(nolock) on h.UserID = a.CheckUserID   
left join CustomerUserInfo j with(nolock) on j.ContractID = a.ContractID  
left join Sales_Charge_ShouldChargeDetail n with(nolock) on n.ContractID = a.ContractID and n.ChargeType = '13' 
left join Sales_PrecinctUserCheck pc with(nolock) on pc.PrecinctID = a.PrecinctID and pc.UserID = @UserID   
 WHERE a.ID= @ID";
            ParameterList prams = new ParameterList();
            // This session value feeds only the precinct check join; it plays no part in choosing
            // which supplement row is returned.
            prams.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            prams.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(strsql, prams, dt);
                // Only the first row is read; if the room or charge joins match several rows, the
                // others are ignored.
                int i = 0;
                // ToString turns DBNull into "", while a column missing from the result throws and
                // ends in the catch below.
                hashtab["ID"] = dt.Rows[i]["ID"].ToString();
                hashtab["AreaSupplementNumber"] = dt.Rows[i]["AreaSupplementNumber"].ToString();
                hashtab["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                hashtab["CustomerID"] = dt.Rows[i]["CustomerID"].ToString();
                hashtab["HouseID"] = dt.Rows[i]["HouseID"].ToString();
                hashtab["ContractID"] = dt.Rows[i]["ContractID"].ToString();
                hashtab["ContractNumber"] = dt.Rows[i]["ContractNumber"].ToString();
                // Null or empty dates stay "", and the others are cut to yyyy-MM-dd. That fits the
                // 10-character date parameters that AreaSupplementModify sends.
                hashtab["AreaSupplementDate"] = PublicFuction.CNullToStr(dt.Rows[i]["AreaSupplementDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["AreaSupplementDate"]).ToString("yyyy-MM-dd");
                hashtab["AreaSupplementUserID"] = PublicFuction.CNullToStr(dt.Rows[i]["AreaSupplementUserID"]);
                hashtab["IsSubmitCheck"] = dt.Rows[i]["IsSubmitCheck"].ToString();
                hashtab["CheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckOpinion"]);
                hashtab["CheckDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CheckDate"]).ToString("yyyy-MM-dd");
                hashtab["CheckUserID"] = dt.Rows[i]["CheckUserID"].ToString();
                hashtab["IsCanceled"] = dt.Rows[i]["IsCanceled"].ToString();
                hashtab["OpDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                hashtab["OpUserId"] = dt.Rows[i]["OpUserId"].ToString();
                hashtab["Remark"] = dt.Rows[i]["Remark"].ToString();
                hashtab["IsSubmitCheckName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsSubmitCheckName"]);
                hashtab["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsCanceledName"]);
                hashtab["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["OpUserName"]);
                hashtab["AreaSupplementUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["AreaSupplementUserName"]);
                hashtab["CheckUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckUserName"]);
                hashtab["HouseName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                hashtab["HouseStatus"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatus"]);
                hashtab["HouseStatusName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatusName"]);
                hashtab["CustomerName"] = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                hashtab["FloorSpace"] = PublicFuction.CNullToStr(dt.Rows[i]["FloorSpace"]);
                hashtab["BuildingArea"] = PublicFuction.CNullToStr(dt.Rows[i]["BuildingArea"]);
                hashtab["ActualArea"] = PublicFuction.CNullToStr(dt.Rows[i]["ActualArea"]);
                hashtab["SupplementSum"] = PublicFuction.CNullToStr(dt.Rows[i]["SupplementSum"]);
                hashtab["AreaSupplementCheck"] = PublicFuction.CNullToStr(dt.Rows[i]["AreaSupplementCheck"]);
                hashtab["PaidSum"] = PublicFuction.CNullToStr(dt.Rows[i]["PaidSum"]);
                hashtab["HouseSignPrice"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseSignPrice"]);
                hashtab["ActualChargeSum"] = PublicFuction.CNullToStr(dt.Rows[i]["ActualChargeSum"]);
                // Unlike the three dates above, ShouldChargeDate is not reformatted; it keeps the
                // column value's default string form.
                hashtab["ShouldChargeDate"] = PublicFuction.CNullToStr(dt.Rows[i]["ShouldChargeDate"]);
            }
            catch (Exception e)
            {
                // Replacing the map throws away keys already copied, so callers get either the
                // full set or an empty one.
                hashtab = new Hashtable();
            }
            return hashtab;

        }
        /// <summary>
        /// 证件补差添加
        /// </summary>
        /// <returns></returns>
        public ReturnCode AreaSupplementAdd(string insert_string, string IsSubmitCheck)
        {
            // The save string is not parsed here. It goes whole to Sales_AreaSupplement_Add, along
            // with the submit-check flag and the session user.
            DataTable tb = new DataTable();
            ReturnCode rc = new ReturnCode();
            string strSql = "Sales_AreaSupplement_Add";
            try
            {
                ParameterList prams = new ParameterList();
                prams.addParameter("@SaveStr", SqlDbType.VarChar, -1, insert_string);
                prams.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt64(IsSubmitCheck));
                prams.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(strSql, prams, tb);
                if (tb != null && tb.Rows.Count > 0)
                {
                    string r = tb.Rows[0][0].ToString();
                    // The procedure reports its outcome in the first cell as "code|message", so
                    // "1|ok" sets Code 1 and Summary "ok". With no '|', or a '|' at position 0,
                    // IndexOf gives -1 or 0 and rc keeps what RunProc returned. Only the text
                    // between the first and second '|' becomes Summary, so "2|a|b" gives "a".
                    if (r.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(r.Split('|')[0]);
                        rc.Summary = r.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception here, including a conversion failure while building parameters,
                // ends as Code -999 with the message run through GetReplacedMessage. The method
                // reports errors through rc rather than rethrowing them.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            return rc;

        }
        /// <summary>
        /// 证件补差修改
        /// </summary>
        /// <returns></returns>
        public ReturnCode AreaSupplementModify(string insert_string)
        {
            DataTable tb = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable condition_map = new Hashtable();
            // Parsing runs before the try, so a piece without '=' or a repeated key throws to the
            // caller instead of becoming code -999.
            condition_map = StringToHashTable(insert_string, '§', '=', true);
            // As in the search, the session user overrides any UserID inside insert_string.
            condition_map["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string strSql = "Sales_AreaSupplement_Modify";
            try
            {
                ParameterList prams = new ParameterList();
                prams.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["ID"]));
                prams.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["ContractID"]));
                prams.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["HouseID"]));
                prams.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["CustomerID"]));
                prams.addParameter("@ActualArea", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(condition_map["ActualArea"]));
                prams.addParameter("@SupplementSum", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(condition_map["SupplementSum"]));
                prams.addParameter("@AreaSupplementUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(condition_map["AreaSupplementUserID"]));
                // Both dates travel as 10-character strings, matching the yyyy-MM-dd values
                // AreaSupplementGetOne produces.
                prams.addParameter("@AreaSupplementDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["AreaSupplementDate"]));
                prams.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition_map["ShouldChargeDate"]));
                prams.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(condition_map["Remark"]));
                prams.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(condition_map["IsSubmitCheck"]));
                prams.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(condition_map["UserID"]));
                rc = DataSource.RunProc(strSql, prams, tb);
                if (tb != null && tb.Rows.Count > 0)
                {
                    string r = tb.Rows[0][0].ToString();
                    // Same "code|message" handling as in AreaSupplementAdd: "0|x" sets Code 0 and
                    // Summary "x", and anything else leaves RunProc's result.
                    if (r.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(r.Split('|')[0]);
                        rc.Summary = r.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            return rc;

        }
        /// <summary>
        /// 证件补差删除
        /// </summary>
        public ReturnCode AreaSupplementDelete(string ID)
        {
            // The delete is keyed by the supplement ID plus the session user, and its outcome text
            // returns through the same "code|message" first cell.
            DataTable tb = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList prams = new ParameterList();
                prams.addParameter("@AreaSupplementID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                prams.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string strSql = "Sales_AreaSupplement_Delete";
                rc = DataSource.RunProc(strSql, prams, tb);
                if (tb != null && tb.Rows.Count > 0)
                {
                    string r = tb.Rows[0][0].ToString();
                    if (r.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(r.Split('|')[0]);
                        rc.Summary = r.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            return rc;
        }
        /// <summary>
        /// 证件补差提交审核
        /// </summary>
        public ReturnCode AreaSupplementSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
            DataTable tb = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList prams = new ParameterList();
                prams.addParameter("@AreaSupplementID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // IsSubmitCheck and CheckOpinion are passed unconverted, so turning the flag
                // string into a TinyInt is left to the parameter layer.
                prams.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                prams.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                prams.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string strSql = "Sales_AreaSupplement_SubmitCheck";
                rc = DataSource.RunProc(strSql, prams, tb);
                if (tb != null && tb.Rows.Count > 0)
                {
                    string r = tb.Rows[0][0].ToString();
                    if (r.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(r.Split('|')[0]);
                        rc.Summary = r.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            return rc;
        }


        /// <summary>
        /// Lists contracts under a given house node that are not canceled, have BStatus 0 and
        /// IsSubmitCheck 2, and carry no active supplement, with their customers, prices and areas.
        /// It returns null, not an empty table, when the query throws, so callers must check for
        /// null.
        /// </summary>
        public DataTable GetContractHouse(long houseID)
        {
            // The LIKE builds each house path as AncestorID + its own ID + '|'. With AncestorID
            // "|1|5|" and ID 12 the path is "|1|5|12|", which matches houseID 5 or 12, so the node
            // and the houses beneath it qualify. houseID is a long, so only its digits reach the
            // SQL text. A contract drops out once any supplement on it has IsCanceled 0 and
            // IsSubmitCheck other than 4.
            string strSql = @"with CustomerUserInfo as 
(SELECT ContractID,STUFF((  
           SELECT ' ' + subTitle.CustomerName FROM  
				(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1 with(nolock)  
					inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID 
				) as subTitle   
			WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') 
		),1, 1, '') AS CustomerUserNameList 
	FROM Sales_ContractCustomer a with(nolock)  
	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID  
	GROUP BY a.ContractID  
)  
select a.HouseID,f.HouseName,a.ID as ContractID,a.ContractNumber,a.CustomerID,c.CustomerUserNameList, 
a.HouseSignPrice,a.ActualChargeSum,g.BuildingArea,g.FloorSpace 
from Sales_Contract a  with(nolock) 
left join CustomerUserInfo c with(nolock) on c.ContractID = a.ID   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID 
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
where a.IsCanceled = 0 and a.BStatus = 0 and a.IsSubmitCheck = 2
and f.AncestorID + convert(varchar(10),f.ID) + '|' like '%|" + houseID.ToString() + @"|%' 
and a.ID not in (select ContractID from Sales_AreaSupplement with(nolock) where IsCanceled = 0 and IsSubmitCheck <> 4 ) 
order by f.OrderStr 
";

            DataTable dt = new DataTable();
            try
            {
                // No parameters are needed because houseID is already part of the SQL text.
                DataSource.Query(strSql, null, dt);
            }
            catch (Exception e)
            {
                dt = null;
            }
            return dt;
        }
    }
}
