/*
 * Property bag for one job category row that inherits NSEntityBase, with string ID and name, an
 * int Status and a remark.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.HR.BasicSetting
{
    /// <summary>
    /// 职类
    /// </summary>
    public class GroupsTypeE : NSEntityBase
    {
        public string EHRID { get; set; }

        public string GroupsTypeID { get; set; }

        public string GroupsTypeName { get; set; }

        public int Status { get; set; }

        public string Remark { get; set; }

    }
}
