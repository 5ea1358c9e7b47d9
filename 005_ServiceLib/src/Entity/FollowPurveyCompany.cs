/*
 * Pairs a company number with its name as a settable data holder derived from NSEntityBase, with
 * no logic of its own. The number defaults to 0 and the name to null until assigned.
 */
using System;

using COSystemLib.Base;
using COSystemLib;

namespace ServiceLib.Entity
{
    public class FollowPurveyCompany:NSEntityBase
    {
        /// <summary>
        /// 协办公司编号
        /// </summary>
        private Int64 _purveyCompanyID;
        /// <summary>
        /// 协办公司编号
        /// </summary>
        public Int64 PurveyCompanyID
        {
            set { _purveyCompanyID = value; }
            get { return _purveyCompanyID; }
        }
        
        
        /// <summary>
        /// 协办公司名称
        /// </summary>
        private string _purveyCompanyName;
        /// <summary>
        /// 协办公司名称
        /// </summary>
        public string PurveyCompanyName
        {
            set { _purveyCompanyName = value; }
            get { return _purveyCompanyName; }
        }
    }
}
