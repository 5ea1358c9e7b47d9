/*
 * Reads lookup lists and saves mapping rows that tie charge items, business types and precincts or
 * departments to debit and credit subject codes, all through the DataSource helper over SQL
 * Server. Read methods run one query or stored procedure into a new DataTable, and most of them
 * throw when the ReturnCode is negative. The save methods build one multi-statement batch that
 * first deletes or blanks the rows for the chosen keys and then writes one row per item and key.
 * Items arrive packed in one string, with '§' between items and '￡' between fields, while key
 * lists are comma-separated. AddListParameters turns such a list into numbered parameters whose
 * names the later statements reuse by index. Save and copy methods record the acting user through
 * two static loggers shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Obtelix.ElecInvoice;
using System.Data.SqlClient;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no per-instance state, so one instance can serve any number of calls; each method
    /// creates its own DataTable and ParameterList.
    /// </summary>
    public class FinancialInterfaceHelp
    {
        /// <summary>
        /// Database logger shared by all instances; each save and copy method writes a message with
        /// SystemUsers.UserID through it.
        /// </summary>
        private static readonly COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Second shared logger; every message sent to dbLog is also written through
        /// InsertSystemLog on this instance.
        /// </summary>
        private static Obtelix.ElecInvoice.PublicTools t = new Obtelix.ElecInvoice.PublicTools();

        public FinancialInterfaceHelp()
        {
        }

        /// <summary>
        /// Returns top-level CRM_HouseInfo rows (ParentID = 0) as ResID and ResName. A user name
        /// equal to admin in any letter case sees every row. Any other user sees only houses linked
        /// to their operator code in CRM_OperatorHouse. A null UserName throws before any query
        /// runs.
        /// </summary>
        public DataTable GetGrantedPrecincts(string UserId, string UserName)
        {
            DataTable dt = new DataTable();
            string SqlStr = string.Empty;
            ParameterList pars = new ParameterList();

            if (UserName.ToLower().Equals("admin"))
            {
                SqlStr = "select ID ResID, ResName from CRM_HouseInfo  with (nolock) where ParentID = 0";
            }
            else
            {
                SqlStr = "select ID ResID, ResName from CRM_HouseInfo  with (nolock) where ParentID = 0 and ID in (select HouseID from CRM_OperatorHouse  with (nolock) where OperatorCode = @UserId)";
                pars.addParameter("@UserId", SqlDbType.VarChar, 50, UserId);
            }

            // A negative Code means the query failed, and its Summary becomes the exception
            // message; the same check repeats in most methods below.
            ReturnCode RetCode = DataSource.Query(SqlStr, pars, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetSubjectItems()
        {
            DataTable dt = new DataTable();
            // Keeps only subject codes that are exactly six characters long and start with 30,
            // sorted by code.
            string SqlStr = "select SubjectCode, SubjectName, IsDebit from Wygl_Charge_SysSubject with (nolock)  where SubjectCode like '30%' and len(SubjectCode) = 6 order by SubjectCode";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetChargeItems()
        {
            DataTable dt = new DataTable();
            // Rows are ordered by item type first, so items of one type come out together.
            string SqlStr = "select ID ChargeItemID, ChargeItemName, ChargeItemTypeID from Wygl_Charge_ChargeItem  with (nolock) order by ChargeItemTypeID, ID";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetDepositTypes()
        {
            DataTable dt = new DataTable();
            // ParamValueID is exposed as ChargeItemID, so deposit types come back with the same
            // column names as GetChargeItems.
            string SqlStr = "select ParamValueID ChargeItemID, ParamValueName ChargeItemName from System_ParamValue with (nolock)  where ParamTypeID = '30350004' order by ParamValueID";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetSquareTypes()
        {
            DataTable dt = new DataTable();
            // Here the ParamValue column becomes SquareTypeID, while the rows are still ordered by
            // ParamValueID.
            string SqlStr = "select ParamValue SquareTypeID, ParamValueName SquareTypeName from System_ParamValue  with (nolock) where ParamTypeID = '30350002' order by ParamValueID";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetCharges()
        {
            DataTable dt = new DataTable();
            // ChargeItemID is returned so that each standard can be matched to a row of
            // GetChargeItems.
            string SqlStr = "select ID ChargeID, ChargeName, ChargeItemID from Wygl_Charge_ChargeStandard  with (nolock) order by ChargeItemID";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Replaces the Wygl_Charge_UfidaMap rows for one business type, one subject code and a
        /// comma-separated list of charge items. Each '§' item needs at least four '￡' fields:
        /// square type, voucher type, debit code and credit code. Every item is written once per
        /// charge item, so 2 items and 3 charge items give one delete and 6 inserts in a single
        /// batch.
        /// </summary>
        public void SaveMapInfo(string BusinessType, string ChargeItemArray, string SubjectCode, string ItemInfo)
        {
            StringBuilder SqlStr = new StringBuilder();
            string Sql;
            ParameterList pars = new ParameterList();
            pars.addParameter("@BusinessType", SqlDbType.VarChar, 0, BusinessType);
            pars.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
            string[] ChargeItemIDArr = ChargeItemArray.Split(',');
            // Adds @ChargeItemID0, @ChargeItemID1 and so on, and returns those names joined by
            // commas for the IN list. The inserts below refer to the same names by index j.
            string ChargeItemParams = AddListParameters(pars, "@ChargeItemID", ChargeItemIDArr);
            // The delete comes first in the batch, so the inserts replace the existing rows for
            // these keys rather than adding to them.
            Sql = "delete from Wygl_Charge_UfidaMap where BusinessType = @BusinessType and ChargeItemID in (" + ChargeItemParams + ") and SubjectCode = @SubjectCode";
            SqlStr.Append(Sql).Append("\r\n");
            // An empty ItemInfo leaves only the delete, which clears the mapping for these keys; a
            // null ItemInfo throws here.
            if (ItemInfo.Length > 0)
            {
                string[] ArrItems = ItemInfo.Split('§');
                for (int i = 0; i < ArrItems.Length; i++)
                {
                    string[] ArrData = ArrItems[i].Split('￡');
                    // Each parameter name carries the item index i, so every item keeps its own
                    // values inside the single batch. An item with fewer than four fields throws
                    // IndexOutOfRangeException before anything is sent.
                    pars.addParameter("@SquareTypeID" + i, SqlDbType.VarChar, 0, ArrData[0]);
                    pars.addParameter("@VoucherType" + i, SqlDbType.VarChar, 0, ArrData[1]);
                    pars.addParameter("@DebitCode" + i, SqlDbType.VarChar, 0, ArrData[2]);
                    pars.addParameter("@CreditCode" + i, SqlDbType.VarChar, 0, ArrData[3]);

                    for (int j = 0; j < ChargeItemIDArr.Length; j++)
                    {
                        Sql = "insert into Wygl_Charge_UfidaMap (BusinessType, ChargeItemID, SubjectCode, SquareTypeID, VoucherType, DebitCode, CreditCode) values (@BusinessType,@ChargeItemID" + j + ",@SubjectCode,@SquareTypeID" + i + ",@VoucherType" + i + ",@DebitCode" + i + ",@CreditCode" + i + ")";
                        SqlStr.Append(Sql).Append("\r\n");
                    }
                }
            }
            // Nothing reaches the database before this call, so a malformed item aborts the whole
            // save with no rows deleted.
            ReturnCode RetCode = DataSource.Execute(SqlStr.ToString(), pars);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            // Reached only after a successful execute, because a failure throws above.
            dbLog.LogMessage("保存映射信息UserID:" + SystemUsers.UserID);
            t.InsertSystemLog("保存映射信息UserID:" + SystemUsers.UserID);
        }

        /// <summary>
        /// 保存财务预算科目映射
        /// </summary>
        public void SaveBudgetMapInfo(string BusinessType, string PrecinctID, string ItemInfo, string ClearItemInfo)
        {
            StringBuilder sbSql = new StringBuilder();
            DataTable dtRet = new DataTable();

            ParameterList pars = new ParameterList();
            // BusinessType is converted to a byte to fit the TinyInt parameter. ItemInfo and
            // ClearItemInfo are passed to the procedure unparsed, so their layout is read only
            // inside Charge_UFIDA_SaveBudgetMapInfo.
            pars.addParameter("@BusinessType", SqlDbType.TinyInt, 0, PublicFuction.CNullToByte(BusinessType));
            pars.addParameter("@DepartmentID", SqlDbType.VarChar, 50, PrecinctID);
            pars.addParameter("@ItemInfo", SqlDbType.VarChar, 0, ItemInfo);
            pars.addParameter("@ClearItemInfo", SqlDbType.VarChar, 0, ClearItemInfo);
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            ReturnCode RetCode = DataSource.RunProc("Charge_UFIDA_SaveBudgetMapInfo", pars, dtRet);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }

            dbLog.LogMessage("保存财务预算科目映射关系UserID:" + SystemUsers.UserID);
            t.InsertSystemLog("保存财务预算科目映射关系UserID:" + SystemUsers.UserID);
        }

        /// <summary>
        /// Uses the same replace pattern as SaveMapInfo, on Wygl_Charge_K3Map, keyed by business
        /// type, charge items and precinct. Each item carries six '￡' fields: square type, IsPre,
        /// debit code, credit code, bank account value and quarter code. After a successful batch
        /// it calls SetK3MapIsSplit for the same keys, so IsSplit follows the saved quarter codes.
        /// </summary>
        public void SaveK3MapInfo(string BusinessType, string ChargeItemArray, string PrecinctID, string ItemInfo)
        {
            StringBuilder SqlStr = new StringBuilder();
            string Sql;
            ParameterList pars = new ParameterList();
            pars.addParameter("@BusinessType", SqlDbType.VarChar, 0, BusinessType);
            pars.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
            string[] ChargeItemIDArr = ChargeItemArray.Split(',');
            string ChargeItemParams = AddListParameters(pars, "@ChargeItemID", ChargeItemIDArr);
            Sql = "delete from Wygl_Charge_K3Map where BusinessType = @BusinessType and ChargeItemID in (" + ChargeItemParams + ") and PrecinctID = @PrecinctID";
            // For business types 7 through 95, the delete drops the precinct filter and clears
            // these charge items in every precinct. For example, 7 takes this branch, while 6 and
            // 96 keep the filter. The inserts below still write PrecinctID.
            if (PublicFuction.CNullToInt(BusinessType) > 6 && PublicFuction.CNullToInt(BusinessType) < 96)
            {
                Sql = "delete from Wygl_Charge_K3Map where BusinessType = @BusinessType and ChargeItemID in (" + ChargeItemParams + ") ";
            }
            // The delete is logged before execution, and its text shows parameter names rather
            // than values.
            dbLog.LogMessage("收付科目对照设置保存映射UserID:" + SystemUsers.UserID + ",sql:" + Sql);
            t.InsertSystemLog("收付科目对照设置保存映射UserID:" + SystemUsers.UserID + ",sql:" + Sql);
            SqlStr.Append(Sql).Append("\r\n");
            if (ItemInfo.Length > 0)
            {
                string[] ArrItems = ItemInfo.Split('§');
                for (int i = 0; i < ArrItems.Length; i++)
                {
                    string[] ArrData = ArrItems[i].Split('￡');
                    // An empty sixth field is stored as 0, and SetK3MapIsSplit treats QuarterCode
                    // 0 as not split. An item with fewer than six fields throws here.
                    string QuarterCode = string.IsNullOrEmpty(ArrData[5]) ? "0" : ArrData[5];
                    pars.addParameter("@SquareTypeID" + i, SqlDbType.VarChar, 0, ArrData[0]);
                    pars.addParameter("@IsPre" + i, SqlDbType.VarChar, 0, ArrData[1]);
                    pars.addParameter("@DebitCode" + i, SqlDbType.VarChar, 0, ArrData[2]);
                    pars.addParameter("@CreditCode" + i, SqlDbType.VarChar, 0, ArrData[3]);
                    pars.addParameter("@BankAccountValue" + i, SqlDbType.VarChar, 0, ArrData[4]);
                    pars.addParameter("@QuarterCode" + i, SqlDbType.VarChar, 0, QuarterCode);
                    for (int j = 0; j < ChargeItemIDArr.Length; j++)
                    {
                        Sql = "insert into Wygl_Charge_K3Map (BusinessType, ChargeItemID, PrecinctID, SquareTypeID, IsPre, DebitCode, CreditCode,BankAccountValue,QuarterCode) values (@BusinessType,@ChargeItemID" + j + ",@PrecinctID,@SquareTypeID" + i + ",@IsPre" + i + ",@DebitCode" + i + ",@CreditCode" + i + ",@BankAccountValue" + i + ",@QuarterCode" + i + ")";
                        SqlStr.Append(Sql).Append("\r\n");
                    }
                }
            }
            ReturnCode RetCode = DataSource.Execute(SqlStr.ToString(), pars);
            // The batch is logged before its result is checked, so a failing batch is still
            // recorded with its full text.
            dbLog.LogMessage("收付科目对照设置保存映射UserID:" + SystemUsers.UserID + ",sql:" + SqlStr.ToString());
            t.InsertSystemLog("收付科目对照设置保存映射UserID:" + SystemUsers.UserID + ",sql:" + SqlStr.ToString());
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            // Runs as a separate batch, and only after the save succeeded.
            SetK3MapIsSplit(BusinessType, ChargeItemArray, PrecinctID);
        }
        /// <summary>
        /// 设置K3映射表是否季度拆分
        /// </summary>
        public void SetK3MapIsSplit(string BusinessType, string ChargeItemArray, string PrecinctID)
        {
            StringBuilder SqlStr = new StringBuilder();
            // A null or empty list sends no SQL. For each charge item, one IF EXISTS block sets
            // IsSplit = 1 on that item's rows whose QuarterCode is not 0. Rows with QuarterCode 0
            // are left as they are, so this step only sets the flag and never clears it.
            if (!string.IsNullOrEmpty(ChargeItemArray))
            {
                string[] ChargeItemIDArr = ChargeItemArray.Split(',');
                ParameterList pars = new ParameterList();
                pars.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
                pars.addParameter("@BusinessType", SqlDbType.VarChar, 0, BusinessType);
                // The returned name list is not needed, because the loop below builds
                // @ChargeItemID plus i, the same names this call registers.
                AddListParameters(pars, "@ChargeItemID", ChargeItemIDArr);
                for (int i = 0; i < ChargeItemIDArr.Length; i++)
                {
                    SqlStr.Append("IF EXISTS(\r\n");
                    SqlStr.Append("SELECT * FROM Wygl_Charge_K3Map \r\n");
                    SqlStr.Append("WHERE PrecinctID = @PrecinctID AND BusinessType = @BusinessType AND ChargeItemID = @ChargeItemID" + i + " AND QuarterCode != 0\r\n");
                    SqlStr.Append(")\r\n");
                    SqlStr.Append("BEGIN\r\n");
                    SqlStr.Append("UPDATE Wygl_Charge_K3Map SET IsSplit = 1\r\n");
                    SqlStr.Append("WHERE PrecinctID = @PrecinctID AND BusinessType = @BusinessType AND ChargeItemID = @ChargeItemID" + i + " AND QuarterCode != 0 \r\n");
                    SqlStr.Append("END\r\n");
                }
                DataSource.Execute(SqlStr.ToString(), pars);
            }
        }

        /// <summary>
        /// Writes salary-to-subject codes in Wygl_Charge_K3Map2 for a comma-separated list of
        /// departments. All rows of those departments first get empty codes and IsDebit 0. Then
        /// each '§' item, holding salary ID, debit code, credit code, IsDebit and IsRed, updates
        /// the matching row in every listed department.
        /// </summary>
        public void SaveK3MapInfo2(string DepartmentArray, string ItemInfo)
        {
            StringBuilder SqlStr = new StringBuilder();
            string Sql;
            ParameterList pars = new ParameterList();
            string[] DepartmentArr = DepartmentArray.Split(',');
            string DepartmentParams = AddListParameters(pars, "@DepartmentID", DepartmentArr);
            // IsRed is not part of this reset, so it keeps its old value on rows that no item
            // touches.
            Sql = "update Wygl_Charge_K3Map2 set DebitCode = '', CreditCode = '', IsDebit = 0 where DepartmentID in (" + DepartmentParams + ")";
            SqlStr.Append(Sql).Append("\r\n");
            if (ItemInfo.Length > 0)
            {
                string[] ArrItems = ItemInfo.Split('§');
                for (int i = 0; i < ArrItems.Length; i++)
                {
                    string[] ArrData = ArrItems[i].Split('￡');
                    pars.addParameter("@SalaryID" + i, SqlDbType.VarChar, 0, ArrData[0]);
                    pars.addParameter("@DebitCode" + i, SqlDbType.VarChar, 0, ArrData[1]);
                    pars.addParameter("@CreditCode" + i, SqlDbType.VarChar, 0, ArrData[2]);
                    pars.addParameter("@IsDebit" + i, SqlDbType.VarChar, 0, ArrData[3]);
                    pars.addParameter("@IsRed" + i, SqlDbType.VarChar, 0, ArrData[4]);

                    for (int j = 0; j < DepartmentArr.Length; j++)
                    {
                        // Only UPDATE statements are built, so a department and salary pair that
                        // has no existing row gets nothing written for it.
                        Sql = "update Wygl_Charge_K3Map2 set DebitCode = @DebitCode" + i + ", CreditCode = @CreditCode" + i + ", IsDebit = @IsDebit" + i + ", IsRed = @IsRed" + i + " where DepartmentID = @DepartmentID" + j + " and SalaryID = @SalaryID" + i;
                        SqlStr.Append(Sql).Append("\r\n");
                    }
                }
            }
            ReturnCode RetCode = DataSource.Execute(SqlStr.ToString(), pars);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            dbLog.LogMessage("保存工资映射信息UserID:" + SystemUsers.UserID);
            t.InsertSystemLog("保存工资映射信息UserID:" + SystemUsers.UserID);
        }

        /// <summary>
        /// The left joins on Wygl_Charge_UfidaSubject keep a mapping row even when its debit or
        /// credit code has no subject; the name is null in that case. No filter is applied, so
        /// every mapping is returned.
        /// </summary>
        public DataTable GetMapInfo()
        {
            DataTable dt = new DataTable();
            string SqlStr = "select a.BusinessType, a.ChargeItemID, a.SubjectCode, a.SquareTypeID, a.VoucherType, a.DebitCode, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName\r\n";
            SqlStr += "from Wygl_Charge_UfidaMap a with (nolock) \r\n";
            SqlStr += "left join Wygl_Charge_UfidaSubject b  with (nolock) on b.SubjectCode = a.DebitCode\r\n";
            SqlStr += "left join Wygl_Charge_UfidaSubject c  with (nolock) on c.SubjectCode = a.CreditCode";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Has the same shape as GetMapInfo, over Wygl_Charge_K3Map and Wygl_Charge_K3Subject, and
        /// returns every row including the quarter, split, subject and department columns.
        /// </summary>
        public DataTable GetK3MapInfo()
        {
            DataTable dt = new DataTable();
            string SqlStr = "select a.BusinessType, a.ChargeItemID, a.PrecinctID, a.SquareTypeID, a.IsPre, a.DebitCode,a.BankAccountValue, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName,a.QuarterCode,a.IsSplit,a.SubjectCode,a.DepartmentID \r\n";
            SqlStr += "from Wygl_Charge_K3Map a with (nolock) \r\n";
            SqlStr += "left join Wygl_Charge_K3Subject b with (nolock)  on b.SubjectCode = a.DebitCode\r\n";
            SqlStr += "left join Wygl_Charge_K3Subject c  with (nolock) on c.SubjectCode = a.CreditCode";
            ReturnCode RetCode = DataSource.Query(SqlStr, null, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Returns the same columns as GetK3MapInfo, limited to rows where precinct, business type
        /// and charge item all match.
        /// </summary>
        public DataTable GetK3MapInfo3(string PrecinctID, string BusinessType, string ChargeItemID)
        {
            DataTable dt = new DataTable();
            string SqlStr = "select a.BusinessType, a.ChargeItemID, a.PrecinctID, a.SquareTypeID, a.IsPre, a.DebitCode,a.BankAccountValue, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName,a.QuarterCode,a.IsSplit,a.SubjectCode,a.DepartmentID \r\n";
            SqlStr += "from Wygl_Charge_K3Map a with (nolock) \r\n";
            SqlStr += "left join Wygl_Charge_K3Subject b with (nolock)  on b.SubjectCode = a.DebitCode\r\n";
            SqlStr += "left join Wygl_Charge_K3Subject c  with (nolock) on c.SubjectCode = a.CreditCode where a.PrecinctID = @PrecinctID and a.BusinessType=@BusinessType and a.ChargeItemID =@ChargeItemID ";
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
            pars.addParameter("@BusinessType", SqlDbType.VarChar, 50, BusinessType);
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            ReturnCode RetCode = DataSource.Query(SqlStr, pars, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Returns one department's salary mappings, with subject names from Wygl_Charge_K3Subject
        /// and salary names from HR_SalarySet; a missing lookup gives a null name.
        /// </summary>
        public DataTable GetK3MapInfo2(string DepartmentID)
        {
            DataTable dt = new DataTable();
            string SqlStr = "select a.SalaryID, d.SalaryName, a.DebitCode, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName, a.IsDebit,a.IsRed \r\n";
            SqlStr += "from Wygl_Charge_K3Map2 a with (nolock) \r\n";
            SqlStr += "left join Wygl_Charge_K3Subject b  with (nolock) on b.SubjectCode = a.DebitCode\r\n";
            SqlStr += "left join Wygl_Charge_K3Subject c  with (nolock) on c.SubjectCode = a.CreditCode\r\n";
            SqlStr += "left join HR_SalarySet d  with (nolock) on d.SalaryID = a.SalaryID\r\n";
            SqlStr += "where a.DepartmentID = @DepartmentID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@DepartmentID", SqlDbType.VarChar, 50, DepartmentID);
            ReturnCode RetCode = DataSource.Query(SqlStr, pars, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Returns the HouseName of the first matching row, or an empty string when no row comes
        /// back.
        /// </summary>
        public string GetPrecinctName(string PrecinctID)
        {
            string Ret = string.Empty;
            string Sql = "select HouseName from CRM_HouseInfo  with (nolock) where ID = @PrecinctID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
            DataTable dtTemp = new DataTable();
            DataSource.Query(Sql, pars, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                Ret = dtTemp.Rows[0][0].ToString();
            }
            return Ret;
        }

        /// <summary>
        /// Chooses the table that holds the name from the business type. Types 1, 2, 4, 6, 7, 9,
        /// 10, 96, 98, 99 and 100 to 104 read Wygl_Charge_ChargeItem by ID. Types 3, 8 and 97 read
        /// deposit-type parameter values, and 5 reads Wygl_Charge_SysSubject by subject code.
        /// Matching is exact string comparison, so 07 matches none of them.
        /// </summary>
        public string GetChargeItemName(string BusinessType, string ChargeItemID)
        {
            string Ret = string.Empty;
            string SqlStr = string.Empty;
            if (BusinessType.Equals("1") || BusinessType.Equals("2") || BusinessType.Equals("4") || BusinessType.Equals("10") || BusinessType.Equals("6") || BusinessType.Equals("7") || BusinessType.Equals("9") || BusinessType.Equals("98") || BusinessType.Equals("99") || BusinessType.Equals("96") || BusinessType.Equals("100") || BusinessType.Equals("101") || BusinessType.Equals("102") || BusinessType.Equals("103") || BusinessType.Equals("104"))
            {
                SqlStr = "select ChargeItemName from Wygl_Charge_ChargeItem  with (nolock) where ID = @ChargeItemID";
            }
            else if (BusinessType.Equals("3") || BusinessType.Equals("8") || BusinessType.Equals("97"))
            {
                SqlStr = "select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = @ChargeItemID";
            }
            else if (BusinessType.Equals("5"))
            {
                SqlStr = "select SubjectName as ChargeItemName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = @ChargeItemID";
            }

            ParameterList pars = new ParameterList();
            // Depending on the branch above, this one parameter holds an item ID, a parameter
            // value or a subject code.
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlStr, pars, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                Ret = dtTemp.Rows[0][0].ToString();
            }
            return Ret;
        }

        /// <summary>
        /// QueryCondition is a '§'-separated list of key￡value pairs that must include gathering,
        /// precinct, beginDate and endDate. A repeated key makes Hashtable.Add throw, and a pair
        /// without '￡' throws IndexOutOfRangeException. A missing key throws when ToString is
        /// called on the null lookup.
        /// </summary>
        public DataTable GetExportData(string QueryCondition)
        {
            DataTable dt = new DataTable();
            Hashtable QueryHash = new Hashtable();
            string[] ArrConditions = QueryCondition.Split('§');
            foreach (string Condition in ArrConditions)
            {
                string[] ArrData = Condition.Split('￡');
                string Key = ArrData[0];
                string Value = ArrData[1];
                QueryHash.Add(Key, Value);
            }
            // Any keys beyond these four are parsed but not passed on.
            string gathering = QueryHash["gathering"].ToString();
            string precinct = QueryHash["precinct"].ToString();
            string beginDate = QueryHash["beginDate"].ToString();
            string endDate = QueryHash["endDate"].ToString();
            ParameterList pars = new ParameterList();
            // Dates are limited to 10 characters, as in yyyy-MM-dd. The business and precinct
            // lists are passed without a size limit.
            pars.addParameter("@businessArray", SqlDbType.VarChar, 0, gathering);
            pars.addParameter("@beginDate", SqlDbType.VarChar, 10, beginDate);
            pars.addParameter("@endDate", SqlDbType.VarChar, 10, endDate);
            pars.addParameter("@precinctArray", SqlDbType.VarChar, 0, precinct);

            ReturnCode RetCode = DataSource.RunProc("Charge_BusinessType_Export", pars, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetDepartments(string UserID)
        {
            DataTable dt = new DataTable();

            ParameterList pars = new ParameterList();
            // The string UserID is bound as an Int parameter for System_UserGetDepartments.
            pars.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            ReturnCode RetCode = DataSource.RunProc("System_UserGetDepartments", pars, dt);

            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Captures the output of System_UserGetDepartments in a temporary table, returns every
        /// SH_StoreHouse row whose DepartmentID appears in it, and drops the table, all in one
        /// batch. The #temp columns must match the procedure's result set, or the INSERT ... EXEC
        /// fails.
        /// </summary>
        public DataTable GetStoreHouse(string UserID)
        {
            DataTable dt = new DataTable();
            string SqlStr = "CREATE TABLE #temp (DepartmentID VARCHAR(20),DepartmentName VARCHAR(400)) \r\n" +
                            "INSERT INTO #temp \r\n" +
                            "EXEC System_UserGetDepartments @userid=@UserID \r\n" +
                            "SELECT * FROM [SH_StoreHouse] WHERE [DepartmentID] IN  (SELECT DepartmentID FROM [#temp]) \r\n" +
                            "DROP TABLE [#temp] \r\n";

            ParameterList pars = new ParameterList();
            pars.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            ReturnCode RetCode = DataSource.Query(SqlStr, pars, dt);
            if (RetCode.Code < 0)
            {
                throw new Exception(RetCode.Summary);
            }
            return dt;
        }

        public DataTable GetBudgetSubject()
        {
            // The parameterless overload starts from ParentCode 0.
            return GetBudgetSubject("0");
        }

        /// <summary>
        /// Returns the ParamValue of the 主服务器 configuration row as stored, or an empty string when
        /// the row is missing. Callers pass it through PublicFuction.Decrypt before using it as a
        /// connection string.
        /// </summary>
        public string GetMainServer()
        {
            string Ret = string.Empty;
            string SqlStr = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = 90100585 AND ParamValueName = '主服务器'";
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlStr, null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                Ret = PublicFuction.CNullToStr(dtTemp.Rows[0]["ParamValue"]);
            }
            return Ret;
        }

        /// <summary>
        /// Runs a two-step lookup. It decrypts the main-server connection string, reads the BPMDB
        /// row on that server, and returns that row's ParamValue decrypted as well.
        /// </summary>
        public string GetMainServerBPMDB()
        {
            string Ret = string.Empty;
            string MainServer = PublicFuction.Decrypt(GetMainServer());
            SqlConnection Conn = new SqlConnection(MainServer);
            string SqlStr = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = '100801' AND ParamValueName = 'BPMDB数据库访问'";
            DataTable dtTemp = new DataTable();
            DataSource.Query(Conn, SqlStr, null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                Ret = PublicFuction.CNullToStr(dtTemp.Rows[0]["ParamValue"]);
            }
            return PublicFuction.Decrypt(Ret);
        }

        /// <summary>
        /// Returns budget subjects with Direction = 1 whose ParentCode equals pid. When
        /// GetMainServer returns a value, the query runs on that decrypted connection; otherwise it
        /// uses the default DataSource connection. The same call can therefore read different
        /// databases depending on configuration.
        /// </summary>
        public DataTable GetBudgetSubject(string pid)
        {
            string MainServer = GetMainServer();
            string SqlStr = "SELECT * FROM Wygl_Charge_UfidaSubject with (nolock)  WHERE ParentCode = @ParentCode AND Direction = 1";
            ParameterList pars = new ParameterList();
            pars.addParameter("@ParentCode", SqlDbType.VarChar, 50, pid);
            DataTable dtTemp = new DataTable();
            if (string.IsNullOrEmpty(MainServer))
            {
                DataSource.Query(SqlStr, pars, dtTemp);
            }
            else
            {
                SqlConnection Conn = new SqlConnection(PublicFuction.Decrypt(MainServer));
                DataSource.Query(Conn, SqlStr, pars, dtTemp);
            }
            return dtTemp;
        }

        public DataTable GetBankSubject()
        {
            // Returns only the subject with code 1002 and type 资产, adding a constant HasChildren
            // of 1 so the row carries the same column as the rows from GetBankSubject(string).
            string SqlStr = "SELECT *,1 AS HasChildren FROM Wygl_Charge_K3Subject  with (nolock) WHERE SubjectType = '资产' AND SubjectCode = '1002'";
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlStr, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// Unlike the other saves, this one neither throws nor logs, so the caller must check the
        /// returned ReturnCode. mapData is sent as NVarChar, and its layout is read only by
        /// Charge_K3_SaveBankMap.
        /// </summary>
        public ReturnCode SaveBankMap(long precinctID, string mapData)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            pars.addParameter("@MapData", SqlDbType.NVarChar, 0, mapData);
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dtRet = new DataTable();
            ReturnCode RetCode = DataSource.RunProc("Charge_K3_SaveBankMap", pars, dtRet);

            return RetCode;
        }

        public DataTable GetBankMap(long precinctID)
        {
            // Returns every bank-map row for one precinct; the long value is formatted into the
            // SQL text instead of being bound as a parameter.
            string sql = string.Format("SELECT * FROM Wygl_Charge_K3BankMap with (nolock)  WHERE PrecinctID = {0}", precinctID);
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 获取银行科目
        /// </summary>
        /// <param name="subjectCode">科目编码</param>
        /// <returns>数据集</returns>
        public DataTable GetBankSubject(string subjectCode)
        {
            StringBuilder SqlStr = new StringBuilder();
            // Lists the direct children of subjectCode: codes that start with it and are 2 or 3
            // characters longer. For 1002 it returns 100201 or 1002001, but not 10020101.
            SqlStr.Append("declare @SubjectCode varchar(50)\r\n");
            SqlStr.Append("set @SubjectCode = @Code\r\n");

            // HasChildren counts each child's own next level by the same length rule. Count
            // ignores the nulls the left join produces, so a leaf gets 0.
            SqlStr.Append("select a.SubjectCode, a.SubjectName, count(b.ID) HasChildren\r\n");
            SqlStr.Append("from Wygl_Charge_K3Subject a with (nolock) \r\n");
            SqlStr.Append("left join Wygl_Charge_K3Subject b  with (nolock) on b.SubjectCode like a.SubjectCode + '%' and (len(b.SubjectCode) = len(a.SubjectCode) + 2 or len(b.SubjectCode) = len(a.SubjectCode) + 3)\r\n");
            SqlStr.Append("where a.SubjectCode like @SubjectCode + '%' and (len(a.SubjectCode) = len(@SubjectCode) + 2 or len(a.SubjectCode) = len(@SubjectCode) + 3) \r\n");
            SqlStr.Append("group by a.SubjectCode, a.SubjectName\r\n");
            SqlStr.Append("order by a.SubjectCode\r\n");

            ParameterList pars = new ParameterList();
            pars.addParameter("@Code", SqlDbType.VarChar, 0, subjectCode);
            DataTable dtTemp = new DataTable();
            DataSource.Query(SqlStr.ToString(), pars, dtTemp);

            return dtTemp;
        }

        /// <summary>
        /// Copies subject relations from fromId to the IDs in toIds through
        /// Charge_UFIDA_CopySubjectRelation. When the procedure returns a row, its first cell
        /// replaces RetCode.Summary, so the message comes from the procedure. The method never
        /// throws, and it logs whatever the outcome.
        /// </summary>
        public ReturnCode CopySubjectRelation(string businessType, string fromId, string toIds)
        {
            DataTable dtRet = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@BusinessType", SqlDbType.BigInt, 0, businessType);
            pars.addParameter("@FromID", SqlDbType.VarChar, 20, fromId);
            pars.addParameter("@ToIDS", SqlDbType.VarChar, 0, toIds);
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode RetCode = DataSource.RunProc("Charge_UFIDA_CopySubjectRelation", pars, dtRet);
            if (dtRet != null && dtRet.Rows.Count > 0)
            {
                RetCode.Summary = PublicFuction.CNullToStr(dtRet.Rows[0][0]);
            }
            dbLog.LogMessage("复制收付科目对照设置UserID:" + SystemUsers.UserID);
            t.InsertSystemLog("复制收付科目对照设置UserID:" + SystemUsers.UserID);
            return RetCode;
        }

        /// <summary>
        /// Follows the same flow as CopySubjectRelation for bank relations, through
        /// Charge_UFIDA_CopyBankRelation.
        /// </summary>
        public ReturnCode CopyBankRelation(string businessType, string fromId, string toIds)
        {
            DataTable dtRet = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@BusinessType", SqlDbType.BigInt, 0, businessType);
            pars.addParameter("@FromID", SqlDbType.VarChar, 20, fromId);
            pars.addParameter("@ToIDS", SqlDbType.VarChar, 0, toIds);
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode RetCode = DataSource.RunProc("Charge_UFIDA_CopyBankRelation", pars, dtRet);
            if (dtRet != null && dtRet.Rows.Count > 0)
            {
                RetCode.Summary = PublicFuction.CNullToStr(dtRet.Rows[0][0]);
            }
            dbLog.LogMessage("复制银行对照设置UserID:" + SystemUsers.UserID);
            t.InsertSystemLog("复制银行对照设置UserID:" + SystemUsers.UserID);
            return RetCode;
        }

        private static string AddListParameters(ParameterList pars, string prefix, string[] values)
        {
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    names.Append(",");
                }
                names.Append(prefix).Append(i);
                pars.addParameter(prefix + i, SqlDbType.VarChar, 0, values[i]);
            }
            return names.ToString();
        }

        /// <summary>
        /// Parses '§'-separated key∝value pairs into a dictionary, using '∝' rather than the '￡' of
        /// GetExportData. Returns null for a null or empty condition, skips empty segments, and
        /// lets a later duplicate key overwrite an earlier one. A segment without '∝' throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> retVal = null;
            if (!string.IsNullOrEmpty(condition))
            {
                retVal = new Dictionary<string, string>();
                string[] conditionArray = condition.Split('§');
                for (int i = 0; i < conditionArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(conditionArray[i]))
                    {
                        string[] row = conditionArray[i].Split('∝');
                        retVal[row[0]] = row[1];
                    }
                }
            }
            return retVal;
        }
    }
}
