/*
 * Turns spreadsheet data into SQL batches for per-user staging tables and runs them through
 * COSystemLib.DataSource. InitDataForNewWyglCharge escapes a copy of the rows and opens the batch
 * with a delete of the current user's rows. It expands each row into one insert per month of its
 * arrears range and runs everything as one batch on the database picked by dBAccessID or on the
 * default one. It then raises the row-level validation errors it collected and returns the user's
 * row count. ProcessDataForContractSonHouse and ProcessDataForSalaryWell load an uploaded Excel
 * file from a path checked by GetUploadFileUrl. CreateDataFromExcel drops and recreates a table
 * whose columns mirror a DataTable's columns.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace WyglClass
{
    public partial class ProcessDataFromExcel
    {
        #region 物业管理
        /// <summary>
        /// 从客户端初始化Excel的物业收费数据
        /// </summary>
        /// <param name="dt">包含有初始化数据的DataTable</param>
        /// <param name="TableName">保存在数据库中的表名称</param>
        /// <returns>导入的记录数</returns>
        public int InitDataForNewWyglCharge(DataTable dt, string TableName, string dBAccessID)
        {
            // The connection string is fetched even when dBAccessID is not positive, but it is
            // only used, after Decrypt, in the branches where CNullToInt(dBAccessID) > 0.
            string StrConnDB = new COSystemLib.Base.DBAccessPageUrl().GetServerConnStringByDBID(COSystemLib.Base.PublicFuction.CNullToInt(dBAccessID));
            int i = 0;
            // Each of these three accumulators collects 1-based row numbers followed by a
            // full-width comma; for example, rows 2 and 5 with no valid year give "2，5，", and the
            // trailing comma is cut before the message is built.
            string exsit否应收年份 = "";
            string exsit欠费开始日期 = "";
            string exsit欠费结束日期 = "";
            // Holds the count returned by the final select; it stays 0 if that query returns no
            // rows, which then raises the "no valid data" error.
            int exist = 0;
            string StrTableName = TableName;
            // The batch starts by deleting this user's previous rows, so a re-import replaces that
            // user's data instead of adding to it; rows of other users are untouched.
            string StrID = " delete from " + StrTableName + " where UserID =" + COSystemLib.Ado.SystemUsers.UserID + "  \r\n";
            StringBuilder sb = new StringBuilder();
            sb.Append(StrID);
            // Escaping works on a copy so the caller's DataTable keeps its original values.
            dt = dt.Copy();
            // Doubles single quotes in every non-null cell of a string-typed column so the value
            // can sit inside the '...' literals built below; cells of other column types are later
            // inserted through ToString without this step.
            foreach (DataRow drEscape in dt.Rows)
            {
                foreach (DataColumn dcEscape in dt.Columns)
                {
                    if (dcEscape.DataType == typeof(string) && !drEscape.IsNull(dcEscape))
                        drEscape[dcEscape] = drEscape[dcEscape].ToString().Replace("'", "''");
                }
            }
            // Both branches build the same month-by-month inserts. With company ID 129 they also
            // fill the annual billing period columns. Otherwise those columns are left out and an
            // optional 计费面积 column is added at the end.
            if(new COSystemLib.Ado.SystemCompany().CompanyID==129)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Incremented before any check, so the first data row is reported as row 1 in
                    // the error messages.
                    i++;
                    string StrHead = string.Empty;
                    string StrHeadValue = string.Empty;
                    string StrTail = string.Empty;
                    // Set to "1" as soon as any month of this row is written; if it is still "0"
                    // after the month loop, one placeholder row is inserted so the spreadsheet row
                    // still appears in the table.
                    string StrHasNoCharge = "0";
                    // A 房号 column selects the short key layout; without it, every location column
                    // read below must exist, since indexing a missing column throws.
                    if (dt.Columns.IndexOf("房号") != -1)
                    {
                        StrHead = "insert into " + StrTableName + " ([UserID],[房号] ,[收费对象类型],[收费项目] \r\n"
                            + ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[年度计费周期起始日期],[年度计费周期结束日期],[缴款日期] \r\n "
                            + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";

                        // Ends with a comma so StrTail can be appended directly to form one VALUES
                        // list.
                        StrHeadValue = "'" + COSystemLib.Ado.SystemUsers.UserID + "','" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" + dr["收费项目"].ToString() + "',\r\n";
                    }
                    else
                    {
                        StrHead = "insert into " + StrTableName + " ([UserID],[管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n "
                            + ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n "
                            + ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[年度计费周期起始日期],[年度计费周期结束日期],[缴款日期] \r\n "
                            + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";

                        StrHeadValue =
                            "'" + COSystemLib.Ado.SystemUsers.UserID + "','" + dr["管理处"].ToString() + "','" + dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() + "','" + dr["组团编号"].ToString() + "', \r\n" +
                            "'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() + "','" + dr["单元编号"].ToString() + "', \r\n" +
                            "'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() + "','" + dr["别墅编号"].ToString() + "','" + dr["停车场编号"].ToString() + "', \r\n" +
                            "'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() + "','" + dr["车位编号"].ToString() + "', \r\n" +
                            "'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                    }
                    int Charge年份;
                    // The year must be exactly four characters; otherwise the current year is used
                    // and the row is recorded for the error raised after the batch has run.
                    if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                    {
                        Charge年份 = System.DateTime.Now.Year;
                        exsit否应收年份 = exsit否应收年份 + i.ToString() + "，";
                    }
                    else
                    {
                        // A four-character value that does not parse, such as "20ab", also falls
                        // back to the current year but, unlike the case above, is not recorded as
                        // an error.
                        try
                        {
                            Charge年份 = Convert.ToInt32(dr["应收年份"].ToString());
                        }
                        catch
                        {
                            Charge年份 = System.DateTime.Now.Year;
                        }
                    }
                    // The defaults cover January to December with empty date overrides, so each
                    // month runs from its first to its last day.
                    string C欠费开始日期 = "";
                    string C欠费结束日期 = "";
                    int C欠费开始Month = 1;
                    int C欠费结束Month = 12;
                    // Only the start column's presence is checked; the code then also reads
                    // 欠费结束日期, which must exist too. A date in another year keeps the default month
                    // and, if the cell is not empty, records the row.
                    if (dt.Columns.IndexOf("欠费开始日期") != -1)
                    {
                        if (COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == Charge年份)
                        {
                            C欠费开始日期 = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                            C欠费开始Month = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                        }
                        else
                        {
                            if (dr["欠费开始日期"].ToString() != "" && COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != Charge年份)
                            {
                                exsit欠费开始日期 = exsit欠费开始日期 + i.ToString() + "，";
                            }
                        }
                        // Example with year 2023, start 2023-03-15 and end 2023-06-10: the loop
                        // covers months 3 to 6, month 3 begins on 2023-03-15 and month 6 ends on
                        // 2023-06-10, while months 4 and 5 use full calendar months.
                        if (COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == Charge年份)
                        {
                            C欠费结束日期 = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                            C欠费结束Month = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                        }
                        else
                        {
                            if (dr["欠费结束日期"].ToString() != "" && COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != Charge年份)
                            {
                                exsit欠费结束日期 = exsit欠费结束日期 + i.ToString() + "，";
                            }
                        }
                    }
                    // If the start month comes after the end month, the loop does not run and the
                    // row ends up as a placeholder.
                    for (int j = C欠费开始Month; j <= C欠费结束Month; j++)
                    {
                        string StrBegin = new DateTime(Charge年份, j, 1).ToString("yyyy-MM-dd");
                        if (j == C欠费开始Month && C欠费开始日期 != "")
                        {
                            StrBegin = C欠费开始日期;
                        }
                        // Last day of month j, found as the first day of the next month minus one
                        // day; December rolls over to January 1 of the next year. For j = 2 in
                        // 2024 this gives 2024-02-29.
                        string StrTemp = new DateTime(j == 12 ? Charge年份 + 1 : Charge年份, j == 12 ? 1 : j + 1, 1).AddDays(-1).ToString("yyyy-MM-dd");
                        string StrEnd = StrTemp;
                        if (j == C欠费结束Month && C欠费结束日期 != "")
                        {
                            StrEnd = C欠费结束日期;
                        }
                        // When the annual period cells are empty, the month's own start and end
                        // dates are used instead.
                        string StrMonth年度计费周期起始日期 = dr["年度计费周期起始日期"].ToString() == "" ? StrBegin : COSystemLib.Base.PublicFuction.CStrToDate(dr["年度计费周期起始日期"].ToString()).ToString("yyyy-MM-dd");
                        string StrMonth年度计费周期结束日期 = dr["年度计费周期结束日期"].ToString() == "" ? StrEnd : COSystemLib.Base.PublicFuction.CStrToDate(dr["年度计费周期结束日期"].ToString()).ToString("yyyy-MM-dd");
                        string StrValue应收金额 = "";
                        string StrValue已收金额 = "";
                        // Amounts come from columns named like "3月应收款" and "3月已收款"; if either is
                        // missing, the indexer throws and only that month is skipped.
                        try
                        {
                            StrValue应收金额 = dr[j.ToString() + "月应收款"].ToString();
                            StrValue已收金额 = dr[j.ToString() + "月已收款"].ToString();
                        }
                        catch
                        {
                            continue;
                        }
                        // The prepaid balance is attached only to the first month of the range, so
                        // it is stored once per spreadsheet row; every other month gets "0".
                        string strValue预收款余额 = "0";
                        if (j == C欠费开始Month)
                        {
                            strValue预收款余额 = dr["预收款余额"].ToString();
                        }
                        // 应收日期 is optional; without it an empty string literal fills that column
                        // so the value count still matches the column list.
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            StrTail = "'" + StrValue应收金额 + "','" + StrValue已收金额 + "','" + dr["单价"].ToString() + "',\r\n" +
                                "'" + StrBegin + "','" + StrEnd + "','" + StrMonth年度计费周期起始日期 + "','" + StrMonth年度计费周期结束日期 + "','" + dr["缴款日期"].ToString() + "', \r\n" +
                                 "'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + strValue预收款余额 + "','" + dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','" + COSystemLib.Base.PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {

                            StrTail = "'" + StrValue应收金额 + "','" + StrValue已收金额 + "','" + dr["单价"].ToString() + "',\r\n" +
                                "'" + StrBegin + "','" + StrEnd + "','" + StrMonth年度计费周期起始日期 + "','" + StrMonth年度计费周期结束日期 + "','" + dr["缴款日期"].ToString() + "', \r\n" +
                                 "'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + strValue预收款余额 + "','" + dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','' \r\n";
                        }

                        // The zero test compares text: "0" and "0.00" count as zero, but "0.000"
                        // does not. A month is written when the receivable or the first month's
                        // prepaid balance is non-zero. It is also written when the receivable is
                        // empty but the received amount is not. A month with receivable "0" and a
                        // received amount is skipped.
                        if ((StrValue应收金额 != "" && StrValue应收金额 != "0" && StrValue应收金额 != "0.00") || (strValue预收款余额 != "0" && strValue预收款余额 != "" && strValue预收款余额 != "0.00"))
                        {
                            sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                            StrHasNoCharge = "1";
                        }
                        else if (StrValue应收金额 == "" && StrValue已收金额 != "")
                        {
                            sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                            StrHasNoCharge = "1";
                        }
                    }
                    // The placeholder keeps only the unit price, charge standard name and, if
                    // present, 应收日期; amounts, period dates, payment date and invoice fields are
                    // empty strings, still 14 values to match the 14 columns after the key
                    // columns.
                    if (StrHasNoCharge == "0")
                    {
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            StrTail = "'','','" + dr["单价"].ToString() + "',\r\n" +
                                "'','','','','','" + dr["收费标准名称"].ToString() + "','','','','','" + COSystemLib.Base.PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            StrTail = "'','','" + dr["单价"].ToString() + "',\r\n" +
                                "'','','','','','" + dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                        }
                        sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                    }
                }
            }
            else
            {
                // Same flow as the branch above, without the annual period columns; when a 计费面积
                // column exists, each insert gets it as one extra last column.
                foreach (DataRow dr in dt.Rows)
                {
                    i++;
                    string StrHead = string.Empty;
                    string StrHeadValue = string.Empty;
                    string StrTail = string.Empty;
                    string StrHasNoCharge = "0";
                    // As above, 房号 selects the short key layout; each layout has two heads that
                    // differ only by the trailing [计费面积] column.
                    if(dt.Columns.IndexOf("房号") != -1)
                    {
                        if (dt.Columns.IndexOf("计费面积") == -1)
                        {
                            StrHead = "insert into " + StrTableName + " ([UserID],[房号] ,[收费对象类型],[收费项目] \r\n"
                                + ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n "
                                + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        }
                        else
                        {
                            StrHead = "insert into " + StrTableName + " ([UserID],[房号] ,[收费对象类型],[收费项目] \r\n"
                                + ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n "
                                + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期],[计费面积]) \r\n values ";
                        }

                        StrHeadValue = "'" + COSystemLib.Ado.SystemUsers.UserID + "','" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" + dr["收费项目"].ToString() + "',\r\n";
                    }
                    else
                    {
                        if (dt.Columns.IndexOf("计费面积") == -1)
                        {
                            StrHead = "insert into " + StrTableName + " ([UserID],[管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n "
                                + ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n "
                                + ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n "
                                + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        }
                        else
                        {
                            StrHead = "insert into " + StrTableName + " ([UserID],[管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n "
                                + ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n "
                                + ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n "
                                + ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期],[计费面积]) \r\n values ";
                        }
                        StrHeadValue =
                            "'" + COSystemLib.Ado.SystemUsers.UserID + "','" + dr["管理处"].ToString() + "','" + dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() + "','" + dr["组团编号"].ToString() + "', \r\n" +
                            "'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() + "','" + dr["单元编号"].ToString() + "', \r\n" +
                            "'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() + "','" + dr["别墅编号"].ToString() + "','" + dr["停车场编号"].ToString() + "', \r\n" +
                            "'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() + "','" + dr["车位编号"].ToString() + "', \r\n" +
                            "'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                    }
                    int Charge年份;
                    if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                    {
                        Charge年份 = System.DateTime.Now.Year;
                        exsit否应收年份 = exsit否应收年份 + i.ToString() + "，";
                    }
                    else
                    {
                        try
                        {
                            // Same rule as above: only a four-character year that fails to parse
                            // falls back silently, while blank or wrong-length years are recorded.
                            Charge年份 = Convert.ToInt32(dr["应收年份"].ToString()); ;
                        }
                        catch
                        {
                            Charge年份 = System.DateTime.Now.Year;
                        }
                    }
                    string C欠费开始日期 = "";
                    string C欠费结束日期 = "";
                    int C欠费开始Month = 1;
                    int C欠费结束Month = 12;
                    // The arrears date handling matches the other branch, including the assumption
                    // that 欠费结束日期 exists whenever 欠费开始日期 does.
                    if (dt.Columns.IndexOf("欠费开始日期") != -1)
                    {
                        if (COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == Charge年份)
                        {
                            C欠费开始日期 = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                            C欠费开始Month = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                        }
                        else
                        {
                            if (dr["欠费开始日期"].ToString() != "" && COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != Charge年份)
                            {
                                exsit欠费开始日期 = exsit欠费开始日期 + i.ToString() + "，";
                            }
                        }
                        if (COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == Charge年份)
                        {
                            C欠费结束日期 = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                            C欠费结束Month = COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                        }
                        else
                        {
                            if (dr["欠费结束日期"].ToString() != "" && COSystemLib.Base.PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != Charge年份)
                            {
                                exsit欠费结束日期 = exsit欠费结束日期 + i.ToString() + "，";
                            }
                        }
                    }
                    for (int j = C欠费开始Month; j <= C欠费结束Month; j++)
                    {
                        string StrBegin = new DateTime(Charge年份, j, 1).ToString("yyyy-MM-dd");
                        if (j == C欠费开始Month && C欠费开始日期 != "")
                        {
                            StrBegin = C欠费开始日期;
                        }
                        // Same month-end rule as above: the first day of the next month minus one
                        // day, with December rolling over into the next year.
                        string StrTemp = new DateTime(j == 12 ? Charge年份 + 1 : Charge年份, j == 12 ? 1 : j + 1, 1).AddDays(-1).ToString("yyyy-MM-dd");
                        string StrEnd = StrTemp;
                        if (j == C欠费结束Month && C欠费结束日期 != "")
                        {
                            StrEnd = C欠费结束日期;
                        }
                        string StrValue应收金额 = "";
                        string StrValue已收金额 = "";
                        // A month whose amount columns are missing is skipped without being
                        // recorded.
                        try
                        {
                            StrValue应收金额 = dr[j.ToString() + "月应收款"].ToString();
                            StrValue已收金额 = dr[j.ToString() + "月已收款"].ToString();
                        }
                        catch
                        {
                            continue;
                        }
                        string strValue预收款余额 = "0";
                        if (j == C欠费开始Month)
                        {
                            strValue预收款余额 = dr["预收款余额"].ToString();
                        }
                        // Twelve values follow the key columns here: amounts, unit price, period
                        // start and end, payment date, charge standard, invoice, prepaid balance,
                        // its date and invoice, and 应收日期.
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            StrTail = "'" + StrValue应收金额 + "','" + StrValue已收金额 + "','" + dr["单价"].ToString() + "',\r\n" +
                                "'" + StrBegin + "','" + StrEnd + "','" + dr["缴款日期"].ToString() + "', \r\n" +
                                 "'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + strValue预收款余额 + "','" + dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','" + COSystemLib.Base.PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {

                            StrTail = "'" + StrValue应收金额 + "','" + StrValue已收金额 + "','" + dr["单价"].ToString() + "',\r\n" +
                                "'" + StrBegin + "','" + StrEnd + "','" + dr["缴款日期"].ToString() + "', \r\n" +
                                 "'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + strValue预收款余额 + "','" + dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','' \r\n";
                        }
                        // The area value goes last, matching the [计费面积] column that the chosen
                        // head places last.
                        if (dt.Columns.IndexOf("计费面积") != -1)
                        {
                            StrTail = StrTail + ",'" + COSystemLib.Base.PublicFuction.CNullToStr(dr["计费面积"]+ "'" );
                        }
                        // The same textual zero test as above decides whether this month is
                        // written.
                        if ((StrValue应收金额 != "" && StrValue应收金额 != "0" && StrValue应收金额 != "0.00") || (strValue预收款余额 != "0" && strValue预收款余额 != "" && strValue预收款余额 != "0.00"))
                        {
                            sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                            StrHasNoCharge = "1";
                        }
                        else if (StrValue应收金额 == "" && StrValue已收金额 != "")
                        {
                            sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                            StrHasNoCharge = "1";
                        }
                    }
                    // Unlike the other branch, when 应收日期 is absent the placeholder carries the
                    // arrears start and end dates as its billing period; these are empty unless
                    // they fell in the charge year.
                    if (StrHasNoCharge == "0")
                    {
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            StrTail = "'','','" + dr["单价"].ToString() + "',\r\n" +
                                "'','','','" + dr["收费标准名称"].ToString() + "','','','','','" + COSystemLib.Base.PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            StrTail = "'','','" + dr["单价"].ToString() + "',\r\n" +
                                "'" + C欠费开始日期 + "','" + C欠费结束日期 + "','','" + dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                        }
                        // The area is appended here too, so the placeholder matches the head that
                        // includes [计费面积].
                        if (dt.Columns.IndexOf("计费面积") != -1)
                        {
                            StrTail = StrTail + ",'" + COSystemLib.Base.PublicFuction.CNullToStr(dr["计费面积"]) + "'";
                        }
                        sb.Append(StrHead + "(" + StrHeadValue + StrTail + ")").Append("\r\n");
                    }
                }
                
            }
            
            // The builder always holds at least the opening delete, so this check always passes
            // and the batch always runs, even for a table with no rows.
            if (sb.ToString() != "")
            {
                // A positive dBAccessID sends the batch to that configured database; otherwise the
                // library's default data source is used. A negative return code becomes an
                // exception carrying its summary.
                if (COSystemLib.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection Conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(StrConnDB));
                    ReturnCode RetCode = COSystemLib.DataSource.Execute(Conn, sb.ToString(), null);
                    if (RetCode.Code < 0)
                        throw new Exception(RetCode.Summary);
                }
                else
                {
                    ReturnCode RetCode = COSystemLib.DataSource.Execute(sb.ToString(), null);
                    if (RetCode.Code < 0)
                        throw new Exception(RetCode.Summary);
                }
            }
            // These checks come after the batch has already run, so the valid rows are stored
            // before the error is raised. Only the first non-empty list is reported; for example,
            // "第2，5行…" names rows 2 and 5.
            if (exsit否应收年份.Length > 0)
            {
                exsit否应收年份 = exsit否应收年份.Substring(0, exsit否应收年份.Length - 1);
                throw new Exception("第" + exsit否应收年份+ "行应收年份字段为空或填写有误，请确认!");
            }
            if (exsit欠费开始日期.Length > 0)
            {
                exsit欠费开始日期 = exsit欠费开始日期.Substring(0, exsit欠费开始日期.Length - 1);
                throw new Exception("第"+ exsit欠费开始日期+"行应收年份跟欠费期间不一致，请确认!");
            }
            if (exsit欠费结束日期.Length > 0)
            {
                exsit欠费结束日期 = exsit欠费结束日期.Substring(0, exsit欠费结束日期.Length - 1);
                throw new Exception("第"+ exsit欠费结束日期+"行应收年份跟欠费期间不一致，请确认!");
            }

            // The result counts this user's rows in the table, not the spreadsheet rows: one row
            // can yield up to twelve month inserts or one placeholder.
            StrID = " select count(1) from " + StrTableName + " where UserID =" + COSystemLib.Ado.SystemUsers.UserID;
            DataTable dtTemp = new DataTable();
            // Uses the same target choice as the insert batch so the count reads the table that
            // was just written.
            if (COSystemLib.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection Conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(StrConnDB));
                ReturnCode RetCode = COSystemLib.DataSource.Query(Conn, StrID, null, dtTemp);
                if (RetCode.Code < 0)
                    throw new Exception(RetCode.Summary);
            }
            else
            {
                ReturnCode RetCode = COSystemLib.DataSource.Query(StrID, null, dtTemp);
                if (RetCode.Code < 0)
                    throw new Exception(RetCode.Summary);
            }
            if (dtTemp.Rows.Count > 0)
            {
                // Parses the first cell of the first result row; the count query returns a single
                // value.
                exist = int.Parse(dtTemp.Rows[0][0].ToString());
            }
            if (exist <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }

            return exist;
        }
        #endregion

        #region 物业管理

        /// <summary>
        /// Requires columns 主房产名称 and 附属房产名称. The rows are stored in a per-user staging table and
        /// read back from it, so the caller gets what the database holds, ordered by id.
        /// </summary>
        public System.Data.DataTable ProcessDataForContractSonHouse(string FilePath, string FileName)
        {
            //读取excel文件
            string FileUrl = GetUploadFileUrl(FilePath, FileName);
            DataTable dt = new COSystemLib.Tools.Excel().LoadNew(FileUrl, string.Empty);
            // The upload is deleted once it has been read; if loading throws, this line is not
            // reached and the file stays.
            System.IO.File.Delete(FileUrl);

            //判断文件是否有数据
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            //把数据导入临时表中
            StringBuilder sql = new StringBuilder();
            // The user ID is read from the web session and parsed as an integer; a missing session
            // value throws here.
            sql.Append("delete from 签约合同附属房产数据样表 where UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Single quotes are doubled in both values so they fit inside the SQL string
                // literals.
                string sqlon = "insert into 签约合同附属房产数据样表(主房产名称,附属房产名称,UserID)\r\n" +
                               "values('" + dt.Rows[i]["主房产名称"].ToString().Replace("'", "''") + "','" + dt.Rows[i]["附属房产名称"].ToString().Replace("'", "''") + "'," + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sql.Append(sqlon).Append("\r\n");
            }

            // The delete, the inserts and this select run as one call, so the select sees the rows
            // just inserted.
            sql.Append("select * from 签约合同附属房产数据样表 where UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable dtResult = new DataTable();

            try
            {
                //执行插入导入数据
                ReturnCode rc = COSystemLib.DataSource.Query(sql.ToString(), null, dtResult);

                if (dtResult.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }

            return dtResult;
        }

        public System.Data.DataTable ProcessDataForSalaryWell(string FilePath, string FileName)
        {
            //读取excel文件
            string FileUrl = GetUploadFileUrl(FilePath, FileName);
            // Uses Load rather than LoadNew; the table is returned unchanged after the checks.
            DataTable dt = new COSystemLib.Tools.Excel().Load(FileUrl);
            System.IO.File.Delete(FileUrl);

            //判断文件是否有数据
            if (dt.Rows.Count == 0)
            {
                throw new System.Exception("上传文件没有发送数据！");
            }
            // Every listed column must exist; the first missing one is named in the error.
            String ColumnName = "序号,部门,姓名";
            string[] aryColumn = ColumnName.Split(',');

            for (int i = 0; i < aryColumn.Length; i++)
            {
                if (dt.Columns[aryColumn[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + aryColumn[i] + "”不存在！");
            }
            return dt;
        }

        /// <summary>
        /// Builds the path under the upload folder and rejects names that resolve outside it (for
        /// example "..\\a.xls") or to the folder itself (an empty name). It returns the unresolved
        /// concatenated path, not the resolved one.
        /// </summary>
        private static string GetUploadFileUrl(string FilePath, string FileName)
        {
            string baseDir = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\";
            string fileUrl = baseDir + FileName;
            string fullBase = System.IO.Path.GetFullPath(baseDir);
            string fullFile = System.IO.Path.GetFullPath(fileUrl);
            // baseDir ends with a backslash, so the resolved base does too, and the prefix test
            // compares whole folder names.
            if (!fullFile.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase) || fullFile.Length <= fullBase.Length)
                throw new Exception("上传文件名无效！");
            return fileUrl;
        }



        #endregion





        /// <summary>
        /// 生成导入临时表
        /// </summary>
        public int CreateDataFromExcel(DataTable dt,string TableName)
        {


            // Never changed, so the method always returns 0 when it does not throw.
            int returnvalue = 0;
            //生成数据库中文件
            string sql = " IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[" + TableName + "]') AND type in (N'U'))\n DROP TABLE [dbo].[" + TableName + "]\n CREATE TABLE [dbo].[" + TableName + "](\n [ID] [bigint] IDENTITY(1,1) NOT NULL CreateFieldText \n ) ON [PRIMARY]\n";


            string fieldsSql = string.Empty;

            //设置数据结构
            foreach (DataColumn dc in dt.Columns)
            {
                // Skipped because the template already defines ID as an identity column; the name
                // test ignores case.
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                    continue;
                string filedName = dc.ColumnName.Trim();
                // "#" and "序" become 序号 and "]" is doubled for bracket quoting. The type checks
                // below still compare the original trimmed name, so a value-typed "#" column gets
                // DECIMAL(38,2), not INT.
                fieldsSql += ",\n[" + ((filedName.Equals("#") || filedName.Equals("序")) ? "序号" : filedName.Replace("]", "]]")) + "]";
                // Value-typed columns: DateTime maps to DATETIME; the names 序号, 备注, 工号 and 部门ID
                // get fixed types; any other value type, such as int, double or bool, becomes
                // DECIMAL(38,2).
                if (dc.DataType.IsValueType)
                {
                    if (dc.DataType == Type.GetType("System.DateTime"))
                    {
                        fieldsSql += " [DATETIME] NULL";
                        continue;
                    }
                    if (filedName.Equals("序号"))
                    {
                        fieldsSql += " [INT] NULL";
                        continue;
                    }
                    if (filedName.Equals("备注"))
                    {
                        fieldsSql += " [NVARCHAR](max) NULL";
                        continue;
                    }
                    if (filedName.Equals("工号"))
                    {
                        fieldsSql += " [NVARCHAR](255) COLLATE Chinese_PRC_CI_AS NULL";
                        continue;
                    }
                    if (filedName.Equals("部门ID"))
                    {
                        fieldsSql += " [NVARCHAR](255) COLLATE Chinese_PRC_CI_AS NULL";
                        continue;
                    }
                    fieldsSql += " [DECIMAL](38,2) NULL";

                }
                else
                {
                    // Every column that is not a value type, strings included, becomes
                    // NVARCHAR(255), so a string column named 备注 gets 255 characters, not max.
                    fieldsSql += " [NVARCHAR](255) COLLATE Chinese_PRC_CI_AS NULL";

                }

            }

            // Each definition starts with ",\n", so the list joins directly after the ID column in
            // the template.
            sql = sql.Replace("CreateFieldText", fieldsSql);
            //生成数据库
            ReturnCode RetCode =  COSystemLib.DataSource.Execute(sql,null);
             

            // A negative return code means the drop or create failed; it is raised with the
            // library's summary.
            if (RetCode.Code < 0)
                throw new Exception(RetCode.Summary);


            return returnvalue;

        }



    }
}
