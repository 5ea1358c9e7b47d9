/*
 * Holds the matter records for one load and fills them by calling MatterRecord.Create with an
 * EMatterRecordType, then a read call on each created record. InitData loads six records with no
 * checks. InitDataForHX and InitDataForIndex first ask SystemMenu whether the current
 * SystemUsers.UserID holds each menu right and read two SystemParamValue settings, then create
 * only the records that pass. InitDataForIndex can also stop early inside a configured hour
 * window, and it uses ReadCount rather than Read for its first six records. A property whose
 * branch does not run keeps its previous value, which is null on a new instance.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Mobile.Index;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// Each init method overwrites only the properties its taken branches reach and never clears
    /// the others, so calling several of them on one instance, or one twice, leaves a mix of old
    /// and new records.
    /// </summary>
    public class IndexMatter
    {
        /// <summary>
        /// Backing value for UserID; it starts at 0 and changes only through the property setter.
        /// </summary>
        private long _UserID = 0;

        /// <summary>
        /// None of the init methods read this property; each takes the user from SystemUsers.UserID
        /// into a local of the same name.
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        /// <summary>
        /// This field and the other record fields below hold whatever MatterRecord.Create returned,
        /// cast to the concrete type; if the created object does not match the cast, the assignment
        /// throws InvalidCastException.
        /// </summary>
        private MatterMyWorkRecord _myWork;

        /// <summary>
        /// Null until an init method's branch assigns it, so consumers must treat null as not
        /// loaded or not permitted.
        /// </summary>
        public MatterMyWorkRecord myWork
        {
            get { return _myWork; }
            set { _myWork = value; }
        }

        private MatterEmailRecord _email;

        public MatterEmailRecord email
        {
            get { return _email; }
            set { _email = value; }
        }

        private MatterMessageRecord _message;

        public MatterMessageRecord message
        {
            get { return _message; }
            set { _message = value; }
        }

        private MatterNewsRecord _news;

        public MatterNewsRecord news
        {
            get { return _news; }
            set { _news = value; }
        }
        private MatterWeekPlanRecord _weekPlan;

        public MatterWeekPlanRecord weekPlan
        {
            get { return _weekPlan; }
            set { _weekPlan = value; }
        }

        private MatterDocumentRecord _doc;

        public MatterDocumentRecord doc
        {
            get { return _doc; }
            set { _doc = value; }
        }

        private MatterMyQualityTask _myQTask;

        public MatterMyQualityTask myQTask
        {
            get { return _myQTask; }
            set { _myQTask = value; }
        }

        private MatterMyQualityCheck _myQCheck;

        public MatterMyQualityCheck myQCheck
        {
            get { return _myQCheck; }
            set { _myQCheck = value; }
        }

        private MatterMyQualityRecordCheck _myQRecordCheck;

        public MatterMyQualityRecordCheck myQRecordCheck
        {
            get { return _myQRecordCheck; }
            set { _myQRecordCheck = value; }
        }

        private MatterMyQualityRevise _myQRevise;

        public MatterMyQualityRevise myQRevise
        {
            get { return _myQRevise; }
            set { _myQRevise = value; }
        }

        /// <summary>
        /// Assigned only together with myQCheck and myQRevise, when the IIType parameter is exactly
        /// "1".
        /// </summary>
        private MatterMyQualityReview _myQReview;
        public MatterMyQualityReview myQReview
        {
            get { return _myQReview; }
            set { _myQReview = value; }
        }

        private MatterServicesToMe _myServices;
        public MatterServicesToMe myServices
        {
            get { return _myServices; }
            set { _myServices = value; }
        }
        
        /// <summary>
        /// Only InitDataForHX assigns this property and myQCheckV10; the other two init methods
        /// leave them as they were.
        /// </summary>
        private MatterSmartServicesToMe _mySmartServices;
        public MatterSmartServicesToMe mySmartServices
        {
            get { return _mySmartServices; }
            set { _mySmartServices = value; }
        }

        /// <summary>
        /// Loaded by both permission-checked init methods when the 7752 right is held, but not by
        /// InitData.
        /// </summary>
        private MatterMobileAuditToMe _myMobileAudit;
        public MatterMobileAuditToMe myMobileAudit
        {
            get { return _myMobileAudit; }
            set { _myMobileAudit = value; }
        }


        /// <summary>
        /// 我得质检任务整改情况
        /// </summary>
        private MatterMyQualityCheckV10 _myQCheckV10;
        public MatterMyQualityCheckV10 myQCheckV10
        {
            get { return _myQCheckV10; }
            set { _myQCheckV10 = value; }
        }


        /// <summary>
        /// Starts false; InitDataForIndex sets it before its hour-window check, so it is current
        /// even when that method returns early without loading any record.
        /// </summary>
        private bool _NewsRight = false;

        public bool NewsRight
        {
            get { return _NewsRight; }
            set { _NewsRight = value; }
        }


        /// <summary>
        /// 无数据状态下调用
        /// </summary>
        public void InitData()
        {
            // Creates and reads the first six records with no menu-right or parameter checks, so
            // it loads them even for users the other init methods would skip; all remaining
            // properties are left untouched.
            myWork = (MatterMyWorkRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyWorkRecord);
            myWork.Read();
            email = (MatterEmailRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Email);
            email.Read();

            message = (MatterMessageRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Message);
            message.Read();

            news = (MatterNewsRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.News);
            news.Read();

            weekPlan = (MatterWeekPlanRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.WeekPlan);
            weekPlan.Read();

            doc = (MatterDocumentRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Doc);
            doc.Read();
        }
        
        /// <summary>
        /// Permission-checked full load: each record is created and read with Read only when its
        /// menu right is held, and the records after doc depend on further rights and on the IIType
        /// value.
        /// </summary>
        public void InitDataForHX()
        {

            // This local hides the UserID property, so the property's value plays no part in the
            // checks below.
            long UserID = SystemUsers.UserID;

            //功能权限校验
            SystemMenu menu = new SystemMenu();
            // All thirteen rights are queried up front, even those whose branch also needs a
            // parameter value; a false right leaves the matching property as it was.
            bool MyWorkRight = menu.IsMenuRightByUserID(UserID, "7701");
            bool emailRight = menu.IsMenuRightByUserID(UserID, "100522");
            bool msgRight = menu.IsMenuRightByUserID(UserID, "100580");
            bool newsRight = menu.IsMenuRightByUserID(UserID, "100507");
            bool planRight = menu.IsMenuRightByUserID(UserID, "10051510");
            bool docRight = menu.IsMenuRightByUserID(UserID, "10052010");
            bool qTaskRight = menu.IsMenuRightByUserID(UserID, "7733");         //质检计划
            bool qCheckRight = menu.IsMenuRightByUserID(UserID, "7732");        //整改情况
            bool qCheckRecordRight = menu.IsMenuRightByUserID(UserID, "7734");  //巡检情况
            bool serviceRight = menu.IsMenuRightByUserID(UserID, "7710");           //工单系统
            bool mobileAuditRight = menu.IsMenuRightByUserID(UserID, "7752");                 //移动审批
            bool servicesV20Right = menu.IsMenuRightByUserID(UserID, "7710D");     //智能运维
            bool ownerExRight = menu.IsMenuRightByUserID(UserID, "7732A");   //整改情况管家运营

            // Both settings come from the same parameter group and are compared below as exact
            // strings, so surrounding spaces or a value such as "01" count as no match.
            string IIType = new SystemParamValue().GetParamValue(30551210, 1);
            string msgHideValue = new SystemParamValue().GetParamValue(30551210, 58);

            #region 先判断有没有这个功能权限，有再执行没有就不执行

            if (MyWorkRight)
            {
                myWork = (MatterMyWorkRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyWorkRecord);
                myWork.Read();
            }
            if (emailRight)
            {
                email = (MatterEmailRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Email);
                email.Read();
            }
            // Messages need both the right and the second setting equal to "1"; with the right
            // held but the setting "0" or empty, message stays unset.
            if (msgRight && msgHideValue == "1")
            {
                message = (MatterMessageRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Message);
                message.Read();
            }
            if (newsRight)
            {
                news = (MatterNewsRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.News);
                news.Read();
            }
            if (planRight)
            {
                weekPlan = (MatterWeekPlanRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.WeekPlan);
                weekPlan.Read();
            }
            if (docRight)
            {
                doc = (MatterDocumentRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Doc);
                doc.Read();
            }

            if (qTaskRight)
            {
                myQTask = (MatterMyQualityTask)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQTask);
                myQTask.Read();
            }
            // The two IIType tests are exclusive: "1" loads myQCheck with myQRevise and myQReview,
            // "0" loads myQCheck alone, and any other value, including empty, loads none of the
            // three even when the right is held.
            if (IIType == "1" && qCheckRight)
            {
                myQCheck = (MatterMyQualityCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQCheck);
                myQCheck.Read();
                myQRevise = (MatterMyQualityRevise)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQRevise);
                myQRevise.Read();

                myQReview = (MatterMyQualityReview)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQReview);
                myQReview.Read();
            }
            if (IIType == "0" && qCheckRight)
            {
                myQCheck = (MatterMyQualityCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQCheck);
                myQCheck.Read();
            }
            if (qCheckRecordRight)
            {
                myQRecordCheck = (MatterMyQualityRecordCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQRecordCheck);
                myQRecordCheck.Read();
            }
            if (serviceRight)
            {
                myServices = (MatterServicesToMe)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyServices);
                myServices.Read();
            }

            if (mobileAuditRight)
            {
                myMobileAudit = (MatterMobileAuditToMe)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyMobileAudit);
                myMobileAudit.Read();
            }

            // This branch and the next have no counterpart in InitDataForIndex, so only this
            // method fills them.
            if (servicesV20Right)
            {
                mySmartServices = (MatterSmartServicesToMe)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MySmartServices);
                mySmartServices.Read();
            }

            if (ownerExRight)
            {
                myQCheckV10 = (MatterMyQualityCheckV10)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQCheckV10);
                myQCheckV10.Read();
            }

            #endregion

        }

        /// <summary>
        /// Lighter load: it checks rights like InitDataForHX but can skip all loading inside a
        /// configured hour window, calls ReadCount instead of Read for the first six records, and
        /// does not touch mySmartServices or myQCheckV10.
        /// </summary>
        public void InitDataForIndex()
        {
            long UserID = SystemUsers.UserID;
            //功能权限校验
            SystemMenu menu = new SystemMenu();
            // Set on the property before the window check so callers can still rely on NewsRight
            // after an early return.
            NewsRight = menu.IsMenuRightByUserID(UserID, "100507");


            #region 控制数据初始化的时间段
            SystemParamValue paramValue = new SystemParamValue();
            // Both hours come from the same parameter group; if either is null or empty, the
            // window check is skipped and loading always proceeds.
            string startHour = paramValue.GetParamValue(10000001, 33);
            string endHour = paramValue.GetParamValue(10000001, 34);
            bool flag = false;
            if (!string.IsNullOrEmpty(startHour) && !string.IsNullOrEmpty(endHour))
            {
                // The window includes the start hour and excludes the end hour: with start "8" and
                // end "18", a call at 08:00 or 17:59 returns early while 18:00 loads. When start
                // is not below end, as with "22" and "6", no hour passes both tests and loading is
                // never skipped.
                flag = DateTime.Now.Hour >= COSystemLib.Base.PublicFuction.CNullToInt(startHour) && DateTime.Now.Hour < COSystemLib.Base.PublicFuction.CNullToInt(endHour);
            }
            if (flag)
            {
                // Returning here leaves every record property unassigned by this call; only
                // NewsRight has been updated.
                return;
            }
            #endregion

            bool MyWorkRight = menu.IsMenuRightByUserID(UserID, "7701");
            bool emailRight = menu.IsMenuRightByUserID(UserID, "100522");
            bool msgRight = menu.IsMenuRightByUserID(UserID, "100580");
            // Reuses the value stored above instead of querying the 100507 right a second time.
            bool newsRight = NewsRight;
            bool planRight = menu.IsMenuRightByUserID(UserID, "10051510");
            bool docRight = menu.IsMenuRightByUserID(UserID, "10052010");
            bool qTaskRight = menu.IsMenuRightByUserID(UserID, "7733");         //质检计划
            bool qCheckRight = menu.IsMenuRightByUserID(UserID, "7732");        //整改情况
            bool qRecordCheckRight = menu.IsMenuRightByUserID(UserID, "7734");  //巡检情况
            bool serviceRight = menu.IsMenuRightByUserID(UserID, "7710");           //工单系统
            // Rights for the two branches that only InitDataForHX loads are not queried here.
            bool mobileAuditRight = menu.IsMenuRightByUserID(UserID, "7752");

            string IIType = new SystemParamValue().GetParamValue(30551210, 1);
            string msgHideValue = new SystemParamValue().GetParamValue(30551210, 58);

            #region 先判断有没有这个功能权限，有再执行没有就不执行

            if (MyWorkRight)
            {
                myWork = (MatterMyWorkRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyWorkRecord);
                // The first six records use ReadCount on this path, while InitDataForHX calls Read
                // for them.
                myWork.ReadCount();
            }
            if (emailRight)
            {
                email = (MatterEmailRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Email);
                email.ReadCount();
            }

            if (msgRight && msgHideValue == "1")
            {
                message = (MatterMessageRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Message);
                message.ReadCount();
            }
            if (newsRight)
            {
                news = (MatterNewsRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.News);
                news.ReadCount();
            }
            if (planRight)
            {
                weekPlan = (MatterWeekPlanRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.WeekPlan);
                weekPlan.ReadCount();
            }
            if (docRight)
            {
                doc = (MatterDocumentRecord)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.Doc);
                doc.ReadCount();
            }

            // From here on, records are loaded with Read, the same as in InitDataForHX.
            if (qTaskRight)
            {
                myQTask = (MatterMyQualityTask)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQTask);
                myQTask.Read();
            }

            // Same exclusive IIType handling as in InitDataForHX: "1" loads three records, "0"
            // loads myQCheck only, and any other value loads none.
            if (IIType == "1" && qCheckRight)
            {
                myQCheck = (MatterMyQualityCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQCheck);
                myQCheck.Read();
                myQRevise = (MatterMyQualityRevise)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQRevise);
                myQRevise.Read();

                myQReview = (MatterMyQualityReview)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQReview);
                myQReview.Read();
            }
            if (IIType == "0" && qCheckRight)
            {
                myQCheck = (MatterMyQualityCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQCheck);
                myQCheck.Read();
            }
            if (qRecordCheckRight)
            {
                myQRecordCheck = (MatterMyQualityRecordCheck)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyQRecordCheck);
                myQRecordCheck.Read();
            }
            if (serviceRight)
            {
                myServices = (MatterServicesToMe)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyServices);
                myServices.Read();
            }
            if (mobileAuditRight)
            {
                myMobileAudit = (MatterMobileAuditToMe)MatterRecord.Create(ObteLix.Mobile.Common.Enums.EMatterRecordType.MyMobileAudit);
                myMobileAudit.Read();
            }
            #endregion

        }
    }
}
