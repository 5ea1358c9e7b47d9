/*
 * Describes one step of a flow on top of NSEntityBase: its identifiers, user, interface links,
 * status codes and three timestamps.
 */
using System;
using System.Web;
using COSystemLib.Base;


namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class FlowStepE : NSEntityBase
    {


        public int StepID { get; set; }


        public int UserID { get; set; }


        public string StepName { get; set; }


        /// <summary>
        /// Flags and statuses such as StepFlag, IsCanAccept and ProgressStatus are plain ints, so
        /// this type puts no limit on their values.
        /// </summary>
        public int StepFlag { get; set; }


        public int FixStepUserWay { get; set; }


        public string InterfaceID { get; set; }


        public int FlowID { get; set; }


        public int IsCanAccept { get; set; }


        public int CanNotAcceptReason { get; set; }


        public int OperatorStatus { get; set; }


        /// <summary>
        /// Unset DateTime properties hold DateTime.MinValue rather than null, so a null check
        /// cannot tell an unset date from a real one.
        /// </summary>
        public DateTime StartDate { get; set; }


        public DateTime StartDealDate { get; set; }


        public DateTime DealDate { get; set; }


        public string ActionName { get; set; }


        public int ActionId { get; set; }


        public string PreInterfaceID { get; set; }


        public int ProgressStatus { get; set; }


        public string JumpInterfaceID { get; set; }


        public int IsAcceptance { get; set; }


        public string FlowName { get; set; }
    }
}
