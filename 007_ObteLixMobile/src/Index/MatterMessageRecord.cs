using System;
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
        /// Does nothing, so this type reports its defaults (as MatterSmartServicesToMe).
        /// </summary>
        public override void Read()
        {

        }
    }
}
