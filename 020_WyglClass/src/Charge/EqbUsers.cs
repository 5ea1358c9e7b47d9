/*
 * Maintains Wygl_System_EqbUsers rows, each holding an AccountID, CertID, SealID and remark tied
 * to a department. The paged search parses an '&'-separated key=value string. It limits rows to a
 * department and its descendant departments through a recursive query stored in a temp table. Both
 * its count batch and its page batch build and drop that table separately. AddOrUpdate chooses
 * insert or update by ID and returns the result code, plus the new identity on insert. The
 * GetDepartmentID overloads translate between the ID and DepartmentID columns of
 * System_Department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;


namespace WyglClass.Charge
{
    public class EqbUsers : BusinessBase
    {
        public EqbUsers() : base("Wygl_System_EqbUsers")
        {
        }
        /// <summary>
        /// 获取需要查看的数据
        /// </summary>
        public DataTable findEqbUsers(string Condition, int PageSize, int CurrentPage, out int Count)
        {
            // CurrentPage is one-based, unlike the zero-based paging in DummyMeterDegrees.
            // PageSize=10 and CurrentPage=3 give b=21 and c=30, and the BETWEEN clause includes
            // both ends.
            int b = PageSize * (CurrentPage - 1) + 1;
            int c = PageSize * CurrentPage;
            string[] count = Condition.Split('&');
            string tempcondition = "";
            string condition1 = string.Empty; //机构筛选条件
            // Keys are matched with a case-sensitive Contains, not by exact name. The value is the
            // text between the first and second '='. A matching segment without '=' makes
            // Split('=')[1] throw IndexOutOfRangeException. For example, "AccountID=ab" adds " AND
            // eu.AccountID LIKE '%ab%' ", with single quotes doubled.
            foreach (string tempstr in count)
            {
                if (tempstr.Contains("DepartmentId"))
                {
                    // This filter only narrows the anchor of the recursive query. Without it every
                    // department is an anchor.
                    condition1 += " and DepartmentID = '" + tempstr.Split('=')[1].Replace("'", "''") + "' ";
                } 
                if (tempstr.Contains("AccountID"))
                {
                    tempcondition += " AND eu.AccountID LIKE '%" + tempstr.Split('=')[1].Replace("'", "''") + "%' ";
                }
                if (tempstr.Contains("CertID"))
                {
                    tempcondition += " AND eu.CertID LIKE '%" + tempstr.Split('=')[1].Replace("'", "''") + "%' ";
                }
                if (tempstr.Contains("SealID"))
                {
                    tempcondition += " AND eu.SealID LIKE '%" + tempstr.Split('=')[1].Replace("'", "''") + "%' ";
                }
            }
            string condition = string.Empty; 
            // The anchor rows are the filtered departments, and the recursive part adds each child
            // through FatherDepartmentID. DISTINCT removes the duplicates that appear when a
            // department is reached both as an anchor and as a descendant.
            condition = @" ;WITH cte as 
 ( 
 SELECT DepartmentID FROM System_Department WITH(nolock) WHERE 1=1 " + condition1 + @"
 UNION ALL 
 SELECT a.DepartmentID FROM System_Department a WITH(nolock) 
 INNER JOIN cte b ON a.FatherDepartmentID = b.DepartmentID 
 )  
 SELECT DISTINCT cte.DepartmentID INTO #TabDepartment FROM cte  
";
            // The INNER JOIN on #TabDepartment drops users whose department is outside the
            // subtree, even though sd is a left join. The table is dropped at the end so the page
            // batch can create it again.
            string strSql1 = condition +
                @" SELECT Count(0)  FROM 
 dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) 
 LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID 
 INNER JOIN #TabDepartment td ON sd.DepartmentID = td.DepartmentID 
 LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.UserID where 1=1 " + tempcondition + @"
 DROP TABLE #TabDepartment ";
            // The page batch repeats the same filter and orders rows by eu.ID. f_sd, joined on
            // sd.CompanyID, supplies FatherDepartmentName, which is empty when there is no match.
            string strSql2 = condition +
                " select * from ( " +
                "SELECT   ROW_NUMBER() OVER(ORDER BY eu.ID) AS RowID,eu.ID,eu.AccountID,eu.CertID,eu.SealID,eu.CreateTime,eu.Remark,eu.DepartmentID," +
                "sd.DepartmentName, u.UserName, " +
                "ISNULL(f_sd.DepartmentName,'') AS FatherDepartmentName  " +
                "FROM " +
                " dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) " +
                " LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID " +
                " LEFT JOIN dbo.System_Department f_sd WITH(NOLOCK) ON sd.CompanyID = f_sd.DepartmentID " +
                " INNER JOIN #TabDepartment td ON sd.DepartmentID = td.DepartmentID " +
                " LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.UserID where 1=1 " + tempcondition + ") t where t.RowID BETWEEN " + b + " AND " + c + @"
 DROP TABLE #TabDepartment ";


            DataTable Total = new DataTable();
            COSystemLib.DataSource.Query(strSql1, null, Total);
            // This assumes the count batch returns a row. Count is assigned before the page query
            // runs, so it is still set if that query fails.
            Count = COSystemLib.Base.PublicFuction.CNullToInt(Total.Rows[0][0]);

            DataTable dt = new DataTable();
            ReturnCode rcode = COSystemLib.DataSource.Query(strSql2, null, dt);
            // On a negative code the caller gets a new, empty table instead of whatever dt holds.
            if (rcode.Code < 0)
                dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 根据ID获取数据
        /// </summary>
        public DataTable findEqbUsers(int ID)
        {
            // Returns the single record's fields with the department and creator names. Its
            // ReturnCode is not checked.
            string strSql = " SELECT eu.DepartmentID,sd.DepartmentName,eu.AccountID,eu.CertID,eu.SealID,eu.Remark,u.UserName FROM " +
                            " dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) " +
                            " LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID " +
                            " LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.UserID where 1=1 and eu.ID = " + ID + "";
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rcode = COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        //更新或修改
        /// <param name="ID">ID  1,2,3</param>
        public string AddOrUpdate(int ID, string DepartmentId, string AccountID, string CertID, string SealID,string Remark)
        {
            string sql = "";
            long UID = COSystemLib.Ado.SystemUsers.UserID;
            DataTable error = new DataTable();
            ParameterList List = new ParameterList();
            List.addParameter("@DepartmentId", SqlDbType.VarChar, 1000, DepartmentId);
            List.addParameter("@AccountID", SqlDbType.VarChar, 1000, AccountID);
            List.addParameter("@CertID", SqlDbType.VarChar, 1000, CertID);
            List.addParameter("@SealID", SqlDbType.VarChar, 1000, SealID);
            List.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            // A positive ID updates that row and stamps the update user and time. Otherwise a new
            // row is inserted with the create user and time.
            if (ID > 0)
            {
                List.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, UID);
                List.addParameter("@UpdateTime", System.Data.SqlDbType.DateTime, 0, System.DateTime.Now);
                List.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                sql = "UPDATE Wygl_System_EqbUsers SET  AccountID=@AccountID,CertID=@CertID,SealID=@SealID,UpdateUserID=@UpdateUserID,UpdateTime=@UpdateTime,Remark = @Remark,DepartmentID=@DepartmentId WHERE ID = @ID";
                //修改
            }

            else
            {
                List.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UID);
                List.addParameter("@CreateTime", System.Data.SqlDbType.DateTime, 0, System.DateTime.Now);
                // The insert returns the new identity as column euID. The update returns no row,
                // so error stays empty.
                sql = @"Declare @BusinessID bigint
                INSERT dbo.Wygl_System_EqbUsers(  AccountID,CertID ,SealID ,CreateUserID ,CreateTime ,Remark ,DepartmentID)VALUES  (@AccountID,@CertID,@SealID,@CreateUserID,@CreateTime,@Remark,@DepartmentId) 
                SET @BusinessID = SCOPE_IDENTITY()
                select @BusinessID euID";
                //insert 
            }
            ReturnCode rcode = COSystemLib.DataSource.Query(sql, List, error);
            // The result is the code alone after an update, or "code|newID" after an insert. For
            // example, code 1 and identity 42 give "1|42".
            string num = rcode.Code.ToString();
            if (error != null && error.Rows.Count > 0)
            {
                num = num + "|" + error.Rows[0][0].ToString();
            }
            return num;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public int DelAll(string IDs)
        {
                // There is no try/catch here, so exceptions reach the caller. The result code is
                // returned unchanged, and @IDs is limited to 1000 characters.
                string strsql;
                strsql = " DELETE Wygl_System_EqbUsers WHERE ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs,','))";
                ParameterList List = new ParameterList();
                List.addParameter("@IDs", SqlDbType.VarChar, 1000, IDs);
                ReturnCode rcode = COSystemLib.DataSource.Execute(strsql, List);
                return rcode.Code;
        }
        /// <summary>
        /// 根据ID获取DepartmentID
        /// </summary>
        public string GetDepartmentID(int ID)
        {
            DataTable dt = new DataTable();
            // This overload looks up DepartmentID by the numeric ID. It throws on a negative code,
            // and Rows[0] throws when no department matches.
            string strSql = " SELECT DepartmentID FROM dbo.System_Department with(nolock) WHERE ID = " + ID + "";
            ReturnCode rcode = COSystemLib.DataSource.Query(strSql, null, dt);
            if (rcode.Code < 0)
                throw new Exception(rcode.Summary);
            return dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// This overload goes the other way and returns the numeric ID column for a DepartmentID.
        /// It fails in the same ways.
        /// </summary>
        public string GetDepartmentID(string DepartmentID)
        {
            DataTable dt = new DataTable();
            string strSql = " SELECT ID FROM dbo.System_Department with(nolock) WHERE DepartmentID = @DepartmentID";
            ParameterList List = new ParameterList();
            List.addParameter("@DepartmentID", SqlDbType.VarChar, 1000, DepartmentID);
            ReturnCode rcode = COSystemLib.DataSource.Query(strSql, List, dt);
            if (rcode.Code < 0)
                throw new Exception(rcode.Summary);
            return dt.Rows[0][0].ToString();
        }

    }
}
