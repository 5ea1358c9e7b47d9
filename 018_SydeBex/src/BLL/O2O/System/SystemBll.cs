/*
 * Answers numbered O2O app request codes: the latest app version, a property company's payment
 * details, saving a client exception report, resolving a precinct to its company's server address,
 * and a resident head count. Every method starts a ResponseData preset to code "0000", fills it
 * from a DAO, a service or a raw SQL query, and on any exception rewrites it to "4000" with the
 * exception message appended, so callers get a response object rather than an exception. The
 * lookups that read tables use only the first row returned.
 */
using System;
using System.Data;
using System.Collections.Generic;
using SydeBex.BLL.O2O.Base;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using ObteLix.O2O.System.Dao;
using ObteLix.O2O.Property.Entity;
using ObteLix.O2O.Property.Service;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Common;
using COSystemLib.Base;

namespace SydeBex.BLL.O2O.System
{
    /// <summary>
    /// The methods here keep no state of their own between calls; each call creates fresh DAO or
    /// service objects.
    /// </summary>
    public class SystemBll : O2OBase
    {
        /// <summary>
        /// 获取app最新版本
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetLatestVersion(QueryCode8069 queryEntity)
        {
            // Success code and message are set up front; the catch block is the only place they
            // are replaced, so any failure after this point yields "4000".
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                VersionDao dao = new VersionDao();
                DataTable dt = dao.GetLatestVersion(queryEntity);
                // Only the first row is mapped; any further rows from GetLatestVersion are
                // ignored.
                if (dt != null && dt.Rows.Count > 0)
                {
                    ResultCode8069 record = new ResultCode8069();
                    record.HasNewVersion = PublicFuction.CNullToByte(dt.Rows[0]["HasNewVersion"]);
                    record.IsMustUpdate = PublicFuction.CNullToInt(dt.Rows[0]["IsMustUpdate"]);
                    record.VersionNumber = PublicFuction.CNullToStr(dt.Rows[0]["VersionNumber"]);
                    record.UpdateInfo = PublicFuction.CNullToStr(dt.Rows[0]["UpdateInfo"]);
                    record.PublishDate = PublicFuction.CNullToStr(dt.Rows[0]["PublishDate"]);
                    // The stored PublishUrl is passed through GetFileUrl before it reaches the
                    // client rather than being returned as stored.
                    record.PublishUrl = GetFileUrl(PublicFuction.CNullToStr(dt.Rows[0]["PublishUrl"]));

                    resp.Record.Add(record);
                }
                resp.RecordCount = 1;
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败：" + ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// 获取物业公司相关信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8071(QueryCode8071 queryEntity)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                CompanyDao dao = new CompanyDao();
                DataTable dt = dao.Dao8071(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    ResultCode8071 record = new ResultCode8071();
                    // The WappayUrl column is exposed to the client under the name Url, and
                    // CustomerName is always sent as an empty string.
                    record.Url = PublicFuction.CNullToStr(dt.Rows[0]["WappayUrl"]);
                    record.PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctShortName"]);
                    record.HouseShortName = PublicFuction.CNullToStr(dt.Rows[0]["HouseShortName"]);
                    record.MD5Key = PublicFuction.CNullToStr(dt.Rows[0]["MD5Key"]);
                    record.NWPartner = PublicFuction.CNullToStr(dt.Rows[0]["NWPartner"]);
                    record.CustomerName = "";

                    resp.Record.Add(record);
                }
                resp.RecordCount = 1;
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败：" + ex.Message;
            }

            return resp;
        }
        /// <summary>
        /// 报错APP异常
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8077(AppExceptionEntity queryEntity)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                AppExceptionDao dao = new AppExceptionDao();
                // The incoming entity is handed to the DAO as received; RecordCount 0 tells the
                // caller no records come back, and a failed insert shows up only as code "4000".
                dao.Add(queryEntity);
                resp.RecordCount = 0;
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败：" + ex.Message;
            }

            return resp;
        }
        /// <summary>
        /// 同步手机端小区、公司内网外网访问地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8080(QueryCode8080 queryEntity)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                //小区存在吗？
                PrecinctEntity precinctEntity = new PrecinctService().GetByName(queryEntity.PrecinctName);
                // A missing precinct or company is reported by throwing, which the catch turns
                // into a "4000" response carrying the message, so both lookups share one error
                // path.
                if (precinctEntity == null)
                {
                    throw new Exception("该小区不存在！");
                }
                //获取对应的公司
                CompanyEntity company = new CompanyService().Get(precinctEntity.CompanyID);
                if (company == null)
                {
                    throw new Exception("该小区物业公司不存在！");
                }

                // A single record is added; RecordCount is not set in this method.
                resp.Record.Add(new ResultCode8080() { 
                    PrecinctID = precinctEntity.ID,
                    PrecinctName = precinctEntity.PrecinctName,
                    ServerAddress = company.ServerAddress
                });
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败：" + ex.Message;
            }

            return resp;
        }
        /// <summary>
        /// 相关统计
        /// </summary>
        public class QueryCode8082
        {
            //小区简称
            private string _PrecinctShortName;
            public string PrecinctShortName
            {
                get
                {
                    return _PrecinctShortName;
                }
                set
                {
                    _PrecinctShortName = value;
                }
            }

            private int _IsAll;
            /// <summary>
            /// 0 selects the single owner count; any other value selects the combined three-part
            /// count.
            /// </summary>
            public int IsAll
            {
                get
                {
                    return _IsAll;
                }
                set
                {
                    _IsAll = value;
                }
            }
        }

        
        /// <summary>
        /// 相关统计
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8082(QueryCode8082 queryEntity)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                //查找小区
                string sql = "";
                // The name is wrapped in % on both sides for LIKE, so "Park" matches any house
                // name containing it, and ResKind '1' limits the rows to one kind of house record.
                // The value goes in through a parameter, not into the SQL text.
                sql = "select ID from CRM_HouseInfo where ResKind='1' and HouseName like @PrecinctShortName";
                ParameterList nameParams = new ParameterList();
                nameParams.addParameter("@PrecinctShortName", "%" + queryEntity.PrecinctShortName + "%");
                DataTable InfoTable = new DataTable();
                COSystemLib.DataSource.Query(sql, nameParams, InfoTable);
                // When several names match, only the first returned ID is used, and with no ORDER
                // BY the row order is whatever the query returns.
                if (InfoTable == null || InfoTable.Rows.Count == 0)
                {
                    throw new Exception("该小区不存在！");
                }
                int PrecinctID = (int)PublicFuction.CNullToInt(InfoTable.Rows[0][0]);

                #region
                // IsAll 0 counts distinct customers holding a sale record with TenementStatus=1 on
                // houses with rooms in the precinct. Any other value runs one SQL batch that adds
                // three counts: those sale customers, customers reached through
                // CRM_CustomerRelation, and rent customers with IsCeased=1. The last two use NOT
                // IN filters against the earlier sets.
                if (queryEntity.IsAll == 0)
                {
                    //户籍人口现有人数 
                    //可根据小区简称按业主统计
                    sql = "select Count(*) from (select distinct c.CustomerID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\nwhere b.PrecinctID={0})gb";
                }
                else
                {
                    //按小区简称统计业主+租户+家庭成员的和
                    sql = "--业主\r\ndeclare @yCount bigint\r\nselect @yCount= Count(*) from (select distinct c.CustomerID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\nwhere b.PrecinctID={0})gb\r\n\r\n--家庭成员\r\ndeclare @fCount bigint\r\nselect @fCount=Count(*) from (select distinct d.ID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\ninner join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID=c.CustomerID\r\ninner join CRM_CustomerRelation e with(nolock) on e.CustomerID=d.CustomerID\r\nwhere b.PrecinctID={0} and d.ID not in(select distinct c.CustomerID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\nwhere b.PrecinctID={0}))gb\r\n\r\n--租户\r\ndeclare @zCount bigint\r\nselect @zCount=Count(*) from (select distinct d.RentCustomerID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_RentMaster d with(nolock) on d.HouseID=a.ID and d.IsCeased=1\r\nwhere b.PrecinctID={0} and d.RentCustomerID not in(select distinct c.CustomerID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\nwhere b.PrecinctID={0}) and d.RentCustomerID not in(select distinct d.ID from CRM_HouseInfo a with(nolock) inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID\r\ninner join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.ID and c.TenementStatus=1\r\ninner join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID=c.CustomerID\r\ninner join CRM_CustomerRelation e with(nolock) on e.CustomerID=d.CustomerID\r\nwhere b.PrecinctID={0}))gb\r\n--print @zCount\r\n\r\nselect @yCount+@fCount+@zCount";
                }
                #endregion

                // string.Format fills every {0} in the chosen text with the integer ID, so ID 15
                // gives "where b.PrecinctID=15". The SQL must contain no other braces, or Format
                // throws a FormatException.
                sql = string.Format(sql, PrecinctID);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                // The count is returned in RecordCount, and Record stays empty. The query yields a
                // single value, so dt.Rows[0][0] is the only cell read.
                resp.RecordCount = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败：" + ex.Message;
            }

            return resp;
        }
    }
}
