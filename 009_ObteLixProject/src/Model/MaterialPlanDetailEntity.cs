namespace ObteLix.Project.Model
{
    using COSystemLib.Base;
    using System;

    /// <summary>
    /// 材料设备计划明细表
    /// </summary>
    public class MaterialPlanDetailEntity : NSEntityBase
    {
        /// <summary>
        /// 标段主键
        /// </summary>
        /// <value>The task ID.</value>
        public int TaskID { get; set; }

        /// <summary>
        /// 标段期数主键
        /// </summary>
        /// <value>The term ID.</value>
        public int TermID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <value>The project ID.</value>
        public int ProjectID { get; set; }

        /// <summary>
        /// 材料名称
        /// </summary>
        /// <value>The name of the material.</value>
        public string MaterialName { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        /// <value>The name of the brand.</value>
        public string BrandName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        /// <value>The pattern.</value>
        public string Pattern { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        /// <value>The measure unit.</value>
        public int MeasureUnit { get; set; }

        /// <summary>
        /// 计划提供量
        /// </summary>
        /// <value>The material count.</value>
        public int MaterialCount { get; set; }

        /// <summary>
        /// 暂定价
        /// </summary>
        /// <value>The bid price.</value>
        public decimal BidPrice { get; set; }

        /// <summary>
        /// 计划进场时间
        /// </summary>
        /// <value>The come in date.</value>
        public DateTime ComeInDate { get; set; }

        /// <summary>
        /// 提供周期
        /// </summary>
        /// <value>The provided cycle.</value>
        public int ProvidedCycle { get; set; }

        /// <summary>
        /// 合同签订计划时间
        /// </summary>
        /// <value>The contract sign date.</value>
        public DateTime ContractSignDate { get; set; }

        /// <summary>
        /// 历史数据标记
        /// </summary>
        /// <value>The is history.</value>
        public int IsHistory { get; set; }

        /// <summary>
        /// 历史标段期数ID
        /// </summary>
        /// <value>The history term ID.</value>
        public int HistoryTermID { get; set; }

        /// <summary>
        /// 是否取消
        /// </summary>
        /// <value>The is cancel.</value>
        public int IsCancel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        /// <value>The remark.</value>
        public string Remark { get; set; }

        /// <summary>
        /// 暂定价
        /// </summary>
        /// <value>The bid price STR.</value>
        public string BidPriceStr { get; set; }

        /// <summary>
        /// 材料计划名称
        /// </summary>
        /// <value>The material plan title.</value>
        public string MaterialPlanTitle { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        /// <value>The name of the measure unit.</value>
        public string MeasureUnitName { get; set; }

        /// <summary>
        /// 初始化实例
        /// </summary>
        public MaterialPlanDetailEntity()
        {
        }
    }
}
