/*
 * Holds a batch number together with a list of per-bill results, each giving a bill number, a
 * result code and a message, all as unchecked strings.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class ICIPCheckEntity
    {
        private string _BatchNo;
        public string BatchNo
        {
            get { return _BatchNo; }
            set { _BatchNo = value; }
        }

        /// <summary>
        /// Null until assigned, so code that loops over it must handle null as well as an empty
        /// list.
        /// </summary>
        private List<Records> _Records;
        public List<Records> Records
        {
            get { return _Records; }
            set { _Records = value; }
        }
    }

    /// <summary>
    /// The class shares its name with the Records property above; C# allows this, and inside
    /// ICIPCheckEntity the name resolves by context.
    /// </summary>
    public class Records
    {
        private string _billno;
        public string billno
        {
            get { return _billno; }
            set { _billno = value; }
        }

        private string _repCode;
        public string repCode
        {
            get { return _repCode; }
            set { _repCode = value; }
        }

        private string _repMsg;
        public string repMsg
        {
            get { return _repMsg; }
            set { _repMsg = value; }
        }
    }
}
