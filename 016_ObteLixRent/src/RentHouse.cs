/*
 * Handles rental-house data access: it searches listings, loads one house's detail and its rooms,
 * and sets the direct-rent flag on houses, returning a DataTable or ReturnCode from DataSource.
 * The search and the flag update run stored procedures with typed parameters and pass the current
 * user's ID from Ado.SystemUsers, while the room lookup builds a plain query from a numeric ID.
 * The search's condition string is turned into a dictionary by ConditionToDict, which comes from
 * RentBase. GetDirectionName maps a one-digit orientation code to its Chinese compass name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Ado = COSystemLib.Ado;

namespace ObteLix.Rent
{
    public class RentHouse : RentBase
    {
        /// <summary>
        /// 查询满足指定条件的房源
        /// </summary>
        /// <param name="condition">条件</param>
        public DataTable QueryHouse(string condition)
        {
            // Every key below is read with the dictionary indexer, so ConditionToDict must return
            // all fourteen keys or a KeyNotFoundException is thrown; the values that are trimmed
            // must also be non-null.
            Dictionary<string, string> conditionDict = ConditionToDict(condition);
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseName", SqlDbType.NVarChar, 200, conditionDict["HouseName"].Trim());
            ps.addParameter("@OwnerName", SqlDbType.NVarChar, 50, conditionDict["OwnerName"].Trim());
            // An empty or null area bound is sent as 0, and any other text must parse as a decimal
            // or decimal.Parse throws, so "85.5" becomes 85.5 but "abc" fails.
            ps.addParameter("@MinSquareArea", SqlDbType.Decimal, 20, string.IsNullOrEmpty(conditionDict["MinSquareArea"]) ? 0 : decimal.Parse(conditionDict["MinSquareArea"]));
            ps.addParameter("@MaxSquareArea", SqlDbType.Decimal, 20, string.IsNullOrEmpty(conditionDict["MaxSquareArea"]) ? 0 : decimal.Parse(conditionDict["MaxSquareArea"]));
            // Floor bounds follow the same rule with int.Parse, and an empty value becomes 0.
            ps.addParameter("@MinFloor", SqlDbType.Int, 0, string.IsNullOrEmpty(conditionDict["MinFloor"]) ? 0 : int.Parse(conditionDict["MinFloor"]));
            ps.addParameter("@MaxFloor", SqlDbType.Int, 0, string.IsNullOrEmpty(conditionDict["MaxFloor"]) ? 0 : int.Parse(conditionDict["MaxFloor"]));
            ps.addParameter("@CountF", SqlDbType.VarChar, 5, conditionDict["CountF"]);
            ps.addParameter("@CountT", SqlDbType.VarChar, 5, conditionDict["CountT"]);
            ps.addParameter("@CountW", SqlDbType.VarChar, 5, conditionDict["CountW"]);
            ps.addParameter("@CountY", SqlDbType.VarChar, 5, conditionDict["CountY"]);
            ps.addParameter("@HouseStatus", SqlDbType.NVarChar, 50, conditionDict["HouseStatus"]);
            ps.addParameter("@CurHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(conditionDict["CurHouseID"]));
            ps.addParameter("@District", SqlDbType.NVarChar, 50, conditionDict["District"].Trim());
            ps.addParameter("@Area", SqlDbType.NVarChar, 50, conditionDict["Area"].Trim());
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_House_Search", ps, dt);
            return dt;
        }

        /// <summary>
        /// 查询房源的详细信息
        /// </summary>
        /// <param name="houseId">房源ID</param>
        /// <param name="flag">是否带有权限 ((0)-与权限无关；(1)-需要保护权限）</param>
        public DataTable QueryHouse(long houseId, int flag, out int code)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
            ps.addParameter("@Flag", SqlDbType.Int, 0, flag);
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("Rent_House_Detail", ps, dt);
            // The procedure's return code goes back through the out parameter, and the rows go
            // back in the returned table.
            code = returnCode.Code;
            return dt;
        }

        /// <summary>
        /// 查询房源的详细信息
        /// </summary>
        /// <param name="houseId">房源ID</param>
        public DataTable QueryHouse(long houseId)
        {
            int code = 0;
            // Always asks for the permission-protected detail (flag 1) and discards the return
            // code, so callers of this overload get only the rows.
            return QueryHouse(houseId, 1, out code);
        }

        /// <summary>
        /// 读取房间信息
        /// </summary>
        /// <param name="houseId">房源ID</param>
        public DataTable QueryRoomInfo(long houseId)
        {
            // houseId is a long, so the formatted query holds only its digits, for example HouseID
            // = 42.
            string strSql = string.Format(@"SELECT * FROM dbo.CRM_RoomInfo WHERE HouseID = {0}", houseId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 设置是否可直接出租。
        /// </summary>
        /// <param name="ids">房源ID集</param>
        /// <param name="canDirectRent">是否可直接出租(0-不可以，1-可以）</param>
        public ReturnCode SetCanDirectRent(string ids, int canDirectRent)
        {
            ParameterList ps = new ParameterList();
            // ids goes to the procedure as a single VarChar value, and this method does not parse
            // or check it.
            ps.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            ps.addParameter("@CanDirectRent", SqlDbType.Int, 0, canDirectRent);
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            return DataSource.RunProc("Rent_House_CanDirectRent", ps, dt);
        }

        /// <summary>
        /// 获取方向名称
        /// </summary>
        /// <param name="direction">方向码</param>
        public string GetDirectionName(string direction)
        {
            string directionStr = string.Empty;
            // Codes "0" to "7" map to the four cardinal and four diagonal directions, and any
            // other value, including null, leaves the result empty; for example, "8" returns an
            // empty string.
            switch (direction)
            {
                case "0":
                    directionStr = "南";
                    break;
                case "1":
                    directionStr = "东";
                    break;
                case "2":
                    directionStr = "西";
                    break;
                case "3":
                    directionStr = "北";
                    break;
                case "4":
                    directionStr = "东南";
                    break;
                case "5":
                    directionStr = "西南";
                    break;
                case "6":
                    directionStr = "东北";
                    break;
                case "7":
                    directionStr = "西北";
                    break;
            }

            return directionStr;
        }
    }
}
