/*
 * Provides static data access for the ProjectExpand_Document table in SQL Server, mapping rows to
 * DocumentInfo objects and back through SqlLib parameter lists. Insert, update and delete methods
 * run one statement each and then clear every cache entry stored under the table name. The read
 * methods either cache their DataTable under a key built from all their arguments or, for GetList,
 * hand a key to ChangePage with caching switched on, so a write must always be paired with
 * RemoveAllCache for later reads to see it. The weekly and monthly hit lists compute a start date
 * and delegate to GetTopList, which ranks documents by counting rows in
 * ProjectExpand_DocumentReadLog.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using Zalbevo.Common;
using Zalbevo.Model;


namespace Zalbevo.SqlServer
{
    /// <summary>
    /// All members are static and share the tableName field, so every cache entry and every SQL
    /// statement built here points at the same table.
    /// </summary>
    public class DocumentDB
    {
        /// <summary>
        /// Used both as the SQL table name and as the parent key of all cache entries, so changing
        /// it moves queries and cache grouping together.
        /// </summary>
        static string tableName = "ProjectExpand_Document";

        /// <summary>
        /// Clears every entry cached under the table name, including the GetTopList and
        /// GetMyReadList results; each write method calls this.
        /// </summary>
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);
        }

        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// The number 60 is passed unchanged to DoCache.SetCache; every value cached through this
        /// helper gets it.
        /// </summary>
        public static void SetCache(string key, object val)
        {
            DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key);
        }

        /// <summary>
        /// Copies only the first row of the table into a new DocumentInfo; any further rows are
        /// ignored.
        /// </summary>
        static DocumentInfo RearderBind(DataTable dt)
        {
            DocumentInfo Info = new DocumentInfo();
            // On a null table or zero rows the object made by the parameterless constructor is
            // returned with no column values copied, so callers get an object rather than null and
            // must check its fields to detect a miss.
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.DocID = SqlLib.GetInt(dt.Rows[0]["DocID"]);
                Info.DocCode = SqlLib.GetString(dt.Rows[0]["DocCode"]);
                Info.TypeID = SqlLib.GetString(dt.Rows[0]["TypeID"]);
                Info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                Info.Title2 = SqlLib.GetString(dt.Rows[0]["Title2"]);
                Info.Images = SqlLib.GetString(dt.Rows[0]["Images"]);
                Info.Author = SqlLib.GetString(dt.Rows[0]["Author"]);
                Info.Source = SqlLib.GetString(dt.Rows[0]["Source"]);
                Info.Summary = SqlLib.GetString(dt.Rows[0]["Summary"]);
                Info.FilePath = SqlLib.GetString(dt.Rows[0]["FilePath"]);
                Info.FlashPath = SqlLib.GetString(dt.Rows[0]["FlashPath"]);
                // ChangeStatus and Status are stored as text and converted back to enum values
                // here; Add and Update write them with ToString, so the two conversions must stay
                // in step.
                Info.ChangeStatus = DocumentInfo.StringToChangeStatusType(dt.Rows[0]["ChangeStatus"]);
                Info.OrderID = SqlLib.GetFloat(dt.Rows[0]["OrderID"]);
                Info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                Info.Veiws = SqlLib.GetInt(dt.Rows[0]["Veiws"]);
                Info.VeiwUsers = SqlLib.GetInt(dt.Rows[0]["VeiwUsers"]);
                Info.Recommend = SqlLib.GetString(dt.Rows[0]["Recommend"]);
                Info.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
                Info.ProvinceID = SqlLib.GetString(dt.Rows[0]["ProvinceID"]);
                Info.CityID = SqlLib.GetString(dt.Rows[0]["CityID"]);
                Info.CountyID = SqlLib.GetString(dt.Rows[0]["CountyID"]);
            }
            return Info;
        }
		/// <summary>
		/// 新增
		/// </summary>
		/// <param name="Info">文档模型</param>
		/// <returns>成功返回新增id，失败返回0</returns>
        public static int Add(DocumentInfo Info)
		{
			// Stays 0 when the insert batch returns no row, which is how callers detect failure.
			int id = 0;
			SqlLib data = new SqlLib();

			System.Text.StringBuilder strSql=new System.Text.StringBuilder();
			// The column list and the VALUES list below are matched by position, and each
			// placeholder needs a parameter in arrParams with the same name, so a new column has
			// to be added in all three places.
			strSql.Append("INSERT INTO "+ tableName+"(");			
            strSql.Append("[DocCode],[TypeID],[Title],[Title2],[Images],[Author],[Source],[Summary],[FilePath],[FlashPath],[ChangeStatus],[OrderID],[Status],[Veiws],[VeiwUsers],[Recommend],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate],[ProvinceID],[CityID],[CountyID]");			
			strSql.Append(")VALUES(");			
            strSql.Append("@DocCode,@TypeID,@Title,@Title2,@Images,@Author,@Source,@Summary,@FilePath,@FlashPath,@ChangeStatus,@OrderID,@Status,@Veiws,@VeiwUsers,@Recommend,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@ProvinceID,@CityID,@CountyID");			
			strSql.Append(")\r\n");
			// Runs in the same batch as the INSERT, so the identity value of the new row comes
			// back as a one-row result set under the column name newsid.
			strSql.Append("select @@IDENTITY as newsid");

            ArrayList arrParams = new ArrayList();
			arrParams.Add(data.CreateParameter("@DocCode", SqlDbType.VarChar,Info.DocCode));
            arrParams.Add(data.CreateParameter("@TypeID", SqlDbType.VarChar, Info.TypeID));
            arrParams.Add(data.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            arrParams.Add(data.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            arrParams.Add(data.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            arrParams.Add(data.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            arrParams.Add(data.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            arrParams.Add(data.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            arrParams.Add(data.CreateParameter("@FilePath", SqlDbType.VarChar, Info.FilePath));
            arrParams.Add(data.CreateParameter("@FlashPath", SqlDbType.VarChar, Info.FlashPath));
            arrParams.Add(data.CreateParameter("@ChangeStatus", SqlDbType.VarChar, Info.ChangeStatus.ToString()));
            arrParams.Add(data.CreateParameter("@OrderID", SqlDbType.Float, Info.OrderID));
            arrParams.Add(data.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            arrParams.Add(data.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            arrParams.Add(data.CreateParameter("@VeiwUsers", SqlDbType.Int, Info.VeiwUsers));
            arrParams.Add(data.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            arrParams.Add(data.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
			arrParams.Add(data.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
			arrParams.Add(data.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
			arrParams.Add(data.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            arrParams.Add(data.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            arrParams.Add(data.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            arrParams.Add(data.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            arrParams.Add(data.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
			
			// DoExecuteSqlString is used instead of the non-query call because the batch ends with
			// a SELECT that returns the new id.
			DataTable dt = data.DoExecuteSqlString(strSql.ToString(), arrParams);
			if (dt!=null && dt.Rows.Count>0)
            {
                // The cache is cleared only when the id row came back; if no row is returned the
                // cache is left as it was.
                RemoveAllCache();
				id =SqlLib.GetInt(dt.Rows[0]["newsid"]);
			}
			return id;
		}
		/// <summary>
		/// 修改
		/// </summary>
		/// <param name="Info">文档模型</param>
		/// <returns>成功返回影响行数，失败返回0</returns>
        public static int Update(DocumentInfo Info)
		{
			int i = 0;
			SqlLib data = new SqlLib();
			System.Text.StringBuilder strSql=new System.Text.StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
			// Every column except DocID is overwritten, so the caller must pass a fully populated
			// DocumentInfo, typically obtained from GetInfo, or the missing fields are saved as
			// their current values in Info.
			strSql.Append(" [DocCode] = @DocCode,[TypeID] = @TypeID,[Title] = @Title,[Title2] = @Title2,[Images] = @Images,[Author] = @Author,[Source] = @Source,[Summary] = @Summary,[FilePath] = @FilePath,[FlashPath] = @FlashPath,[ChangeStatus] = @ChangeStatus,[OrderID] = @OrderID,[Status] = @Status,[Veiws] = @Veiws,[VeiwUsers] = @VeiwUsers,[Recommend] = @Recommend,[PublishTime] = @PublishTime,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate " + "" + "" + " ,[ProvinceID] = @ProvinceID,[CityID] = @CityID,[CountyID] = @CountyID");			
			strSql.Append(" WHERE DocID=@DocID");

            ArrayList arrParams = new ArrayList();
            arrParams.Add(data.CreateParameter("@DocCode", SqlDbType.VarChar, Info.DocCode));
            arrParams.Add(data.CreateParameter("@TypeID", SqlDbType.VarChar, Info.TypeID));
            arrParams.Add(data.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            arrParams.Add(data.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            arrParams.Add(data.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            arrParams.Add(data.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            arrParams.Add(data.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            arrParams.Add(data.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            arrParams.Add(data.CreateParameter("@FilePath", SqlDbType.VarChar, Info.FilePath));
            arrParams.Add(data.CreateParameter("@FlashPath", SqlDbType.VarChar, Info.FlashPath));
            arrParams.Add(data.CreateParameter("@ChangeStatus", SqlDbType.VarChar, Info.ChangeStatus.ToString()));
            arrParams.Add(data.CreateParameter("@OrderID", SqlDbType.Float, Info.OrderID));
            arrParams.Add(data.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            arrParams.Add(data.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            arrParams.Add(data.CreateParameter("@VeiwUsers", SqlDbType.Int, Info.VeiwUsers));
            arrParams.Add(data.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            arrParams.Add(data.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
			arrParams.Add(data.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
			arrParams.Add(data.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
			arrParams.Add(data.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            arrParams.Add(data.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            arrParams.Add(data.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            arrParams.Add(data.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            arrParams.Add(data.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
			
            // DocID is the only key in the WHERE clause; with a DocID that matches no row the
            // statement changes nothing and 0 is returned.
            arrParams.Add(data.CreateParameter("@DocID", SqlDbType.Int, Info.DocID));
			
			
			// The affected-row count is returned as is, so 1 means the document was found and
			// updated.
			i=data.DoExecuteSqlStringNonQuery(strSql.ToString(), arrParams);
            // Unlike Add, the cache is cleared whether or not any row was changed.
            RemoveAllCache();
			return i;
		}
		/// <summary>
		/// 获取一个实体类
		/// </summary>
		/// <param name="DocID">文档Id</param>
		/// <returns>成功返回实体类，失败返回空值</returns>
        public static DocumentInfo GetInfo(int DocID)
		{
			ArrayList arrParams = new ArrayList();
			SqlLib data=new SqlLib();
            arrParams.Add(data.CreateParameter("@DocID", SqlDbType.Int, DocID));
            // Selects by primary key and passes the result to RearderBind, so a missing DocID
            // yields the unfilled object rather than null.
            string strSql = "select * from " + tableName + " where DocID=@DocID ";
            DocumentInfo Info = RearderBind(data.DoExecuteSqlString(strSql, arrParams));
			return Info;
		}
		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="DocID">文档Id</param>
		/// <returns>成功返回影响行数，失败返回0</returns>
        public static int DeleteForever(int DocID)
		{
            // DocID is an int, so the concatenated text can only hold digits and an optional minus
            // sign.
            string strSql = "delete " + tableName + " where DocID=" + DocID;
			SqlLib data=new SqlLib();
            // The cache is cleared before the delete runs, so it is emptied even if the delete
            // affects no rows.
            RemoveAllCache();
			return data.DoExecuteSqlStringNonQuery(strSql);
		}
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">文档ID列表</param>
        /// <returns>成功返回删除行数，失败返回0</returns>
        public static int DeleteForever(string ids)
        {
            // Input that SqlLib.IsIdList rejects returns 0 without touching the database or the
            // cache; the accepted list goes straight into the IN clause, e.g. "3,7,12" becomes
            // DocID in(3,7,12).
            if (!SqlLib.IsIdList(ids)) return 0;
            string strSql = "delete " + tableName + " where DocID in(" + ids + ")";
            SqlLib data = new SqlLib();
            RemoveAllCache();
            return data.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="pageindex">指定页号</param>
        /// <param name="q">搜索关键字，可以是标题，简介,留空则为全部</param>
        /// <param name="status">文档状态,NULL则为全部</param>
        /// <param name="typeid">栏目id列表(以逗号分隔)</param>
        /// <param name="recommend">推荐参数(以逗号分隔),留空则为全部</param>
        /// <param name="startDate">发布时间开始</param>
        /// <param name="endDate">发布时间结束</param>
        /// <param name="isBetween">是否限定发布时间</param>
        /// <param name="ordercolumn">排序属性/typeid类别id/status状态/hits点击率/veiwusers点击人次/addtime发布时间</param>
        /// <param name="ordertype">排序类型</param>
        /// <param name="ProvinceIDRul">省份规则，=id列表或id列表为包含，!=id列表为排除，留空是不指定</param>
        /// <param name="CityIDRul">城市规则，规则同上</param>
        /// <param name="CountyIDRul">区县规则，规则同上</param>
        /// <param name="chgStatus">信息审批状态</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetList(int pagesize, int pageindex, string q, StatusType status, string typeid, string recommend, DateTime startDate, DateTime endDate, bool isBetween, ChangeStatusType chgStatus, string ProvinceIDRul, string CityIDRul, string CountyIDRul, string ordercolumn, OrderType ordertype)
        {
            // ChangePage runs the paged query and handles caching; this method only builds the
            // page settings, the filter and the ordering and passes them in.
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            cp.IsCacheData = true;
            // The key joins every argument with $, so two calls share a cached page only when all
            // filters, dates, order settings and page numbers are equal; dates are written to the
            // second so different times in the same day are kept apart.
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + status.ToString() + "$" + typeid + "$" + recommend + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString() + "$" + chgStatus.ToString() + "$" + ProvinceIDRul + "$" + CityIDRul + "$" + CountyIDRul;
            SqlLib data = new SqlLib();
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();
            // Rows with status DELETE are always excluded, even when status is NULL; each fragment
            // starts with " and " so the clauses can be chained in any order.
            strWhere.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList arrParams = new ArrayList();
            // An empty q adds no text filter; otherwise the keyword is matched anywhere in Title
            // or Summary through the @q parameter.
            if (q != "")
            {
                strWhere.Append(" and ([title] like '%' + @q + '%' or Summary like '%' + @q + '%')");
                arrParams.Add(data.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            // The filter applies only when typeid passes IsIdList; each entry read from f_splitstr
            // column f1 is wrapped in commas and searched inside the comma-wrapped typeid column,
            // so whole entries are matched, e.g. entry 3 does not match a row whose typeid is
            // "2,13" but entry 13 does.
            if (SqlLib.IsIdList(typeid))
            {
                strWhere.Append(" and exists(select 1 from f_splitstr('"+typeid+"',',') where charindex(','+f1+',',',' + "+tableName+".[typeid] + ',')>0)");
            }

            // StatusType.NULL means no status filter; any other value adds an exact match on its
            // ToString text.
            if (status != StatusType.NULL)
            {
                strWhere.Append(" and ([status]=@status or @status='')");
                arrParams.Add(data.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Recommend is filtered the same way as typeid, matching whole comma-wrapped entries
            // against the comma-separated Recommend column.
            if (SqlLib.IsIdList(recommend))
            {
                strWhere.Append(" and exists(select 1 from f_splitstr('" + recommend + "',',') where charindex(','+f1+',',',' + "+tableName+".[Recommend] + ',')>0)");
            }
            // ChangeStatusType.NULL skips the approval filter; any other value must equal the
            // ChangeStatus column text.
            if (chgStatus != ChangeStatusType.NULL)
            {
                strWhere.Append(" and ([ChangeStatus]=@ChangeStatus or @ChangeStatus='')");
                arrParams.Add(data.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }

            string ProvinceIDs = "";
            // The rule is read by prefix: "!=" followed by ids excludes those provinces, "="
            // followed by ids or a bare id list includes them, and an empty rule adds nothing.
            if (ProvinceIDRul != "")
            {
                // The "!=" test must come before the "=" test, because a rule starting with "!="
                // does not start with "=" but would otherwise fall into the include branch with
                // its prefix still attached.
                if (ProvinceIDRul.StartsWith("!="))
                {
                    ProvinceIDs = Utils.CutString(ProvinceIDRul, 2);
                    if (SqlLib.IsIdList(ProvinceIDs))
                    {
                        strWhere.Append(" and not exists(select 1 from f_splitstr('" + ProvinceIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".ProvinceID))");
                    }
                }
                else
                {
                    // For "=3,5" the rule and the prefix length 1 go to Utils.CutString; a rule
                    // without a prefix is used whole as the id list.
                    if (ProvinceIDRul.StartsWith("="))
                    {
                        ProvinceIDs = Utils.CutString(ProvinceIDRul, 1);
                    }
                    else
                    {
                        ProvinceIDs = ProvinceIDRul;
                    }
                    // If the remaining text fails IsIdList no clause is added, so a malformed rule
                    // is silently ignored instead of filtering everything out; the column is
                    // converted to nvarchar(36) to compare with f1.
                    if (SqlLib.IsIdList(ProvinceIDs))
                    {
                        strWhere.Append(" and exists(select 1 from f_splitstr('" + ProvinceIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".ProvinceID))");
                    }
                }
            }

            // Both bounds are inclusive and apply only when isBetween is true; otherwise startDate
            // and endDate affect nothing but the cache key.
            if (isBetween)
            {
                strWhere.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                arrParams.Add(data.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arrParams.Add(data.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            string CityIDs = "";
            // City rules follow the same "!=", "=" and bare-list forms as the province rule,
            // applied to CityID.
            if (CityIDRul != "")
            {
                if (CityIDRul.StartsWith("!="))
                {
                    CityIDs = Utils.CutString(CityIDRul, 2);
                    if (SqlLib.IsIdList(CityIDs))
                    {
                        strWhere.Append(" and not exists(select 1 from f_splitstr('" + CityIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".CityID))");
                    }
                }
                else
                {
                    if (CityIDRul.StartsWith("="))
                    {
                        CityIDs = Utils.CutString(CityIDRul, 1);
                    }
                    else
                    {
                        CityIDs = CityIDRul;
                    }
                    if (SqlLib.IsIdList(CityIDs))
                    {
                        strWhere.Append(" and exists(select 1 from f_splitstr('" + CityIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".CityID))");
                    }
                }
            }

            string CountyIDs = "";
            // County rules follow the same forms again, applied to CountyID; province, city and
            // county conditions are all joined with and.
            if (CountyIDRul != "")
            {
                if (CountyIDRul.StartsWith("!="))
                {
                    CountyIDs = Utils.CutString(CountyIDRul, 2);
                    if (SqlLib.IsIdList(CountyIDs))
                    {
                        strWhere.Append(" and not exists(select 1 from f_splitstr('" + CountyIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".CountyID))");
                    }
                }
                else
                {
                    if (CountyIDRul.StartsWith("="))
                    {
                        CountyIDs = Utils.CutString(CountyIDRul, 1);
                    }
                    else
                    {
                        CountyIDs = CountyIDRul;
                    }
                    if (SqlLib.IsIdList(CountyIDs))
                    {
                        strWhere.Append(" and exists(select 1 from f_splitstr('" + CountyIDs + "',',') where [f1]=convert(nvarchar(36)," + tableName + ".CountyID))");
                    }
                }
            }
            string sqlorder = "PublishTime";
            // Lowercasing makes the match case-insensitive; a null ordercolumn throws here rather
            // than falling back to the default.
            ordercolumn = ordercolumn.ToLower();
            // hits and veiws both sort by the Veiws column, and any unknown name, like addtime,
            // sorts by PublishTime.
            switch (ordercolumn)
            {
                case "typeid": sqlorder = "[typeid]"; break;
                case "status": sqlorder = "status"; break;
                case "hits": sqlorder = "Veiws"; break;
                case "veiws": sqlorder = "Veiws"; break;
                case "veiwusers": sqlorder = "VeiwUsers"; break;
                case "addtime": sqlorder = "PublishTime"; break;
                default: sqlorder = "PublishTime"; break;
            }
            // DocID is passed as the key column, and DocID desc follows the chosen order so rows
            // with equal sort values keep a fixed order across pages.
            DataTable result = cp.GetDataTable(tableName, "*", "DocID", strWhere.ToString(), " order by " + sqlorder + " " + ordertype.ToString() + ",DocID desc", arrParams);
            return result;
        }
        
        
        /// <summary>
        /// 获取热点排行列表
        /// </summary>
        /// <param name="pagesize">返回记录数，小于1时按1</param>
        /// <param name="status">文档状态,NULL则为全部</param>
        /// <param name="typeid">栏目id列表(以逗号分隔)</param>
        /// <param name="startDate">阅读时间开始</param>
        /// <param name="endDate">阅读时间结束</param>
        /// <param name="isBetween">是否限定阅读时间</param>
        /// <param name="chgStatus">信息审批状态</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetTopList(int pagesize, StatusType status, string typeid, DateTime startDate, DateTime endDate, bool isBetween, ChangeStatusType chgStatus)
        {
            // The key begins with a method-specific prefix so these entries cannot collide with
            // GetList or GetMyReadList keys, while still living under the table name that
            // RemoveAllCache clears.
            string key = "GetTopDocumentList@$" + pagesize + "$" + status.ToString() + "$" + typeid + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$"+isBetween.ToString()+"$"+chgStatus.ToString();
            // A cached table is returned directly, so results stay the same until the entry is
            // dropped or the cache is cleared by a write.
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            ArrayList arrParams = new ArrayList();
            SqlLib data = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            // Clamping keeps the TOP clause valid: 0 or a negative size returns one row; the value
            // is an int, so only digits and a sign reach the SQL text.
            if (pagesize < 1) pagesize = 1;
            strSql.AppendLine("SELECT top " + pagesize + " *,");
            // The correlated subquery counts read-log rows for each document; the unqualified
            // [DocID] resolves to the read-log table, while y.DocID refers to the outer document
            // row, so Hits is that document's read count.
            strSql.AppendLine("(SELECT COUNT([DocID]) as Hits ");
            strSql.AppendLine(" FROM [ProjectExpand_DocumentReadLog]");
            strSql.AppendLine(" where y.DocID=[DocID]");
            if (isBetween)
            {
                // The date range limits which reads are counted, not which documents are listed;
                // documents with no reads in the range still appear with Hits 0.
                strSql.AppendLine("  and CreateDate>=@startDate and CreateDate<=@endDate");
                arrParams.Add(data.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arrParams.Add(data.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            strSql.AppendLine(") as Hits");
            strSql.AppendLine("FROM " + tableName + " as y");
            // 1=1 lets every optional filter below be appended with a leading and regardless of
            // which ones apply.
            strSql.AppendLine(" where 1=1");
            if (chgStatus != ChangeStatusType.NULL)
            {
                strSql.AppendLine("  and y.ChangeStatus=@ChangeStatus");
                arrParams.Add(data.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }
            if (SqlLib.IsIdList(typeid))
            {
                strSql.AppendLine(" and exists(select 1 from f_splitstr('" + typeid + "',',') where charindex(','+f1+',',',' + y.[typeid] + ',')>0)");
            }

            if (status != StatusType.NULL)
            {
                strSql.AppendLine(" and (y.[status]=@status or @status='')");
                arrParams.Add(data.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // DocID desc breaks ties so documents with equal read counts come back in a fixed
            // order, newest id first.
            strSql.AppendLine("  order by [Hits] desc, DocID desc");
            DataTable dt = data.DoExecuteSqlString(strSql.ToString(), arrParams);
            // The result is stored even when it is empty, so an empty ranking is also served from
            // the cache until it is cleared.
            SetCache(key, dt);
            return dt;
        }
        /// <summary>
        /// 获取本周日
        /// </summary>
        public static DateTime GetSunday(DateTime dt)
        {
            // DayOfWeek counts Sunday as 0, so this steps back to the Sunday on or before dt, e.g.
            // a Wednesday (3) minus 3 days gives the preceding Sunday, and a Sunday is returned
            // unchanged.
            return dt.AddDays(-(int)dt.DayOfWeek);
        }
        /// <summary>
        /// 获取本周热点排行
        /// </summary>
        /// <param name="pagesize">所需的数量</param>
        /// <param name="typeid">栏目id列表(以逗号分隔)</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetThisWeekHits(int pagesize,string typeid)
        {
            // Stepping back one day first makes the week start on Monday: on a Monday the previous
            // day is Sunday, GetSunday keeps it and adding one gives today; on a Sunday the
            // previous day is Saturday (6), six days back is the prior Sunday, and adding one
            // gives the Monday six days ago.
            DateTime d = GetSunday(DateTime.Now.AddDays(-1)).AddDays(1); //返回的日期是每周的星期天，加一天返回周一
            // Formatting to the date and parsing it back drops the time of day, so the range
            // starts at midnight of that Monday.
            DateTime time = DateTime.Parse(d.ToString("yyyy-MM-dd"));
            // Fixed to NORMAL status and DISPOSED approval, counting reads from Monday midnight up
            // to the current moment.
            return GetTopList(pagesize, StatusType.NORMAL, typeid, time, DateTime.Now, true, ChangeStatusType.DISPOSED);
        }
        /// <summary>
        /// 获取本周热点排行
        /// </summary>
        /// <param name="pagesize">所需的数量</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetThisWeekHits(int pagesize)
        {
            // An empty typeid fails IsIdList in GetTopList, so no column filter is applied.
            return GetThisWeekHits(pagesize, "");
        }
        /// <summary>
        /// 获取本月热点排行
        /// </summary>
        /// <param name="pagesize">所需的数量</param>
        /// <param name="typeid">栏目id列表(以逗号分隔)</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetThisMonthHits(int pagesize, string typeid)
        {
            DateTime d = DateTime.Now;
            // Subtracting the day number minus one lands on the first of the month, e.g. on the
            // 17th it goes back 16 days to the 1st.
            d = d.AddDays(-DateTime.Now.Day + 1);
            DateTime time = DateTime.Parse(d.ToString("yyyy-MM-dd"));
            return GetTopList(pagesize, StatusType.NORMAL, typeid, time, DateTime.Now, true, ChangeStatusType.DISPOSED);
        }
        /// <summary>
        /// 获取本月热点排行
        /// </summary>
        /// <param name="pagesize">所需的数量</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetThisMonthHits(int pagesize)
        {
            return GetThisMonthHits(pagesize, "");
        }

        /// <summary>
        /// 获取我浏览过的文档
        /// </summary>
        /// <param name="pagesize">返回记录数，小于1时按1</param>
        /// <param name="userid">我的ID</param>
        /// <param name="status">文档状态,NULL则为全部</param>
        /// <param name="typeid">栏目id列表(以逗号分隔)</param>
        /// <param name="chgStatus">信息审批状态</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetMyReadList(int pagesize,int userid, StatusType status, string typeid, ChangeStatusType chgStatus)
        {
            // userid is part of the key, so each user's list is cached separately; the entry is
            // only dropped when a write clears the table's cache.
            string key = "GetMyDocReadList@$" + pagesize + "$" + status.ToString() + "$" + typeid + "$" + userid+"$"+chgStatus.ToString();

            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            ArrayList arrParams = new ArrayList();
            SqlLib data = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            if (pagesize < 1) pagesize = 1;
            strSql.AppendLine("SELECT top " + pagesize + " *  FROM " + tableName + " ");
            // The IN subquery takes the distinct DocIDs this user has in the read log, so a
            // document read many times appears once.
            strSql.AppendLine("  where [DocID] in(");
            strSql.AppendLine("  SELECT [DocID] from [ProjectExpand_DocumentReadLog]");
            strSql.AppendLine("  where [UserID]=@UserID group by [DocID]");
            arrParams.Add(data.CreateParameter("@UserID", SqlDbType.Int, userid));
            strSql.AppendLine(") ");
            if (chgStatus != ChangeStatusType.NULL)
            {
                strSql.AppendLine("  and ChangeStatus=@ChangeStatus");
                arrParams.Add(data.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }
            if (SqlLib.IsIdList(typeid))
            {
                strSql.AppendLine(" and exists(select 1 from f_splitstr('" + typeid + "',',') where charindex(','+f1+',',',' + " + tableName + ".[typeid] + ',')>0)");
            }

            if (status != StatusType.NULL)
            {
                strSql.AppendLine(" and ([status]=@status or @status='')");
                arrParams.Add(data.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // The list is ordered by document id, newest first, not by when the user read it.
            strSql.AppendLine("  order by DocID desc");
            DataTable dt = data.DoExecuteSqlString(strSql.ToString(), arrParams);
            SetCache(key, dt);
            return dt;
        }
        /// <summary>
        /// 获取我浏览过的文档
        /// </summary>
        /// <param name="pagesize">返回记录数，小于1时按1</param>
        /// <param name="userid">我的ID</param>
        /// <returns>返回datatable实体集合</returns>
        public static DataTable GetMyReadList(int pagesize, int userid)
        {
            // Defaults to NORMAL status, no column filter and DISPOSED approval.
            return GetMyReadList(pagesize, userid, StatusType.NORMAL, "", ChangeStatusType.DISPOSED);
        }
    }
}
