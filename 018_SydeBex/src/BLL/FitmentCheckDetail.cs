/*
 * Wraps stored procedures for fitment inspection details, inspection plans and fitment
 * registration saves, and returns each procedure's ReturnCode to the caller. Every procedure call
 * takes a ParameterList whose output values are read back by position, so the order in which
 * parameters are added matters. The registration save can run on the default data source or on a
 * partition database. That database is picked from the record's DbID or from a route looked up by
 * MainDataCode, and its connection string is read from Wygl_System_SubConnConfig and decrypted.
 * The FitmentInfoSaves method leaves the resulting fitment id in the public field ffitmentID,
 * which FitmentInfoSave then reads. A save is followed by a best-effort clear of the house cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.Charge;

using SydeBex.Entity;
using SydeBex.EntityCondition;
using COSystemLib;
using COSystemLib.Ado;
using WyglClass.House;
using COSystemLib.Base;
using System.Data.SqlClient;

namespace SydeBex.BLL
{
    public class FitmentCheckDetail
    {
        /// <summary>
        /// Sends every field of the detail record to the save procedure and returns its ReturnCode,
        /// with the error text copied in for low codes.
        /// </summary>
        public ReturnCode Save(FitmentCheckDetailE o)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first and given no value, so it sits at index 0, which is where
            // getParameter(0) reads it back after the call.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pl.addParameter("@MasterID", SqlDbType.BigInt, 8, o.MasterID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            pl.addParameter("@ItemID", SqlDbType.BigInt, 8, o.CheckItemID);
            pl.addParameter("@ItemResult", SqlDbType.SmallInt, 4, o.ItemResult);
            pl.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, o.ItemRemark);
            pl.addParameter("@ReworkMode", SqlDbType.SmallInt, 4, o.ReworkMode);
            pl.addParameter("@ReworkRequest", SqlDbType.VarChar, 250, o.ReworkRequest);
            pl.addParameter("@ReworkLimit", SqlDbType.DateTime, 8, o.ReworkLimit);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            pl.addParameter("@OpDate", SqlDbType.DateTime, 8, o.OpDate);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentCheckDetail_Save", pl);
            // Only codes at or below -9010 take their Summary from @ErrMsg. For example, -9010
            // copies the text, while -9009 keeps whatever Summary the call returned.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Runs the inspection plan query into a single table, hands back the procedure's
        /// ReturnCode through rc, and maps the rows to InspectPlanE.
        /// </summary>
        public List<InspectPlanE> GetInspectPlan(InspectPlanCE ce,out ReturnCode rc)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, ce.HouseID);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, ce.PlanDate);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 800, ce.Condition);
            DataTable dt = new DataTable();
            rc = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_GetInspectPlanE", pl, dt);
  
            // The rows are mapped whatever rc says, so the caller has to check rc to tell an empty
            // plan from a failed call.
            return ConvertHelper<InspectPlanE>.FillModel(dt);
        }


        //更新装修登记数据
        public string ffitmentID = "";
        /// <summary>
        /// Turns the result of FitmentInfoSaves into a response object that starts at "0000" and is
        /// switched to "-999" on failure. It depends on FitmentInfoSaves setting ffitmentID first,
        /// so the read at the end sees this call's id.
        /// </summary>
        public FitmentResponseData FitmentInfoSave(EntityFitmentInfo o, int IsUsingDBAccess)
        {
            ParameterList pl = new ParameterList();
            FitmentResponseData rsd = new FitmentResponseData();
            rsd.NWRespCode = "0000";
            rsd.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rc = FitmentInfoSaves(o, IsUsingDBAccess);
                if (rc.Code < 0)
                {
                    // -333 is the code FitmentInfoSaves sets itself when no partition connection
                    // string can be found. It never comes from the procedure, so it gets a fixed
                    // message in place of Summary.
                    if (rc.Code == -333)
                    {
                        rsd.NWErrMsg = "处理失败！参数[分区数据库编号]未找到对应的分区数据库链接！";
                    }
                    else
                    {
                        rsd.NWErrMsg = rc.Summary;
                    }
                    rsd.NWRespCode = "-999";
                }
                // FitmentID is filled in on failure as well. If ffitmentID is not numeric, Convert
                // throws, and the catch below reports the exception message with "-999".
                rsd.FitmentID = Convert.ToInt64(ffitmentID);
            }
            catch (Exception ex)
            {
                // Any exception from the save or from the id conversion ends up here. The method
                // itself never throws.
                rsd.NWRespCode = "-999";
                rsd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rsd;
        }


        public ReturnCode FitmentInfoSaves(EntityFitmentInfo efi, int IsUsingDBAccess)
        {

            ParameterList pl = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // Parameters are read back later by index: 0 is @ErrMsg, 3 is @MainDataCode and 4 is
            // @FitmentID. Inserting or reordering entries here shifts those indexes.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@FitmentName", SqlDbType.VarChar, 50, efi.FitmentName);
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, efi.CustomerID);
            pl.addParameter("@MainDataCode", SqlDbType.VarChar, 50, efi.MainDataCode);
            pl.addParameter("@FitmentID", SqlDbType.VarChar, 50, efi.FitmentID);
            pl.addParameter("@ApplyDate", SqlDbType.VarChar, 50, efi.ApplyDate);
            pl.addParameter("@AuditDate", SqlDbType.VarChar, 50, efi.AuditDate);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 50, efi.BeginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 50, efi.EndDate);
            pl.addParameter("@ProcessState", SqlDbType.Int, 10, efi.ProcessState);
            pl.addParameter("@RoomStatus", SqlDbType.Int, 10, efi.RoomStatus);
            pl.addParameter("@CheckDate", SqlDbType.VarChar, 50, efi.CheckDate);
            pl.addParameter("@Remark", SqlDbType.VarChar, 100, efi.Remark);
            pl.addParameter("@CancelRemark", SqlDbType.VarChar, 100, efi.CancelRemark);
            pl.addParameter("@SuggestR", SqlDbType.VarChar, 100, efi.SuggestR);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, efi.UserID);

            DataTable dt = new DataTable();
            SqlConnection sqlConn = null;
            string SqlConn = string.Empty;
            // When IsUsingDBAccess is 0, no routing is done, and SqlConn stays empty for the cache
            // step below.
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Wygl_Tenement_Fitment_Save", pl, dt);
            }
            else
            {               
                // The partition id starts from the record's DbID. A non-empty MainDataCode can
                // replace it with a route looked up from that code.
                int _DBID = PublicFuction.CNullToInt(efi.DbID);
                //读取路由DBID
                if (efi.MainDataCode != "")
                {
                    long routeDBID = new ChargeDao().SubDBIDRouteByMainDataCode(efi.MainDataCode);
                    // Only a route greater than 1 overrides DbID. A route of 0 or 1 leaves the
                    // record's own DbID in place.
                    if (routeDBID > 1)
                    {
                        _DBID = PublicFuction.CNullToInt(routeDBID);
                    }
                }
                // A DBID of 0 or less has no partition to go to, so the result is -333 and the
                // procedure does not run.
                if (_DBID > 0)
                {
                    SqlConn = SubConnStringRouteByDBID(_DBID.ToString());
                    if (SqlConn == "")
                    {
                        rc.Code = -333; //未找到对应的分区数据库链接
                    }
                    else
                    {
                        // The stored connection string is encrypted and is decrypted just before
                        // the connection object is built.
                        sqlConn = new SqlConnection(PublicFuction.Decrypt(SqlConn));
                        rc = DataSource.RunProc(sqlConn, "Wygl_Tenement_Fitment_Save", pl, dt);
                    }
                }
                else
                {
                    rc.Code = -333; //未找到对应的分区数据库链接
                }
            }

            // The code from the save is kept here so the catch in the cache step can put it back.
            int valueCode = rc.Code;

            // A positive return code is taken to be the new fitment id. For example, 1234 makes
            // ffitmentID "1234", and otherwise the @FitmentID parameter value is used.
            if (rc.Code > 0)
            {
                ffitmentID = valueCode.ToString();
            }
            else
            {
                ffitmentID = pl.getParameter(4).Value.ToString();
            }
            // Summary is overwritten with @ErrMsg on every path, success included.
            rc.Summary = pl.getParameter(0).Value.ToString();
            #region 清空缓存
            // The cache is cleared only when a MainDataCode was sent, because it is the key used
            // to find the house.
            if (pl.getParameter(3).Value.ToString() != "")
            {
                try
                {
                    DataTable dtHouse = new DataTable();
                    string Sql = "select ResKind,ParentID from CRM_HouseInfo  with(nolock)  where MainDataCode=@MainDataCode";
                    ParameterList plHouse = new ParameterList();
                    plHouse.addParameter("@MainDataCode", SqlDbType.VarChar, 50, pl.getParameter(3).Value.ToString());
                    // The house lookup goes to the same database the save used: the default source
                    // when no connection string was resolved, and the routed partition otherwise.
                    if (SqlConn == "")
                    {
                        DataSource.Query(Sql, plHouse, dtHouse);
                    }
                    else
                    {
                        sqlConn = new SqlConnection(PublicFuction.Decrypt(SqlConn));
                        DataSource.Query(sqlConn, Sql, plHouse, dtHouse);
                    }
                    if (dtHouse != null && dtHouse.Rows.Count > 0)
                    {
                        string ResKind = dtHouse.Rows[0][0].ToString();
                        string ParentID = dtHouse.Rows[0][1].ToString();
                        // The cache is cleared only when the row has both ResKind and ParentID.
                        // Both are converted to numbers before the call.
                        if (!string.IsNullOrEmpty(ResKind) && !string.IsNullOrEmpty(ParentID))
                        {
                            HouseInfo house = new HouseInfo();
                            house.ClearHouseCache(PublicFuction.CNullToInt(ResKind), PublicFuction.CNullToInt64(ParentID));
                        }
                    }
                }
                catch
                {
                    // A failure while clearing the cache is not reported. The save's own code is
                    // restored, so the caller only sees the result of the save.
                    rc.Code = valueCode;
                }
            }
            #endregion

            return rc;
        }

        /// <summary>
        /// Returns the still-encrypted ConnString of the first SubConnConfig row with the given
        /// DBID, or "" when there is no row. Callers use "" to mean the route was not found.
        /// </summary>
        private string SubConnStringRouteByDBID(string DBID)
        {
            string value = "";
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig with(nolock) WHERE DBID=@DBID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                value = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return value;
        }
    }
}
