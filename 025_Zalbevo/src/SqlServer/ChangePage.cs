/*
 * Pages a query in two steps without using an IN clause. GetDataTable first gets the full ordered
 * list of index-column values, either fresh through GetIndexList or from a cache entry keyed by an
 * MD5 of the query, and uses its length to set DataCount and PageCount. It then slices out the
 * values for the requested page, joins them with commas and sends them as one parameter to a
 * second query. That query matches rows through the database function f_splitstr and keeps the
 * slice order. Page size, page index and caching must be set through the write-only properties
 * before the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Zalbevo.Common;

namespace Zalbevo.SqlServer {
    /// <summary>
    /// 非IN方法分页的类
    /// </summary>
    public class ChangePage {

        #region 属性列表
        private int _pagesize = 1;
        private int _pageindex = 1;
        private bool _cache = false;
        private string _cachekey = "";
        //以下两个属性在查询后赋值
        private int _datacount = 0;
        private int _pagecount = 0;
        public int SetPageSize {
            set {
                _pagesize = value;
            }
        }
        public int SetPageIndex {
            set {
                _pageindex = value;
            }
        }
        public bool IsCacheData {
            set {
                _cache = value;
            }
        }
        public string SetCacheKey {
            set {
                _cachekey = value;
            }
        }
        public int DataCount {
            get { return _datacount; }
        }
        public int PageCount {
            get { return _pagecount; }
        }
        #endregion

        #region 取得索引内容
        /// <summary>
        /// Returns the first column of every matching row as a string, in the given order; the SQL
        /// is concatenated, so where and orderString go in as written and only the spList values
        /// are passed as parameters.
        /// </summary>
        private List<string> GetIndexList(string tbName, string colIndex, string where, string orderString, ArrayList spList) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select " + colIndex + " from " + tbName + " where 1=1 ");
            strSql.Append(where);
            strSql.Append(orderString);
            SqlLib dblib = new SqlLib();
            DataTable tbl = new DataTable();
            List<string> llist = new List<string>();
            //传入参数列表时以参数方式查询
            if (spList != null) tbl = dblib.DoExecuteSqlString(strSql.ToString(), spList);
            else tbl = dblib.DoExecuteSqlString(strSql.ToString());
            for (int i = 0; i < tbl.Rows.Count; i++) {
                llist.Add(SqlLib.GetString(tbl.Rows[i][0]));
            }
            return llist;
        }
        #endregion

        #region 取得分页数据
        /// <summary>
        /// 分页查询数据。
        /// 注意：如果分析SQL语句出错，当使用联合查询时，请以表名前缀方式指定每个字段以避免出错。
        /// </summary>
        /// <param name="tbName">表名</param>
        /// <param name="columns">取得的字段</param>
        /// <param name="colIndex">ID列必须要明确指定，也作为排序用</param>
        /// <param name="where">WHERE条件，查询已以1=1作为起始条件，请以and开头</param>
        /// <param name="orderString">排序字符串</param>
        /// <param name="spList">参数列表。如果不传此参数，将会以拼接SQL的方式查询，传进此参数将以参数方式查询。</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataTable(string tbName, string columns, string colIndex, string where, string orderString, ArrayList spList) {
            // Out-of-range settings are clamped rather than rejected, so a page size or page index
            // of 0 behaves as 1.
            if (_pagesize < 1) _pagesize = 1;
            if (_pageindex < 1) _pageindex = 1;
            if (columns.Equals("")) columns = "*";
            where = " " + where;
            orderString = " " + orderString;
            /* 
             * 查询当前页数据时需要用到表值函数f_splitstr(需要预先在数据库中创建)：
             * CREATE function [dbo].[f_splitstr]
             * (
             *      @sourcestr nvarchar(4000),
             *      @splitchar nchar(1)
             * )
             * returns @tmptable table([f1] nvarchar(1000))
             * as
             * begin
             *      declare @tmpsourcestr nvarchar(4000)
             *      set @tmpsourcestr=@sourcestr
             *      while(charindex(@splitchar,@tmpsourcestr)>0)
             *      begin
             *          insert into @tmptable([f1]) select ltrim(rtrim(SUBSTRING(@tmpsourcestr,1,charindex(@splitchar,@tmpsourcestr)-1)))
             *          set @tmpsourcestr=stuff(@tmpsourcestr,1,charindex(@splitchar,@tmpsourcestr),'')
             *      end
             *      insert into @tmptable([f1]) select ltrim(rtrim(@tmpsourcestr))
             *      return
             * end
            */

            #region 1-获取当前数据的索引数组列表
            List<string> list = new List<string>();
            if (_cache) //如果采用缓存
            {
                //生成唯一标识Key
                if (_cachekey.Equals("")) {
                    StringBuilder cachekeysb = new StringBuilder();
                    cachekeysb.Append(tbName);
                    cachekeysb.Append(columns);
                    cachekeysb.Append(colIndex);
                    cachekeysb.Append(where);
                    cachekeysb.Append(orderString);

                    if (spList != null) {
                        SqlParameter[] parameters = (SqlParameter[])spList.ToArray(typeof(SqlParameter));
                        for (int i = 0; i < parameters.Length; i++) {
                            cachekeysb.Append(parameters[i].ParameterName);
                            cachekeysb.Append("=" + parameters[i].Value.ToString());
                        }
                    }
                    // With no caller key, the key is an MD5 of every query piece plus each
                    // parameter name and value, so the same query run with different values gets
                    // its own index list.
                    _cachekey = Utils.MD5(cachekeysb.ToString());
                } else {
                    // A key supplied by the caller is also hashed before use.
                    _cachekey = Utils.MD5(_cachekey);
                }
                //如果没有缓存，先取得索引，然后缓存
                if (DoCache.GetCache(tbName, _cachekey) == null) {
                    list = GetIndexList(tbName, colIndex, where, orderString, spList);
                    // Stores the index list in the table's cache group with a lifetime argument of
                    // 600, so later pages of the same query reuse it without repeating the index
                    // query.
                    DoCache.SetCache(tbName, _cachekey, list, 600);
                } //有缓存，直接取出索引
                else {
                    list = (List<string>)DoCache.GetCache(tbName, _cachekey);
                }
            } else {
                list = GetIndexList(tbName, colIndex, where, orderString, spList);
            }
            //获取总记录个数和总页数
            _datacount = list.Count;
            // When nothing matches, the call ends here with an empty table, before any page math
            // runs.
            if (_datacount < 1) return new DataTable();
            // Rounds the page count up: 23 records at 10 per page gives 23 % 10 = 3, so there are
            // 23 / 10 + 1 = 3 pages.
            _pagecount = _datacount % _pagesize == 0
                  ? _datacount / _pagesize
                  : _datacount / _pagesize + 1;
            #endregion

            #region 2-取得当前页指定条数的索引数组列表
            //当前记录首偏移位置，计算时应注意边界
            int indexStartIndex = (_pageindex - 1) * _pagesize;
            // A page beyond the end is moved onto the last record, so asking for page 5 of 23
            // records at size 10 starts at offset 22 and returns a single row.
            if (indexStartIndex >= _datacount) indexStartIndex = _datacount - 1;
            if (indexStartIndex < 0) indexStartIndex = 0;
            //返回记录个数
            int indexLen = _pagesize - 1;
            if (indexLen < 0) indexLen = 0;
            if (indexLen > _datacount) indexLen = _datacount;

            //分离指定索引数组
            List<string> currentindexlist = new List<string>();
            int counterr = 0;//控制子集条数
            // The loop stops after indexLen + 1 values, which is one page: for page 3 with size 10
            // it starts at 20 and takes 20, 21 and 22 before the list runs out.
            for (int i = indexStartIndex; i < list.Count; i++) {
                currentindexlist.Add(list[i]);
                counterr++;
                if (counterr > indexLen) {
                    break;
                }
            }
            #endregion

            #region 结合索引查询当前页数据，并返回结果
            //拼接当前页索引列表，以逗号分隔
            StringBuilder strCurrentIndexs = new StringBuilder();
            for (int i = 0; i < currentindexlist.Count; i++) {
                if (i == 0) {
                    strCurrentIndexs.Append(currentindexlist[i]);
                } else {
                    strCurrentIndexs.Append(",");
                    strCurrentIndexs.Append(currentindexlist[i]);
                }
            }
            //如果指定索引列表为空，则直接返回空值，以免再次查询数据库
            if (strCurrentIndexs.ToString().Equals("")) return new DataTable();

            //拼接查询当前页数据SQL语句：select...*/ where exists(select 1 from f_splitstr('指定索引列表',',') where [f1]=t.索引字段)
            SqlLib recordlib = new SqlLib();
            ArrayList recordParams = new ArrayList();
            // All the page keys travel in this one NVarChar parameter, for example "7,12,3",
            // instead of being spliced into the SQL.
            recordParams.Add(recordlib.CreateParameter("@indexlist", SqlDbType.NVarChar, strCurrentIndexs.ToString()));
            StringBuilder strSqlRecord = new StringBuilder();
            // Every returned row carries the totals as the literal columns dataCount and
            // pageCount.
            strSqlRecord.Append("select " + columns + " ," + DataCount
                              + " as dataCount,"
                              + PageCount + " as pageCount ");
            strSqlRecord.Append(" from " + tbName + " as t");
            // Drops any table prefix, so "a.ID" yields "ID"; with no dot, LastIndexOf returns -1
            // and the whole name is kept.
            string colName = colIndex.Substring(colIndex.LastIndexOf('.') + 1);
            // Both sides are compared as nvarchar(36), so numeric keys, and text keys of up to 36
            // characters, match the text pieces that f_splitstr returns.
            strSqlRecord.Append(" where exists(select 1 from f_splitstr(@indexlist,',') where [f1]=convert(nvarchar(36),t." + colName + "))");
            // Sorting by position in the comma-wrapped list restores the index order: in
            // ",7,12,3," the key 7 is found at 1, 12 at 3 and 3 at 6, so the rows come back as 7,
            // 12, 3.
            strSqlRecord.Append(" order by charindex(',' + convert(nvarchar(36)," + colName + ") + ',' , ',' + @indexlist + ',') asc");

            DataTable dt = recordlib.DoExecuteSqlString(strSqlRecord.ToString(), recordParams);
            return dt;
            #endregion
        }
        #endregion
    }
}
