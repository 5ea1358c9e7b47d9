// Stands in for com.aipg.package, the requests and answers of the Allinpay (通联支付) AIPG gateway: batch
// collection (100001), transaction query (200004), statement download (200002) and refund (REFUND).
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace com.aipg.package
{
    public abstract class Request
    {
        private readonly string trxCode;
        private readonly string userName;
        private readonly string password;
        private readonly string reqSn;
        private readonly int level;
        protected readonly string BusinessCode;
        protected readonly string MerchantId;

        protected Request(string trxCode, string userName, string password, string reqSn, int level, string businessCode, string merchantId)
        {
            this.trxCode = trxCode;
            this.userName = userName;
            this.password = password;
            this.reqSn = reqSn;
            this.level = level;
            BusinessCode = businessCode;
            MerchantId = merchantId;
        }

        /// <summary>The AIPG message, SIGNED_MSG left empty for the client to sign.</summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<AIPG><INFO>");
            Tag(sb, "TRX_CODE", trxCode);
            Tag(sb, "VERSION", "03");
            Tag(sb, "DATA_TYPE", "2");
            Tag(sb, "LEVEL", level.ToString());
            Tag(sb, "USER_NAME", userName);
            Tag(sb, "USER_PASS", password);
            Tag(sb, "REQ_SN", reqSn);
            sb.Append("<SIGNED_MSG></SIGNED_MSG></INFO>");
            WriteBody(sb);
            sb.Append("</AIPG>");
            return sb.ToString();
        }

        protected abstract void WriteBody(StringBuilder sb);

        protected static void Tag(StringBuilder sb, string name, string value)
        {
            sb.Append('<').Append(name).Append('>').Append(SecurityElement.Escape(value ?? "")).Append("</").Append(name).Append('>');
        }
    }

    public class DetailRequest
    {
        public string Sn { get; set; }
        public string BankCode { get; set; }
        public AccountType AccountType { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public long Amount { get; set; }
        public string AGRMNO { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>批量代收 (100001): the batch's totals and its details.</summary>
    public class BatchCollectionRequest : Request
    {
        private readonly List<DetailRequest> details = new List<DetailRequest>();

        public BatchCollectionRequest(string userName, string password, string reqSn, int level, string businessCode, string merchantId)
            : base("100001", userName, password, reqSn, level, businessCode, merchantId)
        {
        }

        public void AddDetail(DetailRequest detail)
        {
            details.Add(detail);
        }

        protected override void WriteBody(StringBuilder sb)
        {
            long total = 0;
            foreach (DetailRequest d in details)
            {
                total += d.Amount;
            }
            sb.Append("<BODY><TRANS_SUM>");
            Tag(sb, "BUSINESS_CODE", BusinessCode);
            Tag(sb, "MERCHANT_ID", MerchantId);
            Tag(sb, "SUBMIT_TIME", DateTime.Now.ToString("yyyyMMddHHmmss"));
            Tag(sb, "TOTAL_ITEM", details.Count.ToString());
            Tag(sb, "TOTAL_SUM", total.ToString());
            sb.Append("</TRANS_SUM><TRANS_DETAILS>");
            foreach (DetailRequest d in details)
            {
                sb.Append("<TRANS_DETAIL>");
                Tag(sb, "SN", d.Sn);
                Tag(sb, "BANK_CODE", d.BankCode);
                Tag(sb, "ACCOUNT_TYPE", "00");
                Tag(sb, "ACCOUNT_NO", d.AccountNo);
                Tag(sb, "ACCOUNT_NAME", d.AccountName);
                Tag(sb, "ACCOUNT_PROP", d.AccountType == AccountType.PERSONAL ? "0" : "1");
                Tag(sb, "AMOUNT", d.Amount.ToString());
                Tag(sb, "PROTOCOL", d.AGRMNO);
                Tag(sb, "REMARK", d.Remark);
                sb.Append("</TRANS_DETAIL>");
            }
            sb.Append("</TRANS_DETAILS></BODY>");
        }
    }

    /// <summary>Queries: statement download (200002) by days, transaction result (200004) by the batch's REQ_SN, and a refund of one detail.</summary>
    public class QtransRequest : Request
    {
        private readonly string[][] fields;
        private readonly string element;

        public QtransRequest(string status, string type, string contFee, string startDay, string endDay, string trxCode,
            string userName, string password, string reqSn, int level, string businessCode, string merchantId)
            : base(trxCode, userName, password, reqSn, level, businessCode, merchantId)
        {
            element = "QTRANSREQ";
            fields = new[] { new[] { "MERCHANT_ID", merchantId }, new[] { "STATUS", status }, new[] { "TYPE", type },
                new[] { "CONTFEE", contFee }, new[] { "START_DAY", startDay }, new[] { "END_DAY", endDay } };
        }

        public QtransRequest(string querySn, string trxCode, string userName, string password, string reqSn, int level, string businessCode, string merchantId)
            : base(trxCode, userName, password, reqSn, level, businessCode, merchantId)
        {
            element = "QTRANSREQ";
            fields = new[] { new[] { "QUERY_SN", querySn }, new[] { "MERCHANT_ID", merchantId } };
        }

        public QtransRequest(string orgBatchId, string orgBatchSn, string accountNo, string accountName, string amount,
            string userName, string password, string reqSn, int level, string businessCode, string merchantId)
            : base("REFUND", userName, password, reqSn, level, businessCode, merchantId)
        {
            element = "REFUND";
            fields = new[] { new[] { "BUSINESS_CODE", businessCode }, new[] { "MERCHANT_ID", merchantId },
                new[] { "SUBMIT_TIME", DateTime.Now.ToString("yyyyMMddHHmmss") }, new[] { "ORGBATCHID", orgBatchId },
                new[] { "ORGBATCHSN", orgBatchSn }, new[] { "ACCOUNT_NO", accountNo }, new[] { "ACCOUNT_NAME", accountName },
                new[] { "AMOUNT", amount } };
        }

        protected override void WriteBody(StringBuilder sb)
        {
            sb.Append('<').Append(element).Append('>');
            foreach (string[] f in fields)
            {
                Tag(sb, f[0], f[1]);
            }
            sb.Append("</").Append(element).Append('>');
        }
    }

    public class Response
    {
        public string RetCode { get; set; }
        public string ErrMsg { get; set; }
    }

    public class TradeResponse : Response
    {
        private readonly List<RetDetailResponse> details = new List<RetDetailResponse>();

        public List<RetDetailResponse> Details
        {
            get { return details; }
        }
    }

    public class RetDetailResponse
    {
        public string Sn { get; set; }
        public string RetCode { get; set; }
        public string ErrMsg { get; set; }
    }

    /// <summary>One detail of a query's answer (QTRANSRSP/QTDETAIL).</summary>
    public class ResultDetailResponse
    {
        public string SN { get; set; }
        public string RET_CODE { get; set; }
        public string ERR_MSG { get; set; }
        public string FINTIME { get; set; }
        public decimal AMOUNT { get; set; }
    }
}
