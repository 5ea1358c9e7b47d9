/*
 * Fills the pending quality-task matter entry. Read takes the first row of
 * QualityMatter.LastFollowTask as the latest record and uses FollowTaskCount as the unread count.
 */
using System;
using COSystemLib.Base;
using ObteLix.Mobile.Common;
using System.Data;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 质量任务（个人和项目的一些自定义数据通知）——质量任务
    /// </summary>
    public class MatterMyQualityTask:MatterRecord
    {
        public MatterMyQualityTask()
            : base()
        {
            RecordType = EMatterRecordType.待办任务;
        }

        public override void Read()
        {
            QualityMatter q = new QualityMatter();
            DataTable dt = q.LastFollowTask();
            // With a null or empty table nothing is assigned, so the entry keeps its previous
            // count and record.
            if (dt != null && dt.Rows.Count > 0)
            {
                long ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                string TaskName = PublicFuction.CNullToStr(dt.Rows[0]["TaskName"]);
                string OpRemark = PublicFuction.CNullToStr(dt.Rows[0]["OpRemark"]);
                string UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                DateTime LastOPDate = PublicFuction.CNullToDate(dt.Rows[0]["LastOPDate"]);
                // TaskName fills the title slot that PlanName fills in the other quality entries.
                RecordEntity record = new RecordEntity(ID, TaskName, OpRemark, UserName, LastOPDate);
                UnReadCount = q.FollowTaskCount();
                LastRecord = record;
            }

        }
    }
}
