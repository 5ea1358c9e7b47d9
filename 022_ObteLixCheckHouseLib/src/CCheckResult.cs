using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using Base = COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 验房单(CheckHouse_CheckResult)：列表、明细、新增、复查登记时间、签名
    /// </summary>
    public class CCheckResult : CBase
    {
        public CCheckResult()
        {

        }

        /// <summary>
        /// 验房单列表，where 为完整的条件(含 where，可带 order by)，列名以 CheckHouse_CheckResult 限定
        /// </summary>
        public List<CCheckResultBase> List(string where)
        {
            string strSql = "select CheckHouse_CheckResult.*,b.HouseName from CheckHouse_CheckResult left join CRM_HouseInfo b on CheckHouse_CheckResult.HouseID = b.ID " + where;
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            List<CCheckResultBase> entityList = new List<CCheckResultBase>();
            if (ds.Tables.Count == 0)
            {
                return entityList;
            }
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                entityList.Add(ToEntity(dr));
            }
            return entityList;
        }

        /// <summary>
        /// 验房单列表，每张带其明细(resultDetails)
        /// </summary>
        public List<CCheckResultBase> ListDetail(string where)
        {
            List<CCheckResultBase> entityList = List(where);
            CCheckResultDetail detail = new CCheckResultDetail();
            foreach (CCheckResultBase x in entityList)
            {
                x.resultDetails = detail.List(Base.PublicFuction.CNullToInt64(x.ID));
            }
            return entityList;
        }

        /// <summary>
        /// 新增验房单。同一房间同一计划已有验房单时：其登记时间(CheckInTime)晚于本次的，flag 为 9(他人已更新)，
        /// ID 为已有单；否则更新已有单，flag 为 1；没有时新增，flag 为 0。
        /// </summary>
        public bool Add(CCheckResultBase x, out int ID, out int flag)
        {
            ID = 0;
            flag = 0;
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.HouseID));
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.CheckPlanDetailID));
            DataTable dt = new DataTable();
            Base.ReturnCode rc = DataSource.Query("select ID,CheckInTime from CheckHouse_CheckResult where HouseID=@HouseID and CheckPlanDetailID=@CheckPlanDetailID order by ID desc", pl, dt);
            if (rc.Code < 0)
            {
                return false;
            }
            if (dt.Rows.Count > 0)
            {
                ID = Base.PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                if (Base.PublicFuction.CNullToDate(dt.Rows[0]["CheckInTime"]) > x.CheckInTime)
                {
                    flag = 9;
                    return false;
                }
                flag = 1;
                x.ID = ID.ToString();
                return Update(x);
            }

            pl = Parameters(x);
            dt = new DataTable();
            rc = DataSource.Query(@"insert into CheckHouse_CheckResult(CheckPlanDetailID,HouseID,PrecinctID,CustomerName,CustomerPhone,Agent,AgentPhone,BeginDate,EndDate,DoUserID,Result,ResultContent,Remark,CheckNo,CheckInTime,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
values(@CheckPlanDetailID,@HouseID,@PrecinctID,@CustomerName,@CustomerPhone,@Agent,@AgentPhone,@BeginDate,@EndDate,@DoUserID,@Result,@ResultContent,@Remark,@CheckNo,@CheckInTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)
select SCOPE_IDENTITY() as ID", pl, dt);
            if (rc.Code < 0 || dt.Rows.Count == 0)
            {
                return false;
            }
            ID = Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
            return ID > 0;
        }

        /// <summary>
        /// 复查登记时间：同一房间同一计划的验房单
        /// </summary>
        public bool UpdateReCheckCheckInTime(long houseID, long checkPlanDetailID, DateTime checkInTime)
        {
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 8, checkPlanDetailID);
            pl.addParameter("@ReCheckCheckInTime", SqlDbType.DateTime, 8, checkInTime);
            return DataSource.Execute("update CheckHouse_CheckResult set ReCheckCheckInTime=@ReCheckCheckInTime where HouseID=@HouseID and CheckPlanDetailID=@CheckPlanDetailID", pl).Code >= 0;
        }

        /// <summary>
        /// 验房单的签名文件
        /// </summary>
        public bool UpdateSignature(long checkResultID, long fileID)
        {
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, checkResultID);
            pl.addParameter("@SignatureFileID", SqlDbType.BigInt, 8, fileID);
            return DataSource.Execute("update CheckHouse_CheckResult set SignatureFileID=@SignatureFileID where ID=@ID", pl).Code >= 0;
        }

        private bool Update(CCheckResultBase x)
        {
            Base.ParameterList pl = Parameters(x);
            pl.addParameter("@ID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.ID));
            return DataSource.Execute(@"update CheckHouse_CheckResult set PrecinctID=@PrecinctID,CustomerName=@CustomerName,CustomerPhone=@CustomerPhone,Agent=@Agent,AgentPhone=@AgentPhone,
BeginDate=@BeginDate,EndDate=@EndDate,DoUserID=@DoUserID,Result=@Result,ResultContent=@ResultContent,Remark=@Remark,CheckNo=@CheckNo,CheckInTime=@CheckInTime,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate
where ID=@ID", pl).Code >= 0;
        }

        private static Base.ParameterList Parameters(CCheckResultBase x)
        {
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.CheckPlanDetailID));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.HouseID));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.PrecinctID));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 100, Base.PublicFuction.CNullToStr(x.CustomerName));
            pl.addParameter("@CustomerPhone", SqlDbType.VarChar, 100, Base.PublicFuction.CNullToStr(x.CustomerPhone));
            pl.addParameter("@Agent", SqlDbType.NVarChar, 100, Base.PublicFuction.CNullToStr(x.Agent));
            pl.addParameter("@AgentPhone", SqlDbType.VarChar, 100, Base.PublicFuction.CNullToStr(x.AgentPhone));
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, SqlDate(x.BeginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, SqlDate(x.EndDate));
            pl.addParameter("@DoUserID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.DoUserID));
            pl.addParameter("@Result", SqlDbType.VarChar, 50, Base.PublicFuction.CNullToStr(x.Result));
            pl.addParameter("@ResultContent", SqlDbType.NVarChar, 4000, Base.PublicFuction.CNullToStr(x.ResultContent));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 4000, Base.PublicFuction.CNullToStr(x.Remark));
            pl.addParameter("@CheckNo", SqlDbType.Int, 4, x.CheckNo);
            pl.addParameter("@CheckInTime", SqlDbType.DateTime, 8, SqlDate(x.CheckInTime));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.CreateUserID));
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, SqlDate(x.CreateDate));
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, Base.PublicFuction.CNullToInt64(x.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, SqlDate(x.UpdateDate));
            return pl;
        }

        private static object SqlDate(DateTime value)
        {
            return value == DateTime.MinValue ? (object)DBNull.Value : value;
        }

        private static CCheckResultBase ToEntity(DataRow dr)
        {
            CCheckResultBase x = new CCheckResultBase();
            DataColumnCollection columns = dr.Table.Columns;
            x.ID = Base.PublicFuction.CNullToStr(dr["ID"]);
            x.HouseID = Text(dr, "HouseID");
            x.HouseName = Text(dr, "HouseName");
            x.CheckPlanDetailID = Text(dr, "CheckPlanDetailID");
            x.PrecinctID = Text(dr, "PrecinctID");
            x.CustomerName = Text(dr, "CustomerName");
            x.CustomerPhone = Text(dr, "CustomerPhone");
            x.Agent = Text(dr, "Agent");
            x.AgentPhone = Text(dr, "AgentPhone");
            x.DoUserID = Text(dr, "DoUserID");
            x.Result = Text(dr, "Result");
            x.ResultContent = Text(dr, "ResultContent");
            x.Remark = Text(dr, "Remark");
            x.CreateUserID = Text(dr, "CreateUserID");
            x.UpdateUserID = Text(dr, "UpdateUserID");
            x.BeginDate = columns.Contains("BeginDate") ? Base.PublicFuction.CNullToDate(dr["BeginDate"]) : DateTime.MinValue;
            x.EndDate = columns.Contains("EndDate") ? Base.PublicFuction.CNullToDate(dr["EndDate"]) : DateTime.MinValue;
            x.CreateDate = columns.Contains("CreateDate") ? Base.PublicFuction.CNullToDate(dr["CreateDate"]) : DateTime.MinValue;
            x.UpdateDate = columns.Contains("UpdateDate") ? Base.PublicFuction.CNullToDate(dr["UpdateDate"]) : DateTime.MinValue;
            x.CheckInTime = columns.Contains("CheckInTime") ? Base.PublicFuction.CNullToDate(dr["CheckInTime"]) : DateTime.MinValue;
            x.ReCheckCheckInTime = columns.Contains("ReCheckCheckInTime") ? Base.PublicFuction.CNullToDate(dr["ReCheckCheckInTime"]) : DateTime.MinValue;
            x.CheckNo = columns.Contains("CheckNo") ? Base.PublicFuction.CNullToInt(dr["CheckNo"]) : 0;
            x.SignatureFileID = columns.Contains("SignatureFileID") ? Base.PublicFuction.CNullToInt64(dr["SignatureFileID"]) : 0;
            x.Import = columns.Contains("Import") ? Base.PublicFuction.CNullToInt(dr["Import"]) : 0;
            return x;
        }

        private static string Text(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? Base.PublicFuction.CNullToStr(dr[column]) : string.Empty;
        }
    }
}
