/*
 * Handles purchase application bills: a paged list limited by department rights or creator, a
 * detail view with received quantities, save, check and uncheck, delete, and building and saving
 * an inbound bill from an application. Reads run SQL through COSystemLib.DataSource and map rows
 * with ConvertHelper. Writes go to ApplyBuyBill and StoreHouseBillBll. The save, check and delete
 * methods return a ResponseData that starts as "0000" and is switched to "-100" with a message on
 * failure or on a caught exception. The list query's visibility filter comes from
 * QueryUserManageDepartmentsID.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.DataAccess.PubAccess;
using SydeBex.Entity.StorageEntity;
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 采购申请业务逻辑处理
    /// </summary>
    public class MaterialApplyBuyBill
    {
        /// <summary>
        /// 获取采购申请单列表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="userID"></param>
        /// <param name="TotalRecordCount"></param>
        /// <returns></returns>
        public List<MaterialApplyBuyBillE> GetMaterialApplyBillList(MaterialApplyBuyBillPost model, Int64 userID, out Int32 TotalRecordCount)
        {
            TotalRecordCount = 0;
            List<MaterialApplyBuyBillE> MAPModelList = new List<MaterialApplyBuyBillE>();

            // Page bounds are inclusive row numbers. PageIndex 3 with PageSize 20 gives start 41
            // and end 60, and PageIndex 1 gives 1 to 20. PageIndex 0 gives end 0, but then the
            // paging wrapper below is skipped and every matching row comes back.
            Int32 start = 1;
            Int32 end = 0;
            if (model.PageIndex > 1)
            {
                start = ((model.PageIndex - 1) * model.PageSize) + 1;
                end = model.PageIndex * model.PageSize;
            }
            else
                end = model.PageIndex * model.PageSize;


            // rowIndex numbers bills by ID descending, so the newest bill is row 1. The mind
            // subquery counts each bill's detail lines and keeps the lowest detail ID, and that
            // line's material name becomes FistMaterialName.
            String Sql = @"SELECT row_number()over (order by smabb.ID DESC) rowIndex,smabb.ID,smabb.BillNo,smabb.ApplyBuyDate,smabb.ApplyBuyDate AS ApplyBuyDateStr,smabb.IsCheck,smabb.ApplyPrice,mind.TotalMaterialNum,
                            smabb.OperatorID,su1.UserName AS OperatorName,sp1.ParamValueName AS BuyTypeName,sp2.ParamValueName AS BuyClassName,smabb.StoreHouseID,sh.StoreHouseName,
                            sm.MaterialName AS FistMaterialName,smabb.Remark,
                            smabb.ApproveResult,smabb.DepartmentID,smabb.InvoiceName,smabb.InvoiceType
                            FROM SH_MaterialApplyBuyBill smabb WITH(NOLOCK)
                            LEFT JOIN System_Users su1 WITH(NOLOCK) ON smabb.OperatorID = su1.UserID
                            LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON sp1.ParamValue = smabb.BuyType AND sp1.ParamTypeID='30502001'
                            LEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValue = smabb.BuyClass AND sp2.ParamTypeID='90100655'
                            LEFT JOIN (SELECT MaterialApplyBuyBillID,MIN(ID) AS MinID,SUM(1) AS TotalMaterialNum FROM SH_MaterialApplyBuyBillDetail WITH(NOLOCK) GROUP BY MaterialApplyBuyBillID) mind ON mind.MaterialApplyBuyBillID = smabb.ID
                            LEFT JOIN SH_MaterialApplyBuyBillDetail smabbd WITH(NOLOCK) ON mind.MinID = smabbd.ID
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON smabbd.MaterialID = sm.ID
                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON smabb.StoreHouseID = sh.ID";

            // Stays null unless a BillNo filter adds the only parameter.
            ParameterList Parms = null;

            //用户可以查看的部门
            string canViewPartents = QueryUserManageDepartmentsID(userID);
            // When the user manages departments, a bill is visible if its department is in the
            // list or the user created it. Otherwise only the user's own bills show. The no-row
            // fallback "''" is not empty, so the else branch runs only when the stored
            // ManageDepartmentsID is itself empty.
            if (!string.IsNullOrEmpty(canViewPartents))
            {
                Sql += " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + canViewPartents + "',',')) split ON split.F1 = smabb.DepartmentID ";
                // The LEFT JOIN leaves F1 null for unlisted departments, so LEN(split.F1) > 0 acts
                // as the membership test.
                Sql += " WHERE (LEN(split.F1) > 0  OR smabb.CreaterID=" + userID + ")";
            }
            else
                Sql += " WHERE smabb.CreaterID=" + userID;
            //仓库ID
            if (model.StoreHouseID > 0)
            {
                Sql += " AND smabb.StoreHouseID=" + model.StoreHouseID;
            }
            //单据编号
            if (!String.IsNullOrEmpty(model.BillNo))
            {
                // BillNo is bound as a parameter wrapped in %, so "01" matches any bill number
                // containing "01".
                Sql += " AND smabb.BillNo LIKE @BillNo";
                Parms = new ParameterList();
                Parms.addParameter("@BillNo", System.Data.SqlDbType.NVarChar, 0, "%" + model.BillNo + "%");
            }
            //审核状态
            if (!String.IsNullOrEmpty(model.IsCheck))
            {
                // IsCheck goes through CNullToInt before it is concatenated, so only an integer is
                // put into the SQL text.
                Sql += " AND smabb.IsCheck=" + PublicFuction.CNullToInt(model.IsCheck);
            }
            //0-待入库列表 1-非待入库列表
            if (model.InStoreHouseStatus == "0")
            {
                // "0" keeps bills that are checked, approved, open for inbound application and not
                // ended. "1" keeps the complement through NOT EXISTS. Any other value adds no
                // condition.
                Sql += " AND smabb.IsCheck=1 AND smabb.ApproveResult=1 And smabb.CanApplyIn=1 AND smabb.IsEndBusiness != 1";
            }
            else if (model.InStoreHouseStatus == "1")
            {
                Sql += " AND NOT EXISTS (SELECT 1 FROM SH_MaterialApplyBuyBill ex WITH(NOLOCK) WHERE ex.IsCheck=1 AND ex.ApproveResult=1 And ex.CanApplyIn=1 AND ex.IsEndBusiness != 1 AND ex.ID = smabb.ID) ";
            }

            // The count wraps the filtered query before paging is applied, so it totals every
            // match and not just one page.
            String cntSql = "SELECT COUNT(0) FROM ( " + Sql + " ) t";

            //分页
            if (model.PageIndex > 0)
            {
                // BETWEEN is inclusive at both ends, matching the start and end computed above.
                Sql = string.Format("SELECT * FROM ({0}) t WHERE rowIndex BETWEEN {1} AND {2} ", Sql, start, end);
            }

            DataSet ds = new DataSet();
            // Both statements go in one batch, giving two result tables: the page rows first and
            // the count second.
            COSystemLib.DataSource.QueryDataSet(Sql + cntSql, Parms, ds);
            // The count is read only when the page has rows, so a page past the end leaves
            // TotalRecordCount at 0.
            if (ds.Tables.Count == 2 && ds.Tables[0].Rows.Count > 0)
            {
                MAPModelList = ConvertHelper<MaterialApplyBuyBillE>.FillModel(ds.Tables[0]);
                TotalRecordCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return MAPModelList;
        }

        /// <summary>
        /// 单据详情查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public MaterialApplyBuyBillInfoE GetMaterialApplyBillDetail(MaterialApplyBuyBillPost model)
        {
            MaterialApplyBuyBillInfoE Model = new MaterialApplyBuyBillInfoE();
            // Returns one row per detail line, with the bill header columns repeated on each.
            // CanInAmount is Mount minus the summed inbound Amount: Mount 10 with 4 already
            // received gives 6.
            String Sql = @"SELECT smabb.ID,smabb.BillNo,smabb.ApplyBuyDate,smabb.BuyType,smabb.BuyClass,
                                sp1.ParamValueName AS BuyTypeName,sp2.ParamValueName AS BuyClassName,
                                smabb.IsCheck,smabb.ApplyPrice,
                                smabb.OperatorID,su1.UserName AS OperatorName,smabb.DepartmentID,sd.DepartmentName,
                                smabb.StoreHouseID,sh.StoreHouseName,
                                smabbd.MaterialID,sm.MaterialCode,sm.MaterialName,smabbd.RefPrice,smabbd.Price,smabbd.TotalPrice,smabbd.Mount,smabbd.OverIntroduction,
                                ISNULL(inc.InAmount,0) AS InAmount,smabbd.Mount - ISNULL(inc.InAmount,0) AS CanInAmount
                                FROM SH_MaterialApplyBuyBillDetail smabbd WITH(NOLOCK)
                                LEFT JOIN SH_MaterialApplyBuyBill smabb WITH(NOLOCK) ON smabbd.MaterialApplyBuyBillID = smabb.ID
                                LEFT JOIN System_Users su1 WITH(NOLOCK) ON smabb.OperatorID = su1.UserID
                                LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON sp1.ParamValue = smabb.BuyType AND sp1.ParamTypeID = '30502001'
                                LEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValue = smabb.BuyClass AND sp2.ParamTypeID = '90100655'
                                LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON smabb.StoreHouseID = sh.ID
                                LEFT JOIN System_Department sd WITH(NOLOCK) ON smabb.DepartmentID = sd.DepartmentID
                                LEFT JOIN SH_Material sm WITH(NOLOCK) ON smabbd.MaterialID = sm.ID
                                LEFT JOIN (SELECT MaterialApplyBuyDetailID,SUM(Amount) AS InAmount FROM SH_StoreHouseBill_ApplyBuyDetail WITH(NOLOCK) WHERE StoreHouseBillID != 1 GROUP BY MaterialApplyBuyDetailID) inc ON inc.MaterialApplyBuyDetailID = smabbd.ID
                              WHERE smabb.ID = @BillID

                            ";
            DataTable dtD = new DataTable();
            ParameterList Parms = new ParameterList();
            Parms.addParameter("@BillID", System.Data.SqlDbType.BigInt, 0, model.ID);
            COSystemLib.DataSource.Query(Sql, Parms, dtD);
            // Header fields come from the first row because they are the same on every row, and
            // the same table is then mapped into the detail list. With no rows the model is
            // returned with default values.
            if (dtD != null && dtD.Rows.Count > 0)
            {
                Model.BillNo = PublicFuction.CNullToStr(dtD.Rows[0]["BillNo"]);
                // The date is returned as yyyy-MM-dd text and not as a date value.
                Model.ApplyBuyDateStr = PublicFuction.CNullToDate(dtD.Rows[0]["ApplyBuyDate"]).ToString("yyyy-MM-dd");
                Model.BuyClass = PublicFuction.CNullToStr(dtD.Rows[0]["BuyClass"]);
                Model.BuyClassName = PublicFuction.CNullToStr(dtD.Rows[0]["BuyClassName"]);
                Model.BuyType = PublicFuction.CNullToStr(dtD.Rows[0]["BuyType"]);
                Model.BuyTypeName = PublicFuction.CNullToStr(dtD.Rows[0]["BuyTypeName"]);
                Model.OperatorID = PublicFuction.CNullToInt64(dtD.Rows[0]["OperatorID"]);
                Model.OperatorName = PublicFuction.CNullToStr(dtD.Rows[0]["OperatorName"]);
                Model.DepartmentID = PublicFuction.CNullToInt64(dtD.Rows[0]["DepartmentID"]);
                Model.DepartmentName = PublicFuction.CNullToStr(dtD.Rows[0]["DepartmentName"]);
                Model.StoreHouseID = PublicFuction.CNullToInt64(dtD.Rows[0]["StoreHouseID"]);
                Model.StoreHouseName = PublicFuction.CNullToStr(dtD.Rows[0]["StoreHouseName"]);
                Model.IsCheck = PublicFuction.CNullToInt(dtD.Rows[0]["IsCheck"]);
                Model.List = ConvertHelper<MaterialApplyBuyBillDetailEN>.FillModel(dtD);
            }
            return Model;
        }

        /// <summary>
        /// 添加采购申请单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData SaveMaterialApplyBill(MaterialApplyBuyBillInfoE model, Int64 UserID)
        {
            // The response starts as success and is overwritten only on a failure path.
            ResponseData ResData = new ResponseData();
            ResData.Record = new List<object>();
            ResData.NWRespCode = "0000";
            ResData.NWErrMsg = "处理成功！";

            try
            {
                // The storehouse is looked up first to fill the receiver name, phone and address.
                // If it is missing, the method returns -100 before anything is built or saved.
                String Sql = @"SELECT sh.StoreHouseName,StoreHouseAddress,ManagerUserID,su.UserName,su.MobilePhone
                            FROM SH_StoreHouse sh WITH(NOLOCK)
                            LEFT JOIN System_Users su WITH(NOLOCK) ON sh.ManagerUserID = su.UserID
                            WHERE sh.ID = @StoreHouseID";
                ParameterList Parms = new ParameterList();
                Parms.addParameter("@StoreHouseID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(model.StoreHouseID));
                DataTable dtD = new DataTable();
                COSystemLib.DataSource.Query(Sql, Parms, dtD);
                if (dtD == null || dtD.Rows.Count <= 0)
                {
                    ResData.NWRespCode = "-100";
                    ResData.NWErrMsg = "仓库信息查询失败，仓库ID：" + model.StoreHouseID + "！";
                    return ResData;
                }

                //主表
                SH_MaterialApplyBuyBillModel BillModel = new SH_MaterialApplyBuyBillModel();

                //从表
                List<SH_MaterialApplyBuyBillDetailModel> BillDetailModel = new List<SH_MaterialApplyBuyBillDetailModel>();
                BillModel.ID = model.ID;
                // Department and operator fall back to SystemUsers.DepartmentID and to the calling
                // UserID when the posted values are not positive.
                BillModel.DepartmentID = PublicFuction.CNullToInt64(model.DepartmentID) > 0 ? model.DepartmentID : SystemUsers.DepartmentID;
                BillModel.OperatorID = PublicFuction.CNullToInt64(model.OperatorID) > 0 ? model.OperatorID : UserID;
                BillModel.BuyClass = model.BuyClass;
                BillModel.BuyType = model.BuyType;
                BillModel.ApplyBuyDate = model.ApplyBuyDateStr;
                BillModel.ServiceManagerName = "";
                BillModel.MaterialReceiveUserID = PublicFuction.CNullToInt64(dtD.Rows[0]["ManagerUserID"]);
                BillModel.MaterialReceiveUserName = PublicFuction.CNullToStr(dtD.Rows[0]["UserName"]);
                BillModel.MaterialReceiveUserPhone = PublicFuction.CNullToStr(dtD.Rows[0]["MobilePhone"]);
                BillModel.MaterialReceiveAddress = PublicFuction.CNullToStr(dtD.Rows[0]["StoreHouseAddress"]);
                BillModel.ProjectID = 0;
                BillModel.LaborCompanyID = 0;
                BillModel.ApplyPrice = 0;
                BillModel.MaterialComeinDate = "";
                BillModel.BidSection = "";
                BillModel.OperatorPhone = "";
                BillModel.StoreHouseID = model.StoreHouseID;
                BillModel.StoreHouseName = PublicFuction.CNullToStr(dtD.Rows[0]["StoreHouseName"]);
                BillModel.InvoiceType = "";
                BillModel.InvoiceName = "";
                BillModel.PurchaseWay = "";
                BillModel.PlanSection = "";
                BillModel.BudgetPlanID = "";
                BillModel.BudgetPlanName = "";
                BillModel.BudgetItemCode = "";
                BillModel.BudgetItemName = "";
                BillModel.CreaterID = UserID;
                BillModel.DepMemberNum = 0;
                BillModel.Remark = "";
                // Only a new bill (ID ≤ 0) gets a generated bill number. For an existing bill,
                // BillNo is not set here.
                if (PublicFuction.CNullToInt64(BillModel.ID) <= 0)
                {
                    BillModel.BillNo = PublicFuction.GetRoleCode("30502005");
                }

                // A null List throws here, and the catch below turns that into a -100 response.
                foreach (MaterialApplyBuyBillDetailEN mdEn in model.List)
                {
                    SH_MaterialApplyBuyBillDetailModel detailModel = new SH_MaterialApplyBuyBillDetailModel();
                    detailModel.MaterialID = mdEn.MaterialID;
                    detailModel.Price = mdEn.Price;
                    detailModel.Mount = mdEn.Mount;
                    detailModel.Remark = mdEn.Remark;
                    detailModel.Usage = mdEn.Usage;
                    detailModel.OverIntroduction = mdEn.OverIntroduction;
                    // CheckAmount starts equal to the requested Mount.
                    detailModel.CheckAmount = mdEn.Mount;
                    detailModel.StockAmount = 0;
                    // Mount 3 at Price 12.5 gives TotalPrice 37.5, which is also added to
                    // ApplyPrice below.
                    detailModel.TotalPrice = PublicFuction.CNullToDec(detailModel.Mount * detailModel.Price);

                    // Available stock is Amount minus FreezeAmount for this material in the bill's
                    // storehouse. ISNULL makes it 0 when there are no balance rows.
                    Sql = "SELECT ISNULL(SUM(Amount-FreezeAmount),0) AS StockAmount FROM SH_MaterialBalance WITH(NOLOCK) WHERE StoreHouseID=@StoreHouseID AND MaterialID=@MaterialID";
                    Parms = new ParameterList();
                    Parms.addParameter("@StoreHouseID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(model.StoreHouseID));
                    Parms.addParameter("@MaterialID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(detailModel.MaterialID));
                    // dtD is reused here because the storehouse row's values were already copied
                    // into BillModel.
                    dtD = new DataTable();
                    COSystemLib.DataSource.Query(Sql, Parms, dtD);
                    if (dtD != null && dtD.Rows.Count > 0)
                    {
                        detailModel.StockAmount = PublicFuction.CNullToDec(dtD.Rows[0]["StockAmount"]);
                    }

                    detailModel.Purvey = "";
                    detailModel.PurveyPhone = "";
                    detailModel.QualityRequire = "";
                    detailModel.DemandInDate = "";
                    detailModel.MaterialCategory = "";
                    detailModel.PurveyID = 0;
                    detailModel.MinTotalPrice = 0;
                    detailModel.MaxTotalPrice = 0;
                    BillDetailModel.Add(detailModel);

                    // ApplyPrice starts at 0 above, so after the loop it is the sum of every
                    // line's TotalPrice.
                    BillModel.ApplyPrice += detailModel.TotalPrice;
                }

                ReturnCode RetCode = new COSystemLib.Base.ReturnCode();
                // A negative Code is reported as -100, with the Summary from ApplyBuyBill as the
                // message.
                RetCode = new ApplyBuyBill().SaveMaterialApplyBill(BillModel, BillDetailModel, false);
                if (RetCode.Code < 0)
                {
                    ResData.NWRespCode = "-100";
                    ResData.NWErrMsg = RetCode.Summary;
                }
            }
            catch (Exception ex)
            {
                ResData.NWRespCode = "-100";
                ResData.NWErrMsg = ex.Message;
            }
            return ResData;
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData CheckUnCheckMaterialApplyBill(MaterialApplyBuyBillCheckPost model, Int64 UserID)
        {
            ResponseData ResData = new ResponseData();
            ResData.Record = new List<object>();
            ResData.NWRespCode = "0000";
            ResData.NWErrMsg = "处理成功！";

            try
            {
                // CheckType 1 checks each comma-separated ID one at a time, using the current time
                // as the check time. The result of check is not read, so the response stays "0000"
                // unless an exception is thrown.
                if (model.CheckType == 1)
                {
                    //审核
                    ApplyBuyBill ApplyBill = new ApplyBuyBill();
                    string[] BillIDs = model.IDs.Split(',');
                    foreach (string BillID in BillIDs)
                    {
                        ApplyBill.check(BillID, UserID.ToString(), System.DateTime.Now.ToString(), model.ApproveResult.ToString(), model.ApproveRemark, UserID.ToString());
                    }
                }
                else if (model.CheckType == 2)
                {
                    ApplyBuyBill ApplyBill = new ApplyBuyBill();
                    // uncheck takes the whole ID string at once. Only -5 (material already
                    // received) becomes an error, and other codes leave the response at success.
                    int retCode = ApplyBill.uncheck(model.IDs);

                    if (retCode == -5)
                    {
                        ResData.NWRespCode = "-100";
                        ResData.NWErrMsg = "物资入库了不能反审核！";
                    }
                }
                else
                {
                    ResData.NWRespCode = "-100";
                    ResData.NWErrMsg = "审核类型错误！";
                }
            }
            catch (Exception ex)
            {
                ResData.NWRespCode = "-100";
                ResData.NWErrMsg = ex.Message;
            }
            return ResData;
        }

        /// <summary>
        /// 删除采购申请单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData DeleteMaterialApplyBill(MaterialApplyBuyBillCheckPost model, Int64 UserID)
        {
            ResponseData ResData = new ResponseData();
            ResData.Record = new List<object>();
            ResData.NWRespCode = "0000";
            ResData.NWErrMsg = "处理成功！";

            try
            {
                ApplyBuyBill ApplyBill = new ApplyBuyBill();
                // Any negative code from delete is reported as the bill already being checked.
                int retCode = ApplyBill.delete(model.IDs);

                if (retCode < 0)
                {
                    ResData.NWRespCode = "-100";
                    ResData.NWErrMsg = "单据已被审核！";
                }
            }
            catch (Exception ex)
            {
                ResData.NWRespCode = "-100";
                ResData.NWErrMsg = ex.Message;
            }
            return ResData;
        }

        /// <summary>
        /// 根据申请单创建入库单：申请单的仓库、部门，及每条明细可入库的数量(申请数减已入库数)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public MaterialStoreHouseBill_ApplyBuyE GetMaterialApplyBuyInBill(MaterialApplyBuyBillPost model)
        {
            MaterialStoreHouseBill_ApplyBuyE Model = new MaterialStoreHouseBill_ApplyBuyE();
            // Drafts an inbound bill from an application. Amount defaults to the remaining
            // quantity and Balance to remaining × Price: Mount 10, received 4 and Price 2 give
            // Amount 6 and Balance 12. The inc subquery here sums all inbound detail rows, with no
            // StoreHouseBillID condition as in the detail query.
            String Sql = @"SELECT smabb.ID AS MaterialApplyBuyBillID,smabb.StoreHouseID,sh.StoreHouseName,smabb.DepartmentID,sd.DepartmentName,
                                smabbd.ID AS MaterialApplyBuyDetailID,smabbd.MaterialID,sm.MaterialCode,sm.MaterialName,sm.Brand,sm.Spec,p.ParamValueName AS Unit,smabbd.Price,
                                ISNULL(inc.InAmount,0) AS InAmount,smabbd.Mount - ISNULL(inc.InAmount,0) AS CanInAmount,
                                smabbd.Mount - ISNULL(inc.InAmount,0) AS Amount,(smabbd.Mount - ISNULL(inc.InAmount,0)) * smabbd.Price AS Balance
                                FROM SH_MaterialApplyBuyBillDetail smabbd WITH(NOLOCK)
                                LEFT JOIN SH_MaterialApplyBuyBill smabb WITH(NOLOCK) ON smabbd.MaterialApplyBuyBillID = smabb.ID
                                LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON smabb.StoreHouseID = sh.ID
                                LEFT JOIN System_Department sd WITH(NOLOCK) ON smabb.DepartmentID = sd.DepartmentID
                                LEFT JOIN SH_Material sm WITH(NOLOCK) ON smabbd.MaterialID = sm.ID
                                LEFT JOIN System_ParamValue p WITH(NOLOCK) ON sm.Unit = p.ParamValue AND p.ParamTypeID = '1060'
                                LEFT JOIN (SELECT MaterialApplyBuyDetailID,SUM(Amount) AS InAmount FROM SH_StoreHouseBill_ApplyBuyDetail WITH(NOLOCK) GROUP BY MaterialApplyBuyDetailID) inc ON inc.MaterialApplyBuyDetailID = smabbd.ID
                              WHERE smabb.ID = @BillID";
            DataTable dtD = new DataTable();
            ParameterList Parms = new ParameterList();
            Parms.addParameter("@BillID", System.Data.SqlDbType.BigInt, 0, model.ID);
            COSystemLib.DataSource.Query(Sql, Parms, dtD);
            // Header fields are filled only when rows exist. The list is mapped either way, so no
            // rows gives an empty List.
            if (dtD.Rows.Count > 0)
            {
                Model.MaterialApplyBuyBillID = PublicFuction.CNullToInt64(dtD.Rows[0]["MaterialApplyBuyBillID"]);
                Model.StoreHouseID = PublicFuction.CNullToInt64(dtD.Rows[0]["StoreHouseID"]);
                Model.StoreHouseName = PublicFuction.CNullToStr(dtD.Rows[0]["StoreHouseName"]);
                Model.DepartmentID = PublicFuction.CNullToInt64(dtD.Rows[0]["DepartmentID"]);
                Model.DepartmentName = PublicFuction.CNullToStr(dtD.Rows[0]["DepartmentName"]);
            }
            Model.List = ConvertHelper<MaterialStoreHouseBill_ApplyBuyDetailE>.FillModel(dtD);
            return Model;
        }

        /// <summary>
        /// 保存物资的申请入库单：按申请单(购物单)入库，每条明细对应申请单明细
        /// </summary>
        /// <param name="model"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData SaveMaterialApplyBuyInBill(MaterialStoreHouseBill_ApplyBuyE model, Int64 UserID)
        {
            // Turns the draft into StoreHouseBillE_Save. Each detail's BuyBillDetailID links back
            // to its application detail line, and the save and its response come from
            // StoreHouseBillBll.SaveInBill.
            StoreHouseBillE_Save bill = new StoreHouseBillE_Save();
            bill.ID = model.ID;
            bill.BuyBillID = model.MaterialApplyBuyBillID;
            bill.StoreHouseID = model.StoreHouseID;
            // The posted date text is converted with CNullToDate before it is stored as
            // InOutOpdate.
            bill.InOutOpdate = PublicFuction.CNullToDate(model.InOutOpDateStr);
            bill.BusinessFlag = model.BillType;
            bill.InvoiceNo = model.InVoiceNo;
            bill.MaterialDetail = new List<StoreHouseBillDetailE>();
            foreach (MaterialStoreHouseBill_ApplyBuyDetailE d in model.List)
            {
                StoreHouseBillDetailE e = new StoreHouseBillDetailE();
                e.BuyBillDetailID = d.MaterialApplyBuyDetailID;
                e.MaterialID = d.MaterialID;
                e.Amount = d.Amount;
                e.Price = d.Price;
                e.Balance = d.Balance;
                e.NoTaxPrice = d.NoTaxPrice;
                e.NoTaxAmount = d.NoTaxAmount;
                bill.MaterialDetail.Add(e);
            }
            return new StoreHouseBillBll().SaveInBill(bill, UserID);
        }

        /// <summary>
        /// 查询用户可以查看的部门(带有管辖权的部门)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string QueryUserManageDepartmentsID(long UserID)
        {
            // Reads the user's permission rows and returns ManageDepartmentsID only when there is
            // exactly one row. Zero or several rows give the two-character string "''".
            String sql = "SELECT * FROM System_UserPermission WHERE UserID=" + UserID;
            DataTable dtD = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dtD);

            if (dtD.Rows.Count == 1)
            {
                // A null column gives "" here, because DBNull.ToString returns an empty string.
                return dtD.Rows[0]["ManageDepartmentsID"].ToString();
            }
            else
                return "''";
        }
    }
}
