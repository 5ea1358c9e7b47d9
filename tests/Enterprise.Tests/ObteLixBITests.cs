/*
 * Checks BI code with no SQL Server or cube reachable. The constructor points the shared
 * connection string at a closed local port, so each read fails and the tests pin down the fallback
 * values the code returns. The year-on-year rule is checked on entities alone, with no database
 * involved.
 */
using System;
using COSystemLib.Base;
using ObteLix.BI.Ado.FinancialIndex;
using ObteLix.BI.NewBI.Dao;
using ObteLix.BI.NewBI.Entity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>014: BI figures from the cube (ADOMD) and the new BI indices from SQL Server.</summary>
    public class ObteLixBITests
    {
        public ObteLixBITests()
        {
            // xUnit builds a new instance for each test, so this runs before every test here. Port
            // 1 with a one-second timeout makes each SQL call fail quickly instead of hanging.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void NewBIIndexReachesItsQueryAndGivesNoFigureWithoutTheDatabase()
        {
            FZIndexDao dao = new FZIndexDao();
            // With the read failed, the area figure comes back null, and its year-on-year text
            // falls back to "0".
            Assert.Null(dao.GetTotalAreaNew(2026));
            Assert.Equal("0", dao.GetTotalAreaYoY(2026).YoYValue);
        }

        [Fact]
        public void YearOnYearChangeIsAPercentOfLastYearAndAHundredFromNothing()
        {
            // (100 - 80) / 80 = 0.25, shown as a percent with two decimals: "25.00".
            Assert.Equal("25.00", new BlockIndexEntity { CurYearValue = 100, PreYearValue = 80 }.YoYValue);
            // When last year is 0 there is no base to divide by, and the value is "100" with no
            // decimals.
            Assert.Equal("100", new BlockIndexEntity { CurYearValue = 5, PreYearValue = 0 }.YoYValue);
        }

        [Fact]
        public void CubeFigureCannotBeReadWithoutACube()
        {
            SysConfig.CubeConnectionString = "Data Source=127.0.0.1:1;Catalog=BI";
            // Port 1 on the local machine has no cube, so ExecuteDataset reports code -101 rather
            // than throwing.
            Assert.Equal(-101, new ObteLix.BI.Base.Database().ExecuteDataset("SELECT {} ON 0 FROM [BI]", new System.Data.DataTable()).Code);
            Assert.Empty(new FinancialInfo().QueryFinancialInfo(new DateTime(2026, 11, 30), "1"));
        }
    }
}
