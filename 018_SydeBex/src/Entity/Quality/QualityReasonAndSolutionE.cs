namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质量工单原因解决方案类
    /// </summary>
    public class QualityReasonAndSolutionE
    {
        #region 属性
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 返修原因
        /// </summary>
        public string ReviseReason { get; set; }

        /// <summary>
        /// 重复返修原因
        /// </summary>
        public string Revise2ndReason { get; set; }

        /// <summary>
        /// 解决方案
        /// </summary>
        public string ReviseSolution { get; set; }

        /// <summary>
        /// 次序
        /// </summary>
        public int OrderID { get; set; }

        /// <summary>
        /// 类型  2-返修原因  3-返修类型  4-重复返修费用
        /// </summary>
        public int ReasonType { get; set; }

        /// <summary>
        /// 选择类型 1-单选 2-多选
        /// </summary>
        public int ChooseType { get; set; }

        #endregion
    }
}
