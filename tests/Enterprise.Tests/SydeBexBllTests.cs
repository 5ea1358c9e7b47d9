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
    /// <summary>018, folder BLL: instant messages, call-centre sync and parking lists, each up to its database call.</summary>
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
        }

        [Fact]
        public void RepairsFromTheInspectionAppCountEachProblemNotStoredAsFailed()
        {
            SydeBex.Entity.CRM.ServiceManagement.MaintainGuarantee repair = new SydeBex.Entity.CRM.ServiceManagement.MaintainGuarantee
            {
                fullname = "1-101",
                houseid = "H1",
                reportpsnid = "u1",
                lists = new List<SydeBex.Entity.CRM.ServiceManagement.MGProblem> { new SydeBex.Entity.CRM.ServiceManagement.MGProblem { movingfloorid = "P1" } }
            };
            SydeBex.Entity.CRM.ServiceManagement.ResponseDataHD result = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair_HD().CreateService_HD(new List<SydeBex.Entity.CRM.ServiceManagement.MaintainGuarantee> { repair });
            Assert.Equal("1", result.state);
            Assert.Equal("0", result.successNumber);
            Assert.Equal("P1", Assert.Single(result.listFaildProblemDetail)[1]);
        }

        [Fact]
        public void RoomIdsAskedByTheJLServiceComeBackEmptyWhenNoPartitionCanBeRead()
        {
            string answer = new ServerDemo.BELSALINApp.Service_JL().GetMYIDForJL("{\"BeginDate\":\"2020-01-01\"}");
            Assert.Contains("\"State\":\"0\"", answer);
            Assert.Contains("\"Count\":0", answer);
        }
    }
}
