/*
 * Counts the mobile audit items waiting for the current user: it runs the page-list procedure for
 * the user and adds up the RecordCount of every returned row into UnReadCount. LastRecord is never
 * set.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 待督导审计
    /// </summary>
    public class MatterMobileAuditToMe : MatterRecord
    {
        public MatterMobileAuditToMe()
            : base()
        {
            RecordType = EMatterRecordType.待督导审计;
        }

        /// <summary>
        /// 移动审计各页(Quality_MobileAudit_GetMobileAuditPage_PDA：MenuName、RecordCount)中待当前用户处理的合计
        /// </summary>
        public override void Read()
        {
            ParameterList p = new ParameterList();
            // Passes the current user's ID as an 8-byte BigInt.
            p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("Quality_MobileAudit_GetMobileAuditPage_PDA", p, dt);
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Rows with counts 3, 0 and 5 give 8; no rows give 0.
                count += PublicFuction.CNullToInt(dr["RecordCount"]);
            }
            UnReadCount = count;
        }
    }
}
