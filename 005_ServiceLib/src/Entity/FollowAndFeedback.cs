/*
 * Holds one follow-up of a service request and the feedback given on it, as settable properties on
 * NSEntityBase with no logic. The follow half runs from FollowType to PurveyCompanyID. The
 * feedback half is FeedBackContent and the FB fields. Each half has its own customer, phone, user
 * and time.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A follow-up of a service request and the feedback on it (SR_Services_FollowAndFeedback).
    /// </summary>
    public class FollowAndFeedback : NSEntityBase
    {
        public long ID { get; set; }

        public long BusinessID { get; set; }

        public int FollowType { get; set; }

        public string ProcessInfo { get; set; }

        public string UnFinishiReason { get; set; }

        /// <summary>
        /// FinishiTime, FollowTime and FBTime are nullable, so an unset time stays null; the long
        /// IDs default to 0 instead.
        /// </summary>
        public DateTime? FinishiTime { get; set; }

        public string LinkCustomerID { get; set; }

        public string LinkCustomerName { get; set; }

        public string LinkPhone { get; set; }

        public long FollowUserID { get; set; }

        public string FollowUserName { get; set; }

        public DateTime? FollowTime { get; set; }

        public long FileID { get; set; }

        public string TreatmentLink { get; set; }

        public long PurveyCompanyID { get; set; }

        public string FeedBackContent { get; set; }

        public string FBCustomerID { get; set; }

        public string FBCustomerName { get; set; }

        public string FBPhone { get; set; }

        public long FBUserID { get; set; }

        public string FBUserName { get; set; }

        public DateTime? FBTime { get; set; }

        /// <summary>
        /// Null until a caller assigns it, since nothing here creates the list.
        /// </summary>
        public List<FollowPhotoList> FollowPhotoList { get; set; }
    }
}
