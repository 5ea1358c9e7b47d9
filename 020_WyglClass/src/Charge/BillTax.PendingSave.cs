/*
 * Records electronic VAT invoice work in the main database or in a partition database chosen by a
 * DBID. Methods that take a DBID call SubConnStringRouteByDBID when DBID is above 1, decrypt the
 * string it returns, and otherwise use the default DataSource connection. CheckPreCorrect asks a
 * stored procedure whether a prepayment red reversal may go ahead. GetHouseList and the
 * SaveDzBillInfo overloads store pending invoice data. QueryElectricKp posts an encrypted reissue
 * request and then an encrypted result query to the invoice server. The CA helpers load
 * certificate files to sign, envelope and unpack payloads, and ZipBytes2Bytes gunzips byte arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    /// <summary>
    /// 增值税开票类
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 校验是否可进行预收红冲
        /// </summary>
        public void CheckPreCorrect(string RowID,int DBID)
        {
            // The procedure is called with @IsCheck set to 1, @ChargePaid set to 0 and an empty
            // @SquareTypeID. The current user always comes from SystemUsers.UserID.
            ParameterList pars = new ParameterList();
            pars.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pars.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            pars.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            pars.addParameter("@IsCheck", SqlDbType.Int, 0, 1);
            pars.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");

            DataTable table = new DataTable();
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            // DBID 0 and 1 both use the default connection. Any larger value needs a configured
            // partition row, otherwise an exception is thrown before the procedure runs.
            if (DBID > 1)
            {
                string subconnstring = SubConnStringRouteByDBID(DBID);
                if (subconnstring == "")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                // The partition string is stored encrypted, so it is decrypted here before the
                // connection is built.
                System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(subconnstring));
                rc = DataSource.RunProc(cn, "Charge_Calc_PrePaymentCorrect", pars, table);
            }
            else
            {
                rc = DataSource.RunProc("Charge_Calc_PrePaymentCorrect", pars, table);
            }
            // A negative return code means the reversal is refused. The reason is taken from the
            // first cell of the first result row, or from the ReturnCode summary when the
            // procedure returned no rows.
            if (rc.Code < 0)
            {
                if (table.Rows.Count > 0)
                {
                    DataRow dr = table.Rows[0];
                    if (dr[0].ToString().Length > 0)
                    {
                        // One specific refusal text, saying the on-account entry already has
                        // write-offs, is tolerated and the method returns normally. An empty first
                        // cell also returns without throwing. Any other text is thrown, prefixed
                        // with the e-invoice reversal failure label.
                        if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        {
                            throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception("电子发票无法红冲：" + rc.Summary);
                }
            }
        }


        /// <summary>
        /// 根据分区数据库编号查询对应数据库链接
        /// </summary>
        private string SubConnStringRouteByDBID(int DBID)
        {
            // The lookup always runs against the main database named by the ConnectionString app
            // setting, which is decrypted first.
            var conn_str = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(conn_str);
            string str = "";

            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(cn, sql, pars, dt);
            // Returns the first matching ConnString, still encrypted, or an empty string when DBID
            // has no row. Callers decrypt the value themselves.
            if (dt != null && dt.Rows.Count > 0)
            {
                str = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return str;
        }



        /// <summary>
        /// 根据待开票表序号查询关联房间
        /// </summary>
        /// <param name="paymentIDs">收费序号串</param>
        /// <param name="DBID">数据库连接</param>
        private string GetHouseList(string paymentIDs,int DBID)
        {
            string res = "";
            // Only comma-separated entries that parse as a long are kept before they are placed in
            // the IN list. For example " 12, x ,34" becomes "12,34". A null input is treated as an
            // empty string.
            string safeIDs = string.Join(",", (paymentIDs ?? "").Split(',').Select(s => s.Trim()).Where(s => { long v; return long.TryParse(s, out v); }).ToArray());
            // The LEFT JOIN keeps payments that have no house, and DISTINCT collapses repeated
            // house names.
            string sql = @"SELECT DISTINCT c.[HouseName] FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
WHERE a.[ID] IN (" + safeIDs + ")";

            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string subconnstring = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(subconnstring));
                DataSource.Query(cn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            // House names are joined with commas and the trailing comma is cut off. Rows A and B
            // give "A,B", and no rows give an empty string.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    res += PublicFuction.CNullToStr(dt.Rows[i][0]) + ",";
                }
            }
            if (res != "")
            {
                res = res.Substring(0, res.Length - 1);
            }

            return res;
        }



        /// <summary>
        /// 是否显示查询试算结果按钮
        /// </summary>
        public int IsShowCalc(string chargeitem)
        {
            int res = 0;
            // Both sides are wrapped in commas so that only whole list entries match. With
            // ParamValue "A,BC", the pattern ',A,BC,' contains ",BC," but not ",B,", so item "BC"
            // matches and "B" does not.
            string sql = " select 1 from System_ParamValue with(nolock) where ParamTypeID='303534050' and ParamValueID=1   and '%,'+ParamValue+',%' like '%,'+@ChargeItem+',%'";
            ParameterList pars = new ParameterList();
            pars.addParameter("@ChargeItem", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(chargeitem));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            // Returns 1 when the configured list contains the charge item, otherwise 0.
            if(dt.Rows.Count > 0)
            {
                res = 1;
            }
            return res;
        }



        /// <summary>
        /// 是否显示查询试算结果按钮
        /// </summary>
        public int IsShowCalc2()
        {
            int res = 0;
            // Returns 1 only when this parameter row exists with value '1'. A missing row or any
            // other value gives 0.
            string sql = " select 1 from System_ParamValue  with(nolock)  where ParamTypeID='303534092' and ParamValueID=1 and ParamValue='1' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                res = 1;
            }
            return res;
        }

        #region CA电子签章相关函数

        /// <summary>
        /// Signs and envelopes dataval for sending. The certificate object is loaded in a fixed
        /// order: the trust list, then the PFX with pfxPwd, then the signing certificate. Each
        /// failed step throws with a numbered message. File names come from system parameters. When
        /// CompanyID is 224 the files are read from a taxcode subfolder under WHinterface, and the
        /// PFX file is named after the tax code.
        /// </summary>
        private static byte[] CAEnCode1(string dataval, String dir, String taxcode, String pfxPwd)
        {
            string signCerName = string.Empty;
            string encryptCerName = string.Empty;
            string trustName = string.Empty;
            SystemParamValue pv = new SystemParamValue();
            signCerName = pv.getParamValue("3035200605", "11");
            encryptCerName = pv.getParamValue("3035200605", "12");
            trustName = pv.getParamValue("3035200605", "13");

            SOFAtl_proxy.SOFCtl tobj = new SOFAtl_proxy.SOFCtlClass();

            byte[] val = null;
            if (SystemCompany.Company.CompanyID == 224)
            {
                val =szReadFile(dir + @"WHinterface\"+ taxcode + "\\" + trustName);
            }
            else
            {
                val = szReadFile(dir + @"WHinterface\" + trustName);
            }
           
            
            // The trust file is decoded with the system default encoding, while the certificate
            // further down is decoded as UTF-8.
            if (!tobj.setTrusts(Encoding.Default.GetString(val)))
                throw new Exception("TrustFile验证失败01");

            if (SystemCompany.Company.CompanyID == 224)
            {
                val = szReadFile(dir + @"WHinterface\" + taxcode + "\\" + taxcode + ".pfx");
            }
            else
            {
                val = szReadFile(dir + @"WHinterface\" + encryptCerName);
            }
            // The same PFX bytes and password are loaded both as the decryption key and as the
            // signing key, and both calls must succeed.
            if (!tobj.setDecryptPfx(val, pfxPwd))
                throw new Exception("PfxFile验证失败02");
            if (!tobj.setSignedPfx(val, pfxPwd))
                throw new Exception("PfxFile验证失败03");

           
            if (SystemCompany.Company.CompanyID == 224)
            {
                val = szReadFile(dir + @"WHinterface\" + taxcode + "\\" + signCerName);
            }
            else
            {
                val = szReadFile(dir + @"WHinterface\" + signCerName);
            }
            string certStr = Encoding.UTF8.GetString(val);
            // The signing certificate must pass validateCert with a result of exactly 1 before any
            // data is signed.
            if (1 != tobj.validateCert(certStr))
                throw new Exception("CerFile验证失败04");
            // The payload is encoded as UTF-8 and passed to signedAndEnveloped together with the
            // certificate text read above. The result is cast to a byte array.
            byte[] busiXml = Encoding.UTF8.GetBytes(dataval);
            string certs = Encoding.UTF8.GetString(val);
            return (byte[])tobj.signedAndEnveloped(certs, busiXml); //为发送的数据信息签名和数字信封
        }
        //中文税控 结果解密
        private static byte[] CADeCode1(byte[] val, String dir, String taxcode, String pfxPwd)
        {
            // Loads the same trust file and PFX as CAEnCode1, with the same CompanyID 224 folder
            // rule, but reads no signing certificate before unpacking val.
            string encryptCerName = string.Empty;
            string trustName = string.Empty;
            SystemParamValue pv = new SystemParamValue();
            encryptCerName = pv.getParamValue("3035200605", "12");
            trustName = pv.getParamValue("3035200605", "13");

            SOFAtl_proxy.SOFCtl tobj = new SOFAtl_proxy.SOFCtlClass();
            byte[] certfile;
            if (SystemCompany.Company.CompanyID == 224)
            {
                certfile = szReadFile(dir + @"WHinterface\" + taxcode + "\\" + trustName);
            }
            else
            {
                certfile = szReadFile(dir + @"WHinterface\" + trustName);
            }
            if (!tobj.setTrusts(Encoding.Default.GetString(certfile)))
                throw new Exception("TrustFile验证失败01");
            if (SystemCompany.Company.CompanyID == 224)
            {
                certfile = szReadFile(dir + @"WHinterface\" + taxcode + "\\" + taxcode + ".pfx");
            }
            else
            {
                certfile = szReadFile(dir + @"WHinterface\" + encryptCerName);
            }
            if (!tobj.setDecryptPfx(certfile, pfxPwd))
                throw new Exception("PfxFile验证失败02");
            if (!tobj.setSignedPfx(certfile, pfxPwd))
                throw new Exception("PfxFile验证失败03");
            
            string contentType = null, digestAlg = null, signerCertSn = null;
            // unpack fills contentType, digestAlg and signerCertSn by reference. They are
            // discarded, and only the unpacked bytes are returned.
            byte[] Result = (byte[])tobj.unpack(val, ref contentType, ref digestAlg, ref signerCertSn);
            return Result;
        }
        /// <summary>
        /// Reads a file into an array sized from its length. FileShare.Read lets other readers open
        /// the file at the same time, and a file that does not exist makes the FileStream
        /// constructor throw.
        /// </summary>
        private static byte[] szReadFile(string filename)
        {
            FileStream file = new FileStream(filename, FileMode.Open,FileAccess.Read,FileShare.Read);
            byte[] buffer = new byte[file.Length];
            file.Read(buffer, 0, buffer.Length);
            
            return buffer;
        }
        //Zip解压缩
        private static byte[] ZipBytes2Bytes(byte[] val)
        {
            // Decompresses GZip bytes with SharpZipLib, copying 4096-byte chunks into msTemp until
            // Read returns 0.
            System.IO.MemoryStream bais = new System.IO.MemoryStream(val);
            ICSharpCode.SharpZipLib.GZip.GZipInputStream @is = null;
            System.IO.MemoryStream msTemp = new System.IO.MemoryStream();
            try
            {
                @is = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(bais);
                byte[] data = new byte[4096];
                while (true)
                {
                    int temp = @is.Read(data, 0, data.Length);
                    if (temp > 0)
                    {
                        msTemp.Write(data, 0, temp);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            finally
            {
                // Every stream is closed in the finally block whether or not decompression throws.
                // An exception still propagates to the caller.
                if (@is != null)
                {
                    @is.Close();
                }
                if (bais != null)
                {
                    bais.Close();
                }
                if (msTemp != null)
                {
                    msTemp.Close();
                }
            }
            // MemoryStream.ToArray still works after Close, so the decompressed bytes can be
            // returned after the finally block has closed the streams.
            return msTemp.ToArray();
        }

        #endregion



        /// <summary>
        /// 保存电子发票待开票信息
        /// </summary>
        public long SaveDzBillInfo(
            int DFileID,//票样模板ID
            int IsAlipayCharge, //是否是支付宝转账合并开发票
            decimal BillFund,   //开票金额
            decimal NotTaxAmount,  //不含税金额
            decimal TaxAmount, //税金
            long CustomerID,//客户ID
            string HouseList,//关联房间
            string FHRUserName,//复核人ID
            string SKRUserName,//收款人ID
            string KPRUserName,//开票人ID
            string MobilePhone,//手机号
            string Email,//电子邮箱
            string ListStandard,//清单详情数据
            int IsCheck,//是否明细开票：0=否，1=是，2=是，含集团增值服务
            long PrecinctID, //小区ID
            string ChargePaymentID,//收费序号明细
            string ChargePreID,//收费序号明细
            string SessionID,//标记编号
            string CustomerName,//客户名称
            string CustomerTaxCode,//客户税号
            string CustomerAddressPhone,//客户地址电话
            string CustomerBankAccount,//客户银行账号
            string Fpqqlsh,//发票请求流水号
            string OrderNo,//订单号
            string TaxNo,//税控发票系统发票代码
            string BillIdentity,//税控公司识别号
            string Remark,//备注
            string CompanyName,//开票门户
            int IsBill,//是否开票
            int DBID//数据库连接
            )
        {
            // This overload sends the fullest field set to Wygl_APP_DzBillInfo_Save: amounts,
            // contacts, house list, detail list, portal name, and the template ID as @FileID. The
            // other two overloads call the same procedure with different parameter sets.
            long RowID = 0;
            try
            {

                ParameterList pars = new ParameterList();
                // Every argument passes through a CNullTo converter. The acting user always comes
                // from SystemUsers.UserID, never from the arguments.
                pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
                pars.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePaymentID));
                pars.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePreID));
                pars.addParameter("@SessionID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SessionID));
                pars.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                pars.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                pars.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                pars.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                pars.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
                pars.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
                pars.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
                pars.addParameter("@CompanyName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CompanyName));
                pars.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillIdentity));
                pars.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
                pars.addParameter("@IsBill", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsBill));
                pars.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
                pars.addParameter("@HouseList", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseList));
                pars.addParameter("@FHRUserName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(FHRUserName));
                pars.addParameter("@SKRUserName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(SKRUserName));
                pars.addParameter("@KPRUserName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KPRUserName));
                pars.addParameter("@MobilePhone", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MobilePhone));
                pars.addParameter("@Email", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(Email));
                pars.addParameter("@ListStandard", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ListStandard));
                pars.addParameter("@IsCheck", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsCheck));
                pars.addParameter("@BillFund", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(BillFund));
                pars.addParameter("@NotTaxAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(NotTaxAmount));
                pars.addParameter("@TaxAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(TaxAmount));
                pars.addParameter("@IsAlipayCharge", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsAlipayCharge));
                pars.addParameter("@FileID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(DFileID));
                pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                
                DataTable table = new DataTable();
                // Same routing rule as the other methods: DBID above 1 uses the decrypted
                // partition connection.
                if (DBID > 1)
                {
                    string subconnstring = SubConnStringRouteByDBID(DBID);
                    System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(subconnstring));
                    DataSource.RunProc(cn, "Wygl_APP_DzBillInfo_Save", pars, table);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillInfo_Save", pars, table);
                }
                // The new row ID is the first column of the first result row. When the procedure
                // returns no rows, the method returns 0.
                if (table.Rows.Count > 0)
                {

                    RowID = PublicFuction.CNullToInt64(table.Rows[0][0]);

                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the request serial number and rethrown with a bare
                // throw, so callers still see the original exception and stack trace.
                dbLog.LogMessage("电子发票保持待开票信息异常:Fpqqlsh=" + Fpqqlsh + "?Message=" + ex.Message);
                throw;
            }
            return RowID;
        }



        /// <summary>
        /// 保存电子发票待开票信息
        /// </summary>
        public long SaveDzBillInfo(
            long PrecinctID, //小区ID
            string ChargePaymentID,//收费序号明细
            string ChargePreID,//收费序号明细
            string SessionID,//标记编号
            string CustomerName,//客户名称
            string CustomerTaxCode,//客户税号
            string CustomerAddressPhone,//客户地址电话
            string CustomerBankAccount,//客户银行账号
            string Fpqqlsh,//发票请求流水号
            string OrderNo,//订单号
            string TaxNo,//税控发票系统发票代码,
            string BillIdentity,//税控公司识别号
            string Remark,//备注
            int IsBill,//是否开票
            int DBID//数据库连接
            )
        {
            // This overload sends no amounts, contacts, house list, detail list, portal name or
            // template ID. It sends only the customer, serial, order and identity fields, the
            // remark, the IsBill flag and the user.
            long RowID = 0;
            try
            {

                ParameterList pars = new ParameterList();
                pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
                pars.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePaymentID));
                pars.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePreID));
                pars.addParameter("@SessionID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SessionID));
                pars.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                pars.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                pars.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                pars.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                pars.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
                pars.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
                pars.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
                pars.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillIdentity));
                pars.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
                pars.addParameter("@IsBill", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsBill));
                pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                DataTable table = new DataTable();
                if (DBID > 1)
                {
                    string subconnstring = SubConnStringRouteByDBID(DBID);
                    System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(subconnstring));
                    DataSource.RunProc(cn, "Wygl_APP_DzBillInfo_Save", pars, table);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillInfo_Save", pars, table);
                }

                if (table.Rows.Count > 0)
                {

                    RowID = PublicFuction.CNullToInt64(table.Rows[0][0]);

                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("电子发票保持待开票信息异常:Fpqqlsh=" + Fpqqlsh + "?Message=" + ex.Message);
                throw;
            }
            return RowID;
        }


        /// <summary>
        /// 保存待开票表信息
        /// </summary>
        public long SaveDzBillInfo(
            long PrecinctID, //小区ID
            string ChargePaymentID,//收费序号明细
            string ChargePreID,//收费序号明细
            string SessionID,//标记编号
            string CustomerName,//客户名称
            string CustomerTaxCode,//客户税号
            string CustomerAddressPhone,//客户地址电话
            string CustomerBankAccount,//客户银行账号
            string Fpqqlsh,//发票请求流水号
            string OrderNo,//订单号
            string TaxNo,//税控发票系统发票代码
            string BillIdentity,//税控发票系统发票代码
            string Remark,//备注
            string Xml1,//开票行数据
            string Xml2,//开票行数据
            string Xml3,//开票行数据
            int IsBill,//是否开票
            int DBID//数据库连接编号
               )
        {
            // This overload also passes three line-data strings, Xml1 to Xml3, to the same
            // procedure. BillIdentity goes to @Identity as in the other overloads.
            long RowID = 0;
            try
            {
                ParameterList pars = new ParameterList();
                pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
                pars.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePaymentID));
                pars.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargePreID));
                pars.addParameter("@SessionID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SessionID));
                pars.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                pars.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                pars.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                pars.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                pars.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
                pars.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
                pars.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
                pars.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillIdentity));
                pars.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
                pars.addParameter("@Xml1", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Xml1));
                pars.addParameter("@Xml2", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Xml2));
                pars.addParameter("@Xml3", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Xml3));
                pars.addParameter("@IsBill", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsBill));
                pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                DataTable table = new DataTable();
                if (DBID > 1)
                {
                    string subconnstring = SubConnStringRouteByDBID(DBID);
                    System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(subconnstring));
                    DataSource.RunProc(cn, "Wygl_APP_DzBillInfo_Save", pars, table);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillInfo_Save", pars, table);
                }
                if (table.Rows.Count > 0)
                {

                    RowID = PublicFuction.CNullToInt64(table.Rows[0][0]);

                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("电子发票保持待开票信息异常:Fpqqlsh=" + Fpqqlsh + "?Message=" + ex.Message);
                throw;
             }
            return RowID;
        }




        /// <summary>
        /// 查询开票结果
        /// </summary>
        public QueryElectricKpResult QueryElectricKp(string identity,string fpqqlsh,string FPQQLSH,long DzID,string dzfpURL="")
        {
            // The result object is created first so that any exception can be reported through its
            // errorMsg instead of propagating to the caller.
            QueryElectricKpResult rk = new QueryElectricKpResult();
            try
            {
                string strPara = "";
                string strRes = "";

                COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
                // A non-empty dzfpURL overrides the configured server address.
                string pv_Server = pv.getParamValue("3035200605", "5");
                if (!string.IsNullOrEmpty(dzfpURL))
                {
                    pv_Server = dzfpURL;
                }
                string key_Server = "";
                string IndistinctKey = "";
                string ReInvoiceServer = "";
                string strRes1 = "";
                if (!string.IsNullOrEmpty(pv_Server))
                {
                    // A base address that already contains "shop" gets only the short query path.
                    // Otherwise the "/shop/buyer/allow" prefix is added. The reissue path always
                    // gets that prefix.
                    if(pv_Server.Contains("shop"))
                    {
                        key_Server = pv_Server + "/ecOd/queryElectricKp.action";
                    }
                    else
                    {
                        key_Server = pv_Server + "/shop/buyer/allow/ecOd/queryElectricKp.action";
                    }


                    ReInvoiceServer = pv_Server + "/shop/buyer/allow/cxfKp/reInvoice.do";
                    // When no identity is passed, the configured key is used. If that is also
                    // empty, the method returns with errorMsg set.
                    if (string.IsNullOrEmpty(identity))
                    {
                        identity = pv.getParamValue("3035200605", "7");
                    }
                    if (string.IsNullOrEmpty(identity))
                    {
                        throw new Exception("未设置税控电子开票秘钥");
                    }
                }
                else
                {
                    // An empty server address is reported the same way, through errorMsg.
                    throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
                }
                // A non-empty fpqqlsh queries by serial number; otherwise FPQQLSH is sent as an
                // order number. Only the empty string is tested, so a null fpqqlsh takes the first
                // branch. Each branch also builds the matching reissue payload.
                if (fpqqlsh != "")
                {
                    var obj = new QueryElectricKp();
                    var list = new List<string>();
                    obj.identity = identity;
                    list.Add(fpqqlsh);
                    obj.fpqqlsh = list;
                    // The query carries the serial number as a one-element fpqqlsh list, and the
                    // reissue order carries it with an empty order number.
                    strPara = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

                    var obj1 = new ReInvoiceKp();
                    obj1.identity = identity;
                    var order = new ReInvoiceOrder();
                    order.fpqqlsh = fpqqlsh;
                    order.orderno = "";
                    obj1.order = order;
                    IndistinctKey = Newtonsoft.Json.JsonConvert.SerializeObject(obj1);
                }
                else
                {
                    // QueryElectricKp2 sends the value as a one-element orderno list, and the
                    // reissue order carries it with an empty serial number.
                    var obj = new QueryElectricKp2();
                    var list = new List<string>();
                    obj.identity = identity;
                    list.Add(FPQQLSH);
                    obj.orderno = list;
                    strPara = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

                    var obj1 = new ReInvoiceKp();
                    obj1.identity = identity;
                    var order = new ReInvoiceOrder();
                    order.fpqqlsh = "";
                    order.orderno = FPQQLSH;
                    obj1.order = order;
                    IndistinctKey = Newtonsoft.Json.JsonConvert.SerializeObject(obj1);
                }

                // The reissue request is sent before the query. Its failure is caught, so the
                // query still runs.
                try
                {
                    // The identity key is replaced with asterisks in both logs.
                    dbLog.LogMessage("电子发票开票重试请求:" + ReInvoiceServer + "?order=" + IndistinctKey.Replace(identity, "******"));
                    InsertSystemLog("电子发票开票重试请求:" + ReInvoiceServer + "?order=" + IndistinctKey.Replace(identity, "******"));
                    // Payloads are DES-encrypted with DESDZFP and posted form-encoded as the order
                    // field.
                    strRes1 = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(IndistinctKey), ReInvoiceServer);
                    dbLog.LogMessage("电子发票开票重试返回:" + strRes1);
                    InsertSystemLog("电子发票开票重试返回:" + strRes1);
                }
                catch (Exception ex1)
                {
                    dbLog.LogMessage("电子发票开票重试返回:" + strRes);
                    InsertSystemLog("电子发票开票重试返回:" + strRes);
                }




                dbLog.LogMessage("电子发票查询请求:" + key_Server + "?order=" + strPara.Replace(identity, "******"));
                InsertSystemLog("电子发票查询请求:" + key_Server + "?order=" + strPara.Replace(identity, "******"));
                // Only this query response is deserialized into the result. Any error here or
                // during parsing leaves the initial object, with errorMsg set.
                strRes = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(strPara), key_Server);
                dbLog.LogMessage("电子发票开票返回:" + strRes);
                InsertSystemLog("电子发票开票返回:" + strRes);
                rk = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryElectricKpResult>(strRes);

                


            }
            catch (Exception ex)
            {
                rk.errorMsg = ex.Message;
            }
            return rk;
        }
    }
}
