/*
 * Request object holding a single string, the real equipment code named in its comment.
 */
namespace SydeBex.Entity
{
    public class GetEquipGXRequest
    {
        /// <summary>
        /// 设备真实编码
        /// </summary>
        public string RealEquipCode { get; set; }
    }
}
