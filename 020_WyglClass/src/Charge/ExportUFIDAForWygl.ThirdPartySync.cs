/*
 * Sends property-management records and charge records from the SQL database to an external HTTP
 * endpoint as JSON, in batches of at most 1000 rows per request. DataSyncCWToThirdInterfaceInsert
 * is the entry path: it sends charge items and houses with IsPush=0, flags them IsPush=1 when the
 * reply code is "Y", and then calls the update push and the charge-record push. The update push
 * overwrites the stored sync timestamp with the current server time, resends pushed houses changed
 * since the old timestamp, and passes that old timestamp on to the delete push. The methods share
 * no fields; their shared state is the IsPush flags and two system parameter values: the endpoint
 * URL (value "1") and the last-sync timestamp (value "2").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System.Data;

namespace WyglClass.Charge
{
   public partial class ExportUFIDAForWygl
    {
       //推送财务基础信息(新增、修改)
       public void DataSyncCWToThirdInterfaceInsert()
       {
           // Every method builds its own parameter loader and reads the endpoint itself, so each
           // one can also be called alone.
           COSystemLib.Ado.SystemParamValue loadParam = new COSystemLib.Ado.SystemParamValue();
           string baseurl = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "1"));
           // An empty endpoint value stops the method before any query runs, so nothing is read,
           // sent or flagged.
           if (baseurl == "")
               return;

            // Only charge items not yet accepted by the endpoint (IsPush=0) are read; the aliases
            // id, code and name match the properties set on expenseitemClass below.
            string sql = "select ID as id,ChargeItem as code,ChargeItemName as name from Wygl_Charge_ChargeItem with(nolock) where IsPush=0";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            List<expenseitemClass> lstexpenseitem = new List<expenseitemClass>();
            COSystemLib.DataSource.Query(sql, null, dt1);
            // With no rows the list stays empty. It is never null, which the checks further down
            // rely on.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    // Each row becomes one expenseitem entry, with every column passed through
                    // CNullToStr.
                    expenseitemClass ackinventory = new expenseitemClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        code = COSystemLib.Base.PublicFuction.CNullToStr(dr["code"]),
                        name = COSystemLib.Base.PublicFuction.CNullToStr(dr["name"])
                    };
                    lstexpenseitem.Add(ackinventory);
                }
            }

            string lastUpdateTime= COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "2"));
            string where = "";
            if (lastUpdateTime != "")
            {
                where += " and a.LastUpdateDateTime>='" + lastUpdateTime.Replace("'", "''") + "'";
            }

            // In the house query, the inner join to CRM_RoomInfo drops houses that have no room
            // row. Area, building and unit names come from CRM_HouseInfo rows of ResKind 2, 3 and
            // 4, and isnull turns a missing level into ''. ftbl is FloorSpace*100/StatsArea
            // rounded to 5 places and then cast to decimal(18,2), and it is 0 when StatsArea is 0
            // or null. For example, FloorSpace 45 and StatsArea 90 give 50.00. A house that
            // matches more than one sales row with TenementStatus=1 comes back once per match.
            sql = @"select a.ID as id,a.ResName as code,a.HouseName as name,
c.HouseName as xm,isnull(d.ResName,'') as zt,isnull(e.ResName,'') as ld,
isnull(f.ResName,'') as dy,a.ResName as fh,isnull(sp1.ParamValueName,'') as fczt,
isnull(d.ResName,'') as fcxz,isnull(b.FloorSpace,0) as jzmj,isnull(b.BuildingArea,0) as tnmj,isnull(b.StatsArea,0) as xmzmj,
case when isnull(b.StatsArea,0)=0 then 0 else convert(decimal(18,2),ROUND(isnull(b.FloorSpace,0)*100/b.StatsArea,5)) end as ftbl,
isnull(h.CustomerName,'') as cqr
from CRM_HouseInfo a with(nolock)
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID
left join CRM_HouseInfo d with(nolock) on a.AreaID=d.ID and d.ResKind='2'
left join CRM_HouseInfo e with(nolock) on a.BuildingID=e.ID and e.ResKind='3'
left join CRM_HouseInfo f with(nolock) on a.UnitID=f.ID and f.ResKind='4'
left join System_ParamValue sp1 with(nolock) on sp1.ParamValue=a.ResKind and sp1.ParamTypeID='30150505'
left join Wygl_Tenement_Sales g with(nolock) on g.HouseID=a.ID and g.TenementStatus=1
left join Wygl_Tenement_CustomerInfo h with(nolock) on h.ID=g.CustomerID
where a.IsPush=0";

            // dt1 is replaced rather than reused, because it still holds the charge-item columns
            // and rows.
            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt1);
            List<housedocsClass> lsthousedocs = new List<housedocsClass>();
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    // Numeric columns such as the areas and ftbl are also turned into strings
                    // here, so the JSON carries them as text.
                    housedocsClass ackinventory = new housedocsClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        code = COSystemLib.Base.PublicFuction.CNullToStr(dr["code"]),
                        name = COSystemLib.Base.PublicFuction.CNullToStr(dr["name"]),
                        xm = COSystemLib.Base.PublicFuction.CNullToStr(dr["xm"]),
                        zt = COSystemLib.Base.PublicFuction.CNullToStr(dr["zt"]),
                        ld = COSystemLib.Base.PublicFuction.CNullToStr(dr["ld"]),
                        dy = COSystemLib.Base.PublicFuction.CNullToStr(dr["dy"]),
                        fh = COSystemLib.Base.PublicFuction.CNullToStr(dr["fh"]),
                        fczt = COSystemLib.Base.PublicFuction.CNullToStr(dr["fczt"]),
                        fcxz = COSystemLib.Base.PublicFuction.CNullToStr(dr["fcxz"]),
                        jzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["jzmj"]),
                        tnmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["tnmj"]),
                        xmzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["xmzmj"]),
                        ftbl = COSystemLib.Base.PublicFuction.CNullToStr(dr["ftbl"]),
                        cqr = COSystemLib.Base.PublicFuction.CNullToStr(dr["cqr"])
                    };
                    lsthousedocs.Add(ackinventory);
                }
            }
            else if (lstexpenseitem.Count == 0)
            {
                //推送修改信息
                DataSyncCWToThirdInterfaceUpdate();
                //推送收费记录
                DataSyncCWToThirdInterfaceChargeInsert();
                // The early return runs the same follow-on pushes as the end of the method, but
                // skips building any request.
                return;
            }

            //如果对象不为空才推送到BS, 防止空对象
            if ((lstexpenseitem != null && lstexpenseitem.Count > 0) || (lsthousedocs != null && lsthousedocs.Count > 0))
            {
                int rowsCount = lsthousedocs.Count;//总记录数，行数
                // Page count is a ceiling division by 1000. 2500 houses give 2500 % 1000 = 500 >
                // 0, so 2 + 1 = 3 pages. 2000 houses give exactly 2 pages, and 0 houses give 0.
                int page = lsthousedocs.Count % 1000 > 0 ? lsthousedocs.Count / 1000 + 1 : lsthousedocs.Count / 1000;//总记录数/每页行数，得到总页数
                // When there are no houses but there are charge items, the page count is forced to
                // 1. The charge items then still go out in one request with an empty housedocs
                // list.
                if (page == 0)
                    page = 1;
                for (int i = 0; i < page; i++)
                {
                    // Charge items travel only with the first request. Later pages send
                    // expenseitem as null so the same items are not sent again.
                    if (i > 0)
                        lstexpenseitem = null;

                    List<housedocsClass> lsthousedocs1 = new List<housedocsClass>();
                    // Page i takes indexes from i*1000 up to whichever is smaller, (i+1)*1000 or
                    // Count. With 2500 houses, the third page (i=2) covers 2000 to 2499.
                    for (int j = i * 1000; j < (i + 1) * 1000 && j < lsthousedocs.Count; j++)
                    {
                        lsthousedocs1.Add(lsthousedocs[j]);
                    }

                    // type "3" and strtus "insert" are fixed values in every request from this
                    // loop; strtus is the property name RequestHouseJson declares.
                    RequestHouseJson requestbody = new RequestHouseJson
                    {
                        type = "3",
                        strtus = "insert",
                        expenseitem = lstexpenseitem,
                        housedocs = lsthousedocs1
                    };
                    string jsonbody = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);
                    // The request is written to the operation log before the post and the reply
                    // after it, so each exchange leaves two log entries.
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据请求:" + jsonbody);
                    //'返回信息
                    string resData = COSystemLib.Base.DoHttpPost.DoPost(jsonbody, baseurl, "text/xml");
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据返回:" +resData);
                    //成功将Y修改为已推送
                    ReturnThirdMsg retMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnThirdMsg>(resData);
                    // Only a reply code of "Y" flags rows as pushed. Any other code leaves
                    // IsPush=0, so the same rows are picked up again on the next run. A reply that
                    // is not valid JSON throws out of the method, and later pages and the
                    // follow-on pushes are not reached.
                    if (retMsg.code == "Y")
                    {
                        string ids = "";
                        // Charge items are flagged only after the first page succeeds, because
                        // only that request carried them. On later pages lstexpenseitem is null
                        // anyway.
                        if (i == 0)
                        {
                            //推送费用项目
                            if (lstexpenseitem != null && lstexpenseitem.Count > 0)
                            {
                                for (int j = 0; j < lstexpenseitem.Count; j++)
                                {
                                    // The IN list is built from the id values read from the same
                                    // table, joined with commas.
                                    ids += lstexpenseitem[j].id + ",";
                                }
                                // The trailing comma is removed, so "5,7," becomes "5,7".
                                ids = ids.TrimEnd(',');

                                sql = "update Wygl_Charge_ChargeItem set IsPush=1 where ID in(" + ids + ")";
                                COSystemLib.DataSource.Execute(sql, null);
                            }
                        }

                        //推送房产信息
                        ids = "";
                        // The guard matters when only charge items were sent. The page then holds
                        // no houses, and without it the update would get an empty IN list.
                        if (lsthousedocs1 != null && lsthousedocs1.Count > 0)
                        {
                            for (int j = 0; j < lsthousedocs1.Count; j++)
                            {
                                ids += lsthousedocs1[j].id + ",";
                            }
                            ids = ids.TrimEnd(',');

                            // Only the houses in the current page are flagged, so a failed page
                            // leaves its houses at IsPush=0 while earlier successful pages stay
                            // flagged.
                            sql = "update Crm_HouseInfo set IsPush=1 where ID in(" + ids + ")";
                            COSystemLib.DataSource.Execute(sql, null);
                        }
                    }
                }
            }
            //推送修改信息
            DataSyncCWToThirdInterfaceUpdate();
            //推送收费记录
            DataSyncCWToThirdInterfaceChargeInsert();
        }

       //推送财务信息
       public void DataSyncCWToThirdInterfaceUpdate()
        {
            // Reading the endpoint again keeps this method usable when it is called on its own.
            COSystemLib.Ado.SystemParamValue loadParam = new COSystemLib.Ado.SystemParamValue();
            string baseurl = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "1"));
            if (baseurl == "")
                return;
            
            string sql = "";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            // The previous sync timestamp is read before it is overwritten below. That old value
            // is the window this method and the delete push work from.
            string lastUpdateTime = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "2"));
            string where = "";
            if (lastUpdateTime != "")
            {
                where += " and a.LastUpdateDateTime>='" + lastUpdateTime.Replace("'", "''") + "'";
            }

            // The current server time is stored as the new timestamp. Style 120 cut to 16
            // characters gives year-month-day hour:minute with no seconds. This happens before any
            // house is sent and whether or not the posts below succeed.
            COSystemLib.DataSource.Execute("update System_ParamValue set ParamValue=convert(varchar(16),getdate(),120) where ParamTypeID=303502574 and ParamValueID=2", null);

            // When no timestamp was stored yet, the first call only seeds it and sends nothing.
            if (string.IsNullOrEmpty(where))
                return;

            // The projection is the same as in the insert query, limited to houses already pushed
            // (IsPush=1) whose LastUpdateDateTime is at or after the previous timestamp.
            sql = @"select a.ID as id,a.ResName as code,a.HouseName as name,
c.HouseName as xm,isnull(d.ResName,'') as zt,isnull(e.ResName,'') as ld,
isnull(f.ResName,'') as dy,a.ResName as fh,isnull(sp1.ParamValueName,'') as fczt,
isnull(d.ResName,'') as fcxz,isnull(b.FloorSpace,0) as jzmj,isnull(b.BuildingArea,0) as tnmj,isnull(b.StatsArea,0) as xmzmj,
case when isnull(b.StatsArea,0)=0 then 0 else convert(decimal(18,2),ROUND(isnull(b.FloorSpace,0)*100/b.StatsArea,5)) end as ftbl,
isnull(h.CustomerName,'') as cqr
from CRM_HouseInfo a with(nolock)
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID
left join CRM_HouseInfo d with(nolock) on a.AreaID=d.ID and d.ResKind='2'
left join CRM_HouseInfo e with(nolock) on a.BuildingID=e.ID and e.ResKind='3'
left join CRM_HouseInfo f with(nolock) on a.UnitID=f.ID and f.ResKind='4'
left join System_ParamValue sp1 with(nolock) on sp1.ParamValue=a.ResKind and sp1.ParamTypeID='30150505'
left join Wygl_Tenement_Sales g with(nolock) on g.HouseID=a.ID and g.TenementStatus=1
left join Wygl_Tenement_CustomerInfo h with(nolock) on h.ID=g.CustomerID
where a.IsPush=1 {0}";
            // where begins with " and", so it attaches to the IsPush=1 condition.
            sql = string.Format(sql, where);

            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt1);
            List<housedocsClass> lsthousedocs = new List<housedocsClass>();
            // When no house changed, the method returns here, so the delete push below is also
            // skipped.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    housedocsClass ackinventory = new housedocsClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        code = COSystemLib.Base.PublicFuction.CNullToStr(dr["code"]),
                        name = COSystemLib.Base.PublicFuction.CNullToStr(dr["name"]),
                        xm = COSystemLib.Base.PublicFuction.CNullToStr(dr["xm"]),
                        zt = COSystemLib.Base.PublicFuction.CNullToStr(dr["zt"]),
                        ld = COSystemLib.Base.PublicFuction.CNullToStr(dr["ld"]),
                        dy = COSystemLib.Base.PublicFuction.CNullToStr(dr["dy"]),
                        fh = COSystemLib.Base.PublicFuction.CNullToStr(dr["fh"]),
                        fczt = COSystemLib.Base.PublicFuction.CNullToStr(dr["fczt"]),
                        fcxz = COSystemLib.Base.PublicFuction.CNullToStr(dr["fcxz"]),
                        jzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["jzmj"]),
                        tnmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["tnmj"]),
                        xmzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["xmzmj"]),
                        ftbl = COSystemLib.Base.PublicFuction.CNullToStr(dr["ftbl"]),
                        cqr = COSystemLib.Base.PublicFuction.CNullToStr(dr["cqr"])
                    };
                    lsthousedocs.Add(ackinventory);
                }
            }
            else
                return;

            //如果对象不为空才推送到BS, 防止空对象
            if (lsthousedocs != null && lsthousedocs.Count > 0)
            {
                int rowsCount = lsthousedocs.Count;//总记录数，行数
                // The list is non-empty here, so the page count is at least 1 without the forcing
                // used in the insert path.
                int page = lsthousedocs.Count % 1000 > 0 ? lsthousedocs.Count / 1000 + 1 : lsthousedocs.Count / 1000;//总记录数/每页行数，得到总页数
                for (int i = 0; i < page; i++)
                {
                    List<housedocsClass> lsthousedocs1 = new List<housedocsClass>();
                    for (int j = i * 1000; j < (i + 1) * 1000 && j < lsthousedocs.Count; j++)
                    {
                        lsthousedocs1.Add(lsthousedocs[j]);
                    }

                    // The update request carries houses only; expenseitem is null.
                    RequestHouseJson requestbody = new RequestHouseJson
                    {
                        type = "3",
                        strtus = "update",
                        expenseitem = null,
                        housedocs = lsthousedocs1
                    };
                    string jsonbody = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据更新请求:" + jsonbody);
                    //'返回信息
                    string resData = COSystemLib.Base.DoHttpPost.DoPost(jsonbody, baseurl, "text/xml");
                    // The reply is only logged. No flag changes here, so a failed update is not
                    // retried by this method unless the house changes again at or after the next
                    // timestamp.
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据更新返回:" + resData);
                }

                // The old timestamp is passed on, not the one just written, so deletions are
                // looked up over the same window as the updates.
                DataSyncCWToThirdInterfaceDelete(lastUpdateTime);
            }
        }

        //推送财务信息(删除)
       public void DataSyncCWToThirdInterfaceDelete(string lastUpdateTime)
        {
            COSystemLib.Ado.SystemParamValue loadParam = new COSystemLib.Ado.SystemParamValue();
            string baseurl = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "1"));
            if (baseurl == "")
                return;

            string sql = "";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            string where = "";
            // null is coalesced to empty before escaping, so Replace is never called on null.
            // Single quotes are doubled so the value stays inside the SQL string literal.
            if (lastUpdateTime != "")
            {
                where += " and a.LastUpdateDateTime>='" + (lastUpdateTime ?? "").Replace("'", "''") + "'";
            }

            // An empty timestamp means there is no window, and nothing is sent.
            if (string.IsNullOrEmpty(where))
                return;

            // Compared with the update query, this adds IsDelete=1. Only pushed houses marked
            // deleted and changed within the window are sent.
            sql = @"select a.ID as id,a.ResName as code,a.HouseName as name,
c.HouseName as xm,isnull(d.ResName,'') as zt,isnull(e.ResName,'') as ld,
isnull(f.ResName,'') as dy,a.ResName as fh,isnull(sp1.ParamValueName,'') as fczt,
isnull(d.ResName,'') as fcxz,isnull(b.FloorSpace,0) as jzmj,isnull(b.BuildingArea,0) as tnmj,isnull(b.StatsArea,0) as xmzmj,
case when isnull(b.StatsArea,0)=0 then 0 else convert(decimal(18,2),ROUND(isnull(b.FloorSpace,0)*100/b.StatsArea,5)) end as ftbl,
isnull(h.CustomerName,'') as cqr
from CRM_HouseInfo a with(nolock)
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID
left join CRM_HouseInfo d with(nolock) on a.AreaID=d.ID and d.ResKind='2'
left join CRM_HouseInfo e with(nolock) on a.BuildingID=e.ID and e.ResKind='3'
left join CRM_HouseInfo f with(nolock) on a.UnitID=f.ID and f.ResKind='4'
left join System_ParamValue sp1 with(nolock) on sp1.ParamValue=a.ResKind and sp1.ParamTypeID='30150505'
left join Wygl_Tenement_Sales g with(nolock) on g.HouseID=a.ID and g.TenementStatus=1
left join Wygl_Tenement_CustomerInfo h with(nolock) on h.ID=g.CustomerID
where a.IsPush=1 and a.IsDelete=1 {0}";
            // The escaped timestamp filter goes into {0} after the IsDelete condition.
            sql = string.Format(sql, where);

            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt1);
            List<housedocsClass> lsthousedocs = new List<housedocsClass>();
            // With no deleted houses in the window the method returns without posting.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    housedocsClass ackinventory = new housedocsClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        code = COSystemLib.Base.PublicFuction.CNullToStr(dr["code"]),
                        name = COSystemLib.Base.PublicFuction.CNullToStr(dr["name"]),
                        xm = COSystemLib.Base.PublicFuction.CNullToStr(dr["xm"]),
                        zt = COSystemLib.Base.PublicFuction.CNullToStr(dr["zt"]),
                        ld = COSystemLib.Base.PublicFuction.CNullToStr(dr["ld"]),
                        dy = COSystemLib.Base.PublicFuction.CNullToStr(dr["dy"]),
                        fh = COSystemLib.Base.PublicFuction.CNullToStr(dr["fh"]),
                        fczt = COSystemLib.Base.PublicFuction.CNullToStr(dr["fczt"]),
                        fcxz = COSystemLib.Base.PublicFuction.CNullToStr(dr["fcxz"]),
                        jzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["jzmj"]),
                        tnmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["tnmj"]),
                        xmzmj = COSystemLib.Base.PublicFuction.CNullToStr(dr["xmzmj"]),
                        ftbl = COSystemLib.Base.PublicFuction.CNullToStr(dr["ftbl"]),
                        cqr = COSystemLib.Base.PublicFuction.CNullToStr(dr["cqr"])
                    };
                    lsthousedocs.Add(ackinventory);
                }
            }
            else
                return;

            //如果对象不为空才推送到BS, 防止空对象
            if (lsthousedocs != null && lsthousedocs.Count > 0)
            {
                int rowsCount = lsthousedocs.Count;//总记录数，行数
                int page = lsthousedocs.Count % 1000 > 0 ? lsthousedocs.Count / 1000 + 1 : lsthousedocs.Count / 1000;//总记录数/每页行数，得到总页数
                for (int i = 0; i < page; i++)
                {
                    List<housedocsClass> lsthousedocs1 = new List<housedocsClass>();
                    for (int j = i * 1000; j < (i + 1) * 1000 && j < lsthousedocs.Count; j++)
                    {
                        lsthousedocs1.Add(lsthousedocs[j]);
                    }

                    // Deletion is signalled by strtus "delete" with the full house record.
                    RequestHouseJson requestbody = new RequestHouseJson
                    {
                        type = "3",
                        strtus = "delete",
                        expenseitem = null,
                        housedocs = lsthousedocs1
                    };
                    string jsonbody = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据删除请求:" + jsonbody);
                    //'返回信息
                    string resData = COSystemLib.Base.DoHttpPost.DoPost(jsonbody, baseurl, "text/xml");
                    // As with updates, the reply is only logged and no row is flagged.
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送数据删除返回:" + resData);
                }
            }
        }

        //推送收费记录(允许追加)
       public void DataSyncCWToThirdInterfaceChargeInsert()
        {
            COSystemLib.Ado.SystemParamValue loadParam = new COSystemLib.Ado.SystemParamValue();
            string baseurl = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "1"));
            if (baseurl == "")
                return;
            
            string sql = "";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            // When called from the insert path, this reads the timestamp the update push has just
            // overwritten with the current time.
            string lastUpdateTime = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "2"));
            string where = "";
            if (lastUpdateTime != "")
            {
                where += " and a.UpdateTime>='" + lastUpdateTime.Replace("'", "''") + "'";
            }

            // businessdate is the server's current time to the minute, the same for every row.
            // ssmny sums only payments that are entered, not cancelled and day-closed, and is 0
            // when none match. For example, qualifying payments of 100 and 50 plus a cancelled 30
            // give 150. jfnf and jfyf are the year and month of CalcStartDate. Rows must be
            // checked, checked in the current calendar year, and not yet pushed.
            sql = @"select convert(varchar(16),GETDATE(),120) businessdate, a.ID as id,
a.HouseID as housedocsid,a.ChargeItemID as expenseitemid,a.ActualChargeSum as ysmny,
isnull(b.ChargePaid,0) as ssmny,YEAR(a.CalcStartDate) jfnf,MONTH(a.CalcStartDate) jfyf
from Wygl_Charge_CustomerChargeDetail a with(nolock)
left join
(
	select a.ChargeDetailID,Sum(a.ChargePaid)ChargePaid
	from Wygl_Charge_ChargePayment a with(nolock)
	where a.IsEnterAccount=1 and a.IsCanceled=0 and a.IsDayClosing=1
	group by a.ChargeDetailID
)b on a.ID=b.ChargeDetailID
where a.IsCheck=1 and YEAR(a.CheckDate)=YEAR(GETDATE())
and a.IsPush=0";

            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt1);
            List<ChargeClass> lstcharge = new List<ChargeClass>();
            // Each detail row becomes one ChargeClass with all values as strings; with no rows the
            // method returns before building any request.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    ChargeClass ackinventory = new ChargeClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        businessdate = COSystemLib.Base.PublicFuction.CNullToStr(dr["businessdate"]),
                        housedocsid = COSystemLib.Base.PublicFuction.CNullToStr(dr["housedocsid"]),
                        expenseitemid = COSystemLib.Base.PublicFuction.CNullToStr(dr["expenseitemid"]),
                        ysmny = COSystemLib.Base.PublicFuction.CNullToStr(dr["ysmny"]),
                        ssmny = COSystemLib.Base.PublicFuction.CNullToStr(dr["ssmny"]),
                        jfnf = COSystemLib.Base.PublicFuction.CNullToStr(dr["jfnf"]),
                        jfyf = COSystemLib.Base.PublicFuction.CNullToStr(dr["jfyf"])
                    };
                    lstcharge.Add(ackinventory);
                }
            }
            else
                return;

            //如果对象不为空才推送到BS, 防止空对象
            if (lstcharge != null && lstcharge.Count > 0)
            {
                int rowsCount = lstcharge.Count;//总记录数，行数
                // Same ceiling division by 1000 as the house batches: 1001 records give 2 pages,
                // the second holding one record.
                int page = lstcharge.Count % 1000 > 0 ? lstcharge.Count / 1000 + 1 : lstcharge.Count / 1000;//总记录数/每页行数，得到总页数
                for (int i = 0; i < page; i++)
                {
                    List<ChargeClass> lstcharge1 = new List<ChargeClass>();
                    for (int j = i * 1000; j < (i + 1) * 1000 && j < lstcharge.Count; j++)
                    {
                        lstcharge1.Add(lstcharge[j]);
                    }

                    // The charge request sets only strtus and data; no type value is set here.
                    RequestChargeJson requestbody = new RequestChargeJson
                    {
                        strtus = "insert",
                        data = lstcharge1
                    };
                    string jsonbody = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送财务数据新增请求:" + jsonbody);
                    //'返回信息
                    string resData = COSystemLib.Base.DoHttpPost.DoPost(jsonbody, baseurl, "text/xml");
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送财务数据新增返回:" + resData);
                    //成功将Y修改为已推送
                    ReturnThirdMsg retMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnThirdMsg>(resData);
                    // A "Y" reply flags only this page's details. Other pages, and pages with any
                    // other reply, stay at IsPush=0 for the next run.
                    if (retMsg.code == "Y")
                    {
                        string ids = "";
                        if (lstcharge1 != null && lstcharge1.Count > 0)
                        {
                            for (int j = 0; j < lstcharge1.Count; j++)
                            {
                                ids += lstcharge1[j].id + ",";
                            }
                            ids = ids.TrimEnd(',');

                            // The ids are the detail IDs read by the select above, joined as a
                            // comma list.
                            sql = "update Wygl_Charge_CustomerChargeDetail set IsPush=1 where ID in(" + ids + ")";
                            COSystemLib.DataSource.Execute(sql, null);
                        }
                    }
                }
            }
        }

        //推送收费记录(允许更新)
       public void DataSyncCWToThirdInterfaceChargeUpdate()
        {
            COSystemLib.Ado.SystemParamValue loadParam = new COSystemLib.Ado.SystemParamValue();
            string baseurl = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "1"));
            if (baseurl == "")
                return;

            string sql = "";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            // The stored timestamp limits which already-pushed details are resent.
            string lastUpdateTime = COSystemLib.Base.PublicFuction.CNullToStr((object)loadParam.getParamValue("303502574", "2"));
            string where = "";
            if (lastUpdateTime != "")
            {
                where += " and a.UpdateTime>='" + lastUpdateTime.Replace("'", "''") + "'";
            }

            // Without a stored timestamp there is no window, and the method sends nothing.
            if (string.IsNullOrEmpty(where))
                return;

            // The projection is the same as in the charge insert query, restricted to details
            // already pushed whose UpdateTime is at or after the stored timestamp.
            sql = @"select convert(varchar(16),GETDATE(),120) businessdate, a.ID as id,
a.HouseID as housedocsid,a.ChargeItemID as expenseitemid,a.ActualChargeSum as ysmny,
isnull(b.ChargePaid,0) as ssmny,YEAR(a.CalcStartDate) jfnf,MONTH(a.CalcStartDate) jfyf
from Wygl_Charge_CustomerChargeDetail a with(nolock)
left join
(
	select a.ChargeDetailID,Sum(a.ChargePaid)ChargePaid
	from Wygl_Charge_ChargePayment a with(nolock)
	where a.IsEnterAccount=1 and a.IsCanceled=0 and a.IsDayClosing=1
	group by a.ChargeDetailID
)b on a.ID=b.ChargeDetailID
where a.IsCheck=1 and YEAR(a.CheckDate)=YEAR(GETDATE())
and a.IsPush=1 {0}";
            // The " and a.UpdateTime>=..." filter lands in {0} after the IsPush=1 condition.
            sql = string.Format(sql, where);

            dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt1);
            List<ChargeClass> lstcharge = new List<ChargeClass>();
            // When no pushed detail changed within the window, the method returns before posting.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt1.Rows)
                {
                    ChargeClass ackinventory = new ChargeClass
                    {
                        id = COSystemLib.Base.PublicFuction.CNullToStr(dr["id"]),
                        businessdate = COSystemLib.Base.PublicFuction.CNullToStr(dr["businessdate"]),
                        housedocsid = COSystemLib.Base.PublicFuction.CNullToStr(dr["housedocsid"]),
                        expenseitemid = COSystemLib.Base.PublicFuction.CNullToStr(dr["expenseitemid"]),
                        ysmny = COSystemLib.Base.PublicFuction.CNullToStr(dr["ysmny"]),
                        ssmny = COSystemLib.Base.PublicFuction.CNullToStr(dr["ssmny"]),
                        jfnf = COSystemLib.Base.PublicFuction.CNullToStr(dr["jfnf"]),
                        jfyf = COSystemLib.Base.PublicFuction.CNullToStr(dr["jfyf"])
                    };
                    lstcharge.Add(ackinventory);
                }
            }
            else
                return;

            //如果对象不为空才推送到BS, 防止空对象
            if (lstcharge != null && lstcharge.Count > 0)
            {
                int rowsCount = lstcharge.Count;//总记录数，行数
                int page = lstcharge.Count % 1000 > 0 ? lstcharge.Count / 1000 + 1 : lstcharge.Count / 1000;//总记录数/每页行数，得到总页数
                for (int i = 0; i < page; i++)
                {
                    List<ChargeClass> lstcharge1 = new List<ChargeClass>();
                    for (int j = i * 1000; j < (i + 1) * 1000 && j < lstcharge.Count; j++)
                    {
                        lstcharge1.Add(lstcharge[j]);
                    }

                    // Changed details go out with strtus "update" in pages of up to 1000.
                    RequestChargeJson requestbody = new RequestChargeJson
                    {
                        strtus = "update",
                        data = lstcharge1
                    };
                    string jsonbody = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送财务数据修改请求:" + jsonbody);
                    //'返回信息
                    string resData = COSystemLib.Base.DoHttpPost.DoPost(jsonbody, baseurl, "text/xml");
                    // The reply is only logged; this method changes no flag and does not move the
                    // timestamp.
                    new COSystemLib.Ado.SystemOperationLog().add("SyncDefdocService接口推送财务数据修改返回:" + resData);
                }
            }
        }
    }
}
