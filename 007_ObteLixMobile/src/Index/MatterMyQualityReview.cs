/*
 * Fills the pending-review matter entry from QualityMatter. Read takes the first row that
 * LastFollowQualityReview returns as the latest record. It then asks FollowQualityCheckyReview for
 * the unread count.
 */
using System;
using COSystemLib.Base;
using System.Data;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 质量核查表（个人和项目的一些自定义数据通知）——质量核查
    /// </summary>
    public class MatterMyQualityReview : MatterRecord
    {
        public MatterMyQualityReview()
            : base()
        {
            RecordType = EMatterRecordType.待办复核;
        }
        public override void Read()
        {

            ObteLix.Mobile.Common.QualityMatter q = new ObteLix.Mobile.Common.QualityMatter();
            DataTable dt = q.LastFollowQualityReview();
            // When the table is null or has no rows, neither UnReadCount nor LastRecord is
            // assigned, so both keep their earlier values.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only row 0 is read. Its columns fill, in order, the ID, title, remark, user and
                // date slots of RecordEntity.
                long ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                string PlanName = PublicFuction.CNullToStr(dt.Rows[0]["PlanName"]);
                string OpRemark = PublicFuction.CNullToStr(dt.Rows[0]["OpRemark"]);
                string UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                DateTime LastOPDate = PublicFuction.CNullToDate(dt.Rows[0]["LastOPDate"]);
                RecordEntity record = new RecordEntity(ID, PlanName, OpRemark, UserName, LastOPDate);
                UnReadCount = q.FollowQualityCheckyReview();
                LastRecord = record;
            }
        }
    }
}
