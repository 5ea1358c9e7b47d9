/*
 * Reads and writes contract registration records: it searches them, loads one, adds, modifies and
 * deletes them, adds and deletes registration process entries, and lists signed contracts that
 * have no active registration yet. Callers pass either a '§'-separated key=value string, which
 * StringToHashTable turns into a Hashtable of URL-decoded values, or a raw string or ID that goes
 * straight to a stored procedure. All methods except ContractRegisterGetOne and GetContractHouse
 * read HttpContext.Current.Session["UserID"], so they need a live web request with session state.
 * The write methods share one reply convention: a 'code|summary' first cell overrides the
 * ReturnCode, and an exception becomes code -999.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace ObteLix.Sales.Sales
{
    //合同登记类
    public class ContractRegister
    {
        /// <summary>
        /// The class holds no fields, and each method builds its own parameters and tables, so one
        /// instance can serve many calls.
        /// </summary>
        public ContractRegister()
		{
		}

        #region - 获取该系统使用的 Hashtable 函数 -
        // 方法说明：将"condition"参数的HTML源转换为HASHTABLE形式，由于查询字符串编码问题，对解码问题的解决方式其它方式传参时需要DECODE
        // 第一个§：分隔符,区域间分隔符，如：TENUMENT_TYPE='0'§RECORD_STATUS='1'
        // 第二个=：赋值符，如："HOUSE_ID=1"转HT["HOUSE_ID]""="1"
        // 使用方式：StringToHashTable("TENUMENT_TYPE=1§RECORD_STATUS=1", '§', '=', false);
        /// <summary>
        ///     HTML源转换为HASHTABLE形式
        /// </summary>
        /// <param name="condition_string">源条件字串</param> 
        /// <param name="p_1">字段分割符</param>
        /// <param name="p_2">赋值符</param>
        ///  <param name="need_decode">是否解码</param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Splits on p_1 first, then splits each piece on p_2. The text before the first p_2
            // becomes the key, and only the text between the first and second p_2 becomes the
            // value, so 'A=1=2' yields A -> '1'. Only values are URL-decoded, and UrlDecode also
            // turns '+' into a space. Example: 'HouseName=A%20B§IsToExcel=1' with decoding gives
            // HouseName -> 'A B' and IsToExcel -> '1'.
            char[] P_1 = { p_1 };
            char[] P_2 = { p_2 };

            string[] P_AR = { };
            Hashtable P_HT = new Hashtable();

            //分隔符，如：TENUMENT_TYPE='0'§RECORD_STATUS='1'
            P_AR = condition_string.Split(P_1);
            for (int i = 0; i < P_AR.Length; i++)
            {
                //赋值符，如："HOUSE_ID=1"转HT["HOUSE_ID]""="1"
                string key = P_AR[i].Split(P_2)[0];
                // A piece with no assignment sign, such as a trailing 'X', maps to an empty string
                // rather than being dropped.
                string value = P_AR[i].Split(P_2).Length > 1 ? P_AR[i].Split(P_2)[1] : "";
                if (need_decode) value = HttpUtility.UrlDecode(value);
                // Empty keys come from empty pieces, such as the leading piece of '§A=1' or a
                // doubled '§§', and are skipped; decoding runs first but never touches the key.
                if (key.Length == 0) { continue; }
                // Hashtable.Add throws ArgumentException on a repeated key, so 'A=1§A=2' fails the
                // whole parse instead of keeping one value.
                P_HT.Add(key, value);
            }
            // An empty condition_string yields an empty Hashtable, because Split returns a single
            // empty piece, which is then skipped.
            return P_HT;
        }
        #endregion 

        #region 合同登记查询
        /// <summary>
        /// 合同登记查询
        /// </summary>
        /// <param name="Condition">查询的条件</param>
        /// <returns></returns>
        public DataTable ContractRegisterSearch(string Condition)
        {
            Hashtable ht = new Hashtable();
            // A key absent from Condition reads back as null from the Hashtable and is handed to
            // the PublicFuction conversions as null.
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user always overwrites any UserID sent in Condition, so @UserID is the
            // logged-in user.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList Params = new ParameterList();
            Params.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            Params.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            Params.addParameter("@BeginRecordDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginRecordDate"]));   //开始日期
            Params.addParameter("@EndRecordDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndRecordDate"]));   //截止日期
            // Multi-select filters arrive joined with '∝' and are rewritten as comma lists before
            // reaching the procedure, e.g. '1∝2' becomes '1,2'; IsCanceled below is handled the
            // same way.
            Params.addParameter("@RegisterStatus", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["RegisterStatus"]).Replace("∝", ","));//登记状态
            Params.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));//是否作废
            Params.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));                     //查询的来源
            Params.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));                        //是否是为导出到Excel
            Params.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected; the caller only sees whatever rows RunProc put into
            // dt.
            ReturnCode rc = DataSource.RunProc("Sales_ContractRegister_Search", Params, dt);
            return dt;
        }
        #endregion

        #region 合同登记GetOne
        /// <summary>
        /// 合同登记GetOne
        /// </summary>
        /// <returns></returns>
        public Hashtable ContractRegisterGetOne(string ID)
        {
            string SQL = string.Empty;
            Hashtable htData = new Hashtable();
            // The CustomerUserInfo CTE joins all customers of a contract into one string. FOR XML
            // PATH('') concatenates ' '+name for each row, and STUFF(...,1,1,'') removes the first
            // character, the leading space, so customers 'Li' and 'Wang' become 'Li Wang'. Status
            // codes are mapped to display names in SQL. Every outer join is a left join, so the
            // registration row still returns when the contract, users or house are missing.
            string SQLText = @"with CustomerUserInfo as 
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
select a.*,b.ContractNumber,f.HouseName, 
dbo.Get_SubmitCheckName(a.IsSubmitCheck,6) as IsSubmitCheckName, 
case a.RegisterStatus when 0 then '未登记' when  1 then '登记中'  when  2 then '已登记'  when  3 then '已撤销'  else '' end as RegisterStatusName, 
case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   
e.UserName as OpUserName,d.UserName as RegisterUserName,   
j.CustomerUserNameList as CustomerName, 
b.HouseSignPrice,b.ActualChargeSum,g.BuildingArea,g.FloorSpace, 
h.UserName as CheckUserName, 
j.CustomerUserNameList as CustomerName
from Sales_ContractRegister a with(nolock)    
left join Sales_Contract b with(nolock) on b.ID = a.ContractID  
left join System_Users d with(nolock) on d.UserID = a.RegisterUserID  
left join System_Users e with(nolock) on e.UserID = a.OpUserId   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
left join System_Users h with(nolock) on h.UserID = a.CheckUserID   
left join CustomerUserInfo j with(nolock) on j.ContractID = a.ContractID  
 WHERE a.ID= @ID";
            try
            {
                DataTable dt = new DataTable();
                ParameterList Params = new ParameterList();
                // The string ID is converted to Int64 for the BigInt parameter, and the value is
                // bound as a parameter rather than spliced into the SQL text.
                Params.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(SQLText, Params, dt);
                

                // Only the first row is read. If the query returned no row, dt.Rows[0] throws and
                // the catch below turns the result into an empty Hashtable.
                int RowIndex = 0;
                htData["ID"] = dt.Rows[RowIndex]["ID"].ToString();
                htData["PrecinctID"] = dt.Rows[RowIndex]["PrecinctID"].ToString();
                htData["CustomerID"] = dt.Rows[RowIndex]["CustomerID"].ToString();
                htData["HouseID"] = dt.Rows[RowIndex]["HouseID"].ToString();
                htData["ContractID"] = dt.Rows[RowIndex]["ContractID"].ToString();
                htData["ContractNumber"] = dt.Rows[RowIndex]["ContractNumber"].ToString();
                // Date columns are emitted as yyyy-MM-dd, or as an empty string when CNullToStr of
                // the column gives an empty string, in which case Convert.ToDateTime is not
                // called.
                htData["RecordDate"] = (PublicFuction.CNullToStr(dt.Rows[RowIndex]["RecordDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[RowIndex]["RecordDate"]).ToString("yyyy-MM-dd"));
                htData["RegisterUserID"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["RegisterUserID"]);
                htData["RegisterStatus"] = dt.Rows[RowIndex]["RegisterStatus"].ToString();
                htData["CheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["CheckOpinion"]);
                htData["CheckDate"] = (PublicFuction.CNullToStr(dt.Rows[RowIndex]["CheckDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[RowIndex]["CheckDate"]).ToString("yyyy-MM-dd"));
                htData["CheckUserID"] = dt.Rows[RowIndex]["CheckUserID"].ToString();
                htData["IsCanceled"] = dt.Rows[RowIndex]["IsCanceled"].ToString();
                htData["OpDate"] =  (PublicFuction.CNullToStr(dt.Rows[RowIndex]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[RowIndex]["OpDate"]).ToString("yyyy-MM-dd"));
                htData["OpUserId"] = dt.Rows[RowIndex]["OpUserId"].ToString();
                htData["Remark"] = dt.Rows[RowIndex]["Remark"].ToString();
                htData["IsSubmitCheckName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["IsSubmitCheckName"]);
                htData["RegisterStatusName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["RegisterStatusName"]);
                htData["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["IsCanceledName"]);
                htData["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["OpUserName"]);
                htData["RegisterUserName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["RegisterUserName"]);
                htData["CheckUserName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["CheckUserName"]);
                htData["HouseName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["HouseName"]);
                htData["CustomerName"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["CustomerName"]);
                htData["FloorSpace"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["FloorSpace"]);
                htData["BuildingArea"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["BuildingArea"]);
                htData["RecordNumber"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["RecordNumber"]);
                htData["HouseSignPrice"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["HouseSignPrice"]);
                htData["ActualChargeSum"] = PublicFuction.CNullToStr(dt.Rows[RowIndex]["ActualChargeSum"]);
             }
            catch (Exception)
            {
                // Any failure, including a missing record, yields an empty Hashtable rather than
                // an exception, so callers must test for keys such as ID instead of catching.
                htData = new Hashtable();
            }
            return htData;
        }
        #endregion

        #region 合同登记 增加 - 无考勤流程
        /// <summary>
        /// 合同登记 增加 - 无考勤流程
        /// </summary>
        /// <param name="insert_string">传入参数</param>
        /// <returns>服务器端返回参数</returns>
        public ReturnCode ContractRegisterAdd(string insert_string)
        {
            // insert_string is handed to the procedure unparsed as @SaveStr with size -1 (max
            // length), so its format is set by Sales_ContractRegister_Add, not by
            // StringToHashTable.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            string SQLText = "Sales_ContractRegister_Add";
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@SaveStr", SqlDbType.VarChar, -1, insert_string);
                Params.addParameter("@UserID", SqlDbType.BigInt, 0,PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(SQLText, Params, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The procedure's reply is read from the first column of the first row.
                    // '0|Saved' sets Code 0 and Summary 'Saved'; Summary takes only the text up to
                    // the next '|'.
                    string RStr = dt.Rows[0][0].ToString();
                    // IndexOf > 0 needs at least one character before the '|'. A reply that starts
                    // with '|' or has no '|' leaves the ReturnCode from RunProc unchanged.
                    if (RStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(RStr.Split('|')[0]);
                        rc.Summary = RStr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                //获取替换后的错误信息
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                // -999 marks an exception caught in this layer, as opposed to a code reported by
                // the procedure; Summary holds the message after GetReplacedMessage.
                rc.Code = -999;
            }
            return rc;
        }
        #endregion
		
        #region 合同登记修改 - 无考勤流程
        /// <summary>
        /// 合同登记修改 - 无考勤流程
        /// </summary>
        /// <param name="insert_string">传入参数</param>
        /// <returns>服务器端返回参数</returns>
        public ReturnCode ContractRegisterModify(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable ht = new Hashtable();
            // Parsing and the session read run before the try, so a duplicate key or a null
            // insert_string throws to the caller instead of producing code -999.
            ht = this.StringToHashTable(insert_string, '§', '=', true);//将str转换成ht
            // The session user replaces any UserID in insert_string, so @UserID is always the
            // logged-in user.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string SQLText = "Sales_ContractRegister_Modify";
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["ID"]));
                Params.addParameter("@ContractID", SqlDbType.BigInt, 0,PublicFuction.CNullToInt(ht["ContractID"]));
                Params.addParameter("@RecordNumber", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["RecordNumber"]));
                Params.addParameter("@RecordDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["RecordDate"]));
                Params.addParameter("@RegisterUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["RegisterUserID"]));
                Params.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                Params.addParameter("@RegisterStatus", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["RegisterStatus"]));            
                Params.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                rc = DataSource.RunProc(SQLText, Params, dt);
                // Reply handling matches ContractRegisterAdd: a 'code|summary' first cell
                // overrides the ReturnCode.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string RStr = dt.Rows[0][0].ToString();
                    if (RStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(RStr.Split('|')[0]);
                        rc.Summary = RStr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                //获取替换后的错误信息
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 合同登记删除
        /// <summary>
        /// 合同登记删除
        /// </summary>
        /// <param name="ID">传入参数</param>
        /// <returns>服务器端返回参数</returns>
        public ReturnCode ContractRegisterDelete(string ID)
        {
            // Deletes by registration ID. Unlike ContractRegisterModify, all work, including
            // converting ID, is inside the try, so failures come back as code -999.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@ContractRegisterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                Params.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string SQLText = "Sales_ContractRegister_Delete";
                rc = DataSource.RunProc(SQLText, Params, dt);
                // The 'code|summary' reply is parsed as in ContractRegisterAdd.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string RStr = dt.Rows[0][0].ToString();
                    if (RStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(RStr.Split('|')[0]);
                        rc.Summary = RStr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                //获取替换后的错误信息
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 获取签约未登记合同房屋
        /// <summary>
        /// 获取签约未登记合同房屋
        /// </summary>
        public DataTable GetContractHouse(long houseID)
        {
            // Lists contracts that can still be registered: IsCanceled, BStatus, QuitStatus,
            // ChangeStatus and RenameStatus all 0, IsSubmitCheck = 2, and no
            // Sales_ContractRegister row with IsCanceled = 0 for the contract, so cancelling a
            // registration makes its contract selectable again. The house filter matches the given
            // house and everything under it. For a house with AncestorID '|1|5|' and ID 12, the
            // tested string is '|1|5|12|', which matches houseID 1, 5 or 12 but not 2, and the
            // surrounding '|' stop houseID 1 from matching 12.
            string SQL = @"with CustomerUserInfo as 
(SELECT ContractID,STUFF((  
           SELECT ' ' + subTitle.CustomerName FROM  
				(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1 with(nolock)  
					inner join Wygl_Tenement_CustomerInfo b1 with(nolock) on b1.ID = a1.CustomerID 
				) as subTitle   
			WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') 
		),1, 1, '') AS CustomerUserNameList 
	FROM Sales_ContractCustomer a  with(nolock) 
	inner join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID = a.CustomerID  
	GROUP BY a.ContractID  
)  
select a.HouseID,f.HouseName,a.ID as ContractID,a.ContractNumber,a.CustomerID,c.CustomerUserNameList, 
a.HouseSignPrice,a.ActualChargeSum,g.BuildingArea,g.FloorSpace 
from Sales_Contract a with(nolock)  
left join CustomerUserInfo c with(nolock) on c.ContractID = a.ID   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID 
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
where a.IsCanceled = 0 and a.BStatus = 0 and a.IsSubmitCheck = 2 and a.QuitStatus = 0 and a.ChangeStatus = 0 and a.RenameStatus = 0 
and f.AncestorID + convert(varchar(10),f.ID) + '|' like '%|" + houseID.ToString() + @"|%' 
and a.ID not in (select ContractID from Sales_ContractRegister where IsCanceled = 0) 
order by f.OrderStr 
";
            DataTable dtTemp = new DataTable();
            try
            {
                // No parameter list is passed because houseID is already concatenated into the
                // text; as a long it contributes only digits and an optional minus sign.
                DataSource.Query(SQL, null, dtTemp);
            }
            catch (Exception)
            {
                // On failure the result is null, not an empty table, unlike
                // ContractRegisterGetOne, which returns an empty Hashtable, so callers must check
                // for null.
                dtTemp = null;
            }
            return dtTemp;
        }
        #endregion

        #region - 合同登记流程增加 -
        /// <summary>
        /// 合同登记流程增加
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode ContractRegisterProcessAdd(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable ht = new Hashtable();
            // Parsed before the try as in ContractRegisterModify, so parse errors reach the
            // caller. RegisterIDList is passed through as one string, and the procedure does any
            // splitting.
            ht = this.StringToHashTable(insert_string, '§', '=', true);//将str转换成ht
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            //存储存储过程名称
            string SQLText = "Sales_ContractRegister_ProcessAdd";
            try
            {
                ParameterList Params = new ParameterList();
                Params.addParameter("@ProcessType", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["ProcessType"]));
                Params.addParameter("@RegisterIDList", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["RegisterIDList"]));
                Params.addParameter("@FinishDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["FinishDate"]));
                Params.addParameter("@ProcessUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["ProcessUserID"]));
                Params.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
                Params.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                rc = DataSource.RunProc(SQLText, Params, dt);
                // Reply parsing matches the other write methods, with -999 for exceptions caught
                // below.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string RStr = dt.Rows[0][0].ToString();
                    if (RStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(RStr.Split('|')[0]);
                        rc.Summary = RStr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                //获取替换后的错误信息
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region - 合同登记流程删除 -
        /// <summary>
        /// 合同登记流程删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ContractRegisterProcessDelete(string ID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList Params = new ParameterList();
                // Deletes one process entry by ID and passes the session user as @UserID;
                // procedure replies and exceptions are handled as in ContractRegisterDelete.
                Params.addParameter("@ProcessID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                Params.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string SQLText = "Sales_ContractRegister_ProcessDelete";
                rc = DataSource.RunProc(SQLText, Params, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string RStr = dt.Rows[0][0].ToString();
                    if (RStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(RStr.Split('|')[0]);
                        rc.Summary = RStr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                //获取替换后的错误信息
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
		
		#endregion

    }
}
