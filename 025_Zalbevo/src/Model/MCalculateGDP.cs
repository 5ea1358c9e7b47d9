/*
 * Holds one GDP figure per period, an accumulated amount and its growth, with every field
 * nullable, and builds a list of these from a data reader. Its shape and reading loop match
 * MCalculateCPI, except that the second figure is Growth rather than Accumulatives.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Zalbevo.Model
{
	public class MCalculateGDP
	{
		/// <summary>
		/// All six fields start null, and Init keeps them null for DBNull or absent columns.
		/// Callers can therefore tell a missing Season from a stored season of 0.
		/// </summary>
		private int? _Id;
		private int? _Year;
		private int? _Month;
		private int? _Season;
		private double? _Accumulative;
		private double? _Growth;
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
		/// 增加额累计
		/// </summary>
		public double? Accumulative
		{
			get { return _Accumulative; }
			set { _Accumulative = value; }
		}
		/// <summary>
		/// 增加额增幅
		/// </summary>
		public double? Growth
		{
			get { return _Growth; }
			set { _Growth = value; }
		}

        /// <summary>
        /// Reads to the end of the result set and disposes the reader, even when a conversion
        /// throws. Column matching ignores case. If a query returns two columns with the same name,
        /// the later one overwrites the earlier.
        /// </summary>
        public static List<MCalculateGDP> Init(IDataReader reader)
        {
            List<MCalculateGDP> listSamples = new List<MCalculateGDP>();

            using (reader)
            {
                while (reader.Read())
                {
                    MCalculateGDP data = new MCalculateGDP();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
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
                        case "growth":
                            data.Growth = Utility.GetValue(reader[i], 0.0);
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
