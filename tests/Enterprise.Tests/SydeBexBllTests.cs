/*
 * Runs business-layer classes of the SydeBex library against a database that cannot be reached.
 * Each test asserts on the answer given once the first database or device call fails, or on a
 * check that refuses the input. The constructor sets SysConfig.ConnectionString to loopback port 1
 * with a one-second timeout for every test. Answers come in several shapes: a ReturnCode compared
 * with DataSource.FailureCode, response objects carrying NWRespCode strings, empty lists, and
 * exceptions whose message must match exactly.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.BLL.OA;
using SydeBex.Entity.OA;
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
            // Asks for message 12, first page of 10, unread. SetWake and SetAllWake each give the
            // failure code, and the paged read gives an empty list.
            TimeMessage message = new TimeMessage { MessageID = 12, PageIndex = 0, PageSize = 10, IsRead = 0 };
            Assert.Equal(COSystemLib.DataSource.FailureCode, message.SetWake().Code);
            Assert.Equal(COSystemLib.DataSource.FailureCode, message.SetAllWake().Code);
            Assert.Empty(message.GetPagingList());
        }

        [Fact]
        public void EditUserInfoStopsAtTheProjectCheckWhenTheDatabaseFails()
        {
            // Sends a JSON array with one user. The outer Status stays 0 while the single row gets
            // Status -3 with the project-code message, so a failed project lookup is reported row
            // by row.
            UserResponse response = new SydeBex.BLL.OA.User().EditUserInfo("[{\"UserAccount\":\"u1\",\"UserName\":\"n1\",\"PrecinctID\":\"3\",\"RoleID\":\"7\"}]");
            Assert.Equal(0, response.Status);
            Assert.Equal(-3, response.ListData[0].Status);
            Assert.Equal("项目编码在ERP系统中不能完全匹配", response.ListData[0].Msg);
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
            // An empty list still gives the failure code, so the sync procedure is called even
            // with no rows to insert.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new CallInOut().SyncTCallLog(new List<TCallLogEntity>()).Code);
        }

        [Fact]
        public void ParkingIdListIsEmptyWhenTheDatabaseCannotBeRead()
        {
            Assert.Empty(new Parking().GetIDList(new SydeBex.EntityCondition.GetListByQueryE()));
        }

        [Fact]
        public void InspectCompletionReportAnswersNoDataWhenItsProcedureGivesNoRows()
        {
            SydeBex.Entity.Report.QueryE query = new SydeBex.Entity.Report.QueryE(3, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
            // Precinct 3 for March 2024; -901 is the answer for a procedure that yields no rows.
            Assert.Equal("-901", new Report().GetInspectCompRate(query).NWRespCode);
        }

        [Fact]
        public void MeterDegreeListIsEmptyWhenTheHouseMetersCannotBeRead()
        {
            // Answers success code 0000 with an empty record list when the meters cannot be read.
            var rd = new EquipMeter().EquipGetListRespDataDegree("", 5);
            Assert.Equal("0000", rd.NWRespCode);
            Assert.Empty(rd.Record);
        }

        [Fact]
        public void LockPasswordChangeIsRefusedWithoutANewPassword()
        {
            SydeBex.Entity.Lock.HomeQueryEntity q = new SydeBex.Entity.Lock.HomeQueryEntity { MobilePhone = "13800000000", PassWord = "old" };
            // A missing new password is refused with a plain Exception carrying the new-password
            // message.
            Exception ex = Assert.Throws<Exception>(() => new SydeBex.BLL.Lock.LockBll().ModifyPassword(q));
            Assert.Equal("新密码不能为空", ex.Message);
        }

        [Fact]
        public void InspectPhotoSaveReachesItsProcedureAndReportsTheFailedConnection()
        {
            SydeBex.Entity.FileE file = new SydeBex.Entity.FileE { FileName = "a.jpg", Url = "upload/PDAPhoto/a.jpg", FileSize = 3 };
            // Saving a photo with IDs 1 and 7 reaches the procedure and returns the failure code.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new File().Save(file, 1, 7, "g", 0).Code);
        }

        [Fact]
        public void TaskFromAnotherSystemIsRefusedWhenItsHandlerCannotBeLookedUp()
        {
            TaskEntity task = new TaskEntity { Title = "t", DealAccount = "u1", DealUrl = "http://127.0.0.1/t" };
            // Answers -301 when the handler account u1 cannot be looked up.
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
            // Overall state is 1 and successNumber is 0: the one problem is not stored. The single
            // failed entry holds P1, the problem's movingfloorid, at index 1.
            SydeBex.Entity.CRM.ServiceManagement.ResponseDataHD result = new SydeBex.BLL.CRM.ServiceManagement.ServiceRepair_HD().CreateService_HD(new List<SydeBex.Entity.CRM.ServiceManagement.MaintainGuarantee> { repair });
            Assert.Equal("1", result.state);
            Assert.Equal("0", result.successNumber);
            Assert.Equal("P1", Assert.Single(result.listFaildProblemDetail)[1]);
        }

        [Fact]
        public void RoomIdsAskedByTheJLServiceComeBackEmptyWhenNoPartitionCanBeRead()
        {
            // The service answers JSON text with State 0 and Count 0 when no partition can be
            // read.
            string answer = new ServerDemo.BELSALINApp.Service_JL().GetMYIDForJL("{\"BeginDate\":\"2020-01-01\"}");
            Assert.Contains("\"State\":\"0\"", answer);
            Assert.Contains("\"Count\":0", answer);
        }

        [Fact]
        public void MaterialApplyBillOfAnUnreadableStoreHouseIsRefused()
        {
            var answer = new SydeBex.BLL.StorageBll.MaterialApplyBuyBill().SaveMaterialApplyBill(new SydeBex.Entity.StorageEntity.MaterialApplyBuyBillInfoE { StoreHouseID = 3 }, 7);
            // Answers -100 with a message naming store-house ID 3.
            Assert.Equal("-100", answer.NWRespCode);
            Assert.Equal("仓库信息查询失败，仓库ID：3！", answer.NWErrMsg);
        }

        [Fact]
        public void HotentWriteOffApprovedAtTheEndTakesTheFormWithTheTask()
        {
            var call = new SydeBex.Entity.StoreHouse.Hotent.HotentEntity.AssetBFE
            {
                Task = new SydeBex.Entity.StoreHouse.Hotent.HotentEntity.M_Task { eventType = "EndEvent", actionName = "Agree", instId = "I9", taskId = "T9" },
                BoData = new SydeBex.Entity.StoreHouse.Hotent.HotentEntity.M_BoData_AssetBFE { assetBFEntity = new WyglClass.StoreHouse.Model.BPMAssetBFEntity { zcid = "12" } }
            };
            WyglClass.StoreHouse.Model.BPMAssetBFEntity model = null;
            // model goes in null and comes back filled through ref. An EndEvent with actionName
            // Agree gives ActionCode 2 and BPMType Hotent, instId and taskId become InstanceID and
            // TaskCode, zcid is copied from the form, and the answer code is 1000.
            var answer = new SydeBex.StoreHouse.Hotent.RequestDataAction().DoBPMAssetBFAction(call, ref model);
            Assert.Equal("1000", answer.NWRespCode);
            Assert.Equal(2, model.ActionCode);
            Assert.Equal("Hotent", model.BPMType);
            Assert.Equal("I9", model.InstanceID);
            Assert.Equal("T9", model.TaskCode);
            Assert.Equal("12", model.zcid);
        }

        [Fact]
        public void PrecinctHeadcountStopsAtAPrecinctThatCannotBeFound()
        {
            var query = new SydeBex.BLL.O2O.System.SystemBll.QueryCode8082 { PrecinctShortName = "东区", IsAll = 1 };
            // Answers 4000 with the precinct-not-found message when the precinct given by short
            // name cannot be read.
            var answer = new SydeBex.BLL.O2O.System.SystemBll().Bll8082(query);
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Equal("处理失败：该小区不存在！", answer.NWErrMsg);
        }

        [Fact]
        public void RegisterInfoShowsNoLimitsWhenTheCompanyRowCannotBeRead()
        {
            // When the company row cannot be read, the register shows -1 for both limits, the
            // largest DateTime as validity date and 0 projects in use.
            SydeBex.BLL.SystemBase.RegisterEntity info = SydeBex.BLL.SystemBase.Register.GetRegister();
            Assert.Equal("-1", info.MaxProject);
            Assert.Equal("-1", info.MaxAccount);
            Assert.Equal(DateTime.MaxValue.ToString("yyyy-MM-dd"), info.ValidityDate);
            Assert.Equal(0, info.UseProject);
        }

        [Fact]
        public void ServiceTransferToRealEstateStopsWhenTheOrderCannotBeRead()
        {
            SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE dto = new SydeBex.Entity.CRM.ServiceManagement.ServiceTransferE { servicesId = 5, serviceTypeId = 3, serviceTypeName = "户内->水电" };
            // Order 5 cannot be read, so the transfer throws with the order-not-found message.
            Exception ex = Assert.Throws<Exception>(() => new SydeBex.BLL.CRM.ServiceManagement.ServiceTransfer().SrTransferServicesById(dto));
            Assert.Equal("未找到相关工单", ex.Message);
        }
    }
}
