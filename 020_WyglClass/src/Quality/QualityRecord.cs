/*
 * Reads and writes quality-check records and their related tables by building SQL batches, or
 * parameter lists for stored procedures, and passing them to DataSource.Query, Execute or RunProc.
 * Insert and Update turn a Hashtable of column names and values into one batch that also relinks
 * today's unattached System_File rows to the record's FileID. Check lines come from two kinds of
 * standard items: a three-level tree (ItemKind 1 span, 2 item, 3 content) and free items with no
 * ItemMasterID or AncestorID, whose span and item names sit in AncestorName separated by '|'. The
 * batches that read free items are led by GetItemNameSql or GetItemNameSql2, which declare @index1
 * and @index2 for the union branch that follows. Workflow lookups open a separate connection to
 * the BPM database, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// Has no fields, so calls on one instance do not depend on each other and may come in any
    /// order.
    /// </summary>
    public class QualityRecord
    {
        /// <summary>
        /// Builds one INSERT from every entry in ht, relinks file rows and reads back the new
        /// identity. On success id gets the first cell of the result, otherwise 0. ht must hold
        /// FileID and UpdateUserID, because the Hashtable indexer returns null for a missing key
        /// and ToString on it throws. Any null value also throws at ToString.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator enumer = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbColumn = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            // Columns and values are appended in the same pass over the enumerator, so the nth
            // column always lines up with the nth value, whatever order the Hashtable yields.
            while (enumer.MoveNext())
            {

                // Spaces are stripped from the key and ']' is doubled, so the name stays inside
                // its brackets, e.g. key "Check Date" becomes [CheckDate].
                sbColumn.Append("[" + PublicFuction.CStrToSqlStr(enumer.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // The test is on the untrimmed value, so only an exact empty string becomes Null
                // here; a value of spaces is stored quoted. Update trims before the same test.
                if (!enumer.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(enumer.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            // When ht is empty nothing is appended and the command text stays empty.
            if (sbColumn.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityRecord ");
                sbSql.AppendLine("(");
                // Substring drops the comma left after the last column, e.g. "[A],[B]," becomes
                // "[A],[B]"; the values line below is trimmed the same way.
                sbSql.AppendLine(sbColumn.ToString().Substring(0, sbColumn.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // System_File rows still at FileID 0, created on the server's current calendar day
                // (DateDiff in days is 0) by the user given as UpdateUserID, are given this
                // record's FileID. Quotes are doubled so each value stays inside its literal.
                sbSql.AppendLine("update System_File set FileID='" + ht["FileID"].ToString().Replace("'", "''") + "' where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID='" + ht["UpdateUserID"].ToString().Replace("'", "''") + "'");
                // Placed last so it reports the identity made by the INSERT in this same batch and
                // scope.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            // The insert and update return no rows, so the table receives only the single-cell
            // SCOPE_IDENTITY result.
            DataTable dt = new DataTable();
            ReturnCode rc;
            rc = DataSource.Query(sbSql.ToString(), null, dt);
            // A positive Code counts as success; any other code leaves id at 0 and never touches
            // dt.Rows.
            if (rc.Code > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// Builds "Update ... Set [k]=value,... where ID=id" from every entry in ht and runs it
        /// with Execute, followed by the same System_File relinking as Insert.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator enumer = ht.GetEnumerator();
            sbSql.AppendLine("Update Quality_QualityRecord with(rowlock) Set");
            // i only marks whether the first pair has been written: no comma before it, one before
            // every later pair. For keys A and B the text becomes "[A]='1'" and then ",[B]=Null".
            int i = 1;
            while (enumer.MoveNext())
            {
                if (i > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Only ']' is doubled in the key; unlike Insert, spaces are kept and CStrToSqlStr
                // is not applied.
                sbSql.Append("[" + enumer.Key.ToString().Replace("]", "]]") + "]=");
                // Values that trim to empty, spaces included, set the column to Null.
                if (!enumer.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + enumer.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            // The header line was appended first, so the length is never zero here: the where
            // clause and the file update are always added, and ht must always hold FileID and
            // UpdateUserID.
            if (sbSql.Length > 0)
            {
                // id is a long, so the concatenated text is a plain number.
                sbSql.AppendLine(" where ID=" + id);
                sbSql.AppendLine("update System_File set FileID='" + ht["FileID"].ToString().Replace("'", "''") + "' where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID='" + ht["UpdateUserID"].ToString().Replace("'", "''") + "'");
            }
            ReturnCode rc;
            rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Deletion by a list of IDs runs in a stored procedure. The procedure's first result table
        /// must hold at least one row, because its first cell is read into rc.Message.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ParameterList paras = new ParameterList();
            string errmsg = "";
            paras.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            // @ErrMsg goes in with an empty value; the message is read from the procedure's result
            // set, not from this parameter.
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, errmsg);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_Delete", paras, ds);
            rc.Message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Deletes a single record by numeric ID with one direct statement; no related tables are
        /// touched here.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode Rc = new ReturnCode();
            Rc = DataSource.Execute("Delete from Quality_QualityRecord with(rowlock) where id =" + id, null);
            return Rc;
        }

        /// <summary>
        /// Paging and counting run in the procedure: result table 0 holds the page rows and table 1
        /// row 0 holds the total count for totalCount. An empty orderby falls back to ID descending
        /// on alias A.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paras = new ParameterList();
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            paras.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            paras.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            // A size of -1 passes the condition as NVarChar of unlimited length.
            paras.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paras.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetByQuery", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same shape as the four-argument overload, but it calls the GetByQuery2 procedure and
        /// also sends showType and the signed-in user's ID from SystemUsers.UserID.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, int showType, string orderby, out int totalCount)
        {
            ParameterList paras = new ParameterList();
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            paras.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            paras.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            paras.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paras.addParameter("@ShowType", SqlDbType.Int, 4, showType);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            paras.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetByQuery2", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Pages in SQL with row_number over the given order. currentPage is zero-based and returns
        /// no total; GetByQueryCount pairs with it.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            // orderby is placed inside the OVER clause, so it decides which rows fall on which
            // page.
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,b.Name as QualityCheckStandardName,c.DepartmentName,d.UserName CheckUserName");
            sb.AppendLine("     from Quality_QualityRecord a with(nolock)");
            sb.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            sb.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            // The condition is appended after "where 1=1", so it must be empty or begin with
            // "and"; it may refer to aliases a, b, c and d.
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // With pageSize 20, page 0 selects rowIndex 1 to 20 and page 2 selects 41 to 60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            // The result comes back through a DataSet and its first table is returned.
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Counts rows for the same condition text. It uses the same aliases and left joins as the
        /// paged query, so a condition that mentions b, c or d works in both.
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select COUNT(*) from Quality_QualityRecord a with(nolock)");
            sb.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            sb.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            sb.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            // The single COUNT(*) cell is converted to int.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Loads one record together with its standard, department, check user, check-mode name,
        /// revise-plan user and recheck columns.
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("	    select");
            sb.AppendLine("         a.*,b.IsQualifiedOrScore,b.Name as QualityCheckStandardName,c.DepartmentName,d.UserName CheckUserName,m.ParamValueName CheckModeName,c.AncestorName DepartmentAncestorName ,n.IsReChecked,n.ID ReCheckID ,isnull(b.SumScore,0) SumScore, d1.UserName RevisePlanUserName ");
            sb.AppendLine("     from Quality_QualityRecord a with(nolock)");
            sb.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            sb.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            // The check-mode name is looked up among System_ParamValue rows of one fixed parameter
            // type.
            sb.AppendLine("         left join System_ParamValue m with(nolock) on a.CheckMode=m.ParamValue and ParamTypeID = '30551501' ");
            sb.AppendLine("         left join System_Users d1 with(nolock) on a.RevisePlanUserID=d1.UserID");
            // A record with several recheck rows yields one result row for each of them.
            sb.AppendLine("  left join Quality_QualityReCheck n with(nolock) on n.RecordID =a.ID ");
            sb.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Builds the blank check sheet for a standard: one row per content line, with default
        /// result columns and any revise user already assigned to that line for tempRecordID.
        /// </summary>
        public DataTable GetStandardItems(long tempRecordID, long qualityCheckStandardID)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // The prelude has to come first because it declares and fills @index1 and @index2,
            // which the second union branch uses; without it the batch fails on undeclared
            // variables.
            sb.AppendLine(GetItemNameSql(qualityCheckStandardID));
            sb.AppendLine(" select a.ID CheckSpanID,a.OrderStr AOrderStr,a.ItemName CheckSpan,b.ID CheckItemID,b.OrderStr BOrderStr,b.ItemName CheckItem ");
            sb.AppendLine(" ,isnull(b2.UserID,0) ReviseUserID ");
            sb.AppendLine(" ,isnull(b2.UserName,'') ReviseUserName ");
            sb.AppendLine(" ,c.ID CheckContentID ");
            sb.AppendLine(" ,c.ItemName CheckContent ");
            sb.AppendLine(" ,c.CheckMethod CheckMethod");
            sb.AppendLine(" ,c.CheckRemark CheckMethodRemark,c.ItemScore");
            // Constant defaults give a fresh sheet with every line passing and unscored (IsPass 1,
            // CheckScore 0, CheckDate '1900-01-01'), and match the columns of the second branch so
            // the UNION lines up.
            sb.AppendLine(" ,'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,c.OrderStr,c.IsOneVoteItem,c.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,0 as PassCount,0 as AllCount");
            sb.AppendLine(" ,0 SpanStatus,0 ContentStatus ,a.ItemScore RangScore,'1900-01-01' CheckDate,0 IsChecked,0 IsDoubt,'' ResponsibilityLevelStr");
            sb.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine(" left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            sb.AppendLine(" left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            // Rows with no assigned revise user come back with ReviseUserID 0 and an empty
            // ReviseUserName through isnull.
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser b1 with(nolock) on c.ID=b1.QualityContentID and b1.QualityRecordID=" + tempRecordID);
            sb.AppendLine(" left join System_Users b2 with(nolock) on b1.ReviseUserID=b2.UserID");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and a.QualityCheckStandardID =" + qualityCheckStandardID);
            // The left joins keep spans and items that have no kind-3 content beneath; this filter
            // drops those rows.
            sb.AppendLine(" and isnull(c.ID,0)<>0");
            sb.AppendLine(" union ");
            // For AncestorName "A|B|C", @index1 is 2 and @index2 is 4: CheckSpan is substring(1,
            // 1) = "A" and CheckItem is substring(3, 4-2-1) = "B". The same two positions serve
            // every free item in this branch.
            sb.AppendLine(" select a.ID CheckSpanID,a.OrderStr AOrderStr,substring(a.AncestorName,1,@index1-1) CheckSpan");
            sb.AppendLine(",a.ID CheckItemID,a.OrderStr BOrderStr,substring(a.AncestorName,@index1+1,@index2-@index1-1) CheckItem");
            sb.AppendLine(",isnull(a2.UserID,0) ReviseUserID ");
            sb.AppendLine(",isnull(a2.UserName,'') ReviseUserName ");
            sb.AppendLine(",a.ID CheckContentID");
            // Text already saved in the record detail replaces the standard's text whenever it is
            // not empty.
            sb.AppendLine(",CASE WHEN ISNULL(z.CheckContent,'')<>'' THEN z.CheckContent ELSE a.ItemName END CheckContent ");
            sb.AppendLine(",CASE WHEN ISNULL(z.CheckMethod,'')<>'' THEN z.CheckMethod ELSE a.CheckMethod END CheckMethod  ");
            sb.AppendLine(",a.CheckRemark CheckMethodRemark,a.ItemScore ");
            sb.AppendLine(",'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,a.OrderStr,a.IsOneVoteItem,a.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,z.PassCount,z.AllCount ");
            // Free items get a fixed RangScore of 100.00, while the first branch uses the span's
            // ItemScore.
            sb.AppendLine(" ,0 SpanStatus,0 ContentStatus ,100.00 RangScore,'1900-01-01' CheckDate,z.IsChecked,z.IsDoubt,'' ResponsibilityLevelStr");
            sb.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser a1 with(nolock) on a.ID=a1.QualityContentID and a1.QualityRecordID=" + tempRecordID);
            sb.AppendLine(" left join System_Users a2 with(nolock) on a1.ReviseUserID=a2.UserID");
            sb.AppendLine(" left join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + tempRecordID);
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' and a.QualityCheckStandardID =" + qualityCheckStandardID);
            // The ORDER BY uses the column aliases and sorts the whole UNION; UNION also drops
            // rows that are fully identical.
            sb.AppendLine(" order by AOrderStr,CheckSpanID,BOrderStr,CheckItemID,OrderStr,CheckContentID ");
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the record's IsChecked value, or 0 when no record has that ID.
        /// </summary>
        public int GetCheckeState(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select IsChecked from Quality_QualityRecord with(nolock) where ID=" + QualityRecordID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }

        //查询抽查人员
        public long GetCheckUserID(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select CheckUserID from Quality_QualityRecord with(nolock) where ID=" + QualityRecordID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // CheckUserID is converted with CNullToInt and widened to long; 0 when the record is
            // missing.
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }

        /// <summary>
        /// Returns the text result of the database function F_GetSchduleCheckUserID for the record,
        /// or an empty string when no row comes back.
        /// </summary>
        public string SchduleCheckUserID(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            // The numeric ID is placed straight into the function call; the closing parenthesis is
            // appended on the next line.
            sb.AppendLine("select dbo.F_GetSchduleCheckUserID(" + QualityRecordID);
            sb.AppendLine(")");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            else
                return "";
        }

        /// <summary>
        /// Loads a record's item rows through a stored procedure; whereCondition goes as VarChar of
        /// unlimited length.
        /// </summary>
        public DataTable GetRecordItems(long id, long qualityCheckStandardID, string whereCondition)
        {
            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            paras.addParameter("@id", SqlDbType.BigInt, 8, id);
            paras.addParameter("@qualityCheckStandardID", SqlDbType.BigInt, 8, qualityCheckStandardID);
            paras.addParameter("@whereCondition", SqlDbType.VarChar, -1, whereCondition);
            DataSource.RunProc("Quality_QualityGetRecordItems", paras, dt);
            return dt;
        }

        /// <summary>
        /// Lists every content line of one record's standard with its saved remark and assigned
        /// revise user, covering both the three-level tree and free items.
        /// </summary>
        public DataTable GetRecordItemContentByReviseUsers(long id)
        {
            StringBuilder sb = new StringBuilder();
            // GetItemNameSql2 finds the standard from the record ID, so the positions match the
            // standard this record uses.
            sb.AppendLine(GetItemNameSql2(id));
            sb.AppendLine(" select * from(");
            sb.AppendLine(" select b0.ID CheckSpanID,b1.ID CheckItemID,b2.ID CheckContentID,b0.ItemName CheckSpan,b1.ItemName CheckItem,b2.ItemName CheckContent,z.CheckRemark");
            sb.AppendLine(" ,isnull(d.UserID,0) ReviseUserID");
            sb.AppendLine(" ,isnull(d.UserName,'') ReviseUserName");
            sb.AppendLine(" from Quality_QualityRecord a with(nolock)");
            // These joins are inner, so only spans that have items, and items that have contents,
            // produce rows here.
            sb.AppendLine(" join Quality_QualityCheckStandardItem b0 with(nolock) on a.QualityCheckStandardID=b0.QualityCheckStandardID and b0.ItemKind=1 and b0.ParentID=0");
            sb.AppendLine(" join Quality_QualityCheckStandardItem b1 with(nolock) on a.QualityCheckStandardID=b1.QualityCheckStandardID and b1.ItemKind=2 and b0.ID=b1.ParentID");
            sb.AppendLine(" join Quality_QualityCheckStandardItem b2 with(nolock) on a.QualityCheckStandardID=b2.QualityCheckStandardID and b2.ItemKind=3 and b1.ID=b2.ParentID");
            // The revise user must match on content, item and record together.
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser c with(nolock) on b2.ID=c.QualityContentID and b1.ID=c.QualityItemID and a.ID=c.QualityRecordID");
            sb.AppendLine(" left join System_Users d with(nolock) on c.ReviseUserID=d.UserID");
            sb.AppendLine(" left join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityRecordID and b2.ID=z.QualityItemID");
            sb.AppendLine(" where 1=1 and a.ID=" + id);
            sb.AppendLine(" union ");
            sb.AppendLine(" select a1.ID CheckSpanID,a1.ID CheckItemID,a1.ID CheckContentID,substring(a1.AncestorName,1,@index1-1) CheckSpan,substring(a1.AncestorName,@index1+1,@index2-@index1-1) CheckItem,case when isnull(z.CheckContent,'')<>'' then z.CheckContent else a1.ItemName end CheckContent,z.CheckRemark");
            sb.AppendLine(" ,isnull(c.UserID,0) ReviseUserID");
            sb.AppendLine(" ,isnull(c.UserName,'') ReviseUserName");
            sb.AppendLine(" from Quality_QualityRecord a with(nolock)");
            // This branch joins every item of the record's standard; the where clause below keeps
            // only the free items.
            sb.AppendLine(" join Quality_QualityCheckStandardItem a1 with(nolock) on a.QualityCheckStandardID=a1.QualityCheckStandardID");
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser b with(nolock) on a1.ID=b.QualityContentID and a.ID=b.QualityRecordID");
            sb.AppendLine(" left join System_Users c with(nolock) on b.ReviseUserID=c.UserID");
            sb.AppendLine(" left join Quality_QualityRecordDetail z with(nolock) on a1.ID=z.QualityItemID and z.QualityRecordID=a.ID");
            sb.AppendLine(" where 1=1 and isnull(a1.ItemMasterID,0)=0 and isnull(a1.AncestorID,'')='' and a.ID=" + id);
            sb.AppendLine(" )t");
            // Rows are sorted by span, item and content ID.
            sb.AppendLine(" order by t.CheckSpanID,t.CheckItemID,t.CheckContentID");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Collects failed, involved lines from several checked records for revise handling, with
        /// standard, department and record date columns. ids is a comma list that ToIdList reduces
        /// to numbers.
        /// </summary>
        public DataTable GetRecordItemContentByReviseUsers(string ids)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select * from(");
            sb.AppendLine(" select e.Name as QualityCheckStandardName,f.DepartmentName,f.AncestorName DepartmentAncestorName,a.ID QualityRecordID,a.CheckDate,b0.ID CheckSpanID,b1.ID CheckItemID,b2.ID CheckContentID,b0.ItemName CheckSpan,b1.ItemName CheckItem,b2.ItemName CheckContent,z.CheckRemark");
            sb.AppendLine(" ,isnull(d.UserID,0) ReviseUserID");
            sb.AppendLine(" ,isnull(d.UserName,'') ReviseUserName");
            sb.AppendLine(" from Quality_QualityRecord a with(nolock)");
            sb.AppendLine(" join Quality_QualityCheckStandardItem b0 with(nolock) on a.QualityCheckStandardID=b0.QualityCheckStandardID and b0.ItemKind=1 and b0.ParentID=0");
            sb.AppendLine(" join Quality_QualityCheckStandardItem b1 with(nolock) on a.QualityCheckStandardID=b1.QualityCheckStandardID and b1.ItemKind=2 and b0.ID=b1.ParentID");
            sb.AppendLine(" join Quality_QualityCheckStandardItem b2 with(nolock) on a.QualityCheckStandardID=b2.QualityCheckStandardID and b2.ItemKind=3 and b1.ID=b2.ParentID");
            // Inner join: in this branch only content lines that have a detail row for the record
            // appear.
            sb.AppendLine(" join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityRecordID and b2.ID=z.QualityItemID");
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser c with(nolock) on b2.ID=c.QualityContentID and b1.ID=c.QualityItemID and a.ID=c.QualityRecordID");
            sb.AppendLine(" left join System_Users d with(nolock) on c.ReviseUserID=d.UserID");
            sb.AppendLine(" left join Quality_QualityCheckStandard e with(nolock) on a.QualityCheckStandardID=e.ID");
            sb.AppendLine(" left join System_Department f WITH(NOLOCK) on a.DepartmentID=f.DepartmentID");
            string idList = ToIdList(ids);
            // Only records with IsChecked 1 and detail lines with IsPass 0 or null and IsInvolve 0
            // are kept.
            sb.AppendLine(" where 1=1 and a.ID in(" + idList + ") and a.IsChecked=1 and isnull(z.IsPass,0)=0 and z.IsInvolve=0");
            sb.AppendLine(" union ");
            // Here the '|' positions are found per row with charindex, so this batch needs no
            // @index prelude; "A|B|C" still gives CheckSpan "A" and CheckItem "B".
            sb.AppendLine(" select e.Name as QualityCheckStandardName,f.DepartmentName,f.AncestorName DepartmentAncestorName,a.ID QualityRecordID,a.CheckDate,a1.ID CheckSpanID,a1.ID CheckItemID,a1.ID CheckContentID,substring(a1.AncestorName,1,charindex('|',a1.ancestorName)-1) CheckSpan,substring(a1.AncestorName,charindex('|',a1.ancestorName)+1,charindex('|',a1.ancestorName,charindex('|',a1.ancestorName)+1)-charindex('|',a1.ancestorName)-1) CheckItem,case when isnull(z.CheckContent,'')<>'' then z.CheckContent else a1.ItemName end CheckContent,z.CheckRemark");
            sb.AppendLine(" ,isnull(c.UserID,0) ReviseUserID");
            sb.AppendLine(" ,isnull(c.UserName,'') ReviseUserName");
            sb.AppendLine(" from Quality_QualityRecord a with(nolock)");
            sb.AppendLine(" join Quality_QualityCheckStandardItem a1 with(nolock) on a.QualityCheckStandardID=a1.QualityCheckStandardID");
            sb.AppendLine(" left join Quality_QualityRecordContentReviseUser b with(nolock) on a1.ID=b.QualityContentID and a.ID=b.QualityRecordID");
            sb.AppendLine(" left join System_Users c with(nolock) on b.ReviseUserID=c.UserID");
            sb.AppendLine(" left join Quality_QualityCheckStandard e with(nolock) on a.QualityCheckStandardID=e.ID");
            sb.AppendLine(" left join System_Department f WITH(NOLOCK) on a.DepartmentID=f.DepartmentID");
            sb.AppendLine(" left join Quality_QualityRecordDetail z with(nolock) on a1.ID=z.QualityItemID and z.QualityRecordID=a.ID");
            // The detail join above is a left join, but the test z.IsInvolve=0 is never true for a
            // null, so free items without a detail row are dropped here as well.
            sb.AppendLine(" where 1=1 and isnull(a1.ItemMasterID,0)=0 and isnull(a1.AncestorID,'')='' and a.ID in(" + idList + ") and a.IsChecked=1 and isnull(z.IsPass,0)=0 and z.IsInvolve=0");
            sb.AppendLine(" )t");
            // Newest record IDs come first, and each record's lines stay in span, item and content
            // order.
            sb.AppendLine(" order by t.QualityRecordID desc,t.CheckSpanID,t.CheckItemID,t.CheckContentID");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Returns a record's approval log with approver names, newest first.
        /// </summary>
        public DataTable GetRecordApproveLog(string id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select a.*,b.UserName ApproveUserName");
            sb.AppendLine(" from Quality_QualityRecordApproveLog a with(nolock)");
            sb.AppendLine(" left join System_Users b with(nolock) on a.ApproveUserID=b.UserID");
            // long.Parse after Trim throws FormatException on non-numeric text and
            // OverflowException past the long range, before any SQL is built.
            sb.AppendLine(" where 1=1 and a.QualityRecordID =" + long.Parse(id.Trim()));
            sb.AppendLine(" order by a.ApproveDate desc");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Turns a comma list into a list of canonical longs: " 12, ,7" becomes "12,7". Null is
        /// treated as empty, blank parts are skipped, and any non-numeric part throws
        /// FormatException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                string item = part.Trim();
                if (item.Length > 0)
                    list.Add(long.Parse(item).ToString());
            }
            // When no numbers are present the result is an empty string.
            return string.Join(",", list.ToArray());
        }

        private string GetItemNameSql(long qualityCheckStandardID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" declare @index1 int,@index2 int ");
            strSql.AppendLine(" select @index1=CHARINDEX('|',ancestorName),");
            strSql.AppendLine(" @index2=CHARINDEX('|',ancestorName,@index1+1) ");
            strSql.AppendLine(" from Quality_QualityCheckStandardItem with(nolock) ");
            strSql.AppendLine(" where isnull(ItemMasterID,0)=0 and isnull(AncestorID,'')='' and QualityCheckStandardID=" + qualityCheckStandardID);
            return strSql.ToString();
        }

        /// <summary>
        /// Same prelude as GetItemNameSql, but the standard is found through a subquery on the
        /// record's QualityCheckStandardID.
        /// </summary>
        private string GetItemNameSql2(long qualityRecordID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" declare @index1 int,@index2 int ");
            strSql.AppendLine(" select @index1=CHARINDEX('|',ancestorName),");
            strSql.AppendLine(" @index2=CHARINDEX('|',ancestorName,@index1+1) ");
            strSql.AppendLine(" from Quality_QualityCheckStandardItem with(nolock) ");
            strSql.AppendLine(" where isnull(ItemMasterID,0)=0 and isnull(AncestorID,'')='' and QualityCheckStandardID=(select QualityCheckStandardID from Quality_QualityRecord with(nolock) where id= " + qualityRecordID + ")");
            return strSql.ToString();
        }

        /// <summary>
        /// Saves the detail lines for a record through a stored procedure that receives saveStr
        /// unchanged, along with the signed-in user.
        /// </summary>
        public ReturnCode QualityRecordDetailSave(long qualityRecordID, string saveStr)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, qualityRecordID);
            paras.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordDetailSave", paras);
            return rc;
        }

        public ReturnCode QualityRecordSaveFlowSummary(long qualityRecordID, int tabIndex, string flowSummary, string saveStr, decimal reviseCost, int reviseDays, long FollowUserID, string planFinishDate, int tabIndexStatus)
        {
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, qualityRecordID);
            paras.addParameter("@TabIndex", SqlDbType.SmallInt, 8, tabIndex);
            paras.addParameter("@FlowSummary", SqlDbType.VarChar, 8000, flowSummary);
            paras.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            paras.addParameter("@ReviseCost", SqlDbType.Decimal, 18, reviseCost);
            paras.addParameter("@ReviseDays", SqlDbType.Int, 0, reviseDays);
            paras.addParameter("@FromUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            paras.addParameter("@ToUserID", SqlDbType.BigInt, 8, FollowUserID);
            paras.addParameter("@PlanFinishDate", SqlDbType.VarChar, 50, planFinishDate);
            paras.addParameter("@TabIndexStatus", SqlDbType.Int, 4,tabIndexStatus);
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Quality_QualityRecordSaveFlowSummary", paras);
            return rc;
        }

        /// <summary>
        /// Sets PlanState to the same value on every record in ids; ToIdList makes every item in
        /// the IN list a number.
        /// </summary>
        public ReturnCode UpdatePlanState(string ids, int state)
        {
            ReturnCode Rc = new ReturnCode();
            string Sql = "Update Quality_QualityRecord with(rowlock) set PlanState=" + state + " where ID IN(" + ToIdList(ids) + ")";
            Rc = DataSource.Execute(Sql, null);
            return Rc;
        }

        public ReturnCode UpdateDelayState(string ids, int state,int reviseDays,string delayContent)
        {
            ReturnCode Rc = new ReturnCode();
            ParameterList paras = new ParameterList();
            string whereSql = " DelayState=" + state;
            if (reviseDays != -1)
            {
                whereSql += " ,ReviseDays=" + reviseDays;
            }
            // A null delayContent is not equal to "", so it enters here and is stored as an empty
            // string through the ?? below.
            if (delayContent != "")
            {
                whereSql += " ,DelayContent=@DelayContent ";
                paras.addParameter("@DelayContent", SqlDbType.NVarChar, -1, delayContent ?? "");
            }
            string Sql = "Update Quality_QualityRecord with(rowlock) set " + whereSql + " where ID IN(" + ToIdList(ids) + ")";
            Rc = DataSource.Execute(Sql, paras);
            return Rc;
        }

        /// <summary>
        /// Finds the BPM task for a record and maps its state: "running" gives 1, "approved" gives
        /// 2, and any other state or a missing task gives 0. taskID gets the task's ID when a task
        /// row is found.
        /// </summary>
        public int GetQualityRecordState(string recordID, int showType, string userID, out int taskID)
        {
            int intState = 0;
            taskID = 0;
            string strFlowName = "BPM_检查记录及整改要求流程";
            // showType 3 or 4 reads the second flow table; every other value reads the first.
            if (showType == 3 || showType == 4)
            {
                strFlowName = "BPM_整改结果及结果复查流程";
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" declare @taskid int ");
            // The table name comes from one of the two fixed strings above; only RecordID is a
            // parameter.
            sb.AppendLine(" select @taskid=taskid from " + strFlowName + " with(nolock) where RecordID=@RecordID");
            // If the flow table has no row for the record, @taskid stays NULL and this select
            // returns no rows.
            sb.AppendLine(" select * from BPMInstTasks with(nolock) where TaskID = @taskid ");
            ParameterList paras = new ParameterList();
            paras.addParameter("@RecordID", SqlDbType.NVarChar, 50, recordID ?? "");
            DataTable dataTable = new DataTable();
            // The task tables live in the BPM database, so this query runs on that connection, not
            // on the default one.
            SqlConnection bpmConnection = new SqlConnection(COSystemLib.BPMWorkFlow.BPMUtility.BPMDBConnectionString);
            COSystemLib.DataSource.Query(bpmConnection, sb.ToString(), paras, dataTable);
            if (dataTable != null)
            {
                if (dataTable.Rows.Count > 0)
                {
                    taskID = PublicFuction.CNullToInt(dataTable.Rows[0]["TaskID"]);
                    string strTaskResult = PublicFuction.CNullToStr(dataTable.Rows[0]["State"]);
                    // Lower-casing and trimming let values such as "Running " match.
                    strTaskResult = strTaskResult.ToLower().Trim();
                    if (strTaskResult.Equals("running"))
                    {
                        intState = 1;
                    }
                    if (strTaskResult.Equals("approved"))
                    {
                        intState = 2;
                    }
                }
            }

            return intState;
        }

        /// <summary>
        /// Reads a task's row from two BPM flow tables at once. The UNION of select * requires both
        /// tables to have matching column layouts, and it drops identical rows.
        /// </summary>
        public DataTable GetQualityRecordInfo(long taskID)
        {
            string Sql = " select * from BPM_检查记录及整改要求流程 a with(nolock) where TaskID=" + taskID;
            Sql += " union ";
            Sql += " select * from BPM_分子公司督导流程 b with(nolock)   where TaskID=" + taskID;
            DataTable recordDataTable = new DataTable();
            SqlConnection bpmConnection = new SqlConnection(COSystemLib.BPMWorkFlow.BPMUtility.BPMDBConnectionString);
            COSystemLib.DataSource.Query(bpmConnection, Sql, null, recordDataTable);
            return recordDataTable;
        }

        /// <summary>
        /// 质检记录打印
        /// </summary>
        public DataTable GetQualityRecordPrintInfo(string id)
        {
            // Loads the print data for one record from a stored procedure; the string id is sent
            // as a BigInt parameter.
            COSystemLib.Base.ParameterList para = new COSystemLib.Base.ParameterList();
            para.addParameter("@RecordID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordForPrint", para, dt);
            return dt;
        }

        /// <summary>
        /// Returns ParamValue from one row of the given parameter type as an int, or 0 when none
        /// exists. With top 1 and no ORDER BY, the row chosen among several is not fixed.
        /// </summary>
        public int IsItemShow(string ParamTypeID)
        {
            int intState = 0;
            string strSql = "select top 1 * from System_ParamValue with(nolock) where ParamTypeID = @ParamTypeID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ParamTypeID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    intState = PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }
            }
            return intState;
        }

        /// <summary>
        /// Returns the user's DepartmentsID with its outer commas stripped by the REPLACE chain, or
        /// an empty string when the user has no row.
        /// </summary>
        public string GetDepartmentsID(long userID)
        {
            string departmentsID = "";
            // For ",1,2," the text becomes "|,1,2,|", then "1,2,|" after removing "|,", then "1,2"
            // after removing ",|"; any remaining '|' characters are removed last.
            string strSql = "select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    departmentsID = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return departmentsID;
        }

        /// <summary>
        /// 用户的检查范围（子单位管理伸缩）
        /// </summary>
        public string GetManageDepartmentsID(long userID)
        {
            // Joins the user's DepartmentIDs from System_UserDepartmentRight into a comma list,
            // e.g. rows 3 and 8 give "3,8"; an empty string when there are none.
            StringBuilder departmentIDS = new StringBuilder();
            string strSql = "SELECT DepartmentID FROM System_UserDepartmentRight with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        departmentIDS.Append(dr["DepartmentID"] + ",");
                    }
                    // Runs only when at least one row was appended, so the builder is never empty
                    // here; it removes the final comma.
                    departmentIDS.Remove(departmentIDS.Length - 1, 1);
                }
            }
            return departmentIDS.ToString();
        }

        /// <summary>
        /// 用户的检查外部公司
        /// </summary>
        public string GetForeignDepartmentsID(long userID)
        {
            // Collects foreign departments mapped from the user's departments, limited to ones
            // flagged IsQualityForeignDepartment with Status 0 and IsDelete 1. IDs are not
            // de-duplicated, so a foreign department reached through two of the user's departments
            // appears twice.
            StringBuilder foreignDepartmentIDS = new StringBuilder();
            string strSql = "SELECT b.ForeignDepartmentID FROM System_UserDepartmentRight a with(nolock) inner join Quality_QualityRecordForeign b with(nolock) on a.DepartmentID=b.DepartmentID inner join System_Department c with(nolock) on b.ForeignDepartmentID=c.DepartmentID and c.IsQualityForeignDepartment=1 and c.Status=0 and c.IsDelete=1 where a.UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        foreignDepartmentIDS.Append(dr["ForeignDepartmentID"] + ",");
                    }
                    // Removes the trailing comma; reached only when at least one ID was appended.
                    foreignDepartmentIDS.Remove(foreignDepartmentIDS.Length - 1, 1);
                }
            }
            return foreignDepartmentIDS.ToString();
        }

        /// <summary>
        /// Reads CompanyID from the first row System_Company returns, with no filter or order; 0
        /// when the table is empty.
        /// </summary>
        public long GetCompanyID()
        {
            long CompanyID = 0;
            string strSql = "SELECT CompanyID FROM dbo.System_Company with(nolock)";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CompanyID = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return CompanyID;
        }

        /// <summary>
        /// Returns ParamValue from the row with ParamValueID 1 in the given parameter type, or 0
        /// when there is none.
        /// </summary>
        public long GetParamValueID(string ID)
        {
            long ParamValueID = 0;
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamValueID=1 and  ParamTypeID=@ParamTypeID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValueID = PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
            }
            return ParamValueID;
        }

        /// <summary>
        /// Returns every ParamValue of the given parameter type, ordered by ID.
        /// </summary>
        public DataTable GetParamValueDT(string ID)
        {
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamTypeID=@ParamTypeID Order By ID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            return dt;
        }

        /// <summary>
        /// Returns the standard's IsQualifiedOrScore flag, or 0 when no standard has that ID.
        /// </summary>
        public int GetIsQualifiedOrScore(int standardID)
        {
            int intState = 0;
            string strSql = " select IsQualifiedOrScore from Quality_QualityCheckStandard with(nolock) where ID=" + standardID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    intState = PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
                }
            }
            return intState;
        }

        /// <summary>
        /// Returns the record's own columns plus the standard's name and IsQualifiedOrScore and the
        /// department names; this is a lighter version of Get without the user, param and recheck
        /// joins.
        /// </summary>
        public DataTable GetQualityCheckStandardInfo(long recordID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select a.*,b.IsQualifiedOrScore,b.Name QualityCheckStandardName,c.AncestorName DepartmentAncestorName,c.DepartmentName ");
            sb.AppendLine(" from Quality_QualityRecord a with(nolock) ");
            sb.AppendLine(" left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID ");
            sb.AppendLine(" left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID ");
            sb.AppendLine(" where a.ID=" + recordID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Pages detail-level results through a stored procedure: page rows come from table 0 and
        /// the count from table 1, as in GetByQuery. checkItem is an extra filter passed to the
        /// procedure.
        /// </summary>
        public DataTable GetByQueryProc(int pageSize, int currentPage, string condition, string orderby, out int totalCount, string checkItem)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            paras.addParameter("@CheckItem", SqlDbType.NVarChar, 250, checkItem);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordDetail_GetByQuery", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 检查修正通过率
        /// </summary>
        public DataSet GetRevisedPassPer(long ID)
        {
            DataSet dsCount = new DataSet();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select COUNT(*) allNum from Quality_QualityRecordDetail a with(nolock),Quality_QualityRecord c with(nolock) where a.QualityRecordID=c.ID and a.QualityRecordID =" + ID + " and c.IsChecked =1");
            sb.AppendLine("select COUNT(*) passNum from Quality_QualityRecordDetail b with(nolock),Quality_QualityRecord c  with(nolock)where b.QualityRecordID=c.ID and b.QualityRecordID =" + ID + " and (b.IsPass =1 or isnull(b.IsInvolve,0)=1 ) and c.IsChecked =1");
            // DbNum counts detail IDs from both the three-level contents and the free items; UNION
            // makes a detail ID found by both branches count once.
            sb.AppendLine("select COUNT(1) DbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock)  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            // A line counts when ItemScore minus CheckScore is 0 or less: ItemScore 5 with
            // CheckScore 5 gives 0 and is counted, while CheckScore 3 gives 2 and is not.
            sb.AppendLine("and ((isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1) and e.IsChecked=1 ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''  ");
            sb.AppendLine("and ((isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1)and e.IsChecked=1)a ");
            DataSource.Query(sb.ToString(), dsCount);
            return dsCount;
        }

        /// <summary>
        /// 系统复查通过率
        /// </summary>
        public DataSet GetReviewedPassPer(long ID)
        {
            // Returns four one-cell tables in order: NoPassNum, reviewPassNum, NoDbNum and
            // reviewDbNum, all limited to a record with IsChecked 1.
            DataSet dsCount = new DataSet();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select COUNT(*) NoPassNum from Quality_QualityRecordDetail a with(nolock) ,Quality_QualityRecord c with(nolock) where a.QualityRecordID=c.ID and  a.QualityRecordID =" + ID + " and a.IsPass=0 and c.IsChecked =1");
            // Counts failed lines with IsInvolve 0 that were later marked IsReviewedPass 1.
            sb.AppendLine("select COUNT(*) reviewPassNum from Quality_QualityRecordDetail b with(nolock) ,Quality_QualityRecord c with(nolock) where b.QualityRecordID=c.ID and b.QualityRecordID =" + ID + " and b.IsPass =0 and isnull(b.IsInvolve,0)=0  and b.IsReviewedPass=1 and c.IsChecked =1");
            // NoDbNum counts involved lines that lost score: ItemScore 5 with CheckScore 3 leaves
            // 2 and is counted.
            sb.AppendLine("select COUNT(1) NoDbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a  with(nolock) ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            sb.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''");
            sb.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1))a ");
            // The same conditions as NoDbNum plus IsReviewedPass 1, so reviewDbNum is never larger
            // than NoDbNum.
            sb.AppendLine("select COUNT(1) reviewDbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock)  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            sb.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 and  z.IsReviewedPass=1  ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' ");
            sb.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1  and  z.IsReviewedPass=1 ))a ");
            DataSource.Query(sb.ToString(), dsCount);
            return dsCount;
        }

        /// <summary>
        /// 系统复查
        /// </summary>
        public ReturnCode ReviewOrCancel(string ids, int Kind, string remark)
        {
            // Runs the review or cancel procedure for a list of IDs with Kind and a remark, as the
            // signed-in user. The first cell of the first result table goes into rc.Summary, not
            // Message as in Delete.
            ParameterList paras = new ParameterList();
            string errmsg = "";
            paras.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, errmsg);
            paras.addParameter("@Kind", SqlDbType.Int, 4, Kind);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 4000, remark);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_ReviewOrCancel", paras, ds);
            rc.Summary = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Sets the record-level ReviseUserID for one record; the ID is sent as a VarChar
        /// parameter.
        /// </summary>
        public ReturnCode GoReviseUser(string id, long ToUserID)
        {
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@id", SqlDbType.VarChar, 8, id);
            paras.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Quality_QualityRecord with(rowlock) set ReviseUserID=@ToUserID");
            sb.AppendLine("where ID=@id");
            ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), paras);
            return rc;
        }

        /// <summary>
        /// Assigns ToUserID as revise user for the listed content IDs of one record. Existing
        /// assignments are updated, and missing ones are inserted with QualityItemID taken from the
        /// item's ParentID.
        /// </summary>
        public ReturnCode GoReviseUsers(string id, long QualityRecordID, long ToUserID)
        {
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@id", SqlDbType.VarChar, -1, id);
            paras.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, QualityRecordID);
            paras.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("begin ");
            sb.AppendLine("create table #Temp(contentid BIGINT) ");
            // f_splitstr splits the comma list into rows; each piece must convert to BIGINT for
            // the insert into #Temp.
            sb.AppendLine("insert #Temp(contentid) select f1 from dbo.f_splitstr(@id,',') ");
            sb.AppendLine("update a set a.ReviseUserID=@ToUserID,a.UpdateUserID=@UserID,a.UpdateTime=GetDate() from Quality_QualityRecordContentReviseUser a join #Temp b on a.QualityRecordID=@QualityRecordID and a.QualityContentID=b.ContentID ");
            // The insert runs only when at least one listed content has no assignment yet for this
            // record.
            sb.AppendLine("if exists(select 1 from #Temp a where a.ContentID not in(select b.QualityContentID from Quality_QualityRecordContentReviseUser b with(nolock) where b.QualityRecordID=@QualityRecordID)) ");
            sb.AppendLine("begin ");
            sb.AppendLine("insert Quality_QualityRecordContentReviseUser(QualityRecordID,QualityItemID,QualityContentID,ReviseUserID,CreateUserID,UpdateUserID) ");
            // The first branch covers kind-3 contents and the second covers free items; a content
            // ID that fits neither is not inserted. UNION merges identical rows, so a list such as
            // "5,5" inserts content 5 once.
            sb.AppendLine("select @QualityRecordID,b.ParentID,a.ContentID,@ToUserID,@UserID,@UserID from #Temp a join Quality_QualityCheckStandardItem b on b.ID=a.ContentID and b.ItemKind=3 where a.ContentID not in(select t.QualityContentID from Quality_QualityRecordContentReviseUser t with(nolock) where t.QualityRecordID=@QualityRecordID) ");
            sb.AppendLine("union ");
            sb.AppendLine("select @QualityRecordID,b.ParentID,a.ContentID,@ToUserID,@UserID,@UserID from #Temp a join Quality_QualityCheckStandardItem b on b.ID=a.ContentID where isnull(b.ItemMasterID,0)=0 and isnull(b.AncestorID,'')='' and a.ContentID not in(select t.QualityContentID from Quality_QualityRecordContentReviseUser t with(nolock) where t.QualityRecordID=@QualityRecordID) ");
            sb.AppendLine("end ");
            sb.AppendLine("end ");
            ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), paras);
            return rc;
        }

        /// <summary>
        /// Assigns ToUserID as revise user across several records at once. Each token in ids has
        /// the form "recordID#contentID"; matched pairs are updated and the rest are inserted.
        /// </summary>
        public ReturnCode GoReviseUsers(string ids, long ToUserID)
        {
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@id", SqlDbType.VarChar, -1, ids);
            paras.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("begin ");
            sb.AppendLine("create table #Temp(ID varchar(max)) ");
            // IndexID gives every parsed pair its own number, so the not-in tests can tell pairs
            // apart even when one content ID occurs under several records.
            sb.AppendLine("create table #TempID(IndexID INT IDENTITY(1,1),QualityRecordID BIGINT,QualityContentID BIGINT) ");
            sb.AppendLine("insert #Temp(ID) select f1 from dbo.f_splitstr(@id,',') ");
            // "15#203" gives QualityRecordID 15 and QualityContentID 203. Every token must contain
            // '#', or charindex returns 0 and the substring length turns negative.
            sb.AppendLine("insert #TempID(QualityRecordID,QualityContentID) select substring(ID,1,charindex('#',ID)-1),substring(ID,charindex('#',ID)+1,len(ID)) from #Temp ");
            sb.AppendLine("update a set a.ReviseUserID=@ToUserID,a.UpdateUserID=@UserID,a.UpdateTime=GetDate() from Quality_QualityRecordContentReviseUser a join #TempID b on a.QualityContentID=b.QualityContentID and a.QualityRecordID=b.QualityRecordID ");
            // Looks for pairs that still have no assignment row after the update; only then does
            // the insert below run.
            sb.AppendLine("if exists(select top 1 1 from #TempID where IndexID not in(select a.IndexID from #TempID a join Quality_QualityRecordContentReviseUser b on a.QualityContentID=b.QualityContentID and a.QualityRecordID=b.QualityRecordID)) ");
            sb.AppendLine("begin ");
            sb.AppendLine("insert Quality_QualityRecordContentReviseUser(QualityRecordID,QualityItemID,QualityContentID,ReviseUserID,CreateUserID,UpdateUserID) ");
            sb.AppendLine("select a.QualityRecordID,b.ParentID,a.QualityContentID,@ToUserID,@UserID,@UserID from #TempID a join Quality_QualityCheckStandardItem b on b.ID=a.QualityContentID and b.ItemKind=3 where a.IndexID not in(select a.IndexID from #TempID a join Quality_QualityRecordContentReviseUser b on a.QualityContentID=b.QualityContentID and a.QualityRecordID=b.QualityRecordID) ");
            sb.AppendLine("union ");
            sb.AppendLine("select a.QualityRecordID,b.ParentID,a.QualityContentID,@ToUserID,@UserID,@UserID from #TempID a join Quality_QualityCheckStandardItem b on b.ID=a.QualityContentID where isnull(b.ItemMasterID,0)=0 and isnull(b.AncestorID,'')='' and a.IndexID not in(select a.IndexID from #TempID a join Quality_QualityRecordContentReviseUser b on a.QualityContentID=b.QualityContentID and a.QualityRecordID=b.QualityRecordID) ");
            sb.AppendLine("end ");
            sb.AppendLine("end ");
            ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), paras);
            return rc;
        }
    }
}
