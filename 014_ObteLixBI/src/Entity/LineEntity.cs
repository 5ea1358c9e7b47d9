/*
 * Describes one series of a line chart: a name, a colour string, and a list of data points of any
 * type T.
 */
using System.Collections.Generic;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 折线图实体类
    /// </summary>
    public class LineEntity<T>
    {
        /// <summary>
        /// 折线名称
        /// </summary>
        private string lineName;

        public string LineName
        {
            get { return lineName; }
            set { lineName = value; }
        }
        /// <summary>
        /// 折线颜色
        /// </summary>
        private string lineColor;

        public string LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }
        /// <summary>
        /// 数据
        /// </summary>
        private List<T> lineData;

        /// <summary>
        /// Null until assigned. The list is held by reference, so changes made to it after
        /// assignment show through this property.
        /// </summary>
        public List<T> LineData
        {
            get { return lineData; }
            set { lineData = value; }
        }
    }
}
