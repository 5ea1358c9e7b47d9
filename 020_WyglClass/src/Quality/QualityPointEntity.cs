/*
 * Holds one inspection point's fields in QualityPointEntity, and QualityPoint reads and writes
 * them. QualityPoint sends stored procedure calls, parameterised statements and composed SQL text
 * to DataSource, and hands back ReturnCode results, DataTables or counts. Points live in
 * Quality_QualityPoint and are tied to check items through rows of Quality_QualityPointItem.
 * UpdatePointInfo compares the point found by name with the item's current links, then calls
 * InsertPoint, UpdatePoint, InsertPointItem, UpdatePointItem or DeletePoint. Comma-separated ID
 * strings spliced into SQL text pass through ToIdList first, and Delete refuses points that plans,
 * special plans or item links still reference.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Xml;
using COSystemLib;
using System.Web;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace WyglClass.Quality
{
    /// <summary>
    /// 实体类QualityPoint 的摘要说明。
    /// </summary>
    public class QualityPointEntity
    {
        #region 私有字段
        /// <summary>
        /// ID 
        /// </summary>
        private long _ID;
        /// <summary>
        /// PrecinctID 
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// IsExamin 
        /// </summary>
        ///
        private long _IsExamin;
        /// <summary>
        /// PointName 
        /// </summary>
        private string _PointName;
        /// <summary>
        /// PointAddr 
        /// </summary>
        private string _PointAddr;
        /// <summary>
        /// _NewsaveStr and _OldsaveStr only travel as the NewsaveStr and OldsaveStr procedure
        /// parameters; ConvertEntity never fills them, so an entity from GetEntity carries null
        /// here.
        /// </summary>
        private string _NewsaveStr;
        private string _OldsaveStr;
        /// <summary>
        /// _PointType, _PointStatus and _IsNewMode go to the procedures as Int parameters;
        /// ConvertEntity does not read them, so they stay 0 on entities built from a row.
        /// </summary>
        private int _PointType;
        private int _PointStatus;
        private int _IsNewMode;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public QualityPointEntity()
        {

        }
        /// <summary>
        /// Sets every field except the two save strings, which stay null until their setters run.
        /// </summary>
        public QualityPointEntity(long iD, long precinctID,long IsExamin,
        string pointName,string pointAddr, int pointType, int pointStatus, int isNewMode)
        {
            _ID = iD;
            _PrecinctID = precinctID;
            _IsExamin = IsExamin;
            _PointName = pointName;
            _PointAddr = pointAddr;
            _PointType = pointType;
            _PointStatus = pointStatus;
            _IsNewMode = isNewMode;
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// PrecinctID 
        /// </summary>
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }
        /// <summary>
        /// 检查人
        /// </summary>
        public long IsExamin
        {
            set { _IsExamin = value; }
            get { return _IsExamin; }
        }
        /// <summary>
        /// PointName 
        /// </summary>
        public string PointName
        {
            set { _PointName = value; }
            get { return _PointName; }
        }
        /// <summary>
        /// PointAddr 
        /// </summary>
        public string PointAddr
        {
            set { _PointAddr = value; }
            get { return _PointAddr; }
        }
        public string NewsaveStr
        {
            set { _NewsaveStr = value; }
            get { return _NewsaveStr; }
        }
        public string OldsaveStr
        {
            set { _OldsaveStr = value; }
            get { return _OldsaveStr; }
        }
        public int PointType
        {
            set { _PointType = value; }
            get { return _PointType; }
        }
        public int PointStatus
        {
            set { _PointStatus = value; }
            get { return _PointStatus; }
        }
        public int IsNewMode
        {
            set { _IsNewMode = value; }
            get { return _IsNewMode; }
        }
        #endregion
    }
    /// <summary>
    /// 数据访问类:QualityPoint
    /// </summary>
    public class QualityPoint
    {
        #region  执行方法

        /// <summary>
        /// 添加一条记录
        /// </summary>
        /// <param name="qualityPoint">实体对像</param>
        /// <returns></returns>
        public ReturnCode Insert(QualityPointEntity qualityPoint)
        {
            // Sends every entity field except ID to Quality_QualityPoint_Save; name and address
            // are declared NVarChar(50) and the two save strings NVarChar(1000).
            ParameterList plist = new ParameterList();
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPoint.PrecinctID);
            plist.addParameter("@IsExamin", SqlDbType.BigInt, 8, qualityPoint.IsExamin);
            plist.addParameter("@PointName", SqlDbType.NVarChar, 50, qualityPoint.PointName);
            plist.addParameter("@PointAddr", SqlDbType.NVarChar, 50, qualityPoint.PointAddr);
            plist.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.NewsaveStr);
            plist.addParameter("@OldsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.OldsaveStr);
            plist.addParameter("@PointType", SqlDbType.Int, 4, qualityPoint.PointType);
            plist.addParameter("@PointStatus", SqlDbType.Int, 4, qualityPoint.PointStatus);
            plist.addParameter("@IsNewMode", SqlDbType.Int, 4, qualityPoint.IsNewMode);
            // The procedure's ReturnCode is passed straight back; unlike Insert(Hashtable, out
            // long), no new ID is read here.
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_Save", plist);
            return rc;
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="qualityPoint">实体对像</param>
        /// <returns></returns>
        public ReturnCode Update(QualityPointEntity qualityPoint)
        {
            ParameterList plist = new ParameterList();
            // Same fields as Insert plus @ID; here OldsaveStr is declared with size -1 while
            // Insert declares 1000.
            plist.addParameter("@IsNewMode", SqlDbType.Int, 4, qualityPoint.IsNewMode);
            plist.addParameter("@ID", SqlDbType.BigInt, 8, qualityPoint.ID);
            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPoint.PrecinctID);
            plist.addParameter("@IsExamin", SqlDbType.BigInt, 8, qualityPoint.IsExamin);
            plist.addParameter("@PointName", SqlDbType.NVarChar, 50, qualityPoint.PointName);
            plist.addParameter("@PointAddr", SqlDbType.NVarChar, 50, qualityPoint.PointAddr);
            plist.addParameter("@NewsaveStr", SqlDbType.NVarChar, 1000, qualityPoint.NewsaveStr);
            plist.addParameter("@OldsaveStr", SqlDbType.NVarChar, -1, qualityPoint.OldsaveStr);
            plist.addParameter("@PointType", SqlDbType.Int, 4, qualityPoint.PointType);
            plist.addParameter("@PointStatus", SqlDbType.Int, 4, qualityPoint.PointStatus);
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_Update", plist);

            return rc;
        }
        #region 检查点
        public ReturnCode InsertPoint(long PrecinctID, string PointName,
                    string PointAddr,string PItemID, long ItemID, int IsNewMode)
        {
            //新增检查点
            string str = string.Format(@"declare @PointID int;
                           insert into Quality_QualityPoint(PrecinctID,PointName,PointAddr,IsNewMode)
                           values ({0},@PointName,@PointAddr,'{1}');set @PointID=SCOPE_IDENTITY();",
                            PrecinctID, IsNewMode);
            ParameterList plist = new ParameterList();
            plist.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            plist.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr ?? "");

            // Any value other than the exact string "0" takes the update branch, including null
            // and "".
            if (PItemID != "0")
            {
                //更新
                str += string.Format(@"update Quality_QualityPointItem set PointID=@PointID 
                         where ItemID={0} and PointID in (select ID from Quality_QualityPoint where PrecinctID={1}) ;", ItemID, PrecinctID);
            }
            else
            {
                //新增
                str += string.Format(@"insert into Quality_QualityPointItem(PointID,ItemID) values(@PointID,{0}) ;",
                          ItemID);
            }

            // All statements go through one Execute call, so @PointID, declared at the start of
            // the batch, is still in scope when the link statement reads it.
            ReturnCode rc = DataSource.Execute(str.ToString(), plist);
            return rc;

        }

        /// <summary>
        /// Renames and re-addresses one point by ID; all three values are bound as NVarChar(50)
        /// parameters, each null becoming an empty string.
        /// </summary>
        public ReturnCode UpdatePoint(string ID, string PointName, string PointAddr)
        {
            string str = @"update Quality_QualityPoint set PointName=@PointName,PointAddr=@PointAddr
                           where ID=@ID";
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.NVarChar, 50, ID ?? "");
            plist.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            plist.addParameter("@PointAddr", SqlDbType.NVarChar, 50, PointAddr ?? "");

            ReturnCode rc = DataSource.Execute(str.ToString(), plist);
            return rc;
        }

        /// <summary>
        /// Adds one link row; PointID goes through ToIdList, so " 7 " becomes 7 and a non-numeric
        /// value throws before any SQL runs.
        /// </summary>
        public ReturnCode InsertPointItem(long ItemID, string PointID)
        {
            ReturnCode rc = new ReturnCode();
            string str = "Insert into Quality_QualityPointItem(PointID,ItemID) values(" + ToIdList(PointID) + "," + ItemID + ") ;";
            rc = DataSource.Execute(str.ToString());
            return rc;
        }

        /// <summary>
        /// Moves ItemID's links onto PointID, but only link rows whose current point lies in the
        /// same precinct as PointID, found by a subquery on PointID itself. Example: PointID 12 in
        /// precinct 3 and ItemID 40 rewrite every Quality_QualityPointItem row with ItemID 40 whose
        /// point belongs to precinct 3 so that it points to 12.
        /// </summary>
        public ReturnCode UpdatePointItem(long ItemID, string PointID)
        {
            string str = string.Format(@"update Quality_QualityPointItem set PointID={0}
                         where ItemID={1} and PointID in (select ID from Quality_QualityPoint where PrecinctID=(select PrecinctID from Quality_QualityPoint where ID={0})) ;", ToIdList(PointID), ItemID);
            ReturnCode rc = DataSource.Execute(str.ToString());
            return rc;
        }

        /// <summary>
        /// Deletes only from Quality_QualityPoint, without the reference checks that Delete(string)
        /// makes; UpdatePointInfo calls it to drop a point whose single item link has just moved to
        /// another point.
        /// </summary>
        public ReturnCode DeletePoint(string CpointID)
        {
            string str = "delete Quality_QualityPoint where ID in (" + ToIdList(CpointID) + ")";
            ReturnCode rc = DataSource.Execute(str.ToString());
            return rc;
        }
        /// <summary>
        /// Removes link rows by ItemID, not PointID, so every point's link to the listed items is
        /// removed.
        /// </summary>
        public ReturnCode DeletePointItem(string IDs)
        {
            string str = "delete Quality_QualityPointItem where ItemID in (" + ToIdList(IDs) + ")";
            ReturnCode rc = DataSource.Execute(str.ToString());
            return rc;
        }

        /// <summary>
        /// Turns a comma-separated string into a canonical number list for SQL text. Each piece is
        /// trimmed, empty pieces are skipped and the rest are parsed as long with the invariant
        /// culture and printed back. Example: " 5, ,12,007" becomes "5,12,7"; "5,x" throws
        /// FormatException; null or "" yields "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                string t = s.Trim();
                if (t.Length == 0)
                {
                    continue;
                }
                // Parsing and reprinting drops leading zeros and a plus sign, and a value outside
                // the long range throws OverflowException.
                list.Add(long.Parse(t, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", list);
        }
        #endregion


        /// <summary>
        /// Reconciles one item's point within a precinct after the point's name may have changed.
        /// It reads the points with that name, precinct and mode, and the item's current links in
        /// that precinct. The two row counts then choose one of six branches.
        /// </summary>
        public ReturnCode UpdatePointInfo(long ItemID, long PrecinctID,
            string PointName, string PointAddr, int IsNewMode)
        {
            ///1.获取点
            string str = "select * from Quality_QualityPoint with(nolock) where IsNewMode=" + IsNewMode + " and PrecinctID=" + PrecinctID + " and PointName=@PointName";
            // Only the name is a parameter; IsNewMode and PrecinctID are numbers formatted into
            // the text. Only the first matching row of dt is used below.
            ParameterList plist = new ParameterList();
            plist.addParameter("@PointName", SqlDbType.NVarChar, 50, PointName ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(str, plist, dt);
            int dtCount = dt == null ? 0 : dt.Rows.Count;

            ///2.获取点项
            string str1 = "select a.ID PID,b.* from Quality_QualityPoint a with(nolock) inner join Quality_QualityPointItem b with(nolock) on b.PointID=a.ID and b.ItemID=" + ItemID + " where a.PrecinctID=" + PrecinctID;
            // dt1 lists the item's link rows whose point lies in this precinct, with the point's
            // ID aliased as PID; this query has no IsNewMode filter.
            DataTable dt1 = new DataTable();
            DataSource.Query(str1, null, dt1);
            int dtCount1 = dt1 == null ? 0 : dt1.Rows.Count;

            #region 1
            // A named point exists and the item has several links here, so every one of them is
            // moved onto the named point.
            if (dtCount > 0 && dtCount1 > 1)
            {
                //将点项修改到该点
                return UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
            }
            else
                if (dtCount > 0 && dtCount1 == 1)
                {
                    //将点项改到该点
                    ReturnCode rcItem = UpdatePointItem(ItemID, dt.Rows[0]["ID"].ToString());
                    // With exactly one link, the item is moved onto the named point; if that link
                    // already pointed there nothing more happens, otherwise the old point is
                    // deleted. Example: named point 8 and old link on point 5 move the link to 8
                    // and delete point 5. With no link at all, a link to the named point is
                    // inserted.
                    if (dt1.Rows[0]["PID"].ToString() == dt.Rows[0]["ID"].ToString())
                    {
                        return rcItem;
                    }
                    //并删除原来的点
                    return DeletePoint(dt1.Rows[0]["PID"].ToString());
                }
                else
                    if (dtCount > 0 && dtCount1 < 1)
                    {
                        //新增点项到该点
                        return InsertPointItem(ItemID, dt.Rows[0]["ID"].ToString());
                    }
                    else
                        if (dtCount <= 0 && dtCount1 > 1)
                        {
                            //新增点和点项
                            return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID, IsNewMode);
                        }
                        else
                            if (dtCount <= 0 && dtCount1 == 1)
                            {
                                // No point has the new name and exactly one link exists, so that
                                // linked point is renamed in place. With several links or none, a
                                // fresh point and link are inserted through InsertPoint.
                                return UpdatePoint(dt1.Rows[0]["PID"].ToString(), PointName, PointAddr);
                            }
                            else
                            {
                                //新增点和点项
                                return InsertPoint(PrecinctID, PointName, PointAddr, "0", ItemID, IsNewMode);
                            }
            #endregion
        }

        /// <summary>
        /// Deletes the listed points only when nothing refers to them. It checks quality plans
        /// using their item links, then special sub-plan details using those links, then the links
        /// themselves. A failed check returns Code -1 with a message and deletes nothing.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // The normalised list is reused by all four statements, so a parsing error surfaces
            // before any query runs.
            ids = ToIdList(ids);
            string str = "select count(1) from Quality_QualityPlan with(nolock) where PointItemID in (select ID from Quality_QualityPointItem with(nolock) where PointID in (" + ids + ") )";
            DataSet ds = new DataSet();
            DataSource.Query(str, ds);
            // Each check reads the count from the first cell of the first result table.
            int tCountP = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (tCountP > 0)
            {
                rc.Code = -1;
                rc.Message = "要删除的检查点还存在关联的检查记录";
                return rc;
            }

            ds = new DataSet();
            str = "select count(1) from Quality_SpecialSubPlan a with(nolock) join Quality_SpecialSubPlanDetail b with(nolock) on b.PlanID=a.ID where b.PointItemID in (select ID from Quality_QualityPointItem with(nolock) where PointID in (" + ids + ") )";
            DataSource.Query(str, ds);
            tCountP = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (tCountP > 0)
            {
                rc.Code = -1;
                rc.Message = "要删除的检查点还存在关联的专项记录";
                return rc;
            }

            ds = new DataSet();
            str = "select count(1)  from Quality_QualityPointItem with(nolock) where PointID in(" + ids + ")";
            DataSource.Query(str, ds);
            tCountP = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            // Any remaining item link blocks the delete, so a point's links must be removed before
            // it can be deleted here.
            if (tCountP > 0)
            {
                rc.Code = -1;
                rc.Message = "请先删除绑定的检查项目";
                return rc;
            }

            string str4 = "Delete from Quality_QualityPointItem where PointID in(" + ids + ") ;";
            str4 += "Delete Quality_QualityPoint where ID in (" + ids + ");";
            rc = DataSource.Execute(str4);
            return rc;
        }

        /// <summary>
        /// 根据主键ID删除一条记录
        /// </summary>
        /// <param name="id">qualityPoint ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Delegates to the string overload, so a single ID gets the same three reference
            // checks.
            return Delete(id.ToString());
        }
        /// <summary>
        /// Returns how many schedule rows reach the link between point id and item ids; it deletes
        /// nothing and returns a count rather than a ReturnCode. When isNewMode is 2 it counts
        /// through special sub-schedules, sub-plans and plan details; any other value counts
        /// through quality schedules and plans.
        /// </summary>
        public int DeleteItemInfo(string id, string ids, int isNewMode)
        {
            ReturnCode rc = new ReturnCode();
            id = ToIdList(id);
            ids = ToIdList(ids);
            string str = "";
            if (isNewMode == 2)
            {
                str = string.Format(@"select COUNT(1) from Quality_SpecialSubSchdule a with(nolock)
                                    join Quality_SpecialSubPlan b with(nolock) on b.SubSchduleID=a.ID
                                    join Quality_SpecialSubPlanDetail c with(nolock) on c.PlanID=b.ID
                                    join Quality_QualityPointItem d with(nolock) on d.ID=c.PointItemID
                                    join Quality_QualityPoint e with(nolock) on e.ID=d.PointID
                                    where d.PointID={0} and d.ItemID={1}
                                    ", id, ids);
            }
            else
            {
                str = string.Format(@"select COUNT(1) from Quality_QualitySchdule a with(nolock)
                                    left join Quality_QualityPlan b with(nolock) on b.SchduleID=a.ID
                                    left join Quality_QualityPointItem d with(nolock) on d.ID=b.PointItemID
                                    left join Quality_QualityPoint e with(nolock) on e.ID=d.PointID
                                    where d.PointID={0} and d.ItemID={1}
                                    ", id, ids);
            }

            DataSet ds = new DataSet();
            DataSource.Query(str.ToString(), ds);
            int tCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return tCount;
        }

        #endregion
        #region 执行方法
        #region 单表的增删改


        /// <summary>
        /// 获取实体信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QualityPointEntity GetEntity(long id)
        {
            // Returns null when no row has this ID; otherwise ConvertEntity fills only ID,
            // PrecinctID, IsExamin, name and address.
            DataTable dt = Get(id);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 根据条件查询列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            // Public entry to the paged private GetByQuery; totalCount comes from the procedure's
            // second result table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount, isShowItem);
            return dt;
        }

        /// <summary>
        /// 根据条件查询列表
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="isShowItem"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(string condition, string orderby, int isShowItem)
        {
            // Unpaged wrapper; the private overload sends no page parameters and adds @ShowKind 1.
            DataTable dt = GetByQuery(condition, orderby, isShowItem);
            return dt;
        }

        #endregion

        #region 其他方法

        /// <summary>
        /// 添加一条记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds an INSERT from the Hashtable. Keys become bracketed column names with spaces
            // removed, and values become quoted strings, with an empty value written as Null.
            // Fields and values are appended in the same loop, so they stay paired whatever order
            // the Hashtable yields. Example: {PointName: "A", PointAddr: ""} gives
            // ([PointName],[PointAddr]) values ('A',Null), possibly in the other order.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();

            while (myEnumerator.MoveNext())
            {
                strField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "]" + ",");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }

            // No statement is built for an empty Hashtable; otherwise the trailing comma of each
            // list is cut off.
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_QualityPoint ");
                strSql.AppendLine("(");
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity just inserted, which comes
                // back as the query's single row.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // id is 0 when no row came back; otherwise the first cell is converted by
            // CNullToInt64.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改一条记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds an UPDATE from the Hashtable. The first pair has no leading comma, and i only
            // moves from 1 to 2 to mark that; every later pair gets one. Values are quoted with
            // single quotes doubled, and blank or whitespace-only values become Null.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_QualityPoint Set");
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }

                strSql.Append("[" + myEnumerator.Key.ToString() + "]" + "=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'","''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strErr = String.Empty;
            // strSql already holds the UPDATE header, so the where clause by ID is always
            // appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString());
            return rc;
        }
        #endregion



        /// <summary>
        /// 根据ID获取检查点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetPointList(long id)
        {
            // Reads one point with its precinct's HouseName and a comma list of its linked
            // ItemIDs. FOR XML PATH('') concatenates the ',ItemID' pieces and STUFF removes the
            // first comma. Example: items 4 and 9 give "4,9"; a point with no links gives NULL.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.*,c.HouseName,stuff((select ',' +convert(varchar(3000),ItemID) from Quality_QualityPointItem b with(nolock) where b.PointID=a.ID for xml path('') ),1,1,'' ) as ItemIDs ");
            strSql.AppendLine(" from  Quality_QualityPoint a  with(nolock)");
            strSql.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            strSql.AppendLine(" where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 获取检查点关联项
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetPointItemList(string where)
        {
            // where is appended after "where 1=1" as raw SQL, so it must begin with a connector
            // such as " and ". AncestorName is rebuilt as the standard's Name, then '->', then the
            // item's AncestorName.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.*,b.ItemName,c.Name+'->'+b.AncestorName AncestorName from Quality_QualityPointItem a with(nolock) ");
            strSql.AppendLine(" left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandard c with(nolock) on c.ID=b.QualityCheckStandardID ");
            strSql.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Joins the array with commas, and ToIdList then trims and parses each entry and drops
        /// empty ones; a null or empty array skips the query and returns an empty table.
        /// </summary>
        public DataTable GetPointByIdList(string[] IdList)
        {
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string ids = "";
                foreach (string s in IdList)
                {
                    ids += s + ",";
                }
                ids = ids.Remove(ids.Length - 1);
                ids = ToIdList(ids);

                string Sql = "SELECT * FROM Quality_QualityPoint with(nolock) WHERE ID IN (" + ids + ")";
                DataSource.Query(Sql, null, dt);
            }
            return dt;
        }


        /// <summary>
        /// Joins points through links to items, standards and classes so that where can filter on
        /// aliases a, c, d, e, f and g. DISTINCT folds the repeated rows a point gets from several
        /// links back to one per point.
        /// </summary>
        public DataTable GetPointPrintList(string where)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" SELECT 	distinct A.*,c.HouseName ");
            strSql.AppendLine(" FROM	Quality_QualityPoint a with(nolock) ");
            strSql.AppendLine(" left join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID ");
            strSql.AppendLine(" left join Quality_QualityPointItem d with(nolock) on d.PointID=a.ID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandardItem e with(nolock) on e.ID=d.ItemID ");
            strSql.AppendLine(" left join Quality_QualityCheckStandard f with(nolock) on f.ID=e.QualityCheckStandardID ");
            strSql.AppendLine(" left join Quality_QualityClass g with(nolock) on g.ID=f.QualityClassID ");
            strSql.AppendLine(" where 1=1 " + where);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        #endregion
        #region 私有方法
        #region 单表的增删改
        /// <summary>
        /// 获取一条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Selects the whole row by numeric ID; an unknown ID gives an empty table, which
            // GetEntity turns into null.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_QualityPoint a with(nolock) ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 转换数据行到实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualityPointEntity ConvertEntity(DataRow dr)
        {
            // DBNull prints as an empty string, so null columns leave the numeric fields at 0; a
            // non-empty value that is not a long makes long.Parse throw.
            QualityPointEntity qualityPoint = new QualityPointEntity();
            if (dr["ID"].ToString() != "")
            {
                qualityPoint.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                qualityPoint.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["IsExamin"].ToString() != "")
            {
                qualityPoint.IsExamin = long.Parse(dr["IsExamin"].ToString());
            }
            qualityPoint.PointName = dr["PointName"].ToString();
            qualityPoint.PointAddr = dr["PointAddr"].ToString();

            return qualityPoint;
        }
        /// <summary>
        /// 根据多种条件分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, int isShowItem)
        {
            // The procedure must return page rows in its first table and the total count in the
            // first cell of its second. SystemUsers.UserID is sent as @UserID.
            ParameterList plist = new ParameterList();
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            //检查点是否显示检查项
            plist.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            plist.addParameter("@UserID", SqlDbType.NVarChar, 20, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQuery", plist, ds);
            // This line throws when the procedure returns fewer than two tables or an empty second
            // table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据多种条件查询
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="isShowItem"></param>
        /// <returns></returns>
        private DataTable GetByQuery(string condition, string orderby, int isShowItem)
        {
            // Same procedure as the paged overload, but with no page parameters and with @ShowKind
            // 1; only the first table is read.
            ParameterList plist = new ParameterList();
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            //检查点是否显示检查项
            plist.addParameter("@ItemShow", SqlDbType.Int, 4, isShowItem);
            plist.addParameter("@UserID", SqlDbType.NVarChar, 20, SystemUsers.UserID);
            plist.addParameter("@ShowKind", SqlDbType.Int, 4, 1);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQuery", plist, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据多种条件分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryForQRCode(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Pages through Quality_QualityPoint_GetByQueryForQRCode with the same two-table
            // result layout, but sends neither @ItemShow nor @UserID.
            ParameterList plist = new ParameterList();
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQueryForQRCode", plist, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据多种条件查询记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Counts matches with its own procedure and reads the single value in the first table.
            ParameterList plist = new ParameterList();
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQueryCount", plist, ds);
            return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

        #region 其他方法

        #endregion
        #endregion
    }
}
