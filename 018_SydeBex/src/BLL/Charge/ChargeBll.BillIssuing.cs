/*
 * Turns numeric amounts into Chinese uppercase currency text, and issues or looks up invoice bills
 * for charge payments. The entity overload of BillInputSave settles the partition database ID and
 * the issue mode, then calls the string overload. That overload resolves payment and prepayment
 * IDs from a detail ID list, a contract number or a bill number. In mode 1 it reads customer data
 * and asks BillTax to issue an electronic bill. In mode 0 it queries existing Bill_BillUsed rows
 * together with their referenced bills. The entity overload then maps the resulting rows into
 * ResponseData records. Smaller helpers build IN-list parameters, compose bill remarks, write QR
 * images and read or write bill URL columns.
 */
using COSystemLib;
using COSystemLib.Ado;
using SydeBex.Entity.Charge;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using WyglClass.Charge;
using COSystemLib.Base;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 交款业务逻辑层
    /// </summary>
    public partial class ChargeBll
    {
        #region Function 将小写金额转换为大写金额
        /// <summary>
        /// 功能：将小写金额转换为大写金额
        /// </summary>
        /// <param name="LowerMoney">小写金额</param>
        /// <returns></returns>
        public static string MoneyToUpper(String LowerMoney)
        {
            // Builds the text right to left, one character of the normalized amount at a time,
            // then collapses zero runs with string replacements. Worked example "123.4": it is
            // padded to "123.40" and read as 零分, 肆角, 圆, 叁, 贰拾, 壹佰. That gives 壹佰贰拾叁圆肆角零分, which
            // the replacements turn into 壹佰贰拾叁圆肆角整.
            string functionReturnValue = null;
            bool IsNegative = false; // 是否是负数
            // The sign is checked on the trimmed text before parsing, so only a leading '-'
            // counts; the digits are converted as a positive amount and "负" is added back at the
            // end.
            if (LowerMoney.Trim().Substring(0, 1) == "-")
            {
                // 是负数则先转为正数
                LowerMoney = LowerMoney.Trim().Remove(0, 1);
                IsNegative = true;
            }
            string strLower = null;
            string strUpart = null;
            string strUpper = null;
            int iTemp = 0;
            // 保留两位小数 123.489→123.49　　123.4→123.4
            LowerMoney = Math.Round(double.Parse(LowerMoney), 2).ToString();
            // Forces exactly two decimals so each position from the right is fixed: 1 is 分, 2 is
            // 角, 3 is the point (圆) and 4 is the units digit. A one-decimal result such as "123.4"
            // gets a trailing "0", and an integer such as "1000" becomes "1000.00".
            if (LowerMoney.IndexOf(".") > 0)
            {
                if (LowerMoney.IndexOf(".") == LowerMoney.Length - 2)
                {
                    LowerMoney = LowerMoney + "0";
                }
            }
            else
            {
                LowerMoney = LowerMoney + ".00";
            }
            strLower = LowerMoney;
            iTemp = 1;
            strUpper = "";
            // iTemp counts positions from the right end, starting at 1, and the loop runs until
            // every character, including the leading digit, has been read.
            while (!(iTemp > strLower.Length))
            {
                // Maps the single character at the current position to its uppercase digit, or to
                // 圆 for the decimal point.
                switch (strLower.Substring(strLower.Length - iTemp, 1))
                {
                    case ".":
                        strUpart = "圆";
                        break;
                    case "0":
                        strUpart = "零";
                        break;
                    case "1":
                        strUpart = "壹";
                        break;
                    case "2":
                        strUpart = "贰";
                        break;
                    case "3":
                        strUpart = "叁";
                        break;
                    case "4":
                        strUpart = "肆";
                        break;
                    case "5":
                        strUpart = "伍";
                        break;
                    case "6":
                        strUpart = "陆";
                        break;
                    case "7":
                        strUpart = "柒";
                        break;
                    case "8":
                        strUpart = "捌";
                        break;
                    case "9":
                        strUpart = "玖";
                        break;
                }

                // Appends the unit for the position. Position 3 (the point) and 4 (units) add
                // nothing, and positions past 16 fall to the default and also add nothing.
                // Position 8 is 万 and 12 is 亿, and each repeats the 拾/佰/仟 cycle above it.
                switch (iTemp)
                {
                    case 1:
                        strUpart = strUpart + "分";
                        break;
                    case 2:
                        strUpart = strUpart + "角";
                        break;
                    case 3:
                        strUpart = strUpart ?? "";
                        break;
                    case 4:
                        strUpart = strUpart ?? "";
                        break;
                    case 5:
                        strUpart = strUpart + "拾";
                        break;
                    case 6:
                        strUpart = strUpart + "佰";
                        break;
                    case 7:
                        strUpart = strUpart + "仟";
                        break;
                    case 8:
                        strUpart = strUpart + "万";
                        break;
                    case 9:
                        strUpart = strUpart + "拾";
                        break;
                    case 10:
                        strUpart = strUpart + "佰";
                        break;
                    case 11:
                        strUpart = strUpart + "仟";
                        break;
                    case 12:
                        strUpart = strUpart + "亿";
                        break;
                    case 13:
                        strUpart = strUpart + "拾";
                        break;
                    case 14:
                        strUpart = strUpart + "佰";
                        break;
                    case 15:
                        strUpart = strUpart + "仟";
                        break;
                    case 16:
                        strUpart = strUpart + "万";
                        break;
                    default:
                        strUpart = strUpart ?? "";
                        break;
                }

                // Prepending keeps the output in reading order even though the input is scanned
                // from the end.
                strUpper = strUpart + strUpper;
                iTemp = iTemp + 1;
            }

            // The order of these replacements matters. Zeros lose their units first, zero runs
            // collapse, an all-zero fraction becomes 整, and then zeros next to 亿/万/圆 are removed.
            // For "1000.00": 壹仟零佰零拾零圆零角零分 becomes 壹仟零零零圆零角零分, then 壹仟零圆零角零分, then 壹仟零圆整, and
            // finally 壹仟圆整.
            strUpper = strUpper.Replace("零拾", "零");
            strUpper = strUpper.Replace("零佰", "零");
            strUpper = strUpper.Replace("零仟", "零");
            strUpper = strUpper.Replace("零零零", "零");
            strUpper = strUpper.Replace("零零", "零");
            strUpper = strUpper.Replace("零角零分", "整");
            strUpper = strUpper.Replace("零分", "整");
            strUpper = strUpper.Replace("零角", "零");
            strUpper = strUpper.Replace("零亿零万零圆", "亿圆");
            strUpper = strUpper.Replace("亿零万零圆", "亿圆");
            strUpper = strUpper.Replace("零亿零万", "亿");
            strUpper = strUpper.Replace("零万零圆", "万圆");
            strUpper = strUpper.Replace("零亿", "亿");
            strUpper = strUpper.Replace("零万", "万");
            strUpper = strUpper.Replace("零圆", "圆");
            strUpper = strUpper.Replace("零零", "零");

            // 对壹圆以下的金额的处理
            if (strUpper.Substring(0, 1) == "圆")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            if (strUpper.Substring(0, 1) == "零")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            if (strUpper.Substring(0, 1) == "角")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            if (strUpper.Substring(0, 1) == "分")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            // A zero amount collapses all the way to "整". For "0": 零圆零角零分 becomes 零圆整, then 圆整,
            // then 整 after stripping, so the fixed text 零圆整 is returned.
            if (strUpper.Substring(0, 1) == "整")
            {
                strUpper = "零圆整";
            }
            functionReturnValue = strUpper;

            // The negative flag set at the start only adds the "负" prefix; the digits were
            // converted from the absolute value.
            if (IsNegative == true)
            {
                return "负" + functionReturnValue;
            }
            else
            {
                return functionReturnValue;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Writes the same URL into both the PDF and JPG columns and stores the uppercase amount
        /// text in CnBillFund. The row is matched by bill number plus bill code, and the query
        /// result table is discarded.
        /// </summary>
        private void SetNreportUrl(string BillNum, string BillCode, string reportUrl, string TotalBillCharge)
        {
            // All four values are passed as parameters; a null input becomes an empty string
            // through CNullToStr before binding.
            string Sql = "update Bill_BillUsed set BillPDFUrl=@ReportUrl,BillJPGUrl=@ReportUrl,CnBillFund=@TotalBillCharge where BillNum=@BillNum and BillCode=@BillCode ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ReportUrl", SqlDbType.NVarChar, 1000, PublicFuction.CNullToStr(reportUrl));
            parameters.addParameter("@TotalBillCharge", SqlDbType.NVarChar, 1000, PublicFuction.CNullToStr(TotalBillCharge));
            parameters.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            parameters.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            DataTable dt = new DataTable();
            DataSource.Query(Sql, parameters, dt);
        }
        /// <summary>
        /// Finds the house's PrecinctID, matches it to a Wygl_Res_Precinct row, and returns the
        /// ParamValue joined through that row's SjType. It returns "" when no row matches or the
        /// left join finds no value.
        /// </summary>
        private string GetNreportUrl(Int64 HouseID)
        {
            string Sql = "";
            Sql = "select top 1 sp.ParamValue from  Wygl_Res_Precinct a  left join System_ParamValue sp with(nolock) on a.SjType=sp.ParamValueID and ParamTypeID='30352006559' where  a.HouseID in (SELECT TOP 1 PrecinctID FROM dbo.CRM_HouseInfo where ID=" + HouseID + " )";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
            }
            return "";
        }

        /// <summary>
        /// Returns every column of the Bill_BillUsed rows that match the number and code. The table
        /// is empty, not null, when nothing matches.
        /// </summary>
        private DataTable GetBillUsed(string BillNum, string BillCode)
        {
            string Sql = "select * from  Bill_BillUsed where BillNum=@BillNum and BillCode=@BillCode ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            parameters.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            DataTable dt = new DataTable();
            DataSource.Query(Sql, parameters, dt);
            return dt;
        }

        #endregion

        #region 开具发单
        #region 开具发单
        /// <summary>
        /// 开具发单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData BillInputSave(BillInputSaveEntity queryEntity)
        {

            // Message is filled by the string overload and only replaces the success text when no
            // rows come back.
            string Message = "";
            ResponseData result = new ResponseData();
            DataTable dt = new DataTable();
            result.Record = new List<object>();
            // The response starts as success ("0000"); only the catch block below changes the
            // code, to "4000".
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            try
            {
                ChargeDao dao = new ChargeDao();
                //特殊公司对特殊房间需要特殊处理，按房间取分区数据库编号
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 172 && PublicFuction.CNullToInt(queryEntity.DBID) == 0)
                {
                    // For this company, when the request carries no DBID and has a positive house
                    // ID, the DBID is taken from the first sub-house row. The routing by
                    // MainDataCode below can still override it.
                    if (queryEntity.HouseID > 0)
                    {
                        DataTable dtSubHouse = dao.GetSubHouseID(PublicFuction.CNullToStr(queryEntity.HouseID));
                        if (dtSubHouse.Rows.Count > 0)
                        {
                            queryEntity.DBID = PublicFuction.CNullToInt(dtSubHouse.Rows[0]["DBID"]).ToString();
                        }
                    }
                }

                //按对账码路由分区数据库，路由到分区时以路由结果为准
                long SubDbId = dao.SubDBIDRouteByMainDataCode(queryEntity.MainDataCode);
                // A routed ID of 0 or 1 keeps the DBID chosen so far; only values above 1 replace
                // it, because the overload treats DBID > 1 as a partition database.
                if (SubDbId > 1)
                {
                    queryEntity.DBID = SubDbId.ToString();
                }
                // The issue mode from the request: 1 issues a bill, 0 returns existing bills with
                // their referenced (reversal) bills. It can be replaced from stored payment data
                // below.
                int p_IsInputBill = queryEntity.IsInputBill;

                //特定公司收款时选择是否开具票据
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)
                {
                    // Looks up the payment data by the same three keys and the resolved DBID, so
                    // the stored IsInputBill flag of its first row takes precedence over the
                    // request.
                    DataTable dts = GetChargeIsInputBill(PublicFuction.CNullToStr(queryEntity.BillNo), PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList), PublicFuction.CNullToStr(queryEntity.ContractNo), PublicFuction.CNullToStr(queryEntity.DBID));
                    //查询到缴款数据时以其IsInputBill为准
                    if (dts.Rows.Count > 0)
                    {
                        p_IsInputBill = PublicFuction.CNullToInt(dts.Rows[0]["IsInputBill"]);
                    }
                }

                // The resolved DBID and mode drive which connection and which branch the overload
                // uses; any exception it throws lands in the catch below.
                dt = this.BillInputSave(queryEntity.ChargeDetailIDList, queryEntity.ContractNo, queryEntity.BillNo, queryEntity.UsingDBAccess, queryEntity.DBID, p_IsInputBill, queryEntity.TiTleType,PublicFuction.CNullToStr(queryEntity.Remark), out Message);

                // Each returned row becomes one result record, so RecordCount equals the row
                // count. Columns are read by name, so the overload's result must carry these
                // column names.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        //返回对象
                        BillInputSaveResult item = new BillInputSaveResult();
                        item.BillCode = PublicFuction.CNullToStr(dt.Rows[i]["BillCode"]);
                        item.BillNum = PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);
                        //PDF url
                        item.BillPDFUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillPDFUrl"]);
                        //IMG URL
                        item.BillJPGUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillJPGUrl"]);
                        //税额
                        item.TaxAmount = PublicFuction.CNullToDec(dt.Rows[i]["TaxAmount"]);
                        //未税
                        item.NotTaxAmount = PublicFuction.CNullToDec(dt.Rows[i]["NotTaxAmount"]);
                        //发票金税系统流水号
                        item.FpJym = PublicFuction.CNullToStr(dt.Rows[i]["Fpqqlsh"]);
                        //抬头信息 
                        item.BillTitle = PublicFuction.CNullToStr(dt.Rows[i]["BillTitle"]);
                        //开具金额：支持负数：如果是负数是作废发票生成的票据
                        item.BillFund = PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]);
                        //开具类型：票据类型编码：票据领用的类型
                        item.BillType = PublicFuction.CNullToStr(dt.Rows[i]["BillType"]);
                        //开具状态：开具后的票据状态：未处理：未核销、未交账：已核销、未交账：已核销、已交账
                        item.BillStatus = PublicFuction.CNullToStr(dt.Rows[i]["BillStatus"]);
                        //开具日期
                        item.UsedDate = PublicFuction.CNullToDate(dt.Rows[i]["UsedDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                        //客商手机号
                        item.Mobile = PublicFuction.CNullToStr(dt.Rows[i]["Mobile"]);
                        //客商邮箱
                        item.Email = PublicFuction.CNullToStr(dt.Rows[i]["Email"]);


                        //红冲时取被红冲的票据相关信息
                        if (PublicFuction.CNullToInt(p_IsInputBill) == 0)
                        {
                            // The Ref* columns are selected only by the mode 0 query in the
                            // overload, so they are read only when the effective mode is 0.
                            item.RefBillCode = PublicFuction.CNullToStr(dt.Rows[i]["RefBillCode"]);
                            item.RefBillNum = PublicFuction.CNullToStr(dt.Rows[i]["RefBillNum"]);
                            item.RefBillPDFUrl = PublicFuction.CNullToStr(dt.Rows[i]["RefBillPDFUrl"]);
                            item.RefBillJPGUrl = PublicFuction.CNullToStr(dt.Rows[i]["RefBillJPGUrl"]);
                        }
                        item.IsInputBill = p_IsInputBill;//开具票据传1，红冲传0
                        item.MainDataCode = queryEntity.MainDataCode;//请求接口参数带过来的租户对账码
                        result.Record.Add(item);
                    }
                    result.RecordCount = dt.Rows.Count;
                }
                else
                {
                    // With no rows the response code stays "0000". Only the message changes, and
                    // it changes only when the overload set one. A single record holding just the
                    // mode and MainDataCode is returned, with RecordCount 1.
                    if (Message != "") result.NWErrMsg = Message;

                    BillInputSaveResult item = new BillInputSaveResult();
                    item.IsInputBill = p_IsInputBill;
                    item.MainDataCode = queryEntity.MainDataCode;//请求接口参数带过来的租户对账码
                    result.Record.Add(item);
                    result.RecordCount = 1;
                }

            }
            catch (Exception ex)
            {
                // Any failure, including the overload's thrown messages, is logged with its stack
                // trace and returned as code "4000" with the exception text.
                Common comm = new Common();
                comm.AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败："+ ex.Message;
            }
            return result;
        }
        #endregion

        #region 开具发单
        /// <summary>
        /// 开具发单
        /// </summary>
        /// <param name="ChargeDetailIDList">缴款ID列表</param>
        /// <param name="ContractNo">合同编号</param>
        /// <param name="BillNo">票据编号</param>
        /// <param name="IsUsingDBAccess">是否使用与数据库连接</param>
        /// <param name="DBID">数据库ID</param>
        /// <param name="IsInputBill">是否开票</param>
        /// <param name="TitleType">抬头类型</param>
        /// <param name="BillRemark">发票备注</param>
        /// <param name="Message">提示内容</param>
        /// <returns></returns>
        public DataTable BillInputSave(string ChargeDetailIDList, string ContractNo, string BillNo, int IsUsingDBAccess, string DBID, int IsInputBill, int TitleType,string BillRemark, out string Message)
        {
            // An empty connString means the default DataSource connection. It is filled only when
            // partition access is requested and DBID is above 1, and a missing route stops the
            // call with an exception.
            string connString = "";
            Message = "";
            if (IsUsingDBAccess > 0)
            {
                //分区数据库编号大于1时使用分区数据库连接
                if (PublicFuction.CNullToInt(DBID) > 1)
                {
                    connString = SubConnStringRouteByDBID(DBID);
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
            }
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            DataTable dt = new DataTable();
            string paymentID = "";
            string prePaymentID = "";
            string taxNumber = "";
            string customerAddressPhone = "";
            string customerBankAccount = "";
            string sKPR = "";//开票人
            string FHR = "";
            string SKR = "";
            string Mobile = "";
            // Only the first non-empty key is used, in this order: detail ID list, contract
            // number, bill number. The result is treated as a comma-separated ID list by
            // BuildInParameters, and the mode is passed along to each lookup.
            if (PublicFuction.CNullToStr(ChargeDetailIDList) != "")
            {
                paymentID = GetChargePaymentByChargeDetailID(ChargeDetailIDList, connString, IsInputBill);
            }
            else if (PublicFuction.CNullToStr(ContractNo) != "")
            {
                paymentID = GetChargePaymentByContractNo(ContractNo, connString, IsInputBill);
            }
            else if (PublicFuction.CNullToStr(BillNo) != "")
            {
                paymentID = GetChargePaymentByBillNo(BillNo, connString, IsInputBill);
            }
            //特定公司需要对同部门进行分单
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2 && paymentID != "")
            {
                // For this company, a result of 1 from IsSameCwCode stops issuing before anything
                // is written.
                if (IsSameCwCode(paymentID, connString) == 1)
                {
                    throw new Exception("选择的房间所属不同的部门，请到物业服务中心开票！");
                }
            }

            // Prepayment IDs are looked up from the bill number even when paymentID was already
            // found, so both lists can be used together below.
            if (PublicFuction.CNullToStr(BillNo) != "")
            {
                prePaymentID = GetChargePreByBillNo(BillNo, connString, IsInputBill);
            }
            // When neither lookup finds IDs, control goes to the fallback at the end of this
            // method.
            if (paymentID != "" || prePaymentID != "")
            {
                ChargeDao dao = new ChargeDao();

                //缴款开票
                if (IsInputBill == 1)
                {
                    // Clears the customer fields, so an empty customer query leaves every BillTax
                    // input empty rather than stale.
                    taxNumber = "";
                    customerAddressPhone = "";
                    customerBankAccount = "";
                    sKPR = "";//开票人
                    FHR = "";
                    SKR = "";
                    Mobile = "";
                    string BillTitle = "";
                    String sEmail = "";
                    ParameterList idParameters = new ParameterList();
                    string Sql = "";
                    // Payment IDs take priority; the prepayment detail table is read only when no
                    // payment IDs exist. The mobile number comes from the individual record when
                    // CustomerKind is 1, otherwise from the group's link phone.
                    if (paymentID != "")
                    {
                        Sql = @"SELECT DISTINCT b.BillTitle, a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone,CASE WHEN f.ID is not null THEN ISNULL(f.Email,'') else '' end as Email,p.KPRUserName,p.FHRUserName,p.SKRUserName FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
LEFT JOIN [CRM_HouseInfo] p  with (nolock) ON p.[ID] = a.[PrecinctID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID  left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID WHERE a.[ID] IN (" + BuildInParameters(paymentID, "@PaymentID", idParameters) + ")";
                    }
                    else
                    {
                        Sql = @"SELECT DISTINCT b.BillTitle, a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone,CASE WHEN f.ID is not null THEN ISNULL(f.Email,'') else '' end as Email,p.KPRUserName,p.FHRUserName,p.SKRUserName FROM [Wygl_Charge_PrePaymentDetail] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
LEFT JOIN [CRM_HouseInfo] p  with (nolock) ON p.[ID] = a.[PrecinctID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID  left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID WHERE a.[ID] IN (" + BuildInParameters(prePaymentID, "@PrePaymentID", idParameters) + ")";
                    }

                    DataTable dtCustomerName = new DataTable();
                    // Uses the same condition that set connString, so a partition query always has
                    // a decrypted connection string to open.
                    if (IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) > 1)
                    {
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        DataSource.Query(conn, Sql, idParameters, dtCustomerName);
                    }
                    else
                    {
                        DataSource.Query(Sql, idParameters, dtCustomerName);
                    }

                    // Only the first row is used, even if DISTINCT returns several customers or
                    // houses for the selected IDs.
                    if (dtCustomerName.Rows.Count > 0)
                    {
                        // TitleType 1 titles the bill with the house name, where "->" becomes "-"
                        // (for example "A->101" becomes "A-101"). Any other value uses the
                        // customer's BillTitle, or the customer name when that is empty.
                        if (TitleType == 1)
                        {
                            BillTitle = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["HouseName"]).Replace("->", "-");
                        }
                        else
                        {
                            BillTitle = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["BillTitle"]) != "" ? PublicFuction.CNullToStr(dtCustomerName.Rows[0]["BillTitle"]) : PublicFuction.CNullToStr(dtCustomerName.Rows[0]["CustomerName"]);
                        }

                        taxNumber = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["CustomerTaxCode"]);
                        customerAddressPhone = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["CustomerAddressPhone"]);
                        customerBankAccount = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["CustomerBankAccount"]);
                        Mobile = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["MobilePhone"]);
                        //特定公司以房间名称作为地址
                        if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 45)
                        {
                            customerAddressPhone = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["HouseName"]);
                        }

                        sKPR = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["SKRUserName"]);
                        FHR = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["FHRUserName"]);
                        SKR = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["KPRUserName"]);

                        sEmail = PublicFuction.CNullToStr(dtCustomerName.Rows[0]["Email"]);
                    }

                    // BillTax gets the customer tax, address, bank, remark and handler values
                    // gathered above, and the same values are passed again to DZFPBillInputSave.
                    BillTax cbBill = new BillTax(taxNumber, customerAddressPhone, customerBankAccount, BillRemark, SKR, FHR, sKPR, Mobile);

                    //开票中的数据不再重复开票
                    if (dao.GetIsBillInput(paymentID, connString) != 1)
                    {
                        // The flag is set to 1 before issuing and put back to 0 both on success
                        // and in the catch. A later call that sees 1 skips issuing, and dt stays
                        // an empty table with an empty Message.
                        try
                        {
                            dao.UpdateIsBillInput(paymentID, 1, connString);

                            //个别租户需要票据编号由客户单位传入
                            string QKRGuid = GuidTo16String();
                            SystemParamValue spv = new SystemParamValue();
                            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2 && BillNo != "")
                            {
                                QKRGuid = BillNo;
                            }
                            // The returned table is the method's result. Message is set by the
                            // call and reaches the caller through the out parameter.
                            dt = cbBill.DZFPBillInputSave(QKRGuid, BillTitle, taxNumber, customerAddressPhone, customerBankAccount, BillRemark, paymentID, prePaymentID, SKR, FHR, sKPR, Mobile, "", 1, PublicFuction.CNullToInt(DBID), sEmail,"", "",0 , out Message, "", 0, "");//开票人
                            dao.UpdateIsBillInput(paymentID, 0, connString);


                        }
                        catch (Exception ex)
                        {
                            //开票异常改变该条数据的状态
                            dao.UpdateIsBillInput(paymentID, 0, connString);
                            // A bare throw rethrows the original exception with its stack trace
                            // after the flag has been reset.
                            throw;
                        }
                    }
                }
                else
                {


                    // Mode 0 reads existing bills. The inner join to Bill_BillUsed drops payments
                    // that have no bill row. The self-join on RefPaymentID with the given
                    // SubjectCode and not cancelled finds a referencing record, and its bill fills
                    // the Ref* columns.
                    ParameterList idParameters = new ParameterList();
                    string Sql = "";
                    if (paymentID != "")
                    {
                        // BillStatus checks IsCheck before IsDayClosing, so a bill with both flags
                        // reports 已核销. BillType is the parameter's display name, and the raw code
                        // is kept as BillTypeID.
                        Sql = @"SELECT Distinct b.BillNum,b.BillCode,b.BillPDFUrl,b.BillJPGUrl,b.TaxAmount,b.NotTaxAmount,b.Fpqqlsh,
 c.BillNum as RefBillNum,c.BillCode as RefBillCode,c.BillPDFUrl as RefBillPDFUrl,c.BillJPGUrl as RefBillJPGUrl, 
b.BillFund,b.UsedDate,bt.ParamValueName as BillType,b.BillTitle, 
case when b.IsCheck=1 then '已核销' when b.IsDayClosing=1 then '已交账' else '未处理' end as BillStatus, 
CASE WHEN f.ID is not null THEN ISNULL(f.MobilePhone,'') when gg.ID is not null then ISNULL(gg.LinkPhone,'') ELSE '' END AS Mobile, 
CASE WHEN f.ID is not null THEN ISNULL(f.Email,'') else '' end as Email,b.BillType as BillTypeID 
 FROM [Wygl_Charge_ChargePayment] a with (nolock)
 left join Wygl_Charge_ChargePayment d WITH(NOLOCK) on a.ID = d.RefPaymentID and d.SubjectCode='300125' and d.IsCanceled=0
  inner join  Bill_BillUsed b  with (nolock) on a.BillNo=b.BillNum and a.BillType=b.BillType and a.BillCode=b.BillCode
 left join Bill_BillUsed c with (nolock) on d.BillNo=c.BillNum and d.BillType=c.BillType and d.BillCode=c.BillCode
 left join System_ParamValue bt with(nolock) on bt.ParamTypeID = '30350005' and bt.ParamValue = b.BillType
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =a.CustomerID 
 left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = a.CustomerID 
 WHERE a.[ID] IN (" + BuildInParameters(paymentID, "@PaymentID", idParameters) + ")";
                        // When both ID lists exist, UNION merges the payment and prepayment bills
                        // and removes duplicate rows. The different parameter prefixes keep the
                        // names in the shared idParameters list from colliding.
                        if (prePaymentID != "")
                        {
                            Sql = Sql + @"   union   SELECT Distinct b.BillNum,b.BillCode,b.BillPDFUrl,b.BillJPGUrl,b.TaxAmount,b.NotTaxAmount,b.Fpqqlsh,
c.BillNum as RefBillNum,c.BillCode as RefBillCode,c.BillPDFUrl as RefBillPDFUrl,c.BillJPGUrl as RefBillJPGUrl, 
b.BillFund,b.UsedDate,bt.ParamValueName as BillType,b.BillTitle, 
case when b.IsCheck=1 then '已核销' when b.IsDayClosing=1 then '已交账' else '未处理' end as BillStatus,
 CASE WHEN f.ID is not null THEN ISNULL(f.MobilePhone,'') when gg.ID is not null then ISNULL(gg.LinkPhone,'') ELSE '' END AS Mobile, 
CASE WHEN f.ID is not null THEN ISNULL(f.Email,'') else '' end as Email ,b.BillType as BillTypeID 
 FROM [Wygl_Charge_PrePaymentDetail] a with (nolock)
 left join Wygl_Charge_PrePaymentDetail d WITH(NOLOCK) on a.ID = d.RefPrePaymentID and d.SubjectCode='300125' and isnull(d.IsCanceled,0)=0
  inner join  Bill_BillUsed b  with (nolock) on a.BillNum=b.BillNum and a.BillType=b.BillType and a.BillCode=b.BillCode
 left join Bill_BillUsed c with (nolock) on d.BillNum=c.BillNum and d.BillType=c.BillType and d.BillCode=c.BillCode
 left join System_ParamValue bt with(nolock) on bt.ParamTypeID = '30350005' and bt.ParamValue = b.BillType
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =a.CustomerID 
 left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = a.CustomerID 
 WHERE a.[ID] IN (" + BuildInParameters(prePaymentID, "@PrePaymentID", idParameters) + ")";
                        }
                    }
                    else if (prePaymentID != "")
                    {
                        // Same query shape over the prepayment table, used when only prepayment
                        // IDs were found.
                        Sql = @"SELECT Distinct b.BillNum,b.BillCode,b.BillPDFUrl,b.BillJPGUrl,b.TaxAmount,b.NotTaxAmount,b.Fpqqlsh,
c.BillNum as RefBillNum,c.BillCode as RefBillCode,c.BillPDFUrl as RefBillPDFUrl,c.BillJPGUrl as RefBillJPGUrl, 
b.BillFund,b.UsedDate,bt.ParamValueName as BillType,b.BillTitle, 
case when b.IsCheck=1 then '已核销' when b.IsDayClosing=1 then '已交账' else '未处理' end as BillStatus,
 CASE WHEN f.ID is not null THEN ISNULL(f.MobilePhone,'') when gg.ID is not null then ISNULL(gg.LinkPhone,'') ELSE '' END AS Mobile,
CASE WHEN f.ID is not null THEN ISNULL(f.Email,'') else '' end as Email,b.BillType as BillTypeID 
 FROM [Wygl_Charge_PrePaymentDetail] a with (nolock)
 left join Wygl_Charge_PrePaymentDetail d WITH(NOLOCK) on a.ID = d.RefPrePaymentID and d.SubjectCode='300125' and isnull(d.IsCanceled,0)=0
  inner join  Bill_BillUsed b  with (nolock) on a.BillNum=b.BillNum and a.BillType=b.BillType and a.BillCode=b.BillCode
 left join Bill_BillUsed c with (nolock) on d.BillNum=c.BillNum and d.BillType=c.BillType and d.BillCode=c.BillCode
 left join System_ParamValue bt with(nolock) on bt.ParamTypeID = '30350005' and bt.ParamValue = b.BillType
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =a.CustomerID 
 left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = a.CustomerID 
 WHERE a.[ID] IN (" + BuildInParameters(prePaymentID, "@PrePaymentID", idParameters) + ")";
                    }

                    // Fills dt in place; with no matching bill rows it stays empty and the
                    // caller's empty-result path applies.
                    if (IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) > 1)
                    {
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        DataSource.Query(conn, Sql, idParameters, dt);
                    }
                    else
                    {
                        DataSource.Query(Sql, idParameters, dt);
                    }
                }
            }
            else
            {
                // Mode 1 with no IDs retries once in mode 0, so existing bills are returned
                // instead. Mode 0 with no IDs throws, so the recursion never goes deeper than one
                // level.
                if (IsInputBill == 1)
                {
                    //没有查询到开票数据时按非开票方式重新查询
                    dt = BillInputSave(ChargeDetailIDList, ContractNo, BillNo, IsUsingDBAccess, DBID, 0, TitleType, BillRemark, out Message);
                }
                else
                {
                    throw new Exception("该订单在系统中未关联明细缴款数据");
                }
            }

            return dt;
        }
        #endregion

        /// <summary>
        /// 获取发票备注
        /// </summary>
        /// <param name="RowList"></param>
        /// <returns></returns>
        public string GetBillRemark(string RowList)
        {
            // Builds a remark from the charge details behind the given payment IDs. It returns ""
            // when the ID list matches nothing.
            string remark = "";
            ParameterList parameters = new ParameterList();
            // The inner query keeps the largest Amount per price, item and house, which collapses
            // repeated payments of one detail group. The outer query sums those amounts across
            // houses for each item and price, ordered by item name.
            string Sql = " SELECT SUM(Amount) as Amount, a.Price,a.ChargeItemID, a.ChargeItemName FROM " +
                        "  ( " +
                        " SELECT MAX(a.Amount) AS Amount,a.Price,a.ChargeItemID, d.ChargeItemName,a.HouseID " +
                        " FROM [Wygl_Charge_CustomerChargeDetail] a with (nolock)  " +
                        " inner join Wygl_Charge_ChargePayment b  with (nolock) on a.ID=b.ChargeDetailID  " +
                        " LEFT JOIN dbo.Wygl_Charge_ChargeItem d with (nolock) ON a.ChargeItemID=d.id" +
                        " WHERE  b.ID IN (" + BuildInParameters(RowList, "@RowID", parameters) + ") " +
                        " GROUP BY a.Price,a.ChargeItemID, d.ChargeItemName,a.HouseID " +
                        " ) " +
                        " a  GROUP BY a.Price,a.ChargeItemID, a.ChargeItemName order by a.ChargeItemName";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, parameters, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A row whose item ID equals the previous row's omits the item name. For
                    // example, one item at two prices gives "Name,面积：A,单价：P1;面积：B,单价：P2;".
                    if (i > 0 && PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]) == PublicFuction.CNullToInt64(dt.Rows[i - 1]["ChargeItemID"]))
                    {
                        remark = remark + "面积：" + PublicFuction.CNullToStr(dt.Rows[i]["Amount"]) + ",单价：" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]) + ";";
                    }
                    else
                    {
                        remark = remark + PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + ",面积：" + PublicFuction.CNullToStr(dt.Rows[i]["Amount"]) + ",单价：" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]) + ";";
                    }
                }
                // Drops the final ';' left by the loop; the check guards Substring against an
                // empty remark.
                if (remark != "")
                {
                    remark = remark.Substring(0, remark.Length - 1);
                }
            }
            return remark;
        }
        #endregion

        private static string BuildInParameters(string idList, string prefix, ParameterList parameters)
        {
            string[] ids = PublicFuction.CNullToStr(idList).Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                string name = prefix + i;
                parameters.addParameter(name, SqlDbType.VarChar, 1000, ids[i].Trim());
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Encodes the text as a QR bitmap and saves it in the site's Images folder. It returns
        /// only the generated file name, not the path, so callers must prefix the folder
        /// themselves. It needs HttpContext.Current, so it only works inside a web request.
        /// </summary>
        private string DoCodeJPG(string enCodeString)
        {
            //生成二维码图片
            QRCodeEncoder qRCodeEncoder = new QRCodeEncoder();
            qRCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            // Scale 3 sets the pixel size of each module, version 8 fixes the symbol size, and
            // level H gives the highest error correction of the four levels.
            qRCodeEncoder.QRCodeScale = 3;
            qRCodeEncoder.QRCodeVersion = 8;
            qRCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;

            System.Drawing.Bitmap bmp = qRCodeEncoder.Encode(enCodeString, System.Text.Encoding.UTF8);

            // The name is a second-resolution timestamp plus "0000" and a random number from 1 to
            // 9999.
            string sFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "0000" + new Random().Next(1, 10000).ToString() + ".jpg";

            string photopath = HttpContext.Current.Server.MapPath("~/Images/");
            // The folder is created on first use so the Save below has a target directory.
            if (!System.IO.Directory.Exists(photopath))
            {
                System.IO.Directory.CreateDirectory(photopath);
            }
            //保存图片
            bmp.Save(photopath + sFileName);
            return sFileName;
        }

        /// <summary>
        /// 更新二维码地址
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateCodeJPG(ResultBillInfoEntity entity)
        {
            // Stores the image value in BillJPG for the row matched by type, number and code,
            // using the default connection.
            COSystemLib.Base.ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(entity.BillNum));
            parameters.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(entity.BillCode));
            parameters.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(entity.BillType));
            parameters.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(entity.BillJPG));

            string sql = "update Bill_BillUsed set BillJPG=@BillJPG  where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// 获取二维码地址
        /// </summary>
        /// <param name="billNum"></param>
        /// <param name="billCode"></param>
        /// <param name="billType"></param>
        public DataTable GetCodeJPG(string billNum, string billCode, string billType, string connString = "")
        {
            // Reads the JPG and PDF URLs for one bill. A non-empty connString is decrypted and
            // used as the partition connection; otherwise the default connection is used.
            COSystemLib.Base.ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(billNum));
            parameters.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(billCode));
            parameters.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(billType));

            string sql = "Select BillJPGUrl,BillPDFUrl FROM Bill_BillUsed WTIH(NOLOCK) where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            //使用房间分区对应的数据库
            DataTable dt = new DataTable();
            // connString defaults to "", so callers that omit it query the default database.
            if (connString != "")
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn, sql, parameters, dt);
            }
            else
            {
                DataSource.Query(sql, parameters, dt);
            }
            return dt;
        }
    }
}
