/*
 * Holds one CPI figure for a period (year, month, season) with two accumulated values, all
 * nullable, and fills a list of these from a data reader. Init walks each row, matches columns by
 * lower-cased name and passes each value to Utility.GetValue with a typed default. The default is
 * 0 for the integer fields and 0.0 for the doubles.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    public class MCalculateCPI
    {
        /// <summary>
        /// Every field is nullable and starts null. After Init, a null property means its column
        /// was absent or DBNull, and a non-null one came from a non-null column.
        /// </summary>
        private int? _Id;
        private int? _Year;
        private int? _Month;
        private int? _Season;
        private double? _Accumulative;
        private double? _Accumulatives;
        /// <summary>
        /// id
        /// </summary>
        public int? Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// 年
        /// </summary>
        public int? Year
        {
            get { return _Year; }
            set { _Year = value; }
        }
        /// <summary>
        /// 月
        /// </summary>
        public int? Month
        {
            get { return _Month; }
            set { _Month = value; }
        }
        /// <summary>
        /// 季度
        /// </summary>
        public int? Season
        {
            get { return _Season; }
            set { _Season = value; }
        }
        /// <summary>
        /// CPI环比累计增长
        /// </summary>
        public double? Accumulative
        {
            get { return _Accumulative; }
            set { _Accumulative = value; }
        }
        /// <summary>
        /// 累计CPI总指数
        /// </summary>
        public double? Accumulatives
        {
            get { return _Accumulatives; }
            set { _Accumulatives = value; }
        }

        /// <summary>
        /// Consumes and disposes the reader. Each row yields one instance even if none of its
        /// columns match, so a row holding only unknown columns adds an object whose properties are
        /// all null.
        /// </summary>
        public static List<MCalculateCPI> Init(IDataReader reader)
        {
            List<MCalculateCPI> listSamples = new List<MCalculateCPI>();

            using (reader)
            {
                while (reader.Read())
                {
                    MCalculateCPI data = new MCalculateCPI();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Skipping DBNull keeps the nullable property null rather than passing a
                        // missing value on for conversion.
                        if (reader.IsDBNull(i)) continue;
                        switch (reader.GetName(i).ToLower())
                        {
                        case "id":
                            data.Id = Utility.GetValue(reader[i], 0);
                            break;
                        case "year":
                            data.Year = Utility.GetValue(reader[i], 0);
                            break;
                        case "month":
                            data.Month = Utility.GetValue(reader[i], 0);
                            break;
                        case "season":
                            data.Season = Utility.GetValue(reader[i], 0);
                            break;
                        case "accumulative":
                            data.Accumulative = Utility.GetValue(reader[i], 0.0);
                            break;
                        case "accumulatives":
                            data.Accumulatives = Utility.GetValue(reader[i], 0.0);
                            break;
                        default:
                            break;
                        }
                    }
                    listSamples.Add(data);
                }
            }

            return listSamples;
        }
    }
}
