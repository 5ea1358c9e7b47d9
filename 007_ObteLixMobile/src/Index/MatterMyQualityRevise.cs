/*
 * Fills the pending identify-and-rectify matter entry from QualityMatter. Read uses the first row
 * of LastFollowQualityRevise as the latest record and FollowQualityCheckyRevise as the unread
 * count.
 */
using System;
using COSystemLib.Base;
using ObteLix.Mobile.Common;
using System.Data;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    public class MatterMyQualityRevise : MatterRecord
    {
        public MatterMyQualityRevise()
            : base()
        {
            RecordType = EMatterRecordType.待办识别和整改;
        }
        public override void Read()
        {

            QualityMatter q = new QualityMatter();
            DataTable dt = q.LastFollowQualityRevise();
            // A null or empty table skips both assignments, leaving UnReadCount and LastRecord as
            // they were.
            if (dt != null && dt.Rows.Count > 0)
            {
                long ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                string PlanName = PublicFuction.CNullToStr(dt.Rows[0]["PlanName"]);
                string OpRemark = PublicFuction.CNullToStr(dt.Rows[0]["OpRemark"]);
                string UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                DateTime LastOPDate = PublicFuction.CNullToDate(dt.Rows[0]["LastOPDate"]);
                RecordEntity record = new RecordEntity(ID, PlanName, OpRemark, UserName, LastOPDate);
                // The count comes from a second call, separate from the table read above.
                UnReadCount = q.FollowQualityCheckyRevise();
                LastRecord = record;
            }
        }
    }
}
