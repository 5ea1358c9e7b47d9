/*
 * Keeps the CheckHouse_CheckPlanDetail rows of an inspection plan in step with a template saved
 * for a room layout, for a parent house or for a single house. Each Save method first clears or
 * looks up the rows in scope and passes the template ID by ref to CCheckTemplateDetail.Save. It
 * then inserts or updates detail rows that point at the ID Save leaves. Insert and the two
 * BatchInsert methods fill the precinct from the F_GetAllParentHouse row with ResKind 1. The
 * Remark column holds a template-type code as text (99 for layouts, enum values otherwise), which
 * the lookups and the CheckExists queries filter on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using System.Data;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 验房计划子表
    /// </summary>
    public class CCheckPlanDetail : CBase
    { 
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public bool Delete(string where)
        {
            // The caller's text is appended right after the table name, so it must begin with the
            // where keyword, as every caller's " where ..." does; an empty string deletes every
            // row of the table.
            string query_sql = "delete from CheckHouse_CheckPlanDetail "+where;
            int nRet;
            ReturnCode rc = COSystemLib.DataSource.Execute(query_sql,new ParameterList());
            nRet = rc.Code;
            // Success is read only from the ReturnCode: a Code above zero gives true and anything
            // else gives false, and SaveByFloor stops with -1 on false.
            if (nRet > 0)
            {
                return true;
            }
                return false;
            
        }
        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<CCheckPlanDetailBase> List(string where)
        {
            List<CCheckPlanDetailBase> basList = new List<CCheckPlanDetailBase>();
            // The inner join drops detail rows whose HouseID has no CRM_HouseInfo row, and the
            // left joins only supply the layout's PattenGraph as FloorPicID. A house linked to
            // several CRM_RoomInfo rows comes back once per link. The filter must start with where
            // and use alias a for detail columns. Rows come highest ID first, so basList[0] in
            // SaveByHouse is the newest match.
            string query_sql = @"select a.*,b.HouseName,d.PattenGraph as FloorPicID from CheckHouse_CheckPlanDetail a join CRM_HouseInfo b on a.HouseID = b.ID  left join CRM_RoomInfo c on (c.houseid=b.id) left join CRM_RoomDetail d on d.ID = c.RoomDetailID " + where + " Order by a.ID desc";
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(query_sql,ds);
            DataTable dt = ds.Tables[0];
            // With no rows the empty list is returned, not null.
            if (dt.Rows.Count > 0)
            {
                CCheckPlanDetailBase bas;
                foreach (DataRow row in dt.Rows)
                {
                    bas = new CCheckPlanDetailBase();
                    // These columns go through long.Parse, int.Parse or DateTime.Parse on their
                    // text, so each must hold a value; a NULL becomes an empty string, and parsing
                    // it throws and ends the whole listing.
                    bas.ID = long.Parse(row["ID"].ToString());
                    bas.CheckPlanID = long.Parse(row["CheckPlanID"].ToString());
                    bas.PrecinctID = long.Parse(row["PrecinctID"].ToString());
                    bas.HouseID = long.Parse(row["HouseID"].ToString());
                    // CustomerID is guarded: a value that does not parse, such as NULL, becomes 0,
                    // the same value every insert method writes.
                    try
                    {
                        bas.CustomerID = long.Parse(row["CustomerID"].ToString());
                    }
                    catch
                    {
                        bas.CustomerID = 0;
                    }
                    bas.Status = int.Parse(row["Status"].ToString());
                    bas.CheckOrder = int.Parse(row["CheckOrder"].ToString());
                    try
                    {
                        bas.Remark = row["Remark"].ToString();
                    }
                    catch 
                    {
                        bas.Remark = "";
                    }
                    bas.CreateUserID = long.Parse(row["CreateUserID"].ToString());
                    bas.CreateDate =DateTime.Parse( row["CreateDate"].ToString());
                    bas.UpdateUserID = long.Parse(row["UpdateUserID"].ToString());
                    bas.UpdateDate = DateTime.Parse(row["UpdateDate"].ToString());
                    // FloorPicID comes through a left join and may be missing, so these two go
                    // through PublicFuction.CNullToInt64 instead of long.Parse.
                    bas.FloorPicID = PublicFuction.CNullToInt64(row["FloorPicID"]);
                    bas.TemplateID = PublicFuction.CNullToInt64(row["TemplateID"]);
                    basList.Add(bas);
                }
            }
            return basList;
        }
        /// <summary>
        /// 获取户型表的模板id
        /// </summary>
        /// <param name="floorID"></param>
        /// <returns></returns>
        public Int64 GetTemplateID(Int64 floorID,Int64 checkPlanID,int remark)
        {
            // Looks for a row of the plan whose Remark equals remark and whose house has a
            // CRM_RoomInfo entry of this layout; SaveByFloor passes 99. top 1 has no order by, so
            // if rows carry different TemplateIDs, any one of them may come back; rows from one
            // SaveByFloor run share one ID.
            string sql = "select top 1 TemplateID from CheckHouse_CheckPlanDetail where Remark='" + remark + "' and CheckPlanID=" + checkPlanID + " and  HouseID in( select HouseID from CRM_RoomInfo where RoomDetailID=" + floorID + ")";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql,null,dt);
            // 0 means no row matched; the caller passes the value by ref to
            // CCheckTemplateDetail.Save and inserts rows only if it is positive afterwards.
            Int64 templateID = 0;
            if (dt.Rows.Count > 0)
            {
                templateID = PublicFuction.CNullToInt64( dt.Rows[0][0]);
            }
            return templateID;
        }
        /// <summary>
        /// 获取房间在验房计划中的模板id
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="checkPlanID"></param>
        /// <returns></returns>
        public Int64 GetTemplateIDByHouseID(Int64 houseID, Int64 checkPlanID)
        {
            // Unlike GetTemplateID there is no Remark filter, so a row of any template type for
            // the house can be returned.
            string sql = "select top 1 TemplateID from CheckHouse_CheckPlanDetail where  CheckPlanID=" + checkPlanID + " and  HouseID =" + houseID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            Int64 templateID = 0;
            if (dt.Rows.Count > 0)
            {
                templateID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return templateID;
        }
        /// <summary>
        /// 根据父房型获取模板ID
        /// </summary>
        /// <param name="parentHouseID">父房型</param>
        /// <param name="checkPlanID"></param>
        /// <returns></returns>
        public Int64 GetTemplateIDByParentHouseID(Int64 parentHouseID, Int64 checkPlanID, ECheckPlanDetailTemplateType parentType)
        {
            // The pipe-delimited LIKE matches houses whose AncestorID path lists parentHouseID,
            // that is, its descendants. For 12, the pattern '%|12|%' matches '|3|12|45|' but not
            // '|3|120|'. The parent itself matches only if its own path lists it.
            string sql = "select top 1 TemplateID from CheckHouse_CheckPlanDetail where Remark='" + (int)parentType + "' and  CheckPlanID=" + checkPlanID + " and  HouseID IN (SELECT ID FROM CRM_HouseInfo where AncestorID LIKE '%|" + parentHouseID + "|%')";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            Int64 templateID = 0;
            if (dt.Rows.Count > 0)
            {
                templateID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return templateID;
        }
        
         /// <summary>
        /// 保存
        /// </summary>
        /// <param name="floorID">户型ID</param>
        /// <param name="checkPlanID">验房计划ID</param>
        /// <param name="dic">记录值</param>
        /// <param name="unCheckList">未检查ID列表</param>
        /// <param name="checkTemplateID">验房模板ID</param>
        /// <param name="opUserID">操作人</param>
        /// <returns></returns>
        public ReturnCode SaveByFloor(Int64 floorID, Int64 checkPlanID, Int64 houseID, Dictionary<string, string> dic, string[] unCheckList, Int64 checkTemplateID, Int64 opUserID)
        {
            ReturnCode rc = new ReturnCode();
            WyglClass.House.RoomDetail roomDetail = new WyglClass.House.RoomDetail();
            // houseID is used only when the plan has no HouseLeafIDs; otherwise the plan's
            // comma-separated list replaces it, so "5,8" runs the steps below for 5 and for 8.
            string houseIDs = houseID.ToString();
            CCheckPlanBase checkPlanBase = new CCheckPlan().LoadCheckPlan(checkPlanID);
            if (checkPlanBase != null && !string.IsNullOrEmpty(checkPlanBase.HouseLeafIDs))
            {
                houseIDs = checkPlanBase.HouseLeafIDs;
            }
            string[] houseIDArray = houseIDs.Split(',');
            int nRelated = 0;
            // Stops at the first entry that yields related rooms; entries that are not numbers add
            // nothing. If no entry yields any, the method returns -1 before anything is deleted.
            foreach (string strHouseID in houseIDArray)
            {
                long orgID = 0;
                if (long.TryParse(strHouseID, out orgID))
                {
                    DataTable dt = roomDetail.GetRelatedAndSelfRoom(floorID, orgID);
                    nRelated += dt.Rows.Count;
                }
                if (nRelated !=0)
                {
                    break;
                }
            }
            if (nRelated == 0)
            {
                rc.Code =- 1;
                rc.Summary = "无关联此户型的房号";
                return rc;
            }
            // Each ID clears the plan's rows whose house uses this layout and is that ID or lies
            // below it. A failed delete returns -1 at once, and deletes already run for earlier
            // IDs are not undone here.
            foreach (string strHouseID in houseIDArray)
            {
                //先删除所有的关联数据
                long orgID = 0;
                if (long.TryParse(strHouseID, out orgID))
                {
                    bool isDelete = Delete(" where CheckPlanID=" + checkPlanID + " and  HouseID in( select HouseID from CRM_RoomInfo where RoomDetailID=" + floorID + " and HouseID IN(SELECT ID FROM dbo.CRM_HouseInfo WHERE AncestorID LIKE '%|" + orgID + "|%' OR ID=" + orgID + "))");
                    if (!isDelete)
                    {
                        rc.Code = -1;
                        rc.Summary = "更新数据失败!";
                        return rc;
                    }
                }
            }
            //先把户型表的模板id查询出来，再更新 
            Int64 templateID = GetTemplateID(floorID, checkPlanID, 99);
            // Save gets the looked-up ID by ref. Rows are inserted only when Save returns a
            // positive Code and the ID is then above zero.
            rc = new CCheckTemplateDetail().Save(ref templateID, dic, unCheckList,checkTemplateID);
            if (rc.Code <= 0)
            {
                return rc;
            }
            if (templateID > 0)
            {
                // rc is overwritten on each pass, so the method returns the result of the last
                // numeric ID's insert; an earlier insert's result is dropped.
                foreach (string strHouseID in houseIDArray)
                {
                    //新按孩子户型插入数据
                    long orgID = 0;
                    if (long.TryParse(strHouseID, out orgID))
                    {
                        rc = BatchInsertByFloor(templateID, floorID, checkPlanID, orgID, opUserID, 99);
                    }
                }
            }
            return rc;
        }

         /// <summary>
        /// 批量插入户型表
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="floorID"></param>
        /// <param name="checkPlanID"></param>
        /// <param name="houseID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        private ReturnCode BatchInsertByFloor(Int64 templateID, Int64 floorID, Int64 checkPlanID, Int64 houseID, Int64 opUserID, int remark)
        {
            // First sets @PrecinctID from the F_GetAllParentHouse(@HouseID) rows with ResKind 1;
            // it stays NULL if there are none. Then it inserts one row per CRM_RoomInfo entry of
            // the layout whose house is houseID or below it. Each row gets CustomerID 0, Status 0,
            // CheckOrder 1, the given template, plan and remark, and opUserID as both creator and
            // updater.
            string query_sql = " Declare @PrecinctID\tbigint\t Select @PrecinctID=ID From  [dbo].[F_GetAllParentHouse](@HouseID) Where ResKind=1 INSERT INTO CheckHouse_CheckPlanDetail(TemplateID,CheckPlanID,PrecinctID,HouseID,CustomerID,Status, CheckOrder,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate) SELECT @TemplateID,@CheckPlanID,@PrecinctID,HouseID,0,0,1,@Remark,@CreateUserID,GETDATE(), @CreateUserID,GETDATE() FROM dbo.CRM_RoomInfo WHERE RoomDetailID = @FloorID  AND HouseID IN(SELECT ID FROM dbo.CRM_HouseInfo WHERE AncestorID LIKE '%|" + houseID + "|%' OR ID=" + houseID + ")";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@TemplateID", SqlDbType.BigInt, 0, templateID);
            pl.addParameter("@FloorID", SqlDbType.BigInt, 0, floorID);
            pl.addParameter("@CheckPlanID", SqlDbType.BigInt, 0, checkPlanID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, opUserID);
            // The int remark is declared as a VarChar of size 10, matching the text comparison
            // Remark='99' in GetTemplateID.
            pl.addParameter("@Remark", SqlDbType.VarChar, 10, remark);             
            return COSystemLib.DataSource.Execute(query_sql, pl);
        }
        /// <summary>
        /// 保存父房型验房信息
        /// </summary>
        /// <param name="parentHouseID">父房型ID</param>
        /// <param name="checkPlanID">验房计划ID</param>
        /// <param name="dic">记录值</param>
        /// <param name="unCheckList">未检查列表</param>
        /// <param name="checkTemplateID">验房模板ID</param>
        /// <param name="opUserID">操作人ID</param>
        /// <returns></returns>
        public ReturnCode SaveByParentHouse(Int64 parentHouseID, Int64 checkPlanID, Dictionary<string, string> dic, string[] unCheckList, Int64 checkTemplateID, Int64 opUserID,ECheckPlanDetailTemplateType parentType)
        {
            ReturnCode rc = new ReturnCode();
            // The delete reaches every descendant, whatever its kind. The insert below
            // adds every descendant whatever its kind.
            bool isDelete = Delete(" where CheckPlanID=" + checkPlanID + " and HouseID IN(SELECT ID FROM dbo.CRM_HouseInfo WHERE AncestorID LIKE '%|" + parentHouseID + "|%')");
            if (!isDelete)
            {
                rc.Code = -1;
                rc.Summary = "更新数据失败!";
                return rc;
            }
            // Save gets this ID by ref. Descendant rows are inserted only when Save's Code is
            // positive and the ID is then above zero.
            Int64 templateID = GetTemplateIDByParentHouseID(parentHouseID, checkPlanID, parentType);
            rc = new CCheckTemplateDetail().Save(ref templateID, dic, unCheckList, checkTemplateID);
            if (rc.Code <= 0)
            {
                return rc;
            }
            if (templateID > 0)
            {
                rc = BatchInsertByParent(templateID, checkPlanID, parentHouseID, opUserID, parentType);
            }
            return rc;
        }

        /// <summary>
        /// 批量插入父房型下的房间
        /// </summary>
        /// <param name="templateID">模板ID</param>
        /// <param name="checkPlanID">验房计划ID</param>
        /// <param name="parentHouseID">父房型ID</param>
        /// <param name="opUserID">创建人ID</param>
        /// <returns></returns>
        private ReturnCode BatchInsertByParent(Int64 templateID, Int64 checkPlanID, Int64 parentHouseID, Int64 opUserID,ECheckPlanDetailTemplateType parentType)
        {
            // Unlike BatchInsertByFloor, no layout filter applies and the parent house itself is
            // not inserted, only the houses whose AncestorID lists it; @Remark records the parent
            // type.
            string query_sql = " Declare @PrecinctID\tbigint\t Select @PrecinctID=ID From  [dbo].[F_GetAllParentHouse](@HouseID) Where ResKind=1 INSERT INTO CheckHouse_CheckPlanDetail(TemplateID,CheckPlanID,PrecinctID,HouseID,CustomerID,Status, CheckOrder,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate) SELECT @TemplateID,@CheckPlanID,@PrecinctID,ID,0,0,1,@Remark,@CreateUserID,GETDATE(), @CreateUserID,GETDATE() FROM dbo.CRM_HouseInfo WHERE  AncestorID LIKE '%|" + parentHouseID + "|%'";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, parentHouseID);
            pl.addParameter("@TemplateID", SqlDbType.BigInt, 0, templateID);
            pl.addParameter("@CheckPlanID", SqlDbType.BigInt, 0, checkPlanID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, opUserID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 10, (int)parentType);
            return COSystemLib.DataSource.Execute(query_sql, pl);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="checkPlanID"></param>
        /// <param name="dic"></param>
        /// <param name="unCheckList"></param>
        /// <param name="checkTemplateID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode SaveByHouse(Int64 houseID,Int64 checkPlanID,Dictionary<string,string> dic,string[] unCheckList,Int64 checkTemplateID,Int64 opUserID)
        {
            ReturnCode rc = new ReturnCode();
            Int64 templateID = 0;
            // Only the first row, the highest ID among this house's rows in the plan, is inspected
            // and updated.
            List<CCheckPlanDetailBase> basList = List("where  a.CheckPlanID=" + checkPlanID + " and  a.HouseID =" + houseID);
            string sql;
            if (basList != null && basList.Count > 0)
            {
                // A row already marked as a house template passes its TemplateID to Save.
                // Otherwise Save starts from 0, and the row is then re-marked as a house template
                // pointing at whatever ID Save leaves.
                if (basList[0].Remark == ((int)ECheckPlanDetailTemplateType.HouseTemplate).ToString())
                {
                    templateID = basList[0].TemplateID;
                    rc = new CCheckTemplateDetail().Save(ref templateID, dic, unCheckList, checkTemplateID);
                }
                else
                {
                    rc = new CCheckTemplateDetail().Save(ref templateID, dic, unCheckList, checkTemplateID);
                    // Built after Save so that it holds the ID Save wrote back; the update runs
                    // only if Save's Code is positive.
                    sql = "update CheckHouse_CheckPlanDetail set Remark='" + ((int)ECheckPlanDetailTemplateType.HouseTemplate) + "',TemplateID=" + templateID + " where ID=" + basList[0].ID;
                    if (rc.Code > 0)
                    {
                        rc = COSystemLib.DataSource.Execute(sql, null);
                    }
                }
            }
            else
            {
                // With no row yet, a house-template row is inserted whenever Save's Code is
                // positive, whatever templateID then holds.
                rc = new CCheckTemplateDetail().Save(ref templateID, dic, unCheckList, checkTemplateID);
                if (rc.Code > 0)
                {
                    rc = Insert(templateID, houseID, checkPlanID, opUserID, (int)ECheckPlanDetailTemplateType.HouseTemplate);
                }
            }
            return rc;
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="houseID"></param>
        /// <param name="checkPlanID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        private ReturnCode Insert(Int64 templateID, Int64 houseID, Int64 checkPlanID, Int64 opUserID,int remark)
        {
            // Same precinct lookup as the batch inserts, but it writes a single VALUES row for
            // houseID.
            string query_sql = " Declare @PrecinctID\tbigint\t Select @PrecinctID=ID From  [dbo].[F_GetAllParentHouse](@HouseID) Where ResKind=1 INSERT INTO CheckHouse_CheckPlanDetail(TemplateID,CheckPlanID,PrecinctID,HouseID,CustomerID,Status, CheckOrder,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate) values( @TemplateID,@CheckPlanID,@PrecinctID,@HouseID,0,0,1,@Remark,@CreateUserID,GETDATE(),@CreateUserID,GETDATE())";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@TemplateID", SqlDbType.BigInt, 0, templateID);
            pl.addParameter("@CheckPlanID", SqlDbType.BigInt, 0, checkPlanID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, opUserID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 10, remark);
            return COSystemLib.DataSource.Execute(query_sql, pl);
        }
       /// <summary>
        /// 判断户型是否已经验证
        /// </summary>
        /// <param name="floorID"></param>
        /// <returns></returns>
        public ReturnCode CheckExistsByFloor(Int64 floorID,Int64 planID)
        {
             // Code 100 means no row was found and -1 means at least one was. Any row of the plan
             // for a house of this layout counts unless its Remark is '0', so rows marked 99 by
             // SaveByFloor count too.
             string sql = "select top 1 * from CheckHouse_CheckPlanDetail where Remark<>'0' and CheckPlanID="+planID+" AND HouseID in(select HouseID from dbo.CRM_RoomInfo WHERE RoomDetailID = @FloorID)";
             ParameterList pl = new ParameterList();
            pl.addParameter("@FloorID",SqlDbType.BigInt,0,floorID);
            ReturnCode rcode = new ReturnCode();
                rcode.Code = 100;
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql,pl,table);
            if (table.Rows.Count > 0)
            {
                rcode.Code = -1;
            }
            return rcode;
        }
        /// <summary>
        /// 判断父房型是否已经验证
        /// </summary>
        /// <param name="parentHouseID"></param>
        /// <param name="checkPlanID"></param>
        /// <returns></returns>
        public ReturnCode CheckExistsByParentHouse(Int64 parentHouseID,Int64 checkPlanID,ECheckPlanDetailTemplateType templateType)
        {
            // Descendant rows saved under the same parent type do not count, so saving again at
            // that level passes. A descendant row with any other Remark except '0' gives -1.
            string sql = "select top 1 * from CheckHouse_CheckPlanDetail where Remark<>'0' and Remark<>'"+(int)templateType+"' and CheckPlanID="+checkPlanID+" and HouseID in(select HouseID from dbo.CRM_HouseInfo WHERE    AncestorID LIKE '%|" + parentHouseID + "|%')";
            ReturnCode rcode = new ReturnCode();
                rcode.Code = 100;
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql,null, table);
            if (table.Rows.Count > 0)
            {
                rcode.Code = -1;
            }
            return rcode;
        }
        /// <summary>
        /// 判断户是否已经验证
        /// </summary>
        /// <param name="houseID"></param>
        public ReturnCode CheckExistsByHouse(Int64 houseID,Int64 checkPlanID)
        {
            // Only rows of this house whose Remark is neither the house-template code nor '0' give
            // -1, so a house already saved on its own can be saved again.
            string sql = "select top 1 * from CheckHouse_CheckPlanDetail where Remark<>'"+((int)ECheckPlanDetailTemplateType.HouseTemplate)+"' and Remark<>'0' and CheckPlanID="+checkPlanID+" and HouseID =" + houseID;
            ReturnCode rcode = new ReturnCode();
            rcode.Code = 100;
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql,null,table);
            if (table.Rows.Count > 0)
            {
                rcode.Code=-1;
            }
            return rcode;
        }
    }
}
