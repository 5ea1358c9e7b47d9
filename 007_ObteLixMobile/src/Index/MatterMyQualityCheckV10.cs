/*
 * Reuses all reading behaviour of MatterMyQualityRevise and changes only RecordType, so the same
 * data is shown under the quality-management type.
 */
using System;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 品质管理：我的质检任务整改情况，读法同待办识别和整改
    /// </summary>
    public class MatterMyQualityCheckV10 : MatterMyQualityRevise
    {
        public MatterMyQualityCheckV10()
            : base()
        {
            RecordType = EMatterRecordType.品质管理;
        }
    }
}
