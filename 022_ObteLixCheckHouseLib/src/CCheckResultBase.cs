/*
 * Holds one check result as settable properties, with a list of its detail entities and a
 * signature file reference. The only logic is SignatureFileUrl, which looks up the file URL
 * through SystemFile on first read and keeps it in a private field.
 */
using System;
using System.Collections.Generic;

namespace ObteLix.CheckHouseLib
{
    public class CCheckResultBase
    {
        /// <summary>
        /// Cache for SignatureFileUrl; null means no lookup yet, or a lookup that found no rows.
        /// </summary>
        private string _signatureFileUrl;
        public string ID { get; set; }

        public string HouseName { get; set; }

        public string CheckPlanDetailID { get; set; }

        public string HouseID { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPhone { get; set; }

        public string Agent { get; set; }

        public string AgentPhone { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public string DoUserID { get; set; }

        public string Result { get; set; }

        public string ResultContent { get; set; }

        public string Remark { get; set; }

        public string CreateUserID { get; set; }

        public  DateTime CreateDate { get; set; }

        public string UpdateUserID { get; set; }

        public  DateTime UpdateDate { get; set; }

        public int CheckNo { get; set; }

        public string PrecinctID { get; set; }

        public string ResID { get; set; }

        public string ResName { get; set; }

        public string AncestorID { get; set; }

        public string DoUserName { get; set; }

        public string DepartmentName { get; set; }

        public string DepartmentID { get; set; }

        public string Title { get; set; }

        public  DateTime CheckInTime { get; set; }

        public  DateTime ReCheckCheckInTime { get; set; }

        public  string PlanDetailID { get; set; }

         public  List<CCheckResultDetailBase> resultDetails {get;set;}

         public long SignatureFileID { get; set; }

         public string SignatureFileUrl
         {
             get
             {
                 // An ID of 0 means no signature, so the cache becomes the empty string without a
                 // query.
                 if (SignatureFileID == 0)
                 {
                     _signatureFileUrl = "";
                 }
                 else if(_signatureFileUrl==null)

                 {
                     // The query runs only while the cache is null, so an empty result is retried
                     // on the next read. A cached value, including the empty string set while the
                     // ID was 0, is returned unchanged even if SignatureFileID changes later.
                     COSystemLib.Ado.SystemFile systemFile = new COSystemLib.Ado.SystemFile();
                     System.Data.DataTable dt = systemFile.QueryFile(SignatureFileID);
                     if (dt.Rows.Count > 0)
                     {
                         // With several rows, the URL of the last row wins.
                         _signatureFileUrl = dt.Rows[dt.Rows.Count - 1]["URL"].ToString();
                     }
                 }
                 return _signatureFileUrl;
             }
         }
         public int Import { get; set; }
    }
}
