/*
 * Sends one sales contract to a remote e-contract gateway through ApiClient and writes the outcome
 * back to the contract row. The constructor reads keys, endpoint, app id and company id from
 * system parameters and builds the single client that every post reuses. PostContract loads the
 * contract with its customer, house and broker data, maps it to an EContractModel and passes it to
 * PostEcontract. PostEcontract fills the company id, optionally validates, clears and refills the
 * client's fields, sends them and deserializes the JSON envelope. PostContract then logs the
 * exchange and sets the contract's send state to 1 or 2 from the returned codes.
 */
using System;
using System.Web;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;

using com.icbc.api;
using com.icbc.api.request;
using com.icbc.api.response;
using WyglClass.Tenement;
namespace ObteLix.Sales
{
    /// <summary>
    /// Holds configuration and one ApiClient per instance, so ReadConfig runs once per construction
    /// and not per post.
    /// </summary>
    public class ICBCInterface
    {
        #region 参数设置
        /// <summary>
        /// Private key text handed to the ApiClient constructor; it comes from parameter slot "1".
        /// </summary>
        private string priKey;
        public string PriKey { get { return priKey; } private set { priKey = value; } }
        /// <summary>
        /// Used twice by CreateClient: as the second constructor argument and as PubKeyDir.
        /// </summary>
        private string pubKeyPath;
        public string PubKeyPath { get { return pubKeyPath; } private set { pubKeyPath = value; } }
        /// <summary>
        /// True only when parameter slot "3" is exactly "1"; any other value, including empty,
        /// turns it off. It is passed to executeRQ on every post.
        /// </summary>
        private bool checkSign;
        public bool CheckSign { get { return checkSign; } private set { checkSign = value; } }
        /// <summary>
        /// Copied into every model by FillEContract, replacing whatever the caller set in compid.
        /// </summary>
        private string compID;
        public string CompID { get { return compID; } private set { compID = value; } }
        private string instCode;
        public string InstCode { get { return instCode; } private set { instCode = value; } }
        private string econtractApiName;
        public string EcontractApiName { get { return econtractApiName; } private set { econtractApiName = value; } }
        /// <summary>
        /// ApiUrl and ApiAppid have public setters and are read on each executeRQ call, so changing
        /// them after construction affects the next post without rebuilding the client.
        /// </summary>
        private string apiUrl;
        public string ApiUrl { get { return apiUrl; } set { apiUrl = value; } }
        private string apiAppid;
        public string ApiAppid { get { return apiAppid; } set { apiAppid = value; } }
        #endregion

        #region 属性
        /// <summary>
        /// Shared by all posts from this instance; its field set is cleared and refilled on each
        /// PostEcontract call.
        /// </summary>
        private ApiClient client;
        private ApiClient Client
        {
            get { return client; }
            set { client = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ICBCInterface()
        { 
            // Must run before CreateClient, because the client is built from PriKey and
            // PubKeyPath.
            this.ReadConfig();

            this.Client = this.CreateClient();
        }
        #endregion

        #region 合签接口
        /// <summary>
        /// Failures from validation, the request or JSON parsing are not thrown out of the send
        /// step; they come back as a result with ICBC_API_RETCODE "1", ICBC_API_RETMSG "error" and
        /// the reason in ObtelixError. ServerResult holds the raw response text, or "" when no
        /// response was received.
        /// </summary>
        public EContractResultModel PostEcontract(EContractModel model, bool CheckInput, out string ServerResult)
        {
            EContractResultModel result = new EContractResultModel();
            ServerResult = "";
            // FillEContract sets model.compid even when CheckInput is false, and it returns ""
            // when the model passes.
            string ModelError = FillEContract(model, CheckInput);
            if (!string.IsNullOrEmpty(ModelError))
            {
                result = new EContractResultModel()
                {
                    ICBC_API_RETCODE = "1",
                    ICBC_API_RETMSG = "error",
                    ICBC_API_TIMESTAMP = DateTime.Now.ToString(),
                    ObtelixError = ModelError
                };
                return result;
            }

            // Removes the fields of the previous post on this shared client before this contract's
            // fields are added.
            Client.ClearField();
            Client.AddField("compid", model.compid);
            Client.AddField("instcode", model.instcode);
            Client.AddField("cno", model.cno);
            Client.AddField("proid", model.proid);
            Client.AddField("proname", model.proname);
            // Numeric model values are sent as their ToString text, e.g. a decimal 1500000.00
            // becomes "1500000.00".
            Client.AddField("camount", model.camount.ToString());
            Client.AddField("cfirstamt", model.cfirstamt.ToString());
            Client.AddField("busiloan", model.busiloan.ToString());
            Client.AddField("reserfund", model.reserfund.ToString());
            Client.AddField("signdate", model.signdate);
            Client.AddField("buyername", model.buyername);
            Client.AddField("buyeridtype", model.buyeridtype.ToString());
            Client.AddField("buyeridno", model.buyeridno);
            Client.AddField("buyermobile", model.buyermobile);
            Client.AddField("buyersex", model.buyersex);
            Client.AddField("address", model.address);
            Client.AddField("housetype", model.housetype.ToString());
            Client.AddField("housearea", model.housearea);
            Client.AddField("combfalg", model.combfalg.ToString());
            Client.AddField("cnostatus", model.cnostatus.ToString());
            Client.AddField("buyerborn", model.buyerborn);
            Client.AddField("buyerage", model.buyerage);
            Client.AddField("potential", model.potential);
            Client.AddField("broker", model.broker);
            Client.AddField("brokerm", model.brokerm);

            try
            {
                // Sends the field set to ApiUrl under the configured API name and app id; the raw
                // response text is kept for the caller before parsing.
                string serverResult = Client.executeRQ(this.ApiUrl, this.EcontractApiName, this.ApiAppid, this.CheckSign);
                ServerResult = serverResult;
                // The response is a JSON envelope; only apigw_rspdata is kept, and apigw_certid
                // and apigw_sign are not read here.
                result = JsonConvert.DeserializeObject<Result<EContractResultModel>>(serverResult).apigw_rspdata;
                // A missing apigw_rspdata deserializes to null; throwing here routes it into the
                // catch so the caller always gets a result object.
                if (result == null)
                {
                    throw new InvalidOperationException("返回报文缺少apigw_rspdata");
                }
            }
            catch (Exception e)
            {
                // Also reached when executeRQ throws, in which case ServerResult stays "".
                result = new EContractResultModel()
                {
                    ICBC_API_RETCODE = "1",
                    ICBC_API_RETMSG = "error",
                    ICBC_API_TIMESTAMP = DateTime.Now.ToString(),
                    ObtelixError = e.Message
                };
            }
            return result;
        }
        /// <summary>
        /// 向工行的合叁系统传入合同
        /// </summary>
        /// <param name="ContractID">合同ID</param>
        public void PostContract(string ContractID)
        {
            // Builds one row per contract: signdate uses style 112 (yyyymmdd); buyersex is 0 when
            // Gender is 1, otherwise 1; a null Birthday becomes '' and converts to year 1900, so
            // buyerborn is ''; housetype is 0, 1 or 2 by the listed house-kind names. The inner
            // joins mean a contract without a matching room, customer or individual row returns
            // nothing.
            string strSql = @"select a.ID,a.ContractNumber as cno,a.PrecinctID as proid,ISNULL(h1.housename,'') as proname,a.MortgageBankThirdValue as instcode
                ,a.ActualChargeSum as camount,a.FirstChargeSum as cfirstamt,a.MortgageChargeSum as busiloan
                ,a.MortgageUnitChargeSum as reserfund,CONVERT(varchar(8),a.ContractDate,112) as signdate
                ,ISNULL(c1.CustomerName,'') as buyername,isnull(p1.ParamValueName,'') as buyeridtype
                ,c2.IDNumber as buyeridno,c2.MobilePhone,case when c2.Gender = 1 then 0 else 1 end  as buyersex
                ,case when YEAR(isnull(c2.Birthday,'')) = 1900 then '' else convert(varchar(8),c2.Birthday,112) end as buyerborn
                ,h2.HouseName as address
                ,case when ISNULL(p2.ParamValueName,'') in ('多层公寓','小高层公寓','高层公寓') then 0 
	                when ISNULL(p2.ParamValueName,'') in ('排屋','别墅','别墅（40年产权）','独栋别墅','平层官邸') then 1 
	                else 2 end as housetype 
                ,CONVERT(decimal(18,2),r.FloorSpace) as housearea,u1.username as broker,isnull(u1.MobilePhone,'') as brokerm
                ,a.BStatus as cnostatus
                from Sales_Contract a with(nolock)
                inner join CRM_HouseInfo h1 with(nolock) on h1.ID = a.PrecinctID
                inner join CRM_HouseInfo h2 with(nolock) on h2.ID = a.HouseID
                inner join CRM_RoomInfo r with(nolock) on r.HouseID = a.HouseID
                inner join Wygl_Tenement_CustomerInfo c1 with(nolock) on c1.ID = a.CustomerID 
                inner join Wygl_Tenement_IndividualInfo c2 with(nolock) on c2.CustomerID = a.CustomerID 
                left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='1003' and p1.ParamValue = c2.IDType 
                left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1019' and p2.ParamValue = r.HouseType 
                left join system_users u1 with(nolock) on u1.UserID = a.ContractUserID
                where a.ID = @ContractID";

            DataTable dataTable = new DataTable();
            try
            {
                ParameterList parameterList = new ParameterList();
                // The id is parsed to Int64 and passed as a typed parameter.
                parameterList.addParameter("@ContractID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ContractID));
                COSystemLib.DataSource.Query(strSql, parameterList, dataTable);
                // With no row the method returns without logging or updating the send state.
                if (dataTable!=null && dataTable.Rows.Count>0)
                {
                    // The table is replaced by what DecryptPhoneForSales returns before any column
                    // is read, so MobilePhone and the other values come from that returned table.
                    dataTable = new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dataTable);
                    
                    // compid stays blank here because FillEContract overwrites it. combfalg is
                    // fixed at 0, and buyerage and potential are sent as empty strings.
                    EContractModel eContract = new EContractModel()
                    {
                        compid = "",//从系统参数读取
                        cno = PublicFuction.CNullToStr(dataTable.Rows[0]["cno"]),
                        proid = PublicFuction.CNullToStr(dataTable.Rows[0]["proid"]),
                        proname = PublicFuction.CNullToStr(dataTable.Rows[0]["proname"]),
                        instcode = PublicFuction.CNullToStr(dataTable.Rows[0]["instcode"]),//从合同的抵押银行配置值取
                        camount = PublicFuction.CNullToDec(dataTable.Rows[0]["camount"]),
                        cfirstamt = PublicFuction.CNullToDec(dataTable.Rows[0]["cfirstamt"]),
                        busiloan = PublicFuction.CNullToDec(dataTable.Rows[0]["busiloan"]),
                        reserfund = PublicFuction.CNullToDec(dataTable.Rows[0]["reserfund"]),
                        signdate = PublicFuction.CNullToStr(dataTable.Rows[0]["signdate"]),
                        buyername = PublicFuction.CNullToStr(dataTable.Rows[0]["buyername"]),
                        buyeridtype = GetIDType(PublicFuction.CNullToStr(dataTable.Rows[0]["buyeridtype"])),
                        buyeridno = PublicFuction.CNullToStr(dataTable.Rows[0]["buyeridno"]),
                        buyermobile = PublicFuction.CNullToStr(dataTable.Rows[0]["MobilePhone"]),
                        buyersex = PublicFuction.CNullToStr(dataTable.Rows[0]["buyersex"]),
                        buyerborn = PublicFuction.CNullToStr(dataTable.Rows[0]["buyerborn"]),
                        address = PublicFuction.CNullToStr(dataTable.Rows[0]["address"]),
                        housetype = PublicFuction.CNullToInt(dataTable.Rows[0]["housetype"]),
                        housearea = PublicFuction.CNullToStr(dataTable.Rows[0]["housearea"]),
                        combfalg = 0,
                        broker = PublicFuction.CNullToStr(dataTable.Rows[0]["broker"]),
                        brokerm = PublicFuction.CNullToStr(dataTable.Rows[0]["brokerm"]),
                        cnostatus = PublicFuction.CNullToInt(dataTable.Rows[0]["cnostatus"]),
                        buyerage = "",
                        potential = ""
                    };
                    string strServerResult = "";
                    // CheckInput is false, so no field is validated locally before sending.
                    EContractResultModel Result = PostEcontract(eContract, false, out strServerResult);

                    // Logs the serialized request, the raw response, the three code/message pairs
                    // and ObtelixError. Null members concatenate as empty text.
                    AddOperationLog("[工行接口]请求报文：" + JsonConvert.SerializeObject(eContract) + "，返回结果：" + strServerResult + "。" + Result.invokerCode + "-" + Result.invokerMsg + "；" + Result.hostRspCode + "-" + Result.hostRspMsg + "；" + (Result.response == null ? "" : Result.response.result) + "-" + (Result.response == null ? "" : Result.response.message) + "，ObtelixError" + (Result.ObtelixError == null ? "" : Result.ObtelixError));

                    // Success needs all three: invokerCode "success", hostRspCode "00000" or
                    // "00004" (both compared lower-cased), and response.result "0" or "1".
                    // Example: success/00004/"1" gives state 1; success/00000/"2" gives state 2.
                    // An error result from PostEcontract carries only the ICBC_API_* fields, so a
                    // null invokerCode throws at ToLower and ends in the catch with state 2.
                    if ((Result.invokerCode.ToLower() == "success") && ((Result.hostRspCode.ToLower() == "00000") || (Result.hostRspCode.ToLower() == "00004")) && (((Result.response == null ? "" : Result.response.result) == "0") || ((Result.response == null ? "" : Result.response.result) == "1")))
                    {
                        // The same code/message summary is stored for both outcomes; only the
                        // state value 1 or 2 differs.
                        UpdatetContractGhSendResult(PublicFuction.CNullToInt64(ContractID), 1, Result.invokerCode + "-" + Result.invokerMsg + "；" + Result.hostRspCode + "-" + Result.hostRspMsg + "；" + (Result.response == null ? "" : Result.response.result) + "-" + (Result.response == null ? "" : Result.response.message));
                    }
                    else
                    {
                        UpdatetContractGhSendResult(PublicFuction.CNullToInt64(ContractID), 2, Result.invokerCode + "-" + Result.invokerMsg + "；" + Result.hostRspCode + "-" + Result.hostRspMsg + "；" + (Result.response == null ? "" : Result.response.result) + "-" + (Result.response == null ? "" : Result.response.message));
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception from the query, mapping, logging or decision above is logged and
                // recorded as state 2 with the exception message.
                AddOperationLog("[工行接口]推送合同失败：" + e.Message);
                UpdatetContractGhSendResult(PublicFuction.CNullToInt64(ContractID), 2, e.Message);
            }
        }
        /// <summary>
        /// 网页系统日志
        /// </summary>
        /// <param name="Summary">说明</param>
        private void AddOperationLog(string Summary)
        {
            // Stays 0 when there is no HttpContext, no session or no UserID, because the lookup's
            // exception is swallowed.
            long UserID = 0;
            try
            {
                UserID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            }
            catch
            {
            }
            // The summary is embedded in a SQL string literal, so single quotes are doubled.
            string Summary2 = Summary.Replace("'", "''");
            DataTable dataTable = new DataTable();
            string strSql3 = @"Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) 
values(" + UserID.ToString() + ",'" + Summary2 + "',getdate(),'',0) \r\n";
            try
            {
                // Log write failures are swallowed and do not affect the send state.
                DataSource.Execute(strSql3, null);
            }
            catch
            { 
            }
        }
        /// <summary>
        /// 设置推送结果
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <param name="PushState">推送状态</param>
        /// <param name="PushRemark">推送结果</param>
        private void UpdatetContractGhSendResult(long ID, int PushState, string PushRemark)
        {
            // Single quotes are removed rather than doubled, so the stored message loses its
            // apostrophes.
            PushRemark = PushRemark.Replace("'", "");
            DataTable dataTable = new DataTable();
            string strSql = 
@"update Sales_Contract 
set IsGhSendResult = " + PushState.ToString() + @",IsGhSendResultMsg = '" + PushRemark + @"' 
where ID = " + ID.ToString() + " \r\n";
            try
            {
                // Update failures are swallowed; the caller gets no signal.
                DataSource.Execute(strSql, null);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Maps the ID-type display name read from parameter type '1003' to an IDType value. Any
        /// unlisted name, including "", maps to IDType.其他; e.g. "护照" gives IDType.护照.
        /// </summary>
        private int GetIDType(string IDTypeName)
        {
            int id = 0;
            switch (IDTypeName)
            {
                case "居民身份证":
                    id = (int)IDType.身份证;
                    break;
                case "护照":
                    id = (int)IDType.护照;
                    break;
                case "军官证":
                    id = (int)IDType.军官证;
                    break;
                case "士兵证":
                    id = (int)IDType.士兵证;
                    break;
                case "港澳台同胞来往通行证":
                    id = (int)IDType.港澳台居民通行往来证;
                    break;
                case "临时身份证":
                    id = (int)IDType.临时身份证;
                    break;
                case "户口簿":
                    id = (int)IDType.户口簿;
                    break;
                case "警官证":
                    id = (int)IDType.警官证;
                    break;
                case "外国人永久居留证":
                    id = (int)IDType.外国人居留证;
                    break;
                default:
                    id = (int)IDType.其他;
                    break;
            }
            return id;
        }
        /// <summary>
        /// 创建接口客户端
        /// </summary>
        /// <returns>接口客户端</returns>
        private ApiClient CreateClient()
        {
            return new ApiClient(this.PriKey, this.PubKeyPath)
            {
                PubKeyDir = this.PubKeyPath
            };
        }
        /// <summary>
        /// 填充合叁信息
        /// </summary>
        /// <param name="model">合叁信息</param>
        /// <returns>错误信息，为空表示通过</returns>
        private string FillEContract(EContractModel model,bool CheckInput)
        {
            // Always overwritten from configuration before any check, so a caller cannot supply
            // its own compid.
            model.compid = this.CompID;

            //检查传入的合同基本信息
            if (CheckInput)
            {
                // Checks run in order and return the first failing message, so only one problem is
                // reported per call.
                if (string.IsNullOrEmpty( model.compid)) {
		        
			        return "公司编号不能为空，可以在系统参数进行配置";
		        
		        }
		        if (string.IsNullOrEmpty( model.instcode)) { 
		        
			        return "受理机构编号不能为空，可以在系统参数进行配置";
		        
		        }
		        if (string.IsNullOrEmpty( model.cno)) {
		        
			        return "合约编号不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.proid)) {
		        
			        return "项目编号不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.proname)) {
		        
			        return "项目名称不能为空";
		        
		        }
		        // camount and cfirstamt must be at least 1, and busiloan at least 0; reserfund is
		        // not checked.
		        if ( model.camount < 1) {
		        
			        return "合同交易总金额不能小于1";
		        
		        }
		        if ( model.cfirstamt < 1) {
		        
			        return "合同首付金额不能小于1";
		        
		        }
		        if ( model.busiloan<0) {
		        
			        return "商贷金额不能小于0";
		        
		        }
		        if (string.IsNullOrEmpty( model.signdate) )  {
		        
			        return "合同签署日期不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.buyername)) {
		        
			        return "借款人姓名不能为空";
		        
		        }
		        // Enum.GetName returns null when the integer is not a defined member, e.g. a
		        // housetype value absent from HouseType.
		        if ( Enum.GetName(typeof(IDType),model.buyeridtype) == null) {
		        
			        return "借款人证件类型无效";
		        
		        }
		        if (string.IsNullOrEmpty( model.buyeridno)) {
		        
			        return "借款人证件号码不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.buyermobile)) {
		        
			        return "借款人移动电话不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.buyersex)) {
		        
			        return "借款人性别不能为空";
		        
		        }
		        if (string.IsNullOrEmpty( model.address)) {
		        
			        return "房屋地址不能为空";
		        
		        }
		        if (Enum.GetName(typeof(HouseType),model.housetype) == null) {
		        
			        return "购买房屋性质无效";
		        
		        }
		        if (string.IsNullOrEmpty( model.housearea)) {
		        
			        return "建筑面积不能为空";
		        
		        }
		        if (Enum.GetName(typeof(CombFalg),model.combfalg) == null) {
		        
			        return "贷款类型无效";
		        
		        }
		        if (Enum.GetName(typeof(CnoStatus),model.cnostatus) == null) {
		        
			        return "合同状态无效";
		        
		        }
            }

            // "" means the model passed, and it is also returned when CheckInput is false.
            return "";

        }
        /// <summary>
        /// 从系统参数中读取配置信息
        /// </summary>
        private void ReadConfig()
        {
            // All settings come from one parameter type, keyed by slot number.
            COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
            
            this.PriKey = systemParamValue.getParamValue("250600","1");
            this.PubKeyPath = systemParamValue.getParamValue("250600", "2");
            this.CheckSign = (systemParamValue.getParamValue("250600", "3") == "1");
            this.CompID = systemParamValue.getParamValue("250600", "4");
            this.ApiUrl = systemParamValue.getParamValue("250600", "6");
            this.ApiAppid = systemParamValue.getParamValue("250600", "7");
            this.EcontractApiName = systemParamValue.getParamValue("250600", "8");
        }
        #endregion
    }

    /// <summary>
    /// 返回报文体
    /// </summary>
    /// <typeparam name="T">信息体</typeparam>
    public class Result<T> where T : BaseResultModel, new()
    {
        /// <summary>
        /// Backing fields for the response envelope; Json.NET matches the JSON keys to the
        /// apigw_certid, apigw_sign and apigw_rspdata property names. The constraint requires T to
        /// derive from BaseResultModel and have a parameterless constructor.
        /// </summary>
        private string _apigw_certid;
        private string _apigw_sign;
        private T _apigw_rspdata;

        /// <summary>
        /// 证书序列号
        /// </summary>
        public string apigw_certid
        {
            get { return _apigw_certid; }
            set { _apigw_certid = value; }
        }

        /// <summary>
        /// 签名
        /// </summary>
        public string apigw_sign
        {
            get { return _apigw_sign; }
            set { _apigw_sign = value; }
        }

        /// <summary>
        /// 报文实体
        /// </summary>
        public T apigw_rspdata
        {
            get { return _apigw_rspdata; }
            set { _apigw_rspdata = value; }
        }
    }
}
