/*
 * Checks the to-do calls of the BPM client library while every database call fails: reading a
 * user's list and its count, adding a task pushed in from another system, and sorting a list in
 * memory. The constructor points the shared SysConfig.ConnectionString at loopback port 1 with a
 * one-second timeout, and xUnit builds a new instance for each test, so every test starts with
 * that setting.
 */
using System;
using System.Collections;
using COSystemLib.Base;
using PrideNex.BPMGlobal;
using PrideNex.Client;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>PrideNex (the BPM client library): a user's to-do list and the to-dos other systems push in, against a database that cannot be reached.</summary>
    public class PrideNexTests
    {
        public PrideNexTests()
        {
            // SQL Server takes host,port here, and port 1 on loopback is the unreachable target,
            // so each open gives up after about a second.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void QueryMyTask_FailedConnection_GivesAnEmptyList()
        {
            NSBPMTaskListCollection tasks = new NSTask().QueryMyTask("admin");

            Assert.Empty(tasks);
        }

        [Fact]
        public void QueryMyTaskCount_FailedConnection_GivesZero()
        {
            Assert.Equal(0, new NSTask().QueryMyTaskCount("admin"));
        }

        [Fact]
        public void AddTask_FailedConnection_GivesTheConnectionError()
        {
            Hashtable task = new Hashtable();
            task.Add("Title", "报销审批");
            task.Add("DealAccount", "admin");
            // A null column value travels with the others, and the answer is still -999, so the
            // map is accepted and the failure comes from the database.
            task.Add("SerialNum", null);

            ReturnCode rc = new ThirdSystemTaskCollection().AddTask(task);

            Assert.Equal(-999, rc.Code);
        }

        [Fact]
        public void AddTask_NoColumns_IsRefused()
        {
            ReturnCode rc = new ThirdSystemTaskCollection().AddTask(new Hashtable());

            Assert.True(rc.Code < 0);
            // An empty map is refused with a negative code other than -999, so it is turned away
            // by a check of its own rather than by the failed connection.
            Assert.NotEqual(-999, rc.Code);
        }

        [Fact]
        public void Sort_ByTaskIDOrReceiveAt_PutsTheNewestFirst()
        {
            NSBPMTaskListCollection tasks = new NSBPMTaskListCollection();
            tasks.Add(new NSBPMTaskListItem { TaskID = 5, StepID = 1, ReceiveAt = new DateTime(2024, 3, 1) });
            tasks.Add(new NSBPMTaskListItem { TaskID = 9, StepID = 2, ReceiveAt = new DateTime(2024, 1, 1) });
            tasks.Add(new NSBPMTaskListItem { TaskID = 9, StepID = 7, ReceiveAt = new DateTime(2024, 2, 1) });

            // TaskID order puts both TaskID 9 rows before TaskID 5, and step 7 (February) comes
            // ahead of step 2 (January), giving 7, 2, 1.
            tasks.Sort(TaskOrderType.TaskID);
            Assert.Equal(new[] { 7, 2, 1 }, tasks.ConvertAll(t => t.StepID).ToArray());

            // ReceiveAt order is March (step 1), February (step 7), January (step 2), newest
            // first.
            tasks.Sort(TaskOrderType.ReceiveAt);
            Assert.Equal(new[] { 1, 7, 2 }, tasks.ConvertAll(t => t.StepID).ToArray());
        }
    }
}
