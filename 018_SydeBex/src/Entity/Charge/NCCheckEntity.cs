/*
 * Request and result shapes for a check on a bill. NCCheckEntity carries batch, bill, check type,
 * bill type, state and database selection, and ResultNCCheckEntity returns batch, bill and state.
 * Both are plain property bags with no logic, so values pass through unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace SydeBex.Entity.Charge
{
    public class NCCheckEntity
    {
        private string batchNo;
        private string billNo;
        private int checkType;
        private int usingDBAccess;
        private string dBID;
        private int billType;
        /// <summary>
        /// An int with no range check: any value set is kept as is.
        /// </summary>
        private int state;

        public string BatchNo
        {
            get { return batchNo; }
            set { batchNo = value; }
        }

        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; }
        }

        public int CheckType
        {
            get { return checkType; }
            set { checkType = value; }
        }

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }

        public int BillType
        {
            get { return billType; }
            set { billType = value; }
        }

        public int State
        {
            get { return state; }
            set { state = value; }
        }
    }

    /// <summary>
    /// BatchNo, BillNo and State mirror the request's names and types, so a result can be matched
    /// to its request by BatchNo and BillNo.
    /// </summary>
    public class ResultNCCheckEntity
    {
        private string batchNo;
        private string billNo;
        private int state;

        public string BatchNo
        {
            get { return batchNo; }
            set { batchNo = value; }
        }

        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; }
        }

        public int State
        {
            get { return state; }
            set { state = value; }
        }
    }
}
