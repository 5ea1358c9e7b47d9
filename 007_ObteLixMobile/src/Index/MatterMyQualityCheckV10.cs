using System;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 品质管理
    /// </summary>
    public class MatterMyQualityCheckV10 : MatterRecord
    {
        public MatterMyQualityCheckV10()
            : base()
        {
            RecordType = EMatterRecordType.品质管理;
        }

        /// <summary>
        /// Does nothing, so this type reports its defaults (as MatterSmartServicesToMe).
        /// </summary>
        public override void Read()
        {

        }
    }
}
