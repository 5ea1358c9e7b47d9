/*
 * Carries request parameters: two department IDs with their names and a calculation year, all
 * plain properties with no checks.
 */
namespace ObteLix.BI.NewBI.Entity
{
    /// <summary>
    /// Request请求的参数
    /// </summary>
    public class RequestParamEntity
    {
        public string DeptID1 { get; set; }

        public string DeptID2 { get; set; }

        public string DeptName1 { get; set; }

        public string DeptName2 { get; set; }

        public int CalYear { get; set; }
    }
}
