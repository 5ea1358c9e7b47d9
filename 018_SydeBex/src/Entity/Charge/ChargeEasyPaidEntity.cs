/*
 * Plain data holders for a per-precinct charge summary. Two request shapes carry query filters:
 * precinct, a date or a date range, type, and the UsingDBAccess/DBID pair. Two result shapes carry
 * what comes back: per-type paid amounts, or a set of totals with a rate. None of the types
 * validates, computes or links values. Every property just reads and writes its backing field, so
 * unset members stay at their defaults (0 for numbers, null for strings).
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace SydeBex.Entity.Charge
{
    //获取缴费单统计列表entity
    public class ChargeEasyPaidEntity
    {
        private long precinctid;
        /// <summary>
        /// Kept as a string and never parsed, so the date format is whatever the caller supplies.
        /// </summary>
        private string paidDate;
        private int typeID;
        private int isAll;
        private int deviceType;

        public long PrecinctID
        {
            get { return precinctid; }
            set { precinctid = value; }
        }

        public string PaidDate
        {
            get { return paidDate; }
            set { paidDate = value; }
        }

        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        public int IsAll
        {
            get { return isAll; }
            set { isAll = value; }
        }

        public int DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }
        /// <summary>
        /// UsingDBAccess and DBID recur on the request types in this namespace with the same int
        /// and string shapes.
        /// </summary>
        private int usingDBAccess;

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }
        private string dBID;

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }
    }
    public class ChargeEasyRateEntity
    {
        private long precinctid;
        /// <summary>
        /// The range bounds are independent strings: nothing checks that either is set or that the
        /// start comes before the end.
        /// </summary>
        private string calcStartDate;
        private string calcEndDate;
        private int typeID;

        public long PrecinctID
        {
            get { return precinctid; }
            set { precinctid = value; }
        }

        public string CalcStartDate
        {
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }

        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        private int usingDBAccess;

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }
        private string dBID;

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }
    }

    /// <summary>
    /// One row of per-type output. TypeID has the same int type as the requests' TypeID, so rows
    /// can be matched back by it.
    /// </summary>
    public class ResultChargeEasyPaidEntity
    {
        string typeName;

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
        int typeID;

        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        decimal chargePaid;

        public decimal ChargePaid
        {
            get { return chargePaid; }
            set { chargePaid = value; }
        }
    }

    /// <summary>
    /// Four decimals filled in by whoever builds the result. The class does not derive Rate from
    /// the sums or require ChargeSum to equal PaidChargeSum plus UnPaidChargeSum.
    /// </summary>
    public class ResultChargeEasyRateEntity
    {
        decimal chargeSum;

        public decimal ChargeSum
        {
            get { return chargeSum; }
            set { chargeSum = value; }
        }
        decimal paidChargeSum;

        public decimal PaidChargeSum
        {
            get { return paidChargeSum; }
            set { paidChargeSum = value; }
        }
        decimal unPaidChargeSum;

        public decimal UnPaidChargeSum
        {
            get { return unPaidChargeSum; }
            set { unPaidChargeSum = value; }
        }
        decimal rate;

        public decimal Rate
        {
            get { return rate; }
            set { rate = value; }
        }
    }
}
