/*
 * Groups the inputs for a project income query: a project id, a year and charge item ids, all held
 * in unvalidated get/set properties.
 */
namespace SydeBex.Entity.Charge
{
    public class ProjectIncomeEntity
    {
        private int _UsingDBAccess;
        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }
        private string _DBID;
        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        private long _ProjectId;
        public long ProjectId
        {
            get { return _ProjectId; }
            set { _ProjectId = value; }
        }
        /// <summary>
        /// Year and ChargeItemIdStr are plain strings. This class neither parses the year nor
        /// splits the item id text, unlike the long ChargeItemId in ResultProjectIncomeEntity.
        /// </summary>
        private string _Year;
        public string Year
        {
            get { return _Year; }
            set { _Year = value; }
        }
        private string _ChargeItemIdStr;
        public string ChargeItemIdStr
        {
            get { return _ChargeItemIdStr; }
            set { _ChargeItemIdStr = value; }
        }
    }
}
