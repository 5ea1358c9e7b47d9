namespace ServiceLib.Entity
{
    /// <summary>
    /// A state change of a service request sent to the group platform (worksheet/exterior/update).
    /// </summary>
    public class SR_SR_Service_Transfer_LS
    {
        public string outWorkId { get; set; }

        public string flowPeople { get; set; }

        public string recordState { get; set; }

        public string operationRecord { get; set; }
    }
}
