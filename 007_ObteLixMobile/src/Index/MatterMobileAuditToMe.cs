using System;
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
        /// Does nothing, so this type reports its defaults (as MatterSmartServicesToMe).
        /// </summary>
        public override void Read()
        {

        }
    }
}
