/*
 * Holds the values of a single record as a plain data holder: nine private fields, each exposed by
 * a get/set property that reads and writes it directly. There is no validation, conversion or
 * database access, even though the file imports the ADO and SQL client namespaces.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data.SqlClient;

namespace WyglClass.Charge
{
    /// <summary>
    /// 银行批量代扣表体实体类
    /// </summary>
    public class BatchTrnDetailEntity
    {
        /// <summary>
        /// String fields stay null until set, and the properties do not turn null into an empty
        /// string.
        /// </summary>
        private string contractnoValue;
        private string custaccnameValue;
        private string custaccnoValue;
        private string custbanknoValue;
        private int lstnoValue;
        /// <summary>
        /// Kept as decimal, so amounts keep exact base-10 values instead of the rounding a double
        /// would bring.
        /// </summary>
        private decimal moneyValue;
        private int quotaValue;
        private long remittingIDValue;
        private string outidValue;


        public string contractno
        {
            get { return contractnoValue; }
            set { contractnoValue = value; }
        }

        public string custaccname
        {
            get { return custaccnameValue; }
            set { custaccnameValue = value; }
        }

        public string custaccno
        {
            get { return custaccnoValue; }
            set { custaccnoValue = value; }
        }

        public string custbankno
        {
            get { return custbanknoValue; }
            set { custbanknoValue = value; }
        }

        public int lstno
        {
            get { return lstnoValue; }
            set { lstnoValue = value; }
        }

        public decimal money
        {
            get { return moneyValue; }
            set { moneyValue = value; }
        }

        /// <summary>
        /// Quota and RemittingID are Pascal-cased while the other properties are lower-case, so
        /// code that binds to members by name must use them exactly as written.
        /// </summary>
        public int Quota
        {
            get { return quotaValue; }
            set { quotaValue = value; }
        }

        public long RemittingID
        {
            get { return remittingIDValue; }
            set { remittingIDValue = value; }
        }

        public string outid
        {
            get { return outidValue; }
            set { outidValue = value; }
        }
    }
}
