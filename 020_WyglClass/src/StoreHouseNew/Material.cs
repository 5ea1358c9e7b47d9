/*
 * Data access for store-house materials, party-A materials and supply contracts. Most methods
 * build a SQL Server statement and run it through the shared DataSource helper. Material saves add
 * their supplier links in the same transaction. Contract saves append their line-item SQL to the
 * header statement, so new lines pick up the header's new identity. Most reads bind parameter
 * lists. Several batch writes build literals by concatenation, passing text through SqlText, and
 * the ID-list soft deletes pass their input through SafeIdList. List queries call stored
 * procedures that return a count table followed by a row table, and audit columns take
 * SystemUsers.UserID.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Utilities;
using COSystemLib.Ado;
using COSystemLib.Base;
using WyglClass.StoreHouse;
using System.Web;
using WyglClass.StoreHouseNew.Entity;
using COSystemLib.Enum;
using System.Collections;
using System.Collections.Generic;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Holds no fields, so an instance keeps no state between calls. Every method builds its SQL
    /// afresh, and callers can create a new Material for each operation.
    /// </summary>
    public class Material
    {
        #region Add()新增物料信息
        /// <summary>
        /// 新增物料信息
        /// </summary>
        /// <param name="e">实体</param>
        /// <returns>大于0为新增成功</returns>
        public int add(MaterialE e,List<MaterialPurveyCompany> list)
        {
            int retcode = 0;
            //验证物料条码是否已存在
            if (IsExistBarCode(e.MaterialBarCode, ""))
            {
                return -1000;//物料的条码已存在
            }
            // The barcode check runs before this code check, so a material whose barcode and code
            // both clash returns -1000, not -3. IsExistBillNo has no IsDel filter, so a
            // soft-deleted material's code still blocks reuse.
            if(IsExistBillNo(e.MaterialCode))
            {
                return -3;//物料的编码已存在
            }
            // The default is applied after the barcode check, so a barcode copied from the code
            // here has only been compared with other rows' codes, not with their barcodes.
            if (string.IsNullOrEmpty(e.MaterialBarCode))
            {
                e.MaterialBarCode = e.MaterialCode;
            }
            string sqlSysParamvalue = new SystemParamValue().getParamValue("3050201535", "1");//是否准入验收
            // When the parameter converts to 1, the new row is written with ischeck 0. Otherwise
            // the ischeck value the caller set is kept.
            if (PublicFuction.CNullToInt(sqlSysParamvalue) == 1)
            {
                e.ischeck = 0;
            }
            //插入物料
            String sql = "";
            // Text values go through SqlText. AmountLow, AmountHigh, IsDisable, ischeck and
            // MaterialAttributeId are written unquoted, so their ToString output becomes the SQL
            // literal. CreateUserID and UpdateUserID both take the current user.
            sql = "INSERT INTO dbo.SH_Material( MaterialCode ,MaterialName ,MaterialClassID ,Spec ,Unit ,CostArithmetic ,RefPrice ,CreateUserID ,UpdateUserID ,Remark ,AmountLow ,MaterialType ,\r\n                    MaterialBarCode ,FileID ,Brand ,Package ,MinOrder,AmountHigh,IsDisable,ischeck,MaterialAttributeId, NCCode, AssistUnit, AssistToMain, Model,SAPCode) \r\n                    VALUES('" + SqlText(e.MaterialCode) + "','" + SqlText(e.MaterialName) + "','" + e.MaterialClassID + "','" + SqlText(e.Spec) + "','" + SqlText(e.Unit) + "','" + SqlText(e.CostArithmetic) + "','" + e.RefPrice + "','" + SystemUsers.UserID + "','" + SystemUsers.UserID + "','" + SqlText(e.Remark) + "'," + e.AmountLow + ",'" + SqlText(e.MaterialType) + "','" + SqlText(e.MaterialBarCode) + "','" + SqlText(e.FileID) + "','" + SqlText(e.Brand) + "','" + SqlText(e.Package) + "','" + SqlText(e.MinOrder) + "'," + e.AmountHigh + "," + e.IsDisable + "," + e.ischeck + "," + e.MaterialAttributeId + ",'" + SqlText(e.NCCode) + "','" + SqlText(e.AssistUnit) + "','" + SqlText(e.AssistToMain) + "','" + SqlText(e.Model) + "','" + SqlText(e.SAPCode) + "') ";
            // @MaterialID is declared even when no supplier rows follow. It is only filled inside
            // the list branch below.
            sql += "declare @MaterialID bigint \r\n";
            string sql2 = "";
            if (list.Count > 0)
            {
                // Finds the new row's ID by MaterialCode rather than by identity. This relies on
                // the code check at the top of add having found no other row with the same code.
                sql2 += " SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + SqlText(e.MaterialCode) + "'";
                // One INSERT is added per supplier entry, each pointing at @MaterialID. Nothing
                // filters repeats, so the same PurveyID twice in the list gives two link rows.
                foreach (MaterialPurveyCompany m in list)
                {
                    long PurveyID = m.PurveyID;
                    string ExpiryDate = m.ExpiryDate;
                    decimal Price = m.Price;
                    // Price is written as an unquoted decimal literal, and ExpiryDate as quoted
                    // text.
                    sql2 = sql2 + " INSERT INTO SH_MaterialPurveyCompany(PurveyID,MaterialID,Price,ExpiryDate)  VALUES('" + PurveyID + "',@MaterialID," + Price + ",'" + SqlText(ExpiryDate) + "')";
                }
            }
            sql += sql2;
            // The whole batch runs as one transaction under XACT_ABORT, so a failed supplier insert
            // rolls back the material row as well.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            // Returns the Code that DataSource.Execute reports; per the summary, a value above 0
            // means the insert succeeded. The -1000 and -3 results come only from this method's
            // own checks above.
            retcode = DataSource.Execute(sql).Code;//写入物料基本信息

            return retcode;
        }
        #endregion



        #region Update()修改物料信息
        /// <summary>
        /// 修改物料信息
        /// </summary>
        /// <param name="e">原来实体 MaterialClassCode</param>
        /// <returns>大于0为修改成功</returns>
        public int Update(MaterialE e, List<MaterialPurveyCompany> list)
        {
            int retcode = 0;
            //验证物料的条码系统是否已存在 过滤掉自己
            if (IsExistBarCode(e.MaterialBarCode, e.ID.ToString()))
            {
                return -1000;//物料的条码已存在
            }
            //如果条码为空，则使用物料编码作为条码
            if (string.IsNullOrEmpty(e.MaterialBarCode))
            {
                e.MaterialBarCode = e.MaterialCode;
            }
            //修改物料信息
            string sql = "";
            // Rewrites every editable column for the row with this ID and stamps UpdateDate with
            // the server's GETDATE(). CreateUserID and ischeck are left as stored.
            sql = "Update SH_Material set MaterialCode='" + SqlText(e.MaterialCode) + "',MaterialName='" + SqlText(e.MaterialName) + "',MaterialClassID='" + e.MaterialClassID + "',Spec='" + SqlText(e.Spec) + "',Unit='" + SqlText(e.Unit) + "',CostArithmetic='" + SqlText(e.CostArithmetic) + "',RefPrice='" + e.RefPrice + "',UpdateUserID='" + SystemUsers.UserID + "',UpdateDate=GETDATE(),Remark='" + SqlText(e.Remark) + "',AmountLow=" + e.AmountLow + ",MaterialType='" + SqlText(e.MaterialType) + "',MaterialBarCode='" + SqlText(e.MaterialBarCode) + "',FileID='" + SqlText(e.FileID) + "',Brand='" + SqlText(e.Brand) + "',Package='" + SqlText(e.Package) + "',MinOrder='" + SqlText(e.MinOrder) + "',AmountHigh=" + e.AmountHigh + ", IsDisable=" + e.IsDisable + ",MaterialAttributeId=" + e.MaterialAttributeId + ",NCCode='" + SqlText(e.NCCode) + "', AssistUnit='" + SqlText(e.AssistUnit) + "', AssistToMain='" + SqlText(e.AssistToMain) + "', Model='" + SqlText(e.Model) + "',SAPCode='" + SqlText(e.SAPCode) + "'  where ID='" + e.ID + "'";
            // Supplier links are replaced, not merged: every existing link for the material is
            // deleted, then the list is inserted again. An empty list therefore leaves the
            // material with no supplier links.
            sql += " DELETE FROM SH_MaterialPurveyCompany WHERE MaterialID = '" + e.ID + "' \r\n";
            string sql2 = "";
            if (list.Count > 0)
            {
                foreach (MaterialPurveyCompany m in list)
                {
                    long PurveyID = m.PurveyID;
                    string ExpiryDate = m.ExpiryDate;
                    decimal Price = m.Price;
                    // The row already exists, so e.ID is written directly as MaterialID with no
                    // lookup.
                    sql2 = sql2 + " INSERT INTO SH_MaterialPurveyCompany(PurveyID,MaterialID,Price,ExpiryDate)  VALUES('" + PurveyID + "'," + e.ID + "," + Price + ",'" + SqlText(ExpiryDate) + "')";
                }
            }
            sql += sql2;
            // The update, the delete and the re-inserts share one transaction under XACT_ABORT, so a
            // failed re-insert rolls back the delete and the old supplier links stay.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";

            // Same result rule as add: the Code from Execute, or -1000 from the barcode check.
            retcode = DataSource.Execute(sql).Code;//修改物料基本信息
            return retcode;
        }
        #endregion

        /// <summary>
        /// 物料编码是否已存在
        /// </summary>
        public bool IsExistBillNo(string MaterialCode)
        {
            // Exact match on MaterialCode with no IsDel filter, so soft-deleted rows count. NOLOCK
            // lets the check see rows from transactions that have not committed yet.
            string sql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialCode=@MaterialCode \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", MaterialCode);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0) //如果存在该物料编码
            {
                return true;
            }
            return false;
        }


        //判断物料条码是否已存在
        private bool IsExistBarCode(string MaterialBarCode, string ID)
        {
            // An empty barcode skips the query and returns false, so blank barcodes never clash.
            // add passes an empty ID, while Update passes the row's own ID so the row is not
            // compared with itself.
            if (MaterialBarCode != "")
            {
                String sql = "SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialBarCode=@MaterialBarCode and A.ID <> @ID \n";
                ParameterList pl = new ParameterList();
                pl.addParameter("@MaterialBarCode", MaterialBarCode);
                pl.addParameter("@ID", ID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt.Rows.Count > 0) //如果存在该条码
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 查询物料资料信息
        /// </summary>
        /// <param name="MaterialCode">物料编码</param>
        /// <returns></returns>
        public DataTable GetMaterialInfoByMaterialCode(string MaterialCode)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Returns all material columns plus display names from System_ParamValue lookups, each
            // picked by ParamTypeID. The unit lookup compares Unit with ParamValueID, while the
            // assist-unit and attribute lookups compare with ParamValue.
            strSql.AppendLine("Select top 1 m.*,pv1.ParamValueName as UnitName,AssistUnit,pv2.ParamValueName as AssistUnitName,pv4.ParamValueName MaterialAttributeName,");
            strSql.AppendLine("cast(m.AmountLow as float) AmountLowNoDec,cast(m.AmountHigh as float) AmountHighNoDec, ");
            strSql.AppendLine("b.AncestorName AncestorClassName,b.ClassName,pc.CompanyName,pc.ID as PurveyID,pc.Phone,mpc.price ");
            strSql.AppendLine("From SH_Material m   with (nolock) ");
            strSql.AppendLine("Left join System_ParamValue pv1   with (nolock) on m.Unit=convert(varchar(20),pv1.ParamValueID) and pv1.ParamTypeID = '1060'");
            strSql.AppendLine("Left join System_ParamValue pv2   with (nolock) on m.AssistUnit=pv2.ParamValue and pv2.ParamTypeID = '1060'");
            strSql.AppendLine("Left join System_ParamValue pv3   with (nolock) on m.CostArithmetic=convert(varchar(20),pv3.ParamValue) and pv3.ParamTypeID ='3050'");
            strSql.AppendLine("Left join System_ParamValue pv4   with (nolock) on m.MaterialAttributeId=pv4.ParamValue and pv4.ParamTypeID = '30501510'");
            strSql.AppendLine("Left Join SH_MaterialClass b   with (nolock) on m.MaterialClassID=b.ID ");
            // The supplier-link join yields one row per linked supplier. TOP 1 with ORDER BY pc.ID
            // DESC keeps the supplier with the highest ID. SQL Server sorts NULLs last in
            // descending order, so a material with no suppliers still returns one row with empty
            // supplier columns.
            strSql.AppendLine("left Join SH_MaterialPurveyCompany mpc with (nolock) on m.ID=mpc.MaterialID");
            strSql.AppendLine("left Join CRM_PurveyCompany pc with (nolock) on mpc.PurveyID=pc.ID");
            // No IsDel filter, so a soft-deleted material with this code is still returned.
            strSql.AppendLine("where m.MaterialCode=@MaterialCode");
            strSql.AppendLine("order by pc.ID desc");

            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", MaterialCode);
            DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Upsert keyed on ID: a positive ID updates that row, and zero or less inserts a new
        /// material with a generated code. This path binds every value as a parameter, writes no
        /// supplier links and no barcode, and returns the ReturnCode from Execute.
        /// </summary>
        public ReturnCode Save(MaterialE e)
        {
            ReturnCode rc = new ReturnCode();
            string sql = "";
            if (e.ID > 0)
            {
                // Writes a narrower column set than Update. Spec, Brand, MaterialBarCode, Package
                // and the other columns not listed keep their stored values.
                sql = @"
UPDATE SH_Material SET
					MaterialCode=@MaterialCode,
					MaterialName=@MaterialName,
                    MaterialClassID=@MaterialClassID,
                    MaterialAttributeId=@MaterialAttributeId,
                    IsDisable=@IsDisable,
                    Remark=@Remark,
                    Unit=@Unit,
                    MinOrder=@MinOrder,
                    RefPrice=@RefPrice,
                    AmountLow=@AmountLow,
                    AmountHigh=@AmountHigh,
                    FileID=@FileID,
                    UpdateDate=GETDATE(),
                    UpdateUserID=@CurrentUserID
                  WHERE ID=@ID";
            }
            else
            {
                // The code is generated from the class ID before the SQL runs and overwrites any
                // MaterialCode the entity held. The caller's object carries the new code after the
                // call.
                e.MaterialCode = WyglClass.StoreHouse.Material.GetNewMaterialCode(e.MaterialClassID.ToString());
                // If the generated code already exists, the guard raises a severity-16 error
                // instead of inserting a duplicate row, so the save fails and has to be retried.
                sql = @"IF NOT EXISTS(SELECT 1 FROM SH_Material WHERE MaterialCode=@MaterialCode)
BEGIN
  INSERT INTO SH_Material(
					MaterialCode,
					MaterialName,
                    MaterialClassID,
                    MaterialAttributeId,
                    IsDisable,
                    Remark,
                    Unit,
                    MinOrder,
                    RefPrice,
                    AmountLow,
                    AmountHigh,
                    FileID,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate
                    )
                    VALUES(
                    @MaterialCode,
					@MaterialName,
                    @MaterialClassID,
                    @MaterialAttributeId,
                    @IsDisable,
                    @Remark,
                    @Unit,
                    @MinOrder,
                    @RefPrice,
                    @AmountLow,
                    @AmountHigh,
                    @FileID,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE()
                    )
END
ELSE
BEGIN
	  RAISERROR('资产分类编码生成失败，请重试!',16,1)
END";
            }

            // Both branches share this parameter list, and the insert text simply never references
            // @ID. FileID is bound as BigInt here, while add writes it as quoted text.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", e.MaterialCode);
            pl.addParameter("@MaterialName", e.MaterialName);
            pl.addParameter("@MaterialClassID", SqlDbType.BigInt, 64, e.MaterialClassID);
            pl.addParameter("@MaterialAttributeId", e.MaterialAttributeId);
            pl.addParameter("@IsDisable", SqlDbType.Int, 32, e.IsDisable);
            pl.addParameter("@Remark", e.Remark);
            pl.addParameter("@Unit", e.Unit);
            pl.addParameter("@MinOrder", SqlDbType.Decimal, 32, e.MinOrder);
            pl.addParameter("@RefPrice", SqlDbType.Decimal, 32, e.RefPrice);
            pl.addParameter("@AmountLow", SqlDbType.Decimal, 32, e.AmountLow);
            pl.addParameter("@AmountHigh", SqlDbType.Decimal, 32, e.AmountHigh);
            pl.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);
            pl.addParameter("@ID", SqlDbType.BigInt, 64, e.ID);
            pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
            rc = DataSource.Execute(sql, pl);
            return rc;
        }

        #region Delete
        /// <summary>
        /// 批量或者删除物料资料
        /// </summary>
        /// <param name="ids">ID列表</param>
        /// <returns>返回受影响的行数</returns>
        public DataTable Delete(String ids, long Operator)
        {
            // Soft delete: rows get IsDel=1 and are not removed. SafeIdList keeps only the parts
            // of ids that parse as long, so "12, '34',x" becomes "12,34". If nothing parses, the
            // list is NULL, no row matches and RowNum is 0.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update SH_Material set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ID in ({1})", Operator, SafeIdList(ids));
            // @@ROWCOUNT is read straight after the update in the same batch, so it counts every
            // row flagged, including rows that were already flagged before.
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), dt);
            return dt;
        }
        #endregion

        #region QueryMaterialList

        /// <summary>
        /// Hashtable entries become procedure parameters. The procedure must return two result
        /// sets: the first cell of the first is the total match count, and the second holds the
        /// rows. An empty first result set makes Rows[0] throw.
        /// </summary>
        public DataTable QueryMaterialList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_Material_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        #endregion

        #region QueryMaterialInfoById
        /// <summary>
        /// Returns the material with this ID whatever its IsDel flag, with unit, attribute and
        /// class names joined in. Here Unit is matched against ParamValue. An unknown ID gives an
        /// empty table.
        /// </summary>
        public DataTable QueryMaterialInfoById(long MaterialID)
        {
            DataTable dt = new DataTable();
            string sqlMaterial = @"SELECT m.*,p.ParamValueName UnitName,p1.ParamValueName MaterialAttribute,c.ClassName FROM SH_Material m
LEFT JOIN System_ParamValue p on m.Unit=p.ParamValue and p.ParamTypeID='1060'
LEFT JOIN System_ParamValue p1 on m.MaterialAttributeId=p1.ParamValue and p1.ParamTypeID='30501510'
LEFT JOIN SH_MaterialClass c on m.MaterialClassID=c.ID
where m.ID=@MaterialID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialID", SqlDbType.BigInt, 64, MaterialID);
            DataSource.Query(sqlMaterial, pl, dt);
            return dt;
        }
        #endregion

        #region CheckMaterialClassLayer

        /// <summary>
        /// Tests whether a class is a leaf: the name comes back only when no class has this ID as
        /// ParentID. A class with children and an ID with no row both give an empty table, so the
        /// result alone cannot tell those two cases apart.
        /// </summary>
        public DataTable CheckMaterialClassLayer(long ClassID)
        {
            DataTable dt = new DataTable();
            string sqlMaterial = @"IF NOT EXISTS(SELECT 1 FROM SH_MaterialClass WHERE ParentID=@ClassID)
BEGIN
	SELECT ClassName FROM SH_MaterialClass WHERE ID=@ClassID
END";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassID", SqlDbType.BigInt, 64, ClassID);
            DataSource.Query(sqlMaterial, pl, dt);
            return dt;
        }
        #endregion




        #region 根据物料编码查询物料名称
        /// <summary>
        /// 根据物料编码查询物料名称
        /// </summary>
        /// <param name="MaterialCode">物料编码</param>
        /// <returns></returns>
        public DataTable QueryMaterialInfoByMaterialCode(string MaterialCode)
        {
            // Returns every row with this code, deleted ones included, with the unit's display
            // name as MinUnitName.
            DataTable dt = new DataTable();
            string sqlMaterial = @"select m.ID,MaterialName,MaterialCode,Unit,p.ParamValueName MinUnitName from SH_Material m with (nolock)
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
where m.MaterialCode=@MaterialCode";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", MaterialCode);
            DataSource.Query(sqlMaterial, pl, dt);
            return dt;
        }
        #endregion

        #region Delete

        public ReturnCode Delete()
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sql = new StringBuilder();
            // The current user ID is formatted into the text, so the ParameterList passed to
            // Execute stays empty.
            sql.AppendFormat("update SH_PartyAMaterial set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() ", SystemUsers.UserID);
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // Returns the ReturnCode from Execute without checking it.
            rc = DataSource.Execute(sql.ToString(), pl);

            return rc;
        }

        #endregion Delete



        #region 甲供物料保存

        /// <summary>
        /// Upsert for a party-A material keyed on ID. The update rewrites every business column and
        /// sets ISDel back to 0, so saving a soft-deleted row restores it. An insert is refused
        /// with a severity-16 error when a row with the same SAPCode, SupplierCode and
        /// SupplierVersion exists, deleted or not, because the check has no IsDel filter.
        /// </summary>
        public ReturnCode Save(PartyAMaterialE e)
        {
            ReturnCode rc = new ReturnCode();
            string sql = "";
            if (e.ID > 0)
            {
                sql = @"
                UPDATE SH_PartyAMaterial SET
                    SAPCode=@SAPCode,
                    MaterialCode=@MaterialCode,
                    MaterialType=@MaterialType,
                    MaterialCatagory=@MaterialCatagory,
                    Brand=@Brand,
                    Spec=@Spec,
                    Model=@Model,
                    ColorNo=@ColorNo,
                    Unit=@Unit,
                    Price=@Price,
                    UnitConvertRate=@UnitConvertRate,
                    SupplierCode=@SupplierCode,
                    Supplier=@Supplier,
                    SupplierVersion=@SupplierVersion,
                    SupplyCycle=@SupplyCycle,
                    UsePlace=@UsePlace,
                    Remark=@Remark,
                    UpdateDate=GETDATE(),
                    UpdateUserID=@CurrentUserID,
                    ISDel = 0
                  WHERE ID=@ID";
            }
            else
            {
                sql = @"IF NOT EXISTS(SELECT 1 FROM SH_PartyAMaterial WHERE SAPCode=@SAPCode AND SupplierCode=@SupplierCode AND SupplierVersion=@SupplierVersion)
BEGIN
  INSERT INTO SH_PartyAMaterial(
					SAPCode,
                    MaterialCode,
                    MaterialType,
                    MaterialCatagory,
                    Brand,
                    Spec,
                    Model,
                    ColorNo,
                    Unit,
                    Price,
                    UnitConvertRate,
                    SupplierCode,
                    Supplier,
                    SupplierVersion,
                    SupplyCycle,
                    UsePlace,
                    Remark,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate
                    )
                    VALUES(
                    @SAPCode,
                    @MaterialCode,
                    @MaterialType,
                    @MaterialCatagory,
                    @Brand,
                    @Spec,
                    @Model,
                    @ColorNo,
                    @Unit,
                    @Price,
                    @UnitConvertRate,
                    @SupplierCode,
                    @Supplier,
                    @SupplierVersion,
                    @SupplyCycle,
                    @UsePlace,
                    @Remark,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE()
                    )
END
ELSE
BEGIN
	  RAISERROR('根据SAP物料编码和供应商编码以及供应商版本,判断出此条记录已存在,请检查!',16,1)
END";
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@SAPCode", e.SAPCode);
            pl.addParameter("@MaterialCode", e.MaterialCode);
            // MaterialType is bound as BigInt here, while InsertPartyAList writes it as quoted
            // text. Price is bound as its ToString form.
            pl.addParameter("@MaterialType", SqlDbType.BigInt, 64, e.MaterialType);
            pl.addParameter("@MaterialCatagory", e.MaterialCatagory);
            pl.addParameter("@Brand", e.Brand);
            pl.addParameter("@Spec", e.Spec);
            pl.addParameter("@Model", e.Model);
            pl.addParameter("@ColorNo", e.ColorNo);
            pl.addParameter("@Unit", e.Unit);
            pl.addParameter("@Price", e.Price.ToString());
            pl.addParameter("@UnitConvertRate", e.UnitConvertRate);
            pl.addParameter("@SupplierCode", e.SupplierCode);
            pl.addParameter("@Supplier", e.Supplier);
            pl.addParameter("@SupplierVersion", e.SupplierVersion);
            pl.addParameter("@SupplyCycle", e.SupplyCycle);
            pl.addParameter("@UsePlace", e.UsePlace);
            pl.addParameter("@Remark", e.Remark);
            pl.addParameter("@ID", SqlDbType.BigInt, 64, e.ID);
            pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);

            rc = DataSource.Execute(sql, pl);
            return rc;
        }


        #endregion

        #region 甲供物料insert

        /// <summary>
        /// Inserts every item with one multi-row INSERT inside a transaction, so either all rows
        /// are written or none. Unlike Save, it does not check for duplicates on SAPCode,
        /// SupplierCode and SupplierVersion. SQL Server accepts at most 1000 row constructors in
        /// one VALUES list, which caps how many items one call can take.
        /// </summary>
        public ReturnCode InsertPartyAList(List<PartyAMaterialE> lst)
        {
            ReturnCode rc = new ReturnCode();
            string sql = "";
            sql = @"
  INSERT INTO SH_PartyAMaterial(
					SAPCode,
                    MaterialCode,
                    MaterialType,
                    MaterialCatagory,
                    Brand,
                    Spec,
                    Model,
                    ColorNo,
                    Unit,
                    Price,
                    UnitConvertRate,
                    SupplierCode,
                    Supplier,
                    SupplierVersion,
                    SupplyCycle,
                    UsePlace,
                    Remark,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate
                    )
                    VALUES 
";
            // Each item adds a "(...)," group. Text fields go through SqlText, and CreateUserID
            // and UpdateUserID both take the current user.
            foreach (PartyAMaterialE e in lst)
            {
                sql = sql + "\n ('" + SqlText(e.SAPCode) + "','" + SqlText(e.MaterialCode) + "','" + SqlText(e.MaterialType) + "','" + SqlText(e.MaterialCatagory) + "','" + SqlText(e.Brand) + "','" + SqlText(e.Spec) + "','" + SqlText(e.Model) +
                    "','" + SqlText(e.ColorNo) + "','" + SqlText(e.Unit) + "','" + e.Price.ToString() + "','" + SqlText(e.UnitConvertRate) + "','" + SqlText(e.SupplierCode) + "','" + SqlText(e.Supplier) +
                    "','" + SqlText(e.SupplierVersion) + "','" + SqlText(e.SupplyCycle) + "','" + SqlText(e.UsePlace) + "','" + SqlText(e.Remark) + "','" + SystemUsers.UserID + "',GETDATE(),'" + SystemUsers.UserID + "',GETDATE()),";
            }
            // Drops the comma after the last group. With an empty list nothing follows VALUES and
            // the batch cannot parse, so lst needs at least one item.
            sql = sql.TrimEnd(',');
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            rc = DataSource.Execute(sql);
            return rc;
        }
        #endregion

        #region 插入失败日志表

        /// <summary>
        /// Writes one upload-failure record: the item's fields plus the Detail text and the current
        /// user. The entity's Unit goes into the UnitName column. The ReturnCode from Execute is
        /// discarded, so a failed log write is not reported to the caller.
        /// </summary>
        public void InsertInsertPartyErrorLog(PartyAMaterialE e, string Detail)
        {
            string strSql = @"INSERT INTO PartyAMaterialUploadErrorLog
                            (SAPCode ,
                              Detail ,
                              CreateUserID ,
                              CreateTime,
                              MaterialTypeName ,
                              MaterialCatagory ,
                              MaterialName ,
                              MaterialCode,
                              Brand,
                              Spec,
                              Model,
                              ColorNo,
                              UnitName,
                              Price,
                              UnitConvertRate,
                              SupplierCode,
                              Supplier,
                              SupplierVersion,
                              SupplyCycle,
                              UsePlace,
                              Remark
                            )
                    VALUES  (@SAPCode ,@Detail,@CreateUserID,GETDATE(),
                              @MaterialTypeName ,
                              @MaterialCatagory ,
                              @MaterialName ,
                              @MaterialCode,
                              @Brand,
                              @Spec,
                              @Model,
                              @ColorNo,
                              @UnitName,
                              @Price,
                              @UnitConvertRate,
                              @SupplierCode,
                              @Supplier,
                              @SupplierVersion,
                              @SupplyCycle,
                              @UsePlace,
                              @Remark)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SAPCode", e.SAPCode);
            pl.addParameter("@Detail", Detail);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
            pl.addParameter("@MaterialTypeName", e.MaterialTypeName);
            pl.addParameter("@MaterialCatagory", e.MaterialCatagory);
            pl.addParameter("@MaterialName", e.MaterialName);
            pl.addParameter("@MaterialCode", e.MaterialCode);
            pl.addParameter("@Brand", e.Brand);
            pl.addParameter("@Spec", e.Spec);
            pl.addParameter("@Model", e.Model);
            pl.addParameter("@ColorNo", e.ColorNo);
            pl.addParameter("@UnitName", e.Unit);
            pl.addParameter("@Price", e.Price.ToString());
            pl.addParameter("@UnitConvertRate", e.UnitConvertRate);
            pl.addParameter("@SupplierCode", e.SupplierCode);
            pl.addParameter("@Supplier", e.Supplier);
            pl.addParameter("@SupplierVersion", e.SupplierVersion);
            pl.addParameter("@SupplyCycle", e.SupplyCycle);
            pl.addParameter("@UsePlace", e.UsePlace);
            pl.addParameter("@Remark", e.Remark);


            DataSource.Execute(strSql, pl);
        }



        /// <summary>
        /// Bulk form of the error log, giving every item the same ErrorMsg as its Detail. The rows
        /// go in one multi-row INSERT with no explicit transaction; a single statement still
        /// succeeds or fails as a whole. An empty list leaves nothing after VALUES, as in
        /// InsertPartyAList.
        /// </summary>
        public void InsertInsertPartyErrorLogList(List<PartyAMaterialE> lst, string ErrorMsg)
        {
            string strSql = @"INSERT INTO PartyAMaterialUploadErrorLog
                            (SAPCode ,
                              Detail ,
                              CreateUserID ,
                              CreateTime ,
                              MaterialTypeName ,
                              MaterialCatagory ,
                              MaterialName ,
                              MaterialCode,
                              Brand,
                              Spec,
                              Model,
                              ColorNo,
                              UnitName,
                              Price,
                              UnitConvertRate,
                              SupplierCode,
                              Supplier,
                              SupplierVersion,
                              SupplyCycle,
                              UsePlace,
                              Remark
                            )
                    VALUES ";
            foreach (PartyAMaterialE p in lst)
            {
                // Text fields are escaped with SqlText. Price is concatenated directly, so its
                // ToString form is what gets quoted.
                strSql = strSql + "\n ('" + SqlText(p.SAPCode) + "','" + SqlText(ErrorMsg) + "','" + SystemUsers.UserID + "',GETDATE(),'" + SqlText(p.MaterialTypeName) + "','" + SqlText(p.MaterialCatagory) + "','" + SqlText(p.MaterialName) + "','" + SqlText(p.MaterialCode) + "','" + SqlText(p.Brand) +
                    "' ,'" + SqlText(p.Spec) + "','" + SqlText(p.Model) + "','" + SqlText(p.ColorNo) + "','" + SqlText(p.Unit) + "','" + p.Price + "','"+ SqlText(p.UnitConvertRate) +"','"+ SqlText(p.SupplierCode) +"','"+SqlText(p.Supplier)+
                    "' ,'" + SqlText(p.SupplierVersion) + "','" + SqlText(p.SupplyCycle) + "','" + SqlText(p.UsePlace) + "','" + SqlText(p.Remark) + "'),";
            }

            strSql = strSql.TrimEnd(',');
            DataSource.Execute(strSql);
        }
        #endregion

        #region 根据甲供物料的IDPartyAMaterialID获取该ID的详细信息
        /// <summary>
        /// 根据甲供物料的ID得到SH_PartyAMaterial的详细信息
        /// </summary>
        /// <param name="MaterialID"></param>
        /// <returns></returns>
        public DataTable QueryPartyAMaterialInfoByID(Int64 MaterialID)
        {

            // Returns the row with this ID regardless of IsDel. An unknown ID gives an empty
            // table.
            DataTable dt = new DataTable();
            string sqlBatchInfo = @"SELECT m.* FROM SH_PartyAMaterial m
where m.ID=@MaterialID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialID", SqlDbType.BigInt, 64, MaterialID);
            DataSource.Query(sqlBatchInfo, pl, dt);
            return dt;
        }
        #endregion

        #region 根据甲供物料的SAPCode编码，供应商编码SupplierCode和供应商版本SupplierVersion来得到甲供物料的ID

        public long QueryPartyAmaterialID(string SAPCode, string SupplierCode, string SupplierVersion)
        {
            // Stays 0 when no row matches the three-part key. If several rows match, the first row
            // returned wins. Deleted rows are not filtered out, which matches the duplicate check
            // in Save.
            long PartyAmaterialID = 0;
            string sql = "SELECT ID FROM SH_PartyAMaterial WHERE SAPCode=@SAPCode AND SupplierCode=@SupplierCode AND SupplierVersion=@SupplierVersion";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SAPCode", SAPCode);
            pl.addParameter("@SupplierCode", SupplierCode);
            pl.addParameter("@SupplierVersion", SupplierVersion);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
                PartyAmaterialID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return PartyAmaterialID;
        }
        #endregion

        #region QueryPartyAMaterialList

        /// <summary>
        /// Same pattern as QueryMaterialList: the count comes from the first result set and the
        /// rows from the second, which must both be present.
        /// </summary>
        public DataTable QueryPartyAMaterialList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_PartyAMaterial_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        #endregion

        #region DeletePartyAMaterial
        /// <summary>
        /// 批量或者删除甲供物料资料
        /// </summary>
        /// <param name="ids">PartyAcMaterial的ID的主键.</param>
        /// <param name="Operator">操作人ID</param>
        /// <returns>返回受影响的行数</returns>
        public DataTable DeletePartyAMaterial(String ids, long Operator)
        {
            // Same soft delete as Delete(ids, Operator), with the same SafeIdList filtering. A
            // later Save of the same ID sets ISDel back to 0.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update SH_PartyAMaterial set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ID in ({1})", Operator, SafeIdList(ids));
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), dt);
            return dt;
        }
        #endregion



        #region 合同甲供QueryPartyAMaterialInfo
        /// <summary>
        /// 通过物料编码MaterialCode,SAPCode和供应商编码SupplierCode来确定唯一的记录信息
        /// </summary>
        /// <param name="MaterialCode"></param>
        /// <param name="SAPCode"></param>
        /// <param name="SupplierCode"></param>
        /// <returns></returns>
        public DataTable QueryPartyAMaterialInfo(string MaterialCode, string SAPCode, string SupplierCode)
        {
            // The inner join drops party-A rows whose MaterialCode has no material, so an empty
            // result can mean either no party-A row or no matching material. SupplierVersion is
            // not in the filter, so several versions from one supplier can all come back.
            DataTable dt = new DataTable();
            string sqlMaterial = @"select PM.*,m.MaterialName,p.ParamValueName MinUnitName,m.ID MaterialID,m.Unit MinUnit
 from SH_PartyAMaterial PM with (nolock)
inner join SH_Material m with (nolock) on PM.MaterialCode=m.MaterialCode
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
where PM.MaterialCode=@MaterialCode and PM.SAPCode=@SAPCode and PM.SupplierCode=@SupplierCode";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", MaterialCode);
            pl.addParameter("@SAPCode", SAPCode);
            pl.addParameter("@SupplierCode", SupplierCode);
            DataSource.Query(sqlMaterial, pl, dt);
            return dt;
        }
        #endregion

        #region 合同管理

        #region 合同保存方法
        /// <summary>
        /// 合同信息保存
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Save(ContractInfo e, List<ContractMaterialE> list)
        {
            // Saves a contract header and its lines in one batch. An ID above 0 updates the header
            // and then appends line SQL keyed on that ID. Otherwise the header insert, the
            // identity capture and the line SQL all sit inside one IF NOT EXISTS block, so lines
            // are written only when the insert runs.
            ReturnCode rc = new ReturnCode();
            string sql = "";
            if (e.ID > 0)
            {
                // The update branch has no duplicate check on ContractCode, so changing a
                // contract's code to one already in use is not refused here.
                sql = @"
                UPDATE SH_ContractInfo SET
                    DepartmentID=@DepartmentID,
                    HouseNames=@HouseNames,
                    HouseIds=@HouseIds,
                    ContractCode=@ContractCode,
                    Supplier=@Supplier,
                    SupplierContact=@SupplierContact,
                    SupplierContactPerson=@SupplierContactPerson,
                    ContractBeginDate=@ContractBeginDate,
                    ContractEndDate=@ContractEndDate,
                    Remark=@Remark,
                    IsAreaGroup=@IsAreaGroup,
                    UpdateDate=GETDATE(),
                    UpdateUserID=@CurrentUserID
                  WHERE ID=@ID ";
                // For an existing contract the numeric ID goes straight into the line SQL. For a
                // new one, the SQL variable name @ContractID is passed as text, so the lines use
                // the ID that the batch's insert gives (SCOPE_IDENTITY).
                sql += ContractMaterialDetailSql(e.ID.ToString(), list, e.DepartmentID);
            }
            else
            {
                // Contracts flagged IsDel=1 do not block reuse of their code. @ContractID is
                // declared varchar(200) and takes SCOPE_IDENTITY(), the identity created by this
                // scope's insert. The line INSERTs then use it as their ContractID value through
                // SQL Server's implicit conversion.
                sql = @"IF NOT EXISTS(SELECT 1 FROM SH_ContractInfo WHERE ContractCode=@ContractCode And IsDel!=1)
BEGIN
  INSERT INTO SH_ContractInfo(
					DepartmentID,
                    HouseNames,
                    HouseIds,
                    ContractCode,
                    Supplier,
                    SupplierContact,
                    SupplierContactPerson,
                    ContractBeginDate,
                    ContractEndDate,
                    Remark,
                    IsAreaGroup,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate
                    )
                    VALUES(
                    @DepartmentID,
                    @HouseNames,
                    @HouseIds,
                    @ContractCode,
                    @Supplier,
                    @SupplierContact,
                    @SupplierContactPerson,
                    @ContractBeginDate,
                    @ContractEndDate,
                    @Remark,
                    @IsAreaGroup,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE()
                    )
    DECLARE @ContractID varchar(200)
    SELECT @ContractID=SCOPE_IDENTITY()
";
                // Building this SQL calls CreateContractMaterialCode for each line, which runs a
                // stored procedure at once. New line codes are therefore generated before the
                // batch executes, even if the batch then raises the duplicate-code error.
                sql += ContractMaterialDetailSql("@ContractID", list, e.DepartmentID);
                // Closes the BEGIN opened by the IF NOT EXISTS above. Because the line SQL sits
                // before this END, it runs only when the contract code is free; otherwise a
                // severity-16 error is raised and nothing is written.
                sql += "\r\nEND\r\nELSE\r\nBEGIN\r\n\t  RAISERROR('此合同编号已存在,新增失败!',16,1)\r\nEND";
            }

            // Both branches share this list, and the insert branch never references @ID.
            // IsAreaGroup is bound as its string form.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID ", SqlDbType.BigInt, 64, e.ID);
            pl.addParameter("@DepartmentID", e.DepartmentID);
            pl.addParameter("@HouseNames", e.HouseNames);
            pl.addParameter("@HouseIds", e.HouseIds);
            pl.addParameter("@ContractCode", e.ContractCode);
            pl.addParameter("@Supplier", e.Supplier);
            pl.addParameter("@SupplierContact", e.SupplierContact);
            pl.addParameter("@SupplierContactPerson", e.SupplierContactPerson);
            pl.addParameter("@ContractBeginDate", e.ContractBeginDate);
            pl.addParameter("@ContractEndDate", e.ContractEndDate);
            pl.addParameter("@Remark", e.Remark);
            pl.addParameter("@IsAreaGroup", e.IsAreaGroup.ToString());
            pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
            rc = DataSource.Execute(sql, pl);
            return rc;
        }
        /// <summary>
        /// 拼装合同物料SQL
        /// </summary>
        /// <param name="ContractID"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private string ContractMaterialDetailSql(string ContractID, List<ContractMaterialE> list, string companyId)
        {
            // Builds the text without executing it, apart from the code generation at 852. Lines
            // with ID 0 become guarded inserts, and all others become updates by ID. Lines missing
            // from the list are neither updated nor removed, so dropping a line takes ISDel 1 or
            // DeletContractMaterial.
            string sql = "";
            foreach (ContractMaterialE e in list)
            {
                // Fills ContractMaterialCode in place on the caller's objects when it is empty. An
                // existing code is kept as it is.
                e.ContractMaterialCode = CreateContractMaterialCode(e.ContractMaterialCode, companyId);

                if (e.ID == 0)
                {
                    // The insert is wrapped in IF EXISTS on SH_Material, so a line whose
                    // MaterialCode has no material is skipped without an error.
                    sql = sql + "IF EXISTS (SELECT 1 FROM SH_Material WITH (NOLOCK) WHERE MaterialCode='" + SqlText(e.MaterialCode) + "') \n";
                    sql += "BEGIN \n";
                    // ContractID is spliced in unquoted: a number for an existing contract, or the
                    // @ContractID variable for a new one. Price, UnitConvertRate, ISDel and
                    // MinOrder (after CNullToDec) are also unquoted literals.
                    sql += @"INSERT INTO SH_ContractMaterial(ContractID,MaterialCode,ContractMaterialCode,ContractMaterialName,Brand,Spec,Model,Unit,Price,UnitConvertRate,SupplyCycle,MinOrder,ISDel,Remark)
VALUES(" + ContractID + ",'" + SqlText(e.MaterialCode) + "','" + SqlText(e.ContractMaterialCode) + "','" + SqlText(e.ContractMaterialName) + "','"
            + SqlText(e.Brand) + "','" + SqlText(e.Spec) + "','" + SqlText(e.Model) + "','" + SqlText(e.Unit) + "'," + e.Price + "," + e.UnitConvertRate
            + ",'" + SqlText(PublicFuction.CNullToStr(e.SupplyCycle)) + "'," + PublicFuction.CNullToDec(e.MinOrder) + "," + e.ISDel + ",'" + SqlText(e.Remark) + "') \n";

                    sql += "END \n";
                }
                else
                {
                    // Matched on the line's own ID only, so ContractID is not rewritten. A line
                    // sent with ISDel 1 stays in the table and is only flagged.
                    sql += @"UPDATE SH_ContractMaterial SET MaterialCode='" + SqlText(e.MaterialCode) + "',ContractMaterialCode='" + SqlText(e.ContractMaterialCode)
            + "', ContractMaterialName='" + SqlText(e.ContractMaterialName) + "',Brand='" + SqlText(e.Brand) + "',Spec='"
            + SqlText(e.Spec) + "',Model='" + SqlText(e.Model) + "',Unit='" + SqlText(e.Unit) + "',Price=" + e.Price + ",UnitConvertRate=" + e.UnitConvertRate
            + ",SupplyCycle='" + SqlText(e.SupplyCycle) + "',MinOrder='" + SqlText(e.MinOrder) + "',ISDel=" + e.ISDel + ",Remark='" + SqlText(e.Remark) + "' WHERE ID=" + e.ID + " \n";
                }
            }
            return sql;
        }

        #endregion

        #region 生成编号
        /// <summary>
        /// 生成编号
        /// </summary>
        /// <param name="code"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static string CreateContractMaterialCode(string code, string companyId)
        {
            // A non-empty incoming code is returned unchanged, so existing lines keep their codes
            // and no procedure call is made.
            if (!string.IsNullOrEmpty(code))
                return code;
            string str = "";
            string buildPartCode = "";
            // companyId must not be null, since its Length is read below.
            str = AssetBuy.GetDeptAbbreviation(companyId, null);
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            //部门简称和分公司id各截取前2位
            str = str.Length > 2 ? str.Substring(0, 2) : str;
            companyId = companyId.Length > 2 ? companyId.Substring(0, 2) : companyId;
            // Builds the prefix from "N-", up to 2 characters of the abbreviation, up to 2
            // characters of companyId, and "-". For example, "ABC" and "1024" give "N-AB10-".
            // Shorter values are used whole, so "A" and "7" give "N-A7-".
            buildPartCode = "N-" + str + companyId + "-";
            pl.addParameter("@Prefix", buildPartCode);
            // Passes 10 as @SerialLength and the current user as @CreateUserID, next to the
            // prefix.
            pl.addParameter("@SerialLength", SqlDbType.Int, 32, 10);
            pl.addParameter("@CreateUserID", SqlDbType.Int, 64, SystemUsers.UserID);
            DataSource.RunProc("Proc_SH_ContractMaterialCode_Create", pl, dt);
            // The first cell of the first returned row is taken as the code. If the procedure
            // returns no rows, the incoming null or empty code is returned unchanged.
            if (dt.Rows.Count > 0)
            {
                code = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return code;
        }
        #endregion

        #region 获取合同信息ContractInfo

        /// <summary>
        /// 获取合同的相关信息
        /// </summary>
        /// <param name="ContractID"></param>
        /// <returns></returns>
        public DataTable QueryContractInfoByID(long ContractID)
        {
            // Returns the header row by ID with the department name left-joined. There is no IsDel
            // filter, so flagged contracts are still returned.
            DataTable dt = new DataTable();
            string sqlBatchInfo = @"SELECT m.*,d.DepartmentName FROM SH_ContractInfo m
left join System_Department d on m.DepartmentID=d.DepartmentID
where m.ID=@ContractID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 64, ContractID);
            DataSource.Query(sqlBatchInfo, pl, dt);
            return dt;
        }
        #endregion

        #region 获取ContractMaterial的合同物料信息

        /// <summary>
        /// 获取合同物料信息
        /// </summary>
        /// <param name="ContractID"></param>
        /// <returns></returns>
        public DataTable QueryContractMaterialInfo(long ContractID)
        {
            // Returns all lines of the contract, flagged ones included, with the material name
            // joined on MaterialCode. A line whose code has no material gets a null MaterialName.
            DataTable dt = new DataTable();
            string sqlBatchInfo = @"SELECT CM.*,M.MaterialName FROM SH_ContractMaterial CM with (nolock)
LEFT JOIN SH_Material M WITH (NOLOCK) ON CM.MaterialCode=M.MaterialCode
where CM.ContractID=@ContractID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 64, ContractID);
            DataSource.Query(sqlBatchInfo, pl, dt);
            return dt;
        }

        #endregion QueryContractMaterialInfo

        #region 查询合同物料

        public DataTable QueryContractMaterialInfoNew(long ContractID, string MaterialName)
        {
            // ContractID is a long, so concatenating it yields only digits and a sign. The name
            // filter is optional: a null or empty MaterialName returns every line of the contract.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT CM.*,M.MaterialName FROM SH_ContractMaterial CM with (nolock) ");
            strSql.AppendLine("LEFT JOIN SH_Material M WITH (NOLOCK) ON CM.MaterialCode=M.MaterialCode ");
            strSql.AppendLine("where CM.ContractID=" + ContractID);
            ParameterList pl = new ParameterList();
            if (!string.IsNullOrEmpty(MaterialName))
            {
                // The name is bound as a parameter and wrapped in % on the server, so it matches
                // as a substring, and any % or _ in it act as LIKE wildcards. Filtering on
                // M.MaterialName also drops lines that have no joined material.
                strSql.AppendLine("AND M.MaterialName LIKE '%' + @MaterialName + '%'");
                pl.addParameter("@MaterialName", MaterialName);
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);

            return dt;
        }
        #endregion
        #region 合同QueryContractMaterialList

        public DataTable QueryContractMaterialList(Hashtable ht, out long totalCount)
        {
            // Same two-result-set contract as QueryMaterialList, using the contract-material
            // procedure.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SH_ContractMaterial_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        #endregion

        #region DeletContractMaterial

        /// <summary>
        /// 批量或者删除合同物料信息
        /// </summary>
        /// <param name="ids">ContractMaterialE的ID的主键.</param>
        /// <param name="Operator">操作人ID</param>
        /// <returns>返回受影响的行数</returns>
        public DataTable DeletContractMaterial(String ids, long Operator)
        {
            // Same soft delete with SafeIdList filtering. A later contract Save that sends a line
            // with its ID and ISDel 0 clears the flag again.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update SH_ContractMaterial set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ID in ({1})", Operator, SafeIdList(ids));
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), dt);
            return dt;
        }
        #endregion

        #region DeletContract
        /// <summary>
        /// 批量或者删除合同基本信息
        /// </summary>
        /// <param name="ids">ContractInfo的ID的主键.</param>
        /// <param name="Operator">操作人ID</param>
        /// <returns>返回受影响的行数</returns>
        public DataTable DeletContract(String ids, long Operator)
        {
            // Only the header is flagged, and its SH_ContractMaterial lines are left as they are.
            // After flagging, the contract's code can be taken by a new contract, since Save's
            // insert check skips IsDel=1 rows.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update SH_ContractInfo set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ID in ({1})", Operator, SafeIdList(ids));
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), dt);
            return dt;
        }
        #endregion

        #region 合同物料QueryContractMaterialInfo
        /// <summary>
        /// 通过物料编码MaterialCode（SH_Material）和合同物料编码ContractMaterialCode（SH_ContractMaterial）确定唯一的记录信息
        /// </summary>
        /// <param name="MaterialCode"></param>
        /// <param name="ContractMaterialCode"></param>
        /// <returns></returns>
        public DataTable QueryContractMaterialInfo(string MaterialCode, string ContractMaterialCode)
        {
            // The inner join drops lines whose MaterialCode has no material. IsAreaGroup falls
            // back to 0 when the contract row is missing or its flag is null. Neither the line nor
            // the header is filtered on IsDel.
            DataTable dt = new DataTable();
            string sqlBatchInfo = @"select CM.*,m.MaterialName,p.ParamValueName MinUnitName,m.ID MaterialID,m.Unit MinUnit,ISNULL(ci.IsAreaGroup,0) AS IsAreaGroup
from SH_ContractMaterial CM with (nolock)
inner join SH_Material m with (nolock) on CM.MaterialCode=m.MaterialCode
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
LEFT JOIN SH_ContractInfo ci WITH(NOLOCK) ON CM.ContractID = ci.ID
where CM.MaterialCode=@MaterialCode  and CM.ContractMaterialCode=@ContractMaterialCode";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", MaterialCode);
            pl.addParameter("@ContractMaterialCode", ContractMaterialCode);
            DataSource.Query(sqlBatchInfo, pl, dt);
            return dt;
        }
        #endregion
        #endregion

        //转义SQL字符串中的单引号
        private static string SqlText(object value)
        {
            // Convert.ToString turns null into an empty string, so a null field becomes ''. Each
            // single quote is doubled, so O'Brien becomes O''Brien and the quote stays inside the
            // surrounding '...' literal. Numbers and dates come out in their current-culture
            // ToString form.
            return Convert.ToString(value).Replace("'", "''");
        }

        //只保留数字ID组成的列表
        private static string SafeIdList(string ids)
        {
            // Collects the accepted IDs, each rewritten from its parsed number.
            List<string> safe = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long id;
                    // Each part is trimmed of spaces, then of single quotes at either end, and is
                    // kept only if it parses as a long. For example, " 5,'07', x,-2" gives
                    // "5,7,-2".
                    if (long.TryParse(part.Trim().Trim('\''), out id))
                    {
                        safe.Add(id.ToString());
                    }
                }
            }
            // When nothing is kept, "NULL" is returned, so the caller's IN (NULL) matches no row
            // instead of becoming IN (), which SQL Server rejects.
            return safe.Count > 0 ? string.Join(",", safe.ToArray()) : "NULL";
        }

    }
}
