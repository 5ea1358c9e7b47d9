/*
 * Builds and runs the customer search for the tenement module. A '§'-separated condition string is
 * parsed into control-name/value pairs, then turned into a recursive house CTE and a WHERE
 * fragment. These are wrapped into paged or counting SQL, or a WHERE text is handed to a stored
 * procedure. GetCustomer and GetCustomerCount share GetCteString, GetCustomeJoinSql and
 * GetConditionSql, so they describe the same customer set, one as a page and one as a total. Most
 * free-text values pass through ToSqlText and ID lists through ToSqlNumberList before being
 * spliced in. Phone-like columns of each result are decrypted in place before the table is
 * returned.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace WyglClass.Tenement
{
    public partial class CustomerInfo
    {
        /// <summary>
        /// 根据条件查询客户信息
        /// </summary>
        /// <param name="PageSize">每页显示行数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">查询条件</param>
        /// <param name="UserID">当前用户</param>
        /// <returns></returns>
        public DataTable GetCustomer(int PageSize, int CurrentPage, string Condition, string UserID)
        {
            // The whole batch runs as one command: fill #PageIndex with IDs, look up one main
            // house per customer, select the page, then drop both temp tables.
            StringBuilder sb = new StringBuilder();
            // IndexID numbers the matching customer IDs from 1 in insert order, and the ORDER BY
            // below makes that descending ID; the page is later cut by this number.
            sb.AppendLine("create table #PageIndex (IndexID int identity(1,1),iID BigInt)");
            // The CTE, if any, must sit right before the INSERT, because the condition SQL refers
            // to cte and a CTE is visible only to the statement that follows it. The leading
            // semicolon GetCteString writes ends the CREATE TABLE statement.
            sb.AppendLine(GetCteString(Condition));
            sb.AppendLine("insert into #PageIndex(iID)");
            sb.AppendLine(" select distinct dd.ID from(");
            // Each row carries the customer's effective department: the joined department's
            // DepartmentID, or else the customer's own DepartmentID, or -1 when that is null. The
            // outer DISTINCT collapses the repeated rows the relation joins can produce.
            sb.AppendLine("     select a.ID,CASE WHEN b.ID IS NULL THEN ISNULL(a.DepartmentID,'-1') ELSE b.DepartmentID END DepartmentID ");
            sb.AppendLine("     from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
            // The aliases added here (b, c, d, relation, cus, ind, y, ss) are the ones
            // GetConditionSql filters on, so the two fragments must be used together.
            sb.AppendLine(GetCustomeJoinSql());
            // where 1=1 lets every condition fragment start with ' and'.
            sb.AppendLine("where 1=1 ");
            sb.AppendLine(GetConditionSql(Condition, UserID, 0));
            sb.AppendLine(") dd");
            // The department-rights join is added only when all of these hold: the user ID is not
            // "1", system parameter 30255020 reads 0, and getManagerDepart returns something other
            // than empty or "0". Otherwise the ID list is not narrowed by department.
            if (UserID != "1")
            {
                string sParameterValueByEngineer = new SystemParamValue().getParamValue("30255020", "1");
                if (PublicFuction.CNullToInt(sParameterValueByEngineer) == 0)
                {
                    string strDeptID = this.getManagerDepart(UserID).Trim();
                    if (!strDeptID.Equals("0"))
                    {
                        if (!string.IsNullOrEmpty(strDeptID))
                        {
                            // Keeps only customers whose effective department is among those the
                            // function returns for this user. The user ID is checked as a number
                            // list first and becomes -1 if it is not numeric.
                            sb.AppendLine("INNER JOIN Fn_System_UserDepartmentRight_GetDepartmentID(" + ToSqlNumberList(UserID) + ") dr ON dr.DepartmentID=dd.DepartmentID");
                        }
                    }
                }
            }
            // This ORDER BY fixes the identity order in #PageIndex, so IndexID 1 is the highest
            // customer ID.
            sb.AppendLine("order by dd.ID desc");
            // For each customer in #PageIndex that has a current main house with a non-deleted
            // house row, keeps the highest such sales ID. This lets the page select below show at
            // most one main house per customer.
            sb.AppendLine("SELECT MAX(m.ID) SalesID INTO #TempSale FROM Wygl_Tenement_Sales m with(nolock)");
            sb.AppendLine("INNER JOIN Wygl_Tenement_CustomerInfo n WITH(NOLOCK) ON m.CustomerID=n.ID");
            sb.AppendLine("INNER JOIN #PageIndex p ON p.iID=n.ID");
            sb.AppendLine("inner join Crm_HouseInfo y with(nolock) On m.HouseID=Y.ID");
            sb.AppendLine("WHERE m.TenementStatus='1' AND m.IsMainHouse=1 and ISNULL(y.IsDelete,0)=0 ");
            sb.AppendLine("GROUP BY m.CustomerID,m.IsMainHouse,m.TenementStatus");
            // Columns chosen per customer kind: kind '1' takes ID number and customer code from
            // the individual row d, any other kind from the group row c.
            sb.AppendLine("select distinct A.ID,A.CustomerStatus,A.CustomerType,A.CustomerName,A.UpdateDate,A.CustomerKind,d.WorkPhone,d.HomePhone,d.MobilePhone,d.Birthday,c.LinkPhone,C.linkFax,C.LinkMobilePhone, f.UserName UpdateUserName,");
            sb.AppendLine("     case a.CustomerKind when '1' then '个人客户' else '企业客户' end KindName,");
            sb.AppendLine("     Case a.CustomerKind When '1' Then D.IDNumber  Else C.Licence End As IDNumber ,");
            sb.AppendLine("     case d.Gender when '1' then '男' when '0' then '女' else  '' end Gender, ");
            sb.AppendLine("     case a.IsIntrabranch when '1' then '是' else '否' end IsIntrabranchName,");
            sb.AppendLine("     Y.HouseName ,Y.ResKind,e.TenementStatus,Case a.CustomerKind When '1' Then d.CustomerCode  Else c.CustomerCode End CustomerCode,A.CW_Code,a.CustomerTaxCode");
            sb.AppendLine("from Wygl_Tenement_CustomerInfo a with(nolock) ");
            sb.AppendLine("left join Wygl_Tenement_GroupInfo c with(nolock) on a.ID=c.CustomerID");
            sb.AppendLine("left join Wygl_Tenement_IndividualInfo d with(nolock) on a.ID=d.CustomerID");
            sb.AppendLine("left join Wygl_Tenement_Sales ee with(nolock) on a.ID=ee.CustomerID and ee.TenementStatus='1' and ee.IsMainHouse=1 AND ee.id IN(SELECT SalesID FROM #TempSale)");
            sb.AppendLine("left join Crm_HouseInfo y with(nolock) On ee.HouseID=y.ID");
            // Sales rows with status '0' supply TenementStatus; a customer with none gets NULL
            // there.
            sb.AppendLine("left join Wygl_Tenement_Sales e with(nolock) on a.ID=e.CustomerID and e.TenementStatus='0'");
            sb.AppendLine("left join System_Users f with(nolock) on a.UpdateUserID=f.UserID");
            sb.AppendLine("join #PageIndex z on (a.ID=z.iID )");
            // Pages are zero-based: PageSize 20 and CurrentPage 2 select IndexID 41 to 60.
            sb.AppendLine("where z.IndexId between " + (PageSize * CurrentPage + 1) + " and " + (PageSize * (CurrentPage + 1)));
            sb.AppendLine("order by a.ID desc");
            // Both temp tables are dropped at the end of the batch, so the same connection can
            // create them again on the next call.
            sb.AppendLine("drop table #TempSale ");
            sb.AppendLine("drop table #PageIndex ");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // The stored phone columns are decrypted before returning, using the default column
            // list of DecryptPhone.
            return DecryptPhone(dt);
        }

        /// <summary>
        /// 根据查询条件查询客户数量
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public int GetCustomerCount(string Condition, string UserID)
        {
            // Builds the same filtered ID set as GetCustomer, without the temp tables, and counts
            // it, so the total matches the rows GetCustomer can page through.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetCteString(Condition));
            sb.AppendLine("select count(1) from ( ");
            sb.AppendLine(" select distinct dd.ID from(");
            sb.AppendLine("     select a.ID,CASE WHEN b.ID IS NULL THEN ISNULL(a.DepartmentID,'-1') ELSE b.DepartmentID END DepartmentID ");
            sb.AppendLine("     from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
            sb.AppendLine(GetCustomeJoinSql());
            sb.AppendLine("where 1=1 ");
            sb.AppendLine(GetConditionSql(Condition, UserID, 0));
            sb.AppendLine(") dd");
            // Same department-rights rule as GetCustomer; the two must change together or the
            // count and the pages disagree.
            if (UserID != "1")
            {
                string sParameterValueByEngineer = new SystemParamValue().getParamValue("30255020", "1");
                if (PublicFuction.CNullToInt(sParameterValueByEngineer) == 0)
                {
                    string strDeptID = getManagerDepart(UserID).Trim();
                    if (!strDeptID.Equals("0"))
                    {
                        if (!string.IsNullOrEmpty(strDeptID))
                        {
                            sb.AppendLine("INNER JOIN Fn_System_UserDepartmentRight_GetDepartmentID(" + ToSqlNumberList(UserID) + ") dr ON dr.DepartmentID=dd.DepartmentID");
                        }
                    }
                }
            }
            sb.AppendLine(") a");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // A count without GROUP BY yields one row, so Rows[0] is read without a check.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// Produces the leading recursive CTE named cte, or an empty string. With a txtHouseID
        /// condition the CTE starts from those house IDs. Otherwise it starts from the houses
        /// CRM_OperatorHouse lists for the current user, but only for a user other than ID 1 and
        /// with parameter 30255020 at 1. Either way, the recursive part adds every house whose
        /// ParentID is already in cte, so a house brings in all houses below it.
        /// </summary>
        private string GetCteString(string Condition)
        {
            StringBuilder sb = new StringBuilder();
            // ConvertCondition runs here and again in GetConditionSql on the same string, so both
            // see the same keys.
            Hashtable h = ConvertCondition(Condition);
            if (!PublicFuction.CNullToStr(h["txtHouseID"]).Equals(""))
            {
                //存在房间条件查询获取共有所有房间
                sb.AppendLine(";with cte as(");
                // A house ID list that is not a plain comma-separated integer list is replaced by
                // -1.
                sb.AppendLine("select ID from CRM_HouseInfo with(nolock) where id in (" + ToSqlNumberList(PublicFuction.CNullToStr(h["txtHouseID"])) + ")");
                sb.AppendLine("union all");
                sb.AppendLine("select a.ID from CRM_HouseInfo a with(nolock)");
                sb.AppendLine("inner join cte b on a.ParentID = b.ID)");
                sb.AppendLine("");
            }
            else
            {
                //不存在房间条件，管家仅获取人员房间
                if (!(SystemUsers.UserID == 1))
                {
                    string sParameterValueByEngineer = new SystemParamValue().getParamValue("30255020", "1");
                    if (PublicFuction.CNullToInt(sParameterValueByEngineer) == 1)
                    {
                        sb.AppendLine(";with cte as(");
                        sb.AppendLine("SELECT hi.ID FROM crm_houseinfo hi WITH(NOLOCK)");
                        sb.AppendLine("LEFT JOIN CRM_OperatorHouse oh WITH(NOLOCK) ON hi.ID = oh.HouseID");
                        // The operator code is compared with the numeric current user ID converted
                        // to text.
                        sb.AppendLine("WHERE oh.OperatorCode = " + PublicFuction.CNullToStr(SystemUsers.UserID));
                        sb.AppendLine("union all");
                        sb.AppendLine("select a.ID from CRM_HouseInfo a with(nolock)");
                        sb.AppendLine("inner join cte b on a.ParentID = b.ID)");
                        sb.AppendLine("");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 根据条件获取客户信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCustomerByAdvanced(int pageSize, int pageIndex, string condition, string orderby, string managerDepartmentIDs, out int totalCount, long houseID)
        {
            // Delegates with getMultiHouse set to 0.
            return GetCustomerByAdvanced(pageSize, pageIndex, condition, orderby, managerDepartmentIDs, out totalCount, 0, houseID);
        }

        /// <summary>
        /// 根据条件获取客户信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCustomerByAdvanced(int pageSize, int pageIndex, string condition, string orderby, string managerDepartmentIDs, out int totalCount, int getMultiHouse, long houseID)
        {
            // All search values go to Wygl_Tenement_GetCustomerByAdvanced as typed parameters; the
            // condition here is passed as WHERE text and is not parsed by ConvertCondition.
            ParameterList pList = new ParameterList();
            pList.addParameter("@WhereCondition", SqlDbType.NVarChar, 0, condition);
            pList.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderby);
            pList.addParameter("@PageIndex", SqlDbType.Int, 8, pageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 8, pageSize);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pList.addParameter("@GetMultiHouse", SqlDbType.Int, 8, getMultiHouse);
            // The user ID comes from the current SystemUsers, not from an argument.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dtCustomer = new DataTable();
            ReturnCode sysCode = DataSource.RunProc("Wygl_Tenement_GetCustomerByAdvanced", pList, dtCustomer);
            // The procedure's return code is used as the total row count.
            totalCount = sysCode.Code;
            return DecryptPhone(dtCustomer);
        }

        //拼接查询关联表
        private string GetCustomeJoinSql()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("     left join System_Department b with(nolock) on a.DepartmentID=b.ID");
            sb.AppendLine("     left join Wygl_Tenement_GroupInfo c with(nolock) on a.ID=c.CustomerID");
            sb.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on a.ID=d.CustomerID");
            // The relation joins can give one customer several rows, one per related customer; the
            // callers collapse them with DISTINCT on the ID.
            sb.AppendLine("     left join CRM_CustomerRelation relation with(nolock) on a.CustomerID=relation.CustomerID ");
            sb.AppendLine("     left join Wygl_Tenement_CustomerInfo cus with(nolock) on relation.AnotherCustomerID=cus.CustomerID ");
            sb.AppendLine("     left join Wygl_Tenement_IndividualInfo ind with(nolock) on cus.ID=ind.CustomerID");
            // This y is the customer's own HouseID, unlike the main-house y in GetCustomer's page
            // select.
            sb.AppendLine("     Left Join Crm_HouseInfo y with(nolock) On A.HouseID=Y.ID");
            // ss holds the customer's sales rows with status 1.
            sb.AppendLine("     Left Join Wygl_Tenement_Sales ss with(nolock) On ss.CustomerID=a.ID and ss.TenementStatus=1 ");
            return sb.ToString();
        }

        //转换查询条件
        public Hashtable ConvertCondition(string condition)
        {
            // The condition is a list of name=value pairs, each ended by '§'. For example,
            // "txtCustomerName=abc§CblStatus=1,3§" splits into "txtCustomerName=abc",
            // "CblStatus=1,3" and a final empty element.
            string[] c = condition.Split('§');
            Hashtable h = new Hashtable();
            // The last split element is skipped, so text after the final '§' is ignored; a pair is
            // read only if it ends with '§'.
            for (int i = 0; i < c.Length - 1; i++)
            {
                string cc = c[i];
                // Only the text between the first and second '=' is kept as the value, so a value
                // holding '=' is cut short; a segment with no '=' makes con[1] throw.
                string[] con = cc.Split('=');
                //1为控件名2为值
                if (con[0].Length > 0)
                {
                    // Hashtable.Add throws on a repeated control name; segments with an empty name
                    // are skipped.
                    h.Add(con[0], con[1]);
                }
            }
            return h;
        }

        //转义SQL字符串中的单引号
        private static string ToSqlText(string value)
        {
            // Doubles single quotes so a value stays inside its SQL string literal; null becomes
            // an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        //仅允许以逗号分隔的整数列表
        private static string ToSqlNumberList(string value)
        {
            // Passes a value only if it is one or more integers, optionally negative, separated by
            // commas with surrounding spaces allowed, e.g. " 3, -5,12 ". Anything else, including
            // null or an empty string, becomes "-1".
            return value != null && Regex.IsMatch(value, @"^\s*-?\d+\s*(,\s*-?\d+\s*)*$") ? value : "-1";
        }

        //编写查询语句
        private string GetConditionSql(string condition, string userId, int isDepartment)
        {
            // Returns a string of ' and ...' fragments, empty when no condition applies. The
            // fragments refer to aliases a, b, c, d, cus and ind from GetCustomeJoinSql and to cte
            // from GetCteString.
            string sSql = "";
            Hashtable h = ConvertCondition(condition);
            //客户编号
            if (PublicFuction.CNullToStr(h["txtCustomerID"]) != "")
            {
                sSql = sSql + " and a.CustomerID='" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerID"])) + "'";
            }
            //客户部门
            if (PublicFuction.CNullToStr(h["sDepartmentID"]) != "" && PublicFuction.CNullToStr(h["sDepartmentID"]) != "0")
            {
                // The chosen department IDs are extended with -1; a value of "0" adds no
                // department filter.
                sSql = sSql + " and b.DepartmentID IN (" + ToSqlNumberList(PublicFuction.CNullToStr(h["sDepartmentID"])) + ",-1)";
            }
            //姓名or客户名称
            if (PublicFuction.CNullToStr(h["txtCustomerName"]) != "")
            {
                // Matches the name either as a substring or exactly as a Unicode literal.
                sSql = sSql + " and (a.CustomerName like '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerName"])) + "%' or a.CustomerName=N'" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerName"])) + "')";
            }
            //登录名
            if (PublicFuction.CNullToStr(h["txtLogName"]) != "")
            {
                sSql = sSql + " and a.LogName like '%" + ToSqlText(PublicFuction.CNullToStr(h["txtLogName"])) + "%'";
            }
            //昵称
            if (PublicFuction.CNullToStr(h["txtNickName"]) != "")
            {
                sSql = sSql + " and a.NickName like '%" + ToSqlText(PublicFuction.CNullToStr(h["txtNickName"])) + "%'";
            }
            //纳税人识别号
            if (PublicFuction.CNullToStr(h["txtCustomerTaxCode"]) != "")
            {
                sSql = sSql + " and a.customerTaxCode like '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerTaxCode"])) + "%'";
            }
            //客户类型
            if (PublicFuction.CNullToStr(h["CblCustomerKind"]) != "")
            {
                // A comma list becomes a quoted IN list: "1,2" gives in ('1','2'). Quotes are
                // doubled before the commas are replaced, so the inserted quotes stay unescaped.
                sSql = sSql + " and a.CustomerKind in ('" + ToSqlText(PublicFuction.CNullToStr(h["CblCustomerKind"])).Replace(",", "','") + "')";
            }
            //是否行内员工
            string innerEmployeeParam = new SystemParamValue().getParamValue("30255025", "1");
            // The in-house-employee filter applies only when parameter 30255025 reads "1";
            // otherwise CblIsIntrabranch is ignored.
            if (innerEmployeeParam == "1")
            {
                if (PublicFuction.CNullToStr(h["CblIsIntrabranch"]) != "")
                {
                    sSql = sSql + " and a.IsIntrabranch in ('" + ToSqlText(PublicFuction.CNullToStr(h["CblIsIntrabranch"])).Replace(",", "','") + "')";
                }
            }
            //更新时间
            if (PublicFuction.CDateToStr(h["txtUpdateDateBegin"]) != "")
            {
                // Compares the date part of UpdateDate, written in style 120 as yyyy-mm-dd, with
                // the text from CDateToStr; both bounds are inclusive.
                sSql = sSql + " and convert(varchar(10),A.UpdateDate,120) >= '" + PublicFuction.CDateToStr(h["txtUpdateDateBegin"]) + "'";
            }
            if (PublicFuction.CDateToStr(h["txtUpdateDateEnd"]) != "")
            {
                sSql = sSql + " and convert(varchar(10),A.UpdateDate,120) <= '" + PublicFuction.CDateToStr(h["txtUpdateDateEnd"]) + "'";
            }
            //客户状态
            if (PublicFuction.CNullToStr(h["CblStatus"]) != "")
            {
                // Status 2 is excluded even when it is in the selected list.
                sSql = sSql + " and a.CustomerStatus in (" + ToSqlNumberList(PublicFuction.CNullToStr(h["CblStatus"])) + ") and a.CustomerStatus !=2";
            }
            //客户编号入口
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(h["txtCustomerCode"])))
            {
                // Matches the code on either the group row c or the individual row d, grouped in
                // one parenthesis.
                sSql = sSql + " AND (c.CustomerCode LIKE '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerCode"])) + "%'";
                sSql = sSql + " OR d.CustomerCode LIKE '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCustomerCode"])) + "%')";
            }
            //财务编号
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(h["txtCW_Code"])))
            {
                sSql = sSql + " AND a.CW_Code LIKE '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCW_Code"])) + "%'";
            }
            if (PublicFuction.CNullToStr(h["txtPhone"]) != "")
            {
                // One escaped value is searched in all six columns, OR-ed inside one parenthesis;
                // ISNULL turns missing numbers into '' so they simply fail to match.
                string sPhone = ToSqlText(PublicFuction.CNullToStr(h["txtPhone"]));
                sSql = sSql + " And ( \n "
                              + " Isnull(D.WorkPhone,'') like '%" + sPhone + "%' \n "
                              + " Or Isnull(D.HomePhone,'') like '%" + sPhone + "%' \n "
                              + " Or Isnull(D.MobilePhone,'') like '%" + sPhone + "%' \n "
                              + " Or Isnull(C.LinkPhone,'' )like '%" + sPhone + "%' \n "
                              + " Or Isnull(C.LinkFax,'') like '%" + sPhone + "%' \n "
                              + " Or Isnull(D.Pas,'') like '%" + sPhone + "%' \n "
                              + " ) \n ";
            }
            //客户类型
            if (PublicFuction.CNullToStr(h["CblCustomerType"]) != "")
            {
                // CustomerType is read as a string of flags, where position n holds '1' when type
                // n applies. Each digit 1 to 6 found anywhere in the selection adds a test on that
                // position. The first test opens the parenthesis and the rest are joined by OR.
                // For example, "1,3" gives And ( Substring(...,1,1)='1' OR Substring(...,3,1)='1'
                // ).
                string sCustomerType = "";
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("1") >= 0)
                {
                    sCustomerType += " And ( Substring(a.CustomerType,1,1)='1' ";
                }
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("2") >= 0)
                {
                    sCustomerType += sCustomerType.Equals("") ? " And ( " : " OR ";
                    sCustomerType += " Substring(a.CustomerType,2,1)='1' ";
                }
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("3") >= 0)
                {   
                    sCustomerType += sCustomerType.Equals("") ? " And ( " : " OR ";
                    sCustomerType += " Substring(a.CustomerType,3,1)='1' ";
                }
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("4") >= 0)
                {
                    sCustomerType += sCustomerType.Equals("") ? " And ( " : " OR ";
                    sCustomerType += " Substring(a.CustomerType,4,1)='1' ";
                }
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("5") >= 0)
                {
                    sCustomerType += sCustomerType.Equals("") ? " And ( " : " OR ";
                    // Type 5 also takes customers whose CustomerType has no '1' at all.
                    sCustomerType += " Substring(a.CustomerType,5,1)='1' or  charindex('1',a.CustomerType)='0' ";
                }
                if (PublicFuction.CNullToStr(h["CblCustomerType"]).IndexOf("6") >= 0)
                {
                    sCustomerType += sCustomerType.Equals("") ? " And ( " : " OR ";
                    sCustomerType += " Substring(a.CustomerType,6,1)='1' ";
                }
                // The closing parenthesis matches the one opened by the first selected type.
                sSql = sSql + sCustomerType + " ) \n ";
            }
            //卡号            
            if (PublicFuction.CNullToStr(h["txtCardNumber"]) != "")
            {
                sSql = sSql + " and a.CardNumber like '%" + ToSqlText(PublicFuction.CNullToStr(h["txtCardNumber"])) + "%'";
            }
            //车牌
            if (!PublicFuction.CNullToStr(h["txtCarNumber"]).Equals(""))
            {
                string sAutoNumber = ToSqlText(PublicFuction.CNullToStr(h["txtCarNumber"]));
                // A customer matches when any of its auto records holds the text in SiteID,
                // AutoID, AutoBodyID or AutoMotorID.
                sSql = sSql + " and a.ID IN ( Select CustomerID From Wygl_Tenement_AutoRecord WITH(NOLOCK) \n "
                                + " Where SiteID like '%" + sAutoNumber + "%' \n "
                                + " Or AutoID like '%" + sAutoNumber + "%' \n "
                                + " Or AutoBodyID like '%" + sAutoNumber + "%' \n "
                                + " Or AutoMotorID like '%" + sAutoNumber + "%' \n "
                                + " ) \n ";
            }
            //客户的房产信息————去掉已退租条款
            if (!PublicFuction.CNullToStr(h["txtHouseID"]).Equals(""))
            {
                // The two flags build an owner clause and a renter clause. Owner only gives (1=1
                // and TenementStatus='1') or (1=0), so only current owners match. Renter only
                // gives (1=0) or (1=1 and IsCeased='1'). With both checked, either clause can
                // match. With neither, (1=1) or (1=1) lets any customer linked to the houses
                // match.
                string tenementStr = PublicFuction.CNullToStr(h["ckbIsCurRenter"]).Equals("1") && !PublicFuction.CNullToStr(h["ckbIsCurOwner"]).Equals("1") ? "(1=0" : "(1=1";
                string rentStr = PublicFuction.CNullToStr(h["ckbIsCurOwner"]).Equals("1") && !PublicFuction.CNullToStr(h["ckbIsCurRenter"]).Equals("1") ? "(1=0" : "(1=1";
                if (PublicFuction.CNullToStr(h["ckbIsCurOwner"]).Equals("1"))
                {//客户当前是否是业主
                    tenementStr += " and TenementStatus='1'";  
                };
                if (PublicFuction.CNullToStr(h["ckbIsCurRenter"]).Equals("1"))
                {//客户当前是否是租客
                    rentStr += " and IsCeased='1'";
                }
                tenementStr += ")";
                rentStr += ")";

                // HouseID IN cte covers the chosen houses and every house below them; the ')'
                // added on the next line closes the IN subquery.
                sSql+= " and a.ID IN (SELECT ID FROM dbo.Wygl_Tenement_CustomerHouse_View WITH(NOLOCK) WHERE HouseID IN(SELECT ID FROM cte)" + " and (" + tenementStr + " or " + rentStr + ")";
                sSql += ")";
            }
            else if (!(SystemUsers.UserID == 1) && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30255020", "1")) == 1)
            {
                // cte holds the operator's houses, built by GetCteString.
                sSql += " and a.ID IN (SELECT ID FROM dbo.Wygl_Tenement_CustomerHouse_View WITH(NOLOCK) WHERE HouseID IN(SELECT ID FROM cte))";
            }
            //房间名称查询
            if (!PublicFuction.CNullToStr(h["txtHouseName"]).Equals(""))
            {
                // The house name goes through CStrToSqlStr rather than ToSqlText, and is searched
                // in ResID, ResName and HouseName.
                string sHouseID = PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(h["txtHouseName"]));
                // A customer matches through any sales or rent row whose house matches. The text
                // after -- on the Sales and RentMaster lines is a SQL line comment ending at the
                // \n, so those joins use only the customer ID.
                sSql = sSql + " and a.ID IN ( Select A.ID From Wygl_Tenement_CustomerInfo A WITH(NOLOCK) \n "
                                           + "Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.ID=S.CustomerID --And S.TenementStatus='1' \n "
                                           + "Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.ID=R.RentCustomerID --And R.IsCeased='1' \n "
                                           + "Where S.HouseID IN( Select ID From Crm_HouseInfo y WITH(NOLOCK) \n "
                                           + "	Where  ResID like  '%" + sHouseID + "%' Or ResName like  '%" + sHouseID + "%' Or HouseName like  '%" + sHouseID + "%'\n "
                                           + " ) \n "
                                           + " Or R.HouseID  IN( Select ID From Crm_HouseInfo y WITH(NOLOCK) \n "
                                           + "	Where ResID like  '%" + sHouseID + "%' Or ResName like  '%" + sHouseID + "%' Or HouseName like  '%" + sHouseID + "%' \n "
                                           + " ) \n "
                                           + " ) \n ";
            }
            //关系人
            if (PublicFuction.CNullToStr(h["txtRelationCustomer"]) != "")
            {
                string sRelationCustomer = ToSqlText(PublicFuction.CNullToStr(h["txtRelationCustomer"]));
                // cus is the related customer from the relation joins, so this keeps customers who
                // have a related customer with this name.
                sSql = sSql + " and cus.CustomerName like '%" + sRelationCustomer + "%' \n";
            }
            //关系人联系电话
            if (PublicFuction.CNullToStr(h["txtRelationCustomerPhone"]) != "")
            {
                string relationCustomerPhone = ToSqlText(PublicFuction.CNullToStr(h["txtRelationCustomerPhone"]));
                // Searches the related customer's individual phone columns and Pas.
                sSql = sSql + " and (ind.WorkPhone like '%" + relationCustomerPhone + "%' \n"
                               + "OR ind.HomePhone like '%" + relationCustomerPhone + "%' OR ind.MobilePhone like '%" + relationCustomerPhone + "%' \n"
                               + "OR ind.Pas like '%" + relationCustomerPhone + "%') \n";
            }
            //最后编辑人
            if (PublicFuction.CNullToStr(h["LastEditor"]) != "")
            {
                // The filter is switched on by the LastEditor key, while the user ID is read from
                // hidLastEditor; a missing or non-numeric value becomes -1.
                string LastEditor = ToSqlNumberList(PublicFuction.CNullToStr(h["hidLastEditor"]));
                sSql = sSql + " and a.UpdateUserID=" + LastEditor;
            }
            //生日提醒
            if (PublicFuction.CNullToStr(h["BirthDayType"]) != "")
            {
                var BirthDayType = ToSqlText(PublicFuction.CNullToStr(h["BirthDayType"]));
                // Keeps customers whose birthday, moved into the current year, falls from today up
                // to BirthDayType days ahead. Example: today is the 1st and the birthday is the
                // 5th of the same month, so the moved date is 4 days away; BirthDayType 7 matches
                // and 3 does not. Birthdays already past this year give a negative difference and
                // are left out.
                sSql = sSql + " and Exists (\r\n" +
                                "                            SELECT 1 FROM Wygl_Tenement_IndividualInfo T WITH(NOLOCK) \r\n" +
                                "                            WHERE DATEDIFF(day,GetDate(),DATEADD(year,(Year(GetDate())-Year(T.Birthday)),T.Birthday)) <= '" + BirthDayType +
                                "' AND DATEDIFF(day,GetDate(),DATEADD(year,(Year(GetDate())-Year(T.Birthday)),T.Birthday)) >= 0 \r\n                                and A.ID = T.CustomerID\r\n" +
                                "                            )";
            }
            return sSql;
        }

        /// <summary>
        /// Decrypts, in place, the columns whose names match the given list ignoring case, and
        /// returns the same table.
        /// </summary>
        public DataTable DecryptPhone(DataTable dtCustomer, string[] DecryptColumnNames)
        {
            string[] phoneFieldNames = DecryptColumnNames;

            // Slots stay null for list names with no matching column, and those null entries are
            // skipped below. Each stored name uses the list's spelling, not the column's own.
            string[] columnNames = new string[phoneFieldNames.Length];  //目前客户列表显示，只有手机号会解密的列,如果后面允许显示手机转成列名
            int iColumnPosition = 0;

            //查找具有phoneFields包含的列名
            foreach (DataColumn eachColumn in dtCustomer.Columns)
            {
                foreach (string eachPhone in phoneFieldNames)
                {
                    // Case-insensitive compare; break stops at the first list entry that matches,
                    // so one column takes one slot.
                    if (eachColumn.ColumnName.ToLower() == eachPhone.ToLower())
                    {
                        columnNames.SetValue(eachPhone, iColumnPosition++);
                        break;
                    }
                }
            }

            String strPhone;
            foreach (DataRow eachCustomer in dtCustomer.Rows)
            {
                strPhone = "";
                //对受影响的列的值进行依次解密
                foreach (string eachColumn in columnNames)
                {
                    if (!string.IsNullOrEmpty(eachColumn))
                    {
                        // DBNull and empty cells give an empty string here and are not passed to a
                        // decryptor.
                        if (!string.IsNullOrEmpty(eachCustomer[eachColumn].ToString()))
                        {
                            // A column named exactly "Phone" goes through DecryptLinkPhone; every
                            // other matched column goes through PublicFuction.Decrypt.
                            if (eachColumn == "Phone")
                                strPhone = DecryptLinkPhone(eachCustomer[eachColumn].ToString());
                            else
                                strPhone = PublicFuction.Decrypt(eachCustomer[eachColumn].ToString());

                            // An empty decryption result leaves the stored value unchanged.
                            if (!string.IsNullOrEmpty(strPhone))
                            { 
                                eachCustomer[eachColumn] = strPhone;
                            }
                        }
                    }
                }

                
            }
        

            return dtCustomer;
        }

        public DataTable DecryptPhone(DataTable dtCustomer)
        {

            // Default list of phone-like columns, used by GetCustomer and GetCustomerByAdvanced.
            string[] DecryptColumnNames = { "MobilePhone", "WorkPhone", "HomePhone", "Phone", "Fax", "Pas", "LinkMobilePhone", "LinkPhone", "LinkMobilePhone" };

            return DecryptPhone(dtCustomer, DecryptColumnNames);

        }

        /// <summary>
        /// 销售模块敏感手机字段显示规则
        /// </summary>
        public DataTable DecryptPhoneForSales(DataTable dtCustomer)
        {

            // Column names found in sales result tables, including Chinese column captions;
            // matching ignores case.
            string[] DecryptColumnNames = { "MobilePhone", "CustomerMPhone", "MPhone", "手机1", "手机2", "手机3", "手机号码", "ReferrerMobilePhone", "CustomerMobilePhone", "CustomerMobile" };

            return DecryptPhone(dtCustomer, DecryptColumnNames);
        }

        public string EncryptPhoneForSales(string phone)
        {
            // Encrypts a non-empty phone only when IsPhoneNumberEncrypt is true; otherwise the
            // value comes back as given, including null or empty.
            return IsPhoneNumberEncrypt == true && !String.IsNullOrEmpty(phone) ? PublicFuction.Encrypt(phone) : phone;
        }
    }
}
