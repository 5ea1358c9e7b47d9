/*
 * Plain data holders for a CRM record. RecordE gathers contact, project, customer and house
 * identifiers together with a title and content, and lists its attachments as FileInfoE pairs of
 * file name and URL.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace SydeBex.Entity.CRM.Record
{
    public class RecordE
    {
        public long ID { get; set; }

        public string ContactName { get; set; }

        public string ContactPhone { get; set; }

        public string ProjectName { get; set; }

        public long ProjectID { get; set; }

        public string ContactAddress { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public int KindID { get; set; }

        /// <summary>
        /// Stays null until assigned, so code that reads it must check for null before iterating.
        /// </summary>
        public List<FileInfoE> FileInfo { get; set; }

        public long FileID { get; set; }

        public long HouseID { get; set; }

        public DateTime ReceptionDate { get; set; }

        public string CustomerName { get; set; }

        public long CustomerID { get; set; }

        public string CustomerComment { get; set; }

        public long CreateUserID { get; set; }

        /// <summary>
        /// Held as a string, unlike ReceptionDate, so its format is whatever the filling code
        /// writes.
        /// </summary>
        public string CreateTime { get; set; }
    }

    public class FileInfoE
    {
        public string FileName { get; set; }

        public string URL { get; set; }
    }
}
