using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// The JSON request of the Kingdee BACS service deleteBySourceId: the bill by its id in the source system.
    /// </summary>
    public class DeleteBySourceIdRequest
    {
        public string sourceBillId { get; set; }
        public string sourceFunc { get; set; }
        public string sourceSys { get; set; }
    }

    /// <summary>
    /// The JSON answer of deleteBySourceId.
    /// </summary>
    public class DeleteBySourceIdResponse
    {
        public bool success { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// One record the voucher interface (getData) answers; no caller reads its fields.
    /// </summary>
    public class BrasaVioVouchData
    {
    }

    /// <summary>
    /// The voucher interface's answer holding a list of records: issuccess "Y" on success.
    /// </summary>
    public class BrasaVioVoucherReturnData
    {
        public string issuccess { get; set; }
        public List<BrasaVioVouchData> data { get; set; }
    }

    /// <summary>
    /// The voucher interface's answer holding one record: issuccess "Y" on success.
    /// </summary>
    public class BrasaVioVoucherReturnData2
    {
        public string issuccess { get; set; }
        public BrasaVioVouchData data { get; set; }
    }
}
