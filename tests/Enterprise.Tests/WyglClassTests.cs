using System.Data;
using WyglClass.Charge;
using WyglClass.Equip;
using WyglClass.Quality;
using WyglClass.StoreHouse;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>020_WyglClass: charging, store house, quality and equipment, through the part's own classes.</summary>
    public class WyglClassTests
    {
        public WyglClassTests()
        {
            COSystemLib.Base.SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeStandardDeleteReachesTheDatabaseAndGivesItsFailure()
        {
            Assert.Equal(COSystemLib.DataSource.FailureCode, new ChargeStandard().delete("12"));
        }

        [Fact]
        public void BillListTurnsTheBoundConditionIntoWhereText()
        {
            BillInfoMultiple list = new BillInfoMultiple("s1", "1", "", "");
            list.SetWhereSql("a_sBatchName_l￡May'§a_iID_e￡7§bu_sBillNum_more￡100");
            Assert.Contains(" and a.BatchName like '%May''%'", list.WhereSql);
            Assert.Contains(" and a.ID = 7", list.WhereSql);
            Assert.Contains("'100' BETWEEN d.FromNum AND d.ToNum", list.WhereSql);
        }

        [Fact]
        public void BillListQueryStopsOnTheFailedConnection()
        {
            int total;
            Assert.ThrowsAny<System.Exception>(() => new BillInfoMultiple("s1", "1", "", "").QueryBill(1, 20, "", out total));
        }

        [Fact]
        public void ArrivalBillLinesOfAnUnreachableDatabaseAreEmpty()
        {
            Assert.Empty(new ArrivalBillDetail().QueryByArrivalBillID(5));
        }

        [Fact]
        public void QualityStandardCountNeedsTheDatabase()
        {
            Assert.ThrowsAny<System.Exception>(() => new QualityCheckStandard().GetByQueryCount(" and a.Status=1"));
        }

        [Fact]
        public void EquipmentTreeHangsRowsUnderTheirParents()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("ParentID", typeof(int));
            dt.Columns.Add("LayerID", typeof(int));
            dt.Rows.Add(1, 0, 1);
            dt.Rows.Add(2, 1, 2);
            dt.Rows.Add(3, 2, 3);
            Tree tree = new Tree(dt);
            Assert.Equal(2, tree.findParentById(3).ID);
            Assert.Null(tree.findParentById(1));
        }
    }
}
