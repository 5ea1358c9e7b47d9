using System;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 我的经办流程
    /// </summary>
    public class MatterMyDealWork : MatterRecord
    {
        public MatterMyDealWork()
            : base()
        {
            RecordType = EMatterRecordType.经办流程;
        }

        /// <summary>
        /// Does nothing, so this type reports its defaults (as MatterSmartServicesToMe).
        /// </summary>
        public override void Read()
        {

        }
    }
}
