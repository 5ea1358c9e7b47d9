/*
 * Builds the SQL for the Quality_QualitySolution table and its item rows through the shared
 * DataSource helper, which hands back a ReturnCode and fills DataTable or DataSet objects. Typed
 * inserts and updates bind every column as a parameter. The Hashtable overloads instead build the
 * column and value lists as escaped text. Single-row reads join System_Users twice to attach
 * creator and updater names, and ConvertEntity maps each row to a QualitySolutionEntity. Paged
 * lists and item-batch saves go through stored procedures. Every delete that takes an ID string
 * first passes it through SafeIdList, so only numeric IDs reach the SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// 质量检查方案
    /// </summary>
    public class QualitySolution
    {
        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="qualitySolution">要添加的对象</param>
        /// <param name="id">新添加成功的对象ID号</param>
        /// <returns>如果返回Code小于0则添加失败</returns>
        public ReturnCode Insert(QualitySolutionEntity qualitySolution, out long id)
        {
            // Every column except ID is bound as a typed parameter, so the entity's values never
            // become SQL text; the ID comes from the identity column.
            ParameterList list = new ParameterList();
            list.addParameter("@SolutionName", SqlDbType.NVarChar, 500, qualitySolution.SolutionName);
            list.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySolution.CreateUserID);
            list.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySolution.CreateDate);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySolution.UpdateUserID);
            list.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySolution.UpdateDate);

            StringBuilder sql = new StringBuilder();
            sql.AppendLine("Insert into  Quality_QualitySolution(SolutionName,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sql.AppendLine("     values(@SolutionName,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY runs in the same batch as the insert, so the single-cell result is
            // the identity value generated by this insert.
            sql.AppendLine("select SCOPE_IDENTITY()");

            DataTable objTab = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), list, objTab);

            // When the query returns no row, id is set to 0 rather than left unassigned, because
            // an out parameter must be assigned on every path.
            if (objTab.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(objTab.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="qualitySolution">要修改的对象</param>
        /// <returns>如果返回Code小于0则添加失败</returns>
        public ReturnCode Update(QualitySolutionEntity qualitySolution)
        {
            // Create fields are bound here too, so the caller must pass the original CreateUserID
            // and CreateDate or the update overwrites them.
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, qualitySolution.ID);
            list.addParameter("@SolutionName", SqlDbType.NVarChar, 500, qualitySolution.SolutionName);
            list.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySolution.CreateUserID);
            list.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySolution.CreateDate);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySolution.UpdateUserID);
            list.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySolution.UpdateDate);

            StringBuilder sql = new StringBuilder();
            sql.AppendLine("Update Quality_QualitySolution set SolutionName=@SolutionName,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sql.AppendLine("where ID=@ID");
            ReturnCode result = DataSource.Execute(sql.ToString(), list);
            return result;
        }
        /// <summary>
        /// 根据一个ID获取数据
        ///</summary>
        ///<param name="id">ID</param>
        ///<returns>DataTable数据表</returns>
        private DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            // Both joins are left joins, so a row whose creator or updater is missing from
            // System_Users still comes back, with a null name.
            sql.AppendLine("select a.*,a2.UserName as CreateUserName,a4.UserName as UpdateUserName from Quality_QualitySolution a with(nolock) ");
            sql.AppendLine("          left join System_Users a2 with(nolock) on a.CreateUserID=a2.UserID ");
            sql.AppendLine("          left join System_Users a4 with(nolock) on a.UpdateUserID=a4.UserID ");

            // The id is a long, so concatenating it can only add digits and an optional minus sign
            // to the statement.
            sql.AppendLine("where a.Id=" + id);
            DataTable objTab = new DataTable();
            // The ReturnCode is not passed on; callers see only the rows, and GetEntity reads an
            // empty table as "not found".
            ReturnCode result = DataSource.Query(sql.ToString(), null, objTab);
            return objTab;
        }
        /// <summary>
        /// 删除一个指定记录
        /// </summary>
        /// <param name="ids">要删除记录ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returncode = new ReturnCode();
            // The raw ids string goes through SafeIdList first, so "5, 'x', 9" deletes only IDs 5
            // and 9.
            returncode = DataSource.Execute("Delete from Quality_QualitySolution where id in(" + SafeIdList(ids) + ")", null);
            return returncode;
        }
        /// <summary>
        /// 删除一个指定记录
        /// </summary>
        /// <param name="id">要删除记录ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Delete(long id)
        {
            // Routes the single ID through the string overload so both delete paths share the same
            // ID filtering.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 根据对象ID获取一个对象实体
        /// </summary>
        /// <param name="id">对象ID</param>
        /// <returns></returns>
        public QualitySolutionEntity GetEntity(long id)
        {
            DataTable objTab = Get(id);
            // A missing record yields null instead of throwing, so callers must null-check the
            // result.
            if (objTab.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(objTab.Rows[0]);
        }

        /// <summary>
        /// 将一个DataRow转换为实体
        /// </summary>
        /// <param name="dr">DataRow数据行</param>
        /// <returns></returns>
        private QualitySolutionEntity ConvertEntity(DataRow dr)
        {
            QualitySolutionEntity result = new QualitySolutionEntity();
            // A DBNull column converts to an empty string, so each guarded field keeps its type
            // default (0 or DateTime.MinValue) when the column is null.
            if (dr["ID"].ToString() != "")
            {
                result.ID = long.Parse(dr["ID"].ToString());
            }
            result.SolutionName = dr["SolutionName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                result.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            // CreateUserName and UpdateUserName exist only in rows from Get's joins or the paging
            // procedure; a row without these columns makes the indexer throw.
            result.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                result.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                result.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            result.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                result.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return result;
        }
        /// <summary>
        /// 根据查询条件获取数据列表
        ///</summary>
        ///<param name="pageSize">每页大小</param>
        ///<param name="currentPage">页码</param>
        ///<param name="condition">查询条件
        ///例：" and name='张三' and age=20"
        ///</param>
        ///<param name="orderby">排序方式
        ///例："name asc,age desc"
        ///</param>
        ///<param name="totalCount">总条数</param>
        ///<returns>List泛型</returns>
        public List<QualitySolutionEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row from the stored procedure's first result set becomes one entity, and
            // totalCount passes straight through from GetByQuery.
            DataTable objTab = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualitySolutionEntity> list = new List<QualitySolutionEntity>();
            foreach (DataRow dr in objTab.Rows)
            {
                QualitySolutionEntity en = ConvertEntity(dr);
                list.Add(en);
            }
            return list;
        }
        /// <summary>
        /// 根据参数列表生成记录中
        ///</summary>
        ///<param name="ht">添加的列明及值</param>
        ///<param name="id">新增成功后返回ID</param>
        ///<returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are appended in the same loop, so they stay paired even though
            // Hashtable enumeration order is unspecified.
            IDictionaryEnumerator dc = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder cols = new StringBuilder();
            StringBuilder vals = new StringBuilder();
            while (dc.MoveNext())
            {
                // Spaces are stripped and any closing bracket is doubled before the key is wrapped
                // in brackets, so the key stays a single quoted identifier.
                cols.Append("[" + PublicFuction.CStrToSqlStr(dc.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty value becomes Null; a whitespace-only value is quoted,
                // unlike Update, which trims first.
                if (!dc.Value.ToString().Equals(""))
                {
                    vals.Append("'" + PublicFuction.CStrToSqlStr(dc.Value.ToString()) + "',");
                }
                else
                {
                    vals.Append("Null,");
                }
            }

            if (cols.Length > 0)
            {
                sql.AppendLine("Insert into Quality_QualitySolution ");
                sql.AppendLine("(");
                // Drops the trailing comma; for {Name:"A", Note:""} the lists become
                // "[Name],[Note]" and "'A',Null".
                sql.AppendLine(cols.ToString().Substring(0, cols.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(vals.ToString().Substring(0, vals.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable objTab = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), null, objTab);
            // Like the typed Insert, id falls back to 0 when no identity row is returned.
            id = objTab.Rows.Count > 0 ? PublicFuction.CNullToInt64(objTab.Rows[0][0]) : 0;
            return result;
        }
        /// <summary>
        /// 传入参数列表修改记录
        /// </summary>
        /// <param name="ht">修改参数列表</param>
        /// <param name="id">要修改的ID号</param>
        /// <returns>如果返回Code小于0则添加失败</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator dc = ht.GetEnumerator();
            sql.AppendLine("Update Quality_QualitySolution Set");
            // cbs starts at 1 and is bumped after the first pair, so a comma comes before every
            // pair except the first.
            int cbs = 1;//判断是否不是第一次添加参数
            while (dc.MoveNext())
            {
                if (cbs > 1)
                {
                    sql.Append(",");
                }
                else { cbs++; }
                sql.Append("[" + dc.Key.ToString().Replace("]", "]]") + "]=");
                // Trimmed-empty values are written as Null. Any other value is quoted after its
                // single quotes are doubled, so "O'Neil" becomes 'O''Neil'.
                if (!dc.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + dc.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string result = string.Empty;
            if (sql.Length > 0)
            {
                // The id is a long, so the WHERE clause can only hold a number.
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode returncode = DataSource.Execute(sql.ToString(), null);
            return returncode;

        }
        /// <summary>
        /// 根据查询条件获取记录列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">页码</param>
        /// <param name="condition">查询条件
        ///例：" and name='张三' and age=20"
        ///</param>
        /// <param name="orderby">排序方式
        ///例："name asc,age desc"
        ///</param>
        /// <param name="totalCount">总条数</param>
        /// <returns>返回DataTable对象</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // @Condition is passed to the procedure as text, so whatever it holds is up to the
            // caller; see the existing parameter example for its expected shape.
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet objDs = new DataSet();
            ReturnCode result = DataSource.RunProc("Quality_QualitySolution_GetByQuery", list, objDs);
            // The procedure must return two result sets: table 0 holds the page rows and table 1
            // holds the total count in its first cell.
            totalCount = PublicFuction.CNullToInt(objDs.Tables[1].Rows[0][0]);
            return objDs.Tables[0];
        }
        /// <summary>
        /// 根据查询条件获取记录列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">页码</param>
        /// <param name="condition">查询条件
        ///例：" and name='张三' and age=20"
        ///</param>
        /// <param name="orderby">排序方式
        ///例："name asc,age desc"
        ///</param>
        /// <returns>返回DataTable对象</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Convenience overload that discards the total count.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// 根据查询条件获取总条数
        /// 例：" and name='张三' and age=20"
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>返回查询记录数</returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet objDs = new DataSet();
            ReturnCode result = DataSource.RunProc("Quality_QualitySolution_GetByQueryCount", list, objDs);
            // The count procedure's first result set must hold at least one row; the first cell is
            // read as the count.
            int count = PublicFuction.CNullToInt(objDs.Tables[0].Rows[0][0]);
            return count;
        }

        /// <summary>
        ///保存质量检查方案明项
        /// </summary>
        /// <param name="saveStr">保存字符串</param>
        /// <param name="ItemID">方案ID</param>
        /// <returns>失败则返回错误,否则返回context数据.
        ///失败查看Code.
        /// &lt;0    数据库链接异常或是由其他原因造成的.
        ///&gt;0    数据表 内部原因造成的(如违保存很保留不能为null值 则返回property值)
        /// </returns>
        public ReturnCode SaveItemSolution(string saveStr, long ItemID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            // The whole batch goes to Quality_QualitySolutionItem_SaveBatch as one string, with
            // size -1 rather than a fixed length.
            list.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            ReturnCode ReturnCode = DataSource.RunProc("Quality_QualitySolutionItem_SaveBatch", list);
            // For codes at or below -9010, Summary is replaced with the value of parameter index
            // 2, the position where @ErrMsg was added counting from zero.
            if (ReturnCode.Code <= -9010)
                ReturnCode.Summary = list.getParameter(2).Value.ToString();
            return ReturnCode;
        }
        /// <summary>
        /// 删除方案明项
        /// </summary>
        /// <param name="Ids">ID号</param>
        /// <returns>失败则返回错误,否则返回context数据.
        ///失败查看Code.
        /// &lt;0    数据库链接异常或是由其他原因造成的.
        ///&gt;0    数据表 内部原因造成的(如违保存很保留不能为null值 则返回property值)
        /// </returns>
        public ReturnCode DeleteItemSolution(string Ids)
        {
            #region 构造字符

            StringBuilder sql = new StringBuilder();
            sql.AppendLine("delete   from Quality_QualitySolutionItem ");
            // Item IDs pass through SafeIdList, like the solution delete, so only numeric IDs
            // reach the IN list.
            sql.AppendLine("where Id in( " + SafeIdList(Ids) + " )");
            return DataSource.Execute(sql.ToString(), null);
            #endregion
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        /// <param name="ids">ID列表</param>
        /// <returns>整理后的ID列表</returns>
        private static string SafeIdList(string ids)
        {
            // Example: " 3,'7',x, 12" keeps "3", "7" and "12" and drops "x", giving "3,7,12"; null
            // or all-invalid input gives an empty string.
            List<string> parts = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    // Spaces are trimmed first, then single quotes, so a quoted ID such as '7' is
                    // still accepted.
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        parts.Add(value.ToString());
                    }
                }
            }
            // Each ID is re-emitted from the parsed long, so the output holds only digits, minus
            // signs and commas.
            return string.Join(",", parts.ToArray());
        }
    }
}
