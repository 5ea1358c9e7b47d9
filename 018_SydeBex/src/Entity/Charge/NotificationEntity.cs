/*
 * Holds the fields of a notification about a batch withholding result. Every property is a plain
 * string over a private field, with no validation or formatting applied.
 */
namespace SydeBex.Entity.Charge
{
    //通知批量代扣结果请求实体
    public class NotificationEntity
    {
        private string _merchantCode;
        /// <summary>
        /// 银行分配的公司编码
        /// </summary>
        public string merchantCode
        {
            get { return this._merchantCode; }
            set { this._merchantCode = value; }
        }

        private string _srcBatchNo;
        /// <summary>
        /// 批量代扣批次号
        /// </summary>
        public string srcBatchNo
        {
            get { return this._srcBatchNo; }
            set { this._srcBatchNo = value; }
        }

        /// <summary>
        /// The batch time is text; no date format is parsed or enforced here.
        /// </summary>
        private string _batchTime;
        /// <summary>
        /// 批量代扣时间
        /// </summary>
        public string batchTime
        {
            get { return this._batchTime; }
            set { this._batchTime = value; }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        private string _fileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName
        {
            get { return this._fileName; }
            set { this._fileName = value; }
        }

        /// <summary>
        /// Per its summary, dbid joins srcBatchNo and srcChargeListNo with an underscore. This
        /// class only stores it and neither builds nor checks that form.
        /// </summary>
        private string _dbid;
        /// <summary>
        /// srcBatchNo_srcChargeListNo
        /// </summary>
        public string dbid
        {
            get { return this._dbid; }
            set { this._dbid = value; }
        }

    }
}
