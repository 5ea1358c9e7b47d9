/*
 * Supplies the pending-check matter entry: Read queries nothing, always sets UnReadCount to zero
 * and stores an empty placeholder record with ID 0 stamped with the current time.
 */
using System;
using COSystemLib.Base;
using ObteLix.Mobile.Common;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 质量核查表（个人和项目的一些自定义数据通知）——质量核查
    /// </summary>
    public class MatterMyQualityRecordCheck : MatterRecord
    {
        public MatterMyQualityRecordCheck()
            : base()
        {
            RecordType = EMatterRecordType.待办核查;
        }
        public override void Read()
        {
            QualityMatter q = new QualityMatter();
            RecordEntity record = new RecordEntity(0, "", "", "", DateTime.Now);
            UnReadCount = 0;
            LastRecord = record;
        }
    }
}
