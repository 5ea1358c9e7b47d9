/*
 * Plain data carrier with five string fields and one list of SGDWDetailE items, each exposed
 * through a get/set property that stores and returns the value unchanged.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class CSBillDataE
    {
        #region Property
        private string _passtime;
        public string passtime
        {
            get { return _passtime; }
            set { _passtime = value; }
        }
        private string _closeinfo;
        public string closeinfo
        {
            get { return _closeinfo; }
            set { _closeinfo = value; }
        }
        /// <summary>
        /// The list is null until a caller assigns one, so code that adds items must create the
        /// list first.
        /// </summary>
        private List<SGDWDetailE> _unitLists;
        public List<SGDWDetailE> unitLists
        {
            get { return _unitLists; }
            set { _unitLists = value; }
        }
        private string _movingfloorid;
        public string movingfloorid
        {
            get { return _movingfloorid; }
            set { _movingfloorid = value; }
        }
        /// <summary>
        /// Times are kept as text, so any parsing or ordering is left to whoever reads them.
        /// </summary>
        private string _closetime;
        public string closetime
        {
            get { return _closetime; }
            set { _closetime = value; }
        }
        private string _modifytime;
        public string modifytime
        {
            get { return _modifytime; }
            set { _modifytime = value; }
        }
        #endregion
    }
}
