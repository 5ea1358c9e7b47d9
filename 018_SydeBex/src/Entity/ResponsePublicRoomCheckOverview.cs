/*
 * Returns three counts for public room checks: unchecked, partly complete and complete. The counts
 * are set separately, and no total is computed and no check between them is made here.
 */
namespace SydeBex.Entity
{
	public class ResponsePublicRoomCheckOverview
	{
		int _UnCheckCount;
		int _PartCompleteCount;
		int _CompleteCount;

		/// <summary>
		/// 未检查
		/// </summary>
		public int UnCheckCount
		{
			get { return _UnCheckCount; }
			set { _UnCheckCount = value; }
		}

		/// <summary>
		/// 部分完成
		/// </summary>
		public int PartCompleteCount
		{
			get { return _PartCompleteCount; }
			set { _PartCompleteCount = value; }
		}

		/// <summary>
		/// 完成
		/// </summary>
		public int CompleteCount
		{
			get { return _CompleteCount; }
			set { _CompleteCount = value; }
		}
	}
}
