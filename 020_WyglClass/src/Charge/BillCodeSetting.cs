/*
 * Reads and writes rows of Wygl_Charge_BW_BillCode through COSystemLib.DataSource, with no state
 * kept between calls. The two Query overloads build SELECT text joined to System_Users to get user
 * names. Delete removes one row by ID. Edit turns a Hashtable of column/value pairs into an UPDATE
 * keyed on its "ID" entry. Add runs one SQL batch that inserts a row or updates the existing one,
 * matched on UserID alone or on UserID plus KeyNo, and stamps OptUserID with the logged-in user
 * and OptDate with GETDATE().
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib.Base;
using System.Collections;

namespace WyglClass.Charge
{

    /// <summary>
    /// Has no fields; each method builds its own SQL text and parameter list and returns what
    /// DataSource gives back.
    /// </summary>
    public class BillCodeSetting
    {
        /// <summary>
        /// 查询票据机设置信息
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public DataTable Query(string userName,int isOnly)
        {
            StringBuilder sb = new StringBuilder();
            // Stays null when no name filter is given, so DataSource.Query then receives a null
            // parameter list.
            ParameterList p = null;
            sb.AppendLine("SELECT a.*,b.UserName,c.UserName AS OptUserName ");
            sb.AppendLine("FROM Wygl_Charge_BW_BillCode a  with (nolock) ");
            sb.AppendLine("LEFT JOIN dbo.System_Users b  with (nolock) ON a.UserID=b.UserID");
            sb.AppendLine("LEFT JOIN dbo.System_Users c  with (nolock) ON a.OptUserID=c.UserID");
            // WHERE 1=1 lets each optional filter below be appended the same way, as an "AND ..."
            // line.
            sb.AppendLine("WHERE 1=1 ");
            // Only null skips the filter; an empty string still adds the LIKE, and '%' + '' + '%'
            // matches every non-null user name.
            if (userName != null)
            {
                sb.AppendLine("AND b.UserName LIKE '%' + @UserName + '%'");
                p = new ParameterList();
                p.addParameter("@UserName", System.Data.SqlDbType.VarChar, 500, userName);
            }

            // isOnly 1 limits the result to rows whose UserID is the logged-in user; any other
            // value returns every user's rows.
            if (isOnly == 1)
            {
                sb.AppendLine("AND a.UserID=" + COSystemLib.Ado.SystemUsers.UserID);
            }

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }
        /// <summary>
        /// Returns at most one row for the ID; unlike the name search this uses an INNER JOIN, so a
        /// row whose UserID has no System_Users match is not returned.
        /// </summary>
        public DataTable Query(Int64 id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT a.*,u.UserName ");
            sb.AppendLine("FROM Wygl_Charge_BW_BillCode a with (nolock) ");
            sb.AppendLine("INNER JOIN dbo.System_Users u  with (nolock) ON a.UserID=u.UserID");
            sb.AppendLine("WHERE a.ID=@ID");
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            COSystemLib.DataSource.Query(sb.ToString(), p, dt);
            return dt;
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(Int64 id)
        {
            // The ReturnCode from Execute is returned unchanged; an ID with no row gets no special
            // handling here.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);

            string sql = " Delete from Wygl_Charge_BW_BillCode where ID=@ID";
            ReturnCode ret = COSystemLib.DataSource.Execute(sql, p);
            return ret;
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            ReturnCode ret = null;
            sb.Append("Update Wygl_Charge_BW_BillCode Set ");
            // Without an "ID" entry no SQL runs and a new default ReturnCode is returned.
            if (ht["ID"] != null)
            {
                Int64 ID = Convert.ToInt32(ht["ID"]);
                // ID is taken out so that the loop emits only the columns to set; this changes the
                // caller's Hashtable too.
                ht.Remove("ID");
                IDictionaryEnumerator ide = ht.GetEnumerator();
                while (ide.MoveNext())
                {
                    // Each key becomes a bracketed column name with "]" doubled, and each value a
                    // quoted literal with "'" doubled; e.g. Remark = O'Neil gives
                    // [Remark]='O''Neil',. A null value throws on ToString.
                    sb.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                    sb.Append("'" + ide.Value.ToString().Replace("'", "''") + "',");
                }
                // The builder always holds at least the "Update ... Set " prefix, so this test
                // always passes; the character removed is the comma after the last pair.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(" where ID=").Append(ID);
                ret = COSystemLib.DataSource.Execute(sb.ToString(), null);
            }
            else
            {
                ret = new ReturnCode();
            }
            return ret;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            String pUserID = COSystemLib.Base.PublicFuction.CNullToStr(ht["UserID"]);
            String pBillCode = COSystemLib.Base.PublicFuction.CNullToStr(ht["BillCode"]);
            String pKeyPwd = COSystemLib.Base.PublicFuction.CNullToStr(ht["KeyPwd"]);
            String pKeyNo = COSystemLib.Base.PublicFuction.CNullToStr(ht["KeyNo"]);
            int pTopMargin = COSystemLib.Base.PublicFuction.CNullToInt(ht["TopMargin"]);
            int pLeftMargin = COSystemLib.Base.PublicFuction.CNullToInt(ht["LeftMargin"]);
            int pPTopMargin = COSystemLib.Base.PublicFuction.CNullToInt(ht["PTopMargin"]);
            int pPLeftMargin = COSystemLib.Base.PublicFuction.CNullToInt(ht["PLeftMargin"]);
            StringBuilder sb = new StringBuilder();
            // An empty KeyNo makes UserID alone the match key, so a user has a single such row and
            // KeyNo is neither inserted nor updated. With a KeyNo, the match is on UserID plus
            // KeyNo, so one user can hold several rows.
            if (String.IsNullOrEmpty(pKeyNo))
            {
                // The existence test and the insert or update run in one batch: when a row already
                // matches, its values are overwritten, so Add also acts as a save.
                sb.AppendLine("IF NOT EXISTS (SELECT 1 FROM Wygl_Charge_BW_BillCode  with (nolock) WHERE UserID=@UserID)");
                sb.AppendLine("BEGIN");
                sb.AppendLine("     INSERT INTO Wygl_Charge_BW_BillCode(UserID,BillCode,KeyPwd,OptUserID,OptDate,TopMargin,LeftMargin,PTopMargin,PLeftMargin)");
                sb.AppendLine("     SELECT @UserID,@BillCode,@KeyPwd,@OptUserID,GETDATE(),@TopMargin,@LeftMargin,@PTopMargin,@PLeftMargin");
                sb.AppendLine("END");
                sb.AppendLine("ELSE");
                sb.AppendLine("BEGIN");
                sb.AppendLine("     UPDATE Wygl_Charge_BW_BillCode SET BillCode=@BillCode,KeyPwd=@KeyPwd,OptUserID=@OptUserID,OptDate=GETDATE(),");
                sb.AppendLine("     TopMargin=@TopMargin,LeftMargin=@LeftMargin,PTopMargin=@PTopMargin,PLeftMargin=@PLeftMargin Where UserID=@UserID");
                sb.AppendLine("END");
            }
            else
            {
                sb.AppendLine("IF NOT EXISTS (SELECT 1 FROM Wygl_Charge_BW_BillCode  with (nolock) WHERE UserID=@UserID AND KeyNo=@KeyNo)");
                sb.AppendLine("BEGIN");
                sb.AppendLine("     INSERT INTO Wygl_Charge_BW_BillCode(UserID,BillCode,KeyPwd,KeyNo,OptUserID,OptDate,TopMargin,LeftMargin,PTopMargin,PLeftMargin)");
                sb.AppendLine("     SELECT @UserID,@BillCode,@KeyPwd,@KeyNo,@OptUserID,GETDATE(),@TopMargin,@LeftMargin,@PTopMargin,@PLeftMargin");
                sb.AppendLine("END");
                sb.AppendLine("ELSE");
                sb.AppendLine("BEGIN");
                sb.AppendLine("     UPDATE Wygl_Charge_BW_BillCode SET BillCode=@BillCode,KeyPwd=@KeyPwd,OptUserID=@OptUserID,OptDate=GETDATE(),");
                sb.AppendLine("     TopMargin=@TopMargin,LeftMargin=@LeftMargin,PTopMargin=@PTopMargin,PLeftMargin=@PLeftMargin Where UserID=@UserID AND KeyNo=@KeyNo");
                sb.AppendLine("END");
            }
           
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", System.Data.SqlDbType.VarChar, 500, pUserID);
            p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 500, pBillCode);
            p.addParameter("@KeyPwd", System.Data.SqlDbType.VarChar, 500, pKeyPwd);
            // @KeyNo is bound in both cases, even though the first batch never refers to it.
            p.addParameter("@KeyNo", System.Data.SqlDbType.VarChar, 500, pKeyNo);
            p.addParameter("@TopMargin", System.Data.SqlDbType.Int, 10, pTopMargin);
            p.addParameter("@LeftMargin", System.Data.SqlDbType.Int, 10, pLeftMargin);
            p.addParameter("@PTopMargin", System.Data.SqlDbType.Int, 10, pPTopMargin);
            p.addParameter("@PLeftMargin", System.Data.SqlDbType.Int, 10, pPLeftMargin);
            // OptUserID records the logged-in user who made the change, which can differ from the
            // row's own UserID.
            p.addParameter("@OptUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            return COSystemLib.DataSource.Execute(sb.ToString(), p);
        }
    }
}
