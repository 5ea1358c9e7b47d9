/*
 * Property bag for one administrative duty row, with no base class; PostID and GradeLevelID are
 * strings, like the PostE and GradeLevelE keys.
 */
namespace SydeBex.Entity.HR.BasicSetting
{
    /// <summary>
    /// 行政职务
    /// </summary>
    public class BusinessE
    {
        public string EHRID { get; set; }

        public string BusinessID { get; set; }

        public string BusinessName { get; set; }

        public int Status { get; set; }

        public string PostID { get; set; }

        public string GradeLevelID { get; set; }

        public string Remark { get; set; }

    }
}
