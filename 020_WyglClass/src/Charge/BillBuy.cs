/*
 * Builds and runs T-SQL batches that record bill purchase batches as one Bill_BillInfo header row
 * plus Bill_BillInfoDetail rows for ranges of bill numbers. Callers pass each form as one string
 * split on '§', and each method reads fixed positions from it. Before writing, the insert and
 * update methods check for a duplicate batch name with IsBatchNameExist and for overlapping number
 * ranges with one of the ExistsRepeatBill variants. The generating methods compute each book's
 * start and end numbers as digit strings with TwoBigNumAdd, so long numbers cannot overflow. Each
 * write method sends all its statements in one Execute call and turns a negative return code into
 * an exception carrying rc.Summary.
 */
using System;
using System.Collections.Generic;
using System.Web;//【注意添加以引用】
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no state: every method builds its SQL text from its arguments and runs it through the
    /// static DataSource, so one instance can serve any number of calls.
    /// </summary>
    public   class BillBuy
    {
        public BillBuy()
        { 
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside one quoted SQL literal; for
            // example O'Neil becomes O''Neil. A null value comes back as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值字符串规范为SQL数值文本
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Accepts grouping separators, a sign and a decimal point in invariant culture and
            // writes the value back as plain invariant text; for example "1,234.50" becomes
            // "1234.50". Non-numeric input throws FormatException and null throws
            // ArgumentNullException, so a bad number stops the method before any SQL runs.
            return decimal.Parse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 判断购入批次是否已存在
        /// </summary>
        /// <param name="BatchName">批次名称</param>
        /// <param name="RowID">批次ID</param>
        /// <returns>true:已存在，false:不存在</returns>
        public bool IsBatchNameExist(string BatchName, string RowID)
        {
            bool bRet = false;
            // with (nolock) reads without taking shared locks, so a name in another uncommitted
            // insert can already count as taken.
            string bl = "select ID from Bill_BillInfo  with (nolock) where BatchName = '" + EscapeSql(BatchName) + "'";
            DataTable dt = new DataTable();
            DataSource.Query(bl, null, dt);
            // Only the first matching row is compared. If name X belongs to ID 7, RowID "7" gives
            // false because a row keeps its own name, RowID "9" gives true, and an empty RowID
            // gives true. RowID must not be null, because its Length is read.
            if( dt.Rows.Count > 0 )
            {
                if( RowID.Length > 0 )
                {
                    if( !RowID.Equals( dt.Rows[0][0].ToString() ) )
                    {
                        bRet = true;
                    }
                }
                else
                {
                    bRet = true;
                }
            }
            return bRet;
        }


        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string InsertData(string ParamValue, string UserID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [0] batch name, [1] buy date, [2] supplier, [4] the flag written to
            // IsCalcTax, and detail segments from [5] on.
            string[] arParamValue = ParamValue.Split('§');
            string BranchName = arParamValue[0];
            string BuyDate = arParamValue[1];
            string FromCompany = arParamValue[2];
            // Despite its name, this value is stored in IsCalcTax. CNullToInt converts segment 4.
            int iLength = PublicFuction.CNullToInt(arParamValue[4]);

            // The name check runs before any SQL is built, so a duplicate leaves the tables
            // unchanged.
            if( IsBatchNameExist( BranchName, string.Empty))
            {
                throw new Exception("购入批次 " + BranchName + " 已存在！");
            }

            // Text fields are quoted and escaped, while UserID goes through SqlNumber, so a
            // non-numeric user ID throws before the batch is executed.
            sql += "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany, UserID,IsCalcTax) values ('" + EscapeSql(BranchName) + "','" + EscapeSql(BuyDate) + "','" + EscapeSql(FromCompany) + "', " + SqlNumber(UserID) + "," + iLength + ")\r\n";
            // @MaxID captures the identity of the header row just inserted. SCOPE_IDENTITY ignores
            // identities created by triggers in other scopes. Every detail insert that follows
            // uses it as BillID, so these two lines must stay directly after the header insert and
            // in the same batch.
            sql += "declare @MaxID bigint\r\n";
            sql += "select @MaxID = SCOPE_IDENTITY()\r\n";

            // Segments 3 and 4 are the bill code and the IsCalcTax flag, as UpdateData reads them,
            // so the details start at index 5. Each segment is split on '￡' and needs at least five
            // parts, or the array index throws.
            for (int i = 5; i < arParamValue.Length; i++)
            {
                string str = arParamValue[i];
                string[] arStr = str.Split('￡');

                string BillDetailName = arStr[0];
                string BillType = arStr[1];
                string FromNum = arStr[2];
                string ToNum = arStr[3];
                string PreNum = arStr[4];

                sql += "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, FromNum, ToNum, PreNum) values (@MaxID, '" + EscapeSql(BillDetailName) + "', '" + EscapeSql(BillType) + "', '" + EscapeSql(FromNum) + "', '" + EscapeSql(ToNum) + "', " + SqlNumber(PreNum) + ")\r\n";
            }


            // The header and all detail inserts go to the database as one command text.
            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            // On success the method returns an empty string. Failures are reported only as
            // exceptions.
            return strCallback;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ParamValue">更新的数据以§分隔开</param>
        /// <param name="RowID">当前行</param>
        /// <returns></returns>
        public string UpdateData(string ParamValue, string RowID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [0] batch name, [1] buy date, [2] supplier, [3] bill code and [4] the
            // IsCalcTax flag. The array needs at least five segments, because segment 4 is read
            // without a guard.
            string[] arParamValue = ParamValue.Split('§');
            string BranchName = arParamValue[0];
            string BuyDate = arParamValue[1];
            string FromCompany = arParamValue[2];
            string BillCode = "";
            int iLength = PublicFuction.CNullToInt(arParamValue[4]);
            try
            {
                BillCode = arParamValue[3].Trim();
            }
            catch (System.Exception)
            {
                 BillCode = "";
            }
            // Passing RowID lets the edited batch keep its own name, while a name used by any
            // other batch is rejected.
            if (IsBatchNameExist(BranchName, RowID))
            {
                throw new Exception("购入批次 " + BranchName + " 已存在！");
            }

            // RowID is normalised once and reused in all five statements, so a non-numeric ID
            // throws before any of them runs.
            string sRowID = SqlNumber(RowID);
            // The new bill code is copied down the whole chain so that every table keeps the same
            // value. The chain runs from the header, to its details, to usage rows found through
            // the detail IDs, to tax rows found through those usage rows.
            sql += "update Bill_BillInfo set BatchName = '" + EscapeSql(BranchName) + "', BuyDate = '" + EscapeSql(BuyDate) + "', FromCompany = '" + EscapeSql(FromCompany) + "',BillCode = '" + EscapeSql(BillCode) + "',IsCalcTax=" + iLength + " where ID = " + sRowID + "\r\n";
            sql += "update Bill_BillInfoDetail set BillCode = '" + EscapeSql(BillCode) + "' where BillID = " + sRowID + " \r\n";
            // Bill_BillUsed and Sales_Bill_BillUsed are both matched by BillDetailID against the
            // IDs of this header's detail rows.
            sql += "update Bill_BillUsed set BillCode = '" + EscapeSql(BillCode) + "' where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = " + sRowID + " ) \r\n";
            sql += "update Sales_Bill_BillUsed set BillCode = '" + EscapeSql(BillCode) + "' where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = " + sRowID + " ) \r\n";
            // The tax rows are two levels away: they are matched through the Bill_BillUsed IDs
            // whose detail rows belong to this header.
            sql += "update Bill_BillTaxDetail set BillCode = '" + EscapeSql(BillCode) + "' where BillUsedID in (select ID from Bill_BillUsed where BillDetailID in (select ID from Bill_BillInfoDetail where BillID = " + sRowID + " )) \r\n";
            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return strCallback;
        }


        //获取票据簿号规则URL="../Ajax/EnergyPriceLogAction.aspx?Method=GetBillBookSerialRule"管理-收费-票据管理-票据项套打设置
        public DataTable GetBillBookSerialRule()
        {
            //权限控制只显示能补打的票据
            string BillTypes = new SystemRoleChargeItem().GetBillTypeRole2(SystemUsers.UserID);

            // The left join keeps every active bill-type parameter row even when it has no
            // numbering rule, so the rule columns can be null. BillTypes is spliced unquoted into
            // the IN list, so it must already be a comma-separated list of SQL literals.
            string sql = @"select a.ParamValue BillType, a.ParamValueName BillTypeName, b.SerialRule, b.PageAmount, b.SimpleName, b.Quantum,b.Limit,b.RollType,b.TaxType,b.DZTaxType,b.DZReceiptType,b.SjTaxType,b.ZDGR
from System_ParamValue a with (nolock) 
left join Bill_BillBookSerailRule b with (nolock) on b.BillType = a.ParamValue
where a.ParamTypeID = '30350005' and Status=1 and ParamValue in (" + BillTypes + ") order by a.OrderId";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }


        /// <summary>
        /// 存在重复的票据号码
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">起始票据号码</param>
        /// <param name="EndNumber">终止票据号码</param>
        /// <returns>存在：1，不存在：0</returns>
        public string ExistsRepeatBillNew(string BillType, string BeginNumber, string EndNumber, string BillCode)
        {
            // System parameter "303534" (default "0") chooses the check. "0" falls back to the
            // type-only check that ignores BillCode, and any other value also requires the same
            // BillCode. The result is "1" when an overlap exists and "0" when none does.
            string sRet = new SystemParamValue().getParamValue("303534", "0");
            if (sRet.Equals("0"))
            {
                return this.ExistsRepeatBill(BillType, BeginNumber, EndNumber);
            }
            else
            {
                string strBillCode = "0";
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                // Unlike the three-argument overload, this query has no nolock hint.
                strSql.AppendFormat(@"SELECT * FROM Bill_BillInfoDetail WHERE 1=1 AND BillType = '{0}' AND BillCode = '{1}'
", EscapeSql(BillType), EscapeSql(BillCode));
                // Four OR'd cases find an overlap: the new start lies in an existing range, the
                // new end lies in one, an existing start lies in the new range, or an existing end
                // lies in it. The comparisons are between strings, so the LEN conditions limit
                // them to numbers of equal width, where text order matches numeric order. For
                // example, existing 00100–00199 against new 00050–00300 is caught by the third
                // case.
                strSql.AppendFormat(@"AND (('{0}' >= CAST(FromNum AS varchar(40)) AND '{0}' <= CAST(ToNum AS varchar(40)) AND LEN(FromNum) = {1})
", EscapeSql(BeginNumber), BeginNumber.Length);
                strSql.AppendFormat(@"OR ('{0}'  >= CAST(FromNum AS varchar(40)) AND '{0}'  <= CAST(ToNum AS varchar(40)) AND LEN(ToNum) = {1} )
", EscapeSql(EndNumber), EndNumber.Length);
                strSql.AppendFormat(@"OR (CAST(FromNum AS varchar(40)) >= '{0}' AND CAST(FromNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3})
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length);
                strSql.AppendFormat(@"OR (CAST(ToNum AS varchar(40)) >= '{0}' AND CAST(ToNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3}))
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length);

                DataTable dtTemp = new DataTable();
                DataSource.Query(strSql.ToString(), null, dtTemp);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    strBillCode = "1";
                }
                return strBillCode;
            }
        }

        /// <summary>
        /// 存在重复的票据号码
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">起始票据号码</param>
        /// <param name="EndNumber">终止票据号码</param>
        /// <returns>存在：1，不存在：0</returns>
        public string ExistsRepeatBill(string BillType, string BeginNumber, string EndNumber)
        {
            string strBillCode = "0";
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Checks every bill code of this type, so the same numbers under different codes still
            // count as a repeat.
            strSql.AppendFormat(@"SELECT * FROM Bill_BillInfoDetail with(nolock) WHERE 1=1 AND BillType = '{0}'
", EscapeSql(BillType));
            strSql.AppendFormat(@"AND (('{0}' >= CAST(FromNum AS varchar(40)) AND '{0}' <= CAST(ToNum AS varchar(40)) AND LEN(FromNum) = {1})
", EscapeSql(BeginNumber), BeginNumber.Length);
            strSql.AppendFormat(@"OR ('{0}'  >= CAST(FromNum AS varchar(40)) AND '{0}'  <= CAST(ToNum AS varchar(40)) AND LEN(ToNum) = {1} )
", EscapeSql(EndNumber), EndNumber.Length);
            strSql.AppendFormat(@"OR (CAST(FromNum AS varchar(40)) >= '{0}' AND CAST(FromNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3})
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length);
            strSql.AppendFormat(@"OR (CAST(ToNum AS varchar(40)) >= '{0}' AND CAST(ToNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3}))
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length);

            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                strBillCode = "1";
            }
            return strBillCode;
        }

        /// <summary>
        /// 存在重复的票据号码
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BeginNumber">起始票据号码</param>
        /// <param name="EndNumber">终止票据号码</param>
        /// <returns>存在：1，不存在：0</returns>
        public string ExistsRepeatBill(string BillType, string BeginNumber, string EndNumber,string CNPrefix)
        {
            string strBillCode = "0";
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendFormat(@"SELECT * FROM Bill_BillInfoDetail WHERE 1=1 AND BillType = '{0}'
", EscapeSql(BillType));
            // Every clause also requires a matching CNPrefix, so identical number ranges under
            // different prefixes do not collide.
            strSql.AppendFormat(@"AND (('{0}' >= CAST(FromNum AS varchar(40)) AND '{0}' <= CAST(ToNum AS varchar(40)) AND LEN(FromNum) = {1} and CNPrefix = '{2}' )
", EscapeSql(BeginNumber), BeginNumber.Length, EscapeSql(CNPrefix));
            strSql.AppendFormat(@"OR ('{0}'  >= CAST(FromNum AS varchar(40)) AND '{0}'  <= CAST(ToNum AS varchar(40)) AND LEN(ToNum) = {1} and CNPrefix = '{2}')
", EscapeSql(EndNumber), EndNumber.Length, EscapeSql(CNPrefix));
            strSql.AppendFormat(@"OR (CAST(FromNum AS varchar(40)) >= '{0}' AND CAST(FromNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3} and CNPrefix = '{4}' )
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length, EscapeSql(CNPrefix));
            strSql.AppendFormat(@"OR (CAST(ToNum AS varchar(40)) >= '{0}' AND CAST(ToNum AS varchar(40)) <= '{1}' AND LEN(FromNum) = {2} AND LEN(ToNum) = {3} and CNPrefix = '{4}'))
", EscapeSql(BeginNumber), EscapeSql(EndNumber), BeginNumber.Length, EndNumber.Length, EscapeSql(CNPrefix));

            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                strBillCode = "1";
            }
            return strBillCode;
        }

        /// <summary>
        /// 插入新增票据管理的票据数据
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="UserID"></param>
        /// <param name="iDepartmentID"></param>
        /// <returns></returns>
        public string InsertNewData(string ParamValue, string UserID, string iDepartmentID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [0] batch name, [1] buy date, [3] supplier, [4] bill type, [5] first book
            // name, [6] book count, [7] pages per book, [8] the value stored in PageBalance, [9]
            // bill code, [10] start number, [11] end number and [12] the IsCalcTax flag. Segment 2
            // is not read, because the department comes in as a separate argument.
            string[] arParamValue = ParamValue.Split('§');
            string BranchName = arParamValue[0];
            string BuyDate = arParamValue[1];
            int iDId = 0;
            if (!string.IsNullOrEmpty(iDepartmentID))
            {
                // An empty department ID is stored as 0. A non-numeric one throws FormatException.
                iDId = int.Parse(iDepartmentID);
            }
            string FromCompany = arParamValue[3];
            string BillType = arParamValue[4];
            string BillDetailName = arParamValue[5];
            int iBillCount = int.Parse(arParamValue[6]);
            int iPageCapicity = int.Parse(arParamValue[7]);
            // An empty value becomes "0", so SqlNumber can still parse it when it is written to
            // PageBalance.
            string iYearID = arParamValue[8];
            if (iYearID.Length == 0)
            {
                iYearID = "0";
            }
            string BillCode = arParamValue[9].Trim();
            string FromNum = arParamValue[10];
            string ToNum = arParamValue[11];
            int iLength = PublicFuction.CNullToInt(arParamValue[12]);
            int iLength1 = FromNum.Length;

            if (this.IsBatchNameExist(BranchName, string.Empty))
            {
                throw new Exception("购入批次 " + BranchName + " 已存在！");
            }
            //查找有重号码的情况2016.12.08
            string sRet = this.ExistsRepeatBillNew(BillType, FromNum, ToNum, BillCode);
            // The overlap check uses the caller's end number from segment 11. The inserted ranges
            // are computed from the start number, the book count and the page count.
            if (sRet.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }


            sql = string.Empty;
            // This header also stores the bill code, the IsCalcTax flag and the department under
            // BranCompanyID.
            sql += "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany,BillCode, UserID,IsCalcTax,BranCompanyID) values ('" + EscapeSql(BranchName) + "','" + EscapeSql(BuyDate) + "','" + EscapeSql(FromCompany) + "','" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + "," + iLength + "," + iDId + ")\r\n";
            sql += "declare @MaxID bigint\r\n";
            sql += "select @MaxID = SCOPE_IDENTITY()\r\n";

            /*
             * 票据簿数量=iBillCount
             * 票据本容量=iPageCapicity
             * 票据簿起始号=FromNum
             * 版本自动加1
             * 截止号根据票据容量和票据簿数量计算=|票据簿起始号+票据簿数量*票据簿容量-1|
             */
            string strCNPrefix = "";
            // Each pass writes one book, i counting from 0. Book i covers capacity pages starting
            // at FromNum + i × capacity.
            for (int i = 0; i < iBillCount; i++)
            {
                int iIndex = 0;
                string str = BillDetailName;
                // The book name must contain the current year's digits. Otherwise IndexOf returns
                // -1 and Substring throws ArgumentOutOfRangeException. Everything from the year
                // onwards must be digits that fit a long, or long.Parse throws.
                iIndex = str.IndexOf(DateTime.Today.Year.ToString());
                strCNPrefix = str.Substring(0, iIndex);          //要截取到的目标字符串   
                string str2 = str.Substring(iIndex);
                // The text before the year is kept and the numeric tail is increased by i. For
                // example, "PJ" followed by the year digits and "07" gives, at i = 2, "PJ"
                // followed by the year digits and "09".
                str = strCNPrefix + (long.Parse(str2) + (i)).ToString();

                strCNPrefix = string.Empty;

                string BeginNumber = FromNum;

                // Example: FromNum "00001" with capacity 50 gives, at i = 1, TwoBigNumAdd("00001",
                // "50") = "00051". TwoBigNumAdd keeps the leading zeros of its longer operand.
                BeginNumber = TwoBigNumAdd(FromNum, (i * iPageCapicity).ToString());

                for (int j = 0; j < iLength1 - BeginNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                BeginNumber = strCNPrefix + BeginNumber; //字符补齐

                strCNPrefix = string.Empty;

                string EndNumber = FromNum;
                // The end is start + capacity − 1. With the values above, book 0 runs 00001–00050
                // and book 1 runs 00051–00100.
                EndNumber = TwoBigNumAdd(FromNum, ((i + 1) * iPageCapicity - 1).ToString());
                for (int j = 0; j < iLength1 - EndNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                EndNumber = strCNPrefix + EndNumber;          

                // PreNum receives the page count and PageBalance receives the value from segment
                // 8. Every book of the batch points at @MaxID.
                sql += "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID) values (@MaxID, '"
                    + EscapeSql(str) + "', '" + EscapeSql(BillType) + "'," + SqlNumber(iYearID) +" ,'" + EscapeSql(BeginNumber) + "', '" + EscapeSql(EndNumber) + "', " + iPageCapicity.ToString() +",'" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + ")\r\n";
            }

            // All books are written in one Execute after the header insert.
            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return strCallback;
        }

        /// <summary>
        /// 插入新增票据管理的票据数据
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string InsertNewData2(string ParamValue, string UserID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [0] batch name, [1] buy date, [2] supplier, [3] bill type, [4] first book
            // name, [5] book count, [6] pages per book, [7] PageBalance value, [8] bill code, [9]
            // CNPrefix, [10] start number and [12] end number. Segment 11 is not read.
            string[] arParamValue = ParamValue.Split('§');
            string BranchName = arParamValue[0];
            string BuyDate = arParamValue[1];
            string FromCompany = arParamValue[2];
            string BillType = arParamValue[3];
            string BillDetailName = arParamValue[4];
            int iBillCount = int.Parse(arParamValue[5]);
            int iPageCapicity = int.Parse(arParamValue[6]);
            string iYearID = arParamValue[7];
            if (iYearID.Length == 0)
            {
                iYearID = "0";
            }
            // Unlike InsertNewData, this bill code is not trimmed, and no IsCalcTax flag or
            // department is stored.
            string BillCode = arParamValue[8];
            string CNPrefix = arParamValue[9];
            string FromNum = arParamValue[10];
            string ToNum = arParamValue[12];
            int iLength = FromNum.Length;

            if (IsBatchNameExist(BranchName, string.Empty))
            {
                throw new Exception("购入批次 " + BranchName + " 已存在！");
            }
            //查找有重号码的情况2016.12.08
            string sRet = ExistsRepeatBill(BillType, FromNum, ToNum,CNPrefix);
            // Uses the prefix-aware overload, so only ranges that have the same CNPrefix count as
            // repeats.
            if (sRet.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }


            sql = string.Empty;
            // The header gets no IsCalcTax or BranCompanyID value here.
            sql += "insert into Bill_BillInfo (BatchName, BuyDate, FromCompany,BillCode, UserID) values ('" + EscapeSql(BranchName) + "','" + EscapeSql(BuyDate) + "','" + EscapeSql(FromCompany) + "','" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + ")\r\n";
            sql += "declare @MaxID bigint\r\n";
            sql += "select @MaxID = SCOPE_IDENTITY()\r\n";

            /*
             * 票据簿数量=iBillCount
             * 票据本容量=iPageCapicity
             * 票据簿起始号=FromNum
             * 版本自动加1
             * 截止号根据票据容量和票据簿数量计算=|票据簿起始号+票据簿数量*票据簿容量-1|
             */
            string strCNPrefix = "";
            for (int i = 0; i < iBillCount; i++)
            {
                int iIndex = 0;
                string sTemp = BillDetailName;
                iIndex = sTemp.IndexOf(DateTime.Today.Year.ToString());
                strCNPrefix = sTemp.Substring(0, iIndex);          //要截取到的目标字符串   
                string str2 = sTemp.Substring(iIndex);
                sTemp = strCNPrefix + (long.Parse(str2) + (i)).ToString();

                strCNPrefix = string.Empty;

                string BeginNumber = FromNum;

                BeginNumber = TwoBigNumAdd(FromNum, (i * iPageCapicity).ToString());

                for (int j = 0; j < iLength - BeginNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                BeginNumber = strCNPrefix + BeginNumber; //字符补齐

                strCNPrefix = string.Empty;

                string EndNumber = FromNum;
                EndNumber = TwoBigNumAdd(FromNum, ((i + 1) * iPageCapicity - 1).ToString());
                for (int j = 0; j < iLength - EndNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                EndNumber = strCNPrefix + EndNumber;

                // Each book row stores the caller's CNPrefix, which is what the four-argument
                // ExistsRepeatBill later compares against.
                sql += "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID,CNPrefix) values (@MaxID, '"
                    + EscapeSql(sTemp) + "', '" + EscapeSql(BillType) + "'," + SqlNumber(iYearID) + " ,'" + EscapeSql(BeginNumber) + "', '" + EscapeSql(EndNumber) + "', " + iPageCapicity.ToString() + ",'" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + ",'"+EscapeSql(CNPrefix)+"')\r\n";
            }

            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return strCallback;
        }

        /// <summary>
        /// 更新票据管理的票据数据
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string UpdateNewData(string ParamValue, string UserID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [3] bill type, [4] first book name, [5] book count, [6] pages per book, [7]
            // PageBalance value, [8] bill code, [9] start number, [10] end number and [11] ID of
            // the existing header. Segments 0–2 are not read.
            string[] arParamValue = ParamValue.Split('§');
            string BillType = arParamValue[3];
            string BillDetailName = arParamValue[4];
            int iBillCount = int.Parse(arParamValue[5]);
            int iPageCapicity = int.Parse(arParamValue[6]);
            string iYearID = arParamValue[7];
            if (iYearID.Length == 0)
            {

                iYearID = "0";
            }
            string BillCode = arParamValue[8].Trim();
            string FromNum = arParamValue[9];
            string ToNum = arParamValue[10];
            int iLength = FromNum.Length;
            // No header is inserted and no batch name is checked. New books are added under this
            // existing header ID, and its current detail rows stay in place.
            string iRowID = arParamValue[11];

            //查找有重号码的情况2016.12.08
            string sRet = this.ExistsRepeatBillNew(BillType, FromNum, ToNum, BillCode);
            // The BillCode-aware check also sees this header's existing detail rows, so the new
            // range must not overlap them.
            if (sRet.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }


            sql = string.Empty;

            /*
			 * 票据簿数量=iBillCount
			 * 票据本容量=iPageCapicity
			 * 票据簿起始号=FromNum
			 * 版本自动加1
			 * 截止号根据票据容量和票据簿数量计算=|票据簿起始号+票据簿数量*票据簿容量-1|
			 */
            string strCNPrefix = "";
            for (int i = 0; i < iBillCount; i++)
            {
                int iIndex = 0;
                string str = BillDetailName;
                iIndex = str.IndexOf(DateTime.Today.Year.ToString());
                strCNPrefix = str.Substring(0, iIndex);			//要截取到的目标字符串   
                string str2 = str.Substring(iIndex);
                str = strCNPrefix + (long.Parse(str2) + (i)).ToString();

                strCNPrefix = string.Empty;

                string BeginNumber = FromNum;

                BeginNumber = TwoBigNumAdd(FromNum, (i * iPageCapicity).ToString());

                for (int j = 0; j < iLength - BeginNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                BeginNumber = strCNPrefix + BeginNumber; //字符补齐

                strCNPrefix = string.Empty;

                string EndNumber = FromNum;
                EndNumber = TwoBigNumAdd(FromNum, ((i + 1) * iPageCapicity - 1).ToString());
                for (int j = 0; j < iLength - EndNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                EndNumber = strCNPrefix + EndNumber;

                // BillID comes from segment 11 through SqlNumber, so a non-numeric ID throws
                // before Execute.
                sql += "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID) values ("
                    + SqlNumber(iRowID) + ", '" + EscapeSql(str) + "', '" + EscapeSql(BillType) + "'," + SqlNumber(iYearID) + " ,'" + EscapeSql(BeginNumber) + "', '" + EscapeSql(EndNumber) + "', " + iPageCapicity.ToString() + ",'" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + ")\r\n";
            }

            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return strCallback;
        }

        /// <summary>
        /// 更新票据管理的票据数据
        /// </summary>
        /// <param name="ParamValue"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string UpdateNewData2(string ParamValue, string UserID)
        {
            string strCallback = "";
            string sql = string.Empty;

            // Layout: [2] bill type, [3] first book name, [4] book count, [5] pages per book, [6]
            // PageBalance value, [7] bill code, [8] CNPrefix, [9] start number, [11] end number
            // and [12] header ID. Segment 10 is not read.
            string[] arParamValue = ParamValue.Split('§');
            string BillType = arParamValue[2];
            string BillDetailName = arParamValue[3];
            int iBillCount = int.Parse(arParamValue[4]);
            int iPageCapicity = int.Parse(arParamValue[5]);
            string iYearID = arParamValue[6];
            if (iYearID.Length == 0)
            {
                iYearID = "0";
            }
            string BillCode = arParamValue[7];
            string CNPrefix = arParamValue[8];
            string FromNum = arParamValue[9];
            string ToNum = arParamValue[11];
            int iLength = FromNum.Length;
            // The new books are appended to the header with this ID. Existing detail rows are left
            // as they are.
            string iRowID = arParamValue[12];

            //查找有重号码的情况2016.12.08
            string sRet = ExistsRepeatBill(BillType, FromNum, ToNum, CNPrefix);
            // The check is by type and CNPrefix, so overlaps with rows that have another prefix
            // are allowed.
            if (sRet.Equals("1"))
            {
                throw new Exception("购入票据号码有重复！");
            }


            sql = string.Empty;

            /*
             * 票据簿数量=iBillCount
             * 票据本容量=iPageCapicity
             * 票据簿起始号=FromNum
             * 版本自动加1
             * 截止号根据票据容量和票据簿数量计算=|票据簿起始号+票据簿数量*票据簿容量-1|
             */
            string strCNPrefix = "";
            for (int i = 0; i < iBillCount; i++)
            {
                int iIndex = 0;
                string str = BillDetailName;
                iIndex = str.IndexOf(DateTime.Today.Year.ToString());
                strCNPrefix = str.Substring(0, iIndex);          //要截取到的目标字符串   
                string str2 = str.Substring(iIndex);
                str = strCNPrefix + (long.Parse(str2) + (i)).ToString();

                strCNPrefix = string.Empty;

                string BeginNumber = FromNum;

                BeginNumber = TwoBigNumAdd(FromNum, (i * iPageCapicity).ToString());

                for (int j = 0; j < iLength - BeginNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                BeginNumber = strCNPrefix + BeginNumber; //字符补齐

                strCNPrefix = string.Empty;

                string EndNumber = FromNum;
                EndNumber = TwoBigNumAdd(FromNum, ((i + 1) * iPageCapicity - 1).ToString());
                for (int j = 0; j < iLength - EndNumber.Length; j++)
                {
                    strCNPrefix += "0";
                }
                EndNumber = strCNPrefix + EndNumber;

                // Same row layout as InsertNewData2, but BillID is the given header ID instead of
                // @MaxID.
                sql += "insert into Bill_BillInfoDetail (BillID, BillDetailName, BillType, PageBalance, FromNum, ToNum, PreNum,BillCode, UserID,CNPrefix) values ("
                    + SqlNumber(iRowID) + ", '" + EscapeSql(str) + "', '" + EscapeSql(BillType) + "'," + SqlNumber(iYearID) + " ,'" + EscapeSql(BeginNumber) + "', '" + EscapeSql(EndNumber) + "', " + iPageCapicity.ToString() + ",'" + EscapeSql(BillCode) + "', " + SqlNumber(UserID) + ",'"+EscapeSql(CNPrefix)+"')\r\n";
            }

            ReturnCode rc = DataSource.Execute(sql);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return strCallback;
        }

        public DataTable GetBillInfoDetail(string BillID, string BillType, string BeginBillNum, string EndBillNum, string BeginDate, string EndDate, string BeginBillDetailName, string EndBillDetailName, string BillCode)
        {
            // Only rows with IsDraw 0 or 2 are listed, each joined to its header for the batch
            // name. Each filter below is added only when its argument is not an empty string.
            string strSql = @"select a.*,b.BatchName from Bill_BillInfoDetail a 
 inner join Bill_BillInfo b on a.BillID = b.ID 
 where ( a.IsDraw = 0  or IsDraw = 2 ) 
";
            string wBillInfoBnum = "";
            string wBillInfoEnum = "";
            // The bill code is trimmed and matched as a substring, while the BillID argument is
            // matched as a substring of BatchName.
            if (!string.IsNullOrEmpty(BillCode))
            {
                strSql += " and a.BillCode like '%" + EscapeSql(BillCode.Trim()) + "%' \r\n";
            }
            if (BillID != "") strSql += " and b.BatchName like '%" + EscapeSql(BillID) + "%' \r\n";
            if (BeginDate != "") strSql += " and b.BuyDate >='" + EscapeSql(BeginDate) + "' \r\n";
            if (EndDate != "") strSql += " and b.BuyDate <='" + EscapeSql(EndDate) + "' \r\n";
            if (BillType != "") strSql += " and a.BillType ='" + EscapeSql(BillType) + "' \r\n";
            // Two alternative clauses are built: the row's FromNum lies in the range, or its ToNum
            // does. For Begin "00100" and End "00200", a row covering 00050–00150 matches through
            // ToNum and one covering 00180–00300 through FromNum. A row covering 00050–00300
            // matches neither.
            if (BeginBillNum != "")
            {
                wBillInfoBnum += "a.FromNum >= '" + EscapeSql(BeginBillNum) + "' \r\n";
                wBillInfoEnum += "a.ToNum >= '" + EscapeSql(BeginBillNum) + "' \r\n";
            }
            else
            {
                wBillInfoBnum += "1=1 \r\n";
                wBillInfoEnum += "1=1 \r\n";
            }
            if (EndBillNum != "")
            {
                wBillInfoBnum += " and a.FromNum <= '" + EscapeSql(EndBillNum) + "' \r\n";
                wBillInfoEnum += " and a.ToNum <= '" + EscapeSql(EndBillNum) + "' \r\n";
            }
            // Both clause strings are non-empty by now, because the else branch puts 1=1 in place
            // of a missing begin number.
            if (wBillInfoBnum != "")
            {
                strSql += " and ((" + wBillInfoBnum + ") or (" + wBillInfoEnum + ")) \r\n";
            }

            if (BeginBillDetailName != "") strSql += " and a.BillDetailName >='" + EscapeSql(BeginBillDetailName) + "' \r\n";
            if (EndBillDetailName != "") strSql += " and a.BillDetailName <='" + EscapeSql(EndBillDetailName) + "' \r\n";
            // System parameter "303535" at its default "0" limits the list to rows whose UserID is
            // the current user. Any other value shows every user's rows.
            string sRet = new SystemParamValue().getParamValue("303535", "0");
            if (sRet == "0")
            {
                strSql += " and a.UserID= " + SystemUsers.UserID;
            }
            // Sorting by bill code and then by start number keeps each code's books in number
            // order. The order is by text, so it is numeric only for numbers of equal width.
            strSql += " ORDER BY a.BillCode,a.FromNum "; 
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        public static string TwoBigNumAdd(string a, string b)
        {
            // Adds two non-negative decimal digit strings digit by digit. Any non-digit character
            // makes int.Parse throw FormatException. For example, "95" + "7": the digits align as
            // [9,5] and [0,7], 5+7 gives 2 carry 1, 9+0+1 gives 0 carry 1, and the result is
            // "102".
            int c = 0;  //进位
            List<int> result = new List<int>();  //相加以后的结果暂时保存
            List<int> aa = new List<int>();
            List<int> bb = new List<int>();  //用两个集合分别接收这两个串，对齐位置为集合的结尾
            //把两个数据的每一位都插入数组
            for (int i = 0; i < (a.Length > b.Length ? a.Length : b.Length); i++)//对比，进行插入数据
            {
                // Inserting zeros at index i − a.Length places them before the real digits, so the
                // shorter number ends up right-aligned. For "7" against length 2, bb becomes
                // [0,7].
                if (i >= a.Length)
                    aa.Insert(i - a.Length, 0);//若位数不相同（这里包含了空缺位），对于空缺位置，补上0插入集合中，因为只可以在已有元素的全段进行插入，所以只能是i-a.Length
                else
                    aa.Add(int.Parse(a[i].ToString()));
                if (i >= b.Length)
                    bb.Insert(i - b.Length, 0);
                else
                    bb.Add(int.Parse(b[i].ToString()));
            }
            //存放运算结果的数据初始化全部为0
            for (int i = 0; i <= (a.Length > b.Length ? a.Length : b.Length); i++)//往数组里写数据，这里的算数要是真的有算术结果的空缺位，例如1+1446743544974374，加法结果会有一位进位，那么长度就从15变成16了..
            {
                // The result list holds one slot more than the longer input, so a final carry
                // always has room.
                result.Add(0);
            }
            //开始加法，分别取出每一位进行加法，要从低位开始替换
            for (int i = (a.Length > b.Length ? a.Length : b.Length) - 1; i >= 0; i--)
            {
                // result[i + 1] already holds the carry from the digit to its right. The largest
                // possible sum is 9 + 9 + 1 = 19, so the carry is never more than 1.
                int temp = result[i + 1] + (aa[i] + bb[i]);  //现在运算的这一位包含进位
                result[i + 1] = temp % 10;  //10取余以后这一位的结果
                c = temp / 10;  //是否需要进位
                // The carry is added to the next higher slot, which the following pass reads as
                // its incoming carry.
                result[i] += c;  //把余数与进位相加，如果有进位则给高位加上这个进位结果
            }
            // Only the single extra slot is dropped, so leading zeros of the longer input stay:
            // "00001" + "50" gives "00051". Two empty strings give an empty string.
            if (result[0] == 0)
            {
                result.RemoveAt(0);  //如果高位为0则为真实的长度，则移除，否则反之
            }

            StringBuilder strb = new StringBuilder();

            //从高位到低位依次取出每一个数字，放进stringbuilder里面
            for (int i = 0; i < result.Count; i++)
            {
                // Digits are written from the highest slot to the lowest.
                strb.Append(result[i] + "");
            }
            return strb.ToString();//返回
        }

    }
}
