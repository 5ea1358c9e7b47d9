/*
 * Describes one service repair order as flat data with two child lists. Apart from the long ID,
 * every scalar member is a string, including dates, yes/no flags and ratings, so callers format
 * and parse values themselves. Attachments travel as paired name and URL strings. The nested step
 * and follow-up types refer back to an order through BusinessID, while the order carries both a
 * numeric ID and a text ServiceID.
 */
using System.Collections.Generic;

public class Services_BangDao
{
    /// <summary>
    /// One processing step of an order, with its create, arrive and complete times held as text
    /// rather than DateTime.
    /// </summary>
    public class Service_Process
    {
        public long ID { get; set; }
        public long BusinessID { get; set; } //服务报修ID
        public string CreateTime { get; set; } //创建时间
        public string UserName { get; set; } //用户姓名
        public string ArriveTime { get; set; } //到达时间
        public string CompleteTime { get; set; } //完成时间
        public string ProcessingStatus { get; set; } //处理状态等
        public string ProcessingAdvice { get; set; } //处理意见
    }
    /// <summary>
    /// One follow-up or feedback record, in which IsFeedBack is a string and not a bool.
    /// </summary>
    public class Service_FollowAndFeedback
    {
        public long ID { get; set; }
        public long BusinessID { get; set; } //服务报修ID
        public string CreateTime { get; set; } //创建时间
        public string ProcessingProgress { get; set; } //现在处理进度
        public string FollowCustomerAndPhone { get; set; } //跟进人及联系电话
        public string FollowUserAndTime { get; set; } //跟进人及跟进时间
        public string IsFeedBack { get; set; }
        public string FeedBackContent { get; set; } //反馈内容
    }
    public long ID { get; set; }
    public string ServiceID { get; set; }
    public string ProjectName { get; set; }
    public string ServiceKind { get; set; }
    public string CustomerRemark { get; set; }
    public string CustomerHouseName { get; set; }
    public string CustomerName { get; set; }
    public string ContactPhone { get; set; }
    /// <summary>
    /// This date and CheckInDate, AppointDate, ExpectedDate and BackDate are strings, so nothing
    /// checks them as dates on assignment.
    /// </summary>
    public string ReceptionDate { get; set; }
    public string CheckInDate { get; set; }
    public string CheckInUser { get; set; }
    public string ServiceType { get; set; }
    public string ServiceLevel { get; set; }
    public string ServiceRelatedType { get; set; }
    /// <summary>
    /// Yes/no members such as this, IsNightService and IsBuildVisit are strings, so their text must
    /// match what each side of the exchange expects.
    /// </summary>
    public string IsChargePay { get; set; }
    public string IsNightService { get; set; }
    public string ServiceSources { get; set; }
    public string ServiceTitle { get; set; }
    public string ServiceContent { get; set; }
    public string AppointDate { get; set; }
    public string ExpectedDate { get; set; }
    /// <summary>
    /// Attachment names and URLs are two parallel strings, and the same pairing repeats for
    /// processing, scene photo and report photo attachments.
    /// </summary>
    public string ServicesAnnexNameString { get; set; }
    public string ServicesAnnexUrlString { get; set; }
    public string DispatchingRemark { get; set; }
    public string SpotCircs { get; set; }
    public string ProblemReason { get; set; }
    public string Solution { get; set; }
    public string ProcessingAnnexNameString { get; set; }
    public string ProcessingAnnexUrlString { get; set; }
    public string FeedBackMode { get; set; }
    public string FeedBackUserName { get; set; }
    public string BackDate { get; set; }
    public string BackResult { get; set; }
    public string Timeliness { get; set; }
    public string Satisfaction { get; set; }
    public string SrQuality { get; set; }// 服务质量
    public string IsBuildVisit { get; set; }
    public string ServiceRspn { get; set; }
    public string FeedBackRemark { get; set; }
    public string CustomerIdea { get; set; }
    public string Site { get; set; } //服务位置
    public string DistributeTime { get; set; } //派单时间
    public string ProcessingTime { get; set; } //处理时间
    public string PhotoAnnexNameString { get; set; } //现场图片
    public string PhotoAnnexUrlString { get; set; } //现场图片
    public string ReportPhotoNameString { get; set; } //工单图片
    public string ReportPhotoUrlString { get; set; } //工单图片
    public string WorkHour { get; set; } //工时
    public string IsBuildReason { get; set; } //是否建设原因

    /// <summary>
    /// Both lists start null, so a consumer must check for null or assign a list before adding
    /// entries.
    /// </summary>
    public List<Service_Process> ProcessingList { get; set; }
    public List<Service_FollowAndFeedback> FollowAndFeedbackList { get; set; }


}
