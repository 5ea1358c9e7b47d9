/*
 * Plain property bags with no logic, shaped for serialization. Each Send class wraps access_token,
 * serviceKey and a data object holding nsrsbh and order_num, and each result class carries msg,
 * result and code with a rows payload. The two query families match field for field but are
 * separate types, so changing one leaves the other as it is.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    #region 江苏百望电子发票返回值（查询电子发票）
    /// <summary>
    /// 37．下载电子发票
    /// </summary>
    public class PdfResultJSBW
    {
        public string msg { get; set; }
        public string result { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Here rows is a single object, unlike the query results, where rows is a list.
        /// </summary>
        public PdfRowsJSBW rows { get; set; }
    }

    public class PdfRowsJSBW
    {
        public string ewm_url { get; set; }
    }

    #endregion

    #region 全电联动电子发票相关

    public class SendQueryElectricKpQd
    {
        public string access_token { get; set; }
        public string serviceKey { get; set; }
        public QueryElectricKpDataQd data { get; set; }
    }

    public class QueryElectricKpDataQd
    {
        public string nsrsbh { get; set; }
        public string order_num { get; set; }
    }

    /// <summary>
    /// 江苏百望-全电联动-电子发票查询参数
    /// </summary>
    public class QueryElectricKpResultQd
    {
        public string msg { get; set; }
        public string result { get; set; }
        public string code { get; set; }
        /// <summary>
        /// A list, so one order_num can come back with several rows, each with its own itype.
        /// </summary>
        public List<QueryElectricKpRowsQd> rows { get; set; }
    }

    public class QueryElectricKpRowsQd
    {
        public string fp_dm { get; set; }
        public string fp_hm { get; set; }
        /// <summary>
        /// The same property name as on PdfRowsJSBW, though the two classes share no base type.
        /// </summary>
        public string ewm_url { get; set; }

        /// <summary>
        /// 蓝票-1,红票-2,作废-3
        /// </summary>
        public string itype { get; set; }
    }

    #endregion

    #region 江苏百望-第十类接口-非全电-电子发票查询

    public class SendQueryElectricKp
    {
        public string access_token { get; set; }
        public string serviceKey { get; set; }
        public QueryElectricKpData data { get; set; }
    }

    public class QueryElectricKpData
    {
        public string nsrsbh { get; set; }
        public string order_num { get; set; }
    }

    /// <summary>
    /// 江苏百望-第十类接口-非全电-电子发票查询参数
    /// </summary>
    public class QueryElectricKpResultJSBW
    {
        public string msg { get; set; }
        public string result { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Same shape as the list on QueryElectricKpResultQd but typed with QueryElectricKpRows, so
        /// the two result classes cannot be swapped for each other.
        /// </summary>
        public List< QueryElectricKpRows> rows { get; set; }
    }

    public class QueryElectricKpRows
    {
        public string fp_dm { get; set; }
        public string fp_hm { get; set; }
        public string ewm_url { get; set; }

        /// <summary>
        /// 蓝票-1,红票-2,作废-3
        /// </summary>
        public string itype { get; set; }
    }

    #endregion
}
