using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// BPM 任务生成TOKEN实体
    /// </summary>
    [DataContract()]
    public class GenTokenTaskE
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        [DataMember(IsRequired = true)]
        public long TaskID { get; set; }

        /// <summary>
        /// 任务生成TOKEN
        /// </summary>
        [DataMember(IsRequired = true)]
        public string GenToken { get; set; }
    }
}
