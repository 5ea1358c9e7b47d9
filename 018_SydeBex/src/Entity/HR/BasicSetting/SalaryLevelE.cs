/*
 * Property bag for one salary level row that inherits NSEntityBase, with string ID and name, an
 * int Status and a remark.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.HR.BasicSetting
{
    /// <summary>
    /// 薪等
    /// </summary>
    public class SalaryLevelE : NSEntityBase
    {
        public string EHRID { get; set; }

        public string SalaryLevelID { get; set; }

        public string SalaryLevelName { get; set; }

        public int Status { get; set; }

        public string Remark { get; set; }

    }
}
