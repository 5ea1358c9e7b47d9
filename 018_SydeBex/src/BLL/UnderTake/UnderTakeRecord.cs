/*
 * Reads and writes inspection records, their check standards and per-user statistics by calling
 * stored procedures. Each read maps the first result table into an entity list. GetByUserID and
 * GetRecordScheduleList take the same filter object and paging values, but only GetByUserID sends
 * a date range, which it first forces into years 1900 to 2099. Submit sends a whole list of
 * records as one XML parameter, while Add passes three scalar fields, and no state is kept between
 * calls.
 */
using SydeBex.Entity;
using SydeBex.Entity.UnderTake;
using SydeBex.EntityCondition;
using SydeBex.EntityResponse;
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace SydeBex.BLL.UnderTake
{
    public class UnderTakeRecord
    {
        /// <summary>
        /// 获取承接查验记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordE> GetByID(IDEntity o)
        {
            ParameterList parameters = new ParameterList();
            // The result is a list even for a single ID, and only the first table is mapped.
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Record_GetByID_PDA", parameters, ds);
            List<UnderTakeRecordE> List = ConvertHelper<UnderTakeRecordE>.FillModel(ds.Tables[0]);

            return List;
        }
        /// <summary>
        /// 查看承接查验记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordE> GetByUserID(UnderTakeRecordE_GetByUserID o)
        {
            // Out-of-range dates widen the filter rather than fail: an unset BeginDate (year 1)
            // becomes 1900-01-01 and an unset EndDate becomes 2099-12-31, so leaving both unset
            // covers the whole range. The changes are written into o, so the caller sees them
            // afterwards.
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
            {
                o.BeginDate = new DateTime(1900, 1, 1);
            }
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
            {
                o.EndDate = new DateTime(2099, 12, 31);
            }
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            parameters.addParameter("@ScheduleID", SqlDbType.BigInt, 8, o.ScheduleID);
            parameters.addParameter("@SubmitStatus", SqlDbType.Int, 4, o.SubmitStatus);
            parameters.addParameter("@IsExpired", SqlDbType.Int, 4, o.IsExpired);
            // DepartmentID goes as nvarchar of up to 100 characters here, while Add sends it as
            // varchar of up to 50.
            parameters.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            parameters.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            parameters.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Record_GetByUserID_PDA", parameters, ds);
            List<UnderTakeRecordE> List = ConvertHelper<UnderTakeRecordE>.FillModel(ds.Tables[0]);

            return List;
        }
        /// <summary>
        /// 新增承接查验记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Add(UnderTakeRecordE o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            parameters.addParameter("@DepartmentID", SqlDbType.VarChar, 50, o.DepartmentID);
            parameters.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, o.CheckStandardID);
            DataSet ds = new DataSet();
            // Returns the procedure's ReturnCode directly to the caller.
            return DataSource.RunProc("UnderTake_Record_Add_PDA", parameters, ds);
        }
        /// <summary>
        /// 提交承接查验记录
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Submit(List<UnderTakeRecordE_Submit> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            // EntityToXmlNew serializes the whole list, so all records reach the procedure in a
            // single call.
            string Xml = XmlHelper<UnderTakeRecordE_Submit>.EntityToXmlNew(lst);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            // The procedure's ReturnCode replaces the default built above.
            rc = DataSource.RunProc("UnderTake_Record_Submit_PDA", parameters);
            return rc;
        }
        /// <summary>
        /// 指定用户可承接查验分类列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeCheckStandardE> GetStandard(UnderTakeCheckStandardE_GetByUserID o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("UnderTake_CheckStandard_GetByUserID_PDA", parameters, ds);
            // Maps the standards available to the user from the first table; if the procedure
            // returns no table, Tables[0] throws.
            return ConvertHelper<UnderTakeCheckStandardE>.FillModel(ds.Tables[0]);

        }

        /// <summary>
        /// 统计用户当天承接查验计数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordStatisticsE> GetStatisticsByUserID(UnderTakeRecordStatisticsE_UserID o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("UnderTake_Record_GetStatisticsByUserID_PDA", parameters, ds);
            // The user's counts come back as rows of the first table and are mapped into
            // statistics entities.
            return ConvertHelper<UnderTakeRecordStatisticsE>.FillModel(ds.Tables[0]);

        }
        /// <summary>
        /// 指定用户的承接查验记录列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordScheduleE> GetRecordScheduleList(UnderTakeRecordE_GetByUserID o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList parameters = new ParameterList();
            // Takes the same filters and paging as GetByUserID but no date range, and calls the
            // schedule procedure, whose rows map into schedule entities.
            parameters.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            parameters.addParameter("@ScheduleID", SqlDbType.BigInt, 8, o.ScheduleID);
            parameters.addParameter("@SubmitStatus", SqlDbType.Int, 4, o.SubmitStatus);
            parameters.addParameter("@IsExpired", SqlDbType.Int, 4, o.IsExpired);
            parameters.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("UnderTake_Schedule_GetByUserID_PDA", parameters, ds);
            return ConvertHelper<UnderTakeRecordScheduleE>.FillModel(ds.Tables[0]);

        }

    }
}
