namespace ServiceLib
{
    /// <summary>
    /// The enumerations of the service requests. FlowState takes the ProgressStatus the service
    /// lists name (5 完成); the others keep their declaration order, as no file gives their numbers.
    /// </summary>
    public static class AllEnum
    {
        /// <summary>Who the request is for (SR_Services.ServiceKind).</summary>
        public enum ServiceKind
        {
            Customer
        }

        /// <summary>The state of a service request.</summary>
        public enum NWServicesState
        {
            NotPostingJobs,
            Accepted
        }

        /// <summary>The state of its flow (WF_MainProgress.ProgressStatus).</summary>
        public enum FlowState
        {
            Completed = 5
        }

        /// <summary>Where a feedback was given (SR_Feedback.Mode).</summary>
        public enum FeedBackSite
        {
            App
        }

        /// <summary>The state of a step row of a flow (WF_SubProgress.OperatorStatus).</summary>
        public enum OperateStatus
        {
            Accepted
        }

        /// <summary>Where the request's matter is (SR_Services.Site).</summary>
        public enum ServiceSites
        {
            InDoor
        }

        /// <summary>Where the request came from (SR_Services.Sources).</summary>
        public enum ServiceSources
        {
            WYGL
        }

        /// <summary>The result of a feedback call.</summary>
        public enum ResultType
        {
            YES
        }

        /// <summary>Who gave a feedback.</summary>
        public enum FeedBackUserType
        {
            User
        }
    }
}
