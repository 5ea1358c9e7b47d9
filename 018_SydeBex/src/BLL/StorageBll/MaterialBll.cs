/*
 * Reads and writes material records in SH_Material for the storage module, and answers
 * purchase-request callbacks. Read methods build SQL text, run it through DataSource into a
 * DataTable, and turn rows into entity lists with ConvertHelper<T>.FillModel. Paged lists go
 * through stored procedures instead. Adding materials runs from AddMaterial(list) to
 * AddMaterial(item) to AddMaterialClassFoCode, which calls the private lookups GetMaterialClassID,
 * GetMaterialUnit and IsExistBillNo before it chooses between an update and an insert. The class
 * keeps no fields, so every call builds its own ParameterList and tables. System settings read
 * through SystemParamValue can change which rows the queries return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data.SqlClient;
using SydeBex.Entity.StorageEntity;
using SydeBex.Entity.StoreHouse;
using MaterialE = SydeBex.Entity.StoreHouse.MaterialE;
namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 所有与物品有关的操作均放到此类
    /// </summary>
    public class MaterialBll
    {
        /// <summary>
        /// 通过仓库ID树状类别获得物品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialB> GetMaterialListByClass(MaterialBalanceClassR model)
        {
            // The same query serves both callers: this typed list and the DataTable method below.
            // FillModel maps each row's columns onto a MaterialB.
            DataTable dt = null;
            dt = GetMaterialByClass(model);
            return ConvertHelper<MaterialB>.FillModel(dt);
        }

        /// <summary>
        /// Builds one SELECT per call that returns every matching material with its stock in
        /// model.StoreHouseID, its unit names and its class name. The filters are added in a fixed
        /// order after a single WHERE.
        /// </summary>
        public DataTable GetMaterialByClass(MaterialBalanceClassR model)
        {
            ParameterList parameters = new ParameterList();
            StringBuilder strSql = new StringBuilder();            
            // DISTINCT collapses duplicate joined rows. Amount is the stock passed through FLOAT
            // and then text, so a stored 5.000 comes out as "5".
            strSql.AppendLine("Select distinct a.ID,a.MaterialCode,a.MaterialName,a.RefPrice,a.AmountLow,a.AmountHigh,a.Spec,a.MaterialClassID,smc.ClassName as MaterialClassName,a.Brand, ");
            strSql.AppendLine("a1.ParamValueName Unit,CONVERT(VARCHAR,convert(FLOAT,ISNULL(c.MaterialLeftAmount,0))) as Amount ");
            // A null UnitExchangeRatio counts as 1, so the big-unit columns then equal the
            // small-unit ones. For example, ratio 12, stock 36 and RefPrice 2 give BigAmount 3 and
            // RefBigPrice 24. IsShowBigUnit is 0 when the sp row is missing.
            strSql.AppendLine(",a.UnitExchangeRatio,ab1.ParamValueName AS BigUnit,a.RefPrice * ISNULL(a.UnitExchangeRatio,1) AS RefBigPrice,ISNULL(c.MaterialLeftAmount,0) / ISNULL(a.UnitExchangeRatio,1) AS BigAmount,ISNULL(sp.ParamValue,0) AS IsShowBigUnit ");

            strSql.AppendLine("From SH_Material a   with (nolock) Left join System_ParamValue a1   with (nolock) on a.Unit=a1.ParamValue and A1.ParamTypeID = 1060 ");
            strSql.AppendLine("Left join System_ParamValue ab1   with (nolock) on a.BigUnit=ab1.ParamValue and ab1.ParamTypeID = 1060 ");
            // This join has no condition on a, so the same setting row (if any) is attached to
            // every material.
            strSql.AppendLine("Left join System_ParamValue sp with (nolock) on sp.ParamTypeID = 30502020 AND sp.ParamValueID=38 ");
            // Stock is Amount minus FreezeAmount, summed per material within the chosen storehouse
            // only. A material with no balance rows there gets NULL here, which the SELECT shows
            // as 0.
            strSql.AppendLine("left join (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID FROM SH_MaterialBalance   with (nolock) ");
            strSql.AppendLine(string.Format("WHERE StoreHouseID={0}", model.StoreHouseID));
            strSql.AppendLine("  GROUP BY [MaterialID],StoreHouseID) c ON a.ID = c.MaterialID  ");
            strSql.AppendLine("left join SH_MaterialClass smc with (nolock) ON a.MaterialClassID = smc.ID ");
            // Only this block writes WHERE, and every later filter starts with AND, so this block
            // must stay ahead of them.
            if (model.ParentID > 0)
            {
                if (model.Model == 1)
                {
                    // Model 1 matches the whole class subtree. The class's AncestorID plus its own
                    // ID plus '|' must contain |ParentID|. For example, class 7 with AncestorID
                    // '|1|3|' becomes '|1|3|7|' and matches ParentID 3 or 7.
                    strSql.AppendLine(string.Format("WHERE (smc.AncestorID + convert(varchar(20),smc.id ) + '|'  like  '%|{0}|%' ) /*AND ISNULL(IsDisable,0)=0*/ ", model.ParentID));
                }
                else
                {
                    // Any other Model value matches only materials placed directly in that class.
                    strSql.AppendLine(string.Format("WHERE MaterialClassID='{0}' /*AND ISNULL(IsDisable,0)=0*/ ", model.ParentID));
                }
            }
            else
            {
                // 1=1 gives the following AND clauses a WHERE to attach to when no class filter
                // applies.
                strSql.AppendLine("WHERE /*ISNULL(IsDisable,0)=0 */ 1=1 ");
            }
            // The keyword is a substring match on either the code or the name, sent as a
            // parameter.
            if (!string.IsNullOrEmpty(model.KeyWord))
            {
                strSql.AppendLine(" AND (a.MaterialCode LIKE '%' + @KeyWord + '%' OR a.MaterialName LIKE '%' + @KeyWord + '%' ) ");
                parameters.addParameter("@KeyWord", SqlDbType.NVarChar, 500, model.KeyWord);
            }
            // Unless ShowDisable is 1, disabled materials are dropped. A null IsDisable counts as
            // enabled.
            if (model.ShowDisable != 1)
                strSql.AppendLine(string.Format(" AND ISNULL(IsDisable,0)=0 "));
            // Zero-stock hiding applies only when a storehouse is given. The > 0 test also drops
            // materials with no balance row, because NULL compares false.
            if (model.HideZeroStock == 1 && model.StoreHouseID > 0)
            {
                strSql.AppendLine(string.Format(" AND c.MaterialLeftAmount > 0 "));
            }
            if (!string.IsNullOrEmpty(model.MaterialCode))
            {
                strSql.AppendLine(" AND a.MaterialCode = @MaterialCode ");
                parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 500, model.MaterialCode);
            }
            #region 增加根据paramValue控制物品启用判断
            // When setting 3050201535/1 reads 1, only rows with ischeck=1 are listed. Under the
            // same setting, AddMaterialClassFoCode inserts new materials with ischeck=0, so they
            // stay out of this list until ischeck becomes 1.
            if (PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("3050201535", "1")) == 1)
            {
                strSql.AppendLine(" AND a.ischeck=1 ");
            }
            #endregion
            #region 增加根据paramValue控制物料类型是否区分固定资产
            string MaterialCategoryStr;
            // With ShowAssets 1, the setting text is placed directly inside NOT IN (...), so it
            // has to be a comma-separated list of values. A null MaterialCategory counts as 0, and
            // an empty setting skips the filter.
            if (model.ShowAssets == 1)
            {
                MaterialCategoryStr = PublicFuction.CNullToStr((new SystemParamValue()).getParamValue("30502020", "11"));
                if (!string.IsNullOrEmpty(MaterialCategoryStr))
                    strSql.AppendLine(string.Format(" AND ISNULL(a.MaterialCategory,0) NOT IN ({0})", MaterialCategoryStr));
            }
            #endregion
            strSql.AppendLine(" Order By MaterialCode ");
            DataTable DT = new DataTable();
            DataSource.Query(strSql.ToString(), parameters, DT);
            return DT;
        }

        /// <summary>
        /// 获得物品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialP> GetMaterial(MaterialCao model)
        {
            // GetMaterialDetailBy chooses the lookup key. Its rows, one per batch, become
            // MaterialP items.
            DataTable dt = null;
            dt = GetMaterialDetailBy(model);
            return ConvertHelper<MaterialP>.FillModel(dt);
        }

        /// <summary>
        /// 分页获得物品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialQueryList> GetMaterialQueryList(MaterialCondition model)
        {
            ParameterList parameterList = new ParameterList();
            string PageCondition = string.Empty;
            int pagestart = 1;
            int pageEnd = 0;
            // Page bounds: PageIndex 3 with PageSize 20 gives rows 41–60. PageIndex 1 gives 1–20.
            // PageIndex 0 gives "BETWEEN 1 AND 0", which selects nothing.
            if (model.PageIndex > 1)
            {
                pagestart = (model.PageIndex - 1) * model.PageSize + 1;
                pageEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                pageEnd = model.PageIndex * model.PageSize;
            }
            // The range is sent as text, and Wygl_SH_MaterialQueryList_PDA applies it.
            PageCondition = string.Format("  Row BETWEEN {0} AND {1}", pagestart, pageEnd);

            string Condition = string.Empty;
            if (model.MaterialClassID > 0)
            {
                MaterialClassBll bll = new MaterialClassBll();
                // Restricts results to the class ID list that MaterialClassBll returns, which is
                // placed directly into IN(...).
                Condition += string.Format(" AND MaterialClassID IN({0}) ", bll.GetAllMaterialClassByID(model.MaterialClassID));
            }
            if (!String.IsNullOrEmpty(model.QueryCondition))
            {
                // Single quotes are doubled so the text stays inside the LIKE literals. It is
                // matched as a substring of code, name, barcode or brand.
                string QueryCondition = model.QueryCondition.Replace("'", "''");
                Condition += string.Format(" AND (MaterialCode LIKE '%{0}%' OR MaterialName LIKE '%{1}%' OR MaterialBarCode LIKE '%{2}%' OR Brand LIKE '%{3}%') ",
                     QueryCondition, QueryCondition, QueryCondition, QueryCondition);
            }

            parameterList.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            // The assembled filter travels as one NVarChar(600) parameter, so the procedure
            // receives it as text rather than as separate values.
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 600, Condition);
            parameterList.addParameter("@StockStatus", SqlDbType.BigInt, 2, model.StockStatus);
            parameterList.addParameter("@PageCondition", SqlDbType.NVarChar, 600, PageCondition);

            DataSet ds = new DataSet();
            // The stored procedure fills ds. Only its first result table is mapped, and the
            // returned code is not consulted.
            ReturnCode code = DataSource.RunProc("Wygl_SH_MaterialQueryList_PDA", parameterList, ds);
            return ConvertHelper<MaterialQueryList>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 自有物品主页面数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialQueryList> GetMaterialUserPage(StockCondition model)
        {
            // Uses the same page arithmetic as GetMaterialQueryList, but here the row range is the
            // only condition and is sent as @Condition.
            ParameterList parameterList = new ParameterList();
            int pagestart = 1;
            int pageEnd = 0;
            if (model.PageIndex > 1)
            {
                pagestart = (model.PageIndex - 1) * model.PageSize + 1;
                pageEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                pageEnd = model.PageIndex * model.PageSize;
            }
            string PageCondition = string.Empty;
            PageCondition = string.Format("  Row BETWEEN {0} AND {1}", pagestart, pageEnd);

            parameterList.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 600, PageCondition);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_SH_MaterialUserPage_PDA", parameterList, ds);
            return ConvertHelper<MaterialQueryList>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 添加自有物料
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ResponseData AddMaterialUser(string IDs)
        {
            // The response starts as success and is overwritten only on a failed check or a failed
            // query.
            ResponseData res = new ResponseData();
            res.Record = new List<Object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";

            // Accepts only comma-separated integers, each optionally wrapped in single quotes,
            // with spaces around commas, such as "12, '15',7". A null input is tested as empty and
            // rejected. Only text that passes reaches the IN list below.
            if (!Regex.IsMatch(IDs ?? "", @"^\s*'?\d+'?(\s*,\s*'?\d+'?)*\s*$"))
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = "处理失败：ID格式不正确";
                return res;
            }
            // Sets IsUserd=1 on every listed ID in one statement.
            string strSql = string.Format(@"UPDATE  SH_Material SET IsUserd=1 WHERE ID IN({0}) ", IDs);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSql, null, dt);
            // A negative code marks failure and its message is passed through. On success,
            // RecordCount is 1 however many rows changed.
            if (code.Code < 0)
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = code.Message;
                return res;
            }
            else
            {
                res.RecordCount = 1;
            }
            return res;
        }
        /// <summary>
        /// 获得物品详细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetMaterialDetailBy(MaterialCao model)
        {
            // Lookup priority is ID, then MaterialCode, then MaterialBarCode. The first that is
            // set wins.
            ParameterList parameters = new ParameterList();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT a.ID,a.MaterialCode,a.MaterialName,a.RefPrice,a.Package,a.MinOrder,a.AmountLow,a.AmountHigh,a.MaterialBarCode,a.FileID,a.Remark,a.Spec,a.Brand, ");
            strSql.AppendLine("b.ID AS MaterialClassID,b.ClassName AS MaterialClassName,p1.ParamValueName AS MaterialType,p2.ParamValueName AS Unit ");
            // ComputedBalance is RefPrice times stock, rounded to 2 decimals. For example, 2.5 × 3
            // gives 7.50.
            strSql.AppendLine(" ,CONVERT(VARCHAR,convert(FLOAT,ISNULL(c.MaterialLeftAmount,0))) as Amount,SSH.StoreHouseName,c.CreateDate,c.BatchNo,CONVERT(DECIMAL(18,2),RefPrice*CONVERT(DECIMAL(18,4),convert(FLOAT,ISNULL(c.MaterialLeftAmount,0)))) ComputedBalance ");
            strSql.AppendLine(",SF.ID PicID");
            strSql.AppendLine("FROM dbo.SH_Material a WITH (NOLOCK) ");
            strSql.AppendLine("LEFT JOIN dbo.System_ParamValue p1 WITH (NOLOCK) ON a.MaterialType=p1.ParamValueID AND p1.ParamTypeID='30501501' ");
            strSql.AppendLine("LEFT JOIN dbo.System_ParamValue p2 WITH (NOLOCK) ON a.Unit=p2.ParamValueID AND p2.ParamTypeID='1060' ");
            strSql.AppendLine("LEFT JOIN dbo.SH_MaterialClass b WITH (NOLOCK) ON a.MaterialClassID=b.ID ");
            // Grouping also by CreateDate and BatchNo means one material can return several rows,
            // one per batch held in the storehouse.
            strSql.AppendLine("LEFT JOIN (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID,CreateDate,BatchNo FROM SH_MaterialBalance with (nolock) ");
            strSql.AppendFormat(" WHERE StoreHouseID={0} ", model.StoreHouseID);
            strSql.AppendLine(" GROUP BY MaterialID,StoreHouseID,CreateDate,BatchNo) c ON a.ID = c.MaterialID ");
            strSql.AppendLine("LEFT JOIN dbo.SH_StoreHouse SSH WITH (NOLOCK) ON ssh.ID = c.StoreHouseID ");
            // PicID is the highest System_File ID that shares the material's FileID, or NULL when
            // there is none.
            strSql.AppendLine("Outer Apply (Select top 1 ID from System_File(NOLOCK) Where a.FileID = FileID Order By ID desc) AS SF ");
            if (model.ID > 0)
            {
                strSql.AppendLine(string.Format("WHERE ISNULL(IsDisable,0)=0  AND a.ID='{0}' ", model.ID));
            }
            else if (model.MaterialCode.Length > 0)
            {
                strSql.AppendLine("WHERE ISNULL(IsDisable,0)=0  AND a.MaterialCode=@MaterialCode ");
                parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 500, model.MaterialCode);
            }
            else if (model.MaterialBarCode.Length > 0)
            {
                strSql.AppendLine("WHERE ISNULL(IsDisable,0)=0  AND a.MaterialBarCode=@MaterialBarCode ");
                parameters.addParameter("@MaterialBarCode", SqlDbType.NVarChar, 500, model.MaterialBarCode);
            }
            else
            {
                // With no usable key the method returns null, not an empty table.
                return null;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), parameters, dt);
            return dt;
        }

        /// <summary>
        /// 获得物品详细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetMaterialDetail(long ID)
        {
            // A detail query by ID alone, without stock, batch or picture columns. It returns only
            // enabled materials.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT a.ID,a.MaterialCode,a.MaterialName,a.RefPrice,a.Package,a.MinOrder,a.AmountLow,a.AmountHigh,a.MaterialBarCode,a.FileID,a.Remark, ");
            strSql.AppendLine("b.ID AS MaterialClassID,b.ClassName AS MaterialClassName,p1.ParamValueName AS MaterialType,p2.ParamValueName AS Unit ");
            strSql.AppendLine("FROM dbo.SH_Material a WITH (NOLOCK) ");
            strSql.AppendLine("LEFT JOIN dbo.System_ParamValue p1 WITH (NOLOCK) ON a.MaterialType=p1.ParamValueID AND p1.ParamTypeID='30501501' ");
            strSql.AppendLine("LEFT JOIN dbo.System_ParamValue p2 WITH (NOLOCK) ON a.Unit=p2.ParamValueID AND p2.ParamTypeID='1060' ");
            strSql.AppendLine("LEFT JOIN dbo.SH_MaterialClass b WITH (NOLOCK) ON a.MaterialClassID=b.ID ");

            strSql.AppendLine(string.Format("WHERE ISNULL(IsDisable,0)=0  AND a.ID='{0}' ", ID));

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public List<MaterialAddResultEntity> AddMaterial(List<MaterialE> lst)
        {
            // Builds one result per input, in input order. A failed item does not stop the rest.
            List<MaterialAddResultEntity> r = new List<MaterialAddResultEntity>();
            for (int i = 0; i < lst.Count; i++)
            {
                MaterialAddResultEntity add = AddMaterial(lst[i]);
                r.Add(add);
            }
            return r;
        }
        public MaterialAddResultEntity AddMaterial(MaterialE item)
        {
            // OpDateTime records local time after the write attempt.
            ReturnCode code = AddMaterialClassFoCode(item);
            return new MaterialAddResultEntity()
            {
                MaterialCode = item.MaterialCode,
                OpDateTime= DateTime.Now,
                Result = code
            };        
        }

        /// <summary>
        /// Inserts or updates a material, keyed by MaterialCode. The result code is 100 on success,
        /// -1 when a required field is missing, -2 when the class code is unknown, and otherwise
        /// whatever Execute returns.
        /// </summary>
        public ReturnCode AddMaterialClassFoCode(MaterialE item)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            rc.Message = "处理成功";
            if (String.IsNullOrEmpty(item.MaterialName) ||
                String.IsNullOrEmpty(item.MaterialCode) ||
                String.IsNullOrEmpty(item.ClassCode) || string.IsNullOrEmpty(item.UnitName))
            {
                rc.Code = -1;
                rc.Message = "处理失败：MaterialName、MaterialCode、ClassCode、UnitName有未传值的";
                return rc;
            }
            // GetMaterialClassID returns 0 when no class has this code.
            int MaterialClassID = this.GetMaterialClassID(item.ClassCode);
            if (MaterialClassID == 0)
            {
                rc.Code = -2;
                rc.Message = "处理失败：未找到指定的分类编码";
                return rc;
            }
            // ischeck is set to the inverse of the setting that GetMaterialByClass uses to filter
            // on ischeck=1.
            int ischeck = 1;
            if (PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("3050201535", "1")) == 1)
            {
                ischeck = 0;
            }
            string sql = "";
            string Spec = item.Spec;
            // The unit name is mapped to its ParamvalueID. An unknown name yields "", which is
            // written into Unit as ''.
            string Unit = GetMaterialUnit(item.UnitName);
            // Fixed values written only on insert. Creator and updater are user "1", and empty
            // AmountLow and AmountHigh become 0.
            string CostAithmetic = "";
            string RefPrice = "";
            string CreateUserID = "1";
            string UpdateUserID = "1";
            string Remark = "";
            string AmountLow = "";
            string MaterialType = "";
            string MaterialBarCode = "";
            string MaterialPhoto = "";
            string Package = "";
            string Brand = "";
            string MinOrder = "";
            string AmountHigh = "";
            // A missing IsDisable is stored as "0", meaning enabled.
            string IsDisable = string.IsNullOrEmpty(item.IsDisable) ? "0" : item.IsDisable;
            string ApplyRange = "";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 500, item.MaterialCode);
            parameters.addParameter("@MaterialName", SqlDbType.NVarChar, 500, item.MaterialName);
            parameters.addParameter("@Spec", SqlDbType.NVarChar, 500, Spec ?? "");
            parameters.addParameter("@IsDisable", SqlDbType.NVarChar, 50, IsDisable);

            // For an existing code, only the name, class, unit, spec and disable flag change. All
            // other columns keep their values.
            if (IsExistBillNo(item.MaterialCode))
            {
                sql = "Update SH_Material set IsDisable=@IsDisable,MaterialName=@MaterialName, MaterialClassID='" + MaterialClassID + "', Unit='" + Unit +
                        "', Spec=@Spec where MaterialCode=@MaterialCode";
            }
            else
            {
                sql = @"INSERT INTO dbo.SH_Material( MaterialCode ,MaterialName ,MaterialClassID ,Spec ,Unit ,CostArithmetic ,RefPrice ,
                      CreateUserID ,UpdateUserID ,Remark ,AmountLow ,MaterialType ,
                      MaterialBarCode ,FileID ,Brand ,Package ,MinOrder,AmountHigh,IsDisable,ischeck,MaterialCategory,ApplyRange) 
                    VALUES(@MaterialCode,@MaterialName,'" + MaterialClassID + "',@Spec,'" + Unit + "','" +
                          CostAithmetic + "','" + RefPrice + "','" +
                          CreateUserID + "','" + UpdateUserID + "','" + Remark + "'," + (AmountLow.Equals(string.Empty) ? "0" : AmountLow) + ",'" +
                          MaterialType + "','" +
                          MaterialBarCode + "','" + MaterialPhoto + "','" + Brand + "','" +
                          Package + "','" + MinOrder + "'," + (AmountHigh.Equals(string.Empty) ? "0" : AmountHigh) + ",@IsDisable," + ischeck + ",NULL,";
                // An empty ApplyRange is written as SQL NULL rather than ''.
                sql += (ApplyRange.Equals(string.Empty) ? "NULL" : "'" + ApplyRange + "'") + ")";
                sql += "declare @MaterialID bigint \r\n";
            }

            // The statement is wrapped in an explicit transaction before it runs.
            sql = "BEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            rc = DataSource.Execute(sql, parameters);
            return rc;
        }
        /// <summary>
        /// Returns the ID from the first row whose Code matches, or 0 when there is none.
        /// </summary>
        private int GetMaterialClassID(string ClassCode)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassCode", SqlDbType.NVarChar, 500, ClassCode ?? "");
            string strSql = "select ID from SH_MaterialClass where Code=@ClassCode \n";
            DataTable DT = new DataTable();
            DataSource.Query(strSql, parameters, DT);
            if (DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(DT.Rows[0]["ID"]);
            }
            return 0;
        }
        /// <summary>
        /// Maps a unit name to its ParamvalueID under type 1060, taking the first match. Returns ""
        /// when the name is not found.
        /// </summary>
        private string GetMaterialUnit(string unit)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Unit", SqlDbType.NVarChar, 500, unit ?? "");
            string strSql = "select ParamvalueID from System_ParamValue where  paramtypeid='1060' and ParamvalueName=@Unit \n";
            DataTable DT = new DataTable();
            DataSource.Query(strSql, parameters, DT);
            if (DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(DT.Rows[0]["ParamvalueID"]);
            }
            return "";
        }
        /// <summary>
        /// 判断编码是否已存在
        /// </summary>
        /// <param name="MaterialCode"></param>
        /// <returns></returns>
        private bool IsExistBillNo(string MaterialCode)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 500, MaterialCode ?? "");
            // Any row with this exact code counts, disabled or not.
            string strSql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialCode=@MaterialCode \n";
            DataTable DT = new DataTable();
            DataSource.Query(strSql, parameters, DT);
            if (DT.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断条形码是否已存在
        /// </summary>
        /// <param name="MaterialBarCode"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        private bool IsExistBarCode(string MaterialBarCode, string ID)
        {
            // An empty barcode never counts as a duplicate. The row with the given ID is excluded
            // so that a material's own barcode is not a clash.
            if (MaterialBarCode != "")
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@MaterialBarCode", SqlDbType.NVarChar, 500, MaterialBarCode ?? "");
                parameters.addParameter("@ID", SqlDbType.NVarChar, 50, ID ?? "");
                string strSql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialBarCode=@MaterialBarCode and A.ID <> @ID \n";
                DataTable DT = new DataTable();
                DataSource.Query(strSql, parameters, DT);
                if (DT.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断物料名称是否已存在
        /// </summary>
        /// <param name="MaterialID"></param>
        /// <param name="MaterialName"></param>
        /// <param name="Spec"></param>
        /// <param name="brand"></param>
        /// <returns></returns>
        private bool IsExistMaterialName(string MaterialID, string MaterialName, string Spec, string brand)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaterialName", SqlDbType.NVarChar, 500, MaterialName ?? "");
            string strSql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialName=@MaterialName \n";
            // When this setting is 1, Spec and Brand join the name in the duplicate key. Otherwise
            // the name alone decides.
            if (PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("30502020", "3")) == 1) //同名物资规格不同 24添加 3 不能0
            {
                strSql += " AND A.Spec=@Spec AND A.Brand=@Brand";
                parameters.addParameter("@Spec", SqlDbType.NVarChar, 500, Spec ?? "");
                parameters.addParameter("@Brand", SqlDbType.NVarChar, 500, brand ?? "");
            }
            // The material's own row is excluded so editing it does not match itself.
            strSql += " AND A.ID<>@MaterialID ";
            parameters.addParameter("@MaterialID", SqlDbType.NVarChar, 50, MaterialID ?? "");
            DataTable DT = new DataTable();
            DataSource.Query(strSql, parameters, DT);
            if (DT.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 自动获得下一个物品编码
        /// </summary>
        /// <param name="MaterialClassID"></param>
        /// <returns></returns>
        public static string GetNewMaterialCode(string MaterialClassID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaterialClassID", SqlDbType.BigInt, 8, MaterialClassID);
            // The new code is built as class Code plus Prefix plus the next number, left-padded to
            // Length. Length defaults to 4, and Code defaults to '0000' when the class is missing.
            string strSql = "declare @Prefix varchar(50),@Length int,@MaxMaterialCodeID BIGINT \n";
            strSql += @" select @Prefix=Prefix,@Length=Length from System_CodeRole WITH(NOLOCK) where CodeTypeID = '305015' 
 ";
            strSql += @" SELECT @Prefix=ISNULL(@Prefix,'') ";
            strSql += @" if @Length is null set @Length=4 ";
            // The number is taken from the text after the last Prefix in each code. For example,
            // prefix 'W' and code '0101W0007' reverse to '7000W1010', CHARINDEX finds 5, and the
            // substring '7000' reverses back to 0007. The max is 7, so the result is '0101W0008'.
            strSql += @" declare @Code nvarchar(50) 
  select @Code=b.Code from SH_MaterialClass b with (nolock) where b.ID=@MaterialClassID 
  set @Code=ISNULL(@Code,'0000') 
  SELECT @MaxMaterialCodeID=MAX(convert(bigint,REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1))))  
  FROM SH_Material a with (nolock) where a.MaterialClassID=@MaterialClassID and charindex(@Prefix,A.MaterialCode)>0  
  and ISNUMERIC(REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1)))>0 
 SELECT @Code+ @Prefix + right('0000000000'+ CONVERT(varchar(10),(isnull(@MaxMaterialCodeID,0)+1)),@Length) as  MaxMaterialCode";
            DataTable DT = new DataTable();
            DataSource.Query(strSql, parameters, DT);
            // Falls back to the fixed code when the query returns no row or a NULL.
            if (DT.Rows.Count > 0 && (!(DT.Rows[0]["MaxMaterialCode"] is DBNull)))
            {
                return DT.Rows[0]["MaxMaterialCode"].ToString();
            }
            else
            {
                return "0000.0001";
            }
        }

        /// <summary>
        /// 宏图申购流程回调：eventType 1 提交，申购单进入审批（IsCheck 2）；2 关闭，申购单终止（IsEndBusiness 1）；
        /// 保存(0)等其他事件无需业务处理
        /// </summary>
        public ResponseData UpdateMaterialApplyBuyBill(MaterialApplyBuyBill_new model)
        {
            ResponseData res = new ResponseData("0000", "处理成功！");
            // A missing task or body, or an ID of zero or less, is rejected before any bill is
            // touched.
            if (model == null || model.Task == null || model.BoData == null || model.BoData.wlsg == null || model.BoData.wlsg.ID <= 0)
            {
                res.NWRespCode = "-1000";
                res.NWErrMsg = "处理失败：申购单ID不能为空";
                return res;
            }
            string ID = model.BoData.wlsg.ID.ToString();
            WyglClass.StoreHouse.ApplyBuyBill applyBill = new WyglClass.StoreHouse.ApplyBuyBill();
            if (model.Task.eventType == "1")
            {
                // eventType "1" submits the bill. Only a -5 result is reported, as "already
                // submitted or audited". Any other result leaves the response as success.
                if (applyBill.SubmitAudit(ID) == -5)
                {
                    res.NWRespCode = "-100";
                    res.NWErrMsg = "申购单已提交或已审核！";
                }
            }
            else if (model.Task.eventType == "2")
            {
                // eventType "2" ends the bill with flag 1. A negative code and its message are
                // copied into the response.
                ReturnCode rc = applyBill.IsEndBusiness(ID, 1);
                if (rc.Code < 0)
                {
                    res.NWRespCode = rc.Code.ToString();
                    res.NWErrMsg = rc.Message;
                }
            }
            else
            {
                // Any other event, including save "0", is answered with -1000 and a message
                // echoing eventType and actionName.
                res.NWRespCode = "-1000";
                res.NWErrMsg = "eventType=" + model.Task.eventType + ";actionName=" + model.Task.actionName + ":无需业务处理！！";
            }
            return res;
        }
    }
}
