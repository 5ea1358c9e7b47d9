/*
 * Imports staff and property spreadsheets that were uploaded into a fixed subfolder under the
 * given root path. Most methods resolve the file through UploadFileFullName, load it into a
 * DataTable and delete the file. They then build one SQL batch that deletes the current user's
 * earlier rows from a staging table, inserts one row per spreadsheet row with values escaped by
 * SqlText, and selects the staged rows back in id order. A single COSystemLib.DataSource.Query
 * call runs the batch, and the selected rows are returned, so each import replaces that user's
 * previous staging data. ProcessDataForSalarySY instead returns the loaded table with blank rows
 * removed, and ProcessDataForHxWyTarget2 depends on GetTargetItem to turn a two-level header into
 * per-item column groups.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Collections;
using System.Web;
using COSystemLib.Base;

namespace WyglClass
{
    public partial class ProcessDataFromExcel
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // A null value becomes an empty string; otherwise the text has each single quote
            // doubled so it can sit inside a quoted SQL literal, e.g. O'Neil becomes O''Neil.
            // DBNull.Value is not null, so its ToString result (an empty string) is used.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 取得上传目录下的文件完整路径，文件必须位于上传目录内
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private static string UploadFileFullName(string FilePath, string FileName)
        {
            // The trailing backslash matters for the prefix check below: it makes StartsWith
            // compare a whole directory name, so a sibling folder whose name merely begins with
            // MemberManagement does not match.
            string folder = FilePath + @"\Upload\CrmManagement\MemberManagement\";
            string fullName = folder + FileName;
            // Path.GetFullPath resolves ".." segments. A FileName such as "..\x.xls" therefore
            // normalises to a path outside the folder and fails the case-insensitive prefix
            // comparison.
            string folderFull = Path.GetFullPath(folder);
            if (!Path.GetFullPath(fullName).StartsWith(folderFull, StringComparison.OrdinalIgnoreCase))
            {
                // Rejects any name that resolves outside the upload folder. Only a name that
                // passes is returned, and it is returned in its concatenated form, not the
                // normalised one.
                throw new Exception("上传文件不符合接口规范！");
            }
            return fullName;
        }

        /// <summary>
        /// 处理员工培训数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserTraining(string FilePath, string FileName, int Type)
        {
            // The file is deleted right after loading and before the row-count check, so even an
            // upload with no rows does not stay on disk.
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            // The delete, insert and select statements are built only when Type is 0.
            if (Type == 0)
            {
                // Clearing this user's staging rows first makes a repeated import replace the
                // earlier one instead of adding to it. The delete, inserts and select all travel
                // in the same batch.
                Sql.Append("delete from 员工培训记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                // dr holds the most recent row whose first cell is not blank.
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    // A row with a blank first cell reuses the previous non-blank row in full. For
                    // first cells "A", "", "B", the inserts carry the values of A, A, B.
                    if (TempRow[0].ToString().Trim() != "")
                    {
                        dr = TempRow;
                    }
                    // Spreadsheet columns 0 to 11 fill the twelve named columns in order. The user
                    // id is appended as a quoted literal.
                    string s = "insert into 员工培训记录样表(姓名,部门,培训开始时间,培训结束时间,培训时间,培训类型,培训单位,培训方式,培训内容,培训结果,发证情况,备注,UserID)\r\n"
                             + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
                             + "','" + SqlText(dr[5]) + "','" + SqlText(dr[6]) + "','" + SqlText(dr[7]) + "','" + SqlText(dr[8]) + "','" + SqlText(dr[9])
                             + "','" + SqlText(dr[10]) + "','" + SqlText(dr[11]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "') \r\n";
                    Sql.Append(s).Append("\r\n");
                }
                // The select returns ID plus the imported columns, ordered by id, so the caller
                // sees the rows in insert order.
                Sql.Append("select ID, 姓名,部门,培训开始时间,培训结束时间,培训时间,培训类型,培训单位,培训方式,培训内容,培训结果,发证情况,备注  from 员工培训记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            DataTable subdt = new DataTable();
            try
            {
                // The whole batch runs in one call, and subdt is filled from the final select.
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // The call counts as failed when the return code is zero or negative, or when
                // nothing was read back. The library's summary text is appended to the message.
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                // Every failure, including the one thrown just above, is rethrown as a plain
                // Exception that carries only the message text.
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 员工奖惩导入解析
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForPunishments(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            if (Type == 0)
            {
                // This staging table is also keyed by the current user, so the user's previous
                // import is removed first.
                Sql.Append("delete from 员工奖惩记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    // Every row is used as it stands; there is no carry-forward of a previous row
                    // as in the training import.
                    dr = TempRow;
                    //员工编号，奖惩人员，所在部门，奖惩名称，奖惩种类，奖惩日期，奖惩金额，奖惩说明，身份证
                    string s =
"insert into 员工奖惩记录样表(员工编号,奖惩人员,所在部门,奖惩名称,奖惩种类,奖惩日期,UserID,奖惩金额,奖惩说明,身份证)\r\n"
+ " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
+ "','" + SqlText(dr[5]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "','" + SqlText(dr[6]) + "','" + SqlText(dr[7]) + "','" + SqlText(dr[8]) + "') \r\n";
                    // The column list places UserID seventh, so spreadsheet columns 6 to 8 land in
                    // 奖惩金额, 奖惩说明 and 身份证 after it. The extra append adds a blank separator line.
                    Sql.Append(s).Append("\r\n");
                }
                // The select lists the columns in spreadsheet order rather than insert order, and
                // UserID is left out.
                Sql.Append("select ID,员工编号,奖惩人员,所在部门,奖惩名称,奖惩种类,奖惩日期,奖惩金额,奖惩说明,身份证  from 员工奖惩记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            //*************触发写入临时表查询数据以及出错返回信息 *******************
            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // Same success rule as the other staff imports: a positive code and at least one
                // staged row.
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 处理员工考评记录
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserEvaluation(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            if (Type == 0)
            {
                // The system parameter with key 10400567, defaulting to "1", picks between two
                // sheet layouts. "1" selects the eleven-column layout with score and evaluator
                // columns; any other value selects the nine-column layout with department and ID
                // card.
                bool isScore = new COSystemLib.Ado.SystemParamValue().getParamValue("10400567", "1").Equals("1");
                Sql.Append("delete from 员工考评记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                DataRow dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    dr = TempRow;
                    string s = string.Empty;
                    if (isScore)
                    {
                        // Score layout: spreadsheet columns 0 to 10 map in order to 姓名 through 备注.
                        s =
                            "insert into 员工考评记录样表(姓名,工号,年份,考评类型,考评时间,考评等级,是否面谈,考评分数,考评人姓名,考评人工号,备注,UserID)\r\n"
                            + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
                            + "','" + SqlText(dr[5]) + "','" + SqlText(dr[6]) + "','" + SqlText(dr[7]) + "','" + SqlText(dr[8]) + "','" + SqlText(dr[9])
                            + "','" + SqlText(dr[10]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "') \r\n";
                    }
                    else
                    {
                        // Plain layout: spreadsheet columns 0 to 8 map in order to 姓名 through 备注.
                        s =
                            "insert into 员工考评记录样表(姓名,所在部门,身份证,年份,考评类型,考评等级,考评时间,是否面谈,备注,UserID)\r\n"
                            + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
                            + "','" + SqlText(dr[5]) + "','" + SqlText(dr[6]) + "','" + SqlText(dr[7]) + "','" + SqlText(dr[8]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "') \r\n";
                    }
                    Sql.Append(s).Append("\r\n");
                }
                // The select follows the same flag, so the returned columns match the layout that
                // was inserted.
                if (isScore)
                {
                    Sql.Append("select ID, 姓名,工号,年份,考评类型,考评时间,考评等级,是否面谈,考评分数,考评人姓名,考评人工号,备注 from 员工考评记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
                }
                else
                {
                    Sql.Append("select ID, 姓名,所在部门,身份证,年份,考评类型,考评等级,考评时间,是否面谈,备注  from 员工考评记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
                }
            }

            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 算薪，奖惩导入
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForSalarySY(string FilePath, string FileName)
        {
            //文件格式判断
            if (FileName.IndexOf("xls") == -1)
            {
                // Reached when "xls" appears nowhere in FileName. The check is a substring test,
                // so names ending in .xls and .xlsx both pass.
                throw new Exception("上传文件不符合接口规范！");
            }
            string FullFileName = UploadFileFullName(FilePath, FileName);

            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            // This import uses Load with an empty second argument. It does not delete the file and
            // does not touch the database; the loaded table itself is the result.
            DataTable dt = excel.Load(FullFileName, string.Empty);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            ArrayList Row = new ArrayList();
            // Collects the indices of rows where every cell trims to empty. A row with even one
            // non-blank cell is kept.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool exit = true;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    string temp = dt.Rows[i][j].ToString().Trim();
                    if (temp.Length > 0)
                    {
                        exit = false;
                        break;
                    }
                }
                if (exit)
                {
                    // Indices are gathered first and the rows deleted afterwards, so the scan
                    // never runs over a table that is changing.
                    Row.Add(i);
                }
            }
            if (Row.Count > 0)
            {
                foreach (int item in Row)
                {
                    dt.Rows[item].Delete();
                }
                // AcceptChanges removes the rows marked as deleted and commits the table, so the
                // returned rows carry no pending changes.
                dt.AcceptChanges();
            }
            return dt;
        }

        /// <summary>
        /// 算薪，奖惩导入，覆盖文件
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string UpLoadFileForSalarySY(string FilePath, string FileName, long FileID)
        {
            //文件格式判断
            if (FileName.IndexOf("xls") == -1)
            {
                // Same substring test on the name as in ProcessDataForSalarySY.
                throw new Exception("上传文件不符合接口规范！");
            }
            string FullFileName = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            //存储文件
            COSystemLib.Tools.FileUoload fileUPload = new COSystemLib.Tools.FileUoload();
            // The stored file is identified by FileID together with the DataSyncSalarySY module
            // source.
            fileUPload.Upload(FileID, COSystemLib.Tools.FileUoload.FILEMODULESOURCE.DataSyncSalarySY);
            // Every path that returns gives "100"; the format check reports failure by throwing
            // instead of returning another code.
            string retcode = "100";//成功
            return retcode;
        }


        /// <summary>
        /// 处理物业指标
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForHxWyTarget(string FilePath, string FileName)
        {
            // Same load-and-stage flow as the staff imports, but with no Type switch: the
            // statements are always built.
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();

            Sql.Append("delete from 华夏物业指标导入样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Cells are read by header name rather than position, so column order in the sheet
                // does not matter. Each named header must exist, or the DataRow indexer throws
                // ArgumentException.
                DataRow TempRow = dt.Rows[i];
                string s = "insert into 华夏物业指标导入样表(UserID,分公司全称,指标年月,指标项类型,指标项,指标单位,目标值,实际值,填报类型) \r\n";
                // The sheet's 单位名称 column is stored as 分公司全称. The user id comes first here,
                // matching the column list.
                s += "values('" + COSystemLib.Ado.SystemUsers.UserID + "','" + SqlText(TempRow["单位名称"])
                    + "','" + SqlText(TempRow["指标年月"]) + "','" + SqlText(TempRow["指标项类型"])
                    + "','" + SqlText(TempRow["指标项"]) + "','" + SqlText(TempRow["指标单位"]) + "','" + SqlText(TempRow["目标值"])
                    + "','" + SqlText(TempRow["实际值"]) + "','" + SqlText(COSystemLib.Base.PublicFuction.CNullToStr(TempRow["填报类型"])) + "') \r\n";
                Sql.AppendLine(s);
            }

            //返回数据取出
            Sql.Append("select * from 华夏物业指标导入样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // Only the number of returned rows is checked; r.Code is not inspected in this
                // import.
                if (subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }
        /// <summary>
        /// Handles a wide layout in which each data row expands into one staging row per indicator
        /// item listed across the columns.
        /// </summary>
        public DataTable ProcessDataForHxWyTarget2(string FilePath, string FileName)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();

            // Uses a different staging table from ProcessDataForHxWyTarget, again keyed by the
            // current user.
            Sql.Append("delete from 物业指标填报导入样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
            // The item layout comes from the headers and must be built before the data loop, which
            // indexes cells through it.
            ArrayList arry = this.GetTargetItem(dt);
            long UserId = COSystemLib.Ado.SystemUsers.UserID;
            // The first two rows are skipped; row 0 supplies the item names that GetTargetItem
            // reads.
            for (int i = 2; i < dt.Rows.Count; i++)
            {
                DataRow TempRow = dt.Rows[i];
                // The per-row fields are read by header name and escaped once, then reused for
                // every item insert in that row.
                string DepName = SqlText(PublicFuction.CNullToStr(TempRow["单位名称"]));
                string Ynysj = SqlText(PublicFuction.CNullToStr(TempRow["指标年季月"]));
                string tblx = SqlText(PublicFuction.CNullToStr(TempRow["填报类型"]));

                StringBuilder sb = new StringBuilder();
                for (int j = 0; j < arry.Count; j++)
                {
                    // Each item owns six consecutive columns starting at ItemIndex. For an item at
                    // 3, columns 3 to 8 are read, and the next item starts at 9.
                    TargetItem targetItem = (TargetItem)arry[j];

                    string tarType = SqlText(targetItem.TargeName);
                    string itemName = SqlText(targetItem.ItemName);
                    string tarUnit = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex]));
                    string Mubiao = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex + 1]));
                    string TargetRate = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex + 2]));
                    string Shiji = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex + 3]));
                    string Wcr = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex + 4]));
                    string Ljwcr = SqlText(PublicFuction.CNullToStr(TempRow[targetItem.ItemIndex + 5]));

                    // Matching by position, offsets 0 and 1 go to 指标单位 and 目标值, offset 2 to 实际值,
                    // offset 3 to 目标率, and offsets 4 and 5 to 完成率 and 累计完成率.
                    sb.AppendLine("insert into 物业指标填报导入样表(UserID,分公司全称,指标年月,指标项类型,填报类型,指标项,指标单位,目标值,实际值,目标率,完成率,累计完成率)");
                    sb.AppendLine("VALUES('" + UserId + "','" + DepName + "','" + Ynysj + "','" + tarType + "','" + tblx + "','" + itemName + "','" + tarUnit + "','" + Mubiao + "','" + TargetRate + "','" + Shiji + "','" + Wcr + "','" + Ljwcr + "')");
                }
                // All item inserts for one data row are appended to the batch as one block.
                Sql.AppendLine(sb.ToString());
            }

            //返回数据取出
            Sql.Append("select * from 物业指标填报导入样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // As in ProcessDataForHxWyTarget, success is judged only by whether rows came
                // back.
                if (subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }
        /// <summary>
        /// Builds the item column groups for ProcessDataForHxWyTarget2. Indicator types come from
        /// column names, and item names come from row 0 of the data.
        /// </summary>
        private ArrayList GetTargetItem(DataTable dt)
        {
            ArrayList targetArray = new ArrayList();
            ArrayList itemArray = new ArrayList();

            // Row 0 is read as the item-name header row, so the table must have at least one row.
            DataRow headre = dt.Rows[0];
            // Scanning starts at column 3, so the first three columns never become indicators.
            for (int j = 3; j < dt.Columns.Count; j++)
            {
                string columnName = dt.Columns[j].ColumnName;
                // A column whose name contains "Column" is treated as a continuation column and
                // does not start a new indicator.
                if (!columnName.Contains("Column"))
                {
                    TargetItem targetItem = new TargetItem();
                    targetItem.TargeIndex = j;
                    targetItem.TargeName = columnName;
                    targetArray.Add(targetItem);
                }
            }

            // Items are placed at fixed six-column steps from column 3 (3, 9, 15, and so on). Each
            // item is named by the row-0 cell at the start of its group.
            for (int j = 3; j < dt.Columns.Count; j += 6)
            {
                TargetItem targetItem = new TargetItem();
                targetItem.ItemIndex = j;
                targetItem.ItemName = PublicFuction.CNullToStr(headre[j]);
                itemArray.Add(targetItem);
            }
            // Indicators are visited in ascending column order, and each one overwrites every item
            // at or after its start. Each item therefore ends up with the last indicator at or
            // before it. With indicators "A" at 3 and "B" at 15, items 3 and 9 get A, and items 15
            // and 21 get B.
            for (int i = 0; i < targetArray.Count; i++)
            {
                TargetItem targetItem = (TargetItem)targetArray[i];
                for (int j = 0; j < itemArray.Count; j++)
                {
                    TargetItem item = (TargetItem)itemArray[j];
                    if (item.ItemIndex >= targetItem.TargeIndex)
                    {
                        item.TargeIndex = targetItem.TargeIndex;
                        item.TargeName = targetItem.TargeName;
                    }
                }
            }
            // Only the items are returned. The indicator list is used solely to copy TargeIndex
            // and TargeName onto them.
            return itemArray;
        }

        /// <summary>
        /// 员工测评信息导入解析
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserAssessment(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            if (Type == 0)
            {
                // Clears this user's assessment staging rows before the new inserts, in the same
                // batch.
                Sql.Append("delete from 员工测评信息样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    dr = TempRow;
                    // Spreadsheet columns 0 to 6 map in order to the seven named columns, followed
                    // by the user id.
                    string s = "insert into 员工测评信息样表(姓名,所在部门,身份证,测评时间,测评类型,测评成绩,备注,UserID)\r\n"
                             + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
                             + "','" + SqlText(dr[5]) + "','" + SqlText(dr[6]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "') \r\n";
                    Sql.Append(s).Append("\r\n");
                }
                // ID plus the imported columns, in id order.
                Sql.Append("select ID, 姓名,所在部门,身份证,测评时间,测评类型,测评成绩,备注  from 员工测评信息样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            //*************触发写入临时表查询数据以及出错返回信息 *******************
            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // A positive code and at least one staged row are required; anything else is
                // reported with the library summary.
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 员工银行卡记录导入解析
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserBank(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            if (Type == 0)
            {
                // Clears this user's bank-card staging rows before inserting.
                Sql.Append("delete from 员工银行卡记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    dr = TempRow;
                    // The column list puts UserID before 银行开户行, so spreadsheet column 4 is written
                    // after the user id.
                    string s = "insert into 员工银行卡记录样表(姓名,身份证,发卡银行,银行卡号,UserID,银行开户行)\r\n"
                             + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','"
                             + COSystemLib.Ado.SystemUsers.UserID + "','" + SqlText(dr[4]) + "') \r\n";
                    Sql.Append(s).Append("\r\n");
                }
                // The select lists the columns in spreadsheet order.
                Sql.Append("select ID, 姓名,身份证,发卡银行,银行卡号,银行开户行  from 员工银行卡记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 员工合同记录导入解析
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserContract(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            if (Type == 0)
            {
                // Clears this user's contract staging rows before inserting.
                Sql.Append("delete from 员工合同记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    dr = TempRow;
                    // Spreadsheet columns 0 to 13 map in order to the fourteen named columns,
                    // followed by the user id.
                    string s =
"insert into 员工合同记录样表(姓名,身份证,劳动合同编号,合同签订日期,合同状态,合同签订次数,\r\n"
+ "                                    其中2008年后的签订次数,合同主体,合同类型,合同期限类型,是否签岗位协议,合同开始日期,合同结束日期,备注,UserID) "
          + " values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + SqlText(dr[4])
          + "','" + SqlText(dr[5]) + "','" + SqlText(dr[6]) + "','" + SqlText(dr[7]) + "','" + SqlText(dr[8]) + "','" + SqlText(dr[9])
          + "','" + SqlText(dr[10]) + "','" + SqlText(dr[11]) + "','" + SqlText(dr[12]) + "','" + SqlText(dr[13])
          + "','" + COSystemLib.Ado.SystemUsers.UserID + "')" + " \r\n";

                    Sql.Append(s).Append("\r\n");
                }
                // ID plus all fourteen imported columns, in id order.
                Sql.Append("select ID, 姓名,身份证,劳动合同编号,合同签订日期,合同状态,合同签订次数,其中2008年后的签订次数,合同主体,合同类型,合同期限类型,是否签岗位协议,合同开始日期,合同结束日期,备注 from 员工合同记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            //*************触发写入临时表查询数据以及出错返回信息 *******************
            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }

        /// <summary>
        /// 员工离职记录导入解析
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserFire(string FilePath, string FileName, int Type)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            DataTable dt = excel.LoadFromExcel(FullFileName);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            DataRow dr;
            if (Type == 0)
            {
                // Clears this user's departure staging rows before inserting.
                Sql.Append("delete from 员工离职记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
                dr = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow TempRow = dt.Rows[i];
                    dr = TempRow;
                    // Four spreadsheet columns map in order; the statement has no trailing line
                    // break of its own, so the append below separates it from the next one.
                    string s = "insert into 员工离职记录样表(姓名,身份证,离职类型,离职日期,UserID) values('" + SqlText(dr[0]) + "','" + SqlText(dr[1]) + "','" + SqlText(dr[2]) + "','" + SqlText(dr[3]) + "','" + COSystemLib.Ado.SystemUsers.UserID + "')";
                    Sql.Append(s).Append("\r\n");
                }
                // ID plus the four imported columns, in id order.
                Sql.Append("select ID,姓名,身份证,离职类型,离职日期 from 员工离职记录样表 where UserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");
            }

            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                if (r.Code <= 0 || subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + r.Summary);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return subdt;
        }


        /// <summary>
        /// 督查督办导入
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForWorkRequest(string FilePath, string FileName)
        {
            string FullFileName = UploadFileFullName(FilePath, FileName);
            COSystemLib.Tools.Excel excel = new COSystemLib.Tools.Excel();
            // This import loads through LoadNew with an empty second argument instead of
            // LoadFromExcel.
            DataTable dt = excel.LoadNew(FullFileName, string.Empty);
            File.Delete(FullFileName);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sql = new StringBuilder();
            // This import keys its staging rows by the session's UserID, parsed with
            // Convert.ToInt32, rather than by SystemUsers.UserID. The same session value is parsed
            // in each statement, so the delete, inserts and select share one user key.
            Sql.Append("delete from 督查督办工作项数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Cells are read by header name, so the sheet needs each of the four headers. The
                // user id is written as an unquoted number.
                string sql = "insert into 督查督办工作项数据样表(具体工作要求,督办事项来源,时间要求,事项等级,UserID)\r\nvalues('"
                    + SqlText(dt.Rows[i]["具体工作要求"]) + "','" + SqlText(dt.Rows[i]["督办事项来源"]) + "','"
                    + SqlText(dt.Rows[i]["时间要求"]) + "','" + SqlText(dt.Rows[i]["事项等级"]) + "',"
                    + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                Sql.Append(sql).Append("\r\n");
            }

            // 时间要求 is converted to datetime and then to style 120 text cut to ten characters,
            // which gives yyyy-mm-dd. A stored value that does not convert makes the whole batch
            // fail. Unlike the staff imports, no ID column is returned.
            Sql.Append("select 具体工作要求,督办事项来源,convert(varchar(10),convert(datetime,时间要求),120) as 时间要求,事项等级 from 督查督办工作项数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable subdt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode r = COSystemLib.DataSource.Query(Sql.ToString(), null, subdt);
                // Only the row count is checked, as in the property indicator imports.
                if (subdt.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                // Rewraps any failure as a plain Exception that keeps only the message.
                throw new Exception(err.Message);
            }
            return subdt;
        }
    }
}
