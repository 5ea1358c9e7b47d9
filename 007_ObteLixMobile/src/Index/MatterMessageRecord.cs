using System;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 工作提醒
    /// </summary>
    public class MatterMessageRecord : MatterRecord
    {
        public MatterMessageRecord()
            : base()
        {
            RecordType = EMatterRecordType.工作提醒;
        }

        /// <summary>
        /// 最新的未读提醒(System_TimeMessage)及未读数
        /// </summary>
        public override void Read()
        {
            SystemTimeMessage msg = new SystemTimeMessage();
            UnReadCount = (int)msg.getNoReadCount();
            DataTable dt = msg.findIMessage(" and isnull(A.IsRead,0)=0");
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                LastRecord = new RecordEntity(PublicFuction.CNullToInt64(dr["MessageID"]), PublicFuction.CNullToStr(dr["Content"]), "",
                    PublicFuction.CNullToStr(dr["SendUserName"]), PublicFuction.CNullToDate(dr["SendDateTime"]));
            }
        }

        /// <summary>
        /// 未读提醒数
        /// </summary>
        public override void ReadCount()
        {
            UnReadCount = (int)new SystemTimeMessage().getNoReadCount();
        }
    }
}
