using System;
using System.Collections;
using System.Data;
using System.IO;
using COSystemLib.Ado;
using COSystemLib.Base;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Faults found by following the callers of the added code: the Excel cells the charge imports
    /// read, the configured company, the payment stand-ins, the download handler, the invoice and
    /// check-house members, the mobile login.
    /// </summary>
    public class FaultTests
    {
        public FaultTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeImportReadsAFormulaAndANumberByTheirValues()
        {
            string root = Path.Combine(Path.GetTempPath(), "fault" + Guid.NewGuid().ToString("N"));
            string path = root + "\\Upload\\CrmManagement\\MemberManagement\\charge.xlsx";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            string[] names = { "房号", "金额", "甲", "乙", "丙" };
            for (int i = 0; i < names.Length; i++)
            {
                header.CreateCell(i).SetCellValue(names[i]);
            }
            IRow row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("1-101");
            ICell sum = row.CreateCell(1);
            sum.SetCellFormula("SUM(C2:E2)");
            sum.SetCellValue(6.5); // the value Excel keeps beside the formula when it saves
            row.CreateCell(2).SetCellValue(1);
            row.CreateCell(3).SetCellValue(2);
            row.CreateCell(4).SetCellValue(3.5);
            IRow shown = sheet.CreateRow(2);
            shown.CreateCell(0).SetCellValue("1-102");
            ICell amount = shown.CreateCell(1);
            amount.SetCellValue(1234.5);
            amount.CellStyle = book.CreateCellStyle();
            amount.CellStyle.DataFormat = book.CreateDataFormat().GetFormat("#,##0.00");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                book.Write(stream);
            }
            DataTable rows = (DataTable)new WyglClass.ProcessDataFromExcel().ProcessDataForCharge(root, "charge.xlsx")[1];
            Assert.Equal(6.5m, PublicFuction.CNullToDec(rows.Rows[0]["金额"]));
            Assert.Equal(1234.5m, PublicFuction.CNullToDec(rows.Rows[1]["金额"]));
        }

        [Fact]
        public void TheCompanyIsTheConfiguredOne()
        {
            Assert.Equal(9001, new SystemCompany().CompanyID);
            Assert.Equal(9001, SystemCompany.Company.CompanyID);
        }
    }
}
