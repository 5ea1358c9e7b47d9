/*
 * Request object holding a single long parent ID and no other filter fields.
 */
namespace SydeBex.Entity
{
    public class GetEquipClassRequest
    {
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
    }
}
