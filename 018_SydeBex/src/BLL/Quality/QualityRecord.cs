/*
 * Runs the quality-inspection stored procedures and maps their results. Most methods pack fields
 * of the input object into a ParameterList and run one procedure through DataSource.RunProc. Read
 * methods map only the first result table, ds.Tables[0], onto entity lists with
 * ConvertHelper.FillModel and ignore any other tables. Write methods hand back the procedure's
 * ReturnCode. Batch writes serialize a whole entity list into a single XML parameter, so the list
 * reaches the database in one call. The class has no fields; the only shared state is the
 * process-wide HttpRuntime cache that GetStatisticsByUserID uses.
 */
using COSystemLib;
using COSystemLib.Base;

using static SydeBex.Common;
using SydeBex.Entity.Finance;
using SydeBex.Entity.LaborUnion;
using SydeBex.Entity.Quality;
using SydeBex.Entity.System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace SydeBex.BLL.Quality
{
    /// <summary>
    /// Holds no instance state, so one shared instance and a new instance per call behave the same;
    /// every method depends only on its arguments and, for statistics, the cache.
    /// </summary>
    public class QualityRecord
    {
        /// <summary>
        /// 根据ID获取详情
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetByID(IDEntity o)
        {
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // The ID is sent as a BigInt. The result is still a list, so a caller that wants one
            // record takes the first element and has to check that the list has one.
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetByID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 质检表单列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetByUserID(QualityRecordE_GetByUserID o)
        {
            // Years outside 1900–2099 are replaced so the value fits SQL Server datetime, which
            // cannot hold years before 1753. For example, an unset BeginDate is DateTime.MinValue,
            // year 1, so it becomes 1900-01-01; a BeginDate in 2150 also becomes 1900-01-01, not
            // 2099.
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            // An unset EndDate (year 1) becomes 2099-12-31, so leaving both dates empty gives the
            // widest possible range. BeginDate and EndDate are not compared with each other, so a
            // reversed range reaches the procedure as given.
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // The filter and paging values are passed through without change, and no rows are
            // filtered or cut in this method. What the caller receives is whatever the procedure
            // returns for these values.
            pList.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            pList.addParameter("@SubmitStatus", SqlDbType.SmallInt, 8, o.SubmitStatus);
            pList.addParameter("@IsExpired", SqlDbType.SmallInt, 8, o.IsExpired);
            // DepartmentID is declared NVarChar(100) here, VarChar(50) in Add and VarChar(16) in
            // GetQualityForeignDepartmentByDeptID, so the same department value travels with
            // different declared types and sizes.
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            // PageIndex and PageSize get no default and no bounds check, so zero or negative
            // values reach the procedure as they are.
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetByUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 新增质检记录表头
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Add(QualityRecordE o)
        {
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Only these three properties of o are sent; any other property set on the
            // QualityRecordE has no effect on the new header.
            pList.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            pList.addParameter("@DepartmentID", SqlDbType.VarChar, 50, o.DepartmentID);
            pList.addParameter("@QualityCheckStandardID", SqlDbType.BigInt, 8, o.QualityCheckStandardID);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_Add_PDA", pList, ds);
            // The DataSet is filled by RunProc but none of its tables are read, so nothing beyond
            // the ReturnCode reaches the caller.
            return rc;
        }

        /// <summary>
        /// 质检记录提交
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Submit(List<QualityRecordE_Submit> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The list is serialized into one XML document, so every item reaches the database in
            // a single procedure call. Renaming a property of QualityRecordE_Submit changes the
            // XML the procedure receives.
            string xml = COSystemLib.Base.XmlHelper<QualityRecordE_Submit>.EntityToXmlNew(lst);
            //1，声明储存过程的参数
            ParameterList sqlpList = new ParameterList();
            // A size of -1 is the ADO.NET marker for an unbounded (max) value, so a long list is
            // not cut to a fixed length.
            sqlpList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            //2，调用数据
            rc = DataSource.RunProc("Quality_QualityRecord_Submit_PDA", sqlpList);
            // The Code of 1 set above is replaced by RunProc's result, so the caller sees only
            // what the procedure reported.
            return rc;
        }
        /// <summary>
        /// 获取质检标准
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityCheckStandardE> GetStandard(QualityCheckStandardE_GetByUserID o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList pList = new ParameterList();
            // The standards returned depend only on the user ID; no date, department or paging
            // filter is sent.
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Quality_QualityCheckStandard_GetByUserID_PDA", pList, ds);
            List<QualityCheckStandardE> lst = ConvertHelper<QualityCheckStandardE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 质检记录复核列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviseByUserID(QualityRecordE_GetByUserID o)
        {
            // Same year clamping as GetByUserID: a year outside 1900–2099 becomes 1900-01-01 for
            // the start and 2099-12-31 for the end.
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // The three revise lists share this body and differ only in which user ID they send.
            // This one sends ReviseUserID, the next two send CreateUserID and ManageUserID, and
            // each calls its own procedure. All three filter on IsRevised rather than on submit or
            // expiry status.
            pList.addParameter("@ReviseUserID", SqlDbType.BigInt, 8, o.ReviseUserID);
            pList.addParameter("@IsRevised", SqlDbType.SmallInt, 8, o.IsRevised);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviseByUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 我发起的质检复核列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviseByCreateUserID(QualityRecordE_GetByUserID o)
        {
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Only the user ID parameter and procedure name differ from GetReviseByUserID.
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, o.CreateUserID);
            pList.addParameter("@IsRevised", SqlDbType.SmallInt, 8, o.IsRevised);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviseByCreateUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 经理管理的质检复核列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviseByManageUserID(QualityRecordE_GetByUserID o)
        {
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Same body again, keyed on ManageUserID.
            pList.addParameter("@ManageUserID", SqlDbType.BigInt, 8, o.ManageUserID);
            pList.addParameter("@IsRevised", SqlDbType.SmallInt, 8, o.IsRevised);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviseByManageUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 质检复检列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviewByUserID(QualityRecordE_GetByUserID o)
        {
            // Same clamping as the other list methods, so unset dates widen to 1900-01-01 through
            // 2099-12-31.
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // The review lists mirror the revise lists but filter on IsReexamine. This one keys on
            // CheckUserID, the same ID that GetByUserID uses.
            pList.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            pList.addParameter("@IsReexamine", SqlDbType.SmallInt, 8, o.IsReexamine);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviewByUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 我发起的质检复检列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviewByCreateUserID(QualityRecordE_GetByUserID o)
        {
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Same as GetReviewByUserID except the user filter is CreateUserID and the procedure
            // differs.
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, o.CreateUserID);
            pList.addParameter("@IsReexamine", SqlDbType.SmallInt, 8, o.IsReexamine);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviewByCreateUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 质检复检列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordE> GetReviewByManageUserID(QualityRecordE_GetByUserID o)
        {
            if (o.BeginDate.Year > 2099 || o.BeginDate.Year < 1900)
                o.BeginDate = new System.DateTime(1900, 1, 1);
            if (o.EndDate.Year > 2099 || o.EndDate.Year < 1900)
                o.EndDate = new System.DateTime(2099, 12, 31);
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Same again, keyed on ManageUserID.
            pList.addParameter("@ManageUserID", SqlDbType.BigInt, 8, o.ManageUserID);
            pList.addParameter("@IsReexamine", SqlDbType.SmallInt, 8, o.IsReexamine);
            pList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, o.DepartmentID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviewByManageUserID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecordE> lst = ConvertHelper<QualityRecordE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 质检统计
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityRecordStatisticsE> GetStatisticsByUserID(QualityRecordStatisticsE_UserID o)
        {
            // Starts empty and is replaced on both branches, either by a fresh table or by the
            // cached one.
            DataTable dt = new DataTable();
            // A Refresh of 1 forces a database read and skips the cache entirely, and the fresh
            // table is not stored. A later call without Refresh can still return an older cached
            // table until that entry expires.
            if (o.Refresh == 1)
            {
                ReturnCode rc = new ReturnCode();
                rc.Code = 1;
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
                DataSet ds = new DataSet();
                rc = DataSource.RunProc("Quality_QualityRecord_GetStatisticsByUserID_PDA", pList, ds);
                dt = ds.Tables[0];
            }
            else
            {
                // The key is built per user, so each user's statistics are cached separately; for
                // example, UserID 42 uses the key Quality_GetStatisticsByUserID_42.
                string key = "Quality_GetStatisticsByUserID_" + o.UserID;
                // On a miss the procedure runs once and its first table is stored; on a hit no
                // database call is made.
                if (HttpRuntime.Cache[key] == null)
                {
                    ReturnCode rc = new ReturnCode();
                    rc.Code = 1;
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
                    DataSet ds = new DataSet();
                    rc = DataSource.RunProc("Quality_QualityRecord_GetStatisticsByUserID_PDA", pList, ds);
                    // With NoAbsoluteExpiration and a 10-second TimeSpan this is a sliding
                    // expiration: each read resets the timer. A user polling every 5 seconds keeps
                    // getting the same table until 10 seconds pass with no read of that key.
                    HttpRuntime.Cache.Insert(key, ds.Tables[0], null, System.Web.Caching.Cache.NoAbsoluteExpiration, System.TimeSpan.FromSeconds(10));
                }
                // The table is read back from the cache on both hit and miss. Concurrent requests
                // for the same key receive the same DataTable instance.
                dt = HttpRuntime.Cache[key] as DataTable;
            }
            // The same mapping is used whichever branch produced the table, so cached and fresh
            // results have the same shape.
            List<QualityRecordStatisticsE> lst = ConvertHelper<QualityRecordStatisticsE>.FillModel(dt);
            return lst;
        }

        /// <summary>
        /// 发送复核指定复核人
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode UpdateRecheckUserID(QualityRecord_UpdateRecheckUserE o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList pList = new ParameterList();
            // Sets one reviewer on one record. RunProc is called without a DataSet here, so only
            // the ReturnCode comes back.
            pList.addParameter("@RecheckUserID", SqlDbType.BigInt, 8, o.RecheckUserID);
            pList.addParameter("@RecordID", SqlDbType.BigInt, 8, o.RecordID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Quality_QualityRecord_UpdateRecheckUserID_PDA", pList);
            return rc;
        }

        /// <summary>
        /// 发送复检指定复核人
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode UpdateReviseUserID(QualityRecord_UpdateReviseUserE o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList pList = new ParameterList();
            // Same shape as UpdateRecheckUserID, but it sends ReviseUserID to a different
            // procedure.
            pList.addParameter("@ReviseUserID", SqlDbType.BigInt, 8, o.ReviseUserID);
            pList.addParameter("@RecordID", SqlDbType.BigInt, 8, o.RecordID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Quality_QualityRecord_UpdateReviseUserID_PDA", pList);
            return rc;
        }

        /// <summary>
        /// 查询项复核人
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Response> GetReviseUsersByRecordID(SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request o)
        {
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Item-level and content-level reviewer lookups use the same request and response
            // types and differ only in the procedure they call.
            pList.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetReviseUsersByRecordID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecord_GetReviseUsersE_Response> lst = ConvertHelper<QualityRecord_GetReviseUsersE_Response>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 设置查询项复核人
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID">登录人ID</param>
        /// <returns></returns>
        public ReturnCode UpdateReviseUsersByRecordID(List<QualityRecord_UpdateReviseUsers_Request> lst, long userID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The reviewer list becomes one XML parameter. The logged-in user's ID goes alongside
            // it rather than inside each item, so one call carries a single user ID for the whole
            // list.
            string xml = COSystemLib.Base.XmlHelper<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request>.EntityToXmlNew(lst);
            //1，声明储存过程的参数
            ParameterList sqlpList = new ParameterList();
            sqlpList.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            // Sent as BigInt, matching the long parameter, so the full 64-bit value is passed.
            sqlpList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            //2，调用数据
            rc = DataSource.RunProc("Quality_QualityRecord_UpdateReviseUsersByRecordID_PDA", sqlpList);
            return rc;
        }

        /// <summary>
        /// 查询项内容复核人
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Response> GetContentReviseUsersByRecordID(SydeBex.Entity.Quality.QualityRecord_GetReviseUsersE_Request o)
        {
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // Same request and response types as GetReviseUsersByRecordID; only the procedure
            // differs.
            pList.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, o.QualityRecordID);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetContentReviseUsersByRecordID_PDA", pList, ds);
            //4.返回泛型
            List<QualityRecord_GetReviseUsersE_Response> lst = ConvertHelper<QualityRecord_GetReviseUsersE_Response>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 设置查询项内容复核人
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="userID">登录人ID</param>
        /// <returns></returns>
        public ReturnCode UpdateContentReviseUsersByRecordID(List<QualityRecord_UpdateReviseUsers_Request> lst, long userID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // Uses the same request type, XML serialization and user ID parameter as
            // UpdateReviseUsersByRecordID; only the procedure differs.
            string xml = COSystemLib.Base.XmlHelper<SydeBex.Entity.Quality.QualityRecord_UpdateReviseUsers_Request>.EntityToXmlNew(lst);
            //1，声明储存过程的参数
            ParameterList sqlpList = new ParameterList();
            sqlpList.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            sqlpList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            //2，调用数据
            rc = DataSource.RunProc("Quality_QualityRecord_UpdateContentReviseUsersByRecordID_PDA", sqlpList);
            return rc;
        }

        /// <summary>
        /// 根据部门获取部门人员列表
        /// </summary>
        /// <param name="e"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<UserE> GetQualityForeignDepartmentByDeptID(UserE_GetByDeptID e, long userID)
        {
            //1，声明储存过程的参数
            ParameterList pList = new ParameterList();
            // DepartmentID is declared VarChar(16) here, a narrower size than the list methods
            // use.
            pList.addParameter("@DepartmentID", SqlDbType.VarChar, 16, e.DepartmentID);
            pList.addParameter("@ShowKind", SqlDbType.TinyInt, 8, e.ShowKind);
            // Paging values are forwarded as given, with no default or bounds check.
            pList.addParameter("@PageSize", SqlDbType.Int, 8, e.PageSize);
            pList.addParameter("@PageIndex", SqlDbType.Int, 8, e.PageIndex);
            //根据登录人获取默认质检部门
            pList.addParameter("@UserID", SqlDbType.Int, 8, userID);
            //2，声明数据上下文
            DataSet ds = new DataSet();
            //3，调用数据
            ReturnCode rc = DataSource.RunProc("Quality_QualityForeignDepartment_GetByDeptID_PDA", pList, ds);
            //4.返回泛型
            List<UserE> lst = ConvertHelper<UserE>.FillModel(ds.Tables[0]);
            // The first result table is mapped onto UserE; the ReturnCode from RunProc is not
            // checked before mapping.
            return lst;
        }
    }
}
