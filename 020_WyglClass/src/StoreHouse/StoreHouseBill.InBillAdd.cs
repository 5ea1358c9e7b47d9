/*
 * Queries material batches and builds incoming-stock bills. Three query methods read stock data
 * through DataSource: one runs inline SQL over SH_MaterialBalance, one calls a stored procedure,
 * and one computes the remaining quantity of 9023 bill lines. The add overloads parse the caller's
 * detail strings into StoreHouseBillDetailEntity objects and run a few validations that return
 * negative codes. They then hand the list to addBill and return the Code of its result. The
 * shorter add overloads only fill in default arguments and chain down to the two overloads that do
 * the parsing. BatchAddByReceive runs AddByReceive once per receive entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 按条件查询物资批次
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="Order">order by 语句</param>
        /// <returns></returns>
        public System.Data.DataTable QueryMaterialBatch(string strWhere, string Order)
        {
            //定义Sql个格式
            string strSql = @"SELECT a.*,a.Amount-a.FreezeAmount as AvailableAmount,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,
a.Balance-(  select isnull(sum(isnull(balance,0)),0) from SH_StoreHouseBillDetail X
                 left join SH_StoreHouseBill y  on x.storeHouseBillID=y.ID 
                 left join SH_Material z on x.MaterialID=z.ID
             where  y.businessFlag in(9005,9006,9007)  and y.isCheck=0
                 and x.BatchNo=a.BatchNo	   and z.MaterialCode=b.MaterialCode
         ) 
as AvailableBalance 
FROM [SH_MaterialBalance] a   with (nolock) LEFT JOIN [SH_Material] b   with (nolock) ON a.MaterialID=b.ID";

            // Each batch row gets AvailableAmount, which is Amount minus FreezeAmount.
            // AvailableBalance is the row's Balance minus the summed balance of detail lines on
            // bills that are still unchecked (isCheck=0), whose businessFlag is 9005, 9006 or
            // 9007, and whose batch number and material code match. "(1=1)" gives caller
            // conditions a WHERE clause to attach to. The filter keeps rows where FreezeAmount is
            // NULL or stock exceeds the frozen part. For NULL-frozen rows, SQL arithmetic gives
            // AvailableAmount as NULL.
            strSql += " Where (1=1) " + " AND ((a.FreezeAmount IS NULL) OR (a.Amount-a.FreezeAmount>0)) ";
            //字符串拼接格式数据
            if (strWhere != null)
            {
                // strWhere is appended exactly as given, with no separator added, so the caller
                // must supply a leading space and its own AND, for example " AND
                // b.MaterialCode='M01'". Passing null adds no extra filter.
                strSql += strWhere;
            }

            //设置排序
            strSql = strSql + " Order By A.ID " + Order;
            // Rows are always sorted by A.ID first; Order is appended straight after it. For
            // example, Order = "DESC" gives "Order By A.ID DESC", and Order = "" gives ascending
            // order.
            DataTable table = new DataTable();
            // No parameter list is passed, so every condition must already be inside strSql.
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// Convenience form that passes MaterialID "0" and StoreHouseBillID 0 to the four-argument
        /// overload.
        /// </summary>
        public System.Data.DataTable QueryMaterialBatch2(string MaterialCode, string StoreHouseID)
        {
            return QueryMaterialBatch2(MaterialCode, StoreHouseID, "0", 0);
        }

        /// <summary> 调用存储过程查询物资批次</summary>
        /// <param name="MaterialCode">材料编码</param>
        /// <param name="StoreHouseID">库房ID</param>
        /// <param name="MaterialID">材料Id</param>
        /// <param name="StoreHouseBillID">库房出入库单据Id</param>
        /// <returns></returns>
        public System.Data.DataTable QueryMaterialBatch2(string MaterialCode, string StoreHouseID, string MaterialID, long StoreHouseBillID)
        {
            // The procedure fills resultTable directly, so the columns returned are whatever
            // Wygl_SH_GetMaterialBatchs selects.
            DataTable resultTable = new DataTable();
            ParameterList Ipl = new ParameterList();
            Ipl.addParameter("@MaterialCode", SqlDbType.VarChar, 50, MaterialCode);
            // The string IDs are converted with CNullToInt64 before being bound as BigInt, so
            // callers pass text and the procedure receives numbers.
            Ipl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            Ipl.addParameter("@MaterialID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(MaterialID));
            // The bill ID goes to the procedure under the name @UpdateStoreHouseBillID. The short
            // overload sends 0 here.
            Ipl.addParameter("@UpdateStoreHouseBillID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseBillID));

            DataSource.RunProc("Wygl_SH_GetMaterialBatchs", Ipl, resultTable);

            return resultTable;
        }

        /// <summary>
        /// 领料出库，材料批次，两次出库问题
        /// </summary>
        /// <param name="MaterialCode">材料编码</param>
        /// <returns>返回查询数据</returns>
        public System.Data.DataTable QueryMaterialBatchTwiceOutStoreHouse(string MaterialCode, string StoreHouseID)
        {
            // Lists batch lines of checked bills with BusinessFlag '9023' on a non-debit subject
            // (IsDebit=0) that still have quantity left.
            DataTable resultTable = new DataTable();
            // The ot subquery groups lines on debit subjects (IsDebit=1, excluding flag 9015) by
            // the source line they point to through FromDetialID. Quantities on checked bills
            // count as Amount, and those on unchecked bills count as FreezeAmount. Remaining =
            // a.Amount − ot.Amount − ot.FreezeAmount. For example, 10 received, 3 on checked bills
            // and 2 on unchecked bills leaves 5, and AvailableBalance is 5 × Price. Lines with no
            // remaining quantity are filtered out. YAmount repeats AvailableAmount, and InAmount
            // is the original quantity.
            string strSql = @"SELECT a.BatchNo,(a.Amount-ISNULL(ot.Amount,0)-ISNULL(ot.FreezeAmount,0))*a.Price AS AvailableBalance,(a.Amount-ISNULL(ot.Amount,0)-ISNULL(ot.FreezeAmount,0)) AS AvailableAmount,
a.Price,a.ID,b.CreateDate,ISNULL(ot.FreezeAmount,0) AS FreezeAmount,(a.Amount-ISNULL(ot.Amount,0)-ISNULL(ot.FreezeAmount,0)) AS YAmount,a.Amount AS InAmount 
FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID 
LEFT JOIN Wygl_Charge_SysSubject c WITH(NOLOCK) ON b.BusinessFlag = c.SubjectCode 
LEFT JOIN SH_Material m WITH(NOLOCK) ON m.ID=a.MaterialID
LEFT JOIN 
(
	SELECT a.FromDetialID,SUM(CASE WHEN b.IsCheck=1 THEN a.Amount ELSE 0 END) AS Amount,SUM(CASE WHEN b.IsCheck=1 THEN 0 ELSE a.Amount END) AS FreezeAmount  
	FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
	LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID 
	LEFT JOIN dbo.Wygl_Charge_SysSubject c WITH(NOLOCK) ON b.BusinessFlag = c.SubjectCode 
	WHERE c.IsDebit=1 AND b.BusinessFlag <> '9015'
	GROUP BY a.FromDetialID
) ot ON ot.FromDetialID = a.ID
WHERE c.IsDebit=0 AND b.IsCheck=1 and b.BusinessFlag='9023'  
AND a.Amount-ISNULL(ot.Amount,0)-ISNULL(ot.FreezeAmount,0) > 0
AND m.MaterialCode=@MaterialCode AND b.StoreHouseID=@StoreHouseID ";
            ParameterList Ipl = new ParameterList();
            // A null material code is bound as an empty string, so the @MaterialCode parameter
            // always carries a value.
            Ipl.addParameter("@MaterialCode", SqlDbType.VarChar, 50, MaterialCode ?? "");
            // The warehouse ID string is converted with CNullToInt64 before binding as BigInt,
            // matching SH_StoreHouseBill.StoreHouseID in the WHERE clause.
            Ipl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            // Both values are bound parameters, so neither one is concatenated into the SQL text.
            DataSource.Query(strSql, Ipl, resultTable);

            return resultTable;
        }

        #region 入库新增方法(新)
        /// <summary>
        /// 入库新增方法(21111入库)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="BalanceDate">结算日期</param>
        /// <param name="InvoiceDate">发票日期</param>
        /// <param name="sBillType">单据类型</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <returns>入库新增方法</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string BalanceDate, string InvoiceDate, string sBillType, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated,
            string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, long FileID, string TableName1, string BusinessID)
        {
            // Forwards to the full overload with BillSource 0, IsProductDate "",
            // RelateDepartmentID "0", BuyBillNo "", DrawDepartmentID "" and InOutUserName "".
            return add(BillNo, IsManuCode, BuyBillID, InOutOpDate, BalanceDate, InvoiceDate, sBillType, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated,
              InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, FileID, TableName1, BusinessID, 0, "", "0", "", "", "");
        }
        /// <summary>
        /// 入库新增方法(21111入库)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="BalanceDate">结算日期</param>
        /// <param name="InvoiceDate">发票日期</param>
        /// <param name="sBillType">单据类型</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="InOutUserName">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <param name="FileID">附件Id</param>
        /// <returns>入库新增方法</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string BalanceDate, string InvoiceDate, string sBillType, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated,
            string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, long FileID, string TableName1, string BusinessID, int BillSource, string IsProductDate,string RelateDepartmentID,string BuyBillNo, string DrawDepartmentID = "", string InOutUserName = "")
        {
            // Parsed detail lines collect here. If BillDetails is null, the list stays empty, both
            // validations are skipped, and addBill still runs.
            List<StoreHouseBillDetailEntity> StoreHouseBillDetails = new List<StoreHouseBillDetailEntity>();
            if (BillDetails != null)
            {
                // index numbers the SQL parameters @MaterialCode1, @MaterialCode2 and so on, one
                // per detail line.
                int index = 0;
                string strMate = "";
                ParameterList MateParams = new ParameterList();
                foreach (string str in BillDetails)
                {
                    index++;
                    // Each detail string is a set of key⊙value pairs joined by '∴'. Each field is
                    // found by its key prefix, and element [1] after splitting on '⊙' is taken.
                    // For example, "Price⊙2.5∴Mount⊙4" gives Price "2.5" and Amount "4". First()
                    // throws InvalidOperationException if a key is missing, so every key read
                    // below must be present in each string. A key with nothing after '⊙' yields
                    // "".
                    string ApplyBuyBillDetailIDStr = str.Split('∴').Where(p => p.StartsWith("BuyBillDetailID⊙")).First().Split('⊙')[1];
                    string MaterialCodeStr = str.Split('∴').Where(p => p.StartsWith("MaterialCode⊙")).First().Split('⊙')[1];
                    // Every line's batch number is the bill number, so all lines of one bill share
                    // the same BatchNo.
                    string BatchNo = BillNo;
                    string Price = str.Split('∴').Where(p => p.StartsWith("Price⊙")).First().Split('⊙')[1];
                    // Quantity comes from the key "Mount⊙", and the line total below comes from
                    // "TotalPrice⊙".
                    string Amount = str.Split('∴').Where(p => p.StartsWith("Mount⊙")).First().Split('⊙')[1];
                    string Balance = str.Split('∴').Where(p => p.StartsWith("TotalPrice⊙")).First().Split('⊙')[1];
                    string NoTaxPrice = str.Split('∴').Where(p => p.StartsWith("NoTaxPrice⊙")).First().Split('⊙')[1];
                    string NoTaxAmount = str.Split('∴').Where(p => p.StartsWith("NoTaxAmount⊙")).First().Split('⊙')[1];
                    string TaxRate = str.Split('∴').Where(p => p.StartsWith("TaxRate⊙")).First().Split('⊙')[1];

                    string Application = str.Split('∴').Where(p => p.StartsWith("Application⊙")).First().Split('⊙')[1];
                    string Remark2 = str.Split('∴').Where(p => p.StartsWith("Remark⊙")).First().Split('⊙')[1];
                    // Purvey is read from "Brand⊙" and the line's supplier ID from
                    // "PurveyCompany⊙". These are separate from the bill-level PurveyID argument.
                    string Purvey = str.Split('∴').Where(p => p.StartsWith("Brand⊙")).First().Split('⊙')[1];
                    string PurveyID2 = str.Split('∴').Where(p => p.StartsWith("PurveyCompany⊙")).First().Split('⊙')[1];
                    string PurveyPhone = str.Split('∴').Where(p => p.StartsWith("Phone⊙")).First().Split('⊙')[1];
                    string ProductDate = str.Split('∴').Where(p => p.StartsWith("ProductDate⊙")).First().Split('⊙')[1];
                    string ValidDate = str.Split('∴').Where(p => p.StartsWith("ValidDate⊙")).First().Split('⊙')[1];

                    string ActualAmount = str.Split('∴').Where(p => p.StartsWith("ActualMount⊙")).First().Split('⊙')[1];
                    string ActualPrice = str.Split('∴').Where(p => p.StartsWith("ActualPrice⊙")).First().Split('⊙')[1];
                    string ActualNoTaxPrice = str.Split('∴').Where(p => p.StartsWith("ActualNoTaxPrice⊙")).First().Split('⊙')[1];
                    string Usage = str.Split('∴').Where(p => p.StartsWith("Usage⊙")).First().Split('⊙')[1];
                    string UseDepartment = str.Split('∴').Where(p => p.StartsWith("UseDepartment⊙")).First().Split('⊙')[1];
                    string MaterialCategory = str.Split('∴').Where(p => p.StartsWith("MaterialCategory⊙")).First().Split('⊙')[1];

                    // The last two fields go through CNullToStr, and the key lookups here still
                    // require both keys to exist.
                    string InOutUsage = PublicFuction.CNullToStr(str.Split('∴').Where(p => p.StartsWith("InOutUsage⊙")).First().Split('⊙')[1]);
                    string InOutProject = PublicFuction.CNullToStr(str.Split('∴').Where(p => p.StartsWith("InOutProject⊙")).First().Split('⊙')[1]);// 计划外材料用途/计划外材料的用于部门

                    // 添加出库单详细
                    StoreHouseBillDetailEntity StoreHouseBillDetail = new StoreHouseBillDetailEntity();

                    // Text values are converted with the PublicFuction helpers into the entity's
                    // numeric and date types.
                    StoreHouseBillDetail.ApplyBuyBillDetailID = PublicFuction.CNullToInt64(ApplyBuyBillDetailIDStr);
                    StoreHouseBillDetail.MaterialCode = MaterialCodeStr;
                    StoreHouseBillDetail.BatchNo = BatchNo;
                    StoreHouseBillDetail.Price = PublicFuction.CNullToDec(Price);
                    StoreHouseBillDetail.Amount = PublicFuction.CNullToDec(Amount);
                    StoreHouseBillDetail.Balance = PublicFuction.CNullToDec(Balance);
                    StoreHouseBillDetail.Application = Application;
                    StoreHouseBillDetail.Remark = Remark2;
                    StoreHouseBillDetail.Purvey = Purvey;
                    // The line supplier is converted with CNullToInt, so it is stored as an int
                    // rather than a long.
                    StoreHouseBillDetail.PurveyID = PublicFuction.CNullToInt(PurveyID2);
                    StoreHouseBillDetail.PurveyPhone = PurveyPhone;
                    StoreHouseBillDetail.ProductDate = PublicFuction.CNullToDate(ProductDate);
                    StoreHouseBillDetail.ValidDate = PublicFuction.CNullToDate(ValidDate);
                    StoreHouseBillDetail.NoTaxAmount = PublicFuction.CNullToDec(NoTaxAmount);
                    // TaxRate is stored as the raw text from the detail string, without
                    // conversion.
                    StoreHouseBillDetail.TaxRate = TaxRate;
                    StoreHouseBillDetail.NoTaxPrice = PublicFuction.CNullToDec(NoTaxPrice);

                    StoreHouseBillDetail.ActualAmount = PublicFuction.CNullToDec(ActualAmount);
                    StoreHouseBillDetail.ActualPrice = PublicFuction.CNullToDec(ActualPrice);
                    StoreHouseBillDetail.ActualNoTaxPrice = PublicFuction.CNullToDec(ActualNoTaxPrice);
                    StoreHouseBillDetail.Usage = Usage;
                    StoreHouseBillDetail.UseDepartment = UseDepartment;
                    StoreHouseBillDetail.MaterialCategory = PublicFuction.CNullToStr(MaterialCategory);

                    StoreHouseBillDetail.InOutUsage = InOutUsage;
                    StoreHouseBillDetail.InOutProject = InOutProject;

                    //判断不能包含重复的材料编码
                    int PurveyCount = StoreHouseBillDetails.Where(p => p.MaterialCode == StoreHouseBillDetail.MaterialCode).ToList().Count;
                    // PurveyCount counts earlier lines with this material code, and PurveyCount1
                    // counts those that also have this line's supplier. The two differ only when
                    // an earlier line has the same code with a different supplier. For example,
                    // with (M01, supplier 5) followed by (M01, supplier 7), the second line gives
                    // 1 versus 0. Repeating a code with the same supplier passes.
                    int PurveyCount1 = StoreHouseBillDetails.Where(p => p.MaterialCode == StoreHouseBillDetail.MaterialCode && p.PurveyID == StoreHouseBillDetail.PurveyID).ToList().Count;
                    if (PurveyCount != PurveyCount1)
                    {
                        // Returns -102 before addBill is reached, so nothing from this call has
                        // been passed on for saving.
                        return -102;
                    }
                    StoreHouseBillDetails.Add(StoreHouseBillDetail);

                    // strMate builds the IN list "@MaterialCode1,@MaterialCode2," with one bound
                    // parameter per line, so material codes never enter the SQL text.
                    strMate += "@MaterialCode" + index + ",";
                    MateParams.addParameter("@MaterialCode" + index, SqlDbType.VarChar, 50, MaterialCodeStr);
                }
                //过账判断资产和非资产参数设置
                if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502020", "30")) == "1")
                {
                    // The asset check runs only when system parameter 30502020/30 reads "1" and at
                    // least one detail line was parsed.
                    if (strMate.Length > 0)
                    {
                        // Removes the trailing comma from the parameter list.
                        strMate = strMate.Substring(0, strMate.Length - 1);
                        // Reads the asset category list stored in parameter 30502020/11 and splits
                        // it with f_splitstr. Each listed material is marked 1 if its
                        // MaterialCategory is in that list and 0 otherwise. DISTINCT reduces the
                        // result to at most two rows.
                        string strSql = @" DECLARE @strAssets VARCHAR(50)
                                    SELECT @strAssets = ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID = '11'
                                    SELECT DISTINCT CASE WHEN ff.AssetsCategoryID IS NULL THEN 0 ELSE 1 END AS IsAssets
                                    FROM SH_Material a WITH(NOLOCK)
                                    LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets, ',')) ff ON a.MaterialCategory = ff.AssetsCategoryID
                                    WHERE MaterialCode  IN(" + strMate + ")";
                        DataTable table = new DataTable();
                        DataSource.Query(strSql, MateParams, table);
                        // Two rows mean the bill mixes asset and non-asset materials. For example,
                        // M01 in an asset category and M02 outside one gives rows 0 and 1, which
                        // returns -101.
                        if (table != null && table.Rows.Count > 1)
                        {
                            return -101;
                        }
                    }
                }
            }

            // SourceType is 0 when BuyBillID is exactly "0" and 1 for any other value, including
            // null. FileID is passed by ref, which only changes this method's own copy. The caller
            // receives the Code of addBill's result.
            return addBill(BillNo, IsManuCode, BuyBillID, (BuyBillID == "0" ? 0 : 1), InOutOpDate, BalanceDate, InvoiceDate, sBillType, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated,
            InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, StoreHouseBillDetails, ManuBillNo, 0, ref FileID, TableName1, BusinessID, BillSource, RelateDepartmentID, BuyBillNo, DrawDepartmentID, InOutUserName).Code;
        }
        /// <summary>
        /// 入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="InOutUserName">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <returns>入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string Flag, string StoreHouseID,
            string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, string BillType, long FileID, string DrawDepartmentID = "", string InOutUserName = "")
        {
            // Forwards to the full '&'-format overload with RelateDepartmentID "0" and BuyBillNo
            // "", passing the draw department and handler name through unchanged.
            return add(BillNo, IsManuCode, BuyBillID, InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName,
             IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, BillType, FileID,
             "0", "", DrawDepartmentID, InOutUserName);
        }

        /// <summary>
        /// 入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <returns>入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string Flag, string StoreHouseID,
            string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, long FileID)
        {
            // Under C# overload resolution this call binds to the overload that takes BillType,
            // FileID, DrawDepartmentID and InOutUserName. All of that overload's parameters are
            // supplied, whereas the other candidate would need defaults. As a result "0" lands in
            // DrawDepartmentID and "" in InOutUserName, and that overload then adds
            // RelateDepartmentID "0" and BuyBillNo "".
            return add(BillNo, IsManuCode, BuyBillID, InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName,
             IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, "", FileID,
             "0", "");
        }

        /// <summary>
        /// 入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="InOutUserName">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <returns>入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string Flag, string StoreHouseID,
            string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, long FileID, string RelateDepartmentID, string BuyBillNo, string InOutUserName = "")
        {
            // Passes BillType "" and DrawDepartmentID "" to the full overload, keeping the
            // caller's department, purchase bill number and handler name.
            return add(BillNo, IsManuCode, BuyBillID, InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName,
             IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, "", FileID,
             RelateDepartmentID, BuyBillNo, "", InOutUserName);
        }

        /// <summary>
        /// 入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)
        /// </summary>
        /// <param name="BillNo">单据号</param>
        /// <param name="IsManuCode">是否手动填写成单号</param>
        /// <param name="BuyBillID">单据号</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="Flag">业务类型</param>
        /// <param name="StoreHouseID">库房Id</param>
        /// <param name="PurveyID">供应商Id</param>
        /// <param name="PurveyCompanyName">供应商名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">经办人</param>
        /// <param name="InOutUserName">经办人</param>
        /// <param name="CreateUserID">创建人</param>
        /// <param name="UpdateUserID">更新人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">入库单编号</param>
        /// <param name="BillDetails">出入库单明细(MaterialCode&BatchNo&Price&Amount)</param>
        /// <param name="FileID">附件Id</param>
        /// <returns>入库新增方法 (21113 21115 21117 21119 21123 要删除的方法 客户端演示专用)</returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string Flag, string StoreHouseID,
            string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, string BillType,
            long FileID, string RelateDepartmentID, string BuyBillNo, string DrawDepartmentID = "", string InOutUserName = "")
        {
            // Same flow as the '∴' overload, but this one reads fields by position and has no
            // duplicate-supplier check, so it never returns -102.
            List<StoreHouseBillDetailEntity> StoreHouseBillDetails = new List<StoreHouseBillDetailEntity>();
            if (BillDetails != null)
            {
                int index = 0;
                string strMate = "";
                foreach (string str in BillDetails)
                {
                    index++;
                    // Detail strings here are '&'-separated, and at least 12 fields (indices 0–11)
                    // are required. Fewer fields throws IndexOutOfRangeException. Index 2 is
                    // skipped because BatchNo is always the bill number, and index 15 is never
                    // read.
                    string ApplyBuyBillDetailIDStr = str.Split('&')[0]; //ID
                    string MaterialCodeStr = str.Split('&')[1];   //材料编码
                    string BatchNo = BillNo;
                    string Price = str.Split('&')[3];       //单价
                    string Amount = str.Split('&')[4];      //数量
                    string Balance = str.Split('&')[5];     //总价
                    string Remark2 = str.Split('&')[6];     //备注
                    string Purvey = str.Split('&')[7];      //厂家
                    string PurveyID2 = str.Split('&')[8];   //供应商
                    string PurveyPhone = str.Split('&')[9]; //厂家电话
                    string ProductDate = str.Split('&')[10];    //生产日期
                    string ValidDate = str.Split('&')[11];      //有效日期
                    string NoTaxAmount = "";
                    string TaxRate = "";
                    string NoTaxPrice = "";
                    string ActualAmount = "";
                    string ActualPrice = "";
                    string ActualNoTaxPrice = "";
                    string Usage = "";
                    string UseDepartment = "";
                    string MaterialCategory = "";
                    // The extra fields are optional and depend on the field count. 14 or more
                    // fields fill tax amount and rate, 15 or more also fill the no-tax price, and
                    // 22 or more fill the actual values, usage, department and category. For
                    // example, a 15-field string leaves all the Actual* values empty.
                    if (str.Split('&').Length > 21)
                    {
                        ActualAmount = str.Split('&')[16];        //实际数量
                        ActualPrice = str.Split('&')[17];         //实际单价
                        ActualNoTaxPrice = str.Split('&')[18];    //实际不含税单价
                        Usage = str.Split('&')[19];               //用途
                        UseDepartment = str.Split('&')[20];       //使用部门
                        MaterialCategory = str.Split('&')[21];    //材料类别
                    }
                    if (str.Split('&').Length > 13)
                    {
                        NoTaxAmount = str.Split('&')[12];     //不含税金额
                        TaxRate = str.Split('&')[13];     //税率
                    }
                    if (str.Split('&').Length > 14)
                    {
                        NoTaxPrice = str.Split('&')[14];     //不含税单价
                    }
                    // 添加出库单详细
                    StoreHouseBillDetailEntity StoreHouseBillDetail = new StoreHouseBillDetailEntity();

                    // For flag 9021 the leading ID is stored as BuyBillDetailID, and for every
                    // other flag it is stored as ApplyBuyBillDetailID. The same flag later selects
                    // SourceType 3.
                    if (Flag == "9021")
                    {        //现金领料
                        StoreHouseBillDetail.BuyBillDetailID = PublicFuction.CNullToInt64(ApplyBuyBillDetailIDStr);
                    }
                    else
                    {
                        StoreHouseBillDetail.ApplyBuyBillDetailID = PublicFuction.CNullToInt64(ApplyBuyBillDetailIDStr);
                    }
                    StoreHouseBillDetail.MaterialCode = MaterialCodeStr;
                    StoreHouseBillDetail.BatchNo = BatchNo;
                    StoreHouseBillDetail.Price = PublicFuction.CNullToDec(Price);
                    StoreHouseBillDetail.Amount = PublicFuction.CNullToDec(Amount);
                    StoreHouseBillDetail.Balance = PublicFuction.CNullToDec(Balance);
                    StoreHouseBillDetail.Remark = Remark2;
                    StoreHouseBillDetail.Purvey = Purvey;
                    StoreHouseBillDetail.PurveyID = PublicFuction.CNullToInt(PurveyID2);
                    StoreHouseBillDetail.PurveyPhone = PurveyPhone;
                    StoreHouseBillDetail.ProductDate = PublicFuction.CNullToDate(ProductDate);
                    StoreHouseBillDetail.ValidDate = PublicFuction.CNullToDate(ValidDate);
                    // Optional fields that were absent stay "" and are converted by the CNullTo
                    // helpers rather than read from the string.
                    StoreHouseBillDetail.NoTaxAmount = PublicFuction.CNullToDec(NoTaxAmount);
                    StoreHouseBillDetail.TaxRate = PublicFuction.CNullToStr(TaxRate);
                    StoreHouseBillDetail.NoTaxPrice = PublicFuction.CNullToDec(NoTaxPrice);
                    StoreHouseBillDetail.ActualAmount = PublicFuction.CNullToDec(ActualAmount);
                    StoreHouseBillDetail.ActualPrice = PublicFuction.CNullToDec(ActualPrice);
                    StoreHouseBillDetail.ActualNoTaxPrice = PublicFuction.CNullToDec(ActualNoTaxPrice);

                    StoreHouseBillDetail.Usage = Usage;
                    StoreHouseBillDetail.UseDepartment = UseDepartment;
                    StoreHouseBillDetail.MaterialCategory = PublicFuction.CNullToStr(MaterialCategory);

                    // This list gathers material categories, not codes. Every line adds a comma,
                    // so strMate is non-empty whenever at least one line was parsed.
                    strMate += MaterialCategory + ",";
                    StoreHouseBillDetails.Add(StoreHouseBillDetail);
                }
                //过账判断资产和非资产参数设置
                if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502020", "30")) == "1")
                {
                    if (strMate.Length > 0)
                    {
                        strMate = strMate.Substring(0, strMate.Length - 1);
                        // The categories are split on the server and compared with the asset
                        // category list from parameter 30502020/11. As in the other overload,
                        // DISTINCT leaves at most one row per outcome.
                        string strSql = @"DECLARE @strAssets VARCHAR(50)
                        SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                        SELECT DISTINCT CASE WHEN ff.AssetsCategoryID IS NULL THEN 0 ELSE 1 END AS IsAssets
                        FROM (Select F1 AS MaterialCategory From f_splitstr(@MaterialCategorys,',')) a " +
                                    " LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON a.MaterialCategory = ff.AssetsCategoryID";
                        ParameterList CategoryParams = new ParameterList();
                        // The whole comma-joined category string is bound as one varchar parameter
                        // of size -1, which ADO.NET treats as max length.
                        CategoryParams.addParameter("@MaterialCategorys", SqlDbType.VarChar, -1, strMate);
                        DataTable table = new DataTable();
                        DataSource.Query(strSql, CategoryParams, table);
                        // A mix of asset and non-asset categories yields two rows and stops the
                        // bill with -101.
                        if (table != null && table.Rows.Count > 1)
                        {
                            return -101;
                        }
                    }
                }
            }

            //领料出库单其他入库的处理
            int SourceType = 0;
            // Flag 9021 takes precedence. Otherwise any BuyBillID other than "0" gives 1, and "0"
            // gives 0.
            if (Flag == "9021")
            {
                SourceType = 3;
            }
            else if (BuyBillID != "0")
            {
                SourceType = 1;
            }
            else
            {
                SourceType = 0;
            }

            // Returns the Code of addBill's result. This overload passes BillType and the
            // department fields but has no BalanceDate or InvoiceDate.
            return addBill(BillNo, IsManuCode, BuyBillID, SourceType, InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName,
             IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillType, StoreHouseBillDetails, ManuBillNo, 0,
             RelateDepartmentID, BuyBillNo, ref FileID, DrawDepartmentID, InOutUserName).Code;
        }



        /// <summary>
        /// 批量入库单快速生成
        /// </summary>
        /// <returns></returns>
        public List<ArrivalReceiveAddResultEntity> BatchAddByReceive(List<ArrivalReceiveEntity> receiveList)
        {
            // Results are kept in input order, one per receive entry, so result i belongs to
            // receiveList[i].
            List<ArrivalReceiveAddResultEntity> returnArr = new List<ArrivalReceiveAddResultEntity>();

            // Entries are processed one at a time through AddByReceive. An empty list returns an
            // empty result, and a null list throws when Count is read.
            for (int index = 0; index < receiveList.Count; index++)
            {
                ArrivalReceiveAddResultEntity res = AddByReceive(receiveList[index]);
                returnArr.Add(res);
            }

            return returnArr;
        }
        #endregion
    }
}
