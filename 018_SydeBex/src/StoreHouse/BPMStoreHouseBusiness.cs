/*
 * Applies workflow callbacks to the local storehouse tables for three forms: asset add, low-value
 * consumable add and asset scrap. Each public Sync method switches on the entity's ActionCode,
 * which RequestDataAction sets to 1 for a completed task, 2 for an agreed end, 3 for an opposed or
 * rejected end and 5 for an ended process. Codes 0 and 1 record the submission: the two add forms
 * first write to an intermediate table, then a workflow-user-business link row is added when none
 * exists yet. Code 2 finalises the business records and marks that link done. No method here sets
 * any field of the returned ResponseData.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Ado.Interface;
using WyglClass.CostProject;
using WyglClass.CostProject.ReportBudget;
using WyglClass.StoreHouse;
using COSystemLib.BPMWorkFlow;

namespace SydeBex.StoreHouse
{
    /// <summary>
    /// 工作流 Hotent工作流仓储业务处理
    /// </summary>
    public class BPMStoreHouseBusiness
    {
        /// <summary>
        /// Read once per instance when the object is constructed; the parameter value "1" gives
        /// true and any other value gives false.
        /// </summary>
        public bool IsShowBudget = new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "95") == "1" ? true : false;
        /// <summary>
        /// Base address read at construction; it is written twice into each approval-form link,
        /// once for the proxy endpoint and once inside the reurl value.
        /// </summary>
        public string v10Url = new COSystemLib.Ado.SystemParamValue().getParamValue("90100516", "8");

        #region 表单 资产入库申请 Asset

        /// <summary>
        /// Dispatches one asset-add callback on ActionCode: 0 and 1 write the form to the
        /// intermediate table and, on submission, register the workflow link; 2 runs the completion
        /// procedure; 3, 4 and 5 change nothing.
        /// </summary>
        public ResponseData SyncAssetAddJoin(WyglClass.StoreHouse.Model.BPMAssetAddEntity assetAddE, long UserID)
        {
            ResponseData rdata = new ResponseData();
            DataTable dtable = new DataTable();
            DataTable AssetCheckD = new DataTable();
            //********************************0	流程流转*********************************
            #region 流转控制

            switch (assetAddE.ActionCode)
            {
                case 0: //0	流程流转
                case 1:
                    // When the intermediate insert reports failure the method returns here, so no
                    // link row is created for a form that was not stored.
                    if (ControlJoinData(UserID, assetAddE, ref rdata))
                    {
                        // The existing link is looked up by task code; if a row already exists for
                        // it, a repeated callback adds nothing.
                        DataTable dt_工作流用户关联业务 = new HumanResourceLib.HumanInfo.WFBusinessUserBPM().GetInfoByThirdTaskCode(assetAddE.TaskCode);
                        if (dt_工作流用户关联业务.Rows.Count == 0)
                        {
                            // ActionCode 0 stores the form without registering it; only 1 adds the
                            // link row, with the handler ID as both user arguments and the
                            // instance ID in two positions.
                            if (assetAddE.ActionCode == 1)//1---已提交  0---暂存 提交时才需要往【工作流用户关联业务表】中增加数据
                            {
                                // The title is the asset name plus the suffix, e.g. zcmc "Printer"
                                // gives "Printer新增".
                                string title = assetAddE.zcmc + "新增";
                                new HumanResourceLib.HumanInfo.WFBusinessUserBPM().Add("10101101", title, 0L, 0L, 0, assetAddE.jbrid, assetAddE.jbrid, 0, assetAddE.InstanceID, null, assetAddE.InstanceID);
                            }
                        }
                    }
                    else
                    {
                        return rdata;
                    }
                    break;
                #endregion
                //********************************2	流程结束，同意*********************************
                case 2: //2	流程结束，同意
                    // Completion is delegated to the stored procedure Asset_BPM_AssetAddHtoent,
                    // keyed by the instance ID as @Number, with status 1 and step and action 0.
                    // The link row for the task code is marked 1 after the call, whatever
                    // ReturnCode holds.
                    ParameterList plist2 = new ParameterList();
                    plist2.addParameter("@Number", SqlDbType.VarChar, 200, assetAddE.InstanceID);
                    plist2.addParameter("@StepID", SqlDbType.VarChar, 50, 0);
                    plist2.addParameter("@Status", SqlDbType.VarChar, 50, 1);
                    plist2.addParameter("@ActionName", SqlDbType.VarChar, 50, 0);
                    plist2.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
                    ReturnCode rtcode2 = DataSource.RunProc("Asset_BPM_AssetAddHtoent", plist2);
                    //工作流用户关联业务  2015-10-30
                    new HumanResourceLib.HumanInfo.WFBusinessUserBPM().Update(1, assetAddE.TaskCode);
                    break;
                //********************************3	流程结束，反对*********************************
                case 3: //3	流程结束，反对
                    // An opposed or rejected end leaves asset-add data as it is.
                    break;
                //********************************4	流程变更*********************************
                case 4: //4	流程变更
                    //回退功能暂时不提供
                    break;

                //********************************5	流程中止*********************************
                case 5: //5	流程中止
                    break;
                default:
                    break;
            }
            return rdata;
        }

        /// <summary>
        /// 控制数据插入新增资产和资产入库的中间表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="JoinE"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        private bool ControlJoinData(long UserID, WyglClass.StoreHouse.Model.BPMAssetAddEntity JoinE, ref ResponseData rdata)
        {
            // A Code greater than zero from AddBPMAssetInfo counts as success; zero or negative
            // means failure. rdata is passed by reference but left unchanged.
            WyglClass.StoreHouse.BPMStoreHouseInfo bpmassetinfo = new WyglClass.StoreHouse.BPMStoreHouseInfo();
            ReturnCode rtcode2 = bpmassetinfo.AddBPMAssetInfo(UserID, JoinE);
            if (rtcode2.Code > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one System_OperationLog row with server time, an empty IP and type 0;
        /// DZYHControlJoinData uses it to record each intermediate-table attempt.
        /// </summary>
        private void AddLog(string msg, long UserID)
        {
            #region 优化前

            string sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList plist = new ParameterList();
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            plist.addParameter("@Summary", SqlDbType.VarChar, 0, msg);
            DataSource.Execute(sql, plist);

            #endregion
        }



        #endregion

        //      低值
        #region 表单 低值易耗入库申请

        public ResponseData SyncDZYHAssetAddJoin(WyglClass.StoreHouse.Model.BPMDZYHAssetAddEntity assetAddE, long UserID)
        {
            // Follows the asset-add flow, but submission also marks the purchase-request bill as
            // under review. An agreed end approves the bill and can generate purchase bills. Codes
            // 3 and 4 record the bill as not approved.
            ResponseData rdata = new ResponseData();
            DataTable dtable = new DataTable();
            DataTable AssetCheckD = new DataTable();
            //********************************0	流程流转*********************************
            #region 流转控制

            switch (assetAddE.ActionCode)
            {
                case 0: //0	流程流转
                case 1:
                    if (DZYHControlJoinData(UserID, assetAddE, ref rdata))
                    {
                        // Unlike the asset-add flow, the existing link row is looked up by
                        // InstanceID, not TaskCode.
                        DataTable dt_工作流用户关联业务 = new HumanResourceLib.HumanInfo.WFBusinessUserBPM().GetInfoByThirdTaskCode(assetAddE.InstanceID);
                        if (dt_工作流用户关联业务.Rows.Count == 0)
                        {
                            if (assetAddE.ActionCode == 1)//1---已提交  0---暂存 提交时才需要往【工作流用户关联业务表】中增加数据
                            {
                                string title = "低值易耗新增";
                                new HumanResourceLib.HumanInfo.WFBusinessUserBPM().Add("30502010", title, 0L, 0L, 0, assetAddE.sqrid, assetAddE.sqrid, 0, assetAddE.InstanceID, null, assetAddE.InstanceID);
                                // The link points at the proxy endpoint, with reurl set to the
                                // approval form for this task code and instance.
                                string url = v10Url + "/api/oauth/oauth/menuproxyHotent?reurl=" + v10Url + "/front/matter/approvalForm?taskId=" + assetAddE.TaskCode + "&instId=" + assetAddE.InstanceID + "&type=fromTodoList&__isFull__=true&isGetApprovalBtn=true";
                                // IsCheck 2 is the value written at submission, together with the
                                // workflow task ID and link; an agreed end later overwrites
                                // IsCheck with 1.
                                string sql = "update SH_MaterialApplyBuyBill set IsCheck=2,ProcInstId=@TaskID,ProcInstUrl=@url where ID=@RecordID";
                                ParameterList paralist = new ParameterList();
                                paralist.addParameter("@TaskID", SqlDbType.Int, 0, assetAddE.TaskID);
                                paralist.addParameter("@url", SqlDbType.NVarChar, 500, url);
                                paralist.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                                DataSource.Execute(sql, paralist);
                            }
                        }
                    }
                    else
                    {
                        return rdata;
                    }
                    break;
                #endregion
                //********************************2	流程结束，同意*********************************
                case 2: //2	流程结束，同意
                    // All statements for the agreed end are concatenated into sql2 and sent in one
                    // Execute at the end. Every parameter, including the per-supplier ones added
                    // inside the loop, must therefore be in paralist2 before that call.
                    string url2 = v10Url + "/api/oauth/oauth/menuproxyHotent?reurl=" + v10Url + "/front/matter/approvalForm?taskId=" + assetAddE.TaskCode + "&instId=" + assetAddE.InstanceID + "&type=fromTodoList&__isFull__=true&isGetApprovalBtn=true";
                    ParameterList paralist2 = new ParameterList();

                    string sql2 = "";
                    // Approves the bill: IsCheck takes @Status, and both checker and approver take
                    // @UserID. Both are bound to 1 below rather than to the UserID argument. The
                    // link fields are rewritten with this task's values.
                    sql2 += " update SH_MaterialApplyBuyBill set IsCheck=@Status,CheckDate=getdate(),CheckerID=@UserID,ApproveDate=getdate(),ApproveResult= 1,ApproverID=@UserID,ProcInstId=@TaskID,ProcInstUrl=@url where ID=@RecordID;";
                    // This price update is placed ahead of the purchase-bill inserts in the batch,
                    // so the detail insert copies the checked price; a null CheckPrice becomes 0.
                    if (new COSystemLib.Ado.SystemParamValue().getParamValue("3050201515", "1") == "1")
                    {
                        //PriceProof
                        sql2 += " update SH_MaterialApplyBuyBillDetail set Price=IsNull(CheckPrice,0) where MaterialApplyBuyBillID=@RecordID;";
                    }
                    // When this parameter is "1", one purchase bill is generated per supplier on
                    // the approved request; otherwise only the status and price updates run.
                    if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "109") == "1")//发起采购不为0值
                    {
                        //生成【发起采购】单，按供应商进行分组，每个供应商生成一张单。采购的数据自动化来自【物料申购单】中通过审批的明细数据
                        sql2 += " declare @MaterialBuyBillID int ";

                        //物料申购单
                        DataTable dt1 = new DataTable();
                        string sql_ = "select * from SH_MaterialApplyBuyBill where ID=@RecordID";
                        ParameterList plist_ = new ParameterList();
                        plist_.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                        DataSource.Query(sql_, plist_, dt1);
                        //物料申购单明细
                        DataTable dt2 = new DataTable();
                        // Totals per supplier. For example, lines (A, 100, 2), (A, 50, 3) and (B,
                        // 20, 1), given as supplier, TotalPrice and Mount, give two rows: A with
                        // BuyPrice 150 and BuyCount 5, and B with 20 and 1.
                        string sqlDetail = "select sum(TotalPrice) BuyPrice,sum(Mount) BuyCount,PurveyID,max(Purvey) Purvey from SH_MaterialApplyBuyBillDetail where MaterialApplyBuyBillID=@RecordID  group by PurveyID ";
                        ParameterList plistDetail = new ParameterList();
                        plistDetail.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                        DataSource.Query(sqlDetail, plistDetail, dt2);
                        // With no detail rows no purchase bill is created, and the batch holds
                        // only the updates.
                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            int purveyIndex = 0;
                            foreach (DataRow dr2 in dt2.Rows)
                            {
                                string billNo_ = "";
                                // A bill number is generated only when bill numbers are not
                                // editable, with any '&' removed; otherwise BillNo is stored as an
                                // empty string.
                                if (!WyglClass.StoreHouse.StoreHouseBill.IsStoreHouseBillNoEditable())
                                {
                                    billNo_ = PublicFuction.GetRoleCode(null, "30502050").Replace("&", "");
                                }
                                // Index-suffixed names, e.g. @PurveyID0 then @PurveyID1, keep each
                                // supplier's parameters distinct within the single batch.
                                string purveyIDParam = "@PurveyID" + purveyIndex;
                                string purveyParam = "@Purvey" + purveyIndex;
                                paralist2.addParameter(purveyIDParam, SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(dr2["PurveyID"].ToString()));
                                paralist2.addParameter(purveyParam, SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(dr2["Purvey"].ToString()));
                                // The header copies department and storehouse from the request,
                                // and consignee fields from the joined storehouse. BuyPrice and
                                // BuyCount are written as literals from the grouped row. The
                                // operator comes from SystemUsers.UserID and the creator from the
                                // request's CreaterID.
                                sql2 += "insert into SH_MaterialBuyBill(BillNo,DepartmentID,BuyDate,OperatorID,ContractNumber,ContractFileID,BuyPrice,BuyCount,PurveyID,PurveyName,PurveyUserName,\tPurveyPhone,PurveyAddress,PurveyFax,BillState,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,PurveyTerm  ,StoreHouseID,StoreHouseName,InvoiceName,InvoiceType,MaterialReceiveUserName,MaterialReceiveUserID,MaterialReceiveUserPhone,MaterialReceiveAddress,PaymentWay,DeliveryDate,CompanyAddress,IdentificationNumber,OpeningBank,OpeningBankAccount,CompanyLinkPhone,HaveFollowUp,IsOverProof,OperatorPhone)"+//物料发起采购
                                "select '" + billNo_ + "',sm.DepartmentID,getdate(),'" + SystemUsers.UserID.ToString() + "',null,null,'" + PublicFuction.CNullToDec(dr2["BuyPrice"]) + "','" + PublicFuction.CNullToDec(dr2["BuyCount"]) + "'," + purveyIDParam + "," + purveyParam + ",null,null,null,null,'0',null,getdate(),CreaterID,getdate(),CreaterID,0,sm.StoreHouseID,sm.StoreHouseName,null,null,ss.ConsigneeName,ss.ConsigneeID,ss.LinkPhone,ss.StoreHouseAddress,null,null,null,null,null,null,null,'0',null,null from SH_MaterialApplyBuyBill sm left join SH_StoreHouse ss on sm.StoreHouseID=ss.ID where sm.ID=@RecordID " +
                                "set @MaterialBuyBillID=@@IDENTITY";

                                // Copies this supplier's request lines under the new header: Price
                                // fills BuyPrice and NoTaxPrice, TotalPrice fills BuyTotalMoney
                                // and NoTaxAmount, and the request line ID is kept as
                                // MaterialApplyBuyBillDetailID.
                                sql2 += "  insert into SH_MaterialBuyBillDetail(MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,BuyPrice,BuyMount,BuyTotalMoney,MaterialDeliveryDate,CreateUserID,UpdateUserID,Remark,TaxRate,NoTaxPrice,NoTaxAmount,PurveyID,PurveyChangeExplain,PriceChangeExplain,Usage,MaterialCategory,BigUnit,UnitExchangeRatio,StockAmount) select @MaterialBuyBillID,MaterialApplyBuyBillID,ID,MaterialID,Price,Mount,TotalPrice,null,1,1,null,null,Price,TotalPrice,PurveyID,null,null,Usage,MaterialCategory,BigUnit,UnitExchangeRatio,StockAmount from SH_MaterialApplyBuyBillDetail where MaterialApplyBuyBillID=@RecordID and PurveyID=" + purveyIDParam;
                                // Ends this supplier's statements, so the next header insert
                                // starts a new statement.
                                sql2 += "; ";
                                purveyIndex++;
                            }
                        }

                    }
                    // The shared parameters are added after the loop; @Status and @UserID are both
                    // 1.
                    paralist2.addParameter("@Status", SqlDbType.Int, 0, 1);
                    paralist2.addParameter("@UserID", SqlDbType.Int, 0, 1);
                    paralist2.addParameter("@TaskID", SqlDbType.Int, 0, assetAddE.TaskID);
                    paralist2.addParameter("@url", SqlDbType.NVarChar, 500, url2);
                    paralist2.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                    DataSource.Execute(sql2, paralist2);
                    break;
                //********************************3 1	流程主动终止********************************
                case 3: //1	流程主动终止
                    // An opposed or rejected end marks the bill checked with ApproveResult 2, with
                    // checker and approver both bound to 1; @Status is bound but not used by this
                    // statement.
                    string sql3 = "";
                    sql3 = " update SH_MaterialApplyBuyBill set IsCheck='1',CheckDate=getdate(),ApproveResult='2',ApproveDate=getdate(),ApproverID=@UserID,CheckerID=@UserID where ID=@RecordID ";
                    ParameterList paralist3 = new ParameterList();
                    paralist3.addParameter("@Status", SqlDbType.Int, 0, 1);
                    paralist3.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                    paralist3.addParameter("@UserID", SqlDbType.Int, 0, 1);
                    DataSource.Execute(sql3, paralist3);

                    break;
                //********************************4 2	非正常终止********************************
                case 4: //2	非正常终止
                    // Same update as code 3; RequestDataAction never produces 4, so this runs only
                    // for callers that set it directly.
                    string sql4 = "";
                    sql4 = " update SH_MaterialApplyBuyBill set IsCheck='1',CheckDate=getdate(),ApproveResult='2',ApproveDate=getdate(),ApproverID=@UserID,CheckerID=@UserID where ID=@RecordID ";
                    ParameterList paralist4 = new ParameterList();
                    paralist4.addParameter("@Status", SqlDbType.Int, 0, 1);
                    paralist4.addParameter("@RecordID", SqlDbType.BigInt, 0, assetAddE.billId);
                    paralist4.addParameter("@UserID", SqlDbType.Int, 0, 1);
                    DataSource.Execute(sql4, paralist4);

                    break;
                // An ended process leaves the bill unchanged.
                case 5: //3	未通过
                    break;
                default:
                    break;
            }
            return rdata;
        }

        /// <summary>
        /// 控制数据插入新增资产和资产入库的中间表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="JoinE"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        private bool DZYHControlJoinData(long UserID, WyglClass.StoreHouse.Model.BPMDZYHAssetAddEntity JoinE, ref ResponseData rdata)
        {
            WyglClass.StoreHouse.BPMStoreHouseInfo bpmassetinfo = new WyglClass.StoreHouse.BPMStoreHouseInfo();
            // Success and failure alike are logged with the entity serialised to JSON, so each
            // attempt leaves an operation-log row.
            ReturnCode rtcode2 = bpmassetinfo.AddBPMDZYHAssetInfo(UserID, JoinE);
            if (rtcode2.Code > 0)
            {
                string msg = "低值易耗新增信息插入中间表成功！" + COSystemLib.Base.PublicFunction.Entity2Json(JoinE);
                AddLog(msg, UserID);
                return true;
            }
            else
            {
                string msg = "值易耗新增信息插入中间表失败！" + COSystemLib.Base.PublicFunction.Entity2Json(JoinE);
                AddLog(msg, UserID);
                return false;
            }
        }

        /// <summary>
        /// 标准资产入库申请
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        private DataTable getProcessData2(string TaskID)
        {
            COSystemLib.Ado.SystemParamValue SystemParamValue = new COSystemLib.Ado.SystemParamValue();
            // Reads budget totals for a workflow task from the approval and task tables in the
            // database named by BPMDBSetting.DBName, joined to the request and its lines. Rows
            // lacking a budget code or plan are excluded. Line TotalPrice, with null taken as 0,
            // is summed per budget code and plan.
            string sql = @"SELECT Number,b.ApplyBuyDate,RTRIM(LTRIM(c.State)) as State,b.BudgetPlanID,b.BudgetPlanName,d.BudgetCode,d.BudgetName,SUM(ISNULL(d.TotalPrice,0)) BudgetPrice  FROM
                         " + BPMDBSetting.DBName + @"..BPM_标准_物料申购审核 a 
                         LEFT JOIN SH_MaterialApplyBuyBill b ON a.RecordID = b.ID
                         LEFT JOIN " + BPMDBSetting.DBName + @"..BPMInstTasks c ON a.TaskID=c.TaskID
                         LEFT JOIN SH_MaterialApplyBuyBillDetail d ON a.RecordID = d.MaterialApplyBuyBillID
                         WHERE   a.TaskID=@TaskID AND d.BudgetCode IS NOT NULL AND b.BudgetPlanID IS NOT NULL AND d.BudgetCode !='' AND b.BudgetPlanID !=''
                         GROUP BY Number,c.State,b.BudgetPlanID,b.BudgetPlanName,d.BudgetCode,d.BudgetName,b.ApplyBuyDate";
            ParameterList plist = new ParameterList();
            plist.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            DataTable table = new DataTable();
            DataSource.Query(sql, plist, table);
            return table;
        }
        #endregion

        #region 表单 资产报废申请

        /// <summary>
        /// 表单同步
        /// </summary>
        /// <param name="assetBFE"></param>
        /// <returns></returns>
        public ResponseData SyncAssetBF(WyglClass.StoreHouse.Model.BPMAssetBFEntity assetBFE, long UserID)
        {
            // Scrap has no intermediate table: codes 0 and 1 only register the link, and code 2
            // writes the change record and sets the asset status.
            ResponseData rdata = new ResponseData();
            DataTable dtable = new DataTable();
            DataTable AssetCheckD = new DataTable();
            //********************************0	流程流转*********************************
            #region 流转控制

            switch (assetBFE.ActionCode)
            {
                case 0: //0	流程流转
                case 1:
                    // If a link row already exists for the task code, the method returns at once,
                    // which ends the same way as the break.
                    DataTable dt_工作流用户关联业务 = new HumanResourceLib.HumanInfo.WFBusinessUserBPM().GetInfoByThirdTaskCode(assetBFE.TaskCode);
                    if (dt_工作流用户关联业务.Rows.Count == 0)
                    {
                        if (assetBFE.ActionCode == 1)//1---已提交  0---暂存 提交时才需要往【工作流用户关联业务表】中增加数据
                        {
                            // The title is the asset name followed by the scrap suffix; the
                            // handler ID is passed as both user arguments.
                            string title = assetBFE.zcmc + "报废";
                            new HumanResourceLib.HumanInfo.WFBusinessUserBPM().Add("10101103", title, 0L, 0L, 0, assetBFE.jsrid, assetBFE.jsrid, 0, assetBFE.InstanceID, null, assetBFE.InstanceID);
                        }
                    }
                    else
                    {
                        return rdata;
                    }
                    break;
                #endregion
                //********************************2	流程结束，同意*********************************
                case 2: //2	流程结束，同意
                    // The asset's department and manager are read first, so the change record
                    // keeps the original holder.
                    string sql1 = " select DepartmentID,ManagerUserID from Assets_AssetsInfo where ID=@AssetsID";
                    ParameterList plist1 = new ParameterList();
                    plist1.addParameter("@AssetsID", SqlDbType.VarChar, 200, assetBFE.zcid);
                    DataTable zcorgUsetInfo = new DataTable();
                    DataSource.Query(sql1, plist1, zcorgUsetInfo);

                    // When no asset matches zcid nothing is inserted or updated, but the link row
                    // for the task code is still marked 1 afterwards.
                    if (zcorgUsetInfo != null && zcorgUsetInfo.Rows.Count > 0)
                    {
                        string url = v10Url + "/api/oauth/oauth/menuproxyHotent?reurl=" + v10Url + "/front/matter/approvalForm?taskId=" + assetBFE.TaskCode + "&instId=" + assetBFE.InstanceID + "&type=fromTodoList&__isFull__=true&isGetApprovalBtn=true";
                        // One batch inserts a change record with subject code '6009', amount 1 and
                        // no new holder, then sets the asset's Status to '2'.
                        string sql = " Insert into Assets_AssetsChange(AssetsID,SubjectCode,OrgDepartmentID,OrgUserID,NowDepartmentID,NowUserID,Amount,OpDate,DealUserID,ActionDate,ActionUserID,Remark,TaskID,HotentUrl)values(@AssetsID, '6009', @OrgDepartmentID, @OrgUserID,null, null, 1, @OpDate, @DealUserID,GetDate(), @UserID, @Remark, @TaskID,@HotentUrl ); Update Assets_AssetsInfo Set Status='2' Where ID =@AssetsID";
                        ParameterList plist = new ParameterList();
                        plist.addParameter("@AssetsID", SqlDbType.VarChar, 200, assetBFE.zcid);
                        // A null or empty department or manager is stored as "0".
                        plist.addParameter("@OrgDepartmentID", SqlDbType.VarChar, 200, !string.IsNullOrEmpty(PublicFuction.CNullToStr(zcorgUsetInfo.Rows[0]["DepartmentID"])) ? PublicFuction.CNullToStr(zcorgUsetInfo.Rows[0]["DepartmentID"]) : "0");
                        plist.addParameter("@OrgUserID", SqlDbType.VarChar, 200, !string.IsNullOrEmpty(PublicFuction.CNullToStr(zcorgUsetInfo.Rows[0]["ManagerUserID"])) ? PublicFuction.CNullToStr(zcorgUsetInfo.Rows[0]["ManagerUserID"]) : "0");
                        plist.addParameter("@OpDate", SqlDbType.VarChar, 200, assetBFE.sqrq);
                        plist.addParameter("@Remark", SqlDbType.VarChar, 200, assetBFE.sqyy);
                        plist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                        // The TaskID column receives the instance ID, not the task code; the task
                        // code appears only in the link.
                        plist.addParameter("@TaskID", SqlDbType.VarChar, 200, assetBFE.InstanceID);
                        plist.addParameter("@DealUserID", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(assetBFE.jsrid));
                        plist.addParameter("@HotentUrl", SqlDbType.VarChar, 500, url);
                        DataSource.Execute(sql, plist);
                    }
                    //工作流用户关联业务  2015-10-30
                    new HumanResourceLib.HumanInfo.WFBusinessUserBPM().Update(1, assetBFE.TaskCode);
                    break;
                //********************************3 1	流程主动终止********************************
                case 3: //1	流程主动终止

                    // An opposed or rejected end changes neither the asset nor the link.
                    break;

                //********************************4 2	非正常终止********************************
                case 4: //2	非正常终止

                    break;

                default:
                    break;
            }
            return rdata;
        }

        #endregion

    }
}
