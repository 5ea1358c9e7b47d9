/*
 * Assembles chart definitions as JSON text by string concatenation. A Create method writes the
 * outer braces and a chart block from GetChartConfig, then calls the caller's delegates in order:
 * categories first, then the dataset or data array body. The Get helpers produce those pieces from
 * lists of BaseEntity rows, picking values through each row's Value and Label lookups by key. Each
 * piece brings its own separators, so the pieces must be combined in this order for the result to
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObteLix.BI.NewBI.Dao;
using ObteLix.BI.NewBI.Entity;
namespace ObteLix.BI.NewBI.Common
{
    /// <summary>
    /// All members are static and keep no state. Only the order in which their outputs are joined
    /// matters.
    /// </summary>
    public class ChartHelper
    {
        /// <summary>
        /// 生成线形图表
        /// </summary>
        /// <param name="caption">标题</param>
        /// <returns></returns>
        public static string CreateLine(string caption, bool showNumbersuffix, Func<string> funLineCategories, Func<string> funcDataSet)
        {
            // Pieces are appended in a fixed order. The chart block ends with a comma, and so does
            // the categories text from funLineCategories when GetLineChartCategories supplies it.
            // Then comes the dataset array, whose body from funcDataSet must already separate
            // series with commas.
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.Append(GetChartConfig(caption, showNumbersuffix));
            json.Append(funLineCategories());
            //Series
            json.Append("\"dataset\": [");
            json.Append(funcDataSet());
            json.Append("]");
            json.Append("}\r\n");
            return json.ToString();
        }

        /// <summary>
        /// 创建Column2D图表
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string CreateColumn2D(string caption, Func<string> funData)
        {
            // A Column2D chart has no categories block. funData supplies the items, for example
            // from GetData, which already puts commas between them.
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.Append(GetChartConfig(caption));
            json.Append("\"data\": [");
            json.Append(funData());
            json.Append("]");
            json.Append("}\r\n");
            return json.ToString();
        }

        public static string CreateColumn2D(string caption, bool showNumbersuffix, bool isSlant, Func<string> funData)
        {
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.Append(GetChartConfig(caption, showNumbersuffix, isSlant));
            json.Append("\"data\": [");
            json.Append(funData());
            json.Append("]");
            json.Append("}\r\n");
            return json.ToString();
        }
        //混合图表
        public static string CreateMSCombiDY2D(string caption, Func<string> funCategories, Func<string> funcDataSet)
        {
            return CreateMSCombiDY2D(caption, false, funCategories, funcDataSet);
        }
        //混合图表  添加图表百分比是否显示
        public static string CreateMSCombiDY2D(string caption, bool showNumbersuffix, Func<string> funCategories, Func<string> funcDataSet)
        {
            // Built exactly like CreateLine. The difference lies in the series, which GetChartData
            // can mark to render as lines on the S axis or areas on the P axis.
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.Append(GetChartConfig(caption, showNumbersuffix));
            json.Append(funCategories());
            //Series
            json.Append("\"dataset\": [");
            json.Append(funcDataSet());
            json.Append("]");
            json.Append("}\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取图表配置
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static string GetChartConfig(string caption)
        {
            return GetChartConfig(caption, false, false);
        }
        public static string GetChartConfig(string caption, bool showNumbersuffix)
        {
            return GetChartConfig(caption, showNumbersuffix, false);
        }
        public static string GetChartConfig(string caption, bool showNumbersuffix, bool isSlant)
        {
            // Returns a "chart" property, not a whole object. It ends with a comma so that
            // categories or data can follow inside the braces written by the Create methods.
            StringBuilder json = new StringBuilder();
            json.Append("\"chart\": {\r\n");
            json.AppendFormat("  \"caption\": \"{0}\",\r\n", caption);
            json.Append("        \"bgcolor\": \"FFFFFF\",\r\n");
            json.Append("        \"canvaspadding\": \"10\",\r\n");
            json.Append("        \"showvalues\": \"0\",\r\n");
            // snumbersuffix is always "%", whatever showNumbersuffix is. Only numbersuffix below
            // depends on that flag.
            json.Append("        \"snumbersuffix\": \"%\",\r\n");
            json.Append("        \"decimals\": \"1\",\r\n");
            json.Append("        \"setadaptiveymin\": \"1\",\r\n");
            json.Append("        \"setadaptivesymin\": \"1\",\r\n");
            json.Append("        \"linethickness\": \"2\",\r\n");
            json.Append("        \"baseFontSize\":\"12\",\r\n");
            json.Append("        \"plotgradientcolor\": \"\",\r\n");
            json.Append("        \"showvalues\": \"1\",\r\n");
            json.Append("        \"showalternatehgridcolor\": \"0\",\r\n");
            json.Append("        \"showcanvasborder\": \"0\",\r\n");
            json.Append("        \"showBorder\":\"0\",\r\n");
            json.Append("        \"canvasBgColor\":\"#F5F5F5\",\r\n");
            json.Append("        \"formatNumberScale\":0,\r\n");
            json.Append("        \"showplotborder\":0,\r\n");
            json.Append("        \"showlegend\":1,\r\n");
            //翻转名称
            if (isSlant)
            {
                // These two entries are added only when isSlant is true. They go before
                // numbersuffix so every inserted line keeps its trailing comma.
                json.Append("        \"labeldisplay\":\"ROTATE\",\r\n");
                json.Append("        \"slantlabels\":\"1\",\r\n");
            }
            // True gives "%" and false gives an empty suffix. The key is written either way.
            json.AppendFormat("        \"numbersuffix\":\"{0}\",\r\n", showNumbersuffix ? "%" : "");
            // Must stay the last entry, because it is the only one without a trailing comma.
            json.Append("        \"SYAxisMaxValue\":100\r\n");
            json.Append(" },\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取图表类别(有始末数据取)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataKey"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetChartCategories<T>(string dataKey, List<T> ls) where T : BaseEntity, new()
        {
            // Writes one name entry per row from the row's Label value under dataKey, with a comma
            // after each except the last. An empty list yields an empty category array. The block
            // ends with a comma so the dataset can follow.
            StringBuilder json = new StringBuilder();
            json.Append("\"categories\": [\r\n");
            json.Append("     {\r\n");
            json.Append("         \"category\": [\r\n");
            for (int i = 0; i < ls.Count; i++)
                json.AppendFormat("{{\"name\": \"{0}\"}}{1}\r\n", ls[i].Label[dataKey], i == ls.Count - 1 ? "" : ",");
            json.Append("         ]\r\n");
            json.Append("     }\r\n");
            json.Append(" ],\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取图表类别（有年，月份）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dateType"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetChartCategories<T>(int dateType, List<T> ls) where T : BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            json.Append("\"categories\": [\r\n");
            json.Append("     {\r\n");
            json.Append("         \"category\": [\r\n");
            // dateType 0 labels each row by the year of SummaryDate. Any other value uses the
            // month of SummaryMonthDate followed by 月, so a March row shows 3月.
            if (dateType == 0)
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"name\": \"{0}\"}}{1}\r\n", ls[i].SummaryDate.Year, i == ls.Count - 1 ? "" : ",");
            }
            else
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"name\": \"{0}\"}}{1}\r\n", ls[i].SummaryMonthDate.Month + "月", i == ls.Count - 1 ? "" : ",");
            }
            json.Append("         ]\r\n");
            json.Append("     }\r\n");
            json.Append(" ],\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取线形图表类别（有年，月份）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dateType"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetLineChartCategories<T>(int dateType, List<T> ls) where T : BaseEntity, new()
        {
            // Same output as the date overload of GetChartCategories, except that each entry's key
            // is label rather than name.
            StringBuilder json = new StringBuilder();
            json.Append("\"categories\": [\r\n");
            json.Append("     {\r\n");
            json.Append("         \"category\": [\r\n");
            if (dateType == 0)
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"label\": \"{0}\"}}{1}\r\n", ls[i].SummaryDate.Year, i == ls.Count - 1 ? "" : ",");
            }
            else
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"label\": \"{0}\"}}{1}\r\n", ls[i].SummaryMonthDate.Month + "月", i == ls.Count - 1 ? "" : ",");
            }
            json.Append("         ]\r\n");
            json.Append("     }\r\n");
            json.Append(" ],\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取线形类别图表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataName"></param>
        /// <param name="dataKey"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetLineChartData<T>(string dataName, string color,string dataKey,List<T> ls) where T : BaseEntity, new()
        {
            // Produces one series object with no trailing comma, so callers joining several series
            // must add the commas between them. The color line is written even when color is
            // empty.
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.AppendFormat("\"seriesname\": \"{0}\",\r\n", dataName);
            json.AppendFormat("\"color\":\"{0}\",\r\n", color);
            json.Append("    \"data\": [\r\n");
            // Values are taken by dataKey from each row's Value lookup and are always quoted as
            // strings.
            for (int i = 0; i < ls.Count; i++)
                json.AppendFormat("{{\"value\": \"{0}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",");
            json.Append("    ]\r\n");
            json.Append("}\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取图表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataName"></param>
        /// <param name="dataKey"></param>
        /// <param name="dataType"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetChartData<T>(string dataName,string color,string dataKey,ChartDataType dataType,List<T> ls) where T : ObteLix.BI.NewBI.Entity.BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.AppendFormat("\"seriesname\": \"{0}\",\r\n", dataName);
            // Unlike GetLineChartData, an empty or null color leaves the color property out.
            if (!string.IsNullOrEmpty(color))
            {
                json.AppendFormat("\"color\":\"{0}\",\r\n",color);
            }
            // Line series get parentyaxis S and Area series get P. Any other ChartDataType writes
            // neither property.
            if (dataType == ChartDataType.Line)
            {
                json.Append("\"parentyaxis\": \"S\",");
                json.Append("\"renderas\": \"Line\",");
            }
            else if (dataType == ChartDataType.Area)
            {
                json.Append("\"parentyaxis\": \"P\",");
                json.Append("\"renderas\": \"Area\",");
            }
            json.Append("    \"data\": [\r\n");
            // Rows are written in list order with no alignment to any categories. The overload
            // below aligns them against lsMax.
            for (int i = 0; i < ls.Count; i++)
                json.AppendFormat("{{\"value\": \"{0}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",");
            json.Append("    ]\r\n");
            json.Append("}\r\n");
            return json.ToString();
        }
        /// <summary>
        /// Aligns ls to the periods in lsMax. A date present in ls takes its value, and a date
        /// missing from ls gets 0.
        /// </summary>
        public static string GetChartData<T>(string dataName, string color, string dataKey, ChartDataType dataType, List<T> ls,List<T> lsMax) where T : ObteLix.BI.NewBI.Entity.BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            json.Append("{\r\n");
            json.AppendFormat("\"seriesname\": \"{0}\",\r\n", dataName);
            if (!string.IsNullOrEmpty(color))
            {
                json.AppendFormat("\"color\":\"{0}\",\r\n", color);
            }
            if (dataType == ChartDataType.Line)
            {
                json.Append("\"parentyaxis\": \"S\",");
                json.Append("\"renderas\": \"Line\",");
            }
            else if (dataType == ChartDataType.Area)
            {
                json.Append("\"parentyaxis\": \"P\",");
                json.Append("\"renderas\": \"Area\",");
            }
            json.Append("    \"data\": [\r\n");
            // An empty ls writes an empty data array, not a row of zeros.
            if (ls.Count <= 0)
            {//0条数据
            }
            else if (ls.Count == lsMax.Count && ls[0].SummaryDate == lsMax[0].SummaryDate)
            {//数据条数与区间条数一致又起始日期也一致
                // When both lists have the same count and the same first SummaryDate, they are
                // treated as lined up. Values are then copied in order without comparing the other
                // dates.
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"value\": \"{0}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",");
            }
            else
            {//遍历补0
                // Otherwise each lsMax period is filled in turn. The comma after an entry depends
                // on i1, the position in lsMax, because the output follows lsMax.
                for (int i1 = 0; i1 < lsMax.Count; i1++)
                {
                    for (int i = 0; i < ls.Count; i++)
                    {
                        // Rows of ls dated before the first or after the last lsMax date are
                        // ignored.
                        if (ls[i].SummaryDate < lsMax[0].SummaryDate || ls[i].SummaryDate > lsMax[lsMax.Count - 1].SummaryDate)
                            continue;//如果遍历到了始日期外则跳过
                        // Example: lsMax dated Jan, Feb, Mar and ls dated Jan, Mar. The output is
                        // Jan's value, then 0 for Feb, then Mar's value with no trailing comma,
                        // three entries in all.
                        if (ls[i].SummaryDate == lsMax[i1].SummaryDate)
                        {
                            json.AppendFormat("{{\"value\": \"{0}\"}}{1}\r\n", ls[i].Value[dataKey], i1 == lsMax.Count - 1 ? "" : ",");
                            break;
                        }
                        else if (!ls.Exists(d => d.SummaryDate == lsMax[i1].SummaryDate))
                        {
                            // The Exists check stops a 0 being written just because the current ls
                            // row is not the match. A 0 is written only when no row of ls has this
                            // date, and break then moves on to the next period.
                            json.AppendFormat("{{\"value\": \"0\"}}{0}\r\n",i1 == lsMax.Count - 1 ? "" : ",");
                            break;
                        }
                    }
                }
            }
            json.Append("    ]\r\n");
            json.Append("}\r\n");
            return json.ToString();
        }
        /// <summary>
        /// 获取数据（图表绘图）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataKey"></param>
        /// <param name="dataLabelKey"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetData<T>(string dataKey,string dataLabelKey, List<T> ls) where T : BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            // Each item carries the Value entry under dataKey and the Label entry under
            // dataLabelKey. In the format text the label ({2}) comes before the separator ({1}).
            // There are no outer brackets, because CreateColumn2D wraps the items in the data
            // array.
            for (int i = 0; i < ls.Count; i++)
                json.AppendFormat("{{\"value\": \"{0}\",\"label\":\"{2}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",", ls[i].Label[dataLabelKey]);
            return json.ToString();
        }
        public static string GetData<T>(string dataKey, string dataLabelKey,string funcName, List<T> ls) where T : BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            // Adds a link that calls the page function named funcName with the row's FuncParam in
            // single quotes. For funcName showDetail and FuncParam 12, the link reads
            // javascript:showDetail('12');.
            for (int i = 0; i < ls.Count; i++)
                json.AppendFormat("{{\"value\": \"{0}\",\"label\":\"{2}\",\"link\":\"javascript:{3}('{4}');\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",", ls[i].Label[dataLabelKey],funcName,ls[i].FuncParam);
            return json.ToString();
        }
        /// <summary>
        /// 获取数据（图表绘图）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataKey"></param>
        /// <param name="dateType"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static string GetData<T>(int dateType, string dataKey, List<T> ls) where T : BaseEntity, new()
        {
            StringBuilder json = new StringBuilder();
            // dateType 0 labels by the year of SummaryDate followed by 年. Any other value labels
            // by the month of SummaryMonthDate followed by 月.
            if (dateType == 0)
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"value\": \"{0}\",\"label\":\"{2}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",", ls[i].SummaryDate.Year + "年");
            }
            else
            {
                for (int i = 0; i < ls.Count; i++)
                    json.AppendFormat("{{\"value\": \"{0}\",\"label\":\"{2}\"}}{1}\r\n", ls[i].Value[dataKey], i == ls.Count - 1 ? "" : ",", ls[i].SummaryMonthDate.Month + "月");
            }
            // An empty list would leave empty text, so a single {} is returned instead. This gives
            // the data array one empty item rather than none.
            if (json.ToString() == "")
            {
                json.Append("{}");
            }
            return json.ToString();
        }
    }
}
