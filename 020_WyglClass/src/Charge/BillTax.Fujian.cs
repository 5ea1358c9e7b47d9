/*
 * Issues electronic tax invoices for bills and records them, and also signs, queries and looks up
 * invoices already issued. PostDZFPBillInfoFJ reads the bill lines from a stored procedure and
 * builds a GBK-declared invoice XML from them. It wraps that XML in Base64 inside an outer request
 * and posts it to the server named by a system parameter. If the server accepts it, the method
 * polls a download request up to five times, hands the last reply to DealResponse51 and saves the
 * bill and its lines. The other methods send AES-encrypted JSON requests through a service client,
 * read and update Bill_DzBillInfo rows by OrderNo, or forward to a larger PostBillInfo overload.
 */
using Obtelix.ElecInvoice;
namespace WyglClass.Charge
{
	public partial class BillTax
	{
		/// <summary>
		/// Before calling, the caller must set the instance fields YFPHM, YFPDM, BillRemark,
		/// MobilePhone, the Customer* fields and the KPR/SKR/FHR user names. A missing server URL
		/// or key, or a failed stored procedure, throws to the caller. Once the try block starts,
		/// any exception is turned into ReturnCode -200 with the last raw response as ReturnMsg.
		/// </summary>
		public DZFPResponse PostDZFPBillInfoFJ(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID)
		{
			DZFPResponse dZFPResponse = new DZFPResponse();
			System.Collections.Generic.List<BillDetail> billDetails = new System.Collections.Generic.List<BillDetail>();
			string responseText = string.Empty;
			HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
			// CNullToStr turns null into "", so a null paymentIDs also selects the tax settings
			// found through preIDs.
			if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "")
			{
				houseTaxInfo = this.GetHouseTaxSetting2(preIDs, DBID);
			}
			else
			{
				houseTaxInfo = this.GetHouseTaxSetting(paymentIDs, DBID);
			}
			string appKey = string.Empty;
			string appID = string.Empty;
			COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
			appKey = houseTaxInfo.AppKey;
			appID = houseTaxInfo.AppID;
			// A key or ID stored in the house tax setting wins; the system parameter is read only
			// when that value is empty.
			if (string.IsNullOrEmpty(appKey))
			{
				appKey = systemParamValue.getParamValue("3035200605", "7");
			}
			if (string.IsNullOrEmpty(appID))
			{
				appID = systemParamValue.getParamValue("3035200605", "6");
			}
			// The server URL comes only from system parameters. Both checks below throw before any
			// database or HTTP work starts.
			string serverUrl = systemParamValue.getParamValue("3035200605", "5");
			if (string.IsNullOrEmpty(serverUrl))
			{
				throw new System.Exception("未设置税控电子开票服务器地址,参数[3035200605]");
			}
			if (string.IsNullOrEmpty(appKey) || string.IsNullOrEmpty(appID))
			{
				throw new System.Exception("未设置税控电子开票秘钥");
			}
			// The template holds bracketed placeholders such as [收费项目] and [仪表读数]. Each bill row
			// fills them in on its own copy.
			string remarkTemplate = COSystemLib.Base.PublicFuction.CNullToStr(systemParamValue.getParamValue("303534090", "1"));
			string invoiceXml = string.Empty;
			string itemsXml = string.Empty;
			string requestXml = string.Empty;
			// The sign applies to every row and to the header. Once a negative row sets it to -1,
			// it stays -1 for all following rows, the totals and the remark choice.
			int sign = 1;
			string remark = "";
			decimal totalNotTax = new decimal(0);
			decimal totalTax = new decimal(0);
			decimal totalWithTax = new decimal(0);
			string invoiceType = "0";
			string itemRemarks = "";
			System.Data.DataTable dataTable = new System.Data.DataTable();
			COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
			parameterList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
			parameterList.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
			parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
			// A DBID above 1 routes the procedure to a sub-database through a decrypted connection
			// string. The same DBID is later passed to the save methods.
			if (DBID > 1)
			{
				string connString = this.SubConnStringRouteByDBID(DBID);
				System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
				returnCode = COSystemLib.DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", parameterList, dataTable);
			}
			else
			{
				returnCode = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameterList, dataTable);
			}
			// Only a return code above zero counts as success. Anything else throws with the code
			// appended.
			if (returnCode.Code > 0)
			{
				// A global switch: when it returns 0, item names leave out the CalcDate suffix.
				int showCalc = this.IsShowCalc2();
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					System.Data.DataRow dataRow = dataTable.Rows[i];
					decimal billFund = COSystemLib.Base.PublicFuction.CNullToDec(dataRow["BillFund"]);
					// When an original invoice number is set, positive amounts are flipped. For
					// example, BillFund 120 becomes -120, which then sets sign -1 and KPLX "1".
					if (billFund > new decimal(0) && COSystemLib.Base.PublicFuction.CNullToStr(this.YFPHM) != "")
					{
						billFund = new decimal(0) - billFund;
					}
					if (billFund < new decimal(0))
					{
						sign = -1;
						invoiceType = "1";
					}
					// Converts a percent to a fraction with two decimals. For example, TaxRate 6
					// becomes "0.06".
					string taxRate = (COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxRate"]) / new decimal(100)).ToString("0.00");
					string itemName = COSystemLib.Base.PublicFuction.CNullToStr(dataRow["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(dataRow["CalcDate"]);
					if (showCalc == 0)
					{
						itemName = COSystemLib.Base.PublicFuction.CNullToStr(dataRow["ChargeItemName"]);
					}
					// A CalcDate of "-" also drops the suffix, whatever the switch says.
					if (COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["CalcDate"]) == "-")
					{
						itemName = COSystemLib.Base.PublicFuction.CNullToStr(dataRow["ChargeItemName"]);
					}
					// Quantity carries the sign and the unit price stays unsigned, so quantity ×
					// price equals the amount. For example, NotTaxAmount 100, TaxAmount 6 and sign
					// -1 give XMSL -1, XMDJ 100.00, XMJE -100.00 and SE -6.00.
					itemsXml = itemsXml + "<COMMON_FPKJ_XMXX>" + this.getXmlNode("FPHXZ", "0") + this.getXmlNode("SPBM", COSystemLib.Base.PublicFuction.CNullToStr(dataRow["GoodsTaxNo"])) + this.getXmlNode("ZXBM", "01") + this.getXmlNode("YHZCBS", "0") + this.getXmlNode("LSLBS", "") + this.getXmlNode("ZZSTSGL", "") + this.getXmlNode("XMMC", itemName) + this.getXmlNode("GGXH", "") + this.getXmlNode("DW", "") + this.getXmlNode("XMSL", sign.ToString()) + this.getXmlNode("XMDJ", COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]).ToString("0.00")) + this.getXmlNode("XMJE", (COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]) * sign).ToString("0.00")) + this.getXmlNode("SL", taxRate) + this.getXmlNode("SE", (COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxAmount"]) * sign).ToString("0.00")) + "</COMMON_FPKJ_XMXX>";
					// Starts from a fresh copy of the template so placeholders replaced for one
					// row don't carry into the next.
					string itemRemark = remarkTemplate;
					// With a positive usage, the readings replace [仪表读数]. Otherwise the
					// placeholder is removed together with one adjacent comma, trying the
					// leading-comma form first.
					if (COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["UseDegrees"]) > new decimal(0))
					{
						string readings = "上期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["UseDegrees"]).ToString("0.00");
						itemRemark = itemRemark.Replace("[仪表读数]", readings);
					}
					else
					{
						if (itemRemark.Contains(",[仪表读数]"))
						{
							itemRemark = itemRemark.Replace(",[仪表读数]", "");
						}
						else
						{
							itemRemark = itemRemark.Replace("[仪表读数],", "");
						}
					}
					// The period is appended to the item name only when the template has no [计费周期]
					// of its own. This keeps the period from appearing twice.
					if (this.IsShowCalc(COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["ChargeItem"])) == 1 && !itemRemark.Contains("[计费周期]"))
					{
						itemRemark = itemRemark.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["CalcDate"]));
					}
					else
					{
						itemRemark = itemRemark.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["ChargeItemName"]));
					}
					itemRemark = itemRemark.Replace("[计费周期]", COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["CalcDate"]));
					// Price is inserted as stored text, while the other numbers are formatted to
					// two decimals.
					itemRemark = itemRemark.Replace("[单价]", "单价:" + COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[i]["Price"]));
					itemRemark = itemRemark.Replace("[面积/用量]", "面积/用量:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["Amount"]).ToString("0.00"));
					itemRemark = itemRemark.Replace("[房间计费面积]", "计费面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["ChargeArea"]).ToString("0.00"));
					itemRemark = itemRemark.Replace("[面积]", "面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["Amount"]).ToString("0.00"));
					// Uses the row's BillFund as stored, not the sign-flipped local value.
					itemRemark = itemRemark.Replace("[金额]", "金额:" + COSystemLib.Base.PublicFuction.CNullToDec(dataTable.Rows[i]["BillFund"]).ToString("0.00"));
					// [房产全称], survives only in the first row's remark, so the house list at the
					// remark assembly below is inserted once.
					if (i > 0)
					{
						itemRemark = itemRemark.Replace("[房产全称],", "");
					}
					// Each row remark ends with ";". The final one is trimmed before the remark is
					// used.
					itemRemarks = itemRemarks + itemRemark + ";";
					// Totals accumulate signed values. For example, rows 100+6 and 50+3 with sign
					// 1 give HJJE 150, HJSE 9 and JSHJ 159.
					totalNotTax += COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]) * (decimal)sign;
					totalTax += COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxAmount"]) * (decimal)sign;
					totalWithTax += (COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxAmount"])) * (decimal)sign;
					// These detail records are saved only after the server reports success or a
					// pending state.
					BillDetail billDetail = new BillDetail
					{
						GoodsTaxNo = COSystemLib.Base.PublicFuction.CNullToStr(dataRow["GoodsTaxNo"]),
						SPMC = itemName,
						XMDJ = COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]).ToString("0.00"),
						XMSL = sign.ToString(),
						NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dataRow["NotTaxAmount"]) * (decimal)sign,
						TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxAmount"]) * (decimal)sign,
						TaxRate = COSystemLib.Base.PublicFuction.CNullToDec(dataRow["TaxRate"])
					};
					billDetails.Add(billDetail);
				}
			}
			else
			{
				throw new System.Exception("获取电子发票开票数据失败:" + returnCode.Code);
			}
			// The generated remark is used only for payment-based bills with no BillRemark.
			// Otherwise BillRemark is used as is, even when empty.
			if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) != "" && COSystemLib.Base.PublicFuction.CNullToStr(this.BillRemark) == "")
			{
				if (itemRemarks != "")
				{
					itemRemarks = itemRemarks.Substring(0, itemRemarks.Length - 1);
				}
				remark = itemRemarks.Replace("[房产全称],", this.GetHouseList(paymentIDs, DBID) + ";");
			}
			else
			{
				remark = COSystemLib.Base.PublicFuction.CNullToStr(this.BillRemark);
			}
			// A negative invoice replaces the whole remark with a reference to the original
			// invoice code and number.
			if (sign == -1)
			{
				remark = "对应正数发票代码:" + COSystemLib.Base.PublicFuction.CNullToStr(this.YFPDM) + "号码:" + COSystemLib.Base.PublicFuction.CNullToStr(this.YFPHM);
			}
			// Keeps at most the first 100 characters of whichever remark was chosen.
			if (remark.Length > 100)
			{
				remark = remark.Substring(0, 100);
			}
			// Shortens the instance field itself, so the 13-character value remains for later uses
			// of this object.
			if (COSystemLib.Base.PublicFuction.CNullToStr(this.MobilePhone).Length > 13)
			{
				this.MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(this.MobilePhone).Substring(0, 13);
			}
			// Each of KPR, SKR and FHR falls back from the explicit name to the current system
			// user name, then to "admin". The header totals are the signed sums from the loop.
			invoiceXml = invoiceXml + "<?xml version=\"1.0\" encoding=\"gbk\"?>" + "<business id=\"FPKJ\" comment=\"发票开具\">" + "<REQUEST_COMMON_FPKJ class=\" REQUEST_COMMON_FPKJ\">" + "<COMMON_FPKJ_FPT class=\"COMMON_FPKJ_FPT\">" + this.getXmlNode("FPQQLSH", FPQQLSH) + this.getXmlNode("ORDERID", FPQQLSH) + this.getXmlNode("KPLX", invoiceType) + this.getXmlNode("BMB_BBH", "12.0") + this.getXmlNode("ZSFS", "0") + this.getXmlNode("TSPZ", "00") + this.getXmlNode("XSF_NSRSBH", houseTaxInfo.TaxNo) + this.getXmlNode("XSF_MC", houseTaxInfo.CompanyName) + this.getXmlNode("XSF_DZDH", houseTaxInfo.Address + houseTaxInfo.LinkPhone) + this.getXmlNode("XSF_YHZH", houseTaxInfo.BankName + houseTaxInfo.BankNo) + this.getXmlNode("XSF_LXFS", "") + this.getXmlNode("GMF_NSRSBH", "00") + this.getXmlNode("GMF_MC", billTitle) + this.getXmlNode("GMF_DZDH", COSystemLib.Base.PublicFuction.CNullToStr(this.CustomerAddressPhone)) + this.getXmlNode("GMF_YHZH", COSystemLib.Base.PublicFuction.CNullToStr(this.CustomerBankAccount)) + this.getXmlNode("GMF_LXFS", "") + this.getXmlNode("KPR", (COSystemLib.Base.PublicFuction.CNullToStr(this.KPRUserName) == "") ? ((COSystemLib.Base.PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "") ? "admin" : COSystemLib.Ado.SystemUsers.UserName) : COSystemLib.Base.PublicFuction.CNullToStr(this.KPRUserName)) + this.getXmlNode("SKR", (COSystemLib.Base.PublicFuction.CNullToStr(this.SKRUserName) == "") ? ((COSystemLib.Base.PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "") ? "admin" : COSystemLib.Ado.SystemUsers.UserName) : COSystemLib.Base.PublicFuction.CNullToStr(this.SKRUserName)) + this.getXmlNode("FHR", (COSystemLib.Base.PublicFuction.CNullToStr(this.FHRUserName) == "") ? ((COSystemLib.Base.PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "") ? "admin" : COSystemLib.Ado.SystemUsers.UserName) : COSystemLib.Base.PublicFuction.CNullToStr(this.FHRUserName)) + this.getXmlNode("GMF_LXFS", "") + this.getXmlNode("GMF_LXFS", "") + this.getXmlNode("GMF_LXFS", (COSystemLib.Base.PublicFuction.CNullToStr(this.KPRUserName) == "") ? ((COSystemLib.Base.PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "") ? "admin" : COSystemLib.Ado.SystemUsers.UserName) : COSystemLib.Base.PublicFuction.CNullToStr(this.KPRUserName)) + this.getXmlNode("YFP_DM", COSystemLib.Base.PublicFuction.CNullToStr(this.YFPDM)) + this.getXmlNode("YFP_HM", COSystemLib.Base.PublicFuction.CNullToStr(this.YFPHM)) + this.getXmlNode("JSHJ", totalWithTax.ToString("0.00")) + this.getXmlNode("HJJE", totalNotTax.ToString("0.00")) + this.getXmlNode("HJSE", totalTax.ToString("0.00")) + this.getXmlNode("KCE", "0") + this.getXmlNode("BZ", remark) + "</COMMON_FPKJ_FPT>";
			string invoiceHead = invoiceXml;
			// The size attribute uses the row count, which matches the number of item nodes
			// because every row appended exactly one.
			invoiceXml = string.Concat(new object[]
			{
				invoiceHead,
				"<COMMON_FPKJ_XMXXS class=\"COMMON_FPKJ_XMXX\" size=\"",
				dataTable.Rows.Count,
				"\">"
			});
			invoiceXml += itemsXml;
			invoiceXml += "</COMMON_FPKJ_XMXXS>";
			invoiceXml += "</REQUEST_COMMON_FPKJ >";
			invoiceXml += "</business>";
			requestXml = "<?xml version=\"1.0\" encoding=\"gbk\"?>";
			// JQBH carries appID, AppID carries the seller tax number and Access_Token carries
			// appKey. The whole invoice XML goes Base64-encoded inside FPXML.
			requestXml = requestXml + "<business id=\"DZFPKJ\" comment=\"电子发票开具\">" + "<body yylxdm=\"1\">" + "<input>" + this.getXmlNode("JQBH", appID) + this.getXmlNode("DIRECT", "4") + this.getXmlNode("AppID", houseTaxInfo.TaxNo) + this.getXmlNode("Access_Token", appKey);
			requestXml = requestXml + this.getXmlNode("XSF_LXFS", houseTaxInfo.LinkPhone) + this.getXmlNode("GMF_LXFS", COSystemLib.Base.PublicFuction.CNullToStr(this.CustomerAddressPhone));
			requestXml += "<FPXML>";
			requestXml += this.ToBase64String(invoiceXml);
			requestXml += "</FPXML>";
			requestXml += this.getXmlNode("SKType", "0");
			requestXml = requestXml + this.getXmlNode("BussinessID", "FPKJ") + "</input>" + "</body>" + "</business>";
			// The logged copy swaps the token node for asterisks. This works only because
			// getXmlNode yields the same text here as in the request.
			string requestLog = requestXml.Replace(this.getXmlNode("Access_Token", appKey), this.getXmlNode("Access_Token", "******"));
			dbLog.LogMessage("电子发票开票请求:" + serverUrl + "?Request=" + requestLog);
			this.InsertSystemLog("电子发票开票请求:" + serverUrl + "?Request=" + requestLog);
			dbLog.LogMessage("电子发票开票请求:" + serverUrl + "?Request=" + this.ToBase64String(requestLog));
			this.InsertSystemLog("电子发票开票请求:" + serverUrl + "?Request=" + this.ToBase64String(requestLog));
			// Starts as a non-success code, so a failure before parsing can't look like success.
			string returnCodeText = "9999";
			string returnedSerialNo = "";
			try
			{
				// The body is the Base64 of the request, URL-encoded as UTF-8.
				string requestContent = System.Web.HttpUtility.UrlEncode(this.ToBase64String(requestXml), System.Text.Encoding.UTF8);
				responseText = COSystemLib.Base.DoHttpPost.DoPost(requestContent, serverUrl, "text/xml");
				dbLog.LogMessage("电子发票开票返回:" + responseText);
				this.InsertSystemLog("电子发票开票返回:" + responseText);
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(responseText);
				// If the response lacks any of these nodes, SelectSingleNode returns null and
				// InnerText throws. The catch then turns that into -200.
				returnCodeText = xmlDocument.DocumentElement.SelectSingleNode("RETURNCODE").InnerText;
				returnedSerialNo = xmlDocument.DocumentElement.SelectSingleNode("FPQQLSH").InnerText;
				string invoiceCode = xmlDocument.DocumentElement.SelectSingleNode("FP_DM").InnerText;
				string invoiceNumber = xmlDocument.DocumentElement.SelectSingleNode("FP_HM").InnerText;
				string invoiceDate = xmlDocument.DocumentElement.SelectSingleNode("KPRQ").InnerText;
				// Only "0000" or "0" from the issue call leads to the download step. Any other
				// code goes straight to DealResponse51 with the issue response.
				if (returnCodeText == "0000" || returnCodeText == "0")
				{
					// The download payload names one invoice by code, number, total with tax and
					// issue date. It is Base64-wrapped into a DZFPXZ request with DIRECT "3".
					string downloadData = "";
					downloadData += "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
					downloadData += "<business id=\"FPCFDZDZPT\">";
					downloadData += "<body>";
					downloadData += "<input>";
					downloadData += "<fpxx count=\"1\">";
					downloadData += "<group xh=\"1\">";
					downloadData += this.getXmlNode("fpdm", invoiceCode);
					downloadData += this.getXmlNode("fphm", invoiceNumber);
					downloadData += this.getXmlNode("jshj", totalWithTax.ToString("0.00"));
					downloadData += this.getXmlNode("kprq", invoiceDate);
					downloadData += "</group>";
					downloadData += "</fpxx>";
					downloadData += "</input>";
					downloadData += "</body>";
					downloadData += "</business>";
					string downloadXml = "";
					downloadXml = "<?xml version=\"1.0\" encoding=\"gbk\"?>";
					downloadXml = downloadXml + "<business id=\"DZFPXZ\" comment=\"电子发票下载\">" + "<body yylxdm=\"1\">" + "<input>" + this.getXmlNode("NSRSBH", houseTaxInfo.TaxNo);
					downloadXml += this.getXmlNode("XSF_MC", houseTaxInfo.CompanyName);
					downloadXml += this.getXmlNode("JQBH", appID);
					downloadXml += this.getXmlNode("DIRECT", "3");
					downloadXml += "<FPXML>";
					downloadXml += this.ToBase64String(downloadData);
					downloadXml += "</FPXML>";
					downloadXml += "</input>";
					downloadXml += "</body>";
					downloadXml += "</business>";
					// The wait between attempts in seconds, read from a system parameter. It
					// defaults to 2 when the parameter is missing or not positive.
					int retryDelay = (COSystemLib.Base.PublicFuction.CNullToInt(systemParamValue.getParamValue("3035200625", "1")) > 0) ? COSystemLib.Base.PublicFuction.CNullToInt(systemParamValue.getParamValue("3035200625", "1")) : 2;
					// Makes up to five attempts. On success, setting i to 5 ends the loop. Codes
					// 0001, 0002, 1003 and 2003 wait before retrying; other codes retry at once.
					// With a delay of 2, four pending replies add 8 seconds of sleep.
					for (int i = 0; i < 5; i++)
					{
						dbLog.LogMessage("电子发票查询请求:" + serverUrl + "?Request=" + downloadXml);
						this.InsertSystemLog("电子发票查询请求:" + serverUrl + "?Request=" + downloadXml);
						dbLog.LogMessage("电子发票查询请求:" + serverUrl + "?Request=" + this.ToBase64String(downloadXml));
						this.InsertSystemLog("电子发票查询请求:" + serverUrl + "?Request=" + this.ToBase64String(downloadXml));
						string downloadContent = System.Web.HttpUtility.UrlEncode(this.ToBase64String(downloadXml), System.Text.Encoding.UTF8);
						responseText = COSystemLib.Base.DoHttpPost.DoPost(downloadContent, serverUrl, "text/xml");
						dbLog.LogMessage("电子发票开票返回:" + responseText);
						this.InsertSystemLog("电子发票开票返回:" + responseText);
						System.Xml.XmlDocument downloadDocument = new System.Xml.XmlDocument();
						downloadDocument.XmlResolver = null;
						downloadDocument.LoadXml(responseText);
						// Download replies report status in CODE rather than RETURNCODE.
						// responseText is overwritten on each attempt, so only the last reply is
						// kept.
						returnCodeText = downloadDocument.DocumentElement.SelectSingleNode("CODE").InnerText;
						if (returnCodeText == "0000" || returnCodeText == "0")
						{
							i = 5;
						}
						else
						{
							if (returnCodeText == "0001" || returnCodeText == "0002" || returnCodeText == "1003" || returnCodeText == "2003")
							{
								System.Threading.Thread.Sleep(retryDelay * 1000);
							}
						}
					}
				}
				// Fills the response from the last reply received: the issue reply if issuing
				// failed, otherwise the last download reply.
				this.DealResponse51(responseText, dZFPResponse);
				if (dZFPResponse.ReturnCode == 0)
				{
					// Saves the bill with status 1, including appKey and the serial number the
					// server returned. Lines are saved only when a positive ID comes back.
					long billID = this.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, this.CustomerTaxCode, this.CustomerAddressPhone, this.CustomerBankAccount, returnedSerialNo, FPQQLSH, houseTaxInfo.TaxNo, appKey, remark, 1, DBID);
					if (billID > 0L)
					{
						this.SaveBillDetail(billDetails, billID, DBID);
					}
				}
				else
				{
					// For the pending codes, excluding 2003, the bill is saved with status 0 and
					// the session ID is deleted.
					if (returnCodeText == "0001" || returnCodeText == "0002" || returnCodeText == "1003")
					{
						long pendingBillID = this.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, this.CustomerTaxCode, this.CustomerAddressPhone, this.CustomerBankAccount, returnedSerialNo, FPQQLSH, houseTaxInfo.TaxNo, appKey, remark, 0, DBID);
						if (pendingBillID > 0L)
						{
							this.SaveBillDetail(billDetails, pendingBillID, DBID);
						}
						this.DeleteSessionID(SessionID);
					}
				}
				// Throwing here sends control to the catch, so the caller gets -200 and the raw
				// response rather than ReturnMsg.
				if (dZFPResponse.ReturnCode != 0)
				{
					throw new System.Exception(dZFPResponse.ReturnMsg);
				}
			}
			catch (System.Exception)
			{
				// Overwrites ReturnMsg with the last raw response, which is empty if the first
				// post failed.
				dZFPResponse.ReturnCode = -200;
				dZFPResponse.ReturnMsg = responseText;
			}
			return dZFPResponse;
		}
		/// <summary>
		/// Reads the stored invoice row for the serial number and passes its three XML columns,
		/// remark, tax number and detail count to WHHZMDealResponse2. Returns "" when no row
		/// exists, and uses only the first row when there are several.
		/// </summary>
		public string FPCFDZDZPT(string FPQQLSH)
		{
			string result = "";
			System.Data.DataTable dataTable = this.QueryElectricKpInfo(FPQQLSH);
			if (dataTable.Rows.Count > 0)
			{
				string resultemp = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["Xml1"]);
				string origXml = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["Xml2"]);
				string origXml2 = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["Xml3"]);
				string remark = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["Remark"]);
				// Holds the TaxNo column despite its name.
				string appID = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["TaxNo"]);
				int detailCount = this.QueryElectricKpCount(FPQQLSH);
				WHHZMResponse wHHZMResponse = new WHHZMResponse();
				result = this.WHHZMDealResponse2(resultemp, wHHZMResponse, origXml, origXml2, appID, FPQQLSH, detailCount, remark);
			}
			return result;
		}
		/// <summary>
		/// Encrypts a JSON object carrying the serial number in GJC1 with AES under appKey and
		/// sends it through dzfpQQz with the seller tax number in QYSH. Returns PDFURL on
		/// RETURNCODE "0000" and throws RETURNMSG otherwise. Nothing is caught here.
		/// </summary>
		public string FPCFDZDZPT(string Fpqqlsh, long BillUsedID)
		{
			string result = "";
			HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
			houseTaxInfo = this.GetHouseTaxSetting(BillUsedID);
			string appKey = string.Empty;
			COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
			appKey = houseTaxInfo.AppKey;
			if (string.IsNullOrEmpty(appKey))
			{
				appKey = systemParamValue.getParamValue("3035200605", "7");
			}
			SzAisinoDzfp szAisinoDzfp = new SzAisinoDzfp();
			SzAisinoDzfpQQz szAisinoDzfpQQz = new SzAisinoDzfpQQz();
			szAisinoDzfpQQz.GJC1 = Fpqqlsh;
			string value = Newtonsoft.Json.JsonConvert.SerializeObject(szAisinoDzfpQQz);
			dbLog.LogMessage("电子发票签章CONTENT加密前内容:" + value);
			this.InsertSystemLog("电子发票签章CONTENT加密前内容:" + value);
			string content = EncryptByAES(value, appKey);
			szAisinoDzfp.CONTENT = content;
			szAisinoDzfp.QYSH = houseTaxInfo.TaxNo;
			string request = Newtonsoft.Json.JsonConvert.SerializeObject(szAisinoDzfp);
			dbLog.LogMessage("电子发票签章请求:" + request);
			this.InsertSystemLog("电子发票签章请求:" + request);
			WyglClass.szAisinoDzfp.SzAisinoDzfpCommServicePortTypeClient szAisinoDzfpCommServicePortTypeClient = new WyglClass.szAisinoDzfp.SzAisinoDzfpCommServicePortTypeClient();
			string response = szAisinoDzfpCommServicePortTypeClient.dzfpQQz(request);
			dbLog.LogMessage("电子发票签章返回:" + response);
			this.InsertSystemLog("电子发票签章返回:" + response);
			// The reply is a JSON array and only its first element is read. An empty array makes
			// the index throw to the caller.
			System.Collections.Generic.List<SzAisinoDzfpResult> results = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<SzAisinoDzfpResult>>(response);
			SzAisinoDzfpResult szAisinoDzfpResult = results[0];
			if (szAisinoDzfpResult.RETURNCODE == "0000")
			{
				result = szAisinoDzfpResult.PDFURL;
			}
			else
			{
				throw new System.Exception(szAisinoDzfpResult.RETURNMSG);
			}
			return result;
		}
		/// <summary>
		/// Resolves settings the same way PostDZFPBillInfoFJ does but always uses DBID 0, then
		/// sends the same encrypted request through dzfpQKpQz. Returns the whole result, or throws
		/// RETURNMSG on any code other than "0000".
		/// </summary>
		public SzAisinoDzfpResult DzfpQKpQz(string Fpqqlsh, string paymentIDs, string preIDs)
		{
			HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
			if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "")
			{
				houseTaxInfo = this.GetHouseTaxSetting2(preIDs, 0);
			}
			else
			{
				houseTaxInfo = this.GetHouseTaxSetting(paymentIDs, 0);
			}
			string appKey = string.Empty;
			COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
			appKey = houseTaxInfo.AppKey;
			if (string.IsNullOrEmpty(appKey))
			{
				appKey = systemParamValue.getParamValue("3035200605", "7");
			}
			SzAisinoDzfp szAisinoDzfp = new SzAisinoDzfp();
			SzAisinoDzfpQQz szAisinoDzfpQQz = new SzAisinoDzfpQQz();
			szAisinoDzfpQQz.GJC1 = Fpqqlsh;
			string value = Newtonsoft.Json.JsonConvert.SerializeObject(szAisinoDzfpQQz);
			dbLog.LogMessage("电子发票查询CONTENT加密前内容:" + value);
			this.InsertSystemLog("电子发票查询CONTENT加密前内容:" + value);
			string content = EncryptByAES(value, appKey);
			szAisinoDzfp.CONTENT = content;
			szAisinoDzfp.QYSH = houseTaxInfo.TaxNo;
			string request = Newtonsoft.Json.JsonConvert.SerializeObject(szAisinoDzfp);
			dbLog.LogMessage("电子发票查询请求:" + request);
			this.InsertSystemLog("电子发票查询请求:" + request);
			WyglClass.szAisinoDzfp.SzAisinoDzfpCommServicePortTypeClient szAisinoDzfpCommServicePortTypeClient = new WyglClass.szAisinoDzfp.SzAisinoDzfpCommServicePortTypeClient();
			string response = szAisinoDzfpCommServicePortTypeClient.dzfpQKpQz(request);
			dbLog.LogMessage("电子发票查询返回:" + response);
			this.InsertSystemLog("电子发票查询返回:" + response);
			System.Collections.Generic.List<SzAisinoDzfpResult> results = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<SzAisinoDzfpResult>>(response);
			SzAisinoDzfpResult szAisinoDzfpResult = results[0];
			if (szAisinoDzfpResult.RETURNCODE != "0000")
			{
				throw new System.Exception(szAisinoDzfpResult.RETURNMSG);
			}
			return szAisinoDzfpResult;
		}
		/// <summary>
		/// Returns every column of the rows matching OrderNo on the default connection. The nolock
		/// hint may read uncommitted rows.
		/// </summary>
		public System.Data.DataTable QueryElectricKpInfo(string FPQQLSH)
		{
			System.Data.DataTable dataTable = new System.Data.DataTable();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FPQQLSH));
			string sqlString = " select * from Bill_DzBillInfo with(nolock) where OrderNo=@OrderNo";
			COSystemLib.DataSource.Query(sqlString, parameterList, dataTable);
			return dataTable;
		}
		/// <summary>
		/// Counts detail rows under every Bill_DzBillInfo row with this OrderNo. Returns 0 when
		/// there are none.
		/// </summary>
		public int QueryElectricKpCount(string FPQQLSH)
		{
			int result = 0;
			System.Data.DataTable dataTable = new System.Data.DataTable();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FPQQLSH));
			string sqlString = " select COUNT(1) from Bill_DzBillInfoDetail with(nolock) where DzID in (select ID from Bill_DzBillInfo with(nolock)  where OrderNo=@OrderNo)";
			COSystemLib.DataSource.Query(sqlString, parameterList, dataTable);
			if (dataTable.Rows.Count > 0)
			{
				result = COSystemLib.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
			}
			return result;
		}
		/// <summary>
		/// Returns the first non-empty RefOrderNo for the OrderNo, or "". Rows whose RefOrderNo is
		/// NULL also fail the != '' test and are skipped.
		/// </summary>
		public string IsRefOrderNo(string FPQQLSH)
		{
			string result = "";
			System.Data.DataTable dataTable = new System.Data.DataTable();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FPQQLSH));
			string sqlString = " select RefOrderNo from Bill_DzBillInfo with(nolock) where RefOrderNo!='' and OrderNo=@OrderNo";
			COSystemLib.DataSource.Query(sqlString, parameterList, dataTable);
			if (dataTable.Rows.Count > 0)
			{
				result = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0][0]);
			}
			return result;
		}
		/// <summary>
		/// Same lookup, run on the caller's connection, for example one routed to a sub-database.
		/// </summary>
		public string IsRefOrderNo(string FPQQLSH, System.Data.SqlClient.SqlConnection conn)
		{
			string result = "";
			System.Data.DataTable dataTable = new System.Data.DataTable();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FPQQLSH));
			string sqlString = " select RefOrderNo from Bill_DzBillInfo with(nolock) where RefOrderNo!='' and OrderNo=@OrderNo";
			COSystemLib.DataSource.Query(conn, sqlString, parameterList, dataTable);
			if (dataTable.Rows.Count > 0)
			{
				result = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0][0]);
			}
			return result;
		}
		/// <summary>
		/// Updates every row with this OrderNo through the generic query call. When no row matches,
		/// nothing changes.
		/// </summary>
		public void SaveRefOrderNo(string FPQQLSH, string RefOrderNo)
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
			parameterList.addParameter("@RefOrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(RefOrderNo));
			parameterList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FPQQLSH));
			string sqlString = " update Bill_DzBillInfo set RefOrderNo=@RefOrderNo where OrderNo=@OrderNo";
			COSystemLib.DataSource.Query(sqlString, parameterList, dt);
		}
		/// <summary>
		/// Forwards to the larger overload and fills the extra arguments with empty strings and 0L.
		/// </summary>
		public string PostBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID, int IsAlipayCharge, int invType)
		{
			return this.PostBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID, "", IsAlipayCharge, invType, "", "", "", "", 0L, "", "");
		}
	}
}
