/*
 * Serves a sales map over a property hierarchy stored in CRM_HouseInfo, where each row points to
 * its parent through ParentID and ResKind gives the node's kind. Most public methods build or
 * request a query, turn the rows of the resulting DataTable into entity objects, and wrap them in
 * a ResponseData whose code starts as "0000" and becomes "4000" when any exception is thrown. Room
 * status is stored as a string of '0'/'1' flags, which the shared static salesDao turns into a
 * status name, and that name picks a color that ColorHx16toRGB converts to an "{R,G,B,A}" string.
 * A specialPermission of 1 or 2 folds status names into coarser groups and hides owner and price
 * data from users not tied to the sale. GetAllLevels recursively nests rooms under a node, taking
 * them from one flat table.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Text;
using System.Windows.Forms;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.Sales;
using HumanResourceLib;
using ObteLix.Mobile;
using System.Collections.Generic;
using System.Drawing;
using ObteLix.Sales.SalesMap;
using SydeBex.Entity.System;
namespace SydeBex
{
    /// <summary>
    /// Holds no per-instance state: every method works from its arguments, the database and the
    /// static salesDao field.
    /// </summary>
    public class HouseTree
    {
        /// <summary>
        /// Shared by all instances and calls. It supplies the status-name conversion, the status
        /// color table, the business-user lookups and several prepared queries that the methods
        /// below rely on.
        /// </summary>
        private static readonly SalesMapDao salesDao = new SalesMapDao();
        
        
        /// <summary>
        /// 分期一期按楼幢查询房屋结构树
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="level"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="LastUpdateDateTime"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResponseData GetHouseTreeList(int projectId, int level, int pageSize = 0, int pageIndex = 0, string LastUpdateDateTime = "", Int64 userID = 0)
        {
            // Builds one T-SQL batch. A recursive CTE named cte starts from the anchor node or
            // nodes and walks down through ParentID. A final select then keeps only the nodes
            // whose ResKind equals level, and may page them.
            StringBuilder strSql = new StringBuilder(" ");
            // A projectId of 0 means start from the top. The anchor rows are then the nodes with
            // ParentID = 0 that operator userID is assigned to in CRM_OperatorHouse, so the
            // permission check is built into the anchor.
            if (projectId == 0)
            {
                strSql.Append(";with cte as(\r\n");
                strSql.AppendFormat(@"select ID,ResKind,ParentID,ResName,HouseName,HouseShortName,AncestorID,[Level],OrderStr,UnSaledCount,SaledCount,SubHouseID,MYName,MYGUID,LastUpdateDateTime from CRM_HouseInfo  with(nolock)  where ID in (select HouseID from CRM_OperatorHouse with(nolock)  where OperatorCode=" + userID + " ) and ParentID = {0}  and isnull(IsDelete,0)!=1\r\n", projectId);
            }
            else
            {
                // For a specific node, access is granted when the operator is assigned to the node
                // or to any of its ancestors. cte2 walks upward (b.ID = c.ParentID) from
                // projectId, and #House stores the whole chain.
                strSql.Append("  create table #House(ID\tbigint,ParentID bigint);  ");
                strSql.Append("  ;with cte2 as ( select ID,ParentID from CRM_HouseInfo with (nolock) where ID=" + projectId + "  ");
                strSql.Append("  union all    select b.ID,b.ParentID from CRM_HouseInfo b   with (nolock)   ");
                strSql.Append(" inner join cte2 c on b.ID = c.ParentID ) ");
                strSql.Append("  insert #House select ID,ParentID from cte2;  ");
                // The IF guards only the next statement, the CTE query. If the operator holds no
                // node in the chain, that query does not run and no result set is produced.
                // Example: an operator assigned to a building passes for a unit under it, because
                // the building is in #House.
                strSql.Append("  if exists(select top 1 1 from CRM_OperatorHouse with(nolock) where OperatorCode=" + userID + " and HouseID in (select ID from #House ) ) ");
                strSql.Append("  with cte as(\r\n");
                // The anchor is the requested node itself, unless IsDelete is 1. A null IsDelete
                // counts as not deleted.
                strSql.AppendFormat(@"select ID,ResKind,ParentID,ResName,HouseName,HouseShortName,AncestorID,[Level],OrderStr,UnSaledCount,SaledCount,SubHouseID,MYName,MYGUID,LastUpdateDateTime from CRM_HouseInfo  with(nolock)  where  ID = {0}  and isnull(IsDelete,0)!=1\r\n", projectId);
            }
            DateTime dtTime;
            // This filter goes only into the anchor's WHERE. With a date, the tree is walked only
            // when the anchor itself was updated at or after it. Descendants are tested by the
            // same condition on the final select further down. An empty or unparsable
            // LastUpdateDateTime adds no filter.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(LastUpdateDateTime)) && DateTime.TryParse(PublicFuction.CNullToStr(LastUpdateDateTime), out dtTime))//时间不为空
            {
                strSql.AppendFormat(" AND LastUpdateDateTime>='{0}' ", PublicFuction.CNullToDateString(dtTime));
            }

            // The recursive member adds, on each pass, the rows whose ParentID is already in cte.
            // The CTE therefore ends with the anchor and all its descendants, and this member
            // applies no IsDelete test.
            strSql.Append("union all\r\n");
            strSql.Append("select aa.ID,aa.ResKind,aa.ParentID,aa.ResName,aa.HouseName,aa.HouseShortName,aa.AncestorID,aa.[Level],aa.OrderStr,aa.UnSaledCount,aa.SaledCount,aa.SubHouseID,aa.MYName,aa.MYGUID,aa.LastUpdateDateTime from CRM_HouseInfo aa  with(nolock) \r\n");
            strSql.Append("inner join cte bb on aa.ParentID = bb.ID\r\n");
            strSql.Append(")\r\n");
            // When paging, the final select is wrapped in a derived table so that the RowID
            // produced by ROW_NUMBER can be filtered.
            if (pageIndex > 0)
            {
                strSql.Append("select * from(\r\n");
            }
            strSql.Append("select c.ID,c.ResKind,c.ParentID,c.ResName,c.HouseName,c.HouseShortName,c.[Level],\r\n");
            // HasChildCount counts every CRM_HouseInfo row whose ParentID is the node, so a value
            // above 0 marks the node as expandable. BelongFloor comes from the room row joined on
            // HouseID and is 0 for nodes without one.
            strSql.Append("(select COUNT(*) from CRM_HouseInfo  with(nolock)  where ParentID = c.ID) as HasChildCount,isnull(d.BelongFloor,0) as BelongFloor \r\n");
            strSql.Append(",c.UnSaledCount \r\n");
            strSql.Append(",c.SaledCount,c.SubHouseID,c.MYName,c.MYGUID,c.LastUpdateDateTime \r\n");
            if (pageIndex > 0)
            {
                // RowID numbers the level-filtered rows 1, 2, 3 and so on in OrderStr order, which
                // fixes the page each row lands on.
                strSql.Append(",ROW_NUMBER()OVER(order by c.OrderStr) RowID \r\n");
                strSql.Append("from cte c\r\n");
            }
            else
            {
                strSql.Append("from cte c\r\n");
            }
            strSql.Append("left join crm_roominfo d  with(nolock)  on c.Id = d.HouseID\r\n");
            // Only nodes of the requested kind are returned, from anywhere in the walked subtree.
            // The level argument is compared with ResKind, not with the Level column.
            strSql.AppendFormat("where c.ResKind = {0}\r\n", level);
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(LastUpdateDateTime)) && DateTime.TryParse(PublicFuction.CNullToStr(LastUpdateDateTime), out dtTime))//时间不为空
            {
                strSql.AppendFormat(" AND c.LastUpdateDateTime>='{0}' ", PublicFuction.CNullToDateString(dtTime));
            }
            if (pageIndex > 0)
            {
                // A pageSize of 0 falls back to 500. The rows kept satisfy (pageIndex-1)*pageSize
                // < RowID <= pageIndex*pageSize. For pageIndex 3 and pageSize 500, that is RowID
                // 1001 to 1500. A pageIndex of 0 or less returns every row ordered by OrderStr.
                if (pageSize == 0) pageSize = 500;
                strSql.Append(" )gb where gb.RowID>" + ((pageIndex - 1) * pageSize) + " and gb.RowID<=" + (pageIndex * pageSize));
            }
            else
            {
                strSql.Append("order by c.OrderStr");
            }
            DataTable dt = new DataTable();
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
           
            // The response starts as a success and is overwritten only in the catch. An empty
            // result therefore still reports "0000", with no records.
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                // DataSource.Query fills dt with the batch result. Any database or conversion
                // error from here on jumps to the catch, and items already added to Record stay
                // there.
                DataSource.Query(strSql.ToString(), null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HouseTreeEntity item = new HouseTreeEntity();
                        item.HouseID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);//房屋ID
                        item.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);//房屋名称
                        item.HouseShortName = PublicFuction.CNullToStr(dt.Rows[i]["HouseShortName"]);//房屋简称
                        // The entity fields do not match the column names. ResName fills
                        // HouseName, while the HouseName column fills AncestorName.
                        item.AncestorName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);//房屋全称
                        item.Reskind = PublicFuction.CNullToInt(dt.Rows[i]["ResKind"]);//房屋类型
                        item.ParentID = PublicFuction.CNullToInt(dt.Rows[i]["ParentID"]);
                        item.Layer = PublicFuction.CNullToInt(dt.Rows[i]["Level"]);
                        item.HasChildren = PublicFuction.CNullToInt(dt.Rows[i]["HasChildCount"]);//有没有子结点
                        item.BelongFloor = PublicFuction.CNullToInt(dt.Rows[i]["BelongFloor"]);//楼层

                        int unSaledCount = PublicFuction.CNullToInt(dt.Rows[i]["UnSaledCount"]);
                        int saledCount = PublicFuction.CNullToInt(dt.Rows[i]["SaledCount"]);

                        item.UnSaledCount = unSaledCount;//未售数
                        item.SaledCount = saledCount;//已售数
                        item.SubHouseID = PublicFuction.CNullToInt64(dt.Rows[i]["SubHouseID"]);//其它子结点

                        // A node counts as fully sold only when it has no unsold units and at
                        // least one sold unit. For example, 0 unsold and 5 sold gives 1, while 0
                        // and 0 gives 0.
                        if (unSaledCount == 0 && saledCount > 0)
                        {
                            item.IsAllSaled = 1;//全部售出
                        }
                        else
                        {
                            item.IsAllSaled = 0;
                        }
                        item.MYName = PublicFuction.CNullToStr(dt.Rows[i]["MYName"]);//商品名称
                        item.MYGUID = PublicFuction.CNullToStr(dt.Rows[i]["MYGUID"]);//MYID
                        item.LastUpdateDateTime = PublicFuction.CNullToDateString(dt.Rows[i]["LastUpdateDateTime"]);//更新时间

                        resp.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception turns the whole response into a failure with code "4000". The
                // exception itself is not passed to the caller.
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }
       
        /// <summary>
        /// 分期一按具体结点查子孙结点
        /// </summary>
        /// <param name="hi"></param>
        /// <param name="specialPermission"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData GetChildHouseTreeList(HouseInfoEntity hi, int specialPermission, Int64 userId)
        {
            // Returns the direct children of hi.HouseID, plus the node itself unless hi.IsNoSelf
            // is 1. Each entry carries its sale status, owner and price data that may be masked,
            // and, for kind-4 nodes, the rooms nested beneath them.
            StringBuilder strSql = new StringBuilder(256);
            // This is the same ancestor-chain permission check as in GetHouseTreeList. The select
            // below runs only if userId is assigned to hi.HouseID or to one of its ancestors.
            strSql.Append("  create table #House(ID\tbigint,ParentID bigint);  ");
            // cte2 walks upward from the node through ParentID, so #House ends up holding the node
            // and every ancestor.
            strSql.Append("  ;with cte2 as ( select ID,ParentID from CRM_HouseInfo with (nolock) where ID=" + hi.HouseID + "  ");
            strSql.Append("  union all    select b.ID,b.ParentID from CRM_HouseInfo b   with (nolock)   ");
            strSql.Append(" inner join cte2 c on b.ID = c.ParentID ) ");
            strSql.Append("  insert #House select ID,ParentID from cte2;  ");
            // The IF guards the single select that follows. That select left-joins the room row,
            // the room's precinct, the active sales documents h1 to h5 (not canceled, BStatus 0)
            // and rental and move-in records. Their columns later reach the salesDao helpers
            // together with dt and a row index.
            strSql.Append("  if exists(select top 1 1 from CRM_OperatorHouse with(nolock) where OperatorCode=" + userId + " and HouseID in (select ID from #House ) ) ");
            // DeepestNode is 1 for ResKind 5 to 9 and 0 otherwise. SecDeepestNode is 1 when the
            // node has a child of kind 5 to 9 and no child of kind 1 to 4, 10 or 11; a node with
            // children from both groups gets 0. The CASE columns prefixed with n turn codes and
            // dates into display text, and a date not after 1900-01-01 shows as empty.
            strSql.Append(@"select a.ID,a.ResName,a.HouseName,a.HouseShortName,a.[Level],a.ResKind,a.ParentID,
isnull(b.HouseStatus,'') as HouseStatus,isnull(b.RoomStatus,'') as RoomStatus,isnull(d.CustomerName,'') as [Owner],
isnull(b.FloorSpace,0) as FloorSpace,ISNULL(b.SalesArea,0) as SalesArea,ISNULL(b.ChargeArea,0) as ChargeArea,
ISNULL(b.HousePrice,0) as HousePrice,isnull(b.BelongFloor,0) as BelongFloor,
isnull(b.TotalSum,0) as TotalSum,isnull(c.ID,0) as ContractId,
case a.Reskind
when 5 then 1
when 6 then 1
when 7 then 1
when 8 then 1
when 9 then 1
else 0 end as DeepestNode,
ISNULL(h1.OpUserId,0) as SaleControlUserId,
isnull(h2.OpUserId,0) as ObligateUserId ,
isnull(h3.OpUserId,0) as SmallReserveUserId,
isnull(h4.OpUserId,0) as ReserveUserId,
isnull(h5.OpUserId,0) as ContractUserId,
isnull(h1.SaleControlUserID,0) as SaleControlDealUserID,
isnull(h2.ObligateUserID,0) as ObligateDealUserId,
isnull(h3.SmallReserveUserID,0) as SmallReserveDealUserID,
isnull(h4.ReserveUserID,0) as ReserveDealUserID,
isnull(h5.ContractUserID,0) as ContractDealUserID,	
ISNULL(h1.ID,0) as SaleControlId,
isnull(h2.ID,0) as ObligateId,
isnull(h3.ID,0) as SmallReserveId,
isnull(h4.ID,0) as ReserveId,
isnull(h5.ID,0) as ContractId,
case when exists(select 1 from CRM_HouseInfo where ParentID = a.ID and ResKind in(1,2,3,4,10,11))
then 0
when exists(select 1 from CRM_HouseInfo where ParentID = a.ID and ResKind in(5,6,7,8,9))
then 1
else 0 end as SecDeepestNode,
ISNULL(b.SalesMainHouseID,0) AS SalesMainHouseID,
ISNULL(b.SalesRelation,0) AS SalesRelation, 
ISNULL(a.SubHouseID,0) AS SubHouseID, 
case when aa.ProjectKind=1 then '住宅' when aa.ProjectKind=2 then '非住宅' else '' end as nProjectKind, 
case when a.IsHandOver=1 then '未交付' when a.IsHandOver=2 then '已交付' when a.IsHandOver=3 then '已退出' else '' end as nIsHandOver, 
case when convert(datetime,a.DeliverDate)>'1900-01-01' then convert(varchar(10),a.DeliverDate,120) else '' end as nDeliverDate, 
case when convert(datetime,mm.MoveInDate)>'1900-01-01' then convert(varchar(10),mm.MoveInDate,120) else '' end as nMoveInDate, 
case when a.DecorationType=0 then '毛胚' when a.DecorationType=1 then '精装' else '' end as nDecorationTypeName, 
case when convert(datetime,wts.ContractDate)>'1900-01-01' then convert(varchar(10),wts.ContractDate,120) else '' end as nContractDate, 
case when convert(datetime,wts.NewContractDate)>'1900-01-01' then convert(varchar(10),wts.NewContractDate,120) else '' end as nNewContractDate, 
case when wts.ID is not null then '已出售' else '未出售' end as nSaleType, 
case when convert(datetime,rm.MoveInDate)>'1900-01-01' then convert(varchar(10),rm.MoveInDate,120) else '' end as nRentMoveInDate, 
case when convert(datetime,rrc.BeginDate)>'1900-01-01' then convert(varchar(10),rrc.BeginDate,120) else '' end as nRentBeginDate,  
case when convert(datetime,rrc.EndDate)>'1900-01-01' then convert(varchar(10),rrc.EndDate,120) else '' end as nRentEndDate, 
a.HouseShortName as nHouseShortName, 
rd.RoomDetailName nRoomDetailName, 
a.LastUpdateDateTime, 
ISNULL(a.MainDataCode,'') MainDataCode, 
ISNULL(a.PreSaleNo,'') PreSaleNo 
 ,ISNULL(a.MYName,'') MYName,ISNULL(a.MYGUID,'') MYGUID 
 ,ISNULL(b.RoomStatus,'0000000000') CrmRoomStatus,dbo.F_GetRoomStatusNew(ISNULL(b.RoomStatus,'0000000000')) CrmRoomStatusName 
 ,ISNULL(b.HouseType,'') HouseType,ISNULL(pv.ParamValueName,'') HouseTypeName 
from CRM_HouseInfo a with(nolock) 
left join Wygl_Tenement_MoveInMaster mm with(nolock) on mm.HouseID=a.ID and mm.MoveInFlag=0 
left join Wygl_Tenement_RentMaster rm with(nolock) on rm.HouseID=a.ID and rm.IsCeased=1 
left join Wygl_Tenement_Sales wts with(nolock) on wts.HouseID=a.ID and wts.TenementStatus=1 
left join CRM_RoomInfo b with(nolock) on a.ID = b.HouseID 
left join CRM_RoomDetail rd with(nolock) on rd.ID=b.RoomDetailID 
left join CRM_HouseInfo aa with(nolock) on aa.ID = b.PrecinctID 
left join Sales_Contract c with(nolock) on c.HouseID = a.ID and c.IsCanceled = 0 and c.BStatus = 0
left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID = c.CustomerID
left join Sales_SaleControl h1 with(nolock) on h1.HouseID = b.HouseID and h1.IsCanceled = 0 and h1.BStatus = 0
left join Sales_Obligate h2 with(nolock) on h2.HouseID = b.HouseID and h2.IsCanceled = 0 and h2.BStatus = 0 and h2.IsUnDo = 0
left join Sales_SmallReserve h3 with(nolock) on h3.HouseID = b.HouseID and h3.IsCanceled = 0 and h3.BStatus = 0
left join Sales_Reserve h4 with(nolock) on h4.HouseID = b.HouseID and h4.IsCanceled = 0 and h4.BStatus = 0
left join Sales_Contract h5 with(nolock) on h5.HouseID = b.HouseID and h5.IsCanceled = 0 and h5.BStatus = 0
left join System_ParamValue pv with(nolock) on pv.ParamTypeID = '1019' and pv.ParamValue = b.HouseType 
left join Wygl_Rent_RentContractHouse rrch with(nolock) on a.id = rrch.HouseID 
left join Wygl_Rent_RentContract rrc with(nolock)  on rrc.ID = rrch.ContractID and rrc.ContractStatus=2 
");
            // When IsNoSelf is 1, only the children are returned. Any other value also returns the
            // node itself through the a.ID match.
            if (hi.IsNoSelf == 1)
            {
                strSql.AppendFormat("where 1=1 and isnull(a.IsDelete,0)!=1 and a.ParentID = {0}   ", hi.HouseID);
            }
            else
            {
                strSql.AppendFormat("where 1=1 and isnull(a.IsDelete,0)!=1 and (a.ParentID = {0} or a.ID = {0})  ", hi.HouseID);
            }
            DateTime dtTime;
            // As in GetHouseTreeList, an empty or unparsable date adds no filter. A valid date
            // keeps only rows updated at or after it.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(hi.LastUpdateDateTime)) && DateTime.TryParse(PublicFuction.CNullToStr(hi.LastUpdateDateTime), out dtTime))//时间不为空
            {
                strSql.AppendFormat(" AND a.LastUpdateDateTime>='{0}' ", PublicFuction.CNullToDateString(dtTime));
            }
            strSql.Append(" order by a.orderstr ");
            DataTable dt = new DataTable();
            DataTable dtBllInfo = new DataTable();
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
           
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                // The color table is keyed by status name and fetched with a fixed argument. It is
                // loaded before the query and shared by every row and by GetAllLevels.
                Dictionary<string, string> dicColor = salesDao.GetRoomStatusColor(25051515);
              
                // A HouseID of 0 or less skips the query. dt then stays empty and the response is
                // a success with no records.
                if (hi.HouseID > 0) DataSource.Query(strSql.ToString(), null, dt);
                bool IsVisibleUserInfo = true;
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The first pass only checks whether any returned row is of kind 4. If so, the
                    // room table is loaded once for the whole node rather than once per kind-4
                    // row.
                    int flag = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[i]["ResKind"]) == 4)
                        {
                            flag = 1;
                            break;
                        }
                    }
                    if (flag == 1)
                    {
                        // When the date is empty or invalid, TryParse leaves dtTime at
                        // DateTime.MinValue, and that value is what gets formatted and passed on.
                        // In the query above, such a date simply added no filter.
                        DateTime.TryParse(PublicFuction.CNullToStr(hi.LastUpdateDateTime), out dtTime);
                        // The room table is fetched for hi.HouseID. GetAllLevels later picks each
                        // kind-4 row's children out of this one table by ParentID.
                        dtBllInfo = salesDao.GetHouseRoomTable(hi.HouseID, PublicFuction.CNullToDateString(dtTime));
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HouseInfoEntity item = new HouseInfoEntity();

                        item.HouseID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        item.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);
                        item.AncestorName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        item.HouseShortName = PublicFuction.CNullToStr(dt.Rows[i]["HouseShortName"]);
                        item.Reskind = PublicFuction.CNullToInt(dt.Rows[i]["ResKind"]);
                        item.nHouseShortName = PublicFuction.CNullToStr(dt.Rows[i]["nHouseShortName"]);//房屋简称
                        item.nRoomDetailName = PublicFuction.CNullToStr(dt.Rows[i]["nRoomDetailName"]);//户室
                        item.nRentMoveInDate = PublicFuction.CNullToStr(dt.Rows[i]["nRentMoveInDate"]);//出租入伙日期
                        item.nSaleType = PublicFuction.CNullToStr(dt.Rows[i]["nSaleType"]);//是否出售
                        item.nNewContractDate = PublicFuction.CNullToStr(dt.Rows[i]["nNewContractDate"]);//新合同签订日期
                        item.nContractDate = PublicFuction.CNullToStr(dt.Rows[i]["nContractDate"]);//合同签订日期
                        item.nDecorationTypeName = PublicFuction.CNullToStr(dt.Rows[i]["nDecorationTypeName"]);//精装方式
                        item.nMoveInDate = PublicFuction.CNullToStr(dt.Rows[i]["nMoveInDate"]);//入伙日期
                        item.nDeliverDate = PublicFuction.CNullToStr(dt.Rows[i]["nDeliverDate"]);//交付日期
                        item.nIsHandOver = PublicFuction.CNullToStr(dt.Rows[i]["nIsHandOver"]);//交付标志
                        item.nProjectKind = PublicFuction.CNullToStr(dt.Rows[i]["nProjectKind"]);//产品类型

                        // Reset for each row, since an earlier sold row may have hidden its data.
                        IsVisibleUserInfo = true;
                        string houseStatus = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatus"]);
                        // When the current company ID is 45, the RoomStatus column replaces
                        // HouseStatus as the flag string that decides the status name.
                        if (SystemCompany.Company.CompanyID == 45)
                        {
                            houseStatus = PublicFuction.CNullToStr(dt.Rows[i]["RoomStatus"]);
                        }
                        string roomStatus = salesDao.ToRoomStatus(houseStatus);
                        // The dictionary indexer throws KeyNotFoundException when no color exists
                        // for roomStatus. That exits the loop, the catch marks the response as
                        // failed, and rows already built stay in Record.
                        Color color = ColorHx16toRGB(dicColor[roomStatus]);
                        // The business operator, deal user and document ID are read from row i for
                        // the detailed status, before the status is folded below.
                        int bllUserId = salesDao.GetBllOperUserId(roomStatus, dt, i);
                        int bllDealUserId = salesDao.GetBllDealUserId(roomStatus, dt, i);
                        int bllId = salesDao.GetBllId(roomStatus, dt, i);

                        // Permission 1 folds everything into two states: 未售 (unsold) becomes 可售
                        // (for sale), and every other status, 暂不可售 included, becomes 已售 (sold).
                        // For sold rows, owner, price and total are hidden unless userId is the
                        // operator or the deal user of the business record.
                        if (specialPermission == 1)
                        {
                            roomStatus = roomStatus == "未售" ? "可售" : "已售";
                            item.RoomStatus = roomStatus;
                            item.RoomStatusName = roomStatus;
                            if (roomStatus == "可售")
                            {
                                color = ColorHx16toRGB(dicColor["未售"]);
                            }
                            else
                            {
                                color = ColorHx16toRGB(dicColor["签约"]);
                                if (bllUserId != userId && bllDealUserId != userId) IsVisibleUserInfo = false;
                            }
                        }
                        else if (specialPermission == 2)
                        {
                            // Permission 2 maps the detailed statuses to display states. 签约, 保留,
                            // 销控 and 暂不可售 become 已售; 认购 and 预定 become 预定; 小订 and 认筹 become 小订; 未售
                            // becomes 可售. A status outside this list, such as 交付, keeps its name
                            // and falls into the final else below.
                            if (roomStatus == "签约")
                            {
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "认购" || roomStatus == "预定")
                            {
                                roomStatus = "预定";
                            }
                            else if (roomStatus == "小订" || roomStatus == "认筹")
                            {
                                roomStatus = "小订";
                            }
                            else if (roomStatus == "保留")
                            {
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "销控")
                            {
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "暂不可售")
                            {
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "未售")
                            {
                                roomStatus = "可售";
                            }
                            item.RoomStatus = roomStatus;
                            item.RoomStatusName = roomStatus;
                            // Only 可售 rows get the unsold color. 小订 and 预定 get their own colors
                            // and keep owner and price visible. Everything else, including an
                            // unmapped name like 交付, takes the 签约 color and hides data from users
                            // not tied to the sale.
                            if (roomStatus == "可售")
                            {
                                color = ColorHx16toRGB(dicColor["未售"]);
                            }
                            else if (roomStatus == "小订")
                            {
                                // ColorHx16toRGB already turns bad color strings into black, so
                                // this catch fires only when the dictionary has no 小订 key, and the
                                // 认筹 color is used instead. If the 认筹 key is missing as well, the
                                // exception reaches the outer catch.
                                try
                                {
                                    color = ColorHx16toRGB(dicColor["小订"]);
                                }
                                catch
                                {
                                    color = ColorHx16toRGB(dicColor["认筹"]);
                                }
                            }
                            else if (roomStatus == "预定")
                            {
                                // The same fallback applies to the reservation state: 预定 is tried
                                // first, then 认购.
                                try
                                {
                                    color = ColorHx16toRGB(dicColor["预定"]);
                                }
                                catch
                                {
                                    color = ColorHx16toRGB(dicColor["认购"]);
                                }
                            }
                            else
                            {
                                color = ColorHx16toRGB(dicColor["签约"]);
                                if (bllUserId != userId && bllDealUserId != userId) IsVisibleUserInfo = false;
                            }
                        }
                        else
                        {
                            // Without special permission, the trimmed raw flag string is returned
                            // next to the status name. The color stays the one picked from the
                            // unfolded status, and no data is hidden.
                            item.RoomStatus = houseStatus.Trim();
                            item.RoomStatusName = roomStatus;
                        }
                        // Formats the color as "{R,G,B,A}". The braces are joined onto the first
                        // and last arguments instead of sitting in the format string, where they
                        // would need escaping. A stored "#FF0000" gives "{255,0,0,255}".
                        item.RoomStatusColor = string.Format("{0},{1},{2},{3}", "{" + color.R, color.G, color.B, color.A + "}");
                        // Hidden values become an empty owner and "0" for price and total. Areas
                        // and floor are always shown.
                        item.Owner = IsVisibleUserInfo ? PublicFuction.CNullToStr(dt.Rows[i]["Owner"]) : "";
                        item.FloorSpace = PublicFuction.CNullToStr(dt.Rows[i]["FloorSpace"]);
                        item.SalesArea = PublicFuction.CNullToStr(dt.Rows[i]["SalesArea"]);
                        item.ChargeArea = PublicFuction.CNullToStr(dt.Rows[i]["ChargeArea"]);//收费面积
                        item.HousePrice = IsVisibleUserInfo ? PublicFuction.CNullToStr(dt.Rows[i]["HousePrice"]) : "0";
                        item.BelongFloor = PublicFuction.CNullToStr(dt.Rows[i]["BelongFloor"]);//楼层
                        item.TotalSum = IsVisibleUserInfo ? PublicFuction.CNullToStr(dt.Rows[i]["TotalSum"]) : "0";
                        item.Level = PublicFuction.CNullToInt(dt.Rows[i]["Level"]);
                        item.ContractID = PublicFuction.CNullToStr(dt.Rows[i]["ContractId"]);
                        item.BllId = bllId;
                        item.BllUserId = bllUserId;
                        item.DeepestNode = PublicFuction.CNullToInt(dt.Rows[i]["DeepestNode"]);
                        item.SecDeepestNode = PublicFuction.CNullToInt(dt.Rows[i]["SecDeepestNode"]);
                        item.SalesMainHouseID = PublicFuction.CNullToInt(dt.Rows[i]["SalesMainHouseID"]);
                        item.SalesRelation = PublicFuction.CNullToStr(dt.Rows[i]["SalesRelation"]);
                        item.SubHouseID = PublicFuction.CNullToInt64(dt.Rows[i]["SubHouseID"]);
                        item.MainDataCode = PublicFuction.CNullToStr(dt.Rows[i]["MainDataCode"]);
                        item.PreSaleNo = PublicFuction.CNullToStr(dt.Rows[i]["PreSaleNo"]);

                        item.CrmRoomStatus = PublicFuction.CNullToStr(dt.Rows[i]["CrmRoomStatus"]);//系统房间状态
                        item.CrmRoomStatusName = PublicFuction.CNullToStr(dt.Rows[i]["CrmRoomStatusName"]);//系统房间状态名称
                        item.HouseType = PublicFuction.CNullToStr(dt.Rows[i]["HouseType"]);//房屋类型
                        item.HouseTypeName = PublicFuction.CNullToStr(dt.Rows[i]["HouseTypeName"]);//房屋类型名称

                        // Kind-4 rows get their nested rooms from the shared room table. Other
                        // rows get no child list here.
                        if (PublicFuction.CNullToInt(dt.Rows[i]["ResKind"]) == 4)
                        {
                            List<HouseInfoEntity> lstChild = GetAllLevels(PublicFuction.CNullToInt(dt.Rows[i]["ID"]), dtBllInfo, specialPermission, dicColor);

                            item.lsChild = lstChild;
                        }
                        item.LastUpdateDateTime = PublicFuction.CNullToDateString(dt.Rows[i]["LastUpdateDateTime"]);//更新时间

                        item.nRentBeginDate = PublicFuction.CNullToStr(dt.Rows[i]["nRentBeginDate"]);//租约开始日期  
                        item.nRentEndDate = PublicFuction.CNullToStr(dt.Rows[i]["nRentEndDate"]);//租约到期日期 

                        item.MYName = PublicFuction.CNullToStr(dt.Rows[i]["MYName"]);//商品名称
                        item.MYGUID = PublicFuction.CNullToStr(dt.Rows[i]["MYGUID"]);//MYID
                        item.ParentID = PublicFuction.CNullToInt(dt.Rows[i]["ParentID"]);
                        resp.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// 搜索房号
        /// </summary>
        /// <param name="houseId"></param>
        /// <param name="houseName"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public ResponseData GetHouseInfo(int houseId, string houseName, string owner, string roomStatus)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
          
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {    //预售房屋
                // The search is handed to SearchRoomData with houseId as its scope. Unlike the
                // tree methods, owner and price are returned unmasked. RoomStatus keeps the raw
                // flag string, and RoomStatusName holds the converted name.
                DataTable dt = salesDao.SearchRoomData(houseName, owner, roomStatus, string.Empty, null, houseId, true);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HouseInfoEntity item = new HouseInfoEntity();
                        // DBNull.ToString() yields an empty string, which int.Parse rejects. A
                        // null ID or kind therefore ends the loop and fails the whole response.
                        item.HouseID = int.Parse(dt.Rows[i]["HouseID"].ToString());
                        item.HouseName = dt.Rows[i]["ResName"].ToString();
                        item.Reskind = int.Parse(dt.Rows[i]["ResKind"].ToString());
                        item.AncestorName = dt.Rows[i]["HouseName"].ToString();
                        string houseStatus = dt.Rows[i]["HouseStatus"].ToString();
                        item.RoomStatus = houseStatus;
                        item.RoomStatusName = salesDao.ToRoomStatus(houseStatus);
                        item.Owner = dt.Rows[i]["Owner"].ToString();
                        item.FloorSpace = dt.Rows[i]["FloorSpace"].ToString();
                        item.SalesArea = dt.Rows[i]["SalesArea"].ToString();
                        item.HousePrice = dt.Rows[i]["HousePrice"].ToString();
                        item.BelongFloor = dt.Rows[i]["BelongFloor"].ToString();
                        item.TotalSum = dt.Rows[i]["TotalSum"].ToString();
                        item.ContractID = dt.Rows[i]["ContractId"].ToString();
                        item.RoomDetailName = dt.Rows[i]["RoomDetailName"].ToString();
                        resp.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// 获取房间各种状态的总数
        /// </summary>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public ResponseData GetHouseStatusNum(int houseId,int specialPermission)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
           
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                // The returned rows carry a HouseStatus flag string and a TotalNum count, which is
                // what the two Init methods read.
                dt = salesDao.GetHouseStatusNumData(houseId,"","");
                
                // An empty table gives no records at all, not zero counts. When there are rows,
                // permission 1 produces two buckets and any other value produces seven.
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HouseStatusEntity> lst = new List<HouseStatusEntity>();
                    if (specialPermission == 1)
                    {
                        lst = InitSpecialHouseStatus(dt);
                    }
                    else
                    {
                        lst = InitHouseStatus(dt);
                    }
                    
                    for (int i = 0; i < lst.Count; i++)
                    {
                        resp.Record.Add(lst[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// 获取房屋详细信息
        /// </summary>
        /// <param name="houseId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData GetHouseDetailInfo(int houseId,int userId,int specialPermission)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
            
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                // Every row of the detail table describes the same house. The first row supplies
                // the house fields, and each row contributes one house-type picture.
                DataTable dt = salesDao.GetHouseDetail(houseId);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // This base address is put in front of the picture paths. When the setting is
                    // missing, the paths stay as stored.
                    string serverUrl = ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : ConfigurationManager.AppSettings["IpadPicAddress"];

                    bool IsVisibleUserInfo = true;

                    int bllUserId = 0;
                    int bllDealUserId = 0;

                    if (dt.Rows.Count > 0)
                    {
                        HouseDetailEntity item = new HouseDetailEntity();
                        item.HouseID = int.Parse(dt.Rows[0]["ID"].ToString());
                        item.HouseName = dt.Rows[0]["ResName"].ToString();
                        item.AncestorName = dt.Rows[0]["HouseName"].ToString();
                        string houseStatus = dt.Rows[0]["HouseStatus"].ToString();
                        string roomStatus = salesDao.ToRoomStatus(houseStatus);
                        // Loads the business record for the current status, which is read for
                        // operator, date, customer and ID number. Its first row is also read
                        // directly in the permission branches below.
                        DataTable oDtBllInfo = salesDao.GetHouseDetailBllInfo(houseId, roomStatus);
                        // The customer fields start empty for statuses without a buyer. The block
                        // below overwrites them whenever the business table has a row with those
                        // columns.
                        if (roomStatus == "销控" || roomStatus == "暂不可售" || roomStatus == "未售")
                        {
                            item.CustomerName = "";
                            item.IDNumber = "";
                        }
                        if (oDtBllInfo != null && oDtBllInfo.Rows.Count > 0)
                        {
                            // Null columns in the business row become empty strings. CustomerName
                            // and IDNumber are read only when the business table has such columns.
                            item.UserName = oDtBllInfo.Rows[0].IsNull("UserName") ? "" : oDtBllInfo.Rows[0]["UserName"].ToString();
                            item.OpDate = oDtBllInfo.Rows[0].IsNull("OpDate") ? "" : oDtBllInfo.Rows[0]["OpDate"].ToString();
                            if (oDtBllInfo.Columns.Contains("CustomerName"))
                            {
                                item.CustomerName = oDtBllInfo.Rows[0].IsNull("CustomerName") ? "" : oDtBllInfo.Rows[0]["CustomerName"].ToString();
                            }
                            else
                            {
                                item.CustomerName = "";
                            }
                            if (oDtBllInfo.Columns.Contains("IDNumber"))
                            {
                                item.IDNumber = oDtBllInfo.Rows[0].IsNull("IDNumber") ? "" : oDtBllInfo.Rows[0]["IDNumber"].ToString();
                            }
                            else
                            {
                                item.IDNumber = "";
                            }
                        }
                        else
                        {
                            item.UserName = "";
                            item.OpDate = "";

                        }

                        // The permission branches read oDtBllInfo.Rows[0] directly. For a held
                        // status, that row must exist; otherwise the indexer throws and the
                        // response fails.
                        if (specialPermission == 1)
                        {

                            // Each held status reads the operator column and the deal-user column
                            // of its own document type. 未售 and 暂不可售 read nothing, so both IDs stay
                            // 0.
                            if (roomStatus == "签约")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ContractUserID"]);
                            }
                            else if (roomStatus == "认购" || roomStatus == "预定")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ReserveUserID"]);
                            }
                            else if (roomStatus == "小订" || roomStatus == "认筹")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["SmallReserveUserID"]);
                            }
                            else if (roomStatus == "保留")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ObligateUserID"]);
                            }
                            else if (roomStatus == "销控")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["SaleControlUserID"]);
                            }
                            // Unlike the tree methods, permission 1 here keeps the name 未售 for
                            // unsold houses instead of 可售. Everything else becomes 已售, and
                            // customer data is hidden unless userId matches one of the two IDs.
                            roomStatus = roomStatus == "未售" ? "未售" : "已售";
                            if (roomStatus == "已售"&&bllDealUserId != userId && bllUserId != userId)
                            {
                                IsVisibleUserInfo = false;
                            }
                            if (!IsVisibleUserInfo)
                            {
                                item.CustomerName = "";
                                item.IDNumber = "";
                            }
                            item.RoomStatus = houseStatus;
                            item.RoomStatusName = roomStatus;
                        }

                        // When specialPermission is 1, the else branch of this test also runs and
                        // writes the same status values again.
                        if (specialPermission == 2)
                        {
                            if (roomStatus == "签约")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ContractUserID"]);
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "认购" || roomStatus == "预定")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ReserveUserID"]);
                                roomStatus = "预定";
                            }
                            else if (roomStatus == "小订" || roomStatus == "认筹")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["SmallReserveUserID"]);
                                roomStatus = "小订";
                            }
                            else if (roomStatus == "保留")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["ObligateUserID"]);
                                roomStatus = "已售";
                            }
                            else if (roomStatus == "销控")
                            {
                                bllUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["OpUserId"]);
                                bllDealUserId = PublicFuction.CNullToInt(oDtBllInfo.Rows[0]["SaleControlUserID"]);
                                roomStatus = "已售";
                            }
                            else if(roomStatus == "暂不可售")
                            {
                                roomStatus = "已售";
                            }      
                            // Sold, small-deposit and reserved houses hide customer data from
                            // users who are neither the operator nor the deal user. 暂不可售 becomes
                            // 已售 without reading any IDs, so both stay 0 and the data is hidden
                            // for any nonzero userId.
                            if ((roomStatus == "已售" || roomStatus == "小订" || roomStatus == "预定") && bllDealUserId != userId && bllUserId != userId)
                            {
                                IsVisibleUserInfo = false;
                            }
                            
                            if (!IsVisibleUserInfo)
                            {
                                item.CustomerName = "";
                                item.IDNumber = "";
                            }
                            item.RoomStatus = houseStatus;
                            item.RoomStatusName = roomStatus;
                        }
                        else
                        {
                            item.RoomStatus = houseStatus;
                            item.RoomStatusName = roomStatus;
                        }
                        // Backslashes in the floor-plan path become forward slashes after the base
                        // address is added. An empty path stays empty, and its size is then
                        // reported as "0".
                        string floorUrl = dt.Rows[0]["FloorUrl"].ToString()==""?"": serverUrl+dt.Rows[0]["FloorUrl"].ToString().Replace("\\", "/");//修正路径问题
                        item.FloorURL = floorUrl;
                        item.FloorPicSize = floorUrl == "" ? "0" : dt.Rows[0]["FloorPicSize"].ToString();//图片大小

                        item.lsHousePic = new List<HouseTypeEntity>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // House-type picture paths get the base address but no slash
                            // conversion. An empty path again gives a size of "0".
                            string HouseTypeURL = dt.Rows[i]["URL"].ToString() == "" ? "" : serverUrl+dt.Rows[i]["URL"].ToString();
                            HouseTypeEntity model = new HouseTypeEntity();
                            model.HouseTypeURL = HouseTypeURL;
                            model.HousePicSize = HouseTypeURL == "" ? "0" : dt.Rows[i]["HousePicSize"].ToString();//图片大小
                            item.lsHousePic.Add(model);
                        }

                        item.ApportionArea = dt.Rows[0]["ApportionArea"].ToString();
                        item.BuildingArea = dt.Rows[0]["BuildingArea"].ToString();
                        item.FloorSpace = dt.Rows[0]["FloorSpace"].ToString();
                        item.SalesArea = dt.Rows[0]["SalesArea"].ToString();
                        // Price, total and unit price become "0" when customer data is hidden.
                        // Areas, contract ID and counters stay visible.
                        item.HousePrice = IsVisibleUserInfo ? dt.Rows[0]["HousePrice"].ToString() : "0";
                        item.TotalSum = IsVisibleUserInfo ? dt.Rows[0]["TotalSum"].ToString() : "0";
                        item.ContractID = dt.Rows[0]["ContractId"].ToString();
                        item.PattenName = dt.Rows[0]["PattenName"].ToString();//物业类型
                        item.GiftArea = dt.Rows[0]["GiftArea"].ToString();//赠送面积
                        item.BuildingPrice = IsVisibleUserInfo ? dt.Rows[0]["BuildingPrice"].ToString() : "0";//建筑单价
                        item.SaleMode = dt.Rows[0]["SaleMode"].ToString();//销售方式
                        item.ViewCount = PublicFuction.CNullToInt(dt.Rows[0]["ViewCount"]);//浏览次数
                        item.LoanCount = PublicFuction.CNullToInt(dt.Rows[0]["LoanCount"]);//按揭次数
                        resp.Record.Add(item);

                        //add log
                        salesDao.AddViewLog(houseId, 1, userId);
                    }
                    else
                    {
                        resp.NWRespCode = "4000";
                        resp.NWErrMsg = "查询结果集出错！";
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// 获取房屋状态记录
        /// </summary>
        /// <param name="houseId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData GetHouseChangeList(int houseId, int userId)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
           
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                // Each row is a status change of the house, with the old and new flag strings
                // converted to names for display.
                DataTable dt = salesDao.GetHouseChangeList(houseId,userId);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HouseChangeEntity item = new HouseChangeEntity();
                        item.SubjectName = dt.Rows[i]["SubjectCode"].ToString();
                        string oldHouseStatus = dt.Rows[i]["OldHouseStatus"].ToString();
                        string newHouseStatus = dt.Rows[i]["NowHouseStatus"].ToString();
                        item.OldHouseStatus = salesDao.ToRoomStatus(oldHouseStatus);
                        item.NewHouseStatus = salesDao.ToRoomStatus(newHouseStatus);
                        // DateTime.Parse throws on an empty or invalid OpDate, which fails the
                        // whole response.
                        item.Opdate = DateTime.Parse(dt.Rows[i]["OpDate"].ToString());
                        item.UserName = dt.Rows[i]["UserName"].ToString();
                        item.Remark = dt.Rows[i]["Remark"].ToString();
                        int businessId = 0;
                        string businessTable = string.Empty;
                        // Only row 0 is linked to a business document. Its new status picks the
                        // latest active record and its table name through GetBllStatusId and
                        // GetTableNameByStatus. Later rows, and a row 0 whose status is 未售 or
                        // 暂不可售, get ID 0 and an empty table name.
                        if (i == 0)
                        {
                            string status = salesDao.ToRoomStatus(newHouseStatus);
                            if (status == "未售" || status=="暂不可售")
                            {
                                item.BusinessID = businessId;
                                item.BusinessTable = businessTable;
                                resp.Record.Add(item);
                                continue;
                            }
                            DataTable bllDt = salesDao.GetBllStatusId(houseId, status);
                            // When no active record exists, BusinessID and BusinessTable are left
                            // at the entity's defaults.
                            if (bllDt != null && bllDt.Rows.Count > 0)
                            {
                                businessId = int.Parse(bllDt.Rows[0]["ID"].ToString());
                                businessTable = GetTableNameByStatus(status);
                                item.BusinessID = businessId;
                                item.BusinessTable = businessTable;
                            }
                        }
                        else
                        {
                            item.BusinessID = businessId;
                            item.BusinessTable = businessTable;
                        }
                        resp.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// 根据id查询房屋结构树
        /// </summary>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public ResponseData GetHouseById(int houseId,int specialPermission,long userId)
        {
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
            
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                Dictionary<string, string> dicColor = salesDao.GetRoomStatusColor(25051515);
                // Loads the room table for houseId without a date filter. Its first row is taken
                // as the house itself, and GetAllLevels nests the remaining rows beneath it.
                DataTable dt = salesDao.GetHouseRoomTable(houseId,"");
                if (dt != null && dt.Rows.Count > 0)
                {
                    int houseID = int.Parse(dt.Rows[0]["ID"].ToString());
                    HouseInfoEntity item = new HouseInfoEntity();
                    bool IsVisibleUserInfo = true;

                    item.HouseID = houseID;
                    item.HouseName = dt.Rows[0]["ResName"].ToString();
                    item.AncestorName = dt.Rows[0]["HouseName"].ToString();
                    item.HouseShortName = dt.Rows[0]["HouseShortName"].ToString();
                    item.Reskind = int.Parse(dt.Rows[0]["ResKind"].ToString());
                   
                    string houseStatus = dt.Rows[0]["HouseStatus"].ToString();
                    string roomStatus = salesDao.ToRoomStatus(houseStatus);
                    Color color = ColorHx16toRGB(dicColor[roomStatus]);

                    // Index 0 is used because the business columns are read from the house's own
                    // row.
                    int bllUserId = salesDao.GetBllOperUserId(roomStatus, dt, 0);
                    int bllDealUserId = salesDao.GetBllDealUserId(roomStatus, dt, 0);
                    int bllId = salesDao.GetBllId(roomStatus, dt, 0);

                    // Only permission 1 is folded here. Permission 2 falls into the else and
                    // returns the detailed status, unlike GetChildHouseTreeList.
                    if (specialPermission == 1)
                    {
                        roomStatus = roomStatus == "未售" ? "可售" : "已售";
                        item.RoomStatus = roomStatus;
                        item.RoomStatusName = roomStatus;
                        if (roomStatus == "可售")
                        {
                            color = ColorHx16toRGB(dicColor["未售"]);
                        }
                        else
                        {
                            color = ColorHx16toRGB(dicColor["签约"]);
                            if (bllUserId != userId && bllDealUserId != userId) IsVisibleUserInfo = false;
                        }
                    }
                    else
                    {
                        item.RoomStatus = houseStatus.Trim();
                        item.RoomStatusName = roomStatus;
                    }
                    item.RoomStatusColor = string.Format("{0},{1},{2},{3}", "{" + color.R, color.G, color.B, color.A + "}");
                    item.Owner = IsVisibleUserInfo ? dt.Rows[0]["Owner"].ToString() : "";
                    item.FloorSpace = dt.Rows[0]["FloorSpace"].ToString();
                    item.SalesArea = dt.Rows[0]["SalesArea"].ToString();
                    item.HousePrice = IsVisibleUserInfo ? dt.Rows[0]["HousePrice"].ToString() : "0";
                    item.BelongFloor = dt.Rows[0]["BelongFloor"].ToString();
                    item.TotalSum = IsVisibleUserInfo ? dt.Rows[0]["TotalSum"].ToString() : "0";
                    item.Level = int.Parse(dt.Rows[0]["Level"].ToString());
                    item.ContractID = dt.Rows[0]["ContractId"].ToString();
                    item.BllId = bllId;
                    item.BllUserId = bllUserId;
                    item.SalesMainHouseID = PublicFuction.CNullToInt(dt.Rows[0]["SalesMainHouseID"]);
                    item.SalesRelation = PublicFuction.CNullToStr(dt.Rows[0]["SalesRelation"]);
                    item.ResName = dt.Rows[0]["ResName"].ToString();
                    item.OrderStr = dt.Rows[0]["OrderStr"].ToString();
                    item.AncestorID = dt.Rows[0]["AncestorID"].ToString();
                    item.O2ORoomStatus = dt.Rows[0]["O2ORoomStatus"].ToString();
                    item.MainDataCode = PublicFuction.CNullToStr(dt.Rows[0]["MainDataCode"]);
                    item.RelatHouseID = dt.Rows[0]["RelatHouseID"].ToString();
                    // Children are found by ParentID within the same table, level by level.
                    List<HouseInfoEntity> lstChild = GetAllLevels(houseID, dt, specialPermission, dicColor);
                    item.lsChild = lstChild;
                    resp.Record.Add(item);
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        public ResponseData GetHouseBuildingList(Int64 PrecinctID)
        {
            StringBuilder strSql = new StringBuilder("");
            // For each room in the precinct, picks the nearest grouping above it: UnitID when
            // nonzero, else BuildingID when nonzero, else GroupID. A room with UnitID 0 and
            // BuildingID 12 yields 12. IN removes duplicates, so each building or unit appears
            // once, ordered by OrderStr.
            strSql.Append("select ID,ResName,HouseName from Crm_HouseInfo where ID in ( \r\n");
            strSql.Append("\tselect case when UnitID = 0 then \r\n");
            strSql.Append("\t\t\t\t\tcase when BuildingID = 0 then GroupID else BuildingID end  \r\n");
            strSql.Append("\t\t\t\telse UnitID end as BuildingID \r\n");
            strSql.Append("\t from Crm_RoomInfo_ViewByLevel where PrecinctID = " + PrecinctID + "  )\r\n");
            strSql.Append(" order by OrderStr ");
            DataTable dt = new DataTable();
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "处理成功！";
            try
            {
                DataSource.Query(strSql.ToString(), null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HouseBuildingEntity item = new HouseBuildingEntity();
                        // PrecinctID echoes the argument. The building fields come from the
                        // matched CRM_HouseInfo row.
                        item.PrecinctID = PrecinctID;
                        item.BuildingID = Int64.Parse(dt.Rows[i]["ID"].ToString());
                        item.BuildingName = dt.Rows[i]["ResName"].ToString();
                        item.BuildingFullName = dt.Rows[i]["HouseName"].ToString();

                        resp.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "4000";
                resp.NWErrMsg = "处理失败！";
            }
            return resp;
        }

        /// <summary>
        /// Builds the subtree under pId from a flat table: it selects the rows whose ParentID is
        /// pId and recurses on each one. The rows must not form a ParentID cycle, or the recursion
        /// never ends. The table must carry every column read below.
        /// </summary>
        private List<HouseInfoEntity> GetAllLevels(int pId, DataTable dt, int specialPermission, Dictionary<string, string> colorDict)
        {
            List<HouseInfoEntity> l = new List<HouseInfoEntity>();
            // DataTable.Select returns an empty array rather than null when nothing matches, so a
            // leaf yields an empty list.
            if (dt.Select("ParentID =" + pId) != null)
            {
                DataRow[] drs = dt.Select("ParentID =" + pId);
                for (int j = 0; j < drs.Length; j++)
                {
                    HouseInfoEntity item = new HouseInfoEntity();
                    int id = int.Parse(drs[j]["ID"].ToString());
                    item.HouseID = id;
                    item.HouseName = drs[j]["ResName"].ToString();
                    item.AncestorName = drs[j]["HouseName"].ToString();
                    item.Reskind = int.Parse(drs[j]["ResKind"].ToString());
                   
                    string houseStatus = drs[j]["HouseStatus"].ToString();
                    string roomStatus = salesDao.ToRoomStatus(houseStatus);
                    Color color = ColorHx16toRGB(colorDict[roomStatus]);

                    // The salesDao helpers take the table and a row index, so the matched row's
                    // position in dt.Rows is looked up.
                    int bllUserId = salesDao.GetBllOperUserId(roomStatus, dt, dt.Rows.IndexOf(drs[j]));
                    int bllId = salesDao.GetBllId(roomStatus, dt, dt.Rows.IndexOf(drs[j]));
                    // BllName keeps the detailed status from before any permission folding.
                    string bllName = roomStatus;

                    if (specialPermission == 1)
                    {
                        roomStatus = roomStatus == "未售" ? "可售" : "已售";
                        item.RoomStatus = roomStatus;
                        item.RoomStatusName = roomStatus;
                        if (roomStatus == "可售")
                        {
                            color = ColorHx16toRGB(colorDict["未售"]);
                        }
                        else
                        {
                            color = ColorHx16toRGB(colorDict["签约"]);
                        }
                    }
                    else if (specialPermission == 2)
                    {
                        if (roomStatus == "签约")
                        {
                            roomStatus = "已售";
                        }
                        else if (roomStatus == "认购" || roomStatus == "预定")
                        {
                            roomStatus = "预定";
                        }
                        else if (roomStatus == "小订" || roomStatus == "认筹")
                        {
                            roomStatus = "小订";
                        }
                        else if (roomStatus == "保留")
                        {
                            roomStatus = "已售";
                        }
                        else if (roomStatus == "销控")
                        {
                            roomStatus = "已售";
                        }
                        else if (roomStatus == "暂不可售")
                        {
                            roomStatus = "已售";
                        }
                        else if (roomStatus == "未售")
                        {
                            roomStatus = "可售";
                        }
                        item.RoomStatus = roomStatus;
                        item.RoomStatusName = roomStatus;
                        if (roomStatus == "可售")
                        {
                            color = ColorHx16toRGB(colorDict["未售"]);
                        }
                        else if (roomStatus == "小订")
                        {
                            try
                            {
                                color = ColorHx16toRGB(colorDict["小订"]);
                            }
                            catch
                            {
                                color = ColorHx16toRGB(colorDict["认筹"]);
                            }
                        }
                        else if (roomStatus == "预定")
                        {
                            try
                            {
                                color = ColorHx16toRGB(colorDict["预定"]);
                            }
                            catch
                            {
                                color = ColorHx16toRGB(colorDict["认购"]);
                            }
                        }
                        else
                        {
                            color = ColorHx16toRGB(colorDict["签约"]);
                        }
                    }
                    else
                    {
                        item.RoomStatus = houseStatus.Trim();
                        item.RoomStatusName = roomStatus;
                    }
                    item.RoomStatusColor = string.Format("{0},{1},{2},{3}", "{" + color.R, color.G, color.B, color.A + "}");
                    // At this level, owner and prices are not masked for any permission.
                    item.Owner = drs[j]["Owner"].ToString();
                    item.FloorSpace = drs[j]["FloorSpace"].ToString();
                    item.SalesArea = drs[j]["SalesArea"].ToString();
                    item.HousePrice = drs[j]["HousePrice"].ToString();
                    item.BelongFloor = drs[j]["BelongFloor"].ToString();
                    item.TotalSum = drs[j]["TotalSum"].ToString();
                    item.Level = int.Parse(drs[j]["Level"].ToString());
                    item.ContractID = drs[j]["ContractId"].ToString();
                    item.BllUserId = bllUserId;
                    item.BllId = bllId;
                    item.BllName = bllName;
                    item.SalesMainHouseID = PublicFuction.CNullToInt(drs[j]["SalesMainHouseID"]);
                    item.SalesRelation = PublicFuction.CNullToStr(drs[j]["SalesRelation"]);
                    item.ResName = drs[j]["ResName"].ToString();
                    item.OrderStr = drs[j]["OrderStr"].ToString();
                    item.AncestorID = drs[j]["AncestorID"].ToString();
                    item.HouseShortName = drs[j]["HouseShortName"].ToString();
                    item.O2ORoomStatus = drs[j]["O2ORoomStatus"].ToString();
                    item.RelatHouseID = drs[j]["RelatHouseID"].ToString();
                    item.MYName = drs[j]["MYName"].ToString();//商品名称
                    item.MYGUID = drs[j]["MYGUID"].ToString();
                    item.ParentID = PublicFuction.CNullToInt(drs[j]["ParentID"]);
                    // Each child gets its own children the same way, so depth follows the table's
                    // ParentID chain.
                    item.lsChild = GetAllLevels(id, dt, specialPermission, colorDict);
                    l.Add(item);
                }
            }
            return l;
        }

        /// <summary>
        /// 将十六进制色转为色
        /// </summary>
        /// <param name="strHxColor"></param>
        /// <returns></returns>
        private Color ColorHx16toRGB(string strHxColor)
        {
            try
            {
                // Expects "#RRGGBB", where characters 1–2, 3–4 and 5–6 are hex channels; "#FF8000"
                // gives R 255, G 128, B 0. Alpha is always 255. Empty input yields opaque black,
                // and the catch also returns opaque black for a short string or non-hex digits.
                if (string.IsNullOrEmpty(strHxColor))
                {
                    return Color.FromArgb(0, 0, 0);
                }
                return Color.FromArgb(int.Parse(strHxColor.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier), 
                    int.Parse(strHxColor.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
                    int.Parse(strHxColor.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            catch
            {
                return Color.FromArgb(0, 0, 0);
            }
        }

        public List<PrecinctE> QueryPrecinctByName(PrecinctE query)
        {

            // Matches kind-1 nodes whose ResName, HouseName or HouseShortName equals the given
            // name exactly. Several rows can match, and all of them are returned. The name is
            // passed as a parameter, and unlike the ResponseData methods, errors propagate to the
            // caller.
            string strSql = "SELECT ID, ResName,UUID,isnull(MainDataCode,'') MainDataCode FROM dbo.CRM_HouseInfo WHERE ResKind = 1 AND (ResName = @PrecinctName OR HouseName = @PrecinctName OR HouseShortName = @PrecinctName)";
            ParameterList oPara = new ParameterList();
            oPara.addParameter("@PrecinctName", SqlDbType.VarChar, 0, query.PrecinctName);

            DataTable oDt = new DataTable();
            DataSource.Query(strSql, oPara, oDt);

            List<PrecinctE> rtRes = new List<PrecinctE>();

            foreach (DataRow dr in oDt.Rows)
            {
                rtRes.Add(new PrecinctE()
                {
                    PrecinctID = PublicFuction.CNullToInt64(dr["ID"]),
                    PrecinctName = dr["ResName"].ToString(),
                    UUID = dr["UUID"].ToString(),
                    MainDataCode = PublicFuction.CNullToStr(dr["MainDataCode"])
                });
            }

            return rtRes;
        }

        public string GetTableNameByStatus(string statusName)
        {
            string tablename = string.Empty;
            // Maps a status name to the table of its business document. Any other name, including
            // 未售 and 暂不可售, gives an empty string, which GetHouseChangeList stores as
            // BusinessTable.
            switch (statusName)
            {
                case "销控":
                    tablename = "Sales_SaleControl";
                    break;
                case "保留":
                    tablename = "Sales_Obligate";
                    break;
                case "小订":
                    tablename = "Sales_SmallReserve";
                    break;
                case "预定":
                    tablename = "Sales_Reserve";
                    break;
                case "签约":
                    tablename = "Sales_Contract";
                    break;
                case "被换房":
                    tablename = "Sales_Change";
                    break;
                case "被退房":
                    tablename = "Sales_Quit";
                    break;
                case "被变更":
                    tablename = "Sales_Modify";
                    break;
            }
            return tablename;
        }

        private string ToRoomStatusNum(string status)
        {
            string roomStatus = string.Empty;
            // Used by InitHouseStatus to fill HouseStatus from a name. Each known name gets a '1'
            // followed by zeros, and 暂不可售 and unknown names get ten zeros.
            switch (status)
            {
                case "暂不可售":
                    roomStatus = "0000000000";
                    break;
                case "未售":
                    roomStatus = "1000000000";
                    break;
                case "保留":
                    roomStatus = "100000000";
                    break;
                case "小订":
                    roomStatus = "10000000";
                    break;
                case "预定":
                    roomStatus = "1000000";
                    break;
                case "签约":
                    roomStatus = "100000";
                    break;
                case "交付":
                    roomStatus = "10000";
                    break;
                case "权证办理":
                    roomStatus = "1000";
                    break;
                case "销控":
                    roomStatus = "100";
                    break;
                default:
                    roomStatus = "0000000000";
                    break;
            }
            return roomStatus;
        }

        public string ToRoomStatus(string statusNum)
        {
            if (string.IsNullOrEmpty(statusNum))
            {
                return "";
            }
            else
            {
                // Scans flag positions from 7 down to 0 and returns the name for the first '1'
                // found, so a later position outranks an earlier one. "1000100000" has a '1' at
                // positions 0 and 4 and gives 签约. A string with no '1' in positions 0 to 7 gives
                // 暂不可售. A non-empty string shorter than 8 characters makes Substring throw.
                string status = string.Empty;
                if (statusNum.Substring(7, 1) == "1")
                {
                    status = "销控";
                    return status;
                }
                if (statusNum.Substring(6, 1) == "1")
                {
                    status = "权证办理";
                    return status;
                }
                if (statusNum.Substring(5, 1) == "1")
                {
                    status = "交付";
                    return status;
                }
                if (statusNum.Substring(4, 1) == "1")
                {
                    status = "签约";
                    return status;
                }
                if (statusNum.Substring(3, 1) == "1")
                {
                    // Positions 3 and 2 return names taken from constants in the sales library
                    // rather than literals.
                    status = ObteLix.Sales.Sales.Sale.SystemReserveName;
                    return status;
                }
                if (statusNum.Substring(2, 1) == "1")
                {
                    status = ObteLix.Sales.Sales.Sale.SystemSmallReserveName;
                    return status;
                }
                if (statusNum.Substring(1, 1) == "1")
                {
                    status = "保留";
                    return status;
                }
                if (statusNum.Substring(0, 1) == "1")
                {
                    status = "未售";
                    return status;
                }
                // Both remaining paths return 暂不可售.
                if (statusNum == "0000000000") return status = "暂不可售";

                return status = "暂不可售";
            }
        }

        public DataTable GetBllStatusId(int houseId, string status)
        {
            DataTable dt = new DataTable();
            string strSql = string.Empty;
            // Selects the newest active record (highest Id) of the document type that matches the
            // status. 签约 accepts any BStatus except 2. The others need BStatus 0, and 保留 also
            // needs IsUnDo 0. 暂不可售, 未售 and unlisted names leave strSql empty.
            switch (status)
            {
                case "销控":
                    strSql = string.Format("select top 1 * from Sales_SaleControl where  IsCanceled = 0 and BStatus = 0 and HouseID = {0} order by Id desc", houseId);
                    break;
                case "暂不可售":
                    break;
                case "未售":
                    break;
                case "保留":
                    strSql = string.Format("select top 1 * from Sales_Obligate where  IsCanceled = 0 and BStatus = 0 and IsUnDo =0 and HouseID = {0} order by Id desc", houseId);
                    break;
                case "小订":
                    strSql = string.Format("select top 1 * from Sales_SmallReserve where  IsCanceled = 0 and BStatus = 0 and HouseID = {0} order by Id desc", houseId);
                    break;
                case "预定":
                    strSql = string.Format("select top 1 * from Sales_Reserve where  IsCanceled = 0 and BStatus = 0 and HouseID = {0} order by Id desc", houseId);
                    break;
                case "签约":
                    strSql = string.Format("select top 1 * from Sales_Contract where IsCanceled = 0 and BStatus != 2 and HouseID = {0} order by Id desc", houseId);
                    break;
            }
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        private List<HouseStatusEntity> InitSpecialHouseStatus(DataTable dt)
        {
            Dictionary<string, string> dicColor = salesDao.GetRoomStatusColor(25051515);

            List<HouseStatusEntity> l = new List<HouseStatusEntity>();
            string[] arrStatus = new string[] { "可售", "已售" };
            int[] arrNum = new int[2];
            string statusNum = string.Empty;
            // Sums TotalNum into two buckets: 未售 rows go to 可售, and all others go to 已售. Rows of
            // 未售 10, 签约 3 and 保留 2 give 可售 10 and 已售 5.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string houseStatus = dt.Rows[i]["HouseStatus"].ToString();
                statusNum = salesDao.ToRoomStatus(houseStatus);
                int num = int.Parse(dt.Rows[i]["TotalNum"].ToString());
               
                if (statusNum=="未售")
                {
                    arrNum[0] += num;
                }
                else
                { 
                    arrNum[1] += num;
                }
            }
            HouseStatusEntity model = null;
            
            for (int i = 0; i < 2; i++)
            {
                model = new HouseStatusEntity();
                // Here HouseStatus carries the label itself, not a flag string as in
                // InitHouseStatus.
                model.HouseStatus = arrStatus[i];
                model.HouseStatusName = arrStatus[i];
                model.TotalNum = arrNum[i];
                Color color = new Color();
                // 可售 borrows the 未售 color and 已售 borrows the 签约 color, matching the folding in the
                // tree methods.
                if (arrStatus[i] == "可售")
                {
                    color = ColorHx16toRGB(dicColor["未售"]);
                }
                else
                {
                    color = ColorHx16toRGB(dicColor["签约"]);
                }
                model.RoomStatusColor = string.Format("{0},{1},{2},{3}", "{" + color.R, color.G, color.B, color.A + "}");
                l.Add(model);
            }

            return l;
        }

        private List<HouseStatusEntity> InitHouseStatus(DataTable dt)
        {
            Dictionary<string, string> dicColor = salesDao.GetRoomStatusColor(25051515);

            List<HouseStatusEntity> l = new List<HouseStatusEntity>();
            // The seven reported states, in output order. arrNum uses the same indexes.
            string[] arrStatus = new string[] { "销控", "暂不可售", "未售", "保留", "小订", "预定", "签约" };
            int[] arrNum = new int[7];
            string statusNum = string.Empty;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string houseStatus = dt.Rows[i]["HouseStatus"].ToString();
                statusNum = salesDao.ToRoomStatus(houseStatus);
                int num = int.Parse(dt.Rows[i]["TotalNum"].ToString());
                // Statuses outside the seven, such as 交付 or 权证办理, are not counted in any bucket.
                switch (statusNum)
                {
                    case "销控":
                        arrNum[0] += num;
                        break;
                    case "暂不可售":
                        arrNum[1] += num;
                        break;
                    case "未售":
                        arrNum[2] += num;
                        break;
                    case "保留":
                        arrNum[3] += num;
                        break;
                    case "小订":
                        arrNum[4] += num;
                        break;
                    case "预定":
                        arrNum[5] += num;
                        break;
                    case "签约":
                        arrNum[6] += num;
                        break;
                }
            }
            HouseStatusEntity model = null;
            // Always emits all seven states, zero counts included. Each state needs an entry in
            // the color dictionary, or the indexer throws and the response fails.
            for (int i = 0; i < 7; i++)
            {
                model = new HouseStatusEntity();
                // HouseStatus is rebuilt from the name by ToRoomStatusNum, not copied from the
                // input rows.
                model.HouseStatus = ToRoomStatusNum(arrStatus[i]);
                model.HouseStatusName = arrStatus[i];
                model.TotalNum = arrNum[i];
                Color color = ColorHx16toRGB(dicColor[arrStatus[i]]);
                model.RoomStatusColor = string.Format("{0},{1},{2},{3}", "{" + color.R, color.G, color.B, color.A + "}");
                l.Add(model);
            }
            return l;
        }
    }
}
