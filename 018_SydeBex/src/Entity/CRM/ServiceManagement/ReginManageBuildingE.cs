/*
 * Result wrapper carrying a message, a states string and a list of BulidResultE items, each in a
 * plain get/set property.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class ReginManageBuildingE
    {
        #region Property
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        private string _states;
        public string states
        {
            get { return _states; }
            set { _states = value; }
        }
        /// <summary>
        /// resultList stays null unless it is set, even when msg or states are filled.
        /// </summary>
        private List<BulidResultE> _resultList;
        public List<BulidResultE> resultList
        {
            get { return _resultList; }
            set { _resultList = value; }
        }

        #endregion Property
    }
}
