/*
 * Backs the charge bill-entry screens and a scheduled job. It pages through charges still waiting
 * for a bill, saves or cancels bill entries through stored procedures, and reads bill-type,
 * auto-number and customer lookups. Filters and bill details travel as strings: records are split
 * on '§' and fields on '∝'. ConditionToDict turns a filter string into a key map, while the save
 * paths read fields by position. SysBillDataForAj walks precincts, builds a bill-info string for
 * each pending row and hands it to the eleven-argument SaveBillInput, which either issues an
 * electronic invoice through BillTax or falls back to the ReturnCode-returning SaveBillInput. The
 * class keeps no fields; methods that take a user ID use SystemUsers.UserID when that ID is zero.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Collections.Generic;
using Obtelix.ElecInvoice;


namespace WyglClass.Charge
{
    public class BillInput
    {
        #region 费用票据补录(BillInputsearch.aspx)
        /// <summary>
        /// Runs one page of the bill-entry search, returns its rows and passes the total row count
        /// out through total. Every key read below must exist in the condition string, or the
        /// dictionary indexer throws; a null or empty condition gives a null map and fails at the
        /// first lookup. isAuto is not used in the query, only parsed and handed back.
        /// </summary>
        public DataTable QueryBillInput(string condition, int pageSize, int curPage, out int total,out int isAuto)
        {
            total = 0;
            Dictionary<string, string> dict = ConditionToDict(condition);
            isAuto = PublicFuction.CNullToInt(dict["IsAuto"]);
            ParameterList paras = new ParameterList();
            paras.addParameter("@BillNo", SqlDbType.VarChar, 255, PublicFuction.CNullToStr(dict["BillNo"]).Trim());
            paras.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dict["HouseID"]));
            paras.addParameter("@MutliHouseID", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dict["MutliHouseID"]));
            paras.addParameter("@HouseName", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dict["HouseName"]).Trim());
            paras.addParameter("@CustomerName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dict["CustomerName"]).Trim());
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paras.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["CalType"]));
            paras.addParameter("@IsBillInput", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["IsBillInput"]));
            paras.addParameter("@PayChannel", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["PayChannel"]));
            paras.addParameter("@PayType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["PayType"]));
            paras.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["BusinessType"]));
            // Date bounds go in as trimmed text sized for ten characters, the length of a
            // yyyy-MM-dd value.
            paras.addParameter("@BeginPayDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["BeginPayDate"]).Trim());
            paras.addParameter("@EndPayDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["EndPayDate"]).Trim());
            paras.addParameter("@BeginShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["BeginShouldChargeDate"]).Trim());
            paras.addParameter("@EndShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["EndShouldChargeDate"]).Trim());
            paras.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["CalcStartDate"]).Trim());
            paras.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["CalcEndDate"]).Trim());
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@CurPage", SqlDbType.Int, 4, curPage);

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // A CalType of 2 switches to the orders search procedure; every other value uses the
            // general search, and both receive the same parameter set.
            if (PublicFuction.CNullToInt(dict["CalType"]) == 2)
            {
                DataSource.RunProc("Wygl_Bill_InputSearchOrders", paras, ds);
            }
            else 
            {
                DataSource.RunProc("Wygl_Bill_InputSearch", paras, ds);
            }
            
            // The result is used only when exactly two tables come back: the first holds the page
            // of rows and the first cell of the second holds the total. Any other shape leaves an
            // empty table and a total of 0.
            if (ds != null && ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// Saves bill details for the selected charges through Wygl_Bill_InputSave, then passes the
        /// result on. When CompanyID is 2 and rows came back, the collected payment IDs go to the
        /// export interface; otherwise, when IsKP is 0, the first bill-info record starts an
        /// electronic receipt. Any exception, including a bill-info record with fewer than four '∝'
        /// fields, is logged and reported as Code -100 with the message in Summary.
        /// </summary>
        public ReturnCode SaveBillInput(int PayChannel, string calType, string ids, string  AlipayIDs, int BusinessType, string billInfo, string billRemark, string billTitle = "", string BillUsedDate = "", long UserID = 0, int IsKP = 0)
        {
            string paramValue = new SystemParamValue().getParamValue("303545125", "1");
            // A UserID of 0 falls back to the session user, and that user is then sent both to the
            // procedure and to the export call.
            if (UserID == 0)
            {
                UserID = SystemUsers.UserID;
            }


            ReturnCode rCode = new ReturnCode();
            try {
                ParameterList paras = new ParameterList();
                paras.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
                paras.addParameter("@AlipayIDs", SqlDbType.VarChar, 0, AlipayIDs);
                paras.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                paras.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(calType));
                paras.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(BusinessType));
                paras.addParameter("@BillInfo", SqlDbType.NText, -1, PublicFuction.CNullToStr(billInfo));
                paras.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billRemark));
                paras.addParameter("@BillTitle", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billTitle));
                paras.addParameter("@BillUsedDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillUsedDate));
                paras.addParameter("@PayChannel", SqlDbType.Int, 0, PayChannel);

                DataTable dt = new DataTable();
                rCode = DataSource.RunProc("Wygl_Bill_InputSave", paras, dt);
                // On a negative code, the procedure's first returned cell, when present, replaces
                // Summary so the caller sees the procedure's own message.
                if (rCode.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rCode.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
                else
                {
                        // The else-if below also runs when CompanyID is 2 but no rows came back,
                        // so the receipt path is not limited to other companies.
                        if (SystemCompany.Company.CompanyID == 2 && dt.Rows.Count > 0)
                        {
                            //费用ID
                            string paymentID = "";
                            // Gathers each paymentID that converts to a positive number into a
                            // comma list. Example: rows 10, 0 and 12 give "10,12,", and the
                            // trailing comma is then cut, leaving "10,12".
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (PublicFuction.CNullToInt64(dt.Rows[i]["paymentID"]) > 0)
                                {
                                    paymentID += PublicFuction.CNullToStr(dt.Rows[i]["paymentID"]) + ",";
                                }
                            }
                            // Nothing is posted when no row had a positive paymentID.
                            if (paymentID != "")
                            {
                                paymentID = paymentID.Substring(0, paymentID.Length - 1);
                                ExportUFIDAForWygl uf = new ExportUFIDAForWygl();
                                uf.PostCWToInterface(paymentID, UserID);
                            }
                        }
                        else if (PublicFuction.CNullToInt(IsKP) == 0)
                        {
                            // Only the first '§' record is read, and fields 2, 1 and 3 of it are
                            // taken by position. A record with fewer than four fields throws and
                            // lands in the catch below. One receipt is started per call, however
                            // many records billInfo holds.
                            string[] prids = billInfo.Split('§');
                            ElecInvoiceReceiptNuoNuo invoice = new ElecInvoiceReceiptNuoNuo();
                            if (prids != null && prids.Length > 0)
                            {
                                string id = prids[0].Split('∝')[2]; //费用ID
                                string bizCodeNo = prids[0].Split('∝')[1]; //房屋Id
                                string billType = prids[0].Split('∝')[3];

                                invoice.CreateBill(id, billType, bizCodeNo, "", "","","","","");
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                rCode.Code = -100;
                rCode.Summary = PublicFuction.GetReplacedMessage("保存票据补录失败:" + ex.Message);
                new COSystemLib.Log.DBLogger().LogException(@"保存票据补录失败,Method=SaveBillInput()", ex);
            }
            return rCode;
        }

        /// <summary>
        /// Reads every bill type with its short name. A failed query is raised as an exception
        /// carrying the procedure summary.
        /// </summary>
        public DataTable GetBillNameInfo()
        {
            string strSql = @"select BillType, SimpleName from Bill_BillBookSerailRule  with (nolock) ";
            DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.Query(strSql, null, dt);
            if (rCode.Code < 0)
                throw new Exception(rCode.Summary);

            return dt;
        }

        /// <summary>
        /// Maps BillType to SimpleName. Dictionary.Add throws if two rows share a BillType, so bill
        /// types must be unique in the rule table for this to return.
        /// </summary>
        public Dictionary<string, string> GetBillNameDict()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            DataTable dtBillInfo = GetBillNameInfo();
            if (dtBillInfo != null && dtBillInfo.Rows.Count > 0)
            {
                string billType = string.Empty;
                string billName = string.Empty;
                for (int i = 0; i < dtBillInfo.Rows.Count; i++)
                {
                    billType = PublicFuction.CNullToStr(dtBillInfo.Rows[i]["BillType"]);
                    billName = PublicFuction.CNullToStr(dtBillInfo.Rows[i]["SimpleName"]);
                    ht.Add(billType, billName);
                }
            }
            return ht;
        }

        /// <summary>
        /// Maps each charge item ID to its BillTypes text. The query's return code is not read; the
        /// map is built from whatever rows dt holds, and a repeated ID makes Add throw.
        /// </summary>
        public Dictionary<string, string> GetChargeItemBillType()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            string strSql = @"select ID,BillTypes from Wygl_Charge_ChargeItem with (nolock)";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                string ID = string.Empty;
                string billType = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ID = PublicFuction.CNullToStr(dt.Rows[i]["ID"]);
                    billType = PublicFuction.CNullToStr(dt.Rows[i]["BillTypes"]);
                    ht.Add(ID, billType);
                }
            }
            return ht;
        }
        /// <summary>
        /// 押金对应票据类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetChargeItemDepositBillType()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            // Rows of one parameter type are aliased to ID and BillTypes so the loop matches
            // GetChargeItemBillType: ParamValue becomes the key and ParamTag the bill type.
            string strSql = @"select ParamValue ID,ParamTag BillTypes from System_ParamValue with (nolock) where ParamTypeID='30350004'";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                string ID = string.Empty;
                string billType = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ID = PublicFuction.CNullToStr(dt.Rows[i]["ID"]);
                    billType = PublicFuction.CNullToStr(dt.Rows[i]["BillTypes"]);
                    ht.Add(ID, billType);
                }
            }
            return ht;
        }

        /// <summary>
        /// Asks Charge_Bill_GetAutoBillNum for the next number of a bill type under the session
        /// user and returns the first cell of the first row. Both "no row" and any exception give
        /// an empty string, so callers must treat "" as "no number available".
        /// </summary>
        public String GetAutoBillNum(string billType)
        {
           string BillNum= string.Empty;
            DataTable dt = new DataTable();

            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paras.addParameter("@BillType", SqlDbType.VarChar, 10,billType);
            try
            {
                ReturnCode rCode = DataSource.RunProc("Charge_Bill_GetAutoBillNum", paras, dt);
                if (dt != null&&dt.Rows.Count>0)
                {
                    BillNum = dt.Rows[0][0].ToString() ;
                }
            }
            catch (Exception)
            {
            }
            return BillNum;
        }

        /// <summary>
        /// Uses the same procedure as GetAutoBillNum, but also passes house IDs and the numbers
        /// already used, and returns the whole result table. Exceptions are swallowed, so the
        /// caller may get an empty or partly filled table and should check Rows.Count, as
        /// SysBillDataForAj does.
        /// </summary>
        public DataTable GetAutoBillNumByHouseID(string billType, string HouseID, string BillUsedStr = "", long UserID=0)
        {
            // A non-empty BillUsedStr loses its last character, which is meant to be a trailing
            // separator. Example: "A1,A2," becomes "A1,A2"; an empty string skips this step.
            if (BillUsedStr.ToString()!="")
            {
                BillUsedStr = BillUsedStr.ToString().Substring(0, BillUsedStr.ToString().Length - 1);
            }
            DataTable dt = new DataTable();

            ParameterList paras = new ParameterList();
            // A zero UserID falls back to the session user. This lets the scheduled job pass the
            // user taken from each charge row instead.
            if (PublicFuction.CNullToInt64(UserID)==0)
            {
                paras.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            }
            else
            {
                paras.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            }
            paras.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            paras.addParameter("@HouseID", SqlDbType.VarChar, 2000, HouseID);
            paras.addParameter("@BillUsedStr", SqlDbType.VarChar, 0, BillUsedStr);
            try
            {
                ReturnCode rCode = DataSource.RunProc("Charge_Bill_GetAutoBillNum", paras, dt);
                return dt;
            }
            catch (Exception)
            {
            }
            return dt;
        }

        /// <summary>
        /// Turns a filter such as "BillNo∝A12§CalType∝2" into {BillNo: A12, CalType: 2}: records
        /// are split on '§', and key and value on '∝'. Empty records, such as one after a trailing
        /// '§', are skipped, a repeated key keeps its last value, fields past the second are
        /// ignored, and a record with no '∝' throws IndexOutOfRangeException. Null or empty input
        /// returns null, not an empty map.
        /// </summary>
        public Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> items = null;
            if (!string.IsNullOrEmpty(condition))
            {
                items = new Dictionary<string, string>();
                string[] arrtStr = condition.Split('§');
                foreach (string astr in arrtStr)
                {
                    if (!string.IsNullOrEmpty(astr))
                    {
                        string[] s = astr.Split('∝');
                        items[s[0]] = s[1];

                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Returns the ID of the first bill-used record matching number, type and code, or 0 when
        /// none matches. BillCode is compared through ISNULL, so an empty code matches stored NULL
        /// and empty codes alike.
        /// </summary>
        public int GetBillUsedID(string BillNum,int BillType,string BillCode)
        {
            string sqlText = "SELECT * FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum=@BillNum AND BillType=@BillType AND ISNULL(BillCode,'')=@BillCode";
            ParameterList paras = new ParameterList();
            paras.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNum));
            paras.addParameter("@BillType", SqlDbType.VarChar, 0, BillType.ToString());
            paras.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode));
            DataTable dt = new DataTable();
            DataSource.Query(sqlText, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
            return 0;
        }

        /// <summary>
        /// Cancels bill entries for the selected charges through Wygl_Bill_InputCanel. The result
        /// table carries the message: on a negative code its first cell replaces Summary, and on
        /// success its first cell, converted to int, replaces Code. Callers therefore read the
        /// procedure's own status from Code. Exceptions give Code -100 with a logged message.
        /// </summary>
        public ReturnCode SaveBillCanel(int PayChannel, string calType, string ids, string AlipayIDs, int BusinessType)
        {
            ReturnCode rCode = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
                paras.addParameter("@AlipayIDs", SqlDbType.VarChar, 0, AlipayIDs);
                paras.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                paras.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(calType));
                paras.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(BusinessType));
                paras.addParameter("@PayChannel", SqlDbType.Int, 0, PayChannel);
                DataTable dt = new DataTable();
                rCode = DataSource.RunProc("Wygl_Bill_InputCanel", paras, dt);
                if (rCode.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rCode.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
                else
                {
       
                    if (dt.Rows.Count > 0)
                    {
                        rCode.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    }
                }
            }
            catch (Exception ex)
            {
                rCode.Code = -100;
                rCode.Summary = PublicFuction.GetReplacedMessage("保存票据补录失败:" + ex.Message);
                new COSystemLib.Log.DBLogger().LogException(@"保存票据补录失败,Method=SaveBillCanel()", ex);
            }
            return rCode;
        }


        /// <summary>
        /// Scheduled job that issues bills for pending charges, one precinct at a time. For each
        /// precinct it runs Wygl_Bill_InputSearchSave_AJ with fixed filters, then builds a
        /// bill-info string for each returned row and calls the eleven-argument SaveBillInput. That
        /// method swallows its own errors, so one bad row does not stop the loop. An exception
        /// outside that call, such as a missing result column, ends the whole run.
        /// </summary>
        public void SysBillDataForAj()
        {
            SystemParamValue paramValue = new SystemParamValue();
            InsertSystemLog("进入方法,发票定时生成,方法SysBillDataForAj");
            #region 自动发票
            DataTable dtHousePrecinctID = new DataTable();
            // Precincts are CRM_HouseInfo rows with ResKind 1 that have a non-empty interface
            // attribute in scope '142'; DISTINCT lists each precinct once.
            string sql = "select DISTINCT a.ID PrecinctID from CRM_HouseInfo a WITH(NOLOCK)" +
                            @" inner join Wygl_Charge_K3Interface k3 on a.id = k3.AttributeKey
                            and AttributeScope='142' 
                            where a.ResKind = 1 and AttributeValue<>''";

            DataSource.Query(sql, null, dtHousePrecinctID);
            foreach (DataRow dr in dtHousePrecinctID.Rows)      
            {
                ReturnCode rCode = new ReturnCode();
                string proc = "Wygl_Bill_InputSearchSave_AJ";
                DataTable dt = new DataTable();

                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 0, dr["PrecinctID"]);
                paras.addParameter("@CalType", SqlDbType.VarChar, 10, "0");//缴费类型：0全部  1:收费单  2：预缴单
                paras.addParameter("@IsBillInput", SqlDbType.VarChar, 10, "0");
                paras.addParameter("@PayChannel", SqlDbType.VarChar, 0, -1);
                paras.addParameter("@PayType", SqlDbType.Int, 0, -1);
                paras.addParameter("@BusinessType", SqlDbType.Int, 0, 0);
                // Only page 1 with a page size of 5000 is requested; further pages are not fetched
                // in this run.
                paras.addParameter("@PageSize", SqlDbType.Int, 0, 5000);
                paras.addParameter("@CurPage", SqlDbType.Int, 0, 1);
                rCode = DataSource.RunProc(proc, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    InsertSystemLog("发票Wygl_Bill_InputSearchSave_AJ查询成功!");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string billType = PublicFuction.CNullToStr(dt.Rows[i]["BillType"]);//发票类型
                        string ids = PublicFuction.CNullToStr(dt.Rows[i]["ID"]);//默认返回收费费用ID
                        string AlipayIDs = PublicFuction.CNullToStr(dt.Rows[i]["AlipayIDList"]);// 返回分拆前预缴款ID
                        int PayChannel = PublicFuction.CNullToInt(dt.Rows[i]["PayChannel"]);//付款方式
                        string BillUsedDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        int DzTaxType = PublicFuction.CNullToInt(dt.Rows[i]["DzTaxType"]);
                        // UserID comes from the row, so numbering and saving use that user rather
                        // than the job's session user.
                        long UserID = PublicFuction.CNullToInt(dt.Rows[i]["UserID"]);
                        string CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        string HouseID = PublicFuction.CNullToStr(dt.Rows[i]["HouseID"]);
                        string BillInfo = "";
                        // A DzTaxType of 0 takes a number from the auto-number procedure for the
                        // row's house. Any other value leaves BillInfo empty and is passed on as
                        // InvType, which can send the row down the electronic invoice path.
                        if (DzTaxType == 0)
                        {
                            DataTable dtBillNum = new BillInput().GetAutoBillNumByHouseID(billType, HouseID, "", UserID);
                            if (dtBillNum.Rows.Count > 0)
                            {
                                BillInfo = PublicFuction.CNullToStr(dtBillNum.Rows[0][0]);
                            }
                        }
                        // Expands the comma list of prepayment IDs into one bill-info record per
                        // ID. Example: AlipayIDs "11,12", billType "5" and BillInfo "A1" give
                        // "11∝5∝A1∝∝∝∝§12∝5∝A1∝∝∝∝", so field 1 of each record is the bill type
                        // that the save path reads back.
                        string saveIDS = AlipayIDs.Replace(",", "∝" + billType + "∝" + BillInfo + "∝∝∝∝§") + "∝" + billType + "∝" + BillInfo + "∝∝∝∝";
                        // Arguments map by position: CalType "0", BusinessType 0, the remark
                        // "自动补录", DzTaxType as InvType and the customer name as the bill title.
                        SaveBillInput("0", ids, saveIDS, AlipayIDs, 0, PayChannel, BillUsedDate, "自动补录", DzTaxType, UserID, CustomerName);
                    }
                }
                else
                    InsertSystemLog("发票Wygl_Bill_InputSearchSave_AJ查询失败!");

            }
            #endregion
        }

        /// <summary>
        /// Chooses, per call, between an electronic invoice and an ordinary bill entry. When
        /// InvType is positive and the bill type in field 1 of the first record has a positive
        /// DZTaxType, it resolves payment and prepayment IDs, loads the customer's tax details and
        /// issues the invoice through BillTax.GlobalBillInfo. Otherwise it falls back to the
        /// ReturnCode-returning SaveBillInput with IsKP 0. All exceptions are swallowed and nothing
        /// is returned, so callers cannot tell which path ran or whether it succeeded.
        /// </summary>
        public void SaveBillInput(string CalType, string IDS, string BillInfo, string AlipayIDs, int BusinessType, int PayChannel, string BillUsedDate, string billRemark, int InvType, long UserID, string billTitle)
        {
            ReturnCode rBillCode = new ReturnCode();
            string xk = "";
            try
            {
                string preidlist = "";
                string chargeIDL = "";
                //签署InvType大于0时开具发票
                string[] arr = BillInfo.Split('§');
                int isKP = 0;
                if (InvType > 0)
                {  InsertSystemLog("自动开票进入电子电子发票开具!");
                    // A first record without a '∝' makes index 1 throw. The outer catch swallows
                    // that, and the fallback save is then skipped as well.
                    string[] arrSplitKP = BillInfo.Split('§')[0].Split('∝');
                    if (arrSplitKP.Length > 0)
                    {
                        int isKPV = GetDZBillTaxType(arrSplitKP[1]);
                        if (isKPV > 0)
                        {
                            isKP = 1;
                            // A CalType of "1" treats IDS as charge detail IDs. Any other value,
                            // including the "0" sent by SysBillDataForAj, maps the prepayment IDs
                            // to charge payment IDs instead.
                            if (CalType == "1")
                                chargeIDL = GetChargePaymentHelp(IDS);
                            else
                                chargeIDL = GetPaymentIDByAlipayID(AlipayIDs);
                            // Only the negative entries of IDS are read back here, as prepayment
                            // detail IDs.
                            preidlist = GetPreHelpAj(IDS);
                            string sqlText = @"SELECT DISTINCT a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID
 left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID
 WHERE a.[ID] IN (" + chargeIDL + ")";
                            DataTable dt = new DataTable();
                            DataSource.Query(sqlText, null, dt);
                            ArrayList _keys = new ArrayList();
                            ArrayList _values = new ArrayList();
                            string CustomerName = "";
                            string CustomerTaxCode = "";
                            string CustomerAddressPhone = "";
                            string CustomerBankAccount = "";
                            string MobilePhone = "";
                            // A fresh bill number is generated before the lookup, whether or not
                            // customer details are found.
                            string BillNO = GuidTo16String();
                            // Customer details come from the first matching charge payment row.
                            // When none match and prepayment IDs exist, the same query runs
                            // against the prepayment detail table; the fields stay empty if both
                            // find nothing.
                            if (dt.Rows.Count > 0)
                            {
                                CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                                CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                                CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                                CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                                MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                            }
                            else
                            {
                                if (preidlist != "")
                                {
                                    sqlText = @"SELECT DISTINCT a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone FROM [Wygl_Charge_PrePaymentDetail] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID
 left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID
 WHERE a.[ID] IN (" + preidlist + ")";
                                    DataSource.Query(sqlText, null, dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                                        CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                                        CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                                        CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                                        MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                                    }
                                }
                            }

                            // isKP is already 1 at this point, so the fallback save below is
                            // skipped whatever GlobalBillInfo does.
                            BillTax bTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, CustomerName, "", "", "", MobilePhone);
                            bTax.GlobalBillInfo(BillNO, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, billRemark, chargeIDL, preidlist, "", "", "", MobilePhone, "", "", 1, InvType, "", "", "", "", 0, UserID);
                        }
                    }
                }
                // Reached when InvType is not positive or the bill type has no positive DZTaxType;
                // the ReturnCode of the save is discarded.
                if (isKP == 0)
                {
                    InsertSystemLog("自动开票进入电子收据开具!");
                    SaveBillInput(PayChannel, CalType, IDS, AlipayIDs, BusinessType, BillInfo, billRemark, billTitle, BillUsedDate, UserID, 0);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Builds a short hex token from a new GUID. It multiplies (byte + 1) over all 16 bytes in
        /// a long, which wraps silently in the default unchecked context, subtracts the current
        /// tick count and formats the difference as lowercase hex. Example: a product of 4096 minus
        /// 16 ticks gives 4080, which formats as "ff0". A negative difference prints as 16 hex
        /// digits.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray()) i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Accepts only digits, commas, minus signs, whitespace and apostrophes, the characters the
        /// ID-list queries below splice into their SQL text. Null fails and an empty string passes.
        /// </summary>
        private static bool IsIdList(string ids)
        {
            return ids != null && Regex.IsMatch(ids, @"^[0-9,\-\s']*$");
        }

        /// <summary>
        /// Takes the negative entries of a comma list and negates them into prepayment detail IDs.
        /// It returns those still unbilled and not cancelled, joined by commas. FOR XML PATH builds
        /// ",7,9" and STUFF drops the leading comma; for example, "5,-7,-9" gives "7,9" when both
        /// are open. Input failing IsIdList returns "".
        /// </summary>
        public string GetPreHelp(string ID)
        {
            if (!IsIdList(ID))
            {
                return "";
            }
            DataTable dt = new DataTable();
            string sqlSTR = @" select stuff(
(select ','+cast(ID as varchar(100)) from Wygl_Charge_PrePaymentDetail  with (nolock) 
where ID in(" +
           @" 
SELECT -F1 FROM (SELECT  F1 FROM dbo.f_splitstr(" + ID + @",',')) t WHERE F1 < 0 
           ) and isnull(billno,'')='' and isnull(IsCanceled,0)=0   
FOR xml PATH('')), 1, 1, '') as ChargePaymentID 
";
            DataSource.Query(sqlSTR, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Works like GetPreHelp, except that each split value is converted to int before it is
        /// compared and negated.
        /// </summary>
        public string GetPreHelpAj(string ID)
        {
            if (!IsIdList(ID))
            {
                return "";
            }
            DataTable dt = new DataTable();
            string sqlSTR = @" select stuff(
(select ','+cast(ID as varchar(100)) from Wygl_Charge_PrePaymentDetail  with (nolock) 
where ID in(" +
           @" 
SELECT -convert(int,F1) FROM (SELECT  F1 FROM dbo.f_splitstr(" + ID + @",',')) t WHERE F1 < 0 
           ) and isnull(billno,'')='' and isnull(IsCanceled,0)=0   
FOR xml PATH('')), 1, 1, '') as ChargePaymentID 
";
            DataSource.Query(sqlSTR, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Maps prepayment IDs through Wygl_Charge_AlipayRelation to charge detail IDs. It then
        /// returns, as a comma list, the charge payment IDs for those details that are unbilled,
        /// not cancelled and flagged IsAlipayCharge. Input failing IsIdList returns "".
        /// </summary>
        public string GetPaymentIDByAlipayID(string AlipayID)
        {
            if (!IsIdList(AlipayID))
            {
                return "";
            }
            string sqlSTR = @" select stuff(
(select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock) 
where ChargeDetailID in(SELECT ChargeDetailID FROM Wygl_Charge_AlipayRelation with (nolock) 
where AlipayID in (" + AlipayID + ")   ) " +
           @" and isnull(billno,'')='' and IsCanceled=0  and IsAlipayCharge=1  
FOR xml PATH('')), 1, 1, '') as ChargePaymentID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sqlSTR, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Returns, as a comma list, the charge payment IDs for the given charge detail IDs that
        /// are unbilled, not cancelled and flagged IsAlipayCharge. Input failing IsIdList returns
        /// "".
        /// </summary>
        public string GetChargePaymentHelp(string ChargeDetailID)
        {
            if (!IsIdList(ChargeDetailID))
            {
                return "";
            }
            DataTable dt = new DataTable();
            string sqlSTR = @" select stuff(
(select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock) 
where ChargeDetailID in(" + ChargeDetailID + "" +
           @")  and isnull(billno,'')='' and IsCanceled=0 and IsAlipayCharge=1  
FOR xml PATH('')), 1, 1, '') as ChargePaymentID 
";
            DataSource.Query(sqlSTR, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the DZTaxType of a bill type, or 0 when the rule table has no row for it. The
        /// eleven-argument SaveBillInput treats only a positive value as a request for an
        /// electronic invoice.
        /// </summary>
        public int GetDZBillTaxType(string billType)
        {
            int retDZBillType = 0;
            string sqlText = @"SELECT DZTaxType FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType=@BillType";

            ParameterList paras = new ParameterList();
            paras.addParameter("@BillType", SqlDbType.VarChar, 0, billType);
            DataTable dt = new DataTable();
            DataSource.Query(sqlText, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                retDZBillType = PublicFuction.CNullToInt(dt.Rows[0]["DZTaxType"]);
            }
            return retDZBillType;
        }

        /// <summary>
        /// Writes one operation-log entry. The scheduled job uses it to record when it starts, how
        /// each query turned out and which issuing path each row took.
        /// </summary>
        public void InsertSystemLog(string message)
        {
            SystemOperationLog log = new SystemOperationLog();
            log.add(message);
        }
        #endregion


    }
}
