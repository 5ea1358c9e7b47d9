/*
 * Drives the precinct-expansion services with SQL Server unreachable. Saves report the failure,
 * and the entity keeps its unset ID of 0. Reads give empty lists or null. The SQL that a failing
 * call sent is captured through DbLog.FailedSql and matched as text.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.PrecinctExpand.Model;
using ObteLix.PrecinctExpand.Service;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>010: precinct expansion (clues, their logs and node work, projects, customers, talk records, groups).</summary>
    public class ObteLixPrecinctExpandTests
    {
        public ObteLixPrecinctExpandTests()
        {
            // Reset before every test, since xUnit makes a new instance for each one.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void NewCustomerReachesItsInsertAndKeepsNoIdWhenTheDatabaseFails()
        {
            CustomerEntity customer = new CustomerEntity { CustomerName = "Dev Co", CustomerSimpleName = "Dev" };
            ReturnCode rc = new CustomerService().Save(customer);
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
            // The new ID is written back only after a successful insert, so a failed save leaves
            // it at 0.
            Assert.Equal(0, customer.ID);
        }

        [Fact]
        public void ContactsAreCountedBySearchAndCheckedForUseThroughTheirClues()
        {
            int count;
            // The count query fails, and its missing first row is then read anyway, so the call
            // throws IndexOutOfRangeException. FailedSql still gives back the count statement,
            // with its search filter on the contact name.
            string sql = DbLog.FailedSql(() => Assert.Throws<System.IndexOutOfRangeException>(() => new CustomerService().GetContactList(1, 10, 3, "Li", out count)));
            Assert.Contains("SELECT COUNT(*) FROM ProjectExpand_CustomerInfo_Contact WHERE CustomerID =@CustomerID AND (ContactName LIKE @ContactName", sql);
            // Deleting a contact first joins clues to their contacts, to see whether any clue uses
            // it.
            Assert.Contains("JOIN ProjectExpand_ExpandClue_Contact c on a.ID=c.ClueID", DbLog.FailedSql(() => new CustomerService().DeleteContact(5)));
        }

        [Fact]
        public void NewTalkRecordReachesItsInsertAndKeepsNoIdWhenTheDatabaseFails()
        {
            TalkRecordEntity talk = new TalkRecordEntity { ExpandClueID = 3, TalkContent = "first visit" };
            ReturnCode rc = new TalkRecordService().Save(talk);
            // This only asserts that the code is not 100, so any failure code passes.
            Assert.NotEqual(100, rc.Code);
            Assert.Equal(0, talk.ID);
        }

        [Fact]
        public void ClueLogsNodeWorksProjectsAndGroupsReadNothingWithoutTheDatabase()
        {
            Assert.Empty(new ExpandClueLogService().QueryByExpandClueID(3));
            Assert.Empty(new ExpandClueNodeWorkService().GetNodeWorks(3));
            Assert.Null(new ProjectService().Query(3));
            // The group count is read from the first row of its query, which a failed connection does not give.
            int count;
            Assert.Throws<System.IndexOutOfRangeException>(() => new GroupService().GetList(1, 10, "north", out count));
        }

        [Fact]
        public void ClueLogNamesItsChangeTypeAndClueShowsItsContractState()
        {
            Assert.Equal("状态变更", new ExpandClueLogEntity { ChangeType = 1 }.ChangeTypeName);
            // A change type with no name falls back to the number as text, here "9".
            Assert.Equal("9", new ExpandClueLogEntity { ChangeType = 9 }.ChangeTypeName);
            Assert.Equal("已签订", new ExpandClueEntity { ContractState = 1 }.ContractStateName);
        }
    }
}
