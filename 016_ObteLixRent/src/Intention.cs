/*
 * Handles rental sales-intention records: adding, editing, cancelling and searching them, and
 * looking up the customer linked to one. Add and Modify parse the incoming data string into a
 * dictionary with ConditionToDict, then pass it to IntentionParameter, which maps it onto
 * stored-procedure parameters. Both turn the procedure's ReturnCode into a string result.
 * Cancellation and the customer lookup build SQL text and run it directly through DataSource.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;

namespace ObteLix.Rent
{
    /// <summary>
    /// 销售意向
    /// </summary>
    public class Intention : RentBase
    {
        /// <summary>
        /// 新增意向单
        /// </summary>
        /// <param name="data">意向单数据</param>
        /// <returns></returns>
        public string AddIntention(string data)
        {
            // IntentionParameter reads every key with the Dictionary indexer, so a missing key
            // throws KeyNotFoundException before the procedure runs.
            Dictionary<string, string> dict = ConditionToDict(data);

            ParameterList pl = new ParameterList();
            IntentionParameter(dict, pl);
            DataTable dt = new DataTable();
            // The procedure fills dt, and its first cell is used as the message when the call
            // fails.
            ReturnCode rc = DataSource.RunProc("Rent_Intention_Add", pl, dt);
            string retCode = string.Empty;
            // On a negative code the first cell of the first row is returned, falling back to
            // rc.Summary if there are no rows. Otherwise the code itself is returned, e.g. Code 5
            // gives "5" and Code -1 with a row "X" gives "X".
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    retCode = dt.Rows[0][0].ToString();
                }
                else
                {
                    retCode = rc.Summary;
                }
            }
            else
            {
                retCode = rc.Code.ToString();
            }

            return retCode;
        }

        /// <summary>
        /// 编辑销售意向单
        /// </summary>
        /// <param name="id">意向单编号</param>
        /// <param name="data">意向单数据</param>
        /// <returns></returns>
        public string ModifyIntention(long id, string data)
        {
            Dictionary<string, string> dict = ConditionToDict(data);
            ParameterList pl = new ParameterList();
            // This @ID and the procedure name are the only differences from AddIntention; the rest
            // of the parameters and the result handling are the same.
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            IntentionParameter(dict, pl);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_Intention_Modify", pl, dt);
            string retCode = string.Empty;
            // Same result rule as AddIntention: a negative code yields the first returned cell or
            // rc.Summary, otherwise the code as text.
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    retCode = dt.Rows[0][0].ToString();
                }
                else
                {
                    retCode = rc.Summary;
                }
            }
            else
            {
                retCode = rc.Code.ToString();
            }

            return retCode;
        }

        /// <summary>
        /// 作废销售意向单
        /// </summary>
        /// <param name="ids">想作废的编号ID列表,用逗号分隔</param>
        /// <returns></returns>
        public int DeleteIntention(string ids)
        {
            List<string> idList = new List<string>();
            // A null ids becomes empty, and parts that don't parse as long are dropped. Each kept
            // value is re-rendered from the parsed number, so " 12, a,7" becomes "12,7".
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            // Rows are flagged IsCanceled = 1 and IntentionStatus = 0, not removed.
            // GetCustomerByIntentionId filters on IsCanceled = 0, so it stops finding these
            // intentions.
            var sql = string.Format("UPDATE Rent_Intention SET IsCanceled = 1,IntentionStatus = 0 WHERE id IN({0})", string.Join(",", idList));
            var rc = DataSource.Execute(sql, null);

            // The caller gets DataSource's own code unchanged.
            return rc.Code;
        }

        /// <summary>
        /// 查找销售意向单
        /// </summary>
        /// <param name="condition">json条件</param>
        /// <returns></returns>
        public DataTable GetIntention(string condition)
        {
            // The condition must contain OwnerName, BeginOpdate, EndOpDate, HouseAddress,
            // PriceFrom, PriceTo and IsCanceled. The text and price fields are trimmed; the dates
            // and IsCanceled are passed as given.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList pl = new ParameterList();
            // This passes @ID 0 along with the filters, while the id overload sends only @ID to
            // the same procedure.
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, 0);
            pl.addParameter("@OwnerName", System.Data.SqlDbType.NVarChar, 50, dict["OwnerName"].Trim());
            pl.addParameter("@BeginOpdate", System.Data.SqlDbType.VarChar, 10, dict["BeginOpdate"]);
            pl.addParameter("@EndOpDate", System.Data.SqlDbType.VarChar, 10, dict["EndOpDate"]);
            pl.addParameter("@HouseAddress", System.Data.SqlDbType.NVarChar, 200, dict["HouseAddress"].Trim());
            // Prices go to the search as VarChar text here, whereas IntentionParameter sends them
            // as Decimal.
            pl.addParameter("@PriceFrom", System.Data.SqlDbType.VarChar, 10, dict["PriceFrom"].Trim());
            pl.addParameter("@PriceTo", System.Data.SqlDbType.VarChar, 10, dict["PriceTo"].Trim());
            pl.addParameter("@IsCanceled", System.Data.SqlDbType.NVarChar ,50 ,dict["IsCanceled"]);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_Intention_Search", pl, dt);

            // This is the same DataTable instance that was handed to RunProc.
            return dt;

        }

        /// <summary>
        /// 查找销售意向单
        /// </summary>
        /// <param name="id">意向单ID</param>
        /// <returns></returns>
        public DataTable GetIntention(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Rent_Intention_Search", pl, dt);

            return dt;
        }
        /// <summary>
        /// 初始化意向单参数
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="pl"></param>
        public void IntentionParameter(Dictionary<string, string> dict, ParameterList pl)
        {
            // Dictionary keys do not always match parameter names: "OwnerID" feeds @CustomerID.
            pl.addParameter("@CustomerID", System.Data.SqlDbType.NVarChar, 50, dict["OwnerID"]);
            pl.addParameter("@OwnerName", System.Data.SqlDbType.NVarChar, 50, dict["OwnerName"]);
            pl.addParameter("@IDType", System.Data.SqlDbType.VarChar, 2, dict["IDType"]);
            pl.addParameter("@IDNumber", System.Data.SqlDbType.VarChar, 18, dict["IDNumber"]);
            pl.addParameter("@HouseIDNumber", System.Data.SqlDbType.VarChar, 50, dict["HouseIDNumber"]);
            pl.addParameter("@HomePhone", System.Data.SqlDbType.VarChar, 50, dict["HomePhone"]);
            pl.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 50, dict["MobilePhone"]);
            pl.addParameter("@Address", System.Data.SqlDbType.VarChar, 100, dict["Address"]);
            pl.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 200, dict["Remark"]);

            pl.addParameter("@HouseAddress", System.Data.SqlDbType.NVarChar, 200, dict["HouseAddress"]);
            pl.addParameter("@DistrictIDS", System.Data.SqlDbType.VarChar, 1000, dict["DistrictIDS"]);
            pl.addParameter("@DistrictNames", System.Data.SqlDbType.NVarChar, 2000, dict["DistrictNames"]);
            pl.addParameter("@AreaIDIDS", System.Data.SqlDbType.VarChar, 1000, dict["AreaIDIDS"]);
            pl.addParameter("@AreaNames", System.Data.SqlDbType.NVarChar, 2000, dict["AreaNames"]);
            pl.addParameter("@CountF", System.Data.SqlDbType.VarChar, 5, dict["CountF"]);
            pl.addParameter("@CountT", System.Data.SqlDbType.VarChar, 5, dict["CountT"]);
            pl.addParameter("@CountW", System.Data.SqlDbType.VarChar, 5, dict["CountW"]);
            pl.addParameter("@CountY", System.Data.SqlDbType.VarChar, 5, dict["CountY"]);
            // Numeric fields go through the PublicFuction converters into Int, TinyInt, Decimal
            // and BigInt parameters, while text fields are passed as the raw dictionary strings.
            pl.addParameter("@Direction", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["Direction"]));
            pl.addParameter("@HouseType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["HouseType"]));

            pl.addParameter("@FloorFrom", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToByte(dict["FloorFrom"]));
            pl.addParameter("@FloorTo", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToByte(dict["FloorTo"]));
            pl.addParameter("@SquareFrom", System.Data.SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareFrom"])); 
            pl.addParameter("@SquareTo", System.Data.SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["SquareTo"]));
            pl.addParameter("@PriceFrom", System.Data.SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["PriceFrom"]));
            pl.addParameter("@PriceTo", System.Data.SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["PriceTo"]));
            pl.addParameter("@BusinessUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["BusinessUserID"]));
            pl.addParameter("@IntentionRemark", System.Data.SqlDbType.NVarChar, 500, dict["IntentionRemark"]);

            // The acting user comes from SystemUsers.UserID, not from the incoming data.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
        }

        /// <summary>
        /// 根据意向单ID取客户信息
        /// 新增合同时
        /// </summary>
        /// <param name="id">意向单ID</param>
        /// <returns></returns>
        public DataTable GetCustomerByIntentionId(long id)
        {
            StringBuilder sb = new StringBuilder();
            // The LEFT JOIN keeps the customer row even when it has no IndividualInfo row; the c2
            // columns are then DBNull.
            sb.Append("SELECT c1.CustomerName,c1.CustomerKind,c2.* FROM Wygl_Tenement_CustomerInfo c1\r\n");
            sb.Append("left join Wygl_Tenement_IndividualInfo c2 on c1.ID = c2.CustomerID\r\n");
            // id is a long, so only a number is formatted into the SQL. When the intention is
            // absent or cancelled, the subquery matches nothing and the table comes back without
            // rows.
            sb.AppendFormat("WHERE c1.id = (SELECT customerID FROM Rent_Intention WHERE id = {0} AND IsCanceled = 0)\r\n", id);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(),null,dt);

            return dt;
        }
    }
}
