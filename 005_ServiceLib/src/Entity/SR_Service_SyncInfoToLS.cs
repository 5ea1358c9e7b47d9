/*
 * Holds one service request in the shape it is submitted to the group platform; it is only
 * settable properties with no logic, so whatever fills it decides every value and its format.
 */
namespace ServiceLib.Entity
{
    /// <summary>
    /// A service request as it is submitted to the group platform (worksheet/exterior/submit).
    /// </summary>
    public class SR_Service_SyncInfoToLS
    {
        /// <summary>
        /// SR_SR_Service_Transfer_LS carries an outWorkId of the same name for later state changes
        /// of the request.
        /// </summary>
        public string outWorkId { get; set; }

        public string acceptName { get; set; }

        /// <summary>
        /// Times are strings, not DateTime, so the caller sets their text form; the same holds for
        /// disposeDeadline, flowTime and reportTime.
        /// </summary>
        public string acceptTime { get; set; }

        public string appUDID { get; set; }

        /// <summary>
        /// area, isVisible, scope, workSource and workType are ints and stay 0 when unset, while
        /// unset string fields stay null.
        /// </summary>
        public int area { get; set; }

        public string content { get; set; }

        public string disposeDeadline { get; set; }

        public string emergencyLevel { get; set; }

        public string flowPeople { get; set; }

        public string flowTime { get; set; }

        public int isVisible { get; set; }

        public string linkmanMobile { get; set; }

        public string linkmanName { get; set; }

        public string location { get; set; }

        public string operationRecord { get; set; }

        public string operationType { get; set; }

        public string outUserId { get; set; }

        public string WorkCode { get; set; }

        public string picture { get; set; }

        public string problemContent { get; set; }

        public string problemName { get; set; }

        public string processor { get; set; }

        public string projectCode { get; set; }

        public string realEstateCode { get; set; }

        public string recordState { get; set; }

        public string reportMobile { get; set; }

        public string reportName { get; set; }

        public string reportTime { get; set; }

        public string requestSource { get; set; }

        public int scope { get; set; }

        public string supplement { get; set; }

        public int workSource { get; set; }

        public int workType { get; set; }
    }
}
