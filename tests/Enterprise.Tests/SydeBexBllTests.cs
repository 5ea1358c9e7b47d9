using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.BLL.OA;
using SydeBex.BLL.PropertyManagement.CallCenter;
using SydeBex.Entity.PropertyManagement.CallCenter;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>018, folder BLL: instant messages, call-centre sync, parking lists, reports, meter readings and door locks, each up to its database or device call.</summary>
    public class SydeBexBllTests
    {
        public SydeBexBllTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void TimeMessageReachesItsTableAndReportsTheFailedConnection()
        {
            TimeMessage message = new TimeMessage { MessageID = 12, PageIndex = 0, PageSize = 10, IsRead = 0 };
            Assert.Equal(COSystemLib.DataSource.FailureCode, message.SetWake().Code);
            Assert.Equal(COSystemLib.DataSource.FailureCode, message.SetAllWake().Code);
            Assert.Empty(message.GetPagingList());
        }

        [Fact]
        public void CallLogSyncStopsAtTheFailedInsertOfItsFirstBatch()
        {
            List<TCallLogEntity> list = new List<TCallLogEntity>
            {
                new TCallLogEntity { Cl_ID = 1, Cl_PhoneNum = "010'1", Cl_CallTime = new DateTime(9999, 1, 1) }
            };
            Assert.Equal(COSystemLib.DataSource.FailureCode, new CallInOut().SyncTCallLog(list).Code);
        }

        [Fact]
        public void CallLogSyncOfNoRowsStillRunsTheSyncProcedure()
        {
            Assert.Equal(COSystemLib.DataSource.FailureCode, new CallInOut().SyncTCallLog(new List<TCallLogEntity>()).Code);
        }

        [Fact]
        public void ParkingIdListIsEmptyWhenTheDatabaseCannotBeRead()
        {
            Assert.Empty(new Parking().GetIDList(new SydeBex.EntityCondition.GetListByQueryE()));
        }

        [Fact]
<<<<<<< HEAD
        public void InspectCompletionReportAnswersNoDataWhenItsProcedureGivesNoRows()
        {
            SydeBex.Entity.Report.QueryE query = new SydeBex.Entity.Report.QueryE(3, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
            Assert.Equal("-901", new Report().GetInspectCompRate(query).NWRespCode);
        }

        [Fact]
        public void MeterDegreeListIsEmptyWhenTheHouseMetersCannotBeRead()
        {
            var rd = new EquipMeter().EquipGetListRespDataDegree("", 5);
            Assert.Equal("0000", rd.NWRespCode);
            Assert.Empty(rd.Record);
        }

        [Fact]
        public void LockPasswordChangeIsRefusedWithoutANewPassword()
        {
            SydeBex.Entity.Lock.HomeQueryEntity q = new SydeBex.Entity.Lock.HomeQueryEntity { MobilePhone = "13800000000", PassWord = "old" };
            Exception ex = Assert.Throws<Exception>(() => new SydeBex.BLL.Lock.LockBll().ModifyPassword(q));
            Assert.Equal("新密码不能为空", ex.Message);
=======
        public void InspectPhotoSaveReachesItsProcedureAndReportsTheFailedConnection()
        {
            SydeBex.Entity.FileE file = new SydeBex.Entity.FileE { FileName = "a.jpg", Url = "upload/PDAPhoto/a.jpg", FileSize = 3 };
            Assert.Equal(COSystemLib.DataSource.FailureCode, new File().Save(file, 1, 7, "g", 0).Code);
        }

        [Fact]
        public void TaskFromAnotherSystemIsRefusedWhenItsHandlerCannotBeLookedUp()
        {
            TaskEntity task = new TaskEntity { Title = "t", DealAccount = "u1", DealUrl = "http://127.0.0.1/t" };
            Assert.Equal("-301", new TasksIntegration().AddTask(task).NWRespCode);
        }

        [Fact]
        public void ProjectsOfTheUserAreEmptyWhenTheRightsCannotBeRead()
        {
            Assert.Empty(new SydeBex.BLL.SystemBase.SystemProject().GetProjectRight());
>>>>>>> part-h018oa
        }
    }
}
