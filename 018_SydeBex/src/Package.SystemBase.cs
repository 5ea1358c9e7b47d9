/*
 * Handles one group of request types for a JSON package service. Each public method takes the
 * caller's user ID, a JSON payload and a permission flag, and turns the payload into a typed query
 * or entity with Json.NET. It then calls a business-layer class and writes the serialized
 * packresponse into Response. Most handlers wrap a list or a ReturnCode with GetResponseData,
 * while the customer-tracking, report and home-app handlers take a finished ResponseData from the
 * business call. Shared state is the partial class's packresponse, packrequest and Response
 * members. Most handlers save packresponse.Head in a local and write it back after setting Data;
 * the home-app handlers skip that step.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Authority;
using SydeBex.BLL;
using SydeBex.BLL.Assets;
using SydeBex.BLL.Lock;
using SydeBex.BLL.SystemBase;
using SydeBex.Entity;
using SydeBex.Entity.Assets;
using SydeBex.Entity.CustomerTrack;
using SydeBex.Entity.Lock;
using SydeBex.Entity.Report;
using SydeBex.Entity.Sales;
using SydeBex.Entity.System;
using SydeBex.EntityCondition;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using PackageHeadRonse = SydeBex.Head;
using SystemCompany = SydeBex.BLL.SystemBase.SystemCompany;
using SystemFile = SydeBex.BLL.SystemBase.SystemFile;
using SystemUsers = SydeBex.BLL.SystemBase.SystemUsers;

namespace SydeBex
{
	public partial class Package
	{
		/// <summary>
		/// Reads a department query from the payload and passes the caller's UserID along with it,
		/// so the result can depend on who asks as well as on the payload.
		/// </summary>
		public void GetSystemUsers_UnderlingByDeptID(long UserID, string DataJson, int specialPermission)
		{
			UserE_GetByDeptID userE_GetByDeptID = JsonConvert.DeserializeObject<UserE_GetByDeptID>(DataJson);
			List<UserE> byDeptID = new SystemUsers().GetUnderlingByDeptID(userE_GetByDeptID, UserID);
			// Keeps the Head reference read before Data is assigned; the same reference is written
			// back afterwards, so the serialized response carries this Head whatever the Data
			// assignment does.
			PackageHeadRonse packheadronse = packresponse.Head;
			// GetResponseData<UserE> wraps the list into the ResponseData shape that is serialized
			// below.
			ResponseData responseData = packresponse.Data = GetResponseData<UserE>(byDeptID);
			packresponse.Head = packheadronse;
			// Serializing the whole packresponse is the handler's only output; nothing is
			// returned, so callers read the result from Response.
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetSystemUsers_GetHouseID(long UserID, string DataJson, int specialPermission)
		{
			// The payload must match UserE_GetByHouseID; fields missing from the JSON keep their
			// default values after deserialization.
			UserE_GetByHouseID userE_GetByHouseID = JsonConvert.DeserializeObject<UserE_GetByHouseID>(DataJson);
			List<UserE> byHouseID = new SystemUsers().GetByHouseID(userE_GetByHouseID);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<UserE>(byHouseID);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetSystemUsers_GetByUserName(long UserID, string DataJson, int specialPermission)
		{
			// Here the payload is a whole UserE whose filled-in fields act as the search input; a
			// JSON literal null yields a null object that is passed on as is.
			UserE userE = JsonConvert.DeserializeObject<UserE>(DataJson);
			List<UserE> byUserName = new SystemUsers().GetByUserName(userE);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<UserE>(byUserName);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetSystemUsers_GetContactByUserName(long UserID, string DataJson, int specialPermission)
		{
			// Same input shape as the user-name search above; the two handlers differ only in
			// which SystemUsers method runs.
			UserE userE = JsonConvert.DeserializeObject<UserE>(DataJson);
			List<UserE> contactByUserName = new SystemUsers().GetContactByUserName(userE);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<UserE>(contactByUserName);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetSystemUsers_GetByUserID(long UserID, string DataJson, int specialPermission)
		{
			UserE_GetByUserID userE_GetByUserID = JsonConvert.DeserializeObject<UserE_GetByUserID>(DataJson);
			List<UserE> byUserID = new SystemUsers().GetByUserID(userE_GetByUserID);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<UserE>(byUserID);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void UpdateUserInfo(long UserID, string DataJson, int specialPermission)
		{
			UserE userE = JsonConvert.DeserializeObject<UserE>(DataJson);
			// The update outcome comes back as a ReturnCode rather than a list, so the non-generic
			// GetResponseData overload turns it into the response data.
			ReturnCode returnCode = new SystemUsers().UpdateUserInfo(userE);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void UpdateSysUserInfo(long UserID, string DataJson, int specialPermission)
		{
			UserE userE = JsonConvert.DeserializeObject<UserE>(DataJson);
			// Same input and response handling as UpdateUserInfo, but routed to UpdateUserInfo3 on
			// the business layer.
			ReturnCode returnCode = new SystemUsers().UpdateUserInfo3(userE);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void UploadHeadPic(long UserID, string DataJson, int specialPermission)
		{
			// The payload is not read; the upload call is given only the caller's UserID.
			UploadFileResultEntity obj = new SystemUsers().UploadHeadPic(UserID);
			PackageHeadRonse packheadronse = packresponse.Head;
			// The single result object is put into a one-element list so the generic
			// GetResponseData<object> can carry it like any list result.
			List<object> list = new List<object>();
			list.Add(obj);
			ResponseData responseData = packresponse.Data = GetResponseData<object>(list);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void UploadPhoto(long UserID, string DataJson, int specialPermission)
		{
			// Same one-element wrapping as UploadHeadPic, using the photo upload call instead.
			UploadFileResultEntity obj = new SystemUsers().UploadPhoto(UserID);
			PackageHeadRonse packheadronse = packresponse.Head;
			List<object> list = new List<object>();
			list.Add(obj);
			ResponseData responseData = packresponse.Data = GetResponseData<object>(list);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetNewVersion(long UserID, string DataJson, int specialPermission)
		{
			AppVersionQuery appVersionQuery = JsonConvert.DeserializeObject<AppVersionQuery>(DataJson);
			// AppVersion here and SystemArea below are called statically, with no business object
			// created for the request.
			List<AppVersionEntity> latestVersion = AppVersion.GetLatestVersion(appVersionQuery);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<AppVersionEntity>(latestVersion);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetWyglAppLogo(long UserID, string DataJson, int specialPermission)
		{
			// This initial ReturnCode is replaced by the out argument of GetWyglAppLogo before it
			// is read.
			ReturnCode returnCode = new ReturnCode();
			// The call ignores DataJson and reports its status through returnCode, which the
			// two-argument GetResponseData overload puts beside the logo list.
			List<CompanyE_WyglLogo> wyglAppLogo = new SystemCompany().GetWyglAppLogo(out returnCode);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<CompanyE_WyglLogo>(wyglAppLogo, returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetCityArea(long UserID, string DataJson, int specialPermission)
		{
			SystemAreaQuery systemAreaQuery = JsonConvert.DeserializeObject<SystemAreaQuery>(DataJson);
			List<SystemAreaEntity> cityArea = SystemArea.GetCityArea(systemAreaQuery);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<SystemAreaEntity>(cityArea);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemGetDepartmentList(long UserID, string DataJson, int specialPermission)
		{
			// The payload deserializes straight into the Department business class, whose own
			// fields then drive GetByParentId; no separate query type is used.
			Department department = JsonConvert.DeserializeObject<Department>(DataJson);
			List<DepartmentE> byParentId = department.GetByParentId();
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<DepartmentE>(byParentId);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemGetFileInfoList(long UserID, string DataJson, int specialPermission)
		{
			// As with Department, the JSON fills a SystemFile instance that is both the query and
			// the object doing the work.
			SystemFile systemFile = JsonConvert.DeserializeObject<SystemFile>(DataJson);
			List<SystemFileE> byFileID = systemFile.GetByFileID();
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<SystemFileE>(byFileID);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemFileClearByFileID(long UserID, string DataJson, int specialPermission)
		{
			SystemFile systemFile = JsonConvert.DeserializeObject<SystemFile>(DataJson);
			// The instance passes itself as the argument and adds the caller's UserID, whereas
			// ClearByID below takes the instance alone.
			ReturnCode returnCode = systemFile.ClearByFileID(systemFile, UserID);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemFileClearByID(long UserID, string DataJson, int specialPermission)
		{
			SystemFile systemFile = JsonConvert.DeserializeObject<SystemFile>(DataJson);
			ReturnCode returnCode = systemFile.ClearByID(systemFile);
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemCustomerHouseSearch(long UserID, string DataJson, int specialPermission)
		{
			CustomerHouseSearch customerHouseSearch = JsonConvert.DeserializeObject<CustomerHouseSearch>(DataJson);
			// CustomerHouseSearch carries its own criteria from the JSON, so Search takes no
			// arguments.
			List<CustomerHouseE> list = customerHouseSearch.Search();
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<CustomerHouseE>(list);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SystemGetParamValueList(long UserID, string DataJson, int specialPermission)
		{
			ParamValue paramValue = JsonConvert.DeserializeObject<ParamValue>(DataJson);
			List<ParamValueE> paramValueListByTypeID = paramValue.GetParamValueListByTypeID();
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<ParamValueE>(paramValueListByTypeID);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void ReadAllPushMessage(long UserID, string DataJson, int specialPermission)
		{
			PushMessage pushMessage = JsonConvert.DeserializeObject<PushMessage>(DataJson);
			// Marks messages read using only what the JSON put into the PushMessage instance; the
			// caller's UserID is not passed in.
			ReturnCode returnCode = pushMessage.ReadAllPushMessage();
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetDefaultPrecinct(long UserID, string DataJson, int specialPermission)
		{
			// The default precinct comes back as one PrecinctE, wrapped in a one-element list like
			// the upload results.
			PrecinctE userDefaultPrecinct = new SystemUsers().GetUserDefaultPrecinct();
			PackageHeadRonse packheadronse = packresponse.Head;
			List<object> list = new List<object>();
			list.Add(userDefaultPrecinct);
			ResponseData responseData = packresponse.Data = GetResponseData<object>(list);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SetDefaultPrecinct(long UserID, string DataJson, int specialPermission)
		{
			// A JSON null here leaves precinctE null, and the PrecinctID access below then throws
			// NullReferenceException.
			PrecinctE precinctE = JsonConvert.DeserializeObject<PrecinctE>(DataJson);
			// The precinct is stored as a user setting under the fixed key Default_Precinct, with
			// the ID turned into text by ToString; for example, a numeric ID of 1024 is saved as
			// "1024".
			ReturnCode returnCode = new SystemUserSetting().Set("Default_Precinct", precinctE.PrecinctID.ToString());
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetNow(long UserID, string DataJson, int specialPermission)
		{
			// Format comes from the client: a null or empty Format gives the general date and time
			// pattern, and an invalid pattern makes ToString throw FormatException.
			DateFormatE dateFormatE = JsonConvert.DeserializeObject<DateFormatE>(DataJson);
			List<string> list = new List<string>();
			// DateTime.Now is the server's local clock, so the client receives server time in its
			// requested pattern as a one-element string list.
			list.Add(DateTime.Now.ToString(dateFormatE.Format));
			ResponseData responseData = packresponse.Data = GetResponseData<string>(list);
			// Unlike the other handlers, Head is read here after Data is assigned; the same
			// reference is still written straight back.
			PackageHeadRonse packheadronse = packresponse.Head;
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetAuthority(long UserID, string DataJson, int specialPermission)
		{
			// Only MenuID of the payload is used; the object AuthorityFactory.Create builds for
			// that menu is returned as a single list element.
			MenuEntitycs menuEntitycs = JsonConvert.DeserializeObject<MenuEntitycs>(DataJson);
			var otherData = AuthorityFactory.Create(menuEntitycs.MenuID);
			PackageHeadRonse packheadronse = packresponse.Head;
			List<object> list = new List<object>();
			list.Add(otherData);
			ResponseData responseData = packresponse.Data = GetResponseData<object>(list);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void QueryCustomerInfo(long UserID, string DataJson, int specialPermission)
		{
			// The customer-tracking handlers get a ResponseData straight from CustomerTrack, so no
			// GetResponseData wrapping happens. Payload fields are passed positionally and must
			// stay in the order the CustomerTrack method declares.
			CustomerTrack customerTrack = new CustomerTrack();
			CustomerClueQueryEntity customerClueQueryEntity = JsonConvert.DeserializeObject<CustomerClueQueryEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// UserID goes first, followed by the query's precinct, customer, broker, consultant
			// and source fields.
			ResponseData responseData = packresponse.Data = customerTrack.QueryCustomerInfo(UserID, customerClueQueryEntity.PrecinctID, customerClueQueryEntity.CustomerID, customerClueQueryEntity.CustomerName, customerClueQueryEntity.MobilePhone1, customerClueQueryEntity.BrokerID, customerClueQueryEntity.BrokerName, customerClueQueryEntity.ConsultantID, customerClueQueryEntity.SourceType);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void QueryFollowInfo(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			CustomerTrackQueryEntity customerTrackQueryEntity = JsonConvert.DeserializeObject<CustomerTrackQueryEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// The visit date range is passed as two separate bounds, BeginVisiteDate and
			// EndVisiteDate, after the free-text Key.
			ResponseData responseData = packresponse.Data = customerTrack.QueryFollowInfo(UserID, customerTrackQueryEntity.ClueID, customerTrackQueryEntity.CustomerID, customerTrackQueryEntity.PrecinctID, customerTrackQueryEntity.Key, customerTrackQueryEntity.BeginVisiteDate, customerTrackQueryEntity.EndVisiteDate);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void AddCustomerInfo(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			CustomerClueEntity customerClueEntity = JsonConvert.DeserializeObject<CustomerClueEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// A new customer record is built from individual payload fields, again in the
			// positional order AddCustomerInfo declares.
			ResponseData responseData = packresponse.Data = customerTrack.AddCustomerInfo(UserID, customerClueEntity.PrecinctID, customerClueEntity.CustomerName, customerClueEntity.Sex, customerClueEntity.Age, customerClueEntity.MobilePhone1, customerClueEntity.MobilePhone2, customerClueEntity.CustomerHPhone, customerClueEntity.FirstCTime, customerClueEntity.Intention);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void AddFollow(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			CustomerTrackEntity customerTrackEntity = JsonConvert.DeserializeObject<CustomerTrackEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// Two user IDs reach AddFollow: one from the request context (UserID) and one from the
			// JSON (ReceptionUserID).
			ResponseData responseData = packresponse.Data = customerTrack.AddFollow(UserID, customerTrackEntity.ReceptionUserID, customerTrackEntity.TrackID, customerTrackEntity.ClueID, customerTrackEntity.PrecinctID, customerTrackEntity.CTime, customerTrackEntity.FolType, customerTrackEntity.FolContent, customerTrackEntity.NextDate, customerTrackEntity.State);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void AddCallInfo(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			CallInOutEntity callInOutEntity = JsonConvert.DeserializeObject<CallInOutEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// Call timing is passed as three separate values: call time, pick-up time and end
			// time.
			ResponseData responseData = packresponse.Data = customerTrack.AddCallInfo(UserID, callInOutEntity.ClueID, callInOutEntity.CallTime, callInOutEntity.PickUpTime, callInOutEntity.EndTime, callInOutEntity.CallType, callInOutEntity.PhoneNumber, callInOutEntity.RecordFile);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void SendMsg(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			MessageSendEntity messageSendEntity = JsonConvert.DeserializeObject<MessageSendEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// Unlike the add and query-info calls, SendMsg is not given the caller's UserID.
			ResponseData responseData = packresponse.Data = customerTrack.SendMsg(messageSendEntity.CustomerID, messageSendEntity.MsgPhone, messageSendEntity.MsgContent);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void QueryPrecinctByUserId(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			ShowCompanyQuery showCompanyQuery = JsonConvert.DeserializeObject<ShowCompanyQuery>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// ShowCompany is the only payload field used; the precinct list is requested for the
			// calling UserID.
			ResponseData responseData = packresponse.Data = customerTrack.QueryPrecinctByUserId(UserID, showCompanyQuery.ShowCompany);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void QueryCallInOut(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			CallInOutEntity callInOutEntity = JsonConvert.DeserializeObject<CallInOutEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// The lookup takes record ID and phone number from the payload and is passed the
			// caller's UserID as well.
			ResponseData responseData = packresponse.Data = customerTrack.QueryCallInOut(UserID, callInOutEntity.ID, callInOutEntity.PhoneNumber);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void QuerySendMsg(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			MessageSendEntity messageSendEntity = JsonConvert.DeserializeObject<MessageSendEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// The message lookup takes ID, customer and phone from the payload and no UserID.
			ResponseData responseData = packresponse.Data = customerTrack.QuerySendMsg(messageSendEntity.ID, messageSendEntity.CustomerID, messageSendEntity.MsgPhone);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetVersion(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			VersionEntity versionEntity = JsonConvert.DeserializeObject<VersionEntity>(DataJson);
			// When the client sends no software name, a fixed default name is used, so a request
			// carrying only VersionName still passes a name to GetVersion.
			if (string.IsNullOrEmpty(versionEntity.SoftName))
			{
				versionEntity.SoftName = "USB电话客户辅助管理系统";
			}
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = customerTrack.GetVersion(versionEntity.SoftName, versionEntity.VersionName);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetVersionFiles(long UserID, string DataJson, int specialPermission)
		{
			CustomerTrack customerTrack = new CustomerTrack();
			VersionEntity versionEntity = JsonConvert.DeserializeObject<VersionEntity>(DataJson);
			DataTable dt = new DataTable();
			// VersionID is converted through its string form and parsed; anything not parseable as
			// a long leaves versionID at 0, so the query then asks for version ID 0.
			long versionID = 0;
			long.TryParse(Convert.ToString(versionEntity.VersionID), out versionID);
			// The SQL first loads a base web URL from System_ParamValue by a fixed type ID. It
			// then joins System_File to System_Version on FileID, converted to varchar to match,
			// and prefixes each file URL with that base and a slash, so base B and URL files/a.zip
			// give B/files/a.zip. Rows come highest file ID first.
			DataSource.Query(" \r\n                    declare @WebUrl varchar(1000)\r\n                    select @WebUrl=ParamValue from System_ParamValue where ParamTypeID='9010055010'\r\n                    select  a.FileName,@WebUrl+'/'+a.URL as URL,a.FileID from System_File a join System_Version b on a.FileID=convert(varchar(20),b.FileID) \r\n                    where  b.ID=" + versionID + " order by a.ID desc ", null, dt);
			ResponseData responseData = new ResponseData();
			// Record starts as an empty list, so when no file rows match, the client receives an
			// empty record list instead of null.
			responseData.Record = new List<object>();
			List<string> list = new List<string>();
			// dt cannot be null here because it was created above; the row count is the check that
			// matters.
			if (dt != null && dt.Rows.Count > 0)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					// CNullToStr turns each URL cell into a string, so database nulls are handled
					// by that helper rather than by a cast.
					list.Add(PublicFuction.CNullToStr(dt.Rows[i]["URL"]));
				}
				// All URLs go into a single VersionEntity's LsFile, so the record list holds one
				// item however many files match; for example, three rows give one record with
				// three URLs.
				VersionEntity versionEntity2 = new VersionEntity();
				versionEntity2.LsFile = list;
				responseData.Record.Add(versionEntity2);
			}
			PackageHeadRonse packheadronse = packresponse.Head;
			// The hand-built ResponseData is assigned directly; GetResponseData is not used in
			// this handler.
			packresponse.Data = responseData;
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetProjectCode(long UserID, string DataJson, int specialPermission)
		{
			Common common = new Common();
			QueryEntity queryEntity = JsonConvert.DeserializeObject<QueryEntity>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// Only Phone is used from the query; Common returns the finished ResponseData.
			ResponseData responseData = packresponse.Data = common.GetProjectCode(queryEntity.Phone);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InventoryGetByQuery(long UserID, string DataJson, int specialPermission)
		{
			GetListByQueryE getListByQueryE = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
			List<InventoryE> byQuery = new Inventory().GetByQuery(getListByQueryE);
			// Assigns the parsed query to packrequest.Data after the business call has run,
			// replacing what the request package held for Data.
			packrequest.Data = getListByQueryE;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<InventoryE>(byQuery);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InventoryDetailGetIDList(long UserID, string DataJson, int specialPermission)
		{
			GetListByQueryE getListByQueryE = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
			List<IDEntity> iDList = new InventoryDetail().GetIDList(getListByQueryE);
			// Same packrequest assignment as above, again after the query has run.
			packrequest.Data = getListByQueryE;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<IDEntity>(iDList);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InventoryDetailGetByQuery(long UserID, string DataJson, int specialPermission)
		{
			GetListByQueryE getListByQueryE = JsonConvert.DeserializeObject<GetListByQueryE>(DataJson);
			List<InventoryDetailE> byQuery = new InventoryDetail().GetByQuery(getListByQueryE);
			packrequest.Data = getListByQueryE;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<InventoryDetailE>(byQuery);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InventoryDetailSave(long UserID, string DataJson, int specialPermission)
		{
			// The payload is a JSON array of InventoryDetailE; the whole list is saved in one call
			// and one ReturnCode comes back for it.
			List<InventoryDetailE> list = JsonConvert.DeserializeObject<List<InventoryDetailE>>(DataJson);
			ReturnCode returnCode = new InventoryDetail().Save(list);
			packrequest.Data = list;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData(returnCode);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InventoryChange(long UserID, string DataJson, int specialPermission)
		{
			InventoryDetailE inventoryDetailE = JsonConvert.DeserializeObject<InventoryDetailE>(DataJson);
			// Only the ID of the posted detail is used to fetch its change list.
			List<InventoryChangeE> changeList = new InventoryDetail().GetChangeList(inventoryDetailE.ID);
			packrequest.Data = inventoryDetailE;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<InventoryChangeE>(changeList);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void AssetInventory(long UserID, string DataJson, int specialPermission)
		{
			InventoryDetailE inventoryDetailE = JsonConvert.DeserializeObject<InventoryDetailE>(DataJson);
			// As above, only the detail ID drives the lookup; the rest of the posted entity is
			// kept in packrequest.
			List<InventoryDetailE> assetInventory = new InventoryDetail().GetAssetInventory(inventoryDetailE.ID);
			packrequest.Data = inventoryDetailE;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<InventoryDetailE>(assetInventory);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void GetAreaAssetsInfo(long UserID, string DataJson, int specialPermission)
		{
			AreaAssets areaAssets = JsonConvert.DeserializeObject<AreaAssets>(DataJson);
			// Paging is handed to the business layer through pageIndex and pageSize, along with
			// house type and year; no paging is done here.
			List<AreaAssetsInfo> areaAssetsInfo = new InventoryDetail().GetAreaAssetsInfo(areaAssets.houseType, areaAssets.year, areaAssets.pageIndex, areaAssets.pageSize);
			packrequest.Data = areaAssets;
			PackageHeadRonse packheadronse = packresponse.Head;
			ResponseData responseData = packresponse.Data = GetResponseData<AreaAssetsInfo>(areaAssetsInfo);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InspectCompRate(long UserID, string DataJson, int specialPermission)
		{
			QueryE queryE = JsonConvert.DeserializeObject<QueryE>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			// Report handlers take the ResponseData from SydeBex.BLL.Report, written fully
			// qualified, with a new Report instance made per request.
			packresponse.Data = new SydeBex.BLL.Report().GetInspectCompRate(queryE);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void InspectBugRate(long UserID, string DataJson, int specialPermission)
		{
			QueryE queryE = JsonConvert.DeserializeObject<QueryE>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			packresponse.Data = new SydeBex.BLL.Report().GetInspectBugRate(queryE);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void RepairRate(long UserID, string DataJson, int specialPermission)
		{
			QueryE queryE = JsonConvert.DeserializeObject<QueryE>(DataJson);
			PackageHeadRonse packheadronse = packresponse.Head;
			packresponse.Data = new SydeBex.BLL.Report().GetRepaiRate(queryE);
			packresponse.Head = packheadronse;
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeAppLogin(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeQueryEntity homeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
			// The login result decides what follows: only NWRespCode "0000" counts as success and
			// triggers issuing the exchange ID.
			packresponse.Data = lockBll.Login(homeQueryEntity);
			if (packresponse.Data.NWRespCode == "0000")
			{
				Login login = new Login();
				// The exchange ID is generated from the caller's UserID and phone and written
				// straight into Head, so the serialized response carries it.
				packresponse.Head.NWExID = GetExID(UserID, homeQueryEntity.MobilePhone);
				// The token key joins UserID and phone with an underscore; for example, UserID 42
				// and phone 5550100 give "42_5550100".
				string tokenKey = UserID + "_" + homeQueryEntity.MobilePhone;
				// Both save calls read the ID back from Head, so the assignment above must come
				// first.
				SaveNWExID(tokenKey, packresponse.Head.NWExID, true);
				// PushClientID, HouseID and DeviceInfo come from the freshly created Login
				// instance, not from the home-app payload.
				login.MobileTokenKeySave(tokenKey, packresponse.Head.NWExID, login.PushClientID, login.HouseID, login.DeviceInfo);
			}
			// On a failed login the response is still serialized, carrying the business result and
			// no exchange ID set by this method.
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeAppRegister(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeQueryEntity homeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
			// The home-app handlers assign Data without saving and restoring Head; Register
			// returns the finished ResponseData.
			packresponse.Data = lockBll.Register(homeQueryEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeAppModifyPassword(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeQueryEntity homeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
			// The password change result is passed through unchanged, with no token handling as in
			// login.
			packresponse.Data = lockBll.ModifyPassword(homeQueryEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeAddFamily(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeAddEntity homeAddEntity = JsonConvert.DeserializeObject<HomeAddEntity>(DataJson);
			// Adding a family member uses its own HomeAddEntity shape rather than the shared
			// HomeQueryEntity.
			packresponse.Data = lockBll.HomeAddFamily(homeAddEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeQueryFamily(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeQueryEntity homeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
			packresponse.Data = lockBll.HomeQueryFamily(homeQueryEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeModifyUserInfo(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeModifyEntity homeModifyEntity = JsonConvert.DeserializeObject<HomeModifyEntity>(DataJson);
			// Modifications use HomeModifyEntity, while the matching query below reads with
			// HomeQueryEntity.
			packresponse.Data = lockBll.HomeModifyUserInfo(homeModifyEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}

		public void HomeQueryUserInfo(long UserID, string DataJson, int specialPermission)
		{
			LockBll lockBll = new LockBll();
			HomeQueryEntity homeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
			packresponse.Data = lockBll.HomeQueryUserInfo(homeQueryEntity);
			Response = JsonConvert.SerializeObject(packresponse);
		}
	}
}
