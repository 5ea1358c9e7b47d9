using System;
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
        /// Does nothing, so this type reports its defaults (as MatterSmartServicesToMe).
        /// </summary>
        public override void Read()
        {

        }
    }
}
