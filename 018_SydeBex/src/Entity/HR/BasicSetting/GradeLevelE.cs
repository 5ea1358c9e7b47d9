/*
 * Property bag for one grade level row that inherits NSEntityBase, with string ID and name, an int
 * Status and a remark.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.HR.BasicSetting
{
    /// <summary>
    /// 职等
    /// </summary>
    public class GradeLevelE : NSEntityBase
    {
        public string EHRID { get; set; }

        public string GradeLevelID { get; set; }

        public string GradeLevelName { get; set; }

        public int Status { get; set; }

        public string Remark { get; set; }

    }
}
