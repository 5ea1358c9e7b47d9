// Stands in for SzfsWebserviceV2Api.Entity and .Response, the request and answer bodies of KFT's (快付通)
// batch-collection web service: only the fields WyglClass sets or reads.
using System.Collections.Generic;

namespace SzfsWebserviceV2Api.Entity
{
    public class BizTransQueryEntity
    {
        public string querytype { get; set; }
        public string omsgtype { get; set; }
        public string oversion { get; set; }
        public string osubnode { get; set; }
        public string oseqid { get; set; }
    }
}

namespace SzfsWebserviceV2Api.Response
{
    public class TransResponse
    {
        public string status { get; set; }
        public string remark { get; set; }
    }

    public class BizTransQueryResponse
    {
        public string status { get; set; }
        public string remark { get; set; }
        public string status2 { get; set; }
        public string remark2 { get; set; }
        public string osubdate { get; set; }
        public List<BizTransResponseDetail> detaillist { get; set; }
    }

    public class BizTransResponseDetail
    {
        public string contractno { get; set; }
        public string custaccno { get; set; }
        public decimal trnmoney { get; set; }
        public string procode { get; set; }
        public string remark { get; set; }
        public string outid { get; set; }
    }
}
