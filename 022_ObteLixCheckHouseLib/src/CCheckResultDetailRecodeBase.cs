using System;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// One record (problem, option or note) under a check result detail, as stored in
    /// CheckHouse_CheckResultDetailRecode; the ipad ids link the records the mobile client made.
    /// </summary>
    public class CCheckResultDetailRecodeBase
    {
        public string ID { get; set; }

        public string CheckResultDetailID { get; set; }

        public string Type { get; set; }

        public string OrderID { get; set; }

        public string Content { get; set; }

        public string Remark { get; set; }

        public string AssistID { get; set; }

        public string AssistName { get; set; }

        public string CreateUserID { get; set; }

        public DateTime CreateDate { get; set; }

        public string UpdateUserID { get; set; }

        public DateTime UpdateDate { get; set; }

        public string ipadId { get; set; }

        public string ipadParentId { get; set; }

        public string ipadLinkId { get; set; }

        public int IsSolved { get; set; }
    }
}
