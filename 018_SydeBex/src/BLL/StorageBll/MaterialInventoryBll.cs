/*
 * Serves stocktaking: it lists approved plan details, lists material classes for a plan, pages
 * through the material lines of one plan, and records counted results. Most data access goes
 * through WyglClass.StoreHouse.MaterialInventory. Filters are built as SQL fragments with SqlStr
 * and SqlIdList and passed to that class with a 1-based inclusive row range.
 * GetMaterialInventoryDetail checks the scheme status first and creates the scheme lines when it
 * is 1, so the lines exist before they are queried. MaterialInventory writes counts only when the
 * status is 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Entity.StorageEntity;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Xml.Serialization;
using WyglClass.StoreHouse.Model;



namespace SydeBex.BLL.StorageBll
{
    public class MaterialInventoryBll
    {

        public List<MaterialInventoryPlanDetailEntity> GetMaterialInventoryList(MaterialInventoryE model, Int64 UserID,out Int32 TotalRecordCount)
        {
            DataTable d = new DataTable();
            WyglClass.StoreHouse.MaterialInventory MIEntity = new WyglClass.StoreHouse.MaterialInventory();
            string condition = "";
            if (model.InventoryType > 0)
            {
                condition += " AND b.InventoryType=" + model.InventoryType;
            }
            if (model.InventoryGrade > 0)
            {
                condition += " AND b.InventoryGrade=" + model.InventoryGrade;
            }
            if (model.SchemeStatus > 0)
            {
                condition += " AND a.SchemeStatus=" + model.SchemeStatus;
            }
            if (!string.IsNullOrEmpty(model.PlanBeginDate))
            {
                // A plan matches when it starts on or before PlanBeginDate and ends on or after
                // PlanEndDate, that is, when it covers the whole given range.
                condition += " AND b.PlanBeginDate <= '" + SqlStr(model.PlanBeginDate) + "'";
            }
            if (!string.IsNullOrEmpty(model.PlanEndDate))
            {
                condition += " AND b.PlanEndDate >= '" + SqlStr(model.PlanEndDate) + "'";
            }
            if (!string.IsNullOrEmpty(model.KeyWord))
            {
                condition += " AND (ssh.StoreHouseName LIKE '%" + SqlStr(model.KeyWord) + "%' OR b.PlanName LIKE '%" + SqlStr(model.KeyWord) + "%')";
            }
            //只查询审核通过的 盘点计划
            condition += " AND b.IsCheck =1 AND a.SchemeStatus IN (1,2)";
            // A positive ID replaces every filter built above, including the approval and status
            // checks, with a single ID match.
            if (model.ID > 0)
            {
                condition = " AND A.ID=" + model.ID;
            }


            // Same row range as in the purchase bill listing: page 2 of size 10 is rows 11 to 20.
            Int32 pageIndex = 1;
            Int32 pageCount = 0;
            if (model.PageIndex > 1)
            {
                pageIndex = (model.PageIndex - 1) * model.PageSize + 1;
                pageCount = model.PageIndex * model.PageSize;
            }
            else
            {
                pageCount = model.PageIndex * model.PageSize;
            }
            d = MIEntity.QueryPlanDetail(condition, UserID,pageIndex, pageCount);
            // The total comes from a second query with no range and counts the rows it returns, so
            // all matching rows are loaded once more.
            TotalRecordCount = MIEntity.QueryPlanDetail(condition, UserID).Rows.Count;

            return ConvertHelper<MaterialInventoryPlanDetailEntity>.FillModel(d);
        }

        /// <summary>
        /// 获取物料分类列表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<MaterialClassE> GetMaterialClassList(Int64 ID, Int64 parentID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 6, ID);
            paras.addParameter("@ParentID", SqlDbType.BigInt, 6, parentID);
            DataSet ds = new DataSet();
            ReturnCode re = DataSource.RunProc("Wygl_SH_MaterialClass_MaterialInventory", paras, ds);
            // Returns null when the procedure returns no table.
            if (ds != null && ds.Tables.Count > 0)
            {
                return ConvertHelper<MaterialClassE>.FillModel(ds.Tables[0]);
            }
            return null;
        }

        /// <summary>
        /// 获取盘点计划明细
        /// </summary>
        /// <returns></returns>
        public List<Sh_MaterialCheckScheme> GetMaterialInventoryDetail(MaterialInventoryE model,Int64 UserID)
        {
            /**
            * 当GetCheckSchemeStatus==1 需要创建 盘点明细
            * */
            WyglClass.StoreHouse.MaterialInventory MIEntity = new WyglClass.StoreHouse.MaterialInventory();
            // The first argument here carries the plan detail ID (the value matched against
            // PlanDetailID below). MaterialInventory instead passes its ID as the second argument.
            Int32 status = MIEntity.GetCheckSchemeStatus(model.ID, 0);
            if (status == 1)
            {
                // When the status is 1, the scheme is created first. A negative result ends the
                // call with null before any query runs.
                COSystemLib.Base.ReturnCode re = MIEntity.CreateInventoryScheme(model.ID, UserID);
                if (re.Code < 0)
                {
                    //盘点失败
                    return null;
                }
            }

            

            string condition = " And smcs.PlanDetailID =" + model.ID;
            //物料分类
            if (model.MaterialClassID > 0)
            {
                // The path is AncestorID followed by the class's own ID and '|'. It must contain
                // '|MaterialClassID|', so the filter selects the chosen class and classes whose
                // ancestor list holds it.
                condition += " AND (smc.AncestorID + convert(varchar(20),smc.id ) + '|'  like  '%|" + model.MaterialClassID + "|%' ) ";
            }
            //盘点结果
            if (!string.IsNullOrEmpty(model.InventoryResult))
            {
                // Only numeric parts of InventoryResult reach the IN list.
                condition += " AND smcs.InventoryResult IN (" + SqlIdList(model.InventoryResult) + ")";
            }
            //物料名称
            if (!string.IsNullOrEmpty(model.MaterialName))
            {
                condition += " AND sm.MaterialName LIKE '%" + SqlStr(model.MaterialName) + "%'";
            }
            if (!string.IsNullOrEmpty(model.MaterialCode))
            {
                condition += " AND sm.MaterialCode='" + SqlStr(model.MaterialCode) + "'";
            }

            Int32 pageIndex = 1;
            Int32 pageCount = 0;
            if (model.PageIndex > 1)
            {
                pageIndex = (model.PageIndex - 1) * model.PageSize + 1;
                pageCount = model.PageIndex * model.PageSize;
            }
            else
            {
                pageCount = model.PageIndex * model.PageSize;
            }
            MIEntity = new WyglClass.StoreHouse.MaterialInventory();

            DataTable dt = MIEntity.QueryMaterialCheckScheme(condition, pageIndex, pageCount);

            // An empty page returns null rather than an empty list, and the total is computed only
            // when the page has rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                //查询总条数
                MIEntity = new WyglClass.StoreHouse.MaterialInventory();
                DataTable dttotalCount = MIEntity.QueryMaterialCheckScheme(condition);
                Int32 totalNumber = dttotalCount.Rows.Count;
                List<Sh_MaterialCheckScheme> lSMaterialCheckScheme = ConvertHelper<Sh_MaterialCheckScheme>.FillModel(dt);
                foreach (Sh_MaterialCheckScheme item in lSMaterialCheckScheme)
                {
                    // The total is copied onto every item, since the method returns only the list.
                    item.TotalRecordCount = totalNumber;
                }
                return lSMaterialCheckScheme;
            }
            return null;
        }

        /// <summary>
        /// 盘点作业
        /// </summary>
        /// <param name="model"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData MaterialInventory(Sh_MaterialCheckScheme model, Int64 UserID)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            WyglClass.StoreHouse.MaterialInventory MIEntity = new WyglClass.StoreHouse.MaterialInventory();
            // Counts are written only while the status is 2. Any other value returns -100 without
            // writing.
            Int32 status = MIEntity.GetCheckSchemeStatus(0, model.ID);
            //1：判断是否在盘点作业中
            if (status != 2)
            {
                response.NWRespCode = "-100";
                response.NWErrMsg = "盘点作业处于非盘点状态，无法进行盘点作业！";
                return response;
            }

            //2：进行盘点作业
            MIEntity = new WyglClass.StoreHouse.MaterialInventory();
            // The updating user comes from the caller's UserID and replaces any value in the
            // model.
            model.UpdateUserID = UserID;
            COSystemLib.Base.ReturnCode re = MIEntity.UpdateCheckSchemeInfoApp(model);
            // A negative code returns the procedure's message. Otherwise the success values set at
            // the start are returned.
            if (re.Code < 0)
            {
                response.NWRespCode = "-100";
                response.NWErrMsg = re.Message;
               
            }
            return response;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles single quotes for use inside a quoted SQL literal; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留以逗号分隔的数字
        /// </summary>
        private static string SqlIdList(string value)
        {
            // Keeps the comma-separated parts that parse as long, so " 3,a, 04" becomes "3,4".
            // Null stays null.
            if (value == null)
            {
                return null;
            }
            List<string> ids = new List<string>();
            foreach (string part in value.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids.ToArray());
        }


    }
}
