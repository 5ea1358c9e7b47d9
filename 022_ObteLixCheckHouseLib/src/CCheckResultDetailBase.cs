/*
 * Carries one check-result detail row between CCheckResultDetail's queries and its callers; class
 * fields and DoResult are filled only by queries that select them.
 */
using System;
using System.Collections.Generic;


namespace ObteLix.CheckHouseLib
{
    public class CCheckResultDetailBase
    {
        /// <summary>
        /// Holds the check class ID in LoadCheckResultDetail and List(where, id), but the detail
        /// row's own ID in List(long) and GetListByResultID.
        /// </summary>
        public string ID { get; set; }

        public string CheckResultID { get; set; }

        public string CheckClassID { get; set; }

        public string Result { get; set; }

        public string InputAssistName { get; set; }

        public string Remark { get; set; }

        public string CreateUserID { get; set; }

        public DateTime CreateDate { get; set; }

        public string UpdateUserID { get; set; }

        public int ClassLevel { get; set; }

        public int ClassType { get; set; }

        public string AncestorName { get; set; }

        public DateTime UpdateDate { get; set; }

        public string ClassName { get; set; }

        public string DetailID { get; set; }

        public string Position { get; set; }

        public string DoResult { get; set; }

        public  List<CCheckResultDetailRecodeBase> detailRecodes {get;set;}

        public int Import { get; set; }
    }
}
