/*
 * Wraps three stored procedures for go-out records: a paged query by user and tab, deletion of a
 * user's last record, and saving one record. Parameters are passed in order through a
 * ParameterList. After the save, the value of the first parameter is read back as the error text.
 */
using COSystemLib.Base;
using SydeBex.Entity.OA;
using System;
using System.Collections.Generic;

namespace SydeBex.BLL.OA
{
    public class GoOut
    {
        public List<GoOutE> GetByQuery(GoOutE_Query o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", System.Data.SqlDbType.Int, sizeof(Int32), o.PageIndex);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, sizeof(Int32), o.PageSize);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, sizeof(Int64), o.UserID);
            pl.addParameter("@TabIndex", System.Data.SqlDbType.Int, sizeof(Int32), o.TabIndex);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rtc = COSystemLib.DataSource.RunProc("Project_Goout_GetByQuery_PDA", pl, ds);
            // Only the first result table is mapped to GoOutE objects.
            var l= ConvertHelper<GoOutE>.FillModel(ds.Tables[0]);
            return l;
        }

        public ReturnCode Delete(GoOutE o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, sizeof(Int64), o.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            // Only UserID is sent, so which record counts as last is decided by the procedure.
            return COSystemLib.DataSource.RunProc("Project_Goout_DeleteLastByUserID_PDA", pl);
        }

        public ReturnCode Save(GoOutE o)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg must stay the first parameter, because getParameter(0) reads it back after
            // the call; it is added without a value.
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, sizeof(Int64), o.UserID);
            pl.addParameter("@Title", System.Data.SqlDbType.NVarChar, 800, o.Title);
            pl.addParameter("@OutType", System.Data.SqlDbType.Int, sizeof(Int64), o.OutType);
            pl.addParameter("@BeginTime", System.Data.SqlDbType.DateTime, sizeof(Int64), o.BeginTime);
            pl.addParameter("@EndTime", System.Data.SqlDbType.DateTime, sizeof(Int64), o.EndTime);
            // The actual begin and end times are filled from the planned BeginTime and EndTime.
            pl.addParameter("@ActualBeginTime", System.Data.SqlDbType.DateTime, sizeof(Int64), o.BeginTime);
            pl.addParameter("@ActualEndTime", System.Data.SqlDbType.DateTime, sizeof(Int64), o.EndTime);
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, sizeof(Int64), o.ID);
            ReturnCode rtc = COSystemLib.DataSource.RunProc("Project_Goout_Save", pl);
            // Codes at or below -9010 carry the procedure's @ErrMsg text into Summary; higher
            // codes are returned unchanged.
            if(rtc.Code <= -9010)
            {
                rtc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rtc;
        }
    }
}
