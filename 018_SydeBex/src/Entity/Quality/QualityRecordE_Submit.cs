/*
 * Holds one 64-bit ID and nothing else.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityRecordE_Submit
	{
		/// <summary>
		/// Left unassigned, it stays 0.
		/// </summary>
		public Int64 ID { get; set; }
		public QualityRecordE_Submit() { }
	}
}
