/*
 * Describes one dependency between two tasks of a plan, identified by their Guids, and prints it
 * as a predecessor object for the Gantt client. LinkTypeName maps the numeric link code to its
 * two-letter name, while ToString emits the raw code and escapes both Guids with the same rules as
 * the helper in ProjectPlanEntity.
 */
using System;
using System.Linq;
using System.Text;

namespace ObteLix.Project.Model
{
    public class ProjectPlanLinkEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 施工计划ID
        /// </summary>
        public long ProjectPlanID { get; set; }
        /// <summary>
        /// 前置任务Guid
        /// </summary>
        public string FromGuid { get; set; }
        /// <summary>
        /// 后续任务Guid
        /// </summary>
        public string ToGuid { get; set; }
        /// <summary>
        /// 因果关系类别.FF.0;FS.1;SF.2;SS.3
        /// </summary>
        public int LinkType { get; set; }
        /// <summary>
        /// 是否重要
        /// </summary>
        public int IsCritical { get; set; }
        /// <summary>
        /// 延迟天数
        /// </summary>
        public int LagDays { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// 创建人ID 
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }
        /// <summary>
        /// 修改者ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 依赖关系类型
        /// </summary>
        public string LinkTypeName
        {
            get
            {
                string str = "";
                // Example: LinkType 1 gives "FS"; a code outside 0 to 3 leaves the result as an
                // empty string.
                switch (this.LinkType)
                {
                    case 0:
                        str = "FF";
                        break;
                    case 1:
                        str = "FS";
                        break;
                    case 2:
                        str = "SF";
                        break;
                    case 3:
                        str = "SS";
                        break;
                }
                return str;
            }
        }

        public override string ToString()
        {

            StringBuilder builder = new StringBuilder();
            // TaskUID is the successor (ToGuid) and PredecessorUID the predecessor (FromGuid);
            // Type carries the integer code, not LinkTypeName, and LagFormat is fixed at 7 rather
            // than taken from a field. IsCritical is not printed.
            builder.Append("{TaskUID:'").Append(EscapeScriptString(this.ToGuid)).Append("',");
            builder.Append("LinkLag:").Append(this.LagDays).Append(",");
            builder.Append("LagFormat:").Append(7).Append(",");
            builder.Append("Type:").Append(this.LinkType).Append(",");
            // Example: FromGuid a, ToGuid b, LagDays 2 and LinkType 1 give
            // {TaskUID:'b',LinkLag:2,LagFormat:7,Type:1,PredecessorUID:'a'}.
            builder.Append("PredecessorUID:'").Append(EscapeScriptString(this.FromGuid)).Append("'}");
            return builder.ToString();
        }

        /// <summary>
        /// Same escaping rules as in ProjectPlanEntity; a null Guid comes back null, which Append
        /// skips, so the output shows ''.
        /// </summary>
        private static string EscapeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    default:
                        if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
