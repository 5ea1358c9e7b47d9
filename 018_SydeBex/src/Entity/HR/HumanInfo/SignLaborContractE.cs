/*
 * Groups task, user, contract and date fields as auto-properties with no validation; System is
 * imported for the four DateTime members.
 */
using System;

namespace SydeBex.Entity.HR.HumanInfo
{
    public class SignLaborContractE
    {
        public string TaskCode
        {
            get;
            set;
        }
        public int ActionCode
        {
            get;
            set;
        }
        public long UserID
        {
            get;
            set;
        }
        public int SignStatus
        {
            get;
            set;
        }
        /// <summary>
        /// contractCode, contractType, contractTimeType and isAgreementLab keep their lower-case
        /// names as declared, so any case-sensitive name matching must use them exactly as written.
        /// </summary>
        public string contractCode
        {
            get;
            set;
        }
        public int Number
        {
            get;
            set;
        }
        public int ContractSubjectId
        {
            get;
            set;
        }
        public string ContractSubjectName
        {
            get;
            set;
        }
        public string contractType
        {
            get;
            set;
        }
        public string ContractWorkType
        {
            get;
            set;
        }
        public string contractTimeType
        {
            get;
            set;
        }
        /// <summary>
        /// IsSecret and isAgreementLab are strings, not bools, so no fixed set of values is implied
        /// here.
        /// </summary>
        public string IsSecret
        {
            get;
            set;
        }
        public string isAgreementLab
        {
            get;
            set;
        }
        /// <summary>
        /// Unset DateTime members hold DateTime.MinValue, and nothing keeps BeginDate before
        /// EndDate.
        /// </summary>
        public DateTime ProbationDate
        {
            get;
            set;
        }
        public DateTime SignDate
        {
            get;
            set;
        }
        public DateTime BeginDate
        {
            get;
            set;
        }
        public DateTime EndDate
        {
            get;
            set;
        }
        public string Remark
        {
            get;
            set;
        }
    }
}
