/*
 * Holds one row of a question's change log as plain settable properties with no logic of its own.
 * It carries the log type, the old and new summary text, and the author's user and company, each
 * as an ID and as a name, plus the time of the change.
 */
using System;
using OnlineServiceLib.GlobalVar;

namespace OnlineServiceLib.Ado
{
    /// <summary>One row of a question's change history (Service_Quest_ChangeLog) with the names of its author.</summary>
    public class ServiceQuestionChangeLogEntity
    {
        public long ID { get; set; }

        public long QuestID { get; set; }

        public long BussinessID { get; set; }

        public QuestChangeLogType LogType { get; set; }

        public string OldSummary { get; set; }

        public string Summary { get; set; }

        public long CreateUserID { get; set; }

        public string CreateUserName { get; set; }

        public long CreateCompanyID { get; set; }

        public string CreateCompanyName { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
