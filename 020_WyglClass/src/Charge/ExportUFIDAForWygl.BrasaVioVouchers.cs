/*
 * Wraps the charge-voucher stored procedures, the interface settings saved per project and the
 * calls to a remote voucher service, all as thin calls through DataSource and ParameterList. The
 * query and voucher methods copy filter values from a Hashtable into procedure parameters and add
 * the current SystemUsers.UserID. The two GetQueryBrasaVioVoucher overloads each look up an
 * organisation code and fill it into an XML request. They pass that request to WsXmlGetData, which
 * creates a web-service client class by reflection, and then turn the JSON reply into result
 * objects. EASLoginWH reads its credentials from system parameters, puts a new container in the
 * shared cookie field and returns the session id from the login call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;
using WyglClass.FenberioDataVoucher;
using WyglClass.FenberioDataCustomer;
using WyglClass.FenberioDataBankaccount;
using WyglClass.FenberioData;
using WyglClass.FenberioDataClosing;
using WyglClass.FenberioDataDept;
using WyglClass.FenberioDataUser;
using WyglClass.FenberioDataServiceCenter;
using WyglClass.FenberioDataHouseunit;
using WyglClass.FenberioDataChargematerials;
using WyglClass.FenberioDataChargeunit;
using WyglClass.FenberioDataPrecinct;
using WyglClass.FenberioDataChargeitem;
using WyglClass.FenberioDataBankaccount2;
using WyglClass.EASLoginWH;


namespace WyglClass.Charge
{
    #region  乙方收款-版本2 (标准方案)



    public partial class ExportUFIDAForWygl
    {
        #region 收费缴款-应收查询
        /// <summary>
        /// 收费缴款-应收查询
        /// </summary>
        /// <param name="PageSize">每页大小</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="ht">1.VoucherID 2.PrecinctID 3.PaidBeginDate 4.PaidEndDate 5.ChargeType 6.ItemClassID 7.SquareType 8.PayBankNo 9.ChargeItemID 10.CalcStartDate 11.CalcEndDate 12.BeginClosingDay 13.EndClosingDay</param>
        /// <param name="total">总记录数</param>
        /// <returns></returns>
        public DataTable GetVoucherDetail_ForMD(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();

            ParameterList pList = new ParameterList();
            // A key that is absent from ht makes the Hashtable indexer return null, and that null
            // goes straight into the CNullTo converters, so every filter here is optional as far
            // as this method is concerned.
            pList.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pList.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pList.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pList.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pList.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pList.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pList.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pList.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pList.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pList.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            // PageSize and CurrentPage reach the procedure unchanged; paging is done entirely
            // inside Charge_UFIDA_ChargePaidDetail_MD.
            pList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pList.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // The procedure has to return two result sets: Tables[0] holds the rows of the
            // requested page, and Tables[1] holds one cell with the total count.
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaidDetail_MD", pList, ds);
            if (ds != null)
            {
                // For example, if the second result set holds 235, total becomes 235 whatever the
                // page size is. If the second table or its row is missing, this indexing throws.
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 收费缴款-生成费用凭证
        /// </summary>
        /// <param name="ht">1.PrecinctID 2.PaidBeginDate 3.PaidEndDate 4.ChargeType 5.ItemClassID 6.SquareType 7.PayBankNo 8.ChargeItemID 9.CalcStartDate 10.CalcEndDate 11.BeginClosingDay 12.EndClosingDay</param>
        /// <returns></returns>
        public ReturnCode DoVoucher_MD(Hashtable ht)
        {
            SystemParamValue pValue = new SystemParamValue();
            int FeeVoucherFormat = PublicFuction.CNullToInt(pValue.getParamValue("30320004", "6"));
            ParameterList pList = new ParameterList();
            // This overload sends the BeginClosingDay/EndClosingDay range and no ParamString. The
            // overload below sends ParamString in place of the closing-day range, and both run the
            // same procedure.
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pList.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pList.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pList.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pList.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pList.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pList.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pList.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pList.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pList.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // The procedure is run without a result container, so only its ReturnCode comes back
            // to the caller.
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaid_MD", pList);
            return rc;
        }

        /// <summary>
        /// 收费缴款-生成费用凭证
        /// </summary>
        /// <param name="ht">1.PrecinctID 2.PaidBeginDate 3.PaidEndDate 4.ChargeType 5.ItemClassID 6.SquareType 7.PayBankNo 8.ChargeItemID 9.CalcStartDate 10.CalcEndDate</param>
        /// <param name="paramString">选择的数据</param>
        /// <returns></returns>
        public ReturnCode DoVoucher_MD(Hashtable ht, string paramString)
        {
            SystemParamValue pValue = new SystemParamValue();
            int FeeVoucherFormat = PublicFuction.CNullToInt(pValue.getParamValue("30320004", "6"));
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pList.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pList.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pList.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pList.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pList.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pList.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pList.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            // paramString carries the rows the user picked, as one string; the procedure decides
            // how to split and match it.
            pList.addParameter("@ParamString", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(paramString));
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet ds = new DataSet();
            // This is the same procedure as the filter-only overload, so which rows get vouchers
            // depends on whether @ParamString is present.
            ReturnCode rc = DataSource.RunProc("Charge_UFIDA_ChargePaid_MD", pList);
            return rc;
        }
        #endregion
        /// <summary>
        /// 保存接口维护项目
        /// </summary>
        /// <param name="houseID">项目ID</param>
        /// <param name="isDataSyncToCW">是否同步财务档案，1：是，0：否</param>
        /// <param name="serviceType">服务类型，0：住宅山水，1：商户物业，2：写字楼</param>
        /// <param name="isInputBill">是否录入账单，1：是，0：否</param>
        /// <param name="isSameCwCode">账单财务编码是否一致，1：是，0：否</param>
        /// <returns></returns>
        public static ReturnCode SaveNcInterface(long houseID, long isDataSyncToCW, long serviceType, long isInputBill, long isSameCwCode)
        {
            // Each flag is passed as a BigInt, and its meaning is documented only in the parameter
            // notes above. Saving is left entirely to Charge_Interface_House_Save.
            ReturnCode rc = new ReturnCode();

            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pList.addParameter("@IsDataSyncToCW", SqlDbType.BigInt, 0, isDataSyncToCW);
            pList.addParameter("@ServiceType", SqlDbType.BigInt, 0, serviceType);
            pList.addParameter("@IsInputBill", SqlDbType.BigInt, 0, isInputBill);
            pList.addParameter("@IsSameCwCode", SqlDbType.BigInt, 0, isSameCwCode);

            rc = DataSource.RunProc("Charge_Interface_House_Save", pList);

            return rc;
        }

        /// <summary>
        /// This overload skips the procedure and updates the auto-closing columns of a single house
        /// row directly, using a parameterised UPDATE.
        /// </summary>
        public static ReturnCode SaveNcInterface(long houseID, int isClosingAuto, string AutoUserID, string AutoUserName)
        {
            ReturnCode rc = new ReturnCode();

            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pList.addParameter("@IsClosingAuto", SqlDbType.Int, 0, isClosingAuto);
            // AutoUserID arrives as a string and is converted to an int before it is bound.
            pList.addParameter("@AutoUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(AutoUserID));
            pList.addParameter("@AutoUserName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(AutoUserName));

            string strSql = " update Crm_HouseInfo set IsClosingAuto=@IsClosingAuto,AutoUserID=@AutoUserID,AutoUserName=@AutoUserName where ID=@HouseID ";
            // If no row has that ID, the UPDATE changes nothing. Whether rc reports that is up to
            // DataSource.Execute.
            rc = DataSource.Execute(strSql, pList);

            return rc;
        }

        /// <summary>
        /// 预转实操
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ReturnCode BillChangeInput(SqlConnection conn, int type)
        {
            // The caller supplies the connection, so this procedure runs on the connection (and
            // any work) the caller already holds. dtData is filled but never returned; only rc
            // leaves the method.
            ReturnCode rc = new ReturnCode();
            DataTable dtData = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@type", SqlDbType.Int, 0, type);
            rc = DataSource.RunProc(conn, "Charge_UFIDA_BillChargeInput_Log", pList, dtData);
            return rc;
        }

        /// <summary>
        /// 预转实操
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ReturnCode ClosingChange(SqlConnection conn, int type)
        {
            // This mirrors BillChangeInput but runs the closing-change log procedure on the
            // caller's connection.
            ReturnCode rc = new ReturnCode();
            DataTable dtData = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@type", SqlDbType.Int, 0, type);
            rc = DataSource.RunProc(conn, "Charge_UFIDA_ClosingChange_Log", pList, dtData);
            return rc;
        }

        /// <summary>
        /// This runs the same procedure as BillChangeInput with type fixed at 2, on DataSource's
        /// own connection rather than a caller's.
        /// </summary>
        public static ReturnCode TBillStatus()
        {
            ReturnCode rc = new ReturnCode();

            ParameterList pList = new ParameterList();
            pList.addParameter("@type", SqlDbType.Int, 0, 2);
            rc = DataSource.RunProc("Charge_UFIDA_BillChargeInput_Log", pList);

            return rc;
        }

        /// <summary>
        /// This runs the closing-change log procedure with type fixed at 2 on DataSource's own
        /// connection, the counterpart of TBillStatus.
        /// </summary>
        public static ReturnCode TClosingStatus()
        {
            ReturnCode rc = new ReturnCode();

            ParameterList pList = new ParameterList();
            pList.addParameter("@type", SqlDbType.Int, 0, 2);
            rc = DataSource.RunProc("Charge_UFIDA_ClosingChange_Log", pList);

            return rc;
        }

        #region 凭证对接

        /// <summary>
        /// Looks up the batch's UUID and project, builds a pk_org/guuid XML request, and sends it
        /// to the voucher client by reflection. It returns the single data object when issuccess is
        /// "Y" and null otherwise. Any failure is logged with the request and reply, then rethrown.
        /// </summary>
        public BrasaVioVouchData GetQueryBrasaVioVoucher(int BatchID)
        {
            SystemOperationLog log = new SystemOperationLog();
            BrasaVioVoucherReturnData2 data = new BrasaVioVoucherReturnData2();
            string xml = string.Empty;
            string strSql = string.Empty;
            string wmsCode = string.Empty;
            string strResult = string.Empty;
            string MethodName = string.Empty;
            string ClassName = string.Empty;
            MethodName = "getData";
            // The name has to be a type that Type.GetType can resolve from its namespace-qualified
            // name alone, because WsXmlGetData passes it in as given.
            ClassName = "WyglClass.FenberioDataVoucher.FenberioDataVoucherPortTypeClient";
            // {0} takes the organisation code and {1} takes the batch UUID, both filled by
            // string.Format further down.
            xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <data> <pk_org>{0}</pk_org> <guuid>{1}</guuid> </data>";
            try
            {
                // The LEFT JOIN still returns the batch row when no house matches, and
                // DepartmentID is then null before it is converted.
                strSql = $"SELECT vb.UUID,vb.PrecinctID,hi.DepartmentID  FROM dbo.Wygl_Charge_VoucherBatch vb WITH(nolock) LEFT JOIN dbo.CRM_HouseInfo hi WITH(NOLOCK) ON vb.PrecinctID = hi.ID  WHERE vb.ID ={BatchID} ";
                DataTable dt = new DataTable();
                DataRow dr = null;
                ReturnCode rc = DataSource.Query(strSql, null, dt);
                // A Code above zero counts as success. If the query succeeds but finds no batch
                // row, Rows[0] throws and the exception ends up in the catch block below.
                if (rc.Code > 0)
                {
                    dr = dt.Rows[0];
                    wmsCode = GetCompanyCode(PublicFuction.CNullToInt64(dr["PrecinctID"]), PublicFuction.CNullToInt64(dr["DepartmentID"]));
                }
                else
                {
                    throw new Exception(rc.Summary);
                }
                // dr can only be unset here if the else branch ran, and that branch has already
                // thrown, so the UUID read always has a row behind it.
                xml = string.Format(xml, wmsCode, PublicFuction.CNullToStr(dr["UUID"]));
                strResult = WsXmlGetData(xml, MethodName, ClassName);

                // An empty reply deserializes to null, so the issuccess check then fails and
                // control passes to the catch block with strResult logged as empty.
                data = JsonConvert.DeserializeObject<BrasaVioVoucherReturnData2>(strResult);
                if (data.issuccess == "Y")
                {
                    BrasaVioVouchData returnData = new BrasaVioVouchData();
                    // The freshly created object is discarded; the caller gets the data object
                    // from the reply itself.
                    returnData = data.data;
                    return returnData;
                }
                return null;
            }
            catch (Exception ex)
            {
                log.add(" 调用凭证接口[凭证查询],请求报文为:[" + xml + "],类名为:[" + ClassName + "],方法名为:[" + MethodName + "],返回报文为:[" + strResult + "],报错信息为:[" + ex.ToString() + "]", "1");
                // A bare throw rethrows the caught exception with its original stack trace once
                // the log entry has been written.
                throw;
            }
        }

        /// <summary>
        /// The flag picks which archive client is called: 2 uses the department client, 7 the
        /// project client and 8 the user client. Any other value leaves ClassName empty, so the
        /// reflective call in WsXmlGetData throws and this method's catch block logs it.
        /// </summary>
        public List<BrasaVioVouchData> GetQueryBrasaVioVoucher(int flag, string HouseId, string DepartmentID, string UseID)
        {
            SystemOperationLog log = new SystemOperationLog();
            BrasaVioVoucherReturnData data2 = new BrasaVioVoucherReturnData();
            string xml = string.Empty;
            string strSql = string.Empty;
            string wmsCode = string.Empty;
            string strResult = string.Empty;
            string MethodName = string.Empty;
            string ClassName = string.Empty;
            string DataName = string.Empty;
            try
            {
                // This request has only the {0} pk_org placeholder. Every branch fills it with the
                // organisation code it computes.
                xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <data> <pk_org>{0}</pk_org> </data>";
                if (flag == 2)
                {
                    DataName = "部门档案";
                    MethodName = "getData";
                    ClassName = "WyglClass.FenberioDataDept.FenberioDataDeptPortTypeClient";
                    // For departments, the code comes from the one-argument GetCompanyCode, given
                    // only the department ID.
                    wmsCode = GetCompanyCode(PublicFuction.CNullToInt64(DepartmentID));
                }
                else if (flag == 7)
                {
                    DataName = "项目档案";
                    MethodName = "getData";
                    ClassName = "WyglClass.FenberioDataServiceCenter.FenberioDataServiceCenterPortTypeClient";
                    strSql = "SELECT hi.ID,hi.DepartmentID  FROM dbo.CRM_HouseInfo hi WITH(NOLOCK)   WHERE ID =@HouseID ";
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseId));
                    DataTable dt = new DataTable();
                    ReturnCode rc = DataSource.Query(strSql, pList, dt);
                    if (rc.Code > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        // For projects, the house ID from the caller and the DepartmentID from the
                        // house row are both passed to the two-argument GetCompanyCode.
                        wmsCode = GetCompanyCode(PublicFuction.CNullToInt64(HouseId), PublicFuction.CNullToInt64(dr["DepartmentID"]));
                    }
                    else
                    {
                        throw new Exception(rc.Summary);
                    }
                }
                else if (flag == 8)
                {
                    DataName = "人员档案";
                    MethodName = "getData";
                    ClassName = "WyglClass.FenberioDataUser.FenberioDataUserPortTypeClient";
                    strSql = " SELECT DepartmentID FROM dbo.System_Users WITH(nolock) WHERE ID = @UseID ";
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@UseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UseID));
                    DataTable dt = new DataTable();
                    // The ReturnCode of this query is not checked; if the user row is missing,
                    // Rows[0] on the next line throws into the catch block.
                    DataSource.Query(strSql, pList, dt);
                    // The DepartmentID argument is overwritten with the user's own department, so
                    // any value the caller passed is ignored for flag 8.
                    DepartmentID = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    wmsCode = GetCompanyCode(PublicFuction.CNullToInt64(DepartmentID));
                }
                xml = string.Format(xml, wmsCode);
                strResult = WsXmlGetData(xml, MethodName, ClassName);

                // Unlike the batch overload, this reply type carries a list, and that list is
                // handed back as it stands.
                data2 = JsonConvert.DeserializeObject<BrasaVioVoucherReturnData>(strResult);
                if (data2.issuccess == "Y")
                {
                    List<BrasaVioVouchData> returnData = new List<BrasaVioVouchData>();
                    returnData = data2.data;
                    return returnData;
                }
                return null;
            }
            catch (Exception ex)
            {
                log.add(" 调用凭证[" + DataName + "],请求报文为:[" + xml + "],类名为:[" + ClassName + "],方法名为:[" + MethodName + "],返回报文为:[" + strResult + "],报错信息为:[" + ex.ToString() + "]", "1");
                throw;
            }
        }

        #endregion

        /// <summary>    
        /// PostXmlGetData   
        /// </summary>    
        /// <param name="xml">soap 信封</param>    
        /// <param name="url">url 地址</param>    
        /// <returns></returns>    
        public Stream PostXmlGetData(String xml, String url, String ContentType)
        {
            //soap 1.1 协议 使用的 ContentType = "text/xml";   
            //soap 1.2 协议 使用的 ContentType = "application/soap+xml";   

            //需要注意:    
            //      1,有的webservice接口 不需要SOAPAction,    
            //      2,有的webservice接口 则需要SOAPAction:  req.Headers.Add("SOAPAction", "");       

            byte[] data = UTF8Encoding.UTF8.GetBytes(xml);
            // WebRequest.Create returns an HttpWebRequest only for http/https URLs; for other
            // schemes the as-cast yields null.
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "POST";
            // ContentLength has to equal the number of bytes written to the request stream below,
            // which is why it is set from the encoded array and not from xml.Length.
            req.ContentLength = data.Length;
            // The content type is fixed at text/xml here, so the ContentType argument only decides
            // whether the SOAPAction header is added.
            req.ContentType = "text/xml;charset=UTF-8";     //必须修改 编码      

            // Only the exact string "soap" adds an empty SOAPAction header; any other value sends
            // no such header.
            if (ContentType == "soap")
            {
                req.Headers.Add("SOAPAction", "");
            }

            // The using block closes the request stream before GetResponse, and the body has to be
            // complete before the response can be read.
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }

            // GetResponse throws a WebException for error statuses, so the null branch is reached
            // only for a non-200 status that does not throw.
            HttpWebResponse response = req.GetResponse() as HttpWebResponse;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The response stream is returned still open, so the caller has to read and close
                // it to release the response.
                Stream s = (Stream)response.GetResponseStream();
                return s;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// WebService XML请求 GetDAta
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="MethodName"></param>
        /// <param name="ClassName"></param>
        /// <returns></returns>
        public string WsXmlGetData(string xml, string MethodName, string ClassName)
        {
            try
            {
                string strResult = string.Empty;
                object obj = null; //类实例集合
                object[] Parameter1 = { xml }; //函数参数集合
                // Type.GetType with a name that has no assembly part searches only the calling
                // assembly and mscorlib, which ties ClassName to the types compiled in here.
                Type factory01 = Type.GetType(ClassName); //定义一个类 类名为：功能类名
                // GetMethod looks up a public method by name alone, so a class with more than one
                // method of that name throws AmbiguousMatchException.
                MethodInfo method = factory01.GetMethod(MethodName);  //调用 类方法 方法名为：功能方法名
                // CreateInstance needs a public parameterless constructor and builds a new client
                // for every call.
                obj = factory01.Assembly.CreateInstance(ClassName);
                // The XML string is passed as the only argument, and the result becomes a string
                // through CNullToStr.
                strResult = PublicFuction.CNullToStr(method.Invoke(obj, Parameter1));   //传递 参数 xml
                return strResult;
            }
            catch (Exception ex)
            {
                // The original exception goes into the message text through ex.ToString and is not
                // kept as InnerException, so callers see a plain Exception.
                throw new Exception(ex + " 请查看系统日志，或联系管理员！ ");
            }
        }

        /// <summary>
        /// 金蝶系统登录接口
        /// </summary>
        /// <returns>金蝶系统登录接口</returns>
        public string EASLoginWH()
        {
            string resutl = "";
            try
            {
                SystemParamValue pValue = new SystemParamValue();
                // The extra login argument and the database type come from the same system
                // parameter group as the credentials below.
                string param = PublicFuction.CNullToStr(pValue.getParamValue("30320004", "7"));
                int DbType = PublicFuction.CNullToInt(pValue.getParamValue("30320004", "8"));

                WSContext ws = new WSContext();
                ws.userName = PublicFuction.CNullToStr(pValue.getParamValue("30320004", "2"));
                ws.password = PublicFuction.CNullToStr(pValue.getParamValue("30320004", "3"));
                ws.slnName = PublicFuction.CNullToStr(pValue.getParamValue("30320004", "4"));
                ws.dcName = PublicFuction.CNullToStr(pValue.getParamValue("30320004", "5"));
                ws.dbType = DbType;
                // Only userName, slnName, dcName and dbType are serialized for the log, so the
                // password is left out of the logged request.
                string strint = JsonConvert.SerializeObject(new { ws.userName, ws.slnName, ws.dcName, ws.dbType });
                InsertSystemLog("金蝶登录接口请求:" + strint);
                EASLoginProxyService objKDLogin = new EASLoginProxyService();

                //避免与封装传多参数出参错误
                System.Net.ServicePointManager.Expect100Continue = false;

                // A fresh container is stored in the shared cookie field and attached to the
                // proxy, so the cookies from this login go into that container.
                cookie = new System.Net.CookieContainer();
                objKDLogin.CookieContainer = cookie;
                WSContext strReturn = objKDLogin.login(ws.userName, ws.password, ws.slnName, ws.dcName, param, DbType);
                string strReturnstr = JsonConvert.SerializeObject(strReturn);
                InsertSystemLog("金蝶登录接口返回:" + strReturnstr);
                // The session id is the method's result, and a null sessionId is converted by
                // CNullToStr.
                resutl = PublicFuction.CNullToStr(strReturn.sessionId);
            }
            catch (System.Exception ex)
            {
                // Only the message is rethrown, so the original exception type and stack trace do
                // not reach the caller.
                throw new Exception(ex.Message);
            }
            return resutl;
        }

    }
    #endregion


}
