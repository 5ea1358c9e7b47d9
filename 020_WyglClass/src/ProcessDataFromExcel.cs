/*
 * Imports uploaded Excel sheets from a fixed folder under the given root path and either writes
 * their rows into database tables or hands the loaded data back to the caller. The subject import
 * methods load the sheet, delete the uploaded file, build one batch of SQL text with one statement
 * per usable row and send it in a single Execute call, turning any negative return code into an
 * exception. The other ProcessData methods return an ArrayList that usually holds a list of area
 * names and the loaded DataTable. The InitData overloads clear a target table and rebuild it from
 * a DataTable, shaping values by column type and returning the row count. The class holds no
 * instance state.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass
{
    public partial class ProcessDataFromExcel
    {

        public ProcessDataFromExcel() { }

        /// <summary>
        /// Turns text into a SQL numeric literal. The text is trimmed and parsed under the current
        /// culture, then written back with the invariant culture so the decimal separator is always
        /// a dot. For example " 12.50 " becomes "12.50". Null, empty or non-numeric text throws
        /// FormatException, and this aborts whichever import called it.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            decimal number;
            if (value != null && decimal.TryParse(value.Trim(), out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // The message carries the raw value, so the caller can see which cell failed.
            throw new FormatException("数值格式错误：" + value);
        }

        #region 账务模块导入

        /// <summary>
        /// Replaces the whole contents of Wygl_Charge_UfidaSubject with the sheet's rows. The batch
        /// starts with a truncate, so subjects missing from the sheet do not survive the import.
        /// </summary>
        public void ProcessDataForSubject(string FilePath, string FileName, string UserID)
        {
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            // Every method in this class reads from this same subfolder under FilePath.
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            DataTable dtSubject = ExcelFile.Load(str_FileName, string.Empty);

            // The empty check runs before the delete, so an upload with no rows throws and the
            // file is left on disk.
            if (dtSubject.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }
            File.Delete(str_FileName);

            // The truncate and all the inserts go into one text batch, so nothing reaches the
            // database until the loop has built every row.
            StringBuilder sb = new StringBuilder("truncate table Wygl_Charge_UfidaSubject").Append("\r\n");
            sb.Append("\r\n");
            string SubjectCode, SubjectName, SubjectType, Direction, Auxiliary, DisplayName, Layer;
            foreach (DataRow dr in dtSubject.Rows)
            {
                SubjectCode = dr["科目编码"].ToString().Trim();
                SubjectName = dr["科目名称"].ToString().Trim();
                SubjectType = dr["科目类型"].ToString().Trim();
                Direction = dr["方向"].ToString().Trim();
                Layer = dr["级次"].ToString().Trim();
                Auxiliary = string.Empty;
                DisplayName = string.Empty;

                // Both of these columns are optional and default to empty. The five columns read
                // above are required, and the DataRow indexer throws ArgumentException when one of
                // them is missing.
                if (dtSubject.Columns.Contains("显示名称"))
                {
                    DisplayName = dr["显示名称"].ToString().Trim();
                }
                if (dtSubject.Columns.Contains("辅助核算"))
                {
                    Auxiliary = dr["辅助核算"].ToString().Trim();
                }

                // A blank code is taken from the display name, using the text before the first
                // backslash. For example "1001\cash" gives "1001". When there is no backslash, and
                // always when the display name column is absent, the row is skipped.
                if (SubjectCode.Trim().Length == 0)
                {
                    int m = DisplayName.IndexOf("\\");
                    if (m == -1)
                        continue;
                    else
                        SubjectCode = DisplayName.Substring(0, m);

                }

                // Text values are wrapped in single quotes with any embedded quote doubled. Layer
                // and UserID go through ToSqlNumber, so one non-numeric level cell throws before
                // anything executes.
                string SQLStr = "insert into Wygl_Charge_UfidaSubject (SubjectCode, SubjectName, DisplayName, SubjectType, Direction, Layer, Auxiliary, UserID) values ('" + SubjectCode.Replace("'", "''") + "', '" + SubjectName.Replace("'", "''") + "', '" + DisplayName.Replace("'", "''") + "', '" + SubjectType.Replace("'", "''") + "', '" + Direction.Replace("'", "''") + "', " + ToSqlNumber(Layer) + ", '" + Auxiliary.Replace("'", "''") + "', " + ToSqlNumber(UserID) + ")";

                sb.Append(SQLStr).Append("\r\n");
            }
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), null);
            // A negative code from the data layer is the failure signal, and its summary becomes
            // the exception message.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// Inserts or updates Wygl_Charge_K3Subject rows by subject code. Existing codes that are
        /// absent from the sheet are left untouched.
        /// </summary>
        public void ProcessDataForK3Subject(string FilePath, string FileName, string UserID)
        {
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            DataTable dtSubject = ExcelFile.Load(str_FileName, string.Empty);
            // In this method the delete comes before the empty check, so the file is removed even
            // when the sheet has no rows.
            File.Delete(str_FileName);
            if (dtSubject.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }

            // The batch starts with a blank line. If every row is skipped, this whitespace-only
            // text is still sent to Execute.
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n");
            string SubjectCode, SubjectName, SubjectType, AuxiliaryItem, OppositeAuxiliaryItem;
            foreach (DataRow dr in dtSubject.Rows)
            {
                // Quotes are stripped here rather than doubled, so "O'Brien" is stored as
                // "OBrien". All five columns are required by the indexer.
                SubjectCode = dr["科目代码"].ToString().Replace("'", "").Trim();
                SubjectName = dr["科目名称"].ToString().Replace("'", "").Trim();
                SubjectType = dr["科目类别"].ToString().Replace("'", "").Trim();
                AuxiliaryItem = dr["辅助核算"].ToString().Replace("'", "").Trim();
                OppositeAuxiliaryItem = dr["反向科目辅助核算"].ToString().Replace("'", "").Trim();
                // A row is used only when its code, name and type are all non-empty after
                // trimming.
                if (SubjectCode.Length > 0 && SubjectName.Length > 0 && SubjectType.Length > 0)
                {
                    // This is an IF EXISTS upsert keyed on SubjectCode. The update branch leaves
                    // UserID as it was, and only a new row receives the importing user's ID.
                    string SQLStr = @"if exists(select 1 from Wygl_Charge_K3Subject where SubjectCode = '" + SubjectCode + "') \r\n" +
              "begin \r\n" +
              @"update Wygl_Charge_K3Subject set SubjectName = '" + SubjectName + "',SubjectType = '" + SubjectType + "',AuxiliaryItem = '" + AuxiliaryItem + "',OppositeAuxiliaryItem = '" + OppositeAuxiliaryItem + "' where SubjectCode = '" + SubjectCode + "' \r\n" +
              "end \r\n" +
              "else \r\n" +
              "begin \r\n" +
              "insert into Wygl_Charge_K3Subject (SubjectCode, SubjectName, SubjectType,AuxiliaryItem,OppositeAuxiliaryItem, UserID) values ('" + SubjectCode + "', '" + SubjectName + "', '" + SubjectType + "','" + AuxiliaryItem + "','" + OppositeAuxiliaryItem + "'," + ToSqlNumber(UserID) + ") \r\n" +
              "end \r\n";
                    sb.Append(SQLStr).Append("\r\n");
                }
            }
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), null);
            if (rc.Code < 0)
                throw new Exception(rc.Summary);
        }

        /// <summary>
        /// Rebuilds the AuxiliaryItem column of Wygl_Charge_K3Subject from a sheet that pairs
        /// subject codes with auxiliary item codes.
        /// </summary>
        public void ProcessDataForK3Auxiliary(string FilePath, string FileName, string UserID)
        {
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            DataTable dtSubject = ExcelFile.Load(str_FileName, string.Empty);

            if (dtSubject.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }
            File.Delete(str_FileName);
            // AuxiliaryItem is first cleared on every row of the table. Subjects that never appear
            // in the sheet therefore end up with an empty string.
            StringBuilder sb = new StringBuilder(@"update Wygl_Charge_K3Subject set AuxiliaryItem = ''").Append("\r\n");
            sb.Append("\r\n");
            string SubjectCode, AuxiliaryItemCode;
            foreach (DataRow dr in dtSubject.Rows)
            {
                SubjectCode = dr["科目代码"].ToString().Replace("'", "").Trim();
                AuxiliaryItemCode = dr["核算项目代码"].ToString().Replace("'", "").Trim();
                // Rows where either code is blank are skipped.
                if (SubjectCode.Length > 0 && AuxiliaryItemCode.Length > 0)
                {
                    // Each code is bracketed and appended in sheet order. Two rows "01" and "02"
                    // for subject 1122 leave AuxiliaryItem as "[01][02]". A subject code that is
                    // not in the table matches no rows and changes nothing.
                    AuxiliaryItemCode = "[" + AuxiliaryItemCode + "]";
                    string SQLStr = "update Wygl_Charge_K3Subject set AuxiliaryItem = AuxiliaryItem + '" + AuxiliaryItemCode + "' where SubjectCode = '" + SubjectCode + "'";
                    sb.Append(SQLStr).Append("\r\n");
                }
            }
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), null);
            if (rc.Code < 0)
                throw new Exception(rc.Summary);

        }
        #endregion


        /// <summary>
        /// 处理组织机构翻译数据
        /// </summary>
        public System.Collections.ArrayList ProcessData(string FilePath, string FileName)
        {
            // The returned list holds two entries: [0] is an ArrayList of distinct area names and
            // [1] is the loaded table with blank rows removed.
            System.Collections.ArrayList ArrResult = new System.Collections.ArrayList();
            // This is a plain substring test anywhere in the name, so ".xlsx" passes and so does
            // any name that merely contains "xls".
            if (FileName.IndexOf("xls") == -1)
            {
                throw new Exception("上传文件不符合接口规范！");
            }
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            // This method loads with LoadFromExcel, while the HR and talent-pool variants use
            // Load.
            DataTable dtOrg = ExcelFile.LoadFromExcel(str_FileName);/*载入数据*/
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            File.Delete(str_FileName);
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrayList ArrDelRowResult = new ArrayList();
            for (int i = 0; i < dtOrg.Rows.Count; i++)
            {
                // "房产项目" is checked on its own. "小区名称", "管理处" and "房号" form an else-if chain, so
                // only the first of those three that exists contributes names. Duplicates are
                // found with a linear, case-sensitive IndexOf on untrimmed text, so "A" and "A "
                // count as two names.
                string Value = string.Empty;
                //内部帐模式
                if (dtOrg.Columns.IndexOf("房产项目") != -1)
                {
                    Value = dtOrg.Rows[i]["房产项目"].ToString();
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }
                if (dtOrg.Columns.IndexOf("小区名称") != -1)
                {
                    Value = dtOrg.Rows[i]["小区名称"].ToString();
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }
                else if (dtOrg.Columns.IndexOf("管理处") != -1)
                {
                    Value = dtOrg.Rows[i]["管理处"].ToString();
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }
                else if (dtOrg.Columns.IndexOf("房号") != -1)
                {
                    Value = "";
                    // The area is the text before the first "->" in the room number. For example
                    // "Phase1->B1->101" gives "Phase1". A value without an arrow yields an empty
                    // string and adds nothing.
                    if (dtOrg.Rows[i]["房号"].ToString().IndexOf("->") >= 0) Value = dtOrg.Rows[i]["房号"].ToString().Substring(0, dtOrg.Rows[i]["房号"].ToString().IndexOf("->"));
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }

                // A row is blank when the trimmed text of every cell is empty. DBNull converts to
                // an empty string, so all-null rows count as blank.
                bool IsNullRow = true;
                for (int j = 0; j < dtOrg.Columns.Count; j++)
                {
                    Value = dtOrg.Rows[i][j].ToString().Trim();
                    if (Value.Length > 0)
                    {
                        IsNullRow = false; break;
                    }
                }
                if (IsNullRow)
                {
                    ArrDelRowResult.Add(i);
                }
            }
            // The indices are collected in ascending order during the scan and deleted only after
            // it finishes, so the scan itself never sees shifted rows.
            if (ArrDelRowResult.Count > 0)
            {
                foreach (int Index in ArrDelRowResult)
                {

                    // Delete on a row in the Added state removes it at once and shifts the later
                    // indices. On an unchanged row it only marks the row until AcceptChanges. This
                    // bound keeps a shifted index from reading past the end.
                    if (Index < dtOrg.Rows.Count)
                    {
                        dtOrg.Rows[Index].Delete();
                    }
                }
                // AcceptChanges drops the marked rows, so the caller receives only non-blank rows,
                // all in the Unchanged state.
                dtOrg.AcceptChanges();
            }
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);

            return ArrResult;
        }

        /// <summary>
        /// 处理组织机构翻译数据
        /// </summary>
        public System.Collections.ArrayList ProcessDataForHR(string FilePath, string FileName)
        {
            // The return shape matches ProcessData, but names come only from "小区名称", or from "管理处"
            // when that column is absent.
            System.Collections.ArrayList ArrResult = new System.Collections.ArrayList();
            if (FileName.IndexOf("xls") == -1)
            {
                throw new Exception("上传文件不符合接口规范！");
            }
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            // This method uses Load with an empty second argument, the same call the subject
            // imports use.
            DataTable dtOrg = ExcelFile.Load(str_FileName, string.Empty);/*载入数据*/
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            File.Delete(str_FileName);
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrayList ArrDelRowResult = new ArrayList();
            for (int i = 0; i < dtOrg.Rows.Count; i++)
            {
                string Value = string.Empty;
                //内部帐模式

                if (dtOrg.Columns.IndexOf("小区名称") != -1)
                {
                    Value = dtOrg.Rows[i]["小区名称"].ToString();
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }
                else if (dtOrg.Columns.IndexOf("管理处") != -1)
                {
                    Value = dtOrg.Rows[i]["管理处"].ToString();
                    if (Value.Length > 0 && ArrAreaNameResult.IndexOf(Value) == -1)
                    {
                        ArrAreaNameResult.Add(Value);
                    }
                }

                // Blank rows are detected by the same all-empty-cells rule as in ProcessData.
                bool IsNullRow = true;
                for (int j = 0; j < dtOrg.Columns.Count; j++)
                {
                    Value = dtOrg.Rows[i][j].ToString().Trim();
                    if (Value.Length > 0)
                    {
                        IsNullRow = false; break;
                    }
                }
                if (IsNullRow)
                {
                    ArrDelRowResult.Add(i);
                }
            }
            // Rows are deleted by the indices collected above, then AcceptChanges removes the
            // marked rows from the table.
            if (ArrDelRowResult.Count > 0)
            {
                foreach (int Index in ArrDelRowResult)
                {

                    dtOrg.Rows[Index].Delete();

                }
                dtOrg.AcceptChanges();
            }
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);

            return ArrResult;
        }

        /// <summary>
        /// 获取唯一值
        /// </summary>
        public static DataTable Distinct(DataTable source)
        {
            // Clone copies columns and constraints but not rows. Rows are kept in first-seen
            // order, and any later row with the same content key is dropped.
            DataTable newTable = source.Clone();//按列数复制表结构，但是并不复制数据
            object[] args = null;
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // BeginLoadData suspends notifications, index upkeep and constraint checks while rows
            // load. EndLoadData turns them back on and can throw if the loaded rows break a cloned
            // constraint.
            newTable.BeginLoadData();
            foreach (DataRow row in source.Rows)
            {
                string code = RowKey(row);
                // The Hashtable serves only as a seen-set, with each key stored as both key and
                // value.
                if (ht.Contains(code)) continue;
                ht.Add(code, code);
                args = new object[source.Columns.Count];
                Array.Copy(row.ItemArray, args, source.Columns.Count);
                // Passing true accepts each loaded row at once. If the cloned schema has a primary
                // key, LoadDataRow updates the row with a matching key instead of adding a new
                // one.
                newTable.LoadDataRow(args, true);
            }
            newTable.EndLoadData();
            return newTable;
        }

        /// <summary>
        /// Builds a content key for a row by concatenating each cell's text, so rows compare by
        /// value.
        /// </summary>
        private static string RowKey(DataRow row)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object item in row.ItemArray)
            {
                // Null and DBNull write "N;", which differs from an empty string's "0:;". A
                // missing value therefore never matches an empty one.
                if (item == null || item == DBNull.Value)
                {
                    sb.Append("N;");
                    continue;
                }
                string s = item.ToString();
                // Each value is prefixed with its length. The cells "ab","c" give "2:ab;1:c;",
                // while "a","bc" give "1:a;2:bc;", so shifted boundaries cannot collide.
                sb.Append(s.Length).Append(':').Append(s).Append(';');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears the staging table and refills it from dt, one insert per source row, then returns
        /// the table's row count. The target table's own columns decide what is written. Source
        /// columns the target lacks are ignored, and target columns the source lacks get a default
        /// by type.
        /// </summary>
        public int InitData(DataTable dt, string TableName)
        {
            int num = 0;
            long UserID = SystemUsers.UserID;
            string tb = TableName;
            string sql = string.Empty;
            // For these five tables, only the current user's rows are removed. Every other table
            // is truncated outright.
            if (tb == "设施设备数据样表" || tb == "房屋售楼登记样表" || tb == "房屋入伙样表" || tb == "房屋出租样表" || tb == "房屋入住样表")
            {
                // The trailing select is there to give dtTar the target's column schema. Only its
                // columns are used, not its rows. The clear already happens here, in this first
                // query, while the inserts run later in a separate call.
                sql = " delete from " + tb + " where UserID =" + UserID + " select * from " + tb;
            }
            else
            {
                sql = "truncate table " + tb + "\r\n" + "select * from " + tb;
            }
            DataTable dtTar = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sql, null, dtTar);
            bool rowNumberAsNumber = true;
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            string createsql = string.Empty;
            //创建插入序语
            foreach (DataColumn dc in dtTar.Columns)
            {
                // Auto-increment columns and any column named ID in any letter case are left out,
                // so the database assigns them. The same rule is applied again when the values are
                // built, keeping the two lists aligned.
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                    continue;
                else
                {

                    createsql = createsql + "[" + dc.ColumnName + "]" + ",";

                }
            }
            if (createsql.Length > 0)
            {
                createsql = createsql.Substring(0, createsql.Length - 1);
            }
            // FIELDVALUES is a placeholder that is replaced per row with the comma-separated value
            // list.
            string usql = "insert into " + tb + " (" + createsql + ") values (FIELDVALUES)";
            StringBuilder sbsql = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder str = new StringBuilder();
                // When the source has a "姓名" column, rows with a blank name are skipped entirely.
                if (dt.Columns.IndexOf("姓名") != -1)
                {
                    if (dr["姓名"] == null || dr["姓名"].ToString().Trim().Equals(""))
                    {
                        continue;
                    }
                }
                // Values are produced in the order of the target's columns, so their position
                // matches the column list built above.
                foreach (DataColumn dc in dtTar.Columns)
                {
                    if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                        continue;
                    else if (dc.ColumnName.Trim().Equals("序号"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                        }
                        if (rowNumberAsNumber)
                        {
                            // A "序号" value always passes through ToSqlNumber here. A blank or
                            // missing serial number throws FormatException and stops the import.
                            fieldvalue = ToSqlNumber(fieldvalue);
                        }
                        str.Append(fieldvalue + ",");

                    }
                    else if (dc.ColumnName.Trim().Equals("备注"))
                    {
                        // Remarks are always quoted text with quotes doubled, and they become ''
                        // when the source has no such column.
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                            fieldvalue = fieldvalue.Replace("'", "''");
                        }

                        fieldvalue = "'" + fieldvalue + "'";
                        str.Append(fieldvalue + ",");

                    }
                    else if (dc.ColumnName.Trim().Equals("UserID"))
                    {
                        // The UserID column always takes the logged-in user's ID, whatever the
                        // sheet holds.
                        str.Append(SystemUsers.UserID.ToString() + ",");
                    }
                    else
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                        }
                        if (dc.DataType.IsValueType)
                        {
                            if (dc.DataType == Type.GetType("System.DateTime"))
                            {
                                // A DateTime whose time part formats as 00:00:00 is written as the
                                // date only. Any other value is written with date and time. Both
                                // forms go inside single quotes.
                                fieldvalue = "'" + (PublicFuction.CNullToDate(fieldvalue, "HH:mm:ss").Equals("00:00:00") ? PublicFuction.CNullToDate(fieldvalue, "yyyy-MM-dd") : PublicFuction.CNullToDate(fieldvalue, "yyyy-MM-dd HH:mm:ss")) + "'";
                            }
                            else
                            {
                                // A blank cell in another value-type column becomes 0. Non-blank
                                // text must parse as a number, or ToSqlNumber throws.
                                if (fieldvalue.Length == 0)
                                {
                                    fieldvalue = "0";
                                }
                                else
                                {
                                    fieldvalue = ToSqlNumber(fieldvalue);
                                }
                            }
                        }
                        else
                        {
                            // Reference-type columns, strings in practice, are quoted with
                            // embedded quotes doubled. For example O'Neil becomes 'O''Neil'.
                            fieldvalue = "'" + fieldvalue.Replace("'", "''") + "'";

                        }
                        str.Append(fieldvalue + ",");


                    }
                }

                // This removes the trailing comma left by the loop.
                if (str.Length > 0) { str = str.Remove(str.Length - 1, 1); };
                string fsql = usql.Replace("FIELDVALUES", str.ToString());
                sbsql.Append(fsql).Append("\r\n");

            }
            // When every row was skipped, no insert batch is sent.
            if (sbsql.ToString() != "")
            {
                rc = COSystemLib.DataSource.Execute(sbsql.ToString(), null);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            // The count follows the same split as the clear: per user for the five named tables,
            // and the whole table otherwise.
            if (tb == "设施设备数据样表" || tb == "房屋售楼登记样表" || tb == "房屋入伙样表" || tb == "房屋出租样表" || tb == "房屋入住样表")
            {
                sql = "select count(*) from " + tb + " where UserID=" + UserID;
            }
            else
            {
                sql = "select count(*) from " + tb;
            }
            DataTable dtOut = new DataTable();
            rc = COSystemLib.DataSource.Query(sql, null, dtOut);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            if (dtOut.Rows.Count > 0)
            {
                num = int.Parse(dtOut.Rows[0][0].ToString());
            }
            // A zero count throws, including the case where every source row was skipped after the
            // table had already been cleared.
            if (num <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }

            return num;

        }
        /// <summary>
        /// 初始化标准数据
        /// </summary>
        /// <param name="dt">数据</param>
        /// <param name="TableName">导入模块类型</param>
        /// <returns>str 标准表中导入数据的数量需要重新返回</returns>
        public int InitData(DataTable dt, string TableName, string dBAccessID)
        {
            // The connection string is looked up on every call but is used only when dBAccessID
            // converts to a positive number.
            string serverConnString = new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));
            int num = 0;
            long UserID = SystemUsers.UserID;
            string tb = TableName;
            string sql = string.Empty;
            if (tb == "设施设备数据样表" || tb == "物业基础数据样表" || tb == "物业物管费数据样表" || tb == "物业仪表数据样表" || tb == "物业押金数据样表" || tb == "房间收费设置样表" || tb == "房屋售楼登记样表" || tb == "房屋入伙样表" || tb == "房屋出租样表" || tb == "房屋入住样表")
            {
                // Unlike the other overload, the schema select here is also filtered by UserID.
                sql = " delete from " + tb + " where UserID =" + UserID + " select * from " + tb + " where UserID =" + UserID;
            }
            else
            {
                sql = "truncate table " + tb + "\r\n" + "select * from " + tb;
            }
            DataTable dtTar = new DataTable();
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            // The same positive-ID test chooses the connection for the clear, the inserts and the
            // count. Each step builds its own SqlConnection.
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(serverConnString));
                rc = COSystemLib.DataSource.Query(cn, sql, null, dtTar);
            }
            else
            {
                rc = COSystemLib.DataSource.Query(sql, null, dtTar);
            }
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            string createsql = string.Empty;
            //创建插入序语
            foreach (DataColumn dc in dtTar.Columns)
            {
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                    continue;
                else
                {

                    createsql = createsql + "[" + dc.ColumnName + "]" + ",";

                }
            }
            if (createsql.Length > 0)
            {
                createsql = createsql.Substring(0, createsql.Length - 1);
            }
            string usql = "insert into " + tb + " (" + createsql + ") values (FIELDVALUES)";
            StringBuilder sbsql = new StringBuilder();
            // This accumulates one message line per unparsable numeric cell, and the lines are
            // thrown as a single exception after the loop.
            string err = "";
            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder str = new StringBuilder();
                if (dt.Columns.IndexOf("姓名") != -1)
                {
                    if (dr["姓名"] == null || dr["姓名"].ToString().Trim().Equals(""))
                    {
                        continue;
                    }
                }
                foreach (DataColumn dc in dtTar.Columns)
                {
                    if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                        continue;
                    else if (dc.ColumnName.Trim().Equals("序号"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                        }
                        fieldvalue = ToSqlNumber(fieldvalue);
                        str.Append(fieldvalue + ",");

                    }
                    else if (dc.ColumnName.Trim().Equals("备注"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                            fieldvalue = fieldvalue.Replace("'", "''");
                        }

                        fieldvalue = "'" + fieldvalue + "'";
                        str.Append(fieldvalue + ",");

                    }
                    else if (dc.ColumnName.Trim().Equals("UserID"))
                    {
                        str.Append(SystemUsers.UserID.ToString() + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("配置/规格"))
                    {
                        // Line feeds and carriage returns are replaced by the database's REPLACE
                        // with a full-width comma. This column is read directly from dr, so the
                        // source must contain it, or the indexer throws.
                        string fieldvalue = "REPLACE(REPLACE('" + dr[dc.ColumnName].ToString().Replace("'", "''") + "', CHAR(10), '，'), CHAR(13) , '，') ";
                        str.Append(fieldvalue + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("是否残疾人"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        fieldvalue = dr[s].ToString();
                        // Only the exact text "是" gives 1. Anything else, including blank, gives
                        // 0. This branch and the two below read the source column directly, so
                        // that column must exist in dt.
                        if (fieldvalue == "是")
                        {
                            str.Append("1,");
                        }
                        else
                        {
                            str.Append("0,");
                        }
                    }
                    else if (dc.ColumnName.Trim().Equals("是否贫困人口"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        fieldvalue = dr[s].ToString();
                        if (fieldvalue == "是")
                        {
                            str.Append("1,");
                        }
                        else
                        {
                            str.Append("0,");
                        }
                    }
                    else if (dc.ColumnName.Trim().Equals("是否就业困难人员"))
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        fieldvalue = dr[s].ToString();
                        if (fieldvalue == "是")
                        {
                            str.Append("1,");
                        }
                        else
                        {
                            str.Append("0,");
                        }
                    }
                    else
                    {
                        string s = dc.ColumnName;
                        string fieldvalue = string.Empty;
                        if (dt.Columns.IndexOf(s) != -1)
                        {
                            fieldvalue = dr[s].ToString();
                        }
                        if (dc.DataType.IsValueType)
                        {
                            if (dc.DataType == Type.GetType("System.DateTime"))
                            {
                                fieldvalue = "'" + (PublicFuction.CNullToDate(fieldvalue, "HH:mm:ss").Equals("00:00:00") ? PublicFuction.CNullToDate(fieldvalue, "yyyy-MM-dd") : PublicFuction.CNullToDate(fieldvalue, "yyyy-MM-dd HH:mm:ss")) + "'";
                            }
                            else
                            {
                                if (fieldvalue.Length == 0)
                                {
                                    fieldvalue = "0";
                                }
                                else
                                {
                                    decimal decvalue;
                                    // TryParse runs under the current culture, and the parsed
                                    // value is written back in invariant form. For example "3.5"
                                    // becomes 3.5.
                                    if (!decimal.TryParse(fieldvalue, out decvalue))
                                    {
                                        // When the sheet has a "房号" column, a bad number is
                                        // recorded with the room number and column name instead of
                                        // throwing immediately. The raw text is left in the
                                        // statement, but the batch is never sent because of the
                                        // throw below.
                                        if (dt.Columns.IndexOf("房号") != -1)
                                        {
                                            err = err + "房号：" + dr["房号"] + "," + s + "类型错误 \n";
                                        }
                                        else
                                        {
                                            // Without a "房号" column, an unparsable number silently
                                            // becomes 0.
                                            fieldvalue = "0";
                                        }
                                    }
                                    else
                                    {
                                        fieldvalue = decvalue.ToString(CultureInfo.InvariantCulture);
                                    }
                                }
                            }
                        }
                        else
                        {
                            fieldvalue = "'" + fieldvalue.Replace("'", "''") + "'";

                        }
                        str.Append(fieldvalue + ",");

                    }
                }

                if (str.Length > 0) { str = str.Remove(str.Length - 1, 1); };
                string fsql = usql.Replace("FIELDVALUES", str.ToString());
                sbsql.Append(fsql).Append("\r\n");

            }
            // The collected errors are thrown before any insert is sent, but the clear from the
            // first query has already run.
            if (err != "")
            {
                throw new Exception(err);
            }
            if (sbsql.ToString() != "")
            {
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(serverConnString));
                    rc = COSystemLib.DataSource.Execute(cn, sbsql.ToString(), null);
                }
                else
                {
                    rc = COSystemLib.DataSource.Execute(sbsql.ToString(), null);
                }
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            if (tb == "设施设备数据样表" || tb == "物业基础数据样表" || tb == "物业物管费数据样表" || tb == "物业仪表数据样表" || tb == "物业押金数据样表" || tb == "房间收费设置样表" || tb == "房屋售楼登记样表" || tb == "房屋入伙样表" || tb == "房屋出租样表" || tb == "房屋入住样表")
            {
                sql = "select count(*) from " + tb + " where UserID=" + UserID;
            }
            else
            {
                sql = "select count(*) from " + tb;
            }
            DataTable dtOut = new DataTable();
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(serverConnString));
                rc = COSystemLib.DataSource.Query(cn, sql, null, dtOut);
            }
            else
            {
                rc = COSystemLib.DataSource.Query(sql, null, dtOut);
            }
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            if (dtOut.Rows.Count > 0)
            {
                num = int.Parse(dtOut.Rows[0][0].ToString());
            }
            if (num <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }

            return num;

        }

        /// <summary>
        /// 处理人才导入的excel数据回写excel
        /// </summary>
        public System.Collections.ArrayList ProcessDataForTalentPool(string FilePath, string FileName)
        {
            // Returns a one-element list whose only entry, at index 0, is the loaded table. This
            // differs from the other loaders, where the table is at index 1.
            System.Collections.ArrayList ArrResult = new System.Collections.ArrayList();
            if (FileName.IndexOf("xls") == -1)
            {
                throw new Exception("上传文件不符合接口规范！");
            }
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            DataTable dtOrg = ExcelFile.Load(str_FileName, string.Empty);/*载入数据*/
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            File.Delete(str_FileName);
            ArrResult.Add(dtOrg);
            return ArrResult;
        }

        public void ProcessLog(string DataFlag)
        {
        }

        /// <summary>
        /// Returns the same two-element shape as ProcessData, with an empty name list at [0] and
        /// the table at [1]. It does no file-name check and no blank-row removal.
        /// </summary>
        public System.Collections.ArrayList ProcessDataForCharge(string FilePath, string FileName)
        {
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            DataTable dtOrg = ExcelFile.LoadFromExcel(str_FileName);/*载入数据 导出的用量收费计算导入excel*/
            // The file is deleted before the empty check, so an empty upload is removed and then
            // rejected.
            File.Delete(str_FileName);
            //针对第一个表头 使用fromexcel
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList ArrResult = new ArrayList();
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);//验证数据

            return ArrResult;
        }


        public System.Collections.ArrayList ProcessDataForShouldCharge(string FilePath, string FileName)
        {
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            DataTable dtOrg = ExcelFile.LoadFromExcel(str_FileName);/*载入数据 导出的用量收费计算导入excel*/
            File.Delete(str_FileName);

            // The two arguments to getParamValue are passed as they stand, and CNullToInt turns
            // the returned text into the integer compared below.
            int zero = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035151301", "1"));//为0时不导入0元的应收
            DataRow[] dr;
            if (zero == 0)
            {
                // Rows whose 金额 is null or equal to '0' under DataTable expression rules are
                // marked for deletion. The filter needs a 金额 column to exist.
                dr = dtOrg.Select("isnull(金额,'0') = '0'");/*删除金额为0的数据*/
                foreach (DataRow d in dr)
                {
                    d.Delete();
                }
                // The empty check comes after the zero rows are removed, so a sheet holding only
                // zero amounts is rejected.
                dtOrg.AcceptChanges();
            }

            //针对第一个表头 使用fromexcel
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList ArrResult = new ArrayList();
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);//验证数据

            return ArrResult;
        }
        public System.Collections.ArrayList ProcessDataForRentProfit(string FilePath, string FileName)
        {
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            DataTable dtOrg = ExcelFile.LoadFromExcel(str_FileName);/*载入数据 导出的用量收费计算导入excel*/
            File.Delete(str_FileName);
            // Rows where 销售额 or 应收租金 is negative are removed. A null in a comparison does not
            // match, so rows with empty amounts are kept. Both columns must exist for the filter
            // to run.
            DataRow[] dr = dtOrg.Select("销售额 < 0 or 应收租金<0 ");/*删除金额为负的数据*/
            foreach (DataRow d in dr)
            {
                d.Delete();
            }
            // The empty check follows, so a sheet with only negative rows is rejected.
            dtOrg.AcceptChanges();
            //针对第一个表头 使用fromexcel
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList ArrResult = new ArrayList();
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);//验证数据

            return ArrResult;
        }
        /// <summary>
        /// This has the same flow and return shape as ProcessDataForCharge: load, delete the file,
        /// reject an empty table, and return an empty name list with the table.
        /// </summary>
        public System.Collections.ArrayList ProcessDataForBankBack(string FilePath, string FileName)
        {
            string str_FileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            COSystemLib.Tools.Excel ExcelFile = new COSystemLib.Tools.Excel();
            DataTable dtOrg = ExcelFile.LoadFromExcel(str_FileName);/*载入数据 导出的用量收费计算导入excel*/
            File.Delete(str_FileName);

            //针对第一个表头 使用fromexcel
            if (dtOrg.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList ArrResult = new ArrayList();
            ArrayList ArrAreaNameResult = new ArrayList();
            ArrResult.Add(ArrAreaNameResult);
            ArrResult.Add(dtOrg);//验证数据

            return ArrResult;
        }
    }
}
