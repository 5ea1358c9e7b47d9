/*
 * Stores and reads lease contracts through stored procedures and direct SQL: create, modify,
 * renew, end, undo-end and delete, plus searches, details, live-in occupants, cost breakdowns,
 * commission lists and split periods. Each write method fills a ParameterList, runs one named
 * procedure with DataSource.RunProc, and turns the outcome into a string by one shared rule: on a
 * negative return code it returns the first cell of the result table if there is one, otherwise
 * rc.Summary; on any other code it returns the code as text. Create, modify and renew all get
 * their contract, house and tenant fields from ContractParameter, which reads a dictionary built
 * by ConditionToDict, so every key it indexes must be present. Read methods return the filled
 * DataTable and ignore the return code, except the expiring-contract search, which hands the code
 * back through an out parameter. Occupant removal sets IsCanceled = 1, and GetLiveIn reads only
 * rows where IsCanceled = 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data;

namespace ObteLix.Rent
{
    /// <summary>
    /// 租赁合同
    /// </summary>
    public class LeaseContract : RentBase
    {
        #region 租赁合同

        /// <summary>
        /// 添加租赁合同
        /// </summary>
        public string AddLeaseContract(string data, string splitData, string splitFreeData)
        {
            // The raw data string becomes a key/value dictionary, and ContractParameter indexes it
            // directly. Any key it reads that is missing makes the indexer throw
            // KeyNotFoundException before the procedure runs.
            Dictionary<string, string> dict = ConditionToDict(data);
            ParameterList pl = new ParameterList();

            // The two split strings go through unchanged as @SplitData and @SplitFreeData. Create
            // passes no @ID, so the procedure receives only the contract fields and the current
            // user.
            ContractParameter(dict, pl, splitData, splitFreeData);//其它参数
                       
            #region 执行存储过程
            // The table is filled only when the procedure returns a result set. On failure its
            // first cell can hold a readable message, so it is read ahead of rc.Summary.
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Add", pl, dt);
            string str = string.Empty;
            // Result rule shared by every write method here: with Code -1 and a result row holding
            // a message, that message is returned; with Code -1 and no rows, rc.Summary is
            // returned; with Code 0 or above, the number is returned as text, e.g. 0 becomes "0".
            // Callers therefore need to tell a numeric string from message text.
            if (rc.Code < 0)
            {
                // The null check guards against a table the call did not fill. An empty table
                // falls back to rc.Summary.
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 修改租赁合同
        /// </summary>
        public string ModifyLeaseContract(long id, string data, string splitData, string splitFreeData)
        {
            // Same input format as AddLeaseContract. Every key read by ContractParameter must be
            // in the data string here as well.
            Dictionary<string, string> dict = ConditionToDict(data);
            ParameterList pl = new ParameterList();
            // @ID is added before the shared contract fields, so it is the first parameter in the
            // list. AddLeaseRelet adds its @ID after them instead.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            ContractParameter(dict, pl, splitData, splitFreeData);//其它参数

            #region 执行存储过程
            DataTable dt = new DataTable();
            // The same procedure serves AddLeaseRelet. Here @IsRelet is never added, which is what
            // separates a plain edit from a renewal in the parameters sent.
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Modify", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 删除租赁合同
        /// </summary>
        public string DeleteCharterContract(string ids)
        {
            // The ids string is handed to a BigInt parameter as is, with no parsing or splitting
            // in this method. How a value with several ids is treated is left to the database
            // layer and the procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ids);
            // Deletion is stamped with the current SystemUsers.UserID instead of a caller-supplied
            // user.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Delete", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 租赁合同二次到期
        /// </summary>
        public string AddCompanyFee(long id, int houseId, int projectId, string companyFee, string baseFee)
        {
            // Sends the company-fee and base-fee strings for one contract together with its
            // project and house. The int houseId and projectId are passed to BigInt parameters,
            // which widens them without loss.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, projectId);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
            // Both fee values are sent as opaque strings and are not checked or parsed here.
            // ContractParameter sends fields with the same names taken from the dictionary keys
            // CompanyFee and BaseFee.
            pl.addParameter("@CompanyFee", SqlDbType.VarChar, 0, companyFee);
            pl.addParameter("@BaseFee", SqlDbType.VarChar, 0, baseFee);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_AddCompanyFee", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 续租租赁合同
        /// </summary>
        public string AddLeaseRelet(long id, string data)
        {
            // Renewal reuses the full contract field set, so the data string needs the same keys
            // as create and modify.
            Dictionary<string, string> dict = ConditionToDict(data);
            ParameterList pl = new ParameterList();
            // Empty strings are passed for both split parameters, so a renewal never sends split
            // or free-rent period data, even if the dictionary itself holds split-related keys.
            ContractParameter(dict, pl, "", "");//其它参数
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // @IsRelet = 1 is the only parameter that tells the shared modify procedure this call
            // is a renewal. Without it the call would carry the same parameters as
            // ModifyLeaseContract, apart from the empty split strings and the position of @ID.
            pl.addParameter("@IsRelet", SqlDbType.Int, 0, 1);

            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Modify", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 合同提前终止
        /// </summary>
        public string EndLeaseContract(long cId, string terminationReason, string terminationDate, long terminationUserID)
        {
            // The terminating user comes from the caller as terminationUserID, unlike
            // UnEndLeaseContract and the delete, which use SystemUsers.UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@TerminationReason", SqlDbType.NVarChar, 200, terminationReason);
            // The date is sent as a string of up to 10 characters with no parsing in this method.
            // Its format must already match what the procedure expects.
            pl.addParameter("@TerminationDate", SqlDbType.VarChar, 10, terminationDate);
            pl.addParameter("@TerminationUserID", SqlDbType.BigInt, 0, terminationUserID);
            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_End", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 合同终止后撤销
        /// </summary>
        public string UnEndLeaseContract(long cId)
        {
            // Undoing a termination needs only the contract id and the current user. The
            // termination reason and date sent by EndLeaseContract are not sent again.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_UnEnd", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 获取租赁合同
        /// </summary>
        public DataTable GetLeaseContract(string condition)
        {
            // Every filter key read below must be in the condition string, even when unused. A
            // missing key throws, and a key with a null value throws on Trim.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            // Only the free-text filters (house name, contract number, owner, tenant, agency) are
            // trimmed. Status, flag and date filters pass through unchanged.
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 200, dict["HouseName"].Trim());
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"].Trim());
            pl.addParameter("@ContractStatus", SqlDbType.VarChar, 50, dict["ContractStatus"]);
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dict["IsSubmitCheck"]);
            pl.addParameter("@OwnerName", SqlDbType.NVarChar, 50, dict["OwnerName"].Trim());
            pl.addParameter("@TenantName", SqlDbType.NVarChar, 50, dict["TenantName"].Trim());

            // The condition keys ContractStartDate and ContractEndDate map to @BeginContractDate
            // and @EndContractDate. The dictionary keys and parameter names differ on purpose here
            // and must stay paired.
            pl.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, dict["ContractStartDate"]);
            pl.addParameter("@EndContractDate", SqlDbType.VarChar, 10, dict["ContractEndDate"]);
            pl.addParameter("@BeginStartRentDate", SqlDbType.VarChar, 10, dict["BeginStartRentDate"]);
            pl.addParameter("@EndStartRentDate", SqlDbType.VarChar, 10, dict["EndStartRentDate"]);
            pl.addParameter("@BeginEndRentDate", SqlDbType.VarChar, 10, dict["BeginEndRentDate"]);
            pl.addParameter("@EndEndRentDate", SqlDbType.VarChar, 10, dict["EndEndRentDate"]);
            pl.addParameter("@IsRelet", SqlDbType.NVarChar, 50, dict["IsRelet"]);
            pl.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dict["IsCanceled"]);
            pl.addParameter("@ContractCategory", SqlDbType.NVarChar, 50, dict["ContractCategory"]);
            // CurHouseID is the only filter converted to a number before sending. The others stay
            // strings for the procedure to read.
            pl.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CurHouseID"]));
            pl.addParameter("@AgencyName", SqlDbType.NVarChar, 200, dict["AgencyName"].Trim());
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The ReturnCode is kept in a local and never checked. A failed search shows up only
            // as a table with no rows, or whatever rows the call left in it.
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取租赁合同明细
        /// </summary>
        public DataTable GetLeaseContractDetail(long id)
        {
            // Returns the rows the detail procedure produces for one contract id. There is no
            // fallback if the id matches nothing.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LeaseContract_Detail", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取临近合约到期的租赁合同
        /// </summary>
        public DataTable GetLeaseContract(out int beforeDays)
        {
            // The search is scoped by the current SystemUsers.UserID only, with no filters from
            // the caller.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Rent_ExpiringLeaseContract_Search", pl, dt);
            // The procedure's return code is handed back through beforeDays as is. The method does
            // not check or transform it, so callers read whatever number the procedure returns.
            beforeDays = rc.Code;
            return dt;
        }

        /// <summary>
        /// 其它参数(发布合同/按存储过程参数来录入数据)
        /// </summary>
        public void ContractParameter(Dictionary<string, string> dict, ParameterList pl, string splitData, string splitFreeData)
        {
            //合同参数
            pl.addParameter("@ContractType", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["ContractType"]));
            // From here on, date fields are sent as strings of up to 10 characters and amounts
            // through PublicFuction.CNullToDec. The @ContractType line just above goes through
            // CNullToInt.
            pl.addParameter("@ContractDate", SqlDbType.VarChar, 10, dict["ContractDate"]);
            pl.addParameter("@StartRentDate", SqlDbType.VarChar, 10, dict["StartRentDate"]);
            pl.addParameter("@EndRentDate", SqlDbType.VarChar, 10, dict["EndRentDate"]);
            pl.addParameter("@ChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["ChargeSum"]));
            pl.addParameter("@PaidCyc", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["PaidCyc"]));
            pl.addParameter("@PreCycAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(dict["PreCycAmount"]));
            // RentPaidCycUnit is converted with CNullToByte but sent as a Bit, so whatever byte
            // the conversion yields is passed to a Bit parameter.
            pl.addParameter("@RentPaidCycUnit", SqlDbType.Bit, 0, PublicFuction.CNullToByte(dict["RentPaidCycUnit"]));
            pl.addParameter("@DepositBalance", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["DepositBalance"]));
            pl.addParameter("@Penalbond", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["Penalbond"]));
            pl.addParameter("@MonthFee", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["MonthFee"]));
            pl.addParameter("@EntrustAmount", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["EntrustAmount"]));
            pl.addParameter("@SubmitHouseDate", SqlDbType.VarChar, 10, dict["SubmitHouseDate"]);
            pl.addParameter("@CheckOutDate", SqlDbType.VarChar, 10, dict["CheckOutDate"]);
            pl.addParameter("@RentUse", SqlDbType.NVarChar, 200, dict["RentUse"]);
            pl.addParameter("@BeforeCancelDay", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["BeforeCancelDay"]));
            pl.addParameter("@ContractPackageLimit", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(dict["ContractPackageLimit"]));
            pl.addParameter("@ContractPackageContent", SqlDbType.NVarChar, 200, dict["ContractPackageContent"]);
            pl.addParameter("@ContractPackageCleanCount", SqlDbType.NVarChar, 200, dict["ContractPackageCleanCount"]);
            pl.addParameter("@SaleUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["SaleUserID"]));
            pl.addParameter("@OpDate", SqlDbType.VarChar, 10, dict["OpDate"]);
            pl.addParameter("@AgencyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["AgencyID"]));
            // Only AgencyName, ManageUserName and ManageUserPhone are trimmed in this method, so
            // each of these three keys must also hold a non-null value or Trim throws.
            pl.addParameter("@AgencyName", SqlDbType.NVarChar, 200, dict["AgencyName"].Trim());            
            pl.addParameter("@ManageUserName", SqlDbType.NVarChar, 20, dict["ManageUserName"].Trim());
            pl.addParameter("@ManageUserPhone", SqlDbType.NVarChar, 20, dict["ManageUserPhone"].Trim());
            pl.addParameter("@ContractRemark", SqlDbType.NVarChar, 500, dict["ContractRemark"]);
            pl.addParameter("@ItemLists", SqlDbType.NVarChar, 2000, dict["ItemLists"]);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["FileID"]));

            // House, precinct and intention ids go through CNullToInt64 like the other id fields.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["PrecinctID"]));
            pl.addParameter("@IntentionID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["IntentionID"]));
            
            pl.addParameter("@LiveInDate", SqlDbType.VarChar, 10, dict["LiveInDate"]);
            
            // The three Standard fields are sent as strings of up to 20 characters, separate from
            // the decimal amounts with matching names sent earlier.
            pl.addParameter("@PreCycAmountStandard", SqlDbType.VarChar, 20, dict["PreCycAmountStandard"]);
            pl.addParameter("@DepositBalanceStandard", SqlDbType.VarChar, 20, dict["DepositBalanceStandard"]);
            pl.addParameter("@EntrustAmountStandard", SqlDbType.VarChar, 20, dict["EntrustAmountStandard"]);
            pl.addParameter("@BeginFixedDate", SqlDbType.VarChar, 10, dict["BeginFixedDate"]);
            pl.addParameter("@EndFixedDate", SqlDbType.VarChar, 10, dict["EndFixedDate"]);
            pl.addParameter("@BeginActivityDate", SqlDbType.VarChar, 10, dict["BeginActivityDate"]);
            pl.addParameter("@EndActivityDate", SqlDbType.VarChar, 10, dict["EndActivityDate"]);

            // IsSplitRent is sent next to the split strings added below. Renewal calls pass empty
            // split strings whatever this flag holds.
            pl.addParameter("@IsSplitRent", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsSplitRent"]));
            
            pl.addParameter("@RentFreeBeginDate", SqlDbType.VarChar, 10, dict["RentFreeBeginDate"]);
            pl.addParameter("@RentFreeEndDate", SqlDbType.VarChar, 10, dict["RentFreeEndDate"]);
            pl.addParameter("@RentFree", SqlDbType.NVarChar, 200, dict["RentFree"]);
            
            // The split strings come from the method arguments, not the dictionary, so create and
            // modify callers supply them apart from the data string.
            pl.addParameter("@SplitData", SqlDbType.NVarChar, 0, splitData);
            pl.addParameter("@SplitFreeData", SqlDbType.NVarChar, 0, splitFreeData);
            //房屋信息
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["ProjectID"]));
            // Building and room fields describe the house as entered with the contract and are
            // sent along with the @HouseID added above.
            pl.addParameter("@BuildingID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["BuildingID"]));
            pl.addParameter("@BuildingName", SqlDbType.NVarChar, 50, dict["BuildingName"]);
            pl.addParameter("@RoomName", SqlDbType.NVarChar, 20, dict["RoomName"]);
            pl.addParameter("@Direction", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Direction"]));
            pl.addParameter("@TotalFloors", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["TotalFloors"]));
            pl.addParameter("@Floor", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Floor"]));
            pl.addParameter("@SquareArea", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareArea"]));
            pl.addParameter("@SquareUse", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareUse"]));
            pl.addParameter("@HomeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["HomeType"]));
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
            //客户信息
            pl.addParameter("@CustomerID", SqlDbType.Int, 0, dict["TenantID"]);
            // The dictionary key TenantID feeds @CustomerID on the line above. That value and
            // TenantType are passed as raw strings to Int parameters without the CNullToInt
            // conversion used elsewhere.
            pl.addParameter("@TenantType", SqlDbType.Int, 0, dict["TenantType"]);
            pl.addParameter("@TenantName", SqlDbType.NVarChar, 50, dict["TenantName"]);
            pl.addParameter("@IDType", SqlDbType.VarChar, 2, dict["IDType"]);
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 18, dict["IDNumber"]);
            pl.addParameter("@HouseIDNumber", SqlDbType.VarChar, 50, dict["HouseIDNumber"]);            
            pl.addParameter("@HomePhone", SqlDbType.VarChar, 50, dict["HomePhone"]);
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 50, dict["MobilePhone"]);
            pl.addParameter("@Address", SqlDbType.VarChar, 100, dict["Address"]);
            pl.addParameter("@TenantRemark", SqlDbType.NVarChar, 200, dict["TenantRemark"]);
            //企业费用
            pl.addParameter("@CompanyFee", SqlDbType.NVarChar, 0, dict["CompanyFee"]);
            //基本服务
            pl.addParameter("@BaseFee", SqlDbType.NVarChar, 0, dict["BaseFee"]);
            //租客(个人)
            pl.addParameter("@LiveInList", SqlDbType.NVarChar, 0, dict["LiveInList"]);
            
            // @UserID is added last, so callers that add @ID after this method (AddLeaseRelet)
            // place it behind @UserID in the list.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
        }
        #endregion

        #region 同住人

        /// <summary>
        /// 获取租赁合同同住人
        /// </summary>
        public DataTable GetLiveIn(int cId)
        {
            // Builds a query for the active occupants of one contract. Each Rent_LiveInCustomer
            // row is joined to customer and individual info by CustomerID.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT\r\n");
            sb.Append("a.*,b.CustomerID,b.CustomerName,b.CustomerKind,c2.Nationality,\r\n");
            // Birthday and InDate are cut to varchar(10) with SQL Server style 120, giving
            // yyyy-mm-dd text instead of datetime values.
            sb.Append("c2.IDType,c2.IDNumber,convert(varchar(10),c2.Birthday,120) as Birthday,convert(varchar(10),c2.InDate,120) as InDate,c2.InAddress,\r\n");
            sb.Append("c2.VisaType,c2.[Address],c2.HomePhone,c2.MobilePhone,\r\n");
            sb.Append("c2.LinkMan,c2.HurryPhone,c2.Remark\r\n");
            sb.Append("FROM Rent_LiveInCustomer a\r\n");
            // Both joins are LEFT, so an occupant row with no matching customer or individual
            // record is still returned, with nulls in those columns.
            sb.Append("LEFT JOIN Wygl_Tenement_CustomerInfo b ON a.CustomerID = b.ID\r\n");
            sb.Append("left join Wygl_Tenement_IndividualInfo c2 on c2.CustomerID = b.ID\r\n");
            // cId is an int, so formatting it into the SQL yields only digits. Rows with
            // IsCanceled = 1, set by DeleteLiveIn, are left out.
            sb.AppendFormat("WHERE a.RentID = {0} AND a.IsCanceled = 0\r\n", cId);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 添加租赁合同同住人
        /// </summary>
        public string AddLiveIn(int cId, string liveInList)
        {
            // The whole occupant list goes to the procedure as one NVarChar string. This method
            // does no parsing of its format.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@LiveInList", SqlDbType.NVarChar, 0, liveInList);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            #region 执行存储过程
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_LiveIn_Add", pl, dt);
            string str = string.Empty;
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0][0].ToString();
                }
                else
                {
                    str = rc.Summary;//放置错误信息
                }
            }
            else
            {
                str = rc.Code.ToString();
            }

            return str;
            #endregion
        }

        /// <summary>
        /// 删除租赁合同同住人
        /// </summary>
        public ReturnCode DeleteLiveIn(int cId,int customerId)
        {
            // Removal is a soft delete. The rows stay and set IsCanceled = 1, which hides them
            // from GetLiveIn. A pair with no match updates nothing, and duplicate rows for the
            // same pair are all marked.
            string strSql = string.Format("update Rent_LiveInCustomer set IsCanceled = 1 WHERE RentID = {0} AND CustomerID = {1}", cId,customerId);
            // Unlike the other write methods, this one returns the raw ReturnCode instead of a
            // result string.
            return DataSource.Execute(strSql, null);            
        }
        #endregion

        #region 合同费用明细

        /// <summary>
        /// 合同套餐费用
        /// </summary>
        public DataTable GetContractPackageCost(int cId)
        {
            // The inner DISTINCT drops exact duplicate rows from the cost-table join. The outer
            // query merges package charges (CostType = 0) per charge name and remark. For example,
            // two detail rows of one charge with ChargeSum 100 each become one row with ChargeSum
            // 200, the earliest start, the latest end, and the largest ChargeID and
            // ChargeDetailID.
            string strSql = @"SELECT t.ChargeName,
                            MIN(t.CalcStartDate) AS CalcStartDate,
                            MAX(t.CalcEndDate) AS CalcEndDate,
                            MAX(t.ShouldChargeDate) AS ShouldChargeDate,
                            SUM(t.ActualChargeSum) AS ActualChargeSum,
                            SUM(t.Discount) AS Discount,
                            SUM(t.ChargeSum) AS ChargeSum,
                            MAX(t.ChargeID) AS ChargeID,
                            MAX(t.ChargeDetailID) AS ChargeDetailID,
                            t.Remark
                            FROM(
	                            select DISTINCT
	                            b.ChargeName,convert(varchar(10),a.CalcStartDate,120) as CalcStartDate,
	                            convert(varchar(10),a.CalcEndDate,120) as CalcEndDate,convert(varchar(10),
	                            a.ShouldChargeDate,120) as ShouldChargeDate,
	                            a.ActualChargeSum,a.Discount,a.ChargeSum,b.ID as ChargeID,a.ID as ChargeDetailID,c.Remark
	                            from Wygl_Charge_CustomerChargeDetail a
	                            left join Wygl_Charge_ChargeStandard b on a.ChargeID = b.ID
	                            INNER JOIN Rent_LeaseContractCost c ON c.ChargeDetailID = a.ID 
	                            where c.CostType = 0 and a.ContractType = 2 and a.ContractID = @ContractID
                            ) t
                            GROUP BY t.ChargeName,t.Remark";
            // Unlike the other SQL-text queries in this class, this one binds the contract id as
            // @ContractID instead of formatting it into the text.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 0, cId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 合同基本服务费用
        /// </summary>
        public DataTable GetBaseServiceCost(int cId)
        {
            // Returns base-service charges (CostType = 1) one row per charge detail, without the
            // grouping GetContractPackageCost applies to CostType = 0.
            StringBuilder sb = new StringBuilder();
            sb.Append("select DISTINCT\r\n");
            sb.Append("b.ChargeName,convert(varchar(10),a.CalcStartDate,120) as CalcStartDate,\r\n");
            sb.Append("convert(varchar(10),a.CalcEndDate,120) as CalcEndDate,convert(varchar(10),\r\n");
            sb.Append("a.ShouldChargeDate,120) as ShouldChargeDate,\r\n");
            sb.Append("a.ActualChargeSum,a.Discount,a.ChargeSum,b.ID as ChargeID,a.ID as ChargeDetailID,c.Remark\r\n");
            sb.Append("from Wygl_Charge_CustomerChargeDetail a\r\n");
            sb.Append("left join Wygl_Charge_ChargeStandard b on a.ChargeID = b.ID\r\n");
            sb.Append("INNER JOIN Rent_LeaseContractCost c ON c.ChargeDetailID = a.ID \r\n");
            // The filter a.ContractType = 2 matches the @ContractType value 2 sent by the
            // split-data searches below.
            sb.AppendFormat("where c.CostType = 1 and a.ContractType = 2 and a.ContractID = {0} \r\n", cId);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        #endregion

        #region 佣金管理

        /// <summary>
        /// 获取代理佣金
        /// </summary>
        public DataTable GetAgencyCommission(string condition)
        {
            // All keys read below must be in the condition string. The key and parameter are
            // spelled AgnecyName, so a caller using any other spelling gets KeyNotFoundException.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 100, dict["HouseName"].Trim());
            pl.addParameter("@AgnecyName", SqlDbType.NVarChar, 100, dict["AgnecyName"].Trim());
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"].Trim());
            pl.addParameter("@ConfirmStatus", SqlDbType.VarChar, 50, dict["ConfirmStatus"]);
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dict["IsSubmitCheck"]);
            pl.addParameter("@BeginStartRentDate", SqlDbType.VarChar, 10, dict["BeginStartRentDate"]);
            pl.addParameter("@EndStartRentDate", SqlDbType.VarChar, 10, dict["EndStartRentDate"]);
            pl.addParameter("@BeginEndRentDate", SqlDbType.VarChar, 10, dict["BeginEndRentDate"]);
            pl.addParameter("@EndEndRentDate", SqlDbType.VarChar, 10, dict["EndEndRentDate"]);
            pl.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dict["IsCanceled"]);
            // As in the contract search, the return code is ignored and only the filled table is
            // returned.
            pl.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CurHouseID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_AgencyCommission_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取销售佣金
        /// </summary>
        public DataTable GetSalesCommission(string condition)
        {
            // Same filter set as the agency search, with BllUserName and SalesCommissionStatus
            // replacing the agency name and ConfirmStatus.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 100, dict["HouseName"].Trim());
            pl.addParameter("@BllUserName", SqlDbType.NVarChar, 100, dict["BllUserName"].Trim());
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"].Trim());
            pl.addParameter("@SalesCommissionStatus", SqlDbType.VarChar, 50, dict["SalesCommissionStatus"]);
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dict["IsSubmitCheck"]);
            pl.addParameter("@BeginStartRentDate", SqlDbType.VarChar, 10, dict["BeginStartRentDate"]);
            pl.addParameter("@EndStartRentDate", SqlDbType.VarChar, 10, dict["EndStartRentDate"]);
            pl.addParameter("@BeginEndRentDate", SqlDbType.VarChar, 10, dict["BeginEndRentDate"]);
            pl.addParameter("@EndEndRentDate", SqlDbType.VarChar, 10, dict["EndEndRentDate"]);
            pl.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dict["IsCanceled"]);
            pl.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CurHouseID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_SalesCommission_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取非销售佣金
        /// </summary>
        public DataTable GetNoSalesCommission(string condition)
        {
            // The condition string uses the same keys as GetSalesCommission.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 100, dict["HouseName"].Trim());
            pl.addParameter("@BllUserName", SqlDbType.NVarChar, 100, dict["BllUserName"].Trim());
            pl.addParameter("@ContractNumber", SqlDbType.NVarChar, 50, dict["ContractNumber"].Trim());
            // The status filter is read from the key SalesCommissionStatus and sent as
            // @NoSalesCommissionStatus, so one condition string fits both commission searches.
            pl.addParameter("@NoSalesCommissionStatus", SqlDbType.VarChar, 50, dict["SalesCommissionStatus"]);
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, dict["IsSubmitCheck"]);
            pl.addParameter("@BeginStartRentDate", SqlDbType.VarChar, 10, dict["BeginStartRentDate"]);
            pl.addParameter("@EndStartRentDate", SqlDbType.VarChar, 10, dict["EndStartRentDate"]);
            pl.addParameter("@BeginEndRentDate", SqlDbType.VarChar, 10, dict["BeginEndRentDate"]);
            pl.addParameter("@EndEndRentDate", SqlDbType.VarChar, 10, dict["EndEndRentDate"]);
            pl.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dict["IsCanceled"]);
            pl.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CurHouseID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_NoSalesCommission_Search", pl, dt);
            return dt;
        }        
        #endregion       

        /// <summary>
        /// 获取租赁合同分割数据(租赁分割期)
        /// </summary>
        public DataTable GetLeaseSplitData(long cId)
        {
            // The value 2 is fixed for @ContractType. The split and free-split searches send the
            // same two parameters and differ only in the procedure name.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, 2);
            DataTable dt = new DataTable();
            // The return code is discarded, so an empty table is the only sign of no data or
            // failure.
            DataSource.RunProc("Rent_SplitData_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取租赁合同分割数据(免租分割期)
        /// </summary>
        public DataTable GetLeaseSplitFreeData(long cId)
        {
            // Counterpart of GetLeaseSplitData for free-rent periods, with the same id and fixed
            // @ContractType.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, cId);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, 2);
            DataTable dt = new DataTable();
            DataSource.RunProc("Rent_SplitFreeData_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取管家信息
        /// </summary>
        public DataTable getManageUserInfo(long id)
        {
            // Reads every column of the Rent_Agency row whose ID matches. Because id is a long,
            // concatenating it yields only digits. No match gives an empty table.
            string strSql = "SELECT  * FROM dbo.Rent_Agency WHERE ID = " + id;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
