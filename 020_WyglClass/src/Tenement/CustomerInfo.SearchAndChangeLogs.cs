/*
 * Reads and writes customer records through COSystemLib.DataSource, mostly as parameterized SQL
 * text built in place and sometimes as stored procedures. The paged customer search and its count
 * build the same two filter fragments over the same union of pending-audit rows and live customer
 * rows, so the two must change together. The work and requirement readers choose the audit tables
 * when the given audit ID exists and fall back to the live tables otherwise. Several methods
 * insert rows into the customer change log, taking the customer name from the customer table or
 * from arguments. The change-log and merge-log readers page with a two-statement batch whose
 * second result table holds the unpaged total.
 */
using System;
using System.Text;
using COSystemLib.Base;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
namespace WyglClass.Tenement
{
    public partial class CustomerInfo
    {
        /// <summary>
        /// 客户查询列表
        /// </summary>
        /// <param name="QueryContent"></param>
        /// <returns></returns>
        public DataTable SearchCustomerList(int QueryType, string QueryContent, string HouseName, int PageIndex, int PageSize)
        {
            //Sql 按页
            int Start = 1;
            int End = 0;
            string PageSql = string.Empty;
            // PageIndex is 1-based and the window is inclusive on Row. Example: PageIndex 3 with
            // PageSize 20 gives Start 41 and End 60. PageIndex 1 gives rows 1 to 20. PageIndex 0
            // leaves End at 0, so BETWEEN 1 AND 0 returns no rows.
            if (PageIndex > 1)
            {
                Start = (PageIndex - 1) * PageSize + 1;
                End = (PageIndex * PageSize);
            }
            else
            {
                End = (PageIndex * PageSize);
            }
            // This WHERE applies to the outermost derived table n4, where Row is numbered over the
            // whole filtered union, so paging happens after filtering and ordering.
            PageSql = string.Format(" WHERE Row BETWEEN {0} AND {1}  \n", Start, End);
            DataTable dt_Owner = new DataTable();
            try
            {
                // Two fragments are needed because the pending-audit half and the live half expose
                // the same fields under different aliases. Each fragment is appended to one half's
                // WHERE clause and must therefore begin with "and".
                string strSql_CustomerAudit = string.Empty;
                string strSql = string.Empty;
                // A QueryType outside 1 to 4 leaves both fragments empty, so only the building
                // filter below, if any, narrows the rows.
                switch (QueryType)
                {
                    case 1://姓名
                        // Both halves use a contains match through the parameter. In the live
                        // half, alias a is the customer table, which holds the name.
                        strSql_CustomerAudit = "and a.CustomerName LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and a.CustomerName LIKE '%'+@QueryContent+'%' \n";
                        break;
                    case 2://性别
                        // QueryContent holds the gender word here: the male word maps to stored
                        // '1' and the female word to '0'.
                        if (QueryContent == "男")
                        {
                            strSql_CustomerAudit = "and a.Gender='1' \n";
                            strSql = "and b.Gender='1' \n";
                        }
                        else if (QueryContent == "女")
                        {
                            strSql_CustomerAudit = "and a.Gender='0' \n";
                            strSql = "and b.Gender='0' \n";
                        }
                        else
                        {
                            strSql_CustomerAudit = "and a.Gender='0' \n";
                            strSql = "and b.Gender=@QueryContent \n";
                        }
                        break;
                    case 3://手机
                        // In the audit half the phone is on the audit customer row (a); in the
                        // live half it is on the individual-info row (b).
                        strSql_CustomerAudit = "and a.MobilePhone LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and b.MobilePhone LIKE '%'+@QueryContent+'%' \n";
                        break;
                    case 4://房产信息
                        // In the audit half b is the house-audit row, and in the live half d is
                        // the house table, so each half filters on the house it joined.
                        strSql_CustomerAudit = "and b.HouseName LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and d.HouseName LIKE '%'+@QueryContent+'%' \n";
                        break;
                }
                //楼栋查询
                if (!string.IsNullOrEmpty(HouseName))
                {
                    // The building filter requires the building name to appear as a whole segment
                    // followed by "->". Example: the stored name "B1->0101" with HouseName "B1"
                    // becomes '|B1->0101', which matches '%|B1->%'. "AB1->0101" does not match,
                    // because the leading '|' anchors the start of the segment.
                    strSql_CustomerAudit = strSql_CustomerAudit + "and '|'+b.HouseName LIKE '%|'+@HouseName+'->%' \n";
                    strSql = strSql + "and '|'+d.HouseName LIKE '%|'+@HouseName+'->%' \n";
                }
                // The inner nn query keeps one row per pending audit record (AuditState 0). Among
                // that record's type-1 house-audit rows, it picks the one with the smallest Flag;
                // because of the LEFT JOIN, a record without houses still yields one row with a
                // null house. The live half yields one row per sale with TenementStatus '1' on a
                // house whose ResKind is 5, 6 or 7. UNION ALL keeps both sets as they are, and
                // live rows report CustomerAuditID 0. Rows are numbered by CustomerID, HouseID and
                // CustomerAuditID, all descending.
                string SQL = "SELECT * FROM \n" +
                " ( \n" +
                " SELECT ROW_NUMBER() OVER(ORDER BY n3.CustomerID DESC,n3.HouseID DESC,n3.CustomerAuditID DESC) AS Row,* FROM \n" +
                " ( \n" +
                " SELECT CustomerID,CustomerName,Gender,MobilePhone,Address,HouseID,CustomerAuditID FROM \n" +
                " (  \n" +
                " SELECT ROW_NUMBER() OVER (PARTITION BY a.CustomerAuditID ORDER BY b.Flag ASC) AS num,   \n" +
                " a.CustomerID,a.CustomerName,a.Gender,a.MobilePhone,b.HouseName Address,b.ID HouseID,a.CustomerAuditID FROM dbo.Wygl_Tenement_CustomerInfoAudit AS a   \n" +
                " LEFT JOIN dbo.Wygl_Tenement_HouseAudit AS b ON a.CustomerAuditID=b.CustomerAuditID AND b.HouseType=1   \n" +
                " WHERE a.AuditState=0  \n" + strSql_CustomerAudit + ") AS nn   \n" +
                " WHERE nn.num=1  \n" +
                " UNION ALL  \n" +
                " SELECT a.ID CustomerID,a.CustomerName,b.Gender,b.MobilePhone,d.HouseName Address,d.ID HouseID,0 AS CustomerAuditID   \n" +
                " FROM dbo.Wygl_Tenement_CustomerInfo a WITH(NOLOCK)  \n" +
                " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo b WITH(NOLOCK) ON a.ID=b.CustomerID   \n" +
                " LEFT JOIN dbo.Wygl_Tenement_Sales c WITH(NOLOCK) ON a.ID=c.CustomerID   \n" +
                " LEFT JOIN CRM_HouseInfo d WITH(NOLOCK) ON c.HouseID=d.ID   \n" +
                " WHERE c.TenementStatus='1'  and d.ResKind in('5','6','7')  \n" + strSql + ") AS n3  \n" +
                " ) n4  \n" + PageSql;

                // Null arguments become empty strings so that both parameters always carry a
                // value. @HouseName is sent even when its filter fragment was not appended.
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@QueryContent", SqlDbType.NVarChar, 0, QueryContent == null ? "" : QueryContent);
                parameterList.addParameter("@HouseName", SqlDbType.NVarChar, 0, HouseName == null ? "" : HouseName);
                ReturnCode re = COSystemLib.DataSource.Query(SQL, parameterList, dt_Owner);

                if (dt_Owner == null)
                {
                    throw new Exception(re.Message);
                }

                return dt_Owner;

            }
            catch (Exception ex)
            {
                // Any failure inside the try block reaches the caller as a new Exception that
                // carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取总数
        /// </summary>
        /// <param name="QueryContent"></param>
        /// <returns></returns>
        public int SearchCustomerListCount(int QueryType, string QueryContent, string HouseName, int PageIndex, int PageSize)
        {
            // The filter fragments here must stay identical to those in SearchCustomerList, or the
            // total and the pages will disagree.
            DataTable dt = new DataTable();
            try
            {
                string strSql_CustomerAudit = string.Empty;
                string strSql = string.Empty;
                switch (QueryType)
                {
                    case 1://姓名
                        strSql_CustomerAudit = "and a.CustomerName LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and a.CustomerName LIKE '%'+@QueryContent+'%' \n";
                        break;
                    case 2://性别
                        if (QueryContent == "男")
                        {
                            strSql_CustomerAudit = "and a.Gender='1' \n";
                            strSql = "and b.Gender='1' \n";
                        }
                        else if (QueryContent == "女")
                        {
                            strSql_CustomerAudit = "and a.Gender='0' \n";
                            strSql = "and b.Gender='0' \n";
                        }
                        else
                        {
                            strSql_CustomerAudit = "and a.Gender='0' \n";
                            strSql = "and b.Gender=@QueryContent \n";
                        }
                        break;
                    case 3://手机
                        strSql_CustomerAudit = "and a.MobilePhone LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and b.MobilePhone LIKE '%'+@QueryContent+'%' \n";
                        break;
                    case 4://房产信息
                        strSql_CustomerAudit = "and b.HouseName LIKE '%'+@QueryContent+'%' \n";
                        strSql = "and d.HouseName LIKE '%'+@QueryContent+'%' \n";
                        break;
                }
                //楼栋查询
                if (!string.IsNullOrEmpty(HouseName))
                {
                    strSql_CustomerAudit = strSql_CustomerAudit + "and '|'+b.HouseName LIKE '%|'+@HouseName+'->%' \n";
                    strSql = strSql + "and '|'+d.HouseName LIKE '%|'+@HouseName+'->%' \n";
                }
                // Counts the same union as SearchCustomerList, without Row numbering or paging, so
                // the result is the total across all pages. The outer alias num is unrelated to
                // the inner nn.num.
                string SQL = "SELECT Count(*) as num FROM \n" +
                " ( \n" +
                " SELECT CustomerID,CustomerName,Gender,MobilePhone,Address,HouseID,CustomerAuditID FROM \n" +
                " (  \n" +
                " SELECT ROW_NUMBER() OVER (PARTITION BY a.CustomerAuditID ORDER BY b.Flag ASC) AS num,   \n" +
                " a.CustomerID,a.CustomerName,a.Gender,a.MobilePhone,b.HouseName Address,b.ID HouseID,a.CustomerAuditID FROM dbo.Wygl_Tenement_CustomerInfoAudit AS a   \n" +
                " LEFT JOIN dbo.Wygl_Tenement_HouseAudit AS b ON a.CustomerAuditID=b.CustomerAuditID AND b.HouseType=1   \n" +
                " WHERE a.AuditState=0  \n" + strSql_CustomerAudit + ") AS nn   \n" +
                " WHERE nn.num=1  \n" +
                " UNION ALL  \n" +
                " SELECT a.ID CustomerID,a.CustomerName,b.Gender,b.MobilePhone,d.HouseName Address,d.ID HouseID,0 AS CustomerAuditID   \n" +
                " FROM dbo.Wygl_Tenement_CustomerInfo a WITH(NOLOCK)  \n" +
                " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo b WITH(NOLOCK) ON a.ID=b.CustomerID   \n" +
                " LEFT JOIN dbo.Wygl_Tenement_Sales c WITH(NOLOCK) ON a.ID=c.CustomerID   \n" +
                " LEFT JOIN CRM_HouseInfo d WITH(NOLOCK) ON c.HouseID=d.ID   \n" +
                " WHERE c.TenementStatus='1'  and d.ResKind in('5','6','7')  \n" + strSql + ") AS n3 ";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@QueryContent", SqlDbType.NVarChar, 0, QueryContent == null ? "" : QueryContent);
                parameterList.addParameter("@HouseName", SqlDbType.NVarChar, 0, HouseName == null ? "" : HouseName);
                ReturnCode re = COSystemLib.DataSource.Query(SQL, parameterList, dt);
                // An empty result is treated as a failure and raised with the query's message.
                // Otherwise the single count cell is converted to int.
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception(re.Message);
                }
                return Convert.ToInt32(dt.Rows[0]["num"]);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取客户职业信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>
        public DataTable GetCustomerWork(string CustomerID, long CustomerAuditID)
        {
            DataTable dt = new DataTable();
            try
            {
                // The batch branches on the server. If a customer-audit row with this ID exists,
                // the work fields come from that audit row. Otherwise they come from the live
                // customer, joined to individual info on ID and to the investigation table on the
                // customer's CustomerID column, matched by @CustomerID. CustomerAuditID is a long,
                // so it is embedded as a number. The value 0, which live rows of
                // SearchCustomerList carry, takes the live branch unless an audit row with ID 0
                // exists.
                string SQL = " IF  EXISTS(SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit  WHERE CustomerAuditID=" + CustomerAuditID + ")  \n" +
                " BEGIN \n" +
                " SELECT WorkUnit,WorkUnitPropertyID,VocationID,WorkUnitScaleID,WorkPlace,DutyID \n" +
                "FROM Wygl_Tenement_CustomerInfoAudit WITH(NOLOCK)   \n" +
                "WHERE CustomerAuditID=" + CustomerAuditID + "  \n" +
                "END  \n" +
                "ELSE  \n" +
                "BEGIN  \n" +
                " SELECT b.WorkUnit,b.WorkUnitPropertyID,c.VocationID,b.WorkUnitScaleID,b.WorkPlace,c.DutyID  \n" +
                " FROM dbo.Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n" +
                " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo b WITH(NOLOCK) ON a.ID=b.CustomerID \n" +
                " LEFT JOIN dbo.CRM_CustomerInvestigate c WITH(NOLOCK) ON a.CustomerID=c.CustomerID \n" +
                " WHERE a.ID=@CustomerID \n" +
                "END  \n";
                ParameterList parameterList = new ParameterList();
                // Only the live branch uses this parameter; the audit branch is keyed solely by
                // the embedded audit ID.
                parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID == null ? "" : CustomerID);
                ReturnCode rc = COSystemLib.DataSource.Query(SQL, parameterList, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取客户要求信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>
        public DataTable GetCustomerDescribe(string CustomerID, long CustomerAuditID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Uses the same audit-or-live branching as GetCustomerWork: requirement rows come
                // from DescribeAudit for an existing audit ID, or else from Describe for the
                // customer. Both branches return the same columns. CONVERT style 23 turns
                // CreateDate into yyyy-mm-dd text.
                string SQL = " IF  EXISTS(SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit  WHERE CustomerAuditID=" + CustomerAuditID + ")  \n" +
                " BEGIN \n" +
                " SELECT a.FileID,Describe,Flag,UserName,UserID,CONVERT(VARCHAR(100),CreateDate,23) CreateDate  \n" +
                "FROM Wygl_Tenement_DescribeAudit a WITH(NOLOCK)    \n" +
                "WHERE CustomerAuditID=" + CustomerAuditID + "  \n" +
                "END  \n" +
                "ELSE  \n" +
                "BEGIN  \n" +
                " SELECT a.FileID,Describe,Flag,UserName,UserID,CONVERT(VARCHAR(100),CreateDate,23) CreateDate   \n" +
                " FROM Wygl_Tenement_Describe a WITH(NOLOCK) \n" +
                " WHERE a.CustomerID=@CustomerID \n" +
                "END  \n";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID == null ? "" : CustomerID);
                ReturnCode rc = COSystemLib.DataSource.Query(SQL, parameterList, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取需求图片
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public DataTable GetFileList(long fileID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Lists every file row that shares this FileID, highest ID first. fileID is a
                // long, so it is embedded directly and no parameter list is passed.
                string SQL = " SELECT ID,FileName,URL FROM dbo.System_File WITH(NOLOCK) \n" +
                " WHERE FileID=" + fileID + " \n" +
                " ORDER BY ID DESC  \n";
                ReturnCode rc = COSystemLib.DataSource.Query(SQL, null, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 根据楼栋名称获取房产状态
        /// </summary>
        /// <param name="houseName"></param>
        /// <returns></returns>
        public DataTable GetHouseState(string houseName)
        {
            DataTable dt = new DataTable();
            try
            {
                // Always returns exactly one row with a numeric state and a label. The state is 1
                // when no house has exactly this name, 2 when a house with that name has a sale
                // with TenementStatus 1, and 0 when the house exists without such a sale. The name
                // must match exactly, unlike the LIKE filters used in the search.
                string SQL = " IF NOT EXISTS(SELECT 1 FROM CRM_HouseInfo b WITH(NOLOCK) WHERE HouseName=@HouseName) \n" +
                " BEGIN  \n" +
                " SELECT 1 AS HouseState,'房产不存在' AS HouseStateName    \n" +
                " END   \n" +
                " ELSE  \n" +
                " BEGIN  \n" +
                " IF EXISTS(SELECT 1 FROM Wygl_Tenement_Sales a WITH(NOLOCK) INNER JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID  \n" +
                " WHERE a.TenementStatus=1 AND b.HouseName=@HouseName) \n" +
                " BEGIN \n" +
                " SELECT 2 AS HouseState,'房产已存在业主' AS HouseStateName \n" +
                " END \n" +
                " ELSE \n" +
                " BEGIN \n" +
                " SELECT 0 AS HouseState,'房产不存在业主' AS HouseStateName \n" +
                " END \n" +
                "END  \n";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@HouseName", SqlDbType.VarChar, 200, houseName == null ? "" : houseName);
                ReturnCode rc = COSystemLib.DataSource.Query(SQL, parameterList, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //获取客户地区
        public DataTable GetCustomerArea(int areaType, string parentAreaName)
        {
            // The stored procedure performs the area lookup and only its first result table is
            // returned. parentAreaName is passed as given, without the null-to-empty substitution
            // the other methods apply.
            System.Data.DataSet MyAdo = new System.Data.DataSet();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@AreaType", SqlDbType.Int, 0, areaType);
            parameterList.addParameter("@ParentAreaName", SqlDbType.VarChar, 0, parentAreaName);

            COSystemLib.DataSource.RunProc("Tenement_Customer_GetCustomerArea", parameterList, MyAdo);
            return MyAdo.Tables[0];
        }

        /// <summary>
        /// 检查联系人
        /// </summary>
        /// <param name="departID"></param>
        /// <param name="LinkMan"></param>
        /// <param name="str1"></param>
        /// <param name="customerName"></param>
        /// <returns></returns>
        public int count2(string departID, string LinkMan, string str1, string customerName)
        {
            StringBuilder sb = new StringBuilder();
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList parameterList = new ParameterList();
            // When str1 is non-empty, counts customers in department departID whose hurry phone
            // starts with str1 and whose linkman is non-empty and differs from LinkMan. The count
            // excludes rows named customerName and rows whose customerStatus is null or 0.
            if (str1 != "")
            {
                sb.Append(" select COUNT(1) from Wygl_Tenement_customerInfo a  ");
                sb.Append(" left join Wygl_Tenement_IndividualInfo  b  ");
                sb.Append(" on a.id=b.customerid  ");
                sb.Append(" where a.customername<>@CustomerName and departmentid=@DepartID and  hurryphone like @Phone+'%'");
                sb.Append(" and LinkMan <>'' and linkman <>@LinkMan and isnull(customerStatus,0)<>0 ");
                parameterList.addParameter("@CustomerName", SqlDbType.NVarChar, 0, customerName == null ? "" : customerName);
                parameterList.addParameter("@DepartID", SqlDbType.VarChar, 0, departID == null ? "" : departID);
                parameterList.addParameter("@Phone", SqlDbType.VarChar, 0, str1 == null ? "" : str1);
                parameterList.addParameter("@LinkMan", SqlDbType.NVarChar, 0, LinkMan == null ? "" : LinkMan);
            }
            COSystemLib.DataSource.Query(sb.ToString(), parameterList, dt);
            // The single count cell is read from the first row. When no row comes back, the result
            // is 0.
            int c1 = dt.Rows.Count > 0 ? COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
            return c1;
        }

        /// <summary>
        /// 查询是否有重复的客户
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="newCustomerName"></param>
        /// <param name="newIDType"></param>
        /// <param name="newIDNumber"></param>
        /// <returns>1：存在姓名相同的客户;2：存在重复的客户;3：存在重复的集团客户;</returns>
        public int GetExistCustomerInfo(string departmentID, string newCustomerName, string newIDType, string newIDNumber, string customerKind)
        {
            // Passing ID 0 excludes no existing row, which is the case for a customer that has not
            // been saved yet.
            return GetExistCustomerInfo(departmentID, newCustomerName, newIDType, newIDNumber, customerKind, 0);
        }

        public int GetExistCustomerInfo(string departmentID, string newCustomerName, string newIDType, string newIDNumber, string customerKind, long ID)
        {
            // Returns 0 when no customer of the same kind with the same name exists in the
            // department. Otherwise only the first returned row decides the result. For
            // individuals (customerKind "1"), a missing old or new ID number gives 1 (same name),
            // and a matching ID type and number gives 2 (duplicate); any other difference gives 1.
            // Any other customerKind with a name match gives 3. Example: an existing individual
            // with type T and number X1 and a new one with type T and number X1 gives 2; a new
            // number X2 gives 1.
            string oldIDType = "", oldIDNumber = "";
            int existState = 0;
            StringBuilder strSql = new StringBuilder();
            if (customerKind == "1")
            {
                strSql.AppendLine(" select a.id,a.CustomerID,c.IDNumber,c.IDType ");
                strSql.AppendLine(" from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
                strSql.AppendLine(" left join Wygl_Tenement_IndividualInfo c WITH(NOLOCK) on a.ID=c.CustomerID ");
                strSql.AppendLine(" inner join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID ");
                strSql.AppendLine(" where a.CustomerKind=1 and a.DepartmentID=@DepartmentID and CustomerName=@CustomerName ");
                // A positive ID excludes the record being edited, so it does not match itself. The
                // long is embedded as quoted text and compared with a.ID.
                if (ID > 0)
                {
                    strSql.AppendLine(" and a.ID<>'" + ID.ToString() + "' ");
                }
            }
            else
            {
                // Group customers carry no ID document here, so empty IDType and IDNumber columns
                // are selected to keep the row shape the code below reads.
                strSql.AppendLine(" select a.id,a.CustomerID,'' IDNumber,'' IDType");
                strSql.AppendLine(" from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
                strSql.AppendLine(" inner join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID ");
                strSql.AppendLine(" where a.CustomerKind=2 and a.DepartmentID=@DepartmentID and CustomerName=@CustomerName ");
                if (ID > 0)
                {
                    strSql.AppendLine(" and a.ID<>'" + ID.ToString() + "' ");
                }
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID == null ? "" : departmentID);
            parameterList.addParameter("@CustomerName", SqlDbType.NVarChar, 0, newCustomerName == null ? "" : newCustomerName);
            System.Data.DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), parameterList, dt);
            // When several customers match, the first row in server order is the only one
            // compared.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    oldIDType = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["IDType"]);
                    oldIDNumber = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    if (customerKind == "1")
                    {
                        //原证件号码为空时，直接认为是存在重名客户
                        if (oldIDNumber == "")
                        {
                            existState = 1;
                        }
                        else
                        {
                            //新证件号码为空时，直接认为是存在重名客户
                            if (newIDNumber == "")
                            {
                                existState = 1;
                            }
                            else
                            {
                                //证件类型一样，证件号码也相同，则认为是重复客户
                                if ((oldIDType == newIDType) && (oldIDNumber == newIDNumber))
                                {
                                    existState = 2;
                                }
                                else
                                {
                                    existState = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        existState = 3;
                    }
                }
            }
            return existState;
        }

        /// <summary>
        /// 保存客户修改日志
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="customerKind"></param>
        /// <param name="changeStr"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerChangeLog(string customerID, int customerKind, string changeStr, long userID)
        {
            ReturnCode rs = new ReturnCode();
            string StrSql = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Inserts one log row for each customer whose ID equals @CustomerID and copies that
            // customer's current name, so an unknown ID inserts nothing. customerKind and userID
            // are numbers embedded as quoted literals. changeStr is passed through
            // PublicFuction.CStrToSqlStr and then embedded between quotes.
            StrSql = StrSql + "select @CustomerID,'" + customerKind + "',CustomerName,'" + PublicFuction.CStrToSqlStr(changeStr) + "',GETDATE(),'" + userID + "' \r\n";
            StrSql = StrSql + "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=@CustomerID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, customerID == null ? "" : customerID);
            rs = COSystemLib.DataSource.Execute(StrSql, parameterList);
            return rs;
        }

        /// <summary>
        /// 查询客户变更日志
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetCustomerChangeLog(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ReturnCode rs = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // sb holds the FROM and WHERE tail shared by the page query and the count query, so
            // both see the same rows.
            sb.AppendLine(" from Wygl_Tenement_CustomerChangeLog a WITH(NOLOCK) ");
            sb.AppendLine(" left join System_Users c WITH(NOLOCK) on c.UserID = a.CreateUserID ");
            sb.AppendLine(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(nolock) ON ci.ID = a.CustomerID ");
            // Limits log rows to customers in departments that the current user
            // (COSystemLib.Ado.SystemUsers.UserID) has rights to, via System_UserDepartmentRight
            // mapped to System_Department IDs. Because the IN filter tests ci, a log row whose
            // customer row is missing is dropped despite the LEFT JOIN. condition is appended raw
            // after this filter, so it must begin with a connective such as AND.
            sb.AppendLine(" where 1=1 AND ci.DepartmentID IN ( SELECT ID FROM dbo.System_Department WITH(nolock) WHERE DepartmentID in ( SELECT DepartmentID FROM dbo.System_UserDepartmentRight WHERE UserID = " + COSystemLib.Ado.SystemUsers.UserID + ") )  " + condition);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select * from ( ");
            // Style 120 cut to varchar(10) keeps only the yyyy-mm-dd part of CreateDate.
            strSql.AppendLine(" select row_number()over (order by a.ID desc) rowIndex,a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.Content,Convert(varchar(10),a.CreateDate,120) CreateDate,a.CreateUserID,c.UserName ");
            strSql.AppendLine(sb.ToString());
            strSql.AppendLine(" ) info ");
            // currentPage is zero-based here, unlike PageIndex in SearchCustomerList. Example:
            // pageSize 20 with currentPage 2 gives rows 41 to 60; currentPage 0 gives rows 1 to
            // 20.
            strSql.AppendLine(" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            // The second statement in the same batch returns the unpaged total as a second result
            // table.
            strSql.AppendLine(" select COUNT(*) ");
            strSql.AppendLine(sb.ToString());
            System.Data.DataSet dtYTYJSet = new DataSet();
            COSystemLib.DataSource.Query(strSql.ToString(), dtYTYJSet);
            // Tables[1] holds the count row and Tables[0] holds the page.
            totalCount = PublicFuction.CNullToInt(dtYTYJSet.Tables[1].Rows[0][0]);
            return dtYTYJSet.Tables[0];
        }

        /// <summary>
        /// 保存组织新增日志
        /// </summary>
        /// <param name="GroupName"></param>
        /// <param name="customerKind"></param>
        /// <param name="changeStr"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SaveGroupAddLog(string GroupName, int customerKind, string changeStr, long userID)
        {
            ReturnCode rs = new ReturnCode();
            string StrSql = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Inserts one row for every customer whose CustomerName equals GroupName. Several
            // same-named customers therefore produce several log rows, and an unmatched name
            // produces none. The logged ID is the customer's CustomerID column, not the ID column
            // that SaveCustomerChangeLog writes.
            StrSql = StrSql + "select customerID, '" + customerKind + "',CustomerName,@Content,GETDATE(),'" + userID + "' \r\n";
            StrSql = StrSql + "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where CustomerName=@GroupName";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 0, changeStr == null ? "" : changeStr);
            parameterList.addParameter("@GroupName", SqlDbType.NVarChar, 0, GroupName == null ? "" : GroupName);
            rs = COSystemLib.DataSource.Execute(StrSql, parameterList);
            return rs;
        }
        /// <summary>
        /// 保存业主新增的日志
        /// </summary>
        /// <param name="customerKind"></param>
        /// <param name="changeStr"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerAddLog(int customerKind, string changeStr, long userID)
        {
            ReturnCode rs = new ReturnCode();
            string StrSql = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Takes the customer row with the highest ID, so it logs the newest customer and has
            // to run right after the insert it describes. If another insert lands in between, that
            // newer row is logged instead. The customerID column is the value logged.
            StrSql = StrSql + "select top 1 customerID, '" + customerKind + "',CustomerName,@Content,GETDATE(),'" + userID + "' \r\n";
            StrSql = StrSql + "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) order by ID desc";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 0, changeStr == null ? "" : changeStr);
            rs = COSystemLib.DataSource.Execute(StrSql, parameterList);
            return rs;
        }

        /// <summary>
        /// 保存业主新增的日志
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="changeStr"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerFamilyAddLog(string CustomerID, string CustomerName, string changeStr, long userID)
        {
            ReturnCode rs = new ReturnCode();
            string StrSql = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Writes the given ID and name directly with kind 1 and reads no table, so exactly one
            // row is inserted whatever the ID.
            StrSql = StrSql + "select @CustomerID,'1',@CustomerName,@Content,GETDATE(),'" + userID + "' \r\n";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID == null ? "" : CustomerID);
            parameterList.addParameter("@CustomerName", SqlDbType.NVarChar, 0, CustomerName == null ? "" : CustomerName);
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 0, changeStr == null ? "" : changeStr);
            rs = COSystemLib.DataSource.Execute(StrSql, parameterList);
            return rs;
        }

        /// <summary>
        /// 保存新增个人客户的日志
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="changeStr"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerInfoAddLog(string CustomerID, string changeStr, long userID)
        {
            ReturnCode rs = new ReturnCode();
            string StrSql = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Logs the customer's ID column and current name with kind 1. TOP 1 keeps the insert
            // to a single row, and an unknown ID inserts nothing.
            StrSql = StrSql + "select top 1 ID, '1',CustomerName,@Content,GETDATE(),'" + userID + "' \r\n";
            StrSql = StrSql + "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where  ID=@CustomerID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 0, changeStr == null ? "" : changeStr);
            parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID == null ? "" : CustomerID);
            rs = COSystemLib.DataSource.Execute(StrSql, parameterList);
            return rs;
        }

        /// <summary>
        /// 查询遗留系统部门对应的ID
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public long GetDepartmentID(string departmentID)
        {
            long ID = 0;
            // Looks up the System_Department row whose DepartmentID code equals the argument.
            string StrSql = "select * from System_Department WITH(NOLOCK) where DepartmentID=@DepartmentID";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID == null ? "" : departmentID);
            System.Data.DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(StrSql, parameterList, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Reads the first column of SELECT *, so the result depends on ID being the
                    // table's first column. The method returns 0 when no row matches.
                    ID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            return ID;
        }

        public DataTable GetCustomerColumns()
        {
            DataTable dt = new DataTable();
            string strSql = string.Empty;
            // Returns every column definition, ordered by OrderID.
            strSql = @"select * from Customer_Columns WITH(NOLOCK) order by OrderID";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable GetCustomerColumns(int ReportType)
        {
            DataTable dt = new DataTable();
            string strSql = string.Empty;
            // ReportType 0 reads the same table as the parameterless overload. Any other value
            // reads the precinct column table, ordered by ColumnType and then with required
            // columns first.
            if (ReportType == 0)
            {
                strSql = @"select * from Customer_Columns WITH(NOLOCK) order by OrderID";
            }
            else
            {
                strSql = @"select * from Precinct_Customer_Columns WITH(NOLOCK) order by ColumnType asc,IsRequired desc ";
            }
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询转家记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="Condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetTransferChangeLog(int pageSize, int currentPage, string Condition, out int totalCount)
        {
            totalCount = 0;
            try
            {
                DataTable dt = new DataTable();
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 将内部CompanyIDruturn到调用页面
        /// </summary>
        /// <returns></returns>
        public long GetCompanyID()
        {
            long CompanyID = 0;
            // The query has no filter or ordering, so with several company rows the value comes
            // from whichever row the server returns first. The method returns 0 when the table is
            // empty.
            string sql = "SELECT CompanyID FROM dbo.System_Company WITH(NOLOCK) ";
            System.Data.DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CompanyID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return CompanyID;
        }

        /// <summary>
        /// 下面是非法字符过滤程序
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string StrReplace(string text)
        {
            int offset;
            // Each of the five listed control characters becomes a space before the mapping below
            // runs. A null text throws at the first Replace.
            text = text.Replace("\x01", " ");
            text = text.Replace("\x10", " ");
            text = text.Replace("\x03", " ");
            text = text.Replace("\x06", " ");
            text = text.Replace("\x16", " ");
            char[] cs = text.ToCharArray();
            // The two strings are parallel: a character found at index i in textChar becomes the
            // character at index i in rtChar. Example: ':' at index 0 becomes '：', and '<' at
            // index 7 becomes '＜'. Any edit must keep the positions aligned.
            string textChar = ":\"\"''&#<>";
            string rtChar = "：“”‘’＆＃＜＞";
            for (int i = 0; i < cs.Length; i++)
            {
                offset = textChar.IndexOf(cs[i]);
                if (offset != -1)
                    cs[i] = rtChar[offset];
            }
            return new string(cs);
        }

        /// <summary>
        /// 客户合并日志表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public System.Data.DataTable GetCustomerMergeLog(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ReturnCode rs = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // Joins each merge-log row to its source customer, its target customer and the acting
            // user. Unlike GetCustomerChangeLog, no department restriction applies.
            sb.AppendLine(" FROM Wygl_Tenement_Customer_MergeLog a WITH(NOLOCK) ");
            sb.AppendLine(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b WITH(NOLOCK) ON a.FromCustomerID=b.ID");
            sb.AppendLine(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo c WITH(NOLOCK) ON a.ToCustomerID=c.ID");
            sb.AppendLine(" LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON a.UserID=u.UserID");
            // condition is appended raw after "where 1=1", so it must begin with a connective such
            // as AND.
            sb.AppendLine(" where 1=1 " + condition);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" SELECT * FROM ( ");
            strSql.AppendLine(" SELECT row_number()over (order by a.ID desc) RowIndex,a.ID, ");
            // The log's numeric customer IDs are returned as FromCID and ToCID, while the
            // customers' CustomerID codes are returned as FromCustomerID and ToCustomerID.
            strSql.AppendLine(" a.FromCustomerID AS FromCID,b.CustomerName AS FromCustomerName,b.CustomerID AS FromCustomerID,");
            strSql.AppendLine(" a.ToCustomerID AS ToCID,c.CustomerName AS ToCustomerName,c.CustomerID AS ToCustomerID,a.UpdateField,");
            strSql.AppendLine(" a.TableName,a.TableInfo,a.TableUpdateID,a.UpdateTime,a.UpdateType,a.Remark,u.UserName,a.IsCanceld ");
            strSql.AppendLine(sb.ToString());
            strSql.AppendLine(" ) info ");
            // Uses the same zero-based paging as GetCustomerChangeLog. Example: pageSize 10 with
            // currentPage 1 gives rows 11 to 20.
            strSql.AppendLine(" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            strSql.AppendLine(" select COUNT(*) ");
            strSql.AppendLine(sb.ToString());
            System.Data.DataSet dtYTYJSet = new DataSet();
            COSystemLib.DataSource.Query(strSql.ToString(), dtYTYJSet);
            // The second result table carries the unpaged total from the trailing COUNT statement.
            totalCount = PublicFuction.CNullToInt(dtYTYJSet.Tables[1].Rows[0][0]);
            return dtYTYJSet.Tables[0];
        }

        /// <summary>
        /// 撤销客户合并
        /// </summary>
        /// <param name="logID"></param>
        /// <returns></returns>
        public ReturnCode CancelMerge(Int64 logID)
        {              
            // Sends the log ID and the current user's ID to the Tenement_Customer_Merge procedure
            // and returns its ReturnCode. The table passed in receives any rows the procedure
            // returns but is not handed back.
            ParameterList parameterList = new ParameterList();            
            parameterList.addParameter("@LogID", SqlDbType.BigInt, 0, logID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            System.Data.DataTable dt = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Tenement_Customer_Merge", parameterList, dt);
            return rc;
        }

        /// <summary>
        /// 通过DBID读取路由
        /// </summary> 
        private string SubConnStringRouteByDBID(string DBID)
        {

            // Decrypts the ConnectionString app setting and runs the lookup on that connection
            // rather than on the default DataSource connection.
            string SystemConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection objConnDb = new System.Data.SqlClient.SqlConnection(SystemConnectionString);
            string strSubConnString = "";

            string StrSql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList parameterList = new ParameterList();
            // DBID arrives as a string but is declared as an Int parameter.
            parameterList.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            System.Data.DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(objConnDb, StrSql, parameterList, dt);

            //DBID存在则连接新路由下客户查询
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns the ConnString configured for DBID, or an empty string when no row
                // exists.
                strSubConnString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return strSubConnString;
        }

        /// <summary>
        /// 客户查询
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="HouseID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Total"></param>
        /// <returns></returns>
        public DataTable CustomerInfoQuery(string Keyword, long HouseID, long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            // The procedure returns the requested page as its first table and the total as its
            // second. Total is set to 0 first, so it has a value even if the second table is
            // absent.
            Total = 0;
            System.Data.DataSet MyAdo = new System.Data.DataSet();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            parameterList.addParameter("@Search", SqlDbType.VarChar, 500, (Keyword == null ? "" : Keyword));
            parameterList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            parameterList.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // The user ID is read from the web session and passed as text for a BigInt parameter.
            // A missing session entry throws at ToString.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
            COSystemLib.DataSource.RunProc("Tenement_Customer_Query2014", parameterList, MyAdo);
            parameterList.clareParameters();
            if (MyAdo.Tables[1] != null)
            {
                // The total is the first cell of the procedure's second result table.
                Total = PublicFuction.CNullToInt(MyAdo.Tables[1].Rows[0][0]);
            }
            // The page table is passed to DecryptPhone before it is returned, so callers receive
            // it after that processing.
            DecryptPhone(MyAdo.Tables[0]);
            return MyAdo.Tables[0];
        }

        /// <summary>
        /// 获取房屋产权信息
        /// </summary>        
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetCustomerMHouse(string CustomerID)
        {
            string customerMHouse = "";
            DataTable dt = new DataTable();
            try
            {
                // Follows the customer's own HouseID to the house table. Because of the LEFT JOIN,
                // a customer without a matching house still yields a row, with a null name.
                string SQL = " SELECT b.HouseName  FROM Wygl_Tenement_CustomerInfo a WITH(NOLOCK)   \n" +
                "LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID  \n" +
                "WHERE a.ID=@CustomerID  \n";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID == null ? "" : CustomerID);
                ReturnCode rc = COSystemLib.DataSource.Query(SQL, parameterList, dt);
                if (dt.Rows.Count > 0)
                {
                    // A null house name goes through CNullToStr. When no customer row exists, the
                    // method returns the empty string it started with.
                    customerMHouse = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return customerMHouse;
        }
    }
}
