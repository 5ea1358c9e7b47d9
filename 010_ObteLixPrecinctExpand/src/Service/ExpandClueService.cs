/*
 * Reads and writes expand-clue records in the ProjectExpand_ExpandClue table and moves them
 * through their check and workflow steps. Saves and state changes run stored procedures or inline
 * SQL through the inherited DataSource, and most methods turn negative result codes into
 * user-facing Summary text. Update and Add also write the clue's project-property list and
 * period-record list through two other services, after the main row exists and its IDs are known.
 * Workflow hooks map a node to one of six task-ID columns: submit records the task ID, while
 * transfer can abort a running BPM task. Many writes stamp the current user from
 * SystemUsers.UserID, so a user context must be in place before calling.
 */
using System;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using static ObteLix.PrecinctExpand.Common.Enums;
using ObteLix.PrecinctExpand.Model;


namespace ObteLix.PrecinctExpand.Service
{
    /// <summary>
    /// Data-access service for expand clues; the table name set in the constructor is the one
    /// inherited NSDAOBase members work on, while every query shown here names its tables directly.
    /// </summary>
    public class ExpandClueService : NSDAOBase
    {
        public ExpandClueService()
        {
            // Sets the inherited TableName so base-class operations target the clue table.
            TableName = "ProjectExpand_ExpandClue";
        }

        /// <summary>
        /// Chooses between insert and update by the entity's ID: a positive ID means the row
        /// already exists, so ID 42 goes to Update, while 0 or a negative ID goes to Add, which
        /// fills in the new IDs.
        /// </summary>
        public ReturnCode Save(ExpandClueEntity entity)
        {
            if (entity.ID > 0)
            {
                return Update(entity);
            }
            else
            {
                return Add(entity);
            }
        }

        /// <summary>
        /// 更新拓展信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Update(ExpandClueEntity entity)
        {
            // The initial code 100 is overwritten by the procedure's result below; it only matters
            // if nothing else assigns rc.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();
            // The clue row is found by entity.ID; the project row is found by ProjectInfo.ID
            // further down, so both IDs must already be filled, as they are after Query or Add.
            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, entity.ID);
            // ProjectInfo and its CustomerInfo must both be non-null here, or building the
            // parameter list throws before any database work starts.
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, entity.ProjectInfo.CustomerInfo.ID);
            pl.addParameter("@OwnerMemberID", SqlDbType.BigInt, 0, entity.OwnerMemberID);

            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 100, entity.ProjectInfo.ProjectName);
            pl.addParameter("@ProvinceID", SqlDbType.BigInt, 0, entity.ProjectInfo.ProvinceID);
            pl.addParameter("@CityID", SqlDbType.BigInt, 0, entity.ProjectInfo.CityID);
            pl.addParameter("@DistrictID", SqlDbType.BigInt, 0, entity.ProjectInfo.DistrictID);
            pl.addParameter("@ProjectArea", SqlDbType.Decimal, 0, entity.ProjectInfo.ProjectArea);
            pl.addParameter("@PropertyType", SqlDbType.Int, 0, entity.ProjectInfo.PropertyType);
            pl.addParameter("@ProjectAddress", SqlDbType.NVarChar, 500, entity.ProjectInfo.ProjectAddress);
            pl.addParameter("@PropertyManageFee", SqlDbType.Decimal, 0, entity.ProjectInfo.PropertyManageFee);
            pl.addParameter("@ChargeArea", SqlDbType.Decimal, 0, entity.ProjectInfo.ChargeArea);
            pl.addParameter("@HouseCount", SqlDbType.Int, 0, entity.ProjectInfo.HouseCount);
            pl.addParameter("@SalesAvgPrice", SqlDbType.Decimal, 0, entity.ProjectInfo.SalesAvgPrice);
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, entity.ProjectInfo.ID);
            pl.addParameter("@ClueFrom", SqlDbType.VarChar, 100, entity.ClueFrom);
            pl.addParameter("@ClueProviderUserID", SqlDbType.BigInt, 0, entity.ClueProviderUserID);
            pl.addParameter("@ClueProviderName", SqlDbType.NVarChar, 50, entity.ClueProviderName);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, entity.ContractType);
            pl.addParameter("@MainTalkUserID", SqlDbType.BigInt, 0, entity.MainTalkUserID);
            pl.addParameter("@TakeOverDepartID", SqlDbType.VarChar, 16, entity.TakeOverDepartID);
            pl.addParameter("@IsNeedBid", SqlDbType.Int, 0, entity.IsNeedBid);
            // The Remark size follows the text's own length, so a 300-character remark is sent
            // with size 300 and a null remark is sent with size 0 instead of being cut to a fixed
            // width.
            pl.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            // The updater is always the logged-in user, not a value taken from the entity.
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@ProjectProgress", SqlDbType.VarChar, 100, entity.ProjectInfo.ProjectProgress);
            pl.addParameter("@ExpandPeriod", SqlDbType.Int, 0, entity.ProjectInfo.ExpandPeriod);

            DataTable dtInsertRes = new DataTable();

            // The procedure both validates and writes: a positive code means the clue and project
            // rows were updated, and negative codes report which check or write failed.
            rc = DataSource.RunProc("ProjectExpand_ExpandClue_Update", pl, dtInsertRes);

            if (rc.Code > 0)
            {
                // Child lists are written only after the main update succeeds, keyed by the
                // existing project ID and clue ID. A failed property save is returned; otherwise
                // the caller receives the period-record result.
                rc = new ProjectPropertyService().BatchSave(entity.ProjectInfo.ID, entity.ProjectInfo.ProjectPropertyList);
                ReturnCode rcPeriod = new ReriodRecordService().BatchSave(entity.ID, entity.ProjectInfo.ReriodRecordList);
                if (rc.Code > 0) rc = rcPeriod;

            }
            else
            {
                // Only needed for code -6, to turn the numeric contract type into its display name
                // for the message.
                COSystemLib.Ado.SystemParamValue sys = new COSystemLib.Ado.SystemParamValue();

                // Each known negative code gets a fixed message; any other code leaves whatever
                // Summary the procedure result already carried.
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "系统中已存在名称为：" + entity.ProjectInfo.ProjectName + "的项目"; break;
                    case -2:
                        rc.Summary = "已审核的项目不能更改'是否招投标'字段"; break;
                    case -3:
                        rc.Summary = "已审核的项目不能更改'合同类型'字段!"; break;
                    case -4:
                        rc.Summary = "更新项目基本信息失败!"; break;
                    case -5:
                        rc.Summary = "更新拓展信息失败!"; break;
                    case -6:
                        // 300503 is the same ParamTypeID that QueryByCondition joins to get
                        // ContractTypeName, so the message shows the name the lists display.
                        string contractTypeName = sys.getParamValueName("300503", entity.ContractType);
                        rc.Summary = "系统中已存在名称为：" + entity.ProjectInfo.ProjectName + "，合同类型为：" + contractTypeName + "的拓展信息"; break;

                }
            }

            return rc;
        }

        /// <summary>
        /// Inserts a clue and its project through one procedure, then writes back the new clue ID
        /// and project ID into the entity and saves the child lists under them.
        /// </summary>
        public ReturnCode Add(ExpandClueEntity entity)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;


            COSystemLib.Ado.SystemFile sys = new COSystemLib.Ado.SystemFile();


            // Fourteen new file IDs are taken before the insert, one for each attachment parameter
            // below, eight in the first group and six after the operator; each new clue gets its
            // own set.
            long ID1 = sys.getFileId();
            long ID2 = sys.getFileId();
            long ID3 = sys.getFileId();
            long ID4 = sys.getFileId();
            long ID5 = sys.getFileId();
            long ID6 = sys.getFileId();
            long ID7 = sys.getFileId();
            long ID8 = sys.getFileId();
            long ID9 = sys.getFileId();
            long ID10 = sys.getFileId();
            long ID11 = sys.getFileId();
            long ID12 = sys.getFileId();
            long ID13 = sys.getFileId();
            long ID14 = sys.getFileId();

            ParameterList pl = new ParameterList();

            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 100, entity.ProjectInfo.ProjectName);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, entity.ProjectInfo.CustomerInfo.ID);
            pl.addParameter("@OwnerMemberID", SqlDbType.BigInt, 0, entity.OwnerMemberID);
            pl.addParameter("@ProvinceID", SqlDbType.BigInt, 0, entity.ProjectInfo.ProvinceID);
            pl.addParameter("@CityID", SqlDbType.BigInt, 0, entity.ProjectInfo.CityID);
            pl.addParameter("@DistrictID", SqlDbType.BigInt, 0, entity.ProjectInfo.DistrictID);
            pl.addParameter("@ProjectArea", SqlDbType.Decimal, 0, entity.ProjectInfo.ProjectArea);
            pl.addParameter("@PropertyType", SqlDbType.Int, 0, entity.ProjectInfo.PropertyType);
            pl.addParameter("@ProjectAddress", SqlDbType.NVarChar, 500, entity.ProjectInfo.ProjectAddress);
            pl.addParameter("@PropertyManageFee", SqlDbType.Decimal, 0, entity.ProjectInfo.PropertyManageFee);
            pl.addParameter("@ChargeArea", SqlDbType.Decimal, 0, entity.ProjectInfo.ChargeArea);
            pl.addParameter("@HouseCount", SqlDbType.Int, 0, entity.ProjectInfo.HouseCount);
            pl.addParameter("@SalesAvgPrice", SqlDbType.Decimal, 0, entity.ProjectInfo.SalesAvgPrice);
            pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, entity.ProjectInfo.ID);
            pl.addParameter("@ClueFrom", SqlDbType.VarChar, 100, entity.ClueFrom);
            pl.addParameter("@ClueProviderUserID", SqlDbType.BigInt, 0, entity.ClueProviderUserID);
            pl.addParameter("@ClueProviderName", SqlDbType.NVarChar, 50, entity.ClueProviderName);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, entity.ContractType);
            pl.addParameter("@MainTalkUserID", SqlDbType.BigInt, 0, entity.MainTalkUserID);
            pl.addParameter("@TakeOverDepartID", SqlDbType.VarChar, 16, entity.TakeOverDepartID);
            pl.addParameter("@IsNeedBid", SqlDbType.Int, 0, entity.IsNeedBid);
            pl.addParameter("@ExpandPeriod", SqlDbType.Int, 0, entity.ProjectInfo.ExpandPeriod);
            // Same variable sizing as in Update: the declared size is the remark's length, or 0
            // when it is null.
            pl.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);

            // 附件
            pl.addParameter("@TalkPrepareFileID", SqlDbType.BigInt, 0, ID1);
            pl.addParameter("@ServicePlanFileID", SqlDbType.BigInt, 0, ID2);
            pl.addParameter("@IntentProtocolFileID", SqlDbType.BigInt, 0, ID3);
            pl.addParameter("@BidStartMeetingFileID", SqlDbType.BigInt, 0, ID4);
            pl.addParameter("@ContractFileID", SqlDbType.BigInt, 0, ID5);
            pl.addParameter("@BidFinishMeetingFileID", SqlDbType.BigInt, 0, ID6);
            pl.addParameter("@ContractArchiveFileID", SqlDbType.BigInt, 0, ID7);
            pl.addParameter("@SupplyProtocolFileID", SqlDbType.BigInt, 0, ID8);

            // 操作人
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@ProjectProgress", SqlDbType.VarChar, 100, entity.ProjectInfo.ProjectProgress);
            // Unlike the fourteen attachment slots, the project image ID comes from the entity as
            // supplied and is not newly allocated.
            pl.addParameter("@ProjectImgFileID", SqlDbType.BigInt, 0, entity.ProjectInfo.ProjectImgFileID);
            pl.addParameter("@TackOverFileID", SqlDbType.BigInt, 0, ID9);
            pl.addParameter("@AgreementFileID", SqlDbType.BigInt, 0, ID10);
            pl.addParameter("@ProtocolFileID", SqlDbType.BigInt, 0, ID11);
            pl.addParameter("@BidFileID", SqlDbType.BigInt, 0, ID12);
            pl.addParameter("@SupplyFileID", SqlDbType.BigInt, 0, ID13);
            pl.addParameter("@ReviewFileID", SqlDbType.BigInt, 0, ID14);

            DataTable dtInsertRes = new DataTable();

            // On success the procedure returns the new IDs in dtInsertRes, read just below.
            rc = DataSource.RunProc("ProjectExpand_ExpandClue_Add", pl, dtInsertRes);

            if (rc.Code > 0)
            {
                // 创建项目成功
                if (dtInsertRes.Rows.Count > 0)
                {
                    // The entity is changed in place, so the caller sees the new IDs; they are set
                    // before BatchSave because the child rows are keyed by them.
                    entity.ID = PublicFuction.CNullToInt64(dtInsertRes.Rows[0]["ID"]);
                    entity.ProjectInfo.ID = PublicFuction.CNullToInt64(dtInsertRes.Rows[0]["ProjectID"]);

                    // A failed property save is returned; otherwise the caller receives the
                    // period-record result.
                    rc = new ProjectPropertyService().BatchSave(entity.ProjectInfo.ID, entity.ProjectInfo.ProjectPropertyList);
                    ReturnCode rcPeriod = new ReriodRecordService().BatchSave(entity.ID, entity.ProjectInfo.ReriodRecordList);
                    if (rc.Code > 0) rc = rcPeriod;
                }
            }
            else
            {
                // Add's codes differ from Update's: here -2 is the duplicate name plus contract
                // type case that Update reports as -6, and -5 means the current user is not in any
                // expand group.
                COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();

                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "系统中已存在名称为：" + entity.ProjectInfo.ProjectName + "的项目"; break;
                    case -2:
                        string contractTypeName = paramValue.getParamValueName("300503", entity.ContractType);
                        rc.Summary = "系统中已存在名称为：" + entity.ProjectInfo.ProjectName + "，合同类型为：" + contractTypeName + "的拓展信息"; break;
                    case -3:
                        rc.Summary = "创建项目基本信息失败!"; break;
                    case -4:
                        rc.Summary = "创建拓展线索失败!"; break;
                    case -5:
                        rc.Summary = "您当前不属于任何拓展组!"; break;

                }
            }

            return rc;

        }

        /// <summary>
        /// Loads one clue by ID through the shared joined query; returns null when no row matches,
        /// and the first row otherwise.
        /// </summary>
        public ExpandClueEntity Query(long ID)
        {
            // The condition is appended after "where 1=1", which is why it starts with "and"; no
            // parameters are needed because the ID is part of the text.
            NSList<ExpandClueEntity> listEntity = QueryByCondition(" and pc.ID=" + ID, null);
            if (listEntity != null && listEntity.Count > 0) return listEntity[0];
            else
                return null;
        }

        /// <summary>
        /// Deletion is left to the procedure, which also receives the current user as the operator;
        /// its result code is returned unchanged, with no Summary added.
        /// </summary>
        public ReturnCode Delete(long ID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            rc = DataSource.RunProc("ProjectExpand_ExpandClue_Delete", pl);

            return rc;
        }

        /// <summary>
        /// Runs the fixed joined select plus the caller's condition and builds each clue with a
        /// nested ProjectEntity and CustomerEntity filled from the joined columns.
        /// </summary>
        private NSList<ExpandClueEntity> QueryByCondition(string condition, ParameterList param)
        {
            // All joins are left joins, so a clue still appears when its project, group member,
            // customer, user, department or node row is missing; the lookup columns then come back
            // NULL.
            string strSql = @"
                select pc.*,p.ProjectName,p.PropertyType,pvPropertyType.ParamValueName as PropertyTypeName,
				pvExpandPeriod.ParamValueName as ExpandPeriodName,
                ci.CustomerName,p.ProjectImgFileID,				
				pvContractType.ParamValueName as ContractTypeName,
				uMainTalk.UserName as MainTalkUserName,
				pvClueState.ParamValueName as ClueStateName,
				p.ChargeArea,p.CityID,p.DistrictID,p.CustomerID,
				p.HouseCount,p.ProjectAddress,p.ProjectArea,
				p.PropertyManageFee,p.ProvinceID,p.SalesAvgPrice,
                p.ProjectProgress,pc.ExpandPeriod,
				uCreate.UserName as CreateUserName,
                dTakeOver.DepartmentName as TakeOverDepartName,
                nw.NodeWorkName as CurrNodeWorkName,
                eg.GroupName + '-' + uOwnerMember.UserName OwnerMemberName,
                egm.MemberUserID as OwnerMemberUserID	
				from ProjectExpand_ExpandClue pc
					left join ProjectExpand_ProjectInfo p on pc.ProjectID = p.ID
					left join ProjectExpand_ExpandGroup_Member egm on pc.OwnerMemberID = egm.ID
					left join ProjectExpand_ExpandGroup eg on eg.ID = egm.ExpandGroupID
					left join System_ParamValue pvExpandPeriod on pvExpandPeriod.ParamValue = pc.ExpandPeriod and pvExpandPeriod.ParamTypeID=300504
					left join ProjectExpand_CustomerInfo ci on ci.ID = pc.CustomerID
					left join System_ParamValue pvContractType on pvContractType.ParamValue = pc.ContractType and pvContractType.ParamTypeID=300503
					left join System_ParamValue pvPropertyType on pvPropertyType.ParamValue = p.PropertyType and pvPropertyType.ParamTypeID=30150510
					left join System_Users uMainTalk on uMainTalk.UserID =pc.MainTalkUserID
					left join System_Users uCreate on uCreate.UserID =pc.CreateUserID
					left join System_ParamValue pvClueState on pvClueState.ParamValue = pc.ClueState and pvClueState.ParamTypeID=300507
					left join System_Department dTakeOver on dTakeOver.DepartmentID = pc.TakeOverDepartID 
					left join ProjectExpand_ExpandClue_NodeWork nw on nw.ExpandClueID = pc.ID and nw.ID = pc.CurrNodeWorkID 
                    left join System_Users uOwnerMember on egm.MemberUserID = uOwnerMember.UserID
                where 1=1
            ";

            // The condition text is appended as is, so it must start with a SQL connector such as
            // " and ".
            strSql += condition;

            DataTable dt = new DataTable();

            DataSource.Query(strSql, param, dt);

            // The list is built straight from the table, and the loop below relies on row i of dt
            // matching entity[i].
            NSList<ExpandClueEntity> entity = new NSList<ExpandClueEntity>(dt);

            for (int i = 0; i < entity.Count; i++)
            {

                // Project fields are not mapped by NSList from pc.*, so they are copied from the
                // joined columns by hand; the CNullTo helpers are used for columns that can be
                // NULL after the left joins.
                ProjectEntity prInfo = new ProjectEntity();
                prInfo.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ProjectID"]);
                prInfo.ProjectName = PublicFuction.CNullToStr(dt.Rows[i]["ProjectName"]);
                prInfo.PropertyType = PublicFuction.CNullToInt(dt.Rows[i]["PropertyType"]);
                prInfo.PropertyTypeName = PublicFuction.CNullToStr(dt.Rows[i]["PropertyTypeName"]);
                prInfo.ChargeArea = PublicFuction.CNullToDec(dt.Rows[i]["ChargeArea"]);
                prInfo.CityID = PublicFuction.CNullToInt64(dt.Rows[i]["CityID"]);

                CustomerEntity customer = new CustomerEntity();
                customer.ID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                customer.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);

                prInfo.CustomerInfo = customer;

                prInfo.DistrictID = PublicFuction.CNullToInt64(dt.Rows[i]["DistrictID"]);
                prInfo.HouseCount = PublicFuction.CNullToInt(dt.Rows[i]["HouseCount"]);
                prInfo.ProjectAddress = PublicFuction.CNullToStr(dt.Rows[i]["ProjectAddress"]);
                prInfo.ProjectArea = PublicFuction.CNullToDec(dt.Rows[i]["ProjectArea"]);
                prInfo.PropertyManageFee = PublicFuction.CNullToDec(dt.Rows[i]["PropertyManageFee"]);
                prInfo.ProvinceID = PublicFuction.CNullToInt64(dt.Rows[i]["ProvinceID"]);
                prInfo.SalesAvgPrice = PublicFuction.CNullToDec(dt.Rows[i]["SalesAvgPrice"]);

                // ProjectProgress is read with ToString rather than a CNullTo helper; a DBNull
                // value gives an empty string.
                prInfo.ProjectProgress = dt.Rows[i]["ProjectProgress"].ToString();
                prInfo.ProjectImgFileID = PublicFuction.CNullToInt64(dt.Rows[i]["ProjectImgFileID"]);
                // ExpandPeriod is selected from the clue row (pc.ExpandPeriod) but stored on the
                // project object, matching where Add and Update read it from.
                prInfo.ExpandPeriod = PublicFuction.CNullToInt(dt.Rows[i]["ExpandPeriod"]);


                // 赋值

                entity[i].ProjectInfo = prInfo;

            }

            return entity;
        }

        /// <summary>
        /// Paged search through the search procedure; the returned list carries one page of clues
        /// plus the total match count in RecodeCount.
        /// </summary>
        public NSList<ExpandClueEntity> Query(int pageSize, int currentPage,
            string ProjectName,
            long CustomerID,
            long OwnerMemberID,
            int ContractType,
            long MainTalkUserID,
            string TakeOverDepartID,
            int IsNeedBid,
            int ClueState,
            int ExpandPeriod,
            int CurrNodeWorkID,
            int ContractState,
            long ClueCheckUserID,
            int AuditState,
            DateTime CreateDateTimeBegin,
            DateTime CreateDateTimeEnd,
            DateTime LastTrackDateTimeBegin,
            DateTime LastTrackDateTimeEnd,
            int ExpandGroupID,
            ENodeWorkIsToCheck NodeWorkIsToCheck,
            int PropertyType,
            int OrderBy,
            long auditUserID)
        {
            // currentPage counts from 0 and the indexes are 1-based and inclusive: pageSize 0
            // falls back to 20, so page 0 is rows 1 to 20 and page 2 with size 20 is rows 41 to
            // 60.
            if (pageSize == 0) pageSize = 20;
            int startNo = pageSize * (currentPage) + 1;
            int endNo = pageSize * (currentPage + 1);

            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 100, ProjectName);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@OwnerMemberID", SqlDbType.BigInt, 0, OwnerMemberID);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, ContractType);
            pl.addParameter("@MainTalkUserID", SqlDbType.BigInt, 0, MainTalkUserID);
            pl.addParameter("@TakeOverDepartID", SqlDbType.VarChar, 16, TakeOverDepartID);
            pl.addParameter("@IsNeedBid", SqlDbType.Int, 0, IsNeedBid);
            pl.addParameter("@ClueState", SqlDbType.Int, 0, ClueState);
            pl.addParameter("@ExpandPeriod", SqlDbType.Int, 0, ExpandPeriod);
            pl.addParameter("@CurrNodeWorkID", SqlDbType.Int, 0, CurrNodeWorkID);
            pl.addParameter("@ContractState", SqlDbType.Int, 0, ContractState);
            pl.addParameter("@AuditState", SqlDbType.Int, 0, AuditState);
            pl.addParameter("@ClueCheckUserID", SqlDbType.BigInt, 0, ClueCheckUserID);
            // Date filters are sent as text of up to 20 characters rather than as date parameters.
            pl.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 20, CreateDateTimeBegin.ToDateString());
            pl.addParameter("@CreateDateTimeEnd", SqlDbType.VarChar, 20, CreateDateTimeEnd.ToDateString());
            pl.addParameter("@LastTrackDateTimeBegin", SqlDbType.VarChar, 20, LastTrackDateTimeBegin.ToDateString());
            pl.addParameter("@LastTrackDateTimeEnd", SqlDbType.VarChar, 20, LastTrackDateTimeEnd.ToDateString());
            pl.addParameter("@ExpandGroupID", SqlDbType.BigInt, 0, ExpandGroupID);
            pl.addParameter("@PropertyType", SqlDbType.Int, 0, PropertyType);
            pl.addParameter("@NodeWorkIsToCheck", SqlDbType.Int, 0, (int)NodeWorkIsToCheck);
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, startNo);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, endNo);
            pl.addParameter("@OrderBy", SqlDbType.Int, 0, OrderBy);
            // @For is 0 here and 1 in the unpaged overload, which also sends no index bounds; the
            // procedure uses it to pick its output.
            pl.addParameter("@For", SqlDbType.Int, 0, 0);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@AuditUserID", SqlDbType.BigInt, 0, auditUserID);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("ProjectExpand_ExpandClue_Search", pl, ds);
            // The first result table holds the page rows; the second, read at the end, holds the
            // total count.
            DataTable dt = ds.Tables[0];

            NSList<ExpandClueEntity> listClue = new NSList<ExpandClueEntity>(dt);

            // Each clue gets one CustomerEntity object that is shared with its ProjectInfo, so
            // changing one changes both; only a subset of project fields is filled compared with
            // the single-clue query.
            for (int i = 0; i < listClue.Count; i++)
            {
                CustomerEntity customerInfo = new CustomerEntity();
                customerInfo.ID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                customerInfo.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                listClue[i].CustomerInfo = customerInfo;

                ProjectEntity projectInfo = new ProjectEntity();

                projectInfo.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ProjectID"]);
                projectInfo.ProjectName = PublicFuction.CNullToStr(dt.Rows[i]["ProjectName"]);
                projectInfo.PropertyType = PublicFuction.CNullToInt(dt.Rows[i]["PropertyType"]);
                projectInfo.PropertyTypeName = PublicFuction.CNullToStr(dt.Rows[i]["PropertyTypeName"]);
                projectInfo.HouseCount = PublicFuction.CNullToInt(dt.Rows[i]["HouseCount"]);
                projectInfo.ProjectArea = PublicFuction.CNullToDec(dt.Rows[i]["ProjectArea"]);
                projectInfo.PropertyManageFee = PublicFuction.CNullToDec(dt.Rows[i]["PropertyManageFee"]);
                projectInfo.ChargeArea = PublicFuction.CNullToDec(dt.Rows[i]["ChargeArea"]);
                projectInfo.CustomerInfo = customerInfo;

                listClue[i].ProjectInfo = projectInfo;
            }

            // The count comes from the first cell of the second result table, so the procedure
            // must return that table with at least one row.
            listClue.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return listClue;
        }

        public DataTable Query(
            string ProjectName,
            long CustomerID,
            long OwnerMemberID,
            int ContractType,
            long MainTalkUserID,
            string TakeOverDepartID,
            int IsNeedBid,
            int ClueState,
            int ExpandPeriod,
            int CurrNodeWorkID,
            int ContractState,
            long ClueCheckUserID,
            int AuditState,
            DateTime CreateDateTimeBegin,
            DateTime CreateDateTimeEnd,
            DateTime LastTrackDateTimeBegin,
            DateTime LastTrackDateTimeEnd,
            int ExpandGroupID,
            ENodeWorkIsToCheck NodeWorkIsToCheck,
            int PropertyType,
            int OrderBy,
            long auditUserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 100, ProjectName);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@OwnerMemberID", SqlDbType.BigInt, 0, OwnerMemberID);
            pl.addParameter("@ContractType", SqlDbType.Int, 0, ContractType);
            pl.addParameter("@MainTalkUserID", SqlDbType.BigInt, 0, MainTalkUserID);
            pl.addParameter("@TakeOverDepartID", SqlDbType.VarChar, 16, TakeOverDepartID);
            pl.addParameter("@IsNeedBid", SqlDbType.Int, 0, IsNeedBid);
            pl.addParameter("@ClueState", SqlDbType.Int, 0, ClueState);
            pl.addParameter("@ExpandPeriod", SqlDbType.Int, 0, ExpandPeriod);
            pl.addParameter("@CurrNodeWorkID", SqlDbType.Int, 0, CurrNodeWorkID);
            pl.addParameter("@ContractState", SqlDbType.Int, 0, ContractState);
            pl.addParameter("@AuditState", SqlDbType.Int, 0, AuditState);
            pl.addParameter("@ClueCheckUserID", SqlDbType.BigInt, 0, ClueCheckUserID);
            pl.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 20, CreateDateTimeBegin.ToDateString());
            pl.addParameter("@CreateDateTimeEnd", SqlDbType.VarChar, 20, CreateDateTimeEnd.ToDateString());
            pl.addParameter("@LastTrackDateTimeBegin", SqlDbType.VarChar, 20, LastTrackDateTimeBegin.ToDateString());
            pl.addParameter("@LastTrackDateTimeEnd", SqlDbType.VarChar, 20, LastTrackDateTimeEnd.ToDateString());
            pl.addParameter("@ExpandGroupID", SqlDbType.BigInt, 0, ExpandGroupID);
            pl.addParameter("@PropertyType", SqlDbType.Int, 0, PropertyType);
            pl.addParameter("@NodeWorkIsToCheck", SqlDbType.Int, 0, (int)NodeWorkIsToCheck);
            pl.addParameter("@OrderBy", SqlDbType.Int, 0, OrderBy);
            pl.addParameter("@For", SqlDbType.Int, 0, 1);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@AuditUserID", SqlDbType.BigInt, 0, auditUserID);

            DataSet ds = new DataSet();
            // The procedure's return code is not checked; the caller gets whatever table comes
            // back first.
            ReturnCode rc = DataSource.RunProc("ProjectExpand_ExpandClue_Search", pl, ds);
            DataTable dt = ds.Tables[0];

            return dt;
        }

        /// <summary>
        /// 拓展线索提交审核
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public ReturnCode SubmitToCheck(
            long ExpandClueID,
            long OpUserID
            )
        {
            // Submits the clue itself for checking; a repeat submission comes back as -1 from the
            // procedure.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ExpandClueID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            rc = DataSource.RunProc("ProjectExpand_ExpandClue_SubmitToCheck", pl);

            // -2 keeps the procedure's Message text inside the Summary, so the user sees its
            // reason.
            if (rc.Code == -1)
                rc.Summary = "该拓展线索已提交审核，不能重复提交";
            if (rc.Code == -2)
                rc.Summary = "提交审核失败,原因：" + rc.Message;

            return rc;
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="CheckResult"></param>
        /// <param name="CheckRemark"></param>
        /// <returns></returns>
        public ReturnCode DoCheck(
            long ExpandClueID,
            long CheckUserID,
            EClueCheckResult CheckResult,
            string CheckRemark)
        {
            // rc.Code is set to 100 just before the test, so the branch below is taken on every
            // call.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            if (rc.Code > 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ExpandClueID);
                pl.addParameter("@CheckUserID", SqlDbType.BigInt, 0, CheckUserID);
                // The check outcome is passed as the enum value; the sibling NodeWorkDoCheck casts
                // its enum to int explicitly.
                pl.addParameter("@CheckResult", SqlDbType.Int, 0, CheckResult);
                pl.addParameter("@CheckRemark", SqlDbType.NVarChar, 1000, CheckRemark);

                rc = DataSource.RunProc("ProjectExpand_ExpandClue_DoCheck", pl);

                // Codes -9 and -8 report a missing clue or node; -1 to -3 report a wrong check
                // state or a failed write. Other codes leave Summary as returned.
                switch (rc.Code)
                {
                    case -9:
                        rc.Summary = "审核失败,拓展线索不存在!";
                        break;
                    case -8:
                        rc.Summary = "审核失败,找不到工作节点信息";
                        break;
                    case -1:
                        rc.Summary = "审核失败,该拓展线索的审核状态有误!";
                        break;
                    case -2:
                        rc.Summary = "审核失败,更新审核结果失败!";
                        break;
                    case -3:
                        rc.Summary = "审核失败,更新工作节点失败!";
                        break;
                }
            }

            return rc;
        }

        /// <summary>
        /// 工作节点提交审核
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public ReturnCode NodeWorkSubmitToCheck(
            long ExpandClueID,
            long OpUserID
            )
        {
            // Submits the clue's current work node for checking; NodeWorkFlowSubmited calls this
            // before recording a workflow task ID.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ExpandClueID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            rc = DataSource.RunProc("ProjectExpand_ExpandClue_NodeWorkSubmitToCheck", pl);

            // -1 and -2 share one message, as do -4 and -5; the code is appended so the two cases
            // can still be told apart.
            switch (rc.Code)
            {
                case -2:
                case -1:
                    rc.Summary = "工作节点状态异常。错误代码:" + rc.Code; break;
                case -3:
                    rc.Summary = "更新拓展线索信息失败。"; break;
                case -4:
                case -5:
                    rc.Summary = "更新工作节点信息失败。错误代码:" + rc.Code; break;
            }

            return rc;
        }

        /// <summary>
        /// 工作节点审核
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="CheckUserID"></param>
        /// <param name="CheckResult"></param>
        /// <param name="CheckRemark"></param>
        /// <returns></returns>
        public ReturnCode NodeWorkDoCheck(
            long ExpandClueID,
            long CheckUserID,
            ENodeWorkCheckResult CheckResult,
            string CheckRemark)
        {
            // Records the check result for the current work node; the workflow approve, delete and
            // reject hooks all go through here with the current user as checker.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ExpandClueID);
            pl.addParameter("@CheckUserID", SqlDbType.BigInt, 0, CheckUserID);
            pl.addParameter("@CheckResult", SqlDbType.Int, 0, (int)CheckResult);
            pl.addParameter("@CheckRemark", SqlDbType.NVarChar, 1000, CheckRemark);

            rc = DataSource.RunProc("ProjectExpand_ExpandClue_NodeWorkDoCheck", pl);

            // The code numbering differs from DoCheck: here -1 is the missing clue, -2 and -3 are
            // node state problems, and -4 to -6 are failed writes.
            switch (rc.Code)
            {
                case -1:
                    rc.Summary = "拓展线索不存在!"; break;
                case -2:
                    rc.Summary = "工作节点状态异常。"; break;
                case -3:
                    rc.Summary = "节点审核状态异常。"; break;
                case -4:
                    rc.Summary = "更新拓展线索信息失败。"; break;
                case -5:
                case -6:
                    rc.Summary = "更新工作节点信息失败。错误代码:" + rc.Code; break;
            }

            return rc;
        }

        /// <summary>
        /// 更新投标状态
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="BidState"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public ReturnCode UpdateBidState(
            long ExpandClueID,
            EBidState BidState,
            long OpUserID)
        {
            // Inline update of the bid flag with the update stamp; unlike the contract-state
            // change below, no log entry is written.
            string sql = @"Update ProjectExpand_ExpandClue 
                        set IsBided=@IsBided,
                        UpdateUserID=@OpUserID,
                        UpdateDateTime = getdate()
                        where ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ExpandClueID);
            // The enum is stored as its integer value in the IsBided column.
            pl.addParameter("@IsBided", SqlDbType.Int, 0, (int)BidState);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            ReturnCode rc = DataSource.Execute(sql, pl);
            return rc;
        }

        /// <summary>
        /// 更新合同状态
        /// </summary>
        /// <param name="ExpandClueID"></param>
        /// <param name="ContractState"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public ReturnCode UpdateContractState(
            long ExpandClueID,
            EContractState ContractState,
            long OpUserID)
        {
            // Updates the contract state and adds a log entry in the same batch, with ChangeType 0
            // and the remark built below.
            string sql = @"Update ProjectExpand_ExpandClue 
                        set ContractState=@ContractState,
                        UpdateUserID=@OpUserID,
                        UpdateDateTime = getdate()
                        where ID=@ID
                        exec ProjectExpand_ExpandClue_Log_Add
                        @ExpandClueID	=@ID,	
                        @ChangeType		=0,	
                        @Remark			=@Remark,			
                        @CreateUserID	=@OpUserID
                        ";

            // The remark uses the enum member's name from ToString, not its numeric value, so the
            // log shows the readable state name.
            string strRemark = "将合同状态变更为:" + ContractState.ToString();

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ExpandClueID);
            pl.addParameter("@ContractState", SqlDbType.Int, 0, (int)ContractState);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 100, strRemark);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            ReturnCode rc = DataSource.Execute(sql, pl);
            return rc;
        }

        /// <summary>
        /// Called when a node's workflow is submitted: it checks the node has a task column,
        /// submits the node for checking, and only then stores the task ID on the clue.
        /// </summary>
        public ReturnCode NodeWorkFlowSubmited(
            long ExpandClueID,
            int TaskID,
            ENodeWorkConfig nodeWork)
        {
            ReturnCode rc = null;

            // A node with no task column gives an empty name, and the method stops with -98 before
            // touching the database.
            string colName = GetColNameByNode(nodeWork);
            if (colName == "")
            {
                rc = new ReturnCode();
                rc.Code = -98;
                rc.Summary = "节点信息错误!";
                return rc;
            }

            // The node submission runs first; if it fails, the task ID is not recorded and its
            // code and Summary are returned.
            rc = NodeWorkSubmitToCheck(ExpandClueID, COSystemLib.Ado.SystemUsers.UserID);

            if (rc.Code > 0)
            {
                // The column name comes only from the fixed mapping in GetColNameByNode, while the
                // values go in as parameters.
                string sql = "update ProjectExpand_ExpandClue set " + colName + "=@TaskID,UpdateUserID=@OpUserID,UpdateDateTime = getdate() where ID=@ID";
                ParameterList pl = new ParameterList();
                pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
                pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                pl.addParameter("@ID", SqlDbType.BigInt, 0, ExpandClueID);
                rc = DataSource.Execute(sql, pl);
            }
            return rc;
        }

        public ReturnCode NodeWorkFlowApprove(
            long ExpandClueID,
            int TaskID)
        {
            // Approval is recorded as a passed node check by the current user with a fixed remark.
            ReturnCode rc = NodeWorkDoCheck(ExpandClueID, COSystemLib.Ado.SystemUsers.UserID, ENodeWorkCheckResult.审核通过, "工作流审批通过");
            return rc;
        }

        public ReturnCode NodeWorkFlowDelete(
            long ExpandClueID,
            int TaskID,
            ENodeWorkConfig nodeWork)
        {
            // Deleting the workflow and rejecting it both send the node back through
            // NodeWorkFlowCancel, each with its own remark.
            ReturnCode rc = NodeWorkFlowCancel(ExpandClueID, TaskID, nodeWork, "工作流程被删除", true);
            return rc;
        }

        public ReturnCode NodeWorkFlowReject(
            long ExpandClueID,
            int TaskID)
        {
            // Reject passes the 未知 node value because the node is not needed to send the node
            // back.
            ReturnCode rc = NodeWorkFlowCancel(ExpandClueID, TaskID, ENodeWorkConfig.未知, "工作流程被拒绝", false);

            return rc;
        }

        /// <summary>
        /// Moves the clue to another work node; after a successful transfer, the workflow task of
        /// the node being left is aborted if it is still running.
        /// </summary>
        public ReturnCode NodeWorkTranfer(
            long ExpandClueID,
            long ToNodeWorkID,
            long OpUserID)
        {
            // Loaded before the transfer so that CurrNodeWorkID still names the node being left;
            // after the procedure it would point at the new node.
            ExpandClueEntity entity = Query(ExpandClueID);
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            ParameterList pl = new ParameterList();

            pl.addParameter("@ExpandClueID", SqlDbType.BigInt, 0, ExpandClueID);
            pl.addParameter("@ToNodeWorkID", SqlDbType.BigInt, 0, ToNodeWorkID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, OpUserID);

            rc = DataSource.RunProc("ProjectExpand_ExpandClue_NodeWorkTranfer", pl);

            // Negative codes get a message; zero or positive codes go on to the workflow cleanup
            // branch.
            if (rc.Code < 0)
            {
                switch (rc.Code)
                {
                    case -1:
                        rc.Summary = "拓展线索不存在!"; break;
                    case -2:
                        rc.Summary = "工作节点信息有误。"; break;
                    case -3:
                        rc.Summary = "更新拓展线索信息失败。"; break;
                    case -4:
                        rc.Summary = "更新工作节点信息失败。"; break;
                }
            }
            else   //取消工作流
            {
                // The previous node's config ID decides which task-ID property of the clue holds
                // its workflow task.
                ExpandClueNodeWork workNode = new ExpandClueNodeWorkService().Query(entity.CurrNodeWorkID);
                if (workNode != null)
                {

                    // Only six node configs have a task; any other config gives 0 and no task is
                    // looked up.
                    int taskId = GetTaskIDByNodeWorkConfigID(workNode.NodeWorkConfigID, entity);
                    if (taskId > 0)
                    {
                        DataTable dt = COSystemLib.BPMWorkFlow.BPMUtility.FindTask(taskId);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string state = PublicFuction.CNullToStr(dt.Rows[0]["State"]);
                            // The state is trimmed and lower-cased before the compare, so a stored
                            // value such as 'Running   ' with trailing spaces still matches.
                            if (state.Trim().ToLower().Equals("running"))
                                rc = AbortWorkFlow(taskId);
                        }
                    }

                }
            }


            return rc;
        }

        /// <summary>
        /// Resumes a node's workflow in one batch of three updates: it flags the clue's node as
        /// waiting for check, marks the node row for that config as dealt with, and sets the BPM
        /// task back to Running.
        /// </summary>
        public ReturnCode WorkFlowContinue(long clueID, int nodeWorkID, int TaskID)
        {
            // The IDs are joined into the SQL text, and the BPM table name takes its database
            // prefix from BPMDBSetting.DBNameSql; the state value is padded with spaces in the
            // same way as in AbortWorkFlow.
            string sql = @"
UPDATE ProjectExpand_ExpandClue SET NodeWorkIsToCheck=1 where ID=" + clueID +
";UPDATE ProjectExpand_ExpandClue_NodeWork SET IsDealed=1 where ExpandClueID=" + clueID + " AND NodeWorkConfigID=" + nodeWorkID +
";Update " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "BPMInstTasks set State='Running   ' where TaskID=" + TaskID;
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Marks a BPM task as Aborted directly in the BPM task table, using the same database
        /// prefix as WorkFlowContinue.
        /// </summary>
        private ReturnCode AbortWorkFlow(int TaskID)
        {
            string sql = "Update " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "BPMInstTasks set State='Aborted   ' where TaskID=" + TaskID;
            ReturnCode rc = DataSource.Execute(sql, null);
            return rc;
        }

        /// <summary>
        /// Maps a node config ID to the clue's task-ID property. The six IDs 5, 6, 9, 10, 13 and 14
        /// cover the same six columns that GetColNameByNode names; for example config 10 gives
        /// BidBookTaskID. Any other ID gives 0.
        /// </summary>
        private int GetTaskIDByNodeWorkConfigID(long NodeWorkConfigID, ExpandClueEntity clueEntity)
        {
            int taskId = 0;
            switch (NodeWorkConfigID)
            {
                case 5:
                    taskId = clueEntity.TakeOverApprovalTaskID;
                    break;
                case 6:
                    taskId = clueEntity.IntentProtocolTaskID;
                    break;
                case 9:
                    taskId = clueEntity.ServiceProtocolTaskID;
                    break;
                case 10:
                    taskId = clueEntity.BidBookTaskID;
                    break;
                case 13:
                    taskId = clueEntity.SupplyContractTaskID;
                    break;
                case 14:
                    taskId = clueEntity.ContractTaskID;
                    break;
            }
            return taskId;
        }

        /// <summary>
        /// Sends the node back by recording a check result of 重新处理 with the given remark, as the
        /// current user.
        /// </summary>
        private ReturnCode NodeWorkFlowCancel(
            long ExpandClueID,
            int TaskID,
            ENodeWorkConfig nodeWork,
            string CheckRemark,
            bool isDelete)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            if (rc.Code > 0)
            {
                rc = NodeWorkDoCheck(ExpandClueID, COSystemLib.Ado.SystemUsers.UserID, ENodeWorkCheckResult.重新处理, CheckRemark);
            }
            return rc;
        }

        /// <summary>
        /// Maps a workflow node to the clue column that stores its task ID; any other node gives an
        /// empty string, which NodeWorkFlowSubmited treats as an error.
        /// </summary>
        private String GetColNameByNode(ENodeWorkConfig nodeWork)
        {
            String colName = "";
            switch (nodeWork)
            {
                case ENodeWorkConfig.接管审批:
                    colName = "TakeOverApprovalTaskID"; break;
                case ENodeWorkConfig.意向协议的评审:
                    colName = "IntentProtocolTaskID"; break;
                case ENodeWorkConfig.前期物业服务协议与临时管理规约评审:
                    colName = "ServiceProtocolTaskID"; break;
                case ENodeWorkConfig.标书评审:
                    colName = "BidBookTaskID"; break;
                case ENodeWorkConfig.前期物业服务合同补充协议评审:
                    colName = "SupplyContractTaskID"; break;
                case ENodeWorkConfig.相关合同评审:
                    colName = "ContractTaskID"; break;

            }

            return colName;

        }

        /// <summary>
        /// Starts a failure request for a clue: only the user behind the clue's owner member may do
        /// so, and the flag, reason and log entry are written in one batch.
        /// </summary>
        public ReturnCode SubmitClueFailed(long clueid, string reason)
        {
            // No Code is set here, so a missing clue or a wrong owner returns this object with its
            // default code.
            ReturnCode rc = new ReturnCode();

            ObteLix.PrecinctExpand.Model.ExpandClueEntity temp = this.Query(clueid);
            if (temp != null)
            {
                // OwnerMemberUserID comes from the expand-group member joined in QueryByCondition;
                // when that member row is missing, it is read as the CNull default and the check
                // fails.
                if (temp.OwnerMemberUserID != COSystemLib.Ado.SystemUsers.UserID)
                {
                    rc.Summary = "该项目不属于你！"; return rc;
                }
                else
                {

                    // Sets ClueIsToFailed to 1 with the reason, then writes a ChangeType 0 log
                    // entry; FailClue later clears the flag.
                    string sql = @"
update ProjectExpand_ExpandClue			
set ClueIsToFailed = 1,
	FailedReason = @Reason,
	UpdateUserID = @OpUserID,
	UpdateDateTime = GETDATE()
where ID = @ExpandClueID

exec ProjectExpand_ExpandClue_Log_Add 
	@ExpandClueID	=@ExpandClueID,	
	@ChangeType		=0,	
	@Remark			='发起失败申请',			
	@CreateUserID	=@OpUserID
";

                    ParameterList pl = new ParameterList();
                    pl.addParameter("@ExpandClueID", System.Data.SqlDbType.BigInt, 0, clueid);
                    pl.addParameter("@Reason", System.Data.SqlDbType.VarChar, 1000, reason);
                    pl.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                    return DataSource.Execute(sql, pl);
                }
            }
            else return rc;
        }


        public ReturnCode FailClue(long clueid, bool isFailed)
        {
            string sql = "";
            // Both branches clear ClueIsToFailed; only confirming also sets ClueState to 5 and
            // logs a ChangeType 1 change from 2 to 5, while returning the request only adds a
            // ChangeType 0 log note.
            if (isFailed)
            {
                // 确认失败。
                sql = @"
update ProjectExpand_ExpandClue			
set ClueIsToFailed=0,	
	UpdateUserID = @OpUserID,
	UpdateDateTime = GETDATE(),
	ClueState = 5
where ID = @ExpandClueID

exec ProjectExpand_ExpandClue_Log_Add --状态变更
	@ExpandClueID	=@ExpandClueID,	
	@ChangeType		=1,	
	@OldValue		=2,
	@NewValue		=5,
	--@RelateNodeWorkID = 0,		
	@Remark			='项目拓展失败',			
	@CreateUserID	=@OpUserID
";
            }
            else
            {
                // 退回失败。
                sql = @"
update ProjectExpand_ExpandClue			
set ClueIsToFailed=0,	
	UpdateUserID = @OpUserID,
	UpdateDateTime = GETDATE()
where ID = @ExpandClueID

exec ProjectExpand_ExpandClue_Log_Add 
	@ExpandClueID	=@ExpandClueID,	
	@ChangeType		=0,	
	@Remark			='退回失败申请',			
	@CreateUserID	=@OpUserID
";
            }

            // Both SQL texts use the same two parameters, so one parameter list serves either
            // branch.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", System.Data.SqlDbType.BigInt, 0, clueid);
            pl.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// Undoes a confirmed failure: it sets ClueState back to 2 and logs the change from 5 to 2,
        /// the reverse of what FailClue records when it confirms a failure.
        /// </summary>
        public COSystemLib.Base.ReturnCode RecoverClue(long clueid)
        {

            // The state is set without checking the current value, so the log's old value of 5 is
            // assumed rather than read.
            string sql = @"
update ProjectExpand_ExpandClue			
set UpdateUserID = @OpUserID,
	UpdateDateTime = GETDATE(),
	ClueState = 2
where ID = @ExpandClueID

exec ProjectExpand_ExpandClue_Log_Add --状态变更
	@ExpandClueID	=@ExpandClueID,	
	@ChangeType		=1,	
	@OldValue		=5,
	@NewValue		=2,
	--@RelateNodeWorkID = 0,		
	@Remark			='恢复项目拓展',			
	@CreateUserID	=@OpUserID
";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ExpandClueID", System.Data.SqlDbType.BigInt, 0, clueid);
            pl.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            return DataSource.Execute(sql, pl);
        }

    }
}
