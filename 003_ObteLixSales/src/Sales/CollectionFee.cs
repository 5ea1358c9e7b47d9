/*
 * Reads and changes receivable fee records, each a header with detail rows tied to contracts,
 * through stored procedures and a few inline queries run by DataSource. Search methods take a
 * '§'-separated key=value string, turn it into a Hashtable with StringToHashTable, and pass each
 * key as a typed procedure parameter. Write methods add the current SystemUsers.UserID and return
 * a ReturnCode. Several of them replace that ReturnCode with a "code|message" string read from the
 * first result cell. GetContractHouse lists the contracts that can still go on a new fee.
 */
using System;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using COSystemLib.Ado;
using System.Web;
namespace ObteLix.Sales.Sales 
{
    /// <summary>
    /// 功     能：应收费用表操作类
    /// </summary>
   public class CollectionFee
    {


       //调整方案操作查看
        public DataTable GetChangeDetail(long id)
       {
           StringBuilder sb = new StringBuilder();
           sb.Append("SELECT  a.*,u1.UserName AS ChangeUserName FROM Sales_DiscountSchemeChangeDetail a with(nolock) \r\n");
           sb.Append("LEFT JOIN dbo.System_Users u1 with(nolock) ON u1.UserID = a.OpUserId\r\n");
           // The long id is formatted straight into the SQL text, so only a number can reach the
           // query; rows come back newest change first.
           sb.AppendFormat("WHERE a.DiscountSchemeID = {0}\r\n",id);
           sb.Append("ORDER BY ID DESC\r\n");         
           DataTable dt = new DataTable();
           DataSource.Query(sb.ToString(), null, dt);
           return dt;
       }

       /// <summary>
       /// 功     能：GetCollectionFee(查询）
       /// </summary>
       public DataTable GetCollectionFee(string condition)
       {
           Hashtable s_condit = new Hashtable();
           // The '§' splits pairs and '=' splits key from value, and each value is URL-decoded.
           // For example, "Title=abc§IsCanceled=0∝1" gives Title "abc" and IsCanceled "0∝1".
           s_condit = StringToHashTable(condition, '§', '=', true);
           ParameterList lst = new ParameterList();
           lst.addParameter("@Title", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(s_condit["Title"]));
           lst.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(s_condit["BeginOpDate"]));
           lst.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(s_condit["EndOpDate"]));
           // Multi-value filters arrive joined by '∝' and are handed to the procedure as a comma
           // list, so "0∝1" becomes "0,1".
           lst.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(s_condit["IsSubmitCheck"]).Replace("∝", ","));
           lst.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(s_condit["IsCanceled"]).Replace("∝", ","));
           lst.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(s_condit["SearchSource"]));
           lst.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(s_condit["IsToExcel"]));
           // Every search is sent with the current user's ID, so the procedure sees who is asking.
           lst.addParameter("@UserID", SqlDbType.Int, 4, SystemUsers.UserID);
           DataTable dt = new DataTable();
           // The ReturnCode is not checked; callers only get the filled table, which may be empty.
           ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_Search", lst, dt);
           return dt;
       }
       /// <summary>
       /// 功     能：GetCollectionFee(查询）
       /// </summary>
       public DataTable GetCollectionFee(long id)
       {
           ParameterList lst = new ParameterList();
           // This is the same search procedure as the filtered overload, but only @ID is supplied.
           // Every other filter is left to the procedure's own defaults.
           lst.addParameter("@ID", SqlDbType.BigInt, 0, id);
           DataTable dt = new DataTable();
           ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_Search", lst, dt);
           return dt;
       }

       public DataTable GetCollectionItemName()
       {
           // The item names come from the system parameter list under a fixed parameter ID.
           DataTable dt = new SystemParamValue().queryParam(25052005L);
           return dt;
       }

       /// <summary>
       /// 功     能：GetCollectionFeeDetail(查询）
       /// </summary>
       public DataTable GetCollectionFeeDetail(long id)
       {
           ParameterList lst = new ParameterList();
           lst.addParameter("@ID", SqlDbType.BigInt, 0, id);
           DataTable dt = new DataTable();
           // The detail rows for one fee header are looked up by the header ID.
           ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_GetDetail", lst, dt);
           return dt;
       }

       /// <summary>
       /// 获取签订成功的合同集合
       /// </summary>
       /// <returns></returns>
       public DataTable GetContractHouse(long houseID)
       {
           StringBuilder sb = new StringBuilder();
           // The CTE builds one row per contract, holding all its customer names joined by spaces.
           // FOR XML PATH('') concatenates the " name" pieces, and STUFF(..., 1, 1, '') removes
           // the leading space. For example, " Li Wang" becomes "Li Wang".
           sb.Append("with CustomerUserInfo as \r\n");
           sb.Append("(SELECT ContractID,STUFF((  \r\n");
           sb.Append("           SELECT ' ' + subTitle.CustomerName FROM  \r\n");
           sb.Append("(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1 with(nolock)  \r\n");
           sb.Append("inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID \r\n");
           sb.Append(") as subTitle   \r\n");
           sb.Append("WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') \r\n");
           sb.Append("),1, 1, '') AS CustomerUserNameList \r\n");
           sb.Append("FROM Sales_ContractCustomer a with(nolock)  \r\n");
           sb.Append("inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID  \r\n");
           sb.Append("GROUP BY a.ContractID  \r\n");
           sb.Append(")  \r\n");
           sb.Append("select a.HouseID,f.HouseName,a.ID as ContractID,a.ContractNumber,a.CustomerID,c.CustomerUserNameList, \r\n");
           sb.Append("a.HouseSignPrice,a.ActualChargeSum,g.BuildingArea,g.FloorSpace \r\n");
           sb.Append("from Sales_Contract a with(nolock)  \r\n");

           sb.Append("left join CustomerUserInfo c with(nolock) on c.ContractID = a.ID   \r\n");
           sb.Append("left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID \r\n");
           sb.Append("left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID \r\n");

           // Only approved contracts are kept (IsSubmitCheck = 2) that are not canceled and have a
           // BStatus of 0.
           sb.Append("where a.IsCanceled = 0 and a.BStatus = 0 and a.IsSubmitCheck = 2\r\n");//审核通过
           sb.Append("and a.QuitStatus = 0 and a.ChangeStatus = 0 AND a.RenameStatus = 0\r\n");//合同未退租并且是没有进行房间调整而从未生效的
           // This keeps houses whose ancestor path, with their own ID appended, contains the given
           // ID between pipes. For example, AncestorID "|1|5|" and ID 12 give "|1|5|12|", which
           // matches houseID 5 or 12 but not 2.
           sb.AppendFormat("and f.AncestorID + convert(varchar(10),f.ID) + '|' like '%|{0}|%' \r\n", houseID);
           // Contracts that already sit on a non-canceled fee are left out unless that fee's
           // IsSubmitCheck is 4. The inline comment describes 4 as returned, which makes the
           // contract usable again.
           sb.Append("and a.ID not in (\r\n");
           sb.Append("SELECT c1.ContractID FROM Sales_CollectionFeeDetail c1 with(nolock)\r\n");
           sb.Append("LEFT JOIN Sales_CollectionFee c2 with(nolock) ON c1.CollectionFeeID = c2.ID\r\n");
           sb.Append("WHERE c2.IsCanceled = 0 AND c2.IsSubmitCheck != 4\r\n");//未退回的，不可用
           sb.Append(") \r\n");

           sb.Append("order by f.OrderStr\r\n");
           DataTable dt = new DataTable();
           try
           {
               DataSource.Query(sb.ToString(), null, dt);
           }
           catch (Exception)
           {
               // Any query error is turned into a null result instead of an exception, so callers
               // must test for null as well as for an empty table.
               dt = null;
           }
           return dt;
       }
        /// <summary>
        /// 新增应收费用
        /// </summary>
        /// <param name="id"></param>   
        public ReturnCode AddCollectionFee(string id, string houseId,string title, string remark, string saveStr, string isSubmitCheck)
        {
            ParameterList lst = new ParameterList();
            // The same procedure handles both new and existing fees, keyed by CollectionFeeID
            // converted from the string id. MainHouseID and IsSubmitCheck are converted the same
            // way.
            lst.addParameter("@CollectionFeeID", SqlDbType.BigInt, 0,PublicFuction.CNullToInt64(id));
            lst.addParameter("@MainHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(houseId));
            lst.addParameter("@Title", SqlDbType.VarChar, 500, title);
            lst.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);
            // SaveStr carries the detail rows as one encoded string that the procedure parses
            // itself.
            lst.addParameter("@SaveStr", SqlDbType.VarChar, 0, saveStr);
            lst.addParameter("@IsSubmitCheck", SqlDbType.Int, 0, PublicFuction.CNullToInt(isSubmitCheck));
            lst.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The procedure's ReturnCode is returned as it is, with no "code|message" override
            // here.
            ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_Add", lst);
            return ret;
        }

        /// <summary>
        /// 删除应收费用
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteCollectionFee(long id)
        {
            // This needs a current HTTP request, because HttpContext.Current is dereferenced here.
            // The client IP is passed along with the user for the procedure.
            string userHostAddress = HttpContext.Current.Request.UserHostAddress;

            ParameterList lst = new ParameterList();
            lst.addParameter("@ID", SqlDbType.BigInt, 0, id);
            lst.addParameter("@IP", SqlDbType.VarChar, 50, userHostAddress);
            lst.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_Delete", lst, dt);
            // The result table is only read when the procedure reports failure, meaning a negative
            // code.
            if (ret.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    string script = dt.Rows[0][0].ToString();
                    // The pipe must come after at least one character. For example, "-3|message"
                    // sets Code -3 and Summary "message", and any text after a second pipe is
                    // dropped.
                    if (script.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(script.Split('|')[0]);
                        ret.Summary = script.Split('|')[1];
                    }
                }
            }
            return ret;
        }

        #region 提交审核/退回

        /// <summary>
        /// 功     能：应收费用提交审核/退回操作
        /// --作  用：提交审核/退回操作
        /// --参  数：
        /// --@ID：应收费用ID
        /// --@CheckOpinion：审核意见
        /// </summary>
        public ReturnCode CollectionFeeSubmitCheck(string ID, string CheckOpinion,string IsSubmitCheck)
        {            
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();
            try
            {
                ParameterList lst = new ParameterList();
                lst.addParameter("@ID", SqlDbType.BigInt, 0,PublicFuction.CNullToInt64(ID));
                lst.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0,IsSubmitCheck);
                lst.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                lst.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // Unlike the delete, the "code|message" row is read whatever code the procedure
                // returned. So the procedure can overwrite a success as well as a failure.
                ret = DataSource.RunProc("Sales_CollectionFee_SubmitCheck", lst, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string script = dt.Rows[0][0].ToString();
                    if (script.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(script.Split('|')[0]);
                        ret.Summary = script.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from parameter conversion or from the database, becomes Code -999
                // with the message passed through GetReplacedMessage, so the caller never sees it
                // thrown.
                PublicFrame pu = new PublicFrame();
                ret.Summary = pu.GetReplacedMessage(ex.Message);
                ret.Code = -999;
            }
            return ret;
        }
        #endregion


        #region 应收费用审核
        /// <summary>
        /// 功     能：GetCollectionFeeCheckList(查询）
        /// </summary>
        public DataTable GetCollectionFeeCheckList(string condition)
        {
            Hashtable s_condit = new Hashtable();
            s_condit = StringToHashTable(condition, '§', '=', true);
            ParameterList lst = new ParameterList();
            lst.addParameter("@CollectionFeeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(s_condit["CollectionFeeID"]));
            lst.addParameter("@CollectionFeeDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(s_condit["CollectionFeeDetailID"]));
            // House name, contract number and customer name are trimmed, so filters padded with
            // spaces still match.
            lst.addParameter("@HouseName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(s_condit["HouseName"]).Trim());
            lst.addParameter("@ContractNumber", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(s_condit["ContractNumber"]).Trim());
            lst.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(s_condit["CustomerName"]).Trim());
            lst.addParameter("@BeginShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(s_condit["BeginShouldChargeDate"]));
            lst.addParameter("@EndShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(s_condit["EndShouldChargeDate"]));
            // As in the header search, '∝'-joined status and paid filters become comma lists.
            lst.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(s_condit["IsSubmitCheck"]).Replace("∝", ","));
            lst.addParameter("@IsPaid", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(s_condit["IsPaid"]).Replace("∝", ","));
            // A missing HouseID or fee ID goes through CNullToInt64 like the other numeric
            // filters.
            lst.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(s_condit["HouseID"]));

            lst.addParameter("@UserID", SqlDbType.BigInt, 4, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.RunProc("Sales_CollectionFee_SearchDetail", lst, dt);
            
            return dt;
        }

        /// <summary>
        /// This is the per-detail check. IDS carries the selected detail IDs as one string, and
        /// CheckType selects the operation inside the procedure. It is scoped by house and fee
        /// header.
        /// </summary>
        public ReturnCode CollectionFeeCheck(string HouseID, string CollectionFeeID, string IDS, int CheckType, string CheckOpinion,string IsSubmitCheck)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();
            try
            {
                ParameterList lst = new ParameterList();
                lst.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
                lst.addParameter("@CollectionFeeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CollectionFeeID));
                lst.addParameter("@IDS", SqlDbType.VarChar, 0, IDS);
                lst.addParameter("@CheckType", SqlDbType.Int, 0, CheckType);
                lst.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                lst.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                lst.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // The result handling matches CollectionFeeSubmitCheck: a "code|message" first
                // cell overrides the ReturnCode, and exceptions map to -999.
                ret = DataSource.RunProc("Sales_CollectionFee_SubmitCheckNew", lst, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string script = dt.Rows[0][0].ToString();
                    if (script.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(script.Split('|')[0]);
                        ret.Summary = script.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                PublicFrame pu = new PublicFrame();
                ret.Summary = pu.GetReplacedMessage(ex.Message);
                ret.Code = -999;
            }
            return ret;
        }
        #endregion


        #region StringToHashtable(将字符串转换为Hashtable)
        /// <summary>
        /// 功能：将字符串转换为Hashtable
        /// 参数：condition_string:传入的字符串（含条件）如key1=value1∝key2=value2·····
        /// p_1:分隔符　p_2：关联符
        /// need_decode:是否需要解码
        ///  return Hashtable : 含有搜索条件
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] substr = new char[] { p_1 };
            char[] splitstr = new char[] { p_2 };
            string[] condition = new string[] { };
            Hashtable condition_tabel = new Hashtable(); //返回的tabel;

            // A null condition_string throws here. An empty string gives one empty pair, which the
            // empty-key check skips, so the table comes back empty.
            condition = condition_string.Split(substr);
            for (int i = 0; i < condition.Length; i++)
            {
                string[] pair = condition[i].Split(splitstr);
                string key = pair[0];
                // Only the text between the first and second '=' is kept. A pair with no '=' gets
                // an empty value, and "a=b=c" gives "b".
                string value = pair.Length > 1 ? pair[1] : string.Empty;
                if (need_decode)
                {
                    // With decoding on, "%E2%88%9D" or "+" in a value become the real characters,
                    // so '+' turns into a space.
                    value = System.Web.HttpUtility.UrlDecode(value);
                }
                if (key.Length == 0)
                {
                    continue;
                }
                // Hashtable.Add throws on a key that is already present, so a key repeated in the
                // string fails the whole conversion instead of overwriting the earlier value.
                condition_tabel.Add(key, value);
            }
            return condition_tabel;
        }
        #endregion
    }
}
