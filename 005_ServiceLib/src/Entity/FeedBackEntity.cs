/*
 * Carries one return visit on a service request as settable properties on NSEntityBase, with no
 * logic of its own. ServiceID, BusinessID, ProgressID, FlowID and CurrentStep tie the visit to its
 * request and its point in the flow. The remaining fields hold the customer's answers and who
 * recorded them.
 */
using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A return visit (feedback) on a service request: the customer's ratings and who recorded it.
    /// </summary>
    public class FeedBackEntity : NSEntityBase
    {
        public long ID { get; set; }

        public long BusinessID { get; set; }

        public long ServiceID { get; set; }

        public long ProgressID { get; set; }

        public int FlowID { get; set; }

        public int CurrentStep { get; set; }

        public int Mode { get; set; }

        public int FeedBackUserType { get; set; }

        public long BackUserID { get; set; }

        /// <summary>
        /// BackDate is a non-nullable DateTime, so a visit whose date was never set reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime BackDate { get; set; }

        public int BackResult { get; set; }

        public int BackResultValue { get; set; }

        public string BackDescription { get; set; }

        public int Satisfaction { get; set; }

        public int SatisfactionReason { get; set; }

        public int Attitude { get; set; }

        /// <summary>
        /// Timeliness and EvaluationTime are strings, unlike the int ratings around them.
        /// </summary>
        public string Timeliness { get; set; }

        public string CustomerIdea { get; set; }

        public string EvaluationTime { get; set; }

        public int FeedBackStatus { get; set; }

        public int IsAuto { get; set; }

        public int IsCleaned { get; set; }

        public int IsResponsedIn30m { get; set; }

        public int IsVisitedIn2h { get; set; }

        public int IsVisitedOnTime { get; set; }

        public int IsCloseAll { get; set; }

        public long CreateUserID { get; set; }
    }
}
