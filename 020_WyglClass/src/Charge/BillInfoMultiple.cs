/*
 * Provides paged and export queries over bill batches in Bill_BillInfo, joined to their detail
 * ranges, used-bill rows and the current user's department rights. The constructor registers
 * select, from, where and order fragments with PaginationQuery and checks any order key the caller
 * supplies before using it. SetWhereSql parses a bind string and adds a test that a searched bill
 * number lies in a detail's FromNum to ToNum range, storing the result in WhereSql. QueryBill and
 * QueryBillToExcel both call SetWhereSql and then run their own SQL with GetWhereSql(0) plus
 * WhereSql: the first returns one page of distinct batches and a total count, the second one row
 * per detail.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;

namespace WyglClass.Charge
{
    public class BillInfoMultiple : PaginationQuery
    {

        #region 基本SQL定义

        /// <summary>
        /// ManageDepartmentsID must be set before GetWhereSql(1) runs, because that method reads it
        /// to decide whether to add the department-right condition.
        /// </summary>
        public BillInfoMultiple(string SessionID, string UserID, string ManageDepartmentsID, string orderKey)
        {

            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());

            SetUserID(UserID);
            this.ManageDepartmentsID = ManageDepartmentsID;
            DefineWhereSql(GetWhereSql(1));
            DefineOrderSql(GetOrderSql(orderKey));

        }


        private string GetSelectKeySql()
        {
            return @"select DISTINCT a.ID,a.BatchName" + "\r\n";

        }

        private string GetSelectDataSql()
        {
            return @"select DISTINCT a.ID, a.BatchCode, a.BatchName, Convert(varchar(10),a.BuyDate,120) BuyDate, b.UserName, a.FromCompany" + "\r\n";
        }

        private string GetSelectDataSql2()
        {
            // Same columns as GetSelectDataSql but without DISTINCT; QueryBill removes duplicates
            // in an outer select instead.
            return @"select a.ID, a.BatchCode, a.BatchName, Convert(varchar(10),a.BuyDate,120) BuyDate, b.UserName, a.FromCompany" + "\r\n";
        }

        private string GetFromAndJoinSql()
        {
            // The detail and used-bill joins can repeat a batch once per matching row, hence
            // DISTINCT in the selects. Join m matches the current user against the department of
            // the batch's creator, so m.ID is null where that user has no right to the department.
            return "from Bill_BillInfo a with (nolock) " + "\r\n"
                + "left join System_Users b with (nolock) on b.UserID = a.UserID" + "\r\n"
                + "LEFT JOIN dbo.Bill_BillInfoDetail d  with (nolock) ON a.ID = d.BillID " + "\r\n"
                + "LEFT JOIN Bill_BillUsed bu WITH(NOLOCK) ON bu.BillDetailID = d.ID " + "\r\n"
                + " left join System_UserDepartmentRight m with (nolock) on m.UserID = " + COSystemLib.Ado.SystemUsers.UserID + " AND m.DepartmentID=b.DepartmentID " + "\r\n";
        }

        private string GetWhereSql(int flag)
        {
            string whereSql = "where 1 = 1 ";

            // The condition is added only when ManageDepartmentsID is non-empty; both branches add
            // the same text, so the value of flag does not change the result.
            if (!String.IsNullOrEmpty(ManageDepartmentsID))
            {
                if (flag == 0)
                {
                    whereSql += " and m.ID is not null ";
                }
                else
                {
                    whereSql += " and m.ID is not null ";
                }
            }
            return whereSql;
        }

        /// <summary>
        /// Builds an OR chain testing whether c.ManageDepartmentsID, with quotes stripped and
        /// wrapped in commas, contains each requested ID: "4,7" gives ',' + ... + ',' like '%,4,%'
        /// or ... like '%,7,%'. Reading Length throws when ManageDepartmentsID is null.
        /// </summary>
        private string GetGrandSql()
        {
            string s = String.Empty;
            if (ManageDepartmentsID.Length > 0)
            {
                string[] ManageDepartmentsIDArr = ManageDepartmentsID.Split(',');
                for (int i = 0; i < ManageDepartmentsIDArr.Length; i++)
                {
                    s += "','" + " + Replace(c.ManageDepartmentsID,'''','') + '," + "' like '%," + ManageDepartmentsIDArr[i].Replace("'", "") + ",%'";
                    if (i < ManageDepartmentsIDArr.Length - 1)
                    {
                        s += " or ";
                    }

                }
            }
            return s;
        }

        /// <summary>
        /// Fixed order used by QueryBill's page query, whatever order key the constructor was
        /// given.
        /// </summary>
        private string GetOrderSql()
        {
            return "\r\norder by ID desc";
        }
        /// <summary>
        /// Accepts only comma-separated items of one or two words: a column reference made of
        /// dot-separated names (letters, digits or "_", optionally in brackets) plus an optional
        /// ASC or DESC. E.g. "a.BuyDate desc, [BatchName]" passes; "BuyDate desc x", "BuyDate;" and
        /// "ID," fail.
        /// </summary>
        private static bool IsOrderKey(string orderKey)
        {
            foreach (string item in orderKey.Split(','))
            {
                // A null separator array splits on whitespace, and RemoveEmptyEntries drops the
                // empty pieces left by repeated spaces.
                string[] words = item.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words.Length > 2)
                {
                    return false;
                }
                if (words.Length == 2
                    && !words[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !words[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                foreach (string part in words[0].Split('.'))
                {
                    // Brackets are stripped only when something lies between them; "[]" stays
                    // whole and then fails on its "[" character.
                    string name = (part.Length > 2 && part.StartsWith("[") && part.EndsWith("]")) ? part.Substring(1, part.Length - 2) : part;
                    if (name.Length == 0)
                    {
                        return false;
                    }
                    foreach (char c in name)
                    {
                        // char.IsLetterOrDigit accepts any Unicode letter, so names in non-Latin
                        // scripts also pass.
                        if (!char.IsLetterOrDigit(c) && c != '_')
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A valid key gets ID desc appended as a tie-breaker; an empty or rejected key falls back
        /// to ID desc alone.
        /// </summary>
        private string GetOrderSql(string orderKey)
        {
            if (!String.IsNullOrEmpty(orderKey) && IsOrderKey(orderKey))
            {
                return "\r\norder by " + orderKey + " ,ID desc";
            }
            else
            {
                return "\r\norder by ID desc";
            }
        }

        #endregion


        /// <summary>
        /// Appended to by every SetWhereSql call and never reset within an instance.
        /// </summary>
        public string WhereSql = String.Empty;

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable ht = new Hashtable();
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            // Opens a group that starts false when either bill number has text, so the OR clauses
            // below decide the match; with neither it starts true. E.g. more "100" alone gives (
            // 1=0 or '100' BETWEEN d.FromNum AND d.ToNum).
            WhereSql += " and ( " + ((PublicFuction.CNullToStr(ht["bu_sBillNum_more"]) + PublicFuction.CNullToStr(ht["bu_sBillNum_less"])).Length > 0 ? "1=0 " : "1=1 ");
            if (ht.ContainsKey("bu_sBillNum_more"))
            {
                WhereSql += " or '" + PublicFuction.CNullToStr(ht["bu_sBillNum_more"]).Replace("'", "''") + "' BETWEEN d.FromNum AND d.ToNum ";
            }
            if (ht.ContainsKey("bu_sBillNum_less"))
            {
                WhereSql += " or '" + PublicFuction.CNullToStr(ht["bu_sBillNum_less"]).Replace("'", "''") + "' BETWEEN d.FromNum AND d.ToNum ";
            }

            WhereSql += ")";
            DefineWhereSql(WhereSql);
        }


        /// <summary>
        /// Returns an empty string, so the prefixes it adds in QueryBill contribute nothing.
        /// </summary>
        private string GetDepartmentIDs()
        {
            string strDepartmentIDs = "";

            return strDepartmentIDs;
        }

        public DataTable QueryBill(int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // CurrPage 1 with PageRows 10 gives rows 1 to 10; both bounds are inclusive in the
            // BETWEEN below.
            int BeginRow = (CurrPage - 1) * PageRows + 1;
            int EndRow = CurrPage * PageRows;
            SetWhereSql(BindCondition);
            string sqlCount = GetDepartmentIDs() + "\n select count(0) from ( select distinct a.ID  " + GetFromAndJoinSql() + GetWhereSql(0) + WhereSql + " ) t ";
            // The inner select keeps duplicates and DISTINCT t1.* collapses them; rows are then
            // numbered by ID descending, the page slice is kept and it is ordered by ID desc. The
            // constructor's order key plays no part here.
            string sql = GetDepartmentIDs() + "\n select * from ( select ROW_NUMBER() OVER(ORDER BY ID desc) AS RowID,* from (select DISTINCT t1.* from( " + GetSelectDataSql2() + GetFromAndJoinSql() + GetWhereSql(0) + WhereSql + ") t1 ) t ) t2 WHERE t2.RowID BETWEEN " + BeginRow + " AND " + EndRow + " " + GetOrderSql();

            DataTable dtCount = new DataTable();
            ReturnCode ret1 = COSystemLib.DataSource.Query(sqlCount, null, dtCount);
            if (ret1.Code < 0)
            {
                throw new Exception(ret1.Summary);
            }
            // count(0) without GROUP BY returns a single row, so Rows[0] is present once the query
            // has succeeded.
            TotalCount = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

            DataTable dt = new DataTable();
            ret1 = COSystemLib.DataSource.Query(sql, null, dt);
            if (ret1.Code < 0)
            {
                throw new Exception(ret1.Summary);
            }
            return dt;
        }

        public DataTable QueryBillToExcel(string BindCondition)
        {
            // Not paged: every matching row is returned in one DataTable.
            SetWhereSql(BindCondition);
            // Starts from Bill_BillInfoDetail, so each detail becomes its own row. BookCount pairs
            // the serial rule's short name with the batch's detail count, PageInfo and StatInfo
            // build display text, and StatInfo is empty when IsDraw is 0. The where text is placed
            // at {0} by string.Format.
            string sql = string.Format(@"
                SELECT 
			    a.ID, a.BatchCode, a.BatchName, Convert(varchar(10),a.BuyDate,120) BuyDate, b.UserName, 
			    a.FromCompany,d.BillDetailName,pv.ParamValueName BillTypeName,d.BillCode,bsr.SimpleName+':'+CONVERT(VARCHAR(10),bdBillID.BillIDCount) BookCount,
			    '面额' + Convert(varchar(20),d.PageBalance) + ' 号码从' + Convert(varchar(20),d.FromNum) + '到' + Convert(varchar(20),d.ToNum) + ' 共 ' +  Convert(varchar(20),d.PreNum) + '张' PageInfo,
			    (case d.IsDraw when 0 then '否' when 1 then '是' when 2 then '退领' END) IsDrawName,
			    (case d.IsDraw 
			    when 0 then '' 
			    when 1 then '领用' + Convert(varchar(20),d.DrawNum) + '张 使用' + Convert(varchar(20),d.UsedNum) + '张 销号' + Convert(varchar(20),d.CheckedNum) + '张 废弃' + Convert(varchar(20),d.DestroyNum) + '张' 
			    when 2 then '未领' + Convert(varchar(20),d.PreNum - d.DrawNum) + '张 领用' + Convert(varchar(20),d.DrawNum) + '张 使用' + Convert(varchar(20),d.UsedNum) + '张 销号' + Convert(varchar(20),d.CheckedNum) + '张 废弃' + Convert(varchar(20),d.DestroyNum) + '张' 
			    END) StatInfo
			    from Bill_BillInfoDetail d with (nolock) 
			    LEFT JOIN dbo.Bill_BillInfo a  with (nolock) ON a.ID = d.BillID 
			    left join System_Users b with (nolock) on b.UserID = a.UserID
			    LEFT JOIN Bill_BillUsed bu WITH(NOLOCK) ON bu.BillDetailID = d.ID 
			    left join System_UserDepartmentRight m with (nolock) on m.UserID = " + COSystemLib.Ado.SystemUsers.UserID + @" AND m.DepartmentID=b.DepartmentID 
			    left join System_ParamValue pv  with (nolock) on pv.ParamTypeID = '30350005' and pv.ParamValue = d.BillType
                left join Bill_BillBookSerailRule bsr with(nolock) on bsr.BillType = d.BillType
			    LEFT JOIN 
			    (
					    SELECT COUNT(1) BillIDCount,bd.BillID FROM Bill_BillInfoDetail bd WITH(nolock) GROUP BY bd.BillID
			    )  bdBillID ON bdBillID.BillID = d.BillID
			    {0}
			    ORDER by a.BatchName DESC",
                GetWhereSql(0) + WhereSql);


            DataTable dt = new DataTable();
            ReturnCode ret1 = COSystemLib.DataSource.Query(sql, null, dt);
            if (ret1.Code < 0)
            {
                throw new Exception(ret1.Summary);
            }
            return dt;
        }
    }

}
