namespace ServiceLib
{
    /// <summary>Whether the current user may accept (接单) a service request's current step, and why not.</summary>
    public class ServiceAcceptState
    {
        /// <summary>Why a step cannot be accepted.</summary>
        public enum AcceptRefuseReason
        {
            None,
            NoOpenStep,
            Accepted,
            NotStepUser
        }

        public bool IsCanAccept { get; set; }

        public AcceptRefuseReason CanNotAcceptReason { get; set; }
    }
}
