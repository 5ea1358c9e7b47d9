/*
 * Queries bank-collection (托收) bills from Wygl_Charge_ChargeRemittingBank_View and turns them into
 * output: txt or dbf export files, Kft batch records sent through MsgSender, and batch records
 * sent through the AIPG client, plus result queries, statement download and refunds. Most query
 * methods follow one pattern. GetWhereAddSql parses the caller's condition into the shared
 * KeyValuePair table and a SQL fragment, and GetCteSql may build #TempHouse with a house subtree.
 * The method then appends its SELECT and an optional drop of #TempHouse, and runs the whole batch
 * through DataSource. Batch creation inserts a header with InsertBatchAcp, tags the bills with its
 * ID via UpdateKftRemittingBank and stores details with InsertBatchAcpDetail; sending reads them
 * back through SearchBatchAcpDetail. A header's progress lives in its KStatus column, written by
 * SetFail, SetFail2, SetFail3, SetException and BiztranBack and checked by BiztranDelete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Log;
using Newtonsoft.Json;

using SzfsWebserviceV2Api;
using SzfsWebserviceV2Api.Entity;
using SzfsWebserviceV2Api.Response;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using com.aipg.package;
using com.aipg;
using System.Xml;
using System.Text;

namespace WyglClass.Charge
{
    /// <summary>
    /// 银行托收bll
    /// </summary>
    public class ChargeRemittingBank : PaginationQuery
    {

        /// <summary>
        /// Holds the parsed filter of the most recent GetWhereAddSql call on this instance; each
        /// call replaces it through GetStandardWhereSql, so it never carries keys over from an
        /// earlier condition once a new one is parsed.
        /// </summary>
        private Hashtable KeyValuePair = new Hashtable();

        /// <summary>
        /// Decrypted once, when the type is first used, and shared by every instance of the class.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// One SqlConnection object shared by all instances; in this class it is only handed to
        /// sp.getParamValue, while the DataSource calls are given no connection here.
        /// </summary>
        private static SqlConnection conn = new SqlConnection(ConnectionString);
        /// <summary>
        /// Every gateway request and reply is written both here and through InsertSystemLog, so
        /// each exchange appears in two logs.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// Read from system parameter 30350071 at each construction, so creating an instance costs
        /// a parameter lookup. BindDataGroupByHouseID and BindDataGroupByChargeItem use the value 1
        /// to take bank data only from CustomerBankInfo; any other value lets them fall back to
        /// IndividualInfo. The static sp it uses is ready in time, because static fields are
        /// initialized before any instance field.
        /// </summary>
        int p30350070 = PublicFuction.CNullToInt(sp.getParamValue(conn, "30350071","1"));


        /// <summary>
        /// Nothing is set here; the field initializers, including the p30350070 lookup, have
        /// already run before this body.
        /// </summary>
        public ChargeRemittingBank()
        {
           
        }
        /// <summary>
        /// Shared parameter reader used by the field initializer, Batchacp3 and the AIPG methods;
        /// Batchacp, Batchacp2, BiztranSend(long) and the Kft query methods create their own local
        /// SystemParamValue instead.
        /// </summary>
        static SystemParamValue sp = new SystemParamValue();
        /// <summary>
        /// 账单查询--总账明细查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pageSize"></param>
        /// <param name="curPage"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable BindDataNew(string BindCondition, int pageSize, int curPage, int IsDetail, out int total)
        {
            // Paged list through the Wygl_Charge_ChargeRemittingBankList procedure. Filters go in
            // as typed named parameters rather than SQL text. The procedure is read as returning
            // the page in table 0 and the total row count in the first cell of table 1. Any other
            // number of tables gives an empty DataTable and total 0 instead of an exception.
            total = 0;
            ParameterList pl = new ParameterList();
            // When both remitting dates are in the condition, GetWhereAddSql runs
            // DeteleRepeatRemittingBank before the list procedure is called.
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@IsDetail", SqlDbType.Int, 4, IsDetail);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_ChargeRemittingBankList", pl,ds);

            // Exactly two tables is the only accepted shape; table 1 must then have a first row,
            // or the index access throws.
            if (ds.Tables.Count==2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// 账单查询--总账明细查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pageSize"></param>
        /// <param name="curPage"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable BindDataNewTotalMoney(string BindCondition, int pageSize, int curPage, int IsDetail, out int total, out decimal ShouldPaidBalance, out decimal PaidBalance)
        {
            // Same procedure and parameters as BindDataNew. Additionally, columns 1 and 2 of table
            // 1's first row are read as the due and paid sums. All three out values stay 0 when
            // the procedure doesn't return exactly two tables.
            total = 0;
            ShouldPaidBalance = 0;
            PaidBalance = 0;
            ParameterList pl = new ParameterList();
            pl = GetWhereAddSql(BindCondition, pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            pl.addParameter("@IsDetail", SqlDbType.Int, 4, IsDetail);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_ChargeRemittingBankList", pl, ds);

            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                // CNullToDec converts a null or DBNull sum from the procedure, so an empty page
                // still yields numbers.
                ShouldPaidBalance = PublicFuction.CNullToDec(ds.Tables[1].Rows[0][1]);
                PaidBalance = PublicFuction.CNullToDec(ds.Tables[1].Rows[0][2]);
            }
            return dt;
        }

        /// <summary>
        /// 帐单查询1
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindData(string BindCondition)
        {
            // Builds and runs one ad-hoc SQL batch: optional #TempHouse creation, an
            // operator-scope check, the detail SELECT and an optional drop. The filter text and
            // houseID come from the string overload of GetWhereAddSql. A houseID of 0 means no
            // house restriction and no temp table.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                // HouseJoin limits rows to houses listed in #TempHouse. It is set under the same
                // houseID > 0 test that makes GetCteSql create the table, so the join never names
                // a table that wasn't built.
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            // For houseID 0, GetCteSql returns an empty string, so the batch starts directly with
            // the SELECT.
            string sql = GetCteSql(houseID) + "\r\n";
            //约束操作员可使用范围
            if (houseID > 0)
            {
                // If the current user has no CRM_OperatorHouse row for any ID that
                // F_House_GetFatherID returns for the chosen house, #TempHouse is emptied. The
                // inner join in HouseJoin then yields no rows, so an out-of-scope house gives an
                // empty result rather than an error.
                sql += string.Format("IF NOT EXISTS(SELECT 1 FROM CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode ={0} and HouseId in (SELECT ID FROM F_House_GetFatherID({1})) ) ", SystemUsers.UserID, houseID) + "\r\n";
                sql += " BEGIN delete from #TempHouse   END" + "\r\n";
            }

            // a0 sums ActualChargeSum minus PaidChargeSum over each bill's linked customer-charge
            // details, giving the amount still owed. HouseJoin is inserted in both the outer query
            // and the a0 subquery, so both are limited to the same houses. RemittingRemark2
            // replaces the stored remark for manually paid bills: a positive remainder adds a
            // prompt to regenerate the bill, zero gives a shorter note. A bill with no detail rows
            // has a null a0 sum, fails both WHEN tests and keeps RemittingRemark.
            sql +=
                " Select a.*,a0.ActualChargeSum ActualChargeSum, " + "\r\n" +
                 "isnull(b.WithholdingUnitID,0) as WithholdingUnitID,isnull(p1.ParamValueName,'') as WithholdingUnitName," + "\r\n" +
                  "isnull(b.CardTypeID,0) as CardTypeID ,isnull(p2.ParamValueName,'') as CardTypeName, " + "\r\n" +
                   "convert(varchar(10),a.CalcStartDate,120)+'至'+convert(varchar(10),a.CalcEndDate,120) as  CalcDate, " + "\r\n" +
                   " case when a.IsManualPaid=1 and a0.ActualChargeSum>0 then '手动缴款，尚余'+convert(varchar,ActualChargeSum)+'未缴，请重新产生托收单。' " + "\r\n" +
                   " when  a.IsManualPaid=1 and a0.ActualChargeSum=0 then '手动缴款，尚余'+convert(varchar,ActualChargeSum)+'未缴。'  " + "\r\n" +
                   " else a.RemittingRemark  end as RemittingRemark2 ," + "\r\n" +
                   " Round(convert(decimal(18,2),a.ShouldPaidBalance),2) as  ShouldPaidBalance2 ,Round(convert(decimal(18,2),a.PaidBalance),2) as  PaidBalance2  " + "\r\n" +
                "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) " + "\r\n" +
                 HouseJoin +
                "left join (select a.ID,Sum(c.ActualChargeSum-c.PaidChargeSum) ActualChargeSum from Wygl_Charge_ChargeRemittingBank_View a  with (nolock) " + "\r\n" +
                 HouseJoin +
                "inner join Wygl_Charge_ChargeRemittingBankDetail b  with (nolock) on a.Id = b.RemittingID " + "\r\n" +
                "inner join Wygl_Charge_CustomerChargeDetail c  with (nolock) on b.ChargeDetailId = c.ID " + "\r\n" +
                "group by a.ID " + "\r\n" +
                ") a0 on a.ID = a0.ID " + "\r\n" +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " + "\r\n" +
                "left join System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30250021' and p1.ParamValue = convert(varchar,isnull(b.WithholdingUnitID,0)) " + "\r\n" +
                "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30250020' and p2.ParamValue = convert(varchar,isnull(b.CardTypeID,0)) " + "\r\n" +
                "where 1 = 1 " + WhereStr + " " + "\r\n" +
                "order by a.ID desc  " + "\r\n";

            // The temp table is dropped at the end of the same batch that created it, after the
            // SELECT has read it.
            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            // DataSource.Query reports failure through rc.Code. Zero or below becomes an exception
            // carrying rc.Summary, so callers get either a filled table or an exception. The same
            // test follows every ad-hoc query below.
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 帐单查询-按卡号合并(tj递归)
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByAgreementNo(string BindCondition)
        {
            // One row per bank card, remitting date and CustomerBankInfo Agrmno, summing
            // ShouldPaidBalance. Only bills that aren't manually paid and aren't yet in a Kft
            // batch (KftID=0) are included, and the customer must have a non-empty Agrmno for that
            // house.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // Columns outside the GROUP BY are taken with max, which returns a single value when
            // one card covers several customers or houses. RemittingBankDate is formatted with
            // style 120 and cut to 10 characters, giving yyyy-mm-dd.
            sql +=
                " Select max(a.HouseName) as HouseName,a.BankCardID,max(cb.BankCardName) as BankCardName,isnull(sum(isnull(a.ShouldPaidBalance,0)),0) ShouldPaidBalance,"+"\r\n"+
                "max(isnull(c1.ParamValueName,'')) as BankName,max(isnull(cb.BankAddress,'')) as BankAddress, cb.Agrmno as AgreementNo,max(isnull(b.BankAccountKind,'')) as BankAccountKind ,"+"\r\n"+
                "convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate " + "\r\n";

            sql +=
                "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) " + "\r\n" +
                 HouseJoin +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " + "\r\n" +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " + "\r\n" +
                 "left join system_paramvalue c1  with (nolock) on c1.ParamValue = convert(varchar,cb.BankID) and c1.paramtypeid='30250025' " + "\r\n" +
                 "left join System_ParamValue c2  with (nolock) on c2.ParamTypeID = '30250021' and c2.ParamValue = convert(varchar,isnull(cb.WithholdingUnitID,0))  " + "\r\n" +
                 "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID='1003' and p2.ParamValue = b.IDType " + "\r\n" +
                "where 1 = 1 and a.IsManualPaid = 0 and isnull(cb.Agrmno,'')!='' and a.KftID=0 " + WhereStr + " " + "\r\n" +
                " Group By a.BankCardID,a.RemittingBankDate,cb.Agrmno " + "\r\n";
                
            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 帐单查询-按卡号合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByBankCardID(string BindCondition)
        {
            // One row per bank card and remitting date. Each bank field comes from
            // CustomerBankInfo (cb) when a cb row exists for the customer and house, and from
            // IndividualInfo (b) otherwise. The grouped result is wrapped in an outer select,
            // which joins CRM_HouseInfo by HouseName only to order rows by that house's ID.
            // ExportToTxt and ExportToDbf both read this method's HouseName, CustomerName,
            // BankCardName, BankCardID and ShouldPaidBalance columns.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // CalcStartDate and CalcEndDate are each the earliest value in the group, formatted
            // with style 102 and cut to 7 characters, giving yyyy.mm. BankDate is the server's
            // current day in yyyy-mm-dd.
            sql +=
                " select * from ( Select max(a.HouseName) as HouseName,max(a.CustomerName) as CustomerName ,a.BankCardID,max(case when cb.ID is not null then cb.BankCardName else b.BankCardName end) as BankCardName,isnull(sum(isnull(a.ShouldPaidBalance,0)),0) ShouldPaidBalance,MAX(a.ChargeItemName) as ChargeItemName," + "\r\n" +
                "max(case when cb.ID is not null then isnull(c1.ParamValueName,'') else isnull(c.ParamValueName,'') end) as BankName,max(case when cb.ID is not null then isnull(cb.BankAddress,'') else isnull(b.BankAddress,'') end) as BankAddress, max(case when cb.ID is not null then cb.Agrmno else isnull(b.AgreementNo,'') end) as AgreementNo,max(isnull(b.BankAccountKind,'')) as BankAccountKind ," + "\r\n" +
                "max(case when cb.ID is not null then isnull(c2.ParamValueName,'') else isnull(p1.ParamValueName,'') end) as WithholdingUnitName,max(case when cb.ID is not null then isnull(cb.BankCode,'') else isnull(b.BankCode,'') end)as BankCode,max(case when cb.ID is not null then isnull(cb.BankCardType,0) else isnull(b.CardTypeID,0) end) as CardTypeID, " + "\r\n" +
                "max(isnull(p2.ParamValueName,'')) as IDTypeName,max(isnull(b.IDNumber,'')) as IDNubmer,convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate, " + "\r\n" +
                " max(isnull(b.CollectionNo,'')) as CollectionNo, convert(varchar(10),getdate(),120) as BankDate,CONVERT(varchar(7), min(CalcStartDate), 102) as CalcStartDate,CONVERT(varchar(7), min(CalcEndDate), 102) as CalcEndDate " + "\r\n";

            sql +=
                "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) " + "\r\n" +
                 HouseJoin +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " + "\r\n" +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " + "\r\n" +
                 "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' " + "\r\n" +
                 "left join system_paramvalue c1  with (nolock) on c1.ParamValue = convert(varchar,cb.BankID) and c1.paramtypeid='30250025' " + "\r\n" +
                 "left join System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30250021' and p1.ParamValue = convert(varchar,isnull(b.WithholdingUnitID,0))  " + "\r\n" +
                 "left join System_ParamValue c2  with (nolock) on c2.ParamTypeID = '30250021' and c2.ParamValue = convert(varchar,isnull(cb.WithholdingUnitID,0))  " + "\r\n" +
                 "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID='1003' and p2.ParamValue = b.IDType " + "\r\n" +
                "where 1 = 1 and a.IsManualPaid = 0 and a.KftID=0 " + WhereStr + " " + "\r\n" +
                " Group By a.BankCardID,a.RemittingBankDate ) t " + "\r\n" +
                " LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock) ON hi.HouseName = t.HouseName order by hi.ID " + "\r\n";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 帐单查询-按房屋合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByHouse(string BindCondition)
        {
            // Same joins and cb-or-b fallbacks as BindDataGroupByBankCardID, but HouseName is part
            // of the GROUP BY, so one card paying for two houses yields two rows. There are no
            // period columns and no outer ordering join, so row order is not fixed.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // HouseName is selected directly, not through max, because it is a grouping column
            // here.
            sql +=
                " Select a.HouseName as HouseName,max(a.CustomerName) as CustomerName ,a.BankCardID,max(case when cb.ID is not null then cb.BankCardName else b.BankCardName end) as BankCardName,isnull(sum(isnull(a.ShouldPaidBalance,0)),0) ShouldPaidBalance,MAX(a.ChargeItemName) as ChargeItemName," + "\r\n" +
                "max(case when cb.ID is not null then isnull(c1.ParamValueName,'') else isnull(c.ParamValueName,'') end) as BankName,max(case when cb.ID is not null then isnull(cb.BankAddress,'') else isnull(b.BankAddress,'') end) as BankAddress, max(case when cb.ID is not null then cb.Agrmno else isnull(b.AgreementNo,'') end) as AgreementNo,max(isnull(b.BankAccountKind,'')) as BankAccountKind ," + "\r\n" +
                "max(case when cb.ID is not null then isnull(c2.ParamValueName,'') else isnull(p1.ParamValueName,'') end) as WithholdingUnitName,max(case when cb.ID is not null then isnull(cb.BankCode,'') else isnull(b.BankCode,'') end)as BankCode,max(case when cb.ID is not null then isnull(cb.BankCardType,0) else isnull(b.CardTypeID,0) end) as CardTypeID, " + "\r\n" +
                "max(isnull(p2.ParamValueName,'')) as IDTypeName,max(isnull(b.IDNumber,'')) as IDNubmer,convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate, " + "\r\n" +
                " max(isnull(b.CollectionNo,'')) as CollectionNo, convert(varchar(10),getdate(),120) as BankDate " + "\r\n";

            sql +=
                "FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) " + "\r\n" +
                 HouseJoin +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " + "\r\n" +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " + "\r\n" +
                 "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' " + "\r\n" +
                 "left join system_paramvalue c1  with (nolock) on c1.ParamValue = convert(varchar,cb.BankID) and c1.paramtypeid='30250025' " + "\r\n" +
                 "left join System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30250021' and p1.ParamValue = convert(varchar,isnull(b.WithholdingUnitID,0))  " + "\r\n" +
                 "left join System_ParamValue c2  with (nolock) on c2.ParamTypeID = '30250021' and c2.ParamValue = convert(varchar,isnull(cb.WithholdingUnitID,0))  " + "\r\n" +
                 "left join System_ParamValue p2  with (nolock) on p2.ParamTypeID='1003' and p2.ParamValue = b.IDType " + "\r\n" +
                "where 1 = 1 and a.IsManualPaid = 0 and a.KftID=0 " + WhereStr + " " + "\r\n" +
                " Group By a.BankCardID,a.RemittingBankDate,a.HouseName " + "\r\n";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }
        #region 获取Cte sql脚本
        /// <summary>
        /// 获取Cte sql脚本
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        private string GetCteSql(long houseID)
        {
            // Recursive CTE: the anchor picks the given house, and each recursive step adds houses
            // whose ParentID is an ID already found. #TempHouse therefore ends up with the house
            // and its whole subtree. Example: house 5 with children 8 and 9, and 12 under 9, gives
            // 5, 8, 9 and 12. Every caller that gets non-empty text must append the matching drop
            // of #TempHouse.
            StringBuilder sql = new StringBuilder();
            if (houseID > 0)
            {
                // The leading semicolon ends any earlier statement in the batch, which SQL Server
                // requires before a WITH clause.
                sql.AppendLine(";WITH cte AS ( ");
                sql.AppendLine("SELECT ID FROM CRM_HouseInfo  with (nolock) WHERE ID = " + houseID);
                sql.AppendLine("UNION ALL");
                sql.AppendLine("SELECT b.ID\tFROM CRM_HouseInfo b with (nolock) ");
                sql.AppendLine("INNER JOIN cte c ON b.ParentID = c.ID");
                sql.AppendLine(") select ID into #TempHouse from cte");
            }
            return sql.ToString();
        }
        #endregion
        /// <summary>
        /// /获取过滤条件
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <param name="pl"></param>
        /// <returns></returns>
        private ParameterList GetWhereAddSql(string BindCondition, ParameterList pl)
        {

            // Parameter form of the filter, used with the list procedure. Each recognised key in
            // BindCondition becomes a typed named parameter; a missing key adds nothing, so the
            // procedure keeps its own default for that parameter. GetStandardWhereSql first
            // replaces the KeyValuePair field with the parsed condition.
            GetStandardWhereSql(BindCondition, out KeyValuePair);

            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // HouseID and the four date keys are added whenever the key is present, even with
                // a 0 or empty value. The ID keys below are skipped when their value is "0", and
                // the text keys when it is "".
                pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["HouseID"]));
            }

            if (KeyValuePair.ContainsKey("HouseName") && !String.IsNullOrEmpty(KeyValuePair["HouseName"].ToString()))
            {
                pl.addParameter("@HouseName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["HouseName"]));
            }
            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcStartDate"]));
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcEndDate"]));
            }
            if (KeyValuePair.ContainsKey("RemittingBankBeginDate"))
            {
                pl.addParameter("@RemittingBankBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["RemittingBankBeginDate"]));
            }
            if (KeyValuePair.ContainsKey("RemittingBankEndDate"))
            {
                pl.addParameter("@RemittingBankEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["RemittingBankEndDate"]));
            }
            if (KeyValuePair.ContainsKey("ChargeItemID") && KeyValuePair["ChargeItemID"].ToString() != "0")
            {
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["ChargeItemID"]));
            }
            if (KeyValuePair.ContainsKey("BankID") && KeyValuePair["BankID"].ToString() != "0")
            {
                pl.addParameter("@BankID", SqlDbType.Int, 8, PublicFuction.CNullToInt64(KeyValuePair["BankID"]));
            }
            if (KeyValuePair.ContainsKey("IsPaidName") && KeyValuePair["IsPaidName"].ToString() != "")
            {
                pl.addParameter("@IsPaidName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["IsPaidName"]));
            }
            if (KeyValuePair.ContainsKey("IsManualPaid") && KeyValuePair["IsManualPaid"].ToString() != "")
            {
                pl.addParameter("@IsManualPaid", SqlDbType.Int, 8, PublicFuction.CNullToInt64(KeyValuePair["IsManualPaid"]));
            }
            if (KeyValuePair.ContainsKey("WithholdingUnitID") && KeyValuePair["WithholdingUnitID"].ToString() != "0")
            {
                pl.addParameter("@WithholdingUnitID", SqlDbType.Int, 8, PublicFuction.CNullToInt64(KeyValuePair["WithholdingUnitID"]));
            }
            if (KeyValuePair.ContainsKey("CustomerName") && KeyValuePair["CustomerName"].ToString() != "")
            {
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["CustomerName"]));
            }
            if (KeyValuePair.ContainsKey("BankCardID") && KeyValuePair["BankCardID"].ToString() != "")
            {
                pl.addParameter("@BankCardID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["BankCardID"]));
            }
            if (KeyValuePair.ContainsKey("CreateUserID") && KeyValuePair["CreateUserID"].ToString() != "0")
            {
                pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["CreateUserID"]));
            }
            if (KeyValuePair.ContainsKey("RemittingUserID") && KeyValuePair["RemittingUserID"].ToString() != "0")
            {
                pl.addParameter("@RemittingUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(KeyValuePair["RemittingUserID"]));
            }
            // When both remitting dates are present, Wygl_Charge_DeteleRepeatRemittingBank runs
            // for that range before the caller's query. Its errors are swallowed inside
            // DeteleRepeatRemittingBank, so the query goes ahead either way.
            if (KeyValuePair.ContainsKey("RemittingBankBeginDate") && KeyValuePair.ContainsKey("RemittingBankEndDate"))
            {
                DeteleRepeatRemittingBank(PublicFuction.CNullToStr(KeyValuePair["RemittingBankBeginDate"]), PublicFuction.CNullToStr(KeyValuePair["RemittingBankEndDate"]));
            }
            return pl;
        }
        /// <summary>
        /// /获取过滤条件WhereSql
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        private string GetWhereAddSql(string BindCondition, out long houseID)
        {
            // Text form of the same filter, used by the ad-hoc SQL methods. Each clause starts
            // with "and" and ends with a line break, so the result can follow "where 1 = 1"
            // directly. Text values have single quotes doubled so they stay inside their SQL
            // literal; ID values go through CNullToInt64, so only a number is written into the
            // SQL. houseID is returned separately instead of as a clause, because callers filter
            // by house through #TempHouse.
            string WhereStr = string.Empty;
            houseID = 0;
            GetStandardWhereSql(BindCondition, out KeyValuePair);

            if (KeyValuePair.ContainsKey("HouseID"))
            {
                houseID = PublicFuction.CNullToInt64(KeyValuePair["HouseID"]);
            }

            if (KeyValuePair.ContainsKey("HouseName") && !String.IsNullOrEmpty(KeyValuePair["HouseName"].ToString()))
            {
                // Example: a HouseName of A'1 becomes and a.HouseName like '%A''1%', a substring
                // match on the house name.
                WhereStr += "and a.HouseName like '%" + KeyValuePair["HouseName"].ToString().Replace("'", "''") + "%' " + "\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                WhereStr += "and a.CalcStartDate >= '" + KeyValuePair["CalcStartDate"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                WhereStr += "and a.CalcEndDate <= '" + KeyValuePair["CalcEndDate"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingBankBeginDate"))
            {
                WhereStr += "and a.RemittingBankDate >= '" + KeyValuePair["RemittingBankBeginDate"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingBankEndDate"))
            {
                // Makes the end date inclusive of the whole end day. DATEADD adds one day, and
                // style 121 cut to 10 characters gives yyyy-mm-dd. A remitting time late on the
                // end day is therefore still below that bound, while midnight of the following day
                // is excluded.
                WhereStr += "and a.RemittingBankDate < CONVERT(VARCHAR(10),DATEADD(DAY,1,'" + KeyValuePair["RemittingBankEndDate"].ToString().Replace("'", "''") + "'),121)  " + "\r\n";
            }
            if (KeyValuePair.ContainsKey("ChargeItemID") && KeyValuePair["ChargeItemID"].ToString() != "0")
            {
                WhereStr += "and a.ChargeItemID =" + PublicFuction.CNullToInt64(KeyValuePair["ChargeItemID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("BankID") && KeyValuePair["BankID"].ToString() != "0")
            {
                WhereStr += "and a.BankID =" + PublicFuction.CNullToInt64(KeyValuePair["BankID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("IsPaidName") && KeyValuePair["IsPaidName"].ToString() != "")
            {
                WhereStr += "and a.IsPaidName ='" + KeyValuePair["IsPaidName"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            if (KeyValuePair.ContainsKey("IsManualPaid") && KeyValuePair["IsManualPaid"].ToString() != "")
            {
                // IsManualPaid is written as a quoted literal; SQL Server converts it to the
                // column's type when comparing.
                WhereStr += "and a.IsManualPaid ='" + KeyValuePair["IsManualPaid"].ToString().Replace("'", "''") + "'" + "\r\n";
            }
            if (KeyValuePair.ContainsKey("WithholdingUnitID") && KeyValuePair["WithholdingUnitID"].ToString() != "0")
            {
                // This clause names the cb alias, so it only binds in queries that join
                // Wygl_Tenement_CustomerBankInfo as cb; the withholding-unit key must reach only
                // those queries.
                WhereStr += "and isnull(cb.WithholdingUnitID,'')=" + PublicFuction.CNullToInt64(KeyValuePair["WithholdingUnitID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("CustomerName") && KeyValuePair["CustomerName"].ToString() != "")
            {
                WhereStr += "and a.CustomerName like '%" + KeyValuePair["CustomerName"].ToString().Replace("'", "''") + "%' " + "\r\n";
            }
            if (KeyValuePair.ContainsKey("BankCardID") && KeyValuePair["BankCardID"].ToString() != "")
            {
                WhereStr += "and a.BankCardID like '%" + KeyValuePair["BankCardID"].ToString().Replace("'", "''") + "%' " + "\r\n";
            }
            if (KeyValuePair.ContainsKey("CreateUserID") && KeyValuePair["CreateUserID"].ToString() != "0")
            {
                WhereStr += "and a.CreateUserID =" + PublicFuction.CNullToInt64(KeyValuePair["CreateUserID"]) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("RemittingUserID") && KeyValuePair["RemittingUserID"].ToString() != "0")
            {
                WhereStr += "and a.RemittingUserID =" + PublicFuction.CNullToInt64(KeyValuePair["RemittingUserID"]) + "\r\n";
            }
            // Same range-triggered DeteleRepeatRemittingBank call as in the parameter overload,
            // made before the caller runs its SQL.
            if (KeyValuePair.ContainsKey("RemittingBankBeginDate") && KeyValuePair.ContainsKey("RemittingBankEndDate"))
            {
                DeteleRepeatRemittingBank(PublicFuction.CNullToStr(KeyValuePair["RemittingBankBeginDate"]), PublicFuction.CNullToStr(KeyValuePair["RemittingBankEndDate"]));
            }
            return WhereStr;
        }
        /// <summary>
        /// 托收单批量产生
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="RemittingBankDate"></param>
        /// <returns></returns>
        public ReturnCode BatchAdd(string HouseID, string ChargeItemID, string CalcStartDate, string CalcEndDate, string RemittingBankDate, int isDelaySum)
        {
            // Wraps the Charge_RemittingBankBatchAdd procedure. HouseID and ChargeItemID are
            // passed as untyped text, and isDelaySum is passed as VarChar. The method never
            // throws: any exception comes back in rc with Code -999 and the message passed through
            // PublicFrame.GetReplacedMessage.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, ChargeItemID);
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pl.addParameter("@RemittingBankDate", SqlDbType.VarChar, 10, RemittingBankDate);
                pl.addParameter("@IsDelaySum", SqlDbType.VarChar, 10, isDelaySum);
                // The user ID comes from the ASP.NET session, unlike the other methods, which read
                // SystemUsers.UserID. This call therefore needs an HttpContext with a session. A
                // missing UserID entry throws on ToString and ends in the -999 path.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                rc = DataSource.RunProc("Charge_RemittingBankBatchAdd", pl);
                pl.clareParameters();

            }
            catch (Exception ex)
            {
                // Callers tell failure apart by Code -999; a result from the procedure itself is
                // returned unchanged.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }

        #region 以托收单导出（银行提供的托收单格式）

        /// <summary>
        /// Picks the bank's file layout through ChargeRemittingBankFileSetItem for the house and
        /// bank, then writes into a folder under the site's upload\file\RemittingBank directory.
        /// Condition is passed unchanged to BindDataGroupByBankCardID by whichever writer runs.
        /// </summary>
        public void Export(int HouseID, int BankID, string RemittingBankDate, string RemittingBankEndDate, string Condition)
        {

            ChargeRemittingBankFileSetItem remittingItem = new ChargeRemittingBankFileSetItem(HouseID, BankID);

            RemittingBankDate = RemittingBankDate + "~" + RemittingBankEndDate;
            // Example: begin X, end Y and HouseID 7 give the folder RemittingBank\X~Y_7\. The
            // trailing separator matters, because the writers append the file name directly to
            // this path.
            string savePath = @"RemittingBank\" + RemittingBankDate + "_" + HouseID.ToString() + @"\";
            string sPath = System.Web.HttpContext.Current.Server.MapPath("~") + @"\upload\file\" + savePath;
            // Only FileType txt or dbf produces output; any other value returns without writing
            // anything and without an error.
            if (remittingItem.FileType == "txt")
            {
                ExportToTxt(remittingItem, sPath, Condition);
            }
            else if (remittingItem.FileType == "dbf")
            {
                ExportToDbf(remittingItem, sPath, Condition);
            }
        }

        public void ExportToTxt(ChargeRemittingBankFileSetItem remittingItem, string sPath, string Condition)
        {
            // Writes two text files from the grouped rows of BindDataGroupByBankCardID. The detail
            // file has one line per card and date, built by filling the placeholders in
            // DetailFileStyle. The total file is built from TotalFileStyle and carries the sum and
            // the row count. No rows is treated as an error, so in that case neither file is
            // created.
            StringBuilder FileContent = new StringBuilder();
            decimal TotalMoney = 0.00m;

            try
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                dt = BindDataGroupByBankCardID(Condition);
                if (dt != null && dt.Rows.Count > 0)
                {
                    //循环每条记录
                    for (int i = 0; ((dt != null) && (i < dt.Rows.Count)); i++)
                    {
                        string a = remittingItem.DetailFileStyle;
                        a = a.Replace("{客户房号}", dt.Rows[i]["HouseName"].ToString());
                        a = a.Replace("{客户名称}", dt.Rows[i]["CustomerName"].ToString());
                        a = a.Replace("{开户姓名}", dt.Rows[i]["BankCardName"].ToString());
                        a = a.Replace("{银行卡号}", dt.Rows[i]["BankCardID"].ToString());
                        // The amount is rounded to 2 places and left-padded to 10 characters, so
                        // 1234.56 becomes three spaces followed by 1234.56. A placeholder missing
                        // from the template is simply not filled, and unknown placeholders are
                        // left as written.
                        a = a.Replace("{应收金额}", Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]), 2).ToString().PadLeft(10));
                        FileContent.Append(a);
                        FileContent.Append("\r\n");
                        // The total adds the same rounded amounts that were written on each line,
                        // so it matches the sum of the detail lines. Math.Round rounds midpoints
                        // to even: 10.005 becomes 10.00, and with a second line of 20 the total is
                        // 30.00.
                        TotalMoney = TotalMoney + Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]), 2);

                    }
                    WriteFile(sPath, remittingItem.DetailFileName, FileContent);
                    // Setting Length to 0 empties the builder for reuse with the total file; the
                    // detail file has already been written by this point.
                    FileContent.Length = 0;
                    // The {汇总金额} placeholder gets TotalMoney's default ToString, without padding,
                    // and {汇总记录} gets the number of grouped rows.
                    FileContent.Append(remittingItem.TotalFileStyle.Replace("{汇总金额}", (TotalMoney).ToString()).Replace("{汇总记录}", dt.Rows.Count.ToString()).ToString());
                    WriteFile(sPath, remittingItem.TotalFileName, FileContent);
                }
                else
                {
                    throw new Exception("没有银行托收单无法产生托收文件，请先产生银行托收单！");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the no-rows message, is rethrown as a new plain
                // Exception that carries only the message text.
                throw new Exception(ex.Message);
            }

        }

        public void ExportToDbf(ChargeRemittingBankFileSetItem remittingItem, string sPath, string Condition)
        {
            // Creates the dbf through the Dbf wrapper. The field layout comes from five
            // '|'-separated lists in the file setting, read in parallel by index, and then one
            // record is appended per grouped row. The old detail file is deleted first, so
            // Dbf_CreateFile starts from nothing. Only a detail file is produced; this format has
            // no total file.
            StringBuilder FileContent = new StringBuilder();

            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }
            string DetailFileName = sPath + remittingItem.DetailFileName;
            if (System.IO.File.Exists(DetailFileName))
            {
                System.IO.File.SetAttributes(DetailFileName, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(DetailFileName);
            }
            // The handle is created before the try block so that the catch can close and release
            // it on every failure path, including the early layout check.
            int dbfint = Dbf.Dbf_CreateMe();

            try
            {
                string FieldNameList = remittingItem.FieldNameList;
                string[] FieldName = FieldNameList.Split('|');
                string FieldTypeList = remittingItem.FieldTypeList;
                string[] FieldType = FieldTypeList.Split('|');
                string FieldLengthList = remittingItem.FieldLengthList;
                string[] FieldLength = FieldLengthList.Split('|');
                string FieldDecimalList = remittingItem.FieldDecimalList;
                string[] FieldDecimal = FieldDecimalList.Split('|');
                string FieldValueList = remittingItem.FieldValueList;
                string[] FieldValue = FieldValueList.Split('|');
                // j counts every list entry, including the last one, which the loop skips and
                // replaces with an empty terminator field. A name list written as A|B| gives 3
                // entries: fields A and B plus the terminator. With a single entry there is no
                // real field, so the setting is rejected. The type, length, decimal and value
                // lists must each have at least j-1 entries, or indexing throws.
                int j = FieldName.Length;
                Dbf.Field_REC[] fieldmy = new Dbf.Field_REC[j];
                if (j == 1)
                {
                    throw new Exception("dbf文件设置有问题，请检查文件设置！");
                }
                for (int i = 0; i < j - 1; i++)
                {
                    char ftype = Convert.ToChar(FieldType[i]);

                    Dbf.Field_REC field = new Dbf.Field_REC();
                    field.field_name = FieldName[i];
                    field.field_type = ftype;
                    field.field_offset = 0;
                    field.dummy = "";

                    if (ftype == 'N')
                    {
                        // For numeric fields, len_info packs the decimal count into the high byte
                        // and the length into the low byte: length 10 with 2 decimals gives
                        // 2*256+10 = 522. All other types store just the length.
                        field.len_info = Convert.ToInt16(Convert.ToInt16(FieldDecimal[i]) * 256 + Convert.ToInt16(FieldLength[i]));
                    }
                    else
                    {
                        field.len_info = Convert.ToInt16(FieldLength[i]);
                    }
                    field.filler = "";
                    fieldmy[i] = field;

                }
                // Terminator entry with an empty name and zero length, placed in the last slot of
                // fieldmy so Dbf_CreateFile sees where the field list ends.
                Dbf.Field_REC field1 = new Dbf.Field_REC();
                field1.field_name = "";
                field1.field_type = 'C';
                field1.field_offset = 0;
                field1.dummy = "";
                field1.len_info = 0;
                field1.filler = "";
                fieldmy[j - 1] = field1;
                //产生dbf文件
                bool boolCreate = Dbf.Dbf_CreateFile(dbfint, DetailFileName, fieldmy);
                if (boolCreate == false)
                {
                    throw new Exception("产生托收文件失败，请重试！");
                }

                System.Data.DataTable dt = new System.Data.DataTable();
                dt = BindDataGroupByBankCardID(Condition);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; ((dt != null) && (i < dt.Rows.Count)); i++)
                    {
                        //客户房号
                        string HouseName = dt.Rows[i]["HouseName"].ToString();
                        //客户名称
                        string CustomerName = dt.Rows[i]["CustomerName"].ToString();
                        //银行卡号
                        string ShoukuanNO = dt.Rows[i]["BankCardID"].ToString();
                        //应收金额
                        string Amount = dt.Rows[i]["ShouldPaidBalance"].ToString();
                        //开户姓名
                        string BankName = dt.Rows[i]["BankCardName"].ToString();

                        // The record buffer is cleared before each row, so a field whose
                        // FieldValue isn't exactly one of the five placeholders stays empty. The
                        // match is on the whole string, not on a substring.
                        Dbf.Dbf_ClearRecBuf(dbfint);
                        for (int k = 0; k < j - 1; k++)
                        {
                            string fieldValstring = FieldValue[k];
                            switch (fieldValstring)
                            {
                                case "{客户房号}":
                                    Dbf.Dbf_ReplRecField(dbfint, HouseName, FieldName[k]);
                                    break;
                                case "{客户名称}":
                                    Dbf.Dbf_ReplRecField(dbfint, CustomerName, FieldName[k]);
                                    break;
                                case "{银行卡号}":
                                    Dbf.Dbf_ReplRecField(dbfint, ShoukuanNO, FieldName[k]);
                                    break;
                                case "{应收金额}":
                                    // The amount is written as the raw ShouldPaidBalance text,
                                    // without the rounding and padding that the txt export
                                    // applies.
                                    Dbf.Dbf_ReplRecField(dbfint, Amount, FieldName[k]);
                                    break;
                                case "{开户姓名}":
                                    Dbf.Dbf_ReplRecField(dbfint, BankName, FieldName[k]);
                                    break;

                            }

                        }
                        Dbf.Dbf_AppendRec(dbfint);//增加记录
                    }
                    // Close and DeleteMe run here on success and in the catch on failure, so each
                    // path releases the handle once.
                    Dbf.Dbf_Close(dbfint);
                    Dbf.Dbf_DeleteMe(dbfint);

                }
                else
                {
                    throw new Exception("没有银行托收单无法产生托收文件，请先产生银行托收单！");
                }
            }
            catch (Exception ex)
            {
                Dbf.Dbf_Close(dbfint);
                Dbf.Dbf_DeleteMe(dbfint);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the file at Path+FileName with FileContent. It creates the folder and clears
        /// attributes so a read-only old file can be deleted, then opens with CreateNew, which
        /// fails if a file still exists. Errors are shown through PublicFuction.PopMsg and not
        /// rethrown, so ExportToTxt carries on and reports success even after a failed write.
        /// </summary>
        public void WriteFile(string Path, string FileName, StringBuilder FileContent)
        {
            try
            {
                if (!Directory.Exists(Path))
                    Directory.CreateDirectory(Path);
                FileName = Path + FileName;
                if (System.IO.File.Exists(FileName))
                {
                    System.IO.File.SetAttributes(FileName, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(FileName);
                }
                // StreamWriter over a stream writes UTF-8 without a byte-order mark by default, so
                // the bank files get that encoding.
                FileStream fs = new FileStream(FileName, FileMode.CreateNew);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(FileContent.ToString());
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                PublicFuction.PopMsg(ex.Message.ToString());
            }

        }

        #endregion

        public DataTable GetExcelSet(int WithholdingUnitID)
        {
            // Column layout rows for one withholding unit, in cellsorder order. The integer is
            // concatenated into the SQL as a number, and a DataSource code of zero or below
            // throws.
            string sql = "SELECT * from [Wygl_Charge_ChargeRemittingBankExcelSet]  with (nolock)  where WithholdingUnitID=" + WithholdingUnitID + " order by cellsorder";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }
        #region 托收接口新增code,如需要取请在绑定方法中添加
        /// <summary>
        /// 帐单查询-按房屋id合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByHouseID(string BindCondition)
        {
            // Rows for withholding unit '999', grouped by house, card and remitting day. Both the
            // unit filter and the bank columns depend on p30350070. With 1, only CustomerBankInfo
            // is read, so customers without a cb row drop out. With any other value, cb is used
            // when it exists and IndividualInfo otherwise.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            // This clause is appended to WhereStr, so it lands inside the WHERE after the caller's
            // filters.
            if (p30350070 == 1)
            {
                WhereStr += " and cb.WithholdingUnitID='999' ";   
            }
            else
            {
                WhereStr += "and (case when cb.ID is not null then cb.WithholdingUnitID else b.WithholdingUnitID end)='999' ";
            }

            string sql = GetCteSql(houseID) + "\r\n";

            // strsql is first built for the fallback mode and replaced whole when p30350070 is 1.
            // Both versions start with the CTE text held in sql. sql is then reassigned to strsql,
            // so the FROM part below appends to whichever SELECT was chosen.
            string strsql = sql + " Select a.HouseName,max(a.CustomerName) CustomerName,sum(isnull(a.ShouldPaidBalance,0)) ShouldPaidBalance,a.BankCardID, "
                               + " max(case when cb.ID is not null then cb.BankCardName else b.BankCardName end) BankCardName, "
                               + " max(case when cb.ID is not null then isnull(c2.ParamValueName,'') else isnull(c.ParamValueName,'') end) BankName,"
                               + " max(case when cb.ID is not null then cb.BankAddress else isnull(b.BankAddress,'') end) BankAddress,"
                               + " max(case when cb.ID is not null then isnull(d2.ParamValueName,'') else isnull(d.ParamValueName,'') end) BankAccountKind,"
                               + " max(case when cb.ID is not null then cb.BankCode else isnull(b.BankCode,'') end) BankCode,  convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate  ";

            if (p30350070 == 1)
            {
                strsql = sql + " Select a.HouseName,max(a.CustomerName) CustomerName,sum(isnull(a.ShouldPaidBalance,0)) ShouldPaidBalance,a.BankCardID, "
                               + " max(cb.BankCardName) BankCardName, "
                               + " max(isnull(c2.ParamValueName,'')) BankName,"
                               + " max(cb.BankAddress) BankAddress,"
                               + " max(isnull(d2.ParamValueName,'')) BankAccountKind,"
                               + " max(cb.BankCode) BankCode,convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate  ";

            }



            sql = strsql;

            sql +=
                " FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) "
                 + HouseJoin +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " +
                 "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' " +
                 "left join system_paramvalue c2  with (nolock) on c2.ParamValue = convert(varchar,cb.BankID) and c2.paramtypeid='30250025' " +
                 "left join System_ParamValue d  with (nolock) on d.ParamValue = convert(varchar,b.CardTypeID) and d.ParamTypeID='30250020' " +
                 "left join System_ParamValue d2  with (nolock) on d2.ParamValue = convert(varchar,cb.BankCardType) and d2.ParamTypeID='30250020' " +
                "where 1 = 1 and a.IsManualPaid = 0 and a.KftID=0 " + WhereStr + "" +
                " group by a.HouseName,a.BankCardID,convert(varchar(10),a.RemittingBankDate,120) order by a.HouseName  ";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        #endregion

        #region 托收接口新增monoy,如需要取请在绑定方法中添加
        /// <summary>
        /// 帐单查询-按收费项目ID合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByChargeItem(string BindCondition)
        {
            // Same unit filter and cb-or-b rule as BindDataGroupByHouseID, also grouped by
            // HouseID. It adds collection contact fields from cb, and PreSaleNo from the
            // precinct's CRM_HouseInfo row, reached through CRM_RoomInfo.PrecinctID.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }
            if (p30350070 == 1)
            {
                WhereStr += " and cb.WithholdingUnitID='999' ";
            }
            else
            {
                WhereStr += "and (case when cb.ID is not null then cb.WithholdingUnitID else b.WithholdingUnitID end)='999' ";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // As in BindDataGroupByHouseID, this fallback SELECT is replaced whole by the cb-only
            // version when p30350070 is 1. The FROM part below is shared by both.
            string strsql = sql + " Select a.HouseID,a.HouseName,max(a.CustomerName) CustomerName,sum(isnull(a.ShouldPaidBalance,0)) ShouldPaidBalance,a.BankCardID, "
                               +" max(case when cb.ID is not null then cb.BankCardName else b.BankCardName end) BankCardName, "
                               +" max(case when cb.ID is not null then isnull(c2.ParamValueName,'') else isnull(c.ParamValueName,'') end) BankName,"
                               +" max(case when cb.ID is not null then cb.BankAddress else isnull(b.BankAddress,'') end) BankAddress,"
                               +" max(case when cb.ID is not null then isnull(d2.ParamValueName,'') else isnull(d.ParamValueName,'') end) BankAccountKind,"
                               +" max(case when cb.ID is not null then cb.BankCode else isnull(b.BankCode,'') end) BankCode,  convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate,  "
                                +" max(isnull(cb.BankP,'')) as BankP,max(isnull(cb.BankC,'')) as BankC,  max(isnull(cb.CollectionNumber,'')) as CollectionNumber,max(isnull(cb.CollectionMobliePhone,'')) as CollectionMobliePhone,  max(isnull(p.PreSaleNo,'')) PreSaleNo ";

            if (p30350070 == 1)
            {
                strsql = sql + " Select a.HouseID,a.HouseName,max(a.CustomerName) CustomerName,sum(isnull(a.ShouldPaidBalance,0)) ShouldPaidBalance,a.BankCardID, "
                               + " max(cb.BankCardName) BankCardName, "
                               + " max(isnull(c2.ParamValueName,'')) BankName,"
                               + " max(cb.BankAddress) BankAddress,"
                               + " max(isnull(d2.ParamValueName,'')) BankAccountKind,"
                               + " max(cb.BankCode) BankCode,convert(varchar(10),a.RemittingBankDate,120) as RemittingBankDate,  "
                                + " max(isnull(cb.BankP,'')) as BankP,max(isnull(cb.BankC,'')) as BankC,  max(isnull(cb.CollectionNumber,'')) as CollectionNumber,max(isnull(cb.CollectionMobliePhone,'')) as CollectionMobliePhone,  max(isnull(p.PreSaleNo,'')) PreSaleNo ";

            }



            sql = strsql;

            // r and p are left joins, so a house without a room row still appears, with an empty
            // PreSaleNo from the isnull.
            sql +=
                " FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) "
                 + HouseJoin +
                "left join CRM_RoomInfo r  with (nolock) on r.HouseID = a.HouseID " +
                "left join CRM_HouseInfo p with (nolock) on p.ID=r.PrecinctID " +
                "left join Wygl_Tenement_IndividualInfo b  with (nolock) on b.CustomerID = a.CustomerID " +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " +
                 "left join system_paramvalue c  with (nolock) on c.ParamValue = convert(varchar,a.BankID) and c.paramtypeid='30250025' " +
                 "left join system_paramvalue c2  with (nolock) on c2.ParamValue = convert(varchar,cb.BankID) and c2.paramtypeid='30250025' " +
                 "left join System_ParamValue d  with (nolock) on d.ParamValue = convert(varchar,b.CardTypeID) and d.ParamTypeID='30250020' " +
                 "left join System_ParamValue d2  with (nolock) on d2.ParamValue = convert(varchar,cb.BankCardType) and d2.ParamTypeID='30250020' " +
                "where 1 = 1 and a.IsManualPaid = 0 and a.KftID=0 " + WhereStr + "" +
                " group by a.HouseID,a.HouseName,a.BankCardID,convert(varchar(10),a.RemittingBankDate,120) order by a.HouseName  ";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        #endregion

        #region 快付通

        /// <summary>
        /// 帐单查询-按收费项目ID合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByKft(string BindCondition)
        {
            // Source rows for Kft and Batchacp3 batches. It takes bills that aren't manually paid,
            // aren't in a batch yet (KftID=0), have a positive ShouldPaidBalance, and whose cb row
            // has WithholdingUnitID '100'. These are summed per card, remitting date, house ID and
            // house name. PrecinctID is the largest precinct ID found for the group, and rows are
            // ordered by HouseName.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // RemittingBankDate is grouped as stored, not by day, so two remitting times on one
            // day give two rows.
            sql +=
                " Select max(p.ID) as PrecinctID,sum(isnull(a.ShouldPaidBalance,0)) ShouldPaidBalance,a.BankCardID, max(cb.BankCardName) BankCardName,max(cb.BankCode) BankCode, a.RemittingBankDate,  a.HouseID,a.HouseName,max(cb.Agrmno) Agrmno"
                + " FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) "
                 + HouseJoin +
                "left join CRM_RoomInfo r  with (nolock) on r.HouseID = a.HouseID " +
                "left join CRM_HouseInfo p with (nolock) on p.ID=r.PrecinctID " +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " +
                "where 1 = 1 and a.IsManualPaid = 0 and a.KftID=0 and a.ShouldPaidBalance>0 " + WhereStr + "";
            // Appended after WhereStr, so this test still falls inside the WHERE and before the
            // GROUP BY.
            sql+= " and cb.WithholdingUnitID='100' ";
            sql +=" group by a.BankCardID,a.RemittingBankDate,a.HouseID,a.HouseName order by a.HouseName   ";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }


        /// <summary>
        /// 修改托收记录
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable UpdateKftRemittingBank(string BindCondition, long KftID, long kID)
        {
            // Moves bills between batches in one SQL batch. Every bill that matches the condition,
            // has unit '100' and currently carries KftID kID is given KftID. Called with (ID, 0)
            // it claims free bills for batch ID; with (0, ID) it releases them back. After the
            // update, a positive KftID selects the sum of ShouldPaidBalance over all bills now
            // carrying it, so the caller gets one row.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            // The join to cb is an inner join, so bills without a CustomerBankInfo row are never
            // claimed. There is no ShouldPaidBalance > 0 test here. The claimed sum can therefore
            // differ from the total that BindDataGroupByKft produced for the same condition.
            sql = sql + " update Wygl_Charge_ChargeRemittingBank set KftID=" + KftID + " where id in (select a.ID FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) "
               + HouseJoin
               + " inner join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID "
               + "where 1 = 1 and a.IsManualPaid = 0 " + WhereStr + "";
            sql += " and cb.WithholdingUnitID='100' ";
            sql += " and  KftID=" + kID + ") ";

            if (houseID > 0)
            {
                sql += " drop table #TempHouse " + "\r\n";
            }

            // The IF tests the literal KftID value, so SQL sees, for example, if (57>0). With 0
            // the following select is skipped, and the returned table has no rows.
            sql += " if (" + KftID + ">0) ";
            sql = sql + " select SUM(ShouldPaidBalance) from Wygl_Charge_ChargeRemittingBank with(nolock) where KftID= " + KftID + "";
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        public string Batchacp(string Condition)
        {
            // Creates a Kft batch without sending it. The steps: read the grouped bills, then stop
            // with a message if there are too many rows or any row exceeds 50000. Next, build one
            // detail per row with a new contract number, insert the header, and claim the bills.
            // Finally, check that the claimed sum equals the computed total, and only then store
            // the details. With no bills, the initial success text is returned unchanged.
            string msg = "托收单产生成功，请到快付通回盘页面确认后发送托收单";

            // Today's yyyyMMdd is only a starting value; it is replaced by the BatNo that the
            // header insert returns.
            string BatNo = DateTime.Now.ToString("yyyyMMdd");
            long ID = 0;
            System.Collections.Generic.List<BatchTrnDetailEntity> JyLishList = new System.Collections.Generic.List<BatchTrnDetailEntity>();
            try
            {

                System.Data.DataTable dt = new DataTable();
                dt = BindDataGroupByKft(Condition);
                if (dt.Rows.Count > 0)
                {
                    SystemParamValue sp = new SystemParamValue();
                    int MaxNum = PublicFuction.CNullToInt(sp.getParamValue(conn, "30350065", "10"));
                    // MaxNum comes from parameter 30350065; 0 or a negative value means no limit.
                    // With MaxNum 10, eleven rows are refused and ten are accepted.
                    if (dt.Rows.Count > MaxNum && MaxNum > 0)
                    {
                        // This branch only sets the message. Nothing is inserted, and the method
                        // falls through to return it at the end.
                        msg = "托收明细不能超过设置[30350065]上限" + MaxNum ;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The 50000 cap applies to each grouped row (card, date and house) and
                            // is checked before anything is written, so one row over the cap
                            // aborts the whole batch.
                            if (PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]) > 50000)
                            {
                                msg = "卡号[" + PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]) + "]房产[" + PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]) + "]金额[" + PublicFuction.CNullToStr(dt.Rows[i]["ShouldPaidBalance"])+ "]超出上限";
                                return msg;
                            }
                        }

                        string SubDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string SzfsWsAddrBAK2Api = sp.getParamValue(conn, "30350065", "1");
                        string CorpNoApi = sp.getParamValue(conn, "30350065", "2");
                        string chkCodeApi = sp.getParamValue(conn, "30350065", "3");
                        string BankNoApi = sp.getParamValue(conn, "30350065", "4");
                        string FeeItemApi = sp.getParamValue(conn, "30350065", "5");
                        string encryptCrtPathApi = sp.getParamValue(conn, "30350065", "6");
                        string signPfxPathApi = sp.getParamValue(conn, "30350065", "7");
                        string signPfxPwdApi = sp.getParamValue(conn, "30350065", "8");
                        string pfxPwdApi = sp.getParamValue(conn, "30350065", "9");
                        string nameflagApi = sp.getParamValue(conn, "30350065", "11");
                        //PrecinctID
                        long PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                        
                        decimal totalMoney = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each detail gets a fresh GuidTo16String contract number and a
                            // 1-based list number. outid carries the house ID, which
                            // KftRemittingBankBack later passes back as @HouseID.
                            string ContractNo = GuidTo16String();
                            BatchTrnDetailEntity detail = new BatchTrnDetailEntity();
                            detail.lstno = i + 1;
                            detail.contractno = ContractNo;
                            detail.custbankno = PublicFuction.CNullToStr(dt.Rows[i]["BankCode"]);
                            detail.custaccno = PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]);
                            detail.custaccname = PublicFuction.CNullToStr(dt.Rows[i]["BankCardName"]);
                            detail.money = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]);//应收账单表

                            detail.outid = PublicFuction.CNullToStr(dt.Rows[i]["HouseID"]);
                            JyLishList.Add(detail);

                            totalMoney = totalMoney + PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]);
                        }
                        // The batch submit date is the first row's remitting date in yyyyMMdd.
                        // Rows are ordered by HouseName, so when the filter spans several dates,
                        // this is the date of the first house in that order.
                        string SubDate1 = PublicFuction.CNullToDate(dt.Rows[0]["RemittingBankDate"]).ToString("yyyyMMdd");
                        BatchAcpEntity tj = new BatchAcpEntity();
                        tj.subdate = SubDate1;
                        tj.batno = BatNo;
                        tj.corpno = CorpNoApi;
                        tj.transcode = "30401";
                        tj.feeitem = FeeItemApi;
                        tj.bankno = chkCodeApi;
                        tj.currency = "CNY";
                        tj.totalnum = dt.Rows.Count;
                        tj.totalmoney = totalMoney;
                        tj.nameflag = nameflagApi;
                        tj.details = JyLishList;

                        // Charge_InsertKftRemittingBank returns the new header's ID and BatNo. An
                        // empty result is reported to the user as an already existing batch.
                        DataTable dt1 = InsertBatchAcp(tj, PrecinctID);
                        if (dt1.Rows.Count > 0)
                        {
                            ID = PublicFuction.CNullToInt(dt1.Rows[0]["ID"]);
                            BatNo = PublicFuction.CNullToStr(dt1.Rows[0]["BatNo"]);
                            tj.batno = BatNo;
                            // Claims the bills. Only bills still at KftID 0 are moved, so bills
                            // taken by another batch in between are left out, and the returned sum
                            // reflects that.
                            DataTable dt2 = UpdateKftRemittingBank(Condition, ID, 0);
                            if (dt2.Rows.Count > 0)
                            {
                                // Example: the computed total is 300.00 but the claimed sum is
                                // 250.00 because one bill went elsewhere. The header is failed,
                                // the bills are released with (0, ID), and the user is asked to
                                // start again.
                                if (totalMoney != PublicFuction.CNullToDec(dt2.Rows[0][0]))
                                {
                                    SetFail(ID);
                                    UpdateKftRemittingBank(Condition, 0,ID);
                                    msg = "快付通托收单金额[" + totalMoney + "]产生变化[" + PublicFuction.CNullToDec(dt2.Rows[0][0]) + "]，请重新托收";
                                    return msg;
                                }

                                // Details are stored only after the sum check passes, so a batch
                                // failed at that check has no detail rows.
                                foreach (BatchTrnDetailEntity detail in JyLishList)
                                {
                                    InsertBatchAcpDetail(detail, ID);
                                }
                            }
                            else
                            {
                                SetFail(ID);
                                msg = "已存在快付通托收单，请勿重复托收";
                                return msg;
                            }
                        }
                        else
                        {
                            SetFail(ID);
                            msg = "已存在快付通托收单，请勿重复托收";
                            return msg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception fails the header. Before the insert succeeds, ID is still 0, so
                // the update targets ID 0.
                SetFail(ID);
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// 快付通托收审核
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string Batchacp2(string Condition)
        {
            // Creates the batch the same way as Batchacp, then sends it at once. After the details
            // are stored, a BATCHACP message is signed with the configured certificate files and
            // sent through MsgSender. Only response status "02" keeps the batch; any other status
            // fails the header and releases its bills. Unlike Batchacp, the message starts empty,
            // so with no bills the method returns an empty string.
            string msg = "";

            string BatNo = DateTime.Now.ToString("yyyyMMdd");
            long ID = 0;
            System.Collections.Generic.List<BatchTrnDetailEntity> JyLishList = new System.Collections.Generic.List<BatchTrnDetailEntity>();
            try
            {

                System.Data.DataTable dt = new DataTable();
                dt = BindDataGroupByKft(Condition);
                if (dt.Rows.Count > 0)
                {
                    SystemParamValue sp = new SystemParamValue();
                    int MaxNum = PublicFuction.CNullToInt(sp.getParamValue(conn, "30350065", "10"));
                    if (dt.Rows.Count > MaxNum && MaxNum > 0)
                    {
                        msg = "托收明细不能超过设置[30350065]上限" + MaxNum;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]) > 50000)
                            {
                                msg = "卡号[" + PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]) + "]房产[" + PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]) + "]金额[" + PublicFuction.CNullToStr(dt.Rows[i]["ShouldPaidBalance"]) + "]超出上限";
                                return msg;
                            }
                        }

                        string SubDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string SzfsWsAddrBAK2Api = sp.getParamValue(conn, "30350065", "1");
                        string CorpNoApi = sp.getParamValue(conn, "30350065", "2");
                        string chkCodeApi = sp.getParamValue(conn, "30350065", "3");
                        string BankNoApi = sp.getParamValue(conn, "30350065", "4");
                        string FeeItemApi = sp.getParamValue(conn, "30350065", "5");
                        string encryptCrtPathApi = sp.getParamValue(conn, "30350065", "6");
                        string signPfxPathApi = sp.getParamValue(conn, "30350065", "7");
                        string signPfxPwdApi = sp.getParamValue(conn, "30350065", "8");
                        string pfxPwdApi = sp.getParamValue(conn, "30350065", "9");

                        string nameflagApi = sp.getParamValue(conn, "30350065", "11");

                        //PrecinctID
                        long PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);

                        decimal totalMoney = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string ContractNo = GuidTo16String();
                            BatchTrnDetailEntity detail = new BatchTrnDetailEntity();
                            detail.lstno = i + 1;
                            detail.contractno = ContractNo;
                            detail.custbankno = PublicFuction.CNullToStr(dt.Rows[i]["BankCode"]);
                            detail.custaccno = PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]);
                            detail.custaccname = PublicFuction.CNullToStr(dt.Rows[i]["BankCardName"]);
                            detail.money = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]);//应收账单表

                            detail.outid = PublicFuction.CNullToStr(dt.Rows[i]["HouseID"]);
                            JyLishList.Add(detail);

                            totalMoney = totalMoney + PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]);
                        }
                        string SubDate1 = PublicFuction.CNullToDate(dt.Rows[0]["RemittingBankDate"]).ToString("yyyyMMdd");
                        BatchAcpEntity tj = new BatchAcpEntity();
                        tj.subdate = SubDate1;
                        tj.batno = BatNo;
                        tj.corpno = CorpNoApi;
                        tj.transcode = "30401";
                        tj.feeitem = FeeItemApi;
                        tj.bankno = chkCodeApi;
                        tj.currency = "CNY";
                        tj.totalnum = dt.Rows.Count;
                        tj.totalmoney = totalMoney;
                        tj.nameflag = nameflagApi;
                        tj.details = JyLishList;

                        DataTable dt1 = InsertBatchAcp(tj, PrecinctID);
                        if (dt1.Rows.Count > 0)
                        {
                            ID = PublicFuction.CNullToInt(dt1.Rows[0]["ID"]);
                            BatNo = PublicFuction.CNullToStr(dt1.Rows[0]["BatNo"]);
                            tj.batno = BatNo;
                            DataTable dt2 = UpdateKftRemittingBank(Condition, ID, 0);
                            if (dt2.Rows.Count > 0)
                            {
                                if (totalMoney != PublicFuction.CNullToDec(dt2.Rows[0][0]))
                                {
                                    SetFail(ID);
                                    UpdateKftRemittingBank(Condition, 0, ID);
                                    msg = "快付通托收单金额[" + totalMoney + "]产生变化[" + PublicFuction.CNullToDec(dt2.Rows[0][0]) + "]，请重新托收";
                                    return msg;
                                }

                                foreach (BatchTrnDetailEntity detail in JyLishList)
                                {
                                    InsertBatchAcpDetail(detail, ID);
                                }

                                //开始发送快付通托收
                                MsgHeader header = new MsgHeader();
                                header.msgType = "BATCHACP";
                                header.version = "2.0";
                                header.subNode = CorpNoApi;
                                // The header row's ID doubles as the message number, and
                                // BiztranSend(long) reuses it when resending the same batch.
                                header.msgNo = ID;
                                header.respType = "0";
                                header.zipType = "1";
                                header.returnEncrypt = false;
                                header.gatewayVersion = "2.0";
                                header.sendTime = DateTime.Now;

                                SendParamters param = new SendParamters();
                                param.transferType = SzfsWebserviceV2Api.TransferType.Web;
                                // Certificate file names from the parameters are joined under the
                                // KFT folder of the application base directory.
                                param.encryptCrtPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + encryptCrtPathApi;
                                param.signPfxPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + signPfxPathApi;
                                param.signPfxPwd = signPfxPwdApi;
                                param.wsAddr = SzfsWsAddrBAK2Api;

                                // The request is serialized to JSON and logged to both logs before
                                // sending, and the reply is logged the same way afterwards.
                                string tj1 = JsonConvert.SerializeObject(tj);
                                dbLog.LogMessage("快付通托收请求:" + tj1);
                                InsertSystemLog("快付通托收请求:" + tj1);
                                MsgSender sender = new MsgSender(header, tj, param);
                                TransResponse response = new TransResponse();
                                sender.Send(response);
                                string tr1 = JsonConvert.SerializeObject(response);
                                dbLog.LogMessage("快付通托收返回:" + tr1);
                                InsertSystemLog("快付通托收返回:" + tr1);
                                msg = response.remark;
                                // Only "02" leaves the header and its claimed bills in place. The
                                // response remark is returned either way.
                                if (response.status == "02")//受理中 02受理成功 00-成功 01-失败
                                {
                                }
                                else
                                {
                                    SetFail(ID);
                                    UpdateKftRemittingBank(Condition, 0, ID);
                                }

                            }
                            else
                            {
                                SetFail(ID);
                                msg = "已存在快付通托收单，请勿重复托收";
                                return msg;
                            }
                        }
                        else
                        {
                            SetFail(ID);
                            msg = "已存在快付通托收单，请勿重复托收";
                            return msg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // When sending throws, the outcome is unknown, so the batch is looked up by BatNo.
                // Status "00" means the gateway has it; the header is left alone and "已收妥" is
                // returned. Otherwise the header gets SetException. BatNo is the inserted batch
                // number if the insert succeeded, and today's yyyyMMdd otherwise.
                int biztranSquery2 = BiztranSquery2(BatNo);
                if (biztranSquery2 == 1)
                {
                    msg = "已收妥";
                }
                else
                {
                    SetException(ID);
                    msg = ex.Message;
                }
            }
            return msg;
        }

        /// <summary>
        /// 快付通托收审核
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string BiztranSend(long ID)
        {
            // Resends a stored Kft batch. The header (table 0) and details (table 1) come from
            // SearchBatchAcpDetail, and the request is rebuilt from the stored values, not from
            // the current bills. It is sent the same way as in Batchacp2. A normal response
            // changes no status; only an exception leads to BiztranSquery2 and possibly
            // SetException.
            string msg = "";
            string BatNo = "";
            System.Collections.Generic.List<BatchTrnDetailEntity> JyLishList = new System.Collections.Generic.List<BatchTrnDetailEntity>();

            try
            {

                System.Data.DataSet dt = new DataSet();
                dt = SearchBatchAcpDetail(ID);
                // SearchBatchAcpDetail throws when the procedure fails with one table, so that
                // case goes straight to the catch below.
                if (dt != null && dt.Tables.Count > 0)
                {
                    DataTable dtdetail = dt.Tables[1];
                    DataTable dt1 = dt.Tables[0];
                    if (dtdetail.Rows.Count > 0 && dt1.Rows.Count > 0)
                    {


                        SystemParamValue sp = new SystemParamValue();
                        string SubDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string SzfsWsAddrBAK2Api = sp.getParamValue(conn, "30350065", "1");
                        string CorpNoApi = sp.getParamValue(conn, "30350065", "4");
                        string encryptCrtPathApi = sp.getParamValue(conn, "30350065", "6");
                        string signPfxPathApi = sp.getParamValue(conn, "30350065", "7");
                        string signPfxPwdApi = sp.getParamValue(conn, "30350065", "8");
                        string pfxPwdApi = sp.getParamValue(conn, "30350065", "9");
                        string nameflagApi = sp.getParamValue(conn, "30350065", "11");


                        decimal totalMoney = 0;
                        for (int i = 0; i < dtdetail.Rows.Count; i++)
                        {
                            string ContractNo = PublicFuction.CNullToStr(dtdetail.Rows[i]["ContractNo"]);
                            BatchTrnDetailEntity detail = new BatchTrnDetailEntity();
                            detail.lstno = PublicFuction.CNullToInt(dtdetail.Rows[i]["Lstno"]);
                            detail.contractno = ContractNo;
                            detail.custbankno = PublicFuction.CNullToStr(dtdetail.Rows[i]["CustBankno"]);
                            detail.custaccno = PublicFuction.CNullToStr(dtdetail.Rows[i]["CustaccNo"]);
                            detail.custaccname = PublicFuction.CNullToStr(dtdetail.Rows[i]["CustaccName"]);
                            // The total is recomputed from the stored PayMoney values, so the sent
                            // total always equals the sum of the sent details.
                            detail.money = PublicFuction.CNullToDec(dtdetail.Rows[i]["PayMoney"]);//应收账单表

                            detail.outid = PublicFuction.CNullToStr(dtdetail.Rows[i]["HouseID"]);
                            JyLishList.Add(detail);

                            totalMoney = totalMoney + PublicFuction.CNullToDec(dtdetail.Rows[i]["PayMoney"]);
                        }

                        // Batch number, submit date, corp number, fee item and bank number are
                        // taken from the stored header, so the resend repeats the original batch
                        // identity.
                        BatNo = PublicFuction.CNullToStr(dt1.Rows[0]["BatNo"]);
                        string SubDate1 = PublicFuction.CNullToStr(dt1.Rows[0]["SubDate"]);
                        string CorpNoApi1 = PublicFuction.CNullToStr(dt1.Rows[0]["CorpNo"]);
                        string FeeItemApi = PublicFuction.CNullToStr(dt1.Rows[0]["FeeItem"]);
                        string BankNoApi = PublicFuction.CNullToStr(dt1.Rows[0]["BankNo"]);
                        BatchAcpEntity tj = new BatchAcpEntity();
                        tj.subdate = SubDate1;
                        tj.batno = BatNo;
                        tj.corpno = CorpNoApi1;
                        tj.transcode = "30401";
                        tj.feeitem = FeeItemApi;
                        tj.bankno = BankNoApi;
                        tj.currency = "CNY";
                        tj.totalnum = dtdetail.Rows.Count;
                        tj.totalmoney = totalMoney;
                        tj.nameflag = nameflagApi;
                        tj.details = JyLishList;


                        MsgHeader header = new MsgHeader();
                        header.msgType = "BATCHACP";
                        header.version = "2.0";
                        header.subNode = CorpNoApi1;
                        header.msgNo = ID;
                        header.respType = "0";
                        header.zipType = "1";
                        header.returnEncrypt = false;
                        header.gatewayVersion = "2.0";
                        header.sendTime = DateTime.Now;

                        SendParamters param = new SendParamters();
                        param.transferType = SzfsWebserviceV2Api.TransferType.Web;
                        param.encryptCrtPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + encryptCrtPathApi;
                        param.signPfxPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + signPfxPathApi;
                        param.signPfxPwd = signPfxPwdApi;
                        param.wsAddr = SzfsWsAddrBAK2Api;

                        string tj1 = JsonConvert.SerializeObject(tj);
                        dbLog.LogMessage("快付通托收请求:" + tj1);
                        InsertSystemLog("快付通托收请求:" + tj1);
                        MsgSender sender = new MsgSender(header, tj, param);
                        TransResponse response = new TransResponse();
                        sender.Send(response);
                        string tr1 = JsonConvert.SerializeObject(response);
                        dbLog.LogMessage("快付通托收返回:" + tr1);
                        InsertSystemLog("快付通托收返回:" + tr1);
                        msg = response.remark;
                    }
                    else
                    {
                        // An empty header or detail table returns this message without touching
                        // the status.
                        msg = "已存在快付通托收单，请勿重复托收";
                        return msg;
                    }
                }
            }
            catch (Exception ex)
            {
                int biztranSquery2 = BiztranSquery2(BatNo);
                if (biztranSquery2 == 1)
                {
                    msg = "已收妥";
                }
                else
                {
                    SetException(ID);
                    msg = ex.Message;
                }
            }
            return msg;
        }

        /// <summary>
        /// Runs Charge_SearchKftRemittingBankDetail for one header ID. A negative code with a
        /// single table means that table's first cell holds the error text. In that case the header
        /// gets SetFail2, a state BiztranDelete accepts, and the text is thrown. A negative code
        /// with any other table count returns the DataSet as it is.
        /// </summary>
        public DataSet SearchBatchAcpDetail(long ID)
        {
            DataSet dt = new DataSet();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);

                ReturnCode rc = DataSource.RunProc("Charge_SearchKftRemittingBankDetail", pl, dt);
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    if (dt.Tables.Count == 1)
                    {
                        SetFail2(ID);
                        throw new Exception(PublicFuction.CNullToStr(dt.Tables[0].Rows[0][0]));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt;
        }

        /// <summary>
        /// Stores one detail under header ID. The returned table is always empty, so only failure
        /// matters: a code equal to DataSource.FailureCode throws rc.Summary, rethrown as a plain
        /// Exception.
        /// </summary>
        public DataTable InsertBatchAcpDetail(BatchTrnDetailEntity batchAcp, long ID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                pl.addParameter("@Lstno", SqlDbType.Int, 0, batchAcp.lstno);
                pl.addParameter("@ContractNo", SqlDbType.VarChar, 0, batchAcp.contractno);
                pl.addParameter("@CustBankno", SqlDbType.VarChar, 0, batchAcp.custbankno);
                pl.addParameter("@CustaccNo", SqlDbType.VarChar, 0, batchAcp.custaccno);
                pl.addParameter("@CustaccName", SqlDbType.VarChar, 0, batchAcp.custaccname);
                pl.addParameter("@PayMoney", SqlDbType.Decimal, 0, batchAcp.money);//应收账单表
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, batchAcp.outid);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                ReturnCode rc = DataSource.RunProc("Charge_InsertKftRemittingBankDetail", pl);
                pl.clareParameters();
                if (rc.Code == DataSource.FailureCode)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Inserts a batch header and returns the procedure's table; callers read ID and BatNo from
        /// its first row. Only DataSource.FailureCode counts as failure here, unlike the Code &lt;=
        /// 0 test used by the query methods.
        /// </summary>
        public DataTable InsertBatchAcp(BatchAcpEntity batchAcp, long PrecinctID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();

                // The PrecinctID argument is what goes into the @HouseID parameter.
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PrecinctID);
                pl.addParameter("@SubDate", SqlDbType.VarChar, 0, batchAcp.subdate);
                pl.addParameter("@BatNo", SqlDbType.VarChar, 0, batchAcp.batno);
                pl.addParameter("@CorpNo", SqlDbType.VarChar, 0, batchAcp.corpno);
                pl.addParameter("@FeeItem", SqlDbType.VarChar, 0, batchAcp.feeitem);
                pl.addParameter("@BankNo", SqlDbType.VarChar, 0, batchAcp.bankno);
                pl.addParameter("@TotalNum", SqlDbType.Int, 10, batchAcp.totalnum);
                pl.addParameter("@TotalMoney", SqlDbType.Decimal, 0, batchAcp.totalmoney);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                ReturnCode rc = DataSource.RunProc("Charge_InsertKftRemittingBank", pl, dt);
                pl.clareParameters();
                if (rc.Code == DataSource.FailureCode)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// 快付通托收查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string BiztranSquery(string oseqid)
        {
            // Asks the Kft gateway for the result of batch oseqid and books each returned detail
            // through KftRemittingBankBack. Status "00" without a detail list returns remark2 when
            // status2 is "01", and a not-yet-booked message otherwise. Other statuses return
            // remark. Any exception becomes the returned message, including one from
            // KftRemittingBankBack partway through the list, after earlier details were already
            // booked.
            string msg = "";
            try
            {
                SystemParamValue sp = new SystemParamValue();
                //开始查询快付通托收代扣 
                string SzfsWsAddrBAK2Api = sp.getParamValue(conn, "30350065", "1");
                string CorpNoApi = sp.getParamValue(conn, "30350065", "2");
                string chkCodeApi = sp.getParamValue(conn, "30350065", "3");
                string BankNoApi = sp.getParamValue(conn, "30350065", "4");
                string FeeItemApi = sp.getParamValue(conn, "30350065", "5");
                string encryptCrtPathApi = sp.getParamValue(conn, "30350065", "6");
                string signPfxPathApi = sp.getParamValue(conn, "30350065", "7");
                string signPfxPwdApi = sp.getParamValue(conn, "30350065", "8");
                string pfxPwdApi = sp.getParamValue(conn, "30350065", "9");

                Random ro = new Random();
                // Random.Next excludes its upper bound, so msgNo lies between 10000 and 99998.
                int num = ro.Next(10000, 99999);
                MsgHeader header = new MsgHeader();
                header.msgType = "BIZTRANSQUERY";
                header.version = "2.0";
                header.subNode = CorpNoApi;
                header.msgNo = num;
                header.respType = "1";
                header.zipType = "0";
                header.returnEncrypt = false;
                header.gatewayVersion = "2.0";
                header.sendTime = DateTime.Now;

                BizTransQueryEntity tj = new BizTransQueryEntity();

                tj.querytype = "1";
                tj.omsgtype = "BATCHACP";
                tj.oversion = "2.0";
                tj.osubnode = CorpNoApi;
                tj.oseqid = oseqid;


                SendParamters param = new SendParamters();
                param.transferType = SzfsWebserviceV2Api.TransferType.Web;
                param.encryptCrtPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + encryptCrtPathApi;
                param.signPfxPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + signPfxPathApi;
                param.signPfxPwd = signPfxPwdApi;
                param.wsAddr = SzfsWsAddrBAK2Api;

                string tj1 = JsonConvert.SerializeObject(tj);
                dbLog.LogMessage("快付通托收查询请求:" + tj1);
                InsertSystemLog("快付通托收查询请求:" + tj1);
                MsgSender sender = new MsgSender(header, tj, param);
                BizTransQueryResponse response = new BizTransQueryResponse();
                sender.Send(response);
                string tr1 = JsonConvert.SerializeObject(response);
                dbLog.LogMessage("快付通托收查询返回:" + tr1);
                InsertSystemLog("快付通托收查询返回:" + tr1);
                msg = response.remark;
                if (response.status == "00")//受理中 02受理成功 00-成功 01-失败
                {
                    if (response.detaillist == null)
                    {
                        if (response.status2 == "01")
                        {
                            msg = response.remark2;
                        }
                        else
                        {
                            msg = "已收妥未入账,请稍后再试";
                        }
                    }
                    else
                    {
                        System.Collections.Generic.List<BizTransResponseDetail> JyLishList = new System.Collections.Generic.List<BizTransResponseDetail>();
                        JyLishList = response.detaillist;
                        foreach (BizTransResponseDetail item in JyLishList)
                        {
                            // Details are booked one at a time in list order, each through its own
                            // statement, so there is no shared transaction around the loop.
                            KftRemittingBankBack(item, response, oseqid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Books one result detail through Charge_RemittingBankBack_KFT, with the values inlined
        /// into an exec statement. String values have quotes doubled; trnmoney goes in unquoted
        /// through its ToString. A negative return code throws rc.Summary.
        /// </summary>
        public void KftRemittingBankBack(BizTransResponseDetail d, BizTransQueryResponse response, string oseqid)
        {
            //委托协议号     公网转入账号    交易日期  交易金额    对方账户（回盘行）  响应码 响应信息
            string remittingResult = d.procode;
            // Any procode that contains 0000 as a substring counts as success. Procode 0000 gives
            // 成功(0000); procode 1234 with remark X gives X(1234).
            if (d.procode.Contains("0000"))
            {
                remittingResult = "成功(" + remittingResult + ")";
            }
            else
            {
                remittingResult = d.remark + "(" + remittingResult + ")";
            }

            string Sql = "exec Charge_RemittingBankBack_KFT \r\n"
            + "@BankCardID = '" + PublicFuction.CNullToStr(d.custaccno).Replace("'", "''") + "',\r\n"
            + "@RemittingBankDate = '" + PublicFuction.CNullToStr(response.osubdate).Replace("'", "''") + "',\r\n"
            + "@BankBackBalance = " + d.trnmoney.ToString() + ",\r\n"
            + "@ReceiveMessage = '" + PublicFuction.CNullToStr(remittingResult).Replace("'", "''") + "',\r\n"
            + "@Oseqid = '" + PublicFuction.CNullToStr(oseqid).Replace("'", "''") + "',\r\n"
            + "@Contractno = '" + PublicFuction.CNullToStr(d.contractno).Replace("'", "''") + "',\r\n"
            + "@HouseID = '" + PublicFuction.CNullToStr(d.outid).Replace("'", "''") + "',\r\n"
            + "@UserID = " + SystemUsers.UserID + "\r\n";

            ReturnCode rc = DataSource.Execute(Sql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        public void SetException(long ID)
        {
            // Header status values written by this class: SetException 3, SetFail -1, SetFail2 4,
            // SetFail3 0, and BiztranBack 2. Each helper ignores its return code, so a failed
            // update goes unnoticed.
            string sql = "update Wygl_Charge_KftRemittingBank  set KStatus=3  where ID=" + ID;
            ReturnCode rc = DataSource.Execute(sql, null);
        }

        public void SetFail(long ID)
        {
            // After SetFail the header is outside the 0 and 4 states, so BiztranDelete no longer
            // acts on it.
            string sql = "update Wygl_Charge_KftRemittingBank  set KStatus=-1  where ID=" + ID;
            ReturnCode rc = DataSource.Execute(sql, null);
        }

        public void SetFail2(long ID)
        {
            // Written by SearchBatchAcpDetail when the procedure rejects a header; BiztranDelete
            // accepts this state.
            string sql = "update Wygl_Charge_KftRemittingBank  set KStatus=4  where ID=" + ID;
            ReturnCode rc = DataSource.Execute(sql, null);
        }

        public string BiztranDelete(long ID)
        {
            // Deletes a batch only when its KStatus is 0 or 4, the states that SetFail3 and
            // SetFail2 write. It marks the header -1 and returns its bills to KftID 0 so they can
            // be batched again. Both updates run inside the same IF. For any other status nothing
            // changes and the method still returns an empty message.
            string msg = "";
            try
            {
                // The existence check and both updates are sent as one batch, so the status test
                // and the release run together in a single round trip.
                string sql = "IF  EXISTS(SELECT 1 from Wygl_Charge_KftRemittingBank with(nolock) where KStatus in(0,4) and ID=" + ID + ") ";
                sql = sql + " begin ";
                sql = sql + "  update Wygl_Charge_KftRemittingBank  set KStatus=-1  where ID=" + ID;
                sql = sql + "  update Wygl_Charge_ChargeRemittingBank set KftID=0   where KftID=" + ID;
                sql = sql + " end ";

                
                ReturnCode rc = DataSource.Execute(sql, null);
                if (rc.Code < 0)
                {
                    msg = rc.Message;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }
        /// <summary>
        /// 快付通托收查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public int BiztranSquery2(string oseqid)
        {
            // Kft status check used after a failed send. It returns 1 when the query status is
            // "00" and 0 for any other status or any exception, so a network failure reads the
            // same as not received.
            int result = 0;
            try
            {
                SystemParamValue sp = new SystemParamValue();
                //开始查询快付通托收代扣 
                string SzfsWsAddrBAK2Api = sp.getParamValue(conn, "30350065", "1");
                string CorpNoApi = sp.getParamValue(conn, "30350065", "2");
                string chkCodeApi = sp.getParamValue(conn, "30350065", "3");
                string BankNoApi = sp.getParamValue(conn, "30350065", "4");
                string FeeItemApi = sp.getParamValue(conn, "30350065", "5");
                string encryptCrtPathApi = sp.getParamValue(conn, "30350065", "6");
                string signPfxPathApi = sp.getParamValue(conn, "30350065", "7");
                string signPfxPwdApi = sp.getParamValue(conn, "30350065", "8");
                string pfxPwdApi = sp.getParamValue(conn, "30350065", "9");

                Random ro = new Random();
                int num = ro.Next(10000, 99999);
                MsgHeader header = new MsgHeader();
                header.msgType = "BIZTRANSQUERY";
                header.version = "2.0";
                header.subNode = CorpNoApi;
                header.msgNo = num;
                header.respType = "1";
                header.zipType = "0";
                header.returnEncrypt = false;
                header.gatewayVersion = "2.0";
                header.sendTime = DateTime.Now;

                BizTransQueryEntity tj = new BizTransQueryEntity();

                tj.querytype = "1";
                tj.omsgtype = "BATCHACP";
                tj.oversion = "2.0";
                tj.osubnode = CorpNoApi;
                tj.oseqid = oseqid;


                SendParamters param = new SendParamters();
                param.transferType = SzfsWebserviceV2Api.TransferType.Web;
                param.encryptCrtPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + encryptCrtPathApi;
                param.signPfxPath = AppDomain.CurrentDomain.BaseDirectory + @"KFT\" + signPfxPathApi;
                param.signPfxPwd = signPfxPwdApi;
                param.wsAddr = SzfsWsAddrBAK2Api;

                string tj1 = JsonConvert.SerializeObject(tj);
                dbLog.LogMessage("快付通托收查询请求:" + tj1);
                InsertSystemLog("快付通托收查询请求:" + tj1);
                MsgSender sender = new MsgSender(header, tj, param);
                BizTransQueryResponse response = new BizTransQueryResponse();
                sender.Send(response);
                string tr1 = JsonConvert.SerializeObject(response);
                dbLog.LogMessage("快付通托收查询返回:" + tr1);
                InsertSystemLog("快付通托收查询返回:" + tr1);
                if (response.status == "00")//受理中 02受理成功 00-成功 01-失败
                {
                    result = 1;
                }

            }
            catch (Exception)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Multiplies (byte+1) over the 16 GUID bytes into a long, which wraps in unchecked
        /// arithmetic. It then subtracts the current tick count and formats the result as lowercase
        /// hex. Example: first bytes 3 and 4 give 1*4*5 = 20 after two steps. A negative long
        /// prints in two's-complement form, so the text has at most 16 hex digits and can be
        /// shorter.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in System.Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Second log destination next to dbLog; each call creates a SystemOperationLog and adds
        /// the text.
        /// </summary>
        private void InsertSystemLog(string message)
        {
            SystemOperationLog log = new SystemOperationLog();
            log.add(message);
        }

        /// <summary>
        /// 删除选泽时间段的重复数据
        /// </summary>
        /// <param name=""></param>
        public void DeteleRepeatRemittingBank(string RemittingBankBeginDate, string RemittingBankEndDate)
        {
            // Runs Wygl_Charge_DeteleRepeatRemittingBank for the date range; both GetWhereAddSql
            // overloads call it. The return code and any exception are ignored, so the query that
            // triggered it always goes ahead.
            try
            {
                ParameterList pl = new ParameterList();

                pl.addParameter("@RemittingBankBeginDate", SqlDbType.VarChar, 10, RemittingBankBeginDate);
                pl.addParameter("@RemittingBankEndDate", SqlDbType.VarChar, 10, RemittingBankEndDate);

                ReturnCode rc = DataSource.RunProc("Wygl_Charge_DeteleRepeatRemittingBank", pl);

                pl.clareParameters();


            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 通联托收
        /// <summary>
        /// 帐单查询-按收费项目ID合并
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByCalc(string BindCondition)
        {
            // Hands the text filter and the house ID to Wygl_Charge_BindRemittingBankByCalc
            // instead of building the SELECT here. No #TempHouse is created on this side, and
            // HouseJoin stays unused.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);

            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@WhereSql", SqlDbType.VarChar, 0, WhereStr);
            DataTable dt1 = new DataTable();
            // Only a negative code throws here, unlike the Code <= 0 test of the ad-hoc queries.
            ReturnCode rc1 = DataSource.RunProc("Wygl_Charge_BindRemittingBankByCalc", pl, dt1);
            if (rc1.Code < 0)
            {
                throw new Exception(rc1.Summary);
            }
            return dt1;

        }




        /// <summary>
        /// 通联托收单产生
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string Batchacp3(string Condition)
        {
            // Splits the free Kft bills into one or more batches for the AIPG path. Each loop pass
            // inserts a header with zero totals and moves rows from the end of the table into it
            // until the card limit is passed. It then recomputes the header totals from its stored
            // details. The final message adds any bills above their bank's quota, found by
            // BindDataGroupByKft2.
            string msg = "托收单产生成功，请到通联回盘页面审核确认后发送托收单 \r\n";

            // Both values are the current hour as yyyyMMddHH. Every batch of this call shares that
            // prefix and differs only by its GuidTo16String suffix.
            string BatNo = DateTime.Now.ToString("yyyyMMddHH");
            string KftMsgNo = DateTime.Now.ToString("yyyyMMddHH");
            long ID = 0;
            long PrecinctID = 0;
            int BatchMsg = 0;
            int Batchfail = 0;
            string CorpNoApi = sp.getParamValue(conn, "30350065", "3");
            string FeeItemApi = sp.getParamValue(conn, "30350065", "8");
            // MaxNum limits distinct card runs per batch; 0 falls back to 2000.
            int MaxNum = PublicFuction.CNullToInt(sp.getParamValue(conn, "30350065", "9"));
            if (MaxNum == 0) { MaxNum = 2000; }
            try
            {

                System.Data.DataTable dt = new DataTable();
                dt = BindDataGroupByKft(Condition);
                if (dt.Rows.Count > 0)
                {
                        // BatchMsg is the grouped row count before splitting, and it is what the
                        // message reports as created.
                        BatchMsg = dt.Rows.Count;
                        PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);

                        // The loop runs until every row has been removed into some batch.
                        while (dt.Rows.Count > 0)
                        {
                            //批次号
                            string ContractNo = GuidTo16String();
                            //批量托收单
                            BatchAcpEntity tj = new BatchAcpEntity();
                            tj.corpno = CorpNoApi;
                            tj.totalmoney = 0;
                            tj.totalnum = 0;
                            tj.feeitem = FeeItemApi;
                            tj.batno = BatNo + ContractNo;
                            tj.subdate = KftMsgNo;
                            // Only corpno, feeitem, batno, subdate and the zero totals are set on
                            // this header; the totals are filled in after the details are stored.
                            DataTable dt1 = InsertBatchAcp(tj, PrecinctID);
                            if (dt1.Rows.Count > 0)
                            {
                                ID = PublicFuction.CNullToInt64(dt1.Rows[0]["ID"]);

                                //批量托收单明细
                                string lastBankCardID = "";
                                int lastNum = 1;
                                int lstNo = 1;
                                // Walking backwards lets RemoveAt(i) drop the current row without
                                // shifting rows not yet visited. lastNum counts card runs: a new
                                // card number raises it, while a repeat of the previous row's card
                                // does not. Example with MaxNum 2 and cards A, A, B, C read from
                                // the end: A gives lastNum 2, the second A keeps 2, and B raises
                                // it to 3. C then sees 3 > 2, so this batch holds A, A, B, and C
                                // starts the next pass.
                                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                                {
                                    if (lastNum > MaxNum)
                                    {
                                        lastNum = 1;
                                        break;
                                    }
                                    BatchTrnDetailEntity detail = new BatchTrnDetailEntity();
                                    // Here the detail's contract number is the customer's Agrmno
                                    // rather than a generated one. The list number starts at 1
                                    // again in each batch.
                                    detail.contractno = PublicFuction.CNullToStr(dt.Rows[i]["Agrmno"]);
                                    detail.custbankno = PublicFuction.CNullToStr(dt.Rows[i]["BankCode"]);
                                    detail.custaccno = PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]);
                                    detail.custaccname = PublicFuction.CNullToStr(dt.Rows[i]["BankCardName"]);
                                    detail.money = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPaidBalance"]);//应收账单表
                                    detail.lstno = lstNo++;

                                    if (lastNum == 1)
                                    {
                                        lastBankCardID = PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]);
                                        InsertBatchAcpDetail(detail, ID);
                                        lastNum++;
                                        dt.Rows.RemoveAt(i);
                                    }
                                    else
                                    {
                                        if (PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]) == lastBankCardID)
                                        {
                                            InsertBatchAcpDetail(detail, ID);
                                            dt.Rows.RemoveAt(i);
                                        }
                                        else
                                        {
                                            lastBankCardID = PublicFuction.CNullToStr(dt.Rows[i]["BankCardID"]);
                                            InsertBatchAcpDetail(detail, ID);
                                            lastNum++;
                                            dt.Rows.RemoveAt(i);
                                        }
                                    }

                                }

                                // The header was inserted with zero totals; this call sets its
                                // TotalMoney and TotalNum from the detail rows just stored.
                                UpdateKftRemittingBank(ID);

                            }
                            else
                            {
                                // A header insert that returns no row stops the whole run; headers
                                // completed in earlier passes keep their state.
                                throw new Exception("托收单产生失败");
                            }
                        
                        }
                    
                }
            }
            catch (Exception ex)
            {
                // Only the most recent header ID is failed; earlier batches of this call stay as
                // they are.
                SetFail(ID);
                msg = ex.Message;
                return msg;
            }
            // This query runs after the batching and outside the try, so a failure here throws to
            // the caller.
            DataTable dt2 = BindDataGroupByKft2(Condition);
            if (dt2.Rows.Count > 0)
            {
                Batchfail=dt2.Rows.Count;
                msg = "托收单产生成功" + BatchMsg + "条，失败" + Batchfail + "条，请到通联回盘页面审核确认后发送托收单 \r\n";
                for ( int i=0;i<dt2.Rows.Count;i++)
                {
                    // Each over-quota bill is listed with its card name, card number, amount to
                    // two places and the bank's quota.
                    msg = msg + "[" + PublicFuction.CNullToStr(dt2.Rows[i]["BankCardName"]) + "][" + PublicFuction.CNullToStr(dt2.Rows[i]["BankCardID"]) + "]金额" + PublicFuction.CNullToDec(dt2.Rows[i]["ShouldPaidBalance"]).ToString("0.00") + "超限额" + PublicFuction.CNullToDec(dt2.Rows[i]["Quota"]).ToString() + "\r\n";
                }
            }
            else
            {
                msg = "托收单产生成功" + BatchMsg + "条，请到通联回盘页面审核确认后发送托收单 \r\n";
            }
            return msg;

        }

        /// <summary>
        /// 按明细更新托收单总金额和笔数
        /// </summary>
        /// <param name="ID"></param>
        public void UpdateKftRemittingBank(long ID)
        {
            // Sets a header's totalmoney and totalNum from the sum and count of its rows in
            // Wygl_Charge_KftRemittingBankDetail. The result code is ignored. With no detail rows,
            // the count is 0 and the sum is null.
            string sql = " update a set a.totalmoney=b.paymoney,a.totalNum=b.count "
                + "from Wygl_Charge_KftRemittingBank  a with(nolock) "
                + "inner join  (select SUM(paymoney) paymoney,COUNT(1) count "
                + "from Wygl_Charge_KftRemittingBankDetail  with(nolock) where kftid="+ID+") b on "
                + " a.ID="+ID;

            ReturnCode rc = DataSource.Execute(sql, null);
        }


        /// <summary>
        /// 帐单查询-超出银行限额的托收记录
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataGroupByKft2(string BindCondition)
        {
            // Individual bills, not grouped, that Batchacp3 reports as over quota. They need a
            // signed, working cb row with a non-empty Agrmno, must not be manually paid or already
            // batched, and must have a positive amount above a positive Wygl_Charge_BankQuota
            // value for the cb bank. A bank without a quota row drops out, because a comparison
            // with a null quota is never true.
            long houseID = 0;
            string HouseJoin = string.Empty;
            string WhereStr = GetWhereAddSql(BindCondition, out houseID);
            if (houseID > 0)
            {
                HouseJoin = "inner join #TempHouse hh on hh.ID=a.HouseID" + "\r\n";
            }

            string sql = GetCteSql(houseID) + "\r\n";
            sql +=
                " Select a.ID,r.PrecinctID, a.ShouldPaidBalance,a.BankCardID,cb.BankCardName,cb.BankCode,a.RemittingBankDate,isnull(b.Quota,0) Quota,cb.Agrmno"
                + " FROM Wygl_Charge_ChargeRemittingBank_View a  with (nolock) "
                 + HouseJoin +
                "left join CRM_RoomInfo r  with (nolock) on r.HouseID = a.HouseID " +
                 "left join Wygl_Tenement_CustomerBankInfo cb with (nolock) on cb.CustomerID=a.CustomerID and cb.HouseID=a.HouseID " +
                "left join Wygl_Charge_BankQuota b with (nolock) on b.BankID=cb.BankID " +
                "where 1 = 1 " +
                " and cb.IsSigned=1 and cb.Agrmno!='' and cb.IsWork=1 and a.IsManualPaid = 0 and a.KftID=0 " +
                " and a.ShouldPaidBalance>0 and a.ShouldPaidBalance>b.Quota and b.Quota>0 " +
                "" + WhereStr + "";
            sql += " order by a.BankCardID desc,a.HouseID desc,a.ChargeItemID desc  ";

            if (houseID > 0)
            {
                sql += "drop table #TempHouse " + "\r\n";
            }
            //记录返回的数据集
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }


        /// <summary>
        /// 通联托收发送
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string BiztranSend(long ID,string HouseID)
        {
            // Sends a stored batch through the AIPG client. Settings come from parameter 30350065,
            // and a GetNcInterface row for HouseID, when one exists, replaces the user name,
            // password, merchant number, certificate names and certificate password. Amounts are
            // sent in cents, and each detail's Sn is its stored list number.
            string msg = "";
            string BatNo = "";
            string CorpNoApi = sp.getParamValue(conn, "30350065", "1");
            string signPfxPathApi = sp.getParamValue(conn, "30350065", "4");
            string signPfxPwdApi = sp.getParamValue(conn, "30350065", "6");
            string secretkey = sp.getParamValue(conn, "30350065", "8");
            string downkey = sp.getParamValue(conn, "30350065", "3");
            string syspwd = sp.getParamValue(conn, "30350065", "5");
            string incompath = sp.getParamValue(conn, "30350065", "7");
            string certpwd = sp.getParamValue(conn, "30350065", "11");

            // Per-house credentials from GetNcInterface take precedence over the system parameter
            // values whenever a row is found.
            DataTable dt3 = ExportUFIDAForWygl.GetNcInterface(PublicFuction.CNullToInt64(HouseID));
            if (dt3.Rows.Count > 0)
            {
                signPfxPathApi = PublicFuction.CNullToStr(dt3.Rows[0]["UserName"]);//通联对接用户名
                signPfxPwdApi = PublicFuction.CNullToStr(dt3.Rows[0]["PassWord"]);
                downkey = PublicFuction.CNullToStr(dt3.Rows[0]["MerchantId"]);//通联商户号
                syspwd = PublicFuction.CNullToStr(dt3.Rows[0]["SignCert"]);//通联密匙证书名
                incompath = PublicFuction.CNullToStr(dt3.Rows[0]["VerifyCert"]);//通联公匙证书名
                certpwd = PublicFuction.CNullToStr(dt3.Rows[0]["CertPassWord"]);//通联密匙证书密码
            }

            dbLog.LogMessage("通联托收tempSignCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd);
            InsertSystemLog("通联托收tempVerifyCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            // The certificates are loaded before the try block, so a missing file or a wrong
            // password throws to the caller with no status change. MachineKeySet places the
            // private key in the machine key store instead of the user profile.
            X509Certificate2 tempSignCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd, certpwd, X509KeyStorageFlags.MachineKeySet);
            X509Certificate2 tempVerifyCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);


            try
            {
                System.Data.DataSet dt = new DataSet();
                dt = SearchBatchAcpDetail(ID);
                if (dt != null && dt.Tables.Count > 0)
                {
                    DataTable dtdetail = dt.Tables[1];
                    DataTable dt1 = dt.Tables[0];
                    if (dtdetail.Rows.Count > 0 && dt1.Rows.Count > 0)
                    {

                        // The required settings are checked only after a non-empty batch is found.
                        // Each missing one throws inside the try, and because BatNo is still
                        // empty, the catch then resets the header with SetFail3.
                        if (CorpNoApi.Equals(""))
                        {
                            throw new Exception("接口地址未设置，参数【30350065】");
                        }
                        if (signPfxPathApi.Equals(""))
                        {
                            throw new Exception("系统对接用户名未设置，参数【30350065】");
                        }
                        if (signPfxPwdApi.Equals(""))
                        {
                            throw new Exception("私钥证书密码（用户密码）未设置，参数【30350065】");
                        }
                        if (secretkey.Equals(""))
                        {
                            throw new Exception("业务代码未设置，参数【30350065】");
                        }
                        if (downkey.Equals(""))
                        {
                            throw new Exception("商户号未设置，参数【30350065】");
                        }

                    BatNo = PublicFuction.CNullToStr(dt1.Rows[0]["BatNo"]);
                    List<com.aipg.package.DetailRequest> details = new List<com.aipg.package.DetailRequest>();
                    for (int i = 0; i < dtdetail.Rows.Count; i++)
                    {
                        com.aipg.package.DetailRequest detailRequest = new com.aipg.package.DetailRequest();
                        detailRequest.Sn= PublicFuction.CNullToStr(dtdetail.Rows[i]["Lstno"]);
                        detailRequest.BankCode =  PublicFuction.CNullToStr(dtdetail.Rows[i]["CustBankno"]);
                        detailRequest.AccountType = com.aipg.AccountType.PERSONAL;
                        detailRequest.AccountNo = PublicFuction.CNullToStr(dtdetail.Rows[i]["CustaccNo"]);
                        detailRequest.AccountName = PublicFuction.CNullToStr(dtdetail.Rows[i]["CustaccName"]);
                        // Example: a PayMoney of 123.45 becomes 12345.
                        detailRequest.Amount = PublicFuction.CNullToInt64(PublicFuction.CNullToDec(dtdetail.Rows[i]["PayMoney"])*100);
                        detailRequest.AGRMNO = PublicFuction.CNullToStr(dtdetail.Rows[i]["ContractNo"]);
                        detailRequest.Remark = "物业管理费";
                        details.Add(detailRequest);
                    }
                    AIPG aipg = new AIPG();

                    aipg.url = CorpNoApi;
                    aipg.SigneCert = tempSignCert;
                    aipg.VerifyCert = tempVerifyCert;

                    com.aipg.package.BatchCollectionRequest thisRequest = new com.aipg.package.BatchCollectionRequest(
                    signPfxPathApi, signPfxPwdApi, BatNo, 5, secretkey, downkey);
                    foreach (com.aipg.package.DetailRequest dr in details)
                        thisRequest.AddDetail(dr);
                    
                    com.aipg.package.Response resp = aipg.Send(thisRequest);
                    if (resp != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(string.Format("返回码：{0}   错误文本：{1}", resp.RetCode, resp.ErrMsg));
                        // Code 0000 returns the gateway text and keeps the header. Codes 2000 to
                        // 2008, 1108 and 1000 leave the status unchanged and tell the user to
                        // query later.
                        if (resp.RetCode == "0000")
                        {
                            msg = resp.ErrMsg;
                        }
                        else if (resp.RetCode == "2000")
                        {
                            msg = ("系统正在对数据处理,请稍后发起交易查询");
                        }
                        else if (resp.RetCode == "2001")
                        {
                            msg = ("等待商户审核,请稍后发起交易查询");
                        }else if ( resp.RetCode == "2003")
                        {
                            msg = ("等待受理,请稍后发起交易查询");
                        }
                        else if (resp.RetCode == "2005")
                        {
                            msg = ("等待复核,请稍后发起交易查询");
                        }
                        else if (resp.RetCode == "2007")
                        {
                            msg = ("提交银行处理中,请稍后发起交易查询");
                        }
                        else if (resp.RetCode == "2008")
                        {
                            msg = ("实时交易超时,请稍后发起交易查询");
                        }
                        else if (resp.RetCode == "1108" || resp.RetCode == "1000")
                        {
                            msg = (resp.ErrMsg+",请稍后发起交易查询");
                        }
                        else
                        {
                            if (resp is com.aipg.package.TradeResponse)
                            { 
                                com.aipg.package.TradeResponse tres = (com.aipg.package.TradeResponse)resp;
                                foreach (com.aipg.package.RetDetailResponse rr in tres.Details)
                                {
                                    sb.AppendLine(string.Format("* 记录号：{0}  返回码：{1}   错误文本：{2}", rr.Sn, rr.RetCode, rr.ErrMsg));
                                }
                            }
                            // Any other code logs each detail result when the response is a
                            // TradeResponse, then resets the header with SetFail3, which allows
                            // BiztranDelete to remove it.
                            SetFail3(ID);
                            msg = resp.ErrMsg;
                        }
                        dbLog.LogMessage("通联托收协议支付返回:" + sb.ToString());
                        InsertSystemLog("通联托收协议支付返回:" + sb.ToString());
                    }
                    else
                    {
                        // A null response means the request itself failed; LastErr and LastErrMsg
                        // are logged, and the header is reset with SetFail3.
                        dbLog.LogMessage("通联托收协议支付返回:" + string.Format("请求失败！ 错误类型：{0}， 错误描述：{1}", aipg.LastErr, aipg.LastErrMsg));
                        InsertSystemLog("通联托收协议支付返回:" + string.Format("请求失败！ 错误类型：{0}， 错误描述：{1}", aipg.LastErr, aipg.LastErrMsg));
                        SetFail3(ID);
                        msg = aipg.LastErrMsg;
                    }
                    }
                    else
                    {
                    // Empty header or detail tables return an empty message and change nothing.
                    return msg;
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, the outcome is checked by BatNo. A result of 1 (0000 or
                // 4000) keeps the header. A result of 0 (any other code, or a query error) marks
                // it with SetException, and -1 (1002) resets it with SetFail3. An empty BatNo
                // means the batch was never read, so the header is reset at once.
                if (BatNo != "")
                {
                    int biztranSquery2 = BiztranSquery2(BatNo,HouseID);
                    if (biztranSquery2 == 1)
                    {
                        msg = "已收妥";
                    }
                    else if (biztranSquery2 == 0)
                    {
                        SetException(ID);
                        msg = ex.Message;
                    }
                    else
                    {
                        SetFail3(ID);
                        msg = ex.Message;
                    }
                }
                else
                {
                    SetFail3(ID);
                    msg = ex.Message;
                }
            }
            return msg;
        }

        public void SetFail3(long ID)
        {
            // Resetting to 0 puts the header back in a state that BiztranDelete can delete.
            string sql = "update Wygl_Charge_KftRemittingBank  set KStatus=0  where ID=" + ID;
            ReturnCode rc = DataSource.Execute(sql, null);
        }


        /// <summary>
        /// Downloads one day's statement. The date is joined with 000000 and 235959 to span that
        /// day in yyyyMMddHHmmss, so it must be given as yyyyMMdd. Code 0000 saves the base64
        /// CONTENT of DOWNRSP as a zip through Base64StringToFile and returns the file path; any
        /// other code throws ERR_MSG. A null reply returns an empty string.
        /// </summary>
        public string DOWNRSP(string date,string HouseID)
        {
            //开始下载对账单
            string msg = "";

            string CorpNoApi = sp.getParamValue(conn, "30350065", "1");
            string signPfxPathApi = sp.getParamValue(conn, "30350065", "4");
            string signPfxPwdApi = sp.getParamValue(conn, "30350065", "6");
            string secretkey = sp.getParamValue(conn, "30350065", "8");
            string downkey = sp.getParamValue(conn, "30350065", "3");
            string syspwd = sp.getParamValue(conn, "30350065", "5");
            string incompath = sp.getParamValue(conn, "30350065", "7");
            string certpwd = sp.getParamValue(conn, "30350065", "11");

            DataTable dt3 = ExportUFIDAForWygl.GetNcInterface(PublicFuction.CNullToInt64(HouseID));
            if (dt3.Rows.Count > 0)
            {
                signPfxPathApi = PublicFuction.CNullToStr(dt3.Rows[0]["UserName"]);//通联对接用户名
                signPfxPwdApi = PublicFuction.CNullToStr(dt3.Rows[0]["PassWord"]);
                downkey = PublicFuction.CNullToStr(dt3.Rows[0]["MerchantId"]);//通联商户号
                syspwd = PublicFuction.CNullToStr(dt3.Rows[0]["SignCert"]);//通联密匙证书名
                incompath = PublicFuction.CNullToStr(dt3.Rows[0]["VerifyCert"]);//通联公匙证书名
                certpwd = PublicFuction.CNullToStr(dt3.Rows[0]["CertPassWord"]);//通联密匙证书密码
            }

            dbLog.LogMessage("通联托收tempSignCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd);
            InsertSystemLog("通联托收tempVerifyCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            X509Certificate2 tempSignCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd, certpwd, X509KeyStorageFlags.MachineKeySet);
            X509Certificate2 tempVerifyCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);

            try
            {

                if (CorpNoApi.Equals(""))
                {
                    throw new Exception("接口地址未设置，参数【30350065】");
                }
                if (signPfxPathApi.Equals(""))
                {
                    throw new Exception("系统对接用户名未设置，参数【30350065】");
                }
                if (signPfxPwdApi.Equals(""))
                {
                    throw new Exception("私钥证书密码（用户密码）未设置，参数【30350065】");
                }
                if (secretkey.Equals(""))
                {
                    throw new Exception("业务代码未设置，参数【30350065】");
                }
                if (downkey.Equals(""))
                {
                    throw new Exception("商户号未设置，参数【30350065】");
                }

                AIPG aipg= new AIPG();

                aipg.url = CorpNoApi;
                aipg.SigneCert = tempSignCert;
                aipg.VerifyCert = tempVerifyCert;

                // GuidTo16String supplies a fresh request serial for each call.
                com.aipg.package.QtransRequest thisRequest = new com.aipg.package.QtransRequest("2", "1", "1", (date + "000000"), (date + "235959"), "200002", signPfxPathApi, signPfxPwdApi, GuidTo16String(), 5, secretkey, downkey);
                string resultxml = aipg.Send2(thisRequest);
                if (resultxml != null)
                {
                    dbLog.LogMessage("通联托收下载对账单返回:" + resultxml);
                    InsertSystemLog("通联托收下载对账单返回:" + resultxml);
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument(); //创建XML文档
                    // A reply without INFO, RET_CODE or DOWNRSP/CONTENT makes SelectSingleNode
                    // return null, and the following property access throws; the catch rethrows it
                    // as a plain Exception.
                    doc.LoadXml(resultxml); //加载XML文件

                    //确认结果状态
                    string retcode = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("RET_CODE").InnerText;
                    string retmsg = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("ERR_MSG").InnerText;
                    if (retcode == "0000")
                    {
                        string content = doc.DocumentElement.SelectSingleNode("DOWNRSP").SelectSingleNode("CONTENT").InnerText;
                        msg = Base64StringToFile(content, date);
                    }
                    else
                    {
                        throw new Exception(retmsg);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return msg;

        }

        /// <summary>
        /// Decodes the text and writes fileName.zip into a subfolder named fileName inside the
        /// certificate directory under the application base. An earlier file of the same name is
        /// overwritten. Invalid base64 throws FormatException, which is rethrown as a plain
        /// Exception.
        /// </summary>
        public string Base64StringToFile(string base64String, string fileName)
        {
            string fileSavePath = "";
            try
            {
                string recvDir = AppDomain.CurrentDomain.BaseDirectory + "AllinPay\\"+ fileName;
                if (!Directory.Exists(recvDir))
                {
                    Directory.CreateDirectory(recvDir);
                }
                //把base64串变为byte[ ],再写入磁盘
                string strValue = base64String.Trim();
                MemoryStream memStream = new MemoryStream(Convert.FromBase64String(strValue));
                // FileMode.Create truncates an existing file, so downloading the same day again
                // replaces the earlier zip.
                FileStream fileOutStream = new FileStream(recvDir +"\\"+ fileName + ".zip", FileMode.Create, FileAccess.Write);
                byte[] databuff = memStream.ToArray();
                fileOutStream.Write(databuff, 0, databuff.Length);
                fileOutStream.Close();

                fileSavePath = recvDir + "\\" + fileName + ".zip";
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return fileSavePath;
        }

        /// <summary>
        /// 通联交易结果查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public int BiztranSquery2(string oseqid, string HouseID)
        {
            // Returns 1 when RET_CODE is 0000 or 4000 and -1 for 1002. It returns 0 for any other
            // code, a null reply or any exception, including a certificate load failure, since
            // that load sits inside the try here. BiztranSend maps these three values to keep,
            // reset and exception states.
            int result = 0;
            try
            {
                string CorpNoApi = sp.getParamValue(conn, "30350065", "1");
                string signPfxPathApi = sp.getParamValue(conn, "30350065", "4");
                string signPfxPwdApi = sp.getParamValue(conn, "30350065", "6");
                string secretkey = sp.getParamValue(conn, "30350065", "8");
                string downkey = sp.getParamValue(conn, "30350065", "3");
                string syspwd = sp.getParamValue(conn, "30350065", "5");
                string incompath = sp.getParamValue(conn, "30350065", "7");
                string certpwd = sp.getParamValue(conn, "30350065", "11");

                DataTable dt3 = ExportUFIDAForWygl.GetNcInterface(PublicFuction.CNullToInt64(HouseID));
                if (dt3.Rows.Count > 0)
                {
                    signPfxPathApi = PublicFuction.CNullToStr(dt3.Rows[0]["UserName"]);//通联对接用户名
                    signPfxPwdApi = PublicFuction.CNullToStr(dt3.Rows[0]["PassWord"]);
                    downkey = PublicFuction.CNullToStr(dt3.Rows[0]["MerchantId"]);//通联商户号
                    syspwd = PublicFuction.CNullToStr(dt3.Rows[0]["SignCert"]);//通联密匙证书名
                    incompath = PublicFuction.CNullToStr(dt3.Rows[0]["VerifyCert"]);//通联公匙证书名
                    certpwd = PublicFuction.CNullToStr(dt3.Rows[0]["CertPassWord"]);//通联密匙证书密码
                }
                dbLog.LogMessage("通联托收tempSignCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd);
                InsertSystemLog("通联托收tempVerifyCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
                X509Certificate2 tempSignCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd, certpwd, X509KeyStorageFlags.MachineKeySet);
                X509Certificate2 tempVerifyCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);


                if (CorpNoApi.Equals(""))
                {
                    throw new Exception("接口地址未设置，参数【30350065】");
                }
                if (signPfxPathApi.Equals(""))
                {
                    throw new Exception("系统对接用户名未设置，参数【30350065】");
                }
                if (signPfxPwdApi.Equals(""))
                {
                    throw new Exception("私钥证书密码（用户密码）未设置，参数【30350065】");
                }
                if (secretkey.Equals(""))
                {
                    throw new Exception("业务代码未设置，参数【30350065】");
                }
                if (downkey.Equals(""))
                {
                    throw new Exception("商户号未设置，参数【30350065】");
                }


                AIPG aipg = new AIPG();

                aipg.url = CorpNoApi;
                aipg.SigneCert = tempSignCert;
                aipg.VerifyCert = tempVerifyCert;

                // The query is keyed by the batch number oseqid, and each call uses a new
                // GuidTo16String serial.
                com.aipg.package.QtransRequest thisRequest = new com.aipg.package.QtransRequest(oseqid, "200004", signPfxPathApi, signPfxPwdApi, GuidTo16String(), 5, secretkey, downkey);
                string resultxml = aipg.Send2(thisRequest);
                if (resultxml != null)
                {                    
                    dbLog.LogMessage("通联托收交易结果查询返回:" + resultxml);
                    InsertSystemLog("通联托收交易结果查询返回:" + resultxml);
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument(); //创建XML文档
                    doc.LoadXml(resultxml); //加载XML文件

                    //确认结果状态
                    string retcode = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("RET_CODE").InnerText;
                    string retmsg = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("ERR_MSG").InnerText;
                    if (retcode == "0000" || retcode == "4000")
                    {
                        result = 1;
                    }else if (retcode == "1002"){
                        result = -1;
                    }
                }
            }
            catch (Exception)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 通联交易结果查询
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string BiztranSquery2(string oseqid, long ID, string HouseID)
        {
            // Fetches results for a sent batch and books them. On 0000 or 4000, the header is
            // first set to 2 through BiztranBack, and then every QTRANSRSP/QTDETAIL node is booked
            // through RemittBankBack with the header ID. Any other code books nothing, and ERR_MSG
            // is returned either way. The certificates load before the try, so their failure
            // throws to the caller.
            string msg = "";
            string CorpNoApi = sp.getParamValue(conn, "30350065", "1");
            string signPfxPathApi = sp.getParamValue(conn, "30350065", "4");
            string signPfxPwdApi = sp.getParamValue(conn, "30350065", "6");
            string secretkey = sp.getParamValue(conn, "30350065", "8");
            string downkey = sp.getParamValue(conn, "30350065", "3");
            string syspwd = sp.getParamValue(conn, "30350065", "5");
            string incompath = sp.getParamValue(conn, "30350065", "7");
            string certpwd = sp.getParamValue(conn, "30350065", "11");

            DataTable dt3 = ExportUFIDAForWygl.GetNcInterface(PublicFuction.CNullToInt64(HouseID));
            if (dt3.Rows.Count > 0)
            {
                signPfxPathApi = PublicFuction.CNullToStr(dt3.Rows[0]["UserName"]);//通联对接用户名
                signPfxPwdApi = PublicFuction.CNullToStr(dt3.Rows[0]["PassWord"]);
                downkey = PublicFuction.CNullToStr(dt3.Rows[0]["MerchantId"]);//通联商户号
                syspwd = PublicFuction.CNullToStr(dt3.Rows[0]["SignCert"]);//通联密匙证书名
                incompath = PublicFuction.CNullToStr(dt3.Rows[0]["VerifyCert"]);//通联公匙证书名
                certpwd = PublicFuction.CNullToStr(dt3.Rows[0]["CertPassWord"]);//通联密匙证书密码
            }
            dbLog.LogMessage("通联托收tempSignCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd);
            InsertSystemLog("通联托收tempVerifyCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            X509Certificate2 tempSignCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd, certpwd, X509KeyStorageFlags.MachineKeySet);
            X509Certificate2 tempVerifyCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            try
            {
                if (CorpNoApi.Equals(""))
                {
                    throw new Exception("接口地址未设置，参数【30350065】");
                }
                if (signPfxPathApi.Equals(""))
                {
                    throw new Exception("系统对接用户名未设置，参数【30350065】");
                }
                if (signPfxPwdApi.Equals(""))
                {
                    throw new Exception("私钥证书密码（用户密码）未设置，参数【30350065】");
                }
                if (secretkey.Equals(""))
                {
                    throw new Exception("业务代码未设置，参数【30350065】");
                }
                if (downkey.Equals(""))
                {
                    throw new Exception("商户号未设置，参数【30350065】");
                }


                AIPG aipg = new AIPG();

                aipg.url = CorpNoApi;
                aipg.SigneCert = tempSignCert;
                aipg.VerifyCert = tempVerifyCert;
                
                com.aipg.package.QtransRequest thisRequest = new com.aipg.package.QtransRequest(oseqid, "200004", signPfxPathApi, signPfxPwdApi, GuidTo16String(), 5, secretkey, downkey);
                string resultxml = aipg.Send2(thisRequest);

                if (resultxml != null)
                {
                    dbLog.LogMessage("通联托收交易结果查询返回:" + resultxml);
                    InsertSystemLog("通联托收交易结果查询返回:" + resultxml);
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument(); //创建XML文档
                    doc.LoadXml(resultxml); //加载XML文件

                    //确认结果状态
                    string retcode = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("RET_CODE").InnerText;
                    string retmsg = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("ERR_MSG").InnerText;
                    // The header is marked before the details are parsed, so it stays at 2 even if
                    // parsing or booking fails afterwards.
                    if (retcode == "0000" || retcode == "4000")
                    {
                        //修改托收单主表状态
                        BiztranBack(ID);

                        List<ResultDetailResponse> item = new List<ResultDetailResponse>();

                        ResultDetailResponse resultdetail;
                        foreach (System.Xml.XmlNode xn2 in doc.DocumentElement.SelectNodes("./QTRANSRSP/QTDETAIL"))
                        {
                            // FINTIME arrives as yyyyMMddHHmmss and is reformatted to yyyy-MM-dd
                            // HH:mm:ss; any other shape throws FormatException. AMOUNT is in
                            // cents: 12345 becomes 123.45.
                            resultdetail = new ResultDetailResponse();
                            //获取记录号
                            resultdetail.SN = xn2.SelectSingleNode("SN").InnerText;
                            //获取返回码
                            resultdetail.RET_CODE = xn2.SelectSingleNode("RET_CODE").InnerText;
                            //获取错误信息
                            resultdetail.ERR_MSG = xn2.SelectSingleNode("ERR_MSG").InnerText;
                            //获取完成时间
                            resultdetail.FINTIME = System.DateTime.ParseExact(xn2.SelectSingleNode("FINTIME").InnerText, "yyyyMMddHHmmss", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                            //获取金额(分转元)
                            resultdetail.AMOUNT = PublicFuction.CNullToDec(xn2.SelectSingleNode("AMOUNT").InnerText) / 100;

                            item.Add(resultdetail);
                        }

                        // All details are parsed before any is booked, so a parse error books none
                        // of them.
                        foreach (ResultDetailResponse thisitem in item)
                        {
                            RemittBankBack(ID, thisitem.SN, thisitem.RET_CODE, thisitem.ERR_MSG, thisitem.FINTIME, thisitem.AMOUNT);
                        }

                    }

                    msg = retmsg;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Books one result with the header ID, the detail's Sn as KftDetailID, the code, message,
        /// finish time and amount. The procedure's return code is ignored.
        /// </summary>
        public void RemittBankBack(long ID, string sn, string ret_code, string err_msg, string fintime, decimal amount)
        {
            //通联交易结果回盘
            System.Data.DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@KftID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@KftDetailID", SqlDbType.Int, 0, sn);
            pl.addParameter("@RET_CODE", SqlDbType.VarChar, 500, ret_code);
            pl.addParameter("@ERR_MSG", SqlDbType.VarChar, 500, err_msg);
            pl.addParameter("@FINTIME", SqlDbType.VarChar, 100, fintime);
            pl.addParameter("@AMOUNT", SqlDbType.Decimal, 0, amount);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc1 = DataSource.RunProc("Charge_RemittingBankBackByAllinPay", pl,dt);
        }


        public string BiztranBack(long ID)
        {
            // Sets the header to 2 with the update time and user. A negative code or an exception
            // comes back as the message; otherwise the message is empty.
            string msg = "";
            try
            {
                string sql = "  update Wygl_Charge_KftRemittingBank  set KStatus=2, UpdateTime=Getdate(),UpdateUserID=" + SystemUsers.UserID + "  where ID=" + ID;
                ReturnCode rc = DataSource.Execute(sql, null);
                if (rc.Code < 0)
                {
                    msg = rc.Message;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// 退款请求
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public string BiztranRefund(long ID, long TaskID, string batNo, string lstno, string custaccNo, string custaccName, string payMoney, string HouseID)
        {
            // Sends a refund request for one detail and records the outcome on the detail row with
            // this ID. KStatus 3 is written when the code is 0000 and ERR_MSG is empty, 1
            // otherwise, with ERR_MSG as the remark. payMoney is passed on as the given text. A
            // null reply changes nothing and returns an empty string.
            string msg = "";
            string CorpNoApi = sp.getParamValue(conn, "30350065", "1");
            string signPfxPathApi = sp.getParamValue(conn, "30350065", "4");
            string signPfxPwdApi = sp.getParamValue(conn, "30350065", "6");
            string secretkey = sp.getParamValue(conn, "30350065", "8");
            string downkey = sp.getParamValue(conn, "30350065", "3");
            string syspwd = sp.getParamValue(conn, "30350065", "5");
            string incompath = sp.getParamValue(conn, "30350065", "7");
            string certpwd = sp.getParamValue(conn, "30350065", "11");

            DataTable dt3 = ExportUFIDAForWygl.GetNcInterface(PublicFuction.CNullToInt64(HouseID));
            if (dt3.Rows.Count > 0)
            {
                signPfxPathApi = PublicFuction.CNullToStr(dt3.Rows[0]["UserName"]);//通联对接用户名
                signPfxPwdApi = PublicFuction.CNullToStr(dt3.Rows[0]["PassWord"]);
                downkey = PublicFuction.CNullToStr(dt3.Rows[0]["MerchantId"]);//通联商户号
                syspwd = PublicFuction.CNullToStr(dt3.Rows[0]["SignCert"]);//通联密匙证书名
                incompath = PublicFuction.CNullToStr(dt3.Rows[0]["VerifyCert"]);//通联公匙证书名
                certpwd = PublicFuction.CNullToStr(dt3.Rows[0]["CertPassWord"]);//通联密匙证书密码
            }
            dbLog.LogMessage("通联托收tempSignCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd);
            InsertSystemLog("通联托收tempVerifyCert:" + AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            X509Certificate2 tempSignCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + syspwd, certpwd, X509KeyStorageFlags.MachineKeySet);
            X509Certificate2 tempVerifyCert = new X509Certificate2(AppDomain.CurrentDomain.BaseDirectory + @"AllinPay\" + incompath);
            try
            {
                if (CorpNoApi.Equals(""))
                {
                    throw new Exception("接口地址未设置，参数【30350065】");
                }
                if (signPfxPathApi.Equals(""))
                {
                    throw new Exception("系统对接用户名未设置，参数【30350065】");
                }
                if (signPfxPwdApi.Equals(""))
                {
                    throw new Exception("私钥证书密码（用户密码）未设置，参数【30350065】");
                }
                if (secretkey.Equals(""))
                {
                    throw new Exception("业务代码未设置，参数【30350065】");
                }
                if (downkey.Equals(""))
                {
                    throw new Exception("商户号未设置，参数【30350065】");
                }


                AIPG aipg = new AIPG();

                aipg.url = CorpNoApi;
                aipg.SigneCert = tempSignCert;
                aipg.VerifyCert = tempVerifyCert;


                com.aipg.package.QtransRequest thisRequest = new com.aipg.package.QtransRequest(batNo, lstno, custaccNo, custaccName, payMoney, signPfxPathApi, signPfxPwdApi, GuidTo16String(), 5, secretkey, downkey);
                string resultxml = aipg.Send2(thisRequest);

                if (resultxml != null)
                {
                    dbLog.LogMessage("通联托收退款结果查询返回:" + resultxml);
                    InsertSystemLog("通联托收退款结果查询返回:" + resultxml);
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument(); //创建XML文档
                    doc.LoadXml(resultxml); //加载XML文件

                    //确认结果状态
                    string retcode = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("RET_CODE").InnerText;
                    string retmsg = doc.DocumentElement.SelectSingleNode("INFO").SelectSingleNode("ERR_MSG").InnerText;
                    // 0000 together with a non-empty ERR_MSG still counts as the second outcome,
                    // so success requires both conditions.
                    if (retcode == "0000" && PublicFuction.CNullToStr(retmsg) == "")
                    {
                        BiztranRefund(ID, retmsg, 3);
                    }
                    else
                    {
                        BiztranRefund(ID, retmsg, 1);
                    }

                    msg = retmsg;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Writes a detail row's status and remark, updating time and user as well. The remark has
        /// its quotes doubled. A negative code or an exception is returned as text.
        /// </summary>
        public string BiztranRefund(long ID,string Remark,int KStatus)
        {
            string msg = "";
            try
            {
                string sql = "  update Wygl_Charge_KftRemittingBankDetail  set KStatus=" + KStatus + ", UpdateTime=Getdate(),UpdateUserID=" + SystemUsers.UserID+ ",Remark='"+ PublicFuction.CNullToStr(Remark).Replace("'", "''") + "'  where ID=" + ID;
                ReturnCode rc = DataSource.Execute(sql, null);
                if (rc.Code < 0)
                {
                    msg = rc.Message;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }
        #endregion

        /// <summary>
        /// 建行代付批量发送：同一报文向代付地址(AgentPaymentUrl)连续发送count次，每次的请求和返回记日志
        /// </summary>
        public string AgentPaymentMul(string text, int count)
        {
            // msg ends as the last reply, or as the last error text if the final attempt throws. A
            // count of 0 or less sends nothing and returns an empty string.
            string msg = "";
            string url = ConfigurationSettings.AppSettings["AgentPaymentUrl"];
            for (int i = 0; i < count; i++)
            {
                try
                {
                    dbLog.LogMessage("建行代付请求:" + text);
                    InsertSystemLog("建行代付请求:" + text);
                    // Each attempt posts the same text independently; a failure is logged only to
                    // dbLog and doesn't stop the attempts that follow.
                    msg = COSystemLib.Service.DoPostHttps.DoHttpPost(text, url);
                    dbLog.LogMessage("建行代付返回:" + msg);
                    InsertSystemLog("建行代付返回:" + msg);
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    dbLog.LogMessage("建行代付失败:" + msg);
                }
            }
            return msg;
        }
    }
}
