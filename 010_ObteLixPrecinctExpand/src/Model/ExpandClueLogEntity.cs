/*
 * Records one change to an expand clue: the kind of change, its old and new values, and the
 * clue-state, period and node-work names before and after. Two read-only properties build display
 * text from these fields: ChangeTypeName comes from the enum, and LogContent combines ChangeType,
 * the stored names and the inherited Remark.
 */
using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 拓展线索日志
    /// </summary>
    public class ExpandClueLogEntity : NSEntityBase
    {
        /// <summary>
        /// 拓展线索ID
        /// </summary>
        public long ExpandClueID { get; set; }

        /// <summary>
        /// 变更类型
        /// </summary>
        public int ChangeType { get; set; }

        /// <summary>
        /// 变更类型名称
        /// </summary>
        public string ChangeTypeName
        {
            get
            {
                // An int that matches no ELogChangeType member still converts, and ToString then
                // returns its digits, so 7 gives "7".
                return ((Common.Enums.ELogChangeType)this.ChangeType).ToString();
            }
        }

        /// <summary>
        /// 旧状态
        /// </summary>
        public int OldValue { get; set; }

        /// <summary>
        /// 新状态
        /// </summary>
        public int NewValue { get; set; }

        /// <summary>
        /// 关联节点工作ID
        /// </summary>
        public long RelateNodeWorkID { get; set; }

        /// <summary>
        /// 旧线索状态名称
        /// </summary>
        public string OldClueStateName { get; set; }

        /// <summary>
        /// 新线索状态名称
        /// </summary>
        public string NewClueStateName { get; set; }

        /// <summary>
        /// 旧阶段名称
        /// </summary>
        public string OldExpandPeriodName { get; set; }

        /// <summary>
        /// 新阶段名称
        /// </summary>
        public string NewExpandPeriodName { get; set; }

        /// <summary>
        /// 旧节点工作_名称
        /// </summary>
        public string OldNodeWorkName { get; set; }

        /// <summary>
        /// 新节点工作_名称
        /// </summary>
        public string NewNodeWorkName { get; set; }

        /// <summary>
        /// 创建人员名称
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 日志内容
        /// </summary>
        public string LogContent
        {
            get
            {
                // Any ChangeType outside 0 to 3 matches no case and returns this empty string.
                string strLogContent = "";
                switch (this.ChangeType)
                {
                    case 0:
                        // Type 0 returns Remark unchanged, so a null Remark stays null.
                        strLogContent = this.Remark;
                        break;
                    case 1:
                        // With Remark "x", old state "A" and new state "B", this gives
                        // "x。拓展线索状态由[A]变更为[B]"; a null or empty Remark drops both the remark and
                        // the 。 separator.
                        strLogContent =
                           (string.IsNullOrEmpty(this.Remark) ? "" : this.Remark + "。")
                           + "拓展线索状态由[" + this.OldClueStateName + "]变更为[" +
                           this.NewClueStateName + "]";
                        break;
                    case 2:
                        // Uses the same remark prefix rule as type 1, applied to the period names.
                        strLogContent = (string.IsNullOrEmpty(this.Remark) ? "" : this.Remark + "。") +
                            "拓展线索阶段由[" + this.OldExpandPeriodName + "]变更为[" +
                           this.NewExpandPeriodName + "]";
                        break;
                    case 3:
                        // Type 3 ignores Remark entirely.
                        strLogContent = "工作节点由[" + this.OldNodeWorkName + "]变更为[" +
                           this.NewNodeWorkName + "]";
                        break;
                }
                return strLogContent;
            }
        }
    }
}
