/*
 * Fills the pending quality-check entry. Read takes the first row of
 * QualityMatter.LastFollowQualityCheck as LastRecord and sets UnReadCount from
 * FollowQualityCheckCount.
 */
using System;
using System.Data;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 待办检查(品质检查)
    /// </summary>
    public class MatterMyQualityCheck : MatterRecord
    {
        public MatterMyQualityCheck()
            : base()
        {
            RecordType = EMatterRecordType.待办检查;
        }

        public override void Read()
        {
            ObteLix.Mobile.Common.QualityMatter q = new ObteLix.Mobile.Common.QualityMatter();
            DataTable dt = q.LastFollowQualityCheck();
            // A null or empty table leaves LastRecord and UnReadCount unchanged, and the count
            // query is only run when a latest check exists.
            if (dt != null && dt.Rows.Count > 0)
            {
                long ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                string PlanName = PublicFuction.CNullToStr(dt.Rows[0]["PlanName"]);
                string OpRemark = PublicFuction.CNullToStr(dt.Rows[0]["OpRemark"]);
                string UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                DateTime LastOPDate = PublicFuction.CNullToDate(dt.Rows[0]["LastOPDate"]);
                // The plan name becomes the title, the operation remark the content, and the last
                // operation date the time.
                RecordEntity record = new RecordEntity(ID, PlanName, OpRemark, UserName, LastOPDate);
                UnReadCount = q.FollowQualityCheckCount();
                LastRecord = record;
            }
        }
    }
}
