/*
 * Business methods for fixed assets: they look up asset details and lists, list use and return
 * applications and inventory plans, and save, approve, delete and finish those applications. Most
 * queries build a SQL condition fragment whose clauses each start with "And", quote text values
 * through SqlEscape, and pass it as @Condition to a stored procedure via DataSource.RunProc. The
 * first result table is then mapped to entity lists with ConvertHelper.FillModel. Write operations
 * return a ResponseData that starts as success "0000" and switches to an error code and message
 * when the procedure or the AssetsApply / AssetsReturn helpers report failure. Nothing is shared
 * between calls; a few methods run inline SQL through DataSource.Query instead.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.DevOrganization;
using SydeBex.Entity.StorageEntity;
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// Holds no fields, so each method depends only on its arguments and the database, and one
    /// instance can serve any number of calls.
    /// </summary>
    public class AssetsDetailsBll
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubling each single quote keeps the value inside a T-SQL string literal, e.g. it's
            // becomes it''s. A null input stays null, and C# string concatenation then adds
            // nothing, so the literal ends up empty.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 查询资产详情
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ID"></param>
        /// <param name="assetsCode"></param>
        /// <param name="assetsStatus"></param>
        /// <returns></returns>
        public List<AssetsDetails> GetAssetsDetails(long userID, long ID,string assetsCode,string assetsStatus)
        {
            List<AssetsDetails> assetsList = new List<AssetsDetails>();
            // The status filter takes a comma-separated list such as "1,2", split by
            // dbo.f_splitstr with ',' as the delimiter and matched against its F1 column. Clauses
            // are joined with no leading space; the closing parenthesis still separates the next
            // "And" from this clause.
            string condition = string.IsNullOrEmpty(assetsStatus)?"": "And a.AssetsStatus in (SELECT F1 FROM dbo.f_splitstr ('" + SqlEscape(assetsStatus) + "',','))";
            // ID takes precedence: assetsCode is used only when ID is zero or negative.
            if (ID> 0)
            {
                condition += "And a.ID=" + ID;
            }
            else if (!string.IsNullOrEmpty(assetsCode))
            {
                // A leading "2|" is stripped before matching, so "2|A001" and "A001" find the same
                // asset.
                condition += "And a.AssetsCode='" + SqlEscape(assetsCode.StartsWith("2|") ?assetsCode.Substring(2) : assetsCode) + "'";
                }
            else
            {
                // With neither an ID nor a code, the method returns an empty list without
                // querying, so a status filter alone never lists assets here.
                return assetsList;
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            // The result relies on the procedure returning at least one table, since Tables[0] is
            // read directly.
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                //绑定基本信息
                assetsList = ConvertHelper<AssetsDetails>.FillModel(dataSet.Tables[0]);
                // Images are attached only when exactly one asset matched; with several matches
                // the list is returned without images.
                if (assetsList.Count == 1)
                {
                    // FileIDs is treated as a comma-separated id list; files with a null or empty
                    // URL are skipped and the rest come newest first by [DateTime].
                    string sql = @"select URL as AssetsImageUrl,ID  as AssetsImageID from System_File where isnull(URL,'')!='' and  fileID in (SELECT * FROM dbo.f_splitstr('" + SqlEscape(assetsList[0].FileIDs) + "',',')) order by [DateTime] desc";
                DataTable dataTable = new DataTable();
                returnCode = DataSource.Query(sql, null, dataTable);
                //绑定图片
                List<AssetsImage> assetsImage = new List<AssetsImage>();
                assetsImage = ConvertHelper<AssetsImage>.FillModel(dataTable);
                // Both path parts come from system parameters read on each call, and CNullToStr
                // turns a missing value into a string before concatenation.
                string baseUrl = PublicFuction.CNullToStr((object)new SystemParamValue().getParamValue("10000000", "1000"));
                string paramValue = PublicFuction.CNullToStr((object)new SystemParamValue().getParamValue("30502020", "42"));
                    foreach (var item in assetsImage)
                    {
                        // Each stored relative URL becomes base + "/" + folder + "/" + URL, e.g.
                        // base B, folder P and "x.jpg" give "B/P/x.jpg".
                        item.AssetsImageUrl = baseUrl + "/" + paramValue + "/" + item.AssetsImageUrl;
                    }
                    assetsList[0].AssetsImage = assetsImage;
                }
               
            }
            return assetsList;
        }
        /// <summary>
        /// 资产领用申请列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsUseApply> GetAssetsUseApplyList(long userID, AssetsUseApplyParameter model)
        {
            // Every filter is optional; with none set, the condition stays empty and only @UserID
            // and @KeyWord reach the procedure.
            List<AssetsUseApply> assetsList = new List<AssetsUseApply>();
            string condition = "";
            if (!string.IsNullOrEmpty(model.ApplyDateStart))
            {
                // Both date bounds are inclusive and are compared against StartDate as quoted
                // literals, so the caller's text must be a date the server can read.
                condition += " And a.StartDate>='" + SqlEscape(model.ApplyDateStart) + "'";
            }
            if (!string.IsNullOrEmpty(model.ApplyDateEnd))
            {
                condition += " And a.StartDate<='" + SqlEscape(model.ApplyDateEnd) + "'";
            }
            // Only the exact string "2,5,6,7,8" is widened to also include 3; another order or
            // extra spaces leave the list unchanged. The caller's model is modified in place.
            if( model.CheckStatus=="2,5,6,7,8")
            {
                model.CheckStatus = "2,3,5,6,7,8";
            }
            if (!string.IsNullOrEmpty(model.CheckStatus))
            {
                condition += " And a.CheckStatus in (SELECT F1 FROM dbo.f_splitstr ('" + SqlEscape(model.CheckStatus) + "',','))";
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@KeyWord", SqlDbType.NVarChar, 100, model.KeyWord);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsApplyInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                //绑定基本信息
                assetsList = ConvertHelper<AssetsUseApply>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 资产归还申请列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsReturnList> GetAssetsReturnList(long userID, AssetsUseApplyParameter model)
        {
            // Builds the same date and status filters as the use-application list, but without the
            // status widening, and queries the return procedure.
            List<AssetsReturnList> assetsList = new List<AssetsReturnList>();
            string condition = "";
            if (!string.IsNullOrEmpty(model.ApplyDateStart))
            {
                condition += " And a.StartDate>='" + SqlEscape(model.ApplyDateStart) + "'";
            }
            if (!string.IsNullOrEmpty(model.ApplyDateEnd))
            {
                condition += " And a.StartDate<='" + SqlEscape(model.ApplyDateEnd) + "'";
            }
            if (!string.IsNullOrEmpty(model.CheckStatus))
            {
                condition += " And a.CheckStatus in (SELECT F1 FROM dbo.f_splitstr ('" + SqlEscape(model.CheckStatus) + "',','))";
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@KeyWord", SqlDbType.NVarChar, 100, model.KeyWord);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsReturnInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                //绑定基本信息
                assetsList = ConvertHelper<AssetsReturnList>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 新增或修改资产领用申请
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData AddEditAssetsUseApply(long userID, AssetsApplyUse_Save model)
        {
            // The response starts as success, and Record is an empty list that no step here fills.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            // The same procedure both adds and edits, keyed by the application ID from the model.
            parameterList.addParameter("@ApplyID", SqlDbType.BigInt, 8, model.ID);
            parameterList.addParameter("@AdminID", SqlDbType.BigInt, 8, 0);
            parameterList.addParameter("@ApplyDescription", SqlDbType.NVarChar, 0, model.ApplyDescription);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 8, "");
            // When the model gives no positive StartUserID, the calling user is recorded as the
            // applicant.
            parameterList.addParameter("@StartUserID", SqlDbType.BigInt, 0, model.StartUserID>0? model.StartUserID : userID);
            // The department is always sent as 0 and the admin as 0, whatever the model holds.
            parameterList.addParameter("@StartDepartmentID", SqlDbType.VarChar, 50, 0);
            parameterList.addParameter("@CheckStatus", SqlDbType.VarChar, 50, model.CheckStatus);
            parameterList.addParameter("@StartDate", SqlDbType.DateTime, 20, Convert.ToDateTime(model.StartDate));
            parameterList.addParameter("@ReturnDate", SqlDbType.DateTime, 20, Convert.ToDateTime(model.ReturnDate));
            parameterList.addParameter("@FileID", SqlDbType.BigInt, 8,null);
            // The asset id list from the model is passed unchanged as @SaveStr for the procedure
            // to parse.
            parameterList.addParameter("@SaveStr", SqlDbType.NVarChar, 0, model.AssetsIDs);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 500, userID);
            ReturnCode code = DataSource.RunProc("SH_AssetsApplyInterface_Save", parameterList);
            // Only a negative code counts as failure; it maps to "-1000" with the procedure's
            // message, and success sets RecordCount to 1.
            if (code.Code < 0)
            {
                responseData.NWRespCode = "-1000";
                responseData.NWErrMsg = code.Message;
                return responseData;
            }
            responseData.RecordCount = 1;
            return responseData;
        }
        /// <summary>
        /// 查询资产列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsDetailsSimple> GetAssetsList(long userID, AssetsListParameter model)
        {
            // Uses the same procedure as GetAssetsDetails but maps rows to the lighter
            // AssetsDetailsSimple model and adds no images.
            List<AssetsDetailsSimple> assetsList = new List<AssetsDetailsSimple>();
            // Unlike GetAssetsDetails, no ID or code is required; with every filter empty the
            // condition is empty and the procedure gets no extra restriction.
            string condition = string.IsNullOrEmpty(model.AssetsStatus) ? "" : "And a.AssetsStatus in (SELECT F1 FROM dbo.f_splitstr ('" + SqlEscape(model.AssetsStatus) + "',','))";
            if (!string.IsNullOrEmpty(model.AssetsClass))
            {
                condition +="And a.AssetsClass= '" + SqlEscape(model.AssetsClass) + "'";
                }
            if (!string.IsNullOrEmpty(model.KeyWord))
            {
                string keyWord = SqlEscape(model.KeyWord);
                // The keyword matches code, name or the status name j.ParamValueName as a
                // substring. SqlEscape only doubles quotes, so % and _ typed by the user still act
                // as LIKE wildcards.
                condition += "And (a.AssetsCode like '%" + keyWord + "%' or a.AssetsName like '%" + keyWord + "%'  or j.ParamValueName like '%" + keyWord + "%')";
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                assetsList = ConvertHelper<AssetsDetailsSimple>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 获取领取资产申请详情
        /// </summary>
        /// <param name="id"></param>
        public List<AssetsUseApplyDetails> GetAssetsUseApplyDetails(long id)
        {
            List<AssetsUseApplyDetails> assetsList = new List<AssetsUseApplyDetails>();
            // id is a long, so concatenating it always yields a plain numeric literal.
            string sqlInfo = @"
                        SELECT a.ID,a.ApplyUseNo,a.StartDate,a.ReturnDate,a.ApplyDescription,f.ParamValueName CheckStatusName
                        FROM dbo.SH_AssetsApplyUse a WITH(NOLOCK)
                        left join System_ParamValue f with(nolock) on f.ParamTypeID='3050521001' and f.ParamValue=a.CheckStatus 
                        WHERE a.ID=" + id;

            // Assets are reached through the application's detail rows. Filtering on d.ApplyUseID
            // drops assets with no detail row, so the first left join acts as an inner join.
            // AssetsImageUrl is selected as null so the mapped model has that column.
            string sqlAssets = @"
                        SELECT  a.ID,a.AssetsCode, a.AssetsName,h.ParamValueName AssetsType,g.ParamValueName  AssetsClass, a.Brand, a.SpeType,a.BuyDate,a.BuyPrice,null as AssetsImageUrl,
                        u.UserName StorageUser,sd.DepartmentName StorageDepartment,uu.UserName UseUser,ud.DepartmentName UseDepartment,a.StorageLocation,j.ParamValueName AssetsStatus
                        FROM dbo.SH_Assets a WITH(NOLOCK)
                        left join SH_AssetsApplyUseDetail d with(nolock) on d.AssetsID=a.ID
                        left join System_Users u with(nolock) on u.UserID=a.StorageUserID
                        left join System_Department sd with(nolock) on sd.DepartmentID=a.StorageDepartmentID
                        left join System_Users uu with(nolock) on uu.UserID=a.UseUserID
                        left join System_Department ud with(nolock) on ud.DepartmentID=a.UseDepartmentID
                        left join System_ParamValue g with(nolock) on g.ParamTypeID='3050520501' and g.ParamValue=a.AssetsClass 
                        left join System_ParamValue h with(nolock) on h.ParamTypeID='3050200525' and h.ParamValue=a.AssetsType 
                        left join System_ParamValue j WITH(NOLOCK) ON j.ParamTypeID='3050520503' AND j.ParamValue=A.AssetsStatus
                         where d.ApplyUseID=" + id;
            DataTable dataTable = new DataTable();
            // Both queries run before either result is checked, and their return codes are not
            // inspected; an empty table simply means no data.
            ReturnCode returnCode = DataSource.Query(sqlInfo, null, dataTable);

            DataTable dataTableAssets = new DataTable();
            ReturnCode returnCode2 = DataSource.Query(sqlAssets, null, dataTableAssets);
            if (dataTable.Rows.Count > 0)
            {
                // Assets are attached only to the first header row. If the application header is
                // missing, any asset rows are discarded and an empty list is returned.
                assetsList = ConvertHelper<AssetsUseApplyDetails>.FillModel(dataTable);
                if (dataTableAssets.Rows.Count > 0)
                {
                    List<AssetsDetailsSimple> assets = new List<AssetsDetailsSimple>();
                    assets = ConvertHelper<AssetsDetailsSimple>.FillModel(dataTableAssets);
                    assetsList[0].AssetsDetails = assets;
                }

            }
            return assetsList;
        }
        /// <summary>
        /// 修改资产信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsDetails> EditAssetsInfor(long userID, AssetsParameter model)
        {
            // Saves the editable fields through a procedure and returns whatever rows it selects,
            // mapped as AssetsDetails; the list is empty when it selects none.
            List<AssetsDetails> assetsList = new List<AssetsDetails>();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@AssetsID", SqlDbType.BigInt, 8, model.Id);
            // @ErrMsg is added without a value, for the procedure to report a message.
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            parameterList.addParameter("@UseUserID", SqlDbType.BigInt, 8, model.UseUserID);
            parameterList.addParameter("@UseDepartmentID", SqlDbType.NVarChar, 500, model.UseDepartmentID);
            parameterList.addParameter("@StorageLocation", SqlDbType.NVarChar, 500, model.StorageLocation);
            parameterList.addParameter("@FileIDs", SqlDbType.NVarChar, 100, model.FileIDs);
            parameterList.addParameter("@AssetsImageID", SqlDbType.NVarChar, 100, model.AssetsImageID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 500, userID);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsInforInterface_Save", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                //绑定基本信息
                assetsList = ConvertHelper<AssetsDetails>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 资产盘点
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData AssetsInventory(long userID, AssetsParameter model)
        {
            // Records the inventory result for one asset within a plan and plan detail, with the
            // entering user taken from userID.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            parameterList.addParameter("@EnterUserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@InventoryResult", SqlDbType.BigInt, 8, model.InventoryResult);
            // The model's InventoryDiffentRemark is sent as the difference reason.
            parameterList.addParameter("@DifferenceReason", SqlDbType.NVarChar, 500, model.InventoryDiffentRemark);
            parameterList.addParameter("@InventoryPlanDetailID", SqlDbType.BigInt, 8, model.InventoryPlanDetailID);
            parameterList.addParameter("@InventoryPlanID", SqlDbType.BigInt, 8, model.InventoryPlanID);
            parameterList.addParameter("@AssetsID", SqlDbType.BigInt, 8, model.Id);
            ReturnCode code = DataSource.RunProc("SH_AssetsInventoryInterface_Inventory", parameterList);
            // As in the other save methods, only a negative code is an error ("-1000" plus
            // message); otherwise RecordCount is 1.
            if (code.Code < 0)
            {
                responseData.NWRespCode = "-1000";
                responseData.NWErrMsg = code.Message;
                return responseData;
            }
            responseData.RecordCount = 1;
            return responseData;
        }
        /// <summary>
        /// 领用申请审核
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData ApprovalAssetsApply(long userID, ApplyApprovalParameter model)
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            // Approval (status 3) first requires at least one detail row with a positive AssetsID,
            // so an application with no assets assigned cannot pass.
            if(model.CheckStatus==3)
            {
                string sqlstr = @"select COUNT(1)  from Sh_AssetsApplyUseDetail where ApplyUseID="+ model.ID+"  and AssetsID>0";
                DataTable dataTable = new DataTable();
                ReturnCode returnCode = DataSource.Query(sqlstr, null, dataTable);
                if (returnCode.Code < 0)
                {
                    responseData.NWRespCode = "-1000";
                    responseData.NWErrMsg = returnCode.Message;
                    return responseData;
                }
                // COUNT(1) always returns exactly one row, so Rows[0][0] is present whenever the
                // query succeeds.
                if(Convert.ToInt32(dataTable.Rows[0][0])<=0)
                {
                    responseData.NWRespCode = "-1000";
                    responseData.NWErrMsg = "未分配资产，无法进行审核！";
                    return responseData;
                }
            }
            AssetsApply assetsCheck = new AssetsApply();
            ReturnCode _rtn = new ReturnCode();
            // Status 3 passes, 4 sends the application back and 5 terminates it. Any other value
            // is rejected before any helper is called, and the message includes that value.
            if (model.CheckStatus == 3)
            {
                _rtn = assetsCheck.CheckPass(model.ID);
            }
            else if (model.CheckStatus == 4)
            {
                _rtn = assetsCheck.CheckReturn(model.ID);//退回  
            }
            else if (model.CheckStatus == 5)
            {
                _rtn = assetsCheck.CheckRefuse(model.ID); //终止
            }
            else
            {
                responseData.NWRespCode = "-1000";
                responseData.NWErrMsg = "未找到相应的审核代码："+model.CheckStatus;
                return responseData;
            }
            if (_rtn.Code < 0)
            {
                responseData.NWRespCode = "-1000";
                // Helper failures report _rtn.Summary, while query failures above report Message.
                responseData.NWErrMsg = _rtn.Summary;
                return responseData;
            }
            responseData.RecordCount = 1;
            return responseData;
        }
        /// <summary>
        /// 检验资产是否处于闲置
        /// </summary>
        /// <param name="AssetsCode"></param>
        /// <returns></returns>
        public ResponseData IsOnUse(string AssetsCode)
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            // A code containing "|" is accepted only with the "2|" prefix. For example "5|X" is
            // rejected, "2|X" is looked up as "X", and "X" is looked up as is.
            if (AssetsCode.Contains("|")&&!AssetsCode.StartsWith("2|"))
            {
                responseData.NWRespCode = "-1000";
                responseData.NWErrMsg = "非资产二维码";
                return responseData;
            }
                // top(1) takes a single row even if several assets share the code.
                string sqlstr = @"select top(1) AssetsStatus from Sh_Assets where AssetsCode='" + SqlEscape(AssetsCode.StartsWith("2|")? AssetsCode.Substring(2):AssetsCode) + "'";
            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.Query(sqlstr, null, dataTable);
            if (returnCode.Code < 0)
            {
                responseData.NWRespCode = "-1000";
                responseData.NWErrMsg = returnCode.Message;
                return responseData;
            }
            if (dataTable != null)
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Only the status text "1" counts as idle; any other value, including null,
                    // gives the non-idle error.
                    if (dataTable.Rows[0]["AssetsStatus"].ToString()!="1")
                    {
                        responseData.NWRespCode = "-1000";
                        responseData.NWErrMsg = "该资产为非闲置资产";
                        return responseData;
                    }
                }
                else
                {
                    // The message echoes the code as the caller passed it, including any "2|"
                    // prefix.
                    responseData.NWRespCode = "-1000";
                    responseData.NWErrMsg = "未找到该资产编码为"+ AssetsCode+ "的资产";
                    return responseData;
                }
                // An idle asset returns here with success but with RecordCount left at its
                // default; the lines below run only when dataTable is null.
                return responseData;
            }
            responseData.RecordCount = 1;
            return responseData;
            }
        /// <summary>
        /// 查询盘点计划列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsInventoryPlanList> GetAssetsInventoryPlanList(long userID, AssetsInventoryPlanListParameter model)
        {
            // Unlike the asset queries, filters are passed as separate procedure parameters rather
            // than as a condition string, so no escaping is applied here.
            List<AssetsInventoryPlanList> assetsList = new List<AssetsInventoryPlanList>();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@KeyWord", SqlDbType.NVarChar, 100, model.KeyWord);
            parameterList.addParameter("@SchemeStatus", SqlDbType.NVarChar, 100, model.SchemeStatus);
            parameterList.addParameter("@InventoryType", SqlDbType.NVarChar, 100, model.InventoryType);
            parameterList.addParameter("@PlanDate", SqlDbType.NVarChar, 100, model.PlanDate);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsInventoryPlanListInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                assetsList = ConvertHelper<AssetsInventoryPlanList>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 查询盘点计划详情列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<AssetsInventoryPlanDetailList> GetAssetsInventoryPlanDetailList(long userID, AssetsInventoryPlanDetailListParameter model)
        {
            List<AssetsInventoryPlanDetailList> assetsList = new List<AssetsInventoryPlanDetailList>();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@KeyWord", SqlDbType.NVarChar, 100, model.KeyWord);
            parameterList.addParameter("@SchemeStatus", SqlDbType.NVarChar, 100, model.SchemeStatus);
            // PlanID and DepartmentID are sent as NVarChar, whatever their type in the model.
            parameterList.addParameter("@PlanID", SqlDbType.NVarChar, 100, model.PlanID);
            parameterList.addParameter("@DepartmentID", SqlDbType.NVarChar, 100, model.DepartmentID);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, null);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SH_AssetsInventoryPlanDetailListInterface_GetByQuery", parameterList, dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                assetsList = ConvertHelper<AssetsInventoryPlanDetailList>.FillModel(dataSet.Tables[0]);
            }
            return assetsList;
        }
        /// <summary>
        /// 删除领用申请
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CheckStatus"></param>
        /// <returns></returns>
        public ResponseData DeleteAssetsUseApply(string ID, string CheckStatus)
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            ReturnCode success = new ReturnCode() { Code = 1 };
            string strMsg = string.Empty;
            AssetsApply assetsCheck = new AssetsApply();
            // Only status "1" or "4" may be deleted; other values get "-100" with an explanatory
            // message and nothing is deleted. These delete methods use "-100" rather than the
            // "-1000" used elsewhere.
            if (CheckStatus != "1" && CheckStatus != "4")
            {
                responseData.NWRespCode = "-100";
                responseData.NWErrMsg = "只有状态为保存未提交或者已退回的可以删除！";
            }
            else
            {
                // A failed delete is reported only when its code is negative.
                success = new AssetsApply().Delete(ID);
                if (success.Code < 0)
                {
                    responseData.NWRespCode = "-100";
                    responseData.NWErrMsg = success.Message;
                }
            }
            return responseData;
        }
        /// <summary>
        /// 已处理资产领用申请
        /// </summary>
        /// <param name="ID">申请记录ID</param>
        /// <returns></returns>
        public ResponseData AssetsApplyFinishApply(long ID)
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            ReturnCode success = new ReturnCode();
            DataTable returnDT = new DataTable();
            // If a return record already points to this use application, the method stops, so
            // finishing twice does not create duplicate returns.
            DataSource.Query("select * from SH_AssetsReturn where FromAssertsApplyUseID in (" + ID + ")", null, returnDT);
            if (returnDT != null && returnDT.Rows.Count > 0)
            {
                responseData.NWRespCode = "-100";
                responseData.NWErrMsg = "该记录已领用!";
                return responseData;
            }
            else
            {
                AssetsApply assetsApply = new AssetsApply();
                // The application header supplies the fields common to every return, such as
                // admin, remark, department, start date and file.
                DataTable dataTable = assetsApply.GetApplyByID(ID);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    int totalCount = 0;
                    AssetsReturn assetsReturn = new AssetsReturn();
                    DataTable dataTabledetail = assetsApply.GetDetailByQuery(9999, 0, " and a.ApplyUseID=" + ID, "", ref totalCount);
                    if (dataTabledetail != null && dataTabledetail.Rows.Count > 0)
                    {
                        //处理退回申请
                        foreach (DataRow drDetail in dataTabledetail.Rows)
                        {
                            string returnRec = "";
                            // One return record is saved per detail row; the header fields come
                            // from the application and the applicant from the detail row.
                            ReturnAssets assetsApplyReturn = new ReturnAssets()
                            {
                                AdminID = PublicFuction.CNullToInt(dataTable.Rows[0]["AdminID"]),
                                Remark = PublicFuction.CNullToStr(dataTable.Rows[0]["Remark"]),
                                StartUserID = PublicFuction.CNullToInt(drDetail["ApplyUserID"]),
                                DepartmentID = PublicFuction.CNullToStr(dataTable.Rows[0]["StartDepartmentID"]),
                                StartDate = Convert.ToDateTime(dataTable.Rows[0]["StartDate"].ToString()),
                                FileID = PublicFuction.CNullToInt(dataTable.Rows[0]["FileID"]),
                                FromAssertsApplyUseID = ID.ToString()
                            };
                            // The record string is
                            // "0,0,AssetsID,ApplyUserID,StorageUserID,'Dept','Location','Remark'".
                            // For example asset 12, applicant 7, storage user 3, department D1,
                            // location L and an empty remark give "0,0,12,7,3,'D1','L',''".
                            returnRec = "0,0," + PublicFuction.CNullToInt(drDetail["AssetsID"]) + "," + PublicFuction.CNullToInt(drDetail["ApplyUserID"]) + "," + PublicFuction.CNullToInt(drDetail["StorageUserID"]) + ",'" + PublicFuction.CNullToStr(dataTable.Rows[0]["StartDepartmentID"]) + "','" + PublicFuction.CNullToStr(drDetail["Location"]) + "','" + PublicFuction.CNullToStr(drDetail["Remark"]) + "'";
                            success = assetsReturn.Save(assetsApplyReturn, returnRec);
                            // Processing stops at the first failed save, and returns already saved
                            // for earlier rows are not undone here.
                            if (success.Code < 0)
                            {
                                responseData.NWRespCode = "-100";
                                responseData.NWErrMsg = success.Message;
                                return responseData;
                            }
                        }

                    }
                    else
                    {
                        // Missing details or a missing header set an error but still reach the
                        // single return at the end of the block.
                        responseData.NWRespCode = "-100";
                        responseData.NWErrMsg = "该记录下未找到资产!";
                    }
                }
                else
                {
                    responseData.NWRespCode = "-100";
                    responseData.NWErrMsg = "未找到该记录!";
                }
                return responseData;
            }
        }
        /// <summary>
        /// 当审核完成后将资产归还
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ID"></param>
        /// <param name="CheckStatus"></param>
        /// <returns></returns>
        public ResponseData AssetsReturnFinishReturn(long UserID,long ID,string CheckStatus)
        {
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            ReturnCode success = new ReturnCode() { Code = 1 };
            string strMsg = string.Empty;
            AssetsReturn assetsCheck = new AssetsReturn();
            // Status "3" passes, "4" sends back, "5" terminates, and "2" or any other value
            // submits for checking; each helper gets the user ID.
            if (CheckStatus=="3")
            {
                success = assetsCheck.CheckPass2(ID, UserID);
            } 
            else if (CheckStatus == "4")
            {
                success = assetsCheck.CheckReturn2(ID, UserID);//退回  
            }
            else if (CheckStatus == "5")
            {
                success = assetsCheck.CheckRefuse2(ID, UserID); //终止
            }
            else if (CheckStatus == "2")
            {
                success = assetsCheck.SubmitCheck2(ID, UserID);
            }
            else 
            {
                success = assetsCheck.SubmitCheck2(ID, UserID);//默认

            }
            // Success here requires a positive code, so a code of 0 also fails. Failures report a
            // fixed message rather than the helper's own.
            if (!(success.Code > 0))
            {
                responseData.NWRespCode = "-100";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
    }
}
