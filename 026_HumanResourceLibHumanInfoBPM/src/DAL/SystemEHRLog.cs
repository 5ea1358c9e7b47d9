using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo.BPM.DAL
{
    /// <summary>The log of the HR interface with the BPM, kept in System_OperationLog as HumanInfo.SystemEHRLog keeps it.</summary>
    public class SystemEHRLog
    {
        /// <summary>
        /// Writes one entry: the summary (led by the BPM task code when there is one), its kind,
        /// and the business record it is about.
        /// </summary>
        public ReturnCode addByBPM(string Summary, string TypeID, string BusinessID, string TypeName, string TaskCode)
        {
            return new HumanResourceLib.HumanInfo.SystemEHRLog().add((string.IsNullOrEmpty(TaskCode) ? "" : TaskCode + ":") + Summary, TypeID, BusinessID, TypeName);
        }
    }
}
