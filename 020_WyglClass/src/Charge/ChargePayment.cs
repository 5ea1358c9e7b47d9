/*
 * Builds and runs SQL Server queries and commands over charge payment records and the customer
 * charge details, house tree, users and service orders they link to, returning DataTables,
 * DataSets or ReturnCode results through DataSource. The class holds no fields, so each method is
 * independent and no call order is required. The current user comes from SystemUsers.UserID in
 * some methods and from the session "UserID" value in others. A positive HouseID usually narrows
 * rows to that house and its descendants, and user 1 skips the per-operator house restriction.
 * Keyed or delimited condition strings are split into stored procedure parameters, with
 * ConditionToDict serving QueryChargePayment.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    public class ChargePayment
    {
        /// <summary>
        /// 客户收退查询
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">物业公司Id</param>
        /// <param name="ServicesID">工单编号</param>
        /// <param name="PageSize">每页展示行数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <returns></returns>
        public DataTable ChargePaymentQuery(string strWhere, int HouseID, string ServicesID,int PageSize,int CurrentPage,out int Count)
        {
            // Turns the 1-based page into an inclusive RowID window: with PageSize 20 and
            // CurrentPage 3, rows 41 to 60 are returned.
            int minRowsResult = PageSize * (CurrentPage - 1) + 1;
            int maxRowsResult = PageSize * CurrentPage;

            string strText = string.Empty;
            string strTextCount = string.Empty;
            // strHSql carries the optional recursive CTE prefix, and strWSql carries the join that
            // brings in the house table aliased y, which both queries share.
            string strHSql = string.Empty;
            string strWSql = string.Empty;
            // Stays empty unless the role check below returns 0; it is then appended to both the
            // page query and the count query, so both see the same charge-item restriction.
            string countSqlStr = "";

            #region IsCheck = 0 ，验证当前操作员是否有维护收费项目权限  System_RoleChargeItem查找当前登录用户得到角色ID是否存在   如果不存在 则循该用户下的所有角色得到角色ID进行控制
            // Yields one row. @count starts at 1. Only when some role of the user has rows in
            // System_RoleChargeItem is it replaced by the number of the user's roles that have
            // none. So 0 means every role of the user is bound to charge items; a user without
            // such bindings, or with at least one unbound role, gets a non-zero value.
            strText = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser WITH(NOLOCK) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem WITH(NOLOCK) )
end	
select @count as NeedRoleCheck";
            ParameterList parasCheck = new ParameterList();
            parasCheck.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtCheck = new DataTable();
            DataSource.Query(strText, parasCheck, dtCheck);
            // Restricts payments to charge items (d.ID) bound to any of the user's roles, but only
            // when all of the user's roles carry such bindings.
            if (dtCheck.Rows[0][0].CNullToInt() == 0)
            {
                countSqlStr = " and d.ID in (select ChargeItemID from System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = " + SystemUsers.UserID + ")) \n";
            }
            #endregion
            // Clears the role-check text so it is not prefixed to the queries built next.
            strText = "";

            // Negative house ids are treated as 0, meaning no house was chosen, which selects the
            // left-join branch and the operator-based filter below.
            if (HouseID < 0) HouseID = 0;
            //是否选择的是物业公司
            if (HouseID > 0)
            {
                // Recursive CTE that starts at the chosen house and follows ParentID downward,
                // collecting the house and every descendant id.
                strHSql = @" ;with cte as (
	                            select ID from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID
	                            union all
	                            select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                        inner join cte c on b.ParentID = c.ID
                             )
";
                // The inner join to the CTE keeps only payments whose house lies in the chosen
                // subtree, and y is joined again to supply HouseName.
                strWSql = @" inner join cte yy on yy.ID = a.HouseID 
 INNER JOIN dbo.CRM_HouseInfo y ON y.id=yy.ID 
";
            }
            else
            {
                // Without a chosen house, the left join keeps payments whose house row is missing;
                // HouseName is then null.
                strWSql = @" left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID 
";
            }


            strTextCount = strText;
            // The variable declarations must come before the CTE, which starts with ';with' and
            // references @HouseID. @HouseID is declared as varchar and filled with the numeric id
            // as text.
            strText = strTextCount + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + SystemUsers.UserID + @" 
" + strHSql;
            // The count query wraps the same projection as the page query, including ROW_NUMBER,
            // in a derived table, so the joins and filters appended to both strings stay
            // identical.
            strTextCount = strText + @"  SELECT count(0) FROM ( select  ROW_NUMBER() OVER(ORDER BY a.ID) AS RowID,A.ID AS CID,  case when b.CustomerName is null then p.ManualCustomerName else b.CustomerName end AS CustomerName,y.HouseName,e.MeterID AS HouseMeterID ,c.ChargeName,g.SubjectName,h.ParamValueName,f.UserName,case when a.IsCheck = 0 then '否' else  '是' end IsCheckName ,i.UserName CheckUserName,a.*,isnull(q.ServicesID ,'') as ServicesID, CONVERT(VARCHAR(8), p.CalcStartDate,112)+'-'+CONVERT(VARCHAR(8),p.CalcEndDate,112) as CalclDate
 from Wygl_Charge_ChargePayment a WITH(NOLOCK) 
 left join wygl_tenement_customerinfo b WITH(NOLOCK) on a.customerid = b.id 
 left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.chargeID = c.ID 
 left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.id = c.ChargeItemID 
 left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
 left join System_Users f WITH(NOLOCK) on f.UserID = a.UserID 
 left join Wygl_Charge_SysSubject g WITH(NOLOCK) on g.SubjectCode  = a.SubjectCode 
 left join system_paramvalue h WITH(NOLOCK) on h.ParamValue = a.SquareTypeID    and h.ParamTypeID = '30350002' 
 left join System_Users i WITH(NOLOCK) on i.UserID = a.CheckUserID 
" + strWSql;
            // Joins the charge detail p and, through the reference table s, the service order q.
            // The WHERE clauses added below test p.IsOut = 0, so payments without a charge detail
            // row drop out despite the left join.
            strTextCount = strTextCount + @" left join Wygl_Charge_CustomerChargeDetail p WITH(NOLOCK) on p.ID = a.ChargeDetailID 
 left join Wygl_Charge_Business_RefDetail s WITH(NOLOCK) on s.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' and ReferID = p.ID and BusinessTableName = 'SR_Services'
 left join SR_Services q WITH(NOLOCK) on q.ID = s.BusinessID 
";

            // The page query numbers rows by a.ID inside the derived table, and the outer SELECT
            // later keeps only the requested RowID window.
            strText = strText + @"  SELECT * FROM ( select  ROW_NUMBER() OVER(ORDER BY a.ID) AS RowID,A.ID AS CID, case when b.CustomerName is null then p.ManualCustomerName else b.CustomerName end AS CustomerName,y.HouseName,e.MeterID AS HouseMeterID ,c.ChargeName,g.SubjectName,h.ParamValueName,f.UserName,case when a.IsCheck = 0 then '否' else  '是' end IsCheckName ,i.UserName CheckUserName,a.*,isnull(q.ServicesID ,'') as ServicesID, CONVERT(VARCHAR(8), p.CalcStartDate,112)+'-'+CONVERT(VARCHAR(8),p.CalcEndDate,112) as CalclDate
 from Wygl_Charge_ChargePayment a WITH(NOLOCK) 
 left join wygl_tenement_customerinfo b WITH(NOLOCK) on a.customerid = b.id 
 left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.chargeID = c.ID 
 left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.id = c.ChargeItemID 
 left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
 left join System_Users f WITH(NOLOCK) on f.UserID = a.UserID 
 left join Wygl_Charge_SysSubject g WITH(NOLOCK) on g.SubjectCode  = a.SubjectCode 
 left join system_paramvalue h WITH(NOLOCK) on h.ParamValue = a.SquareTypeID    and h.ParamTypeID = '30350002' 
 left join System_Users i WITH(NOLOCK) on i.UserID = a.CheckUserID 
" + strWSql;
            strText = strText + @" left join Wygl_Charge_CustomerChargeDetail p WITH(NOLOCK) on p.ID = a.ChargeDetailID 
 left join Wygl_Charge_Business_RefDetail s WITH(NOLOCK) on s.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' and ReferID = p.ID and BusinessTableName = 'SR_Services'
 left join SR_Services q WITH(NOLOCK) on q.ID = s.BusinessID 
";

            // User 1 sees every precinct. Other users are limited by crm_operatorhouse only when
            // no house is chosen; with a house chosen, only the IsOut condition is applied.
            if (SystemUsers.UserID != 1)
            {
                if (HouseID <= 0)
                {
                    strText = strText + " Where exists (select HouseID from crm_operatorhouse WITH(NOLOCK) where operatorcode = @UserId and HouseID = a.PrecinctId) and p.IsOut = 0 \n";
                    strTextCount = strTextCount + " Where exists (select HouseID from crm_operatorhouse WITH(NOLOCK) where operatorcode = @UserId and HouseID = a.PrecinctId) and p.IsOut = 0 \n";
                }
                else
                {
                    strText = strText + @" where p.IsOut = 0 ";
                    strTextCount = strTextCount + @" where p.IsOut = 0 ";
                }
            }
            else
            {
                strText = strText + @" Where 1=1 and p.IsOut = 0 ";
                strTextCount = strTextCount + @" Where 1=1 and p.IsOut = 0 ";
            }

            // Further limits rows to payments whose PrecinctId equals the precinct of the chosen
            // house, on top of the subtree join.
            if (HouseID > 0)
            {
                strText = strText + " And a.PrecinctId in(select precinctID from crm_houseinfo with(nolock) where ID =" + HouseID + ")   \n";
                strTextCount = strTextCount + " And a.PrecinctId in(select precinctID from crm_houseinfo with(nolock) where ID =" + HouseID + ")   \n";
            }

            // ServicesID must not be null. An empty string skips the filter, and otherwise it is
            // matched as a substring of the service order number, with single quotes doubled so
            // the value stays inside the literal.
            if (ServicesID.Length > 0)
            {
                strText = strText + " and q.ServicesID like '%" + ServicesID.Replace("'", "''") + "%'\n";
                strTextCount = strTextCount + " and q.ServicesID like '%" + ServicesID.Replace("'", "''") + "%'\n";
            }

            // strWhere is appended verbatim after the WHERE clause, so callers must start it with
            // a connector such as " and ".
            if (strWhere != null && !strWhere.Equals(""))
            {
                strText = strText + strWhere;
                strTextCount = strTextCount + strWhere;
            }

            strText = strText + countSqlStr;
            // Only the count query is closed here; the page query is closed in the next step
            // together with its RowID range.
            strTextCount = strTextCount + countSqlStr + " ) t ";

            // Page membership is decided by RowID, which follows a.ID, while rows within the page
            // are then sorted by realdoDate descending.
            strText = strText + @"  ) t WHERE t.RowID BETWEEN " + minRowsResult + @" AND " + maxRowsResult + @" Order By realdoDate desc ";

            DataTable dt = new DataTable();
            // The count runs first and fills the out parameter from the single cell it returns. A
            // fresh table is then used for the page, so columns from the count result do not mix
            // with the page columns.
            DataSource.Query(strTextCount, null, dt);
            Count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            dt = new DataTable();
            DataSource.Query(strText, null, dt);

            return dt;
        }


        /// <summary>
        /// 客户收退款查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable ChargePaymentQuery(string strWhere, int HouseID, string ServicesID, int IsOut)
        {
            // Unpaged variant that reads the user id from the session rather than SystemUsers and
            // filters on a caller-supplied IsOut value instead of a fixed 0.
            string strText = string.Empty;
            string strB = string.Empty;
            string strH = string.Empty;

            //是否选择的是物业公司
            if (HouseID < 0) HouseID = 0;

            if (HouseID > 0)
            {
                // Recursive CTE over the house tree that also carries ParentID and HouseName, so
                // the inner join alias y can supply HouseName without a second join to
                // CRM_HouseInfo.
                strH = @" ;with cte as (
	                            select ID,ParentID,HouseName from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID
	                            union all
	                            select b.ID,b.ParentID,b.HouseName from CRM_HouseInfo b WITH(NOLOCK) 
		                        inner join cte c on b.ParentID = c.ID
                             ) 
";
                strB = " inner join cte y on y.ID = a.HouseID \r\n";
            }
            else
            {
                // Without a chosen house, a plain left join keeps payments even when their house
                // row is missing.
                strB = " left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID \r\n";
            }


            // Declares @HouseID and @UserID before the optional CTE, so the CTE and the operator
            // filter can reference them. The session value must be present and numeric, or the
            // batch fails.
            strText = strText + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
" + strH + @"select A.ID AS CID, b.CustomerName,y.HouseName,e.MeterID,c.ChargeName,g.SubjectName,h.ParamValueName,f.UserName,case when a.IsCheck = 0 then '否' else  '是' end IsCheckName ,i.UserName CheckUserName,a.*,isnull(q.ServicesID ,'') as ServicesID
 from Wygl_Charge_ChargePayment a WITH(NOLOCK) 
 left join wygl_tenement_customerinfo b WITH(NOLOCK) on a.customerid = b.id 
 left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.chargeID = c.ID 
 left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.id = c.ChargeItemID 
 left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
 left join System_Users f WITH(NOLOCK) on f.UserID = a.UserID 
 left join Wygl_Charge_SysSubject g WITH(NOLOCK) on g.SubjectCode  = a.SubjectCode 
 left join system_paramvalue h WITH(NOLOCK) on h.ParamValue = a.SquareTypeID    and h.ParamTypeID = '30350002' 
 left join System_Users i WITH(NOLOCK) on i.UserID = a.CheckUserID 
" + strB + @" left join Wygl_Charge_CustomerChargeDetail p WITH(NOLOCK) on p.ID = a.ChargeDetailID 
 left join Wygl_Charge_Business_RefDetail s WITH(NOLOCK) on s.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' and ReferID = p.ID and BusinessTableName = 'SR_Services'
 left join SR_Services q WITH(NOLOCK) on q.ID = s.BusinessID";

            // The session id is compared as text, so only the exact string "1" skips the operator
            // restriction.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                if (HouseID <= 0)
                {
                    strText = strText + " Where exists (select HouseID from crm_operatorhouse WITH(NOLOCK) where operatorcode = @UserId and HouseID = a.PrecinctId)  \n";
                }
                else
                {
                    // With a house chosen, the subtree join already limits rows, and 'where 1=1'
                    // only gives the later ' and ' fragments something to attach to.
                    strText = strText + @" where 1=1 ";
                }
            }
            else
            {
                strText = strText + @" Where 1=1 ";
            }

            if (ServicesID.Length > 0)
            {
                strText = strText + " and q.ServicesID like '%" + ServicesID.Replace("'", "''") + "%'\n";
            }

            // The IsOut condition is always added. Because it tests p, payments without a linked
            // charge detail are excluded.
            strText = strText + " and p.IsOut = " + IsOut + "\r\n";

            if (strWhere != null && !strWhere.Equals(""))
            {
                strText = strText + strWhere;
            }

            // The result is ordered newest first by realdoDate, with no paging or row limit.
            strText = strText + " Order By a.realdoDate desc ";

            DataTable dt = new DataTable();
            DataSource.Query(strText, null, dt);
            return dt;
        }

        /// <summary>
        /// 预交费临时表
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="MeterID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="ShouldChargeDate"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="Price"></param>
        /// <param name="Amount"></param>
        /// <param name="ChargeSum"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public ReturnCode ChargePaymentTempAdd(string HouseID, string CustomerID, string MeterID, string ChargeItemID, string ChargeID, string ShouldChargeDate, string CalcStartDate,
            string CalcEndDate, string OperatorDate, string Price, string Amount, string ChargeSum, string SquareTypeID, string BillNo, string BillType, string Remark)
        {
            // Any parse or database exception is caught and reported in the returned ReturnCode,
            // with Code -999 and the processed message, instead of being thrown.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // The id strings are parsed as int although the parameters are BigInt, so
                // non-numeric text or values beyond the int range end in the catch block.
                paras.addParameter("@HouseID", SqlDbType.BigInt, 0, int.Parse(HouseID));
                paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, int.Parse(CustomerID));
                paras.addParameter("@MeterID", SqlDbType.BigInt, 0, int.Parse(MeterID));
                paras.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, int.Parse(ChargeItemID));
                paras.addParameter("@ChargeID", SqlDbType.BigInt, 0, int.Parse(ChargeID));
                paras.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                paras.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate);
                // Money amounts are handed over as the raw strings for the stored procedure call
                // to convert.
                paras.addParameter("@Price", SqlDbType.Money, 0, Price);
                paras.addParameter("@Amount", SqlDbType.Money, 0, Amount);
                paras.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                paras.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, SquareTypeID);
                paras.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
                paras.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                paras.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);

                // The stored procedure does the insert, and its ReturnCode is returned unchanged.
                rc = DataSource.RunProc("Charge_Charge_ChargePaymentTempAdd", paras);
            }
            catch (Exception err)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 预交费临时表 不做日结分类
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="ChargeSum"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BillType"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string ChargeItemID, string ChargeID,
              string OperatorDate, string ChargeSum, string SquareTypeID, string BillNo, string BillType, string Remark)
        {
            // Writes a customer charge detail, its modification log, a payment row and a bill link
            // in one batch inside a single transaction. Parse failures before the batch runs are
            // reported through the returned ReturnCode rather than thrown.
            ReturnCode rc = new ReturnCode();
            try
            {

                // Each id is parsed to long and written back, so only digits reach the SQL text as
                // bare numeric literals, and non-numeric input ends in the catch block.
                CustomerID = long.Parse(CustomerID).ToString();
                HouseID = long.Parse(HouseID).ToString();
                ChargeItemID = long.Parse(ChargeItemID).ToString();
                ChargeID = long.Parse(ChargeID).ToString();
                SquareTypeID = long.Parse(SquareTypeID).ToString();
                // Invariant culture keeps '.' as the decimal point, so "1234.50" stays "1234.50".
                // A culture using ',' would turn it into two values inside the VALUES list.
                ChargeSum = decimal.Parse(ChargeSum, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // The batch inserts the detail first and captures its id with SCOPE_IDENTITY, and
                // the payment insert then stores that id as ChargeDetailID. Reordering the
                // statements would break this link.
                string strSql = "";
                // The detail row is stored as already checked and paid. Price, ChargeSum,
                // ActualChargeSum and PaidChargeSum are all the amount, Amount is 1, and MeterID
                // and the delay fields are 0. All three date fields take OperatorDate. The log
                // text lists only the amounts above zero, and its before values are 0. If the
                // logging call sets @@Error, the transaction is rolled back and the batch stops.
                strSql = " Begin Transaction  \n insert into Wygl_Charge_CustomerChargeDetail ( CustomerID	, \n HouseID		,MeterID		,ChargeItemID,ChargeID	,ShouldChargeDate, \n CalcStartDate   ,CalcEndDate	, Price		,Amount		, \n ChargeSum	,Discount	,DelaySum	,DelayDays	,DelayDate, \n DelayDiscount	,ActualChargeSum	,Rate,IsCheck		,CheckUserID	, \n CheckDate	,PaidChargeSum	,IsPaid		,PaidDate	, \n ChargeSource	,PaidCustomerType, \n LastReadDegree	,CurrentReadDegree,UseDegrees	,Dynameter	, \n IsClosing	,Remark		 \n ) \n values (  \n" + CustomerID + "," + HouseID + ",0," + ChargeItemID + "," + ChargeID + ",'" + OperatorDate.Replace("'", "''") + "','" + OperatorDate.Replace("'", "''") + "','" + OperatorDate.Replace("'", "''") + "'," + ChargeSum + ",1," + ChargeSum + ",0,0,0,'', 0," + ChargeSum + " ,1,1," + HttpContext.Current.Session["UserID"].ToString() + ", getdate()," + ChargeSum + ",2,getdate(), 4,0, 0,0,0,0, 0,'') \n if ( @@rowcount < 0 )  \nBegin  \n 	Rollback transaction   \nEnd  \n declare @ID bigint \nselect @ID = SCOPE_IDENTITY()\r\ndeclare @CustomerChargeDetailID bigint\r\ndeclare @AfterChargeSum	decimal(18,2) \r\ndeclare @AfterDiscount decimal(18,2)\r\ndeclare @AfterBalance decimal(18,2)\r\ndeclare @ModifyDetailInfo varchar(8000)\r\nselect @CustomerChargeDetailID = @ID\r\nselect @AfterChargeSum = ChargeSum,@AfterDiscount=Discount,@AfterBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where ID = @CustomerChargeDetailID\r\nselect @ModifyDetailInfo = '新增应收款:'\r\nif (@AfterChargeSum > 0)\r\nbegin\r\nselect @ModifyDetailInfo = @ModifyDetailInfo + '应收金额' + convert(varchar(18),@AfterChargeSum)\r\nend\r\nif (@AfterDiscount > 0)\r\nbegin\r\nselect @ModifyDetailInfo = @ModifyDetailInfo + '减免金额' + convert(varchar(18),@AfterDiscount)\r\nend\r\nif (@AfterBalance > 0)\r\nbegin\r\nselect @ModifyDetailInfo = @ModifyDetailInfo + '实际应收' + convert(varchar(18),@AfterBalance)\r\nend\r\nexec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=0,@AfterChargeSum=@AfterChargeSum,\r\n@BeforeDiscount=0,@AfterDiscount=@AfterDiscount,@BeforeBalance=0,@AfterBalance=@AfterBalance,\r\n@ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"
if @@Error <> 0
begin
Rollback transaction
return
end
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
 Insert Into Wygl_Charge_ChargePayment ( CustomerID,HouseID,ChargeID,ChargeDetailID,BillNo,SubjectCode,PreCharge,ChargePaid,ShouldPaid,DisCount,DelaySum,DelayDisCount,OperatorDate,SquareTypeID,UserID,Remark,IsCheck,DailyClosingDay)
 values ( " + CustomerID + "," + HouseID + "," + ChargeID + ",@ID ,'" + BillNo.Replace("'", "''") + "',300100," + ChargeSum + "," + ChargeSum + "," + ChargeSum + ",0,0,0,'" + OperatorDate.Replace("'", "''") + "'," + SquareTypeID + "," + HttpContext.Current.Session["UserID"].ToString() + ",'" + Remark.Replace("'", "''") + "',0,@DailyClosingDay ) \n if ( @@rowcount < 0 )  \nBegin  \n 	Rollback transaction   \nEnd  \n declare @collChargePaymentID bigint , @ChargeItemID bigint  \nselect @collChargePaymentID = SCOPE_IDENTITY()\r\n select @ChargeItemID = ChargeItemID from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID = " + ChargeID + @"
	exec Charge_Bill_AddDetailBusiness @ChargeItemID= @ChargeItemID ,@BillNo='" + BillNo.Replace("'", "''") + "',@BillType='" + BillType.Replace("'", "''") + "',@SubjectCode='300100',@BusinessID=@collChargePaymentID,@Remark='" + Remark.Replace("'", "''") + @"'
 Commit transaction 
 ";

                // Runs the whole batch as one command, and its ReturnCode becomes the result.
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception err)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 当前预交费上次冲销读数信息查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetLastPreOperInfo(string CustomerID, string HouseID, string ChargeItemID,string IsUse)
        {
            // Returns at most one row, the newest non-cancelled record, where a null IsCanceled
            // counts as not cancelled. When IsUse is "1", ChargeItemID 0 is matched instead of the
            // passed item id, although that id is still parsed and must be numeric. With no match,
            // the table is empty.
            string strSql = string.Format("SELECT top 1 * FROM Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE CustomerID = {0} AND HouseID = {1} AND ChargeItemID = {2} AND ISNULL(IsCanceled,0) != 1 ORDER BY ID DESC", long.Parse(CustomerID), long.Parse(HouseID), IsUse.Equals("1") ? 0 : long.Parse(ChargeItemID));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 当前预交费自动生成
        /// </summary>
        /// <returns></returns>
        public ReturnCode ChargePreAuto(string CustomerID, string HouseID, string ChargeItemID, string CalcDate, string IsUse, string IsEnough, string ContractID,out string ResultBalance,string OperDate,string IsAutoDelay,string IsAverage)
        {

            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            try
            {
                // A parameter value of 1 selects the alternate stored procedure, which returns its
                // rows in a DataSet. Any other value uses the default procedure.
                int IsReplaceCalcDate = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200670", "1"));//是否启用代用起止日期
                // CalcDate must hold two parts separated by '-', each at most 8 characters, the
                // same shape as the CalclDate column produced above. Without a '-', indexing fails
                // and the catch block reports it.
                string StartDate = CalcDate.Split('-')[0];
                string EndDate = CalcDate.Split('-')[1];

                ParameterList paras = new ParameterList();
                paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                paras.addParameter("@CalcStartDate", SqlDbType.VarChar, 8, StartDate);
                paras.addParameter("@CalcEndDate", SqlDbType.VarChar, 8, EndDate);
                paras.addParameter("@IsUse", SqlDbType.TinyInt, 0, IsUse);
                paras.addParameter("@IsEnough", SqlDbType.TinyInt, 0, IsEnough);
                paras.addParameter("@IsAutoDelay", SqlDbType.TinyInt, 0, IsAutoDelay);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // Keeps the caller's date and adds the current time of day: characters 11 to 18 of
                // the formatted timestamp are the "HH:mm:ss" part.
                paras.addParameter("@OperDate", SqlDbType.DateTime, 0, Convert.ToDateTime(OperDate + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Substring(11, 8)));
                // ContractID is sent only when supplied, so the procedure falls back to its own
                // handling when it is absent.
                if (!string.IsNullOrEmpty(ContractID))
                    paras.addParameter("@ContractID", SqlDbType.BigInt, 0, ContractID);

                if(IsReplaceCalcDate == 1)
                {
                    rc = DataSource.RunProc("Charge_Calc_ChargePrePaymentAuto_ELRALOR", paras,ds);
                    if(ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }
                }
                else
                {
                    // IsAverage is sent only to the default procedure; the alternate branch
                    // ignores it.
                    paras.addParameter("@IsAverage", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(IsAverage));
                    rc = DataSource.RunProc("Charge_Calc_ChargePrePaymentAuto", paras, dt);
                }

                
                // The balance is the first cell of the first returned row, and an empty string
                // when no rows come back.
                if (dt != null && dt.Rows.Count > 0)
                    ResultBalance = dt.Rows[0][0].ToString();
                else
                    ResultBalance = "";

                // Clears the parameter list after use; the caller receives only rc and
                // ResultBalance.
                paras.clareParameters();
            }
            catch (Exception e)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
                // The out parameter must be assigned on every path, so the failure path also sets
                // it to an empty string.
                ResultBalance = "";
            }
            return rc;

        }

        /// <summary>
        /// 客户催缴单查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable QueryChargeReminderLetter(string strWhere, int HouseID)
        {
            // Lists reminder letters for customers who own or rent a house in scope, mapping
            // result, reason and status codes to labels from System_ParamValue.
            string strText = string.Empty;
            if (HouseID < 0) HouseID = 0;

            // @HouseID is varchar so it can be concatenated into the LIKE patterns below.
            strText = strText + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select b.CustomerName,d.Housename,e.ParamValueName ReminderResult,f.ParamValueName RejectReasonType,g.ParamValueName ProgressStatus, 
h.UserName DealUserName, 
a.* from Wygl_Charge_ChargeReminderLetter a WITH(NOLOCK)  
inner join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID 
inner join (  
	select CustomerID from Wygl_Tenement_Sales a WITH(NOLOCK)  
    inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID = b.ID ";

            if (HouseID > 0)
            {
                // Appended directly after the inner join's ON condition, so it narrows that join.
                // It matches when the house's AncestorID path plus its own id contains
                // "|HouseID|". For example, a path "|1|5|" for house 9 becomes "|1|5|9|", which
                // matches a chosen HouseID of 5.
                strText = strText + " \t and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  \n";
            }

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // A house qualifies when it lies under one of the operator's houses or an operator
                // house lies under it. The WHERE on x.operatorcode turns the left join into a
                // required match. This fragment must follow the house filter, which belongs to the
                // preceding ON clause.
                strText = strText + " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  \n  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
            }

            // UNION merges the sale-owner and rent-customer ids and removes duplicates, so each
            // customer appears once in c.
            strText = strText + @" 		Union  
		select RentCustomerID from Wygl_Tenement_RentMaster a WITH(NOLOCK)  
      inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID = b.ID ";

            if (HouseID > 0)
            {
                strText = strText + " \t\tand (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  \n";
            }

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strText = strText + " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  \n  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
            }

            // Here b is the customer table again, so d is the customer's own house and supplies
            // HouseName and the OrderStr used for sorting. 'where 1=1' lets strWhere start with '
            // and '.
            strText = strText + @" ) c on a.CustomerID = c.CustomerID 
 inner join CRM_HouseInfo d WITH(NOLOCK) on d.ID = b.HouseID  
 left  join System_ParamValue e WITH(NOLOCK) on e.ParamTypeID = '30352506' and e.ParamValue = a.ReminderResult 
 left  join System_ParamValue f WITH(NOLOCK) on f.ParamTypeID = '30352507' and f.ParamValue = a.RejectReasonType 
 left  join System_ParamValue g WITH(NOLOCK) on g.ParamTypeID = '30352505' and g.ParamValue = a.ProgressStatus 
 left  join System_Users h WITH(NOLOCK) on h.UserID = a.UserID 
 where 1=1  
";

            if (strWhere != null && !strWhere.Equals(""))
            {
                strText = strText + strWhere;
            }


            // Rows are grouped in house order and then by operator date, oldest first.
            strText = strText + " Order By  d.OrderStr ,a.OperatorDate ";

            DataTable dt = new DataTable();
            DataSource.Query(strText, null, dt);
            return dt;
        }

        /// <summary>
        /// 客户收费报表-统计
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable QueryChargePayment(string condition)
        {
            // condition must be non-empty, because ConditionToDict returns null otherwise and the
            // ContainsKey calls would fail.
            Dictionary<string, string> dict = this.ConditionToDict(condition);
            ParameterList paras = new ParameterList();
            // Only BeginBillNum, EndBillNum, BillType, IsOppose and IsFromClosing fall back to an
            // empty string when absent. Every other key is indexed directly and must be present in
            // the condition.
            paras.addParameter("@BeginBillNum", SqlDbType.VarChar, 20, dict.ContainsKey("BeginBillNum") ? dict["BeginBillNum"] : "");
            paras.addParameter("@EndBillNum", SqlDbType.VarChar, 20, dict.ContainsKey("EndBillNum") ? dict["EndBillNum"] : "");
            paras.addParameter("@BillType", SqlDbType.VarChar, 10, dict.ContainsKey("BillType") ? dict["BillType"] : "");
            paras.addParameter("@IsOppose", SqlDbType.VarChar, 10, dict.ContainsKey("IsOppose") ? dict["IsOppose"] : "");
            paras.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            paras.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            paras.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            paras.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            paras.addParameter("@HouseID", SqlDbType.VarChar, 10, dict["HouseID"]);
            paras.addParameter("@ChargeArray", SqlDbType.VarChar, -1, dict["ChargeArray"]);
            paras.addParameter("@ChargeStandardArray", SqlDbType.VarChar, -1, dict["ChargeStandardArray"]);
            paras.addParameter("@BillCheckStatus", SqlDbType.VarChar, 3, dict["BillCheckStatus"]);
            paras.addParameter("@FinanceCheckStatus", SqlDbType.VarChar, 10, dict["FinanceCheckStatus"]);
            paras.addParameter("@OpUserID", SqlDbType.VarChar, 5, dict["OpUserID"]);
            // The querying user comes from SystemUsers, not from the condition string.
            paras.addParameter("@QueryUserID", SqlDbType.VarChar, 5, SystemUsers.UserID.ToString());
            paras.addParameter("@AccountBook", SqlDbType.VarChar, 6, dict["AccountBook"]);
            paras.addParameter("@ClosingBeginDate", SqlDbType.VarChar, 10, dict["ClosingBeginDate"]);
            paras.addParameter("@ClosingEndDate", SqlDbType.VarChar, 10, dict["ClosingEndDate"]);
            paras.addParameter("@ShouldBeginDate", SqlDbType.VarChar, 10, dict["ShouldBeginDate"]);
            paras.addParameter("@ShouldEndDate", SqlDbType.VarChar, 10, dict["ShouldEndDate"]);
            paras.addParameter("@IsFromClosing", SqlDbType.VarChar, 2, dict.ContainsKey("IsFromClosing") ? dict["IsFromClosing"] : "");
            paras.addParameter("@SquareTypeIDArray", SqlDbType.VarChar, 100, dict["SquareTypeIDArray"]);
            paras.addParameter("@IsEnterAccountArray", SqlDbType.VarChar, 100, dict["IsEnterAccountArray"]);
            paras.addParameter("@ReportContentArray", SqlDbType.VarChar, 100, dict["ReportContentArray"]);
            paras.addParameter("@RoomStatus", SqlDbType.VarChar, 1000, dict["RoomStatus"]);
            paras.addParameter("@Precincts", SqlDbType.VarChar, 8000, dict["Precincts"]);
            paras.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, dict["CheckBeginDate"]);
            paras.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, dict["CheckEndDate"]);
            paras.addParameter("@DailyClosingBeginDate", SqlDbType.VarChar, 10, dict["DailyClosingBeginDate"]);
            paras.addParameter("@DailyClosingEndDate", SqlDbType.VarChar, 10, dict["DailyClosingEndDate"]);
            paras.addParameter("@DepositSubjectCode", SqlDbType.VarChar, 100, dict["DepositSubjectCode"]);
            paras.addParameter("@DealUserID", SqlDbType.VarChar, 2000, dict["DealUserID"]);
            paras.addParameter("@IsCalPreCharge", SqlDbType.Int, 0, dict["IsCalPreCharge"]);
            paras.addParameter("@BeginMoveInDate", SqlDbType.VarChar, 10, dict["BeginMoveInDate"]);
            paras.addParameter("@EndMoveInDate", SqlDbType.VarChar, 10, dict["EndMoveInDate"]);

            DataTable dt = new DataTable();
            // The procedure's ReturnCode is discarded, and the caller gets only the filled table.
            DataSource.RunProc("Charge_Payment_Sum1", paras, dt);
            return dt;
        }

        /// <summary>
        /// 把查询条件字符串转换为字典
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private Dictionary<string, string> ConditionToDict(string condition)
        {
            // Parses "key∝value§key∝value" pairs: "HouseID∝12§BillType∝A" gives HouseID=12 and
            // BillType=A. A repeated key keeps its last value. A segment without '∝', including
            // the empty one left by a trailing '§', fails on t[1]. Empty input returns null, not
            // an empty dictionary.
            Dictionary<string, string> temp = null;
            if (!string.IsNullOrEmpty(condition))
            {
                temp = new Dictionary<string, string>();
                string[] conditions = condition.Split(new char[] { '§' });
                foreach (string c in conditions)
                {
                    string[] t = c.Split(new char[] { '∝' });
                    temp[t[0]] = t[1];
                }
            }
            return temp;
        }

        /// <summary>
        /// 最后一笔收费时间是否大于3天
        /// </summary>
        /// <returns></returns>
        public int GetCurrentPaymentInfo()
        {
            // Returns 1 when the newest non-cancelled payment, taken as the highest ID, is more
            // than three days old, and 0 otherwise.
            int Result = 0;
            StringBuilder strText = new StringBuilder();
            strText.AppendLine("declare @EndTime DATETIME,@Hours DECIMAL(18,2)");
            strText.AppendLine("SELECT TOP 1 @EndTime=OperatorDate FROM dbo.Wygl_Charge_ChargePayment WITH(NOLOCK) WHERE IsCanceled=0 ORDER BY ID DESC");
            // DATEDIFF(HOUR) counts hour boundaries crossed, and the decimal division keeps
            // fractions. 80 hours gives 3.33 and returns 1, while exactly 72 gives 3 and returns
            // 0. With no payment, @Hours is null, the test is not true, and 0 is returned.
            strText.AppendLine("SELECT @Hours = DATEDIFF(HOUR,@EndTime,GETDATE())");
            strText.AppendLine("IF((@Hours/24) > 3)");
            strText.AppendLine("BEGIN");
            strText.AppendLine(" SELECT 1");
            strText.AppendLine("END");
            strText.AppendLine("ELSE");
            strText.AppendLine("BEGIN");
            strText.AppendLine(" SELECT 0");
            strText.AppendLine("END");

            DataTable dt = new DataTable();
            DataSource.Query(strText.ToString(), null, dt);
            // Either branch of the script selects exactly one row, so Rows[0] exists whenever the
            // query fills the table.
            if (dt != null)
            {
                Result = dt.Rows[0][0].CNullToInt();
            }
            return Result;
        }

        /// <summary>
        /// 分页获取调财务备注信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetChargeRemark(string strWhere, int start, int end)
        {

            #region 调取收费查询备注内容
            // Returns two result tables: the requested page, numbered 1-based by CreateDate newest
            // first with start and end inclusive, and the total row count. The temporary table is
            // dropped in the same batch.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder sb_strSql = new StringBuilder();
                sb_strSql.Append(" SELECT  ROW_NUMBER() OVER(ORDER BY CreateDate DESC) AS OrderNumber,ID,Remark INTO #temp FROM SystemUser_Remark_History WITH (NOLOCK) ");
                // strWhere follows 'WHERE 1=1' verbatim and must begin with a connector such as
                // AND.
                sb_strSql.AppendFormat(" WHERE 1=1 {0}; ", strWhere);
                sb_strSql.AppendFormat(" SELECT * FROM #temp WHERE OrderNumber BETWEEN {0} AND {1};", start, end);
                sb_strSql.Append(" SELECT COUNT(*) FROM #temp;DROP TABLE #temp; ");
                DataSource.Query(sb_strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                // Exceptions are passed on to the caller; nothing is handled here.
                throw ex;
            }
            #endregion
        }
        /// <summary>
        /// 添加调财务备注内容
        /// </summary>
        /// <returns></returns>
        public int AddChargeRemark(string userId, string content)
        {

            #region 添加财务备注内容
            try
            {
                StringBuilder sb_strSql = new StringBuilder();
                // CreateDate is taken from the database clock, not from the caller.
                sb_strSql.Append(" INSERT INTO SystemUser_Remark_History(UserID,Remark,CreateDate) VALUES(@UserID,@Remark,GETDATE())");
                ParameterList paras = new ParameterList();
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
                paras.addParameter("@Remark", SqlDbType.VarChar, -1, content);

                // The result is the Code from the ReturnCode that Execute returns, unchanged.
                int result = DataSource.Execute(sb_strSql.ToString(), paras).Code;
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion
        }

        /// <summary>
        /// 编辑财务备注内容
        /// </summary>
        /// <returns></returns>
        public int EditChargeRemark(string id, string content)
        {

            #region 编辑财务备注内容
            try
            {
                StringBuilder sb_strSql = new StringBuilder();
                // Changes only the Remark text of the row with the given ID, leaving UserID and
                // CreateDate as they were.
                sb_strSql.Append(" Update SystemUser_Remark_History SET Remark=@Remark WHERE ID = @ID; ");
                ParameterList paras = new ParameterList();
                paras.addParameter("@ID", SqlDbType.BigInt, 0, id);
                paras.addParameter("@Remark", SqlDbType.VarChar, -1, content);

                int result = DataSource.Execute(sb_strSql.ToString(), paras).Code;
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion
        }


        /// <summary>
        /// 删除财务备注内容
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public int DeleteChargeRemark(string ids)
        {

            #region 删除财务备注内容
            try
            {
                StringBuilder sb_strSql = new StringBuilder();
                // Each comma-separated id is trimmed, parsed to long and rejoined, so " 3, 7 ,12"
                // becomes "3,7,12". An empty or non-numeric element, such as one after a trailing
                // comma, throws before anything is deleted.
                sb_strSql.AppendFormat(" DELETE FROM SystemUser_Remark_History WHERE ID IN ({0});", string.Join(",", Array.ConvertAll(ids.Split(','), s => long.Parse(s.Trim()).ToString())));

                int result = DataSource.Execute(sb_strSql.ToString(), null).Code;
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion
        }

        /// <summary>
        /// 制单列表查询
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataSet GetMQueueList(int PageRows, int PageIndex, string condition)
        {
            // condition holds six '#'-separated fields in the order HouseID, Status, UserIDArray,
            // BeginDate, EndDate and TypeID. Fewer fields fail on indexing, and each field is
            // converted through PublicFuction.
            long HouseID = PublicFuction.CNullToInt64(condition.Split('#')[0]);
            string Status = PublicFuction.CNullToStr(condition.Split('#')[1]);
            string UserIDArray = PublicFuction.CNullToStr(condition.Split('#')[2]);
            string BeginDate = PublicFuction.CNullToStr(condition.Split('#')[3]);
            string EndDate = PublicFuction.CNullToStr(condition.Split('#')[4]);
            int TypeID = PublicFuction.CNullToInt(condition.Split('#')[5]);

            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            paras.addParameter("@Status", SqlDbType.VarChar, 100, Status);
            paras.addParameter("@UserIDArray", SqlDbType.VarChar, 1000, UserIDArray);
            paras.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            paras.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            paras.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            paras.addParameter("@PageRows", SqlDbType.Int, 0, PageRows);
            paras.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);
            // The querying user comes from SystemUsers, not from the condition string.
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSet dt = new DataSet();
            // Paging is handled by the stored procedure through PageIndex and PageRows. Its
            // ReturnCode is not checked, and the filled DataSet is returned as is.
            ReturnCode rc = DataSource.RunProc("Charge_Calc_MQueueList", paras, dt);
            return dt;
        }

    }
}
