/*
 * Writes and reads the tracking log of check results. Add inserts one log row from string fields
 * that must each parse as a long, and returns the identity value that the same batch selects back.
 * ListCheckResultLog joins results, houses, log rows, users and departments, then maps each row
 * into CCheckHouse_CheckResultLogBase with every value kept as text. IsNumber guards the inputs to
 * Add, and IsNullStr normalises the values that are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib;


namespace ObteLix.CheckHouseLib
{
    public class CCheckHouse_CheckResultLog : CBase
    {

        /// <summary>
        /// 添加检查跟踪情况
        /// </summary>
        /// <param name="x"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Add(CCheckHouse_CheckResultLogBase x, out int ID)
        {
            string sql = "";
            ID = 0;
            // Each value goes unquoted into the VALUES list, so each must parse as a long. "12"
            // passes, while "" or "12a" makes Add return false with ID 0 before any query runs.
            if (!IsNumber(x.CheckResultID) || !IsNumber(x.OCheckResultID) || !IsNumber(x.OResult) || !IsNumber(x.CreateUserID))
            {
                return false;
            }
            sql = "insert into CheckHouse_CheckResultLog(CheckResultID,OCheckResultID,OResult,CreateUserID)";
            sql += string.Format("values({0},{1},{2},{3})",
                x.CheckResultID, x.OCheckResultID, x.OResult, x.CreateUserID);
            sql += " SELECT @@IDENTITY as ID";
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sql, ds);
            // Success here needs a positive Query code and at least one returned row.
            if (rc.Code > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ID = System.Int32.Parse(ds.Tables[0].Rows[0][0].ToString());
                    return true;

                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <param name="HouseID"></param>
        /// <param name="CheckPlanID"></param>
        /// <param name="CheckResultID"></param>
        /// <returns></returns>
        public List<CCheckHouse_CheckResultLogBase> ListCheckResultLog(long HouseID,long CheckPlanID,long CheckResultID)
        {
            List<CCheckHouse_CheckResultLogBase> ListCheck = new List<CCheckHouse_CheckResultLogBase>();
            // With all three filters at 0, no query runs and an empty list comes back. Negative
            // values are skipped like 0 by the checks below.
            if (HouseID == 0 && CheckPlanID == 0 && CheckResultID == 0)
            {
                return ListCheck;
            }
            String sql = " ";

            String where = " where 1=1 ";

            // A house matches itself or any house whose AncestorID holds its id between pipes. For
            // HouseID 7, the AncestorID "|3|7|" matches but "|17|" does not.
            if (HouseID > 0)
            {
                where = where + " and (a.[HouseID]=" + HouseID.ToString()+" or b.[AncestorID] like '%|" + HouseID.ToString() + "|%') ";
            }
            if (CheckPlanID > 0)
            {
                where = where + " and a.[CheckPlanDetailID]=" + CheckPlanID.ToString();
            }
            if (CheckResultID > 0)
            {
                where = where + " and a.[ID]=" + CheckResultID.ToString();
                
            }
            // The inner join to the log table gives one row per log entry, and results with no log
            // rows are left out.
            sql += "select c.CheckResultID,c.OCheckResultID,c.OResult,a.[ID],a.[CheckPlanDetailID],a.[CheckResultCode],a.[HouseID],a.[PrecinctID],a.[BeginDate],a.[EndDate],a.[DoUserID],a.[Result],a.[ResultContent],a.[Remark],a.[CheckNo],a.[CreateUserID] ";
            sql += " ,a.[CreateDate],b.HouseName,isnull(d.UserName,'') as UserName,isnull(e.DepartmentName,'') as DepartmentName ";
            sql += "from CheckHouse_CheckResult a ";
            sql += "inner join CRM_HouseInfo b on a.HouseID =b.ID  ";
            sql += "inner join CheckHouse_CheckResultLog c on c.CheckResultID = a.ID ";
            sql += "left  join System_Users  d on a.DoUserID = d.UserID ";
            sql += "left  join System_Department e on d.DepartmentID = e.DepartmentID ";
            sql += where + " order by ID desc";
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sql, ds);
            // A non-positive code or a DataSet with no tables gives an empty list, not null.
            if (rc.Code <= 0 || ds.Tables.Count == 0)
            {
                return ListCheck;
            }

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CCheckHouse_CheckResultLogBase it = new CCheckHouse_CheckResultLogBase();
                    // ResultContent, Remark, HouseName and some other selected columns are not
                    // copied into the result object.
                    it.ID = dr["ID"].ToString();
                    it.CheckPlanDetailID = dr["CheckPlanDetailID"].ToString();
                    it.HouseID = dr["HouseID"].ToString();
                    it.BeginDate = dr["BeginDate"].ToString();
                    it.EndDate = dr["EndDate"].ToString();
                    it.DoUserID =IsNullStr(dr["DoUserID"].ToString());
                    it.Result =IsNullStr(dr["Result"].ToString());
                    it.CreateUserID = IsNullStr(dr["CreateUserID"].ToString());
                    it.CreateDate = IsNullStr(dr["CreateDate"].ToString());
                    it.DepartmentName = IsNullStr(dr["DepartmentName"].ToString());
                    it.DoUserName = IsNullStr(dr["UserName"].ToString());
                    it.CheckResultID = IsNullStr(dr["CheckResultID"].ToString());
                    it.OCheckResultID = IsNullStr(dr["OCheckResultID"].ToString());
                    it.OResult = IsNullStr(dr["OResult"].ToString());

                    ListCheck.Add(it);
                }
            }
            return ListCheck;
        }

        /// <summary>
        /// Maps null to an empty string and returns anything else unchanged. A database NULL
        /// already becomes an empty string through ToString, so both cases end as "".
        /// </summary>
        private string IsNullStr(string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return "";
            }
            else
            {
                return Value;
            }
        }

        /// <summary>
        /// long.TryParse rejects null, empty and non-numeric text; the parsed number itself is
        /// discarded.
        /// </summary>
        private bool IsNumber(string Value)
        {
            long n;
            return long.TryParse(Value, out n);
        }
    }
}
