/*
 * Builds paged queries over Bill_BillDraw rows joined to bill details, batches, users,
 * departments, used-bill rows and shift codes, inner-joined to the department set that
 * Fn_System_UserDepartmentRight_GetDepartmentID returns for the logged-in user's ID. The
 * constructor registers the select, from, where and order fragments with the PaginationQuery base.
 * SetWhereSql parses a bind-condition string, adds bill-number, date, precinct and shift filters
 * and, for users without a given role right, a DealUserID limit, all gathered in the WhereSql
 * field. QueryBill calls SetWhereSql first, then runs its own count query and ROW_NUMBER page
 * query built from the same fragments plus WhereSql.
 */
using System;
using System.Data;
using System.Collections;
using COSystemLib;

namespace WyglClass.Charge
{
    public class BillDrawInfoMuitiple : PaginationQuery
    {
        private string ManageDepartmentsID = string.Empty;

        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }

        public BillDrawInfoMuitiple(string SessionID)
        {

            // The business key is the session ID plus a fixed suffix, e.g. session "abc" gives
            // "abc_PRIMARYBUFFERKEY".
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }
        private string GetSelectKeySql()
        {
            // Selects the same DrawDate and FromToNum values that GetOrderSql sorts by, built the
            // same way as in the data select.
            return "select distinct a.ID,a.DrawDate,'从' + b.FromNum + '到' + b.ToNum FromToNum \r\n";
        }

        private string GetSelectDataSql()
        {
            // FromToNum joins FromNum and ToNum as text between 从 and 到. The department shows as
            // "parent>child" when a parent row was joined (fe.ID>0), else as its own name alone.
            return @"select distinct a.ID, c.BatchName, b.BillDetailName, Convert(varchar(10),a.DrawDate,120) DrawDate, d.UserName DealUserName, case when fe.ID>0 then fe.DepartmentName+'>'+e.DepartmentName else e.DepartmentName end DrawDepartmentName, f.UserName DrawUserName, '从' + b.FromNum + '到' + b.ToNum FromToNum, a.DrawNum, a.SubjectCode,a.Remark,b.BillCode,u.UserName as UseUserName,a.DrawUserID, a.PrecinctID,sp.ParamValueName as BillTypeName,sb.BillCode as BillShiftName " + "\r\n";
        }

        private string GetFromAndJoinSql()
        {
            // Alias g adds no selected columns; it serves the BillNum filters, and since a detail
            // can have several g rows, the selects use DISTINCT. The last INNER JOIN drops every
            // draw whose DrawDepartmentID is not in the function's result for the current user ID.
            return @"from Bill_BillDraw a WITH(NOLOCK) 
left join Bill_BillInfoDetail b WITH(NOLOCK) on b.ID = a.BillDetailID
left join Bill_BillInfo c WITH(NOLOCK) on c.ID = b.BillID
left join System_Users d WITH(NOLOCK) on d.UserID = a.DealUserID
left join System_Department e WITH(NOLOCK) on e.DepartmentID = a.DrawDepartmentID
LEFT JOIN dbo.System_Department fe WITH(nolock) ON fe.DepartmentID = e.FatherDepartmentID 
left join System_Users f WITH(NOLOCK) on f.UserID = a.DrawUserID
left join System_Users u WITH(NOLOCK) on u.UserID = a.UseUserID
left join System_paramValue sp WITH(NOLOCK) on sp.ParamValue=b.BillType and sp.ParamTypeID = '30350005' 
LEFT JOIN [Bill_BillUsed] g WITH(NOLOCK) ON g.[BillDetailID] = b.id 
left join Wygl_Charge_Shift_BillCode sb with (nolock) on sb.ID=a.BillShift 
INNER JOIN dbo.Fn_System_UserDepartmentRight_GetDepartmentID(" + COSystemLib.Ado.SystemUsers.UserID + ") dd ON dd.DepartmentID=a.DrawDepartmentID \r\n";
        }

        private string GetWhereSql()
        {
            return @"where 1 = 1 ";
        }

        private string GetOrderSql()
        {
            return @" order by DrawDate,FromToNum";
        }



        /// <summary>
        /// SetWhereSql appends to this field and never resets it, so on one instance conditions
        /// from earlier calls stay in place.
        /// </summary>
        public string WhereSql = string.Empty;

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable ht = new Hashtable();
            // Besides its returned SQL, GetStandardWhereSql fills ht with the bound keys that the
            // checks below read.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out ht);

            if (ht.ContainsKey("BeginBillNum"))
            {
                WhereSql += " and g.BillNum >= '" + ht["BeginBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }

            if (ht.ContainsKey("EndBillNum"))
            {
                WhereSql += " and g.BillNum <= '" + ht["EndBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (ht.ContainsKey("BeginDate"))
            {
                WhereSql += " and a.DrawDate>= '" + ht["BeginDate"].ToString().Replace("'", "''") + "' \r\n";
            }

            if (ht.ContainsKey("EndDate"))
            {
                // The end day is made exclusive of the next midnight: an end day D gives DrawDate
                // < D+1, so draws at any time on D are kept.
                WhereSql += " and a.DrawDate < '" + COSystemLib.Base.PublicFuction.CNullToDate(ht["EndDate"]).AddDays(1).ToString("yyyy-MM-dd") + "' \r\n";
            }

            if (ht.ContainsKey("Precincts"))
            {
                // A value of "0" or an empty value means no precinct filter.
                if (COSystemLib.Base.PublicFuction.CNullToStr(ht["Precincts"]) != "0" && COSystemLib.Base.PublicFuction.CNullToStr(ht["Precincts"]) != "")
                {
                    // PrecinctID holds a comma list, and wrapping both sides in commas matches
                    // whole entries only: Precincts "3,12" gives (',' + PrecinctID + ',' like
                    // '%,3,%' OR ... like '%,12,%'), so "13,5" matches neither.
                    WhereSql += " and ( ','+ a.PrecinctID+',' like   '%," + (ht["Precincts"].ToString().Split(',')[0].Replace("'", "''")) + ",%' \r\n";

                    for (int i = 1; i < ht["Precincts"].ToString().Split(',').Length; i++)
                    {
                        WhereSql += " OR ','+ a.PrecinctID+',' like   '%," + (ht["Precincts"].ToString().Split(',')[i].Replace("'", "''")) + ",%' \r\n";
                    }

                    WhereSql += " ) \r\n";
                }
            }
            if (ht.ContainsKey("BillShift"))
            {
                // Only a shift ID above zero filters; zero or a negative value leaves all shifts.
                if (COSystemLib.Base.PublicFuction.CNullToInt64(ht["BillShift"])>0) WhereSql += " and a.BillShift=" + COSystemLib.Base.PublicFuction.CNullToStr(ht["BillShift"]);
            }

            //查看权限--无权限只能看到个人的
            DataTable dtR = new DataTable();
            // Looks for any role of the current user that holds the right for menu '30353412'.
            string sql = "SELECT 1 FROM dbo.System_RoleRight WHERE  RoleID IN" +
                    "(SELECT RoleID FROM dbo.System_RoleUser WHERE UserID =" + COSystemLib.Ado.SystemUsers.UserID + " ) and MenuID='30353412'";
            COSystemLib.DataSource.Query(sql, null, dtR);
            // Without that right, system parameter '303535' decides: "0" keeps only draws that the
            // user dealt; any other value leaves them all.
            if (dtR == null || dtR.Rows.Count <= 0)
            {
                string AllStatus = new COSystemLib.Ado.SystemParamValue().getParamValue("303535", "0");
                if (AllStatus == "0")
                {
                    WhereSql += " and a.DealUserID= " + COSystemLib.Ado.SystemUsers.UserID;
                }
            }

            DefineWhereSql(WhereSql);
        }

        public DataTable QueryBill(int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // Row bounds are 1-based and inclusive: CurrPage 3 with PageRows 20 gives rows 41 to
            // 60.
            int BeginRow = (CurrPage - 1) * PageRows + 1;
            int EndRow = CurrPage * PageRows;

            SetWhereSql(BindCondition);
            // Counts distinct draw IDs over the same joins and filters as the page query, so
            // TotalCount matches the rows that can be paged.
            string sqlCount = " select count(0) from ( select distinct a.ID " + GetFromAndJoinSql() + GetWhereSql() + WhereSql + " ) t ";

            // Rows are numbered by ID over the distinct set and the page slice is taken first;
            // only then is it ordered by DrawDate and FromToNum, so that sort applies within one
            // page.
            string sql = " select * from ( select ROW_NUMBER() OVER(ORDER BY ID) AS RowID,* from ( " + GetSelectDataSql() + GetFromAndJoinSql() + GetWhereSql() + WhereSql + " ) t ) t2   WHERE t2.RowID BETWEEN " + BeginRow + " AND " + EndRow + " " + GetOrderSql();

            DataTable dtCount = new DataTable();
            COSystemLib.Base.ReturnCode ret1 = COSystemLib.DataSource.Query(sqlCount, null, dtCount);
            // A negative ReturnCode.Code counts as failure and is raised as an Exception carrying
            // its Summary.
            if (ret1.Code < 0)
            {
                throw new Exception(ret1.Summary);
            }
            // count(0) without GROUP BY always returns exactly one row, so Rows[0] exists once the
            // query succeeds.
            TotalCount = COSystemLib.Base.PublicFuction.CNullToInt(dtCount.Rows[0][0]);

            DataTable dt = new DataTable();
            ret1 = COSystemLib.DataSource.Query(sql, null, dt);
            if (ret1.Code < 0)
            {
                throw new Exception(ret1.Summary);
            }
            return dt;
        }
    }
}
