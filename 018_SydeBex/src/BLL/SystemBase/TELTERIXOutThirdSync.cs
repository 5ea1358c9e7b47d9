/*
 * Serves paged feeds of department and user changes to an outside system. GetDepInfo and
 * GetUserInfo read System_Sync_MessageQueue rows, where DataType 6 points at departments and
 * DataType 7 at users. Each builds one base query, cuts a page out of it by row_number, maps the
 * rows to sync models, counts the unpaged result for the page total, and then flags that page's
 * queue rows IsSynced with the current time. GetUserInfoByUserRole instead lists users in the
 * given roles changed since a time, and it leaves the queue untouched. All three catch exceptions
 * and report them through NWRespCode "-999" and a SystemOperationLog entry instead of throwing.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Entity.System;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SydeBex.BLL.SystemBase
{
    public class TELTERIXOutThirdSync
    {
        /// <summary>
        /// Returns one page of queued department changes. The starting point is chosen by SyncID
        /// first, else LastSyncTime, else the whole queue.
        /// </summary>
        public static ResponseData GetDepInfo(string SyncID, DateTime LastSyncTime, int CurrentPage, int PageSize)
        {

            SystemOperationLog SOLV = new SystemOperationLog();

            ResponseData result = new ResponseData();
            // Wraps the page list with its paging data; it becomes the single element of
            // result.Record.
            CALVIFENSyncEntity<CALVIFENSyncDep> recordlist = new CALVIFENSyncEntity<CALVIFENSyncDep>();           
            List<CALVIFENSyncDep> listBasics = new List<CALVIFENSyncDep>();
            try
            {
                string selString = string.Empty;
                // Code joins the department's AncestorID with its own ID. num numbers the matching
                // queue rows by queue ID, so pages follow queue order, and the same text is reused
                // for the page select, the count and the status update.
                string baseString = @"select B.AncestorID+cast(DepartmentID as varchar) as Code,
B.DepartmentID,B.FatherDepartmentID,A.OperationType,A.ID,B.DepartmentName,row_number() over (order by A.ID) as num 
from System_Sync_MessageQueue A with(nolock)
left join System_Department B with(nolock) on A.SID=B.DepartmentID
where B.DepartmentID is not null and A.DataType=6 ";

                // SyncID wins over LastSyncTime. Each returned record carries the queue ID as
                // SyncId, so passing the highest one back continues after it.
                if (!String.IsNullOrEmpty(SyncID))
                {
                    long syncId;
                    // When SyncID is not a number, TryParse leaves syncId at 0, so the filter
                    // becomes A.ID>0 and matches the whole queue, as the last branch does.
                    long.TryParse(SyncID, out syncId);
                    baseString += string.Format(" And A.ID>{0}", syncId);
                }
                else if (LastSyncTime != DateTime.MinValue)
                {
                    // The time is written into the SQL as yyyy-MM-dd HH:mm:ss text and compared
                    // inclusively (>=) with the queue row's CreateTime.
                    baseString += string.Format(" And A.CreateTime>='{0}'", LastSyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    // With neither SyncID nor LastSyncTime given, A.ID>0 selects every queued
                    // department change.
                    baseString += string.Format(" And A.ID>{0}", 0);
                }
                // Zero page values fall back to page 1 and 50 rows; negative values are passed
                // through unchanged.
                if (CurrentPage == 0) CurrentPage = 1;
                if (PageSize == 0) PageSize = 50;
                // row_number starts at 1, so page 3 with size 50 covers num 101 through 150.
                int minRownum = (CurrentPage - 1) * PageSize + 1;
                int maxRownum = CurrentPage * PageSize;

                selString = string.Format(@"select * from ({0}) D where num between {1} and {2}", baseString, minRownum, maxRownum);
                DataSet ds = new DataSet();
                ReturnCode rc = COSystemLib.DataSource.Query(selString, ds);
                // When the query reports Code <= 0 nothing is mapped; the code below still sets
                // 0000 with an empty list.
                if (rc.Code > 0)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            CALVIFENSyncDep model = new CALVIFENSyncDep();
                            model.Code = PublicFuction.CNullToStr(dr["Code"]);
                            // Oid carries the department ID and SyncId the queue row ID; the queue
                            // ID is what a later SyncID filters on.
                            model.Oid = PublicFuction.CNullToStr(dr["DepartmentID"]);                            
                            model.OperationType = PublicFuction.CNullToInt(dr["OperationType"]);
                            model.ParentId = PublicFuction.CNullToStr(dr["FatherDepartmentID"]);
                            model.SyncId = PublicFuction.CNullToStr(dr["ID"]);
                            model.Name = PublicFuction.CNullToStr(dr["DepartmentName"]);
                            listBasics.Add(model);
                        }
                    }
                }
                result.NWErrMsg = "获取数据成功";
                result.NWRespCode = "0000";

                recordlist.PageSize = PageSize;
                DataSet dsTotal = new DataSet();
                int totalCount = listBasics.Count;
                // Counts every row of the unpaged base query for the page total. If the count
                // query fails or returns no row, the number of rows on this page is used instead.
                if (COSystemLib.DataSource.Query(string.Format(@"select count(1) from ({0}) T", baseString), dsTotal).Code > 0 && dsTotal.Tables.Count > 0 && dsTotal.Tables[0].Rows.Count > 0) totalCount = PublicFuction.CNullToInt(dsTotal.Tables[0].Rows[0][0]);
                // Rounds the page count up: 120 rows at 50 per page gives 2.4, which becomes 3
                // pages. The decimal cast keeps the fraction that integer division would drop.
                recordlist.RecordMaxPage = (int)Math.Ceiling((decimal)totalCount / PageSize);
                // RecordCount is the number of rows on this page, not the overall total.
                result.RecordCount = listBasics.Count;
                recordlist.RecordList = listBasics;
                recordlist.RecordCurrentPage = CurrentPage;//当前页码
                result.Record = new List<object>();                
                result.Record.Add(recordlist);

                // Flags the queue rows inside the same num range of the same base query. This
                // update does not change what later reads return, since the base query never
                // filters on IsSynced.
                string updsql = string.Format(@"update E set IsSynced=1,SyncTime=GETDATE() from System_Sync_MessageQueue E 
left join ({0}) D on E.ID=D.ID 
where D.num between {1} and {2}",baseString,minRownum,maxRownum);
                SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
                ParameterList para = new ParameterList();
                // A separate connection built from SysConfig.ConnectionString is handed to
                // ExecuteAsync and closed as soon as the call returns.
                rc = COSystemLib.DataSource.ExecuteAsync(conn, updsql, para);
                conn.Close();
                // A failed status update only adds a log entry; the fetched page is still returned
                // with 0000.
                if (rc.Code <= 0) {
                    SOLV.add("外部平台获取同步部门接口获取本地数据成功，但是更新同步状态失败" + rc.Message);
                }

            }
            catch (Exception ex)
            {
                // Any exception sets -999. Fields such as Record keep whatever was assigned before
                // the exception was thrown.
                result.NWErrMsg = "获取数据失败";
                result.NWRespCode = "-999";
                SOLV.add("外部平台获取同步部门接口获取本地数据失败" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as GetDepInfo, but over DataType 7 queue rows joined to
        /// System_Users. It returns one page of user changes and flags those rows synced.
        /// </summary>
        public static ResponseData GetUserInfo(string SyncID, DateTime LastSyncTime, int CurrentPage, int PageSize)
        {

            SystemOperationLog SOLV = new SystemOperationLog();

            ResponseData result = new ResponseData();
            CALVIFENSyncEntity<CALVIFENSyncUser> recordlist = new CALVIFENSyncEntity<CALVIFENSyncUser>();
            List<CALVIFENSyncUser> listBasics = new List<CALVIFENSyncUser>();
            try
            {
                string selString = string.Empty;
                // Status is 0 when IsDifficulty is 3 and 1 for every other value, including NULL;
                // Sex is passed through unchanged as Gender.
                string baseString = @"select B.Account,B.UserID,B.UserName,B.DepartmentID,B.MobilePhone,
B.Sex,case when B.IsDifficulty=3 then 0 else 1 end as Status,
A.OperationType,A.ID,row_number() over ( order by A.ID) as num 
from System_Sync_MessageQueue A with(nolock)
left join System_Users B with(nolock) on A.SID=B.UserID
where B.UserID is not null and A.DataType=7 ";

                if (!String.IsNullOrEmpty(SyncID))
                {
                    long syncId;
                    // A non-numeric SyncID parses to 0 and so matches all queued user changes.
                    long.TryParse(SyncID, out syncId);
                    baseString += string.Format(" And A.ID>{0}", syncId);
                }
                else if (LastSyncTime != DateTime.MinValue)
                {
                    baseString += string.Format(" And A.CreateTime>='{0}'", LastSyncTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    baseString += string.Format(" And A.ID>{0}", 0);
                }
                
                if (CurrentPage == 0) CurrentPage = 1;
                if (PageSize == 0) PageSize = 50;
                // Page 2 with size 20 gives num 21 to 40.
                int minRownum = (CurrentPage - 1) * PageSize + 1;
                int maxRownum = CurrentPage * PageSize;

                selString = string.Format(@"select * from ({0}) D where num between {1} and {2}", baseString, minRownum, maxRownum);
                DataSet ds = new DataSet();
                ReturnCode rc = COSystemLib.DataSource.Query(selString, ds);
                if (rc.Code > 0)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            CALVIFENSyncUser model = new CALVIFENSyncUser();

                            // Code carries the account, Sid the user ID and OrgId the department
                            // ID, while SyncId is the queue row ID to send back as the next
                            // SyncID.
                            model.Code = PublicFuction.CNullToStr(dr["Account"]);
                            model.Mobile = PublicFuction.CNullToStr(dr["MobilePhone"]);
                            model.SyncId = PublicFuction.CNullToStr(dr["ID"]);
                            model.OperationType = PublicFuction.CNullToInt(dr["OperationType"]);
                            model.Gender = PublicFuction.CNullToInt(dr["Sex"]);
                            model.Name = PublicFuction.CNullToStr(dr["UserName"]);
                            model.Status = PublicFuction.CNullToInt(dr["Status"]);
                            model.OrgId = PublicFuction.CNullToStr(dr["DepartmentID"]);
                            model.Sid = PublicFuction.CNullToStr(dr["UserID"]);
                            listBasics.Add(model);
                        }
                    }
                }
                result.NWErrMsg = "获取数据成功";
                result.NWRespCode = "0000";

                recordlist.PageSize = PageSize;
                DataSet dsTotal = new DataSet();
                int totalCount = listBasics.Count;
                // Total pages come from the unpaged count: 51 users at 50 per page gives 2 pages,
                // and the second page holds one row.
                if (COSystemLib.DataSource.Query(string.Format(@"select count(1) from ({0}) T", baseString), dsTotal).Code > 0 && dsTotal.Tables.Count > 0 && dsTotal.Tables[0].Rows.Count > 0) totalCount = PublicFuction.CNullToInt(dsTotal.Tables[0].Rows[0][0]);
                recordlist.RecordMaxPage = (int)Math.Ceiling((decimal)totalCount / PageSize);
                result.RecordCount = listBasics.Count;
                recordlist.RecordList = listBasics;
                recordlist.RecordCurrentPage = CurrentPage;//当前页码
                result.Record = new List<object>();
                result.Record.Add(recordlist);

                // Uses the same base query and row range as the select, so the rows flagged are
                // taken from the page just read.
                string updsql = string.Format(@"update E set IsSynced=1,SyncTime=GETDATE() from System_Sync_MessageQueue E 
left join ({0}) D on E.ID=D.ID 
where D.num between {1} and {2}", baseString, minRownum, maxRownum);
                SqlConnection conn = new SqlConnection(SysConfig.ConnectionString);
                ParameterList para = new ParameterList();
                rc = COSystemLib.DataSource.ExecuteAsync(conn, updsql, para);
                conn.Close();
                // Failing to flag the rows does not change the 0000 response; it is only logged.
                if (rc.Code <= 0)
                {
                    SOLV.add("外部平台获取同步人员接口获取本地数据成功，但是更新同步状态失败" + rc.Message);
                }
            }
            catch (Exception ex)
            {
                result.NWErrMsg = "获取数据失败";
                result.NWRespCode = "-999";
                SOLV.add("外部平台获取同步人员接口获取本地数据出现异常" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns a page of users in the roles listed in RoleStr whose LastUpdateDateTime is at or
        /// after LastSyncTime, newest first, together with a total count. It reads System_RoleUser
        /// rather than the queue and updates nothing.
        /// </summary>
        public static ResponseData GetUserInfoByUserRole(string RoleStr, DateTime LastSyncTime, int CurrentPage, int PageSize)
        {

            SystemOperationLog SOLV = new SystemOperationLog();

            ResponseData result = new ResponseData();
            List<SyncUserBasic> listBasics = new List<SyncUserBasic>();
            try
            {
                // baseString is the count query and selString the row query. Both receive the same
                // join and where text, so the total and the page are taken over the same joined
                // rows.
                string baseString = string.Format(@"select distinct count(1)
from System_RoleUser ru with(nolock)
left join system_users u with(nolock) on ru.UserID=u.UserID ");
                // num orders rows by LastUpdateDateTime descending, so page 1 holds the most
                // recently changed users.
                string selString = string.Format(@"select distinct u.userid,u.username,u.account,u.Password,u.UserStatus,u.IsDifficulty,row_number() over ( order by u.LastUpdateDateTime desc) as num 
from System_RoleUser ru with(nolock)
left join system_users u with(nolock) on ru.UserID=u.UserID ");

                // An empty RoleStr adds no role join, so users in any role qualify.
                if (!string.IsNullOrEmpty(RoleStr))
                {
                    // Doubling each single quote keeps a quote in RoleStr inside the SQL string
                    // literal. The database function f_splitstr is joined on its F1 column against
                    // RoleID.
                    string safeRoleStr = RoleStr.Replace("'", "''");
                    baseString += string.Format(@"inner join [dbo].[f_splitstr]('{0}',',') f on ru.RoleID=f.F1 ", safeRoleStr);
                    selString += string.Format(@"inner join [dbo].[f_splitstr]('{0}',',') f on ru.RoleID=f.F1 ", safeRoleStr);
                }
                // Both queries keep only rows with a linked user and role, and compare the update
                // time inclusively.
                baseString += string.Format(@"where u.UserID is not null and ru.RoleID is not null and u.LastUpdateDateTime>='{0}'", LastSyncTime.ToSqlDateTimeString());
                selString += string.Format(@"where u.UserID is not null and ru.RoleID is not null and u.LastUpdateDateTime>='{0}'", LastSyncTime.ToSqlDateTimeString());


                if (CurrentPage == 0) CurrentPage = 1;
                if (PageSize == 0) PageSize = 50;
                int minRownum = (CurrentPage - 1) * PageSize + 1;
                int maxRownum = CurrentPage * PageSize;

                // sqlCount is the paged row query; the total comes from baseString.
                string sqlCount = string.Format(@"select * from ({0}) D where num between {1} and {2}", selString, minRownum, maxRownum);

                DataSet dsc = new DataSet();
                // The count's return code is not checked; its table is read only inside the
                // success branch of the row query.
                ReturnCode rcToatol = COSystemLib.DataSource.Query(baseString, dsc);

                DataSet ds = new DataSet();
                ReturnCode rc = COSystemLib.DataSource.Query(sqlCount, ds);
                if (rc.Code > 0)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            SyncUserBasic model = new SyncUserBasic()
                            {
                                UserID = PublicFuction.CNullToStr(dr["UserID"]),
                                UserName = PublicFuction.CNullToStr(dr["UserName"]),
                                Password = PublicFuction.CNullToStr(dr["Password"]),
                                Account = PublicFuction.CNullToStr(dr["Account"]),
                                UserStatus = PublicFuction.CNullToInt(dr["UserStatus"]),
                                IsDifficulty = PublicFuction.CNullToInt(dr["IsDifficulty"]),
                            };
                            listBasics.Add(model);
                        }
                    }
                    result.NWErrMsg = "获取数据成功";
                    result.NWRespCode = "0000";
                    result.RecordCount = listBasics.Count;
                    // TotalRecordCount is the first cell of the count result, while RecordCount is
                    // the number of users actually returned on this page.
                    result.TotalRecordCount = PublicFuction.CNullToInt(dsc.Tables[0].Rows[0][0]);

                    // Record holds the user list itself as its single element, not a paging
                    // wrapper as in the other two methods.
                    result.Record = new List<object>() { listBasics };
                    SOLV.add("[系统间数据同步]获取同步人员接口获取本地数据成功");
                }
                else
                {
                    // A query with Code <= 0 returns -999 and no records.
                    result.NWErrMsg = "获取数据失败";
                    result.NWRespCode = "-999";
                    SOLV.add("[系统间数据同步]获取同步人员接口获取本地数据失败，查询失败");
                }
            }
            catch (Exception ex)
            {
                result.NWErrMsg = "获取数据失败";
                result.NWRespCode = "-999";
                SOLV.add("[系统间数据同步]获取同步人员接口获取本地数据出现异常" + ex.Message);
            }
            return result;
        }
    }
}
