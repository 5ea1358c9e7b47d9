/*
 * Reads and writes daily sales-situation rows of the ProjectExpand_SalesSituationByDay table
 * through the SqlLib helper, and keeps results in DoCache under the table name as parent key.
 * Every write method (Add, AddList, Update and both DeleteForever overloads) clears all entries
 * under that parent key. The single-record and project lookups fill that same cache under keys
 * that start with the method's name. Records come back as SalesSituationByDayInfo objects that
 * RearderBind builds from the first row of a result, or as paged DataTables that ChangePage reads
 * from two views. The column set is spelled out in the INSERT text, the UPDATE text, the parameter
 * lists and RearderBind, so a column change has to be made in all of them together.
 */
using System;
using System.Data;
using System.Collections;
using Zalbevo.Common;
using Zalbevo.Model;
using System.Collections.Generic; 

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Datalib SalesSituationByDayDB 的摘要说明
    /// </summary>
    public class SalesSituationByDayDB
    {
        /// <summary>
        /// Used twice: as the table that every statement here targets, and as the parent key for
        /// every DoCache entry of this class. Changing it therefore moves both the data and the
        /// cache namespace at once.
        /// </summary>
        private static string tableName = "ProjectExpand_SalesSituationByDay";
        /// <summary>
        /// Drops every entry filed under the table name in one call. Each write method calls it,
        /// which also throws away the cached Knowledge_ProjectProduct lookups below, even though
        /// those read a different table.
        /// </summary>
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        /// Removes one entry under the table-name parent key. The key must be the full string a
        /// reader built, such as "SalesSituationByDayGetInfo@5", not just the id.
        /// </summary>
        public static void RemoveCache(string key)
        {
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// Stores a value under the table-name parent key and passes the fixed argument 60 to
        /// DoCache for every entry. GetProjectProductByName, GetProjectProductIDByName and GetInfo
        /// all store through here.
        /// </summary>
        public static void SetCache(string key, object val)
        {
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// Returns the cached object, or null, which the readers treat as a miss. Callers cast the
        /// result back to the type they stored, so each key prefix must only ever hold values of
        /// one type.
        /// </summary>
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }

        #region 私有方法
        /// <summary>
        /// 根据DataTable获取实体
        /// </summary>
        private static SalesSituationByDayInfo RearderBind(DataTable dt)
        {
            // The object is created before the row check, so a null or empty table gives an empty
            // SalesSituationByDayInfo rather than null. Callers never get null back and must look
            // at a field such as ID to tell a missing row from a real one.
            SalesSituationByDayInfo _info = new SalesSituationByDayInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read and any further rows are ignored. That fits the
                // single-row queries in GetInfo and GetLastInfo, which filter by id or take TOP 1.
                _info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                // Each string names a column of the SELECT * result. If no column matches a name,
                // the DataRow indexer throws ArgumentException, so renaming or dropping a column
                // breaks every read that goes through here.
                _info.ProjectName = SqlLib.GetString(dt.Rows[0]["projectName"]);
                _info.ProjectHouseID = SqlLib.GetInt(dt.Rows[0]["ProjectHouseID"]);
                // Staging, Delivery and PropertyType are read as text, matching the VarChar
                // parameters the writers send for them. GetList sorts on the delivery and
                // propertyType columns by these names.
                _info.Staging = SqlLib.GetString(dt.Rows[0]["Staging"]);
                _info.Delivery = SqlLib.GetString(dt.Rows[0]["Delivery"]);
                _info.PropertyType = SqlLib.GetString(dt.Rows[0]["PropertyType"]);
                _info.SameDaySignArea = SqlLib.GetDecimal(dt.Rows[0]["SameDaySignArea"]);
                // Figures ending in Set are read as decimals, not integers, matching the Decimal
                // type the writers give them.
                _info.SameDaySignSet = SqlLib.GetDecimal(dt.Rows[0]["SameDaySignSet"]);
                _info.SameDaySignMoney = SqlLib.GetDecimal(dt.Rows[0]["SameDaySignMoney"]);
                _info.SameDayReturnAgreeSignArea = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnAgreeSignArea"]);
                _info.SameDayReturnAgreeSignSet = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnAgreeSignSet"]);
                // The column name ends in Monty and must be written that way here, in both SQL
                // texts and in every parameter name.
                _info.SameDayReturnAgreeSignMonty = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnAgreeSignMonty"]);
                _info.ToSameDayNoSignContractArea = SqlLib.GetDecimal(dt.Rows[0]["ToSameDayNoSignContractArea"]);
                _info.ToSameDayNoSignContractSet = SqlLib.GetDecimal(dt.Rows[0]["ToSameDayNoSignContractSet"]);
                _info.ToSameDayNoSignContractMoney = SqlLib.GetDecimal(dt.Rows[0]["ToSameDayNoSignContractMoney"]);
                _info.SameDayDirectSignContractArea = SqlLib.GetDecimal(dt.Rows[0]["SameDayDirectSignContractArea"]);
                _info.SameDayDirectSignContractSet = SqlLib.GetDecimal(dt.Rows[0]["SameDayDirectSignContractSet"]);
                _info.SameDayDirectSignContractMoney = SqlLib.GetDecimal(dt.Rows[0]["SameDayDirectSignContractMoney"]);
                _info.SameDayAgreementToContractArea = SqlLib.GetDecimal(dt.Rows[0]["SameDayAgreementToContractArea"]);
                _info.SameDayAgreementToContractSet = SqlLib.GetDecimal(dt.Rows[0]["SameDayAgreementToContractSet"]);
                _info.SameDayAgreementToContractMoney = SqlLib.GetDecimal(dt.Rows[0]["SameDayAgreementToContractMoney"]);
                _info.SameDayReturnHouseArea = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnHouseArea"]);
                _info.SameDayReturnHouseSet = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnHouseSet"]);
                _info.SameDayReturnHouseMoney = SqlLib.GetDecimal(dt.Rows[0]["SameDayReturnHouseMoney"]);
                _info.SameDaySellOutHouseArea = SqlLib.GetDecimal(dt.Rows[0]["SameDaySellOutHouseArea"]);
                _info.SameDaySellOutHouseSet = SqlLib.GetDecimal(dt.Rows[0]["SameDaySellOutHouseSet"]);
                _info.SameDaySellOutHouseMoney = SqlLib.GetDecimal(dt.Rows[0]["SameDaySellOutHouseMoney"]);
                _info.ThisMonthContractArea = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthContractArea"]);
                _info.ThisMonthContractSet = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthContractSet"]);
                _info.ThisMonthContractMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthContractMoney"]);
                _info.ThisYearContractArea = SqlLib.GetDecimal(dt.Rows[0]["ThisYearContractArea"]);
                _info.ThisYearContractSet = SqlLib.GetDecimal(dt.Rows[0]["ThisYearContractSet"]);
                _info.ThisYearContractMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisYearContractMoney"]);
                _info.ThisMonthAgreeAndDirectContractArea = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthAgreeAndDirectContractArea"]);
                _info.ThisMonthAgreeAndDirectContractSet = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthAgreeAndDirectContractSet"]);
                // This column ends in Month, unlike its Area and Set siblings. The name has to
                // match the same spelling in the INSERT and UPDATE texts.
                _info.ThisMonthAgreeAndDirectContractMonth = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthAgreeAndDirectContractMonth"]);
                _info.ThisMonthPaymentMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthPaymentMoney"]);
                _info.ThisMonthMortgageMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthMortgageMoney"]);
                _info.ThisMonthTotal = SqlLib.GetDecimal(dt.Rows[0]["ThisMonthTotal"]);
                _info.ThisYearPaymentMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisYearPaymentMoney"]);
                _info.ThisYearMortgageMoney = SqlLib.GetDecimal(dt.Rows[0]["ThisYearMortgageMoney"]);
                _info.ThisYearTotal = SqlLib.GetDecimal(dt.Rows[0]["ThisYearTotal"]);
                _info.UnPaymentMoney = SqlLib.GetDecimal(dt.Rows[0]["UnPaymentMoney"]);
                _info.UnMortgageMoney = SqlLib.GetDecimal(dt.Rows[0]["UnMortgageMoney"]);
                _info.UnTotal = SqlLib.GetDecimal(dt.Rows[0]["UnTotal"]);
                _info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                // BelongDate is the day a record belongs to. The list queries filter and sort on
                // it, while GetLastInfo picks by id instead.
                _info.BelongDate = SqlLib.GetDateTime(dt.Rows[0]["BelongDate"]);
                _info.NewProject = SqlLib.GetString(dt.Rows[0]["NewProject"]);
                _info.ThisYearTarget = SqlLib.GetDecimal(dt.Rows[0]["ThisYearTarget"]);
                _info.ThisYearTargetRatio = SqlLib.GetDecimal(dt.Rows[0]["ThisYearTargetRatio"]);
                _info.ThisYearBalanceRatio = SqlLib.GetDecimal(dt.Rows[0]["ThisYearBalanceRatio"]);
                // InSalesCount, CreateUserID and ID are the integer fields; everything numeric
                // above them is decimal.
                _info.InSalesCount = SqlLib.GetInt(dt.Rows[0]["InSalesCount"]); 
                _info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                _info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
            }
            // The instance is returned as built. GetInfo caches this same value, so an empty
            // result is cached as well.
            return _info;
        }
        #endregion

        #region 增加
        /// <summary>
        /// 新增
        /// </summary>
        /// <returns>成功:返回新id,其它则返回0</returns>
        public static int Add(Zalbevo.Model.SalesSituationByDayInfo Info)
        {
            // Stays 0 unless the batch returns a row, so 0 tells the caller that no id was read
            // back.
            int id = 0;//返回的id

            //建立sqllib动态库对象(此对象可执行增,删,改,查)
            SqlLib DataLib = new SqlLib();

            /****SQL语句****/
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The column list below and the VALUES list after it must keep the same order, because
            // SQL pairs them by position. ID is left out so the database assigns it, and the
            // trailing SELECT then reports it.
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[projectName],[projectHouseID],[staging],[delivery],[propertyType],[sameDaySignArea],[sameDaySignSet],[sameDaySignMoney],[sameDayReturnAgreeSignArea],[sameDayReturnAgreeSignSet],[sameDayReturnAgreeSignMonty],[toSameDayNoSignContractArea],[toSameDayNoSignContractSet],[toSameDayNoSignContractMoney],[sameDayDirectSignContractArea],[sameDayDirectSignContractSet],[sameDayDirectSignContractMoney],[sameDayAgreementToContractArea],[sameDayAgreementToContractSet],[sameDayAgreementToContractMoney],[sameDayReturnHouseArea],[sameDayReturnHouseSet],[sameDayReturnHouseMoney],[sameDaySellOutHouseArea],[sameDaySellOutHouseSet],[sameDaySellOutHouseMoney],[thisMonthContractArea],[thisMonthContractSet],[thisMonthContractMoney],[thisYearContractArea],[thisYearContractSet],[thisYearContractMoney],[thisMonthAgreeAndDirectContractArea],[thisMonthAgreeAndDirectContractSet],[thisMonthAgreeAndDirectContractMonth],[thisMonthPaymentMoney],[thisMonthMortgageMoney],[thisMonthTotal],[thisYearPaymentMoney],[thisYearMortgageMoney],[thisYearTotal],[unPaymentMoney],[unMortgageMoney],[unTotal],[createDate],[createUserID],[title],[belongDate],[newProject],[thisYearTarget],[thisYearTargetRatio],[thisYearBalanceRatio],[InSalesCount]");
            // The placeholder list that follows has one @name per column above, in the same order.
            strSql.Append(")VALUES(");
            strSql.Append("@projectName,@projectHouseID,@staging,@delivery,@propertyType,@sameDaySignArea,@sameDaySignSet,@sameDaySignMoney,@sameDayReturnAgreeSignArea,@sameDayReturnAgreeSignSet,@sameDayReturnAgreeSignMonty,@toSameDayNoSignContractArea,@toSameDayNoSignContractSet,@toSameDayNoSignContractMoney,@sameDayDirectSignContractArea,@sameDayDirectSignContractSet,@sameDayDirectSignContractMoney,@sameDayAgreementToContractArea,@sameDayAgreementToContractSet,@sameDayAgreementToContractMoney,@sameDayReturnHouseArea,@sameDayReturnHouseSet,@sameDayReturnHouseMoney,@sameDaySellOutHouseArea,@sameDaySellOutHouseSet,@sameDaySellOutHouseMoney,@thisMonthContractArea,@thisMonthContractSet,@thisMonthContractMoney,@thisYearContractArea,@thisYearContractSet,@thisYearContractMoney,@thisMonthAgreeAndDirectContractArea,@thisMonthAgreeAndDirectContractSet,@thisMonthAgreeAndDirectContractMonth,@thisMonthPaymentMoney,@thisMonthMortgageMoney,@thisMonthTotal,@thisYearPaymentMoney,@thisYearMortgageMoney,@thisYearTotal,@unPaymentMoney,@unMortgageMoney,@unTotal,@createDate,@createUserID,@title,@belongDate,@newProject,@thisYearTarget,@thisYearTargetRatio,@thisYearBalanceRatio,@InSalesCount");
            // The line break ends the INSERT, so one batch both inserts the row and returns the
            // new id in the column newsid.
            strSql.Append(")\r\n");
            strSql.Append("select @@IDENTITY as newsid");

            /*****参数化****/
            //参数化参数列
            ArrayList arr = new ArrayList();
            // Parameters are matched to placeholders by name, so their order in this list need not
            // follow the column order. Every @name in the VALUES list still needs an entry here,
            // or SQL Server rejects the batch for an undeclared variable.
            arr.Add(DataLib.CreateParameter("@ProjectName", SqlDbType.VarChar, Info.ProjectName));
            arr.Add(DataLib.CreateParameter("@ProjectHouseID", SqlDbType.Int, Info.ProjectHouseID));
            arr.Add(DataLib.CreateParameter("@Staging", SqlDbType.VarChar, Info.Staging));
            arr.Add(DataLib.CreateParameter("@Delivery", SqlDbType.VarChar, Info.Delivery));
            arr.Add(DataLib.CreateParameter("@PropertyType", SqlDbType.VarChar, Info.PropertyType));
            // Area, Set and Money values are all sent as Decimal, the Set counts included, so the
            // table columns must accept fractions.
            arr.Add(DataLib.CreateParameter("@SameDaySignArea", SqlDbType.Decimal, Info.SameDaySignArea));
            arr.Add(DataLib.CreateParameter("@SameDaySignSet", SqlDbType.Decimal, Info.SameDaySignSet));
            arr.Add(DataLib.CreateParameter("@SameDaySignMoney", SqlDbType.Decimal, Info.SameDaySignMoney));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignArea", SqlDbType.Decimal, Info.SameDayReturnAgreeSignArea));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignSet", SqlDbType.Decimal, Info.SameDayReturnAgreeSignSet));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignMonty", SqlDbType.Decimal, Info.SameDayReturnAgreeSignMonty));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractArea", SqlDbType.Decimal, Info.ToSameDayNoSignContractArea));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractSet", SqlDbType.Decimal, Info.ToSameDayNoSignContractSet));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractMoney", SqlDbType.Decimal, Info.ToSameDayNoSignContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractArea", SqlDbType.Decimal, Info.SameDayDirectSignContractArea));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractSet", SqlDbType.Decimal, Info.SameDayDirectSignContractSet));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractMoney", SqlDbType.Decimal, Info.SameDayDirectSignContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractArea", SqlDbType.Decimal, Info.SameDayAgreementToContractArea));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractSet", SqlDbType.Decimal, Info.SameDayAgreementToContractSet));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractMoney", SqlDbType.Decimal, Info.SameDayAgreementToContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseArea", SqlDbType.Decimal, Info.SameDayReturnHouseArea));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseSet", SqlDbType.Decimal, Info.SameDayReturnHouseSet));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseMoney", SqlDbType.Decimal, Info.SameDayReturnHouseMoney));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseArea", SqlDbType.Decimal, Info.SameDaySellOutHouseArea));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseSet", SqlDbType.Decimal, Info.SameDaySellOutHouseSet));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseMoney", SqlDbType.Decimal, Info.SameDaySellOutHouseMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractArea", SqlDbType.Decimal, Info.ThisMonthContractArea));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractSet", SqlDbType.Decimal, Info.ThisMonthContractSet));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractMoney", SqlDbType.Decimal, Info.ThisMonthContractMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearContractArea", SqlDbType.Decimal, Info.ThisYearContractArea));
            arr.Add(DataLib.CreateParameter("@ThisYearContractSet", SqlDbType.Decimal, Info.ThisYearContractSet));
            arr.Add(DataLib.CreateParameter("@ThisYearContractMoney", SqlDbType.Decimal, Info.ThisYearContractMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractArea", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractArea));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractSet", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractSet));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractMonth", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractMonth));
            arr.Add(DataLib.CreateParameter("@ThisMonthPaymentMoney", SqlDbType.Decimal, Info.ThisMonthPaymentMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthMortgageMoney", SqlDbType.Decimal, Info.ThisMonthMortgageMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthTotal", SqlDbType.Decimal, Info.ThisMonthTotal));
            arr.Add(DataLib.CreateParameter("@ThisYearPaymentMoney", SqlDbType.Decimal, Info.ThisYearPaymentMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearMortgageMoney", SqlDbType.Decimal, Info.ThisYearMortgageMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearTotal", SqlDbType.Decimal, Info.ThisYearTotal));
            arr.Add(DataLib.CreateParameter("@UnPaymentMoney", SqlDbType.Decimal, Info.UnPaymentMoney));
            arr.Add(DataLib.CreateParameter("@UnMortgageMoney", SqlDbType.Decimal, Info.UnMortgageMoney));
            arr.Add(DataLib.CreateParameter("@UnTotal", SqlDbType.Decimal, Info.UnTotal));
            arr.Add(DataLib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            // BelongDate and CreateDate go as DateTime; the list queries later compare belongDate
            // against their bounds.
            arr.Add(DataLib.CreateParameter("@BelongDate", SqlDbType.DateTime, Info.BelongDate));
            arr.Add(DataLib.CreateParameter("@NewProject", SqlDbType.VarChar, Info.NewProject));
            arr.Add(DataLib.CreateParameter("@ThisYearTarget", SqlDbType.Decimal, Info.ThisYearTarget));
            arr.Add(DataLib.CreateParameter("@ThisYearTargetRatio", SqlDbType.Decimal, Info.ThisYearTargetRatio));
            arr.Add(DataLib.CreateParameter("@ThisYearBalanceRatio", SqlDbType.Decimal, Info.ThisYearBalanceRatio));
            // InSalesCount, CreateUserID and CreateDate come last in this list but still bind by
            // name to their places in the VALUES list.
            arr.Add(DataLib.CreateParameter("@InSalesCount", SqlDbType.Int, Info.InSalesCount));
            arr.Add(DataLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            arr.Add(DataLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            //执行SQL语句
            DataTable dt = DataLib.DoExecuteSqlString(strSql.ToString(), arr);
            // The id comes from the "select @@IDENTITY" appended to the INSERT. @@IDENTITY reports
            // the last identity produced in the session, which can belong to a table filled by a
            // trigger rather than this one. The cache is cleared only when a row comes back, so a
            // failed insert throws and leaves the cache alone.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();//清除缓存

                //返回新ID
                id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            // Either the new identity value or 0.
            return id;
        }
        #endregion

        #region 批量增加数据
        /// <summary>
        /// 批量增加数据
        /// </summary>
        public static int AddList(List<Zalbevo.Model.SalesSituationByDayInfo> list)
        {
            // Receives whatever DoTransaction returns; the method adds no meaning of its own to
            // it.
            int returnVal = 0;

            //建立sqllib动态库对象(此对象可执行增,删,改,查)
            SqlLib DataLib = new SqlLib();

            // Entry i of this list runs with the parameters at entry i of arrArr. The two lists
            // must always grow together, as they do at the end of the loop.
            List<string> strArr = new List<string>();//用于放置SQL语句的数组
            List<ArrayList> arrArr = new List<ArrayList>();//用于放置SQL语句数组参数的数组
            //遍历传入的列表值，生成SQL，并取出SQL对应的参数放在ArrayList里面
            for (int i = 0; i < list.Count; i++)
            {
                // Items are processed in list order, so statement i in the transaction belongs to
                // list[i].
                Zalbevo.Model.SalesSituationByDayInfo Info = list[i];
                /****SQL语句****/
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                // Each item gets the same statement text as Add, including the trailing SELECT of
                // @@IDENTITY. The ids it produces are not collected, so callers of AddList get no
                // new ids.
                strSql.Append("INSERT INTO " + tableName + "(");
                // This column list must stay identical to the one in Add; the two are separate
                // copies and are not shared.
                strSql.Append("[projectName],[projectHouseID],[staging],[delivery],[propertyType],[sameDaySignArea],[sameDaySignSet],[sameDaySignMoney],[sameDayReturnAgreeSignArea],[sameDayReturnAgreeSignSet],[sameDayReturnAgreeSignMonty],[toSameDayNoSignContractArea],[toSameDayNoSignContractSet],[toSameDayNoSignContractMoney],[sameDayDirectSignContractArea],[sameDayDirectSignContractSet],[sameDayDirectSignContractMoney],[sameDayAgreementToContractArea],[sameDayAgreementToContractSet],[sameDayAgreementToContractMoney],[sameDayReturnHouseArea],[sameDayReturnHouseSet],[sameDayReturnHouseMoney],[sameDaySellOutHouseArea],[sameDaySellOutHouseSet],[sameDaySellOutHouseMoney],[thisMonthContractArea],[thisMonthContractSet],[thisMonthContractMoney],[thisYearContractArea],[thisYearContractSet],[thisYearContractMoney],[thisMonthAgreeAndDirectContractArea],[thisMonthAgreeAndDirectContractSet],[thisMonthAgreeAndDirectContractMonth],[thisMonthPaymentMoney],[thisMonthMortgageMoney],[thisMonthTotal],[thisYearPaymentMoney],[thisYearMortgageMoney],[thisYearTotal],[unPaymentMoney],[unMortgageMoney],[unTotal],[createDate],[createUserID],[title],[belongDate],[newProject],[thisYearTarget],[thisYearTargetRatio],[thisYearBalanceRatio],[InSalesCount]");
                strSql.Append(")VALUES(");
                strSql.Append("@projectName,@projectHouseID,@staging,@delivery,@propertyType,@sameDaySignArea,@sameDaySignSet,@sameDaySignMoney,@sameDayReturnAgreeSignArea,@sameDayReturnAgreeSignSet,@sameDayReturnAgreeSignMonty,@toSameDayNoSignContractArea,@toSameDayNoSignContractSet,@toSameDayNoSignContractMoney,@sameDayDirectSignContractArea,@sameDayDirectSignContractSet,@sameDayDirectSignContractMoney,@sameDayAgreementToContractArea,@sameDayAgreementToContractSet,@sameDayAgreementToContractMoney,@sameDayReturnHouseArea,@sameDayReturnHouseSet,@sameDayReturnHouseMoney,@sameDaySellOutHouseArea,@sameDaySellOutHouseSet,@sameDaySellOutHouseMoney,@thisMonthContractArea,@thisMonthContractSet,@thisMonthContractMoney,@thisYearContractArea,@thisYearContractSet,@thisYearContractMoney,@thisMonthAgreeAndDirectContractArea,@thisMonthAgreeAndDirectContractSet,@thisMonthAgreeAndDirectContractMonth,@thisMonthPaymentMoney,@thisMonthMortgageMoney,@thisMonthTotal,@thisYearPaymentMoney,@thisYearMortgageMoney,@thisYearTotal,@unPaymentMoney,@unMortgageMoney,@unTotal,@createDate,@createUserID,@title,@belongDate,@newProject,@thisYearTarget,@thisYearTargetRatio,@thisYearBalanceRatio,@InSalesCount");
                // The break keeps the INSERT and the SELECT as separate statements in one batch
                // string.
                strSql.Append(")\r\n");
                strSql.Append("select @@IDENTITY as newsid");

                /*****参数化****/
                //参数化参数列
                ArrayList arr = new ArrayList();
                // A fresh ArrayList for each item keeps each statement's parameters apart. One
                // shared list would hold duplicate names from the second item on.
                arr.Add(DataLib.CreateParameter("@ProjectName", SqlDbType.VarChar, Info.ProjectName));
                arr.Add(DataLib.CreateParameter("@ProjectHouseID", SqlDbType.Int, Info.ProjectHouseID));
                arr.Add(DataLib.CreateParameter("@Staging", SqlDbType.VarChar, Info.Staging));
                arr.Add(DataLib.CreateParameter("@Delivery", SqlDbType.VarChar, Info.Delivery));
                arr.Add(DataLib.CreateParameter("@PropertyType", SqlDbType.VarChar, Info.PropertyType));
                arr.Add(DataLib.CreateParameter("@SameDaySignArea", SqlDbType.Decimal, Info.SameDaySignArea));
                arr.Add(DataLib.CreateParameter("@SameDaySignSet", SqlDbType.Decimal, Info.SameDaySignSet));
                arr.Add(DataLib.CreateParameter("@SameDaySignMoney", SqlDbType.Decimal, Info.SameDaySignMoney));
                arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignArea", SqlDbType.Decimal, Info.SameDayReturnAgreeSignArea));
                arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignSet", SqlDbType.Decimal, Info.SameDayReturnAgreeSignSet));
                arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignMonty", SqlDbType.Decimal, Info.SameDayReturnAgreeSignMonty));
                arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractArea", SqlDbType.Decimal, Info.ToSameDayNoSignContractArea));
                arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractSet", SqlDbType.Decimal, Info.ToSameDayNoSignContractSet));
                arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractMoney", SqlDbType.Decimal, Info.ToSameDayNoSignContractMoney));
                arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractArea", SqlDbType.Decimal, Info.SameDayDirectSignContractArea));
                arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractSet", SqlDbType.Decimal, Info.SameDayDirectSignContractSet));
                arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractMoney", SqlDbType.Decimal, Info.SameDayDirectSignContractMoney));
                arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractArea", SqlDbType.Decimal, Info.SameDayAgreementToContractArea));
                arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractSet", SqlDbType.Decimal, Info.SameDayAgreementToContractSet));
                arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractMoney", SqlDbType.Decimal, Info.SameDayAgreementToContractMoney));
                arr.Add(DataLib.CreateParameter("@SameDayReturnHouseArea", SqlDbType.Decimal, Info.SameDayReturnHouseArea));
                arr.Add(DataLib.CreateParameter("@SameDayReturnHouseSet", SqlDbType.Decimal, Info.SameDayReturnHouseSet));
                arr.Add(DataLib.CreateParameter("@SameDayReturnHouseMoney", SqlDbType.Decimal, Info.SameDayReturnHouseMoney));
                arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseArea", SqlDbType.Decimal, Info.SameDaySellOutHouseArea));
                arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseSet", SqlDbType.Decimal, Info.SameDaySellOutHouseSet));
                arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseMoney", SqlDbType.Decimal, Info.SameDaySellOutHouseMoney));
                arr.Add(DataLib.CreateParameter("@ThisMonthContractArea", SqlDbType.Decimal, Info.ThisMonthContractArea));
                arr.Add(DataLib.CreateParameter("@ThisMonthContractSet", SqlDbType.Decimal, Info.ThisMonthContractSet));
                arr.Add(DataLib.CreateParameter("@ThisMonthContractMoney", SqlDbType.Decimal, Info.ThisMonthContractMoney));
                arr.Add(DataLib.CreateParameter("@ThisYearContractArea", SqlDbType.Decimal, Info.ThisYearContractArea));
                arr.Add(DataLib.CreateParameter("@ThisYearContractSet", SqlDbType.Decimal, Info.ThisYearContractSet));
                arr.Add(DataLib.CreateParameter("@ThisYearContractMoney", SqlDbType.Decimal, Info.ThisYearContractMoney));
                arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractArea", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractArea));
                arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractSet", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractSet));
                arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractMonth", SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractMonth));
                arr.Add(DataLib.CreateParameter("@ThisMonthPaymentMoney", SqlDbType.Decimal, Info.ThisMonthPaymentMoney));
                arr.Add(DataLib.CreateParameter("@ThisMonthMortgageMoney", SqlDbType.Decimal, Info.ThisMonthMortgageMoney));
                arr.Add(DataLib.CreateParameter("@ThisMonthTotal", SqlDbType.Decimal, Info.ThisMonthTotal));
                arr.Add(DataLib.CreateParameter("@ThisYearPaymentMoney", SqlDbType.Decimal, Info.ThisYearPaymentMoney));
                arr.Add(DataLib.CreateParameter("@ThisYearMortgageMoney", SqlDbType.Decimal, Info.ThisYearMortgageMoney));
                arr.Add(DataLib.CreateParameter("@ThisYearTotal", SqlDbType.Decimal, Info.ThisYearTotal));
                arr.Add(DataLib.CreateParameter("@UnPaymentMoney", SqlDbType.Decimal, Info.UnPaymentMoney));
                arr.Add(DataLib.CreateParameter("@UnMortgageMoney", SqlDbType.Decimal, Info.UnMortgageMoney));
                arr.Add(DataLib.CreateParameter("@UnTotal", SqlDbType.Decimal, Info.UnTotal));
                arr.Add(DataLib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
                arr.Add(DataLib.CreateParameter("@BelongDate", SqlDbType.DateTime, Info.BelongDate));
                arr.Add(DataLib.CreateParameter("@NewProject", SqlDbType.VarChar, Info.NewProject));
                arr.Add(DataLib.CreateParameter("@ThisYearTarget", SqlDbType.Decimal, Info.ThisYearTarget));
                arr.Add(DataLib.CreateParameter("@ThisYearTargetRatio", SqlDbType.Decimal, Info.ThisYearTargetRatio));
                arr.Add(DataLib.CreateParameter("@ThisYearBalanceRatio", SqlDbType.Decimal, Info.ThisYearBalanceRatio));
                arr.Add(DataLib.CreateParameter("@InSalesCount", SqlDbType.Int, Info.InSalesCount));
                arr.Add(DataLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                arr.Add(DataLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                //将SQL和值塞入数组
                strArr.Add(strSql.ToString());
                // Adding the parameters right after the SQL text keeps the two lists
                // index-aligned.
                arrArr.Add(arr);
            }
            //执行事务(如果添加数据不成功则全部添加数据回滚，保证数据完整)
            returnVal = DataLib.DoTransaction(strArr, arrArr);

            // The cache is cleared whatever DoTransaction returned, so after any attempt the next
            // read goes to the database. With an empty input list the loop adds nothing and
            // DoTransaction receives two empty lists.
            RemoveAllCache();
            // Passes DoTransaction's result through unchanged, with no conversion to a count or an
            // id.
            return returnVal;
        }

        #endregion

        #region
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="Info">属性</param>
        public static int Update(Zalbevo.Model.SalesSituationByDayInfo Info)
        {
            // Holds the value DoExecuteSqlStringNonQuery returns, not a row id, despite its name.
            int id = 0; //受影响的行数
            /*****建立sqllib动态库对象(此对象可执行增,删,改,查)****/
            SqlLib DataLib = new SqlLib();

            /****SQL语句****/
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Targets the same table as the inserts; the views read by GetList and
            // GetListGroupByCityName are not written here.
            strSql.Append("UPDATE " + tableName);
            strSql.Append(" SET ");
            // Every column is overwritten, createDate and createUserID included. Info must
            // therefore carry the full current record, as GetInfo returns it, or fields left at
            // their defaults replace the stored values.
            strSql.Append(" [projectName] = @projectName,[projectHouseID] = @projectHouseID,[staging] = @staging,[delivery] = @delivery,[propertyType] = @propertyType,[sameDaySignArea] = @sameDaySignArea,[sameDaySignSet] = @sameDaySignSet,[sameDaySignMoney] = @sameDaySignMoney,[sameDayReturnAgreeSignArea] = @sameDayReturnAgreeSignArea,[sameDayReturnAgreeSignSet] = @sameDayReturnAgreeSignSet,[sameDayReturnAgreeSignMonty] = @sameDayReturnAgreeSignMonty,[toSameDayNoSignContractArea] = @toSameDayNoSignContractArea,[toSameDayNoSignContractSet] = @toSameDayNoSignContractSet,[toSameDayNoSignContractMoney] = @toSameDayNoSignContractMoney,[sameDayDirectSignContractArea] = @sameDayDirectSignContractArea,[sameDayDirectSignContractSet] = @sameDayDirectSignContractSet,[sameDayDirectSignContractMoney] = @sameDayDirectSignContractMoney,[sameDayAgreementToContractArea] = @sameDayAgreementToContractArea,[sameDayAgreementToContractSet] = @sameDayAgreementToContractSet,[sameDayAgreementToContractMoney] = @sameDayAgreementToContractMoney,[sameDayReturnHouseArea] = @sameDayReturnHouseArea,[sameDayReturnHouseSet] = @sameDayReturnHouseSet,[sameDayReturnHouseMoney] = @sameDayReturnHouseMoney,[sameDaySellOutHouseArea] = @sameDaySellOutHouseArea,[sameDaySellOutHouseSet] = @sameDaySellOutHouseSet,[sameDaySellOutHouseMoney] = @sameDaySellOutHouseMoney,[thisMonthContractArea] = @thisMonthContractArea,[thisMonthContractSet] = @thisMonthContractSet,[thisMonthContractMoney] = @thisMonthContractMoney,[thisYearContractArea] = @thisYearContractArea,[thisYearContractSet] = @thisYearContractSet,[thisYearContractMoney] = @thisYearContractMoney,[thisMonthAgreeAndDirectContractArea] = @thisMonthAgreeAndDirectContractArea,[thisMonthAgreeAndDirectContractSet] = @thisMonthAgreeAndDirectContractSet,[thisMonthAgreeAndDirectContractMonth] = @thisMonthAgreeAndDirectContractMonth,[thisMonthPaymentMoney] = @thisMonthPaymentMoney,[thisMonthMortgageMoney] = @thisMonthMortgageMoney,[thisMonthTotal] = @thisMonthTotal,[thisYearPaymentMoney] = @thisYearPaymentMoney,[thisYearMortgageMoney] = @thisYearMortgageMoney,[thisYearTotal] = @thisYearTotal,[unPaymentMoney] = @unPaymentMoney,[unMortgageMoney] = @unMortgageMoney,[unTotal] = @unTotal,[createDate] = @createDate,[createUserID] = @createUserID,[title] = @title,[belongDate] = @belongDate,[newProject] = @newProject,[thisYearTarget] = @thisYearTarget,[thisYearTargetRatio] = @thisYearTargetRatio,[thisYearBalanceRatio] = @thisYearBalanceRatio,[InSalesCount]=@InSalesCount");
            // Only Info.ID picks the row. An Info whose ID was never set carries 0 and matches
            // only a row with id 0, if one exists.
            strSql.Append(" WHERE ID=@ID");

            /****参数****/
            ArrayList arr = new ArrayList();

            // The text parameters are VarChar here as in Add; only the two GetProjectProduct
            // lookups use NVarChar.
            arr.Add(DataLib.CreateParameter("@ProjectName", System.Data.SqlDbType.VarChar, Info.ProjectName));
            arr.Add(DataLib.CreateParameter("@ProjectHouseID", System.Data.SqlDbType.Int, Info.ProjectHouseID));
            arr.Add(DataLib.CreateParameter("@Staging", System.Data.SqlDbType.VarChar, Info.Staging));
            arr.Add(DataLib.CreateParameter("@Delivery", System.Data.SqlDbType.VarChar, Info.Delivery));
            arr.Add(DataLib.CreateParameter("@PropertyType", System.Data.SqlDbType.VarChar, Info.PropertyType));
            arr.Add(DataLib.CreateParameter("@SameDaySignArea", System.Data.SqlDbType.Decimal, Info.SameDaySignArea));
            arr.Add(DataLib.CreateParameter("@SameDaySignSet", System.Data.SqlDbType.Decimal, Info.SameDaySignSet));
            arr.Add(DataLib.CreateParameter("@SameDaySignMoney", System.Data.SqlDbType.Decimal, Info.SameDaySignMoney));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignArea", System.Data.SqlDbType.Decimal, Info.SameDayReturnAgreeSignArea));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignSet", System.Data.SqlDbType.Decimal, Info.SameDayReturnAgreeSignSet));
            arr.Add(DataLib.CreateParameter("@SameDayReturnAgreeSignMonty", System.Data.SqlDbType.Decimal, Info.SameDayReturnAgreeSignMonty));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractArea", System.Data.SqlDbType.Decimal, Info.ToSameDayNoSignContractArea));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractSet", System.Data.SqlDbType.Decimal, Info.ToSameDayNoSignContractSet));
            arr.Add(DataLib.CreateParameter("@ToSameDayNoSignContractMoney", System.Data.SqlDbType.Decimal, Info.ToSameDayNoSignContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractArea", System.Data.SqlDbType.Decimal, Info.SameDayDirectSignContractArea));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractSet", System.Data.SqlDbType.Decimal, Info.SameDayDirectSignContractSet));
            arr.Add(DataLib.CreateParameter("@SameDayDirectSignContractMoney", System.Data.SqlDbType.Decimal, Info.SameDayDirectSignContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractArea", System.Data.SqlDbType.Decimal, Info.SameDayAgreementToContractArea));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractSet", System.Data.SqlDbType.Decimal, Info.SameDayAgreementToContractSet));
            arr.Add(DataLib.CreateParameter("@SameDayAgreementToContractMoney", System.Data.SqlDbType.Decimal, Info.SameDayAgreementToContractMoney));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseArea", System.Data.SqlDbType.Decimal, Info.SameDayReturnHouseArea));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseSet", System.Data.SqlDbType.Decimal, Info.SameDayReturnHouseSet));
            arr.Add(DataLib.CreateParameter("@SameDayReturnHouseMoney", System.Data.SqlDbType.Decimal, Info.SameDayReturnHouseMoney));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseArea", System.Data.SqlDbType.Decimal, Info.SameDaySellOutHouseArea));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseSet", System.Data.SqlDbType.Decimal, Info.SameDaySellOutHouseSet));
            arr.Add(DataLib.CreateParameter("@SameDaySellOutHouseMoney", System.Data.SqlDbType.Decimal, Info.SameDaySellOutHouseMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractArea", System.Data.SqlDbType.Decimal, Info.ThisMonthContractArea));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractSet", System.Data.SqlDbType.Decimal, Info.ThisMonthContractSet));
            arr.Add(DataLib.CreateParameter("@ThisMonthContractMoney", System.Data.SqlDbType.Decimal, Info.ThisMonthContractMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearContractArea", System.Data.SqlDbType.Decimal, Info.ThisYearContractArea));
            arr.Add(DataLib.CreateParameter("@ThisYearContractSet", System.Data.SqlDbType.Decimal, Info.ThisYearContractSet));
            arr.Add(DataLib.CreateParameter("@ThisYearContractMoney", System.Data.SqlDbType.Decimal, Info.ThisYearContractMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractArea", System.Data.SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractArea));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractSet", System.Data.SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractSet));
            arr.Add(DataLib.CreateParameter("@ThisMonthAgreeAndDirectContractMonth", System.Data.SqlDbType.Decimal, Info.ThisMonthAgreeAndDirectContractMonth));
            arr.Add(DataLib.CreateParameter("@ThisMonthPaymentMoney", System.Data.SqlDbType.Decimal, Info.ThisMonthPaymentMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthMortgageMoney", System.Data.SqlDbType.Decimal, Info.ThisMonthMortgageMoney));
            arr.Add(DataLib.CreateParameter("@ThisMonthTotal", System.Data.SqlDbType.Decimal, Info.ThisMonthTotal));
            arr.Add(DataLib.CreateParameter("@ThisYearPaymentMoney", System.Data.SqlDbType.Decimal, Info.ThisYearPaymentMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearMortgageMoney", System.Data.SqlDbType.Decimal, Info.ThisYearMortgageMoney));
            arr.Add(DataLib.CreateParameter("@ThisYearTotal", System.Data.SqlDbType.Decimal, Info.ThisYearTotal));
            arr.Add(DataLib.CreateParameter("@UnPaymentMoney", System.Data.SqlDbType.Decimal, Info.UnPaymentMoney));
            arr.Add(DataLib.CreateParameter("@UnMortgageMoney", System.Data.SqlDbType.Decimal, Info.UnMortgageMoney));
            arr.Add(DataLib.CreateParameter("@UnTotal", System.Data.SqlDbType.Decimal, Info.UnTotal));
            arr.Add(DataLib.CreateParameter("@Title", System.Data.SqlDbType.VarChar, Info.Title));
            arr.Add(DataLib.CreateParameter("@BelongDate", System.Data.SqlDbType.DateTime, Info.BelongDate));
            arr.Add(DataLib.CreateParameter("@NewProject", System.Data.SqlDbType.VarChar, Info.NewProject));
            arr.Add(DataLib.CreateParameter("@ThisYearTarget", System.Data.SqlDbType.Decimal, Info.ThisYearTarget));
            arr.Add(DataLib.CreateParameter("@ThisYearTargetRatio", System.Data.SqlDbType.Decimal, Info.ThisYearTargetRatio));
            arr.Add(DataLib.CreateParameter("@ThisYearBalanceRatio", System.Data.SqlDbType.Decimal, Info.ThisYearBalanceRatio));
            // CreateUserID and CreateDate are written back as given, so passing new values here
            // changes who and when the record was marked as created.
            arr.Add(DataLib.CreateParameter("@CreateUserID", System.Data.SqlDbType.Int, Info.CreateUserID));
            arr.Add(DataLib.CreateParameter("@CreateDate", System.Data.SqlDbType.DateTime, Info.CreateDate));

            // InSalesCount and ID come after the others. Order does not matter because names do
            // the binding, but @ID must be present for the WHERE clause to run.
            arr.Add(DataLib.CreateParameter("@InSalesCount", System.Data.SqlDbType.Int, Info.InSalesCount));
            arr.Add(DataLib.CreateParameter("@ID", System.Data.SqlDbType.Int, Info.ID));

            //执行SQL语句
            id = DataLib.DoExecuteSqlStringNonQuery(strSql.ToString(), arr);
            // Runs after the command whether or not any row changed, so even a zero result empties
            // the cache.
            RemoveAllCache();//清除缓存
            // Returned as received from DoExecuteSqlStringNonQuery.
            return id;
        }
        #endregion 
         
        /// <summary>
        /// Looks up the newest Knowledge_ProjectProduct row for a project name and returns it as a
        /// DataTable holding only the ProjectHouseID column, cached under a key built from the
        /// name.
        /// </summary>
        public static System.Data.DataTable GetProjectProductByName(string projectName)
        {
            // For the name "A" the key is "GetProjectProductByName@A". Names are used exactly as
            // given, so "A" and "A " get separate entries.
            string cacheKey = "GetProjectProductByName@" + projectName;
            // A hit calls GetCache twice, once to test and once to read. The cast assumes this
            // prefix only ever stores DataTables.
            if (GetCache(cacheKey) != null)
            {
                return (DataTable)GetCache(cacheKey);
            }
            else
            {
                ArrayList arr = new ArrayList();
                SqlLib DataLib = new SqlLib();
                // The name is bound as a parameter, so its text never becomes part of the SQL.
                arr.Add(DataLib.CreateParameter("@projectName", SqlDbType.NVarChar, projectName));
                // TOP 1 with ORDER BY ID DESC picks the row with the highest ID when several rows
                // share the name.
                string strSql = "SELECT TOP 1 [ProjectHouseID] FROM [Knowledge_ProjectProduct] WHERE [ProjectName] = @projectName ORDER BY ID DESC ";
                DataTable dt = DataLib.DoExecuteSqlString(strSql, arr);
                // The table is cached even when it has no rows, so a name without a product keeps
                // returning an empty table until the entry is removed, for example by
                // RemoveAllCache after any write.
                SetCache(cacheKey, dt);
                return dt;
            }
        }

        /// <summary>
        /// Runs the same query as GetProjectProductByName but returns the ProjectHouseID value
        /// itself.
        /// </summary>
        public static int GetProjectProductIDByName(string projectName)
        {
            // The prefix differs from GetProjectProductByName's, which matters because both store
            // under the same parent key and this method unboxes the cached value as int. A
            // DataTable under this key would make the cast throw.
            string cacheKey = "GetProjectProductIDByName@" + projectName;
            if (GetCache(cacheKey) != null)
            {
                return (int)GetCache(cacheKey);
            }
            else
            {
                ArrayList arr = new ArrayList();
                SqlLib DataLib = new SqlLib();
                // Bound as NVarChar, the same as in GetProjectProductByName.
                arr.Add(DataLib.CreateParameter("@projectName", SqlDbType.NVarChar, projectName));
                string strSql = "SELECT TOP 1 [ProjectHouseID] FROM [Knowledge_ProjectProduct] WHERE [ProjectName] = @projectName ORDER BY ID DESC ";
                DataTable dt = DataLib.DoExecuteSqlString(strSql, arr);
                int outInt = 0;
                // With no matching row the result is 0, and that 0 is cached like a real id.
                // Callers cannot tell a missing name from an id of 0, and the answer sticks until
                // the cache is cleared.
                if (dt.Rows.Count > 0)
                    outInt = SqlLib.GetInt(dt.Rows[0]["ProjectHouseID"]);
                // The boxed int is stored, which is what the (int) cast on a hit expects.
                SetCache(cacheKey, outInt);
                return outInt;
            }
        }
        /// <summary>
        /// 根据ID获取信息
        /// </summary>
        /// <param name="id">Id</param>
        public static SalesSituationByDayInfo GetInfo(int id)
        {
            // For id 5 the key is "SalesSituationByDayGetInfo@5". RemoveCache takes this full
            // string if a single entry ever needs dropping.
            string cacheKey = "SalesSituationByDayGetInfo@" + id;
            if (GetCache(cacheKey) != null)
            {
                // Returns the cached instance itself, the same object an earlier call returned.
                return (SalesSituationByDayInfo)GetCache(cacheKey);
            }
            else
            {
                ArrayList arr = new ArrayList();
                SqlLib DataLib = new SqlLib();
                arr.Add(DataLib.CreateParameter("@id", SqlDbType.Int, id));//添加参数
                // The id goes in as a parameter, so only an int value reaches the query.
                string strSql = "select * from " + tableName + " where id=@id ";
                SalesSituationByDayInfo Info = RearderBind(DataLib.DoExecuteSqlString(strSql, arr));
                // RearderBind never returns null, so an unknown id caches an empty Info. Later
                // calls get that empty object from the cache until a write clears it.
                SetCache(cacheKey, Info);
                return Info;
            }
        }
         
        /// <summary>
        /// 获取数据最后一天的数据
        /// </summary>
        public static SalesSituationByDayInfo GetLastInfo()
        {
            // The parameter list stays empty because the query has no placeholders, but
            // DoExecuteSqlString is still given a list.
            ArrayList arr = new ArrayList();
            SqlLib DataLib = new SqlLib();
            // "Last" means the highest id, not the latest belongDate: a row inserted later for an
            // earlier day is the one returned. Nothing is cached, so each call reads the database,
            // and an empty table gives an empty Info.
            string strSql = "select top 1 * from " + tableName + " order by id desc";
            SalesSituationByDayInfo Info = RearderBind(DataLib.DoExecuteSqlString(strSql, arr));
            return Info;
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string q, string ordercolumn, OrderType ordertype)
        {
            // Pages come from this view, not from the base table the writers change.
            string table = "ProjectExpand_View_SalesSituationByDay";
            /***************CreateCacheKey****************/
            ChangePage rp = new ChangePage();
            // Page size and index go to ChangePage as given; this method does no range checks on
            // them.
            rp.SetPageSize = pagesize;
            rp.SetPageIndex = pageindex;
            // Turns on ChangePage's own caching, which uses the key set on the next line instead
            // of the DoCache keys above.
            rp.IsCacheData = true;
            // Every argument goes into the key, so each combination of page, range, search and
            // sort is cached separately. Dates are formatted to whole seconds, so ranges that
            // differ only below a second share an entry. With isBetween false the dates still
            // change the key even though they no longer filter. For example, page size 20, index
            // 1, isBetween false and ordercolumn "type" give
            // "ProjectExpand_View_SalesSituationByDay$20$1$<start>$<end>$False$type$<ordertype>$"
            // followed by q.
            rp.SetCacheKey = table + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween + "$" + ordercolumn + "$" + ordertype.ToString() + "$" + q;

            // Used here only to build parameters; the query itself runs inside ChangePage.
            SqlLib DataLib = new SqlLib();
            /*****************组合查询条件**************/
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();
            // Collects the parameters for whichever filters are switched on, so it stays empty
            // when neither is used.
            ArrayList arr = new ArrayList();//用于AddDataItem参数化数组值
            if (isBetween)
            {
                // Both bounds are inclusive, so an endDate at midnight leaves out rows with a
                // later time that same day. Each fragment starts with " and", so the two filters
                // chain in either combination.
                strWhere.Append(" and belongDate>=@startDate and belongDate<=@endDate");
                arr.Add(DataLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arr.Add(DataLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            //对赛选的添加筛选条件
            if (q != "")
            {
                // Only an empty string skips this filter. The search text is bound as @q and the
                // wildcards are joined in SQL, so "Park" matches any projectName containing it,
                // while a % or _ typed in q still acts as a wildcard.
                strWhere.Append(" and projectName like '%' + @q + '%'");//搜索
                arr.Add(DataLib.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            /*****************排序字段处理**************/
            string orderint = "belongDate";
            // ToLower needs a non-null ordercolumn. Only the fixed names below ever reach ORDER
            // BY, so caller text never enters the SQL. For example, "Type" lowers to "type" and
            // sorts by propertyType, while an unknown "price" falls through to belongdate.
            switch (ordercolumn.ToLower())
            {
                case "counttime":
                case "belongdate":
                    // The bracketed and unbracketed forms name the same column; both "counttime"
                    // and "belongdate" end up here.
                    orderint = "[belongDate]";
                    break;
                case "type":
                case "propertytype":
                    orderint = "propertyType";
                    break;
                case "pay":
                case "delivery":
                    orderint = "delivery";
                    break;
                case "project":
                case "projectid":
                    // "project" and "projectid" sort by the house id, not by projectName.
                    // projectName still comes second in the ORDER BY below as a tie-breaker.
                    orderint = "projectHouseID";
                    break;
                default:
                    // Any name not listed sorts by belongDate, the same column as the explicit
                    // cases above.
                    orderint = "belongdate";
                    break;
            }

            /******************获取数据***********************/
            return rp.GetDataTable
            (
                  table, //表 

                  "*",//所取的列
                  "id",//唯一键
                  strWhere.ToString(),//查询条件,不用加where
                  " order by " + orderint + " " + ordertype.ToString() + ", projectName asc, id asc",//排序
                  arr //查询条件的参数化数组值
            );
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public static DataTable GetListGroupByCityName(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string q, string ordercolumn, OrderType ordertype)
        {
            // Reads the per-city view with the same paging, range and sort handling as GetList. It
            // differs only in searching CityName and in breaking sort ties by id alone.
            string table = "ProjectExpand_View_SalesSituationByDayByCity";
            /***************CreateCacheKey****************/
            ChangePage rp = new ChangePage();
            rp.SetPageSize = pagesize;
            rp.SetPageIndex = pageindex;
            rp.IsCacheData = true;
            // The key starts with this view's name, which keeps these pages apart from GetList
            // pages with identical arguments.
            rp.SetCacheKey = table + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween + "$" + ordercolumn + "$" + ordertype.ToString() + "$" + q;

            SqlLib DataLib = new SqlLib();
            /*****************组合查询条件**************/
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();
            ArrayList arr = new ArrayList();//用于AddDataItem参数化数组值

            // Inclusive bounds on belongDate, the same as in GetList; with isBetween false no date
            // filter is added.
            if (isBetween)
            {
                strWhere.Append(" and belongDate>=@startDate and belongDate<=@endDate");
                arr.Add(DataLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arr.Add(DataLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            //对赛选的添加筛选条件
            if (q != "")
            {
                // The search matches CityName instead of projectName, with the same substring and
                // wildcard behavior.
                strWhere.Append(" and CityName like '%' + @q + '%'");//搜索
                arr.Add(DataLib.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            /*****************排序字段处理**************/
            string orderint = "belongDate";
            // The same mapping as in GetList, so propertyType, delivery and projectHouseID must
            // also exist as columns in this view for those sorts to run.
            switch (ordercolumn.ToLower())
            {
                case "counttime":
                case "belongdate":
                    // Unbracketed here; it sorts the same column as the default case below.
                    orderint = "belongDate";
                    break;
                case "type":
                case "propertytype":
                    orderint = "propertyType";
                    break;
                case "pay":
                case "delivery":
                    orderint = "delivery";
                    break;
                case "project":
                case "projectid":
                    orderint = "projectHouseID";
                    break;
                default:
                    orderint = "belongdate";
                    break;
            }

            /******************获取数据***********************/
            return rp.GetDataTable
            (
                  table, //表 

                  "*",//所取的列
                  "id",//唯一键
                  strWhere.ToString(),//查询条件,不用加where
                  " order by " + orderint + " " + ordertype.ToString() + ", id asc",//排序
                  arr //查询条件的参数化数组值
            );
        }

        /// <summary>
        /// 彻底删除
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>成影响的行数</returns>
        public static int DeleteForever(int id)
        {
            // The id is an int, so the text joined into the statement is only digits with an
            // optional minus sign, for example "delete ProjectExpand_SalesSituationByDay where
            // id=12".
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib DataLib = new SqlLib();
            // The cache is emptied before the delete runs, so it is cleared even if the command
            // then throws.
            RemoveAllCache();//清除缓存
            // Returns what DoExecuteSqlStringNonQuery reports for the delete.
            return DataLib.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// Deletes every id in a comma-separated list. Each item is trimmed and kept only if
        /// int.TryParse accepts it, then written back through ToString, so only plain integers
        /// reach the IN list and stray text or blank items are dropped. For example " 4, x,7,"
        /// becomes "in(4,7)". A null argument is treated as an empty string. If no item parses, nothing
        /// runs and 0 is returned.
        /// </summary>
        public static int DeleteForever(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                int idVal;
                // Trim lets " 7" parse. A sign is accepted, so "-3" stays "-3" and "+3" is written
                // back as "3". A number beyond int range, such as 3000000000, fails to parse and
                // is dropped.
                if (int.TryParse(item.Trim(), out idVal))
                    idList.Add(idVal.ToString());
            }
            // Returning early keeps the statement from being sent with an empty "in()", which SQL
            // Server does not accept.
            if (idList.Count == 0) return 0;
            // Duplicates are kept, so "4,4" becomes "in(4,4)", which deletes that one row once.
            string strSql = "delete " + tableName + " where id in(" + string.Join(",", idList) + ")";
            SqlLib DataLib = new SqlLib();
            // As in the int overload, the cache is cleared before the delete is sent rather than
            // after it.
            RemoveAllCache();//清除缓存
            return DataLib.DoExecuteSqlStringNonQuery(strSql);
        }
    }
}
