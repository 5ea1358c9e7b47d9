/*
 * Reads and writes material-return records in a SQL Server store-house schema, returning
 * DataTables for list and detail screens and ReturnCode results for writes. The list queries share
 * one pattern: a fixed SELECT ending in a condition, an optional department filter built from the
 * comma-separated ManageDepartmentsID session value split by f_splitstr, then caller-supplied
 * text, then an ordering. Saving and approving go through the stored procedures
 * SH_MaterialReturned_Save and SH_MaterialReturned_Check. Deletion first sums the returned amounts
 * per material, store house and batch, and sends the matching FreezeAmount decrements in the same
 * batch as the deletes. CreateReturnBill chains the rest: it reads an approved bill's lines,
 * builds the detail string, saves a return, finds the new row by its generated number and approves
 * it.
 */
using System;
using System.Linq;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using System.Data.SqlClient;
using System.Web;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 退货主表类
    /// </summary>
    public class MaterialReturned
    {
        /// <summary>
        /// 退库查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable Query(string strWhere)
        {
            // Detail lines l and materials m are not in the select list, so they only serve
            // conditions passed in through strWhere. DISTINCT collapses the repeated rows that one
            // return would otherwise produce per bill line. WHERE 1 = 1 lets every later fragment
            // begin with AND.
            string strSQL = @"SELECT DISTINCT (a1.ID),a1.*,a.BillNo,a.StoreHouseID,a.InOutOpdate,
                        c.StoreHouseName,f.UserName AS ReturnUserName,k.UserName AS UpdateUserName,a1.IsCheck
                        ,su3.UserName AS CheckUserName
                        FROM SH_Material_Returned a1 WITH(NOLOCK) 
                        LEFT JOIN SH_StoreHouseBill a WITH(NOLOCK) ON a1.BillNo=a.BillNo
                        LEFT JOIN SH_StoreHouse c WITH(NOLOCK) ON a.StoreHouseID = c.ID
                        LEFT JOIN System_Users f WITH(NOLOCK) ON a1.ReturnUserID=f.UserID
                        LEFT JOIN System_Users k WITH(NOLOCK) ON a1.UserID = k.UserID
                        LEFT JOIN System_Users su3 WITH(NOLOCK) ON a1.CheckUserID = su3.UserID
                        LEFT JOIN SH_StoreHouseBillDetail l WITH(NOLOCK) ON a.ID = l.StoreHouseBillID
                        LEFT JOIN SH_Material m WITH(NOLOCK) ON l.MaterialID = m.ID
                        WHERE 1 = 1";
            // An empty or missing session value means no department restriction, and para stays
            // null.
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            ParameterList para = null;
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                // The value is one comma-separated string, and f_splitstr turns it into rows for
                // IN, so a single parameter can carry any number of department IDs.
                strSQL += " And C.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                para = new ParameterList();
                para.addParameter("@ManageDepartmentsID", SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            // strWhere is appended as raw SQL, so it must begin with a space and AND. It cannot
            // hold its own ORDER BY, because the ordering is appended after it.
            if (strWhere != null)
            {
                strSQL += strWhere;
            }
            strSQL += " Order By a1.UpdateDate DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, para, dt);
            return dt;
        }

        /// <summary>
        /// 退库单详情
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="ReturnID"></param>
        /// <returns></returns>
        public DataTable QueryDetail(string StoreHouseBillID,string ReturnID)
        {
            // @strAssets is read from System_ParamValue as a comma list of material categories.
            // Left-joining the split list and keeping only rows where AssetsCategory IS NULL drops
            // every bill line whose category is in that list. sp joins only rows of the return
            // being edited. ReturnenfAmount is that return's quantity, or 0 for a new return. For
            // the listed BusinessFlags, fAmount is the line amount. Otherwise it is balance Amount
            // minus FreezeAmount, plus this return's own quantity. Example: balance 50, frozen 8,
            // this return holds 5, giving 47; for a new return it is 42.
            string strSQL = @"DECLARE @strAssets VARCHAR(50)
                        SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                        SELECT DISTINCT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,
            d.UserID,CASE WHEN d.UserName IS NULL THEN a.DrawUserName ELSE d.UserName END AS UserName,
            b.Brand,p.ParamValueName AS UnitName,
            CASE WHEN ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0 THEN ISNULL(sp.Amount,0) ELSE 0 END AS ReturnenfAmount,
            CASE WHEN s.BusinessFlag IN('9005','9006','9007','9016','9017','9024')	THEN a.Amount WHEN ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0 THEN mb.Amount-mb.FreezeAmount+ISNULL(sp.Amount,0) ELSE mb.Amount-mb.FreezeAmount END AS fAmount,
            sp.ReturnedID,smc.Code AS MaterialClassCode,smc.ClassName AS MaterialClassName
            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
            LEFT JOIN SH_StoreHouseBill s WITH(NOLOCK) ON a.StoreHouseBillID = s.ID
            LEFT JOIN SH_Material b WITH(NOLOCK) ON a.MaterialID = b.ID  
            LEFT JOIN SH_MaterialClass smc WITH(NOLOCK) ON b.MaterialClassID = smc.ID   
            LEFT JOIN System_Users d WITH(NOLOCK) ON a.DrawUserID = d.UserID
            LEFT JOIN System_ParamValue p WITH(NOLOCK) ON p.ParamTypeID = '1060' AND p.ParamValueID = b.Unit
            /*LEFT JOIN (
                SELECT a.StoreHouseBillDetailID,SUM(a.Amount) Amount 
                FROM dbo.SH_Material_Returned_Detail a WITH(NOLOCK)
                INNER JOIN dbo.SH_Material_Returned b WITH(NOLOCK)ON a.ReturnedID=b.ID
                INNER JOIN dbo.SH_StoreHouseBillDetail c WITH(NOLOCK)ON c.ID=a.StoreHouseBillDetailID
                WHERE c.StoreHouseBillID=@StoreHouseBillID AND b.ID<>@ReturnID
                GROUP BY StoreHouseBillDetailID
            ) sh ON sh.StoreHouseBillDetailID=a.ID*/
            LEFT JOIN dbo.SH_Material_Returned_Detail sp WITH(NOLOCK)ON a.ID=sp.StoreHouseBillDetailID AND sp.ReturnedID=@ReturnID
            LEFT JOIN dbo.SH_MaterialBalance mb WITH(NOLOCK)ON a.MaterialID = mb.MaterialID AND a.BatchNo=mb.BatchNo AND s.StoreHouseID=mb.StoreHouseID
            LEFT JOIN (Select F1 AS AssetsCategory From f_splitstr(@strAssets,',')) ff ON a.MaterialCategory = ff.AssetsCategory
            WHERE 1 = 1 AND a.StoreHouseBillID=@StoreHouseBillID AND ff.AssetsCategory IS NULL/*不能退资产*/
            ORDER By A.OrderID,A.ID
            ";
            ParameterList para = new ParameterList();
            // ReturnID arrives as a string, and "0" selects the new-return case in the CASE
            // expressions, because they require @ReturnID > 0.
            para.addParameter("@ReturnID", SqlDbType.BigInt , 0, ReturnID);
            // Both values are typed BigInt, so the SQL compares them as numbers against the ID
            // columns.
            para.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 0, StoreHouseBillID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, para, dt);
            return dt;
        }
        /// <summary>
        /// 画定退货单列表
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="ReturnID"></param>
        /// <returns></returns>
        public DataTable QueryDetailForHD(string StoreHouseBillID, string ReturnID)
        {
            // Unlike QueryDetail, sp here matches rows of this return or rows whose ReturnedID is
            // null or 0. fAmount becomes the line amount minus everything already returned against
            // that line, plus sp.Amount. The balance-based figure moves to fAmount1, and there are
            // no material class columns. Example: line amount 10, returns totalling 6 of which
            // this return holds 4, giving 10 - 6 + 4 = 8.
            string strSQL = @"DECLARE @strAssets VARCHAR(50)
                        SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                        SELECT DISTINCT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,
            d.UserID,CASE WHEN d.UserName IS NULL THEN a.DrawUserName ELSE d.UserName END AS UserName,
            b.Brand,p.ParamValueName AS UnitName,
            a.Amount-isnull((select SUM(amount) from SH_Material_Returned_Detail where StoreHouseBillDetailID=a.id),0)+ISNULL(sp.Amount,0) as fAmount,
            CASE WHEN ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0 THEN ISNULL(sp.Amount,0) ELSE 0 END AS ReturnenfAmount,
            CASE WHEN s.BusinessFlag IN('9005','9006','9007','9016','9017','9024')	THEN a.Amount WHEN ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0 THEN mb.Amount-mb.FreezeAmount+ISNULL(sp.Amount,0) ELSE mb.Amount-mb.FreezeAmount END AS fAmount1,
            sp.ReturnedID
            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
            LEFT JOIN SH_StoreHouseBill s WITH(NOLOCK) ON a.StoreHouseBillID = s.ID
            LEFT JOIN SH_Material b WITH(NOLOCK) ON a.MaterialID = b.ID        
            LEFT JOIN System_Users d WITH(NOLOCK) ON a.DrawUserID = d.UserID
            LEFT JOIN System_ParamValue p WITH(NOLOCK) ON p.ParamTypeID = '1060' AND p.ParamValueID = b.Unit
            /*LEFT JOIN (
                SELECT a.StoreHouseBillDetailID,SUM(a.Amount) Amount 
                FROM dbo.SH_Material_Returned_Detail a WITH(NOLOCK)
                INNER JOIN dbo.SH_Material_Returned b WITH(NOLOCK)ON a.ReturnedID=b.ID
                INNER JOIN dbo.SH_StoreHouseBillDetail c WITH(NOLOCK)ON c.ID=a.StoreHouseBillDetailID
                WHERE c.StoreHouseBillID=@StoreHouseBillID AND b.ID<>@ReturnID
                GROUP BY StoreHouseBillDetailID
            ) sh ON sh.StoreHouseBillDetailID=a.ID*/
            LEFT JOIN dbo.SH_Material_Returned_Detail sp WITH(NOLOCK)ON a.ID=sp.StoreHouseBillDetailID AND ((ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0) or (ISNULL(sp.ReturnedID,0)=0))
            LEFT JOIN dbo.SH_MaterialBalance mb WITH(NOLOCK)ON a.MaterialID = mb.MaterialID AND a.BatchNo=mb.BatchNo AND s.StoreHouseID=mb.StoreHouseID
            LEFT JOIN (Select F1 AS AssetsCategory From f_splitstr(@strAssets,',')) ff ON a.MaterialCategory = ff.AssetsCategory
            WHERE 1 = 1 AND a.StoreHouseBillID=@StoreHouseBillID AND ff.AssetsCategory IS NULL/*不能退资产*/
            ORDER By A.OrderID,A.ID
            ";
            // Same parameter pair as QueryDetail, so both methods accept the same arguments.
            ParameterList para = new ParameterList();
            para.addParameter("@ReturnID", SqlDbType.BigInt, 0, ReturnID);
            para.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 0, StoreHouseBillID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, para, dt);
            return dt;
        }
        /// <summary>
        /// 按退库ID查主表
        /// </summary>
        /// <param name="returnID"></param>
        /// <returns></returns>
        public DataTable QueryMainByID(Int64 returnID)
        {
            // returnID is an Int64, so it is formatted as digits into the SQL. The join to detail
            // rows b adds no selected columns, so the result has one identical row per detail
            // line, or one row if there are none. CONVERT style 121 cut to 10 characters gives
            // ReturnDate as yyyy-mm-dd. StoreBillID links to the store-house bill through the
            // shared BillNo.
            string strSQL = @"SELECT a.ID,a.BillNo,a.BillType,a.ReturnUserID,c.UserName AS ReturnUserName,
            a.Remark,CONVERT(VARCHAR(10),ReturnDate,121) AS ReturnDate,a.IsCheck,d.ID AS StoreBillID
            FROM SH_Material_Returned a WITH(NOLOCK)
            LEFT JOIN dbo.SH_Material_Returned_Detail b WITH(NOLOCK)ON a.ID=b.ReturnedID
            LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON c.UserID=a.ReturnUserID
            LEFT JOIN dbo.SH_StoreHouseBill d WITH(NOLOCK) ON a.BillNo=d.BillNo
            WHERE a.ID=" + returnID;
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 新建退库单
        /// </summary>
        /// <param name="ReturnID"></param>
        /// <param name="billNo"></param>
        /// <param name="returnOpDate"></param>
        /// <param name="returnUserID"></param>
        /// <param name="remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveMaterialReturned(Int64 ReturnID, string billNo, string returnOpDate, string returnUserID, string remark, string BillDetails, Int64 UserID)
        {
            ReturnCode rc = new ReturnCode();
            // The return number is a 17-digit local timestamp from year down to milliseconds. The
            // procedure gets it without a prefix, and the caller gets it with "TK" in front.
            string returnBillNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            ParameterList prams = new ParameterList();
            prams.addParameter("@ReturnID", SqlDbType.BigInt, 0, ReturnID);
            prams.addParameter("@ReturnBillNo", SqlDbType.VarChar, 0, returnBillNo);
            prams.addParameter("@BillNo", SqlDbType.VarChar, 0, billNo);
            prams.addParameter("@ReturnOpDate", SqlDbType.VarChar, 0, returnOpDate);
            prams.addParameter("@ReturnUserID", SqlDbType.VarChar, 0, returnUserID);
            prams.addParameter("@Remark", SqlDbType.VarChar, 0, remark);
            // The BillDetails format, as CreateReturnBill builds it, is entries separated by '#',
            // each holding bill detail ID, material code, batch number and amount joined by '&'.
            prams.addParameter("@BillDetails", SqlDbType.VarChar, 0, BillDetails);
            prams.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            // rc is replaced by the procedure's ReturnCode, so the new instance above only matters
            // if RunProc returned it.
            rc = DataSource.RunProc("SH_MaterialReturned_Save", prams);
            // ReturnData is set whatever Code the procedure returned. CreateReturnBill later
            // searches SH_Material_Returned.ReturnBillNo for exactly this prefixed string.
            rc.ReturnData = "TK"+returnBillNo;
            return rc;
        }
        /// <summary>
        /// 删除退货表信息
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode DeleteReturnInfo(string IDs)
        {
            ReturnCode rc = new ReturnCode();
            //回滚冻结数量
            string backFreezAmountSql = string.Empty;
            // The rows are grouped by MaterialID, StoreHouseID and BatchNo, which are the columns
            // that identify an SH_MaterialBalance row. This gives one decrement per balance row,
            // however many returns or lines feed it. Only returns with BillType = 0 contribute.
            string getSql = " SELECT sum(a.Amount) as Amount,C.MaterialID,D.StoreHouseID,C.BatchNo FROM SH_Material_Returned_Detail a with (nolock) \r\n                                 LEFT join SH_Material_Returned b with(nolock) ON a.ReturnedID = b.ID\r\n                                 LEFT JOIN SH_StoreHouseBillDetail C with(nolock) on a.StoreHouseBillDetailID = C.ID\r\n                                 LEFT JOIN SH_StoreHouseBill D with(nolock) ON C.StoreHouseBillID = D.ID  WHERE B.ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,',')) AND B.BillType=0 GROUP BY C.MaterialID,D.StoreHouseID,C.BatchNo";
            ParameterList getPara = new ParameterList();
            getPara.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);
            DataTable dt = new DataTable();
            DataSource.Query(getSql, getPara, dt);
            if (dt == null || dt.Rows.Count<=0)
            {
                rc.Code = -1;
                rc.Summary = "明细查询失败！";
            }
            for (int i = 0; i < dt.Rows.Count;i++ )
            {
                // Each group becomes one UPDATE statement, with its values written into the text
                // and quotes in BatchNo doubled. Example: Amount 3, MaterialID 7, StoreHouseID 2,
                // BatchNo B'1 gives FreezeAmount=FreezeAmount-3 WHERE MaterialID=7 AND
                // StoreHouseID=2 AND BatchNo='B''1'.
                backFreezAmountSql += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + dt.Rows[i]["Amount"] + " WHERE MaterialID=" + dt.Rows[i]["MaterialID"] + " AND StoreHouseID=" + dt.Rows[i]["StoreHouseID"] + " AND BatchNo='" + PublicFuction.CNullToStr(dt.Rows[i]["BatchNo"]).Replace("'", "''") + "' ";
            }

            // If any listed return is approved, nothing is deleted and the batch selects -2.
            // Otherwise the detail rows go before their headers, then the FreezeAmount decrements
            // computed earlier run, and the batch selects 100.
            string strSql = @"IF EXISTS (SELECT 1 FROM SH_Material_Returned WITH(NOLOCK) WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,',')) AND IsCheck=1)
                        BEGIN
	                        select -2
                        END
                        ELSE
                        BEGIN
	                        DELETE FROM dbo.SH_Material_Returned_Detail WHERE ReturnedID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,','))
	                        DELETE FROM dbo.SH_Material_Returned WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,','))
	                        "+backFreezAmountSql+@"
	                        select 100
                        END";
            ParameterList delPara = new ParameterList();
            delPara.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);
            dt = new DataTable();
            // The Code from Query is then overwritten by the first selected value, -2 or 100,
            // whenever the batch returns a row.
            rc =  DataSource.Query(strSql, delPara, dt);
            if (dt.Rows.Count > 0)
            {
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            if(rc.Code==-2)
            {
                rc.Summary="存在已审核的数据,不能删除！";
            }
            return rc;
        }
        /// <summary>
        /// 查询出入库单号
        /// </summary>
        /// <returns></returns>
        public DataTable QueryBillNo(string strWhere)
        {
            // The first half lists approved bills with outbound flags. The second half lists
            // approved inbound bills, except those whose BillNo appears as the BatchNo of a line
            // on an outbound bill. UNION also removes duplicate rows. Wrapping both halves as m
            // lets the department filter and strWhere refer to one set of column names.
            string strSQL = @"SELECT * FROM (
	                        SELECT a.ID,a.BillNo,b.AncestorName AS DepartmentName,a.StoreHouseID,a.UpdateDate,c.DepartmentID
	                        FROM SH_StoreHouseBill a WITH(nolock)
	                        LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
	                        LEFT JOIN dbo.SH_StoreHouse c WITH(NOLOCK) ON c.ID=a.StoreHouseID
	                        WHERE a.BusinessFlag IN('9005','9006','9007','9016','9017')						--出库
	                        AND a.IsCheck=1
	                        UNION             
	                        SELECT a.ID,a.BillNo,b.AncestorName AS DepartmentName,a.StoreHouseID,a.UpdateDate,c.DepartmentID
	                        FROM SH_StoreHouseBill a WITH(nolock)
	                        LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
	                        LEFT JOIN dbo.SH_StoreHouse c WITH(NOLOCK) ON c.ID=a.StoreHouseID
	                        LEFT JOIN (
		                        SELECT a.ID,a.BatchNo FROM dbo.SH_StoreHouseBillDetail a
		                        INNER JOIN SH_StoreHouseBill b ON a.StoreHouseBillID=b.ID
		                        WHERE b.BusinessFlag IN('9005','9006','9007','9016','9017')					--排除已出库的
	                        ) d ON d.BatchNo=a.BillNo
	                        WHERE a.BusinessFlag IN('9001','9003','9004','9011','9012','9020','9021')		--入库
	                        AND a.IsCheck=1 AND d.ID IS NULL
                        ) m where 1=1 ";
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            ParameterList para = null;
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                // The filter uses the store house's DepartmentID, carried out of the subquery as
                // m.DepartmentID.
                strSQL += " And m.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                para = new ParameterList();
                para.addParameter("@ManageDepartmentsID", SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            // In C#, concatenating null adds nothing, so a null strWhere leaves the query
            // unfiltered. Any text given must start with a space and AND.
            strSQL += strWhere;
            strSQL += " Order By m.UpdateDate DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, para, dt);
            return dt;
        }
        /// <summary>
        /// 退货审批
        /// </summary>
        /// <param name="returnID"></param>
        /// <param name="ischeck"></param>
        /// <returns></returns>
        public ReturnCode ReturnedBillCheck(Int64 returnID, int ischeck)
        {
            //参数
            ParameterList prams = new ParameterList();
            // CreateReturnBill calls this with IsCheck 1 right after saving a return.
            prams.addParameter("@ReturnID", SqlDbType.BigInt, 0, returnID);
            prams.addParameter("@IsCheck", SqlDbType.Int, 0, ischeck);
            // The acting user comes from SystemUsers.UserID rather than from a parameter.
            prams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_MaterialReturned_Check", prams);

            return rc;
        }
        /// <summary>
        /// 判断一张库单是否被退货过
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <returns></returns>
        public int IsRetunedBill(string StoreHouseBillID)
        {
            // Returns 1 when the bill's BillNo appears on any SH_Material_Returned row, approved
            // or not; otherwise 0.
            int returnFlag = 0;
            string strSql=@"SELECT * FROM dbo.SH_StoreHouseBill WITH(NOLOCK)
                           WHERE BillNo IN(SELECT BillNo FROM dbo.SH_Material_Returned WITH(NOLOCK))
                           AND ID="+PublicFuction.CNullToInt64(StoreHouseBillID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql,null,dt);
            if(dt.Rows.Count>0)
                returnFlag=1;
            return returnFlag;
        }
        /// <summary>
        /// 获取制定类型的库单
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetRKCKBillNo(string condition)
        {
            // condition is spliced in directly after IsCheck = 1, so it must begin with AND. It
            // may use the aliases c and d, which are joined only for that purpose.
            string strSql = @"
                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName,sh.StoreHouseName
                FROM SH_StoreHouseBill a WITH(NOLOCK)
                LEFT JOIN System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                LEFT JOIN System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                LEFT JOIN System_Users d WITH(NOLOCK) ON a.InOutUserID=d.UserID
                LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON a.StoreHouseID = sh.ID
                WHERE a.IsCheck = 1 
            " + condition;
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            ParameterList para = null;
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                strSql += " And sh.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                para = new ParameterList();
                para.addParameter("@ManageDepartmentsID", SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            strSql += " Order By a.UpdateDate DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);
            return dt;
        }
        /// <summary>
        /// 获取制定类型的退货库单
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetRKCKBillNoForTuiHuo(string condition)
        {
            // The first subquery sums the bill's line amounts, grouping so that a line with
            // several returns counts once. The second sums every returned amount against those
            // lines. Only bills where the first exceeds the second stay in the list. Example:
            // lines of 10 and 5, with returns of 4 and 3 on the first line, giving 15 - 7 = 8 > 0,
            // so the bill is kept.
            string strSql = @"
                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName
                FROM SH_StoreHouseBill a WITH(NOLOCK)
                LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                WHERE a.IsCheck = 1   and IsNULL(( select SUM(ISNULL(s1.Amount,0)) from (select r.StoreHouseBillDetailID,b.Amount from  SH_Material_Returned_Detail r
right join SH_StoreHouseBillDetail b on r.StoreHouseBillDetailID=b.id
 where b.StoreHouseBillID=a.ID group by r.StoreHouseBillDetailID,b.Amount) s1),0)-
 IsNULL(( select SUM(ISNULL(s1.Amount,0)) from (select r.StoreHouseBillDetailID,r.Amount from  SH_Material_Returned_Detail r
right join SH_StoreHouseBillDetail b on r.StoreHouseBillDetailID=b.id
 where b.StoreHouseBillID=a.ID) s1),0)>0
            " + condition;
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            ParameterList para = null;
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                // Here the department filter applies to b, the drawing department, not to the
                // store house's department as in the other list methods.
                strSql += " And b.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                para = new ParameterList();
                para.addParameter("@ManageDepartmentsID", SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            strSql += " Order By a.UpdateDate DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);
            return dt;
        }

        /// <summary>
        /// 取消入库前自动生成退货单
        /// </summary>
        /// <param name="OutBillID"></param>
        /// <returns></returns>
        public ReturnCode CreateReturnBill(Int64 OutBillID)
        {
            ReturnCode rc = new ReturnCode();
            // 100 stays the result only if every later step succeeds without replacing rc.
            rc.Code = 100;

            try
            {
                //查询费用已生成或退货单已创建的出库单明细
                string strSql = @"SELECT b.BillNo,a.ID AS BillDetailID,sm.MaterialCode,a.BatchNo,a.Amount,smr.ReturnBillNo FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                                    LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID
                                    LEFT JOIN dbo.SH_Material sm WITH(NOLOCK) ON a.MaterialID = sm.ID
                                    LEFT JOIN Wygl_Charge_SysSubject wcss WITH(NOLOCK) ON b.BusinessFlag = wcss.SubjectCode
                                    LEFT JOIN SH_Material_Returned_Detail smrd WITH(NOLOCK) ON a.ID = smrd.StoreHouseBillDetailID
                                    LEFT JOIN SH_Material_Returned smr WITH(NOLOCK) ON smrd.ReturnedID = smr.ID
                                WHERE wcss.IsDebit=1 AND b.BusinessFlag <> '9015' AND b.IsCheck=1 AND b.ID="+OutBillID;
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // If any line already carries a return number, the method stops with -100 and
                    // reports that number instead of creating a second return.
                    DataRow returnedRow = dt.Rows.Cast<DataRow>().FirstOrDefault(r => !string.IsNullOrEmpty(PublicFuction.CNullToStr(r["ReturnBillNo"])));
                    if (returnedRow != null)
                    {
                        rc.Code = -100;
                        rc.Summary = "已存在相应退货单："+PublicFuction.CNullToStr(returnedRow["ReturnBillNo"]);
                        return rc;
                    }
                    Int64 UserID = SystemUsers.UserID;//登录人
                    string returnOpDate = DateTime.Now.ToString("yyyy-MM-dd");
                    // Every row comes from the same bill, so the first row's BillNo serves for
                    // all.
                    string billNo = PublicFuction.CNullToStr(dt.Rows[0]["BillNo"]);
                    string BillDetails = "";
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each line contributes one entry in the format SaveMaterialReturned
                        // expects, returning the full line amount.
                        string billDetail = PublicFuction.CNullToStr(dr["BillDetailID"]) + "&" + PublicFuction.CNullToStr(dr["MaterialCode"]) + "&" + PublicFuction.CNullToStr(dr["BatchNo"]) + "&" + (PublicFuction.CNullToDec(dr["Amount"]).ToString())+"#";
                        BillDetails += billDetail;
                    }
                    BillDetails = BillDetails.Substring(0, BillDetails.Length - 1);
                    //保存退库单
                    rc = this.SaveMaterialReturned(0, billNo, returnOpDate, UserID.ToString(), "", BillDetails, UserID);

                    // A non-positive save code is returned unchanged, with ReturnData holding the
                    // prefixed number.
                    if(rc.Code>0)
                    {
                        string returnBillNo = rc.ReturnData.ToString();
                        // The prefixed number from SaveMaterialReturned is the only link back to
                        // the row the procedure inserted.
                        strSql="SELECT a.ID FROM SH_Material_Returned a WITH(NOLOCK) WHERE a.ReturnBillNo='"+returnBillNo+"'";
                        dt = new DataTable();
                        DataSource.Query(strSql, null, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Approval follows immediately. A negative approval result is returned
                            // in place of the save result, although the return row already exists.
                            ReturnCode checkRc = ReturnedBillCheck(PublicFuction.CNullToInt64(dt.Rows[0]["ID"]), 1);
                            if (checkRc.Code < 0)
                            {
                                return checkRc;
                            }
                            // On success, ReturnData switches from the return number to the new
                            // return's numeric ID.
                            rc.ReturnData = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                        }
                        else
                        {
                            rc.Code = -100;
                            rc.Summary = "退货单已生成，但退货单信息获取失败";
                        }
                    }
                }
                else
                {
                    rc.Code = -100;
                    rc.Summary = "未找到对应已审核的出库单，ID："+OutBillID;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is reported as -100 with the exception message.
                rc.Code = -100;
                rc.Summary = ex.Message;
            }

            return rc;
        }
    }
}
