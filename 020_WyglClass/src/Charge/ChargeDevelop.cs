/*
 * Reads and maintains prepaid ("develop") charges. Batch headers live in Wygl_Charge_DevelpCharge,
 * linked to System_DataImportBatch, and their detail rows live in Wygl_Charge_DevelpChargeDetail.
 * A detail row with ShouldDevelopID > 0 is a child that draws on the parent row it points to. Most
 * list methods build SQL text from '|'-separated condition strings, run one count query and then a
 * page query over the same ROW_NUMBER subquery, and return a DataTable. Delete and closing methods
 * first count the rows blocked by PreChargePaid or IsDayClosing, then act only on the rest. The
 * AddRestDevelop family loads remaining balances (ShouldCharge minus PreChargePaid), either by SQL
 * or from the Charge_DevelopWeChat procedure, and spends each balance across matching rows of a
 * caller's fee table by lowering ShouldPay row by row. One variant keeps the leftover balance in
 * the HTTP session between pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预交模式下，预交款项的后台数据处理类
    /// </summary>
    public class ChargeDevelop
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ChargeDevelop()
        {
            
        }

        #region 查询操作

        /// <summary>
        /// 根据预交批次号获取记录总数
        /// </summary>
        /// <param name="batchName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int GetTotalDevelopByBatchName(string batchName,string userID)
        {
            // The doubled quotes are undone first so the text can be escaped exactly once below.
            // The input must contain a '|', or BatchN[1] throws; for example "ABC|5" gives batch
            // name "ABC" and precinct "5".
            batchName = batchName.Replace("''", "'");
            string[] BatchN = batchName.Split('|');
            batchName = BatchN[0];
            string oPrecinctID = BatchN[1];

            #region 条件
            // Filters are appended as " and ..." fragments after a WHERE that already has a
            // condition, so each one can be added or skipped on its own.
            string strCondition = "";
            DataTable dt = new DataTable();

            if (!string.IsNullOrEmpty(batchName))
            {
                // The batch name becomes a LIKE '%...%' match with quotes doubled, so a partial
                // batch name still counts.
                strCondition = " and b.BatchName like '%" + batchName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(oPrecinctID))
            {
                // The precinct text is converted to a long before it is concatenated, so only a
                // number reaches the SQL; text that does not parse is left to CNullToInt64's own
                // fallback.
                strCondition += " and a.PrecinctID=" + PublicFuction.CNullToInt64(oPrecinctID);
            }
            #endregion



            // Counts only headers whose import batch has BatchType '1000', with the same joins and
            // filters as GetDevelopCharge, so the page count matches the rows that method lists.
            string strSql = @"select Count(a.ID) from Wygl_Charge_DevelpCharge a with(nolock) 
                           inner join System_DataImportBatch b with(nolock)
                           on a.BatchID=b.ID
                           where b.BatchType='1000'";

            strSql += strCondition;

           
            // The ReturnCode is not checked. A COUNT query always yields one row, so Rows[0][0] is
            // present when the query ran; if it failed, the empty table makes this line throw.
            COSystemLib.DataSource.Query(strSql, null, dt);

            return PublicFuction.CNullToInt(dt.Rows[0][0]);

        }


        /// <summary>
        /// 根据预交批次详细ID获取收费项目详细列表
        /// </summary>
        /// <param name="id">预交批次详细ID</param>
        /// <returns></returns>
        public DataTable GetDevelopDetailInfo(long id)
        {
            // The IDNumber comes from the individual record when one exists, otherwise from the
            // group licence, otherwise ''. The inner joins drop any detail row whose house,
            // precinct, customer, prepayment setting or parameter value (type '30353600') is
            // missing. {0} is filled with the WHERE clause below.
            string strSql = @"select a.ID,ROW_NUMBER() OVER(Order by a.ID ) AS RowId,c.HouseName PrecinctName,
b.HouseName,d.CustomerName,case when e.ID is not null then e.IDNumber when ginfo.ID is not null then ginfo.Licence else '' end as IDNumber,p.ParamValueName,f.PreSettingName,
a.ChargePaid,a.PreChargePaid,a.HouseID,a.PreSettingID 
from Wygl_Charge_DevelpChargeDetail a with(nolock) 
inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID
left join Wygl_Tenement_GroupInfo ginfo with(nolock) on ginfo.CustomerID=d.ID
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600' {0}";

            DataTable dt = new DataTable();

            // Only a non-cancelled row with this ID is returned, so a cancelled or unknown ID
            // gives an empty table rather than an error.
            strSql = string.Format(strSql, "where isnull(a.IsCanceled,0)=0 and a.ID="+id);

            COSystemLib.DataSource.Query(strSql,null, dt);

            return dt;
        }
        /// <summary>
        /// 获取批次下面的明细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int GetBatchDetailCount(string ID)
        {
            DataTable dt = new DataTable();
            // Counts the non-cancelled detail rows under one header; the header ID text is turned
            // into a long before it is concatenated.
            string strSql = "select Count(ID) from Wygl_Charge_DevelpChargeDetail where isnull(IsCanceled,0)=0 and DevelpChargeID=" + PublicFuction.CNullToInt64(ID);
            COSystemLib.DataSource.Query(strSql, null, dt);
            
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 获取批次
        /// </summary>
        /// <param name="dataFlag"></param>
        /// <param name="precinctName"></param>
        /// <param name="dBAccessID"></param>
        /// <returns></returns>
        public string GetBatchIDNew(string dataFlag, string precinctName, string dBAccessID)
        {
            //根据数据访问中间层ID获取连接串
            DBAccessPageUrl dBAccessPageUrl = new DBAccessPageUrl();
            // The connection string stored for the data-access ID is decrypted only when
            // dBAccessID > 0. Otherwise the default data source is used for every query below.
            string connString = dBAccessPageUrl.GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));

            ReturnCode rc = new ReturnCode();
            string ret = "";
            string type = "";
            // dataFlag "1000" gives prefix "S" and "1001" gives "P". Any other value leaves the
            // prefix empty, and the batch name then starts with "_".
            if (dataFlag == "1000")
                type = "S";
            if (dataFlag == "1001")
                type = "P";
            string strSql = "";
            int precinctid = 0;
            // A precinct argument that parses as a non-zero int is treated as a house ID; anything
            // else, including "0", is looked up by house name.
            int.TryParse(precinctName, out precinctid);
            if (precinctid == 0)
            {
                // Only ResKind '1' rows are matched, and the quotes in the name are doubled before
                // it goes into the literal.
                strSql = "select ResID from Crm_HouseInfo with(nolock) where ResKind='1' and HouseName='" + (precinctName ?? "").Replace("'", "''") + "'";
            }
            else
            {
                strSql = "select ResID from Crm_HouseInfo with(nolock) where ResKind='1' and ID='" + precinctName + "'";
            }


            DataTable dt = new DataTable();
            // The same two-way choice is repeated for each of the three queries: a new
            // SqlConnection on the decrypted string when an access ID is given, else the shared
            // data source.
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = COSystemLib.DataSource.Query(sqlConnection, strSql, null, dt);
            }
            else
            {
                rc = COSystemLib.DataSource.Query(strSql, null, dt);
            }

            // A negative return code becomes an exception that carries the data layer's summary,
            // so callers never receive a half-built batch name.
            if (rc.Code < 0)
            {
                throw (new Exception(rc.Summary));
            }
            // Takes the ResID of the first matching precinct. If no precinct matches, Rows[0]
            // throws.
            string resid = PublicFuction.CNullToStr(dt.Rows[0][0]);
            // Counts the batches with the same one-letter prefix whose Operdate is on or after
            // today. This decides whether today's sequence starts fresh.
            strSql = "select isnull(Count(*),0) from System_DataImportBatch with(nolock) where left(BatchName,1)='" + type + "' and  Operdate>='" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
            dt = new DataTable();
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = COSystemLib.DataSource.Query(sqlConnection, strSql, null, dt);
            }
            else
            {
                rc = COSystemLib.DataSource.Query(strSql, null, dt);
            }

            if (rc.Code < 0)
            {
                throw (new Exception(rc.Summary));
            }
            // When no batch with this prefix exists yet today, the sequence starts at 0001, giving
            // prefix_resid_yyyyMMdd_0001.
            if (dt == null || dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                type = type + "_" + resid + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_0001";
            }
            else
            {
                // Takes the largest last-four-characters text among today's batches. Because the
                // suffix is always zero-padded to four digits, text order equals numeric order.
                strSql = "select MAX(Right(BatchName,4)) from System_DataImportBatch with(nolock) where left(BatchName,1)='" + type + "' and Operdate>='" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
                dt = new DataTable();
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                    rc = COSystemLib.DataSource.Query(sqlConnection, strSql, null, dt);
                }
                else
                {
                    rc = COSystemLib.DataSource.Query(strSql, null, dt);
                }

                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Summary));
                }
                // The largest suffix plus one is padded back to four digits; for example "0007"
                // parses to 7 and becomes "0008". int.Parse throws if the suffix is not numeric.
                type = type + "_" + resid + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_" + (int.Parse(dt.Rows[0][0].ToString()) + 1).ToString("0000");

            }
            return type;
        }
        /// <summary>
        /// 获取预缴主单列表
        /// </summary>
        /// <param name="batchName">批次号|管理处ID</param>
        /// <returns></returns>
        public DataTable GetDevelopCharge(int PageSize, int CurrentPage, string batchName,string userID)
        {
            // Same "batch name|precinct ID" parsing as GetTotalDevelopByBatchName; the input must
            // contain a '|'.
            batchName = batchName.Replace("''", "'");
            string[] BatchN = batchName.Split('|');
            batchName = BatchN[0];
            string oPrecinctID = BatchN[1];

            #region 条件
            string strCondition = "";
            DataTable dt = new DataTable();

            if (!string.IsNullOrEmpty(batchName))
            {
                strCondition = " and b.BatchName like '%" + batchName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(oPrecinctID))
            {
                strCondition += " and a.PrecinctID=" + PublicFuction.CNullToInt64(oPrecinctID);
            }
            #endregion
            // ActualShouldCharge sums the non-cancelled details by header ID, while
            // ActualChargePaid and ActualPreChargePaid sum them by the header's BatchID. Rows are
            // numbered by header ID for paging.
            string strSql = @"select * from (select a.*,c.HouseName,b.BatchName as DevelopBatchName,ROW_NUMBER() OVER(Order by a.ID ) AS RowId,
                           (select SUM(ShouldCharge) from Wygl_Charge_DevelpChargeDetail with(nolock)  where isnull(IsCanceled,0)=0 and DevelpChargeID=a.ID) as ActualShouldCharge,
                           (select Sum(ChargePaid) from Wygl_Charge_DevelpChargeDetail with(nolock)    where isnull(IsCanceled,0)=0 and BatchID=a.BatchID) as ActualChargePaid,
                           (select Sum(PreChargePaid) from Wygl_Charge_DevelpChargeDetail with(nolock) where isnull(IsCanceled,0)=0 and BatchID=a.BatchID) as ActualPreChargePaid 
                           from Wygl_Charge_DevelpCharge a with(nolock)
                           inner join System_DataImportBatch b with(nolock)
                           on a.BatchID=b.ID 
                           inner join CRM_HouseInfo c with(nolock)
                           on c.ID=a.PrecinctID
                           where b.BatchType='1000' {0}
                           ) as kb
                           where kb.RowId>{1} and kb.RowId<={2}";

          
           // CurrentPage is zero-based. With page 2 and size 20, the rows kept have RowId 41 to
           // 60.
           strSql = string.Format(strSql, strCondition, (CurrentPage * PageSize), (CurrentPage + 1) * PageSize);

           COSystemLib.DataSource.Query(strSql, null, dt);

            return dt;
        }
        /// <summary>
        /// 获取预缴的明细列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetDevelopChargeDetail(int PageSize, int CurrentPage, string Condition, string id,ref int total)
        {
            // Condition parts: 0 is the house name, 1 the customer name and 4 the ChargeBatchID,
            // so at least five '|'-separated parts are needed or the index throws.
            Condition = Condition.Replace("''", "'");
            string[] Conditions = Condition.Split('|');
            #region 条件
            string strCondition = "";
            string strPrecincInsertSql = "";
            DataTable dt = new DataTable();
            if (!string.IsNullOrEmpty(Conditions[0]))
            {
                strCondition += " and b.HouseName like '%" + Conditions[0].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Conditions[1]))
            {
                strCondition += " and d.CustomerName like '%" + Conditions[1].Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrEmpty(Conditions[4]))
            {
                // This ChargeBatchID filter goes only into the HasChargePaid subquery. It narrows
                // which child payments are summed, not which rows are listed.
                strPrecincInsertSql += " and ChargeBatchID=" + PublicFuction.CNullToInt64(Conditions[4]) + "";
            }
            #endregion
            // strSql1 is the shared FROM subquery. Prefixing it with the count select or with
            // "select *" keeps the total and the page built over the same rows.
            string strSql2 = "select Count(ID) ";
            // For each parent row, HasChargePaid and HasPreChargePaid sum the non-cancelled child
            // rows that point at it. OperatorDate comes from the child with the latest UpdateDate.
            string strSql1 = @"from (select a.ID,ROW_NUMBER() OVER(Order by a.ID ) AS RowId,c.HouseName PrecinctName,b.HouseName,d.CustomerName,case when e.ID is not null then e.IDNumber when ginfo.ID is not null then ginfo.Licence else '' end as IDNumber,p.ParamValueName,f.PreSettingName,
a.ShouldCharge,(select Sum(ChargePaid) from Wygl_Charge_DevelpChargeDetail where isnull(IsCanceled,0)=0 and ShouldDevelopID=a.ID " + strPrecincInsertSql+ @") as HasChargePaid,(select Sum(PreChargePaid) from Wygl_Charge_DevelpChargeDetail where isnull(IsCanceled,0)=0 and ShouldDevelopID=a.ID) as HasPreChargePaid,(select TOP 1 OperatorDate from Wygl_Charge_DevelpChargeDetail with(nolock) where isnull(IsCanceled,0)=0 and ShouldDevelopID=a.ID ORDER BY UpdateDate desc )  as OperatorDate,a.IsFrozen  
from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c with(nolock) on c.ID=a.PrecinctID 
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID 
left join Wygl_Tenement_GroupInfo ginfo with(nolock) on ginfo.CustomerID=d.ID
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
where DevelpChargeID=" + PublicFuction.CNullToInt64(id) + @"" + strCondition + ") as kb ";

            COSystemLib.DataSource.Query(strSql2 + strSql1,null, dt);
            // The total is returned through the ref parameter before the page query runs. The page
            // query re-reads the data, so the two can differ if rows change in between.
            total = PublicFuction.CStrToInt(dt.Rows[0][0].ToString());

            // The same zero-based paging as GetDevelopCharge: page p of size s keeps RowId in
            // (p*s, (p+1)*s].
            string strSql = @"
where kb.RowId>" + (CurrentPage * PageSize) + @" and kb.RowId<=" + ((CurrentPage + 1) * PageSize) + @"";

          
            dt = new DataTable();
            COSystemLib.DataSource.Query("select * " + strSql1 + strSql,null, dt);

            return dt;
        }

        /// <summary>
        /// Deletes the unpaid, unclosed child detail rows that match the filters, and reports how
        /// many matches were kept. Condition parts: 0 house name, 1 customer name, 2 ChargeBatchID,
        /// 3 comma list of house IDs; the input needs at least four parts.
        /// </summary>
        public string DelBatchAll(string Condition)
        {
            try
            {
                // Doubled quotes are undone so that the name filters below can escape them once.
                Condition = Condition.Replace("''", "'");
                string strCondition = "";
                string strSqlHouseID = "";
                string strPrecincInsertSql = "";
                DataTable dt = new DataTable();
                string[] Conditions = Condition.Split('|');
                if (!string.IsNullOrEmpty(Conditions[0]))
                {
                    strCondition += " and b.HouseName like '%" + Conditions[0].Replace("'", "''") + "%'";
                }
                if (!string.IsNullOrEmpty(Conditions[1]))
                {
                    strCondition += " and d.CustomerName like '%" + Conditions[1].Replace("'", "''") + "%'";
                }

                if (!string.IsNullOrEmpty(Conditions[2]))
                {
                    strCondition += " and a.ChargeBatchID=" + PublicFuction.CNullToInt64(Conditions[2]) + "";
                }


                // An empty list or "0" means no house filter. Otherwise each listed house and all
                // of its descendants through ParentID are collected by a recursive CTE.
                if (!string.IsNullOrEmpty(Conditions[3])&&Conditions[3]!="0")
                {
                    strSqlHouseID = @";with cte as (
	select ID FROM CRM_HouseInfo WITH(NOLOCK) where ID in({0})
	union all
	select a.ID from CRM_HouseInfo a WITH(NOLOCK)
	inner join cte b ON a.ParentID=b.ID
)
";
                    // Each listed ID is converted to a long and empty entries are dropped; for
                    // example "3,,7" becomes "3,7".
                    strSqlHouseID = string.Format(strSqlHouseID, string.Join(",", Array.ConvertAll(Conditions[3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString())));
                    // The CTE join restricts details to those houses. It is spliced into both the
                    // count and the delete so they see the same rows.
                    strPrecincInsertSql = strPrecincInsertSql + " INNER JOIN cte cc ON cc.ID = a.HouseID ";
                }


                // Counts matching child rows that cannot be deleted: those with PreChargePaid > 0
                // or already day-closed. The CTE text goes in front because a WITH applies only to
                // the statement right after it.
                string  strSql = strSqlHouseID + @" select Count(ID) from Wygl_Charge_DevelpChargeDetail where ID in (select a.ID from Wygl_Charge_DevelpChargeDetail a with(nolock)
inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c on c.ID=a.PrecinctID
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID "
+strPrecincInsertSql+ @"inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
where isnull(a.IsCanceled,0)=0 and (isnull(a.PreChargePaid,0)>0  or isnull(a.IsDayClosing,0)=1) and isnull(a.ShouldDevelopID,0)>0 " + strCondition + @" )";

                COSystemLib.DataSource.Query(strSql, null, dt);
                // wfcount is the number of kept rows reported back; it does not limit the delete.
                int wfcount = PublicFuction.CNullToInt( dt.Rows[0][0]);

                // Deletes the complement of the count above: child rows with no PreChargePaid that
                // are not day-closed. Parent rows (ShouldDevelopID 0) are never touched.
                strSql = @" delete from Wygl_Charge_DevelpChargeDetail where ID in (select a.ID from Wygl_Charge_DevelpChargeDetail a with(nolock)
inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c on c.ID=a.PrecinctID
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID "
+ strPrecincInsertSql + @"inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
where isnull(IsCanceled,0)=0 and isnull(a.PreChargePaid,0)=0 and isnull(a.ShouldDevelopID,0)>0 and isnull(a.IsDayClosing,0)=0 " + strCondition + @" )";

                // The CTE prefix must be prepended again, because the delete is a separate batch
                // from the count.
                COSystemLib.DataSource.Execute(strSqlHouseID + strSql);

                // A non-zero blocked count is still reported as a success with a failure tally;
                // for example 3 kept rows yields a message naming 3.
                if (wfcount > 0)
                {
                    return "执行成功：本次操作失败："+ wfcount + "条\r\n失败原因：地产支付已存在兑现记录或已交账";
                }
                return "执行成功";
            }
            catch (Exception ex)
            {
                // Errors come back as the exception text instead of being thrown, so callers must
                // compare the returned string to tell success from failure.
                return ex.Message;
            }
        }
        /// <summary>
        /// 获取预缴的明细列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetDevelopPaidChargeDetail(int PageSize, int CurrentPage, string Condition, ref int total)
        {
            // Needs nine '|'-separated parts: 0 house name, 1 customer, 2 ChargeBatchID, 3 house
            // ID list, 4 detail ID list, 5 house, 6 customer ID, 7 setting ID, 8 closing states.
            Condition = Condition.Replace("''", "'");
            #region 条件
            string strCondition = "";
            string strSqlHouseID = "";
            string strPrecincInsertSql = "";
            DataTable dt = new DataTable();
            string[] Conditions = Condition.Split('|');
            if (!string.IsNullOrEmpty(Conditions[0]))
            {
                strCondition += " and b.HouseName like '%" + Conditions[0].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Conditions[1]))
            {
                strCondition += " and d.CustomerName like '%" + Conditions[1].Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrEmpty(Conditions[2]))
            {
                strCondition += " and a.ChargeBatChID=" + PublicFuction.CNullToInt64(Conditions[2]) + "";
            }


            // As in DelBatchAll, a non-empty house list other than "0" is expanded to all
            // descendant houses by the recursive CTE.
            if (!string.IsNullOrEmpty(Conditions[3]) && Conditions[3] != "0")
            {
                strSqlHouseID = @";with cte as (
	select ID FROM CRM_HouseInfo WITH(NOLOCK) where ID in({0})
	union all
	select a.ID from CRM_HouseInfo a WITH(NOLOCK)
	inner join cte b ON a.ParentID=b.ID
)
";
                strSqlHouseID = string.Format(strSqlHouseID, string.Join(",", Array.ConvertAll(Conditions[3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString())));
                strPrecincInsertSql = strPrecincInsertSql + " INNER JOIN cte cc ON cc.ID = a.HouseID ";
            }

            string strID = Conditions[4];
            // Leading and trailing commas are stripped first, so ",12,15," becomes "12,15"; each
            // ID is then turned into a long before it goes into the IN list.
            strID = strID.Trim(new char[] { ',' });
            if (!string.IsNullOrEmpty(strID))
            {
                strCondition += " and a.ID in(" + string.Join(",", Array.ConvertAll(strID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString())) + ")";
            }

            string strHouseID = Conditions[5];
            string strCustomerID = Conditions[6];
            string strPreSettingID = Conditions[7];
            string strIsCloseAccount = Conditions[8];

            if (!string.IsNullOrEmpty(strHouseID))
            {
                strCondition += " and a.HouseID=" + PublicFuction.CNullToInt64(strHouseID) + "";
            }

            if (!string.IsNullOrEmpty(strCustomerID))
            {
                strCondition += " and a.CustomerID=" + PublicFuction.CNullToInt64(strCustomerID) + "";
            }

            if (!string.IsNullOrEmpty(strPreSettingID))
            {
                strCondition += " and a.PreSettingID=" + PublicFuction.CNullToInt64(strPreSettingID) + "";
            }

            // Part 8 is a comma list of the IsDayClosing values to keep, checked through
            // f_splitstr; for example "0,1" keeps both states and "1" keeps closed rows only. A
            // bare "," switches the filter off.
            if (strIsCloseAccount != ",")
            {
                strCondition += " and isnull(a.IsDayClosing,0) in(select F1 from dbo.f_splitstr('" + strIsCloseAccount.Replace("'", "''") + "',','))";
            }

            #endregion
            // The CTE prefix is placed before both the count and the page query, because each runs
            // as its own batch.
            string strSql2 = strSqlHouseID+"select Count(ID) ";
            // Lists only non-cancelled child rows (ShouldDevelopID > 0) with their own paid
            // amounts, numbered by PreSettingID for paging.
            string strSql1 = @"from (select a.ID,isnull(a.ShouldDevelopID,0) as ShouldDevelopID,a.IsDayClosing,ROW_NUMBER() OVER(Order by a.PreSettingID ) AS RowId,c.HouseName PrecinctName,b.HouseName,d.CustomerName,case when e.ID is not null then e.IDNumber when ginfo.ID is not null then ginfo.Licence else '' end as IDNumber,p.ParamValueName,f.PreSettingName,
a.ShouldCharge,a.ChargePaid HasChargePaid,a.PreChargePaid as HasPreChargePaid,a.OperatorDate,a.IsFrozen 
from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c WITH(NOLOCK)  on c.ID=a.PrecinctID 
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID 
left join Wygl_Tenement_GroupInfo ginfo with(nolock) on ginfo.CustomerID=d.ID "+strPrecincInsertSql+ @"
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
where isnull(a.IsCanceled,0)=0 and isnull(a.ShouldDevelopID,0)>0 " + strCondition + @") as kb ";

            COSystemLib.DataSource.Query(strSql2 + strSql1,null, dt);
            total = PublicFuction.CStrToInt(dt.Rows[0][0].ToString());

            string strSql = @"
where kb.RowId>" + (CurrentPage * PageSize) + @" and kb.RowId<=" + ((CurrentPage + 1) * PageSize) + @"";

            dt = new DataTable();
            COSystemLib.DataSource.Query(strSqlHouseID+ "select * " + strSql1 + strSql ,null, dt);

            return dt;
        }

        /// <summary>
        /// 获取预缴的明细列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetDevelopPaidChargeDetailSum(int PageSize, int CurrentPage, string Condition, ref int total)
        {
            // Uses only parts 0 to 3 of the condition: house name, customer name, ChargeBatchID
            // and house ID list.
            Condition = Condition.Replace("''", "'");
            #region 条件
            string strCondition = "";
            string strSqlHouseID = "";
            string strPrecincInsertSql = "";
            DataTable dt = new DataTable();
            string[] Conditions = Condition.Split('|');
            if (!string.IsNullOrEmpty(Conditions[0]))
            {
                strCondition += " and b.HouseName like '%" + Conditions[0].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Conditions[1]))
            {
                strCondition += " and d.CustomerName like '%" + Conditions[1].Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrEmpty(Conditions[2]))
            {
                strCondition += " and a.ChargeBatchID=" + PublicFuction.CNullToInt64(Conditions[2]) + "";
            }


            if (!string.IsNullOrEmpty(Conditions[3]) && Conditions[3] != "0")
            {
                strSqlHouseID = @";with cte as (
	select ID FROM CRM_HouseInfo WITH(NOLOCK) where ID in({0})
	union all
	select a.ID from CRM_HouseInfo a WITH(NOLOCK)
	inner join cte b ON a.ParentID=b.ID
)
";
                strSqlHouseID = string.Format(strSqlHouseID, string.Join(",", Array.ConvertAll(Conditions[3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString())));
                strPrecincInsertSql = strPrecincInsertSql + " INNER JOIN cte cc ON cc.ID = a.HouseID ";
            }
            #endregion

            string strSql2 = strSqlHouseID + "select Count(ID) ";
            // This grouped subquery is used only for counting. It yields one row per house,
            // customer, setting, develop type and precinct. {0} takes the CTE join and {1} the
            // filters.
            string strSql1 = @"from (select ROW_NUMBER()over(order by f.ID) as RowID,
a.HouseID,a.PreSettingID,a.CustomerID,a.PrecinctID,a.DevelopType, 
c.HouseName PrecinctName,b.HouseName,d.CustomerName,e.IDNumber,p.ParamValueName,
f.PreSettingName,f.ID,sum(a.ShouldCharge) as ShouldCharge,sum(a.ChargePaid) as ChargePaid,
sum(PreChargePaid) as HasChargePaid,sum(a.PreChargePaid) as HasPreChargePaid 
from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c on c.ID=a.PrecinctID 
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID 
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) 
on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
{0}  
where isnull(a.IsCanceled,0)=0
{1}
Group by a.HouseID,a.CustomerID,a.PreSettingID,a.DevelopType,a.PrecinctID,c.HouseName,b.HouseName,d.CustomerName,e.IDNumber,p.ParamValueName,
f.PreSettingName,f.ID) kb";
            // The page query regroups the same keys. Its ShouldCharge is recomputed from rows with
            // no BatchID, and IDS joins the matching child detail IDs through FOR XML PATH('')
            // into a comma-ended list such as "12,15,". {2} receives the RowId paging filter.
            string strSql = @"select *,(select Sum(ShouldCharge) from Wygl_Charge_DevelpChargeDetail a with(nolock) where a.HouseID=kb2.HouseID and PreSettingID=kb2.PreSettingID and CustomerID=kb2.CustomerID and 
DevelopType=kb2.DevelopType and isnull(BatchID,0)=0
 ) as ShouldCharge,(SELECT CONVERT(varchar(250),a.ID)+',' FROM Wygl_Charge_DevelpChargeDetail a with(nolock)
inner join Wygl_Charge_DevelpChargeDetail wa1 with(nolock) on a.ShouldDevelopID=wa1.ID
  inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c on c.ID=a.PrecinctID 
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID 
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) 
on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
  WHERE a.PrecinctID=kb2.PrecinctID and a.HouseID=kb2.HouseID and a.CustomerID=kb2.CustomerID and a.PreSettingID=kb2.PreSettingID and a.DevelopType=kb2.DevelopType
and isnull(a.ShouldDevelopID,0)>0
   {1}
  FOR XML PATH('')) AS IDS from (select * from (select ROW_NUMBER()over(order by f.ID) as RowID, 
a.HouseID,a.PreSettingID,a.CustomerID,a.PrecinctID,a.DevelopType,c.HouseName PrecinctName,b.HouseName,d.CustomerName,case when e.ID is not null then e.IDNumber when ginfo.ID is not null then ginfo.Licence else '' end as IDNumber,p.ParamValueName,
f.PreSettingName,f.ID,sum(a.ShouldCharge) as ShouldCharge2,sum(a.ChargePaid) as ChargePaid,
sum(ChargePaid) as HasChargePaid,sum(a.PreChargePaid) as HasPreChargePaid 
from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
inner join Crm_HouseInfo c on c.ID=a.PrecinctID 
inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID 
left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID
left join Wygl_Tenement_GroupInfo ginfo with(nolock) on ginfo.CustomerID=d.ID 
inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID 
inner join System_ParamValue p with(nolock) 
on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600'
{0}  
where isnull(a.IsCanceled,0)=0
{1}
Group by a.HouseID,c.HouseName,a.CustomerID,a.PreSettingID,a.DevelopType,a.PrecinctID,b.HouseName,d.CustomerName,case when e.ID is not null then e.IDNumber when ginfo.ID is not null then ginfo.Licence else '' end,d.CustomerName,p.ParamValueName,
f.PreSettingName,f.ID) kb
{2}
)kb2";

            // Fills the count subquery's placeholders with the CTE join and the filter text.
            strSql1 = string.Format(strSql1, strPrecincInsertSql, strCondition);


            // The paging filter is built separately because it goes inside the page query's {2}
            // slot, around the inner numbered rows.
            string strSql3 = @"
where kb.RowId>" + (CurrentPage * PageSize) + @" and kb.RowId<=" + ((CurrentPage + 1) * PageSize) + @"";

            // The same join and filter text is used in the IDS subquery and in the grouped rows,
            // so the IDs listed belong to the groups shown.
            strSql = string.Format(strSql, strPrecincInsertSql, strCondition,strSql3);

            // Runs the count first and returns it by ref, then builds a new table for the page so
            // the count rows are not mixed into the result.
            COSystemLib.DataSource.Query(strSql2 + strSql1,null, dt);
            total = PublicFuction.CStrToInt(dt.Rows[0][0].ToString());

            dt = new DataTable();
            // The CTE prefix is added only here and in the count, because strSql itself starts at
            // SELECT.
            COSystemLib.DataSource.Query(strSqlHouseID + strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 更新关联缴费明细的FileID
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="FileID"></param>
        public void UpdateFileID(long ID, int FileID)
        {
            // Links a header row to an uploaded file by setting its FileID.
            string strSql = "update Wygl_Charge_DevelpCharge set FileID=" + FileID + " where ID=" + ID;
            COSystemLib.DataSource.Execute(strSql);
        }

        /// <summary>
        /// 根据ChargeID删除预缴批次
        /// </summary>
        /// <param name="ID"></param>
        public void DelPatchByID(long ID)
        {
            // Order matters. Unclosed details are deleted first, then the header's BatchID is read
            // before the header is deleted, and then that import batch is flagged cancelled.
            // Reading the ID after the delete would leave @BatchID null and update nothing.
            // Day-closed details stay in place.
            string strSql = "delete from Wygl_Charge_DevelpChargeDetail where DevelpChargeID=" + ID+@"  and isnull(IsDayClosing,0)=0 
declare @BatchID bigint 
select @BatchID=BatchID from Wygl_Charge_DevelpCharge with(nolock) where ID=" + ID + @"
delete from Wygl_Charge_DevelpCharge where ID=" + ID + @"
update System_DataImportBatch set IsCanceled=1 where ID=@BatchID";
            COSystemLib.DataSource.Execute(strSql);
        }
        /// <summary>
        /// 根据批次ID删除预缴批次
        /// </summary>
        /// <param name="BatchID"></param>
        public string DelPatchByBatchID(long BatchID)
        {
            string strSql = "";
            // The sum covers every detail of the batch, with no cancellation filter, and any
            // positive PreChargePaid blocks the whole delete.
            strSql = "select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail with(nolock) where ChargeBatchID=" + BatchID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);

            decimal PreChargePaid = PublicFuction.CNullToDec(dt.Rows[0][0]);
            if (PreChargePaid > 0)
            {
                return "存在已经预交结转的数据，无法删除批次";
            }
            // The same order as DelPatchByID. Unclosed details are removed, then the headers and
            // then the import batch, which is flagged cancelled rather than deleted. A return of
            // "100" marks success.
            strSql = "delete from Wygl_Charge_DevelpChargeDetail where ChargeBatchID=" + BatchID+ "  and isnull(IsDayClosing,0)=0 "+@"
delete from Wygl_Charge_DevelpCharge where BatchID=" + BatchID + @"
 update System_DataImportBatch set IsCanceled=1 where ID=" + BatchID;
            COSystemLib.DataSource.Execute(strSql);
            return "100";
        }
        /// <summary>
        /// 根据ID集合批量删除预缴记录
        /// </summary>
        /// <param name="ids"></param>
        public string DelByIds(string ids)
        {
            try
            {
                // intIDS counts the raw entries before conversion, so the reported total includes
                // entries that do not parse.
                int intIDS = ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
                // Each ID is turned into a long and empty entries are dropped, so ",5,,9" becomes
                // "5,9".
                ids = string.Join(",", Array.ConvertAll(ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString()));

                // Counts the child rows that are blocked by a PreChargePaid amount or day closing;
                // this count becomes the failure figure.
                string strSql = "select Count(ID) from Wygl_Charge_DevelpChargeDetail where ID in (" + ids + ") and isnull(IsCanceled,0)=0 and (isnull(PreChargePaid,0)>0  or isnull(IsDayClosing,0)=1) and isnull(ShouldDevelopID,0)>0";

                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strSql, null, dt);
                int wfcount = PublicFuction.CNullToInt(dt.Rows[0][0]);

                // Deletes the remaining child rows. Parent rows (ShouldDevelopID 0) in the list
                // are skipped by both statements.
                strSql = "delete from Wygl_Charge_DevelpChargeDetail where ID in(" + ids + ") and isnull(IsCanceled,0)=0 and isnull(PreChargePaid,0)=0 and isnull(ShouldDevelopID,0)>0 and isnull(IsDayClosing,0)=0";
                COSystemLib.DataSource.Execute(strSql);
                // Success is worked out as total minus blocked, not from the affected row count.
                // For example 5 IDs with 2 blocked reports 3 successes and 2 failures.
                return "本次执行总条数:"+intIDS+"\r\n成功:"+(intIDS- wfcount)+"\r\n失败:"+ wfcount+"\r\n失败原因可能是存在已兑金额或者已经交账";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 批量反交账
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string unClosingTypeByIds(string ids)
        {
            try
            {
                // IDs are converted to longs before joining, so only numbers reach the IN list. An
                // empty list produces "in()" and the error text is returned by the catch.
                ids = string.Join(",", Array.ConvertAll(ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString()));
                // Reopens the rows by clearing IsDayClosing and ClosingDate. Cancelled rows are
                // left as they are.
                string strSql = "update Wygl_Charge_DevelpChargeDetail set IsDayClosing=0,ClosingDate='' where ID in(" + ids+ ") and isnull(IsCanceled,0)=0";
                COSystemLib.DataSource.Execute(strSql);
                return "反交账成功";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 批量交账
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string ClosingTypeByIds(string ids,string closingDate)
        {
            try
            {
                // With no closing date given, today's date in yyyy-MM-dd is used.
                if (string.IsNullOrEmpty(closingDate)) closingDate = DateTime.Now.ToString("yyyy-MM-dd");
                ids = string.Join(",", Array.ConvertAll(ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString()));
                // Marks the rows closed with that date, with quotes in the date doubled. Cancelled
                // rows are skipped.
                string strSql = "update Wygl_Charge_DevelpChargeDetail set IsDayClosing=1,ClosingDate='" + closingDate.Replace("'", "''") + "' where ID in(" + ids + ") and isnull(IsCanceled,0)=0";
                COSystemLib.DataSource.Execute(strSql);
                return "交账成功";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 地产支付自动兑现
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">项目ID</param>
        /// <param name="CalcDate">计算日期范围(2015-06)</param>
        /// <param name="ResultBalance">返回结余金额</param>
        /// <param name="OperDate">补录日期</param>
        /// <returns></returns>
        public ReturnCode ChargeDevelopAuto(string CustomerID, string HouseID, string ChargeItemID, string CalcDate, out string ResultBalance, string OperDate,string IsAutoDelay,long DevelopDetailID)
        {
            // All failures, including the missing-session case, are caught and returned as Code
            // -999 with a translated message instead of being thrown.
            ReturnCode rc = new ReturnCode();
            DataTable dtResult = new DataTable();
            try
            {
                #region 参数
                // CalcDate must hold "start-end" separated by a single '-'. Each part is sent as
                // VarChar(8), and a string without '-' throws at index 1.
                string CalcStartDate = CalcDate.Split('-')[0];
                string CalcEndDate = CalcDate.Split('-')[1];
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 8, CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 8, CalcEndDate);
                // The procedure's @IsAutoDelay is always sent as 0.
                pl.addParameter("@IsAutoDelay", SqlDbType.TinyInt, 0, 0);
                pl.addParameter("@DevelopDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(DevelopDetailID));
                // The operator comes from Session["UserID"], so this method needs an active web
                // request with a logged-in session.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                // Combines the given operation date with the current time of day. Substring(11, 8)
                // of "yyyy-MM-dd HH:mm:ss" is "HH:mm:ss", so "<date> HH:mm:ss" is parsed.
                pl.addParameter("@OperDate", SqlDbType.DateTime, 0, Convert.ToDateTime(OperDate + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Substring(11, 8)));
                #endregion

                rc = COSystemLib.DataSource.RunProc("Charge_Calc_ChargeDevelopPaymentAuto", pl, dtResult);
                // The first cell of the procedure's result is reported as the remaining balance;
                // no rows gives "".
                if (dtResult != null && dtResult.Rows.Count > 0) ResultBalance = dtResult.Rows[0][0].ToString();
                else ResultBalance = "";
                // The parameter list is cleared only when the call succeeds.
                pl.clareParameters();
            }
            catch (Exception exce)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exce.Message);
                rc.Code = -999;
                ResultBalance = "";
            }
            return rc;
        }
        #endregion

        #region 地产支付取余额方法

        /// <summary>
        /// 地产支付取余额并返回新table
        /// </summary>
        /// <param name="dt">收费信息</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable AddRestDevelop(DataTable dt, string HouseID)
        {
            string strSql = "";

            // With a house list, the query covers those houses and all their descendants. Without
            // one, it covers every house.
            if (!string.IsNullOrEmpty(HouseID))
            {
                // Selects non-cancelled, non-frozen parent rows whose own ShouldCharge exceeds
                // their own PreChargePaid. The PreChargePaid returned, however, is the sum of
                // their non-cancelled, non-frozen children.
                strSql = @"
;WITH cte AS
   (
	SELECT ID,ParentID FROM dbo.CRM_HouseInfo with(nolock) WHERE ID IN(
		Select F1 From dbo.f_splitstr('{0}',',') 
	)
	UNION ALL
	SELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b with(nolock)
		INNER JOIN cte c ON b.ParentID = c.ID
    )
select a.ID,CustomerID,HouseID,b.ChargeItemID as ChargeItemID,Sum(isnull(ShouldCharge,0)) ShouldCharge,
(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail 
where ShouldDevelopID=a.ID and isnull(IsCanceled,0)=0 and isnull(IsFrozen,0)=0) PreChargePaid from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Wygl_Charge_PrePaymentSetting b with(nolock)
on a.PreSettingID=b.ID where HouseID in(select ID from cte) and isnull(a.IsCanceled,0)=0 and isnull(a.IsFrozen,0)=0
and ShouldCharge>PreChargePaid and isnull(a.ShouldDevelopID,0)=0 and isnull(IsFrozen,0)=0
group by CustomerID,HouseID,b.ChargeItemID,a.ID";
                strSql = string.Format(strSql, HouseID.Replace("'", "''"));
            }
            else
            {
                strSql = @"select a.ID,CustomerID,HouseID,b.ChargeItemID as ChargeItemID,Sum(isnull(ShouldCharge,0)) ShouldCharge,
(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail 
where ShouldDevelopID=a.ID and isnull(IsCanceled,0)=0 and isnull(IsFrozen,0)=0) PreChargePaid from Wygl_Charge_DevelpChargeDetail a with(nolock) 
inner join Wygl_Charge_PrePaymentSetting b with(nolock)
on a.PreSettingID=b.ID where isnull(a.IsCanceled,0)=0 and isnull(a.IsFrozen,0)=0
and ShouldCharge>PreChargePaid and isnull(ShouldDevelopID,0)=0 and isnull(IsFrozen,0)=0
group by CustomerID,HouseID,b.ChargeItemID,a.ID";
            }
            DataTable dt1 = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt1);

            foreach (DataRow dr in dt1.Rows)
            {
                // The balance left to spend is ShouldCharge minus what the children have used; for
                // example 1000 - 600 = 400.
                decimal Store = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = Store - PreChargePaid;
                // The customer filter is used only when the caller's table has a CustomerID
                // column. The table must also have HouseID and ShouldPay, plus ChargeItemID
                // whenever a balance carries items.
                bool isContainCust = dt.Columns.Contains("CustomerID");
                string where = "";
                if (isContainCust)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                // Builds " and ( ChargeItemID=1 or ChargeItemID=2 )" by trimming the last "or".
                // With no charge item, no item filter is added.
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }
                // Only the caller's rows for this balance's house are matched, in the order Select
                // returns them.
                DataRow[] rows = dt.Select("HouseID=" + nHouseID + where);
                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // Spends the balance greedily. With balance 500 and rows owing 200 and
                        // 400, the first becomes 0 (300 left) and the second becomes 100, and the
                        // loop stops. Balance left after the last row is dropped, and dt is
                        // changed in place.
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);

                        if (sum >= lp)
                        {
                            rows[i]["ShouldPay"] = 0;
                            sum = sum - lp;
                        }
                        else
                        {
                            rows[i]["ShouldPay"] = lp - sum;
                            sum = 0;
                            break;
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// The caller's table is annotated with oID (its original position) and oCalcStartDate.
        /// Adding these columns throws if the table already has them.
        /// </summary>
        public DataTable AddRestDevelop(DataTable dt, string HouseID, string CustomerID)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                dt.Columns.Add("oID", typeof(Int32));
                // oCalcStartDate is a typed DateTime copy used for sorting, since CalcStartDate
                // itself may not be typed as a date.
                if (dt.Columns.Contains("CalcStartDate"))
                {
                    dt.Columns.Add("oCalcStartDate", typeof(DateTime));
                }

                // 添加排序id列
                int t = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oID"] = t;
                    if (dt.Columns.Contains("CalcStartDate"))
                    {
                        dr["oCalcStartDate"] = PublicFuction.CNullToDate(dr["CalcStartDate"]);
                    }
                    t++;
                }
            }
            else
            {
                // A null or empty table is returned as is, before any columns are added.
                return dt;
            }
            // Sorting by start date makes the oldest fees use the balance first. ToTable builds a
            // new table, so from here the caller's own table is no longer changed.
            if (dt.Columns.Contains("CalcStartDate"))
            {
                // 按开始收费时间排序
                dt.DefaultView.Sort = "oCalcStartDate ASC";
                dt = dt.DefaultView.ToTable();
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            DataTable dt1 = new DataTable();
            // The Charge_DevelopWeChat procedure supplies the balance rows with ShouldCharge,
            // PreChargePaid, HouseID, CustomerID and ChargeItemID.
            COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                // A balance row with CustomerID 0 is not limited to one customer.
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }

                DataRow[] rows;
                // 若预交款中没有房屋ID,则以此条件查询dt数据
                if (isContainH)
                {
                    // A balance row with HouseID 0 applies to every row of the table that meets
                    // the other filters.
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where);
                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        // Rows already at zero or below are passed over without using any balance.
                        if (lp > 0)
                        {
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }

            DataTable dtFinal = new DataTable();
            dtFinal = dt.Clone();
            // Keeps only rows that still owe ShouldPay or DelayShouldPay, so rows fully covered
            // with no delay fee drop out. The table must have a DelayShouldPay column.
            DataRow[] rows2 = dt.Select("ShouldPay>0 or DelayShouldPay>0");
            foreach (DataRow dr in rows2)
            {
                dtFinal.Rows.Add(dr.ItemArray);
            }

            // Puts the surviving rows back in their original order using oID.
            dtFinal.DefaultView.Sort = "oID ASC";
            dtFinal = dtFinal.DefaultView.ToTable();

            return dtFinal;
        }

        /// <summary>
        /// Like the three-argument overload, but it also snapshots the original ShouldPay into
        /// oShouldPay2 and can run the procedure on another database.
        /// </summary>
        public DataTable AddRestDevelop(DataTable dt, string HouseID, string CustomerID, int UsingDBAccess, string connString)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return dt;
            }

            // The original ShouldPay is kept as text so the amount covered can be measured after
            // allocation.
            dt.Columns.Add("oShouldPay2", typeof(String));

            //添加排序id列
            dt.Columns.Add("oID", typeof(Int32));
            if (dt.Columns.Contains("CalcStartDate"))
            {
                dt.Columns.Add("oCalcStartDate", typeof(DateTime));
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                int t = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oShouldPay2"] = dr["ShouldPay"].ToString();
                    if (dt.Columns.Contains("CalcStartDate"))
                    {
                        dr["oCalcStartDate"] = PublicFuction.CNullToDate(dr["CalcStartDate"]);
                    }
                    dr["oID"] = t;
                    t++;
                }
            }
            if (dt.Columns.Contains("CalcStartDate"))
            {
                //按开始收费时间排序
                dt.DefaultView.Sort = "oCalcStartDate ASC";
                dt = dt.DefaultView.ToTable();
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            DataTable dt1 = new DataTable();
            // The default data source is used when UsingDBAccess is 0 or no connection string is
            // given. Otherwise the string is decrypted and opened on its own connection.
            if (UsingDBAccess == 0 || string.IsNullOrEmpty(connString))
            {
                COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            }
            else
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.RunProc(sqlConnection, "Charge_DevelopWeChat", pl, dt1);
            }

            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                // CustomerID 0 in a balance row means it applies to all customers in the table.
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }

                DataRow[] rows;
                //若预交款中没有房屋ID,则以此条件查询dt数据
                if (isContainH)
                {
                    // HouseID 0 in a balance row lets it cover any house in the table.
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where);
                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        // Only rows with a positive ShouldPay take part in the greedy allocation,
                        // oldest start date first after the sort above.
                        if (lp > 0)
                        {
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }
            DataTable dtFinal2 = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    // Any row whose ShouldPay was lowered at all gets its DelayShouldPay cleared.
                    // For example original 100 and now 30 gives 70 > 0, so the delay fee becomes 0
                    // and the row stays because 30 is still owed.
                    Decimal oShouldPay2 = PublicFuction.CNullToDec(dr["oShouldPay2"]);
                    Decimal ShouldPay = PublicFuction.CNullToDec(dr["ShouldPay"]);
                    Decimal oShouldPay = oShouldPay2 - ShouldPay;
                    if(oShouldPay > 0)
                    {
                        
                        dr["DelayShouldPay"] = "0";
                    }
                    

                }

                dtFinal2 = dt.Clone();
                // Keeps rows that still owe anything after the delay fees were cleared.
                DataRow[] rows2 = dt.Select("ShouldPay>0 or DelayShouldPay>0");
                foreach (DataRow dr in rows2)
                {
                    dtFinal2.Rows.Add(dr.ItemArray);
                }
            }
            

            // Restores the caller's original row order. When dt had no rows, an empty table with
            // no columns is sorted and returned.
            dtFinal2.DefaultView.Sort = "oID ASC";
            dtFinal2 = dtFinal2.DefaultView.ToTable();
            return dtFinal2;
        }

        /// <summary>
        /// Same steps as the five-argument AddRestDevelop, except that oShouldPay2 is stored as
        /// decimal and the final filter also keeps rows that owed nothing from the start.
        /// </summary>
        public DataTable AddRestDevelopWeChat(DataTable dt, string HouseID, string CustomerID, int UsingDBAccess, string connString)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return dt;
            }

            // A decimal snapshot lets the filter below compare oShouldPay2 with 0 numerically.
            dt.Columns.Add("oShouldPay2", typeof(decimal));

            //添加排序id列
            dt.Columns.Add("oID", typeof(Int32));
            if (dt.Columns.Contains("CalcStartDate"))
            {
                dt.Columns.Add("oCalcStartDate", typeof(DateTime));
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                int t = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oShouldPay2"] = PublicFuction.CNullToDec(dr["ShouldPay"]);
                    if (dt.Columns.Contains("CalcStartDate"))
                    {
                        dr["oCalcStartDate"] = PublicFuction.CNullToDate(dr["CalcStartDate"]);
                    }
                    dr["oID"] = t;
                    t++;
                }
            }
            if (dt.Columns.Contains("CalcStartDate"))
            {
                //按开始收费时间排序
                dt.DefaultView.Sort = "oCalcStartDate ASC";
                dt = dt.DefaultView.ToTable();
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            DataTable dt1 = new DataTable();
            if (UsingDBAccess == 0 || string.IsNullOrEmpty(connString))
            {
                // The default data source is used unless an access flag and a connection string
                // are both given.
                COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            }
            else
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.RunProc(sqlConnection, "Charge_DevelopWeChat", pl, dt1);
            }

            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }

                DataRow[] rows;
                //若预交款中没有房屋ID,则以此条件查询dt数据
                if (isContainH)
                {
                    // A balance with HouseID 0 is spread over every row that passes the customer
                    // and item filters.
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where);
                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        // Rows owing nothing are skipped, so the balance goes to the earliest rows
                        // that still owe.
                        if (lp > 0)
                        {
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }
            DataTable dtFinal2 = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows that had any amount covered lose their delay fee; rows that owed
                    // nothing are left as they are.
                    Decimal oShouldPay2 = PublicFuction.CNullToDec(dr["oShouldPay2"]);
                    Decimal ShouldPay = PublicFuction.CNullToDec(dr["ShouldPay"]);
                    Decimal oShouldPay = oShouldPay2 - ShouldPay;
                    if (oShouldPay > 0)
                    {
                        
                        dr["DelayShouldPay"] = "0";
                    }

                }

                dtFinal2 = dt.Clone();
                // Also keeps rows that started and ended at zero; for example a zero-fee row with
                // no delay stays here but would be dropped by the other overload.
                DataRow[] rows2 = dt.Select("ShouldPay>0 or DelayShouldPay>0 or (oShouldPay2=0 and ShouldPay=0)");
                foreach (DataRow dr in rows2)
                {
                    dtFinal2.Rows.Add(dr.ItemArray);
                }
            }


            dtFinal2.DefaultView.Sort = "oID ASC";
            dtFinal2 = dtFinal2.DefaultView.ToTable();
            return dtFinal2;
        }

        /// <summary>
        /// 地产支付取余额并返回金额
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable AddRestDevelop_ReportEndDate(DataTable dt, string HouseID, string CustomerID, int UsingDBAccess, string connString,string EndDate)
        {
            // Snapshots ShouldPay into oShouldPay2 like the other variants, then passes @EndDate
            // so the procedure's balances are limited by that date. Nothing is filtered or
            // reordered afterwards.
            dt.Columns.Add("oShouldPay2", typeof(String));
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oShouldPay2"] = dr["ShouldPay"].ToString();

                }
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            DataTable dt1 = new DataTable();
            if (UsingDBAccess == 0 || string.IsNullOrEmpty(connString))
            {
                COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            }
            else
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.RunProc(sqlConnection, "Charge_DevelopWeChat", pl, dt1);
            }

            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                // The balance for one house, customer and item set, spent across matching rows.
                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }
                DataRow[] rows;
                if (isContainH)
                {
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where, "CalcStartDate Asc");

                  
                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        // Only rows still owing a positive amount take part. Rows are changed in
                        // the caller's table, which is then returned as is.
                        if (lp > 0)
                        {
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取微信预交客户月结余额
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="UsingDBAccess"></param>
        /// <param name="connString"></param>
        /// <param name="EndDate"></param>
        /// <param name="calcType">计算类别（0：按开始计费日期 1：按月结日期）</param>
        /// <returns></returns>
        public List<decimal> AddRestDevelop_ReportEndDate2(DataTable dt, string HouseID, string CustomerID, int UsingDBAccess, string connString, string EndDate,int calcType)
        {
            
            // Leaves the table unchanged and returns two totals: index 0 is the balance counted as
            // covering future fees, index 1 the balance carried over.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            DataTable dt1 = new DataTable();
            if (UsingDBAccess == 0 || string.IsNullOrEmpty(connString))
            {
                COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            }
            else
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.RunProc(sqlConnection, "Charge_DevelopWeChat", pl, dt1);
            }

            decimal nextStore = 0; //计费日期大于结算日的预交余额      
            decimal sum_remain = 0;//总余额

            // futureRemain and beforeRemain restart for each balance row, while the two totals
            // accumulate across all balance rows.
            foreach (DataRow dr in dt1.Rows)
            {
                decimal beforeRemain = 0;//计费日期小于结算日的预交余额
                decimal futureRemain = 0;//计费日期大于结算日的预交余额              
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                // The unspent balance of one balance row, compared below with the fees it could
                // cover.
                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }
                DataRow[] rows;
                if (isContainH)
                {
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where, "CalcStartDate Asc");


                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // With calcType 0, a row counts as future when its OCalcEndDate is earlier
                        // than its CalcStartDate. Otherwise ShouldChargeDate is compared with
                        // CalcStartDate. The table must have the columns the chosen type reads.
                        if(calcType==0)//按开始收费时间计算
                        {
                            DateTime oCalcEndDate = PublicFuction.CNullToDate(rows[i]["OCalcEndDate"]);
                            DateTime oCalcStartDate = PublicFuction.CNullToDate(rows[i]["CalcStartDate"]);
                            if (oCalcEndDate < oCalcStartDate)
                            {
                                futureRemain += PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                            }
                            else
                            {
                                beforeRemain += PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                            }
                        }
                        else//按月结日期计算
                        {
                            DateTime calcDate = PublicFuction.CNullToDate(rows[i]["CalcStartDate"]);
                            DateTime lastEndTime = PublicFuction.CNullToDate(rows[i]["ShouldChargeDate"]);
                            if (lastEndTime < calcDate)
                            {
                                futureRemain += PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                            }
                            else
                            {
                                beforeRemain += PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                            }
                        }
                        
                    }

                    // If the balance exceeds the future fees, those fees count as covered and the
                    // rest carries over. Example: sum 800 against future 300 adds 300 and carries
                    // 500. Otherwise the whole balance is added and nothing carries over. Both
                    // totals accumulate across balance rows.
                    if(sum > futureRemain)
                    {
                        sum_remain += futureRemain;
                        nextStore += sum - futureRemain;
                    }
                    else
                    {
                        sum_remain += sum;
                    }                 
                }
            }
            // The order is fixed: callers read [0] as the balance counted against fees and [1] as
            // the carried balance.
            List<decimal> list = new List<decimal>() { sum_remain,nextStore };
            return list;
        }

        /// <summary>
        /// 地产支付取余额并返回金额
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable AddRestDevelop_Report(DataTable dt, string HouseID, string CustomerID, int UsingDBAccess, string connString)
        {
            // Same allocation as AddRestDevelop_ReportEndDate, but the procedure is called without
            // an end date, so it sees every balance it returns.
            dt.Columns.Add("oShouldPay2", typeof(String));
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oShouldPay2"] = dr["ShouldPay"].ToString();

                }
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            DataTable dt1 = new DataTable();
            if (UsingDBAccess == 0 || string.IsNullOrEmpty(connString))
            {
                COSystemLib.DataSource.RunProc("Charge_DevelopWeChat", pl, dt1);
            }
            else
            {
                SqlConnection sqlConnection = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.RunProc(sqlConnection, "Charge_DevelopWeChat", pl, dt1);
            }

            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                string where = "";
                if (isContainCust && nCustomerID != 0)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }
                DataRow[] rows;
                if (isContainH)
                {
                    if (nHouseID == 0)
                        rows = dt.Select("1=1 " + where);
                    else
                        rows = dt.Select("HouseID=" + nHouseID + where, "CalcStartDate ASC");


                }
                else
                {
                    rows = dt.Select("1=1 " + where);
                }

                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        if (lp > 0)
                        {
                            // Greedy spending as in the other variants; for example balance 150
                            // against rows of 100 and 80 leaves 0 and 30.
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }
            return dt;
        }

        #endregion

        #region 嵌套预交逻辑的取余额方法

        /// <summary>
        /// 地产支付取余额并返回新table
        /// </summary>
        /// <param name="dt">收费信息</param>
        /// <param name="oHouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable ChargeRestDevelop(DataTable dt, string oHouseID, string oCustomerID)
        {
            // Adds oID and oCalcStartDate as the three-argument AddRestDevelop does, sorts by
            // start date, spends the balances, then restores the original order.
            if (dt != null && dt.Rows.Count > 0)
            {
                dt.Columns.Add("oID", typeof(Int32)); //添加排序id列
                if (dt.Columns.Contains("CalcStartDate"))
                {
                    dt.Columns.Add("oCalcStartDate", typeof(DateTime));
                }

                int t = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oID"] = t;
                    if (dt.Columns.Contains("CalcStartDate"))
                    {
                        dr["oCalcStartDate"] = PublicFuction.CNullToDate(dr["CalcStartDate"]);
                    }
                    t++;
                }
            }
            else
            {
                return dt;
            }

            if (dt.Columns.Contains("CalcStartDate"))
            {
                // Sorting happens on a copy made by ToTable, so the caller's table keeps its
                // original order and values.
                dt.DefaultView.Sort = "oCalcStartDate ASC";  //按开始收费时间排序
                dt = dt.DefaultView.ToTable();
            }

            string strCust = "";
            // An optional customer restriction is applied to the balance query; the ID is
            // converted to a long first.
            if (!string.IsNullOrEmpty(oCustomerID)) { strCust = " and a.CustomerID=" + PublicFuction.CNullToInt64(oCustomerID); }

            // Balances are grouped per customer, house, item set and prepayment setting.
            // PreChargePaid sums every non-cancelled row of that customer, house and setting.
            // Frozen rows are not excluded here.
            string strSql = @"
;WITH cte AS
   (
	SELECT ID,ParentID FROM dbo.CRM_HouseInfo with(nolock) WHERE ID IN(
		Select F1 From dbo.f_splitstr('{0}',',') 
	)
	UNION ALL
	SELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b with(nolock)
		INNER JOIN cte c ON b.ParentID = c.ID
    )
select CustomerID,HouseID,b.ChargeItemID as ChargeItemID,a.PreSettingID,Sum(isnull(ShouldCharge,0)) ShouldCharge,
(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail 
where CustomerID=a.CustomerID and HouseID=a.HouseID and PreSettingID=a.PreSettingID and isnull(IsCanceled,0)=0) PreChargePaid 
from Wygl_Charge_DevelpChargeDetail a with(nolock) 
inner join Wygl_Charge_PrePaymentSetting b with(nolock)
on a.PreSettingID=b.ID where HouseID in(select ID from cte)
and ShouldCharge>PreChargePaid and isnull(ShouldDevelopID,0)=0 {1}
group by CustomerID,HouseID,b.ChargeItemID,a.PreSettingID";
            strSql = string.Format(strSql, (oHouseID ?? "").Replace("'", "''"), strCust);


            // Without a house list, the query built above is replaced by one over all houses.
            if (string.IsNullOrEmpty(oHouseID))
            {
                strSql = @"
select CustomerID,HouseID,b.ChargeItemID as ChargeItemID,a.PreSettingID,Sum(isnull(ShouldCharge,0)) ShouldCharge,
(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail 
where CustomerID=a.CustomerID and HouseID=a.HouseID and PreSettingID=a.PreSettingID and isnull(IsCanceled,0)=0) PreChargePaid 
from Wygl_Charge_DevelpChargeDetail a with(nolock) 
inner join Wygl_Charge_PrePaymentSetting b with(nolock)
on a.PreSettingID=b.ID where  ShouldCharge>PreChargePaid and isnull(ShouldDevelopID,0)=0 {0}
group by CustomerID,HouseID,b.ChargeItemID,a.PreSettingID";

                strSql = string.Format(strSql, strCust);
            }





            DataTable dt1 = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt1);
            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);

                decimal sum = ShouldCharge - PreChargePaid;

                bool isContainCust = dt.Columns.Contains("CustomerID");
                bool isContainH = dt.Columns.Contains("HouseID");
                // The filter starts with "1=1" so that each condition can be appended as " and
                // ...". Here the house filter always uses the balance row's HouseID, so HouseID 0
                // matches only rows with house 0.
                string where = "1=1";
                if (isContainCust)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                if (isContainH)
                {
                    where += " and HouseID=" + PublicFuction.CNullToInt64(dr["HouseID"]);
                }

                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and (";
                    string[] strIDS = nChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strID in strIDS)
                    {
                        where += " ChargeItemID=" + strID + " or ";
                    }
                    where = where.Trim().TrimEnd('r').TrimEnd('o');
                    where += ")";
                }
                DataRow[] rows = dt.Select(where);
                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        decimal lp = PublicFuction.CNullToDec(rows[i]["ShouldPay"]);
                        decimal DelayShouldPay = PublicFuction.CNullToDec(rows[i]["DelayShouldPay"]);
                        // Only rows still owing take part, in start-date order after the sort
                        // above.
                        if (lp > 0)
                        {
                            if (sum >= lp)
                            {
                                rows[i]["ShouldPay"] = 0;
                                sum = sum - lp;
                            }
                            else
                            {
                                rows[i]["ShouldPay"] = lp - sum;
                                sum = 0;
                                break;
                            }
                        }
                    }
                }
            }

            // oID restores the order the rows had when they came in; the returned table is a new
            // one.
            dt.DefaultView.Sort = "oID ASC";  //恢复原始顺序
            dt = dt.DefaultView.ToTable();
            return dt;
        }

        #endregion

        #region 用于返回余额的Session分页方法


        /// <summary>
        /// 地产支付取余额并返回新table
        /// </summary>
        /// <param name="dt">收费信息</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable AddRestDevelopPageSession(DataTable dt, string HouseID, int PageIndex)
        {
            // Unlike AddRestDevelop, this query has no cancellation, frozen or remaining-balance
            // filter. Each parent row gives its own balance, and allocation lowers LackChargeSum
            // instead of ShouldPay.
            string strSql = @"
;WITH cte AS
   (
	SELECT ID,ParentID FROM dbo.CRM_HouseInfo with(nolock) WHERE ID IN(
		Select F1 From dbo.f_splitstr('{0}',',') 
	)
	UNION ALL
	SELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b with(nolock)
		INNER JOIN cte c ON b.ParentID = c.ID
    )
select a.ID,CustomerID,HouseID,b.ChargeItemID,Sum(isnull(ShouldCharge,0)) ShouldCharge,
(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail 
where ShouldDevelopID=a.ID) PreChargePaid from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Wygl_Charge_PrePaymentSetting b with(nolock)
on a.PreSettingID=b.ID where HouseID in(select ID from cte) group by CustomerID,HouseID,b.ChargeItemID,a.ID";
            // A null house list is formatted as "", which selects no houses.
            strSql = string.Format(strSql, (HouseID ?? "").Replace("'", "''"));
            DataTable dt1 = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt1);

            foreach (DataRow dr in dt1.Rows)
            {
                decimal ShouldCharge = PublicFuction.CNullToDec(dr["ShouldCharge"]);
                decimal PreChargePaid = PublicFuction.CNullToDec(dr["PreChargePaid"]);
                long nHouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
                long nCustomerID = PublicFuction.CNullToInt64(dr["CustomerID"]);
                string nChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);
                long nID = PublicFuction.CNullToInt64(dr["ID"]);
                decimal sum = ShouldCharge - PreChargePaid;
                //取session里的余额由上一页带下来

                if (PageIndex > 0)
                {
                    if (System.Web.HttpContext.Current.Session["Develop_Charge_" + nHouseID + "_" + nCustomerID + "_" + nID] != null)
                    {
                        sum = PublicFuction.CNullToDec(System.Web.HttpContext.Current.Session["Develop_Charge_" + nHouseID + "_" + nCustomerID + "_" + nID]);
                    }
                }
                bool isContainCust = dt.Columns.Contains("CustomerID");
                string where = "";
                if (isContainCust)
                {
                    where += " and CustomerID=" + nCustomerID;
                }
                // The item filter is added only when the balance row has a charge item.
                if (!string.IsNullOrEmpty(nChargeItemID))
                {
                    where += " and ChargeItemID in (" + nChargeItemID + ")";
                }

                // Matches the caller's rows for the house, and for the customer when the table has
                // that column.
                DataRow[] rows = dt.Select("HouseID=" + nHouseID + "" + where);
                if (rows != null && rows.Length > 0)
                {
                    //往DT下一行添加剩余金额，余额不等于0或者下一行不是最末行
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // Greedy spending on LackChargeSum; for example balance 500 against 200
                        // and 100 leaves 200 for the next page.
                        decimal lp = PublicFuction.CNullToDec(rows[i]["LackChargeSum"]);
                        if (sum >= lp)
                        {
                            rows[i]["LackChargeSum"] = 0;
                            sum = sum - lp;
                        }
                        else
                        {
                            rows[i]["LackChargeSum"] = lp - sum;
                            sum = 0;
                            break;
                        }
                    }
                    // The leftover, even 0, is saved only when this page had matching rows, so a
                    // page with none keeps the previous value.
                    System.Web.HttpContext.Current.Session["Develop_Charge_" + nHouseID + "_" + nCustomerID + "_" + nID] = sum;
                }
            }
            return dt;
        }

        #endregion
        /// <summary>
        /// 更新预交明细的客户
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        public string UpdateCustomerID(string CustomerID, string HouseID)
        {
            try
            {
                // Finds the latest sale record with TenementStatus 0 for the house, or 0 when
                // there is none, and moves that customer's detail rows on this house to the new
                // customer.
                string strSql = @"
--获取历史业主
declare @nCustomerID bigint
select top 1 @nCustomerID=CustomerID from Wygl_Tenement_Sales where HouseID={0} and TenementStatus=0 order by ID desc
select @nCustomerID=isnull(@nCustomerID,0)
update Wygl_Charge_DevelpChargeDetail  set CustomerID={1} where HouseID={0} and CustomerID=@nCustomerID";
                // Both IDs are converted to longs before they are formatted into the SQL.
                strSql = string.Format(strSql, PublicFuction.CNullToInt64(HouseID), PublicFuction.CNullToInt64(CustomerID));
                COSystemLib.DataSource.Execute(strSql);

                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                DataTable dt = new DataTable();
                // After the reassignment, Charge_DevelopTransDate is run for the house. "100"
                // marks success, and errors are rethrown with their message only.
                COSystemLib.DataSource.RunProc("Charge_DevelopTransDate", pl, dt);
                return "100";
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
        }
        /// <summary>
        /// 获取关联明细
        /// </summary>
        /// <param name="DevelopDetailID"></param>
        /// <returns></returns>
        public DataTable GetDevelopDetailLinkMoney(int DevelopDetailID)
        {
            try
            {
                DataTable dt = new DataTable();
                // SumChargePaid totals ChargePaid over all rows that share this row's
                // ShouldDevelopID, the row included, so it gives what the whole group under one
                // parent has paid. Frozen and cancelled rows return nothing.
                string strSql = "select a.ShouldCharge,a.ChargePaid,(select isnull(Sum(isnull(ChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail where isnull(ShouldDevelopID,0)=a.ShouldDevelopID) as SumChargePaid,a.PreChargePaid from Wygl_Charge_DevelpChargeDetail a with(nolock) where ID={0} and isnull(IsFrozen,0)=0 and isnull(IsCanceled,0)=0";
                strSql = string.Format(strSql, DevelopDetailID);

                COSystemLib.DataSource.Query(strSql,null, dt);

                return dt;
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
        }


        /// <summary>
        /// 获取关联明细
        /// </summary>
        /// <param name="DevelopDetailID"></param>
        /// <returns></returns>
        public DataTable GetDevelopDetailLinkMoney2(int DevelopDetailID)
        {
            try
            {
                DataTable dt = new DataTable();
                // Treats the given row as a parent. ChargePaid and PreChargePaid are summed over
                // its children, and ChargePaid is given the same value as SumChargePaid so the
                // columns match GetDevelopDetailLinkMoney.
                string strSql = @"select ShouldCharge,SumChargePaid as ChargePaid ,SumChargePaid,PreChargePaid from (select a.ShouldCharge,(select isnull(Sum(isnull(ChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail with(nolock)
where isnull(ShouldDevelopID,0)=a.ID) as SumChargePaid,(select isnull(Sum(isnull(PreChargePaid,0)),0) from Wygl_Charge_DevelpChargeDetail  with(nolock)
where isnull(ShouldDevelopID,0)=a.ID) as PreChargePaid 
from Wygl_Charge_DevelpChargeDetail a with(nolock) where ID={0} and isnull(IsFrozen,0)=0 and isnull(IsCanceled,0)=0) kb";
                strSql = string.Format(strSql, DevelopDetailID);

                COSystemLib.DataSource.Query(strSql,null, dt);

                return dt;
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
        }



        /// <summary>
        /// 交账
        /// </summary>
        /// <returns></returns>
        public string ClosingAll(string ClosingDate, string BatchID, string HouseName, string Name, string HouseID)
        {
            try
            {
                DataTable dt = new DataTable();
                // Each argument is passed to Charge_ClosingDevelop as VarChar(20). Which rows are
                // closed is decided by the procedure.
                ParameterList pl = new ParameterList();
                pl.addParameter("@ClosingDate", SqlDbType.VarChar, 20, ClosingDate);
                pl.addParameter("@BatchID", SqlDbType.VarChar, 20, BatchID);
                pl.addParameter("@HouseName", SqlDbType.VarChar, 20, HouseName);
                pl.addParameter("@Name", SqlDbType.VarChar, 20, Name);
                pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_ClosingDevelop", pl, dt);
                // A negative procedure code gives a fixed failure text, and exceptions return
                // their own message, so callers compare strings.
                if (rc.Code < 0)
                {
                    return "交账失败";
                }
                else
                {
                    return "交账成功";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        /// <summary>
        /// 反交账
        /// </summary>
        /// <returns></returns>
        public string unClosingAll(string ClosingDate, string BatchID, string HouseName, string Name, string HouseID)
        {
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@ClosingDate", SqlDbType.VarChar, 20, ClosingDate);
                pl.addParameter("@BatchID", SqlDbType.VarChar, 20, BatchID);
                pl.addParameter("@HouseName", SqlDbType.VarChar, 20, HouseName);
                pl.addParameter("@Name", SqlDbType.VarChar, 20, Name);
                pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                // The same procedure as ClosingAll; @Type 1 asks it to reopen instead of close.
                pl.addParameter("@Type", SqlDbType.Int, 0, 1);
                ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_ClosingDevelop", pl, dt);
                if (rc.Code < 0)
                {
                    return "反交账失败";
                }
                else
                {
                    return "反交账成功";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 获取对应的支付记录
        /// </summary>
        /// <param name="DevelopDetailID"></param>
        /// <returns></returns>
        public string GetPaymentIds(int DevelopDetailID)
        {
            // Collects the payment IDs logged against the detail row into a comma list such as
            // "4,9"; no rows gives "".
            string strSql = "select ChargePaymentID from Wygl_Charge_DevelpChargeDetailLog where DevelopDetailID=" + DevelopDetailID;
            string strIDs = "";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql,null,dt);
            foreach(DataRow dr in dt.Rows)
            {
                strIDs = strIDs + dr[0].ToString() + ",";
            }
            strIDs = strIDs.TrimEnd(new char[] { ',' });
            return strIDs;
        }
        /// <summary>
        /// 作废
        /// </summary>
        /// <param name="id"></param>
        public void CancelDevelop(int id)
        {
            // Cancels by setting IsCanceled; the row stays in the table and the queries above
            // filter it out.
            string strSql = "update Wygl_Charge_DevelpChargeDetail set IsCanceled=1 where ID=" + id;
            COSystemLib.DataSource.Execute(strSql);
        }

        /// <summary>
        /// 退预收
        /// </summary>
        /// <param name="id"></param>
        public void RedPushMoney(int id)
        {
            // Only acts when the row is not a child (ShouldDevelopID 0 or null). It records a
            // return of the paid amount as a negative Amount, then zeroes ChargePaid; for example
            // ChargePaid 300 is logged as -300. The insert must come first because it reads
            // ChargePaid before the update clears it.
            string strSql = @"if not exists(select 1 from Wygl_Charge_DevelpChargeDetail with(nolock) where isnull(ShouldDevelopID,0)>0 and ID={0})
        begin
        insert into Wygl_Charge_DevelopReturnMoney
		([DevelopChargeDetailID]
           ,[Amount]
           ,[CreateTime]
           ,[UserID]
           ,[IsCanceled]
           ,[IsDayClosing]
           ,[DayClosingUserID]
           ,[RefDevelopPaymentID]
           ,[SubjectCode])
        select ID,-1*isnull(ChargePaid,0),GETDATE(),{1},0,0,0,0,'300125'
        from Wygl_Charge_DevelpChargeDetail where ID={0}
        update Wygl_Charge_DevelpChargeDetail set ChargePaid=0 where ID={0}
       end";
            // The user comes from Session["UserID"], so this needs an active web session.
            strSql = string.Format(strSql,id, System.Web.HttpContext.Current.Session["UserID"].ToString());
            COSystemLib.DataSource.Execute(strSql);
        }

        /// <summary>
        /// 获取地产支付调整操作表
        /// </summary>
        /// <param name="DevelopChargeDetailID">地产支付实体表ID</param>
        /// <param name="type">类型：0代表根据客户主表ID查询 其他代表根据实体表ID查询</param>
        /// <param name="st"></param>
        /// <param name="et"></param>
        /// <param name="TotalCount"></param>
        /// <returns></returns>
        public DataTable GetDevelopOperation(string DevelopChargeDetailID,string type,int st,int et,ref int TotalCount)
        {
            // With type 0, the given ID is first replaced by that row's parent ID. @Total counts
            // all of its non-cancelled return records and is repeated in the first column of each
            // page row, which is numbered by CreateTime; st 0 and et 10 return rows 1 to 10.
            string strSql = @"declare @type int
set @type={0}
declare @DevelopChargeDetailID int
set @DevelopChargeDetailID={1}
declare @st int
declare @et int
set @st={2}
set @et={3}
if(@type=0)
begin
    select @DevelopChargeDetailID=ShouldDevelopID from Wygl_Charge_DevelpChargeDetail with(nolock) where ID=@DevelopChargeDetailID
end
declare @Total int

select @Total= Count(ID) from Wygl_Charge_DevelopReturnMoney with(nolock) where isnull(IsCanceled,0)=0 and DevelopChargeDetailID=@DevelopChargeDetailID

select @Total as TotalCount,* from(select a.ID,a.RefDevelopPaymentID,b.SubjectName,a.Amount,a.CreateTime,a.IsDayClosing,ISNULL(dcd.IsFrozen,0) AS IsFrozen,ROW_NUMBER()over(order by a.CreateTime) as RowID from Wygl_Charge_DevelopReturnMoney a with(nolock)
left join Wygl_Charge_SysSubject b with(nolock) on a.SubjectCode=b.SubjectCode
LEFT JOIN Wygl_Charge_DevelpChargeDetail dcd WITH(NOLOCK) ON a.DevelopChargeDetailID = dcd.ID
where isnull(a.IsCanceled,0)=0 and a.DevelopChargeDetailID=@DevelopChargeDetailID)kb 
where RowID>@st and RowID<=@et

";
            // Type and ID are converted to longs before formatting, and st and et are ints, so
            // only numbers enter the script.
            strSql = string.Format(strSql, PublicFuction.CNullToInt64(type), PublicFuction.CNullToInt64(DevelopChargeDetailID), st, et);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);

            // TotalCount is read from the first row of the page. If the page is empty, Rows[0]
            // throws and the catch sets 0, even when records exist on earlier pages.
            TotalCount = 0;
            try
            {
                TotalCount = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch
            {
                TotalCount = 0;
            }
            return dt;
        }
    }
}
