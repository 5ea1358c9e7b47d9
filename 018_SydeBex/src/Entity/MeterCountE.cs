namespace SydeBex.Entity
{
	/// <summary>
	/// 表具统计实体类
	/// </summary>
	public class MeterCountE
	{
		/// <summary>
		/// Single count result, wrapped so it serialises as an object.
		/// </summary>
		int _Count;

		/// <summary>
		/// 统计个数
		/// </summary>
		public int Count
		{
			get { return _Count; }
			set { _Count = value; }
		}
	}
}
