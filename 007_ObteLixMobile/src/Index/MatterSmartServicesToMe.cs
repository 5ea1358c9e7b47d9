/*
 * Sets only the smart work-order entry type. Read is empty, so this class never loads a count or
 * record.
 */
using System;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    public class MatterSmartServicesToMe : MatterRecord
    {
        public MatterSmartServicesToMe()
            : base()
        {
            RecordType = EMatterRecordType.智能工单;
        }
        public override void Read()
        {

        }
    }
}
