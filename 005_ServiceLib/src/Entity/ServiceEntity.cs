/*
 * Carries a service request between the app and the service procedures. CreateService copies part
 * of it into ServiceLib.Service.add, and AddService then saves ServiceKind, Site, the equipment
 * IDs and what GetUpDateServiceHashtable selects. That selection skips empty values: any field
 * whose text is "" or "0" is dropped, and any DateTime not after DateTime.MinValue is dropped.
 * UpdateMergeService reuses the same columns together with BusinessID and Advice.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A service request (SR_Services) as the service procedures return it and the app creates it.
    /// </summary>
    public class ServiceEntity : NSEntityBase
    {
        /// <summary>
        /// UpdateMergeService treats this as the main request, and a merged request copies its
        /// WF_MainProgress CurrentStep and ProgressStatus.
        /// </summary>
        public long BusinessID { get; set; }

        public string ServicesID { get; set; }

        public string StyleID { get; set; }

        public long PrecinctID { get; set; }

        /// <summary>
        /// CreateService passes this and CustomerRoomID to add as text, so an unset ID goes as "0".
        /// </summary>
        public long CustomerID { get; set; }

        public string CustomerTypeID { get; set; }

        public string CustomerType { get; set; }

        public string CustomerName { get; set; }

        public long CustomerRoomID { get; set; }

        public string CustomerRoomName { get; set; }

        public string ContactName { get; set; }

        public string ContactPhone { get; set; }

        public string ContactAddress { get; set; }

        public string MobilePhone { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// A step's save skips 0 here and in ServiceLevel, so that save cannot set either to 0.
        /// </summary>
        public int ServiceTypeID { get; set; }

        public int ServiceLevel { get; set; }

        public string LevelName { get; set; }

        /// <summary>
        /// AddService writes ServiceKind and Site after creating the request even when they are 0,
        /// unlike the filtered columns.
        /// </summary>
        public int ServiceKind { get; set; }

        public int Site { get; set; }

        /// <summary>
        /// Passed to add as text, as are ServiceLevel and FlowID.
        /// </summary>
        public int HouseType { get; set; }

        public string Sources { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string Remark { get; set; }

        public string ServiceState { get; set; }

        public string FServicecode { get; set; }

        /// <summary>
        /// CreateService passes AppointDate, ExpectedDate and ReceptionDate as they are, so an
        /// unset one goes as DateTime.MinValue.
        /// </summary>
        public DateTime AppointDate { get; set; }

        public DateTime AppointEndTime { get; set; }

        public DateTime ExpectedDate { get; set; }

        public DateTime ReceptionDate { get; set; }

        public long ReceptionUserID { get; set; }

        public string ReceptionUserName { get; set; }

        /// <summary>
        /// CreateService does not read this and passes DateTime.Now instead.
        /// </summary>
        public DateTime CreateDate { get; set; }

        public long CreateUserID { get; set; }

        public string SubUserName { get; set; }

        public string picUrl { get; set; }

        public long FileID { get; set; }

        public string SpotPictureName { get; set; }

        public List<FileInfoE> FileInfo { get; set; }

        public int FlowID { get; set; }

        public int StepID { get; set; }

        public int ProgressID { get; set; }

        /// <summary>
        /// Saved by a step only when the text is neither "" nor "0", which means the value "0"
        /// can't be written through this path.
        /// </summary>
        public string OrderUserID { get; set; }

        public string OrderUserName { get; set; }

        public long OrderDepartment { get; set; }

        public string OrderDepartmentName { get; set; }

        public string BackOrderUserID { get; set; }

        public string BackOrderUserName { get; set; }

        public long DispatchingUserID { get; set; }

        public string DispatchingUserName { get; set; }

        /// <summary>
        /// Saved as "yyyy-MM-dd HH:mm:ss" only when it is after DateTime.MinValue, so a
        /// default(DateTime) leaves the column untouched; BaseFinishTime follows the same rule.
        /// </summary>
        public DateTime DistributeDate { get; set; }

        public int IsWarranty { get; set; }

        /// <summary>
        /// Skipped when 0, so a step's save can set the charge flag but cannot clear it.
        /// </summary>
        public int IsChargePay { get; set; }

        public long MergeID { get; set; }

        /// <summary>The flow step's work: the action taken, its flags, the next step and how its users are fixed.</summary>
        public int ActionId { get; set; }

        public long StepFlag { get; set; }

        public int IsChoice { get; set; }

        public int IsDirectReply { get; set; }

        public int FixStepUserWay { get; set; }

        public string InterfaceID { get; set; }

        /// <summary>
        /// UpdateMergeService writes this as the advice on every open step of a merged request, and
        /// null is written as "".
        /// </summary>
        public string Advice { get; set; }

        /// <summary>The users (IDs, comma-separated) the next step goes to.</summary>
        public string BindUsers { get; set; }

        /// <summary>What the save tells the user.</summary>
        public string Message { get; set; }

        public string ProjectName { get; set; }

        public long CustomerUserID { get; set; }

        public string AfterContent { get; set; }

        /// <summary>
        /// The photo and form fields up to ThirdUnitPhoto hold file IDs, and 0 is skipped as none.
        /// </summary>
        public long ReportPhoto { get; set; }

        public long PhotoAnnexID { get; set; }

        public long DealPhoto { get; set; }

        public long AcceptancePhoto { get; set; }

        public long ConfirmationForm { get; set; }

        public long ThirdUnitPhoto { get; set; }

        public long OrderPostID { get; set; }

        public string OrderPostName { get; set; }

        public string DispatchingRemark { get; set; }

        public DateTime BaseFinishTime { get; set; }

        public List<OrderEntity> Order { get; set; }

        public long FeedBackUserID { get; set; }

        public long FeedBackArrangeUserID { get; set; }

        public string FeedBackArrangeUserName { get; set; }

        public DateTime FeedBackArrangeDateTime { get; set; }

        public long LastFeedBackID { get; set; }

        public string PaymentType { get; set; }

        /// <summary>The upgrade asked for: 1 the flow's upgrade, 2 a complaint's (with UpgradeServiceTypeID), to the users given.</summary>
        public int UpgradeType { get; set; }

        public int UpgradeServiceTypeID { get; set; }

        public string UpgradeAssigners { get; set; }

        /// <summary>
        /// AddService saves WyglEquipID and MaintainEquipID only when they are above 0, and it
        /// saves MaintainEquipID in the EquipID column.
        /// </summary>
        public long WyglEquipID { get; set; }

        public long MaintainEquipID { get; set; }

        public string BimEquipCode { get; set; }

        /// <summary>
        /// A file sent with the request: its name and where it is stored.
        /// </summary>
        public class FileInfoE
        {
            public string FileName { get; set; }

            public string URL { get; set; }
        }
    }
}
