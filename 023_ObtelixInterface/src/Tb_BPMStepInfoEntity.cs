/*
 * Carries the step values that Tb_SendBPMStepInfo loads by task ID and posts as signed JSON. Its
 * sign property is not set there.
 */
namespace Obtelix.Interface
{
    /// <summary>
    /// 步骤信息实体
    /// </summary>
    public class Tb_BPMStepInfoEntity
    {
        public string bizCode { get; set; }

        public string flowInstance { get; set; }

        public string flowState { get; set; }

        public string flowType { get; set; }

        public string sign { get; set; }
    }
}
