/*
 * Stores, edits, removes and lists quality check standards in Quality_QualityCheckStandard,
 * together with their precinct links in Quality_QualityCheckStandardPrecinct, by building T-SQL
 * text and running it through DataSource. Insert and Update turn a Hashtable of column names and
 * values into one batch inside a transaction. They take out the "PrecinctID" entry and write it as
 * link rows instead of a column. Delete, Stop, Start and GetStandardName first pass their
 * comma-separated ids through ToIdList, so each id is a parsed long. The paging queries fill a
 * #PageIndex temp table whose identity column numbers the matches, then select one page by that
 * number.
 */
using System;
using System.Collections;
using System.Text;

using System.Data;

using COSystemLib;
using COSystemLib.Ado;

using COSystemLib.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// Stateless data access for check standards; every method builds its own SQL and opens no
    /// shared state, so calls can come in any order.
    /// </summary>
    public class QualityCheckStandard
    {
        #region 方法定义

        #region 增删改方法定义

        /// <summary>
        /// Builds one INSERT in which every Hashtable key except "PrecinctID" becomes a column.
        /// Columns and values are appended in the same enumeration, so their positions always
        /// match. The new identity is read back from the first cell of the first row that lands in
        /// dt, or 0 when dt has no rows.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            String PrecinctIDs = "";
            while (myEnumerator.MoveNext())
            {
                if (myEnumerator.Key.ToString() != "PrecinctID")
                {
                    // Spaces are stripped from column names before bracketing; each entry ends
                    // with a comma that is cut off when the column list is emitted.
                    sbKey.Append("[" +PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                    // Only an exactly empty value becomes Null; unlike Update, a value of only
                    // spaces is kept as a quoted string.
                    if (!myEnumerator.Value.ToString().Equals(""))
                    {
                        sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                    }
                    else
                    {
                        sbValue.Append("Null,");
                    }
                }
                else
                {
                    // The whole PrecinctID value is kept as one comma-separated string and later
                    // turned into link rows rather than a column.
                    PrecinctIDs = PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString());
                }
            }
            // With no column other than PrecinctID, no SQL is built and empty command text goes to
            // DataSource.Query, so id stays 0 unless dt gets rows.
            if (sbKey.Length > 0)
            {
                sbSql.AppendLine("BEGIN transaction");
                sbSql.AppendLine("DECLARE @PrecinctIDs VARCHAR(max),@CheckStandardID bigint");
                sbSql.AppendLine("Insert into Quality_QualityCheckStandard ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY gives the identity made by the insert in this batch, which the
                // link rows and the final select both need.
                sbSql.AppendLine("select @CheckStandardID= SCOPE_IDENTITY()");
                // Without a precinct list, the standard is stored with no link rows.
                if(!string.IsNullOrEmpty(PrecinctIDs))
                {
                    sbSql.AppendLine("set @PrecinctIDs ='"+ PrecinctIDs+"'");
                    sbSql.AppendLine("INSERT INTO Quality_QualityCheckStandardPrecinct(CheckStandardID,PrecinctID)");
                    // Each F1 value returned by dbo.f_splitstr for the list and the ',' separator
                    // becomes one link row for the new standard.
                    sbSql.AppendLine("select @CheckStandardID,F1 from dbo.f_splitstr(@PrecinctIDs,',')");
                }
                // This select is the row that fills dt, which is how the new id reaches the out
                // parameter.
                sbSql.AppendLine("select @CheckStandardID");
                sbSql.AppendLine("commit TRANSACTION");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rc;
        }


        /// <summary>
        /// Rewrites the given columns of row id, then replaces all its precinct links with those in
        /// the "PrecinctID" entry. Everything runs as one batch between BEGIN and COMMIT.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            string PrecinctIDs = string.Empty;

            sbSql.AppendLine("BEGIN transaction");
            sbSql.AppendLine("DECLARE @PrecinctIDs VARCHAR(MAX)");
            sbSql.AppendLine("Update Quality_QualityCheckStandard Set");
            // flag starts at 1 so the first assignment gets no leading comma; after it, flag is 2
            // and every later assignment is prefixed with one.
            int flag = 1;
            while (myEnumerator.MoveNext())
            {
                if (myEnumerator.Key.ToString() != "PrecinctID")
                {
                    if (flag > 1)
                    {
                        sbSql.Append(",");
                    }
                    else
                    {
                        flag++;
                    }
                    sbSql.Append("[" + myEnumerator.Key.ToString() + "]=");
                    // Values are trimmed before the emptiness test, so a value of only spaces is
                    // written as Null; single quotes are doubled.
                    if (!myEnumerator.Value.ToString().Trim().Equals(""))
                    {
                        sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sbSql.Append("Null");
                    }
                }
                else
                {
                    PrecinctIDs = PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString());
                }

            }
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id );
                // Old links are always deleted, so a Hashtable without a PrecinctID entry leaves
                // the standard with no link rows.
                sbSql.AppendLine("DELETE Quality_QualityCheckStandardPrecinct WHERE CheckStandardID=" + id);
                if (!string.IsNullOrEmpty(PrecinctIDs))
                {
                    sbSql.AppendLine("set @PrecinctIDs ='" + PrecinctIDs + "'");
                    sbSql.AppendLine("INSERT INTO Quality_QualityCheckStandardPrecinct(CheckStandardID,PrecinctID)");
                    // New links reuse the given id directly instead of a declared variable.
                    sbSql.AppendLine("select " + id + ",F1 from dbo.f_splitstr(@PrecinctIDs,',')");
                }
            }
            sbSql.AppendLine("commit TRANSACTION");
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Refuses deletion while any of four kinds of reference exist, checked in order: quality
        /// records, plan details through standard items, schedules, and yearly record schedules.
        /// The first nonzero count returns Code -99 with a message and deletes nothing. Otherwise
        /// one batch removes dependent rows before the standards themselves.
        /// </summary>
        public ReturnCode Delete(string ids, int isNewMode)
        {
            // ToIdList throws on any part that is not a whole number, before any query runs.
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            DataSource.Query(" select count(*) from Quality_QualityRecord a with(nolock) where a.QualityCheckStandardID IN(" + ids + ")", null, dt);
            // Each count query returns a single row, and the count is compared as the string "0".
            if (dt.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的检查记录信息！";
                return rc;
            }
            DataTable dt1 = new DataTable();
            DataSource.Query(" select count(1) from Quality_QualityPlanDetail a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")", null, dt1);
            if (dt1.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的检查记录信息！";
                return rc;
            }
            
            DataTable dt2 = new DataTable();
            DataSource.Query(" select count(*) from Quality_QualitySchdule  a with(nolock) where a.StandardID IN(" + ids + ")", null, dt2);
            if (dt2.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的品质检查计划信息！";
                return rc;
            }
            DataTable dt4 = new DataTable();
            DataSource.Query(" select count(*) from Quality_QualityRecordSchedule a with(nolock) join Quality_QualityRecordScheduleStandard b with(nolock) on a.ID=b.ScheduleID where b.StandardID IN(" + ids + ")", null, dt4);
            if (dt4.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的年度核查计划信息！";
                return rc;
            }

            DataTable dt5 = new DataTable();
            DataSource.Query(" select count(1) from Quality_QualityFrequency a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")", null, dt5);
            string str1 = "";
            string str2 = "";
            // str1 stays empty when no frequency rows reference the items, so it adds nothing to
            // the final batch.
            if (dt5.Rows[0][0].ToString() != "0")
            {
                str1 = "delete Quality_QualityFrequency from Quality_QualityFrequency a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ");";
            }

            DataTable dt6 = new DataTable();
            DataSource.Query("select count(1) from Quality_QualityPointItem a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")", null, dt6);
            if (dt6.Rows[0][0].ToString() != "0")
            {
                // When isNewMode is 0, the batch also deletes Quality_QualityPoint rows with
                // IsNewMode 0 that no point item references any more; for other modes, only the
                // point items are removed.
                if (isNewMode == 0)
                    str2 = "delete Quality_QualityPointItem from Quality_QualityPointItem a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ");delete Quality_QualityPoint where IsNewMode=" + isNewMode + " and ID not in (select PointID from Quality_QualityPointItem)";
                else
                    str2 = "delete Quality_QualityPointItem from Quality_QualityPointItem a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")";
            }
            // Precinct links go first and the standard rows last, after users, problem items and
            // items, so child rows are cleared before their parents.
            string str3 = "delete Quality_QualityCheckStandardPrecinct where CheckStandardID in (" + ids + ");";
            rc = DataSource.Execute(str3 + str1 + str2 + " delete Quality_QualityStandardUser where StandardID in (" + ids + ");delete from Quality_QualityProblemItem where ItemID  in (select ID from\tQuality_QualityCheckStandardItem  A WHERE A.QualityCheckStandardID IN (" + ids + "));Delete from Quality_QualityCheckStandardItem where QualityCheckStandardID IN(" + ids + ")  ;Delete from Quality_QualityCheckStandard where id in(" + ids + ")", null);
            return rc;
        }
        /// <summary>
        /// Single-id delete that checks only Quality_QualityRecord; if no record references the
        /// standard, it removes the standard's items and then the standard.
        /// </summary>
        public ReturnCode Delete(Int64 id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            DataSource.Query(" select count(*) from Quality_QualityRecord a with(nolock) where a.QualityCheckStandardID IN(" + id + ")", null, dt);
            if (dt.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该检查分类已经存在检查记录，不能删除！";
                return rc;
            }
            rc = DataSource.Execute("Delete from Quality_QualityCheckStandardItem where QualityCheckStandardID IN(" + id + ")  Delete from Quality_QualityCheckStandard where id in(" + id + ")", null);
            return rc;
        }

        /// <summary>
        /// Sets Status to 1 for every listed standard; Start sets it back to 0.
        /// </summary>
        public ReturnCode Stop(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();

            rc = DataSource.Execute(" update Quality_QualityCheckStandard set Status=1 where id in(" + ids + ")", null);
            return rc;
        }

        /// <summary>
        /// Sets Status to 0 for every listed standard, the reverse of Stop.
        /// </summary>
        public ReturnCode Start(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();

            rc = DataSource.Execute(" update Quality_QualityCheckStandard set Status=0 where id in(" + ids + ")", null);
            return rc;
        }

        /// <summary>
        /// Normalizes a comma-separated id string: parts are trimmed, empty parts skipped, and each
        /// is parsed as a long and rejoined. For example, " 3, ,007" gives "3,7", and null gives
        /// "". long.Parse throws a FormatException for non-numeric parts and an OverflowException
        /// outside the long range.
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                string p = part.Trim();
                if (p.Length == 0)
                    continue;
                if (sb.Length > 0)
                    sb.Append(',');
                sb.Append(long.Parse(p));
            }
            return sb.ToString();
        }

        #endregion

        #region 查询
        /// <summary>
        /// Pages the standards visible to userID. A recursive CTE starts at the houses assigned to
        /// that operator in CRM_OperatorHouse and climbs ParentID to every ancestor. Precinct 0 is
        /// added to these, and a standard matches when its effective precinct is in the set.
        /// currentPage is zero-based: pageSize 10 and currentPage 2 select IndexID 21 to 30. The
        /// second result set gives totalCount.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount,string userID)
        {
            // orderby decides both the numbering in #PageIndex and thus which rows fall on each
            // page; the default is newest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? " t.ID desc" : orderby;
            // Doubling quotes keeps the operator code inside its literal; a null userID
            // concatenates as an empty string, so it matches OperatorCode ''.
            string safeUserID = userID == null ? null : userID.Replace("'", "''");
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            sbSql.AppendLine("CREATE TABLE #templateTable(ID BIGINT,ParentID BIGINT)");
            sbSql.AppendLine(";WITH cte AS");
            sbSql.AppendLine(" (");
            sbSql.AppendLine(" SELECT ID,ParentID,ResKind FROM CRM_HouseInfo with (nolock) WHERE ID IN(select HouseID from CRM_OperatorHouse with (nolock) where OperatorCode = '" + safeUserID + "')");
            sbSql.AppendLine(" UNION ALL");
            sbSql.AppendLine(" SELECT b.ID,b.ParentID,b.ResKind FROM CRM_HouseInfo b with (nolock) ");
            sbSql.AppendLine(" INNER JOIN cte c ON b.ID = c.ParentID");
            sbSql.AppendLine(" )");
            sbSql.AppendLine(" INSERT INTO #templateTable");
            sbSql.AppendLine(" select * from (");
            // This adds precinct 0 to the allowed set, but only when CRM_HouseInfo has at least
            // one row.
            sbSql.AppendLine(" select distinct 0 as ID,0 as ParentID from CRM_HouseInfo with (nolock) ");
            sbSql.AppendLine(" UNION ALL");
            sbSql.AppendLine(" select ID,ParentID from cte)t");
            sbSql.AppendLine(" insert into #PageIndex(iID)");
            sbSql.AppendLine(" SELECT distinct t.ID FROM(");
            // The effective precinct is the linked precinct when one exists, else the standard's
            // own PrecinctID. A standard with several links yields several rows, which the
            // distinct above folds to one index entry.
            sbSql.AppendLine(" select a.ID,a.Name,a.IsMaster,a.IsNewMode,a.Status,case when isnull(e.PrecinctID,'') <> '' then e.PrecinctID else a.PrecinctID end as PrecinctID,b.ID as ClassID,b.AncestorID,c.UserName");
            sbSql.AppendLine(" from Quality_QualityCheckStandard a with(nolock)");
            sbSql.AppendLine(" left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID");
            sbSql.AppendLine(" left join System_Users c with(nolock) on c.UserID=a.CreateUserID");
            sbSql.AppendLine(" left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID");
            sbSql.AppendLine(" left join Quality_QualityCheckStandardPrecinct e with(nolock) on e.CheckStandardID=a.ID)t");
            // condition is appended after "where 1=1", so it must begin with AND and use columns
            // of the derived table t.
            sbSql.AppendLine(" inner join #templateTable temp on temp.ID=t.PrecinctID where 1=1 " + condition + " Order By " + orderby);
            sbSql.AppendLine(" select z.IndexID ,t.* from ( ");
            sbSql.AppendLine("     SELECT a.*,b.ClassName QualityClassName,c.UserName CreateUserName,d.HouseName,");
            // PrecinctListIDs joins the linked precinct ids with commas (FOR XML PATH builds
            // ",5,9" and STUFF drops the first comma, giving "5,9"); with no links, it falls back
            // to the standard's own PrecinctID.
            sbSql.AppendLine("            CASE WHEN ISNULL(n.PrecinctIDs,'')<>'' THEN n.PrecinctIDs ELSE CAST(a.PrecinctID AS VARCHAR(50)) END PrecinctListIDs,");
            sbSql.AppendLine("            CASE WHEN ISNULL(n.PrecinctIDs,'')<>'' THEN n.PrecinctNames ELSE d.HouseName END HouseNames");
            sbSql.AppendLine("     from Quality_QualityCheckStandard a with(nolock)");
            sbSql.AppendLine("     left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            sbSql.AppendLine("     left join System_Users c with(nolock) on c.UserID=a.CreateUserID ");
            sbSql.AppendLine("     left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID ");
            sbSql.AppendLine(" LEFT JOIN  ");
            sbSql.AppendLine(" ( ");
            sbSql.AppendLine(" SELECT b.CheckStandardID, ");
            sbSql.AppendLine(" STUFF((  ");
            sbSql.AppendLine(" SELECT ','+ CAST(PrecinctID AS VARCHAR(50)) FROM Quality_QualityCheckStandardPrecinct a with(nolock) WHERE b.CheckStandardID = a.CheckStandardID FOR XML PATH('') ");
            sbSql.AppendLine(" ),1 ,1, '') PrecinctIDs, ");
            sbSql.AppendLine(" STUFF((  ");
            sbSql.AppendLine(" SELECT ','+ ResName FROM Quality_QualityCheckStandardPrecinct c with(nolock)  LEFT JOIN dbo.CRM_HouseInfo f with(nolock) ON c.PrecinctID=f.ID WHERE b.CheckStandardID = c.CheckStandardID FOR XML PATH('') ");
            sbSql.AppendLine(" ),1 ,1, '') PrecinctNames  ");
            sbSql.AppendLine(" FROM dbo.Quality_QualityCheckStandardPrecinct b with(nolock)  LEFT JOIN CRM_HouseInfo d with(nolock) ON b.PrecinctID=d.ID ");
            sbSql.AppendLine(" GROUP BY b.CheckStandardID ");
            sbSql.AppendLine(" ) n ON a.ID=n.CheckStandardID)t ");
            sbSql.AppendLine(" Inner join #PageIndex Z on t.ID=Z.iID ");
            // The page bounds come from IndexID, which starts at 1 in insertion order, so page 0
            // of size 20 is IndexID 1 to 20.
            sbSql.AppendLine(" where Z.IndexID between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            sbSql.AppendLine(" Order By Z.IndexId");
            // Counts every match before paging; this is the second table read into totalCount.
            sbSql.AppendLine(" Select count(*) from #PageIndex ");
           
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            totalCount = 0;
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same paging and operator-house visibility as GetByQuery, but the operator is
        /// SystemUsers.UserID. Here condition is applied inside the derived table before the
        /// precinct join. Only the page rows are returned, with class name and ancestor name, and
        /// no total count.
        /// </summary>
        public DataTable GetByQueryByRight(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder strbSql = new StringBuilder();
            strbSql.AppendLine("CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            strbSql.AppendLine("CREATE TABLE #PrecinctTable(ID BIGINT,ParentID BIGINT)");
            strbSql.AppendLine(";WITH cte AS");
            strbSql.AppendLine(" (");
            strbSql.AppendLine(" SELECT ID,ParentID,ResKind FROM CRM_HouseInfo with (nolock) WHERE ID IN(select HouseID from CRM_OperatorHouse with (nolock) where OperatorCode = '" + SystemUsers.UserID + "')");
            strbSql.AppendLine(" UNION ALL");
            strbSql.AppendLine(" SELECT b.ID,b.ParentID,b.ResKind FROM CRM_HouseInfo b with (nolock) ");
            strbSql.AppendLine(" INNER JOIN cte c ON b.ID = c.ParentID");
            strbSql.AppendLine(" )");
            strbSql.AppendLine(" INSERT INTO #PrecinctTable");
            strbSql.AppendLine(" select * from (");
            strbSql.AppendLine(" select distinct 0 as ID,0 as ParentID from CRM_HouseInfo with (nolock) ");
            strbSql.AppendLine(" UNION ALL");
            strbSql.AppendLine(" select ID,ParentID from cte)t");
            strbSql.AppendLine(" insert into #PageIndex(iID)");
            strbSql.AppendLine(" select distinct a.ID FROM(");
            strbSql.AppendLine(" select a.ID,a.Name,a.IsMaster,a.IsNewMode,a.Status,case when isnull(e.PrecinctID,'') <> '' then e.PrecinctID else a.PrecinctID end as PrecinctID,b.ID as ClassID,b.AncestorID,c.UserName");
            strbSql.AppendLine(" from Quality_QualityCheckStandard a with(nolock)");
            strbSql.AppendLine(" left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID");
            strbSql.AppendLine(" left join System_Users c with(nolock) on c.UserID=a.CreateUserID");
            strbSql.AppendLine(" left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID");
            strbSql.AppendLine(" left join Quality_QualityCheckStandardPrecinct e with(nolock) on e.CheckStandardID=a.ID");
            strbSql.AppendLine(" where 1=1 " + condition + ")a");
            strbSql.AppendLine(" inner join #PrecinctTable p on p.ID=a.PrecinctID ");
            strbSql.AppendLine(" Order By " + orderby);
            strbSql.AppendLine(" select z.IndexID,a.*,b.AncestorName as QualityClassAncestorName,b.ClassName QualityClassName");
            strbSql.AppendLine(" from Quality_QualityCheckStandard a with(nolock)");
            strbSql.AppendLine(" left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            strbSql.AppendLine(" Inner join #PageIndex Z on a.ID=Z.iID ");
            strbSql.AppendLine(" where Z.IndexID between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strbSql.AppendLine(" Order By Z.IndexId");
            DataSet ds = new DataSet();
            DataSource.Query(strbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Pages standards without any operator filter: the allowed precincts are 0 plus every
        /// house whose ParentID is 0. So only standards whose effective precinct is 0 or a
        /// top-level house are listed.
        /// </summary>
        public DataTable GetByQueryNoRight(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder strbSql = new StringBuilder();
            strbSql.AppendLine(" CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            strbSql.AppendLine(" CREATE TABLE #PrecinctTable(ID BIGINT)");
            strbSql.AppendLine(" INSERT INTO #PrecinctTable");
            strbSql.AppendLine(" SELECT 0");
            strbSql.AppendLine(" UNION ALL");
            strbSql.AppendLine(" SELECT ID FROM CRM_HouseInfo with (nolock) WHERE ParentID=0");
            strbSql.AppendLine(" insert into #PageIndex(iID)");
            strbSql.AppendLine(" select distinct a.ID FROM(");
            strbSql.AppendLine(" select a.ID,a.Name,a.IsMaster,a.IsNewMode,a.Status,case when isnull(e.PrecinctID,'') <> '' then e.PrecinctID else a.PrecinctID end as PrecinctID,b.ID as ClassID,b.AncestorID,c.UserName");
            strbSql.AppendLine(" from Quality_QualityCheckStandard a with(nolock)");
            strbSql.AppendLine(" left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID");
            strbSql.AppendLine(" left join System_Users c with(nolock) on c.UserID=a.CreateUserID");
            strbSql.AppendLine(" left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID");
            strbSql.AppendLine(" left join Quality_QualityCheckStandardPrecinct e with(nolock) on e.CheckStandardID=a.ID");
            strbSql.AppendLine(" where 1=1 " + condition + ")a");
            strbSql.AppendLine(" inner join #PrecinctTable p on p.ID=a.PrecinctID ");
            strbSql.AppendLine(" Order By " + orderby);
            strbSql.AppendLine(" select z.IndexID,a.*,b.AncestorName as QualityClassAncestorName,b.ClassName QualityClassName");
            strbSql.AppendLine(" from Quality_QualityCheckStandard a with(nolock)");
            strbSql.AppendLine(" left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            strbSql.AppendLine(" Inner join #PageIndex Z on a.ID=Z.iID ");
            strbSql.AppendLine(" where Z.IndexID between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strbSql.AppendLine(" Order By Z.IndexId");
            DataSet ds = new DataSet();
            DataSource.Query(strbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Counts standards joined to their class under condition alone, with no precinct filter;
        /// condition may use aliases a and b.
        /// </summary>
        public int GetByQueryCount(string condition)
        {

            StringBuilder strbSql = new StringBuilder();
            strbSql.AppendLine("select COUNT(*) from Quality_QualityCheckStandard a with(nolock)");
            strbSql.AppendLine("         left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            strbSql.AppendLine("where 1=1 " + condition);



            DataSet ds = new DataSet();
            DataSource.Query(strbSql.ToString(), ds);
            // COUNT(*) always yields one row, so reading Rows[0] here needs no row check.
            return PublicFuction.CNullToInt( ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Returns the standard with this id plus its class name and its master standard's name,
        /// found through StandardMasterID. PrecinctID and HouseName become comma lists of the
        /// linked precincts when links exist, else the standard's own precinct and house name.
        /// </summary>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            DataSource.Query(@"select a.QualityClassID,a.Name,a.SumScore,a.Remark,a.StandardMasterID,a.Status,a.IsQualifiedOrScore,b.ClassName as QualityClassName,a1.Name MasterName, CASE WHEN ISNULL(n.PrecinctIDs,'')<>'' THEN n.PrecinctIDs ELSE CAST(a.PrecinctID AS VARCHAR(50)) END PrecinctID, CASE WHEN ISNULL(n.PrecinctIDs,'')<>'' THEN n.PrecinctNames ELSE h.HouseName END HouseName,a.IsTechnicalCheck from Quality_QualityCheckStandard a with(nolock)  left join Quality_QualityCheckStandard a1 with(nolock) on a.StandardMasterID=a1.ID left join Crm_HouseInfo h with(nolock) on h.ID=a.PrecinctID  left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID  LEFT JOIN  ( SELECT b.CheckStandardID, STUFF((  SELECT ','+ CAST(PrecinctID AS VARCHAR(50)) FROM Quality_QualityCheckStandardPrecinct a with(nolock) WHERE b.CheckStandardID = a.CheckStandardID FOR XML PATH('') ),1 ,1, '') PrecinctIDs, STUFF((  SELECT ','+ ResName FROM Quality_QualityCheckStandardPrecinct c with(nolock)  LEFT JOIN dbo.CRM_HouseInfo f with(nolock) ON c.PrecinctID=f.ID WHERE b.CheckStandardID = c.CheckStandardID FOR XML PATH('') ),1 ,1, '') PrecinctNames  FROM dbo.Quality_QualityCheckStandardPrecinct b with(nolock)  LEFT JOIN dbo.CRM_HouseInfo d with(nolock) ON b.PrecinctID=d.ID  WHERE b.CheckStandardID=" + id + "GROUP BY b.CheckStandardID  ) n ON a.ID=n.CheckStandardID  WHERE a.ID=" + id + "", null, dt);
            return dt;
        }
        /// <summary>
        /// Returns one row whose Name column joins the names of the listed standards with commas,
        /// built the same STUFF and FOR XML PATH way as the precinct lists.
        /// </summary>
        public DataTable GetStandardName(string ids)
        {
            ids = ToIdList(ids);
            DataTable QualityCheckStandard = new DataTable();

            DataSource.Query("select STUFF((SELECT ','+ Name FROM Quality_QualityCheckStandard b with(nolock) WHERE b.ID in (" + ids + ") FOR XML PATH('')),1,1, '') Name", null, QualityCheckStandard);

            return QualityCheckStandard;
        }
        /// <summary>
        /// Counts standards matching condition through a left join to precinct links. A standard
        /// with n links counts n times, and one with none counts once; condition may test
        /// b.PrecinctID.
        /// </summary>
        public int GetSameSum(string condition)
        {
            int result = 0;
            string str = "select count(1) from Quality_QualityCheckStandard a with(nolock) left join Quality_QualityCheckStandardPrecinct b with(nolock) on b.CheckStandardID=a.ID where 1=1 " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            if (dt != null && dt.Rows.Count > 0)
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return result;

        }

        /// <summary>
        /// Leaves paging and filtering to the stored procedure
        /// Quality_QualityCheckStandardItem_GetByQuery. It expects page rows in the first table and
        /// the total in the second; condition is limited to 1000 characters and orderby to 250.
        /// </summary>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            param.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandardItem_GetByQuery", param, ds);
            totalCount = 0;
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 复制

        /// <summary>
        /// Copies standard id through the stored procedure Quality_QualityCheckStandard_Copy,
        /// passing the IsMaster and IsNewMode flags and the current user as creator; the
        /// procedure's ReturnCode is returned unchanged.
        /// </summary>
        public ReturnCode Copy(long id, int isMaster,int isNewMode)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@IsMaster", SqlDbType.Int, 8, isMaster);
            param.addParameter("@IsNewMode", SqlDbType.Int, 8, isNewMode);
            param.addParameter("@FromStandardID", SqlDbType.BigInt, 8, id);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandard_Copy", param);
            return rc;
        }
        #endregion

        #endregion

    }
}
