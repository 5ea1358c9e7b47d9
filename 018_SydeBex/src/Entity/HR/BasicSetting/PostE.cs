/*
 * Property bag for one post row that inherits NSEntityBase; PostLevel and PostType are free
 * strings, not numbers or enums.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.HR.BasicSetting
{
    /// <summary>
    /// 职务
    /// </summary>
    public class PostE : NSEntityBase
    {
        public string EHRID { get; set; }

        public string PostID { get; set; }

        public string PostName { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Same name and string type as the GroupsTypeE key.
        /// </summary>
        public string GroupsTypeID { get; set; }

        public string PostLevel { get; set; }

        public string PostType { get; set; }

        public string Remark { get; set; }

    }
}
