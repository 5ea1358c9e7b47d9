/*
 * Builds SQL text for rectification sheets (Quality_QualityReCheck) and runs it through
 * DataSource, returning a ReturnCode or a DataTable. Insert and Update turn each Hashtable entry
 * into a bracketed column and a quoted value, and an empty value becomes Null. Deletes, paged
 * lists and lookups paste ids and caller-written condition and order text straight into the
 * statement. The item queries walk a three-level standard item tree and attach record and recheck
 * detail rows to it. Detail saving and batch rechecks go to stored procedures, and the class keeps
 * no state between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// 整改单
    /// </summary>
    public class QualityReCheck
    {
        /// <summary>
        /// Reads the Hashtable in one pass, so the column list and the value list keep the same
        /// order. If ht is empty, no statement is built and an empty command text goes to
        /// DataSource.Query.
        /// </summary>
        public COSystemLib.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator htenum = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder _field = new StringBuilder();
            StringBuilder _values = new StringBuilder();

            while (htenum.MoveNext())
            {
                // Each key goes through CStrToSqlStr, has all spaces removed and is wrapped in
                // brackets, for example "Dept ID" becomes "[DeptID],". The trailing comma is cut
                // off when the statement is assembled.
                _field.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(htenum.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes Null here, so a value of "  " is stored as
                // a quoted string. Update trims before this test. Value.ToString() is called
                // directly, so each value must be non-null.
                if (!htenum.Value.ToString().Equals(""))
                {
                    _values.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(htenum.Value.ToString()) + "',");
                }
                else
                {
                    _values.Append("Null,");
                }
            }
            if (_field.Length > 0)
            {
                sql.AppendLine("Insert into Quality_QualityReCheck ");
                sql.AppendLine("(");
                // Drops the final comma, for example "[A],[B]," becomes "[A],[B]". The value list
                // is trimmed the same way.
                sql.AppendLine(_field.ToString().Substring(0, _field.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(_values.ToString().Substring(0, _values.ToString().Length - 1));
                sql.AppendLine(")");

                // Runs in the same batch, so the new identity comes back as the only cell of the
                // query result.
                sql.AppendLine("select SCOPE_IDENTITY()");

            }
            DataTable dt=new DataTable();
            ReturnCode rtn=  DataSource.Query(sql.ToString(), null, dt);
            // The new id is read only when Code is positive, and id is 0 in every other case.
            if (rtn.Code > 0)
            {
                id=PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id= 0;
            }
            
            return rtn;
        }
        /// <summary>
        /// Writes "[key]='value'" pairs joined by commas and always ends with a filter on ID. Keys
        /// are used as given, with no CStrToSqlStr or space removal. In values, single quotes are
        /// doubled, for example O'Neil becomes 'O''Neil'.
        /// </summary>
        public COSystemLib.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            System.Collections.IDictionaryEnumerator htenum = ht.GetEnumerator();

            sql.AppendLine("Update Quality_QualityReCheck Set");

            // ic is a first-pass flag: the first pass raises it to 2 without a comma, and every
            // later pair is preceded by one.
            int ic = 1;
            while (htenum.MoveNext())
            {
                if (ic > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    ic++;
                }

                sql.Append("[" + htenum.Key.ToString() + "]=");

                // A value that is empty or only whitespace is written as Null.
                if (!htenum.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + htenum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string _where = string.Empty;

            // sql already holds the Update line, so this test is always true and the ID filter is
            // always added. With an empty ht the statement has "Set" followed by no pairs.
            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);

            }
            COSystemLib.Base.ReturnCode rtn = COSystemLib.DataSource.Execute(sql.ToString(), null);
            return rtn;
        }
        /// <summary>
        /// ids is reduced to plain numbers by ToIdList. Detail rows whose ReCheckID is in the list
        /// are deleted in the same batch, before the header rows.
        /// </summary>
        public COSystemLib.Base.ReturnCode Delete(string ids)
        {
            StringBuilder sql = new StringBuilder();

            string idList = ToIdList(ids);
            sql.AppendLine("Delete from Quality_QualityReCheckDetail  where ReCheckID  IN(" + idList + ") ");
            sql.AppendLine("Delete from Quality_QualityReCheck where id in(" + idList + ")");
            ReturnCode rc = new ReturnCode();

            rc = DataSource.Execute(sql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// Deletes only the header row. Detail rows for this id are left in place, unlike in the
        /// string overload.
        /// </summary>
        public COSystemLib.Base.ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from Quality_QualityReCheck where id =" + id, null);
            return rc;
        }
        /// <summary>
        /// 参数1，每页显示多少条记录，参数2，当前是第几页显示，参数3，查询条件，参数4，排序
        /// 参数5：数据总行数
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // If the caller gives no order, the newest id comes first. The order text is pasted
            // into row_number() and must use the query's aliases, such as a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            // row_number() numbers the whole filtered set, and the outer query then keeps one page
            // of it.
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName,b.CheckDate,g.DepartmentName DepartmentName1 ");
            sql.AppendLine("     from Quality_QualityReCheck a with(nolock)");
            sql.AppendLine("        left join Quality_QualityRecord b with(nolock) on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Department g with(nolock) on b.DepartmentID=g.DepartmentID");
            sql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f with(nolock) on b.QualityCheckStandardID=f.ID ");
            // condition is added after "where 1=1", so it must start with a connective such as
            // "and". It is inserted into both statements.
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20, page 0 gives rows 1 to 20 and page 2
            // gives rows 41 to 60.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");
            // The second statement counts the same filtered set and arrives as ds.Tables[1]. It
            // has no join on alias g, so condition may only refer to aliases a to f.
            sql.AppendLine("select COUNT(*) from Quality_QualityReCheck a with(nolock)");
            sql.AppendLine("        left join Quality_QualityRecord b with(nolock) on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f with(nolock) on b.QualityCheckStandardID=f.ID ");
            sql.AppendLine("where 1=1 "+condition);

            DataSet ds = new DataSet();

            DataSource.Query(sql.ToString(), ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Gives the same page as the five-argument overload but returns no total. It lacks the g
        /// join and the CheckDate and DepartmentName1 columns, so condition and orderby must not
        /// use them.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName ");
            sql.AppendLine("     from Quality_QualityReCheck a with(nolock)");
            sql.AppendLine("        left join Quality_QualityRecord b with(nolock) on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f with(nolock) on b.QualityCheckStandardID=f.ID ");
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");
            
            DataSet ds = new DataSet();

            DataSource.Query(sql.ToString(), ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// Uses the same joins and filter as the count statement in the paged query, so it matches
        /// the total for the same condition.
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select COUNT(*) from Quality_QualityReCheck a with(nolock)");
            sql.AppendLine("        left join Quality_QualityRecord b with(nolock) on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f with(nolock) on b.QualityCheckStandardID=f.ID ");
            sql.AppendLine("where 1=1 " + condition);

            DataSet ds = new DataSet();

            DataSource.Query(sql.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 获取指定信息
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder sql=new StringBuilder();
            sql.AppendLine("	    select");
            sql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName,g.DepartmentName CheckDepartmentName,b.CheckDate ");
            sql.AppendLine("     from Quality_QualityReCheck a with(nolock)");
            sql.AppendLine("        left join Quality_QualityRecord b with(nolock) on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Department g with(nolock) on b.DepartmentID=g.DepartmentID");
            sql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f with(nolock) on b.QualityCheckStandardID=f.ID ");
            sql.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取一个整改单的质检项
        /// </summary>
        /// <param name="reCheckID">整改单d</param>
        /// <param name="whereCondition">查询条件,里面判断的是Quality_QualityRecordDetail表的数据</param>
        public DataTable GetReCheckItems(long reCheckID, string whereCondition)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // Counts the System_File rows for each FileID used by any recheck detail. Each count
            // is joined back as Cnt0, which is 0 when there are no files.
            sql.AppendLine(@" select COUNT(*) cnt,FileID into #tmpFile ");
            sql.AppendLine(@" from System_File with(nolock) where ");
            sql.AppendLine(@" FileID in(select FileID from Quality_QualityReCheckDetail with(nolock) where FileID > 0)  ");
            sql.AppendLine(@" group by FileID ");

            sql.AppendLine(@"select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sql.AppendLine(@"     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sql.AppendLine(@"     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sql.AppendLine(@"     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            sql.AppendLine(@" from Quality_QualityCheckStandardItem a with(nolock) ");
            sql.AppendLine(@"     left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            sql.AppendLine(@"     left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            sql.AppendLine(@"     left join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID");
            sql.AppendLine(@"     left join Quality_QualityRecord y with(nolock) on z.QualityRecordID=y.ID ");
            sql.AppendLine(@"     left join Quality_QualityReCheckDetail x with(nolock) on x.RecordDetailID =z.ID ");
            sql.AppendLine(@"     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");
            sql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 and x.ReCheckID = " + reCheckID);
            // Drops root or second-level branches that have no kind 3 content item.
            sql.AppendLine(@"     and isnull(c.ID,0)<>0");
            // whereCondition is added with only a space in front, so it must start with "and". Per
            // the comment above, it filters Quality_QualityRecordDetail columns (alias z).
            sql.AppendLine(" " + whereCondition);
            sql.AppendLine(@" order by CheckSpanID,OrderStr ");
            DataSource.Query(sql.ToString(),null, dt);
            return dt;
        }

        /// <summary>
        /// Builds the same item rows as GetReCheckItems but keys them by record. recordID is
        /// applied in the z and y join conditions, and y.IsChecked=1 then keeps only that checked
        /// record. Recheck details are not filtered by sheet, so a record detail linked to several
        /// recheck details gives several rows.
        /// </summary>
        public DataTable GetRecordItems(long recordID, string whereCondition)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@" select COUNT(*) cnt,FileID into #tmpFile ");
            sql.AppendLine(@" from System_File with(nolock) where ");
            sql.AppendLine(@" FileID in(select FileID from Quality_QualityReCheckDetail with(nolock) where FileID > 0)");
            sql.AppendLine(@" group by FileID ");

            sql.AppendLine("select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sql.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sql.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sql.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            sql.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            sql.AppendLine("     left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            sql.AppendLine("     left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            sql.AppendLine("     left join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + recordID);
            sql.AppendLine("     left join Quality_QualityRecord y with(nolock) on z.QualityRecordID=y.ID and y.ID=" + recordID);
            sql.AppendLine("     left join Quality_QualityReCheckDetail x with(nolock) on x.RecordDetailID =z.ID ");
            sql.AppendLine("     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");
            sql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 ");
            sql.AppendLine("     and isnull(c.ID,0)<>0");
            sql.AppendLine(" " + whereCondition);
            sql.AppendLine(@" order by CheckSpanID,OrderStr ");
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        //整改单保存
        public COSystemLib.Base.ReturnCode QualityReCheckDetailSave(long reCheckID, string saveStr)
        {
            // The stored procedure does the work, and saveStr is passed whole with no checks. The
            // -1 size passes it as varchar(max).
            ParameterList parm = new ParameterList();
            parm.addParameter("@ReCheckID", System.Data.SqlDbType.BigInt, 8, reCheckID);
            parm.addParameter("@SaveStr", System.Data.SqlDbType.VarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheckDetailSave", parm);
            return rc;
        }
        
        /// <summary>
        /// Passes the comma-separated record ids unchanged as NVarChar(1000), together with the
        /// acting user, to the batch procedure.
        /// </summary>
        public COSystemLib.Base.ReturnCode Frequency_ReCheck(string ids, long userID)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@RecordIDs", System.Data.SqlDbType.NVarChar, 1000, ids);
            parm.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheck_Multiple_Save", parm);
            return rc;
        }

        /// <summary>
        /// Changes PlanState on Quality_QualityRecord rows, not on recheck sheets. ids is first
        /// reduced to numbers by ToIdList.
        /// </summary>
        public COSystemLib.Base.ReturnCode UpdatePlanState(string ids, int state)
        {
            ReturnCode rc = new ReturnCode();
            string sql = @"Update Quality_QualityRecord with(rowlock) set PlanState="+state+" where ID IN(" + ToIdList(ids) + ")";
            rc = DataSource.Execute(sql, null);
            return rc;
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each part and keeps only the parts
        /// that parse as long. For example, "'12', 7,x,'0'" becomes "12,7,0". Null or empty input
        /// is returned as it is, and input with no numeric part gives "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (list.Length > 0)
                    {
                        list.Append(",");
                    }
                    list.Append(value);
                }
            }
            return list.ToString();
        }

        public int IsItemShow(string ParamTypeID)
        {
            int reVal = 0;
            // top 1 with no order by, so the query does not fix which row is read when several
            // match.
            string sql = "select top 1 * from System_ParamValue with(nolock) where ParamTypeID = @ParamTypeID";
            ParameterList parm = new ParameterList();
            // A null type id is sent as an empty string. The method returns 0 when no row matches.
            parm.addParameter("@ParamTypeID", SqlDbType.NVarChar, -1, ParamTypeID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, parm, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    reVal = PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }
            }

            return reVal;
        }

        public string GetDepartmentsID(long userID)
        {
            string reVal = "";
            // Wraps the list in '|' and strips the commas at its edges. For example, ",3,5,"
            // becomes "|,3,5,|", then "3,5,|", then "3,5", and after the last '|' is removed it
            // stays "3,5".
            string sql = @"select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    reVal = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            return reVal;
        }
        
        public long GetCompanyID()
        {
            long reVal = 0;
            // Only the first returned row is used, and 0 is returned when the table is empty.
            string sql = "SELECT CompanyID FROM dbo.System_Company with(nolock)";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                reVal = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return reVal;
        }

        public long GetParamValueID(string ID)
        {
            long reVal = 0;
            // Reads the ParamValue whose ParamValueID is 1 for the given type. It returns 0 when
            // there is no such row.
            string sql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamValueID=1 and  ParamTypeID=@ParamTypeID";
            ParameterList parm = new ParameterList();
            parm.addParameter("@ParamTypeID", SqlDbType.NVarChar, -1, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, parm, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                reVal = PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
            }
            return reVal;
        }

        /// <summary>
        /// The inner join yields no row when the record or its standard is missing, and then the
        /// method returns 0.
        /// </summary>
        public int GetIsQualifiedOrScore(int recordID)
        {
             int reVal = 0;
             string sql = @" select a.IsQualifiedOrScore 
                            from Quality_QualityCheckStandard a with(nolock)
                            join Quality_QualityRecord b with(nolock) on a.ID=b.QualityCheckStandardID 
                            where b.ID="+recordID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    reVal = PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
                }
            }

            return reVal;
        }
        
    }
}
