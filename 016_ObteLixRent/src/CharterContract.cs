/*
 * Provides data access for rental (charter) contracts. Each method fills a ParameterList, either
 * from a key/value dictionary made by ConditionToDict or from its own arguments. It then runs a
 * stored procedure through DataSource.RunProc or a built SQL string through DataSource.Query, and
 * returns a DataTable, an int code or a string code. AddCharterContract, ModifyCharterContract and
 * AddCharterRelet all use ContractParameter to build the full field set, and every
 * string-returning method turns the procedure's ReturnCode into text in the same way. Many calls
 * also send the current user from SystemUsers.UserID, and the lookup lists come from
 * SystemParamValue.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.Rent
{
    /// <summary>
    /// The class keeps no fields of its own. Every method creates a fresh ParameterList and
    /// DataTable per call, so calls do not share state through this class.
    /// </summary>
    public class CharterContract : RentBase
    {
        /// <summary>
        /// 查询出租合同
        /// </summary>
        public DataTable GetCharterContract(string condition)
        {
            // Every key read below must be present in the dictionary, or the Dictionary indexer
            // throws KeyNotFoundException. A key whose value is null would also fail on the Trim
            // calls.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList pl = new ParameterList();

            #region 加参数

            // Only the free-text filters HouseName, ContractNumber and OwnerName are trimmed. The
            // other values are passed exactly as the dictionary holds them.
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 200, dict["HouseName"].Trim());
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"].Trim());
            pl.addParameter("@ContractStatus", SqlDbType.VarChar, 50, dict["ContractStatus"]);
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dict["IsSubmitCheck"])
;            pl.addParameter("@OwnerName", SqlDbType.NVarChar, 50, dict["OwnerName"].Trim());
            // Dates travel as VarChar(10) strings. The ContractStartDate and ContractEndDate keys
            // feed the @BeginContractDate and @EndContractDate range bounds, so here the key names
            // differ from the parameter names.
            pl.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, dict["ContractStartDate"]);
            pl.addParameter("@EndContractDate", SqlDbType.VarChar, 10, dict["ContractEndDate"]);
            pl.addParameter("@BeginStartRentDate", SqlDbType.VarChar, 10, dict["BeginStartRentDate"]);
            pl.addParameter("@EndStartRentDate", SqlDbType.VarChar, 10, dict["EndStartRentDate"]);
            pl.addParameter("@BeginEndRentDate", SqlDbType.VarChar, 10, dict["BeginEndRentDate"]);
            pl.addParameter("@EndEndRentDate", SqlDbType.VarChar, 10, dict["EndEndRentDate"]);
            pl.addParameter("@IsRelet", SqlDbType.NVarChar, 50, dict["IsRelet"]);
            pl.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dict["IsCanceled"]);
            pl.addParameter("@ContractCategory", SqlDbType.NVarChar, 50, dict["ContractCategory"]);
            // CurHouseID is the only filter converted to a number (through CNullToInt64) before
            // binding.
            pl.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CurHouseID"]));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);


            #endregion

            DataTable table = new DataTable();

            // The return code is not inspected, so callers get whatever rows the procedure put
            // into the table.
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Search", pl, table);

            return table;
        }

        /// <summary>
        /// 即将过期的出租合同
        /// </summary>
        public DataTable GetCharterContract(out int beforeDays)
        {
            // Only the current user ID is sent. The expiring contracts come back as rows in the
            // table.
            DataTable table = new DataTable();
            ParameterList pl = new ParameterList();

            #region 加参数

            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            #endregion

            ReturnCode rc = DataSource.RunProc("Rent_ExpiringCharterContract_Search", pl, table);
            // beforeDays is taken from the procedure's return code, not from the result rows, so
            // whatever code the procedure ends with is what the caller sees.
            beforeDays = rc.Code;
            return table;
        }

        /// <summary>
        /// 逾期收支款
        /// </summary>
        public DataTable GetDueInOutFunds(int flag,out int beforeDays)
        {
            DataTable table = new DataTable();
            ParameterList pl = new ParameterList();
            // @Flag is passed through unchanged. As in the expiring-contract search, beforeDays
            // comes from the return code.
            pl.addParameter("@Flag", SqlDbType.Int, 0, flag);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
           ReturnCode rc =  DataSource.RunProc("Rent_DueInOutFunds_Search", pl, table);
           beforeDays = rc.Code;
            return table;
        }

        /// <summary>
        /// 逾期收支款汇总
        /// </summary>
        public DataTable GetDueInOutFundsSummary(int flag)
        {
            DataTable table = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Flag", SqlDbType.Int, 0, flag);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Unlike GetDueInOutFunds, this discards the return code, so the call gives no day
            // count.
            DataSource.RunProc("Rent_DueInOutFunds_Summary", pl, table);
            return table;
        }

        /// <summary>
        /// Returns the procedure's rows for one contract ID. The return code is ignored, so an
        /// unknown ID simply yields whatever table the procedure fills.
        /// </summary>
        public DataTable GetCharterContractDetail(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Detail", pl, table);
            return table;
        }

        /// <summary>
        /// Creates a contract from a condition string of fields plus the split-rent,
        /// split-free-period and two fee strings, which reach the procedure untouched. It returns a
        /// string code worked out from the ReturnCode and the first result row.
        /// </summary>
        public string AddCharterContract(string data, string splitData, string splitFreeData, string companyFee, string ownerFee)
        {
            Dictionary<string, string> dict = ConditionToDict(data);

            ParameterList pl = new ParameterList();
            // ContractParameter adds every contract, house, owner and fee parameter, including
            // @UserID.
            ContractParameter(dict, companyFee, ownerFee, pl, splitData, splitFreeData);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Add", pl, table);

            string code = string.Empty;

            // A non-negative code is returned as its digits. On a negative code, the first column
            // of the first row is returned if a row exists, otherwise rc.Summary. For example,
            // code 12 gives "12", while code -1 gives the row's message or, with no rows, the
            // summary text.
            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        public string ModifyCharterContract(long id, string data, string splitData, string splitFreeData, string companyFee, string ownerFee)
        {
            Dictionary<string, string> dict = ConditionToDict(data);

            ParameterList pl = new ParameterList();
            ContractParameter(dict, companyFee, ownerFee, pl, splitData, splitFreeData);
            // @ID is added after ContractParameter, so the procedure gets the full field set
            // together with the key of the row to change.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Modify", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        public string DeleteCharterContract(string ids)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Delete", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        /// <summary>
        /// Records company fees for one contract. The fee string, the contract ID, the project and
        /// house IDs (ints bound as BigInt) and the current user go to the procedure, and the
        /// result string uses the same negative-code rule.
        /// </summary>
        public string AddCompanyFee(long id, int houseId, int projectId, string companyFee)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, projectId);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
            // The fee text is declared with size 0, like the other free-length strings here such
            // as @SplitData and @CompanyFee in ContractParameter.
            pl.addParameter("@CompanyFee", SqlDbType.VarChar, 0, companyFee);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_AddCompanyFee", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        /// <summary>
        /// 续租合同
        /// </summary>
        public string AddCharterRelet(long id, string data, string companyFee, string ownerFee)
        {
            Dictionary<string, string> dict = ConditionToDict(data);

            ParameterList pl = new ParameterList();
            // Empty strings are sent in place of the split-rent and split-free-period data, so a
            // relet never carries split schedules, whatever IsSplitRent holds in the dictionary.
            ContractParameter(dict, companyFee, ownerFee, pl, "", "");
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // A relet runs through the same modify procedure as ModifyCharterContract. @IsRelet =
            // 1 is what tells them apart, and @ID names the contract being renewed.
            pl.addParameter("@IsRelet", SqlDbType.Int, 0, 1);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_Modify", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        /// <summary>
        /// 终止出租合同
        /// </summary>
        public string EndCharterContract(long cId, string terminationReason,string terminationDate,long terminationUserID)
        {
            // Unlike most calls here, the acting user is supplied by the caller as
            // terminationUserID rather than read from SystemUsers.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@TerminationReason", SqlDbType.NVarChar, 200, terminationReason);
            // The termination date is declared as VarChar(10), the length of a yyyy-MM-dd string.
            pl.addParameter("@TerminationDate", SqlDbType.VarChar, 10, terminationDate);
            pl.addParameter("@TerminationUserID", SqlDbType.BigInt, 0, terminationUserID);


            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_End", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        /// <summary>
        /// 撤销终止出租合同
        /// </summary>
        public string UnEndCharterContract(long cId)
        {
            // Reverses a termination using only the contract ID and the current user from
            // SystemUsers. The result string uses the same negative-code rule.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_UnEnd", pl, table);

            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        public void ContractParameter(Dictionary<string, string> dict, string companyFee, string ownerFee, ParameterList pl
            , string splitData, string splitFreeData)
        {
            // ContractCategory, and RentPaidCycUnit further down, go through CNullToByte and are
            // bound as Bit.
            pl.addParameter("@ContractCategory", SqlDbType.Bit, 0, PublicFuction.CNullToByte(dict["ContractCategory"]));
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"]);
            pl.addParameter("@ContractDate", SqlDbType.VarChar, 10, dict["ContractDate"]);
            pl.addParameter("@StartRentDate", SqlDbType.VarChar, 10, dict["StartRentDate"]);
            pl.addParameter("@EndRentDate", SqlDbType.VarChar, 10, dict["EndRentDate"]);
            // Amounts go through CNullToDec and counts through CNullToInt before binding. Dates
            // and the *Standard fields stay as strings.
            pl.addParameter("@ChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["ChargeSum"]));
            pl.addParameter("@PaidCyc", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["PaidCyc"]));
            pl.addParameter("@PreCycAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(dict["PreCycAmount"]));
            pl.addParameter("@RentPaidCycUnit", SqlDbType.Bit, 0, PublicFuction.CNullToByte(dict["RentPaidCycUnit"]));
            pl.addParameter("@DepositBalance", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["DepositBalance"]));
            pl.addParameter("@Penalbond", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["Penalbond"]));
            pl.addParameter("@MonthReturnFee", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["MonthReturnFee"]));
            pl.addParameter("@EntrustAmount", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["EntrustAmount"]));
            pl.addParameter("@SubmitHouseDate", SqlDbType.VarChar, 10, dict["SubmitHouseDate"]);
            pl.addParameter("@CheckOutDate", SqlDbType.VarChar, 10, dict["CheckOutDate"].ToString());
            pl.addParameter("@RentFreeBeginDate", SqlDbType.VarChar, 10, dict["RentFreeBeginDate"]);
            pl.addParameter("@RentFreeEndDate", SqlDbType.VarChar, 10, dict["RentFreeEndDate"]);
            pl.addParameter("@RentFree", SqlDbType.NVarChar, 200, dict["RentFree"]);
            pl.addParameter("@RentUse", SqlDbType.NVarChar, 200, dict["RentUse"]);
            pl.addParameter("@BeforeCancelDay", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["BeforeCancelDay"]));
            pl.addParameter("@ContractRemark", SqlDbType.NVarChar, 500, dict["ContractRemark"]);
            pl.addParameter("@ItemLists", SqlDbType.NVarChar, 2000, dict["ItemLists"]);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["FileID"]));
            pl.addParameter("@PreCycAmountStandard", SqlDbType.VarChar, 20, dict["PreCycAmountStandard"]);
            pl.addParameter("@DepositBalanceStandard", SqlDbType.VarChar,20 , dict["DepositBalanceStandard"]);
            pl.addParameter("@EntrustAmountStandard", SqlDbType.VarChar, 20, dict["EntrustAmountStandard"]);
            // IsSplitRent is bound as Int straight from its dictionary string, with no conversion
            // helper.
            pl.addParameter("@IsSplitRent", SqlDbType.Int, 0, dict["IsSplitRent"]);//是否分段收取租金
            pl.addParameter("@SplitData", SqlDbType.NVarChar, 0, splitData);//分段收取租金数据
            pl.addParameter("@SplitFreeData", SqlDbType.NVarChar, 0, splitFreeData);//分段免租时间数据

            //附加表数据
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["ProjectID"]));
            // Among the house fields that follow, IDs go through CNullToInt64 and coded values
            // such as Direction, HomeType, Structure, Use and HouseRight go through CNullToInt.
            pl.addParameter("@BuildingID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["BuildingID"]));
            pl.addParameter("@BuildingName", SqlDbType.NVarChar, 50, dict["BuildingName"]);
            pl.addParameter("@RoomName", SqlDbType.NVarChar, 20, dict["RoomName"]);
            pl.addParameter("@Direction", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Direction"]));
            pl.addParameter("@TotalFloors", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["TotalFloors"]));
            pl.addParameter("@Floor", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Floor"]));
            pl.addParameter("@SquareArea", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareArea"]));
            pl.addParameter("@SquareUse", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareUse"]));
            pl.addParameter("@HomeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["HomeType"]));
            // The four Count fields are VarChar(5) strings, not integers.
            pl.addParameter("@CountF", SqlDbType.VarChar, 5, dict["CountF"]);
            pl.addParameter("@CountT", SqlDbType.VarChar, 5, dict["CountT"]);
            pl.addParameter("@CountW", SqlDbType.VarChar, 5, dict["CountW"]);
            pl.addParameter("@CountY", SqlDbType.VarChar, 5, dict["CountY"]);
            pl.addParameter("@Structure", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Structure"]));
            pl.addParameter("@Use", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Use"]));
            pl.addParameter("@BuildingYear", SqlDbType.VarChar, 20, dict["BuildingYear"]);
            pl.addParameter("@HouseRight", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["HouseRight"]));
            pl.addParameter("@CardID", SqlDbType.VarChar, 20, dict["CardID"]);
            pl.addParameter("@HouseYear", SqlDbType.VarChar, 20, dict["HouseYear"]);
            pl.addParameter("@HouseRemark", SqlDbType.NVarChar, 500, dict["HouseRemark"]);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));

            // The dictionary key OwnerID feeds @CustomerID. It and CustomerKind are bound as Int
            // directly from their strings.
            pl.addParameter("@CustomerID", SqlDbType.Int, 0, dict["OwnerID"]);
            pl.addParameter("@CustomerKind", SqlDbType.Int, 0, dict["CustomerKind"]);
            pl.addParameter("@OwnerName", SqlDbType.NVarChar, 50, dict["OwnerName"]);
            pl.addParameter("@IDType", SqlDbType.VarChar, 2, dict["IDType"]);
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 18, dict["IDNumber"]);
            pl.addParameter("@HouseIDNumber", SqlDbType.VarChar, 50, dict["HouseIDNumber"]);
            pl.addParameter("@BankCardNumber", SqlDbType.VarChar, 50, dict["BankCardNumber"]);
            // The bank comes from the Banks key and is bound as @BankID. It is the only BigInt
            // here declared with size 8.
            pl.addParameter("@BankID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dict["Banks"]));
            pl.addParameter("@HomePhone", SqlDbType.VarChar, 50, dict["HomePhone"]);
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 50, dict["MobilePhone"]);
            pl.addParameter("@Address", SqlDbType.VarChar, 100, dict["Address"]);
            pl.addParameter("@OwnerRemark", SqlDbType.NVarChar, 200, dict["OwnerRemark"]);

            // Both fee strings are passed through untouched, and @UserID for the current user is
            // added last.
            pl.addParameter("@CompanyFee", SqlDbType.NVarChar, 0, companyFee);
            pl.addParameter("@OwnerFee", SqlDbType.NVarChar, 0, ownerFee);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
        }

        /// <summary>
        /// 合同种类
        /// </summary>
        public DataTable GetContractCategory()
        {
            // Each lookup list is the result of SystemParamValue.queryParam for one fixed
            // parameter type number, and that number alone decides which list comes back.
            SystemParamValue spv = new SystemParamValue();
            DataTable table = spv.queryParam(28100545);
            return table;


        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public DataTable GetOwnerType()
        {
            // Uses the same lookup pattern as GetContractCategory with a different parameter type
            // number.
            SystemParamValue spv = new SystemParamValue();
            DataTable table = spv.queryParam(28100550);
            return table;
        }

        /// <summary>
        /// 银行
        /// </summary>
        public DataTable GetBanks()
        {
            // Uses the same lookup pattern as GetContractCategory with a different parameter type
            // number.
            SystemParamValue spv = new SystemParamValue();
            DataTable table = spv.queryParam(60100004);
            return table;
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        public DataTable GetIDTypes()
        {
            // Uses the same lookup pattern as GetContractCategory with a different parameter type
            // number.
            SystemParamValue spv = new SystemParamValue();
            DataTable table = spv.queryParam(1003);
            return table;
        }

        /// <summary>
        /// Runs the project-info procedure for a house and resource kind, and returns a string code
        /// by the same negative-code rule as the write methods.
        /// </summary>
        public string GetProjectInfo(long houseId, int resKind, out DataTable dataTable)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
            pl.addParameter("@Reskind", SqlDbType.Int, 0, resKind);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_ProjectInfo", pl, table);
            // dataTable is assigned before the code is worked out, so on a negative code the
            // caller still receives the same rows whose first cell became the returned text.
            dataTable = table;
            string code = string.Empty;

            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    code = table.Rows[0][0].ToString();
                }
                else
                {
                    code = rc.Summary;
                }
            }
            else
            {
                code = rc.Code.ToString();
            }

            return code;
        }

        /// <summary>
        /// Reads the cost rows of one contract and cost type using SQL built with string.Format
        /// from the two numbers. GetCharterCost(id, 1) selects the same rows as
        /// GetOwnerCostDetail(id).
        /// </summary>
        public DataTable GetCharterCost(long id, int costType)
        {
            DataTable table = new DataTable();
            string sql = string.Format("select * from Rent_CharterContractCost where ContractID = {0} and CostType = {1}", id, costType);
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// 获得出租合同费用设定
        /// </summary>
        public DataTable GetChargeStandard(int projectId)
        {
            // projectId is compared with the HouseID column of the charge standard table. Because
            // of the left join, each standard comes back with its ChargeItemName, or null where no
            // item matches.
            DataTable table = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select a.*,b.ChargeItemName from Wygl_Charge_ChargeStandard a\r\n");
            sbSql.Append("left join Wygl_Charge_ChargeItem b on b.ID = a.ChargeItemID\r\n");
            sbSql.AppendFormat("where a.HouseID = {0}\r\n", projectId);

            DataSource.Query(sbSql.ToString(), null, table);
            return table;
        }


        /// <summary>
        /// Lists charge standards whose item type, looked up in System_ParamValue under
        /// paramTypeID, equals paramValue. Because the WHERE clause tests p.ParamValue, standards
        /// with no matching parameter row are dropped.
        /// </summary>
        public DataTable GetChargeStandard(int projectId, int paramValue, int paramTypeID)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select a.ID,a.ChargeName,a.ChargeItemID,b.*,p.ParamValueName\r\n");
            sbSql.Append("from Wygl_Charge_ChargeStandard a\r\n");
            sbSql.Append("left join Wygl_Charge_ChargeItem b on a.ChargeItemID = b.ID\r\n");
            sbSql.AppendFormat("left join System_ParamValue p on p.ParamValue = b.ChargeItemTypeID and p.ParamTypeID = {0}\r\n", paramTypeID);
            sbSql.Append("left Join CRM_HouseInfo Y On A.HouseID=Y.ID\r\n");
            sbSql.AppendFormat("where  p.ParamValue = {0} and \r\n",paramValue);
            // A single project id is placed inside IN (...), so the list holds one value.
            sbSql.AppendFormat("A.HouseID In ({0})\r\n", projectId);
            sbSql.Append("order by a.ChargeID\r\n");

            DataTable table = new DataTable();
            DataSource.Query(sbSql.ToString(), null, table);
            return table;
        }
		/// <summary>
		/// Returns the charge standards that can be chosen as cost items, either all of them or
		/// those of one house.
		/// </summary>
		public DataTable GetCostItem(int projectId)
        {
            StringBuilder sbSql = new StringBuilder();
            // A projectId of 0 returns every standard without the joined item columns, so the
            // columns differ from the filtered case. For example, GetCostItem(0) has no
            // ChargeItemName, while GetCostItem(5) includes it but only for HouseID 5.
            if (projectId == 0)
            {
                sbSql.Append("select * from Wygl_Charge_ChargeStandard order by ChargeID");
            }
            else
            {
                sbSql.Append("select a.*,b.ChargeItemName,b.ChargeItemTypeID from Wygl_Charge_ChargeStandard a\r\n");
                sbSql.Append("LEFT JOIN Wygl_Charge_ChargeItem b ON a.ChargeItemID = b.ID\r\n");
                // Item types with values 4 and 6 under parameter type 30350000 are excluded. Items
                // with no parameter row are excluded too, because NOT IN on a null ParamValue is
                // not true.
                sbSql.Append("LEFT JOIN System_ParamValue p1 ON p1.ParamValue = b.ChargeItemTypeID AND p1.ParamTypeID = 30350000\r\n");
                sbSql.AppendFormat("where HouseID = {0} AND p1.ParamValue NOT in(4,6)\r\n", projectId);
                sbSql.Append("order by ChargeID\r\n");
            }

            DataTable table = new DataTable();
            DataSource.Query(sbSql.ToString(), null, table);
            return table;
        }

        /// <summary>
        /// 获得业主费用
        /// </summary>
        public DataTable GetOwnerCostDetail(int cId)
        {
            // Runs the same query as GetCharterCost with CostType fixed to 1.
            string sql = string.Format("select * from Rent_CharterContractCost where ContractID = {0} and CostType = 1", cId);

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            return table;
        }

        /// <summary>
        /// 获得公司费用
        /// </summary>
        public DataTable GetCompanyCostDetail(int cId)
        {
            // Returns customer charge detail rows with ContractType 1 for this contract. Each row
            // carries its standard's ChargeName and the Remark of the linked cost row.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select \r\n");
            // convert(varchar(10), ..., 120) keeps the first ten characters of style 120,
            // yyyy-mm-dd, so the time part is dropped.
            sbSql.Append("b.ChargeName,convert(varchar(10),a.CalcStartDate,120) as CalcStartDate,\r\n");
            sbSql.Append("convert(varchar(10),a.CalcEndDate,120) as CalcEndDate,convert(varchar(10),\r\n");
            sbSql.Append("a.ShouldChargeDate,120) as ShouldChargeDate,\r\n");
            sbSql.Append("a.ActualChargeSum,a.Discount,a.ChargeSum,b.ID as ChargeID,a.ID as ChargeDetailID,c.Remark\r\n");
            sbSql.Append("from Wygl_Charge_CustomerChargeDetail a\r\n");
            sbSql.Append("left join Wygl_Charge_ChargeStandard b on a.ChargeID = b.ID\r\n");
            // The INNER JOIN keeps only details referenced by a Rent_CharterContractCost row. A
            // detail referenced by several cost rows appears once per row.
            sbSql.Append("INNER JOIN Rent_CharterContractCost c ON c.ChargeDetailID = a.ID \r\n");
            sbSql.AppendFormat("where a.ContractType = 1 and a.ContractID = {0} \r\n", cId);

            DataTable table = new DataTable();
            DataSource.Query(sbSql.ToString(), null, table);

            return table;

        }

        /// <summary>
        /// 获得出租合同附件
        /// </summary>
        public DataTable GetContractFiles(long cId)
        {
            DataTable table = new DataTable();
            // Each backslash in url is doubled in the extra FileUrl column; for example dir\f.doc
            // becomes dir\\f.doc. The unchanged url still comes back through *.
            string sql = string.Format("select replace(url,'\\','\\\\') as FileUrl,* from System_File where FileID in(select FileID from Rent_CharterContract where Id = {0})", cId);
            DataSource.Query(sql, null, table);

            return table;
        }
        /// <summary>
        /// 获得租赁合同附件
        /// </summary>
        public DataTable GetLeaseContractFiles(long cId)
        {
            DataTable table = new DataTable();
            // Works the same as GetContractFiles but follows the FileID of a Rent_LeaseContract
            // row.
            string sql = string.Format("select replace(url,'\\','\\\\') as FileUrl,* from System_File where FileID in(select FileID from Rent_LeaseContract where Id = {0})", cId);
            DataSource.Query(sql, null, table);

            return table;
        }

        /// <summary>
        /// Runs without a result table and returns the procedure's return code directly. All four
        /// values are bound as Int.
        /// </summary>
        public int DeleteContractFile(int fId, int cId,int type,int isRelet)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Id", SqlDbType.Int, 0, fId);
            pl.addParameter("@CId", SqlDbType.Int, 0, cId);
            pl.addParameter("@Type", SqlDbType.Int, 0, type);
            pl.addParameter("@IsRelet", SqlDbType.Int, 0, isRelet);
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_DeleteFile", pl);

            return rc.Code;
        }

        /// <summary>
        /// 出租合同
        /// </summary>
        public int UploadContractFile(long cId, long fileId, int isRelet)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@FileId", SqlDbType.BigInt, 0, fileId);
            pl.addParameter("@UserId", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@IsRelet", SqlDbType.Int, 0, isRelet);
            // The return code is returned as is. UploadLeaseContractFile below differs only in the
            // procedure it runs.
            ReturnCode rc = DataSource.RunProc("Rent_CharterContract_FileUpload", pl);
            return rc.Code;
        }
        /// <summary>
        /// 租赁合同
        /// </summary>
        public int UploadLeaseContractFile(long cId,long fileId,int isRelet)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@FileId", SqlDbType.BigInt, 0, fileId);
            pl.addParameter("@UserId", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@IsRelet", SqlDbType.Int, 0, isRelet);
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_FileUpload", pl);
            return rc.Code;
        }

        public DataTable GetRentChargeDetail()
        {
            DataTable dt = new DataTable();
            // No parameters are needed, so a null ParameterList is handed to RunProc.
            DataSource.RunProc("Rent_ChargeDetailReport", null, dt);
            return dt;
        }
        #region 收支明细

        public DataTable GetReceiptPaymentSummary(string condition)
        {
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList pl = new ParameterList();
            // Flag is converted with CNullToInt, and unlike in GetCharterContract the text filters
            // are not trimmed.
            pl.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Flag"]));
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 200, dict["HouseName"]);
            pl.addParameter("@BeginShouldChargeDate", SqlDbType.VarChar, 10, dict["BeginShouldChargeDate"]);
            pl.addParameter("@EndShouldChargeDate", SqlDbType.VarChar, 10, dict["EndShouldChargeDate"]);
            pl.addParameter("@OwnerName", SqlDbType.NVarChar, 100, dict["OwnerName"]);
            pl.addParameter("@TenantName", SqlDbType.NVarChar, 100, dict["TenantName"]);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_ReceiptPaymentSummary_Report", pl, table);
            return table;
        }

        #endregion
        /// <summary>
        /// 模糊查询客户
        /// </summary>
        public DataTable GetCustomerByName(string name)
        {
            StringBuilder sbSql = new StringBuilder();

            // top 15 caps the number of matches. The two convert calls add date-only copies of
            // InDate and Birthday as FInDate and FBirthday.
            sbSql.Append("SELECT top 15 a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,b.*\r\n");
            sbSql.Append(",convert(varchar(10),b.InDate,120) as FInDate,convert(varchar(10),b.Birthday,120) as FBirthday\r\n");
            sbSql.Append("FROM Wygl_Tenement_CustomerInfo a\r\n");
            sbSql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b ON a.ID = b.CustomerID\r\n");
            // The name is bound as a parameter and matched as a prefix; for example, "Li" matches
            // names starting with Li. A null name becomes an empty string, so LIKE '%' matches
            // every customer and only the 15-row cap applies. Any % or _ in the name act as LIKE
            // wildcards.
            sbSql.Append("WHERE a.CustomerName like @CustomerName + '%'\r\n");

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, name ?? string.Empty);

            DataTable table = new DataTable();
            DataSource.Query(sbSql.ToString(),pl,table);
            return table;
        }

        /// <summary>
        /// 获得出租合同分段收取租金数据
        /// </summary>
        public DataTable GetCharterSplitData(long cId)
        {
            // ContractType 1 is the same value GetCompanyCostDetail filters on for charter
            // contracts. The return code is ignored.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, 1);

            DataTable table = new DataTable();
            DataSource.RunProc("Rent_SplitData_Search", pl, table);
            return table;
        }

        /// <summary>
        /// 获得出租合同分段租金免租时间
        /// </summary>
        public DataTable GetCharterSplitFreeData(long cId)
        {
            // Uses the same ID and ContractType 1 pairing as GetCharterSplitData, sent to the
            // split-free-period search.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, 1);

            DataTable table = new DataTable();
            DataSource.RunProc("Rent_SplitFreeData_Search", pl, table);
            return table;
        }
    }
}
