/*
 * Reads and writes house check results. List runs a caller-built condition and maps each row
 * through ToEntity, and ListDetail adds each result's details with one more query per result. Add
 * first looks up the newest result of the house on the plan detail and refuses when that result's
 * check-in time is later. Otherwise it updates that row or inserts a new one, and both paths take
 * their values from Parameters, which sends DateTime.MinValue as NULL. The remaining updates each
 * set a single column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Base = COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// The check results of the houses (CheckHouse_CheckResult): one a house and plan detail, with
    /// the time the checker last checked in and the customer's signature.
    /// </summary>
    public class CCheckResult : CBase
    {
        /// <summary>Flag of Add: another user checked the house in later than the result sent; nothing is written.</summary>
        public const int ConflictFlag = 9;

        public CCheckResult()
        {
        }

        /// <summary>The results that the condition picks; where is "where ..." over CheckHouse_CheckResult, with an order if wanted.</summary>
        public List<CCheckResultBase> List(string where)
        {
            List<CCheckResultBase> list = new List<CCheckResultBase>();
            DataTable dt = new DataTable();
            // The condition is appended as it stands with no parameters, so it must carry its own
            // "where" word; an empty string returns every row.
            DataSource.Query("select * from CheckHouse_CheckResult " + where, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(ToEntity(dr));
            }
            return list;
        }

        /// <summary>The results that the condition picks, each with its check details.</summary>
        public List<CCheckResultBase> ListDetail(string where)
        {
            List<CCheckResultBase> list = List(where);
            CCheckResultDetail detail = new CCheckResultDetail();
            foreach (CCheckResultBase x in list)
            {
                // This is one query per result, so 50 results mean 50 more round trips.
                x.resultDetails = detail.List(PublicFuction.CNullToInt64(x.ID));
            }
            return list;
        }

        /// <summary>
        /// Saves the result of a house on a plan detail. Where the house has no result on it yet, the
        /// result is added (flag 0); where it has one, that one is updated (flag 1), unless it was
        /// checked in later than x.CheckInTime by someone else: then flag is 9 and nothing is
        /// written. ID gives the result's ID, 0 where nothing was saved.
        /// </summary>
        public bool Add(CCheckResultBase x, out int ID, out int flag)
        {
            // Both outs are set first, so every return leaves them defined, as ID 0 and flag 0
            // unless a later step changes them.
            ID = 0;
            flag = 0;
            ParameterList key = new ParameterList();
            key.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.HouseID));
            key.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.CheckPlanDetailID));
            DataTable found = new DataTable();
            // Only the newest row by ID is compared and updated, even where the pair has several
            // rows.
            ReturnCode rc = DataSource.Query("select top 1 ID,CheckInTime from CheckHouse_CheckResult where HouseID=@HouseID and CheckPlanDetailID=@CheckPlanDetailID order by ID desc", key, found);
            // A failed lookup returns false with ID 0 and flag 0, just as a failed insert does.
            if (rc.Code < 0)
            {
                return false;
            }
            long existing = 0;
            if (found.Rows.Count > 0)
            {
                existing = PublicFuction.CNullToInt64(found.Rows[0]["ID"]);
                DateTime checkedIn = PublicFuction.CNullToDate(found.Rows[0]["CheckInTime"]);
                // Only a strictly later stored time conflicts, and an equal one lets the save
                // through. The comparison uses the times alone, so a CheckInTime of
                // DateTime.MinValue loses to any stored time.
                if (checkedIn > x.CheckInTime)
                {
                    flag = ConflictFlag;
                    return false;
                }
            }
            ParameterList pl = Parameters(x);
            if (existing > 0)
            {
                pl.addParameter("@ID", SqlDbType.BigInt, 0, existing);
                // The update leaves CheckPlanDetailID, HouseID and the Create columns as they
                // were, and the extra parameters from Parameters go unused.
                rc = DataSource.Execute("update CheckHouse_CheckResult set CustomerName=@CustomerName,CustomerPhone=@CustomerPhone,Agent=@Agent,AgentPhone=@AgentPhone,"
                    + "BeginDate=@BeginDate,EndDate=@EndDate,DoUserID=@DoUserID,Result=@Result,ResultContent=@ResultContent,Remark=@Remark,CheckNo=@CheckNo,"
                    + "UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,PrecinctID=@PrecinctID,CheckInTime=@CheckInTime where ID=@ID", pl);
                if (rc.Code < 0)
                {
                    return false;
                }
                ID = (int)existing;
                // Flag 1 tells the caller that the row existed and was overwritten.
                flag = 1;
                return true;
            }
            DataTable dt = new DataTable();
            // The identity comes back as a one-row result of the same batch, which is why this
            // runs as a query rather than an execute.
            rc = DataSource.Query("insert into CheckHouse_CheckResult(CheckPlanDetailID,HouseID,CustomerName,CustomerPhone,Agent,AgentPhone,BeginDate,EndDate,DoUserID,Result,ResultContent,Remark,CheckNo,CreateUserID,CreateDate,UpdateUserID,UpdateDate,PrecinctID,CheckInTime)"
                + " values(@CheckPlanDetailID,@HouseID,@CustomerName,@CustomerPhone,@Agent,@AgentPhone,@BeginDate,@EndDate,@DoUserID,@Result,@ResultContent,@Remark,@CheckNo,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@PrecinctID,@CheckInTime)"
                + " SELECT SCOPE_IDENTITY() as ID", pl, dt);
            if (rc.Code < 0 || dt.Rows.Count == 0)
            {
                return false;
            }
            // The flag stays 0 on this path.
            ID = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return ID > 0;
        }

        /// <summary>Sets the time the recheck of the house on the plan detail was checked in.</summary>
        public bool UpdateReCheckCheckInTime(long houseID, long checkPlanDetailID, DateTime checkInTime)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 0, checkPlanDetailID);
            pl.addParameter("@ReCheckCheckInTime", SqlDbType.DateTime, 0, checkInTime);
            // This sets every row of the house and plan detail, not only the newest one. It counts
            // as success only for a code above zero, while Add treats any code not below zero as
            // success.
            ReturnCode rc = DataSource.Execute("update CheckHouse_CheckResult set ReCheckCheckInTime=@ReCheckCheckInTime where HouseID=@HouseID and CheckPlanDetailID=@CheckPlanDetailID", pl);
            return rc.Code > 0;
        }

        /// <summary>Ties the customer's signature (an attachment group of System_File) to the result.</summary>
        public bool UpdateSignature(long checkResultID, long fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, checkResultID);
            pl.addParameter("@SignatureFileID", SqlDbType.BigInt, 0, fileID);
            ReturnCode rc = DataSource.Execute("update CheckHouse_CheckResult set SignatureFileID=@SignatureFileID where ID=@ID", pl);
            return rc.Code > 0;
        }

        /// <summary>
        /// Both paths of Add and Update use these values, and each statement uses only the
        /// parameters it names.
        /// </summary>
        private static ParameterList Parameters(CCheckResultBase x)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.CheckPlanDetailID));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.HouseID));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 100, x.CustomerName);
            pl.addParameter("@CustomerPhone", SqlDbType.VarChar, 100, x.CustomerPhone);
            pl.addParameter("@Agent", SqlDbType.NVarChar, 100, x.Agent);
            pl.addParameter("@AgentPhone", SqlDbType.VarChar, 100, x.AgentPhone);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, SqlDate(x.BeginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, SqlDate(x.EndDate));
            pl.addParameter("@DoUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.DoUserID));
            pl.addParameter("@Result", SqlDbType.Int, 0, PublicFuction.CNullToInt(x.Result));
            pl.addParameter("@ResultContent", SqlDbType.NVarChar, 4000, x.ResultContent);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 4000, x.Remark);
            pl.addParameter("@CheckNo", SqlDbType.Int, 0, x.CheckNo);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.CreateUserID));
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 0, SqlDate(x.CreateDate));
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 0, SqlDate(x.UpdateDate));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.PrecinctID));
            pl.addParameter("@CheckInTime", SqlDbType.DateTime, 0, SqlDate(x.CheckInTime));
            return pl;
        }

        private static CCheckResultBase ToEntity(DataRow dr)
        {
            // Text and Date tolerate a column that the row lacks, giving an empty string or
            // DateTime.MinValue, so a select with fewer columns still maps.
            CCheckResultBase x = new CCheckResultBase();
            x.ID = Text(dr, "ID");
            x.CheckPlanDetailID = Text(dr, "CheckPlanDetailID");
            x.HouseID = Text(dr, "HouseID");
            x.HouseName = Text(dr, "HouseName");
            x.CustomerName = Text(dr, "CustomerName");
            x.CustomerPhone = Text(dr, "CustomerPhone");
            x.Agent = Text(dr, "Agent");
            x.AgentPhone = Text(dr, "AgentPhone");
            x.BeginDate = Date(dr, "BeginDate");
            x.EndDate = Date(dr, "EndDate");
            x.DoUserID = Text(dr, "DoUserID");
            x.Result = Text(dr, "Result");
            x.ResultContent = Text(dr, "ResultContent");
            x.Remark = Text(dr, "Remark");
            x.CheckNo = PublicFuction.CNullToInt(Text(dr, "CheckNo"));
            x.CreateUserID = Text(dr, "CreateUserID");
            x.CreateDate = Date(dr, "CreateDate");
            x.UpdateUserID = Text(dr, "UpdateUserID");
            x.UpdateDate = Date(dr, "UpdateDate");
            x.PrecinctID = Text(dr, "PrecinctID");
            x.CheckInTime = Date(dr, "CheckInTime");
            x.ReCheckCheckInTime = Date(dr, "ReCheckCheckInTime");
            x.SignatureFileID = PublicFuction.CNullToInt64(Text(dr, "SignatureFileID"));
            x.Import = PublicFuction.CNullToInt(Text(dr, "Import"));
            return x;
        }

        private static string Text(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? PublicFuction.CNullToStr(dr[column]) : string.Empty;
        }

        private static DateTime Date(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? PublicFuction.CNullToDate(dr[column]) : DateTime.MinValue;
        }

        private static object SqlDate(DateTime value)
        {
            // DateTime.MinValue marks an unset date and is written as NULL, since SQL Server's
            // datetime cannot hold year 1.
            return value == DateTime.MinValue ? (object)DBNull.Value : value;
        }

        private bool Update(CCheckResultBase x)
        {
            // This takes the row from x.ID and, unlike Add, makes no check-in time check; any code
            // not below zero counts as success.
            Base.ParameterList pl = Parameters(x);
            pl.addParameter("@ID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.ID));
            return DataSource.Execute(@"update CheckHouse_CheckResult set PrecinctID=@PrecinctID,CustomerName=@CustomerName,CustomerPhone=@CustomerPhone,Agent=@Agent,AgentPhone=@AgentPhone,
BeginDate=@BeginDate,EndDate=@EndDate,DoUserID=@DoUserID,Result=@Result,ResultContent=@ResultContent,Remark=@Remark,CheckNo=@CheckNo,CheckInTime=@CheckInTime,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate
where ID=@ID", pl).Code >= 0;
        }
    }
}
