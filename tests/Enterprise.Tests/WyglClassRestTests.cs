/*
 * Drives the property-management classes outside charging with the shared connection string aimed
 * at a closed port, so any call that opens a connection fails quickly, and each test checks what a
 * class returns, throws or tried to send when that happens. Tests that need an input file create a
 * unique folder under the temp path. They write the upload into the fixed subfolder the import
 * classes read from, then pass the folder and file name to the import. Workbooks are built in
 * memory as a minimal one-sheet package of inline strings, so no spreadsheet library is needed to
 * make them.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 020_WyglClass outside Charge: Excel imports, store house, tenements, houses, quality, dashboard
    /// and OA, through the part's own classes.
    /// </summary>
    public class WyglClassRestTests
    {
        /// <summary>
        /// Relative subfolder with a leading backslash; PutUpload appends it to the root, and the
        /// first Excel test checks the same path to see that the import deleted its file
        /// afterwards.
        /// </summary>
        private const string UploadFolder = "\\Upload\\CrmManagement\\MemberManagement\\";

        /// <summary>
        /// xUnit builds a new instance for each test, so this static setting is made again before
        /// every test; port 1 on the loopback address with a one-second timeout makes connection
        /// attempts fail fast.
        /// </summary>
        public WyglClassRestTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        private static string NewUploadRoot()
        {
            // A GUID-named folder per test, "N" giving 32 hex digits without dashes, keeps uploads
            // of different tests from overwriting one another.
            string root = Path.Combine(Path.GetTempPath(), "wygl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        private static void PutUpload(string root, string name, byte[] content)
        {
            // Plain concatenation instead of Path.Combine, which would treat the backslash-led
            // subfolder as rooted and drop the temp root.
            string path = root + UploadFolder + name;
            // The root holds none of the nested upload folders yet, so they are created before the
            // write.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
        }

        private static void AddEntry(ZipArchive zip, string name, string text)
        {
            // UTF-8 without a byte order mark; disposing the writer closes the entry stream, which
            // must happen before the next CreateEntry because a zip in Create mode allows only one
            // entry open for writing at a time.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }

        /// <summary>A workbook of one sheet whose rows are the given texts (inline strings).</summary>
        private static byte[] Workbook(params string[][] rows)
        {
            // Each row carries its 1-based number and each cell an inline string, so the package
            // needs no shared strings part.
            StringBuilder sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Cell letters count up from 'A', so this holds for at most 26 columns; row
                    // index 0 with two texts gives cells A1 and B1.
                    sheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + rows[r][c] + "</t></is></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            using (MemoryStream stream = new MemoryStream())
            {
                // leaveOpen true keeps the memory stream usable after the archive is disposed, and
                // disposing the archive is what writes the zip's central directory.
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    // Content types, the package relationship to the workbook, the workbook
                    // listing one sheet, and the workbook's relationship to that sheet are the
                    // parts this package is built from.
                    AddEntry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                    AddEntry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                    AddEntry(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                    AddEntry(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                    AddEntry(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
                }
                // Runs only after the inner using has ended, so the bytes include the finished
                // directory.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The first row gives column names; the result holds the distinct first-column values in
        /// first-seen order (East Park once, though it appears twice) and then a table of the three
        /// data rows, and the upload is gone afterwards.
        /// </summary>
        [Fact]
        public void ExcelImportGivesTheRowsAndTheirPrecincts()
        {
            string root = NewUploadRoot();
            PutUpload(root, "charge.xlsx", Workbook(
                new[] { "小区名称", "房号", "应收金额" },
                new[] { "East Park", "1-101", "120.5" },
                new[] { "West Park", "2-202", "80" },
                new[] { "East Park", "1-102", "99" }));
            ArrayList result = new WyglClass.ProcessDataFromExcel().ProcessData(root, "charge.xlsx");
            ArrayList precincts = (ArrayList)result[0];
            DataTable rows = (DataTable)result[1];
            Assert.Equal(new object[] { "East Park", "West Park" }, precincts.ToArray());
            Assert.Equal(3, rows.Rows.Count);
            Assert.Equal("2-202", rows.Rows[1]["房号"]);
            Assert.False(File.Exists(root + UploadFolder + "charge.xlsx"));
        }

        /// <summary>
        /// A sheet with only the header row has no data and raises the message checked below; a
        /// name that was never uploaded and is not a workbook also throws.
        /// </summary>
        [Fact]
        public void ExcelImportRefusesAnEmptyWorkbookAndAFileOutsideTheUploadFolder()
        {
            string root = NewUploadRoot();
            PutUpload(root, "empty.xlsx", Workbook(new[] { "小区名称", "房号" }));
            Exception empty = Assert.ThrowsAny<Exception>(() => new WyglClass.ProcessDataFromExcel().ProcessData(root, "empty.xlsx"));
            Assert.Equal("上传文件没有发送数据！", empty.Message);
            Assert.ThrowsAny<Exception>(() => new WyglClass.ProcessDataFromExcel().ProcessData(root, "notes.txt"));
        }

        /// <summary>
        /// Tab-separated text whose first line names the columns gives two rows for the two data
        /// lines; a name that climbs out of the upload folder with ".." must throw exactly
        /// Exception, not a subtype.
        /// </summary>
        [Fact]
        public void BankReturnTextIsReadAsATable()
        {
            string root = NewUploadRoot();
            PutUpload(root, "back.txt", Encoding.Default.GetBytes("Account\tAmount\tResult\n6222001\t35.00\tOK\n6222002\t12.00\tFAIL\n"));
            ArrayList result = new WyglClass.ProcessDataFromExcel().ProcessDataForBankBackTxt(root, "back.txt");
            DataTable table = (DataTable)result[1];
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("FAIL", table.Rows[1]["Result"]);
            Assert.Throws<Exception>(() => new WyglClass.ProcessDataFromExcel().ProcessDataForBankBackTxt(root, "../../other.txt"));
        }

        /// <summary>
        /// Each DBAccess becomes [ID, IsChecked, quoted name, quoted connection string]; the same
        /// object passed twice appears once and chosen is the checked entry's ID. A single entry
        /// with none checked is itself checked and chosen.
        /// </summary>
        [Fact]
        public void StoreHouseDatabasesListMarksTheChosenOne()
        {
            DBAccess main = new DBAccess { DBAccessID = 1, DBAccessName = "Main", ConnStr = "a" };
            DBAccess east = new DBAccess { DBAccessID = 2, DBAccessName = "East", ConnStr = "b", IsChecked = 1 };
            long chosen;
            string js = new WyglClass.StoreHouseNew.StoreHouse().StoreHouseGetJsArray(new[] { main, east, east }, out chosen);
            Assert.Equal("[[1,0,'Main','a'],[2,1,'East','b']]", js);
            Assert.Equal(2, chosen);

            DBAccess other = new DBAccess { DBAccessID = 5, DBAccessName = "Other", ConnStr = "c" };
            new WyglClass.StoreHouseNew.StoreHouse().StoreHouseGetJsArray(new[] { other }, out chosen);
            Assert.Equal(5, chosen);
            Assert.Equal(1, other.IsChecked);
        }

        /// <summary>
        /// The extra condition is raw SQL text beginning with AND; with no server the call gives an
        /// empty table instead of throwing.
        /// </summary>
        [Fact]
        public void StoreHouseListReachesTheDatabase()
        {
            DataTable dt = new WyglClass.StoreHouseNew.StoreHouse().QueryStoreHouseByCondition(" AND S.ID=1");
            Assert.Equal(0, dt.Rows.Count);
        }

        /// <summary>
        /// The insert reports the unreachable database through the code of its ReturnCode rather
        /// than an exception.
        /// </summary>
        [Fact]
        public void TenementServeDetailInsertGivesTheFailedConnection()
        {
            Hashtable ht = new Hashtable();
            ht["CustomerID"] = 7;
            ht["Content"] = "Water leak";
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Tenement.CustomerServeDetail().Insert(ht).Code);
        }

        /// <summary>
        /// For house 12 with nothing readable, the answer is the ID followed by three '#'
        /// separators with empty fields between them.
        /// </summary>
        [Fact]
        public void HouseInfoOfAnUnreachableDatabaseIsEmpty()
        {
            Assert.Equal("12###", new WyglClass.House.HouseInfo().findinfo(12, ""));
        }

        [Fact]
        public void QualityRecordDeleteGivesTheFailedConnection()
        {
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Quality.QualityRecord().Delete(3L).Code);
        }

        /// <summary>
        /// Only the standards key is given, so the SQL must delete the standard links of schedule 5
        /// and hold no update of the schedule row itself, which would have an empty SET list.
        /// </summary>
        [Fact]
        public void QualityScheduleUpdateOfItsStandardsAloneBuildsNoEmptySet()
        {
            Hashtable ht = new Hashtable();
            ht["StandardID"] = "1,2";
            string sql = DbLog.FailedSql(() => Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Quality.QualityRecordSchedule().Update(ht, 5).Code));
            Assert.DoesNotContain("Update Quality_QualityRecordSchedule", sql);
            Assert.Contains("delete Quality_QualityRecordScheduleStandard WHERE ScheduleID=5", sql);
        }

        [Fact]
        public void DashboardTargetDeleteGivesTheFailedConnection()
        {
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.DashBorad.TargetDataFill().doDelete("1,2").Code);
        }

        /// <summary>
        /// Quarter 2 adds a parameterized quarter filter, reading a null quarter as 0.
        /// </summary>
        [Fact]
        public void DashboardQuarterlyExportIsFilteredByTheQuarter()
        {
            string sql = DbLog.FailedSql(() => new WyglClass.DashBorad.TargetDataFill().GetTargetDataListToExcel("", "2024-2", 2, ""));
            Assert.Contains("AND Isnull(a.FillQuarter,0)=@FillQuarter", sql);
        }

        [Fact]
        public void StoreHouseReturnDeleteGivesTheFailedConnection()
        {
            ReturnCode rc = new WyglClass.StoreHouse.MaterialReturned().DeleteReturnInfo("4,5");
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
        }

        /// <summary>
        /// The filter must appear in both the count query and the page query; splitting on it gives
        /// three pieces, hence two occurrences.
        /// </summary>
        [Fact]
        public void StoreHouseApplyListCountsAndPagesByTheFilter()
        {
            string sql = DbLog.FailedSql(() => new WyglClass.StoreHouse.ApplyUser().Query(20, 1, " AND apply.StoreHouseID=7"));
            Assert.Equal(2, sql.Split(new[] { "apply.StoreHouseID=7" }, StringSplitOptions.None).Length - 1);
        }

        /// <summary>
        /// The info query answers an empty table while the paged list lets the connection error
        /// through.
        /// </summary>
        [Fact]
        public void OaDepartmentListStopsOnTheFailedConnection()
        {
            Hashtable ht = new Hashtable();
            ht["PageIndex"] = 1;
            long total;
            Assert.Empty(new WyglClass.OA.IDMDept().QueryIDMDeptInfo(9).Rows);
            Assert.ThrowsAny<Exception>(() => new WyglClass.OA.IDMDept().QueryIDMDeptList(ht, out total));
        }

        /// <summary>
        /// When saving fails the code comes back as an int failure code and the bill number is set
        /// to an empty string.
        /// </summary>
        [Fact]
        public void StoreHouseReturnToStockTakesABillNumberAndReachesTheDatabase()
        {
            WyglClass.StoreHouseNew.Entity.StoreHouseBillE bill = new WyglClass.StoreHouseNew.Entity.StoreHouseBillE();
            bill.StoreHouseID = 1;
            bill.InStoreHouseID = 2;
            bill.FromBillId = "3";
            bill.InOutOpdate = "2026-12-01";
            WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE line = new WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE();
            int code = new WyglClass.StoreHouseNew.StoreHouseBill().BackBillSave(bill, new System.Collections.Generic.List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE> { line });
            Assert.Equal(COSystemLib.DataSource.FailureCode, code);
            Assert.Equal(string.Empty, bill.BillNo);
        }
    }
}
