/*
 * Chart styles for statistics, numbered from one, so a default of zero matches no member.
 */
namespace ObteLix.BI.NewBI.Common
{
    /// <summary>
    /// 统计图表数据类型
    /// </summary>
    public enum ChartDataType
    {
        Bar = 1,
        Line = 2,
        Area = 3
    }
}
