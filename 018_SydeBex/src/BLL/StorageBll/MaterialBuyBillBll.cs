/*
 * Reads purchase bills and their detail lines from SQL Server, then turns them into a stock-in
 * bill through WyglClass.StoreHouse.StoreHouseBill. GetMatertialBill builds one filtered,
 * row-numbered query and sends it in the same batch as a count query, so one round trip returns a
 * page and a total. GetMatertialBillDetail lists a bill's lines together with the quantity already
 * received. SaveMatrialBuyInBill calls both, packs each matched line into an '&'-joined string,
 * and then updates an existing stock-in bill or adds a new one, turning the returned code into a
 * response. SqlStr and SqlIdList shape user text before it is concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Entity.StorageEntity;
using System.Data;
using COSystemLib;
using System.Xml.Serialization;
using WyglClass.StoreHouse;
using COSystemLib.Base;




namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// Has no fields; each call builds its own SQL and entity objects.
    /// </summary>
    public class MaterialBuyBillBll
    {

        /// <summary>
        /// 获取物料申领单列表
        /// </summary>
        /// <returns></returns>
        public List<MaterialBuyBillE> GetMatertialBill(long userID, MaterialBuyBillPost model, string BusinessId, out int TotalRecordCount)
        {
            // Stays zero when the batch does not return exactly two tables or the page has no
            // rows.
            TotalRecordCount = 0;
            List<MaterialBuyBillE> E = new List<MaterialBuyBillE>();

            ///分页设置
            Int32 pageIndex = 1;
            // pageIndex and pageCount are the first and last row numbers of the page, 1-based and
            // inclusive. PageIndex 3 with PageSize 20 gives rows 41 to 60. PageIndex 1 or below
            // gives rows 1 to PageIndex*PageSize, so PageIndex 0 gives rows 1 to 0 and selects
            // nothing.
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

            string whereSql = string.Empty;
            string condition = string.Empty;
            // Only business id 6000351 gets the row range and the search filters. Any other id is
            // an exact lookup of one bill by ID or BillNo, with no row range.
            if (BusinessId == "6000351")
            {
                whereSql = string.Format(" AND rowIndex BETWEEN {0} AND {1} ", pageIndex, pageCount);
                //订单编号
                if (model.BillNo.Length > 0)
                {
                    // Each filter appends an AND clause to condition. The clause is spliced into
                    // the inner SELECT, so it can refer to columns of SH_MaterialBuyBill (alias
                    // a). BillNo is matched as a substring.
                    condition = condition + " AND BillNo like '%" + SqlStr(model.BillNo) + "%'";
                }
                //审批状态
                if (model.TaksCheckStatus.Length > 0)
                {
                    // SqlIdList keeps only the parts that parse as numbers, so " 1,x,3" reaches
                    // the SQL as "1,3".
                    condition = condition + " AND ApproveResult IN ( " + SqlIdList(model.TaksCheckStatus) + " )";
                }
                //审核状态
                if (model.CheckType.Length > 0)
                {
                    condition = condition + " AND IsCheck =" + SqlIdList(model.CheckType);
                }
                //入库状态
                if (model.InStoreHouseStatus.Length > 0)
                {
                    // "0" keeps bills whose ordered quantity minus received quantity is still
                    // above zero; any other non-empty value keeps bills with nothing left.
                    // Received amounts are divided by UnitExchangeRatio (1 when null) to put them
                    // in buy units: 10 ordered and 24 received at ratio 12 leaves 10 - 2 = 8. A
                    // bill with no detail rows sums to NULL and matches neither branch.
                    if (model.InStoreHouseStatus == "0")
                    {

                        condition += " AND (SELECT SUM(ISNULL(mbbd.BuyMount,0)-ISNULL(mbi.BuyInNum,0)) FROM SH_MaterialBuyBillDetail mbbd WITH(NOLOCK) LEFT JOIN (SELECT MaterialBuyDetailID,SUM(ISNULL(Amount,0)/ISNULL(UnitExchangeRatio,1)) AS BuyInNum FROM SH_StoreHouseBill_BuyDetail WITH(NOLOCK) GROUP BY MaterialBuyDetailID) mbi ON mbi.MaterialBuyDetailID=mbbd.ID WHERE mbbd.MaterialBuyBillID=a.ID) > 0 ";
                    }
                    else
                    {
                        condition += " AND (SELECT SUM(ISNULL(mbbd.BuyMount,0)-ISNULL(mbi.BuyInNum,0)) FROM SH_MaterialBuyBillDetail mbbd WITH(NOLOCK) LEFT JOIN (SELECT MaterialBuyDetailID,SUM(ISNULL(Amount,0)/ISNULL(UnitExchangeRatio,1)) AS BuyInNum FROM SH_StoreHouseBill_BuyDetail WITH(NOLOCK) GROUP BY MaterialBuyDetailID) mbi ON mbi.MaterialBuyDetailID=mbbd.ID WHERE mbbd.MaterialBuyBillID=a.ID) <= 0  ";
                    }
                }

                //关键字
                if (model.KeyWord.Length > 0)
                {
                    // One keyword is searched as a substring of the bill number, the supplier name
                    // and the storehouse name.
                    condition = condition + " AND (BillNo like '%" + SqlStr(model.KeyWord) + "%' OR PurveyName like '%" + SqlStr(model.KeyWord) + "%' OR StoreHouseName like '%" + SqlStr(model.KeyWord) + "%')";
                }
            }
            else
            {
                // ID takes precedence over BillNo. With neither, the method returns null rather
                // than an empty list.
                if (model.ID > 0)
                {
                    condition = condition + " AND ID =" + model.ID;
                }
                else if (model.BillNo.Length > 0)
                {
                    condition = condition + " AND BillNo = '" + SqlStr(model.BillNo) + "'";
                }
                else
                {
                    return null;
                }
            }

            // The inner query numbers the filtered bills by BuyDate, newest first. It computes
            // LeftAmount (ordered minus received, in buy units) and InStoreHouseAmount (total
            // received). The outer CASE picks the label for fully received when LeftAmount is 0,
            // partly received when anything has been received, and not received otherwise.
            string sql = @"
            SELECT *, case when LeftAmount=0 then '已入库' when InStoreHouseAmount>0 then '部分入库' else '未入库' end as InStoreHouseStatus from 			
            (
                SELECT row_number()over ( order by  a.BuyDate DESC) rowIndex,ID,BillNo,BuyDate,IsCheck,ApproveDate,PurveyID,PurveyName,DepartmentID,StoreHouseID,StoreHouseName,a.ApproveResult AS TaksCheckStatus,
                (SELECT SUM(ISNULL(mbbd.BuyMount,0)-ISNULL(mbi.BuyInNum,0)) FROM SH_MaterialBuyBillDetail mbbd WITH(NOLOCK) LEFT JOIN (SELECT MaterialBuyDetailID,SUM(ISNULL(Amount,0)/ISNULL(UnitExchangeRatio,1)) AS BuyInNum FROM SH_StoreHouseBill_BuyDetail WITH(NOLOCK) GROUP BY MaterialBuyDetailID) mbi ON mbi.MaterialBuyDetailID=mbbd.ID WHERE mbbd.MaterialBuyBillID=a.ID) AS LeftAmount,
                (SELECT SUM(ISNULL(sbbd.Amount,0)/ISNULL(sbbd.UnitExchangeRatio,1)) FROM dbo.SH_MaterialBuyBillDetail mbbd WITH(NOLOCK) LEFT JOIN dbo.SH_StoreHouseBill_BuyDetail sbbd WITH(NOLOCK) ON sbbd.MaterialBuyDetailID=mbbd.ID WHERE mbbd.MaterialBuyBillID=a.ID) AS InStoreHouseAmount
                FROM SH_MaterialBuyBill a WHERE 1=1  ";
            sql += condition;
            // The trailing WHERE 1=1 lets whereSql append its rowIndex range directly. Because row
            // numbers are assigned after filtering, the range counts filtered rows only.
            sql += ") d WHERE 1=1 ";

            // The count wraps the filtered query without the row range, so it gives the total
            // across all pages.
            string countSql = "SELECT COUNT(0) FROM ( " + sql + " ) t";

            DataSet ds = new DataSet();
            // Page query and count run as one batch and return two tables: the rows first, then
            // the count.
            DataSource.Query(sql + whereSql + countSql, ds);

            // Rows and total are read only when the page has rows. A page past the end returns an
            // empty list with a total of 0.
            if (ds.Tables.Count == 2 && ds.Tables[0].Rows.Count > 0)
            {
                E = ConvertHelper<MaterialBuyBillE>.FillModel(ds.Tables[0]);
                TotalRecordCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return E;
        }
       
        /// <summary>
        /// 获取物料申领单明细
        /// </summary>
        /// <returns></returns>
        public List<MaterialBuyBillDetailE> GetMatertialBillDetail(long userID, long ID)
        {
            List<MaterialBuyBillDetailE> E = new List<MaterialBuyBillDetailE>();

            // A non-positive ID returns null, not an empty list.
            if (ID <= 0)
            {
                return null;
            }

            // BuyInNum sums the stock-in amounts of each line divided by UnitExchangeRatio, so it
            // is in the same unit as BuyMount and LeftNum is what is still to be received. Both
            // unit names come from System_ParamValue rows of type 1060. Supplier name and phone
            // come from the bill's PurveyID, not the line's.
            string sql = @"SELECT smbbd.ID,smbbd.MaterialID,sm.MaterialCode,sm.MaterialName,sm.MaterialCode,sm.Spec AS MaterialSpec,p.ParamValueName AS Unit,smbbd.BigUnit,bp.ParamValueName AS BigUnitName,MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,
						smbbd.PurveyID,cpc.CompanyName AS PurveyName,cpc.Phone AS PurveyPhone,
                        smbbd.BuyMount,smbbd.BuyPrice,BuyTotalMoney,smbbd.MaterialCategory,smbbd.UnitExchangeRatio,smbbd.TaxRate,smbbd.NoTaxPrice,smbbd.Remark,
                        ISNULL(mbi.BuyInNum,0) AS BuyInNum,smbbd.BuyMount - ISNULL(mbi.BuyInNum,0) AS LeftNum
                        FROM SH_MaterialBuyBillDetail smbbd WITH(NOLOCK)
                        LEFT JOIN SH_MaterialBuyBill smb WITH(NOLOCK) ON smb.ID = smbbd.MaterialBuyBillID
                        LEFT JOIN SH_Material sm WITH(NOLOCK) ON sm.ID = smbbd.MaterialID
                        LEFT JOIN System_ParamValue p WITH(NOLOCK) ON sm.Unit = p.ParamValue AND p.ParamTypeID = '1060'
                        LEFT JOIN System_ParamValue bp WITH(NOLOCK) ON smbbd.BigUnit = bp.ParamValue AND bp.ParamTypeID = '1060'
                        LEFT JOIN (SELECT MaterialBuyDetailID,SUM(Amount/ISNULL(UnitExchangeRatio,1)) AS BuyInNum FROM SH_StoreHouseBill_BuyDetail WITH(NOLOCK) GROUP BY MaterialBuyDetailID) mbi ON smbbd.ID = mbi.MaterialBuyDetailID
                        LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON smb.PurveyID = cpc.ID
                        WHERE MaterialBuyBillID =" + ID;

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            if (dt.Rows.Count > 0)
            {
                E = ConvertHelper<MaterialBuyBillDetailE>.FillModel(dt);
            }

            return E;
        }

        /// <summary>
        /// 保存物料入库单
        /// </summary>
        /// <param name="model"></param>
        ///  <param name="userID"></param>
        /// <returns></returns>
        public ResponseData SaveMatrialBuyInBill(StoreHouseBillE_Save model, long userID)
        {
            ResponseData response = new ResponseData();

            //1：根据物料申领单新增或修改入库单
            //1.1：根据询价单明细生成入库单明细
            MaterialBuyBillPost buyPost = new MaterialBuyBillPost();
            // Passing a business id other than 6000351 makes GetMatertialBill do an exact lookup
            // by ID, and the first row is used as the bill header.
            buyPost.ID = model.BuyBillID;
            MaterialBuyBillE buyBill = new MaterialBuyBillE();
            int totalCount;
            buyBill = GetMatertialBill(userID, buyPost, "6000352",out totalCount)[0];

            // Stock-in time is set to now, and the supplier is copied from the purchase bill,
            // replacing what the caller sent.
            model.InOutOpdate = System.DateTime.Now;
            model.PurveyID = buyBill.PurveyID;
            model.PurveyCompanyName = buyBill.PurveyName;

            List<MaterialBuyBillDetailE> buyBillDetailList = new List<MaterialBuyBillDetailE>();
            buyBillDetailList = GetMatertialBillDetail(userID, model.BuyBillID);

            // Each caller line is matched to a purchase line by BuyBillDetailID. Caller lines with
            // no match are dropped, and a caller line listed twice yields two entries.
            List<string> detailItem = new List<string>();
            foreach (MaterialBuyBillDetailE item in buyBillDetailList)
            {
                foreach (StoreHouseBillDetailE inBillItem in model.MaterialDetail)
                {
                    if (inBillItem.BuyBillDetailID == item.ID)
                    {
                        // A ratio of zero or below becomes 1, so the price divisions always have a
                        // non-zero divisor.
                        long UnitExchangeRatio = (item.UnitExchangeRatio > 0 ? item.UnitExchangeRatio : 1);

                        // Fields are told apart only by their position in the '&'-joined string.
                        // Adding, removing or reordering one shifts every later field.
                        string itemStr = item.ID.ToString();//物料询价单明细ID

                        itemStr += "&" + item.MaterialCode;//物料编码

                        itemStr += "&" + buyBill.BillNo;//询价单编号

                        // Amount is in the big unit. Quantities are multiplied by the ratio and
                        // prices divided by it: 3 boxes at 120 with ratio 12 give a unit price of
                        // 10, a quantity of 36 and a line total of 360.
                        itemStr += "&" + (item.BuyPrice / UnitExchangeRatio);//单价

                        itemStr += "&" + (inBillItem.Amount * UnitExchangeRatio);//物料数量

                        itemStr += "&" + (item.BuyPrice * inBillItem.Amount);//入库价

                        itemStr += "&" + item.Remark;//备注

                        itemStr += "&" + item.PurveyName;//供应商名称

                        itemStr += "&" + item.PurveyID;//供应商ID

                        itemStr += "&" + item.PurveyPhone;//供应商电话

                        // Production and expiry dates are sent as the fixed value 1900-01-01.
                        itemStr += "&1900-01-01";//生产日期

                        itemStr += "&1900-01-01";//失效日期

                        itemStr += "&" + (item.NoTaxPrice * inBillItem.Amount);//未税金额

                        itemStr += "&" + item.TaxRate;//税率

                        itemStr += "&" + (item.NoTaxPrice / UnitExchangeRatio);//未税单价

                        itemStr += "&" + item.BigUnit;//大单位

                        itemStr += "&" + inBillItem.Amount;//大单位物料数量

                        itemStr += "&" + item.BuyPrice;//含税单价

                        itemStr += "&" + item.NoTaxPrice;//不含税单价

                        // This empty field keeps DepartmentID and MaterialCategory at their
                        // positions.
                        itemStr += "&";

                        itemStr += "&" + buyBill.DepartmentID;//部门ID

                        itemStr += "&" + item.MaterialCategory;//物料分类

                        detailItem.Add(itemStr);
                    }
                }
            }

            WyglClass.StoreHouse.StoreHouseBill StoreHouseBillEntity = new WyglClass.StoreHouse.StoreHouseBill();
            string billCode = "";
            //2：判断入库单是否已经生成
            //2.1：已经生成，则更新入库单
            if (model.ID > 0)
            {
                // The existing bill number is read back so the update keeps the same number.
                string sqlStr = @"SELECT BillNo FROM dbo.SH_StoreHouseBill WHERE ID =" + model.ID;
                DataTable dt = new DataTable();
                DataSource.Query(sqlStr, dt);

                billCode = dt.Rows[0][0].ToString();

                int ret = StoreHouseBillEntity.updateBuyBill(model.ID.ToString(), billCode, model.BuyBillID.ToString(), model.InOutOpdate.ToString(),
                    model.StoreHouseID.ToString(), model.PurveyID.ToString(), model.PurveyCompanyName, model.IsEstimated.ToString(), "", userID.ToString(), userID.ToString(),
                    DateTime.Now.ToString(), "移动端入库",
                    detailItem.ToArray(), "", "", model.BuyBillNo, "", 0);

                // 100 is success and maps to 0000. Any other code is returned as-is, with a
                // generic failure text that the switch below replaces for known codes.
                response.NWRespCode = ret==100?"0000":ret.ToString();
                response.NWErrMsg = ret == 100 ? "处理成功！" : "处理失败";
                //返回值	-1	本月已经结账,不能操作
                //-2	上月没有结账,不能操作
                //-4	已关闭的单据无法更新
                switch (ret)
                {
                    // The update path maps the same codes as BillErrMsg except -3.
                    case -101:
                        response.NWErrMsg = "物料和资产不能同时入库";
                        break;
                    case -1:
                        response.NWErrMsg = "本月已经结账,不能操作";
                        break;
                    case -2:
                        response.NWErrMsg = "上月没有结账,不能操作";
                        break;
                    case -4:
                        response.NWErrMsg = "已关闭的单据无法更新";
                        break;
                    default:
                        break;
                }
            }
            else//2.2：没有生成，则新增入库单
            {
                // A new bill number is taken from GetRoleCode with code 30502017 before add is
                // called.
                billCode = PublicFuction.GetRoleCode("30502017");
                int ret = StoreHouseBillEntity.add(billCode, false, model.BuyBillID.ToString(), model.InOutOpdate.ToString(),
                    "9021", model.StoreHouseID.ToString(), model.PurveyID.ToString(), model.PurveyCompanyName,
                    model.IsEstimated.ToString(), userID.ToString(), userID.ToString(), userID.ToString(), "", "移动端入库",
                    detailItem.ToArray(), "", 0, "", model.BuyBillNo, "");
                //返回值	-1	本月已经结账,不能操作
                //-2	上月没有结账,不能操作
                //-3	单据号已存在
                //-4	已关闭的单据无法更新
                response.NWRespCode = ret == 100 ? "0000" : ret.ToString();
                response.NWErrMsg = ret == 100 ? "处理成功！" : "处理失败";
                // Known negative codes get their own message; other codes keep the text set just
                // above.
                response.NWErrMsg = BillErrMsg(ret, response.NWErrMsg);
            }


           return response;
        }

        /// <summary>
        /// 入库单保存返回码的提示，其他返回码为 msg
        /// </summary>
        internal static string BillErrMsg(int ret, string msg)
        {
            // Any code not listed, including 100, returns msg unchanged.
            switch (ret)
            {
                case -101:
                    return "物料和资产不能同时入库";
                case -1:
                    return "本月已经结账,不能操作";
                case -2:
                    return "上月没有结账,不能操作";
                case -3:
                    return "单据号已存在";
                case -4:
                    return "已关闭的单据无法更新";
                default:
                    return msg;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, turning
            // a'b into a''b; null stays null. The characters % and _ are left as they are, so
            // inside LIKE they still act as wildcards.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留以逗号分隔的数字
        /// </summary>
        private static string SqlIdList(string value)
        {
            // Each comma-separated part is trimmed and kept only if it parses as a long, then
            // written back in plain form, so " 01, 2,x" becomes "1,2". Input with no valid part
            // gives an empty string; null gives null.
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
