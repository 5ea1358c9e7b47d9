/*
 * Carries the values for deleting a charge detail record: ChargeDetailID as text, a long
 * ServiceID, UsingDBAccess and DBID. All are stored in plain properties without validation.
 */
namespace SydeBex.Entity.Charge
{
    public class DeleteChargeDetailEntity
    {
        private string _ChargeDetailID;
        public string ChargeDetailID
        {
            get { return _ChargeDetailID; }
            set { _ChargeDetailID = value; }
        }
        private int _UsingDBAccess;
        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }
        /// <summary>
        /// DBID is a string here but an int in ResultChargeOrderDetailEntity, so values need
        /// converting between the two.
        /// </summary>
        private string _DBID;
        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        private long _ServiceID;
        public long ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }
    }
}
