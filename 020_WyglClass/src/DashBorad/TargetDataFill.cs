/*
 * Reads and writes target fill records, each stored as a header row in Target_Data_List with item
 * rows in Target_Data_Detail. Each header is keyed by a period (a year plus a month or a quarter)
 * and by one organisational level. Each method builds its own ParameterList and SQL text and runs
 * it through DataSource, so the methods share no state except the current user read from
 * SystemUsers.UserID. GetTargetItemList merges the item catalogue with any saved details to form
 * an entry grid, and doSave hands the edited grid to a stored procedure. The remaining readers
 * return saved headers, with the list and export queries limited to departments the user has
 * rights to.
 */
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace WyglClass.DashBorad
{
    public class TargetDataFill
    {

        /// <summary>
        /// 获取所有指标项列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetTargetItemInfo()
        {
            var dt = new DataTable();
            // Returns the item-type catalogue (parameter type 90001560) in display order. The
            // export query uses the same parameter type to name each detail's TargetType.
            string strSql = "SELECT ParamValue,ParamValueName FROM dbo.System_ParamValue WHERE ParamTypeID='90001560' ORDER BY OrderId";
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取指标项列表
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="departmentID"></param>
        /// <param name="companyID"></param>
        /// <param name="groupID"></param>
        /// <param name="fillData"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public DataTable GetTargetItemList(string houseID, string departmentID, string companyID, string groupID, string fillData, int reportType)
        {
            // reportType decides how fillData is parsed. 0 reads the year from characters 0–3 and
            // a two-digit month from characters 5–6. 2 reads the year and a one-digit quarter from
            // character 5. Any other value treats the whole string as a year. Parts that are not
            // parsed stay 0. A string shorter than the chosen substring makes Substring throw
            // ArgumentOutOfRangeException, and a null fillData throws in the first two branches.
            int fillYear = 0, fillMonth = 0, fillQuarter = 0;
            if (reportType == 0)
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillMonth = PublicFuction.CNullToInt(fillData.Substring(5, 2));
            }
            else if (reportType == 2)
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillQuarter = PublicFuction.CNullToInt(fillData.Substring(5, 1));
            }
            else
            {
                fillYear = PublicFuction.CNullToInt(fillData);
            }
            var pList = new ParameterList();
            // houseID goes through CNullToInt64 before binding, to be compared with
            // ISNULL(PrecinctID,0) below.
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToInt64(houseID));
            pList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID);
            pList.addParameter("@CompanyID", SqlDbType.VarChar, 0, companyID);
            pList.addParameter("@GroupID", SqlDbType.VarChar, 0, groupID);
            pList.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            pList.addParameter("@FillYear", SqlDbType.Int, 0, fillYear);
            pList.addParameter("@FillMonth", SqlDbType.Int, 0, fillMonth);
            pList.addParameter("@FillQuarter", SqlDbType.Int, 0, fillQuarter);
            StringBuilder strSql = new StringBuilder();
            // The batch first resolves the current header for the period into @TargetID and then
            // lists catalogue items against it. The conditional AND lines below all extend the
            // WHERE of this first SELECT, so they must be appended before the ISNULL assignment
            // line.
            strSql.AppendLine("DECLARE @TargetID BIGINT");
            // If several current headers match, the assignment SELECT leaves @TargetID holding the
            // ID of one of them. If none match, it stays NULL.
            strSql.AppendLine("SELECT @TargetID = ID FROM Target_Data_List WHERE FillYear=@FillYear AND FillMonth=@FillMonth AND ReportType=@ReportType AND IsCurrent=1");
            if (reportType == 2)//填报类型为季报
            {
                // For quarterly reports fillMonth stays 0, so the header must also have FillMonth
                // 0 in addition to the matching quarter.
                strSql.AppendLine("AND ISNULL(FillQuarter,0)=@FillQuarter");
            }
            // Only one level filter is applied, taken from the first non-empty value of houseID,
            // departmentID, companyID and groupID in that order. Each is paired with its
            // TargetLevel code (3, 0, 1 and 2). With all four empty, the header is matched on
            // period and report type alone.
            if (!string.IsNullOrEmpty(houseID))
            {
                strSql.AppendLine("AND ISNULL(TargetLevel,0)=3 AND ISNULL(PrecinctID,0)=@HouseID");
            }
            else if (!string.IsNullOrEmpty(departmentID))
            {
                strSql.AppendLine("AND ISNULL(TargetLevel,0)=0 AND DepartmentID=@DepartmentID");
            }
            else if (!string.IsNullOrEmpty(companyID))
            {
                strSql.AppendLine("AND ISNULL(TargetLevel,0)=1 AND ISNULL(CompanyID,'')=@CompanyID");
            }
            else if (!string.IsNullOrEmpty(groupID))
            {
                strSql.AppendLine("AND ISNULL(TargetLevel,0)=2 AND ISNULL(GroupID,'')=@GroupID");
            }
            // A missing header becomes 0, so the LEFT JOIN finds no details. Every catalogue item
            // then comes back with DetailID 0 and empty target values.
            strSql.AppendLine("SELECT @TargetID=ISNULL(@TargetID,0)");
            strSql.AppendLine("SELECT @TargetID AS TargetID,ISNULL(b.ID,0) AS DetailID,a.ParamValueID,");
            // Each CASE uses the saved detail value when it is non-empty. Otherwise it falls back
            // to the catalogue's ParamValue or ParamValueName, or to an empty string, so unsaved
            // items still appear as blank grid rows.
            strSql.AppendLine("CASE WHEN ISNULL(b.TargetType,0) <> 0 THEN b.TargetType ELSE a.ParamValue END TargetType,");
            strSql.AppendLine("CASE WHEN ISNULL(b.TargetItem,'') <> '' THEN b.TargetItem ELSE a.ParamValueName END TargetItem,");
            strSql.AppendLine("CASE WHEN ISNULL(b.ShouldTarget,'') <> '' THEN b.ShouldTarget ELSE '' END ShouldTarget,");
            strSql.AppendLine("CASE WHEN ISNULL(b.ActualTarget,'') <> '' THEN b.ActualTarget ELSE '' END ActualTarget,");
            strSql.AppendLine("CASE WHEN ISNULL(b.Unit,'') <> '' THEN b.Unit ELSE '' END Unit,a.ParamText");
            strSql.AppendLine("FROM System_ParamValue a");
            // Details are matched on both type and item name, so a detail whose TargetItem no
            // longer equals a catalogue name is not shown.
            strSql.AppendLine("LEFT JOIN Target_Data_Detail b ON a.ParamValue=b.TargetType AND a.ParamValueName=b.TargetItem AND b.TargetID=@TargetID");
            // Catalogue rows come from parameter type 90001555, one output row per entry, grouped
            // by type and then by display order.
            strSql.AppendLine("WHERE a.ParamTypeID=90001555 ");
            strSql.AppendLine("ORDER BY a.ParamValue,a.OrderId");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);

            return dt;
        }

        /// <summary>
        /// 获取保存记录列表
        /// </summary>
        /// <param name="pageSize">页显示记录数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件组合</param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetTargetDataList(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // condition is parsed into a Hashtable keyed by parameter names such as @DepartmentID.
            // Each value passes through a CNullTo helper before use.
            var hash = PublicFunction.Str2HashTable(condition);
            var userID = SystemUsers.UserID;
            string departmentID = PublicFuction.CNullToStr(hash["@DepartmentID"]);
            string groupID = PublicFuction.CNullToStr(hash["@GroupID"]);
            string companyID = PublicFuction.CNullToStr(hash["@CompanyID"]);
            long houseID = PublicFuction.CNullToInt64(hash["@HouseID"]);
            string fillDate = PublicFuction.CNullToStr(hash["@FillDate"]);
            int reportType = PublicFuction.CNullToInt(hash["@ReportType"]);

            ParameterList pList = new ParameterList();
            // The user ID selects the rows copied into #TempID, the set of department IDs this
            // user has rights to, which is built in the outer batch below.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);

            StringBuilder strSql = new StringBuilder();
            // RowIndex numbers the filtered rows by header ID, and paging below selects on it.
            strSql.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY a.ID) RowIndex,a.ID,");
            if (reportType == 2)
            {
                // For quarterly reports the YearMonth column shows the quarter padded to two
                // digits (quarter 3 becomes '03'). Otherwise it shows the padded month.
                strSql.AppendLine("CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillQuarter),2) AS YearMonth,");
            }
            else
            {
                strSql.AppendLine("CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillMonth),2) AS YearMonth,");
            }
            strSql.AppendLine("b.AncestorName DepartmentName,c.AncestorName AS CompanyName,d.AncestorName AS GroupName,h.HouseName,");
            strSql.AppendLine("a.ReportType,a.Remark,a.UserName,a.CreateTime,a.TargetLevel,t.DepartmentID,a.FillYear FROM Target_Data_List a ");
            strSql.AppendLine("LEFT JOIN dbo.System_Department b ON b.DepartmentID=a.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department c ON c.DepartmentID=a.CompanyID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department d ON d.DepartmentID=a.GroupID");
            strSql.AppendLine("LEFT JOIN dbo.CRM_HouseInfo h ON h.ID=a.PrecinctID");
            // t resolves the department that owns the house. A house-level record is therefore
            // visible through the house's department as well as through its own department,
            // company or group columns.
            strSql.AppendLine("LEFT JOIN dbo.System_Department t ON t.ID=h.DepartmentID");
            // Only non-system, current headers are listed, and only if their department, company,
            // group or house department appears in #TempID.
            strSql.AppendLine("WHERE ISNULL(IsSystem,0)=0 AND IsCurrent=1");
            strSql.AppendLine("AND (ISNULL(a.DepartmentID,'') IN(SELECT DepartmentID FROM #TempID)");
            strSql.AppendLine("OR ISNULL(a.CompanyID,'') IN(SELECT DepartmentID FROM #TempID)");
            strSql.AppendLine("OR ISNULL(a.GroupID,'') IN(SELECT DepartmentID FROM #TempID)");
            strSql.AppendLine("OR ISNULL(t.DepartmentID,'') IN(SELECT DepartmentID FROM #TempID))");
            // Each optional filter binds its parameter only when its clause is appended, so the
            // SQL never references an unbound name.
            if (houseID > 0)
            {
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
                strSql.AppendLine("AND a.PrecinctID=@HouseID");
            }
            if (!string.IsNullOrEmpty(departmentID))
            {
                pList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID);
                strSql.AppendLine("AND ISNULL(a.DepartmentID,'')=@DepartmentID");
            }
            if (!string.IsNullOrEmpty(companyID))
            {
                pList.addParameter("@CompanyID", SqlDbType.VarChar, 0, companyID);
                strSql.AppendLine("AND ISNULL(a.CompanyID,'')=@CompanyID");
            }
            if (!string.IsNullOrEmpty(groupID))
            {
                pList.addParameter("@GroupID", SqlDbType.VarChar, 0, groupID);
                strSql.AppendLine("AND ISNULL(a.GroupID,'')=@GroupID");
            }
            pList.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            strSql.AppendLine("AND ISNULL(a.ReportType,0)=@ReportType ");

            // An empty fillDate leaves the period unfiltered. Parsing follows the same cases as
            // GetTargetItemList. The month stays 0 for quarterly and yearly types, and the
            // appended clauses compare FillMonth with that value.
            if (!string.IsNullOrEmpty(fillDate))
            {
                int fillYear = 0, fillMonth = 0, fillQuarter = 0;
                if (reportType == 0)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillMonth = PublicFuction.CNullToInt(fillDate.Substring(5, 2));
                }
                else if (reportType == 2)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillQuarter = PublicFuction.CNullToInt(fillDate.Substring(5, 1));
                }
                else
                {
                    fillYear = PublicFuction.CNullToInt(fillDate);
                }
                pList.addParameter("@FillYear", SqlDbType.Int, 0, fillYear);
                pList.addParameter("@FillMonth", SqlDbType.Int, 0, fillMonth);
                pList.addParameter("@FillQuarter", SqlDbType.Int, 0, fillQuarter);
                if (reportType == 2) //填报类型为季报
                {
                    strSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth AND Isnull(a.FillQuarter,0)=@FillQuarter ");
                }
                else
                {
                    strSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth");
                }
            }

            DataSet dsReturn = new DataSet();
            // currentPage is zero-based. With pageSize 20, page 0 covers RowIndex 1–20 and page 2
            // covers 41–60. Both bounds are integers computed here and concatenated into the SQL.
            int startIndex = currentPage * pageSize + 1;
            int endIndex = (currentPage + 1) * pageSize;
            StringBuilder tsql = new StringBuilder();            
            // #TempID must exist before both SELECTs that read it and is dropped at the end of the
            // same batch. This is why the filter query is wrapped in this batch rather than run on
            // its own.
            tsql.AppendLine("SELECT DepartmentID INTO #TempID FROM System_UserDepartmentRight WHERE UserID=@UserID");
            tsql.AppendLine("SELECT * FROM (");
            tsql.AppendLine(strSql.ToString());
            tsql.AppendLine(") t");
            tsql.AppendLine("WHERE t.RowIndex BETWEEN " + startIndex + " AND " + endIndex);
            // The second result set counts all filtered rows without paging, to fill totalCount.
            tsql.AppendLine("SELECT COUNT(*) CNT FROM (");
            tsql.AppendLine(strSql.ToString());
            tsql.AppendLine(") t");
            tsql.AppendLine("DROP TABLE #TempID");
            DataSource.QueryDataSet(tsql.ToString(), pList, dsReturn);
            // Tables[1] holds the count and Tables[0] the requested page, following the order of
            // the SELECTs in the batch.
            totalCount = PublicFuction.CNullToInt(dsReturn.Tables[1].Rows[0][0]);
            return dsReturn.Tables[0];
        }

        /// <summary>
        /// 保存指标信息
        /// </summary>
        /// <param name="targetID">指标ID</param>
        /// <param name="houseID">房屋ID</param>
        /// <param name="departmentID">部门ID</param>
        /// <param name="companyID">公司ID</param>
        /// <param name="groupID">集团ID</param>
        /// <param name="fillData">填报日期</param>
        /// <param name="remark">备注</param>
        /// <param name="saveList">保存指标项信息列表</param>
        /// <param name="reportType">填报类型</param>
        /// <returns></returns>
        public ReturnCode doSave(long targetID, string houseID, string departmentID, string companyID, string groupID, string fillData, string remark, string saveList, int reportType)
        {
            // Period parsing follows the same three reportType cases as GetTargetItemList.
            int fillYear = 0, fillMonth = 0, fillQuarter = 0;
            if (reportType == 0)
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillMonth = PublicFuction.CNullToInt(fillData.Substring(5, 2));
            }
            else if (reportType == 2)
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillQuarter = PublicFuction.CNullToInt(fillData.Substring(5, 1));
            }
            else
            {
                fillYear = PublicFuction.CNullToInt(fillData);
            }
            // All arguments are forwarded to the stored procedure BI_TargetData_Save, including
            // the raw saveList string and the current user ID, and its ReturnCode is returned
            // unchanged.
            var pList = new ParameterList();
            pList.addParameter("@TargetID", SqlDbType.BigInt, 0, targetID);
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToInt64(houseID));
            pList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID);
            pList.addParameter("@CompanyID", SqlDbType.VarChar, 0, companyID);
            pList.addParameter("@GroupID", SqlDbType.VarChar, 0, groupID);
            pList.addParameter("@FillYear", SqlDbType.Int, 0, fillYear);
            pList.addParameter("@FillMonth", SqlDbType.Int, 0, fillMonth);
            pList.addParameter("@FillQuarter", SqlDbType.Int, 0, fillQuarter);
            pList.addParameter("@Remark", SqlDbType.VarChar, 0, remark);
            pList.addParameter("@SaveList", SqlDbType.VarChar, 0, saveList);
            pList.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            ReturnCode retCode = DataSource.RunProc("BI_TargetData_Save", pList);

            return retCode;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="targetIDs">ID字符串</param>
        /// <returns></returns>
        public ReturnCode doDelete(string targetIDs)
        {
            var pList = new ParameterList();
            // targetIDs is a comma-separated list of IDs. dbo.f_splitstr splits it on the server,
            // and the IDs are read from its F1 column.
            pList.addParameter("@TargetIDs", SqlDbType.VarChar, 0, targetIDs);
            StringBuilder strSql = new StringBuilder();
            // Detail rows are deleted before their headers, within the same batch.
            strSql.AppendLine("DELETE From Target_Data_Detail WHERE TargetID IN(Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            strSql.AppendLine("DELETE From Target_Data_List WHERE ID IN (Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            ReturnCode retCode = DataSource.Execute(strSql.ToString(), pList);
            return retCode;
        }

        /// <summary>
        /// 根据保存ID获取指标项列表
        /// </summary>
        /// <param name="targetID"></param>
        /// <returns></returns>
        public DataTable GetTargetItemListByID(long targetID)
        {
            var pList = new ParameterList();
            pList.addParameter("@TargetID", SqlDbType.BigInt, 0, targetID);            
            StringBuilder strSql = new StringBuilder();
            // Returns the saved header for one ID, with department, company, group and house names
            // resolved by LEFT JOINs. A missing name therefore gives NULL rather than dropping the
            // row, and an unknown ID gives an empty table.
            strSql.AppendLine("SELECT b.AncestorName DepartmentName,c.AncestorName AS CompanyName,d.AncestorName AS GroupName,");
            strSql.AppendLine("h.HouseName,a.Remark,a.FillYear,a.FillMonth,a.FillQuarter,a.TargetLevel,");
            strSql.AppendLine("a.PrecinctID,a.DepartmentID,a.CompanyID,a.GroupID,a.ReportType");            
            strSql.AppendLine("FROM Target_Data_List a");
            strSql.AppendLine("LEFT JOIN dbo.System_Department b ON b.DepartmentID=a.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department c ON c.DepartmentID=a.CompanyID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department d ON d.DepartmentID=a.GroupID");
            strSql.AppendLine("LEFT JOIN dbo.CRM_HouseInfo h ON h.ID=a.PrecinctID");
            strSql.AppendLine("WHERE a.ID=@TargetID");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt;
        }

        /// <summary>
        /// 获取指标填报数据用于导出
        /// </summary>
        /// <param name="departmentID">机构ID</param>
        /// <param name="fillDate">填报日期</param>
        /// <param name="reportType">填报类型</param>
        /// <param name="IDList"></param>
        /// <returns></returns>
        public DataTable GetTargetDataListToExcel(string departmentID, string fillDate, int reportType, string IDList)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            StringBuilder strSql = new StringBuilder();
            // The column aliases are the Chinese headers used in the exported sheet. The period
            // column formats month, quarter or year according to each row's ReportType.
            strSql.AppendLine("SELECT a.DepartmentName AS '单位名称',");
            strSql.AppendLine("CASE WHEN a.ReportType=0 THEN CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillMonth),2) WHEN a.ReportType=2 THEN CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillQuarter),2) ELSE CONVERT(VARCHAR(10),a.FillYear) END AS '指标年月',");
            strSql.AppendLine("p1.ParamValueName AS '指标项类型',c.TargetItem AS '指标项', ");
            strSql.AppendLine("c.Unit AS '指标单位',c.ShouldTarget AS '目标值',c.ActualTarget AS '实际值',");
            strSql.AppendLine("CASE WHEN a.ReportType=0 THEN '月报' WHEN a.ReportType=2 THEN '季报' ELSE '年报' END AS '填报类型'");
            strSql.AppendLine("FROM Target_Data_List a ");
            // The INNER JOIN yields one row per detail item and drops headers that have no
            // details.
            strSql.AppendLine("INNER JOIN dbo.Target_Data_Detail c ON a.ID=c.TargetID");
            strSql.AppendLine("LEFT JOIN System_UserDepartmentRight b ON a.DepartmentID=b.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_ParamValue p1 ON p1.ParamTypeID='90001560' AND p1.ParamValue=c.TargetType");
            // Filtering on b.UserID after the LEFT JOIN keeps only headers whose DepartmentID is
            // among the user's department rights, and only those with IsSave=1.
            strSql.AppendLine("WHERE a.IsSave=1 and b.UserID=@UserID");
            // When IDList is given, the output is limited to those comma-separated header IDs.
            if (!string.IsNullOrEmpty(IDList))
            {
                pList.addParameter("@TargetIDs", SqlDbType.VarChar, 0, IDList);
                strSql.AppendLine(" AND a.ID in(Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            }
            if (!string.IsNullOrEmpty(departmentID))
            {
                pList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID);
                strSql.AppendLine("AND a.DepartmentID=@DepartmentID");
            }
            // The report type is filtered only when it is not 2. For 2, headers of any report type
            // pass this step.
            if (reportType != 2)
            {
                pList.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
                strSql.AppendLine("AND ISNULL(a.ReportType,0)=@ReportType ");
            }
            // Here reportType 1 is the year-only case, and any value other than 0, 1 or 2 leaves
            // every part 0. FillMonth is always compared, while the quarter is compared only for
            // type 2.
            if (!string.IsNullOrEmpty(fillDate))
            {
                int fillYear = 0, fillMonth = 0, fillQuarter = 0;
                if (reportType == 0)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillMonth = PublicFuction.CNullToInt(fillDate.Substring(5, 2));
                }
                else if (reportType == 1)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate);
                }
                else if (reportType == 2)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillQuarter = PublicFuction.CNullToInt(fillDate.Substring(5, 1));
                }
                pList.addParameter("@FillYear", SqlDbType.Int, 0, fillYear);
                pList.addParameter("@FillMonth", SqlDbType.Int, 0, fillMonth);
                strSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth ");
                if (reportType == 2) //填报类型为季报
                {
                    pList.addParameter("@FillQuarter", SqlDbType.Int, 0, fillQuarter);
                    strSql.AppendLine("AND Isnull(a.FillQuarter,0)=@FillQuarter ");
                }
            }
            // Rows are ordered by header and then by detail, so each header's items stay together
            // in the export.
            strSql.AppendLine("ORDER BY a.ID,c.ID");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt;
        }
    }
}
