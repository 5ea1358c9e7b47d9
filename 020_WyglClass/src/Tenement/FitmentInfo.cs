/*
 * Reads and writes tenant renovation records kept in Wygl_Tenement_FitmentMaster, and keeps the
 * third character of each room's CRM_RoomInfo.RoomStatus code in step with a record's
 * ProcessState. Most listing queries first build a recursive CTE over CRM_HouseInfo that collects
 * a house subtree. That subtree is rooted either at the given house ids or at the houses assigned
 * to the current operator in crm_operatorhouse, and the renovation, customer, room and user tables
 * are joined onto it. Text values are spliced into the SQL after SqlText doubles their quotes, and
 * id lists after SqlIDList rebuilds them from numbers; Condition arguments are appended verbatim.
 * The insert and edit methods each run one transactional batch that writes the record, rewrites
 * the room status and logs the change in CRM_RoomStatusDetail, while the other writers call stored
 * procedures or run parameterised updates keyed by ID or TaskID.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Newtonsoft.Json;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 类名：FitmentInfo
    /// 描述：租户装修管理的数据层描述
    /// 创建时间： 2013-4-11 22:31:57
    /// </summary>
    public class FitmentInfo
    {
        /// <summary>
        /// The class declares no fields, so each call works only from its arguments, the current
        /// user taken from SystemUsers or the session, and the database.
        /// </summary>
        public FitmentInfo() { }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit between quotes in a T-SQL literal:
            // O'Brien becomes O''Brien. Null stays null, so a caller that reads Length afterwards
            // needs a non-null argument.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的编号整理为数字列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SqlIDList(string ids)
        {
            // A null list passes through as null; callers splice the result into an IN (...)
            // clause.
            if (ids == null)
            {
                return ids;
            }
            // Each comma-separated piece, empty pieces included, is run through
            // PublicFuction.CNullToInt64, and the list is rebuilt from the converted values, so
            // "3,15" comes back as "3,15".
            string[] items = ids.Split(',');
            StringBuilder list = new StringBuilder();
            for (int i = 0; i < items.Length; i++)
            {
                if (list.Length > 0)
                {
                    list.Append(",");
                }
                // The comma goes in before every item except the first, so the list never starts
                // or ends with a comma. An empty input still yields one converted item, because
                // splitting "" gives a single empty piece.
                list.Append(PublicFuction.CNullToInt64(items[i]));
            }
            return list.ToString();
        }

        /// <summary>
        /// 装修记录录入查询（不分页）
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public DataTable BindFitment(long HouseID, string Flag)
        {
            // This is the shortest form. Every filter is empty, so the call reaches the
            // eight-argument overload with no date, state or customer restriction and lists all
            // records under the house, or under the operator's houses when HouseID is 0.
            return BindFitment(HouseID, Flag, "", "", "", "", "");
        }

        /// <summary>
        /// 装修记录录入查询（不分页）
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Flag"></param>
        /// <param name="ApplyBeginDate"></param>
        /// <param name="ApplyEndDate"></param>
        /// <param name="FinishedBeginDate"></param>
        /// <param name="FinishedEndDate"></param>
        /// <param name="ProcessState"></param>
        /// <returns></returns>
        public DataTable BindFitment(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState)
        {
            // Forwards with an empty CustomerID, which the eight-argument overload treats as no
            // customer filter.
            return BindFitment(HouseID, Flag, ApplyBeginDate, ApplyEndDate, FinishedBeginDate, FinishedEndDate, ProcessState, "");
        }

        /// <summary>
        /// Same forwarding as the BindFitment overloads, but into BindFitment2, which keeps only
        /// records whose ProcessState is 0, 6 or 7.
        /// </summary>
        public DataTable BindFitment2(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState)
        {
            return BindFitment2(HouseID, Flag, ApplyBeginDate, ApplyEndDate, FinishedBeginDate, FinishedEndDate, ProcessState, "");
        }
        /// <summary>
        /// Lists records in states 0, 6 or 7 under a house subtree, with the same optional
        /// customer, date and state filters as BindFitment, ordered by the house's OrderStr.
        /// </summary>
        public DataTable BindFitment2(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState, string CustomerID)
        {
            try
            {
                // The dates and the customer id become quoted SQL literals below, so their quotes
                // are doubled first. The date and ProcessState arguments must be non-null because
                // their Length is read afterwards; an empty string means no bound.
                CustomerID = SqlText(CustomerID);
                ApplyBeginDate = SqlText(ApplyBeginDate);
                ApplyEndDate = SqlText(ApplyEndDate);
                FinishedBeginDate = SqlText(FinishedBeginDate);
                FinishedEndDate = SqlText(FinishedEndDate);
                string withTenantHouseQuery = string.Empty;
                // A positive HouseID roots the subtree at that house, while zero or a negative
                // value falls back to the current user's houses. The recursive part adds children
                // by ParentID until no new row appears, so w_House holds the root and all of its
                // descendants.
                if (HouseID > 0)
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                    ) ", HouseID.ToString());
                }
                else
                {
                    // In the operator branch the anchor is every crm_operatorhouse row for the
                    // current user, so several subtrees are merged. A house reached from two
                    // assigned roots appears twice, because UNION ALL keeps duplicates.
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", COSystemLib.Ado.SystemUsers.UserID);
                }

                // The query starts from the house set and left-joins the records, but the WHERE on
                // a.ProcessState removes houses that have no record. Each row is therefore one
                // record in state 0, 6 or 7, labelled through the CASE. TakeChargeBy is text, so
                // it is compared with UserID converted to VARCHAR(20), and CheckByName is always
                // an empty string.
                string strSQL = withTenantHouseQuery + @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.UserName TakeChargeName,e.HouseName,case a.ProcessState when '0' then '未审批'    when '6'then '审批中' when '7'then '审批不通过'  end ProcessStateName, e.ResKind,a.CompanyMaster TakeChargeByName,'' CheckByName,a.CompanyID CompanyName  from w_House t
                    Left Join Wygl_Tenement_FitmentMaster a with(nolock) on t.id=a.HouseID  left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  
 --left join Wygl_Tenement_Sales  d with(nolock) ON a.HouseID = d.HouseID 
 left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID 
 where a.ProcessState in (0,6,7) ";
                // A null or empty CustomerID adds no filter; otherwise the escaped value is
                // compared as a quoted literal.
                if (CustomerID != null && CustomerID.Length != 0)
                {
                    strSQL += " and a.CustomerID = '" + CustomerID + "'";
                }

                // Both bounds give an inclusive BETWEEN, one bound gives >= or <=, and none adds
                // nothing. For example, ApplyBeginDate 2013-01-01 with an empty end adds
                // a.ApplyDate >= '2013-01-01'. The EndDate filter below follows the same three
                // cases.
                if (ApplyBeginDate.Length > 0 && ApplyEndDate.Length > 0)
                    strSQL = strSQL + " and  a.ApplyDate between '" + ApplyBeginDate + "' and '" + ApplyEndDate + "'";
                else if (ApplyBeginDate.Length > 0)
                    strSQL = strSQL + " and a.ApplyDate >= '" + ApplyBeginDate + "'";
                else if (ApplyEndDate.Length > 0)
                    strSQL = strSQL + " and a.ApplyDate <= '" + ApplyEndDate + "'";

                //日期格式为为0000-00-00 00:00:00 
                if (FinishedBeginDate.Length > 0 && FinishedEndDate.Length > 0)
                    strSQL = strSQL + " and  a.EndDate between '" + FinishedBeginDate + "' and '" + FinishedEndDate + "'";
                else if (FinishedBeginDate.Length > 0)
                    strSQL = strSQL + " and a.EndDate >= '" + FinishedBeginDate + "'";
                else if (FinishedEndDate.Length > 0)
                    strSQL = strSQL + " and a.EndDate <= '" + FinishedEndDate + "'";
                // ProcessState is a comma list such as "0,6" and is rebuilt by SqlIDList. It can
                // only narrow the fixed 0, 6, 7 set above, so passing "1" returns no rows.
                if (ProcessState.Length > 0)
                    strSQL = strSQL + " and a.ProcessState in  (" + SqlIDList(ProcessState) + ")";
                strSQL += " order by e.OrderStr \n";
                DataTable dt = new DataTable();
                // DataSource.Query reports failure through ReturnCode rather than by throwing. A
                // negative Code is turned into an exception, so callers get an error instead of an
                // empty table.
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (Rc.Code < 0)   //判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Every failure, including the one raised just above, is rethrown with a fixed
                // prefix and the inner message. Only the message text reaches the caller; the
                // inner exception is not attached.
                throw new Exception("查询装修记录失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Lists renovation records under a house subtree with the optional filters of the shorter
        /// overloads, adding each row's room areas and the totals of those areas over the whole
        /// result. HouseID 0 means the current operator's houses. Unlike BindFitment2, every
        /// ProcessState is kept unless the ProcessState list narrows it.
        /// </summary>
        public DataTable BindFitment(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState, string CustomerID)
        {
            try
            {
                // The operator id is read up front, because it is used only when HouseID is 0.
                long CurrentUserID = SystemUsers.UserID;
                // The filters are collected into one condition string because the same text is
                // used twice below, once for the listed rows and once for the totals subquery.
                // This keeps both over the same records.
                string condition = string.Empty;
                CustomerID = SqlText(CustomerID);
                ApplyBeginDate = SqlText(ApplyBeginDate);
                ApplyEndDate = SqlText(ApplyEndDate);
                FinishedBeginDate = SqlText(FinishedBeginDate);
                FinishedEndDate = SqlText(FinishedEndDate);
                if (CustomerID != null && CustomerID.Length != 0)
                {
                    condition += " and a.CustomerID = '" + CustomerID + "'";
                }

                if (ApplyBeginDate.Length > 0 && ApplyEndDate.Length > 0)
                    condition = condition + " and  a.ApplyDate between '" + ApplyBeginDate + "' and '" + ApplyEndDate + "'";
                else if (ApplyBeginDate.Length > 0)
                    condition = condition + " and a.ApplyDate >= '" + ApplyBeginDate + "'";
                else if (ApplyEndDate.Length > 0)
                    condition = condition + " and a.ApplyDate <= '" + ApplyEndDate + "'";

                //日期格式为为0000-00-00 00:00:00 
                if (FinishedBeginDate.Length > 0 && FinishedEndDate.Length > 0)
                    condition = condition + " and  a.EndDate between '" + FinishedBeginDate + "' and '" + FinishedEndDate + "'";
                else if (FinishedBeginDate.Length > 0)
                    condition = condition + " and a.EndDate >= '" + FinishedBeginDate + "'";
                else if (FinishedEndDate.Length > 0)
                    condition = condition + " and a.EndDate <= '" + FinishedEndDate + "'";
                // Same filter rules as BindFitment2; the date and ProcessState arguments must be
                // non-null.
                if (ProcessState.Length > 0)
                    condition = condition + " and a.ProcessState in  (" + SqlIDList(ProcessState) + ")";
                string strSQL = ";with cte as( ";
                // Any non-zero HouseID, negative values included, is used as the root; only zero
                // switches to the operator's assigned houses.
                if (HouseID != 0)
                {
                    strSQL = strSQL + "  select ID from CRM_HouseInfo WITH(NOLOCK) WHERE ID= " + HouseID + " union all select b.ID from CRM_HouseInfo b WITH(NOLOCK) inner join cte c on b.ParentID = c.ID ";
                }
                else
                {
                    strSQL = strSQL + " select ID from CRM_HouseInfo WITH(NOLOCK)      WHERE ID in(select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode=" + CurrentUserID + ")      union all      select b.ID from CRM_HouseInfo b WITH(NOLOCK)      inner join cte c on b.ParentID = c.ID ";
                }
                // A CTE lives only for the single statement that follows it. Its ids are therefore
                // copied into #tempXX, because the listing and the totals subquery are two
                // separate references that both need the set.
                strSQL += "   )  select ID into #tempXX  from cte ";
                // The condition starts with " and" and is appended right after the ON of the inner
                // join with #tempXX, so it filters that join rather than a WHERE. Subquery t
                // repeats the same joins and condition to SUM FloorSpace and ChargeArea, and ON
                // 1=1 attaches that one totals row to every listed row. For two records with
                // FloorSpace 80 and 120, both rows carry SumFloorSpace 200. States 0 to 7 get
                // labels, and any other value takes the label used for 0.
                strSQL += @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.UserName TakeChargeName,e.HouseName,case a.ProcessState when '0' then '未审批' when '1' then '已审批'  when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' when '7'then '审批不通过' else '未审批' end ProcessStateName, e.ResKind,a.CompanyMaster TakeChargeByName,'' CheckByName,a.CompanyID CompanyName,ri.FloorSpace,ri.ChargeArea,t.SumFloorSpace,t.SumChargeArea   from Wygl_Tenement_FitmentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  
 --left join Wygl_Tenement_Sales  d with(nolock) ON a.HouseID = d.HouseID 
 left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID  
 LEFT JOIN dbo.CRM_RoomInfo ri WITH(nolock) ON ri.HouseID = a.HouseID   
 inner Join #tempXX f on a.HouseID = f.ID " + condition + @" 
 LEFT JOIN ( 
  SELECT SUM(ri.FloorSpace) SumFloorSpace,SUM(ri.ChargeArea) SumChargeArea 
 FROM Wygl_Tenement_FitmentMaster a with(nolock)  
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID) 
 left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID  
 LEFT JOIN dbo.CRM_RoomInfo ri WITH(nolock) ON ri.HouseID = a.HouseID 
 inner Join #tempXX f on a.HouseID = f.ID " + condition + @"  
 ) t ON 1=1  
";
                // Ordering and the DROP of #tempXX are part of the same batch, so the temp table
                // is removed by the batch that created it.
                strSQL = strSQL + " order by e.OrderStr \n";
                strSQL = strSQL + " drop table #tempXX \n";
                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (Rc.Code < 0)   //判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修记录失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Paged form of the listing. It returns rows BeginRow through EndRow of the filtered
        /// records, ordered by e.OrderStr, and reports the unpaged count in TotalCount. It runs two
        /// batches, the count first, and each batch builds and drops its own #tempXX, so neither
        /// depends on the other.
        /// </summary>
        public DataTable BindFitment(long HouseID, string Flag, string ApplyBeginDate, string ApplyEndDate, string FinishedBeginDate, string FinishedEndDate, string ProcessState, string CustomerID, int BeginRow, int EndRow, out int TotalCount)
        {
            try
            {
                long CurrentUserID = SystemUsers.UserID;
                string condition = string.Empty;
                string totalCondition = string.Empty;
                string cte = string.Empty;
                string sql = string.Empty;
                CustomerID = SqlText(CustomerID);
                ApplyBeginDate = SqlText(ApplyBeginDate);
                ApplyEndDate = SqlText(ApplyEndDate);
                FinishedBeginDate = SqlText(FinishedBeginDate);
                FinishedEndDate = SqlText(FinishedEndDate);
                if (CustomerID != null && CustomerID.Length != 0)
                {
                    // The trailing newlines only break lines in the generated SQL; the filters
                    // match those of the unpaged overload.
                    condition += " and a.CustomerID = '" + CustomerID + "' \n ";
                }

                if (ApplyBeginDate.Length > 0 && ApplyEndDate.Length > 0)
                    condition = condition + " and  a.ApplyDate between '" + ApplyBeginDate + "' and '" + ApplyEndDate + "' \n ";
                else if (ApplyBeginDate.Length > 0)
                    condition = condition + " and a.ApplyDate >= '" + ApplyBeginDate + "' \n ";
                else if (ApplyEndDate.Length > 0)
                    condition = condition + " and a.ApplyDate <= '" + ApplyEndDate + "' \n ";

                //日期格式为为0000-00-00 00:00:00 
                if (FinishedBeginDate.Length > 0 && FinishedEndDate.Length > 0)
                    condition = condition + " and  a.EndDate between '" + FinishedBeginDate + "' and '" + FinishedEndDate + "' \n ";
                else if (FinishedBeginDate.Length > 0)
                    condition = condition + " and a.EndDate >= '" + FinishedBeginDate + "' \n ";
                else if (FinishedEndDate.Length > 0)
                    condition = condition + " and a.EndDate <= '" + FinishedEndDate + "' \n ";
                if (ProcessState.Length > 0)
                    condition = condition + " and a.ProcessState in  (" + SqlIDList(ProcessState) + ") \n ";

                // The CTE text is held in its own variable because both batches below start with
                // it.
                cte += ";with cte as( \n";
                if (HouseID != 0)
                {
                    cte = cte + "  select ID from CRM_HouseInfo WITH(NOLOCK) WHERE ID= " + HouseID + " union all select b.ID from CRM_HouseInfo b WITH(NOLOCK) inner join cte c on b.ParentID = c.ID \r\n";
                }
                else
                {
                    cte = cte + " select ID from CRM_HouseInfo WITH(NOLOCK) \n     WHERE ID in(select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode=" + CurrentUserID + ") \n     union all      select b.ID from CRM_HouseInfo b WITH(NOLOCK) \n     inner join cte c on b.ParentID = c.ID \n";
                }
                // The CTE ends by selecting its ids into #tempXX, so each batch that begins with
                // this text creates its own copy of the house set.
                cte += "   )  select ID into #tempXX  from cte \r\n";

                // ROW_NUMBER numbers the filtered rows by e.OrderStr, starting at 1, and the outer
                // BETWEEN keeps both ends. BeginRow 11 and EndRow 20 return up to ten rows, RowID
                // 11 to 20. Here the condition follows WHERE 1=1, unlike its placement in the ON
                // clause in the unpaged overload.
                sql = cte + @"  SELECT * FROM ( select ROW_NUMBER() OVER( ORDER BY e.OrderStr) AS RowID,a.*,b.CustomerID CustomerNum,b.CustomerName,c.UserName TakeChargeName,e.HouseName,case a.ProcessState when '0' then '未审批' when '1' then '已审批' 
 when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' when '7'then '审批不通过' else '未审批' end ProcessStateName, 
e.ResKind,a.CompanyMaster TakeChargeByName,'' CheckByName,a.CompanyID CompanyName 
 from Wygl_Tenement_FitmentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  
 left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID 
 inner Join #tempXX f on a.HouseID = f.ID where 1=1 
 " + condition + @" 
 ) t where t.RowID BETWEEN " + (BeginRow) + @" AND " + (EndRow) + @" 
";
                // The page batch drops its #tempXX after the SELECT, so the count batch can create
                // the same name again.
                sql += " drop table #tempXX \n";

                // Uses the same joins and condition as the page query, but selects count(0),
                // passed in as the {1} argument. TotalCount therefore counts exactly the rows the
                // page is cut from.
                string total = string.Format("{0} select {1} \n from Wygl_Tenement_FitmentMaster a with(nolock) \n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)  \n left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID \n inner Join #tempXX f on a.HouseID = f.ID where 1=1 \n {2} \n", cte, "count(0)", condition);
                total += " drop table #tempXX \n";
                DataTable dtTotal = new DataTable();
                // The count runs first; if it fails, the exception leaves the method before the
                // page query is attempted.
                ReturnCode RcTotal = DataSource.Query(total, null, dtTotal); //数据库查询操作。
                if (RcTotal.Code < 0)   //判断是否出现异常。
                {
                    throw new Exception(RcTotal.Message);
                }

                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(sql, null, dt); //数据库查询操作。
                if (Rc.Code < 0)   //判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }

                // The count batch returns one row with one cell, read as an int. TotalCount is
                // assigned only on success, since any failure leaves the method through the
                // rethrow.
                TotalCount = PublicFuction.CNullToInt(dtTotal.Rows[0][0]);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修记录失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Lists the renovation records on the houses that the database function
        /// FN_Customer_HouseList returns for the customer, with customer, user and house names and
        /// a ProcessState label. State 7 is not in this CASE and falls to the label used for 0.
        /// </summary>
        public DataTable QueryFitmentInfo(long CustomerID)
        {
            string strSQL = @"

                Select
                A.*,
                b.CustomerID CustomerNum,
                b.CustomerName,
                c.UserName TakeChargeName,
                e.HouseName,
                case a.ProcessState when '0' then '未审批' when '1' then '已审批'
                when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName,
                e.ResKind,
                a.CompanyMaster As TakeChargeByName,
                a.CompanyID CompanyName 
                From FN_Customer_HouseList(@CustomerID) T
                Inner Join Wygl_Tenement_FitmentMaster a with(nolock) On T.HouseID=A.HouseID
                Left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
                Left join System_Users c with(nolock) on a.TakeChargeBy = CONVERT(VARCHAR(20),c.UserID)                  
                Left Join CRM_HouseInfo e with(nolock) on a.HouseID = e.ID
                ";

            ParameterList ht = new ParameterList();
            // CustomerID is bound as a BigInt parameter rather than spliced into the text.
            ht.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            ht.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected here, so a failed query returns the table in
            // whatever state DataSource.Query left it, instead of throwing.
            DataSource.Query(strSQL, ht, dt); //数据库查询操作。
            return dt;
        }

        /// <summary>
        /// 装修查询
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindTenement(string HouseID, string Condition)
        {
            // Returns the distinct renovation ids visible to the session user, optionally limited
            // to one house and its descendants, plus any extra Condition, ordered by record id.
            try
            {

                // The crm_operatorhouse join matches in both directions over '|'-delimited
                // ancestor paths. An operator row matches when its AncestorID contains the house's
                // id, or when the house's AncestorID followed by its own id and '|' contains the
                // operator's HouseID. The WHERE on x.operatorcode, taken from Session["UserID"],
                // then keeps only houses linked to that user, and DISTINCT collapses the repeats
                // that the several joins can produce.
                string strSQL = @"select Distinct(a.ID) as FitmentID 
 from Wygl_Tenement_FitmentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID 
 left join Wygl_Tenement_CustomerInfo f with(nolock) on a.CompanyID = f.ID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + " \n";
                // An empty HouseID or "0" skips the house filter. Otherwise the house's path plus
                // its own id must contain |HouseID|. A house with AncestorID "|1|5|" and id 9
                // gives "|1|5|9|", which matches HouseID 1, 5 or 9, so the house itself and
                // everything below it pass.
                if (HouseID != "" && HouseID != "0")
                {
                    strSQL += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + SqlText(HouseID) + "|%' ) \n";
                }
                // Condition is appended as raw SQL after the WHERE, so callers pass clauses that
                // begin with " and" and may refer to the aliases a, b, c, y, d, f and x.
                strSQL += Condition;
                strSQL += @" Order by a.ID";
                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }




        /// <summary>
        /// 办理装修的查询
        /// </summary>
        /// <param name="HouseID"></param>        
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitment(string HouseID, string Condition)
        {
            try
            {
                // Builds the renovation listing for a house set: one row per record, with dates
                // cut to yyyy-mm-dd, room areas, and the area totals repeated on every row.
                string withTenantHouseQuery = string.Empty;
                // HouseID may be a comma list of ids, which SqlIDList rebuilds into the IN list.
                // Null, empty or exactly "0" uses the current operator's houses instead; a list
                // such as "0,12" takes the IN branch.
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                    ) ", SqlIDList(HouseID));
                }
                else
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", COSystemLib.Ado.SystemUsers.UserID);
                }
                // Each date shows '' when it is null, empty, after 2100-01-01 or before
                // 1990-01-01; otherwise it shows the first ten characters of style 126, so
                // 2013-04-11 22:31 becomes '2013-04-11'. Rows go INTO #temp so the totals can be
                // computed over the same set in the next statement. Records on houses flagged
                // isDelete are dropped. State 7 has no label here and takes the one used for 0.
                // Alias d is joined only on sales with TenementStatus '1' and adds no columns.
                string strSQL = string.Format(@"{0}
                Select 
                a.FitmentID,a.AskFitment,
                b.CustomerName CustomerName,
                 case when a.ApplyDate >'2100-01-01' or a.ApplyDate <'1990-01-01' or isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,
                 case when a.BeginDate >'2100-01-01' or a.BeginDate <'1990-01-01' or isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,
                 case when a.AuditDate >'2100-01-01' or a.AuditDate <'1990-01-01' or isnull(a.AuditDate,'')=''  then '' else  convert(varchar(10),a.AuditDate,126) end AuditDate,
                 case when a.EndDate >'2100-01-01' or a.EndDate <'1990-01-01' or isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,
                 case when a.CheckDate >'2100-01-01' or a.CheckDate <'1990-01-01' or isnull(a.CheckDate,'')=''  then '' else  convert(varchar(10),a.CheckDate,126) end CheckDate,
                 isnull(y.HouseName,'') HouseName ,
                 case a.ProcessState when '0' then '未审批' when '1' then '已审批' 
                when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, 
                A.CompanyMaster TakeChargeByName,'' ApproveByName,'' CheckByName,a.CompanyID CompanyName,
                convert(decimal(10,2),c.FloorSpace) as FloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea 
                 INTO #temp
                From w_House T 
                INNER Join Wygl_Tenement_FitmentMaster a with(nolock) ON T.ID=A.HouseID
                 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
                 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
                 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
                -- left join System_Users sc with(nolock) on a.TakeChargeBy = sc.UserID 
                -- left join System_Users sd with(nolock) on a.ApproveBy = sd.UserID
                -- left join System_Users se with(nolock) on a.CheckBy = se.UserID 
                 left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1'
                -- left join Wygl_Tenement_CustomerInfo f with(nolock) on a.CompanyID = f.ID              
                 where   isnull(y.isDelete,0)=0 ", withTenantHouseQuery);
                // Condition lands inside the SELECT ... INTO before the ORDER BY, so it decides
                // which rows reach #temp and therefore also which rows the totals cover.
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                // The totals are summed once into variables and then attached to every row of the
                // final SELECT. Rows with FloorSpace 50.00 and 70.50 each carry SumFloorSpace
                // 120.50. With no rows, both sums are null and the result is empty.
                strSQL += "DECLARE @SumFloorSpace decimal(10,2) \r\n";
                strSQL += "DECLARE @SumChargeArea decimal(10,2) \r\n";
                strSQL += "SELECT @SumFloorSpace = sum(floorspace),@SumChargeArea=sum(ChargeArea) from #temp \r\n";
                strSQL += "SELECT *,convert(decimal(10,2),@SumFloorSpace) as SumFloorSpace,convert(decimal(10,2),@SumChargeArea) as SumChargeArea FROM #temp \r\n";
                strSQL += "drop table #temp \r\n";

                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 装修流程列表查询
        /// </summary>
        /// <param name="HouseID"></param>        
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitmentDetail(string HouseID, string Condition)
        {
            try
            {
                // Builds the detailed renovation list with contact phones, deposit, fee and area
                // figures, choosing the house set by the same rules as FindFitment.
                string withTenantHouseQuery = string.Empty;
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                    ) ", SqlIDList(HouseID));
                }
                else
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", COSystemLib.Ado.SystemUsers.UserID);
                }
                // CustomerKind 2 takes the group contact's two phones; any other kind takes the
                // individual's work, home and mobile phones, joined by spaces. Subquery e keeps,
                // per customer and house, the ChargeID 1 deposit row with the latest AddDate and
                // pairs it with the sum of AddSum over all such rows, so deposits of 500 and 300
                // give Deposit 800 with the newer row's dates. Subquery f sums ChargePaid over
                // payments whose charge item has the given name. SumFloorSpace here holds the
                // row's own FloorSpace.
                string strSQL = string.Format(@"{0}
                  Select y.HouseName,b.CustomerName,CASE WHEN a.IsIllegal = 1 THEN '是' ELSE '否' END AS IsIllegal,
				case WHEN b.CustomerKind = 2 then c2.LinkPhone +' ' +c2.LinkMobilePhone 
				else c1.WorkPhone+' '+c1.HomePhone+' '+c1.MobilePhone end as CustomerPhone,
				a.CompanyMaster as TakeChargeBy,a.CompanyMasterPhone as TakeChargeByPhone,                               
                 case when isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,
                 case when isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,                 
                 case when isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,                 
                 case a.ProcessState when '0' then '未审批' when '1' then '已审批' 
                when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, 
                a.CompanyID CompanyName,e.AddSum as Deposit,e.AddDate as DepositBeginDate,e.SubtractDate as DepositEndDate,f.ChargePaid as FitmentMoney,
                convert(decimal(10,2),c.FloorSpace) as SumFloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea 
                 INTO #temp
                From w_House T 
                Join Wygl_Tenement_FitmentMaster a with(nolock) ON T.ID=A.HouseID
                 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
                 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
                 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
                left join Wygl_Tenement_IndividualInfo c1 with(nolock) on c1.CustomerID=a.CustomerID
				left join Wygl_Tenement_GroupInfo c2 with(nolock) on c2.CustomerID=a.CustomerID                
                 left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1'  
				 LEFT JOIN (SELECT deposit.HouseID,deposit.CustomerID,deposit.ChargeID,total.AddSum,deposit.AddDate,deposit.SubtractDate FROM Wygl_Charge_ChargeDeposit deposit with(nolock) INNER JOIN (
				 SELECT CustomerID,HouseID,ChargeID,MAX(AddDate) AS AddDate FROM Wygl_Charge_ChargeDeposit with(nolock) WHERE ChargeID = 1 GROUP BY CustomerID,HouseID,ChargeID
				 ) depolate ON depolate.ChargeID = deposit.ChargeID AND depolate.CustomerID = deposit.CustomerID AND depolate.HouseID = deposit.HouseID AND depolate.AddDate = deposit.AddDate 
				 INNER JOIN (
				 SELECT CustomerID,HouseID,ChargeID,SUM(AddSum) AS AddSum FROM Wygl_Charge_ChargeDeposit with(nolock) WHERE ChargeID = 1 GROUP BY CustomerID,HouseID,ChargeID
				 ) total ON total.ChargeID = deposit.ChargeID AND total.CustomerID = deposit.CustomerID AND total.HouseID = deposit.HouseID
				 WHERE deposit.ChargeID = 1) e  on a.HouseID = e.HouseID and a.CustomerID = e.CustomerID AND e.ChargeID = 1 				 
				 LEFT JOIN (SELECT fit.HouseID,fit.CustomerID,SUM(pay.ChargePaid) ChargePaid FROM Wygl_Tenement_FitmentMaster fit  with(nolock)  LEFT JOIN  dbo.Wygl_Charge_ChargePayment pay  with(nolock)  ON pay.HouseID = fit.HouseID AND pay.CustomerID = fit.CustomerID INNER JOIN dbo.Wygl_Charge_ChargeStandard stand with(nolock)  ON pay.ChargeID = stand.ID  INNER JOIN Wygl_Charge_ChargeItem chargeitem  with(nolock)  ON stand.ChargeItemID = chargeitem.id WHERE chargeitem.ChargeItemName = '装修管理费' GROUP BY fit.CustomerID,fit.HouseID ) f ON a.HouseID = f.HouseID AND a.CustomerID = f.CustomerID
                 where  isnull(y.isDelete,0)=0   ", withTenantHouseQuery);
                // As in FindFitment, Condition filters the rows written into #temp.
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                // No totals are added in this method; the rows are read back from #temp, and the
                // table is dropped in the same batch.
                strSQL += "SELECT * FROM #temp \r\n";
                strSQL += "drop table #temp \r\n";

                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 装修查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitment(string projectID, string HouseID, string Condition)
        {
            try
            {
                // Puts HouseID first, then the positive ids from the comma-separated projectID,
                // into one list and delegates to the two-argument FindFitment. HouseID "5" with
                // projectID "12,30" gives "5,12,30". HouseID "0" with no positive project id gives
                // "0", which the callee treats as the operator's houses. projectID must not be
                // null, because it is split first.
                string[] projectData = projectID.Split(',');
                StringBuilder houseIDs = new StringBuilder();
                houseIDs.Append(PublicFuction.CNullToInt64(HouseID).ToString());
                for (int i = 0; i < projectData.Length; i++)
                {
                    if (PublicFuction.CNullToInt64(projectData[i]) > 0)
                    {
                        houseIDs.Append(",");
                        houseIDs.Append(PublicFuction.CNullToInt64(projectData[i]));
                    }
                }

                // The combined list goes through SqlIDList again in the callee.
                return FindFitment(houseIDs.ToString(), Condition);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 装修流程列表查询
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="HouseID"></param>        
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitmentDetail(string projectID, string HouseID, string Condition)
        {
            try
            {
                // Same id combining as the FindFitment overload above, handed to FindFitmentDetail
                // instead.
                string[] projectData = projectID.Split(',');
                StringBuilder houseIDs = new StringBuilder();
                houseIDs.Append(PublicFuction.CNullToInt64(HouseID).ToString());
                for (int i = 0; i < projectData.Length; i++)
                {
                    if (PublicFuction.CNullToInt64(projectData[i]) > 0)
                    {
                        houseIDs.Append(",");
                        houseIDs.Append(PublicFuction.CNullToInt64(projectData[i]));
                    }
                }

                return FindFitmentDetail(houseIDs.ToString(), Condition);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddFitment(long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, long RentCustomerID, int IsIllegal, string IsIllegalResult)
        {
            try
            {
                // Inserts one renovation record in a single transactional batch, updates the
                // room's status code and history, and then clears the house cache. DBID comes from
                // the DBAccess that DBAccessPageUrl returns, stays 0 when there is none, and is
                // stored with the record.
                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbO = dbPageUrl.GetDBAccess();
                long DBID = 0;
                if (dbO != null) DBID = dbO.DBAccessID;
                // Every text argument is quoted in the INSERT below, so each has its quotes
                // doubled. The numeric arguments are spliced as numbers.
                FitmentID = SqlText(FitmentID);
                ApplyDate = SqlText(ApplyDate);
                AuditDate = SqlText(AuditDate);
                AskFitment = SqlText(AskFitment);
                CompanyID = SqlText(CompanyID);
                TakeChargeBy = SqlText(TakeChargeBy);
                ApproveBy = SqlText(ApproveBy);
                ConfirmOpinion = SqlText(ConfirmOpinion);
                FireOpinion = SqlText(FireOpinion);
                BeginDate = SqlText(BeginDate);
                EndDate = SqlText(EndDate);
                CheckBy = SqlText(CheckBy);
                CheckDate = SqlText(CheckDate);
                CheckRemark = SqlText(CheckRemark);
                ProcessState = SqlText(ProcessState);
                CancelCause = SqlText(CancelCause);
                FaceTakeChargeBy = SqlText(FaceTakeChargeBy);
                FaceTakeChargeByPhone = SqlText(FaceTakeChargeByPhone);
                FileID = SqlText(FileID);
                CompanyLicenseNo = SqlText(CompanyLicenseNo);
                CompanyLevel = SqlText(CompanyLevel);
                CompanyRecordNO = SqlText(CompanyRecordNO);
                CompanyMaster = SqlText(CompanyMaster);
                CompanyMasterIDCard = SqlText(CompanyMasterIDCard);
                CompanyMasterPhone = SqlText(CompanyMasterPhone);
                CompanyMasterMobilePhone = SqlText(CompanyMasterMobilePhone);
                ForRecordNo = SqlText(ForRecordNo);
                ForRecordDate = SqlText(ForRecordDate);
                StructIsChange = SqlText(StructIsChange);
                CheckBillNo = SqlText(CheckBillNo);
                IsIllegalResult = SqlText(IsIllegalResult);
                // The room's current third RoomStatus character is saved into the new record's
                // RoomStatus column before the room changes. After the insert, that character is
                // replaced by ProcessState: 0, 4 or 6 give '0'; 3 gives '1'; 5 gives '2'; 1 or 2
                // give '3'; any other state leaves it. RoomStatus '1100000000' with state '3'
                // becomes '1110000000'. The old and new codes are logged with AuditDate as the
                // subject date, the house and room get last-update marks, and System_GetSystemCode
                // runs before the commit.
                string strSQL = @" begin transaction 
 declare @RoomFlag char(1) 
 select @RoomFlag = substring(RoomStatus,3,1) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 insert into Wygl_Tenement_FitmentMaster(CustomerID,HouseID,FitmentID,ApplyDate,AuditDate,AskFitment,CompanyID,TakeChargeBy,ApproveBy,ConfirmOpinion,FireOpinion,BeginDate,EndDate,CheckBy,CheckDate,CheckRemark,ProcessState,RoomStatus,CancelCause,FaceTakeChargeBy,FaceTakeChargeByPhone,FileID,CompanyLicenseNo,CompanyLevel,CompanyRecordNO,CompanyMaster,CompanyMasterIDCard,CompanyMasterPhone,CompanyMasterMobilePhone,RentCustomerID,IsIllegal,IsIllegalResult,ForRecordNo,ForRecordDate,StructIsChange,CheckBillNo,StaffCount,StaffCountOvernight,DBID) values(" + CustomerID + "," + HouseID + ",'" + FitmentID + "','" + ApplyDate + @"','" + AuditDate + "','" + AskFitment + "','" + CompanyID + "','" + TakeChargeBy + "','" + ApproveBy + @"','" + ConfirmOpinion + "','" + FireOpinion + @"','" + BeginDate + "','" + EndDate + "','" + CheckBy + "','" + CheckDate + "','" + CheckRemark + @"','" + ProcessState + @"',@RoomFlag,'" + CancelCause + "','" + FaceTakeChargeBy + "','" + FaceTakeChargeByPhone + @"','" + FileID + "','" + CompanyLicenseNo +
"','" + CompanyLevel + "','" + CompanyRecordNO + "','" + CompanyMaster + "','" + CompanyMasterIDCard + "','" + CompanyMasterPhone +
"','" + CompanyMasterMobilePhone + "'," + RentCustomerID + "," + IsIllegal + ",'" + IsIllegalResult + "','" + ForRecordNo + "','" + ForRecordDate + @"','" + StructIsChange +
"','" + CheckBillNo + "','" + StaffCount + "','" + StaffCountOvernight + "','" + DBID + @"') if @@Error<>0 
 begin 
  rollback transaction 
  return 
 end 
 declare @oldRoomStatus char(10),@RoomStatus char(10) 
 select @oldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo with(nolock) where HouseID =" + HouseID + @" 
  if('" + ProcessState + @"' in ('0','4','6')) 
  begin 
      select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
  end 
 if ('" + ProcessState + @"' IN ('3') ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + @" 
 end 
 if ('" + ProcessState + @"'IN ('5') ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + @" 
 end 
 if ('" + ProcessState + @"' in ('1','2')  ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + @" 
 end 
 update CRM_RoomInfo set RoomStatus = @RoomStatus where HouseID=" + HouseID + @" 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'装修新增',@oldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + AuditDate + @"' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + @" where ID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
    declare @SystemCode varchar(200)  exec System_GetSystemCode @CodeTypeID='302525',@SystemCode=@SystemCode output commit transaction ";
                // Execute returns no rows. A negative Code becomes an exception, and the cache is
                // then left as it is.
                ReturnCode rdc = DataSource.Execute(strSQL, null); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                // 清空缓存
                WyglClass.House.HouseInfo dalHouseInfo = new WyglClass.House.HouseInfo();
                // The room status has changed, so cached house data is cleared, but only after the
                // batch has succeeded.
                dalHouseInfo.ClearHouseCache(2, 0);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 提交【装修】
        /// </summary>
        /// <returns></returns>
        public string FitmentAdd(string DataJson)
        {
            StringBuilder strJson = new StringBuilder();
            // Takes a JSON object mapped onto EntityFitmentInfo, saves it through AddFitmentInfo
            // and answers with a small JSON text: code 0 on success, or -1 when the procedure's
            // Code is negative. A null or malformed DataJson throws from the deserializer before
            // anything is saved.
            EntityFitmentInfo obj = JsonConvert.DeserializeObject<EntityFitmentInfo>(DataJson);

            ReturnCode _rdc = AddFitmentInfo(obj);
            if (_rdc.Code < 0)
            {
                // FitmentID is written into value without quotes, exactly as it appears on the
                // object.
                strJson.Append("{\"code\":-1,\"message\":\"失败\",\"value\":" + obj.FitmentID + "}");
            }
            else
            {
                strJson.Append("{\"code\":0,\"message\":\"成功\",\"value\":" + obj.FitmentID + "}");
            }

            return strJson.ToString();
        }

        #region 装修新增/删除/修改接口

        /// <summary>
        /// 编辑装修信息
        /// </summary>
        /// <param name="o">装修信息</param>
        /// <returns></returns>        
        public ReturnCode AddFitmentInfo(EntityFitmentInfo o)
        {
            ReturnCode rdc = new ReturnCode(); //声明一个执行是否成功。
            DataTable dt = new DataTable();

            // The values are passed by name to Wygl_Tenement_Fitment_Save; the sizes set the
            // varchar lengths sent for each one.
            ParameterList ht = new ParameterList(); //定义参数，用于存储过程。
            ht.addParameter("@FitmentName", SqlDbType.VarChar, 50, o.FitmentName);
            ht.addParameter("@CustomerID", SqlDbType.VarChar, 20, o.CustomerID);
            ht.addParameter("@MainDataCode", SqlDbType.VarChar, 50, o.MainDataCode);
            ht.addParameter("@FitmentID", SqlDbType.VarChar, 50, o.FitmentID);
            ht.addParameter("@ApplyDate", SqlDbType.VarChar, 50, o.ApplyDate);
            ht.addParameter("@AuditDate", SqlDbType.VarChar, 50, o.AuditDate);
            ht.addParameter("@BeginDate", SqlDbType.VarChar, 50, o.BeginDate);
            ht.addParameter("@EndDate", SqlDbType.VarChar, 50, o.EndDate);
            ht.addParameter("@ProcessState", SqlDbType.Int, 10, o.ProcessState);
            ht.addParameter("@RoomStatus", SqlDbType.Int, 10, o.RoomStatus);          
            ht.addParameter("@CheckDate", SqlDbType.VarChar, 50, o.CheckDate);
            ht.addParameter("@Remark", SqlDbType.VarChar, 100, o.Remark);
            ht.addParameter("@CancelRemark", SqlDbType.VarChar, 100, o.CancelRemark);
            ht.addParameter("@SuggestR", SqlDbType.VarChar, 100, o.SuggestR);
            ht.addParameter("@UserID", SqlDbType.VarChar, 20, o.UserID);
            // A DbID above 1 selects a sub-database. Its encrypted connection string is looked up
            // in Wygl_System_SubConnConfig, decrypted and used for a new SqlConnection. DbID 0 or
            // 1 uses the default DataSource connection.
            if (o.DbID > 1)
            {
                string connStr = SubConnStringRouteByDBID(o.DbID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));
                rdc = DataSource.RunProc(conn, "Wygl_Tenement_Fitment_Save", ht, dt); //数据库查询操作。               
            }
            else
            {
                rdc = DataSource.RunProc("Wygl_Tenement_Fitment_Save", ht, dt); //数据库操作。               
            }
            return rdc;
        }

        /// <summary>
        /// Returns the ConnString of the first Wygl_System_SubConnConfig row for the DBID. It
        /// returns an empty string when there is no row, including when the query fails and leaves
        /// the table empty.
        /// </summary>
        private string SubConnStringRouteByDBID(int DBID)
        {
            string str = "";
            //查询分库是否有开通的单位
            string queryString = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList ht = new ParameterList();
            ht.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dataObj = new DataTable();
            DataSource.Query(queryString, ht, dataObj); //数据库查询操作。
            if (dataObj != null && dataObj.Rows.Count > 0)
            {
                str = PublicFuction.CNullToStr(dataObj.Rows[0]["ConnString"]);
            }
            return str;
        }
        /// <summary>
        /// 编辑一条数据
        /// </summary>
        public void EditFitment(long ID, long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, int IsIllegal, string IsIllegalResult)
        {
            try
            {
                // Updates one record by ID. When that record is the newest one for its customer
                // and house, a changed ProcessState is carried over to the room status code and
                // logged. The house and room last-update marks are refreshed, and the house cache
                // is cleared.
                FitmentID = SqlText(FitmentID);
                ApplyDate = SqlText(ApplyDate);
                AuditDate = SqlText(AuditDate);
                AskFitment = SqlText(AskFitment);
                CompanyID = SqlText(CompanyID);
                TakeChargeBy = SqlText(TakeChargeBy);
                ApproveBy = SqlText(ApproveBy);
                ConfirmOpinion = SqlText(ConfirmOpinion);
                FireOpinion = SqlText(FireOpinion);
                BeginDate = SqlText(BeginDate);
                EndDate = SqlText(EndDate);
                CheckBy = SqlText(CheckBy);
                CheckDate = SqlText(CheckDate);
                CheckRemark = SqlText(CheckRemark);
                ProcessState = SqlText(ProcessState);
                CancelCause = SqlText(CancelCause);
                FaceTakeChargeBy = SqlText(FaceTakeChargeBy);
                FaceTakeChargeByPhone = SqlText(FaceTakeChargeByPhone);
                FileID = SqlText(FileID);
                CompanyLicenseNo = SqlText(CompanyLicenseNo);
                CompanyLevel = SqlText(CompanyLevel);
                CompanyRecordNO = SqlText(CompanyRecordNO);
                CompanyMaster = SqlText(CompanyMaster);
                CompanyMasterIDCard = SqlText(CompanyMasterIDCard);
                CompanyMasterPhone = SqlText(CompanyMasterPhone);
                CompanyMasterMobilePhone = SqlText(CompanyMasterMobilePhone);
                ForRecordNo = SqlText(ForRecordNo);
                ForRecordDate = SqlText(ForRecordDate);
                StructIsChange = SqlText(StructIsChange);
                CheckBillNo = SqlText(CheckBillNo);
                IsIllegalResult = SqlText(IsIllegalResult);
                // @MaxID is the highest record ID for the customer and house, read before the
                // update. The room changes only when the edited ID equals it. If the state differs
                // from @OldProcessState, the third RoomStatus character is rewritten with
                // AddFitment's mapping, and a history row is written either way, with equal old
                // and new codes when nothing changed. Editing an older record updates its columns
                // but leaves the room status and history alone.
                string strSQL = @" begin transaction 
 declare @RoomStatus char(10),@OldRoomStatus char(10),@MaxID bigint,@OldProcessState char(1) 
 select @MaxID = max(ID) from Wygl_Tenement_FitmentMaster with(nolock) where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" 
 select @OldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 select @OldProcessState = ProcessState from Wygl_Tenement_FitmentMaster with(nolock) where ID=" + ID + @" 
 update Wygl_Tenement_FitmentMaster set 
 FitmentID='" + FitmentID + "', ApplyDate='" + ApplyDate + "', AuditDate='" + AuditDate + "',AskFitment='" + AskFitment + "',CompanyID='" + CompanyID + @"',
 TakeChargeBy='" + TakeChargeBy + "',ApproveBy='" + ApproveBy + "',ConfirmOpinion='" + ConfirmOpinion + "',FireOpinion='" + FireOpinion + @"',
 BeginDate='" + BeginDate + "',EndDate='" + EndDate + "',CheckBy='" + CheckBy + "',CheckDate='" + CheckDate + "',CheckRemark='" + CheckRemark + @"',
 ProcessState='" + ProcessState + "',CancelCause='" + CancelCause + "',FileID='" + FileID + @"',
 FaceTakeChargeBy='" + FaceTakeChargeBy + "',FaceTakeChargeByPhone='" + FaceTakeChargeByPhone + "',CompanyLicenseNo='" + CompanyLicenseNo + "',CompanyLevel='" + CompanyLevel + "',CompanyRecordNO='" + CompanyRecordNO + 
"',CompanyMaster='" + CompanyMaster + "',CompanyMasterIDCard='" + CompanyMasterIDCard + "',CompanyMasterPhone='" + 
CompanyMasterPhone + "',CompanyMasterMobilePhone='" + CompanyMasterMobilePhone + "',StaffCount=" + StaffCount + ",StaffCountOvernight=" + StaffCountOvernight + ",ForRecordNo='" + ForRecordNo + "',ForRecordDate='" + ForRecordDate + "',StructIsChange='" + 
StructIsChange + "',CheckBillNo='" + 
CheckBillNo + "',IsIllegal='" + IsIllegal + "',IsIllegalResult='" + IsIllegalResult + "' where ID=" + ID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
  return 
 end 
 if(@MaxID=" + ID + @") 
 begin 
if(@OldProcessState<>'" + ProcessState + @"') 
 begin 
  if('" + ProcessState + @"' in ('0','4','6')) 
  begin 
      select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
  end 
if('" + ProcessState + @"' in ('3')) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 end 
 if('" + ProcessState + @"' in ('5')) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 end 
 if ('" + ProcessState + @"' in ('1','2')  ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo with(nolock) where HouseID = " + HouseID + @" 
 end 
 update CRM_RoomInfo set RoomStatus=@RoomStatus where HouseID=" + HouseID + @" 
 end 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'装修更新',@OldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + AuditDate + @"' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 end 
 update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + @" where ID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";
                // A negative Code from the batch becomes an exception, and the cache is then not
                // cleared.
                ReturnCode rdc = DataSource.Execute(strSQL, null); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                // 清空缓存
                WyglClass.House.HouseInfo dalHouseInfo = new WyglClass.House.HouseInfo();
                dalHouseInfo.ClearHouseCache(2, 0);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 增加新装修记录
        /// </summary>
        public void AddFitment(long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, long RentCustomerID, int IsIllegal, string IsIllegalResult, int FitmentKind, string FitmentFileList, string FitmentStageList, string AuditReason, string Remark, out string ID, string FileIDApprove = "")
        {
            // Extended insert that also stores kind, file and stage lists, audit reason, remark
            // and approval file id. It returns the new record's ID through ID and attaches the
            // session user's unlinked files from today to FileID.
            try
            {
                // ID is set to "" first, so the out parameter has a value even when the batch
                // returns no identity row.
                ID = "";
                FitmentID = SqlText(FitmentID);
                ApplyDate = SqlText(ApplyDate);
                AuditDate = SqlText(AuditDate);
                AskFitment = SqlText(AskFitment);
                CompanyID = SqlText(CompanyID);
                TakeChargeBy = SqlText(TakeChargeBy);
                ApproveBy = SqlText(ApproveBy);
                ConfirmOpinion = SqlText(ConfirmOpinion);
                FireOpinion = SqlText(FireOpinion);
                BeginDate = SqlText(BeginDate);
                EndDate = SqlText(EndDate);
                CheckBy = SqlText(CheckBy);
                CheckDate = SqlText(CheckDate);
                CheckRemark = SqlText(CheckRemark);
                ProcessState = SqlText(ProcessState);
                CancelCause = SqlText(CancelCause);
                FaceTakeChargeBy = SqlText(FaceTakeChargeBy);
                FaceTakeChargeByPhone = SqlText(FaceTakeChargeByPhone);
                FileID = SqlText(FileID);
                CompanyLicenseNo = SqlText(CompanyLicenseNo);
                CompanyLevel = SqlText(CompanyLevel);
                CompanyRecordNO = SqlText(CompanyRecordNO);
                CompanyMaster = SqlText(CompanyMaster);
                CompanyMasterIDCard = SqlText(CompanyMasterIDCard);
                CompanyMasterPhone = SqlText(CompanyMasterPhone);
                CompanyMasterMobilePhone = SqlText(CompanyMasterMobilePhone);
                ForRecordNo = SqlText(ForRecordNo);
                ForRecordDate = SqlText(ForRecordDate);
                StructIsChange = SqlText(StructIsChange);
                CheckBillNo = SqlText(CheckBillNo);
                IsIllegalResult = SqlText(IsIllegalResult);
                FitmentFileList = SqlText(FitmentFileList);
                FitmentStageList = SqlText(FitmentStageList);
                AuditReason = SqlText(AuditReason);
                Remark = SqlText(Remark);
                FileIDApprove = SqlText(FileIDApprove);
                // Uses the same room-status mapping and history logging as the shorter AddFitment,
                // but without the DBID column and without last-update marks. SELECT
                // SCOPE_IDENTITY() right after the insert returns the new record's ID as a result
                // set. The System_File update writes the numeric FileID onto files with FileID 0
                // that the session user created today, linking uploads made before the record
                // existed.
                string strSQL = @" begin transaction 
 declare @RoomFlag char(1) 
 select @RoomFlag = substring(RoomStatus,3,1) from CRM_RoomInfo where HouseID=" + HouseID + @" 
 insert into Wygl_Tenement_FitmentMaster(CustomerID,HouseID,FitmentID,ApplyDate,AuditDate,AskFitment,CompanyID,TakeChargeBy,ApproveBy,ConfirmOpinion,FireOpinion,BeginDate,EndDate,CheckBy,CheckDate,CheckRemark,ProcessState,RoomStatus,CancelCause,FaceTakeChargeBy,FaceTakeChargeByPhone,FileID,CompanyLicenseNo,CompanyLevel,CompanyRecordNO,CompanyMaster,CompanyMasterIDCard,CompanyMasterPhone,CompanyMasterMobilePhone,RentCustomerID,IsIllegal,IsIllegalResult,ForRecordNo,ForRecordDate,StructIsChange,CheckBillNo,StaffCount,StaffCountOvernight,FitmentKind,FitmentFileList,FitmentStageList,AuditReason,Remark,FileIDApprove) values(" + CustomerID + "," + HouseID + ",'" + FitmentID + @"','" + ApplyDate + "','" + AuditDate + @"','" + AskFitment + "','" + CompanyID 
    + "','" + TakeChargeBy + @"','" + ApproveBy + "','" + ConfirmOpinion + "','" + FireOpinion 
    + "','" + BeginDate + "','" + EndDate + "','" + CheckBy + "','" + CheckDate + "','" + CheckRemark 
    + "','" + ProcessState + "',@RoomFlag,'" + CancelCause + "','" + FaceTakeChargeBy + "','" + FaceTakeChargeByPhone + "','" + FileID + 
"','" + CompanyLicenseNo + "','" + CompanyLevel + "','" + CompanyRecordNO + "','" + CompanyMaster + 
"','" + CompanyMasterIDCard + "','" + CompanyMasterPhone + "','" + CompanyMasterMobilePhone + "'," + RentCustomerID + "," + IsIllegal + ",'" + IsIllegalResult + @"',
'" + ForRecordNo + "','" + ForRecordDate + "','" + StructIsChange + "','" + CheckBillNo + "','" + StaffCount + 
"','" + StaffCountOvernight + @"',
" + FitmentKind + @",'" + FitmentFileList + @"','" + FitmentStageList + @"','" + AuditReason + @"','"+ Remark +"','"+ FileIDApprove +@"') if @@Error<>0 
 begin 
  rollback transaction 
  return 
 end 
  select SCOPE_IDENTITY()
 declare @oldRoomStatus char(10),@RoomStatus char(10) 
 select @oldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo where HouseID = " + HouseID + @" 
  if('" + ProcessState + @"' in ('0','4','6')) 
  begin 
      select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + @" 
  end 
 if ('" + ProcessState + @"' IN ('3') ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + @" 
 end 
 if ('" + ProcessState + @"'IN ('5') ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + @" 
 end 
 if ('" + ProcessState + @"' in ('1','2')  ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + @" 
 end 
 update CRM_RoomInfo set RoomStatus = @RoomStatus where HouseID=" + HouseID + @" 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'装修新增',@oldRoomStatus,@RoomStatus,getdate()," + DealUserID + ",'" + AuditDate + @"' from CRM_RoomInfo where HouseID=" + HouseID + @" 
 Update System_File Set FileID = " + PublicFuction.CNullToInt64(FileID) + @" where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
    declare @SystemCode varchar(200)  exec System_GetSystemCode @CodeTypeID='302525',@SystemCode=@SystemCode output commit transaction ";
                DataTable myTable = new DataTable();
                // Query is used instead of Execute so that the identity row can be read. ID is
                // read before the ReturnCode is checked.
                ReturnCode rdc = DataSource.Query(strSQL, null, myTable); //数据库查询操作。
                if (myTable != null && myTable.Rows.Count == 1)
                {
                    // ID is taken only when exactly one row came back; with no row, or with
                    // several, it stays "".
                    ID = PublicFuction.CNullToStr(myTable.Rows[0][0]);
                }
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 编辑一条装修记录
        /// </summary>
        public void EditFitment(long ID, long CustomerID, long HouseID, string FitmentID, string ApplyDate, string AuditDate, string AskFitment, string CompanyID, string TakeChargeBy, string ApproveBy, string ConfirmOpinion, string FireOpinion, string BeginDate, string EndDate, string CheckBy, string CheckDate, string CheckRemark, string ProcessState, string CancelCause, int DealUserID, string FaceTakeChargeBy, string FaceTakeChargeByPhone, string FileID, string CompanyLicenseNo, string CompanyLevel, string CompanyRecordNO, string CompanyMaster, string CompanyMasterIDCard, string CompanyMasterPhone, string CompanyMasterMobilePhone, int StaffCount, int StaffCountOvernight, string ForRecordNo, string ForRecordDate, string StructIsChange, string CheckBillNo, int IsIllegal, string IsIllegalResult, int FitmentKind, string FitmentFileList, string FitmentStageList, string AuditReason, string Remark, string FileIDApprove = "")
        {
            try
            {
                // Extended edit that matches the extended insert. Besides the columns of the
                // earlier EditFitment, it writes kind, file and stage lists, audit reason, remark
                // and approval file id.
                FitmentID = SqlText(FitmentID);
                ApplyDate = SqlText(ApplyDate);
                AuditDate = SqlText(AuditDate);
                AskFitment = SqlText(AskFitment);
                CompanyID = SqlText(CompanyID);
                TakeChargeBy = SqlText(TakeChargeBy);
                ApproveBy = SqlText(ApproveBy);
                ConfirmOpinion = SqlText(ConfirmOpinion);
                FireOpinion = SqlText(FireOpinion);
                BeginDate = SqlText(BeginDate);
                EndDate = SqlText(EndDate);
                CheckBy = SqlText(CheckBy);
                CheckDate = SqlText(CheckDate);
                CheckRemark = SqlText(CheckRemark);
                ProcessState = SqlText(ProcessState);
                CancelCause = SqlText(CancelCause);
                FaceTakeChargeBy = SqlText(FaceTakeChargeBy);
                FaceTakeChargeByPhone = SqlText(FaceTakeChargeByPhone);
                FileID = SqlText(FileID);
                CompanyLicenseNo = SqlText(CompanyLicenseNo);
                CompanyLevel = SqlText(CompanyLevel);
                CompanyRecordNO = SqlText(CompanyRecordNO);
                CompanyMaster = SqlText(CompanyMaster);
                CompanyMasterIDCard = SqlText(CompanyMasterIDCard);
                CompanyMasterPhone = SqlText(CompanyMasterPhone);
                CompanyMasterMobilePhone = SqlText(CompanyMasterMobilePhone);
                ForRecordNo = SqlText(ForRecordNo);
                ForRecordDate = SqlText(ForRecordDate);
                StructIsChange = SqlText(StructIsChange);
                CheckBillNo = SqlText(CheckBillNo);
                IsIllegalResult = SqlText(IsIllegalResult);
                FitmentFileList = SqlText(FitmentFileList);
                FitmentStageList = SqlText(FitmentStageList);
                AuditReason = SqlText(AuditReason);
                Remark = SqlText(Remark);
                FileIDApprove = SqlText(FileIDApprove);
                // The room-status rule is the same as in the first EditFitment: it applies only
                // when ID is the newest record for the customer and house. Here the System_File
                // linking also sits inside that block, so editing an older record links no files.
                // This batch writes no last-update marks, and the house cache is not cleared
                // afterwards.
                string strSQL = @" begin transaction 
 declare @RoomStatus char(10),@OldRoomStatus char(10),@MaxID bigint,@OldProcessState char(1) 
 select @MaxID = max(ID) from Wygl_Tenement_FitmentMaster where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" 
 select @OldRoomStatus = RoomStatus,@RoomStatus=RoomStatus from CRM_RoomInfo where HouseID=" + HouseID + @" 
 select @OldProcessState = ProcessState from Wygl_Tenement_FitmentMaster where ID=" + ID + @" 
 update Wygl_Tenement_FitmentMaster set 
 FitmentID='" + FitmentID + "', ApplyDate='" + ApplyDate + "', AuditDate='" + AuditDate + "',AskFitment='" + AskFitment + "',CompanyID='" + CompanyID + @"',
 TakeChargeBy='" + TakeChargeBy + "',ApproveBy='" + ApproveBy + "',ConfirmOpinion='" + ConfirmOpinion + "',FireOpinion='" + FireOpinion + @"',
 BeginDate='" + BeginDate + "',EndDate='" + EndDate + "',CheckBy='" + CheckBy + "',CheckDate='" + CheckDate + "',CheckRemark='" + CheckRemark + @"',
 ProcessState='" + ProcessState + "',CancelCause='" + CancelCause + "',FileID='" + FileID + @"',
 FaceTakeChargeBy='" + FaceTakeChargeBy + "',FaceTakeChargeByPhone='" + FaceTakeChargeByPhone + "',CompanyLicenseNo='" + CompanyLicenseNo + "',CompanyLevel='" + CompanyLevel + "',CompanyRecordNO='" + CompanyRecordNO + 
"',CompanyMaster='" + CompanyMaster + "',CompanyMasterIDCard='" + CompanyMasterIDCard + "',CompanyMasterPhone='" + 
CompanyMasterPhone + "',CompanyMasterMobilePhone='" + CompanyMasterMobilePhone + "',StaffCount=" + StaffCount + ",StaffCountOvernight=" + StaffCountOvernight + ",ForRecordNo='" + ForRecordNo + "',ForRecordDate='" + ForRecordDate + "',StructIsChange='" + 
StructIsChange + "',CheckBillNo='" + 
CheckBillNo + "',IsIllegal='" + IsIllegal + "',IsIllegalResult='" + IsIllegalResult + "',FitmentKind=" + FitmentKind + @",FitmentFileList='"+ FitmentFileList + @"' 
,FitmentStageList='" + FitmentStageList + "',AuditReason='" + AuditReason + "',Remark='"+ Remark + "',FileIDApprove='"+ FileIDApprove + "'  where ID=" + ID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
  return 
 end 
 if(@MaxID=" + ID + @") 
 begin 
if(@OldProcessState<>'" + ProcessState + @"') 
 begin 
  if('" + ProcessState + @"' in ('0','4','6')) 
  begin 
      select @RoomStatus = substring(RoomStatus,1,2)+'0'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + @" 
  end 
if('" + ProcessState + @"' in ('3')) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'1'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + @" 
 end 
 if('" + ProcessState + @"' in ('5')) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'2'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID=" + HouseID + @" 
 end 
 if ('" + ProcessState + @"' in ('1','2')  ) 
 begin 
select @RoomStatus = substring(RoomStatus,1,2)+'3'+substring(RoomStatus,4,7) from CRM_RoomInfo where HouseID = " + HouseID + @" 
 end 
 update CRM_RoomInfo set RoomStatus=@RoomStatus where HouseID=" + HouseID + @" 
 end 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'装修更新',@OldRoomStatus,@RoomStatus,getdate()," + DealUserID + @",'" + AuditDate + "' from CRM_RoomInfo where HouseID=" + HouseID + @" 
 Update System_File Set FileID = " + PublicFuction.CNullToInt64(FileID) + @" where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 end 
 commit transaction";
                ReturnCode rdc = DataSource.Execute(strSQL, null); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 删除装修记录，同时造成租户从“办理装修”->“已签约”的装修状态改变
        /// </summary>
        public void DeleteFitment(long ID, int DealUserID)
        {
            // The deletion and any room status change happen inside the stored procedure
            // Wygl_Tenement_FitmentMasterDelete; this method only passes the record id and the
            // acting user.
            ParameterList ht = new ParameterList(); //定义参数，用于存储过程。
            ht.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ht.addParameter("@UserID", SqlDbType.BigInt, 8, DealUserID);

            ReturnCode rdc = DataSource.RunProc("Wygl_Tenement_FitmentMasterDelete", ht);
            // The cache is cleared only for a positive Code. Zero or a negative Code leaves it as
            // it is, and nothing is thrown.
            if (rdc.Code > 0)
            {
                WyglClass.House.HouseInfo dalHouseInfo = new WyglClass.House.HouseInfo();
                dalHouseInfo.ClearHouseCache(2, 0);
            }
        }



        /// <summary>
        /// 查询装修签约租户
        /// </summary>
        public DataTable FindFitment(string HouseID)
        {
            try
            {


                // Returns template rows for starting a new renovation on a house: one row per sale
                // with TenementStatus '1', holding owner, house and rent customer from a
                // RentMaster row with IsCeased 1. Every renovation field is null or empty, and
                // ProcessState is '0'. CustomerKind 1 reads the individual's mobile, falling back
                // to the home phone; other kinds read the group's LinkPhone, falling back to
                // LinkMobilePhone. RentCustomerPhone picks its table by the owner's CustomerKind.
                // HouseID is converted to a number before splicing.
                string strSQL = " select a.CustomerID,b.CustomerID CustomerNum,b.CustomerName,'' FitmentID,null ApplyDate,null AuditDate,null AskFitment,null CompanyID,null CompanyName, \n null CompanyLicenseNo, null CompanyLevel,null CompanyRecordNO, null CompanyMaster, null CompanyMasterIDCard, null CompanyMasterPhone, null CompanyMasterMobilePhone, \n null TakeChargeBy,null ApproveBy,null ConfirmOpinion,null FireOpinion,null BeginDate,null EndDate,null CheckBy,a.HouseID,g.HouseName,0 IsIllegal,'' IsIllegalResult, \n null CheckDate,null CheckRemark,'0' ProcessState,null CancelCause ,null TakeChargeName,null ApproveName,null CheckName,null FaceTakeChargeBy,null FaceTakeChargeByPhone, \nnull StaffCount, null StaffCountOvernight,null ForRecordNo,null ForRecordDate,null StructIsChange,null CheckBillNo,h.RentCustomerID,h2.CustomerName as RentCustomerName,'' Remark,'' AuditReason \n , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.CustomerID) else  \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.CustomerID) end  CustomerPhone \n , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=h.RentCustomerID) else   \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=h.RentCustomerID) end  RentCustomerPhone \n from Wygl_Tenement_Sales a with(nolock) \n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n left join crm_houseInfo g with(nolock) on a.HouseID = g.ID \n left join Wygl_Tenement_RentMaster h with(nolock) on h.HouseID=a.HouseID and h.IsCeased=1 \n left join Wygl_Tenement_CustomerInfo h2 with(nolock) on h.RentCustomerID=h2.ID \n where a.HouseID=" + PublicFuction.CNullToInt64(HouseID) + " and a.TenementStatus='1'\n";              

                DataTable dt = new DataTable();
                ReturnCode rdc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the same template shape as FindFitment(string HouseID), built from the house's
        /// Wygl_Tenement_RentMaster rows with IsCeased '1'.
        /// </summary>
        public DataTable FindFitmentRent(string HouseID)
        {
            try
            {


                // The rent customer fills both the customer and the rent-customer columns, and
                // both phone columns are read for that same customer.
                string strSQL = " select a.HouseID,a.RentCustomerID as CustomerID,b.CustomerID CustomerNum,b.CustomerName,'' FitmentID,null ApplyDate,null AuditDate,null AskFitment,null CompanyID,null CompanyName, \n null CompanyLicenseNo, null CompanyLevel,null CompanyRecordNO, null CompanyMaster, null CompanyMasterIDCard, null CompanyMasterPhone, null CompanyMasterMobilePhone, \n null TakeChargeBy,null ApproveBy,null ConfirmOpinion,null FireOpinion,null BeginDate,null EndDate,null CheckBy,0 IsIllegal,'' IsIllegalResult,\n null CheckDate,null CheckRemark,'0' ProcessState,null CancelCause ,null TakeChargeName,null ApproveName,null CheckName,null FaceTakeChargeBy,null FaceTakeChargeByPhone,g.HouseName, \n null StaffCount, null StaffCountOvernight,null ForRecordNo,null ForRecordDate,null StructIsChange,null CheckBillNo,a.RentCustomerID,b.CustomerName as RentCustomerName,'' Remark,'' AuditReason  \n , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else  \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  CustomerPhone \n , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else   \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  RentCustomerPhone \n from Wygl_Tenement_RentMaster a with(nolock) \n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.RentCustomerID = b.ID \n  left join crm_houseInfo g with(nolock) on a.houseID=g.ID \n where a.HouseID=" + PublicFuction.CNullToInt64(HouseID) + " and a.IsCeased='1'\n";              

                DataTable dt = new DataTable();
                ReturnCode rdc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 查询装修信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="DbID"></param>
        public DataTable FindFitment(long ID, int DbID = 0)
        {
            try
            {
                // Loads one record with names, phones, kind label and its latest failed check.
                // FitmentDate joins BeginDate and EndDate with ' 至 ' and blanks a date equal to
                // 1900-01-01, the value an empty string becomes in a datetime. Begin 2013-05-01
                // with an empty end gives '2013-05-01 至 '; the separator is dropped only when both
                // dates are blank. fc keeps the ItemResult 2 check rows at each record's latest
                // such CheckDate, and ItemResult is a literal label. Several room or check rows
                // repeat the record.
                string strSQL = " select a.*,b.CustomerName,b.CustomerID CustomerNum,c.UserName TakeChargeName,d.UserName ApproveName,e.UserName CheckName,g.HouseName,b2.CustomerName as RentCustomerName, individual.WorkPhone, individual.HomePhone , individual.MobilePhone " +
 "  , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.CustomerID) else  \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.CustomerID) end  CustomerPhone \n , case when b.CustomerKind=1 then (select case when isnull(c.MobilePhone,'')='' then c.HomePhone else c.MobilePhone end from Wygl_Tenement_IndividualInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) else   \n  (select case when isnull(c.LinkPhone,'')='' then c.LinkMobilePhone else c.LinkPhone end  from Wygl_Tenement_GroupInfo c with(nolock) where  c.CustomerID=a.RentCustomerID) end  RentCustomerPhone \n ,p.ParamValueName FitmentKindName,case when convert(varchar(10),a.BeginDate,120)='1900-01-01' then '' else convert(varchar(10),a.BeginDate,120) end   +case when convert(varchar(10),a.BeginDate,120)='1900-01-01' and convert(varchar(10),a.EndDate,120)='1900-01-01' then '' else  ' 至 ' end   +case when convert(varchar(10),a.EndDate,120)='1900-01-01' then '' else convert(varchar(10),a.EndDate,120)end  FitmentDate, convert(varchar(10),GetDate(),120) PrintDate,  \n  fc.Content,case when convert(varchar(10),fc.CheckDate,120)='1900-01-01' then '' else convert(varchar(10),fc.CheckDate,120) END AS CheckDate1,fc.ReworkState,fc.Handle,'异常' AS ItemResult,r.FloorSpace,file1.FileName,  \n    a1.ItemName+'--'+a1.ItemContent as ItemContent,fc.ReworkLimit  \n  from Wygl_Tenement_FitmentMaster a with(nolock) \n left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n left join Wygl_Tenement_CustomerInfo b2 with(nolock) on a.RentCustomerID = b2.ID \n left join System_Users c with(nolock) on a.TakeChargeBy = c.UserID \n left join System_Users d with(nolock) on a.ApproveBy = d.UserID \n left join System_Users e with(nolock) on a.CheckBy = e.UserID \n left join System_ParamValue p  with(nolock) on   p.ParamValue=a.FitmentKind   and ParamTypeID='30252515'  \n left join crm_houseInfo g with(nolock) on a.houseID=g.ID \n LEFT JOIN dbo.CRM_RoomInfo r with(nolock) ON g.ID = r.HouseID \n LEFT JOIN dbo.System_File file1 with(nolock) ON a.FileID = file1.FileID \n left join Wygl_Tenement_IndividualInfo individual with(nolock) on individual.CustomerID = a.CustomerID \n LEFT JOIN (SELECT fitCheck.* FROM Wygl_Tenement_FitmentCheckDetail fitCheck INNER JOIN (SELECT MasterID,MAX(CheckDate) AS CheckDate FROM Wygl_Tenement_FitmentCheckDetail WHERE ItemResult = 2 GROUP BY MasterID) fitMax ON fitMax.MasterID = fitCheck.MasterID AND fitMax.CheckDate = fitCheck.CheckDate Where fitCheck.ItemResult = 2) fc ON a.ID = fc.MasterID \n left join Wygl_Tenement_FitmentCheckItem a1 with(nolock) on fc.FitmentCheckItemID=a1.ID  \n" +
 " where a.ID=" + ID + " \n";                
                DataTable dt = new DataTable();
                ReturnCode rdc = new ReturnCode();
                // Same sub-database routing as AddFitmentInfo: a DbID above 1 queries the
                // decrypted connection configured for that DBID.
                if (DbID > 1)
                {
                    string strConn = SubConnStringRouteByDBID(DbID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(strConn));
                    rdc = DataSource.Query(conn, strSQL, null, dt); //数据库查询操作。
                }
                else
                {
                    rdc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                }
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }
        /// <summary>
        /// 查询装修信息
        ///IndividualInfo
        /// </summary>
        /// <param name="ID"></param>
        public DataTable GetFitmentDetailInfo(long ID)
        {
            try
            {
                // Returns the record plus customer name, number, house name and phone.
                // CustomerKind 2 joins the group's two phones with a space; other kinds join the
                // individual's three phones.
                string strSQL = @"  
                select a.*,b.CustomerName,b.CustomerID CustomerNum,g.HouseName , 
case b.CustomerKind when 2 then c2.LinkPhone +' ' +c2.LinkMobilePhone 
else c.WorkPhone+' '+c.HomePhone+' '+c.MobilePhone end as CustomerPhone  
 from Wygl_Tenement_FitmentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=a.CustomerID
  left join Wygl_Tenement_GroupInfo c2 with(nolock) on c2.CustomerID=a.CustomerID 
 left join crm_houseInfo g with(nolock) on a.houseID=g.ID 
 where a.ID=" + ID + " \n";                

                DataTable dt = new DataTable();
                ReturnCode rdc = DataSource.Query(strSQL, null, dt); //数据库查询操作。
                if (rdc.Code < 0) //判断是否出现异常。
                {
                    throw new Exception(rdc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("查询装修信息失败！原因：" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 更新装修任务ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskID"></param>
        /// <param name="subConn"></param>
        /// <returns></returns>
        public ReturnCode UpdateTaskID(int id, int taskID, string subConn = "")
        {
            // Stores the workflow task id on a record, so that the TaskID-keyed updates below can
            // find it.
            string strSQL = @"update Wygl_Tenement_FitmentMaster set TaskID=@TaskID where ID=@ID";

            ParameterList hs = new ParameterList();
            hs.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            hs.addParameter("@ID", SqlDbType.Int, 0, id);
            ReturnCode rtn = new ReturnCode(); //声明一个执行是否成功。
            // A non-empty subConn is used as a plain connection string, with no decryption, unlike
            // the DbID routing in AddFitmentInfo.
            if (!string.IsNullOrEmpty(subConn))
            {
                SqlConnection conn = new SqlConnection(subConn);
                rtn = DataSource.Execute(conn, strSQL, hs); //数据库查询操作。
            }
            else
            {
                rtn = DataSource.Execute(strSQL, hs); //数据库查询操作。
            }
            return rtn;
        }

        /// <summary>
        /// 更新BPM中的装修状态
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        public ReturnCode Update(int taskID, int State)
        {
            // Sets ProcessState on every record that carries the task id. The room status is not
            // touched here.
            string strSQL = @"update Wygl_Tenement_FitmentMaster set ProcessState=@State where TaskID=@TaskID";

            ParameterList hs = new ParameterList();
            hs.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            hs.addParameter("@State", SqlDbType.Int, 0, State);
            ReturnCode rtn = DataSource.Execute(strSQL, hs); //数据库查询操作。
            return rtn;
        }

        /// <summary>
        /// 首次导入更新装修信息表(Wygl_Tenement_FitmentMaster)
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="HouseName"></param>
        /// <param name="Area"></param>
        /// <param name="Format"></param>
        /// <param name="builder_account"></param>
        /// <param name="phonenum1"></param>
        /// <param name="builder_person"></param>
        /// <param name="phonenum"></param>
        /// <param name="explain1"></param>
        /// <param name="explain2"></param>
        /// <param name="explain3"></param>
        /// <param name="explain4"></param>
        /// <param name="explain5"></param>
        /// <param name="material1"></param>
        /// <param name="material2"></param>
        /// <param name="material3"></param>
        /// <param name="material4"></param>
        /// <param name="material5"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="step1_account"></param>
        /// <param name="step2_account"></param>
        /// <param name="step3_account"></param>
        /// <param name="step4_account"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public ReturnCode UpdateTable(int taskID, string HouseName, string Area, string Format, string builder_account, string phonenum1, string builder_person, string phonenum, string explain1, string explain2, string explain3, string explain4, string explain5, string material1, string material2, string material3, string material4, string material5, string BeginDate, string EndDate, string step1_account, string step2_account, string step3_account, string step4_account, string fileId)
        {
            // Fills the workflow-side columns of every record with the task id. Every value, the
            // dates included, is sent as varchar of up to 1000 characters and converted by the
            // database.
            string strSQL = @"update Wygl_Tenement_FitmentMaster set BPMHouseName=@BPMHouseName,area=@area,format=@format,builder_account=@builder_account,phonenum1=@phonenum1,builder_person=@builder_person,phonenum=@phonenum,explain1=@explain1,explain2=@explain2,explain3=@explain3,explain4=@explain4,explain5=@explain5,material1=@material1,material2=@material2,material3=@material3,material4=@material4,material5=@material5,BeginDate=@BeginDate,EndDate=@EndDate,step1_account=@step1_account,step2_account=@step2_account,step3_account=@step3_account,step4_account=@step4_account,FileID=@fileId where TaskID=@TaskID";

            ParameterList hs = new ParameterList();
            hs.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            hs.addParameter("@BPMHouseName", SqlDbType.VarChar, 1000, HouseName);
            hs.addParameter("@area", SqlDbType.VarChar, 1000, Area);
            hs.addParameter("@format", SqlDbType.VarChar, 1000, Format);
            hs.addParameter("@builder_account", SqlDbType.VarChar, 1000, builder_account);
            hs.addParameter("@phonenum1", SqlDbType.VarChar, 1000, phonenum1);
            hs.addParameter("@builder_person", SqlDbType.VarChar, 1000, builder_person);
            hs.addParameter("@phonenum", SqlDbType.VarChar, 1000, phonenum);
            hs.addParameter("@explain1", SqlDbType.VarChar, 1000, explain1);
            hs.addParameter("@explain2", SqlDbType.VarChar, 1000, explain2);
            hs.addParameter("@explain3", SqlDbType.VarChar, 1000, explain3);
            hs.addParameter("@explain4", SqlDbType.VarChar, 1000, explain4);
            hs.addParameter("@explain5", SqlDbType.VarChar, 1000, explain5);
            hs.addParameter("@material1", SqlDbType.VarChar, 1000, material1);
            hs.addParameter("@material2", SqlDbType.VarChar, 1000, material2);
            hs.addParameter("@material3", SqlDbType.VarChar, 1000, material3);
            hs.addParameter("@material4", SqlDbType.VarChar, 1000, material4);
            hs.addParameter("@material5", SqlDbType.VarChar, 1000, material5);
            hs.addParameter("@BeginDate", SqlDbType.VarChar, 1000, BeginDate);
            hs.addParameter("@EndDate", SqlDbType.VarChar, 1000, EndDate);
            hs.addParameter("@step1_account", SqlDbType.VarChar, 1000, step1_account);
            hs.addParameter("@step2_account", SqlDbType.VarChar, 1000, step2_account);
            hs.addParameter("@step3_account", SqlDbType.VarChar, 1000, step3_account);
            hs.addParameter("@step4_account", SqlDbType.VarChar, 1000, step4_account);
            hs.addParameter("@fileId", SqlDbType.VarChar, 1000, fileId);
            ReturnCode rtn = DataSource.Execute(strSQL, hs); //数据库查询操作。
            return rtn;
        }

        /// <summary>
        /// BPM删除流程时
        /// 清空Wygl_Tenement_FitmentMaster相应信息
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        public ReturnCode FlowDelete(int taskID, int State)
        {
            // Sets the given state, resets the approval, signer, grant and workflow display
            // columns to empty strings and GrantDate to null, and keeps TaskID itself.
            string strSQL = @"update Wygl_Tenement_FitmentMaster set ProcessState=@State,HandlerName='',HandlerAccount='',GranterName='',GranterAccount='',ServiceDepartLeaderName='',ServiceDepartLeaderAccount='',ProjectDepartLeaderName='',ProjectDepartLeaderAccount='',ProjectManagerName='',ProjectManagerNameAccount='',CustomerConfirmName='',CompanyMasterConfirmName='',GrantLicenseNo='',GrantDate=null,Remark='',BPMHouseName='',BPMCustomerName='',BPMCustomerPhone='',FileSubject='',FileFullName='' where TaskID=@TaskID";

            ParameterList hs = new ParameterList();
            hs.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            hs.addParameter("@State", SqlDbType.Int, 0, State);
            ReturnCode rtn = DataSource.Execute(strSQL, hs); //数据库查询操作。
            return rtn;
        }

        /// <summary>
        /// 装修验收后修改房屋状态
        /// </summary>
        /// <param name="processState"></param>
        /// <param name="houseID"></param>
        /// <param name="userID"></param>
        /// <param name="subConn"></param>
        /// <returns></returns>
        public ReturnCode UpdateCheckedByFlow(string processState, long houseID, long userID, string subConn = "")
        {
            ReturnCode nRc = new ReturnCode();

            // Only state "1" proceeds. Anything else returns Code -1 with the reason in Summary
            // and does no database work.
            if (processState != "1")
            {
                nRc.Code = -1;
                nRc.Summary = "装修状态不是已审批";
                return nRc;
            }

            //-----------------修改房间状态
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("");
            strSql.AppendLine("declare @NewRoomStatus varchar(10),@OldRoomStatus  varchar(10)");
            strSql.AppendLine("select @OldRoomStatus=a.RoomStatus from CRM_RoomInfo a  with(nolock) where HouseID=@HouseID");
            // The third character becomes '3', the same code the batch writers use for states 1
            // and 2, so '1200000000' becomes '1230000000'. With no room row, both variables stay
            // null.
            strSql.AppendLine("set @NewRoomStatus=Left(@OldRoomStatus,2)+'3'+substring(@OldRoomStatus,4,10)");
            strSql.AppendLine("");
            strSql.AppendLine("insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate)");
            strSql.AppendLine("select HouseID,'装修更新',@OldRoomStatus,@NewRoomStatus,getdate(),@UserID,getdate() from CRM_RoomInfo with(nolock) where HouseID=@HouseID");
            strSql.AppendLine("");
            // The history insert reads from CRM_RoomInfo, so it adds nothing when there is no room
            // row, and the update skips a null new code. The acting user is logged, and getdate()
            // serves as the subject date.
            strSql.AppendLine("update CRM_RoomInfo set RoomStatus=@NewRoomStatus where HouseID=@HouseID and @NewRoomStatus Is not null ");

            ParameterList hs = new ParameterList();
            hs.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            hs.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rtn = new ReturnCode();
            // A non-empty subConn is used as given; otherwise the default connection runs the
            // batch.
            if (!string.IsNullOrEmpty(subConn))
            {
                SqlConnection conn = new SqlConnection(subConn);
                rtn = DataSource.Execute(conn, strSql.ToString(), hs); //数据库查询操作。
            }
            else
            {
                rtn = DataSource.Execute(strSql.ToString(), hs); //数据库查询操作。
            }
            return rtn;
        }

        /// <summary>
        /// 根据条件查询装修信息
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable Query(string condition)
        {
            // condition is appended after WHERE 1=1 as raw SQL, so it must begin with " and". The
            // ReturnCode is not checked.
            string strSQL = "select a.*,b.HouseName from Wygl_Tenement_FitmentMaster a with(nolock) left join crm_houseInfo b with(nolock) on a.HouseID=b.ID where 1=1 " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询装修表格【装修】
        /// </summary>
        /// <param name="HouseID"></param>        
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindFitmentReport(string HouseID, string Condition)
        {
            try
            {

                string withTenantHouseQuery = string.Empty;
                // The house set is chosen by the same rules as FindFitment: an id list rooted
                // subtree, or the operator's houses for empty or "0".
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                    ) ", SqlIDList(HouseID));
                }
                else
                {
                    withTenantHouseQuery = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", COSystemLib.Ado.SystemUsers.UserID);
                }
                // The query starts from the house set with a LEFT JOIN, and the isDelete test
                // reads y, which is joined through a.HouseID. Houses without a record therefore
                // pass with null record columns, so the report lists them too. RowIndex numbers
                // rows by y.OrderStr. InOutNum counts Wygl_Tenement_FitmentTeamDetail rows per
                // record and is null when there are none. Dates use the same 1990 to 2100 window
                // as FindFitment.
                string strSQL = string.Format(@"{0}
                    select row_number() over (Order by y.OrderStr) RowIndex,a.FitmentID,a.AskFitment,
                 b.CustomerName CustomerName,
                 case when a.ApplyDate >'2100-01-01' or a.ApplyDate <'1990-01-01' or isnull(a.ApplyDate,'')=''  then '' else  convert(varchar(10),a.ApplyDate,126) end ApplyDate,
                 case when a.BeginDate >'2100-01-01' or a.BeginDate <'1990-01-01' or isnull(a.BeginDate,'')=''  then '' else  convert(varchar(10),a.BeginDate,126) end BeginDate,
                 case when a.AuditDate >'2100-01-01' or a.AuditDate <'1990-01-01' or isnull(a.AuditDate,'')=''  then '' else  convert(varchar(10),a.AuditDate,126) end AuditDate,
                 case when a.EndDate >'2100-01-01' or a.EndDate <'1990-01-01' or isnull(a.EndDate,'')=''  then '' else  convert(varchar(10),a.EndDate,126) end EndDate,
                 case when a.CheckDate >'2100-01-01' or a.CheckDate <'1990-01-01' or isnull(a.CheckDate,'')=''  then '' else  convert(varchar(10),a.CheckDate,126) end CheckDate,
                 isnull(y.HouseName,'') HouseName ,
                 case a.ProcessState when '0' then '未审批' when '1' then '已审批' 
                 when '2' then '已缴费' when '3' then '已入场' when '4' then '已取消' when '5'then '已完成'  when '6'then '审批中' else '未审批' end ProcessStateName, 
                 A.CompanyMaster TakeChargeByName,'' ApproveByName,'' CheckByName,a.CompanyID CompanyName,
                 convert(decimal(10,2),c.FloorSpace) as FloorSpace,convert(decimal(10,2),c.ChargeArea) as ChargeArea,
                 se.UserName,a.CheckRemark,a.CompanyID CompanyName,a.CompanyMasterPhone ,
                 ft.InOutNum 
                 From w_House T 
                Left Join Wygl_Tenement_FitmentMaster a with(nolock) ON T.ID=A.HouseID
                left join Wygl_Tenement_CustomerInfo b with(nolock)on a.CustomerID = b.ID 
                left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
                left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
                left join System_Users se with(nolock) on a.TakeChargeBy = se.UserID 
                left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and  d.TenementStatus='1'               
               left join (
                select d.MasterID,COUNT(1) as InOutNum from w_House T 
                Left Join Wygl_Tenement_FitmentMaster a with(nolock) ON T.ID=A.HouseID 
                left join Wygl_Tenement_FitmentTeamDetail d with(nolock) on a.ID=d.MasterID
                where d.id>0 group by d.MasterID
                ) ft on ft.MasterID=a.ID 
                where  Isnull(y.isDelete,0)=0 ", withTenantHouseQuery);
                // Condition is appended after the isDelete test and before the ORDER BY.
                strSQL = strSQL + Condition;
                strSQL = strSQL + " Order by y.OrderStr \r\n";
                DataTable dt = new DataTable();
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取装修资料清单的参数值
        /// </summary>
        /// <returns></returns>
        public DataTable GetFitmentFileList()
        {
            try
            {
                DataTable dt = new DataTable();
                // Returns the configured values of one parameter type as value and display-name
                // pairs, in OrderID order.
                string strSQL = @"select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID ='30252520' order by OrderID ";
                ReturnCode Rc = DataSource.Query(strSQL, null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 装修的检查跟进
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetFitmentFollow(string condition)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder strSQL = new StringBuilder();
                // Lists the check details flagged IsReorganize 1, with item text and checker name.
                // When the latest follow-up has FollowStatus 1, Status shows its date as
                // yyyy-mm-dd followed by the finished label. No follow-up, or any other status,
                // gives the unfinished label.
                strSQL.AppendLine(" select a.id, c.ItemContent,d.UserName,a.CheckDate,case when  isnull(b.FollowStatus,0)=1 then CONVERT( varchar(10) ,b.FollowDate,120) +'完成' else '未完成' end Status  from Wygl_Tenement_FitmentCheckDetail a with(nolock) ");
                // row_number partitioned by FitmentCheckDetailID and ordered by FollowDate
                // descending keeps rn 1, the latest follow-up per detail, so older follow-ups add
                // no rows.
                strSQL.AppendLine(" left join (select t.* from(select a.*,row_number() over (partition by a.FitmentCheckDetailID  order by a.FollowDate desc) rn from Wygl_Tenement_FitmentFollow a with(nolock) ) t where rn=1 ) b on a.id=b.FitmentCheckDetailID ");
                strSQL.AppendLine(" left join Wygl_Tenement_FitmentCheckItem c with(nolock) on a.FitmentCheckItemID=c.ID ");
                strSQL.AppendLine(" left join System_Users d with(nolock) on d.UserID=a.CheckBy ");
                // condition goes after the IsReorganize test and must begin with " and".
                strSQL.AppendLine(" where a.IsReorganize=1 " + condition);

                ReturnCode Rc = DataSource.Query(strSQL.ToString(), null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 装修的违建列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="houseIDs"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetFitmentIllegalList(int pageSize, int currentPage, string houseIDs, string condition, string orderby, out int totalCount)
        {
            // Paging, filtering and ordering all happen in
            // Wygl_Tenement_FitmentIllegal_GetByQuery; houseIDs is sent as NVARCHAR(MAX).
            ParameterList hs = new ParameterList();
            hs.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            hs.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            hs.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition);
            hs.addParameter("@HouseIDs", SqlDbType.NVarChar, -1, houseIDs);
            hs.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode Rc = DataSource.RunProc("Wygl_Tenement_FitmentIllegal_GetByQuery", hs, ds);// 执行分页存储过程。
            // The procedure is expected to return two result sets: the page in the first, and the
            // total in the first cell of the second. The ReturnCode is not checked, so a failure
            // surfaces as an exception when ds.Tables[1] is read.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 跟进记录查询
        /// </summary>
        /// <param name="FitmentCheckDetailID"></param>
        /// <returns></returns>
        public DataTable GetFitmentFollowQuery(long FitmentCheckDetailID )
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder strSQL = new StringBuilder();
                // fileCount counts the System_File rows that share the follow-up's fileID.
                // FollowStatus 1 gives the solved label, and anything else, null included, gives
                // the unsolved one. The newest follow-ups come first.
                strSQL.AppendLine("  select a.*,b.UserName,case ISNULL(a.FollowStatus,0) when 1 then '已解决' else '未解决' end FollowStatusStr, ");
                strSQL.AppendLine(" (select COUNT(1) from System_File with(nolock) where FileID=a.fileID) fileCount ");
                strSQL.AppendLine("  from Wygl_Tenement_FitmentFollow a with(nolock)");
                strSQL.AppendLine("  left join System_Users b with(nolock) on a.FollowUserID=b.UserID ");
                strSQL.AppendLine(" where a.FitmentCheckDetailID =" + FitmentCheckDetailID);  
                strSQL.AppendLine(" order by a.FollowDate desc ");

                ReturnCode Rc = DataSource.Query(strSQL.ToString(), null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 编辑跟进情况
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <param name="appendSql"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id, string appendSql)
        {
            // Builds an UPDATE for one Wygl_Tenement_FitmentFollow row from column-name and value
            // pairs, then runs appendSql in the same batch.
            StringBuilder bSql = new StringBuilder();
            IDictionaryEnumerator Enu = ht.GetEnumerator();
            bSql.AppendLine("Update Wygl_Tenement_FitmentFollow Set");

            // i marks the first pair. It is bumped, without a comma, the first time, and every
            // later pair is preceded by a comma, so {A:1, B:2} gives [A]='1',[B]='2' in the
            // table's enumeration order.
            int i = 1;
            while (Enu.MoveNext()) // 循环取得名值对
            {
                if (i > 1)
                {
                    bSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Keys are bracketed as column names and used exactly as given.
                bSql.Append("[" + Enu.Key.ToString() + "]=");
                // A value whose text is empty or only spaces is written as Null. Other values are
                // quoted with their quotes doubled, so numbers are sent as text too. A null value
                // throws when ToString is called.
                if (!Enu.Value.ToString().Trim().Equals(""))
                {
                    bSql.Append("'" + Enu.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    bSql.Append("Null");
                }


            }
            // The header is already in the builder, so the WHERE is appended. With an empty table,
            // the statement has no assignments and the database rejects it.
            if (bSql.Length > 0)
            {
                bSql.AppendLine(" where ID=" + id);
            }
            // appendSql runs as raw SQL after the update, in the same batch.
            bSql.AppendLine(appendSql);
            ReturnCode rdc = DataSource.Execute(bSql.ToString(), null); //数据库查询操作。            
            return rdc;
        }

        /// <summary>
        /// 根据ID查询一条装修跟进的数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetFitmentFollowOne(long id)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder strSQL = new StringBuilder();
                // Returns every column of the follow-up with that id; the table is empty when
                // there is none.
                strSQL.AppendLine("  select * from  Wygl_Tenement_FitmentFollow with(nolock) where id= " + id);

                ReturnCode Rc = DataSource.Query(strSQL.ToString(), null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 查询房屋的状态
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetRoomStatus(long HouseID)
        {
            try
            {
                DataTable dt = new DataTable();
                StringBuilder strSQL = new StringBuilder();
                // Reads only the third RoomStatus character, the one the renovation writers in
                // this class set.
                strSQL.AppendLine(" select substring(RoomStatus,3,1) RoomStatus  from  Crm_RoomInfo with(nolock) where HouseID= " + HouseID);

                ReturnCode Rc = DataSource.Query(strSQL.ToString(), null, dt); // 数据库查询操作。
                if (Rc.Code < 0)  // 判断是否出现异常。
                {
                    throw new Exception(Rc.Message);
                }
                // Returns "" when no room row matches the house, or when more than one does.
                if (dt != null && dt.Rows.Count == 1)
                {
                    return dt.Rows[0][0].ToString();
                }
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
