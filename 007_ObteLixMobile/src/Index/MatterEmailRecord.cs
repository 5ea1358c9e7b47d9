using System;
using System.Collections;
using System.Data;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 内部邮件
    /// </summary>
    public class MatterEmailRecord : MatterRecord
    {
        public MatterEmailRecord()
            : base()
        {
            RecordType = EMatterRecordType.内部邮件;
        }

        /// <summary>
        /// 最新的未读邮件及未读数；没有未读时为最新的一封
        /// </summary>
        public override void Read()
        {
            AdministrationLib.Mail.Mail mail = new AdministrationLib.Mail.Mail();
            DataTable dt = mail.Query(new Hashtable { { "@PageSize", 1 }, { "@Page", 0 }, { "@IsRead", 0 } });
            if (dt.Rows.Count > 0)
            {
                UnReadCount = PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]);
            }
            else
            {
                dt = mail.Query(new Hashtable { { "@PageSize", 1 }, { "@Page", 0 } });
            }
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                LastRecord = new RecordEntity(PublicFuction.CNullToInt64(dr["ID"]), PublicFuction.CNullToStr(dr["Title"]), "",
                    PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDate"]));
                LastRecord.IsRead = PublicFuction.CNullToInt(dr["IsRead"]);
            }
        }

        /// <summary>
        /// 未读邮件数
        /// </summary>
        public override void ReadCount()
        {
            DataTable dt = new AdministrationLib.Mail.Mail().QueryForCount(new Hashtable { { "@IsRead", 0 } });
            UnReadCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]) : 0;
        }
    }
}
